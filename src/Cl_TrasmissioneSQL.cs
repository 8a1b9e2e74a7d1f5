/*
 * Turns rows of ADO.NET DataTables into the app's record objects, one static mapper per record
 * type. Each mapper reads named columns and swaps DBNull for a fixed default. Numbers and dates
 * are converted by calling ToString and then Convert, so parsing follows the current culture. A
 * column absent from the row's table makes the indexer throw, and text that does not parse makes
 * Convert throw. Several mappers branch on the application-wide flags in Cl_Applicazione. The
 * agent mapper also reads the local SQLite TERMINALTENTATA table through the shared
 * MyDatabase.mycommand and may replace the shared myterm field, so its calls have side effects
 * beyond the returned object.
 */
using System;
using System.Data;
using System.IO;
using Android.Bluetooth;
using Android.Content;
using Android.Database;
using Android.OS;
using Android.Runtime;
using Android.Text;
using Android.Views;
using Android.Widget;
using IxteNia.GestioneApplicazione;
using Mono.Data.Sqlite;
using Newtonsoft.Json;
using Rebex.Net;
using static Newtonsoft.Json.JsonConvert; // Static import of JsonConvert
using Environment = System.Environment;
using Exception = System.Exception;
using FileAccess = System.IO.FileAccess;
using FileShare = System.IO.FileShare;
using Ftp = Rebex.Net.Ftp;
using StreamReader = System.IO.StreamReader;

namespace IxteNia
{
    public partial class Cl_TrasmissioneSQL : IDisposable
    {
        /// <summary>
        /// Maps a box-to-piece article pairing. A null piece count becomes 1 rather than 0, so the
        /// record still pairs one piece with one box.
        /// </summary>
        private static SIAARTICOLIBOX F_record_Row_SIAARTICOLIBOX(DataRow dtrow)
        {
            SIAARTICOLIBOX myrow = new SIAARTICOLIBOX();
            myrow.CodiceArticoloBox = (dtrow["CodiceArticoloBox"] == DBNull.Value) ? "" : dtrow["CodiceArticoloBox"].ToString().Trim();
            myrow.CodiceArticoloPezzo = (dtrow["CodiceArticoloPezzo"] == DBNull.Value) ? "" : dtrow["CodiceArticoloPezzo"].ToString().Trim();
            myrow.NumeroPezziperBox = dtrow["NumeroPezziperBox"] == DBNull.Value ? 1 : Convert.ToDouble(dtrow["NumeroPezziperBox"].ToString());
            return myrow;
        }

        /// <summary>
        /// Builds a document header. Null dates become DateTime.MinValue and null amounts become 0.
        /// TOTALE is computed here and never read from the row: IVA 22 and Imponibile 100 give
        /// TOTALE 122.
        /// </summary>
        private static Testata_Documenti F_record_Row_TestataDocumenti(DataRow dtrow)
        {

            Testata_Documenti myrow = new Testata_Documenti();
            myrow.ANNO = (dtrow["ANNO"] != DBNull.Value) ? dtrow["ANNO"].ToString().Trim() : "";
            myrow.Cliente = (dtrow["Cliente"] != DBNull.Value) ? dtrow["Cliente"].ToString().Trim() : "";
            myrow.Codice_Agente = (dtrow["Codice_Agente"] != DBNull.Value) ? dtrow["Codice_Agente"].ToString().Trim() : "";
            myrow.Data_Consegna = (dtrow["Data_Consegna"] != DBNull.Value) ? Convert.ToDateTime(dtrow["Data_Consegna"].ToString()) : DateTime.MinValue;
            myrow.Data_Documento = (dtrow["Data_Documento"] != DBNull.Value) ? Convert.ToDateTime(dtrow["Data_Documento"].ToString()) : DateTime.MinValue;
            myrow.Data_Fattura = (dtrow["Data_Fattura"] != DBNull.Value) ? Convert.ToDateTime(dtrow["Data_Fattura"].ToString()) : DateTime.MinValue;
            myrow.Nota = (dtrow["Nota"] != DBNull.Value) ? dtrow["Nota"].ToString().Trim() : "";
            myrow.NumeroDocumento = (dtrow["NumeroDocumento"] != DBNull.Value) ? dtrow["NumeroDocumento"].ToString().Trim() : "";
            myrow.NumeroFattura = (dtrow["NumeroFattura"] != DBNull.Value) ? dtrow["NumeroFattura"].ToString().Trim() : "";
            // Unlike the other text fields, TipoDocumento is not trimmed, so padded values keep
            // their spaces.
            myrow.TipoDocumento = (dtrow["TipoDocumento"] != DBNull.Value) ? dtrow["TipoDocumento"].ToString() : "";
            myrow.IVA = (dtrow["IVA"] != DBNull.Value) ? Convert.ToDouble(dtrow["IVA"].ToString()) : 0;


            myrow.Imponibile = (dtrow["Imponibile"] != DBNull.Value) ? Convert.ToDouble(dtrow["Imponibile"].ToString()) : 0;
            myrow.TOTALE = myrow.IVA + myrow.Imponibile;
            // The TOTCAUZIONIE column is only read under the Briravan flag, so only then must the
            // source table contain it.
            if (Cl_Applicazione.Briravan)
                myrow.TotCauzioniE = (dtrow["TOTCAUZIONIE"] != DBNull.Value) ? Convert.ToDouble(dtrow["TOTCAUZIONIE"].ToString()) : 0;

            return myrow;
        }

