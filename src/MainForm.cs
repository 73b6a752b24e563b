/*
 * Builds the main ribbon window around a PDF viewer and a thumbnails view, and picks a full mode
 * or a thumbnails-only scan mode from how it was launched. Construction runs PreInitialize, then
 * the designer layout, then fills the option combos, wires viewer, ribbon and start-page events,
 * and shows or hides commands from the capability flags. PreInitialize opens with PushUIUpdate and
 * the constructor closes with PopUIUpdate(true), so everything between runs inside one UI-update
 * bracket. Option handlers write straight to OptionsStorage.Current but mark it modified only when
 * inUpdateUI is zero.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using System.Resources;

using System.Drawing.Imaging;

using Syncfusion.Windows.Forms;
using Syncfusion.Windows.Forms.Tools;

using SolidFramework;
using SolidFramework.Converters;
using SolidFramework.Converters.Plumbing;
using SolidFramework.Forms;
using SolidFramework.Imaging;
using SolidFramework.Imaging.Plumbing;
using SolidFramework.Model.Pdf.Pages;
using SolidFramework.Plumbing;
using BelsaTra.App;
using BelsaTra.App.Options;

namespace BelsaTra.Program                               
{
	public partial class MainForm : RibbonForm
	{
		public PdfViewer PdfViewer
		{
			get { return pdfViewer1; }
		}

		public Thumbnails ThumbnailsView
		{
			get { return thumbnailsView; }
		}

		/// <summary>
		/// Set only by the three-argument constructor, true for Image or Scan calls; it decides
		/// whether thumbnailsView fills the window or is hidden, whether the Scan tab shows, and
		/// whether a scanner list is built.
		/// </summary>
		public  bool ThumbnailsOnly
		{
			get;
			set;
		}

		public int ThumbnailSize
		{
			get;
			set;
		}

		private BelsaTra.App.Application app;
		private Capabilities capabilities;
		private MRUManager mruManager;
		private ScannerDevices scanners;
		private string myLanguage;
		private string officeFileName;
		private List<string> loadFiles;
		/// <summary>
		/// Both OCR language arrays start empty and receive the same codes, in the same order, in
		/// the constructor.
		/// </summary>
		private StringsArray solidOcrLanguages = new StringsArray();
		private StringsArray modiOcrLanguages = new StringsArray();
		private SystemSizes systemSizes = new SystemSizes();
		private const string ScannerRootKey = @"HKEY_CURRENT_USER\Software\BelsaTra\Scanner";
		private const string CurrentScannerValueName = "CurrentScanner";

		/// <summary>
		/// Appended to ToolStripConvert in the constructor, after the items the designer puts
		/// there.
		/// </summary>
		private ToolStripButton batchConvertButton = new ToolStripButton();
		private ToolStripButton batchValidateButton = new ToolStripButton();
		/// <summary>
		/// These surrogate buttons are not placed on the form; PreInitialize only gives each one a
		/// Name and a Click handler.
		/// </summary>
		private Button surrogateHelpButton = new Button();
		private Button surrogateConvertOptionsLauncherButton = new Button();
		private Button surrogateConvertToWordOptionsLauncherButton = new Button();
		private Button surrogateScanToPDFOptionsLauncherButton = new Button();
		private Button surrogateScanToWordOptionsLauncherButton = new Button();

		private Control dockControl;
		/// <summary>
		/// Option handlers treat a nonzero value as an update in progress, and then neither flag
		/// OptionsStorage as modified nor call UpdateUI.
		/// </summary>
		private int inUpdateUI;
		private int disableCount;
		private bool isClosing;
		private bool dragAndDropEnabled = true;
		private bool bShouldRestart;
		private bool thumbnailsWorkChanged;
		private string lastImportFolder;
		private string extractPath;
		private ConverterType converterType;
		private OptionPanels defaultPanel;
		private SolidProcess solidProcess;
		private ImageType scanOptimization;
		private ProgressForm batchProgress;
		private ProgressForm combineProgress;
		private ProgressForm extractProgress;
		private IList<string> combinePaths;
		private Dictionary<string, ConversionStatus> combineResults;

		/// <summary>
		/// Glyph sizes of the radio button and check box, for aligning combos under them.
		/// </summary>
		private class SystemSizes
		{
			/// <summary>
			/// Both fields get the same value, SystemInformation.MenuCheckSize, read when the form
			/// is constructed.
			/// </summary>
			public Size RadioButtonM = SystemInformation.MenuCheckSize;
			public Size CheckBoxM = SystemInformation.MenuCheckSize;
		}

		public bool IsClosed { get; private set; }

		public OfficeCalledType OfficeCalledType { get; private set; }

		public MainForm()
			: this(OfficeCalledType.None, null)
		{
		}

		/// <summary>
		/// files must not be null, since ConvertAll is called on it. Each path is made absolute
		/// against the current directory, so with C:\Docs current, "a.pdf" becomes C:\Docs\a.pdf.
		/// This runs only after the whole chained constructor has finished.
		/// </summary>
		public MainForm(List<string> files)
			: this()
		{
			loadFiles = files.ConvertAll(System.IO.Path.GetFullPath);
		}

		/// <summary>
		/// Builds the window. Word's image and scan add-ins (-OI, -OS) get the thumbnails-only
		/// window on the Scan tab; path is where the Word document is written in Office mode.
		/// </summary>
		public MainForm(OfficeCalledType officeCalledType, string path)
		{
			// These three values are stored before PreInitialize and InitializeComponent, so
			// anything they run can already see the launch mode.
			OfficeCalledType = officeCalledType;
			officeFileName = path;
			ThumbnailsOnly = officeCalledType == OfficeCalledType.Image || officeCalledType == OfficeCalledType.Scan;

			// PreInitialize must come first: it creates capabilities and mruManager, which are
			// read further down, and its PushUIUpdate is balanced by the PopUIUpdate(true) at the
			// end of this constructor.
			PreInitialize();
			InitializeComponent();
			ribbonControlAdv1.SendToBack();

			app = BelsaTra.App.Application.Instance;
			myLanguage = OptionsStorage.Current.LanguageCode;
			LocalizationProvider.Provider = new Localizer();
			pdfViewer1.PopupTitle = Properties.Resources.AppTitle;
			// The viewer starts hidden in both modes.
			pdfViewer1.Hide();

			foreach (string code in OptionsForm.OcrLanguageCodes)
			{
				solidOcrLanguages.Add(code);
				modiOcrLanguages.Add(code);
			}
			ToolStripComboBoxReconstructionMode.Items.AddRange(new object[] { global.ConvWord_ExactMode, global.ConvWord_FlowingMode, global.ConvWord_ContinuousMode });
			// Each entry pairs a label with its number, for example "150 " plus the localized
			// suffix with the value 150.
			foreach (int dpi in new int[] { 72, 96, 150, 200, 300, 600 })
				ToolStripComboBoxImageDPI.Items.Add(new PageDPIComboItem(dpi + " " + global.Converter_Image_Options_Render_Pages_At, dpi));
			foreach (ValidationMode mode in new ValidationMode[] { ValidationMode.PDFA1B, ValidationMode.PDFA1A, ValidationMode.PDFA2B, ValidationMode.PDFA2U, ValidationMode.PDFA2A, ValidationMode.PDFA3B })
				ToolStripComboBoxPDFACompliance.Items.Add(new PdfAComplianceComboItem(mode));
			// None goes first, so each mode sits one place lower than in the convert combo: PDFA2B
			// is index 2 there and index 3 here. The same item objects are shared by both combos.
			ToolStripComboBoxScanPDFACompliance.Items.Add(new PdfAComplianceComboItem(ValidationMode.None));
			ToolStripComboBoxScanPDFACompliance.Items.AddRange(ToolStripComboBoxPDFACompliance.Items.Cast<object>().ToArray());
			foreach (ImageCompression mode in new ImageCompression[] { ImageCompression.Rgb, ImageCompression.Gray, ImageCompression.BlackWhite, ImageCompression.Lossless })
				ToolStripComboBoxPDFACompressionSelection.Items.Add(new PdfACompressionComboItem(mode));
			ToolStripComboBoxHTMLSplit.Items.Add(new HtmlNavigationComboItem(global.Converter_Html_Options_No_Navigation_Label, HtmlNavigation.Single));
			ToolStripComboBoxHTMLSplit.Items.Add(new HtmlNavigationComboItem(global.Converter_Html_Options_Add_Navigation_Frames_Label, HtmlNavigation.Seperate));
			ToolStripComboBoxHTMLSplit.Items.Add(new HtmlNavigationComboItem(global.Converter_Html_Options_Split_File_By_Label, HtmlNavigation.MultipleFolders));
			// Each encoding is wrapped twice, so the two encoding combos hold separate item
			// objects but list them in the same order.
			foreach (EncodingInfo encoding in Encoding.GetEncodings())
			{
				toolStripTextOptionsEncoding.Items.Add(new EncodingComboItem(encoding.GetEncoding()));
				toolStripDataOptionsEncoding.Items.Add(new EncodingComboItem(encoding.GetEncoding()));
			}
			// These combos show their items' Name property. The reconstruction combo holds plain
			// strings and the two encoding combos are left out.
			foreach (ToolStripComboBox combo in new ToolStripComboBox[] { ToolStripComboBoxImageDPI, ToolStripComboBoxPDFACompliance, ToolStripComboBoxScanPDFACompliance, ToolStripComboBoxPDFACompressionSelection, ToolStripComboBoxHTMLSplit })
				combo.ComboBox.DisplayMember = "Name";

			ToolStripConvert.Items.Add(batchConvertButton);
			ToolStripConvert.Items.Add(batchValidateButton);
			batchConvertButton.Click += new EventHandler(batchConvertButton_Click);
			batchValidateButton.Text = global.ValidatePDFA;
			batchValidateButton.Click += new EventHandler(batchValidateButton_Click);

			ToolStripScanToPdf.LauncherClick += new EventHandler(ToolStripScan_LauncherClick);
			ToolStripScanToWord.LauncherClick += new EventHandler(ToolStripScanToWord_LauncherClick);
			startupControl.LoggingChanged += new EventHandler<StartupControl.LoggingChangedEventArgs>(startupControl_LoggingChanged);
			startupControl.MRUClicked += new EventHandler(startupControl_MRUClicked);
			startupControl.ConvertButton.Click += new EventHandler(ConvertButton_Click);
			startupControl.ScanButton.Click += new EventHandler(ScanButton_Click);
			startupControl.UnlockButton.Click += new EventHandler(MainPanelButtonUnlock_Click);
			// The start page shares this MRUManager instance with the form.
			startupControl.MRUManager = mruManager;
			// The ribbon's unlock button and the start page's unlock button share one handler.
			MainPanelButtonUnlock.Click += new EventHandler(MainPanelButtonUnlock_Click);
			pdfViewer1.FileList.ItemChecked += new ItemCheckedEventHandler(FileList_ItemChecked);
			pdfViewer1.MRUListUpdate += new EventHandler<MRUListUpdateArgs>(pdfViewer1_MRUListUpdate);
			pdfViewer1.OpenClicked += new EventHandler(pdfViewer1_OpenClicked);
			pdfViewer1.Thumbnails.SelectedIndexChanged += new EventHandler(Thumbnails_SelectedIndexChanged);
			pdfViewer1.Thumbnails.ClipboardChanged += new EventHandler<ClipboardEventArgs>(Thumbnails_ClipboardChanged);
			pdfViewer1.Thumbnails.ContextMenuItemClicked += new ToolStripItemClickedEventHandler(Thumbnails_ContextMenuItemClicked);
			pdfViewer1.Thumbnails.ContextMenuStrip.Opening += new CancelEventHandler(ThumbnailsContextMenu_Opening);
			pdfViewer1.PageViewContextMenu.Opening += new CancelEventHandler(PageViewContextMenu_Opening);
			pdfViewer1.PagesChanged += new EventHandler<PagesChangedEventArgs>(pdfViewer1_PagesChanged);
			pdfViewer1.Changed += new EventHandler<ModelChangedEventArgs>(pdfViewer1_Changed);
			pdfViewer1.MarqueeSelected += new EventHandler<MarqueEventArgs>(pdfViewer1_MarqueeSelected);
			pdfViewer1.PostSaveProcessing += new EventHandler<PostSaveProcessingEventArgs>(pdfViewer1_PostSaveProcessing);
			QuickToolStripSplitButtonUndo.ButtonClick += new EventHandler(quickUndoButton_Click);
			QuickToolStripSplitButtonUndo.DropDownOpening += new EventHandler(quickUndoButton_DropDownOpening);
			QuickToolStripSplitButtonUndo.DropDownItemClicked += new ToolStripItemClickedEventHandler(quickUndoButton_DropDownItemClicked);
			QuickToolStripSplitButtonRedo.ButtonClick += new EventHandler(quickRedoButton_Click);
			QuickToolStripSplitButtonRedo.DropDownOpening += new EventHandler(quickRedoButton_DropDownOpening);
			QuickToolStripSplitButtonRedo.DropDownItemClicked += new ToolStripItemClickedEventHandler(quickRedoButton_DropDownItemClicked);
			QuickToolStripButtonSaveAs.Click += new EventHandler(quickSaveButton_Click);
			ToolStripConvertButton.DropDownOpening += new EventHandler(ToolStripConvertButton_DropDownOpening);
			ribbonControlAdv1.OfficeMenu.Opening += new CancelEventHandler(OfficeMenu_Opening);
			thumbnailsView.ContextMenuItemClicked += new ToolStripItemClickedEventHandler(thumbnailsView_ContextMenuItemClicked);
			thumbnailsView.ClipboardChanged += new EventHandler<ClipboardEventArgs>(thumbnailsView_ClipboardChanged);
			EnabledChanged += new EventHandler(MainForm_EnabledChanged);
			FormClosing += new FormClosingEventHandler(MainForm_FormClosing);

			// The start page holds the designer's start buttons; creating and combining are off
			// in this build, so their buttons stay hidden.
			startupControl.AddCommand(StartButtonOpen);
			startupControl.AddCommand(StartLabelOpen);
			startupControl.AddCommand(StartButtonCreatePDF);
			startupControl.AddCommand(StartButtonCombinePDF);
			startupControl.AddCommand(StartLabelGetStarted);
			// Each command's visibility follows its capability flag, so a disabled feature has no
			// visible entry point.
			StartButtonCreatePDF.Visible = capabilities.SolidPDFCreator;
			StartButtonCombinePDF.Visible = capabilities.Combine;
			MenuPanelButtonCreate.Visible = capabilities.SolidPDFCreator;
			startupControl.ScanButton.Visible = capabilities.ScantoPDF;
			ToolStripTabItemInsert.Visible = capabilities.InsertPDF || capabilities.InsertTiff || capabilities.ScantoPDF;
			ToolStripTabItemScan.Visible = ThumbnailsOnly;
			// Undo, redo and rotation appear when the viewer is editable, and always in
			// thumbnails-only mode.
			foreach (ToolStripItem item in new ToolStripItem[] { QuickToolStripSplitButtonUndo, QuickToolStripSplitButtonRedo, ToolStripButtonRotateLeft, ToolStripButtonRotateRight })
				item.Visible = capabilities.PdfViewerEditable || ThumbnailsOnly;

			if (ThumbnailsOnly)
			{
				// The thumbnails view gets a new empty PagesModel, and its Changed handler is
				// hooked before any page is added.
				thumbnailsView.Model = new PagesModel();
				thumbnailsView.Model.Changed += new EventHandler<ModelChangedEventArgs>(thumbnailsModel_Changed);
				thumbnailsView.Dock = DockStyle.Fill;
				thumbnailsView.BringToFront();
				ToolStripTabItemHome.Visible = false;
				ribbonControlAdv1.SelectedTab = ToolStripTabItemScan;
				scanners = new ScannerDevices();
				scanners.ScanNotification += new EventHandler<ScanEventArgs>(scanners_ScanNotification);
				// Each scanner goes into both combos in the same order, so their indexes match,
				// which the next two lines rely on.
				foreach (Scanner scanner in scanners.Scanners)
				{
					ToolStripComboBoxScanners.Items.Add(scanner);
					toolStripScannersComboBox.Items.Add(scanner);
				}
				// The scanner chosen in an earlier session is selected again.
				string current = GetCurrentScannerRegistry();
				// FindIndex returns -1 when the saved name matches no scanner, and Math.Max turns
				// that into 0, so the first scanner is selected. A match at position 2 stays 2.
				toolStripScannersComboBox.SelectedIndex = Math.Max(0, scanners.Scanners.FindIndex(scanner => scanner.Name == current));
				ToolStripComboBoxScanners.SelectedIndex = toolStripScannersComboBox.SelectedIndex;
			}
			else
			{
				thumbnailsView.Hide();
			}

			// PDF-to-Word is the starting converter, set just before the UI-update bracket is
			// closed.
			SetConverter(ConverterType.PDFtoWord);
			PopUIUpdate(true);
		}

		private void SetShortcut(ToolStripItem item, Keys keys)
		{
			// Only menu items get the shortcut; any other ToolStripItem is left unchanged.
			ToolStripMenuItem menuItem = item as ToolStripMenuItem;
			if (menuItem != null)
				menuItem.ShortcutKeys = keys;
		}

		private void ribbonControlAdv1_BeforeContextMenuOpen(object sender, CancelEventArgs e)
		{
		}

		private void ribbonControlAdv1_BeforeCustomizeDropDownPopup(object sender, CancelEventArgs e)
		{
		}

		private void MainForm_ResizeEnd(object sender, EventArgs e)
		{
		}

		private void MainForm_Move(object sender, EventArgs e)
		{
		}

		private void ToolStripCheckBoxPDFACompressionPreserve_CheckedChanged(object sender, EventArgs e)
		{
			// item is null when nothing is selected in the compression combo.
			PdfACompressionComboItem item = ToolStripComboBoxPDFACompressionSelection.SelectedItem as PdfACompressionComboItem;
			// Preserve overrides the combo. Unchecking restores the selected mode, and with no
			// selection the stored value stays as it was.
			if (ToolStripCheckBoxPDFACompressionPreserve.Checked)
				OptionsStorage.Current.PdfACompression = ImageCompression.Preserve;
			else if (item != null)
				OptionsStorage.Current.PdfACompression = item.Mode;

			// Outside an update, the change is flagged and UpdateUI runs so that controls tied to
			// this option refresh.
			if (inUpdateUI == 0)
			{
				OptionsStorage.Current.IsModified = true;
				UpdateUI();
			}
		}

		private void ToolStripComboBoxPDFACompressionSelection_SelectedIndexChanged(object sender, EventArgs e)
		{
			PdfACompressionComboItem item = ToolStripComboBoxPDFACompressionSelection.SelectedItem as PdfACompressionComboItem;
			// While Preserve is checked, a new selection is not stored, so the checkbox keeps
			// priority.
			if (item != null && !ToolStripCheckBoxPDFACompressionPreserve.Checked)
				OptionsStorage.Current.PdfACompression = item.Mode;

			// Unlike the checkbox handler, this one does not call UpdateUI.
			if (inUpdateUI == 0)
				OptionsStorage.Current.IsModified = true;
		}

		private void PreInitialize()
		{
			// This opens the UI-update bracket that the constructor closes with PopUIUpdate(true).
			PushUIUpdate();

			capabilities = new Capabilities();
			SolidApplication application = capabilities.SolidApplication;

			SolidFramework.LicenseCollection.Instance.Allows(LicensePermissions.DocumentNew);

			mruManager = new MRUManager();

			// Each surrogate button's Click is routed to its own handler on this form.
			this.surrogateHelpButton.Name = "ButtonHelp";
			this.surrogateHelpButton.Click += new System.EventHandler(this.surrogateHelpButton_Click);

			this.surrogateConvertOptionsLauncherButton.Name = "ButtonConvertOptionsLauncher";
			this.surrogateConvertOptionsLauncherButton.Click += new System.EventHandler(this.surrogateConvertOptionsLauncherButton_Click);

			this.surrogateConvertToWordOptionsLauncherButton.Name = "ButtonConvertToWordOptionsLauncher";
			this.surrogateConvertToWordOptionsLauncherButton.Click += new System.EventHandler(this.surrogateConvertToWordOptionsLauncherButton_Click);

			this.surrogateScanToPDFOptionsLauncherButton.Name = "ButtonScanToPDFOptionsLauncher";
			this.surrogateScanToPDFOptionsLauncherButton.Click += new System.EventHandler(this.surrogateScanToPDFOptionsLauncherButton_Click);

			this.surrogateScanToWordOptionsLauncherButton.Name = "ButtonScanToWordOptionsLauncher";
			this.surrogateScanToWordOptionsLauncherButton.Click += new System.EventHandler(this.surrogateScanToWordOptionsLauncherButton_Click);

		}
	}
}
