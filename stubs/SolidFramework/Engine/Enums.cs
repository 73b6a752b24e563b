// Stand-in for the commercial PDF SDK, which cannot be had: the enums and flags the program
// names. Real work elsewhere in this stand-in is handed to PdfPig and DocumentFormat.OpenXml.
using System;

namespace SolidFramework
{
    public enum LicensePermissions
    {
        None = 0,
        DocumentNew = 1,
    }
}

namespace SolidFramework.Plumbing
{
    public enum ValidationMode
    {
        None = 0,
        NoValidation = None,
        Other,
        PDFAB,
        PDFA,
        PDFA1B,
        PDFA1A,
        PDFA2B,
        PDFA2U,
        PDFA2A,
        PDFA3B,
    }

    public enum OverwriteMode
    {
        Overwrite = 0,
        ForceOverwrite = 1,
        NoOverwrite = 2,
    }
}

namespace SolidFramework.Converters
{
    public enum HtmlNavigation
    {
        Single = 0,
        Seperate = 1,
        MultipleFiles = Seperate,
        MultipleFolders = 2,
        FullWithMapAndSections = 3,
    }

    [Flags]
    public enum HtmlSplittingUsing
    {
        PagesCountOnly = 1,
        BookmarksOnly = 2,
        HeaderingOnly = 4,
    }

    public static class HtmlSingleUsing
    {
        public const HtmlSplittingUsing Pages = HtmlSplittingUsing.PagesCountOnly;
        public const HtmlSplittingUsing Bookmarks = HtmlSplittingUsing.BookmarksOnly;
        public const HtmlSplittingUsing Headings = HtmlSplittingUsing.HeaderingOnly;
    }

    public static class HtmlMultipleUsing
    {
        public const HtmlSplittingUsing Pages = HtmlSplittingUsing.PagesCountOnly;
        public const HtmlSplittingUsing Bookmarks = HtmlSplittingUsing.BookmarksOnly;
        public const HtmlSplittingUsing Headings = HtmlSplittingUsing.HeaderingOnly;
    }
}

namespace SolidFramework.Converters.Plumbing
{
    public enum ConversionStatus
    {
        OK = 0,
        Success = OK,
        DocumentHasProblems,
        NativeError,
        ValidationFailure,
        OcrServerFailure,
        TimeOutEx,
        InvalidPassword,
        Canceled,
    }

    public enum OcrType
    {
        None = 0,
        ImageOverText,
        TextOverImage,
        TrialWatermark,
        Simple,
    }

    public enum ReconstructionMode
    {
        Unspecified = 0,
        FixedLayout = Unspecified,
        Advanced = 1,
        ReflowableLayout = Advanced,
        Simple = 2,
        ProportionalLayout = Simple,
        AsPageAndUsePageAndAreaDimensions = 3,
    }

    public enum TextRecoveryEngine
    {
        Default = 0,
        FineReader,
        Modi,
    }

    public enum WarningType
    {
        None = 0,
        NSE,
        CJKFont,
    }

    public enum TextRecovery
    {
        Disabled = 0,
        Automatic,
        Always,
    }

    public enum HeaderAndFooterMode
    {
        Embed = 0,
        Detect,
        Remove,
    }

    public enum HtmlImages
    {
        None = 0,
        Linked,
        Embedded,
    }

    public enum ImageConversionType
    {
        ExtractImages = 0,
        PageToImage,
        SelectedAreas,
    }

    public enum ImageDocumentType
    {
        Default = 0,
        Bmp,
        Png,
        Jpeg,
        Tiff,
        Gif,
    }

    public enum LineTerminator
    {
        Windows = 0,
        Unix,
        Mac,
    }

    public enum DelimiterOptions
    {
        Comma = 0,
        Semicolon,
        Tab,
    }

    public enum MarkupAnnotConversionType
    {
        Never = 0,
        None = Never,
        Text = 1,
        Office = Text,
    }
}

