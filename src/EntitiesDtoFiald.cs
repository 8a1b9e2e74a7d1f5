/*
 * Declares plain record classes that sqlite-net maps to local tables, one table per class under
 * the class name and one column per public property. The PrimaryKey attribute marks the properties
 * that identify a row. The classes hold no logic and share no state; they are filled by queries
 * and passed to inserts and updates elsewhere. Rows of different classes relate only through
 * columns that repeat by name and type, such as CODICEQUESTIONARIO, or ANNO, NumeroDocumento and
 * Data_Documento. Value-type properties cannot hold null, so an object written without setting
 * them stores 0, false or DateTime.MinValue, while unset strings are written as null.
 */
using System;
using SQLite;

namespace IxteNia
{
   /// <summary>
   /// Five properties are marked as keys: four at the top and NUMEROREGISTRAZIONE further down.
   /// ANNO is an int here, while Testata_Documenti and Righe_Documenti declare ANNO as a string, so
   /// matching these rows against theirs means converting one side, for example the int 7 against
   /// the text "7".
   /// </summary>
   public class SIA_RigheORDINI_LOTTI_CONTA
    {
        [PrimaryKey]
        public int ANNO { get; set; }
        [PrimaryKey]
        public string NumeroDocumento { get; set; }
        /// <summary>
        /// As a key, a DateTime matches only the exact stored value, time of day included, so a
        /// value carrying a time will not find a row saved with the same day at midnight; the
        /// data_registrazione keys below behave the same way.
        /// </summary>
        [PrimaryKey]
        public DateTime Data_Documento { get; set; } 
        [PrimaryKey]
        public int NumeroRiga { get; set; } 
        public string Codice_Articolo { get; set; }
        public double Quantita { get; set; }
        public int QxC { get; set; }
        public string LOTTO { get; set; }
        /// <summary>
        /// SCADENZA cannot be null, so a row written without it stores DateTime.MinValue, and
        /// readers see that value rather than an empty one.
        /// </summary>
        public DateTime SCADENZA { get; set; }
        public string TRASMESSO { get; set; }
        [PrimaryKey]
        public string NUMEROREGISTRAZIONE { get; set; }
        public string GENERATO { get; set; }

    }

    /// <summary>
    /// Both properties are keys and there are no other columns, so a row carries nothing beyond the
    /// pair itself; SIACLIENTIGAMME, PROMO_ATTIVE_CLIENTE, SIANOVITA and CODICIEAN have the same
    /// shape.
    /// </summary>
    public class SIAFILTROSCONTI
    {
        [PrimaryKey]
        public string ARTICOLO { get; set; }
        [PrimaryKey]
        public string GRUPPOSCONTO { get; set; }

    }

    public class SIACLIENTIGAMME
    {
        [PrimaryKey]
        public string CLIENTE { get; set; }
        [PrimaryKey]
        public string GAMMA { get; set; }

    }

    /// <summary>
    /// Three string keys and no other columns. PROGRESSIVO is a string here but an int on SIASTRA,
    /// which also carries a string PROGCANVASS beside its IDCANVASS.
    /// </summary>
    public class SIACVWL
    {
        [PrimaryKey]
        public string IDCANVASS { get; set; }
        [PrimaryKey]
        public string PROGRESSIVO { get; set; }
        [PrimaryKey]
        public string CLIENTE { get; set; }

    }

    /// <summary>
    /// Keyed only by the int CODICE, the same type as the CODICEQUESTIONARIO keys of the classes
    /// below. VALIDITADAL and VALIDITAAL are non-nullable, so unset bounds read back as
    /// DateTime.MinValue, and nothing in the class keeps one before the other.
    /// </summary>
    public class TESTATA_QUESTIONARIO
    {
        [PrimaryKey]
        public int CODICE { get; set; }
        public string DESCRIZIONE { get; set; }
        public DateTime VALIDITADAL { get; set; }
        public DateTime VALIDITAAL { get; set; }
        public string ATTIVOCLIENTI { get; set; }
        public string ATTIVOPROSPECT { get; set; }
        public string OBBLIGATORIOCLIENTI { get; set; }
        public double OBBLIGATORIOPROSPECT { get; set; }
        public double RESPONSABILE { get; set; }
        /// <summary>
        /// CLIENTIPERIODICITA, PROSPECTPERIODICITA and GEOREFERENZIAZIONE recur with the same names
        /// and types on DETTAGLIO_QUESTIONARIO, so the header row and each detail row store their
        /// own copies, and nothing here links the two.
        /// </summary>
        public int CLIENTIPERIODICITA { get; set; }
        public int PROSPECTPERIODICITA { get; set; }
        public string GEOREFERENZIAZIONE { get; set; }
    }

