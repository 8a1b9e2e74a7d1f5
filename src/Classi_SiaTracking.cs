/*
 * Defines the row types a local SQLite store keeps through the sqlite-net library, with
 * SQLite.PrimaryKey tags on one or more properties of most classes. Apart from AGENTI.ToString,
 * the classes hold only public auto-implemented properties, so they carry no logic and share no
 * state; callers create, fill and read instances. Under sqlite-net's default mapping the class
 * name is the table name and each public property is a column, so renaming either changes the
 * schema that existing databases and queries expect. Several classes repeat another's properties,
 * so a change to one usually needs checking against its twin.
 */
using System;

namespace IxteNia
{
    /// <summary>
    /// Eight string properties and no SQLite attributes, so no property is tagged as a key; each
    /// string stays null until assigned.
    /// </summary>
    public class SIACLIF
    {
        public string CODICE { get; set; }
        public string NOME { get; set; }
        public string NOME2 { get; set; }
        public string INDIRIZZO { get; set; }
        public string LOCALITA { get; set; }
        public string CAP { get; set; }
        public string PROV { get; set; }
        public string PIVA { get; set; }

    }
    /// <summary>
    /// Codicemacro and Codicereparto have the same names as the tagged properties of REPARTI, and
    /// Codicemacro matches MACROREPARTI, but no link between the types is declared, so any match
    /// between their rows rests on equal string values.
    /// </summary>
    public class SOTTOREPARTI
    {
        /// <summary>
        /// The attribute is written fully qualified because the only using directive imports
        /// System.
        /// </summary>
        [SQLite.PrimaryKey]
        public string Codicemacro { get; set; }
        [SQLite.PrimaryKey]
        public string Codicereparto { get; set; }    
        [SQLite.PrimaryKey]
        public string Codicesottoreparto { get; set; }
        public string Descrizione { get; set; }
  
    }
    /// <summary>
    /// One tagged string and one description, the top of the three classes that share the
    /// Codicemacro name.
    /// </summary>
    public class MACROREPARTI
    {
        [SQLite.PrimaryKey]
        public string Codicemacro { get; set; }
        public string Descrizione { get; set; }

    }
    /// <summary>
    /// Adds Codicereparto to the Codicemacro tag of MACROREPARTI; SOTTOREPARTI then adds a third
    /// tagged string.
    /// </summary>
    public class REPARTI
    {
        [SQLite.PrimaryKey]
        public string Codicemacro { get; set; }
        [SQLite.PrimaryKey]
        public string Codicereparto { get; set; }
        public string Descrizione { get; set; }

    }
    /// <summary>
    /// Codice and Foto1 carry PrimaryKey and Foto2 does not; Codice has the same name as the tagged
    /// property of ARTICOLI.
    /// </summary>
    public class FOTO_ARTICOLI
    {
        [SQLite.PrimaryKey]
        public string Codice { get; set; }
        [SQLite.PrimaryKey]
        public string Foto1 { get; set; }
        public string Foto2 { get; set; }

    }
    /// <summary>
    /// The three tagged strings come first and every other value but the two flags is a double, so
    /// an unset amount reads 0. Flagnetto and Flagscontomerce are strings rather than bool and
    /// default to null, so readers have to compare them as text.
    /// </summary>
    public class LISTINO
    {
        [SQLite.PrimaryKey]
        public string Tipo { get; set; }
        [SQLite.PrimaryKey]
        public string Codice { get; set; }
        [SQLite.PrimaryKey]
        public string Codicearticolo { get; set; }
        public double Prezzo { get; set; }
        public double ScontoP1 { get; set; }
        public double ScontoP2 { get; set; }
        public double ScontoP3 { get; set; }
        public double ScontoP4 { get; set; }
        public double OmaggiQ { get; set; }
        public double OmaggiV { get; set; }
        public double PrezzoMinimo { get; set; }
        public string Flagnetto { get; set; }
        public double Prezzonetto { get; set; }
        public string Flagscontomerce { get; set; }
    }

