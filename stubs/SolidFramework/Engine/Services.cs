// Stand-in for the commercial PDF SDK, which cannot be had: a job processor running conversion
// jobs on worker threads. The conversions hand the PDF reading to PdfPig and the Word output to
// DocumentFormat.OpenXml (see Output.cs).
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using SolidFramework.Converters;
using SolidFramework.Converters.Plumbing;
using SolidFramework.Forms;
using SolidFramework.Plumbing;
using SolidFramework.Pdf;

namespace SolidFramework.Services
{
    public class JobCompletedEventArgs : EventArgs
    {
        public JobCompletedEventArgs(JobEnvelope envelope)
        {
            JobEnvelope = envelope;
        }

        public JobEnvelope JobEnvelope { get; }
    }

    /// <summary>
    /// Runs submitted jobs on WorkerCount background threads. Running is true while any
    /// submitted job is waiting or working; setting it false holds queued jobs back.
    /// </summary>
    public class JobProcessor : IDisposable
    {
        private readonly object gate = new object();
        private readonly Queue<JobEnvelope> queue = new Queue<JobEnvelope>();
        private readonly List<JobEnvelope> jobs = new List<JobEnvelope>();
        private readonly List<Thread> workers = new List<Thread>();
        private int active;
        private bool paused;
        private bool closed;

        public event EventHandler<JobCompletedEventArgs> JobCompletedEvent;

        /// <summary>Overall progress: Position jobs done of Maximum submitted.</summary>
        public event EventHandler<ProgressEventArgs> Progress;

        public int WorkerCount { get; set; } = Math.Max(1, Math.Min(4, Environment.ProcessorCount));

        /// <summary>Keeps finished envelopes in Jobs (their output files stay until disposed).</summary>
        public bool KeepJobs { get; set; }

        public int SubmittedCount { get; private set; }

        public int CompletedCount { get; private set; }

        public IList<JobEnvelope> Jobs
        {
            get { lock (gate) { return jobs.ToList(); } }
        }

        public bool Running
        {
            get { lock (gate) { return !paused && (queue.Count > 0 || active > 0); } }
            set
            {
                lock (gate)
                {
                    paused = !value;
                    Monitor.PulseAll(gate);
                }
            }
        }

        public void SubmitJob(JobEnvelope envelope)
        {
            if (envelope == null)
            {
                throw new ArgumentNullException(nameof(envelope));
            }
            lock (gate)
            {
                if (closed)
                {
                    throw new ObjectDisposedException(nameof(JobProcessor));
                }
                envelope.Status = JobStatus.Pending;
                queue.Enqueue(envelope);
                SubmittedCount++;
                while (workers.Count < Math.Max(1, WorkerCount))
                {
                    Thread t = new Thread(Work) { IsBackground = true, Name = "JobProcessor worker " + workers.Count };
                    workers.Add(t);
                    t.Start();
                }
                Monitor.PulseAll(gate);
            }
        }

        /// <summary>Marks every waiting job Canceled and asks working jobs to stop.</summary>
        public void Cancel()
        {
            List<JobEnvelope> dropped;
            lock (gate)
            {
                dropped = queue.ToList();
                queue.Clear();
                foreach (JobEnvelope job in jobs)
                {
                    job.CancelRequested = true;
                }
                Monitor.PulseAll(gate);
            }
            foreach (JobEnvelope job in dropped)
            {
                job.CancelRequested = true;
                job.Status = JobStatus.Canceled;
                Complete(job);
            }
        }

        private void Work()
        {
            while (true)
            {
                JobEnvelope job;
                lock (gate)
                {
                    while (!closed && (paused || queue.Count == 0))
                    {
                        Monitor.Wait(gate);
                    }
                    if (closed)
                    {
                        return;
                    }
                    job = queue.Dequeue();
                    jobs.Add(job);
                    active++;
                }
                job.Run();
                Complete(job);
                lock (gate)
                {
                    active--;
                    if (!KeepJobs)
                    {
                        jobs.Remove(job);
                    }
                }
            }
        }

        private void Complete(JobEnvelope job)
        {
            int done, all;
            lock (gate)
            {
                done = ++CompletedCount;
                all = SubmittedCount;
            }
            try
            {
                JobCompletedEvent?.Invoke(this, new JobCompletedEventArgs(job));
                Progress?.Invoke(this, new ProgressEventArgs(done, all, Path.GetFileName(job.SourcePath ?? string.Empty)));
            }
            catch (Exception e) when (!(e is OutOfMemoryException))
            {
                Logging.Instance.WriteLine("JobProcessor: a completion handler failed: " + e);
            }
        }

        /// <summary>Waits until no job is waiting or working (true) or the time runs out.</summary>
        public bool WaitForIdle(int millisecondsTimeout)
        {
            DateTime end = DateTime.UtcNow.AddMilliseconds(millisecondsTimeout);
            while (Running)
            {
                if (millisecondsTimeout >= 0 && DateTime.UtcNow > end)
                {
                    return false;
                }
                Thread.Sleep(20);
            }
            return true;
        }