namespace SolidFramework.Services
{
    public enum JobStatus
    {
        Success = 0,
        Completed = Success,
        Pending,
        Running,
        NoTablesFound,
        NoImagesFound,
        PdfAValidationInternalError,
        ValidationFinishedNotCompliant,
        ConversionFailed,
        InvalidPassword,
        Canceled,
    }

    public enum PdfAConversionStatus
    {
        IsPdfaCompliant = 0,
        NotPdfA,
        ValidationFailed,
    }
}

namespace SolidFramework.Imaging
{
    public enum ImageType
    {
        None = 0,
        Monochrome,
        Grayscale,
        Color,
        Unknown,
        VectorOrText,
        PdfBwScan,
        NonPdfBwScan,
        ColorScan,
        OptimizeGrayAndMonochrome,
    }

    public enum ScanAction
    {
        ImportImage = 0,
        ScanEnded,
    }

    public enum ScanEventResult
    {
        Success = 0,
        Canceled,
        General,
        Unexpected,
        NoImage,
        Aborted,
        BadImageSave,
        NextImageFailed,
    }
}

namespace SolidFramework.Imaging.Plumbing
{
    public enum ImageCompression
    {
        Preserve = 0,
        Jbig2,
        Jpeg,
        Fax4,
        Jpeg2000,
        Zip,
        CCITT4,
        CCITT4DoublePage,
        TIFF_LZW_Compressed,
        TIFF_Flate_Compressed,
        Rgb,
        Indexed,
        Gray,
        BlackWhite,
        BlackWhite8,
        Lossless,
    }
}

namespace SolidFramework.Pdf
{
    public enum PageLayout
    {
        SinglePage = 0,
        OneColumn,
        TwoColumnLeft,
        TwoColumnRight,
        TwoPageLeft,
        TwoPageRight,
    }

    public enum PageMode
    {
        UseNone = 0,
        UseOutline,
        UseThumbnails,
        FullScreen,
        UseOptionalContent,
        UseAttachments,
    }

    public enum NavigationTab
    {
        None = 0,
        Outline,
        Thumbnails,
        OptionalContent,
        Attachments,
    }

    public enum RestrictedPrinting
    {
        EnableNone = 0,
        DegradedPrintingOnly,
        FullPrintingAllowed,
    }

    public enum RestrictedChangesAllowed
    {
        EnableNone = 0,
        InsertDelete,
        FormFilling,
        CommentsFormFilling,
        AllEditingExceptExtracting,
    }

    public enum WindowShow
    {
        None = 0,
        DocumentTitle,
        FileName,
    }

    [Flags]
    public enum AccessPermissions
    {
        None = 0,
        EnablePrinting = 4,
        Print = EnablePrinting,
        FilePrinting = EnablePrinting,
        EnableModifyContents = 8,
        EnableExtractContent = 16,
        Extraction = EnableExtractContent,
        EnableModifyAnnotations = 32,
        EnableFillInFormFields = 256,
        FillInAcroFormFields = EnableFillInFormFields,
        EnableExtractContentForAccessibility = 512,
        AccessibilityExtraction = EnableExtractContentForAccessibility,
        EnableAssembleDocument = 1024,
        EnableHighQualityPrinting = 2048,
        EnableProtectedOptionsAll = 4 | 8 | 16 | 32 | 256 | 512 | 1024 | 2048,
    }

    [Flags]
    public enum AccessPermissionsType
    {
        None = 0,
        Print = 4,
        ModifyContents = 8,
        ExtractContents = 16,
        ModifyAnnotations = 32,
    }

    public enum AuthenticationModeType
    {
        None = 0,
        Owner,
        OwnerPrint,
        User,
    }

    public enum EncryptionAlgorithm
    {
        None = 0,
        Rc4_40,
        Rc4_128,
        Aes_128,
        Aes_256,
    }

    public enum NativeError
    {
        OK = 0,
        Success = OK,
        Failure,
        InvalidPassword,
    }
}
