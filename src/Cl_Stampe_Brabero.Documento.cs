/*
 * Builds the printer command file for one sales document (invoice, DDT, return, receipt, order,
 * credit or debit note, booking), reading it from the SQLite order tables, live or from the _STO
 * history copies. Stampa_Documento loads the header and row readers and estimates the number of
 * printable lines. It fills the shared payment and total fields and recomputes the per-rate
 * taxable and VAT summary through Calcola_ImponibiliIva, writing that summary back to the header
 * row. It then re-runs both queries and writes item, free-goods and lot lines, calling
 * f_verifica_saltoPaginaDocumento after each advance of offset. The header comes from
 * StampaTestataDocumento before the rows, and the closing notices and StampacalceDocumento run in
 * the finally block whether or not the row loop completes. Most state (myFile, offset, irighe,
 * totals, readers) lives in fields shared with those partial-class methods, so each run resets
 * them first.
 */
using System;
using System.IO;
using Mono.Data.Sqlite;

namespace IxteNia
{
    public partial class Cl_Stampe_Brabero : IDisposable
    {

        /// <summary>
        /// Returns the StreamWriter for stampadoc.txt after it has been closed, so a caller only
        /// gets a handle to the finished file; the VELLAVIA path instead returns whatever
        /// Stampe_Vellavia.Leggi_Documento_Stampa gives. quale_stampa selects the document kind and
        /// its layout: the captions below label 1010 returns, 1011 deferred invoices, 1012
        /// invoices, 1013 DDTs, 1015 receipts, 600 orders, 1016 credit or debit notes and 1017
        /// bookings, while 1014 appears only in layout and sign tests. storico switches every query
        /// and update to the _STO tables.
        /// </summary>
        public StreamWriter Stampa_Documento(string snumero, bool storico, DateTime data_stampa, int quale_stampa)
        {
            bool stampato;
            int la;
            double prz_precedente;
            string due;
            string Descrizuib;
            string Descrizs_riga2;
            string art_for;
            int tot_righedoc;
            double valoreoff;
            bool primawrite;
            string pridest;
            bool causaleValorizzato;
            double sc1;
            double sc2;
            double sc3;
            double sc4;
            bool primoscr;
            string art;
            bool scritto;
            string tastap;
            string Descrizs;
            // conta_righe counts rows read in the printing pass and is compared with
            // numero_registri to set primawrite. stampa_codice_cliente makes the group-code or
            // receipt-number line appear only once per document. codicecauzione holds the current
            // row's deposit code, which is printed before that row's first lot under
            // Interfaccia_Maestrale.
            int conta_righe = 0;
            bool stampa_codice_cliente = true;
            string codicecauzione = "";

            // With VELLAVIA set, the whole layout is handed to Stampe_Vellavia, and none of the
            // shared fields below are reset or written.
            if (GestioneApplicazione.Cl_Applicazione.VELLAVIA)
            {
                Stampe_Vellavia st = new Stampe_Vellavia();
                return st.Leggi_Documento_Stampa(snumero, storico);
            }
            // Cleared here because it is only ever set to true inside the row loop, for article
            // codes starting with 5, P or C under Interfaccia_Maestrale, and the finally block
            // reads it to add the certification lines.
            stampaDicituraUmbro = false;
            la = 0;
            valoreoff = 0;

            sc1 = 0;
            sc2 = 0;
            sc3 = 0;
            sc4 = 0;
            causaleValorizzato = false;
            due = "";
            Descrizuib = "";
            pridest = "";
            art_for = "";
            int numero_registri = 0;
            // Fixed at 27 and passed unchanged to every f_verifica_saltoPaginaDocumento call made
            // by this method.
            tot_righedoc = 27;
            primawrite = false;

            long numero_long;
            // A numeric document number is bound to @numero as a long, and anything else as the
            // original string. Example: "00123" parses and is bound as the integer 123, while
            // "A-12" stays the text "A-12".
            object numero_ordine = long.TryParse(snumero, out numero_long) ? (object)numero_long : snumero;

            try
            {
                // These fields are shared with the header, footer and tax-calculation methods of
                // the partial class, so they are cleared before anything is written. Without this,
                // a previous document's totals would carry into this one.
                scodicepartite = "";
                totcollipiede = 0;
                ivaomaggio = 0;
                Totcosto = 0;
                // Opens stampadoc.txt under Path_Dcim for overwrite with ASCII encoding, so
                // earlier content is discarded and non-ASCII characters, such as accented letters,
                // come out as '?'. Every command line below ends with an explicit carriage return
                // as well as WriteLine's own line terminator.
                myFile = new StreamWriter(System.IO.Path.Combine(GestioneApplicazione.Cl_Applicazione.Path_Dcim, "stampadoc.txt"), false, System.Text.Encoding.ASCII);
                // A separate signature sheet, stampadoc2.txt, is produced only when Richiedi_Firma
                // is on and the code is 1012, 1013, 1014 or 1015. It holds two logo commands and
                // the table header boxes, and it is closed at the end of this block, before the
                // main document receives its body.
                if (GestioneApplicazione.Cl_Applicazione.Richiedi_Firma == true && (quale_stampa == 1013 || quale_stampa == 1015 || quale_stampa == 1012 || quale_stampa == 1014))
                {
                    GestioneApplicazione.Cl_Applicazione.Obj_vendita.FileStampa2 = new StreamWriter(System.IO.Path.Combine(GestioneApplicazione.Cl_Applicazione.Path_Dcim, "stampadoc2.txt"), false, System.Text.Encoding.ASCII);
                    GestioneApplicazione.Cl_Applicazione.Obj_vendita.FileStampa2.WriteLine("! 40 200 200 150 1 " + Convert.ToChar(13));
                    GestioneApplicazione.Cl_Applicazione.Obj_vendita.FileStampa2.WriteLine("PCX 60 0 !<LOGO.PCX " + Convert.ToChar(13));
                    GestioneApplicazione.Cl_Applicazione.Obj_vendita.FileStampa2.WriteLine("PCX 400 0 !<" + nomelogo + "" + Convert.ToChar(13));
                    GestioneApplicazione.Cl_Applicazione.Obj_vendita.FileStampa2.WriteLine("PRINT" + Convert.ToChar(13));
                    offset = 10;
                    GestioneApplicazione.Cl_Applicazione.Obj_vendita.FileStampa2.WriteLine("! 40 200 200 300 1 " + Convert.ToChar(13));
                    // Within the outer filter, only 1012, 1013 and 1015 reach this branch. It
                    // draws the valued header with columns for code, description, UM, quantity,
                    // price, discount, amount and VAT, whose x positions match the TEXT columns
                    // used later for valued rows. 1014 falls to the shorter header that only has
                    // code, description, pieces, quantity and UM.
                    if (quale_stampa == 1012 || quale_stampa == 1013 || quale_stampa == 1010 || quale_stampa == 1011 || quale_stampa == 1015 || quale_stampa == 600 || quale_stampa == 1016)
                    {
                        GestioneApplicazione.Cl_Applicazione.Obj_vendita.FileStampa2.WriteLine("BOX 0 260 750 300 2 " + Convert.ToChar(13));
                        GestioneApplicazione.Cl_Applicazione.Obj_vendita.FileStampa2.WriteLine("BOX 0 260 25 300 1 " + Convert.ToChar(13));
                        GestioneApplicazione.Cl_Applicazione.Obj_vendita.FileStampa2.WriteLine("BOX 25 260 100 300 1 " + Convert.ToChar(13));
                        GestioneApplicazione.Cl_Applicazione.Obj_vendita.FileStampa2.WriteLine("BOX 100 260 400 300 1 " + Convert.ToChar(13));
                        GestioneApplicazione.Cl_Applicazione.Obj_vendita.FileStampa2.WriteLine("BOX 400 260 440 300 1 " + Convert.ToChar(13));
                        GestioneApplicazione.Cl_Applicazione.Obj_vendita.FileStampa2.WriteLine("BOX 440 260 490 300 1 " + Convert.ToChar(13));
                        GestioneApplicazione.Cl_Applicazione.Obj_vendita.FileStampa2.WriteLine("BOX 490 260 560 300 1 " + Convert.ToChar(13));
                        GestioneApplicazione.Cl_Applicazione.Obj_vendita.FileStampa2.WriteLine("BOX 560 260 619 300 1 " + Convert.ToChar(13));
                        GestioneApplicazione.Cl_Applicazione.Obj_vendita.FileStampa2.WriteLine("BOX 619 260 708 300 1 " + Convert.ToChar(13));
                        GestioneApplicazione.Cl_Applicazione.Obj_vendita.FileStampa2.WriteLine("BOX 708 260 750 300 1 " + Convert.ToChar(13));
                        GestioneApplicazione.Cl_Applicazione.Obj_vendita.FileStampa2.WriteLine("TEXT 5 0 35 265 Cod. " + Convert.ToChar(13));
                        GestioneApplicazione.Cl_Applicazione.Obj_vendita.FileStampa2.WriteLine("TEXT 5 0 105 265 Descrizione " + Convert.ToChar(13));
                        GestioneApplicazione.Cl_Applicazione.Obj_vendita.FileStampa2.WriteLine("TEXT 5 0 402 265 Um " + Convert.ToChar(13));
                        // For one Societa value the quantity, price and discount captions are
                        // moved by a few dots; the boxes are the same for every company.
                        if (GestioneApplicazione.Cl_Applicazione.Societa.ToUpper().IndexOf("RUGIADA") >= 0)
                        {
                            GestioneApplicazione.Cl_Applicazione.Obj_vendita.FileStampa2.WriteLine("TEXT 5 0 435 265 Qta " + Convert.ToChar(13));
                        }
                        else
                        {
                            GestioneApplicazione.Cl_Applicazione.Obj_vendita.FileStampa2.WriteLine("TEXT 5 0 444 265 Qta " + Convert.ToChar(13));
                        }
                        if (GestioneApplicazione.Cl_Applicazione.Societa.ToUpper().IndexOf("RUGIADA") >= 0)
                        {
                            GestioneApplicazione.Cl_Applicazione.Obj_vendita.FileStampa2.WriteLine("TEXT 5 0 525 270 Pr. " + Convert.ToChar(13));
                        }
                        else
                        {
                            GestioneApplicazione.Cl_Applicazione.Obj_vendita.FileStampa2.WriteLine("TEXT 5 0 520 265 Pr. " + Convert.ToChar(13));
                        }
                        if (GestioneApplicazione.Cl_Applicazione.Societa.ToUpper().IndexOf("RUGIADA") >= 0)
                        {
                            GestioneApplicazione.Cl_Applicazione.Obj_vendita.FileStampa2.WriteLine("TEXT 5 0 575 265 Sc% " + Convert.ToChar(13));
                        }
                        else
                        {
                            GestioneApplicazione.Cl_Applicazione.Obj_vendita.FileStampa2.WriteLine("TEXT 5 0 568 265 Sc% " + Convert.ToChar(13));
                        }
                        GestioneApplicazione.Cl_Applicazione.Obj_vendita.FileStampa2.WriteLine("TEXT 5 0 615 265  Imp. " + Convert.ToChar(13));
                        GestioneApplicazione.Cl_Applicazione.Obj_vendita.FileStampa2.WriteLine("TEXT 5 0 710 265 iva " + Convert.ToChar(13));

                    }
                    else
                    {
                        GestioneApplicazione.Cl_Applicazione.Obj_vendita.FileStampa2.WriteLine("BOX 0 260 750 300 2 " + Convert.ToChar(13));
                        GestioneApplicazione.Cl_Applicazione.Obj_vendita.FileStampa2.WriteLine("BOX 0 260 25 300 1 " + Convert.ToChar(13));
                        GestioneApplicazione.Cl_Applicazione.Obj_vendita.FileStampa2.WriteLine("BOX 25 260 100 300 1 " + Convert.ToChar(13));
                        GestioneApplicazione.Cl_Applicazione.Obj_vendita.FileStampa2.WriteLine("BOX 100 260 619 300 1 " + Convert.ToChar(13));
                        GestioneApplicazione.Cl_Applicazione.Obj_vendita.FileStampa2.WriteLine("BOX 619 260 708 300 1 " + Convert.ToChar(13));
                        GestioneApplicazione.Cl_Applicazione.Obj_vendita.FileStampa2.WriteLine("BOX 708 260 750 300 1 " + Convert.ToChar(13));
                        GestioneApplicazione.Cl_Applicazione.Obj_vendita.FileStampa2.WriteLine("TEXT 5 0 35 265 Cod. " + Convert.ToChar(13));
                        GestioneApplicazione.Cl_Applicazione.Obj_vendita.FileStampa2.WriteLine("TEXT 5 0 105 265 Descrizione " + Convert.ToChar(13));
                        // The PZ caption is left out when Gestioneconsegnatari is on; Q.ta and UM
                        // are always written.
                        if (!GestioneApplicazione.Cl_Applicazione.Gestioneconsegnatari)
                        {
                            GestioneApplicazione.Cl_Applicazione.Obj_vendita.FileStampa2.WriteLine("TEXT 5 0 585 265 PZ " + Convert.ToChar(13));
                        }
                        GestioneApplicazione.Cl_Applicazione.Obj_vendita.FileStampa2.WriteLine("TEXT 5 0 620 265 Q.ta " + Convert.ToChar(13));
                        GestioneApplicazione.Cl_Applicazione.Obj_vendita.FileStampa2.WriteLine("TEXT 5 0 710 265 UM " + Convert.ToChar(13));

                    }
                    // offset is rebuilt from 27 through seven 22-dot steps and one 60-dot step, so
                    // it ends this block at 27 + 22 + 22 + 22 + 60 + 22 + 22 + 22 + 22 = 241.
                    offset = 27;


                    offset = offset + 22;
                    offset = offset + 22;

                    offset = offset + 22;
                    offset = offset + 60;
                    offset = offset + 22;
                    offset = offset + 22;
                    offset = offset + 22;
                    offset = offset + 22;
                    myFile.WriteLine("PRINT" + Convert.ToChar(13));

                    GestioneApplicazione.Cl_Applicazione.Obj_vendita.FileStampa2.Close();
                }
                // padmarchi is the unit text printed in every item's UM column. It starts as CR,
                // or SC when ALGIDA is set, and the row loop can replace it per row depending on
                // the configuration.
                string padmarchi = "CR";
                if (GestioneApplicazione.Cl_Applicazione.ALGIDA)
                {
                    padmarchi = "SC";
                }
                list_imponibili.Clear();
                siva1 = "";
                siva2 = "";
                scausale = "";
                valoreoff = 0;
                causaleValorizzato = false;
                due = "";
                Descrizuib = "";

                nomelogo = Recupera_Intestazione();
                // totqta collects each printed row's paid plus free quantity, and stampato is set
                // from the header read further down.
                totqta = 0;
                totvalore = 0;
                stampato = true;
                listadescrizioni = "";
                Prefisso = "";
                primawrite = false;
                pridest = "";
                pagine = 1;

                // Discount totals are kept per VAT rate. The ...Iva1 pair collects rows whose rate
                // equals siva1, and the ...Iva2 pair collects every other rate. ds/dt and ee/ev
                // receive each row's two discount amounts from F_calcola_scontiIva before they are
                // added.
                Totscoiva1Prom1 = 0;
                Totscoiva1Age = 0;
                Totscoiva2Prom1 = 0;
                Totscoiva2Age = 0;
                double ds = 0;
                double dt = 0;
                double ee = 0;
                double ev = 0;

                // If the document number is not found, the header Read leaves stampato false. The
                // whole body is then skipped, including the VAT summary update, and only the
                // finally block runs.
                stampato = false;

                // x position of the description column when the article code is printed beside it;
                // Watt_Desktop moves it from 100 to 115.
                int offsetcorpo = 100;
                if (GestioneApplicazione.Cl_Applicazione.Watt_Desktop)
                {
                    offsetcorpo = 115;
                }
                // numero_registri estimates the printable lines as follows: the row count, plus
                // one per row with free goods, plus 8 when any free goods exist and RivalsaOmaggi
                // is on, plus the lots with positive quantity, plus 6, plus 4 more for a
                // consignment notice. Example: 10 rows, 2 of them with free goods, RivalsaOmaggi
                // on and 3 lots give 10 + 2 + 8 + 3 + 6 = 29.
                if (storico == true)
                {
                    MyDatabase.mycommand.Parameters.Clear();
                    MyDatabase.mycommand.Parameters.AddWithValue("@numero", numero_ordine);
                    // The header is outer-joined to the customer registry, which supplies the DDT
                    // valuation flag, DDT causale, group, IBAN and tax code, and to the PAG
                    // entries of TABELLE for the payment description. A missing customer or
                    // payment code therefore still returns the header, with nulls in those
                    // columns.
                    MyDatabase.mycommand.CommandText = "SELECT Testata_Ordine_Sto.*, TABELLE.TIPO, TABELLE.Codice , TABELLE.DESCRIZIONE as DesPag, AnagraficaClienti.Codice, AnagraficaClienti.Iban,AnagraficaClienti.DDTVal as DDT_VALORIZZATO ,AnagraficaClienti.causaleDDT ,AnagraficaClienti.gruppo , AnagraficaClienti.CODICEFISCALE FROM Testata_Ordine_Sto left outer join AnagraficaClienti on (Testata_Ordine_Sto.Codice_Cliente=Anagraficaclienti.Codice)  left outer join TABELLE on (TABELLE.Codice = Testata_Ordine_STo.Codice_Pagamento AND TABELLE.Tipo='PAG') where numeroordine =@numero";

                    // This reader stays open on mycommand for the rest of the method. The printing
                    // pass reopens it, and the finally block reads ANNULLATO from it and closes
                    // it.
                    dt_testata = MyDatabase.mycommand.ExecuteReader();

                    stampato = dt_testata.Read();

                    if (dt_testata["ANNULLATO"].ToString() == "S")
                    {
                        numero_registri = numero_registri + 2;
                    }
                    MyDatabase.mycommand2.Parameters.Clear();
                    MyDatabase.mycommand2.Parameters.AddWithValue("@numero", numero_ordine);
                    MyDatabase.mycommand2.CommandText = "SELECT count(*) as tot FROM RIGHE_ORDINI_STO where NumeroOrdine =@numero";
                    // The count queries reuse mycommand2 and its @numero parameter. Each reader is
                    // closed before the next ExecuteReader on the same command, and a null count
                    // is read as 0.
                    SqliteDataReader Sq = MyDatabase.mycommand2.ExecuteReader();

                    if (Sq.Read())
                    {
                        numero_registri = Sq["tot"] == DBNull.Value ? 0 : Convert.ToInt32(Sq["tot"].ToString());
                    }
                    Sq.Close();
                    MyDatabase.mycommand2.CommandText = "SELECT count(*) as tot FROM RIGHE_ORDINI_STO where NumeroOrdine =@numero AND QUANTITA_OMAGGIO_ORDINE >0";

                    Sq = MyDatabase.mycommand2.ExecuteReader();

                    if (Sq.Read())
                    {
                        la = Sq["tot"] == DBNull.Value ? 0 : Convert.ToInt32(Sq["tot"].ToString());
                    }
                    Sq.Close();
                    numero_registri = numero_registri + la;
                    // Adds 8 to the estimate when free goods exist and RivalsaOmaggi is on. That
                    // is the case in which ivaomaggio grows and the finally block prints its
                    // multi-line free-goods statement.
                    if (la > 0 && GestioneApplicazione.Cl_Applicazione.RivalsaOmaggi == true)
                    {
                        numero_registri = numero_registri + 8;
                    }
                    la = 0;
                    MyDatabase.mycommand2.CommandText = "SELECT count(*) as tot FROM RIGHE_ORDINI_LOTTI_STO where NumeroOrdine =@numero AND QUANTITA >0";
                    Sq = MyDatabase.mycommand2.ExecuteReader();

                    if (Sq.Read())
                    {
                        la = Sq["tot"] == DBNull.Value ? 0 : Convert.ToInt32(Sq["tot"].ToString());
                    }
                    Sq.Close();
                    numero_registri = numero_registri + la;

                    // Rows are joined to ARTICOLI on trimmed codes, so trailing or leading spaces
                    // in either table do not stop the match. Umart, DES_ART_ART and ETTOLITRI come
                    // from the article and are null for articles that are not found. The live
                    // query also reads FlagPubbl as Nolotti, and the history query does not.
                    MyDatabase.mycommand2.CommandText = "SELECT RIGHE_ORDINI_STO.* , Articoli.Um as Umart, Articoli.Codice, Articoli.Descrizione as DES_ART_ART, ARTICOLI.ETTOLITRI FROM RIGHE_ORDINI_STO  left outer join ARTICOLI on (Trim(RIGHE_ORDINI_STO.Codice_Articolo_ORdine) =Trim(ARTICOLI.Codice))where NumeroOrdine =@numero";
                    dt_righe = MyDatabase.mycommand2.ExecuteReader();

                }
                else
                {
                    MyDatabase.mycommand.Parameters.Clear();
                    MyDatabase.mycommand.Parameters.AddWithValue("@numero", numero_ordine);
                    MyDatabase.mycommand.CommandText = "SELECT Testata_Ordine.*, TABELLE.TIPO, TABELLE.Codice, TABELLE.DESCRIZIONE as DesPag,  AnagraficaClienti.Iban,AnagraficaClienti.Codice,AnagraficaClienti.DDTVal as DDT_VALORIZZATO,AnagraficaClienti.causaleDDT ,AnagraficaClienti.gruppo , AnagraficaClienti.CODICEFISCALE  FROM Testata_Ordine left outer join AnagraficaClienti on (Testata_Ordine.Codice_Cliente=Anagraficaclienti.Codice)  left outer join TABELLE on (TABELLE.Codice = Testata_Ordine.Codice_Pagamento AND TABELLE.Tipo='PAG') where numeroordine =@numero";
                    dt_testata = MyDatabase.mycommand.ExecuteReader();
                    stampato = dt_testata.Read();
                    MyDatabase.mycommand2.Parameters.Clear();
                    MyDatabase.mycommand2.Parameters.AddWithValue("@numero", numero_ordine);
                    MyDatabase.mycommand2.CommandText = "SELECT count(*) as tot FROM RIGHE_ORDINI where NumeroOrdine =@numero";
                    SqliteDataReader Sq = MyDatabase.mycommand2.ExecuteReader();

                    if (Sq.Read())
                    {
                        numero_registri = Sq["tot"] == DBNull.Value ? 0 : Convert.ToInt32(Sq["tot"].ToString());
                    }
                    Sq.Close();
                    MyDatabase.mycommand2.CommandText = "SELECT count(*) as tot FROM RIGHE_ORDINI where NumeroOrdine =@numero AND QUANTITA_OMAGGIO_ORDINE >0";

                    Sq = MyDatabase.mycommand2.ExecuteReader();

                    if (Sq.Read())
                    {
                        la = Sq["tot"] == DBNull.Value ? 0 : Convert.ToInt32(Sq["tot"].ToString());
                    }
                    Sq.Close();
                    numero_registri = numero_registri + la;
                    if (la > 0 && GestioneApplicazione.Cl_Applicazione.RivalsaOmaggi == true)
                    {
                        numero_registri = numero_registri + 8;
                    }
                    la = 0;
                    MyDatabase.mycommand2.CommandText = "SELECT count(*) as tot FROM RIGHE_ORDINI_LOTTI  where NumeroOrdine =@numero AND QUANTITA >0";
                    Sq = MyDatabase.mycommand2.ExecuteReader();

                    if (Sq.Read())
                    {
                        la = Sq["tot"] == DBNull.Value ? 0 : Convert.ToInt32(Sq["tot"].ToString());
                    }
                    Sq.Close();
                    numero_registri = numero_registri + la;
                    MyDatabase.mycommand2.CommandText = "SELECT RIGHE_ORDINI.* ,Articoli.FlagPubbl as Nolotti, Articoli.Um as Umart, ARTICOLI.Codice, Articoli.Descrizione as DES_ART_ART , ARTICOLI.ETTOLITRI FROM RIGHE_ORDINI left outer join ARTICOLI on (Trim(RIGHE_ORDINI.Codice_Articolo_Ordine)= Trim(ARTICOLI.Codice)) where NumeroOrdine =@numero";

                    // Only bookings (1017) get their rows sorted by article code; every other code
                    // uses the database's default row order.
                    if (quale_stampa == 1017 && quale_stampa == 1017)
                    {
                        MyDatabase.mycommand2.CommandText += " ORDER by codice_articolo_ordine";
                    }
                    dt_righe = MyDatabase.mycommand2.ExecuteReader();



                }
                // A fixed allowance of 6 lines is added for every document.
                numero_registri = numero_registri + 6;
                // listadescrizioni is the document caption used by the header method. For 1016 the
                // caption follows the header's ZONA: H gives the return credit note, S or blank
                // gives the plain credit note, T gives the debit note, and any other value leaves
                // the caption empty.
                if (quale_stampa == 1010)
                {
                    listadescrizioni = "Reso N.";
                }
                else if (quale_stampa == 1011)
                {
                    listadescrizioni = "Fattura Diff. N. ";
                }
                else if (quale_stampa == 1012)
                {
                    listadescrizioni = "Fattura N ";
                }
                else if (quale_stampa == 1015)
                {
                    listadescrizioni = "Scontrino N ";
                }
                else if (quale_stampa == 1013)
                {
                    listadescrizioni = "DDT N. ";
                }
                else if (quale_stampa == 600)
                {
                    listadescrizioni = "Ordine N. ";
                }
                else if (quale_stampa == 1016)
                {
                    if (dt_testata["ZONA"].ToString() == "H")
                    {
                        listadescrizioni = "Nota Accr.(reso) N. ";
                    }
                    else if (dt_testata["ZONA"].ToString() == "S" || dt_testata["ZONA"].ToString().Trim() == "")
                    {
                        listadescrizioni = "Nota Accredito N. ";
                    }
                    else
                    {
                        if (dt_testata["ZONA"].ToString() == "T")
                        {
                            listadescrizioni = "Nota Addebito N. ";
                        }
                    }
                }
                else if (quale_stampa == 1017)
                {
                    listadescrizioni = "Prenotazione N. ";
                }
                // Payment figures for the footer. incassodocumento is what was collected on this
                // document, and saldocliente is the customer's balance from the other partite
                // entries. incassosospesi sums the collected amounts on entries whose
                // giorniritardo is not 99.
                incassodocumento = 0;
                saldocliente = 0;
                incassosospesi = 0;
                string gtip = "";
                sclientePCX = "";
                if (stampato == true)
                {
                    sclientePCX = dt_testata["DescrizionePrenotazione"].ToString();
                    if (dt_testata["Gruppo"] != DBNull.Value)
                    {
                        // The group code is trimmed and left-padded with zeros to six characters,
                        // so "4521" becomes "004521". A DDT prints it once, above its first row.
                        gtip = dt_testata["Gruppo"] == "" ? "" : dt_testata["Gruppo"].ToString().Trim().PadLeft(6, '0');
                    }
                    scodicepartite = dt_testata["codice_cliente"] == DBNull.Value ? "" : dt_testata["codice_cliente"].ToString();

                    // causaleValorizzato decides whether a DDT or return shows prices: a null
                    // DDTVal counts as valued, S or V count as valued, and any other value counts
                    // as unvalued. The check after the payment block then forces it true for every
                    // other code and for returns under Interfaccia_Maestrale.
                    if (quale_stampa == 1013 || quale_stampa == 1010)
                    {
                        causaleValorizzato = dt_testata["DDT_VALORIZZATO"] == DBNull.Value ? true : dt_testata["DDT_VALORIZZATO"].ToString() == "S" ? true : dt_testata["DDT_VALORIZZATO"].ToString() == "V" ? true : false;
                        scausale = dt_testata["causaleDDT"] == DBNull.Value ? "" : dt_testata["causaleDDT"].ToString();
                        // due is the section code handed to StampaTestataDocumento. It becomes
                        // Sezionale_Corrispettivo for non-resaleable D or F documents under
                        // Interfaccia_Maestrale, and, in the payment block, for S documents when
                        // that interface is off.
                        if (GestioneApplicazione.Cl_Applicazione.Interfaccia_Maestrale == true && dt_testata["RESO_RIVENDIBILE"].ToString() == "N")
                        {
                            if (dt_testata["TIPODOCUMENTO"].ToString() == "D" || dt_testata["TIPODOCUMENTO"].ToString() == "F")
                            {
                                due = GestioneApplicazione.Cl_Applicazione.Obj_vendita.Sezionale_Corrispettivo;
                            }
                        }
                        // For three specific causale codes, the DDT gets a two-line consignment
                        // notice held in Descrizuib and pridest, unless a Societa test or REGGIANA
                        // excludes it. Any other causale leaves both empty.
                        if (scausale.Trim() != "" && GestioneApplicazione.Cl_Applicazione.Societa.ToUpper().IndexOf("MARCHI") < 0 && GestioneApplicazione.Cl_Applicazione.REGGIANA != true)
                        {
                            if (scausale == "CT01")
                            {
                                Descrizuib = "Consegna in nome e conto di UNILEVER IT.MKT OPERATIONS SRL";
                                pridest = "Via P. di Dono 3/A 00142 ROMA (RM) ";

                            }
                            else if (scausale == "CTIG")
                            {
                                Descrizuib = "Consegna in nome e per conto di DISTRIBUZIONE ESEMPIO SpA";
                                pridest = "          P.iva 00000000000";
                            }
                            else if (scausale == "CT05")
                            {
                                Descrizuib = "Merce consegnata per conto di Froneri Italy S.r.l. ";
                                pridest = "Via Bernini 32/A, 43126 Parma (PR) P.IVA 09636960966";
                            }
                        }

                        // The notice adds 4 lines to the estimate only when both of its parts are
                        // set.
                        if (Descrizuib != "" && pridest != "")
                        {
                            numero_registri = numero_registri + 4;
                        }

                    }
                    // Payment data is loaded for invoices, deferred invoices, receipts, orders and
                    // credit notes. For DDTs, returns and 1014 it is loaded only in the listed
                    // Societa or interface configurations.
                    if ((quale_stampa == 1016 || quale_stampa == 1015 || quale_stampa == 1012 || quale_stampa == 1011 || quale_stampa == 600 || ((quale_stampa == 1013 || quale_stampa == 1010 || quale_stampa == 1014) && (GestioneApplicazione.Cl_Applicazione.Societa.ToUpper().IndexOf("UNIONGEL") >= 0 || GestioneApplicazione.Cl_Applicazione.Societa.ToUpper().IndexOf("MARCHI") >= 0 || GestioneApplicazione.Cl_Applicazione.REGGIANA || GestioneApplicazione.Cl_Applicazione.Societa.ToUpper().IndexOf("RUGIADA") >= 0 || GestioneApplicazione.Cl_Applicazione.Bontal || GestioneApplicazione.Cl_Applicazione.InterfacciaM2 || GestioneApplicazione.Cl_Applicazione.Interfaccia_Maestrale))))
                    {
                        // The header's INCASSATO is only a starting value that the partite loop
                        // may overwrite; under SOFTEVOLUTION it starts from 0.
                        incassodocumento = dt_testata["INCASSATO"] == DBNull.Value ? 0 : Convert.ToDouble(dt_testata["INCASSATO"].ToString());
                        if (GestioneApplicazione.Cl_Applicazione.SOFTEVOLUTION == true)
                        {
                            incassodocumento = 0;
                        }
                        despag = dt_testata["DesPag"] == DBNull.Value ? "" : dt_testata["DesPag"].ToString().Trim();
                        siban = dt_testata["Iban"] == DBNull.Value ? "" : dt_testata["Iban"].ToString().Trim();
                        string tipo1;
                        tipo1 = "";
                        // tipo1 rebuilds the document-type prefix used in partite.NUMERODOC: F
                        // gives FATA, E gives FATDIF, N gives NC, S gives Scontrino and D gives
                        // DDT. Any other type leaves the prefix empty.
                        if (dt_testata["TIPODOCUMENTO"].ToString() == "F")
                        {
                            tipo1 = tipo1 + "FATA";
                        }
                        else if (dt_testata["TIPODOCUMENTO"].ToString() == "E")
                        {
                            tipo1 = tipo1 + "FATDIF";
                        }
                        else if (dt_testata["TIPODOCUMENTO"].ToString() == "N")
                        {
                            tipo1 = tipo1 + "NC";
                        }
                        else if (dt_testata["TIPODOCUMENTO"].ToString() == "S")
                        {
                            tipo1 = tipo1 + "Scontrino";
                        }
                        else if (dt_testata["TIPODOCUMENTO"].ToString() == "D")
                        {
                            tipo1 = tipo1 + "DDT";
                        }
                        string filtro = " AND Tipo='0'";
                        if (GestioneApplicazione.Cl_Applicazione.SOFTEVOLUTION == true)
                        {
                            filtro = "";
                        }
                        if (GestioneApplicazione.Cl_Applicazione.Interfaccia_Maestrale == true && dt_testata["RESO_RIVENDIBILE"].ToString() == "N")
                        {
                            if (dt_testata["TIPODOCUMENTO"].ToString() == "D" || dt_testata["TIPODOCUMENTO"].ToString() == "F")
                            {

                                due = GestioneApplicazione.Cl_Applicazione.Obj_vendita.Sezionale_Corrispettivo;

                            }
                        }
                        if (dt_testata["TIPODOCUMENTO"].ToString() == "S" && (GestioneApplicazione.Cl_Applicazione.Interfaccia_Maestrale == false))
                        {
                            due = GestioneApplicazione.Cl_Applicazione.Obj_vendita.Sezionale_Corrispettivo;

                        }
                        // Customer entries are matched on the trimmed CLIENTE_FATTURA from the
                        // header, not on codice_cliente.
                        MyDatabase.mycommand_inc.Parameters.Clear();
                        MyDatabase.mycommand_inc.Parameters.AddWithValue("@cliente", dt_testata["CLIENTE_FATTURA"].ToString().Trim());
                        MyDatabase.mycommand_inc.CommandText = "select * from partite where trim(CLIENTE) = @cliente and tipo='0' " + filtro + "";

                        SqliteDataReader myread = MyDatabase.mycommand_inc.ExecuteReader();
                        // An entry matches when it has the same date as Data_Consegna, a
                        // Tipoincasso1 other than T, and NUMERODOC equal to prefix\terminal\number
                        // (for example FATA\7\45 for invoice 45 on terminal 7); it sets
                        // incassodocumento. Every other entry adds IMPORTO to saldocliente and
                        // subtracts TOTALEINCASSO unless its Tipoincasso1 is T. Separately,
                        // entries not marked T whose giorniritardo is not 99 add TOTALEINCASSO to
                        // incassosospesi, including the matching one.
                        while (myread.Read())
                        {
                            if (myread["DataDoc"].ToString() == dt_testata["Data_Consegna"].ToString() && myread["Tipoincasso1"].ToString() != "T" && myread["NUMERODOC"].ToString() == tipo1 + "\\" + GestioneApplicazione.Cl_Applicazione.Codice_terminale + "\\" + dt_testata["NUMERODOCUMENTO"].ToString())
                            {
                                incassodocumento = Convert.ToDouble(myread["TOTALEINCASSO"].ToString());
                            }
                            else
                            {
                                saldocliente = saldocliente + Convert.ToDouble(myread["IMPORTO"].ToString());
                                if (myread["Tipoincasso1"].ToString() != "T") saldocliente = saldocliente - Convert.ToDouble(myread["TOTALEINCASSO"].ToString());
                            }
                            if (myread["giorniritardo"].ToString() != "99" && myread["Tipoincasso1"].ToString() != "T")
                            {
                                incassosospesi = incassosospesi + Convert.ToDouble(myread["TOTALEINCASSO"].ToString());
                            }

                        }
                        myread.Close();
                    }
                    // Every code other than DDTs and returns is always valued, and so are returns
                    // under Interfaccia_Maestrale. Only DDTs, and returns without that interface,
                    // can stay unvalued.
                    if ((quale_stampa != 1010 && quale_stampa != 1013) || (quale_stampa == 1010 && (GestioneApplicazione.Cl_Applicazione.Interfaccia_Maestrale == true)))
                    {
                        causaleValorizzato = true;
                    }





                    // irighe counts written lines for the page-break checks. It restarts at 0
                    // before StampaTestataDocumento writes the header using the valuation flag and
                    // due.
                    irighe = 0;
                    StampaTestataDocumento(quale_stampa, causaleValorizzato, due);
                    // The first pass over the rows only feeds Calcola_ImponibiliIva, which fills
                    // list_imponibili with the per-rate figures; nothing is printed in this pass.
                    while (dt_righe.Read() == true)
                    {
                        Calcola_ImponibiliIva(dt_righe, quale_stampa);
                    }
                    for (int primo = 0; primo <= list_imponibili.Count - 1; primo++)
                    {
                        // Each taxable amount is rounded to cents with decimal.Round, which rounds
                        // halves to even: 10.125 becomes 10.12 and 10.135 becomes 10.14. VAT is
                        // then recomputed from the rounded figure plus the entry's Rivalsaiva and
                        // passed through arrotondaiva; for example, 22% of 100.00 with no rivalsa
                        // passes 22 to it.
                        list_imponibili[primo].Imponibile = Convert.ToDouble(decimal.Round(Convert.ToDecimal(list_imponibili[primo].Imponibile), 2));

                        list_imponibili[primo].Iva = GestioneApplicazione.Cl_Ordine.arrotondaiva((list_imponibili[primo].PercIva * list_imponibili[primo].Imponibile / 100) + list_imponibili[primo].Rivalsaiva);
                    }
                    // The summary is written back to the header row, one list entry per
                    // IMPONIBILEn, Percivan and ivan column group. Only the first three entries
                    // are stored, and missing second and third groups are set to zero. Values are
                    // concatenated into the SQL text with any decimal comma replaced by a dot, so
                    // 12,5 formatted under an Italian culture is written as 12.5.
                    MyDatabase.mycommand_inc.Parameters.Clear();
                    MyDatabase.mycommand_inc.Parameters.AddWithValue("@numero", numero_ordine);
                    if (storico == true)
                    {
                        if (list_imponibili.Count > 0)
                        {
                            MyDatabase.mycommand_inc.CommandText = "UPDATE Testata_Ordine_sto set IMPONIBILE1=" + list_imponibili[0].Imponibile.ToString().Replace(",", ".") + " , Perciva1=" + list_imponibili[0].PercIva.ToString().Replace(",", ".") + " ,iva1 = " + list_imponibili[0].Iva.ToString().Replace(",", ".") + " where numeroordine=@numero";
                            MyDatabase.mycommand_inc.ExecuteNonQuery();

                        }
                        if (list_imponibili.Count > 1)
                        {
                            MyDatabase.mycommand_inc.CommandText = "UPDATE Testata_Ordine_sto set IMPONIBILE2=" + list_imponibili[1].Imponibile.ToString().Replace(",", ".") + " , Perciva2=" + list_imponibili[1].PercIva.ToString().Replace(",", ".") + " ,iva2 = " + list_imponibili[1].Iva.ToString().Replace(",", ".") + " where numeroordine=@numero";

                        }
                        else
                        {
                            MyDatabase.mycommand_inc.CommandText = "UPDATE Testata_Ordine_sto set IMPONIBILE2=0, Perciva2=0 , iva2=0 where numeroordine=@numero";
                        }
                        MyDatabase.mycommand_inc.ExecuteNonQuery();
                        if (list_imponibili.Count > 2)
                        {
                            MyDatabase.mycommand_inc.CommandText = "UPDATE Testata_Ordine_sto set IMPONIBILE3=" + list_imponibili[2].Imponibile.ToString().Replace(",", ".") + " , Perciva3=" + list_imponibili[2].PercIva.ToString().Replace(",", ".") + " ,iva3 = " + list_imponibili[2].Iva.ToString().Replace(",", ".") + " where numeroordine=@numero";

                        }
                        else
                        {
                            MyDatabase.mycommand_inc.CommandText = "UPDATE Testata_Ordine_sto set IMPONIBILE3=0, Perciva3=0 , iva3 = 0 where numeroordine=@numero";
                        }
                        MyDatabase.mycommand_inc.ExecuteNonQuery();
                    }
                    else
                    {
                        MyDatabase.mycommand_inc.CommandText = "UPDATE Testata_Ordine  set IMPONIBILE1=" + list_imponibili[0].Imponibile.ToString().Replace(",", ".") + " , Perciva1=" + list_imponibili[0].PercIva.ToString().Replace(",", ".") + " ,iva1 = " + list_imponibili[0].Iva.ToString().Replace(",", ".") + " where numeroordine=@numero";
                        MyDatabase.mycommand_inc.ExecuteNonQuery();
                        if (list_imponibili.Count > 1)
                        {
                            MyDatabase.mycommand_inc.CommandText = "UPDATE Testata_Ordine  set IMPONIBILE2=" + list_imponibili[1].Imponibile.ToString().Replace(",", ".") + " , Perciva2=" + list_imponibili[1].PercIva.ToString().Replace(",", ".") + " ,iva2 = " + list_imponibili[1].Iva.ToString().Replace(",", ".") + " where numeroordine=@numero";

                        }
                        else
                        {
                            MyDatabase.mycommand_inc.CommandText = "UPDATE Testata_Ordine  set IMPONIBILE2=0, Perciva2=0 , iva2=0 where numeroordine=@numero";
                        }
                        MyDatabase.mycommand_inc.ExecuteNonQuery();
                        if (list_imponibili.Count > 2)
                        {
                            MyDatabase.mycommand_inc.CommandText = "UPDATE Testata_Ordine  set IMPONIBILE3=" + list_imponibili[2].Imponibile.ToString().Replace(",", ".") + " , Perciva3=" + list_imponibili[2].PercIva.ToString().Replace(",", ".") + " ,iva3 = " + list_imponibili[2].Iva.ToString().Replace(",", ".") + " where numeroordine=@numero";

                        }
                        else
                        {
                            MyDatabase.mycommand_inc.CommandText = "UPDATE Testata_Ordine  set IMPONIBILE3=0, Perciva3=0 , iva3 = 0 where numeroordine=@numero";
                        }
                        MyDatabase.mycommand_inc.ExecuteNonQuery();

                    }
                    // Both readers are reopened by re-running mycommand2 and mycommand. These
                    // commands still hold the row and header queries because the updates above
                    // used mycommand_inc. The header must be Read again so that field access works
                    // during the printing pass.
                    dt_righe.Close();
                    dt_righe = MyDatabase.mycommand2.ExecuteReader();
                    dt_testata.Close();
                    dt_testata = MyDatabase.mycommand.ExecuteReader();
                    dt_testata.Read();
                    // primoscr turns true when a row has an article-master description and selects
                    // the code-plus-description layout. la counts lotless-row and lot advances
                    // across the whole document. scritto records that an extra line already moved
                    // offset for the current row.
                    primoscr = false;
                    la = 0;
                    scritto = false;
                    // calcocollo is the whole number of cartons for the current row under
                    // Interfaccia_Maestrale; the consignee DDT prints it in the carton column.
                    decimal calcocollo = 0;
                    while (dt_righe.Read() == true)
                    {
                        scritto = false;
                        bool primo_lotto = true;
                        art_for = "";
                        // Under Interfaccia_Maestrale the lot query leaves out articles whose
                        // FlagPubbl is N.
                        if (GestioneApplicazione.Cl_Applicazione.Interfaccia_Maestrale)
                        {
                            art_for = " AND trim(CODICE_ARTICOLO_ORDINE) not in ( select trim(Codice) from Articoli where FlagPubbl ='N' )";
                        }
                        // In these configurations padmarchi takes the article's own UM; for one
                        // Societa value, any unit other than KG is shown as PZ.
                        if (GestioneApplicazione.Cl_Applicazione.SOFTEVOLUTION == true || GestioneApplicazione.Cl_Applicazione.InterfacciaM2 == true || GestioneApplicazione.Cl_Applicazione.Societa.ToUpper().IndexOf("RUGIADA") >= 0 || GestioneApplicazione.Cl_Applicazione.Societa.ToUpper().IndexOf("MARCHI") >= 0 || GestioneApplicazione.Cl_Applicazione.REGGIANA == true)
                        {
                            padmarchi = dt_righe["Umart"].ToString();
                        }
                        if (GestioneApplicazione.Cl_Applicazione.Societa.ToUpper().IndexOf("RUGIADA") >= 0 && padmarchi.ToUpper() != "KG")
                        {
                            padmarchi = "PZ";
                        }

                        // Under Interfaccia_Maestrale, a row whose code starts with 5, P or C
                        // turns on the certification lines printed at the end of the document.
                        if (GestioneApplicazione.Cl_Applicazione.Interfaccia_Maestrale == true)
                        {
                            if (dt_righe["CODICE_ARTICOLO_ORDINE"].ToString().StartsWith("5") || dt_righe["CODICE_ARTICOLO_ORDINE"].ToString().StartsWith("P") || dt_righe["CODICE_ARTICOLO_ORDINE"].ToString().StartsWith("C"))
                            {
                                stampaDicituraUmbro = true;
                            }
                            codicecauzione = dt_righe["codicecauzione"] == DBNull.Value ? "" : dt_righe["codicecauzione"].ToString();
                            if (GestioneApplicazione.Cl_Applicazione.Interfaccia_Maestrale == true)
                            {
                                // Cartons are the whole part of quantity divided by QxC_ordine,
                                // with a minimum of 1. Examples: 25 pieces at 6 per carton give
                                // Truncate(4.17) = 4; 3 pieces at 6 give 0, raised to 1; a QxC of
                                // 0 gives 0, raised to 1. totcollipiede adds calcocollo when QxC
                                // is positive and adds 1 otherwise.
                                calcocollo = Convert.ToDecimal(dt_righe["QxC_ordine"].ToString()) != 0 ? Math.Truncate(Convert.ToDecimal(dt_righe["quantita_ordine"].ToString()) / Convert.ToDecimal(dt_righe["QxC_ordine"].ToString())) : 0;
                                if (calcocollo <= 0)
                                {
                                    calcocollo = 1;
                                }
                                if (Convert.ToDouble(dt_righe["QxC_ordine"].ToString()) > 0)
                                {
                                    totcollipiede = totcollipiede + calcocollo;
                                }
                                else
                                {
                                    totcollipiede = totcollipiede + 1;
                                }
                                // With Gestioneconsegnatari the UM column shows CFZ from this row
                                // onward.
                                if (GestioneApplicazione.Cl_Applicazione.Gestioneconsegnatari == true)
                                {
                                    padmarchi = "CFZ";
                                }
                            }
                            else if (Convert.ToDouble(dt_righe["ETTOLITRI"].ToString()) > 0)
                            {
                                totcollipiede = totcollipiede + Math.Truncate(Convert.ToDecimal(dt_righe["quantita_ordine"].ToString()) / Convert.ToDecimal(dt_righe["ETTOLITRI"].ToString()));
                            }
                            // Consignee DDTs also add each row's costoPZ to Totcosto, counting
                            // null as 0.
                            if (GestioneApplicazione.Cl_Applicazione.Gestioneconsegnatari == true && quale_stampa == 1013)
                            {
                                Totcosto = Totcosto + Convert.ToDouble(dt_righe["costoPZ"] == DBNull.Value ? "0" : dt_righe["costoPZ"].ToString());
                            }
                        }
                        // Lots are looked up per row by document number and trimmed article code,
                        // skipping empty lot codes and zero quantities. The reader is closed
                        // before the loop moves to the next row.
                        MyDatabase.mycommand_inc.Parameters.Clear();
                        MyDatabase.mycommand_inc.Parameters.AddWithValue("@numero", numero_ordine);
                        MyDatabase.mycommand_inc.Parameters.AddWithValue("@articolo", dt_righe["CODICE_ARTICOLO_ORDINE"].ToString());
                        if (storico == true)
                        {
                            MyDatabase.mycommand_inc.CommandText = "SELECT * FROM RIGHE_ORDINI_LOTTI_STO where NumeroOrdine =@numero AND trim(CODICE_ARTICOLO_ORDINE) = @articolo and lotto<>'' and quantita <>0" + art_for;
                        }
                        else
                        {
                            MyDatabase.mycommand_inc.CommandText = "SELECT * FROM RIGHE_ORDINI_LOTTI where NumeroOrdine =@numero AND trim(CODICE_ARTICOLO_ORDINE) = @articolo and lotto <>''  and quantita <>0" + art_for;

                        }
                        dt_lotti = MyDatabase.mycommand_inc.ExecuteReader();
                        // ETTOLITRI formatted with no decimals, so 12 gives "12" and 12.6 gives
                        // "13". A value of "0" suppresses the tastap lines written under the item.
                        tastap = String.Format("{0:f0}", Convert.ToDouble(dt_righe["ETTOLITRI"].ToString()));

                        // Lots are never printed for bookings (1017) or orders (600). For returns
                        // (1010) they print only for two specific customer codes. stampa_lotti
                        // also requires the lot reader to have rows.
                        bool ignorestampalotti = false;
                        if (quale_stampa == 1017)
                        {
                            ignorestampalotti = true;
                        }
                        if (quale_stampa == 600)
                        {
                            ignorestampalotti = true;
                        }
                        if (quale_stampa == 1010)
                        {
                            if (dt_testata["codice_cliente"].ToString() == "90100042" || dt_testata["codice_cliente"].ToString() == "90101380")
                            {
                                ignorestampalotti = false;
                            }
                            else
                            {
                                ignorestampalotti = true;
                            }
                        }
                        bool stampa_lotti = dt_lotti.HasRows && ignorestampalotti == false;
                        Descrizs = dt_righe["DES_ART_ART"] != DBNull.Value ? dt_righe["DES_ART_ART"].ToString() : dt_righe["DESCRIZIONE_ARTICOLO_ORDINE"].ToString();

                        Descrizs_riga2 = "";

                        // primawrite becomes true once the rows read so far reach the estimated
                        // line count, stays true for the rest of the document, and is passed to
                        // every page-break check.
                        conta_righe = conta_righe + 1;
                        if (conta_righe >= numero_registri)
                        {
                            primawrite = true;
                        }
                        // Before the first printed row, a DDT with a customer group prints the
                        // group code. Otherwise, on Watt_Desktop, a header with a NumeroOrdRif
                        // prints the receipt number, and errors while writing it are ignored. In
                        // both cases the line appears only once.
                        if (gtip != "" && quale_stampa == 1013 && gtip != "" && stampa_codice_cliente)
                        {
                            irighe = irighe + 1;
                            myFile.WriteLine("TEXT 7 0 28 " + offset + " Codice Unilever: " + gtip.PadRight(6, '0') + Convert.ToChar(13));
                            offset = offset + 22;
                            stampa_codice_cliente = false;
                        }
                        else if (dt_testata["NumeroOrdRif"] != DBNull.Value && (dt_testata["NumeroOrdRif"].ToString() ?? "") != "" && GestioneApplicazione.Cl_Applicazione.Watt_Desktop && stampa_codice_cliente)
                        {
                            try
                            {
                                irighe = irighe + 1;
                                myFile.WriteLine("TEXT 7 0 28 " + offset.ToString() + " NUMERO SCONTRINO : " + dt_testata["NumeroOrdRif"].ToString());
                                offset = offset + 22;
                                stampa_codice_cliente = false;
                            }
                            catch (Exception ex)
                            {
                            }
                        }
                        // Rows whose paid plus free quantity is not positive print nothing and
                        // only close their lot reader.
                        if (Convert.ToDouble(dt_righe["quantita_ordine"].ToString()) + Convert.ToDouble(dt_righe["quantita_omaggio_ordine"].ToString()) > 0)
                        {
                            irighe = irighe + 1;
                            f_verifica_saltoPaginaDocumento(tot_righedoc, quale_stampa, dt_testata, causaleValorizzato, primawrite, due);

                            // prz_precedente keeps this row's unit price so the free goods below
                            // can be valued with it.
                            prz_precedente = Convert.ToDouble(dt_righe["prezzo_unitario_ordine"].ToString());
                            totqta = totqta + Convert.ToDouble(dt_righe["quantita_ordine"].ToString()) + Convert.ToDouble(dt_righe["quantita_omaggio_ordine"].ToString());
                            if (Convert.ToDouble(dt_righe["quantita_ordine"].ToString()) != 0)
                            {
                                // siva1 takes the first VAT rate met on a row with paid quantity,
                                // and siva2 takes the latest different one. Discounts of rows at
                                // siva1 go to the ...Iva1 totals and all others go to the ...Iva2
                                // totals, so with three rates the second and third are summed
                                // together.
                                if (siva1 == "")
                                {
                                    siva1 = dt_righe["iva"].ToString();
                                }
                                else if (dt_righe["iva"].ToString() != siva1)
                                {
                                    siva2 = dt_righe["iva"].ToString();
                                }

                                if (dt_righe["iva"].ToString() == siva1)
                                {
                                    GestioneApplicazione.Cl_Ordine.F_calcola_scontiIva(dt_righe, ref ds, ref dt);
                                    Totscoiva1Prom1 = Totscoiva1Prom1 + ds;
                                    Totscoiva1Age = Totscoiva1Age + dt;
                                }
                                else
                                {
                                    GestioneApplicazione.Cl_Ordine.F_calcola_scontiIva(dt_righe, ref ee, ref ev);
                                    Totscoiva2Prom1 = Totscoiva2Prom1 + ee;
                                    Totscoiva2Age = Totscoiva2Age + ev;

                                }
                                // Row marker in the first column: R for DDTs of a grouped customer
                                // whose causale is CT01, V otherwise.
                                if (gtip != "" && quale_stampa == 1013 && scausale == "CT01")
                                {
                                    myFile.WriteLine("TEXT 7 0 5 " + offset + " R" + Convert.ToChar(13));
                                }
                                else
                                {
                                    myFile.WriteLine("TEXT 7 0 5 " + offset + " V" + Convert.ToChar(13));
                                }
                                if (dt_righe["DES_ART_ART"] != DBNull.Value)
                                {
                                    Descrizs = dt_righe["DES_ART_ART"].ToString();
                                    primoscr = true;
                                }
                                else
                                {
                                    Descrizs = dt_righe["descrizione_articolo_ordine"].ToString();
                                }
                                // The valued layout covers invoices, receipts, deferred invoices,
                                // orders, credit notes, and DDTs or returns with
                                // causaleValorizzato. It shortens the description with f_30 to 25,
                                // or on Watt_Desktop splits it after 23 characters and puts the
                                // text from index 24 on a second line; a 30-character description
                                // gives 23 and 6. Unvalued documents under Interfaccia_Maestrale
                                // split at 38 instead, so 50 characters give 38 and 12.
                                if (quale_stampa == 1012 || quale_stampa == 1015 || ((quale_stampa == 1013 || quale_stampa == 1010) && causaleValorizzato) || quale_stampa == 1011 || quale_stampa == 600 || quale_stampa == 1016)
                                {
                                    if (GestioneApplicazione.Cl_Applicazione.Watt_Desktop == false)
                                    {
                                        Descrizs = f_30(Descrizs, 25);

                                    }
                                    else
                                    {
                                        if (Descrizs.Length > 23)
                                        {
                                            Descrizs_riga2 = Descrizs.Substring(24, Descrizs.Length - 24);
                                            Descrizs = Descrizs.Substring(0, 23);
                                        }
                                    }
                                }
                                else
                                {
                                    if (GestioneApplicazione.Cl_Applicazione.Interfaccia_Maestrale == true)
                                    {
                                        if (Descrizs.Length > 38)
                                        {
                                            Descrizs_riga2 = Descrizs.Substring(38, Descrizs.Length - 38);
                                            Descrizs = Descrizs.Substring(0, 38);
                                        }

                                    }
                                }


                                // Article codes are cut to fit the code column. On Watt_Desktop,
                                // codes of 13 or more characters lose their first six, and
                                // anything still longer than 7 is cut to 7. Example: a
                                // 15-character code keeps the characters at indexes 6 to 12.
                                if (primoscr == true)
                                {
                                    art = dt_righe["Codice_Articolo_Ordine"].ToString();
                                    if (GestioneApplicazione.Cl_Applicazione.Watt_Desktop && art.Length >= 13)
                                    {
                                        art = art.Substring(6, art.Length - 6);
                                    }
                                    if (art.Length > 7)
                                    {
                                        art = art.Substring(0, 7);
                                    }
                                    myFile.WriteLine("TEXT 7 0 28 " + offset + " " + art + Convert.ToChar(13));
                                    myFile.WriteLine("TEXT 7 0 " + offsetcorpo + " " + offset + " " + Descrizs + "" + Convert.ToChar(13));
                                }
                                else
                                {
                                    myFile.WriteLine("TEXT 7 0 28 " + offset + " " + Descrizs + "" + Convert.ToChar(13));
                                }
                                // Column positions depend on the layout: valued documents put UM
                                // at 403 and quantity at 440, and unvalued ones put them at 710
                                // and 645, matching the two header variants.
                                if (quale_stampa == 1012 || quale_stampa == 1015 || ((quale_stampa == 1013 || quale_stampa == 1010) && causaleValorizzato) || quale_stampa == 1011 || quale_stampa == 600 || quale_stampa == 1016)
                                {


                                    myFile.WriteLine("TEXT 7 0 403 " + offset + " " + padmarchi + Convert.ToChar(13));
                                }
                                else
                                {
                                    myFile.WriteLine("TEXT 7 0 710 " + offset + " " + padmarchi + Convert.ToChar(13));
                                }

                                if (quale_stampa == 1012 || quale_stampa == 1015 || ((quale_stampa == 1013 || quale_stampa == 1010) && causaleValorizzato) || quale_stampa == 1011 || quale_stampa == 600 || quale_stampa == 1016)
                                {
                                    myFile.WriteLine("TEXT 7 0 440 " + offset + " " + Convert.ToDouble(dt_righe["quantita_ordine"].ToString()).ToString().PadLeft(4, ' ') + "" + Convert.ToChar(13));
                                }
                                else
                                {
                                    myFile.WriteLine("TEXT 7 0 645 " + offset + " " + Convert.ToDouble(dt_righe["quantita_ordine"].ToString()).ToString().PadLeft(4, ' ') + "" + Convert.ToChar(13));
                                }
                                if (quale_stampa == 1012 || quale_stampa == 1015 || ((quale_stampa == 1013 || quale_stampa == 1010) && causaleValorizzato) || quale_stampa == 1011 || quale_stampa == 600 || quale_stampa == 1016)
                                {
                                    // For some Societa values the price column shows
                                    // f_imp(dt_righe) formatted with Decimali decimals, instead of
                                    // the stored unit price with two decimals.
                                    if (GestioneApplicazione.Cl_Applicazione.Societa.ToUpper().IndexOf("LDG") >= 0 || GestioneApplicazione.Cl_Applicazione.Societa.ToUpper().IndexOf("UNIONGEL") >= 0 || GestioneApplicazione.Cl_Applicazione.Societa.ToUpper().IndexOf("RUGIADA") >= 0)
                                    {
                                        myFile.WriteLine("TEXT 7 0 488 " + offset + "  " + string.Format("{0:f" + GestioneApplicazione.Cl_Applicazione.Decimali.ToString() + "}", f_imp(dt_righe)) + "" + Convert.ToChar(13));
                                    }
                                    else
                                    {
                                        myFile.WriteLine("TEXT 7 0 488 " + offset + " " + string.Format("{0:f2}", Convert.ToDouble(dt_righe["prezzo_unitario_ordine"].ToString())).PadLeft(6, ' ') + "" + Convert.ToChar(13));
                                    }
                                    // Discount column at 550. When there is a first discount, the
                                    // listed companies leave the column blank and the others print
                                    // scontop1. Without a first discount, only the remaining
                                    // companies print the sum of discounts 2 to 4, and only when
                                    // it is positive; for example, 5 + 3 + 0 shows 8.00.
                                    if (Convert.ToDouble(dt_righe["scontop1_ordine"].ToString()) != 0)
                                    {
                                        if (GestioneApplicazione.Cl_Applicazione.Societa.ToUpper().IndexOf("LDG") >= 0 || GestioneApplicazione.Cl_Applicazione.Societa.ToUpper().IndexOf("UNIONGEL") >= 0 || GestioneApplicazione.Cl_Applicazione.Societa.ToUpper().IndexOf("RUGIADA") >= 0)
                                        {
                                            myFile.WriteLine("TEXT 7 0 550 " + offset + " " + "".PadLeft(6, ' ') + Convert.ToChar(13));
                                        }
                                        else
                                        {
                                            myFile.WriteLine("TEXT 7 0 550 " + offset + " " + string.Format("{0:f2}", Convert.ToDouble(dt_righe["scontop1_ordine"].ToString())).PadLeft(6, ' ') + "" + Convert.ToChar(13));
                                        }
                                    }
                                    else
                                    {
                                        if (GestioneApplicazione.Cl_Applicazione.Societa.ToUpper().IndexOf("LDG") >= 0 || GestioneApplicazione.Cl_Applicazione.Societa.ToUpper().IndexOf("UNIONGEL") >= 0 || GestioneApplicazione.Cl_Applicazione.REGGIANA == true || GestioneApplicazione.Cl_Applicazione.Societa.ToUpper().IndexOf("MARCHI") >= 0 || GestioneApplicazione.Cl_Applicazione.Societa.ToUpper().IndexOf("RUGIADA") >= 0)
                                        {
                                            myFile.WriteLine("TEXT 7 0 550 " + offset + " " + " ".PadLeft(6, ' ') + Convert.ToChar(13));

                                        }
                                        else
                                        {
                                            if (GestioneApplicazione.Cl_Applicazione.Societa.ToUpper().IndexOf("LDG") < 0 && GestioneApplicazione.Cl_Applicazione.Societa.ToUpper().IndexOf("UNIONGEL") < 0 && GestioneApplicazione.Cl_Applicazione.REGGIANA != true && GestioneApplicazione.Cl_Applicazione.Societa.ToUpper().IndexOf("MARCHI") < 0 && GestioneApplicazione.Cl_Applicazione.Societa.ToUpper().IndexOf("RUGIADA") < 0)
                                            {
                                                if ((Convert.ToDouble(dt_righe["scontop2_ordine"].ToString()) + Convert.ToDouble(dt_righe["scontop3_ordine"].ToString()) + Convert.ToDouble(dt_righe["scontop4_ordine"].ToString()) > 0))
                                                {
                                                    myFile.WriteLine("TEXT 7 0 550 " + offset + " " + string.Format("{0:f2}", Convert.ToDouble(dt_righe["scontop2_ordine"].ToString()) + Convert.ToDouble(dt_righe["scontop3_ordine"].ToString()) + Convert.ToDouble(dt_righe["scontop4_ordine"].ToString())).PadLeft(6, ' ') + "" + Convert.ToChar(13));
                                                }
                                            }

                                        }
                                    }
                                    // calcola_Sconti_Brabero fills sc1 to sc4 by reference; only
                                    // sc4 is printed, as the row amount in the 610 column.
                                    GestioneApplicazione.Cl_Ordine.calcola_Sconti_Brabero(dt_righe, ref sc1, ref sc2, ref sc3, ref sc4, quale_stampa, false);
                                    myFile.WriteLine("TEXT 7 0 610 " + offset + " " + string.Format("{0:f2}", sc4).PadLeft(8, ' ') + "" + Convert.ToChar(13));

                                    myFile.WriteLine("TEXT 7 0 713 " + offset + " " + dt_righe["IVA"].ToString() + "" + Convert.ToChar(13));

                                    // For the remaining companies, the item is followed by a line
                                    // advance. With Bontal this happens only when the row has both
                                    // paid and free quantity. Unless Bontal is set, a tastap other
                                    // than 0 is written on that new line, at 590 for DDTs and at
                                    // 403 otherwise.
                                    if (GestioneApplicazione.Cl_Applicazione.Societa.ToUpper().IndexOf("LDG") < 0 && GestioneApplicazione.Cl_Applicazione.Societa.ToUpper().IndexOf("UNIONGEL") < 0 && GestioneApplicazione.Cl_Applicazione.Societa.ToUpper().IndexOf("MARCHI") < 0 && GestioneApplicazione.Cl_Applicazione.REGGIANA != true && GestioneApplicazione.Cl_Applicazione.Societa.ToUpper().IndexOf("RUGIADA") < 0)
                                    {
                                        if (GestioneApplicazione.Cl_Applicazione.Bontal == false || (GestioneApplicazione.Cl_Applicazione.Bontal && Convert.ToDouble(dt_righe["quantita_ordine"].ToString()) != 0 && Convert.ToDouble(dt_righe["quantita_omaggio_ordine"].ToString()) != 0))
                                        {
                                            offset = offset + 22;
                                            if (tastap != "0" && GestioneApplicazione.Cl_Applicazione.Societa.ToUpper().IndexOf("RUGIADA") < 0 && GestioneApplicazione.Cl_Applicazione.Societa.ToUpper().IndexOf("MARCHI") < 0 && GestioneApplicazione.Cl_Applicazione.REGGIANA != true && GestioneApplicazione.Cl_Applicazione.Bontal != true && GestioneApplicazione.Cl_Applicazione.Societa.ToUpper().IndexOf("UNIONGEL") < 0)
                                            {
                                                if (quale_stampa == 1013)
                                                {
                                                    myFile.WriteLine("TEXT 7 0 590 " + offset + " " + tastap + "" + Convert.ToChar(13));
                                                }
                                                else
                                                {
                                                    myFile.WriteLine("TEXT 7 0 403 " + offset + " " + tastap + "" + Convert.ToChar(13));
                                                }

                                            }
                                        }

                                    }
                                }


                            }
                            // DDTs and bookings outside the listed configurations write the carton
                            // column at 590: the carton count (blank when 0) with
                            // Gestioneconsegnatari, otherwise tastap.
                            if (quale_stampa == 1013 || quale_stampa == 1017)
                            {
                                if (GestioneApplicazione.Cl_Applicazione.SOFTEVOLUTION == false && GestioneApplicazione.Cl_Applicazione.Societa.ToUpper().IndexOf("RUGIADA") < 0 && GestioneApplicazione.Cl_Applicazione.REGGIANA != true && GestioneApplicazione.Cl_Applicazione.Societa.ToUpper().IndexOf("UNIONGEL") < 0 && GestioneApplicazione.Cl_Applicazione.Bontal != true)
                                {
                                    if (GestioneApplicazione.Cl_Applicazione.Gestioneconsegnatari == true)
                                    {
                                        myFile.WriteLine("TEXT 7 0 590 " + offset + " " + (calcocollo == 0 ? "" : calcocollo.ToString()) + "" + Convert.ToChar(13));
                                    }
                                    else
                                    {
                                        myFile.WriteLine("TEXT 7 0 590 " + offset + " " + tastap + "" + Convert.ToChar(13));
                                    }
                                }
                            }

                            // For a row without lots that has both a first discount and further
                            // discounts in the valued layout, the sum of discounts 2 to 4 goes on
                            // its own line under the item, for all but the listed companies, and
                            // scritto records that offset has already moved.
                            if (stampa_lotti == false)
                            {
                                if ((quale_stampa == 1012 || ((quale_stampa == 1013 || quale_stampa == 1010) && causaleValorizzato) || quale_stampa == 1011 || quale_stampa == 600 || quale_stampa == 1016) && Convert.ToDouble(dt_righe["quantita_ordine"].ToString()) != 0)
                                {

                                    if (Convert.ToDouble(dt_righe["scontop2_ordine"].ToString()) + Convert.ToDouble(dt_righe["scontop3_ordine"].ToString()) + Convert.ToDouble(dt_righe["scontop4_ordine"].ToString()) > 0 && Convert.ToDouble(dt_righe["scontop1_ordine"].ToString()) != 0)
                                    {
                                        if (GestioneApplicazione.Cl_Applicazione.Societa.ToUpper().IndexOf("MARCHI") >= 0 || GestioneApplicazione.Cl_Applicazione.REGGIANA == true)
                                        {
                                            irighe = irighe + 1;
                                            offset = offset + 22;
                                            f_verifica_saltoPaginaDocumento(tot_righedoc, quale_stampa, dt_testata, causaleValorizzato, primawrite, due);

                                        }
                                        if (GestioneApplicazione.Cl_Applicazione.Societa.ToUpper().IndexOf("LDG") < 0 && GestioneApplicazione.Cl_Applicazione.Societa.ToUpper().IndexOf("UNIONGEL") < 0 && GestioneApplicazione.Cl_Applicazione.REGGIANA != true && GestioneApplicazione.Cl_Applicazione.Societa.ToUpper().IndexOf("RUGIADA") < 0)
                                        {
                                            myFile.WriteLine("TEXT 7 0 550 " + offset + " " + string.Format("{0:f2}", Convert.ToDouble(dt_righe["scontop2_ordine"].ToString()) + Convert.ToDouble(dt_righe["scontop3_ordine"].ToString()) + Convert.ToDouble(dt_righe["scontop4_ordine"].ToString())) + "" + Convert.ToChar(13));


                                            irighe = irighe + 1;
                                            offset = offset + 22;
                                            f_verifica_saltoPaginaDocumento(tot_righedoc, quale_stampa, dt_testata, causaleValorizzato, primawrite, due);
                                            scritto = true;
                                        }
                                    }
                                }
                            }
                            // Second description line from the split above, written in the
                            // description column. On Watt_Desktop it also shows discount 2, and
                            // for rows with lots and no free goods it leaves one more blank line.
                            if (Descrizs_riga2 != "")
                            {
                                irighe = irighe + 1;
                                if (GestioneApplicazione.Cl_Applicazione.Interfaccia_Maestrale & stampa_lotti)
                                {
                                    offset = offset + 22;
                                }
                                f_verifica_saltoPaginaDocumento(tot_righedoc, quale_stampa, dt_testata, causaleValorizzato, primawrite, due);

                                myFile.WriteLine("TEXT 7 0 " + offsetcorpo + " " + offset + " " + Descrizs_riga2 + "" + Convert.ToChar(13));
                                if (GestioneApplicazione.Cl_Applicazione.Watt_Desktop && Convert.ToDouble(dt_righe["scontop2_ordine"].ToString()) != 0)
                                {
                                    myFile.WriteLine("TEXT 7 0 565 " + offset + " " + string.Format("{0:f2}", Convert.ToDouble(dt_righe["scontop2_ordine"].ToString())) + "");
                                }
                                if ((GestioneApplicazione.Cl_Applicazione.Watt_Desktop && Convert.ToDouble(dt_righe["quantita_omaggio_ordine"].ToString()) == 0 && stampa_lotti))
                                {

                                    irighe = irighe + 1;
                                    offset = offset + 22;
                                }
                            }
                            // Free goods get their own line, marked O (R under
                            // Interfaccia_Maestrale), with the same description, code and UM
                            // handling as the paid line. With RivalsaOmaggi they add their value
                            // to valoreoff and their VAT to ivaomaggio: 4 pieces at 2.50 with 10%
                            // VAT add 10.00 and 1.00.
                            if (Convert.ToDouble(dt_righe["quantita_omaggio_ordine"].ToString()) != 0)
                            {
                                primoscr = false;
                                irighe = irighe + 1;
                                // The free-goods line first moves down when the REGGIANA or
                                // Societa path did not already advance (scritto false), or when a
                                // Watt_Desktop second description line was written.
                                if (((((GestioneApplicazione.Cl_Applicazione.Societa.ToUpper().IndexOf("MARCHI") >= 0 || GestioneApplicazione.Cl_Applicazione.REGGIANA == true) && scritto == false) || ((GestioneApplicazione.Cl_Applicazione.Watt_Desktop && Descrizs_riga2 != "")))))
                                {
                                    offset = offset + 22;
                                }
                                f_verifica_saltoPaginaDocumento(tot_righedoc, quale_stampa, dt_testata, causaleValorizzato, primawrite, due);
                                string comeregali = " O";
                                if (GestioneApplicazione.Cl_Applicazione.Interfaccia_Maestrale)
                                {
                                    comeregali = " R";
                                }
                                myFile.WriteLine("TEXT 7 0 5 " + offset + "" + comeregali + "" + Convert.ToChar(13));
                                if (GestioneApplicazione.Cl_Applicazione.RivalsaOmaggi == true)
                                {
                                    valoreoff = valoreoff + prz_precedente * Convert.ToDouble(dt_righe["quantita_omaggio_ordine"].ToString());
                                    ivaomaggio = ivaomaggio + Convert.ToDouble(dt_righe["quantita_omaggio_ordine"].ToString()) * prz_precedente * Convert.ToDouble(dt_righe["iva"].ToString()) / 100;
                                }
                                if (dt_righe["DES_ART_ART"] != DBNull.Value)
                                {
                                    Descrizs = dt_righe["DES_ART_ART"].ToString();
                                    primoscr = true;
                                }
                                else
                                {
                                    Descrizs = dt_righe["descrizione_articolo_ordine"].ToString();
                                }
                                if (quale_stampa == 1012 || quale_stampa == 1015 || ((quale_stampa == 1013 || quale_stampa == 1010) && causaleValorizzato) || quale_stampa == 1011 || quale_stampa == 600 || quale_stampa == 1016)
                                {
                                    if (GestioneApplicazione.Cl_Applicazione.Watt_Desktop == false)
                                    {
                                        Descrizs = f_30(Descrizs, 25);
                                    }
                                    else if (Descrizs.Length > 23)
                                    {
                                        Descrizs_riga2 = Descrizs.Substring(24, Descrizs.Length - 24);
                                        Descrizs = Descrizs.Substring(0, 23);
                                    }
                                }
                                if (primoscr == true)
                                {
                                    string art2;
                                    art2 = dt_righe["Codice_Articolo_Ordine"].ToString();
                                    if (GestioneApplicazione.Cl_Applicazione.Watt_Desktop && art2.Length >= 13)
                                    {
                                        art2 = art2.Substring(6, art2.Length - 6);
                                    }
                                    if (art2.Length > 7)
                                    {
                                        art2 = art2.Substring(0, 7);
                                    }
                                    myFile.WriteLine("TEXT 7 0 28 " + offset + " " + art2 + "" + Convert.ToChar(13));
                                    myFile.WriteLine("TEXT 7 0 " + offsetcorpo + " " + offset + " " + Descrizs + "" + Convert.ToChar(13));
                                }
                                else
                                {
                                    myFile.WriteLine("TEXT 7 0 28 " + offset + " " + Descrizs + "" + Convert.ToChar(13));
                                }
                                if (quale_stampa == 1012 || quale_stampa == 1015 || ((quale_stampa == 1013 || quale_stampa == 1010) && causaleValorizzato) || quale_stampa == 1011 || quale_stampa == 600 || quale_stampa == 1016)
                                {
                                    myFile.WriteLine("TEXT 7 0 403 " + offset + " " + padmarchi + "" + Convert.ToChar(13));
                                }
                                else
                                {
                                    myFile.WriteLine("TEXT 7 0 710 " + offset + " " + padmarchi + "" + Convert.ToChar(13));
                                }
                                if (quale_stampa == 1012 || quale_stampa == 1015 || ((quale_stampa == 1013 || quale_stampa == 1010) && causaleValorizzato) || quale_stampa == 1011 || quale_stampa == 600 || quale_stampa == 1016)
                                {
                                    // Under Interfaccia_Maestrale, invoices, DDTs and 1014 show
                                    // free quantities with a leading minus; a quantity of 3
                                    // becomes "  -3" after padding to 4.
                                    string segnoomag = "";
                                    if (GestioneApplicazione.Cl_Applicazione.Interfaccia_Maestrale)
                                    {
                                        if (quale_stampa == 1012 || quale_stampa == 1013 || quale_stampa == 1014)
                                        {
                                            segnoomag = "-";
                                        }
                                    }
                                    myFile.WriteLine("TEXT 7 0 440 " + offset + " " + (segnoomag + dt_righe["quantita_omaggio_ordine"].ToString()).PadLeft(4, ' ') + "" + Convert.ToChar(13));
                                }
                                else
                                {
                                    myFile.WriteLine("TEXT 7 0 645 " + offset + " " + dt_righe["quantita_omaggio_ordine"].ToString().PadLeft(4, ' ') + "" + Convert.ToChar(13));
                                }
                                if (quale_stampa == 1012 || quale_stampa == 1015 || ((quale_stampa == 1013 || quale_stampa == 1010) && causaleValorizzato) || quale_stampa == 1011 || quale_stampa == 600 || quale_stampa == 1016)
                                {
                                    myFile.WriteLine("TEXT 7 0 488 " + offset + " " + string.Format("{0:f2}", Convert.ToDouble(dt_righe["prezzo_unitario_ordine"])).PadLeft(6, ' ') + "" + Convert.ToChar(13));
                                    if (GestioneApplicazione.Cl_Applicazione.Interfaccia_Maestrale)
                                    {
                                        if (quale_stampa == 1012 || quale_stampa == 1013 || quale_stampa == 1014)
                                        {
                                            string segnoomag = "-";

                                            // Here calcola_Sconti_Brabero is called with its last
                                            // argument true and the resulting sc4 is printed with
                                            // a minus sign. Every other case prints 0.00 as the
                                            // free-goods amount.
                                            GestioneApplicazione.Cl_Ordine.calcola_Sconti_Brabero(dt_righe, ref sc1, ref sc2, ref sc3, ref sc4, quale_stampa, true);
                                            myFile.WriteLine("TEXT 7 0 610 " + offset + " " + (segnoomag + string.Format("{0:f2}", sc4)).PadLeft(8, ' ') + "" + Convert.ToChar(13));

                                        }
                                        else
                                        {
                                            myFile.WriteLine("TEXT 7 0 610 " + offset + " " + string.Format("{0:f2}", 0).PadLeft(8, ' ') + "" + Convert.ToChar(13));

                                        }
                                    }
                                    else
                                    {
                                        myFile.WriteLine("TEXT 7 0 610 " + offset + " " + string.Format("{0:f2}", 0).PadLeft(8, ' ') + "" + Convert.ToChar(13));

                                    }

                                    myFile.WriteLine("TEXT 7 0 713 " + offset + " " + dt_righe["IVA"].ToString() + "" + Convert.ToChar(13));
                                    // With REGGIANA set and the listed Societa values and Bontal
                                    // absent, the line moves down once more. A tastap other than 0
                                    // is then written at 403, followed by another advance.
                                    if (GestioneApplicazione.Cl_Applicazione.Societa.ToUpper().IndexOf("UNIONGEL") < 0 && GestioneApplicazione.Cl_Applicazione.Societa.ToUpper().IndexOf("MARCHI") < 0 && GestioneApplicazione.Cl_Applicazione.REGGIANA == true && GestioneApplicazione.Cl_Applicazione.Societa.ToUpper().IndexOf("RUGIADA") < 0 && GestioneApplicazione.Cl_Applicazione.Bontal != true)
                                    {
                                        offset = offset + 22;
                                        f_verifica_saltoPaginaDocumento(tot_righedoc, quale_stampa, dt_testata, causaleValorizzato, primawrite, due);
                                        if (tastap != "0")
                                        {
                                            myFile.WriteLine("TEXT 7 0 403 " + offset + " " + tastap + "" + Convert.ToChar(13));
                                            irighe = irighe + 1;
                                            offset = offset + 22;
                                            f_verifica_saltoPaginaDocumento(tot_righedoc, quale_stampa, dt_testata, causaleValorizzato, primawrite, due);
                                        }

                                    }
                                }
                                // scritto is reused here and becomes true when a tastap advance
                                // follows the free-goods line. For the REGGIANA or Societa
                                // configuration, this stops the lotless branch below from adding a
                                // further line.
                                scritto = false;
                                if (tastap != "0" && GestioneApplicazione.Cl_Applicazione.Societa.ToUpper().IndexOf("RUGIADA") < 0 && GestioneApplicazione.Cl_Applicazione.Societa.ToUpper().IndexOf("UNIONGEL") < 0 && GestioneApplicazione.Cl_Applicazione.Bontal != true)
                                {
                                    if (quale_stampa == 1013 || quale_stampa == 1017)
                                    {
                                        myFile.WriteLine("TEXT 7 0 590 " + offset + " " + tastap + "" + Convert.ToChar(13));

                                    }

                                    irighe = irighe + 1;
                                    f_verifica_saltoPaginaDocumento(tot_righedoc, quale_stampa, dt_testata, causaleValorizzato, primawrite, due);
                                    offset = offset + 22;
                                    scritto = true;
                                }
                                // Second description line of the free-goods entry, written after
                                // moving down one line.
                                if (Descrizs_riga2 != "")
                                {
                                    irighe = irighe + 1;
                                    offset = offset + 22;
                                    myFile.WriteLine("TEXT 7 0 " + offsetcorpo + " " + offset + " " + Descrizs_riga2 + "" + Convert.ToChar(13));
                                    f_verifica_saltoPaginaDocumento(tot_righedoc, quale_stampa, dt_testata, causaleValorizzato, primawrite, due);
                                }
                                // Rows with lots get one more line advance after the free goods,
                                // before the lot list.
                                if (stampa_lotti == true)
                                {
                                    irighe = irighe + 1;
                                    offset = offset + 22;
                                    f_verifica_saltoPaginaDocumento(tot_righedoc, quale_stampa, dt_testata, causaleValorizzato, primawrite, due);
                                }

                            }
                            // Rows without lots end here. offset advances one line, unless that
                            // configuration already advanced through scritto, la grows, the lot
                            // reader is closed and the loop moves to the next row.
                            if (stampa_lotti == false)
                            {
                                if ((GestioneApplicazione.Cl_Applicazione.Societa.ToUpper().IndexOf("MARCHI") < 0 && GestioneApplicazione.Cl_Applicazione.REGGIANA != true) || ((GestioneApplicazione.Cl_Applicazione.Societa.ToUpper().IndexOf("MARCHI") >= 0 || GestioneApplicazione.Cl_Applicazione.REGGIANA == true) && scritto == false))
                                {
                                    offset = offset + 22;
                                    f_verifica_saltoPaginaDocumento(tot_righedoc, quale_stampa, dt_testata, causaleValorizzato, primawrite, due);
                                    la = la + 1;
                                    dt_lotti.Close();
                                    continue;

                                }
                            }
                            // Rows with lots move down one line so that the first lot line sits
                            // under the item.
                            irighe = irighe + 1;
                            offset = offset + 22;
                            f_verifica_saltoPaginaDocumento(tot_righedoc, quale_stampa, dt_testata, causaleValorizzato, primawrite, due);
                            while (dt_lotti.Read() == true)
                            {
                                try
                                {
                                    // Each lot line shows the trimmed lot code, with a trailing
                                    // letter dropped under Interfaccia_Maestrale (A123B prints
                                    // A123). It then shows the expiry as dd/MM/yyyy, blanked for
                                    // SOFTEVOLUTION and InterfacciaM2 and with one fixed
                                    // placeholder value removed, and the quantity padded to 5. Any
                                    // exception, such as an unparseable SCADENZA, skips that lot
                                    // without counting it.
                                    if (Convert.ToDouble(dt_lotti["QUANTITA"].ToString()) != 0 || la == 0)
                                    {
                                        double totscontolotti = 0;
                                        // Only while la is still 0, meaning no earlier lotless row
                                        // or lot in the document has been counted, are discounts 2
                                        // to 4 summed. In the valued layout with a positive first
                                        // discount, that sum is printed at 550 on this lot line.
                                        if (la == 0)
                                        {
                                            totscontolotti = Convert.ToDouble(dt_righe["scontop2_ordine"].ToString()) + Convert.ToDouble(dt_righe["scontop3_ordine"].ToString()) + Convert.ToDouble(dt_righe["scontop4_ordine"].ToString());
                                        }

                                        if (primo_lotto && GestioneApplicazione.Cl_Applicazione.Interfaccia_Maestrale == true && codicecauzione != "")
                                        {
                                            myFile.WriteLine("TEXT 7 0 28 " + offset + " " + codicecauzione + Convert.ToChar(13));
                                        }

                                        DateTime data_scadenza = new DateTime();
                                        data_scadenza = Convert.ToDateTime(dt_lotti["SCADENZA"].ToString());
                                        string stscad;
                                        stscad = data_scadenza.ToString("dd/MM/yyyy");
                                        if (GestioneApplicazione.Cl_Applicazione.SOFTEVOLUTION == true || GestioneApplicazione.Cl_Applicazione.InterfacciaM2 == true)
                                        {
                                            stscad = "    ";
                                        }
                                        string tppp;

                                        tppp = dt_lotti["LOTTO"].ToString().Trim();
                                        if (tppp.Length > 0 && GestioneApplicazione.Cl_Applicazione.Interfaccia_Maestrale == true && Char.IsLetter(tppp[tppp.Length - 1]))
                                        {
                                            tppp = tppp.Substring(0, tppp.Length - 1);
                                        }
                                        // Unvalued documents under Interfaccia_Maestrale indent
                                        // lot lines to x 130 instead of 28.
                                        int pos_numero = 28;
                                        if (GestioneApplicazione.Cl_Applicazione.Interfaccia_Maestrale == true && causaleValorizzato == false)
                                        {
                                            pos_numero = 130;
                                        }

                                        myFile.WriteLine("TEXT 7 0 " + pos_numero + " " + offset + "  Lotto: " + tppp + " " + stscad.Replace("01/01/2001", "") + " " + dt_lotti["quantita"].ToString().PadLeft(5, ' ') + "" + Convert.ToChar(13));
                                        if (la == 0 && totscontolotti > 0)
                                        {
                                            if (quale_stampa == 1012 || quale_stampa == 1015 || ((quale_stampa == 1013 || quale_stampa == 1010) && causaleValorizzato) || quale_stampa == 1011 || quale_stampa == 600 || quale_stampa == 1016)
                                            {
                                                if (totscontolotti > 0 && Convert.ToDouble(dt_righe["scontop1_ordine"].ToString()) > 0)
                                                {
                                                    myFile.WriteLine("TEXT 7 0 550 " + offset + " " + string.Format("{0:f2}", totscontolotti).PadLeft(6, ' ') + "" + Convert.ToChar(13));
                                                }
                                            }
                                        }

                                        irighe = irighe + 1;
                                        offset = offset + 22;

                                        f_verifica_saltoPaginaDocumento(tot_righedoc, quale_stampa, dt_testata, causaleValorizzato, primawrite, due);

                                        la = la + 1;
                                        primo_lotto = false;

                                    }
                                }
                                catch (Exception ex)
                                {

                                }

                            }
                            dt_lotti.Close();



                        }
                        else
                        {
                            dt_lotti.Close();
                        }


                    }

                }


            }
            finally
            {
                // The finally block runs whether or not the body completed. For deferred invoices,
                // the row reader is replaced by the distinct non-empty Nota values of the rows,
                // and each is printed on its own line after a blank gap.
                if ((quale_stampa == 1011))
                {
                    irighe = irighe + 2;
                    offset = offset + 44;
                    myFile.WriteLine("TEXT 7 0 113 " + offset.ToString() + " " + Convert.ToChar(13));
                    offset = offset + 22;
                    f_verifica_saltoPaginaDocumento(tot_righedoc, quale_stampa, dt_testata, causaleValorizzato, primawrite, due);
                    dt_righe.Close();
                    MyDatabase.mycommand2.Parameters.Clear();
                    MyDatabase.mycommand2.Parameters.AddWithValue("@numero", numero_ordine);
                    if (storico == true)
                    {
                        MyDatabase.mycommand2.CommandText = "SELECT distinct(RIGHE_ORDINI_STO.Nota)  FROM RIGHE_ORDINI_STO   where NumeroOrdine =@numero and nota <>''";
                    }
                    else
                    {
                        MyDatabase.mycommand2.CommandText = "SELECT distinct(RIGHE_ORDINI.Nota)  FROM RIGHE_ORDINI   where NumeroOrdine =@numero and nota <>''";
                    }
                    dt_righe = MyDatabase.mycommand2.ExecuteReader();
                    while (dt_righe.Read() == true)
                    {
                        if (dt_righe["NOTA"].ToString().Trim() != "")
                        {
                            myFile.WriteLine("TEXT 7 0 28 " + offset + " " + dt_righe["NOTA"].ToString() + "" + Convert.ToChar(13));
                            irighe = irighe + 1;
                            offset = offset + 22;
                            f_verifica_saltoPaginaDocumento(tot_righedoc, quale_stampa, dt_testata, causaleValorizzato, primawrite, due);
                        }
                    }
                }
                // Free-goods statement, printed when ivaomaggio is not zero. It writes caption
                // lines followed by the free-goods value valoreoff and its VAT, with a page-break
                // check after each line; write errors inside it are ignored.
                if (ivaomaggio != 0)
                {
                    try
                    {
                        irighe = irighe + 3;
                        offset = offset + 66;
                        myFile.WriteLine("TEXT 7 0 113 " + offset + " " + Convert.ToChar(13));
                        offset = offset + 22;
                        f_verifica_saltoPaginaDocumento(tot_righedoc, quale_stampa, dt_testata, causaleValorizzato, primawrite, due);
                        irighe = irighe + 1;
                        myFile.WriteLine("TEXT 7 0 50 " + offset + " BENI CEDUTI A TITOLO DI OMAGGIO AI SENSI  " + Convert.ToChar(13));
                        offset = offset + 22;
                        f_verifica_saltoPaginaDocumento(tot_righedoc, quale_stampa, dt_testata, causaleValorizzato, primawrite, due);
                        irighe = irighe + 1;
                        myFile.WriteLine("TEXT 7 0 50 " + offset + " DELL '   ARTICOLO 2 COMMA 4 DEL DPR 633/72 " + Convert.ToChar(13));
                        offset = offset + 22;
                        f_verifica_saltoPaginaDocumento(tot_righedoc, quale_stampa, dt_testata, causaleValorizzato, primawrite, due);
                        irighe = irighe + 1;
                        myFile.WriteLine("TEXT 7 0 50 " + offset + " IMPONIBILE OMAGGI, DETRATTO  " + Convert.ToChar(13));
                        offset = offset + 22;
                        f_verifica_saltoPaginaDocumento(tot_righedoc, quale_stampa, dt_testata, causaleValorizzato, primawrite, due);
                        irighe = irighe + 1;
                        myFile.WriteLine("TEXT 7 0 50 " + offset + " DAL TOT. DOC.  " + string.Format("{0:f2}", valoreoff).PadLeft(8, ' ') + "" + Convert.ToChar(13));
                        offset = offset + 22;
                        f_verifica_saltoPaginaDocumento(tot_righedoc, quale_stampa, dt_testata, causaleValorizzato, primawrite, due);
                        irighe = irighe + 1;
                        myFile.WriteLine("TEXT 7 0 50 " + offset + " iva  " + string.Format("{0:f2}", ivaomaggio).PadLeft(8, ' ') + "" + Convert.ToChar(13));
                        offset = offset + 22;
                        f_verifica_saltoPaginaDocumento(tot_righedoc, quale_stampa, dt_testata, causaleValorizzato, primawrite, due);

                    }
                    catch
                    {

                    }

                }
                // Legal notice for invoices, valued DDTs and returns, after a 66-dot gap; errors
                // inside it are ignored.
                if (quale_stampa == 1012 || (quale_stampa == 1013 && causaleValorizzato) || quale_stampa == 1010)
                {
                    try
                    {

                        offset = offset + 66;
                        irighe = irighe + 3;
                        myFile.WriteLine("TEXT 7 0 50 " + offset + " Stampa priva di valenza giuridico-fiscale ai sensi," + Convert.ToChar(13));
                        offset = offset + 22;
                        f_verifica_saltoPaginaDocumento(tot_righedoc, quale_stampa, dt_testata, causaleValorizzato, primawrite, due);
                        irighe = irighe + 1;
                        myFile.WriteLine("TEXT 7 0 50 " + offset + " dell'articolo 21(Dpr 663/72), salvo per i soggetti" + Convert.ToChar(13));
                        offset = offset + 22;
                        f_verifica_saltoPaginaDocumento(tot_righedoc, quale_stampa, dt_testata, causaleValorizzato, primawrite, due);
                        irighe = irighe + 1;
                        myFile.WriteLine("TEXT 7 0 50 " + offset + " non titolari di partita iva e/o non residenti ai " + Convert.ToChar(13));
                        offset = offset + 22;
                        f_verifica_saltoPaginaDocumento(tot_righedoc, quale_stampa, dt_testata, causaleValorizzato, primawrite, due);
                        irighe = irighe + 1;
                        myFile.WriteLine("TEXT 7 0 50 " + offset + " sensi del comma 909 art.1 L.205/2017" + Convert.ToChar(13));
                        offset = offset + 22;
                        f_verifica_saltoPaginaDocumento(tot_righedoc, quale_stampa, dt_testata, causaleValorizzato, primawrite, due);



                    }
                    catch
                    {

                    }

                }
                // Fixed 44-dot gap before the closing blocks. The consignment notice follows, for
                // DDTs and returns only, when either of its parts was set.
                offset = offset + 44;
                if (Descrizuib != "" || pridest != "")
                {

                    if (quale_stampa == 1013 || quale_stampa == 1010)
                    {
                        try
                        {

                            offset = offset + 66;
                            irighe = irighe + 3;
                            myFile.WriteLine("TEXT 7 0 50 " + offset + " " + Descrizuib + "" + Convert.ToChar(13));
                            offset = offset + 22;
                            f_verifica_saltoPaginaDocumento(tot_righedoc, quale_stampa, dt_testata, causaleValorizzato, primawrite, due);
                            irighe = irighe + 1;
                            myFile.WriteLine("TEXT 7 0 50 " + offset + " " + pridest + "" + Convert.ToChar(13));
                            offset = offset + 22;
                            f_verifica_saltoPaginaDocumento(tot_righedoc, quale_stampa, dt_testata, causaleValorizzato, primawrite, due);
                            offset = offset + 22;
                            irighe = irighe + 1;
                            f_verifica_saltoPaginaDocumento(tot_righedoc, quale_stampa, dt_testata, causaleValorizzato, primawrite, due);
                        }
                        catch
                        {

                        }
                    }
                }
                // Documents whose header has ANNULLATO = S get a cancellation banner line.
                if (dt_testata["ANNULLATO"].ToString() == "S")
                {
                    offset = offset + 22;
                    irighe = irighe + 1;
                    myFile.WriteLine("TEXT 7 0 113 " + offset + "********* ANNULLATA **********" + Convert.ToChar(13));
                    f_verifica_saltoPaginaDocumento(tot_righedoc, quale_stampa, dt_testata, causaleValorizzato, primawrite, due);
                    offset = offset + 22;
                    irighe = irighe + 1;
                }

                // Certification lines for documents with a qualifying article under
                // Interfaccia_Maestrale.
                if (GestioneApplicazione.Cl_Applicazione.Interfaccia_Maestrale == true && stampaDicituraUmbro == true)
                {
                    offset = offset + 22;
                    irighe = irighe + 1;
                    myFile.WriteLine("TEXT 7 0 103 " + offset + "CONTROLLATO DA CCPB - COD.OP. FD77 N.CERT.  " + Convert.ToChar(13));
                    f_verifica_saltoPaginaDocumento(tot_righedoc, quale_stampa, dt_testata, causaleValorizzato, primawrite, due);
                    offset = offset + 22;
                    irighe = irighe + 1;
                    myFile.WriteLine("TEXT 7 0 103 " + offset + "IT-BIO-009.380-0057284.2025.001" + Convert.ToChar(13));
                    f_verifica_saltoPaginaDocumento(tot_righedoc, quale_stampa, dt_testata, causaleValorizzato, primawrite, due);
                    offset = offset + 22;
                    irighe = irighe + 1;
                    myFile.WriteLine("TEXT 7 0 103 " + offset + "DEL 05/05/2025 SCAD. 05/05/2028" + Convert.ToChar(13));
                    f_verifica_saltoPaginaDocumento(tot_righedoc, quale_stampa, dt_testata, causaleValorizzato, primawrite, due);
                    offset = offset + 22;
                    irighe = irighe + 1;
                }
                // A blank line and PRINT are written before StampacalceDocumento. dt_testata is
                // closed only after that call, since the reader is passed to it, and the row
                // reader and the file are closed last.
                myFile.WriteLine("TEXT 7 0 113 " + offset + " " + Convert.ToChar(13));
                f_verifica_saltoPaginaDocumento(tot_righedoc, quale_stampa, dt_testata, causaleValorizzato, primawrite, due);
                myFile.WriteLine("PRINT" + Convert.ToChar(13));
                StampacalceDocumento(quale_stampa, true, dt_testata, causaleValorizzato);
                dt_testata.Close();

                dt_righe.Close();


                myFile.Close();

            }
            // The returned writer is already closed, and its content is in stampadoc.txt.
            return myFile;

        }



    }
}
