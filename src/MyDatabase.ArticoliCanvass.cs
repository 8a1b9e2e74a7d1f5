/*
 * Loads the canvass articles that apply to the current client, branch and agent from the local
 * SQLite database and turns each result row into a DefinizioneTipi.TableArticoli. Two queries run
 * on one connection with the same fourteen bound values. The first selects canvass lines flagged
 * 'V' and fills myList_Prodotti_Canvass; the second selects lines flagged 'O' and fills
 * myList_Prodotti_OmaCanvass. Each query joins CANVASSD to ARTICOLI, SIALISCAU, three LISTINO
 * aliases, six SCONTI aliases and TEMP_Righe_Ordini, and its raw rows are kept in static Cl_Ordine
 * lists. Each row goes through fill_my_articolo_Griglia and then gets its canvass-specific fields
 * copied on top.
 */
using SQLite;
using System;
using System.IO;
using System.Runtime.Serialization.Json;
using Android.App;
using System.Collections.Generic;
using IList = System.Collections.IList;
using Android.Content;
using IxteNia.GestioneApplicazione;
using Xamarin.Essentials;

namespace IxteNia
{
    partial class MyDatabase
    {
        /// <summary>
        /// Reads client values from GestioneApplicazione.Cl_Cliente and branch, agent and base
        /// codes from Cl_Applicazione, so these must be set before the call. The two lists passed
        /// in are filled in place and nothing is returned.
        /// </summary>
        public static void Query_Ricerca_Articoli_Canvass(List<DefinizioneTipi.TableArticoli> myList_Prodotti_Canvass, List<DefinizioneTipi.TableArticoli> myList_Prodotti_OmaCanvass)
        {
            // Assigned only inside the Crea_Database_ branch and shared by both queries. It is
            // closed and disposed after the second loop.
            SQLiteConnection myconnection;
            // Base folder for the database file: the platform's Personal special folder, combined
            // with the file name further down.
            string myDB_ = System.Environment.GetFolderPath(System.Environment.SpecialFolder.Personal);

            // Positional values for the fourteen ? placeholders, bound in the order they appear in
            // the SQL text, so moving a join or condition means reordering this array. In order:
            // SIALISCAU list code; price lists B, C and BA; SCONTI groups for D and E (special
            // discount code) and for F and G (discount code); group and article for HBA1 (special
            // code, ScBase) and HBA2 (code, ScBase); then branch and agent. Nulls become empty
            // strings, which still bind and only match rows whose column is empty.
            object[] myParametri = new object[]
            {
                GestioneApplicazione.Cl_Cliente.ListinoCauzioni ?? "",
                GestioneApplicazione.Cl_Cliente.Listino_Speciale ?? "",
                GestioneApplicazione.Cl_Cliente.Listino_Riferimento ?? "",
                Cl_Applicazione.LisBase ?? "",
                GestioneApplicazione.Cl_Cliente.CodiceScontoSpeciale ?? "",
                GestioneApplicazione.Cl_Cliente.CodiceScontoSpeciale ?? "",
                GestioneApplicazione.Cl_Cliente.CodiceSconto ?? "",
                GestioneApplicazione.Cl_Cliente.CodiceSconto ?? "",
                GestioneApplicazione.Cl_Cliente.CodiceScontoSpeciale ?? "",
                Cl_Applicazione.ScBase ?? "",
                GestioneApplicazione.Cl_Cliente.CodiceSconto ?? "",
                Cl_Applicazione.ScBase ?? "",
                Cl_Applicazione.Filiale_Agente ?? "",
                Cl_Applicazione.Codicegente ?? ""
            };

            //************************** ARTICOLI **********************************************************
            string myquery_ArtCanvass = "SELECT    CANVASSD.*,"
                                        + "   Canvassd.qtaminima as qtaminima_canvass  , canvassd.sconto as sconto_canvass   , canvassd.Prezzo2 as Prezzo2_canvass , canvassd.ID as IDCanvassArticolo,  canvassd.PROGRESSIVO as ProgCanvassArticolo, "
                                        + "ARTICOLI.Codice ,ARTICOLI.articolosconto,ARTICOLI.CodSconto2, ARTICOLI.Tassa , ARTICOLI.Accisa  , ARTICOLI.Contrassegno , ARTICOLI.CONAI,ARTICOLI.ettolitri , ARTICOLI.CategoriaBorsellino, ARTICOLI.CodPromo	, ARTICOLI.Descrizione, ARTICOLI.QConf,ARTICOLI.IVA, ARTICOLI.QxcC,ARTICOLI.QxcM,ARTICOLI.QxCCluster,ARTICOLI.DesConf,ARTICOLI.DesMin,ARTICOLI.DesCluster,ARTICOLI.UMStandard,ARTICOLI.CodSconto1,ARTICOLI.Macroreparto, ARTICOLI.Reparto, "
                                        + " B.CODICE as codicelistinospec, B.CODICEARTICOLO as articolospeciale, B.PREZZO as PREZZOSPECIALE_RICERCA, B.SCONTOP1 as SCONTOP1SPECIALE_RICERCA, B.SCONTOP2 as SCONTOP2SPECIALE_RICERCA, B.SCONTOP3 as SCONTOP3SPECIALE_RICERCA, B.SCONTOP4 as SCONTOP4SPECIALE_RICERCA,  "
                                        + " B.OMAGGIQ AS OmaggiQSPECIALE_RICERCA , B.OMAGGIV AS OmaggiVSPECIALE_RICERCA,"
                                        + " C.CODICE as CODICE_LIS_RIF, C.CODICEARTICOLO AS CODICEARTICOLO_LIS_RIF, C.PREZZO as PREZZORIFERIMENTO_RICERCA, C.SCONTOP1 as SCONTOP1RIFERIMENTO_RICERCA, C.SCONTOP2 as SCONTOP2RIFERIMENTO_RICERCA, C.SCONTOP3 as SCONTOP3RIFERIMENTO_RICERCA, C.SCONTOP4 as SCONTOP4RIFERIMENTO_RICERCA,  "
                                        + " C.OMAGGIQ AS OmaggiQRIFERIMENTO_RICERCA , C.OMAGGIV AS OmaggiVRIFERIMENTO_RICERCA,"
                                        + " BA.CODICE as CODICE_LIS_RIF_BA, BA.CODICEARTICOLO AS CODICEARTICOLO_LIS_RIF_BA, BA.PREZZO as PREZZORIFERIMENTO_BA, BA.SCONTOP1 as SCONTOP1RIFERIMENTO_BA, BA.SCONTOP2 as SCONTOP2RIFERIMENTO_BA, BA.SCONTOP3 as SCONTOP3RIFERIMENTO_BA, BA.SCONTOP4 as SCONTOP4RIFERIMENTO_BA,  "
                                        + " BA.OMAGGIQ AS OMAGGIQRIFERIMENTO_BA , BA.OMAGGIV AS OMAGGIVRIFERIMENTO_BA,"

                                        + "TEMP_Righe_Ordini.Codice_Articolo_ordine,"
                                        + "TEMP_Righe_Ordini.Quantita_ordine, "
                                        + "TEMP_Righe_Ordini.QxC_ordine, "
                                        + "TEMP_Righe_Ordini.UV_ordine,"
                                        + "TEMP_Righe_Ordini.Prezzo_Unitario_ordine, "
                                        + "TEMP_Righe_Ordini.Quantita_Omaggio_ordine ,"
                                        + "TEMP_Righe_Ordini.scontoP1_ordine ,"
                                        + "TEMP_Righe_Ordini.scontoP2_ordine,"
                                        + "TEMP_Righe_Ordini.scontoP3_ordine,"
                                        + "TEMP_Righe_Ordini.scontoP4_ordine,"
                                        + "TEMP_Righe_Ordini.scontoP5_ordine  ,"
                                        + "TEMP_Righe_Ordini.flagprovvigione1_ordine ,"
                                        + "TEMP_Righe_Ordini.Nota  ,"
                                        + "TEMP_Righe_Ordini.IDCanvass,"


                                        + " D.GRUPPO as GRUPPO_1, D.TIPO AS TIPO_1, D.CODICEARTICOLO AS ARTICOLO_1,D.DATAINIZIO AS DATAINIZIO_1,D.DATAFINE AS DATAFINE_1, D.SCONTOP1 as SCONTOP1_1, D.SCONTOP2 as SCONTOP2_1, "
                                        + " D.SCONTOP3 as SCONTOP3_1  , D.SCONTOP4 as SCONTOP4_1,    "
                                        + "  D.OmaggiQ1 as OMAGGIQ1_1, D.ScontoQ1 as SCONTOQ1_1,"


                                        + " E.GRUPPO AS GRUPPO_2, E.TIPO AS TIPO_2, E.CODICEARTICOLO  AS ARTICOLO_2,E.DATAINIZIO AS DATAINIZIO_2,E.DATAFINE As DATAFINE_2, E.SCONTOP1 as SCONTOP1_2, E.SCONTOP2 as SCONTOP2_2, "
                                        + " E.SCONTOP3 as SCONTOP3_2  , E.SCONTOP4 as SCONTOP4_2,      "
                                        + "  E.OmaggiQ1 as OMAGGIQ1_2, E.ScontoQ1 as SCONTOQ1_2,"

                                        + " F.GRUPPO AS GRUPPO_3, F.TIPO AS TIPO_3, F.CODICEARTICOLO as ARTICOLO_3,F.DATAINIZIO AS DATAINIZIO_3,F.DATAFINE AS DATAFINE_3, F.SCONTOP1 as SCONTOP1_3, F.SCONTOP2 as SCONTOP2_3, "
                                        + " F.SCONTOP3 as SCONTOP3_3  , F.SCONTOP4 as SCONTOP4_3  ,   "
                                        + "  F.OmaggiQ1 as OMAGGIQ1_3,F.ScontoQ1 as SCONTOQ1_3,"

                                        + " G.GRUPPO AS GRUPPO_4, G.TIPO AS TIPO_4, G.CODICEARTICOLO AS ARTICOLO_4,G.DATAINIZIO  AS DATAINIZIO_4,G.DATAFINE AS DATAFINE_4, G.SCONTOP1 as SCONTOP1_4, G.SCONTOP2 as SCONTOP2_4, "
                                        + " G.SCONTOP3 as SCONTOP3_4  , G.SCONTOP4 as SCONTOP4_4 ,G.OmaggiQ1 as OMAGGIQ1_4    , G.ScontoQ1 as SCONTOQ1_4 ,"

                                        + "G.GRUPPO AS GRUPPO_4, G.TIPO AS TIPO_4, HBA1.CODICEARTICOLO AS ARTICOLO_5,HBA1.DATAINIZIO  AS DATAINIZIO_5,HBA1.DATAFINE AS DATAFINE_5, HBA1.SCONTOP1 as SCONTOP1_5, HBA1.SCONTOP2 as SCONTOP2_5, "
                                        + " HBA1.SCONTOP3 as SCONTOP3_5  , HBA1.SCONTOP4 as SCONTOP4_5 ,HBA1.OmaggiQ1 as OMAGGIQ1_5    , HBA1.ScontoQ1 as SCONTOQ1_5 ,"


                                        + "HBA1.GRUPPO AS GRUPPO_5, HBA1.TIPO AS TIPO_5, HBA2.CODICEARTICOLO AS ARTICOLO_6,HBA2.DATAINIZIO  AS DATAINIZIO_6,HBA2.DATAFINE AS DATAFINE_6, HBA2.SCONTOP1 as SCONTOP1_6, HBA2.SCONTOP2 as SCONTOP2_6,"
                                        + " HBA2.SCONTOP3 as SCONTOP3_6  , HBA2.SCONTOP4 as SCONTOP4_6 ,HBA2.OmaggiQ1 as OMAGGIQ1_6    , HBA2.ScontoQ1 as SCONTOQ1_6 , HBA2.GRUPPO AS GRUPPO_6, HBA2.TIPO AS TIPO_6 "
+",SIALISCAU.CODICELISTINO , "
                                        + " SIALISCAU.CODICEVUOTO , SIALISCAU.DESCRIZIONE ,SIALISCAU.BOTTPERCAS ,  "
                                        + " SIALISCAU.CAUZIONECASSA , SIALISCAU.CAUZIONEBOTTIGLIA , "
                                        + " SIALISCAU.MERCURIALECASSA  , SIALISCAU.MERCURIALEBOTTIGLIA FROM  Canvassd "
                                        + " inner join ARTICOLI on (ARTICOLI.Codice= CANVASSD.Articolo  ) left outer join SIALISCAU   on (CANVASSD.CodSconto2=SIALISCAU.Codicevuoto and SIALISCAU.CODICELISTINO= ? ) "
                                        + " left outer join LISTINO  B on ( ( Canvassd.articolosconto= B.Codicearticolo) and  B.Codice = ? )  left outer join LISTINO C on ( ( Canvassd.articolosconto=C.CODICEARTICOLO) and  C.CODICE = ? ) "
                                        + " left outer join LISTINO BA on  (( (Canvassd.articolosconto=BA.CODICEARTICOLO) ) and  BA.CODICE = ? )  "
                                        + " left outer join TEMP_Righe_Ordini on Canvassd.articolo = TEMP_Righe_Ordini.Codice_Articolo_ordine  "
+ " left outer join SCONTI D on ( GRUPPO_1= ? AND ( ARTICOLO_1=Canvassd.articolosconto) AND TIPO_1='3') "
                                        + " left outer join SCONTI E on ( GRUPPO_2= ? AND ARTICOLO_2=Canvassd.CodSconto1 AND TIPO_2='4')  "
                                        + " left outer join SCONTI F on ( GRUPPO_3= ? AND (   ARTICOLO_3=Canvassd.articolosconto) AND TIPO_3='3')  "
                                        + " left outer join SCONTI G on ( GRUPPO_4= ? AND ARTICOLO_4=Canvassd.CodSconto1 AND TIPO_4='4')  "
                                        + " left outer join SCONTI HBA1 on ( GRUPPO_5= ? AND ARTICOLO_5= ? AND TIPO_5='4') "
                                        + " left outer join SCONTI HBA2 on ( GRUPPO_6= ? AND ARTICOLO_6= ? AND TIPO_6='4')"

                                        + " where ( FLAG='V') AND (date(Dal_tes) <= '" + SetDateSQL(System.DateTime.Today) + "') AND (date(Al_tes) >= '" + SetDateSQL(System.DateTime.Today.AddDays(-1)) + "') AND ("
                                        + "   Filiale_tes= ?"
                                        + "  OR Filiale_tes ='')AND ( Agente_tes = ? OR Agente_tes ='')"
                                         + " AND (Tutti_tes='S') order by canvassD.ID,CanvassD.PROGRESSIVO,CanvassD.Grupposconto ASC ,CanvassD.Articolo ASC ";



            // Both queries use this same file. The connection is built from this path only after
            // Crea_Database_ returns true.
            string myDBFileName = System.IO.Path.Combine(myDB_, "PelvoVo2.sql");

            // Crea_Database_ gates all the work. When it returns false, no connection is opened,
            // no list is cleared, and both caller lists are left exactly as they were.
            if (Crea_Database_())
            {

                // A single connection serves both queries and is released only at the end of this
                // branch.
                myconnection = new SQLiteConnection(myDBFileName);


                // The old list object is emptied before the field is replaced by the query result.
                // Any other reference still holding that old list therefore sees it empty rather
                // than stale.
                GestioneApplicazione.Cl_Ordine.lista_ricerca_articoli_canvass.Clear();
                // Only the static list in Cl_Ordine is emptied here. This method adds rows only to
                // the myList_Prodotti_Canvass parameter, so the static list stays empty unless the
                // caller passed that same list.
                GestioneApplicazione.Cl_Ordine.myList_Prodotti_Canvass.Clear();

                // Runs the 'V' query. Each CANVASSD line needs a matching ARTICOLI row (inner
                // join); price list, SIALISCAU, discount and pending-order columns are optional
                // and come back null when nothing matches. Dal_tes must be on or before today and
                // Al_tes on or after yesterday, so a canvass whose Al_tes was yesterday still
                // appears today. Branch and agent must equal the bound code or be empty: with
                // branch code 01, rows with Filiale_tes 01 or empty pass and 02 is dropped.
                // Tutti_tes must be 'S'. The dates are built into the SQL text by SetDateSQL, not
                // bound.
                GestioneApplicazione.Cl_Ordine.lista_ricerca_articoli_canvass = myconnection.Query<QUERY_RICERCA_PRODOTTI>(myquery_ArtCanvass, myParametri);
                // Cleared only after the query has returned. If Query throws, this list keeps its
                // previous contents.
                myList_Prodotti_Canvass.Clear();

                // Produces one TableArticoli per result row, in query order; an empty result
                // leaves the list empty. Left joins can multiply rows: if two TEMP_Righe_Ordini
                // rows share an article code, or two SCONTI rows match one alias, the same canvass
                // line appears twice in the output.
                for (int i_Tab = 0; i_Tab <= GestioneApplicazione.Cl_Ordine.lista_ricerca_articoli_canvass.Count - 1; i_Tab++)
                {
                    // A fresh object for each row, so no values carry over from the previous row.
                    DefinizioneTipi.TableArticoli myArticolo = new DefinizioneTipi.TableArticoli();
                    // Sets the common grid fields from the row. The assignments below run after
                    // it, so wherever they touch the same property, their value is the one kept.
                    fill_my_articolo_Griglia(myArticolo, GestioneApplicazione.Cl_Ordine.lista_ricerca_articoli_canvass[i_Tab]);


                    // ID and PROGRESSIVO of the canvass line, read through the aliases
                    // IDCanvassArticolo and ProgCanvassArticolo because CANVASSD.* also returns
                    // them under their own names.
                    myArticolo.IDCanvassArticolo = GestioneApplicazione.Cl_Ordine.lista_ricerca_articoli_canvass[i_Tab].IDCanvassArticolo;
                    myArticolo.ProgCanvassArticolo = GestioneApplicazione.Cl_Ordine.lista_ricerca_articoli_canvass[i_Tab].ProgCanvassArticolo;

                    // Each of these four copies has its own empty catch. If one assignment throws,
                    // that property keeps whatever the constructor or fill_my_articolo_Griglia
                    // set, and the remaining copies and the loop carry on.
                    try
                    {
                        // qtaminima, sconto and Prezzo2 of CANVASSD arrive under the aliases
                        // qtaminima_canvass, sconto_canvass and Prezzo2_canvass, which map onto
                        // these properties.
                        myArticolo.qtaminima_canvass = GestioneApplicazione.Cl_Ordine.lista_ricerca_articoli_canvass[i_Tab].qtaminima_canvass;
                    }
                    catch { }

                    try
                    {
                        myArticolo.sconto_canvass = GestioneApplicazione.Cl_Ordine.lista_ricerca_articoli_canvass[i_Tab].sconto_canvass;
                    }
                    catch { }
                    try
                    {
                        myArticolo.Prezzo2_canvass = GestioneApplicazione.Cl_Ordine.lista_ricerca_articoli_canvass[i_Tab].Prezzo2_canvass;
                    }
                    catch { }

                    try
                    {
                        // Quantita_ordine comes from TEMP_Righe_Ordini and is null when no pending
                        // row matches the article. In this loop it is copied without the null
                        // check the second loop applies.
                        myArticolo.QtaOrdinata = GestioneApplicazione.Cl_Ordine.lista_ricerca_articoli_canvass[i_Tab].Quantita_ordine;
                    }
                    catch { }

                    // Copied as is; in the second loop the same column goes to soglia_oma instead.
                    myArticolo.Soglia_tes = GestioneApplicazione.Cl_Ordine.lista_ricerca_articoli_canvass[i_Tab].Soglia_tes;
                    // Text columns are converted from null to empty string, so consumers can
                    // compare them without null checks. For example, a canvass row with no
                    // Fornitore yields Fornitore == "".
                    myArticolo.Fornitore = (GestioneApplicazione.Cl_Ordine.lista_ricerca_articoli_canvass[i_Tab].Fornitore == null ? "" : GestioneApplicazione.Cl_Ordine.lista_ricerca_articoli_canvass[i_Tab].Fornitore);
                    myArticolo.Tipocliente_tes = (GestioneApplicazione.Cl_Ordine.lista_ricerca_articoli_canvass[i_Tab].Tipocliente_tes == null ? "" : GestioneApplicazione.Cl_Ordine.lista_ricerca_articoli_canvass[i_Tab].Tipocliente_tes);
                    myArticolo.Sottolinea = (GestioneApplicazione.Cl_Ordine.lista_ricerca_articoli_canvass[i_Tab].Sottolinea == null ? "" : GestioneApplicazione.Cl_Ordine.lista_ricerca_articoli_canvass[i_Tab].Sottolinea);
                    myArticolo.Gruppopromozione = (GestioneApplicazione.Cl_Ordine.lista_ricerca_articoli_canvass[i_Tab].Gruppopromozione == null ? "" : GestioneApplicazione.Cl_Ordine.lista_ricerca_articoli_canvass[i_Tab].Gruppopromozione);
                    myArticolo.Cliente_tes = (GestioneApplicazione.Cl_Ordine.lista_ricerca_articoli_canvass[i_Tab].Cliente_tes == null ? "" : GestioneApplicazione.Cl_Ordine.lista_ricerca_articoli_canvass[i_Tab].Cliente_tes);
                    myArticolo.Canale_tes = (GestioneApplicazione.Cl_Ordine.lista_ricerca_articoli_canvass[i_Tab].Canale_tes == null ? "" : GestioneApplicazione.Cl_Ordine.lista_ricerca_articoli_canvass[i_Tab].Canale_tes);
                    myArticolo.Sottocanale = (GestioneApplicazione.Cl_Ordine.lista_ricerca_articoli_canvass[i_Tab].Sottocanale == null ? "" : GestioneApplicazione.Cl_Ordine.lista_ricerca_articoli_canvass[i_Tab].Sottocanale);
                    myArticolo.Filiale2_tes = (GestioneApplicazione.Cl_Ordine.lista_ricerca_articoli_canvass[i_Tab].Filiale2_tes == null ? "" : GestioneApplicazione.Cl_Ordine.lista_ricerca_articoli_canvass[i_Tab].Filiale2_tes);
                    myArticolo.Filiale_tes = (GestioneApplicazione.Cl_Ordine.lista_ricerca_articoli_canvass[i_Tab].Filiale_tes == null ? "" : GestioneApplicazione.Cl_Ordine.lista_ricerca_articoli_canvass[i_Tab].Filiale_tes);
                    myArticolo.Listino_tes = (GestioneApplicazione.Cl_Ordine.lista_ricerca_articoli_canvass[i_Tab].Listino_tes == null ? "" : GestioneApplicazione.Cl_Ordine.lista_ricerca_articoli_canvass[i_Tab].Listino_tes);
                    // Added only after all fields are set, so the list keeps the query's order.
                    myList_Prodotti_Canvass.Add(myArticolo);

                   
                }

                // The second query reuses the same joins and placeholder order, so myParametri
                // serves it unchanged. It differs in three ways: FLAG must be 'O', Al_tes must be
                // on or after today rather than yesterday, and there is no Tutti_tes condition. A
                // canvass whose Al_tes was yesterday therefore shows up in the 'V' list but not in
                // this one. Ordering is by ID and progressive through their aliases, then by
                // discount group and article.
                myquery_ArtCanvass = "SELECT    CANVASSD.*,"
                                        + "   Canvassd.qtaminima as qtaminima_canvass  , canvassd.sconto as sconto_canvass   , canvassd.Prezzo2 as Prezzo2_canvass , canvassd.ID as IDCanvassArticolo,  canvassd.PROGRESSIVO as ProgCanvassArticolo, "
                                        + " ARTICOLI.Codice ,ARTICOLI.articolosconto,ARTICOLI.CodSconto2, ARTICOLI.Tassa , ARTICOLI.Accisa  , ARTICOLI.Contrassegno , ARTICOLI.CONAI,ARTICOLI.ettolitri ,  ARTICOLI.CodPromo	, ARTICOLI.Descrizione, ARTICOLI.QConf,ARTICOLI.IVA, ARTICOLI.QxcC,ARTICOLI.QxcM,ARTICOLI.QxCCluster,ARTICOLI.DesConf,ARTICOLI.DesMin,ARTICOLI.DesCluster,ARTICOLI.UMStandard, ARTICOLI.CategoriaBorsellino, ARTICOLI.CodSconto1,ARTICOLI.Macroreparto, ARTICOLI.Reparto, "
                                        + " B.CODICE as codicelistinospec, B.CODICEARTICOLO as articolospeciale, B.PREZZO as PREZZOSPECIALE_RICERCA, B.SCONTOP1 as SCONTOP1SPECIALE_RICERCA, B.SCONTOP2 as SCONTOP2SPECIALE_RICERCA, B.SCONTOP3 as SCONTOP3SPECIALE_RICERCA, B.SCONTOP4 as SCONTOP4SPECIALE_RICERCA,  "
                                        + " B.OMAGGIQ AS OmaggiQSPECIALE_RICERCA , B.OMAGGIV AS OmaggiVSPECIALE_RICERCA,"
                                        + " C.CODICE as CODICE_LIS_RIF, C.CODICEARTICOLO AS CODICEARTICOLO_LIS_RIF, C.PREZZO as PREZZORIFERIMENTO_RICERCA, C.SCONTOP1 as SCONTOP1RIFERIMENTO_RICERCA, C.SCONTOP2 as SCONTOP2RIFERIMENTO_RICERCA, C.SCONTOP3 as SCONTOP3RIFERIMENTO_RICERCA, C.SCONTOP4 as SCONTOP4RIFERIMENTO_RICERCA,  "
                                        + " C.OMAGGIQ AS OmaggiQRIFERIMENTO_RICERCA , C.OMAGGIV AS OmaggiVRIFERIMENTO_RICERCA,"
                                        + " BA.CODICE as CODICE_LIS_RIF_BA, BA.CODICEARTICOLO AS CODICEARTICOLO_LIS_RIF_BA, BA.PREZZO as PREZZORIFERIMENTO_BA, BA.SCONTOP1 as SCONTOP1RIFERIMENTO_BA, BA.SCONTOP2 as SCONTOP2RIFERIMENTO_BA, BA.SCONTOP3 as SCONTOP3RIFERIMENTO_BA, BA.SCONTOP4 as SCONTOP4RIFERIMENTO_BA,  "
                                        + " BA.OMAGGIQ AS OMAGGIQRIFERIMENTO_BA , BA.OMAGGIV AS OMAGGIVRIFERIMENTO_BA,"

                                        + "TEMP_Righe_Ordini.Codice_Articolo_ordine,"
                                        + "TEMP_Righe_Ordini.Quantita_ordine, "
                                        + "TEMP_Righe_Ordini.QxC_ordine, "
                                        + "TEMP_Righe_Ordini.UV_ordine,"
                                        + "TEMP_Righe_Ordini.Prezzo_Unitario_ordine, "
                                        + "TEMP_Righe_Ordini.Quantita_Omaggio_ordine ,"
                                        + "TEMP_Righe_Ordini.scontoP1_ordine ,"
                                        + "TEMP_Righe_Ordini.scontoP2_ordine,"
                                        + "TEMP_Righe_Ordini.scontoP3_ordine,"
                                        + "TEMP_Righe_Ordini.scontoP4_ordine,"
                                        + "TEMP_Righe_Ordini.scontoP5_ordine  ,"
                                        + "TEMP_Righe_Ordini.flagprovvigione1_ordine ,"
                                        + "TEMP_Righe_Ordini.Nota  ,"
                                        + "TEMP_Righe_Ordini.IDCanvass,"


                                        + " D.GRUPPO as GRUPPO_1, D.TIPO AS TIPO_1, D.CODICEARTICOLO AS ARTICOLO_1,D.DATAINIZIO AS DATAINIZIO_1,D.DATAFINE AS DATAFINE_1, D.SCONTOP1 as SCONTOP1_1, D.SCONTOP2 as SCONTOP2_1, "
                                        + " D.SCONTOP3 as SCONTOP3_1  , D.SCONTOP4 as SCONTOP4_1,    "
                                        + "  D.OmaggiQ1 as OMAGGIQ1_1, D.ScontoQ1 as SCONTOQ1_1,"


                                        + " E.GRUPPO AS GRUPPO_2, E.TIPO AS TIPO_2, E.CODICEARTICOLO  AS ARTICOLO_2,E.DATAINIZIO AS DATAINIZIO_2,E.DATAFINE As DATAFINE_2, E.SCONTOP1 as SCONTOP1_2, E.SCONTOP2 as SCONTOP2_2, "
                                        + " E.SCONTOP3 as SCONTOP3_2  , E.SCONTOP4 as SCONTOP4_2,      "
                                        + "  E.OmaggiQ1 as OMAGGIQ1_2, E.ScontoQ1 as SCONTOQ1_2,"

                                        + " F.GRUPPO AS GRUPPO_3, F.TIPO AS TIPO_3, F.CODICEARTICOLO as ARTICOLO_3,F.DATAINIZIO AS DATAINIZIO_3,F.DATAFINE AS DATAFINE_3, F.SCONTOP1 as SCONTOP1_3, F.SCONTOP2 as SCONTOP2_3, "
                                        + " F.SCONTOP3 as SCONTOP3_3  , F.SCONTOP4 as SCONTOP4_3  ,   "
                                        + "  F.OmaggiQ1 as OMAGGIQ1_3,F.ScontoQ1 as SCONTOQ1_3,"

                                        + " G.GRUPPO AS GRUPPO_4, G.TIPO AS TIPO_4, G.CODICEARTICOLO AS ARTICOLO_4,G.DATAINIZIO  AS DATAINIZIO_4,G.DATAFINE AS DATAFINE_4, G.SCONTOP1 as SCONTOP1_4, G.SCONTOP2 as SCONTOP2_4, "
                                        + " G.SCONTOP3 as SCONTOP3_4  , G.SCONTOP4 as SCONTOP4_4 ,G.OmaggiQ1 as OMAGGIQ1_4    , G.ScontoQ1 as SCONTOQ1_4 ,"

                                        + "G.GRUPPO AS GRUPPO_4, G.TIPO AS TIPO_4, HBA1.CODICEARTICOLO AS ARTICOLO_5,HBA1.DATAINIZIO  AS DATAINIZIO_5,HBA1.DATAFINE AS DATAFINE_5, HBA1.SCONTOP1 as SCONTOP1_5, HBA1.SCONTOP2 as SCONTOP2_5, "
                                        + " HBA1.SCONTOP3 as SCONTOP3_5  , HBA1.SCONTOP4 as SCONTOP4_5 ,HBA1.OmaggiQ1 as OMAGGIQ1_5    , HBA1.ScontoQ1 as SCONTOQ1_5 ,"


                                        + "HBA1.GRUPPO AS GRUPPO_5, HBA1.TIPO AS TIPO_5, HBA2.CODICEARTICOLO AS ARTICOLO_6,HBA2.DATAINIZIO  AS DATAINIZIO_6,HBA2.DATAFINE AS DATAFINE_6, HBA2.SCONTOP1 as SCONTOP1_6, HBA2.SCONTOP2 as SCONTOP2_6,"
                                        + " HBA2.SCONTOP3 as SCONTOP3_6  , HBA2.SCONTOP4 as SCONTOP4_6 ,HBA2.OmaggiQ1 as OMAGGIQ1_6    , HBA2.ScontoQ1 as SCONTOQ1_6 , HBA2.GRUPPO AS GRUPPO_6, HBA2.TIPO AS TIPO_6 "
+",SIALISCAU.CODICELISTINO , "
                                        + " SIALISCAU.CODICEVUOTO , SIALISCAU.DESCRIZIONE ,SIALISCAU.BOTTPERCAS ,  "
                                        + " SIALISCAU.CAUZIONECASSA , SIALISCAU.CAUZIONEBOTTIGLIA , "
                                        + " SIALISCAU.MERCURIALECASSA  , SIALISCAU.MERCURIALEBOTTIGLIA FROM  Canvassd "
                                        + " inner join ARTICOLI on (ARTICOLI.Codice= CANVASSD.Articolo  ) left outer join SIALISCAU   on (CANVASSD.CodSconto2=SIALISCAU.Codicevuoto and SIALISCAU.CODICELISTINO= ? ) "
                                        + " left outer join LISTINO  B on ( ( Canvassd.articolosconto= B.Codicearticolo) and  B.Codice = ? )  left outer join LISTINO C on ( ( Canvassd.articolosconto=C.CODICEARTICOLO) and  C.CODICE = ? ) "
                                        + " left outer join LISTINO BA on  (( (Canvassd.articolosconto=BA.CODICEARTICOLO) ) and  BA.CODICE = ? )  "
                                        + " left outer join TEMP_Righe_Ordini on Canvassd.articolo = TEMP_Righe_Ordini.Codice_Articolo_ordine  "
                                        + " left outer join SCONTI D on ( GRUPPO_1= ? AND ( ARTICOLO_1=Canvassd.articolosconto) AND TIPO_1='3') "
                                        + " left outer join SCONTI E on ( GRUPPO_2= ? AND ARTICOLO_2=Canvassd.CodSconto1 AND TIPO_2='4')  "
                                        + " left outer join SCONTI F on ( GRUPPO_3= ? AND (   ARTICOLO_3=Canvassd.articolosconto) AND TIPO_3='3')  "
                                        + " left outer join SCONTI G on ( GRUPPO_4= ? AND ARTICOLO_4=Canvassd.CodSconto1 AND TIPO_4='4')  "
                                        + " left outer join SCONTI HBA1 on ( GRUPPO_5= ? AND ARTICOLO_5= ? AND TIPO_5='4') "
                                        + " left outer join SCONTI HBA2 on ( GRUPPO_6= ? AND ARTICOLO_6= ? AND TIPO_6='4')"

                                        + " where ( FLAG='O') AND (date(Dal_tes) <= '" + SetDateSQL(System.DateTime.Today) + "') AND (date(Al_tes) >= '" + SetDateSQL(System.DateTime.Today) + "') AND ("
                                        + "   Filiale_tes= ?"
                                        + "  OR Filiale_tes ='')AND ( Agente_tes = ? OR Agente_tes ='')"
                                         + " ORDER BY  IDCanvassArticolo ,ProgCanvassArticolo, Grupposconto,  Articolo ";


                // As with the first list, the old object is emptied before the field is reassigned
                // by the query below.
                GestioneApplicazione.Cl_Ordine.lista_ricerca_articoli_Omacanvass.Clear();
                // Only the static list is emptied. The myList_Prodotti_OmaCanvass parameter is
                // not, so the rows below are appended after whatever it already holds, unless the
                // caller passed this same static list.
                GestioneApplicazione.Cl_Ordine.myList_Prodotti_OmaCanvass.Clear();

                // Same connection and parameter array as the first query; the raw rows are stored
                // in the static Omacanvass list.
                GestioneApplicazione.Cl_Ordine.lista_ricerca_articoli_Omacanvass = myconnection.Query<QUERY_RICERCA_PRODOTTI>(myquery_ArtCanvass, myParametri);

                // Same per-row conversion as the first loop, except that each canvass value is
                // copied only when it is not null, and Soglia_tes is stored in soglia_oma.
                for (int i_Tab = 0; i_Tab <= GestioneApplicazione.Cl_Ordine.lista_ricerca_articoli_Omacanvass.Count - 1; i_Tab++)
                {
                    DefinizioneTipi.TableArticoli myArticolo = new DefinizioneTipi.TableArticoli();
                    // Must stay before the field assignments that follow, which build on what it
                    // sets.
                    fill_my_articolo_Griglia(myArticolo, GestioneApplicazione.Cl_Ordine.lista_ricerca_articoli_Omacanvass[i_Tab]);

                    myArticolo.IDCanvassArticolo = GestioneApplicazione.Cl_Ordine.lista_ricerca_articoli_Omacanvass[i_Tab].IDCanvassArticolo;
                    myArticolo.ProgCanvassArticolo = GestioneApplicazione.Cl_Ordine.lista_ricerca_articoli_Omacanvass[i_Tab].ProgCanvassArticolo;

                    // The null check stops a missing value from overwriting what
                    // fill_my_articolo_Griglia set; the empty catch still absorbs any exception. A
                    // canvass line with no sconto keeps its earlier sconto_canvass.
                    try
                    {
                        if ((GestioneApplicazione.Cl_Ordine.lista_ricerca_articoli_Omacanvass[i_Tab].qtaminima_canvass) != null)
                        {
                            myArticolo.qtaminima_canvass = GestioneApplicazione.Cl_Ordine.lista_ricerca_articoli_Omacanvass[i_Tab].qtaminima_canvass;
                        }
                    }
                    catch { }

                    try
                    {
                        if ((GestioneApplicazione.Cl_Ordine.lista_ricerca_articoli_Omacanvass[i_Tab].sconto_canvass) != null)
                        {
                            myArticolo.sconto_canvass = GestioneApplicazione.Cl_Ordine.lista_ricerca_articoli_Omacanvass[i_Tab].sconto_canvass;
                        }
                    }
                    catch { }
                    try
                    {
                        if ((GestioneApplicazione.Cl_Ordine.lista_ricerca_articoli_Omacanvass[i_Tab].Prezzo2_canvass) != null)
                        {
                            myArticolo.Prezzo2_canvass = GestioneApplicazione.Cl_Ordine.lista_ricerca_articoli_Omacanvass[i_Tab].Prezzo2_canvass;
                        }
                    }
                    catch { }

                    try
                    {
                        // Null when no TEMP_Righe_Ordini row matched the article. In that case
                        // QtaOrdinata keeps the value it had before this step.
                        if ((GestioneApplicazione.Cl_Ordine.lista_ricerca_articoli_Omacanvass[i_Tab].Quantita_ordine) != null)
                        {
                            myArticolo.QtaOrdinata = GestioneApplicazione.Cl_Ordine.lista_ricerca_articoli_Omacanvass[i_Tab].Quantita_ordine;
                        }
                    }
                    catch { }

                    // Same null-to-empty-string conversion as in the first loop.
                    myArticolo.Fornitore = (GestioneApplicazione.Cl_Ordine.lista_ricerca_articoli_Omacanvass[i_Tab].Fornitore == null ? "" : GestioneApplicazione.Cl_Ordine.lista_ricerca_articoli_Omacanvass[i_Tab].Fornitore);

                    myArticolo.Tipocliente_tes = (GestioneApplicazione.Cl_Ordine.lista_ricerca_articoli_Omacanvass[i_Tab].Tipocliente_tes == null ? "" : GestioneApplicazione.Cl_Ordine.lista_ricerca_articoli_Omacanvass[i_Tab].Tipocliente_tes);
                    myArticolo.Sottolinea = (GestioneApplicazione.Cl_Ordine.lista_ricerca_articoli_Omacanvass[i_Tab].Sottolinea == null ? "" : GestioneApplicazione.Cl_Ordine.lista_ricerca_articoli_Omacanvass[i_Tab].Sottolinea);
                    myArticolo.Gruppopromozione = (GestioneApplicazione.Cl_Ordine.lista_ricerca_articoli_Omacanvass[i_Tab].Gruppopromozione == null ? "" : GestioneApplicazione.Cl_Ordine.lista_ricerca_articoli_Omacanvass[i_Tab].Gruppopromozione);
                    myArticolo.Cliente_tes = (GestioneApplicazione.Cl_Ordine.lista_ricerca_articoli_Omacanvass[i_Tab].Cliente_tes == null ? "" : GestioneApplicazione.Cl_Ordine.lista_ricerca_articoli_Omacanvass[i_Tab].Cliente_tes);
                    myArticolo.Canale_tes = (GestioneApplicazione.Cl_Ordine.lista_ricerca_articoli_Omacanvass[i_Tab].Canale_tes == null ? "" : GestioneApplicazione.Cl_Ordine.lista_ricerca_articoli_Omacanvass[i_Tab].Canale_tes);
                    myArticolo.Sottocanale = (GestioneApplicazione.Cl_Ordine.lista_ricerca_articoli_Omacanvass[i_Tab].Sottocanale == null ? "" : GestioneApplicazione.Cl_Ordine.lista_ricerca_articoli_Omacanvass[i_Tab].Sottocanale);
                    myArticolo.Filiale2_tes = (GestioneApplicazione.Cl_Ordine.lista_ricerca_articoli_Omacanvass[i_Tab].Filiale2_tes == null ? "" : GestioneApplicazione.Cl_Ordine.lista_ricerca_articoli_Omacanvass[i_Tab].Filiale2_tes);
                    myArticolo.Listino_tes = (GestioneApplicazione.Cl_Ordine.lista_ricerca_articoli_Omacanvass[i_Tab].Listino_tes == null ? "" : GestioneApplicazione.Cl_Ordine.lista_ricerca_articoli_Omacanvass[i_Tab].Listino_tes);
                   

                    // For this list the canvass threshold goes into soglia_oma, not Soglia_tes.
                    myArticolo.soglia_oma = GestioneApplicazione.Cl_Ordine.lista_ricerca_articoli_Omacanvass[i_Tab].Soglia_tes;
                    // Appended to the caller's list, after any rows it already held.
                    myList_Prodotti_OmaCanvass.Add(myArticolo);
                }



                // Runs only after both queries and loops. Query returns fully built lists, so
                // nothing read here depends on the connection staying open.
                myconnection.Close();
                // Releases the connection's resources once it is closed.
                myconnection.Dispose();
            }
        }
    }
}
