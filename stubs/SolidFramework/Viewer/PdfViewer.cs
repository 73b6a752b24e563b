// Stand-in for the commercial PDF SDK, which cannot be had (viewer side): the PDF viewer control,
// its page pane, thumbnails and multi-file list. Pages are not rendered (each is a blank page of
// the page's proportions); opening, text search, properties and saving are done with PdfPig.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using SolidFramework.Model.Pdf.Pages;
using SolidFramework.Model.Pdf.Pages.Plumbing;
using SolidFramework.Plumbing;

namespace SolidFramework.Forms
{
    /// <summary>
    /// A WinForms viewer that keeps a list of file paths, opens the chosen one through PageSource
    /// into a new PagesModel, and shows it in PageView, which draws each page as a scaled white
    /// rectangle and turns left-button drags into PageSelection areas divided back by the zoom
    /// scale. SetCurrentFile loops on password prompts and marks failed files bad in the list. When
    /// a file opens, it closes the old model and assigns Model, whose setter rewires the model
    /// events and refreshes the thumbnails, page layout and page label. Find searches pages
    /// circularly from after the last hit, skipping image pages, and highlights a hit only on
    /// unrotated pages.
    /// </summary>
    public class PdfViewer : Control
    {
        private static readonly int[] Zooms = { 0, 0, 10, 25, 50, 75, 100, 125, 150, 200, 400 };
        private readonly ToolStrip toolbar = new ToolStrip { Name = "ViewerToolbar", GripStyle = ToolStripGripStyle.Hidden };
        private readonly ToolStrip searchBar = new ToolStrip { Name = "SearchToolbar", GripStyle = ToolStripGripStyle.Hidden, Visible = false };
        // Mono lays a ToolStripTextBox out 0 wide whatever its Width; a minimum size on its box keeps it.
        private readonly ToolStripTextBox searchBox = new ToolStripTextBox { Name = "SearchText", Width = 200, TextBox = { MinimumSize = new Size(200, 0) } };
        private readonly ToolStripLabel searchStatus = new ToolStripLabel();
        private readonly ToolStripLabel pageLabel = new ToolStripLabel();
        private readonly SplitContainer split = new SplitContainer { Dock = DockStyle.Fill, FixedPanel = FixedPanel.Panel1 };
        private readonly PageView pageView;
        private readonly ListView fileList = new ListView { Name = "FileList", Dock = DockStyle.Bottom, Height = 110, View = View.Details, CheckBoxes = true, FullRowSelect = true, MultiSelect = false, HideSelection = false, Visible = false };
        private PagesModel model;
        private int currentFile = -1, untitledCount;
        private bool switching, alwaysShowFileList, splitSet;
        private int searchPage = -1;

        public PdfViewer()
        {
            Thumbnails = new Thumbnails { Dock = DockStyle.Fill, Name = "Thumbnails" };
            pageView = new PageView(this) { Dock = DockStyle.Fill, Name = "PageView" };
            var open = new ToolStripButton("Open") { Name = "ButtonOpen", ToolTipText = "Open PDF files" };
            open.Click += (s, e) => OpenClicked?.Invoke(this, EventArgs.Empty);
            ZoomScaleComboBox = new ToolStripComboBox { Name = "ZoomScale", DropDownStyle = ComboBoxStyle.DropDownList, Width = 90 };
            ZoomScaleComboBox.Items.AddRange(new object[] { "Fit Page", "Fit Width", "10%", "25%", "50%", "75%", "100%", "125%", "150%", "200%", "400%" });
            ZoomScaleComboBox.SelectedIndex = 0;
            ZoomScaleComboBox.SelectedIndexChanged += (s, e) => pageView.Relayout();
            var previous = new ToolStripButton("<") { Name = "ButtonPreviousPage", ToolTipText = "Previous page" };
            previous.Click += (s, e) => CurrentPage = CurrentPage - 1;
            var next = new ToolStripButton(">") { Name = "ButtonNextPage", ToolTipText = "Next page" };
            next.Click += (s, e) => CurrentPage = CurrentPage + 1;
            toolbar.Items.AddRange(new ToolStripItem[] { open, new ToolStripSeparator(), previous, pageLabel, next, new ToolStripSeparator(), ZoomScaleComboBox });
            var find = new ToolStripButton("Find next") { Name = "ButtonFind" };
            find.Click += (s, e) => Find();
            searchBox.KeyDown += (s, e) =>
            {
                if (e.KeyCode == Keys.Enter)
                {
                    Find();
                    e.SuppressKeyPress = true;
                }
            };
            var closeSearch = new ToolStripButton("x") { Name = "ButtonCloseSearch", Alignment = ToolStripItemAlignment.Right };
            closeSearch.Click += (s, e) => searchBar.Visible = false;
            searchBar.Items.AddRange(new ToolStripItem[] { new ToolStripLabel("Find:"), searchBox, find, searchStatus, closeSearch });
            fileList.Columns.Add("File", 300);
            fileList.Columns.Add("Status", 300);
            fileList.SelectedIndexChanged += FileList_SelectedIndexChanged;
            PageViewContextMenu = new ContextMenuStrip { Name = "PageViewContextMenu" };
            AddMenuItem(PageViewContextMenu, "toolStripMenuItemClearSelection", "Clear selection", (s, e) => ClearSelections());
            AddMenuItem(PageViewContextMenu, "toolStripMenuItemFitPage", "Fit page", (s, e) => ZoomScaleComboBox.SelectedIndex = 0);
            AddMenuItem(PageViewContextMenu, "toolStripMenuItemFitWidth", "Fit width", (s, e) => ZoomScaleComboBox.SelectedIndex = 1);
            AddMenuItem(PageViewContextMenu, "toolStripMenuItemActualSize", "Actual size", (s, e) => ZoomScaleComboBox.SelectedIndex = 6);
            pageView.ContextMenuStrip = PageViewContextMenu;
            split.Panel1.Controls.Add(Thumbnails);
            split.Panel2.Controls.Add(pageView);
            Controls.Add(split);
            Controls.Add(fileList);
            Controls.Add(searchBar);
            Controls.Add(toolbar);
            Thumbnails.PageActivated += (s, page) => pageView.ScrollToPage(page);
            Thumbnails.SelectedIndexChanged += (s, e) => pageView.Invalidate();
        }