        /// <summary>
        /// Builds a purchase-history record from a document line. Only the first purchase slot is
        /// filled from the row, and slots 2 to 4 are reset to empty values.
        /// </summary>
        private static STORICO F_record_Row_StoricoR(DataRow dtrow)
        {
            STORICO myrow = new STORICO();
            myrow.Cliente = (dtrow["cliente"] != DBNull.Value) ? dtrow["cliente"].ToString() : "";
            myrow.Articolo = (dtrow["Codice_Articolo"] != DBNull.Value) ? dtrow["Codice_Articolo"].ToString().Trim() : "";
            myrow.DataAcquisto = (dtrow["Data_Documento"] != DBNull.Value) ? Convert.ToDateTime(dtrow["Data_Documento"].ToString()) : DateTime.MinValue;
            myrow.QtaVenduta = 0;
            myrow.UnitaVendita = "";
            myrow.Omaggi = 0;
            myrow.UvOma = "";

            // These reads overwrite the defaults set just above. A null UV becomes "U" rather than
            // an empty string.
            myrow.QtaVenduta = (dtrow["Quantita"] != DBNull.Value) ? Convert.ToDouble(dtrow["Quantita"].ToString()) : 0;
            myrow.UnitaVendita = (dtrow["UV"] != DBNull.Value) ? dtrow["UV"].ToString() : "U";
            myrow.Prezzo = (dtrow["Prezzo"] != DBNull.Value) ? Convert.ToDouble(dtrow["Prezzo"].ToString()) : 0;
            myrow.ScontoP1 = (dtrow["ScontoP1"] != DBNull.Value) ? Convert.ToDouble(dtrow["ScontoP1"].ToString()) : 0;
            myrow.ScontoP2 = (dtrow["ScontoP2"] != DBNull.Value) ? Convert.ToDouble(dtrow["ScontoP2"].ToString()) : 0;
            myrow.Omaggi = 0;
            myrow.UvOma = "";
            // Omaggi was just set to 0, so this test depends only on the quantity. A row whose
            // quantity is 0 or null is stored with quantity 1.
            if (myrow.QtaVenduta == 0 && myrow.Omaggi == 0)
                myrow.QtaVenduta = 1;

            // Clears the second history slot so no stale values remain in it.
            myrow.DataAcquisto2 = DateTime.MinValue;
            myrow.QtaVenduta2 = 0;
            myrow.UnitaVendita2 = "";
            myrow.Prezzo2 = 0;
            myrow.ScontoP12 = 0;
            myrow.ScontoP22 = 0;
            myrow.ScontoP32 = 0;
            myrow.ScontoP42 = 0;
            myrow.ScontoP52 = 0;
            myrow.Omaggi2 = 0;
            myrow.UvOma2 = "";


            // Third slot, reset the same way as the second.
            myrow.DataAcquisto3 = DateTime.MinValue;

            myrow.Prezzo3 = 0;
            myrow.ScontoP13 = 0;
            myrow.ScontoP23 = 0;
            myrow.ScontoP33 = 0;
            myrow.ScontoP43 = 0;
            myrow.ScontoP53 = 0;
            myrow.Omaggi3 = 0;
            myrow.UvOma3 = "";


            // Fourth slot, reset the same way.
            myrow.DataAcquisto4 = DateTime.MinValue;

            myrow.Prezzo4 = 0;
            myrow.ScontoP14 = 0;
            myrow.ScontoP24 = 0;
            myrow.ScontoP34 = 0;
            myrow.ScontoP44 = 0;
            myrow.ScontoP54 = 0;
            myrow.Omaggi4 = 0;

            return myrow;
        }

