/*
 * Checks stock for pending orders, records scanned quantities and lots in temporary order rows,
 * and spreads a collected amount over open payment items (partite). GetArtFor_Disp gathers the
 * article codes of orders with TipoDocumento 'P' into a ProductListRequest. Setting_Art_Disp takes
 * ProductListResponse stock figures, writes them onto those orders' rows and flags orders that
 * exceed stock. The payment code shares static state of Cl_Ordine: mypart holds the amount and
 * payment details being entered, myCollectionpartite holds the items, and MYListPartite or
 * MyView_Partita are the views refreshed after changes. Incassa_Partita is the entry point; it
 * either copies one edited item back into the collection or calls Registra_Salda_Importo to
 * distribute the amount.
 */
using System;
using System.Collections.Generic;
using Toast = Android.Widget.Toast;
using System.Linq;
using IxteNia.DefinizioneTipi;
using Android.Views;
using Android.Widget;
using Android.Media;
using Mono.Data.Sqlite;

namespace IxteNia.GestioneApplicazione
{
    public static partial class Cl_Ordine
    {

        /// <summary>
        /// Writes stock figures onto pending orders and returns the row count of its last
        /// statement, the UPDATE that blocks orders. A product with giacenza 4.9 is written as 4;
        /// an order row with Quantita_ordine 3 and Quantita_Omaggio_ordine 2 then sums to 5 &gt; 4,
        /// so that order gets Bloccato and miazonacons set to 'X'.
        /// </summary>
        public static int Setting_Art_Disp(List<ProductListResponse> listart, List<ARTICOLI> lsart)
        {
            int xcount = 0;

            // Clears block flags and counters on every order header first, so that only orders
            // failing the check at the end of this run stay blocked.
            MyDatabase.mycommand.CommandText = "update  testata_ordine set Bloccato='', totpezziuv1=0, miazonacons=''   ";
            xcount = MyDatabase.mycommand.ExecuteNonQuery();

            foreach (var a in listart)
            {
                // Negative stock is clamped to zero on the caller's own object, so the caller's
                // list sees the change too.
                if (a.giacenza < 0)
                    a.giacenza = 0;


                // Only rows of orders with TipoDocumento 'P' receive stock, and the stock is
                // truncated to a whole number before binding.
                MyDatabase.mycommand.CommandText = "UPDATE righe_ordini set giacenza = @Giacenza where codice_articolo_ordine=@Codice  and numeroordine in (select numeroordine from  Testata_Ordine where TipoDocumento='P' )    ";
                MyDatabase.mycommand.Parameters.Clear();
                MyDatabase.mycommand.Parameters.AddWithValue("@Giacenza", decimal.ToInt64(decimal.Truncate(a.giacenza)));
                MyDatabase.mycommand.Parameters.AddWithValue("@Codice", a.codiceprodotto);
                xcount +=  MyDatabase.mycommand.ExecuteNonQuery();

                // Parameters are not cleared here, so this statement uses the @Giacenza and
                // @Codice values bound just above and stores the same truncated stock in the
                // article's SCONTOMAX column.
                MyDatabase.mycommand.CommandText = "UPDATE ARTICOLI set SCONTOMAX=@Giacenza where codice=@Codice";
                xcount = MyDatabase.mycommand.ExecuteNonQuery();
            }
            // Runs once, after all products are written. The sum includes ordered, free and
            // Omaggiborsellino quantities. Rows whose article got no stock figure in this call
            // keep the giacenza they already had.
            MyDatabase.mycommand.CommandText = " UPDATE Testata_Ordine set Bloccato='X' , miazonacons='X' where  TipoDocumento='P'  and    numeroordine in (select numeroordine from righe_ordini where (Quantita_ordine+Quantita_Omaggio_ordine+Omaggiborsellino)>giacenza )";
            xcount = MyDatabase.mycommand.ExecuteNonQuery();


            return xcount;
        }