        public event EventHandler OpenClicked;
        public event EventHandler<MRUListUpdateArgs> MRUListUpdate;
        public event EventHandler<PagesChangedEventArgs> PagesChanged;
        public event EventHandler<ModelChangedEventArgs> Changed;
        public event EventHandler<MarqueEventArgs> MarqueeSelected;
        public event EventHandler<PostSaveProcessingEventArgs> PostSaveProcessing;

        public Thumbnails Thumbnails { get; }
        public ListView FileList => fileList;
        /// <summary>The page pane's context menu; the program adds its own items in Opening.</summary>
        public ContextMenuStrip PageViewContextMenu { get; }
        public ToolStripComboBox ZoomScaleComboBox { get; }
        public bool PanelVisible { get => !split.Panel1Collapsed; set => split.Panel1Collapsed = !value; }
        public bool ReadOnly { get; set; }
        public bool VerifiedPdfA { get; set; }
        public bool DisableConformancePanel { get; set; }
        public bool Silent { get; set; }
        public Form OwnerForm { get; set; }
        public PageLayout PageLayout { get; set; }
        public string PopupTitle { get; set; }
        public string Producer { get; set; }
        public string OriginalPath => model?.OriginalPath;
        public bool Modified => model != null && model.Modified;
        public int PageCount => model == null ? 0 : model.PagesCount;
        public bool CanUndo => model != null && model.UndoStack.Count > 0;
        public bool CanRedo => model != null && model.RedoStack.Count > 0;
        public string DocumentTitle => model == null ? string.Empty : " - " + (model.OriginalPath == null ? "Untitled" : Path.GetFileName(model.OriginalPath));
        internal PageSelection Marquee { get; set; }
        internal RectangleF SearchHit { get; private set; }
        internal int SearchHitPage { get; private set; } = -1;

        public bool AlwaysShowFileList
        {
            get { return alwaysShowFileList; }
            set
            {
                alwaysShowFileList = value;
                UpdateFileListVisibility();
            }
        }

        public PageMagnification PageMagnification
        {
            get { return ZoomScaleComboBox.SelectedIndex == 0 ? PageMagnification.FitPage : ZoomScaleComboBox.SelectedIndex == 1 ? PageMagnification.FitH : PageMagnification.Default; }
            set { ZoomScaleComboBox.SelectedIndex = value == PageMagnification.FitPage || value == PageMagnification.Fit ? 0 : value == PageMagnification.FitH || value == PageMagnification.FitBH ? 1 : 6; }
        }

        public int CurrentPage
        {
            get { return pageView.CurrentPage; }
            set { pageView.ScrollToPage(Math.Max(0, Math.Min(value, PageCount - 1))); }
        }

