/*
 * Sets up the converter-facing parts of the main form: it picks the active converter and restyles
 * the convert buttons, runs the Convert and Scan buttons, rebuilds the File menu and the two
 * context menus each time they open, and extracts pages on a worker thread. SetConverter is the
 * central step. It stores converterType and defaultPanel, copies text, tooltip and image from the
 * matching menu item onto whichever convert button the product uses, then calls UpdateUI and hands
 * the macro engine the current component list. The context menus read that button back through the
 * GetConvertButton getters. Page extraction passes extractPath and extractProgress to DoExtraction
 * through the form instance. The encoding and MRU handlers write to OptionsStorage.Current and
 * raise IsModified when a stored value actually changes.
 */
using System;
using System.CodeDom;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Threading;
using System.Windows.Forms;
using SolidFramework;
using SolidFramework.Forms;
using SolidFramework.Plumbing;
using BelsaTra.App.Options;
using BelsaTra.App;
using SolidFramework.Converters.Plumbing;

namespace BelsaTra.Program
{
    public partial class MainForm
    {
        /// <summary>
        /// Set the converter mode (for magic handling of other forms).
        /// Set the appropriate text and tooltip for convert button.
        /// Set the appropriate image for the convert buttons.
        /// </summary>
        /// <param name="converterType"></param>
        private void SetConverter(ConverterType converterType)
        {
            // These three locals gather the chosen menu item's text, tooltip and image. The first
            // switch picks their source and the second switch decides which button receives them.
            var converterMenuText = String.Empty;
            var toolTipText = String.Empty;
            Image image = null;
            this.converterType = converterType;
            // Each converter type maps to its own menu item and to a default options panel stored
            // in defaultPanel. Any value not listed throws InvalidOperationException.
            switch (this.converterType)
            {
                case ConverterType.PDFtoWord:
                    converterMenuText = ToolStripConvertMenuItemPDFtoWord.Text;
                    toolTipText = ToolStripConvertMenuItemPDFtoWord.ToolTipText;
                    image = ToolStripConvertMenuItemPDFtoWord.Image;
                    defaultPanel = OptionPanels.WordAsProducer;
                    break;
                case ConverterType.PDFtoExcel:
                    converterMenuText = ToolStripMenuItemPDFtoExcel.Text;
                    toolTipText = ToolStripMenuItemPDFtoExcel.ToolTipText;
                    image = ToolStripMenuItemPDFtoExcel.Image;
                    defaultPanel = OptionPanels.ExcelAsProducer;
                    break;
                case ConverterType.PDFtoText:
                    converterMenuText = ToolStripMenuItemPDFtoText.Text;
                    toolTipText = ToolStripMenuItemPDFtoText.ToolTipText;
                    image = ToolStripMenuItemPDFtoText.Image;
                    defaultPanel = OptionPanels.TextAsProducer;
                    break;
                case ConverterType.PDFtoHTML:
                    converterMenuText = ToolStripMenuItemPDFtoHTML.Text;
                    toolTipText = ToolStripMenuItemPDFtoHTML.ToolTipText;
                    image = ToolStripMenuItemPDFtoHTML.Image;
                    defaultPanel = OptionPanels.HTMLAsProducer;
                    break;
                case ConverterType.ExtractData:
                    converterMenuText = ToolStripMenuItemExtractData.Text;
                    toolTipText = ToolStripMenuItemExtractData.ToolTipText;
                    image = ToolStripMenuItemExtractData.Image;
                    defaultPanel = OptionPanels.XmlAsProducer;
                    break;
                case ConverterType.ExtractImages:
                    converterMenuText = ToolStripMenuItemExtractImages.Text;
                    toolTipText = ToolStripMenuItemExtractImages.ToolTipText;
                    image = ToolStripMenuItemExtractImages.Image;
                    defaultPanel = OptionPanels.ImagesAsProducer;
                    break;
                case ConverterType.PDFtoPowerPoint:
                    converterMenuText = ToolStripMenuItemPDFtoPowerPoint.Text;
                    toolTipText = ToolStripMenuItemPDFtoPowerPoint.ToolTipText;
                    image = ToolStripMenuItemPDFtoPowerPoint.Image;
                    defaultPanel = OptionPanels.PowerPointAsProducer;
                    break;
                case ConverterType.PDFtoPDFA:
                    converterMenuText = ToolStripMenuItemPDFtoPDFA.Text;
                    toolTipText = ToolStripMenuItemPDFtoPDFA.ToolTipText;
                    image = ToolStripMenuItemPDFtoPDFA.Image;
                    defaultPanel = OptionPanels.PdfAAsProducer;
                    break;
                default:
                    throw new InvalidOperationException();
            }
            // The single-format products, SolidPDFToWord and SolidPDFConverter, hide the drop-down
            // ToolStripConvertButton and use ToolStripConvertOnlyButton plus the startup control's
            // button. SolidPDFCreator and any other value use the drop-down button.
            switch (capabilities.SolidApplication)
            {
                case SolidApplication.SolidPDFToWord:
                case SolidApplication.SolidPDFConverter:
                    ToolStripConvertButton.Visible = false;
                    ToolStripConvertOnlyButton.Text = converterMenuText;
                    ToolStripConvertOnlyButton.ToolTipText = toolTipText;
                    ToolStripConvertOnlyButton.Image = image;
                    startupControl.ConvertButton.Text = " " + converterMenuText;
                    ToolStripConvertOnlyButton.Visible = true;

                    // The target is the startup button's current image height, and the width is
                    // scaled by the same factor to keep the aspect ratio. For example, a 32x32
                    // image with a 48-pixel target gives a factor of 1.5 and a 48x48 bitmap. A
                    // 16-wide, 24-high image with a 16-pixel target gives about 0.667 and a width
                    // of 10 after truncation.
                    Image imageSized = image;
                    int heightTarget = startupControl.ConvertButton.Image.Height;
                    // When the heights already match, the menu item's own image object goes to the
                    // startup button unchanged.
                    if (imageSized.Height != heightTarget)
                    {
                        float adjustment = 1f * heightTarget / imageSized.Height;
                        int newWidth = (int)(image.Width * adjustment);
                        // The new bitmap keeps the source pixel format. Every call at a different
                        // height draws a fresh bitmap.
                        imageSized = new Bitmap(newWidth, heightTarget, image.PixelFormat);
                        // The three high-quality settings apply to the single DrawImage call,
                        // which stretches the whole source image into the new bitmap.
                        var g = Graphics.FromImage(imageSized);
                        g.CompositingQuality = System.Drawing.Drawing2D.CompositingQuality.HighQuality;
                        g.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.HighQuality;
                        g.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.HighQualityBicubic;
                        g.DrawImage(image, new Rectangle(0, 0, newWidth, heightTarget));
                        g.Dispose();
                    }
                    startupControl.ConvertButton.Image = imageSized;
                    break;
                case SolidApplication.SolidPDFCreator:
                default:
                    ToolStripConvertOnlyButton.Visible = false;
                    ToolStripConvertButton.Text = converterMenuText;
                    ToolStripConvertButton.ToolTipText = toolTipText;
                    ToolStripConvertButton.Image = image;
                    ToolStripConvertButton.Visible = true;
                    break;
            }
            // UpdateUI runs only after the buttons are restyled, so it sees the new converterType.
            // The macro engine is then given this form and the component list as it stands now.
            UpdateUI();
            MacroEngine.Instance.SetCurrentForm(this, GetExtraStuff());
        }

