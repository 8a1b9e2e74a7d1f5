/*
 * Holds the static state of the single order being edited: header data, collections of lines,
 * payment and alternative invoice fields, and running totals. It also provides the price and
 * amount calculations for that order. The CalcolaPrezzo_* helpers parse a price string, bring it
 * to a per-piece value through the pack sizes QxcC and QxcM, then scale it to the unit or multiple
 * that is needed. F_calcola_Imp works on an in-memory article, and F_calcola_Imp_DTReader works on
 * a TEMP_RIGHE_ORDINI row; each computes a line's discounted taxable amount. Calcola_ImponibiliIva
 * and its reader variant group those amounts by VAT rate into list_imponibili and round them at
 * the end. The database methods share MyDatabase.mycommand, so each call overwrites its
 * CommandText and parameters.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data.Common;
using Android.Content;
using Android.Widget;
using Android.Views;
using Android.Graphics;
using Mono.Data.Sqlite;
using IxteNia.GestioneApplicazione;
using IxteNia.DefinizioneTipi;
using System.Timers;



namespace IxteNia.GestioneApplicazione
{
    /// <summary>
    /// Classe di gestione ordine
    /// </summary>
    public static partial class Cl_Ordine
    {
        #region Dichiarazione Variabili

        public static Boolean In_Incasso;     
        public static Boolean No_Activity_part;        
        public static TableArticoli item_articolo;
        public static bool Rientro_Da_Riepilogo;
        //variabili canvass
        public static string IDCanvass;
        public static string ProgCanvass;
        public static string Articolo_in_Canvass;
        public static string sTipo_Canvass;
        

        public static int _TipoNota;
        //RIGHE
        public static View MyView_Riga;
        public static View MyView_Riga_Catalogo;
        public static View MyView_Riga_Riepilogo;
        public static View MyView_Partita;
        public static Intent MyView_Canvass;
      

        public static ListView Lista_Prodotti;

        //PARTITE
        public static ListView MYListPartite;
        public static TextView MYTotPArtSel;
        public static Item_Partita mypart;
        public static int Position_Partita;
        public static List<Item_Partita> myCollectionpartite;
        public static Elenco_Partite PArtite_Activity;

        //CANVASS
        public static ListView MYListTesCanvass;
        public static ListView MYListDettaglioCanvass;
        public static ListView MYListOmaggioCanvass;
        public static View myView_Testata_Canvass;
      

        /// <summary>
        /// Set once when the class is first touched, so it keeps that day's date until code assigns
        /// a new one.
        /// </summary>
        public static DateTime datadocumento = DateTime.Today;
        public static string numerodocumento = "";
        public static double CauzioniE = 0;
        public static double CauzioniU = 0;
        public static List<TableArticoli> myCollection_Prodotti; //elenco articoli selezionabili
        public static List<TableArticoli> myCollection_Prodotti_TMP; //elenco articoli visualizzati
        public static List<RigaOrdine> myCollection_Righe_Ordine; //elenco prodotti aggiunti
        public static List<TableArticoli> myCollection_Prodotti_Storico; //elenco articoli storico selezionabili
        public static int position_riga;
        public static Boolean In_Riepilogo;


        public static int totrighe = 0;
        public static double totpezziord = 0;
        public static int totcartoni = 0;
        public static int totpezziuv1 = 0;
    
        public static Boolean tipo_partite_aperte;

        //variabili incasso
         public static string Tipo_Incasso="";
         public static string NumAssegno="";
         public static string AbiAssegno="";
         public static string CabAssegno="";
         /// <summary>
         /// Like datadocumento, this takes the time of class initialisation, not of the current
         /// order.
         /// </summary>
         public static DateTime  ScadAssegno= DateTime.Now;
 
        public static string Nome_Cliente2 = "";
        public static string Cliente_PIVA = "";
        public static string Cliente_CF = "";

         //variabili per DDTrilevazione
        public static string Causale_DDT ="";

        //variabili intestazione fattura alternativa se maestrale
        public static string CLIENTE_FATTURA="";
        public static string NOME_FATTURAZIONE="";
        public static string NOME_FATTURAZIONE2="";
        public static string INDIRIZZO_FATTURAZIONE="";
        public static string LOCALITA_FATTURAZIONE="";
        public static string CAP_FATTURAZIONE="";
        public static string PROVINCIA_FATTURAZIONE="";
        public static string PIVA_FATTURAZIONE="";
        public static string CF_FATTURAZIONE = "";

        /// <summary>
        /// Reset to zero and then accumulated by Calcola_ImponibiliIva for every line of
        /// myCollection_Righe_Ordine.
        /// </summary>
        public static double SCONTIPROMO = 0;
        public static double Rivalsaiva1 = 0;
        public static double Rivalsaiva2 = 0;
        public static double Rivalsaiva3 = 0;
        public static double Rivalsaiva4 = 0;
        public static string Caricato = "N";
        public static string Annullato = "N";
        public static string NumeroOrdRif = "";
        public static DateTime DataOrdRif;
        /// <summary>
        /// Accumulated by Calcola_ImponibiliIva only when Cl_Applicazione.Brabero is set; otherwise
        /// it keeps its previous value.
        /// </summary>
        public static double TOTSCONTI;

        public static string Flag_Fido_Ordine = "";

        // FINE Variabili

        #region Proprietà

        private static DateTime FDataConsegna { get; set; }
        private static string FTerminale { get; set; }
        private static DateTime FDataOrdine { get; set; }
        private static string Fvettore { get; set; }
        private static string Fnumerocons { get; set; }
        private static string Fzona { get; set; }
        private static string Fnumerogiro { get; set; }
        private static string Fnumseq { get; set; }
        private static string FTipoordine { get; set; }
        private static string FDescrizioneTipoordine { get; set; }
        private static bool FNew_Ordine { get; set; }
        /// <summary>
        /// Fstorico is public, so writing it directly and writing storico change the same value.
        /// </summary>
        public static bool Fstorico { get; set; }
        /// <summary>
        /// Public like Fstorico, so it can be set either directly or through Totale_Cauzioni.
        /// </summary>
        public static double FTotale_Cauzioni { get; set; }
        private static bool FRevisione { get; set; }
        private static double FTotale_Ordine { get; set; }
        private static double FImpmin { get; set; }
        private static double FImpmax { get; set; }
        private static double FTotale_imponibile { get; set; }
        private static double FTotale_iva { get; set; }

        private static int FNumero_Ordine { get; set; }
        /// <summary>
        /// Nota dell'ordine
        /// </summary>
        private static string FNota_Ordine { get; set; }
        /// <summary>
        /// True se è un nuovo ordine
        /// </summary>
        public static bool New_Ordine
        {
            get
            {
                return FNew_Ordine;
            }
            set
            {
                FNew_Ordine = value;
            }
        }


        public static bool storico
        {

            get
            {
                return Fstorico;
            }
            set
            {
                Fstorico = value;
            }


        }

        /// <summary>
        /// Totale Cauzioni Ordine
        /// </summary>
        public static Double Totale_Cauzioni
        {
            get
            {
                return FTotale_Cauzioni;
            }
            set
            {
                FTotale_Cauzioni = value;
            }
        }
        /// <summary>
        /// Nota dell'ordine
        /// </summary>
        public static string Nota_Ordine
        {
            get
            {
                return FNota_Ordine;
            }
            set
            {
                FNota_Ordine = value;
            }
        }
        /// <summary>
        /// Tipo ordine
        /// </summary>
        public static string Tipo_Ordine
        {
            get
            {
                return FTipoordine;
            }
            set
            {
                FTipoordine = value;
            }
        }
        public static string DescrizioneTipoordine
        {
            get
            {
                return FDescrizioneTipoordine;
            }
            set
            {
                FDescrizioneTipoordine = value;
            }
        }
        private static string FTipoFat { get; set; }
        public static string TipoFat
        {
            get
            {
                return FTipoFat;
            }
            set
            {
                FTipoFat = value;
            }
        }
        /// <summary>
        /// Data di Consegna ordine
        /// </summary>
        public static DateTime DataConsegna
        {
            get
            {
                return FDataConsegna;
            }
            set
            {
                FDataConsegna = value;
            }
        }
        /// <summary>
        /// Data dell'ordine
        /// </summary>
        public static DateTime DataOrdine
        {
            get
            {
                return FDataOrdine;
            }
            set
            {
                FDataOrdine = value;
            }
        }
        /// <summary>
        /// Numero documetto ottenuto da ERP
        /// </summary>
        public static string NumeroDocumentoERP
        {
            get
            {
                return numeroDocumentoERP;
            }
            set
            {
                numeroDocumentoERP = value;
            }
        }
        /// <summary>
        /// Tipo nota
        /// </summary>
        public static int Tipo_Nota
        {
            get
            {
                return FTipo_Nota;
            }
            set
            {
                FTipo_Nota = value;
            }
        }
        /// <summary>
        /// Numero Ordine
        /// </summary>
        public static int Numero_Ordine
        {
            get
            {
                return FNumero_Ordine;
            }
            set
            {
                FNumero_Ordine = value;
            }
        }
        public static string vettore
        {
            get
            {
                return Fvettore;
            }
            set
            {
                Fvettore = value;
            }
        }
        public static string numerocons
        {
            get
            {
                return Fnumerocons;
            }
            set
            {
                Fnumerocons = value;
            }
        }
        public static string numerogiro
        {
            get
            {
                return Fnumerogiro;
            }
            set
            {
                Fnumerogiro = value;
            }
        }
        public static string Terminale
        {
            get
            {
                return FTerminale;
            }
            set
            {
                FTerminale = value;
            }
        }
        public static string zona
        {
            get
            {
                return Fzona;
            }
            set
            {
                Fzona = value;
            }
        }
        public static string NumSeq
        {
            get
            {
                return Fnumseq;
            }
            set
            {
                Fnumseq = value;
            }
        }
        public static double Totale_Ordine
        {
            get
            {
                return FTotale_Ordine;
            }
            set
            {
                FTotale_Ordine = value;
            }
        }
        public static double Impmin
        {
            get
            {
                return FImpmin;
            }
            set
            {
                FImpmin = value;
            }
        }
        public static double Impmax
        {
            get
            {
                return FImpmax;
            }
            set
            {
                FImpmax = value;
            }
        }
        public static double Totale_imponibile
        {
            get
            {
                return FTotale_imponibile;
            }
            set
            {
                FTotale_imponibile = value;
            }
        }
        public static double Totale_iva
        {
            get
            {
                return FTotale_iva;
            }
            set
            {
                FTotale_iva = value;
            }
        }

        /// <summary>
        /// Backing store for Tipo_Nota. The _TipoNota field declared above is a separate field, and
        /// Tipo_Nota never reads or writes it.
        /// </summary>
        private static int FTipo_Nota { get; set; }

        #endregion proprietà

        /// <summary>
        /// Azzera Testata Bolla/Fattura
        /// </summary>
        public static void Azzera_Ordine()
        {
            // Only the note type goes back to Cl_Applicazione.TipoNotaDefault; every other order
            // field keeps its current value.
            Tipo_Nota = Cl_Applicazione.TipoNotaDefault;
        }

        /// <summary>
        /// Converts a price from the default unit to the ordered unit. It divides by the pack size
        /// of UnitaDefault ("C" uses QxcC, "U" uses QxcM) to get a per-piece price, then multiplies
        /// by the pack size of UVOrdinata. Example: "12" with default "C", QxcC=6, QxcM=2, ordered
        /// "U": 12/6=2, then 2*2=4. Any other unit code skips its step. Unlike the "2" variant,
        /// zero pack sizes are used as given.
        /// </summary>
        public static double CalcolaPrezzo_UV_Default(string sPrezzo, string UnitaDefault, int QxP, int QxcM, int QxcC, string UVOrdinata)
        {
            double Prezzo = 0;
            try
            {

                // If the string cannot be parsed, the exception is swallowed and the price stays
                // 0. Parsing follows the current culture's decimal separator.
                Prezzo = Convert.ToDouble(sPrezzo);
            }
            catch { }
            if (UnitaDefault == "C")
            {
                Prezzo = Prezzo / QxcC;
            }
            else
                if (UnitaDefault == "U")
                {
                    Prezzo = Prezzo / QxcM;
                }

            if (UVOrdinata == "C")
            {
                Prezzo = Prezzo * QxcC;
            }
            else
                if (UVOrdinata == "U")
                {
                    Prezzo = Prezzo * QxcM;
                }
            return Prezzo;

        }
        /// <summary>
        /// Same conversion as CalcolaPrezzo_UV_Default, but a zero QxcM or QxcC is replaced by 1
        /// first. With that replacement, a zero pack size leaves the price unchanged at that step.
        /// </summary>
        public static double CalcolaPrezzo_UV_Default2(string sPrezzo, string UnitaDefault, int QxP, int QxcM, int QxcC, string UVOrdinata)
        {
            double Prezzo = 0;
            try
            {

                Prezzo = Convert.ToDouble(sPrezzo);
            }
            catch { }
            if (QxcM == 0)
            {
                QxcM = 1;
            }
            if (QxcC == 0)
            {
                QxcC = 1;
            }
            if (UnitaDefault == "C")
            {
                Prezzo = Prezzo / QxcC;
            }
            else
                if (UnitaDefault == "U")
                {
                    Prezzo = Prezzo / QxcM;
                }
            if (QxP == 0)
            {
                QxP = 1;
            }
          
            // The two checks are independent ifs, but a unit code can match only one of them, so
            // at most one multiplication happens.
            if (UVOrdinata == "C")
            {
                Prezzo = Prezzo * QxcC;
            }
            if (UVOrdinata == "U")
            {
                Prezzo = Prezzo * QxcM;
            }
            return Prezzo;

        }
        
        /// <summary>
        /// Turns a price expressed in the ordered unit into a per-piece price, then scales it to
        /// QxP pieces. Example: "24" per "C" with QxcC=12 and QxP=3 gives 24/12=2, then 2*3=6. Unit
        /// codes other than "C" and "U" skip the division.
        /// </summary>
        public static double CalcolaPrezzo_UV_AlQXP(string sPrezzo, string UVOrdinata, int QxP, int QxcM, int QxcC)
        {
            double Prezzo = 0;
            try
            {

                Prezzo = Convert.ToDouble(sPrezzo);
            }
            catch { }
            if (QxcM == 0)
            {
                QxcM = 1;
            }
            if (QxcC == 0)
            {
                QxcC = 1;
            }
            if (UVOrdinata == "C")
            {
                Prezzo = Prezzo / QxcC;

            }
            else if (UVOrdinata == "U")
            {
                Prezzo = Prezzo / QxcM;
            }
            if (QxP == 0)
            {
                QxP = 1;
            }

            // When Cl_Applicazione.REGGIANA is set, the per-piece price is returned without the
            // QxP multiplication, so the example gives 2.
            if (!Cl_Applicazione.REGGIANA)
            {
                Prezzo = Prezzo * QxP;
            }
            return Prezzo;

        }
        /// <summary>
        /// Divides the price by QxP to get a per-piece price, then, for articles not sold by
        /// weight, multiplies by the pack size of UnitaDefault. Example: "30", QxP=5, default "C",
        /// QxcC=4: 30/5=6, then 6*4=24. When apeso is true the result is 6.
        /// </summary>
        public static double CalcolaPrezzo_UV_Default4(string sPrezzo, string UnitaDefault, int QxP, int QxcM, int QxcC, bool apeso)
        {
            double Prezzo = 0;
            try
            {

                Prezzo = Convert.ToDouble(sPrezzo);
                // With Cl_Applicazione.TELDAZA the parsed price is returned untouched. If parsing
                // throws, execution falls through with a price of 0, and the method returns 0
                // after the divisions.
                if (Cl_Applicazione.TELDAZA)
                {
                    return Prezzo;
                }
            }
            catch { }
            // Zero values are turned into 1 so that the divisions and multiplications below leave
            // the price unchanged instead of dividing by zero.
            if (QxP == 0)
            {
                QxP = 1;
            }

            if (QxcM == 0)
            {
                QxcM = 1;
            }
            if (QxcC == 0)
            {
                QxcC = 1;
            }

            Prezzo = Prezzo / QxP;

            if (!apeso)
            {
                if (UnitaDefault == "C")
                {
                    Prezzo = Prezzo * QxcC;
                }
                else
                    if (UnitaDefault == "U")
                    {
                        Prezzo = Prezzo * QxcM;
                    }


            }

            return Prezzo;


        }
        /// <summary>
        /// Brings the price from the default unit down to one piece, then multiplies by QxP.
        /// Example: "12" with default "C", QxcC=6, QxP=10: 12/6=2, then 2*10=20.
        /// </summary>
        public static double CalcolaPrezzo_UV_Default3(string sPrezzo, string UnitaDefault, int QxP, int QxcM, int QxcC, string UVOrdinata)
        {
            double Prezzo = 0;
            try
            {

                Prezzo = Convert.ToDouble(sPrezzo);
            }
            catch { }
            if (QxcM == 0)
            {
                QxcM = 1;
            }
            if (QxcC == 0)
            {
                QxcC = 1;
            }
            if (UnitaDefault == "C")
            {
                Prezzo = Prezzo / QxcC;

            }
            else
                if (UnitaDefault == "U")
                {
                    Prezzo = Prezzo / QxcM;
                }
            if (QxP == 0)
            {
                QxP = 1;
            }

            Prezzo = Prezzo * QxP;


            return Prezzo;

        }


        /// <summary>
        /// Any UDefault other than "U" is treated as the carton unit and divided by QxcC. Only QxP
        /// is replaced by 1 when zero, so QxcM and QxcC must be nonzero here. Example: "12",
        /// default "U", QxcM=4, QxP=2: 12/4=3, then 3*2=6.
        /// </summary>
        public static double CalcolaPrezzo_UV(string sprezzo, string UDefault, int QxP, int QxcM, int QxcC)
        {

            double Prezzo = 0;
            try
            {
                Prezzo = Convert.ToDouble(sprezzo);
            }
            catch { }


            if (UDefault == "U")
            {
                Prezzo = Prezzo / QxcM;
            }
            else
            {
                Prezzo = Prezzo / QxcC;
            }

            if (QxP == 0)
            {
                QxP = 1;
            }

            Prezzo = Prezzo * QxP;
            return Prezzo;

        }

        /// <summary>
        /// Returns the margin percentage of the macro group CodiceMacro, counting the current line
        /// given by Codice, imp and costo. Other TEMP_Righe_Ordini rows of the group add their
        /// Totale_Riga to revenue. Their cost is (ordered + free quantity) * COSTOPZ * pack size.
        /// REPARTIMARGINI then supplies the display flag, the exclusion flag and the minimum margin
        /// through the ref parameters. Example: other rows with 80 revenue and 50 cost, plus a
        /// current line with 20 and 10, give (100-60)/100*100 = 40.
        /// </summary>
        public static double F_CalcolaMargineGruppo(string CodiceMacro, string Codice , double imp, double costo, ref double maxmargine,ref Boolean vis_marg, ref Boolean escludi)
        {
            double impGruppo = 0;
            double costoGruppo = 0;
            // Defaults used when REPARTIMARGINI has no row for the group. In that case maxmargine
            // keeps the value the caller passed in.
            vis_marg = true;
            escludi = false;

            double margin = 0;
            // The row for Codice itself is excluded by the query, because the caller supplies its
            // amounts through imp and costo. This avoids counting that line twice.
            string sql = "SELECT TEMP_Righe_Ordini.Codice_Articolo_ordine, TEMP_Righe_Ordini.Quantita_ordine, TEMP_Righe_Ordini.UV_ordine, TEMP_Righe_Ordini.Totale_Riga , TEMP_Righe_Ordini.Quantita_Omaggio_ordine , TEMP_Righe_Ordini.COSTOPZ ,   TEMP_Righe_Ordini.CodiceMacro  , Articoli.codice, Articoli.QxcC as qxc  , Articoli.QxcM   from TEMP_Righe_Ordini left outer join Articoli on ( TEMP_Righe_Ordini.Codice_Articolo_ordine = Articoli.Codice)    where  TEMP_Righe_Ordini.Codice_Articolo_ordine <> @Codice AND TEMP_Righe_Ordini.CodiceMacro = @CodiceMacro";

            MyDatabase.GetConnection();
            if (MyDatabase.conn != null)
            {
                MyDatabase.mycommand.CommandText = sql;
                MyDatabase.mycommand.Parameters.Clear();
                // Null codes become empty strings, so the parameters always have a value to bind.
                MyDatabase.mycommand.Parameters.AddWithValue("@Codice", Codice ?? "");
                MyDatabase.mycommand.Parameters.AddWithValue("@CodiceMacro", CodiceMacro ?? "");

                SqliteDataReader dt = null;
                try
                {
                    dt = MyDatabase.mycommand.ExecuteReader();
                    while (dt.Read())
                    {
                        impGruppo += Convert.ToDouble(dt["Totale_Riga"].ToString());
                        // Lines ordered in "U" use the QxcM pack size; every other unit uses the
                        // QxcC value aliased as qxc. Trim allows for padded unit codes.
                        if (dt["UV_ordine"].ToString().Trim() == "U")
                        {
                            costoGruppo += (Convert.ToDouble(dt["Quantita_ordine"].ToString()) + Convert.ToDouble(dt["Quantita_Omaggio_ordine"].ToString())) * Convert.ToDouble(dt["COSTOPZ"].ToString()) * Convert.ToDouble(dt["QxcM"].ToString());
                        }
                        else
                        {
                            costoGruppo += (Convert.ToDouble(dt["Quantita_ordine"].ToString()) + Convert.ToDouble(dt["Quantita_Omaggio_ordine"].ToString())) * Convert.ToDouble(dt["COSTOPZ"].ToString()) * Convert.ToDouble(dt["qxc"].ToString());
                        }
                    }


                }
                catch (Exception ex)
                {
                    // A read or conversion error ends the loop. The sums gathered up to that row
                    // are kept and used below.
                    string mess = ex.Message;
                }
                dt.Close();

                MyDatabase.mycommand.CommandText = "SELECT * FROM REPARTIMARGINI WHERE CodiceMacro=@CodiceMacro";
                MyDatabase.mycommand.Parameters.Clear();
                MyDatabase.mycommand.Parameters.AddWithValue("@CodiceMacro", CodiceMacro ?? "");
                dt = MyDatabase.mycommand.ExecuteReader();
                if (dt.Read())
                {
                    // Display is hidden and calculation excluded only when the field is exactly
                    // "S". A NULL margine_minimo becomes 0.
                    vis_marg = dt["ESCLUDI_VISUALIZZAZIONE_RIGA"].ToString() != "S";
                    escludi = dt["ESCLUDI_CALCOLO"].ToString() == "S";
                    maxmargine = dt["margine_minimo"] == DBNull.Value ? 0 : Convert.ToDouble(dt["margine_minimo"].ToString());
                }

                dt.Close();
                MyDatabase.mycommand.Parameters.Clear();

                // Exclusion drops only the current line's cost. Costs already summed for the other
                // rows of the group stay in costoGruppo.
                if (escludi)
                {
                    costo = 0;
                }

                impGruppo += imp;
                costoGruppo += costo;



                // With zero total revenue the margin stays 0 instead of dividing by zero.
                if (impGruppo != 0)
                {
                    margin = ((impGruppo - costoGruppo) / impGruppo) * 100;
                }

                return margin;



            }


            // Reached only when no connection is available.
            return 0;


          
            
        }
        /// <summary>
        /// Computes a line's net taxable amount from the applied price and the discounts. P1 is
        /// applied first. Then P2+P3+P4 are added together and taken from the P1-discounted price
        /// in one step, not one after another. totsconti collects every discount, and scontipromo
        /// leaves out P4; both are multiplied by the ordered quantity. Example: price 10, P1=10,
        /// P2=5, P4=5, quantity 3. P1 gives 9, the combined 10% gives 8.1, and the amount is 24.3.
        /// totsconti is 1.9*3=5.7 and scontipromo is 1.45*3=4.35.
        /// </summary>
        public static double F_calcola_Imp(TableArticoli art, ref double rivalsa , ref double totsconti , ref double scontipromo )
        {
            double imponibile = art.PrezzoApplicato;
            totsconti = 0;
            scontipromo = 0;
            totsconti = imponibile * art.ScontoP1Applicato / 100;
            scontipromo = totsconti;
            imponibile = imponibile - (imponibile * art.ScontoP1Applicato / 100);
            totsconti = totsconti + (imponibile * (art.ScontoP2Applicato + art.ScontoP3Applicato + art.ScontoP4Applicato) / 100);
            scontipromo = scontipromo + (imponibile * (art.ScontoP2Applicato + art.ScontoP3Applicato) / 100);
            totsconti = totsconti * art.QtaOrdinata;
            scontipromo = scontipromo * art.QtaOrdinata;
            imponibile = imponibile - (imponibile * (art.ScontoP2Applicato + art.ScontoP3Applicato + art.ScontoP4Applicato) / 100);

            imponibile = (imponibile * art.QtaOrdinata);

            rivalsa = 0;
            // Rivalsa is the VAT on the free quantity at the undiscounted price. Example: 2 free
            // pieces at 10 with 22% VAT give 2*10*22/100=4.4. It is skipped for CAR documents and
            // when Gestioneconsegnatari is on.
            if ((art.QtaOmaggio != 0.0) && (Cl_Applicazione.Obj_vendita.MyDoc.Tpdoc != Tipo_Doc.CAR) && (!Cl_Applicazione.Gestioneconsegnatari))  
            {
                rivalsa = art.QtaOmaggio * (art.PrezzoApplicato * art.IVA) / 100;
            }


            // decimal.Round without a midpoint mode uses banker's rounding, so 0.125 becomes 0.12.
            totsconti = Convert.ToDouble(decimal.Round(Convert.ToDecimal(totsconti), 2));
            scontipromo = Convert.ToDouble(decimal.Round(Convert.ToDecimal(scontipromo), 2));

            // A P4 of 99.98 or more zeroes the line amount, but the discount totals computed above
            // are still returned.
            if (art.ScontoP4Applicato >= 99.98) // se sconto 99,98 allor prezzo riga = 0
                imponibile = 0;


            return Convert.ToDouble(decimal.Round(Convert.ToDecimal(imponibile),2));
        }


        /// <summary>
        /// Splits a TEMP_RIGHE_ORDINI row's discounts. scontiazie holds the P1, P2 and P3 share,
        /// and scontiTot adds P4; both follow the same P1-first, then summed rule as F_calcola_Imp.
        /// scontipromo is their difference, so here it carries the P4 share, whereas F_calcola_Imp
        /// uses that name for the P1–P3 share. Example: price 10, P1=10, P2=5, P4=5, quantity 3
        /// gives scontiazie 4.35, scontiTot 5.7 and scontipromo 1.35.
        /// </summary>
        public static void F_calcola_scontiIva(SqliteDataReader dt, ref double scontiazie , ref double scontipromo)
        {
            double prezzoapplicato = Convert.ToDouble(dt["prezzo_unitario_ordine"].ToString());
            double scontiTot = 0;
            double sconti = 0, app = 0;
            scontipromo = 0;

            sconti = prezzoapplicato * Convert.ToDouble(dt["scontoP1_ordine"].ToString()) / 100;
            app = Convert.ToDouble(dt["quantita_ordine"].ToString()) * sconti;
            scontiTot = sconti;
            prezzoapplicato = prezzoapplicato - (prezzoapplicato * Convert.ToDouble(dt["scontoP1_ordine"].ToString()) / 100);
            scontiazie = sconti + prezzoapplicato * (Convert.ToDouble(dt["scontoP2_ordine"].ToString()) + Convert.ToDouble(dt["scontoP3_ordine"].ToString())) / 100;
            scontiazie = scontiazie * Convert.ToDouble(dt["quantita_ordine"].ToString());
            scontiazie = Convert.ToDouble(decimal.Round(Convert.ToDecimal(scontiazie), 2));
            scontiTot = scontiTot + (prezzoapplicato * (Convert.ToDouble(dt["scontoP2_ordine"].ToString()) + Convert.ToDouble(dt["scontoP3_ordine"].ToString()) + Convert.ToDouble(dt["scontoP4_ordine"].ToString())) / 100);
            scontiTot = scontiTot * Convert.ToDouble(dt["quantita_ordine"].ToString());
            scontiTot = Convert.ToDouble(decimal.Round(Convert.ToDecimal(scontiTot), 2));
            scontipromo = scontiTot - scontiazie;
        }

        /// <summary>
        /// Applies the five discounts of a TEMP_RIGHE_ORDINI row one after another, each on the
        /// already discounted price. Example: 100 with P1=10 and P2=10 gives 90, then 81. The
        /// result is then multiplied by a quantity that depends on the settings below.
        /// </summary>
        public static double F_calcola_Imp_DTReader(SqliteDataReader dt , ref double rivalsa)
        {
   
            double imponibile = Convert.ToDouble(dt["PREZZO_UNITARIO_ORDINE"].ToString());
            imponibile = imponibile - (imponibile * Convert.ToDouble(dt["SCONTOP1_ORDINE"].ToString()) / 100);
            imponibile = imponibile - (imponibile * Convert.ToDouble(dt["SCONTOP2_ORDINE"].ToString()) / 100);
            imponibile = imponibile - (imponibile * Convert.ToDouble(dt["SCONTOP3_ORDINE"].ToString()) / 100);
            imponibile = imponibile - (imponibile * Convert.ToDouble(dt["SCONTOP4_ORDINE"].ToString()) / 100);
            imponibile = imponibile - (imponibile * Convert.ToDouble(dt["SCONTOP5_ORDINE"].ToString()) / 100);

            rivalsa = 0;
            bool quantitaNetta = false;

            // With Interfaccia_Maestrale, on DDT, SCO, DDTVAL or FATT documents, the free quantity
            // is subtracted from the ordered quantity. This applies unless consegnatari management
            // is on and the document has already been generated. That path computes no rivalsa and
            // does not round the amount.
            if (Cl_Applicazione.Interfaccia_Maestrale)
            {

                if (!Cl_Applicazione.Gestioneconsegnatari || !Cl_Applicazione.Obj_vendita.DocumentoGenerato)
                {
                    if (Cl_Applicazione.Obj_vendita.MyDoc.Tpdoc == Tipo_Doc.DDT || Cl_Applicazione.Obj_vendita.MyDoc.Tpdoc == Tipo_Doc.SCO || Cl_Applicazione.Obj_vendita.MyDoc.Tpdoc == Tipo_Doc.DDTVAL || Cl_Applicazione.Obj_vendita.MyDoc.Tpdoc == Tipo_Doc.FATT)
                    {
                        imponibile = imponibile * (Convert.ToDouble(dt["quantita_ordine"].ToString()) - Convert.ToDouble(dt["quantita_omaggio_ordine"].ToString()));
                        quantitaNetta = true;
                    }
                }
            }

            if (!quantitaNetta)
            {
                // Otherwise the full ordered quantity is billed. Rivalsa on the free quantity
                // applies only with RivalsaOmaggi and customer fiscal regime "01". The amount is
                // rounded half away from zero, so 2.345 becomes 2.35.
                imponibile = imponibile * Convert.ToDouble(dt["quantita_ordine"].ToString());

                if ((Convert.ToDouble(dt["quantita_omaggio_ordine"].ToString()) != 0.0) && Cl_Applicazione.RivalsaOmaggi && Cl_Cliente.Regimefiscale == "01")
                {
                    rivalsa = Convert.ToDouble(dt["quantita_omaggio_ordine"].ToString()) * (Convert.ToDouble(dt["PREZZO_UNITARIO_ORDINE"].ToString()) * Convert.ToDouble(dt["IVA"].ToString())) / 100;
                }
                imponibile = Convert.ToDouble(decimal.Round(Convert.ToDecimal(imponibile), 2, MidpointRounding.AwayFromZero));
            }

            // The customer's cash discount with Watt_Desktop is applied after rounding, so the
            // returned value may have more than two decimals.
            if (Cl_Applicazione.Watt_Desktop && Cl_Cliente.ScontoCassa > 0)
            {
                imponibile = (imponibile - (imponibile * Cl_Cliente.ScontoCassa)/100); 
            }


            return imponibile;
        }

        /// <summary>
        /// Builds list_imponibili from every TEMP_RIGHE_ORDINI row and returns the taxable, VAT,
        /// grand total and discount totals. It uses MyDatabase.mycommand as it is, without opening
        /// a connection or clearing parameters, so the shared command must already be usable. An
        /// empty table yields all zeros.
        /// </summary>
        public static void Calcola_ImponibiliIva_DTReader(ref double Totimp, ref double TotIva, ref double Totale , ref double totsconti)
        {
            double imponibile = 0;
            double totScontiTTL = 0;
            double rivalsa = 0;
            bool trov = false;


            list_imponibili.Clear();
            MyDatabase.mycommand.CommandText = "SELECT * FROM TEMP_RIGHE_ORDINI";
            SqliteDataReader dt = MyDatabase.mycommand.ExecuteReader();
            while (dt.Read())
            {
                // The row's stored totsconti is summed as read. With Briravan on DDT, DDTVAL, FATT
                // or ORD documents, the value of the free goods is also counted as discount.
                totScontiTTL += Convert.ToDouble(dt["totsconti"].ToString());
                if (Cl_Applicazione.Briravan)
                {
                    if (Cl_Applicazione.Obj_vendita.MyDoc.Tpdoc == Tipo_Doc.DDT || Cl_Applicazione.Obj_vendita.MyDoc.Tpdoc == Tipo_Doc.DDTVAL || Cl_Applicazione.Obj_vendita.MyDoc.Tpdoc == Tipo_Doc.FATT || Cl_Applicazione.Obj_vendita.MyDoc.Tpdoc == Tipo_Doc.ORD)
                    {
                        totScontiTTL += Convert.ToDouble(dt["quantita_omaggio_ordine"].ToString()) * Convert.ToDouble(dt["prezzo_unitario_ordine"].ToString());
                    }
                }
                imponibile = F_calcola_Imp_DTReader(dt,  ref rivalsa);



                trov = false;
                for (int i = 0; i <= list_imponibili.Count - 1; i++)
                {
                    // Rows are grouped by exact VAT rate. The bucket's VAT is recomputed from its
                    // running taxable total rather than summed per line, which keeps rounding
                    // errors from adding up.
                    if (list_imponibili[i].PercIva == Convert.ToDouble(dt["IVA"].ToString()))
                    {
                        
                        list_imponibili[i].Imponibile = list_imponibili[i].Imponibile + imponibile;
                        list_imponibili[i].Iva = (list_imponibili[i].Imponibile * list_imponibili[i].PercIva) / 100;
                        list_imponibili[i].Rivalsaiva = list_imponibili[i].Rivalsaiva + rivalsa;
                        trov = true;
                        break;
                    }
                }

                if (!trov)
                {
                    list_imponibili.Add(new TableItem_Imponibili_Iva()
                    {
                        PercIva = Convert.ToDouble(dt["IVA"].ToString()),
                        Rivalsaiva = rivalsa,
                        Imponibile = imponibile,
                        Iva = (imponibile * Convert.ToDouble(dt["IVA"].ToString())) / 100
                        
                    });

                    // For a customer outside regime "01" with VELLAVIA, the new bucket gets zero
                    // rate, VAT and rivalsa. The rounding pass below then skips it.
                    if (Cl_Cliente.Regimefiscale != "01" && Cl_Applicazione.VELLAVIA)
                    {
                        list_imponibili[list_imponibili.Count - 1].Iva = 0;
                        list_imponibili[list_imponibili.Count - 1].Rivalsaiva = 0;
                        list_imponibili[list_imponibili.Count - 1].PercIva = 0;
                    }
                }

            }
            dt.Close();
            Totimp = 0;
            TotIva = 0;
            Totale = 0;
            totsconti = totScontiTTL;
            // Each bucket with a nonzero rate has its taxable amount rounded to two decimals, then
            // its VAT recomputed from that rounded base through arrotondaiva. Totale is refreshed
            // on every pass, so it reflects the sums after the last bucket.
            for (int i = 0; i <= list_imponibili.Count() - 1; i++)
            {
                if (list_imponibili[i].PercIva != 0)
                {


                    list_imponibili[i].Imponibile = Convert.ToDouble(decimal.Round(Convert.ToDecimal(list_imponibili[i].Imponibile), 2));
                    list_imponibili[i].Iva = arrotondaiva((list_imponibili[i].PercIva * list_imponibili[i].Imponibile) / 100);

                    list_imponibili[i].Rivalsaiva = arrotondaiva(list_imponibili[i].Rivalsaiva);
                }
                Totimp = Totimp + list_imponibili[i].Imponibile;
                TotIva = TotIva + list_imponibili[i].Iva + list_imponibili[i].Rivalsaiva;
                Totale = Totimp + TotIva;
            }


            if (Cl_Cliente.Regimefiscale != "01") TotIva = 0;
          

        }

        /// <summary>
        /// In-memory counterpart of Calcola_ImponibiliIva_DTReader. It groups
        /// myCollection_Righe_Ordine by VAT rate into list_imponibili and rounds the buckets. It
        /// does not return totals; callers read list_imponibili, TOTSCONTI and SCONTIPROMO
        /// afterwards.
        /// </summary>
        public static void Calcola_ImponibiliIva()
        {
            double imponibile = 0;

            list_imponibili.Clear();



            Boolean trov = false;

            if (Cl_Applicazione.Brabero)
            {
                TOTSCONTI = 0;
            }


            SCONTIPROMO = 0;


            double totsconti = 0, scontiPromo = 0;


            double rivalsa = 0;
            foreach (RigaOrdine art in myCollection_Righe_Ordine)
            {

                // Only with Brabero is each line's Imponibile recomputed through F_calcola_Imp.
                // Otherwise the Imponibile already stored on the line is used, and rivalsa and
                // scontiPromo stay 0, so SCONTIPROMO remains 0.
                if (Cl_Applicazione.Brabero)
                {
                    art.Imponibile = F_calcola_Imp(art.Riga_Articolo, ref rivalsa, ref totsconti, ref scontiPromo);
                    TOTSCONTI += totsconti;
                }
                
                SCONTIPROMO += scontiPromo;

                trov = false;
                for (int i = 0; i <= list_imponibili.Count() - 1; i++)
                {
                    // Same grouping as the reader version: exact rate match, with VAT recomputed
                    // on the running taxable total and rivalsa accumulated per rate.
                    if (list_imponibili[i].PercIva == art.Riga_Articolo.IVA)
                    {
                        list_imponibili[i].Imponibile = list_imponibili[i].Imponibile + art.Imponibile;
                        list_imponibili[i].Iva = (list_imponibili[i].Imponibile * list_imponibili[i].PercIva) / 100;
                        list_imponibili[i].Rivalsaiva = list_imponibili[i].Rivalsaiva + rivalsa;
                        trov = true;
                        break;
                    }
                }

                if (!trov)
                {
                    list_imponibili.Add(new TableItem_Imponibili_Iva()
                    {
                        PercIva = art.Riga_Articolo.IVA,
                        Imponibile = art.Imponibile,
                        Iva = (art.Imponibile * art.Riga_Articolo.IVA) / 100,
                        Rivalsaiva = rivalsa
                    });
                }
            }




            // Buckets with a zero rate are left unrounded. The others get two-decimal taxable
            // amounts, VAT recomputed through arrotondaiva, and rounded rivalsa.
            for (int i = 0; i <= list_imponibili.Count() - 1; i++)
            {
                if (list_imponibili[i].PercIva != 0)
                {
                    list_imponibili[i].Imponibile = Convert.ToDouble(decimal.Round(Convert.ToDecimal(list_imponibili[i].Imponibile), 2));
                    list_imponibili[i].Iva = arrotondaiva((list_imponibili[i].PercIva * list_imponibili[i].Imponibile) / 100);



                    list_imponibili[i].Rivalsaiva = arrotondaiva(list_imponibili[i].Rivalsaiva);
                }
            }

        }
        #endregion
    }
}