    /// <summary>
    /// Holds the four properties of VuotiClienti under the same names and types, plus a description
    /// and three doubles, with no SQLite attributes. Since sqlite-net fills query results by
    /// matching column names to property names, each of these properties is filled only when a
    /// result column has exactly its name.
    /// </summary>
    public class ClientiVuoti
    {
        public string Cliente { get; set; }
        public string Codice_vuoto { get; set; }
        public string Descrizione_vuoto { get; set; }
        public int Saldocasse { get; set; }
        public int Saldobottiglie { get; set; }
        public double Cauzionicasse { get; set; }
        public double Cauzionibottiglie { get; set; }
        public double Totale { get; set; }
    }

    /// <summary>
    /// Saldocasse is an int and carries PrimaryKey together with the two strings, while
    /// Saldobottiglie does not.
    /// </summary>
    public class VuotiClienti
    {
        [SQLite.PrimaryKey]
        public string Cliente { get; set; }
        [SQLite.PrimaryKey]
        public string Codice_vuoto { get; set; }
        [SQLite.PrimaryKey]
        public int Saldocasse { get; set; }
        public int Saldobottiglie { get; set; }
    }

    /// <summary>
    /// Only Codice carries PrimaryKey. Counts such as QConf, QxcC, QxcM, QxCCluster and MinORd are
    /// int, the numeric values are double, and most flags are strings, except FlagSfuso and
    /// FlagBlocco. Mixed-case names such as descrizione2, scontomerce and MinORd have to be kept
    /// exactly, because the column names follow them.
    /// </summary>
    public class ARTICOLI
    {
        [SQLite.PrimaryKey]
        public string Codice { get; set; }
        public string Descrizione { get; set; }
        /// <summary>
        /// An int, so a fractional value cannot be held here, unlike the double properties below.
        /// </summary>
        public int QConf{ get; set; }
        public string CodSconto1 { get; set; }
        public string CodSconto2 { get; set; }        
        public string CodPromo { get; set; }
        public string Macroreparto { get; set; }
        public string Reparto { get; set; }
        public string Sottoreparto { get; set; }
        public string FlagPubbl { get; set; }
        public double IVA { get; set; }
        public string FlagDisp { get; set; }
        public string EAN { get; set; }
        public double Tassa { get; set; }
        public double Accisa { get; set; }
        public double Contrassegno { get; set; }
        public double CONAI { get; set; }
        public string UM { get; set; }
        public string UV1 { get; set; }
        public string UV2 { get; set; }
        public string EANPezzo { get; set; }
        public double PesoPezzo { get; set; }
        public double PesoCartone { get; set; }
        public int QxcC { get; set; }
        public int QxcM { get; set; }

        public string Fornitore { get; set; }
        public string Sottolinea { get; set; }
        public string DesConf { get; set; }
        public string DesMin { get; set; }
        public int QxCCluster { get; set; }
        public string DesCluster { get; set; }
        public int MinORd { get; set; }
        public string FlagPeso { get; set; }
        public string FlagPesovar { get; set; }
        public string UMStandard { get; set; }
        public string descrizione2 { get; set; }
        public string scontomerce { get; set; }
        public double ettolitri { get; set; }
        public string articolosconto{ get; set; }
        public string notaarticolo {get;set;}
        public double costo { get; set; }
        public string CategoriaBorsellino { get; set; }
        public string ArticoloPrenotazione { get; set; }
        public string Categoria { get; set; }
        public string LineaStat { get; set; }
        public string SottolineaStat { get; set; }
        /// <summary>
        /// A bool, unlike the string Flag properties above, so an unset instance holds false rather
        /// than null.
        /// </summary>
        public bool FlagSfuso { get; set; }
        public double SCONTOMAX { get; set; }
        /// <summary>
        /// Also a bool; it and FlagSfuso are the only bool properties of ARTICOLI.
        /// </summary>
        public bool FlagBlocco { get; set; }
    }

