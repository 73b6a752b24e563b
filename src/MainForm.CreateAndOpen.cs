/*
 * Implements MainForm's path from files on disk to documents open in the PDF viewer. Files passed
 * at launch or dropped on the form are sorted by extension in HandleDroppedFiles. PDFs go straight
 * to OpenPDFFilesInViewer, other files are first turned into PDFs by CreatePDF, and the first
 * .sdam file is handed to the macro engine. CreatePDF builds each PDF through a PagesModel and
 * settles name clashes with the user, then PostProcessPDF stamps properties, runs a PDF/A
 * conversion or an OCR pass, adds any text watermark and reloads the viewer if it shows one of the
 * files. The scanOptimization field is reset by the create and open paths and read by
 * PostProcessPDF to choose OCR image compression. Small helpers select combo entries, name OCR
 * languages and choose option panels per converter type.
 */
namespace BelsaTra.Program
{
    using System;
    using System.Collections.Generic;
    using System.Diagnostics;
    using System.Globalization;
    using System.IO;
    using System.Windows.Forms;

    using Syncfusion.Windows.Forms.Tools;

    using SolidFramework;
    using SolidFramework.Converters;
    using SolidFramework.Converters.Plumbing;
    using SolidFramework.Forms;
    using SolidFramework.Imaging;
    using SolidFramework.Imaging.Plumbing;
    using SolidFramework.Model.Pdf.Pages;
    using SolidFramework.Pdf;
    using SolidFramework.Pdf.Transformers;
    using SolidFramework.Plumbing;

    using App = BelsaTra.App;
    using Options = BelsaTra.App.Options;

    public partial class MainForm : RibbonForm
    {
        #region ComboBox Selection

        /// <summary>
        /// Selects the entry of a DPI combo whose DPI equals dpi, scanning items in order and
        /// stopping at the first match. When nothing matches, the current selection is left as it
        /// is. Items are expected to be PageDPIComboItem instances.
        /// </summary>
        private void SelectDPICombo(ToolStripComboBox toolStripComboBox, int dpi)
        {
            foreach (object item in toolStripComboBox.Items)
            {
                PageDPIComboItem dpiItem = item as PageDPIComboItem;
                if (dpiItem.DPI == dpi)
                {
                    // The assignment is made only when a different item is selected, so asking for
                    // the value already shown does not touch SelectedItem.
                    if (toolStripComboBox.SelectedItem != item)
                    {
                        toolStripComboBox.SelectedItem = item;
                    }
                    break;
                }
            }
        }
        /// <summary>
        /// Uses the same matching as SelectDPICombo, but against the Mode of
        /// HtmlNavigationComboItem entries; the first item with an equal mode wins.
        /// </summary>
        private void SelectHtmlSplitCombo(ToolStripComboBox toolStripComboBox, HtmlNavigation mode)
        {
            foreach (object item in toolStripComboBox.Items)
            {
                HtmlNavigationComboItem navigationItem = item as HtmlNavigationComboItem;
                if (navigationItem.Mode == mode)
                {
                    if (toolStripComboBox.SelectedItem != item)
                    {
                        toolStripComboBox.SelectedItem = item;
                    }
                    break;
                }
            }
        }
        /// <summary>
        /// Turns a culture code into a display name for the OCR language list. The code "au", in
        /// any letter case, yields the localized automatic label in angle brackets. Any other code
        /// is resolved through CultureInfo, whose constructor throws for a code it does not
        /// recognise.
        /// </summary>
        private string GetLanguageNameFromCode(string code)
        {
            if (code.ToLower() != "au")
            {
                CultureInfo ci = new CultureInfo(code, false);
                string languageName = ci.EnglishName;

                // The English culture name doubles as the resource key. When no resource has that
                // key, the English name is returned unchanged.
                string localizedName = Properties.Resources.ResourceManager.GetString(languageName);
                if (localizedName != null)
                {
                    // Example: a resource value "Xyz (Abc)" has its brace at index 4, so the
                    // result becomes "(Abc)". A value with no brace is used whole.
                    int braceIndex = localizedName.IndexOf("(");
                    if (braceIndex != -1)
                    {
                        // Parenthetical text only.
                        localizedName = localizedName.Substring(braceIndex).Trim();
                    }

                    languageName = localizedName;
                }

                return languageName;
            }
            else
            {
                return "<" + Properties.Resources.OCRAutomatic + ">";
            }
        }

        #endregion

        /// <summary>
        /// Returns the defaultPanel field as it stands; no value is computed here.
        /// </summary>
        private Options.OptionPanels GetDefaultOptionsPanel()
        {
            return this.defaultPanel;
        }

