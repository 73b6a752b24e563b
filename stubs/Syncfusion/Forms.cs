// Stand-in for the Syncfusion Windows Forms controls (paid, not available): a plain implementation on
// System.Windows.Forms with only the members this program calls. This file: the button, the
// localization hook, the tool tip component and the namespaces the program only names in usings.
using System.ComponentModel;
using System.Globalization;
using System.Windows.Forms;

namespace Syncfusion.Windows.Forms
{
    public class ButtonAdv : Button
    {
    }

    public interface ILocalizationProvider
    {
        string GetLocalizedString(CultureInfo culture, string name, object obj);
    }

    // The program hands its Localizer here. This ribbon has no quick-access toolbar or
    // customize dialog, the only parts whose texts the provider supplies, so it is kept unused.
    public static class LocalizationProvider
    {
        public static ILocalizationProvider Provider { get; set; }
    }
}

namespace Syncfusion.Windows.Forms.Tools
{
    // Rich tool tips are not drawn: the items' own ToolTipText is shown.
    public class SuperToolTip : Component
    {
        public SuperToolTip(Form form)
        {
        }
    }
}

namespace Syncfusion.Windows.Forms.Grid
{
    internal class Placeholder
    {
    }
}

namespace Syncfusion.Windows.Forms.Tools.XPMenus
{
    internal class Placeholder
    {
    }
}

namespace Syncfusion.Windows.Forms.Tools.Enums
{
    internal class Placeholder
    {
    }
}