        /// <summary>
        /// Resets one article in the temporary order rows so that its scanning starts over.
        /// </summary>
        public static void DeleteRowRiepilogoLotti(string sArticolo)
        {
            MyDatabase.mycommand.CommandText = "UPDATE temp_righe_ordini set Quantita_ordine =  0, totale_riga= 0  where codice_articolo_ordine=@Articolo     ";
            MyDatabase.mycommand.Parameters.Clear();
            MyDatabase.mycommand.Parameters.AddWithValue("@Articolo", sArticolo);
            MyDatabase.mycommand.ExecuteNonQuery();

            //delete di tutte le date e lotti per sto articolo. Se lo rinserisco riparte da 0 quantità Ordine e tutti i lotti cancellati
            MyDatabase.mycommand.CommandText = "DELETE FROM TEMP_Righe_Ordini_LOTTI where Codice_Articolo_Ordine =@Articolo";
            MyDatabase.mycommand.ExecuteNonQuery();

        }



        public static string UpdateRowRiepilogo(string sArticolo, int quantitaBarcode, string slottobarcode, string sScadenza,  int iriga, double qtatot, double Imp)
        {
            string xMess = "";

            // The WHERE clause compares the scanned total against Quantita_omaggio_ordine, so the
            // row is updated only while the total stays within it. When nothing matches, the row
            // is left unchanged.
            MyDatabase.mycommand.CommandText = "UPDATE temp_righe_ordini set Quantita_ordine =  @QtaTronc , totale_riga= @Importo" +
                " where  @QtaTot <=  Quantita_omaggio_ordine AND  codice_articolo_ordine=@Articolo";
            MyDatabase.mycommand.Parameters.Clear();
            MyDatabase.mycommand.Parameters.AddWithValue("@QtaTronc", Convert.ToInt64(System.Math.Truncate(qtatot)));
            MyDatabase.mycommand.Parameters.AddWithValue("@Importo", Imp);
            MyDatabase.mycommand.Parameters.AddWithValue("@QtaTot", qtatot);
            MyDatabase.mycommand.Parameters.AddWithValue("@Articolo", sArticolo);
            int a = MyDatabase.mycommand.ExecuteNonQuery();
            // Zero affected rows means the article is not in the temporary rows or the total went
            // past the limit. The lot step below still runs in either case.
            if(a<=0)
            {
                xMess = "Quantità letta superiore alla quantità da leggere";
            }

            if (Cl_Applicazione.Obj_vendita.GestioneLotti)
            {
                try
                {
                    // Parameters from the update are not cleared, so the insert binds its own
                    // values on top of those already bound.
                    MyDatabase.mycommand.CommandText = @"
                                        INSERT INTO TEMP_Righe_Ordini_LOTTI
                                        (NumeroOrdine, NumeroRiga, Codice_Articolo_ordine, LOTTO, Scadenza, Quantita,Sostituito)
                                        VALUES
                                        (@NumeroOrdine, @NumeroRiga, @CodiceArticolo, @Lotto, @Scadenza, @Quantita,@Sost)
                                       ";
                    MyDatabase.mycommand.Parameters.AddWithValue("@NumeroOrdine", Numero_Ordine);
                    MyDatabase.mycommand.Parameters.AddWithValue("@NumeroRiga", iriga);
                    MyDatabase.mycommand.Parameters.AddWithValue("@CodiceArticolo", sArticolo);
                    MyDatabase.mycommand.Parameters.AddWithValue("@Lotto", MyDatabase.SafeTrim(slottobarcode));
                    MyDatabase.mycommand.Parameters.AddWithValue("@Sost", "");
                    // The expiry string is normalised to yyyy-MM-dd. A string that does not parse
                    // throws here and is handled by the catch below in the same way as a failed
                    // insert.
                    string sScad = Convert.ToDateTime(sScadenza).ToString("yyyy-MM-dd");
                    MyDatabase.mycommand.Parameters.AddWithValue("@Scadenza", sScad);

                    MyDatabase.mycommand.Parameters.AddWithValue("@Quantita", Convert.ToDouble(quantitaBarcode));
                    int xc = MyDatabase.mycommand.ExecuteNonQuery();


                }
                catch (Exception exf)
                {
                    // When the insert fails, for instance because the lot row already exists, the
                    // scanned quantity is added onto the existing row for this article and lot.
                    MyDatabase.mycommand.CommandText = "  UPDATE TEMP_Righe_Ordini_LOTTI SET Quantita=Quantita+ @Quantita where codice_articolo_ordine=@CodiceArticolo and  LOTTO= @Lotto";
                    MyDatabase.mycommand.Parameters.AddWithValue("@CodiceArticolo", sArticolo);
                    MyDatabase.mycommand.Parameters.AddWithValue("@Lotto", MyDatabase.SafeTrim(slottobarcode));
                    MyDatabase.mycommand.Parameters.AddWithValue("@Quantita", Convert.ToDouble(quantitaBarcode));

                    try
                    {
                        int xc = MyDatabase.mycommand.ExecuteNonQuery();
                        // The insert's error becomes the message when the fallback matches no row
                        // or throws itself.
                        if (xc <= 0)
                            xMess = exf.Message;
                    }
                    catch 
                    {
                        xMess = exf.Message;
                    }
                }
            }


            return xMess;
        }

