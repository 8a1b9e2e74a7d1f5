/*
 * Moves a terminal's data files to and from an FTP server whose host, subfolder, credentials and
 * terminal code come from static settings on Cl_Applicazione. Sending goes through Trasmetti: it
 * exports records into the local tx folder, bundles them with Comprimiidati into one archive named
 * age<terminal>.000, uploads it under a three-digit progressive number and deletes the local
 * archive only when f_Verifica_File confirms the remote size. Receiving goes through Ricevi and
 * Ricevi_Agg_Software, which pair GetDownloadFTPWebRequest with PassFileStreamDataToStream to save
 * a remote file and then delete it on the server. When rxtx is set, downloads read from a tx/
 * subfolder and uploads write to an rx/ subfolder. Between calls the only state kept is a static
 * wake lock and the files on disk.
 */
using System.IO;
using System.Net;
using System.Net.Security;
using System.Security.Cryptography.X509Certificates;
using System;
using System.Linq;
using IxteNia.GestioneApplicazione;
using IxteNia.DefinizioneTipi;
using ApiServizio;
using System.Collections.Generic;
using C1.C1Zip;
using Android.Content;

namespace IxteNia
{
    /// <summary>
    /// Holds no instance fields; the only shared state is the static wake lock, so separate
    /// instances behave alike.
    /// </summary>
    public class CL_Trasmissione
    {
        public CL_Trasmissione()
        {

        }

