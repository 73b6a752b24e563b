// Stand-in for the commercial PDF SDK, which cannot be had: licence, environment, page ranges,
// event arguments, logging and file helpers. PDF work is handed to PdfPig and OpenXml elsewhere.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using SolidFramework.Converters.Plumbing;
using SolidFramework.Plumbing;

namespace SolidFramework
{
    public sealed class LicenseCollection
    {
        public static LicenseCollection Instance { get; } = new LicenseCollection();

        // No licence can be had: every permission check is answered, none is granted.
        public bool Allows(LicensePermissions permission)
        {
            return false;
        }
    }

    /// <summary>A set of pages, written one-based ("1-3,5"), held as zero-based indexes.</summary>
    public class PageRange
    {
        private readonly SortedSet<int> pages = new SortedSet<int>();

        public PageRange()
        {
        }

        public PageRange(IEnumerable<int> zeroBasedPages)
        {
            foreach (int p in zeroBasedPages)
            {
                if (p >= 0)
                {
                    pages.Add(p);
                }
            }
        }

        public int Count => pages.Count;

        public bool IsEmpty => pages.Count == 0;

        public bool Contains(int zeroBasedPage)
        {
            return pages.Contains(zeroBasedPage);
        }

        public int[] ToArray()
        {
            return pages.ToArray();
        }

        /// <summary>Zero-based indexes below pageCount; an empty range means every page.</summary>
        public IList<int> GetPages(int pageCount)
        {
            if (pages.Count == 0)
            {
                return Enumerable.Range(0, pageCount).ToList();
            }
            return pages.Where(p => p < pageCount).ToList();
        }

        public static PageRange Parse(string text)
        {
            PageRange range = new PageRange();
            if (!TryParseInto(text, range))
            {
                throw new FormatException("Invalid page range: " + text);
            }
            return range;
        }

        public static bool TryParse(string text, out PageRange range)
        {
            range = new PageRange();
            if (TryParseInto(text, range))
            {
                return true;
            }
            range = null;
            return false;
        }

        private static bool TryParseInto(string text, PageRange range)
        {
            if (string.IsNullOrWhiteSpace(text))
            {
                return false;
            }
            foreach (string part in text.Split(new[] { ',', ';' }, StringSplitOptions.RemoveEmptyEntries))
            {
                string[] ends = part.Split('-');
                int first, last;
                if (ends.Length == 1 && int.TryParse(ends[0].Trim(), out first))
                {
                    last = first;
                }
                else if (ends.Length == 2 && int.TryParse(ends[0].Trim(), out first) && int.TryParse(ends[1].Trim(), out last))
                {
                }
                else
                {
                    return false;
                }
                if (first < 1 || last < first)
                {
                    return false;
                }
                for (int p = first; p <= last; p++)
                {
                    range.pages.Add(p - 1);
                }
            }
            return true;
        }

        public override string ToString()
        {
            StringBuilder sb = new StringBuilder();
            int[] a = pages.ToArray();
            for (int i = 0; i < a.Length; i++)
            {
                int j = i;
                while (j + 1 < a.Length && a[j + 1] == a[j] + 1)
                {
                    j++;
                }
                if (sb.Length > 0)
                {
                    sb.Append(',');
                }
                sb.Append(a[i] + 1);
                if (j > i)
                {
                    sb.Append('-').Append(a[j] + 1);
                }
                i = j;
            }
            return sb.ToString();
        }
    }

    public class ProgressEventArgs : EventArgs
    {
        public ProgressEventArgs(int position, int maximum, string message = "")
        {
            Position = position;
            Maximum = maximum;
            Message = message ?? string.Empty;
        }

        public int Position { get; }

        public int Maximum { get; }

        public string Message { get; }

        public bool Cancel { get; set; }
    }

    public class WarningEventArgs : EventArgs
    {
        public WarningEventArgs(WarningType warning, string path = "")
        {
            Warning = warning;
            Path = path;
        }

        public WarningType Warning { get; }

        public string Path { get; }
    }

    /// <summary>Serialises work on the (single-threaded) SDK: one holder at a time.</summary>
    public sealed class ThreadLock : IDisposable
    {
        private static readonly object Gate = new object();
        private bool held;

        public ThreadLock()
        {
            Monitor.Enter(Gate);
            held = true;
        }

        public void Dispose()
        {
            if (held && Monitor.IsEntered(Gate))
            {
                held = false;
                Monitor.Exit(Gate);
            }
        }
    }

    public static class SolidEnvironment
    {
        // Office is not installed here: no paths, no version.
        public static string Word => string.Empty;

        public static string Excel => string.Empty;

        public static string PowerPoint => string.Empty;

        public static FileVersionInfo WordVersion => null;

