/*
 * Reads and updates order, price-list, collection, destination and customer tables in a SQLite
 * database. Every method shares one command object, `mycommand`, and a connection prepared by
 * `Crea_Database` and `GetConnection`; parameter sets are cleared before and after use so one call
 * does not leave values for the next. Results go back through caller-supplied lists, ref totals or
 * return values. Most database errors are swallowed and leave defaults such as 0, empty strings or
 * partly filled lists, while a few readers run outside any try and let exceptions reach the
 * caller.
 */
using System;
using System.Collections.Generic;
using Mono.Data.Sqlite;
using IxteNia.GestioneApplicazione;
using IxteNia.DefinizioneTipi;
using System.Data;

namespace IxteNia
{
	partial class MyDatabase
	{
		/// <summary>
		/// Counts the rows in Testata_Ordine with a non-null NumeroOrdine, returning 0 when the
		/// database cannot be created, no connection is returned, or the query fails.
		/// </summary>
		static public int Numero_Ordini ()
		{
			int retValue = 0;
			if (Crea_Database ()) {
				SqliteConnection con = GetConnection ();
				if (con != null) {
					mycommand.CommandText = "SELECT  COUNT(NumeroOrdine) as tot FROM Testata_Ordine";
					try {
						SqliteDataReader dr = mycommand.ExecuteReader ();
						// The count goes through a string conversion, and any failure here leaves
						// retValue at 0.
						try { if (dr.Read ()) retValue = Convert.ToInt32 (dr ["tot"].ToString ()); } catch  {}
						dr.Close ();
					} catch { }
				}
			}
			return retValue;
		}