        /// <summary>
        /// Builds the flag mask of option panels to show for the current converterType by ORing
        /// together the panels that apply to that output. An unlisted converter type throws
        /// InvalidOperationException, so a new ConverterType value needs its own case here.
        /// </summary>
        private Options.OptionPanels GetVisibleOptionsPanels()
        {
            switch (this.converterType)
            {
                case ConverterType.PDFtoWord:
                    // For Word output the set depends on how the program was started.
                    // OfficeCalledType.Application gets the target and action panels; any other
                    // value gets the add-in panel in their place.
                    if (this.OfficeCalledType == OfficeCalledType.Application)
                        return
                            Options.OptionPanels.TargetPanel |
                            Options.OptionPanels.ActionPanel |
                            Options.OptionPanels.GeneralPanel |
                            Options.OptionPanels.OCRPanel |
                            Options.OptionPanels.ReconstructionPanel;
                    else
                        return
                            Options.OptionPanels.GeneralPanel |
                            Options.OptionPanels.OCRPanel |
                            Options.OptionPanels.ReconstructionPanel |
                            Options.OptionPanels.AddInPanel;

                case ConverterType.PDFtoPowerPoint:
                    return
                        Options.OptionPanels.TargetPanel |
                        Options.OptionPanels.GeneralPanel |
                        Options.OptionPanels.OCRPanel |
                        Options.OptionPanels.ReconstructionPanel;

                case ConverterType.PDFtoExcel:
                    return
                        Options.OptionPanels.TargetPanel |
                        Options.OptionPanels.GeneralPanel |
                        Options.OptionPanels.ExcelPanel |
                        Options.OptionPanels.OCRPanel |
                        Options.OptionPanels.ReconstructionPanel;

                case ConverterType.PDFtoHTML:
                    return
                        Options.OptionPanels.TargetPanel |
                        Options.OptionPanels.GeneralPanel |
                        Options.OptionPanels.HTMLPanel |
                        Options.OptionPanels.OCRPanel |
                        Options.OptionPanels.ReconstructionPanel;

                // Text output and data extraction leave out the reconstruction panel that the
                // Office and HTML cases include.
                case ConverterType.PDFtoText:
                    return
                        Options.OptionPanels.TargetPanel |
                        Options.OptionPanels.GeneralPanel |
                        Options.OptionPanels.TextPanel |
                        Options.OptionPanels.OCRPanel;

                case ConverterType.ExtractData:
                    return
                        Options.OptionPanels.TargetPanel |
                        Options.OptionPanels.GeneralPanel |
                        Options.OptionPanels.ExtractDataPanel |
                        Options.OptionPanels.OCRPanel;

                // Image extraction shows a single panel, with no target, general or OCR options.
                case ConverterType.ExtractImages:
                    return
                        Options.OptionPanels.ExtractImagesPanel;

                case ConverterType.PDFtoPDFA:
                    return
                        Options.OptionPanels.TargetPanel |
                        Options.OptionPanels.OCRPanel |
                        Options.OptionPanels.ConformancePanel;

                default:
                    throw new InvalidOperationException();
            }
        }

        /// <summary>
        /// Runs when the form is first shown and handles the files it was asked to open at launch.
        /// loadFiles stays null when there are none, and then nothing happens.
        /// </summary>
        private void MainForm_Shown(object sender, EventArgs e)
        {
            //  Someone has double-clicked on a file in a folder, an external app
            //  such as Explorer has requested that we print a file or a 
            //  file has been dragged in. At this point the form is in the
            //  same state as if the user had opened it from the Start Menu.
            //
            //  Sort out if any of the files are PDFs or if they need to be printed.
            if (this.loadFiles != null)
            {
                List<string> drops = new List<string>();
                List<string> droppableTypes = this.GetDroppableTypes();
                foreach (string sourceFile in this.loadFiles)
                {
                    string extension = Path.GetExtension(sourceFile).ToLower(CultureInfo.InvariantCulture);
                    // Extensions are lowercased with the invariant culture before the lookup. A
                    // match is queued only if the path is non-empty.
                    if (droppableTypes.Contains(extension))
                    {
                        if (sourceFile.Length > 0)
                        {
                            drops.Add(sourceFile);
                        }
                    }
                    else
                    {
                        // For any other file, the shell verbs registered for it are examined. A
                        // file that exists and offers a PRINT verb (compared without case) is also
                        // queued, so HandleDroppedFiles will convert it to PDF.
                        ProcessStartInfo psi = new ProcessStartInfo(sourceFile);

                        if (File.Exists(sourceFile))
                        {
                            foreach (string verb in psi.Verbs)
                            {
                                if (verb.ToUpperInvariant() == "PRINT")
                                {
                                    drops.Add(sourceFile);
                                    break;
                                }
                            }
                        }
                    }
                }
                // HandleDroppedFiles is called only when at least one file qualified.
                if (drops.Count > 0)
                {
                    this.HandleDroppedFiles(drops);
                }
            }
        }

