/*
 * Exports confirmed orders (stato 'S') from the local SQLite tables into fixed-width ASCII text
 * files and then moves the exported headers and rows into history tables. Esporta_Ordini picks one
 * of several SELECTs by application flags and reads the joined order rows sorted by order number.
 * It turns each row into a line with Scrivi_riga and routes the line to a per-terminal file, and
 * it also writes order-note and lot records and can collect rows into the caller's WebOrdiniG7
 * list. It uses the class's shared conn, mycommand and mycommand_inc, so GetConnection must run
 * first. Formattaincasso2 and f_numdoc are string helpers for amounts and document numbers.
 */
using System;
using System.Collections.Generic;
using System.Data.Common;
using System.IO;
using Mono.Data;
using Mono.Data.Sqlite;
using System.Security.Cryptography;
using System.Text;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Util;
using Newtonsoft.Json;
using Android.Text.Style;
using Android.Graphics;
using SQLite;
using IxteNia.DefinizioneTipi;


namespace IxteNia
{
    partial class MyDatabase
    {
       #region "Export"

        /// <summary>
        /// Esportazione ordini
        /// </summary>
        /// <param name="soloordini">esportazione degli ordini che sono prevendita</param>
        public static void Esporta_Ordini(string spath_estrazione,bool soloordini,ref List<DefinizioneTipi.WebOrdiniG7> _dataset_Ord) 
        {
            // Scrivi_riga fills this buffer by ref alongside the line it returns; for VALDATEC it
            // is flushed to the agetord file once per new order and then emptied.
            StringBuilder condizioneri = new StringBuilder(3000);
            StringBuilder riga = new StringBuilder(3000);
           
           string r1="";
           string r2 = "";
           // Row counter within the current order: it is reset to 0 on a new order and incremented
           // before each Scrivi_riga call, so the first row is 1 and an OmaggiBorsellino extra
           // line takes the next number.
           int contariga =1;
           // Holds the last exported order number; comparing it with each row's number is how a
           // new order is detected, which depends on the query sorting by numeroordine.
           string ordineprec = "";
           int tot_consegnaparziale = 0;
           string settore = "";

           System.IO.StreamWriter myFile = null;
           System.IO.StreamWriter myFileprevendite = null;
           System.IO.StreamWriter myFilemsg = null;
           System.IO.StreamWriter myFileapi = null;
           System.IO.StreamWriter myFileFadif = null;
           System.IO.StreamWriter myFileLotti = null;
           System.IO.StreamWriter myFileResoMagazzino = null;
           bool lotti = false;
           SqliteDataReader mydata=null;
           // Lot-numbering state: NumDT tracks the current document number, and r_inc tracks the
           // last row number seen in the lot reader; dr (declared below) is an offset added to lot
           // row numbers, and all three are reset when the document number changes.
           string NumDT = "";
           string r_inc = "1";
           // Ordered and free quantities of the last main row that produced lot records; when both
           // are above zero and the lot row number changes, dr grows by one.
           double Quant_ordine = 0;
           double Quant_ordine_or = 0;
           GetConnection();

           bool notaordine = false;
           // With no connection the method returns at once, with no file created and no table
           // changed.
           if (conn == null)
           {
               return;
           }
           try
           {
               // Every branch selects the same columns and differs only in which TipoDocumento
               // values it accepts; aliases such as Nota_ord, IVA_TOT, iva_ordine and EttolitriArt
               // give fixed names to columns that the A.*, B.*, C.* and D.* wildcards also bring
               // in.
               if (GestioneApplicazione.Cl_Applicazione.TALBELIO)
               {
                   mycommand.CommandText = " SELECT  D.Ettolitri as EttolitriArt" +
                       " ,B.Codice_Agente ,B.Codice_Terminale,B.NOTA as Nota_ord" +
                       ", B.Codice_Pagamento as codpagord" +
                       ", C.gruppo as Grup_Uni " +
                      " ,C.causaleDDT,  A.*, B.IVA as IVA_TOT" +
                       ", B.*,C.*" +
                      ", C.Gruppo as Unil" +
                      ",D.Descrizione as DesArt_Ige, D.*, A.IVA as iva_ordine" +
                     " from Righe_Ordini A , Testata_Ordine B , AnagraficaClienti C , ARTICOLI D" +
                     " where A.NumeroOrdine = B.NumeroOrdine" +
                     " AND B.Codice_Cliente=C.Codice" +
                     " AND A.Codice_Articolo_ordine=D.Codice    and (B.TipoDocumento='P' OR B.TipoDocumento='F' or B.TipoDocumento='N' or B.TipoDocumento='D' OR B.TipoDocumento='E' OR B.TipoDocumento='O'  ) and B.stato='S' order by numeroordine,flagprovvigione1_ordine,NumeroRiga";
                      

               }
               else if (GestioneApplicazione.Cl_Applicazione.VELLAVIA) 
               {
                    // For VELLAVIA, soloordini limits the export to document types '', 'P' and
                    // 'O'; otherwise a wider list is taken that does not include the empty type.
                    if (soloordini)
                    {
                       mycommand.CommandText = " SELECT  D.Ettolitri as EttolitriArt" +
                       " ,B.Codice_Agente ,B.Codice_Terminale,B.NOTA as Nota_ord" +
                       ", B.Codice_Pagamento as codpagord" +
                       ", C.gruppo as Grup_Uni " +
                      " ,C.causaleDDT,  A.*, B.IVA as IVA_TOT" +
                       ", B.*,C.*" +
                      ", C.Gruppo as Unil" +
                      ",D.Descrizione as DesArt_Ige, D.*, A.IVA as iva_ordine" +
                     " from Righe_Ordini A , Testata_Ordine B , AnagraficaClienti C , ARTICOLI D" +
                     " where A.NumeroOrdine = B.NumeroOrdine" +
                     " AND B.Codice_Cliente=C.Codice" +
                     " AND A.Codice_Articolo_ordine=D.Codice    and (B.TipoDocumento='' or B.TipoDocumento='P'    OR B.TipoDocumento='O'         ) and B.stato='S' order by numeroordine,flagprovvigione1_ordine,NumeroRiga";
                    }
                    else
                    {

                        mycommand.CommandText = " SELECT  D.Ettolitri as EttolitriArt" +
                        " ,B.Codice_Agente ,B.Codice_Terminale,B.NOTA as Nota_ord" +
                        ", B.Codice_Pagamento as codpagord" +
                        ", C.gruppo as Grup_Uni " +
                       " ,C.causaleDDT, A.*, B.IVA as IVA_TOT" +
                        ", B.*,C.*" +
                       ", C.Gruppo as Unil" +
                       ",D.Descrizione as DesArt_Ige, D.*, A.IVA as iva_ordine" +
                      " from Righe_Ordini A , Testata_Ordine B , AnagraficaClienti C , ARTICOLI D" +
                      " where A.NumeroOrdine = B.NumeroOrdine" +
                      " AND B.Codice_Cliente=C.Codice" +
                      " AND A.Codice_Articolo_ordine=D.Codice    and (B.TipoDocumento='F' or B.TipoDocumento='N' or B.TipoDocumento='P' or B.TipoDocumento='D' OR B.TipoDocumento='E' OR B.TipoDocumento='O' OR B.TipoDocumento='T' OR B.TipoDocumento='R'  OR B.TipoDocumento='C'   OR B.TipoDocumento='V' ) and B.stato='S' order by numeroordine,flagprovvigione1_ordine,NumeroRiga";
                    }
               }
               else if (GestioneApplicazione.Cl_Applicazione.TELDAZA)
               {
                   // Company matching is a substring test on the upper-cased Societa; the narrow
                   // O/P/C filter applies only when one of these companies or BRIVAVO matches and
                   // soloordini is also true.
                   if ((GestioneApplicazione.Cl_Applicazione.Societa.ToUpper().IndexOf("ZALMETOR") >= 0 || GestioneApplicazione.Cl_Applicazione.Societa.ToUpper().IndexOf("SELTARIA") >= 0 || GestioneApplicazione.Cl_Applicazione.BRIVAVO || GestioneApplicazione.Cl_Applicazione.Societa.ToUpper().IndexOf("VERDI PAOLO")>=0) & soloordini)
                   {
                       mycommand.CommandText = " SELECT  D.Ettolitri as EttolitriArt" +
                       " ,B.Codice_Agente ,B.Codice_Terminale,B.NOTA as Nota_ord" +
                       ", B.Codice_Pagamento as codpagord" +
                       ", C.gruppo as Grup_Uni " +
                      " ,C.causaleDDT, A.*, B.IVA as IVA_TOT" +
                       ", B.*,C.*" +
                      ", C.Gruppo as Unil" +
                      ",D.Descrizione as DesArt_Ige, D.*, A.IVA as iva_ordine" +
                     " from Righe_Ordini A , Testata_Ordine B , AnagraficaClienti C , ARTICOLI D" +
                     " where A.NumeroOrdine = B.NumeroOrdine" +
                     " AND B.Codice_Cliente=C.Codice" +
                     " AND A.Codice_Articolo_ordine=D.Codice    and (  B.TipoDocumento='O'  or B.Tipodocumento='P' OR B.TipoDocumento='C'  ) and B.stato='S' order by numeroordine,flagprovvigione1_ordine,NumeroRiga";
                   }
                   else
                   {
                       mycommand.CommandText = " SELECT  D.Ettolitri as EttolitriArt" +
                       " ,B.Codice_Agente ,B.Codice_Terminale,B.NOTA as Nota_ord" +
                       ", B.Codice_Pagamento as codpagord" +
                       ", C.gruppo as Grup_Uni " +
                      " ,C.causaleDDT,  A.*, B.IVA as IVA_TOT" +
                       ", B.*,C.*" +
                      ", C.Gruppo as Unil" +
                      ",D.Descrizione as DesArt_Ige, D.*, A.IVA as iva_ordine" +
                     " from Righe_Ordini A , Testata_Ordine B , AnagraficaClienti C , ARTICOLI D" +
                     " where A.NumeroOrdine = B.NumeroOrdine" +
                     " AND B.Codice_Cliente=C.Codice" +
                     " AND A.Codice_Articolo_ordine=D.Codice    and (B.TipoDocumento='F' or B.TipoDocumento='N' or B.TipoDocumento='D' OR B.TipoDocumento='E' OR B.TipoDocumento='O' OR B.TipoDocumento='T' OR B.TipoDocumento='R'  OR B.TipoDocumento='C'   OR B.TipoDocumento='V'  OR B.Tipodocumento='P') and B.stato='S' order by numeroordine,flagprovvigione1_ordine,NumeroRiga";
                   }
               }
               else
               {
                   // Default filter for any other installation: types P, F, N, D, E, O and T.
                   mycommand.CommandText = " SELECT  D.Ettolitri as EttolitriArt" +
                     " ,B.Codice_Agente ,B.Codice_Terminale,B.NOTA as Nota_ord" +
                     ", B.Codice_Pagamento as codpagord" +
                     ", C.gruppo as Grup_Uni " +
                    " ,C.causaleDDT, A.*, B.IVA as IVA_TOT" +
                     ", B.*,C.*" +
                    ", C.Gruppo as Unil" +
                    ",D.Descrizione as DesArt_Ige, D.*, A.IVA as iva_ordine" +
                   " from Righe_Ordini A , Testata_Ordine B , AnagraficaClienti C , ARTICOLI D" +
                   " where A.NumeroOrdine = B.NumeroOrdine" +
                   " AND B.Codice_Cliente=C.Codice" +
                   " AND A.Codice_Articolo_ordine=D.Codice    and (B.TipoDocumento='P' OR B.TipoDocumento='F' or B.TipoDocumento='N' or B.TipoDocumento='D' OR B.TipoDocumento='E' OR B.TipoDocumento='O' OR B.TipoDocumento='T') and B.stato='S' order by numeroordine,flagprovvigione1_ordine,NumeroRiga";
               }
               try
               {
                
                    // The reader is opened before the files. Every file is opened in append mode
                    // with ASCII encoding and named prefix + "." + terminal code, so earlier
                    // content is kept, and any non-ASCII characters are written as '?'.
                    mydata = mycommand.ExecuteReader();
                    myFile = new StreamWriter(Path.Combine(spath_estrazione, "ordini." + GestioneApplicazione.Cl_Applicazione.Codice_terminale), append: true, encoding: System.Text.Encoding.ASCII);
                    // For VELLAVIA the presale, SIAFADIF and return files are never created and
                    // stay null.
                    if (!GestioneApplicazione.Cl_Applicazione.VELLAVIA)
                    {
                        myFileprevendite = new StreamWriter(Path.Combine(spath_estrazione, "siapreve." + GestioneApplicazione.Cl_Applicazione.Codice_terminale), append: true, encoding: System.Text.Encoding.ASCII);
                        myFileFadif = new StreamWriter(Path.Combine(spath_estrazione, "SIAFADIF." + GestioneApplicazione.Cl_Applicazione.Codice_terminale), append: true, encoding: System.Text.Encoding.ASCII);
                        myFileResoMagazzino = new StreamWriter(Path.Combine(spath_estrazione, "siaresomag." + GestioneApplicazione.Cl_Applicazione.Codice_terminale), append: true, encoding: System.Text.Encoding.ASCII);
                    }
                    myFilemsg = new StreamWriter(Path.Combine(spath_estrazione, "ordmsg." + GestioneApplicazione.Cl_Applicazione.Codice_terminale), append: true, encoding: System.Text.Encoding.ASCII);
                    if (GestioneApplicazione.Cl_Applicazione.Tipo_Azienda == "VALDATEC")
                    {
                        myFileapi = new StreamWriter(Path.Combine(spath_estrazione, "agetord." + GestioneApplicazione.Cl_Applicazione.Codice_terminale), append: true, encoding: System.Text.Encoding.ASCII);
                    }
                    if (GestioneApplicazione.Cl_Applicazione.Obj_vendita.GestioneLotti)
                    {
                        myFileLotti = new StreamWriter(Path.Combine(spath_estrazione, "sialotti." + GestioneApplicazione.Cl_Applicazione.Codice_terminale), append: true, encoding: System.Text.Encoding.ASCII);
                    }
                    int dr = 0;
                    // Rows are processed only when the reader, the main file and the note file all
                    // exist.
                    if (mydata != null && myFile != null && myFilemsg != null)
                    {
                        while (mydata.Read())
                        {
                           // For MELRALIX, type C documents are skipped unless NumeroOrdRif is
                           // "A"; a skipped row does not update ordineprec.
                           if (GestioneApplicazione.Cl_Applicazione.Societa.ToUpper().IndexOf("MELRALIX") >= 0 &&
                               mydata["tipodocumento"].ToString().Trim() == "C" && mydata["NumeroOrdRif"].ToString() != "A")
                                continue;
                            notaordine = false;
                            lotti = false;

                            // The first row of each order starts a new block: the note flag is
                            // raised and the row counter restarts.
                            if (ordineprec != mydata["numeroordine"].ToString().Trim())
                            {
                                //Nota ordine
                                contariga = 0;
                                notaordine = true;
                            }
                            contariga++;
                            // The third argument is false here and true in the second call below,
                            // which writes the OmaggiBorsellino line.
                            r1 = Scrivi_riga(mydata, ref riga, false, GestioneApplicazione.Cl_Applicazione.Zalterel, notaordine, ref condizioneri, contariga);
                            // The caller's list is created on first use only when PDF transmission
                            // is enabled.
                            if (GestioneApplicazione.Cl_Applicazione.Trasmetti_PDF && _dataset_Ord == null)
                            {
                                _dataset_Ord = new List<WebOrdiniG7>();
                            }
                            // For VALDATEC, the buffer Scrivi_riga filled for the first row of an
                            // order becomes one agetord line, and clearing it stops the next order
                            // from repeating it.
                            if (notaordine && GestioneApplicazione.Cl_Applicazione.Tipo_Azienda == "VALDATEC")
                            {
                                myFileapi.WriteLine(condizioneri.ToString());
                                condizioneri.Length = 0;
                            }
                            else if (notaordine && GestioneApplicazione.Cl_Applicazione.Zalterel)
                            {
                                // Zalterel header record: the row text, four spaces, the order
                                // note padded to 156 characters and a 1-character note type,
                                // written with a "TES" prefix ahead of the row's own "RIG" line.
                                r1 += "    " + Formattastringa(mydata["Nota_ord"].ToString(), 156) + Formattastringa(mydata["Tiponota"].ToString(), 1);
                                if (GestioneApplicazione.Cl_Applicazione.Zalterel)
                                    myFile.WriteLine("TES" + r1);
                                else
                                {
                                   myFile.WriteLine(r1);
                                }
                                notaordine = false;
                            }
                            // Runs before ordineprec is updated below, so the comparison still
                            // sees the previous order. It opens a new WebOrdiniG7 entry holding
                            // the order number, the terminal and, when the file exists, the
                            // content that GetBitmapFromCache returns for the PDF path.
                            if (GestioneApplicazione.Cl_Applicazione.Trasmetti_PDF && ordineprec != mydata["numeroordine"].ToString().Trim())
                            {
                                WebOrdiniG7 x = new WebOrdiniG7();
                                x.ListRows = new List<string>();
                                
                                x.NumeroOrdine = mydata["NumeroOrdine"].ToString();
                                x.Terminale = GestioneApplicazione.Cl_Applicazione.Codice_terminale;
                                if (mydata["FilePdf"] != null && System.IO.File.Exists(mydata["FilePdf"].ToString()))
                                {
                                    x.PDF_file = GetBitmapFromCache(mydata["FilePdf"].ToString());
                                }
                                _dataset_Ord.Add(x);
                            }
                            if (GestioneApplicazione.Cl_Applicazione.Trasmetti_PDF)
                            {
                                // Rows go to the entry added last, which the block above creates
                                // for the first row of each order.
                                _dataset_Ord[_dataset_Ord.Count - 1].ListRows.Add(r1 + Convert.ToChar(13).ToString());
                            }
                            // Routing, in this order: Zalterel goes to the main file with "RIG";
                            // type O goes to siapreve when Brabero is set without direct presale;
                            // type E goes to SIAFADIF with Brabero; anything else goes to the main
                            // file unless PDF transmission is on, in which case the row lives only
                            // in the list.
                            if (GestioneApplicazione.Cl_Applicazione.Zalterel)
                            {
                                myFile.WriteLine("RIG" + r1);
                            }
                            else if (mydata["Tipodocumento"].ToString() == "O" && !GestioneApplicazione.Cl_Applicazione.Obj_vendita.PrevenditaDiretta && GestioneApplicazione.Cl_Applicazione.Brabero)
                            {
                                myFileprevendite.WriteLine(r1 + Convert.ToChar(13).ToString());
                            }
                            else if (mydata["Tipodocumento"].ToString() == "E" && GestioneApplicazione.Cl_Applicazione.Brabero)
                            {
                                myFileFadif.WriteLine(r1 + Convert.ToChar(13).ToString());
                            }
                            else if (!GestioneApplicazione.Cl_Applicazione.Trasmetti_PDF)
                            {
                                // The CR appended before WriteLine's platform newline (LF on
                                // Android) ends each line with CR LF.
                                myFile.WriteLine(r1 + Convert.ToChar(13).ToString());
                            }

                            if (Convert.ToDouble(mydata["OmaggiBorsellino"].ToString()) != 0)
                            {
                                contariga++;
                                r1 = Scrivi_riga(mydata, ref riga, true, GestioneApplicazione.Cl_Applicazione.Zalterel, notaordine, ref condizioneri, contariga);
                                if (notaordine && GestioneApplicazione.Cl_Applicazione.Zalterel)
                                {
                                    //Nota ordine
                                    if (GestioneApplicazione.Cl_Applicazione.Zalterel)
                                        myFile.WriteLine("TES" + r1);
                                    else
                                    {
                                        myFile.WriteLine(r1);
                                    }
                                    notaordine = false;
                                }

                                if (GestioneApplicazione.Cl_Applicazione.Zalterel)
                                {
                                    myFile.WriteLine("RIG" + r1);
                                }
                                else
                                {
                                    myFile.WriteLine(r1 + Convert.ToChar(13).ToString());
                                }
                            }
                            // Writes one note record per order, on the order's first row, when the
                            // header note is not blank. The fields are "010" + terminal, delivery
                            // date (6), customer (10), note type (1), note (140), order date (6)
                            // and order number (9), and, except for VELLAVIA, 140 blanks, a space
                            // and the Bloccato flag.
                            if (!mydata["Nota_ord"].ToString().Trim().Equals("") && ordineprec != mydata["numeroordine"].ToString().Trim())
                            {


                                //Salvataggio NOta ordine
                                try
                                {
                                    if (GestioneApplicazione.Cl_Applicazione.Trasmetti_PDF)
                                    {
                                        // With PDF transmission the note type and text are stored
                                        // on the current list entry, and the message file is not
                                        // written.
                                        _dataset_Ord[_dataset_Ord.Count - 1].TipoNota = mydata["TipoNota"] == null ? "1" : mydata["TipoNota"].ToString().Trim();
                                        _dataset_Ord[_dataset_Ord.Count - 1].Nota_ord = Formattastringa(mydata["Nota_ord"] == null ? "" : f_nota(mydata["Nota_ord"].ToString().Trim()), 140);
                                    }
                                    StringBuilder notausb_ordine = new StringBuilder();
                                      notausb_ordine.Append("010" + GestioneApplicazione.Cl_Applicazione.Codice_terminale);
                                      notausb_ordine.Append(Formattastringa(FormattaDataGGMMAA(mydata["data_Consegna"].ToString().Trim()), 6));
                                      notausb_ordine.Append(Formattastringa(mydata["Codice_Cliente"].ToString().Trim(), 10));
                                      notausb_ordine.Append(mydata["TipoNota"] == null ? "1" : mydata["TipoNota"].ToString().Trim());
                                      notausb_ordine.Append(Formattastringa(mydata["Nota_ord"] == null ? "" : f_nota(mydata["Nota_ord"].ToString().Trim()), 140));
                                      notausb_ordine.Append(Formattastringa(FormattaDataGGMMAA(mydata["data_ordine"].ToString().Trim()), 6));
                                      notausb_ordine.Append(Formattastringa(mydata["numeroOrdine"].ToString().Trim(), 9));
                                    if (!GestioneApplicazione.Cl_Applicazione.VELLAVIA)
                                    {
                                             notausb_ordine.Append(Formattastringa(" ", 140));
                                             notausb_ordine.Append(" ");
                                             notausb_ordine.Append(Formattastringa(mydata["Bloccato"].ToString().Trim(), 1));
                                    }
                                       if (!GestioneApplicazione.Cl_Applicazione.Trasmetti_PDF)
                                       {
                                           myFilemsg.WriteLine(notausb_ordine.ToString());
                                       }
                                }
                                catch (Exception e)
                                { f_SalvaLog("Errore esportazione note ordini ->" + e.Message); }
                            }
                            // Updated only after every per-row use of the previous value; the lot
                            // record below also writes this value as the order number.
                            ordineprec = mydata["numeroordine"].ToString().Trim();
                            // A new document number restarts the lot row offset and the tracked
                            // row number.
                            if (NumDT != mydata["numerodocumento"].ToString())
                            {
                                dr = 0;
                                NumDT = mydata["numerodocumento"].ToString();
                                r_inc = "1";
                                dr = 0;
                            }
                            // The length test protects the Substring(0, 38) below; lotti is reset
                            // for every row, so each main row runs the lot query at most once.
                            if (r1.Length > 40 && !lotti && GestioneApplicazione.Cl_Applicazione.Obj_vendita.GestioneLotti)
                            {
                                lotti = true;
                                StringBuilder rigolotto = new StringBuilder();
                                // Parameterised lot query: non-blank lots with positive quantity
                                // for this article and order, limited to confirmed orders of type
                                // F, D, E or T.
                                mycommand_inc.CommandText = "select  righe_ordini_lotti.*, testata_ordine.*" +
                                       "  from  righe_ordini_lotti inner join testata_ordine on (righe_ordini_lotti.numeroordine=testata_ordine.numeroordine and righe_ordini_lotti.codice_articolo_ordine= @codice_articolo) " +
                                       "   where Trim(Lotto) <>'' AND " +
                                       " quantita>0 and " +
                                       " testata_ordine.NumeroOrdine=@numero_ordine AND Testata_Ordine .stato='S' and (tipodocumento='F' OR tipodocumento='D' or tipodocumento='E'  or tipodocumento='T' ) " +
                                       " order by numeroordine,numeroriga";
                                mycommand_inc.Parameters.Clear();
                                mycommand_inc.Parameters.AddWithValue("@codice_articolo", mydata["codice_articolo_ordine"].ToString());
                                mycommand_inc.Parameters.AddWithValue("@numero_ordine", mydata["NumeroOrdine"].ToString());
                                SqliteDataReader myreader_INC = mycommand_inc.ExecuteReader();
                                while (myreader_INC.Read())
                                {
                                    rigolotto.Length = 0;
                                    // When the lot rows reach a new row number, the offset grows
                                    // if the previous lot-bearing row had both an ordered and a
                                    // free quantity.
                                    if (myreader_INC["numeroriga"].ToString() != r_inc)
                                    {
                                        r_inc = myreader_INC["numeroriga"].ToString();
                                        if (Quant_ordine > 0 && Quant_ordine_or > 0)
                                        {
                                            dr++;
                                            Quant_ordine = 0;
                                            Quant_ordine_or = 0;
                                        }
                                    }
                                    // Lot record: the first 38 characters of the row line,
                                    // quantity × 10000 padded to 8 (2.5 gives "00025000"), the lot
                                    // in 60 columns, expiry as ddMMyyyy, article (15), row number
                                    // plus offset (4), document type (1), terminal (10), document
                                    // number (10), order number (10), and "F". PadRight does not
                                    // truncate, so longer values push the later fields along.
                                    rigolotto.Append(r1.Substring(0, 38));
                                    rigolotto.Append((Convert.ToDouble(myreader_INC["quantita"].ToString()) * Convert.ToDouble(10000)).ToString().PadLeft(8, '0'));

                                    rigolotto.Append(myreader_INC["lotto"].ToString().PadRight(60, ' '));
                                    rigolotto.Append(Convert.ToDateTime(myreader_INC["scadenza"].ToString()).ToString("ddMMyyyy"));
                                    rigolotto.Append(myreader_INC["codice_articolo_ordine"].ToString().PadRight(15, ' '));
                                    rigolotto.Append((Convert.ToInt32(myreader_INC["numeroriga"].ToString()) + dr).ToString().PadLeft(4, '0'));
                                    rigolotto.Append(mydata["tipodocumento"].ToString().PadRight(1, ' '));
                                    rigolotto.Append(GestioneApplicazione.Cl_Applicazione.Codice_terminale.PadRight(10, ' '));
                                    rigolotto.Append(mydata["numerodocumento"].ToString().PadRight(10, ' '));
                                    rigolotto.Append(ordineprec.PadRight(10, ' '));
                                    rigolotto.Append("F");

                                    myFileLotti.WriteLine(rigolotto.ToString() + Convert.ToChar(13).ToString());
                                    // The quantities come from the main order row, not from the
                                    // lot row.
                                    Quant_ordine = Convert.ToDouble(mydata["quantita_ordine"].ToString());
                                    Quant_ordine_or = Convert.ToDouble(mydata["quantita_omaggio_ordine"].ToString());
                                }
                                rigolotto = null;
                                // Closing the lot reader and clearing its parameters leaves
                                // mycommand_inc ready for the next row.
                                myreader_INC.Close();
                                mycommand_inc.Parameters.Clear();
                            }
                        }


                    }
                    // The main reader is closed before the archive statements run on the same
                    // connection.
                    if (mydata != null)
                        mydata.Close(); 
                    // Archiving runs only without a web service and without PDF transmission;
                    // otherwise the exported orders stay in Testata_Ordine with stato 'S' and are
                    // selected again on the next call.
                    if (GestioneApplicazione.Cl_Applicazione.s_webservice == "" && !GestioneApplicazione.Cl_Applicazione.Trasmetti_PDF)
                    {
                        if (GestioneApplicazione.Cl_Applicazione.Tipo_Azienda == "VALDATEC")
                        {
                            myFileapi.Close();
                        }
                        // For these companies, with soloordini, only headers of type '', P or O
                        // are archived and removed; otherwise all confirmed headers are.
                        if ((GestioneApplicazione.Cl_Applicazione.VELLAVIA || GestioneApplicazione.Cl_Applicazione.Societa.ToUpper().IndexOf("SELTARIA") >= 0
                            || GestioneApplicazione.Cl_Applicazione.BRIVAVO || GestioneApplicazione.Cl_Applicazione.Societa.ToUpper().IndexOf("VERDI PAOLO") >= 0
                            || GestioneApplicazione.Cl_Applicazione.Societa.ToUpper().IndexOf("ZALMETOR") >= 0)
                            & soloordini)
                        {
                            // INSERT … SELECT * copies by column position, so the history table
                            // must match Testata_Ordine column for column.
                            mycommand.CommandText = "insert into Testata_Ordine_Sto select * from  Testata_Ordine where stato='S' AND (tipodocumento='' OR tipodocumento='P' OR tipodocumento='O')";
                        }
                        else
                        {
                            mycommand.CommandText = "insert into Testata_Ordine_Sto select * from  Testata_Ordine where stato='S'";
                        }

                        // A failed copy is rethrown to the outer catch, which logs it, so the
                        // delete below does not run and the headers stay for the next export.
                        try
                        {
                            mycommand.ExecuteNonQuery();
                        }
                        catch (Exception e)
                        {
                            string x = e.Message;
                            throw;
                        }
                        if ((GestioneApplicazione.Cl_Applicazione.VELLAVIA || GestioneApplicazione.Cl_Applicazione.Societa.ToUpper().IndexOf("SELTARIA") >= 0
                            || GestioneApplicazione.Cl_Applicazione.BRIVAVO || GestioneApplicazione.Cl_Applicazione.Societa.ToUpper().IndexOf("VERDI PAOLO") >= 0
                            || GestioneApplicazione.Cl_Applicazione.Societa.ToUpper().IndexOf("ZALMETOR") >= 0)
                            & soloordini)
                        {
                            // Must use the same filter as the copy above so that exactly the
                            // archived headers are removed.
                            mycommand.CommandText = "delete from  Testata_Ordine where stato='S' AND (tipodocumento='' OR tipodocumento='P' OR tipodocumento='O') ";
                        }
                        else
                        {
                            mycommand.CommandText = "delete from  Testata_Ordine where stato='S' ";
                        }
                        mycommand.ExecuteNonQuery();

                        // Runs after the header delete: rows whose order number no longer has a
                        // header, which are the ones just exported, are copied to history.
                        mycommand.CommandText = "insert into Righe_Ordini_Sto select * from  Righe_Ordini where NumeroOrdine not in (select NumeroOrdine from Testata_Ordine)";
                        try
                        {
                            mycommand.ExecuteNonQuery();
                            // Lot rows are archived only when both TentataVendita and lot
                            // management are on.
                            if (GestioneApplicazione.Cl_Applicazione.TentataVendita && GestioneApplicazione.Cl_Applicazione.Obj_vendita.GestioneLotti)
                            {
                                mycommand.CommandText = "insert into Righe_Ordini_LOTTI_Sto select * from  Righe_Ordini_LOTTI where NumeroOrdine not in (select NumeroOrdine from Testata_Ordine)";
                                mycommand.ExecuteNonQuery();
                            }
                        }
                        catch (Exception e)
                        {
                            string x = e.Message;
                            throw;
                        }
                        // Each statement runs on its own; if copying rows fails, the headers are
                        // already deleted, and the rows stay here until a later call's NOT IN
                        // query picks them up.
                        mycommand.CommandText = "delete from  Righe_Ordini where NumeroOrdine not in (select NumeroOrdine from Testata_Ordine) ";
                        mycommand.ExecuteNonQuery();
                        if (GestioneApplicazione.Cl_Applicazione.TentataVendita && GestioneApplicazione.Cl_Applicazione.Obj_vendita.GestioneLotti)
                        {
                            mycommand.CommandText = "delete from  Righe_Ordini_LOTTI where NumeroOrdine not in (select NumeroOrdine from Testata_Ordine) ";
                            mycommand.ExecuteNonQuery();
                        }
                    }

                }
                catch (Exception e)
                {
                    // Logs failures from reading, writing or archiving; rows not yet processed are
                    // not written in this call.
                    f_SalvaLog("Errore inizio esportazione ordini ->" + e.Message);
                }
               

                
            }
            catch (Exception e)
           {
               // Logs failures raised before the reader opens, such as while picking the query.
               f_SalvaLog("Errore inizio esportazione ordini ->" + e.Message);

           }
           finally
           {
               // Closing the writers flushes their buffered lines. The main file is opened first,
               // so when it is null none of the secondary files exist either.
               if (mydata != null)
               {
                   mydata.Close();
               }
               if (myFile != null)
               {
                   myFile.Close();
                   myFile.Dispose();
                   myFile = null;
                   if (myFileprevendite != null)
                   {
                       myFileprevendite.Close();
                       myFileprevendite.Dispose();
                   }
                   myFileprevendite = null;
                   if (myFileLotti != null)
                   {
                       myFileLotti.Close();
                       myFileLotti.Dispose();
                   }
                   myFileLotti = null;
                   if (myFileFadif != null)
                   {
                       myFileFadif.Dispose();
                       myFileFadif = null;
                   }
                   if (myFileResoMagazzino != null)
                   {
                       myFileResoMagazzino.Close();
                       myFileResoMagazzino.Dispose();
                       myFileResoMagazzino = null;
                   }
               }
               // The agetord writer may already be closed by the archive step; it is closed again
               // here to cover the paths that skip archiving.
               if (myFileapi != null)
               {
                   myFileapi.Close();
               }
               if (myFilemsg != null)
               {
                   myFilemsg.Close();
                   myFilemsg.Dispose();
                   myFilemsg = null;

               }
               

           }
        }


