/*
 * Keeps the data of one customer at a time in static members that the whole application shares:
 * the customer record, a parallel set of billing fields (the `_Fat` suffix), credit-limit and
 * balance figures, sales statistics, closing times and notes. Recupera_Cliente is the entry point
 * that changes customer. It blanks a chosen subset of these members, asks MyDatabase.Leggi_Cliente
 * to read the record for the given code, and then, for a new order, copies delivery data into the
 * static Cl_Ordine. It finishes by loading the borsellino unless the application turns that off.
 * Members that the reset skips keep their last assigned value from one customer to the next.
 */
using IxteNia.DefinizioneTipi;
using System.Collections.Generic;


namespace IxteNia.GestioneApplicazione
{
    /// <summary>
    /// Every member is static, so there is exactly one current customer for the whole process, and
    /// loading another one overwrites the values the first one left behind.
    /// </summary>
    public static class Cl_Cliente
    {
        //Campi specifici per fattura
        public static string Agente_Fat;
        /// <summary>
        /// Recupera_Cliente never assigns Telefono_Fat, Email_Fat or Fax_Fat. They start as null
        /// and then hold whatever was last stored in them, whichever customer that was.
        /// </summary>
        public static string Telefono_Fat;
        public static string Email_Fat;
        public static string Fax_Fat;
        /// <summary>
        /// Cap has no private backing property. Recupera_Cliente blanks it together with the base
        /// fields, and Cap_Fat below is the separate billing copy.
        /// </summary>
        public static string Cap;

        // Campi table client (in VB definiti public)
        private static string FCodice { get; set; }
        /// <summary>
        /// Each public property here only forwards to its private auto-property: no trimming,
        /// validation or conversion, so null and any string pass through unchanged. Codice itself
        /// is not cleared by Recupera_Cliente.
        /// </summary>
        public static string Codice
        {
            get { return FCodice; }
            set { FCodice = value; }
        }

        private static string FNome { get; set; }
        public static string Nome
        {
            get { return FNome; }
            set { FNome = value; }

        }

        private static string FNome2 { get; set; }
        public static string Nome2
        {
            get { return FNome2; }
            set { FNome2 = value; }
        }

        private static string FABI { get; set; }
        public static string ABI
        {
            get { return FABI; }
            set { FABI = value; }
        }

        private static string FCAB { get; set; }
        public static string CAB
        {
            get { return FCAB; }
            set { FCAB = value; }
        }

        private static string FIndirizzo { get; set; }
        /// <summary>
        /// Indirizzo, Localita, Email and Provincia are outside the reset list in Recupera_Cliente,
        /// so after a read they still hold the previous customer's values unless something assigns
        /// them again.
        /// </summary>
        public static string Indirizzo
        {
            get { return FIndirizzo; }
            set { FIndirizzo = value; }
        }

        private static string FLocalita { get; set; }
        public static string Localita
        {
            get { return FLocalita; }
            set { FLocalita = value; }
        }

        private static string FEmail { get; set; }
        public static string Email
        {
            get { return FEmail; }
            set { FEmail = value; }
        }
        private static string FPersonaFisica { get; set; }

        public static string PersonaFisica
        {
            get { return FPersonaFisica; }
            set { FPersonaFisica = value; }
        }

        private static string FProvincia { get; set; }
        public static string Provincia
        {
            get { return FProvincia; }
            set { FProvincia = value; }
        }

        private static string FAgente { get; set; }
        /// <summary>
        /// Agente belongs to the customer record and is not reset. Agente_Fat, by contrast, is
        /// filled from Cl_Applicazione.Codicegente on every Recupera_Cliente call.
        /// </summary>
        public static string Agente
        {
            get { return FAgente; }
            set { FAgente = value; }
        }

        private static string FTerminale { get; set; }
        public static string Terminale
        {
            get { return FTerminale; }
            set { FTerminale = value; }
        }