        /// <summary>Drops waiting jobs and lets the workers end (working jobs are asked to stop).</summary>
        public void Close()
        {
            Cancel();
            List<Thread> threads;
            lock (gate)
            {
                closed = true;
                Monitor.PulseAll(gate);
                threads = workers.ToList();
                workers.Clear();
            }
            foreach (Thread t in threads)
            {
                if (t != Thread.CurrentThread)
                {
                    t.Join(2000);
                }
            }
        }

        public void Dispose()
        {
            Close();
        }
    }

    /// <summary>
    /// One job: a source file, its options and, once run, a Status and the OutputPaths it wrote
    /// (temporary files, deleted by Dispose; copy them first).
    /// </summary>
    public abstract class JobEnvelope : IDisposable
    {
        public string SourcePath { get; set; }

        public string Password { get; set; }

        public JobStatus Status { get; internal set; } = JobStatus.Pending;

        /// <summary>Why a job failed, for logs and messages.</summary>
        public string Message { get; internal set; }

        public object CustomData { get; set; }

        public List<string> OutputPaths { get; } = new List<string>();

        internal volatile bool CancelRequested;

        internal void Run()
        {
            if (CancelRequested)
            {
                Status = JobStatus.Canceled;
                return;
            }
            Status = JobStatus.Running;
            try
            {
                Status = Execute();
            }
            catch (InvalidOperationException e) when (e.Message.Contains("password protected"))
            {
                Status = JobStatus.InvalidPassword;
                Message = e.Message;
            }
            catch (OperationCanceledException)
            {
                Status = JobStatus.Canceled;
            }
            catch (Exception e) when (!(e is OutOfMemoryException))
            {
                Status = JobStatus.ConversionFailed;
                Message = e.Message;
                Logging.Instance.WriteLine(GetType().Name + " failed on " + SourcePath + ": " + e);
            }
            if (Status != JobStatus.Success)
            {
                DeleteOutputs();
            }
        }

        protected abstract JobStatus Execute();

        internal string NewOutput(string extension)
        {
            string path = Utilities.CreateUniqueTempFileName(extension);
            OutputPaths.Add(path);
            return path;
        }

        internal PdfDocument OpenSource()
        {
            PdfDocument document = new PdfDocument(SourcePath);
            document.Open(Password);
            return document;
        }

        private void DeleteOutputs()
        {
            foreach (string path in OutputPaths)
            {
                Utilities.FileDelete(path);
            }
            OutputPaths.Clear();
        }

        public void Dispose()
        {
            DeleteOutputs();
        }
    }

    /// <summary>The options shared by the jobs that read a PDF's text.</summary>
    public abstract class PdfConversionJobEnvelope : JobEnvelope
    {
        public PageRange PageRange { get; set; }

        public SelectedAreas SelectedAreas { get; set; }

        /// <summary>
        /// In this stub, OcrMode, NseMode, OcrEngine, OcrLanguage, AutoRotate, GraphicsAsImages,
        /// KeepBackgroundColorText and KeepInvisibleText are never read. The derived jobs get only
        /// the text that TextReader finds, filtered only by PageRange and SelectedAreas. The SDK
        /// uses these options to recover text from scanned pages.
        /// </summary>
        public TextRecovery OcrMode { get; set; }

        public TextRecovery NseMode { get; set; }

        public TextRecoveryEngine OcrEngine { get; set; }

        public string OcrLanguage { get; set; }

        public bool AutoRotate { get; set; }

        public bool GraphicsAsImages { get; set; }

        public bool KeepBackgroundColorText { get; set; }

        public bool KeepInvisibleText { get; set; }

        internal List<PageText> ReadText()
        {
            using (PdfDocument document = OpenSource())
            {
                return TextReader.Read(document, PageRange, SelectedAreas, () => CancelRequested);
            }
        }
    }

    public class PdfToWordJobEnvelope : PdfConversionJobEnvelope
    {
        public WordDocumentType OutputType { get; set; } = WordDocumentType.DocX;

        /// <summary>
        /// In this stub, ReconstructionMode, DetectLists, DetectTables, HeaderAndFooterMode and
        /// MarkupAnnotConversionType are never read. The output is only the text that ReadText
        /// returns, plus the optional picture. The SDK uses these options to rebuild lists, tables,
        /// headers, footers and annotations in the Word file.
        /// </summary>
        public ReconstructionMode ReconstructionMode { get; set; }

        public bool DetectLists { get; set; }

        public bool DetectTables { get; set; }

        public HeaderAndFooterMode HeaderAndFooterMode { get; set; }

        public MarkupAnnotConversionType MarkupAnnotConversionType { get; set; }

        /// <summary>A picture placed at the start of the output (the trial mark) when set.</summary>
        public string ImageWatermarkPath { get; set; }