        /// <summary>
        /// Builds the availability request for every distinct article on orders of type 'P'. It
        /// appends one ARTICOLI entry per article to listart, which is not cleared first. QxcC is
        /// the article's QxcC only when UMStandard is 'C', otherwise 1. A null FlagPeso becomes ""
        /// and a null PesoPezzo becomes 0.
        /// </summary>
        public static ProductListRequest GetArtFor_Disp(ref List<ARTICOLI> listart)
        {

            ProductListRequest xreq = new ProductListRequest();
            xreq.dispType = ProductListRequest.DispType.Calculated;
            xreq.magCode = Cl_Applicazione.Filiale_Agente;

            List<string> articoli = new List<string>();


            // datareader creation 
            SqliteDataReader datareader = null;

     
            // Clears Bloccato on all order headers before reading, so block flags from an earlier
            // availability run do not linger.
            MyDatabase.mycommand.CommandText = "UPDATE Testata_Ordine set Bloccato=''   ";
           MyDatabase.mycommand.ExecuteNonQuery();


            try
            {
                string sqlStm = "SELECT distinct  Righe_Ordini.Codice_Articolo_ordine ,  Articoli.QxcC , Articoli.UMStandard , Articoli.FlagPeso , Articoli.Pesopezzo from Righe_Ordini inner join Articoli on (Articoli.Codice=Righe_Ordini.Codice_Articolo_ordine  ) where numeroordine in  ( select NumeroOrdine from Testata_Ordine where TipoDocumento='P'   )";

                // productList is filled only when a connection is available; otherwise the request
                // is returned with just dispType and magCode set.
                MyDatabase.GetConnection();

                if (MyDatabase.conn != null)
                {

                    MyDatabase.mycommand.CommandText = sqlStm;
                    datareader = MyDatabase.mycommand.ExecuteReader();

                    // Starts as an empty array, so a query with no rows yields an empty product
                    // list.
                    xreq.productList = new string[0];
                    while (datareader.Read())
                    {
                        articoli.Add(datareader["Codice_Articolo_ordine"].ToString());
                        // DBNull.ToString() gives "", so an article with UMStandard 'C' and no
                        // QxcC makes Convert.ToInt32 throw. The finally below still closes the
                        // reader.
                        listart.Add(new ARTICOLI() { Codice = datareader["Codice_Articolo_ordine"].ToString(), QxcC = (datareader["UMStandard"].ToString() == "C" ? Convert.ToInt32(datareader["QxcC"].ToString()) : 1), FlagPeso = (datareader["FlagPeso"] == DBNull.Value ? "" : datareader["FlagPeso"].ToString()), PesoPezzo = (datareader["PesoPezzo"] == DBNull.Value ? 0 : Convert.ToDouble(datareader["PesoPezzo"].ToString())) });

                    }
                    xreq.productList = articoli.ToArray();
                }
            }
            finally
            {
                {
                    // Always call Close when done reading.
                    if (datareader != null) datareader.Close();
                }
            }
            articoli.Clear();
            articoli = null;

            return xreq;
        }