        /// <summary>
        /// Maps a maximum-discount row. The ARTICOLO column goes to Codice and UBICAZIONE goes to
        /// Listino. Sconto_max is trimmed before conversion, and null gives 0.
        /// </summary>
        private static MASSIMI_SCONTI F_record_Row_Sconti_Massimi(DataRow dtrow)
        {
            MASSIMI_SCONTI myrow = new MASSIMI_SCONTI();
            myrow.Codice = (dtrow["ARTICOLO"] != DBNull.Value) ? dtrow["ARTICOLO"].ToString().Trim() : "";
            myrow.Listino = (dtrow["UBICAZIONE"] != DBNull.Value) ? dtrow["UBICAZIONE"].ToString().Trim() : "";
            myrow.Scontomax = (dtrow["Sconto_max"] != DBNull.Value) ? Convert.ToDouble(dtrow["Sconto_max"].ToString().Trim()) : 0;
            return myrow;
        }

        /// <summary>
        /// Builds a document line and derives some fields from the row rather than reading them.
        /// </summary>
        private static Righe_Documenti F_record_Row_RigheDocumenti(DataRow dtrow)
        {
            Righe_Documenti myrow = new Righe_Documenti();
            myrow.ANNO = (dtrow["ANNO"] != DBNull.Value) ? dtrow["ANNO"].ToString().Trim() : "";
            myrow.Cliente = (dtrow["cliente"] != DBNull.Value) ? dtrow["cliente"].ToString().Trim() : "";
            myrow.Codice_Articolo = (dtrow["Codice_Articolo"] != DBNull.Value) ? dtrow["Codice_Articolo"].ToString().Trim() : "";
            // Article codes longer than 15 characters are cut to their first 15, so an
            // 18-character code keeps only its leading 15.
            if (myrow.Codice_Articolo.Length > 15) myrow.Codice_Articolo = myrow.Codice_Articolo.Substring(0, 15);
            myrow.Data_Documento = (dtrow["Data_Documento"] != DBNull.Value) ? Convert.ToDateTime(dtrow["Data_Documento"].ToString()) : DateTime.MinValue;
            myrow.Descrizione_Articolo = (dtrow["Descrizione_Articolo"] != DBNull.Value) ? dtrow["Descrizione_Articolo"].ToString().Trim() : "";
            myrow.NumeroDocumento = (dtrow["NumeroDocumento"] != DBNull.Value) ? dtrow["NumeroDocumento"].ToString().Trim() : "";




            // MESE comes from the document date as two digits, so March gives "03". A null date
            // becomes MinValue, whose month is January, giving "01".
            myrow.MESE = myrow.Data_Documento.Month.ToString().PadLeft(2, '0');
            myrow.IVA = (dtrow["IVA"] != DBNull.Value) ? Convert.ToDouble(dtrow["IVA"].ToString()) : 0;
            myrow.Imponibile = (dtrow["Imponibile"] != DBNull.Value) ? Convert.ToDouble(dtrow["Imponibile"].ToString()) : 0;
            myrow.NumeroRiga = (dtrow["NumeroRiga"] != DBNull.Value) ? Convert.ToInt32(dtrow["NumeroRiga"].ToString()) : 0;
            myrow.Prezzo = (dtrow["Prezzo"] != DBNull.Value) ? Convert.ToDouble(dtrow["Prezzo"].ToString()) : 0;
            myrow.QtaPeso = (dtrow["QtaPeso"] != DBNull.Value) ? Convert.ToDouble(dtrow["QtaPeso"].ToString()) : 0;
            myrow.Quantita = (dtrow["Quantita"] != DBNull.Value) ? Convert.ToDouble(dtrow["Quantita"].ToString()) : 0;
            // QxC is parsed as an integer and defaults to 1 when null. Text with a decimal part
            // makes Convert.ToInt32 throw.
            myrow.QxC = (dtrow["QxC"] != DBNull.Value) ? Convert.ToInt32(dtrow["QxC"].ToString()) : 1;
            myrow.scontoP1 = (dtrow["scontoP1"] != DBNull.Value) ? Convert.ToDouble(dtrow["scontoP1"].ToString()) : 0;
            myrow.scontoP2 = (dtrow["scontoP2"] != DBNull.Value) ? Convert.ToDouble(dtrow["scontoP2"].ToString()) : 0;
            myrow.Totale = (dtrow["Totale"] != DBNull.Value) ? Convert.ToDouble(dtrow["Totale"].ToString()) : 0;
            myrow.UV = (dtrow["UV"] != DBNull.Value) ? dtrow["UV"].ToString() : "";
            myrow.Omaggio = (dtrow["Omaggio"] != DBNull.Value) ? dtrow["Omaggio"].ToString() : "";

            // Under Briravan, a line sold by KG whose PesoPezzo is above 1 has its quantity turned
            // from weight into whole pieces.
            if (Cl_Applicazione.Briravan)
            {
                myrow.PesoPezzo = (dtrow["PesoPezzo"] != DBNull.Value) ? Convert.ToDouble(dtrow["PesoPezzo"].ToString()) : 1;
                if (myrow.UV == "KG" && myrow.PesoPezzo > 1)
                {
                    // The division is done in decimal and truncated. Quantita 10.5 with PesoPezzo
                    // 2 gives 5.25, stored as 5.
                    myrow.Quantita = (double)Math.Truncate((decimal)myrow.Quantita / (decimal)myrow.PesoPezzo);
                    // A result below one piece is raised to 1. For example, 1.5 KG with PesoPezzo
                    // 2 truncates to 0 and becomes 1.
                    if (myrow.Quantita < 1) myrow.Quantita = 1;
                }
            }
            return myrow;
        }

