/*
 * Runs the main window's commands and event handlers. These cover the convert flow, file and
 * folder deletion with retry prompts, the options dialog, the undo and redo drop-downs, and the
 * ribbon check boxes and combo boxes that write straight into OptionsStorage.Current. Conversion
 * first puts the open document into a temporary PDF, either by saving the model or by copying the
 * original. It then collects passwords, a page range or selected areas, and options, hands all of
 * it to a SolidJobManager and reports the final status. Most menu clicks post their work with
 * BeginInvoke, and several viewer events move back to the UI thread before calling UpdateUI.
 */
using System;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Windows.Forms;

using BelsaTra.App;
using BelsaTra.App.Options;
using SolidFramework;
using SolidFramework.Converters;
using SolidFramework.Converters.Plumbing;
using SolidFramework.Forms;
using SolidFramework.Imaging;
using SolidFramework.Model.Pdf;
using SolidFramework.Model.Pdf.Pages;
using SolidFramework.Model.Pdf.Pages.Plumbing;
using SolidFramework.Pdf;
using SolidFramework.Plumbing;
using SolidFramework.Services;
using Syncfusion.Windows.Forms.Tools;
using strings = BelsaTra.Program.global;

namespace BelsaTra.Program
{
    public partial class MainForm : RibbonForm
    {
        /// <summary>
        /// Runs a single non-batch conversion of the open document, with DisableCommands called
        /// before it and EnableCommands after it.
        /// </summary>
        private void DoConvert()
        {
            DisableCommands();
            DoConvert(false);
            EnableCommands();
        }

