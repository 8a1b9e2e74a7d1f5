/*
 * Declares integer code constants and plain data holders with no behaviour: Costanti groups the
 * codes, and the classes after it only carry auto-properties or public fields. Any logic that
 * fills, reads or persists these objects is not here. Several holders repeat one group of fields
 * under a numeric suffix, such as four purchase slots in TableArticoli, three payment slots in
 * Item_Partita and twelve month blocks in Statistiche, so code that walks them must choose the
 * property by its suffix. SIACLIENTIGAMME is the only type here that carries SQLite attributes.
 */
using Android.Views;
using System;
using System.Collections.Generic;
using SQLite;

namespace IxteNia.DefinizioneTipi
{
	/// <summary>
	/// Has no modifier, so it is internal and visible only inside its own assembly. Every member is
	/// const, so the C# compiler copies each value into the code that uses it. Changing a value
	/// therefore only reaches callers in other assemblies once those are rebuilt.
	/// </summary>
	class Costanti
	{
		/// <summary>
		/// The codes are plain int constants, and C# does not check that two constants in a class
		/// hold different values. Before adding a code or changing a value, search every value in
		/// the class, because a switch over these codes cannot tell apart two names that share a
		/// number.
		/// </summary>
		public const int DATE_DIALOG_ID   = 0;
		public const int DATE_DIALOG_ID2  = 200;
		public const int DATE_DIALOG_ID3  = 300;
		public const int DATE_DIALOG_ID4  = 301;
		/// <summary>
		/// The dialog codes are not kept in numeric order. For example, DIALOG_YES_NO_LONG_MESSAGE
		/// (2) is declared after codes in the 80s and 110s. A code's position in the list says
		/// nothing about its value.
		/// </summary>
		public const int DIALOG_YES_NO_MESSAGE = 1;
		public const int DIALOG_PR_MINIMO = 88;
		public const int DIALOG_PR_MINIMO_CONFERMA = 89;
		public const int DIALOG_SFORO_BORSELLINO = 90;
		public const int DIALOG_CHIUDICANVASS = 111;
		public const int DIALOG_TABELLE= 112;
		public const int DIALOG_YES_NO_LONG_MESSAGE = 2;
		public const int DIALOG_LIST = 3;
		public const int DIALOG_PROGRESS = 4;
		public const int DIALOG_SINGLE_CHOICE = 5;
		public const int DIALOG_MULTIPLE_CHOICE = 6;
		public const int DIALOG_TEXT_ENTRY = 7;
		public const int DIALOG_MULTIPLE_CHOICE_CURSOR = 8;
		public const int DIALOG_YES_NO_ULTRA_LONG_MESSAGE = 9;
		public const int DIALOG_YES_NO_OLD_SCHOOL_MESSAGE = 10;
		public const int DIALOG_YES_NO_HOLO_LIGHT_MESSAGE = 11;
		public const int DIALOG_CLOSE_APP_MESSAGE = 121;
		public const int DIALOG_MSG_TRASMISSIONEPARZIALE = 123;
		/// <summary>
		/// Named like a dialog code but missing the DIALOG_ prefix. Only its value is fixed here.
		/// </summary>
		public const int  DIGITSCONTRINO = 489;
		public const int  DIALOG_NORIGHE = 77;

		public const int INSERISCINUMEROSCONTRINO = 788;
		public const int Max_Corrispettivo = 79;
		public const int DIALOG_Corrispettivo = 80;
		public const int DIALOG_Azzera_OmaggioCorrispettivo = 81;
		public const int DIALOG_NOCONTATI = 93;

		/// <summary>
		/// The only string constant in the class. Every other member is an int.
		/// </summary>
		public const string SAMPLE_CATEGORY = "mono.apidemo.sample";
		/// <summary>
		/// The password-related codes are spread over 12, 13 and 25 to 30, so they do not form one
		/// contiguous range that a range test could match.
		/// </summary>
		public const int DIALOG_YES_NO_MESSAGE_PASSWORD = 12;
		public const int DIALOG_VERIFICA_PASSWORD = 25;
		public const int DIALOG_TEXT_ENTRY_VERIFICAPWD_OK = 26;
		public const int DIALOG_YES_PASSWORD_ACCETTATA = 27;
		public const int DIALOG_CLICLO_PASSWORD = 30;
		public const int DIALOG_YES_NO_MESSAGE_PASSWORD_WRONG = 13;
		public const int DIALOG_TEXT_ENTRY_RIGA_ORDINE = 14;
		public const int DIALOG_NOTE_ORDINE = 15;
		public const int DIALOG_TRASMISSIONE = 16;
		public const int DIALOG_RECUPERO_ORDINE = 17;
		public const int DIALOG_CONSUNTIVOBORS = 18;
		public const int DIALOG_ANNULLA_DOCUMENTO = 19;
		/// <summary>
		/// The credit-limit, blocked-customer, margin and collection codes sit between 69 and 93,
		/// apart from 180, 609 and 610. A check meant to cover the whole group must list the names,
		/// not test a range.
		/// </summary>
		public const int DIALOG_FUORI_FIDO_BLOCCO = 70;
		public const int DIALOG_FUORI_FIDO_CONTINUA = 71;
		public const int DIALOG_FUORI_FIDO_INCASSA = 72;
		public const int DIALOG_CLIENTE_BLOCCATO = 73;
		public const int DIALOG_CLIENTE_SEGNALABLOCCATO = 180;
		public const int DIALOG_LICENZA_SCADUTA = 74;
		public const int DIALOG_BLOCCA_SOTTOMARGINE = 75;
		public const int DIALOG_SEGNALA_SOTTOMARGINE= 76;
		public const int DIALOG_BLOCCO_CLIENTE_NUOVO = 78;
		public const int DIALOG_CLIENTE_SENZAPIVA = 79;
		public const int DIALOG_FUORIFIDOPARTITE = 92;
		public const int DIALOG_CONFERMI_SENZAINCASSO = 609;
		public const int DIALOG_CONFERMI_INCASSODIVERSO = 610;
		public const int DIALOG_NOINCASSI = 82;

