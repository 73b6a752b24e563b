// Stand-in for the commercial PDF SDK, which cannot be had: a PDF document over PdfPig (reading,
// passwords, page copies through PdfDocumentBuilder) with a small in-memory object model.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using SolidFramework.Plumbing;
using UglyToad.PdfPig.Tokens;
using Pig = UglyToad.PdfPig;

namespace SolidFramework.Pdf
{
    public class PdfItem
    {
        public PdfItem()
        {
        }

        public PdfItem(PdfDocument document)
        {
            Document = document;
        }

        public PdfDocument Document { get; }
    }

    public class PdfNull : PdfItem
    {
        public PdfNull(PdfDocument document) : base(document)
        {
        }
    }

    public class PdfName : PdfItem
    {
        public PdfName(PdfDocument document) : base(document)
        {
        }

        public string Value { get; set; }
    }

    public class PdfNumber : PdfItem
    {
        public PdfNumber(PdfDocument document) : base(document)
        {
        }

        public double Value { get; set; }
    }

    public class PdfBoolean : PdfItem
    {
        public PdfBoolean(PdfDocument document) : base(document)
        {
        }

        public bool Value { get; set; }
    }

    public class PdfReference : PdfItem
    {
        public PdfReference(PdfDocument document) : base(document)
        {
        }

        public long ObjectId { get; set; }

        public int GenerationId { get; set; }
    }

    public class PdfDate : PdfItem
    {
        public PdfDate(DateTime value)
        {
            Value = value;
        }

        public DateTime Value { get; set; }
    }

    public class PdfArray : PdfItem, IEnumerable<PdfItem>
    {
        private readonly List<PdfItem> items = new List<PdfItem>();

        public PdfArray(PdfDocument document) : base(document)
        {
        }

        public int Count => items.Count;

        public PdfItem this[int index] => items[index];

        public void Add(PdfItem item)
        {
            items.Add(item);
        }

        public IEnumerator<PdfItem> GetEnumerator()
        {
            return items.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return items.GetEnumerator();
        }
    }

    public class PdfDictionary : PdfItem
    {
        private readonly Dictionary<string, PdfItem> items = new Dictionary<string, PdfItem>();

        public PdfDictionary(PdfDocument document) : base(document)
        {
        }

        public PdfItem this[string key]
        {
            get { return items.TryGetValue(key, out PdfItem item) ? item : null; }
            set { items[key] = value; }
        }

        public IEnumerable<string> Keys => items.Keys;

        public bool ContainsKey(string key)
        {
            return items.ContainsKey(key);
        }

        public bool Remove(string key)
        {
            return items.Remove(key);
        }

        /// <summary>Drops the XMP metadata (where a PDF/A claim lives); a rewrite leaves it out.</summary>
        public void ClearMetadata()
        {
            items.Remove("Metadata");
            if (Document != null)
            {
                Document.MetadataCleared = true;
            }
        }
    }

    /// <summary>The document catalog: view settings are kept in memory only.</summary>
    public class Catalog : PdfDictionary
    {
        public Catalog(PdfDocument document) : base(document)
        {
        }

        public PdfItem OpenAction { get; set; }

        public PageLayout PageLayout { get; set; }

        public PageMode PageMode { get; set; }

        public PdfDictionary ViewerPreferences { get; set; }
    }

    public class PdfInfo
    {
        public string Title { get; set; }

        public string Author { get; set; }

        public string Subject { get; set; }

        public string Keywords { get; set; }

        public string Creator { get; set; }

        public string Producer { get; set; }

        public PdfDate CreationDate { get; set; }

        public PdfDate ModificationDate { get; set; }
    }

    public class PdfPage
    {
        internal PdfPage(PdfDocument document, int number, Pig.Content.Page page)
        {
            Number = number;
            Width = page.Width;
            Height = page.Height;
            Rotation = page.Rotation.Value;
            // A page with pictures and no text is taken for a scan.
            IsScanned = page.Letters.Count == 0 && page.NumberOfImages > 0;
            // In this stub the object number is simply the one-based page number with generation
            // 0. In the SDK this reference points at the page object's actual number in the file,
            // so the two agree only by chance.
            OriginalReference = new PdfReference(document) { ObjectId = number, GenerationId = 0 };
        }

