/*
 * Turns DataRow values into typed record objects for local storage, and checks whether the web
 * service can be reached. Every F_record_Row_ mapper reads named columns and replaces DBNull with
 * a default (usually "", 0 or 1). Most of them trim strings, and some fill fixed constants for
 * fields the row does not carry. F_record_Row_Canvassd is the most involved: it merges a detail
 * row with its matching header from a caller-supplied list. When Societa contains "SERRA", it may
 * also replace Prezzo2 with a price read from the local LISTINO table. Creating the first instance
 * runs the static PowerManager initializer, so Activity_appl must already be set.
 */
using Android.OS;
using AndroidX.Fragment.App;
using Mono.Data.Sqlite;
using PelvoVo.n62_171_169_254;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace IxteNia
{
    public partial class Cl_TrasmissioneSQL : IDisposable
    {
        /// <summary>
        /// Starts true for each new instance; nothing in these members reads or changes it.
        /// </summary>
        bool Ricevi_Aggiornamenti = true;
        private SqliteConnection conn;
        /// <summary>
        /// Each instance gets its own empty DataSet.
        /// </summary>
        private DataSet dt_ret = new System.Data.DataSet();
        private bool acquisito_canvass = false;
        private FragmentActivity frmmenu;
        private bool singolo_Ordine = false;
        private bool ricevuto_ordine = false;
        private bool Inizializzazione_Storico = false;
        private DataSet Ds_Comunication = new System.Data.DataSet();
        /// <summary>
        /// DateTime.MinValue serves as the starting value until something assigns a real time.
        /// </summary>
        DateTime ultagg = DateTime.MinValue;

        /// <summary>
        /// Instance proxy with no Url set here; Verifica_Internet_Web_Service builds its own proxy
        /// instead of using this one.
        /// </summary>
        private ClientService myobj_service = new ClientService();
        bool Trasmetti_incassi = true;
        /// <summary>
        /// Stays null until assigned, so readers must expect null.
        /// </summary>
        private List<ARTICOLI> lsArtdisp;

        /// <summary>
        /// Static initializer that runs once, before first use of the class. It casts the "power"
        /// system service from Activity_appl to PowerManager. If Activity_appl is null at that
        /// moment, the type initializer throws and the class cannot be used.
        /// </summary>
        static PowerManager pm = (PowerManager)GestioneApplicazione.Cl_Applicazione.Activity_appl.GetSystemService("power");
        /// <summary>
        /// Every instance creates its own ScreenDim wake lock tagged "tag"; creating a wake lock
        /// does not acquire it.
        /// </summary>
        PowerManager.WakeLock wl = pm.NewWakeLock(WakeLockFlags.ScreenDim, "tag");

        /// <summary>
        /// Only stores the connection and the activity; the connection is neither opened nor
        /// checked here.
        /// </summary>
        public Cl_TrasmissioneSQL(SqliteConnection _conn, FragmentActivity view_con)
        {
            conn = _conn;
            frmmenu = view_con;
        }

        /// <summary>
        /// Does no work, so the connection, proxy and wake lock are not released here; the caller
        /// still owns conn.
        /// </summary>
        public void Dispose()
        {
        }

        /// <summary>
        /// Static, so it can be called without an instance; success means HelloWorld returned
        /// without throwing.
        /// </summary>
        public static bool Verifica_Internet_Web_Service()
        {
            ClientService myobj_service = new ClientService();
            myobj_service.Url = GestioneApplicazione.Cl_Applicazione.s_webservice;
            try
            {
                // 3600000 in milliseconds is one hour, so an unresponsive host can hold the
                // calling thread that long.
                myobj_service.Timeout = 3600000;
                // The returned string is ignored; only the absence of an exception matters.
                string myriferimento = myobj_service.HelloWorld();
                return true;
            }
            catch
            {
                // Any exception, whether a timeout, bad URL or network failure, maps to false.
                return false;
            }

        }

        /// <summary>
        /// Takes only article, stock quantity, lot and expiry from the row; every other quantity
        /// starts at zero and every unit field gets a fixed code.
        /// </summary>
        private static GIACENZETENTATA F_record_Row_GIACENZETENTATA(DataRow dtrow)
        {
            GIACENZETENTATA my_rec = new GIACENZETENTATA();
            my_rec.CODICEPRODOTTO = dtrow["ARTICOLO"] == DBNull.Value ? "" : dtrow["ARTICOLO"].ToString().Trim();
            my_rec.InizQtaUV1 = dtrow["GIACENZA"] == DBNull.Value ? 0 : Convert.ToDouble(dtrow["GIACENZA"].ToString().Trim());
            my_rec.LOTTO = dtrow["LOTTO"] == DBNull.Value ? "" : dtrow["LOTTO"].ToString().Trim();

            // A null expiry becomes DateTime.MinValue, which readers must treat as no date.
            my_rec.SCADENZA = dtrow["SCADENZA"] == DBNull.Value ? DateTime.MinValue : Convert.ToDateTime(dtrow["SCADENZA"].ToString());

            // From here on the values are constants: only InizQtaUV1 carries a quantity from the
            // row, while the UV2, Car, Venduto and Reso quantities all start at 0.
            my_rec.InizDesUv1 = "PZ";
            my_rec.InizUV1 = "C";
            my_rec.InizQtaUV2 = 0;
            my_rec.InizDesUv2 = "";
            my_rec.InizUV2 = "";
            my_rec.CarQtaUV1 = 0;
            my_rec.CarQtaUV2 = 0;
            my_rec.CarDesUV1 = "PZ";
            my_rec.CarDesUV2 = "CR";
            my_rec.CarUV2 = "C";
            my_rec.VendutoQTAUV1 = 0;
            my_rec.VendutoQTAUV2 = 0;
            my_rec.VendutoDesUV1 = "PZ";
            my_rec.VendutoDesUV2 = "CR";
            my_rec.VendutoUV1 = "C";
            my_rec.VendutoUV2 = "";
            my_rec.ResoCliRQTAUV1 = 0;
            my_rec.ResoCliRQTAUV2 = 0;
            my_rec.ResoMagQtaUV1 = 0;
            my_rec.ResoMagQtaUV2 = 0;

            return my_rec;
        }

        /// <summary>
        /// DataTable column lookup by name falls back to a case-insensitive match, so "Codice",
        /// "cap" and "Citta" resolve whatever case the source used.
        /// </summary>
        private static SIACLIF F_record_Row_SIACLIF(DataRow dtrow)
        {
            SIACLIF my_rec = new SIACLIF();
            my_rec.CODICE = dtrow["Codice"] == DBNull.Value ? "" : dtrow["Codice"].ToString().Trim();
            my_rec.NOME = dtrow["NOME"] == DBNull.Value ? "" : dtrow["NOME"].ToString().Trim();
            my_rec.NOME2 = dtrow["NOME2"] == DBNull.Value ? "" : dtrow["NOME2"].ToString().Trim();
            my_rec.CAP = dtrow["cap"] == DBNull.Value ? "" : dtrow["cap"].ToString().Trim();
            my_rec.INDIRIZZO = dtrow["Indirizzo"] == DBNull.Value ? "" : dtrow["Indirizzo"].ToString().Trim();
            my_rec.LOCALITA = dtrow["Citta"] == DBNull.Value ? "" : dtrow["Citta"].ToString().Trim();
            my_rec.PROV = dtrow["Provincia"] == DBNull.Value ? "" : dtrow["Provincia"].ToString().Trim();
            // Unlike the other fields, PIVA is stored without Trim, so any padding from the source
            // is kept.
            my_rec.PIVA = dtrow["PIVA"] == DBNull.Value ? "" : dtrow["PIVA"].ToString();

            return my_rec;
        }

        /// <summary>
        /// Only CODICELISTINO, Descrizione, CODICEVUOTO and CAUZIONECASSA come from the row;
        /// BOTTPERCAS is fixed at 1 and the other amounts at 0.
        /// </summary>
        private static SIALISCAU F_record_Row_SIALISCAU(DataRow dtrow)
        {
            SIALISCAU my_rec = new SIALISCAU();
            my_rec.CODICELISTINO = dtrow["CODICELISTINO"] == DBNull.Value ? "" : dtrow["CODICELISTINO"].ToString().Trim();
            my_rec.DESCRIZIONE = dtrow["Descrizione"] == DBNull.Value ? "" : dtrow["Descrizione"].ToString().Trim();
            my_rec.BOTTPERCAS = 1;
            my_rec.CAUZIONEBOTTIGLIA = 0;
            my_rec.CODICEVUOTO = dtrow["CODICEVUOTO"] == DBNull.Value ? "" : dtrow["CODICEVUOTO"].ToString().Trim();
            my_rec.MERCBOT = 0;
            my_rec.MERCCASSA = 0;
            my_rec.CAUZIONECASSA = dtrow["CAUZIONECASSA"] == DBNull.Value ? 0 : Convert.ToDouble(dtrow["CAUZIONECASSA"].ToString());
            return my_rec;
        }

        /// <summary>
        /// CodBors goes into CATCLIENTE and Saldo into FATTURATO; the consumption fields start at
        /// 0.
        /// </summary>
        private static SIABORS F_record_Row_BORSELLINO_AGENTE(DataRow dtrow)
        {
            SIABORS my_rec = new SIABORS();
            my_rec.CATCLIENTE = dtrow["CodBors"] == DBNull.Value ? "" : dtrow["CodBors"].ToString().Trim();
            my_rec.ANNO = dtrow["Anno"] == DBNull.Value ? "" : dtrow["Anno"].ToString().Trim();
            my_rec.MESE = dtrow["Mese"] == DBNull.Value ? "" : dtrow["Mese"].ToString().Trim();
            my_rec.FATTURATO = dtrow["Saldo"] == DBNull.Value ? 0 : Convert.ToDouble(dtrow["Saldo"].ToString().Trim());
            my_rec.CONSFATTURATO = 0;
            my_rec.CONSOMAGGI = 0;
            my_rec.ABILITA_SC = "S";
            // The comparison is exact and case-sensitive after Trim: "POS" gets ABILITA_SC = "N",
            // while "pos" or any other code keeps "S".
            if(my_rec.CATCLIENTE == "POS")
            {
                my_rec.ABILITA_SC = "N";
            }
            my_rec.ABILITA_OMA = "S";
            // Month is left-padded to two characters: "3" becomes "03", "12" stays "12", and an
            // empty month becomes "00".
            my_rec.MESE = my_rec.MESE.PadLeft(2, '0');
            my_rec.CATPRODOTTO = "01";
            return my_rec;
        }

        /// <summary>
        /// IDGiro fills both Consegnatario and NumeroGiro. Posiz is kept as a string, and
        /// GiornoSett defaults to 1 when null; a non-integer GiornoSett makes Convert.ToInt32
        /// throw.
        /// </summary>
        private static GIRICONSEGNA F_record_Row_GIRICONSEGNA(DataRow dtrow)
        {
            GIRICONSEGNA my_rec = new GIRICONSEGNA();
            my_rec.Cliente = dtrow["IDClifor"] == DBNull.Value ? "" : dtrow["IDClifor"].ToString().Trim();
            my_rec.Consegnatario = dtrow["IDGiro"] == DBNull.Value ? "" : dtrow["IDGiro"].ToString().Trim();
            my_rec.NumeroGiro = dtrow["IDGiro"] == DBNull.Value ? "" : dtrow["IDGiro"].ToString().Trim();
            my_rec.NumSeq = dtrow["Posiz"] == DBNull.Value ? "" : dtrow["Posiz"].ToString().Trim();
            my_rec.Giorno = dtrow["GiornoSett"] == DBNull.Value ? 1 : Convert.ToInt32(dtrow["GiornoSett"].ToString().Trim());
            return my_rec;
        }

        /// <summary>
        /// An instance method unlike its siblings, though it reads only the row; all three codes
        /// are trimmed and null becomes "".
        /// </summary>
        private SIA_ARTICOLICF F_record_Row_SIA_ARTICOLICF(DataRow dtrow)
        {
            SIA_ARTICOLICF my_rec = new SIA_ARTICOLICF();
            my_rec.Cliente = dtrow["Cliente"] == DBNull.Value ? "" : dtrow["Cliente"].ToString().Trim();
            my_rec.Codice_Articolo = dtrow["Codice_Articolo"] == DBNull.Value ? "" : dtrow["Codice_Articolo"].ToString().Trim();
            my_rec.Codice_ArticoloCF = dtrow["Codice_ArticoloCF"] == DBNull.Value ? "" : dtrow["Codice_ArticoloCF"].ToString().Trim();
            return my_rec;
        }

        /// <summary>
        /// Lower-case "posiz" still resolves through DataTable's case-insensitive column lookup.
        /// </summary>
        private static GIRVIS F_record_Row_GIRVIS_Briravan(DataRow dtrow)
        {
            GIRVIS my_rec = new GIRVIS();
            my_rec.CLIENTE = dtrow["IDClifor"] == DBNull.Value ? "" : dtrow["IDClifor"].ToString().Trim();
            my_rec.GIORNO = dtrow["GiornoSett"] == DBNull.Value ? 1 : Convert.ToInt32(dtrow["GiornoSett"].ToString().Trim());
            my_rec.PROGRESSIVO = dtrow["posiz"] == DBNull.Value ? 0 : Convert.ToInt32(dtrow["posiz"].ToString().Trim());
            // Days of 2 or more shift down by one: 2 becomes 1 and 7 becomes 6. A 1, or a null
            // that defaulted to 1, stays 1, so source days 1 and 2 both end up as 1; values of 0
            // or below are left alone.
            if (my_rec.GIORNO >= 2)
            {
                my_rec.GIORNO = my_rec.GIORNO - 1;
            }
            return my_rec;
        }

        /// <summary>
        /// Header mapper: almost every column is trimmed and defaults to "". The display-name
        /// fields and Ok are left blank for other code to fill.
        /// </summary>
        private static CANVASSM F_record_Row_Canvassm(DataRow dtrow)
        {
            CANVASSM my_rec = new CANVASSM();
            my_rec.ID = dtrow["ID"] == DBNull.Value ? "" : dtrow["ID"].ToString().Trim();
            my_rec.PROGRESSIVO = dtrow["PROGRESSIVO"] == DBNull.Value ? "" : dtrow["PROGRESSIVO"].ToString().Trim();
            my_rec.DESCRIZIONE = dtrow["DESCRIZIONE"] == DBNull.Value ? "" : dtrow["DESCRIZIONE"].ToString().Trim();
            // Dates are converted straight from the cell object; a null date becomes
            // DateTime.MinValue.
            my_rec.Dal = dtrow["Dal"] == DBNull.Value ? DateTime.MinValue : Convert.ToDateTime(dtrow["Dal"]);
            my_rec.Al = dtrow["Al"] == DBNull.Value ? DateTime.MinValue : Convert.ToDateTime(dtrow["Al"]);
            my_rec.Tutti = dtrow["Tutti"] == DBNull.Value ? "" : dtrow["Tutti"].ToString().Trim();
            my_rec.Canale = dtrow["Canale"] == DBNull.Value ? "" : dtrow["Canale"].ToString().Trim();
            my_rec.Filiale = dtrow["Filiale"] == DBNull.Value ? "" : dtrow["Filiale"].ToString().Trim();
            my_rec.Agente = dtrow["Agente"] == DBNull.Value ? "" : dtrow["Agente"].ToString().Trim();
            my_rec.Tipocliente = dtrow["Tipocliente"] == DBNull.Value ? "" : dtrow["Tipocliente"].ToString().Trim();
            my_rec.Cliente = dtrow["Cliente"] == DBNull.Value ? "" : dtrow["Cliente"].ToString().Trim();
            // Soglia is parsed as decimal and truncated toward zero, so "3.9" gives 3 and "-2.5"
            // gives -2; null gives 1.
            my_rec.Soglia = dtrow["Soglia"] == DBNull.Value ? 1 : (int)Decimal.Truncate(Convert.ToDecimal(dtrow["Soglia"].ToString()));
            my_rec.Tiposconto = dtrow["Tiposconto"] == DBNull.Value ? "" : dtrow["Tiposconto"].ToString().Trim();
            my_rec.Ok = "";
            my_rec.Obbligatorio = dtrow["Obbligatorio"] == DBNull.Value ? "" : dtrow["Obbligatorio"].ToString().Trim();

            my_rec.Sottocanale = dtrow["Sottocanale"] == DBNull.Value ? "" : dtrow["Sottocanale"].ToString().Trim();
            my_rec.Tipologia = dtrow["Tipologia"] == DBNull.Value ? "" : dtrow["Tipologia"].ToString().Trim();

            my_rec.Flag1 = dtrow["Flag1"] == DBNull.Value ? "" : dtrow["Flag1"].ToString().Trim();
            my_rec.Flag2 = dtrow["Flag2"] == DBNull.Value ? "" : dtrow["Flag2"].ToString().Trim();
            my_rec.Flag3 = dtrow["Flag3"] == DBNull.Value ? "" : dtrow["Flag3"].ToString().Trim();
            my_rec.Flag4 = dtrow["Flag4"] == DBNull.Value ? "" : dtrow["Flag4"].ToString().Trim();
            my_rec.Flag5 = dtrow["Flag5"] == DBNull.Value ? "" : dtrow["Flag5"].ToString().Trim();
            my_rec.Flag6 = dtrow["Flag6"] == DBNull.Value ? "" : dtrow["Flag6"].ToString().Trim();
            my_rec.Flag7 = dtrow["Flag7"] == DBNull.Value ? "" : dtrow["Flag7"].ToString().Trim();
            my_rec.Flag8 = dtrow["Flag8"] == DBNull.Value ? "" : dtrow["Flag8"].ToString().Trim();
            my_rec.Filiale2 = dtrow["Filiale2"] == DBNull.Value ? "" : dtrow["Filiale2"].ToString().Trim();
            my_rec.Listino = dtrow["Listino"] == DBNull.Value ? "" : dtrow["Listino"].ToString().Trim();
            my_rec.NOTA_CANVASS = dtrow["NOTA_CANVASS"] == DBNull.Value ? "" : dtrow["NOTA_CANVASS"].ToString().Trim();
            my_rec.Descrizionecanale = "";
            my_rec.Nomeagente = "";
            my_rec.Nomecliente = "";

            return my_rec;
        }

        /// <summary>
        /// Builds one detail record. stipo goes into Flag, a non-empty sarticolo overrides the
        /// row's Articolo, and sfornitore picks the description branch. The header fields are
        /// copied from the first matching entry in lstescanvass.
        /// </summary>
        private static CANVASSD F_record_Row_Canvassd(DataRow dtrow, string stipo, List<CANVASSM> lstescanvass, List<TABELLE> lstabelle, string sarticolo, string sfornitore)
        {

            string sCodCatPromoSpecifica = "";
            CANVASSD my_rec = new CANVASSD();
            my_rec.ID = dtrow["ID"] == DBNull.Value ? "" : dtrow["ID"].ToString().Trim();
            my_rec.PROGRESSIVO = dtrow["PROGRESSIVO"] == DBNull.Value ? "" : dtrow["PROGRESSIVO"].ToString().Trim();
            my_rec.riga = dtrow["RIGA"] == DBNull.Value ? 1 : Convert.ToInt32(dtrow["RIGA"].ToString());
            my_rec.Grupposconto = dtrow["Grupposconto"] == DBNull.Value ? "" : dtrow["Grupposconto"].ToString().Trim();
            my_rec.Flag = stipo;
            if (sarticolo == "")
            {
                my_rec.Articolo = dtrow["Articolo"] == DBNull.Value ? "" : dtrow["Articolo"].ToString().Trim();
            }
            else
            {
                my_rec.Articolo = sarticolo;
            }
            if (my_rec.Articolo != "")
            {
                // qtaminima is read only when an article is known; otherwise it keeps whatever
                // default CANVASSD gives it.
                my_rec.qtaminima = dtrow["qtaminima"] == DBNull.Value ? 1 : Convert.ToDouble(dtrow["qtaminima"].ToString());
            }
            // Missing sconto, Prezzo2 and sconto2 default to 1, not 0.
            my_rec.sconto = dtrow["sconto"] == DBNull.Value ? 1 : Convert.ToDouble(dtrow["sconto"].ToString());
            my_rec.Fornitore = dtrow["Fornitore"] == DBNull.Value ? "" : dtrow["Fornitore"].ToString().Trim();
            my_rec.Sottolinea = dtrow["Sottolinea"] == DBNull.Value ? "" : dtrow["Sottolinea"].ToString().Trim();
            my_rec.Gruppopromozione = dtrow["Gruppopromozione"] == DBNull.Value ? "" : dtrow["Gruppopromozione"].ToString().Trim();
            my_rec.Prezzo2 = dtrow["Prezzo2"] == DBNull.Value ? 1 : Convert.ToDouble(dtrow["Prezzo2"].ToString());
            my_rec.sconto2 = dtrow["sconto2"] == DBNull.Value ? 1 : Convert.ToDouble(dtrow["sconto2"].ToString());
            // FlagTiposco "E" is stored as "F", and any other value passes through unchanged. It
            // is not trimmed, so "E " would not be converted.
            my_rec.FlagTiposco = dtrow["FlagTiposco"] == DBNull.Value ? "" : (dtrow["FlagTiposco"].ToString() == "E" ? "F" : dtrow["FlagTiposco"].ToString());

            // Unlike the header mapper, these flags are stored without Trim.
            my_rec.Flag1 = dtrow["Flag1"] == DBNull.Value ? "" : dtrow["Flag1"].ToString();
            my_rec.Flag2 = dtrow["Flag2"] == DBNull.Value ? "" : dtrow["Flag2"].ToString();
            my_rec.Flag3 = dtrow["Flag3"] == DBNull.Value ? "" : dtrow["Flag3"].ToString();
            my_rec.Flag4 = dtrow["Flag4"] == DBNull.Value ? "" : dtrow["Flag4"].ToString();
            my_rec.Flag5 = dtrow["Flag5"] == DBNull.Value ? "" : dtrow["Flag5"].ToString();
            my_rec.Flag6 = dtrow["Flag6"] == DBNull.Value ? "" : dtrow["Flag6"].ToString();
            my_rec.Flag7 = dtrow["Flag7"] == DBNull.Value ? "" : dtrow["Flag7"].ToString();
            my_rec.Flag8 = dtrow["Flag8"] == DBNull.Value ? "" : dtrow["Flag8"].ToString();

            // articolosconto takes Articolo before the branches below, which may change
            // Grupposconto but never Articolo.
            my_rec.articolosconto = my_rec.Articolo;
            // With no article, a description is set only if there is a discount group. With an
            // article, the order is sfornitore, then Sottolinea, then Gruppopromozione, then
            // DesArt. Each of the first three sets Grupposconto to "**". Example: Articolo "A1",
            // sfornitore "", Sottolinea "S5" gives Grupposconto "**" and "ARTICOLI DELLA
            // SOTTOLINEA S5".
            if (my_rec.Articolo == "")
            {
                if (my_rec.Grupposconto != "")
                {
                    my_rec.Descrizionegruppo = "ARTICOLI DEL GRUPPO SCONTO " + my_rec.Grupposconto;
                }
            }
            else if (sfornitore != "")
            {
                my_rec.Grupposconto = "**";
                my_rec.Descrizionegruppo = "PROMO PER FORNITORE " + sfornitore;
            }
            else if (my_rec.Sottolinea != "")
            {
                my_rec.Grupposconto = "**";
                my_rec.Descrizionegruppo = "ARTICOLI DELLA SOTTOLINEA " + my_rec.Sottolinea;
            }
            else if (my_rec.Gruppopromozione != "")
            {
                my_rec.Grupposconto = "**";
                my_rec.Descrizionegruppo = "ARTICOLI DELLA PROMOZIONE " + my_rec.Gruppopromozione;
            }
            else
            {
                my_rec.Descrizionearticolo = dtrow["DesArt"] == DBNull.Value ? "" : dtrow["DesArt"].ToString();

            }

            // AGGIUNGO I DATI DALLA MASCHERA SELEZIONATA
            if (lstescanvass.Where(x => x.ID.Trim() == my_rec.ID.Trim() && x.PROGRESSIVO.Trim() == my_rec.PROGRESSIVO.Trim()).Count() > 0)
            {
                // Every _tes field below is copied from the first header with the same ID and
                // PROGRESSIVO. The list is searched again for each field, so with duplicate keys
                // the earliest entry wins.
                if (lstescanvass.Where(x => x.ID.Trim() == my_rec.ID.Trim() && x.PROGRESSIVO.Trim() == my_rec.PROGRESSIVO.Trim()).First() != null)
                {

                    my_rec.Agente_tes = lstescanvass.Where(ee => ee.ID == my_rec.ID && ee.PROGRESSIVO == my_rec.PROGRESSIVO).First().Agente;
                    my_rec.Dal_tes = lstescanvass.Where(ee => ee.ID == my_rec.ID && ee.PROGRESSIVO == my_rec.PROGRESSIVO).First().Dal;
                    my_rec.Al_tes = lstescanvass.Where(ee => ee.ID == my_rec.ID && ee.PROGRESSIVO == my_rec.PROGRESSIVO).First().Al;
                    my_rec.Canale_tes = lstescanvass.Where(ee => ee.ID == my_rec.ID && ee.PROGRESSIVO == my_rec.PROGRESSIVO).First().Canale;
                    my_rec.Cliente_tes = lstescanvass.Where(ee => ee.ID == my_rec.ID && ee.PROGRESSIVO == my_rec.PROGRESSIVO).First().Cliente;
                    my_rec.Descrizionecanale_tes = lstescanvass.Where(ee => ee.ID == my_rec.ID && ee.PROGRESSIVO == my_rec.PROGRESSIVO).First().Descrizionecanale;
                    // Overwrites the value copied on the line above, so Descrizionecanale_tes
                    // always ends up "".
                    my_rec.Descrizionecanale_tes = "";
                    my_rec.Filiale_tes = lstescanvass.Where(ee => ee.ID == my_rec.ID && ee.PROGRESSIVO == my_rec.PROGRESSIVO).First().Filiale;
                    my_rec.Filiale2_tes = lstescanvass.Where(ee => ee.ID == my_rec.ID && ee.PROGRESSIVO == my_rec.PROGRESSIVO).First().Filiale2;
                    my_rec.Flag1_tes = lstescanvass.Where(ee => ee.ID == my_rec.ID && ee.PROGRESSIVO == my_rec.PROGRESSIVO).First().Flag1;
                    my_rec.Flag2_tes = lstescanvass.Where(ee => ee.ID == my_rec.ID && ee.PROGRESSIVO == my_rec.PROGRESSIVO).First().Flag2;
                    my_rec.Flag3_tes = lstescanvass.Where(ee => ee.ID == my_rec.ID && ee.PROGRESSIVO == my_rec.PROGRESSIVO).First().Flag3;
                    my_rec.Flag4_tes = lstescanvass.Where(ee => ee.ID == my_rec.ID && ee.PROGRESSIVO == my_rec.PROGRESSIVO).First().Flag4;
                    my_rec.Flag5_tes = lstescanvass.Where(ee => ee.ID == my_rec.ID && ee.PROGRESSIVO == my_rec.PROGRESSIVO).First().Flag5;
                    my_rec.Flag6_tes = lstescanvass.Where(ee => ee.ID == my_rec.ID && ee.PROGRESSIVO == my_rec.PROGRESSIVO).First().Flag6;
                    my_rec.Flag7_tes = lstescanvass.Where(ee => ee.ID == my_rec.ID && ee.PROGRESSIVO == my_rec.PROGRESSIVO).First().Flag7;
                    my_rec.Flag8_tes = lstescanvass.Where(ee => ee.ID == my_rec.ID && ee.PROGRESSIVO == my_rec.PROGRESSIVO).First().Flag8;
                    my_rec.Listino_tes = lstescanvass.Where(ee => ee.ID == my_rec.ID && ee.PROGRESSIVO == my_rec.PROGRESSIVO).First().Listino;
                    my_rec.Nomeagente_tes = lstescanvass.Where(ee => ee.ID == my_rec.ID && ee.PROGRESSIVO == my_rec.PROGRESSIVO).First().Nomeagente;
                    my_rec.Nomecliente_tes = lstescanvass.Where(ee => ee.ID == my_rec.ID && ee.PROGRESSIVO == my_rec.PROGRESSIVO).First().Nomecliente;
                    my_rec.Obbligatorio_tes = lstescanvass.Where(ee => ee.ID == my_rec.ID && ee.PROGRESSIVO == my_rec.PROGRESSIVO).First().Obbligatorio;

                    // Always empty; the header's Sottocanale is not copied.
                    my_rec.Sottocanale_tes = "";
                    my_rec.Tutti_tes = lstescanvass.Where(ee => ee.ID == my_rec.ID && ee.PROGRESSIVO == my_rec.PROGRESSIVO).First().Tutti;
                    my_rec.Tipocliente_tes = lstescanvass.Where(ee => ee.ID == my_rec.ID && ee.PROGRESSIVO == my_rec.PROGRESSIVO).First().Tipocliente;
                    // Tipologia_tes takes the header's Tiposconto, not its Tipologia.
                    my_rec.Tipologia_tes = lstescanvass.Where(ee => ee.ID == my_rec.ID && ee.PROGRESSIVO == my_rec.PROGRESSIVO).First().Tiposconto;

                    // Only for Flag "O": QTATOT is truncated and replaces Soglia_tes when
                    // positive. "12.7" gives 12, while "0" or a negative value leaves Soglia_tes
                    // as it was; null counts as 1.
                    if (my_rec.Flag == "O")
                    {
                        int qtot = dtrow["QTATOT"] == DBNull.Value ? 1 : (int)Decimal.Truncate(Convert.ToDecimal(dtrow["QTATOT"].ToString()));
                        if (qtot > 0)
                        {
                            my_rec.Soglia_tes = qtot;
                        }
                    }

                    // A case-insensitive substring test, so any Societa containing "serra"
                    // qualifies; the header's NOTA_CANVASS becomes the LISTINO type code.
                    if(GestioneApplicazione.Cl_Applicazione.Societa.ToUpper().IndexOf("SERRA")>=0)
                    {
                        sCodCatPromoSpecifica = lstescanvass.Where(ee => ee.ID == my_rec.ID && ee.PROGRESSIVO == my_rec.PROGRESSIVO).First().NOTA_CANVASS;
                    }
                }
            }

            // sCodCatPromoSpecifica is non-empty only when a header matched and its NOTA_CANVASS
            // was filled, so the other companies and unmatched rows skip the lookup.
            if(GestioneApplicazione.Cl_Applicazione.Societa.ToUpper().IndexOf("SERRA")>=0)
            {
                if(sCodCatPromoSpecifica!="")
                {
                    // Uses the shared command MyDatabase.mycommand_inc rather than this class's
                    // conn. Parameters are cleared before and after so nothing carries over to the
                    // next user of that command.
                    MyDatabase.mycommand_inc.CommandText = "SELECT * FROM LISTINO WHERE TIPO=@tipo AND CODICEARTICOLO =@articolo";
                    MyDatabase.mycommand_inc.Parameters.Clear();
                    MyDatabase.mycommand_inc.Parameters.AddWithValue("@tipo", sCodCatPromoSpecifica);
                    MyDatabase.mycommand_inc.Parameters.AddWithValue("@articolo", my_rec.Articolo);
                    SqliteDataReader mydr_listino = MyDatabase.mycommand_inc.ExecuteReader();
                    // Only the first matching LISTINO row is used, and a null PREZZO sets 0. When
                    // no row matches, Prezzo2 keeps the value read from dtrow.
                    if (mydr_listino.Read())
                    {
                        my_rec.Prezzo2= mydr_listino["PREZZO"] == DBNull.Value ? 0 : Convert.ToDouble(mydr_listino["PREZZO"].ToString());
                    }

                    // The reader is closed before the parameters are cleared, so the shared
                    // command is free for its next caller.
                    mydr_listino.Close();
                    MyDatabase.mycommand_inc.Parameters.Clear();
                }
            }

            return my_rec;
        }

        /// <summary>
        /// Maps one article-to-EAN pair; both values are trimmed and null becomes "".
        /// </summary>
        private static CODICIEAN F_record_Row_CodiciEan(DataRow dtrow)
        {
            CODICIEAN my_rec = new CODICIEAN();
            my_rec.Articolo = dtrow["Articolo"] == DBNull.Value ? "" : dtrow["Articolo"].ToString().Trim();
            my_rec.CodiceEan = dtrow["CodiceEan"] == DBNull.Value ? "" : dtrow["CodiceEan"].ToString().Trim();
            return my_rec;
        }


    }
}
