// Stand-in for the commercial PDF SDK, which cannot be had: document transformers. The text
// watermark is stamped with PdfPig's PdfDocumentBuilder; OCR is not rebuilt (no change).
using System;
using SolidFramework.Converters;
using SolidFramework.Converters.Plumbing;
using SolidFramework.Imaging.Plumbing;
using SolidFramework.Plumbing;
using Pig = UglyToad.PdfPig;

namespace SolidFramework.Pdf.Transformers
{
    public interface ITransformationResult
    {
        NativeError Status { get; }
    }

    internal sealed class TransformationResult : ITransformationResult
    {
        public NativeError Status { get; set; }
    }

    public abstract class PdfTransformer
    {
        public static ITransformationResult Transform(PdfDocument document, PdfTransformer transformer)
        {
            try
            {
                transformer.Apply(document);
                return new TransformationResult { Status = NativeError.Success };
            }
            catch (Exception e) when (!(e is OutOfMemoryException))
            {
                Logging.Instance.WriteLine(transformer.GetType().Name + " failed: " + e);
                return new TransformationResult { Status = NativeError.Failure };
            }
        }

        internal abstract void Apply(PdfDocument document);
    }

    /// <summary>OCR is not rebuilt: the document is left as it is.</summary>
    public class OcrTransformer : PdfTransformer
    {
        public bool OcrAutoRotate { get; set; }

        public TextRecoveryEngine OcrEngine { get; set; }

        public OcrType OcrType { get; set; }

        public string OcrLanguage { get; set; }

        public ImageCompression OcrImageCompression { get; set; }

        internal override void Apply(PdfDocument document)
        {
        }
    }

    /// <summary>Stamps the watermark's text across each page (Helvetica or Times).</summary>
    public class TextWatermarkTransformer : PdfTransformer
    {
        public TextWatermark TextWatermark { get; set; }

        internal override void Apply(PdfDocument document)
        {
            TextWatermark mark = TextWatermark;
            if (mark == null || string.IsNullOrEmpty(mark.Text) || document.Reader == null)
            {
                return;
            }
            var source = document.Reader;
            using (var builder = new Pig.Writer.PdfDocumentBuilder())
            {
                var font = builder.AddStandard14Font(mark.SerifFont ? Pig.Fonts.Standard14Fonts.Standard14Font.TimesRoman : Pig.Fonts.Standard14Fonts.Standard14Font.Helvetica);
                string text = Ascii(mark.Text);
                for (int n = 1; n <= source.NumberOfPages; n++)
                {
                    var page = source.GetPage(n);
                    var added = builder.AddPage(source, n);
                    double size = Math.Max(8, Math.Min(48, page.Width * 1.4 / Math.Max(1, text.Length)));
                    double x = page.CropBox.Bounds.Left + Math.Max(10, (page.Width - text.Length * size * 0.5) / 2);
                    double y = page.CropBox.Bounds.Bottom + page.Height / 2;
                    added.SetTextAndFillColor(mark.Color.R, mark.Color.G, mark.Color.B);
                    added.AddText(text, size, new Pig.Core.PdfPoint(x, y), font);
                    added.ResetColor();
                }
                document.ReplaceContent(builder.Build());
            }
        }

        private static string Ascii(string text)
        {
            char[] chars = text.ToCharArray();
            for (int i = 0; i < chars.Length; i++)
            {
                if (chars[i] < 32 || chars[i] > 126)
                {
                    chars[i] = ' ';
                }
            }
            return new string(chars);
        }
    }
}
