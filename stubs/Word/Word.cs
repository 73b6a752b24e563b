// Stand-in for Microsoft.Office.Interop.Word (Word is not installed here): only the types and call
// forms SolidProcess.ConverterPostProcess uses, so the program compiles. That code runs only when
// Word 2010 or later is found, which never happens here; starting Word throws.
using System;
using System.Collections;

namespace Microsoft.Office.Interop.Word
{
    public enum WdAlertLevel
    {
        wdAlertsNone = 0
    }

    public enum WdSaveFormat
    {
        wdFormatXMLDocument = 12
    }

    public enum WdCompatibilityMode
    {
        wdCurrent = 65535
    }

    public enum WdSaveOptions
    {
        wdDoNotSaveChanges = 0
    }

    public class Application
    {
        public Application()
        {
            throw new NotSupportedException("Microsoft Word is not installed");
        }

        public WdAlertLevel DisplayAlerts { get; set; }
        public Documents Documents { get; }
        public Template NormalTemplate { get; }

        public void Quit(object SaveChanges, object OriginalFormat, object RouteDocument)
        {
        }
    }

    public interface Documents : IEnumerable
    {
        int Count { get; }
        Document Open(object FileName, object AddToRecentFiles = null, object Visible = null);
    }

    public interface _Document
    {
        void Close(ref object SaveChanges, object OriginalFormat, object RouteDocument);
    }

    public interface Document : _Document
    {
        void SaveAs2(ref object FileName, ref object FileFormat, object LockComments, object Password,
            object AddToRecentFiles, object WritePassword, object ReadOnlyRecommended, object EmbedTrueTypeFonts,
            object SaveNativePictureFormat, object SaveFormsData, object SaveAsAOCELetter, object Encoding,
            object InsertLineBreaks, object AllowSubstitutions, object LineEnding, object AddBiDiMarks,
            object CompatibilityMode);
    }

    public interface Template
    {
        bool Saved { get; set; }
    }
}