        public PagesModel Model
        {
            get { return model; }
            set
            {
                if (model != null)
                {
                    model.PagesChanged -= Model_PagesChanged;
                    model.Changed -= Model_Changed;
                }
                model = value;
                if (model != null)
                {
                    model.PagesChanged += Model_PagesChanged;
                    model.Changed += Model_Changed;
                    model.OwnerForm = model.OwnerForm ?? OwnerForm ?? FindForm();
                    model.PopupTitle = model.PopupTitle ?? PopupTitle;
                }
                else
                {
                    currentFile = -1;
                }
                Thumbnails.Model = model;
                Marquee = null;
                SearchHitPage = -1;
                RefreshView();
                PagesChanged?.Invoke(this, new PagesChangedEventArgs());
            }
        }

        protected override void OnLayout(LayoutEventArgs e)
        {
            base.OnLayout(e);
            if (!splitSet && split.Width > 300)
            {
                splitSet = true;
                split.SplitterDistance = Math.Min(Thumbnails.ThumbnailSize + 50, split.Width / 3);
            }
        }

        internal double Zoom => Zooms[Math.Max(0, ZoomScaleComboBox.SelectedIndex)] / 100.0;
        internal int ZoomIndex => ZoomScaleComboBox.SelectedIndex;

        private static void AddMenuItem(ContextMenuStrip menu, string name, string text, EventHandler click)
        {
            var item = new ToolStripMenuItem(text) { Name = name };
            item.Click += click;
            menu.Items.Add(item);
        }

        private void OnUi(Action action)
        {
            if (InvokeRequired)
            {
                BeginInvoke(action);
            }
            else
            {
                action();
            }
        }

        private void Model_PagesChanged(object sender, PagesChangedEventArgs e)
        {
            OnUi(RefreshView);
            PagesChanged?.Invoke(this, e);
        }

        private void Model_Changed(object sender, ModelChangedEventArgs e)
        {
            Changed?.Invoke(this, e);
        }

        internal void RefreshView()
        {
            pageView.Relayout();
            UpdatePageLabel();
            UpdateFileListVisibility();
        }

        internal void UpdatePageLabel()
        {
            pageLabel.Text = PageCount == 0 ? string.Empty : "Page " + (CurrentPage + 1) + " of " + PageCount;
        }

        private void UpdateFileListVisibility()
        {
            fileList.Visible = alwaysShowFileList || fileList.Items.Count > 1;
        }

        private IWin32Window Owner => (IWin32Window)OwnerForm ?? FindForm();

        private void Message(string text, MessageBoxIcon icon)
        {
            if (!Silent)
            {
                SolidMessageBox.Show(Owner, text, PopupTitle, MessageBoxButtons.OK, icon);
            }
        }

        /// <summary>
        /// Fills the file list with the files (a missing path is dropped and reported through
        /// MRUListUpdate), marks damaged or non-PDF files bad and shows the first good one.
        /// </summary>
        public void OpenPDFFiles(IList<string> paths)
        {
            CloseModel();
            fileList.Items.Clear();
            var bad = new List<string>();
            foreach (string path in paths)
            {
                if (!File.Exists(path))
                {
                    MRUListUpdate?.Invoke(this, new MRUListUpdateArgs(path, true));
                    continue;
                }
                ListViewItem item = AddFileItem(path);
                if (!IsReadable(path))
                {
                    MarkBad(item, "Damaged or not a PDF");
                    bad.Add(Path.GetFileName(path));
                }
            }
            UpdateFileListVisibility();
            foreach (ListViewItem item in fileList.Items)
            {
                if (!((FileListData)item.Tag).BadItem && SetCurrentFile(item.Index))
                {
                    break;
                }
            }
            if (bad.Count > 0)
            {
                Message("These files could not be opened because they are damaged or are not PDF files:\n" + string.Join("\n", bad), MessageBoxIcon.Warning);
            }
        }

        /// <summary>Opens one file: the current one when the list holds it, else the list is replaced by it.</summary>
        public void OpenPDFFile(string path, string password)
        {
            ListViewItem item = fileList.Items.Cast<ListViewItem>().FirstOrDefault(i => string.Equals(((FileListData)i.Tag).Path, path, StringComparison.OrdinalIgnoreCase));
            if (item == null)
            {
                // The list is replaced only once the file opens, so a cancelled password leaves the open file as it was.
                item = AddFileItem(path);
                if (!SetCurrentFile(item.Index))
                {
                    fileList.Items.Remove(item);
                    return;
                }
                currentFile = 0;
                foreach (ListViewItem other in fileList.Items.Cast<ListViewItem>().Where(i => i != item).ToList())
                {
                    fileList.Items.Remove(other);
                }
                UpdateFileListVisibility();
                if (string.IsNullOrEmpty(password))
                {
                    return;
                }
            }
            FileListData data = (FileListData)item.Tag;
            data.Password = password ?? data.Password;
            data.BadItem = false;
            SetCurrentFile(item.Index);
        }