        /// <summary>
        /// These three getters return the image, text or tooltip of the button that
        /// IsSingleFormatConverter selects. The context menus use them to label and decorate their
        /// convert entries.
        /// </summary>
        private System.Drawing.Image GetConvertButtonImage()
        {
            if (IsSingleFormatConverter)
            {
                return ToolStripConvertOnlyButton.Image;
            }
            return ToolStripConvertButton.Image;
        }

        private string GetConvertButtonText()
        {
            if (IsSingleFormatConverter)
            {
                return ToolStripConvertOnlyButton.Text;
            }
            return ToolStripConvertButton.Text;
        }
        private string GetConvertButtonToolTipText()
        {
            if (IsSingleFormatConverter)
            {
                return ToolStripConvertOnlyButton.ToolTipText;
            }
            return ToolStripConvertButton.ToolTipText;
        }

        private void MenuPanelButtonPrint_Click(object sender, EventArgs e)
        {
            pdfViewer1.FitAndPrint();
        }

        private void MenuPanelButtonProperties_Click(object sender, EventArgs e)
        {
            pdfViewer1.DocumentProperties();
        }

        /// <summary>
        /// The selected item's Encoding is stored as its code page. IsModified is raised only while
        /// inUpdateUI is zero, so a selection made while it is nonzero changes the stored value
        /// without flagging it.
        /// </summary>
        private void toolStripTextOptionsEncoding_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (toolStripTextOptionsEncoding.SelectedItem != null)
            {
                OptionsStorage.Current.TextEncoding = (toolStripTextOptionsEncoding.SelectedItem as EncodingComboItem).Encoding.CodePage;
                if (inUpdateUI == 0)
                {
                    OptionsStorage.Current.IsModified = true;
                }
            }
        }

