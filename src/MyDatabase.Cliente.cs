/*
 * Loads one customer, chosen by code, from the local SQLite store into the shared static
 * `GestioneApplicazione.Cl_Cliente` object, and copies the fields an order needs into `Cl_Ordine`.
 * The main `AnagraficaClienti` row is read first; code fields are then turned into descriptions
 * through `F_DesPag`, and `f_Giri_Visita` fills the visit days. Depending on configuration flags
 * and on the text of `Cl_Applicazione.Societa`, up to four further lookups (`SIACLIF`,
 * `SIACLIFAT`, a second `AnagraficaClienti` read, `SIACLIENTIGAMME`) add billing-party data or
 * ranges. Each later step can overwrite what an earlier one set. Every query reuses the shared
 * `mycommand`, so the calls run strictly one after another.
 */
using Android.Views;
using Android.Widget;
using IxteNia.GestioneApplicazione;
using Android.Webkit;
using Android.Content;
using Android.Graphics;
using Android.App;
using Android.Util;
using Android.Hardware;
using Android.Locations;
using System;
using Android.OS;
using Android.Content.PM;
using System.Runtime.CompilerServices;
using Android.Content.Res;
using Android.Provider;
using Mono.Data.Sqlite;
using System.Collections.Generic;
using SQLite;
using Android.Net;
using Java.IO;
using System.Net.NetworkInformation;
using Android.Net.Wifi;


namespace IxteNia
{
    internal partial class MyDatabase
    {

