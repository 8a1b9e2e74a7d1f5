/*
 * Builds an A4 PDF for one sales order stored in SQLite, using iTextSharp, and returns the path of
 * the written file. CreaPdfOrdine loads the order header, its lines, the payment description, the
 * agent's discount types and the billing customer into a static DataSet. It then renders a single
 * 12-column table of line, gift, note and cancellation rows, summing amounts per VAT rate as it
 * goes. The nested PDFPageEvent draws what belongs to each page: page number, logo, first-page
 * customer and document blocks, column headings, and on the final page a footer with VAT summary,
 * totals and signature. The two classes share data only through static fields, so CreaPdfOrdine
 * resets and fills them before adding content and sets lastPage and OnClose just before closing
 * the document.
 */
using System;
using System.Linq;
using System.Text;

// Dati

    using System.Data;
    using Mono.Data.Sqlite;

// Gestione Pdf
    using iTextSharp;
    using iTextSharp.text;
    using iTextSharp.text.pdf;
    using System.Web.Services;
    using System.IO;

namespace IxteNia.GestioneApplicazione
{
    /// <summary>
    /// Holds the order-to-PDF routine; everything PDFPageEvent needs lives in static fields because
    /// the page event is created without any reference to an instance of this class.
    /// </summary>
    public class CL_CreaPdfOrdine_Standard
    {
        /// <summary>
        /// Next page number to print; reset to 1 by CreaPdfOrdine and incremented at the end of
        /// each OnStartPage, which also treats the value 1 as "first page".
        /// </summary>
        private static int numeroPagina = 1;
        /// <summary>
        /// Order number of the current run, used to build the output file name.
        /// </summary>
        private static string numeroOrdine = "";
        /// <summary>
        /// Set true only after the item table has been added; from then on OnStartPage returns at
        /// once, so a page started while the document closes gets no header.
        /// </summary>
        private static bool OnClose = false;
        /// <summary>
        /// Gates the footer: OnEndPage draws totals only while this is true, and CreaPdfOrdine sets
        /// it just before doc.Close(), so only the page ended by closing carries the footer.
        /// </summary>
        private static bool lastPage = false;
        /// <summary>
        /// Shared DataSet with the tables Testata, Righe, Fornitore and Iva, rebuilt on every call;
        /// PDFPageEvent reads it by these fixed table names, so renaming a table breaks the page
        /// event.
        /// </summary>
        private static DataSet ds;
        private static DateTime dataord;
        private static string sterminale;
        /// <summary>
        /// Folder where the PDF is written; combined with terminal and order number to form the
        /// file path.
        /// </summary>
        private static string s_pathpdf;
        private static string s_pathfoto;
        private static string snomepdf;
        private bool Omaggio;
        /// <summary>
        /// Overwritten by TIPOSCONTO1 of the agent row; OnStartPage prints "%" under the first
        /// discount column when it is "P" and "E" for any other value. Being static, a value loaded
        /// by an earlier call persists when a later call finds no agent row.
        /// </summary>
        private static string tiposco1 = "P"; //default in percentuale
        private static string tiposco2 = "P"; //default in percentuale
        private static string tiposco3 = "P"; //default in percentuale
        private static string tiposco4 = "P"; //default in percentuale
        /// <summary>
        /// Unlike the first four, it is not read from AGENTI in this method; it selects the " E" or
        /// " %" suffix printed beside each non-zero fifth discount in the line rows.
        /// </summary>
        private static string tiposco5 = "P"; //default in percentuale
        /// <summary>
        /// Payment description from TABELLE, printed after the payment code on the first page;
        /// cleared at the start of each call so a missing description leaves only the code.
        /// </summary>
        private static String sPagamento;
        private static String sNome_Agente;
        /// <summary>
        /// Running sum of Totale_Riga over the main line rows, reset per call.
        /// </summary>
        private static decimal totale = 0;
        /// <summary>
        /// Base folder under which f_Salva_Log creates its Log directory.
        /// </summary>
        private static string sroot = "";
        /// <summary>
        /// Appends one timestamped line to a per-company, per-day text file under sroot\Log,
        /// creating the folder first when needed. The file name embeds codice_azienda and the day
        /// as yyyyMMdd, so each day starts a new file. Any I/O failure is swallowed, so logging
        /// never aborts PDF generation.
        /// </summary>
        private static void f_Salva_Log(string stringa, int codice_azienda,string sroot)
        {
            try
            {
                // Creating the folder first keeps the StreamWriter from failing on a missing
                // directory.
                if (Directory.Exists(sroot + "\\Log\\") == false)
                {
                    Directory.CreateDirectory(sroot + "\\Log\\");
                }
                // Append mode (true) keeps earlier lines of the same day; text is written in the
                // system default encoding.
                StreamWriter sw1 = new StreamWriter(sroot + "\\Log\\log_Azie_" + codice_azienda.ToString() + "_EmailPDF_" + DateTime.Now.ToString("yyyyMMdd") + ".txt", true, System.Text.Encoding.Default);
                sw1.WriteLine(DateTime.Now.ToString("dd/MM/yyyy hh:mm:ss") + " - " + stringa);
                sw1.Close();
            }
            catch
            {
                //Do not catch log exceptions
            }
        }