        public static Dictionary<string, string> SupportedFileTypes => new Dictionary<string, string>
        {
            { ".pdf", "PDF Files" },
            { ".tif", "TIFF Images" },
            { ".tiff", "TIFF Images" },
            { ".png", "PNG Images" },
            { ".jpg", "JPEG Images" },
            { ".jpeg", "JPEG Images" },
            { ".bmp", "Bitmap Images" },
            { ".gif", "GIF Images" },
        };

        public static string GetSupportedFileFilters(bool includeAll)
        {
            return GetSupportedFileFilters(includeAll, ".pdf");
        }

        public static string GetSupportedFileFilters(bool includeAll, string defaultExtension)
        {
            const string images = "*.tif;*.tiff;*.png;*.jpg;*.jpeg;*.bmp;*.gif";
            string pdf = "PDF Files (*.pdf)|*.pdf";
            string img = "Image Files (" + images + ")|" + images;
            string all = "All Supported Files (*.pdf;" + images + ")|*.pdf;" + images;
            bool imageFirst = defaultExtension != null && images.Contains("*" + defaultExtension.ToLowerInvariant());
            string result = imageFirst ? img + "|" + pdf : pdf + "|" + img;
            if (includeAll)
            {
                result = all + "|" + result;
            }
            return result + "|All Files (*.*)|*.*";
        }
    }
}

namespace SolidFramework.Plumbing
{
    /// <summary>Writes timestamped lines to a log file while enabled; silent otherwise.</summary>
    public sealed class Logging
    {
        private readonly object gate = new object();

        public static Logging Instance { get; } = new Logging();

        public bool Enabled { get; private set; }

        public string LogPath { get; private set; }

        public void Enable(string logPath)
        {
            lock (gate)
            {
                string dir = Path.GetDirectoryName(Path.GetFullPath(logPath));
                if (!string.IsNullOrEmpty(dir))
                {
                    Directory.CreateDirectory(dir);
                }
                LogPath = logPath;
                Enabled = true;
            }
        }

        public void Disable()
        {
            lock (gate)
            {
                Enabled = false;
            }
        }

        public void WriteLine(string text)
        {
            lock (gate)
            {
                if (!Enabled || string.IsNullOrEmpty(LogPath))
                {
                    return;
                }
                try
                {
                    File.AppendAllText(LogPath, DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss.fff") + " " + text + Environment.NewLine);
                }
                catch (IOException)
                {
                }
                catch (UnauthorizedAccessException)
                {
                }
            }
        }
    }

    public static class Utilities
    {
        public static string ValidationModeToString(ValidationMode mode)
        {
            switch (mode)
            {
                case ValidationMode.PDFAB: return "PDF/A-1b";
                case ValidationMode.PDFA: return "PDF/A-1a";
                case ValidationMode.PDFA1B: return "PDF/A-1b";
                case ValidationMode.PDFA1A: return "PDF/A-1a";
                case ValidationMode.PDFA2B: return "PDF/A-2b";
                case ValidationMode.PDFA2U: return "PDF/A-2u";
                case ValidationMode.PDFA2A: return "PDF/A-2a";
                case ValidationMode.PDFA3B: return "PDF/A-3b";
                case ValidationMode.Other: return "PDF";
                default: return string.Empty;
            }
        }

        /// <summary>Fills {0}-style placeholders and turns literal "\n" tags into line breaks.</summary>
        public static string ProcessResourceTags(this string text, params string[] args)
        {
            if (text == null)
            {
                return string.Empty;
            }
            string result = text.Replace("\\n", Environment.NewLine);
            for (int i = 0; args != null && i < args.Length; i++)
            {
                result = result.Replace("{" + i + "}", args[i] ?? string.Empty);
            }
            return result;
        }

        public static string CreateUniqueTempFileName(string extension)
        {
            if (!string.IsNullOrEmpty(extension) && !extension.StartsWith("."))
            {
                extension = "." + extension;
            }
            return Path.Combine(Path.GetTempPath(), "sf_" + Guid.NewGuid().ToString("N") + extension);
        }

        public static void FileCopy(string source, string destination, bool overwrite)
        {
            if (!string.Equals(Path.GetFullPath(source), Path.GetFullPath(destination), StringComparison.Ordinal))
            {
                File.Copy(source, destination, overwrite);
            }
        }

        public static bool FileDelete(string path)
        {
            try
            {
                if (File.Exists(path))
                {
                    File.Delete(path);
                }
                return true;
            }
            catch (IOException)
            {
                return false;
            }
            catch (UnauthorizedAccessException)
            {
                return false;
            }
        }

        public static string GetWorkerTempFolder(int processId)
        {
            string dir = Path.Combine(Path.GetTempPath(), "SolidFramework", processId.ToString());
            Directory.CreateDirectory(dir);
            return dir;
        }
    }
}
