using System;
using System.IO;
using Android.App;
using Android.Widget;
using Mono.Data.Sqlite;

namespace IxteNia.Tests
{
    // Cartella dati nuova per ogni test: HOME (la cartella Personal dell'app) viene svuotata; è la cartella temporanea
    // che IxteNia.Tests.csproj dà al processo dei test, e nessun'altra
    static class Dati
    {
        public static string Home => Environment.GetFolderPath(Environment.SpecialFolder.Personal);
        public static string Db => Path.Combine(Home, "PelvoVo2.sql");

        public static void Nuova()
        {
            // The prefix check keeps the deletions below from touching any folder other than the
            // test one.
            if (!Path.GetFileName(Home).StartsWith("IxteNia.Tests-")) throw new InvalidOperationException("HOME non è la cartella temporanea dei test: " + Home);
            Directory.CreateDirectory(Home);
            // Closes the app connection and clears the SQLite pools first, so no open handle
            // blocks deleting the database file.
            Chiudi();
            foreach (var d in Directory.GetDirectories(Home)) Directory.Delete(d, true);
            foreach (var f in Directory.GetFiles(Home)) File.Delete(f);
            // Relative paths such as "Assets/..." resolve against the test binaries folder.
            Environment.CurrentDirectory = AppDomain.CurrentDomain.BaseDirectory;
            // app appena installata: nessuna ricerca clienti ricordata da un test precedente
            GestioneApplicazione.Cl_Applicazione.Tipo_Ricerca_Cliente = 0;
            GestioneApplicazione.Cl_Applicazione._stringa_ricerca = "";
            GestioneApplicazione.Cl_Ordine.item_articolo = null; // né l'ultimo articolo aperto (il generatore di documenti lo riusa)
        }

        // come alla chiusura dell'app: nessuna activity, connessione chiusa
        public static void Chiudi()
        {
            Host.Reset(Home);
            MyDatabase.conn?.Close();
            MyDatabase.conn = null;
            // The commands are dropped with the connection so that none is reused against a closed
            // one.
            MyDatabase.mycommand = MyDatabase.mycommand2 = MyDatabase.mycommand_inc = null;
            SqliteConnection.ClearAllPools();
        }

        /// <summary>
        /// Opens its own connection, apart from MyDatabase.conn. Convert.ToString turns no row or
        /// NULL into "", which some assertions rely on.
        /// </summary>
        public static string Valore(string sql)
        {
            using (var c = new SqliteConnection("Data Source=" + Db))
            {
                c.Open();
                using (var cmd = c.CreateCommand())
                {
                    cmd.CommandText = sql;
                    return Convert.ToString(cmd.ExecuteScalar());
                }
            }
        }

        // un file della sede (es. SIAPARAMETRI) ricevuto: importato come fa la trasmissione, Importa_File col nome del file
        public static void Ricevi(string file, params string[] righe) =>
            MyDatabase.Importa_File(new StreamReader(new MemoryStream(System.Text.Encoding.ASCII.GetBytes(string.Join("\r\n", righe) + "\r\n"))), file);

        // un ordine registrato dalle schermate: cliente 000001 (lettera B), 4 del primo articolo, riepilogo, registra; poi il menu
        public static void Ordine()
        {
            // The row indices rely on the host data: letter B at position 1 and client 000001
            // first.
            Premi("btnInserimento");
            ((AdapterView)Host.FindView("listaalfabetico")).PerformItemClick(1);
            ((AdapterView)Host.FindView("listaclienti")).PerformItemClick(0);
            Premi("btnOrdine_TestataOrdine");
            ((AdapterView)Host.FindView("listaArticoli")).PerformItemClick(0);
            Premi("btnnum_4");
            Premi("btnok");
            Premi("btnRiepilogo");
            Premi("btnRegistra_Ordine");
            Host.Back();
        }

        static void Premi(string id) => Host.FindView(id).PerformClick();

        public static void Esegui(string sql)
        {
            using (var c = new SqliteConnection("Data Source=" + Db))
            {
                c.Open();
                using (var cmd = c.CreateCommand())
                {
                    cmd.CommandText = sql;
                    cmd.ExecuteNonQuery();
                }
            }
        }
    }
}