    /// <summary>
    /// Keyed by the pair Codice_cliente and Codice_classificazione, so one Codice_cliente can
    /// appear once per Codice_classificazione; TIPO is an ordinary column and not part of the key.
    /// </summary>
    public class ClientiClassificazione
    {
        [PrimaryKey]
        public string Codice_cliente { get; set; }
        [PrimaryKey]
        public string Codice_classificazione { get; set; }
        public string TIPO { get; set; }
    }

    /// <summary>
    /// Keyed only by Codice_classificazione, the same name and type as the second key of
    /// ClientiClassificazione; Obbligatorio is a string, so any test on it compares text rather
    /// than a bool.
    /// </summary>
    public class Classificazioniclienti
    {
        [PrimaryKey]
        public string Codice_classificazione { get; set; }
        public string Descrizione { get; set; }
        public string Obbligatorio { get; set; }
    }

    /// <summary>
    /// Keyed by CODICEQUESTIONARIO and CodiceColoreValore, so CodiceColore, an ordinary int, may
    /// repeat across rows. DaValore and AValore are independent doubles; the class does not order
    /// them, so any relation between them comes from the code that writes the rows.
    /// </summary>
    public class COLORE_PUNTEGGI
    {
        [PrimaryKey]
        public int CODICEQUESTIONARIO { get; set; }
        [PrimaryKey]
        public int CodiceColoreValore { get; set; }
        public int CodiceColore { get; set; }
        public double DaValore { get; set; }
        public double AValore { get; set; }
    }

    /// <summary>
    /// Its six keys are the five keys of RISPOSTE_Questionari plus CODICETABELLARISPOSTE, which is
    /// an ordinary column there. One key there can therefore sit beside several rows here that
    /// differ only in CODICETABELLARISPOSTE, each with its own PESO_RISPOSTA.
    /// </summary>
    public class RISPOSTE_MULTIPLE_Questionari
    {
        [PrimaryKey]
        public string CLIENTE { get; set; }
        [PrimaryKey]
        public DateTime data_registrazione { get; set; }
        [PrimaryKey]
        public int CODICEQUESTIONARIO { get; set; }
        [PrimaryKey]
        public string CODICERISPOSTADOMANDA { get; set; }
        [PrimaryKey]
        public int POSIZIONE { get; set; }
        [PrimaryKey]
        public string CODICETABELLARISPOSTE { get; set; }
        public double PESO_RISPOSTA { get; set; }
    }

    /// <summary>
    /// One row holds a single answer in side-by-side slots: RISPOSTA_STRINGA, RISPOSTA_BOOLEAN and
    /// RISPOSTA_NUMERICA, next to a string TIPO. The class does not choose among them. The bool and
    /// double slots cannot be null, so an unused one still stores false or 0, which looks the same
    /// as a real false or 0.
    /// </summary>
    public class RISPOSTE_Questionari
    {
        [PrimaryKey]
        public string CLIENTE { get; set; }
        [PrimaryKey]
        public DateTime data_registrazione { get; set; }
        [PrimaryKey]
        public int CODICEQUESTIONARIO { get; set; }
        [PrimaryKey]
        public string CODICERISPOSTADOMANDA { get; set; }
        [PrimaryKey]
        public int POSIZIONE { get; set; }
        public string CODICETABELLARISPOSTE { get; set; }
        public string TIPO { get; set; }
        public string RISPOSTA_STRINGA { get; set; }
        /// <summary>
        /// sqlite-net stores bool properties as integer columns, 1 for true and 0 for false; this
        /// applies to confermata below and to the Boolean flags of TERMINALTENTATA.
        /// </summary>
        public bool RISPOSTA_BOOLEAN { get; set; }
        public double RISPOSTA_NUMERICA { get; set; }
        public double PESO_RISPOSTA { get; set; }
        public double PESO_DOMANDA { get; set; }
        public string HARISPOSTO { get; set; }
        public bool confermata { get; set; }
        public string NEXTACTION { get; set; }
        public string TRASMESSA { get; set; }
        public int CODICEQUESTIONARIO_OLD { get; set; }
        public double PUNTEGGIO_TESTATA { get; set; }
        public string Nomecli { get; set; }
        public string NomeFileFoto { get; set; }
        /// <summary>
        /// coord_x and coord_y are plain doubles, so a row saved without coordinates holds 0 and 0,
        /// which cannot be told apart from a real point at those values; RISPOSTE_DOMANDA,
        /// GEOREFERENZIA and AnagraficaClienti share this.
        /// </summary>
        public double coord_x { get; set; }
        public double coord_y { get; set; }
    }