        /// <summary>
        /// Converts the viewer's document to the format in converterType. The work always reads a
        /// temporary PDF at tempPath, never the original, and each early return deletes that file
        /// first. Batch mode skips the password, page-range and final status prompts. The options
        /// prompt and the password retry loop still run in batch mode. Results are reported through
        /// message boxes and the job manager rather than a return value.
        /// </summary>
        private void DoConvert(bool batchMode, bool selection = false)
        {
            // The name ends in .pdf. The file is filled below either by saving the in-memory model
            // or by copying the original.
            string tempPath = Utilities.CreateUniqueTempFileName(".pdf");

            // We only save the current source document if it has
            // been modified since opening, if the file is not the 
            // same as the file that was just saved.
            if (pdfViewer1.Model.Modified || pdfViewer1.Model.IsUntitled)
            {
                // A modified or untitled model has no up-to-date file on disk, so its current
                // in-memory state is written out instead of copying OriginalPath.
                pdfViewer1.Model.Save(tempPath, false, true);
            }
            else
            {
                // Unless the file wasn't overwriteable.
                try
                {
                    // The copy overwrites tempPath. Its attributes are reset to Normal so a
                    // read-only flag carried over from the original cannot make the later
                    // File.Delete calls fail.
                    Utilities.FileCopy(pdfViewer1.Model.OriginalPath, tempPath, true);
                    File.SetAttributes(tempPath, FileAttributes.Normal);
                }
                catch (FileNotFoundException)
                {
                    // Only a missing original is handled here. The user is told which path is
                    // missing, and the conversion stops after removing the temp file. Other
                    // exceptions from the copy are not caught in this method.
                    string message = string.Format(global::BelsaTra.App.Properties.strings.FileNotFound, pdfViewer1.Model.OriginalPath);
                    SolidMessageBox box = new SolidMessageBox(this);
                    box.Content = message;
                    box.Text = app.ProductName;
                    box.Buttons = MessageBoxButtons.OK;
                    box.MessageIcon = MessageBoxIcon.Hand;
                    box.Execute();

                    File.Delete(tempPath);
                    return;
                }
            }

            if (!batchMode)
            {
                // If we are batch mode, then we cannot prompt for passwords
                // We need the owner passwords and we will get them when needed.
                // Verify the owner password of the document to be converted (only if need one)
                if (GetNeedOwnerForConversion(false))
                {
                    // The password is kept on the FileListData attached to the current file's list
                    // item. VerifyOwnerPassword gets it by ref and may replace it with what the
                    // user enters. Cancel aborts the conversion, and success writes the verified
                    // value back onto the item.
                    ListViewItem item = pdfViewer1.FileList.Items[pdfViewer1.GetCurrentFile()];
                    string password = ((FileListData)(item.Tag)).Password;
                    if (VerifyOwnerPassword(pdfViewer1.Model.OriginalPath, ref password) == DialogResult.Cancel)
                    {
                        File.Delete(tempPath);
                        return;
                    }
                    // Save password in file data if successful
                    ((FileListData)(item.Tag)).Password = password;
                }
                else
                {
                    // When no owner password is needed but the document carries an open password,
                    // that password is stored on the file's list data in the same place a verified
                    // owner password would go.
                    if (pdfViewer1.Model.ReadOnlyInfo != null &&
                        !string.IsNullOrEmpty(pdfViewer1.Model.ReadOnlyInfo.OpenPassword))
                    {
                        ListViewItem item = pdfViewer1.FileList.Items[pdfViewer1.GetCurrentFile()];
                        ((FileListData)(item.Tag)).Password = pdfViewer1.Model.ReadOnlyInfo.OpenPassword;
                    }
                }
            }

            // Reset again here because the temp file may have come from Save rather than from the
            // copy branch.
            File.SetAttributes(tempPath, FileAttributes.Normal);

            // The selection branch sets at most one of these two. The prompt branch can set both
            // when the dialog's UseSelectedArea is ticked. Both can also stay null, for example in
            // batch mode or when nothing is selected.
            PageRange pageRange = null;
            PageSelectionsCollection pageSelections = null;
            if (selection)
            {
                // Here we use the pageSelections.
                if (pdfViewer1.Model.PageSelections != null && pdfViewer1.Model.PageSelections.Count > 0)
                {
                    // Marquee page selections take precedence over a plain selected page range.
                    pageSelections = pdfViewer1.Model.PageSelections;
                }
                else if (pdfViewer1.Model.SelectedPageRange != null)
                {
                    pageRange = pdfViewer1.Model.SelectedPageRange;
                }
            }
            else
            {
                // The page-range dialog is never shown in batch mode or for PDF/A conversion, even
                // when the stored option asks for it.
                bool promptForPageRange = !batchMode && OptionsStorage.Current.PromptForPageRange;
                promptForPageRange &= converterType != ConverterType.PDFtoPDFA;

                if (promptForPageRange)
                {
                    bool show = true;

                    // Example: a one-page document with no marquee selections gets the range "1"
                    // without the dialog. With any selection present, the dialog is still shown so
                    // the user can choose to use the selected area.
                    if ((pdfViewer1.Model.PageSelections == null || pdfViewer1.Model.PageSelections.Count <= 0))
                    {
                        if (pdfViewer1.Model.PagesCount == 1)
                        {
                            // Only one page, don't cause the Page Range dialog to be shown.
                            show = false;
                            pageRange = PageRange.Parse("1");
                        }
                    }

                    if (show)
                    {
                        // The dialog reads the current model to offer its pages. Cancel or any
                        // result other than OK aborts the conversion.
                        PageRangeForm form = new PageRangeForm();
                        MacroForm.Attach(form);
                        form.Model = pdfViewer1.Model;
                        if (form.ShowDialog(this) != DialogResult.OK)
                        {
                            File.Delete(tempPath);
                            return;
                        }
                        // The dialog's range is used as is. Selected areas are added only when the
                        // user ticks UseSelectedArea.
                        pageRange = form.PageRange;
                        if (form.UseSelectedArea)
                        {
                            pageSelections = pdfViewer1.Model.PageSelections;
                        }
                    }
                }
                else
                {
                    // Without a prompt, any existing viewer selections are cleared. pageSelections
                    // is still null here, so no selected areas go into the conversion.
                    pdfViewer1.ClearSelections();
                }
            }

            // pageSelections may be null here, for instance in batch mode or when no selection
            // applies.
            SelectedAreas areaSelections = ConvertToSelectedAreas(pageSelections);

            // Unlike the page-range prompt, this one is not suppressed by batch mode. It is
            // skipped only for PDF/A or when the option is off. Any result other than OK ends the
            // conversion, including the Cancel that ShowOptions returns after a language change.
            bool promptForOptions = OptionsStorage.Current.PromptForOptions;
            promptForOptions &= converterType != ConverterType.PDFtoPDFA;
            if (promptForOptions)
            {
                DialogResult res = ShowOptions(GetDefaultOptionsPanel(), GetVisibleOptionsPanels());
                if (res != DialogResult.OK)
                {
                    File.Delete(tempPath);
                    return;
                }
            }

            // Only the converter types listed below do any work. Any other converterType goes
            // straight to UpdateUI and removal of the temp file.
            switch (converterType)
            {
                case ConverterType.PDFtoWord:
                case ConverterType.PDFtoPowerPoint:
                case ConverterType.PDFtoExcel:
                case ConverterType.PDFtoText:
                case ConverterType.PDFtoHTML:
                case ConverterType.ExtractData:
                case ConverterType.ExtractImages:
                case ConverterType.PDFtoPDFA:
                {
                    // The job manager gets the file list, the original path, the untitled flag,
                    // the temp copy and the Office file name. A Cancel from BuildPathSets aborts
                    // the conversion before any job runs.
                    SolidJobManager jobManager = new SolidJobManager(this, pdfViewer1.FileList, converterType, batchMode);
                    WordDocumentType wordDocType = OptionsStorage.Current.WordDocType;
                    // BuildPathSets may change wordDocType through ref. The updated value, not
                    // the stored option, is the one passed to ProcessJobs.
                    if (jobManager.BuildPathSets(pdfViewer1.OriginalPath, 
                                                 pdfViewer1.Model.IsUntitled, 
                                                 tempPath, 
                                                 ref wordDocType,
                                                 officeFileName) == DialogResult.Cancel)
                    {
                        File.Delete(tempPath);
                        return;
                    }

                    // Not necessary to status bar anymore. Operation
                    // data will appear on both.
                    ClearStatus();

                    // Set the document name in case we need it to pop up warnings
                    string docName = "<" + strings.UntitledDocument + ">";
                    // docName is used only in the messages below. Untitled documents get the
                    // bracketed placeholder text in place of a file name.
                    if (!pdfViewer1.Model.IsUntitled)
                    {
                        docName = Path.GetFileName(pdfViewer1.Model.OriginalPath);
                    }

                    // When ProcessJobs returns false, the user is asked for passwords and the jobs
                    // run again, repeating until they succeed or the password prompt is cancelled.
                    // A cancel leaves the loop with serialized still false, and the code below
                    // still reports LastStatus and offers a launch.
                    bool serialized = false;
                    do
                    {
                        // Process all jobs
                        serialized = jobManager.ProcessJobs(pageRange, areaSelections, dockControl, wordDocType);

                        if (!serialized)
                        {
                            // We have failed one or more passwords, prompt the user for passwords.
                            DialogResult ret = jobManager.PromptForPasswords();
                            if (ret == DialogResult.Cancel)
                            {
                                break;
                            }
                        }
                    }
                    while (serialized == false);

                    // Status dialogs are shown only in interactive runs. Batch runs go straight to
                    // OfferLaunch.
                    if (!batchMode)
                    {
                        // DoEvents lets pending window messages, such as repaints after the job
                        // run, be processed before a modal message box appears.
                        System.Windows.Forms.Application.DoEvents();
                        
                        // Provide a status message
                        string message = string.Empty;
                        string checkbox = string.Empty;
                        // The icon defaults to Asterisk, and only the PDF/A internal error
                        // switches it to Warning. Statuses not listed in the switch leave message
                        // empty, so no box is shown for them.
                        MessageBoxIcon icon = MessageBoxIcon.Asterisk;
                        
                        switch (jobManager.LastStatus)
                        {
                            // The no-tables and no-images notices are optional. Each appears only
                            // while its Warn option is true, and each carries a do-not-show-again
                            // check box.
                            case JobStatus.NoTablesFound:
                                if (OptionsStorage.Current.WarnNoTables)
                                {
                                    message = string.Format(strings.TableNotFoundToExtract, docName);
                                    checkbox = strings.DontShowMeAgain;
                                }
                                break;
                            case JobStatus.NoImagesFound:
                                if (OptionsStorage.Current.WarnNoImages)
                                {
                                    message = string.Format(strings.ImageNotFoundToExtract, docName);
                                    checkbox = strings.DontShowMeAgain;
                                }
                                break;
                            case JobStatus.PdfAValidationInternalError:
                                // Both PDF/A messages include the configured validation mode as
                                // text produced by Utilities.ValidationModeToString.
                                message = string.Format(strings.TaggedByUs, docName, app.ProductName, Utilities.ValidationModeToString(OptionsStorage.Current.PdfAValidationMode));
                                icon = MessageBoxIcon.Warning;
                                break;
                            case JobStatus.ValidationFinishedNotCompliant:
                                message = string.Format(strings.PdfAConversionFailureError, docName, Utilities.ValidationModeToString(OptionsStorage.Current.PdfAValidationMode));
                                break;
                            case JobStatus.ConversionFailed:
                                message = string.Format(strings.ConversionFailureError, docName, app.ProductName);
                                break;
                        }

                        if (!string.IsNullOrEmpty(message))
                        {
                            SolidMessageBox box = new SolidMessageBox(this);
                            box.Content = message;
                            box.Text = app.ProductName;
                            box.Buttons = MessageBoxButtons.OK;
                            box.MessageIcon = icon;
                            if (!string.IsNullOrEmpty(checkbox))
                            {
                                box.CheckBoxText = checkbox;
                            }
                            box.Execute();

                            // Ticking the check box turns off the matching warning and marks the
                            // options as modified so the change is stored.
                            if (box.CheckBoxChecked)
                            {
                                switch (jobManager.LastStatus)
                                {
                                    case JobStatus.NoTablesFound:
                                        OptionsStorage.Current.WarnNoTables = false;
                                        OptionsStorage.Current.IsModified = true;
                                        break;
                                    case JobStatus.NoImagesFound:
                                        OptionsStorage.Current.WarnNoImages = false;
                                        OptionsStorage.Current.IsModified = true;
                                        break;
                                }
                            }
                        }
                    }

                    // Runs after the status message in interactive mode, and right after the job
                    // loop in batch mode.
                    jobManager.OfferLaunch();

                    break;
                }
            }
            // This cleanup is reached only when nothing aborted earlier, because each early return
            // deletes the temp file itself.
            UpdateUI();

            File.Delete(tempPath);

            //If the call was from Office we need to close the application:
            if (OfficeCalledType == OfficeCalledType.Pdf)
            {
                // A PDF conversion started from Office closes the main window once the jobs are
                // done.
                Exit();
            }
        }