		public const int DIALOG_SCONTOMAX = 69;
		public const int DIALOG_NOMULTIPLO = 606;
		/// <summary>
		/// The codes from 600 up belong to several groups, so a value near 600 cannot be assigned
		/// to a group by its number alone.
		/// </summary>
		public const int DIALOG_CONFERMA_AZZERA_CANVASS = 600;
		public const int DIALOG_CONTROLLO_IMPORTO_MINIMO = 601;
		public const int DIALOG_CONTROLLO_QUANTITA_ZERO = 602;
		public const int DIALOG_CONTROLLO_FATTURA_SOSPESA = 603;
		public const int DIALOG_CONTROLLO_DOCUMENTO_DRAFT = 604;
		public const int DIALOG_DCOBLOCCATI  = 605;
		public const int DIALOG_INIZIO_GIRO = 83;
		public const int DIALOG_STAMPA_GIACENZE = 84;
		public const int DIALOG_STAMPA_DOCUMENTO = 85;
		public const int DIALOG_CONFERMA_FINE_GIRO = 86;
		public const int DIALOG_NO_GIRO = 87;
		public const int DIALOG_RISTAMPA_FINE_GIRO = 88;
		public const int DIALOG_CONFERMA_IMPORTAZIONE = 89;
		public const int DIALOG_CONFERMA_CICLO_FINE = 90;
		public const int DIALOG_NO_FINEGIRO = 91;
		public const int DIALOG_TRASMETTICONTE = 903;

		/// <summary>
		/// Customer search modes run from 20 to 24, one value per search key. A caller can switch
		/// on these names to choose the search.
		/// </summary>
		public const int RICERCA_CLIENTI_CODICE = 20;
		public const int RICERCA_CLIENTI_RAGIONE_SOCIALE = 21;
		public const int RICERCA_CLIENTI_GIORNOVISITA = 22;
		public const int RICERCA_CLIENTI_LOCALITA = 23;
		public const int RICERCA_CLIENTI_ALFA = 24;

		/// <summary>
		/// Day indices start at Monday = 0 and end at Saturday = 5, with no Sunday.
		/// System.DayOfWeek instead counts Sunday = 0 and Monday = 1. Converting therefore needs a
		/// shift: Wednesday is DayOfWeek 3 but GGMERCOLEDI 2, and DayOfWeek.Sunday (0) has no match
		/// here.
		/// </summary>
		public const int GGLUNEDI = 0;
		public const int GGMARTEDI = 1;
		public const int GGMERCOLEDI = 2;
		public const int GGGIOVEDI = 3;
		public const int GGVENERDI = 4;
		public const int GGSABATAO = 5;

		/// <summary>
		/// Article search modes run from 40 to 45, a separate band from the customer search modes
		/// at 20 to 24.
		/// </summary>
		public const int RICERCA_ARTICOLI_CODICE =40;
		public const int RICERCA_ARTICOLI_DESCRIZIONE =41;
		public const int RICERCA_ARTICOLI_MACRO = 42;
		public const int RICERCA_ARTICOLI_NELLACOPIACOMMISSIONE = 43;
		public const int RICERCA_ARTICOLI_NELLAANAGRAFICA = 44;
		public const int RICERCA_ARTICOLI_GIACENZA = 45;

		/// <summary>
		/// Resize modes: both sides, height only or width only.
		/// </summary>
		public const int RIDIMENSIONA_WIDTH_HEIGHT = 50;
		public const int RIDIMENSIONA_HEIGHT = 51;
		public const int RIDIMENSIONA_WIDTH = 52;

		/// <summary>
		/// Three list levels, from the widest (60) to the narrowest (62).
		/// </summary>
		public const int LISTA_MACROREPARTI = 60;
		public const int LISTA_REPARTI = 61;
		public const int LISTA_SOTTOREPARTI = 62;

		/// <summary>
		/// Three numbered sets of cheque fields (Numero, Abi, Cab), each with suffixes 1 to 3. The
		/// suffixes line up with the three payment slots of Item_Partita, where slot 1 has no
		/// suffix.
		/// </summary>
		public const int DATE_DIALOG_Numero_Assegno1 = 400;
		public const int DATE_DIALOG_Numero_Assegno2 = 401;
		public const int DATE_DIALOG_Numero_Assegno3 = 402;
		public const int DATE_DIALOG_Abi_Assegno1 = 403;
		public const int DATE_DIALOG_Abi_Assegno2 = 404;
		public const int DATE_DIALOG_Abi_Assegno3 = 405;
		public const int DATE_DIALOG_Cab_Assegno1 = 406;
		public const int DATE_DIALOG_Cab_Assegno2 = 407;
		public const int DATE_DIALOG_Cab_Assegno3 = 408;
		public const int DATE_DIALOG_Incassomaggiore = 409;
		public const int DIALOG_Errore = 999;
		/// <summary>
		/// Abbuono1maggiore to Abbuono3maggiore follow the same 1 to 3 numbering as the Abbuono,
		/// Abbuono2 and Abbuono3 properties of Item_Partita.
		/// </summary>
		public const int Abbuono1maggiore = 411;
		public const int Abbuono2maggiore = 412;
		public const int Abbuono3maggiore = 413;