        /// <summary>
        /// Generates the PDF for one order and returns its full path, or "" when no header row
        /// matches numeroordine and _sterminale, in which case no file is created or deleted.
        /// storico switches both queries to the history tables. slogo and sfirma are image file
        /// paths stored in the header row and drawn only if the files exist. The steps must stay in
        /// order: reset static state, load every table, register the page event, open the document,
        /// add the item table, then set lastPage and OnClose and close so the footer lands on the
        /// last page.
        /// </summary>
        public string CreaPdfOrdine(DateTime _dataord, string numeroordine, string _sterminale, string _s_pathpdf,string _s_pathfoto, string slogo, bool storico,string sfirma)
        {
            string sIva;


            // creazione file pdf ordine
            bool trovato;
            trovato = true;
            // These fields are static and keep the values of the previous call; without the reset
            // a second PDF would continue the old page count, and with OnClose still true it would
            // get no headers at all.
            OnClose = false;
            numeroPagina = 1;
            lastPage = false;
            numeroOrdine = numeroordine;
            dataord = _dataord;
            sterminale = _sterminale;
            s_pathpdf = _s_pathpdf;
            s_pathfoto = _s_pathfoto;
            sPagamento = "";
            sNome_Agente = "";
            
            // Caricamento testata
            string stabella = "Testata_Ordine";
            string sTabellaRighe = "Righe_Ordini";
            // With storico the same column names are read from Testata_Ordine_Sto and
            // Righe_Ordini_Sto.
            if (storico == true)
            {
                stabella = "Testata_Ordine_Sto";
                sTabellaRighe = "Righe_Ordini_Sto";
            }

            // The file name is the terminal code plus the order number left-padded to six zeros:
            // terminal "T1" and order "42" give "T1000042.pdf" inside s_pathpdf.
            string file = System.IO.Path.Combine(s_pathpdf, _sterminale + numeroOrdine.ToString().PadLeft(6, '0') + ".pdf");
            // Caricamento dati nel DataSet

            ds = new DataSet();
            // totale is static, so it is zeroed here or it would carry over the previous order's
            // amount.
            totale = 0;
            DataTable testata = new DataTable("Testata");
            SqliteCommand dcomm = new SqliteCommand(MyDatabase.conn);
            // The header query joins the customer master on Codice_Cliente, so an order whose
            // customer is missing from ANAGRAFICACLIENTI yields no row and the method returns "".
            // The aliases Localita and Numero_Consegna are the names the page event reads later.
            dcomm.CommandText = "SELECT " + stabella + ".NumeroOrdine," + stabella + ".Data_Ordine ," + stabella + ".Data_Consegna," + stabella + ".Data_Registrazione ," + stabella + ".Codice_Terminale," + stabella + ".Codice_Agente," + stabella + ".Codice_Cliente ," + stabella + ".Nome_Cliente1,ANAGRAFICACLIENTI.Codice   ," + stabella + ".Codice_Pagamento   ,ANAGRAFICACLIENTI.Indirizzo,ANAGRAFICACLIENTI.Citta as Localita,ANAGRAFICACLIENTI.Cap,ANAGRAFICACLIENTI.Provincia,ANAGRAFICACLIENTI.PartIVA,ANAGRAFICACLIENTI.CodiceFatt,ANAGRAFICACLIENTI.ScontoCassa,ANAGRAFICACLIENTI.numerocons as Numero_Consegna,ANAGRAFICACLIENTI.zona ," + stabella + ".Nota  ," + stabella + ".Tiponota  ," + stabella + ".Tipodocumento  ," + stabella + ".NumeroDocumento  ," + stabella + ".Incassato  ," + stabella + ".Annullato   FROM " + stabella + "   inner join ANAGRAFICACLIENTI    on ANAGRAFICACLIENTI.Codice = " + stabella + ".Codice_Cliente  Where numeroOrdine = @numeroordine    AND Codice_Terminale=@sterminale";
            dcomm.Parameters.AddWithValue("@numeroordine", numeroordine);
            dcomm.Parameters.AddWithValue("@sterminale", sterminale);

            using (SqliteDataAdapter da = new SqliteDataAdapter())
            {
                da.SelectCommand = dcomm;
                try
                {
                    // A failed fill is logged together with the query text and leaves testata
                    // empty, which leads to the "" return below.
                    da.Fill(testata);
                }
                catch (Exception ex)
                {
                    f_Salva_Log("Errore CreaPdfOrdine 1 " +ex.Message + da.SelectCommand.CommandText,1 ,sroot);
                }
            }

            DataTable righe = new DataTable("Righe");

            // Lines are joined with articoli to obtain the article's unit of measure as UMART,
            // followed by all of the line table's own columns; rows are matched on NumeroOrdine.
            dcomm = new SqliteCommand("Select articoli.UM as UMART,articoli.codice, " + sTabellaRighe + ".*      from " + sTabellaRighe + " inner join articoli on (articoli.codice=" + sTabellaRighe + ".Codice_Articolo_Ordine)        where NumeroOrdine = @numeroordine", MyDatabase.conn);
            dcomm.Parameters.AddWithValue("@numeroordine", numeroordine);

            using (SqliteDataAdapter da = new SqliteDataAdapter())
            {
                da.SelectCommand = dcomm;
                try
                {
                    // A failure here leaves righe empty, producing a PDF with headers and footer
                    // but no item rows.
                    da.Fill(righe);
                }
                catch (Exception ex)
                {
                }

            }
            // The tables are registered under the names given at construction, "Testata" and
            // "Righe", which is how the rest of the code and PDFPageEvent find them.
            ds.Tables.Add(testata);
            ds.Tables.Add(righe);

            // Checked only after both tables are in ds; returning here skips file creation
            // entirely.
            if (ds.Tables["Testata"].Rows.Count == 0)
            {
                // impossibile trovare ordine da stampare restituisco senza pdf
                return "";
            }

                        // salvataggio del logo nel dataset 
            testata.Columns.Add("Logo", typeof(string));
            testata.Columns.Add("Firma", typeof(string));

            // Both paths are kept as extra columns of header row 0 so PDFPageEvent, which sees
            // only ds, can find them; the count check above guarantees that row exists.
            testata.Rows[0]["Logo"] = slogo;
            testata.Rows[0]["Firma"] = sfirma;

            // Pagamento
            SqliteCommand dcomm1 = new SqliteCommand(MyDatabase.conn);
            // Looks up the payment description in the generic TABELLE table filtered by
            // TIPO='PAG'; only the first matching row is used, and with none sPagamento stays "".
            dcomm1.CommandText = "SELECT * from TABELLE where CODICE=@codice AND TIPO='PAG'";
            dcomm1.Parameters.AddWithValue("@codice", ds.Tables["Testata"].Rows[0]["Codice_Pagamento"].ToString());
            // ExecuteReader, unlike the adapter's Fill, requires the shared connection to be open
            // already.
            SqliteDataReader dr = dcomm1.ExecuteReader();
            if (dr.Read())
            {
                sPagamento = dr["DESCRIZIONE"].ToString();
            }
            dr.Close();
            dcomm1.Dispose();
            dcomm1 = null;

            //leggo agente
            dcomm1 = new SqliteCommand(MyDatabase.conn);
            dcomm1.CommandText = "SELECT * from AGENTI where TERMINALE=@terminale ";
            // The agent is chosen by the application's current terminal,
            // Cl_Applicazione.Codice_terminale, not by the _sterminale argument; with no match the
            // discount types keep their previous values.
            dcomm1.Parameters.AddWithValue("@terminale", Cl_Applicazione.Codice_terminale.ToString());
            dr = dcomm1.ExecuteReader();
            if (dr.Read())
            {
                sNome_Agente = dr["NOME_AGENTE"].ToString();
                // TIPOSCONTO values are copied as read; anything other than "P" makes the heading
                // print "E" for that column.
                tiposco1 = dr["TIPOSCONTO1"].ToString();
                tiposco2 = dr["TIPOSCONTO2"].ToString();
                tiposco3 = dr["TIPOSCONTO3"].ToString();
                tiposco4 = dr["TIPOSCONTO4"].ToString();
            }
            dcomm1.Dispose();
            dcomm1 = null;
            dr.Close();
            dr = null;

            //Caricamento dati Fornitore
            DataTable fornitore = new DataTable("Fornitore");

            dcomm1 = new SqliteCommand(MyDatabase.conn);
            // Billing customer: every customer whose trimmed CodiceFatt equals the order
            // customer's; the page event prints only the first row, and prints no billing block
            // when there is none.
            dcomm1.CommandText = "SELECT * from AnagraficaClienti where Trim(CodiceFatt) =@codicefatt";
            dcomm1.Parameters.AddWithValue("@codicefatt", ds.Tables["Testata"].Rows[0]["CodiceFatt"].ToString().Trim());
            using (SqliteDataAdapter da = new SqliteDataAdapter())
            {
                da.SelectCommand = dcomm1;
                try
                {
                    da.Fill(fornitore);
                }
                catch (Exception ex)
                {
                }

            }
            dcomm1.Dispose();
            dcomm1 = null;
            // Caricamento Iva
            DataTable dt_iva = new DataTable("Iva");
            // Iva starts empty and gains one row per distinct VAT rate during the line loop:
            // Imponibile sums the taxable amounts, pIva is the rate, Importo is the VAT.
            dt_iva.Columns.Add("Imponibile", typeof(decimal));
            dt_iva.Columns.Add("pIva", typeof(decimal));
            dt_iva.Columns.Add("Importo", typeof(decimal));

            ds.Tables.Add(fornitore);
            ds.Tables.Add(dt_iva);

            // Creazione Documento pdf
            iTextSharp.text.Document doc = new iTextSharp.text.Document(PageSize.A4);
            // An existing PDF for the same terminal and order is removed, so regenerating always
            // replaces it.
            if (File.Exists(file))
            {
                File.Delete(file);
            }

            FileStream fs = new FileStream(file, FileMode.Create);
            // The page event is registered before doc.Open() so that the first page also gets its
            // header from OnStartPage.
            PdfWriter writer = PdfWriter.GetInstance(doc, fs);
            writer.PageEvent = new PDFPageEvent();

            doc.Open();

            // Twelve columns, matched cell for cell by the heading table drawn in OnStartPage:
            // code, description, quantity, U.M., price, five discounts, net total, VAT. Every row
            // appended below adds exactly twelve cells; fewer or more would shift later cells into
            // the wrong columns.
            PdfPTable table = new PdfPTable(new float[] { 8F, 34F, 7F, 4F, 10F, 5F  ,5F   ,5F   ,5F , 5F    ,10F,5F });
            

            PdfPCell cell = table.DefaultCell;            
            // The default cell gets side borders only, like every explicit cell, so columns show
            // as vertical rules with no horizontal lines between rows.
            cell.Border = Rectangle.LEFT_BORDER | Rectangle.RIGHT_BORDER;

            decimal imp_riga;
            imp_riga = 0;
            // 110% matches the width set on every header table in OnStartPage, keeping their
            // columns aligned with these.
            table.WidthPercentage = 110;
            // Each order line can produce up to four rows, in this order: the line itself, a
            // separate gift row, a note row and a cancellation row.
            foreach (DataRow r in ds.Tables["Righe"].Rows)
            {
                try
                {

                    imp_riga = 0;


                        PdfPCell cde_art = new PdfPCell(new Phrase(r["Codice_Articolo_Ordine"].ToString().Trim(), new Font(Font.HELVETICA, 9)));
                        cde_art.HorizontalAlignment = 0;
                        cde_art.Border = Rectangle.LEFT_BORDER | Rectangle.RIGHT_BORDER;
                        table.AddCell(cde_art);
                        PdfPCell dsc = new PdfPCell(new Phrase(r["Descrizione_Articolo_Ordine"].ToString().Trim(), new Font(Font.HELVETICA, 9)));
                        dsc.HorizontalAlignment = 0;
                        dsc.Border = Rectangle.LEFT_BORDER | Rectangle.RIGHT_BORDER;
                        table.AddCell(dsc);

                        // Quantita
                        PdfPCell qta = null;
                        // A line with no ordered quantity is shown as pure gift: the gift quantity
                        // is printed with the " Oma." suffix. ###,##0.00 always shows two decimals
                        // and at least one integer digit, with separators from the current
                        // culture.
                        if (Convert.ToDouble(r["Quantita_Ordine"]) > 0)
                        {
                            qta = new PdfPCell(new Phrase(Convert.ToDecimal(r["Quantita_Ordine"]).ToString("###,##0.00").Trim(), new Font(Font.HELVETICA, 9)));
                        }
                        else
                        {
                            qta = new PdfPCell(new Phrase(Convert.ToDecimal(r["Quantita_Omaggio_Ordine"]).ToString("###,##0.00").Trim() + " Oma.", new Font(Font.HELVETICA, 9)));
                        }
                        qta.HorizontalAlignment = 2;
                        qta.Border = Rectangle.LEFT_BORDER | Rectangle.RIGHT_BORDER;
                        table.AddCell(qta);

                        // U.M.
                        PdfPCell um = new PdfPCell(new Phrase(r["UMART"].ToString().Trim().ToUpper()!="KG"? "PZ": r["UMART"].ToString().Trim(), new Font(Font.HELVETICA, 9)));
                        um.HorizontalAlignment = 1;
                        um.Border = Rectangle.LEFT_BORDER | Rectangle.RIGHT_BORDER;
                        table.AddCell(um);

                        // PrezzoUnitario
                        PdfPCell pzo = null;
                        // Same test as the quantity: a pure gift line prints 0.00 as price
                        // whatever Prezzo_Unitario_Ordine holds.
                        if (Convert.ToDouble(r["Quantita_Ordine"]) > 0)
                        {
                            pzo = new PdfPCell(new Phrase(Convert.ToDecimal(r["Prezzo_Unitario_Ordine"]).ToString("###,##0.00").Trim(), new Font(Font.HELVETICA, 9)));
                        }
                        else
                        {
                            pzo = new PdfPCell(new Phrase((0).ToString("###,##0.00").Trim(), new Font(Font.HELVETICA, 9)));
                        }
                        pzo.HorizontalAlignment = 2;
                        pzo.Border = Rectangle.LEFT_BORDER | Rectangle.RIGHT_BORDER;
                        table.AddCell(pzo);

                        decimal scp1 = Convert.ToDecimal(r["scontoP1_ordine"]);
                        decimal scp2 = Convert.ToDecimal(r["scontoP2_ordine"]);
                        decimal scp3 = Convert.ToDecimal(r["scontoP3_ordine"]);
                        decimal scp4 = Convert.ToDecimal(r["scontoP4_ordine"]);
                        decimal scp5 = Convert.ToDecimal(r["scontoP5_ordine"]);
                        string s_sconto = "";

                        //scontoP1
                        if (scp1 != 0)
                        {
                            // A zero discount leaves the cell blank; a non-zero one prints with
                            // two decimals in the current culture, so 10 becomes "10.00" or
                            // "10,00".
                            s_sconto = String.Format("{0:f2}", scp1);
                        }
                        PdfPCell sco1 = new PdfPCell(new Phrase(s_sconto, new Font(Font.HELVETICA, 9)));
                        sco1.HorizontalAlignment = 2;
                        sco1.Border = Rectangle.LEFT_BORDER | Rectangle.RIGHT_BORDER;
                        table.AddCell(sco1);
                        // s_sconto is reused for the next discount and is reset here, otherwise a
                        // zero discount would repeat the previous value.
                        s_sconto = "";
                        // ScontoP2
                        if (scp2 != 0)
                        {
                            s_sconto = String.Format("{0:f2}", scp2);
                        }
                        PdfPCell sco2 = new PdfPCell(new Phrase(s_sconto, new Font(Font.HELVETICA, 9)));
                        sco2.HorizontalAlignment = 2;
                        sco2.Border = Rectangle.LEFT_BORDER | Rectangle.RIGHT_BORDER;
                        table.AddCell(sco2);
                        s_sconto = "";

                        //Scontop3
                        if (scp3 != 0)
                        {
                            s_sconto = String.Format("{0:f2}", scp3);

                        }
                        PdfPCell sco3 = new PdfPCell(new Phrase(s_sconto, new Font(Font.HELVETICA, 9)));
                        sco3.HorizontalAlignment = 2;
                        sco3.Border = Rectangle.LEFT_BORDER | Rectangle.RIGHT_BORDER;
                        table.AddCell(sco3);
                        s_sconto = "";

                        //Scontop4
                        if (scp4 != 0)
                        {
                            s_sconto = String.Format("{0:f2}", scp4);

                        }
                        PdfPCell sco4 = new PdfPCell(new Phrase(s_sconto, new Font(Font.HELVETICA, 9)));
                        sco4.HorizontalAlignment = 2;
                        sco4.Border = Rectangle.LEFT_BORDER | Rectangle.RIGHT_BORDER;
                        table.AddCell(sco4);
                        s_sconto = "";

                        //Scontop5
                        if (scp5 != 0)
                        {
                            s_sconto = String.Format("{0:f2}", scp5);
                            // Only the fifth discount carries its unit inline, " E" when tiposco5
                            // is "F" and " %" otherwise, because the heading leaves the fifth
                            // discount column blank while the first four get "%" or "E" there.
                            if (tiposco5 == "F")
                            {
                                s_sconto = s_sconto + " E";
                            }
                            else
                            {
                                s_sconto = s_sconto + " %";
                            }
                        }
                        PdfPCell sco5 = new PdfPCell(new Phrase(s_sconto, new Font(Font.HELVETICA, 9)));
                        sco5.HorizontalAlignment = 2;
                        sco5.Border = Rectangle.LEFT_BORDER | Rectangle.RIGHT_BORDER;
                        table.AddCell(sco5);


                        // importo totale
                        imp_riga = Convert.ToDecimal(r["Totale_Riga"] == System.DBNull.Value ? 0 : r["Totale_Riga"]);
                        totale = totale + imp_riga;
                        PdfPCell tot_riga = new PdfPCell(new Phrase(imp_riga.ToString("###,###.00").Trim(), new Font(Font.HELVETICA, 9)));
                        tot_riga.HorizontalAlignment = 2;
                        tot_riga.Border = Rectangle.LEFT_BORDER | Rectangle.RIGHT_BORDER;
                        table.AddCell(tot_riga);


                        // The VAT code may be stored with a leading "%": "%22" becomes "22". The
                        // following conversion reformats it as a whole number; if conversion
                        // fails, the text is printed unchanged.
                        sIva = r["IVA"].ToString();
                        if (sIva.Length > 0)
                        {
                            if (sIva[0].ToString() == "%")
                            {
                                sIva = sIva.Substring(1, sIva.Length - 1);
                            }
                        }
                        try
                        {
                            sIva = Convert.ToDecimal(sIva).ToString("#0");
                        }
                        catch
                        {
                            
                        }
                        PdfPCell ivac = new PdfPCell(new Phrase(sIva, new Font(Font.HELVETICA, 9)));
                        ivac.HorizontalAlignment = 2;
                        ivac.Border = Rectangle.LEFT_BORDER | Rectangle.RIGHT_BORDER;
                        table.AddCell(ivac);
                        // Aggiorno iva

                        DataRow[] r_iva = ds.Tables["Iva"].Select("Piva = " + Convert.ToDecimal(sIva).ToString().Replace(',', '.'));

                        // The first line at a rate creates its Iva row and later lines add to it.
                        // Example: lines of 100 and 50 at 22 give Imponibile 150 and Importo 22 +
                        // 11 = 33, VAT being computed per line and summed.
                        if (r_iva.Length == 0)
                        {
                            DataRow new_iva = ds.Tables["Iva"].NewRow();
                            new_iva["Imponibile"] = imp_riga;
                            new_iva["pIva"] = Convert.ToDecimal(sIva);
                            new_iva["Importo"] = imp_riga * Convert.ToDecimal(sIva) / 100;
                            ds.Tables["Iva"].Rows.Add(new_iva);
                        }
                        else
                        {
                            r_iva[0]["Imponibile"] = Convert.ToDecimal(r_iva[0]["Imponibile"]) + imp_riga;
                            // The increment uses the found row's own pIva, which equals the rate
                            // just matched.
                            r_iva[0]["Importo"] = Convert.ToDecimal(r_iva[0]["Importo"]) + imp_riga * Convert.ToDecimal(r_iva[0]["pIva"]) / 100;
                        }
                    

                } catch(Exception ee)
                {
                    string ss = ee.Message;
                }

                // A line with both an ordered and a gift quantity gets a second row for the gift
                // part, since the main row showed only the ordered quantity.
                if ((Convert.ToInt32(r["Quantita_Ordine"]) > 0) && ((Convert.ToInt32(r["Quantita_Omaggio_Ordine"]) > 0)))
                    {
                        try
                        {
                            imp_riga = 0;
                            // ot is the gift's value at the unit price; it is not printed but
                            // drives the gift's VAT. Example: price 2.00 with 3 gift pieces gives
                            // ot = 6.00, so at 22% Importo grows by 1.32 while Imponibile grows by
                            // 0.
                            decimal ot = Convert.ToDecimal(r["Prezzo_Unitario_Ordine"]) * Convert.ToDecimal(r["Quantita_Omaggio_Ordine"]);
                            PdfPCell cde_art = new PdfPCell(new Phrase(r["Codice_Articolo_Ordine"].ToString().Trim(), new Font(Font.HELVETICA, 9)));
                            cde_art.HorizontalAlignment = 0;
                            cde_art.Border = Rectangle.LEFT_BORDER | Rectangle.RIGHT_BORDER;
                            table.AddCell(cde_art);
                            PdfPCell dsc = new PdfPCell(new Phrase(r["Descrizione_Articolo_Ordine"].ToString().Trim(), new Font(Font.HELVETICA, 9)));
                            dsc.HorizontalAlignment = 0;
                            dsc.Border = Rectangle.LEFT_BORDER | Rectangle.RIGHT_BORDER;
                            table.AddCell(dsc);

                            // Quantita
                            PdfPCell qta = null;
                            // The gift quantity is printed with two decimals and the " Oma."
                            // suffix.
                            qta = new PdfPCell(new Phrase(Convert.ToDouble(r["Quantita_Omaggio_Ordine"]).ToString("###,##0.00").Trim() + " Oma.", new Font(Font.HELVETICA, 9)));
                            qta.HorizontalAlignment = 2;
                            qta.Border = Rectangle.LEFT_BORDER | Rectangle.RIGHT_BORDER;
                            table.AddCell(qta);

                            // U.M.
                            PdfPCell um = new PdfPCell(new Phrase(r["UV_Ordine"].ToString().Trim().ToUpper() != "KG" ? "PZ" : r["UV_Ordine"].ToString().Trim().ToUpper(), new Font(Font.HELVETICA, 9)));
                            um.HorizontalAlignment = 1;
                            um.Border = Rectangle.LEFT_BORDER | Rectangle.RIGHT_BORDER;
                            table.AddCell(um);

                            // PrezzoUnitario
                            PdfPCell pzo = null;
                            // Gift rows always show price 0.00 and blank discounts.
                            pzo = new PdfPCell(new Phrase((0).ToString("###,##0.00").Trim(), new Font(Font.HELVETICA, 9)));
                            pzo.HorizontalAlignment = 2;
                            pzo.Border = Rectangle.LEFT_BORDER | Rectangle.RIGHT_BORDER;
                            table.AddCell(pzo);


                            string s_sconto = "";
                            //scontoP1

                            PdfPCell sco1 = new PdfPCell(new Phrase(s_sconto, new Font(Font.HELVETICA, 9)));
                            sco1.HorizontalAlignment = 2;
                            sco1.Border = Rectangle.LEFT_BORDER | Rectangle.RIGHT_BORDER;
                            table.AddCell(sco1);


                            // ScontoP2

                            PdfPCell sco2 = new PdfPCell(new Phrase(s_sconto, new Font(Font.HELVETICA, 9)));
                            sco2.HorizontalAlignment = 2;
                            sco2.Border = Rectangle.LEFT_BORDER | Rectangle.RIGHT_BORDER;
                            table.AddCell(sco2);


                            //Scontop3
                            PdfPCell sco3 = new PdfPCell(new Phrase(s_sconto, new Font(Font.HELVETICA, 9)));
                            sco3.HorizontalAlignment = 2;
                            sco3.Border = Rectangle.LEFT_BORDER | Rectangle.RIGHT_BORDER;
                            table.AddCell(sco3);

                            //Scontop4

                            PdfPCell sco4 = new PdfPCell(new Phrase(s_sconto, new Font(Font.HELVETICA, 9)));
                            sco4.HorizontalAlignment = 2;
                            sco4.Border = Rectangle.LEFT_BORDER | Rectangle.RIGHT_BORDER;
                            table.AddCell(sco4);

                            //Scontop5

                            PdfPCell sco5 = new PdfPCell(new Phrase(s_sconto, new Font(Font.HELVETICA, 9)));
                            sco5.HorizontalAlignment = 2;
                            sco5.Border = Rectangle.LEFT_BORDER | Rectangle.RIGHT_BORDER;
                            table.AddCell(sco5);


                            // importo totale
                            imp_riga = 0;
                            // The gift row's net total is always 0; ###,##0.00 prints it as "0.00"
                            // with a leading digit.
                            PdfPCell tot_riga = new PdfPCell(new Phrase(imp_riga.ToString("###,##0.00").Trim(), new Font(Font.HELVETICA, 9)));
                            tot_riga.HorizontalAlignment = 2;
                            tot_riga.Border = Rectangle.LEFT_BORDER | Rectangle.RIGHT_BORDER;
                            table.AddCell(tot_riga);



                            sIva = r["IVA"].ToString();
                            if (sIva.Length > 0)
                            {
                                if (sIva[0].ToString() == "%")
                                {
                                    sIva = sIva.Substring(1, sIva.Length - 1);
                                }
                            }
                            try
                            {
                                // Format "##" prints nothing for a zero rate, so a 0% gift row
                                // shows an empty VAT cell.
                                sIva = Convert.ToDecimal(sIva).ToString("##");
                            }
                            catch
                            {
                                
                            }
                            PdfPCell ivac = new PdfPCell(new Phrase(sIva, new Font(Font.HELVETICA, 9)));
                            ivac.HorizontalAlignment = 2;
                            ivac.Border = Rectangle.LEFT_BORDER | Rectangle.RIGHT_BORDER;
                            table.AddCell(ivac);
                            // Aggiorno iva

                            DataRow[] r_iva = ds.Tables["Iva"].Select("Piva = " + Convert.ToDecimal(r["IVA"]).ToString().Replace(',', '.'));

                            if (r_iva.Length == 0)
                            {
                                DataRow new_iva = ds.Tables["Iva"].NewRow();
                                // imp_riga is 0 at this point, so the gift adds nothing to the
                                // taxable base and only to the VAT through ot.
                                new_iva["Imponibile"] = imp_riga;
                                new_iva["pIva"] = Convert.ToDecimal(r["IVA"]);
                                new_iva["Importo"] = ot * Convert.ToDecimal(r["IVA"]) / 100;
                                ds.Tables["Iva"].Rows.Add(new_iva);
                            }
                            else
                            {
                                r_iva[0]["Imponibile"] = Convert.ToDecimal(r_iva[0]["Imponibile"]) + imp_riga;
                                r_iva[0]["Importo"] = Convert.ToDecimal(r_iva[0]["Importo"]) + ot * Convert.ToDecimal(r_iva[0]["pIva"]) / 100;
                            }
                        }catch(Exception ee)
                        {
                            string s3 = ee.Message;
                        }

                }
                // A non-empty note adds a row with a bold "Nota" label in the code column and the
                // note text in the description column; the remaining ten cells are blank to keep
                // the row twelve cells wide. Font style 1 is bold.
                if (r["Nota"].ToString().Trim() != "")
                    {
                        PdfPCell cde_art = new PdfPCell(new Phrase("Nota", new Font(Font.HELVETICA, 9,1)));
                        cde_art.HorizontalAlignment = 0;
                        cde_art.Border = Rectangle.LEFT_BORDER | Rectangle.RIGHT_BORDER;
                        table.AddCell(cde_art);
                        PdfPCell dsc = new PdfPCell(new Phrase(r["Nota"].ToString().Trim(), new Font(Font.HELVETICA, 9 , 1)));
                        dsc.HorizontalAlignment = 0;
                        dsc.Border = Rectangle.LEFT_BORDER | Rectangle.RIGHT_BORDER;
                        table.AddCell(dsc);

                        // Quantita
                        PdfPCell qta = null;
                        qta = new PdfPCell(new Phrase("", new Font(Font.HELVETICA, 9)));
                        qta.HorizontalAlignment = 2;
                        qta.Border = Rectangle.LEFT_BORDER | Rectangle.RIGHT_BORDER;
                        table.AddCell(qta);

                        // U.M.
                        PdfPCell um = new PdfPCell(new Phrase("", new Font(Font.HELVETICA, 9)));
                        um.HorizontalAlignment = 1;
                        um.Border = Rectangle.LEFT_BORDER | Rectangle.RIGHT_BORDER;
                        table.AddCell(um);

                        // PrezzoUnitario
                        PdfPCell pzo = null;
                        pzo = new PdfPCell(new Phrase("", new Font(Font.HELVETICA, 9)));
                        pzo.HorizontalAlignment = 2;
                        pzo.Border = Rectangle.LEFT_BORDER | Rectangle.RIGHT_BORDER;
                        table.AddCell(pzo);


                        string s_sconto = "";

                        //scontoP1
                        PdfPCell sco1 = new PdfPCell(new Phrase(s_sconto, new Font(Font.HELVETICA, 9)));
                        sco1.HorizontalAlignment = 2;
                        sco1.Border = Rectangle.LEFT_BORDER | Rectangle.RIGHT_BORDER;
                        table.AddCell(sco1);


                        // ScontoP2

                        PdfPCell sco2 = new PdfPCell(new Phrase(s_sconto, new Font(Font.HELVETICA, 9)));
                        sco2.HorizontalAlignment = 2;
                        sco2.Border = Rectangle.LEFT_BORDER | Rectangle.RIGHT_BORDER;
                        table.AddCell(sco2);


                        //Scontop3
                        PdfPCell sco3 = new PdfPCell(new Phrase(s_sconto, new Font(Font.HELVETICA, 9)));
                        sco3.HorizontalAlignment = 2;
                        sco3.Border = Rectangle.LEFT_BORDER | Rectangle.RIGHT_BORDER;
                        table.AddCell(sco3);

                        //Scontop4

                        PdfPCell sco4 = new PdfPCell(new Phrase(s_sconto, new Font(Font.HELVETICA, 9)));
                        sco4.HorizontalAlignment = 2;
                        sco4.Border = Rectangle.LEFT_BORDER | Rectangle.RIGHT_BORDER;
                        table.AddCell(sco4);

                        //Scontop5

                        PdfPCell sco5 = new PdfPCell(new Phrase(s_sconto, new Font(Font.HELVETICA, 9)));
                        sco5.HorizontalAlignment = 2;
                        sco5.Border = Rectangle.LEFT_BORDER | Rectangle.RIGHT_BORDER;
                        table.AddCell(sco5);


                        // importo totale                        
                        PdfPCell tot_riga = new PdfPCell(new Phrase("", new Font(Font.HELVETICA, 9)));
                        tot_riga.HorizontalAlignment = 2;
                        tot_riga.Border = Rectangle.LEFT_BORDER | Rectangle.RIGHT_BORDER;
                        table.AddCell(tot_riga);

                      sIva = "";
                     
                        PdfPCell ivac = new PdfPCell(new Phrase(sIva, new Font(Font.HELVETICA, 9)));
                        ivac.HorizontalAlignment = 2;
                        ivac.Border = Rectangle.LEFT_BORDER | Rectangle.RIGHT_BORDER;
                        table.AddCell(ivac);
                    }

                // riga ordine annullato
                if (ds.Tables["Testata"].Rows[0]["Annullato"].ToString() == "S")
                {
                    PdfPCell cde_art = new PdfPCell(new Phrase("  ", new Font(Font.HELVETICA, 12, 1)));
                    cde_art.HorizontalAlignment = 0;
                    cde_art.Border = Rectangle.LEFT_BORDER | Rectangle.RIGHT_BORDER;
                    table.AddCell(cde_art);
                    PdfPCell dsc = new PdfPCell(new Phrase(" *** ANNULLATO *** ", new Font(Font.HELVETICA, 12, 1)));
                    dsc.HorizontalAlignment = 0;
                    dsc.Border = Rectangle.LEFT_BORDER | Rectangle.RIGHT_BORDER;
                    table.AddCell(dsc);

                    // Quantita
                    PdfPCell qta = null;
                    qta = new PdfPCell(new Phrase("", new Font(Font.HELVETICA, 9)));
                    qta.HorizontalAlignment = 2;
                    qta.Border = Rectangle.LEFT_BORDER | Rectangle.RIGHT_BORDER;
                    table.AddCell(qta);

                    // U.M.
                    PdfPCell um = new PdfPCell(new Phrase("", new Font(Font.HELVETICA, 9)));
                    um.HorizontalAlignment = 1;
                    um.Border = Rectangle.LEFT_BORDER | Rectangle.RIGHT_BORDER;
                    table.AddCell(um);

                    // PrezzoUnitario
                    PdfPCell pzo = null;
                    pzo = new PdfPCell(new Phrase("", new Font(Font.HELVETICA, 9)));
                    pzo.HorizontalAlignment = 2;
                    pzo.Border = Rectangle.LEFT_BORDER | Rectangle.RIGHT_BORDER;
                    table.AddCell(pzo);


                    string s_sconto = "";

                    //scontoP1
                    PdfPCell sco1 = new PdfPCell(new Phrase(s_sconto, new Font(Font.HELVETICA, 9)));
                    sco1.HorizontalAlignment = 2;
                    sco1.Border = Rectangle.LEFT_BORDER | Rectangle.RIGHT_BORDER;
                    table.AddCell(sco1);


                    // ScontoP2

                    PdfPCell sco2 = new PdfPCell(new Phrase(s_sconto, new Font(Font.HELVETICA, 9)));
                    sco2.HorizontalAlignment = 2;
                    sco2.Border = Rectangle.LEFT_BORDER | Rectangle.RIGHT_BORDER;
                    table.AddCell(sco2);


                    //Scontop3
                    PdfPCell sco3 = new PdfPCell(new Phrase(s_sconto, new Font(Font.HELVETICA, 9)));
                    sco3.HorizontalAlignment = 2;
                    sco3.Border = Rectangle.LEFT_BORDER | Rectangle.RIGHT_BORDER;
                    table.AddCell(sco3);

                    //Scontop4

                    PdfPCell sco4 = new PdfPCell(new Phrase(s_sconto, new Font(Font.HELVETICA, 9)));
                    sco4.HorizontalAlignment = 2;
                    sco4.Border = Rectangle.LEFT_BORDER | Rectangle.RIGHT_BORDER;
                    table.AddCell(sco4);

                    //Scontop5

                    PdfPCell sco5 = new PdfPCell(new Phrase(s_sconto, new Font(Font.HELVETICA, 9)));
                    sco5.HorizontalAlignment = 2;
                    sco5.Border = Rectangle.LEFT_BORDER | Rectangle.RIGHT_BORDER;
                    table.AddCell(sco5);


                    // importo totale                        
                    PdfPCell tot_riga = new PdfPCell(new Phrase("", new Font(Font.HELVETICA, 9)));
                    tot_riga.HorizontalAlignment = 2;
                    tot_riga.Border = Rectangle.LEFT_BORDER | Rectangle.RIGHT_BORDER;
                    table.AddCell(tot_riga);

                    sIva = "";

                    PdfPCell ivac = new PdfPCell(new Phrase(sIva, new Font(Font.HELVETICA, 9)));
                    ivac.HorizontalAlignment = 2;
                    ivac.Border = Rectangle.LEFT_BORDER | Rectangle.RIGHT_BORDER;
                    table.AddCell(ivac);

                }

            }


            // fine ciclo 
            ds.AcceptChanges();
            // The whole item table is added in one call; iText splits it across pages, and each
            // new page fires OnStartPage, which draws the header and column headings above the
            // continuation.
            doc.Add(table);
            // Both flags are set after Add and before Close: Close ends the last page and fires
            // OnEndPage, which draws the footer only when lastPage is true, while OnClose stops
            // OnStartPage from drawing headers from here on.
            lastPage = true;
            OnClose = true;
            doc.Close();
            // The stream is closed after the document; the returned value is the full path built
            // at the start.
            fs.Close();
            f_Salva_Log("Fine CreaPdfOrdine  -> chiuso file  " + file, 1, sroot);
            return file;
        }

