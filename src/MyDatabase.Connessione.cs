/*
 * Keeps one shared SQLite connection to a database file in the app's personal folder and runs
 * statements through it. GetConnection lazily builds the connection and three shared commands, and
 * opens the connection if it is closed. It returns null when the file does not exist. Every query
 * helper calls it first and then reuses the shared `mycommand`, so calls must not overlap.
 * Chiudi_Connessione disposes the commands and the connection and nulls them, so the next
 * GetConnection rebuilds everything. The remaining helpers format dates as SQL text, escape
 * strings, and fill FOTO_ARTICOLI from catalogue image files.
 */
using System;
using System.IO;
using System.Data;
using Mono.Data.Sqlite;


using Android.OS;
using System.Text;
using Newtonsoft.Json.Linq;

using System.Data;
using System.Data.Common;

using IxteNia.GestioneApplicazione;

using C1.C1Zip;

namespace IxteNia
{
    partial class MyDatabase
    {
        /// <summary>
        /// Shared by every method here. It stays null until GetConnection finds the database file,
        /// and Chiudi_Connessione sets it back to null.
        /// </summary>
        public static SqliteConnection conn;
        static SqliteDataReader tabincassi;
        /// <summary>
        /// Calls LeggiFile only when Crea_Database returns true and a connection is obtained. It
        /// returns true in every case, so callers cannot learn from the result whether the import
        /// ran.
        /// </summary>
        public static bool Importa_File(StreamReader sr, string snomefile)
        {
            if (Crea_Database())
            {
                conn = GetConnection();
                if (conn != null)
                {
                    LeggiFile(sr, snomefile,conn);
                }
                

            }
            return true;
        }


        /// <summary>
        /// Returns the open shared connection, or null if the database file is missing. The helpers
        /// below ignore this return value and test the `conn` field instead.
        /// </summary>
        public static SqliteConnection GetConnection()
        {
            string sDirPath;
            sDirPath = System.Environment.GetFolderPath(System.Environment.SpecialFolder.Personal);
            string sFilePath = Path.Combine(sDirPath, "PelvoVo2.sql");
            bool esiste = File.Exists(sFilePath);
            if (esiste)
            {
                // The connection string is set only when the object is first created; later calls
                // reuse the same object.
                if (conn == null)
                {
                    conn = new SqliteConnection("Data Source=" + sFilePath);
                }
                conn.DefaultTimeout = 60;

                // The commands are created once per connection. Because Chiudi_Connessione nulls
                // them, they are rebuilt and bound to the new connection on the next call.
                if (mycommand == null)
                {
                    mycommand = conn.CreateCommand();
                }
                mycommand.CommandType = CommandType.Text;

                if (mycommand2 == null)
                {
                    mycommand2 = conn.CreateCommand();
                }
                mycommand2.CommandType = CommandType.Text;

                if (mycommand_inc == null)
                {
                    mycommand_inc = conn.CreateCommand();
                }
                mycommand_inc.CommandType = CommandType.Text;

                // Only a closed connection is opened, so repeated calls on an already open
                // connection cost nothing.
                if (conn.State == ConnectionState.Closed)
                {
                    conn.Open();
                }

                return conn;

            }

            return null;
        }

        /// <summary>
        /// Builds "year-MM-dd 00:00:00" and discards the time of day. For example, month 3 and day
        /// 5 become "03" and "05". The year is written without padding.
        /// </summary>
        public static string SetDateSQL(DateTime sdate)
        {
            string sd="";
            DateTime app;
            app = sdate;
            try
            {
                app = Convert.ToDateTime(app);
            }
            catch
            {
            }
            string smonth;
            string sday;
            smonth = app.Month.ToString();
            // Adds a leading zero to one-digit values so the text sorts and compares like an SQL
            // date string.
            if (smonth.Length < 2)
            {
                smonth = "0" + smonth;
            }
            sday = app.Day.ToString();
            if (sday.Length < 2)
            {
                sday = "0" + sday;
            }
            sd = app.Year.ToString() + "-" + smonth + "-" + sday + " 00:00:00";
            return sd;
        }
        /// <summary>
        /// Same as SetDateSQL but keeps hours and minutes and always writes seconds as 00. For
        /// example, 9:07:42 becomes "09:07:00".
        /// </summary>
        public static string SetDateSQLTime(DateTime sdate)
        {
            string sd = "";
            DateTime app;
            app = sdate;
            try
            {
                app = Convert.ToDateTime(app);
            }
            catch
            {
            }
            string smonth;
            string sday;
            smonth = app.Month.ToString();
            if (smonth.Length < 2)
            {
                smonth = "0" + smonth;
            }
            sday = app.Day.ToString();
            if (sday.Length < 2)
            {
                sday = "0" + sday;
            }

            string shh;
            string smm;
            shh = app.Hour.ToString();
            if (shh.Length < 2)
            {
                shh = "0" + shh;
            }
            smm = app.Minute.ToString();
            if (smm.Length < 2)
            {
                smm = "0" + smm;
            }

            sd = app.Year.ToString() + "-" + smonth + "-" + sday + " " + shh + ":" + smm + ":00";
            return sd;
        }

