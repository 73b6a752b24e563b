/*
 * Holds one process-wide Application object that is built on the first use of Instance. It derives
 * the product name, the version and a per-user folder from the entry assembly, then turns the log
 * on or off from the stored app data. Every other file location here is anchored to that user
 * folder: StorageBase.Load puts each settings file in it, and the log and the licence file live in
 * it too. StorageBase turns the public properties of its subclasses into Name=value lines and back
 * again by reflection; AppDataStorage is one such subclass, loaded once and cached. Security,
 * WaitCursor, MRUManager and the Capabilities switches are small helpers used by the dialogs and
 * forms.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;

using BelsaTra.App.Options;
using SolidFramework.Plumbing;

namespace BelsaTra.App
{
    /// <summary>
    /// The running product: its name, version, user folder, stored data, logging and licence.
    /// </summary>
    public class Application
    {
        /// <summary>
        /// Set once by Instance and never replaced, so every caller shares one user folder and one
        /// AppData.
        /// </summary>
        private static Application instance;

        public static Application Instance
        {
            get
            {
                if (instance == null)
                {
                    // The field is assigned before UpdateLogging runs for a reason. UpdateLogging
                    // reads AppData, and the first load of AppData asks Application.Instance for
                    // UserPath; that inner call must find this object rather than start building a
                    // second one.
                    instance = new Application();
                    instance.UpdateLogging();
                }
                return instance;
            }
        }

        private Application()
        {
            // GetEntryAssembly can return null when the process was not started from a managed
            // executable; this class's own assembly then supplies the name and the version.
            Assembly assembly = Assembly.GetEntryAssembly() ?? typeof(Application).Assembly;
            AssemblyProductAttribute product = (AssemblyProductAttribute)Attribute.GetCustomAttribute(assembly, typeof(AssemblyProductAttribute));
            // An empty or missing AssemblyProduct value falls back to the assembly's simple name,
            // and the result also becomes the folder name under application data.
            ProductName = product != null && product.Product.Length > 0 ? product.Product : assembly.GetName().Name;
            // Version.ToString gives all four components joined by dots.
            CompleteVersion = assembly.GetName().Version.ToString();
            UserPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), ProductName);
            // CreateDirectory does nothing when the folder already exists, so each later file here
            // can be written without checking for the folder first.
            Directory.CreateDirectory(UserPath);
        }

        public string ProductName { get; private set; }

        public string CompleteVersion { get; private set; }

        /// <summary>This product's folder under the user's application data (created when missing).</summary>
        public string UserPath { get; private set; }

        public AppDataStorage AppData
        {
            // Delegates to the cached AppDataStorage; the first read loads appdata.txt from
            // UserPath.
            get { return AppDataStorage.Current; }
        }

        public string LogPath
        {
            // Named after the product, so a product named X logs to X.log inside UserPath.
            get { return Path.Combine(UserPath, ProductName + ".log"); }
        }

        public string LicensePath
        {
            get { return Path.Combine(UserPath, "license.dat"); }
        }

        public void SetupApplicationLanguage()
        {
            // Reading the code loads options.txt through OptionsStorage.Current. Only the calling
            // thread's UI culture changes, so the language affects only forms built afterwards on
            // that thread.
            string code = OptionsStorage.Current.LanguageCode;
            // An empty code, which is the default, keeps the system's UI culture.
            if (!string.IsNullOrEmpty(code))
            {
                try
                {
                    // A code the platform does not know throws CultureNotFoundException. It is
                    // swallowed, so a bad stored value leaves the culture unchanged instead of
                    // stopping start-up.
                    Thread.CurrentThread.CurrentUICulture = CultureInfo.GetCultureInfo(code);
                }
                catch (CultureNotFoundException)
                {
                }
            }
        }

        /// <summary>Turns the log file in the user folder on or off, as AppData.EnableLogging says.</summary>
        public void UpdateLogging()
        {
            // EnableLogging defaults to false, so a missing appdata.txt means no log.
            if (AppData.EnableLogging)
            {
                Logging.Instance.Enable(LogPath);
                // The first line written after enabling names the product and its version.
                Logging.Instance.WriteLine(ProductName + " " + CompleteVersion + ": logging on");
            }
            else
            {
                Logging.Instance.Disable();
            }
        }

        /// <summary>
        /// The licence check: true only for a licence file in the user folder that Security
        /// accepts. No licence exists for this build, so it answers false.
        /// </summary>
        public bool VerifyUser()
        {
            try
            {
                // File.Exists covers the usual missing-file case. A file deleted or locked between
                // the check and the read raises IOException, and a folder without read rights
                // raises UnauthorizedAccessException; both are answered as unlicensed.
                return File.Exists(LicensePath) && Security.IsValidLicense(File.ReadAllText(LicensePath));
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
    }

    public static class Security
    {
        /// <summary>
        /// The stored passwords are kept as given (no protected form is written by this build),
        /// so the stored string is the usable one.
        /// </summary>
        public static string GetUnsecuredString(string value)
        {
            return value;
        }

        /// <summary>
        /// Licence keys are checked against the vendor's licensing data, which this build does not
        /// hold: no key or licence text is accepted.
        /// </summary>
        public static bool IsValidLicense(string licenseText)
        {
            return false;
        }
    }

    /// <summary>Shows the wait cursor until disposed.</summary>
    public sealed class WaitCursor : IDisposable
    {
        /// <summary>
        /// Field initializers run before the constructor body, so this captures the cursor in
        /// effect before the wait cursor is set, and Dispose restores it. Wrap it in a using block
        /// so the cursor comes back even when an exception is thrown.
        /// </summary>
        private readonly Cursor previous = Cursor.Current;

        public WaitCursor()
        {
            Cursor.Current = Cursors.WaitCursor;
        }

        public void Dispose()
        {
            Cursor.Current = previous;
        }
    }

    /// <summary>Keeps the recent-files list: newest first, paths compared without case.</summary>
    public class MRUManager
    {
        /// <summary>
        /// Opened trims the list to this many entries, keeping the newest.
        /// </summary>
        private const int Limit = 20;

        private static bool Same(string a, string b)
        {
            // OrdinalIgnoreCase, so C:\A.pdf and c:\a.pdf count as the same entry.
            return string.Equals(a, b, StringComparison.OrdinalIgnoreCase);
        }

        public IList<string> GetList(int max, List<string> list, string currentPath)
        {
            // Skips the document open now, then takes up to max entries. With max 5 and the
            // current path second in the list, entries 1 and 3 to 6 come back. The stored list is
            // not changed.
            return list.Where(p => !Same(p, currentPath)).Take(max).ToList();
        }

        public bool Removed(string path, List<string> list)
        {
            // Removes every case-insensitive match and reports whether there was any.
            return list.RemoveAll(p => Same(p, path)) > 0;
        }

        public bool Opened(string path, List<string> list)
        {
            // The path is already the newest entry (an exact, case-sensitive match), so nothing
            // changes and false reports no change.
            if (list.Count > 0 && list[0] == path)
            {
                return false;
            }
            // Other copies, in any letter case, are dropped before the path goes to the front, so
            // each path appears only once.
            list.RemoveAll(p => Same(p, path));
            list.Insert(0, path);
            if (list.Count > Limit)
            {
                // For example, 20 entries plus a new path make 21, and RemoveRange(20, 1) drops
                // the oldest.
                list.RemoveRange(Limit, list.Count - Limit);
            }
            return true;
        }
    }

    public enum SolidApplication
    {
        /// <summary>
        /// PDFtoWord and SolidPDFToWord are aliases of SolidPdfToWord (value 0), and
        /// SolidPDFConverter continues from there as 1. For value 0, Enum.ToString may return any
        /// of the three names.
        /// </summary>
        SolidPdfToWord,
        SolidPDFToWord = SolidPdfToWord,
        PDFtoWord = SolidPdfToWord,
        SolidPDFConverter,
        SolidPDFCreator,
        Scanner,
        PDFtoExcel
    }

    /// <summary>The feature switches of a build.</summary>
    public abstract class Capabilities
    {
        /// <summary>
        /// Each switch tells whether the build offers that feature; subclasses supply the values.
        /// </summary>
        public abstract bool PDFtoWord { get; }
        public abstract bool PDFtoPowerPoint { get; }
        public abstract bool PDFtoExcel { get; }
        public abstract bool PDFtoHTML { get; }
        public abstract bool PDFtoText { get; }
        public abstract bool ExtractData { get; }
        public abstract bool ExtractImages { get; }
        public abstract bool MultiFileList { get; }
        public abstract bool BatchApplication { get; }
        public abstract bool PDFtoPDFA { get; }
        public abstract bool ValidatePDFA { get; }
        public abstract bool InsertPDF { get; }
        public abstract bool InsertTiff { get; }
        public abstract bool ScantoPDF { get; }
        public abstract bool PDFtoSearchablePDF { get; }
        public abstract bool ScantoWordAddin { get; }
        public abstract bool PdfViewerEditable { get; }
        public abstract bool WordtoPDF { get; }
        public abstract bool PowerPointtoPDF { get; }
        public abstract bool SolidPDFCreator { get; }
        public abstract bool Combine { get; }
        /// <summary>
        /// The application this build presents itself as; Support prints it next to the version.
        /// </summary>
        public abstract SolidApplication SolidApplication { get; }
    }

    /// <summary>
    /// Settings kept as "Name=value" lines in a file in the user folder; a list setting takes one
    /// line per entry. Setting IsModified writes the file. A missing or damaged file, or a damaged
    /// line, leaves the defaults.
    /// </summary>
    public abstract class StorageBase
    {
        /// <summary>
        /// Full path of the backing file. Load sets it before anything is read, so Save works even
        /// when the file did not exist.
        /// </summary>
        private string path;
        private bool modified;

        /// <summary>
        /// Setting true saves at once. Save clears the flag only after a successful write, so the
        /// flag stays true after a failed write.
        /// </summary>
        public bool IsModified
        {
            get { return modified; }
            set
            {
                modified = value;
                if (value)
                {
                    Save();
                }
            }
        }

        private IEnumerable<PropertyInfo> Settings()
        {
            // DeclaredOnly limits this to properties declared on the concrete subclass, so
            // IsModified and anything else on StorageBase is never written. Get-only List<string>
            // properties still count, because Load fills them in place.
            return GetType().GetProperties(BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly)
                .Where(p => p.CanWrite || p.PropertyType == typeof(List<string>));
        }

        protected static T Load<T>(string fileName) where T : StorageBase, new()
        {
            T storage = new T();
            // The path is fixed before the read, so a later Save writes to the same file.
            storage.path = Path.Combine(Application.Instance.UserPath, fileName);
            try
            {
                if (File.Exists(storage.path))
                {
                    foreach (string line in File.ReadAllLines(storage.path))
                    {
                        // Splits at the first '=', so a value may itself contain '='. A line that
                        // starts with '=' or has none (i <= 0) matches no setting.
                        int i = line.IndexOf('=');
                        // Property names are matched exactly, including case. A renamed property
                        // therefore no longer picks up its stored lines and keeps its default.
                        PropertyInfo p = i > 0 ? storage.Settings().FirstOrDefault(s => s.Name == line.Substring(0, i)) : null;
                        if (p == null)
                        {
                            continue;
                        }
                        string text = line.Substring(i + 1);
                        try
                        {
                            // Each list line appends, so entries come back in file order. Scalar
                            // lines overwrite, so a repeated name keeps its last value.
                            if (p.PropertyType == typeof(List<string>))
                            {
                                ((List<string>)p.GetValue(storage)).Add(text);
                            }
                            else
                            {
                                // The type's TypeConverter parses invariant text: ImageDPI=300
                                // becomes the int 300, and an enum name becomes that member. A
                                // value that fails to convert throws, is caught below, and leaves
                                // the default in place.
                                p.SetValue(storage, TypeDescriptor.GetConverter(p.PropertyType).ConvertFromInvariantString(text));
                            }
                        }
                        catch (Exception)
                        {
                        }
                    }
                }
            }
            catch (IOException)
            {
            }
            catch (UnauthorizedAccessException)
            {
            }
            // Returned even when reading failed, carrying the defaults from the subclass's
            // initializers.
            return storage;
        }

        public void Save()
        {
            List<string> lines = new List<string>();
            foreach (PropertyInfo p in Settings())
            {
                object value = p.GetValue(this);
                if (value is List<string>)
                {
                    // A list writes one Name=entry line per item; an empty list writes nothing and
                    // reloads as empty.
                    lines.AddRange(((List<string>)value).Select(v => p.Name + "=" + v));
                }
                else if (value != null)
                {
                    // Null values are left out and reload as the default. Newlines become spaces,
                    // so one value never spans lines that Load would read as separate settings.
                    lines.Add(p.Name + "=" + TypeDescriptor.GetConverter(p.PropertyType).ConvertToInvariantString(value).Replace('\n', ' '));
                }
            }
            // Serializes writes through this object; the lines are built before the lock is taken.
            lock (this)
            {
                try
                {
                    // Rewrites the whole file. An I/O or access error is ignored and modified
                    // keeps its value.
                    File.WriteAllLines(path, lines);
                    modified = false;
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

    /// <summary>The program's own data (not options): icon size and logging.</summary>
    public class AppDataStorage : StorageBase
    {
        private static AppDataStorage current;

        public enum Iconsize
        {
            Large,
            Medium,
            Small
        }

        public static AppDataStorage Current
        {
            // Loaded from appdata.txt on first use and cached for the process.
            get { return current ?? (current = Load<AppDataStorage>("appdata.txt")); }
        }

        /// <summary>
        /// Medium unless the file says otherwise.
        /// </summary>
        public Iconsize IconSize { get; set; } = Iconsize.Medium;

        public bool EnableLogging { get; set; }
    }
}
