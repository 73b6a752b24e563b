// Stand-in for the commercial PDF SDK, which cannot be had: file converters. PDF to Word runs the
// same PdfPig/OpenXml conversion as PdfToWordJobEnvelope; PDF/A conversion passes files through.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Drawing;
using System.IO;
using SolidFramework.Converters.Plumbing;
using SolidFramework.Forms;
using SolidFramework.Imaging.Plumbing;
using SolidFramework.Plumbing;
using SolidFramework.Services;

namespace SolidFramework.Converters
{
    /// <summary>An area of a page: one-based page, PDF units, (x, y) its lower left corner.</summary>
    public class SelectedArea
    {
        public SelectedArea(int page, int x, int y, int width, int height)
        {
            Page = page;
            Location = new Point(x, y);
            Width = width;
            Height = height;
        }

        public int Page { get; set; }

        public Point Location { get; set; }

        public int Width { get; set; }

        public int Height { get; set; }
    }

    public class SelectedAreas : List<SelectedArea>
    {
    }

    public class TextWatermark
    {
        public string Text { get; set; }

        public string Url { get; set; }

        public double Angle { get; set; }

        public Color Color { get; set; } = Color.Gray;

        public bool Stroke { get; set; }

        public double LineWeight { get; set; } = 1;

        public bool SerifFont { get; set; }

        public bool Background { get; set; }
    }

    public class PdfToWordConverter : Converter
    {
        public WordDocumentType OutputType { get; set; } = WordDocumentType.DocX;

        public ReconstructionMode ReconstructionMode { get; set; }

        public PageRange PageRange { get; set; }

        public SelectedAreas SelectedAreas { get; set; }

        public string ImageWatermarkPath { get; set; }

        protected override string Extension => OutputType == WordDocumentType.Rtf ? ".rtf" : ".docx";

        protected override ConversionStatus ConvertFile(string source, string target)
        {
            using (PdfToWordJobEnvelope job = new PdfToWordJobEnvelope
            {
                SourcePath = source, Password = Password, OutputType = OutputType, ReconstructionMode = ReconstructionMode,
                PageRange = PageRange, SelectedAreas = SelectedAreas, ImageWatermarkPath = ImageWatermarkPath,
            })
            {
                job.Run();
                if (job.Status != JobStatus.Success)
                {
                    return job.Status == JobStatus.InvalidPassword ? ConversionStatus.InvalidPassword : ConversionStatus.NativeError;
                }
                File.Copy(job.OutputPaths[0], target, true);
                return ConversionStatus.Success;
            }
        }
    }

    /// <summary>PDF/A conversion and validation are not rebuilt: the file passes through.</summary>
    public class PdfToPdfAConverter : Converter
    {
        /// <summary>
        /// ShowWarnings, ValidationMode, ValidateOnly, the OCR settings and TextWatermark are
        /// stored but never read by ConvertFile below, so they change nothing here, while in the
        /// SDK they steer validation, OCR and watermarking.
        /// </summary>
        public bool ShowWarnings { get; set; }

        public ValidationMode ValidationMode { get; set; }

        public bool ValidateOnly { get; set; }

        public bool OcrAutoRotate { get; set; }

        public TextRecoveryEngine OcrEngine { get; set; }

        public OcrType OcrType { get; set; }

        public string OcrLanguage { get; set; }

        public ImageCompression OcrImageCompression { get; set; }

        public TextWatermark TextWatermark { get; set; }

        /// <summary>
        /// Nothing in this stub ever sets MissingStructTreeRoot, so it always reads false, whereas
        /// the SDK's PDF/A validation fills the report in from the document it checks.
        /// </summary>
        public PdfAReport Report { get; } = new PdfAReport();

        protected override string Extension => ".pdf";

        protected override ConversionStatus ConvertFile(string source, string target)
        {
            // The document is opened only so that a wrong or missing password fails before any
            // copy is made; the source bytes are then copied unchanged, where the SDK writes a new
            // PDF/A file.
            using (Pdf.PdfDocument document = new Pdf.PdfDocument(source))
            {
                document.Open(Password);
            }
            Utilities.FileCopy(source, target, true);
            return ConversionStatus.Success;
        }
    }

    public class PdfAReport
    {
        public bool MissingStructTreeRoot { get; internal set; }
    }
}

namespace SolidFramework.Converters.Plumbing
{
    public interface IConversionResult
    {
        ConversionStatus Status { get; }

        string Source { get; }

        IList<string> Paths { get; }
    }

    internal sealed class ConversionResult : IConversionResult
    {
        public ConversionStatus Status { get; set; }

        public string Source { get; set; }

        public IList<string> Paths { get; } = new List<string>();
    }

    /// <summary>
    /// Converts each source file; ConvertTo takes a target file (one source) or a folder, and
    /// leaves one result per source in Results.
    /// </summary>
    public abstract class Converter : IDisposable
    {
        private readonly List<string> sources = new List<string>();
        private readonly List<IConversionResult> results = new List<IConversionResult>();

        public event EventHandler<ProgressEventArgs> Progress;

        public event EventHandler<WarningEventArgs> Warning;

        public ReadOnlyCollection<IConversionResult> Results => results.AsReadOnly();

        public OverwriteMode OverwriteMode { get; set; }

        public string Password { get; set; }

        protected abstract string Extension { get; }

        public void AddSourceFile(string path)
        {
            sources.Add(path);
        }

        public void ClearSourceFiles()
        {
            sources.Clear();
        }

        public void ConvertTo(string path, bool overwrite)
        {
            results.Clear();
            for (int i = 0; i < sources.Count; i++)
            {
                string source = sources[i];
                string target = path;
                if (string.IsNullOrEmpty(target) || Directory.Exists(target) || sources.Count > 1)
                {
                    string folder = Directory.Exists(path) ? path : Path.GetDirectoryName(source);
                    target = Path.Combine(folder, Path.GetFileNameWithoutExtension(source) + Extension);
                }
                ConversionResult result = new ConversionResult { Source = source };
                try
                {
                    if (File.Exists(target) && !overwrite && !string.Equals(Path.GetFullPath(target), Path.GetFullPath(source), StringComparison.Ordinal))
                    {
                        throw new IOException("The target exists: " + target);
                    }
                    result.Status = ConvertFile(source, target);
                    if (result.Status == ConversionStatus.Success || result.Status == ConversionStatus.DocumentHasProblems)
                    {
                        result.Paths.Add(target);
                    }
                }
                catch (InvalidOperationException e) when (e.Message.Contains("password protected"))
                {
                    result.Status = ConversionStatus.InvalidPassword;
                }
                catch (Exception e) when (!(e is OutOfMemoryException))
                {
                    Logging.Instance.WriteLine(GetType().Name + " failed on " + source + ": " + e);
                    result.Status = ConversionStatus.NativeError;
                }
                results.Add(result);
                // A handler may set Cancel on these arguments, but this stub never reads it back,
                // so the loop always runs through every source and no result is ever marked
                // Canceled.
                Progress?.Invoke(this, new ProgressEventArgs(i + 1, sources.Count, Path.GetFileName(source)));
            }
        }

        protected abstract ConversionStatus ConvertFile(string source, string target);

        protected void OnWarning(WarningType warning, string path)
        {
            Warning?.Invoke(this, new WarningEventArgs(warning, path));
        }

        public void Dispose()
        {
            sources.Clear();
        }
    }
}
