/*
 * Sets the feature flags for this build. Only PDF-to-Word conversion and the multi-file list
 * report true, and every other feature reports false. The application identity is the PDF-to-Word
 * product. Each override is a fixed getter with no state, so any caller reading a flag gets the
 * same answer every time.
 */
using System;

using BelsaTra.App;

namespace BelsaTra.Program
{
    /// <summary>
    /// Has the same name as the base class it derives from, so the base is written with global and
    /// its full namespace; the bare name inside this namespace would refer to this class itself.
    /// </summary>
    public class Capabilities : global::BelsaTra.App.Capabilities
    {
        /// <summary>
        /// One of the two flags here that return true; the other is MultiFileList.
        /// </summary>
        public override Boolean PDFtoWord
        {
            get { return true; }
        }

        public override Boolean PDFtoPowerPoint
        {
            get { return false; }
        }

        public override Boolean PDFtoExcel
        {
            get { return false; }
        }

        public override Boolean PDFtoHTML
        {
            get { return false; }
        }

        public override Boolean PDFtoText
        {
            get { return false; }
        }

        public override Boolean ExtractData
        {
            get { return false; }
        }

        public override Boolean ExtractImages
        {
            get { return false; }
        }

        public override Boolean MultiFileList
        {
            get { return true; }
        }

        public override Boolean BatchApplication
        {
            get { return false; }
        }

        public override Boolean PDFtoPDFA
        {
            get { return false; }
        }

        public override Boolean ValidatePDFA
        {
            get { return false; }
        }

        public override Boolean InsertPDF
        {
            get { return false; }
        }

        public override Boolean InsertTiff
        {
            get { return false; }
        }

        public override Boolean ScantoPDF
        {
            get { return false; }
        }

        public override Boolean PDFtoSearchablePDF
        {
            get { return false; }
        }

        public override Boolean ScantoWordAddin
        {
            get { return false; }
        }

        public override Boolean PdfViewerEditable
        {
            get { return false; }
        }

        public override Boolean WordtoPDF
        {
            get { return false; }
        }

        public override Boolean PowerPointtoPDF
        {
            get { return false; }
        }

        public override Boolean SolidPDFCreator
        {
            get { return false; }
        }

        public override Boolean Combine
        {
            get { return false; }
        }

        /// <summary>
        /// Names the product this build runs as, which matches PDFtoWord being the one conversion
        /// flag that is enabled.
        /// </summary>
        public override SolidApplication SolidApplication
        {
            get { return SolidApplication.SolidPdfToWord; }
        }
    }
}
