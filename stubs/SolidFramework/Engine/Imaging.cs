// Stand-in for the commercial PDF SDK, which cannot be had: images and the scanner device (PDF
// work elsewhere goes to PdfPig/OpenXml). No scanner is driven: the device returns a blank page.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Threading;
using System.Windows.Forms;
using SolidFramework.Plumbing;

namespace SolidFramework.Imaging
{
    /// <summary>An image file; auto-rotation is not rebuilt, so WasAutoRotated is 0.</summary>
    public class Image : IDisposable
    {
        private Image(string path, int width, int height)
        {
            Path = path;
            Width = width;
            Height = height;
        }

        public string Path { get; }

        public int Width { get; }

        public int Height { get; }

        public int WasAutoRotated => 0;

        public static Image Create(string path)
        {
            using (System.Drawing.Image image = System.Drawing.Image.FromFile(path))
            {
                return new Image(path, image.Width, image.Height);
            }
        }

        public void Dispose()
        {
        }
    }

    public static class Ocr
    {
        /// <summary>OCR is not rebuilt: only the automatic choice is offered.</summary>
        public static StringsArray Languages
        {
            get
            {
                StringsArray languages = new StringsArray();
                languages.Add("au");
                return languages;
            }
        }
    }

    public class Scanner
    {
        public Scanner(string name)
        {
            Name = name;
        }

        public string Name { get; }

        public override string ToString()
        {
            return Name;
        }
    }

    public class ScanEventArgs : EventArgs
    {
        public ScanEventArgs(ScanAction action, string image, ScanEventResult result)
        {
            Action = action;
            Image = image;
            Result = result;
        }

        public ScanAction Action { get; }

        /// <summary>The path of the scanned page image (ImportImage).</summary>
        public string Image { get; }

        public ScanEventResult Result { get; }
    }

    /// <summary>
    /// The scanner devices: a stand-in with one device whose Start hands back a blank letter page
    /// (a PNG in the temp folder) through ScanNotification on another thread, then ScanEnded.
    /// </summary>
    public class ScannerDevices : IDisposable
    {
        private bool logging;

        public ScannerDevices()
        {
            Scanners.Add(new Scanner("Stand-in Scanner"));
            SelectedScanner = Scanners[0];
        }

        public event EventHandler<ScanEventArgs> ScanNotification;

        public List<Scanner> Scanners { get; } = new List<Scanner>();

        public Scanner SelectedScanner { get; set; }

        public int Resolution { get; set; } = 100;

        public DialogResult ShowOptions(string title)
        {
            return DialogResult.OK;
        }

        public void EnableLogging(bool enable)
        {
            logging = enable;
        }

        public void Start()
        {
            Thread thread = new Thread(Scan) { IsBackground = true, Name = "Scanner" };
            thread.Start();
        }

        private void Scan()
        {
            string path = Utilities.CreateUniqueTempFileName(".png");
            ScanEventResult result = ScanEventResult.Success;
            try
            {
                int dpi = Math.Max(50, Resolution);
                using (Bitmap bitmap = new Bitmap(dpi * 17 / 2, dpi * 11, PixelFormat.Format24bppRgb))
                {
                    using (Graphics g = Graphics.FromImage(bitmap))
                    {
                        g.Clear(Color.White);
                    }
                    bitmap.SetResolution(dpi, dpi);
                    bitmap.Save(path, ImageFormat.Png);
                }
                if (logging)
                {
                    Logging.Instance.WriteLine("Scanner stand-in: page image " + path);
                }
                ScanNotification?.Invoke(this, new ScanEventArgs(ScanAction.ImportImage, path, ScanEventResult.Success));
            }
            catch (Exception e) when (!(e is OutOfMemoryException))
            {
                Logging.Instance.WriteLine("Scanner stand-in failed: " + e);
                result = ScanEventResult.BadImageSave;
            }
            ScanNotification?.Invoke(this, new ScanEventArgs(ScanAction.ScanEnded, null, result));
        }

        public void Close()
        {
        }

        public void Dispose()
        {
        }
    }
}