		/// <summary>
		/// The canvass codes run from 500 to 504. DIALOG_CONFERMA_AZZERA_CANVASS,
		/// DIALOG_CHIUDICANVASS and DIALOG_QUANTITACANVASS live elsewhere in the class.
		/// </summary>
		public const int DIALOG_CANVASSNORAGGIUNTO = 500;
		public const int DIALOG_CONFERMA_REGISTRA_CANVASS = 501;
		public const int DIALOG_QUANTITACANVASS = 502;
		public const int DIALOG_ANNULLA_CANVASS = 503;
		public const int DIALOG_CONFERMI_TRASMISSIONE = 504;

		/// <summary>
		/// Barcode type codes 6001 to 6003. They are ints in the same class as the dialog codes, so
		/// nothing at compile time stops one from being passed where a dialog code is expected.
		/// </summary>
		public const int BARCODE_39 = 6001;
		public const int BARCODE_EAN = 6002;
		public const int BARCODE_QRCODE = 6003;


		public const int DIALOG_TEXT_DOCENTRY = 6004;

		/// <summary>
		/// Print codes mostly run from 1000 to 1019. STAMPA_ORDINE is 600, and DIALOG_GIACSUPERATA
		/// (1007) sits inside the run. A range test for 1000 to 1019 would therefore miss
		/// STAMPA_ORDINE and catch DIALOG_GIACSUPERATA.
		/// </summary>
		public const int STAMPA_GIACENZE = 1000;
		public const int STAMPA_INVENTARIO = 1001;
		public const int STAMPA_DOCUMENTO = 1002;
		public const int STAMPA_XE = 1003;
		public const int STAMPA_CARICO = 1004;
		public const int STAMPA_ResoMag = 1005;
		public const int STAMPA_ResoGlobale = 1006;
		public const int DIALOG_GIACSUPERATA = 1007;
		public const int STAMPA_FineGiro = 1008;
		public const int STAMPA_Ricevuta_Incasso = 1009;
		public const int STAMPA_Reso_Cli = 1010;
		public const int STAMPA_Fatt_Diff = 1011;
		public const int STAMPA_Fattura = 1012;
		public const int STAMPA_DDT = 1013;
		public const int STAMPA_DDT_VAL = 1014;
		public const int STAMPA_SCONTRINO = 1015;
		public const int STAMPA_ORDINE = 600;
		public const int STAMPA_NC = 1016;
		public const int STAMPA_PRENOTAZIONE = 1017;
		public const int STAMPA_MONEY = 1018;
		public const int STAMPA_CICLO_VENDITA = 1019;


		/// <summary>
		/// Detail views use 3000 to 3003. The two dialog codes that follow share the 3000 band.
		/// </summary>
		public const int VISUALIZZA_DET_TASTIERA = 3000;
		public const int VISUALIZZA_DET_LISTINO = 3001;
		public const int VISUALIZZA_DET_STORICO = 3002;
		public const int VISUALIZZA_DET_LOTTI = 3003;
		public const int DIALOG_YES_NO_PRINT = 3004;
		public const int DIALOG_NO_LOTTI_QTA = 3005;

		/// <summary>
		/// Codes for generated document kinds, 4000 to 4006.
		/// </summary>
		public const int GENERATO_FATTURASUORDINE = 4000;
		public const int GENERATO_CARICO = 4001;
		public const int GENERATO_XE = 4002;
		public const int GENERATO_FATTDIFF = 4003;
		public const int GENERATO_RESOTOTALE = 4004;
		public const int GENERATO_NOTAACCREDITO = 4005;
		public const int GENERATO_NOTAADDEBITO = 4006;

		/// <summary>
		/// Table-creation codes. Only their values are fixed here.
		/// </summary>
		public const int CREA_SIACLI = 5001;
		public const int CREA_SIAART = 5002;


		/// <summary>
		/// Screen-size modes. SCHERMO_5POLLICI has the same value as BARCODE_EAN, so the mode must
		/// be read from context, not from the number.
		/// </summary>
		public const int SCHERMO_STANDARD = 6000;
		public const int SCHERMO_5POLLICI = 6001;
		
		public const int DIALOG_SBLOCCO_ORDINI = 6002;
		public const int DIALOG_GESTIONEDELIVERY = 6003;
		public const int DIALOG_CANCELLA_RIGA = 507;
		
		public const int DIALOG_NOLOTTO = 506;
		public const int DIALOG_CONFERMA_RESO_GLOBALE = 507;
	}
		
	#region CLASSI_WEBSERVICES
	/// <summary>
	/// The simplest row holder: one heading string, which is null until set.
	/// </summary>
	public class TableItem
	{
		public string Heading { get; set; }
	}

	public class TableItem_Localita
	{
		public string Descrizione_Localita { get; set; }
	}
	/// <summary>
	/// VAT summary row for one rate. Amounts are double, so binary rounding can leave tiny
	/// remainders. Round before comparing or printing totals summed from several rows.
	/// </summary>
	public class TableItem_Imponibili_Iva
	{
		public double PercIva { get; set; }
		public double Imponibile { get; set; }
		public double Iva { get; set; }
		public double Rivalsaiva { get; set; }
	}
	public class TableItem_Documenti
	{
		public string TipoDocumento { get; set; }
		public string Numero { get; set; }
	}

	/// <summary>
	/// Stock reply for one product. giacenza is decimal, unlike the double amounts elsewhere in
	/// this file, so mixing it with double values needs an explicit conversion.
	/// </summary>
	public class ProductListResponse
	{
		public string codiceprodotto { get; set; }
		public decimal giacenza { get; set; }
		public string controllodisp { get; set; }
	}

	public class SIACLIENTIGAMME
	{
		/// <summary>
		/// Both key properties carry the SQLite [PrimaryKey] attribute. No other type in this file
		/// has attributes.
		/// </summary>
		[PrimaryKey]
		public string CLIENTE { get; set; }
		[PrimaryKey]
		public string GAMMA { get; set; }
	}

