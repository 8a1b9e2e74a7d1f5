/*
 * Turns rows of query results into the application's record objects, with one private static
 * converter for each record type. Each converter builds a new object and reads its columns by
 * name. A DBNull value becomes a default: an empty string, zero, DateTime.MinValue, or a fallback
 * chosen for that field. Most text is trimmed. Numbers and dates go through ToString and then
 * Convert, so they are parsed with the current culture. Some converters also apply rules that
 * depend on today's date or on static settings in Cl_Applicazione, such as Societa, Briravan,
 * Sposta_Livello and Watt_Desktop. Callers must supply rows whose table has every column the
 * chosen converter reads, because indexing a DataRow by a missing column name throws.
 */
using System;
using IxteNia.GestioneApplicazione;



namespace IxteNia
{
    public partial class Cl_TrasmissioneSQL:IDisposable
    {
        #region Metodi statici

        /// <summary>
        /// Builds an availability record. A missing DISPONIBILEDAL becomes DateTime.MinValue, which
        /// is always before today, so the check below then clears the block too.
        /// </summary>
        private static DISPONIBILITA F_record_Row_Disponibilita(System.Data.DataRow dtrow)
        {
            var body = new DISPONIBILITA();
            body.ARTICOLO = dtrow["Articolo"] == System.DBNull.Value ? "" : dtrow["Articolo"].ToString().Trim();
            body.BLOCCATO = dtrow["BLOCCATO"] == System.DBNull.Value ? "" : dtrow["BLOCCATO"].ToString().Trim();
            body.DISPONIBILEDAL = dtrow["DISPONIBILEDAL"] == System.DBNull.Value ? DateTime.MinValue : Convert.ToDateTime(dtrow["DISPONIBILEDAL"].ToString());

            // Any start date earlier than today forces BLOCCATO to "N", whatever the row held. For
            // example, a start date of yesterday with BLOCCATO "S" gives "N". A start date of
            // today or later keeps the stored flag.
            if (body.DISPONIBILEDAL < DateTime.Today) { body.BLOCCATO = "N"; }

            return body;
        }
        /// <summary>
        /// Builds a delivery-round record from one row, with all text trimmed except NumSeq.
        /// </summary>
        private static GIRICONSEGNA F_record_Row_GiriConsegna(System.Data.DataRow dtrow)
        {
            var body = new GIRICONSEGNA();
            body.Cliente = dtrow["Cliente"] == System.DBNull.Value ? "" : dtrow["Cliente"].ToString().Trim();
            body.Consegnatario = dtrow["Consegnatario"] == System.DBNull.Value ? "" : dtrow["Consegnatario"].ToString().Trim();
            // A null Giorno defaults to 1. Convert.ToInt16 throws on non-numeric text, such as an
            // empty string, and on values above 32767.
            body.Giorno = dtrow["Giorno"] != System.DBNull.Value ? Convert.ToInt16(dtrow["Giorno"].ToString().Trim()) : 1;
            body.NumeroGiro = dtrow["NumeroGiro"] == System.DBNull.Value ? "" : dtrow["NumeroGiro"].ToString().Trim();
            // NumSeq is not trimmed, so any padding in the column is kept and reaches later
            // comparisons.
            body.NumSeq  = dtrow["NumSeq"] == System.DBNull.Value ? "" : dtrow["NumSeq"].ToString();
          
            return body;
        }
        /// <summary>
        /// Builds a price-list record. Every numeric column falls back to 0 when null, so a missing
        /// discount acts as no discount.
        /// </summary>
        private static LISTINO F_record_Row_Listini(System.Data.DataRow dtrow)
        {
            var body = new LISTINO();
            body.Tipo = dtrow["Tipo"] == System.DBNull.Value ? "" : dtrow["Tipo"].ToString().Trim();
            body.Codice = dtrow["Codice"] == System.DBNull.Value ? "" : dtrow["Codice"].ToString().Trim();
            body.Codicearticolo = dtrow["Codicearticolo"] == System.DBNull.Value ? "" : dtrow["Codicearticolo"].ToString().Trim();
            body.Prezzo = dtrow["Prezzo"] == System.DBNull.Value ? 0 : Convert.ToDouble(dtrow["Prezzo"].ToString());
             body.ScontoP1 = dtrow["ScontoP1"] == System.DBNull.Value ? 0 : Convert.ToDouble(dtrow["ScontoP1"].ToString());
            body.ScontoP2 = dtrow["ScontoP2"] == System.DBNull.Value ? 0 : Convert.ToDouble(dtrow["ScontoP2"].ToString());
            body.ScontoP3 = dtrow["ScontoP3"] == System.DBNull.Value ? 0 : Convert.ToDouble(dtrow["ScontoP3"].ToString());
            body.ScontoP4 = dtrow["ScontoP4"] == System.DBNull.Value ? 0 : Convert.ToDouble(dtrow["ScontoP4"].ToString());
            // Flagnetto, unlike the codes above it, is kept untrimmed.
            body.Flagnetto = dtrow["Flagnetto"] == System.DBNull.Value ? "" : dtrow["Flagnetto"].ToString();
            body.OmaggiQ = dtrow["OmaggiQ"] == System.DBNull.Value ? 0 : Convert.ToDouble(dtrow["OmaggiQ"].ToString());
            body.OmaggiV = dtrow["OmaggiV"] == System.DBNull.Value ? 0 : Convert.ToDouble(dtrow["OmaggiV"].ToString());
            body.PrezzoMinimo = dtrow["PrezzoMinimo"] == System.DBNull.Value ? 0 : Convert.ToDouble(dtrow["PrezzoMinimo"].ToString());
            body.Prezzonetto = dtrow["Prezzonetto"] == System.DBNull.Value ? 0 : Convert.ToDouble(dtrow["Prezzonetto"].ToString());
         
            return body;
        }
        /// <summary>
        /// Builds a statistics record. The column names differ from the field names: Cliente comes
        /// from Destinazione, Articolo from Codice_Articolo, Valore from Fatturato and Omaggi from
        /// Omaggiato.
        /// </summary>
        private static STATISTICHE F_record_Row_Articoli_Siasta(System.Data.DataRow dtrow)
        {
            var body = new STATISTICHE();

            body.Tiporecord = dtrow["TipoRecord"] == System.DBNull.Value ? "" : dtrow["TipoRecord"].ToString().Trim();
            body.Agente = dtrow["Agente"] == System.DBNull.Value ? "" : dtrow["Agente"].ToString().Trim();
            body.Cliente = dtrow["Destinazione"] == System.DBNull.Value ? "" : dtrow["Destinazione"].ToString().Trim();
            body.Anno = dtrow["Anno"] == System.DBNull.Value ? "" : dtrow["Anno"].ToString().Trim();
            // Pads the month to two digits so text sorting and matching stay in calendar order.
            // For example, "3" becomes "03" and "12" stays "12". A null month stays "" and is not
            // padded.
            body.Mese = dtrow["Mese"] == System.DBNull.Value ? "" : dtrow["Mese"].ToString().Trim().PadLeft(2, '0');
            body.Gruppo = dtrow["Gruppo"] == System.DBNull.Value ? "" : dtrow["Gruppo"].ToString().Trim();
            body.Articolo = dtrow["Codice_Articolo"] == System.DBNull.Value ? "" : dtrow["Codice_Articolo"].ToString().Trim();
            body.Valore = dtrow["Fatturato"] == System.DBNull.Value ? 0 : Convert.ToDouble(dtrow["Fatturato"].ToString());
            body.Omaggi = dtrow["Omaggiato"] == System.DBNull.Value ? 0 : Convert.ToDouble(dtrow["Omaggiato"].ToString());
            // Scontomedio, Margine and Nome_Cliente are not taken from the row and are always set
            // to fixed values here.
            body.Scontomedio = 0;
            body.Ettolitri = dtrow["Ettolitri"] == System.DBNull.Value ? 0 : Convert.ToDouble(dtrow["Ettolitri"].ToString());
            body.Margine = 0;
            body.Nome_Cliente = "";

            return body;
        }
        /// <summary>
        /// Builds a sales-history record with four parallel slots, each holding a price, a
        /// quantity, a date and discounts. A slot is only filled further when its quantity is
        /// nonzero. When the company setting matches, a zero-price quantity is moved into the
        /// free-goods field of that slot.
        /// </summary>
        private static STORICO F_record_Row_Storico(System.Data.DataRow dtrow)
        {
            var body = new  STORICO();

            body.Articolo = dtrow["Articolo"]== System.DBNull.Value? "":dtrow["Articolo"].ToString().Trim();
            body.Cliente = dtrow["Codice"] == System.DBNull.Value ? "" : dtrow["Codice"].ToString().Trim();
            body.Prezzo =dtrow["Prezzo"] == System.DBNull.Value ? 0 : Convert.ToDouble(dtrow["Prezzo"].ToString().Trim());
            body.Prezzo2 = dtrow["Prezzo2"] == System.DBNull.Value ? 0 : Convert.ToDouble(dtrow["Prezzo2"].ToString().Trim());
            body.Prezzo3 = dtrow["Prezzo3"] == System.DBNull.Value ? 0 : Convert.ToDouble(dtrow["Prezzo3"].ToString().Trim());
            body.Prezzo4 = dtrow["Prezzo4"] == System.DBNull.Value ? 0 : Convert.ToDouble(dtrow["Prezzo4"].ToString().Trim());

            body.ScontoP1 = dtrow["ScontoP1"] == System.DBNull.Value ? 0 : Convert.ToDouble(dtrow["ScontoP1"].ToString());
            body.QtaVenduta = dtrow["Quantita1"] == System.DBNull.Value ? 0 : Convert.ToDouble(dtrow["Quantita1"].ToString());
            body.QtaVenduta2 = dtrow["Quantita2"] == System.DBNull.Value ? 0 : Convert.ToDouble(dtrow["Quantita2"].ToString());
            body.QtaVenduta3 = dtrow["Quantita3"] == System.DBNull.Value ? 0 : Convert.ToDouble(dtrow["Quantita3"].ToString());
            body.QtaVenduta4 = dtrow["Quantita4"] == System.DBNull.Value ? 0 : Convert.ToDouble(dtrow["Quantita4"].ToString());
            body.DataAcquisto =  DateTime.MinValue;
            body.DataAcquisto2 =  DateTime.MinValue;
            body.DataAcquisto3 = DateTime.MinValue;
            body.DataAcquisto4 = DateTime.MinValue;

            // The text "00/00/0000" is treated like DBNull and yields DateTime.MinValue, because
            // Convert.ToDateTime would throw on it. Any other text is parsed with the current
            // culture.
            body.DataAcquisto = dtrow["Data01"] == System.DBNull.Value ? DateTime.MinValue : dtrow["Data01"].ToString() == "00/00/0000" ? DateTime.MinValue  : Convert.ToDateTime(dtrow["Data01"].ToString());
            body.DataAcquisto2 = dtrow["Data02"] == System.DBNull.Value ? DateTime.MinValue : dtrow["Data02"].ToString() == "00/00/0000" ? DateTime.MinValue  : Convert.ToDateTime(dtrow["Data02"].ToString());
            body.DataAcquisto3 = dtrow["Data03"] == System.DBNull.Value ? DateTime.MinValue : dtrow["Data03"].ToString() == "00/00/0000" ? DateTime.MinValue  : Convert.ToDateTime(dtrow["Data03"].ToString());
            body.DataAcquisto4 = dtrow["Data04"] == System.DBNull.Value ? DateTime.MinValue : dtrow["Data04"].ToString() == "00/00/0000" ? DateTime.MinValue  : Convert.ToDateTime(dtrow["Data04"].ToString());

            body.Omaggi = 0;
            body.Omaggi2 = 0;
            body.Omaggi3 = 0;
            body.Omaggi4 = 0;
            // The unit fields for slot 1 are set here in every case. Those for slots 2 to 4 are
            // set only inside their nonzero-quantity branches below.
            body.UnitaVendita = "C";
            body.UvOma = "C";

            // Worked out once per row and reused by all four slots. ToUpper makes the match on
            // Cl_Applicazione.Societa ignore case.
            bool societaSerra = Cl_Applicazione.Societa.ToUpper().IndexOf("SERRA") >= 0;

            // Slot 1 is handled only when a quantity was sold. Outside the matching company,
            // ScontoP1 keeps the value read from the ScontoP1 column.
            if (body.QtaVenduta != 0) {
                if (dtrow["Data01"] != System.DBNull.Value && dtrow["Data01"].ToString() != "00/00/0000") { body.DataAcquisto = Convert.ToDateTime(dtrow["Data01"].ToString()); }
                if (societaSerra) {
                    // Because the price is tested before the quantity is moved, a zero-price line
                    // becomes free goods. For example, Prezzo 0 and QtaVenduta 5 give Omaggi 5 and
                    // QtaVenduta 0. A price of 0.01 leaves both fields as they are.
                    if (body.Prezzo == 0) {
                        body.Omaggi = body.QtaVenduta;
                        body.QtaVenduta = 0;
                    }
                    // For the matching company, these columns replace the ScontoP1 value read
                    // earlier from the row.
                    body.ScontoP1 = dtrow["PE1129"] == System.DBNull.Value ? 0 : Convert.ToDouble(dtrow["PE1129"].ToString().Trim());
                    body.ScontoP12 = dtrow["PE1229"] == System.DBNull.Value ? 0 : Convert.ToDouble(dtrow["PE1229"].ToString().Trim());
                }
            }

            // Unlike slot 1, ScontoP2 is reset to 0 first. Outside the matching company it
            // therefore stays 0 even though the ScontoP2 column was read.
            if (body.QtaVenduta2 != 0) {
                body.ScontoP2 = 0;
                body.UnitaVendita2 = "C";
                body.UvOma2 = "C";
                if (dtrow["Data02"] != System.DBNull.Value && dtrow["Data02"].ToString() != "00/00/0000") { body.DataAcquisto2 = Convert.ToDateTime(dtrow["Data02"].ToString()); }
                if (societaSerra) {
                    if (body.Prezzo2 == 0) {
                        body.Omaggi2 = body.QtaVenduta2;
                        body.QtaVenduta2 = 0;
                    }
                    // Both discounts of slot 2 come from these columns, and only for the matching
                    // company.
                    body.ScontoP2 = dtrow["PE2129"] == System.DBNull.Value ? 0 : Convert.ToDouble(dtrow["PE2129"].ToString().Trim());
                    body.ScontoP22 = dtrow["PE2229"] == System.DBNull.Value ? 0 : Convert.ToDouble(dtrow["PE2229"].ToString().Trim());
                }
            }

            // Slot 3 follows the same steps, but it reads only the second discount, from VS3229.
            // ScontoP3 therefore stays at the 0 set just below.
            if (body.QtaVenduta3 != 0) {
                body.ScontoP3 = 0;
                body.UnitaVendita3 = "C";
                body.UvOma3 = "C";
                if (dtrow["Data03"] != System.DBNull.Value && dtrow["Data03"].ToString() != "00/00/0000") { body.DataAcquisto3 = Convert.ToDateTime(dtrow["Data03"].ToString()); }
                if (societaSerra) {
                    if (body.Prezzo3 == 0) {
                        body.Omaggi3 = body.QtaVenduta3;
                        body.QtaVenduta3 = 0;
                    }
                    body.ScontoP32 = dtrow["VS3229"] == System.DBNull.Value ? 0 : Convert.ToDouble(dtrow["VS3229"].ToString().Trim());
                }
            }

            // Slot 4 resets ScontoP4 and then, for the matching company, takes both discounts from
            // VS4129 and VS4229.
            if (body.QtaVenduta4 != 0) {
                body.ScontoP4 = 0;
                body.UnitaVendita4 = "C";
                body.UvOma4 = "C";
                if (dtrow["Data04"] != System.DBNull.Value && dtrow["Data04"].ToString() != "00/00/0000") { body.DataAcquisto4 = Convert.ToDateTime(dtrow["Data04"].ToString()); }
                if (societaSerra) {
                    if (body.Prezzo4 == 0) {
                        body.Omaggi4 = body.QtaVenduta4;
                        body.QtaVenduta4 = 0;
                    }
                    body.ScontoP4 = dtrow["VS4129"] == System.DBNull.Value ? 0 : Convert.ToDouble(dtrow["VS4129"].ToString().Trim());
                    body.ScontoP42 = dtrow["VS4229"] == System.DBNull.Value ? 0 : Convert.ToDouble(dtrow["VS4229"].ToString().Trim());
                }
            }

            return body;

        }
        /// <summary>
        /// Builds an open-item record from one row. Most payment fields start empty, and a risk
        /// code is derived from the due date.
        /// </summary>
        private static PARTITE F_record_Row_Partite(System.Data.DataRow dtrow)
        {
        

            var body = new PARTITE();
            int xprog = 0;

            body.Agente = dtrow["Agente"] == System.DBNull.Value ? "" : dtrow["Agente"].ToString().Trim();
            body.Cliente = dtrow["Cliente"] == System.DBNull.Value ? "" : dtrow["Cliente"].ToString().Trim();
            body.Tipo = dtrow["Tipo"] == System.DBNull.Value ? "" : dtrow["Tipo"].ToString().Trim();       

            // A null due date becomes DateTime.MinValue. The risk check further down then counts
            // that item as overdue.
            body.DataScadenza = dtrow["DataScadenza"] == System.DBNull.Value ? DateTime.MinValue  : Convert.ToDateTime(dtrow["DataScadenza"].ToString());
            body.DataDoc = dtrow["DataDoc"] == System.DBNull.Value ? DateTime.MinValue : Convert.ToDateTime(dtrow["DataDoc"].ToString());

            body.NumeroDoc = dtrow["NumeroDoc"] == System.DBNull.Value ? "" : dtrow["NumeroDoc"].ToString().Trim();
            // A null Prog defaults to 1. A non-numeric value makes Convert.ToInt32 throw.
            body.Prog = dtrow["Prog"] == System.DBNull.Value ? 1 : Convert.ToInt32(dtrow["Prog"].ToString());
            if (body.Prog == 2) { xprog = 9; }

            body.DataFattRiepilogo = dtrow["DataFattRiepilogo"] == System.DBNull.Value ? DateTime.MinValue : Convert.ToDateTime(dtrow["DataFattRiepilogo"].ToString());
            body.DataIncasso1 = DateTime.MinValue;
            body.DataIncasso2 = DateTime.MinValue;
            body.DataIncasso3 = DateTime.MinValue;
            body.DataScadRed = dtrow["DataScadRed"] == System.DBNull.Value ? DateTime.MinValue : Convert.ToDateTime(dtrow["DataScadRed"].ToString());
            body.GiorniRitardo = dtrow["GiorniRitardo"] == System.DBNull.Value ? 0 : Convert.ToInt32(dtrow["GiorniRitardo"].ToString());
            body.Importo = dtrow["Importo"] == System.DBNull.Value ? 0 : Convert.ToDouble(dtrow["Importo"].ToString());
            body.TotaleDoc = dtrow["TotaleDoc"] == System.DBNull.Value ? 0 : Convert.ToDouble(dtrow["TotaleDoc"].ToString());
            body.NumeroRata = 0;

            // When Cl_Applicazione.Briravan is set, the instalment number is read from the row.
            // GiorniRitardo is also overwritten with the RegIva column, which replaces the value
            // read from GiorniRitardo above.
            if (Cl_Applicazione.Briravan) {
                body.NumeroRata = dtrow["NumeroRata"] == System.DBNull.Value ? 0 : Convert.ToInt32(dtrow["NumeroRata"].ToString());
                body.GiorniRitardo = dtrow["RegIva"] == System.DBNull.Value ? 0 : Convert.ToInt32(dtrow["RegIva"].ToString());
            }     
            // The collection amounts, cheque numbers, collection types and bank codes below are
            // not read from the row. They always start at zero or empty.
            body.Incasso1 = 0;
            body.Incasso2 = 0;
            body.Incasso3 = 0;
            body.Interessi = 0;
            body.Nassegno1  = "";
            body.Nassegno2 = "";
            body.Nassegno3 = "";
            body.NumeroFattRiepilogo = dtrow["NumeroFattRiepilogo"] == System.DBNull.Value ? "" : dtrow["NumeroFattRiepilogo"].ToString().Trim();
            body.Pagamento = dtrow["Pagamento"] == System.DBNull.Value ? "" : dtrow["Pagamento"].ToString().Trim();
            
       

            body.Tipoincasso1 = "";
            body.Tipoincasso2 = "";
            body.Tipoincasso3 = "";
            // The risk code depends only on today's date. A due date before today gives "3", and
            // today or later gives "1". For example, an item due yesterday gets "3" and one due
            // today gets "1".
            if (body.DataScadenza < DateTime.Today) {
                body.Rischio = "3";
            } else {
                body.Rischio = "1";
            }     
            // NumeroEffetto is filled from the column named Rischio, not from the Rischio field
            // set just above.
            body.NumeroEffetto = dtrow["Rischio"] == System.DBNull.Value ? "" : dtrow["Rischio"].ToString().Trim();
            body.Abi1 = "";
            body.Abi2 = "";
            body.Abi3 = "";
            body.Cab1 = "";
            body.Cab2 = ""; 
            body.Cab3 = "";

            // A null banca1 takes the fixed default text. Any non-null value, even an empty one,
            // is kept after trimming.
            body.Banca1 = dtrow["banca1"] == System.DBNull.Value ? "C000000000" : dtrow["banca1"].ToString().Trim();
            // Banca2 falls back to the client code both when the column is null and when it is
            // empty after trimming. So it is never blank unless Cliente is blank too.
            body.Banca2 = dtrow["banca2"] == System.DBNull.Value ? body.Cliente : dtrow["banca2"].ToString().Trim();
            if (body.Banca2 == "") {body.Banca2 = body.Cliente ;}
            body.codicefat = body.Cliente;

            return body;

        }
        /// <summary>
        /// Builds an order header record. A null ANNO defaults to the current year, so rows with no
        /// year are treated as belonging to the year the conversion runs.
        /// </summary>
        private static SIA_TestataORDINI_CONTA F_record_Row_SIA_TestataORDINI_CONTA(System.Data.DataRow dtrow)
        {
            var body = new SIA_TestataORDINI_CONTA();
            body.ANNO = dtrow["ANNO"]== System.DBNull.Value? DateTime.Today.Year:Convert.ToInt32(dtrow["ANNO"].ToString());
            // These two columns are read without a DBNull check. DBNull.ToString() returns an
            // empty string, so a null gives "", but the text is not trimmed.
            body.Codice_Cliente =dtrow["Codice_Cliente"].ToString();
            body.Codice_Pagamento = dtrow["Codice_Pagamento"].ToString();
            body.Data_Consegna =dtrow["Data_Consegna"]== System.DBNull.Value? DateTime.MinValue:Convert.ToDateTime(dtrow["Data_Consegna"].ToString());
            body.Data_Documento = dtrow["Data_Documento"] == System.DBNull.Value ? DateTime.MinValue : Convert.ToDateTime(dtrow["Data_Documento"].ToString());
            body.GENERATO = dtrow["GENERATO"] == System.DBNull.Value ? "" : dtrow["GENERATO"].ToString().Trim();
            // Amount fields default to 0 when null and are parsed with the current culture's
            // decimal separator.
            body.IMPONIBILE =dtrow["IMPONIBILE"]== System.DBNull.Value? 0:Convert.ToDouble(dtrow["IMPONIBILE"].ToString()) ;
            body.IVA =dtrow["IVA"]== System.DBNull.Value? 0:Convert.ToDouble(dtrow["IVA"].ToString());
            body.NOTA = dtrow["NOTA"] == System.DBNull.Value ? "" : dtrow["NOTA"].ToString().Trim();
            body.NumeroDocumento = dtrow["NumeroDocumento"] == System.DBNull.Value ? "" : dtrow["NumeroDocumento"].ToString().Trim();
            body.NUMEROREGISTRAZIONE = dtrow["NUMEROREGISTRAZIONE"] == System.DBNull.Value ? "" : dtrow["NUMEROREGISTRAZIONE"].ToString().Trim();
            body.TipoDocumento = dtrow["TipoDocumento"] == System.DBNull.Value ? "" : dtrow["TipoDocumento"].ToString().Trim();
            body.TOTALE = dtrow["TOTALE"] == System.DBNull.Value ? 0 : Convert.ToDouble(dtrow["TOTALE"].ToString());
            body.TotcauzioniE = dtrow["TotcauzioniE"] == System.DBNull.Value ? 0 : Convert.ToDouble(dtrow["TotcauzioniE"].ToString());
            body.TotCauzioniU = dtrow["TotCauzioniU"] == System.DBNull.Value ? 0 : Convert.ToDouble(dtrow["TotCauzioniU"].ToString());

            return body;

        }
        /// <summary>
        /// Builds an order line record. It reads the article from CODICEARTICOLO and the line
        /// number from NUMERORIGA, which defaults to 1 when null.
        /// </summary>
        private static SIA_RigheORDINI_CONTA F_record_Row_RigheORDINI_CONTA(System.Data.DataRow dtrow)
        {
            var body = new SIA_RigheORDINI_CONTA();
            body.ANNO = dtrow["ANNO"] == System.DBNull.Value ? DateTime.Today.Year : Convert.ToInt32(dtrow["ANNO"].ToString());
            body.Codice_Articolo = dtrow["CODICEARTICOLO"] == System.DBNull.Value ? "" : dtrow["CODICEARTICOLO"].ToString().Trim();
            body.Data_Documento = dtrow["Data_Documento"] == System.DBNull.Value ? DateTime.MinValue : Convert.ToDateTime(dtrow["Data_Documento"].ToString());
            // GENERATO is kept untrimmed here, while the header converter trims it.
            body.GENERATO = dtrow["GENERATO"] == System.DBNull.Value ? "" : dtrow["GENERATO"].ToString();
            body.IVA = dtrow["IVA"] == System.DBNull.Value ? 0 : Convert.ToDouble(dtrow["IVA"].ToString());
            body.NumeroDocumento = dtrow["NumeroDocumento"] == System.DBNull.Value ? "" : dtrow["NumeroDocumento"].ToString().Trim();
            body.NumeroRiga = dtrow["NUMERORIGA"] == System.DBNull.Value ? 1 : Convert.ToInt32(dtrow["NUMERORIGA"].ToString());
            body.NUMEROREGISTRAZIONE = dtrow["NUMEROREGISTRAZIONE"] == System.DBNull.Value ? "" : dtrow["NUMEROREGISTRAZIONE"].ToString().Trim();
            body.PREZZO = dtrow["PREZZO"] == System.DBNull.Value ? 0 : Convert.ToDouble(dtrow["PREZZO"].ToString());
            body.Quantita = dtrow["Quantita"] == System.DBNull.Value ? 0 : Convert.ToDouble(dtrow["Quantita"].ToString());
            // QxC is parsed as an integer. Text with a decimal part, such as "6.0", makes
            // Convert.ToInt32 throw instead of being rounded.
            body.QxC = dtrow["QxC"] == System.DBNull.Value ? 0 : Convert.ToInt32(dtrow["QxC"].ToString());
            body.TOTALE = dtrow["TOTALE"] == System.DBNull.Value ? 0 : Convert.ToDouble(dtrow["TOTALE"].ToString());
            // QuantitaPeso is read from the column named QtaPeso.
            body.QuantitaPeso = dtrow["QtaPeso"] == System.DBNull.Value ? 0 : Convert.ToDouble(dtrow["QtaPeso"].ToString());
           
            // Every converted line starts as not transmitted, whatever the source row held.
            body.TRASMESSO = "";

            return body;

        }
        /// <summary>
        /// Builds a lot record for an order line, using the same key columns as the line converter:
        /// year, document number, date and line number.
        /// </summary>
        private static SIA_RigheORDINI_LOTTI_CONTA F_record_Row_RigheORDINI_LOTTI_CONTA(System.Data.DataRow dtrow)
        {
            var body = new SIA_RigheORDINI_LOTTI_CONTA();
            body.ANNO = dtrow["ANNO"] == System.DBNull.Value ? DateTime.Today.Year : Convert.ToInt32(dtrow["ANNO"].ToString());
            body.NumeroDocumento = dtrow["NumeroDocumento"] == System.DBNull.Value ? "" : dtrow["NumeroDocumento"].ToString().Trim();
            body.Data_Documento = dtrow["Data_Documento"] == System.DBNull.Value ? DateTime.MinValue : Convert.ToDateTime(dtrow["Data_Documento"].ToString());
            body.NumeroRiga = dtrow["NUMERORIGA"] == System.DBNull.Value ? 1 : Convert.ToInt32(dtrow["NUMERORIGA"].ToString());
            body.Codice_Articolo = dtrow["CODICEARTICOLO"] == System.DBNull.Value ? "" : dtrow["CODICEARTICOLO"].ToString().Trim();
            body.LOTTO = dtrow["Lotto"] == System.DBNull.Value ? "" :dtrow["Lotto"].ToString().Trim();
            body.GENERATO = dtrow["GENERATO"] == System.DBNull.Value ? "" : dtrow["GENERATO"].ToString();
            // The expiry date is not read from the row and is always DateTime.MinValue.
            body.SCADENZA = DateTime.MinValue;
            body.NUMEROREGISTRAZIONE = dtrow["NUMEROREGISTRAZIONE"] == System.DBNull.Value ? "" : dtrow["NUMEROREGISTRAZIONE"].ToString().Trim();
            body.Quantita = dtrow["Quantita"] == System.DBNull.Value ? 0 : Convert.ToDouble(dtrow["Quantita"].ToString());
            body.TRASMESSO = "";

            return body;

        }
        /// <summary>
        /// Builds a record with a price and up to four discounts per article and price list. Each
        /// missing discount becomes 0.
        /// </summary>
        private static SIAPREDET F_record_Row_SiaPredet(System.Data.DataRow dtrow)
        {
            var body = new SIAPREDET();

            body.ARTICOLO = dtrow["ARTICOLO"] == System.DBNull.Value ? "" : dtrow["ARTICOLO"].ToString().Trim();
            body.ID = dtrow["ID"] == System.DBNull.Value ? "" : dtrow["ID"].ToString().Trim();
          
            body.Listino = dtrow["Listino"] == System.DBNull.Value ? "" : dtrow["Listino"].ToString().Trim();
            body.Prezzo = dtrow["Prezzo"] == System.DBNull.Value ? 0 : Convert.ToDouble(dtrow["Prezzo"].ToString());
            body.sconto = dtrow["sconto"] == System.DBNull.Value ? 0 : Convert.ToDouble(dtrow["sconto"].ToString());
            body.sconto2 = dtrow["sconto2"] == System.DBNull.Value ? 0 : Convert.ToDouble(dtrow["sconto2"].ToString());
            body.sconto3 = dtrow["sconto3"] == System.DBNull.Value ? 0 : Convert.ToDouble(dtrow["sconto3"].ToString());
            body.sconto4 = dtrow["sconto4"] == System.DBNull.Value ? 0 : Convert.ToDouble(dtrow["sconto4"].ToString());
            

            return body;

        }
        /// <summary>
        /// Builds a record for one order-backlog row. The caller supplies the progressive number in
        /// iprog, so numbering depends on the order in which the caller passes the rows.
        /// </summary>
        private static SIASTRA F_record_Row_SiaStra(System.Data.DataRow dtrow,int iprog)
        {
            var body = new SIASTRA();
            body.Articolo = dtrow["Articolo"] == System.DBNull.Value ? "" : dtrow["Articolo"].ToString().Trim();
            body.CLIENTE = dtrow["CLIENTE"] == System.DBNull.Value ? "" : dtrow["CLIENTE"].ToString().Trim();
            // A null DATASTRALCIO becomes the date 30 days before today, computed fresh on each
            // call.
            body.DATASTRALCIO = dtrow["DATASTRALCIO"] == System.DBNull.Value ? System.DateTime.Today.AddDays(-30) : Convert.ToDateTime(dtrow["DATASTRALCIO"].ToString());
            body.Prezzo = dtrow["Prezzo"] == System.DBNull.Value ? 0 : Convert.ToDouble(dtrow["Prezzo"].ToString());
            body.sconto = dtrow["sconto"] == System.DBNull.Value ? 0 : Convert.ToDouble(dtrow["sconto"].ToString());
            body.sconto2 = dtrow["sconto2"] == System.DBNull.Value ? 0 : Convert.ToDouble(dtrow["sconto2"].ToString());
            body.sconto3 = dtrow["sconto3"] == System.DBNull.Value ? 0 : Convert.ToDouble(dtrow["sconto3"].ToString());
            body.sconto4 = dtrow["sconto4"] == System.DBNull.Value ? 0 : Convert.ToDouble(dtrow["sconto4"].ToString());

            body.Flagcanvass = dtrow["Flagcanvass"] == System.DBNull.Value ? "" : dtrow["Flagcanvass"].ToString().Trim();
            // ID is not trimmed, unlike IDCANVASS and PROGCANVASS.
            body.ID = dtrow["ID"] == System.DBNull.Value ? "" : dtrow["ID"].ToString();
            body.IDCANVASS = dtrow["IDCANVASS"] == System.DBNull.Value ? "" : dtrow["IDCANVASS"].ToString().Trim();
            body.PROGCANVASS = dtrow["PROGCANVASS"] == System.DBNull.Value ? "" : dtrow["PROGCANVASS"].ToString().Trim();
            body.PROGRESSIVO = iprog;
            body.QuantitaInevasa = dtrow["QuantitaInevasa"] == System.DBNull.Value ? 0 : Convert.ToDouble(dtrow["QuantitaInevasa"].ToString());
            body.QuantitaOrdinata = dtrow["QuantitaOrdinata"] == System.DBNull.Value ? 0 : Convert.ToDouble(dtrow["QuantitaOrdinata"].ToString());
            body.sconto_cliente = dtrow["sconto_cliente"] == System.DBNull.Value ? 0 : Convert.ToDouble(dtrow["sconto_cliente"].ToString());

            return body;

        }

