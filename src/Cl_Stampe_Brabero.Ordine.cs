/*
 * Builds the print file for one sales document (order, return, invoice, deferred invoice, DDT,
 * credit or debit note, or booking) from its header and row tables and writes it as text printer
 * commands to stampadoc.txt. Stampa_Ordine reads the header, computes and stores the per-rate
 * taxable amounts, then reopens the header and row readers and writes one or two lines per row,
 * advancing the shared offset and irighe counters after each. The finally block always appends the
 * trailing sections (notes, free-goods tax, legal text, reason text, cancelled banner), the PRINT
 * command and, under some conditions, the footer through StampacalceDocumento. Most running state
 * (offset, irighe, totals, IVA buckets, readers, myFile) lives in instance fields shared with the
 * helper methods, so the reset at the start and the order of calls matter.
 */
using System;
using System.IO;
using System.Text;
using Mono.Data.Sqlite;
using IxteNia.GestioneApplicazione;

namespace IxteNia
{
    public partial class Cl_Stampe_Brabero : IDisposable
    {
        /// <summary>
        /// snumero must parse as a 64-bit integer; storico selects the archived tables with the
        /// _Sto suffix; quale_stampa picks the document type and layout, and data_stampa is not
        /// read here. The text goes to a file and the writer is returned after it has been closed,
        /// so callers use the file on disk rather than write to the returned object.
        /// </summary>
        public StreamWriter Stampa_Ordine(string snumero, Boolean storico, DateTime data_stampa, int quale_stampa)
        {
            // Becomes true only for DDT (1013) and return (1010) prints whose customer has valued
            // DDTs; it switches those two types to the priced layout.
            Boolean vale_iva = false;

            // Reused for two things: first a plain flag, then at the header query it holds whether
            // a header row was found, which gates all of the row printing.
            Boolean primariga = true;
            int km = 21;
            // Counts every row read in the printing pass, including rows that are skipped because
            // their quantities add up to zero or less.
            int ipag = 0;
            // Set once ipag reaches nLinee, i.e. when the last row counted at the start is being
            // printed; it is passed to every page check and decides at the end whether the footer
            // is printed.
            bool salto = false;
            // Row count of the document taken with a separate COUNT query before the rows are
            // read.
            int nLinee = 0;
            double prezzounitario = 0;

            // Value of free goods at unit price, printed in the free-goods section; omaggio is the
            // tax on that value, accumulated only when RivalsaOmaggi is on.
            double totaleomaggi = 0;
            double omaggio = 0;

            double totaleimponibile = 0;
            double totalescontoprcnt2 = 0;
            double totalescontoimp = 0;
            double sottototale = 0;

            // Per-row discount outputs from Cl_Ordine.F_calcola_scontiIva, split by whether the
            // row's rate matches the first rate seen (siva1) or not.
            double scontoProm1Iva1 = 0;
            double scontoAgeIva1 = 0;
            double scontoProm1Iva2 = 0;
            double scontoAgeIva2 = 0;

            // Reason code from the customer record and up to two lines of text printed near the
            // end of DDT and return prints.
            string causale = "";
            string testcausale = "";
            string testcausale2 = "";

            try
            {
                // The output file is overwritten on each call; ASCII encoding means any character
                // outside ASCII in descriptions or notes is not written as it appears in the
                // database.
                string filetesto = Path.Combine(Cl_Applicazione.Path_Dcim, "stampadoc.txt");

                myFile = new StreamWriter(filetesto, false, Encoding.ASCII);
                // These instance fields are shared with the helper methods and several of them are
                // accumulated with += or by adding, so they are cleared here; without this, rates,
                // totals and discounts from an earlier print would carry into this one.
                list_imponibili.Clear();
                siva1 = "";
                siva2 = "";
                causale = "";
                testcausale = "";
                testcausale2 = "";
                vale_iva = false;
                // Fetches the header logo/heading value into nomelogo before anything is written,
                // so StampaTestataDocumento can use it.
                nomelogo = Recupera_Intestazione();


                totqta = 0;
                totvalore = 0;

                primariga = true;

                listadescrizioni = "";
                Prefisso = "";


                km = 21;
                pagine = 0;
                salto = false;

                totaleomaggi = 0;

                Totscoiva1Prom1 = 0;
                Totscoiva1Age = 0;
                Totscoiva2Prom1 = 0;
                Totscoiva2Age = 0;
                scontoProm1Iva1 = 0;
                scontoAgeIva1 = 0;
                scontoProm1Iva2 = 0;
                scontoAgeIva2 = 0;


                // Cleared so that, if the header query finds nothing, no row printing takes place.
                primariga = false;
                // Round trip through Int64 makes the number a bare integer before it is spliced
                // unquoted into the SQL; for example "000042" becomes "42", and non-numeric input
                // throws here.
                string numero = Convert.ToInt64(snumero).ToString();
                // Archived documents read from Testata_Ordine_Sto and RIGHE_ORDINI_STO; otherwise
                // the live tables are used. Both branches join the customer record (for valued-DDT
                // flag and reason code) and the payment table entries of type PAG (for the payment
                // description DesPag).
                if (storico == true)
                {
                    MyDatabase.mycommand.CommandText = "SELECT Testata_Ordine_Sto.*, TABELLE.TIPO, TABELLE.Codice , TABELLE.DESCRIZIONE as DesPag, AnagraficaClienti.Codice,AnagraficaClienti.DDTVal as DDT_VALORIZZATO ,AnagraficaClienti.causaleDDT FROM Testata_Ordine_Sto left outer join AnagraficaClienti on (Testata_Ordine_Sto.Codice_Cliente=Anagraficaclienti.Codice)  left outer join TABELLE on (Testata_Ordine_STo.Codice_Pagamento=TABELLE.Codice AND TABELLE.Tipo='PAG') where numeroordine =" + numero;
                    dt_testata = MyDatabase.mycommand.ExecuteReader();
                    // Header reader stays open and positioned on the row; its fields are read
                    // throughout the method and in the helpers.
                    primariga = dt_testata.Read();

                    // The count query runs on mycommand2 and its reader is closed before
                    // mycommand2 is reused for the row query; a DBNull count yields 0.
                    MyDatabase.mycommand2.CommandText = "SELECT count(*) as tot FROM RIGHE_ORDINI_STO where NumeroOrdine =" + numero;
                    SqliteDataReader dt_righeold;
                    dt_righeold = MyDatabase.mycommand2.ExecuteReader();
                    if (dt_righeold.Read())
                    {
                        nLinee = dt_righeold["tot"] == System.DBNull.Value ? 0 : Convert.ToInt32(dt_righeold["tot"].ToString());
                    }
                    dt_righeold.Close();

                    // mycommand2 keeps this text afterwards, which allows the row reader to be
                    // re-executed later for the second pass and for the notes of a deferred
                    // invoice.
                    MyDatabase.mycommand2.CommandText = "SELECT * FROM RIGHE_ORDINI_STO where NumeroOrdine =" + numero;
                    dt_righe = MyDatabase.mycommand2.ExecuteReader();
                }
                else
                {
                    MyDatabase.mycommand.CommandText = "SELECT Testata_Ordine.*, TABELLE.TIPO, TABELLE.Codice, TABELLE.DESCRIZIONE as DesPag, AnagraficaClienti.Codice,AnagraficaClienti.DDTVal as DDT_VALORIZZATO,AnagraficaClienti.causaleDDT FROM Testata_Ordine left outer join AnagraficaClienti on (Testata_Ordine.Codice_Cliente=Anagraficaclienti.Codice)  left outer join TABELLE on (Testata_Ordine.Codice_Pagamento=TABELLE.Codice AND TABELLE.Tipo='PAG') where numeroordine =" + numero;
                    dt_testata = MyDatabase.mycommand.ExecuteReader();

                    primariga = dt_testata.Read();


                    MyDatabase.mycommand2.CommandText = "SELECT count(*) as tot FROM RIGHE_ORDINI where NumeroOrdine =" + numero;
                    SqliteDataReader dt_righeold;
                    dt_righeold = MyDatabase.mycommand2.ExecuteReader();
                    if (dt_righeold.Read())
                    {
                        nLinee = dt_righeold["tot"] == System.DBNull.Value ? 0 : Convert.ToInt32(dt_righeold["tot"].ToString());
                    }
                    dt_righeold.Close();

                    MyDatabase.mycommand2.CommandText = "SELECT * FROM RIGHE_ORDINI where NumeroOrdine =" + numero;
                    // For companies whose name contains the given substring, or when REGGIANA is
                    // set, rows are printed sorted by article code instead of in table order.
                    if (Cl_Applicazione.Societa.ToUpper().IndexOf("NEGOZIO ESEMPIO") >= 0 || Cl_Applicazione.REGGIANA)
                    {
                        MyDatabase.mycommand2.CommandText = MyDatabase.mycommand2.CommandText + " order by codice_articolo_ordine";
                    }



                    dt_righe = MyDatabase.mycommand2.ExecuteReader();

                }
                //     600 ordine cliente
                //      1010 reso cliewe
                //     1011 fattura differita
                //  1012 fattura
                //  1013 ddt
                // 1016 nota accredito
                if (quale_stampa == 1010)
                {
                    // Sets the document title prefix from quale_stampa; a code not in this chain
                    // leaves listadescrizioni empty.
                    listadescrizioni = "Reso N.";
                }
                else
                    if (quale_stampa == 1011)
                {
                    listadescrizioni = "Fattura Diff. N. ";
                }
                else
                        if (quale_stampa == 1012)
                {
                    listadescrizioni = "Fattura N ";
                }
                else
                            if (quale_stampa == 1013)
                {
                    listadescrizioni = "DDT N. ";
                }
                else

                                if (quale_stampa == 600)
                {
                    listadescrizioni = "Ordine N. ";
                }
                else
                                    if (quale_stampa == 1016 && dt_testata["ZONA"].ToString() == "H")
                {
                    // For credit notes (1016) the header ZONA picks the title: H gives a return
                    // credit note, S or blank a normal credit note, T a debit note; any other ZONA
                    // leaves the title empty.
                    listadescrizioni = "Nota Accr.(reso) N. ";
                }
                else
                                        if (quale_stampa == 1016 && (dt_testata["ZONA"].ToString() == "S" || dt_testata["ZONA"].ToString().Trim() == ""))
                {
                    listadescrizioni = "Nota Accredito N. ";
                }
                else
                    if (quale_stampa == 1016 && dt_testata["ZONA"].ToString() == "T")
                {
                    listadescrizioni = "Nota Addebito N. ";
                }
                else
                                            if (quale_stampa == 1017)
                {
                    listadescrizioni = "Prenotazione N. ";
                }

                // Amount cashed on this document and the customer's open balance; both stay 0
                // unless the collection scan below runs.
                incassodocumento = 0;
                saldocliente = 0;

                if (primariga == true)
                {
                    // A null DDT_VALORIZZATO counts as valued, so customers without that setting
                    // get prices on DDTs and returns; only values other than S or V turn prices
                    // off.
                    if (quale_stampa == 1013 || quale_stampa == 1010)
                    {
                        vale_iva = (dt_testata["DDT_VALORIZZATO"] == DBNull.Value || dt_testata["DDT_VALORIZZATO"].ToString() == "S" || dt_testata["DDT_VALORIZZATO"].ToString() == "V");

                        causale = dt_testata["causaleDDT"] == DBNull.Value ? "" : dt_testata["causaleDDT"].ToString();

                        // The reason text lines are filled only for a non-blank reason code, and
                        // not when the company name contains the shop substring or REGGIANA is
                        // set; only two codes have text, any other code prints nothing.
                        if (causale.Trim() != "" && Cl_Applicazione.Societa.ToUpper().IndexOf("NEGOZIO") < 0 && !Cl_Applicazione.REGGIANA)
                        {
                            if (causale == "CT01")
                            {
                                testcausale = "Consegna in nome e conto di UNILEVAR SPA";
                                testcausale2 = "Via UGO BASSI,2 - MILANO -   ";
                            }
                            else
                                if (causale == "CTIG")
                            {
                                testcausale = "Consegna in nome e per conto di DISTRIBUZIONE ESEMPIO SpA";
                                testcausale2 = "          P.iva 00000000000";
                            }
                        }
                    }

                    // Collections and balance are computed for credit notes, invoices, deferred
                    // invoices and orders always, and for DDTs (1013) or 1014 only for certain
                    // company settings.
                    if ((quale_stampa == 1016 ||
                        quale_stampa == 1012 ||
                        quale_stampa == 1011 ||
                        quale_stampa == 600 ||
                        ((Cl_Applicazione.Societa.ToUpper().IndexOf("RUGIADA") >= 0 || Cl_Applicazione.REGGIANA || Cl_Applicazione.Societa.ToUpper().IndexOf("NEGOZIO") >= 0 || Cl_Applicazione.Societa.ToUpper().IndexOf("ZALMETOR") >= 0 || Cl_Applicazione.Briravan) &&
                        (quale_stampa == 1013 || quale_stampa == 1014))))
                    {
                        incassodocumento = dt_testata["INCASSATO"] == DBNull.Value ? 0 : Convert.ToDouble(dt_testata["INCASSATO"].ToString());
                        despag = dt_testata["DesPag"] == DBNull.Value ? "" : dt_testata["DesPag"].ToString().Trim();
                        // Builds the prefix used in the ledger document number from TIPODOCUMENTO:
                        // F, E, N or D; any other type leaves it empty, so no ledger row can match
                        // this document.
                        string tipodocum = "";
                        if (dt_testata["TIPODOCUMENTO"].ToString() == "F")
                        {
                            tipodocum += "FATA";
                        }
                        else
                                if (dt_testata["TIPODOCUMENTO"].ToString() == "E")
                        {
                            tipodocum += "FATDIF";
                        }
                        else
                                    if (dt_testata["TIPODOCUMENTO"].ToString() == "N")
                        {
                            tipodocum += "NC";
                        }
                        else
                                        if (dt_testata["TIPODOCUMENTO"].ToString() == "D")
                        {
                            tipodocum += "DDT";
                        }

                        // Reads all ledger rows of type 0 for the invoicing customer; apostrophes
                        // are doubled so the code fits inside the quoted SQL literal.
                        MyDatabase.mycommand_inc.CommandText = "select * from partite where trim(CLIENTE) = '" + dt_testata["CLIENTE_FATTURA"].ToString().Trim().Replace("'", "''") + "' AND Tipo='0'";
                        SqliteDataReader dt_scad;
                        dt_scad = MyDatabase.mycommand_inc.ExecuteReader();
                        while (dt_scad.Read())
                        {
                            // A ledger row belongs to this document when its date equals the
                            // delivery date and its number equals prefix, terminal code and
                            // document number joined by backslashes, e.g. "FATA\" + terminal +
                            // "\57"; its cashed total is added to incassodocumento. Every other
                            // row adds IMPORTO minus TOTALEINCASSO to the balance, e.g. 100 and 40
                            // add 60.
                            if (dt_scad["DataDoc"].ToString() == dt_testata["Data_Consegna"].ToString() &&
                                          dt_scad["NUMERODOC"].ToString() == tipodocum + "\\" + Cl_Applicazione.Codice_terminale + "\\" + dt_testata["NUMERODOCUMENTO"].ToString())
                                incassodocumento += Convert.ToDouble(dt_scad["TOTALEINCASSO"].ToString());
                            else
                                saldocliente = saldocliente + Convert.ToDouble(dt_scad["IMPORTO"].ToString()) - Convert.ToDouble(dt_scad["TOTALEINCASSO"].ToString());
                        }
                        dt_scad.Close();
                    }

                    // irighe counts printed lines for the page checks; it is reset before the
                    // header is written so the header's lines count on the first page.
                    irighe = 0;
                    StampaTestataDocumento(quale_stampa, vale_iva, "");

                    // First pass: each row is handed to Calcola_ImponibiliIva, which fills
                    // list_imponibili with the taxable amount, rate and tax per rate; nothing is
                    // printed in this pass.
                    while (dt_righe.Read())
                    {
                        Calcola_ImponibiliIva(dt_righe, quale_stampa);
                    }
                    // Stores the first three entries of list_imponibili in the header's
                    // IMPONIBILE1..3, Perciva1..3 and iva1..3; any slot without an entry is set to
                    // 0, and entries beyond the third are not stored. Commas are replaced by dots
                    // so a value such as 12,5 formatted under a comma culture becomes the SQL
                    // number 12.5.
                    if (storico == true)
                    {
                        // mycommand_inc is used for the updates so the header and row query texts
                        // in mycommand and mycommand2 stay intact for re-execution.
                        MyDatabase.mycommand_inc.CommandText = list_imponibili.Count > 0 ?
                                "UPDATE Testata_Ordine_sto set IMPONIBILE1=" + list_imponibili[0].Imponibile.ToString().Replace(",", ".") + " , Perciva1=" + list_imponibili[0].PercIva.ToString().Replace(",", ".") + " ,iva1 = " + list_imponibili[0].Iva.ToString().Replace(",", ".") + " where numeroordine=" + numero
                                : "UPDATE Testata_Ordine_sto set IMPONIBILE1=0, Perciva1=0 , iva1=0 where numeroordine=" + numero;
                        MyDatabase.mycommand_inc.ExecuteNonQuery();
                        if (list_imponibili.Count > 1)
                        {
                            MyDatabase.mycommand_inc.CommandText =
                                    "UPDATE Testata_Ordine_sto set IMPONIBILE2=" + list_imponibili[1].Imponibile.ToString().Replace(",", ".") + " , Perciva2=" + list_imponibili[1].PercIva.ToString().Replace(",", ".") + " ,iva2 = " + list_imponibili[1].Iva.ToString().Replace(",", ".") + " where numeroordine=" + numero;


                        }
                        else
                        {
                            MyDatabase.mycommand_inc.CommandText =
                                    "UPDATE Testata_Ordine_sto set IMPONIBILE2=0, Perciva2=0 , iva2=0 where numeroordine=" + numero;
                        }
                        MyDatabase.mycommand_inc.ExecuteNonQuery();
                        if (list_imponibili.Count > 2)
                        {
                            MyDatabase.mycommand_inc.CommandText =
                                    "UPDATE Testata_Ordine_sto set IMPONIBILE3=" + list_imponibili[2].Imponibile.ToString().Replace(",", ".") + " , Perciva3=" + list_imponibili[2].PercIva.ToString().Replace(",", ".") + " ,iva3 = " + list_imponibili[2].Iva.ToString().Replace(",", ".") + " where numeroordine=" + numero;


                        }
                        else
                        {
                            MyDatabase.mycommand_inc.CommandText =
                                    "UPDATE Testata_Ordine_sto set IMPONIBILE3=0, Perciva3=0 , iva3 = 0 where numeroordine=" + numero;
                        }
                        MyDatabase.mycommand_inc.ExecuteNonQuery();
                    }
                    else
                    {
                        // Same three updates as above, against the live header table.
                        MyDatabase.mycommand_inc.CommandText = list_imponibili.Count > 0 ?
                                "UPDATE Testata_Ordine  set IMPONIBILE1=" + list_imponibili[0].Imponibile.ToString().Replace(",", ".") + " , Perciva1=" + list_imponibili[0].PercIva.ToString().Replace(",", ".") + " ,iva1 = " + list_imponibili[0].Iva.ToString().Replace(",", ".") + " where numeroordine=" + numero
                                : "UPDATE Testata_Ordine  set IMPONIBILE1=0, Perciva1=0 , iva1=0 where numeroordine=" + numero;
                        MyDatabase.mycommand_inc.ExecuteNonQuery();
                        if (list_imponibili.Count > 1)
                        {
                            MyDatabase.mycommand_inc.CommandText =
                                    "UPDATE Testata_Ordine  set IMPONIBILE2=" + list_imponibili[1].Imponibile.ToString().Replace(",", ".") + " , Perciva2=" + list_imponibili[1].PercIva.ToString().Replace(",", ".") + " ,iva2 = " + list_imponibili[1].Iva.ToString().Replace(",", ".") + " where numeroordine=" + numero;
                        }
                        else
                        {
                            MyDatabase.mycommand_inc.CommandText =
                                    "UPDATE Testata_Ordine  set IMPONIBILE2=0, Perciva2=0 , iva2=0 where numeroordine=" + numero;
                        }
                        MyDatabase.mycommand_inc.ExecuteNonQuery();
                        if (list_imponibili.Count > 2)
                        {
                            MyDatabase.mycommand_inc.CommandText =
                                    "UPDATE Testata_Ordine  set IMPONIBILE3=" + list_imponibili[2].Imponibile.ToString().Replace(",", ".") + " , Perciva3=" + list_imponibili[2].PercIva.ToString().Replace(",", ".") + " ,iva3 = " + list_imponibili[2].Iva.ToString().Replace(",", ".") + " where numeroordine=" + numero;
                        }
                        else
                        {
                            MyDatabase.mycommand_inc.CommandText =
                                    "UPDATE Testata_Ordine  set IMPONIBILE3=0, Perciva3=0 , iva3 = 0 where numeroordine=" + numero;
                        }
                        MyDatabase.mycommand_inc.ExecuteNonQuery();
                    }

                    // The row reader is forward-only and was consumed by the first pass, so it is
                    // closed and the same rows query is run again for printing.
                    dt_righe.Close();

                    dt_righe = MyDatabase.mycommand2.ExecuteReader();

                    // The header is re-read after the updates so later reads and the footer see
                    // the stored taxable amounts and the reader is positioned on the row again.
                    dt_testata.Close();
                    dt_testata = MyDatabase.mycommand.ExecuteReader();
                    dt_testata.Read();

                    // Second pass: prints each row, and also queries its lot records by order
                    // number and article code.
                    while (dt_righe.Read())
                    {
                        if (storico == true)
                        {
                            MyDatabase.mycommand_inc.CommandText = "SELECT * FROM RIGHE_ORDINI_LOTTI_STO where NumeroOrdine =" + numero + " AND trim(CODICE_ARTICOLO_ORDINE) = '" + dt_righe["CODICE_ARTICOLO_ORDINE"].ToString().Replace("'", "''") + "'";
                        }
                        else
                        {
                            MyDatabase.mycommand_inc.CommandText = "SELECT * FROM RIGHE_ORDINI_LOTTI where NumeroOrdine =" + numero + " AND trim(CODICE_ARTICOLO_ORDINE) = '" + dt_righe["CODICE_ARTICOLO_ORDINE"].ToString().Replace("'", "''") + "'";
                        }
                        // One lot reader is opened per row and closed at the end of each
                        // iteration.
                        dt_lotti = MyDatabase.mycommand_inc.ExecuteReader();

                        bool RigheConLotti = dt_lotti.HasRows;

                        string rr;
                        string rr2;
                        rr = dt_righe["DESCRIZIONE_ARTICOLO_ORDINE"].ToString();
                        rr2 = "";

                        // ipag is incremented before the quantity test, so salto is set on the
                        // last row even if that row itself is not printed.
                        ipag++;
                        if (ipag >= nLinee)
                        {
                            salto = true;
                        }

                        // Rows whose sold plus free quantities add up to zero or less are skipped:
                        // nothing is printed and no totals change.
                        if (Convert.ToInt32(dt_righe["quantita_ordine"].ToString()) +
                            Convert.ToInt32(dt_righe["quantita_omaggio_ordine"].ToString()) > 0)
                        {
                            irighe++;

                            // Unit price of this row, also used below to value its free goods.
                            prezzounitario = Convert.ToDouble(dt_righe["prezzo_unitario_ordine"].ToString());

                            // Total quantity includes both sold and free pieces; e.g. 10 sold and
                            // 2 free add 12.
                            totqta = totqta + Convert.ToInt32(dt_righe["quantita_ordine"].ToString()) +
                                Convert.ToInt32(dt_righe["quantita_omaggio_ordine"].ToString());

                            // Sold quantity is printed as a line marked V; free quantity, if any,
                            // gets its own line marked O below.
                            if (Convert.ToInt32(dt_righe["quantita_ordine"].ToString()) != 0)
                            {
                                // The first rate met becomes siva1; any different rate is stored
                                // in siva2, which therefore holds the most recent rate seen that
                                // differs from siva1.
                                if (siva1 == "")
                                {
                                    siva1 = dt_righe["iva"].ToString();
                                }
                                else
                                    if (dt_righe["iva"].ToString() != siva1)
                                {
                                    siva2 = dt_righe["iva"].ToString();
                                }

                                // Discounts go to the first bucket only when the row's rate equals
                                // siva1; every other rate goes to the second bucket. With rates
                                // 22, 10 and 4 in that order, both the 10 and 4 rows land in the
                                // second bucket.
                                if (dt_righe["iva"].ToString() == siva1)
                                {
                                    Cl_Ordine.F_calcola_scontiIva(dt_righe, ref scontoProm1Iva1, ref scontoAgeIva1);
                                    Totscoiva1Prom1 += scontoProm1Iva1;
                                    Totscoiva1Age += scontoAgeIva1;
                                }
                                else
                                {
                                    Cl_Ordine.F_calcola_scontiIva(dt_righe, ref scontoProm1Iva2, ref scontoAgeIva2);
                                    Totscoiva2Prom1 += scontoProm1Iva2;
                                    Totscoiva2Age += scontoAgeIva2;
                                }

                                // Each printed item is a TEXT command with fixed numbers, a
                                // horizontal position, the current offset and the text, ended with
                                // a carriage return; all items of one row share the same offset.
                                myFile.WriteLine("TEXT 7 0 5 " + offset.ToString() + " V" + Convert.ToChar(13).ToString());


                                // Priced layout: invoices, deferred invoices, orders and credit
                                // notes always, DDTs and returns only when vale_iva is true (&&
                                // binds tighter than ||). The same condition is repeated for each
                                // column below.
                                if ((quale_stampa == 1012 || (quale_stampa == 1013 || quale_stampa == 1010) && vale_iva == true) || quale_stampa == 1011 || quale_stampa == 600 || quale_stampa == 1016)
                                {
                                    // In the priced layout the description goes through f_30 with
                                    // a length of 30, leaving room for the price columns;
                                    // otherwise it is printed as stored.
                                    rr = f_30(dt_righe["descrizione_articolo_ordine"].ToString(), 30);
                                }
                                else
                                {
                                    rr = dt_righe["descrizione_articolo_ordine"].ToString();
                                }
                                // When Watt_Desktop is set, a fixed digit string is removed from
                                // the printed description.
                                if (Cl_Applicazione.Watt_Desktop)
                                {
                                    rr = rr.Replace("8023826", "");
                                }


                                myFile.WriteLine("TEXT 7 0 28 " + offset.ToString() + " " + rr + Convert.ToChar(13).ToString());

                                // CR and the quantity move right in the unpriced layout (710 and
                                // 645 instead of 403 and 440), since price columns are not printed
                                // there.
                                if ((quale_stampa == 1012 || (quale_stampa == 1013 || quale_stampa == 1010) && vale_iva == true) || quale_stampa == 1011 || quale_stampa == 600 || quale_stampa == 1016)
                                {
                                    myFile.WriteLine("TEXT 7 0 403 " + offset.ToString() + " CR" + Convert.ToChar(13).ToString());
                                }
                                else
                                {
                                    myFile.WriteLine("TEXT 7 0 710 " + offset.ToString() + " CR" + Convert.ToChar(13).ToString());
                                }


                                if ((quale_stampa == 1012 || (quale_stampa == 1013 || quale_stampa == 1010) && vale_iva == true) || quale_stampa == 1011 || quale_stampa == 600 || quale_stampa == 1016)
                                {
                                    myFile.WriteLine("TEXT 7 0 440 " +
                                        offset.ToString() +
                                        " " + Convert.ToInt32(dt_righe["quantita_ordine"].ToString()).ToString().PadLeft(4, ' ') + Convert.ToChar(13).ToString());
                                }
                                else
                                {
                                    myFile.WriteLine("TEXT 7 0 645 " +
                                        offset.ToString() +
                                        " " + Convert.ToInt32(dt_righe["quantita_ordine"].ToString()).ToString().PadLeft(4, ' ') + Convert.ToChar(13).ToString());
                                }

                                // Price, first discount, row amount and rate are printed only in
                                // the priced layout; the first discount only when it is non-zero.
                                if ((quale_stampa == 1012 || (quale_stampa == 1013 || quale_stampa == 1010) && vale_iva == true) || quale_stampa == 1011 || quale_stampa == 600 || quale_stampa == 1016)
                                {
                                    myFile.WriteLine("TEXT 7 0 488 " +
                                        offset.ToString() + " " + String.Format("{0:f2}", Convert.ToDouble(dt_righe["prezzo_unitario_ordine"].ToString())).PadLeft(6, ' ') + Convert.ToChar(13).ToString());

                                    if (Convert.ToDouble(dt_righe["scontop1_ordine"].ToString()) != 0)
                                    {
                                        myFile.WriteLine("TEXT 7 0 550 " +
                                            offset.ToString() +
                                            " " + String.Format("{0:f2}", Convert.ToDouble(dt_righe["scontop1_ordine"].ToString())).PadLeft(6, ' ') + Convert.ToChar(13).ToString());
                                    }
                                    // calcola_Sconti_Brabero receives the row and the running
                                    // totals by reference and returns the row amount in
                                    // sottototale, printed in the next command.
                                    Cl_Ordine.calcola_Sconti_Brabero(dt_righe, ref totaleimponibile, ref totalescontoprcnt2,
                                             ref totalescontoimp, ref sottototale, quale_stampa, false);

                                    myFile.WriteLine("TEXT 7 0 610 " +
                                        offset.ToString() +
                                        " " + String.Format("{0:f2}", sottototale).PadLeft(8, ' ') + Convert.ToChar(13).ToString());

                                    myFile.WriteLine("TEXT 7 0 713 " +
                                        offset.ToString() + " " + dt_righe["IVA"].ToString() + Convert.ToChar(13).ToString());


                                }

                                // Page check runs after the row's items are written but before
                                // offset moves, using the same arguments as every other call in
                                // this method.
                                f_verifica_saltoPaginaDocumento(28, quale_stampa, dt_testata, vale_iva, salto, "");

                                // When discounts 2, 3 and 4 add to more than zero, their sum is
                                // printed on an extra line under the row, e.g. 5 + 2 + 0 prints
                                // 7.00; that line counts in irighe and takes another 22 of offset.
                                if (Convert.ToDouble(dt_righe["quantita_ordine"].ToString()) != 0 && (Convert.ToDouble(dt_righe["scontop2_ordine"].ToString()) +
                                           Convert.ToDouble(dt_righe["scontop3_ordine"].ToString()) + Convert.ToDouble(dt_righe["scontop4_ordine"].ToString())) > 0)
                                {
                                    myFile.WriteLine("TEXT 7 0 550 " +
                                        offset.ToString() +
                                        " " + String.Format("{0:f2}", Convert.ToDouble(dt_righe["scontop2_ordine"].ToString()) +
                                        Convert.ToDouble(dt_righe["scontop3_ordine"].ToString()) + Convert.ToDouble(dt_righe["scontop4_ordine"].ToString())) + Convert.ToChar(13).ToString());

                                    irighe++;
                                    offset = Convert.ToInt32(offset) + 22;
                                    f_verifica_saltoPaginaDocumento(28, quale_stampa, dt_testata, vale_iva, salto, "");
                                }
                                else
                                {
                                    // Without extra discounts the row takes a single 22-unit step.
                                    offset = Convert.ToInt32(offset) + 22;
                                }
                            }

                            // Free goods print as a separate line marked O, with article code and
                            // description in separate columns.
                            if (Convert.ToInt32(dt_righe["quantita_omaggio_ordine"].ToString()) != 0)
                            {
                                irighe++;
                                myFile.WriteLine("TEXT 7 0 5 " + offset.ToString() + " O" + Convert.ToChar(13).ToString());
                                // Free value is unit price times free quantity; with RivalsaOmaggi
                                // the tax on it is added to omaggio too, e.g. 3 pieces at 2.50
                                // with rate 22 add 7.50 to totaleomaggi and 1.65 to omaggio.
                                totaleomaggi = totaleomaggi + (prezzounitario * Convert.ToDouble(dt_righe["quantita_omaggio_ordine"].ToString()));

                                if (Cl_Applicazione.RivalsaOmaggi == true)
                                {
                                    omaggio = omaggio + Convert.ToDouble(dt_righe["quantita_omaggio_ordine"].ToString()) * prezzounitario * Convert.ToDouble(dt_righe["iva"].ToString()) / 100;
                                }

                                // On a free-goods line the description gets a length of 25,
                                // shorter than on sold lines, since the article code takes space
                                // to its left.
                                if ((quale_stampa == 1012 || (quale_stampa == 1013 || quale_stampa == 1010) && vale_iva == true) || quale_stampa == 1011 || quale_stampa == 600 || quale_stampa == 1016)
                                {
                                    rr = f_30(dt_righe["DESCRIZIONE_ARTICOLO_ORDINE"].ToString(), 25);
                                }
                                else
                                {
                                    rr = dt_righe["DESCRIZIONE_ARTICOLO_ORDINE"].ToString();
                                }

                                // The article code is printed only on the free-goods line;
                                // Watt_Desktop strips the same digit string from both code and
                                // description.
                                string art = dt_righe["Codice_Articolo_Ordine"].ToString();

                                if (Cl_Applicazione.Watt_Desktop)
                                {
                                    rr = rr.Replace("8023826", "");
                                    art = art.Replace("8023826", "");
                                }
                                myFile.WriteLine("TEXT 7 0 28 " + offset.ToString() + " " + art + Convert.ToChar(13).ToString());
                                myFile.WriteLine("TEXT 7 0 96 " + offset.ToString() + " " + rr + Convert.ToChar(13).ToString());

                                if ((quale_stampa == 1012 || (quale_stampa == 1013 || quale_stampa == 1010) && vale_iva == true) || quale_stampa == 1011 || quale_stampa == 600 || quale_stampa == 1016)
                                {
                                    myFile.WriteLine("TEXT 7 0 403 " + offset.ToString() + " CR" + Convert.ToChar(13).ToString());
                                }
                                else
                                {
                                    myFile.WriteLine("TEXT 7 0 710 " + offset.ToString() + " CR" + Convert.ToChar(13).ToString());
                                }

                                // The free quantity is printed as stored, without the integer
                                // conversion used on the sold line.
                                if ((quale_stampa == 1012 || (quale_stampa == 1013 || quale_stampa == 1010) && vale_iva == true) || quale_stampa == 1011 || quale_stampa == 600 || quale_stampa == 1016)
                                {
                                    myFile.WriteLine("TEXT 7 0 440 " +
                                        offset.ToString() +
                                        " " + dt_righe["quantita_omaggio_ordine"].ToString().PadLeft(4, ' ') + Convert.ToChar(13).ToString());
                                }
                                else
                                {
                                    myFile.WriteLine("TEXT 7 0 645 " +
                                        offset.ToString() +
                                        " " + dt_righe["quantita_omaggio_ordine"].ToString().PadLeft(4, ' ') + Convert.ToChar(13).ToString());
                                }

                                if ((quale_stampa == 1012 || (quale_stampa == 1013 || quale_stampa == 1010) && vale_iva == true) || quale_stampa == 1011 || quale_stampa == 600 || quale_stampa == 1016)
                                {
                                    myFile.WriteLine("TEXT 7 0 488 " +
                                        offset.ToString() +
                                        " " + String.Format("{0:f2}", Convert.ToDouble(dt_righe["prezzo_unitario_ordine"])).PadLeft(6, ' ') + Convert.ToChar(13).ToString());

                                    // In the priced layout a free-goods line shows its unit price
                                    // but a row amount of 0.00.
                                    myFile.WriteLine("TEXT 7 0 610 " + offset.ToString() + " " + String.Format("{0:f2}", 0).PadLeft(8, ' ') + Convert.ToChar(13).ToString());

                                    myFile.WriteLine("TEXT 7 0 713 " +
                                        offset.ToString() +
                                        " " + dt_righe["IVA"].ToString() + Convert.ToChar(13).ToString());

                                }
                                // Each free-goods line takes one 22-unit step and then the page
                                // check.
                                offset = Convert.ToInt32(offset) + 22;
                                f_verifica_saltoPaginaDocumento(28, quale_stampa, dt_testata, vale_iva, salto, "");
                            }
                        }

                        // Closed after both lines of the row so the next row can open its own lot
                        // reader.
                        dt_lotti.Close();
                    }
                }

            }
            finally
            {

                // The finally block runs these trailing sections even if the try block stops
                // early. For deferred invoices, after a blank line the rows are read once more and
                // each row's NOTA is printed on its own line.
                if (quale_stampa == 1011)
                {
                    irighe += 2;
                    offset = Convert.ToInt32(offset) + 44;
                    myFile.WriteLine("TEXT 7 0 113 " + offset.ToString() + " " + Convert.ToChar(13).ToString());
                    offset = Convert.ToInt32(offset) + 22;
                    f_verifica_saltoPaginaDocumento(28, quale_stampa, dt_testata, vale_iva, salto, "");

                    dt_righe.Close();
                    dt_righe = MyDatabase.mycommand2.ExecuteReader();
                    while (dt_righe.Read())
                    {
                        myFile.WriteLine("TEXT 7 0 28 " + offset.ToString() + " " + dt_righe["NOTA"].ToString() + Convert.ToChar(13).ToString());
                        irighe++;
                        offset = Convert.ToInt32(offset) + 22;
                        f_verifica_saltoPaginaDocumento(28, quale_stampa, dt_testata, vale_iva, salto, "");
                    }

                }

                // This section appears only when free goods carried tax, which requires
                // RivalsaOmaggi; it prints the free-goods total value and the tax on it.
                if (omaggio != 0)
                {
                    try
                    {
                        {
                            irighe += 3;
                            offset = Convert.ToInt32(offset) + 66;
                            myFile.WriteLine("TEXT 7 0 113 " + offset.ToString() + " " + Convert.ToChar(13).ToString());
                            offset = Convert.ToInt32(offset) + 22;
                            f_verifica_saltoPaginaDocumento(28, quale_stampa, dt_testata, vale_iva, salto, "");
                            irighe++;
                            // Each text line is followed by a 22-unit step and a page check, so
                            // long trailing sections can move onto another page the same way rows
                            // do.
                            myFile.WriteLine("TEXT 7 0 50 " + offset.ToString() + " BENI CEDUTI A TITOLO DI OMAGGIO AI SENSI  " + Convert.ToChar(13).ToString());
                            offset = Convert.ToInt32(offset) + 22;
                            f_verifica_saltoPaginaDocumento(28, quale_stampa, dt_testata, vale_iva, salto, "");
                            irighe++;
                            myFile.WriteLine("TEXT 7 0 50 " + offset.ToString() + " DELL '   ARTICOLO 2 COMMA 4 DEL DPR 633/72 " + Convert.ToChar(13).ToString());
                            offset = Convert.ToInt32(offset) + 22;
                            f_verifica_saltoPaginaDocumento(28, quale_stampa, dt_testata, vale_iva, salto, "");
                            irighe++;
                            myFile.WriteLine("TEXT 7 0 50 " + offset.ToString() + " IMPONIBILE OMAGGI, DETRATTO  " + Convert.ToChar(13).ToString());
                            offset = Convert.ToInt32(offset) + 22;
                            f_verifica_saltoPaginaDocumento(28, quale_stampa, dt_testata, vale_iva, salto, "");
                            irighe++;
                            myFile.WriteLine("TEXT 7 0 50 " + offset.ToString() + " DAL TOT. DOC.  " +
                                String.Format("{0:f2}", totaleomaggi).PadLeft(8, ' ') + Convert.ToChar(13).ToString());
                            offset = Convert.ToInt32(offset) + 22;
                            f_verifica_saltoPaginaDocumento(28, quale_stampa, dt_testata, vale_iva, salto, "");
                            irighe++;
                            myFile.WriteLine("TEXT 7 0 50 " + offset.ToString() + " iva  " +
                                String.Format("{0:f2}", omaggio).PadLeft(8, ' ') + Convert.ToChar(13).ToString());
                            offset = Convert.ToInt32(offset) + 22;
                            f_verifica_saltoPaginaDocumento(28, quale_stampa, dt_testata, vale_iva, salto, "");
                        }
                    }
                    catch { }
                }

                // Invoices, DDTs and returns end with four lines of legal text, preceded by a
                // 66-unit gap.
                if (quale_stampa == 1012 || quale_stampa == 1013 || quale_stampa == 1010)
                {
                    try
                    {
                        offset = Convert.ToInt32(offset) + 66;
                        irighe += 3;
                        myFile.WriteLine("TEXT 7 0 50 " + offset.ToString() + " Stampa priva di valenza giuridico-fiscale," + Convert.ToChar(13).ToString());
                        offset = Convert.ToInt32(offset) + 22;
                        f_verifica_saltoPaginaDocumento(28, quale_stampa, dt_testata, vale_iva, salto, "");
                        irighe++;
                        myFile.WriteLine("TEXT 7 0 50 " + offset.ToString() + " ai sensi dell'articolo 21(Dpr 663/72), saldo per i" +
                            Convert.ToChar(13).ToString());
                        offset = Convert.ToInt32(offset) + 22;
                        f_verifica_saltoPaginaDocumento(28, quale_stampa, dt_testata, vale_iva, salto, "");
                        irighe++;
                        myFile.WriteLine("TEXT 7 0 50 " + offset.ToString() + "  soggetti non titolari di P.iva e/o non residenti " + Convert.ToChar(13).ToString());
                        offset = Convert.ToInt32(offset) + 22;
                        f_verifica_saltoPaginaDocumento(28, quale_stampa, dt_testata, vale_iva, salto, "");
                        myFile.WriteLine("TEXT 7 0 50 " + offset.ToString() + "  ai sensi del comma 909 art.1 L.205/2017" + Convert.ToChar(13).ToString());
                        offset = Convert.ToInt32(offset) + 22;
                        f_verifica_saltoPaginaDocumento(28, quale_stampa, dt_testata, vale_iva, salto, "");

                    }
                    catch { }
                }

                // Fixed gap of 44 before the reason text, cancelled banner and final blank line.
                offset = Convert.ToInt32(offset) + 44;

                // Reason text is printed only on DDTs and returns, and only when the reason code
                // produced at least one line.
                if (testcausale != "" || testcausale2 != "")
                {
                    if (quale_stampa == 1013 || quale_stampa == 1010)
                    {
                        try
                        {
                            {
                                offset = Convert.ToInt32(offset) + 66;
                                irighe += 3;
                                myFile.WriteLine("TEXT 7 0 50 " + offset.ToString() + " " + testcausale + Convert.ToChar(13).ToString());
                                offset = Convert.ToInt32(offset) + 22;
                                f_verifica_saltoPaginaDocumento(28, quale_stampa, dt_testata, vale_iva, salto, "");
                                irighe++;
                                myFile.WriteLine("TEXT 7 0 50 " + offset.ToString() + " " + testcausale2 + Convert.ToChar(13).ToString());
                                offset = Convert.ToInt32(offset) + 22;
                                f_verifica_saltoPaginaDocumento(28, quale_stampa, dt_testata, vale_iva, salto, "");
                                offset = Convert.ToInt32(offset) + 22;
                                irighe++;
                                f_verifica_saltoPaginaDocumento(28, quale_stampa, dt_testata, vale_iva, salto, "");
                            }
                        }
                        catch { }
                    }
                }

                // A header with ANNULLATO equal to S gets a banner; here the page check runs
                // before offset moves.
                if (dt_testata["ANNULLATO"].ToString() == "S")
                {
                    myFile.WriteLine("TEXT 7 0 113 " + offset.ToString() + "********* ANNULLATA **********" + Convert.ToChar(13).ToString());
                    f_verifica_saltoPaginaDocumento(28, quale_stampa, dt_testata, vale_iva, salto, "");
                    offset = Convert.ToInt32(offset) + 22;
                    irighe++;
                }
                // A final blank TEXT line and a page check close the body before the PRINT
                // command.
                myFile.WriteLine("TEXT 7 0 113 " + offset.ToString() + " " + Convert.ToChar(13).ToString());
                f_verifica_saltoPaginaDocumento(28, quale_stampa, dt_testata, vale_iva, salto, "");

                // PRINT ends the commands written so far; the footer written by
                // StampacalceDocumento follows it in the same file.
                myFile.WriteLine("PRINT" + Convert.ToChar(13).ToString());

                // The footer is printed when salto is false, or for orders whatever salto is.
                // Since salto turns true when the last counted row is reached, for other types
                // this call happens only if the second pass never reached that count, for example
                // when no rows were read.
                if ((salto == false || (salto == true && quale_stampa == 600)))
                {
                    StampacalceDocumento(quale_stampa, salto, dt_testata, vale_iva);
                }
                // Both readers and the writer are closed here, so the file is complete on disk
                // when the method returns.
                dt_testata.Close();
                dt_righe.Close();
                myFile.Close();

            }
            // The writer returned is already closed; its content is in stampadoc.txt under
            // Path_Dcim.
            return myFile;
        }
    }
}