        private static string FNumGiro { get; set; }
        public static string NumGiro
        {
            get { return FNumGiro; }
            set { FNumGiro = value; }
        }

        private static string FConsegnatario { get; set; }
        /// <summary>
        /// Blanked before the read. For a new order, Recupera_Cliente copies it into
        /// Cl_Ordine.vettore, unless the Watt_Desktop branch then replaces that value with
        /// CodiceCanale.
        /// </summary>
        public static string Consegnatario
        {
            get { return FConsegnatario; }
            set { FConsegnatario = value; }
        }

        private static string FListino_Speciale { get; set; }
        public static string Listino_Speciale
        {
            get { return FListino_Speciale; }
            set { FListino_Speciale = value; }
        }

        private static string FListino_Riferimento { get; set; }
        public static string Listino_Riferimento
        {
            get { return FListino_Riferimento; }
            set { FListino_Riferimento = value; }
        }

        private static string FPagamento { get; set; }
        public static string Pagamento
        {
            get { return FPagamento; }
            set { FPagamento = value; }
        }

        private static string FNumeroCons { get; set; }
        /// <summary>
        /// Not blanked before the read, unlike Consegnatario and CODICEZONACONS, yet a new order
        /// copies it into Cl_Ordine.numerocons. The order gets whatever value it holds once
        /// Leggi_Cliente returns.
        /// </summary>
        public static string NumeroCons
        {
            get { return FNumeroCons; }
            set { FNumeroCons = value; }
        }

        private static string FListinoCauzione { get; set; }
        public static string ListinoCauzioni
        {
            get { return FListinoCauzione; }
            set { FListinoCauzione = value; }
        }

        private static string FCodicePartite { get; set; }
        public static string CodicePartite
        {
            get { return FCodicePartite; }
            set { FCodicePartite = value; }
        }

        private static string FCODICEZONACONS { get; set; }
        /// <summary>
        /// For a new order, Recupera_Cliente copies this value, not NumGiro, into
        /// Cl_Ordine.numerogiro.
        /// </summary>
        public static string CODICEZONACONS
        {
            get { return FCODICEZONACONS; }
            set { FCODICEZONACONS = value; }
        }

        private static string FCodiceScontoSpeciale { get; set; }
        public static string CodiceScontoSpeciale
        {
            get { return FCodiceScontoSpeciale; }
            set { FCodiceScontoSpeciale = value; }
        }

        private static string FCodiceSconto { get; set; }
        public static string CodiceSconto
        {
            get { return FCodiceSconto; }
            set { FCodiceSconto = value; }
        }

        private static string FTelefono { get; set; }
        public static string Telefono
        {
            get { return FTelefono; }
            set { FTelefono = value; }
        }

        private static string FCellulare { get; set; }
        public static string Cellulare
        {
            get { return FCellulare; }
            set { FCellulare = value; }
        }

        private static string FFax { get; set; }
        public static string Fax
        {
            get { return FFax; }
            set { FFax = value; }
        }

        private static string FPartitaiva { get; set; }
        public static string Partitaiva
        {
            get { return FPartitaiva; }
            set { FPartitaiva = value; }
        }

        private static string FNomeAgente { get; set; }
        public static string NomeAgente
        {
            get { return FNomeAgente; }
            set { FNomeAgente = value; }
        }

        private static string FCodiceFiscale { get; set; }
        public static string CodiceFiscale
        {
            get { return FCodiceFiscale; }
            set { FCodiceFiscale = value; }
        }


        private static string FPagaCauzioni { get; set; }
        public static string PagaCauzioni
        {
            get { return FPagaCauzioni; }
            set { FPagaCauzioni = value; }
        }

