/*
 * Defines the persistent user options and the dialog that edits them. OptionsStorage is a
 * StorageBase subclass whose public properties become Name=value lines in options.txt; the
 * property initializers are the defaults used when a line is missing or unreadable. OptionsForm
 * builds one tab per requested OptionPanels flag and registers a store action for each control it
 * adds. The actions run only when OK passes Accept, after which all options are saved in one
 * write. EncodingComboItem lets encoding combos show names while matching encodings by code page.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Forms;

using SolidFramework.Converters;
using SolidFramework.Converters.Plumbing;
using SolidFramework.Forms;
using SolidFramework.Imaging.Plumbing;
using SolidFramework.Model.Pdf.Pages.Plumbing;
using SolidFramework.Pdf;
using SolidFramework.Plumbing;

using PageLayout = SolidFramework.Model.Pdf.Pages.Plumbing.PageLayout;

namespace BelsaTra.App.Options
{
    /// <summary>
    /// Each panel is one bit, so callers combine them with |. All sets the 26 bits 0 to 25: (1
    /// &lt;&lt; 26) - 1.
    /// </summary>
    [Flags]
    public enum OptionPanels
    {
        None = 0,
        Capture = 1 << 0,
        TargetPanel = 1 << 1,
        ActionPanel = 1 << 2,
        GeneralPanel = 1 << 3,
        OCRPanel = 1 << 4,
        ReconstructionPanel = 1 << 5,
        AddInPanel = 1 << 6,
        ExcelPanel = 1 << 7,
        HTMLPanel = 1 << 8,
        TextPanel = 1 << 9,
        ExtractDataPanel = 1 << 10,
        ExtractImagesPanel = 1 << 11,
        ConformancePanel = 1 << 12,
        CreatePanel = 1 << 13,
        SecurityPanel = 1 << 14,
        PropertiesPanel = 1 << 15,
        PpPanel = 1 << 16,
        WordPanel = 1 << 17,
        WordAsProducer = 1 << 18,
        ExcelAsProducer = 1 << 19,
        TextAsProducer = 1 << 20,
        HTMLAsProducer = 1 << 21,
        XmlAsProducer = 1 << 22,
        ImagesAsProducer = 1 << 23,
        PowerPointAsProducer = 1 << 24,
        PdfAAsProducer = 1 << 25,
        All = (1 << 26) - 1
    }

    /// <summary>
    /// The user's options, kept in options.txt in the user folder. Setting IsModified (as the
    /// program does after each change) writes the file; Save() does the same.
    /// </summary>
    public class OptionsStorage : StorageBase
    {
        private static OptionsStorage current;

        public static OptionsStorage Current
        {
            // Loaded on first use from the file-name part of FilePath, which Load joins again with
            // the same user folder, and cached for the process.
            get { return current ?? (current = Load<OptionsStorage>(Path.GetFileName(FilePath))); }
        }

        public static string FilePath
        {
            get { return Path.Combine(Application.Instance.UserPath, "options.txt"); }
        }

        /// <summary>
        /// The chosen output folder when there is one (and it exists), else the source's folder;
        /// an untitled document has no folder of its own, so the temp folder.
        /// </summary>
        public static string GetOutputDirectory(List<string> folderList, string selectedFolder, string directory, bool untitled)
        {
            // A folder chosen earlier but deleted since is passed over.
            if (!string.IsNullOrEmpty(selectedFolder) && Directory.Exists(selectedFolder))
            {
                return selectedFolder;
            }
            // An empty or null source directory also falls back to the temp folder.
            return untitled || string.IsNullOrEmpty(directory) ? Path.GetTempPath() : directory;
        }

        // Output: an empty selected folder means the source's folder; the lists keep the folders
        // chosen before, newest first.
        public List<string> TargetFolderList { get; } = new List<string>();
        /// <summary>
        /// OptionsForm writes this value and pushes non-empty values onto TargetFolderList, which
        /// it caps at ten entries.
        /// </summary>
        public string CurrentSelectedFolder { get; set; } = "";
        public List<string> CreateTargetFolderList { get; } = new List<string>();
        public string CreateCurrentSelectedFolder { get; set; } = "";
        public List<string> MRUList { get; } = new List<string>();
        public bool OverwriteFile { get; set; }
        public bool CreateOverwrite { get; set; }
        public bool LaunchAssociated { get; set; }
        public bool PromptForPageRange { get; set; }
        public bool PromptForOptions { get; set; }
        public bool CreatePromptforOptions { get; set; }
        /// <summary>
        /// Empty keeps the system UI culture; SetupApplicationLanguage applies this value at
        /// start-up.
        /// </summary>
        public string LanguageCode { get; set; } = "";

        // PDF to Word
        public WordDocumentType WordDocType { get; set; } = WordDocumentType.DocX;
        /// <summary>
        /// Property names are the keys in options.txt, so renaming a property drops its stored
        /// value and the initializer's default applies instead.
        /// </summary>
        public ReconstructionMode ReconstructionMode { get; set; } = ReconstructionMode.FixedLayout;
        public bool DetectTables { get; set; } = true;
        public bool DetectLists { get; set; } = true;
        public bool KeepBackgroundColorText { get; set; }
        public bool KeepInvisibleText { get; set; }
        public bool AutoRotate { get; set; } = true;
        public bool VectorsAsImages { get; set; }
        public bool Annotations { get; set; }
        public HeaderAndFooterMode HeaderAndFooterMode { get; set; } = HeaderAndFooterMode.Embed;
        public bool WarnNoTables { get; set; } = true;
        public bool WarnNoImages { get; set; } = true;
        public bool WarnCJKFonts { get; set; } = true;
        public bool WarnNonStandardEncoding { get; set; } = true;

        // Text recognition
        public string OcrLanguageID { get; set; } = "au";
        public TextRecoveryEngine RecoveryEngine { get; set; } = TextRecoveryEngine.Default;
        public TextRecovery TextRecovery { get; set; } = TextRecovery.Automatic;
        public TextRecovery TextRecoveryNSE { get; set; } = TextRecovery.Automatic;

        // Other converters
        public bool ConvertContent { get; set; } = true;
        public bool SingleSheet { get; set; }
        public bool ExtractImages { get; set; } = true;
        public int ComboBoxImageDPIIndex { get; set; }
        public int ImageDPI { get; set; } = 300;
        public int TextEncoding { get; set; } = 65001;
        public int EncodingPage { get; set; } = 65001;
        public int TextLineLength { get; set; }
        public LineTerminator TextTerminator { get; set; } = LineTerminator.Windows;
        public HtmlNavigation HtmlNavigation { get; set; } = HtmlNavigation.Single;
        public HtmlSplittingUsing HtmlSingleUsing { get; set; } = HtmlSplittingUsing.PagesCountOnly;
        public HtmlSplittingUsing HtmlMultipleUsing { get; set; } = HtmlSplittingUsing.PagesCountOnly;

        // PDF/A and creating PDFs
        public bool PdfACreateAlways { get; set; }
        public bool PdfAAddSearchableLayer { get; set; }
        public ValidationMode PdfAValidationMode { get; set; } = ValidationMode.PDFA1B;
        public ImageCompression PdfACompression { get; set; } = ImageCompression.Preserve;
        public bool Optimize { get; set; }
        public bool IncludeDocumentProperties { get; set; } = true;
        /// <summary>
        /// With no initializer, the default is the enum's zero value.
        /// </summary>
        public PageLayout ViewPageLayout { get; set; }
        public PageMagnification ViewMagnification { get; set; } = PageMagnification.Default;
        public int ViewMagnificationPercent { get; set; } = 100;
        public NavigationTab ViewNavigationTab { get; set; } = NavigationTab.None;
        public WindowShow ViewWindowShow { get; set; } = WindowShow.None;
        public bool ViewHideToolbars { get; set; }
        public bool ViewHideMenubar { get; set; }
        public bool ViewHideControls { get; set; }
        public bool ViewWindowResize { get; set; }
        public bool ViewWindowCenter { get; set; }
        public bool ViewWindowFullScreen { get; set; }
        public EncryptionAlgorithm SecurityEncryptionAlgorithm { get; set; } = EncryptionAlgorithm.None;
        public bool SecurityUsingDocumentPassword { get; set; }
        public bool SecurityUsingPermissionsPassword { get; set; }
        public string DocumentPassword { get; set; } = "";
        public string PermissionsPassword { get; set; } = "";
        public RestrictedPrinting SecurityPrintingAllowed { get; set; } = RestrictedPrinting.FullPrintingAllowed;
        public RestrictedChangesAllowed SecurityChangesAllowed { get; set; } = RestrictedChangesAllowed.AllEditingExceptExtracting;
        public bool SecurityEnableCopying { get; set; } = true;
        public bool SecurityEnableReader { get; set; } = true;
        public bool CreateFromPowerPointFrameSlides { get; set; }
        public int CreateFromPowerPointHandoutOrder { get; set; }
        public bool CreateFromPowerPointIncludeHidden { get; set; }
        public int CreateFromPowerPointOutput { get; set; }
        public int CreateFromPowerPointSlidesPerPage { get; set; } = 1;
        public bool CreateFromPowerPointIncludeTags { get; set; }
        public bool CreateFromWordBookmarks { get; set; } = true;
        public bool CreateFromWordIncludeComments { get; set; }
        public bool CreateFromWordIncludeTags { get; set; }
    }

    /// <summary>A text encoding in a combo box, shown by its name.</summary>
    public class EncodingComboItem
    {
        public EncodingComboItem(Encoding encoding)
        {
            Encoding = encoding;
        }

        public Encoding Encoding { get; private set; }

        public override string ToString()
        {
            // The combo shows this text, because a ComboBox displays items through ToString when
            // no DisplayMember is set.
            return Encoding.EncodingName;
        }

        /// <summary>Selects the encoding's item, adding it when the combo does not hold it.</summary>
        public static void Select(ComboBox comboBox, Encoding encoding)
        {
            // Matched by CodePage, so a different Encoding object for the same code page finds the
            // existing item.
            EncodingComboItem item = comboBox.Items.OfType<EncodingComboItem>().FirstOrDefault(i => i.Encoding.CodePage == encoding.CodePage);
            if (item == null)
            {
                item = new EncodingComboItem(encoding);
                // An encoding not yet offered is appended so it can still be shown as selected.
                comboBox.Items.Add(item);
            }
            if (comboBox.SelectedItem != item)
            {
                comboBox.SelectedItem = item;
            }
        }
    }

    /// <summary>The options dialog: one page per visible panel; OK stores the edits.</summary>
    public class OptionsForm : DialogBase
    {
        /// <summary>
        /// The panels this form can build. Other flags are accepted but produce no page, and
        /// AddInPanel adds only the format choice.
        /// </summary>
        private const OptionPanels BuildPanels = OptionPanels.TargetPanel | OptionPanels.ActionPanel | OptionPanels.GeneralPanel | OptionPanels.OCRPanel | OptionPanels.ReconstructionPanel;
        /// <summary>The OCR languages offered here and in the ribbon's OCR combo; "au" is automatic detection.</summary>
        public static readonly string[] OcrLanguageCodes = { "au", "da", "nl", "en", "fi", "fr", "de", "it", "no", "pl", "pt", "ru", "es", "sv" };
        /// <summary>
        /// The empty string stands for the system default; the other codes are culture names, shown
        /// by their native names.
        /// </summary>
        private static readonly string[] UiLanguages = { "", "en", "fr", "de", "es", "it", "nl", "pt", "ja" };

        private readonly TabControl tabs = new TabControl { Size = new Size(470, 300), Name = "TabControlOptions" };
        /// <summary>
        /// Write-back actions from each control to options, collected as the pages are built. They
        /// run in order only when Accept succeeds, so Cancel leaves the options untouched.
        /// </summary>
        private readonly List<Action> store = new List<Action>();
        private readonly OptionsStorage options = OptionsStorage.Current;
        /// <summary>
        /// Null when the Output page is not built; Accept checks for that before validating the
        /// folder.
        /// </summary>
        private RadioButton sourceFolder;
        private ComboBox folder;

        public static OptionsForm Create(Capabilities capabilities, OptionPanels defaultPanel, OptionPanels visiblePanels, Image image, StringsArray ocrLanguages)
        {
            // Public entry point, since the constructor is private.
            return new OptionsForm(defaultPanel, visiblePanels, image, ocrLanguages);
        }

        private OptionsForm(OptionPanels defaultPanel, OptionPanels visible, Image image, IEnumerable<string> ocrLanguages)
            : base("Options", true)
        {
            // None and All both mean the default set of buildable panels.
            visible = visible == OptionPanels.None || visible == OptionPanels.All ? BuildPanels : visible;
            // A mask with none of the buildable bits, such as ExcelPanel alone, also gets the
            // default set. At least one tab therefore always exists, so TabPages[0] below is
            // always there.
            if ((visible & (BuildPanels | OptionPanels.AddInPanel)) == 0)
            {
                visible = BuildPanels;
            }
            if (image != null)
            {
                // An optional banner above the tabs, scaled to fit 470 by 48 pixels.
                Add(new PictureBox { Image = image, SizeMode = PictureBoxSizeMode.Zoom, Size = new Size(470, 48) });
            }
            Add(tabs);
            if (visible.HasFlag(OptionPanels.TargetPanel))
            {
                FlowLayoutPanel p = Page("Output", OptionPanels.TargetPanel);
                // The source option starts selected exactly when no folder is stored.
                sourceFolder = Put(p, new RadioButton { Text = "Save in the PDF's folder", Name = "RadioSourceFolder", Checked = options.CurrentSelectedFolder.Length == 0 });
                RadioButton other = Put(p, new RadioButton { Text = "Save in this folder:", Name = "RadioOtherFolder", Checked = !sourceFolder.Checked });
                folder = Put(p, new ComboBox { Width = 340, Name = "ComboFolder", Text = options.CurrentSelectedFolder });
                // Earlier choices are offered in the drop-down, newest first.
                folder.Items.AddRange(options.TargetFolderList.ToArray());
                // Typing a folder, or picking one with Browse, selects the other-folder option.
                folder.TextChanged += (s, e) => other.Checked = true;
                Button browse = Put(p, new Button { Text = "Browse...", Name = "ButtonBrowse", AutoSize = true });
                browse.Click += (s, e) => Browse();
                Check(p, "Overwrite existing files without asking", options.OverwriteFile, v => options.OverwriteFile = v, "OverwriteFile");
                // The format choice sits here as well. When AddInPanel is also visible there are
                // two combos for WordDocType, and the later store action, from the AddInPanel tab,
                // wins.
                WordFormat(p);
                // StoreFolder runs at OK together with this page's check boxes.
                store.Add(StoreFolder);
            }
            if (visible.HasFlag(OptionPanels.ActionPanel))
            {
                FlowLayoutPanel p = Page("After conversion", OptionPanels.ActionPanel);
                Check(p, "Open the document in Word after converting", options.LaunchAssociated, v => options.LaunchAssociated = v, "LaunchAssociated");
                Check(p, "Ask for a page range before converting", options.PromptForPageRange, v => options.PromptForPageRange = v, "PromptForPageRange");
                Check(p, "Show these options before converting", options.PromptForOptions, v => options.PromptForOptions = v, "PromptForOptions");
            }
            if (visible.HasFlag(OptionPanels.GeneralPanel))
            {
                FlowLayoutPanel p = Page("General", OptionPanels.GeneralPanel);
                // The empty code is labelled System default. The stored choice is read only at
                // start-up.
                Choice(p, "Interface language (takes effect after a restart):", UiLanguages.Select(c => Item(c.Length == 0 ? "System default" : CultureInfo.GetCultureInfo(c).NativeName, c)), options.LanguageCode, v => options.LanguageCode = v, "LanguageCode");
            }
            if (visible.HasFlag(OptionPanels.OCRPanel))
            {
                FlowLayoutPanel p = Page("Text recognition", OptionPanels.OCRPanel);
                // Codes come from the caller's list when one is given, else from OcrLanguageCodes.
                // "au" is removed so that it appears only once, as the first item.
                List<string> codes = (ocrLanguages ?? OcrLanguageCodes).Where(c => c != "au").ToList();
                // A stored language missing from the list is appended, so the current choice stays
                // selected instead of falling back to the first item.
                if (options.OcrLanguageID != "au" && !codes.Contains(options.OcrLanguageID))
                {
                    codes.Add(options.OcrLanguageID);
                }
                IEnumerable<KeyValuePair<string, string>> items = new[] { Item("Automatic", "au") }.Concat(codes.Select(c => Item(LanguageName(c), c)));
                Choice(p, "Language of scanned pages:", items, options.OcrLanguageID, v => options.OcrLanguageID = v, "OcrLanguageID");
            }
            if (visible.HasFlag(OptionPanels.ReconstructionPanel))
            {
                FlowLayoutPanel p = Page("Layout", OptionPanels.ReconstructionPanel);
                Choice(p, "Reconstruction mode:", new[] { Item("Fixed layout", ReconstructionMode.FixedLayout), Item("Reflowable layout", ReconstructionMode.ReflowableLayout), Item("Proportional layout", ReconstructionMode.ProportionalLayout) }, options.ReconstructionMode, v => options.ReconstructionMode = v, "ReconstructionMode");
                Check(p, "Detect tables", options.DetectTables, v => options.DetectTables = v, "DetectTables");
                Check(p, "Detect lists", options.DetectLists, v => options.DetectLists = v, "DetectLists");
                Check(p, "Keep text with a background colour", options.KeepBackgroundColorText, v => options.KeepBackgroundColorText = v, "KeepBackgroundColorText");
                Check(p, "Keep invisible text", options.KeepInvisibleText, v => options.KeepInvisibleText = v, "KeepInvisibleText");
                Check(p, "Rotate pages automatically", options.AutoRotate, v => options.AutoRotate = v, "AutoRotate");
                Check(p, "Convert graphics to images", options.VectorsAsImages, v => options.VectorsAsImages = v, "VectorsAsImages");
            }
            if (visible.HasFlag(OptionPanels.AddInPanel))
            {
                WordFormat(Page("Word", OptionPanels.AddInPanel));
            }
            // Each tab's Tag holds its panel flag. defaultPanel must equal exactly one flag to
            // match; otherwise the first tab opens.
            tabs.SelectedTab = tabs.TabPages.Cast<TabPage>().FirstOrDefault(t => (OptionPanels)t.Tag == defaultPanel) ?? tabs.TabPages[0];
        }

        private static KeyValuePair<string, T> Item<T>(string text, T value)
        {
            return new KeyValuePair<string, T>(text, value);
        }

        private static string LanguageName(string code)
        {
            try
            {
                // The English name is used for the list; a code the platform does not know is
                // shown as the code itself.
                return CultureInfo.GetCultureInfo(code).EnglishName;
            }
            catch (CultureNotFoundException)
            {
                return code;
            }
        }

        private FlowLayoutPanel Page(string title, OptionPanels panel)
        {
            // Tag drives the default tab selection; Name is the flag's name, which macros can
            // address.
            TabPage page = new TabPage(title) { Tag = panel, Name = panel.ToString() };
            FlowLayoutPanel flow = new FlowLayoutPanel { Dock = DockStyle.Fill, FlowDirection = FlowDirection.TopDown, WrapContents = false, AutoScroll = true, Padding = new Padding(6) };
            page.Controls.Add(flow);
            tabs.TabPages.Add(page);
            return flow;
        }

        private static T Put<T>(FlowLayoutPanel page, T control) where T : Control
        {
            // Combo boxes keep their set width; other controls size to their text.
            if (!(control is ComboBox))
            {
                control.AutoSize = true;
            }
            page.Controls.Add(control);
            return control;
        }

        private void Check(FlowLayoutPanel page, string text, bool value, Action<bool> set, string name)
        {
            // Each name is CheckBox plus the setting name, such as CheckBoxOverwriteFile, so
            // macros can reach every box.
            CheckBox box = Put(page, new CheckBox { Text = text, Checked = value, Name = "CheckBox" + name });
            // The box is read when the action runs at OK, not when it was built.
            store.Add(() => set(box.Checked));
        }

        private void Choice<T>(FlowLayoutPanel page, string text, IEnumerable<KeyValuePair<string, T>> items, T value, Action<T> set, string name)
        {
            Put(page, new Label { Text = text, Margin = new Padding(3, 8, 3, 0) });
            // DropDownList allows only listed items. DisplayMember shows each pair's Key, and the
            // pair's Value is what gets stored.
            ComboBox combo = Put(page, new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList, Width = 260, Name = "Combo" + name, DisplayMember = "Key", ValueMember = "Value" });
            combo.DataSource = items.ToList();
            // The combo is not yet on a shown form, so it has no inherited BindingContext. Giving
            // it one fills its items from DataSource now, which the SelectedIndex assignment below
            // relies on.
            combo.BindingContext = new BindingContext();
            // FindIndex gives -1 for a value not in the list, and Math.Max turns that into the
            // first item.
            combo.SelectedIndex = Math.Max(0, items.ToList().FindIndex(i => EqualityComparer<T>.Default.Equals(i.Value, value)));
            // Reads the selected pair's Value when OK is accepted.
            store.Add(() => set(((KeyValuePair<string, T>)combo.SelectedItem).Value));
        }

        private void WordFormat(FlowLayoutPanel page)
        {
            Choice(page, "Word format:", new[] { Item("Word document (.docx)", WordDocumentType.DocX), Item("Rich Text Format (.rtf)", WordDocumentType.Rtf) }, options.WordDocType, v => options.WordDocType = v, "WordDocType");
        }

        private void Browse()
        {
            // The folder browser starts at the typed folder.
            using (FolderBrowserDialog dialog = new FolderBrowserDialog { SelectedPath = folder.Text })
            {
                if (dialog.ShowDialog(this) == DialogResult.OK)
                {
                    // Setting Text raises TextChanged, which also selects the other-folder option.
                    folder.Text = dialog.SelectedPath;
                }
            }
        }

        private void StoreFolder()
        {
            // The source-folder choice stores an empty path and leaves TargetFolderList as it was.
            string path = sourceFolder.Checked ? "" : folder.Text.Trim();
            options.CurrentSelectedFolder = path;
            if (path.Length > 0)
            {
                // Case-insensitive duplicates are removed before the path moves to the front.
                options.TargetFolderList.RemoveAll(f => string.Equals(f, path, StringComparison.OrdinalIgnoreCase));
                options.TargetFolderList.Insert(0, path);
                // Caps the history at ten entries. With 11 entries this is RemoveRange(10, 1);
                // with 3 it is RemoveRange(3, 0), which removes nothing.
                options.TargetFolderList.RemoveRange(Math.Min(10, options.TargetFolderList.Count), Math.Max(0, options.TargetFolderList.Count - 10));
            }
        }

        protected override bool Accept()
        {
            // Applies only when the Output page exists and another folder is chosen. Text that is
            // empty, or empty after trimming, fails Directory.Exists too.
            if (sourceFolder != null && !sourceFolder.Checked && !Directory.Exists(folder.Text.Trim()))
            {
                MessageBox.Show(this, "The output folder does not exist: " + folder.Text, Text, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                // The Output page is always the first tab when it exists, so index 0 shows the
                // rejected folder.
                tabs.SelectedIndex = 0;
                return false;
            }
            // Edits reach options only here, after the folder check has passed.
            store.ForEach(a => a());
            // A single save writes every option changed by the actions above.
            options.IsModified = true;
            return true;
        }
    }
}
