/*
 * Fills order-line DataRows for fixed-value lines, forwards an order transmission to Trasmetti,
 * and pulls document numbers out of backslash-separated strings. f_Riga_Bonifico writes defaults
 * into a row the caller supplies. It then overrides some columns depending on the Briravan flag
 * and the company name. f_numdoc and f_numdoc2 each take one segment of the same kind of path-like
 * text, but a different segment.
 */
using System;

using System.Data;
using System.Data.SqlClient;


using C1.C1Zip;


namespace IxteNia
{
    public partial class Cl_TrasmissioneSQL : IDisposable
    {

        /// <summary>
        /// Writes into a row the caller already created, so its table must have every column named
        /// here; an unknown column name throws. VALORE goes into both unit price and line total, so
        /// quantity never multiplies it.
        /// </summary>
        private void f_Riga_Bonifico(string scodicebonifico, string sagente, DateTime dataord, string snumeroord, string sIspettore, ref DataRow row, string stiporiga, double VALORE)
        {

            row["Agente"] = sagente;
            row["NumeroOrdine"] = snumeroord;
            row["Data_Ordine"] = dataord;
            row["NumeroRiga"] = 0;
            row["Codice_Articolo_Ordine"] = scodicebonifico;
            row["Descrizione_Articolo_Ordine"] = "BONIFICO PROMOZ. CONCORD.";
            row["Quantita_Ordine"] = 0;
            // With Briravan set, the line type replaces the fixed description and quantity becomes
            // 1.
            if (IxteNia.GestioneApplicazione.Cl_Applicazione.Briravan)
            {
                row["Descrizione_Articolo_Ordine"] = stiporiga;
                row["Quantita_Ordine"] = 1;
            }

            row["Qxc_Ordine"] = 1;
            row["UV_Ordine"] = "C";
            row["Prezzo_Unitario_Ordine"] = VALORE;
            row["Totale_Riga"] = VALORE;

            row["IVA"] = 0;
            row["ScontoP1_Ordine"] = 0;
            row["ScontoP2_Ordine"] = 0;
            row["ScontoP3_Ordine"] = 0;
            row["ScontoP4_Ordine"] = 0;
            row["ScontoP5_Ordine"] = 0;
            row["IDCanvass"] = "";
            row["ProgCanvass"] = "";
            row["PrezzoListino"] = 0;
            row["ScontoListino1"] = 0;
            row["ScontoListino2"] = 0;
            row["ScontoListino3"] = 0;
            row["ScontoListino4"] = 0;
            row["AListinoSpeciale"] = false;
            row["Totcauzioni"] = 0;
            row["Nota"] = "";
            if (IxteNia.GestioneApplicazione.Cl_Applicazione.Briravan)
            {
                row["Nota"] = stiporiga; 
            }
            row["codicecauzione"] = "";
            row["codicesconto"] = "";
            row["Cons_Borsellino"] = 0;
            row["ConsOmaggiBorsellino"] = 0;
            row["CatBors"] = "";
            row["FlagTiposco_Ordine"] = "";
            row["CausaleReso"] = "";
            row["DescrizioneReso"] = "";
            row["Tipo_sconto1"] = "P";
            row["Tipo_sconto2"] = "P";
            row["Tipo_sconto3"] = "P";
            row["Tipo_sconto4"] = "P";
            row["Provvigione"] = 0;
            row["CodiceListino"] = "";
            row["Ispettore"] = sIspettore;
            row["Causaleriga"] = stiporiga;
            row["Stato"] = "";
            row["TimeStamp"] = DateTime.Now;
            row["Codiva"] = "";

            // Runs after the Briravan branches, so for a company name containing "SERRA" in any
            // case, quantity 1 and price list "01" win. A null Societa throws here.
            if (IxteNia.GestioneApplicazione.Cl_Applicazione.Societa.ToUpper().IndexOf("SERRA") >= 0)
            {
                row["Quantita_Ordine"] = 1;
                row["CodiceListino"] = "01";
            }
        }


        /// <summary>
        /// Ignores what Trasmetti does and returns true, passing null and false for its last two
        /// arguments.
        /// </summary>
        public bool Trasmetti_Ordine(string sweb_service, string sterm, DateTime Data_Ultimo_Aggiornamento, string sversioneIpad, bool Inizializza, string DataFiltro, bool ricevi_agg, bool invia_incassi, int snumord, string scodicecliente)
        {

            Trasmetti(sweb_service, sterm, Data_Ultimo_Aggiornamento, sversioneIpad, Inizializza, DataFiltro, ricevi_agg, invia_incassi, snumord,scodicecliente,null,false);

            return true;
        }



        /// <summary>
        /// Returns the third backslash-separated segment: "A\B\123\X" gives "123". Input with fewer
        /// than three segments comes back unchanged. Null input makes Split throw, which is caught,
        /// so null is returned.
        /// </summary>
        private string f_numdoc2(string snumdoc)
        {
            String sretur = snumdoc;
            try
            {
                string[] ss1 = snumdoc.Split('\\');
                if (ss1.Length >= 3)
                {
                    sretur = ss1[2];

                }
            }
            catch
            {

            }
            return sretur;
        }

        /// <summary>
        /// Keeps the text after the last backslash and left-pads it with zeros to seven characters:
        /// "DOC\45" gives "0000045". Longer values are not cut. On null input the exception is
        /// caught and null is returned.
        /// </summary>
        private string f_numdoc(string snumdoc)
        {
            String sretur = snumdoc;
            try
            {
                String s = "";
                int x = 0;
                x = sretur.Length - 1;
                // Builds a reversed copy s that is used only to test for a backslash; reversing
                // does not change that test.
                while (x >= 0)
                {

                    s += sretur[x];


                    x += -1;
                }
                if (s.IndexOf("\\") >= 0)
                {
                    sretur = sretur.Substring(sretur.LastIndexOf("\\") + 1);
                }
                while (sretur.Length < 7)
                {
                    sretur = "0" + sretur;
                }
            }
            catch
            {

            }
            return sretur;
        }
    }
}
