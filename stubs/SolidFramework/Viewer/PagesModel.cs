// Stand-in for the commercial PDF SDK, which cannot be had (viewer side): the pages model. It
// reads documents and writes them with PdfPig (page copying, image pages); it renders nothing.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using SolidFramework.Model.Pdf.Pages.Plumbing;
using SolidFramework.Pdf;
using SolidFramework.Plumbing;
using Pig = UglyToad.PdfPig;

namespace SolidFramework.Model.Pdf.Pages
{
    /// <summary>A file whose pages a model holds: a PDF read by PdfPig, or one image.</summary>
    internal class PageSource : IPageSource
    {
        private static readonly string[] ImageTypes = { ".png", ".jpg", ".jpeg", ".bmp", ".gif", ".tif", ".tiff" };

        public string Path { get; private set; }
        internal string Password;
        internal byte[] Data;
        internal Pig.PdfDocument Document;
        internal ReadOnlyInfo Info = new ReadOnlyInfo { AccessPermissions = (AccessPermissionsType)(-1) };
        internal bool IsImage, IsJpeg;
        internal SizeF ImageSize;

        internal static bool IsImagePath(string path)
        {
            return ImageTypes.Contains(System.IO.Path.GetExtension(path).ToLowerInvariant());
        }

        /// <summary>Throws for a missing, damaged or non-PDF file; InvalidOperationException("...password protected") for a wrong password.</summary>
        internal static PageSource Open(string path, string password)
        {
            var source = new PageSource { Path = path, Password = password, Data = File.ReadAllBytes(path) };
            if (IsImagePath(path))
            {
                source.IsImage = true;
                using (var image = Image.FromStream(new MemoryStream(source.Data)))
                {
                    float dx = image.HorizontalResolution > 1 ? image.HorizontalResolution : 96, dy = image.VerticalResolution > 1 ? image.VerticalResolution : 96;
                    source.ImageSize = new SizeF(image.Width * 72f / dx, image.Height * 72f / dy);
                    source.IsJpeg = image.RawFormat.Equals(ImageFormat.Jpeg);
                    if (!source.IsJpeg)
                    {
                        var png = new MemoryStream();
                        new Bitmap(image).Save(png, ImageFormat.Png);
                        source.Data = png.ToArray();
                    }
                }
                return source;
            }
            if (!System.IO.Path.GetExtension(path).Equals(".pdf", StringComparison.OrdinalIgnoreCase) && !StartsLikePdf(source.Data))
            {
                throw new NotSupportedException("Unsupported file type " + path);
            }
            source.Document = PdfDocument.OpenBytes(source.Data, password);
            AuthenticationModeType mode = StandardSecurity.Authenticate(source.Document, password, out StandardSecurity security);
            source.Info = new ReadOnlyInfo { OpenPassword = password ?? string.Empty, AuthenticationMode = mode, EncryptionAlgorithm = security == null ? EncryptionAlgorithm.None : security.Algorithm };
            source.Info.AccessPermissions = (AccessPermissionsType)(security != null && mode == AuthenticationModeType.User ? security.P : -1);
            if (source.Document.NumberOfPages == 0)
            {
                throw new InvalidDataException("The document has no pages.");
            }
            return source;
        }

        private static bool StartsLikePdf(byte[] data)
        {
            return Encoding.ASCII.GetString(data, 0, Math.Min(1024, data.Length)).Contains("%PDF-");
        }

        internal IEnumerable<PdfPageHolder> CreatePages()
        {
            if (IsImage)
            {
                yield return new PdfPageHolder(this, 0, ImageSize.Width, ImageSize.Height, 0, new RectangleF(PointF.Empty, ImageSize)) { IsScanned = true };
                yield break;
            }
            for (int i = 1; i <= Document.NumberOfPages; i++)
            {
                var page = Document.GetPage(i);
                var box = page.CropBox.Bounds;
                var visible = new RectangleF((float)box.Left, (float)box.Bottom, (float)box.Width, (float)box.Height);
                yield return new PdfPageHolder(this, i - 1, visible.Width, visible.Height, page.Rotation.Value, visible);
            }
        }