        private ListViewItem AddFileItem(string path)
        {
            var item = new ListViewItem(Path.GetFileName(path)) { Tag = new FileListData(path), Name = path };
            item.SubItems.Add(string.Empty);
            fileList.Items.Add(item);
            return item;
        }

        private static void MarkBad(ListViewItem item, string status)
        {
            ((FileListData)item.Tag).BadItem = true;
            item.SubItems[1].Text = status;
            item.ForeColor = Color.Gray;
        }

        private static bool IsReadable(string path)
        {
            if (PageSource.IsImagePath(path))
            {
                return false;
            }
            try
            {
                PageSource.Open(path, null);
                return true;
            }
            catch (InvalidOperationException e)
            {
                return e.Message == SolidFramework.Pdf.PdfDocument.PasswordMessage;
            }
            catch (Exception)
            {
                return false;
            }
        }

        public int GetCurrentFile()
        {
            return currentFile;
        }

        /// <summary>Shows the list's file at index, asking for its password when it has one.</summary>
        public bool SetCurrentFile(int index)
        {
            if (index < 0 || index >= fileList.Items.Count)
            {
                return false;
            }
            ListViewItem item = fileList.Items[index];
            FileListData data = (FileListData)item.Tag;
            string password = data.Password;
            PageSource source = null;
            while (source == null)
            {
                try
                {
                    source = PageSource.Open(data.Path, password);
                }
                catch (InvalidOperationException e) when (e.Message == SolidFramework.Pdf.PdfDocument.PasswordMessage)
                {
                    if (!string.IsNullOrEmpty(password))
                    {
                        Message("The password is not correct.", MessageBoxIcon.Warning);
                    }
                    password = Silent ? null : PasswordPrompt.Ask(Owner, Path.GetFileName(data.Path), PopupTitle);
                    if (password == null)
                    {
                        MarkBad(item, "Password required");
                        return false;
                    }
                }
                catch (Exception e)
                {
                    if (!File.Exists(data.Path))
                    {
                        MRUListUpdate?.Invoke(this, new MRUListUpdateArgs(data.Path, true));
                    }
                    MarkBad(item, "Damaged or not a PDF");
                    Message("'" + Path.GetFileName(data.Path) + "' could not be opened: " + e.Message, MessageBoxIcon.Warning);
                    return false;
                }
            }
            data.Password = password;
            data.BadItem = false;
            item.ForeColor = SystemColors.WindowText;
            var newModel = new PagesModel { OwnerForm = OwnerForm ?? FindForm(), PopupTitle = PopupTitle, ReadOnly = ReadOnly };
            newModel.Load(source);
            model?.Close();
            Model = newModel;
            currentFile = index;
            switching = true;
            foreach (ListViewItem other in fileList.Items)
            {
                other.Font = new Font(fileList.Font, other == item ? FontStyle.Bold : FontStyle.Regular);
                other.Selected = other == item;
            }
            switching = false;
            Show();
            pageView.ScrollToPage(0);
            return true;
        }

        private void FileList_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (switching || fileList.SelectedIndices.Count != 1 || fileList.SelectedIndices[0] == currentFile)
            {
                return;
            }
            int index = fileList.SelectedIndices[0];
            if (((FileListData)fileList.Items[index].Tag).BadItem)
            {
                return;
            }
            if (OfferSaveIfModified() == DialogResult.Cancel)
            {
                return;
            }
            SetCurrentFile(index);
        }

        /// <summary>Reopens the current file with password (after it was rewritten on disk).</summary>
        public void Reload(string password)
        {
            if (currentFile >= 0 && currentFile < fileList.Items.Count)
            {
                int page = CurrentPage;
                ((FileListData)fileList.Items[currentFile].Tag).Password = password;
                SetCurrentFile(currentFile);
                CurrentPage = page;
            }
            else if (model?.OriginalPath != null && File.Exists(model.OriginalPath))
            {
                model.OpenPDF(model.OriginalPath, password);
            }
        }

