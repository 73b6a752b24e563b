namespace BelsaTra.App.Properties
{
    /// <summary>The library's own texts (English).</summary>
    public static class strings
    {
        public static string FileNotFound
        {
            get { return "{0} does not exist."; }
        }

        /// <summary>The trial mark put on output; {0} is the product name.</summary>
        public static string TrialWatermarkText
        {
            get { return "Converted by an unregistered trial copy of {0}"; }
        }
    }

    public static class Resources
    {
        public static string Cmn_Label_OwnerPasswordColon
        {
            get { return "Owner Password:"; }
        }
    }
}
