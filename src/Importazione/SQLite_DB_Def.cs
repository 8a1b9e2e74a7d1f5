/*
 * Declares the row shapes that the sqlite-net library maps to tables. Each class is a plain set of
 * auto-properties with no behaviour, and the library maps each property to a column by its name
 * and type. Key columns carry SQLite.PrimaryKeyAttribute, while Lotti, Elenco_Carichi and
 * MASSIMI_SCONTI carry none. Three groups repeat the same columns under different class names: the
 * order lines (Righe_Ordini, Righe_Ordini_Sto, TEMP_Righe_Ordini), their lot rows (the three LOTTI
 * classes), and the CONTA header and line pair, which share their document columns. Nothing here
 * computes or validates, so every total, percentage and counter holds whatever the writing code
 * stored.
 */
using System;

using IxteNia;


namespace IxteNia
{
    /// <summary>
    /// Code and description rows grouped by TIPO. TIPO and CODICE both carry the key mark, and
    /// DESCRIZIONE is the only data column.
    /// </summary>
    public class Tabelle
    {
        [SQLite.PrimaryKeyAttribute]
        public string TIPO { get; set; }
        [SQLite.PrimaryKeyAttribute]
        public string CODICE { get; set; }
        public string DESCRIZIONE { get; set; }

    }
    /// <summary>
    /// No property carries the key mark, so nothing in this declaration stops two rows from having
    /// the same CodiceProdotto and Lotto. iriga is an ordinary Int32 column, not a declared key.
    /// </summary>
    public class Lotti
    {
        public Int32 iriga { get; set; }
        public string CodiceProdotto { get; set; }
        public string Lotto { get; set; }
        /// <summary>
        /// DateTime is non-nullable, so a row built without setting Scadenza holds
        /// DateTime.MinValue rather than an empty value.
        /// </summary>
        public DateTime Scadenza { get; set; }
        /// <summary>
        /// Giacenza, Venduto and Sost are doubles that default to 0 when left unset, so a zero
        /// cannot be told apart from "never filled".
        /// </summary>
        public double Giacenza { get; set; }
        public double Venduto { get; set; }

        public double Sost { get; set; }
    }
    /// <summary>
    /// Pairs a box article code with a piece article code, and both carry the key mark.
    /// NumeroPezziperBox is a Double, so fractional counts fit, and it stays 0 when unset.
    /// </summary>
    public class SIAARTICOLIBOX
    {
        [SQLite.PrimaryKeyAttribute]
        public string CodiceArticoloBox { get; set; }
        [SQLite.PrimaryKeyAttribute]
        public string CodiceArticoloPezzo { get; set; }
        public Double NumeroPezziperBox { get; set; }

    }
    /// <summary>
    /// All three columns carry the key mark and there is no data column, so a row only records that
    /// the combination of Codice_ArticoloCF, Codice_Articolo and Cliente exists.
    /// </summary>
    public class SIA_ARTICOLICF
    {
        [SQLite.PrimaryKeyAttribute]
        public string Codice_ArticoloCF { get; set; }
          [SQLite.PrimaryKeyAttribute]
        public string Codice_Articolo { get; set; }
        [SQLite.PrimaryKeyAttribute]
        public string Cliente { get; set; }

    }

    /// <summary>
    /// Rows are keyed by CODICE alone. All other columns are free strings that default to null,
    /// including the five INTESTAZIONE lines, which run from 3 to 7.
    /// </summary>
    public class SIAFIL 
    {
        [SQLite.PrimaryKeyAttribute]
        public String CODICE { get; set; }
        public String DESCRIZIONE { get; set; }
        public String CLIENTE { get; set; }
        public String NOMECLIENTE { get; set; }
        public String INDIRIZZOCLIENTE { get; set; }
        /// <summary>
        /// TERMINALEORDINI is a String, the same type as PARAMETRI.TERMINALE, so the two can be
        /// compared without conversion.
        /// </summary>
        public String TERMINALEORDINI { get; set; }
        public String INTESTAZIONE3 { get; set; }
        public String INTESTAZIONE4 { get; set; }
        public String INTESTAZIONE5 { get; set; }
        public String INTESTAZIONE6 { get; set; }
        public String INTESTAZIONE7 { get; set; }

    }