        /// <summary>
        /// Downloads the terminal's sede file into the local rx folder and then deletes it on the
        /// server. Returns true once the delete request completes, false when the settings check
        /// fails or the request cannot be built, and false with the exception text in msg when any
        /// step throws.
        /// </summary>
        public bool Ricevi(ref string msg)
        {
            msg = "";
            // The check fails only when host, user and password are all empty; a partly filled set
            // passes, and any problem then surfaces from the FTP calls as an exception message.
            if (GestioneApplicazione.Cl_Applicazione.HostFTP == "" && GestioneApplicazione.Cl_Applicazione.UserFTP == "" && GestioneApplicazione.Cl_Applicazione.PasswordFTP == "")
            {
                msg = "Parametri ftp non validi";
                return false;
            }
            string spath = GestioneApplicazione.Cl_Applicazione.spath_application; ;
            // For terminal code 12 the expected remote and local name is sede12.000.
            string sfile = "sede" + GestioneApplicazione.Cl_Applicazione.Codice_terminale + ".000";
            string strxpath = System.IO.Path.Combine(spath, "rx", sfile);
            string sfolderpath = System.IO.Path.Combine(spath, "rx");
            FileStream outputStream = null;

            if (!Directory.Exists(sfolderpath))
            {
                Directory.CreateDirectory(sfolderpath);
            }

            bool bres = false;
            // Removes any copy from an earlier run; GetDownloadFTPWebRequest then creates the file
            // again, empty, before the transfer starts.
            if (File.Exists(strxpath))
            {
                File.Delete(strxpath);
            }
            try
            {
                // Get the object used to communicate with the server.
                String strFTPUri;
                strFTPUri = "ftp://" + GestioneApplicazione.Cl_Applicazione.HostFTP + "/";
                if (GestioneApplicazione.Cl_Applicazione.SottodirectoryFTP != "")
                {
                    strFTPUri = strFTPUri + GestioneApplicazione.Cl_Applicazione.SottodirectoryFTP + "/";
                }
                // With rxtx set, downloads come from the tx/ subfolder, while the upload and
                // delete methods below use rx/.
                if (GestioneApplicazione.Cl_Applicazione.rxtx == true)
                {
                    strFTPUri += "tx/";
                }

                String ftpUserID = GestioneApplicazione.Cl_Applicazione.UserFTP;
                String ftpPassword = GestioneApplicazione.Cl_Applicazione.PasswordFTP;

                // Opens the local destination file through the out parameter and builds the
                // download request; a null result skips the transfer and leaves bres false.
                FtpWebRequest downloadRequest = GetDownloadFTPWebRequest(sfolderpath, sfile, strFTPUri, GestioneApplicazione.Cl_Applicazione.UserFTP, GestioneApplicazione.Cl_Applicazione.PasswordFTP, out outputStream);
                if (downloadRequest != null)
                {
                    FtpWebResponse response;
                    // start downloading
                    response = (FtpWebResponse)downloadRequest.GetResponse();
                    // Copies the response body into outputStream and closes it; copy errors are
                    // swallowed inside that method, so the remote delete below still runs.
                    PassFileStreamDataToStream(response, outputStream);
                    response.Close();

                    //Cancello il file dal ftp!
                    FtpWebRequest delteRequest = CreateFTPRequest(strFTPUri, sfile);
                    // The remote copy is removed with a separate request after the download, so
                    // the next call does not fetch the same file again.
                    delteRequest.Credentials = CreateNetworkCredentials(GestioneApplicazione.Cl_Applicazione.UserFTP, GestioneApplicazione.Cl_Applicazione.PasswordFTP);
                    delteRequest.KeepAlive = false;
                    delteRequest.UseBinary = true;
                    delteRequest.Method = WebRequestMethods.Ftp.DeleteFile;
                    FtpWebResponse delteRespose = (FtpWebResponse)delteRequest.GetResponse();
                    delteRespose.Close();
                    bres = true;
                }
                return bres;
            }
            catch (Exception e)
            {
                // Failures from the URI, the download or the delete all end here with their
                // message in msg; whatever was already written locally is kept.
                msg = e.Message;
                return false;
            }
        }
        /// <summary>
        /// Same download-then-delete sequence as Ricevi, but for the terminal's .apk package saved
        /// in the public DCIM folder. Returns the saved path on success and an empty string when
        /// the settings check fails, the request cannot be built or any step throws; msg carries
        /// the reason in the first and last cases.
        /// </summary>
        public string Ricevi_Agg_Software(ref string msg)
        {
            msg = "";
            string strpathfileapk = "";
            if (GestioneApplicazione.Cl_Applicazione.HostFTP == "" && GestioneApplicazione.Cl_Applicazione.UserFTP == "" && GestioneApplicazione.Cl_Applicazione.PasswordFTP == "")
            {
                msg = "Parametri ftp non validi";
                return "";
            }

            string spath = GestioneApplicazione.Cl_Applicazione.spath_application;
            string sfile = "PelvoVo.PelvoVo._" + GestioneApplicazione.Cl_Applicazione.Codice_terminale + ".apk";
            // The DCIM folder is created when missing; sfolderpath below resolves to the same
            // folder, so its own existence check then finds it present.
            if (!Directory.Exists(Android.OS.Environment.GetExternalStoragePublicDirectory(Android.OS.Environment.DirectoryDcim).AbsolutePath.ToString()))
            {
                Directory.CreateDirectory(Android.OS.Environment.GetExternalStoragePublicDirectory(Android.OS.Environment.DirectoryDcim).AbsolutePath.ToString());
            }
            string strxpath = System.IO.Path.Combine(Android.OS.Environment.GetExternalStoragePublicDirectory(Android.OS.Environment.DirectoryDcim).AbsolutePath.ToString(), sfile);
            string sfolderpath = System.IO.Path.Combine(new string[] { Android.OS.Environment.GetExternalStoragePublicDirectory(Android.OS.Environment.DirectoryDcim).AbsolutePath.ToString() });

            FileStream outputStream = null;
            if (!Directory.Exists(sfolderpath))
            {
                Directory.CreateDirectory(sfolderpath);
            }

            bool bres = false;
            // A package left from an earlier run is removed; the download recreates the file from
            // scratch.
            if (File.Exists(strxpath))
            {
                File.Delete(strxpath);
            }
            try
            {
                // Get the object used to communicate with the server.
                String strFTPUri;
                strFTPUri = "ftp://" + GestioneApplicazione.Cl_Applicazione.HostFTP + "/";
                if (GestioneApplicazione.Cl_Applicazione.SottodirectoryFTP != "")
                {
                    strFTPUri = strFTPUri + GestioneApplicazione.Cl_Applicazione.SottodirectoryFTP + "/";
                }
                if (GestioneApplicazione.Cl_Applicazione.rxtx == true)
                {
                    strFTPUri += "tx/";
                }

                String ftpUserID = GestioneApplicazione.Cl_Applicazione.UserFTP;
                String ftpPassword = GestioneApplicazione.Cl_Applicazione.PasswordFTP;
                FtpWebRequest downloadRequest = GetDownloadFTPWebRequest(sfolderpath, sfile, strFTPUri, GestioneApplicazione.Cl_Applicazione.UserFTP, GestioneApplicazione.Cl_Applicazione.PasswordFTP, out outputStream);
                if (downloadRequest != null)
                {
                    FtpWebResponse response;
                    // start downloading
                    response = (FtpWebResponse)downloadRequest.GetResponse();
                    PassFileStreamDataToStream(response, outputStream);
                    response.Close();
                    //Cancello il file dal ftp!
                    FtpWebRequest delteRequest = CreateFTPRequest(strFTPUri, sfile);
                    delteRequest.Credentials = CreateNetworkCredentials(GestioneApplicazione.Cl_Applicazione.UserFTP, GestioneApplicazione.Cl_Applicazione.PasswordFTP);
                    delteRequest.KeepAlive = false;
                    delteRequest.UseBinary = true;
                    delteRequest.Method = WebRequestMethods.Ftp.DeleteFile;
                    FtpWebResponse delteRespose = (FtpWebResponse)delteRequest.GetResponse();
                    delteRespose.Close();
                    // The returned path is rebuilt from the same DCIM folder and file name as
                    // strxpath, and is set only after the remote delete succeeded.
                    strpathfileapk = System.IO.Path.Combine(Android.OS.Environment.GetExternalStoragePublicDirectory(Android.OS.Environment.DirectoryDcim).AbsolutePath.ToString(), ("PelvoVo.PelvoVo._" + GestioneApplicazione.Cl_Applicazione.Codice_terminale + ".apk"));
                }
                return strpathfileapk;
            }
            catch (Exception e)
            {
                msg = e.Message;
                return "";
            }
        }
        /// <summary>
        /// Static, so all CL_Trasmissione instances share the one wake lock held at a time.
        /// </summary>
        private static Android.OS.PowerManager.WakeLock _wlStandBy;
        /// <summary>
        /// Keeps the device out of standby by holding a ScreenDim wake lock until the next call
        /// replaces it.
        /// </summary>
        public void Prevent_StandBy()
        {
            Android.OS.PowerManager pm = (Android.OS.PowerManager)Android.App.Application.Context.GetSystemService("power");
            Android.OS.PowerManager.WakeLock wl = pm.NewWakeLock(Android.OS.WakeLockFlags.ScreenDim, "tag");
            // Acquiring the new lock before releasing the old one leaves no moment without a held
            // lock.
            wl.Acquire();
            // IsHeld guards the release so a lock that is no longer held is not released again.
            if (_wlStandBy != null && _wlStandBy.IsHeld)
            {
                _wlStandBy.Release();
            }
            _wlStandBy = wl;
        }
        /// <summary>
        /// Extracts every entry of spath/sfile into spath and returns how many were extracted, 0
        /// when the archive cannot be opened. The archive is deleted only when every entry
        /// succeeds; Trasmetti relies on this, treating an archive that still exists afterwards as
        /// a failed extraction.
        /// </summary>
        public int DecomprimiFile(string spath, string sfile)
        {
            int ires = 0;
            string spath_appl = GestioneApplicazione.Cl_Applicazione.spath_application;
            C1ZipFile _zip = new C1ZipFile();
            string spathoutput = "";
            bool bres = true;
            try
            {
                _zip.Open(Path.Combine(spath, sfile));
                foreach (C1ZipEntry item in _zip.Entries)

                {
                    // A failing entry is logged and skipped so the rest are still tried; ires
                    // counts only successes, so 3 good entries out of 4 return 3 and keep the
                    // archive.
                    try
                    {
                        spathoutput = Path.Combine(spath, item.FileName);
                        item.Extract(spathoutput);
                        ires++;
                    }
                    catch (Exception ex)
                    {
                        MyDatabase.f_SalvaLog("Errore decompressione file zip ->" + ex.Message);
                        bres = false;
                    }
                }
                _zip.Close();
                // If Open throws, control jumps to the outer catch past this delete, so an
                // unreadable archive is kept as well.
                if (bres)
                    File.Delete(Path.Combine(spath, sfile));
            }
            catch (Exception ex)
            {
                MyDatabase.f_SalvaLog("Errore apertura file zip ->" + ex.Message);
            }
            return ires;
        }
        /// <summary>
        /// Builds a new archive spath/sfile from the ordini, ordmsg, incassi and disinc files named
        /// with the terminal code, deleting each source once added, then leaves empty ordini and
        /// ordmsg files in place. Each step has its own empty catch, so a failure skips only that
        /// step; the return value is always sfile, so callers check the archive on disk.
        /// </summary>
        public string Comprimiidati(string spath, string sfile)
        {
            if (!Directory.Exists(spath))
            {
                Directory.CreateDirectory(spath);
            }
            var _zip = new C1ZipFile();            // create Zip archive

            try
            {
                // A Create failure is ignored here; the blocks below still run on their own.
                _zip.Create(Path.Combine(spath, sfile));
            }
            catch { }

            try
            {
                // Delete follows Add in the same try, so a source file is removed only after Add
                // returned without throwing; a file that could not be added stays on disk.
                if (File.Exists(Path.Combine(spath, "ordini." + GestioneApplicazione.Cl_Applicazione.Codice_terminale)))
                {
                    _zip.Entries.Add(Path.Combine(spath, "ordini." + GestioneApplicazione.Cl_Applicazione.Codice_terminale));
                    File.Delete(Path.Combine(spath, "ordini." + GestioneApplicazione.Cl_Applicazione.Codice_terminale));
                }
            }
            catch { }
            try
            {
                if (File.Exists(Path.Combine(spath, "ordmsg." + GestioneApplicazione.Cl_Applicazione.Codice_terminale)))
                {
                    _zip.Entries.Add(Path.Combine(spath, "ordmsg." + GestioneApplicazione.Cl_Applicazione.Codice_terminale));
                    File.Delete(Path.Combine(spath, "ordmsg." + GestioneApplicazione.Cl_Applicazione.Codice_terminale));
                }
            }
            catch { }
            try
            {
                if (File.Exists(Path.Combine(spath, "incassi." + GestioneApplicazione.Cl_Applicazione.Codice_terminale)))
                {
                    _zip.Entries.Add(Path.Combine(spath, "incassi." + GestioneApplicazione.Cl_Applicazione.Codice_terminale));
                    File.Delete(Path.Combine(spath, "incassi." + GestioneApplicazione.Cl_Applicazione.Codice_terminale));
                }
            }
            catch { }
            try
            {
                if (File.Exists(Path.Combine(spath, "disinc." + GestioneApplicazione.Cl_Applicazione.Codice_terminale)))
                {
                    _zip.Entries.Add(Path.Combine(spath, "disinc." + GestioneApplicazione.Cl_Applicazione.Codice_terminale));
                    File.Delete(Path.Combine(spath, "disinc." + GestioneApplicazione.Cl_Applicazione.Codice_terminale));
                }
            }
            catch { }
            try
            {
                // Opening with append false creates or truncates the file, leaving an empty ordini
                // and ordmsg after each compression; incassi and disinc are not recreated.
                var writerord = new StreamWriter(Path.Combine(spath, "ordini." + GestioneApplicazione.Cl_Applicazione.Codice_terminale), false);
                writerord.Close();
                writerord.Dispose();
            }
            catch { }
            try
            {
                var writerinc = new StreamWriter(Path.Combine(spath, "ordmsg." + GestioneApplicazione.Cl_Applicazione.Codice_terminale), false);
                writerinc.Close();
                writerinc.Dispose();
            }
            catch { }
            return sfile;
        }
        /// <summary>
        /// Fits the AsyncCallback shape; its body only writes a local variable, so calling it has
        /// no effect outside the method.
        /// </summary>
        private static void EndGetStreamCallback(IAsyncResult ar)
        {
            int sizeOfTheFile = 0;
            if (ar.IsCompleted)
            {
                sizeOfTheFile = 1;
            }
        }
        /// <summary>
        /// Asks the server for the size of file age&lt;terminal&gt;.&lt;sprog&gt; and returns true
        /// only when it equals idim. A WebException, as from a missing file, returns false; other
        /// exception types are not caught here.
        /// </summary>
        public bool f_Verifica_File(string sprog, long idim)
        {
            try
            {
                FtpWebRequest requestFTPDownload = null;
                FtpWebResponse responseFtpDownload = null;
                string sUname = "ftp://" + GestioneApplicazione.Cl_Applicazione.HostFTP + "/";
                if (GestioneApplicazione.Cl_Applicazione.SottodirectoryFTP != "")
                {
                    sUname = sUname + GestioneApplicazione.Cl_Applicazione.SottodirectoryFTP + "/";
                }
                if (GestioneApplicazione.Cl_Applicazione.rxtx == true)
                {
                    sUname += "rx/";
                }
                // For terminal 12 and sprog 007 the file part is age12.007, placed under the rx/
                // subfolder when rxtx is set.
                sUname = sUname + "age" + GestioneApplicazione.Cl_Applicazione.Codice_terminale + "." + sprog;

                requestFTPDownload = (FtpWebRequest)WebRequest.Create(new Uri(sUname));
                requestFTPDownload.Method = WebRequestMethods.Ftp.GetFileSize;
                requestFTPDownload.UseBinary = true;
                requestFTPDownload.Credentials = new NetworkCredential(GestioneApplicazione.Cl_Applicazione.UserFTP, GestioneApplicazione.Cl_Applicazione.PasswordFTP);
                if (requestFTPDownload != null)
                {
                    responseFtpDownload = (FtpWebResponse)requestFTPDownload.GetResponse();
                    // For a GetFileSize request ContentLength carries the size reported by the
                    // server; idim 2048 against a reported 2048 gives true, 2047 gives false.
                    string strFileSize = responseFtpDownload.ContentLength.ToString();

                    // The response body is read to the end before closing; its text does not
                    // affect the result.
                    StreamReader readerCarteContestoOut = new StreamReader(responseFtpDownload.GetResponseStream());
                    String sLogOut = readerCarteContestoOut.ReadToEnd();
                    readerCarteContestoOut.Close();

                    responseFtpDownload.Close();
                    if (idim == System.Convert.ToInt64(strFileSize))
                    {
                        return true;
                    }
                    else
                    {
                        return false;
                    }
                }
                requestFTPDownload = null;
                responseFtpDownload = null;
            }
            catch (WebException ex)
            {
                String status = ex.Message;
                return false;
            }
            return false;
        }
        /// <summary>
        /// Deletes UPLOAD.&lt;terminal&gt; on the server; true when the server accepts the delete,
        /// false on a WebException such as when the file is absent.
        /// </summary>
        public bool f_Cancella_File()
        {
            try
            {
                FtpWebRequest requestFTPDownload = null;
                FtpWebResponse responseFtpDownload = null;
                string sUname = "ftp://" + GestioneApplicazione.Cl_Applicazione.HostFTP + "/";
                if (GestioneApplicazione.Cl_Applicazione.SottodirectoryFTP != "")
                {
                    sUname = sUname + GestioneApplicazione.Cl_Applicazione.SottodirectoryFTP + "/";
                }
                if (GestioneApplicazione.Cl_Applicazione.rxtx == true)
                {
                    sUname += "rx/";
                }

                sUname = sUname + "UPLOAD." + GestioneApplicazione.Cl_Applicazione.Codice_terminale;
                requestFTPDownload = (FtpWebRequest)WebRequest.Create(new Uri(sUname));
                requestFTPDownload.Method = WebRequestMethods.Ftp.DeleteFile;
                requestFTPDownload.UseBinary = true;
                requestFTPDownload.Credentials = new NetworkCredential(GestioneApplicazione.Cl_Applicazione.UserFTP, GestioneApplicazione.Cl_Applicazione.PasswordFTP);
                if (requestFTPDownload != null)
                {
                    responseFtpDownload = (FtpWebResponse)requestFTPDownload.GetResponse();
                    string strFileSize = responseFtpDownload.ContentLength.ToString();

                    StreamReader readerCarteContestoOut = new StreamReader(responseFtpDownload.GetResponseStream());
                    String sLogOut = readerCarteContestoOut.ReadToEnd();
                    readerCarteContestoOut.Close();

                    responseFtpDownload.Close();
                    return true;
                }
                requestFTPDownload = null;
                responseFtpDownload = null;
            }
            catch (WebException ex)
            {
                String status = ex.Message;
                return false;
            }
            return false;
        }

