// Stand-in di Java.IO.File (su System.IO) e Java.Util.UUID (su Guid) per l'host Android.
using System;
using System.IO;
using System.Linq;

namespace Java.IO
{
    public class File : Java.Lang.Object
    {
        /// <summary>
        /// The path is stored exactly as given, whereas Java's File normalizes it and drops
        /// duplicate and trailing separators.
        /// </summary>
        public File(string pathname) { Path = pathname ?? throw new ArgumentNullException(nameof(pathname)); }
        public File(string parent, string child) : this(parent == null ? child : System.IO.Path.Combine(parent, child)) { }
        public File(File parent, string child) : this(parent?.Path, child) { }

        public string Path { get; }
        public string AbsolutePath => System.IO.Path.GetFullPath(Path);
        public bool IsDirectory => Directory.Exists(Path);
        public bool IsFile => System.IO.File.Exists(Path);

        // Come Java: una cartella si cancella solo se vuota; false invece di eccezioni
        public bool Delete()
        {
            try
            {
                if (IsFile) { System.IO.File.Delete(Path); return true; }
                if (IsDirectory && !Directory.EnumerateFileSystemEntries(Path).Any()) { Directory.Delete(Path); return true; }
            }
            catch (IOException) { }
            catch (UnauthorizedAccessException) { }
            return false;
        }

        public string[] List() => IsDirectory ? Directory.EnumerateFileSystemEntries(Path).Select(System.IO.Path.GetFileName).ToArray() : null;

        public override string ToString() => Path;
    }
}

namespace Java.Util
{
    public sealed class UUID : Java.Lang.Object
    {
        readonly Guid _guid;
        UUID(Guid guid) { _guid = guid; }

        // Come Java, una stringa non valida solleva un'eccezione (qui FormatException/ArgumentNullException)
        public static UUID FromString(string name) => new UUID(Guid.ParseExact(name, "D"));

        public override string ToString() => _guid.ToString("D");
        public override bool Equals(object obj) => obj is UUID u && u._guid == _guid;
        public override int GetHashCode() => _guid.GetHashCode();
    }
}
