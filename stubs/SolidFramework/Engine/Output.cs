// Stand-in for the commercial PDF SDK, which cannot be had: reads a PDF's text with PdfPig (words
// grouped into lines, limited to a page range or selected areas) and writes it as .docx
// (DocumentFormat.OpenXml), .rtf, plain text or HTML.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using DocumentFormat.OpenXml;
using DocumentFormat.OpenXml.Packaging;
using SolidFramework.Converters;
using SolidFramework.Converters.Plumbing;
using SolidFramework.Pdf;
using UglyToad.PdfPig.Core;
using UglyToad.PdfPig.DocumentLayoutAnalysis.WordExtractor;
using A = DocumentFormat.OpenXml.Drawing;
using DW = DocumentFormat.OpenXml.Drawing.Wordprocessing;
using PIC = DocumentFormat.OpenXml.Drawing.Pictures;
using W = DocumentFormat.OpenXml.Wordprocessing;

namespace SolidFramework.Services
{
    internal sealed class PageText
    {
        public double Width;
        public double Height;
        public List<string> Lines = new List<string>();
        public byte[] Image;
    }

    internal static class TextReader
    {
        /// <summary>
        /// The text of the pages asked for: the selected areas' pages (only words whose centre
        /// lies in an area; areas are one-based pages in PDF units, y up from the bottom), else
        /// the page range, else every page.
        /// </summary>
        public static List<PageText> Read(PdfDocument document, PageRange range, SelectedAreas areas, Func<bool> cancelled)
        {
            var pig = document.Reader;
            int count = pig.NumberOfPages;
            IList<int> pages;
            if (areas != null && areas.Count > 0)
            {
                pages = areas.Select(a => a.Page - 1).Where(p => p >= 0 && p < count).Distinct().OrderBy(p => p).ToList();
            }
            else
            {
                pages = range == null ? Enumerable.Range(0, count).ToList() : range.GetPages(count);
            }
            List<PageText> result = new List<PageText>();
            foreach (int index in pages)
            {
                if (cancelled())
                {
                    throw new OperationCanceledException();
                }
                var page = pig.GetPage(index + 1);
                // PdfPig's default extractor leaves the letters of a turned page apart.
                var words = (page.Rotation.Value == 0 ? page.GetWords() : page.GetWords(NearestNeighbourWordExtractor.Instance))
                    .Where(w => !string.IsNullOrWhiteSpace(w.Text)).Select(w => (w.Text, Box: UserSpace(page, w.BoundingBox)));
                if (areas != null && areas.Count > 0)
                {
                    var mine = areas.Where(a => a.Page == index + 1).ToList();
                    words = words.Where(w => mine.Any(a => Inside(a, w.Box.Centroid.X, w.Box.Centroid.Y)));
                }
                bool turned = page.Rotation.Value % 180 != 0;
                PageText text = new PageText { Width = turned ? page.Height : page.Width, Height = turned ? page.Width : page.Height };
                text.Lines = Lines(words.ToList());
                if (text.Lines.Count == 0)
                {
                    text.Image = page.GetImages().Select(i => i.TryGetPng(out byte[] png) ? png : i.RawMemory.ToArray()).FirstOrDefault();
                }
                result.Add(text);
            }
            return result;
        }

        /// <summary>
        /// PdfPig measures a word as the page is shown (turned by its rotation, from its crop
        /// box's corner); areas and reading order are in the page's own user space.
        /// </summary>
        private static PdfRectangle UserSpace(UglyToad.PdfPig.Content.Page page, PdfRectangle box)
        {
            PdfRectangle crop = page.CropBox.Bounds;
            PdfPoint c = box.Centroid;
            switch (page.Rotation.Value)
            {
                case 90: c = new PdfPoint(crop.Right - c.Y, crop.Bottom + c.X); break;
                case 180: c = new PdfPoint(crop.Right - c.X, crop.Top - c.Y); break;
                case 270: c = new PdfPoint(crop.Left + c.Y, crop.Top - c.X); break;
                default: c = new PdfPoint(crop.Left + c.X, crop.Bottom + c.Y); break;
            }
            return new PdfRectangle(c.X - box.Width / 2, c.Y - box.Height / 2, c.X + box.Width / 2, c.Y + box.Height / 2);
        }

        private static bool Inside(SelectedArea a, double x, double y)
        {
            return x >= a.Location.X && x <= a.Location.X + a.Width && y >= a.Location.Y && y <= a.Location.Y + a.Height;
        }