        protected override JobStatus Execute()
        {
            List<PageText> pages = ReadText();
            bool rtf = OutputType == WordDocumentType.Rtf;
            string output = NewOutput(rtf ? ".rtf" : ".docx");
            string picture = !string.IsNullOrEmpty(ImageWatermarkPath) && File.Exists(ImageWatermarkPath) ? ImageWatermarkPath : null;
            if (rtf)
            {
                WordWriter.WriteRtf(output, pages, picture);
            }
            else
            {
                WordWriter.WriteDocx(output, pages, picture);
            }
            return JobStatus.Success;
        }
    }

    public class PdfToTextJobEnvelope : PdfConversionJobEnvelope
    {
        public Encoding Encoding { get; set; } = new UTF8Encoding(false);

        public int LineLength { get; set; }

        public LineTerminator LineTerminator { get; set; }

        protected override JobStatus Execute()
        {
            List<PageText> pages = ReadText();
            File.WriteAllText(NewOutput(".txt"), TextWriterHelper.Text(pages, LineTerminator), Encoding ?? Encoding.UTF8);
            return JobStatus.Success;
        }
    }

    public class PdfToHtmlJobEnvelope : PdfConversionJobEnvelope
    {
        public HtmlNavigation HtmlNavigation { get; set; }

        public HtmlImages Images { get; set; }

        protected override JobStatus Execute()
        {
            List<PageText> pages = ReadText();
            File.WriteAllText(NewOutput(".html"), TextWriterHelper.Html(pages, Path.GetFileNameWithoutExtension(SourcePath)), new UTF8Encoding(false));
            return JobStatus.Success;
        }
    }

    /// <summary>Table extraction is not rebuilt: no tables are ever found.</summary>
    public class PdfToDataJobEnvelope : PdfConversionJobEnvelope
    {
        public Encoding Encoding { get; set; }

        public LineTerminator LineTerminator { get; set; }

        public DelimiterOptions Delimiter { get; set; }

        protected override JobStatus Execute()
        {
            using (OpenSource())
            {
                return JobStatus.NoTablesFound;
            }
        }
    }

    /// <summary>A renderer is not rebuilt: each page becomes a blank white PNG of its size.</summary>
    public class PdfToImagesJobEnvelope : PdfConversionJobEnvelope
    {
        /// <summary>
        /// In this stub, ConversionType and OutputType are never read. Every page is saved as a PNG
        /// file with a .png name, even when another ImageDocumentType is chosen.
        /// </summary>
        public ImageConversionType ConversionType { get; set; }

        public ImageDocumentType OutputType { get; set; } = ImageDocumentType.Png;

        public int PageDPI { get; set; } = 96;

        protected override JobStatus Execute()
        {
            using (PdfDocument document = OpenSource())
            {
                PdfPagesCollection pages = document.GetPages();
                IList<int> wanted = PageRange == null ? Enumerable.Range(0, pages.Count).ToList() : PageRange.GetPages(pages.Count);
                double scale = Math.Max(1, PageDPI) / 72.0;
                foreach (int index in wanted)
                {
                    PdfPage page = pages[index];
                    bool turned = page.Rotation % 180 != 0;
                    int w = Math.Max(1, (int)Math.Round((turned ? page.Height : page.Width) * scale));
                    int h = Math.Max(1, (int)Math.Round((turned ? page.Width : page.Height) * scale));
                    using (Bitmap bitmap = new Bitmap(w, h, PixelFormat.Format24bppRgb))
                    {
                        using (Graphics g = Graphics.FromImage(bitmap))
                        {
                            g.Clear(Color.White);
                        }
                        bitmap.SetResolution(PageDPI, PageDPI);
                        bitmap.Save(NewOutput(".png"), ImageFormat.Png);
                    }
                }
                return wanted.Count == 0 ? JobStatus.NoImagesFound : JobStatus.Success;
            }
        }
    }

    /// <summary>OCR is not rebuilt: the PDF passes through unchanged.</summary>
    public class ToFullOcrPdfJobEnvelope : JobEnvelope
    {
        public string OcrLanguage { get; set; }

        public TextRecoveryEngine OcrEngine { get; set; }

        protected override JobStatus Execute()
        {
            using (OpenSource())
            {
            }
            File.Copy(SourcePath, NewOutput(".pdf"), true);
            return JobStatus.Success;
        }
    }

    /// <summary>PDF/A validation is not rebuilt: a file that opens is reported as not PDF/A.</summary>
    public class ValidatePdfAJobEnvelope : JobEnvelope
    {
        public bool VerifyOnly { get; set; }

        public ValidationMode PdfType { get; internal set; } = ValidationMode.Other;

        public PdfAConversionStatus PdfAStatus { get; internal set; } = PdfAConversionStatus.NotPdfA;

        protected override JobStatus Execute()
        {
            using (OpenSource())
            {
            }
            return JobStatus.Success;
        }
    }
}