        /// <summary>
        /// Returns the given name unchanged.
        /// </summary>
        private string LoadImmagine(string nomeLogo)
        {
            return nomeLogo;
        }

        /// <summary>
        /// Page event that draws the header on every page and, once lastPage is set, the totals
        /// footer; it reads only the outer class's static fields, above all ds.
        /// </summary>
        public class PDFPageEvent : PdfPageEventHelper
        {
            /// <summary>
            /// Nothing is drawn when the document opens; the first page's header comes from
            /// OnStartPage.
            /// </summary>
            public override void OnOpenDocument(PdfWriter writer, Document document)
            {
            }
            /// <summary>
            /// Draws, in order, the page number, the logo, on page one the customer and document
            /// blocks, then the two heading rows of the item table, and finally advances
            /// numeroPagina. Content added here enters the page flow ahead of that page's item
            /// rows.
            /// </summary>
            public override void OnStartPage(PdfWriter writer, Document document)
            {
                // Once CreaPdfOrdine sets OnClose, no header is drawn and the page counter stops
                // advancing.
                if (OnClose==true)
                {
                    return;
                }
                base.OnStartPage(writer, document);
                


                // Numero pagina
                PdfPTable tabNumPag = new PdfPTable(new float[] { 100F });
                tabNumPag.WidthPercentage = 110;
                // "Pag. " plus the current counter, right-aligned (alignment 2) with a white
                // border so no frame shows.
                PdfPCell cellNumPag = new PdfPCell(new Phrase("Pag. " + numeroPagina.ToString()));
                cellNumPag.HorizontalAlignment = 2;
                cellNumPag.BorderColor = BaseColor.White;
                try
                {
                    tabNumPag.AddCell(cellNumPag);
                    document.Add(tabNumPag);
                }
                catch (System.Data.EvaluateException e)
                {
                    string ss = e.Message;
                }
                // Logo
                PdfPTable tabLogo = new PdfPTable(new float[] { 100F });
                tabLogo.WidthPercentage = 110;
                // The logo is added only when the stored path names an existing file; otherwise
                // the table holds only the empty cell added below.
                if (File.Exists(ds.Tables["Testata"].Rows[0]["Logo"].ToString()))
                {
                    tabLogo.AddCell(iTextSharp.text.Image.GetInstance(ds.Tables["Testata"].Rows[0]["Logo"].ToString()));                    
                }
                
                // An empty cell wrapping an empty borderless inner table follows the logo on every
                // page.
                PdfPCell cellImage = new PdfPCell();

                PdfPTable innerTab = new PdfPTable(1);
                innerTab.DefaultCell.Border = 0;
                innerTab.WidthPercentage = 100;

                cellImage.AddElement(innerTab);
                tabLogo.AddCell(cellImage);

                document.Add(tabLogo);

                //SONO ALLA PRIMA PAGINA
                if (numeroPagina == 1)
                {
                    // stampa dati destinazione/terminale/cliente
                    iTextSharp.text.Font f_noBold = new Font(Font.HELVETICA, 10, 1);
                    // Labels use f_noBold, whose style is 1 (bold); fBold has style 0.
                    iTextSharp.text.Font fBold = new Font(Font.HELVETICA, 10, 0);

                    // Two-column layout: the left cell holds the delivery customer block, the
                    // right cell the document and billing block.
                    PdfPTable tablenne = new PdfPTable(2);
                    tablenne.WidthPercentage = 110;

                    // Destination block from the customer fields joined into the header; the name
                    // and address lines span both columns and are indented by three spaces.
                    // Example: CAP "00100", Localita "CITTA", Provincia "XX" print "00100 CITTA
                    // (XX)".
                    PdfPTable tabCliente = new PdfPTable(new float[] { 25F, 75F });
                    PdfPCell cc1 = new PdfPCell(new Phrase("Destinazione:", f_noBold));
                    cc1.Border = 0;
                    tabCliente.AddCell(cc1);
                    PdfPCell cc2 = new PdfPCell(new Phrase(ds.Tables["Testata"].Rows[0]["Codice_Cliente"].ToString()));
                    cc2.Border = 0;
                    tabCliente.AddCell(cc2);
                    PdfPCell cc3 = new PdfPCell(new Phrase("   " + ds.Tables["Testata"].Rows[0]["Nome_Cliente1"].ToString()));
                    cc3.Colspan = 2;
                    cc3.Border = 0;
                    tabCliente.AddCell(cc3);
                    PdfPCell cc4 = new PdfPCell(new Phrase("   " + ds.Tables["Testata"].Rows[0]["Indirizzo"].ToString()));
                    cc4.Colspan = 2;
                    cc4.Border = 0;
                    tabCliente.AddCell(cc4);
                    PdfPCell cc5 = new PdfPCell(new Phrase("   " + ds.Tables["Testata"].Rows[0]["CAP"].ToString().Trim() + " " + ds.Tables["Testata"].Rows[0]["Localita"].ToString().Trim() + "  (" + ds.Tables["Testata"].Rows[0]["Provincia"].ToString().Trim() + ")"));
                    cc5.Colspan = 2;
                    cc5.Border = 0;
                    tabCliente.AddCell(cc5);

                    PdfPCell cc6 = new PdfPCell(new Phrase("P.IVA: ", f_noBold));
                    cc6.Border = 0;
                    tabCliente.AddCell(cc6);
                    PdfPCell cc7 = new PdfPCell(new Phrase(ds.Tables["Testata"].Rows[0]["PartIVA"].ToString().Trim()));
                    cc7.Border = 0;
                    tabCliente.AddCell(cc7);


                    PdfPCell cc8 = new PdfPCell(new Phrase("Pagamento: ", f_noBold));
                    cc8.Border = 0;
                    tabCliente.AddCell(cc8);
                    // Payment shows the code followed by the description loaded from TABELLE, or
                    // only the code when none was found.
                    PdfPCell cc9 = new PdfPCell(new Phrase(ds.Tables["Testata"].Rows[0]["Codice_Pagamento"].ToString().Trim() + " " + sPagamento));
                    cc9.Border = 0;
                    tabCliente.AddCell(cc9);

                    PdfPCell cella = new PdfPCell(tabCliente);
                    tablenne.AddCell(cella);


                    // tabella  terminale
                    PdfPTable tabFattur = new PdfPTable(2);

                    String tipodoc;
                    // A null TipoDocumento counts as "O". "D" and "V" print a DDT number with
                    // registration date and time, "F" an invoice number, any other value the order
                    // heading. Document numbers are prefixed with the application's terminal code
                    // and padded to six digits, so 15 becomes "000015".
                    tipodoc = ds.Tables["Testata"].Rows[0]["TipoDocumento"] == System.DBNull.Value ? "O" : ds.Tables["Testata"].Rows[0]["TipoDocumento"].ToString();
                    PdfPCell cf0 = null;
                    if (tipodoc == "D" || tipodoc == "V")
                    {
                        cf0 = new PdfPCell(new Phrase("DDT N.  " + Cl_Applicazione.Codice_terminale + "/" + ds.Tables["Testata"].Rows[0]["NumeroDocumento"].ToString().PadLeft(6, '0') + " del: " + Convert.ToDateTime(ds.Tables["Testata"].Rows[0]["Data_Registrazione"]).ToString("dd/MM/yyyy HH:mm:ss")));
                    }
                    else
                    {
                        if (tipodoc == "F")
                        {
                            cf0 = new PdfPCell(new Phrase("FAT N.  " + Cl_Applicazione.Codice_terminale + "/" + ds.Tables["Testata"].Rows[0]["NumeroDocumento"].ToString().PadLeft(6, '0')));
                        }
                        else
                        {
                            cf0 = new PdfPCell(new Phrase("Ordine:"));
                        }
                    }
                    cf0.Colspan = 2;
                    cf0.Border = 0;
                    tabFattur.AddCell(cf0);

                    PdfPCell cf1 = null;
                    // For DDT and invoices the second row shows the application's agent name and
                    // vehicle plate from Cl_Applicazione; for orders it shows the padded order
                    // number and the order date.
                    if (tipodoc == "D" || tipodoc == "V" || tipodoc == "F")
                    {
                        cf1 = new PdfPCell(new Phrase("AGENTE: " + Cl_Applicazione.Nomeagente));
                    }
                    else
                    {
                        cf1 = new PdfPCell(new Phrase(ds.Tables["Testata"].Rows[0]["NumeroOrdine"].ToString().PadLeft(6, '0')));
                    }
                    cf1.Border = 0;
                    tabFattur.AddCell(cf1);

                    PdfPCell cf2 = null;
                    if (tipodoc == "D" || tipodoc == "V" || tipodoc == "F")
                    {
                       cf2 = new PdfPCell(new Phrase(" TARGA " + Cl_Applicazione.Obj_vendita.Targa));
                    }
                    else
                    {
                        cf2 = new PdfPCell(new Phrase("del: " + Convert.ToDateTime(ds.Tables["Testata"].Rows[0]["Data_Ordine"]).ToString("dd/MM/yyyy")));
                    }

                    cf2.Border = 0;
                    tabFattur.AddCell(cf2);

                    // Billing data comes from the first Fornitore row and is printed only when the
                    // billing lookup found a match; the cells flow two per row in tabFattur.
                    if (ds.Tables["Fornitore"].Rows.Count > 0)
                    {
                        PdfPCell cf3 = new PdfPCell(new Phrase("Fatturazione : " + (string)ds.Tables["Fornitore"].Rows[0]["Codice"] + " " + (string)ds.Tables["Fornitore"].Rows[0]["RagioneSociale1"], new Font(Font.HELVETICA, 11, 1)));
                        cf3.Border = 0;
                        tabFattur.AddCell(cf3);
                        PdfPCell cf4 = new PdfPCell(new Phrase((string)ds.Tables["Fornitore"].Rows[0]["Indirizzo"], new Font(Font.HELVETICA, 10, 0)));
                        cf4.Border = 0;
                        tabFattur.AddCell(cf4);
                        PdfPCell cf5 = new PdfPCell(new Phrase((string)ds.Tables["Fornitore"].Rows[0]["Cap"] + " " + (string)ds.Tables["Fornitore"].Rows[0]["Citta"] + " (" + (string)ds.Tables["Fornitore"].Rows[0]["Provincia"] + ")", new Font(Font.HELVETICA, 10, 1)));
                        cf5.Border = 0;
                        tabFattur.AddCell(cf5);
                        PdfPCell cf6 = new PdfPCell(new Phrase("P.IVA: " + (string)ds.Tables["Fornitore"].Rows[0]["PartIva"], new Font(Font.HELVETICA, 10, 0)));
                        cf6.Border = 0;
                        tabFattur.AddCell(cf6);
                        PdfPCell cf7 = new PdfPCell(new Phrase("Tel.: " + ds.Tables["Fornitore"].Rows[0]["Telefono"].ToString(), new Font(Font.HELVETICA, 10, 0)));
                        cf7.Border = 0;
                        tabFattur.AddCell(cf7);
                        PdfPCell cf8 = new PdfPCell(new Phrase("Fax.: " + ds.Tables["Fornitore"].Rows[0]["Fax"].ToString(), new Font(Font.HELVETICA, 10, 0)));
                        cf8.Border = 0;
                        tabFattur.AddCell(cf8);
                        PdfPCell cf9 = new PdfPCell(new Phrase("Email: " + ds.Tables["Fornitore"].Rows[0]["email"].ToString(), new Font(Font.HELVETICA, 10, 1)));
                        cf9.Border = 0;
                        tabFattur.AddCell(cf9);
                    }

                    PdfPCell cellb = new PdfPCell(tabFattur);
                    tablenne.AddCell(cellb);

                    document.Add(tablenne);

                }

                // stampa intestazione v2
                PdfPTable table1V2 = new PdfPTable(new float[] { 8F, 34F, 7F, 4F, 10F, 25F, 10F, 5F });
                table1V2.WidthPercentage = 110;
                table1V2.AddCell(new Phrase("", new Font(Font.HELVETICA, 9)));
                table1V2.AddCell(new Phrase("", new Font(Font.HELVETICA, 9)));
                table1V2.AddCell(new Phrase("", new Font(Font.HELVETICA, 9)));
                table1V2.AddCell(new Phrase("", new Font(Font.HELVETICA, 9)));
                PdfPCell cell_sconti_v2 = new PdfPCell();
                cell_sconti_v2.HorizontalAlignment = 1;
                cell_sconti_v2.Border = 0;
                table1V2.AddCell(cell_sconti_v2);
                table1V2.AddCell(new Phrase("Sconti", new Font(Font.HELVETICA, 9, 1)));
                table1V2.AddCell(new Phrase("", new Font(Font.HELVETICA, 9, 1)));
                table1V2.AddCell(new Phrase("", new Font(Font.HELVETICA, 9, 1)));
                table1V2.AddCell(new Phrase("", new Font(Font.HELVETICA, 9, 1)));

                document.Add(table1V2);



                // stampa intestazione
                PdfPTable table = new PdfPTable(new float[] { 8F, 34F, 7F, 4F, 10F, 5F  ,5F   ,5F   ,5F , 5F    ,10F,5F });
                table.WidthPercentage = 110;
                table.AddCell(new Phrase("Codice", new Font(Font.HELVETICA, 9, 1)));
                table.AddCell(new Phrase("Descrizione", new Font(Font.HELVETICA, 9, 1)));
                table.AddCell(new Phrase("Q.tà", new Font(Font.HELVETICA, 9, 1)));
                table.AddCell(new Phrase("U.M.", new Font(Font.HELVETICA, 9, 1)));
                table.AddCell(new Phrase("Prezzo", new Font(Font.HELVETICA, 9, 1)));

                if (tiposco1=="P") { table.AddCell(new Phrase("%", new Font(Font.HELVETICA, 9))); } else { table.AddCell(new Phrase("E", new Font(Font.HELVETICA, 9)));  }
                if (tiposco2=="P") { table.AddCell(new Phrase("%", new Font(Font.HELVETICA, 9))); } else { table.AddCell(new Phrase("E", new Font(Font.HELVETICA, 9)));  }
                if (tiposco3=="P") {table.AddCell(new Phrase("%", new Font(Font.HELVETICA, 9)));} else { table.AddCell(new Phrase("E", new Font(Font.HELVETICA, 9)));  }
                if (tiposco4=="P") { table.AddCell(new Phrase("%", new Font(Font.HELVETICA, 9))); } else { table.AddCell(new Phrase("E", new Font(Font.HELVETICA, 9)));  }
                table.AddCell(new Phrase("", new Font(Font.HELVETICA, 9)));

                table.AddCell(new Phrase("Tot. netto", new Font(Font.HELVETICA, 9)));
                table.AddCell(new Phrase("IVA (%)", new Font(Font.HELVETICA, 9)));

                document.Add(table);

                // Incremented only when a header is drawn, so numbering counts the pages started
                // before OnClose was set.
                numeroPagina += 1;

            }