        /// <summary>
        /// Returns null for a verified user, so callers must treat null as no watermark. Otherwise
        /// it builds a stroked text watermark at 45 degrees, with text taken from a resource string
        /// that has the product name filled in.
        /// </summary>
        public TextWatermark GetTrialTextWatermark()
        {
            TextWatermark wm = null;
            if (!app.VerifyUser())
            {
                wm = new TextWatermark
                {
                    Angle = 45,
                    Color = Color.FromArgb(170, 202, 223),
                    Text = Utilities.ProcessResourceTags(global::BelsaTra.App.Properties.strings.TrialWatermarkText, app.ProductName),
                    Url = @"http://www.BelsaTra.example/",
                    Stroke = true,
                    LineWeight = 3,
                    SerifFont = false,
                    Background = false,
                };
            }
            return wm;
        }

        /// <summary>
        /// Deletes a directory, retrying for as long as the user picks Retry after an IOException
        /// or UnauthorizedAccessException. Returns true when the directory is gone or never
        /// existed, and false only when the user cancels. Other exception types propagate to the
        /// caller. A non-recursive call on a non-empty directory raises IOException and so lands in
        /// the retry prompt.
        /// </summary>
        private bool DirectoryDelete(string path, bool recursive)
        {
            while (true)
            {
                try
                {
                    if (Directory.Exists(path))
                    {
                        Directory.Delete(path, recursive);
                    }
                }
                catch (IOException ex)
                {
                    // The exception text is shown as is. Retry goes back to the existence check
                    // and tries the delete again.
                    if (SolidMessageBox.Show(this, ex.Message, pdfViewer1.PopupTitle,
                                             MessageBoxButtons.RetryCancel,
                                             MessageBoxIcon.Error) == DialogResult.Cancel)
                    {
                        return false;
                    }
                    continue;
                }
                catch (UnauthorizedAccessException ex)
                {
                    if (SolidMessageBox.Show(this, ex.Message, pdfViewer1.PopupTitle,
                                             MessageBoxButtons.RetryCancel,
                                             MessageBoxIcon.Error) == DialogResult.Cancel)
                    {
                        return false;
                    }
                    continue;
                }
                break; // No exceptions.
            }
            return true;
        }