    /// <summary>
    /// CLIENTE is a string and GIORNO an int, both tagged; PROGRESSIVO is untagged and reads 0 when
    /// not set.
    /// </summary>
    public class GIRVIS
    {
        [SQLite.PrimaryKey]
        public string CLIENTE { get; set; }
        [SQLite.PrimaryKey]
        public int GIORNO { get; set; }
        public int PROGRESSIVO { get; set; }
    }
    /// <summary>
    /// BOTTPERCAS is the only int; the four CAUZIONE and MERC values are doubles that default to 0.
    /// </summary>
    public class SIALISCAU
    {
        [SQLite.PrimaryKey]
        public string CODICELISTINO { get; set; }
        [SQLite.PrimaryKey]
        public string CODICEVUOTO { get; set; }
        public string DESCRIZIONE { get; set; }
        public int BOTTPERCAS { get; set; }
        public double CAUZIONECASSA { get; set; }
        public double CAUZIONEBOTTIGLIA { get; set; }
        public double MERCCASSA { get; set; }
        public double MERCBOT { get; set; }

    }

    /// <summary>
    /// CODICE, NOME_AGENTE and TERMINALE carry PrimaryKey; the LISTINO_BASE, sconto, Filiale and
    /// Magazzino values are plain strings.
    /// </summary>
    public class AGENTI
    {
        [SQLite.PrimaryKey]
        public string CODICE { get; set; }
        [SQLite.PrimaryKey]
        public string NOME_AGENTE { get; set; }
        [SQLite.PrimaryKey]
        public string TERMINALE { get; set; }
        public string LISTINO_BASE { get; set; }
        public string TIPOSCONTO1 { get; set; }
        public string TIPOSCONTO2 { get; set; }
        public string TIPOSCONTO3 { get; set; }
        public string TIPOSCONTO4 { get; set; }
        public string SCONTO_BASE { get; set; }
        public string Filiale { get; set; }
        public string Magazzino { get; set; }

        /// <summary>
        /// Joins CODICE and NOME_AGENTE with one space. C# concatenation treats null as empty, so
        /// CODICE "07" with NOME_AGENTE "NORD" gives "07 NORD", and with NOME_AGENTE null gives "07
        /// " with a trailing space. TERMINALE and the other properties are left out, so two
        /// instances that differ only there print alike wherever string interpolation or a list
        /// control calls ToString.
        /// </summary>
        public override string ToString()
        {
            return CODICE +" "+ NOME_AGENTE; 
        }

    }

    /// <summary>
    /// TIPO and CODICE are the tagged pair; VALORE is a double that reads 0 when unset and FLAG is
    /// a string that reads null.
    /// </summary>
    public class TABELLE
    {
        [SQLite.PrimaryKey]
        public string TIPO { get; set; }
        [SQLite.PrimaryKey]
        public string CODICE { get; set; }
        public string DESCRIZIONE { get; set; }
        public double VALORE { get; set; }
        public string FLAG { get; set; }
    }

