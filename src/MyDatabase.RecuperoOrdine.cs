/*
 * Loads one saved order into shared static state and prepares its working tables. The header row
 * comes from the archived, current or temporary header table, depending on storico and Recupero.
 * It is spread over Cl_Ordine, Cl_Cliente and the sales document held by Cl_Applicazione. Outside
 * recovery, the order's line and lot rows are then copied into the TEMP_ tables and
 * TEMP_Testata_Ordine is emptied. For non-archived orders, each TEMP_Righe_Ordini row then
 * reapplies its quantity discount and adds its consumption to the matching budget entry. Every
 * statement reuses the static mycommand, so the bound order number carries across them; the
 * #define makes CODICEVENDITORE defined in this file.
 */
#define CODICEVENDITORE
using System;
using System.Data;
using static Android.Renderscripts.Sampler;
using System.Linq;
using Newtonsoft.Json;
using IxteNia.GestioneApplicazione;
using Mono.Data.Sqlite;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Net.Wifi;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using AndroidX.AppCompat.App;
using static Android.App.ActivityManager;
using static AndroidX.ConstraintLayout.Widget.ConstraintLayout;
using static AndroidX.Lifecycle.ClassesInfoCache;
using static Xamarin.Essentials.Permissions;
using Xamarin.Essentials;
using Java.Nio.FileNio;
using static System.Net.Mime.MediaTypeNames;
using AndroidX.ConstraintLayout.Widget;
using static Java.Util.Jar.Attributes;
using System.Net.NetworkInformation;
using AndroidX.Core.View;