        internal string GetText(int index)
        {
            return IsImage ? string.Empty : string.Join(" ", Document.GetPage(index + 1).GetWords().Select(w => w.Text));
        }
    }

    public class PdfPageHolder : IPageHolder
    {
        private int viewRotate;

        internal PdfPageHolder(PageSource source, int sourceIndex, float width, float height, int rotation, RectangleF visibleBox)
        {
            Source = source;
            SourceIndex = sourceIndex;
            Width = width;
            Height = height;
            OriginalPdfPageRotation = rotation;
            PdfVisibleBox = visibleBox;
        }

        internal PageSource Source { get; }
        internal int SourceIndex { get; }
        internal PagesModel Owner { get; set; }
        internal bool IsScanned { get; set; }

        public float Width { get; }
        public float Height { get; }
        public int OriginalPdfPageRotation { get; }
        public RectangleF PdfVisibleBox { get; }
        public int CurrentIndex { get; internal set; }

        public int ViewRotate
        {
            get { return viewRotate; }
            set { viewRotate = PagesModelBase.NormalizeRotation(value); }
        }

        /// <summary>Size as shown, after the file's and the viewer's rotation.</summary>
        internal SizeF ShownSize
        {
            get { return PagesModelBase.NormalizeRotation(OriginalPdfPageRotation + viewRotate) % 180 == 0 ? new SizeF(Width, Height) : new SizeF(Height, Width); }
        }

        public void GenerateThumbnail()
        {
            Owner?.RaisePagesChanged();
        }

        internal PdfPageHolder Clone()
        {
            return new PdfPageHolder(Source, SourceIndex, Width, Height, OriginalPdfPageRotation, PdfVisibleBox) { viewRotate = viewRotate, IsScanned = IsScanned };
        }
    }

    public class PagesModelBase
    {
        public static int NormalizeRotation(int rotation)
        {
            return ((rotation % 360) + 360) % 360;
        }
    }

    public class PagesModel : PagesModelBase, IDisposable
    {
        private readonly List<PdfPageHolder> pages = new List<PdfPageHolder>();
        private PagesArray selection = new PagesArray();
        private PageSelectionsCollection pageSelections = new PageSelectionsCollection();
        private PageSource mainSource;

        public event EventHandler<ModelChangedEventArgs> Changed;
        public event EventHandler<PagesChangedEventArgs> PagesChanged;
        public event EventHandler<CreatorOptionsRequestArgs> CreatorOptionsRequest;
        internal event EventHandler SelectionChanged;

        public Form OwnerForm { get; set; }
        public string PopupTitle { get; set; }
        public string OriginalPath { get; set; }
        public bool IsUntitled { get; set; }
        public bool Modified { get; private set; }
        public bool Working { get; private set; }
        public bool ReadOnly { get; set; }
        public ValidationMode ClaimedValidationMode { get; set; }
        public ReadOnlyInfo ReadOnlyInfo { get; private set; } = new ReadOnlyInfo { AccessPermissions = (AccessPermissionsType)(-1) };
        public List<TransactionCollection> UndoStack { get; } = new List<TransactionCollection>();
        public List<TransactionCollection> RedoStack { get; } = new List<TransactionCollection>();
        public int PagesCount => pages.Count;
        internal IList<PdfPageHolder> Pages => pages;

        public PagesArray Selection
        {
            get { return selection; }
            set
            {
                selection = value ?? new PagesArray();
                SelectionChanged?.Invoke(this, EventArgs.Empty);
            }
        }

        public PageSelectionsCollection PageSelections
        {
            get { return pageSelections; }
            set { pageSelections = value ?? new PageSelectionsCollection(); }
        }

        /// <summary>The selected pages as a range, or null when no page is selected.</summary>
        public PageRange SelectedPageRange
        {
            get { return selection.Count == 0 ? null : new PageRange(selection.Distinct().OrderBy(i => i)); }
        }

        public void OpenPDF(string path)
        {
            OpenPDF(path, null);
        }

        public void OpenPDF(string path, string password)
        {
            Load(PageSource.Open(path, password));
        }

        internal PageSource MainSource => mainSource;