        /// <summary>One-based page number.</summary>
        public int Number { get; }

        public double Width { get; }

        public double Height { get; }

        public int Rotation { get; }

        public bool IsScanned { get; }

        public PdfReference OriginalReference { get; }
    }

    public class PdfPagesCollection : IEnumerable<PdfPage>
    {
        private readonly List<PdfPage> pages;

        internal PdfPagesCollection(List<PdfPage> pages)
        {
            this.pages = pages;
        }

        public int Count => pages.Count;

        public PdfPage this[int index] => pages[index];

        public IEnumerator<PdfPage> GetEnumerator()
        {
            return pages.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return pages.GetEnumerator();
        }
    }

    public class PdfPasswordSecurityHandler
    {
        public string OpenPassword { get; set; }

        public string OwnerPassword { get; set; }

        public AccessPermissions Permissions { get; set; }

        public EncryptionAlgorithm EncryptionAlgorithm { get; set; }
    }

    /// <summary>
    /// A PDF file read into memory through PdfPig, so the file itself stays free to be
    /// overwritten. Transformations replace the bytes held; Save writes them back.
    /// </summary>
    public class PdfDocument : IDisposable
    {
        private byte[] content;
        private Pig.PdfDocument pig;
        private string password = string.Empty;
        private Catalog catalog;

        public PdfDocument(string path)
        {
            Path = path;
        }

        public string Path { get; private set; }

        public bool IsOpen => pig != null;

        public AuthenticationModeType AuthenticationMode { get; private set; }

        public AccessPermissions Permissions { get; private set; } = AccessPermissions.EnableProtectedOptionsAll;

        public EncryptionAlgorithm EncryptionAlgorithm { get; private set; }

        public bool Dirty { get; set; }

        public PdfInfo Info { get; private set; } = new PdfInfo();

        public PdfDictionary Catalog => catalog;

        public PdfDictionary CatalogDictionary => catalog;

        internal bool MetadataCleared { get; set; }

        internal string Password => password;

        internal Pig.PdfDocument Reader => pig;

        internal byte[] Content => content;

        public void Open()
        {
            Open(null);
        }

        /// <summary>
        /// Opens the file; a protected file without the right password throws an
        /// InvalidOperationException whose message says the file is password protected.
        /// </summary>
        public void Open(string password)
        {
            CloseReader();
            content = File.ReadAllBytes(Path);
            this.password = password ?? string.Empty;
            pig = OpenBytes(content, this.password);
            ReadState();
        }

        internal const string PasswordMessage = "The file is password protected.";

        internal static Pig.PdfDocument OpenBytes(byte[] bytes, string password)
        {
            try
            {
                return Pig.PdfDocument.Open(bytes, new Pig.ParsingOptions { Password = password ?? string.Empty, UseLenientParsing = true, SkipMissingFonts = true });
            }
            catch (Pig.Exceptions.PdfDocumentEncryptedException e)
            {
                throw new InvalidOperationException(PasswordMessage, e);
            }
            catch (InvalidOperationException e)
            {
                throw new InvalidOperationException("The file is damaged or is not a PDF: " + e.Message, e);
            }
            catch (Exception e) when (!(e is OutOfMemoryException))
            {
                throw new InvalidDataException("The file is damaged or is not a PDF: " + e.Message, e);
            }
        }

        private void ReadState()
        {
            catalog = new Catalog(this);
            foreach (string key in pig.Structure.Catalog.CatalogDictionary.Data.Keys)
            {
                // In this stub every catalog key is given a PdfNull placeholder, so a key can be
                // looked up but its value carries none of the file's content, unlike the SDK,
                // whose catalog dictionary holds the real objects read from the file.
                catalog[key] = new PdfNull(this);
            }
            var info = pig.Information;
            Info = new PdfInfo
            {
                Title = info.Title, Author = info.Author, Subject = info.Subject, Keywords = info.Keywords,
                Creator = info.Creator, Producer = info.Producer,
                CreationDate = info.GetCreatedDateTimeOffset() is DateTimeOffset c ? new PdfDate(c.LocalDateTime) : null,
                ModificationDate = info.GetModifiedDateTimeOffset() is DateTimeOffset m ? new PdfDate(m.LocalDateTime) : null,
            };
            AuthenticationMode = StandardSecurity.Authenticate(pig, password, out StandardSecurity security);
            Permissions = AccessPermissions.EnableProtectedOptionsAll;
            EncryptionAlgorithm = security == null ? EncryptionAlgorithm.None : security.Algorithm;
            if (security != null && AuthenticationMode == AuthenticationModeType.User)
            {
                Permissions = (AccessPermissions)security.P & AccessPermissions.EnableProtectedOptionsAll;
            }
        }