        /// <summary>Words on about the same baseline make a line; lines run top to bottom.</summary>
        private static List<string> Lines(List<(string Text, PdfRectangle Box)> words)
        {
            var lines = new List<List<(string Text, PdfRectangle Box)>>();
            foreach (var word in words.OrderByDescending(w => w.Box.Centroid.Y).ThenBy(w => w.Box.Left))
            {
                var last = lines.LastOrDefault();
                double h = Math.Max(1, word.Box.Height);
                if (last != null && Math.Abs(last[0].Box.Centroid.Y - word.Box.Centroid.Y) <= Math.Max(2, Math.Min(h, last[0].Box.Height) * 0.5))
                {
                    last.Add(word);
                }
                else
                {
                    lines.Add(new List<(string Text, PdfRectangle Box)> { word });
                }
            }
            return lines.Select(l => string.Join(" ", l.OrderBy(w => w.Box.Left).Select(w => w.Text))).ToList();
        }
    }

    internal static class TextWriterHelper
    {
        public static string Text(List<PageText> pages, LineTerminator terminator)
        {
            string eol = terminator == LineTerminator.Unix ? "\n" : terminator == LineTerminator.Mac ? "\r" : "\r\n";
            return string.Join(eol + eol, pages.Select(p => string.Join(eol, p.Lines))) + eol;
        }

        public static string Html(List<PageText> pages, string title)
        {
            StringBuilder sb = new StringBuilder();
            sb.Append("<!DOCTYPE html>\r\n<html>\r\n<head>\r\n<meta charset=\"utf-8\">\r\n<title>").Append(WebUtility.HtmlEncode(title ?? string.Empty)).Append("</title>\r\n</head>\r\n<body>\r\n");
            foreach (PageText page in pages)
            {
                sb.Append("<div class=\"page\">\r\n");
                foreach (string line in page.Lines)
                {
                    sb.Append("<p>").Append(WebUtility.HtmlEncode(line)).Append("</p>\r\n");
                }
                sb.Append("</div>\r\n");
            }
            return sb.Append("</body>\r\n</html>\r\n").ToString();
        }
    }

    internal static class WordWriter
    {
        /// <summary>A paragraph per line, a page break between pages, the picture first.</summary>
        public static void WriteDocx(string path, List<PageText> pages, string picturePath)
        {
            using (WordprocessingDocument doc = WordprocessingDocument.Create(path, WordprocessingDocumentType.Document))
            {
                MainDocumentPart main = doc.AddMainDocumentPart();
                W.Body body = new W.Body();
                main.Document = new W.Document(body);
                if (picturePath != null)
                {
                    body.Append(Picture(main, File.ReadAllBytes(picturePath)));
                }
                for (int i = 0; i < pages.Count; i++)
                {
                    if (i > 0)
                    {
                        body.Append(new W.Paragraph(new W.Run(new W.Break { Type = W.BreakValues.Page })));
                    }
                    if (pages[i].Image != null)
                    {
                        body.Append(Picture(main, pages[i].Image));
                    }
                    foreach (string line in pages[i].Lines)
                    {
                        body.Append(new W.Paragraph(new W.Run(new W.Text(Clean(line)) { Space = SpaceProcessingModeValues.Preserve })));
                    }
                }
                PageText first = pages.FirstOrDefault();
                uint width = (uint)Math.Round((first?.Width ?? 612) * 20), height = (uint)Math.Round((first?.Height ?? 792) * 20);
                body.Append(new W.SectionProperties(
                    new W.PageSize { Width = width, Height = height, Orient = width > height ? W.PageOrientationValues.Landscape : W.PageOrientationValues.Portrait },
                    new W.PageMargin { Top = 1080, Bottom = 1080, Left = 1080U, Right = 1080U, Header = 720U, Footer = 720U, Gutter = 0U }));
                main.Document.Save();
            }
        }