        /// <summary>
        /// If the database file no longer exists, nothing is disposed and the static fields keep
        /// their old objects.
        /// </summary>
        public static void Chiudi_Connessione()
        {

            
            string sDirPath;
            sDirPath = System.Environment.GetFolderPath(System.Environment.SpecialFolder.Personal);
            
            string sFilePath = Path.Combine(sDirPath, "PelvoVo2.sql");
            bool esiste = File.Exists(sFilePath);
            if (esiste)
            {
                if (mycommand!=null)
                {
                    mycommand.Dispose();
                    mycommand = null;
                }

                if (mycommand2 != null)
                {
                    mycommand2.Dispose();
                    mycommand2 = null;
                }

                if (mycommand_inc != null)
                {
                    mycommand_inc.Dispose();
                    mycommand_inc = null;
                }
                
                // The commands are disposed before the connection they were created on. Nulling
                // `conn` makes GetConnection create a fresh connection.
                if (conn!=null)
                {
                    conn.Close();
                    conn.Dispose();
                    conn = null;
                }

            }




        }

        /// <summary>
        /// Returns "" for null. Otherwise it drops NUL characters, replaces each '?' with 'e', and
        /// doubles each single quote so the text can sit inside an SQL string literal. For example,
        /// "L'?" becomes "L''e".
        /// </summary>
        public static string SafeTrim(string v)
        {
            if (v != null)
            {
                string sdescr;
                // Twice the input length covers the worst case, where every character is a quote
                // that gets doubled.
                System.Text.StringBuilder sb = new System.Text.StringBuilder(v.Length * 2);
                for (int i = 0; i < v.Length; i++)
                {
                    if (v[i] != '\0')
                    {
                        if (v[i] == '?')
                        {
                            sb.Append("e");
                        }
                        else
                        {
                            sb.Append((v[i]));
                        }
                        if (v[i] == '\'')
                        {
                            sb.Append("'");
                        }
                    }
                }
                sdescr = sb.ToString();
                return sdescr;
            }
            else
            {
                return "";
            }


        }
        /// <summary>
        /// Sets stato to 'S' on every row of Testata_Ordine. Any error is swallowed.
        /// </summary>
        public static void Imposta_Ordini()
        {
            GetConnection();
            if (conn != null)
            {
                try
                {                    
                    mycommand.CommandText = "Update Testata_Ordine  SET stato ='S'";
                    mycommand.ExecuteNonQuery();
                                       
                }
                catch
                {

                }
            }
        }
        
            /// <summary>
            /// Adds or removes one FOTO_ARTICOLI row for an image file. The product code is the
            /// file name up to the first '_', or up to the first '.' if there is no '_'.
            /// </summary>
            public static void insert_Foto_articoli(string sfile, string sfilepercorso,bool delete)
        {
            string scodice="";
            GetConnection();
            if (conn != null)
            {
                try
                {
                    //File esempio: ADAGIO24_30k.jpg o ADAGIO24 cercare _ e tolto lo prendo se no tolgo .jpg
                    if (sfile.IndexOf("_") >= 0)
                    {
                        scodice = sfile.Substring(0,sfile.IndexOf("_"));
                    }
                    else
                    {
                        // If the name contains neither '_' nor '.', IndexOf gives -1 and Substring
                        // throws. The outer catch absorbs this, so nothing is written.
                        scodice = sfile.Substring(0, sfile.IndexOf("."));
                    }                  

                    // The small-image path comes from the full path by swapping ".100k." for
                    // ".30k.". A path without that segment is stored unchanged in both columns.
                    string sperc30k = sfilepercorso.Replace(".100k.", ".30k.");
                    mycommand.Parameters.Clear();
                    if (delete)
                    {
                        mycommand.CommandText = "delete from FOTO_ARTICOLI where codice=@codice";
                        mycommand.Parameters.AddWithValue("@codice", scodice);
                    }
                    else
                    {
                        mycommand.CommandText = "insert into FOTO_ARTICOLI values (@codice,@perc30k,@perc)";
                        mycommand.Parameters.AddWithValue("@codice", scodice);
                        mycommand.Parameters.AddWithValue("@perc30k", sperc30k);
                        mycommand.Parameters.AddWithValue("@perc", sfilepercorso);
                    }
                    // A failing statement is swallowed here, so the parameters below are still
                    // cleared before the shared command is reused.
                    try
                    {
                        mycommand.ExecuteNonQuery();
                    }
                    catch
                    {
                    }
                    mycommand.Parameters.Clear();
                    
                }
                catch
                {

                }
            }


        }

