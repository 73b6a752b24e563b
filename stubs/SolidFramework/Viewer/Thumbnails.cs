// Stand-in for the commercial PDF SDK, which cannot be had (viewer side): the page thumbnails
// list. Thumbnails are not rendered: each is a blank page of the page's proportions.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using SolidFramework.Model.Pdf.Pages;
using SolidFramework.Plumbing;

namespace SolidFramework.Forms
{
    /// <summary>
    /// Shows one list item per page of the assigned PagesModel and rebuilds them all whenever the
    /// model reports changed pages or ThumbnailSize changes, where the size is clamped to 32–256.
    /// Selection flows both ways between the list and model.Selection, and the syncing flag stops
    /// each side from echoing the other's change back. Copy, cut and paste share one static
    /// clipboard across every instance; a static event is relayed to each instance's
    /// ClipboardChanged and is unhooked on dispose. Rotate, cut and paste do nothing while either
    /// the control or the model is read-only.
    /// </summary>
    public class Thumbnails : ListView
    {
        private static readonly List<IPageHolder> clipboard = new List<IPageHolder>();
        private static event EventHandler ClipboardUpdated;
        private readonly ImageList images = new ImageList { ColorDepth = ColorDepth.Depth24Bit };
        private PagesModel model;
        private int thumbnailSize = 150;
        private bool syncing;

        public Thumbnails()
        {
            View = View.LargeIcon;
            MultiSelect = true;
            HideSelection = false;
            LargeImageList = images;
            ContextMenuStrip = new ContextMenuStrip { Name = "ThumbnailsContextMenu" };
            MenuItem("toolStripMenuItemCopy", "Copy", (s, e) => Copy());
            MenuItem("toolStripMenuItemCut", "Cut", (s, e) => Cut());
            MenuItem("toolStripMenuItemPaste", "Paste", (s, e) => Paste());
            ContextMenuStrip.Items.Add(new ToolStripSeparator());
            SelectAllMenuItem = MenuItem("toolStripMenuItemSelectAll", "Select All", (s, e) => SelectAll());
            RotateLeftMenuItem = MenuItem("toolStripMenuItemRotateLeft", "Rotate Left", (s, e) => Rotate(270));
            RotateRightMenuItem = MenuItem("toolStripMenuItemRotateRight", "Rotate Right", (s, e) => Rotate(90));
            ContextMenuStrip.Items.Add(new ToolStripSeparator());
            MenuItem("toolStripMenuItemLargeIcon", "Large Icons", (s, e) => ThumbnailSize = 256);
            MenuItem("toolStripMenuItemMediumIcon", "Medium Icons", (s, e) => ThumbnailSize = 150);
            MenuItem("toolStripMenuItemSmallIcon", "Small Icons", (s, e) => ThumbnailSize = 100);
            ContextMenuStrip.ItemClicked += (s, e) => ContextMenuItemClicked?.Invoke(this, e);
            ContextMenuStrip.Opening += (s, e) =>
            {
                bool editable = model != null && !ReadOnly && !model.ReadOnly;
                RotateLeftMenuItem.Enabled = RotateRightMenuItem.Enabled = editable && SelectedIndices.Count > 0;
                ContextMenuStrip.Items["toolStripMenuItemCut"].Enabled = editable && SelectedIndices.Count > 0;
                ContextMenuStrip.Items["toolStripMenuItemPaste"].Enabled = editable && clipboard.Count > 0;
                ContextMenuStrip.Items["toolStripMenuItemCopy"].Enabled = SelectedIndices.Count > 0;
            };
            EventHandler relay = (s, e) => ClipboardChanged?.Invoke(this, new ClipboardEventArgs(clipboard.Count));
            ClipboardUpdated += relay;
            Disposed += (s, e) => ClipboardUpdated -= relay;
        }

        public event EventHandler<ClipboardEventArgs> ClipboardChanged;
        public event ToolStripItemClickedEventHandler ContextMenuItemClicked;
        internal event EventHandler<int> PageActivated;

        public ToolStripMenuItem SelectAllMenuItem { get; }
        public ToolStripMenuItem RotateLeftMenuItem { get; }
        public ToolStripMenuItem RotateRightMenuItem { get; }
        public bool ReadOnly { get; set; }
        /// <summary>The pages copied or cut, shared by every thumbnails list.</summary>
        public IList<IPageHolder> ClipboardItems => clipboard.AsReadOnly();

        public int ThumbnailSize
        {
            get { return thumbnailSize; }
            set
            {
                thumbnailSize = Math.Max(32, Math.Min(256, value));
                Rebuild();
            }
        }

        public PagesModel Model
        {
            get { return model; }
            set
            {
                if (model != null)
                {
                    model.PagesChanged -= Model_PagesChanged;
                    model.SelectionChanged -= Model_SelectionChanged;
                }
                model = value;
                if (model != null)
                {
                    model.PagesChanged += Model_PagesChanged;
                    model.SelectionChanged += Model_SelectionChanged;
                }
                Rebuild();
            }
        }