        private static bool Flun { get; set; }
        private static bool Fmar { get; set; }
        private static bool Fmer { get; set; }
        private static bool Fgio { get; set; }
        private static bool Fven { get; set; }
        private static bool Fsab { get; set; }
        private static bool Fdom { get; set; }
        private static bool FAssortimento { get; set; }
        /// <summary>
        /// Reset to false by Recupera_Cliente. Its billing counterpart Assortimento_Fat is a string
        /// and is reset to "" instead.
        /// </summary>
        public static bool Assortimento
        {
            get { return FAssortimento; }
            set { FAssortimento = value; }
        }

        /// <summary>
        /// fuori fido per valore
        /// </summary>
        private static bool Ffuorifidovalore { get; set; }
        /// <summary>
        /// The three fuorifido flags and the three fido amounts below form pairs by value, by days
        /// and by partite. None of the six is reset by Recupera_Cliente, so they carry over until
        /// assigned.
        /// </summary>
        public static bool fuorifidovalore
        {
            get { return Ffuorifidovalore; }
            set { Ffuorifidovalore = value; }
        }

        /// <summary>
        /// fuori fido per giorni
        /// </summary>
        private static bool Ffuorifidogiorni { get; set; }
        public static bool fuorifidogiorni
        {
            get { return Ffuorifidogiorni; }
            set { Ffuorifidogiorni = value; }
        }

        /// <summary>
        /// fuori fido per partite
        /// </summary>
        private static bool Ffuorifidopartite { get; set; }
        public static bool fuorifidopartite
        {
            get { return Ffuorifidopartite; }
            set { Ffuorifidopartite = value; }
        }

        /// <summary>
        /// Fido per valore
        /// </summary>
        private static double Ffidovalore { get; set; }
        public static double fidovalore
        {
            get { return Ffidovalore; }
            set { Ffidovalore = value; }
        }

        /// <summary>
        /// Fido per giorni
        /// </summary>
        private static double Ffidogiorni { get; set; }
        /// <summary>
        /// Declared as a double even though it holds a count of days, so any comparison with an
        /// integer count goes through a floating-point conversion.
        /// </summary>
        public static double fidogiorni
        {
            get { return Ffidogiorni; }
            set { Ffidogiorni = value; }
        }

        /// <summary>
        /// Fido per partite
        /// </summary>
        private static double Ffidopartite { get; set; }
        public static double fidopartite
        {
            get { return Ffidopartite; }
            set { Ffidopartite = value; }
        }

        private static double FExtra { get; set; }
        private static double Fscaduto { get; set; }
        /// <summary>
        /// Among the balance amounts (scaduto and the saldo_ fields, Insoluti, Extracontabile,
        /// rischio, saldo), none is reset before a read. Only ascadere and Dallegale are zeroed.
        /// </summary>
        public static double scaduto
        {
            get { return Fscaduto; }
            set { Fscaduto = value; }
        }

        private static double Fsaldo_insoluti { get; set; }
        public static double saldo_insoluti
        {
            get { return Fsaldo_insoluti; }
            set { Fsaldo_insoluti = value; }
        }

        private static double Fsaldo_assegni { get; set; }
        public static double saldo_assegni
        {
            get { return Fsaldo_assegni; }
            set { Fsaldo_assegni = value; }
        }

        private static double Fsaldo_effetti { get; set; }
        public static double saldo_effetti
        {
            get { return Fsaldo_effetti; }
            set { Fsaldo_effetti = value; }
        }

        private static double Fsaldo_legale { get; set; }
        public static double saldo_legale
        {
            get { return Fsaldo_legale; }
            set { Fsaldo_legale = value; }
        }

        private static double Fsaldoextra { get; set; }
        public static double saldoextra
        {
            get { return Fsaldoextra; }
            set { Fsaldoextra = value; }
        }

        private static double Finscadenza { get; set; }
        private static double Fascadere { get; set; }
        /// <summary>
        /// inscadenza is left as it is by Recupera_Cliente, while ascadere just below is reset to
        /// 0.
        /// </summary>
        public static double inscadenza
        {
            get { return Finscadenza; }
            set { Finscadenza = value; }
        }

