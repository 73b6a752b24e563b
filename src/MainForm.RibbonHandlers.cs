/*
 * Handles the main form's ribbon options, command buttons, keyboard shortcuts, drag-and-drop,
 * thumbnail import and closing. Most option handlers copy a control's value into
 * OptionsStorage.Current and set IsModified only when inUpdateUI is zero, so values the form sets
 * itself while refreshing are stored without being flagged as edits. Some handlers then call
 * UpdateUI to redraw the ribbon from the stored options. Command buttons queue their work with
 * BeginInvoke instead of running it inside the click event. Dropped files are filtered by a
 * droppable-extension list or a shell print verb before HandleDroppedFiles runs, and closing
 * offers a save, releases the scanners, clears temp folders and can relaunch the process with /r.
 */
using System;
using System.Drawing;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Globalization;
using System.IO;
using System.Diagnostics;
using BelsaTra.App;
using SolidFramework.Pdf;
using SolidFramework.Forms;
using SolidFramework.Plumbing;
using SolidFramework.Model.Pdf.Pages;
using Syncfusion.Windows.Forms.Tools;
using SolidFramework.Imaging;
using SolidFramework.Converters;
using Syncfusion.Windows.Forms.Tools.XPMenus;
using BelsaTra.App.Options;

namespace BelsaTra.Program
{
    public partial class MainForm
    {
        private void ToolStripCheckBoxTablesSingleSheet_CheckedChanged(object sender, EventArgs e)
        {
            OptionsStorage.Current.SingleSheet = ToolStripCheckBoxTablesSingleSheet.Checked;
            // inUpdateUI is nonzero while the form sets controls from code, so those changes store
            // the value but leave IsModified alone; the option handlers below use the same guard.
            if (inUpdateUI == 0)
                OptionsStorage.Current.IsModified = true;
        }

        private void ToolStripCheckBoxLaunchExcel_CheckedChanged(object sender, EventArgs e)
        {
            OptionsStorage.Current.LaunchAssociated = ToolStripCheckBoxLaunchExcel.Checked;
            if (inUpdateUI == 0)
                OptionsStorage.Current.IsModified = true;
        }

        private void ToolStripComboBoxPDFACompliance_SelectedIndexChanged(object sender, EventArgs e)
        {
            // The as-cast gives null when nothing is selected or the item is of another type; the
            // stored mode then stays unchanged, but IsModified can still be set.
            PdfAComplianceComboItem item = ToolStripComboBoxPDFACompliance.SelectedItem as PdfAComplianceComboItem;
            if (item != null)
                OptionsStorage.Current.PdfAValidationMode = item.Mode;

            if (inUpdateUI == 0)
                OptionsStorage.Current.IsModified = true;
        }

        private void ToolStripComboBoxScanPDFACompliance_SelectedIndexChanged(object sender, EventArgs e)
        {
            PdfAComplianceComboItem item = ToolStripComboBoxScanPDFACompliance.SelectedItem as PdfAComplianceComboItem;
            if (item != null)
            {
                // Choosing None only clears PdfACreateAlways and leaves the previously stored
                // PdfAValidationMode as it was; any other entry turns creation on and stores that
                // entry's mode.
                if (item.Mode == ValidationMode.None)
                    OptionsStorage.Current.PdfACreateAlways = false;
                else
                {
                    OptionsStorage.Current.PdfACreateAlways = true;
                    OptionsStorage.Current.PdfAValidationMode = item.Mode;
                }
            }

            if (inUpdateUI == 0)
                OptionsStorage.Current.IsModified = true;
        }

        private void ToolStripCheckBoxPDFASearchableText_CheckedChanged(object sender, EventArgs e)
        {
            OptionsStorage.Current.PdfAAddSearchableLayer = ToolStripCheckBoxPDFASearchableText.Checked;
            if (inUpdateUI == 0)
                OptionsStorage.Current.IsModified = true;
            // UpdateUI runs after the option is stored, so the ribbon is redrawn from the new
            // value.
            UpdateUI();
        }

        private void ToolStripComboBoxPDFASearchableOCR_SelectedIndexChanged(object sender, EventArgs e)
        {
            OcrComboItem item = ToolStripComboBoxPDFASearchableOCR.SelectedItem as OcrComboItem;
            if (item != null)
                OptionsStorage.Current.OcrLanguageID = item.Code;

            if (inUpdateUI == 0)
                OptionsStorage.Current.IsModified = true;
        }

