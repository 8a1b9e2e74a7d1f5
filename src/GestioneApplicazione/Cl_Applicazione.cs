/*
 * Holds the app's process-wide state as static members so every screen can read and change it
 * without passing objects around: configuration switches for discounts, prices, budgets, margins
 * and display, the FTP connection data (company, backup and in-use), the selected rows of the
 * three-level catalog lists, and references to open activities. Most public properties are plain
 * get/set wrappers over private backing properties, but a few getters substitute defaults:
 * TipoNotaDefault is clamped to 1..4 and Tiposco1..4 turn an empty string into "P". Small helpers
 * sit alongside: a quantity-discount lookup over the current order's discount list, an A–Z index
 * list, a bitmap loader, a weekday code and PDF generation into DCIM/ordinipdf. All values live
 * for the life of the process and start at the type defaults (false, 0, null) unless an
 * initializer is given.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using Android.App;
using Android.Content;
using Android.Content.Res;
using Android.Graphics;
using Android.Locations;
using Android.Views;
using Android.Widget;
using IxteNia;
using IxteNia.DefinizioneTipi;
using SignaturePadDemo;

namespace IxteNia.GestioneApplicazione
{
    partial class Cl_Applicazione
    {

        public static string Path_Dcim;
        public static bool AbilitaCatalogo;
        public static bool MDGF;
        public static bool SCEGLIORDINITRASM;
        public static double Max_Corrispettivo;
        public static bool Gestione_Limiti_Corrispettivo;
        public static bool Gestione_Limiti_OmaCorrispettivo;
        /// <summary>
        /// Shared location objects kept static so one instance is reachable from any screen;
        /// nothing in this class assigns or reads them.
        /// </summary>
        public static Location _currentLocation;
        public static LocationManager _locationManager;
        /// <summary>
        /// Private backing auto-properties; code outside the class reaches them only through the
        /// public wrappers further down (for example Riga_Macro_Selected), which add no logic of
        /// their own.
        /// </summary>
        static int FRiga_Macro_Selected { get; set; }
        static int FRiga_Reparti_Selected { get; set; }
        static int FRiga_Sotto_Selected { get; set; }
        public static bool da_menu { get; set; }
        public static bool Primo_Storico { get; set; }
        /// <summary>
        /// First-display flags for the three catalog levels, exposed through the
        /// Prima_visualizzazione_* wrappers.
        /// </summary>
        static bool FPrima_visualizzazione_macro { get; set; }
        static bool FPrima_visualizzazione_reparto { get; set; }
        static bool FPrima_visualizzazione_sottoreparto { get; set; }
        /// <summary>
        /// Raw discount-type values; the Tiposco1..4 getters replace exactly "" with "P", while a
        /// null value is returned as null.
        /// </summary>
        static string FTiposco1 { get; set; }
        static string FTiposco2 { get; set; }
        static string FTiposco3 { get; set; }
        static string FTiposco4 { get; set; }
        static string FCodice_terminale { get; set; }
        public static string sFile { get; set; }
        static string FNomeagente { get; set; }
        static string FCodiceagente { get; set; }
        static string FHostFTP { get; set; }
        static bool FGestione4decimali { get; set; }

        /// <summary>
        /// Private settings for the in-use FTP connection, read and written through UserFTP,
        /// PasswordFTP and SottodirectoryFTP; HostFTP wraps FHostFTP in the same way.
        /// </summary>
        static string FUserFTP { get; set; }

        static string FPasswordFTP { get; set; }

        static string FSottodirectoryFTP { get; set; }
        /// <summary>
        /// Backing value for rxtx; it sits next to the in-use FTP settings, as rxtxFTPAziendale and
        /// FTP_BACKUP_RXTX do for the other two connections.
        /// </summary>
        static bool Frxtx { get; set; }
        static double FGiorniConsegna { get; set; }
        /// <summary>
        /// Stored unclamped; only the TipoNotaDefault getter limits it to 1..4, so an out-of-range
        /// value survives here and is corrected on every read.
        /// </summary>
        static int FTipoNotaDefault { get; set; }
        static string FPassword_Parametri { get; set; }
        static int FQuale_Ricerca_Articoli { get; set; }
        static int F_TipoRicerca { get; set; }
        static bool FModificaUV { get; set; }
        static bool FFatturatoCorrispettivo { get; set; }
        /// <summary>
        /// Private and separate from the public SbloccoFuoriFido declared below: the two names are
        /// distinct storage and no wrapper here links them.
        /// </summary>
        static string FSbloccoFuoriFido { get; set; }
        public static int NumCli { get; set; }
        static bool FAzzeraScontiseOmaggi { get; set; }
        static bool FAbilita_Acconti { get; set; }
        static string FOrdina_Canvass { get; set; }
        public static string LisBase { get; set; }
        public static bool BorsDinamico { get; set; }
        public static bool GESTIONE_MARGINI { get; set; }

        public static string Blocca_sotto_margine { get; set; }
        /// <summary>
        /// Unlike the private backing members above, these F-prefixed auto-properties are public,
        /// so they can be written directly or through their wrappers (GiorniStoricoOrdini,
        /// RivalsaOmaggi, Sconto1, PercSconto1 and so on); both names always refer to the same
        /// value.
        /// </summary>
        public static int FGiorniStoricoOrdini { get; set; }
        public static int FGiorniStoricoIncassi { get; set; }
        public static int FGiorniAperturaPartita { get; set; }
        public static bool FRivalsaOmaggi { get; set; }
        public static bool FCambioPrezzi { get; set; }
        public static bool FAbilitaOmaggi { get; set; }
        public static bool FCambioSconti { get; set; }
        public static bool FSconto1 { get; set; }
        public static bool FSconto2 { get; set; }
        public static bool FSconto3 { get; set; }
        public static bool FSconto4 { get; set; }
        public static double FPercSconto1 { get; set; }
        public static double FPercSconto2 { get; set; }
        public static double FPercSconto3 { get; set; }
        public static double FPercSconto4 { get; set; }
        public static bool FCambioListino { get; set; }
        public static string SbloccoFuoriFido { get; set; }
        public static string ScBase { get; set; }
        public static View view_cliente;
        /// <summary>
        /// Public backing value for VisualizzaPezzoalPezzo (note the different casing);
        /// FVisualizza_Margine and FVisualizza_Costo are likewise public backings for
        /// Visualizza_Margine and Visualizza_Costo.
        /// </summary>
        public static bool FVisualizzaPezzoalpezzo { get; set; }
        public static bool FVisualizza_Margine { get; set; }
        public static bool FVisualizza_Costo { get; set; }
        public static bool UseSSL { get; set; }
        public static bool Abilita_cliente_Nuovo { get; set; }
        public static bool Visualizza_TreLivelli { get; set; }
        public static bool Visualizza_sottoreparti { get; set; }
        public static string Host_wifi { get; set; }
        public static string Filiale_Agente { get; set; }
        public static bool Sposta_Livello { get; set; }
        public static bool Flag10 { get; set; }
        public static bool Recupera_Storico { get; set; }
        public static int QtaDefault { get; set; }
        /// <summary>
        /// Initialized to "" rather than left null, so string calls on it are safe before
        /// configuration is loaded.
        /// </summary>
        public static string spath_catalogo { get; set; } = "";
        public static bool NoBorsellino { get; set; }
        public static double Extrabudget { get; set; }
        public static bool Fuorifidobors { get; set; }
        public static bool Bloccabudget { get; set; }
        public static bool Borscapoarea { get; set; }
        public static bool Prezzimovimentato { get; set; }
        public static bool Scontimovimentato { get; set; }
        public static int MaxOrdini { get; set; }
        public static int Filprminimo { get; set; }
        public static bool BloccaCli { get; set; }
        public static string Tipo_Azienda { get; set; }
        public static bool Brabero { get; set; }
        public static bool REGGIANA;
        /// <summary>
        /// References to live activities, kept so other code can reach open screens; Call_Stat
        /// shows its "no data" toast on ElencoClienti, so that reference must be set before the PDF
        /// path fails.
        /// </summary>
        public static Activity Testata_Ordine_Act;
        public static Activity Dettaglio_Ordine_Act;
        public static Activity Scadenzario;
        public static Activity ElencoClienti;
        public static Activity ElencoOrdini;
        public static Activity Activity_appl;
        public static Anagrafica_Cliente Anagrafica;
        public static MainMenu Act_Menu;
        public static bool ModPaginTestata { get; set; }
        public static int Decimali { get; set; }
        public static int Decimaliqta { get; set; }
        /// <summary>
        /// Starts as "" like spath_catalogo, whereas the other string settings start null.
        /// </summary>
        public static string Societa { get; set; } = "";
        public static bool Zenletra { get; set; }
        public static bool Visualizza_Costo_Totale { get; set; }
        public static bool Visualizza_Margine_Totale { get; set; }
        public static string Escludi_Listino { get; set; }
        public static bool Borsellinounico { get; set; }
        public static bool Borsellinomerce { get; set; }

        public static SignErrors _signError;

        /// <summary>
        /// Explicitly 0, which is also the default an int field would get.
        /// </summary>
        public static int TypeBarcode_Use=0;
        public static bool Gestione_Sostituzione;
        public static int PosizioneScontoQta { get; set; }
        public static int Quale_Valore { get; set; }
        public static bool Escludi_Scontopagamento { get; set; }
        public static string VersioneSoftware { get; set; }
        public static bool Solo_un_Livello { get; set; }
        public static bool ControllaImportoMinimo { get; set; }
        public static double ImportoMinimo { get; set; }
        public static bool Zalterel { get; set; }
        /// <summary>
        /// Absolute value by sign test: -3.5 gives 0 - (-3.5) = 3.5, 2 is returned as is; a NaN
        /// fails the &gt;= 0 test and comes back as 0 - NaN, still NaN.
        /// </summary>
        public static double f_ass(double val)
        {
            if (val >= 0)
                return val;
            else
                return 0 - val;
        }
        /// <summary>
        /// Public alias of the public Filprminimo property; writing either name changes the same
        /// value.
        /// </summary>
        public static int ilprminimo
        {
            set { Filprminimo = value; }
            get  { return Filprminimo; }
        }

        // *** Gestione dati FTP Aziendale
        public static string HostFTPAziendale;
        /// <summary>
        /// Company FTP connection data, kept apart from the in-use values exposed through
        /// HostFTP/UserFTP below.
        /// </summary>
        public static string UserFTPAziendale;
        public static string PasswordFTPAziendale;
        public static string SottodirectoryFTPAziendale;
        public static bool rxtxFTPAziendale;
        public static DateTime dataFTPAziendale;
        // *************************************
        // *** Gestione FTP Secondario di Backup ***
        public static string FTP_BACKUP_HOST;
        /// <summary>
        /// Secondary backup FTP connection data with its own transfer flag and activation date.
        /// </summary>
        public static string FTP_BACKUP_USERNAME;
        public static string FTP_BACKUP_PASSWORD;
        public static string FTP_BACKUP_SUBDIR;
        public static bool FTP_BACKUP_RXTX;
        public static DateTime data_attivazioneFTPSecondario;
        // **************************************
        // *** Gestione Dati FTP Utilizzato ***
        public static string HostFTP
        {
            set { FHostFTP = value; }
            get { return FHostFTP; }
        }

        public static bool Gestione4decimali
        {
            set { FGestione4decimali = value; }
            get { return FGestione4decimali; }
        }
        public static bool Abilita_Acconti
        {
            set { FAbilita_Acconti = value; }
            get { return FAbilita_Acconti; }
        }
        
        public static string Ordina_Canvass
        {
            set { FOrdina_Canvass = value; }
            get { return FOrdina_Canvass; }
        }

        public static bool VisualizzaPezzoalPezzo
        {
            set { FVisualizzaPezzoalpezzo = value; }
            get { return FVisualizzaPezzoalpezzo; }
        }
        /// <summary>
        /// Selected row indexes of the macro, department and sub-department lists, stored so a list
        /// can be re-shown at the same position.
        /// </summary>
        public static int Riga_Reparti_Selected
        {
            set { FRiga_Reparti_Selected = value; }
            get { return FRiga_Reparti_Selected; }
        }

        public static bool AzzeraScontiseOmaggi
        {
            set { FAzzeraScontiseOmaggi = value; }
            get { return FAzzeraScontiseOmaggi; }
        }
        /// <summary>
        /// Wrapper over the private F_TipoRicerca; Quale_Ricerca_Articoli wraps a different value,
        /// FQuale_Ricerca_Articoli.
        /// </summary>
        public static int TipoRicerca
        {
            set { F_TipoRicerca = value; }
            get { return F_TipoRicerca; }
        }
        public static int Riga_Macro_Selected
        {
            set { FRiga_Macro_Selected = value; }
            get { return FRiga_Macro_Selected; }
        }
        public static int Riga_Sotto_Selected
        {
            set { FRiga_Sotto_Selected = value; }
            get { return FRiga_Sotto_Selected; }
        }
        public static bool Prima_visualizzazione_macro
        {
            set { FPrima_visualizzazione_macro = value; }
            get { return FPrima_visualizzazione_macro; }
        }
        public static bool Prima_visualizzazione_reparto
        {
            set { FPrima_visualizzazione_reparto = value; }
            get { return FPrima_visualizzazione_reparto; }
        }
        public static bool Prima_visualizzazione_sottoreparto
        {
            set { FPrima_visualizzazione_sottoreparto = value; }
            get { return FPrima_visualizzazione_sottoreparto; }
        }
        public static bool ModificaUV
        {
            set { FModificaUV = value; }
            get { return FModificaUV; }
        }
        public static bool Visualizza_Margine
        {
            set { FVisualizza_Margine = value; }
            get { return FVisualizza_Margine; }
        }
        public static bool Visualizza_Costo
        {
            set { FVisualizza_Costo = value; }
            get { return FVisualizza_Costo; }
        }
        public static bool FatturatoCorrispettivo
        {
            set { FFatturatoCorrispettivo = value; }
            get { return FFatturatoCorrispettivo; }
        }
        public static int Quale_Ricerca_Articoli
        {
            set { FQuale_Ricerca_Articoli = value; }
            get { return FQuale_Ricerca_Articoli; }
        }
        public static bool CambioListino
        {
            set { FCambioListino = value; }
            get { return FCambioListino; }
        }
        public static bool Sconto1
        {
            set { FSconto1 = value; }
            get { return FSconto1; }
        }
        public static bool Sconto2
        {
            set { FSconto2 = value; }
            get { return FSconto2; }
        }
        public static bool Sconto3
        {
            set { FSconto3 = value; }
            get { return FSconto3; }
        }
        public static bool Sconto4
        {
            set { FSconto4 = value; }
            get { return FSconto4; }
        }
        public static double PercSconto1
        {
            set { FPercSconto1 = value; }
            get { return FPercSconto1; }
        }
        public static double PercSconto2
        {
            set { FPercSconto2 = value; }
            get { return FPercSconto2; }
        }
        public static double PercSconto3
        {
            set { FPercSconto3 = value; }
            get { return FPercSconto3; }
        }
        public static double PercSconto4
        {
            set { FPercSconto4 = value; }
            get { return FPercSconto4; }
        }
        public static bool CambioSconti
        {
            set { FCambioSconti = value; }
            get { return FCambioSconti; }
        }
        public static bool AbilitaOmaggi
        {
            set { FAbilitaOmaggi = value; }
            get { return FAbilitaOmaggi; }
        }
        public static bool CambioPrezzi
        {
            set { FCambioPrezzi = value; }
            get { return FCambioPrezzi; }
        }
        public static int GiorniStoricoOrdini
        {
            set { FGiorniStoricoOrdini = value; }
            get { return FGiorniStoricoOrdini; }
        }
        public static int GiorniStoricoIncassi
        {
            set { FGiorniStoricoIncassi = value; }
            get { return FGiorniStoricoIncassi; }
        }
        public static int GiorniAperturaPartita
        {
            set { FGiorniAperturaPartita = value; }
            get { return FGiorniAperturaPartita; }
        }
        public static bool RivalsaOmaggi
        {
            set { FRivalsaOmaggi = value; }
            get { return FRivalsaOmaggi; }
        }
        public static string UserFTP
        {
            set { FUserFTP = value; }
            get { return FUserFTP; }
        }
        public static string Password_Parametri
        {
            set { FPassword_Parametri = value; }
            get { return FPassword_Parametri; }
        }
        public static string PasswordFTP
        {
            set { FPasswordFTP = value; }
            get { return FPasswordFTP; }
        }
        public static string SottodirectoryFTP
        {
            set { FSottodirectoryFTP = value; }
            get { return FSottodirectoryFTP; }
        }
        public static string Codicegente
        {
            set { FCodiceagente = value; }
            get { return FCodiceagente; }
        }
        /// <summary>
        /// Reading clamps the stored value: 0 or a negative becomes 1, 7 becomes 4, 3 stays 3; the
        /// setter does not clamp, so the raw value stays in FTipoNotaDefault.
        /// </summary>
        public static int TipoNotaDefault
        {
            set { FTipoNotaDefault = value; }
            get { if (FTipoNotaDefault < 1) return 1; else if (FTipoNotaDefault > 4) return 4; return FTipoNotaDefault; }
        }
        public static bool rxtx
        {
            set { Frxtx = value; }
            get { return Frxtx; }
        }
        public static double GiorniConsegna
        {
            set { FGiorniConsegna = value; }
            get { return FGiorniConsegna; }
        }
        /// <summary>
        /// Empty string reads as "P": setting "" then reading gives "P", setting "V" gives "V";
        /// null is not replaced.
        /// </summary>
        public static string Tiposco1
        {
            set { FTiposco1 = value; }
            get { if (FTiposco1 == "") return "P"; else return FTiposco1; }
        }
        public static string Tiposco2
        {
            set { FTiposco2 = value; }
            get { if (FTiposco2 == "") return "P"; else return FTiposco2; }
        }
        public static string Tiposco3
        {
            set { FTiposco3 = value; }
            get { if (FTiposco3 == "") return "P"; else return FTiposco3; }
        }

        public static string Tiposco4
        {
            set { FTiposco4 = value; }
            get { if (FTiposco4 == "") return "P"; else return FTiposco4; }
        }
        /// <summary>
        /// Looks up quantity discounts for an article and its discount category in
        /// Cl_Ordine.myList_Scontiqta and delegates the quantity computation to
        /// MyDatabase.F_Imposta_QtaSCQuantita. It needs myList_Scontiqta to be filled and, when the
        /// article matches, Cl_Ordine.item_articolo to be set, since the first block reads its
        /// fields.
        /// </summary>
        public static double Controlla_Sconti_qta(string sarticolo, string scatsconto, double old_qtaven, double QtaOrdinata)
        {
            // With no matching entry neither block assigns b, so the result is 0.
            double  b = 0; 
            // Article-level block: entries for the customer's special discount code win over the
            // regular code, because the regular code is only checked in the else branch.
            if (Cl_Ordine.myList_Scontiqta.Where(ee => ee.CODICECLICAT == Cl_Cliente.CodiceScontoSpeciale && ee.CODICEARTGRU == sarticolo).Count() > 0)
            {
                // Here the article code comes from Cl_Ordine.item_articolo.Codice, while the
                // regular-code branch below passes sarticolo; both use item_articolo.codice_sconto
                // as the discount key.
                b = MyDatabase.F_Imposta_QtaSCQuantita(Cl_Ordine.item_articolo.codice_sconto, Cl_Ordine.item_articolo.Codice, old_qtaven, QtaOrdinata, true);

            }
            else if (Cl_Ordine.myList_Scontiqta.Where(ee => ee.CODICECLICAT == Cl_Cliente.CodiceSconto && ee.CODICEARTGRU == sarticolo).Count() > 0)
            {
                b = MyDatabase.F_Imposta_QtaSCQuantita(Cl_Ordine.item_articolo.codice_sconto, sarticolo, old_qtaven, QtaOrdinata, true);
            }

            // Category-level block, independent of the article block: when it matches it
            // overwrites b. Example: a special-code entry for the article and a regular-code entry
            // for the category both exist; the article call runs first, then the category call
            // replaces its result, so the category result is returned.
            if (Cl_Ordine.myList_Scontiqta.Where(ee => ee.CODICECLICAT == Cl_Cliente.CodiceScontoSpeciale && ee.CODICEARTGRU == scatsconto).Count() > 0)
            {

                b = MyDatabase.F_Imposta_QtaSCQuantita(scatsconto, sarticolo, old_qtaven, QtaOrdinata, true);

            }
            else if (Cl_Ordine.myList_Scontiqta.Where(ee => ee.CODICECLICAT == Cl_Cliente.CodiceSconto && ee.CODICEARTGRU == scatsconto).Count() > 0)
            {

                b = MyDatabase.F_Imposta_QtaSCQuantita(scatsconto, sarticolo, old_qtaven, QtaOrdinata, true);
            }
           
            return b;
        }

        public static string Codice_terminale
        {
            set { FCodice_terminale = value; }
            get { return FCodice_terminale; }
        }
        public static string Nomeagente
        {
            set { FNomeagente = value; }
            get { return FNomeagente; }
        }
        
        /// <summary>
        /// Builds a new list on every call, so callers can change it freely; it holds 26 items "A"
        /// to "Z" in alphabetical order, with only Heading set.
        /// </summary>
        public static List<TableItem> Imposta_Lettere()
        {
            List<TableItem> itemLista = new List<TableItem>();
            itemLista.Add(new TableItem { Heading = "A" });
            itemLista.Add(new TableItem { Heading = "B" });
            itemLista.Add(new TableItem { Heading = "C" });
            itemLista.Add(new TableItem { Heading = "D" });
            itemLista.Add(new TableItem { Heading = "E" });
            itemLista.Add(new TableItem { Heading = "F" });
            itemLista.Add(new TableItem { Heading = "G" });
            itemLista.Add(new TableItem { Heading = "H" });
            itemLista.Add(new TableItem { Heading = "I" });
            itemLista.Add(new TableItem { Heading = "J" });
            itemLista.Add(new TableItem { Heading = "K" });
            itemLista.Add(new TableItem { Heading = "L" });
            itemLista.Add(new TableItem { Heading = "M" });
            itemLista.Add(new TableItem { Heading = "N" });
            itemLista.Add(new TableItem { Heading = "O" });
            itemLista.Add(new TableItem { Heading = "P" });
            itemLista.Add(new TableItem { Heading = "Q" });
            itemLista.Add(new TableItem { Heading = "R" });
            itemLista.Add(new TableItem { Heading = "S" });
            itemLista.Add(new TableItem { Heading = "T" });
            itemLista.Add(new TableItem { Heading = "U" });
            itemLista.Add(new TableItem { Heading = "V" });
            itemLista.Add(new TableItem { Heading = "W" });
            itemLista.Add(new TableItem { Heading = "X" });
            itemLista.Add(new TableItem { Heading = "Y" });
            itemLista.Add(new TableItem { Heading = "Z" });
            return itemLista;
        }

        /// <summary>
        /// Despite the name, strName is treated as a file-system path and opened with
        /// File.OpenRead, not looked up among the APK assets.
        /// </summary>
        public static Bitmap getBitmapFromAsset(string strName, Activity act)
        {
            AssetManager assetManager = act.Resources.Assets;
            Stream istr = null;
            try
            {
                // File.Exists returns false for a missing file or an invalid path, so in that case
                // istr stays null.
                if (System.IO.File.Exists(strName))
                {
                    istr = System.IO.File.OpenRead(strName);
                }
            }
            catch (System.Exception eee)
            {
                // An exception while opening is caught and its message kept only in a local
                // variable; istr then stays null and the method carries on.
                String esss = eee.Message;

            }
            // Decodes whatever stream was opened; when the file was missing or the open failed,
            // the null istr is passed as is.
            Bitmap bitmap = BitmapFactory.DecodeStream(istr);
            return bitmap;
        }
      
        /// <summary>
        /// Maps today's local date to a day code: Monday and Sunday both give 0, Tuesday 1 through
        /// Saturday 5; on a Thursday the chain reaches the THURSDAY test and returns 3.
        /// </summary>
        public static int giorno_settimana()
        {
            int giorno_set; // 0-->lunedi' e domenica 1-->martedi' 2-->mercoledi' 3-->giovedi' 4-->venerdi' 5-->sabato

            // DayOfWeek.ToString() yields the enum's English names whatever the device culture, so
            // comparing with these literals works on any locale.
            if (DateTime.Today.DayOfWeek.ToString().ToUpper() == "MONDAY" || DateTime.Today.DayOfWeek.ToString().ToUpper() == "SUNDAY")
                giorno_set = 0;
            else if (DateTime.Today.DayOfWeek.ToString().ToUpper() == "TUESDAY")
                giorno_set = 1;
            else if (DateTime.Today.DayOfWeek.ToString().ToUpper() == "WEDNESDAY")
                giorno_set = 2;
            else if (DateTime.Today.DayOfWeek.ToString().ToUpper() == "THURSDAY")
                giorno_set = 3;
            else if (DateTime.Today.DayOfWeek.ToString().ToUpper() == "FRIDAY")
                giorno_set = 4;
            else if (DateTime.Today.DayOfWeek.ToString().ToUpper() == "SATURDAY")
                giorno_set = 5;
            else
                giorno_set = 1;
            return giorno_set;
        }

        /// <summary>
        /// Left-pads to two characters with one "0": "7" becomes "07", "12" stays, "" becomes "0";
        /// a null argument throws NullReferenceException on Length.
        /// </summary>
        static string f_2(string ss)
        {
            if (ss.Length < 2)
                ss = "0" + ss;
            return ss;
        }

     /// <summary>
     /// Creates an order PDF with a signature and returns what
     /// CL_CreaPdfOrdine_Standard.CreaPdfOrdine returns, which Call_Stat treats as the file path.
     /// It passes storico as false, an empty pp and the device code from Codice_terminale.
     /// </summary>
     public   static string Call_Stat_Tentata(DateTime data_ordine, string Numero_Ordine, string slogo,string s_firma)
     {
            string dataPath = System.IO.Path.Combine(System.Environment.GetFolderPath(System.Environment.SpecialFolder.Personal), "pdf");

            // The public DCIM folder on external storage replaces the Personal path set just
            // above, so the PDFs end up under DCIM/ordinipdf.
            dataPath = Android.OS.Environment.GetExternalStoragePublicDirectory(Android.OS.Environment.DirectoryDcim).AbsolutePath.ToString();

            dataPath = System.IO.Path.Combine(dataPath, "ordinipdf");

            // CreateDirectory also creates any missing parent folders, so the first call on a
            // device prepares the whole path before the PDF is written.
            if (!Directory.Exists(dataPath))
                Directory.CreateDirectory(dataPath);

            String pp = "";
            string sd = "";
            CL_CreaPdfOrdine_Standard clPdf = new CL_CreaPdfOrdine_Standard();

            sd=clPdf.CreaPdfOrdine(data_ordine, Numero_Ordine, Codice_terminale, dataPath, pp, slogo, false,s_firma);
            return sd;
        }
    
        /// <summary>
        /// Builds an order PDF and opens it in an external viewer; only quale 600 is handled, any
        /// other value just makes sure the output folder exists. The signature argument to
        /// CreaPdfOrdine is empty here, and storico is passed through to it.
        /// </summary>
        public static void Call_Stat(int quale, DateTime data_ordine, string Numero_Ordine, bool storico,string s_logo,Activity activity,string semail)
        {

            string dataPath = System.IO.Path.Combine(System.Environment.GetFolderPath(System.Environment.SpecialFolder.Personal), "pdf");

            dataPath = Android.OS.Environment.GetExternalStoragePublicDirectory(Android.OS.Environment.DirectoryDcim).AbsolutePath.ToString();

            dataPath = System.IO.Path.Combine(dataPath, "ordinipdf");

            if (!Directory.Exists(dataPath))
                Directory.CreateDirectory(dataPath);

           String pp = "";
            string sd = "";
            
               // A long toast is shown before generation because CreaPdfOrdine runs on the calling
               // thread and the screen waits for it.
               if (quale == 600)
            {
				Toast.MakeText(activity, "Generazione pdf in corso...", ToastLength.Long).Show();
				CL_CreaPdfOrdine_Standard clPdf = new CL_CreaPdfOrdine_Standard();

                sd = clPdf.CreaPdfOrdine(data_ordine, Numero_Ordine, Codice_terminale, dataPath, pp, s_logo, storico,"");

                // The returned path is checked on disk: if the file exists it is opened, otherwise
                // the user sees "Nessun dato da stampare" on the ElencoClienti activity.
                if (System.IO.File.Exists(sd))
                {
                                        
                    if (quale == 600)
                    {

                        Java.IO.File file = new Java.IO.File(sd);

		                Android.Net.Uri path = Android.Net.Uri.FromFile(file);

						Intent pdfintent = new Intent(Intent.ActionView);

						pdfintent.SetDataAndType(path, "application/pdf");

						pdfintent.SetFlags(ActivityFlags.ClearTop);

						pdfintent.SetFlags(ActivityFlags.NoHistory);
						activity.StartActivity(pdfintent);

					}
                }
                else
                {
                    Toast.MakeText(Cl_Applicazione.ElencoClienti, "Nessun dato da stampare", ToastLength.Short).Show();
                }
                clPdf = null;

            }
            

        }
        /// <summary>
        /// Cuts a string to at most ilen characters: ("ABCDEF", 3) gives "ABC", a shorter string is
        /// returned unchanged; a negative ilen makes Substring throw ArgumentOutOfRangeException,
        /// and a null string throws on Length.
        /// </summary>
        static string f_len(string sringa, int ilen)
        {
            if (sringa.Length > ilen)
                sringa = sringa.Substring(0, ilen);
            return sringa;
        }

    }

}
