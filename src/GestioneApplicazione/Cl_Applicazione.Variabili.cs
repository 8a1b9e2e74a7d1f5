/*
 * Holds process-wide static state shared by the rest of the partial class: lookup lists,
 * management-control totals, catalog display settings, feature switches and connection settings.
 * Imposta_Directory reads the user's personal folder, stores it in spath_application, creates the
 * tx and rx subfolders beneath it, and then calls Comprimi_Files. All fields are public, static
 * and mutable, so any code can change them, and every reader sees the latest value. Code that
 * reads spath_application before Imposta_Directory has run still sees its initial value.
 */
using IxteNia.DefinizioneTipi;
using System;
using System.Collections.Generic;

namespace IxteNia.GestioneApplicazione
{
    partial class Cl_Applicazione
    {
        public static string spath_application = "";

        /// <summary>
        /// These lists start empty rather than null, so callers can enumerate or add to them before
        /// any data has been loaded.
        /// </summary>
        public static List<TableItem_Giri> mygiri = new List<TableItem_Giri>();
        public static List<TableItem_TipoOrdine> mytipoordine = new List<TableItem_TipoOrdine>();
        public static List<TableItem_Pagamenti> mypagamenti = new List<TableItem_Pagamenti>();

        //Controllo di gestione
        //***********************************
        public static double Tot_sta_anno = 0;
        /// <summary>
        /// These are previous-year counterparts of the current-year total, each split into value,
        /// Qta and Ett figures. All of them start at zero and are shared process-wide until code
        /// overwrites them.
        /// </summary>
        public static double Totstat_anno_prec = 0;
        public static double Tot_sta_anno_Qta = 0;
        public static double Tot_sta_anno_Ett = 0;
        public static double Totstat_anno_prec_Qta = 0;
        public static double Totstat_anno_prec_Ett = 0;
        public static double Tot_Dis = 0;
        public static List<Statistiche> list_statistiche = new List<Statistiche>();
        //***********************************

        public static string _googleMaps = "https://www.google.it/maps/search/ ";

        /// <summary>
        /// Directory.CreateDirectory does nothing when the folder already exists, so calling this
        /// on later starts keeps the existing tx and rx folders and their contents.
        /// </summary>
        public static void Imposta_Directory()
        {
            string _path = System.Environment.GetFolderPath(Environment.SpecialFolder.Personal);
            spath_application = _path;
            // Path.Combine joins the folder and name with the platform separator, so a personal
            // folder of /home/u gives /home/u/tx.
            System.IO.Directory.CreateDirectory(System.IO.Path.Combine(_path, "tx"));
            System.IO.Directory.CreateDirectory(System.IO.Path.Combine(_path, "rx"));

            // This runs only after spath_application is set and both subfolders exist.
            Comprimi_Files();

        }

        /// <summary>
        /// Starting at DateTime.MinValue means any real update date compares later than this value.
        /// </summary>
        public static DateTime Data_Ultimo_Aggiornamento_Catalogo = DateTime.MinValue;

        public static List<SIACVBL> lsSiacvbl = new List<SIACVBL>();
        public static List<SIACVWL> lcSiacvwl = new List<SIACVWL>();

        public static bool Gestione_Controllo_Fido = false;
        public static int Giorni_Tolleranza_Fido = 0;
        public static bool RiceviLogo = false;
        public static bool StampaOrdine = false;

        public static bool Modalita_Catalogo = false;

        public static bool In_Refresh_Catalogo = false;
        public static int NumberColumn_foto = 3;
        /// <summary>
        /// The catalog grid state lives here alongside this list, so every page that draws the
        /// catalog shares the same column count, width and position.
        /// </summary>
        public static List<TableArticoli_Catalogo> lista_articoli_catalogo = new List<TableArticoli_Catalogo>();
        public static int Larghezza_griglia_catalogo = 0;
        public static int NColonna = 0;
        public static int NRiga = 0;
        public static bool Gestione_Questionari = false;
        public static bool Gestione_Distributori = false;

        public static int _Index_cli_selected = 0;

        public static int Tipo_Ricerca_Cliente = 0;//0=aath, 1=like
        public static string _stringa_ricerca = "";
        public static void Update_Lista_Cli(string scli)
        {


        }


        public static double Coord_x = 45.4857628718563;
        public static double Coord_y = 9.22965009570089;

        public static bool Attiva_GPS_Ordini = false;
        public static bool Layout_Vertical = true;
        public static bool Barcode_Use = false;

        public static bool TentataVendita = true;
        /// <summary>
        /// This object is created when the class is first used, so it is not null unless something
        /// assigns null to it.
        /// </summary>
        public static Tentata_Vendita Obj_vendita = new Tentata_Vendita();

        public static int quale_dispositivo = 1;
        public static bool ALGIDA = false;
        public static bool VELLAVIA = false;
        public static bool Briravan = false;
        public static bool BRIVAVO = false;
        public static bool TALBELIO = false;
        public static bool TELDAZA = false;
        public static bool DORVATIX = false;
        public static bool SOFTEVOLUTION = false;
        public static bool GiacenzePZ = true;
        public static int len_art = 5;
        public static bool GestioneAbbuono = false;

        /// <summary>
        /// Like Obj_vendita, this header record exists from class initialisation onward.
        /// </summary>
        public static TRecord_Intestazione Intestazione = new TRecord_Intestazione();

        public static int RisoluzioneSchermo = 6000;

        //wifi
        public static string HostFTPWIFI = "";
        public static string UserFTPWIFI = "";
        public static string PasswordFTPWIFI = "";

        //webservice url
        public static string s_webservice = "";
        public static bool Bontal = false;

        /// <summary>
        /// Data ultimo ricevimento da webservice
        /// </summary>
        public static DateTime Data_Ultimo_Aggiornamento = DateTime.MinValue;

        /// <summary>
        /// The initial value is a string of fourteen zeros, kept as text rather than as a DateTime.
        /// </summary>
        public static string s_datafiltro = "00000000000000";//stabilisce la data del ricevimento cat da webservice
        public static DateTime data_inizializza = DateTime.MinValue;

        public static bool ricez_iniz = false;

        public static string Magazzino = "";

        public static bool Blocca_APIDISPO = false;
        public static bool Attiva_APIDISPO = false;
        public static string WEB_APIDISPO = "";
        public static bool Richiedi_Firma = false;

        public static bool Trasmetti_PDF = false;

        public static bool Interfaccia_Maestrale = false;
        public static bool InterfacciaM2 = false;
        public static bool Watt_Desktop = true;

        /// <summary>
        /// This list also starts empty, so enumerating it before loading yields no items instead of
        /// throwing.
        /// </summary>
        public static List<SIAARTICOLIBOX> lisartbox = new List<SIAARTICOLIBOX>();

        public static string AziendaInterfaccia = "";

        public static bool Gestioneconsegnatari = false;

        public static string TipoDocumentoDelivery = "C";

        public static bool Attivacontacarico = false;

        public static bool IntegramerceCarico = true;
    }
}