        /// <summary>
        /// Uses the same retry pattern as DirectoryDelete for a single file. A missing file counts
        /// as success, and the loop repeats after each Retry until the delete succeeds or the user
        /// cancels.
        /// </summary>
        private bool FileDelete(string path)
        {
            while (true)
            {
                try
                {
                    if (File.Exists(path))
                    {
                        File.Delete(path);
                    }
                }
                catch (IOException ex)
                {
                    if (SolidMessageBox.Show(this, ex.Message, pdfViewer1.PopupTitle,
                                             MessageBoxButtons.RetryCancel,
                                             MessageBoxIcon.Error) == DialogResult.Cancel)
                    {
                        return false;
                    }
                    continue;
                }
                catch (UnauthorizedAccessException ex)
                {
                    if (SolidMessageBox.Show(this, ex.Message, pdfViewer1.PopupTitle,
                                             MessageBoxButtons.RetryCancel,
                                             MessageBoxIcon.Error) == DialogResult.Cancel)
                    {
                        return false;
                    }
                    continue;
                }
                break; // No exceptions.
            }
            return true;
        }

        /// <summary>
        /// Progress from both converters goes through the same DoProgress handler.
        /// </summary>
        private void solidConverterPdf_Progress(object sender, ProgressEventArgs e)
        {
            DoProgress(e);
        }