        public PdfPagesCollection GetPages()
        {
            RequireOpen();
            List<PdfPage> pages = new List<PdfPage>();
            for (int n = 1; n <= pig.NumberOfPages; n++)
            {
                pages.Add(new PdfPage(this, n, pig.GetPage(n)));
            }
            return new PdfPagesCollection(pages);
        }

        /// <summary>Replaces the document's bytes with a rewritten PDF (used by transformers).</summary>
        internal void ReplaceContent(byte[] bytes)
        {
            Pig.PdfDocument reopened = OpenBytes(bytes, string.Empty);
            CloseReader();
            content = bytes;
            pig = reopened;
            Dirty = true;
        }

        public void Save()
        {
            SaveAs(Path, OverwriteMode.Overwrite);
        }

        public void SaveAs(string path, OverwriteMode mode)
        {
            RequireOpen();
            if (File.Exists(path) && mode == OverwriteMode.NoOverwrite)
            {
                throw new IOException("The file already exists: " + path);
            }
            File.WriteAllBytes(path, Rewrite());
            Path = path;
            Dirty = false;
        }

        public void SaveOptimizedAs(string path, OverwriteMode mode)
        {
            // In this stub this writes exactly what SaveAs writes, with no optimization pass,
            // unlike the SDK's optimized save.
            SaveAs(path, mode);
        }

        /// <summary>
        /// PdfPig cannot encrypt: the file is saved unprotected and the fact is logged.
        /// </summary>
        public NativeError SaveProtected(PdfPasswordSecurityHandler handler)
        {
            Logging.Instance.WriteLine("SaveProtected: encryption is not available in this build; " + Path + " is saved without a password.");
            Save();
            return NativeError.Success;
        }

        /// <summary>
        /// The bytes to write: rebuilt through PdfDocumentBuilder (new document information, no
        /// metadata) when this document is unencrypted and changed, else the bytes held.
        /// </summary>
        private byte[] Rewrite()
        {
            if (!Dirty || pig.IsEncrypted)
            {
                return content;
            }
            try
            {
                using (Pig.Writer.PdfDocumentBuilder builder = new Pig.Writer.PdfDocumentBuilder())
                {
                    builder.DocumentInformation.Title = Info.Title;
                    builder.DocumentInformation.Author = Info.Author;
                    builder.DocumentInformation.Subject = Info.Subject;
                    builder.DocumentInformation.Keywords = Info.Keywords;
                    builder.DocumentInformation.Creator = Info.Creator;
                    builder.DocumentInformation.Producer = Info.Producer;
                    builder.DocumentInformation.CreationDate = ToPdfDate(Info.CreationDate);
                    builder.DocumentInformation.ModifiedDate = ToPdfDate(Info.ModificationDate);
                    for (int n = 1; n <= pig.NumberOfPages; n++)
                    {
                        builder.AddPage(pig, n);
                    }
                    return builder.Build();
                }
            }
            catch (Exception e) when (!(e is OutOfMemoryException))
            {
                Logging.Instance.WriteLine("PdfDocument: rewrite failed, the original bytes are kept: " + e.Message);
                return content;
            }
        }

        private static string ToPdfDate(PdfDate date)
        {
            if (date == null)
            {
                return null;
            }
            DateTime d = date.Value;
            TimeSpan offset = TimeZoneInfo.Local.GetUtcOffset(d);
            return "D:" + d.ToString("yyyyMMddHHmmss") + (offset < TimeSpan.Zero ? "-" : "+") + offset.ToString("hh") + "'" + offset.ToString("mm") + "'";
        }

        private void RequireOpen()
        {
            if (pig == null)
            {
                throw new InvalidOperationException("The document is not open.");
            }
        }