namespace IxteNia
{
    partial class MyDatabase
    {
        /// <summary>
        /// sordine must be a string Convert.ToInt32 accepts, because it is converted whenever a
        /// header row is found, even in recovery. storico takes precedence for the header query and
        /// skips the line pass. Recupero reads TEMP_Testata_Ordine and leaves the TEMP_ line tables
        /// as they are. Nothing is returned: results land in static objects. Fields whose column is
        /// NULL get the defaults below, and fields whose read fails inside a try keep their
        /// previous values.
        /// </summary>
        public static void Recupera_Ordine(string sordine, bool storico,bool Recupero)
        {
            // Per-line quantities read in the loop over TEMP_Righe_Ordini; each falls back to 0
            // when its column cannot be read or parsed.
            double Qta_Tot_Fat;
            double Qta_Tot_Fat_old;
            double Qta_Tot_Omaggi;
            double Qta_Tot_Omaggi_old;
            double Quantita_Ordinata;
            SCONTIQUANTITA_ORDINE ElementoScontoQuantita;

            // If the database cannot be created or opened, or no connection results, the method
            // returns without changing any state.
            if (Crea_Database() == true)
            {
                GetConnection();
                if (conn != null)
                {
                    if (storico)
                    {
                        mycommand.CommandText = @"select NumeroOrdine, date(Data_Ordine)  ,NUMERO_CONSEGNA, date(Data_Consegna) ,Nome_Cliente1 , Indirizzo, Localita,Cap ,Provincia,Totale ,Codice_Cliente, Nota,Tiponota ,tipoordine , CodicePrenotazione , DescrizionePrenotazione ,Codice_Pagamento, totrighe  , totpezzi  , totcartoni  , totpezziuv1 ,Bloccato ,TipoDocumento,NumeroDocumento , Tipo_Incasso  ,NumAssegno   ,  AbiAssegno  , CabAssegno  ,  Nome_Cliente2  , Cliente_PIVA , Cliente_CF   , Causale_DDT    ,  CLIENTE_FATTURA  , NOME_FATTURAZIONE  ,  NOME_FATTURAZIONE2 , INDIRIZZO_FATTURAZIONE   , LOCALITA_FATTURAZIONE  , CAP_FATTURAZIONE   , PROVINCIA_FATTURAZIONE   , PIVA_FATTURAZIONE   , CF_FATTURAZIONE   , SCONTIPROMO  , Rivalsaiva1   , Rivalsaiva2 ,Rivalsaiva3  ,Rivalsaiva4 ,Caricato,Annullato , NumeroOrdRif,DataOrdRif, TOTSCONTI ,Flag_Fido_Ordine , Reso_Rivendibile , FilePdf, Provvisorio,NumeroDocumentoERP  from Testata_Ordine_Sto where NumeroOrdine=@NumeroOrdine";
                    }
                    else
                    {
                        // The recovery query has no WHERE clause, so Read() below takes whichever
                        // TEMP_Testata_Ordine row comes first and sordine does not select it.
                        if (Recupero)
                            mycommand.CommandText = @"select NumeroOrdine, date(Data_Ordine)  ,NUMERO_CONSEGNA, date(Data_Consegna) ,Nome_Cliente1 ,Indirizzo, Localita,Cap ,Provincia,Totale ,Codice_Cliente, Nota,Tiponota ,tipoordine , CodicePrenotazione , DescrizionePrenotazione,Codice_Pagamento, totrighe  , totpezzi  , totcartoni  , totpezziuv1 ,Bloccato,TipoDocumento,NumeroDocumento , Tipo_Incasso  ,NumAssegno   ,  AbiAssegno  , CabAssegno  ,  Nome_Cliente2  , Cliente_PIVA , Cliente_CF   , Causale_DDT    ,  CLIENTE_FATTURA  , NOME_FATTURAZIONE  ,  NOME_FATTURAZIONE2 , INDIRIZZO_FATTURAZIONE   , LOCALITA_FATTURAZIONE  , CAP_FATTURAZIONE   , PROVINCIA_FATTURAZIONE   , PIVA_FATTURAZIONE   , CF_FATTURAZIONE   , SCONTIPROMO  , Rivalsaiva1   , Rivalsaiva2 ,Rivalsaiva3  ,Rivalsaiva4 ,Caricato,Annullato, NumeroOrdRif,DataOrdRif ,TOTSCONTI ,Flag_Fido_Ordine , Reso_Rivendibile , FilePdf , Provvisorio ,NumeroDocumentoERP from TEMP_Testata_Ordine ";
                        else
                            mycommand.CommandText = @"select NumeroOrdine, date(Data_Ordine)  ,NUMERO_CONSEGNA, date(Data_Consegna) ,Nome_Cliente1 ,Indirizzo, Localita,Cap ,Provincia,Totale ,Codice_Cliente, Nota,Tiponota ,tipoordine , CodicePrenotazione , DescrizionePrenotazione ,Codice_Pagamento, totrighe  , totpezzi  , totcartoni  , totpezziuv1,Bloccato , TipoDocumento , NumeroDocumento , Tipo_Incasso  ,NumAssegno   ,  AbiAssegno  , CabAssegno  ,  Nome_Cliente2  , Cliente_PIVA , Cliente_CF   , Causale_DDT    ,  CLIENTE_FATTURA  , NOME_FATTURAZIONE  ,  NOME_FATTURAZIONE2 , INDIRIZZO_FATTURAZIONE   , LOCALITA_FATTURAZIONE  , CAP_FATTURAZIONE   , PROVINCIA_FATTURAZIONE   , PIVA_FATTURAZIONE   , CF_FATTURAZIONE   , SCONTIPROMO  , Rivalsaiva1   , Rivalsaiva2 ,Rivalsaiva3  ,Rivalsaiva4  ,Caricato,Annullato , NumeroOrdRif,DataOrdRif ,TOTSCONTI , Flag_Fido_Ordine, Reso_Rivendibile , FilePdf , Provvisorio ,NumeroDocumentoERP  from Testata_Ordine where NumeroOrdine=@NumeroOrdine";
                    }
                    // The parameter bound here stays on mycommand until the Parameters.Clear()
                    // after the copy step, so the INSERT ... SELECT statements below reuse it
                    // without binding it again.
                    mycommand.Parameters.Clear();
                    mycommand.Parameters.AddWithValue("@NumeroOrdine", sordine);
                    SqliteDataReader myreader = mycommand.ExecuteReader();
                    // With no matching row, no header field is assigned, yet the temp tables are
                    // still rebuilt and the line pass still runs.
                    if (myreader.Read())
                    {
                        Cl_Ordine.Numero_Ordine = Convert.ToInt32(sordine);
                        // In recovery the number is taken from the temporary row, since the
                        // unfiltered query may return a different order than sordine. sordine has
                        // already been converted, so it must still be numeric.
                        if (Recupero == true)
                        {
                            Cl_Ordine.Numero_Ordine = Convert.ToInt32(myreader["NumeroOrdine"].ToString());
                        }
                        Cl_Ordine.Tipo_Ordine = myreader["Tipoordine"].ToString();

                        // Position 1 is the date(Data_Ordine) expression, which has no plain
                        // column name. If Converti_Data fails, DataOrdine keeps its prior value.
                        try
                        { Cl_Ordine.DataOrdine = Converti_Data(myreader[1].ToString()); }
                        catch { };
                        // True only for the exact text S; NULL or any other value, including a
                        // lowercase s, gives false.
                        Cl_Ordine.Reso_Rivendibile = myreader["Reso_Rivendibile"] != DBNull.Value && myreader["Reso_Rivendibile"].ToString() == "S";
                        Cl_Ordine.FilePdf = myreader["FilePdf"] == DBNull.Value ? "" : myreader["FilePdf"].ToString().Trim();

                        Cl_Ordine.Flag_Fido_Ordine = myreader["Flag_Fido_Ordine"] == DBNull.Value ? "" : myreader["Flag_Fido_Ordine"].ToString();

                        // Position 3 is the date(Data_Consegna) expression; a failed conversion
                        // leaves DataConsegna unchanged.
                        try { Cl_Ordine.DataConsegna = Converti_Data(myreader[3].ToString()); string z = Cl_Ordine.DataConsegna.ToString(); }
                        catch { }

                        // New_Ordine mirrors Recupero: an order recovered from the temporary table
                        // counts as new, while a reloaded saved order does not.
                        Cl_Ordine.New_Ordine = Recupero;
                        try { Cl_Ordine.Nota_Ordine = myreader["Nota"].ToString(); } catch { };
                        try { Cl_Ordine.CodicePagamento = myreader["Codice_Pagamento"].ToString(); } catch { };
                        string s = Cl_Ordine.CodicePagamento;
                        try { Cl_Ordine.Tipo_Nota = Convert.ToInt32(myreader["Tiponota"].ToString()); } catch { };
                        try { Cl_Ordine.Tipo_Ordine = myreader["tipoordine"].ToString(); } catch { };
                        try { Cl_Ordine.Tipo_Nota = Convert.ToInt32(myreader["Tiponota"].ToString()); } catch { };
                        try { Cl_Ordine.TOTSCONTI = (myreader["TOTSCONTI"] == DBNull.Value) ? 0 : Convert.ToDouble(myreader["TOTSCONTI"].ToString()); } catch { };
                        try { Cl_Ordine.numerocons = myreader["NUMERO_CONSEGNA"].ToString(); } catch { };
                        try { Cl_Ordine.vettore = myreader["Vettore"].ToString(); Cl_Ordine.NumSeq = myreader["mionumcons"].ToString(); Cl_Ordine.numerogiro = myreader["miazonacons"].ToString();  } catch { };
                        Cl_Ordine.Provvisorio = myreader["Provvisorio"] == DBNull.Value ? "" : myreader["Provvisorio"].ToString();
                        Cl_Ordine.NumeroDocumentoERP = myreader["NumeroDocumentoERP"] == DBNull.Value ? "" : myreader["NumeroDocumentoERP"].ToString();
                        // DBNull.Value.ToString() returns an empty string, so these unguarded text
                        // reads also yield "" for NULL.
                        Cl_Ordine.CodicePrenotazione = myreader["CodicePrenotazione"].ToString();
                        Cl_Ordine.DescrizionePrenotazione = myreader["DescrizionePrenotazione"].ToString();

                        Cl_Ordine.TipoFat = myreader["Tipodocumento"] == DBNull.Value ? "" : myreader["Tipodocumento"].ToString();
                        // The tolerance flag is set only when Bloccato is exactly X; NULL or
                        // anything else clears it.
                        Cl_Ordine.fuorifido_tolleranza = (myreader["Bloccato"] != DBNull.Value && myreader["Bloccato"].ToString() == "X") ? true : false;
                        // Three cases: NULL gives 1, an empty string gives 0, and any other value
                        // is parsed as an integer, for example "42" gives 42. Non-numeric text
                        // throws out of the method.
                        GestioneApplicazione.Cl_Applicazione.Obj_vendita.MyDoc.Numero = myreader["Numerodocumento"] == DBNull.Value ? 1 : myreader["Numerodocumento"].ToString() == "" ? 0 : Convert.ToInt32(myreader["Numerodocumento"].ToString());
                        // A NULL TipoDocumento is treated as "1" before it is handed to
                        // Set_tipoDoc on the shared sales object.
                        s = myreader["TipoDocumento"] == DBNull.Value ? "1" : myreader["TipoDocumento"].ToString();
                        GestioneApplicazione.Cl_Applicazione.Obj_vendita.Set_tipoDoc(s);

                        // NULL text columns become empty strings, so callers can compare these
                        // fields without null checks.
                        Cl_Ordine.Tipo_Incasso = myreader["Tipo_Incasso"] == DBNull.Value ? "" : myreader["Tipo_Incasso"].ToString();
                        Cl_Ordine.NumAssegno = myreader["NumAssegno"] == DBNull.Value ? "" : myreader["NumAssegno"].ToString();
                        Cl_Ordine.AbiAssegno = myreader["AbiAssegno"] == DBNull.Value ? "" : myreader["AbiAssegno"].ToString();
                        Cl_Ordine.CabAssegno = myreader["CabAssegno"] == DBNull.Value ? "" : myreader["CabAssegno"].ToString();
                        Cl_Ordine.Nome_Cliente2 = myreader["Nome_Cliente2"] == DBNull.Value ? "" : myreader["Nome_Cliente2"].ToString();
                        Cl_Ordine.Cliente_PIVA = myreader["Cliente_PIVA"] == DBNull.Value ? "" : myreader["Cliente_PIVA"].ToString();
                        Cl_Ordine.Cliente_CF = myreader["Cliente_CF"] == DBNull.Value ? "" : myreader["Cliente_CF"].ToString();
                        Cl_Ordine.Causale_DDT = myreader["Causale_DDT"] == DBNull.Value ? "" : myreader["Causale_DDT"].ToString();

                        Cl_Ordine.CLIENTE_FATTURA = myreader["CLIENTE_FATTURA"] == DBNull.Value ? "" : myreader["CLIENTE_FATTURA"].ToString();
                        Cl_Ordine.NOME_FATTURAZIONE = myreader["NOME_FATTURAZIONE"] == DBNull.Value ? "" : myreader["NOME_FATTURAZIONE"].ToString();
                        Cl_Ordine.NOME_FATTURAZIONE2 = myreader["NOME_FATTURAZIONE2"] == DBNull.Value ? "" : myreader["NOME_FATTURAZIONE2"].ToString();
                        Cl_Ordine.INDIRIZZO_FATTURAZIONE = myreader["INDIRIZZO_FATTURAZIONE"] == DBNull.Value ? "" : myreader["INDIRIZZO_FATTURAZIONE"].ToString();
                        Cl_Ordine.LOCALITA_FATTURAZIONE = myreader["LOCALITA_FATTURAZIONE"] == DBNull.Value ? "" : myreader["LOCALITA_FATTURAZIONE"].ToString();
                        Cl_Ordine.CAP_FATTURAZIONE = myreader["CAP_FATTURAZIONE"] == DBNull.Value ? "" : myreader["CAP_FATTURAZIONE"].ToString();
                        Cl_Ordine.PROVINCIA_FATTURAZIONE = myreader["PROVINCIA_FATTURAZIONE"] == DBNull.Value ? "" : myreader["PROVINCIA_FATTURAZIONE"].ToString();
                        Cl_Ordine.PIVA_FATTURAZIONE = myreader["PIVA_FATTURAZIONE"] == DBNull.Value ? "" : myreader["PIVA_FATTURAZIONE"].ToString();
                        Cl_Ordine.CF_FATTURAZIONE = myreader["CF_FATTURAZIONE"] == DBNull.Value ? "" : myreader["CF_FATTURAZIONE"].ToString();
                        Cl_Ordine.SCONTIPROMO = myreader["SCONTIPROMO"] == DBNull.Value ? 0 : Convert.ToDouble(myreader["SCONTIPROMO"].ToString());
                        Cl_Ordine.Rivalsaiva1 = myreader["Rivalsaiva1"] == DBNull.Value ? 0 : Convert.ToDouble(myreader["Rivalsaiva1"].ToString());
                        Cl_Ordine.Rivalsaiva2 = myreader["Rivalsaiva2"] == DBNull.Value ? 0 : Convert.ToDouble(myreader["Rivalsaiva2"].ToString());
                        Cl_Ordine.Rivalsaiva3 = myreader["Rivalsaiva3"] == DBNull.Value ? 0 : Convert.ToDouble(myreader["Rivalsaiva3"].ToString());
                        Cl_Ordine.Rivalsaiva4 = myreader["Rivalsaiva4"] == DBNull.Value ? 0 : Convert.ToDouble(myreader["Rivalsaiva4"].ToString());
                        Cl_Ordine.Caricato = myreader["Caricato"] == DBNull.Value ? "" : myreader["Caricato"].ToString();
                        Cl_Ordine.Annullato = myreader["Annullato"] == DBNull.Value ? "" : myreader["Annullato"].ToString();
                        Cl_Ordine.NumeroOrdRif = myreader["NumeroOrdRif"] == DBNull.Value ? "" : myreader["NumeroOrdRif"].ToString().Trim();
                        // A NULL DataOrdRif becomes DateTime.MinValue. Text that
                        // Convert.ToDateTime cannot parse throws.
                        Cl_Ordine.DataOrdRif = (myreader["DataOrdRif"] == DBNull.Value) ? DateTime.MinValue : Convert.ToDateTime(myreader["DataOrdRif"].ToString());
                        Cl_Ordine.TOTSCONTI = (myreader["TOTSCONTI"] == DBNull.Value) ? 0 : Convert.ToDouble(myreader["TOTSCONTI"].ToString());

                        // NULL maps to "0" here, so a NULL NumeroDocumento leaves MyDoc.Numero at
                        // 1 but numerodocumento at "0".
                        Cl_Ordine.numerodocumento = (myreader["NumeroDocumento"] == DBNull.Value) ? "0" : myreader["NumeroDocumento"].ToString();

                        // Takes the billing code Cl_Cliente holds before this load, replacing the
                        // column value read earlier. Cl_Cliente.ClienteFatturazione is refreshed
                        // from the row only a few lines later, so reordering these steps changes
                        // which code the order keeps.
                        Cl_Ordine.CLIENTE_FATTURA = Cl_Cliente.ClienteFatturazione;
                        // Customer fields are trimmed, unlike most order fields above, so values
                        // come back without surrounding blanks.
                        Cl_Cliente.Nome = myreader["Nome_Cliente1"] == DBNull.Value ? "" : myreader["Nome_Cliente1"].ToString().Trim();
                        Cl_Cliente.Nome2 = myreader["Nome_Cliente2"] == DBNull.Value ? "" : myreader["Nome_Cliente2"].ToString().Trim();
                        Cl_Cliente.Indirizzo = myreader["Indirizzo"] == DBNull.Value ? "" : myreader["Indirizzo"].ToString().Trim();
                        Cl_Cliente.Localita = myreader["Localita"] == DBNull.Value ? "" : myreader["Localita"].ToString().Trim();
                        Cl_Cliente.Cap = myreader["cap"] == DBNull.Value ? "" : myreader["cap"].ToString().Trim(); ;
                        Cl_Cliente.Provincia = myreader["Provincia"] == DBNull.Value ? "" : myreader["Provincia"].ToString().Trim(); ;
                        Cl_Cliente.ClienteFatturazione = myreader["CLIENTE_FATTURA"] == DBNull.Value ? "" : myreader["CLIENTE_FATTURA"].ToString().Trim();
                        Cl_Cliente.NomeFatturazione = myreader["NOME_FATTURAZIONE"] == DBNull.Value ? "" : myreader["NOME_FATTURAZIONE"].ToString().Trim();
                        Cl_Cliente.Nome2_Fat = myreader["NOME_FATTURAZIONE2"] == DBNull.Value ? "" : myreader["NOME_FATTURAZIONE2"].ToString().Trim();
                        Cl_Cliente.IndirizzoFatturazione = myreader["Indirizzo_Fatturazione"] == DBNull.Value ? "" : myreader["Indirizzo_Fatturazione"].ToString().Trim();
                        Cl_Cliente.CittaFatturazione = myreader["LOCALITA_Fatturazione"] == DBNull.Value ? "" : myreader["LOCALITA_Fatturazione"].ToString().Trim();
                        Cl_Cliente.ProvinciaFatturazione = myreader["Provincia_Fatturazione"] == DBNull.Value ? "" : myreader["Provincia_Fatturazione"].ToString().Trim(); ;
                        Cl_Cliente.Cap_Fat = myreader["cap_Fatturazione"] == DBNull.Value ? "" : myreader["cap_Fatturazione"].ToString().Trim(); ;
                        Cl_Cliente.PivaFatturazione = myreader["PIVA_Fatturazione"] == DBNull.Value ? "" : myreader["PIVA_Fatturazione"].ToString().Trim();
                    }
                    // Closes the header reader so the shared mycommand can run the statements that
                    // follow on the same connection.
                    myreader.Close();
                    // Outside recovery, the TEMP_ line tables are rebuilt from the saved order. In
                    // recovery they are left untouched and read as they are by the line pass.
                    if (Recupero != true)
                    {
                        // Failures while clearing and copying lines are swallowed, so an error
                        // here does not stop the method and the temp table keeps whatever state it
                        // reached.
                        mycommand.CommandText = "DELETE FROM TEMP_Righe_Ordini ";
                        try { mycommand.ExecuteNonQuery(); } catch (Exception ex) { }
                        if (storico)
                        {
                            // INSERT ... SELECT * without a column list copies by position, so
                            // TEMP_Righe_Ordini and the source table need the same columns in the
                            // same order. The same rule holds for the lot tables.
                            mycommand.CommandText = @"INSERT INTO TEMP_Righe_Ordini   SELECT * FROM Righe_Ordini_Sto where numeroordine=@NumeroOrdine";
                        }
                        else
                        {
                            mycommand.CommandText = @"INSERT INTO TEMP_Righe_Ordini   SELECT * FROM Righe_Ordini where numeroordine=@NumeroOrdine";
                        }
                        try { mycommand.ExecuteNonQuery(); } catch { }

                        mycommand.CommandText = "DELETE FROM TEMP_Righe_Ordini_LOTTI ";
                        // This delete is not wrapped in a try, so an error here propagates to the
                        // caller, unlike the other temp-table statements.
                        mycommand.ExecuteNonQuery();
                        if (storico)
                        {
                            mycommand.CommandText = @"INSERT INTO TEMP_Righe_Ordini_LOTTI   SELECT * FROM Righe_Ordini_LOTTI_Sto where numeroordine=@NumeroOrdine";
                        }
                        else
                        {
                            mycommand.CommandText = @"INSERT INTO TEMP_Righe_Ordini_LOTTI   SELECT * FROM Righe_Ordini_LOTTI where numeroordine=@NumeroOrdine";
                        }
                        try { mycommand.ExecuteNonQuery(); } catch { }

                        // TEMP_Testata_Ordine is emptied but not refilled; only the line and lot
                        // tables receive copies of the loaded order.
                        mycommand.CommandText = "DELETE FROM TEMP_Testata_Ordine ";
                        try { mycommand.ExecuteNonQuery(); } catch { }
                    }
                    mycommand.Parameters.Clear();
                    try { Cl_Ordine.Nota_Ordine = myreader["Nota"].ToString(); } catch { };
                    try { Cl_Ordine.Tipo_Nota = Convert.ToInt32(myreader["Tiponota"].ToString()); } catch { };
                    try
                    {
                        Cl_Ordine.numerocons = myreader["NUMERO_CONSEGNA"].ToString(); string z = Cl_Ordine.numerocons;
                    }
                    catch { };
                    try { Cl_Ordine.vettore = myreader["Vettore"].ToString(); Cl_Ordine.NumSeq = myreader["mionumcons"].ToString(); Cl_Ordine.numerogiro = myreader["miazonacons"].ToString(); } catch { };
                    // The line pass runs only for current and recovered orders. Archived orders
                    // are copied to the temp tables, but their discounts and budget entries are
                    // not touched.
                    if (storico != true)
                    {
                        // Reads every row of TEMP_Righe_Ordini; outside recovery these are exactly
                        // the rows copied above for this order.
                        mycommand.CommandText = "select * from TEMP_Righe_Ordini";
                        mycommand.CommandType = CommandType.Text;
                        SqliteDataReader myreader2 = mycommand.ExecuteReader();
                        while (myreader2.Read())
                        {
                            if (myreader2["codicesconto"] != null)
                            {
                                // The ordered quantity falls back to 0 when missing or not
                                // numeric. It is passed with the row's discount code to
                                // F_Recupera_Ordine_QtaSCQuantita, which applies that quantity to
                                // the discount.
                                try { Quantita_Ordinata = Convert.ToDouble(myreader2["Quantita_Ordine"].ToString()); }
                                catch { Quantita_Ordinata = 0; }
                                F_Recupera_Ordine_QtaSCQuantita(myreader2["codicesconto"].ToString(), Quantita_Ordinata);
                            }
                            // Lines whose catbors matches no CATPRODOTTO entry are skipped. When
                            // several entries match, only the first one is updated, because each
                            // lookup uses First().
                            if (Cl_Ordine.myList_Borsellino.Where(ee => ee.CATPRODOTTO == myreader2["catbors"].ToString()).Count() > 0)
                            {
                                if (Cl_Ordine.myList_Borsellino.Where(ee => ee.CATPRODOTTO == myreader2["catbors"].ToString()).First() != null)
                                {
                                    // Each consumption value falls back to 0 when missing or
                                    // unparsable, so a bad column adds nothing rather than
                                    // aborting the loop.
                                    try { Qta_Tot_Fat = Convert.ToDouble(myreader2["ConsFatturato"].ToString()); }
                                    catch { Qta_Tot_Fat = 0; }
                                    try { Qta_Tot_Fat_old = Convert.ToDouble(myreader2["ConsFatturato_old"].ToString()); }
                                    catch { Qta_Tot_Fat_old = 0; }
                                    try { Qta_Tot_Omaggi = Convert.ToDouble(myreader2["ConsOmaggi"].ToString()); }
                                    catch { Qta_Tot_Omaggi = 0; }
                                    try { Qta_Tot_Omaggi_old = Convert.ToDouble(myreader2["ConsOmaggi_old"].ToString()); }
                                    catch { Qta_Tot_Omaggi_old = 0; }

                                    // Each line adds its invoiced and free quantities to the
                                    // SPESO_ running totals and subtracts the same amounts from
                                    // the remaining CONSFATTURATO and CONSOMAGGI; the _old values
                                    // only add to the _OLD totals. Example: an entry at
                                    // CONSFATTURATO 100 and SPESO_FAT_ORD 0, with lines of
                                    // ConsFatturato 10 and 5, ends at SPESO_FAT_ORD 15 and
                                    // CONSFATTURATO 85. Amounts accumulate on the entries'
                                    // existing values, so running this twice without resetting
                                    // them counts the lines twice.
                                    Cl_Ordine.myList_Borsellino.Where(ee => ee.CATPRODOTTO == myreader2["catbors"].ToString()).First().SPESO_FAT_ORD = Cl_Ordine.myList_Borsellino.Where(ee => ee.CATPRODOTTO == myreader2["catbors"].ToString()).First().SPESO_FAT_ORD + Qta_Tot_Fat;
                                    Cl_Ordine.myList_Borsellino.Where(ee => ee.CATPRODOTTO == myreader2["catbors"].ToString()).First().SPESO_FAT_ORD_OLD = Cl_Ordine.myList_Borsellino.Where(ee => ee.CATPRODOTTO == myreader2["catbors"].ToString()).First().SPESO_FAT_ORD_OLD + Qta_Tot_Fat_old;
                                    Cl_Ordine.myList_Borsellino.Where(ee => ee.CATPRODOTTO == myreader2["catbors"].ToString()).First().CONSFATTURATO = Cl_Ordine.myList_Borsellino.Where(ee => ee.CATPRODOTTO == myreader2["catbors"].ToString()).First().CONSFATTURATO - Qta_Tot_Fat;
                                    Cl_Ordine.myList_Borsellino.Where(ee => ee.CATPRODOTTO == myreader2["catbors"].ToString()).First().SPESO_OMA_ORD = Cl_Ordine.myList_Borsellino.Where(ee => ee.CATPRODOTTO == myreader2["catbors"].ToString()).First().SPESO_OMA_ORD + Qta_Tot_Omaggi;
                                    Cl_Ordine.myList_Borsellino.Where(ee => ee.CATPRODOTTO == myreader2["catbors"].ToString()).First().SPESO_OMA_ORD_OLD = Cl_Ordine.myList_Borsellino.Where(ee => ee.CATPRODOTTO == myreader2["catbors"].ToString()).First().SPESO_OMA_ORD_OLD + Qta_Tot_Omaggi_old;
                                    Cl_Ordine.myList_Borsellino.Where(ee => ee.CATPRODOTTO == myreader2["catbors"].ToString()).First().CONSOMAGGI = Cl_Ordine.myList_Borsellino.Where(ee => ee.CATPRODOTTO == myreader2["catbors"].ToString()).First().CONSOMAGGI - Qta_Tot_Omaggi;

                                }
                            }
                        }


                        // Closes the line reader so the shared mycommand is free for later
                        // statements.
                        myreader2.Close();
                    }
                }
            }
        }
    }
}