        /// <summary>
        /// Fills the global customer state for `Codice_Cliente`. Nothing is reset first, so if no
        /// row matches, every field keeps the value from the previously loaded customer. A null
        /// code is sent as an empty string. Callers should check the loaded `Codice` rather than
        /// assume the load succeeded.
        /// </summary>
        public static void Leggi_Cliente(string Codice_Cliente)
        {
            // The connection only acts as a gate here: when `GetConnection` yields null the method
            // leaves before touching any state, and the `finally` below does not run either.
            SqliteConnection mySqliteConnection = GetConnection();
            if (mySqliteConnection == null)
                return;
            SqliteDataReader myreader;
            try
            {
                // `mycommand` is shared across the class. Its text and parameters are replaced for
                // every query in this method, and the parameters are cleared each time so a
                // previous `@codice` binding cannot remain attached.
                mycommand.CommandText = "SELECT *   FROM AnagraficaClienti where codice = @codice";
                mycommand.Parameters.Clear();
                mycommand.Parameters.AddWithValue("@codice", Codice_Cliente ?? "");
                try
                {
                    myreader = mycommand.ExecuteReader();
                    if (myreader != null)
                    {
                        // Only the first matching row is used. If there are duplicate codes, the
                        // extra rows are ignored.
                        if (myreader.Read())
                        {
                            GestioneApplicazione.Cl_Cliente.Codice = myreader["Codice"].ToString().Trim();
                            GestioneApplicazione.Cl_Cliente.Nome = myreader["RagioneSociale1"].ToString().Trim();
                            GestioneApplicazione.Cl_Cliente.Nome2 = myreader["RagioneSociale2"].ToString().Trim();
                            GestioneApplicazione.Cl_Cliente.Indirizzo = myreader["Indirizzo"].ToString().Trim();
                            GestioneApplicazione.Cl_Cliente.Localita = myreader["Citta"].ToString().Trim();
                            GestioneApplicazione.Cl_Cliente.Provincia = myreader["Provincia"].ToString().Trim();
                            GestioneApplicazione.Cl_Cliente.Cap = myreader["Cap"].ToString().Trim();
                            GestioneApplicazione.Cl_Cliente.Agente = myreader["AGENTE"].ToString().Trim();
                            GestioneApplicazione.Cl_Cliente.Telefono = myreader["TELEFONO"].ToString().Trim();
                            // The delivery number defaults to "1" when the column is empty. For
                            // example, a stored "  " trims to "" and becomes "1". DBNull also
                            // gives "" through `ToString`, so it takes the same path.
                            GestioneApplicazione.Cl_Cliente.NumeroCons = myreader["NUMGIRO"].ToString().Trim();
                            if (GestioneApplicazione.Cl_Cliente.NumeroCons == "")
                                GestioneApplicazione.Cl_Cliente.NumeroCons = "1";
                            GestioneApplicazione.Cl_Cliente.Consegnatario = myreader["Vettore"].ToString().Trim();
                            // Unlike most neighbouring fields, the two price-list codes are stored
                            // untrimmed. Any comparison against them must trim, as the `MDGF`
                            // check after the `finally` does.
                            GestioneApplicazione.Cl_Cliente.Listino_Speciale = myreader["CodiceListinoSpeciale"].ToString();
                            GestioneApplicazione.Cl_Cliente.Listino_Riferimento = myreader["CodiceListino"].ToString();
                            GestioneApplicazione.Cl_Cliente.Pagamento = myreader["Pagamento"].ToString().Trim();
                            GestioneApplicazione.Cl_Cliente.NumGiro = myreader["NumeroCons"].ToString().Trim();
                            GestioneApplicazione.Cl_Cliente.CODICEZONACONS = myreader["CODICEZONACONS"].ToString().Trim();
                            GestioneApplicazione.Cl_Cliente.CodiceScontoSpeciale = myreader["CodiceScontoSpeciale"].ToString().Trim();
                            GestioneApplicazione.Cl_Cliente.CodiceSconto = myreader["CodiceSconto"].ToString().Trim();
                            // The VAT number is written to both the billing and the plain field.
                            // The billing copy can later be overwritten by the `SIACLIF` or
                            // `SIACLIFAT` lookups, while `Partitaiva` stays the customer's own.
                            GestioneApplicazione.Cl_Cliente.PivaFatturazione = myreader["Partiva"].ToString().Trim();
                            GestioneApplicazione.Cl_Cliente.Partitaiva = myreader["Partiva"].ToString().Trim();
                            // Each credit-limit flag is true when its trimmed column reads "F" or
                            // "S"; any other text, including empty, gives false. For example, "S "
                            // trims to "S" and counts as over the limit.
                            GestioneApplicazione.Cl_Cliente.fuorifidovalore = myreader["FlagFidoImporto"].ToString().Trim() == "F" || myreader["FlagFidoImporto"].ToString().Trim() == "S" ? true : false;
                            GestioneApplicazione.Cl_Cliente.fuorifidogiorni = myreader["FlagFidoGiorni"].ToString().Trim() == "F" || myreader["FlagFidoGiorni"].ToString().Trim() == "S" ? true : false;
                            GestioneApplicazione.Cl_Cliente.fuorifidopartite = myreader["FlagFidoPartite"].ToString().Trim() == "F" || myreader["FlagFidoPartite"].ToString().Trim() == "S" ? true : false;
                            GestioneApplicazione.Cl_Cliente.fidovalore = Convert.ToDouble(myreader["FidoImporto"].ToString());
                            GestioneApplicazione.Cl_Cliente.fidogiorni = Convert.ToDouble(myreader["FidoGiorni"].ToString());
                            GestioneApplicazione.Cl_Cliente.fidopartite = Convert.ToDouble(myreader["FidoScoperti"].ToString());
                            GestioneApplicazione.Cl_Cliente.ListinoCauzioni = myreader["ListinoCauzioni"].ToString();
                            GestioneApplicazione.Cl_Cliente.ClienteFatturazione = myreader["CodiceFatt"].ToString().Trim();
                            GestioneApplicazione.Cl_Cliente.Filiale = myreader["Filiale"].ToString();
                            // The account used for open items defaults to the customer's own code.
                            // It switches to the billing code only when that code is non-empty,
                            // differs from the customer's code, and none of the company flags or
                            // `Societa` substrings tested below is present.
                            GestioneApplicazione.Cl_Cliente.CodicePartite = GestioneApplicazione.Cl_Cliente.Codice.Trim();
                            if (GestioneApplicazione.Cl_Cliente.ClienteFatturazione.Trim() != GestioneApplicazione.Cl_Cliente.Codice.Trim()
                                && GestioneApplicazione.Cl_Cliente.ClienteFatturazione.Trim() != "" && !Cl_Applicazione.VELLAVIA
                                && Cl_Applicazione.Societa.ToUpper().IndexOf("RUGIADA") < 0 && !Cl_Applicazione.REGGIANA
                                && Cl_Applicazione.Societa.ToUpper().IndexOf("CASTELLI PIERO") < 0 && Cl_Applicazione.Societa.ToUpper().IndexOf("UNIONGEL") < 0 && !Cl_Applicazione.Bontal)
                                GestioneApplicazione.Cl_Cliente.CodicePartite = GestioneApplicazione.Cl_Cliente.ClienteFatturazione.Trim();
                            GestioneApplicazione.Cl_Cliente.CategoriaBorsellino = myreader["CategoriaBorsellino"].ToString();
                            GestioneApplicazione.Cl_Cliente.Bloccato = myreader["FlagStop"].ToString();
                            // The balance-exposure columns default to 0.00 when null, so callers
                            // can add them without null checks.
                            GestioneApplicazione.Cl_Cliente.scaduto = myreader["Scaduto"] == DBNull.Value ? 0.00 : Convert.ToDouble(myreader["Scaduto"].ToString());
                            GestioneApplicazione.Cl_Cliente.inscadenza = myreader["InScadenza"] == DBNull.Value ? 0.00 : Convert.ToDouble(myreader["InScadenza"].ToString());
                            GestioneApplicazione.Cl_Cliente.ascadere = myreader["Scadere"] == DBNull.Value ? 0.00 : Convert.ToDouble(myreader["Scadere"].ToString());
                            GestioneApplicazione.Cl_Cliente.rischio = myreader["Rischio"] == DBNull.Value ? 0.00 : Convert.ToDouble(myreader["Rischio"].ToString());
                            GestioneApplicazione.Cl_Cliente.saldo = myreader["Saldo"] == DBNull.Value ? 0.00 : Convert.ToDouble(myreader["Saldo"].ToString());
                            // A null document type defaults to "F". An empty but non-null value
                            // stays "" unless `InterfacciaM2` is set, in which case it becomes
                            // "D".
                            GestioneApplicazione.Cl_Cliente.TipoDocumento = myreader["Tipodocumento"] == DBNull.Value ? "F" : myreader["Tipodocumento"].ToString().Trim();
                            if (GestioneApplicazione.Cl_Applicazione.InterfacciaM2 && GestioneApplicazione.Cl_Cliente.TipoDocumento == "")
                                GestioneApplicazione.Cl_Cliente.TipoDocumento = "D";
                            // These three totals are never read from the database; they are always
                            // zeroed for each load.
                            GestioneApplicazione.Cl_Cliente.Insoluti = 0.00;
                            GestioneApplicazione.Cl_Cliente.Dallegale = 0.00;
                            GestioneApplicazione.Cl_Cliente.Extracontabile = 0.00;
                            // `Convert.ToInt16` limits the open-item count to -32768..32767. A
                            // larger value or an empty column throws and is caught below, which
                            // aborts the rest of the load.
                            GestioneApplicazione.Cl_Cliente.NPartite = Convert.ToInt16(myreader["NumPartite"].ToString());
                            GestioneApplicazione.Cl_Cliente.CodicePagamento = myreader["Pagamento"].ToString();
                            GestioneApplicazione.Cl_Cliente.CodiceFiscale = myreader["CodiceFiscale"].ToString();
                            GestioneApplicazione.Cl_Cliente.ScontoCassa = Convert.ToDouble(myreader["ScontoCassa"].ToString());
                            GestioneApplicazione.Cl_Cliente.CodiceCanale = myreader["Canale"].ToString();
                            GestioneApplicazione.Cl_Cliente.CodiceTipoCliente = myreader["Tipocliente"] == DBNull.Value ? "" : myreader["Tipocliente"].ToString();
                            GestioneApplicazione.Cl_Cliente.Codicecategoria = myreader["Tipologia"] == DBNull.Value ? "" : myreader["Tipologia"].ToString();
                            GestioneApplicazione.Cl_Cliente.Giornichiusura = myreader["Chiusura"].ToString();
                            // The reader returns `DBNull` rather than null for an empty column,
                            // and `DBNull`'s `ToString` gives "", so `Email` and `Fax` end up as
                            // "" for null columns either way.
                            GestioneApplicazione.Cl_Cliente.Email = myreader["Email"] == null ? "" : myreader["Email"].ToString();
                            GestioneApplicazione.Cl_Cliente.Fax = myreader["fax"] == null ? "" : myreader["fax"].ToString();
                            // `scVet` is passed by reference to every `F_DesPag` call that follows
                            // and is never reset in between. Its value after any call is whatever
                            // `F_DesPag` left there.
                            Double scVet = 0;
                            // The channel description is first looked up in the "CAN" table.
                            GestioneApplicazione.Cl_Cliente.DesCanale = F_DesPag(GestioneApplicazione.Cl_Cliente.CodiceCanale, "CAN", ref scVet);
                            // Under `Watt_Desktop` the channel description is looked up again in
                            // the "VET" table, replacing the "CAN" result. A positive `scVet`
                            // coming back from that lookup then replaces the cash discount read
                            // from the row.
                            if (GestioneApplicazione.Cl_Applicazione.Watt_Desktop)
                            {
                                GestioneApplicazione.Cl_Cliente.DesCanale = F_DesPag(GestioneApplicazione.Cl_Cliente.CodiceCanale, "VET", ref scVet);
                                if (scVet > 0)
                                {
                                    GestioneApplicazione.Cl_Cliente.ScontoCassa = scVet;
                                }
                            }
                            GestioneApplicazione.Cl_Cliente.DesPagamento = F_DesPag(GestioneApplicazione.Cl_Cliente.CodicePagamento, "PAG", ref scVet);
                            GestioneApplicazione.Cl_Cliente.DesTipoCliente = F_DesPag(GestioneApplicazione.Cl_Cliente.CodiceTipoCliente, "TCL", ref scVet);
                            GestioneApplicazione.Cl_Cliente.DesCategoria = F_DesPag(GestioneApplicazione.Cl_Cliente.Codicecategoria, "CAT", ref scVet);
                            GestioneApplicazione.Cl_Cliente.DesChiusura = F_DesPag(GestioneApplicazione.Cl_Cliente.Giornichiusura, "GIO", ref scVet);
                            GestioneApplicazione.Cl_Cliente.Stato = myreader["stato"].ToString();
                            GestioneApplicazione.Cl_Cliente.Causaleddt = myreader["Causaleddt"] == DBNull.Value ? "" : myreader["Causaleddt"].ToString();
                            GestioneApplicazione.Cl_Cliente.PersonaFisica = myreader["FlagFisica"] == DBNull.Value ? "" : myreader["FlagFisica"].ToString();
                            GestioneApplicazione.Cl_Cliente.coord_x = myreader["Coord_GPS_X"] == DBNull.Value ? 0.0 : Convert.ToDouble(myreader["Coord_GPS_X"].ToString());
                            GestioneApplicazione.Cl_Cliente.coord_y = myreader["Coord_GPS_Y"] == DBNull.Value ? 0.0 : Convert.ToDouble(myreader["Coord_GPS_Y"].ToString());
                            GestioneApplicazione.Cl_Cliente.Gruppo = myreader["Gruppo"] == DBNull.Value ? "" : myreader["Gruppo"].ToString().Trim();
                            GestioneApplicazione.Cl_Cliente.Sottogruppo = myreader["Sottogruppo"] == DBNull.Value ? "" : myreader["Sottogruppo"].ToString().Trim();
                            // The order receives its own copies of these values at this moment.
                            // Later changes to `Cl_Cliente` are not carried into the order unless
                            // they are assigned again, as the billing blocks below do.
                            GestioneApplicazione.Cl_Ordine.Nome_Cliente2 = myreader["RagioneSociale2"] == DBNull.Value ? "" : myreader["RagioneSociale2"].ToString();
                            GestioneApplicazione.Cl_Ordine.Cliente_PIVA = GestioneApplicazione.Cl_Cliente.Partitaiva;
                            GestioneApplicazione.Cl_Ordine.Cliente_CF = GestioneApplicazione.Cl_Cliente.CodiceFiscale;
                            GestioneApplicazione.Cl_Ordine.Causale_DDT = GestioneApplicazione.Cl_Cliente.Causaleddt;
                            GestioneApplicazione.Cl_Ordine.CLIENTE_FATTURA = GestioneApplicazione.Cl_Cliente.ClienteFatturazione;
                            GestioneApplicazione.Cl_Cliente.CodiceGamma = myreader["GAMMA"] == DBNull.Value ? "" : myreader["GAMMA"].ToString();
                            // When this flag is on and neither excluded company marker is present,
                            // the discount code is taken from the billing-customer code instead of
                            // the `CodiceSconto` column read above.
                            if (GestioneApplicazione.Cl_Applicazione.ALGIDA && Cl_Applicazione.Societa.ToUpper().IndexOf("CASTELLI PIERO") < 0 && !Cl_Applicazione.REGGIANA)
                            {
                                GestioneApplicazione.Cl_Cliente.CodiceSconto = GestioneApplicazione.Cl_Cliente.ClienteFatturazione;
                            }
                            GestioneApplicazione.Cl_Cliente.FLAGGESTISCEFIDO = myreader["FLAGGESTISCEFIDO"] == DBNull.Value ? "" : myreader["FLAGGESTISCEFIDO"].ToString();
                            GestioneApplicazione.Cl_Cliente.FLAGTIPOFIDO = myreader["FLAGTIPOFIDO"] == DBNull.Value ? "" : myreader["FLAGTIPOFIDO"].ToString();
                            GestioneApplicazione.Cl_Cliente.DDTVal = myreader["DDTVal"] == DBNull.Value ? "" : myreader["DDTVal"].ToString();
                            // The fiscal regime defaults to "01" when the column is null.
                            GestioneApplicazione.Cl_Cliente.Regimefiscale = myreader["Regimefiscale"] == DBNull.Value ? "01" : myreader["Regimefiscale"].ToString();
                            GestioneApplicazione.Cl_Cliente.Sconto1 = myreader["Sconto1"] == DBNull.Value ? 0.00 : Convert.ToDouble(myreader["Sconto1"].ToString());
                            GestioneApplicazione.Cl_Cliente.Sconto2 = myreader["Sconto2"] == DBNull.Value ? 0.00 : Convert.ToDouble(myreader["Sconto2"].ToString());

                        }
                        // The reader is closed only on the normal path. If a conversion throws,
                        // the `catch` returns without closing it.
                        myreader.Close();
                    }
                }
                catch (Exception)
                {
                    // Any read or conversion error ends the method silently. Because this `return`
                    // is inside `try`/`finally`, the visit days are still computed, but every
                    // billing-party step after the `finally` is skipped.
                    return;
                }
            }
            finally
            {
                // This runs whether the read succeeded, found no row, or threw, so `Giornivisita`
                // is refreshed on every call that got past the connection check.
                GestioneApplicazione.Cl_Cliente.Giornivisita = f_Giri_Visita();
            }
            // With `MDGF` set, a customer with no reference price list falls back to the
            // application's base list. If the main query found no row, the test applies to the
            // previous customer's value.
            if (GestioneApplicazione.Cl_Applicazione.MDGF && GestioneApplicazione.Cl_Cliente.Listino_Riferimento.Trim() == "")
                GestioneApplicazione.Cl_Cliente.Listino_Riferimento = GestioneApplicazione.Cl_Applicazione.LisBase;
            if (GestioneApplicazione.Cl_Applicazione.Brabero || GestioneApplicazione.Cl_Applicazione.ALGIDA)
            {
                // Billing-party details are taken from `SIACLIF` using the billing code. The
                // column is trimmed in SQL so codes stored with padding still match the trimmed
                // parameter.
                if (GestioneApplicazione.Cl_Cliente.ClienteFatturazione.Trim() != "")
                {
                    mycommand.CommandText = "SELECT *   FROM SIACLIF where trim(codice) = @codice";
                    mycommand.Parameters.Clear();
                    mycommand.Parameters.AddWithValue("@codice", GestioneApplicazione.Cl_Cliente.ClienteFatturazione.Trim());
                    // This query and the two below it are outside any `try` at this level. Their
                    // errors propagate to the caller, unlike the main read, which swallows them.
                    SqliteDataReader myreader4 = mycommand.ExecuteReader();
                    if (myreader4.Read())
                    {
                        GestioneApplicazione.Cl_Cliente.NomeFatturazione = myreader4["NOME"] == DBNull.Value ? "" : myreader4["NOME"].ToString().Trim();
                        GestioneApplicazione.Cl_Cliente.Nome2_Fat = myreader4["NOME2"] == DBNull.Value ? "" : myreader4["NOME2"].ToString().Trim();
                        GestioneApplicazione.Cl_Cliente.IndirizzoFatturazione = myreader4["Indirizzo"] == DBNull.Value ? "" : myreader4["Indirizzo"].ToString().Trim();
                        GestioneApplicazione.Cl_Cliente.CittaFatturazione = myreader4["LOCALITA"] == DBNull.Value ? "" : myreader4["LOCALITA"].ToString().Trim();
                        GestioneApplicazione.Cl_Cliente.ProvinciaFatturazione = myreader4["Prov"] == DBNull.Value ? "" : myreader4["Prov"].ToString().Trim();
                        GestioneApplicazione.Cl_Cliente.Cap_Fat = myreader4["cap"] == DBNull.Value ? "" : myreader4["cap"].ToString().Trim();
                        GestioneApplicazione.Cl_Cliente.PivaFatturazione = myreader4["PIVA"] == DBNull.Value ? "" : myreader4["PIVA"].ToString().Trim();
                        // The billing fields are mirrored into the order immediately, so the
                        // order's billing header matches what was just read.
                        GestioneApplicazione.Cl_Ordine.NOME_FATTURAZIONE = GestioneApplicazione.Cl_Cliente.NomeFatturazione;
                        GestioneApplicazione.Cl_Ordine.NOME_FATTURAZIONE2 = GestioneApplicazione.Cl_Cliente.Nome2_Fat;
                        GestioneApplicazione.Cl_Ordine.INDIRIZZO_FATTURAZIONE = GestioneApplicazione.Cl_Cliente.IndirizzoFatturazione;
                        GestioneApplicazione.Cl_Ordine.LOCALITA_FATTURAZIONE = GestioneApplicazione.Cl_Cliente.CittaFatturazione;
                        GestioneApplicazione.Cl_Ordine.PROVINCIA_FATTURAZIONE = GestioneApplicazione.Cl_Cliente.ProvinciaFatturazione;
                        GestioneApplicazione.Cl_Ordine.CAP_FATTURAZIONE = GestioneApplicazione.Cl_Cliente.Cap_Fat;
                        GestioneApplicazione.Cl_Ordine.PIVA_FATTURAZIONE = GestioneApplicazione.Cl_Cliente.PivaFatturazione;
                    }
                    myreader4.Close();
                }
            }
            // For one company, selected by a substring of `Societa`, the subgroup code identifies
            // the billing record in `SIACLIFAT`. Any billing data set by the `SIACLIF` block is
            // overwritten here.
            if (GestioneApplicazione.Cl_Applicazione.Societa.ToUpper().IndexOf("RUGIADA") >= 0 && GestioneApplicazione.Cl_Cliente.Sottogruppo != "")
            {
                mycommand.CommandText = "SELECT *   FROM SIACLIFAT where trim(codice) = @codice";
                mycommand.Parameters.Clear();
                mycommand.Parameters.AddWithValue("@codice", GestioneApplicazione.Cl_Cliente.Sottogruppo.Trim());
                SqliteDataReader myreaderR = mycommand.ExecuteReader();
                if (myreaderR.Read())
                {
                    GestioneApplicazione.Cl_Cliente.NomeFatturazione = myreaderR["Ragionesociale"] == DBNull.Value ? "" : myreaderR["Ragionesociale"].ToString().Trim();
                    GestioneApplicazione.Cl_Cliente.IndirizzoFatturazione = myreaderR["Indirizzo"] == DBNull.Value ? "" : myreaderR["Indirizzo"].ToString().Trim();
                    GestioneApplicazione.Cl_Cliente.CittaFatturazione = myreaderR["citta"] == DBNull.Value ? "" : myreaderR["citta"].ToString().Trim();
                    GestioneApplicazione.Cl_Cliente.ProvinciaFatturazione = myreaderR["Provincia"] == DBNull.Value ? "" : myreaderR["Provincia"].ToString().Trim();
                    GestioneApplicazione.Cl_Cliente.Cap_Fat = myreaderR["cap"] == DBNull.Value ? "" : myreaderR["cap"].ToString().Trim();
                    GestioneApplicazione.Cl_Cliente.PivaFatturazione = myreaderR["PIVA"] == DBNull.Value ? "" : myreaderR["PIVA"].ToString().Trim();
                    GestioneApplicazione.Cl_Ordine.NOME_FATTURAZIONE = GestioneApplicazione.Cl_Cliente.NomeFatturazione;
                    // `SIACLIFAT` supplies no second name line, so `NOME_FATTURAZIONE2` gets
                    // whatever `Nome2_Fat` already held, either from `SIACLIF` or from an earlier
                    // customer.
                    GestioneApplicazione.Cl_Ordine.NOME_FATTURAZIONE2 = GestioneApplicazione.Cl_Cliente.Nome2_Fat;
                    GestioneApplicazione.Cl_Ordine.INDIRIZZO_FATTURAZIONE = GestioneApplicazione.Cl_Cliente.IndirizzoFatturazione;
                    GestioneApplicazione.Cl_Ordine.LOCALITA_FATTURAZIONE = GestioneApplicazione.Cl_Cliente.CittaFatturazione;
                    GestioneApplicazione.Cl_Ordine.PROVINCIA_FATTURAZIONE = GestioneApplicazione.Cl_Cliente.ProvinciaFatturazione;
                    GestioneApplicazione.Cl_Ordine.CAP_FATTURAZIONE = GestioneApplicazione.Cl_Cliente.Cap_Fat;
                    GestioneApplicazione.Cl_Ordine.PIVA_FATTURAZIONE = GestioneApplicazione.Cl_Cliente.PivaFatturazione;
                }
                myreaderR.Close();
            }
            // The billing customer's own master record is reread when `Gestione_Distributori` is
            // on, or when no billing name was found. `NomeFatturazione` is only set by the two
            // lookups above, so a value left over from an earlier customer can also skip this
            // block.
            if (GestioneApplicazione.Cl_Applicazione.Gestione_Distributori || GestioneApplicazione.Cl_Cliente.NomeFatturazione == "" || GestioneApplicazione.Cl_Cliente.NomeFatturazione == null)
            {
                mycommand.CommandText = "SELECT *   FROM AnagraficaClienti where codice = @codice";
                mycommand.Parameters.Clear();
                // If the billing code is empty, the query runs with "" as the code and normally
                // finds no row, which leaves the `_Fat` fields unchanged.
                mycommand.Parameters.AddWithValue("@codice", GestioneApplicazione.Cl_Cliente.ClienteFatturazione ?? "");
                try
                {
                    myreader = mycommand.ExecuteReader();
                    if (myreader != null)
                    {
                        if (myreader.Read())
                        {
                            // `ClienteFatturazione` is replaced by the trimmed code from the row.
                            // Most other values go into separate `_Fat` fields, so the customer's
                            // own data from the first read survives.
                            GestioneApplicazione.Cl_Cliente.ClienteFatturazione = myreader["Codice"].ToString().Trim();
                            GestioneApplicazione.Cl_Cliente.Nome_Fat = myreader["RagioneSociale1"].ToString().Trim();
                            GestioneApplicazione.Cl_Cliente.Nome2_Fat = myreader["RagioneSociale2"].ToString().Trim();
                            GestioneApplicazione.Cl_Cliente.IndirizzoFatturazione = myreader["Indirizzo"].ToString().Trim();
                            GestioneApplicazione.Cl_Cliente.CittaFatturazione_Fat = myreader["Citta"].ToString().Trim();
                            GestioneApplicazione.Cl_Cliente.ProvinciaFatturazione = myreader["Provincia"].ToString().Trim();
                            GestioneApplicazione.Cl_Cliente.Cap_Fat = myreader["Cap"].ToString().Trim();
                            GestioneApplicazione.Cl_Cliente.Agente_Fat = myreader["AGENTE"].ToString().Trim();
                            GestioneApplicazione.Cl_Cliente.Telefono_Fat = myreader["TELEFONO"].ToString().Trim();
                            // Unlike its neighbours, this writes the plain `NumeroCons`, so the
                            // billing customer's delivery number replaces the one read for the
                            // customer itself, with the same empty-to-"1" rule.
                            GestioneApplicazione.Cl_Cliente.NumeroCons = myreader["NUMGIRO"].ToString().Trim();
                            if (GestioneApplicazione.Cl_Cliente.NumeroCons == "")
                                GestioneApplicazione.Cl_Cliente.NumeroCons = "1";
                            // The payment code is read twice; the untrimmed assignment a few lines
                            // down is the one that remains.
                            GestioneApplicazione.Cl_Cliente.CodicePagamento_Fat = myreader["Pagamento"].ToString().Trim();
                            GestioneApplicazione.Cl_Cliente.CODICEZONACONS_Fat = myreader["CODICEZONACONS"].ToString().Trim();
                            GestioneApplicazione.Cl_Cliente.ClienteFatturazione_Fat = myreader["CodiceFatt"].ToString();
                            GestioneApplicazione.Cl_Cliente.CategoriaBorsellino_Fat = myreader["CategoriaBorsellino"].ToString();
                            GestioneApplicazione.Cl_Cliente.Fax_Fat = myreader["fax"] == null ? "" : myreader["fax"].ToString();
                            GestioneApplicazione.Cl_Cliente.Bloccato_Fat = myreader["FlagStop"].ToString();
                            GestioneApplicazione.Cl_Cliente.Partitaiva_Fat = myreader["Partiva"] == DBNull.Value ? "" : myreader["Partiva"].ToString().Trim();
                            GestioneApplicazione.Cl_Cliente.CodiceCanale_Fat = myreader["Canale"].ToString();
                            GestioneApplicazione.Cl_Cliente.CodicePagamento_Fat = myreader["Pagamento"].ToString();
                            GestioneApplicazione.Cl_Cliente.Codicecategoria_Fat = myreader["Tipologia"].ToString();
                            GestioneApplicazione.Cl_Cliente.CodiceFiscale_Fat = myreader["CodiceFiscale"].ToString();
                            GestioneApplicazione.Cl_Cliente.CodiceTipoCliente_Fat = myreader["Tipocliente"].ToString();
                            GestioneApplicazione.Cl_Cliente.Email_Fat = myreader["Email"] == null ? "" : myreader["Email"].ToString();
                            GestioneApplicazione.Cl_Cliente.Giornichiusura_Fat = myreader["Chiusura"].ToString();
                            Double scVet = 0;
                            GestioneApplicazione.Cl_Cliente.DesCanale_Fat = F_DesPag(GestioneApplicazione.Cl_Cliente.CodiceCanale_Fat, "CAN", ref scVet);
                            GestioneApplicazione.Cl_Cliente.DesPagamento_Fat = F_DesPag(GestioneApplicazione.Cl_Cliente.CodicePagamento_Fat, "PAG", ref scVet);
                            // The test comes after the "PAG" lookup, so `scVet` reflects whatever
                            // the "CAN" and "PAG" calls left. A positive value overrides the
                            // customer's cash discount, not a billing-side field.
                            if (Cl_Applicazione.Watt_Desktop)
                                if (scVet > 0)
                                    GestioneApplicazione.Cl_Cliente.ScontoCassa = scVet;
                            GestioneApplicazione.Cl_Cliente.DesTipoCliente_Fat = F_DesPag(GestioneApplicazione.Cl_Cliente.CodiceTipoCliente_Fat, "TCL", ref scVet);
                            GestioneApplicazione.Cl_Cliente.DesCategoria_Fat = F_DesPag(GestioneApplicazione.Cl_Cliente.Codicecategoria_Fat, "CAT", ref scVet);
                            GestioneApplicazione.Cl_Cliente.DesGiornoChiusura_Fat = F_DesPag(GestioneApplicazione.Cl_Cliente.Giornichiusura_Fat, "GIO", ref scVet);
                            GestioneApplicazione.Cl_Cliente.Stato_Fat = myreader["stato"].ToString();
                            GestioneApplicazione.Cl_Cliente.PersonaFisica_Fat = myreader["FlagFisica"] == DBNull.Value ? "" : myreader["FlagFisica"].ToString();
                            GestioneApplicazione.Cl_Cliente.coord_x_Fat = myreader["Coord_GPS_X"] == DBNull.Value ? 0.0 : Convert.ToDouble(myreader["Coord_GPS_X"].ToString());
                            GestioneApplicazione.Cl_Cliente.coord_y_Fat = myreader["Coord_GPS_Y"] == DBNull.Value ? 0.0 : Convert.ToDouble(myreader["Coord_GPS_Y"].ToString());
                            // The order's billing header uses the reread values, including
                            // `Nome_Fat` and `CittaFatturazione_Fat` rather than
                            // `NomeFatturazione` and `CittaFatturazione`.
                            GestioneApplicazione.Cl_Ordine.NOME_FATTURAZIONE = GestioneApplicazione.Cl_Cliente.Nome_Fat;
                            GestioneApplicazione.Cl_Ordine.NOME_FATTURAZIONE2 = GestioneApplicazione.Cl_Cliente.Nome2_Fat;
                            GestioneApplicazione.Cl_Ordine.INDIRIZZO_FATTURAZIONE = GestioneApplicazione.Cl_Cliente.IndirizzoFatturazione;
                            GestioneApplicazione.Cl_Ordine.LOCALITA_FATTURAZIONE = GestioneApplicazione.Cl_Cliente.CittaFatturazione_Fat;
                            GestioneApplicazione.Cl_Ordine.CAP_FATTURAZIONE = GestioneApplicazione.Cl_Cliente.Cap_Fat;
                            GestioneApplicazione.Cl_Ordine.PROVINCIA_FATTURAZIONE = GestioneApplicazione.Cl_Cliente.ProvinciaFatturazione;
                            GestioneApplicazione.Cl_Ordine.PIVA_FATTURAZIONE = GestioneApplicazione.Cl_Cliente.Partitaiva_Fat;
                            GestioneApplicazione.Cl_Ordine.CF_FATTURAZIONE = GestioneApplicazione.Cl_Cliente.CodiceFiscale_Fat;
                        }
                        myreader.Close();
                    }

                }
                catch (Exception)
                {
                    // As with the main read, an error here returns silently and skips the
                    // remaining blocks. The reader is left open.
                    return;
                }
            }
            // For these two integrations, an order with no billing name uses the customer's own
            // data as billing data. A null `NOME_FATTURAZIONE` does not equal "" and would not
            // trigger the fallback.
            if (GestioneApplicazione.Cl_Applicazione.SOFTEVOLUTION || GestioneApplicazione.Cl_Applicazione.Interfaccia_Maestrale)
            {
                if (GestioneApplicazione.Cl_Ordine.NOME_FATTURAZIONE == "")
                {
                    GestioneApplicazione.Cl_Ordine.NOME_FATTURAZIONE = GestioneApplicazione.Cl_Cliente.Nome;
                    GestioneApplicazione.Cl_Ordine.NOME_FATTURAZIONE2 = GestioneApplicazione.Cl_Cliente.Nome2;
                    GestioneApplicazione.Cl_Ordine.INDIRIZZO_FATTURAZIONE = GestioneApplicazione.Cl_Cliente.Indirizzo;
                    GestioneApplicazione.Cl_Ordine.LOCALITA_FATTURAZIONE = GestioneApplicazione.Cl_Cliente.Localita;
                    GestioneApplicazione.Cl_Ordine.CAP_FATTURAZIONE = GestioneApplicazione.Cl_Cliente.Cap;
                    GestioneApplicazione.Cl_Ordine.PROVINCIA_FATTURAZIONE = GestioneApplicazione.Cl_Cliente.Provincia;
                    GestioneApplicazione.Cl_Ordine.PIVA_FATTURAZIONE = GestioneApplicazione.Cl_Cliente.Partitaiva;
                    GestioneApplicazione.Cl_Ordine.CF_FATTURAZIONE = GestioneApplicazione.Cl_Cliente.CodiceFiscale;
                }
            }
            // Only when `Societa` contains this substring are the customer's ranges reloaded into
            // `lsClientiGamme`.
            if (GestioneApplicazione.Cl_Applicazione.Societa.ToUpper().IndexOf("VELLAVIA") >= 0)
            {
                // The list is created on first use, then cleared, so entries from a previously
                // loaded customer never remain.
                if (GestioneApplicazione.Cl_Cliente.lsClientiGamme == null)
                    GestioneApplicazione.Cl_Cliente.lsClientiGamme = new List<SIACLIENTIGAMME>();
                GestioneApplicazione.Cl_Cliente.lsClientiGamme.Clear();
                mycommand.CommandText = "SELECT * FROM SIACLIENTIGAMME where cliente=@cliente";
                mycommand.Parameters.Clear();
                mycommand.Parameters.AddWithValue("@cliente", GestioneApplicazione.Cl_Cliente.Codice ?? "");
                try
                {
                    SqliteDataReader myreaderCliGam = mycommand.ExecuteReader();


                    // Each matching row adds one entry holding only the range code, with null
                    // mapped to "". With no rows the list stays empty.
                    while (myreaderCliGam.Read())
                    {
                        SIACLIENTIGAMME cliGam = new SIACLIENTIGAMME();

                        cliGam.GAMMA = myreaderCliGam["GAMMA"] == DBNull.Value ? "" : myreaderCliGam["GAMMA"].ToString();

                        GestioneApplicazione.Cl_Cliente.lsClientiGamme.Add(cliGam);
                    }

                    myreaderCliGam.Close();
                }
                catch
                { }
            }


        }

    }

}
