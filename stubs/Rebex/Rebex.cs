// Stand-in di Rebex.Net (libreria a pagamento): i soli membri chiamati dall'app, che passano il lavoro a FluentFTP.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Net.Security;
using System.Net.Sockets;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Text.RegularExpressions;
using FluentFTP;
using Rebex.Security.Certificates;

namespace Rebex { internal static class SegnapostoRebex { } }
namespace Rebex.IO { internal static class SegnapostoRebex { } }
namespace Rebex.Security.Cryptography { internal static class SegnapostoRebex { } }

namespace Rebex.Net
{
    public enum SslMode { None = 0, Implicit = 1, Explicit = 2 }

    public class FtpException : Exception
    {
        public FtpException(string message) : base(message) { }
        public FtpException(string message, Exception inner) : base(message, inner) { }
    }

    public class FtpSettings
    {
        public CertificateRequestHandler SslClientCertificateRequestHandler { get; set; }
    }

    public class FtpItem
    {
        internal FtpItem(string name, bool isFile) { Name = name; IsFile = isFile; }
        public string Name { get; }
        public bool IsFile { get; }
    }

    public class FtpItemCollection : ReadOnlyCollection<FtpItem>
    {
        internal FtpItemCollection(IList<FtpItem> items) : base(items) { }
    }

    public class SslCertificateValidationEventArgs : EventArgs
    {
        internal bool? Decision;
        internal SslCertificateValidationEventArgs(string serverName, Certificate certificate, CertificateChain chain)
        { ServerName = serverName; Certificate = certificate; CertificateChain = chain; }
        public string ServerName { get; }
        public Certificate Certificate { get; }
        public CertificateChain CertificateChain { get; }
        public void Accept() { Decision = true; }
        public void Reject() { Decision = false; }
    }

    // Connect apre la connessione di controllo e legge il benvenuto (così un host sbagliato fallisce qui, come con Rebex);
    // Login apre la sessione FluentFTP (TLS esplicito compreso) con le credenziali. "host:porta" è accettato come host.
    public class Ftp : IDisposable
    {
        const int TimeoutMs = 15000;
        string _host;
        int _port;
        SslMode _mode;
        bool _connected;
        FtpClient _client;

        public FtpSettings Settings { get; } = new FtpSettings();
        public event EventHandler<SslCertificateValidationEventArgs> ValidatingCertificate;

        /// <summary>
        /// Between Connect and Login this is true even though ReadWelcome has already closed its
        /// socket, so no connection is actually open; Rebex keeps the control connection it opened
        /// in Connect.
        /// </summary>
        public bool IsConnected => _client != null ? _client.IsConnected : _connected;

        public string Connect(string serverName) => Connect(serverName, 21, SslMode.None);
        public string Connect(string serverName, SslMode security) => Connect(serverName, security == SslMode.Implicit ? 990 : 21, security);
        public string Connect(string serverName, int serverPort, SslMode security)
        {
            if (IsConnected) throw new InvalidOperationException("Already connected to the server.");
            string host = serverName ?? throw new ArgumentNullException(nameof(serverName));
            int colon = host.LastIndexOf(':');
            if (colon > 0 && host.IndexOf(':') == colon && int.TryParse(host.Substring(colon + 1), out int p)) { serverPort = p; host = host.Substring(0, colon); }
            try
            {
                // With implicit TLS this stub contacts no server and returns an empty welcome, so
                // a wrong host or port fails only in Login; Rebex connects here and returns the
                // server's greeting.
                string welcome = security == SslMode.Implicit ? "" : ReadWelcome(host, serverPort);
                _host = host; _port = serverPort; _mode = security; _connected = true;
                return welcome;
            }
            catch (Exception ex) when (!(ex is FtpException)) { throw new FtpException(ex.Message, ex); }
        }

        static string ReadWelcome(string host, int port)
        {
            using (var tcp = new TcpClient())
            {
                try { if (!tcp.ConnectAsync(host, port).Wait(TimeoutMs)) throw new FtpException("Timeout connecting to " + host + ":" + port + "."); }
                catch (AggregateException ae) { throw new FtpException(ae.InnerException.Message, ae.InnerException); }
                tcp.ReceiveTimeout = TimeoutMs;
                var reader = new StreamReader(tcp.GetStream(), Encoding.ASCII);
                var text = new StringBuilder();
                for (string line; (line = reader.ReadLine()) != null;)
                {
                    if (line.Length == 3 || (line.Length > 3 && line[3] == ' ')) // ultima riga della risposta
                    {
                        text.Append(line.Length > 4 ? line.Substring(4) : "");
                        if (!line.StartsWith("220")) throw new FtpException(line);
                        return text.ToString();
                    }
                    text.Append(line.Length > 4 ? line.Substring(4) : line).Append('\n');
                }
                throw new FtpException("Connection closed by the server.");
            }
        }