        /// <summary>
        /// Maps a record with a validity window. A missing AL becomes today plus 100 days and a
        /// missing Dal becomes today minus 100 days, so the default window spans today.
        /// </summary>
        private static SIAPRETES F_record_Row_SiaPretes(DataRow dtrow)
        {
            SIAPRETES myrow = new SIAPRETES();
            myrow.Al = (dtrow["AL"] != DBNull.Value) ? Convert.ToDateTime(dtrow["AL"].ToString()) : DateTime.Today.AddDays(+100);
            myrow.DAL = (dtrow["Dal"] != DBNull.Value) ? Convert.ToDateTime(dtrow["Dal"].ToString()) : DateTime.Today.AddDays(-100);
            myrow.ID = (dtrow["ID"] != DBNull.Value) ? dtrow["ID"].ToString().Trim() : "";
            myrow.DESCRIZIONE = (dtrow["DESCRIZIONE"] != DBNull.Value) ? dtrow["DESCRIZIONE"].ToString().Trim() : "";
            return myrow;
        }

        /// <summary>
        /// Builds a SIABORS record. Only four values come from the row: Saldobancaprenot goes to
        /// CONSFATTURATO and Saldobanca goes to FATTURATO.
        /// </summary>
        private static SIABORS F_record_Row_SiaBors(DataRow dtrow)
        {
            SIABORS myrow = new SIABORS();
            myrow.ABILITA_OMA = "N";
            myrow.ABILITA_SC = "S";
            // The year and month are taken from the device date at mapping time, not from the row.
            // In July, MESE becomes "07".
            myrow.ANNO = DateTime.Today.Year.ToString();
            myrow.CATCLIENTE = "01";
            myrow.CATPRODOTTO = "01";
            myrow.CONSFATTURATO = (dtrow["Saldobancaprenot"] != DBNull.Value) ? Convert.ToDouble(dtrow["Saldobancaprenot"].ToString()) : 0;
            myrow.BUDGETFATTURATO = 0;
            myrow.CONSOMAGGI = (dtrow["CONSOMAGGI"] != DBNull.Value) ? Convert.ToDouble(dtrow["CONSOMAGGI"].ToString()) : 0;
            myrow.FATTURATO = (dtrow["Saldobanca"] != DBNull.Value) ? Convert.ToDouble(dtrow["Saldobanca"].ToString()) : 0;
            myrow.MESE = DateTime.Today.Month.ToString().PadLeft(2, '0');
            myrow.OMAGGI = (dtrow["OMAGGI"] != DBNull.Value) ? Convert.ToDouble(dtrow["OMAGGI"].ToString()) : 0;
            return myrow;
        }