        private void ToolStripComboBoxHTMLSplit_SelectedIndexChanged(object sender, EventArgs e)
        {
            HtmlNavigationComboItem item = ToolStripComboBoxHTMLSplit.SelectedItem as HtmlNavigationComboItem;
            if (item != null)
                OptionsStorage.Current.HtmlNavigation = item.Mode;

            if (inUpdateUI == 0)
                OptionsStorage.Current.IsModified = true;
            UpdateUI();
            // When MultipleFiles is picked and HtmlSingleUsing has no bits set, ticking the pages
            // check box fires its handler, which adds PagesCountOnly. The inUpdateUI test keeps
            // this from happening during a UI refresh.
            if (item != null && item.Mode == HtmlNavigation.MultipleFiles && OptionsStorage.Current.HtmlSingleUsing == 0 && inUpdateUI == 0)
                ToolStripCheckBoxHTMLPages.Checked = true;
        }

        private void ToolStripCheckBoxHTMLPages_CheckedChanged(object sender, EventArgs e)
        {
            // HtmlSingleUsing is a set of flags, and each check box adds or removes only its own
            // bit. Example: with BookmarksOnly set, ticking pages gives BookmarksOnly |
            // PagesCountOnly; unticking both afterwards leaves zero.
            if (ToolStripCheckBoxHTMLPages.Checked)
                OptionsStorage.Current.HtmlSingleUsing |= HtmlSplittingUsing.PagesCountOnly;
            else
                OptionsStorage.Current.HtmlSingleUsing &= ~HtmlSplittingUsing.PagesCountOnly;

            if (inUpdateUI == 0)
                OptionsStorage.Current.IsModified = true;
            // When the last bit has been cleared by the user, the split combo is reset to its
            // first entry, and that combo's handler then stores the entry's mode.
            if (OptionsStorage.Current.HtmlSingleUsing == 0 && inUpdateUI == 0)
                ToolStripComboBoxHTMLSplit.SelectedIndex = 0;
        }

        private void ToolStripCheckBoxHTMLBookmarks_CheckedChanged(object sender, EventArgs e)
        {
            if (ToolStripCheckBoxHTMLBookmarks.Checked)
                OptionsStorage.Current.HtmlSingleUsing |= HtmlSplittingUsing.BookmarksOnly;
            else
                OptionsStorage.Current.HtmlSingleUsing &= ~HtmlSplittingUsing.BookmarksOnly;

            if (inUpdateUI == 0)
                OptionsStorage.Current.IsModified = true;
            // Same reset as in the pages handler, triggered when unticking bookmarks leaves no bit
            // set.
            if (OptionsStorage.Current.HtmlSingleUsing == 0 && inUpdateUI == 0)
                ToolStripComboBoxHTMLSplit.SelectedIndex = 0;
        }

        private void ToolStripCheckBoxHTMLHeadings_CheckedChanged(object sender, EventArgs e)
        {
            if (ToolStripCheckBoxHTMLHeadings.Checked)
                OptionsStorage.Current.HtmlSingleUsing |= HtmlSplittingUsing.HeaderingOnly;
            else
                OptionsStorage.Current.HtmlSingleUsing &= ~HtmlSplittingUsing.HeaderingOnly;

            if (inUpdateUI == 0)
                OptionsStorage.Current.IsModified = true;
            // Same reset, triggered when unticking headings leaves HtmlSingleUsing at zero.
            if (OptionsStorage.Current.HtmlSingleUsing == 0 && inUpdateUI == 0)
                ToolStripComboBoxHTMLSplit.SelectedIndex = 0;
        }

        private void ToolStripRadioButtonHTMLSplitPages_CheckedChanged(object sender, EventArgs e)
        {
            // A radio button raises CheckedChanged both when it is checked and when it is
            // unchecked. Only the newly checked one writes HtmlMultipleUsing, which holds a single
            // value rather than combined flags, so the one losing its check does not overwrite it.
            if (ToolStripRadioButtonHTMLSplitPages.Checked)
            {
                OptionsStorage.Current.HtmlMultipleUsing = HtmlSplittingUsing.PagesCountOnly;
                if (inUpdateUI == 0)
                    OptionsStorage.Current.IsModified = true;
            }
        }