		/// <summary>
		/// Fills List_listini with one entry per matching Listino row for the article sarticolo.
		/// Prices and discounts are converted through Cl_Ordine.CalcolaPrezzo_UV_Default4 using the
		/// quantities of Cl_Ordine.item_articolo, so that article must be loaded first. Of the
		/// numeric parameters, only costo and qxc are copied into each entry.
		/// </summary>
		static public void Leggi_Listini (List<DefinizioneTipi.TableItem_Listini> List_listini, string lis_spec,
		                                  string lis_rif, string sarticolo, double costo, int qxp, int qxc, int qxcmin, string suv, int qxk)
		{
			// lis_spec listino specifico
			// lis_rif  listino di riferimento
			SqliteConnection retDaConnectionString = GetConnection (); 
			if (conn == null)
				return; 
			
			List_listini.Clear (); 
			lis_rif="";
			mycommand.Parameters.Clear ();
			// With MDGF set, the query returns only the list whose code equals Escludi_Listino.
			// Otherwise it returns every list whose code differs from lis_rif, which is always ""
			// at this point.
			if (Cl_Applicazione.MDGF)
				mycommand.CommandText = "SELECT distinct(Codice),Codicearticolo,  Prezzo,ScontoP1,ScontoP2,ScontoP3,ScontoP4  FROM Listino   "
				+" where Codicearticolo = @articolo  AND Codice = @listino";
			else
				mycommand.CommandText = "SELECT distinct(Codice),Codicearticolo,  Prezzo,ScontoP1,ScontoP2,ScontoP3,ScontoP4  FROM Listino   "
				+" where Codicearticolo = @articolo  AND Codice <> @listino";
			mycommand.Parameters.AddWithValue ("@articolo", sarticolo ?? "");
			mycommand.Parameters.AddWithValue ("@listino", (Cl_Applicazione.MDGF ? Cl_Applicazione.Escludi_Listino : lis_rif) ?? "");
			try {
				SqliteDataReader reader = mycommand.ExecuteReader (); 
				if (reader != null) {
					while (reader.Read ()) {
						DefinizioneTipi.TableItem_Listini item = new DefinizioneTipi.TableItem_Listini (); 
						item.CodiceListino = reader ["Codice"].ToString ().Trim (); 
						// A price that fails to parse or convert gives 0 instead of dropping the
						// row.
						try {
							item.Prezzo = Cl_Ordine.CalcolaPrezzo_UV_Default4 (reader ["Prezzo"].ToString ().Trim (), Cl_Ordine.item_articolo.UnitaDefault, Cl_Ordine.item_articolo.QxP,
							                                                   Cl_Ordine.item_articolo.QxcM, Cl_Ordine.item_articolo.QxcC, Cl_Ordine.item_articolo.FlagPeso == "S"); 
						} catch  {
							item.Prezzo = 0; 
						}
						try {
							item.Sconto1 = Convert.ToDouble (reader ["ScontoP1"].ToString ().Trim ());
							// When Tiposco1 is "F", the discount goes through the same unit
							// conversion as the price. Otherwise the raw number from ScontoP1 is
							// kept. Sconto2 to Sconto4 follow the same rule with their own flags.
							if (Cl_Applicazione.Tiposco1 == "F")
								item.Sconto1 = Cl_Ordine.CalcolaPrezzo_UV_Default4 (reader ["ScontoP1"].ToString ().Trim (), Cl_Ordine.item_articolo.UnitaDefault,
						                                                   Cl_Ordine.item_articolo.QxP, Cl_Ordine.item_articolo.QxcM,
						                                                   Cl_Ordine.item_articolo.QxcC, Cl_Ordine.item_articolo.FlagPeso == "S"); 
						} catch  {
							item.Sconto1 = 0;
						}
						try {
							item.Sconto2 = Convert.ToDouble (reader ["ScontoP2"].ToString ().Trim ());
							if (Cl_Applicazione.Tiposco2 == "F")
								item.Sconto2 = Cl_Ordine.CalcolaPrezzo_UV_Default4 (reader ["ScontoP2"].ToString ().Trim (), Cl_Ordine.item_articolo.UnitaDefault,
					                                        Cl_Ordine.item_articolo.QxP, Cl_Ordine.item_articolo.QxcM,
					                                        Cl_Ordine.item_articolo.QxcC, Cl_Ordine.item_articolo.FlagPeso == "S");
						} catch  {
							item.Sconto2 = 0;
						}
						try {
							item.Sconto3 = Convert.ToDouble (reader ["ScontoP3"].ToString ().Trim ());
							if (Cl_Applicazione.Tiposco3 == "F")
								item.Sconto3 = Cl_Ordine.CalcolaPrezzo_UV_Default4 (reader ["ScontoP3"].ToString ().Trim (), Cl_Ordine.item_articolo.UnitaDefault,
						                                        Cl_Ordine.item_articolo.QxP, Cl_Ordine.item_articolo.QxcM,
						                                        Cl_Ordine.item_articolo.QxcC, Cl_Ordine.item_articolo.FlagPeso == "S");
						} catch  {
							item.Sconto3 = 0;
						}
						try {
							item.Sconto4 = Convert.ToDouble (reader ["ScontoP4"].ToString ().Trim ());
							if (Cl_Applicazione.Tiposco4 == "F")
								item.Sconto4 = Cl_Ordine.CalcolaPrezzo_UV_Default4 (reader ["ScontoP4"].ToString ().Trim (), Cl_Ordine.item_articolo.UnitaDefault,
						                                        Cl_Ordine.item_articolo.QxP, Cl_Ordine.item_articolo.QxcM,
						                                        Cl_Ordine.item_articolo.QxcC, Cl_Ordine.item_articolo.FlagPeso == "S");
						} catch  {
							item.Sconto4 = 0;
						}
						item.Costo = costo;
						item.qxc= qxc;
						// Without MDGF, a row is kept only if its trimmed code is shorter than 3
						// characters and is not Escludi_Listino. For example, "01" is kept and
						// "ABC" is dropped. With MDGF, every returned row is kept.
						if (((item.CodiceListino.Trim ().Length < 3) && (item.CodiceListino != Cl_Applicazione.Escludi_Listino)) || Cl_Applicazione.MDGF)
							List_listini.Add (item); 					
					}
					reader.Close ();
				}
			} catch  {}
			// Clears @articolo and @listino so the shared command does not carry them into the
			// next query.
			mycommand.Parameters.Clear ();
		}
		/// <summary>
		/// Stores testoscontrino in NumeroOrdRif of the order header numbered inum. A failed update
		/// is ignored.
		/// </summary>
		static public void SetNumScontrino (string inum, string testoscontrino)
		{
			if (Crea_Database ()) {
				SqliteConnection con = GetConnection (); 
				if (conn != null) {
					long numero;
					mycommand.CommandType = CommandType.Text;
					mycommand.Parameters.Clear ();
					mycommand.CommandText = " Update testata_ordine set NumeroOrdRif=@testo   where numeroordine=@numero"; 
					mycommand.Parameters.AddWithValue ("@testo", testoscontrino ?? "");
					// A numeric inum is bound as a long so it compares as an integer, for example
					// "42" becomes 42L. Any other text is bound unchanged.
					mycommand.Parameters.AddWithValue ("@numero", long.TryParse (inum, out numero) ? (object)numero : (inum ?? ""));
					try {
						mycommand.ExecuteNonQuery ();
					} catch { }
					mycommand.Parameters.Clear ();
				}
			}
		}
		/// <summary>
		/// Deletes order inum, header and rows. For each row, its ConsFatturato and ConsOmaggi are
		/// subtracted from the SIABORS entry for the current year and month, the customer's
		/// CategoriaBorsellino and the row's catbors. Unless Watt_Desktop is set, the customer scli
		/// then has flagfisica cleared.
		/// </summary>
		static public void Cancella_Ordine (int inum, string scli)
		{
			 double conso_f = 0, conso_o = 0;
			// Builds the SIABORS period keys. For example, March gives mese "03", and a year
			// already four digits long is left unchanged.
			string anno= System.DateTime.Today.Year.ToString();
			string mese=System.DateTime.Today.Month.ToString();
			string  catcli="";
			if(anno.Length<4) anno="20" + anno;
			if(mese.Length<2) mese="0" + mese;
			
			if (Crea_Database ()) {
				SqliteConnection con = GetConnection (); 
				if (conn != null) {
					mycommand.CommandType = CommandType.Text; 
					// Reads the customer category before the header is deleted, because the join
					// needs the header row. If nothing matches, catcli stays "".
					mycommand.CommandText=   "SELECT   A.Codice_Cliente,  B.CODICE, B.CategoriaBorsellino"
						                       +" FROM Testata_Ordine A , ANAGRAFICACLIENTI B"
						                        +" WHERE NumeroOrdine="+ inum.ToString()
						                           +" AND A.CODICE_CLIENTE=B.CODICE"; 
					try {
						SqliteDataReader  reader = mycommand.ExecuteReader ();
						if(reader.Read())
							catcli= reader["CategoriaBorsellino"].ToString()	; 
						reader.Close ();
					} catch { }
					// The header goes first, but the rows stay in place until their consumption
					// has been reversed below.
					mycommand.CommandText = "DELETE FROM Testata_Ordine WHERE NumeroOrdine=" + inum.ToString (); 
					try {
						mycommand.ExecuteNonQuery (); 
					} catch { }
					// Uses a second command for the SIABORS updates because mycommand still holds
					// reader1 open during the loop.
					SqliteCommand cm = conn.CreateCommand();
					mycommand.CommandText = "SELECT * FROM Righe_Ordini WHERE NumeroOrdine=" + inum.ToString (); 
					// This reader is outside any try, so a failure here reaches the caller after
					// the header is already deleted.
					SqliteDataReader   reader1 = mycommand.ExecuteReader ();
					while (reader1.Read ())
					{
						// A NULL consumption counts as 0.
						conso_f  =(reader1["ConsFatturato"] == DBNull.Value  ?  0 :Convert.ToDouble ( reader1["ConsFatturato"].ToString ()));
						conso_o  =(reader1["ConsOmaggi"] == DBNull.Value  ?  0 :Convert.ToDouble ( reader1["ConsOmaggi"].ToString ()));
						cm.Parameters.Clear ();
						cm.Parameters.AddWithValue ("@anno", anno);
						cm.Parameters.AddWithValue ("@mese", mese);
						cm.Parameters.AddWithValue ("@catcli", catcli);
						cm.Parameters.AddWithValue ("@catprod", reader1["catbors"].ToString());
						// A positive value is written straight after the minus sign.
						if (conso_f>0)
						{
							// Replace turns a comma decimal separator into the dot SQL expects.
							// For example, "2,5" becomes 2.5.
							cm.CommandText="update SIABORS set CONSFATTURATO=CONSFATTURATO-"+conso_f.ToString().Replace(",",".")+"  where ANNO=@anno AND MESE=@mese AND CATCLIENTE=@catcli AND CATPRODOTTO=@catprod"  ; 
							try {cm.ExecuteNonQuery ();}catch  {}
						}
						else
						{
							// Zero or negative values are wrapped in parentheses. A value of -2.5
							// then gives CONSFATTURATO-(-2.5) and is added back, instead of
							// "--2.5", which SQLite would read as the start of a comment.
							cm.CommandText="update SIABORS set CONSFATTURATO=CONSFATTURATO-("+conso_f.ToString().Replace(",",".")+")  where ANNO=@anno AND MESE=@mese AND CATCLIENTE=@catcli AND CATPRODOTTO=@catprod"  ; 
							try {cm.ExecuteNonQuery ();}catch  {}
						}
						if (conso_o>0)
						{
							cm.CommandText="update SIABORS set CONSOMAGGI=CONSOMAGGI-"+conso_o.ToString().Replace(",",".")+"  where ANNO=@anno AND MESE=@mese AND CATCLIENTE=@catcli AND CATPRODOTTO=@catprod"  ; 
							try {cm.ExecuteNonQuery ();}catch  {}
						}
						else
						{
							cm.CommandText="update SIABORS set CONSOMAGGI=CONSOMAGGI-("+conso_o.ToString().Replace(",",".")+")  where ANNO=@anno AND MESE=@mese AND CATCLIENTE=@catcli AND CATPRODOTTO=@catprod"  ; 
							try {cm.ExecuteNonQuery ();}catch  {}
						}
					}
					reader1.Close();
					mycommand.CommandText = "DELETE FROM Righe_Ordini WHERE NumeroOrdine=" + inum.ToString (); 
					try {
						mycommand.ExecuteNonQuery ();
					} catch {
					} 
					// The customer flag reset and list refresh run only when Watt_Desktop is off.
					// Both are skipped together if the update throws.
					if(!Cl_Applicazione.Watt_Desktop)
						try {
							mycommand.Parameters.Clear ();
							mycommand.CommandText = "UPDATE Anagraficaclienti SET flagfisica= '' where Codice=@codice"; 
							mycommand.Parameters.AddWithValue ("@codice", scli ?? "");
							mycommand.ExecuteNonQuery ();// resetto il flag
							mycommand.Parameters.Clear ();
							Cl_Applicazione.Update_Lista_Cli(scli);
						} catch {
						}
				}
			}
		} 