        /// <summary>
        /// Follows the same rule as the text encoding handler but stores the code page into
        /// EncodingPage.
        /// </summary>
        private void toolStripDataOptionsEncoding_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (toolStripDataOptionsEncoding.SelectedItem != null)
            {
                OptionsStorage.Current.EncodingPage = (toolStripDataOptionsEncoding.SelectedItem as EncodingComboItem).Encoding.CodePage;
                if (inUpdateUI == 0)
                {
                    OptionsStorage.Current.IsModified = true;
                }
            }
        }

        #region Convert
        /// <summary>
        /// BeginInvoke posts the work to the message queue, so this click handler returns before
        /// the file dialog opens.
        /// </summary>
        private void ConvertButton_Click(object sender, EventArgs e)
        {
            BeginInvoke(new MethodNoArguments(DoConvertButton));
        }

        private void DoConvertButton()
        {
            // Only one file may be picked. Any result other than OK leaves the tab, the converter
            // and the buttons as they were.
            var success = OpenPDFFiles(multiple: false);
            if (success != System.Windows.Forms.DialogResult.OK)
            {
                return;
            }
            // Every product switches to the Home tab. SolidPDFToWord selects PDFtoWord and
            // SolidPDFConverter selects PDFtoPDFA, then the single convert button gets focus.
            // Other products select PDFtoWord and open the drop-down.
            switch (capabilities.SolidApplication)
            {
                case SolidApplication.SolidPDFToWord:
                    {
                        ribbonControlAdv1.SelectedTab = ToolStripTabItemHome;
                        SetConverter(ConverterType.PDFtoWord);
                        UpdateUI();
                        ToolStripConvertOnlyButton.Select();
                    }
                    break;
                case SolidApplication.SolidPDFConverter:
                    {
                        ribbonControlAdv1.SelectedTab = ToolStripTabItemHome;
                        SetConverter(ConverterType.PDFtoPDFA);
                        UpdateUI();
                        ToolStripConvertOnlyButton.Select();
                    }
                    break;
                case SolidApplication.SolidPDFCreator:
                default:
                    {
                        ribbonControlAdv1.SelectedTab = ToolStripTabItemHome;
                        SetConverter(ConverterType.PDFtoWord);
                        UpdateUI();
                        // This runs the same handler the DropDownOpening event would, with a null
                        // sender and null arguments, before the drop-down is shown at offset 0,0
                        // of the button's parent strip.
                        ToolStripConvertButton_DropDownOpening(null, null);
                        ToolStripConvertButton.DropDown.Show(ToolStripConvertButton.GetCurrentParent(), 0, 0);
                        ToolStripConvertButton.Select();
                    }
                    break;
            }
        }
        #endregion Convert

        #region Scan
        private void ScanButton_Click(object sender, EventArgs e)
        {
            // The scanning work is posted with BeginInvoke, so it starts after the click handler
            // has returned.
            BeginInvoke(new MethodNoArguments(DoScanningWork));
        }

        private void DoScanButton()
        {
            ribbonControlAdv1.SelectedTab = ToolStripTabItemInsert;
        }
        #endregion Scan

        #region FileMenu
        /// <summary>
        /// Runs every time the File menu opens. It clears the auxiliary items and rebuilds them
        /// from the MRU list, so they always match the current document and options.
        /// </summary>
        private void OfficeMenu_Opening(object sender, CancelEventArgs e)
        {
            #region AuxItems
            ribbonControlAdv1.OfficeMenu.AuxItems.Clear();
            // currentPath stays null when no model is loaded. GetList receives it along with a
            // limit of 10 entries and the stored MRU list.
            string currentPath = null;
            if (pdfViewer1.Model != null)
            {
                currentPath = pdfViewer1.Model.OriginalPath;
            }
            // In thumbnails-only mode the separators and Properties are hidden here. The
            // recent-documents block below is also skipped.
            if (ThumbnailsOnly)
            {
                toolStripSeparator1.Visible = false;
                toolStripSeparator2.Visible = false;
                MenuPanelButtonProperties.Visible = false;
            }
            IList<string> histories = mruManager.GetList(10, OptionsStorage.Current.MRUList, currentPath);
            // The recent list appears only when it has entries, OfficeCalledType is None and the
            // form is not in thumbnails-only mode.
            if (histories.Count > 0 && OfficeCalledType == OfficeCalledType.None && !ThumbnailsOnly)
            {
                var label = new ToolStripLabel();
                label.Text = global.Recent_Documents;
                label.TextAlign = ContentAlignment.MiddleLeft;
                label.Font = new Font(SystemFonts.MenuFont, FontStyle.Bold);
                this.ribbonControlAdv1.OfficeMenu.AuxItems.Add(label);
                ToolStripSeparator sep = new System.Windows.Forms.ToolStripSeparator();
                this.ribbonControlAdv1.OfficeMenu.AuxItems.Add(sep);
                // i numbers the item names from 1, giving MostRecentlyUsedMenuItem1,
                // MostRecentlyUsedMenuItem2 and so on. Each button shows only the file name, while
                // its Tag keeps the full path.
                var i = 1;
                foreach (var history in histories)
                {
                    var toolStripButtonMRUMenu = new ToolStripButton();
                    toolStripButtonMRUMenu.TextImageRelation = TextImageRelation.ImageBeforeText;
                    toolStripButtonMRUMenu.Text = Path.GetFileName(history);
                    toolStripButtonMRUMenu.Tag = history;
                    toolStripButtonMRUMenu.ImageAlign = ContentAlignment.MiddleLeft;
                    toolStripButtonMRUMenu.Image = startupControl.MRUImage;
                    toolStripButtonMRUMenu.Width = 200;
                    toolStripButtonMRUMenu.Click += new EventHandler(MRUItem_Click);
                    toolStripButtonMRUMenu.Name = "MostRecentlyUsedMenuItem" + i;
                    this.ribbonControlAdv1.OfficeMenu.AuxItems.Add(toolStripButtonMRUMenu);
                    i++;
                }
            }
            #endregion AuxItems

            // Make sure it fits the content, fixed width is fairly ugly.
            ribbonControlAdv1.OfficeMenu.MainPanel.MinimumSize = new Size(135, 0);
            // A minimum width of 135 with a height of 0 sets a floor on the width only, and
            // AutoSize lets the menu grow past it.
            ribbonControlAdv1.OfficeMenu.AutoSize = true;

            // Important - this must be called whenever the main menu is opened.
            MacroEngine.Instance.SetCurrentForm(this, GetExtraStuff());
        }

        // Return all the components that form the user interface of the UI
        // including buttons on the main form.
        List<Component> GetExtraStuff()
        {
            // The five surrogate buttons come first, then the main items, then the auxiliary
            // items. Because the auxiliary items are rebuilt on each opening, the list holds the
            // MRU buttons present at the time of the call.
            List<Component> components = new List<Component>();
            components.Add(this.surrogateHelpButton);
            components.Add(this.surrogateConvertOptionsLauncherButton);
            components.Add(this.surrogateConvertToWordOptionsLauncherButton);
            components.Add(this.surrogateScanToPDFOptionsLauncherButton);
            components.Add(this.surrogateScanToWordOptionsLauncherButton);

            foreach (ToolStripItem component in ribbonControlAdv1.OfficeMenu.MainItems)
            {
                components.Add(component);
            }

            foreach (ToolStripItem component in ribbonControlAdv1.OfficeMenu.AuxItems)
            {
                components.Add(component);
            }
            return components;
        }
        #endregion FileMenu

        #region ContextMenu
        /// <summary>
        /// Each opening first strips items tagged "Custom" from the previous opening and then
        /// inserts new ones at index 0. With both entries present, the order from the top is Copy,
        /// Convert, separator, then the menu's own items.
        /// </summary>
        private void PageViewContextMenu_Opening(object sender, CancelEventArgs e)
        {
            var menu = sender as ContextMenuStrip;
            var toRemove = new List<ToolStripItem>();
            foreach (ToolStripItem item in menu.Items)
            {
                if (item.Tag != null)
                {
                    // A non-string Tag becomes null here, so such items are kept.
                    var tag = item.Tag as string;
                    if (tag == "Custom")
                    {
                        toRemove.Add(item);
                    }
                }
            }
            // Removal happens in a second pass because removing from menu.Items while it is being
            // enumerated would invalidate the enumerator.
            foreach (var item in toRemove)
            {
                menu.Items.Remove(item);
            }

            var sep = new System.Windows.Forms.ToolStripSeparator();
            sep.Name = "myToolStripSeparator";
            sep.Tag = "Custom";
            sep.Size = new System.Drawing.Size(6, 25);
            menu.Items.Insert(0, sep);

            // Convert and Copy are enabled only when the viewer model has at least one page
            // selection.
            var selectionExists = pdfViewer1.Model.PageSelections != null && pdfViewer1.Model.PageSelections.Count > 0;

            // There is no convert entry in PDF/A mode. Otherwise its text fills
            // ExtractSelectedContent with the current convert button text, and it uses that
            // button's image.
            if (converterType != ConverterType.PDFtoPDFA)
            {
                var toolStripMenuItemConvert = new System.Windows.Forms.ToolStripMenuItem();
                toolStripMenuItemConvert.Name = "myConvertStripMenuItem";
                toolStripMenuItemConvert.Tag = "Custom";
                toolStripMenuItemConvert.Size = new System.Drawing.Size(174, 22);
                toolStripMenuItemConvert.Text = String.Format(global.ExtractSelectedContent, GetConvertButtonText());
                toolStripMenuItemConvert.Image = GetConvertButtonImage();
                toolStripMenuItemConvert.Enabled = selectionExists;
                toolStripMenuItemConvert.Click += new EventHandler(this.myConvertStripMenuItem_Click);
                menu.Items.Insert(0, toolStripMenuItemConvert);
            }

            // Copy is added only when OfficeCalledType is None. Its Ctrl+C shortcut is shown on
            // the item.
            if (OfficeCalledType == OfficeCalledType.None)
            {
                var toolStripMenuItemCopy = new System.Windows.Forms.ToolStripMenuItem();
                toolStripMenuItemCopy.Name = "myCopyStripMenuItem";
                toolStripMenuItemCopy.Tag = "Custom";
                toolStripMenuItemCopy.ShortcutKeys = Keys.C | Keys.Control;
                toolStripMenuItemCopy.Size = new System.Drawing.Size(174, 22);
                toolStripMenuItemCopy.Text = global.Copy_command;
                toolStripMenuItemCopy.Enabled = selectionExists;
                toolStripMenuItemCopy.Click += new EventHandler(this.myCopyStripMenuItem_Click);
                menu.Items.Insert(0, toolStripMenuItemCopy);
            }
        }

        /// <summary>
        /// Uses the same strip-and-reinsert pattern as the page view menu. With everything enabled,
        /// the order from the top is Convert, Extract pages, separator, then the menu's own items.
        /// </summary>
        private void ThumbnailsContextMenu_Opening(object sender, CancelEventArgs e)
        {
            var menu = sender as ContextMenuStrip;
            var toRemove = new System.Collections.Generic.List<ToolStripItem>();
            foreach (ToolStripItem item in menu.Items)
            {
                if (item.Tag != null)
                {
                    var tag = item.Tag as string;
                    if (tag == "Custom")
                    {
                        toRemove.Add(item);
                    }
                }
            }
            foreach (var item in toRemove)
            {
                menu.Items.Remove(item);
            }
            // The separator is tagged "Custom" as well, so the next opening removes it together
            // with the entries.
            if (capabilities.PDFtoWord || capabilities.PDFtoPDFA)
            {
                var sep = new ToolStripSeparator();
                sep.Name = "myToolStripSeparator";
                sep.Size = new Size(6, 25);
                sep.Tag = "Custom";
                menu.Items.Insert(0, sep);
            }
            // Entries here depend on thumbnail selection, not on the page view's selections.
            var selectionExists = pdfViewer1.Thumbnails.SelectedItems.Count > 0;
            // Extract pages needs an editable viewer, non-null ReadOnlyInfo and an authentication
            // mode of Owner or OwnerPrint. Any other mode omits the entry.
            if (capabilities.PdfViewerEditable && pdfViewer1.Model.ReadOnlyInfo != null)
            {
                var structureSecurity = pdfViewer1.Model.ReadOnlyInfo.AuthenticationMode == SolidFramework.Pdf.AuthenticationModeType.Owner;

                structureSecurity |= pdfViewer1.Model.ReadOnlyInfo.AuthenticationMode == SolidFramework.Pdf.AuthenticationModeType.OwnerPrint;
                if (structureSecurity)
                {
                    var toolStripMenuItemExtract = new ToolStripMenuItem();
                    toolStripMenuItemExtract.Tag = "Custom";
                    toolStripMenuItemExtract.Name = "myConvertStripMenuItem";
                    toolStripMenuItemExtract.Size = new System.Drawing.Size(174, 22);
                    toolStripMenuItemExtract.Text = global.ExtractPages;
                    toolStripMenuItemExtract.Image = global.document_16x16.ToBitmap();
                    toolStripMenuItemExtract.Enabled = selectionExists;
                    toolStripMenuItemExtract.Click += new EventHandler(this.myExtractStripMenuItem_Click);
                    menu.Items.Insert(0, toolStripMenuItemExtract);
                }
            }

            // The convert entry depends only on the PDFtoWord capability. Its text fills
            // ConvertSelectedPages with the current convert button text.
            if (capabilities.PDFtoWord)
            {
                var toolStripMenuItemConvert = new ToolStripMenuItem();
                toolStripMenuItemConvert.Tag = "Custom";
                toolStripMenuItemConvert.Name = "myConvertStripMenuItem";
                toolStripMenuItemConvert.Size = new System.Drawing.Size(174, 22);
                toolStripMenuItemConvert.Text = String.Format(global.ConvertSelectedPages, GetConvertButtonText());
                toolStripMenuItemConvert.Image = GetConvertButtonImage();
                toolStripMenuItemConvert.Enabled = selectionExists;
                toolStripMenuItemConvert.Click += new EventHandler(this.myConvertStripMenuItem_Click);
                menu.Items.Insert(0, toolStripMenuItemConvert);
            }
        }

        /// <summary>
        /// The extraction is posted so that the menu closes before the save dialog appears.
        /// </summary>
        private void myExtractStripMenuItem_Click(object sender, EventArgs e)
        {
            BeginInvoke(new MethodNoArguments(DoMyExtractStripMenuItem));
        }

        /// <summary>
        /// Asks for a target file, then saves the selected pages on a worker thread while a modal
        /// progress form is shown. It returns only after that thread has ended.
        /// </summary>
        private void DoMyExtractStripMenuItem()
        {
            var dialog = new SolidFramework.Forms.SolidSaveFileDialog(this);
            dialog.Filter = global.ImportFileFilter;

            // An untitled document passes a null current directory. GetOutputDirectory chooses
            // among the target folder list, the current selection and that directory.
            string currentDirectory = null;
            if (!pdfViewer1.Model.IsUntitled)
            {
                currentDirectory = Path.GetDirectoryName(pdfViewer1.OriginalPath);
            }
            var defaultDirectory = OptionsStorage.GetOutputDirectory(
                OptionsStorage.Current.TargetFolderList,
                OptionsStorage.Current.CurrentSelectedFolder,
                currentDirectory,
                pdfViewer1.Model.IsUntitled);

            dialog.InitialDirectory = defaultDirectory;
            // The suggested name fills PagesFromFile_FileName with the current document's file
            // name.
            dialog.FileName = string.Format(global.PagesFromFile_FileName, Path.GetFileName(pdfViewer1.OriginalPath));
            if (dialog.ShowDialog() == DialogResult.Cancel)
            {
                return;
            }
            // Commands are disabled only after the dialog is accepted, so Cancel returns with
            // everything still enabled.
            DisableCommands();
            // Put up progress form
            this.extractProgress = new SolidFramework.Forms.ProgressForm();
            this.extractProgress.SetCylonMode();

            this.extractProgress.DockControl = this.dockControl;

            // Setup the thread
            this.extractPath = dialog.FileName;

            // Start the thread extracting pages
            Thread t = new Thread(new ParameterizedThreadStart(DoExtraction));
            // The worker reads extractPath and extractProgress from the MainForm passed to Start,
            // so both fields are assigned before the thread starts.
            t.Name = "DoMyExtractStripMenuItem DoExtraction";
            t.Start(this);

            // The viewer is silenced and a UI update is pushed for the whole extraction.
            // PopUIUpdate at the end balances PushUIUpdate.
            pdfViewer1.Silent = true;
            PushUIUpdate();
            this.extractProgress.ShowDialog(this);
            // ShowDialog returns once the form closes. This loop then pumps messages every 10 ms
            // until the worker thread exits, so Save has finished before the viewer is
            // un-silenced.
            while (t.IsAlive)
            {
                System.Windows.Forms.Application.DoEvents();
                Thread.Sleep(10);
            }
            // By this point the worker has ended. A cancelled progress form leads to the open
            // document being closed.
            if (this.extractProgress.Cancelled)
            {
                CloseFile(wasCancelled: false);
            }
            pdfViewer1.Silent = false;
            EnableCommands();
            PopUIUpdate(update: true);
        }

        /// <summary>
        /// Runs on the worker thread. It saves the selected pages, overwriting any existing file at
        /// the chosen path, and then closes the progress form.
        /// </summary>
        static void DoExtraction(object arguments)
        {
            // arguments is the MainForm given to Thread.Start. The progress form and the viewer
            // model are both used from this worker thread.
            MainForm main = arguments as MainForm;
            main.pdfViewer1.Model.Save(main.extractPath, overwriteExisting: true, saveAsCopy: false, selectionOnly: true);
            main.extractProgress.Finished();
        }
        private void myConvertStripMenuItem_Click(object sender, EventArgs e)
        {
            BeginInvoke(new MethodNoArguments(DoMyConvertStripMenuItem));
        }

        /// <summary>
        /// DoConvert runs with batchMode false and selection true, between DisableCommands and
        /// EnableCommands, on the UI thread after the post.
        /// </summary>
        private void DoMyConvertStripMenuItem()
        {
            DisableCommands();
            DoConvert(batchMode: false, selection: true);
            EnableCommands();
        }

        /// <summary>
        /// Only the item named toolStripMenuItemCopy is handled here. Its copy runs synchronously
        /// inside the click event, unlike the posted handlers above.
        /// </summary>
        private void Thumbnails_ContextMenuItemClicked(object sender, ToolStripItemClickedEventArgs e)
        {
            if (e.ClickedItem.Name == "toolStripMenuItemCopy")
            {
                DisableCommands();
                DoCopyPagesToClipBoard();
                EnableCommands();
            }
        }

        private void myCopyStripMenuItem_Click(object sender, EventArgs e)
        {
            BeginInvoke(new MethodNoArguments(DoCopyAreaToClipBoard));
        }
        #endregion ContextMenu

        #region PDFViewer
        /// <summary>
        /// Offers each path in list order, with remove left false.
        /// </summary>
        private void OfferToMRU(IList<string> paths)
        {
            foreach (string path in paths)
            {
                OfferToMRU(path);
            }
        }

        /// <summary>
        /// Paths matching a file-list item marked BadItem are never offered, with the match
        /// ignoring case through ToUpperInvariant. Only .pdf paths reach the MRU manager.
        /// IsModified is raised only when the manager reports a change.
        /// </summary>
        private void OfferToMRU(string path, bool remove = false)
        {
            // Do not MRU bad PDFs
            foreach (ListViewItem fileItem in pdfViewer1.FileList.Items)
            {
                var data = fileItem.Tag as FileListData;
                if (data.BadItem)
                {
                    var badPath = data.Path;
                    if (path.ToUpperInvariant() == badPath.ToUpperInvariant())
                    {
                        return;
                    }
                }
            }

            // The extension check ignores case, so "Report.Pdf" passes and "report.pdfx" does not.
            if (Path.GetExtension(path).ToUpperInvariant() == ".PDF")
            {
                if (remove)
                {
                    if (mruManager.Removed(path, OptionsStorage.Current.MRUList))
                    {
                        OptionsStorage.Current.IsModified = true;
                    }
                }
                else
                {
                    // Adding requires the path to be in the viewer's current file list, compared
                    // without regard to case. Otherwise nothing is recorded.
                    var upperPath = path.ToUpperInvariant();
                    var containsPath = false;
                    foreach (ListViewItem item in pdfViewer1.FileList.Items)
                    {
                        var itemPath = (item.Tag as FileListData).Path;
                        if (itemPath.ToUpperInvariant() == upperPath)
                        {
                            containsPath = true;
                            break;
                        }
                    }
                    if (containsPath)
                    {
                        if (mruManager.Opened(path, OptionsStorage.Current.MRUList))
                        {
                            OptionsStorage.Current.IsModified = true;
                        }
                    }
                }
            }
        }
        #endregion PDFViewer

        #region Drag & Drop
        /// <summary>
        /// The starting set is .pdf alone. If any of the three capabilities is present, the whole
        /// dictionary is replaced by SolidEnvironment.SupportedFileTypes, so .pdf stays only if
        /// that dictionary has it. Only the keys are returned, and the descriptions are dropped.
        /// </summary>
        List<string> GetDroppableTypes()
        {
            var supportedTypes = new Dictionary<string, string>();
            supportedTypes.Add(".pdf", "PDF Files");
            if (capabilities.WordtoPDF | capabilities.PowerPointtoPDF | capabilities.SolidPDFCreator)
            {
                supportedTypes = SolidEnvironment.SupportedFileTypes;
            }

            var types = new List<string>();
            foreach (var type in supportedTypes.Keys)
            {
                types.Add(type);
            }
            return types;
        }
        #endregion Drag & Drop

        #region progress
        void ClearStatus()
        {
            // Empties the second column of every file-list row, which requires each row to have at
            // least two subitems.
            foreach (ListViewItem fileItem in pdfViewer1.FileList.Items)
            {
                fileItem.SubItems[1].Text = string.Empty;
            }
        }

        void HideProgress()
        {
            solidProcess.Finished();
        }

        // Do the progress reporting in 'real time'
        void DoWarnings(SolidFramework.WarningEventArgs e)
        {
            // Calls from another thread are sent to the UI thread with Invoke, which is
            // synchronous. The calling thread therefore waits until any message box is dismissed.
            if (InvokeRequired)
            {
                Invoke(new MethodDoWarnings(DoWarnings), e);
                return;
            }
            string warning = string.Empty;
            var enabled = false;
            // NSE and CJKFont each pair a resource text with an option flag. Any other warning
            // type throws InvalidOperationException. The box is shown only when that type's flag
            // is set.
            switch (e.Warning)
            {
                case WarningType.NSE:
                    warning = global.Warning_NSEText.ProcessResourceTags();
                    enabled = OptionsStorage.Current.WarnNonStandardEncoding;
                    break;
                case WarningType.CJKFont:
                    warning = global.Warning_CJKFont;
                    enabled = OptionsStorage.Current.WarnCJKFonts;
                    break;
                default:
                    throw new InvalidOperationException();
            }
            if (enabled)
            {
                SolidMessageBox.Show(this, warning, pdfViewer1.PopupTitle, MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
        }

        void DoPdfAWarnings(SolidFramework.WarningEventArgs e)
        {
        }

        // Do the progress reporting in 'real time'
        void DoProgress(SolidFramework.ProgressEventArgs e)
        {
            // Forwards each progress event straight to solidProcess, with no thread marshalling
            // here.
            solidProcess.Progress.DoProgress(e);
        }

        void UpdateStatus(string path, ReadOnlyCollection<IConversionResult> results)
        {
            // Row status is written only when more than one file is listed.
            if (pdfViewer1.FileList.Items.Count > 1)
            {
                // The status starts as Success, and any result that is neither Success nor
                // TimeOutEx replaces it, so the last such result wins. For example, Success,
                // TimeOutEx, A, B gives B, and Success with TimeOutEx gives Success.
                ConversionStatus status = ConversionStatus.Success;
                foreach (var result in results)
                {
                    // Timeout is not an error
                    if (result.Status != ConversionStatus.Success &&
                        result.Status != ConversionStatus.TimeOutEx)
                    {
                        status = result.Status;
                    }
                }
                var filename = Path.GetFileName(path).ToLower();
                // Rows are matched by file name with case ignored. Every row whose text equals
                // that name receives the status.
                foreach (ListViewItem fileItem in pdfViewer1.FileList.Items)
                {
                    if (fileItem.Text.ToLower() == filename)
                    {
                        fileItem.SubItems[1].Text = status.ToString();
                    }
                }
            }
        }    
        #endregion

        /// <summary>
        /// The drop-down width starts at the control's width and can only grow. The scrollbar width
        /// counts only when there are more items than MaxDropDownItems.
        /// </summary>
        private void AdjustComboWidth(ToolStripComboBox toolStripComboBox)
        {
            toolStripComboBox.AutoSize = false;
            var combo = toolStripComboBox.ComboBox;
            var width = toolStripComboBox.Width;
            var g = combo.CreateGraphics();
            var f = combo.Font;
            var scrollBarWidth = combo.Items.Count > combo.MaxDropDownItems ? SystemInformation.VerticalScrollBarWidth : 0;
            foreach (var item in combo.Items)
            {
                var name = String.Empty;
                var htmlItem = item as HtmlNavigationComboItem;
                if (htmlItem != null)
                {
                    name = htmlItem.Name;
                }
                var dpiItem = item as PageDPIComboItem;
                if (dpiItem != null)
                {
                    name = dpiItem.Name;
                }
                var ocrItem = item as OcrComboItem;
                if (ocrItem != null)
                {
                    name = ocrItem.Name;
                }
                // A Scanner item with an empty name throws. Otherwise its measured name plus
                // scrollbar width replaces the width if larger. For example, a width of 120, a
                // scrollbar of 17 and a measured 130 give 147.
                var scanner = item as SolidFramework.Imaging.Scanner;
                if (scanner != null)
                {
                    name = scanner.Name;
                    if (String.IsNullOrEmpty(name))
                    {
                        throw new InvalidOperationException();
                    }
                    var itemWidth = (int)(g.MeasureString(name, f).Width) + scrollBarWidth;
                    if (width < itemWidth)
                    {
                        width = itemWidth;
                    }
                }
            }
            g.Dispose();
            combo.DropDownWidth = width;
        }

        private void AlignComboLeft(ToolStripComboBox toolStripComboBox, ToolStripItem toolStripItem1, ToolStripItem toolStripItem2 = null)
        {
            // Padding defaults to the radio button width. A ToolStripCheckBox uses the check box
            // width instead.
            var padding = systemSizes.RadioButtonM.Width;
            if (toolStripItem1 is Syncfusion.Windows.Forms.Tools.ToolStripRadioButton)
            {
                padding = systemSizes.RadioButtonM.Width;
            }
            if (toolStripItem1 is Syncfusion.Windows.Forms.Tools.ToolStripCheckBox)
            {
                padding = systemSizes.CheckBoxM.Width;
            }
            toolStripComboBox.Padding = new System.Windows.Forms.Padding(padding, 0, 0, 0);
            // The combo grows by the radio button width. Each given item is widened to the combo
            // width plus the scrollbar width when it is narrower, with AutoSize switched off so
            // the width holds. For example, a combo of 100 with a radio width of 13 and a
            // scrollbar of 17 becomes 113, and the items become at least 130.
            var comboWidth = toolStripComboBox.Width + systemSizes.RadioButtonM.Width;
            toolStripComboBox.Width = comboWidth;
            toolStripItem1.TextAlign = ContentAlignment.MiddleLeft;
            if (comboWidth + SystemInformation.VerticalScrollBarWidth > toolStripItem1.Width)
            {
                toolStripItem1.AutoSize = false;
                toolStripItem1.Width = comboWidth + SystemInformation.VerticalScrollBarWidth;
            }
            if (toolStripItem2 != null)
            {
                toolStripItem2.TextAlign = ContentAlignment.MiddleLeft;
                if (comboWidth + SystemInformation.VerticalScrollBarWidth > toolStripItem2.Width)
                {
                    toolStripItem2.AutoSize = false;
                    toolStripItem2.Width = comboWidth + SystemInformation.VerticalScrollBarWidth;
                }
            }
        }

        private void LoadOCRCombo(ToolStripComboBox toolStripComboBox)
        {
            // This is the same list object as solidOcrLanguages, not a copy. The FineReader branch
            // fills a new list, so the built-in languages stay as they are.
            var ocrLanguages = solidOcrLanguages;
            // When FineReader is the recovery engine, the languages come from modiOcrLanguages,
            // copied into a new StringsArray.
            if (OptionsStorage.Current.RecoveryEngine == TextRecoveryEngine.FineReader)
            {
                ocrLanguages = new StringsArray();
                foreach (var item in modiOcrLanguages)
                {
                    ocrLanguages.Add(item);
                }
            }

            // The combo is left alone when it already has as many items as there are languages and
            // every item's Code appears in the list. Then the selection is not lost to a rebuild.
            if (toolStripComboBox.Items.Count > 0 && ocrLanguages.Count == toolStripComboBox.Items.Count)
            {
                var count = 0;
                // Each item is cast to OcrComboItem, so any other item type throws
                // InvalidCastException.
                foreach (OcrComboItem item in toolStripComboBox.Items)
                {
                    foreach (string language in ocrLanguages)
                    {
                        if (language == item.Code)
                        {
                            count++;
                            break;
                        }
                    }
                }
                if (count == ocrLanguages.Count)
                {
                    return;
                }
            }

            // Otherwise the combo is cleared and refilled in list order, each item's Name filling
            // OCRInLanguage with the language name for its code.
            toolStripComboBox.Items.Clear();

            foreach (string language in ocrLanguages)
            {
                OcrComboItem comboItem = new OcrComboItem();
                comboItem.Code = language;
                comboItem.Name = String.Format(global.OCRInLanguage, GetLanguageNameFromCode(language));
                toolStripComboBox.Items.Add(comboItem);
            }

            // DisplayMember and ValueMember name OcrComboItem properties by string, so the combo
            // shows Name and uses Code as the value.
            toolStripComboBox.ComboBox.DisplayMember = "Name";
            toolStripComboBox.ComboBox.ValueMember = "Code";
        }

        /// <summary>
        /// Selects the first item whose Code equals code, assigning only when it differs from the
        /// current selection. With no match, the selection is left as it is.
        /// </summary>
        private void SelectOCRCombo(ToolStripComboBox toolStripComboBox, string code)
        {
            foreach (OcrComboItem item in toolStripComboBox.Items)
            {
                if (item.Code == code)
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
        /// Works like SelectOCRCombo but matches PdfAComplianceComboItem.Mode against the given
        /// validation mode.
        /// </summary>
        private void SelectPDFACombo(ToolStripComboBox toolStripComboBox, ValidationMode mode)
        {
            foreach (PdfAComplianceComboItem item in toolStripComboBox.Items)
            {
                if (item.Mode == mode)
                {
                    if (toolStripComboBox.SelectedItem != item)
                    {
                        toolStripComboBox.SelectedItem = item;
                    }
                    break;
                }
            }
        }
    }
}