	public class SIACLIFAT
	{
		public string codice { get; set; }
		public string Ragionesociale { get; set; }
		public string Indirizzo { get; set; }
		public string Cap { get; set; }
		public string Citta { get; set; }
		public string Provincia { get; set; }
		public string Piva { get; set; }
		public string CodiceFiscale { get; set; }
	}

	/// <summary>
	/// Request for stock of several products in one store. productList is an array with no
	/// initializer, so it stays null until set, and null is distinct from an empty array.
	/// </summary>
	public class ProductListRequest
	{
		public string magCode { get; set; }
		/// <summary>
		/// Nullable, so a request can leave the kind unset. Null is distinct from Calculated, which
		/// is the enum's zero value and the default a non-nullable DispType would take.
		/// </summary>
		public DispType? dispType { get; set; }
		public string[] productList { get; set; }

		/// <summary>
		/// Nested inside ProductListRequest, so outside code names it ProductListRequest.DispType.
		/// The explicit values 0 and 1 fix the numbers used if the enum is ever converted to int.
		/// </summary>
		public enum DispType
		{
			Calculated = 0,
			Stock = 1,
		}
	}

	/// <summary>
	/// Per-item reply for a collection. DataScadenza is a DateTime here, while the Item_* holders
	/// keep their dates as strings, so moving values between them needs parsing and formatting.
	/// </summary>
	public class WebIncassiG7tResponse
	{
		public string Terminale { get; set; }
		public string Cliente { get; set; }
		public DateTime DataScadenza { get; set; }
		public string NumeroDoc { get; set; }
		public string Result { get; set; }
	}

	/// <summary>
	/// Per-order reply, keyed by terminal and order number. Result is a free string, and the values
	/// it takes are not fixed here.
	/// </summary>
	public class WebOrdiniG7tResponse
	{
		public string Terminale { get; set; }
		public string NumeroOrdine { get; set; }
		public string Result { get; set; }
	}

	/// <summary>
	/// Order payload. PDF_file carries raw bytes, and ListRows holds one string per row. Neither
	/// has an initializer, so both are null until assigned.
	/// </summary>
	public class WebOrdiniG7
	{
		public string Terminale { get; set; }
		public string NumeroOrdine { get; set; }
		public byte[] PDF_file { get; set; }
		public string TipoNota { get; set; }
		public string Nota_ord { get; set; }
		public List<string> ListRows { get; set; }
	}

	/// <summary>
	/// Collection payload, with two string lists that both start null.
	/// </summary>
	public class WebIncassiG7
	{
		public string Terminale { get; set; }
		public List<string> ListDisinc { get; set; }
		public List<string> ListIncassi { get; set; }
	}

	/// <summary>
	/// Holds DES_CLI plus six DES_ string fields, all null until set.
	/// </summary>
	public class SIADES
	{
		public string DES_CLI { get; set; }
		public string DES_DES { get; set; }
		public string DES_DES1 { get; set; }
		public string DES_DES2 { get; set; }
		public string DES_DES3 { get; set; }
		public string DES_DES4 { get; set; }
		public string DES_DES5 { get; set; }
	}

	/// <summary>
	/// Pairs an invoice number with an order number and two DateTime values. An unset date reads as
	/// DateTime.MinValue.
	/// </summary>
	public class TableItem_Fattura_Ord
	{
		public string Numero_Fattura { get; set; }
		public string numero_Ord { get; set; }
		public DateTime Data_Ordine { get; set; }
		public DateTime Data_Registrazione { get; set; }
	}