    /// <summary>
    /// Keyed by CODICEQUESTIONARIO, CODICERISPOSTADOMANDA and POSIZIONE, three of the five
    /// RISPOSTE_Questionari keys with the same types, without CLIENTE or data_registrazione.
    /// </summary>
    public class RISPOSTE_DOMANDA
    {
        [PrimaryKey]
        public int CODICEQUESTIONARIO { get; set; }
        [PrimaryKey]
        public string CODICERISPOSTADOMANDA { get; set; }
        [PrimaryKey]
        public int POSIZIONE { get; set; }
        public double PESO { get; set; }
        public string MULTISELEZIONE { get; set; }
        public string DESCRIZIONE { get; set; }
        public string NEXTACTION { get; set; }
        public string ATTIVANEXTACTION { get; set; }
        public string ULTIMARILEVAZIONE { get; set; }
        public double coord_x { get; set; }
        public double coord_y { get; set; }
    }

    /// <summary>
    /// Keyed by CODICEQUESTIONARIO and the string CODICETIPODOMANDA, which DETTAGLIO_QUESTIONARIO
    /// carries as an ordinary column of the same name and type. The NOME columns are strings, so
    /// the row stores names only and no file content.
    /// </summary>
    public class TIPOLOGIA_DOMANDA
    {
        [PrimaryKey]
        public int CODICEQUESTIONARIO { get; set; }
        [PrimaryKey]
        public string CODICETIPODOMANDA { get; set; }
        public string TIPOLOGIA { get; set; }
        public string CODICETABELLARISPOSTE { get; set; }
        public double PESO { get; set; }
        public string NOMEPDF { get; set; }
        public string NOMEIMMAGINE1 { get; set; }
        public string NOMEIMMAGINE2 { get; set; }
        public string NOMEFILMATO { get; set; }
    }

    /// <summary>
    /// Keyed by CODICEQUESTIONARIO and the int CODICEPAGINA, which DETTAGLIO_QUESTIONARIO repeats
    /// as a non-key int.
    /// </summary>
    public class PAGINE
    {
        [PrimaryKey]
        public int CODICEQUESTIONARIO { get; set; }
        [PrimaryKey]
        public int CODICEPAGINA { get; set; }
        public string DESCRIZIONE { get; set; }
    }

    /// <summary>
    /// Keyed by CODICEQUESTIONARIO and CODICEDOMANDA. CODICEPAGINA and POSIZIONE are not keys, so
    /// two rows may share a page code and a position. SALTA_A_DOMANDA has the same int type as
    /// CODICEDOMANDA and holds 0 when left unset.
    /// </summary>
    public class DETTAGLIO_QUESTIONARIO
    {
        [PrimaryKey]
        public int CODICEQUESTIONARIO { get; set; }
        [PrimaryKey]
        public int CODICEDOMANDA { get; set; }
        public int CODICEPAGINA { get; set; }
        public int POSIZIONE { get; set; }
        public string CODICETIPODOMANDA { get; set; }
        public string OBBLIGATORIO { get; set; }
        public string DESCRIZIONE { get; set; }
        public string NOTA { get; set; }
        public int SALTA_A_DOMANDA { get; set; }
        public int CLIENTIPERIODICITA { get; set; }
        public int PROSPECTPERIODICITA { get; set; }
        public string GEOREFERENZIAZIONE { get; set; }
    }

