/*
 * Loads the article rows of one canvass, picked by ID and progressive number, into one of two
 * static result lists on GestioneApplicazione.Cl_Ordine. A single SQLite query starts from
 * Canvassd and left-joins ARTICOLI, a SIALISCAU row, three LISTINO rows, the TEMP_Righe_Ordini
 * lines and six SCONTI rows. It then filters on type, date window, branch, agent and the canvass
 * key. Its nineteen positional parameters come from static state on Cl_Cliente and
 * Cl_Applicazione, so those values must be set before the call. The query runs only when
 * Crea_Database_ returns true.
 */
using System;
using System.IO;
using IxteNia;
using SQLite;
using static IxteNia.GestioneApplicazione.Cl_Cliente;

namespace IxteNia
{
    partial class MyDatabase
    {
		/// <summary>
		/// ID and Prog pick the canvass header through the ID and PROGRESSIVO columns. stipo is
		/// matched against FLAG and also chooses the target list: "O" fills
		/// lista_ricerca_articoli_Omacanvass, and any other value fills
		/// lista_ricerca_articoli_canvass. Nothing is returned, so callers read the result only
		/// from those static lists.
		/// </summary>
		public static void Query_Ricerca_Articoli_Canvass_ID(string ID , string Prog,string  stipo)
		{
			// The database file lives in the user's documents folder; dbPathsql below adds the
			// file name to this path.
			string documentsPath = System.Environment.GetFolderPath(System.Environment.SpecialFolder.MyDocuments);
			#region comandosql
			// Every join is a left outer join, so each Canvassd row that passes the WHERE filter
			// is kept even when no article, price or discount row matches, and the unmatched
			// columns come back NULL. The aliases give each LISTINO and SCONTI copy its own column
			// names, so one result type can be filled by name. Rows with an empty Filiale_tes or
			// Agente_tes match every branch or agent. Rows are sorted by article description.
			string strSQLDoc = " "+
							 " SELECT "+
                             "    CANVASSD.* , " +
                             " CANVASSD.Soglia_tes as Soglia_oma, " +
                             " Canvassd.qtaminima as qtaminima_canvass " +
                             " , canvassd.sconto2 as sconto_canvass " +
                             " ,canvassd.Articolo as Articolo_canvass " +
                              " , canvassd.Prezzo2 as Prezzo2_canvass " +
                              " , canvassd.ID as IDCanvassArticolo " +
                              " ,  canvassd.PROGRESSIVO as ProgCanvassArticolo , " +
							 " ARTICOLI.Codice , " +
							 " ARTICOLI.CategoriaBorsellino, " +
							 " ARTICOLI.articolosconto, " +
							 " ARTICOLI.CodSconto2, " +
							 "  ARTICOLI.Tassa , " +
							 " ARTICOLI.Accisa  , " +
							 " ARTICOLI.Contrassegno , " +
							 " ARTICOLI.CONAI, " +
							 " ARTICOLI.ettolitri , " + 
							 " ARTICOLI.CodPromo	, " +
							 " ARTICOLI.Descrizione, " +
							 " ARTICOLI.QConf, "+
							 " ARTICOLI.IVA, " +
							" ARTICOLI.QxcC, " +
							" ARTICOLI.QxcM, " +
							" ARTICOLI.QxCCluster, " +
                             " ARTICOLI.DesConf, " +
                             " ARTICOLI.DesMin, " +
                             " ARTICOLI.DesCluster, " +
                             " ARTICOLI.UMStandard,ARTICOLI.CodSconto1,ARTICOLI.Macroreparto, " +
                             " ARTICOLI.Reparto, " +

                              " B.CODICE as codicelistinospec, " +
                             " B.CODICEARTICOLO as articolospeciale, " +
							 "	B.PREZZO as PREZZOSPECIALE_RICERCA,   "+
							 " B.SCONTOP1 as SCONTOP1SPECIALE_RICERCA, "+
							 " B.SCONTOP2 as SCONTOP2SPECIALE_RICERCA, "+
							 " B.SCONTOP3 as SCONTOP3SPECIALE_RICERCA, "+
							 " B.SCONTOP4 as SCONTOP4SPECIALE_RICERCA,   "+
							 " B.OMAGGIQ AS OmaggiQSPECIALE_RICERCA , "+
							 " B.OMAGGIV AS OmaggiVSPECIALE_RICERCA, "+

							 " C.CODICE as CODICE_LIS_RIF, "+
							 " C.CODICEARTICOLO AS CODICEARTICOLO_LIS_RIF, "+
							 "  C.PREZZO as PREZZORIFERIMENTO_RICERCA,   "+
							 " C.SCONTOP1 as SCONTOP1RIFERIMENTO_RICERCA, " +
							 " C.SCONTOP2 as SCONTOP2RIFERIMENTO_RICERCA, " +
							 " C.SCONTOP3 as SCONTOP3RIFERIMENTO_RICERCA, " +
							 " C.SCONTOP4 as SCONTOP4RIFERIMENTO_RICERCA,   " +
							 " C.OMAGGIQ AS OmaggiQRIFERIMENTO_RICERCA , "+
							 " C.OMAGGIV AS OmaggiVRIFERIMENTO_RICERCA, "+

							 " BA.CODICE as CODICE_LIS_RIF_BA, "+
							 " BA.CODICEARTICOLO AS CODICEARTICOLO_LIS_RIF_BA, "+
							 "  BA.PREZZO as PREZZORIFERIMENTO_BA,   "+
							 " BA.SCONTOP1 as SCONTOP1RIFERIMENTO_BA, " +
							 " BA.SCONTOP2 as SCONTOP2RIFERIMENTO_BA, " +
							 " BA.SCONTOP3 as SCONTOP3RIFERIMENTO_BA, " +
							 " BA.SCONTOP4 as SCONTOP4RIFERIMENTO_BA,   " +
							 " BA.OMAGGIQ AS OMAGGIQRIFERIMENTO_BA , "+
							 " BA.OMAGGIV AS OMAGGIVRIFERIMENTO_BA, "+

                             " TEMP_Righe_Ordini.Codice_Articolo_ordine,"+
							 "	TEMP_Righe_Ordini.Quantita_ordine, "+
							 " TEMP_Righe_Ordini.QxC_ordine, "+
							 " TEMP_Righe_Ordini.UV_ordine,"+
							 " TEMP_Righe_Ordini.Prezzo_Unitario_ordine, "+							
							 " TEMP_Righe_Ordini.Quantita_Omaggio_ordine , "+

							 " TEMP_Righe_Ordini.scontoP1_ordine , "+
                              " TEMP_Righe_Ordini.scontoP2_ordine, " +
                              " TEMP_Righe_Ordini.scontoP3_ordine, " +
                              " TEMP_Righe_Ordini.scontoP4_ordine, " +
                              " TEMP_Righe_Ordini.scontoP5_ordine  , "+ 
							 " TEMP_Righe_Ordini.flagprovvigione1_ordine , "+
							 " TEMP_Righe_Ordini.Nota  , "+
							 " TEMP_Righe_Ordini.IDCanvass  as IDCanvass_ordine  , "+
							 " TEMP_Righe_Ordini.ProgCanvass as ProgCanvass_ordine, "+

							"	D.GRUPPO as GRUPPO_1, " +
							"	D.TIPO AS TIPO_1, "+
							"	D.CODICEARTICOLO AS ARTICOLO_1,"+
							"	D.DATAINIZIO AS DATAINIZIO_1,"+
							"	D.DATAFINE AS DATAFINE_1, "+
							"	D.SCONTOP1 as SCONTOP1_1, "+
							"	D.SCONTOP2 as SCONTOP2_1, " +
							"	D.SCONTOP3 as SCONTOP3_1  , " +
							"	D.SCONTOP4 as SCONTOP4_1,    "+
							"	D.OmaggiQ1 as OMAGGIQ1_1, "+
							"	D.ScontoQ1 as SCONTOQ1_1, "+ 

							"	E.GRUPPO AS GRUPPO_2, "+
							"	E.TIPO AS TIPO_2, "+
							"	E.CODICEARTICOLO  AS ARTICOLO_2,"+
							"	E.DATAINIZIO AS DATAINIZIO_2,"+
							"	E.DATAFINE As DATAFINE_2, "+
							"	E.SCONTOP1 as SCONTOP1_2, "+
							"	E.SCONTOP2 as SCONTOP2_2, " +
							"	E.SCONTOP3 as SCONTOP3_2  , " +
							"	E.SCONTOP4 as SCONTOP4_2,    "+
							"	E.OmaggiQ1 as OMAGGIQ1_2, " +
							"	E.ScontoQ1 as SCONTOQ1_2, "+ 

							"	F.GRUPPO AS GRUPPO_3, "+
							"	F.TIPO AS TIPO_3, " +
							"	F.CODICEARTICOLO as ARTICOLO_3,"+
							"	F.DATAINIZIO AS DATAINIZIO_3,"+
							"	F.DATAFINE AS DATAFINE_3, "+
							"	F.SCONTOP1 as SCONTOP1_3, " +
							"	F.SCONTOP2 as SCONTOP2_3, " +
							"	F.SCONTOP3 as SCONTOP3_3  , " +
							"	F.SCONTOP4 as SCONTOP4_3  ,    "+
							"	F.OmaggiQ1 as OMAGGIQ1_3,"+
							"	F.ScontoQ1 as SCONTOQ1_3, "+ 

							"	G.GRUPPO AS GRUPPO_4, "+
							"	G.TIPO AS TIPO_4, "+
							"	G.CODICEARTICOLO AS ARTICOLO_4,"+
							"	G.DATAINIZIO  AS DATAINIZIO_4,"+
							"	G.DATAFINE AS DATAFINE_4, "+
							"	G.SCONTOP1 as SCONTOP1_4, " +
							"	G.SCONTOP2 as SCONTOP2_4, " +
							"	G.SCONTOP3 as SCONTOP3_4  , " +
							"	G.SCONTOP4 as SCONTOP4_4 ," +
							"	G.OmaggiQ1 as OMAGGIQ1_4 , " +
							"	G.ScontoQ1 as SCONTOQ1_4 ," +
							"	G.GRUPPO AS GRUPPO_4, "+
							"	G.TIPO AS TIPO_4, "+
							"	HBA1.CODICEARTICOLO AS ARTICOLO_5,"+
							"	HBA1.DATAINIZIO  AS DATAINIZIO_5,"+
							"	HBA1.DATAFINE AS DATAFINE_5, "+
							"	HBA1.SCONTOP1 as SCONTOP1_5, " +
							"	HBA1.SCONTOP2 as SCONTOP2_5, " +
							"	HBA1.SCONTOP3 as SCONTOP3_5  , " +
							"	HBA1.SCONTOP4 as SCONTOP4_5 ," +
							"	HBA1.OmaggiQ1 as OMAGGIQ1_5 , " +
							"	HBA1.ScontoQ1 as SCONTOQ1_5 ," +
							"	HBA1.GRUPPO AS GRUPPO_5, "+
							"	HBA1.TIPO AS TIPO_5, "+
							"	HBA2.CODICEARTICOLO AS ARTICOLO_6,"+
							"	HBA2.DATAINIZIO  AS DATAINIZIO_6,"+
							"	HBA2.DATAFINE AS DATAFINE_6, "+
							"	HBA2.SCONTOP1 as SCONTOP1_6, " +
							"	HBA2.SCONTOP2 as SCONTOP2_6, " +
							"	HBA2.SCONTOP3 as SCONTOP3_6  , " +
							"	HBA2.SCONTOP4 as SCONTOP4_6 ," +
							"	HBA2.OmaggiQ1 as OMAGGIQ1_6 , " +
							"	HBA2.ScontoQ1 as SCONTOQ1_6 ,"+
							"	HBA2.GRUPPO AS GRUPPO_6, "+
							"	HBA2.TIPO AS TIPO_6 ," +
                            "SIALISCAU.CODICELISTINO , " +
                            " SIALISCAU.CODICEVUOTO ,"+
                            "SIALISCAU.DESCRIZIONE ," +
                            "SIALISCAU.BOTTPERCAS , "+
                            " SIALISCAU.CAUZIONECASSA ,"+ 
                            "SIALISCAU.CAUZIONEBOTTIGLIA , "+
                            " SIALISCAU.MERCURIALECASSA  ," +
                            " SIALISCAU.MERCURIALEBOTTIGLIA "+


                             " FROM " +
                             " Canvassd   " +
                             "  left outer join "+
							" ARTICOLI on (ARTICOLI.Codice= CANVASSD.Articolo  ) " +
                            "left outer join SIALISCAU "+
                            "  on (CANVASSD.CodSconto2=SIALISCAU.Codicevuoto and SIALISCAU.CODICELISTINO= ? )  "+
							"   left outer join LISTINO " +
							" B " +
							" on ( " +
                            " ( Canvassd.articolosconto= B.Codicearticolo) and "+
                            " B.Codice = ? )" +
							" left outer join LISTINO C " +
							" on ( " +
							" ( Canvassd.articolosconto=C.CODICEARTICOLO) and " +
							 " C.CODICE = ? )" +
							" left outer join LISTINO BA " +
							" on ( (  " +
							"	(Canvassd.articolosconto=BA.CODICEARTICOLO) ) and " +
							"	BA.CODICE = ? ) " +
						   
							" left outer join TEMP_Righe_Ordini on Articolo_canvass = TEMP_Righe_Ordini.Codice_Articolo_ordine  "+

							"  left outer join SCONTI D on ( 	 GRUPPO_1= ? AND  "+ 
                            " ( ARTICOLO_1=Canvassd.articolosconto) AND "+ 
							"	TIPO_1='3') "+

							"  left outer join SCONTI E on ( GRUPPO_2= ? AND  " +
							"	ARTICOLO_2=Canvassd.CodSconto1 AND TIPO_2='4')  " +
							
							"  left outer join SCONTI F on ( GRUPPO_3= ? AND  " +
                            " (   ARTICOLO_3=Canvassd.articolosconto) AND "+ 
                            
							"	TIPO_3='3') "+

							"  left outer join SCONTI G on ( GRUPPO_4= ? AND  " +
							"	ARTICOLO_4=Canvassd.CodSconto1 AND TIPO_4='4') " +
							
							"  left outer join SCONTI HBA1 on ( GRUPPO_5= ? AND  " +
							"	ARTICOLO_5= ? AND TIPO_5='4')" +
							
                            "  left outer join SCONTI HBA2 on ( GRUPPO_6= ? AND  " +
							"	ARTICOLO_6= ? AND TIPO_6='4')" +

							" where   ( FLAG= ? )  "+"AND (date(Dal_tes) <= ? ) AND (date(Al_tes) >= ? ) AND (   Filiale_tes= ?  OR Filiale_tes ='')"+"AND ( Agente_tes = ? OR Agente_tes ='')"+
							" AND (ID = ? "+ 
							"AND  PROGRESSIVO = ? ) "+
							"ORDER BY  ARTICOLI.descrizione ASC";

			// The ? placeholders are bound by position, so this array must follow their text order
			// exactly: 19 values for 19 placeholders. The order is the SIALISCAU list, then B, C
			// and BA, then the groups for D to G, then group and article for HBA1 and HBA2, then
			// the seven WHERE values. For example, entries five and six (CodiceScontoSpeciale)
			// bind the GRUPPO of D and E, entries seven and eight (CodiceSconto) bind F and G, and
			// ScBase is the article for both HBA1 and HBA2.
			object[] parametri = {
				"" + GestioneApplicazione.Cl_Cliente.ListinoCauzioni,
				"" + GestioneApplicazione.Cl_Cliente.Listino_Speciale,
				"" + GestioneApplicazione.Cl_Cliente.Listino_Riferimento,
				"" + GestioneApplicazione.Cl_Applicazione.LisBase,
				"" + GestioneApplicazione.Cl_Cliente.CodiceScontoSpeciale,
				"" + GestioneApplicazione.Cl_Cliente.CodiceScontoSpeciale,
				"" + GestioneApplicazione.Cl_Cliente.CodiceSconto,
				"" + GestioneApplicazione.Cl_Cliente.CodiceSconto,
				"" + GestioneApplicazione.Cl_Cliente.CodiceScontoSpeciale,
				"" + GestioneApplicazione.Cl_Applicazione.ScBase,
				"" + GestioneApplicazione.Cl_Cliente.CodiceSconto,
				"" + GestioneApplicazione.Cl_Applicazione.ScBase,
				"" + stipo,
				"" + SetDateSQL(DateTime.Today),
				"" + SetDateSQL(DateTime.Today.AddDays(-1)),
				"" + GestioneApplicazione.Cl_Applicazione.Filiale_Agente,
				"" + GestioneApplicazione.Cl_Applicazione.Codicegente,
				"" + ID,
				"" + Prog
			};

			#endregion
			// The SQLite file sits directly in the documents folder found above.
			string dbPathsql = System.IO.Path.Combine(documentsPath, "PelvoVo2.sql");

			// When Crea_Database_ returns false the query is skipped and both result lists keep
			// their previous contents.
			if (Crea_Database_())
			{
				// A new connection is opened for each call and released at the end of this block.
				var dbsql = new SQLiteConnection(dbPathsql, true);
				
				// Only the list chosen by stipo is emptied, and the other keeps its rows. Clear
				// acts on the existing list instance, so code still holding that instance sees it
				// empty even though the next line assigns a new list.
				if (stipo == "O") { GestioneApplicazione.Cl_Ordine.lista_ricerca_articoli_Omacanvass.Clear(); } else { GestioneApplicazione.Cl_Ordine.lista_ricerca_articoli_canvass.Clear(); }

				// Query returns a new list with one item per joined row. A canvass article that
				// matches several order lines or discount rows therefore yields several items.
				if (stipo == "O") { GestioneApplicazione.Cl_Ordine.lista_ricerca_articoli_Omacanvass = dbsql.Query<QUERY_RICERCA_PRODOTTI>(strSQLDoc, parametri); } else { GestioneApplicazione.Cl_Ordine.lista_ricerca_articoli_canvass = dbsql.Query<QUERY_RICERCA_PRODOTTI>(strSQLDoc, parametri); }
				
				// The connection is closed and disposed as soon as the rows have been read into
				// the list.
				dbsql.Close();
				dbsql.Dispose();
			}
		}
	}
}