        /// <summary>
        /// Maps a visit-route entry. A null GIORNO becomes 7 and a null PROGRESSIVO becomes 1.
        /// Non-integer text in either column throws.
        /// </summary>
        private static GIRVIS F_record_Row_Girvis(DataRow dtrow)
        {
            GIRVIS mygiro = new GIRVIS();
            mygiro.CLIENTE = (dtrow["CLIENTE"] != DBNull.Value) ? dtrow["CLIENTE"].ToString().Trim() : "";
            mygiro.GIORNO = (dtrow["GIORNO"] != DBNull.Value) ? Convert.ToInt32(dtrow["GIORNO"].ToString().Trim()) : 7;
            mygiro.PROGRESSIVO = (dtrow["PROGRESSIVO"] != DBNull.Value) ? Convert.ToInt32(dtrow["PROGRESSIVO"].ToString().Trim()) : 1;
            return mygiro;
        }

        /// <summary>
        /// Maps a discount row into SCONTI. Only the first discount is filled, from the Sconto
        /// column, and the other discounts and the price are zeroed.
        /// </summary>
        private static SCONTI F_record_Row_BancaSconti(DataRow dtrow)
        {
            SCONTI myrow = new SCONTI();
            myrow.Tipo = (dtrow["TipoOrdine"] != DBNull.Value) ? dtrow["TipoOrdine"].ToString().Trim() : "";
            myrow.Gruppo = (dtrow["Codicelistino"] != DBNull.Value) ? dtrow["Codicelistino"].ToString().Trim() : "";
            myrow.Codicearticolo = (dtrow["Codicearticolo"] != DBNull.Value) ? dtrow["Codicearticolo"].ToString().Trim() : "";


            // A null DAL becomes MinValue and a null AL becomes MaxValue, so a row without dates
            // has an unbounded validity range.
            myrow.DataInizio = (dtrow["DAL"] != DBNull.Value) ? Convert.ToDateTime(dtrow["DAL"].ToString()) : DateTime.MinValue;
            myrow.DataFine = (dtrow["AL"] != DBNull.Value) ? Convert.ToDateTime(dtrow["AL"].ToString()) : DateTime.MaxValue;

            myrow.Flagnetto = "";
            myrow.Prezzo = 0;
            myrow.ScontoP1 = (dtrow["Sconto"] != DBNull.Value) ? Convert.ToDouble(dtrow["Sconto"].ToString()) : 0;
            myrow.ScontoP2 = 0;
            myrow.ScontoP3 = 0;
            myrow.ScontoP4 = 0;

            return myrow;
        }

        private static SIAGAMMA F_record_Row_Gamme(DataRow dtrow)
        {
            SIAGAMMA mygamma = new SIAGAMMA();
            mygamma.ARTICOLO = (dtrow["Articolo"] != DBNull.Value) ? dtrow["Articolo"].ToString().Trim() : "";
            // CodiceGamma is not trimmed, unlike ARTICOLO.
            mygamma.CodiceGamma = (dtrow["CODICEGAMMA"] != DBNull.Value) ? dtrow["CODICEGAMMA"].ToString() : "";


            return mygamma;
        }

