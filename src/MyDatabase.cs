/*
 * Reduces a PARTITE record's Importo by the Incasso1, Incasso2 and Incasso3 amounts of matching
 * PARTITESTO history records, and parses fixed-width text lines into STATISTICHE objects. Both
 * reconciliation methods match history records on Cliente, DataScadenza and NumeroDoc, and differ
 * in how they decide a record is recent. They keep no state of their own. Only f_Verifica_Incassi
 * reads a shared setting, GiorniAperturaPartita.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace IxteNia
{
    partial class  MyDatabase
    {

        /// <summary>
        /// Also requires an equal Importo. The lastaccess test reads my_rec, not ee, so it admits
        /// every match or none: amounts are subtracted only when DataScadRed is later than
        /// lastaccess.
        /// </summary>
        public static PARTITE Verifica_Partita_Recente(List<PARTITESTO> lsPartiteSto, PARTITE my_rec, DateTime lastaccess)
        {

            PARTITE ret_serie = my_rec;
            if (lsPartiteSto.Where(ee => ee.Cliente == my_rec.Cliente && ee.DataScadenza == my_rec.DataScadenza
            && ee.NumeroDoc == my_rec.NumeroDoc && ee.Importo == my_rec.Importo && my_rec.DataScadRed > lastaccess).Count() > 0
           &&
           lsPartiteSto.Where(ee => ee.Cliente == my_rec.Cliente && ee.DataScadenza == my_rec.DataScadenza
           && ee.NumeroDoc == my_rec.NumeroDoc && ee.Importo == my_rec.Importo && my_rec.DataScadRed > lastaccess).First() != null)
            {
                // ToList runs the filter once, before the loop. Without it, the lazy Where would
                // compare later elements against the my_rec.Importo that the loop is reducing.
                foreach (PARTITESTO my_rec_Sto in lsPartiteSto.Where(ee => ee.Cliente == my_rec.Cliente && ee.DataScadenza == my_rec.DataScadenza
            && ee.NumeroDoc == my_rec.NumeroDoc && ee.Importo == my_rec.Importo && my_rec.DataScadRed > lastaccess).ToList())
                {
                    // Each match removes all three collection amounts. For example, Importo 100
                    // with Incasso 30, 20 and 0 leaves 50.
                    my_rec.Importo = my_rec.Importo - my_rec_Sto.Incasso1;
                    my_rec.Importo = my_rec.Importo - my_rec_Sto.Incasso2;
                    my_rec.Importo = my_rec.Importo - my_rec_Sto.Incasso3;
                }

            }

            return ret_serie;
        }

        public static PARTITE f_Verifica_Incassi(List<PARTITESTO> lsPartiteSto, PARTITE my_rec)
        {
            PARTITE ret_serie = my_rec;

            // Records with Tipo "1" come back without any subtraction.
            if (my_rec.Tipo == "1")
                return ret_serie;

            // A history record counts as recent while DataIncasso1 plus GiorniAperturaPartita days
            // is today or later. With 10 days, a collection dated 4 days ago still qualifies. This
            // test ignores Importo.
            if (lsPartiteSto.Where(ee => ee.Cliente == my_rec.Cliente
                                            && ee.DataScadenza == my_rec.DataScadenza
                                            && ee.NumeroDoc == my_rec.NumeroDoc
                                            && ee.DataIncasso1.AddDays(GestioneApplicazione.Cl_Applicazione.GiorniAperturaPartita) >= DateTime.Today).Count() > 0 &&
                                                lsPartiteSto.Where(ee => ee.Cliente == my_rec.Cliente
                                            && ee.DataScadenza == my_rec.DataScadenza
                                            && ee.NumeroDoc == my_rec.NumeroDoc
                                            && ee.DataIncasso1.AddDays(GestioneApplicazione.Cl_Applicazione.GiorniAperturaPartita) >= DateTime.Today).First() != null)
            {
                // The loop also requires an equal Importo, so if the branch was entered only
                // through records with a different amount, nothing is subtracted. ToList fixes the
                // set before Importo changes.
                foreach (PARTITESTO my_rec_Sto in lsPartiteSto.Where(ee => ee.Cliente == my_rec.Cliente
                                            && ee.Importo == my_rec.Importo
                                            && ee.DataScadenza == my_rec.DataScadenza
                                            && ee.NumeroDoc == my_rec.NumeroDoc
                                            && ee.DataIncasso1.AddDays(GestioneApplicazione.Cl_Applicazione.GiorniAperturaPartita) >= DateTime.Today).ToList())
                {

                    my_rec.Importo = my_rec.Importo - my_rec_Sto.Incasso1;
                    my_rec.Importo = my_rec.Importo - my_rec_Sto.Incasso2;
                    my_rec.Importo = my_rec.Importo - my_rec_Sto.Incasso3;

                }

            }

            return ret_serie;
        }


        /// <summary>
        /// Parses one fixed-width line and returns null for lines under 10 characters.
        /// </summary>
        private static STATISTICHE F_record_SiaSta(string ss)
        {
            if (ss.Length < 10) { return null; }

            int st = 0;
            string part = "";
            STATISTICHE my_sta = new STATISTICHE();
            // The text fields before Quantita are read outside any try, so a line shorter than 35
            // characters throws from Substring instead of returning null.
            part = ss.Substring(st, 1).Trim();
            my_sta.Tiporecord = part;
            st = st + 1;

            part = ss.Substring(st, 4).Trim();
            my_sta.Agente = part;
            st = st + 4;

            part = ss.Substring(st, 6).Trim();
            my_sta.Cliente = part;
            st = st + 6;

            part = ss.Substring(st, 4).Trim();
            my_sta.Anno = part;
            st = st + 4;

            part = ss.Substring(st, 2).Trim();
            my_sta.Mese = part;
            st = st + 2;

            part = ss.Substring(st, 3).Trim();
            my_sta.Gruppo = part;
            st = st + 3;

            part = ss.Substring(st, 15).Trim();
            my_sta.Articolo = part;
            st = st + 15;



            // Each numeric field starts at 0 and is parsed inside its own try, so a parse failure
            // or a short line leaves it at 0. st still advances, which keeps the later offsets
            // fixed: Quantita 35, Valore 44, Omaggi 56, Ettolitri 65, Scontomedio 71, Margine 77.
            my_sta.Quantita = 0;
            try
            {
                part = ss.Substring(st, 9);
                my_sta.Quantita = Convert.ToDouble(GetDecimalValue(part, 0, true));
            }
            catch { }
            st = st + 9;

            my_sta.Valore = 0;

            try
            {

                part = ss.Substring(st, 12);
                // Dividing by 100 turns a parsed 12345 into 123.45.
                my_sta.Valore = Convert.ToDouble(GetDecimalValue(part, 0, true)) / 100;
            }
            catch { }
            st = st + 12;


            my_sta.Omaggi = 0;
            try
            {
                part = ss.Substring(st, 9);
                my_sta.Omaggi = Convert.ToDouble(GetDecimalValue(part, 0, true));
            }
            catch { }
            st = st + 9;

            my_sta.Ettolitri = 0;
            try
            {
                part = ss.Substring(st, 6);
                my_sta.Ettolitri = Convert.ToDouble(GetDecimalValue(part, 2, true)) / 100;
            }
            catch { }
            st = st + 6;


            my_sta.Scontomedio = 0;
            try
            {
                part = ss.Substring(st, 6);
                my_sta.Scontomedio = Convert.ToDouble(GetDecimalValue(part, 2, true)) / 100;
            }
            catch { }
            st = st + 6;

            my_sta.Margine = 0;
            try
            {
                part = ss.Substring(st, 6);
                my_sta.Margine = Convert.ToDouble(GetDecimalValue(part, 2, false)) / 100;
            }
            catch { }
            st = st + 6;


            try
            {
                // The 10-character field at offset 83 replaces the Cliente read at offset 5 when
                // the line has at least 93 characters. On shorter lines the exception is swallowed
                // and the earlier value remains.
                part = ss.Substring(st, 10).Trim();
                my_sta.Cliente = part;
            }
            catch { }

            st = st + 10;
            my_sta.Nome_Cliente = "";

            return my_sta;
        }
    }
}