        internal void Load(PageSource source)
        {
            string path = source.Path;
            Clear();
            mainSource = source;
            ReadOnlyInfo = source.Info;
            OriginalPath = path;
            IsUntitled = false;
            AddPages(0, source, false);
            Modified = false;
            RaisePagesChanged();
        }

        /// <summary>Adds each file's pages (a PDF's pages or an image as one page) at index; an unsupported file throws.</summary>
        public void InsertRange(int index, StringsArray paths, bool asPdfA)
        {
            RaiseChanged(ModelChangedEvent.BeginWork);
            try
            {
                foreach (string path in paths)
                {
                    index += InsertSource(index, PageSource.Open(path, null));
                }
            }
            finally
            {
                RaiseChanged(ModelChangedEvent.EndWork);
            }
        }

        public IPageSource CreateSource(string path, AccessPermissions permissions, string password)
        {
            try
            {
                return PageSource.Open(path, password);
            }
            catch (Exception)
            {
                return null;
            }
        }

        internal int InsertSource(int index, PageSource source)
        {
            if (source == null)
            {
                return 0;
            }
            PushUndo("Insert pages");
            int count = AddPages(index, source, true);
            if (pages.Count == count && OriginalPath == null)
            {
                mainSource = source;
                ReadOnlyInfo = source.Info;
            }
            WasModified();
            return count;
        }

        private int AddPages(int index, PageSource source, bool track)
        {
            var added = source.CreatePages().ToList();
            index = Math.Max(0, Math.Min(index, pages.Count));
            pages.InsertRange(index, added);
            Renumber();
            return added.Count;
        }

        internal void InsertHolders(int index, IEnumerable<PdfPageHolder> holders)
        {
            PushUndo("Paste");
            index = Math.Max(0, Math.Min(index, pages.Count));
            pages.InsertRange(index, holders.Select(h => h.Clone()));
            Renumber();
            WasModified();
        }

        internal void RotateSelection(int angle)
        {
            if (selection.Count == 0)
            {
                return;
            }
            PushUndo(angle == 270 || angle == -90 ? "Rotate left" : "Rotate right");
            foreach (int i in selection.Where(i => i >= 0 && i < pages.Count))
            {
                pages[i].ViewRotate += angle;
            }
            WasModified();
        }

        internal void DeleteSelection()
        {
            if (selection.Count == 0)
            {
                return;
            }
            PushUndo("Delete pages");
            foreach (int i in selection.Distinct().OrderByDescending(i => i).Where(i => i < pages.Count))
            {
                pages.RemoveAt(i);
            }
            selection = new PagesArray();
            pageSelections = new PageSelectionsCollection();
            Renumber();
            WasModified();
        }

        private void Renumber()
        {
            for (int i = 0; i < pages.Count; i++)
            {
                pages[i].CurrentIndex = i;
                pages[i].Owner = this;
            }
        }

        private TransactionCollection Snapshot(string name)
        {
            return new TransactionCollection(new Operation(this, ModelOperation.Undo, name), pages.ToList(), pages.Select(p => p.ViewRotate).ToArray());
        }

        private void PushUndo(string name)
        {
            UndoStack.Insert(0, Snapshot(name));
            RedoStack.Clear();
        }

        private void Restore(TransactionCollection state)
        {
            pages.Clear();
            pages.AddRange(state.Pages);
            for (int i = 0; i < pages.Count; i++)
            {
                pages[i].ViewRotate = state.Rotations[i];
            }
            selection = new PagesArray();
            pageSelections = new PageSelectionsCollection();
            Renumber();
            WasModified();
        }

        public void Undo()
        {
            if (UndoStack.Count > 0)
            {
                var state = UndoStack[0];
                UndoStack.RemoveAt(0);
                RedoStack.Insert(0, Snapshot(state.Operation.Name));
                Restore(state);
            }
        }

        public void Redo()
        {
            if (RedoStack.Count > 0)
            {
                var state = RedoStack[0];
                RedoStack.RemoveAt(0);
                UndoStack.Insert(0, Snapshot(state.Operation.Name));
                Restore(state);
            }
        }

        public Operation GetOperation(ModelOperation operation)
        {
            return new Operation(this, operation, operation.ToString());
        }

        public IPageHolder GetPageHolder(int index)
        {
            return pages[index];
        }