        /// <summary>
        /// Rebuilds FOTO_ARTICOLI from scratch using the catalogue folder under DCIM, creating the
        /// folder if needed. Each "*100k.*" file is paired with the "*30k.*" file whose name equals
        /// its own with "100k." replaced by "30k.". A 100k image with no such partner gets no row.
        /// </summary>
        public static void Aggiorna_Tutti_Prodotti()
        {
            string path_immagini = System.IO.Path.Combine(Android.OS.Environment.GetExternalStoragePublicDirectory(Android.OS.Environment.DirectoryDcim).AbsolutePath.ToString(), Cl_Applicazione.spath_catalogo);
            if (!System.IO.Directory.Exists(path_immagini))
            {
                System.IO.Directory.CreateDirectory(path_immagini);
            }
            string scodice;
            scodice = "";
            GetConnection();
            if (conn != null)
            {
                try
                {
                    // All existing rows are removed first, so any failure later leaves the table
                    // only partly refilled.
                    mycommand.CommandText = "DELETE FROM FOTO_ARTICOLI ";
                    mycommand.ExecuteNonQuery();

                    foreach (string sfile in System.IO.Directory.GetFiles(path_immagini, "*100k.*"))
                    {
                        // The 30k file list is read again for every 100k file.
                        foreach (string sfile30 in System.IO.Directory.GetFiles(path_immagini, "*30k.*"))
                        {
                            System.IO.FileInfo fi = new System.IO.FileInfo(sfile);
                            if (System.IO.Path.GetFileName(sfile30) != fi.Name.Replace("100k.", "30k."))
                            {
                                continue;
                            }
                            // The code is the name up to the first '.'. For example, "X.100k.jpg"
                            // paired with "X.30k.jpg" gives code "X" and stores both full paths.
                            scodice = fi.Name.Substring(0,fi.Name.IndexOf("."));
                            mycommand.Parameters.Clear();
                            mycommand.CommandText = "insert into FOTO_ARTICOLI values (@codice,@perc30k,@perc)";
                            mycommand.Parameters.AddWithValue("@codice", scodice);
                            mycommand.Parameters.AddWithValue("@perc30k", sfile30);
                            mycommand.Parameters.AddWithValue("@perc", sfile);
                            try
                            {
                                mycommand.ExecuteNonQuery();
                                // The loop stops at the first matching partner whether the insert
                                // succeeds or fails, so each 100k file produces at most one row.
                                break;
                            }
                            catch
                            {
                                break;
                            }
                        }
                    }
                    mycommand.Parameters.Clear();
                }
                catch
                {

                }
            }


        }

        /// <summary>
        /// Writes the formatted timestamp as a quoted literal into every row of PARAMETRI. Any
        /// error is ignored.
        /// </summary>
        public static void Aggiorna_Data_AggiornaMento_Catalogo(DateTime data_agg)
        {
            GetConnection();
            if (conn != null)
            {
                try
                {
                    mycommand.CommandText = "Update PARAMETRI SET Data_Aggiornamento_Catalogo ='" + SetDateSQLTime(data_agg) + "'";
                    mycommand.ExecuteNonQuery();
                }
                catch
                {
                }
            }
        }
        /// <summary>
        /// Empties foto_articoli without repopulating it. Aggiorna_Tutti_Prodotti refills the
        /// table.
        /// </summary>
        public static void Aggiorna_Elenco_Catalogo()
        {
            GetConnection();
            if (conn != null)
            {
                try
                {
                    mycommand.CommandText = "Delete from foto_articoli";
                    mycommand.ExecuteNonQuery();
                }
                catch
                {
                }
            }
        }

    }
}