        /// <summary>
        /// Turns an amount string into digits with two implied decimals, left-padded with zeros to
        /// lun. A leading minus is replaced by '0', so the sign is dropped, and a value that fails
        /// to parse counts as 0. For example, "12.5" parsed as 12.5 formats as "12,50" under a
        /// comma-decimal culture, becomes "1250" and, with lun 8, "00001250".
        /// </summary>
        private static string Formattaincasso2(string valore, int lun)
        {
            Decimal x=0;
            try
            {
                try
                {
                    // An empty string throws on valore[0], and that exception is absorbed by the
                    // inner catch, leaving x at 0.
                    if (valore[0] == '-') { valore = "0" + valore.Substring(1, valore.Length - 1); }
                        x = Convert.ToDecimal(valore);
                }
                catch (Exception e)
                {
                };
                // "f2" uses the current culture's decimal separator, and a comma is the only
                // separator the next step removes.
                valore = String.Format("{0:f2}", x);
                if (valore.IndexOf(",") >= 0)
                {
                    valore = valore.Substring(0, valore.IndexOf(",")) + valore.Substring(valore.IndexOf(",") + 1, valore.Length - valore.IndexOf(",") - 1);
                }
                // Padding only adds characters; a result longer than lun is returned unchanged.
                while (valore.Length < lun)
                {
                    valore = "0" + valore;
                }
            }
            catch
            {
                // Fallback of lun zeros: "0" plus lun − 1 more, so lun 5 gives "00000".
                valore = "0";
                for (int c = 1; c < lun; c++)
                {
                    valore = "0" + valore;
                }
            }
            return valore;
        }