	/// <summary>
	/// One statistics row: identifying strings, a yearly block of seven amounts, and then twelve
	/// monthly blocks with the same seven amounts each. The _01 to _12 suffixes are always two
	/// digits.
	/// </summary>
	public class Statistiche
	{
		public string Tipo_record { get; set; }
		public string CodiceAgente { get; set; }
		public string NomeAgente { get; set; }
		public string CodiceCliente { get; set; }
		public string NomeCliente { get; set; }
		public string CodiceGruppo { get; set; }
		public string DescrizioneGruppo { get; set; }
		public string CodiceArticolo { get; set; }
		public string DescrizioneArticolo { get; set; }
		/// <summary>
		/// Anno is a string, so years compare as text. A numeric comparison needs parsing first.
		/// </summary>
		public string Anno { get; set; }
		/// <summary>
		/// The yearly block has seven values in the same order as every monthly block: Venduto,
		/// Quantita, Omaggi, the three Dis_ values and Ettolitri.
		/// </summary>
		public double Totale_Venduto_Anno { get; set; }
		public double Totale_Quantita_Anno { get; set; }
		public double Totale_Omaggi_Anno { get; set; }
		public double Dis_Venduto_Anno { get; set; }
		public double Dis_Quantita_Anno { get; set; }
		public double Dis_Omaggi_Anno { get; set; }
		public double Totale_Ettolitri_Anno { get; set; }
		/// <summary>
		/// For month m, pick the suffix m written with two digits. For example, March gives
		/// Totale_Venduto_03 and Dis_Omaggi_03, and December gives Totale_Ettolitri_12.
		/// </summary>
		public double Totale_Venduto_01 { get; set; }
		public double Totale_Quantita_01 { get; set; }
		public double Totale_Omaggi_01 { get; set; }
		public double Dis_Venduto_01 { get; set; }
		public double Dis_Quantita_01 { get; set; }
		public double Dis_Omaggi_01 { get; set; }
		public double Totale_Ettolitri_01 { get; set; }
		public double Totale_Venduto_02 { get; set; }
		public double Totale_Quantita_02 { get; set; }
		public double Totale_Omaggi_02 { get; set; }
		public double Dis_Venduto_02 { get; set; }
		public double Dis_Quantita_02 { get; set; }
		public double Dis_Omaggi_02 { get; set; }
		public double Totale_Ettolitri_02 { get; set; }
		public double Totale_Venduto_03 { get; set; }
		public double Totale_Quantita_03 { get; set; }
		public double Totale_Omaggi_03 { get; set; }
		public double Dis_Venduto_03 { get; set; }
		public double Dis_Quantita_03 { get; set; }
		public double Dis_Omaggi_03 { get; set; }
		public double Totale_Ettolitri_03 { get; set; }
		public double Totale_Venduto_04 { get; set; }
		public double Totale_Quantita_04 { get; set; }
		public double Totale_Omaggi_04 { get; set; }
		public double Dis_Venduto_04 { get; set; }
		public double Dis_Quantita_04 { get; set; }
		public double Dis_Omaggi_04 { get; set; }
		public double Totale_Ettolitri_04 { get; set; }
		public double Totale_Venduto_05 { get; set; }
		public double Totale_Quantita_05 { get; set; }
		public double Totale_Omaggi_05 { get; set; }
		public double Dis_Venduto_05 { get; set; }
		public double Dis_Quantita_05 { get; set; }
		public double Dis_Omaggi_05 { get; set; }
		public double Totale_Ettolitri_05 { get; set; }
		public double Totale_Venduto_06 { get; set; }
		public double Totale_Quantita_06 { get; set; }
		public double Totale_Omaggi_06 { get; set; }
		public double Dis_Venduto_06 { get; set; }
		public double Dis_Quantita_06 { get; set; }
		public double Dis_Omaggi_06 { get; set; }
		public double Totale_Ettolitri_06 { get; set; }
		public double Totale_Venduto_07 { get; set; }
		public double Totale_Quantita_07 { get; set; }
		public double Totale_Omaggi_07 { get; set; }
		public double Dis_Venduto_07 { get; set; }
		public double Dis_Quantita_07 { get; set; }
		public double Dis_Omaggi_07 { get; set; }
		public double Totale_Ettolitri_07 { get; set; }
		public double Totale_Venduto_08 { get; set; }
		public double Totale_Quantita_08 { get; set; }
		public double Totale_Omaggi_08 { get; set; }
		public double Dis_Venduto_08 { get; set; }
		public double Dis_Quantita_08 { get; set; }
		public double Dis_Omaggi_08 { get; set; }
		public double Totale_Ettolitri_08 { get; set; }
		public double Totale_Venduto_09 { get; set; }
		public double Totale_Quantita_09 { get; set; }
		public double Totale_Omaggi_09 { get; set; }
		public double Dis_Venduto_09 { get; set; }
		public double Dis_Quantita_09 { get; set; }
		public double Dis_Omaggi_09 { get; set; }
		public double Totale_Ettolitri_09 { get; set; }
		public double Totale_Venduto_10 { get; set; }
		public double Totale_Quantita_10 { get; set; }
		public double Totale_Omaggi_10 { get; set; }
		public double Dis_Venduto_10 { get; set; }
		public double Dis_Quantita_10 { get; set; }
		public double Dis_Omaggi_10 { get; set; }
		public double Totale_Ettolitri_10 { get; set; }
		public double Totale_Venduto_11 { get; set; }
		public double Totale_Quantita_11 { get; set; }
		public double Totale_Omaggi_11 { get; set; }
		public double Dis_Venduto_11 { get; set; }
		public double Dis_Quantita_11 { get; set; }
		public double Dis_Omaggi_11 { get; set; }
		public double Totale_Ettolitri_11 { get; set; }
		public double Totale_Venduto_12 { get; set; }
		public double Totale_Quantita_12 { get; set; }
		public double Totale_Omaggi_12 { get; set; }
		public double Dis_Venduto_12 { get; set; }
		public double Dis_Quantita_12 { get; set; }
		public double Dis_Omaggi_12 { get; set; }
		public double Totale_Ettolitri_12 { get; set; }
		/// <summary>
		/// SubTotale, Intestazione and Visible are strings rather than bools. The values they hold
		/// are not fixed here.
		/// </summary>
		public string SubTotale { get; set; }
		public string Intestazione { get; set; }
		public string Visible { get; set; }
		public string Tipo_Valore { get; set; }
		/// <summary>
		/// iriga is the only decimal in the class; every amount is double.
		/// </summary>
		public decimal iriga { get; set; }
	}

	/// <summary>
	/// Row holder for an article, used in lists, the catalogue and order rows. It holds catalogue
	/// data, the applied prices and discounts, duties, canvass data and up to four past purchases.
	/// </summary>
	public class TableArticoli
	{
		/// <summary>
		/// Public fields, not properties, holding Android View references. An instance kept in a
		/// list keeps these views reachable for the garbage collector for as long as the instance
		/// lives.
		/// </summary>
		public View View_item_articolo;
		public View View_item_window;
		public string CodiceArticolo { get; set; }
		public string Descrizione { get; set; }
		public int QxP { get; set; }
		public double IVA { get; set; }
		public int QxcC { get; set; }
		public int QxcM { get; set; }
		public string DesCart { get; set; }
		public string DesPezzo { get; set; }
		public string DesKlu { get; set; }
		public string UnitaDefault { get; set; }
		/// <summary>
		/// Prices and discounts come in parallel sets: Speciale and Riferimento each have a price,
		/// four discounts and two quantities. Applicato has a price and four discounts here, with
		/// ScontoP5Applicato declared further down.
		/// </summary>
		public double PrezzoSpeciale { get; set; }
		public double ScontoP1Speciale { get; set; }
		public double ScontoP2Speciale { get; set; }
		public double ScontoP3Speciale { get; set; }
		public double ScontoP4Speciale { get; set; }
		public double QtaVenSpeciale { get; set; }
		public double QtaOmaSpeciale { get; set; }
		public double PrezzoRiferimento { get; set; }
		public double ScontoP1Riferimento { get; set; }
		public double ScontoP2Riferimento { get; set; }
		public double ScontoP3Riferimento { get; set; }
		public double ScontoP4Riferimento { get; set; }
		public double QtaVenRiferimento { get; set; }
		public double QtaOmaRiferimento { get; set; }
		public double QtaOrdinata { get; set; }
		public string UVOrdinata { get; set; }
		public double QtaOmaggio { get; set; }
		public string UVOmaggio { get; set; }
		public double PrezzoApplicato { get; set; }
		public double ScontoP1Applicato { get; set; }
		public double ScontoP2Applicato { get; set; }
		public double ScontoP3Applicato { get; set; }
		public double ScontoP4Applicato { get; set; }
		public string tipo_fat { get; set; }
		public double Pesopezzo { get; set; }
		public double Disponibilita { get; set; }
		public string CodPromo { get; set; }
		public string IDCanvass { get; set; }
		public string ProgCanvass { get; set; }
		public int qtaminima_canvass { get; set; }
		public double sconto_canvass { get; set; }
		public double Prezzo2_canvass { get; set; }