        private static W.Paragraph Picture(MainDocumentPart main, byte[] bytes)
        {
            ImagePart part = main.AddImagePart(bytes[1] == 'P' ? ImagePartType.Png : ImagePartType.Jpeg);
            using (MemoryStream ms = new MemoryStream(bytes))
            {
                part.FeedData(ms);
            }
            Size(bytes, out int pw, out int ph);
            long cx = pw * 9525L, cy = ph * 9525L;
            const long maxWidth = 5486400L; // six inches
            if (cx > maxWidth)
            {
                cy = cy * maxWidth / cx;
                cx = maxWidth;
            }
            string id = main.GetIdOfPart(part);
            var inline = new DW.Inline(
                new DW.Extent { Cx = cx, Cy = cy },
                new DW.EffectExtent { LeftEdge = 0L, TopEdge = 0L, RightEdge = 0L, BottomEdge = 0L },
                new DW.DocProperties { Id = (uint)main.ImageParts.Count(), Name = "Watermark" },
                new DW.NonVisualGraphicFrameDrawingProperties(new A.GraphicFrameLocks { NoChangeAspect = true }),
                new A.Graphic(new A.GraphicData(
                    new PIC.Picture(
                        new PIC.NonVisualPictureProperties(new PIC.NonVisualDrawingProperties { Id = 0U, Name = "watermark.png" }, new PIC.NonVisualPictureDrawingProperties()),
                        new PIC.BlipFill(new A.Blip { Embed = id }, new A.Stretch(new A.FillRectangle())),
                        new PIC.ShapeProperties(
                            new A.Transform2D(new A.Offset { X = 0L, Y = 0L }, new A.Extents { Cx = cx, Cy = cy }),
                            new A.PresetGeometry(new A.AdjustValueList()) { Preset = A.ShapeTypeValues.Rectangle })))
                { Uri = "http://schemas.openxmlformats.org/drawingml/2006/picture" }))
            { DistanceFromTop = 0U, DistanceFromBottom = 0U, DistanceFromLeft = 0U, DistanceFromRight = 0U };
            return new W.Paragraph(new W.Run(new W.Drawing(inline)));
        }

        /// <summary>Plain RTF: a \par per line, \page between pages, the picture as a pngblip.</summary>
        public static void WriteRtf(string path, List<PageText> pages, string picturePath)
        {
            StringBuilder sb = new StringBuilder();
            PageText first = pages.FirstOrDefault();
            sb.Append(@"{\rtf1\ansi\ansicpg1252\deff0{\fonttbl{\f0\fswiss Calibri;}}").Append("\r\n");
            sb.AppendFormat(@"\paperw{0}\paperh{1}\margl1080\margr1080\margt1080\margb1080\f0\fs22", (int)Math.Round((first?.Width ?? 612) * 20), (int)Math.Round((first?.Height ?? 792) * 20)).Append("\r\n");
            if (picturePath != null)
            {
                byte[] bytes = File.ReadAllBytes(picturePath);
                Size(bytes, out int pw, out int ph);
                int gw = pw * 15, gh = ph * 15;
                if (gw > 8640)
                {
                    gh = gh * 8640 / gw;
                    gw = 8640;
                }
                sb.AppendFormat(@"{{\pict\pngblip\picw{0}\pich{1}\picwgoal{2}\pichgoal{3}", pw, ph, gw, gh).Append("\r\n");
                for (int i = 0; i < bytes.Length; i++)
                {
                    sb.Append(bytes[i].ToString("x2"));
                    if (i % 64 == 63)
                    {
                        sb.Append("\r\n");
                    }
                }
                sb.Append("}\\par\r\n");
            }
            for (int i = 0; i < pages.Count; i++)
            {
                if (i > 0)
                {
                    sb.Append("\\page\r\n");
                }
                foreach (string line in pages[i].Lines)
                {
                    sb.Append(RtfEscape(line)).Append("\\par\r\n");
                }
            }
            sb.Append("}\r\n");
            File.WriteAllText(path, sb.ToString(), Encoding.ASCII);
        }

        private static string RtfEscape(string text)
        {
            StringBuilder sb = new StringBuilder();
            foreach (char c in Clean(text))
            {
                if (c == '\\' || c == '{' || c == '}')
                {
                    sb.Append('\\').Append(c);
                }
                else if (c == '\t')
                {
                    sb.Append("\\tab ");
                }
                else if (c > 126)
                {
                    sb.Append("\\u").Append((int)(short)c).Append('?');
                }
                else
                {
                    sb.Append(c);
                }
            }
            return sb.ToString();
        }

        /// <summary>Drops characters XML cannot hold.</summary>
        private static string Clean(string text)
        {
            return new string(text.Where(c => c == '\t' || (c >= 0x20 && c < 0xFFFE)).ToArray());
        }

        /// <summary>Pixel size from a PNG header, else through System.Drawing.</summary>
        private static void Size(byte[] bytes, out int width, out int height)
        {
            if (bytes.Length > 24 && bytes[1] == 'P' && bytes[2] == 'N' && bytes[3] == 'G')
            {
                width = (bytes[16] << 24) | (bytes[17] << 16) | (bytes[18] << 8) | bytes[19];
                height = (bytes[20] << 24) | (bytes[21] << 16) | (bytes[22] << 8) | bytes[23];
                return;
            }
            using (MemoryStream ms = new MemoryStream(bytes))
            using (System.Drawing.Image image = System.Drawing.Image.FromStream(ms))
            {
                width = image.Width;
                height = image.Height;
            }
        }
    }
}