        /// <summary>
        /// Uploads documents/tx/UPLOAD.&lt;terminal&gt; to the same remote name that
        /// f_Cancella_File deletes. A missing local file is first created empty, so an empty file
        /// is sent in that case. documents/tx must already exist: StreamWriter does not create
        /// folders, and that error is not a WebException.
        /// </summary>
        public bool f_Invia_Segnalazione_FTP(string documents, ref string msg)
        {
            try
            {
                FtpWebRequest requestFTPDownload = null;
                FtpWebResponse responseFtpDownload = null;
                string sUname = "ftp://" + GestioneApplicazione.Cl_Applicazione.HostFTP + "/";
                if (GestioneApplicazione.Cl_Applicazione.SottodirectoryFTP != "")
                {
                    sUname = sUname + GestioneApplicazione.Cl_Applicazione.SottodirectoryFTP + "/";
                }
                if (GestioneApplicazione.Cl_Applicazione.rxtx == true)
                {
                    sUname += "rx/";
                }

                sUname = sUname + "UPLOAD." + GestioneApplicazione.Cl_Applicazione.Codice_terminale;
                requestFTPDownload = (FtpWebRequest)WebRequest.Create(new Uri(sUname));
                requestFTPDownload.Method = WebRequestMethods.Ftp.UploadFile;
                requestFTPDownload.UseBinary = true;
                requestFTPDownload.Credentials = new NetworkCredential(GestioneApplicazione.Cl_Applicazione.UserFTP, GestioneApplicazione.Cl_Applicazione.PasswordFTP);

                //inoltro file in upload
                string fileToBeUploaded = System.IO.Path.Combine(documents, "tx", "UPLOAD." + GestioneApplicazione.Cl_Applicazione.Codice_terminale);
                if (!File.Exists(fileToBeUploaded))
                {
                    var writerlog = new StreamWriter(fileToBeUploaded, false);
                    writerlog.Close();
                }
                FileInfo objFile = new System.IO.FileInfo(fileToBeUploaded);
                // The whole file is held in memory; Convert.ToInt32 throws OverflowException for
                // lengths above Int32.MaxValue, which the outer WebException catch does not
                // handle.
                byte[] b = new byte[objFile.Length];

                long idim = objFile.Length;
                if (objFile != null)
                {
                    using (FileStream reader = objFile.OpenRead())
                    {
                        // Read it.
                        reader.Read(b, 0, Convert.ToInt32(objFile.Length));
                        reader.Close();
                    }
                }

                if (requestFTPDownload != null)
                {
                    // Any error while opening or writing the request stream, of any type, is
                    // reported with the fixed connection message; errors from GetResponse keep
                    // their own text.
                    try
                    {
                        Stream reqStream = requestFTPDownload.GetRequestStream();
                        reqStream.Write(b, 0, b.Length);
                        reqStream.Close();

                        if (requestFTPDownload != null)
                        {
                            try
                            {
                                // The upload counts as done only once GetResponse returns, so true
                                // follows the server's reply rather than the write.
                                responseFtpDownload = (FtpWebResponse)requestFTPDownload.GetResponse();
                                responseFtpDownload.Close();
                                return true;
                            }
                            catch (WebException ex)
                            {
                                msg = ex.Message;
                                return false;
                            }
                        }
                    }
                    catch
                    {
                        msg = "Impossibile connettersi al server";
                        return false;
                    }
                }
                requestFTPDownload = null;
                responseFtpDownload = null;
            }
            catch (WebException ex)
            {
                msg = ex.Message;
                return false;
            }
            return false;
        }
        /// <summary>
        /// Returns false while the archive age&lt;terminal&gt;.000 is still in the tx folder, which
        /// Trasmetti keeps until a sent archive passes its size check. Otherwise the outcome
        /// depends on the ordini, ordmsg, incassi and disinc files in the application folder, and
        /// is true when none of them exist.
        /// </summary>
        public bool Verifica_Trasmissione()
        {
            bool bres = true;
            string spath = GestioneApplicazione.Cl_Applicazione.spath_application; ;

            if (File.Exists(System.IO.Path.Combine(spath, "tx", "age" + GestioneApplicazione.Cl_Applicazione.Codice_terminale + "." + ("000"))))
            {
                return false;
            }

            try
            {
                if (File.Exists(System.IO.Path.Combine(spath, "ordini." + GestioneApplicazione.Cl_Applicazione.Codice_terminale)))
                {
                    FileInfo objFord = new FileInfo(System.IO.Path.Combine(spath, "ordini." + GestioneApplicazione.Cl_Applicazione.Codice_terminale));
                    // Each existing file overwrites bres, so only the last one found in the order
                    // ordini, ordmsg, incassi, disinc decides: ordini with 100 bytes and an empty
                    // ordmsg, the other two absent, gives false.
                    bres = (objFord.Length > 0);
                    objFord = null;
                }
            }
            catch { }
            try
            {
                if (File.Exists(System.IO.Path.Combine(spath, "ordmsg." + GestioneApplicazione.Cl_Applicazione.Codice_terminale)))
                {
                    FileInfo objFord = new FileInfo(System.IO.Path.Combine(spath, "ordmsg." + GestioneApplicazione.Cl_Applicazione.Codice_terminale));
                    bres = (objFord.Length > 0);
                    objFord = null;
                }
            }
            catch { }
            try
            {
                if (File.Exists(System.IO.Path.Combine(spath, "incassi." + GestioneApplicazione.Cl_Applicazione.Codice_terminale)))
                {
                    FileInfo objFord = new FileInfo(System.IO.Path.Combine(spath, "incassi." + GestioneApplicazione.Cl_Applicazione.Codice_terminale));
                    bres = (objFord.Length > 0);
                    objFord = null;
                }
            }
            catch { }
            try
            {
                if (File.Exists(System.IO.Path.Combine(spath, "disinc." + GestioneApplicazione.Cl_Applicazione.Codice_terminale)) && File.Exists(System.IO.Path.Combine(spath, "disinc." + GestioneApplicazione.Cl_Applicazione.Codice_terminale)))
                {
                    FileInfo objFord = new FileInfo(System.IO.Path.Combine(spath, "disinc." + GestioneApplicazione.Cl_Applicazione.Codice_terminale));
                    bres = (objFord.Length > 0);
                    objFord = null;
                }
            }
            catch { }
            return bres;
        }
        /// <summary>
        /// Returns false with a reason in msg when settings are empty, a leftover archive cannot be
        /// unpacked, the new archive is missing or the upload fails; otherwise true once the server
        /// answers the upload, with its status text in msg. A failed size check still returns true
        /// but keeps the local archive, which the next call unpacks and sends again together with
        /// new data.
        /// </summary>
        public bool Trasmetti(ref string msg)
        {
            string siprog = "";
            msg = "";
            if (GestioneApplicazione.Cl_Applicazione.HostFTP == "" && GestioneApplicazione.Cl_Applicazione.UserFTP == "" && GestioneApplicazione.Cl_Applicazione.PasswordFTP == "")
            {
                msg = "Parametri ftp non validi";
                return false;
            }
            bool bres = true;
            // The progressive is padded with leading zeros to at least three digits: 7 becomes
            // 007, 45 becomes 045, 1234 stays 1234. It names only the remote file; the local
            // archive always ends in .000.
            int iprog = MyDatabase.Prossimo_Prog_Tra();
            siprog = System.Convert.ToString(iprog);
            while (siprog.Length < 3)
            {
                siprog = "0" + siprog;
            }
            string spath = GestioneApplicazione.Cl_Applicazione.spath_application; ;

            // An archive kept from an earlier send is unpacked back into tx so its files join this
            // send; DecomprimiFile deletes it only when every entry extracts, so its presence
            // afterwards means failure.
            if (File.Exists(System.IO.Path.Combine(spath, "tx", "age" + GestioneApplicazione.Cl_Applicazione.Codice_terminale + "." + ("000"))))
            {
                DecomprimiFile(System.IO.Path.Combine(spath, "tx"), "age" + GestioneApplicazione.Cl_Applicazione.Codice_terminale + "." + ("000"));
                if (File.Exists(System.IO.Path.Combine(spath, "tx", "age" + GestioneApplicazione.Cl_Applicazione.Codice_terminale + "." + ("000"))))
                {
                    msg = "Errore decompressione file zip";
                    return false;
                }
            }
            List<WebOrdiniG7> _lstwebordinig7 = null;
            // Writes orders into tx and fills the list used for the web service; InizioGiro is
            // passed through to the export.
            MyDatabase.Esporta_Ordini(System.IO.Path.Combine(spath, "tx"), GestioneApplicazione.Cl_Applicazione.Obj_vendita.InizioGiro, ref _lstwebordinig7);
            if (GestioneApplicazione.Cl_Applicazione.Trasmetti_PDF)
            {
                if (_lstwebordinig7 != null)
                {
                    clsApiServizio objwebservice = new clsApiServizio();
                    if (_lstwebordinig7.Count() > 0)
                    {
                        List<WebOrdiniG7tResponse> _lstordint = objwebservice.InvokeWebService_ListWebOrdG7(_lstwebordinig7);
                        if (_lstordint != null && _lstordint.Count > 0)
                        {
                            foreach (WebOrdiniG7tResponse itemrisp in _lstordint)
                            {
                                // Only orders answered with Result "200" are passed to
                                // Storicizza_Ord.
                                if (itemrisp.Result == "200")
                                {
                                    MyDatabase.Storicizza_Ord(itemrisp.NumeroOrdine);
                                }
                            }
                        }

                    }
                }
            }

            // Collections are exported only when InizioGiro is false, and every web service
            // response is passed to Storicizza_Incassi whatever its result.
            if (GestioneApplicazione.Cl_Applicazione.Obj_vendita.InizioGiro == false)
            {
                List<WebIncassiG7> _lstincassig7 = null;
                MyDatabase.Esporta_Incassi(System.IO.Path.Combine(spath, "tx"), ref _lstincassig7);
                if (GestioneApplicazione.Cl_Applicazione.Trasmetti_PDF)
                {
                    if (_lstincassig7 != null)
                    {
                        clsApiServizio objwebservice = new clsApiServizio();
                        if (_lstincassig7.Count() > 0)
                        {
                            List<WebIncassiG7tResponse> _lstincassiresp = objwebservice.InvokeWebService_ListIncassiG7(_lstincassig7);
                            foreach (WebIncassiG7tResponse itemresp in _lstincassiresp)
                            {
                                MyDatabase.Storicizza_Incassi(itemresp);
                            }
                        }
                    }
                }
            }

            MyDatabase.Esporta_Versione(System.IO.Path.Combine(spath, "tx"));

            // The return value of Comprimiidati is ignored; the existence check below decides
            // whether an archive was made.
            Comprimiidati(System.IO.Path.Combine(spath, "tx"), "age" + GestioneApplicazione.Cl_Applicazione.Codice_terminale + "." + ("000"));
            if (!File.Exists(Path.Combine(spath, "tx", "age" + GestioneApplicazione.Cl_Applicazione.Codice_terminale + "." + ("000"))))
            {
                msg = "Errore nella compressione files";
                return false;
            }

            // The format string has no placeholder, so string.Format returns "000" and sfileorig
            // is the same archive path checked just above.
            string sfileorig = System.IO.Path.Combine(spath, "tx", "age" + GestioneApplicazione.Cl_Applicazione.Codice_terminale + "." + string.Format(("000"), 0));
            if (!File.Exists(sfileorig))
            {
                msg = "Errore preparazione file da trasmettere ";
                return false;
            }

            try
            {
                FtpWebRequest requestFTPDownload = null;
                FtpWebResponse responseFtpDownload = null;
                string sFTPUri = "ftp://" + GestioneApplicazione.Cl_Applicazione.HostFTP + "/";
                if (GestioneApplicazione.Cl_Applicazione.SottodirectoryFTP != "")
                {
                    sFTPUri = sFTPUri + GestioneApplicazione.Cl_Applicazione.SottodirectoryFTP + "/";
                }
                if (GestioneApplicazione.Cl_Applicazione.rxtx == true)
                {
                    sFTPUri += "rx/";
                }

                // Terminal 12 with progressive 7 gives a remote name age12.007, under rx/ when
                // rxtx is set.
                sFTPUri = sFTPUri + "age" + GestioneApplicazione.Cl_Applicazione.Codice_terminale + "." + siprog;
                requestFTPDownload = (FtpWebRequest)WebRequest.Create(new Uri(sFTPUri));
                requestFTPDownload.Method = WebRequestMethods.Ftp.UploadFile;
                requestFTPDownload.UseBinary = true;
                requestFTPDownload.Credentials = new NetworkCredential(GestioneApplicazione.Cl_Applicazione.UserFTP, GestioneApplicazione.Cl_Applicazione.PasswordFTP);

                //inoltro file in upload
                FileInfo objFile = new System.IO.FileInfo(sfileorig);
                // The archive is read whole into b; idim keeps its length for the size check after
                // the upload.
                byte[] b = new byte[objFile.Length];

                long idim = objFile.Length;
                if (objFile != null)
                {
                    using (FileStream reader = objFile.OpenRead())
                    {
                        // Read it.
                        reader.Read(b, 0, Convert.ToInt32(objFile.Length));
                        reader.Close();
                    }
                }
                if (requestFTPDownload != null)
                {
                    // A failure opening or writing the request stream returns false with the error
                    // text before any response is requested, and the local archive stays for the
                    // next call.
                    try
                    {
                        Stream reqStream = requestFTPDownload.GetRequestStream();
                        reqStream.Write(b, 0, b.Length);
                        reqStream.Close();
                    }
                    catch (Exception ex)

                    {
                        msg = "Impossibile connettersi al server, errore " + ex.Message;
                        return false;
                    }
                }

                if (requestFTPDownload != null)
                {
                    // GetResponse completes the upload; msg then holds the server's status text
                    // even on success.
                    responseFtpDownload = (FtpWebResponse)requestFTPDownload.GetResponse();
                    msg = responseFtpDownload.StatusDescription;
                    responseFtpDownload.Close();
                }
                // The local archive is deleted only when the remote size equals idim; otherwise it
                // stays in tx, Verifica_Trasmissione reports false and the next Trasmetti call
                // unpacks it and resends its files.
                if (f_Verifica_File(siprog, idim) && File.Exists(Path.Combine(spath, "tx", "age" + GestioneApplicazione.Cl_Applicazione.Codice_terminale + "." + ("000"))))
                {
                    File.Delete(System.IO.Path.Combine(spath, "tx", "age" + GestioneApplicazione.Cl_Applicazione.Codice_terminale + "." + ("000")));
                }
                requestFTPDownload = null;
                responseFtpDownload = null;
                // Reached after a server reply whether or not the size check passed.
                return true;
            }
            catch (WebException ex)
            {
                if (ex != null && ex.Message != null)
                {
                    msg = ex.Message;
                }
                return false;
            }
        }