        /// <summary>Inserts a file's pages (or an image page) at index; with no document, starts an untitled one.</summary>
        public void InsertFile(int index, string path, bool asPdfA, bool isScanned)
        {
            if (InvokeRequired)
            {
                Invoke(new Action(() => InsertFile(index, path, asPdfA, isScanned)));
                return;
            }
            if (model == null)
            {
                string untitled = Path.Combine(Path.GetTempPath(), "Untitled" + (++untitledCount > 1 ? untitledCount.ToString() : string.Empty) + ".pdf");
                var newModel = new PagesModel { OwnerForm = OwnerForm ?? FindForm(), PopupTitle = PopupTitle, IsUntitled = true, OriginalPath = untitled };
                fileList.Items.Insert(0, new ListViewItem(new[] { Path.GetFileName(untitled), string.Empty }) { Tag = new FileListData(untitled) });
                currentFile = 0;
                Model = newModel;
            }
            int before = model.PagesCount;
            model.InsertRange(index, new StringsArray { path }, asPdfA);
            if (isScanned)
            {
                for (int i = index; i < index + model.PagesCount - before; i++)
                {
                    model.Pages[i].IsScanned = true;
                }
            }
            Show();
        }

        public bool Save(string path)
        {
            return Save(path, true);
        }

        /// <summary>Writes the document to path; the current file-list entry then names it.</summary>
        public bool Save(string path, bool showErrors)
        {
            if (model == null)
            {
                return false;
            }
            try
            {
                model.Save(path, true);
            }
            catch (Exception e)
            {
                if (showErrors || !Silent)
                {
                    Message("The document could not be saved to '" + path + "': " + e.Message, MessageBoxIcon.Error);
                }
                return false;
            }
            OnUi(() =>
            {
                if (currentFile >= 0 && currentFile < fileList.Items.Count)
                {
                    ListViewItem item = fileList.Items[currentFile];
                    ((FileListData)item.Tag).Path = path;
                    item.Text = Path.GetFileName(path);
                }
                Thumbnails.Refresh();
            });
            return true;
        }

        /// <summary>Asks to save a modified document: Yes saves (Save As for an untitled one) and raises PostSaveProcessing.</summary>
        public DialogResult OfferSaveIfModified()
        {
            if (model == null || !model.Modified)
            {
                return DialogResult.No;
            }
            string name = model.IsUntitled || model.OriginalPath == null ? "Untitled" : Path.GetFileName(model.OriginalPath);
            DialogResult result = SolidMessageBox.Show(Owner, "Do you want to save the changes to '" + name + "'?", PopupTitle, MessageBoxButtons.YesNoCancel, MessageBoxIcon.Question);
            if (result != DialogResult.Yes)
            {
                return result;
            }
            bool wasUntitled = model.IsUntitled;
            string path = model.OriginalPath;
            if (wasUntitled || path == null)
            {
                var dialog = new SolidSaveFileDialog(Owner) { Filter = "PDF files (*.pdf)|*.pdf", FileName = name.EndsWith(".pdf") ? name : name + ".pdf", OverwritePrompt = true };
                if (dialog.ShowDialog() != DialogResult.OK)
                {
                    return DialogResult.Cancel;
                }
                path = dialog.FileName;
                model.IsUntitled = false;
            }
            if (!Save(path, true))
            {
                model.IsUntitled = wasUntitled;
                return DialogResult.Cancel;
            }
            PostSaveProcessing?.Invoke(this, new PostSaveProcessingEventArgs(model, wasUntitled));
            return result;
        }

        private void CloseModel()
        {
            if (model != null)
            {
                PagesModel old = model;
                Model = null;
                old.Close();
            }
        }

        /// <summary>Empties the viewer and the file list.</summary>
        public void Close()
        {
            CloseModel();
            fileList.Items.Clear();
            currentFile = -1;
            searchBar.Visible = false;
            RefreshView();
        }

        /// <summary>Drops the marquee areas and the page selection.</summary>
        public void ClearSelections()
        {
            if (model != null)
            {
                model.PageSelections = new PageSelectionsCollection();
                model.Selection = new PagesArray();
            }
            Marquee = null;
            Thumbnails.SelectedIndices.Clear();
            pageView.Invalidate();
            MarqueeSelected?.Invoke(this, new MarqueEventArgs(null));
        }

        internal void AddMarquee(PageSelection selection, bool add)
        {
            if (model == null)
            {
                return;
            }
            var selections = add ? model.PageSelections : new PageSelectionsCollection();
            selections.Add(selection);
            model.PageSelections = selections;
            Thumbnails.ClearSelectionQuietly();
            model.Selection = new PagesArray();
            Marquee = selection;
            pageView.Invalidate();
            MarqueeSelected?.Invoke(this, new MarqueEventArgs(selection));
        }

        public void ThumbnailsPanelShow(bool show)
        {
            PanelVisible = show;
        }

        public void ShowSearchToolbar()
        {
            searchBar.Visible = true;
            searchBox.Focus();
            searchBox.SelectAll();
        }