    /// <summary>
    /// Settings record keyed by TERMINALE, so there is one row per terminal value. When a column is
    /// left unset, Booleans read false, numbers 0, strings null and DateTime columns
    /// DateTime.MinValue.
    /// </summary>
    public class PARAMETRI 
    {
        [SQLite.PrimaryKeyAttribute]
        public String TERMINALE { get; set; }
        public String NOME_AGENTE { get; set; }
        public String AGENTE { get; set; }
        public String LISTINO_BASE { get; set; }
        /// <summary>
        /// TIPOSCONTO1 to TIPOSCONTO4, Sco1 to Sco4 and PercSco1 to PercSco4 form three parallel
        /// sets of four slots, numbered alike. Only the PercSco set is numeric.
        /// </summary>
        public String TIPOSCONTO1{ get; set; }
        public String TIPOSCONTO2{ get; set; }
        public String TIPOSCONTO3{ get; set; }
        public String TIPOSCONTO4{ get; set; }
        public String PASSWORD_PARAMETRI { get; set; }
        /// <summary>
        /// This is the first of four connection groups. The others are the Aziendale group, the
        /// FTP_BACKUP_ group and the FTPWIFI group. The FTPWIFI group has only host, user and
        /// password, with no subdirectory or transfer flag.
        /// </summary>
        public String HOST_FTP{ get; set; }
        public String USER_FTP{ get; set; }
        public String PASSWORD_FTP{ get; set; }
        public Boolean RXTXFTP { get; set; }
        public String SOTTODIRECTORY_FTP{ get; set; }
        /// <summary>
        /// int and Int32 name the same 32-bit type, so mixing the spellings here changes nothing. A
        /// counter incremented past 2,147,483,647 wraps to a negative value in unchecked
        /// arithmetic.
        /// </summary>
        public int Numero_Ordine { get; set; }
        public Int32 iprogtra { get; set; }
        public int GiorniConsegna { get; set; }
        public Int32 GiorniStoricoOrdini { get; set; }
        public Int32 GiorniStoricoIncassi { get; set; }
        public Int32 GiorniAperturaPartita { get; set; }
        public String rivalsaomaggi { get; set; }
        public Boolean CambioPrezzi { get; set; }
        public Boolean CambioSconti { get; set; }
        public Boolean ScontiOmaggi { get; set; }
        /// <summary>
        /// ambioSconti is a separate column from CambioSconti. The library maps each by its own
        /// name, so setting one leaves the other untouched.
        /// </summary>
        public Boolean ambioSconti { get; set; }
        public String Sco1 { get; set; }
        public String Sco2 { get; set; }
        public String Sco3 { get; set; }
        public String Sco4 { get; set; }
        public Boolean CambiaListino { get; set; }
        /// <summary>
        /// PercSco1 to PercSco4 are Doubles, unlike the string Sco slots above them, so they can be
        /// used in arithmetic without parsing.
        /// </summary>
        public Double PercSco1 { get; set; }
        public Double PercSco2 { get; set; }
        public Double PercSco3 { get; set; }
        public Double PercSco4 { get; set; }
        public String SbloccoFuoriFido { get; set; }
        public Boolean ModificaUV { get; set; }
        public Boolean FatturatoCorrispettivo { get; set; }
        public Boolean Azzera_Sconti_SeOmaggi { get; set; }
        public Int32 Tipo_Nota { get; set; }
        public Boolean Visualizza_Costo { get; set; }
        public Boolean Visualizza_Margine { get; set; }
        public Boolean Sposta_Livello { get; set; }
        public Boolean Recupera_Storico { get; set; }
        public Int32 QtaDefault { get; set; }
        public String Host_wifi { get; set; }
        public Boolean NoBorsellino { get; set; }
        public Double extrabudget { get; set; }
        public Boolean fuorifidobors { get; set; }
        public Boolean bloccabudget { get; set; }
        public Boolean Borscapoarea { get; set; }
        public Boolean borsellinomerce { get; set; }
        public Boolean Prezzimovimentato { get; set; }
        public Boolean Scontimovimentato { get; set; }
        public Int32 ilprminimo { get; set; }
        public Boolean Visualizza_Costo_Totale { get; set; }
        public Boolean Visualizza_Margine_Totale { get; set; }
        public Boolean ABFLAG1 { get; set; }
        /// <summary>
        /// VISCANVASS is an Int32 among mostly Boolean switches, so it can hold more than two
        /// states.
        /// </summary>
        public Int32 VISCANVASS{ get; set; }
        public String TIPOAZIENDA { get; set; }
        public String Escludi_Listino { get; set; }
        public Int32 maxordini { get; set; }
        public Boolean ModPaginTestata { get; set; }
        public Boolean quattrodecimali { get; set; }
        public String Borsunico { get; set; }
        public String BorsDinamico { get; set; }
        public String ABBUONO { get; set; }
        public Boolean SCEGLIORDINITRASM { get; set; }
        public Boolean DISTINTAOBBL { get; set; }
        /// <summary>
        /// VERSIONEDB is text, so any ordering of versions must be done by the reader. Compared as
        /// strings, "10" sorts before "9".
        /// </summary>
        public String VERSIONEDB { get; set; }
        public Int32 POSISCQTA { get; set; }
        public Int32 giorni_sblocco { get; set; }
        public Boolean visualizzareparto { get; set; }
        public String CODICE_AZIENDA { get; set; }
        public Boolean ESCLUDI_SCONTOPAGAMENTO { get; set; }
        public Boolean VISUALIZZA_TRE_LIVELLI { get; set; }
        public Boolean VISUALIZZA4RITIRI { get; set; }
        public Boolean CANCELLA_CORRISPETTIVO { get; set; }
        public Boolean ABILITA_RESO { get; set; }
        public String CODICE_AZIENDA_TERMINALI { get; set; }
        public Boolean INVIA_LOGO { get; set; }
        public Boolean GestioneFido_Particolare { get; set; }
        public Boolean GESTIONE_BLU { get; set; }
        public Boolean USE_SSL { get; set; }
        /// <summary>
        /// A catalogue date that was never written reads as DateTime.MinValue, which sorts before
        /// every real date.
        /// </summary>
        public DateTime Data_Aggiornamento_Catalogo { get; set; }
        public Boolean AbilitaCatalogo { get; set; }
        public Boolean Solo_un_Livello { get; set; }
        public Boolean Gestione_margini { get; set; }
        public Boolean Blocca_sotto_margine { get; set; }
        public Boolean Abilita_cliente_Nuovo { get; set; }
        public Int32 ProgressivoCliente { get; set; }
        public String BLOCCACLI { get; set; }
        public Boolean CONTROLLAIMPORTOMINIMO { get; set; }
        public Double IMPORTOMINIMO { get; set; }
        public Int32 GIORNI_TOLLERANZA_FIDO { get; set; }
        public Boolean ATTIVA_GESTIONE_CONTROLLO_FIDI { get; set; }
        public Int32 StampaOrdine { get; set; }
        public Boolean Visualizzasottoreparto { get; set; }
        public String Societa { get; set; }
        public Double Max_Corrispettivo { get; set; }
        public Boolean Gestione_Limiti_Corrispettivo { get; set; }
        public Boolean Gestione_Limiti_OmaCorrispettivo { get; set; }
        public Boolean GESTIONE_QUESTIONARI { get; set; }
        public String INDIRIZZO_WEB_SERVER{ get; set; }
        /// <summary>
        /// sDataFiltro holds a date as text, unlike data_inizializza, which is a DateTime. It needs
        /// parsing, and null or an unparsable value must be handled by the reader.
        /// </summary>
        public String sDataFiltro { get; set; }
        public DateTime data_inizializza { get; set; }
        public Boolean Blocca_APIDISPO { get; set; }
        public Boolean Attiva_APIDISPO { get; set; }
        public String WEB_APIDISPO { get; set; }
        /// <summary>
        /// Second connection group, with the same five parts as the first. dataFTPAziendale adds a
        /// DateTime that defaults to MinValue.
        /// </summary>
        public String HostFTPAziendale { get; set; }
        public String UserFTPAziendale { get; set; }
        public String PasswordFTPAziendale { get; set; }
        public String SottodirectoryFTPAziendale { get; set; }
        public Boolean rxtxFTPAziendale { get; set; }
        public DateTime dataFTPAziendale { get; set; }
        /// <summary>
        /// Backup connection group. data_attivazioneFTPSecondario below is its date, which also
        /// defaults to MinValue.
        /// </summary>
        public String FTP_BACKUP_HOST { get; set; }
        public String FTP_BACKUP_USERNAME { get; set; }
        public String FTP_BACKUP_PASSWORD { get; set; }
        public String FTP_BACKUP_SUBDIR { get; set; }
        public Boolean FTP_BACKUP_RXTX { get; set; }
        public DateTime data_attivazioneFTPSecondario { get; set; }