        /// <summary>
        /// Puts an amount into the first empty payment slot of an item, trying Incasso, then
        /// Incasso2, then Incasso3. When both earlier slots hold amounts, Incasso3 is overwritten.
        /// If an amount arrives while any slot already holds one, abbuono is set to zero through
        /// the ref, so the discount survives only with the first payment.
        /// </summary>
        private static void f_setta_partita(Item_Partita partita, double inca, ref double abbuono, string stipo, string snumeroassegno, string sabi, string scab,string DataAssegno)
        {
            if (inca != 0 && abbuono != 0)
            {
                if (partita.Incasso != 0)
                {
                    abbuono = 0.0;
                }
                else if (partita.Incasso2 != 0)
                {
                    abbuono = 0.0;
                }
                else if (partita.Incasso3 != 0)
                {
                    abbuono = 0.0;
                }
            }
            if (partita.Incasso == 0 && inca != 0)
            {
                partita.Incasso = inca;
                partita.Tipopagamento = stipo;
                // Payment type 'C' clears the bank and cheque fields and keeps only the date. Any
                // other type copies ABI, CAB and cheque number.
                if (stipo == "C")
                {
                    partita.Abi = "";
                    partita.Cab = "";
                    partita.NumeroAssegno = "";
                    partita.DataAssegno = DataAssegno;
                }
                else
                {
                    partita.Abi = sabi;
                    partita.Cab = scab;
                    partita.NumeroAssegno = snumeroassegno;
                    partita.DataAssegno = DataAssegno;

                }
            }
            else if (partita.Incasso2 == 0 && inca != 0)
            {
                partita.Incasso2 = inca;
                partita.Tipopagamento2 = stipo;
                if (stipo == "C")
                {
                    partita.Abi2 = "";
                    partita.Cab2 = "";
                    partita.NumeroAssegno2 = "";
                    partita.DataAssegno2 = DataAssegno;
                }
                else
                {
                    partita.Abi2 = sabi;
                    partita.Cab2 = scab;
                    partita.NumeroAssegno2 = snumeroassegno;
                    partita.DataAssegno2 = DataAssegno;

                }
            }
            else if (inca != 0)
            {
                partita.Incasso3 = inca;
                partita.Tipopagamento3 = stipo;
                if (stipo == "C")
                {
                    partita.Abi3 = "";
                    partita.Cab3 = "";
                    partita.NumeroAssegno3 = "";
                    partita.DataAssegno3 = DataAssegno;
                }
                else
                {
                    partita.Abi3 = sabi;
                    partita.Cab3 = scab;
                    partita.NumeroAssegno3 = snumeroassegno;
                    partita.DataAssegno3 = DataAssegno;

                }
            }
            // The total is recomputed from all three slots rather than incremented, so it always
            // matches what the slots now hold.
            if (inca != 0)
            {
                partita.TotaleIncassato = partita.Incasso + partita.Incasso2 + partita.Incasso3;
            }
        }


