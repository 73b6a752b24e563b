// Stand-in for the commercial PDF SDK, which cannot be had (viewer side): the small types the
// viewer and its model hand to the program. No page rendering; document work is done with PdfPig.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using SolidFramework.Model.Pdf.Pages;

namespace SolidFramework.Plumbing
{
    public class StringsArray : List<string>
    {
    }

    /// <summary>Zero-based page indexes.</summary>
    public class PagesArray : List<int>
    {
    }

    public class PageSelectionsCollection : List<PageSelection>
    {
    }

    public class MRUListUpdateArgs : EventArgs
    {
        public MRUListUpdateArgs(string path, bool remove)
        {
            Path = path;
            Remove = remove;
        }

        public string Path { get; }
        public bool Remove { get; }
    }
}

namespace SolidFramework.Forms
{
    public class FileListData
    {
        public FileListData(string path)
        {
            Path = path;
        }

        public string Path { get; set; }
        public string Password { get; set; }
        public bool BadItem { get; set; }
    }

    public enum WordDocumentType
    {
        DocX = 0,
        Docx = DocX,
        Rtf = 1,
        RichTextFormat = Rtf,
    }

    public enum DocumentPropertiesTab
    {
        Origin,
        General,
    }

    public class ClipboardEventArgs : EventArgs
    {
        public ClipboardEventArgs(int count)
        {
            Count = count;
        }

        public int Count { get; }
    }

    public class MarqueEventArgs : EventArgs
    {
        public MarqueEventArgs(PageSelection selection)
        {
            Selection = selection;
        }

        public PageSelection Selection { get; }
    }
}

namespace SolidFramework.Model.Pdf.Pages.Plumbing
{
    public enum PageLayout
    {
        Continuous,
        Single,
        OneColumn,
        Facing,
        FacingRight,
        Cover,
    }

    public enum PageMagnification
    {
        FitPage,
        Default,
        XYZ,
        Fit,
        FitH,
        FitV,
        FitBH,
    }
}

namespace SolidFramework.Model.Pdf.Pages
{
    public enum ModelChangedEvent
    {
        BeginWork,
        EndWork,
        Changed,
    }

    public enum ModelOperation
    {
        Past,
        RotatePage,
        Undo,
        Redo,
        Delete,
    }

    public class ModelChangedEventArgs : EventArgs
    {
        public ModelChangedEventArgs(ModelChangedEvent e)
        {
            Event = e;
        }

        public ModelChangedEvent Event { get; }
    }

    public class PagesChangedEventArgs : EventArgs
    {
    }

    public class PostSaveProcessingEventArgs : EventArgs
    {
        public PostSaveProcessingEventArgs(PagesModel model, bool wasUntitled)
        {
            Model = model;
            WasUntitled = wasUntitled;
        }

        public PagesModel Model { get; }
        public bool WasUntitled { get; }
    }

    /// <summary>An area dragged on a page, in page units (points) from the shown page's top left.</summary>
    public class PageSelection
    {
        public PageSelection(IPageHolder page, RectangleF area)
        {
            Page = page;
            Area = area;
        }

        public IPageHolder Page { get; }
        public RectangleF Area { get; }
    }

    /// <summary>How the open document was opened: its security as PdfPig reports it.</summary>
    public class ReadOnlyInfo
    {
        public SolidFramework.Pdf.AuthenticationModeType AuthenticationMode { get; set; }
        public SolidFramework.Pdf.AccessPermissionsType AccessPermissions { get; set; }
        public string OpenPassword { get; set; }
        public SolidFramework.Pdf.EncryptionAlgorithm EncryptionAlgorithm { get; set; }
    }

    public interface IPageSource
    {
        string Path { get; }
    }

    public interface IPageHolder
    {
        float Width { get; }
        float Height { get; }
        int OriginalPdfPageRotation { get; }
        int ViewRotate { get; set; }
        int CurrentIndex { get; }
        void GenerateThumbnail();
    }

    /// <summary>One step kept on the undo and redo stacks.</summary>
    public class TransactionCollection
    {
        internal TransactionCollection(Operation operation, List<PdfPageHolder> pages, int[] rotations)
        {
            Operation = operation;
            Pages = pages;
            Rotations = rotations;
        }

        public Operation Operation { get; }
        internal List<PdfPageHolder> Pages { get; }
        internal int[] Rotations { get; }
    }

    public class Operation
    {
        private readonly PagesModel model;
        private readonly ModelOperation kind;

        internal Operation(PagesModel model, ModelOperation kind, string name)
        {
            this.model = model;
            this.kind = kind;
            Name = name;
        }

        public string Name { get; }

        public bool Enabled
        {
            get
            {
                switch (kind)
                {
                    case ModelOperation.Undo: return model.UndoStack.Count > 0;
                    case ModelOperation.Redo: return model.RedoStack.Count > 0;
                    case ModelOperation.RotatePage:
                    case ModelOperation.Delete: return !model.ReadOnly && model.Selection.Count > 0;
                    default: return !model.ReadOnly;
                }
            }
        }

        /// <summary>Past inserts the source's pages at index; RotatePage turns the selection by index degrees (90 when 0).</summary>
        public void Execute(int index, IPageSource source)
        {
            switch (kind)
            {
                case ModelOperation.Undo: model.Undo(); break;
                case ModelOperation.Redo: model.Redo(); break;
                case ModelOperation.RotatePage: model.RotateSelection(index == 0 ? 90 : index); break;
                case ModelOperation.Delete: model.DeleteSelection(); break;
                default: model.InsertSource(index, source as PageSource); break;
            }
        }
    }

    public class CreatorOptionsRequestArgs : EventArgs
    {
        public CreatorOptionsRequestArgs(OfficeToPdfConverter converter)
        {
            Converter = converter;
        }

        public OfficeToPdfConverter Converter { get; }
    }

    /// <summary>Office's own converters are not rebuilt: these only carry the options.</summary>
    public class OfficeToPdfConverter
    {
        public bool DocumentProperties { get; set; }
        public bool OptimizeForSize { get; set; }
        public bool Tagged { get; set; }
    }

    public class PowerPointToPdfConverter : OfficeToPdfConverter
    {
        public bool Frames { get; set; }
        public int HandoutOrder { get; set; }
        public bool IncludeHiddenSlides { get; set; }
        public int PowerPointOutput { get; set; }
        public int SlidesPerPage { get; set; }
    }

    public class WordToPdfConverter : OfficeToPdfConverter
    {
        public bool Bookmarks { get; set; }
        public bool Comments { get; set; }
    }

    public class ExcelToPdfConverter : OfficeToPdfConverter
    {
    }
}