        public static double ascadere
        {
            get { return Fascadere; }
            set { Fascadere = value; }
        }

        private static double Frischio { get; set; }
        public static double rischio
        {
            get { return Frischio; }
            set { Frischio = value; }
        }

        private static double Fsaldo { get; set; }
        public static double saldo
        {
            get { return Fsaldo; }
            set { Fsaldo = value; }
        }

        private static string FFiliale { get; set; }
        public static string Filiale
        {
            get { return FFiliale; }
            set { FFiliale = value; }
        }

        private static string FDataultimoordine { get; set; }
        /// <summary>
        /// Kept as a string rather than a date, so it holds whatever text format it was given, and
        /// ordering or date arithmetic needs a parse first.
        /// </summary>
        public static string Dataultimoordine
        {
            get { return FDataultimoordine; }
            set { FDataultimoordine = value; }
        }

        private static double FInsoluti { get; set; }
        public static double Insoluti
        {
            get { return FInsoluti; }
            set { FInsoluti = value; }
        }

        private static double FDallegale { get; set; }
        /// <summary>
        /// Reset to 0 by Recupera_Cliente. Dallegale_Fat holds the billing version as a string.
        /// </summary>
        public static double Dallegale
        {
            get { return FDallegale; }
            set { FDallegale = value; }
        }

        private static double FExtracontabile { get; set; }
        public static double Extracontabile
        {
            get { return FExtracontabile; }
            set { FExtracontabile = value; }
        }

        private static int FNPartite { get; set; }
        /// <summary>
        /// NPartite is an int, unlike the double fidopartite it could be compared against.
        /// </summary>
        public static int NPartite
        {
            get { return FNPartite; }
            set { FNPartite = value; }
        }

        private static string FCodiceCanale { get; set; }
        /// <summary>
        /// For a new order with Cl_Applicazione.Watt_Desktop true, this value overwrites
        /// Cl_Ordine.vettore in place of Consegnatario.
        /// </summary>
        public static string CodiceCanale
        {
            get { return FCodiceCanale; }
            set { FCodiceCanale = value; }
        }

        private static string FCodiceSottoCanale { get; set; }
        public static string CodiceSottoCanale
        {
            get { return FCodiceSottoCanale; }
            set { FCodiceSottoCanale = value; }
        }

        private static string FDesCanale { get; set; }
        public static string DesCanale
        {
            get { return FDesCanale; }
            set { FDesCanale = value; }
        }
        /// <summary>
        /// DesCategoria and DesChiusura are plain auto-properties with no private backing.
        /// Recupera_Cliente blanks both.
        /// </summary>
        public static string DesCategoria { get; set; }
        public static string DesChiusura { get; set; }
        private static string FCodicePagamento { get; set; }
        public static string CodicePagamento
        {
            get { return FCodicePagamento; }
            set { FCodicePagamento = value; }
        }

        private static string FDesPagamento { get; set; }
        public static string DesPagamento
        {
            get { return FDesPagamento; }
            set { FDesPagamento = value; }
        }

        private static string FStato { get; set; }
        public static string Stato
        {
            get { return FStato; }
            set { FStato = value; }
        }

        private static double FScontoCassa { get; set; }
        /// <summary>
        /// Stored as a double with no range check, so any value assigned, including a negative one,
        /// is kept as given.
        /// </summary>
        public static double ScontoCassa
        {
            get { return FScontoCassa; }
            set { FScontoCassa = value; }
        }

        private static string FCodiceTipoCliente { get; set; }
        public static string CodiceTipoCliente
        {
            get { return FCodiceTipoCliente; }
            set { FCodiceTipoCliente = value; }
        }

        private static string FDesTipoCliente { get; set; }
        public static string DesTipoCliente
        {
            get { return FDesTipoCliente; }
            set { FDesTipoCliente = value; }
        }