        public void WasModified()
        {
            Modified = true;
            RaisePagesChanged();
        }

        public bool HasVisibleNewScannedPages()
        {
            return pages.Any(p => p.IsScanned);
        }

        public bool HasSelectedScannedPages()
        {
            return selection.Any(i => i >= 0 && i < pages.Count && pages[i].IsScanned) || pageSelections.Any(s => (s.Page as PdfPageHolder)?.IsScanned == true);
        }

        internal string GetPageText(int index)
        {
            var page = pages[index];
            return page.Source.GetText(page.SourceIndex);
        }

        /// <summary>
        /// Writes the pages to path with PdfPig (an unchanged single PDF is copied as is). With
        /// saveAsCopy the model keeps its path and modified state; with selectionOnly (and not a
        /// copy) only the selected pages are written.
        /// </summary>
        public void Save(string path, bool overwriteExisting = true, bool saveAsCopy = false, bool selectionOnly = false)
        {
            Working = true;
            RaiseChanged(ModelChangedEvent.BeginWork);
            try
            {
                var list = selectionOnly && !saveAsCopy && selection.Count > 0
                    ? selection.Distinct().OrderBy(i => i).Where(i => i < pages.Count).Select(i => pages[i]).ToList() : pages.ToList();
                bool unchanged = mainSource != null && !mainSource.IsImage && list.Count == mainSource.Document.NumberOfPages
                    && string.IsNullOrEmpty(mainSource.Password) && list.Select((p, i) => p.Source == mainSource && p.SourceIndex == i && p.ViewRotate == 0).All(b => b);
                byte[] bytes = unchanged ? mainSource.Data : Build(list);
                File.WriteAllBytes(path, bytes);
                if (!saveAsCopy && !(selectionOnly && list.Count != pages.Count))
                {
                    OriginalPath = path;
                    IsUntitled = false;
                    Modified = false;
                }
            }
            finally
            {
                Working = false;
                RaiseChanged(ModelChangedEvent.EndWork);
            }
        }

        private static byte[] Build(List<PdfPageHolder> list)
        {
            using (var builder = new Pig.Writer.PdfDocumentBuilder())
            {
                foreach (var page in list)
                {
                    Pig.Writer.PdfPageBuilder added;
                    if (page.Source.IsImage)
                    {
                        added = builder.AddPage(page.Width, page.Height);
                        var rect = new Pig.Core.PdfRectangle(0, 0, page.Width, page.Height);
                        if (page.Source.IsJpeg)
                        {
                            added.AddJpeg(page.Source.Data, rect);
                        }
                        else
                        {
                            added.AddPng(page.Source.Data, rect);
                        }
                    }
                    else
                    {
                        added = builder.AddPage(page.Source.Document, page.SourceIndex + 1);
                    }
                    int rotation = NormalizeRotation(page.OriginalPdfPageRotation + page.ViewRotate);
                    if (rotation != 0 || page.ViewRotate != 0)
                    {
                        added.SetRotation(new Pig.Content.PageRotationDegrees(rotation));
                    }
                }
                return builder.Build();
            }
        }

        /// <summary>Keeps the selected pages (all when none) on the viewer's page clipboard.</summary>
        public void ToClipboard(string operation)
        {
            var list = selection.Count > 0 ? selection.Where(i => i < pages.Count).Select(i => pages[i]) : pages;
            SolidFramework.Forms.Thumbnails.SetClipboard(list.Cast<IPageHolder>());
        }

        public void Clear()
        {
            pages.Clear();
            selection = new PagesArray();
            pageSelections = new PageSelectionsCollection();
            UndoStack.Clear();
            RedoStack.Clear();
            Modified = false;
        }

        public void Close()
        {
            Clear();
            mainSource = null;
            RaisePagesChanged();
        }

        public void Dispose()
        {
            Clear();
        }

        internal void RaisePagesChanged()
        {
            PagesChanged?.Invoke(this, new PagesChangedEventArgs());
            RaiseChanged(ModelChangedEvent.Changed);
        }

        internal void RaiseChanged(ModelChangedEvent e)
        {
            Changed?.Invoke(this, new ModelChangedEventArgs(e));
        }
    }
}