        public String HOST_FTPWIFI { get; set; }
        public String USER_FTPWIFI { get; set; }
        public String PASSWORD_FTPWIFI { get; set; }
        /// <summary>
        /// string and String are the same type, so these lowercase declarations map exactly like
        /// the others.
        /// </summary>
        public string INTERFACCIA_GESTIONALI { get; set; }
        public string AZIENDA_INTERFACCIA_GESTIONALI { get; set; }

    }
    /// <summary>
    /// Order line keyed by NumeroOrdine and NumeroRiga. Righe_Ordini_Sto and TEMP_Righe_Ordini
    /// declare the same properties with the same names and types, so a column added here must be
    /// added there too to keep the three shapes alike.
    /// </summary>
    public class Righe_Ordini 
    {
        
        [SQLite.PrimaryKeyAttribute]
        public Int32 NumeroOrdine { get; set; }
        [SQLite.PrimaryKeyAttribute]
        public Int32 NumeroRiga { get; set; }
        public String Codice_Articolo_ordine { get; set; }
        public String Descrizione_Articolo_ordine { get; set; }
        /// <summary>
        /// Quantita_ordine is a Double, while QtaVen and QtaOma are Int32. An explicit cast from
        /// Double to Int32 truncates, so 2.5 becomes 2.
        /// </summary>
        public Double Quantita_ordine { get; set; }
        public Int32 QxC_ordine { get; set; }
        public String UV_ordine { get; set; }
        public Double Prezzo_Unitario_ordine { get; set; }
        /// <summary>
        /// Totale_Riga is stored, not derived. Nothing here recomputes it from price, quantity or
        /// discounts, so it matches them only if the writer kept it in step.
        /// </summary>
        public Double Totale_Riga { get; set; }
        public Double Quantita_Omaggio_ordine { get; set; }
        public Double IVA { get; set; }
        /// <summary>
        /// There are five scontoP slots here but only four ScontoListino slots further down, so
        /// slot 5 has no listino counterpart.
        /// </summary>
        public Double scontoP1_ordine { get; set; }
        public Double scontoP2_ordine { get; set; }
        public Double scontoP3_ordine { get; set; }
        public Double scontoP4_ordine { get; set; }
        public Double scontoP5_ordine { get; set; }
        public String flagprovvigione1_ordine { get; set; }
        public String IDCanvass { get; set; }
        public String ProgCanvass { get; set; }
        public Double PrezzoListino { get; set; }
        public Double ScontoListino1 { get; set; }
        public Double ScontoListino2 { get; set; }
        public Double ScontoListino3 { get; set; }
        public Double ScontoListino4 { get; set; }
        public Int32 QtaVen { get; set; }
        public Int32 QtaOma { get; set; }
        /// <summary>
        /// OmaggiQ1 to OmaggiQ5 and ScontoQ1 to ScontoQ5 are five Int32 pairs that match by number.
        /// </summary>
        public Int32 OmaggiQ1 { get; set; }
        public Int32 ScontoQ1 { get; set; }
        public Int32 OmaggiQ2 { get; set; }
        public Int32 ScontoQ2 { get; set; }
        public Int32 OmaggiQ3 { get; set; }
        public Int32 ScontoQ3 { get; set; }
        public Int32 OmaggiQ4 { get; set; }
        public Int32 ScontoQ4 { get; set; }
        public Int32 OmaggiQ5 { get; set; }
        public Int32 ScontoQ5 { get; set; }
        public Int32 QtaMinimaCanvass { get; set; }
        public Boolean inOfferta { get; set; }
        public Boolean AlistinoSpeciale { get; set; }
        public Double TotCauzioni { get; set; }
        public String NOTA { get; set; }
        public String codicecauzione { get; set; }
        public String codicesconto { get; set; }
        public Double Scontoborsellino { get; set; }
        public Double Omaggiborsellino { get; set; }
        public Double ConsFatturato { get; set; }
        public Double ConsOmaggi { get; set; }
        /// <summary>
        /// Each _old column sits beside the current column of the same name, so the row can hold
        /// two values of ConsFatturato and ConsOmaggi at once.
        /// </summary>
        public Double ConsFatturato_old { get; set; }
        public Double ConsOmaggi_old { get; set; }
        public String CatBors { get; set; }
        public Double COSTOPZ { get; set; }
        public String FlagTiposco_Ordine { get; set; }
        public String CodiceMacro { get; set; }
        public Double TOTSCONTI { get; set; }
        public Double SCONTISTANDARD { get; set; }
        /// <summary>
        /// giacenza is a Double that defaults to 0, the same as every other numeric column in this
        /// class.
        /// </summary>
        public Double giacenza { get; set; }

    }