        private static string FGiornichiusura { get; set; }
        public static string Giornichiusura
        {
            get { return FGiornichiusura; }
            set { FGiornichiusura = value; }
        }

        private static string FGiornivisita { get; set; }
        public static string Giornivisita
        {
            get { return FGiornivisita; }
            set { FGiornivisita = value; }
        }

        private static string FClienteFatturazione { get; set; }
        /// <summary>
        /// Blanked at the start of Recupera_Cliente. The NomeFatturazione group further down is a
        /// separate set of billing name and address fields.
        /// </summary>
        public static string ClienteFatturazione
        {
            get { return FClienteFatturazione; }
            set { FClienteFatturazione = value; }
        }

        private static string FCategoriaBorsellino { get; set; }
        public static string CategoriaBorsellino
        {
            get { return FCategoriaBorsellino; }
            set { FCategoriaBorsellino = value; }
        }

        private static string FDesVisita { get; set; }
        public static string DesVisita
        {
            get { return FDesVisita; }
            set { FDesVisita = value; }
        }

        private static double FFatturatoTrimestre { get; set; }
        /// <summary>
        /// FatturatoTrimestre, FatturatoTrimestrePrec and the other turnover figures are not reset
        /// by Recupera_Cliente.
        /// </summary>
        public static double FatturatoTrimestre
        {
            get { return FFatturatoTrimestre; }
            set { FFatturatoTrimestre = value; }
        }

        private static double FFatturatoTrimestrePrec { get; set; }
        public static double FatturatoTrimestrePrec
        {
            get { return FFatturatoTrimestrePrec; }
            set { FFatturatoTrimestrePrec = value; }
        }

        private static double FVariazioneFatturato { get; set; }
        /// <summary>
        /// Stored as given. Nothing in this class derives it from FatturatoTrimestre and
        /// FatturatoTrimestrePrec, so whoever sets those must also keep this one consistent.
        /// </summary>
        public static double VariazioneFatturato
        {
            get { return FVariazioneFatturato; }
            set { FVariazioneFatturato = value; }
        }

        private static double FFatturatoTotPrec { get; set; }
        public static double FatturatoTotPrec
        {
            get { return FFatturatoTotPrec; }
            set { FFatturatoTotPrec = value; }

        }

        private static double FFatturatoTotPrecNow { get; set; }
        public static double FatturatoTotPrecNow
        {
            get { return FFatturatoTotPrecNow; }
            set { FFatturatoTotPrecNow = value; }
        }

        private static double FFatturatoAnnoincorso { get; set; }
        public static double FatturatoAnnoincorso
        {
            get { return FFatturatoAnnoincorso; }
            set { FFatturatoAnnoincorso = value; }
        }
        //Statistiche
        /// <summary>
        /// Fatturato clente anno corrente
        /// </summary>
        public static double Fatt_anno { get; set; }
        /// <summary>
        /// Fatturato clente anno precedente
        /// </summary>
        public static double Fatt_anno_prec { get; set; }

        /// <summary>
        /// Indice_stat, like Fatt_anno and Fatt_anno_prec, is not reset when another customer is
        /// loaded.
        /// </summary>
        public static double Indice_stat { get; set; }

        private static string Tipologia { get; set; }

        /// <summary>
        /// Reset to "" by Recupera_Cliente. MargineMedio and Codicecategoria's neighbours in the
        /// statistics group are not, apart from Codicecategoria itself.
        /// </summary>
        public static string ClienteAbbinato { get; set; }

        public static double MargineMedio { get; set; }
        /// <summary>
        /// Codice gruppo se il cliente fa parte di un gruppo
        /// </summary>
        public static string Codicecategoria { get; set; }

        private static string FCodiceGamma { get; set; }
        public static string CodiceGamma
        {
            get { return FCodiceGamma; }
            set { FCodiceGamma = value; }
        }