        private void pdfToPdfAConverter_Progress(object sender, ProgressEventArgs e)
        {
            DoProgress(e);
        }

        /// <summary>
        /// Warnings are split: this converter's go to DoWarnings, while the PDF/A converter's go to
        /// DoPdfAWarnings.
        /// </summary>
        private void solidConverterPdf_Warning(object sender, WarningEventArgs e)
        {
            DoWarnings(e);
        }

        private void pdfToPdfAConverter_Warning(object sender, WarningEventArgs e)
        {
            DoPdfAWarnings(e);
        }

        /// <summary>
        /// Shows the modal options dialog with the given default and visible panels, passing None
        /// through to OptionsForm.Create unchanged. OCR languages are supplied only when the
        /// running application is the scanner variant; otherwise null is passed.
        /// </summary>
        private DialogResult ShowOptions(OptionPanels defaultPanel = OptionPanels.None, OptionPanels visiblePanels = OptionPanels.None)
        {
            StringsArray ocrLanguages = null;

            if (capabilities.SolidApplication == SolidApplication.Scanner)
            {
                ocrLanguages = SolidFramework.Imaging.Ocr.Languages;
            }
            OptionsForm form = OptionsForm.Create(capabilities, defaultPanel, visiblePanels, Properties.Resources.options_feature_image, ocrLanguages);
            DialogResult result = form.ShowDialog(this);
            if (result == DialogResult.OK)
            {
                // A stored language code that differs from myLanguage after OK triggers a restart
                // path. It resets the OCR language to a fixed code, warns the user, sets
                // bShouldRestart and closes the window. It returns Cancel so callers such as
                // DoConvert stop instead of continuing on a closing form.
                if (myLanguage != OptionsStorage.Current.LanguageCode)
                {
                    OptionsStorage.Current.OcrLanguageID = "au";
                    OptionsStorage.Current.IsModified = true;
                    SolidMessageBox.Show(this, strings.RestartWarning, app.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    // Set a flag that will cause SolidScanner and BelsaTra to re-spawn
                    bShouldRestart = true;
                    Close();
                    return DialogResult.Cancel;
                }
                // Only an accepted dialog without a language change refreshes the UI. Cancel
                // returns without touching it.
                UpdateUI();
            }
            return result;
        }

        /// <summary>
        /// Place everything in here that needs to run to finish cleanup
        /// before the main form closes.  It should only exist when the
        /// main is closing.
        /// </summary>
        private void Exit()
        {
            Close();
        }

        #region Events

        /// <summary>
        /// This event may arrive on another thread. The handler re-posts itself to the UI thread
        /// with BeginInvoke and returns, so UpdateUI runs only there. pdfViewer1_PagesChanged and
        /// pdfViewer1_Changed use the same pattern.
        /// </summary>
        private void Thumbnails_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (InvokeRequired)
            {
                BeginInvoke(new MethodThumbnails_SelectedIndexChanged(Thumbnails_SelectedIndexChanged), new object[] { sender, e });
                return;
            }
            UpdateUI();
        }

        /// <summary>
        /// Unlike the three handlers that check InvokeRequired, this one and the marquee handler
        /// call UpdateUI directly.
        /// </summary>
        private void Thumbnails_ClipboardChanged(object sender, ClipboardEventArgs e)
        {
            UpdateUI();
        }

        private void pdfViewer1_PagesChanged(object sender, PagesChangedEventArgs e)
        {
            if (InvokeRequired)
            {
                BeginInvoke(new MethodpdfViewer1_PagesChanged(pdfViewer1_PagesChanged), new object[] { sender, e });
                return;
            }
            UpdateUI();
        }

        private void pdfViewer1_Changed(object sender, ModelChangedEventArgs e)
        {
            if (InvokeRequired)
            {
                BeginInvoke(new MethodpdfViewer1_Changed(pdfViewer1_Changed), new object[] { sender, e });
                return;
            }
            UpdateUI();
        }

        private void pdfViewer1_MarqueeSelected(object sender, MarqueEventArgs e)
        {
            UpdateUI();
        }