    /// <summary>
    /// Declares the same columns, in the same order and with the same types, as Righe_Ordini,
    /// including the two key-marked columns. A change to one class that is not mirrored in the
    /// other leaves the two tables with different shapes.
    /// </summary>
    public class Righe_Ordini_Sto
    {

        [SQLite.PrimaryKeyAttribute]
        public Int32 NumeroOrdine { get; set; }
        [SQLite.PrimaryKeyAttribute]
        public Int32 NumeroRiga { get; set; }
        public String Codice_Articolo_ordine { get; set; }
        public String Descrizione_Articolo_ordine { get; set; }
        public Double Quantita_ordine { get; set; }
        public Int32 QxC_ordine { get; set; }
        public String UV_ordine { get; set; }
        public Double Prezzo_Unitario_ordine { get; set; }
        public Double Totale_Riga { get; set; }
        public Double Quantita_Omaggio_ordine { get; set; }
        public Double IVA { get; set; }
        public Double scontoP1_ordine { get; set; }
        public Double scontoP2_ordine { get; set; }
        public Double scontoP3_ordine { get; set; }
        public Double scontoP4_ordine { get; set; }
        public Double scontoP5_ordine { get; set; }
        public String flagprovvigione1_ordine { get; set; }
        public String IDCanvass { get; set; }
        public String ProgCanvass { get; set; }
        public Double PrezzoListino { get; set; }
        public Double ScontoListino1 { get; set; }
        public Double ScontoListino2 { get; set; }
        public Double ScontoListino3 { get; set; }
        public Double ScontoListino4 { get; set; }
        public Int32 QtaVen { get; set; }
        public Int32 QtaOma { get; set; }
        public Int32 OmaggiQ1 { get; set; }
        public Int32 ScontoQ1 { get; set; }
        public Int32 OmaggiQ2 { get; set; }
        public Int32 ScontoQ2 { get; set; }
        public Int32 OmaggiQ3 { get; set; }
        public Int32 ScontoQ3 { get; set; }
        public Int32 OmaggiQ4 { get; set; }
        public Int32 ScontoQ4 { get; set; }
        public Int32 OmaggiQ5 { get; set; }
        public Int32 ScontoQ5 { get; set; }
        public Int32 QtaMinimaCanvass { get; set; }
        public Boolean inOfferta { get; set; }
        public Boolean AlistinoSpeciale { get; set; }
        public Double TotCauzioni { get; set; }
        public String NOTA { get; set; }
        public String codicecauzione { get; set; }
        public String codicesconto { get; set; }
        public Double Scontoborsellino { get; set; }
        public Double Omaggiborsellino { get; set; }
        public Double ConsFatturato { get; set; }
        public Double ConsOmaggi { get; set; }
        public Double ConsFatturato_old { get; set; }
        public Double ConsOmaggi_old { get; set; }
        public String CatBors { get; set; }
        public Double COSTOPZ { get; set; }
        public String FlagTiposco_Ordine { get; set; }
        public String CodiceMacro { get; set; }
        public Double TOTSCONTI { get; set; }
        public Double SCONTISTANDARD { get; set; }
        public Double giacenza { get; set; }



    }
    /// <summary>
    /// Same column list as Righe_Ordini and Righe_Ordini_Sto, so a value can be moved property by
    /// property between any two of them without conversion.
    /// </summary>
    public class TEMP_Righe_Ordini
    {