        private static string FBloccato { get; set; }
        /// <summary>
        /// A string rather than a bool, so callers must compare it to a specific text value.
        /// Recupera_Cliente resets it to "".
        /// </summary>
        public static string Bloccato
        {
            get { return FBloccato; }
            set { FBloccato = value; }
        }
        /// <summary>
        /// Zeroed before the read, so 0 is the value for any customer whose read leaves them
        /// unassigned.
        /// </summary>
        public static double coord_x { get; set; }
        public static double coord_y { get; set; }

        private static int FVerificaFido_Particolare { get; set; }
        /// <summary>
        /// An int, unlike the string flags FLAGGESTISCEFIDO and FLAGTIPOFIDO further down.
        /// </summary>
        public static int VerificaFido_Particolare
        {
            get { return FVerificaFido_Particolare; }
            set { FVerificaFido_Particolare = value; }
        }

        /// <summary>
        /// documento da emettere (valori I=Fattura,C=C/Vend,F=inevasione)
        /// </summary>
        public static string TipoDocumento { get; set; }

        /// <summary>
        /// Regimefiscale is not part of the reset in Recupera_Cliente.
        /// </summary>
        public static string Regimefiscale { get; set; }

        //Nome,indirizzo,città e provincia del cliente sul quale viene emessa la fattura 
        private static string FNomeFatturazione { get; set; }
        /// <summary>
        /// Recupera_Cliente blanks only NomeFatturazione from this group. IndirizzoFatturazione,
        /// CittaFatturazione, ProvinciaFatturazione and PivaFatturazione keep their previous values
        /// until something assigns them.
        /// </summary>
        public static string NomeFatturazione
        {
            get { return FNomeFatturazione; }
            set { FNomeFatturazione = value; }
        }

        private static string FIndirizzoFatturazione { get; set; }
        public static string IndirizzoFatturazione
        {
            get { return FIndirizzoFatturazione; }
            set { FIndirizzoFatturazione = value; }
        }

        private static string FCittaFatturazione { get; set; }
        public static string CittaFatturazione
        {
            get { return FCittaFatturazione; }
            set { FCittaFatturazione = value; }
        }

        private static string FProvinciaFatturazione { get; set; }
        public static string ProvinciaFatturazione
        {
            get { return FProvinciaFatturazione; }
            set { FProvinciaFatturazione = value; }
        }

        private static string FPivaFatturazione { get; set; }
        public static string PivaFatturazione
        {
            get { return FPivaFatturazione; }
            set { FPivaFatturazione = value; }
        }

        /// <summary>
        /// Zeroed by Recupera_Cliente together with coord_x and coord_y.
        /// </summary>
        public static double coord_x_Fat { get; set; }
        public static double coord_y_Fat { get; set; }

        /// <summary>
        /// Sconto1 and Sconto2 are left as they are by Recupera_Cliente.
        /// </summary>
        public static double Sconto1 { get; set; }
        public static double Sconto2 { get; set; }