        /// <summary>
        /// Sorts incoming paths into PDFs, .sdam macro files and everything else. After an options
        /// prompt it converts the other files to PDF, then opens the converted and dropped PDFs
        /// together, and finally starts a macro. UI updates are suspended and commands disabled for
        /// the duration.
        /// </summary>
        private void HandleDroppedFiles(List<string> sources)
        {
            this.PushUIUpdate();
            this.DisableCommands();

            List<string> alreadyProcessed = new List<string>();
            List<string> pdfFiles = new List<string>();
            List<string> other = new List<string>();
            List<string> macroFiles = new List<string>();
            string lowerSource;
            foreach (string source in sources)
            {
                // Duplicates are detected on the lowercased path with its extension stripped. So
                // "C:\Docs\Report.docx" and "c:\docs\report.pdf" share one key, and only the one
                // listed first is processed.
                lowerSource = Path.ChangeExtension(source.ToLower(), "");
                if (!alreadyProcessed.Contains(lowerSource))
                {
                    alreadyProcessed.Add(lowerSource);
                    string extension = Path.GetExtension(source).ToUpperInvariant();
                    if (extension == ".PDF")
                    {
                        pdfFiles.Add(source);
                    }
                    else if (extension == ".SDAM")
                    {
                        macroFiles.Add(source);
                    }
                    else
                    {
                        other.Add(source);
                    }
                }
            }
            // Converted files are added before the dropped PDFs, so they come first in the list
            // handed to the viewer.
            List<string> pdfPathsToOpen = new List<string>();
            {
                bool goOn = true;

                //  Create PDFs from other files and add them to the Viewer
                if (other.Count > 0)
                {
                    // Cancelling the options prompt skips conversion and also skips opening the
                    // dropped PDFs. Macros are still launched below.
                    goOn = this.PromptForPDFOptions(other) == DialogResult.OK;
                    if (goOn)
                    {
                        // Only conversions reporting OK are opened; entries with any other status
                        // are not passed on.
                        Dictionary<string, ConversionStatus> createResults = this.CreatePDF(other);
                        foreach (KeyValuePair<string, ConversionStatus> kvp in createResults)
                        {
                            if (kvp.Value == ConversionStatus.OK)
                            {
                                pdfPathsToOpen.Add(kvp.Key);
                            }
                        }
                    }
                }
                if (goOn)
                {
                    foreach (string s in pdfFiles)
                    {
                        pdfPathsToOpen.Add(s);
                    }

                    //  Open all of the PDFs in the Viewer
                    if (pdfPathsToOpen.Count > 0 && this.OpenPDFFilesInViewer(pdfPathsToOpen) == DialogResult.Cancel)
                    {
                        // Reached when the viewer returned Cancel because the user kept unsaved
                        // changes. Commands and UI updates are restored, and the method returns
                        // before the MRU list is updated or any macro is launched.
                        this.EnableCommands();
                        this.PopUIUpdate(true);
                        return;
                    }
                    // The MRU is offered every path passed to the viewer, without checking which
                    // of them actually opened.
                    this.OfferToMRU(pdfPathsToOpen);
                }
                // This restore runs whether or not the options prompt was cancelled, keeping
                // PushUIUpdate and PopUIUpdate balanced.
                this.EnableCommands();
                this.PopUIUpdate(true);

                //  Launch the first macro
                if (macroFiles.Count > 0)
                {
                    // The macro engine is switched on and bound to this form only when it is not
                    // already active; otherwise the existing binding is reused.
                    if (!App.MacroEngine.IsActive)
                    {
                        App.MacroEngine.IsActive = true;
                        App.MacroForm.Attach(this);
                        App.MacroEngine.Instance.SetCurrentForm(this, this.GetExtraStuff());
                    }
                    // Only macroFiles[0] is launched; any further .sdam files in the same batch
                    // are not run.
                    App.MacroEngine.Instance.LaunchMacro(macroFiles[0]);
                }
            }
        }

        private void ShowStartPage()
        {
            this.startupControl.Relayout();
        }

        #region Post Procesing

        /// <summary>
        /// Convenience overload that wraps a single path and its status in a one-entry dictionary.
        /// It forwards to the dictionary version and returns that method's results.
        /// </summary>
        private Dictionary<string, ConversionStatus> PostProcessPDF(
            string path,
            ConversionStatus status,
            bool createPDFAAlways,
            ValidationMode validationMode)
        {
            Dictionary<string, ConversionStatus> paths = new Dictionary<string, ConversionStatus>();
            paths.Add(path, status);
            return this.PostProcessPDF(paths, createPDFAAlways, validationMode);
        }