    /// <summary>
    /// ANNO and MESE are strings, so they compare as text: a month stored as "02" does not equal
    /// one stored as "2".
    /// </summary>
    public class SIABORS
    {
        [SQLite.PrimaryKey]
        public string ANNO { get; set; }
        [SQLite.PrimaryKey]
        public string MESE { get; set; }
        [SQLite.PrimaryKey]
        public string CATCLIENTE { get; set; }
        [SQLite.PrimaryKey]
        public string CATPRODOTTO { get; set; }
        public double BUDGETFATTURATO { get; set; }
        public double FATTURATO { get; set; }
        public double OMAGGI { get; set; }
        public double CONSFATTURATO { get; set; }
        public double CONSOMAGGI { get; set; }
        public string ABILITA_SC { get; set; }
        public string ABILITA_OMA { get; set; }
    }
    /// <summary>
    /// Has the properties of SIABORS in the same order, plus four SPESO doubles between CONSOMAGGI
    /// and ABILITA_SC. A new instance holds 0 in those four until they are assigned, so filling it
    /// only from a SIABORS leaves them at 0.
    /// </summary>
    public class GEST_BORS
    {
        [SQLite.PrimaryKey]
        public string ANNO { get; set; }
        [SQLite.PrimaryKey]
        public string MESE { get; set; }
        [SQLite.PrimaryKey]
        public string CATCLIENTE { get; set; }
        [SQLite.PrimaryKey]
        public string CATPRODOTTO { get; set; }
        public double BUDGETFATTURATO { get; set; }
        public double FATTURATO { get; set; }
        public double OMAGGI { get; set; }
        public double CONSFATTURATO { get; set; }
        public double CONSOMAGGI { get; set; }
        public double SPESO_FAT_ORD { get; set; }
        public double SPESO_OMA_ORD { get; set; }
        public double SPESO_FAT_ORD_OLD { get; set; }
        public double SPESO_OMA_ORD_OLD { get; set; }
        public string ABILITA_SC { get; set; }
        public string ABILITA_OMA { get; set; }
    }
    /// <summary>
    /// Same property names, types, attributes and order as SIABORS; only the class name, and with
    /// it the sqlite-net table name, differs.
    /// </summary>
    public class SIABORS2
    {
        [SQLite.PrimaryKey]
        public string ANNO { get; set; }
        [SQLite.PrimaryKey]
        public string MESE { get; set; }
        [SQLite.PrimaryKey]
        public string CATCLIENTE { get; set; }
        [SQLite.PrimaryKey]
        public string CATPRODOTTO { get; set; }
        public double BUDGETFATTURATO { get; set; }
        public double FATTURATO { get; set; }
        public double OMAGGI { get; set; }
        public double CONSFATTURATO { get; set; }
        public double CONSOMAGGI { get; set; }
        public string ABILITA_SC { get; set; }
        public string ABILITA_OMA { get; set; }
    }
    /// <summary>
    /// ANNO, MESE and the double FATTURATO carry PrimaryKey; there is no CATCLIENTE or CATPRODOTTO,
    /// and the five other doubles are untagged.
    /// </summary>
    public class SIACONSBORS
    {
        [SQLite.PrimaryKey]
        public string ANNO { get; set; }
        [SQLite.PrimaryKey]
        public string MESE { get; set; }
        [SQLite.PrimaryKey]
        public double FATTURATO { get; set; }
        public double OMAGGI { get; set; }
        public double CONSFATTURATO { get; set; }
        public double CONSOMAGGI { get; set; }
        public double SPESOFATTURATO { get; set; }
        public double SPESOOMAGGI { get; set; }
    }

    /// <summary>
    /// Shares CODICECLICAT and CODICEARTGRU with SCONTIQUANTITA and adds ARTICOLO and the double
    /// qtaordinata, all four tagged.
    /// </summary>
    public class SCONTIQUANTITA_ORDINE
    {
        [SQLite.PrimaryKey]
        public string CODICECLICAT { get; set; }
        [SQLite.PrimaryKey]
        public string CODICEARTGRU { get; set; }
        [SQLite.PrimaryKey]
        public string ARTICOLO { get; set; }
        [SQLite.PrimaryKey]
        public double qtaordinata { get; set; }
    }

    /// <summary>
    /// Five of the six properties are tagged, including two DateTime values and the double qtamin;
    /// only SCONTO is not. An unset DateTime holds DateTime.MinValue, not null.
    /// </summary>
    public class SCONTIQUANTITA
    {
        [SQLite.PrimaryKey]
        public string CODICECLICAT { get; set; }
        [SQLite.PrimaryKey]
        public string CODICEARTGRU { get; set; }
        [SQLite.PrimaryKey]
        public DateTime DATAINIZIO { get; set; }
        [SQLite.PrimaryKey]
        public DateTime DATAFINE { get; set; }
        [SQLite.PrimaryKey]
        public double qtamin { get; set; }
        public double SCONTO { get; set; }
    }