    /// <summary>
    /// Seven string keys and four double measures, a layout identical to SIASTA1. Anno and Mese are
    /// strings, so ordering by them compares text: "10" sorts before "9" unless the values are
    /// zero-padded, as in "09".
    /// </summary>
    public class SIASTA2
    {
        [PrimaryKey]
        public string Tiporecord { get; set; }
        [PrimaryKey]
        public string Agente { get; set; }
        [PrimaryKey]
        public string Cliente { get; set; }
        [PrimaryKey]
        public string Anno { get; set; }
        [PrimaryKey]
        public string Mese { get; set; }
        [PrimaryKey]
        public string Gruppo { get; set; }
        [PrimaryKey]
        public string Codice_Articolo { get; set; }
        public double Venduto { get; set; }
        public double Omaggiato { get; set; }
        public double Fatturato { get; set; }
        public double Ettolitri { get; set; }

    }

    /// <summary>
    /// Same properties, types and keys as SIASTA2, so a row can be copied field by field between
    /// the two classes.
    /// </summary>
    public class SIASTA1
    {
        [PrimaryKey]
        public string Tiporecord { get; set; }
        [PrimaryKey]
        public string Agente { get; set; }
        [PrimaryKey]
        public string Cliente { get; set; }
        [PrimaryKey]
        public string Anno { get; set; }
        [PrimaryKey]
        public string Mese { get; set; }
        [PrimaryKey]
        public string Gruppo { get; set; }
        [PrimaryKey]
        public string Codice_Articolo { get; set; }
        public double Venduto { get; set; }
        public double Omaggiato { get; set; }
        public double Fatturato { get; set; }
        public double Ettolitri { get; set; }

    }

    /// <summary>
    /// Six string keys. Unlike SIASTA1 and SIASTA2, this class names the column Articolo instead of
    /// Codice_Articolo and keeps Agente as an ordinary column, so two rows differing only in Agente
    /// would share one key.
    /// </summary>
    public class STATISTICHE
    {
        [PrimaryKey]
        public string Tiporecord { get; set; }
        [PrimaryKey]
        public string Cliente { get; set; }
        [PrimaryKey]
        public string Anno { get; set; }
        [PrimaryKey]
        public string Gruppo { get; set; }
        [PrimaryKey]
        public string Articolo { get; set; }
        [PrimaryKey]
        public string Mese { get; set; }
        public double Quantita { get; set; }
        public double Valore { get; set; }
        public double Omaggi { get; set; }
        public double Ettolitri { get; set; }
        public double Scontomedio { get; set; }
        public double Margine { get; set; }
        public string Agente { get; set; }
        public string Nome_Cliente { get; set; }
    }

    /// <summary>
    /// Keyed only by CLIENTE; DATAULT and DATAPROX cannot be null, so an unset date is stored as
    /// DateTime.MinValue.
    /// </summary>
    public class SIAMD2
    {
        [PrimaryKey]
        public string CLIENTE { get; set; }
        public DateTime DATAULT { get; set; }
        public string NOMETECNICO { get; set; }
        public DateTime DATAPROX { get; set; }
        public string NOMETECNICO2 { get; set; }
    }

    /// <summary>
    /// Keyed only by CLIENTE, with PARTE, POSIZIONE and MAGAZZINO as ordinary columns; QUANTITA is
    /// an int, unlike the double Quantita of STATISTICHE and Righe_Documenti, so it holds no
    /// fractional part.
    /// </summary>
    public class SIAMD3
    {
        [PrimaryKey]
        public string CLIENTE { get; set; }
        public string PARTE { get; set; }
        public string POSIZIONE { get; set; }
        public string MAGAZZINO { get; set; }
        public int QUANTITA { get; set; }
        public DateTime DataInst { get; set; }
    }

    /// <summary>
    /// Keyed by the string ID and the int PROGRESSIVO. The five sconto columns and sconto_cliente
    /// are separate doubles that the class stores without combining them with Prezzo. DATASTRALCIO
    /// falls back to DateTime.MinValue when unset.
    /// </summary>
    public class SIASTRA
    {
        [PrimaryKey]
        public string ID { get; set; }
        [PrimaryKey]
        public int PROGRESSIVO { get; set; }
        public string CLIENTE { get; set; }
        public string Articolo { get; set; }
        public double QuantitaInevasa { get; set; }
        public double Prezzo { get; set; }
        public double sconto { get; set; }
        public double sconto2 { get; set; }
        public double sconto3 { get; set; }
        public double sconto4 { get; set; }
        public double sconto5 { get; set; }
        public double sconto_cliente { get; set; }
        public string Flagcanvass { get; set; }
        public string IDCANVASS { get; set; }
        public string PROGCANVASS { get; set; }
        public DateTime DATASTRALCIO { get; set; }
        public double QuantitaOrdinata { get; set; }

    }