        private void CloseReader()
        {
            pig?.Dispose();
            pig = null;
        }

        public void Close()
        {
            CloseReader();
        }

        public void Dispose()
        {
            CloseReader();
        }
    }

    /// <summary>
    /// Reads the standard security handler's entries to tell a user password from an owner
    /// password (PdfPig accepts either without saying which).
    /// </summary>
    internal sealed class StandardSecurity
    {
        private static readonly byte[] Pad =
        {
            0x28, 0xBF, 0x4E, 0x5E, 0x4E, 0x75, 0x8A, 0x41, 0x64, 0x00, 0x4E, 0x56, 0xFF, 0xFA, 0x01, 0x08,
            0x2E, 0x2E, 0x00, 0xB6, 0xD0, 0x68, 0x3E, 0x80, 0x2F, 0x0C, 0xA9, 0xFE, 0x64, 0x53, 0x69, 0x7A,
        };

        private byte[] o, u, id;
        private int r, v, length;
        private bool encryptMetadata = true;

        public int P { get; private set; }

        public EncryptionAlgorithm Algorithm => v >= 5 ? EncryptionAlgorithm.Aes_256 : v == 4 ? EncryptionAlgorithm.Aes_128 : length > 40 ? EncryptionAlgorithm.Rc4_128 : EncryptionAlgorithm.Rc4_40;

        /// <summary>None for an unprotected document, else User or Owner by the password it was opened with.</summary>
        public static AuthenticationModeType Authenticate(Pig.PdfDocument document, string password, out StandardSecurity security)
        {
            security = document.IsEncrypted ? Read(document) : null;
            if (!document.IsEncrypted)
            {
                return AuthenticationModeType.None;
            }
            return (security == null ? string.IsNullOrEmpty(password) : security.IsUserPassword(password)) ? AuthenticationModeType.User : AuthenticationModeType.Owner;
        }

        public static StandardSecurity Read(Pig.PdfDocument document)
        {
            try
            {
                IToken token = document.Structure.Trailer.EncryptionToken;
                if (token is IndirectReferenceToken reference)
                {
                    token = document.Structure.GetObject(reference.Data).Data;
                }
                DictionaryToken dict = token as DictionaryToken;
                if (dict == null)
                {
                    return null;
                }
                StandardSecurity s = new StandardSecurity
                {
                    o = Bytes(dict, "O"), u = Bytes(dict, "U"),
                    r = (int)Number(dict, "R", 2), v = (int)Number(dict, "V", 0), length = (int)Number(dict, "Length", 40),
                    P = unchecked((int)(long)Number(dict, "P", -1)),
                };
                if (dict.TryGet(NameToken.Create("EncryptMetadata"), out IToken em) && em is BooleanToken b)
                {
                    s.encryptMetadata = b.Data;
                }
                var ids = document.Structure.Trailer.Identifier;
                s.id = ids != null && ids.Count > 0 ? TokenBytes(ids[0]) : new byte[0];
                return s.o == null || s.u == null ? null : s;
            }
            catch (Exception)
            {
                return null;
            }
        }

        private static byte[] Bytes(DictionaryToken dict, string key)
        {
            return dict.TryGet(NameToken.Create(key), out IToken t) ? TokenBytes(t) : null;
        }

        private static byte[] TokenBytes(IToken t)
        {
            if (t is HexToken h)
            {
                return h.Bytes.ToArray();
            }
            if (t is StringToken s)
            {
                return s.GetBytes();
            }
            return null;
        }

        private static double Number(DictionaryToken dict, string key, double fallback)
        {
            return dict.TryGet(NameToken.Create(key), out IToken t) && t is NumericToken n ? n.Data : fallback;
        }