    /// <summary>
    /// Cliente, Tipo, DataScadenza, NumeroDoc and Prog are tagged. Every date here is a
    /// non-nullable DateTime, so a date never assigned reads DateTime.MinValue.
    /// </summary>
    public class PARTITE
    {
        [SQLite.PrimaryKey]
        public string Cliente { get; set; }
        [SQLite.PrimaryKey]
        public string Tipo { get; set; }
        [SQLite.PrimaryKey]
        public DateTime DataScadenza { get; set; }
        [SQLite.PrimaryKey]
        public string NumeroDoc { get; set; }
        [SQLite.PrimaryKey]
        public int Prog { get; set; }
        public string Rischio { get; set; }
        public string Pagamento { get; set; }
        public double Importo { get; set; }
        public DateTime DataDoc { get; set; }
        public double TotaleDoc { get; set; }
        public int NumeroRata { get; set; }
        public string NumeroEffetto { get; set; }
        public string Banca1 { get; set; }
        public string Banca2 { get; set; }
        public DateTime DataFattRiepilogo { get; set; }
        public string NumeroFattRiepilogo { get; set; }
        public string Agente { get; set; }
        public int GiorniRitardo { get; set; }
        public DateTime DataScadRed { get; set; }
        public DateTime DataInteressi { get; set; }
        public double Interessi { get; set; }
        public double TotaleIncasso { get; set; }
        /// <summary>
        /// Incasso, DataIncasso, Tipoincasso, Scadenzaincasso, Abi, Cab and Nassegno repeat as
        /// three groups with suffixes 1 to 3, while Abbuono, Abbuono2 and Abbuono3 below have no
        /// suffix on the first.
        /// </summary>
        public double Incasso1 { get; set; }
        public DateTime DataIncasso1 { get; set; }
        public string Tipoincasso1 { get; set; }
        public DateTime Scadenzaincasso1 { get; set; }
        public string Abi1 { get; set; }
        public string Cab1 { get; set; }
        public string Nassegno1 { get; set; }
        public double Incasso2 { get; set; }
        public DateTime DataIncasso2 { get; set; }
        public string Tipoincasso2 { get; set; }
        public DateTime Scadenzaincasso2 { get; set; }
        public string Abi2 { get; set; }
        public string Cab2 { get; set; }
        public string Nassegno2 { get; set; }
        public double Incasso3 { get; set; }
        public DateTime DataIncasso3 { get; set; }
        public string Tipoincasso3 { get; set; }
        public DateTime Scadenzaincasso3 { get; set; }
        public string Abi3 { get; set; }
        public string Cab3 { get; set; }
        public string Nassegno3 { get; set; }
        public string codicefat { get; set; }
        public double Abbuono { get; set; }
        public double Abbuono2 { get; set; }
        public double Abbuono3 { get; set; }

    }