    /// <summary>
    /// Keyed only by the string ID, the same name and type as the first key of SIAPREDET.
    /// </summary>
    public class SIAPRETES
    {
        [PrimaryKey]
        public string ID { get; set; }

        public string DESCRIZIONE { get; set; }
        public DateTime DAL { get; set; }
        public DateTime Al { get; set; }

    }

    /// <summary>
    /// Keyed by CodicePromo and ClienteCodice. PROMO_ATTIVE_CLIENTE pairs the same CodicePromo with
    /// a column spelled CodiceCliente, so a join has to map the two names. PromoDal and PromoAl are
    /// non-nullable DateTime values.
    /// </summary>
    public class PROMO_TESTA
    {
        [PrimaryKey]
        public string CodicePromo { get; set; }

        [PrimaryKey]
        public string ClienteCodice { get; set; }
        public string DescrizionePromo { get; set; }
        public DateTime PromoDal { get; set; }
        public DateTime PromoAl { get; set; }
        public string TipoPromo { get; set; } // ASSOLUTA / ARTICOLI DI GRUPPO
        public string Trattamento { get; set; } // B=Solo Cliente / S=Solo agente / A=Entrambi
        public string PromoAScelta { get; set; }
        public double QuantitaMinima { get; set; } // Aggiunta la quantità minima per attivare la promo

    }

    /// <summary>
    /// PROGRESSIVO is an Int64 key with no AutoIncrement attribute, so sqlite-net does not generate
    /// it. Each insert writes whatever value the object holds, 0 if unset, and a second row with
    /// the same value collides on the key.
    /// </summary>
    public class LOG_PROCEDURA
    {
        [PrimaryKey]
        public Int64 PROGRESSIVO { get; set; }
        public string TESTO { get; set; }
        public DateTime DATAORA { get; set; }

    }

    /// <summary>
    /// Keyed by CodicePromo and CodiceArticolo, the same pair as PROMO_RIGHE_FILTRO, with the same
    /// five price fields; the class stores PrezzoPromo and the percentages side by side and applies
    /// none of them.
    /// </summary>
    public class PROMO_LISTA_ARTICOLI
    {
        [PrimaryKey]
        public string CodicePromo { get; set; }
        [PrimaryKey]
        public string CodiceArticolo { get; set; }
        public string DescrizioneArticolo { get; set; }
        public double PrezzoPromo { get; set; }
        public double PercSconto { get; set; }
        public double PercSconto2 { get; set; }
        public double PercSconto3 { get; set; }
        public double PercMaggiorazione { get; set; }
    }

    public class PROMO_ATTIVE_CLIENTE
    {
        [PrimaryKey]
        public string CodicePromo { get; set; }
        [PrimaryKey]
        public string CodiceCliente { get; set; }
    }

    /// <summary>
    /// Shares its keys and price fields with PROMO_LISTA_ARTICOLI and adds the CodiceGruppo,
    /// CodiceFamiglia, CodiceTipo and CodiceLinea strings, which are ordinary columns outside the
    /// key.
    /// </summary>
    public class PROMO_RIGHE_FILTRO
    {
        [PrimaryKey]
        public string CodicePromo { get; set; }
        [PrimaryKey]
        public string CodiceArticolo { get; set; }
        public string CodiceGruppo { get; set; }
        public string CodiceFamiglia { get; set; }
        public string CodiceTipo { get; set; }
        public string CodiceLinea { get; set; }
        public double PrezzoPromo { get; set; }
        public double PercSconto { get; set; }
        public double PercSconto2 { get; set; }
        public double PercSconto3 { get; set; }
        public double PercMaggiorazione { get; set; }
    }

    /// <summary>
    /// Keyed by ID, ARTICOLO and Listino, so one ID can carry several rows per ARTICOLO, one per
    /// Listino; Prezzo and the four sconto doubles are stored as given.
    /// </summary>
    public class SIAPREDET
    {
        [PrimaryKey]
        public string ID { get; set; }
        [PrimaryKey]
        public string ARTICOLO { get; set; }
        [PrimaryKey]
        public string Listino { get; set; }
        public double Prezzo { get; set; }
        public double sconto { get; set; }
        public double sconto2 { get; set; }
        public double sconto3 { get; set; }
        public double sconto4 { get; set; }
        
    }

