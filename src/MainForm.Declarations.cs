/*
 * Declares the form's delegate types, Win32 clipboard and GDI imports, and the scan command
 * handlers, plus small helper classes for localized ribbon strings and combo box items. Ribbon,
 * launcher and menu clicks do not scan directly: they queue a Do method with BeginInvoke, which
 * may first show the scanner options dialog and then calls DoScanningWork. DoScanningWork saves
 * the selected scanner's name to the registry, disables commands and starts the scanners object.
 * The combo classes pair a display Name with the value the form reads back from the selected item.
 */
using System;
using System.Drawing.Imaging;
using System.Globalization;
using System.Linq;
using System.Runtime.InteropServices;
using System.Threading;
using System.Windows.Forms;
using Microsoft.Win32;
using BelsaTra.App;
using SolidFramework;
using SolidFramework.Converters;
using SolidFramework.Imaging;
using SolidFramework.Imaging.Plumbing;
using SolidFramework.Model.Pdf.Pages;
using SolidFramework.Plumbing;
using SolidFramework.Services;
using Syncfusion.Windows.Forms;
using Syncfusion.Windows.Forms.Tools;
using MessageBoxButtons = System.Windows.Forms.MessageBoxButtons;
using MessageBoxIcon = System.Windows.Forms.MessageBoxIcon;
using MouseButtons = System.Windows.Forms.MouseButtons;
using Timer = System.Windows.Forms.Timer;
using Utilities = SolidFramework.Plumbing.Utilities;

namespace BelsaTra.Program
{
    public partial class MainForm : RibbonForm
    {
        /// <summary>
        /// Each delegate matches the signature of a method the form marshals through BeginInvoke or
        /// Invoke; MethodNoArguments is the one the scan handlers below use to queue their
        /// parameterless Do methods.
        /// </summary>
        public delegate void MethodCloseFile();
        public delegate bool MethodCloseThumbnailsModel();
        public delegate void MethodDoCloseAll();
        public delegate void MethodDoOpenClick();
        public delegate void MethodDoPdfAWarnings(WarningEventArgs e);
        public delegate void MethodDoProgress(ProgressEventArgs e);
        public delegate void MethodDoShowOptions();
        public delegate void MethodDoWarnings(WarningEventArgs e);
        public delegate void MethodJobCompletedEvent(object sender, JobCompletedEventArgs e);
        public delegate void MethodNoArguments();
        public delegate void MethodSaveFile();
        public delegate void MethodSaveFileAs();
        public delegate void MethodSender(object sender);
        public delegate void MethodThumbnails_SelectedIndexChanged(object sender, EventArgs e);
        public delegate void MethodpdfViewer1_Changed(object sender, ModelChangedEventArgs e);
        public delegate void MethodpdfViewer1_PagesChanged(object sender, PagesChangedEventArgs e);
        private delegate void ScanEndedCallback(bool enabled, ScanEventArgs arg);
        private delegate void SetScanCallback(string filename);

        /// <summary>
        /// Allocation flags for GlobalAlloc. Because the enum is marked Flags, values combine with
        /// OR; for example, GHND is 0x0002 | 0x0040 = 0x0042.
        /// </summary>
        [Flags]
        private enum GlobalMemoryFlags : uint
        {
            GMEM_FIXED = (0x0000),
            GMEM_MOVEABLE = (0x0002),
            GMEM_ZEROINIT = (0x0040),
            GMEM_MODIFY = (0x0080),
            GMEM_VALID_FLAGS = (0x7F72),
            GMEM_INVALID_HANDLE = (0x8000),
            GHND = (GMEM_MOVEABLE | GMEM_ZEROINIT),
            GPTR = (GMEM_FIXED | GMEM_ZEROINIT),

            /// <summary>
            /// Several names share a value: GMEM_DDESHARE and GMEM_SHARE are both 0x2000, and
            /// GMEM_LOWER and GMEM_NOT_BANKED are both 0x1000, so either name of a pair gives the
            /// same bits.
            /// </summary>
            GMEM_DDESHARE = (0x2000),
            GMEM_DISCARDABLE = (0x0100),
            GMEM_LOWER = (0x1000),
            GMEM_NOCOMPACT = (0x0010),
            GMEM_NODISCARD = (0x0020),
            GMEM_NOT_BANKED = (0x1000),
            GMEM_NOTIFY = (0x4000),
            GMEM_SHARE = (0x2000),
        }