    /// <summary>
    /// Holds the same property names and types as PARTITE but in another order: Importo comes
    /// before Pagamento, and Interessi, DataInteressi and DataScadRed are reversed. Code that
    /// copies by name is unaffected, while anything that relies on property order sees the two
    /// classes differently.
    /// </summary>
    public class PARTITESTO
    {
        [SQLite.PrimaryKey]
        public string Cliente { get; set; }
        [SQLite.PrimaryKey]
        public string Tipo { get; set; }
        [SQLite.PrimaryKey]
        public DateTime DataScadenza { get; set; }
        [SQLite.PrimaryKey]
        public string NumeroDoc { get; set; }
        [SQLite.PrimaryKey]
        public int Prog { get; set; }
        public string Rischio { get; set; }
        public double Importo { get; set; }
        public string Pagamento { get; set; }
        public DateTime DataDoc { get; set; }
        public double TotaleDoc { get; set; }
        public int NumeroRata { get; set; }
        public string NumeroEffetto { get; set; }
        public string Banca1 { get; set; }
        public string Banca2 { get; set; }
        public DateTime DataFattRiepilogo { get; set; }
        public string NumeroFattRiepilogo { get; set; }
        public string Agente { get; set; }
        public int GiorniRitardo { get; set; }
        /// <summary>
        /// Here Interessi comes before DataInteressi and DataScadRed; PARTITE lists these three in
        /// reverse.
        /// </summary>
        public double Interessi { get; set; }
        public DateTime DataInteressi { get; set; }
        public DateTime DataScadRed { get; set; }
        public double TotaleIncasso { get; set; }
        public double Incasso1 { get; set; }
        public DateTime DataIncasso1 { get; set; }
        public string Tipoincasso1 { get; set; }
        public DateTime Scadenzaincasso1 { get; set; }
        public string Abi1 { get; set; }
        public string Cab1 { get; set; }
        public string Nassegno1 { get; set; }
        public double Incasso2 { get; set; }
        public DateTime DataIncasso2 { get; set; }
        public string Tipoincasso2 { get; set; }
        public DateTime Scadenzaincasso2 { get; set; }
        public string Abi2 { get; set; }
        public string Cab2 { get; set; }
        public string Nassegno2 { get; set; }
        public double Incasso3 { get; set; }
        public DateTime DataIncasso3 { get; set; }
        public string Tipoincasso3 { get; set; }
        public DateTime Scadenzaincasso3 { get; set; }
        public string Abi3 { get; set; }
        public string Cab3 { get; set; }
        public string Nassegno3 { get; set; }
        public string codicefat { get; set; }
        public double Abbuono { get; set; }
        public double Abbuono2 { get; set; }
        public double Abbuono3 { get; set; }

    }

    /// <summary>
    /// All five properties carry PrimaryKey, so the class holds no other values. NumeroGiro and
    /// NumSeq are strings, so they sort as text: "10" comes before "9".
    /// </summary>
    public class GIRICONSEGNA
    {
        [SQLite.PrimaryKey]
        public string Cliente { get; set; }
        [SQLite.PrimaryKey]
        public int Giorno { get; set; }
        [SQLite.PrimaryKey]
        public string Consegnatario { get; set; }
        [SQLite.PrimaryKey]
        public string NumeroGiro { get; set; }
        [SQLite.PrimaryKey]
        public string NumSeq { get; set; }
    }

    /// <summary>
    /// Holds exactly the five tagged properties of SCONTI, with the same names, types and order and
    /// nothing else, so copying those five properties moves a SCONTI's key values into it.
    /// </summary>
    public class SCONTI_KEY
    {
        [SQLite.PrimaryKey]
        public string Tipo { get; set; }
        [SQLite.PrimaryKey]
        public string Gruppo { get; set; }
        [SQLite.PrimaryKey]
        public string Codicearticolo { get; set; }
        [SQLite.PrimaryKey]
        public DateTime DataInizio { get; set; }
        [SQLite.PrimaryKey]
        public DateTime DataFine { get; set; }
    }

