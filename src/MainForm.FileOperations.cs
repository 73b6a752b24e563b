/*
 * Implements the main form's file commands: combining several files into one new untitled PDF on a
 * worker thread, inserting PDFs or images into the open document, opening from dialogs and
 * recent-file buttons, saving with optional PDF/A conversion or revalidation, closing, and
 * clipboard edits. Most commands wrap their work in DisableCommands/EnableCommands and
 * PushUIUpdate/PopUIUpdate, so every early return has to undo whichever of these already ran. The
 * combine flow hands its file list and progress form to the static DoCombine through the
 * combinePaths, combineProgress and combineResults fields. Saving runs SaveFile into SaveFileAs
 * for untitled documents, then into RevalidatePDFA or PostSaveProcessing, and RevalidatePDFA falls
 * back to RemovePDFA when conversion fails. After a file is rewritten on disk, the code reopens it
 * so the viewer shows what was actually written.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Windows.Forms;
using BelsaTra.App;
using BelsaTra.App.Options;
using SolidFramework;
using SolidFramework.Converters;
using SolidFramework.Converters.Plumbing;
using SolidFramework.Forms;
using SolidFramework.Imaging;
using SolidFramework.Model.Pdf.Pages;
using SolidFramework.Model.Pdf.Pages.Plumbing;
using SolidFramework.Pdf;
using SolidFramework.Plumbing;
using Syncfusion.Windows.Forms.Tools;
using Strings = BelsaTra.Program.global;
using Syncfusion.Windows.Forms.Tools.Enums;
using Syncfusion.Windows.Forms.Tools.XPMenus;
using System.IO;

namespace BelsaTra.Program
{
    partial class MainForm
    {
        /// <summary>
        /// Runs the whole combine sequence: choose files, confirm PDF options, close whatever is
        /// open, insert the files on a worker thread, then post-process the saved result.
        /// DisableCommands runs first, so each early exit below re-enables commands itself.
        /// </summary>
        private void CombinePDFUI()
        {
            this.scanOptimization = ImageType.Color;
            this.DisableCommands();

            CombineDialog combineDialog = new CombineDialog();
            combineDialog.Filter = SolidEnvironment.GetSupportedFileFilters(true);
            // The options button on the combine dialog goes through OptionsButton_Click, which
            // defers opening the options window with BeginInvoke.
            combineDialog.OptionsButton.Click += new EventHandler(OptionsButton_Click);

            DialogResult result = combineDialog.ShowDialog(this);
            if (result != DialogResult.OK)
            {
                this.EnableCommands();
                return;
            }

            IList<string> files = combineDialog.FileNames;
            // Confirming the dialog with no files selected is treated the same as cancelling it.
            if (files.Count == 0)
            {
                this.EnableCommands();
                return;
            }

            result = this.PromptForPDFOptions(files);
            if (result != DialogResult.OK)
            {
                this.EnableCommands();
                return;
            }

            // DoCombine appends to whatever model the viewer holds, so all open files are closed
            // first; cancelling the save prompt here aborts the combine.
            result = this.CloseAllFiles();
            if (result == DialogResult.Cancel)
            {
                this.EnableCommands();
                return;
            }

            this.combineProgress = new ProgressForm();
            this.combineProgress.DockControl = this.dockControl;
            // One step per inserted file plus the save. For example, with 3 files the maximum is
            // 5: DoCombine sets the position to 1, 2 and 3 after the inserts, sets it to 4 after
            // saving, then calls Finished.
            this.combineProgress.SetMaximum(files.Count + 2);
            this.combineProgress.SetPosition(0);

            // DoCombine is static and receives only the form, so it reads the file list and the
            // progress form from these fields.
            this.combinePaths = files;
            this.combineResults = null;

            // DoCombine is static, so the form itself is passed as the thread argument.
            Thread t = new Thread(new ParameterizedThreadStart(DoCombine));
            t.Name = "CombinePDFUI DoCombine";
            t.Start(this);

            // The viewer stays silent for the whole combine; both the cancel exit and the normal
            // exit below turn it back on.
            this.pdfViewer1.Silent = true;
            this.PushUIUpdate();
            // ShowDialog is modal and returns only when the progress form closes, whether through
            // Finished or through the user cancelling.
            this.combineProgress.ShowDialog(this);

            // The progress form can close while the worker is still inside an insert, because
            // DoCombine checks Cancelled only between steps. The message loop keeps running while
            // the thread finishes.
            while (t.IsAlive)
            {
                System.Windows.Forms.Application.DoEvents();
                Thread.Sleep(10);
            }

            if (this.combineProgress.Cancelled)
            {
                // Passing true skips the save prompt, so the partly combined document is
                // discarded.
                this.CloseFile(true);
                this.pdfViewer1.Silent = false;
                this.EnableCommands();
                this.PopUIUpdate(true);
                return;
            }

            // Keeps the combined document untitled, so the next SaveFile goes through SaveFileAs
            // and asks for a name.
            this.pdfViewer1.Model.IsUntitled = true;

            bool createPDFAAlways = OptionsStorage.Current.PdfACreateAlways;
            ValidationMode validationMode = OptionsStorage.Current.PdfAValidationMode;

            // The combined file was already saved to OriginalPath by DoCombine; post-processing
            // applies the configured PDF/A settings to that file.
            this.combineResults = this.PostProcessPDF(this.pdfViewer1.OriginalPath, ConversionStatus.OK, createPDFAAlways, validationMode);

            this.pdfViewer1.Silent = false;
            this.pdfViewer1.Show();
            this.EnableCommands();
            this.PopUIUpdate(true);

            if (combineResults != null)
            {
                if (combineResults.Count == 1) // See PostProcessPDF
                {
                    if (combineResults.ContainsValue(ConversionStatus.OK))
                    {
                    }
                }
            }
        }

        /// <summary>
        /// Runs on the worker thread. Each path is inserted at the current page count, so the files
        /// follow the order of combinePaths. Position 0 is used while no model exists yet.
        /// </summary>
        private static void DoCombine(object arguments)
        {
            MainForm form = arguments as MainForm;

            int count = 0;

            foreach (string path in form.combinePaths)
            {
                int position = 0;

                if (form.pdfViewer1.Model != null)
                {
                    position = form.pdfViewer1.Model.PagesCount;
                }

                bool asPDFA = OptionsStorage.Current.PdfACreateAlways;
                form.pdfViewer1.InsertFile(position, path, asPDFA, false);

                count++;
                form.combineProgress.SetPosition(count);

                // Cancellation is checked only after an insert finishes, so a running insert
                // always completes first.
                if (form.combineProgress.Cancelled)
                {
                    return;
                }
            }

            // The model is marked titled only for this save to OriginalPath, then marked untitled
            // again so the user still picks a name later.
            form.pdfViewer1.Model.IsUntitled = false;
            form.pdfViewer1.Save(form.pdfViewer1.OriginalPath);
            form.pdfViewer1.Model.IsUntitled = true;

            count++;
            form.combineProgress.SetPosition(count);

            if (form.combineProgress.Cancelled)
            {
                return;
            }

            // Signals the progress form that every step is done; on cancel this is skipped and the
            // form closes by itself.
            form.combineProgress.Finished();
        }

        /// <summary>
        /// BeginInvoke runs DoOptionsButton after this click handler returns, instead of opening
        /// the options window inside the combine dialog's event.
        /// </summary>
        private void OptionsButton_Click(object sender, EventArgs e)
        {
            this.BeginInvoke(new MethodNoArguments(this.DoOptionsButton));
        }

        private void DoOptionsButton()
        {
            this.ShowOptions(OptionPanels.Capture, OptionPanels.All);
        }

        /// <summary>
        /// Inserts each chosen file at the insert position and moves the position past the pages
        /// each file added, so the files keep their dialog order. Nothing is disabled until the
        /// dialog is confirmed.
        /// </summary>
        private void InsertPDF()
        {
            SolidOpenFileDialog openFileDialog = new SolidOpenFileDialog(this);
            openFileDialog.Multiselect = true;
            openFileDialog.Filter = Properties.Resources.ImportFileFilter;
            DialogResult result = openFileDialog.ShowDialog();
            if (result != DialogResult.OK)
            {
                return;
            }

            this.DisableCommands();
            this.scanOptimization = ImageType.Color;

            bool reselect;
            int position;
            int count;

            // reselect reports whether a thumbnail was selected; count is the page count that
            // GetNextInsertPosition measures growth against.
            position = this.GetInsertPosition(out reselect, out count);

            foreach (string path in openFileDialog.FileNames)
            {
                this.pdfViewer1.InsertFile(position, path, OptionsStorage.Current.PdfACreateAlways, false);

                position = this.GetNextInsertPosition(position, ref count);
            }

            // A negative position means the viewer had no model after the inserts, so there is no
            // page to select.
            if (position >= 0)
            {
                this.FinishInsertion(position, reselect);
            }

            this.EnableCommands();
        }

        /// <summary>
        /// Follows the same flow as InsertPDF; only the dialog filter differs, and images go
        /// through the same InsertFile call.
        /// </summary>
        private void InsertImage()
        {
            SolidOpenFileDialog openFileDialog = new SolidOpenFileDialog(this);
            openFileDialog.Multiselect = true;
            openFileDialog.Filter = Strings.ImportImageFilter;
            DialogResult result = openFileDialog.ShowDialog();
            if (result != DialogResult.OK)
            {
                return;
            }

            this.DisableCommands();
            this.scanOptimization = ImageType.Color;

            bool reselect;
            int position;
            int count;

            position = this.GetInsertPosition(out reselect, out count);

            foreach (string path in openFileDialog.FileNames)
            {
                this.pdfViewer1.InsertFile(position, path, OptionsStorage.Current.PdfACreateAlways, false);

                position = this.GetNextInsertPosition(position, ref count);
            }

            if (position >= 0)
            {
                this.FinishInsertion(position, reselect);
            }

            this.EnableCommands();
        }

        /// <summary>
        /// position points just past the last inserted page, so position - 1 is the last inserted
        /// page. With reselect set, the thumbnail at position is the page the user had selected,
        /// now pushed down. Example: page 2 selected, 3 pages inserted: position is 5, the current
        /// page becomes 4 and thumbnail 5 is reselected.
        /// </summary>
        private void FinishInsertion(int position, bool reselect)
        {
            this.pdfViewer1.CurrentPage = position - 1;
            if (reselect)
            {
                this.pdfViewer1.Thumbnails.Items[position].Selected = true;
            }
        }

        /// <summary>
        /// With no model, insertion starts at 0 with a count of 0. With a model and no selection,
        /// it appends after the last page. With a selection, it inserts before the first selected
        /// thumbnail and asks for it to be reselected afterwards.
        /// </summary>
        private int GetInsertPosition(out bool reselect, out int count)
        {
            reselect = false;
            count = 0;

            int position = 0;

            if (this.pdfViewer1.Model != null)
            {
                position = this.pdfViewer1.Model.PagesCount;
                count = this.pdfViewer1.Model.PagesCount;

                if (this.pdfViewer1.Thumbnails.SelectedItems.Count > 0)
                {
                    ListViewItem item = this.pdfViewer1.Thumbnails.SelectedItems[0];

                    position = item.Index;
                    reselect = true;
                }
            }
            return position;
        }

        /// <summary>
        /// Moves the insert point past whatever the last InsertFile added, by measuring page-count
        /// growth. Example: count 10 and position 3, then a 4-page file raises PagesCount to 14, so
        /// added is 4, count becomes 14 and 7 is returned. If nothing was added, the position stays
        /// the same.
        /// </summary>
        private int GetNextInsertPosition(int position, ref int count)
        {
            if (this.pdfViewer1.Model == null)
            {
                // -1 tells the callers that there is no model and that FinishInsertion must be
                // skipped.
                return -1;
            }

            int added = this.pdfViewer1.Model.PagesCount - count;
            count = this.pdfViewer1.Model.PagesCount;
            
            return position + added;
        }

        private DialogResult OpenPdfFileForWord()
        {
            // In thumbnails-only mode, opening goes through OpenFilesFromDialog, and any result
            // other than OK is reported as Cancel.
            if (this.ThumbnailsOnly == true)
            {
                var result = OpenFilesFromDialog(Properties.Resources.ImportFileFilter);
                if (result != DialogResult.OK)
                    return DialogResult.Cancel;
                return DialogResult.OK;
            }
            else
            {
                SolidOpenFileDialog openFileDialog = new SolidOpenFileDialog(this);
                openFileDialog.Filter = Properties.Resources.ImportFileFilter;
                // Only one file can be chosen here, so FileNames has a single entry and FileName
                // matches it.
                openFileDialog.Multiselect = false;
                DialogResult result = openFileDialog.ShowDialog();
                if (result != DialogResult.OK)
                {
                    return DialogResult.Cancel;
                }

                this.PushUIUpdate();
                using (new WaitCursor())
                {
                    this.pdfViewer1.OpenPDFFiles(openFileDialog.FileNames);
                }

                this.PopUIUpdate(true);
                OfferToMRU(openFileDialog.FileName, false);
                return DialogResult.OK;
            }
        }

        /// <summary>
        /// Handles a recent-file button on the start page, whose Tag holds the path. The save
        /// prompt comes first so cancelling leaves everything untouched. Unlike DoMRUItem, this
        /// path is not offered to the MRU list again.
        /// </summary>
        private void startupControl_MRUClicked(object sender, EventArgs e)
        {
            DialogResult result = this.pdfViewer1.OfferSaveIfModified();
            if (result == DialogResult.Cancel)
            {
                return;
            }

            this.PushUIUpdate();
            this.DisableCommands();
            this.scanOptimization = ImageType.Color;

            Button mruButton = sender as Button;

            using (new WaitCursor())
            {
                this.pdfViewer1.OpenPDFFile(mruButton.Tag as string, null);
            }

            // If the only entry in the file list is marked BadItem after opening, the list is
            // cleared so the failed open leaves no entry behind.
            if (this.pdfViewer1.FileList.Items.Count == 1)
            {
                FileListData data = this.pdfViewer1.FileList.Items[0].Tag as FileListData;
                if (data.BadItem == true)
                {
                    this.pdfViewer1.FileList.Items.Clear();
                }
            }

            this.EnableCommands();
            this.PopUIUpdate(true);
        }

        private void MRUItem_Click(object sender, EventArgs e)
        {
            // Deferred with BeginInvoke so the file opens after the menu click has finished; the
            // sender is passed on as the only argument.
            this.BeginInvoke(new MethodSender(this.DoMRUItem), new object[] { sender });
        }

        /// <summary>
        /// Follows the same steps as startupControl_MRUClicked but for a tool-strip button, and it
        /// also offers the path to the MRU list again after opening.
        /// </summary>
        private void DoMRUItem(object sender)
        {
            DialogResult result = this.pdfViewer1.OfferSaveIfModified();
            if (result == DialogResult.Cancel)
            {
                return;
            }

            this.PushUIUpdate();
            this.DisableCommands();
            this.scanOptimization = ImageType.Color;

            ToolStripButton mruButton = sender as ToolStripButton;

            using (new WaitCursor())
            {
                this.pdfViewer1.OpenPDFFile(mruButton.Tag as string, null);
            }

            OfferToMRU(mruButton.Tag as string, false);

            if (this.pdfViewer1.FileList.Items.Count == 1)
            {
                FileListData data = this.pdfViewer1.FileList.Items[0].Tag as FileListData;
                if (data.BadItem == true)
                {
                    this.pdfViewer1.FileList.Items.Clear();
                }
            }

            this.EnableCommands();
            this.PopUIUpdate(true);
        }

        private void SaveFile()
        {
            // In thumbnails-only mode the thumbnails save replaces the PDF save, and the UI is
            // refreshed only when the thumbnails view has a model.
            if (this.ThumbnailsOnly == true)
            {
                this.DisableCommands();
                this.DoThumbnailsSave();
                this.EnableCommands();
                if (this.thumbnailsView.Model != null)
                {
                    UpdateUI();
                }
                return;
            }
            #region Pdf File
            // An untitled document has no file to save to, so the user is asked for one instead.
            if (this.pdfViewer1.Model.IsUntitled)
            {
                this.SaveFileAs();
                return;
            }

            this.DisableCommands();
            // Save returning false ends the command; in that case no PDF/A revalidation is
            // attempted.
            if (!this.pdfViewer1.Save(this.pdfViewer1.Model.OriginalPath, false))
            {
                this.EnableCommands();
                UpdateUI();
                return;
            }
            this.EnableCommands();
            UpdateUI();

            // The mode the file already claims is kept unless new scanned pages are visible and
            // PDF/A creation is always on; then the configured mode wins. Example: a file that
            // claims None gains scanned pages while PdfAValidationMode is PDFA2B, so it is
            // revalidated as PDF/A-2b.
            ValidationMode validationMode = this.pdfViewer1.Model.ClaimedValidationMode;

            bool hasVisibleNewScannedPages = this.pdfViewer1.Model.HasVisibleNewScannedPages();
            if (hasVisibleNewScannedPages)
            {
                if (OptionsStorage.Current.PdfACreateAlways)
                {
                    validationMode = OptionsStorage.Current.PdfAValidationMode;
                }
            }

            if (validationMode != ValidationMode.None)
            {
                this.RevalidatePDFA(validationMode);
            }
            #endregion
        }

        /// <summary>
        /// Runs after SaveFileAs has written the file. Created or scanned documents go through
        /// PostProcessPDF and are reopened; other documents are revalidated only if they claim a
        /// PDF/A mode. The model must still be the one that was saved.
        /// </summary>
        private void PostSaveProcessing(PagesModel pagesModel, bool wasCreatedOrScanned, bool createPDFAAlways, ValidationMode validationMode)
        {
            if (this.pdfViewer1.Model != pagesModel)
            {
                throw new InvalidOperationException();
            }

            if (wasCreatedOrScanned)
            {
                string path = this.pdfViewer1.Model.OriginalPath;

                Dictionary<string, ConversionStatus> results = this.PostProcessPDF(path, ConversionStatus.OK, createPDFAAlways, validationMode);
                // Exactly one OK result means success. A single ValidationFailure only warns and
                // lets the file be reopened; any other result throws.
                if (results.Count != 1 || !results.ContainsValue(ConversionStatus.OK))
                {
                    if (results.Count == 1 && results.ContainsValue(ConversionStatus.ValidationFailure))
                    {
                        string failureString = String.Format(Strings.FailedToSaveAs, Path.GetFileName(path), Utilities.ValidationModeToString(validationMode));
                        SolidMessageBox.Show(this, failureString, this.app.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    }
                    else
                    {
                        throw new InvalidOperationException("Error in save as");
                    }
                }

                // Close and then make sure to open the form once more
                this.PushUIUpdate();
                using (new WaitCursor())
                {
                    this.pdfViewer1.OpenPDFFile(path, null);
                }

                // A reopened file with no pages means the saved output is unusable; PopUIUpdate
                // runs before the throw so the update calls stay paired.
                if (this.pdfViewer1.Model.PagesCount == 0)
                {
                    this.PopUIUpdate(true);
                    throw new InvalidOperationException("Error in save as");
                }

                this.PopUIUpdate(true);
            }
            else
            {
                if (this.pdfViewer1.Model.ClaimedValidationMode != ValidationMode.None)
                {
                    this.RevalidatePDFA(this.pdfViewer1.Model.ClaimedValidationMode);
                }
            }
        }

        /// <summary>
        /// Removes the PDF/A claim by clearing the catalog metadata of the file on disk. The file
        /// is opened directly under a ThreadLock and written only when a Metadata entry exists. The
        /// claimed mode is then reset and the file reopened in the viewer.
        /// </summary>
        private void RemovePDFA()
        {
            string path = this.pdfViewer1.Model.OriginalPath;

            using (new ThreadLock())
            {
                using (PdfDocument document = new PdfDocument(path))
                {
                    document.Open();
                   PdfDictionary dictionary = document.CatalogDictionary;
                    if (dictionary.ContainsKey("Metadata"))
                    {
                        dictionary.ClearMetadata();
                        document.Dirty = true;
                        document.Save(); // Give back our lock for now
                    }
                }
            }

            this.pdfViewer1.Model.ClaimedValidationMode = ValidationMode.None;

            // Close and then make sure to open the form once more
            this.PushUIUpdate();
            using (new WaitCursor())
            {
                this.pdfViewer1.OpenPDFFile(path, null);
            }
            this.PopUIUpdate(true);
        }

        /// <summary>
        /// Converts the open file in place to the given PDF/A mode, with output overwriting the
        /// source path. On success the file is reopened and a warning follows if the converter had
        /// to add a structure tree. On failure a warning is shown and the PDF/A claim is stripped
        /// with RemovePDFA, so the file does not claim a mode it failed.
        /// </summary>
        private void RevalidatePDFA(ValidationMode mode)
        {
            string path = this.pdfViewer1.Model.OriginalPath;

            using (PdfToPdfAConverter converter = new PdfToPdfAConverter())
            {
                converter.Progress += this.pdfToPdfAConverter_Progress;
                converter.Warning += this.pdfToPdfAConverter_Warning;
                // Warnings are not shown by the converter but still reach
                // pdfToPdfAConverter_Warning through the event.
                converter.ShowWarnings = false;
                converter.ValidationMode = mode;
                converter.ValidateOnly = false;
                // This value is always replaced by the branch below, which picks Simple OCR when a
                // searchable layer is configured and TrialWatermark otherwise.
                converter.OcrType = OcrType.TrialWatermark; // If we do OCR, see AddSearchableLayer up ahead
                converter.TextWatermark = GetTrialTextWatermark();
                converter.OverwriteMode = SolidFramework.Plumbing.OverwriteMode.Overwrite;

                // Non-UI default values
                converter.OcrAutoRotate = true;
                converter.OcrEngine = OptionsStorage.Current.RecoveryEngine;
                if (OptionsStorage.Current.PdfAAddSearchableLayer)
                {
                    converter.OcrType = OcrType.Simple;
                    converter.OcrLanguage = OptionsStorage.Current.OcrLanguageID;
                }
                else
                {
                    // If we do OCR recoveries and save as in the background without applying
                    // Automatic Full Text Recovery then there may be an issue with there being
                    // no OCR results available for trial watermark display
                    converter.OcrType = OcrType.TrialWatermark; // Trial watermark
                }

                converter.AddSourceFile(path);

                // solidProcess holds the running conversion and is cleared again after the results
                // are handled.
                this.solidProcess = new SolidProcess(converter, this);
                this.solidProcess.ConvertTo(path, true);

                // Success needs exactly one result whose status is OK or OcrServerFailure.
                // Example: one OcrServerFailure result counts as success, while zero results or
                // two results count as failure.
                bool succeeded = (converter.Results.Count == 1);
                if (succeeded)
                {
                    succeeded &= (converter.Results[0].Status == ConversionStatus.OK);
                    // If the OCR server failed, we can still re-save and watermark the file
                    succeeded |= (converter.Results[0].Status == ConversionStatus.OcrServerFailure);
                }

                if (succeeded)
                {
                    this.PushUIUpdate();
                    using (new WaitCursor())
                    {
                        this.pdfViewer1.OpenPDFFile(path, null);
                    }
                    this.PopUIUpdate(true); // OK for changes to the PDF itself

                    if (converter.Report.MissingStructTreeRoot)
                    {
                        string taggedMessage = String.Format(Strings.TaggedByUs, Path.GetFileName(path), this.app.ProductName, Utilities.ValidationModeToString(mode));
                        SolidMessageBox.Show(this, taggedMessage, this.app.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    }
                }
                else
                {
                    string failureString = String.Format(Strings.FailedToRevalidateAs, Path.GetFileName(path), Utilities.ValidationModeToString(mode));
                    SolidMessageBox.Show(this, failureString, this.app.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    this.RemovePDFA();
                }
                this.solidProcess = null;
            }
        }


        /// <summary>
        /// Builds the save filter from the plain PDF entry at index 1, followed by eight PDF/A
        /// entries at indexes 2 to 9 when the document is unencrypted and PDF/A conversion is
        /// available. The switch after saving maps the chosen index back to a mode in the same
        /// order, so both lists must change together.
        /// </summary>
        private void SaveFileAs()
        {
            this.DisableCommands();

            SolidSaveFileDialog saveFileDialog = new SolidSaveFileDialog(this);
            string pdfFilter = Properties.Resources.ImportFileFilter;
            saveFileDialog.Filter = pdfFilter;
            saveFileDialog.FilterIndex = 1;

            EncryptionAlgorithm encryptionAlgorithm = this.pdfViewer1.Model.ReadOnlyInfo.EncryptionAlgorithm;
            if (encryptionAlgorithm == EncryptionAlgorithm.None)
            {
                if (this.capabilities.PDFtoPDFA)
                {
                    // Each PDF/A entry is the base filter with every "PDF " replaced by the mode
                    // name, so the extensions stay the same and only the label changes.
                    saveFileDialog.Filter = saveFileDialog.Filter + "|" + pdfFilter.Replace("PDF ", Utilities.ValidationModeToString(ValidationMode.PDFAB) + " ");
                    saveFileDialog.Filter = saveFileDialog.Filter + "|" + pdfFilter.Replace("PDF ", Utilities.ValidationModeToString(ValidationMode.PDFA) + " ");
                    saveFileDialog.Filter = saveFileDialog.Filter + "|" + pdfFilter.Replace("PDF ", Utilities.ValidationModeToString(ValidationMode.PDFA1B) + " ");
                    saveFileDialog.Filter = saveFileDialog.Filter + "|" + pdfFilter.Replace("PDF ", Utilities.ValidationModeToString(ValidationMode.PDFA1A) + " ");
                    saveFileDialog.Filter = saveFileDialog.Filter + "|" + pdfFilter.Replace("PDF ", Utilities.ValidationModeToString(ValidationMode.PDFA2B) + " ");
                    saveFileDialog.Filter = saveFileDialog.Filter + "|" + pdfFilter.Replace("PDF ", Utilities.ValidationModeToString(ValidationMode.PDFA2U) + " ");
                    saveFileDialog.Filter = saveFileDialog.Filter + "|" + pdfFilter.Replace("PDF ", Utilities.ValidationModeToString(ValidationMode.PDFA2A) + " ");
                    saveFileDialog.Filter = saveFileDialog.Filter + "|" + pdfFilter.Replace("PDF ", Utilities.ValidationModeToString(ValidationMode.PDFA3B) + " ");

                    ValidationMode initialMode = this.pdfViewer1.Model.ClaimedValidationMode;

                    // New or scanned documents start from the configured PDF/A mode, or None when
                    // PDF/A creation is off; existing files start from the mode they claim.
                    if (this.pdfViewer1.Model.IsUntitled || this.pdfViewer1.Model.HasVisibleNewScannedPages())
                    {
                        initialMode = ValidationMode.None;
                        if (OptionsStorage.Current.PdfACreateAlways)
                        {
                            initialMode = OptionsStorage.Current.PdfAValidationMode;
                        }
                    }
                    else
                    {
                        initialMode = this.pdfViewer1.Model.ClaimedValidationMode;
                    }
                    if (initialMode == ValidationMode.PDFAB)
                    {
                        saveFileDialog.FilterIndex = 2;
                    }
                    else if (initialMode == ValidationMode.PDFA)
                    {
                        saveFileDialog.FilterIndex = 3;
                    }
                    else if (initialMode == ValidationMode.PDFA1B)
                    {
                        saveFileDialog.FilterIndex = 4;
                    }
                    else if (initialMode == ValidationMode.PDFA1A)
                    {
                        saveFileDialog.FilterIndex = 5;
                    }
                    else if (initialMode == ValidationMode.PDFA2B)
                    {
                        saveFileDialog.FilterIndex = 6;
                    }
                    else if (initialMode == ValidationMode.PDFA2U)
                    {
                        saveFileDialog.FilterIndex = 7;
                    }
                    else if (initialMode == ValidationMode.PDFA2A)
                    {
                        saveFileDialog.FilterIndex = 8;
                    }
                    else if (initialMode == ValidationMode.PDFA3B)
                    {
                        saveFileDialog.FilterIndex = 9;
                    }
                }
            }

            // A titled document opens the dialog at its own folder and name. An untitled one uses
            // the configured output folder, derived from the folder of OriginalPath, or from the
            // temp folder when OriginalPath is empty.
            if (!this.pdfViewer1.Model.IsUntitled)
            {
                saveFileDialog.InitialDirectory = Path.GetDirectoryName(this.pdfViewer1.Model.OriginalPath);
                saveFileDialog.FileName = Path.GetFileName(this.pdfViewer1.Model.OriginalPath);
            }
            else
            {
                string path = this.pdfViewer1.Model.OriginalPath;
                if (path == "")
                {
                    path = Path.GetTempPath();
                }

                string outputDirectory = OptionsStorage.GetOutputDirectory(OptionsStorage.Current.CreateTargetFolderList, OptionsStorage.Current.CreateCurrentSelectedFolder, Path.GetDirectoryName(path), this.pdfViewer1.Model.IsUntitled);
                saveFileDialog.InitialDirectory = outputDirectory;
            }
            DialogResult result = saveFileDialog.ShowDialog();
            if (result != DialogResult.OK)
            {
                this.EnableCommands();
                return;
            }

            // Both flags are captured before IsUntitled is cleared for the save, and untitled is
            // restored if the save fails.
            bool untitled = this.pdfViewer1.Model.IsUntitled;
            bool wasCreatedOrScanned = untitled || this.pdfViewer1.Model.HasVisibleNewScannedPages();

            if (untitled)
            {
                this.pdfViewer1.Model.IsUntitled = false;
            }

            // The file is first written as plain PDF; any PDF/A conversion chosen below is applied
            // to the written file afterwards.
            if (!this.pdfViewer1.Save(saveFileDialog.FileName, false))
            {
                this.pdfViewer1.Model.IsUntitled = untitled;

                this.EnableCommands();
                return;
            }

            ValidationMode validationMode = ValidationMode.None;
            switch (saveFileDialog.FilterIndex)
            {
                // Choosing plain PDF strips an existing PDF/A claim so the new file does not claim
                // a mode it may no longer meet.
                case 1: // PDF 1.7
                    if (this.pdfViewer1.Model.ClaimedValidationMode != ValidationMode.None)
                    {
                        this.RemovePDFA();
                    }
                    break;

                case 2:
                    validationMode = ValidationMode.PDFAB;
                    break;

                case 3:
                    validationMode = ValidationMode.PDFA;
                    break;

                case 4: // PDF/A-1b
                    validationMode = ValidationMode.PDFA1B;
                    break;

                case 5: // PDF/A-1a
                    validationMode = ValidationMode.PDFA1A;
                    break;

                case 6: // PDF/A-2b
                    validationMode = ValidationMode.PDFA2B;
                    break;

                case 7: // PDF/A-2u
                    validationMode = ValidationMode.PDFA2U;
                    break;

                case 8: // PDF/A-2a
                    validationMode = ValidationMode.PDFA2A;
                    break;

                case 9: // PDF/A-3b
                    validationMode = ValidationMode.PDFA3B;
                    break;
            }

            // Existing files are revalidated only when a PDF/A entry was chosen, except when they
            // are protected by a user password.
            if (!wasCreatedOrScanned)
            {
                if (validationMode != ValidationMode.None)
                {
                    if (this.pdfViewer1.Model.ReadOnlyInfo != null && this.pdfViewer1.Model.ReadOnlyInfo.AuthenticationMode == AuthenticationModeType.User)
                    {
                        // We can't save a user-protected PDF as PDF/A and have a valid file
                        string failureString = String.Format(Strings.PdfAConversionFailureErrorProtected, Path.GetFileName(this.pdfViewer1.Model.OriginalPath), Utilities.ValidationModeToString(validationMode));
                        SolidMessageBox.Show(this, failureString, this.app.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    }
                    else
                    {
                        this.RevalidatePDFA(validationMode);
                    }
                }
            }
            else
            {
                // Re-open the finished PDF file. Any pdf/a-ness will be dealt with inside
                bool createPDFAAlways = false;
                // For created or scanned documents, choosing plain PDF still applies the
                // configured PDF/A mode when creation is always on, and an explicit PDF/A choice
                // always forces creation. Example: plain PDF chosen with PdfACreateAlways set to
                // PDFA1B leads to post-processing as PDF/A-1b.
                if (validationMode == ValidationMode.None)
                {
                    createPDFAAlways = OptionsStorage.Current.PdfACreateAlways;
                    if (createPDFAAlways)
                    {
                        validationMode = OptionsStorage.Current.PdfAValidationMode;
                    }
                }
                else
                {
                    createPDFAAlways = true;
                }

                this.PostSaveProcessing(this.pdfViewer1.Model, wasCreatedOrScanned, createPDFAAlways, validationMode);
            }

            this.EnableCommands();
            this.UpdateUI();
        }

        private void CloseFile()
        {
            this.CloseFile(false);
        }

        /// <summary>
        /// With wasCancelled set, the save prompt is skipped, which the cancelled combine relies
        /// on. A titled file removes its own entry from the file list and switches to the first
        /// remaining file, or shows the start page when none are left. An untitled file removes the
        /// first list entry and always shows the start page.
        /// </summary>
        private void CloseFile(bool wasCancelled = false)
        {
            if (!wasCancelled)
            {
                DialogResult result = this.pdfViewer1.OfferSaveIfModified();
                if (result == DialogResult.Cancel)
                {
                    return;
                }
            }

            if (this.pdfViewer1.Model != null)
            {
                bool untitled = this.pdfViewer1.Model.IsUntitled;
                string originalPath = this.pdfViewer1.Model.OriginalPath;

                this.pdfViewer1.Model.Close();
                this.pdfViewer1.Model = null;
                this.scanOptimization = ImageType.OptimizeGrayAndMonochrome;

                if (!untitled)
                {
                    foreach (ListViewItem item in this.pdfViewer1.FileList.Items)
                    {
                        FileListData fileData = item.Tag as FileListData;
                        // Paths are compared without regard to case, so an entry still matches
                        // when the stored path differs from OriginalPath only in letter case.
                        if (fileData.Path.ToUpperInvariant() == originalPath.ToUpperInvariant())
                        {
                            this.pdfViewer1.FileList.Items.Remove(item);
                            break;
                        }
                    }

                    if (this.pdfViewer1.FileList.Items.Count == 0)
                    {
                        this.pdfViewer1.Hide();
                        this.UpdateUI();
                        this.ShowStartPage();
                    }
                    else
                    {
                        this.pdfViewer1.SetCurrentFile(0);
                        this.UpdateUI();
                    }
                }
                else
                {
                    if (this.pdfViewer1.FileList.Items.Count > 0)
                    {
                        this.pdfViewer1.FileList.Items.RemoveAt(0);
                    }

                    this.pdfViewer1.Hide();
                    this.UpdateUI();
                    this.ShowStartPage();
                }
            }
        }

        /// <summary>
        /// Only the current model is offered for saving; then the entire file list is cleared. The
        /// model is detached from the viewer before it is closed. Cancel is returned only when the
        /// user cancels the save prompt.
        /// </summary>
        private DialogResult CloseAllFiles()
        {
            DialogResult result = this.pdfViewer1.OfferSaveIfModified();
            if (result == DialogResult.Cancel)
            {
                return DialogResult.Cancel;
            }

            PagesModel model = this.pdfViewer1.Model;
            if (model != null)
            {
                this.pdfViewer1.Model = null;
                this.scanOptimization = ImageType.OptimizeGrayAndMonochrome;
                model.Close();
            }
            
            this.pdfViewer1.FileList.Items.Clear();
            this.pdfViewer1.Hide();
            this.UpdateUI();
            return DialogResult.OK;
        }

        #region Edit
        /// <summary>
        /// Area selections take priority over selected text. With neither present this throws, so
        /// callers must invoke Copy only when something is selected.
        /// </summary>
        private void Copy()
        {
            if (this.pdfViewer1.Model.PageSelections != null && this.pdfViewer1.Model.PageSelections.Count > 0)
            {
                this.DoCopyAreaToClipBoard();
            }
            else if (this.pdfViewer1.Model.Selection.Count > 0)
            {
                this.DoCopyToClipBoard(true);
            }
            else
            {
                throw new InvalidOperationException();
            }

            this.UpdateUI();
        }

        /// <summary>
        /// Cutting and pasting work on thumbnail pages; UpdateUI afterwards refreshes the command
        /// states.
        /// </summary>
        private void Cut()
        {
            this.pdfViewer1.Thumbnails.Cut();

            this.UpdateUI();
        }

        private void Paste()
        {
            this.pdfViewer1.Thumbnails.Paste();
            
            this.UpdateUI();
        }
        #endregion Edit
    }
}