		// anagrafica articolo
		public string Codice { get; set; }
		public int QxcK { get; set; }
		public double qxc_alg { get; set; }
		public string FlagPeso { get; set; }
		public string FlagPubbl { get; set; }
		/// <summary>
		/// FlagBlocco is a bool, while FlagPeso, FlagPubbl and the other Flag fields are strings
		/// whose values are not fixed here.
		/// </summary>
		public bool FlagBlocco { get; set; }
		public string CodiceMacro { get; set; }
		public string Categoria { get; set; }
		public string LineaStat { get; set; }
		public string SottolineaStat { get; set; }
		public string Sottolinea { get; set; }
		public string Fornitore { get; set; }
		/// <summary>
		/// The only property with an initializer. A new instance reads "" here, while every other
		/// string property starts as null.
		/// </summary>
		public string Col { get; set; } = "";
		public string Nota { get; set; }
		public string Foto1 { get; set; }
		public string Foto2 { get; set; }
		public double Costo { get; set; }
		public double PREZZOMINIMO { get; set; }
		public double Giacenza { get; set; }
		public double GiacMag { get; set; }
		public string ArticoloPrenotazione { get; set; }
		public string OmaggioOk { get; set; }
		public string Flagscontomerce { get; set; }
		public string FlagTiposco { get; set; }
		public string codice_sconto { get; set; }
		public string CodSconto2 { get; set; }
		public bool escludi_sc_qta { get; set; }

		// accise, contributi e cauzioni (importi unitari)
		public double Accisa { get; set; }
		/// <summary>
		/// Each of these amounts is a double that defaults to 0 when not set.
		/// </summary>
		public double Conai { get; set; }
		public double Contrassegno { get; set; }
		public double Tassa { get; set; }
		public double CauzioneBottiglia { get; set; }
		public double CauzioneCassa { get; set; }

		// listino speciale / offerta: id delle immagini da mostrare nella riga (0 = nessuna)
		public bool APrezzoSpeciale { get; set; }
		/// <summary>
		/// APrezzoSpeciale is a bool, but FLAG_SPECIALE and FLAG_SPECIALE_RIF are strings, so the
		/// two kinds of flag cannot be compared directly.
		/// </summary>
		public string FLAG_SPECIALE { get; set; }
		public string FLAG_SPECIALE_RIF { get; set; }
		public int AListinoSpeciale { get; set; }
		public int InOfferta { get; set; }
		public int Foto_Prodotto { get; set; }

		// sconti applicati alla riga
		public double ScontoP5Applicato { get; set; }
		/// <summary>
		/// SCONTISTANDARD and TOTSCONTI are separate doubles. Nothing here keeps them in step with
		/// the ScontoP fields.
		/// </summary>
		public double SCONTISTANDARD { get; set; }
		public double TOTSCONTI { get; set; }

		// borsellino
		public string CategoriaBorsellino { get; set; }
		/// <summary>
		/// The borsellino values default to 0. ConsFatturato_old and ConsOmaggi_old are separate
		/// copies, so updating ConsFatturato or ConsOmaggi does not change them.
		/// </summary>
		public double Scontoborsellino { get; set; }
		public double Omaggiborsellino { get; set; }
		public double ConsFatturato { get; set; }
		public double ConsOmaggi { get; set; }
		public double ConsFatturato_old { get; set; }
		public double ConsOmaggi_old { get; set; }

		// canvass (promozioni)
		public string canvass_appl { get; set; }
		/// <summary>
		/// The canvass identifiers appear twice, once for the order (_ordine) and once for the
		/// article (Articolo). Both also sit beside IDCanvass and ProgCanvass above, so code must
		/// pick the pair it means.
		/// </summary>
		public string IDCanvass_ordine { get; set; }
		public string ProgCanvass_ordine { get; set; }
		public string IDCanvassArticolo { get; set; }
		public string ProgCanvassArticolo { get; set; }
		public string Gruppopromozione { get; set; }
		/// <summary>
		/// The _tes fields are strings, plus the Soglia_tes and soglia_oma thresholds as doubles.
		/// </summary>
		public double soglia_oma { get; set; }
		public string Listino_tes { get; set; }
		public string Cliente_tes { get; set; }
		public string Canale_tes { get; set; }
		public string Sottocanale { get; set; }
		public string Filiale_tes { get; set; }
		public string Filiale2_tes { get; set; }
		public string Tipocliente_tes { get; set; }
		public double Soglia_tes { get; set; }