        /// <summary>
        /// GDI raster operation codes, passed as the dwRop argument of BitBlt to choose how source
        /// pixels combine with destination pixels.
        /// </summary>
        private enum TernaryRasterOperations : uint
        {
            /// <summary>dest = source</summary>
            SRCCOPY = 0x00CC0020,
            /// <summary>dest = source OR dest</summary>
            SRCPAINT = 0x00EE0086,
            /// <summary>dest = source AND dest</summary>
            SRCAND = 0x008800C6,
            /// <summary>dest = source XOR dest</summary>
            SRCINVERT = 0x00660046,
            /// <summary>dest = source AND (NOT dest)</summary>
            SRCERASE = 0x00440328,
            /// <summary>dest = (NOT source)</summary>
            NOTSRCCOPY = 0x00330008,
            /// <summary>dest = (NOT src) AND (NOT dest)</summary>
            NOTSRCERASE = 0x001100A6,
            /// <summary>dest = (source AND pattern)</summary>
            MERGECOPY = 0x00C000CA,
            /// <summary>dest = (NOT source) OR dest</summary>
            MERGEPAINT = 0x00BB0226,
            /// <summary>dest = pattern</summary>
            PATCOPY = 0x00F00021,
            /// <summary>dest = DPSnoo</summary>
            PATPAINT = 0x00FB0A09,
            /// <summary>dest = pattern XOR dest</summary>
            PATINVERT = 0x005A0049,
            /// <summary>dest = (NOT dest)</summary>
            DSTINVERT = 0x00550009,
            /// <summary>dest = BLACK</summary>
            BLACKNESS = 0x00000042,
            /// <summary>dest = WHITE</summary>
            WHITENESS = 0x00FF0062,
            /// <summary>
            /// Capture window as seen on screen.  This includes layered windows 
            /// such as WPF windows with AllowsTransparency="true"
            /// </summary>
            CAPTUREBLT = 0x40000000
        }

        /// <summary>
        /// Window message identifier, in the form SendMessage takes as its msg argument.
        /// </summary>
        private const int WM_MOUSELEAVE = 0x02A3;

        /// <summary>
        /// In the Win32 clipboard sequence, the clipboard is opened, then emptied, then filled with
        /// SetClipboardData, then closed. While it is open, other windows cannot change it.
        /// </summary>
        [DllImport("user32.dll")]
        private static extern bool OpenClipboard(IntPtr hWndNewOwner);

        [DllImport("user32.dll")]
        private static extern bool EmptyClipboard();

        [DllImport("user32.dll")]
        private static extern bool CloseClipboard();

        /// <summary>
        /// When this succeeds, the system owns hMem, so the caller must not free or use that handle
        /// afterwards.
        /// </summary>
        [DllImport("user32.dll")]
        private static extern IntPtr SetClipboardData(uint uFormat, IntPtr hMem);

        /// <summary>
        /// This is the ANSI entry point. It returns a format id that can be passed as uFormat, and
        /// registering the same name again returns the same id.
        /// </summary>
        [DllImport("user32.dll")]
        private static extern uint RegisterClipboardFormatA(string lpszFormat);

        [DllImport("user32.dll")]
        private static extern IntPtr SendMessage(IntPtr hWnd, int msg, int wParam, int lParam);

        /// <summary>
        /// Clipboard data must come from a moveable global block. GlobalLock turns the handle into
        /// a writable pointer, and GlobalUnlock must follow before the handle is given to
        /// SetClipboardData.
        /// </summary>
        [DllImport("kernel32.dll")]
        private static extern IntPtr GlobalAlloc(GlobalMemoryFlags uFlags, uint dwBytes);

        [DllImport("kernel32.dll")]
        private static extern IntPtr GlobalLock(IntPtr hMem);

        [DllImport("kernel32.dll")]
        private static extern bool GlobalUnlock(IntPtr hMem);

        /// <summary>
        /// These calls create an off-screen memory DC and bitmap. A bitmap still selected into a DC
        /// cannot be deleted, so SelectObject's return value (the previously selected object) is
        /// what gets selected back before cleanup.
        /// </summary>
        [DllImport("gdi32.dll")]
        private static extern IntPtr CreateCompatibleDC(IntPtr hdc);

        [DllImport("gdi32.dll")]
        private static extern IntPtr CreateCompatibleBitmap(IntPtr hdc, int nWidth, int nHeight);

        [DllImport("gdi32.dll")]
        private static extern IntPtr SelectObject(IntPtr hdc, IntPtr hgdiobj);

        [DllImport("gdi32.dll")]
        private static extern bool DeleteObject(IntPtr hObject);

        [DllImport("gdi32.dll")]
        private static extern bool DeleteDC(IntPtr hdc);

