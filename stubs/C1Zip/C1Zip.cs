// Stand-in di ComponentOne C1.C1Zip (libreria a pagamento): i soli membri chiamati dall'app, su System.IO.Compression.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;

namespace C1.Zip { internal static class SegnapostoC1 { } }

namespace C1.C1Zip
{
    // Come C1Zip, ogni modifica va subito nel file zip: il file aggiunto si può cancellare appena dopo Add.
    public class C1ZipFile
    {
        internal string Path;

        public C1ZipFile() { Entries = new C1ZipEntryCollection(this); }

        public C1ZipEntryCollection Entries { get; }

        public void Create(string fileName)
        {
            // Un file esistente viene sostituito da uno zip vuoto
            using (var fs = new FileStream(fileName, FileMode.Create))
            using (new ZipArchive(fs, ZipArchiveMode.Create)) { }
            Path = fileName;
        }

        public void Open(string fileName)
        {
            if (!File.Exists(fileName)) throw new FileNotFoundException("File not found.", fileName);
            using (ZipFile.OpenRead(fileName)) { }   // solleva InvalidDataException se non è uno zip
            Path = fileName;
        }

        public void Close() { Path = null; }

        internal ZipArchive Archive(ZipArchiveMode mode)
            => ZipFile.Open(Path ?? throw new InvalidOperationException("No zip file is open."), mode);
    }

    public class C1ZipEntryCollection : IEnumerable<C1ZipEntry>
    {
        readonly C1ZipFile _zip;
        internal C1ZipEntryCollection(C1ZipFile zip) { _zip = zip; }

        List<C1ZipEntry> Snapshot()
        {
            using (var a = _zip.Archive(ZipArchiveMode.Read))
                return a.Entries.Select(e => new C1ZipEntry(_zip, e.FullName)).ToList();
        }

        public int Count => Snapshot().Count;
        public IEnumerator<C1ZipEntry> GetEnumerator() => Snapshot().GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();

        // Aggiunge il file col solo nome (senza cartelle); sostituisce una voce con lo stesso nome
        public void Add(string fileName)
        {
            string name = System.IO.Path.GetFileName(fileName);
            using (var a = _zip.Archive(ZipArchiveMode.Update))
            {
                a.GetEntry(name)?.Delete();
                a.CreateEntryFromFile(fileName, name, CompressionLevel.Optimal);
            }
        }

        public void ExtractFolder(string path)
        {
            string root = System.IO.Path.GetFullPath(path);
            using (var a = _zip.Archive(ZipArchiveMode.Read))
                foreach (var e in a.Entries)
                {
                    string dest = System.IO.Path.GetFullPath(System.IO.Path.Combine(root, e.FullName));
                    if (!dest.StartsWith(root.TrimEnd(System.IO.Path.DirectorySeparatorChar) + System.IO.Path.DirectorySeparatorChar)) throw new IOException("Entry outside the folder: " + e.FullName);
                    if (e.FullName.EndsWith("/")) { Directory.CreateDirectory(dest); continue; }
                    Directory.CreateDirectory(System.IO.Path.GetDirectoryName(dest));
                    e.ExtractToFile(dest, true);
                }
        }
    }

    public class C1ZipEntry
    {
        readonly C1ZipFile _zip;
        internal C1ZipEntry(C1ZipFile zip, string fileName) { _zip = zip; FileName = fileName; }

        public string FileName { get; }

        public void Extract(string destFileName)
        {
            using (var a = _zip.Archive(ZipArchiveMode.Read))
            {
                var e = a.GetEntry(FileName) ?? throw new FileNotFoundException("Entry not found.", FileName);
                string dir = System.IO.Path.GetDirectoryName(System.IO.Path.GetFullPath(destFileName));
                Directory.CreateDirectory(dir);
                e.ExtractToFile(destFileName, true);
            }
        }
    }
}
