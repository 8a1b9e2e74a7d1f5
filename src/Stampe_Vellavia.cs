/*
 * Builds a printer command file for one order document stored in SQLite, writing it to
 * stampadoc.txt under Cl_Applicazione.Path_Dcim and returning the open writer.
 * Leggi_Documento_Stampa is the entry point. It resets the running totals, reads the order header
 * joined with the client and the payment table, loads the billing client and the branch heading,
 * and then walks the order rows. StampaTestata4pol starts each page and opens the block that holds
 * the detail rows. The row helpers write at the shared offset field, and Stampacalce4pol closes
 * each page with totals and signatures. Because all of them share the fields, the header must come
 * before the rows and the rows before the footer, and every page break writes PRINT, then the
 * footer, then a new header.
 */
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using IxteNia.GestioneApplicazione;
using Mono.Data.Sqlite;
using System;
using System.IO;
using System.Linq;
using System.Text;

namespace IxteNia
{
    /// <summary>
    /// Each line written is a text command. A line starting with "!" opens a block, in what looks
    /// like the CPCL label header of offset, two resolutions, height and quantity. TEXT, BOX, LINE
    /// and PCX draw at coordinates inside that block, and PRINT ends the block.
    /// </summary>
    public class Stampe_Vellavia : IDisposable
    {

        private StringBuilder mystring;
        /// <summary>
        /// Public flag that Leggi_Documento_Stampa clears at the start of each run.
        /// </summary>
        public bool Stampato;

        /// <summary>
        /// Vertical position, in printer units, of the next line inside the block that is currently
        /// open. The helpers read it, and the header, the footer and the page-break code reset it.
        /// </summary>
        int offset;
        /// <summary>
        /// Page counter shown as "Pag. n". It is zeroed once per document and incremented by every
        /// StampaTestata4pol call.
        /// </summary>
        int pagina;
        /// <summary>
        /// True only while the last order row is being handled, which happens when the row counter
        /// reaches the COUNT(*) result. Stampacalce4pol prints the quantity and amount totals only
        /// when this flag is set.
        /// </summary>
        bool stampacalce;
        /// <summary>
        /// Set from the client's regimefiscale column: true when the trimmed value is neither "01"
        /// nor empty. When true, the VAT column and the gift-value total are skipped.
        /// </summary>
        bool esenteiva;
        /// <summary>
        /// Document taxable total and VAT total, read from the header's TOTALE and IVA columns. The
        /// footer prints their sum.
        /// </summary>
        double totimp;
        double totiva;
        /// <summary>
        /// Sum of ordered plus gift quantities over every row, printed in the footer as U.d.V.
        /// </summary>
        double totqta;
        /// <summary>
        /// Zeroed on every row and never summed into.
        /// </summary>
        double totqta2;
        double totoma;
        double totven;
        double totsconti;
        double Totsco;
        /// <summary>
        /// Cash-discount percentage read from the client record. When positive, Stampacalce4pol
        /// lowers totimp by that percentage.
        /// </summary>
        double scontocassa;
        /// <summary>
        /// Amount collected on the document, from the Incassato column, printed as "DOCUM. PAGATO
        /// PER".
        /// </summary>
        double IncassoDoc;
        /// <summary>
        /// Two heading lines taken from the first SIAFIL row and printed above the signature box in
        /// the footer.
        /// </summary>
        string IntestazioneFiliale1;
        string IntestazioneFiliale2;
        /// <summary>
        /// Delivery recipient built from the client columns of the joined header query. It stays
        /// null for type "P" documents and when the header has no RagioneSociale1, and then the
        /// header leaves the address area blank.
        /// </summary>
        AnagraficaClienti myCliente;
        /// <summary>
        /// Billing party. It starts as a copy of the delivery client and is overwritten from
        /// SIACLIF when a row matches CODICEFATT. StampaTestata4pol reads it whenever myCliente is
        /// not null.
        /// </summary>
        AnagraficaClienti myClienteFatt;
        /// <summary>
        /// Output writer created by Leggi_Documento_Stampa and used by the row helpers through this
        /// field. The header and footer receive it as a parameter instead.
        /// </summary>
        StreamWriter myFile;
        /// <summary>
        /// Valuation mode from the client's DDTVAL column, with "V" mapped to "S". The values "S"
        /// and "P" switch the rows to the priced layout, and "S" and "T" switch the footer to the
        /// one with totals.
        /// </summary>
        string valorizza = "";
        /// <summary>
        /// Title line of the header, such as "DDT N. &lt;number&gt;/&lt;terminal code&gt; del
        /// dd/MM/yyyy HH:mm", or a reservation title for type "P".
        /// </summary>
        string listadescrizioni = "";
        /// <summary>
        /// Payment description from the TABELLE join, cut to 14 characters when it is longer than
        /// 15, and printed next to the amount paid in the footer.
        /// </summary>
        string despag = "";
        /// <summary>
        /// Document type from the header row. It chooses the title, the column headings, the row
        /// layout and the footer text.
        /// </summary>
        string tipodocumento = "";
        /// <summary>
        /// Loads the shared configuration before anything is printed and prepares a buffer that
        /// nothing else in the class uses.
        /// </summary>
        public Stampe_Vellavia()
        {
            Utils.LoadConfig();
            mystring = new StringBuilder();
        }

        /// <summary>
        /// Only drops the buffer. The writer returned by Leggi_Documento_Stampa is not closed here,
        /// so whoever holds it must close it to flush the file.
        /// </summary>
        public void Dispose()
        {
            mystring = null;
        }