        public void Login(string userName, string password)
        {
            if (!_connected) throw new FtpException("Not connected to the server.");
            var config = new FtpConfig
            {
                EncryptionMode = _mode == SslMode.Explicit ? FtpEncryptionMode.Explicit : _mode == SslMode.Implicit ? FtpEncryptionMode.Implicit : FtpEncryptionMode.None,
                ConnectTimeout = TimeoutMs, ReadTimeout = TimeoutMs, DataConnectionConnectTimeout = TimeoutMs, DataConnectionReadTimeout = TimeoutMs,
            };
            var handler = Settings.SslClientCertificateRequestHandler;
            if (handler?.Certificate != null) config.ClientCertificates.Add(handler.Certificate.X509);
            var client = new FtpClient(_host, userName, password, _port, config);
            client.ValidateCertificate += (s, e) =>
            {
                var args = new SslCertificateValidationEventArgs(_host,
                    e.Certificate == null ? null : new Certificate(new X509Certificate2(e.Certificate)),
                    e.Chain == null ? null : new CertificateChain(e.Chain));
                ValidatingCertificate?.Invoke(this, args);
                e.Accept = args.Decision ?? e.PolicyErrors == SslPolicyErrors.None;
            };
            try { client.Connect(); }
            catch (Exception ex) { client.Dispose(); throw new FtpException(ex.Message, ex); }
            _client = client;
        }

        FtpClient Session => _client ?? throw new FtpException("Not logged in.");

        T Run<T>(Func<FtpClient, T> action)
        {
            var client = Session;
            try { return action(client); }
            catch (Exception ex) when (!(ex is FtpException)) { throw new FtpException(ex.Message, ex); }
        }

        public void ChangeDirectory(string remotePath) => Run(c => { c.SetWorkingDirectory(remotePath); return 0; });
        public bool FileExists(string remotePath) => Run(c => c.FileExists(remotePath));
        public void DeleteFile(string remotePath) => Run(c => { c.DeleteFile(remotePath); return 0; });

        public long GetFileLength(string remotePath) => Run(c =>
        {
            long size = c.GetFileSize(remotePath, -1);
            if (size < 0) throw new FtpException("File not found: " + remotePath);
            return size;
        });

        public long GetFile(string remotePath, string localPath) => Run(c =>
        {
            if (c.DownloadFile(localPath, remotePath, FtpLocalExists.Overwrite) == FtpStatus.Failed)
                throw new FtpException("Download failed: " + remotePath);
            return new FileInfo(localPath).Length;
        });

        public long PutFile(string localPath, string remotePath) => Run(c =>
        {
            if (!File.Exists(localPath)) throw new FileNotFoundException("File not found.", localPath);
            if (c.UploadFile(localPath, remotePath, FtpRemoteExists.Overwrite) == FtpStatus.Failed)
                throw new FtpException("Upload failed: " + remotePath);
            return new FileInfo(localPath).Length;
        });

        // Una cartella, oppure una maschera con * e ? (es. "Foto_*.txt") nella cartella corrente o indicata
        public FtpItemCollection GetItems(string remotePath) => Run(c =>
        {
            string dir = remotePath ?? "", mask = null;
            if (dir.IndexOfAny(new[] { '*', '?' }) >= 0)
            {
                int slash = dir.LastIndexOf('/');
                mask = dir.Substring(slash + 1);
                dir = slash >= 0 ? dir.Substring(0, slash + 1) : "";
            }
            var re = mask == null ? null
                : new Regex("^" + Regex.Escape(mask).Replace(@"\*", ".*").Replace(@"\?", ".") + "$", RegexOptions.IgnoreCase);
            var items = (dir == "" ? c.GetListing() : c.GetListing(dir))
                .Where(i => re == null || re.IsMatch(i.Name))
                .Select(i => new FtpItem(i.Name, i.Type == FtpObjectType.File))
                .ToList();
            return new FtpItemCollection(items);
        });

        public void Disconnect()
        {
            var client = _client;
            _client = null;
            _connected = false;
            if (client == null) return;
            try { if (client.IsConnected) client.Disconnect(); }
            catch (Exception ex) { throw new FtpException(ex.Message, ex); }
            finally { client.Dispose(); }
        }

        public void Dispose()
        {
            try { Disconnect(); } catch (FtpException) { }
        }
    }
}

namespace Rebex.Security.Certificates
{
    public class Certificate
    {
        internal readonly X509Certificate2 X509;
        internal Certificate(X509Certificate2 x509) { X509 = x509; }

        public static Certificate LoadPfx(string path, string password) => new Certificate(new X509Certificate2(path, password));
        public DateTime GetExpirationDate() => X509.NotAfter;
    }

    /// <summary>
    /// Validate ignores both serverName and options and only asks whether the chain from the
    /// handshake has no status errors, so a host name mismatch goes unnoticed; Rebex also checks
    /// the server name.
    /// </summary>
    public class CertificateChain
    {
        internal readonly X509Chain X509;
        internal CertificateChain(X509Chain chain) { X509 = chain; }

        // catena costruita da .NET nella stretta di mano: valida se nessun elemento ha errori
        public ValidationResult Validate(string serverName, ValidationOptions options)
            => new ValidationResult(X509 != null && X509.ChainStatus.All(s => s.Status == X509ChainStatusFlags.NoError));
    }

    /// <summary>
    /// Only None exists here; Rebex's ValidationOptions also has flags that relax individual
    /// checks, and this stub's Validate would ignore them anyway.
    /// </summary>
    public enum ValidationOptions { None = 0 }

    public class ValidationResult
    {
        internal ValidationResult(bool valid) { Valid = valid; }
        public bool Valid { get; }
    }

    public abstract class CertificateRequestHandler
    {
        internal Certificate Certificate { get; private set; }

        public static CertificateRequestHandler CreateRequestHandler(Certificate certificate)
            => new FixedHandler { Certificate = certificate ?? throw new ArgumentNullException(nameof(certificate)) };

        sealed class FixedHandler : CertificateRequestHandler { }
    }
}