        private void ToolStripRadioButtonHTMLSplitBookmarks_CheckedChanged(object sender, EventArgs e)
        {
            if (ToolStripRadioButtonHTMLSplitBookmarks.Checked)
            {
                OptionsStorage.Current.HtmlMultipleUsing = HtmlSplittingUsing.BookmarksOnly;
                if (inUpdateUI == 0)
                    OptionsStorage.Current.IsModified = true;
            }
        }

        private void ToolStripRadioButtonHTMLSplitHeadings_CheckedChanged(object sender, EventArgs e)
        {
            if (ToolStripRadioButtonHTMLSplitHeadings.Checked)
            {
                OptionsStorage.Current.HtmlMultipleUsing = HtmlSplittingUsing.HeaderingOnly;
                if (inUpdateUI == 0)
                    OptionsStorage.Current.IsModified = true;
            }
        }

        private void ToolStripConvertButton_ButtonClick(object sender, EventArgs e)
        {
            // BeginInvoke posts DoConvert to the form's message queue, so the conversion starts
            // after this click handler has returned.
            BeginInvoke(new MethodNoArguments(DoConvert));
        }

        private void ToolStripConvertButton_Click(object sender, EventArgs e)
        {
        }

        private void ToolStripConvertButton_DropDownOpening(object sender, EventArgs e)
        {
            // Every target is enabled first and then only the entry for the current converterType
            // is disabled, so the list never offers the converter that is already selected; a
            // converterType outside these eight cases leaves all of them enabled.
            ToolStripConvertMenuItemPDFtoWord.Enabled = true;
            ToolStripMenuItemPDFtoPowerPoint.Enabled = true;
            ToolStripMenuItemPDFtoExcel.Enabled = true;
            ToolStripMenuItemPDFtoText.Enabled = true;
            ToolStripMenuItemPDFtoHTML.Enabled = true;
            ToolStripMenuItemExtractData.Enabled = true;
            ToolStripMenuItemExtractImages.Enabled = true;
            ToolStripMenuItemPDFtoPDFA.Enabled = true;

            switch (converterType)
            {
                case ConverterType.PDFtoWord:
                    ToolStripConvertMenuItemPDFtoWord.Enabled = false;
                    break;
                case ConverterType.PDFtoExcel:
                    ToolStripMenuItemPDFtoExcel.Enabled = false;
                    break;
                case ConverterType.PDFtoText:
                    ToolStripMenuItemPDFtoText.Enabled = false;
                    break;
                case ConverterType.PDFtoHTML:
                    ToolStripMenuItemPDFtoHTML.Enabled = false;
                    break;
                case ConverterType.ExtractData:
                    ToolStripMenuItemExtractData.Enabled = false;
                    break;
                case ConverterType.ExtractImages:
                    ToolStripMenuItemExtractImages.Enabled = false;
                    break;
                case ConverterType.PDFtoPowerPoint:
                    ToolStripMenuItemPDFtoPowerPoint.Enabled = false;
                    break;
                case ConverterType.PDFtoPDFA:
                    ToolStripMenuItemPDFtoPDFA.Enabled = false;
                    break;
            }
        }

        private void ToolStripConvertOnlyButton_Click(object sender, EventArgs e)
        {
            BeginInvoke(new MethodNoArguments(DoConvert));
        }

        private void ToolStripConvertMenuItemPDFtoWord_Click(object sender, EventArgs e)
        {
            // These menu handlers each pass a fixed ConverterType to SetConverter and start no
            // conversion themselves.
            SetConverter(ConverterType.PDFtoWord);
        }

        private void ToolStripMenuItemPDFtoPowerPoint_Click(object sender, EventArgs e)
        {
            SetConverter(ConverterType.PDFtoPowerPoint);
        }

        private void ToolStripMenuItemPDFtoExcel_Click(object sender, EventArgs e)
        {
            SetConverter(ConverterType.PDFtoExcel);
        }

        private void ToolStripMenuItemPDFtoHTML_Click(object sender, EventArgs e)
        {
            SetConverter(ConverterType.PDFtoHTML);
        }

        private void ToolStripMenuItemPDFtoText_Click(object sender, EventArgs e)
        {
            SetConverter(ConverterType.PDFtoText);
        }

        private void ToolStripMenuItemExtractData_Click(object sender, EventArgs e)
        {
            SetConverter(ConverterType.ExtractData);
        }

        private void ToolStripMenuItemExtractImages_Click(object sender, EventArgs e)
        {
            SetConverter(ConverterType.ExtractImages);
        }