        /// <summary>
        /// Maps an agent row. TERMINALE starts equal to the agent code and is replaced by
        /// CodiceTerminale under the Briravan, Maestrale or Watt flags.
        /// </summary>
        private static AGENTI F_record_Row_Agenti(DataRow dtrow)
        {
            AGENTI myrow = new AGENTI();

            myrow.CODICE = (dtrow["Codice"] != DBNull.Value) ? dtrow["Codice"].ToString().Trim() : "";
            myrow.NOME_AGENTE = (dtrow["Nome_agente"] != DBNull.Value) ? dtrow["Nome_agente"].ToString().Trim() : "";
            myrow.TERMINALE = myrow.CODICE;
            myrow.LISTINO_BASE = (dtrow["Listino_Base"] != DBNull.Value) ? dtrow["Listino_Base"].ToString().Trim() : "";
            myrow.TIPOSCONTO1 = (dtrow["TIPOSCONTO1"] != DBNull.Value) ? dtrow["TIPOSCONTO1"].ToString().Trim() : "";
            // A "%" or blank discount type is normalised to "P". The same rule is applied to all
            // four types.
            if (myrow.TIPOSCONTO1 == "%" || myrow.TIPOSCONTO1.Trim() == "") myrow.TIPOSCONTO1 = "P";
            myrow.TIPOSCONTO2 = (dtrow["TIPOSCONTO2"] != DBNull.Value) ? dtrow["TIPOSCONTO2"].ToString().Trim() : "";
            if (myrow.TIPOSCONTO2 == "%" || myrow.TIPOSCONTO2.Trim() == "") myrow.TIPOSCONTO2 = "P";
            myrow.TIPOSCONTO3 = (dtrow["TIPOSCONTO3"] != DBNull.Value) ? dtrow["TIPOSCONTO3"].ToString().Trim() : "";
            if (myrow.TIPOSCONTO3 == "%" || myrow.TIPOSCONTO3.Trim() == "") myrow.TIPOSCONTO3 = "P";
            myrow.TIPOSCONTO4 = (dtrow["TIPOSCONTO4"] != DBNull.Value) ? dtrow["TIPOSCONTO4"].ToString().Trim() : "";
            if (myrow.TIPOSCONTO4 == "%" || myrow.TIPOSCONTO4.Trim() == "") myrow.TIPOSCONTO4 = "P";
            // These counters hold the local values from TERMINALTENTATA. They stay 0 when that
            // table has no rows.
            int numeroddt = 0;
            int numerofat = 0;
            int numeroreso = 0;
            int numeroresocliente = 0;
            int numerocor = 0;
            int numeronc = 0;
            int numerocar = 0;
            int numeroxe = 0;
            string sezionaleddt = "";


            // This overwrites the CommandText of the shared MyDatabase.mycommand, so any earlier
            // text set on that command is replaced. Only the first row of the result is read.
            MyDatabase.mycommand.CommandText = "SELECT * FROM TERMINALTENTATA";
            SqliteDataReader myreadterm = MyDatabase.mycommand.ExecuteReader();
            if (myreadterm.Read())

            {
                numeroddt = (myreadterm["Numero_DDT"] != DBNull.Value) ? Convert.ToInt32(myreadterm["Numero_DDT"].ToString()) : 0;
                numerofat = (myreadterm["Numero_FAT"] != DBNull.Value) ? Convert.ToInt32(myreadterm["Numero_FAT"].ToString()) : 0;
                numeroreso = (myreadterm["Numero_Reso_Mag"] != DBNull.Value) ? Convert.ToInt32(myreadterm["Numero_Reso_Mag"].ToString()) : 0;
                numeroresocliente = (myreadterm["Numero_Reso_Cliente"] != DBNull.Value) ? Convert.ToInt32(myreadterm["Numero_Reso_Cliente"].ToString()) : 0;
                numeronc = (myreadterm["NumeroNC"] != DBNull.Value) ? Convert.ToInt32(myreadterm["NumeroNC"].ToString()) : 0;
                numerocar = (myreadterm["Numero_CAR"] != DBNull.Value) ? Convert.ToInt32(myreadterm["Numero_CAR"].ToString()) : 0;
                numeroxe = (myreadterm["Numero_XE"] != DBNull.Value) ? Convert.ToInt32(myreadterm["Numero_XE"].ToString()) : 0;
                numerocor = (myreadterm["UltimoCorrisp"] != DBNull.Value) ? Convert.ToInt32(myreadterm["UltimoCorrisp"].ToString()) : 0;
                sezionaleddt = (myreadterm["Sezionale_DDT"] != DBNull.Value) ? myreadterm["Sezionale_DDT"].ToString().Trim() : "";

            }

            // The reader is closed before the command can be reused. myterm is cleared on every
            // call, so the current agent's terminal settings remain only until the next call of
            // this method.
            myreadterm.Close();
            myterm = null;
            if (Cl_Applicazione.Briravan || Cl_Applicazione.Interfaccia_Maestrale || Cl_Applicazione.Watt_Desktop)
            {
                myrow.TERMINALE = (dtrow["CodiceTerminale"] != DBNull.Value) ? dtrow["CodiceTerminale"].ToString().Trim() : "";
                myrow.Magazzino = (dtrow["Magazzino"] != DBNull.Value) ? dtrow["Magazzino"].ToString().Trim() : "";
                myrow.Filiale = (dtrow["Filiale"] != DBNull.Value) ? dtrow["Filiale"].ToString().Trim() : "";

                // Terminal settings are built only for the row whose code equals
                // Cl_Applicazione.Codicegente. Every other agent leaves myterm null.
                if (myrow.CODICE == Cl_Applicazione.Codicegente)
                {
                    myterm = new TERMINALTENTATA();

                    myterm.Sezionale_DDT = (dtrow["SezionaleDDT"] != DBNull.Value) ? dtrow["SezionaleDDT"].ToString().Trim() : "";
                    myterm.Sezionale_FAT = (dtrow["SezionaleFAT"] != DBNull.Value) ? dtrow["SezionaleFAT"].ToString().Trim() : "";
                    myterm.Sezionale_CAR = (dtrow["SezionaleCar"] != DBNull.Value) ? dtrow["SezionaleCar"].ToString().Trim() : "";
                    myterm.Sezionale_NC = (dtrow["SezionaleNC"] != DBNull.Value) ? dtrow["SezionaleNC"].ToString().Trim() : "";
                    myterm.Abilita_Tentata_Vendita = true;
                    myterm.Sezionale_Reso_Magazzino = (dtrow["SezionaleReso"] != DBNull.Value) ? dtrow["SezionaleReso"].ToString().Trim() : "";
                    myterm.Sezionale_Reso_Cliente = (dtrow["SezionaleResoClienti"] != DBNull.Value) ? dtrow["SezionaleResoClienti"].ToString().Trim() : "";
                    // For Maestrale and Watt, the document counters are copied from the local
                    // table rather than from the row.
                    if (Cl_Applicazione.Interfaccia_Maestrale || Cl_Applicazione.Watt_Desktop)
                    {
                        myterm.Sezionale_COR = (dtrow["Sezionale_Cor"] != DBNull.Value) ? dtrow["Sezionale_Cor"].ToString().Trim() : "";

                        // Under Watt, the receipt sectional is always the agent's own code,
                        // whatever Sezionale_Cor holds.
                        if (Cl_Applicazione.Watt_Desktop) myterm.Sezionale_COR = Cl_Applicazione.Codicegente;
                        myterm.Numero_DDT = numeroddt;
                        myterm.Numero_FAT = numerofat;
                        myterm.Numero_Reso_Mag = numeroreso;
                        myterm.Numero_Reso_Cliente = numeroresocliente;
                        myterm.NumeroNC = numeronc;
                        myterm.Numero_XE = numeroxe;
                        myterm.NumeroCorr = numerocor;

                        // With Gestioneconsegnatari enabled, all sectionals are set to the agent's
                        // code, overriding the values read above.
                        if (Cl_Applicazione.Gestioneconsegnatari)
                        {
                            myterm.Sezionale_DDT = Cl_Applicazione.Codicegente;
                            myterm.Sezionale_FAT = Cl_Applicazione.Codicegente;
                            myterm.Sezionale_CAR = Cl_Applicazione.Codicegente;
                            myterm.Sezionale_NC = Cl_Applicazione.Codicegente;
                            myterm.Sezionale_Reso_Magazzino = Cl_Applicazione.Codicegente;
                            myterm.Sezionale_Reso_Cliente = Cl_Applicazione.Codicegente;
                            myterm.Sezionale_COR = Cl_Applicazione.Codicegente;


                        }

                    }

                    // For Briravan and Watt, each counter keeps the larger of the local value and
                    // the row's value. With a local DDT of 120, a row value of 118 keeps 120 and a
                    // row value of 125 gives 125. Blank or null row values count as 0, so the
                    // local value wins.
                    if (!Cl_Applicazione.Interfaccia_Maestrale)
                    {
                        if (Cl_Applicazione.Briravan)
                            myterm.Numero_DDT = numeroddt;
                        int valoretmp = (dtrow["NumeroDDT"] != DBNull.Value) ? ((dtrow["NumeroDDT"].ToString().Trim() == "") ? 0 : Convert.ToInt32(dtrow["NumeroDDT"].ToString().Trim())) : 0;
                        if (valoretmp > numeroddt) myterm.Numero_DDT = valoretmp;
                        valoretmp = (dtrow["NumeroFAT"] != DBNull.Value) ? ((dtrow["NumeroFAT"].ToString().Trim() == "") ? 0 : Convert.ToInt32(dtrow["NumeroFAT"].ToString().Trim())) : 0;
                        // Under Watt this re-applies the local value already copied above before
                        // the comparison, so the outcome is the same maximum rule.
                        myterm.Numero_FAT = numerofat;
                        if (valoretmp > numerofat) myterm.Numero_FAT = valoretmp;
                        valoretmp = (dtrow["NumeroReso"] != DBNull.Value) ? (dtrow["NumeroReso"].ToString().Trim() == "" ? 0 : Convert.ToInt32(dtrow["NumeroReso"].ToString().Trim())) : 0;
                        myterm.Numero_Reso_Mag = numeroreso;
                        if (valoretmp > numeroreso) myterm.Numero_Reso_Mag = valoretmp;

                        valoretmp = (dtrow["UltimoCorrisp"] != DBNull.Value) ? ((dtrow["UltimoCorrisp"].ToString().Trim() == "") ? 0 : Convert.ToInt32(dtrow["UltimoCorrisp"].ToString().Trim())) : 0;
                        myterm.NumeroCorr = numerocor;
                        if (valoretmp > numerocor) myterm.NumeroCorr = valoretmp;

                    }
                }
            }


            return myrow;
        }