        /// <summary>
        /// Finishes freshly created PDFs in place. It applies the stored document options with an
        /// author string, then either converts each file to PDF/A or OCRs files that contain
        /// scanned pages and applies any text watermark. Finally it reloads the viewer if the
        /// viewer is showing one of the files. The returned map holds OK or the PDF/A converter's
        /// failure status for each input path.
        /// </summary>
        private Dictionary<string, ConversionStatus> PostProcessPDF(
            Dictionary<string, ConversionStatus> paths,
            bool createPDFAAlways,
            ValidationMode validationMode)
        {
            // The author is the product name followed by its complete version in parentheses.
            string author = string.Format("{0} ({1})", this.app.ProductName, this.app.CompleteVersion);

            Dictionary<string, ConversionStatus> results = new Dictionary<string, ConversionStatus>();
            //  Add Title and Author
            foreach (KeyValuePair<string, ConversionStatus> kvp in paths)
            {
                string path = kvp.Key;

                // Every path starts out as OK, whatever status it arrived with. Only the PDF/A
                // branch below can change it.
                results.Add(path, ConversionStatus.OK);
                // A new SolidProcess is created per file and the field is cleared right after. So
                // solidProcess refers to an object only while that step is running.
                this.solidProcess = new SolidProcess(this);
                this.solidProcess.ApplyOptions(path, Options.OptionsStorage.Current, author);
                this.solidProcess = null;
            }

            // The password stays empty unless an encryption algorithm is configured. When both
            // passwords are set, the permissions password is used because it is assigned last. It
            // opens each file for OCR and watermarking and is passed to the viewer reload.
            string password = string.Empty;
            if (Options.OptionsStorage.Current.SecurityEncryptionAlgorithm != EncryptionAlgorithm.None)
            {
                if (!string.IsNullOrEmpty(Options.OptionsStorage.Current.DocumentPassword))
                {
                    password = App.Security.GetUnsecuredString(Options.OptionsStorage.Current.DocumentPassword);
                }

                if (!string.IsNullOrEmpty(Options.OptionsStorage.Current.PermissionsPassword))
                {
                    password = App.Security.GetUnsecuredString(Options.OptionsStorage.Current.PermissionsPassword);
                }
            }

            if (createPDFAAlways)
            {
                // In the PDF/A branch, one converter is configured once and reused for every path,
                // with its source list cleared before each file.
                using (PdfToPdfAConverter converter = new PdfToPdfAConverter())
                {
                    converter.Progress += this.pdfToPdfAConverter_Progress;
                    converter.Warning += this.pdfToPdfAConverter_Warning;
                    converter.ShowWarnings = false;
                    converter.ValidationMode = validationMode;
                    converter.ValidateOnly = false;
                    converter.OverwriteMode = OverwriteMode.Overwrite;
                    converter.OcrAutoRotate = true;
                    converter.OcrEngine = Options.OptionsStorage.Current.RecoveryEngine;
                    // Default compression follows the Optimize option: Jbig2 when set, Jpeg
                    // otherwise. The switch below replaces it for the three scan types it lists;
                    // any other scanOptimization value, such as VectorOrText, keeps the default.
                    converter.OcrImageCompression = Options.OptionsStorage.Current.Optimize ? ImageCompression.Jbig2 : ImageCompression.Jpeg;
                    switch (this.scanOptimization)
                    {
                        case ImageType.PdfBwScan:
                            converter.OcrImageCompression = ImageCompression.Jbig2;
                            break;
                        case ImageType.NonPdfBwScan:
                            converter.OcrImageCompression = ImageCompression.Fax4;
                            break;
                        case ImageType.ColorScan:
                            converter.OcrImageCompression = ImageCompression.Jpeg2000;
                            break;
                    }
                    Logging.Instance.WriteLine("PostProcessPDF PdfToPdfAConverter using " + converter.OcrImageCompression.ToString() + " for compression.");

                    converter.TextWatermark = this.GetTrialTextWatermark();

                    // With a searchable layer the OCR language comes from the options. In the
                    // other mode no language is set on the converter.
                    if (Options.OptionsStorage.Current.PdfAAddSearchableLayer)
                    {
                        converter.OcrType = OcrType.ImageOverText;
                        converter.OcrLanguage = Options.OptionsStorage.Current.OcrLanguageID;
                    }
                    else
                    {
                        converter.OcrType = OcrType.TextOverImage;
                    }

                    foreach (KeyValuePair<string, ConversionStatus> kvp in paths)
                    {
                        string path = kvp.Key;

                        converter.ClearSourceFiles();
                        converter.AddSourceFile(path);

                        this.solidProcess = new SolidProcess(converter, this);
                        // Each file is converted onto its own path, and OverwriteMode.Overwrite
                        // above lets the result replace the source.
                        this.solidProcess.ConvertTo(path, true);
                        this.solidProcess = null;

                        // Exactly one result is expected per run, and a different count is
                        // recorded as NativeError. With one result, OK and DocumentHasProblems
                        // both leave the entry at OK, and any other status is copied into results.
                        bool outcome = converter.Results.Count == 1;
                        if (outcome)
                        {
                            // We are still OK, also if there are problems with the document
                            outcome &= converter.Results[0].Status == ConversionStatus.OK ||
                                       converter.Results[0].Status == ConversionStatus.DocumentHasProblems;
                            if (!outcome)
                            {
                                results[path] = converter.Results[0].Status;
                            }
                        }
                        else
                        {
                            results[path] = ConversionStatus.NativeError;
                        }
                    }
                }
            }
            else
            {
                //  Only scanned documents get the OCR pass.
                OcrTransformer transformer = new OcrTransformer();
                // In the OCR branch, one transformer and one SolidProcess serve every path. The
                // compression rules match those of the PDF/A branch.
                transformer.OcrAutoRotate = true;
                transformer.OcrEngine = Options.OptionsStorage.Current.RecoveryEngine;
                transformer.OcrType = Options.OptionsStorage.Current.PdfAAddSearchableLayer ? SolidFramework.Converters.Plumbing.OcrType.ImageOverText : SolidFramework.Converters.Plumbing.OcrType.TextOverImage;
                transformer.OcrLanguage = Options.OptionsStorage.Current.OcrLanguageID;
                transformer.OcrImageCompression = Options.OptionsStorage.Current.Optimize ? ImageCompression.Jbig2 : ImageCompression.Jpeg;

                this.solidProcess = new SolidProcess(transformer, this);

                // Overrides compression for the three scan types listed; other values keep the
                // Jbig2 or Jpeg choice made from Optimize.
                switch (this.scanOptimization)
                {
                    case ImageType.PdfBwScan:
                        transformer.OcrImageCompression = ImageCompression.Jbig2;
                        break;
                    case ImageType.NonPdfBwScan:
                        transformer.OcrImageCompression = ImageCompression.Fax4;
                        break;
                    case ImageType.ColorScan:
                        transformer.OcrImageCompression = ImageCompression.Jpeg2000;
                        break;
                }
                Logging.Instance.WriteLine("PostProcessPDF OCRTransformer using " + transformer.OcrImageCompression.ToString() + " for compression.");

                foreach (KeyValuePair<string, ConversionStatus> kvp in paths)
                {
                    string path = kvp.Key;
                    using (PdfDocument pdfDocument = new PdfDocument(path))
                    {
                        pdfDocument.Open(password);

                        // A file is OCRed only if at least one page reports IsScanned. The search
                        // stops at the first such page, and files with none are left untouched.
                        bool isScanned = false;
                        foreach (PdfPage page in pdfDocument.GetPages())
                        {
                            if (page.IsScanned)
                            {
                                isScanned = true;
                                break;
                            }
                        }

                        if (!isScanned)
                            continue;

                        // A failed transformation throws InvalidOperationException, which leaves
                        // this method and skips the remaining files, the watermark pass and the
                        // viewer reload.
                        this.solidProcess.Transform(pdfDocument);
                        {
                            ITransformationResult result = this.solidProcess.TransformationResult;
                            if (result.Status == NativeError.OK)
                            {
                                // On success the OCR output replaces the source file and is saved
                                // in optimized form.
                                pdfDocument.SaveOptimizedAs(path, OverwriteMode.Overwrite);
                            }
                            else
                            {
                                throw new InvalidOperationException();
                            }
                        }
                    }
                }

                {
                    // The watermark pass runs only when GetTrialTextWatermark returns a non-null
                    // watermark, and then covers every path, scanned or not. A failed transform
                    // throws, as in the OCR pass.
                    TextWatermarkTransformer watermarkTransformer = new TextWatermarkTransformer();
                    watermarkTransformer.TextWatermark = this.GetTrialTextWatermark();
                    if (watermarkTransformer.TextWatermark != null)
                    {
                        this.solidProcess = new SolidProcess(watermarkTransformer, this);
                        foreach (KeyValuePair<string, ConversionStatus> kvp in paths)
                        {
                            string path = kvp.Key;
                            using (PdfDocument pdfDocument = new PdfDocument(path))
                            {
                                pdfDocument.Open(password);

                                this.solidProcess.Transform(pdfDocument);
                                {
                                    ITransformationResult result = this.solidProcess.TransformationResult;
                                    if (result.Status == NativeError.OK)
                                    {
                                        // Optimization not needed as is only changing text, no images
                                        pdfDocument.SaveAs(path, OverwriteMode.Overwrite);
                                    }
                                    else
                                    {
                                        throw new InvalidOperationException();
                                    }
                                }
                            }
                        }
                    }
                    // solidProcess is cleared here in both cases, including when no watermark was
                    // needed and the field still referred to the OCR process.
                    this.solidProcess = null;
                }
                transformer = null;
            }

            // Paths are compared with the viewer's file without regard to case. On the first match
            // the viewer is reloaded so it shows the rewritten file, and the loop stops.
            if (this.pdfViewer1.OriginalPath != null)
            {
                foreach (KeyValuePair<string, ConversionStatus> kvp in paths)
                {
                    string path = kvp.Key;
                    if (path.ToLower() == this.pdfViewer1.OriginalPath.ToLower())
                    {
                        // The untitled flag is saved and put back around Reload, so a document
                        // that had no name keeps that state.
                        bool wasUntitled = this.pdfViewer1.Model.IsUntitled;
                        this.pdfViewer1.Reload(password);
                        this.pdfViewer1.Model.IsUntitled = wasUntitled;
                        break;
                    }
                }
            }

            return results;
        }