        [SQLite.PrimaryKeyAttribute]
        public Int32 NumeroOrdine { get; set; }
        [SQLite.PrimaryKeyAttribute]
        public Int32 NumeroRiga { get; set; }
        public String Codice_Articolo_ordine { get; set; }
        public String Descrizione_Articolo_ordine { get; set; }
        public Double Quantita_ordine { get; set; }
        public Int32 QxC_ordine { get; set; }
        public String UV_ordine { get; set; }
        public Double Prezzo_Unitario_ordine { get; set; }
        public Double Totale_Riga { get; set; }
        public Double Quantita_Omaggio_ordine { get; set; }
        public Double IVA { get; set; }
        public Double scontoP1_ordine { get; set; }
        public Double scontoP2_ordine { get; set; }
        public Double scontoP3_ordine { get; set; }
        public Double scontoP4_ordine { get; set; }
        public Double scontoP5_ordine { get; set; }
        public String flagprovvigione1_ordine { get; set; }
        public String IDCanvass { get; set; }
        public String ProgCanvass { get; set; }
        public Double PrezzoListino { get; set; }
        public Double ScontoListino1 { get; set; }
        public Double ScontoListino2 { get; set; }
        public Double ScontoListino3 { get; set; }
        public Double ScontoListino4 { get; set; }
        public Int32 QtaVen { get; set; }
        public Int32 QtaOma { get; set; }
        public Int32 OmaggiQ1 { get; set; }
        public Int32 ScontoQ1 { get; set; }
        public Int32 OmaggiQ2 { get; set; }
        public Int32 ScontoQ2 { get; set; }
        public Int32 OmaggiQ3 { get; set; }
        public Int32 ScontoQ3 { get; set; }
        public Int32 OmaggiQ4 { get; set; }
        public Int32 ScontoQ4 { get; set; }
        public Int32 OmaggiQ5 { get; set; }
        public Int32 ScontoQ5 { get; set; }
        public Int32 QtaMinimaCanvass { get; set; }
        public Boolean inOfferta { get; set; }
        public Boolean AlistinoSpeciale { get; set; }
        public Double TotCauzioni { get; set; }
        public String NOTA { get; set; }
        public String codicecauzione { get; set; }
        public String codicesconto { get; set; }
        public Double Scontoborsellino { get; set; }
        public Double Omaggiborsellino { get; set; }
        public Double ConsFatturato { get; set; }
        public Double ConsOmaggi { get; set; }
        public Double ConsFatturato_old { get; set; }
        public Double ConsOmaggi_old { get; set; }
        public String CatBors { get; set; }
        public Double COSTOPZ { get; set; }
        public String FlagTiposco_Ordine { get; set; }
        public String CodiceMacro { get; set; }
        public Double TOTSCONTI { get; set; }
        public Double SCONTISTANDARD { get; set; }
        public Double giacenza { get; set; }

    }
    /// <summary>
    /// Lot row with five key-marked columns. NumeroOrdine, NumeroRiga and Codice_Articolo_ordine
    /// use the same names and types as the order-line classes, so they can be matched on those
    /// values.
    /// </summary>
    public class TEMP_Righe_Ordini_LOTTI 
    {
        [SQLite.PrimaryKeyAttribute]
        public Int32 NumeroOrdine { get; set; }
        [SQLite.PrimaryKeyAttribute]
        public Int32 NumeroRiga { get; set; }
        [SQLite.PrimaryKeyAttribute]
        public string Codice_Articolo_ordine { get; set; }
        [SQLite.PrimaryKeyAttribute]
        public string LOTTO { get; set; }

