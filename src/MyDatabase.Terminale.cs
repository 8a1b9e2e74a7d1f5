/*
 * Loads the single TERMINALTENTATA row into the shared sales object's enable flags, inventory
 * password and round state. It needs both the sales object and a connection. If either is missing,
 * or the table has no row, nothing is set. ReadSezionali runs last, only after a row has been
 * read.
 */
using System;
using Mono.Data.Sqlite;
using IxteNia.GestioneApplicazione;

namespace IxteNia
{
    partial class MyDatabase
    {
        /// <summary>
        /// Legge la riga di TERMINALTENTATA (scritta dalla ricezione e da Setting_Inifio_Fine_Giro) nelle abilitazioni
        /// di Cl_Applicazione.Obj_vendita, con lo stato del giro (STATO "1" = giro iniziato) e il sezionale dei resi.
        /// </summary>
        public static void Leggi_Terminale()
        {
            Tentata_Vendita tv = Cl_Applicazione.Obj_vendita;
            if (tv == null || GetConnection() == null)
            {
                return;
            }
            // Only the first row returned is used; any further rows are ignored.
            mycommand.CommandText = "select * from TERMINALTENTATA";
            using (SqliteDataReader r = mycommand.ExecuteReader())
            {
                if (!r.Read())
                {
                    return;
                }
                // The lambda captures the open reader, so it is valid only inside this using
                // block.
                Func<string, bool> b = (campo) => Flag(r, campo);
                tv.Abilita_Tentata_Vendita = b("Abilita_Tentata_Vendita");
                tv.Abilita_Ciclo_Vendita = b("Abilita_Ciclo_Vendita");
                tv.Abilita_Annulla_Doc = b("Abilita_Annulla_Doc");
                tv.Blocca_La_Giacenza = b("Blocca_La_Giacenza");
                tv.Abilita_Reso_Clienti = b("Abilita_Reso_Clienti");
                tv.Abilita_Reso_Mag = b("Abilita_Reso_Mag");
                tv.Abilita_Xe = b("Abilita_XE");
                tv.Abilita_Car = b("Abilita_CAR");
                tv.Abilita_Lotti = b("Abilita_Lotti");
                tv.Abilita_Inventario = b("Abilita_Inventario");
                tv.Password_Inventario = Testo(r, "Password_Inventario");
                tv.Blocca_Giac = b("BloccaGiac");
                tv.PrevenditaDiretta = b("PrevenditaDiretta");
                // The text is trimmed, so " 1" also counts as started; any other value means not
                // started.
                tv.InizioGiro = Testo(r, "STATO").Trim() == "1";
                // A null date becomes DateTime.MinValue instead of keeping the previous value.
                tv.DtInizio_Giro = Data(r, "DATA_INIZIO") ?? DateTime.MinValue;
            }
            // Called after the using block has disposed the reader.
            tv.ReadSezionali();
        }
    }
}