        #endregion

        #region Create and Open PDF

        /// <summary>
        /// Converts each source file to a PDF in one output folder, then post-processes every file
        /// it wrote. Returns a map from each written PDF path to its status, and an empty input
        /// gives an empty map. A user cancel, a file that yields no pages or a failed delete stops
        /// the batch; an exception shows a message and moves on to the next file.
        /// </summary>
        private Dictionary<string, ConversionStatus> CreatePDF(IList<string> paths)
        {
            // Reset before any file is processed, because PostProcessPDF reads this field to
            // choose OCR compression.
            this.scanOptimization = ImageType.VectorOrText;

            Dictionary<string, ConversionStatus> results = new Dictionary<string, ConversionStatus>();
            List<string> dups = new List<string>();

            if (paths.Count == 0)
            {
                return results;
            }

            //  Output directory options
            string directory = Path.GetDirectoryName(paths[0]);
            // The output folder is worked out once, from the first file's directory and the stored
            // target folder settings. Every created PDF therefore goes to the same folder.
            string outputDirectory = Options.OptionsStorage.GetOutputDirectory(
                Options.OptionsStorage.Current.CreateTargetFolderList,
                Options.OptionsStorage.Current.CreateCurrentSelectedFolder,
                directory,
                false);

            this.GetDroppableTypes();

            // choice and dontAskAgain live outside the loop. Once the user ticks the "for all
            // files" box, that answer is reused for every later clash without showing the dialog
            // again.
            DialogResult choice = DialogResult.OK;
            bool dontAskAgain = false;
            foreach (string path in paths)
            {
                PagesModel model = null;
                try
                {
                    //  Merge the source document into a PagesModel and then save it
                    bool openFailed = false;

                    // The source is inserted into a new PagesModel at position 0, and the PDF/A
                    // option is passed to the insertion. A model with no pages afterwards marks
                    // the file as failed, which also ends the batch below.
                    model = new PagesModel();
                    {
                        model.OwnerForm = this;
                        model.PopupTitle = this.pdfViewer1.PopupTitle;

                        model.CreatorOptionsRequest += new EventHandler<CreatorOptionsRequestArgs>(this.general_CreatorOptionsRequest);

                        StringsArray strings = new StringsArray();
                        strings.Add(path);
                        model.InsertRange(0, strings, Options.OptionsStorage.Current.PdfACreateAlways);

                        if (model.PagesCount == 0)
                        {
                            openFailed = true;
                        }
                    }

                    bool useIt = true;
                    // The output name is the source's file name with a .pdf extension, placed in
                    // the output folder. For example, "C:\In\Plan.docx" with output folder
                    // "D:\Out" gives "D:\Out\Plan.pdf".
                    string pdfPath = Path.GetFileName(Path.ChangeExtension(path, ".pdf"));
                    pdfPath = Path.Combine(outputDirectory, pdfPath);
                    // A clash is handled only when the target exists and insertion worked. With
                    // CreateOverwrite on, the existing file is deleted without asking.
                    if (File.Exists(pdfPath) && (openFailed == false))
                    {
                        if (Options.OptionsStorage.Current.CreateOverwrite == false)
                        {
                            useIt = false;
                            if (!dontAskAgain)
                            {
                                SolidMessageBox overwriteDialog = new SolidMessageBox(this);
                                overwriteDialog.Content = Utilities.ProcessResourceTags(
                                    Properties.Resources.AlreadyExists_Question,
                                    pdfPath);
                                overwriteDialog.Text = this.pdfViewer1.PopupTitle;
                                overwriteDialog.Buttons = MessageBoxButtons.YesNoCancel;
                                overwriteDialog.MessageIcon = MessageBoxIcon.Information;
                                // The "for all files" checkbox appears only when more than one
                                // file is being created.
                                if (paths.Count > 1)
                                {
                                    overwriteDialog.CheckBoxText = Properties.Resources.DoForAllFiles;
                                }
                                choice = overwriteDialog.Execute();
                                dontAskAgain = overwriteDialog.CheckBoxChecked;
                            }

                            // Cancel stops the whole batch and Yes overwrites. No lets the user
                            // pick another name, and cancelling that save dialog also stops the
                            // batch.
                            switch (choice)
                            {
                                case DialogResult.Cancel:
                                    openFailed = true;
                                    break;

                                case DialogResult.Yes:
                                    useIt = true;
                                    break;

                                case DialogResult.No:
                                    {
                                        // Name already exists -> ask for a new name
                                        SolidSaveFileDialog saveDialog = new SolidSaveFileDialog(this);
                                        saveDialog.Filter = Properties.Resources.ImportFileFilter;
                                        saveDialog.InitialDirectory = Path.GetDirectoryName(pdfPath);
                                        saveDialog.FileName = Path.GetFileName(pdfPath);

                                        switch (saveDialog.ShowDialog())
                                        {
                                            case DialogResult.Cancel:
                                                openFailed = true;
                                                break;

                                            case DialogResult.OK:
                                                pdfPath = saveDialog.FileName;
                                                useIt = true;
                                                break;
                                        }
                                    }
                                    break;
                            }
                        }

                        if (useIt)
                        {
                            // Whatever path was settled on is passed to FileDelete before saving.
                            // A false return is treated as a failure and ends the batch.
                            if (!this.FileDelete(pdfPath))
                            {
                                openFailed = true;
                            }
                        }
                    }

                    // Page indices 0 to PagesCount-1 are added to the model's selection, which is
                    // assigned back before Save. A three-page model, for example, selects 0, 1 and
                    // 2.
                    if (useIt && !openFailed)
                    {
                        //  Select all pages and save
                        PagesArray sel = model.Selection;
                        for (int n = 0; n < model.PagesCount; n++)
                        {
                            sel.Add(n);
                        }
                        model.Selection = sel;

                        model.Save(pdfPath, true);

                        //  WE MUST NOT BE CASE SENSITIVE and we could be collecting multiple files together here
                        if (!dups.Contains(pdfPath.ToLower()))
                        {
                            // Paths are compared in lowercase. When two sources map to the same
                            // PDF, such as Plan.doc and Plan.docx, the file is written twice but
                            // listed only once in results.
                            results.Add(pdfPath, ConversionStatus.OK);
                            dups.Add(pdfPath.ToLower());
                        }
                    }

                    // The model is closed and disposed for every file that got this far, before
                    // the batch may stop below.
                    model.Close();
                    model.Dispose();
                    model = null;

                    if (openFailed)
                    {
                        break;
                    }
                }
                catch (Exception)
                {
                    // An exception from any step, including insertion or saving, disposes the
                    // model and reports the file as unsupported. The loop then continues with the
                    // next path.
                    if (model != null)
                    {
                        model.Close();
                        model.Dispose();
                    }
                    SolidMessageBox dlg = new SolidMessageBox(this);
                    dlg.Content = "Unsupported file type " + path;
                    dlg.Text = this.pdfViewer1.PopupTitle;
                    dlg.Buttons = MessageBoxButtons.OK;
                    dlg.MessageIcon = MessageBoxIcon.Information;
                    dlg.Execute();
                }
            }

            // Post-processing runs once for all written files using the stored PDF/A settings, and
            // its result map replaces the one built here.
            if (results.Count > 0)
            {
                bool createPDFAAlways = Options.OptionsStorage.Current.PdfACreateAlways;
                ValidationMode validationMode = Options.OptionsStorage.Current.PdfAValidationMode;
                results = this.PostProcessPDF(results, createPDFAAlways, validationMode);
            }

            return results;
        }