    /// <summary>
    /// Tipo is a key here, while SIAGAMMA keeps its Tipo as an ordinary column.
    /// </summary>
    public class SIANOVITA
    {
        [PrimaryKey]
        public string Tipo { get; set; }
        [PrimaryKey]
        public string ARTICOLO { get; set; }

    }

    /// <summary>
    /// Keyed by CodiceGamma and ARTICOLO; Tipo is not a key, so each pair carries a single Tipo
    /// value.
    /// </summary>
    public class SIAGAMMA
    {
        [PrimaryKey]
        public string CodiceGamma { get; set; }
        [PrimaryKey]
        public string ARTICOLO { get; set; }
        public string Tipo { get; set; }
    }

    /// <summary>
    /// Both properties are keys, so neither Articolo nor CodiceEan alone is declared unique, and
    /// one Articolo can have several CodiceEan rows.
    /// </summary>
    public class CODICIEAN
    {
        [PrimaryKey]
        public string Articolo { get; set; }
        [PrimaryKey]
        public string CodiceEan { get; set; }
    }

    /// <summary>
    /// Keyed only by CODICE, one row per value holding Boolean flags, Sezionale strings, int Numero
    /// and Ultimo values, and DateTime fields. The class never changes the ints itself, so any
    /// update to them happens in code that reads, edits and writes back the whole row. Boolean and
    /// Int32 are the same types as bool and int.
    /// </summary>
    public class TERMINALTENTATA
    {

        [PrimaryKey]
        public string CODICE { get; set; }
        public string STATO { get; set; }
        public DateTime DATA_INIZIO { get; set; }
        public DateTime DATA_FINE { get; set; }
        public int KM_INIZ { get; set; }
        public int KM_FIN { get; set; }
        public Boolean Abilita_Tentata_Vendita { get; set; }
        public Boolean Abilita_Ciclo_Vendita { get; set; }
        public Boolean Abilita_Annulla_Doc { get; set; }
        public string Sezionale_DDT { get; set; }
        public string Sezionale_FAT { get; set; }
        public string Sezionale_Reso_Cliente { get; set; }
        public string Sezionale_Reso_Magazzino { get; set; }
        public string Sezionale_XE { get; set; }
        public string Sezionale_CAR { get; set; }
        public string Sezionale_FATDiff { get; set; }
        public string Sezionale_NC { get; set; }
        public string Sezionale_COR { get; set; }
        public int Numero_DDT { get; set; }
        public int Numero_FAT { get; set; }
        public int Numero_Reso_Cliente { get; set; }
        public int Numero_Reso_Mag { get; set; }
        public int Numero_XE { get; set; }
        public int Numero_CAR { get; set; }
        public int NumeroFattDiff { get; set; }
        public int NumeroNC { get; set; }
        public int NumeroCorr { get; set; }
        public int UltimoCar_Camion { get; set; }
        public int UltimoCorrisp { get; set; }
        public int UltimoGIRO3 { get; set; }
        public Boolean Blocca_La_Giacenza { get; set; }
        public Boolean Abilita_Reso_Clienti { get; set; }
        public Boolean Abilita_Reso_Mag { get; set; }
        public Boolean Abilita_XE { get; set; }
        public Boolean Abilita_CAR { get; set; }
        public Boolean Abilita_Lotti { get; set; }
        public Boolean Abilita_Inventario { get; set; }
        public string Password_Reso_Mag { get; set; }
        public string Password_Inventario { get; set; }
        public Boolean Richiedi_KM { get; set; }
        public string PortaCOM { get; set; }
        public Int32 Copie_Stampa_Doc { get; set; }
        public Boolean Stampa_Codice { get; set; }
        public Boolean Stampa_Saldo_Cliente { get; set; }
        public Boolean Richiedi_Colli { get; set; }
        public string Nome_Logo { get; set; }
        public Boolean BloccaGiac { get; set; }
        public DateTime Data_Ciclo_Inizio { get; set; }
        public DateTime Data_Ciclo_Fine { get; set; }
        public Boolean PrevenditaDiretta { get; set; }
        public DateTime Orainizio { get; set; }
        public DateTime Orafine { get; set; }
        /// <summary>
        /// Anno is a string here, as on Testata_Documenti and Righe_Documenti, while
        /// SIA_RigheORDINI_LOTTI_CONTA uses an int ANNO.
        /// </summary>
        public string Anno { get; set; }
    }