        /// <summary>
        /// Scadenza is part of the key, so matching needs the exact stored DateTime, and a time of
        /// day makes two same-day dates differ. Storage precision follows the sqlite-net
        /// connection's storeDateTimeAsTicks setting.
        /// </summary>
        [SQLite.PrimaryKeyAttribute]
        public DateTime Scadenza { get; set; }
        /// <summary>
        /// Quantita is a Double, so a line's lot quantities can be fractional.
        /// </summary>
        public Double Quantita { get; set; }
    }

    /// <summary>
    /// Same five key-marked columns and Quantita as TEMP_Righe_Ordini_LOTTI, so rows carry over
    /// between the two without conversion.
    /// </summary>
    public class Righe_Ordini_LOTTI 
    {
        [SQLite.PrimaryKeyAttribute]
        public Int32 NumeroOrdine { get; set; }
        [SQLite.PrimaryKeyAttribute]
        public Int32 NumeroRiga { get; set; }
        [SQLite.PrimaryKeyAttribute]
        public string Codice_Articolo_ordine { get; set; }
        [SQLite.PrimaryKeyAttribute]
        public string LOTTO { get; set; }

        [SQLite.PrimaryKeyAttribute]
        public DateTime Scadenza { get; set; }
        public Double Quantita { get; set; }
    }