        /// <summary>
        /// The billing fields are public fields initialized to "" when the type is first used. They
        /// are strings even where the base member is a double or a bool (ascadere_Fat,
        /// Dallegale_Fat, Assortimento_Fat), so numeric use needs a parse.
        /// </summary>
        public static string Nome_Fat = "";
        public static string Nome2_Fat = "";
        public static string ABI_Fat = "";
        public static string CAB_Fat = "";
        /// <summary>
        /// Starts as "0" on first use of the class, but Recupera_Cliente sets it to "". Code that
        /// reads it as a number must handle both values.
        /// </summary>
        public static string ascadere_Fat = "0";
        public static string Assortimento_Fat = "";
        public static string Bloccato_Fat = "";
        public static string Cap_Fat = "";
        public static string CategoriaBorsellino_Fat = "";
        public static string Cellulare_Fat = "";
        public static string Partitaiva_Fat = "";
        public static string CodiceFiscale_Fat = "";
        /// <summary>
        /// PersonaFisica_Fat, CittaFatturazione_Fat, Stato_Fat and NoteFattura are not in the
        /// second reset block, so they keep their last values across customers.
        /// </summary>
        public static string PersonaFisica_Fat = "";
        public static string CittaFatturazione_Fat = "";
        public static string ClienteAbbinato_Fat = "";
        public static string ClienteFatturazione_Fat = "";
        public static string CodiceCanale_Fat = "";
        public static string Codicecategoria_Fat = "";
        public static string CodiceGamma_Fat = "";
        public static string CodicePagamento_Fat = "";
        public static string CodicePartite_Fat = "";
        public static string CodiceSconto_Fat = "";
        public static string CodiceScontoSpeciale_Fat = "";
        public static string CodiceSottoCanale_Fat = "";
        public static string CodiceTipoCliente_Fat = "";
        public static string CODICEZONACONS_Fat = "";
        public static string Consegnatario_Fat = "";
        public static string Dallegale_Fat = "";
        public static string DesCanale_Fat = "";
        public static string DesPagamento_Fat = "";
        public static string DesGiornoChiusura_Fat = "";
        public static string DesCategoria_Fat = "";
        public static string DesTipoCliente_Fat = "";
        public static string DesVisita_Fat = "";
        public static string Giornichiusura_Fat = "";
        public static string Stato_Fat = "";
        /// <summary>
        /// Recupera_Cliente resets Gruppo, Sottogruppo and DDTVal. Causaleddt is not reset.
        /// </summary>
        public static string Gruppo = "";
        public static string Sottogruppo = "";
        public static string Causaleddt = "";
        public static string DDTVal = "";
        /// <summary>
        /// FLAGGESTISCEFIDO and FLAGTIPOFIDO are kept as text and are not reset before a read.
        /// </summary>
        public static string FLAGGESTISCEFIDO = "";
        public static string FLAGTIPOFIDO = "";
        // Note e orari del cliente (Note_ClienteInterfacciaNTS): in AnagraficaClienti ci sono solo HMS1 e HMS2
        public static string CHIUSURA1 = "";
        /// <summary>
        /// None of the CHIUSURA, HMS and note fields is reset by Recupera_Cliente.
        /// </summary>
        public static string CHIUSURA2 = "";
        public static string CHIUSURA3 = "";
        public static string CHIUSURA4 = "";
        public static string CHIUSURA5 = "";
        public static string HMS1 = "";
        public static string HMS2 = "";
        public static string HMS3 = "";
        public static string HMS4 = "";
        public static string NOTEFISSETESTATA1 = "";
        public static string NoteFattura = "";
        public static string PreavvisoTelefonico = "";
        // Campi custom
        public static List<SIACLIENTIGAMME> lsClientiGamme = null;

