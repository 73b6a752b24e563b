using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;

using UglyToad.PdfPig.Fonts.Standard14Fonts;
using UglyToad.PdfPig.Writer;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace BelsaTra.Tests
{
    /// <summary>
    /// Shared test helpers: a private user folder, PDFs made with PdfPig, the main window built
    /// as Program.Main builds it, reflection on its private members, and answers to dialogs.
    /// </summary>
    public static class TestSupport
    {
        public static readonly string Folder = Path.Combine(Path.GetTempPath(), "belsatra-tests-" + Guid.NewGuid().ToString("N"));

        static TestSupport()
        {
            Directory.CreateDirectory(Folder);
            Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", Path.Combine(Folder, "config"));
        }

        /// <summary>Writes a PDF with one page per text and returns its path.</summary>
        public static string MakePdf(string name, params string[] pageTexts)
        {
            PdfDocumentBuilder builder = new PdfDocumentBuilder();
            PdfDocumentBuilder.AddedFont font = builder.AddStandard14Font(Standard14Font.Helvetica);
            foreach (string text in pageTexts)
            {
                PdfPageBuilder page = builder.AddPage(595, 842);
                page.AddText(text, 12, new UglyToad.PdfPig.Core.PdfPoint(72, 720), font);
            }
            string path = Path.Combine(Folder, name);
            File.WriteAllBytes(path, builder.Build());
            return path;
        }

        /// <summary>Runs ghostscript, which makes the protected, turned and 1-bit files.</summary>
        public static void Gs(string arguments)
        {
            Process.Start(new ProcessStartInfo("gs", "-q " + arguments) { UseShellExecute = false }).WaitForExit();
        }

        /// <summary>
        /// A PDF with user password "user" and owner password "owner"; the default permissions
        /// forbid extraction.
        /// </summary>
        public static string Protected(string name, int permissions = -3904)
        {
            string plain = MakePdf("plain-" + name, "secret words");
            string path = Path.Combine(Folder, name);
            Gs("-sDEVICE=pdfwrite -sOwnerPassword=owner -sUserPassword=user -dEncryptionR=3 -dKeyLength=128 -dPermissions=" + permissions + " -o \"" + path + "\" \"" + plain + "\"");
            return path;
        }

        /// <summary>Types text into the named box of the next modal dialog holding it, then answers OK.</summary>
        public static void Fill(string box, string text, Action act)
        {
            Timer timer = new Timer { Interval = 200 };
            List<Form> before = Application.OpenForms.Cast<Form>().ToList();
            timer.Tick += delegate
            {
                Form form = Application.OpenForms.Cast<Form>().FirstOrDefault(f => !before.Contains(f) && f.Modal && f.Visible && f.Controls.Find(box, true).Length > 0);
                if (form != null)
                {
                    timer.Stop();
                    form.Controls.Find(box, true)[0].Text = text;
                    form.DialogResult = DialogResult.OK;
                }
            };
            timer.Start();
            try
            {
                act();
            }
            finally
            {
                timer.Dispose();
            }
        }

        /// <summary>The main window as Program.Main builds it for files on the command line.</summary>
        public static BelsaTra.Program.MainForm StartMainForm(params string[] files)
        {
            BelsaTra.App.Application.Instance.SetupApplicationLanguage();
            BelsaTra.Program.MainForm form = new BelsaTra.Program.MainForm(new List<string>(files));
            form.Show();
            Application.DoEvents();
            return form;
        }

        public static T Get<T>(object target, string name)
        {
            FieldInfo field = target.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public);
            if (field != null)
                return (T)field.GetValue(target);
            return (T)target.GetType().GetProperty(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).GetValue(target);
        }

        public static object Call(object target, string name, params object[] args)
        {
            foreach (MethodInfo method in target.GetType().GetMethods(BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public))
            {
                if (method.Name == name && method.GetParameters().Length == args.Length)
                    return method.Invoke(target, args);
            }
            throw new MissingMethodException(name);
        }

        /// <summary>
        /// Answers the next modal dialog that opens with the given result, from a timer on the
        /// UI thread; act runs the code that opens it.
        /// </summary>
        public static void Answer(DialogResult result, Action act)
        {
            Timer timer = new Timer { Interval = 200 };
            List<Form> before = new List<Form>();
            foreach (Form form in Application.OpenForms)
                before.Add(form);
            timer.Tick += delegate
            {
                foreach (Form form in Application.OpenForms)
                {
                    if (!before.Contains(form) && form.Modal && form.Visible)
                    {
                        timer.Stop();
                        form.DialogResult = result;
                        return;
                    }
                }
            };
            timer.Start();
            try
            {
                act();
            }
            finally
            {
                timer.Stop();
                timer.Dispose();
            }
        }
    }
}
