/*
 * Builds, reloads and books sales documents from static order state shared across the partial
 * class. Genera_XE and Genera_RESOGLOBALE read GIACENZETENTATA joined to ARTICOLI and LISTINO,
 * sorted by product code. Each product is filled into item_articolo through Set_Item_Articolo, its
 * lots are gathered in Obj_vendita.mylist_lotti, and the product is written with
 * MyDatabase.Registra_Riga_DB before a closing Registra_Ordine. Recupera_Ordine resets the statics
 * and either opens a new numbered order or loads a stored one, choosing TipoFat along the way.
 * Insert_Partita books the document in PARTITE and refreshes the client's overdue flags. Every
 * query reuses the shared MyDatabase commands, so each method rewrites CommandText and parameters
 * before executing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Android.App;
using Android.Content;
using Android.Database;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Mono.Data.Sqlite;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using static Android.Icu.Util.LocaleData;

namespace IxteNia.GestioneApplicazione
{
    public static partial class Cl_Ordine
    {

        /// <summary>
        /// Overwrites the shared item_articolo from the row rr is positioned on, so the caller must
        /// have called Read() successfully and created item_articolo first. Only CODICEPRODOTTO,
        /// DESCRIZIONE, INIZQTAUV1, PREZZO, IVA, qConf, QxcC, MACROREPARTO and, when Xe is true,
        /// CARQTAUV1 come from the row. Every other field gets a fixed default, so no value carries
        /// over from the previous product. A column missing from the caller's query makes the
        /// indexer fail.
        /// </summary>
        public static void Set_Item_Articolo(SqliteDataReader rr, Boolean Xe)
        {
            item_articolo.Codice = rr["CODICEPRODOTTO"].ToString();
            // A NULL description gets the fixed placeholder text rather than an empty string.
            item_articolo.Descrizione = (rr["DESCRIZIONE"] != DBNull.Value) ? rr["DESCRIZIONE"].ToString() : "articolo non trovato ";

            item_articolo.Scontoborsellino = 0;
            item_articolo.Omaggiborsellino = 0;
            item_articolo.ConsFatturato = 0;
            item_articolo.ConsFatturato_old = 0;
            item_articolo.ConsOmaggi_old = 0;
            item_articolo.ConsOmaggi = 0;
            item_articolo.escludi_sc_qta = false;

            // This later assignment is the one that holds, so escludi_sc_qta is true on every item
            // built here.
            item_articolo.escludi_sc_qta = true;
            item_articolo.FlagTiposco = "";
            item_articolo.FLAG_SPECIALE = "";
            item_articolo.CategoriaBorsellino = "";
            item_articolo.Flagscontomerce = "";
            item_articolo.Disponibilita = 0;
            // The discount code starts equal to the product code read above.
            item_articolo.codice_sconto = item_articolo.Codice;
            item_articolo.ArticoloPrenotazione = "";
            item_articolo.PREZZOMINIMO = 0;

            // Only when Xe is true is CARQTAUV1 taken as the gift quantity. Genera_XE passes true
            // and Genera_RESOGLOBALE passes false.
            if (Xe)
            {

                item_articolo.QtaOmaggio = (rr["CARQTAUV1"] == DBNull.Value) ? 0 : Convert.ToDouble(rr["CARQTAUV1"].ToString());
            }
            else
            {
                item_articolo.QtaOmaggio = 0;
            }

            // Ordered quantity is the INIZQTAUV1 value of the row, or 0 when NULL.
            // Genera_RESOGLOBALE adjusts it again after this call.
            item_articolo.QtaOrdinata = (rr["INIZQTAUV1"] == DBNull.Value) ? 0 : Convert.ToDouble(rr["INIZQTAUV1"].ToString());
            item_articolo.UVOrdinata = "C";
            item_articolo.APrezzoSpeciale = false;
            item_articolo.InOfferta = 0;

            // PREZZO is NULL when the LEFT OUTER JOIN on LISTINO finds no row for the chosen price
            // list code, and the price then becomes 0.
            item_articolo.PrezzoApplicato = (rr["PREZZO"] == DBNull.Value) ? 0 : Convert.ToDouble(rr["PREZZO"].ToString());
            item_articolo.ScontoP1Applicato = 0;
            item_articolo.ScontoP5Applicato = 0;
            item_articolo.ScontoP2Applicato = 0;
            item_articolo.ScontoP3Applicato = 0;
            item_articolo.ScontoP4Applicato = 0;
            item_articolo.Scontoborsellino = 0;
            item_articolo.Omaggiborsellino = 0;
            item_articolo.ConsFatturato = 0;
            item_articolo.ConsFatturato_old = 0;
            item_articolo.ConsOmaggi = 0;
            item_articolo.ConsOmaggi_old = 0;
            item_articolo.IVA = (rr["IVA"] == DBNull.Value) ? 0 : Convert.ToDouble(rr["IVA"].ToString());
            item_articolo.PrezzoRiferimento = 0;
            item_articolo.ScontoP1Riferimento = 0;
            item_articolo.ScontoP2Riferimento = 0;
            item_articolo.ScontoP3Riferimento = 0;
            item_articolo.ScontoP4Riferimento = 0;

            item_articolo.QtaVenRiferimento = 0;
            item_articolo.QtaOmaRiferimento = 0;

            // The special price is taken from the same PREZZO column as the applied price, so both
            // start equal.
            item_articolo.PrezzoSpeciale = (rr["PREZZO"] == DBNull.Value) ? 0 : Convert.ToDouble(rr["PREZZO"].ToString());
            item_articolo.ScontoP1Speciale = 0;
            item_articolo.ScontoP2Speciale = 0;
            item_articolo.ScontoP3Speciale = 0;
            item_articolo.ScontoP4Speciale = 0;

            item_articolo.QtaVenSpeciale = 0;
            item_articolo.QtaOmaSpeciale = 0;

            // qConf and QxcC go through Convert.ToInt16, so values outside the Int16 range throw
            // an OverflowException. NULL defaults to 1.
            item_articolo.QxP = (rr["qConf"] != DBNull.Value) ? Convert.ToInt16(rr["qConf"].ToString()) : 1;
            item_articolo.QxcC = (rr["QxcC"] != DBNull.Value) ? Convert.ToInt16(rr["QxcC"].ToString()) : 1;
            item_articolo.QxcM = 1;
            item_articolo.UnitaDefault = "C";
            item_articolo.DesPezzo = "";
            item_articolo.DesCart = "CR";
            item_articolo.Accisa = 0;
            item_articolo.Conai = 0;
            item_articolo.Contrassegno = 0;
            item_articolo.Tassa = 0;
            item_articolo.CauzioneBottiglia = 0;
            item_articolo.CauzioneCassa = 0;
            item_articolo.Nota = "";
            item_articolo.IDCanvassArticolo = "";
            item_articolo.IDCanvassArticolo = "";
            item_articolo.IDCanvass_ordine = "";
            item_articolo.IDCanvass = "";
            item_articolo.canvass_appl = "";
            item_articolo.Costo = 0;
            item_articolo.CodiceMacro = (rr["MACROREPARTO"] == DBNull.Value) ? "" : rr["MACROREPARTO"].ToString();
            item_articolo.FlagPeso = "";
            item_articolo.Pesopezzo = 0;
            // Repeats the rule of the Xe branch above and gives the same result. For example, Xe
            // false gives 0, and Xe true with CARQTAUV1 = 4 gives 4.
            item_articolo.QtaOmaggio = (!Xe || rr["CARQTAUV1"] == DBNull.Value) ? 0 : Convert.ToDouble(rr["CARQTAUV1"].ToString());

        }
        /// <summary>
        /// Counts testata_ordine rows with Bloccato = 'X' and TipoDocumento = 'P'. It uses
        /// mycommand, not mycommand_inc, and sets no parameters.
        /// </summary>
        public static int f_quanti_ordBloccati()
        {
            int xRet = 0;


            MyDatabase.mycommand.CommandText = "select count(*) as tot from testata_ordine where Bloccato='X' and TipoDocumento='P'    ";
            SqliteDataReader rr = MyDatabase.mycommand.ExecuteReader();
            if (rr.Read())
            {

                // count(*) returns one row even on an empty table, so the NULL test only covers a
                // missing value. The result then falls back to 0.
                xRet = (rr["tot"] == DBNull.Value) ? 0 : Convert.ToInt32(rr["tot"].ToString());


            }
            // The reader is closed before returning, so the shared command is free for the next
            // query.
            rr.Close();


            return xRet;

        }


        /// <summary>
        /// Turns every stock row with INIZQTAUV1 + CARQTAUV1 &gt; 0 into document rows, one per
        /// product, then saves the document with state "N". The inner join drops stock rows whose
        /// product has no ARTICOLI entry. ORDER BY CODICEPRODOTTO keeps all lots of a product
        /// contiguous, which the control break on swkcodice depends on.
        /// </summary>
        public static void Genera_XE(Android.Content.Context ctx)
        {
            string swkcodice = "";

            int XRiga = 0;
            // Price list "1" is the default, and list "2" is used when Cl_Applicazione.TALBELIO is
            // set. Only these two literals reach the SQL text built below.
            String x_Listino = "1";
            if (Cl_Applicazione.TALBELIO)
            {
                x_Listino = "2";
            }
            MyDatabase.mycommand_inc.CommandText = "SELECT GIACENZETENTATA.*, ARTICOLI.*, LISTINO.* FROM GIACENZETENTATA " +
                "inner join ARTICOLI on (ARTICOLI.Codice=GIACENZETENTATA.CODICEPRODOTTO)" +
                " left outer join LISTINO on ( LISTINO.CODICEARTICOLO= GIACENZETENTATA.CODICEPRODOTTO AND " +
                "LISTINO.CODICE='" + x_Listino + "') where ((INIZQTAUV1 +CARQTAUV1) >0  ) ORDER BY CODICEPRODOTTO";
            SqliteDataReader rr = MyDatabase.mycommand_inc.ExecuteReader();
            while (rr.Read())
            {
                // XRiga counts reader rows, not products. For product A with two lots followed by
                // product B, the lots get iriga 1 and 2 for A, then 3 for B.
                XRiga++;
                // item_articolo is created only the first time. After that the same object is
                // reused and overwritten for each product.
                if (item_articolo == null)
                {
                    item_articolo = new DefinizioneTipi.TableArticoli();
                }

                // A new code means the previous product is complete. Its item is still in
                // item_articolo and its lots are still in mylist_lotti at this point.
                if (swkcodice != rr["CODICEPRODOTTO"].ToString())
                {
                    // Skipped on the first row, where swkcodice is still empty, because there is
                    // nothing to write yet.
                    if (swkcodice != "")
                    {
                        MyDatabase.Registra_Riga_DB(item_articolo, true, false, "", "", -1);

                    }

                    // Item fields come only from the first row of each product. For A with lots at
                    // INIZQTAUV1 5 and 3, QtaOrdinata is 5, while both lots go into the list.
                    Set_Item_Articolo(rr, true);



                    // The list is emptied only after the previous product has been written, so it
                    // holds the lots of one product at a time.
                    Cl_Applicazione.Obj_vendita.mylist_lotti.Clear();
                    Cl_Applicazione.Obj_vendita.mylist_lotti.Add(new Lotti
                    {
                        iriga = XRiga,
                        CodiceProdotto = rr["CodiceProdotto"].ToString(),
                        Lotto = rr["LOTTO"].ToString(),
                        Scadenza = Convert.ToDateTime(rr["Scadenza"].ToString()),
                        Giacenza = Convert.ToDouble(rr["Inizqtauv1"].ToString()),
                        Venduto = Convert.ToDouble(rr["Inizqtauv1"].ToString()) + Convert.ToDouble(rr["CARQTAUV1"].ToString()) - Convert.ToDouble(rr["VendutoQtauv1"].ToString()),
                    });
                    swkcodice = rr["CODICEPRODOTTO"].ToString();
                }
                else
                {
                    // A further lot of the same product adds only a lot entry. item_articolo is
                    // left untouched.
                    Cl_Applicazione.Obj_vendita.mylist_lotti.Add(new Lotti
                    {
                        iriga = XRiga,
                        CodiceProdotto = rr["CodiceProdotto"].ToString(),
                        Lotto = rr["LOTTO"].ToString(),
                        Scadenza = Convert.ToDateTime(rr["Scadenza"].ToString()),
                        Giacenza = Convert.ToDouble(rr["Inizqtauv1"].ToString()),
                        Venduto = Convert.ToDouble(rr["Inizqtauv1"].ToString()) + Convert.ToDouble(rr["CARQTAUV1"].ToString()) - Convert.ToDouble(rr["VendutoQtauv1"].ToString()),
                    });
                }
            }
            rr.Close();

            // The loop writes a product only when the code changes, so the last product is written
            // here. With no rows nothing is written, yet Registra_Ordine below still runs.
            if (swkcodice != "")
            {//1.9.1 MAGGIO si applica la riga finale dell'ultimo articolo con i parametri memorizzati nella classe item
                MyDatabase.Registra_Riga_DB(item_articolo, true, false, "", "", -1);

            }



            // The document is saved with stato "N" and imponibili false, and without a signature,
            // after the movement flag is cleared and Setting_Inifio_Fine_Giro(true) is called.
            Cl_Applicazione.Obj_vendita.Da_Movimentare = false;
            Cl_Applicazione.Obj_vendita.Setting_Inifio_Fine_Giro(true);
            Registra_Ordine("N", false, ctx, "");

        }

        /// <summary>
        /// Same control-break scheme as Genera_XE, but with price list "1" always and Xe false, so
        /// gift quantities are 0. After saving, it empties GIACENZETENTATA. The filter is
        /// INIZQTAUV1 &gt; 0 OR carqtauv1 &gt; 0. For example, INIZ 3 with CAR -5 passes here but
        /// fails the sum test used by Genera_XE.
        /// </summary>
        public static void Genera_RESOGLOBALE(Android.Content.Context ctx)
        {
            string swkcodice = "";

            int XRiga = 0;


            MyDatabase.mycommand_inc.CommandText = "SELECT GIACENZETENTATA.*, ARTICOLI.*, LISTINO.* FROM GIACENZETENTATA " +
                "inner join ARTICOLI on (ARTICOLI.Codice=GIACENZETENTATA.CODICEPRODOTTO)" +
                " left outer join LISTINO on ( LISTINO.CODICEARTICOLO= GIACENZETENTATA.CODICEPRODOTTO AND " +
                "LISTINO.CODICE='1') where( INIZQTAUV1 >0 OR carqtauv1>0) ORDER BY CODICEPRODOTTO";
            SqliteDataReader rr = MyDatabase.mycommand_inc.ExecuteReader();



            while (rr.Read())
            {
                XRiga++;
                if (item_articolo == null)
                {
                    item_articolo = new DefinizioneTipi.TableArticoli();
                }

                if (swkcodice != rr["CODICEPRODOTTO"].ToString())
                {
                    if (swkcodice != "")
                    {
                        MyDatabase.Registra_Riga_DB(item_articolo, true, false, "", "", -1);


                    }
                    // Afterwards QtaOrdinata becomes INIZ - venduto + CAR. For example, 10 - 4 + 2
                    // = 8. The vendutoqtauv1 and carqtauv1 reads have no NULL check.
                    Set_Item_Articolo(rr, false);
                    // faccio la resituzione di tutto
                    item_articolo.QtaOrdinata = item_articolo.QtaOrdinata - Convert.ToDouble(rr["vendutoqtauv1"].ToString()) + Convert.ToDouble(rr["carqtauv1"].ToString());
                    Cl_Applicazione.Obj_vendita.mylist_lotti.Clear();
                    Cl_Applicazione.Obj_vendita.mylist_lotti.Add(new Lotti
                    {
                        iriga = XRiga,
                        CodiceProdotto = rr["CodiceProdotto"].ToString(),
                        Lotto = rr["LOTTO"].ToString(),
                        Scadenza = Convert.ToDateTime(rr["Scadenza"].ToString()),
                        Giacenza = Convert.ToDouble(rr["Inizqtauv1"].ToString()),
                        Venduto = Convert.ToDouble(rr["Inizqtauv1"].ToString()) + Convert.ToDouble(rr["carqtauv1"].ToString()) - Convert.ToDouble(rr["vendutoqtauv1"].ToString()),
                    });
                    swkcodice = rr["CODICEPRODOTTO"].ToString();
                }
                else
                {
                    Cl_Applicazione.Obj_vendita.mylist_lotti.Add(new Lotti
                    {
                        iriga = XRiga,
                        CodiceProdotto = rr["CodiceProdotto"].ToString(),
                        Lotto = rr["LOTTO"].ToString(),
                        Scadenza = Convert.ToDateTime(rr["Scadenza"].ToString()),
                        Giacenza = Convert.ToDouble(rr["Inizqtauv1"].ToString()),
                        Venduto = Convert.ToDouble(rr["Inizqtauv1"].ToString()) + Convert.ToDouble(rr["carqtauv1"].ToString()) - Convert.ToDouble(rr["vendutoqtauv1"].ToString()),
                    });
                }
            }
            rr.Close();
            if (swkcodice != "")
            {//1.9.1 MAGGIO si applica la riga finale dell'ultimo articolo con i parametri memorizzati nella classe item
                MyDatabase.Registra_Riga_DB(item_articolo, true, false, "", "", -1);

            }



            // Unlike Genera_XE, this does not call Setting_Inifio_Fine_Giro before saving.
            Cl_Applicazione.Obj_vendita.Da_Movimentare = false;
            Registra_Ordine("N", false, ctx, "");
            // The delete runs only after Registra_Ordine returns, so an exception during saving
            // leaves the stock rows in place. It removes every row, not only the ones read above.
            MyDatabase.mycommand_inc.CommandText = "DELETE FROM GIACENZETENTATA";
            MyDatabase.mycommand_inc.ExecuteNonQuery();

        }


        /// <summary>
        /// Resets all static order and header state for a client, then sets up either a new order
        /// (Numord 0) or a stored one. It ends by filling the temporary order tables through
        /// Insert_Tmp_Ordine.
        /// </summary>
        public static void Recupera_Ordine(string Codice_Cliente, int Numord, bool _storico, bool Recupero, string stipoDoc)
        {
            // Temporary tables and lots are cleared only for a fresh load. With Recupero true they
            // are kept.
            if (!Recupero)
            {
                MyDatabase.Pulisci_temporanei();
                Cl_Applicazione.Obj_vendita.Deleting_Lotti(); // come i lotti temporanei: niente lotti del documento precedente
            }



            Cl_Applicazione.deleteCache(null);



            storico = _storico;
            TipoFat = "F";
            list_imponibili.Clear();
            //parametri per prezzare i prodotti
            Tipo_Incasso = "";
            NumAssegno = "";
            AbiAssegno = "";
            CabAssegno = "";
            Nome_Cliente2 = "";
            Cliente_PIVA = "";
            Cliente_CF = "";
            Causale_DDT = "";
            //Leggo il cliente per intestazione
            CLIENTE_FATTURA = "";
            NOME_FATTURAZIONE = "";
            NOME_FATTURAZIONE2 = "";
            INDIRIZZO_FATTURAZIONE = "";
            LOCALITA_FATTURAZIONE = "";
            CAP_FATTURAZIONE = "";
            PROVINCIA_FATTURAZIONE = "";
            PIVA_FATTURAZIONE = "";
            CF_FATTURAZIONE = "";

            SCONTIPROMO = 0;
            Rivalsaiva1 = 0;
            Rivalsaiva2 = 0;
            Rivalsaiva3 = 0;
            Rivalsaiva4 = 0;
            Provvisorio = "";
            Caricato = "N";
            CodicePrenotazione = "";
            NumeroDocumentoERP = "";
            Incasso = 0;
            Flag_Fido_Ordine = "";
            // Starts false when Interfaccia_Maestrale is set and true otherwise. The client check
            // further down may set it back to true.
            Reso_Rivendibile = (Cl_Applicazione.Interfaccia_Maestrale ? 0 : 1) != 0;



            // Collections that already exist are emptied in place rather than replaced.
            if (myCollection_Prodotti != null)
            {
                myCollection_Prodotti.Clear();
            }
            if (myCollection_Righe_Ordine != null)
            {
                myCollection_Righe_Ordine.Clear();
            }
            if (myCollection_Prodotti_TMP != null)
            {
                myCollection_Prodotti_TMP.Clear();

            }
            if (myList_Scontiqta_Ordine != null)
            {
                myList_Scontiqta_Ordine.Clear();
            }
            else
            {
                myCollection_Prodotti_TMP = new System.Collections.Generic.List<IxteNia.DefinizioneTipi.TableArticoli>();
            }

            if (myCollection_Prodotti_Storico == null)
            {
                myCollection_Prodotti_Storico = new System.Collections.Generic.List<DefinizioneTipi.TableArticoli>();
            }

            else
            {
                myCollection_Prodotti_Storico.Clear();
            }


            // Recupero forces the stored-order path even when Numord is 0. In that case order
            // number 0 is passed to MyDatabase.Recupera_Ordine.
            New_Ordine = (Numord == 0) ? true : false;

            if (Recupero)
            {
                New_Ordine = false;
            }
            Rientro_Da_Riepilogo = false;
            if (myCollection_Giri != null)
                myCollection_Giri = null;
            // The client code is set before the giri list and the client data are loaded. The
            // branches below read Cl_Cliente.TipoDocumento, DDTVal and PersonaFisica, so
            // Recupera_Cliente must come first.
            Cl_Cliente.Codice = Codice_Cliente;
            myCollection_Giri = MyDatabase.Recupera_ElencoGiri();
            Cl_Cliente.Recupera_Cliente(Codice_Cliente);
            fuorifido_tolleranza = false;
            if (New_Ordine)
            {



                // New order: takes the next number and, unless prevendita diretta zeroes the
                // shared GiorniConsegna, puts the delivery date GiorniConsegna days after today.
                // For example, 2 days gives the day after tomorrow.
                Numero_Ordine = MyDatabase.Prossimo_Ordine();
                Nota_Ordine = "";
                if (Cl_Applicazione.Obj_vendita != null && Cl_Applicazione.Obj_vendita.PrevenditaDiretta)
                {
                    Cl_Applicazione.GiorniConsegna = 0;
                }
                DataOrdine = DateTime.Today;
                DataConsegna = System.DateTime.Today.AddDays(Cl_Applicazione.GiorniConsegna);

                //verifico il default di visualizzazione del tipo documento  in funzione delle regole che ho cliente
                TipoFat = Cl_Cliente.TipoDocumento;
                // TipoFat is chosen by successive overrides, and the last one that applies wins:
                // the client's type, then D→V for VELLAVIA with DDTVal "S", then "O" outside
                // tentata vendita or when it is disabled or prevendita, then S/F by PersonaFisica
                // under Watt_Desktop, and finally a non-empty stipoDoc.
                if (Cl_Applicazione.VELLAVIA && Cl_Cliente.DDTVal == "S" && TipoFat == "D")
                {

                    TipoFat = "V";// con DDT valorizzato non emetto il commerciale ma il ddt

                }


                if (!Cl_Applicazione.TentataVendita)
                {
                    TipoFat = "O";

                }
                else if (Cl_Applicazione.TentataVendita)
                {
                    if (!Cl_Applicazione.Obj_vendita.Abilita_Tentata_Vendita || Cl_Applicazione.Obj_vendita.PrevenditaDiretta)
                    {
                        TipoFat = "O";

                    }
                }


                //6/10/2021 se ho l'ordine inserito da web devo recuperare se possibile fatture, ddt e ordine
                if (Cl_Applicazione.Watt_Desktop)
                {

                    if (Cl_Cliente.PersonaFisica == "S" || Cl_Cliente.PersonaFisica == "C")
                    {
                        TipoFat = "S";
                    }
                    else
                    {
                        TipoFat = "F";
                    }
                }


                CodicePagamento = Cl_Cliente.CodicePagamento;
                vettore = "";
                numerocons = "";
                zona = "";
                NumSeq = "000";
                numerogiro = "";




                //in caso di gestione tentata vendita recupero il prossimo id del documento il prossimo id quello dell'ordine
                DateTime wkData = DataConsegna;
                // The working copies are passed by ref to F_Giro_Default and copied back.
                // numerocons is not passed, so it stays "" and falls back to the client's
                // NumeroCons.
                String wkVettore = vettore;
                String wkNumerocons = numerocons;
                String wkNumerogiro = numerogiro;
                String wkNumSeq = NumSeq;
                Tipo_Nota = 2;

                if (stipoDoc != "")
                {
                    TipoFat = stipoDoc;
                }
                numerodocumento = "0";
                // RECUPERA_NUMERODOC sets MyDoc for the chosen TipoFat. Any type other than ORD
                // moves the date to today, and numerodocumento takes the document number.
                // Otherwise the number stays "0" and the type is forced to ORD.
                if (Cl_Applicazione.TentataVendita)
                {
                    Cl_Applicazione.Obj_vendita.RECUPERA_NUMERODOC(TipoFat, NumeroOrdRif, false);

                    if (Cl_Applicazione.Obj_vendita.MyDoc.Tpdoc != Tipo_Doc.ORD)
                    {
                        wkData = System.DateTime.Today;

                    }

                    numerodocumento = Cl_Applicazione.Obj_vendita.MyDoc.Numero.ToString();


                }
                else
                {
                    Cl_Applicazione.Obj_vendita.MyDoc.Tpdoc = Tipo_Doc.ORD;
                }

                // DataConsegna is assigned before F_Giro_Default runs, so changes that call makes
                // to wkData are not copied back to it.
                DataConsegna = wkData;

                F_Giro_Default(ref wkData, ref wkNumerogiro, ref wkVettore, ref wkNumSeq);
                numerocons = wkNumerocons;
                numerogiro = wkNumerogiro;
                vettore = wkVettore;
                NumSeq = wkNumSeq;


                if (numerocons == "")
                {
                    numerocons = Cl_Cliente.NumeroCons;
                }


                // Under Watt_Desktop the carrier becomes the client's channel code, replacing the
                // value from F_Giro_Default.
                if (Cl_Applicazione.Watt_Desktop) vettore = Cl_Cliente.CodiceCanale;
            }
            else
            {
                // Stored order: TipoFat follows the same client and flag rules as a new order
                // before MyDoc is examined.
                TipoFat = Cl_Cliente.TipoDocumento;

                Numero_Ordine = Numord;
                MyDatabase.Recupera_Ordine(Numero_Ordine.ToString(), storico, Recupero);
                if (Cl_Applicazione.VELLAVIA && Cl_Cliente.DDTVal == "S" && TipoFat == "D")
                {

                    TipoFat = "V";// con DDT valorizzato non emetto il commerciale ma il ddt

                }

                if (!Cl_Applicazione.TentataVendita)
                {
                    TipoFat = "O";

                }
                else if (Cl_Applicazione.TentataVendita)
                {
                    if (!Cl_Applicazione.Obj_vendita.Abilita_Tentata_Vendita || Cl_Applicazione.Obj_vendita.PrevenditaDiretta)
                    {
                        TipoFat = "O";
                    }
                }
                // in caso di recupero ordine devo verificare che se  è tentata vendita
                if (Cl_Applicazione.Obj_vendita.Abilita_Tentata_Vendita)
                {
                    if (Cl_Applicazione.Obj_vendita.MyDoc.Tpdoc == Tipo_Doc.PRE)
                    {
                        TipoFat = "P";
                    }
                    else if (Cl_Applicazione.Obj_vendita.MyDoc.Tpdoc == Tipo_Doc.CAR)
                    {
                        TipoFat = "C";
                    }
                    else if (Cl_Applicazione.Obj_vendita.MyDoc.Tpdoc == Tipo_Doc.RESOMAG)
                    {
                        TipoFat = "N";
                    }


                }
                Cl_Applicazione.Obj_vendita.RECUPERA_NUMERODOC(TipoFat, NumeroOrdRif, false);

                //in caso di ordine aperto e web torno a recuperare il numero documento
                if (Provvisorio == "X" && Cl_Applicazione.Watt_Desktop && numerodocumento != null && numerodocumento != "")
                {
                    Cl_Applicazione.Obj_vendita.MyDoc.Numero = Convert.ToInt32(numerodocumento);
                }

                Cl_Applicazione.Obj_vendita.DocumentoGenerato = false;

                // CodicePrenotazione was also reset above, so the document counts as already
                // generated only when the loaded order set it to "X".
                if (Cl_Applicazione.Gestioneconsegnatari || Cl_Applicazione.Watt_Desktop)
                {
                    if (CodicePrenotazione == "X")
                    {
                        Cl_Applicazione.Obj_vendita.DocumentoGenerato = true;
                    }
                }

            }

            // For this client code under Interfaccia_Maestrale, DDT, SCO and DDTVAL documents
            // always get Reso_Rivendibile true.
            if (Cl_Applicazione.Interfaccia_Maestrale && Cl_Cliente.Codice == "999001")
            {
                if (Cl_Applicazione.Obj_vendita.MyDoc.Tpdoc == Tipo_Doc.DDT ||
                   Cl_Applicazione.Obj_vendita.MyDoc.Tpdoc == Tipo_Doc.SCO ||
                   Cl_Applicazione.Obj_vendita.MyDoc.Tpdoc == Tipo_Doc.DDTVAL)
                {
                    Reso_Rivendibile = true;
                }

            }

            // Primo_Storico is set only for a non-historical load. The temporary order is always
            // inserted, and canvass data is cleared only when storico is false.
            if (!storico)
            {
                Cl_Applicazione.Primo_Storico = true;
            }
            MyDatabase.Insert_Tmp_Ordine();
            if (!storico)
            {
                Clear_Canvass();
            }
        }

        /// <summary>
        /// Returns true only when a row exists and its Provvisorio is exactly "X". A null number is
        /// sent as "", and only the first matching row is read.
        /// </summary>
        public static Boolean Verificaprovvisorio(string snumeroordine)
        {

            Boolean xRet = false;
            MyDatabase.mycommand_inc.CommandText = "SELECT provvisorio from testata_ordine where numeroordine=@numeroordine";
            // Parameters are cleared before and after, so the shared command carries no leftover
            // values into or out of this query.
            MyDatabase.mycommand_inc.Parameters.Clear();
            MyDatabase.mycommand_inc.Parameters.AddWithValue("@numeroordine", snumeroordine ?? "");
            SqliteDataReader rr = MyDatabase.mycommand_inc.ExecuteReader();
            if (rr.Read())
            {
                xRet = ((rr["Provvisorio"] != DBNull.Value) && (rr["Provvisorio"].ToString() == "X")) ? true : false;

            }
            rr.Close();
            MyDatabase.mycommand_inc.Parameters.Clear();
            return xRet;


        }
        /// <summary>
        /// Books a document in PARTITE and mirrors it in SIAPREDET, then recomputes the billing
        /// client's SCADUTO and flagscaduto. The document key is prefix\terminal\number. For
        /// example, a DDT on terminal "05" with num 12 gives "DDT\05\12". FATA is the default
        /// prefix, SCO is used for SCO, and FATD for DIFF.
        /// </summary>
        public static void Insert_Partita(Tipo_Doc tpdoc, int num)
        {
            //aggiorno la tabella parite                  
            String xtipo = "FATA\\" + Cl_Applicazione.Codice_terminale;
            if (tpdoc == Tipo_Doc.DDTVAL || tpdoc == Tipo_Doc.DDT)
            {

                xtipo = "DDT\\" + Cl_Applicazione.Codice_terminale;
            }
            else if (tpdoc == Tipo_Doc.SCO)
            {
                xtipo = "SCO\\" + Cl_Applicazione.Codice_terminale;
            }

            // For NC both the amount and the collected value are negated, while @totaledoc stays
            // positive. For example, taxable 100 and VAT 22 give Importo -122, Incasso negated,
            // and TotaleDoc 122.
            Double imponibili = Totale_imponibile + Totale_iva;
            Double xIncasso = Incasso;
            string cliente = Cl_Cliente.ClienteFatturazione;
            // For some Societa values, matched case-insensitively by substring, or when REGGIANA
            // is set, the row is keyed on the client's own code instead of the billing client.
            if (Cl_Applicazione.Societa.ToUpper().IndexOf("ZALMETOR") >= 0 || Cl_Applicazione.REGGIANA || Cl_Applicazione.Societa.ToUpper().IndexOf("MARCHI") >= 0 || Cl_Applicazione.Societa.ToUpper().IndexOf("RUGIADA") >= 0)
            {
                cliente = Cl_Cliente.Codice;
            }
            if (tpdoc == Tipo_Doc.NC)
            {
                xIncasso = -Incasso;
                imponibili = -imponibili;
            }
            if (tpdoc == Tipo_Doc.DIFF)
            {
                xtipo = "FATD\\" + Cl_Applicazione.Codice_terminale;
            }

            // Dates are stored as yyyy-MM-dd text, so the DATASCADENZA <= @oggi test below orders
            // correctly as a plain string comparison.
            string oggi = System.DateTime.Today.ToString("yyyy-MM-dd");
            string numeroDoc = xtipo + "\\" + num.ToString();

            StringBuilder query = new StringBuilder();
            query.Append("INSERT INTO PARTITE (");
            query.Append("[CLIENTE],[Tipo],[DataScadenza],[NumeroDoc],[Prog],[Rischio],[Importo],[Pagamento],[DataDoc],[TotaleDoc],[NumeroRata],[Banca1],[Banca2],[DataFattRiepilogo],[NumeroFattRiepilogo],[Agente],");
            query.Append("[TotaleIncasso],[Incasso1],[TipoIncasso1],[ScadenzaIncasso1],[Abi1],[Cab1],[Nassegno1],[giorniritardo],[dataincasso1]");
            query.Append(")");
            query.Append("VALUES (");
            // Values follow the column list by position. @oggi fills DataScadenza, DataDoc and
            // DataFattRiepilogo, @tipo fills NumeroFattRiepilogo, and @incasso fills both
            // TotaleIncasso and Incasso1. A column added to one list must go into the other list
            // at the same place.
            query.Append("@cliente,0,@oggi,@numerodoc,1,'3'");
            query.Append(",@importo");
            query.Append(",0,@oggi");

            query.Append(",@totaledoc");
            query.Append(",1,'','S',@oggi,@tipo,@agente");
            query.Append(",@incasso");
            query.Append(",@incasso");
            query.Append(",@tipoincasso,@scadenza,@abi,@cab,@nassegno");
            query.Append(",99");
            query.Append(",@dataincasso");
            query.Append(")");

            MyDatabase.mycommand_inc.CommandText = query.ToString();
            MyDatabase.mycommand_inc.Parameters.Clear();
            MyDatabase.mycommand_inc.Parameters.AddWithValue("@cliente", cliente.Trim());
            MyDatabase.mycommand_inc.Parameters.AddWithValue("@oggi", oggi);
            MyDatabase.mycommand_inc.Parameters.AddWithValue("@numerodoc", numeroDoc);
            MyDatabase.mycommand_inc.Parameters.AddWithValue("@importo", imponibili);
            MyDatabase.mycommand_inc.Parameters.AddWithValue("@totaledoc", Totale_imponibile + Totale_iva);
            MyDatabase.mycommand_inc.Parameters.AddWithValue("@tipo", xtipo);
            MyDatabase.mycommand_inc.Parameters.AddWithValue("@agente", Cl_Applicazione.Codicegente + "");
            MyDatabase.mycommand_inc.Parameters.AddWithValue("@incasso", xIncasso);
            MyDatabase.mycommand_inc.Parameters.AddWithValue("@tipoincasso", Tipo_Incasso ?? "");
            MyDatabase.mycommand_inc.Parameters.AddWithValue("@scadenza", ScadAssegno.ToString("yyyy-MM-dd"));
            MyDatabase.mycommand_inc.Parameters.AddWithValue("@abi", AbiAssegno ?? "");
            MyDatabase.mycommand_inc.Parameters.AddWithValue("@cab", CabAssegno ?? "");
            MyDatabase.mycommand_inc.Parameters.AddWithValue("@nassegno", NumAssegno ?? "");
            MyDatabase.mycommand_inc.Parameters.AddWithValue("@dataincasso", DateTime.Now.ToString("yyyy-MM-dd HH:mm"));
            // Any failure in either insert is caught and ignored, and the method goes on to the
            // balance update. If the PARTITE insert fails, the SIAPREDET insert is not attempted.
            try
            {
                //Inserisco l'intestarione del conto SCA



                int swks = MyDatabase.mycommand_inc.ExecuteNonQuery();


                //inserisco il prezzo di vendita per il documento in oggetto da emettere
                query.Length = 0;
                // The SIAPREDET row stores the order number as ID, the document key as ARTICOLO,
                // today as LISTINO and the collected value, negated for NC, as PREZZO.
                query.Append("Insert  INTO SIAPREDET ([ID],[ARTICOLO],[LISTINO],[PREZZO])  Values(@id , @numerodoc,@oggi,@incasso)");
                MyDatabase.mycommand_inc.CommandText = query.ToString();
                MyDatabase.mycommand_inc.Parameters.Clear();
                MyDatabase.mycommand_inc.Parameters.AddWithValue("@id", Numero_Ordine.ToString());
                MyDatabase.mycommand_inc.Parameters.AddWithValue("@numerodoc", numeroDoc);
                MyDatabase.mycommand_inc.Parameters.AddWithValue("@oggi", oggi);
                MyDatabase.mycommand_inc.Parameters.AddWithValue("@incasso", xIncasso);
                MyDatabase.mycommand_inc.ExecuteNonQuery();
            }
            catch { }


            try
            {
                // SCADUTO becomes the sum of Importo over Tipo '0' items already due for the
                // billing client. This is always ClienteFatturazione, even when the row above was
                // inserted under Cl_Cliente.Codice. Codes are trimmed on both sides. With no
                // matching items, SUM yields NULL, and neither flag test below matches on SCADUTO.
                MyDatabase.mycommand_inc.CommandText = "UPDATE ANAGRAFICACLIENTI " +
                   " SET SCADUTO = ( SELECT SUM(IMPORTO) FROM PARTITE " +
                   "WHERE trim(CLIENTE)=@cliente" +
                   "   AND TIPO='0'" +
                   "  AND DATASCADENZA <= @oggi" +

                   "  ) " +
                   "\tWHERE  trim(Codice) = @cliente";
                MyDatabase.mycommand_inc.Parameters.Clear();
                MyDatabase.mycommand_inc.Parameters.AddWithValue("@cliente", Cl_Cliente.ClienteFatturazione.Trim());
                MyDatabase.mycommand_inc.Parameters.AddWithValue("@oggi", oggi);

                MyDatabase.mycommand_inc.ExecuteNonQuery();

                MyDatabase.mycommand_inc.Parameters.Clear();
                MyDatabase.mycommand_inc.Parameters.AddWithValue("@cliente", Cl_Cliente.ClienteFatturazione.Trim());
                // The flag is 'S' when either SCADUTO or scadere is non-zero, and '' when both are
                // zero. Both updates reuse the @cliente parameter set just above.
                MyDatabase.mycommand_inc.CommandText = "UPDATE ANAGRAFICACLIENTI set flagscaduto ='S' where (SCADUTO <>0 or scadere <>0) and Trim(Codice) =@cliente";
                MyDatabase.mycommand_inc.ExecuteNonQuery();

                MyDatabase.mycommand_inc.CommandText = "UPDATE ANAGRAFICACLIENTI set flagscaduto ='' where (SCADUTO =0 and scadere=0) AND trim(Codice)= @cliente";
                MyDatabase.mycommand_inc.ExecuteNonQuery();





            }


            catch (Exception ee)
            {
                String err = ee.Message;
            }
            finally
            {
                // Clears the parameters on every exit, so the next user of the shared command
                // starts clean.
                MyDatabase.mycommand_inc.Parameters.Clear();
            }

        }
        public static void InsertUpdateGiac(string scodice, int qta)
        {

        }

        /// <summary>
        /// Saves the order first, then chooses the context for a print prompt. ElencoClienti is
        /// used when available, Act_Menu for types P, X, C and T, and ElencoOrdini for F without
        /// tentata vendita. Later choices win.
        /// </summary>
        public static void Registra_Ordine(string stato, Boolean imponibili, Context ctx, string sfirma)
        {

            MyDatabase.Registra_Ordine(stato, imponibili, sfirma);//sfirma 20120626
            if (Cl_Applicazione.ElencoClienti != null) ctx = Cl_Applicazione.ElencoClienti;

            // When consegnatari handling is on and the document is already generated, the client's
            // delivered state in the client list is reset.
            if (Cl_Applicazione.Gestioneconsegnatari && Cl_Applicazione.Obj_vendita.DocumentoGenerato)
            {
                ((Cl_Applicazione.ElencoClienti as IxteNia.ElencoClienti)).ResetCliDocDelivered(Cl_Cliente.Codice);
            }

            if (TipoFat == "P" || TipoFat == "X" || TipoFat == "C" || TipoFat == "T")
            {
                if (Cl_Applicazione.Act_Menu != null) ctx = Cl_Applicazione.Act_Menu;
            }

            if (!Cl_Applicazione.Obj_vendita.Abilita_Tentata_Vendita && TipoFat == "F")
            {

                if (Cl_Applicazione.ElencoOrdini != null) ctx = Cl_Applicazione.ElencoOrdini;

            }

            // The prompt appears only in tentata vendita, for documents other than ORD that are
            // not provisional and are not generated on Watt_Desktop. A DDT is included only when
            // neither Watt_Desktop nor Gestioneconsegnatari is set. For example, a DDT with
            // Gestioneconsegnatari on gets no prompt.
            if (ctx != null && Cl_Applicazione.TentataVendita)
            {
                if (!Cl_Applicazione.Watt_Desktop || (Cl_Applicazione.Watt_Desktop && !Cl_Applicazione.Obj_vendita.DocumentoGenerato))

                {
                    if (Cl_Applicazione.Obj_vendita.MyDoc.Tpdoc != Tipo_Doc.ORD)
                    {
                        if (Cl_Applicazione.Obj_vendita.MyDoc.Tpdoc != Tipo_Doc.DDT || (Cl_Applicazione.Obj_vendita.MyDoc.Tpdoc == Tipo_Doc.DDT && !Cl_Applicazione.Watt_Desktop && !Cl_Applicazione.Gestioneconsegnatari))
                        {
                            if (Provvisorio != "X")
                            {
                                try
                                {

                                    // Show() does not wait for an answer, so the method returns at
                                    // once and callers continue. For example, Genera_RESOGLOBALE
                                    // empties the stock table while the dialog is still open.
                                    Android.App.AlertDialog myalert = new Android.App.AlertDialog.Builder(ctx).Create();
                                    myalert.SetTitle("STAMPA");
                                    myalert.SetMessage("Lancio una copia di stampa ?");
                                    myalert.SetIcon(Resource.Mipmap.Icon);
                                    myalert.SetButton("NO", NoStampa);
                                    myalert.SetButton2("SI", PrintDoc);
                                    myalert.Show();
                                }
                                catch (Exception ex)
                                {
                                    // Any failure building or showing the dialog is ignored, and
                                    // the saved order is not affected.
                                    var xt = ex.Message;
                                }

                            }
                        }
                    }
                }
            }




        }




    }
}
