/*
 * Tests the parameter screen and FTP transmission end to end against a real vsftpd started by
 * ServerFtp. Imposta goes from the menu through Utility and unlocks the fields with the password
 * of the day. It then fills terminal, agent and FTP data and saves. Trasmetti presses transmit and
 * polls until the close button appears. The transmission tests put the head office zip in the
 * server's tx folder, look for the app's age029 archive in rx and check the database afterwards.
 * ServerFtp needs root to create its local user and needs vsftpd installed, and its Dispose stops
 * the process and deletes the temporary folder.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using Android.App;
using Android.Views;
using Android.Widget;
using IxteNia.GestioneApplicazione;
using Xunit;

namespace IxteNia.Tests
{
    public class ImpostazioniFtpTests
    {
        // la password del giorno calcolata come Cl_Applicazione.f_Password_Oggi_Ok: ogni cifra di ggMMaaaa meno uno, in lettera
        static string Password_Oggi() => string.Concat(DateTime.Today.ToString("ddMMyyyy").Select(c => c == '0' ? 'X' : "ABCDEFGHI"[c - '1']));

        static void Tocca(string id) => Host.FindView(id).PerformClick();
        static void Scrivi(string id, string testo) => ((EditText)Host.FindView(id)).Text = testo;

        // Dal menu: Utility, password, i parametri FTP, Salva
        static void Imposta(string host, string password_ftp, string password = null)
        {
            Tocca("btnUtility");
            // Password_Oggi turns each digit of today's ddMMyyyy into a letter, 1 to A through 9
            // to I, and each 0 into X, so digits 2, 0, 1 become B, X, A.
            Scrivi("edtPassword_Parametri", Password_Oggi());
            Tocca("btnRichiediPwd");
            Scrivi("edtCodiceTerminale", "029");
            Scrivi("edtcodiceagente", "A1");
            Scrivi("edtNomeAgente", "ROSSI");
            Scrivi("edtHostFTP", host);
            Scrivi("edtUserFTP", ServerFtp.Utente);
            Scrivi("edtPasswordFTP", password_ftp);
            ((CheckBox)Host.FindView("chkrxtxFTP")).Checked = true;
            // Replacing the password after unlocking checks that the save validates it again.
            if (password != null) Scrivi("edtPassword_Parametri", password);
            Tocca("btnsalva");
        }

        [Fact]
        public void Parametri_salvati_e_riletti_solo_con_la_password_del_giorno()
        {
            Dati.Nuova();
            Host.Start(typeof(MainMenu));
            Tocca("btnUtility");
            Scrivi("edtPassword_Parametri", "SBAGLIATA");
            Tocca("btnRichiediPwd");
            // A wrong password leaves the fields disabled, and the last toast reports it.
            Assert.False(Host.FindView("edtHostFTP").Enabled);
            Assert.Equal("Password errata", Host.Toasts.Last());
            Host.Back();

            Imposta("127.0.0.1:2121", "segreta", "SBAGLIATA");   // sbloccato, ma al salvataggio la password non è più giusta
            // The save is refused, so the screen stays open and HOST_FTP stays empty.
            Assert.IsType<Parametri>(Host.Top);
            Assert.Equal("", Dati.Valore("SELECT HOST_FTP FROM PARAMETRI"));
            Host.Back();

            Imposta("127.0.0.1:2121", "segreta");
            Assert.IsType<MainMenu>(Host.Top);
            // Restarting proves the values were written: the terminal code shows on the menu and
            // the Utility fields come back filled.
            Dati.Chiudi();
            var menu = Host.Start(typeof(MainMenu));
            Assert.Equal("029", menu.FindViewById<TextView>(Resource.Id.lblCodiceTerminale).Text);
            Tocca("btnUtility");
            Assert.Equal("127.0.0.1:2121", ((EditText)Host.FindView("edtHostFTP")).Text);
            Assert.Equal("A1", ((EditText)Host.FindView("edtcodiceagente")).Text);
            Assert.True(((CheckBox)Host.FindView("chkrxtxFTP")).Checked);
        }

        [Fact]
        public void Trasmissione_ftp_invia_gli_ordini_e_importa_i_file_della_sede()
        {
            using (var ftp = new ServerFtp())
            {
                Dati.Nuova();
                var menu = (MainMenu)Host.Start(typeof(MainMenu));
                Imposta(ftp.Host, ServerFtp.Password);
                // This order is what later shows up as 000001 in ordini.029 and moves to
                // Testata_Ordine_Sto.
                Dati.Ordine();
                // la sede prepara sede029.000: lo zip con SIACLI.029 con un cliente in più e SIAPARAMETRI.029 con la tentata vendita
                string riga = File.ReadLines(Path.Combine(Environment.CurrentDirectory, "Assets", "SIACLI.029")).First();
                using (var z = ZipFile.Open(Path.Combine(ftp.Cartella, "tx", "sede029.000"), ZipArchiveMode.Create))
                {
                    using (var w = new StreamWriter(z.CreateEntry("SIACLI.029").Open()))
                        w.Write(riga + "\r\n" + "000099    BAR NUOVO".PadRight(80) + riga.Substring(80) + "\r\n");
                    // Three SQL statements, one per line, that the import runs on the terminal
                    // tables.
                    using (var w = new StreamWriter(z.CreateEntry("SIAPARAMETRI.029").Open()))
                        w.Write("UPDATE TERMINALTENTATA SET ABILITA_TENTATA_VENDITA = 'S'\r\nUPDATE TERMINALTENTATA SET ABILITA_RESO_CLIENTI = 'S'\r\nUPDATE TERMINAL SET DAMARGINE2 = '3'\r\n");
                }

                Trasmetti(menu);

                string log = menu.FindViewById<EditText>(Resource.Id.edtLog_Trasmissione).Text;
                Assert.Contains("Ricevuti dati", log);
                // Single fails unless exactly one age029 archive was uploaded.
                string age = Directory.GetFiles(Path.Combine(ftp.Cartella, "rx"), "age029.*").Single();
                using (var z = ZipFile.OpenRead(age))
                using (var r = new StreamReader(z.GetEntry("ordini.029").Open()))
                    Assert.Contains("000001", r.ReadToEnd());
                // After sending, Testata_Ordine is empty and the one order sits in
                // Testata_Ordine_Sto.
                Assert.Equal("0|1", Dati.Valore("SELECT (SELECT count(*) FROM Testata_Ordine) || '|' || count(*) FROM Testata_Ordine_Sto"));
                // The downloaded archive must be removed from the server.
                Assert.False(File.Exists(Path.Combine(ftp.Cartella, "tx", "sede029.000")));
                Assert.Equal("BAR NUOVO", Dati.Valore("SELECT RagioneSociale1 FROM AnagraficaClienti WHERE Codice = '000099'"));
                // Each S flag is stored as 1, PARTITE must hold 3 rows, and DAMARGINE2 '3' must
                // appear as Tipo_Nota 3 in PARAMETRI.
                Assert.Equal("1|3", Dati.Valore("SELECT Abilita_Tentata_Vendita || '|' || (SELECT count(*) FROM PARTITE) FROM TERMINALTENTATA"));
                Assert.Equal("1|3", Dati.Valore("SELECT Abilita_Reso_Clienti || '|' || (SELECT Tipo_Nota FROM PARAMETRI) FROM TERMINALTENTATA"));
            }
        }

        [Fact]
        public void Password_ftp_sbagliata_finisce_nel_messaggio_di_errore()
        {
            using (var ftp = new ServerFtp())
            {
                Dati.Nuova();
                var menu = (MainMenu)Host.Start(typeof(MainMenu));
                Imposta(ftp.Host, "sbagliata");
                Dati.Ordine();

                Trasmetti(menu);

                string log = menu.FindViewById<EditText>(Resource.Id.edtLog_Trasmissione).Text;
                // The server reply text reaches the log, nothing is uploaded, and the archive
                // stays in the local tx folder.
                Assert.Contains("Errore trasmissione:", log);
                Assert.Contains("Login incorrect", log);
                Assert.Empty(Directory.GetFiles(Path.Combine(ftp.Cartella, "rx")));
                Assert.Single(Directory.GetFiles(Path.Combine(Dati.Home, "tx"), "age029.*"));   // resta per la prossima trasmissione
                string msg = "";
                // TrasmettiFileFirma reports the same login failure through msg and a false
                // return.
                Assert.False(Cl_Trasmission.TrasmettiFileFirma(Dati.Db, true, ref msg));   // la firma e il pdf con lo stesso ftp
                Assert.Contains("Login incorrect", msg);
            }
        }

        [Fact]
        public void Archivio_da_trasmettere_con_una_voce_non_estratta_resta()
        {
            Dati.Nuova();
            // Points Cl_Applicazione at the test data folder without starting any activity.
            Cl_Applicazione.spath_application = Dati.Home;
            string tx = Path.Combine(Dati.Home, "tx");
            Directory.CreateDirectory(Path.Combine(tx, "ordini.029"));   // la voce ordini.029 non si può estrarre
            string zip = Path.Combine(tx, "age029.000");
            using (var z = ZipFile.Open(zip, ZipArchiveMode.Create))
            using (var w = new StreamWriter(z.CreateEntry("ordini.029").Open())) w.Write("000001");
            // After the failed extraction the archive must still be in tx.
            new CL_Trasmissione().DecomprimiFile(tx, "age029.000");
            Assert.True(File.Exists(zip));
        }

        // Trasmetti e attende la fine (il pulsante di chiusura compare con Stop_Imp)
        static void Trasmetti(MainMenu menu)
        {
            Tocca("btnTrasmetti");
            var chiudi = menu.FindViewById<Button>(Resource.Id.btnchiudi_trasmissione);
            // Polls every 100 ms for at most 600 rounds, about 60 seconds, while the transmission
            // runs; the assert then fails the test on timeout.
            for (int i = 0; i < 600 && chiudi.Visibility != ViewStates.Visible; i++) Thread.Sleep(100);
            Assert.Equal(ViewStates.Visible, chiudi.Visibility);
        }
    }

    // vsftpd di Debian su 127.0.0.1, porta libera, con l'utente locale "ixtenia" e una cartella temporanea (rx, tx)
    sealed class ServerFtp : IDisposable
    {
        /// <summary>
        /// Credentials of the local account that vsftpd checks through PAM.
        /// </summary>
        public const string Utente = "ixtenia", Password = "ixtenia";
        /// <summary>
        /// Cartella is the FTP root holding rx and tx; Host is the address and port string handed
        /// to the app.
        /// </summary>
        public readonly string Cartella, Host;
        readonly string dir;
        readonly Process vsftpd;

        public ServerFtp()
        {
            // Creates the user only when id -u fails: first useradd without a home, then chpasswd
            // sets the password. Any failed step throws.
            if (Esegui("id", "-u " + Utente) != 0 && (Esegui("useradd", "-M -d / -s /bin/sh " + Utente) != 0 || Esegui("sh", "-c \"echo " + Utente + ":" + Password + " | chpasswd\"") != 0))
                throw new InvalidOperationException("vsftpd: impossibile creare l'utente locale " + Utente + " (serve root)");
            // A GUID-named folder gives each instance its own FTP root, config and log.
            dir = Path.Combine(Path.GetTempPath(), "vsftpd-" + Guid.NewGuid().ToString("N"));
            Cartella = Path.Combine(dir, "ftp");
            Directory.CreateDirectory(Path.Combine(Cartella, "rx"));
            Directory.CreateDirectory(Path.Combine(Cartella, "tx"));
            // vsftpd refuses to start unless secure_chroot_dir exists.
            Directory.CreateDirectory("/var/run/vsftpd/empty");
            Esegui("chown", "-R " + Utente + " " + Cartella);
            // Binding port 0 lets the system pick a free port, which is read and released for
            // vsftpd.
            var l = new TcpListener(IPAddress.Loopback, 0);
            l.Start();
            int porta = ((IPEndPoint)l.LocalEndpoint).Port;
            l.Stop();
            Host = "127.0.0.1:" + porta;
            string conf = Path.Combine(dir, "vsftpd.conf");
            // background=NO keeps vsftpd in the foreground, so the Process handle tracks it and
            // Kill stops it. local_root makes the temporary folder the login root, and the final
            // empty string ends the file with a newline.
            File.WriteAllText(conf, string.Join("\n", "listen=YES", "listen_address=127.0.0.1", "listen_port=" + porta, "background=NO",
                "anonymous_enable=NO", "local_enable=YES", "write_enable=YES", "local_umask=022", "local_root=" + Cartella,
                "pam_service_name=vsftpd", "seccomp_sandbox=NO", "isolate=NO", "isolate_network=NO",
                "secure_chroot_dir=/var/run/vsftpd/empty", "vsftpd_log_file=" + Path.Combine(dir, "vsftpd.log"), "") );
            if (!File.Exists("/usr/sbin/vsftpd"))
                throw new InvalidOperationException("vsftpd non installato (apt-get install -y vsftpd)");
            // Stderr is redirected so a failed start can be reported in the exception.
            vsftpd = Process.Start(new ProcessStartInfo("/usr/sbin/vsftpd", conf) { UseShellExecute = false, RedirectStandardError = true });
            // Up to 50 tries 100 ms apart, about 5 seconds, returning at the first accepted TCP
            // connection.
            for (int i = 0; i < 50; i++)
            {
                if (vsftpd.HasExited)
                    throw new InvalidOperationException("vsftpd non è partito: " + vsftpd.StandardError.ReadToEnd());
                try { using (new TcpClient("127.0.0.1", porta)) return; } catch (SocketException) { Thread.Sleep(100); }
            }
            // Stops the process and removes the folder before giving up.
            Dispose();
            throw new InvalidOperationException("vsftpd non risponde sulla porta " + porta);
        }

        /// <summary>
        /// Runs a command, reads stdout to the end before waiting so a full pipe cannot stall the
        /// child, and returns its exit code.
        /// </summary>
        static int Esegui(string cmd, string args)
        {
            using (var p = Process.Start(new ProcessStartInfo(cmd, args) { UseShellExecute = false, RedirectStandardOutput = true, RedirectStandardError = true }))
            {
                p.StandardOutput.ReadToEnd();
                p.WaitForExit();
                return p.ExitCode;
            }
        }

        public void Dispose()
        {
            // Errors from a process already gone and an IOException while deleting the folder are
            // ignored.
            try { if (!vsftpd.HasExited) vsftpd.Kill(); vsftpd.WaitForExit(); } catch (InvalidOperationException) { }
            try { Directory.Delete(dir, true); } catch (IOException) { }
        }
    }
}