        private void ToolStripMenuItemPDFtoPDFA_Click(object sender, EventArgs e)
        {
            SetConverter(ConverterType.PDFtoPDFA);
        }

        private void ToolStripInsertPDF_Click(object sender, EventArgs e)
        {
            BeginInvoke(new MethodNoArguments(InsertPDF));
        }

        private void ToolStripButtonInsertImage_Click(object sender, EventArgs e)
        {
            BeginInvoke(new MethodNoArguments(InsertImage));
        }

        private void ToolStripCheckBoxScanSearchable_CheckedChanged(object sender, EventArgs e)
        {
            // Writes the same PdfAAddSearchableLayer option as
            // ToolStripCheckBoxPDFASearchableText, so both check boxes edit one stored value.
            OptionsStorage.Current.PdfAAddSearchableLayer = ToolStripCheckBoxScanSearchable.Checked;
            if (inUpdateUI == 0)
                OptionsStorage.Current.IsModified = true;
            UpdateUI();
        }

        private void ToolStripComboBoxScanOCR_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Both scan OCR combos and the PDF/A OCR combo write the same OcrLanguageID.
            OcrComboItem item = ToolStripComboBoxScanOCR.SelectedItem as OcrComboItem;
            if (item != null)
                OptionsStorage.Current.OcrLanguageID = item.Code;

            if (inUpdateUI == 0)
                OptionsStorage.Current.IsModified = true;
        }

        private void ToolStripComboBoxScanScanOCR_SelectedIndexChanged(object sender, EventArgs e)
        {
            OcrComboItem item = ToolStripComboBoxScanScanOCR.SelectedItem as OcrComboItem;
            if (item != null)
                OptionsStorage.Current.OcrLanguageID = item.Code;

            if (inUpdateUI == 0)
                OptionsStorage.Current.IsModified = true;
        }

        private void ToolStripRadioButtonImageImages_CheckedChanged(object sender, EventArgs e)
        {
            // Images and Pages together store one boolean: Images checked means true, Pages
            // checked means false.
            OptionsStorage.Current.ExtractImages = ToolStripRadioButtonImageImages.Checked;
            if (inUpdateUI == 0)
                OptionsStorage.Current.IsModified = true;
            UpdateUI();
        }

        private void ToolStripRadioButtonImagePages_CheckedChanged(object sender, EventArgs e)
        {
            // Both handlers fire on a switch and agree on the result. Going from Images to Pages:
            // unchecking Images stores false, and checking Pages stores !true, which is also
            // false.
            OptionsStorage.Current.ExtractImages = !ToolStripRadioButtonImagePages.Checked;
            if (inUpdateUI == 0)
                OptionsStorage.Current.IsModified = true;
            UpdateUI();
        }