        public bool IsUserPassword(string password)
        {
            password = password ?? string.Empty;
            if (r >= 5)
            {
                byte[] pw = Encoding.UTF8.GetBytes(password);
                if (pw.Length > 127)
                {
                    Array.Resize(ref pw, 127);
                }
                byte[] salt = u.Skip(32).Take(8).ToArray();
                byte[] hash = r == 5 ? Sha(256, Concat(pw, salt)) : Hash2B(pw, salt);
                return hash.Take(32).SequenceEqual(u.Take(32));
            }
            byte[] key = UserKey(Encoding.GetEncoding(28591).GetBytes(password));
            if (r == 2)
            {
                return Rc4(key, Pad).SequenceEqual(u.Take(32));
            }
            byte[] x;
            using (MD5 md5 = MD5.Create())
            {
                x = md5.ComputeHash(Concat(Pad, id));
            }
            for (int i = 0; i < 20; i++)
            {
                x = Rc4(key.Select(k => (byte)(k ^ i)).ToArray(), x);
            }
            return x.Take(16).SequenceEqual(u.Take(16));
        }

        private byte[] UserKey(byte[] password)
        {
            int n = r == 2 ? 5 : Math.Max(5, Math.Min(16, length / 8));
            byte[] padded = password.Concat(Pad).Take(32).ToArray();
            byte[] p = BitConverter.GetBytes(P);
            if (!BitConverter.IsLittleEndian)
            {
                Array.Reverse(p);
            }
            byte[] input = Concat(Concat(Concat(padded, o.Take(32).ToArray()), p), id);
            if (r >= 4 && !encryptMetadata)
            {
                input = Concat(input, new byte[] { 0xFF, 0xFF, 0xFF, 0xFF });
            }
            using (MD5 md5 = MD5.Create())
            {
                byte[] hash = md5.ComputeHash(input);
                for (int i = 0; r >= 3 && i < 50; i++)
                {
                    hash = md5.ComputeHash(hash, 0, n);
                }
                return hash.Take(n).ToArray();
            }
        }

        // ISO 32000-2 hash for revision 6 (no owner data: user check only).
        private static byte[] Hash2B(byte[] pw, byte[] salt)
        {
            byte[] k = Sha(256, Concat(pw, salt));
            for (int round = 0; ; round++)
            {
                byte[] one = Concat(pw, k);
                byte[] k1 = new byte[one.Length * 64];
                for (int i = 0; i < 64; i++)
                {
                    Buffer.BlockCopy(one, 0, k1, i * one.Length, one.Length);
                }
                byte[] e;
                using (Aes aes = Aes.Create())
                {
                    aes.Mode = CipherMode.CBC;
                    aes.Padding = PaddingMode.None;
                    aes.Key = k.Take(16).ToArray();
                    aes.IV = k.Skip(16).Take(16).ToArray();
                    using (ICryptoTransform t = aes.CreateEncryptor())
                    {
                        e = t.TransformFinalBlock(k1, 0, k1.Length);
                    }
                }
                int mod = e.Take(16).Sum(b => b) % 3;
                k = Sha(mod == 0 ? 256 : mod == 1 ? 384 : 512, e);
                if (round >= 63 && e[e.Length - 1] <= round + 1 - 32)
                {
                    return k.Take(32).ToArray();
                }
            }
        }

        private static byte[] Sha(int bits, byte[] data)
        {
            using (HashAlgorithm h = bits == 256 ? (HashAlgorithm)SHA256.Create() : bits == 384 ? SHA384.Create() : SHA512.Create())
            {
                return h.ComputeHash(data);
            }
        }

        private static byte[] Concat(byte[] a, byte[] b)
        {
            byte[] c = new byte[a.Length + b.Length];
            Buffer.BlockCopy(a, 0, c, 0, a.Length);
            Buffer.BlockCopy(b, 0, c, a.Length, b.Length);
            return c;
        }

        private static byte[] Rc4(byte[] key, byte[] data)
        {
            byte[] s = Enumerable.Range(0, 256).Select(i => (byte)i).ToArray();
            for (int i = 0, j = 0; i < 256; i++)
            {
                j = (j + s[i] + key[i % key.Length]) & 255;
                byte t = s[i]; s[i] = s[j]; s[j] = t;
            }
            byte[] result = new byte[data.Length];
            for (int n = 0, i = 0, j = 0; n < data.Length; n++)
            {
                i = (i + 1) & 255;
                j = (j + s[i]) & 255;
                byte t = s[i]; s[i] = s[j]; s[j] = t;
                result[n] = (byte)(data[n] ^ s[(s[i] + s[j]) & 255]);
            }
            return result;
        }
    }
}