		/// <summary>
		/// Fills lista_ordini with order headers, newest number first, read from Testata_Ordine_Sto
		/// when storico is true or Testata_Ordine otherwise. For current orders, it also
		/// accumulates totdoc and sets totinc.
		/// </summary>
		static public void LeggiOrdini (List<TableItem_TesOrdine> lista_ordini, bool storico, ref Double totdoc, ref Double totinc)
		{
			string wh = "";
			if (storico)
				wh = " where bloccato =''";
			// The ref totals are reset even when the database or connection is unavailable.
			totdoc = 0;totinc=0;
			lista_ordini.Clear ();
			if (Crea_Database ()) {
				GetConnection (); 
				if (conn != null) {
					string tipo_file= (storico==true ? "Testata_Ordine_Sto":"Testata_Ordine");
					// The two date() expressions have no alias, so they are read by position, at
					// index 1 and 2.
					mycommand.CommandText = "select NumeroOrdine, date(Data_Ordine)  , date(Data_Consegna) ,Nome_Cliente1 ,Totale ,Codice_Cliente,"
						                        +"tipoordine , BankTransID,stato, TipoDocumento ,NumeroDocumento ,Caricato, Annullato, NumeroOrdRif,DataOrdRif, "
						                        +"TOTSCONTI ,Imponibile1,Imponibile2,Imponibile3, Iva1, Iva2, Iva3, Incassato, Bloccato , Reso_Rivendibile , Provvisorio from "+tipo_file+ " order by NumeroOrdine DESC"; 
					string strStato = ""; 
					SqliteDataReader reader = mycommand.ExecuteReader (); 
					int i = 0; 
					while (reader.Read ()) {
						string strData = ""; 
						// A date that cannot be converted leaves an empty string.
						try {strData = Converti_Data (reader [1].ToString ()).ToShortDateString ();} catch  {}
						string strDataConsegna = ""; 
						try {strDataConsegna = Converti_Data (reader [2].ToString ()).ToShortDateString ();} catch  {}
						TableItem_TesOrdine r = new TableItem_TesOrdine (); 
						r.CodiceCliente = reader ["Codice_Cliente"].ToString (); 
						r.DataConsegna = strDataConsegna; 
						r.DataOrdine = strData; 
						r.Nome_Cliente = reader ["Nome_Cliente1"].ToString (); 
						r.NumeroOrdine = reader ["NUMEROORDINE"].ToString (); 
						r.sricezione = reader ["BankTransID"].ToString ();
						r.TipoDocumento  = reader["TipoDocumento"].ToString() ; 
						r.NumeroDocumento= reader ["NumeroDocumento"].ToString ();
						r.Caricato=(reader ["Caricato"] == DBNull.Value  ? "" : reader ["Caricato"].ToString ());
						r.Annullato=(reader ["Annullato"] == DBNull.Value  ? "" : reader ["Annullato"].ToString ());
						r.NumeroOrdRif=(reader["NumeroOrdRif"] == DBNull.Value  ? "" : reader["NumeroOrdRif"].ToString ().Trim());
						r.DataOrdRif= (reader ["DataOrdRif"] == DBNull.Value  ? DateTime.MinValue: Convert.ToDateTime( reader ["DataOrdRif"].ToString ()));
						// Scontrino is false for a NULL Reso_Rivendibile. Otherwise it is true
						// when Interfaccia_Maestrale is off, or when it is on and the trimmed
						// value is "N".
						r.Scontrino= (reader ["Reso_Rivendibile"] == DBNull.Value  ? false : (((Cl_Applicazione.Interfaccia_Maestrale && reader ["Reso_Rivendibile"].ToString ().Trim ()== "N") ||!Cl_Applicazione.Interfaccia_Maestrale) ));
						r.NumeroOrdRif=(reader["NumeroOrdRif"] == DBNull.Value  ? "" : reader["NumeroOrdRif"].ToString ());
						r.Provvisorio=(reader ["Provvisorio"] == DBNull.Value  ? "" : reader ["Provvisorio"].ToString ());
						try {
							// The total adds three taxable amounts and three VAT amounts, for
							// example 100+22+50+5+0+0 = 177. If any value fails to convert, the
							// rest of this block is skipped for that order, but the order is still
							// added to the list.
							r.totale=Convert.ToDouble(reader["Imponibile1"].ToString ())
								+Convert.ToDouble(reader["Iva1"].ToString ())+Convert.ToDouble(reader["Imponibile2"].ToString ())
								+Convert.ToDouble(reader["Iva2"].ToString ())+Convert.ToDouble(reader["Imponibile3"].ToString ())
								+Convert.ToDouble(reader["Iva3"].ToString ());
							r.Incasso=Convert.ToDouble(reader["Incassato"].ToString ());
							if (!storico) 
							{
								// A current order counts toward totdoc when its document type is
								// D, V or F, or when TentataVendita is off, and when it is not
								// cancelled ("S").
								if((reader ["Tipodocumento"].ToString () == "D" || 
								    reader ["Tipodocumento"].ToString () == "V"  || reader ["Tipodocumento"].ToString () == "F"  ||
								    !Cl_Applicazione.TentataVendita	))
								{
									if (reader["Annullato"].ToString () != "S")
									{
										totdoc=totdoc+r.totale;
										if(Cl_Applicazione.VELLAVIA)
											totinc=totinc+Convert.ToDouble(reader["Incassato"].ToString ());
									}
								}
							}
						} catch{}
						r.Bloccato=(reader ["Bloccato"] == DBNull.Value  ? "" : reader ["Bloccato"].ToString ());
						lista_ordini.Add (r); 
						i++; 
					}
					reader.Close ();
					// For current orders, totinc is then replaced by the sum of all non-zero
					// collections in partite.
					if (!storico) 
					{
						mycommand.CommandText = "SELECT sum(Incasso1+Incasso2+Incasso3) as totinc from partite where (Incasso1 <>0 OR Incasso2 <>0 OR Incasso3 <>0)"; 
						reader = mycommand.ExecuteReader (); 
						if (reader.Read ())
							totinc =(reader["totinc"] == DBNull.Value  ?  0 : Convert.ToDouble( reader["totinc"].ToString ()));
						reader.Close ();
					}
				}
			}
		}
		/// <summary>
		/// Returns the sum of non-zero collections in partite for customer scodice. It does not
		/// open the database itself, so mycommand must already have a live connection.
		/// </summary>
		static public double f_toticaCli (string scodice)
		{
			double  retvalue=0; 
			
			mycommand.Parameters.Clear ();
			mycommand.CommandText = "SELECT sum(Incasso1+Incasso2+Incasso3) as totinc from partite where (Incasso1 <>0 OR Incasso2 <>0 OR Incasso3 <>0) and cliente=@cliente"; 
			mycommand.Parameters.AddWithValue ("@cliente", scodice ?? "");
			SqliteDataReader reader = mycommand.ExecuteReader (); 
			if (reader.Read ())
				retvalue =(reader["totinc"] == DBNull.Value  ?  0 : Convert.ToDouble( reader["totinc"].ToString ()));
			reader.Close ();
			mycommand.Parameters.Clear ();
			return retvalue;
		}
		static public void LeggiDestinazioni (List<DefinizioneTipi.TableItem_Destinazione> lista_destinazioni, string scod)
		{
			if (lista_destinazioni == null) {
				lista_destinazioni = new List<DefinizioneTipi.TableItem_Destinazione> (); 
			} else {
				lista_destinazioni.Clear (); 
			}
			// Requires a connection already set up by an earlier call, since Crea_Database is not
			// called here.
			if (conn != null) {
				mycommand.Parameters.Clear ();
				// DES_CLI is trimmed before comparing, so padded codes still match. scod itself is
				// not trimmed. Results are ordered by DES_DES1.
				mycommand.CommandText = "select * from SIADES where trim(DES_CLI) = @cliente order by DES_DES1 ASC"; 
				mycommand.Parameters.AddWithValue ("@cliente", scod ?? "");
				mycommand.CommandType = CommandType.Text; 
				SqliteDataReader reader = mycommand.ExecuteReader (); 
				int i = 0; 
				while (reader.Read ()) {
					DefinizioneTipi.TableItem_Destinazione item = new DefinizioneTipi.TableItem_Destinazione (); 
					// The customer code comes from the argument, not from the row.
					item.CodiceCliente = scod;
					item.Codice = reader ["DES_DES"].ToString (); 
					item.RagioneSociale1 = reader ["DES_DES1"].ToString (); 
					item.Indirizzo = reader ["DES_DES2"].ToString (); 
					item.Localita = reader ["DES_DES3"].ToString (); 
					lista_destinazioni.Add (item); 
				}
				reader.Close (); 
				mycommand.Parameters.Clear ();
				
			}
		}