        public NetworkCredential CreateNetworkCredentials(string ftpUserID, string ftpPassword)
        {
            return new NetworkCredential(ftpUserID, ftpPassword);
        }
        public FtpWebRequest CreateFTPRequest(string fullFtpPath, string fileName)
        {
            return (FtpWebRequest)WebRequest.Create(new Uri(fullFtpPath + "/" + fileName));
        }
        /// <summary>
        /// Fits the RemoteCertificateValidationCallback shape and accepts a certificate only when
        /// SslPolicyErrors is None, so any name, chain or availability error rejects it.
        /// </summary>
        public bool AcceptAllCertificatePolicy(object sender, X509Certificate certificate, X509Chain chain, SslPolicyErrors sslPolicyErrors)
        {
            return sslPolicyErrors == SslPolicyErrors.None;
        }
        /// <summary>
        /// Creates or truncates spath/fileName and hands the open stream back through fs before
        /// building the request, so the caller receives the stream even when null is returned
        /// because the request could not be set up. Callers pass fs to PassFileStreamDataToStream,
        /// which closes it.
        /// </summary>
        public FtpWebRequest GetDownloadFTPWebRequest(string spath, string fileName, string fullFtpPath, string ftpUserID, string ftpPassword, out FileStream fs)
        {
            FtpWebRequest downloadRequest = null;
            String destinationFileName = System.IO.Path.Combine(spath, fileName);
            fs = new FileStream(destinationFileName, FileMode.Create);
            try
            {
                downloadRequest = this.CreateFTPRequest(fullFtpPath, fileName);
                downloadRequest.Credentials = this.CreateNetworkCredentials(ftpUserID, ftpPassword);
                downloadRequest.KeepAlive = false;
                downloadRequest.Method = WebRequestMethods.Ftp.DownloadFile;
                downloadRequest.UseBinary = true;
                // fs has just been created or truncated, so ContentLength is set to 0.
                downloadRequest.ContentLength = fs.Length;
                return downloadRequest;
            }
            catch
            {
            }
            return null;
        }
        /// <summary>
        /// Copies the response body to outputStream, then closes the FTP stream, the file and the
        /// response. Any exception is swallowed, so callers cannot tell a complete copy from a
        /// partial one.
        /// </summary>
        public void PassFileStreamDataToStream(FtpWebResponse response, FileStream outputStream)
        {
            try
            {
                Stream ftpStream = response.GetResponseStream();
                int bufferSize = 2048;
                int readCount;
                byte[] buffer = new byte[bufferSize];
                // The loop ends when Read returns 0 at the end of the stream; a 5000-byte file can
                // arrive as reads of 2048, 2048 and 904 bytes, each written with its own count.
                readCount = ftpStream.Read(buffer, 0, bufferSize);
                while (readCount > 0)
                {
                    outputStream.Write(buffer, 0, readCount);
                    readCount = ftpStream.Read(buffer, 0, bufferSize);
                }
                ftpStream.Close();
                outputStream.Close();
                response.Close();
            }
            catch (Exception)
            {
            }
        }
    }
}