		// storico acquisti del cliente (ultime 4 vendite)
		public DateTime DataAcquisto { get; set; }
		/// <summary>
		/// Purchases two to four reuse the first slot's names with the slot number as a suffix.
		/// ScontoP12 is discount 1 of purchase 2, and ScontoP54 is discount 5 of purchase 4, not a
		/// twelfth or fifty-fourth discount. An unused slot keeps DateTime.MinValue, zero amounts
		/// and null strings.
		/// </summary>
		public int QtaVenduta { get; set; }
		public string UnitaVendita { get; set; }
		public double Prezzo { get; set; }
		public double ScontoP1 { get; set; }
		public double ScontoP2 { get; set; }
		public double ScontoP3 { get; set; }
		public double ScontoP4 { get; set; }
		public double ScontoP5 { get; set; }
		public int Omaggi { get; set; }
		public string UvOma { get; set; }
		public DateTime DataAcquisto2 { get; set; }
		public int QtaVenduta2 { get; set; }
		public string UnitaVendita2 { get; set; }
		public double Prezzo2 { get; set; }
		public double ScontoP12 { get; set; }
		public double ScontoP22 { get; set; }
		public double ScontoP32 { get; set; }
		public double ScontoP42 { get; set; }
		public double ScontoP52 { get; set; }
		public int Omaggi2 { get; set; }
		public string UvOma2 { get; set; }
		public DateTime DataAcquisto3 { get; set; }
		public int QtaVenduta3 { get; set; }
		public string UnitaVendita3 { get; set; }
		public double Prezzo3 { get; set; }
		public double ScontoP13 { get; set; }
		public double ScontoP23 { get; set; }
		public double ScontoP33 { get; set; }
		public double ScontoP43 { get; set; }
		public double ScontoP53 { get; set; }
		public int Omaggi3 { get; set; }
		public string UvOma3 { get; set; }
		public DateTime DataAcquisto4 { get; set; }
		public int QtaVenduta4 { get; set; }
		public string UnitaVendita4 { get; set; }
		public double Prezzo4 { get; set; }
		public double ScontoP14 { get; set; }
		public double ScontoP24 { get; set; }
		public double ScontoP34 { get; set; }
		public double ScontoP44 { get; set; }
		public double ScontoP54 { get; set; }
		public int Omaggi4 { get; set; }
		public string UvOma4 { get; set; }
	}

	// riga di dettaglio di un canvass (promozione): articolo del pacchetto o riga di gruppo (Articolo vuoto)
	public class TableArticoli_Canvass
	{
		/// <summary>
		/// Articolo can be empty for a group row, so code that looks up the article must check it
		/// first.
		/// </summary>
		public string Articolo { get; set; }
		public string Descrizionearticolo { get; set; }
		public string DescrizioneGruppo { get; set; }
		/// <summary>
		/// The quantities and prices are doubles that default to 0. old_qtaven sits beside qtaord
		/// as a separate value, and prezzo, sconto and sconto_canvass sit beside the price-list
		/// values prezzo_Lis and Sco1_Lis to Sco4_Lis.
		/// </summary>
		public double qtaord { get; set; }
		public double old_qtaven { get; set; }
		public double qtaminima { get; set; }
		public double Soglia_oma { get; set; }
		public double prezzo { get; set; }
		public double prezzo_Lis { get; set; }
		public double Sco1_Lis { get; set; }
		public double Sco2_Lis { get; set; }
		public double Sco3_Lis { get; set; }
		public double Sco4_Lis { get; set; }
		public double sconto { get; set; }
		public double sconto_canvass { get; set; }
		public string FlagTiposco { get; set; }
	}

	// riga della griglia del catalogo: fino a 3 articoli (uno per colonna)
	public class TableArticoli_Catalogo
	{
		/// <summary>
		/// Starts as an empty list, never null on a new instance. The list itself does not cap its
		/// length, so the limit of three per row depends on the code that fills it.
		/// </summary>
		public List<TableArticoli> lista_articoli { get; set; } = new List<TableArticoli>();
	}

	// riga dell'ordine: l'articolo con le quantità e i prezzi applicati e i totali della riga
	public class RigaOrdine
	{
		/// <summary>
		/// Holds a reference to the TableArticoli, not a copy. Changes made through the article
		/// object also show through this row, and the property is null until set.
		/// </summary>
		public TableArticoli Riga_Articolo { get; set; }
		public double Imponibile { get; set; }
		public double Cauzione { get; set; }
	}

	/// <summary>
	/// Every date is a string, with its format not fixed here. Sorting or comparing dates as
	/// strings is only chronological if the format puts year before month before day.
	/// </summary>
	public class Item_Incasso
	{
		public string CodiceCliente { get; set; }
		public string NomeCliente { get; set; }
		public string DataIncasso { get; set; }
		public string DataScadenza { get; set; }
		public string NumeroDocumento { get; set; }
		public string DataDocumento { get; set; }
		public string TipoIncasso { get; set; }
		public string DataAssegno { get; set; }
		public string NumeroAssegno { get; set; }
		public string AbiAssegno { get; set; }
		public string CabAssegno { get; set; }
		public double Incasso { get; set; }
	}

	public class TableItem_TestataQuestionari
	{
		/// <summary>
		/// A public field, not a property, unlike the rest of the class. An unset value reads as
		/// DateTime.MinValue.
		/// </summary>
		public DateTime data_registrazione;
		public string CODICE { get; set; }
		public string DESCRIZIONE { get; set; }
		/// <summary>
		/// The validity bounds are strings, unlike data_registrazione, so range checks against a
		/// DateTime need parsing first.
		/// </summary>
		public string VALIDITADAL { get; set; }
		public string VALIDITAAL { get; set; }
		public string ATTIVOCLIENTI { get; set; }
		public string OBBLIGATORIOCLIENTI { get; set; }
		/// <summary>
		/// CLIENTIPERIODICITA is an int that defaults to 0.
		/// </summary>
		public int CLIENTIPERIODICITA { get; set; }
		public string Raggiunto { get; set; }
		public bool area_manager { get; set; }
		public string Agente { get; set; }
	}