    /// <summary>
    /// Keyed by the strings TERMINALE and NUMEROFATTURA; DATAFATTURA is non-nullable and reads as
    /// DateTime.MinValue when never set.
    /// </summary>
    public class SIAFATOLD
    {
        [PrimaryKey]
        public string TERMINALE { get; set; }
        [PrimaryKey]
        public string NUMEROFATTURA { get; set; }
        public DateTime DATAFATTURA { get; set; }
    }

    /// <summary>
    /// Keyed only by Cliente, so the class holds one coord_x and coord_y pair per Cliente value,
    /// along with its Flagtipo and data_registrazione.
    /// </summary>
    public class GEOREFERENZIA
    {
        [PrimaryKey]
        public string Cliente { get; set; }    
        public double coord_x { get; set; }
        public double coord_y { get; set; }    
        public string Flagtipo { get; set; }     
        public DateTime data_registrazione { get; set; }     
    }

    /// <summary>
    /// Keyed by Codicemacro. ESCLUDI_VISUALIZZAZIONE_RIGA and ESCLUDI_CALCOLO are strings rather
    /// than bools, so tests on them compare text, and margine_minimo is 0 when unset.
    /// </summary>
    public class REPARTIMARGINI
    {
        [PrimaryKey]
        public string Codicemacro { get; set; }
        public double margine_minimo { get; set; }    
        public string ESCLUDI_VISUALIZZAZIONE_RIGA { get; set; }    
        public string ESCLUDI_CALCOLO { get; set; }    
    }

     /// <summary>
     /// Keyed by ANNO, NumeroDocumento and Data_Documento, the leading three keys of
     /// Righe_Documenti with the same types. Imponibile, IVA and TOTALE are stored separately, and
     /// the class derives none of them from the others, so any relation between them holds only if
     /// the writing code computed it.
     /// </summary>
     public class Testata_Documenti
    {
        [PrimaryKey]
        public string ANNO { get; set; }
        [PrimaryKey]
        public string NumeroDocumento { get; set; }
        [PrimaryKey]
        public DateTime Data_Documento { get; set; }
        public string Cliente { get; set; }
        public string NumeroFattura { get; set; }
        public DateTime Data_Fattura { get; set; }
        public DateTime Data_Consegna { get; set; }
        public string Codice_Agente { get; set; }
        public double Imponibile { get; set; }
        public double IVA { get; set; }
        public double TOTALE { get; set; }
        public string Nota { get; set; }
        public double TotCauzioniE { get; set; }
        public double TotCauzioniU { get; set; }
        public string TipoDocumento { get; set; }

    }
     /// <summary>
     /// Keyed by the three header keys plus NumeroRiga and Codice_Articolo, so two lines with the
     /// same NumeroRiga but a different Codice_Articolo are distinct rows. Cliente and MESE are
     /// repeated on each line as strings, and the per-line amounts are not summed into
     /// Testata_Documenti by this class.
     /// </summary>
     public class Righe_Documenti
    {
        [PrimaryKey]
        public string ANNO { get; set; }
        [PrimaryKey]
        public string NumeroDocumento { get; set; }
        [PrimaryKey]
        public DateTime Data_Documento { get; set; }
        [PrimaryKey]
        public int NumeroRiga { get; set; }
        [PrimaryKey]
        public string Codice_Articolo { get; set; }
   
        public string Descrizione_Articolo { get; set; }
        public double QtaPeso { get; set; }
        public double Quantita { get; set; }
        public int QxC { get; set; }
        public string UV { get; set; }
        public double Prezzo { get; set; }
        public double Imponibile { get; set; }
        public double IVA { get; set; }
        public double Totale { get; set; }
        public double scontoP1 { get; set; }
        public double scontoP2 { get; set; }
        public double scontoP3 { get; set; }
        public double scontoP4 { get; set; }
        public double scontoP5 { get; set; }
        public string Omaggio { get; set; }
        public string Cliente { get; set; }
        public string MESE { get; set; }
        public double ETTOLIT { get; set; }
        public double PesoPezzo { get; set; }
    }