        /// <summary>
        /// Shortens a document number: strings containing "FATA" lose their first 9 characters, and
        /// for ZALMETOR or SELTARIA the "DDT\terminal\" prefix becomes "DDT ".
        /// </summary>
        private static string f_numdoc(string stringa)
        {
            if (stringa.ToUpper().IndexOf("FATA") >= 0)//fatture
            {
                // With a length of at least 9, Substring(9) is valid; exactly 9 characters leave
                // an empty string, and a 12-character value keeps its last 3.
                if (stringa.Length >= 9)
                {
                    stringa = stringa.Substring(9, stringa.Length - 9);
                }
            }
            else if (stringa.ToUpper().IndexOf("DDT" + "\\" + GestioneApplicazione.Cl_Applicazione.Codice_terminale + "\\") >= 0)//DDT
            {
                if (GestioneApplicazione.Cl_Applicazione.Societa.ToUpper().IndexOf("ZALMETOR") >= 0 || GestioneApplicazione.Cl_Applicazione.Societa.ToUpper().IndexOf("SELTARIA") >= 0)
                {
                    // Replace is case-sensitive on the original string, so the prefix is rewritten
                    // only when it appears exactly as built here.
                    stringa = stringa.Replace("DDT" + "\\" + GestioneApplicazione.Cl_Applicazione.Codice_terminale + "\\", "DDT ");
                }
               
            }
            return stringa;
        }
        #endregion
    }
}