        private void ToolStripComboBoxImageDPI_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Stores the combo's index rather than a DPI number, so the stored value depends on
            // the order of the combo's items.
            OptionsStorage.Current.ComboBoxImageDPIIndex = ToolStripComboBoxImageDPI.SelectedIndex;
            if (inUpdateUI == 0)
                OptionsStorage.Current.IsModified = true;
        }

        private void MenuPanelButtonCreate_Click(object sender, EventArgs e)
        {
            BeginInvoke(new MethodNoArguments(CreatePDFUI));
        }

        private void StartButtonCreatePDF_Click(object sender, EventArgs e)
        {
            BeginInvoke(new MethodNoArguments(CreatePDFUI));
        }

        private void StartButtonCombinePDF_Click(object sender, EventArgs e)
        {
            BeginInvoke(new MethodNoArguments(CombinePDFUI));
        }

        private void DoOpenFilesMultiple()
        {
            // Wraps OpenPDFFiles(true) in a method with no arguments so it fits the
            // MethodNoArguments delegate passed to BeginInvoke.
            OpenPDFFiles(true);
        }

        private void StartButtonOpen_Click(object sender, EventArgs e)
        {
            BeginInvoke(new MethodNoArguments(DoOpenFilesMultiple));
        }

        private void ToolStripConvertExitButton_Click(object sender, EventArgs e)
        {
            BeginInvoke(new MethodNoArguments(Exit));
        }

        private void pdfViewer1_PostSaveProcessing(object sender, SolidFramework.Model.Pdf.Pages.PostSaveProcessingEventArgs e)
        {
            // Passes the saved model and whether it was untitled, together with the current PDF/A
            // creation and validation options, on to PostSaveProcessing.
            PostSaveProcessing(e.Model, e.WasUntitled, OptionsStorage.Current.PdfACreateAlways, OptionsStorage.Current.PdfAValidationMode);
        }

        private void DoHelp()
        {
            // Returns at once while the form is disabled, which also makes F1 do nothing at that
            // time.
            if (!Enabled)
                return;

            // The About dialog can toggle EnableLogging, so the value is read before and after the
            // modal dialog. Only when it changes is startupControl laid out again, app logging
            // updated and the new setting pushed to scanners, if scanners exist.
            bool old = app.AppData.EnableLogging;

            About about = new About(app, capabilities, "www.pdfconverter.example", "http://www.pdfconverter.example/products.htm?product=" + capabilities.SolidApplication.ToString(), "http://www.pdfconverter.example/documentation.htm?product=" + capabilities.SolidApplication.ToString());
            about.ShowDialog(this);

            bool now = app.AppData.EnableLogging;
            if (old != now)
            {
                this.startupControl.Relayout();
                app.UpdateLogging();
                if (scanners != null)
                    scanners.EnableLogging(now);
            }
            UpdateUI();
        }

        private void MainForm_DragEnter(object sender, DragEventArgs e)
        {
            // The drop is refused outright when drag-and-drop is disabled, the data holds no file
            // list, or OfficeCalledType is anything other than None.
            bool ok = dragAndDropEnabled;
            
            ok &= e.Data.GetDataPresent(DataFormats.FileDrop);
            ok &= OfficeCalledType == OfficeCalledType.None;
            if (ok)
            {
                bool accepted = false;
                Array files = (System.Array)e.Data.GetData(DataFormats.FileDrop);
                List<string> droppableTypes = GetDroppableTypes();
                bool doPDF = false;
                int sdamCount = 0;
                // A file qualifies if its lower-cased extension is in the droppable list, if PDF
                // creation is possible and the shell offers a print verb for it, or if it is an
                // .sdam file. One qualifying file is enough to accept the whole drop.
                foreach (string droppedFile in files)
                {
                    string droppedFileExt = Path.GetExtension(droppedFile).ToLower(CultureInfo.InvariantCulture);
                    bool validExtension = false;

                    if (droppableTypes.Contains(droppedFileExt))
                    {
                        accepted = true;
                        validExtension = true;
                    }

                    // Convert to PDF file types
                    if(droppedFileExt.ToLower() != ".pdf")
                    {
                        // doPDF is set from the creation capabilities whenever a non-PDF file is
                        // seen and is not reset by later files, so it reflects every file seen up
                        // to this point.
                        doPDF = capabilities.WordtoPDF | capabilities.PowerPointtoPDF | capabilities.SolidPDFCreator;
                    }

                    if (!validExtension)
                    {
                        if (doPDF)
                        {
                            // ProcessStartInfo.Verbs lists the shell verbs registered for the
                            // file's type; a PRINT verb, compared without regard to case, makes an
                            // otherwise unlisted file acceptable. Files that do not exist are
                            // never checked.
                            ProcessStartInfo printCheck = new ProcessStartInfo(droppedFile);
                            if (File.Exists(droppedFile))
                            {
                                foreach (string verb in printCheck.Verbs)
                                {
                                    if (verb.ToUpperInvariant() == "PRINT")
                                    {
                                        accepted = true;
                                        validExtension = true;
                                        break;
                                    }
                                }
                            }
                        }
                    }

                    // Each .sdam file counts toward sdamCount, and the drop is accepted for it
                    // even when the extension is not in the droppable list.
                    if(droppedFileExt.ToUpperInvariant() == ".SDAM")
                    {
                        accepted = true;
                        sdamCount++;
                    }
                }

                // Example: dropping a.sdam and b.sdam gives sdamCount 2, so accepted is cleared
                // even if other files in the drop qualified.
                if (sdamCount > 1)
                    accepted = false;

                if (accepted)
                {
                    // Copy is reported when doPDF is set and Move otherwise; this sets the drag
                    // feedback, while the files themselves are handled in MainForm_DragDrop.
                    e.Effect = doPDF ? DragDropEffects.Copy : DragDropEffects.Move;
                    return;
                }
            }
            e.Effect = DragDropEffects.None;
        }

        private void MainForm_DragDrop(object sender, DragEventArgs e)
        {
            // Repeats DragEnter's checks for enabled drag-and-drop, a file list and
            // OfficeCalledType, then filters each file again by extension list and print verb
            // without looking at capabilities or the .sdam count.
            if(e.Data.GetDataPresent(DataFormats.FileDrop) && OfficeCalledType == OfficeCalledType.None && dragAndDropEnabled)
            {
                Array files = (System.Array)e.Data.GetData(DataFormats.FileDrop);
                if (files != null)
                {
                    List<string> filesToOpen = new List<string>();
                    List<string> droppableTypes = GetDroppableTypes();
                    for (int i = 0; i < files.Length; i++)
                    {
                        // GetValue(i).ToString() turns each array element into its path string.
                        string droppedFile = files.GetValue(i).ToString();
                        string droppedFileExt = Path.GetExtension(droppedFile).ToLower(CultureInfo.InvariantCulture);

                        // If it's not a valid image, document or html file 
                        if (!droppableTypes.Contains(droppedFileExt))
                        {
                            ProcessStartInfo printCheck = new ProcessStartInfo(droppedFile);
                            if (File.Exists(droppedFile))
                            {
                                foreach (string verb in printCheck.Verbs)
                                {
                                    if (verb.ToUpperInvariant() == "PRINT")
                                    {
                                        filesToOpen.Add(droppedFile);
                                        break;
                                    }
                                }
                            }
                        }
                        else
                        {
                            // Don't add empty files to the list of files to open
                            if (!String.IsNullOrEmpty(droppedFile))
                            {
                                filesToOpen.Add(droppedFile);
                            }
                        }

                        // An .sdam file is added here whether or not either branch above added it.
                        if(droppedFileExt.ToUpperInvariant() == ".SDAM")
                        {
                            filesToOpen.Add(droppedFile);
                        }
                    }

                    if (filesToOpen.Count > 0)
                    {
                        // Called only when at least one file passed the filters.
                        HandleDroppedFiles(filesToOpen);
                    }
                }
            }
        }

        private void MainPanelButtonUnlock_Click(object sender, EventArgs e)
        {
            BeginInvoke(new MethodNoArguments(DoMainPanelButtonUnlock));
        }

        private void DoMainPanelButtonUnlock()
        {
            // The modal UserInput dialog blocks until it is closed, and UpdateUI then redraws the
            // form from the application's current state.
            UserInput userInput = new UserInput(this.app);
            userInput.ShowDialog();
            UpdateUI();
        }        
        
        protected override bool ProcessCmdKey(ref Message message, Keys keys)
        {
            // The base class gets the key first; returning true tells Windows Forms the key was
            // handled.
            if (base.ProcessCmdKey(ref message, keys))
                return true;

            // No shortcut runs while disableCount is positive.
            if (disableCount > 0)
                return false;

            // Keys.Modifiers masks Shift, Ctrl and Alt, and Keys.KeyCode masks the key itself, so
            // Escape and F1 work only with no modifier and the keys below only with Ctrl alone;
            // Ctrl+Shift+N, for example, does nothing here.
            if ((keys & Keys.Modifiers) == Keys.None)
            {
                if ((keys & Keys.KeyCode) == Keys.Escape)
                {
                    pdfViewer1.ClearSelections();
                    return true;
                }

                if ((keys & Keys.KeyCode) == Keys.F1)
                {
                    DoHelp();
                    return true;
                }
            }
            if ((keys & Keys.Modifiers) == Keys.Control)
            {
                if ((keys & Keys.KeyCode) == Keys.D1)
                {
                    // Ctrl+1 selects the seventh entry of the zoom combo by index, so its effect
                    // depends on that list's order.
                    pdfViewer1.ZoomScaleComboBox.SelectedIndex = 6;
                    return true;
                }                
                if ((keys & Keys.KeyCode) == Keys.D)
                {
                    pdfViewer1.DocumentProperties(SolidFramework.Forms.DocumentPropertiesTab.General);
                    return true;
                }
                if ((keys & Keys.KeyCode) == Keys.N)
                {
                    CreatePDFUI();
                    return true;
                }
                                
                // Ctrl+F4 closes the file only when OfficeCalledType is None; otherwise the key
                // falls through and false is returned.
                if ((keys & Keys.KeyCode) == Keys.F4 && OfficeCalledType == OfficeCalledType.None)
                {
                    CloseFile();
                    return true;
                }
            }

            return false;
        }

        private void OpenThumbnailsFile(string path, int position, bool isImageFromScanner)
        {
            // Logs the path, the insert position and whether the file came from a scanner, then
            // the elapsed seconds at the end, so each insert produces two log lines.
            Logging.Instance.WriteLine(path + " Position:" + position.ToString() + (isImageFromScanner ? " (Scanner)" : ""));
            DateTime tick = DateTime.Now;
            int rotationApplied = 0;
            if (isImageFromScanner)
            {
                // The image is opened only to read WasAutoRotated and is disposed by the using
                // block before the file is added as a page source. If reading fails, the message
                // is shown and rotationApplied stays 0, so no rotation is applied.
                using (SolidFramework.Imaging.Image image = SolidFramework.Imaging.Image.Create(path))
                {
                    try
                    {
                        rotationApplied = (int)image.WasAutoRotated;
                    }
                    catch (Exception exc)
                    {
                        SolidFramework.Forms.SolidMessageBox.Show(this, exc.Message, app.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                    }
                }
            }

            // The source is created with the permission flags listed and string.Empty as the last
            // argument. A null result skips insertion and rotation, but the elapsed time is still
            // logged.
            IPageSource source = this.thumbnailsView.Model.CreateSource(path, AccessPermissions.Extraction | AccessPermissions.Print
                                | AccessPermissions.FillInAcroFormFields
                                | AccessPermissions.AccessibilityExtraction
                                | AccessPermissions.FilePrinting, string.Empty);

            if (source != null)
            {
                // The Past operation is executed with position and source to insert the file's
                // pages at position.
                thumbnailsView.Model.GetOperation(ModelOperation.Past).Execute(position, source);
                if (isImageFromScanner && rotationApplied != 0)
                {
                    // Only the page at position, the first one inserted, is given the rotation.
                    IPageHolder pageHolder = thumbnailsView.Model.GetPageHolder(position);
                    // WasAutoRotated is mapped to a clockwise view angle: 90 stays 90, 180 or -180
                    // becomes 180, and -90 becomes 270. Any other nonzero value throws
                    // InvalidOperationException.
                    switch (rotationApplied)
                    {
                        case 90:
                            pageHolder.ViewRotate = 90;
                            break;
                        case 180:
                        case -180:
                            pageHolder.ViewRotate = 180;
                            break;
                        case -90:
                            pageHolder.ViewRotate = 270;
                            break;
                        default:
                            throw new InvalidOperationException();
                    }
                    // The thumbnail is regenerated so it shows the new ViewRotate.
                    pageHolder.GenerateThumbnail();
                }
            }
            TimeSpan elapsed = DateTime.Now - tick;
            Logging.Instance.WriteLine(elapsed.TotalSeconds.ToString() + " seconds");
        }

        private DialogResult OpenImageFilesForWord()
        {
            SolidOpenFileDialog openFileDialog = new SolidOpenFileDialog(this);
            
            openFileDialog.Filter = global.ImportImageFilter;
            openFileDialog.Multiselect = true;
            if (openFileDialog.ShowDialog() == DialogResult.OK)
            {
                // Insertion starts at the first selected page if there is one, and otherwise after
                // the last page. Example: with 5 pages and none selected, pagePosition is 5; a
                // 2-page file then moves it to 7, so the files keep the order in which they were
                // chosen.
                int pagePosition = thumbnailsView.Model.PagesCount;
                if (this.thumbnailsView.Model.Selection.Count > 0)
                    pagePosition = this.thumbnailsView.Model.Selection[0];

                // Commands are disabled while the files are inserted and enabled again afterwards;
                // thumbnailsWorkChanged then records that the page set changed.
                this.DisableCommands();

                foreach (string path in openFileDialog.FileNames)
                {
                    int before = thumbnailsView.Model.PagesCount;
                    this.OpenThumbnailsFile(path, pagePosition, false);

                    int pagesAdded = thumbnailsView.Model.PagesCount - before;
                    pagePosition += pagesAdded;
                }
                this.EnableCommands();
                this.thumbnailsWorkChanged = true;
            }
            else
                return DialogResult.Cancel;
            return DialogResult.OK;
        }

        private DialogResult OpenFilesFromDialog(string filter)
        {
            SolidOpenFileDialog openFileDialog = new SolidOpenFileDialog(this);
            openFileDialog.Multiselect = true;
            openFileDialog.Filter = filter;
            // The position is worked out before the dialog is shown, from the first selected page
            // or else the page count, and advances by the number of pages each file adds.
            int pagePosition = this.thumbnailsView.Model.PagesCount;
            if (this.thumbnailsView.Model.Selection.Count > 0)
                pagePosition = this.thumbnailsView.Model.Selection[0];
            else
                if (this.thumbnailsView.Model.PagesCount > 0)
                    pagePosition = this.thumbnailsView.Model.PagesCount;
            if (openFileDialog.ShowDialog() == DialogResult.OK)
            {
                this.DisableCommands();
                foreach (string path in openFileDialog.FileNames)
                {
                    int before = thumbnailsView.Model.PagesCount;
                    this.OpenThumbnailsFile(path, pagePosition, false);
                    // lastImportFolder ends up as the folder of the last file in FileNames.
                    this.lastImportFolder = Path.GetDirectoryName(path);
                    int pagesAdded = thumbnailsView.Model.PagesCount - before;
                    pagePosition += pagesAdded;
                }
                // scanOptimization is reset to Unknown after files are imported from disk.
                this.scanOptimization = ImageType.Unknown;
                this.EnableCommands();
                this.thumbnailsWorkChanged = true;
            }
            else
                return DialogResult.Cancel;
            return DialogResult.OK;
        }

        private void MainForm_EnabledChanged(object sender, EventArgs e)
        {
            thumbnailsView.BackColor = this.BackColor;
        }

        private void MainForm_FormClosing(object sender, FormClosingEventArgs e)
        {
            // isClosing is set inside lock(this) and is not cleared if the close is cancelled
            // below.
            lock (this)
            {
                isClosing = true;
            }

            // The ribbon state is saved before any save prompt, so it is kept even if closing is
            // then cancelled.
            ribbonControlAdv1.SaveState();
            if (this.ThumbnailsOnly)
            {
                // In thumbnails-only mode, CloseThumbnailsModel decides whether closing goes on;
                // false cancels it, and otherwise the model is closed and detached from the view.
                if (!CloseThumbnailsModel())
                {
                    e.Cancel = true;
                    return;
                }
                else if (thumbnailsView.Model != null)
                {
                    thumbnailsView.Model.Close();
                    thumbnailsView.Model = null;
                }
            }
            else
            {
                System.Windows.Forms.DialogResult result;
                if (pdfViewer1.Model != null)
                {
                    // OfferSaveIfModified lets the user save; Cancel keeps the form open, and any
                    // other result goes on to close the viewer.
                    result = pdfViewer1.OfferSaveIfModified();

                    if (result == System.Windows.Forms.DialogResult.Cancel)
                    {
                        e.Cancel = true;
                        return;
                    }
                }
                pdfViewer1.Close();
            }

            if (scanners != null)
            {
                // The scan notification handler is detached before the scanners are closed and
                // disposed.
                scanners.ScanNotification -= new EventHandler<ScanEventArgs>(scanners_ScanNotification);
                scanners.Close();
                scanners.Dispose();
            }

            string tempFolder = Utilities.GetWorkerTempFolder(Process.GetCurrentProcess().Id);
            if (Directory.Exists(tempFolder))
            {
                // The htmlimages subfolder is always removed. The worker temp folder itself is
                // deleted only when nothing else is left in it, and any failure in either is
                // ignored so closing goes on.
                string tempImagesFolder = Path.Combine(tempFolder, "htmlimages");
                try
                {
                    if (Directory.Exists(tempImagesFolder))
                        Directory.Delete(tempImagesFolder, true);
                }
                catch (Exception)
                { }

                // Files are counted in all subfolders, so the temp folder is removed only when
                // nothing at all is left in it.
                if (Directory.GetFiles(tempFolder, "*.*", SearchOption.AllDirectories).Length == 0)
                {
                    try
                    {
                        Directory.Delete(tempFolder, true);
                    }
                    catch (Exception)
                    { }
                }
            }

            // When the macro engine is active, OfferExit is called on it as part of closing.
            if (MacroEngine.IsActive)
            {
                MacroEngine.Instance.OfferExit();
            }

            if (bShouldRestart)
            {
                // A restart launches the current executable again with the /r argument, unless its
                // path contains .vshost; it is only reached when nothing above cancelled the
                // close.
                string filepath = Process.GetCurrentProcess().MainModule.FileName;
                if (!filepath.Contains(".vshost"))
                {
                    Process process = new Process();
                    process.StartInfo.FileName = filepath;
                    process.StartInfo.Arguments = "/r";

                    process.Start();
                }
            }
        }
    }
}