		/// <summary>
		/// Appends every customer, ordered by RagioneSociale1, to lista_clienti without clearing it
		/// first. The left outer join keeps customers with no matching SIACLIF entry, and their
		/// Nome_Fatturazione is NULL and is mapped to "".
		/// </summary>
		static public void LeggiClienti (List<DefinizioneTipi.TableItem_Cliente> lista_clienti)
		{
			double sca=0;
			if (Crea_Database ()) {
				SqliteConnection con = GetConnection (); 
				if (con != null) {
					mycommand.CommandText = "select AnagraficaClienti.* , SIACLIF.Codice, SIACLIF.Nome as Nome_Fatturazione from AnagraficaClienti left outer join SIACLIF on (AnagraficaClienti.CodiceFatt=SIACLIF.Codice)"+
					"order by RagioneSociale1 ASC"; 
					mycommand.CommandType = CommandType.Text; 
					SqliteDataReader reader = mycommand.ExecuteReader (); 
					int i = 0; 
					while (reader.Read ()) {
						DefinizioneTipi.TableItem_Cliente item = new DefinizioneTipi.TableItem_Cliente ();
						item.CodiceCliente = reader ["Codice"].ToString (); 
						item.RagioneSociale1 = reader ["RagioneSociale1"].ToString (); 
						item.RagioneSociale2 = reader ["RagioneSociale2"].ToString (); 
						item.AltriDatiClienti = reader["Indirizzo"].ToString ().Trim()+" "+reader ["citta"].ToString ().Trim() +" "+ reader ["Provincia"].ToString ();
						// A Scaduto value that cannot be parsed counts as 0.
						sca=0; try { sca= Convert.ToDouble(reader["Scaduto"].ToString());  } catch {}
						item.Icon_scaduto_Res = Resource.Drawable.radio_off;
						item.Icon_fuorifido_Res = Resource.Drawable.radio_off;
						// The overdue icon is shown when flagscaduto is "S" or "F", or when
						// Scaduto is non-zero. For example, Scaduto 12.5 switches it to
						// radio_clir.
						if (reader["flagscaduto"].ToString ()== "S" || sca!= 0 || reader["flagscaduto"].ToString ()== "F") 
						{ item.Icon_scaduto_Res = Resource.Drawable.radio_clir; }	
						if (reader ["flagfuorifido"].ToString () == "F" || reader ["flagfuorifido"].ToString () == "S") 
						{ item.Icon_fuorifido_Res = Resource.Drawable.radio_claron; }
						
						item.coord_x = 0; 
						item.coord_y = 0; 
						// All of these fields share one try, so a conversion failure leaves that
						// field and the later ones at their defaults, with coordinates staying 0.
						try {
							item.coord_x =(reader["Coord_GPS_X"] == DBNull.Value  ?  0 :Convert.ToDouble ( reader["Coord_GPS_X"].ToString ())); 
							item.coord_y =(reader["Coord_GPS_Y"] == DBNull.Value  ?  0 :Convert.ToDouble ( reader["Coord_GPS_Y"].ToString ())); 
							item.CodiceFatturazione =(reader["CodiceFatt"] == DBNull.Value  ?  "" :reader["CodiceFatt"].ToString ()); 
							item.Fatturazione=(reader["Nome_Fatturazione"]== DBNull.Value  ?  "" :reader["Nome_Fatturazione"].ToString ()); 
							item.FLAGGESTISCEFIDO =(reader["FLAGGESTISCEFIDO"] == DBNull.Value  ?  "" :reader["FLAGGESTISCEFIDO"].ToString ()); 
							item.FLAGTIPOFIDO =(reader["FLAGTIPOFIDO"] == DBNull.Value  ?  "" :reader["FLAGTIPOFIDO"].ToString ());
							item.FLAGSCONTRINO =(reader["FlagFisica"] == DBNull.Value  ?  "" :reader["FlagFisica"].ToString ()); 
					   } catch {}
						lista_clienti.Add (item); 
						i++; 
					}
					reader.Close ();
				}
			} 
		}
	
	}
	
}