    /// <summary>
    /// The tagged Tipo, Gruppo, Codicearticolo and the two dates repeat SCONTI_KEY; an unset
    /// DataInizio or DataFine reads DateTime.MinValue.
    /// </summary>
    public class SCONTI
    {
        [SQLite.PrimaryKey]
        public string Tipo { get; set; }
        [SQLite.PrimaryKey]
        public string Gruppo { get; set; }
        [SQLite.PrimaryKey]
        public string Codicearticolo { get; set; }
        [SQLite.PrimaryKey]
        public DateTime DataInizio { get; set; }
        [SQLite.PrimaryKey]
        public DateTime DataFine { get; set; }
        public double ScontoP1 { get; set; }
        public double ScontoP2 { get; set; }
        public double ScontoP3 { get; set; }
        public double ScontoP4 { get; set; }
        public double ScontoV { get; set; }
        /// <summary>
        /// OmaggiQ and ScontoQ alternate as seven pairs numbered 1 to 7, after four ScontoP values
        /// and one ScontoV.
        /// </summary>
        public double OmaggiQ1 { get; set; }
        public double ScontoQ1 { get; set; }
        public double OmaggiQ2 { get; set; }
        public double ScontoQ2 { get; set; }
        public double OmaggiQ3 { get; set; }
        public double ScontoQ3 { get; set; }
        public double OmaggiQ4 { get; set; }
        public double ScontoQ4 { get; set; }
        public double OmaggiQ5 { get; set; }
        public double ScontoQ5 { get; set; }
        public double OmaggiQ6 { get; set; }
        public double ScontoQ6 { get; set; }
        public double OmaggiQ7 { get; set; }
        public double ScontoQ7 { get; set; }
        public double Prezzo { get; set; }
        public string Flagnetto { get; set; }
        public double Prezzonetto { get; set; }
        public string FlagMerce { get; set; }
    }
    /// <summary>
    /// Only Cliente and Articolo are tagged, and the remaining properties form four groups of
    /// eleven.
    /// </summary>
    public class STORICO
    {
        [SQLite.PrimaryKey]
        public string Cliente { get; set; }
        [SQLite.PrimaryKey]
        public string Articolo { get; set; }
        public DateTime DataAcquisto { get; set; }
        public double QtaVenduta { get; set; }
        public string UnitaVendita  { get; set; }
        public double Prezzo { get; set; }
        public double ScontoP1 { get; set; }
        public double ScontoP2 { get; set; }
        public double ScontoP3 { get; set; }
        public double ScontoP4 { get; set; }
        public double ScontoP5 { get; set; }
        public double Omaggi{  get; set; }
        public string UvOma { get; set; }

        /// <summary>
        /// Groups 2 to 4 take the first group's names with the group digit added at the end, so
        /// ScontoP1 of group 3 is ScontoP13 and Omaggi of group 4 is Omaggi4.
        /// </summary>
        public DateTime DataAcquisto2 { get; set; }
        public double QtaVenduta2 { get; set; }
        public string UnitaVendita2 { get; set; }
        public double Prezzo2 { get; set; }
        public double ScontoP12 { get; set; }
        public double ScontoP22 { get; set; }
        public double ScontoP32 { get; set; }
        public double ScontoP42 { get; set; }
        public double ScontoP52 { get; set; }
        public double Omaggi2 { get; set; }
        public string UvOma2 { get; set; }


        public DateTime DataAcquisto3 { get; set; }
        public double QtaVenduta3 { get; set; }
        public string UnitaVendita3 { get; set; }
        public double Prezzo3 { get; set; }
        public double ScontoP13 { get; set; }
        public double ScontoP23 { get; set; }
        public double ScontoP33 { get; set; }
        public double ScontoP43 { get; set; }
        public double ScontoP53 { get; set; }
        public double Omaggi3 { get; set; }
        public string UvOma3 { get; set; }


        public DateTime DataAcquisto4 { get; set; }
        public double QtaVenduta4 { get; set; }
        public string UnitaVendita4 { get; set; }
        public double Prezzo4 { get; set; }
        public double ScontoP14 { get; set; }
        public double ScontoP24 { get; set; }
        public double ScontoP34 { get; set; }
        public double ScontoP44 { get; set; }
        public double ScontoP54 { get; set; }
        public double Omaggi4 { get; set; }
        public string UvOma4 { get; set; }
    }