        /// <summary>
        /// Decides which option panels to show before PDFs are created, and shows them when
        /// CreatePromptforOptions is set; otherwise it returns OK straight away. A result other
        /// than OK means the user backed out.
        /// </summary>
        private DialogResult PromptForPDFOptions(IList<string> paths)
        {
            // Both flags start true, and each file can only clear them. For example, [a.docx,
            // b.txt] leaves allWord true, while [a.docx, b.pptx] clears both so only the base
            // panels are offered. An empty list keeps both true, and the Word panel becomes the
            // default because it is checked last.
            bool allPowerPoint = true;
            bool allWord = true;
            foreach (string inPath in paths)
            {
                string extension = Path.GetExtension(inPath).ToUpperInvariant();
                switch (extension)
                {
                    case ".DOCX":
                    case ".DOC":
                    case ".RTF":
                    case ".TXT":
                        allPowerPoint = false;
                        break;
                    case ".PPTX":
                    case ".PPT":
                        allWord = false;
                        break;
                    default:
                        allPowerPoint = false;
                        allWord = false;
                        break;
                }
            }


            // The conformance, create, security and properties panels are always shown. The create
            // panel is selected unless every file is of one Office kind.
            Options.OptionPanels defaultOptionsPanel = Options.OptionPanels.CreatePanel;
            Options.OptionPanels visiblePanelsMask =
                Options.OptionPanels.ConformancePanel |
                Options.OptionPanels.CreatePanel |
                Options.OptionPanels.SecurityPanel |
                Options.OptionPanels.PropertiesPanel;
            if (allPowerPoint)
            {
                defaultOptionsPanel = Options.OptionPanels.PpPanel;
                visiblePanelsMask |= Options.OptionPanels.PpPanel;
            }
            if (allWord)
            {
                defaultOptionsPanel = Options.OptionPanels.WordPanel;
                visiblePanelsMask |= Options.OptionPanels.WordPanel;
            }

            if (Options.OptionsStorage.Current.CreatePromptforOptions)
            {
                return this.ShowOptions(defaultOptionsPanel, visiblePanelsMask);
            }
            else
            {
                return DialogResult.OK;
            }
        }