        /// <summary>
        /// Copies the stored creation options onto the converter carried by the request. The shared
        /// settings are applied first. PowerPoint and Word converters also get their own settings,
        /// picked out by as-casts that yield null for any other type.
        /// </summary>
        private void general_CreatorOptionsRequest(object sender, CreatorOptionsRequestArgs e)
        {
            OfficeToPdfConverter officeConverter = e.Converter;
            if (officeConverter != null)
            {
                officeConverter.DocumentProperties = OptionsStorage.Current.IncludeDocumentProperties;
                officeConverter.OptimizeForSize = OptionsStorage.Current.Optimize;
            }

            PowerPointToPdfConverter powerPointConverter = e.Converter as PowerPointToPdfConverter;
            if (powerPointConverter != null)
            {
                powerPointConverter.Frames = OptionsStorage.Current.CreateFromPowerPointFrameSlides;
                powerPointConverter.HandoutOrder = OptionsStorage.Current.CreateFromPowerPointHandoutOrder;
                powerPointConverter.IncludeHiddenSlides = OptionsStorage.Current.CreateFromPowerPointIncludeHidden;
                powerPointConverter.PowerPointOutput = OptionsStorage.Current.CreateFromPowerPointOutput;
                powerPointConverter.SlidesPerPage = OptionsStorage.Current.CreateFromPowerPointSlidesPerPage;
                powerPointConverter.Tagged = OptionsStorage.Current.CreateFromPowerPointIncludeTags;
            }

            WordToPdfConverter wordConverter = e.Converter as WordToPdfConverter;
            if (wordConverter != null)
            {
                wordConverter.Bookmarks = OptionsStorage.Current.CreateFromWordBookmarks;
                wordConverter.Comments = OptionsStorage.Current.CreateFromWordIncludeComments;
                wordConverter.Tagged = OptionsStorage.Current.CreateFromWordIncludeTags;
            }
        }

        #endregion

        // Individual Tab commands

        #region FILE Commands

        private void DoOpenClick()
        {
            // Commands stay disabled while either open path runs, including any dialog it shows.
            DisableCommands();
            if (ThumbnailsOnly)
            {
                OpenFilesFromDialog(strings.ImportFileFilter);
            }
            else
            {
                OpenPDFFiles(true);
            }
            EnableCommands();
        }

        private void MenuPanelButtonOpen_Click(object sender, EventArgs e)
        {
            // BeginInvoke lets the click handler return before the open dialog runs; the work
            // happens on a later pass of the UI message loop. Save, Save As, Close, Close All,
            // Options and Exit follow the same pattern.
            BeginInvoke(new MethodDoOpenClick(DoOpenClick));
        }

        private void MenuPanelButtonSave_Click(object sender, EventArgs e)
        {
            BeginInvoke(new MethodSaveFile(SaveFile));
        }

        private void MenuPanelButtonSaveAs_Click(object sender, EventArgs e)
        {
            BeginInvoke(new MethodSaveFileAs(SaveFileAs));
        }

        private void MenuPanelButtonClose_Click(object sender, EventArgs e)
        {
            // Thumbnails-only mode closes the thumbnails model rather than the viewer's current
            // file.
            if (ThumbnailsOnly)
            {
                BeginInvoke(new MethodCloseThumbnailsModel(CloseThumbnailsModel));
            }
            else
            {
                BeginInvoke(new MethodCloseFile(CloseFile));
            }
        }

        private void DoCloseAll()
        {
            // The start page is shown only when closing every file was not cancelled.
            if (CloseAllFiles() == DialogResult.Cancel)
            {
                // The user canceled the operation, 
                // because they have modified one or more models and didn't want to save / discard changes.
                return;
            }
            ShowStartPage();
        }

        private void MenuPanelButtonCloseAll_Click(object sender, EventArgs e)
        {
            BeginInvoke(new MethodDoCloseAll(DoCloseAll));
        }

        private void DoShowOptions()
        {
            // Office-launched sessions get the same default and visible panels as the conversion
            // prompt. Thumbnails-only mode gets the default panel with None for visible panels.
            // Ordinary use passes None for both.
            if (this.OfficeCalledType != OfficeCalledType.None)
            {
                ShowOptions(GetDefaultOptionsPanel(), GetVisibleOptionsPanels());
            }
            else if (ThumbnailsOnly)
            {
                ShowOptions(GetDefaultOptionsPanel(), OptionPanels.None);
            }
            else
            {
                ShowOptions(OptionPanels.None, OptionPanels.None);
            }
        }


        private void MenuPanelButtonOptions_Click(object sender, EventArgs e)
        {
            BeginInvoke(new MethodDoShowOptions(DoShowOptions));
        }

        private void MenuPanelButtonExit_Click(object sender, EventArgs e)
        {
            BeginInvoke(new MethodNoArguments(Exit));
        }

        private void quickRedoButton_Click(object sender, EventArgs e)
        {
            // The viewer's model is used when present, otherwise the thumbnails view's. Every undo
            // and redo handler below makes the same choice.
            PagesModel model = pdfViewer1.Model;
            if (model == null)
            {
                model = thumbnailsView.Model;
            }

            // Check to see if the button was pressed, as opposed to the dropdown.
            if (!QuickToolStripSplitButtonRedo.DropDownButtonPressed)
            {
                // The Redo button was clicked, so we redo the last undone action.
                model.Redo();
                UpdateUI();
            }
        }

