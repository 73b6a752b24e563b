namespace BelsaTra.Program
{
    partial class MainForm
    {
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(MainForm));
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            
            this.ribbonControlAdv1 = new Syncfusion.Windows.Forms.Tools.RibbonControlAdv();
            this.ribbonControlAdv1.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.ribbonControlAdv1.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            
            //Group: Main Ribbon Panels
            this.ToolStripTabItemHome = new Syncfusion.Windows.Forms.Tools.ToolStripTabItem();
            
            //Group: Home Ribbon - Clipboard Panel
            this.ToolStripClipboard = new Syncfusion.Windows.Forms.Tools.ToolStripEx();
            this.ToolStripButtonPaste = new System.Windows.Forms.ToolStripButton();
            this.toolStripPanelItemCutAndCopy = new Syncfusion.Windows.Forms.Tools.ToolStripPanelItem();
            this.ToolStripButtonCut = new System.Windows.Forms.ToolStripButton();
            this.ToolStripButtonCopy = new System.Windows.Forms.ToolStripButton();
            
            //Group: Home Ribbon - Edit Panel
            this.ToolStripEdit = new Syncfusion.Windows.Forms.Tools.ToolStripEx();
            this.toolStripPanelEditSandS = new Syncfusion.Windows.Forms.Tools.ToolStripPanelItem();
            this.ToolStripButtonSearch = new System.Windows.Forms.ToolStripButton();
            this.ToolStripButtonSelectAll = new System.Windows.Forms.ToolStripButton();
            this.ToolStripButtonProperties = new System.Windows.Forms.ToolStripButton();
            
            //Group: Home Ribbon - Convert Panel
            this.ToolStripConvert = new Syncfusion.Windows.Forms.Tools.ToolStripEx();
            this.ToolStripPanelCommonOptions = new Syncfusion.Windows.Forms.Tools.ToolStripPanelItem();
            this.ToolStripCheckBoxPromptPageRange = new Syncfusion.Windows.Forms.Tools.ToolStripCheckBox();
            this.ToolStripCheckBoxPromptOptions = new Syncfusion.Windows.Forms.Tools.ToolStripCheckBox();
            this.ToolStripComboBoxOCR = new System.Windows.Forms.ToolStripComboBox();
            this.ToolStripPanelWordOptions = new Syncfusion.Windows.Forms.Tools.ToolStripPanelItem();
            this.ToolStripComboBoxReconstructionMode = new System.Windows.Forms.ToolStripComboBox();
            this.ToolStripCheckBoxDetectTables = new Syncfusion.Windows.Forms.Tools.ToolStripCheckBox();
            this.ToolStripCheckBoxLaunchWord = new Syncfusion.Windows.Forms.Tools.ToolStripCheckBox();
            this.ToolStripPanelPowerPoint = new Syncfusion.Windows.Forms.Tools.ToolStripPanelItem();
            this.ToolStripCheckBoxLaunchPowerPoint = new Syncfusion.Windows.Forms.Tools.ToolStripCheckBox();
            this.ToolStripPanelExcelOptions = new Syncfusion.Windows.Forms.Tools.ToolStripPanelItem();
            this.ToolStripCheckBoxNonTableContent = new Syncfusion.Windows.Forms.Tools.ToolStripCheckBox();
            this.ToolStripCheckBoxTablesSingleSheet = new Syncfusion.Windows.Forms.Tools.ToolStripCheckBox();
            this.ToolStripCheckBoxLaunchExcel = new Syncfusion.Windows.Forms.Tools.ToolStripCheckBox();
            this.ToolStripPanelImageOptions = new Syncfusion.Windows.Forms.Tools.ToolStripPanelItem();
            this.ToolStripRadioButtonImageImages = new Syncfusion.Windows.Forms.Tools.ToolStripRadioButton();
            this.ToolStripRadioButtonImagePages = new Syncfusion.Windows.Forms.Tools.ToolStripRadioButton();
            this.ToolStripComboBoxImageDPI = new System.Windows.Forms.ToolStripComboBox();
            this.ToolStripPanelTextOptions = new Syncfusion.Windows.Forms.Tools.ToolStripPanelItem();
            this.toolStripTextOptionsEncoding = new System.Windows.Forms.ToolStripComboBox();
            this.ToolStripPanelPDFAOptions = new Syncfusion.Windows.Forms.Tools.ToolStripPanelItem();
            this.ToolStripComboBoxPDFACompliance = new System.Windows.Forms.ToolStripComboBox();
            this.ToolStripCheckBoxPDFASearchableText = new Syncfusion.Windows.Forms.Tools.ToolStripCheckBox();
            this.ToolStripComboBoxPDFASearchableOCR = new System.Windows.Forms.ToolStripComboBox();
            this.ToolStripPanelPDFACompression = new Syncfusion.Windows.Forms.Tools.ToolStripPanelItem();
            this.ToolStripCheckBoxPDFACompressionPreserve = new Syncfusion.Windows.Forms.Tools.ToolStripCheckBox();
            this.ToolStripComboBoxPDFACompressionSelection = new System.Windows.Forms.ToolStripComboBox();
            this.ToolStripPanelHTMLOptions = new Syncfusion.Windows.Forms.Tools.ToolStripPanelItem();
            this.ToolStripComboBoxHTMLSplit = new System.Windows.Forms.ToolStripComboBox();
            this.ToolStripCheckBoxLaunchHtml = new Syncfusion.Windows.Forms.Tools.ToolStripCheckBox();
            this.ToolStripSpacerLabel1 = new System.Windows.Forms.ToolStripLabel();
            this.ToolStripCheckBoxHTMLPages = new Syncfusion.Windows.Forms.Tools.ToolStripCheckBox();
            this.ToolStripCheckBoxHTMLBookmarks = new Syncfusion.Windows.Forms.Tools.ToolStripCheckBox();
            this.ToolStripCheckBoxHTMLHeadings = new Syncfusion.Windows.Forms.Tools.ToolStripCheckBox();
            this.ToolStripRadioButtonHTMLSplitPages = new Syncfusion.Windows.Forms.Tools.ToolStripRadioButton();
            this.ToolStripRadioButtonHTMLSplitBookmarks = new Syncfusion.Windows.Forms.Tools.ToolStripRadioButton();
            this.ToolStripRadioButtonHTMLSplitHeadings = new Syncfusion.Windows.Forms.Tools.ToolStripRadioButton();
            this.ToolStripPanelDataOptions = new Syncfusion.Windows.Forms.Tools.ToolStripPanelItem();
            this.toolStripDataOptionsEncoding = new System.Windows.Forms.ToolStripComboBox();
            this.ToolStripConvertButton = new System.Windows.Forms.ToolStripSplitButton();
            this.ToolStripConvertMenuItemPDFtoWord = new System.Windows.Forms.ToolStripMenuItem();
            this.ToolStripMenuItemPDFtoPowerPoint = new System.Windows.Forms.ToolStripMenuItem();
            this.ToolStripMenuItemPDFtoExcel = new System.Windows.Forms.ToolStripMenuItem();
            this.ToolStripMenuItemPDFtoHTML = new System.Windows.Forms.ToolStripMenuItem();
            this.ToolStripMenuItemExtractImages = new System.Windows.Forms.ToolStripMenuItem();
            this.ToolStripMenuItemPDFtoText = new System.Windows.Forms.ToolStripMenuItem();
            this.ToolStripMenuItemExtractData = new System.Windows.Forms.ToolStripMenuItem();
            this.ToolStripMenuItemPDFtoPDFA = new System.Windows.Forms.ToolStripMenuItem();
            this.ToolStripConvertOnlyButton = new System.Windows.Forms.ToolStripButton();
            this.ToolStripConvertExitButton = new System.Windows.Forms.ToolStripButton();
            
            //Group: Main Ribbon Panels
            this.ToolStripTabItemInsert = new Syncfusion.Windows.Forms.Tools.ToolStripTabItem();
            
            //Group: Insert Ribbon - Insert Panel
            this.ToolStripInsert = new Syncfusion.Windows.Forms.Tools.ToolStripEx();
            this.ToolStripInsertPDF = new System.Windows.Forms.ToolStripButton();
            this.ToolStripButtonInsertImage = new System.Windows.Forms.ToolStripButton();
            
            //Group: Insert Ribbon - Scan to PDF Panel
            this.ToolStripScanToPdf = new Syncfusion.Windows.Forms.Tools.ToolStripEx();
            this.ToolStripPanelScanOptions = new Syncfusion.Windows.Forms.Tools.ToolStripPanelItem();
            this.ToolStripComboBoxScanPDFACompliance = new System.Windows.Forms.ToolStripComboBox();
            this.ToolStripCheckBoxScanSearchable = new Syncfusion.Windows.Forms.Tools.ToolStripCheckBox();
            this.ToolStripSpacerLabel3 = new System.Windows.Forms.ToolStripLabel();
            this.ToolStripComboBoxScanOCR = new System.Windows.Forms.ToolStripComboBox();
            this.ToolStripComboBoxScanners = new System.Windows.Forms.ToolStripComboBox();
            this.ToolStripSplitButtonScan = new System.Windows.Forms.ToolStripButton();
            this.ToolStripMenuItemScan = new System.Windows.Forms.ToolStripMenuItem();
            this.ToolStripMenuItemScanWithOptions = new System.Windows.Forms.ToolStripMenuItem();
            
            //Group: Main Ribbon Panels
            this.ToolStripTabItemScan = new Syncfusion.Windows.Forms.Tools.ToolStripTabItem();
            
            //Group: Scan Ribbon - Scan Clipboard Panel
            this.ToolStripScanClipboard = new Syncfusion.Windows.Forms.Tools.ToolStripEx();
            this.ToolStripButtonScanPaste = new System.Windows.Forms.ToolStripButton();
            this.toolStripPanelItemScanCutAndCopy = new Syncfusion.Windows.Forms.Tools.ToolStripPanelItem();
            this.ToolStripButtonScanCut = new System.Windows.Forms.ToolStripButton();
            this.ToolStripButtonScanCopy = new System.Windows.Forms.ToolStripButton();
            
            //Group: Scan Ribbon - Insert Panel
            this.ToolStripScanInsert = new Syncfusion.Windows.Forms.Tools.ToolStripEx();
            this.toolStripButtonImportPDF = new System.Windows.Forms.ToolStripButton();
            this.toolStripButtonImportImage = new System.Windows.Forms.ToolStripButton();
            
            //Group: Scan Ribbon - Scan to Word Panel
            this.ToolStripScanToWord = new Syncfusion.Windows.Forms.Tools.ToolStripEx();
            this.toolStripPanelItemScanCombos = new Syncfusion.Windows.Forms.Tools.ToolStripPanelItem();
            this.toolStripScannersComboBox = new System.Windows.Forms.ToolStripComboBox();
            this.ToolStripComboBoxScanScanOCR = new System.Windows.Forms.ToolStripComboBox();
            this.toolStripSplitButtonStartScan = new System.Windows.Forms.ToolStripButton();
            this.scanToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.scanWithOptionsToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            
            //Group: Scan Ribbon - Convert Panel
            this.ToolStripScanConvert = new Syncfusion.Windows.Forms.Tools.ToolStripEx();
            this.toolStripSavetoWord = new System.Windows.Forms.ToolStripSplitButton();
            this.saveToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.saveWithOptionsToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripButtonCancel = new System.Windows.Forms.ToolStripButton();
            
            //Quick Access Toolbar Menu
            this.ToolStripExQuickTools = new Syncfusion.Windows.Forms.Tools.ToolStripEx();
            this.QuickToolStripSplitButtonUndo = new System.Windows.Forms.ToolStripSplitButton();
            this.QuickToolStripSplitButtonRedo = new System.Windows.Forms.ToolStripSplitButton();
            this.QuickToolStripButtonSaveAs = new System.Windows.Forms.ToolStripButton();
            this.ToolStripButtonRotateLeft = new System.Windows.Forms.ToolStripButton();
            this.ToolStripButtonRotateRight = new System.Windows.Forms.ToolStripButton();
            
            this.MenuPanelButtonCreate = new System.Windows.Forms.ToolStripButton();
            this.MenuPanelButtonOpen = new System.Windows.Forms.ToolStripButton();
            this.MenuPanelButtonSave = new System.Windows.Forms.ToolStripButton();
            this.MenuPanelButtonSaveAs = new System.Windows.Forms.ToolStripButton();
            this.MenuPanelButtonClose = new System.Windows.Forms.ToolStripButton();
            this.MenuPanelButtonCloseAll = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparator3 = new System.Windows.Forms.ToolStripSeparator();
            this.MenuPanelButtonPrint = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
            this.MenuPanelButtonProperties = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparator2 = new System.Windows.Forms.ToolStripSeparator();
            this.MenuPanelButtonOptions = new System.Windows.Forms.ToolStripButton();
            this.MainPanelButtonUnlock = new System.Windows.Forms.ToolStripButton();
            this.MenuPanelButtonExit = new System.Windows.Forms.ToolStripButton();
            this.ToolStripSpacerLabel2 = new System.Windows.Forms.ToolStripLabel();
            this.splitContainer1 = new System.Windows.Forms.SplitContainer();
            
            this.StartButtonOpen = new Syncfusion.Windows.Forms.ButtonAdv();
            this.StartLabelOpen = new System.Windows.Forms.Label();
            
            this.StartButtonCombinePDF = new Syncfusion.Windows.Forms.ButtonAdv();
            
            this.StartButtonCreatePDF = new Syncfusion.Windows.Forms.ButtonAdv();
            this.StartLabelGetStarted = new System.Windows.Forms.Label();
            
            this.SuperToolTipMain = new Syncfusion.Windows.Forms.Tools.SuperToolTip(this);
            this.pdfViewer1 = new SolidFramework.Forms.PdfViewer();
            this.thumbnailsView = new SolidFramework.Forms.Thumbnails();
            this.startupControl = new StartupControl();

            ((System.ComponentModel.ISupportInitialize)(this.ribbonControlAdv1)).BeginInit();
            this.ribbonControlAdv1.SuspendLayout();
            this.ToolStripTabItemHome.Panel.SuspendLayout();
            this.ToolStripClipboard.SuspendLayout();
            this.ToolStripConvert.SuspendLayout();
            this.ToolStripEdit.SuspendLayout();
            this.ToolStripTabItemInsert.Panel.SuspendLayout();
            this.ToolStripInsert.SuspendLayout();
            this.ToolStripScanToPdf.SuspendLayout();
            this.ToolStripTabItemScan.Panel.SuspendLayout();
            this.ToolStripScanClipboard.SuspendLayout();
            this.ToolStripScanInsert.SuspendLayout();
            this.ToolStripScanToWord.SuspendLayout();
            this.ToolStripScanConvert.SuspendLayout();
            this.ToolStripExQuickTools.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer1)).BeginInit();
            this.splitContainer1.SuspendLayout();
            this.SuspendLayout();
            
            this.ribbonControlAdv1.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.ribbonControlAdv1.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            
            this.ribbonControlAdv1.CanReduceCaptionLength = false;
            this.ribbonControlAdv1.CaptionFont = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.ribbonControlAdv1.ForeColor = System.Drawing.SystemColors.HighlightText;
            this.ribbonControlAdv1.Header.AddMainItem(this.ToolStripTabItemHome);
            this.ribbonControlAdv1.Header.AddMainItem(this.ToolStripTabItemInsert);
            this.ribbonControlAdv1.Header.AddMainItem(this.ToolStripTabItemScan);
            resources.ApplyResources(this.ribbonControlAdv1, "ribbonControlAdv1");
            this.ribbonControlAdv1.MaximizeToolTip = "Maximize Ribbon";
            this.ribbonControlAdv1.MenuButtonImage = ((System.Drawing.Image)(resources.GetObject("ribbonControlAdv1.MenuButtonImage")));
            this.ribbonControlAdv1.MenuButtonText = "";
            this.ribbonControlAdv1.MinimizeToolTip = "Minimize Ribbon";
            this.ribbonControlAdv1.Name = "ribbonControlAdv1";
            this.ribbonControlAdv1.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.ribbonControlAdv1.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            
            this.ribbonControlAdv1.AllowCollapse = false;
            this.ribbonControlAdv1.ShowMinimizeButton = false;
            this.ribbonControlAdv1.OfficeMenu.MainPanel.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.MenuPanelButtonCreate,
            this.MenuPanelButtonOpen,
            this.MenuPanelButtonSave,
            this.MenuPanelButtonSaveAs,
            this.MenuPanelButtonClose,
            this.MenuPanelButtonCloseAll,
            this.toolStripSeparator3,
            this.MenuPanelButtonPrint,
            this.toolStripSeparator1,
            this.MenuPanelButtonProperties,
            this.toolStripSeparator2,
            this.MenuPanelButtonOptions,
            this.MainPanelButtonUnlock,
            this.MenuPanelButtonExit});
            this.ribbonControlAdv1.OfficeMenu.Name = "OfficeMenu";
            resources.ApplyResources(this.ribbonControlAdv1.OfficeMenu, "ribbonControlAdv1.OfficeMenu");
            this.ribbonControlAdv1.OfficeMenu.SystemPanel.Text = "";
            this.ribbonControlAdv1.SelectedTab = this.ToolStripTabItemHome;
            this.ribbonControlAdv1.SystemText.QuickAccessDialogDropDownName = "Start menu";
            this.ribbonControlAdv1.TitleAlignment = Syncfusion.Windows.Forms.Tools.TextAlignment.Center;
            this.ribbonControlAdv1.TitleColor = System.Drawing.SystemColors.ControlText;
            this.ribbonControlAdv1.BeforeContextMenuOpen += new  Syncfusion.Windows.Forms.Tools.RibbonControlAdv.OnRightClick(ribbonControlAdv1_BeforeContextMenuOpen);
            this.ribbonControlAdv1.BeforeCustomizeDropDownPopup += new Syncfusion.Windows.Forms.Tools.DropDownEventHandler(ribbonControlAdv1_BeforeCustomizeDropDownPopup);

            this.ToolStripTabItemHome.Name = "ToolStripTabItemHome";
            this.ToolStripTabItemHome.Panel.Controls.Add(this.ToolStripClipboard);
            this.ToolStripTabItemHome.Panel.Controls.Add(this.ToolStripConvert);
            this.ToolStripTabItemHome.Panel.Controls.Add(this.ToolStripEdit);
            this.ToolStripTabItemHome.Panel.Name = "ribbonPanel1";
            this.ToolStripTabItemHome.Panel.ScrollPosition = 0;
            resources.ApplyResources(this.ToolStripTabItemHome.Panel, "ribbonControlAdv1.ribbonPanel1");
            this.ToolStripTabItemHome.Position = 0;
            resources.ApplyResources(this.ToolStripTabItemHome, "ToolStripTabItemHome");
            this.ribbonControlAdv1.SetUseInCustomQuickAccessDialog(this.ToolStripTabItemHome, false);
            
            //Group: Home Ribbon - Clipboard Panel
            this.ToolStripClipboard.ForeColor = System.Drawing.Color.MidnightBlue;
            this.ToolStripClipboard.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
            this.ToolStripClipboard.Image = null;
            this.ToolStripClipboard.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.ToolStripButtonPaste,
            this.toolStripPanelItemCutAndCopy});
            resources.ApplyResources(this.ToolStripClipboard, "ToolStripClipboard");
            this.ToolStripClipboard.Name = "ToolStripClipboard";
            this.ToolStripClipboard.ShowLauncher = false;
            this.ribbonControlAdv1.SetUseInCustomQuickAccessDialog(this.ToolStripClipboard, false);

            this.ToolStripEdit.ForeColor = System.Drawing.Color.MidnightBlue;
            this.ToolStripEdit.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
            this.ToolStripEdit.Image = null;
            this.ToolStripEdit.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripPanelEditSandS});
            resources.ApplyResources(this.ToolStripEdit, "ToolStripEdit");
            this.ToolStripEdit.Name = "ToolStripEdit";
            this.ToolStripEdit.ShowLauncher = false;
            this.ribbonControlAdv1.SetUseInCustomQuickAccessDialog(this.ToolStripEdit, false);
            resources.ApplyResources(this.ToolStripButtonSearch, "ToolStripButtonSearch");
            this.ToolStripButtonSearch.Name = "ToolStripButtonSearch";
            this.ToolStripButtonSearch.Click += new System.EventHandler(this.ToolStripButtonSearch_Click);
            resources.ApplyResources(this.ToolStripButtonSelectAll, "ToolStripButtonSelectAll");
            this.ToolStripButtonSelectAll.Name = "ToolStripButtonSelectAll";
            this.ToolStripButtonSelectAll.Click += new System.EventHandler (this.ToolStripButtonSelectAll_Click);
            resources.ApplyResources(this.ToolStripButtonProperties, "ToolStripButtonProperties");
            this.ToolStripButtonProperties.Name = "ToolStripButtonProperties";
            this.ToolStripButtonProperties.Click += new System.EventHandler(this.ToolStripButtonProperties_Click);

            resources.ApplyResources(this.ToolStripButtonPaste, "ToolStripButtonPaste");
            this.ToolStripButtonPaste.Name = "ToolStripButtonPaste";
            this.ToolStripButtonPaste.Click += new System.EventHandler(this.ToolStripButtonPaste_Click);
            // 
            // toolStripPanelItemCutAndCopy
            // 
            this.toolStripPanelItemCutAndCopy.CausesValidation = false;
            this.toolStripPanelItemCutAndCopy.ForeColor = System.Drawing.Color.MidnightBlue;
            this.toolStripPanelItemCutAndCopy.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.ToolStripButtonCut,
            this.ToolStripButtonCopy});
            this.toolStripPanelItemCutAndCopy.Name = "toolStripPanelItemCutAndCopy";
            resources.ApplyResources(this.toolStripPanelItemCutAndCopy, "toolStripPanelItemCutAndCopy");
            this.toolStripPanelItemCutAndCopy.Transparent = true;
            // 
            // toolStripPanelEditSandS
            // 
            this.toolStripPanelEditSandS.CausesValidation = false;
            this.toolStripPanelEditSandS.ForeColor = System.Drawing.Color.MidnightBlue;
            this.toolStripPanelEditSandS.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.ToolStripButtonSearch,
            this.ToolStripButtonSelectAll,
            this.ToolStripButtonProperties});
            this.toolStripPanelEditSandS.Name = "toolStripPanelItemSandS";
            resources.ApplyResources(this.toolStripPanelEditSandS, "toolStripPanelEditSandS");
            this.toolStripPanelEditSandS.Transparent = true;
            resources.ApplyResources(this.ToolStripButtonCut, "ToolStripButtonCut");
            this.ToolStripButtonCut.Name = "ToolStripButtonCut";
            this.ToolStripButtonCut.Click += new System.EventHandler(this.ToolStripButtonCut_Click);
            resources.ApplyResources(this.ToolStripButtonCopy, "ToolStripButtonCopy");
            this.ToolStripButtonCopy.Name = "ToolStripButtonCopy";
            this.ToolStripButtonCopy.Click += new System.EventHandler(this.ToolStripButtonCopy_Click);
            resources.ApplyResources(this.ToolStripConvert, "ToolStripConvert");
            this.ToolStripConvert.ForeColor = System.Drawing.Color.MidnightBlue;
            this.ToolStripConvert.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
            this.ToolStripConvert.Image = null;
            this.ToolStripConvert.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.ToolStripPanelCommonOptions,
            this.ToolStripPanelWordOptions,
            this.ToolStripPanelPowerPoint,
            this.ToolStripPanelExcelOptions,
            this.ToolStripPanelImageOptions,
            this.ToolStripPanelTextOptions,
            this.ToolStripPanelPDFAOptions,
            this.ToolStripPanelPDFACompression,
            this.ToolStripPanelHTMLOptions,
            this.ToolStripPanelDataOptions,
            this.ToolStripConvertButton,
            this.ToolStripConvertOnlyButton,
            this.ToolStripConvertExitButton});
            this.ToolStripConvert.Name = "ToolStripConvert";
            this.ToolStripConvert.LauncherClick += new System.EventHandler(this.ToolStripConvert_LauncherClick);
            this.ToolStripPanelCommonOptions.CausesValidation = false;
            this.ToolStripPanelCommonOptions.ForeColor = System.Drawing.Color.MidnightBlue;
            this.ToolStripPanelCommonOptions.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
                this.ToolStripCheckBoxPromptPageRange,
                this.ToolStripCheckBoxPromptOptions,
                this.ToolStripComboBoxOCR
            });
            this.ToolStripPanelCommonOptions.Name = "ToolStripPanelCommonOptions";
            resources.ApplyResources(this.ToolStripPanelCommonOptions, "ToolStripPanelCommonOptions");
            this.ToolStripPanelCommonOptions.Transparent = true;
            this.ToolStripCheckBoxPromptPageRange.Name = "ToolStripCheckBoxPromptPageRange";
            resources.ApplyResources(this.ToolStripCheckBoxPromptPageRange, "ToolStripCheckBoxPromptPageRange");
            this.ToolStripCheckBoxPromptPageRange.CheckedChanged += new System.EventHandler(this.ToolStripCheckBoxPromptPageRange_CheckedChanged);
            this.ToolStripCheckBoxPromptOptions.Name = "ToolStripCheckBoxPromptOptions";
            resources.ApplyResources(this.ToolStripCheckBoxPromptOptions, "ToolStripCheckBoxPromptOptions");
            this.ToolStripCheckBoxPromptOptions.CheckedChanged += new System.EventHandler(this.ToolStripCheckBoxPromptOptions_CheckedChanged);
            this.ToolStripComboBoxOCR.DropDownHeight = 200;
            this.ToolStripComboBoxOCR.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.ToolStripComboBoxOCR.DropDownWidth = 200;
            resources.ApplyResources(this.ToolStripComboBoxOCR, "ToolStripComboBoxOCR");
            this.ToolStripComboBoxOCR.Name = "ToolStripComboBoxOCR";
            this.ToolStripComboBoxOCR.SelectedIndexChanged += new System.EventHandler(this.ToolStripComboBoxOCR_SelectedIndexChanged);
            this.ToolStripPanelWordOptions.CausesValidation = false;
            this.ToolStripPanelWordOptions.ForeColor = System.Drawing.Color.MidnightBlue;
            this.ToolStripPanelWordOptions.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.ToolStripComboBoxReconstructionMode,
            this.ToolStripCheckBoxDetectTables,
            this.ToolStripCheckBoxLaunchWord});
            this.ToolStripPanelWordOptions.Name = "ToolStripPanelWordOptions";
            resources.ApplyResources(this.ToolStripPanelWordOptions, "ToolStripPanelWordOptions");
            this.ToolStripPanelWordOptions.Transparent = true;
            this.ToolStripComboBoxReconstructionMode.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.ToolStripComboBoxReconstructionMode.Name = "ToolStripComboBoxReconstructionMode";
            resources.ApplyResources(this.ToolStripComboBoxReconstructionMode, "ToolStripComboBoxReconstructionMode");
            this.ToolStripComboBoxReconstructionMode.SelectedIndexChanged += new System.EventHandler(this.ToolStripComboBoxReconstructionMode_SelectedIndexChanged);
            this.ToolStripCheckBoxDetectTables.Name = "ToolStripCheckBoxDetectTables";
            resources.ApplyResources(this.ToolStripCheckBoxDetectTables, "ToolStripCheckBoxDetectTables");
            this.ToolStripCheckBoxDetectTables.CheckedChanged += new System.EventHandler(this.ToolStripCheckBoxDetectTables_CheckedChanged);
            this.ToolStripCheckBoxLaunchWord.Name = "ToolStripCheckBoxLaunchWord";
            resources.ApplyResources(this.ToolStripCheckBoxLaunchWord, "ToolStripCheckBoxLaunchWord");
            this.ToolStripCheckBoxLaunchWord.CheckedChanged += new System.EventHandler(this.ToolStripCheckBoxLaunchWord_CheckedChanged);
            this.ToolStripPanelPowerPoint.CausesValidation = false;
            this.ToolStripPanelPowerPoint.ForeColor = System.Drawing.Color.MidnightBlue;
            this.ToolStripPanelPowerPoint.Items.AddRange(new System.Windows.Forms.ToolStripItem[] { this.ToolStripCheckBoxLaunchPowerPoint });
            this.ToolStripPanelPowerPoint.Name = "ToolStripPanelPowerPoint";
            resources.ApplyResources(this.ToolStripPanelPowerPoint, "ToolStripPanelPowerPoint");
            this.ToolStripPanelPowerPoint.Transparent = true;
            this.ToolStripCheckBoxLaunchPowerPoint.Name = "ToolStripCheckBoxLaunchPowerPoint";
            resources.ApplyResources(this.ToolStripCheckBoxLaunchPowerPoint, "ToolStripCheckBoxLaunchPowerPoint");
            this.ToolStripCheckBoxLaunchPowerPoint.CheckedChanged += new System.EventHandler(this.ToolStripCheckBoxLaunchPowerPoint_CheckedChanged);
            this.ToolStripPanelExcelOptions.CausesValidation = false;
            this.ToolStripPanelExcelOptions.ForeColor = System.Drawing.Color.MidnightBlue;
            this.ToolStripPanelExcelOptions.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.ToolStripCheckBoxNonTableContent,
            this.ToolStripCheckBoxTablesSingleSheet,
            this.ToolStripCheckBoxLaunchExcel});
            this.ToolStripPanelExcelOptions.Name = "ToolStripPanelExcelOptions";
            resources.ApplyResources(this.ToolStripPanelExcelOptions, "ToolStripPanelExcelOptions");
            this.ToolStripPanelExcelOptions.Transparent = true;
            this.ToolStripCheckBoxNonTableContent.Name = "ToolStripCheckBoxNonTableContent";
            resources.ApplyResources(this.ToolStripCheckBoxNonTableContent, "ToolStripCheckBoxNonTableContent");
            this.ToolStripCheckBoxNonTableContent.CheckedChanged += new System.EventHandler(this.ToolStripCheckBoxNonTableContent_CheckedChanged);
            this.ToolStripCheckBoxTablesSingleSheet.Name = "ToolStripCheckBoxTablesSingleSheet";
            resources.ApplyResources(this.ToolStripCheckBoxTablesSingleSheet, "ToolStripCheckBoxTablesSingleSheet");
            this.ToolStripCheckBoxTablesSingleSheet.CheckedChanged += new System.EventHandler(this.ToolStripCheckBoxTablesSingleSheet_CheckedChanged);
            this.ToolStripCheckBoxLaunchExcel.Name = "ToolStripCheckBoxLaunchExcel";
            resources.ApplyResources(this.ToolStripCheckBoxLaunchExcel, "ToolStripCheckBoxLaunchExcel");
            this.ToolStripCheckBoxLaunchExcel.CheckedChanged += new System.EventHandler(this.ToolStripCheckBoxLaunchExcel_CheckedChanged);
            this.ToolStripPanelImageOptions.CausesValidation = false;
            this.ToolStripPanelImageOptions.ForeColor = System.Drawing.Color.MidnightBlue;
            this.ToolStripPanelImageOptions.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
                this.ToolStripRadioButtonImageImages,
                this.ToolStripRadioButtonImagePages,
                this.ToolStripComboBoxImageDPI
            });
            this.ToolStripPanelImageOptions.Name = "ToolStripPanelImageOptions";
            resources.ApplyResources(this.ToolStripPanelImageOptions, "ToolStripPanelImageOptions");
            this.ToolStripPanelImageOptions.Transparent = true;
            this.ToolStripRadioButtonImageImages.Checked = true;
            this.ToolStripRadioButtonImageImages.CheckState = System.Windows.Forms.CheckState.Checked;
            this.ToolStripRadioButtonImageImages.Name = "ToolStripRadioButtonImageImages";
            resources.ApplyResources(this.ToolStripRadioButtonImageImages, "ToolStripRadioButtonImageImages");
            this.ToolStripRadioButtonImageImages.CheckedChanged += new System.EventHandler(this.ToolStripRadioButtonImageImages_CheckedChanged);
            this.ToolStripRadioButtonImagePages.CheckState = System.Windows.Forms.CheckState.Unchecked;
            this.ToolStripRadioButtonImagePages.Name = "ToolStripRadioButtonImagePages";
            resources.ApplyResources(this.ToolStripRadioButtonImagePages, "ToolStripRadioButtonImagePages");
            this.ToolStripRadioButtonImagePages.CheckedChanged += new System.EventHandler(this.ToolStripRadioButtonImagePages_CheckedChanged);
            this.ToolStripComboBoxImageDPI.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.ToolStripComboBoxImageDPI.Name = "ToolStripComboBoxImageDPI";
            resources.ApplyResources(this.ToolStripComboBoxImageDPI, "ToolStripComboBoxImageDPI");
            this.ToolStripComboBoxImageDPI.SelectedIndexChanged += new System.EventHandler(this.ToolStripComboBoxImageDPI_SelectedIndexChanged);
            this.ToolStripPanelTextOptions.CausesValidation = false;
            this.ToolStripPanelTextOptions.ForeColor = System.Drawing.Color.MidnightBlue;
            this.ToolStripPanelTextOptions.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripTextOptionsEncoding});
            this.ToolStripPanelTextOptions.Name = "ToolStripPanelTextOptions";
            resources.ApplyResources(this.ToolStripPanelTextOptions, "ToolStripPanelTextOptions");
            this.ToolStripPanelTextOptions.Transparent = true;
            this.toolStripTextOptionsEncoding.Name = "toolStripTextOptionsEncoding";
            resources.ApplyResources(this.toolStripTextOptionsEncoding, "toolStripTextOptionsEncoding");
            this.toolStripTextOptionsEncoding.SelectedIndexChanged += new System.EventHandler(this.toolStripTextOptionsEncoding_SelectedIndexChanged);
            this.ToolStripPanelPDFAOptions.CausesValidation = false;
            this.ToolStripPanelPDFAOptions.ForeColor = System.Drawing.Color.MidnightBlue;
            this.ToolStripPanelPDFAOptions.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.ToolStripComboBoxPDFACompliance,
            this.ToolStripCheckBoxPDFASearchableText,
            this.ToolStripComboBoxPDFASearchableOCR});
            this.ToolStripPanelPDFAOptions.Name = "ToolStripPanelPDFAOptions";
            resources.ApplyResources(this.ToolStripPanelPDFAOptions, "ToolStripPanelPDFAOptions");
            this.ToolStripPanelPDFAOptions.Transparent = true;
            this.ToolStripComboBoxPDFACompliance.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.ToolStripComboBoxPDFACompliance.Name = "ToolStripComboBoxPDFACompliance";
            resources.ApplyResources(this.ToolStripComboBoxPDFACompliance, "ToolStripComboBoxPDFACompliance");
            this.ToolStripComboBoxPDFACompliance.SelectedIndexChanged += new System.EventHandler(this.ToolStripComboBoxPDFACompliance_SelectedIndexChanged);
            this.ToolStripCheckBoxPDFASearchableText.Name = "ToolStripCheckBoxPDFASearchableText";
            resources.ApplyResources(this.ToolStripCheckBoxPDFASearchableText, "ToolStripCheckBoxPDFASearchableText");
            this.ToolStripCheckBoxPDFASearchableText.CheckedChanged += new System.EventHandler(this.ToolStripCheckBoxPDFASearchableText_CheckedChanged);
            this.ToolStripComboBoxPDFASearchableOCR.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.ToolStripComboBoxPDFASearchableOCR.Name = "ToolStripComboBoxPDFASearchableOCR";
            resources.ApplyResources(this.ToolStripComboBoxPDFASearchableOCR, "ToolStripComboBoxPDFASearchableOCR");
            this.ToolStripComboBoxPDFASearchableOCR.SelectedIndexChanged += new System.EventHandler(this.ToolStripComboBoxPDFASearchableOCR_SelectedIndexChanged);
            this.ToolStripPanelPDFACompression.CausesValidation = false;
            this.ToolStripPanelPDFACompression.ForeColor = System.Drawing.Color.MidnightBlue;
            this.ToolStripPanelPDFACompression.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.ToolStripCheckBoxPDFACompressionPreserve,
            this.ToolStripComboBoxPDFACompressionSelection});
            this.ToolStripPanelPDFACompression.Name = "ToolStripPanelPDFACompression";
            resources.ApplyResources(this.ToolStripPanelPDFACompression, "ToolStripPanelPDFACompression");
            this.ToolStripPanelPDFACompression.Transparent = true;
            this.ToolStripCheckBoxPDFACompressionPreserve.Name = "ToolStripCheckBoxPDFACompressionPreserve";
            resources.ApplyResources(this.ToolStripCheckBoxPDFACompressionPreserve, "ToolStripCheckBoxPDFACompressionPreserve");
            this.ToolStripCheckBoxPDFACompressionPreserve.CheckedChanged += new System.EventHandler(this.ToolStripCheckBoxPDFACompressionPreserve_CheckedChanged);
            resources.ApplyResources(this.ToolStripComboBoxPDFACompressionSelection, "ToolStripComboBoxPDFACompressionSelection");
            this.ToolStripComboBoxPDFACompressionSelection.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.ToolStripComboBoxPDFACompressionSelection.DropDownWidth = 170;
            this.ToolStripComboBoxPDFACompressionSelection.Margin = new System.Windows.Forms.Padding(20, 0, 1, 0);
            this.ToolStripComboBoxPDFACompressionSelection.Name = "ToolStripComboBoxPDFACompressionSelection";
            this.ToolStripComboBoxPDFACompressionSelection.SelectedIndexChanged += new System.EventHandler(this.ToolStripComboBoxPDFACompressionSelection_SelectedIndexChanged);
            this.ToolStripPanelHTMLOptions.CausesValidation = false;
            this.ToolStripPanelHTMLOptions.ForeColor = System.Drawing.Color.MidnightBlue;
            this.ToolStripPanelHTMLOptions.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.ToolStripComboBoxHTMLSplit,
            this.ToolStripCheckBoxLaunchHtml,
            this.ToolStripSpacerLabel1,
            this.ToolStripCheckBoxHTMLPages,
            this.ToolStripCheckBoxHTMLBookmarks,
            this.ToolStripCheckBoxHTMLHeadings,
            this.ToolStripRadioButtonHTMLSplitPages,
            this.ToolStripRadioButtonHTMLSplitBookmarks,
            this.ToolStripRadioButtonHTMLSplitHeadings});
            this.ToolStripPanelHTMLOptions.Name = "ToolStripPanelHTMLOptions";
            resources.ApplyResources(this.ToolStripPanelHTMLOptions, "ToolStripPanelHTMLOptions");
            this.ToolStripPanelHTMLOptions.Transparent = true;
            this.ToolStripComboBoxHTMLSplit.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.ToolStripComboBoxHTMLSplit.Name = "ToolStripComboBoxHTMLSplit";
            resources.ApplyResources(this.ToolStripComboBoxHTMLSplit, "ToolStripComboBoxHTMLSplit");
            this.ToolStripComboBoxHTMLSplit.SelectedIndexChanged += new System.EventHandler(this.ToolStripComboBoxHTMLSplit_SelectedIndexChanged);
            this.ToolStripCheckBoxLaunchHtml.Name = "ToolStripCheckBoxLaunchHtml";
            resources.ApplyResources(this.ToolStripCheckBoxLaunchHtml, "ToolStripCheckBoxLaunchHtml");
            this.ToolStripCheckBoxLaunchHtml.CheckedChanged += new System.EventHandler(this.ToolStripCheckBoxLaunchHtml_CheckedChanged);
            this.ToolStripSpacerLabel1.Name = "ToolStripSpacerLabel1";
            resources.ApplyResources(this.ToolStripSpacerLabel1, "ToolStripSpacerLabel1");
            this.ToolStripCheckBoxHTMLPages.Name = "ToolStripCheckBoxHTMLPages";
            resources.ApplyResources(this.ToolStripCheckBoxHTMLPages, "ToolStripCheckBoxHTMLPages");
            this.ToolStripCheckBoxHTMLPages.CheckedChanged += new System.EventHandler(this.ToolStripCheckBoxHTMLPages_CheckedChanged);
            this.ToolStripCheckBoxHTMLBookmarks.Name = "ToolStripCheckBoxHTMLBookmarks";
            resources.ApplyResources(this.ToolStripCheckBoxHTMLBookmarks, "ToolStripCheckBoxHTMLBookmarks");
            this.ToolStripCheckBoxHTMLBookmarks.CheckedChanged += new System.EventHandler(this.ToolStripCheckBoxHTMLBookmarks_CheckedChanged);
            this.ToolStripCheckBoxHTMLHeadings.Name = "ToolStripCheckBoxHTMLHeadings";
            resources.ApplyResources(this.ToolStripCheckBoxHTMLHeadings, "ToolStripCheckBoxHTMLHeadings");
            this.ToolStripCheckBoxHTMLHeadings.CheckedChanged += new System.EventHandler(this.ToolStripCheckBoxHTMLHeadings_CheckedChanged);
            this.ToolStripRadioButtonHTMLSplitPages.CheckState = System.Windows.Forms.CheckState.Unchecked;
            this.ToolStripRadioButtonHTMLSplitPages.Name = "ToolStripRadioButtonHTMLSplitPages";
            resources.ApplyResources(this.ToolStripRadioButtonHTMLSplitPages, "ToolStripRadioButtonHTMLSplitPages");
            this.ToolStripRadioButtonHTMLSplitPages.CheckedChanged += new System.EventHandler(this.ToolStripRadioButtonHTMLSplitPages_CheckedChanged);
            this.ToolStripRadioButtonHTMLSplitBookmarks.CheckState = System.Windows.Forms.CheckState.Unchecked;
            this.ToolStripRadioButtonHTMLSplitBookmarks.Name = "ToolStripRadioButtonHTMLSplitBookmarks";
            resources.ApplyResources(this.ToolStripRadioButtonHTMLSplitBookmarks, "ToolStripRadioButtonHTMLSplitBookmarks");
            this.ToolStripRadioButtonHTMLSplitBookmarks.CheckedChanged += new System.EventHandler(this.ToolStripRadioButtonHTMLSplitBookmarks_CheckedChanged);
            this.ToolStripRadioButtonHTMLSplitHeadings.Checked = true;
            this.ToolStripRadioButtonHTMLSplitHeadings.CheckState = System.Windows.Forms.CheckState.Checked;
            this.ToolStripRadioButtonHTMLSplitHeadings.Name = "ToolStripRadioButtonHTMLSplitHeadings";
            resources.ApplyResources(this.ToolStripRadioButtonHTMLSplitHeadings, "ToolStripRadioButtonHTMLSplitHeadings");
            this.ToolStripRadioButtonHTMLSplitHeadings.CheckedChanged += new System.EventHandler(this.ToolStripRadioButtonHTMLSplitHeadings_CheckedChanged);
            this.ToolStripPanelDataOptions.CausesValidation = false;
            this.ToolStripPanelDataOptions.ForeColor = System.Drawing.Color.MidnightBlue;
            this.ToolStripPanelDataOptions.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripDataOptionsEncoding});
            this.ToolStripPanelDataOptions.Name = "ToolStripPanelDataOptions";
            resources.ApplyResources(this.ToolStripPanelDataOptions, "ToolStripPanelDataOptions");
            this.ToolStripPanelDataOptions.Transparent = true;
            this.toolStripDataOptionsEncoding.Name = "toolStripDataOptionsEncoding";
            resources.ApplyResources(this.toolStripDataOptionsEncoding, "toolStripDataOptionsEncoding");
            this.toolStripDataOptionsEncoding.SelectedIndexChanged += new System.EventHandler(this.toolStripDataOptionsEncoding_SelectedIndexChanged);
            this.ToolStripConvertButton.DropDownButtonWidth = 24;
            this.ToolStripConvertButton.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.ToolStripConvertMenuItemPDFtoWord,
            this.ToolStripMenuItemPDFtoPowerPoint,
            this.ToolStripMenuItemPDFtoExcel,
            this.ToolStripMenuItemPDFtoHTML,
            this.ToolStripMenuItemExtractImages,
            this.ToolStripMenuItemPDFtoText,
            this.ToolStripMenuItemExtractData,
            this.ToolStripMenuItemPDFtoPDFA});
            resources.ApplyResources(this.ToolStripConvertButton, "ToolStripConvertButton");
            this.ToolStripConvertButton.Name = "ToolStripConvertButton";
            this.ToolStripConvertButton.ButtonClick += new System.EventHandler(this.ToolStripConvertButton_ButtonClick);
            this.ToolStripConvertButton.Click += new System.EventHandler(this.ToolStripConvertButton_Click);
            resources.ApplyResources(this.ToolStripConvertMenuItemPDFtoWord, "ToolStripConvertMenuItemPDFtoWord");
            this.ToolStripConvertMenuItemPDFtoWord.Name = "ToolStripConvertMenuItemPDFtoWord";
            this.ToolStripConvertMenuItemPDFtoWord.Click += new System.EventHandler(this.ToolStripConvertMenuItemPDFtoWord_Click);
            resources.ApplyResources(this.ToolStripMenuItemPDFtoPowerPoint, "ToolStripMenuItemPDFtoPowerPoint");
            this.ToolStripMenuItemPDFtoPowerPoint.Name = "ToolStripMenuItemPDFtoPowerPoint";
            this.ToolStripMenuItemPDFtoPowerPoint.Click += new System.EventHandler(this.ToolStripMenuItemPDFtoPowerPoint_Click);
            resources.ApplyResources(this.ToolStripMenuItemPDFtoExcel, "ToolStripMenuItemPDFtoExcel");
            this.ToolStripMenuItemPDFtoExcel.Name = "ToolStripMenuItemPDFtoExcel";
            this.ToolStripMenuItemPDFtoExcel.Click += new System.EventHandler(this.ToolStripMenuItemPDFtoExcel_Click);
            resources.ApplyResources(this.ToolStripMenuItemPDFtoHTML, "ToolStripMenuItemPDFtoHTML");
            this.ToolStripMenuItemPDFtoHTML.Name = "ToolStripMenuItemPDFtoHTML";
            this.ToolStripMenuItemPDFtoHTML.Click += new System.EventHandler(this.ToolStripMenuItemPDFtoHTML_Click);
            resources.ApplyResources(this.ToolStripMenuItemExtractImages, "ToolStripMenuItemExtractImages");
            this.ToolStripMenuItemExtractImages.Name = "ToolStripMenuItemExtractImages";
            this.ToolStripMenuItemExtractImages.Click += new System.EventHandler(this.ToolStripMenuItemExtractImages_Click);
            resources.ApplyResources(this.ToolStripMenuItemPDFtoText, "ToolStripMenuItemPDFtoText");
            this.ToolStripMenuItemPDFtoText.Name = "ToolStripMenuItemPDFtoText";
            this.ToolStripMenuItemPDFtoText.Click += new System.EventHandler(this.ToolStripMenuItemPDFtoText_Click);
            resources.ApplyResources(this.ToolStripMenuItemExtractData, "ToolStripMenuItemExtractData");
            this.ToolStripMenuItemExtractData.Name = "ToolStripMenuItemExtractData";
            this.ToolStripMenuItemExtractData.Click += new System.EventHandler(this.ToolStripMenuItemExtractData_Click);
            resources.ApplyResources(this.ToolStripMenuItemPDFtoPDFA, "ToolStripMenuItemPDFtoPDFA");
            this.ToolStripMenuItemPDFtoPDFA.Name = "ToolStripMenuItemPDFtoPDFA";
            this.ToolStripMenuItemPDFtoPDFA.Click += new System.EventHandler(this.ToolStripMenuItemPDFtoPDFA_Click);
            resources.ApplyResources(this.ToolStripConvertOnlyButton, "ToolStripConvertOnlyButton");
            this.ToolStripConvertOnlyButton.Name = "ToolStripConvertOnlyButton";
            this.ToolStripConvertOnlyButton.Click += new System.EventHandler(this.ToolStripConvertOnlyButton_Click);
            resources.ApplyResources(this.ToolStripConvertExitButton, "ToolStripConvertExitButton");
            this.ToolStripConvertExitButton.Name = "ToolStripConvertExitButton";
            this.ToolStripConvertExitButton.Click += new System.EventHandler(this.ToolStripConvertExitButton_Click);

            this.ToolStripTabItemInsert.Name = "ToolStripTabItemInsert";
            this.ToolStripTabItemInsert.Panel.Controls.Add(this.ToolStripInsert);
            this.ToolStripTabItemInsert.Panel.Controls.Add(this.ToolStripScanToPdf);
            this.ToolStripTabItemInsert.Panel.Name = "ribbonPanel2";
            this.ToolStripTabItemInsert.Panel.ScrollPosition = 0;
            resources.ApplyResources(this.ToolStripTabItemInsert.Panel, "ribbonControlAdv1.ribbonPanel2");
            this.ToolStripTabItemInsert.Position = 1;
            resources.ApplyResources(this.ToolStripTabItemInsert, "ToolStripTabItemInsert");

            //Group: Insert Ribbon - Insert Panel
            resources.ApplyResources(this.ToolStripInsert, "ToolStripInsert");
            this.ToolStripInsert.ForeColor = System.Drawing.Color.MidnightBlue;
            this.ToolStripInsert.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
            this.ToolStripInsert.Image = ((System.Drawing.Image)(resources.GetObject("ToolStripInsert.Image")));
            this.ToolStripInsert.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.ToolStripInsertPDF,
            this.ToolStripButtonInsertImage});
            this.ToolStripInsert.Name = "ToolStripInsert";
            this.ToolStripInsert.ShowLauncher = false;
            this.ribbonControlAdv1.SetUseInCustomQuickAccessDialog(this.ToolStripInsert, false);
            resources.ApplyResources(this.ToolStripInsertPDF, "ToolStripInsertPDF");
            this.ToolStripInsertPDF.Name = "ToolStripInsertPDF";
            this.ToolStripInsertPDF.Click += new System.EventHandler(this.ToolStripInsertPDF_Click);
            resources.ApplyResources(this.ToolStripButtonInsertImage, "ToolStripButtonInsertImage");
            this.ToolStripButtonInsertImage.Name = "ToolStripButtonInsertImage";
            this.ToolStripButtonInsertImage.Click += new System.EventHandler(this.ToolStripButtonInsertImage_Click);
            
            //Group: Insert Ribbon - Scan to PDF Panel
            resources.ApplyResources(this.ToolStripScanToPdf, "ToolStripScanToPdf");
            this.ToolStripScanToPdf.ForeColor = System.Drawing.Color.MidnightBlue;
            this.ToolStripScanToPdf.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
            this.ToolStripScanToPdf.Image = ((System.Drawing.Image)(resources.GetObject("ToolStripScanToPdf.Image")));
            this.ToolStripScanToPdf.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.ToolStripPanelScanOptions,
            this.ToolStripSplitButtonScan});
            this.ToolStripScanToPdf.Name = "ToolStripScanToPdf";
            this.ribbonControlAdv1.SetUseInCustomQuickAccessDialog(this.ToolStripScanToPdf, false);
            this.ToolStripScanToPdf.ShowLauncher = false;
            this.ToolStripPanelScanOptions.CausesValidation = false;
            this.ToolStripPanelScanOptions.ForeColor = System.Drawing.Color.MidnightBlue;
            this.ToolStripPanelScanOptions.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.ToolStripComboBoxScanPDFACompliance,
            this.ToolStripCheckBoxScanSearchable,
            this.ToolStripSpacerLabel3,
            this.ToolStripComboBoxScanOCR,
            this.ToolStripComboBoxScanners});
            this.ToolStripPanelScanOptions.Name = "ToolStripPanelScanOptions";
            resources.ApplyResources(this.ToolStripPanelScanOptions, "ToolStripPanelScanOptions");
            this.ToolStripPanelScanOptions.Transparent = true;
            this.ToolStripComboBoxScanPDFACompliance.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.ToolStripComboBoxScanPDFACompliance.Name = "ToolStripComboBoxScanPDFACompliance";
            resources.ApplyResources(this.ToolStripComboBoxScanPDFACompliance, "ToolStripComboBoxScanPDFACompliance");
            this.ribbonControlAdv1.SetUseInCustomQuickAccessDialog(this.ToolStripComboBoxScanPDFACompliance, false);
            this.ToolStripComboBoxScanPDFACompliance.SelectedIndexChanged += new System.EventHandler(this.ToolStripComboBoxScanPDFACompliance_SelectedIndexChanged);
            resources.ApplyResources(this.ToolStripCheckBoxScanSearchable, "ToolStripCheckBoxScanSearchable");
            this.ToolStripCheckBoxScanSearchable.Name = "ToolStripCheckBoxScanSearchable";
            this.ToolStripCheckBoxScanSearchable.AutoSize = true;
            this.ribbonControlAdv1.SetUseInCustomQuickAccessDialog(this.ToolStripCheckBoxScanSearchable, false);
            this.ToolStripCheckBoxScanSearchable.CheckedChanged += new System.EventHandler(this.ToolStripCheckBoxScanSearchable_CheckedChanged);
            this.ToolStripSpacerLabel3.Name = "ToolStripSpacerLabel3";
            resources.ApplyResources(this.ToolStripSpacerLabel3, "ToolStripSpacerLabel3");
            this.ToolStripComboBoxScanOCR.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            resources.ApplyResources(this.ToolStripComboBoxScanOCR, "ToolStripComboBoxScanOCR");
            this.ToolStripComboBoxScanOCR.Name = "ToolStripComboBoxScanOCR";
            this.ribbonControlAdv1.SetUseInCustomQuickAccessDialog(this.ToolStripComboBoxScanOCR, false);
            this.ToolStripComboBoxScanOCR.SelectedIndexChanged += new System.EventHandler(this.ToolStripComboBoxScanOCR_SelectedIndexChanged);
            this.ToolStripComboBoxScanners.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.ToolStripComboBoxScanners.Name = "ToolStripComboBoxScanners";
            resources.ApplyResources(this.ToolStripComboBoxScanners, "ToolStripComboBoxScanners");
            this.ribbonControlAdv1.SetUseInCustomQuickAccessDialog(this.ToolStripComboBoxScanners, false);
            this.ToolStripComboBoxScanners.SelectedIndexChanged += new System.EventHandler(this.ToolStripComboBoxScanners_SelectedIndexChanged);
            resources.ApplyResources(this.ToolStripSplitButtonScan, "ToolStripSplitButtonScan");
            this.ToolStripSplitButtonScan.Name = "ToolStripSplitButtonScan";
            this.ToolStripSplitButtonScan.Click += new System.EventHandler(this.ToolStripSplitButtonScan_ButtonClick);
            this.ToolStripMenuItemScan.Name = "ToolStripMenuItemScan";
            resources.ApplyResources(this.ToolStripMenuItemScan, "ToolStripMenuItemScan");
            this.ToolStripMenuItemScan.Click += new System.EventHandler(this.ToolStripSplitButtonScan_ButtonClick);
            this.ToolStripMenuItemScanWithOptions.Name = "ToolStripMenuItemScanWithOptions";
            resources.ApplyResources(this.ToolStripMenuItemScanWithOptions, "ToolStripMenuItemScanWithOptions");
            this.ToolStripMenuItemScanWithOptions.Click += new System.EventHandler(this.ToolStripMenuItemScanWithOptions_Click);

            this.ToolStripTabItemScan.Name = "ToolStripTabItemScan";
            this.ToolStripTabItemScan.Panel.Controls.Add(this.ToolStripScanClipboard);
            this.ToolStripTabItemScan.Panel.Controls.Add(this.ToolStripScanInsert);
            this.ToolStripTabItemScan.Panel.Controls.Add(this.ToolStripScanToWord);
            this.ToolStripTabItemScan.Panel.Controls.Add(this.ToolStripScanConvert);
            this.ToolStripTabItemScan.Panel.Controls.Add(this.ToolStripExQuickTools);
            this.ToolStripTabItemScan.Panel.Name = "ribbonPanel3";
            this.ToolStripTabItemScan.Panel.ScrollPosition = 0;
            resources.ApplyResources(this.ToolStripTabItemScan.Panel, "ribbonControlAdv1.ribbonPanel3");
            this.ToolStripTabItemScan.Position = 2;
            resources.ApplyResources(this.ToolStripTabItemScan, "ToolStripTabItemScan");
            this.ribbonControlAdv1.SetUseInCustomQuickAccessDialog(this.ToolStripTabItemScan, false);

            //Group: Scan Ribbon - Scan Clipboard Panel
            resources.ApplyResources(this.ToolStripScanClipboard, "ToolStripScanClipboard");
            this.ToolStripScanClipboard.ForeColor = System.Drawing.Color.MidnightBlue;
            this.ToolStripScanClipboard.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
            this.ToolStripScanClipboard.Image = null;
            this.ToolStripScanClipboard.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.ToolStripButtonScanPaste,
            this.toolStripPanelItemScanCutAndCopy});
            this.ToolStripScanClipboard.Name = "ToolStripScanClipboard";
            this.ToolStripScanClipboard.ShowLauncher = false;
            this.ToolStripButtonScanPaste.AutoToolTip = false;
            resources.ApplyResources(this.ToolStripButtonScanPaste, "ToolStripButtonScanPaste");
            this.ToolStripButtonScanPaste.Name = "ToolStripButtonScanPaste";
            this.ToolStripButtonScanPaste.Click += new System.EventHandler(this.ToolStripButtonScanPaste_Click);
            // 
            // toolStripPanelItemScanCutAndCopy
            // 
            this.toolStripPanelItemScanCutAndCopy.CausesValidation = false;
            this.toolStripPanelItemScanCutAndCopy.ForeColor = System.Drawing.Color.MidnightBlue;
            this.toolStripPanelItemScanCutAndCopy.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.ToolStripButtonScanCut,
            this.ToolStripButtonScanCopy});
            this.toolStripPanelItemScanCutAndCopy.Name = "toolStripPanelItemScanCutAndCopy";
            this.toolStripPanelItemScanCutAndCopy.ShowItemToolTips = true;
            resources.ApplyResources(this.toolStripPanelItemScanCutAndCopy, "toolStripPanelItemScanCutAndCopy");
            this.toolStripPanelItemScanCutAndCopy.Transparent = true;
            this.ToolStripButtonScanCut.AutoToolTip = false;
            resources.ApplyResources(this.ToolStripButtonScanCut, "ToolStripButtonScanCut");
            this.ToolStripButtonScanCut.Name = "ToolStripButtonScanCut";
            this.ToolStripButtonScanCut.Click += new System.EventHandler(this.ToolStripButtonScanCut_Click);
            this.ToolStripButtonScanCopy.AutoToolTip = false;
            resources.ApplyResources(this.ToolStripButtonScanCopy, "ToolStripButtonScanCopy");
            this.ToolStripButtonScanCopy.Name = "ToolStripButtonScanCopy";
            this.ToolStripButtonScanCopy.Click += new System.EventHandler(this.ToolStripButtonScanCopy_Click);

            //Group: Scan Ribbon - Insert Panel
            resources.ApplyResources(this.ToolStripScanInsert, "ToolStripScanInsert");
            this.ToolStripScanInsert.ForeColor = System.Drawing.Color.MidnightBlue;
            this.ToolStripScanInsert.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
            this.ToolStripScanInsert.Image = null;
            this.ToolStripScanInsert.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripButtonImportPDF,
            this.toolStripButtonImportImage});
            this.ToolStripScanInsert.Name = "ToolStripScanInsert";
            this.ToolStripScanInsert.ShowCaption = true;
            this.ToolStripScanInsert.ShowLauncher = false;
            this.toolStripButtonImportPDF.AutoToolTip = false;
            resources.ApplyResources(this.toolStripButtonImportPDF, "toolStripButtonImportPDF");
            this.toolStripButtonImportPDF.Name = "toolStripButtonImportPDF";
            this.toolStripButtonImportPDF.Click += new System.EventHandler(this.toolStripButtonImportPDF_Click);
            this.toolStripButtonImportImage.AutoToolTip = false;
            resources.ApplyResources(this.toolStripButtonImportImage, "toolStripButtonImportImage");
            this.toolStripButtonImportImage.Name = "toolStripButtonImportImage";
            this.toolStripButtonImportImage.Click += new System.EventHandler(this.toolStripButtonImportImage_Click);
            
            //Group: Scan Ribbon - Scan to Word Panel
            resources.ApplyResources(this.ToolStripScanToWord, "ToolStripScanToWord");
            this.ToolStripScanToWord.ForeColor = System.Drawing.Color.MidnightBlue;
            this.ToolStripScanToWord.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
            this.ToolStripScanToWord.Image = null;
            this.ToolStripScanToWord.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripPanelItemScanCombos,
            this.toolStripSplitButtonStartScan});
            this.ToolStripScanToWord.Name = "ToolStripScanToWord";
            this.ToolStripScanToWord.ShowLauncher = false;
            this.toolStripPanelItemScanCombos.CausesValidation = false;
            this.toolStripPanelItemScanCombos.ForeColor = System.Drawing.Color.MidnightBlue;
            this.toolStripPanelItemScanCombos.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripScannersComboBox,
            this.ToolStripComboBoxScanScanOCR});
            this.toolStripPanelItemScanCombos.Name = "toolStripPanelItemScanCombos";
            this.toolStripPanelItemScanCombos.ShowItemToolTips = true;
            resources.ApplyResources(this.toolStripPanelItemScanCombos, "toolStripPanelItemScanCombos");
            this.toolStripPanelItemScanCombos.Transparent = true;
            this.ribbonControlAdv1.SetDescription(this.toolStripScannersComboBox, "Scanner");
            this.toolStripScannersComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.toolStripScannersComboBox.Name = "toolStripScannersComboBox";
            resources.ApplyResources(this.toolStripScannersComboBox, "toolStripScannersComboBox");
            this.ribbonControlAdv1.SetUseInCustomQuickAccessDialog(this.toolStripScannersComboBox, false);
            this.toolStripScannersComboBox.SelectedIndexChanged += new System.EventHandler(this.toolStripScannersComboBox_SelectedIndexChanged);
            resources.ApplyResources(this.ToolStripComboBoxScanScanOCR, "ToolStripComboBoxScanScanOCR");
            this.ToolStripComboBoxScanScanOCR.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.ToolStripComboBoxScanScanOCR.Name = "ToolStripComboBoxScanScanOCR";
            this.ribbonControlAdv1.SetUseInCustomQuickAccessDialog(this.ToolStripComboBoxScanScanOCR, false);
            this.ToolStripComboBoxScanScanOCR.SelectedIndexChanged += new System.EventHandler(this.ToolStripComboBoxScanScanOCR_SelectedIndexChanged);
            this.toolStripSplitButtonStartScan.AutoToolTip = false;
            resources.ApplyResources(this.toolStripSplitButtonStartScan, "toolStripSplitButtonStartScan");
            this.toolStripSplitButtonStartScan.Name = "toolStripSplitButtonStartScan";
            this.toolStripSplitButtonStartScan.Click += new System.EventHandler(this.toolStripSplitButtonStartScan_ButtonClick);
            this.scanToolStripMenuItem.Name = "scanToolStripMenuItem";
            resources.ApplyResources(this.scanToolStripMenuItem, "scanToolStripMenuItem");
            this.scanToolStripMenuItem.Click += new System.EventHandler(this.toolStripSplitButtonStartScan_ButtonClick);
            this.scanWithOptionsToolStripMenuItem.Name = "scanWithOptionsToolStripMenuItem";
            resources.ApplyResources(this.scanWithOptionsToolStripMenuItem, "scanWithOptionsToolStripMenuItem");
            this.scanWithOptionsToolStripMenuItem.Click += new System.EventHandler(this.scanWithOptionsToolStripMenuItem_Click);

            //Group: Scan Ribbon - Convert Panel
            resources.ApplyResources(this.ToolStripScanConvert, "ToolStripScanConvert");
            this.ToolStripScanConvert.ForeColor = System.Drawing.Color.MidnightBlue;
            this.ToolStripScanConvert.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
            this.ToolStripScanConvert.Image = null;
            this.ToolStripScanConvert.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripSavetoWord,
            this.toolStripButtonCancel});
            this.ToolStripScanConvert.Name = "ToolStripScanConvert";
            this.ToolStripScanConvert.ShowLauncher = true;
            this.ToolStripScanConvert.LauncherClick += new System.EventHandler(this.ToolStripScanConvert_LauncherClick);
            this.toolStripSavetoWord.DropDownButtonWidth = 24;
            this.toolStripSavetoWord.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.saveToolStripMenuItem,
            this.saveWithOptionsToolStripMenuItem});
            resources.ApplyResources(this.toolStripSavetoWord, "toolStripSavetoWord");
            this.toolStripSavetoWord.Name = "toolStripSavetoWord";
            this.toolStripSavetoWord.ButtonClick += new System.EventHandler(this.toolStripSavetoWord_Click);
            this.saveToolStripMenuItem.Name = "saveToolStripMenuItem";
            resources.ApplyResources(this.saveToolStripMenuItem, "saveToolStripMenuItem");
            this.saveToolStripMenuItem.Click += new System.EventHandler(this.toolStripSavetoWord_Click);
            this.saveWithOptionsToolStripMenuItem.Name = "saveWithOptionsToolStripMenuItem";
            resources.ApplyResources(this.saveWithOptionsToolStripMenuItem, "saveWithOptionsToolStripMenuItem");
            this.saveWithOptionsToolStripMenuItem.Click += new System.EventHandler(this.saveWithOptionsToolStripMenuItem_Click);
            resources.ApplyResources(this.toolStripButtonCancel, "toolStripButtonCancel");
            this.toolStripButtonCancel.Name = "toolStripButtonCancel";
            this.toolStripButtonCancel.Click += new System.EventHandler(this.toolStripButtonCancel_Click);
            
            // Quick Access Toolbar Menu
            resources.ApplyResources(this.ToolStripExQuickTools, "ToolStripExQuickTools");
            this.ToolStripExQuickTools.ForeColor = System.Drawing.Color.MidnightBlue;
            this.ToolStripExQuickTools.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
            this.ToolStripExQuickTools.Image = null;
            this.ToolStripExQuickTools.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
                this.QuickToolStripSplitButtonUndo,
                this.QuickToolStripSplitButtonRedo,
                this.QuickToolStripButtonSaveAs,
                this.ToolStripButtonRotateLeft,
                this.ToolStripButtonRotateRight
            });
            this.ToolStripExQuickTools.Name = "ToolStripExQuickTools";
            this.ToolStripExQuickTools.ShowLauncher = false;
            this.ribbonControlAdv1.SetUseInCustomQuickAccessDialog(this.ToolStripExQuickTools, false);
            this.QuickToolStripSplitButtonUndo.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            resources.ApplyResources(this.QuickToolStripSplitButtonUndo, "QuickToolStripSplitButtonUndo");
            this.QuickToolStripSplitButtonUndo.Name = "QuickToolStripSplitButtonUndo";
            this.ribbonControlAdv1.SetUseInQuickAccessMenu(this.QuickToolStripSplitButtonUndo, true);
            this.QuickToolStripSplitButtonRedo.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            resources.ApplyResources(this.QuickToolStripSplitButtonRedo, "QuickToolStripSplitButtonRedo");
            this.QuickToolStripSplitButtonRedo.Name = "QuickToolStripSplitButtonRedo";
            this.ribbonControlAdv1.SetUseInQuickAccessMenu(this.QuickToolStripSplitButtonRedo, true);
            this.QuickToolStripButtonSaveAs.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            resources.ApplyResources(this.QuickToolStripButtonSaveAs, "QuickToolStripButtonSaveAs");
            this.QuickToolStripButtonSaveAs.Name = "QuickToolStripButtonSaveAs";
            this.ribbonControlAdv1.SetUseInQuickAccessMenu(this.QuickToolStripButtonSaveAs, true);
            this.ToolStripButtonRotateLeft.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            resources.ApplyResources(this.ToolStripButtonRotateLeft, "ToolStripButtonRotateLeft");
            this.ToolStripButtonRotateLeft.Name = "ToolStripButtonRotateLeft";
            this.ToolStripButtonRotateLeft.Click += new System.EventHandler(this.ToolStripButtonRotateLeft_Click);
            this.ToolStripButtonRotateRight.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            resources.ApplyResources(this.ToolStripButtonRotateRight, "ToolStripButtonRotateRight");
            this.ToolStripButtonRotateRight.Name = "ToolStripButtonRotateRight";
            this.ToolStripButtonRotateRight.Click += new System.EventHandler(this.ToolStripButtonRotateRight_Click);

            resources.ApplyResources(this.MenuPanelButtonCreate, "MenuPanelButtonCreate");
            this.MenuPanelButtonCreate.Name = "MenuPanelButtonCreate";
            this.MenuPanelButtonCreate.Click += new System.EventHandler(this.MenuPanelButtonCreate_Click);
            resources.ApplyResources(this.MenuPanelButtonOpen, "MenuPanelButtonOpen");
            this.MenuPanelButtonOpen.Name = "MenuPanelButtonOpen";
            this.MenuPanelButtonOpen.Click += new System.EventHandler(this.MenuPanelButtonOpen_Click);
            resources.ApplyResources(this.MenuPanelButtonSave, "MenuPanelButtonSave");
            this.MenuPanelButtonSave.Name = "MenuPanelButtonSave";
            this.MenuPanelButtonSave.Click += new System.EventHandler(this.MenuPanelButtonSave_Click);
            resources.ApplyResources(this.MenuPanelButtonSaveAs, "MenuPanelButtonSaveAs");
            this.MenuPanelButtonSaveAs.Name = "MenuPanelButtonSaveAs";
            this.MenuPanelButtonSaveAs.Click += new System.EventHandler(this.MenuPanelButtonSaveAs_Click);
            resources.ApplyResources(this.MenuPanelButtonClose, "MenuPanelButtonClose");
            this.MenuPanelButtonClose.Name = "MenuPanelButtonClose";
            this.MenuPanelButtonClose.Click += new System.EventHandler(this.MenuPanelButtonClose_Click);
            resources.ApplyResources(this.MenuPanelButtonCloseAll, "MenuPanelButtonCloseAll");
            this.MenuPanelButtonCloseAll.Name = "MenuPanelButtonCloseAll";
            this.MenuPanelButtonCloseAll.Click += new System.EventHandler(this.MenuPanelButtonCloseAll_Click);
            this.toolStripSeparator1.Name = "toolStripSeparator1";
            resources.ApplyResources(this.toolStripSeparator1, "toolStripSeparator1");
            resources.ApplyResources(this.MenuPanelButtonProperties, "MenuPanelButtonProperties");
            this.MenuPanelButtonProperties.Name = "MenuPanelButtonProperties";
            this.MenuPanelButtonProperties.Click += new System.EventHandler(this.MenuPanelButtonProperties_Click);
            resources.ApplyResources(this.MenuPanelButtonPrint, "MenuPanelButtonPrint");
            this.MenuPanelButtonPrint.Name = "MenuPanelButtonPrint";
            this.MenuPanelButtonPrint.Click += new System.EventHandler(this.MenuPanelButtonPrint_Click);
            this.toolStripSeparator2.Name = "toolStripSeparator2";
            resources.ApplyResources(this.toolStripSeparator2, "toolStripSeparator2");
            resources.ApplyResources(this.MenuPanelButtonOptions, "MenuPanelButtonOptions");
            this.MenuPanelButtonOptions.Name = "MenuPanelButtonOptions";
            this.MenuPanelButtonOptions.Click += new System.EventHandler(this.MenuPanelButtonOptions_Click);
            resources.ApplyResources(this.MainPanelButtonUnlock, "MainPanelButtonUnlock");
            this.MainPanelButtonUnlock.Name = "MainPanelButtonUnlock";
            this.ribbonControlAdv1.SetUseInCustomQuickAccessDialog(this.MainPanelButtonUnlock, false);
            resources.ApplyResources(this.MenuPanelButtonExit, "MenuPanelButtonExit");
            this.MenuPanelButtonExit.Name = "MenuPanelButtonExit";
            this.MenuPanelButtonExit.Click += new System.EventHandler(this.MenuPanelButtonExit_Click);
            this.ToolStripSpacerLabel2.Name = "ToolStripSpacerLabel2";
            resources.ApplyResources(this.ToolStripSpacerLabel2, "ToolStripSpacerLabel2");
            
            resources.ApplyResources(this.splitContainer1, "splitContainer1");
            this.splitContainer1.Name = "splitContainer1";
            
            resources.ApplyResources(this.StartButtonOpen, "StartButtonOpen");
            this.StartButtonOpen.FlatAppearance.BorderColor = System.Drawing.SystemColors.ControlLightLight;
            this.StartButtonOpen.Name = "StartButtonOpen";
            this.StartButtonOpen.Click += new System.EventHandler(this.StartButtonOpen_Click);
            resources.ApplyResources(this.StartLabelOpen, "StartLabelOpen");
            this.StartLabelOpen.Name = "StartLabelOpen";
            
            this.StartButtonCombinePDF.FlatAppearance.BorderColor = System.Drawing.SystemColors.ControlLightLight;
            resources.ApplyResources(this.StartButtonCombinePDF, "StartButtonCombinePDF");
            this.StartButtonCombinePDF.Name = "StartButtonCombinePDF";
            this.StartButtonCombinePDF.Click += new System.EventHandler(this.StartButtonCombinePDF_Click);
            
            this.StartButtonCreatePDF.FlatAppearance.BorderColor = System.Drawing.SystemColors.ControlLightLight;
            resources.ApplyResources(this.StartButtonCreatePDF, "StartButtonCreatePDF");
            this.StartButtonCreatePDF.Name = "StartButtonCreatePDF";
            this.StartButtonCreatePDF.Click += new System.EventHandler(this.StartButtonCreatePDF_Click);
            resources.ApplyResources(this.StartLabelGetStarted, "StartLabelGetStarted");
            this.StartLabelGetStarted.Name = "StartLabelGetStarted";
            
            this.pdfViewer1.AlwaysShowFileList = false;
            this.pdfViewer1.CurrentPage = 0;
            this.pdfViewer1.DisableConformancePanel = false;
            resources.ApplyResources(this.pdfViewer1, "pdfViewer1");
            this.pdfViewer1.Model = null;
            this.pdfViewer1.Name = "pdfViewer1";
            this.pdfViewer1.OwnerForm = null;
            this.pdfViewer1.PageLayout = SolidFramework.Model.Pdf.Pages.Plumbing.PageLayout.Continuous;
            this.pdfViewer1.PageMagnification = SolidFramework.Model.Pdf.Pages.Plumbing.PageMagnification.FitPage;
            this.pdfViewer1.PanelVisible = true;
            this.pdfViewer1.PopupTitle = null;
            this.pdfViewer1.Producer = null;
            this.pdfViewer1.ReadOnly = false;
            this.pdfViewer1.Silent = false;
            this.pdfViewer1.VerifiedPdfA = false;
            this.thumbnailsView.AllowDrop = true;
            this.thumbnailsView.BackColor = System.Drawing.Color.WhiteSmoke;
            resources.ApplyResources(this.thumbnailsView, "thumbnailsView");
            this.thumbnailsView.Model = null;
            this.thumbnailsView.Name = "thumbnailsView";
            this.thumbnailsView.ReadOnly = false;
            this.thumbnailsView.ThumbnailSize = 150;
            this.thumbnailsView.SelectedIndexChanged += new System.EventHandler(this.thumbnailsView_SelectedIndexChanged);
            this.startupControl.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.startupControl.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.startupControl.BackColor = System.Drawing.SystemColors.AppWorkspace;
            resources.ApplyResources(this.startupControl, "startupControl");
            this.startupControl.MRUManager = null;
            this.startupControl.Name = "startupControl";
            //
            // MainForm
            //
            this.AllowDrop = true;
            resources.ApplyResources(this, "$this");
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.Controls.Add(this.pdfViewer1);
            this.Controls.Add(this.thumbnailsView);
            this.Controls.Add(this.ribbonControlAdv1);
            this.Controls.Add(this.startupControl);
            this.HelpButton = true;
            this.HelpButtonImage = ((System.Drawing.Image)(resources.GetObject("$this.HelpButtonImage")));
            this.Icon = global::BelsaTra.Program.Properties.Resources.appicon;
            this.Name = "MainForm";
            this.HelpButtonClicked += new System.ComponentModel.CancelEventHandler(this.MainForm_HelpButtonClicked);
            this.Shown += new System.EventHandler(this.MainForm_Shown);
            this.ResizeEnd += new System.EventHandler(this.MainForm_ResizeEnd);
            this.DragDrop += new System.Windows.Forms.DragEventHandler(this.MainForm_DragDrop);
            this.DragEnter += new System.Windows.Forms.DragEventHandler(this.MainForm_DragEnter);
            this.Move += new System.EventHandler(this.MainForm_Move);
            ((System.ComponentModel.ISupportInitialize)(this.ribbonControlAdv1)).EndInit();
            this.ribbonControlAdv1.ResumeLayout(false);
            this.ribbonControlAdv1.PerformLayout();
            this.ToolStripTabItemHome.Panel.ResumeLayout(false);
            this.ToolStripTabItemHome.Panel.PerformLayout();
            this.ToolStripClipboard.ResumeLayout(false);
            this.ToolStripClipboard.PerformLayout();
            this.ToolStripConvert.ResumeLayout(false);
            this.ToolStripConvert.PerformLayout();
            this.ToolStripEdit.ResumeLayout(false);
            this.ToolStripEdit.PerformLayout();
            this.ToolStripTabItemInsert.Panel.ResumeLayout(false);
            this.ToolStripTabItemInsert.Panel.PerformLayout();
            this.ToolStripInsert.ResumeLayout(false);
            this.ToolStripInsert.PerformLayout();
            this.ToolStripScanToPdf.ResumeLayout(false);
            this.ToolStripScanToPdf.PerformLayout();
            this.ToolStripTabItemScan.Panel.ResumeLayout(false);
            this.ToolStripTabItemScan.Panel.PerformLayout();
            this.ToolStripScanClipboard.ResumeLayout(false);
            this.ToolStripScanClipboard.PerformLayout();
            this.ToolStripScanInsert.ResumeLayout(false);
            this.ToolStripScanInsert.PerformLayout();
            this.ToolStripScanToWord.ResumeLayout(false);
            this.ToolStripScanToWord.PerformLayout();
            this.ToolStripScanConvert.ResumeLayout(false);
            this.ToolStripScanConvert.PerformLayout();
            this.ToolStripExQuickTools.ResumeLayout(false);
            this.ToolStripExQuickTools.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer1)).EndInit();
            this.splitContainer1.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        private Syncfusion.Windows.Forms.Tools.RibbonControlAdv ribbonControlAdv1;
        private Syncfusion.Windows.Forms.Tools.ToolStripTabItem ToolStripTabItemHome;
        private Syncfusion.Windows.Forms.Tools.ToolStripEx ToolStripClipboard;
        private System.Windows.Forms.ToolStripButton ToolStripButtonPaste;
        private Syncfusion.Windows.Forms.Tools.ToolStripPanelItem toolStripPanelItemCutAndCopy;
        private System.Windows.Forms.ToolStripButton ToolStripButtonCut;
        private System.Windows.Forms.ToolStripButton ToolStripButtonCopy;
        private Syncfusion.Windows.Forms.Tools.ToolStripEx ToolStripEdit;
        private Syncfusion.Windows.Forms.Tools.ToolStripPanelItem toolStripPanelEditSandS;
        private System.Windows.Forms.ToolStripButton ToolStripButtonSearch;
        private System.Windows.Forms.ToolStripButton ToolStripButtonSelectAll;
        private System.Windows.Forms.ToolStripButton ToolStripButtonProperties;
        private Syncfusion.Windows.Forms.Tools.ToolStripEx ToolStripConvert;
        private Syncfusion.Windows.Forms.Tools.ToolStripPanelItem ToolStripPanelCommonOptions;
        private Syncfusion.Windows.Forms.Tools.ToolStripCheckBox ToolStripCheckBoxPromptPageRange;
        private Syncfusion.Windows.Forms.Tools.ToolStripCheckBox ToolStripCheckBoxPromptOptions;
        private System.Windows.Forms.ToolStripComboBox ToolStripComboBoxOCR;
        private Syncfusion.Windows.Forms.Tools.ToolStripPanelItem ToolStripPanelWordOptions;
        private System.Windows.Forms.ToolStripComboBox ToolStripComboBoxReconstructionMode;
        private Syncfusion.Windows.Forms.Tools.ToolStripCheckBox ToolStripCheckBoxDetectTables;
        private Syncfusion.Windows.Forms.Tools.ToolStripCheckBox ToolStripCheckBoxLaunchWord;
        private Syncfusion.Windows.Forms.Tools.ToolStripPanelItem ToolStripPanelPowerPoint;
        private Syncfusion.Windows.Forms.Tools.ToolStripCheckBox ToolStripCheckBoxLaunchPowerPoint;
        private Syncfusion.Windows.Forms.Tools.ToolStripPanelItem ToolStripPanelExcelOptions;
        private Syncfusion.Windows.Forms.Tools.ToolStripCheckBox ToolStripCheckBoxNonTableContent;
        private Syncfusion.Windows.Forms.Tools.ToolStripCheckBox ToolStripCheckBoxTablesSingleSheet;
        private Syncfusion.Windows.Forms.Tools.ToolStripCheckBox ToolStripCheckBoxLaunchExcel;
        private Syncfusion.Windows.Forms.Tools.ToolStripPanelItem ToolStripPanelImageOptions;
        private Syncfusion.Windows.Forms.Tools.ToolStripRadioButton ToolStripRadioButtonImageImages;
        private Syncfusion.Windows.Forms.Tools.ToolStripRadioButton ToolStripRadioButtonImagePages;
        private System.Windows.Forms.ToolStripComboBox ToolStripComboBoxImageDPI;
        private Syncfusion.Windows.Forms.Tools.ToolStripPanelItem ToolStripPanelTextOptions;
        private System.Windows.Forms.ToolStripComboBox toolStripTextOptionsEncoding;
        private Syncfusion.Windows.Forms.Tools.ToolStripPanelItem ToolStripPanelPDFAOptions;
        private System.Windows.Forms.ToolStripComboBox ToolStripComboBoxPDFACompliance;
        private Syncfusion.Windows.Forms.Tools.ToolStripCheckBox ToolStripCheckBoxPDFASearchableText;
        private System.Windows.Forms.ToolStripComboBox ToolStripComboBoxPDFASearchableOCR;
        private Syncfusion.Windows.Forms.Tools.ToolStripPanelItem ToolStripPanelPDFACompression;
        private Syncfusion.Windows.Forms.Tools.ToolStripCheckBox ToolStripCheckBoxPDFACompressionPreserve;
        private System.Windows.Forms.ToolStripComboBox ToolStripComboBoxPDFACompressionSelection;
        private Syncfusion.Windows.Forms.Tools.ToolStripPanelItem ToolStripPanelHTMLOptions;
        private System.Windows.Forms.ToolStripComboBox ToolStripComboBoxHTMLSplit;
        private Syncfusion.Windows.Forms.Tools.ToolStripCheckBox ToolStripCheckBoxLaunchHtml;
        private System.Windows.Forms.ToolStripLabel ToolStripSpacerLabel1;
        private Syncfusion.Windows.Forms.Tools.ToolStripCheckBox ToolStripCheckBoxHTMLPages;
        private Syncfusion.Windows.Forms.Tools.ToolStripCheckBox ToolStripCheckBoxHTMLBookmarks;
        private Syncfusion.Windows.Forms.Tools.ToolStripCheckBox ToolStripCheckBoxHTMLHeadings;
        private Syncfusion.Windows.Forms.Tools.ToolStripRadioButton ToolStripRadioButtonHTMLSplitPages;
        private Syncfusion.Windows.Forms.Tools.ToolStripRadioButton ToolStripRadioButtonHTMLSplitBookmarks;
        private Syncfusion.Windows.Forms.Tools.ToolStripRadioButton ToolStripRadioButtonHTMLSplitHeadings;
        private Syncfusion.Windows.Forms.Tools.ToolStripPanelItem ToolStripPanelDataOptions;
        private System.Windows.Forms.ToolStripComboBox toolStripDataOptionsEncoding;
        private System.Windows.Forms.ToolStripSplitButton ToolStripConvertButton;
        private System.Windows.Forms.ToolStripMenuItem ToolStripConvertMenuItemPDFtoWord;
        private System.Windows.Forms.ToolStripMenuItem ToolStripMenuItemPDFtoPowerPoint;
        private System.Windows.Forms.ToolStripMenuItem ToolStripMenuItemPDFtoExcel;
        private System.Windows.Forms.ToolStripMenuItem ToolStripMenuItemPDFtoHTML;
        private System.Windows.Forms.ToolStripMenuItem ToolStripMenuItemExtractImages;
        private System.Windows.Forms.ToolStripMenuItem ToolStripMenuItemPDFtoText;
        private System.Windows.Forms.ToolStripMenuItem ToolStripMenuItemExtractData;
        private System.Windows.Forms.ToolStripMenuItem ToolStripMenuItemPDFtoPDFA;
        private System.Windows.Forms.ToolStripButton ToolStripConvertOnlyButton;
        private System.Windows.Forms.ToolStripButton ToolStripConvertExitButton;
        private Syncfusion.Windows.Forms.Tools.ToolStripTabItem ToolStripTabItemInsert;
        private Syncfusion.Windows.Forms.Tools.ToolStripEx ToolStripInsert;
        private System.Windows.Forms.ToolStripButton ToolStripInsertPDF;
        private System.Windows.Forms.ToolStripButton ToolStripButtonInsertImage;
        private Syncfusion.Windows.Forms.Tools.ToolStripEx ToolStripScanToPdf;
        private Syncfusion.Windows.Forms.Tools.ToolStripPanelItem ToolStripPanelScanOptions;
        private System.Windows.Forms.ToolStripComboBox ToolStripComboBoxScanPDFACompliance;
        private Syncfusion.Windows.Forms.Tools.ToolStripCheckBox ToolStripCheckBoxScanSearchable;
        private System.Windows.Forms.ToolStripLabel ToolStripSpacerLabel3;
        private System.Windows.Forms.ToolStripComboBox ToolStripComboBoxScanOCR;
        private System.Windows.Forms.ToolStripComboBox ToolStripComboBoxScanners;
        private System.Windows.Forms.ToolStripButton ToolStripSplitButtonScan;
        private System.Windows.Forms.ToolStripMenuItem ToolStripMenuItemScan;
        private System.Windows.Forms.ToolStripMenuItem ToolStripMenuItemScanWithOptions;
        private Syncfusion.Windows.Forms.Tools.ToolStripTabItem ToolStripTabItemScan;
        private Syncfusion.Windows.Forms.Tools.ToolStripEx ToolStripScanClipboard;
        private System.Windows.Forms.ToolStripButton ToolStripButtonScanPaste;
        private Syncfusion.Windows.Forms.Tools.ToolStripPanelItem toolStripPanelItemScanCutAndCopy;
        private System.Windows.Forms.ToolStripButton ToolStripButtonScanCut;
        private System.Windows.Forms.ToolStripButton ToolStripButtonScanCopy;
        private Syncfusion.Windows.Forms.Tools.ToolStripEx ToolStripScanInsert;
        private System.Windows.Forms.ToolStripButton toolStripButtonImportPDF;
        private System.Windows.Forms.ToolStripButton toolStripButtonImportImage;
        private Syncfusion.Windows.Forms.Tools.ToolStripEx ToolStripScanToWord;
        private Syncfusion.Windows.Forms.Tools.ToolStripPanelItem toolStripPanelItemScanCombos;
        private System.Windows.Forms.ToolStripComboBox toolStripScannersComboBox;
        private System.Windows.Forms.ToolStripComboBox ToolStripComboBoxScanScanOCR;
        private System.Windows.Forms.ToolStripButton toolStripSplitButtonStartScan;
        private System.Windows.Forms.ToolStripMenuItem scanToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem scanWithOptionsToolStripMenuItem;
        private Syncfusion.Windows.Forms.Tools.ToolStripEx ToolStripScanConvert;
        private System.Windows.Forms.ToolStripSplitButton toolStripSavetoWord;
        private System.Windows.Forms.ToolStripMenuItem saveToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem saveWithOptionsToolStripMenuItem;
        private System.Windows.Forms.ToolStripButton toolStripButtonCancel;
        private Syncfusion.Windows.Forms.Tools.ToolStripEx ToolStripExQuickTools;
        private System.Windows.Forms.ToolStripSplitButton QuickToolStripSplitButtonUndo;
        private System.Windows.Forms.ToolStripSplitButton QuickToolStripSplitButtonRedo;
        private System.Windows.Forms.ToolStripButton QuickToolStripButtonSaveAs;
        private System.Windows.Forms.ToolStripButton ToolStripButtonRotateLeft;
        private System.Windows.Forms.ToolStripButton ToolStripButtonRotateRight;
        private System.Windows.Forms.ToolStripButton MenuPanelButtonCreate;
        private System.Windows.Forms.ToolStripButton MenuPanelButtonOpen;
        private System.Windows.Forms.ToolStripButton MenuPanelButtonSave;
        private System.Windows.Forms.ToolStripButton MenuPanelButtonSaveAs;
        private System.Windows.Forms.ToolStripButton MenuPanelButtonClose;
        private System.Windows.Forms.ToolStripButton MenuPanelButtonCloseAll;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator3;
        private System.Windows.Forms.ToolStripButton MenuPanelButtonPrint;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator1;
        private System.Windows.Forms.ToolStripButton MenuPanelButtonProperties;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator2;
        private System.Windows.Forms.ToolStripButton MenuPanelButtonOptions;
        private System.Windows.Forms.ToolStripButton MainPanelButtonUnlock;
        private System.Windows.Forms.ToolStripButton MenuPanelButtonExit;
        private System.Windows.Forms.ToolStripLabel ToolStripSpacerLabel2;
        private System.Windows.Forms.SplitContainer splitContainer1;
        private Syncfusion.Windows.Forms.ButtonAdv StartButtonOpen;
        private System.Windows.Forms.Label StartLabelOpen;
        private Syncfusion.Windows.Forms.ButtonAdv StartButtonCombinePDF;
        private Syncfusion.Windows.Forms.ButtonAdv StartButtonCreatePDF;
        private System.Windows.Forms.Label StartLabelGetStarted;
        private Syncfusion.Windows.Forms.Tools.SuperToolTip SuperToolTipMain;
        private SolidFramework.Forms.Thumbnails thumbnailsView;
        private StartupControl startupControl;

    }
}
