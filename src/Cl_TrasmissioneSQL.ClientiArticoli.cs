/*
 * Turns DataRow values into client records (AnagraficaClienti) and article records (ARTICOLI), and
 * runs two existence checks against the local SQLite database. The two static mappers read each
 * named column, turn DBNull into a default (mostly "" or 0), trim most strings and convert numbers
 * through their string form. They then override fields in fixed order from global switches on
 * Cl_Applicazione: Societa name matches, Sposta_Livello, Bontal, Interfaccia_Maestrale,
 * InterfacciaM2 and Watt_Desktop. When several switches are set, the later branch wins. The two
 * checks reuse the shared MyDatabase commands, overwriting their CommandText, so callers must set
 * those commands again before their own use.
 */
using System;


using System.Data;

using System.Data.SqlClient;

using IxteNia.GestioneApplicazione;
using Android.Graphics;
using Android.OS;
using Mono.Data.Sqlite;


namespace IxteNia

{
    public partial class Cl_TrasmissioneSQL: IDisposable

    {
        static AnagraficaClienti F_record_Row_Clienti(DataRow dtrow)
        {
            AnagraficaClienti record1 = new AnagraficaClienti();
            // Codice has no DBNull check, but DBNull.ToString() yields "", so a null code becomes
            // an empty code rather than an exception.
            record1.Codice = dtrow["Codice"].ToString().Trim();
            record1.RagioneSociale1 = dtrow["RagioneSociale1"] == DBNull.Value ? "" : (dtrow["RagioneSociale1"].ToString().Trim());
            record1.RagioneSociale2 = dtrow["RagioneSociale2"] == DBNull.Value ? "" : (dtrow["RagioneSociale2"].ToString().Trim());
            record1.Indirizzo = dtrow["Indirizzo"] == DBNull.Value ? "" : (dtrow["Indirizzo"].ToString().Trim());
            record1.Citta = dtrow["Citta"] == DBNull.Value ? "" : (dtrow["Citta"].ToString().Trim());
            record1.Provincia = dtrow["Provincia"] == DBNull.Value ? "" : (dtrow["Provincia"].ToString().Trim());
            record1.Cap = dtrow["Cap"] == DBNull.Value ? "" : (dtrow["Cap"].ToString().Trim());

            // flagscaduto starts as "N" and only becomes "S" further down, when Scaduto converts
            // to a nonzero amount.
            record1.flagscaduto = "N";
            record1.flagfuorifido = dtrow["flagfuorifido"] == DBNull.Value ? "" : (dtrow["flagfuorifido"].ToString().Trim());
            // A source flag of "S" is stored as "F". Every other value, including "" from DBNull,
            // is kept as read.
            if (record1.flagfuorifido == "S")
            {
                record1.flagfuorifido = "F";
            }


            record1.Partiva = dtrow["Partiva"] == DBNull.Value ? "" : (dtrow["Partiva"].ToString().Trim());
            record1.Pagamento = dtrow["Pagamento"] == DBNull.Value ? "" : (dtrow["Pagamento"].ToString().Trim());


            record1.CodiceListino = dtrow["CodiceListino"] == DBNull.Value ? "" : (dtrow["CodiceListino"].ToString().Trim());
            record1.CodiceListinoSpeciale = dtrow["CodiceListinoSpeciale"] == DBNull.Value ? "" : (dtrow["CodiceListinoSpeciale"].ToString().Trim());
            record1.CODICEZONACONS = dtrow["CODICEZONACONS"] == DBNull.Value ? "" : (dtrow["CODICEZONACONS"].ToString().Trim());



            // When Societa, uppercased, contains this literal, the special price list becomes the
            // client's own code. The CodiceListinoSpeciale column value read just above is
            // discarded.
            if (Cl_Applicazione.Societa.ToUpper().IndexOf("SERRA")>=0)
            {
                record1.CodiceListinoSpeciale = record1.Codice;
            }

            record1.CodiceSconto = dtrow["CodiceSconto"] == DBNull.Value ? "" : (dtrow["CodiceSconto"].ToString().Trim());
            record1.CodiceScontoSpeciale = dtrow["CodiceScontoSpeciale"] == DBNull.Value ? "" : (dtrow["CodiceScontoSpeciale"].ToString().Trim());
            record1.ListinoCauzioni = dtrow["ListinoCauzioni"] == DBNull.Value ? "" : (dtrow["ListinoCauzioni"].ToString().Trim());
            record1.Chiusura = dtrow["Chiusura"] == DBNull.Value ? "" : (dtrow["Chiusura"].ToString().Trim());
            // FlagPromo defaults to "S" on DBNull, unlike most flags here, which default to "".
            record1.FlagPromo = dtrow["FlagPromo"] == DBNull.Value ? "S" : (dtrow["FlagPromo"].ToString().Trim());
            record1.NumeroCons= dtrow["NumeroCons"] == DBNull.Value ? "" : (dtrow["NumeroCons"].ToString().Trim());
            record1.Telefono = dtrow["Telefono"] == DBNull.Value ? "" : (dtrow["Telefono"].ToString().Trim());
            // Fax is not trimmed, so padding from fixed-width columns survives. The same is true
            // of TipoCliente, Canale and TipoAnagrafica below.
            record1.Fax = dtrow["Fax"] == DBNull.Value ? "" : (dtrow["Fax"].ToString());

            // The credit figures convert with the current culture. For example, in a culture with
            // a comma decimal separator, text "1500,5" gives 1500.5.
            record1.FidoImporto = dtrow["FidoImporto"] == DBNull.Value ? 0 : Convert.ToDouble(dtrow["FidoImporto"].ToString().Trim());
            record1.FidoGiorni = dtrow["FidoGiorni"] == DBNull.Value ? 0 : Convert.ToInt32(dtrow["FidoGiorni"].ToString().Trim());
            record1.FidoScoperti = dtrow["FidoScoperti"] == DBNull.Value ? 0 : Convert.ToInt32(dtrow["FidoScoperti"].ToString().Trim());
            record1.ScopertiGiorno = dtrow["ScopertiGiorno"] == DBNull.Value ? 0 : Convert.ToInt32(dtrow["ScopertiGiorno"].ToString().Trim());
            record1.Scaduto = dtrow["Scaduto"] == DBNull.Value ? 0 : Convert.ToDouble(dtrow["Scaduto"].ToString().Trim());
            // Any nonzero balance, positive or negative, sets flagscaduto to "S". Zero leaves the
            // earlier "N".
            if (record1.Scaduto != 0)
            {
                record1.flagscaduto = Convert.ToDouble(dtrow["Scaduto"].ToString()) != 0 ? "S" : "N";
            }
            record1.InScadenza = dtrow["InScadenza"] == DBNull.Value ? 0 : Convert.ToDouble(dtrow["InScadenza"].ToString().Trim());
            record1.Scadere = dtrow["Scadere"] == DBNull.Value ? 0 : Convert.ToDouble(dtrow["Scadere"].ToString().Trim());
            record1.Rischio = dtrow["Rischio"] == DBNull.Value ? 0 : Convert.ToDouble(dtrow["Rischio"].ToString().Trim());
            record1.NumPartite = dtrow["NumPartite"] == DBNull.Value ? 0 : Convert.ToInt32(dtrow["NumPartite"].ToString().Trim());
            record1.GiorniPartite = dtrow["GiorniPartite"] == DBNull.Value ? 0 : Convert.ToInt32(dtrow["GiorniPartite"].ToString().Trim());
            record1.Saldo = dtrow["Saldo"] == DBNull.Value ? 0 : Convert.ToDouble(dtrow["Saldo"].ToString().Trim());
            record1.SaldoDoc = dtrow["SaldoDoc"] == DBNull.Value ? 0 : Convert.ToDouble(dtrow["SaldoDoc"].ToString().Trim());
            record1.FlagFidoImporto = dtrow["FlagFidoImporto"] == DBNull.Value ? "" : (dtrow["FlagFidoImporto"].ToString().Trim());
            record1.FlagFidoGiorni = dtrow["FlagFidoGiorni"] == DBNull.Value ? "" : (dtrow["FlagFidoGiorni"].ToString().Trim());
            record1.FlagFidoPartite = dtrow["FlagFidoPartite"] == DBNull.Value ? "" : (dtrow["FlagFidoPartite"].ToString().Trim());
            record1.FILIALE = dtrow["FILIALE"] == DBNull.Value ? "" : (dtrow["FILIALE"].ToString().Trim());
            record1.HMS1 = dtrow["HMS1"] == DBNull.Value ? "" : (dtrow["HMS1"].ToString().Trim());
            record1.HMS2 = dtrow["HMS2"] == DBNull.Value ? "" : (dtrow["HMS2"].ToString().Trim());
            record1.GCONSEGNA = dtrow["GCONSEGNA"] == DBNull.Value ? "" : (dtrow["GCONSEGNA"].ToString().Trim());
            record1.NUMGIRO = dtrow["NUMGIRO"] == DBNull.Value ? "" : (dtrow["NUMGIRO"].ToString().Trim());
            record1.Zona = dtrow["Zona"] == DBNull.Value ? "" : (dtrow["Zona"].ToString().Trim());
            record1.Banca = dtrow["Banca"] == DBNull.Value ? "" : (dtrow["Banca"].ToString().Trim());
            record1.CC = dtrow["CC"] == DBNull.Value ? "" : (dtrow["CC"].ToString().Trim());
            record1.ABI = dtrow["ABI"] == DBNull.Value ? "" : (dtrow["ABI"].ToString().Trim());
            record1.CAB = dtrow["CAB"] == DBNull.Value ? "" : (dtrow["CAB"].ToString().Trim());
            record1.FlagStop = dtrow["FlagStop"] == DBNull.Value ? "" : (dtrow["FlagStop"].ToString().Trim());
            record1.Trasporto=dtrow["Trasporto"]==DBNull.Value  ? "" : (dtrow["Trasporto"].ToString().Trim());
            record1.Email = dtrow["Email"] == DBNull.Value ? "" : (dtrow["Email"].ToString().Trim());
            record1.TipoCliente=dtrow["TipoCliente"]==DBNull.Value  ? "" : (dtrow["TipoCliente"].ToString());

            record1.CodiceFatt = dtrow["CodiceFatt"] == DBNull.Value ? "" : (dtrow["CodiceFatt"].ToString().Trim());
            // An empty billing code falls back to the client's own code, so CodiceFatt is never
            // empty unless Codice is.
            if(record1.CodiceFatt.Trim()=="")
            {
                record1.CodiceFatt = record1.Codice;
            }
            record1.Tipologia = dtrow["Tipologia"] == DBNull.Value ? "" : (dtrow["Tipologia"].ToString().Trim());
            record1.ExtraFido = dtrow["ExtraFido"] == DBNull.Value ? 0 : Convert.ToDouble(dtrow["ExtraFido"].ToString());
            record1.TipoDocumento = dtrow["TipoDocumento"] == DBNull.Value ? "" : (dtrow["TipoDocumento"].ToString().Trim());
            record1.ValorizzaBolla = dtrow["ValorizzaBolla"] == DBNull.Value ? "" : (dtrow["ValorizzaBolla"].ToString().Trim());
            // DDTVal mirrors ValorizzaBolla here, but the Bontal branch below runs later and
            // overwrites DDTVal when both switches are set.
            if (Cl_Applicazione.Interfaccia_Maestrale)
            {
                record1.DDTVal = record1.ValorizzaBolla;
            }

            record1.Agente = dtrow["Agente"] == DBNull.Value ? "" : (dtrow["Agente"].ToString().Trim());
            record1.Vettore = dtrow["Vettore"] == DBNull.Value ? "" : (dtrow["Vettore"].ToString().Trim());
            record1.FlagFisica = dtrow["FlagFisica"] == DBNull.Value ? "" : (dtrow["FlagFisica"].ToString().Trim());
            record1.CodiceFiscale = dtrow["CodiceFiscale"] == DBNull.Value ? "" : (dtrow["CodiceFiscale"].ToString().Trim());
            record1.Cellulare = dtrow["Cellulare"] == DBNull.Value ? "" : (dtrow["Cellulare"].ToString().Trim());
            record1.CategoriaBorsellino = dtrow["CategoriaBorsellino"] == DBNull.Value ? "" : (dtrow["CategoriaBorsellino"].ToString().Trim());
            record1.FatturatoTrimestre = dtrow["FatturatoTrimestre"] == DBNull.Value ? 0 : Convert.ToDouble(dtrow["FatturatoTrimestre"].ToString().Trim());
            record1.FatturatoTrimestrePrec = dtrow["FatturatoTrimestrePrec"] == DBNull.Value ? 0 : Convert.ToDouble(dtrow["FatturatoTrimestrePrec"].ToString());
            record1.VariazioneFatturato = dtrow["VariazioneFatturato"] == DBNull.Value ? 0 : Convert.ToDouble(dtrow["VariazioneFatturato"].ToString());
            record1.FatturatoTotPrec = dtrow["FatturatoTotPrec"] == DBNull.Value ? 0 : Convert.ToDouble(dtrow["FatturatoTotPrec"].ToString());
            record1.FatturatoTotPrecNow = dtrow["FatturatoTotPrecNow"] == DBNull.Value ? 0 : Convert.ToDouble(dtrow["FatturatoTotPrecNow"].ToString());
            record1.FatturatoTotPrec = dtrow["FatturatoTotPrec"] == DBNull.Value ? 0 : Convert.ToDouble(dtrow["FatturatoTotPrec"].ToString());
            record1.FatturatoAnnoincorso  = dtrow["FatturatoAnnoincorso"] == DBNull.Value ? 0 : Convert.ToDouble(dtrow["FatturatoAnnoincorso"].ToString());
            record1.Gamma = dtrow["Gamma"] == DBNull.Value ? "" : (dtrow["Gamma"].ToString().Trim());
            record1.Stato = dtrow["Stato"] == DBNull.Value ? "" : (dtrow["Stato"].ToString().Trim());
            record1.Stato2 = dtrow["Stato2"] == DBNull.Value ? "" : (dtrow["Stato2"].ToString().Trim());
            // Stato2 is read and then cleared. Its column must still exist, since the indexer runs
            // before the assignment.
            record1.Stato2 = "";
            record1.Canale = dtrow["Canale"] == DBNull.Value ? "" : (dtrow["Canale"].ToString());
            // CategoriaBorsellino is forced to "01" whatever the column held, just as HMS1 is
            // cleared to "" a few lines below.
            record1.CategoriaBorsellino = "01";


            // A null TipoAnagrafica defaults to "D".
            record1.TipoAnagrafica = dtrow["TipoAnagrafica"] == DBNull.Value  ? "D" : (dtrow["TipoAnagrafica"].ToString());

            // The cash discount comes from ScontoFinanziario by default. Under Bontal it is
            // replaced by the ScontoCassa column.
            record1.ScontoCassa = dtrow["ScontoFinanziario"] == DBNull.Value ? 0 : Convert.ToDouble(dtrow["ScontoFinanziario"].ToString().Trim());
            record1.HMS1 = "";
            // Under Bontal, FidoGiorni takes the configured tolerance instead of the row's value,
            // and an empty TipoDocumento becomes "D". DDTVal is "S" except for price list "0005",
            // which clears it and sets Causaleddt to "CT05". The ScontoFisso columns are read only
            // inside this branch, so they need to exist only when the switch is on.
            if (Cl_Applicazione.Bontal)
            {
                record1.FidoGiorni = Cl_Applicazione.Giorni_Tolleranza_Fido;
                record1.ScontoCassa = dtrow["ScontoCassa"] == DBNull.Value ? 0 : Convert.ToDouble(dtrow["ScontoCassa"].ToString());
                if (record1.TipoDocumento == "")
                {
                    record1.TipoDocumento = "D";
                }

                record1.DDTVal = "S";
                if (record1.CodiceListino == "0005")
                {
                    record1.DDTVal = "";
                    record1.Causaleddt = "CT05";
                }
             
                record1.Sconto1 = dtrow["ScontoFisso"] == DBNull.Value ? 0 : Convert.ToDouble(dtrow["ScontoFisso"].ToString());
                record1.Sconto2 = dtrow["ScontoFisso2"] == DBNull.Value ? 0 : Convert.ToDouble(dtrow["ScontoFisso2"].ToString());
            }

            // CODICEZONACONS is replaced by the untrimmed CODICEDESTINAZIONE value, discarding the
            // value read earlier.
            if (Cl_Applicazione.Interfaccia_Maestrale)
            {
                record1.CODICEZONACONS = dtrow["CODICEDESTINAZIONE"] == DBNull.Value ? "" : (dtrow["CODICEDESTINAZIONE"].ToString());
            }
            // This branch runs after Bontal, so with both switches set, Sconto1 comes from the
            // Sconto1 column, not from ScontoFisso.
            if (Cl_Applicazione.InterfacciaM2)
            {
                record1.Sconto1 = dtrow["Sconto1"] == DBNull.Value ? 0 : Convert.ToDouble(dtrow["Sconto1"].ToString());
            }
            // Under Watt_Desktop, both Canale and Vettore take the tipologia value. FlagFisica is
            // "S" only when Corrispettivo is exactly "C" or "S". The comparison is untrimmed, so
            // "C " or "c" gives "N". Iban comes from NoteFisseTestata2.
            if (Cl_Applicazione.Watt_Desktop)
            {
                record1.Canale = dtrow["tipologia"] == DBNull.Value ? "" : (dtrow["tipologia"].ToString().Trim());
                record1.Vettore = dtrow["tipologia"] == DBNull.Value ? "" : (dtrow["tipologia"].ToString().Trim());
                record1.Sconto2=dtrow["Scontofisso2"] == DBNull.Value ? 0 : Convert.ToDouble(dtrow["Scontofisso2"].ToString());
                record1.FlagFisica = dtrow["Corrispettivo"] == DBNull.Value ? "N" : ((dtrow["Corrispettivo"].ToString()=="C" || dtrow["Corrispettivo"].ToString()=="S") ? "S" : "N");
                record1.Iban= dtrow["NoteFisseTestata2"]== DBNull.Value ? "" : (dtrow["NoteFisseTestata2"].ToString().Trim());
            }


            return record1;
        }