        private void quickUndoButton_Click(object sender, EventArgs e)
        {
            PagesModel model = pdfViewer1.Model;
            if (model == null)
            {
                model = thumbnailsView.Model;
            }

            // Check to see if the button was pressed, as opposed to the dropdown.
            if (!QuickToolStripSplitButtonUndo.DropDownButtonPressed)
            {
                // The Undo button was clicked, so we undo the last action.
                model.Undo();
                UpdateUI();
            }
        }

        private void quickUndoButton_DropDownOpening(object sender, EventArgs e)
        {
            // This removes the operation names that are already there, so we don't continually add to the same list.
            QuickToolStripSplitButtonUndo.DropDownItems.Clear();
            PagesModel model = pdfViewer1.Model;


            if (model == null)
            {
                model = thumbnailsView.Model;
            }

            // Items are added in the stack's enumeration order. The click handler relies on this,
            // because the position of the clicked item decides how many steps are undone.
            foreach (TransactionCollection item in model.UndoStack)
            {
                        Operation operation = item.Operation;
                        QuickToolStripSplitButtonUndo.DropDownItems.Add(operation.Name);
            }
        }

        private void quickUndoButton_DropDownItemClicked(object sender, ToolStripItemClickedEventArgs e)
        {
            PagesModel model = pdfViewer1.Model;
            if (model == null)
            {
                model = thumbnailsView.Model;
            }
            // Counts the items above the selected one, then undoes one more than that count.
            // Example: picking the third entry gives itemsToUndo = 2, and the loop runs for i = 0,
            // 1 and 2, undoing three operations so the picked one is included.
            int itemsToUndo = 0;

            foreach (ToolStripItem item in QuickToolStripSplitButtonUndo.DropDownItems)
            {
                if (item.Selected == true)
                {
                    break;
                }
                itemsToUndo++;
            }
            for (int i = 0; i <= itemsToUndo; i++)
            {
                        model.Undo();
            }
            UpdateUI();
        }

        private void quickRedoButton_DropDownOpening(object sender, EventArgs e)
        {
            PagesModel model = pdfViewer1.Model;
            if (model == null)
            {
                model = thumbnailsView.Model;
            }

            // Cleared first so repeated openings rebuild the list instead of appending to it.
            QuickToolStripSplitButtonRedo.DropDownItems.Clear();

            // This loop adds each operation name to the dropdown list, so the user can see all possible redo actions.
            foreach (TransactionCollection item in model.RedoStack)
            {
                Operation operation = item.Operation;
                QuickToolStripSplitButtonRedo.DropDownItems.Add(operation.Name);
            }
        }

        private void quickRedoButton_DropDownItemClicked(object sender, ToolStripItemClickedEventArgs e)
        {
            PagesModel model = pdfViewer1.Model;
            if (model == null)
            {
                model = thumbnailsView.Model;
            }
            // Uses the same counting as the undo drop-down. Example: picking the first entry gives
            // itemsToRedo = 0 and exactly one Redo.
            int itemsToRedo = 0;

            foreach (ToolStripItem item in QuickToolStripSplitButtonRedo.DropDownItems)
            {
                if (item.Selected == true)
                {
                    break;
                }
                itemsToRedo++;
            }

            for (int i = 0; i <= itemsToRedo; i++)
            {
                        model.Redo();
            }
            UpdateUI();
        }

        private void quickSaveButton_Click(object sender, EventArgs e)
        {
            BeginInvoke(new MethodNoArguments(SaveFile));
        }
        #endregion

        #region Edit Panel commands

        private void ToolStripButtonPaste_Click(object sender, EventArgs e)
        {
            Paste();
        }

        private void ToolStripButtonCut_Click(object sender, EventArgs e)
        {
            Cut();
        }

        private void ToolStripButtonCopy_Click(object sender, EventArgs e)
        {
            // Copy is posted with BeginInvoke, while Paste and Cut run directly inside their
            // clicks.
            BeginInvoke(new MethodNoArguments(Copy));
        }

        #endregion

        #region HOME Panel commands

        private void ToolStripButtonSearch_Click(object sender, EventArgs e)
        {
            pdfViewer1.ShowSearchToolbar();
        }

        private void ToolStripButtonProperties_Click(object sender, EventArgs e)
        {
            pdfViewer1.DocumentProperties(DocumentPropertiesTab.Origin);
        }

        #endregion

        #region Convert Panel Commands