        /// <summary>
        /// Writes one page header as three blocks: the logo, the title and address block, and the
        /// opening of the detail block, which is left without PRINT so the caller can add rows to
        /// it. The offset parameter hides the field until the last step copies the row starting
        /// position into this.offset.
        /// </summary>
        void StampaTestata4pol(StreamWriter myFile, bool valorizzato, int offset)
        {
            // pagina counts pages for the whole document, so the first call prints "Pag. 1".
            pagina++;
            // The offset passed in is ignored. The title block always starts at y=30, and the
            // frame drawn around it starts 10 units higher.
            offset = 30;

            // The logo block is 150 units tall and holds only the stored LOGO.PCX image, which is
            // printed on its own.
            myFile.WriteLine("! 40 200 200 150 1");
            myFile.WriteLine("PCX 0 0 !<LOGO.PCX");

            myFile.WriteLine("PRINT");
            try
            {
                // The block is 460 units tall, which leaves room for the title frame, the 260-unit
                // address frame and the column heading bar.
                myFile.WriteLine("! 40 200 200 460 1");
                myFile.WriteLine("BOX 0 " + Convert.ToString(offset - 10) + " 750 " + 115.ToString() + " 2");

                // The first TEXT line is the document title built in Leggi_Documento_Stampa,
                // followed by the agent and vehicle line.
                myFile.WriteLine("TEXT 5 0 10 " + offset.ToString().Trim() + " " + listadescrizioni);

                offset += 22;
                myFile.WriteLine("TEXT 5 0 10 " + offset.ToString() + " Agente " + Cl_Applicazione.Codice_terminale.Trim() + " " + Cl_Applicazione.Nomeagente.Trim() + "  Targa: " + Cl_Applicazione.Obj_vendita.Targa);
                offset += 30;

                myFile.WriteLine("TEXT 5 0 10 " + offset.ToString() + "                          SISTEMA DI TENTATA VENDITA");
                offset += 33;
                // The address frame runs from offset+3 to offset+263, so every address line below
                // must stay within it.
                myFile.WriteLine("BOX 0 " + Convert.ToString(offset + 3) + " 750 " + Convert.ToString(offset + 260) + " 5");

                string partiva = "";
                offset += 15;
                if (myCliente != null)
                {
                    // Takes the VAT number, or the tax code when the VAT number is empty, from the
                    // billing party and not from the delivery client.
                    partiva = myClienteFatt.Partiva != "" ? myClienteFatt.Partiva : myClienteFatt.CodiceFiscale;

                    myFile.WriteLine("TEXT 5 0 5 " + offset.ToString() + " Destinatario: " + myCliente.Codice);
                    offset += 26;

                    myFile.WriteLine("TEXT 5 0 5 " + offset.ToString() + "     " + myCliente.RagioneSociale1.Trim());

                    offset += 22;
                    myFile.WriteLine("TEXT 5 0 5 " + offset.ToString() + "     " + myCliente.Indirizzo.Trim());

                    offset += 22;
                    myFile.WriteLine("TEXT 5 0 5 " + offset.ToString() + "     " + myCliente.Citta.Trim() + "  " + myCliente.Provincia.Trim());

                    offset += 22;
                    myFile.WriteLine("TEXT 5 0 5 " + offset.ToString() + "     " + myCliente.Cap.Trim());

                    offset += 40;
                    myFile.WriteLine("TEXT 5 0 15 " + offset.ToString() + "Fatturare a: " + myClienteFatt.CodiceFatt.Trim());

                    offset += 22;
                    myFile.WriteLine("TEXT 5 0 15 " + Convert.ToString(offset) + " " + myClienteFatt.RagioneSociale1.Trim());

                    offset += 22;
                    myFile.WriteLine("TEXT 5 0 15 " + Convert.ToString(offset) + " " + myClienteFatt.Indirizzo.Trim() + " " + myClienteFatt.Cap.Trim());

                    offset += 22;
                    myFile.WriteLine("TEXT 5 0 15 " + Convert.ToString(offset) + " " + myClienteFatt.Citta.Trim() + " " + myClienteFatt.Provincia.Trim() + "  P.iva/CF " + partiva);

                    offset += 22;
                }
                else
                {
                    // With no client, the code still skips 176 units, the same distance the
                    // address lines take: 26, four times 22, 40, three times 22 and 22 again. This
                    // keeps the page number and column bar in the same place.
                    offset += 176;
                }
                // The page number is printed at x=655 on the last address line.
                myFile.WriteLine("TEXT 5 0 655 " + Convert.ToString(offset) + " Pag. " + pagina.ToString());

                offset += 70;
                myFile.WriteLine("BOX 0 " + offset.ToString() + " 750  " + Convert.ToString(offset + 40) + " 2");
                offset += 10;

                // The column headings must match the x positions used by the row code. Types C and
                // R show only item and quantity. Type F, and type V valued with S or P, get the
                // full priced layout. Every other case shows sale and gift quantities.
                if (tipodocumento == "C" || tipodocumento == "R")
                {
                    myFile.WriteLine("TEXT 5 0 5 " + offset.ToString() + "Articolo");
                    myFile.WriteLine("TEXT 5 0 520 " + offset.ToString() + " Q.t‡");
                }
                else if (tipodocumento == "F" || (tipodocumento == "V" && (valorizza == "S" || valorizza == "P")))
                {
                    myFile.WriteLine("TEXT 5 0 20 " + offset.ToString() + " Articolo");
                    myFile.WriteLine("TEXT 5 0 340 " + offset.ToString() + " Q.ta(U.d.V) ");
                    myFile.WriteLine("TEXT 5 0 480 " + offset.ToString() + " Pr.");
                    myFile.WriteLine("TEXT 5 0 550 " + offset.ToString() + " Sc %");
                    myFile.WriteLine("TEXT 5 0 640 " + offset.ToString() + " Imp.");
                    myFile.WriteLine("TEXT 5 0 710 " + offset.ToString() + " Iva");
                }
                else
                {
                    myFile.WriteLine("TEXT 5 0 5 " + offset.ToString() + " Articolo");
                    myFile.WriteLine("TEXT 5 0 483 " + offset.ToString() + " Ven.");
                    myFile.WriteLine("TEXT 5 0 600 " + offset.ToString() + " Om.");
                }
            }
            finally
            {
                // Runs even after an exception, so the header block is always closed and a detail
                // block is always opened. This lets the caller keep writing rows.
                myFile.WriteLine("PRINT");

                /* Box Dettaglio Riga */
                offset = 40;
                // Rows start at y=40 in the new detail block, although the page-break code in the
                // caller overwrites this with its own value right after the call.
                this.offset = offset;
                // The detail block is 680 units tall. About 29 rows of 22 units fit in it, which
                // matches the righepagina limit in the caller.
                myFile.WriteLine("! 40 200 200 680 1");
                // In the priced layout, a narrow 22-unit column is boxed on the left to hold the
                // V/O tag letters written by Stamparigaquantita4bis.
                if (tipodocumento == "F" || (tipodocumento == "V" && (valorizza == "S" || valorizza == "P")))
                {
                    myFile.WriteLine("BOX 0 0 22 " + 675.ToString() + " 2");
                }
                myFile.WriteLine("BOX 0 0 750 " + 675.ToString() + " 2");
            }
        }

