using System;
using System.IO;
using Android.App;
using Mono.Data.Sqlite;

namespace IxteNia.Tests
{
    // Cartella dati nuova per ogni test: HOME (la cartella Personal dell'app) viene svuotata
    static class Dati
    {
        public static string Home => Environment.GetFolderPath(Environment.SpecialFolder.Personal);
        public static string Db => Path.Combine(Home, "PelvoVo2.sql");

        public static void Nuova()
        {
            Chiudi();
            foreach (var d in Directory.GetDirectories(Home)) Directory.Delete(d, true);
            foreach (var f in Directory.GetFiles(Home)) File.Delete(f);
            Environment.CurrentDirectory = AppDomain.CurrentDomain.BaseDirectory;
            // app appena installata: nessuna ricerca clienti ricordata da un test precedente
            GestioneApplicazione.Cl_Applicazione.Tipo_Ricerca_Cliente = 0;
            GestioneApplicazione.Cl_Applicazione._stringa_ricerca = "";
        }

        // come alla chiusura dell'app: nessuna activity, connessione chiusa
        public static void Chiudi()
        {
            Host.Reset(Home);
            MyDatabase.conn?.Close();
            MyDatabase.conn = null;
            MyDatabase.mycommand = MyDatabase.mycommand2 = MyDatabase.mycommand_inc = null;
            SqliteConnection.ClearAllPools();
        }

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