        /// <summary>
        /// Spreads the amount in mypart.Incasso over the items in myCollectionpartite, in list
        /// order, filling each item's balance (DaIncassare minus TotaleIncassato). When any item is
        /// checked, only checked items take part; otherwise all do. Example: with 150 and balances
        /// 100, 80 and 50, the first pass marks index 1 as last; index 0 then gets 100, index 1
        /// gets 50.00 and index 2 nothing.
        /// </summary>
        public static void Registra_Salda_Importo(bool Selezionate_Partite)
        {

            bool Iserror = false;
            try
            {
            // Returning here still runs the finally block, so selections are reset and the list is
            // refreshed even when nothing is distributed.
            if (mypart == null) return;
            double importoinc = 0;
            try
            {
               importoinc = (mypart.Incasso);
                // Adding 0.001 before comparing means a balance stored as slightly over 100.00 is
                // still covered by a payment of 100.00. Math.Round to two decimals below drops the
                // extra from stored values: in the 150 example, index 1 receives 50.001 and stores
                // 50.00.
                importoinc += 0.001;
            }
            catch
            {

            }

            if (importoinc == 0) return;

            // Only 'A' and 'T' are kept as given; any other payment type, including empty, is
            // treated as 'C'.
            string stipopagamento = "C";
            if (mypart.Tipopagamento == "A")
                stipopagamento = "A";
            else if (mypart.Tipopagamento == "T")
                stipopagamento = "T";



            string sDataAssegno = DateTime.Today.ToShortDateString();
            try
            {
                sDataAssegno =mypart.DataAssegno;
            }
            catch
            {
                
            }

            string snumeroassegno = mypart.NumeroAssegno;
            string sabi = mypart.Abi;
            string scab = mypart.Cab;
            int lastpartita = -1;

                //Su collection partite, nel caso ci siano partite selezionate lascio queste, altrimenti metto in effetti tutte 
                double impdadistribuire = 0;
                double intera = 0;
                                double distribuito = 0;

                bool booleanSel = false;

                Item_Partita mp31 = null;
                // Finds whether any item is checked, which decides whether the distribution is
                // limited to checked items.
                for (int i = 0; i <= myCollectionpartite.Count - 1; i++)
                {
                    mp31 = myCollectionpartite[i];
                    if (mp31.seleziona)
                    {
                        booleanSel = true;
                        break;
                    }
                }


                Item_Partita mp320 = null;



                // A negative balance on any item sets Iserror. Items before the last one then take
                // their full balance, however much of the amount is left.
                for (int i = 0; i <= myCollectionpartite.Count - 1; i++)
                {

                    mp320 = myCollectionpartite[i];

                    if (mp320.DaIncassare < 0)
                    {
                        Iserror = true;
                        break;
                    }
                }



                impdadistribuire = importoinc;
                bool pos = true;


                // The first pass subtracts each eligible balance from the amount to find
                // lastpartita, the index where the amount runs out, or the last eligible index if
                // it never does. With 150 and balances 100, 80 and 50, the remainder goes 50, -30,
                // -80, so lastpartita is 1. pos keeps later non-positive remainders from moving
                // it.
                for (int j = 0; j <= myCollectionpartite.Count - 1; j++)
                {
                    // An item is eligible when nothing is checked or when it is itself checked.
                    // Here & on two booleans evaluates both sides.
                    if ((booleanSel & myCollectionpartite[j].seleziona) || booleanSel == false)
                    {

                        impdadistribuire = impdadistribuire - (myCollectionpartite[j].DaIncassare - myCollectionpartite[j].TotaleIncassato);



                        if (impdadistribuire > 0)
                        {
                            lastpartita = j;

                            pos = true;
                        }

                        else
                        {

                            if (pos)
                            {
                                lastpartita = j;
                                pos = false;
                            }

                        }

                    }
                }

                // The second pass gives each eligible item up to lastpartita its full balance when
                // enough is left, or else whatever remains.
                distribuito = importoinc;

                // With no eligible items, lastpartita stays -1 and this loop does nothing.
                for (int j = 0; j <= lastpartita; j++)
                {
                    if (((booleanSel & myCollectionpartite[j].seleziona) || booleanSel == false))
                    {
                        // Math.Abs lets the same comparison work for negative balances and
                        // negative remaining amounts.
                        if (Math.Abs(distribuito) >= Math.Abs(myCollectionpartite[j].DaIncassare - myCollectionpartite[j].TotaleIncassato) || (j != lastpartita && Iserror))
                        {
                            intera = myCollectionpartite[j].DaIncassare - myCollectionpartite[j].TotaleIncassato;

                        }
                        else
                        {
                            intera = distribuito;
                        }

                        distribuito -= intera;
                        intera = System.Math.Round(intera, 2);

                        // The share goes into the first empty payment slot, as in f_setta_partita.
                        // Here, though, no discount is touched and a zero share writes nothing.
                        if (myCollectionpartite[j].Incasso == 0)
                        {
                            if (intera != 0)
                            {
                                myCollectionpartite[j].Incasso = intera;
                                myCollectionpartite[j].Tipopagamento = stipopagamento;
                                if (stipopagamento == "C")
                                {
                                    myCollectionpartite[j].Abi = "";
                                    myCollectionpartite[j].Cab = "";
                                    myCollectionpartite[j].NumeroAssegno = "";
                                    myCollectionpartite[j].DataAssegno = sDataAssegno;
                                }
                                else
                                {
                                    myCollectionpartite[j].Abi = sabi;
                                    myCollectionpartite[j].Cab = scab;
                                    myCollectionpartite[j].NumeroAssegno = snumeroassegno;
                                    myCollectionpartite[j].DataAssegno = sDataAssegno;

                                }

                            }
                        }
                        else if (myCollectionpartite[j].Incasso2 == 0)
                        {
                            if (intera != 0)
                            {
                                myCollectionpartite[j].Incasso2 = intera;
                                myCollectionpartite[j].Tipopagamento2 = stipopagamento;
                                if (stipopagamento == "C")
                                {
                                    myCollectionpartite[j].Abi2 = "";
                                    myCollectionpartite[j].Cab2 = "";
                                    myCollectionpartite[j].NumeroAssegno2 = "";
                                    myCollectionpartite[j].DataAssegno2 = sDataAssegno;
                                }
                                else
                                {
                                    myCollectionpartite[j].Abi2 = sabi;
                                    myCollectionpartite[j].Cab2 = scab;
                                    myCollectionpartite[j].NumeroAssegno2 = snumeroassegno;
                                    myCollectionpartite[j].DataAssegno2 = sDataAssegno;

                                }
                            }

                        }
                        else
                        {
                            if (intera != 0)
                            {
                                myCollectionpartite[j].Incasso3 = intera;
                                myCollectionpartite[j].Tipopagamento3 = stipopagamento;
                                if (stipopagamento == "C")
                                {
                                    myCollectionpartite[j].Abi3 = "";
                                    myCollectionpartite[j].Cab3 = "";
                                    myCollectionpartite[j].NumeroAssegno3 = "";
                                    myCollectionpartite[j].DataAssegno3 = sDataAssegno;
                                }
                                else
                                {
                                    myCollectionpartite[j].Abi3 = sabi;
                                    myCollectionpartite[j].Cab3 = scab;
                                    myCollectionpartite[j].NumeroAssegno3 = snumeroassegno;
                                    myCollectionpartite[j].DataAssegno3 = sDataAssegno;

                                }

                            }

                        }

                        if (intera != 0)
                        {
                            myCollectionpartite[j].TotaleIncassato = myCollectionpartite[j].Incasso + myCollectionpartite[j].Incasso2 + myCollectionpartite[j].Incasso3;

                        }
                    }
                }
            }
            finally
            {
                //reset selected
                foreach (Item_Partita pss in myCollectionpartite)
                {
                    // Selection is cleared after every attempt, so the next distribution starts
                    // with no items checked.
                    pss.seleziona = false;
                }
                //aggiorno la list
                if (MYListPartite != null)
                {
                    int firstVisiblePosition = MYListPartite.FirstVisiblePosition;
                    for (int i = 0; i <= myCollectionpartite.Count - 1; i++)
                    {
                        // GetChildAt takes a position among the rows currently on screen, so the
                        // collection index is shifted by FirstVisiblePosition. Items scrolled off
                        // screen return null and are skipped here.
                        var vv = ((ViewGroup)MYListPartite).GetChildAt(i - firstVisiblePosition);
                        if (vv != null)
                        {
                            vv.FindViewById<TextView>(Resource.Id.IMPINCASSATO).Text = string.Format("{0:0.00}", myCollectionpartite[i].TotaleIncassato);
                            vv.FindViewById<TextView>(Resource.Id.editIncasso1).Text = myCollectionpartite[i].Tipopagamento + " " + myCollectionpartite[i].Tipopagamento2 + " " + myCollectionpartite[i].Tipopagamento3;

                            vv.FindViewById<TextView>(Resource.Id.NETTO2).Text = string.Format("{0:0.00}", myCollectionpartite[i].DaIncassare);
                            vv.FindViewById<CheckBox>(Resource.Id.checkBox1).Checked = false;
                        }
                    }

                    (Cl_Applicazione.Scadenzario as IxteNia.Elenco_Partite).Calcola_Totali();
                }
            }
        }