        /// <summary>
        /// Writes the page footer as two blocks: a framed totals area and a block with the branch
        /// heading, the signature box and the CONAI line. Totals appear only when stampacalce is
        /// set, so the page breaks in the middle of the document print only frames and signatures.
        /// </summary>
        void Stampacalce4pol(StreamWriter myFile, bool valorizzato, bool stampa)
        {
            // valvis starts as the percentage and becomes the discount amount. For example, totimp
            // 100 with scontocassa 2 gives valvis 2 and totimp 98.
            double valvis = scontocassa;
            try
            {
                offset = 14;
                // Subtracts from the totimp field itself, so each footer call with a positive
                // scontocassa lowers the total again.
                if (scontocassa > 0)
                {
                    valvis = totimp * scontocassa / 100;
                    totimp = totimp - (valvis);
                }
                // Totals block, 225 units tall. A vertical line at x=420 splits the top part, and
                // a thick box from y=135 to y=215 frames the bottom part.
                myFile.WriteLine("! 40 200 200 225 1");
                myFile.WriteLine("LINE 0 5 750 5 2");
                myFile.WriteLine("LINE 0 5 0 215 2");
                myFile.WriteLine("LINE 750 5 750 215 2");
                myFile.WriteLine("LINE 420 5 420 135 2");
                myFile.WriteLine("LINE 420 70 750 70 2");
                myFile.WriteLine("BOX 0 135 750 215 5");

                // stampacalce is true only during the footer that follows the last row. When the
                // document has no rows it stays false and no totals are printed.
                if (stampacalce)
                {
                    offset += 27;
                    // Types F and N, and type V when valorizza is S or T, get quantity, grand
                    // total and amount paid. Every other case gets only the quantity total.
                    if (tipodocumento == "F" || tipodocumento == "N" || (tipodocumento == "V" && (valorizza == "S" || valorizza == "T")))
                    {
                        /* Stampa la somma totale delle Qta negli ordini */
                        myFile.WriteLine("TEXT 0 3 10 " + offset.ToString().Trim() + "                           U.d.V     :" + Formattastringaadestra(string.Format("{0:f0}", totqta), 5));
                        // These steps add up to 129 units of space between the quantity line and
                        // the TOTALE line, with nothing printed in between.
                        offset += 22;
                        offset += 22;
                        offset += 22;
                        offset += 23;
                        offset += 40;
                        // The grand total is the taxable amount, after any cash discount, plus
                        // VAT, padded to 6 characters.
                        myFile.WriteLine("TEXT 0 3 10 " + offset.ToString().Trim() + "                            TOTALE  :  " + Formattastringaadestra(string.Format("{0:f2}", totimp + totiva), 6));
                        offset += 30;
                        // The payment description is printed at the same y position with a
                        // different font, at the left of the line.
                        myFile.WriteLine("TEXT 0 3 10 " + offset.ToString().Trim() + "                  DOCUM. PAGATO PER :  " + Formattastringaadestra(string.Format("{0:f2}", IncassoDoc), 6));
                        myFile.WriteLine("TEXT 5 0 10 " + offset.ToString().Trim() + " " + despag);
                    }
                    else
                    {
                        myFile.WriteLine("TEXT 0 3 10 " + offset.ToString().Trim() + "                           U.d.V.   : " + Formattastringaadestra(string.Format("{0:f0}", totqta), 5));
                    }
                }
                // Closes the totals block and opens a 240-unit block whose y positions start again
                // from zero.
                myFile.WriteLine("PRINT");
                myFile.WriteLine("! 40 200 200 240 1");
                // The branch heading takes y=20 and y=40, and the 70-unit signature box starts at
                // y=70.
                offset = 0;
                offset += 20;
                myFile.WriteLine("TEXT 5 0 25 " + offset.ToString().Trim() + " " + IntestazioneFiliale1);

                offset += 20;
                myFile.WriteLine("TEXT 5 0 25 " + offset.ToString().Trim() + " " + IntestazioneFiliale2);
                offset += 30;
                myFile.WriteLine("BOX 0 " + offset.ToString().Trim() + " 750 " + Convert.ToString(offset + 70) + " 2");
                offset += 2;

                myFile.WriteLine("TEXT 5 0 25 " + offset.ToString().Trim() + "       Firma conducente                              Firma destinatario");
                offset += 64;
                // Uses the same document-type test as the totals section, so the V/O legend
                // appears only on layouts that carry totals.
                if (tipodocumento == "F" || tipodocumento == "N" || tipodocumento == "V" && (valorizza == "S" || valorizza == "T"))
                {
                    myFile.WriteLine("TEXT 7 0 25 150 Contributo conai assolto              V=Vendita O=Omaggio");
                }
                else
                {
                    myFile.WriteLine("TEXT 7 0 25 150 Contributo conai assolto");
                }
                myFile.WriteLine("TEXT 0 3 0 165 -----------------------------------------------");
            }
            finally
            {
                // Every path that enters the try block ends the last block with PRINT.
                myFile.WriteLine("PRINT");
            }
        }

