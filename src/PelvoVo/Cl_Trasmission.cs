/*
 * Moves a sales terminal's data to and from an FTP server, packing and unpacking it with zip
 * archives. On the outgoing path, Trasmetti has MyDatabase write export files into the tx folder
 * and may first send orders and payments to a web service. Comprimiidati then packs the terminal's
 * export files into age<terminal>.<progressive>, and every such archive is uploaded; a local copy
 * is deleted only when the remote size matches, and Verifica_Trasmissione reports whether any are
 * left. Incoming methods download files named after Cl_Applicazione.Codice_terminale, delete them
 * on the server and expand zips with DecomprimiFile. Most connecting methods share one server
 * choice: default settings, a company server from dataFTPAziendale onward for one Societa, and a
 * backup server used on data_attivazioneFTPSecondario only when probing the chosen host fails.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Rebex.Net;
using C1.C1Zip;
using IxteNia.GestioneApplicazione;
using System.Linq;
using Rebex.Security.Certificates;
using Android.Widget;
using Android.OS;

namespace IxteNia
{
    /// <summary>
    /// A holder for static helpers with no fields of its own; every method reads its hosts,
    /// credentials, folders and the terminal code from the static Cl_Applicazione settings.
    /// </summary>
    public class Cl_Trasmission
    {
        public Cl_Trasmission()
        {

        }

        /// <summary>
        /// Expands the archive sfile inside spath into that same folder, then deletes the archive,
        /// returning how many entries it held, or 0 when opening or extraction threw.
        /// </summary>
        public static int DecomprimiFile(string spath, string sfile)
        {
            int i_cont = 0;
            string appFolder = Cl_Applicazione.spath_application;

            // The archive object is created outside the try so that it can be closed after a
            // failed open or extract.
            C1ZipFile z = new C1ZipFile();
            char[] readBuffer = new char[256];

            bool s_decomprimi = true;   // dice se devo decomprimere

            try
            {
                // spath doubles as the archive location and the extraction target, so the entries
                // land next to the zip.
                z.Open(Path.Combine(spath, sfile));
                z.Entries.ExtractFolder(spath);
                // The count is read only after extraction succeeds; if Open or ExtractFolder
                // throws, i_cont keeps its 0 and the caller sees an empty result.
                i_cont = z.Entries.Count;


            }
            catch (Exception err)
            {

                // A failure is only logged through MyDatabase and not rethrown, so callers such as
                // Ricevi go on as if the download had been handled.
                MyDatabase.f_SalvaLog("Errore apertura file zip ->" + err.Message);

            }
            // Closing here, before the delete, releases the archive handle so that File.Delete can
            // remove it.
            z.Close();

            try
            {
                // The archive is removed whether or not extraction worked, so a damaged download
                // is not retried from the local copy; delete errors are ignored.
                File.Delete(Path.Combine(spath, sfile));

            }
            catch
            { }

   

            // The returned count is not checked by any caller in this class.
            return i_cont;


        }


        /// <summary>
        /// Creates the zip sfile in spath and moves into it each known export file for the current
        /// terminal, each named &lt;prefix&gt;.&lt;Codice_terminale&gt;, returning sfile, or null
        /// when creating the archive throws.
        /// </summary>
        public static string Comprimiidati(string spath, string sfile)
        {

            // The folder is created here so that z.Create can write the archive even on a first
            // run, before any export has made tx.
            if (!Directory.Exists(spath))
            {
                Directory.CreateDirectory(spath);
            }

            string nomefile = "";

            try
            {
                C1ZipFile z = new C1ZipFile();

                
                // Create starts a new archive at this path; Trasmetti passes a name like
                // ageT01.007 for terminal T01 and progressive 7.
                z.Create(Path.Combine(spath, sfile));
                try
                {  
                    // Each file has its own try so that one failing file does not stop the others
                    // from being packed; the message is kept in nomefile but does not change the
                    // return value.
                    if (File.Exists(Path.Combine(spath, "ordini." + Cl_Applicazione.Codice_terminale)))
                    {
                        z.Entries.Add(Path.Combine(spath, "ordini." + Cl_Applicazione.Codice_terminale));
                        // The source file is deleted only after Entries.Add returns, so a failed
                        // add leaves the file on disk and it is packed on the next transmission
                        // instead of being lost.
                        File.Delete(Path.Combine(spath, "ordini." + Cl_Applicazione.Codice_terminale));
                    }
                }
                catch (Exception exc)
                {
                    nomefile = exc.Message;

                }
                try
                {
                    if (File.Exists(Path.Combine(spath, "jsonfile." + Cl_Applicazione.Codice_terminale)))
                    {
                        z.Entries.Add(Path.Combine(spath, "jsonfile." + Cl_Applicazione.Codice_terminale));
                        File.Delete(Path.Combine(spath, "jsonfile." + Cl_Applicazione.Codice_terminale));
                    }
                }
                catch (Exception exc)
                {
                    nomefile = exc.Message;

                }
                try
                {
                    if (File.Exists(Path.Combine(spath, "agetord." + Cl_Applicazione.Codice_terminale)))
                    {
                        z.Entries.Add(Path.Combine(spath, "agetord." + Cl_Applicazione.Codice_terminale));
                        File.Delete(Path.Combine(spath, "agetord." + Cl_Applicazione.Codice_terminale));
                    }
                }
                catch (Exception exc)
                {
                    nomefile = exc.Message;

                }
                try
                {
                    if (File.Exists(Path.Combine(spath, "ordmsg." + Cl_Applicazione.Codice_terminale)))
                    {
                        z.Entries.Add(Path.Combine(spath, "ordmsg." + Cl_Applicazione.Codice_terminale));
                        File.Delete(Path.Combine(spath, "ordmsg." + Cl_Applicazione.Codice_terminale));
                    }
                }
                catch (Exception exc)
                {
                    nomefile = exc.Message;

                }

                try
                {
                    if (File.Exists(Path.Combine(spath, "incassi." + Cl_Applicazione.Codice_terminale)))
                    {
                        z.Entries.Add(Path.Combine(spath, "incassi." + Cl_Applicazione.Codice_terminale));
                        File.Delete(Path.Combine(spath, "incassi." + Cl_Applicazione.Codice_terminale));
                    }
                }
                catch (Exception exc)
                {
                    nomefile = exc.Message;

                }

                try
                {
                    // This file and the others wrapped in the same test are packed only when
                    // Societa does not contain the name tested here and BRIVAVO is false;
                    // otherwise they stay in tx untouched.
                    if (Cl_Applicazione.Societa.ToUpper().IndexOf("VERDI CARLO") < 0 && !Cl_Applicazione.BRIVAVO)
                    {
                        if (File.Exists(Path.Combine(spath, "sialotti." + Cl_Applicazione.Codice_terminale)))
                        {
                            z.Entries.Add(Path.Combine(spath, "sialotti." + Cl_Applicazione.Codice_terminale));
                            File.Delete(Path.Combine(spath, "sialotti." + Cl_Applicazione.Codice_terminale));
                        }
                    }
                }
                catch (Exception exc)
                {
                    nomefile = exc.Message;

                }

                try
                {
                    if (Cl_Applicazione.Societa.ToUpper().IndexOf("VERDI CARLO") < 0 && !Cl_Applicazione.BRIVAVO)
                    {
                        if (File.Exists(Path.Combine(spath, "siagiaci." + Cl_Applicazione.Codice_terminale)))
                        {
                            z.Entries.Add(Path.Combine(spath, "siagiaci." + Cl_Applicazione.Codice_terminale));
                            File.Delete(Path.Combine(spath, "siagiaci." + Cl_Applicazione.Codice_terminale));
                        }
                    }
                }
                catch (Exception exc)
                {
                    nomefile = exc.Message;

                }

                try
                {
                    if (Cl_Applicazione.Societa.ToUpper().IndexOf("VERDI CARLO") < 0 && !Cl_Applicazione.BRIVAVO)
                    {
                        if (File.Exists(Path.Combine(spath, "partite." + Cl_Applicazione.Codice_terminale)))
                        {
                            z.Entries.Add(Path.Combine(spath, "partite." + Cl_Applicazione.Codice_terminale));
                            File.Delete(Path.Combine(spath, "partite." + Cl_Applicazione.Codice_terminale));
                        }
                    }
                }
                catch (Exception exc)
                {
                    nomefile = exc.Message;

                }



                // The same company test is placed outside the try here; a throw from
                // Societa.ToUpper, such as on a null Societa, reaches the outer catch and makes
                // the method return null.
                if (Cl_Applicazione.Societa.ToUpper().IndexOf("VERDI CARLO") < 0 && !Cl_Applicazione.BRIVAVO)
                {
                    try
                    {
                        if (File.Exists(Path.Combine(spath, "siacar." + Cl_Applicazione.Codice_terminale)))
                        {
                            z.Entries.Add(Path.Combine(spath, "siacar." + Cl_Applicazione.Codice_terminale));
                            File.Delete(Path.Combine(spath, "siacar." + Cl_Applicazione.Codice_terminale));
                        }
                    }
                    catch (Exception exc)
                    {
                        nomefile = exc.Message;

                    }

                }

                if (Cl_Applicazione.Societa.ToUpper().IndexOf("VERDI CARLO") < 0 && !Cl_Applicazione.BRIVAVO)
                {
                    try
                    {
                        if (File.Exists(Path.Combine(spath, "SIAFADIF." + Cl_Applicazione.Codice_terminale)))
                        {
                            z.Entries.Add(Path.Combine(spath, "SIAFADIF." + Cl_Applicazione.Codice_terminale));
                            File.Delete(Path.Combine(spath, "SIAFADIF." + Cl_Applicazione.Codice_terminale));
                        }
                    }
                    catch (Exception exc)
                    {
                        nomefile = exc.Message;

                    }
                }

                // The disinc, anavar, versione and visite files are packed for every company, with
                // no Societa or BRIVAVO test.
                try
                {
                    if (File.Exists(Path.Combine(spath, "disinc." + Cl_Applicazione.Codice_terminale)))
                    {
                        z.Entries.Add(Path.Combine(spath, "disinc." + Cl_Applicazione.Codice_terminale));
                        File.Delete(Path.Combine(spath, "disinc." + Cl_Applicazione.Codice_terminale));
                    }
                }
                catch (Exception exc)
                {
                    nomefile = exc.Message;

                }

                if (Cl_Applicazione.Societa.ToUpper().IndexOf("VERDI CARLO") < 0 && !Cl_Applicazione.BRIVAVO)
                {
                    try
                    {
                        if (File.Exists(Path.Combine(spath, "siapreve." + Cl_Applicazione.Codice_terminale)))
                        {
                            z.Entries.Add(Path.Combine(spath, "siapreve." + Cl_Applicazione.Codice_terminale));
                            File.Delete(Path.Combine(spath, "siapreve." + Cl_Applicazione.Codice_terminale));
                        }
                    }
                    catch (Exception exc)
                    {
                        nomefile = exc.Message;

                    }
                }


                if (Cl_Applicazione.Societa.ToUpper().IndexOf("VERDI CARLO") < 0 && !Cl_Applicazione.BRIVAVO)
                {
                    try
                    {
                        if (File.Exists(Path.Combine(spath, "siaresomag." + Cl_Applicazione.Codice_terminale)))
                        {
                            z.Entries.Add(Path.Combine(spath, "siaresomag." + Cl_Applicazione.Codice_terminale));
                            File.Delete(Path.Combine(spath, "siaresomag." + Cl_Applicazione.Codice_terminale));
                        }
                    }
                    catch (Exception exc)
                    {
                        nomefile = exc.Message;

                    }
                }

                // From here on the caught message goes into a local that is discarded, so errors
                // on these files leave no trace.
                try
                {
                    if (File.Exists(Path.Combine(spath, "anavar." + Cl_Applicazione.Codice_terminale)))
                    {
                        z.Entries.Add(Path.Combine(spath, "anavar." + Cl_Applicazione.Codice_terminale));
                        File.Delete(Path.Combine(spath, "anavar." + Cl_Applicazione.Codice_terminale));
                    }
                }
                catch (Exception exc)
                {
                    string v_messaggio = exc.Message;

                }

                try
                {
                    if (File.Exists(Path.Combine(spath, "versione." + Cl_Applicazione.Codice_terminale)))
                    {
                        z.Entries.Add(Path.Combine(spath, "versione." + Cl_Applicazione.Codice_terminale));
                        File.Delete(Path.Combine(spath, "versione." + Cl_Applicazione.Codice_terminale));
                    }
                }
                catch (Exception exc)
                {
                    string v_messaggio = exc.Message;

                }

               
                try
                {
                    if (File.Exists(Path.Combine(spath, "visite." + Cl_Applicazione.Codice_terminale)))
                    {
                        z.Entries.Add(Path.Combine(spath, "visite." + Cl_Applicazione.Codice_terminale));
                        File.Delete(Path.Combine(spath, "visite." + Cl_Applicazione.Codice_terminale));
                    }
                }
                catch (Exception exc)
                {
                    string v_messaggio = exc.Message;

                }
                
                // A failure while closing is swallowed and sfile is still returned; Trasmetti then
                // checks that the archive file actually exists before uploading it.
                try
                {
                    z.Close();
                }
                catch
                { }

                // A non-null return means only that the archive was created; it may hold no
                // entries at all if none of the export files existed.
                return sfile;
            }
            catch (Exception err)
            {
                // Only failures outside the per-file try blocks end up here, chiefly z.Create
                // throwing; the caller treats null as a compression error.
                string messaggio = err.Message;
                return null;
            }


        }


        /// <summary>
        /// Certificate callback for the TLS connections, attached by Ricevi_BorsCapo and by
        /// Trasmetti when UseSSL is set.
        /// </summary>
        private static void Ftp_ValidatingCertificate(object sender, Rebex.Net.SslCertificateValidationEventArgs e)
        {
            string serverName = e.ServerName;
            Rebex.Security.Certificates.CertificateChain cc = e.CertificateChain;

            

            // Only the single host name written here can be accepted; a certificate from any other
            // server name is rejected at once.
            if (e.ServerName.Equals("ftp2.bravotix.example"))
            {
                DateTime dataexp = e.Certificate.GetExpirationDate();
                // Two checks must both pass: the expiration date must be later than today, and the
                // chain must validate for serverName with no relaxed options. A certificate
                // expiring today is therefore rejected.
                if (dataexp > System.DateTime.Today && cc.Validate(serverName, ValidationOptions.None).Valid)
                {
                    e.Accept();
                }
                else
                {
                    e.Reject();
                }

            }
            else
            {
                e.Reject();
            }
        }

        /// <summary>
        /// Downloads one named file from the login directory of the server into the rx folder and
        /// deletes it on the server; returns true even when the file is not there.
        /// </summary>
        public static bool Ricevi_DataSet_FromFTP(ref string msg, bool wifi, string snomefile)
        {

            string v_host_ftp = Cl_Applicazione.HostFTP;
            string v_User_ftp = "";
            string v_Password_ftp = "";
            msg = "";
            // With wifi the host becomes Host_wifi, but login still uses UserFTP and PasswordFTP,
            // and no subdirectory or company/backup switch is applied here.
            if (wifi)
            {
                v_host_ftp = Cl_Applicazione.Host_wifi;
                
            }
            // The call is refused only when host, user and password are all empty; any one of them
            // being set lets it go on to connect.
            if (v_host_ftp == "" && Cl_Applicazione.UserFTP == "" && Cl_Applicazione.PasswordFTP == "")
            {
                msg = "Parametri ftp non validi";
                return false;

            }
            Boolean trovati_files = true;
            string appFolder = Cl_Applicazione.spath_application;
            if (!Directory.Exists(Path.Combine(appFolder, "rx")))
            {
                Directory.CreateDirectory(Path.Combine(appFolder, "rx"));
            }

            // The local copy keeps the remote name, so a later download of the same name
            // overwrites it in rx.
            string slocalfile = Path.Combine(appFolder,"rx", snomefile);
            Ftp f = new Ftp();
            try
            {
                f.Connect(v_host_ftp);
                f.Login(Cl_Applicazione.UserFTP, Cl_Applicazione.PasswordFTP);

               
                // The remote file is deleted only after GetFile returns without throwing, so a
                // failed download leaves it on the server for the next attempt.
                if (f.FileExists(snomefile))
                {
                    f.GetFile(snomefile, slocalfile);
                    f.DeleteFile(snomefile);

                }

                // True here covers both a downloaded file and a missing one; callers must look in
                // rx to tell the two apart.
                return true;
            }
            catch (System.Exception err)
            {
                msg = err.Message;
                return false;
            }
            finally
            {
                // The finally runs on every return, including the early false from the catch, so
                // the connection is always closed and the client disposed.
                if (f != null)
                {
                    if (f.IsConnected)
                    {
                        f.Disconnect();
                    }
                    f.Dispose();
                    f = null;
                }
            }


        }



        /// <summary>
        /// Downloads the server's replies for this terminal: confirmations (siaordini_z), an update
        /// package (sede&lt;code&gt;.000), an inviocarichi file and, when asked, promotion,
        /// background and logo zips. The two ref flags report which of the first two arrived.
        /// </summary>
        public static bool Ricevi(ref string msg, bool wifi, ref bool ricevute_conferme, ref bool ricevuti_agg, bool ricevi_log)
        {
            // The flags are cleared first so that a caller reusing its variables never sees a
            // value left over from an earlier call.
            ricevute_conferme = false;
            ricevuti_agg = false;
            string v_User_ftp = "";
            string v_Password_ftp = "";
            msg = "";
            // Each mode's settings are checked separately, and a mode is refused only when its
            // host, user and password are all empty.
            if (wifi)
            {
                if (Cl_Applicazione.HostFTPWIFI == "" && Cl_Applicazione.UserFTPWIFI == "" && Cl_Applicazione.PasswordFTPWIFI == "")
                {
                    msg = "Parametri ftp wifi non validi";
                    return false;

                }
            }
            else
            {
                if (Cl_Applicazione.HostFTP == "" && Cl_Applicazione.UserFTP == "" && Cl_Applicazione.PasswordFTP == "")
                {
                    msg = "Parametri ftp non validi";
                    return false;

                }
            }

            // The default server settings are copied into locals so that the company and backup
            // switches below change only this call, not Cl_Applicazione.
            string v_host_ftp_alt = Cl_Applicazione.HostFTP;
            string v_User_ftp_alt = Cl_Applicazione.UserFTP;
            string v_Password_ftp_alt = Cl_Applicazione.PasswordFTP;
            string v_sottodir_ftp_alt = Cl_Applicazione.SottodirectoryFTP;
            Boolean v_rxtx = Cl_Applicazione.rxtx;

            // From dataFTPAziendale onward, and only when Societa contains the name tested here,
            // the company server replaces the default one. It is used only if its host, user and
            // password are all filled in; otherwise the default stays.
            if (DateTime.Today >= Cl_Applicazione.dataFTPAziendale && Cl_Applicazione.Societa.ToUpper().IndexOf("VELLAVIA") >= 0)
            {
                if (Cl_Applicazione.HostFTPAziendale != "" && Cl_Applicazione.UserFTPAziendale != "" && Cl_Applicazione.PasswordFTPAziendale != "")
                {
                    v_host_ftp_alt = Cl_Applicazione.HostFTPAziendale;
                    v_User_ftp_alt = Cl_Applicazione.UserFTPAziendale;
                    v_Password_ftp_alt = Cl_Applicazione.PasswordFTPAziendale;
                    v_sottodir_ftp_alt = Cl_Applicazione.SottodirectoryFTPAziendale;
                    v_rxtx = Cl_Applicazione.rxtxFTPAziendale;
                }
            }

            Boolean trovati_files = true;
            string appFolder = Cl_Applicazione.spath_application;
            // rx is created before any download, because GetFile writes into it.
            if (!Directory.Exists(Path.Combine(appFolder, "rx")))
            {
                Directory.CreateDirectory(Path.Combine(appFolder, "rx"));
            }
            string localFilename = "siaordini_z." + Cl_Applicazione.Codice_terminale;
            string localFilename1 = Path.Combine(appFolder, "rx", "siaordini_z." + Cl_Applicazione.Codice_terminale);
            // Any old confirmation file is removed first, so that a file present in rx after this
            // call can only have come from this download.
            if (System.IO.File.Exists(localFilename1))
            {
                System.IO.File.Delete(localFilename1);
            }

            Rebex.Net.Ftp f = new Rebex.Net.Ftp();
            // The backup switch applies only on the exact day data_attivazioneFTPSecondario, not
            // after it. On that day a trial connect to the chosen host is made, and the backup
            // settings replace it only if that connect throws.
            if (System.DateTime.Today == Cl_Applicazione.data_attivazioneFTPSecondario)
            {
                if (Cl_Applicazione.Societa.ToUpper().IndexOf("VELLAVIA") >= 0)
                {

                    if (Cl_Applicazione.FTP_BACKUP_HOST != "" && Cl_Applicazione.FTP_BACKUP_USERNAME != "" && Cl_Applicazione.FTP_BACKUP_PASSWORD != "")
                    {
                        try
                        {
                            // This probe uses the same client f that the real connection below
                            // uses, disconnecting it straight away.
                            f.Connect(v_host_ftp_alt);
                            f.Disconnect();

                        }
                        catch
                        {
                            v_host_ftp_alt = Cl_Applicazione.FTP_BACKUP_HOST;
                            v_User_ftp_alt = Cl_Applicazione.FTP_BACKUP_USERNAME;
                            v_Password_ftp_alt = Cl_Applicazione.FTP_BACKUP_PASSWORD;
                            v_sottodir_ftp_alt = Cl_Applicazione.FTP_BACKUP_SUBDIR;
                            v_rxtx = Cl_Applicazione.FTP_BACKUP_RXTX;

                        }
                    }


                }
            }
            try
            {
                try
                {
                    // With wifi the WIFI host is used, but the subdirectory and rxtx choice below
                    // still come from the default, company or backup settings picked above.
                    if (wifi)
                    {
                        f.Connect(Cl_Applicazione.HostFTPWIFI);
                    }
                    else
                    {
                        f.Connect(v_host_ftp_alt);
                    }
                }
                catch (System.Exception)
                {
                    msg = "Host ftp errato";
                    return false;

                }

                try
                {
                    if (wifi)
                    {
                        f.Login(Cl_Applicazione.UserFTPWIFI, Cl_Applicazione.PasswordFTPWIFI);
                    }
                    else
                    {
                        f.Login(v_User_ftp_alt, v_Password_ftp_alt);
                    }
                    // An empty subdirectory leaves the session in the login directory.
                    if (v_sottodir_ftp_alt != "")
                        f.ChangeDirectory(v_sottodir_ftp_alt);

                    // The confirmations file is deleted on the server only after it has been
                    // downloaded; ricevute_conferme is set only in that case.
                    if (f.FileExists(localFilename))
                    {
                        f.GetFile(localFilename, localFilename1);
                        f.DeleteFile(localFilename);
                        ricevute_conferme = true;
                    }


                    // The update package name puts the terminal code between "sede" and ".000";
                    // for terminal T01 it is sedeT01.000.
                    localFilename = "sede" + Cl_Applicazione.Codice_terminale + ".000";
                    localFilename1 = Path.Combine(appFolder, "rx", "sede" + Cl_Applicazione.Codice_terminale + ".000");

                    
                    // When rxtx is set, the server keeps outgoing files in a tx subfolder, so the
                    // session steps into it for the update package and inviocarichi.
                    if (v_rxtx)
                    {
                        f.ChangeDirectory("tx");
                    }

                    if (f.FileExists(localFilename))
                    {
                        f.GetFile(localFilename, localFilename1);
                        f.DeleteFile(localFilename);
                        ricevuti_agg = true;
                    }
                    // inviocarichi is fetched into rx like the others but sets no flag, so the
                    // caller learns of it only by finding the file.
                    if (f.FileExists("inviocarichi." + Cl_Applicazione.Codice_terminale))
                    {
                        f.GetFile("inviocarichi." + Cl_Applicazione.Codice_terminale, Path.Combine(appFolder, "rx", "inviocarichi." + Cl_Applicazione.Codice_terminale));
                        f.DeleteFile("inviocarichi." + Cl_Applicazione.Codice_terminale);
                    }

                    // Promotions, background and logo are fetched only when the caller asks for
                    // logs or PDF transmission is enabled.
                    if (ricevi_log || Cl_Applicazione.Trasmetti_PDF)
                    {
                        if (v_rxtx)
                        {
                            // Going back up undoes the earlier step into tx, so these zips are
                            // looked for in the subdirectory itself and not in tx.
                            f.ChangeDirectory("..");
                        }

                        // --------------------------- 27-02-2018 ---------------------------------------
                        // RECUPERO I FILES DELLE PROMOZIONI
                        localFilename = "promozioni_" + Cl_Applicazione.Codice_terminale + ".zip";
                        // These zips are saved in the app folder itself rather than rx, and are
                        // expanded there; DecomprimiFile then deletes each archive.
                        localFilename1 = Path.Combine(appFolder, "promozioni_" + Cl_Applicazione.Codice_terminale + ".zip");
                        if (f.FileExists(localFilename))
                        {
                            f.GetFile(localFilename, localFilename1);
                            f.DeleteFile(localFilename);
                            DecomprimiFile(appFolder, "promozioni_" + Cl_Applicazione.Codice_terminale + ".zip");

                        }
                        // RECUPEO LO SFONDO (SE DIVERSO DA null)
                        localFilename = "sfondo_" + Cl_Applicazione.Codice_terminale + ".zip";
                        localFilename1 = Path.Combine(appFolder, "sfondo_" + Cl_Applicazione.Codice_terminale + ".zip");
                        if (f.FileExists(localFilename))
                        {
                            f.GetFile(localFilename, localFilename1);
                            f.DeleteFile(localFilename);
                            DecomprimiFile(appFolder, "sfondo_" + Cl_Applicazione.Codice_terminale+ ".zip");
                            
                        }

                        // --------------------------- 27-02-2018 ---------------------------------------
                        // RECUPERO IL LOGO
                        localFilename = "logo_" + Cl_Applicazione.Codice_terminale + ".zip";
                        localFilename1 = Path.Combine(appFolder, "logo_" + Cl_Applicazione.Codice_terminale + ".zip");
                        if (f.FileExists(localFilename))
                        {
                            f.GetFile(localFilename, localFilename1);
                            f.DeleteFile(localFilename);
                            DecomprimiFile(appFolder, "logo_" + Cl_Applicazione.Codice_terminale + ".zip");

                        }
                    }

                     // True means the session completed, not that any file arrived; the ref flags
                     // carry that information.
                     return true;
                }
                catch (System.Exception err)
                {
                    msg = err.Message;
                    return false;
                }

            }
            finally
            {
                // Runs after every return inside the outer try, including the "Host ftp errato"
                // exit, so the client is always disconnected and disposed.
                if (f != null)
                {
                    if (f.IsConnected)
                    {
                        f.Disconnect();
                    }
                    f.Dispose();
                    f = null;
                }
            }


        }

        
        /// <summary>
        /// Reports whether the last transmission finished: false if tx holds any file matching
        /// age*.*, true if none does or tx does not exist.
        /// </summary>
        public static bool Verifica_Trasmissione()
        {
            bool result = true;
            string appFolder = Cl_Applicazione.spath_application;
            // A missing tx folder means nothing was ever prepared, so nothing can be pending.
            if (!Directory.Exists(Path.Combine(appFolder, "tx")))
            {
                return true;
            }
            // The pattern matches archives of any terminal and progressive; Trasmetti deletes each
            // archive only after a size-checked upload, so leftovers here mean an upload that did
            // not complete.
            string[] files = Directory.GetFiles(Path.Combine(appFolder, "tx"), "age*.*");

            for (int i = 0; i < files.Length; i++)
            {
                string sfile = files[i];

                    // The loop returns on its first pass, so the answer depends only on whether
                    // the array is empty.
                    return false;

            }
            return result;

        }


        /// <summary>
        /// Downloads capobors.&lt;terminal&gt; from the configured subdirectory into rx and deletes
        /// it on the server, optionally over explicit TLS with a client certificate.
        /// </summary>
        public static bool Ricevi_BorsCapo(ref string msg, bool wifi)
        {
            Boolean result = true; ;
            
            msg = "";
            if (wifi)
            {

                // With wifi only the check uses Host_wifi; the connection below always goes to
                // HostFTP with UserFTP and PasswordFTP.
                if (Cl_Applicazione.Host_wifi == "" && Cl_Applicazione.UserFTP == "" && Cl_Applicazione.PasswordFTP == "")
                {
                    msg = "Parametri ftp non validi";
                    return false;

                }
            }
            else
            {
                if (Cl_Applicazione.HostFTP == "" && Cl_Applicazione.UserFTP == "" && Cl_Applicazione.PasswordFTP == "")
                {
                    msg = "Parametri ftp non validi";
                    return false;

                }
            }
           
            Rebex.Net.Ftp f = new Rebex.Net.Ftp();
            try
            {
                try
                {
                    // With UseSSL the client certificate is loaded from bravotix_client.pfx in the
                    // app folder. The validation callback is attached before Connect, because the
                    // server certificate is checked during the TLS handshake.
                    if (Cl_Applicazione.UseSSL)
                    {
                        if (Cl_Applicazione.UseSSL)
                        {
                            Certificate cert = Certificate.LoadPfx(Path.Combine(Cl_Applicazione.spath_application, "bravotix_client.pfx"), "<PFX_PASSWORD>");
                            f.ValidatingCertificate += Ftp_ValidatingCertificate;
                            f.Settings.SslClientCertificateRequestHandler = CertificateRequestHandler.CreateRequestHandler(cert);
                        }

                        // Explicit mode connects in plain text and then upgrades to TLS. msg takes
                        // the string Connect returns and keeps it on success, because nothing
                        // later in this method clears it.
                        msg = f.Connect(Cl_Applicazione.HostFTP, SslMode.Explicit);
                    }
                    else
                    {
                        f.Connect(Cl_Applicazione.HostFTP);
                    }
                }
                catch (System.Exception)
                {
                    msg = "Host ftp errato";
                    return false;

                }

                try
                {
                    // Any failure from login onward, including a missing subdirectory, ends in the
                    // catch below with the exception text in msg.
                    f.Login(Cl_Applicazione.UserFTP, Cl_Applicazione.PasswordFTP);
                    if (Cl_Applicazione.SottodirectoryFTP != "")
                        f.ChangeDirectory(Cl_Applicazione.SottodirectoryFTP);

                    string appFolder = Cl_Applicazione.spath_application;
                    string localFilename = "capobors." + Cl_Applicazione.Codice_terminale;
                    string localFilename1 = Path.Combine(appFolder,"rx" ,localFilename);
                    string directoryPath = Path.Combine(appFolder, "rx");
                    if (!Directory.Exists(directoryPath))
                    {
                        Directory.CreateDirectory(directoryPath);
                    }

                    // Deleting only after GetFile succeeds leaves the file on the server if the
                    // download fails; a missing file is not an error and the method still returns
                    // true.
                    if (f.FileExists(localFilename))
                    {
                        f.GetFile(localFilename, Path.Combine(appFolder,"rx",localFilename));
                        f.DeleteFile(localFilename);
                    }
                    return result;
                }
                catch (System.Exception err)
                {
                    msg = err.Message;
                    return false;
                }

            }
            finally
            {
                if (f != null)
                {
                    if (f.IsConnected)
                    {
                        f.Disconnect();
                    }
                    f.Dispose();
                    f = null;
                }
            }

            
        }

        
        /// <summary>
        /// Packs PelvoVo2.sql from spath into tx/PelvoVo2.zip and returns that path, or null if the
        /// old zip cannot be deleted or the new one cannot be created.
        /// </summary>
        private static string Comprimi_DB(string spath)
        {
            string nomefile = "";



            // The archive name is fixed, so every call replaces the previous database archive.
            nomefile = Path.Combine(spath, "tx", "PelvoVo2.zip");


            if (!Directory.Exists(Path.Combine(spath, "tx")))
            {
                Directory.CreateDirectory(Path.Combine(spath, "tx"));
            }

            try
            {

                // The earlier archive is removed first so that Create starts from an empty file.
                if (File.Exists(nomefile))
                {
                    File.Delete(nomefile);
                }

                C1ZipFile z = new C1ZipFile();

                
                z.Create(nomefile);
                           

                try
                {
                    if (File.Exists(nomefile))
                    {
                        // The entry is the SQL file next to the tx folder, not inside it;
                        // Trasmetti calls this only after checking that this file exists.
                        z.Entries.Add(Path.Combine(spath, "PelvoVo2.sql"));
                    }
                }
                catch (Exception exc)
                {
                    string messaggio = exc.Message;

                }


            }
            catch (Exception err)
            {
                string messaggio = err.Message;
                return null;
            }

            // The path is returned even when adding the entry failed, since that error is only
            // caught locally.
            return nomefile;
        }


        /// <summary>
        /// Uploads one file to the login directory of HostFTP, named doc.pdf when pdf is true and
        /// firma.pcx otherwise, and returns false with the message on any exception.
        /// </summary>
        public static bool TrasmettiFileFirma(string sfile, bool pdf, ref string msg)
        {
            Rebex.Net.Ftp f = new Rebex.Net.Ftp();

            try
            {
                f.Connect(Cl_Applicazione.HostFTP);
                f.Login(Cl_Applicazione.UserFTP, Cl_Applicazione.PasswordFTP);

                // The remote name is fixed, so each upload overwrites the previous one on the
                // server.
                f.PutFile(sfile, pdf ? "doc.pdf" : "firma.pcx");

                return true;
            }
            catch (Rebex.Net.FtpException err)
            {
                msg = err.Message;
                return false;
            }
            catch (System.Exception err)
            {
                msg = err.Message;
                return false;
            }
        }


        /// <summary>
        /// Main send routine. It exports the terminal's data into tx and may push orders and
        /// payments to a web service, stopping if any is refused. It then zips the exports into
        /// age&lt;code&gt;.&lt;prog&gt;, optionally uploads or downloads the database archive, and
        /// uploads every pending age archive between creating and removing a remote UPLOAD marker.
        /// </summary>
        public static bool Trasmetti(ref string msg, ref string msgInc, bool wifi, bool solo_ordini, bool invia_db, bool ricevi_db)
        {
            string s_prog = "";
            string v_User_ftp = "";
            msg = "";
            msgInc = "";
            if (wifi)
            {
                if (Cl_Applicazione.HostFTPWIFI == "" && Cl_Applicazione.UserFTPWIFI == "" && Cl_Applicazione.PasswordFTPWIFI == "")
                {
                    msg = "Parametri ftp wifi non validi";
                    return false;

                }
            }
            else {
                if (Cl_Applicazione.HostFTP == "" && Cl_Applicazione.UserFTP == "" && Cl_Applicazione.PasswordFTP == "")
                {
                    msg = "Parametri ftp non validi";
                    return false;

                }
            }
            
            

            Boolean trovati_files = true;

            // The progressive from MyDatabase gives each transmission its own archive name, so
            // unsent archives from earlier runs are not overwritten.
            int i_prog = MyDatabase.Prossimo_Prog_Tra();
            s_prog = System.Convert.ToString(i_prog);

            // The loop left-pads with zeros to at least three digits: 7 becomes "007" and 42
            // becomes "042", while 1234 is left as it is.
            for (; s_prog.Length < 3; s_prog = "0" + s_prog)
            { }

            string appFolder = Cl_Applicazione.spath_application;
            
              // Loads are exported only for tentata vendita with TALBELIO set and no web service
              // configured; both null and empty s_webservice count as not configured.
              if (Cl_Applicazione.Obj_vendita.Abilita_Tentata_Vendita && Cl_Applicazione.TALBELIO)
            {
                if (Cl_Applicazione.s_webservice == "" || Cl_Applicazione.s_webservice == null)
                {
                    MyDatabase.Esporta_Carichi(Path.Combine(appFolder,"tx"));
                }
            }
            
            MyDatabase.Esporta_Versione(Path.Combine(appFolder,"tx"));
            List<DefinizioneTipi.WebOrdiniG7> Listordini = null;
            // Esporta_Ordini writes the orders file into tx and fills Listordini through the ref
            // parameter; the list may come back null, which skips the web-service step below.
            MyDatabase.Esporta_Ordini(Path.Combine(appFolder,"tx"), solo_ordini, ref Listordini);

            // With Trasmetti_PDF, orders go first to the web service, and each one the service
            // answers with OK is moved to history by its order number before any file is zipped.
            if (Cl_Applicazione.Trasmetti_PDF)
            {
                if (Listordini != null)
                {
                    ApiServizio.clsApiServizio cls_apiServizio = new ApiServizio.clsApiServizio();
                    if (Listordini.Count() > 0)
                    {
                        List<DefinizioneTipi.WebOrdiniG7tResponse> ListWebOrdiniG7tResponse =
                        cls_apiServizio.InvokeWebService_ListWebOrdG7(Listordini);

                        if (ListWebOrdiniG7tResponse != null && ListWebOrdiniG7tResponse.Count > 0)
                        {
                            foreach (DefinizioneTipi.WebOrdiniG7tResponse WebOrdiniG7tResponse in ListWebOrdiniG7tResponse)
                            {
                                // Any reply other than OK, in any letter case, marks the batch as
                                // failed, but the loop goes on so that every accepted order is
                                // still moved to history.
                                if (WebOrdiniG7tResponse.Result != null && WebOrdiniG7tResponse.Result.ToUpper() == "OK")
                                {
                                    MyDatabase.Storicizza_Ord(WebOrdiniG7tResponse.NumeroOrdine);

                                }
                                else
                                {
                                    // A non-empty msg makes the method return false below, before
                                    // zipping or uploading, so the user is asked to repeat the
                                    // transmission.
                                    msg = "ATTENZIONE DOCUMENTI NON TRASMESSI RIPETERE LA TRASMISSIONE";

                                }
                            }
                        }
                        else
                        {
                            msg = "ATTENZIONE DOCUMENTI NON TRASMESSI RIPETERE LA TRASMISSIONE";

                        }

                        if (msg != "")
                        {
                            return false;
                        }
                    }
                }
                    

            }

            // This history step with "0" runs whenever Trasmetti_PDF is set, including when the
            // order list was null or empty.
            if (Cl_Applicazione.Trasmetti_PDF)
            {
                MyDatabase.Storicizza_Ord("0");
            }

            // Payments, stock and open items are exported only for a full transmission; with
            // solo_ordini only orders and the other files above are sent.
            if (!solo_ordini)
            {
                List<DefinizioneTipi.WebIncassiG7> Listincassi = null;
                MyDatabase.Esporta_Incassi(Path.Combine(appFolder,"tx"), ref Listincassi);

                if (Cl_Applicazione.Trasmetti_PDF)
                {
                    if (Listincassi != null)
                    {
                        ApiServizio.clsApiServizio cls_apiServizio = new ApiServizio.clsApiServizio();
                        if (Listincassi.Count() > 0)
                        {
                            List<DefinizioneTipi.WebIncassiG7tResponse> ListWebIncassiG7tResponse =
                            cls_apiServizio.InvokeWebService_ListIncassiG7(Listincassi);

                            if (ListWebIncassiG7tResponse != null && ListWebIncassiG7tResponse.Count > 0)
                            {
                                foreach (DefinizioneTipi.WebIncassiG7tResponse WebIncassiG7tResponse in ListWebIncassiG7tResponse)
                                {
                                    // The same rule as for orders applies here, but a failure goes
                                    // into msgInc, so the caller can tell a payments failure from
                                    // an orders one.
                                    if (WebIncassiG7tResponse.Result != null && WebIncassiG7tResponse.Result.ToUpper() == "OK")
                                    {
                                        MyDatabase.Storicizza_Incassi(WebIncassiG7tResponse);

                                    }
                                    else
                                    {
                                        msgInc = "ATTENZIONE!!!! INCASSI NON TRASMESSI RIPETERE LA TRASMISSIONE";

                                    }
                                }
                            }
                            else
                            {
                                msgInc = "ATTENZIONE!!!! INCASSI NON TRASMESSI RIPETERE LA TRASMISSIONE";

                            }
                            // A payments failure also stops the method before anything is zipped,
                            // with msg left empty.
                            if (msgInc != "")
                            {
                                return false;
                            }
                        }
                    }
                }

                // Stock is exported only for tentata vendita and when none of the company flags or
                // Societa names tested here apply.
                if (Cl_Applicazione.Obj_vendita != null && Cl_Applicazione.Obj_vendita.Abilita_Tentata_Vendita)
                {
                    if (!Cl_Applicazione.TALBELIO && ! Cl_Applicazione.VELLAVIA && !Cl_Applicazione.BRIVAVO && Cl_Applicazione.Societa.ToUpper().IndexOf("VERDI CARLO") < 0 && Cl_Applicazione.Societa.ToUpper().IndexOf("EVLAREL") < 0)
                    {
                        MyDatabase.Esporta_Giaci(Path.Combine(appFolder,"tx"));
                    }
                }
                // Open items are exported for full transmissions unless VELLAVIA or BRIVAVO is set
                // or Societa contains one of the names tested here; the test does not depend on
                // tentata vendita.
                if (!Cl_Applicazione.VELLAVIA && Cl_Applicazione.Societa.ToUpper().IndexOf("VERDI CARLO") < 0 && !Cl_Applicazione.BRIVAVO && Cl_Applicazione.Societa.ToUpper().IndexOf("EVLAREL") < 0)
                {
                    MyDatabase.Esporta_Partite(Path.Combine(appFolder,"tx"));
                }
            }

            

            // Questionnaires are exported only when Gestione_Distributori is set, and for both
            // full and orders-only transmissions.
            if (Cl_Applicazione.Gestione_Distributori)
            {
                Cl_Applicazione.Esporta_Questionari(Path.Combine(appFolder, "tx"));
            }

            // COMPRIMO IL FILE
            if (Comprimiidati(Path.Combine(appFolder, "tx"), "age" + Cl_Applicazione.Codice_terminale + "." + s_prog) == null)
            {
                msg = "Errore nella compressione della trasmissione";
                return false;
            }

            // Comprimiidati can return the name even when closing the archive failed, so the
            // file's existence is checked separately.
            if (!File.Exists(Path.Combine(appFolder, "tx", "age" + Cl_Applicazione.Codice_terminale + "." + s_prog)))
            {
                msg = "Errore nella compressione files";
                return false;
            }

            // For terminal T01 and progressive 7 this path ends in tx/ageT01.007.
            string localName = Path.Combine(appFolder, "tx", "age" + Cl_Applicazione.Codice_terminale + "." + s_prog);


            if (!File.Exists(localName))
            {
                msg = "Errore preparazione file da trasmettere ";
                return false;
            }

            // The server choice below repeats Ricevi's rules: default, then the company server
            // from dataFTPAziendale, then on data_attivazioneFTPSecondario the backup if a probe
            // connect fails. All values are kept in locals.
            string v_User_ftp_alt = Cl_Applicazione.UserFTP;
            string v_Password_ftp_alt = Cl_Applicazione.PasswordFTP;
            string v_sottodir_ftp_alt = Cl_Applicazione.SottodirectoryFTP;
            bool v_rxtx = Cl_Applicazione.rxtx;
            string v_host_ftp_alt = Cl_Applicazione.HostFTP;

            Rebex.Net.Ftp f = new Rebex.Net.Ftp();

            if (DateTime.Today >= Cl_Applicazione.dataFTPAziendale && Cl_Applicazione.Societa.ToUpper().IndexOf("VELLAVIA") >= 0)
            {
                if (Cl_Applicazione.HostFTPAziendale != "" && Cl_Applicazione.UserFTPAziendale != "" && Cl_Applicazione.PasswordFTPAziendale != "")
                {
                    v_host_ftp_alt = Cl_Applicazione.HostFTPAziendale;
                    v_User_ftp_alt = Cl_Applicazione.UserFTPAziendale;
                    v_Password_ftp_alt = Cl_Applicazione.PasswordFTPAziendale;
                    v_sottodir_ftp_alt = Cl_Applicazione.SottodirectoryFTPAziendale;
                    v_rxtx = Cl_Applicazione.rxtxFTPAziendale;
                }
            }
            if (System.DateTime.Today == Cl_Applicazione.data_attivazioneFTPSecondario)
            {
                if (Cl_Applicazione.Societa.ToUpper().IndexOf("VELLAVIA") >= 0)
                {

                    if (Cl_Applicazione.FTP_BACKUP_HOST != "" && Cl_Applicazione.FTP_BACKUP_USERNAME != "" && Cl_Applicazione.FTP_BACKUP_PASSWORD != "")
                    {
                        try
                        {
                            f.Connect(v_host_ftp_alt);
                            f.Disconnect();

                        }
                        catch
                        {
                            v_host_ftp_alt = Cl_Applicazione.FTP_BACKUP_HOST;
                            v_User_ftp_alt = Cl_Applicazione.FTP_BACKUP_USERNAME;
                            v_Password_ftp_alt = Cl_Applicazione.FTP_BACKUP_PASSWORD;
                            v_sottodir_ftp_alt = Cl_Applicazione.FTP_BACKUP_SUBDIR;
                            v_rxtx = Cl_Applicazione.FTP_BACKUP_RXTX;

                        }
                    }


                }
            }
            try
            {

                try
                {
                    // With UseSSL the connection always goes to HostFTP on port 21 in explicit TLS
                    // mode. The wifi host and the company or backup host are then ignored, though
                    // the login below still uses them.
                    if (Cl_Applicazione.UseSSL)
                    {
                        if (Cl_Applicazione.UseSSL)
                        {
                            // Unlike Ricevi_BorsCapo, which reads the certificate from the app
                            // folder, this path loads the client certificate from the public DCIM
                            // folder.
                            var dcim = Android.OS.Environment.GetExternalStoragePublicDirectory(Android.OS.Environment.DirectoryDcim).AbsolutePath;
                            String s_dcim = dcim.ToString();
                            Certificate cert = Certificate.LoadPfx(Path.Combine(s_dcim, "bravotix_client.pfx"), "<PFX_PASSWORD>");

                            f.ValidatingCertificate += Ftp_ValidatingCertificate;
                            f.Settings.SslClientCertificateRequestHandler = CertificateRequestHandler.CreateRequestHandler(cert);
                        }

                        // msg takes the string returned by Connect and keeps it after a successful
                        // transmission.
                        msg = f.Connect(Cl_Applicazione.HostFTP, 21, SslMode.Explicit);
                    }
                    else
                    {
                        // In the plain-text path an FtpException from Connect returns its own
                        // message; any other exception reaches the outer catch and becomes "Host
                        // ftp errato".
                        try
                        {

                            if (wifi)
                            {
                                f.Connect(Cl_Applicazione.HostFTPWIFI);
                            }
                            else
                            {
                                f.Connect(v_host_ftp_alt);
                            }
                        }
                        catch (Rebex.Net.FtpException err)
                        {
                            msg = err.Message;
                            return false;
                        }
                    }


                }
                catch (System.Exception)
                {
                    msg = "Host ftp errato";
                    return false;

                }

                // From here on only FtpException is caught; other exceptions, such as local file
                // errors, leave the method, but the finally still closes the connection.
                try
                {
                    if (wifi)
                    {
                        f.Login(Cl_Applicazione.UserFTPWIFI, Cl_Applicazione.PasswordFTPWIFI);
                    }
                    else
                    {
                        f.Login(v_User_ftp_alt, v_Password_ftp_alt);
                    }

                    // The database archive is uploaded before the subdirectory change, so it lands
                    // in the login directory; it is sent only when PelvoVo2.sql exists in the app
                    // folder.
                    if (invia_db)
                    {

                        if (File.Exists(Path.Combine(appFolder, "PelvoVo2.sql")))
                        {

                            Comprimi_DB(appFolder);

                            // The local name is tx/PelvoVo2.zip, which Comprimi_DB builds; the
                            // remote name adds _T and the terminal code.
                            f.PutFile(Path.Combine(appFolder, "tx", "PelvoVo2.zip"), "PelvoVo2_T" + Cl_Applicazione.Codice_terminale + ".zip");
                            File.Delete(Path.Combine(appFolder, "PelvoVo2_T" + Cl_Applicazione.Codice_terminale + ".zip"));
                        }
                    }

                    if (v_sottodir_ftp_alt != "")
                        f.ChangeDirectory(v_sottodir_ftp_alt);

                    // The downloaded database zip comes from the subdirectory. It is expanded into
                    // the app folder and the local copy deleted, and the server copy is deleted
                    // right after download.
                    if (ricevi_db)
                    {

                        if (f.FileExists("PelvoVo2_" + Cl_Applicazione.Codice_terminale + ".zip"))
                        {
                            f.GetFile("PelvoVo2_" + Cl_Applicazione.Codice_terminale + ".zip", Path.Combine(appFolder, "PelvoVo2_" + Cl_Applicazione.Codice_terminale + ".zip"));
                            f.DeleteFile("PelvoVo2_" + Cl_Applicazione.Codice_terminale + ".zip");
                        }

                        if (File.Exists(Path.Combine(appFolder, "PelvoVo2_"+ Cl_Applicazione.Codice_terminale + ".zip")))
                        {
                            DecomprimiFile(appFolder, Path.Combine(appFolder, "PelvoVo2_" + Cl_Applicazione.Codice_terminale + ".zip"));
                            File.Delete(Path.Combine(appFolder, "PelvoVo2_" + Cl_Applicazione.Codice_terminale + ".zip"));
                        }


                    }


                    




                    // With rxtx set, incoming files on the server live in an rx subfolder, so
                    // uploads go there.
                    if (v_rxtx)
                    {
                        f.ChangeDirectory("rx");
                    }

                    // The UPLOAD marker is an empty file created once and kept in tx between runs.
                    // It is uploaded before the data archives and deleted on the server after
                    // them, so its presence there shows an upload still under way.
                    if (!File.Exists(Path.Combine(appFolder, "tx", "UPLOAD." + Cl_Applicazione.Codice_terminale)))
                    {
                        System.IO.StreamWriter sr = new System.IO.StreamWriter(Path.Combine(appFolder, "tx", "UPLOAD." + Cl_Applicazione.Codice_terminale), false);
                        sr.Close();
                    }

                    if (File.Exists(Path.Combine(appFolder, "tx", "UPLOAD." + Cl_Applicazione.Codice_terminale)))
                    {

                        f.PutFile(Path.Combine(appFolder, "tx", "UPLOAD." + Cl_Applicazione.Codice_terminale), "UPLOAD." + Cl_Applicazione.Codice_terminale);

                    }

           



                    System.IO.FileInfo fi = null;

                    string sRemote = "";
                    // The loop below takes every age<code>.* archive in tx, including ones left by
                    // earlier failed runs, so pending transmissions are resent together with the
                    // new one.
                    long llocalfilesize = 0;

                    // TRASMETTO I FILES DELL'UTENTE
                    foreach (string sfile in System.IO.Directory.GetFiles(Path.Combine(appFolder, "tx"), "age" + Cl_Applicazione.Codice_terminale + ".*"))
                    {


                        fi = new System.IO.FileInfo(sfile);
                        sRemote = fi.Name;
                        llocalfilesize = fi.Length;
                        fi = null;
                        f.PutFile(sfile, sRemote);
                        // The local archive is deleted only when the remote length equals the
                        // local one; a short or failed upload leaves it in tx, where
                        // Verifica_Trasmissione will find it.
                        if (f.GetFileLength(sRemote) == llocalfilesize)
                        {
                            System.IO.File.Delete(sfile);
                        }

                    }



                    // The marker is removed only after all archives were put; if a PutFile throws,
                    // the method returns false and the marker stays on the server.
                    f.DeleteFile("UPLOAD." + Cl_Applicazione.Codice_terminale);
                    invia_db = true;
                     return true;
                }
                catch (Rebex.Net.FtpException err)
                {
                    msg = err.Message;
                    return false;
                }

            }
            finally
            {
                // Disconnects and disposes on every exit from the outer try, including the early
                // returns after connect errors.
                if (f != null)
                {
                    if (f.IsConnected)
                    {
                        f.Disconnect();
                    }
                    f.Dispose();
                    f = null;
                }
            }
        }

        /// <summary>
        /// Downloads the terminal's APK update into the public DCIM folder and deletes it on the
        /// server, returning the local path, or an empty string when there is no update or on any
        /// error.
        /// </summary>
        public static string Ricevi_Agg_Software(ref string msg, bool wifi)
        {
            msg = "";
            string nomefile = "";
            if (wifi)
            {
                if (Cl_Applicazione.HostFTPWIFI == "" && Cl_Applicazione.UserFTPWIFI == "" && Cl_Applicazione.PasswordFTPWIFI == "")
                {
                    msg = "Parametri ftp wifi non validi";
                    return "";

                }
            }
            else
            {
                if (Cl_Applicazione.HostFTP == "" && Cl_Applicazione.UserFTP == "" && Cl_Applicazione.PasswordFTP == "")
                {
                    msg = "Parametri ftp non validi";
                    return "";

                }
            }
            
            
            string appFolder = Cl_Applicazione.spath_application;
            // The remote and local names both carry the terminal code, for example
            // PelvoVo.PelvoVo._T01.apk for terminal T01.
            string spath_apk = "PelvoVo.PelvoVo._" + Cl_Applicazione.Codice_terminale + ".apk";
            // DCIM is created if missing, because GetFile needs the folder to exist.
            var dcim = Android.OS.Environment.GetExternalStoragePublicDirectory(Android.OS.Environment.DirectoryDcim).AbsolutePath;
            if (!Directory.Exists(dcim.ToString()))
            {
                Directory.CreateDirectory(dcim.ToString());
            }

            string nomefile_target = Path.Combine(dcim.ToString(), spath_apk);
            String appDir = Path.Combine(dcim.ToString());


            Rebex.Net.Ftp f = new Rebex.Net.Ftp();
            string v_host_ftp = Cl_Applicazione.HostFTP;
            msg = "";
            string v_User_ftp_alt = Cl_Applicazione.UserFTP;
            string v_Password_ftp_alt = Cl_Applicazione.PasswordFTP;
            string v_sottodir_ftp_alt = Cl_Applicazione.SottodirectoryFTP;
            bool v_rxtx = Cl_Applicazione.rxtx;

            if (f == null)
            {
                f = new Rebex.Net.Ftp();

            }
            // This applies the same company-server rule as Ricevi, with the date and Societa tests
            // nested instead of joined.
            if (System.DateTime.Today >= Cl_Applicazione.dataFTPAziendale)
            {

                if (Cl_Applicazione.Societa.ToUpper().IndexOf("VELLAVIA") >= 0)
                {
                    if (Cl_Applicazione.HostFTPAziendale != "" && Cl_Applicazione.UserFTPAziendale != "" && Cl_Applicazione.PasswordFTPAziendale != "")
                    {
                        v_host_ftp = Cl_Applicazione.HostFTPAziendale;
                        v_User_ftp_alt = Cl_Applicazione.UserFTPAziendale;
                        v_Password_ftp_alt = Cl_Applicazione.PasswordFTPAziendale;
                        v_sottodir_ftp_alt = Cl_Applicazione.SottodirectoryFTPAziendale;
                        v_rxtx = Cl_Applicazione.rxtxFTPAziendale;
                    }
                }
            }
            // On the backup day, a failing probe to the chosen host switches every setting to the
            // backup server before the real connect.
            if (System.DateTime.Today == Cl_Applicazione.data_attivazioneFTPSecondario)
            {
                if (Cl_Applicazione.Societa.ToUpper().IndexOf("VELLAVIA") >= 0)
                {

                    if (Cl_Applicazione.FTP_BACKUP_HOST != "" && Cl_Applicazione.FTP_BACKUP_USERNAME != "" && Cl_Applicazione.FTP_BACKUP_PASSWORD != "")
                    {
                        try
                        {
                            f.Connect(v_host_ftp);
                            f.Disconnect();

                        }
                        catch
                        {
                            v_host_ftp = Cl_Applicazione.FTP_BACKUP_HOST;
                            v_User_ftp_alt = Cl_Applicazione.FTP_BACKUP_USERNAME;
                            v_Password_ftp_alt = Cl_Applicazione.FTP_BACKUP_PASSWORD;
                            v_sottodir_ftp_alt = Cl_Applicazione.FTP_BACKUP_SUBDIR;
                            v_rxtx = Cl_Applicazione.FTP_BACKUP_RXTX;

                        }
                    }

                    
                }
            }
            try
            {
                // A connect failure goes to the outer catch with the exception text, instead of
                // the fixed "Host ftp errato" text the other methods use.
                if (wifi)
                {
                    f.Connect(Cl_Applicazione.HostFTPWIFI);
                }
                else
                {
                    f.Connect(v_host_ftp);
                }
                try
                {
                    if (wifi)
                    {
                        f.Login(Cl_Applicazione.UserFTPWIFI, Cl_Applicazione.PasswordFTPWIFI);
                    }
                    else
                    {
                        f.Login(v_User_ftp_alt, v_Password_ftp_alt);
                    }
                    if (v_sottodir_ftp_alt != "")
                        f.ChangeDirectory(v_sottodir_ftp_alt);

                    // With rxtx set the APK is looked for in the server's tx subfolder, like the
                    // update package in Ricevi.
                    if (v_rxtx)
                    {
                        f.ChangeDirectory("tx");
                    }


                    if (f.FileExists(spath_apk))
                    {
                        f.GetFile(spath_apk, nomefile_target);
                        f.DeleteFile(spath_apk);
                        // The path is returned only if the file is on disk after the download, so
                        // an empty result means either no update or a failed save.
                        if (System.IO.File.Exists(nomefile_target))
                        {
                            nomefile = nomefile_target;
                        }

                    }
                    return nomefile;
                }
                catch (System.Exception err)
                {
                    msg = err.Message;
                    return "";
                }

            }
            catch (System.Exception err)
            {
                msg = err.Message;
                return "";
            }
            finally
            {
                if (f != null)
                {
                    if (f.IsConnected)
                    {
                        f.Disconnect();
                    }
                    f.Dispose();
                    f = null;
                }
            }

        }

        /// <summary>
        /// Opens and logs in the caller's FTP client with the same server choice as the other
        /// methods, then steps into the subdirectory and its foto folder. The connection is left
        /// open for the caller to use.
        /// </summary>
        public static bool Riconnetti(ref string msg,bool wifi,ref Rebex.Net.Ftp ftp_conn)
        {
            string v_host_ftp = Cl_Applicazione.HostFTP;
            if (wifi)
            {
                v_host_ftp = Cl_Applicazione.HostFTPWIFI;
            }
            msg = "";
            string v_User_ftp = Cl_Applicazione.UserFTP;
            string v_Password_ftp = Cl_Applicazione.PasswordFTP;
            string v_sottodir_ftp_alt = Cl_Applicazione.SottodirectoryFTP;
            bool v_rxtx = Cl_Applicazione.rxtx;

            // A client is created only if the caller passed null; an existing one is reused as it
            // is.
            if (ftp_conn == null)
            {
                ftp_conn = new Rebex.Net.Ftp();
                
            }

            // The company server can replace the wifi host chosen above, but when wifi is set the
            // connect below still uses HostFTPWIFI directly.
            if (System.DateTime.Today >= Cl_Applicazione.dataFTPAziendale && Cl_Applicazione.Societa.ToUpper().IndexOf("VELLAVIA") >= 0)
            {
                if (Cl_Applicazione.HostFTPAziendale != "" && Cl_Applicazione.UserFTPAziendale != "" && Cl_Applicazione.PasswordFTPAziendale != "")
                {
                    v_host_ftp = Cl_Applicazione.HostFTPAziendale;
                    v_User_ftp = Cl_Applicazione.UserFTPAziendale;
                    v_Password_ftp = Cl_Applicazione.PasswordFTPAziendale;
                    v_sottodir_ftp_alt = Cl_Applicazione.SottodirectoryFTPAziendale;
                    v_rxtx = Cl_Applicazione.rxtxFTPAziendale;
                }
            }

            // The backup probe uses the caller's client itself and disconnects it again before the
            // real connect.
            if (System.DateTime.Today == Cl_Applicazione.data_attivazioneFTPSecondario)
            {
                if (Cl_Applicazione.Societa.ToUpper().IndexOf("VELLAVIA") >= 0)
                {

                    if (Cl_Applicazione.FTP_BACKUP_HOST != "" && Cl_Applicazione.FTP_BACKUP_USERNAME != "" && Cl_Applicazione.FTP_BACKUP_PASSWORD != "")
                    {
                        try
                        {
                            ftp_conn.Connect(v_host_ftp);
                            ftp_conn.Disconnect();

                        }
                        catch
                        {
                            v_host_ftp = Cl_Applicazione.FTP_BACKUP_HOST;
                            v_User_ftp = Cl_Applicazione.FTP_BACKUP_USERNAME;
                            v_Password_ftp = Cl_Applicazione.FTP_BACKUP_PASSWORD;
                            v_sottodir_ftp_alt = Cl_Applicazione.FTP_BACKUP_SUBDIR;
                            v_rxtx = Cl_Applicazione.FTP_BACKUP_RXTX;

                        }
                    }


                }
            }

            // The settings check comes after the probe, so on the backup day a connect attempt can
            // happen even when this check then refuses the call.
            if (wifi)
            {
                if (Cl_Applicazione.HostFTPWIFI == "" && Cl_Applicazione.UserFTPWIFI == "" && Cl_Applicazione.PasswordFTPWIFI == "")
                {
                    msg = "Parametri ftp wifi non validi";
                    return false;

                }
            }
            else
            {
                if (Cl_Applicazione.HostFTP == "" && Cl_Applicazione.UserFTP == "" && Cl_Applicazione.PasswordFTP == "")
                {
                    msg = "Parametri ftp non validi";
                    return false;

                }
            }

            try
            {
                if (wifi)
                {
                    ftp_conn.Connect(Cl_Applicazione.HostFTPWIFI);
                }
                else
                {
                    ftp_conn.Connect(v_host_ftp);
                }
            }
            catch (System.Exception)
            {
                msg = "Host ftp errato";
                return false;

            }

            try
            {
                if (wifi)
                {
                    ftp_conn.Login(Cl_Applicazione.UserFTPWIFI, Cl_Applicazione.PasswordFTPWIFI);
                }
                else
                {
                    ftp_conn.Login(v_User_ftp, v_Password_ftp);
                }
                if (v_sottodir_ftp_alt != "")
                    ftp_conn.ChangeDirectory(v_sottodir_ftp_alt);

                // Changing to foto is part of success: if the folder is missing, the catch returns
                // false and the client stays connected.
                ftp_conn.ChangeDirectory("foto");

                // The connection is not closed here; the caller owns ftp_conn and must disconnect
                // it.
                return true;
            }
            catch (System.Exception err)
            {
                msg = err.Message;
                return false;
            }
        }
        
        /// <summary>
        /// Builds the local name for a downloaded photo file by reordering characters 5 to 12 of
        /// the remote name. Names of 14 characters or fewer are returned unchanged.
        /// </summary>
        private static string f_str_file(string ssfile)
        {
            string slocalfile = ssfile;
            if (slocalfile.Length > 14)
            {
                // The parts are characters 0–4, then 9–12, then 7–8, then 5–6, then up to ten
                // characters from index 13. For FOTO_11223344.txt this gives FOTO_33442211.txt;
                // anything after index 22 is dropped.
                slocalfile = slocalfile.Substring(0, 5) + slocalfile.Substring(9, 4) + slocalfile.Substring(7, 2) + ssfile.Substring(5, 2) + ssfile.Substring(13, Math.Min(10, ssfile.Length - 13));
            }
            return slocalfile;
        }

        /// <summary>
        /// Connects, downloads the remote photo files into the catalogue folder under DCIM with
        /// renamed names, and returns those names. It returns an empty list when the settings are
        /// missing and null on connect or FTP errors, leaving ftp_conn connected inside the foto
        /// folder.
        /// </summary>
        public static List<string> SincronizzaCatalogo(ref string msg, bool wifi, ref Rebex.Net.Ftp ftp_conn)
        {
            List<string> lista = new List<string>();
            string v_host_ftp = Cl_Applicazione.HostFTP;
            if (wifi)
            {
                v_host_ftp = Cl_Applicazione.HostFTPWIFI;
            }
            msg = "";
            if (wifi)
            {
                if (Cl_Applicazione.HostFTPWIFI == "" && Cl_Applicazione.UserFTPWIFI == "" && Cl_Applicazione.PasswordFTPWIFI == "")
                {
                    msg = "Parametri ftp wifi non validi";
                    // An empty list, not null, signals the settings failure; callers must also
                    // read msg to tell it apart from an empty catalogue.
                    return lista;

                }
            }
            else
            {
                if (Cl_Applicazione.HostFTP == "" && Cl_Applicazione.UserFTP == "" && Cl_Applicazione.PasswordFTP == "")
                {
                    msg = "Parametri ftp non validi";
                    return lista;

                }
            }
            
            string appFolder = Cl_Applicazione.spath_application;
            string nomefile = "foto_*." + Cl_Applicazione.Codice_terminale;
            string target = Path.Combine(appFolder, "foto", nomefile);
            string targetfold = Path.Combine(appFolder, "foto");

            var pathToCheck = Android.OS.Environment.GetExternalStoragePublicDirectory(Android.OS.Environment.DirectoryDcim).AbsolutePath;
            String appDir = pathToCheck.ToString();
            // Downloads go to DCIM/<spath_catalogo>, not to the app's foto folder; the foto folder
            // is only created below.
            String appDir1 = Path.Combine(appDir, Cl_Applicazione.spath_catalogo);


            // A new client replaces whatever the caller passed in, so the null check below never
            // creates another one.
            ftp_conn = new Ftp();
            string v_User_ftp = Cl_Applicazione.UserFTP;
            string v_Password_ftp = Cl_Applicazione.PasswordFTP;
            string v_sottodir_ftp_alt = Cl_Applicazione.SottodirectoryFTP;
            bool v_rxtx = Cl_Applicazione.rxtx;

            if (ftp_conn == null)
            {
                ftp_conn = new Rebex.Net.Ftp();

            }

            // The same company and backup rules as Riconnetti pick v_host_ftp; the connect below
            // always uses it, so with wifi it is HostFTPWIFI unless one of those rules replaced
            // it.
            if (System.DateTime.Today >= Cl_Applicazione.dataFTPAziendale && Cl_Applicazione.Societa.ToUpper().IndexOf("VELLAVIA") >= 0)
            {
                if (Cl_Applicazione.HostFTPAziendale != "" && Cl_Applicazione.UserFTPAziendale != "" && Cl_Applicazione.PasswordFTPAziendale != "")
                {
                    v_host_ftp = Cl_Applicazione.HostFTPAziendale;
                    v_User_ftp = Cl_Applicazione.UserFTPAziendale;
                    v_Password_ftp = Cl_Applicazione.PasswordFTPAziendale;
                    v_sottodir_ftp_alt = Cl_Applicazione.SottodirectoryFTPAziendale;
                    v_rxtx = Cl_Applicazione.rxtxFTPAziendale;
                }
            }

            if (System.DateTime.Today == Cl_Applicazione.data_attivazioneFTPSecondario)
            {
                if (Cl_Applicazione.Societa.ToUpper().IndexOf("VELLAVIA") >= 0)
                {

                    if (Cl_Applicazione.FTP_BACKUP_HOST != "" && Cl_Applicazione.FTP_BACKUP_USERNAME != "" && Cl_Applicazione.FTP_BACKUP_PASSWORD != "")
                    {
                        try
                        {
                            ftp_conn.Connect(v_host_ftp);
                            ftp_conn.Disconnect();

                        }
                        catch
                        {
                            v_host_ftp = Cl_Applicazione.FTP_BACKUP_HOST;
                            v_User_ftp = Cl_Applicazione.FTP_BACKUP_USERNAME;
                            v_Password_ftp = Cl_Applicazione.FTP_BACKUP_PASSWORD;
                            v_sottodir_ftp_alt = Cl_Applicazione.FTP_BACKUP_SUBDIR;
                            v_rxtx = Cl_Applicazione.FTP_BACKUP_RXTX;

                        }
                    }


                }
            }

            bool trovati_files = false;

            try
            {
                // The login below uses the WIFI credentials when wifi is set, even if the host was
                // switched to the company or backup server.
                ftp_conn.Connect(v_host_ftp);
            }
            catch (System.Exception)
            {
                msg = "Host ftp errato";
                // null here, as for FTP errors, tells the caller the connection failed.
                return null;

            }

            try
            {
                if (wifi)
                {
                    ftp_conn.Login(Cl_Applicazione.UserFTPWIFI, Cl_Applicazione.PasswordFTPWIFI);
                }
                else
                {
                    ftp_conn.Login(v_User_ftp, v_Password_ftp);
                }
                


                Rebex.Net.FtpItemCollection list_file = null;

                if (!Directory.Exists(Path.Combine(appFolder, "foto")))
                {
                    Directory.CreateDirectory(Path.Combine(appFolder, "foto"));
                }

                string localFilename = "";
                // With a subdirectory, the listing takes every file whose name contains FOTO_ in
                // any letter case. Without one, it takes only names matching Foto_*.txt in the
                // current directory.
                if (v_sottodir_ftp_alt.Trim() != "")
                {
                    // The listing is taken by path before changing into the folder, so GetFile can
                    // then fetch each item by its bare name.
                    list_file = ftp_conn.GetItems(v_sottodir_ftp_alt);
                    if (v_sottodir_ftp_alt != "")
                        ftp_conn.ChangeDirectory(v_sottodir_ftp_alt);


                    foreach (Rebex.Net.FtpItem FtpItem in list_file)
                    {
                        if (FtpItem.IsFile && FtpItem.Name.ToUpper().IndexOf("FOTO_") >= 0)
                        {
                            lista.Add(f_str_file(FtpItem.Name));

                            // The list and the local file use the same renamed name from
                            // f_str_file; the remote file is not deleted, so each call downloads
                            // the whole catalogue again.
                            localFilename = Path.Combine(appDir1, f_str_file(FtpItem.Name));
                            ftp_conn.GetFile(FtpItem.Name, localFilename);
                        }
                    }

                }
                else
                {
                    // This branch uses the default subdirectory from Cl_Applicazione, which can be
                    // non-empty even when the company or backup subdirectory chosen above is
                    // empty.
                    if (Cl_Applicazione.SottodirectoryFTP != "")
                        ftp_conn.ChangeDirectory(Cl_Applicazione.SottodirectoryFTP);
                    try
                    {
                        // Errors while listing or downloading here return null, including non-FTP
                        // errors that the outer catch would not handle.
                        list_file = ftp_conn.GetItems("Foto_*.txt");

                        foreach (Rebex.Net.FtpItem FtpItem in list_file)
                        {

                            if (FtpItem.IsFile)
                            {
                                lista.Add(f_str_file(FtpItem.Name));
                                localFilename = Path.Combine(appDir1, f_str_file(FtpItem.Name));
                                ftp_conn.GetFile(FtpItem.Name, localFilename);

                            }
                        }

                    }
                    catch (Rebex.Net.FtpException err)
                    {
                        msg = err.Message;
                        return null;
                    }
                    catch (System.Exception err)
                    {
                        msg = err.Message;
                        return null;
                    }

                }
                   

                // The session ends in a foto folder under the current directory, which the
                // caller's later photo transfers depend on; a missing folder throws and returns
                // null.
                ftp_conn.ChangeDirectory("foto");

                return lista;
   
            }
            catch (Rebex.Net.FtpException err)
            {
                // Only FtpException is caught here; other exceptions from login or the
                // subdirectory branch leave the method with the client still connected.
                msg = err.Message;
                return null;
            }
        }

    }
}
