using System;
using System.Data;
using Mono.Data.Sqlite;
using IxteNia.GestioneApplicazione;

namespace IxteNia
{
    public partial class Cl_TrasmissioneSQL
    {
        // terminale ricevuto con l'anagrafica agenti (sezionali e numeratori), applicato a TERMINALTENTATA
        static TERMINALTENTATA myterm;

        // riga della tabella dei lotti da inviare: il lotto letto da righe_ordini_lotti per la riga d'ordine indicata
        private static void AggiungiRigaLotto(DataTable mygestlotti, SqliteDataReader rd, int numeroriga, double quantita, string nota, DateTime dataordine)
        {
            // A null table means lots are not sent in this run, so the row is dropped and callers
            // need no check.
            if (mygestlotti == null)
            {
                return;
            }
            DataRow riga = mygestlotti.NewRow();
            riga["Codice_Terminale"] = Cl_Applicazione.Codice_terminale;
            riga["Agente"] = Cl_Applicazione.Codicegente;
            riga["NumeroOrdine"] = Convert.ToInt32(rd["NumeroOrdine"]);
            riga["Data_Ordine"] = dataordine;
            riga["Numeroriga"] = numeroriga;
            riga["Codice_Articolo_Ordine"] = rd["Codice_Articolo_Ordine"].ToString();
            riga["Lotto"] = rd["Lotto"].ToString();
            DateTime scadenza;
            // An empty or unparsable expiry goes out as DBNull instead of failing.
            riga["Scadenza"] = DateTime.TryParse(rd["Scadenza"].ToString(), out scadenza) ? (object)scadenza : DBNull.Value;
            riga["Quantita_Lotto"] = quantita;
            riga["TimeStamp"] = DateTime.Now;
            // This column exists only with Interfaccia_Maestrale and Gestioneconsegnatari both
            // set; writing it otherwise would throw.
            if (mygestlotti.Columns.Contains("NUMEROREG_ALI"))
            {
                riga["NUMEROREG_ALI"] = nota;
            }
            mygestlotti.Rows.Add(riga);
        }

        // riga di SIA_CLIENTINUOVI_MOD dal cliente nuovo o modificato letto da AnagraficaClienti (colonne con lo stesso nome)
        private static DataRow F_Insert_Cliente(DataTable myclienti, SqliteDataReader cliente)
        {
            DataRow riga = myclienti.NewRow();
            for (int i = 0; i < cliente.FieldCount; i++)
            {
                string nome = cliente.GetName(i);
                // Unmatched columns and NULL values leave the row's default.
                if (!myclienti.Columns.Contains(nome) || cliente.IsDBNull(i))
                {
                    continue;
                }
                // A value not convertible to the column type is skipped.
                try
                {
                    riga[nome] = Convert.ChangeType(cliente.GetValue(i), myclienti.Columns[nome].DataType);
                }
                catch
                {
                }
            }
            // An empty agent falls back to the current agent.
            if (riga["Agente"] == DBNull.Value || riga["Agente"].ToString().Trim() == "")
            {
                riga["Agente"] = Cl_Applicazione.Codicegente;
            }
            riga["TimeStamp"] = DateTime.Now;
            return riga;
        }
    }
}