        /// <summary>
        /// Writes the tag letter stipo at x=2 on the current row, then the quantity at x=posord
        /// with two decimals. The quantity is skipped when it is zero, and a value that fails to
        /// parse is skipped silently. The tag is written in both cases.
        /// </summary>
        void Stamparigaquantita4bis(string QtaOrdine, int posord, string stipo)
        {
            // An empty tag writes nothing, which lets a caller print a quantity without a tag
            // letter.
            if (stipo != "")
            {
                myFile.WriteLine("TEXT 7 0 2 " + offset.ToString() + " " + stipo);
            }
            try
            {
                // The value is parsed as decimal for the zero test and as double for printing.
                // Both depend on the current culture's decimal separator.
                if (Convert.ToDecimal(QtaOrdine) != 0)
                {
                    myFile.WriteLine("TEXT 5 0 " + posord.ToString().Trim() + " " + offset.ToString() + " " + string.Format("{0:f2}", Convert.ToDouble(QtaOrdine)));
                }
            }
            catch
            {
            }
        }
        /// <summary>
        /// Writes the ordered quantity at posord and the gift quantity at posoma on the current
        /// row, each followed by its unit text. Each value is skipped on its own when it is zero or
        /// fails to parse.
        /// </summary>
        void Stamparigaquantita4(string QtaOrdine, string QtaOmaggio, int posord, int posoma, string sunita1, string sunita2)
        {
            try
            {
                if (Convert.ToDecimal(QtaOrdine) != 0)
                {
                    myFile.WriteLine("TEXT 5 0 " + posord.ToString().Trim() + " " + offset.ToString() + " " + string.Format("{0:f2}", Convert.ToDouble(QtaOrdine)) + " " + sunita1);
                }
            }
            catch
            {
            }
            try
            {
                if (Convert.ToDecimal(QtaOmaggio) != 0)
                {
                    myFile.WriteLine("TEXT 5 0 " + posoma.ToString().Trim() + " " + offset.ToString() + " " + string.Format("{0:f2}", Convert.ToDouble(QtaOmaggio)) + " " + sunita2);
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Writes one value in font 7 at x=ipos on the current row. Any write error is swallowed.
        /// </summary>
        void stampavalore(int ipos, string stringa)
        {
            try
            {
                myFile.WriteLine("TEXT 7 0 " + ipos.ToString().Trim() + " " + offset.ToString() + " " + stringa);
            }
            catch
            {
            }
        }

        /// <summary>
        /// Pads a string on the left with spaces up to len characters and never cuts it. For
        /// example, ("3.50", 6) gives "  3.50", and a string already len characters or longer comes
        /// back unchanged. A null input reaches the catch block and is returned as null.
        /// </summary>
        public string Formattastringaadestra(string stringa, int len)
        {
            try
            {
                // The loop adds one space per pass, so it runs len minus Length times.
                while (stringa.Length < len)
                {
                    stringa = " " + stringa;
                }
            }
            catch
            {
            }
            return stringa;
        }

        /// <summary>
        /// Builds the whole print file for order numeroordine and returns the open writer, which
        /// the caller must close. It reads from the _STO tables when storico is true. A failure
        /// anywhere after the file is created is caught below, so the caller receives a file that
        /// may be incomplete.
        /// </summary>
        public StreamWriter Leggi_Documento_Stampa(string numeroordine, bool storico)
        {
            string xiva, tmp;
            bool onlyeven;
            bool IvaSingola = true;

            // The header table and the row table are chosen together, so the live header is read
            // with the live rows and the _STO header with the _STO rows.
            string myTable = "TESTATA_ORDINE";
            if (storico)
            {
                myTable = "TESTATA_ORDINE_STO";
            }

            // The fields outlive a call. Resetting the client, the totals and the headings here
            // keeps one document's data out of the next document printed by the same instance.
            myCliente = null;
            totimp = 0;
            totiva = 0;
            totqta = 0;
            totqta2 = 0;
            totoma = 0;
            totven = 0;
            totsconti = 0;
            Totsco = 0;
            scontocassa = 0;
            IncassoDoc = 0;
            IntestazioneFiliale1 = "";
            IntestazioneFiliale2 = "";



            // The file name is fixed and the second argument is false, so each call overwrites the
            // previous output. Characters outside ASCII, such as the accented heading letter, are
            // written as the encoder's fallback character.
            myFile = new StreamWriter(Path.Combine(Cl_Applicazione.Path_Dcim, "stampadoc.txt"), false, System.Text.Encoding.ASCII);
            try
            {
                Stampato = false;
                valorizza = "";
                despag = "";

                Decimal totnoIVA = 0;
                int righepagina = 0;
                onlyeven = true;
                myCliente = null;
                myClienteFatt = null;

                int totrighe, contarighe;
                string RIGHE_ORDINI = "RIGHE_ORDINI";
                // The row table name is derived from the header table name, so only these two
                // pairs are possible.
                if (myTable.ToUpper() == "TESTATA_ORDINE_STO")
                {
                    RIGHE_ORDINI = "RIGHE_ORDINI_STO";
                }

                MyDatabase.mycommand.Parameters.Clear();
                // One row holds the order header, the client columns from AnagraficaClienti and
                // the payment description from TABELLE rows of type PAG. Both joins are outer
                // joins, so a missing client or payment gives null columns and not a missing row.
                MyDatabase.mycommand.CommandText = "SELECT " + myTable + ".*, TABELLE.TIPO, TABELLE.Codice, TABELLE.DESCRIZIONE as DesPag " +
                                            ",Anagraficaclienti.DDTVAL, Anagraficaclienti.regimefiscale, Anagraficaclienti.scontocassa, Anagraficaclienti.CODICEFATT, AnagraficaClienti.RagioneSociale1 " +
                                            ",AnagraficaClienti.Indirizzo,AnagraficaClienti.CodiceFiscale " +
                                            ", AnagraficaClienti.cap,AnagraficaClienti.Partiva,AnagraficaClienti.Citta, AnagraficaClienti.Provincia, AnagraficaClienti.Codice " +
                                            ",AnagraficaClienti.DDTVal as DDT_VALORIZZATO" +
                                            ",AnagraficaClienti.causaleDDT " +
                                            ",AnagraficaClienti.gruppo " +
                        "FROM " + myTable + " left outer join AnagraficaClienti on (" + myTable + ".Codice_Cliente=Anagraficaclienti.Codice) " +
                        " left outer join TABELLE on (TABELLE.Codice = " + myTable + ".Codice_Pagamento AND TABELLE.Tipo='PAG') where " + myTable + ".numeroordine = @numeroordine";
                MyDatabase.mycommand.Parameters.AddWithValue("@numeroordine", numeroordine);

                totrighe = 0;
                // The rows are counted first so the row loop can tell when it reaches the last row
                // and set stampacalce for the closing footer.
                MyDatabase.mycommand2.Parameters.Clear();
                MyDatabase.mycommand2.CommandText = "SELECT count(*) as tot FROM " + RIGHE_ORDINI + " where NumeroOrdine = @numeroordine";
                MyDatabase.mycommand2.Parameters.AddWithValue("@numeroordine", numeroordine);
                SqliteDataReader MyReader2 = MyDatabase.mycommand2.ExecuteReader();
                if (MyReader2.Read())
                {
                    // A null count gives 0, and then the first row already satisfies contarighe >=
                    // totrighe.
                    totrighe = MyReader2["tot"] == DBNull.Value ? 0 : Convert.ToInt32(MyReader2["tot"].ToString());
                }
                MyReader2.Close();

                // When the order number is not found, Read returns false and nothing is written
                // apart from the file being created empty.
                SqliteDataReader MyReader = MyDatabase.mycommand.ExecuteReader();
                if (MyReader.Read())
                {
                    tipodocumento = MyReader["tipodocumento"].ToString();
                    // A client is built only when the join found a client name and the type is not
                    // "P". In every other case both client fields stay null.
                    if (MyReader["RagioneSociale1"] != DBNull.Value && tipodocumento != "P")
                    {
                        myCliente = new AnagraficaClienti();
                        MyDatabase.mycommand2.Parameters.Clear();
                        // Opened on mycommand2 while MyReader is still open on mycommand. It is
                        // read only after the delivery fields are copied.
                        MyDatabase.mycommand2.CommandText = "SELECT * FROM SIACLIF WHERE CODICE = @codicefatt";
                        MyDatabase.mycommand2.Parameters.AddWithValue("@codicefatt", MyReader["CODICEFATT"].ToString());
                        SqliteDataReader MyReader3 = MyDatabase.mycommand2.ExecuteReader();

                        myCliente.Codice = MyReader["Codice_cliente"] == DBNull.Value ? "" : MyReader["Codice_cliente"].ToString();
                        myCliente.RagioneSociale1 = MyReader["RagioneSociale1"] == DBNull.Value ? "" : MyReader["RagioneSociale1"].ToString();
                        myCliente.Indirizzo = MyReader["Indirizzo"] == DBNull.Value ? "" : MyReader["Indirizzo"].ToString();
                        myCliente.Partiva = MyReader["Partiva"] == DBNull.Value ? "" : MyReader["Partiva"].ToString();
                        myCliente.Cap = MyReader["Cap"] == DBNull.Value ? "" : MyReader["Cap"].ToString();
                        myCliente.Provincia = MyReader["Provincia"] == DBNull.Value ? "" : MyReader["Provincia"].ToString();
                        myCliente.CodiceFiscale = MyReader["CodiceFiscale"] == DBNull.Value ? "" : MyReader["CodiceFiscale"].ToString();
                        myCliente.Citta = MyReader["Citta"] == DBNull.Value ? "" : MyReader["Citta"].ToString();
                        // With no CodiceFatt the billing code falls back to the client's own code,
                        // which is then used for the SIACLIF match.
                        myCliente.CodiceFatt = MyReader["CodiceFatt"] == DBNull.Value ? myCliente.Codice : MyReader["CodiceFatt"].ToString();

                        // Starts as a copy of the delivery client's name, address and tax fields.
                        // These are the values printed under "Fatturare a" when SIACLIF has no
                        // match.
                        myClienteFatt = new AnagraficaClienti();
                        // Mi assumo che se valorizzi il campo CODICEFATT allora ti vuoi far fatturare da quel cliente allora prendo i dati della stampa
                        // da quelli di CODICEFATT e non da quelli del cliente
                        myClienteFatt.Codice = MyReader["CodiceFatt"] == DBNull.Value ? "" : MyReader["CodiceFatt"].ToString();
                        myClienteFatt.CodiceFatt = myClienteFatt.Codice;
                        myClienteFatt.RagioneSociale1 = MyReader["RagioneSociale1"] == DBNull.Value ? "" : MyReader["RagioneSociale1"].ToString();
                        myClienteFatt.Indirizzo = MyReader["Indirizzo"] == DBNull.Value ? "" : MyReader["Indirizzo"].ToString();
                        myClienteFatt.Partiva = MyReader["Partiva"] == DBNull.Value ? "" : MyReader["Partiva"].ToString();
                        myClienteFatt.Cap = MyReader["Cap"] == DBNull.Value ? "" : MyReader["Cap"].ToString();
                        myClienteFatt.Provincia = MyReader["Provincia"] == DBNull.Value ? "" : MyReader["Provincia"].ToString();
                        myClienteFatt.CodiceFiscale = MyReader["CodiceFiscale"] == DBNull.Value ? "" : MyReader["CodiceFiscale"].ToString();
                        myClienteFatt.Citta = MyReader["Citta"] == DBNull.Value ? "" : MyReader["Citta"].ToString();
                        // This value is replaced by 0 further down, before the totals are read.
                        scontocassa = MyReader["scontocassa"] == DBNull.Value ? 0 : Convert.ToDouble(MyReader["scontocassa"].ToString());
                        // Only the first SIACLIF row is used. It replaces the name, address, VAT
                        // number and town but keeps the tax code taken from the client.
                        if (MyReader3.Read())
                        {
                            myClienteFatt.Codice = myCliente.CodiceFatt;
                            myClienteFatt.CodiceFatt = myClienteFatt.Codice;
                            myClienteFatt.RagioneSociale1 = MyReader3["Nome"] == DBNull.Value ? "" : MyReader3["Nome"].ToString();
                            myClienteFatt.Indirizzo = MyReader3["Indirizzo"] == DBNull.Value ? "" : MyReader3["Indirizzo"].ToString();
                            myClienteFatt.Partiva = MyReader3["PIVA"] == DBNull.Value ? "" : MyReader3["PIVA"].ToString();
                            myClienteFatt.Cap = MyReader3["Cap"] == DBNull.Value ? "" : MyReader3["Cap"].ToString();
                            myClienteFatt.Provincia = MyReader3["PROV"] == DBNull.Value ? "" : MyReader3["PROV"].ToString();
                            myClienteFatt.Citta = MyReader3["Localita"] == DBNull.Value ? "" : MyReader3["Localita"].ToString();
                        }
                        MyReader3.Close();
                    }
                    // Pages, row count and the totals flag start again here, before the first
                    // header is written.
                    pagina = 0;
                    contarighe = 0;
                    stampacalce = false;
                    try
                    {
                        // Esenteiva
                        try
                        {
                            // A missing or unreadable regimefiscale column leaves esenteiva with
                            // the value from the previous document.
                            esenteiva = ((MyReader["regimefiscale"].ToString().Trim() != "01") && (MyReader["regimefiscale"].ToString().Trim() != ""));
                        }
                        catch
                        {
                        }

                        // An unreadable DDTVAL value makes this line throw, which skips the header
                        // and rows and jumps to the finally block below.
                        valorizza = MyReader["DDTVAL"].ToString().Trim();
                        if (valorizza == "V")
                        {
                            valorizza = "S";
                        }

                        listadescrizioni = "";
                        totimp = 0;
                        totiva = 0;

                        tmp = "";
                        // True only for types V and F. It is passed on to the header and footer,
                        // which receive it as the valorizzato parameter.
                        onlyeven = (tipodocumento == "V" || tipodocumento == "F");
                        // The terminal code follows the document number after a slash, so number
                        // 57 appears as "57/" followed by the code.
                        xiva = Cl_Applicazione.Codice_terminale;
                        xiva = "/" + xiva;

                        if (tipodocumento == "V" || tipodocumento == "F")
                        {
                            // Types V, F and D get the same DDT title. Type P shows the order
                            // number instead. Any other type leaves the title empty.
                            listadescrizioni = "DDT N. " + MyReader["Numerodocumento"].ToString().Trim() + xiva + " del " + (Convert.ToDateTime(MyReader["data_registrazione"].ToString())).ToString("dd/MM/yyyy HH:mm");
                        }
                        else if (tipodocumento == "D")
                        {
                            listadescrizioni = "DDT N. " + MyReader["Numerodocumento"].ToString().Trim() + xiva + " del " + (Convert.ToDateTime(MyReader["data_registrazione"].ToString())).ToString("dd/MM/yyyy HH:mm");
                        }
                        else if (tipodocumento == "P")
                        {
                            listadescrizioni = "Prenotazione  N. " + MyReader["NumeroOrdine"].ToString().Trim() + " del " + (Convert.ToDateTime(MyReader["data_registrazione"].ToString())).ToString("dd/MM/yyyy HH:mm");
                        }

                        // The first page header must be written before any row, because it opens
                        // the detail block and sets the starting offset.
                        StampaTestata4pol(myFile, onlyeven, 0);

                        // The totals are zeroed again after the header, so the footers use only
                        // the values read from here on.
                        righepagina = 0;
                        totqta = 0;
                        totqta2 = 0;
                        totoma = 0;
                        totven = 0;
                        totsconti = 0;
                        totimp = 0;
                        totiva = 0;
                        Totsco = 0;
                        scontocassa = 0;
                        try
                        {
                            // TOTALE and IVA come from the document header and are not summed from
                            // the rows. A failure here or in the SIAFIL read is swallowed and
                            // leaves the defaults set above.
                            totimp = MyReader["TOTALE"] == DBNull.Value ? 0 : Convert.ToDouble(MyReader["TOTALE"].ToString());
                            totiva = MyReader["IVA"] == DBNull.Value ? 0 : Convert.ToDouble(MyReader["IVA"].ToString());
                            IncassoDoc = MyReader["Incassato"] == DBNull.Value ? 0 : Convert.ToDouble(MyReader["Incassato"].ToString());
                            despag = MyReader["DesPag"].ToString().Trim();
                            // Descriptions longer than 15 characters are cut to 14. A 20-character
                            // text keeps its first 14 characters, and a 15-character text is kept
                            // whole.
                            if (despag.Length > 15)
                            {
                                despag = despag.Substring(0, 14);
                            }
                            MyDatabase.mycommand2.Parameters.Clear();
                            // Only the first branch row is read. Its name and address become the
                            // two heading lines of the footer.
                            MyDatabase.mycommand2.CommandText = "SELECT * from SIAFIL";
                            SqliteDataReader MyReaderFiliale = MyDatabase.mycommand2.ExecuteReader();
                            if (MyReaderFiliale.Read())
                            {
                                IntestazioneFiliale1 = MyReaderFiliale["NOMECLIENTE"] == DBNull.Value ? "" : MyReaderFiliale["NOMECLIENTE"].ToString();
                                IntestazioneFiliale2 = MyReaderFiliale["INDIRIZZOCLIENTE"] == DBNull.Value ? "" : MyReaderFiliale["INDIRIZZOCLIENTE"].ToString();
                            }
                            MyReaderFiliale.Close();
                        }
                        catch
                        {
                        }

                        MyDatabase.mycommand2.Parameters.Clear();
                        MyDatabase.mycommand2.CommandText = "SELECT * FROM " + RIGHE_ORDINI + " WHERE NUMEROORDINE = @numeroordine";
                        MyDatabase.mycommand2.Parameters.AddWithValue("@numeroordine", numeroordine);
                        // The rows are read in the order SQLite returns them, because the query
                        // has no ORDER BY.
                        SqliteDataReader MyReader2a = MyDatabase.mycommand2.ExecuteReader();
                        while (MyReader2a.Read())
                        {
                            stampacalce = false;
                            bool wrap = false;
                            contarighe++;
                            // With 3 rows, contarighe reaches 3 on the last row, so only that row
                            // leaves stampacalce true for the closing footer.
                            if (contarighe >= totrighe)
                            {
                                stampacalce = true;
                            }

                            // The quantity total counts gift quantities as well, so 5 ordered and
                            // 1 gift add 6. A quantity that cannot be parsed throws and ends the
                            // document at the outer catch.
                            totqta = totqta + Convert.ToDouble(MyReader2a["quantita_ordine"].ToString().Trim()) + Convert.ToDouble(MyReader2a["quantita_omaggio_ordine"].ToString().Trim());
                            totoma = totoma + Convert.ToDouble(MyReader2a["quantita_omaggio_ordine"].ToString().Trim());
                            totqta2 = 0;

                            try
                            {
                                // The sales value multiplies the ordered quantity by the list
                                // price before any discount. A parse failure skips only this sum.
                                totven = totven + (Convert.ToDouble(MyReader2a["quantita_ordine"].ToString().Trim()) * Convert.ToDouble(MyReader2a["prezzo_unitario_ordine"].ToString().Trim()));
                            }
                            catch
                            {
                            }

                            // The priced layout shows 26 characters of the description, starting
                            // at x=24 after the tag column. The other layout shows 30 characters
                            // from x=5, and longer text is cut rather than wrapped.
                            int width = 26;

                            if ((IvaSingola && (valorizza == "P" || valorizza == "S")) || tipodocumento == "F")
                            {
                                width = 26;
                            }
                            else
                            {
                                width = 30;
                            }
                            tmp = "";
                            // Substring is reached only when the trimmed text is longer than
                            // width, so it cannot run past the end.
                            if (MyReader2a["DESCRIZIONE_ARTICOLO_ORDINE"].ToString().Trim().Length > width)
                            {
                                if (valorizza == "P" || valorizza == "S" || tipodocumento == "F")
                                {
                                    myFile.WriteLine("TEXT 7 0 24 " + offset.ToString() + " " + MyReader2a["DESCRIZIONE_ARTICOLO_ORDINE"].ToString().Trim().Substring(0, width));
                                }
                                else
                                {
                                    myFile.WriteLine("TEXT 7 0 5 " + offset.ToString() + " " + MyReader2a["DESCRIZIONE_ARTICOLO_ORDINE"].ToString().Trim().Substring(0, width));
                                }
                            }
                            else
                            {
                                if (valorizza == "P" || valorizza == "S" || tipodocumento == "F")
                                {
                                    myFile.WriteLine("TEXT 7 0 24 " + offset.ToString() + " " + MyReader2a["DESCRIZIONE_ARTICOLO_ORDINE"].ToString().Trim());
                                }
                                else
                                {
                                    myFile.WriteLine("TEXT 7 0 5 " + offset.ToString() + " " + MyReader2a["DESCRIZIONE_ARTICOLO_ORDINE"].ToString().Trim());
                                }
                            }

                            // Types F, V and D print quantities, prices and discounts. Every other
                            // type prints only the two quantity columns in the else branch.
                            if (tipodocumento == "F" || tipodocumento == "V" || tipodocumento == "D")
                            {
                                if (valorizza == "P" || valorizza == "S" || tipodocumento == "F")
                                {
                                    // The priced layout writes the ordered quantity at x=390
                                    // tagged "V". The plain layout writes sale and gift quantities
                                    // at x=500 and x=620 with no tag.
                                    Stamparigaquantita4bis(MyReader2a["quantita_ordine"].ToString().Trim(), 390, "V");
                                }
                                else
                                {
                                    Stamparigaquantita4(MyReader2a["quantita_ordine"].ToString().Trim(), MyReader2a["quantita_omaggio_ordine"].ToString().Trim(), 500, 620, "", "");
                                }

                                double prunit = 0;

                                try
                                {
                                    // Applies the four line discounts one after another, each on
                                    // the price left by the one before. For example, 10.00 with
                                    // 10% then 5% gives 9.00 and then 8.55. A parse failure keeps
                                    // the price reached so far.
                                    prunit = Convert.ToDouble(MyReader2a["prezzo_unitario_ordine"].ToString().Trim());
                                    prunit = prunit - (prunit * Convert.ToDouble(MyReader2a["scontop1_ordine"].ToString().Trim()) / 100);
                                    prunit = prunit - (prunit * Convert.ToDouble(MyReader2a["scontop2_ordine"].ToString().Trim()) / 100);
                                    prunit = prunit - (prunit * Convert.ToDouble(MyReader2a["scontop3_ordine"].ToString().Trim()) / 100);
                                    prunit = prunit - (prunit * Convert.ToDouble(MyReader2a["scontop4_ordine"].ToString().Trim()) / 100);
                                }
                                catch
                                {
                                }
                                double qta = 0;
                                double s3 = 0;
                                try
                                {
                                    // s3 holds the fourth discount, which is shown in the discount
                                    // column and is also part of prunit.
                                    qta = Convert.ToDouble(MyReader2a["quantita_ordine"].ToString().Trim());
                                    s3 = Convert.ToDouble(MyReader2a["scontop4_ordine"].ToString().Trim());
                                }
                                catch
                                {
                                }

                                // Writes the list price at x=460, the first discount at x=530 when
                                // it is positive, and the net amount at x=610.
                                if ((IvaSingola && (valorizza == "P" || valorizza == "S")) || tipodocumento == "F")
                                {
                                    stampavalore(460, Formattastringaadestra(string.Format("{0:f2}", Convert.ToDouble(MyReader2a["prezzo_unitario_ordine"].ToString().Trim())), 6));

                                    if (Convert.ToDouble(MyReader2a["scontop1_ordine"].ToString().Trim()) > 0)
                                    {
                                        stampavalore(530, Formattastringaadestra(string.Format("{0:f2}", Convert.ToDouble(MyReader2a["scontop1_ordine"].ToString().Trim())), 6));
                                    }

                                    if (Convert.ToDouble(MyReader2a["scontop1_ordine"].ToString().Trim()) != 0 && s3 != 0)
                                    {
                                        offset += 22;
                                        righepagina++;

                                        // Over 28 counted lines means the page is full. The
                                        // sequence is: close the detail block, print the footer
                                        // without totals, start a new header, and continue at
                                        // y=30.
                                        if (righepagina > 28)
                                        {
                                            myFile.WriteLine("PRINT");
                                            Stampacalce4pol(myFile, onlyeven, false);
                                            StampaTestata4pol(myFile, onlyeven, 0);
                                            offset = 30;
                                            righepagina = 0;
                                        }
                                        stampavalore(530, Formattastringaadestra(string.Format("{0:f2}", s3), 6));
                                    }
                                    else if (s3 != 0)
                                    {
                                        stampavalore(530, Formattastringaadestra(string.Format("{0:f2}", s3), 6));
                                    }

                                    // The amount is quantity times the net price after all four
                                    // discounts. For example, 4 × 8.55 gives 34.20.
                                    stampavalore(610, Formattastringaadestra(string.Format("{0:f2}", qta * prunit), 8));
                                }

                                // VAT-exempt clients get no VAT column and add nothing to the gift
                                // value total.
                                if (!esenteiva)
                                {
                                    if (valorizza == "P" || valorizza == "S" || tipodocumento == "F")
                                    {
                                        stampavalore(720, string.Format("{0:f0}", Convert.ToDouble(MyReader2a["iva"].ToString().Trim())));
                                        try
                                        {
                                            // Ricalcolo il totnoiva, per fare la rivalsa omaggi
                                            double tmptot = Convert.ToDouble(MyReader2a["prezzo_unitario_ordine"].ToString().Trim());
                                            totnoIVA = totnoIVA + (Convert.ToDecimal(MyReader2a["quantita_omaggio_ordine"].ToString().Trim()) * Convert.ToDecimal(tmptot));
                                        }
                                        catch
                                        {
                                        }
                                    }
                                }

                                try
                                {
                                    // Extra lines are needed only in the priced layout, when the
                                    // row has a gift quantity or a second discount. Otherwise the
                                    // else branch just counts the row toward the page limit.
                                    if ((valorizza == "P" || valorizza == "S" || tipodocumento == "F") && Convert.ToDecimal(MyReader2a["quantita_omaggio_ordine"].ToString().Trim()) > 0 || ((Convert.ToDouble(MyReader2a["scontop2_ordine"].ToString().Trim()) > 0) && (valorizza == "P" || valorizza == "S" || tipodocumento == "F")))
                                    {
                                        if (valorizza == "P" || valorizza == "S" || tipodocumento == "F")
                                        {
                                            // A gift quantity gets its own line, tagged "O" at
                                            // x=390, after a possible page break.
                                            if (Convert.ToDecimal(MyReader2a["quantita_omaggio_ordine"].ToString().Trim()) > 0)
                                            {
                                                offset += 22;
                                                righepagina++;
                                                if (righepagina > 28)
                                                {
                                                    myFile.WriteLine("PRINT");
                                                    Stampacalce4pol(myFile, onlyeven, false);
                                                    StampaTestata4pol(myFile, onlyeven, 0);
                                                    offset = 30;
                                                    righepagina = 0;
                                                }
                                                Stamparigaquantita4bis(MyReader2a["quantita_omaggio_ordine"].ToString().Trim(), 390, "O");
                                            }
                                        }

                                        if ((Convert.ToDouble(MyReader2a["scontop2_ordine"].ToString().Trim()) > 0) && (valorizza == "P" || valorizza == "S" || tipodocumento == "F"))
                                        {
                                            // The second discount shares the gift line when there
                                            // is one. Otherwise it takes a new line of its own.
                                            if (Convert.ToDecimal(MyReader2a["quantita_omaggio_ordine"].ToString().Trim()) == 0)
                                            {
                                                offset += 22;
                                                righepagina++;
                                                if (righepagina > 28)
                                                {
                                                    myFile.WriteLine("PRINT");
                                                    Stampacalce4pol(myFile, onlyeven, false);
                                                    StampaTestata4pol(myFile, onlyeven, 0);
                                                    offset = 30;
                                                    righepagina = 0;
                                                }
                                            }
                                            stampavalore(530, Formattastringaadestra(string.Format("{0:f2}", Convert.ToDouble(MyReader2a["scontop2_ordine"].ToString().Trim())), 6));
                                        }
                                    }
                                    else
                                    {
                                        // In this branch the row adds one line to the page count.
                                        // The next page starts at y=20 instead of 30.
                                        righepagina++;
                                        if (righepagina > 28)
                                        {
                                            myFile.WriteLine("PRINT");
                                            Stampacalce4pol(myFile, onlyeven, false);
                                            StampaTestata4pol(myFile, onlyeven, 0);
                                            offset = 20;
                                            righepagina = 0;
                                        }
                                    }
                                }
                                catch
                                {
                                }
                            }
                            else
                            {
                                // Types outside F, V and D get only the sale and gift quantities,
                                // at x=515 and x=650, and reset offset to 0 when they break the
                                // page.
                                Stamparigaquantita4(MyReader2a["quantita_ordine"].ToString().Trim(), MyReader2a["quantita_omaggio_ordine"].ToString().Trim(), 515, 650, "", "");
                                righepagina++;
                                if (righepagina > 28)
                                {
                                    myFile.WriteLine("PRINT");
                                    Stampacalce4pol(myFile, onlyeven, false);
                                    StampaTestata4pol(myFile, onlyeven, 0);
                                    offset = 0;
                                    righepagina = 0;
                                }
                            }
                            // Every row moves down one 22-unit line, including rows that already
                            // moved down for extra gift or discount lines.
                            offset += 22;                        
                        }
                        MyReader2a.Close();

                        // One more line is counted after the last row, so a page that is exactly
                        // full breaks before the closing text and footer.
                        righepagina++;
                        if (righepagina > 28)
                        {
                            myFile.WriteLine("PRINT");
                            Stampacalce4pol(myFile, onlyeven, false);
                            StampaTestata4pol(myFile, onlyeven, 0);
                            offset = 30;
                            righepagina = 0;
                        }
                    }

                    finally
                    {
                        // Runs even when the header or row reading fails. The closing text and the
                        // final footer are written in every case, so the output always ends with a
                        // footer.
                        MyReader.Close();
                        // Type F adds the legal text lines. Each step advances 22 units and breaks
                        // the page once the count goes over 27, one line earlier than the rows.
                        if (tipodocumento == "F")
                        {
                            try
                            {
                                myFile.WriteLine("TEXT 7 0 113 " + offset.ToString() + "  ");
                                // The first step skips 88 units, four 22-unit lines, and adds 4 to
                                // the page count to match.
                                offset += 88;
                                righepagina = righepagina + 4;
                                // After a break the text continues at y=35 on the new page.
                                if (righepagina > 27)
                                {
                                    myFile.WriteLine("PRINT");
                                    Stampacalce4pol(myFile, onlyeven, false);
                                    StampaTestata4pol(myFile, onlyeven, 0);
                                    offset = 35;
                                    righepagina = 0;
                                }
                                myFile.WriteLine("TEXT 7 0 100 " + offset.ToString() + " Assolve gli obblighi di cui all'art. 62,");
                                offset += 22;
                                righepagina = righepagina + 1;
                                if (righepagina > 27)
                                {
                                    myFile.WriteLine("PRINT");
                                    Stampacalce4pol(myFile, onlyeven, false);
                                    StampaTestata4pol(myFile, onlyeven, 0);
                                    offset = 35;
                                    righepagina = 0;
                                }
                                myFile.WriteLine("TEXT 7 0 100 " + offset.ToString() + " comma 1, del DL 24.1.2012, n1, convertito con");
                                offset += 22;
                                righepagina = righepagina + 1;
                                if (righepagina > 27)
                                {
                                    myFile.WriteLine("PRINT");
                                    Stampacalce4pol(myFile, onlyeven, false);
                                    StampaTestata4pol(myFile, onlyeven, 0);
                                    offset = 35;
                                    righepagina = 0;
                                }
                                myFile.WriteLine("TEXT 7 0 100 " + offset.ToString() + " modificazioni dalla Legge 24.3.2012 n. 27");
                                offset += 22;
                                righepagina = righepagina + 1;
                                if (righepagina > 27)
                                {
                                    myFile.WriteLine("PRINT");
                                    Stampacalce4pol(myFile, onlyeven, false);
                                    StampaTestata4pol(myFile, onlyeven, 0);
                                    offset = 35;
                                    righepagina = 0;
                                }
                                myFile.WriteLine("TEXT 7 0 100 " + offset.ToString() + "  ");
                                offset += 22;
                                righepagina = righepagina + 1;
                                if (righepagina > 27)
                                {
                                    myFile.WriteLine("PRINT");
                                    Stampacalce4pol(myFile, onlyeven, false);
                                    StampaTestata4pol(myFile, onlyeven, 0);
                                    offset = 35;
                                    righepagina = 0;
                                }
                                myFile.WriteLine("TEXT 7 0 100 " + offset.ToString() + " Singola consegna. Durata contratto:Singola Consegna");
                            }
                            catch
                            {
                            }
                        }

                        // The gift notice appears only when gift goods had a value and
                        // Cl_Applicazione.RivalsaOmaggi is on. For example, 2 gift units at a list
                        // price of 3.50 print 7.00.
                        if (totnoIVA > 0 && Cl_Applicazione.RivalsaOmaggi)
                        {
                            myFile.WriteLine("TEXT 7 0 113 " + offset.ToString() + "  ");
                            // Uses the same 88-unit gap and the same limit of 27 lines as the type
                            // F legal text.
                            offset += 88;
                            righepagina = righepagina + 4;
                            if (righepagina > 27)
                            {
                                myFile.WriteLine("PRINT");
                                Stampacalce4pol(myFile, onlyeven, false);
                                StampaTestata4pol(myFile, onlyeven, 0);
                                offset = 35;
                                righepagina = 0;
                            }
                            myFile.WriteLine("TEXT 7 0 100 " + offset.ToString() + " BENI CEDUTI A TITOLO DI OMAGGIO AI SENSI DELL' ");
                            offset += 22;
                            righepagina = righepagina + 1;
                            if (righepagina > 27)
                            {
                                myFile.WriteLine("PRINT");
                                Stampacalce4pol(myFile, onlyeven, false);
                                StampaTestata4pol(myFile, onlyeven, 0);
                                offset = 35;
                                righepagina = 0;
                            }
                            myFile.WriteLine("TEXT 7 0 100 " + offset.ToString() + " ARTICOLO 2 COMMA 4 DEL DPR 633/72 ");
                            offset += 22;
                            righepagina = righepagina + 1;
                            if (righepagina > 27)
                            {
                                myFile.WriteLine("PRINT");
                                Stampacalce4pol(myFile, onlyeven, false);
                                StampaTestata4pol(myFile, onlyeven, 0);
                                offset = 35;
                                righepagina = 0;
                            }
                            // The value is the sum of gift quantity times undiscounted list price,
                            // collected only for rows in the priced layout when the client is not
                            // VAT-exempt.
                            myFile.WriteLine("TEXT 7 0 100 " + offset.ToString() + " IMPONIBILE OMAGGI, DETRATTO DAL TOT. DOC.  " + string.Format("{0:f2}", totnoIVA));
                        }
                        // Closes the last detail block. The footer that follows prints totals only
                        // if the last row set stampacalce.
                        myFile.WriteLine("PRINT");
                        Stampacalce4pol(myFile, onlyeven, false);
                    }
                }
            }
            catch (Exception ex)
            {
                // The message is kept in a local variable and nothing else happens, so any error
                // leaves a file with whatever had been written so far.
                string d = ex.Message;
            }

            // The writer is returned still open and possibly holding buffered text, so the caller
            // must flush or close it before the file is read.
            return myFile;
        }
    }
}
