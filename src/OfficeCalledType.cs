namespace BelsaTra.Program
{
    /// <summary>
    /// How the program was started: standalone (None, also named Application), or from Word's
    /// add-ins to bring in a PDF (-OP), images (-OI) or a scan (-OS).
    /// </summary>
    public enum OfficeCalledType
    {
        None = 0,
        Application = None,
        Pdf,
        Image,
        Scan
    }
}
