/*
 * Downloads a file whose server location and name come from the first row of a FileTransfer table,
 * saves it in the folder _rx, passes it to Cl_Trasmission.DecomprimiFile, and loads the first XML
 * file for this terminal into a DataSet; any failure yields null. The other methods fill a
 * caller-supplied DataRow for one order line from the current record of a SqliteDataReader, in
 * three variants with different quantity, price and discount rules. The line-type string ("A",
 * "O", "S" or other) picks which fields are copied, zeroed or recomputed.
 * f_Nuova_Riga_Ordine_Raltadex also calls f_Calcola_BorsellinoSpeso to compute Cons_Borsellino
 * from the reader's prices and discounts.
 */
using System;
using System.Data;
using System.Net;
using System.IO;
using System.Linq;
using Mono.Data.Sqlite;
using IxteNia.GestioneApplicazione;

namespace IxteNia
    {
    public partial class Cl_TrasmissioneSQL : IDisposable
        {
        /// <summary>
        /// Lettura del file contenente i dati da ricevere
        /// </summary>
        public static DataSet ReadFileFromServer(DataSet dsret, string _rx)
            {
            // Stays null unless the try block completes; every exception, including those rethrown
            // by the copy loop, is swallowed below, so callers must test for null instead of
            // catching.
            DataSet dsrecrx = null;

            try
                {


                // legge il percorso del server dai dati in tabella FileTransfer
                var serverPath = dsret.Tables["FileTransfer"].Rows[0]["PathServer"].ToString().Trim();
                var fileName = dsret.Tables["FileTransfer"].Rows[0]["FileZip"].ToString().Trim();
                // The URL is plain concatenation, so serverPath must end with a separator unless
                // fileName starts with one; it is built before the leading slash is stripped, so
                // the remote name keeps its slash.
                Uri fileUrl = new Uri(serverPath + fileName);

                // Uses the name as read, before the leading slash is removed below.
                if (File.Exists(Path.Combine(_rx, fileName)))
                    File.Delete(Path.Combine(_rx, fileName));

                // Elimina lo slash iniziale se c'è
                if (fileName.Length > 1 && fileName.Substring(0, 1) == "/")
                    fileName = fileName.Substring(1, fileName.Length - 1);


                // Crea il file locale in cui salvare i dati ricevuti
                // Crea la url con il file da leggere
                int bytesProcessed = 0;


                // WebRequest.Create picks the handler from the URI scheme; the cast on the
                // response only succeeds for HTTP(S), and any other response type throws
                // InvalidCastException, which ends as a null result.
                WebRequest webRequest = WebRequest.Create(fileUrl);

                HttpWebResponse responseStream = (HttpWebResponse)webRequest.GetResponse();

                Stream remoteStream = responseStream.GetResponseStream();
                StreamReader fileDataReader = new StreamReader(remoteStream);


                long contentLength = responseStream.ContentLength;
                // The space fill is never written out, because each Write copies only the
                // bytesRead bytes just received.
                byte[] buffer = (new byte[256]).Select(i => (byte)32).ToArray();

                // The first read comes before the local file is opened; for an empty response the
                // loop never runs and an empty file is left in _rx.
                int bytesRead = remoteStream.Read(buffer, 0, 256);
                var thepath = Path.Combine(_rx, fileName);
                // FileMode.Create truncates any file already at thepath.
                FileStream localStream = new FileStream(thepath, FileMode.Create, FileAccess.Write);

                StreamWriter sw1 = new StreamWriter(localStream);


                try
                    {
                    // Copies in 256-byte chunks until Read returns 0 at end of stream; e.g. a
                    // 600-byte body is written as 256 + 256 + 88 and bytesProcessed ends at 600.
                    while (bytesRead > 0)
                        {
                        bytesProcessed += bytesRead;
                        localStream.Write(buffer, 0, bytesRead);

                        bytesRead = remoteStream.Read(buffer, 0, 256);

                        }
                    }
                catch (Exception)
                    {
                    // On a failed copy all three streams are closed and the partial file removed
                    // before rethrowing, so no truncated file is left for decompression.
                    remoteStream.Close();
                    localStream.Close();
                    responseStream.Close();
                    File.Delete(thepath);
                    throw;
                    }
                // Closing localStream flushes the file to disk before it is handed to the
                // decompression step.
                remoteStream.Close();
                localStream.Close();
                responseStream.Close();


                // Se l'applicazione si è chiusa prima di importare i dati ricevuti
                // ci possono essere dei file zip o xml non processati
                // devono essere cancellati
                if (System.IO.Directory.Exists(Path.Combine(Cl_Applicazione.spath_application, "rx")))
                    {
                    // In a search pattern only * and ? are wildcards, so the seven underscores are
                    // literal: with terminal code T01 this matches e.g. "xT01_______a.xml".
                    // Removing leftovers first keeps an older matching file from being read when
                    // the same folder is searched afterwards.
                    foreach (var streamzip in System.IO.Directory.GetFiles(Path.Combine(Cl_Applicazione.spath_application, "rx"), "*" + Cl_Applicazione.Codice_terminale + "_______*.xml"))
                        {
                        if (File.Exists(streamzip))
                            File.Delete(streamzip);
                        }
                    }



                // Decompression runs only if the download left a file at this path.
                if (File.Exists(Path.Combine(_rx, fileName)))
                    {
                    Cl_Trasmission.DecomprimiFile(_rx, fileName);
                    }

                // La lettura viene fatta per terminale
                var filex = Cl_Applicazione.Codice_terminale;

                // Searches the folder of the downloaded file, with the same terminal-specific
                // pattern used in the cleanup above.
                var fileEstratti = Directory.GetFiles(Path.GetDirectoryName(thepath), "*" + filex + "_______*.xml");
                dsrecrx = new DataSet();
                // With no matching file an empty DataSet is returned, not null, so callers can
                // tell "nothing for this terminal" from a failure. When several files match, only
                // the first returned by GetFiles is read, and that order is not guaranteed.
                if (fileEstratti.Length > 0)
                    {
                    dsrecrx.ReadXml(fileEstratti[0]);
                    }
                }
            catch (Exception)
                {
                dsrecrx = null;
                }
            return dsrecrx;
            }
        /// <summary>
        /// Procedura di uso comune per caricare un ordine in tabella per la trasmissione
        /// </summary>
        void f_Nuova_Riga_Ordine(SqliteDataReader red2, string sagente, DateTime dataord, string sIspettore, ref DataRow row, string stiporiga, int iriga, DateTime data_registrazione, string sformato, double quantita, string snotaformato, double scPag_Raltadex, bool prenotazione, double sconto_pag, double omaggio,
            bool omabors)
            {


            // Copies reader values as objects, so DBNull passes into the row unchanged; the caller
            // owns the row and adds it to its table.
            row["Agente"] = sagente;
            row["NumeroOrdine"] = red2["NumeroOrdine"];
            row["Data_Ordine"] = dataord;
            row["NumeroRiga"] = iriga;
            row["Codice_Articolo_Ordine"] = red2["Codice_Articolo_Ordine"];
            row["Descrizione_Articolo_Ordine"] = red2["DesArt"];
            // The else on the next lines belongs to if (omabors): with omabors set, a non-"A" line
            // gets OmaggioBorsellino from omaggio and Quantita_Ordine is left unset; otherwise it
            // takes Quantita_Omaggio_Ordine.
            if (stiporiga == "A")
                row["Quantita_Ordine"] = red2["Quantita_Ordine"];
            else // omaggio
                if (omabors)
                row["OmaggioBorsellino"] = omaggio;
            else
                row["Quantita_Ordine"] = red2["Quantita_Omaggio_Ordine"];

            row["Qxc_Ordine"] = red2["Qxc_Ordine"];
            row["UV_Ordine"] = red2["UV_Ordine"];
            // Case-insensitive substring match on the company name; for either tested string the
            // unit is forced to "C" and Qxc to "1", overriding the values just copied.
            if (Cl_Applicazione.Societa.ToUpper().IndexOf("TELMEZA") >= 0 || Cl_Applicazione.Societa.ToUpper().IndexOf("GIOIA") >= 0) // quantità sempre in cartone e Qxc = 1
                {
                row["UV_Ordine"] = "C";
                row["Qxc_Ordine"] = "1";
                }
            // "O" lines get zero price, total and discounts only when Interfaccia_Maestrale is
            // off; with it on they keep the reader's values and are relabeled "-" further down.
            if (stiporiga == "O" && !Cl_Applicazione.Interfaccia_Maestrale)
                {
                row["Prezzo_Unitario_Ordine"] = 0;
                row["Totale_Riga"] = 0;
                row["IVA"] = red2["IVA"];

                row["ScontoP1_Ordine"] = 0;
                row["ScontoP2_Ordine"] = 0;
                row["ScontoP3_Ordine"] = 0;
                row["ScontoP4_Ordine"] = 0;
                row["ScontoP5_Ordine"] = 0;
                }
            else
                {
                // For a matching company the price is parsed from its string and rounded to 3
                // decimals with decimal.Round's default to-even rule, e.g. 1.2345 becomes 1.234.
                if (Cl_Applicazione.Societa.ToUpper().IndexOf("SERRA") >= 0)
                    row["Prezzo_Unitario_Ordine"] = decimal.Round(Convert.ToDecimal(red2["Prezzo_Unitario_Ordine"].ToString()), 3);
                else
                    row["Prezzo_Unitario_Ordine"] = red2["Prezzo_Unitario_Ordine"];

                row["Totale_Riga"] = red2["Totale_Riga"];
                row["IVA"] = red2["IVA"];
                row["ScontoP1_Ordine"] = red2["ScontoP1_Ordine"];
                row["ScontoP2_Ordine"] = red2["ScontoP2_Ordine"];
                row["ScontoP3_Ordine"] = red2["ScontoP3_Ordine"];
                row["ScontoP4_Ordine"] = red2["ScontoP4_Ordine"];
                row["ScontoP5_Ordine"] = red2["ScontoP5_Ordine"];
                }



            // Null qxcDivC or qxcDivM defaults to 1, and a zero qxcDivC is treated as 1. For a "U"
            // line with a UVPZ value the price becomes round(price / qxcDivC, 2) * qxcDivM, e.g.
            // 12.00 / 6 = 2.00, times 2 = 4.00. The assignments at the end of the block set
            // Qxc_Ordine to qxcDivC and UV_Ordine to UM, replacing the ones made inside it.
            if (Cl_Applicazione.Briravan)
                // aggiungo la divisione per il quantità in Cartone del prezzo unitario
                {
                int qxcDivC = 1;
                int qxcDivM = 1;
                qxcDivC = red2["qxcDivC"] == DBNull.Value ? 1 : Convert.ToInt32(red2["qxcDivC"].ToString());
                qxcDivM = red2["qxcDivM"] == DBNull.Value ? 1 : Convert.ToInt32(red2["qxcDivM"].ToString());
                string UVPZ = red2["UVPZ"] == DBNull.Value ? "" : red2["UVPZ"].ToString();
                row["UV_Ordine"] = red2["UM"];
                if (red2["UV_Ordine"].ToString() == "U" && UVPZ != "")
                    row["UV_Ordine"] = UVPZ;
                if (red2["UV_Ordine"].ToString() == "U" && UVPZ != "")
                    {
                    row["Prezzo_Unitario_Ordine"] = Convert.ToDouble(Decimal.Round(Convert.ToDecimal(red2["Prezzo_Unitario_Ordine"]) / (qxcDivC == 0 ? 1 : qxcDivC), 2)) * qxcDivM;
                    row["Qxc_Ordine"] = qxcDivM;
                    }
                row["Qxc_Ordine"] = qxcDivC == 0 ? 1 : qxcDivC; // per test se è a zero forza 1
                row["UV_Ordine"] = red2["UM"];
                }
            // These fields are copied for every line type, after the type-specific price handling.
            row["PrezzoListino"] = red2["PrezzoListino"];
            row["ScontoListino1"] = red2["ScontoListino1"];
            row["ScontoListino2"] = red2["ScontoListino2"];
            row["ScontoListino3"] = red2["ScontoListino3"];
            row["ScontoListino4"] = red2["ScontoListino4"];
            row["AListinoSpeciale"] = red2["AListinoSpeciale"];
            row["Totcauzioni"] = red2["Totcauzioni"];
            row["Nota"] = red2["Nota"];
            row["codicecauzione"] = red2["codicecauzione"];
            row["codicesconto"] = red2["codicesconto"];
            row["Cons_Borsellino"] = red2["ConsFatturato"];
            row["ConsOmaggiBorsellino"] = red2["ConsOmaggi"];
            row["CatBors"] = red2["CatBors"];
            row["FlagTiposco_Ordine"] = red2["FlagTiposco_Ordine"];
            row["IDCanvass"] = red2["IDCanvass"];
            row["ProgCanvass"] = red2["ProgCanvass"];
            // With Watt_Desktop set, codicegusto takes the reader's codicecauzione value.
            if (Cl_Applicazione.Watt_Desktop) // usato il codicecauzione per i codice gusto
                row["codicegusto"] = red2["codicecauzione"];


            row["Ispettore"] = sIspettore;
            // stiporiga is a by-value parameter, so this relabeling only changes the Causaleriga
            // written here, not the caller's variable.
            if (stiporiga == "O" && Cl_Applicazione.Interfaccia_Maestrale)
                stiporiga = "-";
            row["Causaleriga"] = stiporiga; // Causale riga in base alla quantità

            // A non-empty sformato always replaces the Nota copied above, but sets Formato only
            // when it contains no " - "; with an empty sformato this variant leaves Formato unset.
            if (sformato != "") // cioè è uno sconto su un omaggio o0s uno sconto
                {
                if (sformato.IndexOf(" - ") < 0)
                    row["Formato"] = sformato;
                row["Nota"] = snotaformato;
                }
            row["Stato"] = "";
            row["TimeStamp"] = DateTime.Now;
            // Codiva is the trimmed Sottolinea value, or "" when that column is null.
            row["Codiva"] = red2["Sottolinea"] == DBNull.Value ? "" : red2["Sottolinea"].ToString().Trim();

            }

        /// <summary>
        /// Returns a per-unit amount; callers multiply it by a quantity. The five row discounts are
        /// applied in cascade, each on the already-reduced price: 100 with ScontoP1 10 and ScontoP2
        /// 5 gives 90, then 85.5. Every value is parsed from its string, so a null column (empty
        /// string) throws FormatException, and parsing follows the current culture.
        /// </summary>
        private double f_Calcola_BorsellinoSpeso(SqliteDataReader red2, bool scontoage)
            {
            double prezzo_netto = Convert.ToDouble(red2["PREZZO_UNITARIO_ORDINE"].ToString()); // prezzo inclusivo dello sconto a riga

            // Eliminazione sconto su riga per imprimere quello giusto 09/11/2010
            prezzo_netto = prezzo_netto - prezzo_netto * Convert.ToDouble(red2["ScontoP1_ordine"].ToString()) / 100;
            prezzo_netto = prezzo_netto - prezzo_netto * Convert.ToDouble(red2["ScontoP2_ordine"].ToString()) / 100;
            prezzo_netto = prezzo_netto - prezzo_netto * Convert.ToDouble(red2["ScontoP3_ordine"].ToString()) / 100;
            prezzo_netto = prezzo_netto - prezzo_netto * Convert.ToDouble(red2["ScontoP4_ordine"].ToString()) / 100;
            prezzo_netto = prezzo_netto - prezzo_netto * Convert.ToDouble(red2["ScontoP5_ordine"].ToString()) / 100;
            if (scontoage)
                {

                // With scontoage the result is the scontoborsellino percentage of the net price,
                // not the price after it: 85.5 at 20 gives 17.1, and for a "C" line with QxC 12 it
                // becomes 205.2.
                prezzo_netto = (prezzo_netto * Convert.ToDouble(red2["scontoborsellino"].ToString()) / 100); // scontoborsellino è lo sconto su riga 
                if (red2["UV_ordine"].ToString() == "C")
                    prezzo_netto = prezzo_netto * Convert.ToDouble(red2["QxC_Ordine"].ToString());

                }
            else
                {
                // Without scontoage ScontoP6 is applied as one more cascading discount, then a "C"
                // line is scaled to the carton by QxC.
                prezzo_netto = prezzo_netto - prezzo_netto * Convert.ToDouble(red2["ScontoP6_ordine"].ToString()) / 100; // ScontoP6_ordine contiene lo sconto aggiuntivo
                if (red2["UV_ordine"].ToString() == "C")
                    prezzo_netto = prezzo_netto * Convert.ToDouble(red2["QxC_Ordine"].ToString());

                }
            return prezzo_netto;
            }

        /// <summary>
        /// Quantities come from the quantita and omaggio parameters rather than the reader, and
        /// several extra columns are filled (magazzino from formato, ScontoP8 from Sconto9 with 0
        /// for null).
        /// </summary>
        void f_Nuova_Riga_Ordine_Raltadex(SqliteDataReader red2, string sagente, DateTime dataord, string sIspettore, ref DataRow row, string stiporiga, int iriga, DateTime data_registrazione, string sformato, double quantita, string snotaformato, double scPag_Raltadex, bool prenotazione, double sconto_pag, double omaggio,
        string flag_int, double sconto_ritiro, DateTime data_consegna, bool omadabors)
            {
            row["Agente"] = sagente;
            row["NumeroOrdine"] = red2["NumeroOrdine"];
            row["Data_Ordine"] = dataord;
            row["NumeroRiga"] = iriga;
            row["Codice_Articolo_Ordine"] = red2["Codice_Articolo_Ordine"];
            row["Descrizione_Articolo_Ordine"] = red2["Descrizione_Articolo_Ordine"];

            if (stiporiga == "A")
                row["Quantita_Ordine"] = quantita;
            else
                row["Quantita_Ordine"] = omaggio;
            row["magazzino"] = red2["formato"];
            row["Qxc_Ordine"] = red2["Qxc_Ordine"];
            row["UV_Ordine"] = red2["UV_Ordine"];

            row["Cons_Borsellino"] = red2["ConsFatturato"];
            row["ConsOmaggiBorsellino"] = red2["ConsOmaggi"];
            row["CatBors"] = red2["CodBors"];

            row["Prezzo_Unitario_Ordine"] = red2["Prezzo_Unitario_Ordine"];
            row["ScontoP1_Ordine"] = red2["ScontoP1_Ordine"];
            row["ScontoP2_Ordine"] = red2["ScontoP2_Ordine"];
            row["ScontoP3_Ordine"] = red2["ScontoP3_Ordine"]; // 13/03/2018

            row["ScontoP4_Ordine"] = red2["ScontoP4_Ordine"];
            row["ScontoP5_Ordine"] = red2["ScontoP5_Ordine"];
            row["ScontoP8_Ordine"] = red2["Sconto9_Ordine"] == DBNull.Value ? 0 : red2["Sconto9_Ordine"];
            row["IVA"] = red2["IVA"];
            row["Totale_Riga"] = red2["Totale_Riga"];
            // For an "O" line the reso fields cleared here are then overwritten, because the else
            // below belongs to the "S" test; in the end they come from the reader for every type
            // except "S", which leaves them unset.
            if (stiporiga == "O")
                {
                row["Totale_Riga"] = 0;
                row["CausaleReso"] = "";
                row["DescrizioneReso"] = "";
                }

            if (stiporiga == "S")
                {
                row["IVA"] = 0;
                }


            else
                {
                row["CausaleReso"] = red2["CausaleReso"];
                row["DescrizioneReso"] = red2["DescrizioneReso"];
                }
            row["CatBors"] = red2["CodBors"];
            // Resets the ConsFatturato value copied above; it stays 0 for an "A" line whose
            // Scontoborsellino is not positive.
            row["Cons_Borsellino"] = 0;
            // The Scontoborsellino test parses the column's string, so a null value throws here.
            if (stiporiga == "A")
                if (Convert.ToDouble(red2["Scontoborsellino"].ToString()) > 0)
                    {
                    row["ScontoP5_Ordine"] = red2["Scontoborsellino"];
                    // e.g. a per-unit value of 17.1 and quantita 3 gives 51.3. For an "A" line
                    // with a positive Scontoborsellino, ScontoP5 is also replaced by that
                    // percentage.
                    row["Cons_Borsellino"] = this.f_Calcola_BorsellinoSpeso(red2, true) * quantita;
                    }
            // Every non-"A" line, including "S", uses the ScontoP6 path and multiplies by omaggio
            // instead of quantita.
            if (stiporiga != "A")
                row["Cons_Borsellino"] = this.f_Calcola_BorsellinoSpeso(red2, false) * omaggio;




            row["ScontoP6_Ordine"] = sconto_ritiro;
            // ScontoP9 is left unset for the two listed article codes; every other article gets
            // sconto_pag.
            if (red2["Codice_Articolo_Ordine"].ToString() != "W_018" && red2["Codice_Articolo_Ordine"].ToString() != "W_029")
                row["ScontoP9_Ordine"] = sconto_pag;                     // Sconto fisso di pagamento anticipato letto dall'articolo blocco

            row["Provvigione"] = red2["Provvigione"];

            row["Tipo_sconto1"] = red2["Tipo_sconto1"];
            row["Tipo_sconto2"] = red2["Tipo_sconto2"];
            row["Tipo_sconto3"] = red2["Tipo_sconto3"];
            row["Tipo_sconto4"] = red2["Tipo_sconto4"];

            row["PrezzoListino"] = red2["PrezzoListino"];
            row["ScontoListino1"] = red2["ScontoListino1"];
            row["ScontoListino2"] = red2["ScontoListino2"];
            row["ScontoListino3"] = red2["ScontoListino3"];
            row["ScontoListino4"] = red2["ScontoListino4"];
            row["AListinoSpeciale"] = red2["AListinoSpeciale"];
            row["Totcauzioni"] = red2["Totcauzioni"];
            row["Nota"] = red2["Nota"];
            row["codicecauzione"] = red2["codicecauzione"];
            row["codicesconto"] = red2["codicesconto"];

            row["FlagTiposco_Ordine"] = red2["FlagTiposco_Ordine"];
            row["IDCanvass"] = red2["IDCanvass"];
            row["ProgCanvass"] = red2["ProgCanvass"];
            row["CodiceListino"] = red2["CodiceListino"];



            row["Ispettore"] = sIspettore;
            row["Causaleriga"] = stiporiga;  // Causale riga in base alla quantità
            // ConsOmaggiBorsellino here is the ConsOmaggi value copied earlier, parsed from its
            // string; either condition replaces the line type with the reader's TipoOmaggioBors.
            if (omadabors || (stiporiga == "O" && Convert.ToDouble(row["ConsOmaggiBorsellino"].ToString()) > 0))
                {
                row["Causaleriga"] = red2["TipoOmaggioBors"];
                }


            row["Maggiorazione"] = red2["Maggiorazione"];
            if (sformato != "") // cioè è uno sconto su un omaggio o0s uno sconto
                {
                if (sformato.IndexOf(" - ") < 0)
                    row["Formato"] = sformato;
                    // Despite the indentation this is not governed by the inner if: any non-empty
                    // sformato replaces Nota.
                    row["Nota"] = snotaformato;
                }
            else
                {
                row["Formato"] = red2["Formato"] == DBNull.Value ? "" : red2["Formato"].ToString().Trim();


                }

            row["Stato"] = "";
            row["TimeStamp"] = DateTime.Now;
            row["Codiva"] = red2["Sottolinea"] == DBNull.Value ? "" : red2["Sottolinea"].ToString().Trim();


            // Discount-type flags are recoded "P" to "0" and "E" to "1"; any other value,
            // including empty, is kept as read.
            if (row["Tipo_sconto1"].ToString() == "P")
                row["Tipo_sconto1"] = "0";
            else
            if (row["Tipo_sconto1"].ToString() == "E")
                row["Tipo_sconto1"] = "1";

            if (row["Tipo_sconto2"].ToString() == "P")
                row["Tipo_sconto2"] = "0";
            else
            if (row["Tipo_sconto2"].ToString() == "E")
                row["Tipo_sconto2"] = "1";

            if (row["Tipo_sconto3"].ToString() == "P")
                row["Tipo_sconto3"] = "0";
            else
            if (row["Tipo_sconto3"].ToString() == "E")
                row["Tipo_sconto3"] = "1";

            if (row["Tipo_sconto4"].ToString() == "P")
                row["Tipo_sconto4"] = "0";
            else
            if (row["Tipo_sconto4"].ToString() == "E")
                row["Tipo_sconto4"] = "1";

            if (row["FlagTiposco_Ordine"].ToString() == "P")
                row["FlagTiposco_Ordine"] = "0";
            else
            if (row["FlagTiposco_Ordine"].ToString() == "E")
                row["FlagTiposco_Ordine"] = "1";

            row["FLAG_SOTTO_GIACENZA"] = flag_int; // pezzi commessi e spostati su data e non quantità agente

            row["DATA_PROSSIMA"] = data_consegna;

            // Must come after Cons_Borsellino is computed: CatBors is cleared only when both
            // consumption values are zero.
            if (Convert.ToDouble(row["Cons_Borsellino"].ToString()) == 0 && Convert.ToDouble(row["ConsOmaggiBorsellino"].ToString()) == 0)
                row["CatBors"] = "";

            }

        void f_Nuova_Riga_Ordine_Cartaria(SqliteDataReader red2, string sagente, DateTime dataord, string sIspettore, ref DataRow row, string stiporiga, int iriga, DateTime data_registrazione, string sformato, double quantita, string snotaformato, double scPag_Raltadex, bool prenotazione, double sconto_pag, double omaggio)
            {
            // The sagente argument is ignored and replaced by Cl_Applicazione.Codicegente.
            sagente = Cl_Applicazione.Codicegente;
            row["Agente"] = sagente; // codice agente
            row["NumeroOrdine"] = red2["NumeroOrdine"];
            row["Data_Ordine"] = dataord;
            row["NumeroRiga"] = iriga;
            row["Codice_Articolo_Ordine"] = red2["Codice_Articolo_Ordine"];
            row["Descrizione_Articolo_Ordine"] = red2["Descrizione_Articolo_Ordine"];
            row["Data_Registrazione"] = data_registrazione;


            // The divisor is qxcmax for "C" lines and qxcmin otherwise, parsed from strings; e.g.
            // quantita 3 with qxcmax 12 gives Quantita_Ordine 36.
            double _divUM = 1;
            if (red2["UV_ordine"].ToString() == "C")
                _divUM = Convert.ToDouble(red2["qxcmax"].ToString());
            else
                _divUM = Convert.ToDouble(red2["qxcmin"].ToString());

            // Every branch computes the same quantita * _divUM, so Quantita_Ordine does not depend
            // on line type or sformato; omaggio is scaled the same way into
            // Quantita_Omaggio_Ordine.
            if (stiporiga == "A")
                {

                if (sformato != "" && quantita != 0) // se c'è formato significa che l'utente ha inserito la quantità dello sconto sulla riga, non della riga principale per cui sovrascrive
                    {
                    row["Quantita_Ordine"] = quantita * _divUM;
                    }
                else
                    row["Quantita_Ordine"] = (quantita * _divUM);
                }
            else
            if (sformato != "" && quantita != 0) // se c'è formato significa che l'utente ha inserito la quantità dello sconto sulla riga, non della riga principale per cui sovrascrive
                {
                row["Quantita_Ordine"] = quantita * _divUM;
                }

            else
                {
                row["Quantita_Ordine"] = (quantita * _divUM);
                }
            row["Quantita_Omaggio_Ordine"] = omaggio * _divUM; // 11/07/2017

            row["Qxc_Ordine"] = red2["Qxc_Ordine"];
            row["UV_Ordine"] = red2["UV_Ordine"];


            // "O" lines get zero price, total and row discounts and empty reso fields; other types
            // copy them from the reader.
            if (stiporiga == "O")
                {
                row["Prezzo_Unitario_Ordine"] = 0;
                row["Totale_Riga"] = 0;
                row["IVA"] = red2["IVA"];
                row["ScontoP1_Ordine"] = 0;
                row["ScontoP2_Ordine"] = 0;
                row["ScontoP3_Ordine"] = 0;
                row["ScontoP4_Ordine"] = 0;
                row["ScontoP5_Ordine"] = 0;
                row["CausaleReso"] = "";
                row["DescrizioneReso"] = "";
                }
            else
                {
                row["Prezzo_Unitario_Ordine"] = red2["Prezzo_Unitario_Ordine"];
                row["Totale_Riga"] = red2["Totale_Riga"];
                row["IVA"] = red2["IVA"];
                row["ScontoP1_Ordine"] = red2["ScontoP1_Ordine"];
                row["ScontoP2_Ordine"] = red2["ScontoP2_Ordine"];
                row["ScontoP3_Ordine"] = red2["ScontoP3_Ordine"];
                row["ScontoP4_Ordine"] = red2["ScontoP4_Ordine"];
                row["ScontoP5_Ordine"] = red2["ScontoP5_Ordine"];
                row["CausaleReso"] = red2["CausaleReso"];
                row["DescrizioneReso"] = red2["DescrizioneReso"];
                }

            row["Provvigione"] = red2["Provvigione"];

            row["Tipo_sconto1"] = red2["Tipo_sconto1"];
            row["Tipo_sconto2"] = red2["Tipo_sconto2"];
            row["Tipo_sconto3"] = red2["Tipo_sconto3"];
            row["Tipo_sconto4"] = red2["Tipo_sconto4"];

            row["PrezzoListino"] = red2["PrezzoListino"];
            row["ScontoListino1"] = red2["ScontoListino1"];
            row["ScontoListino2"] = red2["ScontoListino2"];
            row["ScontoListino3"] = red2["ScontoListino3"];
            row["ScontoListino4"] = red2["ScontoListino4"];
            row["AListinoSpeciale"] = red2["AListinoSpeciale"];
            row["Totcauzioni"] = red2["Totcauzioni"];
            row["Nota"] = red2["Nota"];
            row["codicecauzione"] = red2["codicecauzione"];
            row["codicesconto"] = red2["codicesconto"];

            row["Cons_Borsellino"] = red2["ConsFatturato"];
            row["ConsOmaggiBorsellino"] = red2["ConsOmaggi"];
            row["CatBors"] = red2["CatBors"];


            row["FlagTiposco_Ordine"] = red2["FlagTiposco_Ordine"];
            row["IDCanvass"] = red2["IDCanvass"];
            row["ProgCanvass"] = red2["ProgCanvass"];
            // CodiceListino comes from Cl_Applicazione.LisBase, not from the reader.
            row["CodiceListino"] = Cl_Applicazione.LisBase;// quella descritta sul listini.dbf

            row["Ispettore"] = sIspettore;

            row["Causaleriga"] = stiporiga;
            row["Maggiorazione"] = red2["Maggiorazione"];


            if (sformato != "") // cioè è uno sconto su un omaggio o0s uno sconto
                {
                // Unlike the other variants, only a leading " - " blocks Formato; a " - "
                // elsewhere in sformato still sets it.
                if (!sformato.StartsWith(" - "))
                    {
                    row["Formato"] = sformato;
                    }

                row["Nota"] = snotaformato;
                }
            else
                {
                row["Formato"] = red2["Formato"] == DBNull.Value ? "" : red2["Formato"].ToString().Trim();
                }

            row["Stato"] = "";
            row["TimeStamp"] = DateTime.Now;
            row["Codiva"] = red2["Sottolinea"] == DBNull.Value ? "" : red2["Sottolinea"].ToString().Trim();

            }

        }
    }