        /// <summary>
        /// Interactive create: the user picks files, confirms options and any unsaved viewer
        /// changes, and then the PDFs are created and opened. Every early exit re-enables commands.
        /// </summary>
        private void CreatePDFUI()
        {
            this.DisableCommands();

            SolidOpenFileDialog openFileDialog = new SolidOpenFileDialog(this);
            openFileDialog.Multiselect = true;
            openFileDialog.Filter = SolidEnvironment.GetSupportedFileFilters(true, ".pdf");

            {
                // Selects the last filter entry. A filter of N pairs has 2N-1 pipes, so index ends
                // at 2N and the 1-based FilterIndex becomes N. For example, "A|*.a|B|*.b" has 3
                // pipes, giving index 4 and FilterIndex 2.
                int index = 1;
                foreach (char c in openFileDialog.Filter)
                {
                    if (c == '|')
                    {
                        index++;
                    }
                }
                openFileDialog.FilterIndex = index / 2;
            }

            DialogResult dr = openFileDialog.ShowDialog();
            if (dr != DialogResult.OK)
            {
                this.EnableCommands();
                return;
            }

            if (openFileDialog.FileNames.Length == 0)
            {
                this.EnableCommands();
                return;
            }

            if (this.PromptForPDFOptions(openFileDialog.FileNames) != DialogResult.OK)
            {
                this.EnableCommands();
                return;
            }

            // Asked before creation begins, so a Cancel here leaves no new PDFs on disk.
            if (this.pdfViewer1.OfferSaveIfModified() == DialogResult.Cancel)
            {
                this.EnableCommands();
                return;
            }

            Dictionary<string, ConversionStatus> results = this.CreatePDF(openFileDialog.FileNames);
            List<string> createdPaths = new List<string>();
            foreach (KeyValuePair<string, ConversionStatus> kvp in results)
            {
                // Only OK entries are opened, and the viewer call's result is not checked here.
                if (kvp.Value == ConversionStatus.OK)
                {
                    createdPaths.Add(kvp.Key);
                }
            }
            this.OpenPDFFilesInViewer(createdPaths);
            this.EnableCommands();
        }

