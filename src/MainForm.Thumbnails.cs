/*
 * Drives the page-thumbnails workflow of the main form: it turns the assembled pages into a Word,
 * RTF or PDF file, closes the page set with a save prompt, imports scanned images, and wires
 * ribbon, context menu and model events to these actions. Saving writes the pages to a work file
 * in the user folder, feeds that file to a conversion job watched by a modal progress form, and
 * copies the job's output to the chosen path or to the Office target file. A shared disable
 * counter lets nested DisableCommands and EnableCommands calls lock the UI once and unlock it only
 * when every caller has finished. Scanner notifications that arrive off the UI thread are
 * marshalled onto it before pages are inserted. Many click handlers queue their work with
 * BeginInvoke so it runs after the click has been processed.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using Syncfusion.Windows.Forms.Tools;
using SolidFramework;
using SolidFramework.Converters.Plumbing;
using SolidFramework.Forms;
using SolidFramework.Imaging;
using SolidFramework.Model.Pdf.Pages;
using SolidFramework.Plumbing;
using SolidFramework.Services;
using BelsaTra.App;
using BelsaTra.App.Options;

namespace BelsaTra.Program
{
    /// <summary>
    /// Summary description for MainForm.
    /// </summary>
    public partial class MainForm : RibbonForm
    {
        #region Convert Thumbnails methods

        /// <summary>
        /// Saves the thumbnail pages through the work file, converting them to Word or RTF, or
        /// saving them directly as PDF. Returns false when the user cancels the dialog or the
        /// progress form, or when the conversion job does not succeed, and true otherwise.
        /// </summary>
        bool DoThumbnailsSave()
        {
            PagesModel model = thumbnailsView.Model; 
            // The work file has a fixed name in the user folder and is shared with
            // CloseThumbnailsModel, which deletes it. It is rewritten on every save and is the
            // only source the conversion job reads.
            string filename = Path.Combine(app.UserPath, "scanner_persist.pdf");

            SolidSaveFileDialog dlg = new SolidSaveFileDialog(this);
            dlg.AddExtension = true;
            dlg.Filter = global.SaveAsFilter;
            dlg.OverwritePrompt = false;

            if (OptionsStorage.Current.WordDocType == WordDocumentType.DocX)
            {
                dlg.FilterIndex = 0;
            }
            else
            {
                dlg.FilterIndex = 1;
            }
            
            // The start folder is resolved from the stored target folder list, the current folder
            // selection and the last import folder.
            dlg.InitialDirectory = OptionsStorage.GetOutputDirectory(
                OptionsStorage.Current.TargetFolderList,
                OptionsStorage.Current.CurrentSelectedFolder,
                lastImportFolder,
                false);

            // The watermark file is removed first and recreated from the resource as a PNG only
            // when VerifyUser returns false. A verified user's job therefore gets a watermark path
            // with no file behind it, while an unverified user's job reads the freshly written
            // image.
            string trialMarkFile = Path.Combine(app.UserPath, "SolidDefault_DocTrial");
            if (File.Exists(trialMarkFile))
                File.Delete(trialMarkFile);

            if (app.VerifyUser() == false)
            {
                System.Drawing.Image img = Properties.Resources.watermark;
                img.Save(trialMarkFile, System.Drawing.Imaging.ImageFormat.Png);
            }

            if (this.OfficeCalledType == OfficeCalledType.None)
            {
                // Overwrite prompting is the inverse of the stored OverwriteFile option: when
                // files may be overwritten silently, the dialog does not ask.
                dlg.OverwritePrompt = !OptionsStorage.Current.OverwriteFile;
                DialogResult result = dlg.ShowDialog();
                // The pages are written to the work file before the dialog result is checked, so
                // the file exists even when the dialog is cancelled. DoEvents lets the wait cursor
                // paint before the save blocks the UI thread.
                Cursor = Cursors.WaitCursor;
                System.Windows.Forms.Application.DoEvents();
                model.Save(filename);
                Cursor = Cursors.Default;
                System.Windows.Forms.Application.DoEvents();

                if (result == DialogResult.OK)
                {
                    // This DisableCommands is matched by one EnableCommands on every exit below.
                    // The cancelled and failed returns make that call themselves, and the
                    // successful branches reach the call after the if/else.
                    DisableCommands();

                    // The extension comparison ignores case; any other extension falls through to
                    // the PDF branch.
                    if (Path.GetExtension(dlg.FileName).ToLowerInvariant() == ".docx" ||
                        Path.GetExtension(dlg.FileName).ToLowerInvariant() == ".rtf")
                    {
                        // This flag is set only after a successful copy and is read after the
                        // finally block. The associated application is therefore started only once
                        // the envelope and processor have been released.
                        bool launchAssociated = false;

                        // A single worker runs the one submitted job, and the progress form below
                        // tracks this processor.
                        JobProcessor processor = new JobProcessor();
                        processor.WorkerCount = 1;

                        PdfToWordJobEnvelope jobEnvelope = new PdfToWordJobEnvelope();

                        try
                        {
                            // The job reads the work file, not the model, which is why the model
                            // was saved to it first. Every conversion setting is copied from the
                            // current options at submit time, so later option changes do not
                            // affect this job.
                            jobEnvelope.SourcePath = filename;
                            jobEnvelope.GraphicsAsImages = OptionsStorage.Current.VectorsAsImages;
                            jobEnvelope.ImageWatermarkPath = trialMarkFile;
                            jobEnvelope.AutoRotate = OptionsStorage.Current.AutoRotate;
                            jobEnvelope.KeepBackgroundColorText = OptionsStorage.Current.KeepBackgroundColorText;
                            jobEnvelope.KeepInvisibleText = OptionsStorage.Current.KeepInvisibleText;
                            jobEnvelope.OcrEngine = OptionsStorage.Current.RecoveryEngine;
                            jobEnvelope.OcrLanguage = OptionsStorage.Current.OcrLanguageID;
                            jobEnvelope.NseMode = OptionsStorage.Current.TextRecoveryNSE;
                            jobEnvelope.OcrMode = OptionsStorage.Current.TextRecovery;
                            jobEnvelope.HeaderAndFooterMode = OptionsStorage.Current.HeaderAndFooterMode;
                            jobEnvelope.DetectLists = OptionsStorage.Current.DetectLists;
                            jobEnvelope.DetectTables = OptionsStorage.Current.DetectTables;
                            // Annotations are converted as Office markup only when the Annotations
                            // option is on; otherwise the None conversion type is passed.
                            jobEnvelope.MarkupAnnotConversionType = OptionsStorage.Current.Annotations ?
                                MarkupAnnotConversionType.Office :
                                MarkupAnnotConversionType.None;
                            // The extension is checked again to choose the format. Only .docx and
                            // .rtf reach this branch, so anything that is not .docx here is .rtf.
                            jobEnvelope.OutputType = Path.GetExtension(dlg.FileName).ToLowerInvariant() == ".docx" ?
                                WordDocumentType.DocX : WordDocumentType.Rtf;
                            jobEnvelope.ReconstructionMode = OptionsStorage.Current.ReconstructionMode;
                            processor.SubmitJob(jobEnvelope);

                            // ShowDialog is modal, so the checks below run only after the progress
                            // form closes. Cancelled is checked before Status, so a cancelled run
                            // returns false without copying anything.
                            ProgressForm progressForm = new ProgressForm();
                            progressForm.DockControl = dockControl;
                            progressForm.SetProgressByMultipleJobs(processor);
                            progressForm.ShowDialog(this);
                            if (progressForm.Cancelled)
                            {
                                EnableCommands();
                                return false;
                            }
                                
                            if (jobEnvelope.Status == JobStatus.Success)
                            {
                                // The job's first output path is copied to the name chosen in the
                                // dialog.
                                Utilities.FileCopy(jobEnvelope.OutputPaths[0], dlg.FileName, true);
                                // Launching needs three things: the LaunchAssociated option is on,
                                // SolidEnvironment reports a non-empty Word path, and the session
                                // is standalone.
                                launchAssociated = OptionsStorage.Current.LaunchAssociated && 
                                    !String.IsNullOrEmpty(SolidEnvironment.Word) &&
                                    this.OfficeCalledType == OfficeCalledType.None;
                            }
                            else
                            {
                                // Nothing was written, so the work file and the unsaved flag stay.
                                EnableCommands();
                                return false;
                            }
                        }

                        finally
                        {
                            // The finally block runs on every exit from the try, including the
                            // early false returns. The envelope is therefore disposed and the
                            // processor closed whatever the outcome.
                            jobEnvelope.Dispose();
                            processor.Close();
                        }

                        if (launchAssociated)
                        {
                            // Process.Start with a document path opens the file in the application
                            // the shell associates with its extension.
                            Process.Start(dlg.FileName);
                        }
                    }

                    else      // save as pdf
                    {
                        // Every extension other than .docx and .rtf lands here. A name typed with
                        // any other extension is written as PDF content under that name.
                        Cursor = Cursors.WaitCursor;
                        System.Windows.Forms.Application.DoEvents();
                        model.Save(dlg.FileName, true);              // intentionally causes cache flush/recompile
                        Cursor = Cursors.Default;
                    }
                    
                    EnableCommands();
                }
                else
                {
                    // cancelled the dialog
                    return false;
                }
            }

            else        // called from Word
            {
                // Office-called mode shows no dialog. The work file is written and converted to
                // DocX, and the result is copied over officeFileName. WorkerCount is not set on
                // this processor.
                DisableCommands();
                model.Save(filename);

                JobProcessor processor = new JobProcessor();

                PdfToWordJobEnvelope jobEnvelope = new PdfToWordJobEnvelope();

                try
                {
                    jobEnvelope.SourcePath = filename;
                    jobEnvelope.GraphicsAsImages = OptionsStorage.Current.VectorsAsImages;
                    jobEnvelope.ImageWatermarkPath = trialMarkFile;
                    jobEnvelope.AutoRotate = OptionsStorage.Current.AutoRotate;
                    jobEnvelope.KeepBackgroundColorText = OptionsStorage.Current.KeepBackgroundColorText;
                    jobEnvelope.KeepInvisibleText = OptionsStorage.Current.KeepInvisibleText;
                    jobEnvelope.OcrEngine = OptionsStorage.Current.RecoveryEngine;
                    jobEnvelope.OcrLanguage = OptionsStorage.Current.OcrLanguageID;
                    jobEnvelope.NseMode = OptionsStorage.Current.TextRecoveryNSE;
                    jobEnvelope.OcrMode = OptionsStorage.Current.TextRecovery;
                    jobEnvelope.HeaderAndFooterMode = OptionsStorage.Current.HeaderAndFooterMode;
                    jobEnvelope.DetectLists = OptionsStorage.Current.DetectLists;
                    jobEnvelope.DetectTables = OptionsStorage.Current.DetectTables;
                    jobEnvelope.MarkupAnnotConversionType = OptionsStorage.Current.Annotations ?
                        MarkupAnnotConversionType.Office :
                        MarkupAnnotConversionType.None;
                    // The output type is fixed to DocX, because there is no file name from a
                    // dialog to choose by.
                    jobEnvelope.OutputType = WordDocumentType.DocX;
                    jobEnvelope.ReconstructionMode = OptionsStorage.Current.ReconstructionMode;
                    processor.SubmitJob(jobEnvelope);

                    ProgressForm progressForm = new ProgressForm();
                    progressForm.DockControl = dockControl;
                    progressForm.SetProgressByMultipleJobs(processor);
                    progressForm.ShowDialog(this);

                    // As in the standalone branch, a cancelled progress form or a failed job
                    // returns false with the UI re-enabled. The work file and the unsaved flag are
                    // left as they were.
                    if (progressForm.Cancelled)
                    {
                        EnableCommands();
                        return false;
                    }
                        
                    if (jobEnvelope.Status == JobStatus.Success)
                    {
                        Utilities.FileCopy(jobEnvelope.OutputPaths[0], officeFileName, true);
                    }
                    else
                    {
                        EnableCommands();
                        return false;
                    }
                }

                finally
                {
                    jobEnvelope.Dispose();
                    processor.Close();
                }

                EnableCommands();
            }

            // delete the workfile to save cluttering up later

            File.Delete(filename);

            // finish up

            thumbnailsWorkChanged = false;
            // This point is reached only after a successful save, so the work file has already
            // been deleted and the unsaved flag cleared. In Office-called mode the model is then
            // emptied and the form closes; standalone, the pages stay loaded.
            if (this.OfficeCalledType != OfficeCalledType.None)
            {
                model.Clear();
                Close();
            }

            return true;
        }

        /// <summary>
        /// Returns true when the thumbnail model is absent or has been cleared. Returns false when
        /// closing must stop: the model is still working, the user cancels the prompt, or the
        /// requested save fails.
        /// </summary>
        internal bool CloseThumbnailsModel()
        {
            PagesModel model = thumbnailsView.Model;
            
            if (model == null)
                return true;

            string filename = Path.Combine(app.UserPath, "scanner_persist.pdf");

            // A model that is still working cannot be closed. The work file is kept and nothing is
            // cleared.
            if (model.Working)
                return false;

            // The work file left by an earlier save is removed before prompting; DoThumbnailsSave
            // writes it again if the user answers Yes.
            if (File.Exists(filename))
                File.Delete(filename);

            // The prompt appears only for unsaved changes on a non-empty model, so an empty model
            // is cleared without asking. Answering No falls through to Clear and discards the
            // pages.
            if (thumbnailsWorkChanged && model.PagesCount > 0)
            {
                DialogResult result = SolidMessageBox.Show(
                    this,
                    global.SaveChangesPrompt,
                    model.PopupTitle,
                    MessageBoxButtons.YesNoCancel,
                    MessageBoxIcon.Warning);

                if (result == DialogResult.Cancel)
                {
                    return false;
                }
                if (result == DialogResult.Yes && !DoThumbnailsSave())
                {
                    return false;
                }
            }

            model.Clear();
            return true;
        }

        #endregion

        #region UI methods

        /// <summary>
        /// Switches the ribbon, both page views and the startup control in one step and mirrors the
        /// state in the cursor. Drag and drop has no control property here, so it is tracked in the
        /// dragAndDropEnabled flag instead.
        /// </summary>
        private void EnableDisable(bool enabled)
        {
            ribbonControlAdv1.Enabled = enabled;
            thumbnailsView.Enabled = enabled;
            pdfViewer1.Enabled = enabled;
            dragAndDropEnabled = enabled;
            startupControl.Enabled = enabled;

            if (enabled)
                Cursor = Cursors.Default;
            else
                Cursor = Cursors.WaitCursor;
        }

        /// <summary>
        /// Disabling nests through disableCount: only the call that raises the count from 0 to 1
        /// touches the UI, so nested callers disable it once. Each call must be matched by exactly
        /// one EnableCommands.
        /// </summary>
        private void DisableCommands()
        {
            lock (this)
            {
                disableCount++;
            }
            if (disableCount == 1)
            {
                //tell the ribbon elements under the cusrsor to remove their hover effect because we are going to disable them

	            // Enabled = false does not unhover the mouse just below it, so we force it to unhover because WM_MOUSEMOVE doesn't work anyway.
	            // Also explicitly call WM_MOUSELEAVE on each ribbon button that is disabled but under the cursor, to remove their hover effects.
				
                if (ToolStripScanToWord != null && ToolStripScanToWord.Handle != IntPtr.Zero)
                    SendMessage(ToolStripScanToWord.Handle, WM_MOUSELEAVE, 0, 0);

                if (ToolStripConvert != null && ToolStripConvert.Handle != IntPtr.Zero)
                    SendMessage(ToolStripConvert.Handle, WM_MOUSELEAVE, 0, 0);

                if (ToolStripSplitButtonScan != null)
                {
                    ToolStrip parent = ToolStripSplitButtonScan.GetCurrentParent();
                    if (parent != null && parent.Handle != IntPtr.Zero)
                        SendMessage(parent.Handle, WM_MOUSELEAVE, 0, 0);
                }

                // Update forces an immediate repaint, so the disabled state shows before the work
                // that follows keeps the message loop busy.
                EnableDisable(false);
                Update();
            }
        }

        /// <summary>
        /// Reverses one DisableCommands call, and the UI comes back only when the count returns to
        /// 0. For example, Disable, Disable, Enable leaves the count at 1 with the UI still
        /// disabled; the next Enable restores it. An Enable without a matching Disable drives the
        /// count below zero and throws.
        /// </summary>
        private void EnableCommands()
        {
            lock (this)
            {
                disableCount--;

                if (disableCount < 0)
                {
                    throw new InvalidOperationException();
                }
            }
            if (disableCount == 0)
            {
                EnableDisable(true);
                // Activate brings the form forward again, and UpdateUI refreshes command states
                // that may have changed while the UI was disabled.
                Activate();
                UpdateUI();
            }
        }

        #endregion

        #region Thumbnails Notifications

        private void thumbnailsView_SelectedIndexChanged(object sender, EventArgs e)
        {
            UpdateUI();
        }

        /// <summary>
        /// Maps the large, medium and small items to thumbnail sizes 256, 150 and 100 and to the
        /// matching stored icon size. Storage is marked modified only when the size actually
        /// changes, so picking the current size leaves it untouched.
        /// </summary>
        private void thumbnailsView_ContextMenuItemClicked(object sender, ToolStripItemClickedEventArgs e)
        {
            if (e.ClickedItem.Name == "toolStripMenuItemLargeIcon")
            {
                if (this.ThumbnailSize != 256)
                {
                    this.ThumbnailSize = 256;
                    AppDataStorage.Current.IconSize = AppDataStorage.Iconsize.Large;
                    AppDataStorage.Current.IsModified = true;
                }

            }
            else if (e.ClickedItem.Name == "toolStripMenuItemMediumIcon")
            {
                if (this.ThumbnailSize != 150)
                {
                    this.ThumbnailSize = 150;
                    AppDataStorage.Current.IconSize = AppDataStorage.Iconsize.Medium;
                    AppDataStorage.Current.IsModified = true;
                }
            }
            else if (e.ClickedItem.Name == "toolStripMenuItemSmallIcon")
            {
                if (this.ThumbnailSize != 100)
                {
                    this.ThumbnailSize = 100;
                    AppDataStorage.Current.IconSize = AppDataStorage.Iconsize.Small;
                    AppDataStorage.Current.IsModified = true;
                }
            }
        }

        /// <summary>
        /// Paste is enabled exactly when the thumbnail clipboard holds at least one item.
        /// </summary>
        private void thumbnailsView_ClipboardChanged(object sender, ClipboardEventArgs e)
        {
            if (e.Count > 0)
            {
                ToolStripButtonScanPaste.Enabled = true;
            }
            else
            {
                ToolStripButtonScanPaste.Enabled = false;
            }
        }

        /// <summary>
        /// BeginWork and EndWork bracket the model's work with a DisableCommands and EnableCommands
        /// pair, so the UI stays locked while that work runs. Every event except BeginWork, EndWork
        /// included, marks the pages as changed, and that flag is what later makes
        /// CloseThumbnailsModel prompt to save.
        /// </summary>
        private void thumbnailsModel_Changed(object sender, ModelChangedEventArgs e)
        {
            if (e.Event == ModelChangedEvent.BeginWork)
            {
                DisableCommands();
            }
            else if (e.Event == ModelChangedEvent.EndWork)
            {
                EnableCommands();
            }

            if (e.Event != ModelChangedEvent.BeginWork)
            {
                thumbnailsWorkChanged = true;
                UpdateUI();
            }
        }

        #endregion

        #region Convert ToolStrip click handlers

        /// <summary>
        /// Close is queued with BeginInvoke, so the form closes after this click handler has
        /// returned rather than from inside it.
        /// </summary>
        private void toolStripButtonCancel_Click(object sender, EventArgs e)
        {
            BeginInvoke(new MethodNoArguments(Close));
        }

        private void ToolStripButtonScanCopy_Click(object sender, EventArgs e)
        {
            thumbnailsView.Copy();
        }

        private void ToolStripButtonScanCut_Click(object sender, EventArgs e)
        {
            thumbnailsView.Cut();
        }

        private void ToolStripButtonScanPaste_Click(object sender, EventArgs e)
        {
            thumbnailsView.Paste();
        }

        /// <summary>
        /// The import dialog opens through BeginInvoke, after the ribbon click has been processed.
        /// The PDF import and the image import differ only in the filter passed to
        /// OpenFilesFromDialog.
        /// </summary>
        private void toolStripButtonImportPDF_Click(object sender, EventArgs e)
        {
            BeginInvoke(new MethodNoArguments(DoToolStripButtonImportPDF));
        }

        private void DoToolStripButtonImportPDF()
        {
            OpenFilesFromDialog(global.ImportFileFilter);
        }

        private void toolStripButtonImportImage_Click(object sender, EventArgs e)
        {
            BeginInvoke(new MethodNoArguments(DoToolStripButtonImportImage));
        }

        private void DoToolStripButtonImportImage()
        {
            OpenFilesFromDialog(global.ImportImageFilter);
        }

        private void toolStripSavetoWord_Click(object sender, EventArgs e)
        {
            BeginInvoke(new MethodNoArguments(DoToolStripSavetoWord));
        }

        /// <summary>
        /// The outer Disable and Enable pair keeps the UI locked across the whole save, because the
        /// pair inside DoThumbnailsSave only moves the count between 1 and 2. The save result is
        /// ignored here, and UpdateUI is skipped when no model remains.
        /// </summary>
        private void DoToolStripSavetoWord()
        {
            DisableCommands();
            DoThumbnailsSave();
            EnableCommands();

            if (thumbnailsView.Model != null)
            {
                UpdateUI();
            }
        }

        private void saveWithOptionsToolStripMenuItem_Click(object sender, EventArgs e)
        {
            BeginInvoke(new MethodNoArguments(DoSaveWithOptionsToolStripMenuItem));
        }

        /// <summary>
        /// Saving goes ahead only when the options dialog is closed with OK, so the save uses the
        /// options just edited.
        /// </summary>
        private void DoSaveWithOptionsToolStripMenuItem()
        {
            if (ShowOptions(GetDefaultOptionsPanel(), GetVisibleOptionsPanels()) != DialogResult.OK)
            {
                return;
            }
            DisableCommands();
            DoThumbnailsSave();
            EnableCommands();

            if (thumbnailsView.Model != null)
            {
                UpdateUI();
            }
        }

        /// <summary>
        /// The PDF viewer's thumbnails panel is shown before its select-all item is clicked.
        /// </summary>
        private void ToolStripButtonSelectAll_Click(object sender, EventArgs e)
        {
            pdfViewer1.ThumbnailsPanelShow(true);
            pdfViewer1.Thumbnails.SelectAllMenuItem.PerformClick();
        }

        private void ToolStripButtonScanSelectAll_Click(object sender, EventArgs e)
        {
            thumbnailsView.SelectAllMenuItem.PerformClick();
        }

        /// <summary>
        /// In thumbnails-only mode, rotation goes to the standalone thumbnail view; otherwise it
        /// goes to the PDF viewer's thumbnails panel.
        /// </summary>
        private void ToolStripButtonRotateLeft_Click(object sender, EventArgs e)
        {
            if (ThumbnailsOnly)
            {
                thumbnailsView.RotateLeftMenuItem.PerformClick();
                return;
            }

            pdfViewer1.Thumbnails.RotateLeftMenuItem.PerformClick();
        }

        private void ToolStripButtonRotateRight_Click(object sender, EventArgs e)
        {
            if (ThumbnailsOnly)
            {
                thumbnailsView.RotateRightMenuItem.PerformClick();
                return;
            }

            pdfViewer1.Thumbnails.RotateRightMenuItem.PerformClick();
        }

        #endregion

        #region Scanning methods

        /// <summary>
        /// Scanner events can arrive on a thread other than the UI thread. Invoke marshals them
        /// onto it and makes the sending thread wait until the handler returns, so each import
        /// finishes before the next notification is handled. Actions other than ImportImage and
        /// ScanEnded are ignored.
        /// </summary>
        private void scanners_ScanNotification(object sender, ScanEventArgs e)
        {

            if (e.Action == ScanAction.ImportImage)
            {
                if (this.InvokeRequired)
                {
                    SetScanCallback d = new SetScanCallback(this.DoScanningImport);
                    this.Invoke(d, new object[] { e.Image });
                }
                else
                {
                    DoScanningImport(e.Image);
                }
            }
            else if (e.Action == ScanAction.ScanEnded)
            {
                if (this.InvokeRequired)
                {
                    ScanEndedCallback d = new ScanEndedCallback(this.ScanEnded);
                    this.Invoke(d, new object[] { true, e });
                }
                else
                {
                    ScanEnded(true, e);
                }
            }
        }

        /// <summary>
        /// Shows an error box for any result other than Success or Canceled, with a reason chosen
        /// by result; unlisted values get the unknown-error text. EnableCommands runs whatever the
        /// result, so a DisableCommands call must precede it or the count goes negative and throws.
        /// </summary>
        private void ScanEnded(bool enabled, ScanEventArgs args)
        {
            Activate();
            if (args.Result != ScanEventResult.Success && args.Result != ScanEventResult.Canceled)
            {
                string reason = String.Empty;
                switch (args.Result)
                {
                    case ScanEventResult.General:
                    case ScanEventResult.Unexpected:
                        reason = global.ScanErrorUnexpected;
                        break;

                    case ScanEventResult.NoImage:
                        reason = global.ScanErrorNoImage;
                        break;

                    case ScanEventResult.Aborted:
                    case ScanEventResult.Canceled:
                        reason = global.ScanErrorCancelled;
                        break;

                    case ScanEventResult.BadImageSave:
                        reason = global.ScanErrorBadImageSave;
                        break;

                    case ScanEventResult.NextImageFailed:
                        reason = global.ScanErrorNextImageFailed;
                        break;

                    default:
                        reason = global.ScanErrorUnknown;
                        break;
                }

                // The chosen reason is inserted into the ScannerError format string, which
                // supplies the rest of the message.
                string message = String.Format(global.ScannerError, reason);
                SolidMessageBox.Show(this, message, Properties.Resources.AppTitle, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            EnableCommands();
        }

        /// <summary>
        /// Imports a scanned image.
        /// </summary>
        private void DoScanningImport(string filename)
        {
            // The lock covers the whole import: insertion, rotation, type detection and deletion
            // of the scanned file.
            lock (this)
            {

                Logging.Instance.WriteLine("Importing scanned image file" + filename + ".");

                // When this fixed folder exists, each scanned image is also copied there under its
                // own file name, replacing an earlier copy with the same name; otherwise nothing
                // is copied.
                if (Directory.Exists("C:\\SolidScannedImaghes"))
                {
                    string name = Path.GetFileName(filename);

                    string destinationFolder = "C:\\SolidScannedImaghes\\" + name;
                    Logging.Instance.WriteLine("Copying " + name + " to QA folder.");
                    File.Copy(filename, destinationFolder, true);
                }

                if (ThumbnailsOnly)
                {
                    // insert into thumbnails panel
                    int pageno;
                    // With a selection, the image is inserted at the first selected index and the
                    // item after it is selected; for example, a first selected index of 3 inserts
                    // at 3 and selects item 4. Without a selection the image is appended at
                    // PagesCount.
                    if (thumbnailsView.Model.Selection.Count > 0)
                    {
                        pageno = thumbnailsView.Model.Selection[0];
                        OpenThumbnailsFile(filename, pageno, true);
                        thumbnailsView.Items[pageno + 1].Selected = true;
                    }
                    else
                    {
                        pageno = thumbnailsView.Model.PagesCount;
                        OpenThumbnailsFile(filename, pageno, true);
                    }

                    // Reading WasAutoRotated can throw. The message is then shown as a warning,
                    // rotation stays 0, and the page keeps its orientation.
                    int rotation = 0;

                    using (SolidFramework.Imaging.Image image = SolidFramework.Imaging.Image.Create(filename))
                    {
                        try
                        {
                            rotation = (int)image.WasAutoRotated;
                        }
                        catch (Exception ex)
                        {
                            SolidMessageBox.Show(this, ex.Message, app.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                        }

                    }

                    // Auto-rotation degrees map to a view rotation: -90 becomes 270, 90 stays 90,
                    // and both -180 and 180 become 180. Any other nonzero value throws
                    // InvalidOperationException. GenerateThumbnail rebuilds the thumbnail after
                    // the rotation is set.
                    if (rotation != 0)
                    {
                        IPageHolder pageHolder = thumbnailsView.Model.GetPageHolder(pageno);
                        switch (rotation)
                        {
                            case -90:
                                pageHolder.ViewRotate = 270;
                                break;
                            case 90:
                                pageHolder.ViewRotate = 90;
                                break;
                            case -180:
                            case  180:
                                pageHolder.ViewRotate = 180;
                                break;
                            case 0:
                                break;
                            default:
                                throw new InvalidOperationException();
                        }
                        pageHolder.GenerateThumbnail();
                    }
                }
                else
                {
                    // insert into pdf viewer panel
                    bool firstImage = false;
                    int newpages = 0;
                    // GetInsertPosition supplies the insertion index and fills firstImage and
                    // newpages. GetNextInsertPosition and FinishInsertion use these values after
                    // the file has been inserted.
                    int newpos = GetInsertPosition(out firstImage, out newpages);

                    int rotation = 0;

                    // In this branch the rotation is read before the file is inserted. It is then
                    // applied to the page at newpos with the same mapping as the thumbnails
                    // branch.
                    using (SolidFramework.Imaging.Image image = SolidFramework.Imaging.Image.Create(filename))
                    {
                        try
                        {
                            rotation = (int)image.WasAutoRotated;
                        }
                        catch (Exception ex)
                        {
                            SolidMessageBox.Show(this, ex.Message, app.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                        }

                    }

                    pdfViewer1.InsertFile(newpos, filename, OptionsStorage.Current.PdfACreateAlways, true);

                    if (rotation != 0)
                    {
                        IPageHolder pageHolder = pdfViewer1.Model.GetPageHolder(newpos);
                        switch (rotation)
                        {
                            case -90:
                                pageHolder.ViewRotate = 270;
                                break;
                            case 90:
                                pageHolder.ViewRotate = 90;
                                break;
                            case -180:
                            case 180:
                                pageHolder.ViewRotate = 180;
                                break;
                            case 0:
                                break;
                            default:
                                throw new InvalidOperationException();
                        }
                        pageHolder.GenerateThumbnail();
                    }

                    // WasModified is called after insertion and rotation. If GetNextInsertPosition
                    // returns a negative position, FinishInsertion is skipped.
                    pdfViewer1.Model.WasModified();
                    newpos = GetNextInsertPosition(newpos, ref newpages);
                    if (newpos >= 0)
                    {
                        FinishInsertion(newpos, firstImage);
                    }
                }

                // Type detection runs unless scanOptimization is None. The pixel format decides
                // the type: 1bpp indexed gives Monochrome, 8bpp indexed gives Grayscale, and any
                // other format gives Color.
                if (scanOptimization != ImageType.None)
                {
                    Logging.Instance.WriteLine("Checking scanned image type for " + filename + ".");

                    using (System.Drawing.Image gdiImage = System.Drawing.Image.FromFile(filename))
                    {
                        SolidFramework.Imaging.ImageType imageType = ImageType.None;
                        switch (gdiImage.PixelFormat)
                        {
                            case System.Drawing.Imaging.PixelFormat.Format1bppIndexed:
                                Logging.Instance.WriteLine("Image type is Monochrome.");
                                imageType = ImageType.Monochrome;
                                break;
                            case System.Drawing.Imaging.PixelFormat.Format8bppIndexed:
                                Logging.Instance.WriteLine("Image type is Grayscale.");
                                imageType = ImageType.Grayscale;
                                break;
                            default:
                                Logging.Instance.WriteLine("Image type is Color.");
                                imageType = ImageType.Color;
                                break;
                        }

                        // scanOptimization can only be lowered, in the enum's underlying order, so
                        // over several imports it settles on the lowest type seen.
                        if (imageType < scanOptimization)
                        {
                            Logging.Instance.WriteLine("Setting ScanOptimation to ImageType: " + imageType.ToString() + ".");
                            scanOptimization = imageType;
                        }
                    }
                }

                // delete the scanned file.
                Logging.Instance.WriteLine("Removing " + filename + " from queue.");
                // The scanned file is deleted only after every read is done; both using blocks
                // above have already released it.
                if (File.Exists(filename))
                {
                    File.Delete(filename);
                    Logging.Instance.WriteLine("Cleaning up scanned file " + filename + ".");
                }
            }
        }

        /// <summary>
        /// The item at the combo box's selected index is cast to Scanner and becomes the selected
        /// scanner.
        /// </summary>
        private void ToolStripComboBoxScanners_SelectedIndexChanged(object sender, EventArgs e)
        {
            scanners.SelectedScanner = (Scanner)ToolStripComboBoxScanners.Items[ToolStripComboBoxScanners.SelectedIndex];
        }

        private void toolStripScannersComboBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            scanners.SelectedScanner = (Scanner)ToolStripComboBoxScanners.Items[toolStripScannersComboBox.SelectedIndex];
        }

        #endregion

        #region other event handlers

        private void surrogateHelpButton_Click(object sender, EventArgs e)
        {
            BeginInvoke(new MethodNoArguments(DoHelp));
        }

        /// <summary>
        /// The click is forwarded to the surrogate button, whose handler queues DoHelp. Setting
        /// Cancel then suppresses the form's default help-button behaviour.
        /// </summary>
        private void MainForm_HelpButtonClicked(object sender, System.ComponentModel.CancelEventArgs e)
        {
            surrogateHelpButton.PerformClick();
            e.Cancel = true;
        }

        private void DoSurrogateConvertOptionsLauncherButton()
        {
            ShowOptions(GetDefaultOptionsPanel(), GetVisibleOptionsPanels());
        }

        private void surrogateConvertOptionsLauncherButton_Click(object sender, EventArgs e)
        {
            BeginInvoke(new MethodNoArguments(DoSurrogateConvertOptionsLauncherButton));
        }

        /// <summary>
        /// Launcher clicks are routed through surrogate buttons, whose click handlers queue the
        /// options dialog with BeginInvoke.
        /// </summary>
        private void ToolStripConvert_LauncherClick(object sender, EventArgs e)
        {
            surrogateConvertOptionsLauncherButton.PerformClick();
        }

        /// <summary>
        /// In Office-called mode the options dialog gets the visible panels; in standalone mode
        /// OptionPanels.None is passed instead.
        /// </summary>
        private void DoSurrogateConvertToWordOptionsLauncherButton()
        {
            if (this.OfficeCalledType != OfficeCalledType.None)
            {                                                                           // if we're called as converter
                ShowOptions(GetDefaultOptionsPanel(), GetVisibleOptionsPanels());
            }
            else                                                                        // standalone application
            {
                ShowOptions(GetDefaultOptionsPanel(), OptionPanels.None);
            }
        }

        private void surrogateConvertToWordOptionsLauncherButton_Click(object sender, EventArgs e)
        {
            BeginInvoke(new MethodNoArguments(DoSurrogateConvertToWordOptionsLauncherButton));
        }

        private void ToolStripScanConvert_LauncherClick(object sender, EventArgs e)
        {
            surrogateConvertToWordOptionsLauncherButton.PerformClick();
        }

        /// <summary>
        /// The scanner options are shown by the scanner set itself, titled with the application
        /// title from the resources.
        /// </summary>
        private void DoSurrogateScanToPDFOptionsLauncherButton()
        {
            scanners.ShowOptions(Properties.Resources.AppTitle);
        }

        #endregion other event handlers
    }
}