    /// <summary>
    /// NumeroOrdine is the only tagged property and is an int with no AutoIncrement attribute, so
    /// sqlite-net writes whatever value it holds and an instance left unset is stored with 0.
    /// </summary>
    public class TEMP_Testata_Ordine
    {
        [SQLite.PrimaryKey]
        public int NumeroOrdine { get; set; }
        /// <summary>
        /// These three dates are non-nullable, so each reads DateTime.MinValue until assigned.
        /// </summary>
        public DateTime Data_Ordine { get; set; }
        public DateTime Data_Consegna { get; set; }
        public DateTime Data_Registrazione { get; set; }
        public string Codice_Terminale { get; set; }
        public string Codice_Agente { get; set; }
        public string Codice_Cliente { get; set; }
        public string Nome_Cliente1 { get; set; }
        public string Codice_Pagamento  { get; set; }
        public string Indirizzo { get; set; }
        public string Localita { get; set; }
        public string Cap { get; set; }
        public string Provincia { get; set; }
        public string Numero_Consegna { get; set; }
        public double IVA { get; set; }
        public double TOTALE { get; set; }
        public string Stato { get; set; }
        public string Nota { get; set; }
        public int Tiponota { get; set; }
        public string zona { get; set; }
        public string Vettore { get; set; }
        public string mionumcons { get; set; }
        public string miazonacons { get; set; }
        public double TotCauzioni { get; set; }
        public string BankTransID { get; set; }
        public string tipoordine { get; set; }
        public string CodicePrenotazione { get; set; }
        public string DescrizionePrenotazione { get; set; }
        public double totrighe { get; set; }
        public double totpezzi { get; set; }
        public double totcartoni { get; set; }
        public double totpezziuv1 { get; set; }
        public string Bloccato { get; set; }
        /// <summary>
        /// Both coordinates default to 0, so an unset pair reads 0,0, the same as a real zero
        /// position.
        /// </summary>
        public double coord_x { get; set; }
        public double coord_y { get; set; }
        public string NumeroDocumento { get; set; }
        public double Incassato { get; set; }
        /// <summary>
        /// Imponibile, Perciva and Iva repeat as five groups numbered 1 to 5, each value a double
        /// that reads 0 when unset.
        /// </summary>
        public double Imponibile1 { get; set; }
        public double Perciva1 { get; set; }
        public double Iva1 { get; set; }
        public double Imponibile2 { get; set; }
        public double Perciva2 { get; set; }
        public double Iva2 { get; set; }
        public double Imponibile3 { get; set; }
        public double Perciva3 { get; set; }
        public double Iva3 { get; set; }
        public double Imponibile4 { get; set; }
        public double Perciva4 { get; set; }
        public double Iva4 { get; set; }

        public double Imponibile5 { get; set; }
        public double Perciva5 { get; set; }
        public double Iva5 { get; set; }

        public string TipoDocumento { get; set; }          
        public string Tipo_Incasso { get; set; }
        public string NumAssegno  { get; set; }
        public string AbiAssegno { get; set; }
        public string CabAssegno { get; set; }
        public string Nome_Cliente2 { get; set; }
        public string Cliente_PIVA { get; set; }
        public string Cliente_CF { get; set; }
        public string Causale_DDT { get; set; }
        public string CLIENTE_FATTURA { get; set; }
        public string NOME_FATTURAZIONE { get; set; }
        public string NOME_FATTURAZIONE2 { get; set; }
        public string INDIRIZZO_FATTURAZIONE { get; set; }
        /// <summary>
        /// Any mapping by name has to use this exact spelling, which does not follow the pattern of
        /// the neighbouring FATTURAZIONE properties.
        /// </summary>
        public string CAP_FATTURAZIONEFATTURAZIONE { get; set; }
        public string PROVINCIA_FATTURAZIONE { get; set; }
        public string PIVA_FATTURAZIONE { get; set; }
        public string CF_FATTURAZIONE { get; set; }
        public double SCONTIPROMO { get; set; }
        /// <summary>
        /// Rivalsaiva is numbered only 1 to 4, so group 5 of the amounts above has no matching
        /// Rivalsaiva property.
        /// </summary>
        public double Rivalsaiva1 { get; set; }
        public double Rivalsaiva2 { get; set; }
        public double Rivalsaiva3 { get; set; }
        public double Rivalsaiva4 { get; set; }
        public string Caricato { get; set; }
        public string Annullato { get; set; }
        public string NumeroOrdRif { get; set; }
        /// <summary>
        /// A non-nullable DateTime, so it reads DateTime.MinValue when no value has been assigned.
        /// </summary>
        public DateTime DataOrdRif { get; set; }
        public double TOTSCONTI { get; set; }
        public string Provvisorio { get; set; }
        public string NumeroDocumentoERP { get; set; }
    }
}
