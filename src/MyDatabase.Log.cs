/*
 * Appends text messages to a month-named log file under the application path, deleting the
 * previous month's file first. It also deletes the TEMP_Righe_Ordini rows of one canvass through
 * the shared command object.
 */
using Mono.Data.Sqlite;
using System;
using System.IO;
using System.Text;
using System.Web;
using System.Data.Common;
using SQLite;
using Android.Content.Res;
using Android.Runtime;
using static Android.Media.CamcorderProfile;
using static IxteNia.GestioneApplicazione.Cl_Applicazione;

namespace IxteNia
{
    partial class MyDatabase
    {
        #region Crea Log

        /// <summary>
        /// Each call creates the Log folder if needed, removes last month's file if present, then
        /// appends one line to this month's file.
        /// </summary>
        public static void f_SalvaLog(string smessaggio)
        {

            //Se non esiste la cartella Log allora la va a creare in automatico
            if (!Directory.Exists(Path.Combine(GestioneApplicazione.Cl_Applicazione.spath_application, "Log")))
            {
                Directory.CreateDirectory(Path.Combine(GestioneApplicazione.Cl_Applicazione.spath_application, "Log"));
            }

            // Only the previous month's file is removed; older files stay. In January,
            // AddMonths(-1) gives December of the prior year, so the name uses that year. Months
            // are not zero-padded, as in Log_YYYY_1.txt.
            if (File.Exists(Path.Combine(GestioneApplicazione.Cl_Applicazione.spath_application, "Log", "Log_" + DateTime.Today.AddMonths(-1).Year + "_" + DateTime.Today.AddMonths(-1).Month + ".txt")))
            {
                //cancella se esiste il log del mese precedente
                File.Delete(Path.Combine(GestioneApplicazione.Cl_Applicazione.spath_application, "Log", "Log_" + DateTime.Today.AddMonths(-1).Year + "_" + DateTime.Today.AddMonths(-1).Month + ".txt"));
            }

            //append data to file
            try
            {

                // Passing true appends to an existing file. Encoding.ASCII writes non-ASCII
                // characters as '?'.
                using (ms_log = new StreamWriter(Path.Combine(GestioneApplicazione.Cl_Applicazione.spath_application, "Log", "Log_" + DateTime.Today.Year + "_" + DateTime.Today.Month + ".txt"), true, Encoding.ASCII))
                {
                    //save file
                    ms_log?.WriteLine(smessaggio);
                }
            }
            finally
            {
                ms_log?.Close();
                ms_log?.Dispose(); // deva liberare la risorsa subito, sennò dopo un po (abbastanza rapidamente) non libera la risorsa e rimana occupato il file, senza possibilità di cancellarlo
                // Setting the shared field to null leaves it empty between calls.
                ms_log = null;
            }
        }
        #endregion

        #region cancella le righe di TEMP_Righe_Ordini del canvass
        /// <summary>
        /// Null IDCanvass or ProgCanvass becomes an empty string, so it matches rows holding empty
        /// text, not rows holding NULL.
        /// </summary>
        public static void pulisci_righe_Ordini_Canvass(string IDCanvass, string ProgCanvass)
        {
            // Nothing runs unless Crea_Database returns true.
            if (Crea_Database() == true)
            {
                SqliteConnection mydb = GetConnection();
                if (mydb != null)
                {
                    mycommand.CommandText =
                        "DELETE FROM TEMP_Righe_Ordini where IDCanvass = @IDCanvass AND ProgCanvass = @ProgCanvass";
                    mycommand.Parameters.Clear();
                    mycommand.Parameters.AddWithValue("@IDCanvass", IDCanvass ?? "");
                    mycommand.Parameters.AddWithValue("@ProgCanvass", ProgCanvass ?? "");
                    // Any failure is swallowed. Parameters are cleared either way so the next use
                    // of mycommand starts clean.
                    try { mycommand.ExecuteNonQuery(); } catch { } finally { mycommand.Parameters.Clear(); }
                }
            }
        }
        #endregion
    }
}
