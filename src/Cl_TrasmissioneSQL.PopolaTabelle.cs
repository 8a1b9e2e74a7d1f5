/*
 * Copies one downloaded DataTable into the local SQLite database, and the table's name decides
 * what happens. Most branches turn each row into a record object through an F_record_Row_ helper
 * and collect the records in a list. They then empty the matching local table through the shared
 * command MyDatabase.mycommand and write the list through a separate sqlite-net SQLiteConnection
 * opened on database_file. A few table names instead run keyed UPDATE statements through
 * F_EseguiComandoParametri, which sets and clears parameters on that same shared command. Some
 * branches read state left by earlier downloads, such as the stored STORICO, CANVASSM or SIAPRETES
 * rows, so the order in which tables arrive changes the result.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data;
using System.IO;
using Newtonsoft.Json;
using System.Data.Common;
using Mono.Data.Sqlite;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Android.Content.Res;
using IxteNia.GestioneApplicazione;
using SQLite;
using Android.Graphics;

namespace IxteNia
{
    public partial class Cl_TrasmissioneSQL : IDisposable
    {

        /// <summary>
        /// Dispatches on tb.TableName. The name tests are exact and case-sensitive, except for
        /// MODIFY, which is upper-cased first. Each name matches at most one branch. Most branches
        /// return when done; the ones that do not, such as MODIFY, GIRI, SIA_SBLOCCOCLIENTI and
        /// SIA_STATOORDINI, pass through later tests that cannot match. When a branch ends up with
        /// an empty list, the local table is usually left as it was, so an empty download does not
        /// wipe data. SIA_SIAGIA and SIA_SIAARTICOLIBOX are exceptions: they always clear their
        /// table.
        /// </summary>
        private void PopolaTabella(DataTable tb)
        {
            /// carico una tabella dalla ultima scaricata dal filesystem di rete
            List<AnagraficaClienti> listaCliSQL = null;
            // Working lists and records for the branches below. They are locals, so nothing
            // collected in one call carries over to the next; each branch builds its own list from
            // scratch.
            AnagraficaClienti my_rec_clienti = null;
            List<ARTICOLI> listaArtiSQL = null;
            List<AGENTI> listaAgenSQL = null;
            List<CANVASSD> listaCVDSQL = null;
            List<CANVASSM> listaCVMSQL = null;
            List<SIALISCAU> listaArtCauSQL = null;
            List<GIRICONSEGNA> listaGiriConsegnaSQL = null;
            List<GIACENZETENTATA> listaSCGiaTenSQL;
            GIACENZETENTATA myRecGiaTen = null;
            List<CODICIEAN> listaEANSQL = null;
            CODICIEAN myRecCodiciEAN = null;
            List<DISPONIBILITA> listaDispSQL = null;
            List<LISTINO> listaListinoSQL = null;
            List<SIANOVITA> listaNoviSQL = null;
            List<PARTITE> listaPartiteSQL = null;
            List<PARTITESTO> listaPartiteSTOSQL = null;
            List<STORICO> listaStoriSQL = null;
            List<Righe_Documenti> listRighe_DocumentiSQL = null;
            List<SIABORS> listaBorsSQL = null;
            List<SIAPREDET> listaPredSQL = null;
            List<SIAPRETES> listaSiapretesSQL = null;
            List<SIASTRA> listaSiastraSQL = null;
            List<SOTTOREPARTI> listaSottorepartiSQL = null;
            List<TABELLE> listaTabSQL = null;
            List<Testata_Documenti> listaTestataDocSQL = null;
            List<SIAGAMMA> listaGammaSQL = null;
            List<STATISTICHE> listaSotatSQL = null;
            List<SCONTI> listaScontiSQL = null;
            List<GIRVIS> listaGirvisSQL = null;
            List<SCONTI> listaScontiSpecialiSQL = null;
            ARTICOLI my_rec_articoli = null;
            CANVASSD my_rec_canvasd = null;
            CANVASSM my_rec_canvasm = null;
            AGENTI my_rec_agenti = null;
            GIRVIS myRecGirvis = null;
            SIAGAMMA my_rec_gamma = null;
            STATISTICHE myRecStatistiche = null;
            DISPONIBILITA my_rec_dispo = null;
            GIRICONSEGNA myrecGiri = null;
            LISTINO myRecListino = null;
            SIANOVITA my_rec_novita = null;
            PARTITE my_rec_partite = null;
            Righe_Documenti my_rec_righe_documenti = null;
            SIABORS my_rec_brs = null;
            SIAPREDET myRecPredet = null;
            SIAPRETES myrecPretes = null;
            SIASTRA my_rec_siastra = null;
            TABELLE my_rec_tabelle = null;
            SOTTOREPARTI myRecSotrep;
            Testata_Documenti my_rec_testatadoc = null;
            SCONTI myRecSconti = null;
            List<MASSIMI_SCONTI> listaScontimassimiSQL = null;
            MASSIMI_SCONTI myrecscomax = null;
            /// apro connessione SQL
            MyDatabase.GetConnection();
            ///leggo il percorso delle varie tabelle
            string database_file = System.IO.Path.Combine(Cl_Applicazione.spath_application, "PelvoVo2.sql");
            int i;
            #region "MODIFY"

            /// aggiorno la tabella parametri se ho una tabella "MODIFY"
            if (tb.TableName.ToUpper() == "MODIFY")
            {
                // Default stored when the MODIFY table arrives with no rows. When rows exist, only
                // the first row's IdModify is read and any further rows are ignored.
                string dt = "00000000000000";
                
                if (tb.Rows.Count > 0)
                {
                    // A DBNull IdModify turns into an empty string through ToString, not into the
                    // default above, and that empty string is what gets stored.
                    dt = tb.Rows[0]["IdModify"].ToString();
                }
                // The same value goes both to the parametri table and to the in-memory
                // Cl_Applicazione.s_datafiltro, so the persisted filter and the one the running
                // app uses stay equal.
                i = F_EseguiComandoParametri("update parametri set sDataFiltro = @sDataFiltro", new SqliteParameter("@sDataFiltro", dt));
                Cl_Applicazione.s_datafiltro = dt;
            }
            #endregion

            #region "SIA_SIAGIA"
            if (tb.TableName == "SIA_SIAGIA")
            {
                listaSCGiaTenSQL = new List<GIACENZETENTATA>();
                myRecGiaTen = new GIACENZETENTATA();
                foreach (System.Data.DataRow dr in tb.Rows)
                {
                    myRecGiaTen = F_record_Row_GIACENZETENTATA(dr);
                    listaSCGiaTenSQL.Add(myRecGiaTen);
                }
                // Unlike most branches, this one empties GIACENZETENTATA before checking whether
                // any row arrived, so an empty SIA_SIAGIA download leaves the local table empty.
                MyDatabase.mycommand.CommandText = "Delete from GIACENZETENTATA";
                i = MyDatabase.mycommand.ExecuteNonQuery();
                // The second argument is sqlite-net's storeDateTimeAsTicks. False makes DateTime
                // properties go to the file as text, and the later DELETE statements that compare
                // dates against 'yyyy-MM-dd 00:00:00' strings rely on that text form. The same
                // open, CreateTable, InsertAll and close sequence repeats in almost every branch
                // below.
                using (var db = new SQLiteConnection(database_file, false))
                {
                    
                    // CreateTable<T> creates the table when it is absent and otherwise adds any
                    // property columns it lacks. A new model property therefore reaches an
                    // existing database file without a separate migration step.
                    db.CreateTable<GIACENZETENTATA>();
                    // InsertAll runs inside one transaction by default. If a single record fails,
                    // the whole batch throws and nothing from it is kept, while the DELETE above
                    // has already run.
                    i = db.InsertAll(listaSCGiaTenSQL);
                    db.Close(); db.Dispose();
                    // The list is cleared and dropped right after the insert, so the records are
                    // released before the method returns.
                    listaSCGiaTenSQL.Clear();
                    listaSCGiaTenSQL = null;
                }

                myRecGiaTen = null;
                return;
            }
            #endregion
            #region "SIA_AGENTI"

            if (tb.TableName == "SIA_AGENTI")
            {
                listaAgenSQL = new List<AGENTI>();
                my_rec_agenti = new AGENTI();
                foreach (System.Data.DataRow dr in tb.Rows)
                {
                    my_rec_agenti = F_record_Row_Agenti(dr);
                    listaAgenSQL.Add(my_rec_agenti);
                    #region Aggiorna Terminal sezionali
                    // Terminal counters and sezionali are touched only for the row whose CODICE
                    // equals the logged agent Cl_Applicazione.Codicegente, and only when myterm
                    // holds a terminal record. All other agent rows are just collected for
                    // storage.
                    if (myterm != null)
                        if (my_rec_agenti.CODICE == Cl_Applicazione.Codicegente)
                        {
                            if (Cl_Applicazione.Interfaccia_Maestrale == false)
                            {
                                // Each counter in TERMINALTENTATA is raised to myterm's value only
                                // when the stored value is lower, so counters can move up but
                                // never back. For example, a stored NUMERO_DDT of 120 with myterm
                                // at 100 stays 120, while a stored 80 becomes 100. These numeric
                                // updates are skipped under the Maestrale interface.
                                MyDatabase.mycommand.CommandText = "UPDATE TERMINALTENTATA SET NUMERO_DDT=" + myterm.Numero_DDT.ToString() + " where NUMERO_DDT< " + myterm.Numero_DDT.ToString();
                                i = MyDatabase.mycommand.ExecuteNonQuery();
                                MyDatabase.mycommand.CommandText = "UPDATE TERMINALTENTATA SET  NUMERO_FAT= " + myterm.Numero_FAT.ToString() + " where    NUMERO_FAT< " + myterm.Numero_FAT.ToString();
                                i = MyDatabase.mycommand.ExecuteNonQuery();
                                MyDatabase.mycommand.CommandText = "UPDATE TERMINALTENTATA SET  Numero_Reso_Mag=" + myterm.Numero_Reso_Mag.ToString() + " where Numero_Reso_Mag <" + myterm.Numero_Reso_Mag.ToString();
                                i = MyDatabase.mycommand.ExecuteNonQuery();
                                MyDatabase.mycommand.CommandText = "UPDATE TERMINALTENTATA SET  Numero_Reso_Cliente=" + myterm.Numero_Reso_Cliente.ToString() + " where Numero_Reso_Cliente <" + myterm.Numero_Reso_Cliente.ToString();
                                i = MyDatabase.mycommand.ExecuteNonQuery();
                                MyDatabase.mycommand.CommandText = "UPDATE TERMINALTENTATA SET  Numero_XE=" + myterm.Numero_XE.ToString() + " where Numero_XE <" + myterm.Numero_XE.ToString();
                                i = MyDatabase.mycommand.ExecuteNonQuery();
                                MyDatabase.mycommand.CommandText = "UPDATE TERMINALTENTATA SET  NumeroNC=" + myterm.NumeroNC.ToString() + " where NumeroNC <" + myterm.NumeroNC.ToString();
                                i = MyDatabase.mycommand.ExecuteNonQuery();
                                MyDatabase.mycommand.CommandText = "UPDATE TERMINALTENTATA SET  Numero_CAR=" + myterm.Numero_CAR.ToString() + " where Numero_CAR <" + myterm.Numero_CAR.ToString();
                                i = MyDatabase.mycommand.ExecuteNonQuery();
                                // ULTIMOCORRISP also takes the value when it is empty or NULL. In
                                // SQL, NULL compared with < is never true, so the plain comparison
                                // alone would leave such a column unchanged.
                                MyDatabase.mycommand.CommandText = "UPDATE TERMINALTENTATA SET  ULTIMOCORRISP =" + myterm.NumeroCorr.ToString() + " where (ULTIMOCORRISP < " + myterm.NumeroCorr.ToString() + " OR ULTIMOCORRISP='' OR ULTIMOCORRISP is null)";
                                i = MyDatabase.mycommand.ExecuteNonQuery();
                            }
                            {
                                // This block has no condition of its own and runs under both
                                // interface modes. Each sezionale is overwritten outright, with a
                                // null in myterm turned into an empty string, so these columns
                                // never receive NULL from here.
                                i = F_EseguiComandoParametri("UPDATE TERMINALTENTATA SET   Sezionale_DDT=  @Sezionale", new SqliteParameter("@Sezionale", myterm.Sezionale_DDT ?? ""));
                                i = F_EseguiComandoParametri("UPDATE TERMINALTENTATA SET   Sezionale_FAT=  @Sezionale", new SqliteParameter("@Sezionale", myterm.Sezionale_FAT ?? ""));
                                i = F_EseguiComandoParametri("UPDATE TERMINALTENTATA SET   Sezionale_Reso_Magazzino=  @Sezionale", new SqliteParameter("@Sezionale", myterm.Sezionale_Reso_Magazzino ?? ""));
                                i = F_EseguiComandoParametri("UPDATE TERMINALTENTATA SET   Sezionale_Reso_Cliente=  @Sezionale", new SqliteParameter("@Sezionale", myterm.Sezionale_Reso_Cliente ?? ""));
                                i = F_EseguiComandoParametri("UPDATE TERMINALTENTATA SET   Sezionale_XE=  @Sezionale", new SqliteParameter("@Sezionale", myterm.Sezionale_XE ?? ""));
                                i = F_EseguiComandoParametri("UPDATE TERMINALTENTATA SET   Sezionale_CAR=  @Sezionale", new SqliteParameter("@Sezionale", myterm.Sezionale_CAR ?? ""));
                                i = F_EseguiComandoParametri("UPDATE TERMINALTENTATA SET   Sezionale_NC=  @Sezionale", new SqliteParameter("@Sezionale", myterm.Sezionale_NC ?? ""));
                                i = F_EseguiComandoParametri("UPDATE TERMINALTENTATA SET   Sezionale_COR =  @Sezionale", new SqliteParameter("@Sezionale", myterm.Sezionale_COR ?? ""));
                            }
                        }
                    // Under the Maestrale interface, Sezionale_COR is set again for the logged
                    // agent after the myterm value written above, so this mapping wins. It runs
                    // even when myterm is null.
                    if (my_rec_agenti.CODICE == Cl_Applicazione.Codicegente)
                        if (Cl_Applicazione.Interfaccia_Maestrale == true)
                        {
                            // Agent code T2 or T3 gives S2, and every other code gives S1. For
                            // example, agent T3 gets S2 and agent T1 gets S1.
                            string rr = my_rec_agenti.CODICE == "T2" ? "S2" : my_rec_agenti.CODICE == "T3" ? "S2" : "S1";
                            MyDatabase.mycommand.CommandText = "UPDATE TERMINALTENTATA SET   Sezionale_COR =  '" + rr + "'";
                            i = MyDatabase.mycommand.ExecuteNonQuery();
                        }
                    #endregion
                }
                // AGENTI is replaced only when at least one row arrived. The terminal updates
                // above have already run row by row, whatever this count turns out to be.
                if (listaAgenSQL.Count > 0)
                {
                    MyDatabase.mycommand.CommandText = "Delete from AGENTI";
                    i = MyDatabase.mycommand.ExecuteNonQuery();
                    using (var db = new SQLiteConnection(database_file, false))
                    {
                        db.CreateTable<AGENTI>();
                        i = db.InsertAll(listaAgenSQL);
                        db.Close(); db.Dispose();
                        listaAgenSQL.Clear();
                        listaAgenSQL = null;
                    }
                }
                my_rec_agenti = null;
                return;
            }
            #endregion
            #region "SIA_GIRICONSEGNA"

            // GIRI rows are not stored in a table of their own; they become TABELLE entries of
            // TIPO GC. This branch has no return, so control continues through the later name
            // tests, none of which match.
            if (tb.TableName == "GIRI")
            {
                listaTabSQL = new List<TABELLE>();
                my_rec_tabelle = new TABELLE();
                foreach (System.Data.DataRow dr in tb.Rows)
                {
                    // Only rows with TipoGiro "1" are kept. The comparison uses the string form,
                    // so both a numeric 1 and the text "1" pass, but a padded " 1" would not.
                    if (dr["TipoGiro"].ToString() == "1")

                    {
                        TABELLE REC = new TABELLE();
                        REC.TIPO = "GC";
                        REC.CODICE = dr["IDGiro"].ToString().Trim();
                        REC.DESCRIZIONE = dr["Descrizione"].ToString();
                        // Deduplicates on the trimmed IDGiro. When the same code appears twice,
                        // the first row's description is kept.
                        if (listaTabSQL.Where(ee => ee.TIPO == "GC" && ee.CODICE == REC.CODICE).Count() == 0)
                        {
                            listaTabSQL.Add(REC);
                        }
                    }
                }
                if (listaTabSQL.Count > 0)
                {
                    // Only GC rows are removed, so entries of other TIPO values in TABELLE
                    // survive. A later SIA_TABELLE download, however, deletes every TABELLE row,
                    // including these GC entries.
                    MyDatabase.mycommand.CommandText = "Delete from TABELLE WHERE TIPO ='GC'";
                    i = MyDatabase.mycommand.ExecuteNonQuery();
                    using (var db = new SQLiteConnection(database_file, false))
                    {
                        db.CreateTable<TABELLE>();
                        i = db.InsertAll(listaTabSQL);
                        db.Close(); db.Dispose();
                        listaTabSQL.Clear();
                        listaTabSQL = null;
                        my_rec_tabelle = null;
                    }
                }
            }

            #endregion
            #region "SIA_TestataORDINI_CONTA"
            // Header rows are built inline here rather than through an F_record_Row_ helper. A
            // missing value falls back to the current year, today's date, 0 or an empty string,
            // depending on the field.
            if (tb.TableName == "SIA_TestataORDINI_CONTA")
            {
                List<SIA_TestataORDINI_CONTA> listaTestataOrdiniContaSQL = new List<SIA_TestataORDINI_CONTA>();
                SIA_TestataORDINI_CONTA my_recTestataOrdiniConta;
                foreach (System.Data.DataRow dr in tb.Rows)
                {
                    my_recTestataOrdiniConta = new SIA_TestataORDINI_CONTA();
                    // Convert.ToInt16 on the text throws OverflowException above 32767 and
                    // FormatException on non-numeric text. Nothing here catches it, so one bad row
                    // ends the whole call before the local table is touched.
                    my_recTestataOrdiniConta.ANNO = dr["ANNO"] == DBNull.Value ? DateTime.Today.Year : Convert.ToInt16(dr["ANNO"].ToString());
                    my_recTestataOrdiniConta.Codice_Cliente = dr["Cliente"] == DBNull.Value ? "" : dr["Cliente"].ToString().Trim();
                    my_recTestataOrdiniConta.Codice_Pagamento = "";
                    // When the column already holds text, that text is parsed by
                    // Convert.ToDateTime with the device's current culture. A date written in
                    // another order can land on a different day or throw.
                    my_recTestataOrdiniConta.Data_Consegna = dr["Data_Consegna"] == DBNull.Value ? DateTime.Today : Convert.ToDateTime(dr["Data_Consegna"].ToString());
                    my_recTestataOrdiniConta.Data_Documento = dr["Data_Documento"] == DBNull.Value ? DateTime.Today : Convert.ToDateTime(dr["Data_Documento"].ToString());
                    my_recTestataOrdiniConta.GENERATO = "";
                    my_recTestataOrdiniConta.IMPONIBILE = dr["IMPONIBILE"] == DBNull.Value ? 0 : Convert.ToDouble(dr["IMPONIBILE"].ToString());
                    my_recTestataOrdiniConta.IVA = dr["IVA"] == DBNull.Value ? 0 : Convert.ToDouble(dr["IVA"].ToString());
                    my_recTestataOrdiniConta.TOTALE = dr["TOTALE"] == DBNull.Value ? 0 : Convert.ToDouble(dr["TOTALE"].ToString());
                    my_recTestataOrdiniConta.TotcauzioniE = 0;
                    my_recTestataOrdiniConta.TotCauzioniU = 0;
                    my_recTestataOrdiniConta.NOTA = dr["NOTA"] == DBNull.Value ? "" : dr["NOTA"].ToString().Trim();
                    my_recTestataOrdiniConta.NumeroDocumento = dr["NumeroDocumento"] == DBNull.Value ? "" : dr["NumeroDocumento"].ToString().Trim();
                    my_recTestataOrdiniConta.NUMEROREGISTRAZIONE = dr["NUMEROREGISTRAZIONE"] == DBNull.Value ? "" : dr["NUMEROREGISTRAZIONE"].ToString().Trim();
                    listaTestataOrdiniContaSQL.Add(my_recTestataOrdiniConta);
                }

                // The header table is replaced only when rows arrived. This branch does not
                // return, but every later name test in this chain fails for this name.
                if (listaTestataOrdiniContaSQL.Count > 0)
                {
                    MyDatabase.mycommand.CommandText = "Delete from SIA_TestataORDINI_CONTA";
                    i = MyDatabase.mycommand.ExecuteNonQuery();
                    using (var db = new SQLiteConnection(database_file, false))
                    {
                        db.CreateTable<SIA_TestataORDINI_CONTA>();
                        i = db.InsertAll(listaTestataOrdiniContaSQL);
                        db.Close(); db.Dispose();
                        listaTestataOrdiniContaSQL.Clear();
                        listaTestataOrdiniContaSQL = null;
                    }
                }
            }
            #endregion
            #region "SIA_RigheORDINI_CONTA"
            else if (tb.TableName == "SIA_RigheORDINI_CONTA")
            {
                List<SIA_RigheORDINI_CONTA> listaRigheOrdiniContaSQL = new List<SIA_RigheORDINI_CONTA>();
                // num_riga counts the rows from 1 and serves only as a fallback line number.
                int num_riga = 1;
                foreach (System.Data.DataRow dr in tb.Rows)
                {
                    SIA_RigheORDINI_CONTA my_rec_righeOrediniConta = new SIA_RigheORDINI_CONTA();
                    my_rec_righeOrediniConta.ANNO = dr["ANNO"] == DBNull.Value ? DateTime.Today.Year : Convert.ToInt16(dr["ANNO"].ToString());
                    my_rec_righeOrediniConta.NumeroDocumento = dr["NumeroDocumento"] == DBNull.Value ? "" : dr["NumeroDocumento"].ToString().Trim();
                    my_rec_righeOrediniConta.NUMEROREGISTRAZIONE = dr["NUMEROREGISTRAZIONE"] == DBNull.Value ? "" : dr["NUMEROREGISTRAZIONE"].ToString().Trim();
                    my_rec_righeOrediniConta.Data_Documento = dr["Data_Documento"] == DBNull.Value ? DateTime.Today : Convert.ToDateTime(dr["Data_Documento"].ToString());
                    my_rec_righeOrediniConta.GENERATO = "";
                    my_rec_righeOrediniConta.IVA = dr["IVA"] == DBNull.Value ? 0 : Convert.ToDouble(dr["IVA"].ToString());
                    // A missing NumeroRiga takes the row's position in the download, so the third
                    // row with a null NumeroRiga gets 3. That position can equal an explicit
                    // NumeroRiga carried by another row.
                    my_rec_righeOrediniConta.NumeroRiga = dr["NumeroRiga"] == DBNull.Value ? num_riga : Convert.ToInt16(dr["NumeroRiga"].ToString());
                    my_rec_righeOrediniConta.Codice_Articolo = dr["Codice_Articolo"] == DBNull.Value ? "" : dr["Codice_Articolo"].ToString().Trim();
                    my_rec_righeOrediniConta.PREZZO = dr["PREZZO"] == DBNull.Value ? 0 : Convert.ToDouble(dr["PREZZO"].ToString());
                    my_rec_righeOrediniConta.Quantita = dr["Quantita"] == DBNull.Value ? 0 : Convert.ToDouble(dr["Quantita"].ToString());
                    // QxC starts at 1, UV at "U" and QuantitaPeso at 0 for every line, whatever
                    // the download holds.
                    my_rec_righeOrediniConta.QxC = 1;
                    my_rec_righeOrediniConta.TOTALE = dr["TOTALE"] == DBNull.Value ? 0 : Convert.ToDouble(dr["TOTALE"].ToString());
                    my_rec_righeOrediniConta.TRASMESSO = "";
                    my_rec_righeOrediniConta.UV = "U";
                    my_rec_righeOrediniConta.QuantitaPeso = 0;
                    // Under the Maestrale interface, QxC and QuantitaPeso come from the QxC and
                    // QtaPeso columns, and a null QxC becomes 0 rather than the 1 set above.
                    // Outside that mode these columns are never read, so the download need not
                    // contain them.
                    if (Cl_Applicazione.Interfaccia_Maestrale)
                    {
                        my_rec_righeOrediniConta.QxC = dr["QxC"] == DBNull.Value ? 0 : Convert.ToInt32(dr["QxC"].ToString());
                        my_rec_righeOrediniConta.QuantitaPeso = dr["QtaPeso"] == DBNull.Value ? 0 : Convert.ToDouble(dr["QtaPeso"].ToString());
                    }
                    listaRigheOrdiniContaSQL.Add(my_rec_righeOrediniConta);
                    num_riga++;

                }

                if (listaRigheOrdiniContaSQL.Count > 0)
                {
                    MyDatabase.mycommand.CommandText = "Delete from SIA_RigheORDINI_CONTA";
                    i = MyDatabase.mycommand.ExecuteNonQuery();
                    using (var db = new SQLiteConnection(database_file, false))
                    {
                        db.CreateTable<SIA_RigheORDINI_CONTA>();
                        i = db.InsertAll(listaRigheOrdiniContaSQL);
                        db.Close(); db.Dispose();
                        listaRigheOrdiniContaSQL.Clear();
                        listaRigheOrdiniContaSQL = null;
                    }
                }
            }
            #endregion
            #region "SIA_RigheORDINI_Lotti_CONTA"

            else if (tb.TableName == "SIA_RigheORDINI_Lotti_CONTA")
            {
                List<SIA_RigheORDINI_LOTTI_CONTA> listaRigheOrdiniLottiContaSQL = new List<SIA_RigheORDINI_LOTTI_CONTA>();
                int num_riga = 1;
                foreach (System.Data.DataRow dr in tb.Rows)
                {
                    SIA_RigheORDINI_LOTTI_CONTA my_rec_righeOrediniLottiConta = new SIA_RigheORDINI_LOTTI_CONTA();
                    my_rec_righeOrediniLottiConta.ANNO = dr["ANNO"] == DBNull.Value ? DateTime.Today.Year : Convert.ToInt16(dr["ANNO"].ToString());
                    my_rec_righeOrediniLottiConta.NumeroDocumento = dr["NumeroDocumento"] == DBNull.Value ? "" : dr["NumeroDocumento"].ToString().Trim();
                    my_rec_righeOrediniLottiConta.NUMEROREGISTRAZIONE = dr["NUMEROREGISTRAZIONE"] == DBNull.Value ? "" : dr["NUMEROREGISTRAZIONE"].ToString().Trim();
                    my_rec_righeOrediniLottiConta.Data_Documento = dr["Data_Documento"] == DBNull.Value ? DateTime.Today : Convert.ToDateTime(dr["Data_Documento"].ToString());
                    my_rec_righeOrediniLottiConta.LOTTO = dr["LOTTO"] == DBNull.Value ? "" : dr["LOTTO"].ToString().Trim();
                    my_rec_righeOrediniLottiConta.GENERATO = "";
                    // Same positional fallback as the order lines: a null NumeroRiga in the fifth
                    // row yields 5.
                    my_rec_righeOrediniLottiConta.NumeroRiga = dr["NumeroRiga"] == DBNull.Value ? num_riga : Convert.ToInt16(dr["NumeroRiga"].ToString());
                    my_rec_righeOrediniLottiConta.Codice_Articolo = dr["Codice_Articolo"] == DBNull.Value ? "" : dr["Codice_Articolo"].ToString().Trim();
                    my_rec_righeOrediniLottiConta.Quantita = dr["Quantita"] == DBNull.Value ? 0 : Convert.ToDouble(dr["Quantita"].ToString());
                    my_rec_righeOrediniLottiConta.QxC = 1;
                    my_rec_righeOrediniLottiConta.TRASMESSO = "";
                    listaRigheOrdiniLottiContaSQL.Add(my_rec_righeOrediniLottiConta);
                    num_riga++;
                }
                if (listaRigheOrdiniLottiContaSQL.Count > 0)
                {
                    MyDatabase.mycommand.CommandText = "Delete from SIA_RigheORDINI_LOTTI_CONTA";
                    i = MyDatabase.mycommand.ExecuteNonQuery();
                    using (var db = new SQLiteConnection(database_file, false))
                    {
                        db.CreateTable<SIA_RigheORDINI_LOTTI_CONTA>();
                        i = db.InsertAll(listaRigheOrdiniLottiContaSQL);
                        db.Close(); db.Dispose();
                        listaRigheOrdiniLottiContaSQL.Clear();
                        listaRigheOrdiniLottiContaSQL = null;
                    }
                }
            }
            #endregion
            #region "SIA_SIALISCAU"
            else if (tb.TableName == "SIA_SIALISCAU")
            {
                listaArtCauSQL = new List<SIALISCAU>();
                SIALISCAU my_rec_siaLisCau = new SIALISCAU();
                foreach (System.Data.DataRow dr in tb.Rows)
                {
                    my_rec_siaLisCau = F_record_Row_SIALISCAU(dr);
                    listaArtCauSQL.Add(my_rec_siaLisCau);
                }
                if (listaArtCauSQL.Count > 0)
                {
                    // SIALISCAU is dropped and recreated instead of emptied, which gives it an
                    // explicit schema with a composite primary key. DROP TABLE without IF EXISTS
                    // raises an error when the table is missing, and that error leaves the method
                    // before anything is inserted.
                    MyDatabase.mycommand.CommandText = "Drop table SIALISCAU";
                    i = MyDatabase.mycommand.ExecuteNonQuery();
                    // The primary key on CODICELISTINO and CODICEVUOTO requires the download to be
                    // unique on that pair. No deduplication happens here, so a repeated pair fails
                    // the single InsertAll transaction and the freshly created table stays empty.
                    MyDatabase.mycommand.CommandText = "CREATE TABLE SIALISCAU (CODICELISTINO  varchar (30), CODICEVUOTO varchar (15), DESCRIZIONE varchar (30), BOTTPERCAS numeric (4, 0), CAUZIONECASSA numeric (7, 4), CAUZIONEBOTTIGLIA numeric (7, 4), MERCURIALECASSA numeric (7, 4), MERCURIALEBOTTIGLIA numeric (7, 4), PRIMARY KEY (CODICELISTINO, CODICEVUOTO))";
                    i = MyDatabase.mycommand.ExecuteNonQuery();
                    using (var db = new SQLiteConnection(database_file, false))
                    {
                        // The table already exists at this point, so CreateTable only adds columns
                        // that the SIALISCAU model has and the explicit schema above lacks.
                        db.CreateTable<SIALISCAU>();
                        i = db.InsertAll(listaArtCauSQL);
                        db.Close(); db.Dispose();
                        listaArtCauSQL.Clear();
                        listaArtCauSQL = null;
                    }
                }
                my_rec_siaLisCau = null;
                return;
            }
            #endregion
            #region "SIA_SIACLIF"
            else if (tb.TableName == "SIA_SIACLIF")
            {
                List<SIACLIF> listaSiaclifSQL = new List<SIACLIF>();
                SIACLIF my_rec_siaclif = new SIACLIF();
                foreach (System.Data.DataRow dr in tb.Rows)
                {
                    my_rec_siaclif = F_record_Row_SIACLIF(dr);
                    // Keeps the first row for each CODICE and drops later rows with the same code;
                    // fields from the later rows are not merged in.
                    if (listaSiaclifSQL.Where(ee => ee.CODICE == my_rec_siaclif.CODICE).Count() == 0)
                    {
                        listaSiaclifSQL.Add(my_rec_siaclif);
                    }
                }
                if (listaSiaclifSQL.Count > 0)
                {
                    MyDatabase.mycommand.CommandText = "DELETE FROM SIACLIF";
                    i = MyDatabase.mycommand.ExecuteNonQuery();
                    using (var db = new SQLiteConnection(database_file, false))
                    {
                        db.CreateTable<SIACLIF>();
                        i = db.InsertAll(listaSiaclifSQL);
                        db.Close(); db.Dispose();
                        listaSiaclifSQL.Clear();
                        listaSiaclifSQL = null;
                    }
                }
                my_rec_siaclif = null;
                return;
            }
            #endregion
            #region "SIA_ARTICOLICF"
            else if (tb.TableName == "SIA_ARTICOLICF")
            {
                List<SIA_ARTICOLICF> listaArticolicfSQL = new List<SIA_ARTICOLICF>();
                SIA_ARTICOLICF my_rec_artclicf = new SIA_ARTICOLICF();
                foreach (System.Data.DataRow dr in tb.Rows)
                {
                    my_rec_artclicf = F_record_Row_SIA_ARTICOLICF(dr);
                    listaArticolicfSQL.Add(my_rec_artclicf);

                }
                if (listaArticolicfSQL.Count > 0)
                {
                    MyDatabase.mycommand.CommandText = "DELETE FROM SIA_ARTICOLICF";
                    i = MyDatabase.mycommand.ExecuteNonQuery();
                    using (var db = new SQLiteConnection(database_file, false))
                    {
                        db.CreateTable<SIA_ARTICOLICF>();
                        i = db.InsertAll(listaArticolicfSQL);
                        db.Close(); db.Dispose();
                        listaArticolicfSQL.Clear();
                        listaArticolicfSQL = null;
                    }
                }
                my_rec_artclicf = null;
                return;
            }
            #endregion
            #region "SIA_SIAGAMMA"
            else if (tb.TableName == "SIA_SIAGAMMA")
            {
                listaGammaSQL = new List<SIAGAMMA>();
                my_rec_gamma = new SIAGAMMA();
                foreach (System.Data.DataRow dr in tb.Rows)
                {
                    my_rec_gamma = F_record_Row_Gamme(dr);
                    listaGammaSQL.Add(my_rec_gamma);

                }
                if (listaGammaSQL.Count > 0)
                {
                    MyDatabase.mycommand.CommandText = "Delete from SIAGAMMA";
                    i = MyDatabase.mycommand.ExecuteNonQuery();
                    using (var db = new SQLiteConnection(database_file, false))
                    {
                        db.CreateTable<SIAGAMMA>();
                        i = db.InsertAll(listaGammaSQL);
                        db.Close(); db.Dispose();
                        listaGammaSQL.Clear();
                        listaGammaSQL = null;
                    }
                }
            }
            #endregion
            #region "SIA_GIRVIS"
            else if (tb.TableName == "SIA_GIRVIS")
            {
                listaGirvisSQL = new List<GIRVIS>();
                myRecGirvis = new GIRVIS();
                foreach (System.Data.DataRow dr in tb.Rows)
                {
                    myRecGirvis = F_record_Row_Girvis(dr);
                    // Keeps one GIRVIS record per CLIENTE and GIORNO pair. A later row for the
                    // same pair is discarded, not merged.
                    if (listaGirvisSQL.Where(ee => ee.CLIENTE == myRecGirvis.CLIENTE && ee.GIORNO == myRecGirvis.GIORNO).Count() == 0)
                    {
                        listaGirvisSQL.Add(myRecGirvis);
                    }
                }
                if (listaGirvisSQL.Count > 0)
                {
                    MyDatabase.mycommand.CommandText = "Delete from GIRVIS";
                    i = MyDatabase.mycommand.ExecuteNonQuery();
                    using (var db = new SQLiteConnection(database_file, false))
                    {
                        db.CreateTable<GIRVIS>();
                        i = db.InsertAll(listaGirvisSQL);
                        db.Close(); db.Dispose();
                        listaGirvisSQL.Clear();
                        listaGirvisSQL = null;
                    }
                }
                myRecGirvis = null;
                return;
            }
            #endregion
            #region "SIA_SIAARTSCOMAX"
            else if (tb.TableName == "SIA_SIAARTSCOMAX")
            {
                listaScontimassimiSQL = new List<MASSIMI_SCONTI>();
                myrecscomax = new MASSIMI_SCONTI();
                foreach (System.Data.DataRow dr in tb.Rows)
                {
                    myrecscomax = F_record_Row_Sconti_Massimi(dr);
                    // Deduplicates on Codice plus Listino and keeps the first occurrence.
                    if (listaScontimassimiSQL.Where(ee => ee.Codice == myrecscomax.Codice && ee.Listino == myrecscomax.Listino).Count() == 0)
                    {
                        listaScontimassimiSQL.Add(myrecscomax);
                    }
                }
                if (listaScontimassimiSQL.Count > 0)
                {
                    MyDatabase.mycommand.CommandText = "Delete from MASSIMI_SCONTI";
                    i = MyDatabase.mycommand.ExecuteNonQuery();
                    // This is the only connection here opened with storeDateTimeAsTicks set to
                    // true. Any DateTime property of MASSIMI_SCONTI is therefore stored as a tick
                    // count, while the other tables hold dates as text, so queries on its dates
                    // must compare ticks.
                    using (var db = new SQLiteConnection(database_file, true))
                    {
                        db.CreateTable<MASSIMI_SCONTI>();
                        i = db.InsertAll(listaScontimassimiSQL);
                        db.Close(); db.Dispose();
                        listaScontimassimiSQL.Clear();
                        listaScontimassimiSQL = null;
                    }
                }
                myrecscomax = null;
                return;
            }
            #endregion
            #region "SIA_DISPONIBILITA"
            else if (tb.TableName == "SIA_DISPONIBILITA")
            {
                listaDispSQL = new List<DISPONIBILITA>();
                my_rec_dispo = new DISPONIBILITA();
                foreach (System.Data.DataRow dr in tb.Rows)
                {
                    my_rec_dispo = F_record_Row_Disponibilita(dr);
                    DateTime dt = my_rec_dispo.DISPONIBILEDAL;
                    // Rows whose DISPONIBILEDAL falls in year 2001 are left out; rows with any
                    // other year are stored.
                    if (dt.Year != 2001)
                    {
                        listaDispSQL.Add(my_rec_dispo);
                    }
                }
                if (listaDispSQL.Count > 0)
                {
                    MyDatabase.mycommand.CommandText = "Delete from DISPONIBILITA";
                    i = MyDatabase.mycommand.ExecuteNonQuery();
                    using (var db = new SQLiteConnection(database_file, false))
                    {
                        db.CreateTable<DISPONIBILITA>();
                        i = db.InsertAll(listaDispSQL);
                        db.Close(); db.Dispose();
                        listaDispSQL.Clear();
                        listaDispSQL = null;
                    }
                }
                my_rec_dispo = null;
                return;
            }
            #endregion
            #region "SIA_LISTINO"
            else if (tb.TableName == "SIA_LISTINO")
            {
                listaListinoSQL = new List<LISTINO>();
                myRecListino = new LISTINO();
                foreach (System.Data.DataRow dr in tb.Rows)
                {
                    // A row whose conversion throws is skipped and the loop moves on, so one
                    // malformed LISTINO row does not block the rest.
                    try
                    {
                        myRecListino = F_record_Row_Listini(dr as System.Data.DataRow);
                        // Keeps the first row for each Codice and Codicearticolo pair.
                        if (listaListinoSQL.Where(ee => ee.Codice == myRecListino.Codice && ee.Codicearticolo == myRecListino.Codicearticolo).Count() == 0)
                        {
                            listaListinoSQL.Add(myRecListino);
                        }
                    }
                    catch (Exception se)
                    {
                        string werw = se.Message;
                    }
                }
                if (listaListinoSQL.Count > 0)
                {
                    MyDatabase.mycommand.CommandText = "Delete from LISTINO";
                    i = MyDatabase.mycommand.ExecuteNonQuery();
                    using (var db = new SQLiteConnection(database_file, false))
                    {
                        db.CreateTable<LISTINO>();
                        i = db.InsertAll(listaListinoSQL);
                        db.Close(); db.Dispose();
                        listaListinoSQL.Clear();
                        listaListinoSQL = null;
                    }
                }
                myRecListino = null;
                return;
            }
            #endregion
            #region "SIA_SIASTA1"
            else if (tb.TableName == "SIA_SIASTA1")
            {
                listaSotatSQL = new List<STATISTICHE>();
                myRecStatistiche = new STATISTICHE();
                foreach (System.Data.DataRow dr in tb.Rows)
                {
                    myRecStatistiche = F_record_Row_Articoli_Siasta(dr as System.Data.DataRow);
                    listaSotatSQL.Add(myRecStatistiche);
                }
                if (listaSotatSQL.Count > 0)
                {
                    // SIASTA1 replaces only the current year and the year two back. With current
                    // year Y, rows for Y and Y-2 are deleted and the new rows are added, while Y-1
                    // is left to SIASTA2.
                    MyDatabase.mycommand.CommandText = "Delete from STATISTICHE where anno='" + DateTime.Today.Year.ToString() + "' OR anno = '" + (DateTime.Today.Year - 2).ToString() + "'";
                    i = MyDatabase.mycommand.ExecuteNonQuery();
                    using (var db = new SQLiteConnection(database_file, false))
                    {
                        db.CreateTable<STATISTICHE>();
                        i = db.InsertAll(listaSotatSQL);
                        db.Close(); db.Dispose();
                        listaSotatSQL.Clear();
                        listaSotatSQL = null;
                    }
                }
                myRecStatistiche = null;
                return;
            }
            #endregion
            #region "SIA_SIASTA2"
            else if (tb.TableName == "SIA_SIASTA2")
            {
                listaSotatSQL = new List<STATISTICHE>();
                myRecStatistiche = new STATISTICHE();
                foreach (System.Data.DataRow dr in tb.Rows)
                {
                    myRecStatistiche = F_record_Row_Articoli_Siasta(dr as System.Data.DataRow);
                    listaSotatSQL.Add(myRecStatistiche);
                }
                if (listaSotatSQL.Count > 0)
                {
                    // SIASTA2 deletes every year up to Y-1, which includes Y-2. If it runs after
                    // SIASTA1, it also removes the Y-2 rows SIASTA1 just inserted, unless its own
                    // download carries them again.
                    MyDatabase.mycommand.CommandText = "Delete from STATISTICHE where anno <='" + (DateTime.Today.Year - 1).ToString() + "'";
                    i = MyDatabase.mycommand.ExecuteNonQuery();
                    using (var db = new SQLiteConnection(database_file, false))
                    {
                        db.CreateTable<STATISTICHE>();
                        i = db.InsertAll(listaSotatSQL);
                        db.Close(); db.Dispose();
                        listaSotatSQL.Clear();
                        listaSotatSQL = null;
                    }
                }
                myRecStatistiche = null;
                return;
            }
            #endregion
            #region "SIA_PARTITE"
            else if (tb.TableName == "SIA_PARTITE")
            {
                listaPartiteSQL = new List<PARTITE>();
                my_rec_partite = new PARTITE();
                // f_partinc is evaluated once, before the loop, so its answer applies to every row
                // of this download.
                bool incPar = f_partinc();
                foreach (object row in tb.Rows)
                {
                    // The condition reduces to this: keep rows unless the company name in
                    // Cl_Applicazione.Societa contains a fixed marker and incPar is true. In that
                    // case every row is skipped, the list stays empty and the local PARTITE table
                    // is left unchanged.
                    if ((Cl_Applicazione.Societa.ToUpper().IndexOf("SERRA") >= 0 && !incPar)
                        || Cl_Applicazione.Societa.ToUpper().IndexOf("SERRA") < 0)
                    {
                        my_rec_partite = F_record_Row_Partite(row as System.Data.DataRow);
                        // A row counts as a duplicate when all six fields match: Cliente, DataDoc,
                        // Tipo, DataScadenza, NumeroDoc and Prog. The first such row wins.
                        if (listaPartiteSQL.Where(ee
                            => ee.Cliente == my_rec_partite.Cliente
                            && ee.DataDoc == my_rec_partite.DataDoc
                            && ee.Tipo == my_rec_partite.Tipo
                            && ee.DataScadenza == my_rec_partite.DataScadenza
                            && ee.NumeroDoc == my_rec_partite.NumeroDoc
                            && ee.Prog == my_rec_partite.Prog).Count() == 0)
                        {
                            listaPartiteSQL.Add(my_rec_partite);
                        }
                    }

                }
                if (listaPartiteSQL.Count > 0)
                {
                    // PARTITE is replaced in full. Rows removed upstream disappear locally only
                    // when at least one row arrives.
                    MyDatabase.mycommand.CommandText = "Delete from PARTITE";
                    i = MyDatabase.mycommand.ExecuteNonQuery();
                    using (var db = new SQLiteConnection(database_file, false))
                    {
                        db.CreateTable<PARTITE>();
                        i = db.InsertAll(listaPartiteSQL);
                        db.Close(); db.Dispose();
                        listaPartiteSQL.Clear();
                        listaPartiteSQL = null;
                        if (listaPartiteSTOSQL != null)
                            listaPartiteSTOSQL.Clear();
                        listaPartiteSTOSQL = null;
                    }
                }
                my_rec_partite = null;
                return;
            }
            #endregion
            #region "SIA_SIACOM"
            else if (tb.TableName == "SIA_SIACOM")
            {
                // SIA_SIACOM rows replace the whole STORICO table. SIA_RIGHE_DOCUMENTI below
                // instead rebuilds STORICO from its current content plus document lines.
                listaStoriSQL = new List<STORICO>();
                STORICO my_rec_storico = new STORICO();
                foreach (object row in tb.Rows)
                {
                    my_rec_storico = F_record_Row_Storico(row as System.Data.DataRow);
                    listaStoriSQL.Add(my_rec_storico);

                }
                if (listaStoriSQL.Count > 0)
                {
                    MyDatabase.mycommand.CommandText = "Delete from STORICO";
                    i = MyDatabase.mycommand.ExecuteNonQuery();
                    using (var db = new SQLiteConnection(database_file, false))
                    {
                        db.CreateTable<STORICO>();
                        i = db.InsertAll(listaStoriSQL);
                        db.Close(); db.Dispose();
                        listaStoriSQL.Clear();
                        listaStoriSQL = null;
                    }
                }
                my_rec_storico = null;
                return;
            }
            #endregion
            #region "SIA_RIGHE_DOCUMENTI"   aggiornamento dello storico
            else if (tb.TableName == "SIA_RIGHE_DOCUMENTI" && tb.Rows.Count > 0)
            {
                // This branch is reached only when rows arrived; with an empty table the name test
                // fails, no later test matches, and nothing changes. Each row is used twice: as a
                // document line to store, and as a sample folded into STORICO. STORICO keeps up to
                // four dated slots, DataAcquisto to DataAcquisto4, for each Cliente and Articolo.
                listRighe_DocumentiSQL = new List<Righe_Documenti>();
                my_rec_righe_documenti = new Righe_Documenti();
                STORICO myrecsto, pstorec = null;
                string pp = "";
                int ij = 0;
                listaStoriSQL = new List<STORICO>();

                using (var db = new SQLiteConnection(database_file, false))
                {
                    // With Inizializzazione_Storico false, the current STORICO rows are loaded and
                    // updated in memory. With it true, the list starts empty and STORICO is
                    // rebuilt only from this download's lines. Either way, the whole table is
                    // rewritten afterwards from this list.
                    if (Inizializzazione_Storico == false)
                        listaStoriSQL = db.Query<STORICO>("select * from STORICO");
                    string log = "";
                    foreach (object row in tb.Rows)
                    {
                        try
                        {
                            pp = "";
                            // pstorec carries the row's values in STORICO shape and is compared
                            // with the stored record. It becomes a new record only when no stored
                            // record exists for the pair.
                            pstorec = F_record_Row_StoricoR(row as System.Data.DataRow);
                            my_rec_righe_documenti = F_record_Row_RigheDocumenti(row as System.Data.DataRow);
                            listRighe_DocumentiSQL.Add(my_rec_righe_documenti);
                            myrecsto = null;
                            // Finds the stored record for this Cliente and Codice_Articolo; when
                            // several exist, the first in list order is used. myrecsto is a
                            // reference into listaStoriSQL, so changes made through it are what
                            // gets written back later.
                            if (listaStoriSQL.Where(ee => ee.Cliente == my_rec_righe_documenti.Cliente && ee.Articolo == my_rec_righe_documenti.Codice_Articolo).Count() > 0)
                            {
                                myrecsto = listaStoriSQL.Where(ee => ee.Cliente == my_rec_righe_documenti.Cliente && ee.Articolo == my_rec_righe_documenti.Codice_Articolo).First();
                            }
                            if (myrecsto != null)
                            {
                                #region controlli e aggiornamenti
                                // The incoming date is compared with the four slots in order, and
                                // the first equal slot is refreshed in place. A line with non-zero
                                // Omaggi updates only that slot's Omaggi field; any other line
                                // overwrites the slot's price, five discounts and sold quantity.
                                // For example, if DataAcquisto2 equals the line's date and Omaggi
                                // is 0, then Prezzo2, ScontoP12 to ScontoP52 and QtaVenduta2 take
                                // the line's values.
                                if (myrecsto.DataAcquisto == pstorec.DataAcquisto)
                                {
                                    if (pstorec.Omaggi != 0)
                                    {
                                        myrecsto.Omaggi = pstorec.Omaggi;
                                    }
                                    else
                                    {
                                        myrecsto.Prezzo = pstorec.Prezzo;
                                        myrecsto.ScontoP1 = pstorec.ScontoP1;
                                        myrecsto.ScontoP2 = pstorec.ScontoP2;
                                        myrecsto.ScontoP3 = pstorec.ScontoP3;
                                        myrecsto.ScontoP4 = pstorec.ScontoP4;
                                        myrecsto.ScontoP5 = pstorec.ScontoP5;
                                        myrecsto.QtaVenduta = pstorec.QtaVenduta;
                                    }
                                }
                                else if (myrecsto.DataAcquisto2 == pstorec.DataAcquisto)
                                {
                                    if (pstorec.Omaggi != 0)
                                    {
                                        myrecsto.Omaggi2 = pstorec.Omaggi;
                                    }
                                    else
                                    {
                                        myrecsto.Prezzo2 = pstorec.Prezzo;
                                        myrecsto.ScontoP12 = pstorec.ScontoP1;
                                        myrecsto.ScontoP22 = pstorec.ScontoP2;
                                        myrecsto.ScontoP32 = pstorec.ScontoP3;
                                        myrecsto.ScontoP42 = pstorec.ScontoP4;
                                        myrecsto.ScontoP52 = pstorec.ScontoP5;
                                        myrecsto.QtaVenduta2 = pstorec.QtaVenduta;
                                    }
                                }
                                else if (myrecsto.DataAcquisto3 == pstorec.DataAcquisto)
                                {
                                    if (pstorec.Omaggi != 0)
                                    {
                                        myrecsto.Omaggi3 = pstorec.Omaggi;
                                    }
                                    else
                                    {
                                        myrecsto.Prezzo3 = pstorec.Prezzo;
                                        myrecsto.ScontoP13 = pstorec.ScontoP1;
                                        myrecsto.ScontoP23 = pstorec.ScontoP2;
                                        myrecsto.ScontoP33 = pstorec.ScontoP3;
                                        myrecsto.ScontoP43 = pstorec.ScontoP4;
                                        myrecsto.ScontoP53 = pstorec.ScontoP5;
                                        myrecsto.QtaVenduta3 = pstorec.QtaVenduta;
                                    }
                                }
                                else if (myrecsto.DataAcquisto4 == pstorec.DataAcquisto)
                                {
                                    if (pstorec.Omaggi != 0)
                                    {
                                        myrecsto.Omaggi4 = pstorec.Omaggi;
                                    }
                                    else
                                    {
                                        myrecsto.Prezzo4 = pstorec.Prezzo;
                                        myrecsto.ScontoP14 = pstorec.ScontoP1;
                                        myrecsto.ScontoP24 = pstorec.ScontoP2;
                                        myrecsto.ScontoP34 = pstorec.ScontoP3;
                                        myrecsto.ScontoP44 = pstorec.ScontoP4;
                                        myrecsto.ScontoP54 = pstorec.ScontoP5;
                                        myrecsto.QtaVenduta4 = pstorec.QtaVenduta;
                                    }
                                }
                                else
                                {

                                    // No slot has this date. A line newer than slot one is handed
                                    // to MyDatabase.Shifta_Storico together with the stored
                                    // record. Any exception there is ignored, and the loop moves
                                    // on to the next row.
                                    if (myrecsto.DataAcquisto < pstorec.DataAcquisto)
                                    {
                                        try
                                        {
                                            MyDatabase.Shifta_Storico(myrecsto, pstorec);
                                        }
                                        catch (Exception rre)
                                        {
                                            ;
                                        }
                                        continue;
                                    }
                                    // Otherwise the shift is also attempted when slot two's text
                                    // contains 01/01/2001. The test runs on DateTime.ToString(),
                                    // whose format follows the current culture, so it can only
                                    // match where that culture prints dates in that form.
                                    if (myrecsto.DataAcquisto2.ToString().IndexOf("01/01/2001") >= 0)
                                    {
                                        try
                                        {
                                            MyDatabase.Shifta_Storico(myrecsto, pstorec);
                                            continue;
                                        }
                                        catch
                                        {
                                            continue;
                                        }
                                    }
                                    if (myrecsto.DataAcquisto3.ToString().IndexOf("01/01/2001") < 0)
                                    {
                                        if (myrecsto.DataAcquisto4.ToString().IndexOf("01/01/2001") >= 0)
                                        {
                                            continue;
                                        }
                                    }
                                }
                                #endregion
                            }
                            else
                            {
                                // This Cliente and article pair is new. pstorec is filled as a new
                                // record with the line in slot one, and slots two to four are
                                // emptied with DateTime.MinValue dates and zero amounts.
                                try
                                {
                                    pstorec.Articolo = my_rec_righe_documenti.Codice_Articolo;
                                    pstorec.Cliente = my_rec_righe_documenti.Cliente;
                                    pstorec.DataAcquisto = my_rec_righe_documenti.Data_Documento;
                                    pstorec.DataAcquisto2 = DateTime.MinValue;
                                    pstorec.DataAcquisto3 = DateTime.MinValue;
                                    pstorec.DataAcquisto4 = DateTime.MinValue;
                                    // Omaggio "S" puts the quantity in Omaggi with UvOma "C"; any
                                    // other value puts it in QtaVenduta. The field not chosen
                                    // keeps whatever F_record_Row_StoricoR set.
                                    if (my_rec_righe_documenti.Omaggio == "S")
                                    {
                                        pstorec.Omaggi = my_rec_righe_documenti.Quantita;
                                        pstorec.UvOma = "C";
                                    }
                                    else
                                    {
                                        pstorec.QtaVenduta = my_rec_righe_documenti.Quantita;
                                    }
                                    pstorec.Omaggi2 = 0;
                                    pstorec.Omaggi3 = 0;
                                    pstorec.Omaggi4 = 0;
                                    pstorec.QtaVenduta2 = 0;
                                    pstorec.QtaVenduta3 = 0;
                                    pstorec.QtaVenduta4 = 0;
                                    pstorec.Prezzo = my_rec_righe_documenti.Prezzo;
                                    pstorec.Prezzo2 = 0;
                                    pstorec.Prezzo3 = 0;
                                    pstorec.Prezzo4 = 0;
                                    pstorec.ScontoP1 = my_rec_righe_documenti.scontoP1;
                                    pstorec.ScontoP2 = my_rec_righe_documenti.scontoP2;
                                    pstorec.ScontoP3 = my_rec_righe_documenti.scontoP3;
                                    pstorec.ScontoP4 = my_rec_righe_documenti.scontoP4;
                                    pstorec.ScontoP5 = my_rec_righe_documenti.scontoP5;
                                    pstorec.ScontoP12 = 0;
                                    pstorec.ScontoP13 = 0;
                                    pstorec.ScontoP14 = 0;
                                    pstorec.ScontoP22 = 0;
                                    pstorec.ScontoP23 = 0;
                                    pstorec.ScontoP24 = 0;
                                    pstorec.ScontoP32 = 0;
                                    pstorec.ScontoP33 = 0;
                                    pstorec.ScontoP34 = 0;
                                    pstorec.ScontoP42 = 0;
                                    pstorec.ScontoP43 = 0;
                                    pstorec.ScontoP42 = 0;
                                    pstorec.ScontoP52 = 0;
                                    pstorec.ScontoP53 = 0;
                                    pstorec.ScontoP54 = 0;
                                    pstorec.UnitaVendita = "C";
                                    pstorec.UnitaVendita2 = "";
                                    pstorec.UnitaVendita3 = "";
                                    pstorec.UnitaVendita4 = "";
                                    pstorec.UvOma2 = "";
                                    pstorec.UvOma3 = "";
                                    pstorec.UvOma4 = "";

                                    // The new record joins listaStoriSQL at once. A later line for
                                    // the same pair in this download then finds it and is folded
                                    // into its slots instead of creating a second record.
                                    listaStoriSQL.Add(pstorec);
                                }
                                catch (Exception ru)
                                {
                                    string prst = ru.Message;
                                    ;
                                }

                            }
                        }
                        catch (Exception yyt)
                        {
                            // A failure elsewhere in a row drops only that row's STORICO work. Its
                            // document line is already in listRighe_DocumentiSQL if the failure
                            // came after the Add.
                            string ggrf = yyt.Message;
                        }

                    }
                }
                // Storage happens only when at least one line was converted. STORICO is then
                // replaced in full by the in-memory list, which holds both updated and new
                // records.
                if (listRighe_DocumentiSQL.Count > 0)
                {
                    MyDatabase.mycommand.CommandText = "Delete from  storico";
                    i = MyDatabase.mycommand.ExecuteNonQuery();
                    using (var db = new SQLiteConnection(database_file, false))
                    {
                        db.CreateTable<STORICO>();
                        i = db.InsertAll(listaStoriSQL);
                        db.Close(); db.Dispose();
                        listaStoriSQL.Clear();
                        listaStoriSQL = null;
                    }
                    // Document lines are replaced only from
                    // Cl_Applicazione.Data_Ultimo_Aggiornamento onward; older lines stay. The
                    // bound is written as 'yyyy-MM-dd 00:00:00' and compared as a string, so a
                    // stored line from that day at any hour sorts at or above it and is deleted
                    // too.
                    MyDatabase.mycommand.CommandText = "Delete from RIGHE_Documenti where data_documento >='" + Cl_Applicazione.Data_Ultimo_Aggiornamento.ToString("yyyy-MM-dd 00:00:00") + "'";
                    i = MyDatabase.mycommand.ExecuteNonQuery();
                    using (var db = new SQLiteConnection(database_file, false))
                    {
                        db.CreateTable<Righe_Documenti>();
                        // Lines are inserted one at a time, each inside its own try, so a line
                        // whose insert throws is skipped while the others are kept. This differs
                        // from InsertAll, where one failure drops the whole batch.
                        foreach (var Rkey in listRighe_DocumentiSQL)
                        {
                            try
                            {
                                i = db.Insert(Rkey);
                            }
                            catch
                            {

                            }

                        }
                        db.Close(); db.Dispose();
                        listRighe_DocumentiSQL.Clear();
                        listRighe_DocumentiSQL = null;
                    }
                }
                my_rec_righe_documenti = null;
                return;
            }
            #endregion
            #region "SIA_BORSELLINO_AGENTE"
            else if (tb.TableName == "SIA_BORSELLINO_AGENTE")
            {
                listaBorsSQL = new List<SIABORS>();
                foreach (object row in tb.Rows)
                {
                    // A row that fails to convert is skipped, and the remaining rows are still
                    // stored.
                    try
                    {
                        my_rec_brs = F_record_Row_BORSELLINO_AGENTE(row as System.Data.DataRow);
                        listaBorsSQL.Add(my_rec_brs);
                    }
                    catch { }

                }
                if (listaBorsSQL.Count > 0)
                {
                    // Both SIA_BORSELLINO_AGENTE and SIA_SIABORS fill SIABORS and replace it
                    // completely, so whichever arrives last decides its content.
                    MyDatabase.mycommand.CommandText = "Delete from SIABORS";
                    i = MyDatabase.mycommand.ExecuteNonQuery();
                    using (var db = new SQLiteConnection(database_file, false))
                    {
                        db.CreateTable<SIABORS>();
                        i = db.InsertAll(listaBorsSQL);
                        db.Close(); db.Dispose();
                        listaBorsSQL.Clear();
                        listaBorsSQL = null;
                    }
                }
                my_rec_brs = null;
                return;
            }
            #endregion
            #region SIA_SIABORS
            if (tb.TableName == "SIA_SIABORS")
            {
                listaBorsSQL = new List<SIABORS>();
                my_rec_brs = new SIABORS();

                foreach (object row in tb.Rows)
                {
                    // Unlike the SIA_BORSELLINO_AGENTE branch, rows here are converted without a
                    // try, so one failing row ends the call before SIABORS is touched.
                    my_rec_brs = F_record_Row_SiaBors(row as System.Data.DataRow);
                    listaBorsSQL.Add(my_rec_brs);
                }
                if (listaBorsSQL.Count > 0)
                {
                    MyDatabase.mycommand.CommandText = "Delete from SIABORS";
                    i = MyDatabase.mycommand.ExecuteNonQuery();
                    using (var db = new SQLiteConnection(database_file, false))
                    {
                        db.CreateTable<SIABORS>();
                        i = db.InsertAll(listaBorsSQL);
                        db.Close(); db.Dispose();
                        listaBorsSQL.Clear();
                        listaBorsSQL = null;
                        // After the insert, every SIABORS row gets MESE set to the current month
                        // as two digits; month 3, for example, becomes '03'. SIA_ASSEGNABORS pads
                        // MESE the same way, so its updates can match these rows.
                        MyDatabase.mycommand.CommandText = "UPDATE SIABORS SET MESE ='" + DateTime.Today.Month.ToString().PadLeft(2, '0') + "'";
                        i = MyDatabase.mycommand.ExecuteNonQuery();

                    }
                }
                my_rec_brs = null;
                return;
            }
            #endregion
            #region SIA_SBLOCCOCLIENTI
            if (tb.TableName == "SIA_SBLOCCOCLIENTI")
            {

                foreach (object row in tb.Rows)
                {

                    // Each listed CODICE has FlagStop cleared in AnagraficaClienti, and a code not
                    // present locally updates no row. No table is rebuilt, and the branch does not
                    // return.
                    i = F_EseguiComandoParametri("UPDATE  AnagraficaClienti set FlagStop='' where Codice= @Codice", new SqliteParameter("@Codice", (row as System.Data.DataRow)["CODICE"].ToString()));


                }

            }
            #endregion
            #region "SIA_SIAPREDET"
            else if (tb.TableName == "SIA_SIAPREDET")
            {
                listaPredSQL = new List<SIAPREDET>();
                myRecPredet = new SIAPREDET();
                foreach (object row in tb.Rows)
                {
                    myRecPredet = F_record_Row_SiaPredet(row as System.Data.DataRow);
                    listaPredSQL.Add(myRecPredet);

                }
                if (listaPredSQL.Count > 0)
                {
                    MyDatabase.mycommand.CommandText = "Delete from SIAPREDET";
                    i = MyDatabase.mycommand.ExecuteNonQuery();
                    using (var db = new SQLiteConnection(database_file, false))
                    {
                        db.CreateTable<SIAPREDET>();
                        i = db.InsertAll(listaPredSQL);
                        db.Close(); db.Dispose();
                        listaPredSQL.Clear();
                        listaPredSQL = null;
                    }
                }
                myRecPredet = null;
                return;
            }
            #endregion
            #region "SIA_SIAPRETES"
            else if (tb.TableName == "SIA_SIAPRETES")
            {
                listaSiapretesSQL = new List<SIAPRETES>();
                myrecPretes = new SIAPRETES();
                foreach (object row in tb.Rows)
                {
                    myrecPretes = F_record_Row_SiaPretes(row as System.Data.DataRow);
                    listaSiapretesSQL.Add(myrecPretes);

                }
                if (listaSiapretesSQL.Count > 0)
                {
                    MyDatabase.mycommand.CommandText = "Delete from SIAPRETES";
                    i = MyDatabase.mycommand.ExecuteNonQuery();
                    using (var db = new SQLiteConnection(database_file, false))
                    {
                        db.CreateTable<SIAPRETES>();
                        i = db.InsertAll(listaSiapretesSQL);
                        db.Close(); db.Dispose();
                        listaSiapretesSQL.Clear();
                        listaSiapretesSQL = null;
                    }
                }
                myrecPretes = null;
                return;
            }
            #endregion
            #region "SIA_SIASTRA"
            else if (tb.TableName == "SIA_SIASTRA")
            {
                listaSiastraSQL = new List<SIASTRA>();
                my_rec_siastra = new SIASTRA();
                int m = 1;
                foreach (object row in tb.Rows)
                {
                    // m passes the row's 1-based position to F_record_Row_SiaStra, for example 1
                    // for the first row and 2 for the second.
                    my_rec_siastra = F_record_Row_SiaStra(row as System.Data.DataRow, m);
                    m++;
                    listaSiastraSQL.Add(my_rec_siastra);
                }
                if (listaSiastraSQL.Count > 0)
                {
                    MyDatabase.mycommand.CommandText = "delete from SIASTRA";
                    i = MyDatabase.mycommand.ExecuteNonQuery();
                    using (var db = new SQLiteConnection(database_file, false))
                    {
                        db.CreateTable<SIASTRA>();
                        i = db.InsertAll(listaSiastraSQL);
                        db.Close(); db.Dispose();
                        listaSiastraSQL.Clear();
                        listaSiastraSQL = null;
                    }
                }
                my_rec_siastra = null;
                return;
            }
            #endregion
            #region "SIA_SOTTOREPARTI"
            else if (tb.TableName == "SIA_SOTTOREPARTI")
            {
                listaSottorepartiSQL = new List<SOTTOREPARTI>();
                myRecSotrep = new SOTTOREPARTI();
                foreach (object row in tb.Rows)
                {
                    myRecSotrep = F_record_Row_Sottoreparti(row as System.Data.DataRow);
                    // F_record_Row_Sottoreparti can return null, and such rows are left out of the
                    // list.
                    if (myRecSotrep != null)
                        listaSottorepartiSQL.Add(myRecSotrep);

                }
                if (listaSottorepartiSQL.Count > 0)
                {
                    MyDatabase.mycommand.CommandText = "Delete from SOTTOREPARTI";
                    i = MyDatabase.mycommand.ExecuteNonQuery();
                    using (var db = new SQLiteConnection(database_file, false))
                    {
                        db.CreateTable<SOTTOREPARTI>();
                        i = db.InsertAll(listaSottorepartiSQL);
                        db.Close(); db.Dispose();
                        listaSottorepartiSQL.Clear();
                        listaSottorepartiSQL = null;
                    }
                }
                myRecSotrep = null;
                return;
            }
            #endregion
            #region "SIA_TESTATA_DOCUMENTI"
            else if (tb.TableName == "SIA_TESTATA_DOCUMENTI")
            {
                listaTestataDocSQL = new List<Testata_Documenti>();
                my_rec_testatadoc = new Testata_Documenti();
                foreach (object row in tb.Rows)
                {
                    my_rec_testatadoc = F_record_Row_TestataDocumenti(row as System.Data.DataRow);
                    listaTestataDocSQL.Add(my_rec_testatadoc);
                }

                if (listaTestataDocSQL.Count > 0)
                {
                    // Uses the same cut-off as the document lines. Headers dated on or after
                    // Cl_Applicazione.Data_Ultimo_Aggiornamento are removed and reinserted one by
                    // one, while older headers are kept. A header whose insert throws is skipped
                    // without affecting the others.
                    MyDatabase.mycommand.CommandText = "Delete from TESTATA_DOCUMENTI where data_documento >='" + Cl_Applicazione.Data_Ultimo_Aggiornamento.ToString("yyyy-MM-dd 00:00:00") + "'";
                    i = MyDatabase.mycommand.ExecuteNonQuery();
                    using (var db = new SQLiteConnection(database_file, false))
                    {
                        db.CreateTable<Testata_Documenti>();
                        foreach (Testata_Documenti key in listaTestataDocSQL)
                        {
                            try
                            {
                                db.Insert(key);
                            }
                            catch
                            {
                            }
                        }
                        db.Close(); db.Dispose();
                        listaTestataDocSQL.Clear();
                        listaTestataDocSQL = null;
                    }
                }
                my_rec_testatadoc = null;
                return;
            }
            #endregion
            #region "SIA_SIAARTICOLIBOX"
            else if (tb.TableName == "SIA_SIAARTICOLIBOX")
            {
                List<SIAARTICOLIBOX> lstSiaArtBoxSQL = new List<SIAARTICOLIBOX>();
                foreach (object row in tb.Rows)
                {
                    SIAARTICOLIBOX myrecSiaArticoliBox = F_record_Row_SIAARTICOLIBOX(row as System.Data.DataRow);
                    // Rows converted to null, and rows repeating a CodiceArticoloBox and
                    // CodiceArticoloPezzo pair already collected, are dropped.
                    if (myrecSiaArticoliBox != null && lstSiaArtBoxSQL.Where(ee => ee.CodiceArticoloBox == myrecSiaArticoliBox.CodiceArticoloBox && ee.CodiceArticoloPezzo == myrecSiaArticoliBox.CodiceArticoloPezzo).Count() == 0)
                        lstSiaArtBoxSQL.Add(myrecSiaArticoliBox);
                }
                // Here the delete runs whether or not any row arrived, so an empty
                // SIA_SIAARTICOLIBOX download empties SIAARTICOLIBOX.
                using (var db = new SQLiteConnection(database_file, false))
                {
                    MyDatabase.mycommand.CommandText = "Delete from SIAARTICOLIBOX";
                    i = MyDatabase.mycommand.ExecuteNonQuery();
                    db.CreateTable<SIAARTICOLIBOX>();
                    i = db.InsertAll(lstSiaArtBoxSQL);
                    db.Close(); db.Dispose();
                    lstSiaArtBoxSQL.Clear();
                    lstSiaArtBoxSQL = null;
                }
            }
            #endregion
            #region "SIA_TABELLE"
            else if (tb.TableName == "SIA_TABELLE")
            {
                listaTabSQL = new List<TABELLE>();
                my_rec_tabelle = new TABELLE();
                foreach (object row in tb.Rows)
                {
                    my_rec_tabelle = F_record_Row_Tabelle(row as System.Data.DataRow);
                    // Keeps the first row for each TIPO and CODICE pair.
                    if (listaTabSQL.Where(ee => ee.TIPO == my_rec_tabelle.TIPO && ee.CODICE == my_rec_tabelle.CODICE).Count() == 0)
                    {
                        listaTabSQL.Add(my_rec_tabelle);
                    }
                }
                if (listaTabSQL.Count > 0)
                {
                    // Deletes every TIPO, including the GC entries that a GIRI download placed
                    // here.
                    MyDatabase.mycommand.CommandText = "Delete from TABELLE";
                    i = MyDatabase.mycommand.ExecuteNonQuery();
                    using (var db = new SQLiteConnection(database_file, false))
                    {
                        db.CreateTable<TABELLE>();
                        i = db.InsertAll(listaTabSQL);
                        db.Close(); db.Dispose();
                        listaTabSQL.Clear();
                        listaTabSQL = null;
                    }
                }
                my_rec_tabelle = null;
                return;
            }
            #endregion
            #region  "SIA_ANAGRAFICACLIENTI"
            if (tb.TableName == "SIA_ANAGRAFICACLIENTI")
            {
                listaCliSQL = new List<AnagraficaClienti>();
                my_rec_clienti = new AnagraficaClienti();
                int a = 1;
                foreach (DataRow dr in tb.Rows)
                {
                    my_rec_clienti = F_record_Row_Clienti(dr as DataRow);

                    listaCliSQL.Add(my_rec_clienti);
                    a++;

                }

                if (listaCliSQL.Count > 0)
                {

                    // Clients are replaced only when some arrived. A fixed extra record with
                    // Codice 999001 is then appended to the list before insertion, so that record
                    // exists after every refresh.
                    MyDatabase.mycommand.CommandText = "Delete from AnagraficaClienti";
                    i = MyDatabase.mycommand.ExecuteNonQuery();
                    // The extra record's fields are mostly empty strings or zeros. Its
                    // device-dependent values come from Cl_Applicazione: FILIALE from
                    // Filiale_Agente, Agente from Codicegente and Gamma from Magazzino.
                    AnagraficaClienti ct = new AnagraficaClienti();
                    ct.Stato = "";
                    ct.Stato2 = "";
                    ct.Codice = "999001";
                    ct.RagioneSociale1 = "CLIENTE NUOVO";
                    ct.RagioneSociale2 = "";
                    ct.Indirizzo = "";
                    ct.Citta = "";
                    ct.Provincia = "";
                    ct.Cap = "";
                    ct.Partiva = "00000000000";
                    ct.Pagamento = "RD";
                    ct.ScontoCassa = 0;
                    ct.Canale = "";
                    ct.CodiceListino = "1";
                    // CodiceListino is "1" unless the Bontal setting is on, in which case it is
                    // "0100".
                    if (Cl_Applicazione.Bontal == true)
                        ct.CodiceListino = "0100";
                    ct.CodiceSconto = "";
                    ct.CodiceScontoSpeciale = "";
                    ct.ListinoCauzioni = "";
                    ct.Chiusura = "1";
                    ct.FlagPromo = "S";
                    ct.NumeroCons = "1";
                    ct.Telefono = "";
                    ct.Fax = "";
                    ct.FidoImporto = 0;
                    ct.FidoGiorni = 0;
                    ct.FidoScoperti = 0;
                    ct.ScopertiGiorno = 0;
                    ct.Scaduto = 0;
                    ct.InScadenza = 0;
                    ct.Scadere = 0;
                    ct.Rischio = 0;
                    ct.NumPartite = 0;
                    ct.GiorniPartite = 0;
                    ct.Saldo = 0;
                    ct.SaldoDoc = 0;
                    ct.FlagFidoImporto = "";
                    ct.FlagFidoGiorni = "";
                    ct.FlagFidoPartite = "";
                    ct.FILIALE = Cl_Applicazione.Filiale_Agente;
                    ct.HMS1 = "  :  ";
                    ct.HMS2 = "  :  ";
                    ct.GCONSEGNA = "";
                    ct.Zona = "";
                    ct.Banca = "";
                    ct.CC = "";
                    ct.ABI = "";
                    ct.CAB = "";
                    ct.FlagStop = "N";
                    ct.Trasporto = "M";
                    ct.Email = "";
                    ct.TipoCliente = "";
                    ct.CodiceFatt = "999001";
                    ct.Tipologia = "P";
                    ct.ExtraFido = 0;
                    ct.CODICEZONACONS = "";
                    ct.TipoDocumento = "";
                    ct.ValorizzaBolla = "";
                    ct.Agente = Cl_Applicazione.Codicegente;
                    ct.Vettore = "";
                    ct.FlagFisica = "";
                    ct.CodiceFiscale = "";
                    ct.Cellulare = "";
                    ct.flagscaduto = "";
                    ct.Cellulare = "";
                    ct.flagfuorifido = "";
                    ct.CategoriaBorsellino = "01";

                    ct.CategoriaBorsellino = "01";
                    ct.TipoAnagrafica = "D";
                    ct.FatturatoTrimestre = 0;
                    ct.FatturatoTrimestrePrec = 0;
                    ct.VariazioneFatturato = 0;
                    ct.FatturatoTotPrec = 0;
                    ct.FatturatoTotPrecNow = 0;
                    ct.FatturatoAnnoincorso = 0;
                    ct.Gamma = Cl_Applicazione.Magazzino;
                    ct.Canale = "";
                    // The empty TipoDocumento set earlier is overwritten here: "D" under the
                    // Maestrale interface, "F" otherwise.
                    ct.TipoDocumento = Cl_Applicazione.Interfaccia_Maestrale == true ? "D" : "F";
                    ct.CodiceFatt = "999001";
                    // The extra record goes in with the same InsertAll as the downloaded clients,
                    // so it is kept or lost together with them.
                    listaCliSQL.Add(ct);
                    using (var db = new SQLiteConnection(database_file, false))
                    {
                        db.CreateTable<AnagraficaClienti>();
                        i = db.InsertAll(listaCliSQL);
                        db.Close(); db.Dispose();
                        listaCliSQL.Clear();
                        listaCliSQL = null;
                    }
                }
                my_rec_clienti = null;
                return;
            }
            #endregion

            #region "SIA_SCONTI"
            else if (tb.TableName == "SIA_SCONTI")
            {
                listaScontiSQL = new List<SCONTI>();
                SCONTI mysconti = new SCONTI();
                int q = 1;
                foreach (DataRow dr in tb.Rows)
                {
                    mysconti = F_record_Row_Sconti_Vari(dr as DataRow);
                    listaScontiSQL.Add(mysconti);
                    q++;

                }

                if (listaScontiSQL.Count > 0)
                {
                    MyDatabase.mycommand.CommandText = "Delete from SCONTI";
                    i = MyDatabase.mycommand.ExecuteNonQuery();
                    using (var db = new SQLiteConnection(database_file, false))
                    {
                        db.CreateTable<SCONTI>();
                        i = db.InsertAll(listaScontiSQL);
                        db.Close(); db.Dispose();
                        listaScontiSQL.Clear();
                        listaScontiSQL = null;
                    }

                }
                mysconti = null;
                return;
            }
            #endregion
            #region  "SIA_CODICIEAN"
            else if (tb.TableName == "SIA_CODICIEAN")
            {
                listaEANSQL = new List<CODICIEAN>();
                myRecCodiciEAN = new CODICIEAN();
                foreach (object row in tb.Rows)
                {
                    myRecCodiciEAN = F_record_Row_CodiciEan(row as System.Data.DataRow);
                    listaEANSQL.Add(myRecCodiciEAN);
                }

                if (listaEANSQL.Count > 0)
                {
                    MyDatabase.mycommand.CommandText = "Delete from CODICIEAN";
                    i = MyDatabase.mycommand.ExecuteNonQuery();
                    using (var db = new SQLiteConnection(database_file, false))
                    {
                        db.CreateTable<CODICIEAN>();
                        i = db.InsertAll(listaEANSQL);
                        db.Close(); db.Dispose();
                        listaEANSQL.Clear();
                        listaEANSQL = null;
                    }
                }
                myRecCodiciEAN = null;
                return;
            }
            #endregion

            #region  "SIA_ARTICOLI"
            else if (tb.TableName == "SIA_ARTICOLI")
            {
                listaArtiSQL = new List<ARTICOLI>();
                my_rec_articoli = new ARTICOLI();
                foreach (object row in tb.Rows)
                {
                    my_rec_articoli = F_record_Row_Articoli(row as System.Data.DataRow);
                    // ettolitri is taken from lsArtdisp instead of the download only when the
                    // Blocca_APIDISPO switch is on, WEB_APIDISPO is not empty, and the class-level
                    // list lsArtdisp has been filled.
                    if (Cl_Applicazione.Blocca_APIDISPO && Cl_Applicazione.WEB_APIDISPO != "" && lsArtdisp != null)
                    {
                        if (lsArtdisp.Where(ee => ee.Codice == my_rec_articoli.Codice).Count() > 0)
                        {
                            // The first lsArtdisp entry with the same Codice supplies the value.
                            // Articles absent from lsArtdisp keep what F_record_Row_Articoli set.
                            my_rec_articoli.ettolitri = lsArtdisp.Where(ee => ee.Codice == my_rec_articoli.Codice).First().ettolitri;
                        }
                    }
                    listaArtiSQL.Add(my_rec_articoli);

                }
                if (listaArtiSQL.Count > 0)
                {
                    // ARTICOLI is replaced in full whenever at least one article arrived.
                    MyDatabase.mycommand.CommandText = "Delete from ARTICOLI";
                    i = MyDatabase.mycommand.ExecuteNonQuery();
                    using (var db = new SQLiteConnection(database_file, false))
                    {
                        db.CreateTable<ARTICOLI>();
                        i = db.InsertAll(listaArtiSQL);
                        db.Close(); db.Dispose();
                        listaArtiSQL.Clear();
                        listaArtiSQL = null;

                    }
                }
                my_rec_articoli = null;
                return;
            }
            #endregion
            #region "SIA_STATOORDINI"
            else if (tb.TableName == "SIA_STATOORDINI")
            {
                int g;
                foreach (object row in tb.Rows)
                {

                    // Each stored order whose NumeroOrdine appears in the download is marked by
                    // setting BankTransID to 'X', and an unknown number updates nothing. Nothing
                    // is deleted or inserted.
                    g = F_EseguiComandoParametri("UPDATE Testata_Ordine_Sto " +
                    "  SET BankTransID='X'" +
                    " where NumeroOrdine = @NumeroOrdine ",
                    new SqliteParameter("@NumeroOrdine", (row as System.Data.DataRow)["NUMEROORDINE"].ToString()));

                }

            }
            #endregion
            #region "SIA_ASSEGNABORS"
            else if (tb.TableName == "SIA_ASSEGNABORS")
            {
                int g;
                foreach (object row in tb.Rows)
                {

                    // FATTURATO has commas turned into dots, so "1234,50" becomes "1234.50", and
                    // MESE is padded to two digits, so 7 becomes "07". This matches the MESE text
                    // written by SIA_SIABORS. A row whose ANNO and MESE match no SIABORS row
                    // changes nothing.
                    g = F_EseguiComandoParametri("UPDATE SIABORS   SET FATTURATO = @FATTURATO" +
                    " where ANNO = @ANNO" +
                    "  AND MESE = @MESE",
                    new SqliteParameter("@FATTURATO", (row as System.Data.DataRow)["FATTURATO"].ToString().Replace(",", ".")),
                    new SqliteParameter("@ANNO", (row as System.Data.DataRow)["ANNO"].ToString()),
                    new SqliteParameter("@MESE", (row as System.Data.DataRow)["MESE"].ToString().PadLeft(2, '0')));

                }

            }
            #endregion
            #region "SIA_CANVASSM"
            else if (tb.TableName == "SIA_CANVASSM")
            {
                listaCVMSQL = new List<CANVASSM>();
                my_rec_canvasm = new CANVASSM();

                foreach (object row in tb.Rows)
                {
                    my_rec_canvasm = F_record_Row_Canvassm(row as System.Data.DataRow);
                    listaCVMSQL.Add(my_rec_canvasm);

                }
                if (listaCVMSQL.Count > 0)
                {
                    // CANVASSM is cleared and filled through the sqlite-net connection itself,
                    // with no CreateTable call, so the table must already exist.
                    using (var db = new SQLiteConnection(database_file, false))
                    {
                        // acquisito_canvass is raised here and in SIA_CANVASSD, and in both places
                        // only when rows arrived.
                        acquisito_canvass = true;
                        db.Execute("Delete from CANVASSM");
                        i = db.InsertAll(listaCVMSQL);
                        db.Close(); db.Dispose();
                        listaCVMSQL.Clear();
                        listaCVMSQL = null;
                    }
                }
                // This cleanup runs even when the download was empty. date(al) yields
                // 'yyyy-MM-dd', which as a string sorts below the same day followed by '
                // 00:00:00'. The bound is yesterday plus ' 00:00:00': al on yesterday or earlier
                // is deleted, while al today differs at the day digits and is kept.
                MyDatabase.mycommand.CommandText = "Delete from CANVASSM where date(al) <='" + DateTime.Today.AddDays(-1).ToString("yyyy-MM-dd 00:00:00") + "'";
                i = MyDatabase.mycommand.ExecuteNonQuery();
                // When the company name contains either of two fixed markers, CANVASSM rows whose
                // ID is in SIAPRETES get Flag1 'P'. SIAPRETES is read as it currently stands, so
                // it must be downloaded before CANVASSM for the flag to reflect the same sync.
                if (Cl_Applicazione.Societa.ToUpper().IndexOf("BOMA") >= 0 || Cl_Applicazione.Societa.ToUpper().IndexOf("SERRA") >= 0)
                {
                    MyDatabase.mycommand.CommandText = "Update CANVASSM set Flag1= 'P' where ID in (select ID from SIAPRETES) ";
                    i = MyDatabase.mycommand.ExecuteNonQuery();
                }
                my_rec_canvasm = null;
                return;
            }
            #endregion
            #region "SIA_CANVASSD"

            else if (tb.TableName == "SIA_CANVASSD")
            {
                listaCVDSQL = new List<CANVASSD>();

                my_rec_canvasd = new CANVASSD();
                listaTabSQL = new List<TABELLE>();

                using (var db = new SQLiteConnection(database_file, false))
                {
                    // The current CANVASSM rows are read first and passed to F_record_Row_Canvassd
                    // with each row's Flag, so CANVASSM should be loaded before CANVASSD in the
                    // same sync.
                    listaCVMSQL = db.Query<CANVASSM>("select * from CANVASSM");
                }
                listaArtiSQL = new List<ARTICOLI>();
                foreach (System.Data.DataRow dr in tb.Rows)
                {

                    // The TABELLE list passed here is new and empty, and the last two arguments
                    // are empty strings.
                    my_rec_canvasd = F_record_Row_Canvassd(dr, dr["Flag"].ToString(), listaCVMSQL, listaTabSQL, "", "");
                    listaCVDSQL.Add(my_rec_canvasd);
                }
                if (listaCVDSQL.Count > 0)
                {
                    // CANVASSD is replaced in full only when detail rows arrived; the flag is
                    // raised at the same point.
                    acquisito_canvass = true;
                    MyDatabase.mycommand.CommandText = "Delete from CANVASSD  ";
                    i = MyDatabase.mycommand.ExecuteNonQuery();
                    using (var db = new SQLiteConnection(database_file, false))
                    {
                        db.CreateTable<CANVASSD>();
                        int v = db.InsertAll(listaCVDSQL);
                        db.Close(); db.Dispose();
                        listaCVDSQL.Clear();
                        listaCVDSQL = null;
                        listaCVMSQL.Clear();
                        listaCVMSQL = null;
                        listaArtiSQL.Clear();
                        listaTabSQL.Clear();
                    }
                }
                // Runs even when nothing arrived. Detail rows whose id has no CANVASSM header are
                // removed, including those orphaned by the date cleanup in the CANVASSM branch.
                MyDatabase.mycommand.CommandText = "Delete from CANVASSD where id not in (select id from canvassm)  ";
                i = MyDatabase.mycommand.ExecuteNonQuery();
                my_rec_canvasd = null;
                return;
            }
            #endregion
        }

        /// esegue un comando sul database locale passando i valori come parametri
        private static int F_EseguiComandoParametri(string comando, params SqliteParameter[] parametri)
        {
            // Runs one statement on the shared MyDatabase.mycommand with the given parameters and
            // returns ExecuteNonQuery's count of affected rows. An exception from the statement
            // still reaches the caller.
            MyDatabase.mycommand.CommandText = comando;
            // Clearing before executing matters because the same command object also runs the
            // concatenated statements in PopolaTabella. Parameters left over from an earlier call
            // would otherwise stay attached to the next CommandText.
            MyDatabase.mycommand.Parameters.Clear();
            try
            {
                MyDatabase.mycommand.Parameters.AddRange(parametri);
                return MyDatabase.mycommand.ExecuteNonQuery();
            }
            finally
            {
                // The finally block clears the parameters even when ExecuteNonQuery throws, so a
                // failed call leaves the shared command empty for whatever runs next.
                MyDatabase.mycommand.Parameters.Clear();
            }
        }
    }
}