	public class TableItem_Pagine
	{
		public string CODICE_PAGINA { get; set; }
		public string DESCRIZIONE_PAGINA { get; set; }
		/// <summary>
		/// Selezionata is a bool here but a string in TableItem_Risposte_Tabellari, so copying
		/// between the two needs a conversion.
		/// </summary>
		public bool Selezionata { get; set; }
	}

	/// <summary>
	/// One question with its answer. The answer can sit in Testo_Risposta, Numero_Risposta or
	/// Bool_Risposta, which default to null, 0 and false. HA_RISPOSTO is a separate flag that is
	/// not derived from them.
	/// </summary>
	public class TableItem_RigheQuestionari
	{
		public string CODICE_QUESTIONARIO { get; set; }
		public string CODICE_DOMANDA { get; set; }
		public string DESCRIZIONE { get; set; }
		public string DESCRIZIONE_Pagina { get; set; }
		public string NOTA { get; set; }
		public string CODICE_PAGINA { get; set; }
		public string POSIZIONE { get; set; }
		public string CODICE_TIPO_DOMANDA { get; set; }
		public string TIPOLOGIA { get; set; }
		public string OBBLIGATORIA { get; set; }
		/// <summary>
		/// peso, peso_risposta and peso_calcolato are independent doubles. Nothing in the class
		/// computes one from the others.
		/// </summary>
		public double peso { get; set; }
		public string CODICE_RISPOSTA { get; set; }
		public double peso_risposta { get; set; }
		public double peso_calcolato { get; set; }
		public string Testo_Risposta { get; set; }
		public double Numero_Risposta { get; set; }
		public bool Bool_Risposta { get; set; }
		public string NEXTACTION { get; set; }
		public bool VISUALIZZA_NEXTACTION { get; set; }
		public bool HA_RISPOSTO { get; set; }
		public string File_immagine1 { get; set; }
		public string File_immagine2 { get; set; }
		public string File_Pdf { get; set; }
		public string Confermata { get; set; }
		/// <summary>
		/// CODICE_QUESTIONARIO_OLD is an int while CODICE_QUESTIONARIO is a string, so comparing
		/// the two needs a parse or a ToString.
		/// </summary>
		public int CODICE_QUESTIONARIO_OLD { get; set; }
	}

	/// <summary>
	/// Posizione is an int here, while POSIZIONE in TableItem_RigheQuestionari is a string. The
	/// strings Attiva_NextAction, Multiselezione and Selezionata have values that are not fixed
	/// here.
	/// </summary>
	public class TableItem_Risposte_Tabellari
	{
		public string Codice_Questionario { get; set; }
		public string Codice_Domanda { get; set; }
		public string Descrizione { get; set; }
		public int Posizione { get; set; }
		public string CODICE_TIPO_DOMANDA { get; set; }
		public double Peso { get; set; }
		public string CODICE_RISPOSTA { get; set; }
		public string Next_Action { get; set; }
		public string Attiva_NextAction { get; set; }
		public string Multiselezione { get; set; }
		public string Selezionata { get; set; }
	}

	/// <summary>
	/// A collection linked to one open item. The dates are strings and Incasso is a double.
	/// </summary>
	public class Item_Partita_Incasso
	{
		public string CodiceCliente { get; set; }
		public string DataIncasso { get; set; }
		public string DataScadenza { get; set; }
		public string NumeroDocumento { get; set; }
		public string DataDocumento { get; set; }
		public string NomeCliente { get; set; }
		public double Incasso { get; set; }
		public string Tipoincasso { get; set; }
	}

	/// <summary>
	/// An open item with room for up to three payments. Totale, DaIncassare and TotaleIncassato are
	/// stored separately, and nothing here keeps them consistent.
	/// </summary>
	public class Item_Partita
	{
		public string CodiceCliente { get; set; }
		public string DataScadenza { get; set; }
		public string NumeroDocumento { get; set; }
		public string DataDocumento { get; set; }
		public string Tipo { get; set; }
		public string TipoPartita { get; set; }
		public string DesPartita { get; set; }
		public string Pagamento { get; set; }
		public double Totale { get; set; }
		public double DaIncassare { get; set; }
		public double TotaleIncassato { get; set; }
		/// <summary>
		/// Payment slot 1 has no suffix, and slots 2 and 3 add a 2 or a 3 to the same names. Each
		/// slot has an amount, a payment type, cheque date and number, Abi and Cab, and Abbuono,
		/// Abbuono2 or Abbuono3. For example, a second cheque fills Incasso2, Tipopagamento2,
		/// NumeroAssegno2, Abi2 and Cab2.
		/// </summary>
		public double Incasso { get; set; }
		public string Tipopagamento { get; set; }
		public string DataAssegno { get; set; }
		public string NumeroAssegno { get; set; }
		public string Abi { get; set; }
		public string Cab { get; set; }
		public double Incasso2 { get; set; }
		public string Tipopagamento2 { get; set; }
		public string DataAssegno2 { get; set; }
		public string NumeroAssegno2 { get; set; }
		public string Abi2 { get; set; }
		public string Cab2 { get; set; }
		public double Incasso3 { get; set; }
		public string Tipopagamento3 { get; set; }
		public string DataAssegno3 { get; set; }
		public string NumeroAssegno3 { get; set; }
		public string Abi3 { get; set; }
		public string Cab3 { get; set; }
		public string NomeCliente { get; set; }
		/// <summary>
		/// seleziona defaults to false, so a new item starts unselected.
		/// </summary>
		public bool seleziona { get; set; }
		/// <summary>
		/// giorniritardo is an int that defaults to 0. It is not computed here from DataScadenza.
		/// </summary>
		public int giorniritardo { get; set; }
		public double Abbuono { get; set; }
		public double Abbuono2 { get; set; }
		public double Abbuono3 { get; set; }
	}

	#endregion
}