            /// <summary>
            /// Draws the footer at the bottom of the page that is ending, but only once lastPage is
            /// true; earlier pages end with nothing drawn.
            /// </summary>
            public override void OnEndPage(PdfWriter writer, iTextSharp.text.Document document)
            {
                if (lastPage == true)
                {
                    base.OnEndPage(writer, document);
                    PdfPTable tableFooter = new PdfPTable(new float[] { 70f, 30f });
                
                    tableFooter.WidthPercentage = 110;
                    // WriteSelectedRows places rows at absolute coordinates and needs TotalWidth;
                    // setting it to the page width also lets TotalHeight be computed below.
                    tableFooter.TotalWidth = document.PageSize.Width;


                    PdfPCell cell1 = new PdfPCell();
                    // VAT summary with five equal columns of which three are filled; CompleteRow
                    // pads the rest so each rate starts on a new row.
                    PdfPTable iva = new PdfPTable(new float[] { 20f, 20f, 20f, 20f, 20f });
                    iva.WidthPercentage = 100;
                    PdfPCell c = iva.DefaultCell;
                    c.Border = 0;
                    c.HorizontalAlignment = 2;

                    iva.AddCell("Imponibile");
                    iva.AddCell("% Iva");
                    iva.AddCell("Importo");
                    iva.CompleteRow();

                    decimal tot1 = 0;
                    decimal tot2 = 0;
                    decimal tota;

                    // Rows are sorted by rate, ascending. Example: 100 at 22 and 50 at 4 print the
                    // 4% row first; tot1 = 150, tot2 = 22 + 2 = 24 and tota = 174.
                    foreach (DataRow ri in ds.Tables["Iva"].Select("", "pIva"))
                    {
                        PdfPCell conImp = new PdfPCell(new Phrase(Convert.ToDecimal(ri["Imponibile"]).ToString("###,###.00").Trim(), new Font(Font.HELVETICA, 9)));
                        conImp.HorizontalAlignment = 2;
                        conImp.Border = 0 | 0 | 0 | 0;
                        iva.AddCell(conImp);
                        PdfPCell pVal = new PdfPCell(new Phrase(Convert.ToDecimal(ri["pIva"]).ToString("##").Trim(), new Font(Font.HELVETICA, 9)));
                        pVal.HorizontalAlignment = 2;
                        pVal.Border = 0 | 0 | 0 | 0;
                        iva.AddCell(pVal);

                        PdfPCell cImporto = new PdfPCell(new Phrase(Convert.ToDecimal(ri["Importo"]).ToString("###,##0.00").Trim(), new Font(Font.HELVETICA, 9)));
                        cImporto.HorizontalAlignment = 2;
                        cImporto.Border = 0 | 0 | 0 | 0;
                        iva.AddCell(cImporto);
                        iva.CompleteRow();
                        tot1 = tot1 + Convert.ToDecimal(ri["Imponibile"]);
                        tot2 = tot2 + Convert.ToDecimal(ri["Importo"]);



                    }
                    // The document total is taxable amount plus VAT, both summed from the Iva
                    // table.
                    tota = tot1 + tot2;

                    cell1.AddElement(iva);
                    tableFooter.AddCell(cell1);
                    PdfPCell cell2 = new PdfPCell();

                    PdfPTable tot = new PdfPTable(2);
                    tot.WidthPercentage = 100;


                    tot.AddCell("Totale merce:");
                    PdfPCell ctot1 = new PdfPCell(new Phrase(tot1.ToString("###,##0.00"), new Font(Font.HELVETICA, 10, 0)));
                    ctot1.HorizontalAlignment = 2;
                    ctot1.Border = Rectangle.TOP_BORDER | Rectangle.BOTTOM_BORDER | Rectangle.RIGHT_BORDER;
                    tot.AddCell(ctot1);
                    tot.AddCell("Totale iva:");
                    PdfPCell ctot2 = new PdfPCell(new Phrase(tot2.ToString("###,##0.00"), new Font(Font.HELVETICA, 10, 0)));
                    ctot2.HorizontalAlignment = 2;
                    ctot2.Border = Rectangle.TOP_BORDER | Rectangle.BOTTOM_BORDER | Rectangle.RIGHT_BORDER;
                    tot.AddCell(ctot2);


                    tot.AddCell(new Phrase("Totale doc.:", new Font(Font.HELVETICA, 11, 1)));
                    PdfPCell ctota = new PdfPCell(new Phrase(tota.ToString("###,##0.00"), new Font(Font.HELVETICA, 11, 1)));
                    ctota.HorizontalAlignment = 2;
                    ctota.Border = Rectangle.TOP_BORDER | Rectangle.BOTTOM_BORDER | Rectangle.RIGHT_BORDER;
                    tot.AddCell(ctota);

                    tot.AddCell("Pagato:");
                    // The paid amount comes from Incassato, 0 when null, and is printed as stored.
                    decimal IncassoT = Convert.ToDecimal(ds.Tables["Testata"].Rows[0]["Incassato"] == System.DBNull.Value ? 0 : ds.Tables["Testata"].Rows[0]["Incassato"]);

                    PdfPCell cIncassoT = new PdfPCell(new Phrase(IncassoT.ToString("###,##0.00"), new Font(Font.HELVETICA, 10, 0)));
                    cIncassoT.HorizontalAlignment = 2;
                    cIncassoT.Border = Rectangle.TOP_BORDER | Rectangle.BOTTOM_BORDER | Rectangle.RIGHT_BORDER;
                    tot.AddCell(cIncassoT);

                    cell2.AddElement(tot);
                    tableFooter.AddCell(cell2);

                    PdfPCell cell_note_ann = new PdfPCell();

                    // The notes row spans both footer columns (Colspan 2): a "Note:" label, the
                    // legal notice and, in the third column, the signature table when present;
                    // MinimumHeight 50 keeps room for the block.
                    PdfPTable note_ann = new PdfPTable(new float[] { 8F, 62F, 30F });
                    note_ann.WidthPercentage = 100;
                    PdfPCell cell_note = new PdfPCell(new Phrase("Note:", new Font(Font.HELVETICA, 10, 1)));
                    cell_note.Border = 0;

                    PdfPCell cell_ann = new PdfPCell(new Phrase("Stampa priva di valenza giuridico-fiscale ai sensi,art. 21((Dpr 663/72)", new Font(Font.HELVETICA, 9, 0)));
                    cell_ann.Border = 0;

                    note_ann.AddCell(cell_note);
                    note_ann.AddCell(cell_ann);

                    // The signature image is added only when the stored path names an existing
                    // file.
                    if (File.Exists(ds.Tables["Testata"].Rows[0]["Firma"].ToString())){
                        PdfPTable firma = new PdfPTable(2);
                        firma.WidthPercentage = 100;
                        firma.AddCell("Firma cliente:");
                        firma.AddCell(iTextSharp.text.Image.GetInstance(ds.Tables["Testata"].Rows[0]["Firma"].ToString()));
                        note_ann.AddCell(firma);
                    }
                    
                    cell_note_ann.MinimumHeight = 50;
                    cell_note_ann.Colspan = 2;
                    cell_note_ann.AddElement(note_ann);
                    tableFooter.AddCell(cell_note_ann);


                    try
                    {
                        // Rows are written downward from the given y, so a top of document.Bottom
                        // + TotalHeight puts the footer's lower edge on the bottom margin. Layout
                        // errors are caught so a footer failure does not abort closing.
                        tableFooter.WriteSelectedRows(0, -1, 0, document.Bottom + tableFooter.TotalHeight, writer.DirectContent);
                    }
                    catch (Exception de)
                    {
                        string ddd = de.Message;
                    }
                }

            }

            /// <summary>
            /// Only defers to the base implementation; the closing totals are drawn by OnEndPage.
            /// </summary>
            public override void OnCloseDocument(PdfWriter writer, Document document)
            {
                base.OnCloseDocument(writer, document);
            }
        }
    }

}