        /// <summary>
        /// Maps a general discount row into SCONTI. Tipo, Codicearticolo and Gruppo are read
        /// without a DBNull test, and DBNull.ToString yields an empty string, so nulls become "".
        /// </summary>
        private static SCONTI F_record_Row_Sconti_Vari(DataRow dtrow)
        {
            SCONTI myscon = new SCONTI();
            myscon.Tipo = dtrow["Tipo"].ToString().Trim();
            myscon.Codicearticolo = dtrow["Codicearticolo"].ToString().Trim();
            myscon.Gruppo = dtrow["Gruppo"].ToString().Trim();
            // Both a missing end date and a missing start date become MinValue here, unlike the
            // other discount mapper, which uses MaxValue for a missing end date.
            myscon.DataFine = (dtrow["DataFine"] != DBNull.Value) ? Convert.ToDateTime(dtrow["DataFine"].ToString()) : DateTime.MinValue;
            myscon.DataInizio = (dtrow["DataInizio"] != DBNull.Value) ? Convert.ToDateTime(dtrow["DataInizio"].ToString()) : DateTime.MinValue;
            myscon.ScontoP1 = (dtrow["ScontoP1"] != DBNull.Value) ? Convert.ToDouble(dtrow["ScontoP1"].ToString().Trim()) : 0;
            myscon.ScontoP2 = (dtrow["ScontoP2"] != DBNull.Value) ? Convert.ToDouble(dtrow["ScontoP2"].ToString().Trim()) : 0;
            myscon.ScontoP3 = (dtrow["ScontoP3"] != DBNull.Value) ? Convert.ToDouble(dtrow["ScontoP3"].ToString().Trim()) : 0;
            myscon.ScontoP4 = (dtrow["ScontoP4"] != DBNull.Value) ? Convert.ToDouble(dtrow["ScontoP4"].ToString().Trim()) : 0;
            myscon.ScontoV = 0;
            myscon.OmaggiQ1 = 0;
            myscon.OmaggiQ2 = 0;
            myscon.OmaggiQ3 = 0;
            myscon.OmaggiQ4 = 0;
            myscon.OmaggiQ5 = 0;
            myscon.OmaggiQ6 = 0;
            myscon.OmaggiQ7 = 0;
            myscon.Prezzo = 0;
            // The price is read only when the company name contains "DIAMETRO" in any letter case.
            // Otherwise it stays 0, and the Prezzo column is not touched.
            if (Cl_Applicazione.Societa.ToUpper().IndexOf("DIAMETRO") >= 0)
            {
                myscon.Prezzo = (dtrow["Prezzo"] != DBNull.Value) ? Convert.ToDouble(dtrow["Prezzo"].ToString().Trim()) : 0;
            }

            myscon.Flagnetto = "";
            myscon.Prezzonetto = 0;
            myscon.FlagMerce = "";
            // Under Briravan, the type is remapped: "3" becomes "4", and every other value,
            // including "4", becomes "3".
            if (Cl_Applicazione.Briravan)
            {
                if (myscon.Tipo == "3")
                    myscon.Tipo = "4";
                else
                    myscon.Tipo = "3";
            }
            return myscon;
        }
    }
}
