namespace BelsaTra.Program
{
    /// <summary>
    /// The conversion the Convert commands run.
    /// </summary>
    public enum ConverterType
    {
        PDFtoWord,
        PDFtoPowerPoint,
        PDFtoExcel,
        PDFtoHTML,
        PDFtoText,
        ExtractData,
        ExtractImages,
        PDFtoPDFA
    }
}