    /// <summary>
    /// Third copy of the lot shape, matching Righe_Ordini_LOTTI column for column.
    /// </summary>
    public class Righe_Ordini_LOTTI_Sto
    {
        [SQLite.PrimaryKeyAttribute]
        public Int32 NumeroOrdine { get; set; }
        [SQLite.PrimaryKeyAttribute]
        public Int32 NumeroRiga { get; set; }
        [SQLite.PrimaryKeyAttribute]
        public string Codice_Articolo_ordine { get; set; }
        [SQLite.PrimaryKeyAttribute]
        public string LOTTO { get; set; }

        [SQLite.PrimaryKeyAttribute]
        public DateTime Scadenza { get; set; }
        public Double Quantita { get; set; }
    }

    /// <summary>
    /// No key mark here. NumeroOrdine is a String in this class, while it is an Int32 in the
    /// order-line classes, so comparing the two needs a conversion.
    /// </summary>
    public class Elenco_Carichi
        {
        public String NumeroFattura { get; set; }
        public DateTime DataFattura { get; set; }
        public String NumeroOrdine { get; set; }
        public DateTime DataOrdine { get; set; }
    }
    

    /// <summary>
    /// Tpdoc, Numero and Sezionale all carry the key mark, and sDescrizione is the only data
    /// column.
    /// </summary>
    public class Docum
    {
        [SQLite.PrimaryKeyAttribute]
        public Tipo_Doc Tpdoc { get; set; }
        [SQLite.PrimaryKeyAttribute]
        public int Numero { get; set; }
          [SQLite.PrimaryKeyAttribute]
        public string Sezionale { get; set; }
        public String sDescrizione { get; set; }
    }


    /// <summary>
    /// Articolo and Variante both carry the key mark, with one description per pair.
    /// </summary>
    public class SIAVARART
    {
        [SQLite.PrimaryKeyAttribute]
        public String Articolo { get; set; }
        [SQLite.PrimaryKeyAttribute]
        public String Variante{ get; set; }
        public String Descrizione_Variante { get; set; }
    }
    /// <summary>
    /// Both columns are key-marked and there is no data column, so a row only records that a Macro
    /// and Reparto pair exists.
    /// </summary>
    public class SIAVART
    {
        [SQLite.PrimaryKeyAttribute]
        public String Macro { get; set; }
        [SQLite.PrimaryKeyAttribute]
        public String Reparto { get; set; }
    }
    /// <summary>
    /// valore is a key-marked Double, so a lookup must supply the exact same binary value. For
    /// example, 0.1 + 0.2 does not equal 0.3.
    /// </summary>
    public class TOTMONETE
    {
        [SQLite.PrimaryKeyAttribute]
        public String tipo { get; set; }
        [SQLite.PrimaryKeyAttribute]
        public Double valore { get; set; }
    }
    /// <summary>
    /// Keyed by PARTE alone, with a free-text description and unit.
    /// </summary>
    public class SIAMD1
    {
        [SQLite.PrimaryKeyAttribute]
        public String PARTE { get; set; }
        public String DESCRIZIONE { get; set; }
        public String UM { get; set; }
    }
    /// <summary>
    /// All three columns carry the key mark. IDCANVASS and PROGRESSIVO are strings, as are
    /// IDCanvass and ProgCanvass in the order-line classes, so they compare without conversion.
    /// </summary>
    public class SIACVBL
    {
        [SQLite.PrimaryKeyAttribute]
        public String IDCANVASS { get; set; }
        [SQLite.PrimaryKeyAttribute]
        public String PROGRESSIVO { get; set; }
        [SQLite.PrimaryKeyAttribute]
        public String CLIENTE { get; set; }
    }
    /// <summary>
    /// Keyed by TIPO. SIGLA and DESCRIZIONE are plain data.
    /// </summary>
    public class TIPIDOC
    {
        [SQLite.PrimaryKeyAttribute]
        public String TIPO { get; set; }
        public String DESCRIZIONE { get; set; }
        public String SIGLA { get; set; }
    }