        /// <summary>
        /// Commits an entered payment. When a single item's view is open (MyView_Partita), it
        /// tidies mypart and copies it into the collection at Position_Partita. Otherwise it hands
        /// the amount to Registra_Salda_Importo for distribution over the list.
        /// </summary>
        public static void Incassa_Partita()
        {
            bool isSel = false;
            if (MyView_Partita != null && mypart != null)
            {
                MyView_Partita.FindViewById<TextView>(Resource.Id.IMPINCASSATO).Text = string.Format("{0:0.00}", mypart.Incasso + mypart.Incasso2 + mypart.Incasso3);
                // Slots with no amount are reset to empty details, today's date and a zero
                // discount, so old cheque data is not saved with an empty slot.
                if (mypart.Incasso == 0)
                {
                    mypart.Abi = "";
                    mypart.Cab = "";
                    mypart.NumeroAssegno = "";
                    mypart.Tipopagamento = "";
                    mypart.DataAssegno = DateTime.Today.ToShortDateString();
                    mypart.Abbuono = 0;
                }
                if (mypart.Incasso2 == 0)
                {
                    mypart.Abi2 = "";
                    mypart.Cab2 = "";
                    mypart.NumeroAssegno2 = "";
                    mypart.Tipopagamento2 = "";
                    mypart.DataAssegno2 = DateTime.Today.ToShortDateString();
                    mypart.Tipopagamento2 = "";
                    mypart.Abbuono2 = 0;
                }
                if (mypart.Incasso3 == 0)
                {
                    mypart.Abi3 = "";
                    mypart.Cab3 = "";
                    mypart.NumeroAssegno3 = "";
                    mypart.Tipopagamento3 = "";
                    mypart.DataAssegno3 = DateTime.Today.ToShortDateString();
                    mypart.Tipopagamento3 = "";
                    mypart.Abbuono3 = 0;
                }
                MyView_Partita.FindViewById<TextView>(Resource.Id.editIncasso1).Text = mypart.Tipopagamento + " " + mypart.Tipopagamento2 + " " + mypart.Tipopagamento3;

                // Copies every slot field back one by one, and recomputes TotaleIncassato from the
                // three amounts.
                if (myCollectionpartite[Position_Partita] != null)
                {
                    myCollectionpartite[Position_Partita].Abi = mypart.Abi;
                    myCollectionpartite[Position_Partita].Cab = mypart.Cab;
                    myCollectionpartite[Position_Partita].Incasso = mypart.Incasso;
                    myCollectionpartite[Position_Partita].NumeroAssegno = mypart.NumeroAssegno;
                    myCollectionpartite[Position_Partita].DataAssegno = mypart.DataAssegno;
                    myCollectionpartite[Position_Partita].Tipopagamento = mypart.Tipopagamento;
                    myCollectionpartite[Position_Partita].Abbuono = mypart.Abbuono;

                    myCollectionpartite[Position_Partita].Abi2 = mypart.Abi2;
                    myCollectionpartite[Position_Partita].Cab2 = mypart.Cab2;
                    myCollectionpartite[Position_Partita].Incasso2 = mypart.Incasso2;
                    myCollectionpartite[Position_Partita].NumeroAssegno2 = mypart.NumeroAssegno2;
                    myCollectionpartite[Position_Partita].DataAssegno2 = mypart.DataAssegno2;
                    myCollectionpartite[Position_Partita].Tipopagamento2 = mypart.Tipopagamento2;
                    myCollectionpartite[Position_Partita].Abbuono2 = mypart.Abbuono2;

                    myCollectionpartite[Position_Partita].Abi3 = mypart.Abi3;
                    myCollectionpartite[Position_Partita].Cab3 = mypart.Cab3;
                    myCollectionpartite[Position_Partita].Incasso3 = mypart.Incasso3;
                    myCollectionpartite[Position_Partita].NumeroAssegno3 = mypart.NumeroAssegno3;
                    myCollectionpartite[Position_Partita].DataAssegno3 = mypart.DataAssegno3;
                    myCollectionpartite[Position_Partita].Tipopagamento3 = mypart.Tipopagamento3;
                    myCollectionpartite[Position_Partita].TotaleIncassato = mypart.Incasso + mypart.Incasso2 + mypart.Incasso3;
                    myCollectionpartite[Position_Partita].Abbuono3 = mypart.Abbuono3;
                    myCollectionpartite[Position_Partita].giorniritardo = mypart.giorniritardo;
                    return;
                }
            }
            else if (mypart != null)
            {
                isSel = false;

                if (MYListPartite != null)
                {
                    int firstVisiblePosition = MYListPartite.FirstVisiblePosition;
                    // Looks for any checked row on screen. Rows not currently visible have no
                    // child view, so they are not considered.
                    for (int i = 0; i <= MYListPartite.Count - 1; i++)
                    {
                        var vv = ((ViewGroup)MYListPartite).GetChildAt(i - firstVisiblePosition);
                        if (vv != null)
                        {
                            CheckBox checkBox = vv.FindViewById<CheckBox>(Resource.Id.checkBox1);
                            if (checkBox.Checked)
                            {
                                isSel = true;
                                break;
                            }
                        }
                    }
                }
                Registra_Salda_Importo(isSel);
            }
        }

    }
}