        /// <summary>Finds the search box's word in the text after the last hit and moves to its page.</summary>
        private void Find()
        {
            string word = searchBox.Text.Trim();
            if (model == null || word.Length == 0)
            {
                return;
            }
            int count = model.PagesCount, start = searchPage < 0 ? CurrentPage : searchPage + 1;
            for (int n = 0; n < count; n++)
            {
                int index = (start + n) % count;
                PdfPageHolder page = model.Pages[index];
                if (page.Source.IsImage)
                {
                    continue;
                }
                var hit = page.Source.Document.GetPage(page.SourceIndex + 1).GetWords().FirstOrDefault(w => w.Text.IndexOf(word, StringComparison.CurrentCultureIgnoreCase) >= 0);
                if (hit != null)
                {
                    searchPage = index;
                    var box = hit.BoundingBox;
                    bool plain = PagesModelBase.NormalizeRotation(page.OriginalPdfPageRotation + page.ViewRotate) == 0;
                    SearchHitPage = plain ? index : -1;
                    // PdfPig measures the word from the crop box's corner already.
                    SearchHit = new RectangleF((float)box.Left, page.PdfVisibleBox.Height - (float)box.Top, (float)box.Width, (float)box.Height);
                    searchStatus.Text = "Found on page " + (index + 1);
                    pageView.ScrollToPage(index);
                    pageView.Invalidate();
                    return;
                }
            }
            searchPage = -1;
            SearchHitPage = -1;
            searchStatus.Text = "'" + word + "' was not found";
            pageView.Invalidate();
        }

        public void DocumentProperties()
        {
            DocumentProperties(DocumentPropertiesTab.General);
        }

        /// <summary>A dialog with the document's file, page and security facts (General) and its information dictionary (Origin).</summary>
        public void DocumentProperties(DocumentPropertiesTab tab)
        {
            if (model == null)
            {
                return;
            }
            PageSource source = model.MainSource;
            var general = new List<string[]>();
            var origin = new List<string[]>();
            string path = model.OriginalPath ?? string.Empty;
            general.Add(new[] { "File name", model.IsUntitled ? "Untitled" : Path.GetFileName(path) });
            general.Add(new[] { "Location", model.IsUntitled ? string.Empty : Path.GetDirectoryName(path) });
            general.Add(new[] { "File size", File.Exists(path) ? new FileInfo(path).Length.ToString("N0") + " bytes" : string.Empty });
            general.Add(new[] { "Pages", model.PagesCount.ToString() });
            if (model.PagesCount > 0)
            {
                SizeF size = model.Pages[0].ShownSize;
                general.Add(new[] { "Page size", string.Format("{0:0.##} x {1:0.##} in", size.Width / 72, size.Height / 72) });
            }
            if (source?.Document != null)
            {
                var info = source.Document.Information;
                general.Add(new[] { "PDF version", source.Document.Version.ToString("0.0", System.Globalization.CultureInfo.InvariantCulture) });
                origin.Add(new[] { "Title", info.Title });
                origin.Add(new[] { "Author", info.Author });
                origin.Add(new[] { "Subject", info.Subject });
                origin.Add(new[] { "Keywords", info.Keywords });
                origin.Add(new[] { "Creator", info.Creator });
                origin.Add(new[] { "Producer", info.Producer });
                origin.Add(new[] { "Created", info.GetCreatedDateTimeOffset()?.ToString() ?? info.CreationDate });
                origin.Add(new[] { "Modified", info.GetModifiedDateTimeOffset()?.ToString() ?? info.ModifiedDate });
            }
            ReadOnlyInfo security = model.ReadOnlyInfo;
            bool protectedFile = security.EncryptionAlgorithm != SolidFramework.Pdf.EncryptionAlgorithm.None;
            general.Add(new[] { "Protection", protectedFile ? security.EncryptionAlgorithm + ", opened as " + security.AuthenticationMode : "None" });
            if (protectedFile && security.AuthenticationMode == SolidFramework.Pdf.AuthenticationModeType.User)
            {
                general.Add(new[] { "Permissions", security.AccessPermissions.ToString() });
            }
            using (var form = new Form())
            {
                form.Text = "Document Properties";
                form.Name = "DocumentProperties";
                form.StartPosition = FormStartPosition.CenterParent;
                form.ClientSize = new Size(480, 360);
                form.MinimizeBox = form.MaximizeBox = form.ShowInTaskbar = false;
                var tabs = new TabControl { Dock = DockStyle.Fill };
                tabs.TabPages.Add(PropertiesPage("General", general));
                tabs.TabPages.Add(PropertiesPage("Origin", origin));
                tabs.SelectedIndex = tab == DocumentPropertiesTab.Origin ? 1 : 0;
                var ok = new Button { Text = "OK", Name = "ButtonOK", DialogResult = DialogResult.OK, Dock = DockStyle.Bottom };
                form.Controls.Add(tabs);
                form.Controls.Add(ok);
                form.AcceptButton = form.CancelButton = ok;
                form.ShowDialog(Owner);
            }
        }