        private ToolStripMenuItem MenuItem(string name, string text, EventHandler click)
        {
            var item = new ToolStripMenuItem(text) { Name = name };
            item.Click += click;
            ContextMenuStrip.Items.Add(item);
            return item;
        }

        internal static void SetClipboard(IEnumerable<IPageHolder> pages)
        {
            clipboard.Clear();
            clipboard.AddRange(pages);
            ClipboardUpdated?.Invoke(null, EventArgs.Empty);
        }

        private void Model_PagesChanged(object sender, PagesChangedEventArgs e)
        {
            if (InvokeRequired)
            {
                BeginInvoke(new Action(Rebuild));
            }
            else
            {
                Rebuild();
            }
        }

        private void Model_SelectionChanged(object sender, EventArgs e)
        {
            if (!syncing && !InvokeRequired)
            {
                SyncFromModel();
            }
        }

        private void SyncFromModel()
        {
            syncing = true;
            var wanted = new HashSet<int>(model?.Selection ?? new PagesArray());
            foreach (ListViewItem item in Items)
            {
                item.Selected = wanted.Contains(item.Index);
            }
            syncing = false;
        }

        internal void ClearSelectionQuietly()
        {
            syncing = true;
            SelectedIndices.Clear();
            syncing = false;
        }

        /// <summary>Builds one blank page picture per page, drawn at the page's shown proportions.</summary>
        private void Rebuild()
        {
            BeginUpdate();
            syncing = true;
            Items.Clear();
            images.Images.Clear();
            images.ImageSize = new Size(thumbnailSize, thumbnailSize);
            if (model != null)
            {
                foreach (PdfPageHolder page in model.Pages)
                {
                    SizeF size = page.ShownSize;
                    float f = (thumbnailSize - 8) / Math.Max(size.Width, size.Height);
                    var bitmap = new Bitmap(thumbnailSize, thumbnailSize);
                    using (Graphics g = Graphics.FromImage(bitmap))
                    {
                        g.Clear(BackColor);
                        var r = new RectangleF((thumbnailSize - size.Width * f) / 2, (thumbnailSize - size.Height * f) / 2, size.Width * f, size.Height * f);
                        g.FillRectangle(Brushes.White, r);
                        g.DrawRectangle(Pens.Gray, r.X, r.Y, r.Width - 1, r.Height - 1);
                    }
                    images.Images.Add(bitmap);
                    Items.Add(new ListViewItem((page.CurrentIndex + 1).ToString(), images.Images.Count - 1));
                }
                var wanted = new HashSet<int>(model.Selection);
                foreach (ListViewItem item in Items)
                {
                    item.Selected = wanted.Contains(item.Index);
                }
            }
            syncing = false;
            EndUpdate();
        }

        protected override void OnSelectedIndexChanged(EventArgs e)
        {
            if (!syncing && model != null)
            {
                syncing = true;
                var selection = new PagesArray();
                selection.AddRange(SelectedIndices.Cast<int>().OrderBy(i => i));
                model.PageSelections = new PageSelectionsCollection();
                model.Selection = selection;
                syncing = false;
                if (FocusedItem != null && FocusedItem.Selected)
                {
                    PageActivated?.Invoke(this, FocusedItem.Index);
                }
                else if (selection.Count > 0)
                {
                    PageActivated?.Invoke(this, selection[0]);
                }
            }
            base.OnSelectedIndexChanged(e);
        }

        protected override void OnKeyDown(KeyEventArgs e)
        {
            base.OnKeyDown(e);
            if (e.Control && e.KeyCode == Keys.A)
            {
                SelectAll();
            }
        }

        private void SelectAll()
        {
            BeginUpdate();
            foreach (ListViewItem item in Items)
            {
                item.Selected = true;
            }
            EndUpdate();
        }

        private void Rotate(int angle)
        {
            if (model != null && !ReadOnly && !model.ReadOnly)
            {
                model.GetOperation(ModelOperation.RotatePage).Execute(angle, null);
            }
        }

        public void Copy()
        {
            if (model != null && SelectedIndices.Count > 0)
            {
                SetClipboard(SelectedIndices.Cast<int>().OrderBy(i => i).Select(i => (IPageHolder)model.Pages[i]));
            }
        }

        public void Cut()
        {
            if (model != null && !ReadOnly && !model.ReadOnly && SelectedIndices.Count > 0)
            {
                Copy();
                model.GetOperation(ModelOperation.Delete).Execute(0, null);
            }
        }

        /// <summary>Inserts the copied pages before the first selected page, or at the end.</summary>
        public void Paste()
        {
            if (model != null && !ReadOnly && !model.ReadOnly && clipboard.Count > 0)
            {
                int index = SelectedIndices.Count > 0 ? SelectedIndices.Cast<int>().Min() : model.PagesCount;
                model.InsertHolders(index, clipboard.OfType<PdfPageHolder>());
            }
        }
    }
}