        /// <summary>
        /// Copies a nWidth by nHeight block from the source DC at (nXSrc, nYSrc) to the destination
        /// DC at (nXDest, nYDest), combining pixels as dwRop directs.
        /// </summary>
        [DllImport("gdi32.dll")]
        private static extern bool BitBlt(IntPtr hdc, int nXDest, int nYDest, int nWidth, int nHeight, IntPtr hdcSrc, int nXSrc, int nYSrc, TernaryRasterOperations dwRop);

        void surrogateScanToPDFOptionsLauncherButton_Click(object sender, EventArgs e)
        {
            // BeginInvoke queues the work on the UI message loop, so the click handler returns
            // before the options dialog opens.
            BeginInvoke(new MethodNoArguments(DoSurrogateScanToPDFOptionsLauncherButton));
        }

        private void ToolStripScan_LauncherClick(object sender, EventArgs e)
        {
            // Forwards the launcher click to the surrogate button, so both entry points run the
            // same Click handler.
            surrogateScanToPDFOptionsLauncherButton.PerformClick();
        }

        void DoSurrogateScanToWordOptionsLauncherButton()
        {
            // The dialog result is ignored here, so closing the dialog only changes options and
            // never starts a scan.
            scanners.ShowOptions(Properties.Resources.AppTitle);
        }

        void surrogateScanToWordOptionsLauncherButton_Click(object sender, EventArgs e)
        {
            BeginInvoke(new MethodNoArguments(DoSurrogateScanToWordOptionsLauncherButton));
        }

        private void ToolStripScanToWord_LauncherClick(object sender, EventArgs e)
        {
            surrogateScanToWordOptionsLauncherButton.PerformClick();
        }

        void ToolStripMenuItemScanWithOptions_Click(object sender, EventArgs e)
        {
            BeginInvoke(new MethodNoArguments(DoToolStripMenuItemScanWithOptions));
        }

        void DoToolStripMenuItemScanWithOptions()
        {
            // A Cancel result leaves without scanning; any other result starts a scan with the
            // options as the dialog left them.
            if (scanners.ShowOptions(Properties.Resources.AppTitle) == DialogResult.Cancel)
            {
                return;
            }
            DoScanningWork();
        }

        void scanWithOptionsToolStripMenuItem_Click(object sender, EventArgs e)
        {
            BeginInvoke(new MethodNoArguments(DoScanWithOptionsToolStripMenuItem));
        }

        void DoScanWithOptionsToolStripMenuItem()
        {
            // Uses the same show-options-then-scan logic as DoToolStripMenuItemScanWithOptions,
            // reached from a different menu item.
            if (scanners.ShowOptions(Properties.Resources.AppTitle) == DialogResult.Cancel)
            {
                return;
            }
            DoScanningWork();
        }

        void ToolStripSplitButtonScan_ButtonClick(object sender, EventArgs e)
        {
            BeginInvoke(new MethodNoArguments(DoToolStripSplitButtonScan));
        }

        void DoToolStripSplitButtonScan()
        {
            // Queues DoScanningWork a second time, so the scan starts two message-loop turns after
            // the split button click.
            BeginInvoke(new MethodNoArguments(DoScanningWork));
        }

        void toolStripSplitButtonStartScan_ButtonClick(object sender, EventArgs e)
        {
            // Unlike the split button path above, this queues DoScanningWork directly in a single
            // step.
            BeginInvoke(new MethodNoArguments(DoScanningWork));
        }

        private void UpdateSelectedScannerRegistry(string name)
        {
            try
            {
                // The name is stored as a REG_SZ value. Any exception is swallowed, so a failed
                // write leaves the previous value and gives no error.
                Registry.SetValue(ScannerRootKey, CurrentScannerValueName, name, RegistryValueKind.String);
            }
            catch
            {
                // We don't care if we cannot save to the registry.
            }
        }

        private string GetCurrentScannerRegistry()
        {
            string result = string.Empty;
            try
            {
                // Registry.GetValue returns null when the key does not exist and the default when
                // only the value is missing. A non-string value makes the cast throw, and the
                // catch then leaves result as string.Empty. Callers can therefore get a name, an
                // empty string or null.
                result = (string)Registry.GetValue(ScannerRootKey, CurrentScannerValueName, string.Empty);
            }
            catch
            {
                // We don't care if we cannot read from the registry.
            }
            return result;
        }