        private void batchConvertButton_Click(object sender, EventArgs e)
        {
            BeginInvoke(new MethodNoArguments(DoBatchConvertButton));
        }

        private void DoBatchConvertButton()
        {
            // Batch mode suppresses the password, page-range and final status prompts inside
            // DoConvert. No selection is used.
            DisableCommands();
            DoConvert(true, false);
            EnableCommands();
        }
        #endregion

        #region Options Panel Commands

        private void ToolStripComboBoxOCR_SelectedIndexChanged(object sender, EventArgs e)
        {
            // A selected item that is not an OcrComboItem leaves the OCR language unchanged.
            // IsModified is set only while inUpdateUI is zero, so changes made while that counter
            // is nonzero are not flagged for saving. Every option control below uses the same
            // guard.
            OcrComboItem item = ToolStripComboBoxOCR.SelectedItem as OcrComboItem;
            if (item != null)
            {
                OptionsStorage.Current.OcrLanguageID = item.Code;
            }
            if (inUpdateUI == 0)
            {
                OptionsStorage.Current.IsModified = true; //make sure the setting gets saved
            }
        }

        private void ToolStripComboBoxReconstructionMode_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Indexes 0, 1 and 2 map to fixed, reflowable and proportional layout, in that order.
            // Any other index, such as -1 when nothing is selected, keeps the stored mode.
            switch (ToolStripComboBoxReconstructionMode.SelectedIndex)
            {
                case 0:
                    OptionsStorage.Current.ReconstructionMode = ReconstructionMode.FixedLayout;
                    break;
                case 1:
                    OptionsStorage.Current.ReconstructionMode = ReconstructionMode.ReflowableLayout;
                    break;
                case 2:
                    OptionsStorage.Current.ReconstructionMode = ReconstructionMode.ProportionalLayout;
                    break;
            }
            if (inUpdateUI == 0)
            {
                OptionsStorage.Current.IsModified = true; //make sure the setting gets saved
            }
        }

        private void ToolStripCheckBoxPromptOptions_CheckedChanged(object sender, EventArgs e)
        {
            OptionsStorage.Current.PromptForOptions = ToolStripCheckBoxPromptOptions.Checked;
            if (inUpdateUI == 0)
            {
                OptionsStorage.Current.IsModified = true; //make sure the setting gets saved
            }
        }

        private void ToolStripCheckBoxPromptPageRange_CheckedChanged(object sender, EventArgs e)
        {
            OptionsStorage.Current.PromptForPageRange = ToolStripCheckBoxPromptPageRange.Checked;
            if (inUpdateUI == 0)
            {
                OptionsStorage.Current.IsModified = true; //make sure the setting gets saved
            }
        }

        private void ToolStripCheckBoxDetectTables_CheckedChanged(object sender, EventArgs e)
        {
            OptionsStorage.Current.DetectTables = ToolStripCheckBoxDetectTables.Checked;
            if (inUpdateUI == 0)
            {
                OptionsStorage.Current.IsModified = true; //make sure the setting gets saved
            }
        }

        /// <summary>
        /// The Word, HTML and PowerPoint launch check boxes all write the same LaunchAssociated
        /// option, so whichever changed last decides it.
        /// </summary>
        private void ToolStripCheckBoxLaunchWord_CheckedChanged(object sender, EventArgs e)
        {
            OptionsStorage.Current.LaunchAssociated = ToolStripCheckBoxLaunchWord.Checked;
            if (inUpdateUI == 0)
            {
                OptionsStorage.Current.IsModified = true; //make sure the setting gets saved
            }
        }

        private void ToolStripCheckBoxLaunchHtml_CheckedChanged(object sender, EventArgs e)
        {
            OptionsStorage.Current.LaunchAssociated = ToolStripCheckBoxLaunchHtml.Checked;
            if (inUpdateUI == 0)
            {
                OptionsStorage.Current.IsModified = true; //make sure the setting gets saved
            }
        }

        private void ToolStripCheckBoxLaunchPowerPoint_CheckedChanged(object sender, EventArgs e)
        {
            OptionsStorage.Current.LaunchAssociated = ToolStripCheckBoxLaunchPowerPoint.Checked;
            if (inUpdateUI == 0)
            {
                OptionsStorage.Current.IsModified = true; //make sure the setting gets saved
            }
        }

        private void ToolStripCheckBoxNonTableContent_CheckedChanged(object sender, EventArgs e)
        {
            OptionsStorage.Current.ConvertContent = ToolStripCheckBoxNonTableContent.Checked;
            if (inUpdateUI == 0)
            {
                OptionsStorage.Current.IsModified = true; //make sure the setting gets saved
            }
        }
        #endregion
    }
}