        private static TabPage PropertiesPage(string title, List<string[]> rows)
        {
            var list = new ListView { Dock = DockStyle.Fill, View = View.Details, FullRowSelect = true, HeaderStyle = ColumnHeaderStyle.None, Name = "List" + title };
            list.Columns.Add("Property", 130);
            list.Columns.Add("Value", 320);
            foreach (string[] row in rows)
            {
                list.Items.Add(new ListViewItem(new[] { row[0], row[1] ?? string.Empty }));
            }
            var page = new TabPage(title) { Name = "Tab" + title };
            page.Controls.Add(list);
            return page;
        }

        /// <summary>The printer is a device this build does not drive: says so.</summary>
        public void FitAndPrint()
        {
            if (model != null)
            {
                SolidMessageBox.Show(Owner, "Printing is not available here: no printer or page renderer is installed.", PopupTitle, MessageBoxButtons.OK, MessageBoxIcon.Information);
            }
        }
    }

    /// <summary>The page pane: each page a blank sheet of its proportions; dragging marks an area.</summary>
    internal class PageView : ScrollableControl
    {
        private const int Gap = 12;
        private readonly PdfViewer viewer;
        private readonly List<RectangleF> rects = new List<RectangleF>();
        private double scale = 1;
        private Point dragStart;
        private Rectangle drag;
        private int dragPage = -1;

        internal PageView(PdfViewer viewer)
        {
            this.viewer = viewer;
            SetStyle(ControlStyles.OptimizedDoubleBuffer | ControlStyles.AllPaintingInWmPaint | ControlStyles.UserPaint | ControlStyles.ResizeRedraw | ControlStyles.Selectable, true);
            AutoScroll = true;
            BackColor = Color.DimGray;
        }

        internal int CurrentPage
        {
            get
            {
                int top = -AutoScrollPosition.Y + Height / 3;
                for (int i = rects.Count - 1; i >= 0; i--)
                {
                    if (rects[i].Top <= top)
                    {
                        return i;
                    }
                }
                return 0;
            }
        }

        internal void Relayout()
        {
            rects.Clear();
            PagesModel model = viewer.Model;
            if (model == null || model.PagesCount == 0)
            {
                AutoScrollMinSize = Size.Empty;
                Invalidate();
                return;
            }
            var sizes = model.Pages.Select(p => p.ShownSize).ToList();
            float maxWidth = sizes.Max(s => s.Width);
            double px = DeviceDpi() / 72.0;
            double width = Math.Max(50, ClientSize.Width - 2 * Gap - SystemInformation.VerticalScrollBarWidth);
            double height = Math.Max(50, ClientSize.Height - 2 * Gap);
            scale = viewer.ZoomIndex == 0 ? Math.Min(width / maxWidth, height / sizes[0].Height)
                : viewer.ZoomIndex == 1 ? width / maxWidth : viewer.Zoom * px;
            float y = Gap, widest = 0;
            foreach (SizeF s in sizes)
            {
                float w = (float)(s.Width * scale), h = (float)(s.Height * scale);
                rects.Add(new RectangleF(Math.Max(Gap, (ClientSize.Width - w) / 2), y, w, h));
                y += h + Gap;
                widest = Math.Max(widest, w);
            }
            AutoScrollMinSize = new Size((int)widest + 2 * Gap, (int)y);
            Invalidate();
        }

        private float DeviceDpi()
        {
            using (Graphics g = CreateGraphics())
            {
                return g.DpiX;
            }
        }

        internal void ScrollToPage(int page)
        {
            if (page >= 0 && page < rects.Count)
            {
                AutoScrollPosition = new Point(-AutoScrollPosition.X, (int)rects[page].Top - Gap);
                Invalidate();
            }
            viewer.UpdatePageLabel();
        }

        protected override void OnResize(EventArgs e)
        {
            base.OnResize(e);
            if (viewer.ZoomIndex <= 1)
            {
                Relayout();
            }
        }

        protected override void OnScroll(ScrollEventArgs se)
        {
            base.OnScroll(se);
            viewer.UpdatePageLabel();
        }

        protected override void OnMouseWheel(MouseEventArgs e)
        {
            base.OnMouseWheel(e);
            viewer.UpdatePageLabel();
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            PagesModel model = viewer.Model;
            if (model == null)
            {
                return;
            }
            Graphics g = e.Graphics;
            g.TranslateTransform(AutoScrollPosition.X, AutoScrollPosition.Y);
            var selected = new HashSet<int>(model.Selection);
            using (var shade = new SolidBrush(Color.FromArgb(60, Color.DodgerBlue)))
            using (var hitBrush = new SolidBrush(Color.FromArgb(90, Color.Yellow)))
            {
                for (int i = 0; i < rects.Count && i < model.PagesCount; i++)
                {
                    RectangleF r = rects[i];
                    if (r.Bottom < -AutoScrollPosition.Y || r.Top > -AutoScrollPosition.Y + Height)
                    {
                        continue;
                    }
                    g.FillRectangle(Brushes.Black, r.X + 3, r.Y + 3, r.Width, r.Height);
                    g.FillRectangle(Brushes.White, r);
                    g.DrawRectangle(selected.Contains(i) ? Pens.DodgerBlue : Pens.Gray, r.X, r.Y, r.Width, r.Height);
                    foreach (PageSelection s in model.PageSelections.Where(s => s.Page.CurrentIndex == i))
                    {
                        RectangleF a = ToScreen(i, s.Area);
                        g.FillRectangle(shade, a);
                        g.DrawRectangle(Pens.DodgerBlue, a.X, a.Y, a.Width, a.Height);
                    }
                    if (viewer.SearchHitPage == i)
                    {
                        g.FillRectangle(hitBrush, ToScreen(i, viewer.SearchHit));
                    }
                }
            }
            if (dragPage >= 0)
            {
                using (var pen = new Pen(Color.DodgerBlue) { DashStyle = System.Drawing.Drawing2D.DashStyle.Dash })
                {
                    g.DrawRectangle(pen, drag);
                }
            }
        }

        private RectangleF ToScreen(int page, RectangleF area)
        {
            RectangleF r = rects[page];
            return new RectangleF(r.X + (float)(area.X * scale), r.Y + (float)(area.Y * scale), (float)(area.Width * scale), (float)(area.Height * scale));
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);
            Focus();
            if (e.Button != MouseButtons.Left)
            {
                return;
            }
            var p = new PointF(e.X - AutoScrollPosition.X, e.Y - AutoScrollPosition.Y);
            dragPage = rects.FindIndex(r => r.Contains(p));
            dragStart = Point.Round(p);
            drag = new Rectangle(dragStart, Size.Empty);
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);
            if (dragPage < 0)
            {
                return;
            }
            RectangleF page = rects[dragPage];
            float x = Math.Max(page.Left, Math.Min(page.Right, e.X - AutoScrollPosition.X));
            float y = Math.Max(page.Top, Math.Min(page.Bottom, e.Y - AutoScrollPosition.Y));
            drag = Rectangle.FromLTRB((int)Math.Min(x, dragStart.X), (int)Math.Min(y, dragStart.Y), (int)Math.Max(x, dragStart.X), (int)Math.Max(y, dragStart.Y));
            Invalidate();
        }

        protected override void OnMouseUp(MouseEventArgs e)
        {
            base.OnMouseUp(e);
            int page = dragPage;
            dragPage = -1;
            if (page < 0 || viewer.Model == null || page >= viewer.Model.PagesCount)
            {
                return;
            }
            if (drag.Width < 4 || drag.Height < 4)
            {
                Invalidate();
                return;
            }
            RectangleF r = rects[page];
            var area = new RectangleF((float)((drag.X - r.X) / scale), (float)((drag.Y - r.Y) / scale), (float)(drag.Width / scale), (float)(drag.Height / scale));
            viewer.AddMarquee(new PageSelection(viewer.Model.Pages[page], area), (ModifierKeys & Keys.Control) == Keys.Control);
        }

        protected override bool IsInputKey(Keys keyData)
        {
            return (keyData & Keys.KeyCode) == Keys.Escape || base.IsInputKey(keyData);
        }

        protected override void OnKeyDown(KeyEventArgs e)
        {
            base.OnKeyDown(e);
            if (e.KeyCode == Keys.Escape)
            {
                viewer.ClearSelections();
            }
            else if (e.KeyCode == Keys.PageDown || e.KeyCode == Keys.Next)
            {
                viewer.CurrentPage = viewer.CurrentPage + 1;
            }
            else if (e.KeyCode == Keys.PageUp)
            {
                viewer.CurrentPage = viewer.CurrentPage - 1;
            }
        }
    }
}