    /// <summary>
    /// All six columns carry the key mark, so a row is only distinct as the full combination.
    /// NumeroOrdine is a String here.
    /// </summary>
    public class SIANUMORD
    {
        [SQLite.PrimaryKeyAttribute]
        public String FILIALE { get; set; }
        [SQLite.PrimaryKeyAttribute]
        public DateTime DataPrenotazione { get; set; }
        [SQLite.PrimaryKeyAttribute]
        public String NumeroPrenotazione { get; set; }
        [SQLite.PrimaryKeyAttribute]
        public String Terminale { get; set; }
        [SQLite.PrimaryKeyAttribute]
        public DateTime DataOrdine { get; set; }
        [SQLite.PrimaryKeyAttribute]
        public String NumeroOrdine { get; set; }
    }
    /// <summary>
    /// No key mark, so the same Listino and Codice pair may appear more than once. Bloccante
    /// defaults to false and Scontomax to 0.
    /// </summary>
    public class MASSIMI_SCONTI
    {
        public String Listino { get; set; }
        public String Codice { get; set; }
        public Double Scontomax { get; set; }
        public Boolean Bloccante { get; set; }

    }

    /// <summary>
    /// Document header. ANNO, NumeroDocumento, Data_Documento and NUMEROREGISTRAZIONE carry the key
    /// mark, and SIA_RigheORDINI_CONTA repeats those four with the same types.
    /// </summary>
    public class SIA_TestataORDINI_CONTA
    {  
        [SQLite.PrimaryKeyAttribute]
        public int ANNO { get; set; } 
        [SQLite.PrimaryKeyAttribute]
        public string NumeroDocumento { get; set; } 
        [SQLite.PrimaryKeyAttribute]
        public DateTime Data_Documento { get; set; } 
        public DateTime Data_Consegna { get; set; } 
        public string Codice_Cliente { get; set; } 
        public string  Codice_Pagamento { get; set; } 
        /// <summary>
        /// IMPONIBILE, IVA and TOTALE are stored separately. TOTALE equals IMPONIBILE plus IVA, for
        /// example 100 + 22 = 122, only if the writer stored it that way.
        /// </summary>
        public Double IMPONIBILE { get; set; } 
        public Double IVA { get; set; } 
        public Double TOTALE { get; set; } 
        public String NOTA { get; set; }
        public Double TotcauzioniE { get; set; }
        public Double TotCauzioniU  { get; set; }
        public String TipoDocumento { get; set; }
        /// <summary>
        /// The key mark applies wherever the property is declared, so this column sitting after the
        /// data columns still carries it.
        /// </summary>
        [SQLite.PrimaryKeyAttribute]
        public String NUMEROREGISTRAZIONE  { get; set; }
        public String GENERATO { get; set; }

    }
    /// <summary>
    /// Document line with the header's four key-marked columns plus NumeroRiga, so each line can be
    /// matched to its header by those four values.
    /// </summary>
    public class SIA_RigheORDINI_CONTA
    {

        [SQLite.PrimaryKeyAttribute]
        public int ANNO { get; set; } 
        [SQLite.PrimaryKeyAttribute]
        public string NumeroDocumento { get; set; } 
        [SQLite.PrimaryKeyAttribute]
        public DateTime Data_Documento { get; set; } 
          [SQLite.PrimaryKeyAttribute]
        public int NumeroRiga { get; set; } 
        public string Codice_Articolo {get;set;} 
        /// <summary>
        /// Quantita and QuantitaPeso are Doubles, while QxC is an int, so only QxC holds whole
        /// numbers by type.
        /// </summary>
        public double Quantita {get;set;} 
        public int QxC { get; set; } 
        public string UV {get;set;} 
        public double PREZZO     { get; set; } 
        public double IVA {get;set;} 
        public double TOTALE {get;set;} 
        /// <summary>
        /// TRASMESSO and GENERATO are strings rather than Booleans, so they can hold null or any
        /// text, not just two states.
        /// </summary>
        public string  TRASMESSO { get; set; } 
        [SQLite.PrimaryKeyAttribute]
        public String NUMEROREGISTRAZIONE { get; set; }
        public String GENERATO { get; set; }
        public Double  QuantitaPeso { get; set; }
    }

}