        /// <summary>
        /// Builds a sub-department record, and may return null. When Cl_Applicazione.Sposta_Livello
        /// is set, each code moves up one level. For example, macro "01", department "05" and
        /// sub-department "12" become macro "0105", department "12" and an empty sub-department.
        /// </summary>
        private static SOTTOREPARTI F_record_Row_Sottoreparti(System.Data.DataRow dtrow)
        {
            SOTTOREPARTI body = null;
            if (Cl_Applicazione.Sposta_Livello) {
                // In the shifted mode, a row with a blank department yields null, so callers must
                // check for null before using the result. A DBNull department also reads as ""
                // here and is skipped the same way.
                if (dtrow["Codicereparto"].ToString().Trim() != "")
                {
                    body = new SOTTOREPARTI();

                    body.Codicemacro = dtrow["Codicemacro"].ToString().Trim() + dtrow["Codicereparto"].ToString().Trim();
                    body.Codicereparto = dtrow["Codicesottoreparto"].ToString().Trim();
                    body.Codicesottoreparto = "";
                    // The description is kept untrimmed in both modes.
                    body.Descrizione = dtrow["Descrizione"] == System.DBNull.Value ? "" : dtrow["Descrizione"].ToString();
                }
            }
            else
            {
                body = new SOTTOREPARTI();
                body.Codicemacro = dtrow["Codicemacro"] == System.DBNull.Value ? "" : dtrow["Codicemacro"].ToString().Trim();
                body.Codicereparto = dtrow["Codicereparto"] == System.DBNull.Value ? "" : dtrow["Codicereparto"].ToString().Trim();
                body.Codicesottoreparto = dtrow["Codicesottoreparto"] == System.DBNull.Value ? "" : dtrow["Codicesottoreparto"].ToString().Trim();
                body.Descrizione = dtrow["Descrizione"] == System.DBNull.Value ? "" : dtrow["Descrizione"].ToString();
            }
            return body;

        }
        /// <summary>
        /// Builds a generic lookup-table record with TIPO, CODICE and DESCRIZIONE trimmed.
        /// </summary>
        private static TABELLE F_record_Row_Tabelle(System.Data.DataRow dtrow)
        {

            var body = new TABELLE();
            body.TIPO = dtrow["TIPO"] == System.DBNull.Value ? "" : dtrow["TIPO"].ToString().Trim().Trim();
            body.CODICE = dtrow["CODICE"] == System.DBNull.Value ? "" : dtrow["CODICE"].ToString().Trim().Trim();
            body.DESCRIZIONE = dtrow["DESCRIZIONE"] == System.DBNull.Value ? "" : dtrow["DESCRIZIONE"].ToString().Trim().Trim();

            // VALORE and FLAG are read only when Cl_Applicazione.Watt_Desktop is set. Otherwise
            // those columns are never touched, so they may be absent from the source table, and
            // the fields keep whatever the TABELLE constructor gives them.
            if (Cl_Applicazione.Watt_Desktop) {
                body.VALORE = dtrow["VALORE"] == DBNull.Value ? 0 : Convert.ToDouble(dtrow["VALORE"].ToString());
                body.FLAG = dtrow["FLAG"] == System.DBNull.Value ? "" : dtrow["FLAG"].ToString();
            }


            return body;

        }


        #endregion
    }
}
