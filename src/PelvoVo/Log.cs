using System;
using System.IO;
using System.Text;
using IxteNia.GestioneApplicazione;

namespace IxteNia
{
    // log della stampa: righe con data e ora nel file Log_Stampa.txt della cartella Log dell'applicazione
    public static class Log
    {
        private static readonly object _lock = new object();

        private static string File_Log()
        {
            string spath = Cl_Applicazione.spath_application;
            if (string.IsNullOrEmpty(spath))
            {
                spath = System.Environment.GetFolderPath(System.Environment.SpecialFolder.Personal);
            }
            string sdir = Path.Combine(spath, "Log");
            if (!Directory.Exists(sdir))
            {
                Directory.CreateDirectory(sdir);
            }
            return Path.Combine(sdir, "Log_Stampa.txt");
        }

        // inizia un nuovo file di log (quello della stampa precedente viene sovrascritto)
        public static void InitLogFile()
        {
            lock (_lock)
            {
                try
                {
                    File.WriteAllText(File_Log(), DateTime.Now.ToString("dd/MM/yyyy HH:mm:ss") + " Inizio log" + System.Environment.NewLine, Encoding.UTF8);
                }
                catch (Exception)
                {
                    // il log non deve mai bloccare la stampa
                }
            }
        }

        public static void WriteLog(string smessaggio)
        {
            WriteLog(new string[] { smessaggio });
        }

        // ogni messaggio su una riga, tutte con la stessa data e ora
        public static void WriteLog(string[] messaggi)
        {
            if (messaggi == null || messaggi.Length == 0)
            {
                return;
            }
            string sora = DateTime.Now.ToString("dd/MM/yyyy HH:mm:ss");
            StringBuilder sb = new StringBuilder();
            foreach (string smessaggio in messaggi)
            {
                sb.Append(sora).Append(' ').Append(smessaggio ?? "").Append(System.Environment.NewLine);
            }
            lock (_lock)
            {
                try
                {
                    File.AppendAllText(File_Log(), sb.ToString(), Encoding.UTF8);
                }
                catch (Exception)
                {
                    // il log non deve mai bloccare la stampa
                }
            }
        }
    }
}