        /// <summary>
        /// BeginInvoke posts DoOpenFilesMultiple to the form's message queue, so it runs after this
        /// click handler has returned.
        /// </summary>
        private void pdfViewer1_OpenClicked(object sender, EventArgs e)
        {
            this.BeginInvoke(new MethodNoArguments(this.DoOpenFilesMultiple));
        }

        /// <summary>
        /// Shows an open dialog for one or several files, depending on multiple, and opens the
        /// chosen files in the viewer. Returns the dialog's result when the user did not confirm,
        /// otherwise the viewer's result.
        /// </summary>
        private DialogResult OpenPDFFiles(bool multiple)
        {
            this.DisableCommands();

            SolidOpenFileDialog openFileDialog = new SolidOpenFileDialog(this);

            openFileDialog.Filter = Properties.Resources.ImportFileFilter;
            openFileDialog.Multiselect = multiple;

            DialogResult dr = openFileDialog.ShowDialog();
            if (dr != DialogResult.OK)
            {
                this.EnableCommands();
                return dr;
            }
            this.scanOptimization = ImageType.VectorOrText;

            List<string> paths = new List<string>();
            paths.AddRange(openFileDialog.FileNames);
            dr = this.OpenPDFFilesInViewer(paths);
            this.EnableCommands();
            return dr;
        }

        /// <summary>
        /// Opens the given PDFs in the viewer and updates the MRU list. An empty list does nothing
        /// and returns OK. Cancel is returned only when the user declines to discard unsaved
        /// changes; every other path ends with OK.
        /// </summary>
        private DialogResult OpenPDFFilesInViewer(List<string> paths, bool minimize = false)
        {
            if (paths.Count > 0)
            {
                if (this.pdfViewer1.OfferSaveIfModified() == DialogResult.Cancel)
                {
                    return DialogResult.Cancel;
                }

                this.PushUIUpdate();
                this.DisableCommands();
                this.scanOptimization = ImageType.VectorOrText;

                using (new App.WaitCursor())
                {
                    // The viewer loads all paths in one call under a wait cursor. Afterwards, a
                    // null model or a model with no pages hides the viewer.
                    this.pdfViewer1.OpenPDFFiles(paths);
                }

                if ((this.pdfViewer1.Model == null) || (this.pdfViewer1.Model.PagesCount == 0))
                {
                    //  Empty Viewer
                    this.pdfViewer1.Hide();
                }
                else if (paths.Count != this.pdfViewer1.FileList.Items.Count)
                {
                    // Bad Items Detected - Error
                    foreach (ListViewItem lvi in this.pdfViewer1.FileList.Items)
                    {
                        // Reached when the viewer lists a different number of files than were
                        // requested. For each listed item whose path matches a requested one,
                        // ignoring case, the second column text is blanked.
                        string path = (lvi.Tag as FileListData).Path;
                        foreach (string p in paths)
                        {
                            if (path.ToUpperInvariant() == p.ToUpperInvariant())
                            {
                                if (lvi.SubItems[1].Text != string.Empty)
                                {
                                    lvi.SubItems[1].Text = string.Empty;
                                }
                                break;
                            }
                        }
                    }
                }

                // Commands and UI updates are restored before the MRU step, whatever the outcome
                // of the open.
                this.EnableCommands();
                this.PopUIUpdate(true);

                this.OfferToMRU(paths);

                // When the viewer ends up with a single file flagged BadItem, the list is cleared.
                if (this.pdfViewer1.FileList.Items.Count == 1)
                {
                    FileListData fld = this.pdfViewer1.FileList.Items[0].Tag as FileListData;
                    if (fld.BadItem)
                    {
                        this.pdfViewer1.FileList.Items.Clear();
                    }
                }
            }
            return DialogResult.OK;
        }

        #endregion
    }
}