        void DoScanningWork()
        {
            // SelectedScanner must be non-null here, or the call throws before commands are
            // disabled. Because the name is saved before Start, the choice is already written even
            // if Start fails.
            UpdateSelectedScannerRegistry(scanners.SelectedScanner.Name);
            // Commands are disabled before Start, so the user cannot launch a second scan while
            // this one runs.
            DisableCommands();
            scanners.Start();
        }
    }
    //
    // handle localization of inplace items
    //
    class Localizer : ILocalizationProvider
    {
        public string GetLocalizedString(System.Globalization.CultureInfo culture, string name, object o)
        {
            // Maps a Syncfusion localization key to the matching application resource string; the
            // culture and o arguments are not used. Some keys share a string, for example
            // QuickAccessCustomizeCaption and QuickAccessToolBarLabel.
            switch (name)
            {
                case "QuickAccessPlaceAboveRibbon":
                    return global.QuickAccessPlaceAboveRibbon;
                case "QuickAccessPlaceBelowRibbon":
                    return global.QuickAccessPlaceBelowRibbon;
                case "QuickAccessCustomizeCaption":
                case "QuickAccessToolBarLabel":
                    return global.QuickAccessCustomizeCaption;
                case "QuickAccessCustomizeMenu":
                    return global.QuickAccessCustomizeMenu;
                case "QuickAccessAddItem":
                    return global.QuickAccessAddItem;
                case "QuickAccessRemoveItem":
                    return global.QuickAccessRemoveItem;
                case "QuickAccessDialogButtonAdd":
                    return global.QuickAccessDialogButtonAdd;
                case "QuickAccessDialogButtonRemove":
                    return global.QuickAccessDialogButtonRemove;
                case "QuickAccessDialogButtonOk":
                    return global.QuickAccessDialogButtonOk;
                case "QuickAccessDialogButtonCancel":
                    return global.QuickAccessDialogButtonCancel;
                case "QuickAccessDialogButtonReset":
                    return global.QuickAccessDialogButtonReset;
                case "QuickAccessDialogCommands":
                    return global.QuickAccessDialogCommands;
                case "CustomizeQuickAccessLabel":
                case "CustomizationLabel":
                    // These two labels return a single space, while an unknown name falls through
                    // to string.Empty, so the two cases stay distinct.
                    return " ";
                case "QuickAccessMinimizeTheRibbon":
                    return global.QuickAccessMinimizeTheRibbon;
            }
            return string.Empty;
        }
    }
    //
    // backing for ocr combo box
    //
    public class OcrComboItem
    {
        public string Name { get; set; } // e.g "French"
        public string Code { get; set; } // e.g "FRA"
    }
    //
    // backing for dpi combo box
    //
    public class PageDPIComboItem
    {
        /// <summary>
        /// Name is the text shown in the list, and DPI is the resolution the selection stands for,
        /// for example 200.
        /// </summary>
        public PageDPIComboItem(string name, int dpi)
        {
            Name = name;
            DPI = dpi;
        }

        public string Name { get; set; } // e.g Full Page (200 dpi)
        public int DPI { get; set; } // e.g 200 for 200 dpi
    }
    //
    // backing for compliance combo box
    //
    public class PdfAComplianceComboItem
    {
        public PdfAComplianceComboItem(ValidationMode mode)
        {
            // The display text is derived from the mode by the framework's ValidationModeToString,
            // so the label always matches the stored Mode.
            Name = Utilities.ValidationModeToString(mode);
            Mode = mode;
        }

        public string Name { get; set; }
        public ValidationMode Mode { get; set; }
    }
    //
    // backing for compression combo box
    //
    public class PdfACompressionComboItem
    {
        public PdfACompressionComboItem(ImageCompression mode)
        {
            Name = CompressionModeToString(mode);
            Mode = mode;
        }

        public static string CompressionModeToString(ImageCompression mode)
        {
            // Several modes share a label: Indexed and Gray both show the gray text, and
            // BlackWhite and BlackWhite8 both show the mono text.
            switch (mode)
            {
                case ImageCompression.Rgb:
                    return global.ColorCompression;
                case ImageCompression.Indexed:
                case ImageCompression.Gray:
                    return global.GrayCompression;
                case ImageCompression.BlackWhite:
                case ImageCompression.BlackWhite8:
                    return global.MonoCompression;
                case ImageCompression.Lossless:
                    return global.LosslessCompression;
            }
            // Any mode not listed gets an empty name, so a combo item built from it shows blank
            // text while still carrying its Mode.
            return String.Empty;
        }

        public string Name { get; set; }
        public ImageCompression Mode { get; set; }
    }
    //
    // backing for html navigation combo box
    //
    public class HtmlNavigationComboItem
    {
        /// <summary>
        /// Unlike the compliance and compression items, the caller supplies the display text here
        /// instead of deriving it from the mode.
        /// </summary>
        public HtmlNavigationComboItem(string name, HtmlNavigation mode)
        {
            Name = name;
            Mode = mode;
        }

        public string Name { get; set; }
        public HtmlNavigation Mode { get; set; }
    }
}