    /// <summary>
    /// Keyed only by Codice, one flat row per value with no link to other classes beyond matching
    /// values. Flags such as flagscaduto, FlagStop and Cessato are strings, so tests compare text,
    /// and the Int32 and double figures read as 0 when never set.
    /// </summary>
    public class AnagraficaClienti
    {
        [PrimaryKey]
        public string Codice { get; set; }
        public string RagioneSociale1 { get; set; }
        public string RagioneSociale2 { get; set; }
        public string Indirizzo { get; set; }
        public string Citta { get; set; }
        public string Provincia { get; set; }
        public string Cap { get; set; }
        public string flagscaduto { get; set; }
        public string flagfuorifido { get; set; }
        public string Partiva { get; set; }
        public string Pagamento { get; set; }
        public double ScontoCassa { get; set; }
        public string Canale { get; set; }
        public string CodiceListino { get; set; }
        public string CodiceSconto { get; set; }
        public string CodiceListinoSpeciale { get; set; }
        public string CodiceScontoSpeciale { get; set; }
        public string ListinoCauzioni { get; set; }
        public string Chiusura { get; set; }
        public string FlagPromo { get; set; }
        public string NumeroCons { get; set; }
        public string Telefono { get; set; }
        public string Fax { get; set; }
        public double FidoImporto { get; set; }
        public Int32 FidoGiorni { get; set; }
        public Int32 FidoScoperti { get; set; }
        public Int32 ScopertiGiorno { get; set; }
        public double Scaduto { get; set; }
        public double InScadenza { get; set; }
        public double Scadere { get; set; }
        public double Rischio { get; set; }
        public Int32 NumPartite { get; set; }
        public Int32 GiorniPartite { get; set; }
        public double Saldo { get; set; }
        public double SaldoDoc { get; set; }
        public string FlagFidoImporto { get; set; }
        public string FlagFidoGiorni { get; set; }
        public string FlagFidoPartite { get; set; }
        public string FILIALE { get; set; }
        public string HMS1 { get; set; }
        public string HMS2 { get; set; }
        public string GCONSEGNA { get; set; }
        public string NUMGIRO { get; set; }
        public string Zona { get; set; }
        public string Banca { get; set; }
        public string CC { get; set; }
        public string ABI { get; set; }
        public string CAB { get; set; }
        public string FlagStop { get; set; }
        public string Trasporto { get; set; }
        public string Email { get; set; }
        public string TipoCliente { get; set; }
        public string CodiceFatt { get; set; }
        public string Tipologia { get; set; }
        public double ExtraFido { get; set; }
        public string CODICEZONACONS { get; set; }
        public string TipoDocumento { get; set; }
        public string ValorizzaBolla { get; set; }
        public string Agente { get; set; }
        public string Vettore { get; set; }
        public string FlagFisica { get; set; }
        public string CodiceFiscale { get; set; }
        public string Cellulare { get; set; }
        public string CategoriaBorsellino { get; set; }
        public double FatturatoTrimestre { get; set; }
        public double FatturatoTrimestrePrec { get; set; }
        public double VariazioneFatturato { get; set; }
        public double FatturatoTotPrec { get; set; }
        public double FatturatoTotPrecNow { get; set; }
        public double FatturatoAnnoincorso { get; set; }
        public string Gamma { get; set; }
        public string Stato { get; set; }
        public string Stato2 { get; set; }
        public string TipoAnagrafica { get; set; }
        public string Cessato { get; set; }
        public double coord_x { get; set; }
        public double coord_y { get; set; }
        /// <summary>
        /// Coord_GPS_X and Coord_GPS_Y are columns separate from coord_x and coord_y above, and the
        /// class does not keep the two pairs in step.
        /// </summary>
        public double Coord_GPS_X { get; set; }
        public double Coord_GPS_Y { get; set; }
        public string Gruppo { get; set; }
        public string Sottogruppo { get; set; }
        public string Causaleddt { get; set; }
        public string DDTVal { get; set; }
        public string Regimefiscale { get; set; }
        public string FLAGGESTISCEFIDO { get; set; }
        public string FLAGTIPOFIDO { get; set; }
        public double Sconto1 { get; set; }
        public double Sconto2 { get; set; }
        public string Iban {get;set;} 
    }
}