        /// <summary>
        /// Builds an article record using the same null-to-default and string-conversion rules as
        /// the client mapper. Some quantities default to 1 rather than 0, so a null pack size still
        /// counts as one. Switch branches later in the method override earlier ones.
        /// </summary>
        static ARTICOLI F_record_Row_Articoli(DataRow dtrow)

        {
            ARTICOLI record1 = new ARTICOLI();
            record1.Codice = dtrow["Codice"] == DBNull.Value ? "" : (dtrow["Codice"].ToString().Trim());
            record1.Descrizione = dtrow["Descrizione"] == DBNull.Value ? "" : (dtrow["Descrizione"].ToString().Trim());
            // QConf is parsed as a decimal and truncated toward zero: "12.9" gives 12 and "-1.5"
            // gives -1, culture permitting.
            record1.QConf = dtrow["QConf"] == DBNull.Value ? 1 : (int)Decimal.Truncate(Convert.ToDecimal(dtrow["QConf"].ToString()));
            record1.CodSconto1 = dtrow["CodSconto1"] == DBNull.Value ? "" : (dtrow["CodSconto1"].ToString().Trim());
            record1.CodSconto2 = dtrow["CodSconto2"] == DBNull.Value ? "" : (dtrow["CodSconto2"].ToString().Trim());
            record1.CodPromo = dtrow["CodPromo"] == DBNull.Value ? "" : (dtrow["CodPromo"].ToString().Trim());
            record1.Macroreparto = dtrow["Macroreparto"] == DBNull.Value ? "" : (dtrow["Macroreparto"].ToString().Trim().Trim());
            record1.Reparto = dtrow["Reparto"] == DBNull.Value ? "" : (dtrow["Reparto"].ToString().Trim().Trim());
            record1.Sottoreparto = dtrow["Sottoreparto"] == DBNull.Value ? "" : (dtrow["Sottoreparto"].ToString().Trim().Trim());
            // Sposta_Livello moves the hierarchy up one level. For example, Macroreparto "A1",
            // Reparto "B2" and Sottoreparto "C3" become "A1B2", "C3" and "". The Societa branch
            // below can still replace all three.
            if (Cl_Applicazione.Sposta_Livello)
            {
                record1.Macroreparto = record1.Macroreparto + record1.Reparto;
                record1.Reparto = record1.Sottoreparto;
                record1.Sottoreparto = "";

            }
            record1.FlagPubbl = dtrow["FlagPubbl"] == DBNull.Value ? "" : (dtrow["FlagPubbl"].ToString().Trim());
            // A null IVA becomes 1, not 0.
            record1.IVA = dtrow["IVA"] == DBNull.Value ? 1 : Convert.ToDouble(dtrow["IVA"].ToString().Trim());
            record1.EAN = dtrow["EAN"] == DBNull.Value ? "" : (dtrow["EAN"].ToString().Trim());
            record1.FlagDisp = dtrow["FlagDisp"] == DBNull.Value ? "" : (dtrow["FlagDisp"].ToString().Trim());
            record1.Tassa = dtrow["Tassa"] == DBNull.Value ? 0 : Convert.ToDouble((dtrow["Tassa"].ToString()).ToString().Trim());
            record1.Accisa = dtrow["Accisa"] == DBNull.Value ? 0 : Convert.ToDouble((dtrow["Accisa"].ToString()).ToString().Trim());
            record1.Contrassegno = dtrow["Contrassegno"] == DBNull.Value ? 0 : Convert.ToDouble((dtrow["Contrassegno"].ToString()).ToString().Trim());
            record1.CONAI = dtrow["CONAI"] == DBNull.Value ? 0 : Convert.ToDouble((dtrow["CONAI"].ToString()).ToString().Trim());
            record1.UM = dtrow["UM"] == DBNull.Value ? "" : (dtrow["UM"].ToString().Trim());
            record1.EANPezzo = dtrow["EANPezzo"] == DBNull.Value ? "" : (dtrow["EANPezzo"].ToString().Trim());
            record1.PesoCartone = dtrow["PesoCartone"] == DBNull.Value ? 0 : Convert.ToDouble((dtrow["PesoCartone"].ToString()).ToString());
            // A null or zero QxcC becomes 1, while a negative value is kept. The column is
            // converted twice, so unparsable text throws either way. QxcM follows the same rule.
            record1.QxcC = dtrow["QxcC"] == DBNull.Value ? 1 : (Convert.ToInt32(dtrow["QxcC"].ToString()) == 0 ? 1 : Convert.ToInt32(dtrow["QxcC"].ToString()));
            record1.QxcM = dtrow["QxcM"] == DBNull.Value ? 1 : (Convert.ToInt32(dtrow["QxcM"].ToString()) == 0 ? 1 : Convert.ToInt32(dtrow["QxcM"].ToString()));
            record1.Fornitore = dtrow["Fornitore"] == DBNull.Value ? "" : (dtrow["Fornitore"].ToString().Trim());
            record1.Sottolinea = dtrow["Sottolinea"] == DBNull.Value ? "" : (dtrow["Sottolinea"].ToString().Trim());
            record1.DesConf = dtrow["DesConf"] == DBNull.Value ? "" : (dtrow["DesConf"].ToString().Trim());
            record1.DesMin = dtrow["DesMin"] == DBNull.Value ? "" : (dtrow["DesMin"].ToString().Trim());
            // Unlike QxcC, a zero QxCCluster is kept as 0. Only DBNull gives 1.
            record1.QxCCluster = dtrow["QxCCluster"] == DBNull.Value ? 1 : Convert.ToInt32(dtrow["QxCCluster"].ToString());
            record1.DesCluster = dtrow["DesCluster"] == DBNull.Value ? "" : (dtrow["DesCluster"].ToString().Trim());
            record1.MinORd = dtrow["MinORd"] == DBNull.Value ? 0 : Convert.ToInt32(dtrow["MinORd"].ToString());
            record1.FlagPeso = dtrow["FlagPeso"] == DBNull.Value ? "" : (dtrow["FlagPeso"].ToString().Trim());
            record1.FlagPesovar = dtrow["FlagPesovar"] == DBNull.Value ? "" : (dtrow["FlagPesovar"].ToString().Trim());
            record1.UMStandard = dtrow["UMStandard"] == DBNull.Value ? "" : (dtrow["UMStandard"].ToString().Trim());
            // descrizione2 is assigned only when the column has a value. Otherwise it keeps
            // whatever ARTICOLI initializes it to.
            if (dtrow["descrizione2"] != DBNull.Value)
            {
                record1.descrizione2 = dtrow["descrizione2"].ToString().Trim();
            }
                // scontomerce keeps its raw, untrimmed text.
                record1.scontomerce = dtrow["scontomerce"] == DBNull.Value ? "" : ((dtrow["scontomerce"].ToString()));
            record1.ettolitri = dtrow["ettolitri"] == DBNull.Value ? 0 : Convert.ToDouble((dtrow["ettolitri"].ToString()));
            record1.articolosconto = dtrow["articolosconto"] == DBNull.Value ? "" : ((dtrow["articolosconto"].ToString().Trim()));
            record1.notaarticolo = dtrow["notaarticolo"] == DBNull.Value ? "" : ((dtrow["notaarticolo"].ToString().Trim()));
            record1.costo = dtrow["costo"] == DBNull.Value ? 0 : Convert.ToDouble((dtrow["costo"].ToString()));
            record1.CategoriaBorsellino = dtrow["CategoriaBorsellino"] == DBNull.Value ? "" : ((dtrow["CategoriaBorsellino"].ToString().Trim()));
            // Under Interfaccia_Maestrale, ettolitri is replaced by QXPAL, defaulting to 1 rather
            // than the 0 used just above.
            if(Cl_Applicazione.Interfaccia_Maestrale)
            {
                record1.ettolitri= dtrow["QXPAL"] == DBNull.Value ? 1 : (Convert.ToDouble(dtrow["QXPAL"].ToString().Trim()));
            }

            // Both CategoriaBorsellino and articolosconto are overwritten after being read: the
            // category becomes "01" and articolosconto becomes the article's own code.
            record1.CategoriaBorsellino = "01";

            record1.articolosconto = record1.Codice;





            // When Societa contains this literal, the three-level hierarchy collapses to
            // Sottolinea alone, overriding any Sposta_Livello shift. PesoPezzo is also read.
            if (Cl_Applicazione.Societa.ToUpper().IndexOf("SERRA")>=0)
            {

                record1.Macroreparto = record1.Sottolinea;
                record1.Reparto = "";
                record1.Sottoreparto = "";

                record1.PesoPezzo= dtrow["PesoPezzo"] == DBNull.Value ? 0 : Convert.ToDouble((dtrow["PesoPezzo"].ToString()).ToString());

            }


            // For this Societa match, CodSconto1 comes from the untrimmed Reparto value. DataRow
            // falls back to a case-insensitive column lookup, so "reparto" finds Reparto.
            // FlagPubbl comes from FLAGSFUSO.
            if (Cl_Applicazione.Societa.ToUpper().IndexOf("DIAMETRO") >= 0)
            {
                record1.PesoPezzo = dtrow["PesoPezzo"] == DBNull.Value ? 0 : Convert.ToDouble((dtrow["PesoPezzo"].ToString()).ToString());
                record1.CodSconto1= dtrow["reparto"] == DBNull.Value ? "" : (dtrow["reparto"].ToString());
                record1.FlagPubbl= dtrow["FLAGSFUSO"] == DBNull.Value ? "" : (dtrow["FLAGSFUSO"].ToString());
                // An article with a positive piece weight gets one unit per carton.
                if(record1.PesoPezzo>0)
                {
                    record1.QxcC = 1;
                }

            }

            


            // Under Bontal, a missing Codiva or PesoPezzo column, or an unparsable weight, is
            // swallowed. That leaves Sottolinea or PesoPezzo as already set.
            if (Cl_Applicazione.Bontal)
            {
                try
                {
                    record1.Sottolinea = dtrow["Codiva"] == DBNull.Value ? "" : ((dtrow["Codiva"].ToString().Trim()));
                    record1.PesoPezzo = dtrow["PesoPezzo"] == DBNull.Value ? 0 : Convert.ToDouble((dtrow["PesoPezzo"].ToString()).ToString());

                }
                catch
                { 
                
                }
                try
                {
                    record1.FlagSfuso = false;
                    // The carton quantity moves into ettolitri and then both quantities become 1.
                    // For example, QxcC 6 gives ettolitri 6 and QxcC 1, while QxcC 0 or less gives
                    // ettolitri 1. This replaces any QXPAL value set above.
                    record1.ettolitri = record1.QxcC <= 0 ? 1 : record1.QxcC;
                    record1.QxcC = 1;
                    record1.QConf = 1;
                }
                catch
                {
                }

                // An empty pack description falls back to the unit of measure.
                record1.DesConf = record1.DesConf == "" ? (record1.UM) : record1.DesConf;
                // SCONTOMAX reads the raw ettolitri column, not record1.ettolitri, which the block
                // above has just replaced.
                record1.SCONTOMAX = dtrow["ettolitri"] == DBNull.Value ? 0 : Convert.ToDouble((dtrow["ettolitri"].ToString()).ToString());
                // FlagBlocco is true only when TAG5's string is exactly "True", as a boolean
                // column prints it. Values such as "1" or "true" give false.
                record1.FlagBlocco = dtrow["TAG5"] == DBNull.Value ? false : (dtrow["TAG5"].ToString()) == "True";
            }
            if (Cl_Applicazione.Interfaccia_Maestrale)
            {
                record1.FlagBlocco = dtrow["TAG5"] == DBNull.Value ? false : (dtrow["TAG5"].ToString()) == "True";

            }
            if (Cl_Applicazione.InterfacciaM2)
            {
                // Under InterfacciaM2, a null PesoPezzo becomes 1, overriding any weight set by
                // the earlier branches.
                record1.PesoPezzo = dtrow["PesoPezzo"] == DBNull.Value ? 1 : Convert.ToDouble((dtrow["PesoPezzo"].ToString()).ToString());
            }
            if (Cl_Applicazione.Watt_Desktop)
            {
                // Under Watt_Desktop, QxcC is forced to 1 last, after every other branch.
                record1.QxcC = 1;
            }


            return record1;
        }
        /// <summary>
        /// Reports whether an order number already appears as NOTA_ORDINE_PADRE in the current
        /// order headers or, failing that, in the TESTATA_ORDINE_STO table. Any exception,
        /// including one from a null number, is swallowed and counted as "not found" for that
        /// table. A null input therefore returns false.
        /// </summary>
        bool F_Ordine_WebNo_Presente(string snumero_ordine)
        {
            bool resulto = false;
            try
            {
                // Both sides are trimmed, the column in SQL and the parameter in C#, so " 123 "
                // matches a stored "123 ".
                MyDatabase.mycommand2.CommandText = "SELECT NOTA_ORDINE_PADRE FROM TESTATA_ORDINE where trim(NOTA_ORDINE_PADRE)= @numero_ordine";
                MyDatabase.mycommand2.Parameters.Clear();
                MyDatabase.mycommand2.Parameters.AddWithValue("@numero_ordine", snumero_ordine.Trim());
                SqliteDataReader sdr2 = MyDatabase.mycommand2.ExecuteReader();
                if (sdr2.Read())
                {
                    resulto = true;
                }
                sdr2.Close();

            }
            catch
            {
            }
            // The second table is queried only when the first gave no match.
            if (resulto == false)
            {
                try
                {
                    MyDatabase.mycommand2.CommandText = "SELECT NOTA_ORDINE_PADRE FROM TESTATA_ORDINE_STO where trim(NOTA_ORDINE_PADRE)= @numero_ordine";
                    MyDatabase.mycommand2.Parameters.Clear();
                    MyDatabase.mycommand2.Parameters.AddWithValue("@numero_ordine", snumero_ordine.Trim());
                    SqliteDataReader sdr2 = MyDatabase.mycommand2.ExecuteReader();
                    if (sdr2.Read())
                    {
                        resulto = true;
                    }
                    sdr2.Close();
                }
                catch
                {
                }
            }
            // Clearing here keeps @numero_ordine from lingering on the shared mycommand2 for its
            // next user.
            MyDatabase.mycommand2.Parameters.Clear();
            return resulto;
        }
        /// <summary>
        /// Returns true as soon as one PARTITE row has a nonzero TOTALEINCASSO. It has no try
        /// block, so database errors reach the caller. It uses mycommand, whose existing parameter
        /// list it leaves untouched.
        /// </summary>
        bool f_partinc()
        {
            bool result = false;
         
                MyDatabase.mycommand.CommandText = "SELECT  TOTALEINCASSO FROM PARTITE where TOTALEINCASSO<>0";
                SqliteDataReader sdr = MyDatabase.mycommand.ExecuteReader(); 
                if (sdr.Read())
                {
                    result = true;
                }
                sdr.Close();
        
            return result;
        }

    }

    }