        /// <summary>
        /// Makes Codice_Cliente the current customer in four steps. It blanks a fixed set of
        /// members, calls MyDatabase.Leggi_Cliente, seeds Cl_Ordine's delivery fields when a new
        /// order is open, and then loads the borsellino unless Cl_Applicazione.NoBorsellino is
        /// true. Members outside the reset lists are not cleared.
        /// </summary>
        public static void Recupera_Cliente(string Codice_Cliente)
        {
            // Blanking comes before the read, so a reset field that the read does not assign ends
            // up "" or 0 rather than keeping the previous customer's value.
            ClienteFatturazione = "";
            Nome = "";
            Nome2 = "";
            ABI = "";
            CAB = "";
            // The agent for billing comes from the application's agent code, not from the customer
            // record, and is reassigned in the billing block below as well.
            Agente_Fat = Cl_Applicazione.Codicegente;
            ascadere = 0;
            Assortimento = false;
            Bloccato = "";
            Cap = "";
            CategoriaBorsellino = "";
            Cellulare = "";
            ClienteAbbinato = "";
            CodiceCanale = "";
            Codicecategoria = "";
            CodiceFiscale = "";
            CodiceGamma = "";
            CodicePagamento = "";
            CodicePartite = "";
            CodiceSconto = "";
            CodiceFiscale = "";
            CodiceScontoSpeciale = "";
            CodiceSottoCanale = "";
            CodiceTipoCliente = "";
            CODICEZONACONS = "";
            Consegnatario = "";
            Dallegale = 0;
            DesCanale = "";
            DesPagamento = "";
            DesCategoria = "";
            DesTipoCliente = "";
            DesVisita = "";
            coord_x = 0;
            coord_y = 0;
            Giornichiusura = "";
            DesChiusura = "";
            Partitaiva = "";
            CodiceFiscale = "";

            // Second block, mostly for the `_Fat` billing mirror. It also zeroes TipoDocumento,
            // Gruppo, Sottogruppo and DDTVal, and repeats the coordinate reset.
            ClienteFatturazione = "";
            Nome_Fat = "";
            NomeFatturazione = "";
            Nome2_Fat = "";
            ABI_Fat = "";
            CAB_Fat = "";
            Agente_Fat = Cl_Applicazione.Codicegente;
            ascadere_Fat = "";
            Assortimento_Fat = "";
            Bloccato_Fat = "";
            Cap_Fat = "";
            CategoriaBorsellino_Fat = "";
            Cellulare_Fat = "";
            Partitaiva_Fat = "";
            CodiceFiscale_Fat = "";
            ClienteAbbinato_Fat = "";
            CodiceCanale_Fat = "";
            Codicecategoria_Fat = "";
            CodiceFiscale_Fat = "";
            CodiceGamma_Fat = "";
            CodicePagamento_Fat = "";
            CodicePartite_Fat = "";
            CodiceSconto_Fat = "";
            CodiceScontoSpeciale_Fat = "";
            CodiceSottoCanale_Fat = "";
            CodiceTipoCliente_Fat = "";
            CODICEZONACONS_Fat = "";
            Consegnatario_Fat = "";
            Dallegale_Fat = "";
            DesCanale_Fat = "";
            DesPagamento_Fat = "";
            DesCategoria_Fat = "";
            DesTipoCliente_Fat = "";
            DesVisita_Fat = "";
            Giornichiusura_Fat = "";
            DesGiornoChiusura_Fat = "";
            coord_x_Fat = 0;
            coord_y_Fat = 0;
            coord_x = 0;
            coord_y = 0;
            TipoDocumento = "";
            Gruppo = "";
            Sottogruppo = "";
            CodiceGamma = "";
            DDTVal = "";

            // Runs only after both reset blocks, so the record it reads lands on blanked members.
            MyDatabase.Leggi_Cliente(Codice_Cliente);

            // Only a new order takes its defaults from the customer. An order already in progress
            // keeps its numerocons, vettore and numerogiro.
            if (Cl_Ordine.New_Ordine)
            {
                Cl_Ordine.numerocons = Cl_Cliente.NumeroCons;
                Cl_Ordine.vettore = Cl_Cliente.Consegnatario;
                Cl_Ordine.numerogiro = Cl_Cliente.CODICEZONACONS;
                // The sequence restarts as the three-character string "000" for each new order
                // loaded this way.
                Cl_Ordine.NumSeq = "000";
                // This override must follow the Consegnatario assignment above; moved earlier, it
                // would be overwritten, and Cl_Ordine.vettore would hold Consegnatario instead of
                // CodiceCanale.
                if (Cl_Applicazione.Watt_Desktop == true)
                {
                    Cl_Ordine.vettore = Cl_Cliente.CodiceCanale; 
                }
            }
            // Leggi_Borsellino takes no customer code and is called only after Leggi_Cliente and
            // the order defaults. When NoBorsellino is true, it is skipped entirely.
            if (Cl_Applicazione.NoBorsellino == false)
            {
                MyDatabase.Leggi_Borsellino();
            }
        }



    }
}
