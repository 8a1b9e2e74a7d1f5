/*
 * Turns fixed-width text lines into row objects for the local SQLite tables: discounts, price-list
 * entries, articles, customer destinations, discount-group filters and customer ranges. Each
 * private static parser walks one line with a running offset or fixed absolute positions, cutting
 * fields with Substring and trimming them. Most fields sit in their own try/catch, so a short or
 * malformed field gets a default instead of aborting the record. Several parsers return null when
 * the line is too short. Layout and overrides depend on the static Cl_Applicazione settings
 * (profile flags and the Societa text), which are only read here, so they must be set before
 * parsing starts.
 */
using System;
using SQLite;
using Rebex.Net;
using IxteNia.GestioneApplicazione;
using Newtonsoft.Json;
using Android.OS;
using Newtonsoft.Json.Linq;
using IxteNia.DefinizioneTipi;
using Android.App;
using Android.Content.Res;
using Android.Provider;

namespace IxteNia
{
    partial class MyDatabase
    {
        /// <summary>
        /// Builds a discount row from one fixed-width line. Fields up to the value discount are
        /// read in sequence, and the later quantity tiers use offsets from 74 on. Every numeric
        /// field falls back to 0 on a parse or length failure, so a truncated line still yields a
        /// record.
        /// </summary>
        private static SCONTI F_record_Sconti(string ss)
        {
            SCONTI sconti = new SCONTI();
            int j = 0;

            // Position 0 is the one-character discount type; it may be remapped below according to
            // the active profile flags and company name.
            sconti.Tipo = ss.Substring(j, 1).Trim();
            // The else means at most one remap applies. Under the first condition a type "1"
            // becomes "3" and is not then turned into "4". Under the second condition a "3"
            // becomes "4".
            if (GestioneApplicazione.Cl_Applicazione.ALGIDA && (GestioneApplicazione.Cl_Applicazione.Societa.ToUpper().IndexOf("RUGIADA") >= 0 || GestioneApplicazione.Cl_Applicazione.Societa.ToUpper().IndexOf("ZALMETOR") >= 0 || GestioneApplicazione.Cl_Applicazione.Societa.ToUpper().IndexOf("RUGIADA") >= 0) && sconti.Tipo == "1")
                sconti.Tipo = "3";
            else if (GestioneApplicazione.Cl_Applicazione.ALGIDA && !GestioneApplicazione.Cl_Applicazione.VELLAVIA &&
            GestioneApplicazione.Cl_Applicazione.Societa.ToUpper().IndexOf("BIANCHI") < 0 && !GestioneApplicazione.Cl_Applicazione.REGGIANA)
                if (sconti.Tipo == "3")
                    sconti.Tipo = "4";

            j++;

            // Offsets so far: group at 1–10 and article code at 11–25, followed by the start date
            // at 26–31 and the end date at 32–37.
            sconti.Gruppo = ss.Substring(j, 10).Trim();
            j += 10;

            sconti.Codicearticolo = ss.Substring(j, 15).Trim();
            j += 15;

            try
            {
                sconti.DataInizio = Convert.ToDateTime(GetDateValue(ss.Substring(j, 6).Trim(), false));
            }
            catch
            {
                // An unreadable start date falls back to yesterday and an unreadable end date
                // falls back to two days ahead, so the discount is valid today rather than
                // dropped.
                sconti.DataInizio = DateTime.Today.AddDays(-1);
            }
            j += 6;

            try
            {
                sconti.DataFine = Convert.ToDateTime(GetDateValue(ss.Substring(j, 6).Trim(), false));
            }
            catch
            {
                sconti.DataFine = DateTime.Today.AddDays(2);
            }
            j += 6;

            try
            {
                // Percent fields are four characters at 38, 42, 46 and 50; GetDecimalValue is
                // asked for two decimals and the result is then divided by 100.
                sconti.ScontoP1 = Convert.ToDouble(GetDecimalValue(ss.Substring(j, 4), 2, false)) / 100;
            }
            catch
            {
                sconti.ScontoP1 = 0;
            }
            j += 4;

            try
            {
                sconti.ScontoP2 = Convert.ToDouble(GetDecimalValue(ss.Substring(j, 4), 2, false)) / 100;
            }
            catch
            {
                sconti.ScontoP2 = 0;
            }
            j += 4;

            try
            {
                sconti.ScontoP3 = Convert.ToDouble(GetDecimalValue(ss.Substring(j, 4), 2, false)) / 100;
            }
            catch
            {
                sconti.ScontoP3 = 0;
            }
            j += 4;

            try
            {
                sconti.ScontoP4 = Convert.ToDouble(GetDecimalValue(ss.Substring(j, 4), 2, false)) / 100;
            }
            catch
            {
                sconti.ScontoP4 = 0;
            }
            j += 4;

            try
            {
                // The value discount is five characters at 54–58, leaving j at 59.
                sconti.ScontoV = Convert.ToDouble(GetDecimalValue(ss.Substring(j, 5), 2, false)) / 100;
            }
            catch
            {
                sconti.ScontoV = 0;
            }
            j += 5;

            // All tier, price and flag fields get defaults before the profile check, so the early
            // return below hands back a record with zeros here instead of unset values.
            sconti.OmaggiQ1 = 0;
            sconti.OmaggiQ2 = 0;
            sconti.OmaggiQ3 = 0;
            sconti.OmaggiQ4 = 0;
            sconti.OmaggiQ5 = 0;
            sconti.OmaggiQ6 = 0;
            sconti.OmaggiQ7 = 0;
            sconti.ScontoQ1 = 0;
            sconti.ScontoQ2 = 0;
            sconti.ScontoQ3 = 0;
            sconti.ScontoQ4 = 0;
            sconti.ScontoQ5 = 0;
            sconti.ScontoQ6 = 0;
            sconti.ScontoQ7 = 0;
            sconti.Prezzo = 0;
            sconti.Prezzonetto = 0;
            sconti.Flagnetto = "";
            // Under this profile the line carries no quantity tiers, so parsing stops after the
            // value discount.
            if (GestioneApplicazione.Cl_Applicazione.VELLAVIA)
                return sconti;

            try
            {
                // First tier: a six-character free-goods quantity at 59–64 and a three-character
                // discount at 65–67, both parsed with zero decimals; this first discount is not
                // divided by 100, unlike tiers 2–7.
                sconti.OmaggiQ1 = Convert.ToDouble(GetDecimalValue(ss.Substring(j, 6), 0, false));
            }
            catch
            {
                sconti.OmaggiQ1 = 0;
            }
            j += 6;

            try
            {
                sconti.ScontoQ1 = Convert.ToDouble(GetDecimalValue(ss.Substring(j, 3), 0, false));
            }
            catch
            {
                sconti.ScontoQ1 = 0;
            }
            j += 3;
            j += 6;

            // Sequential arithmetic already gives 59+6+3+6 = 74; the explicit assignment pins the
            // start of tier 2 to that absolute offset.
            j = 74;

            try
            {
                // Tiers 2–7 repeat a five-character quantity and a four-character discount divided
                // by 100. Tier 2 is at 74–78 and 79–82, tier 3 at 83–87 and 88–91, and so on up to
                // tier 7 at 119–123 and 124–127.
                sconti.OmaggiQ2 = Convert.ToDouble(GetDecimalValue(ss.Substring(j, 5), 0, false));
            }
            catch
            {
                sconti.OmaggiQ2 = 0;
            }
            j += 5;

            try
            {
                sconti.ScontoQ2 = Convert.ToDouble(GetDecimalValue(ss.Substring(j, 4), 0, false)) / 100;
            }
            catch
            {
                sconti.ScontoQ2 = 0;
            }
            j += 4;

            try
            {
                sconti.OmaggiQ3 = Convert.ToDouble(GetDecimalValue(ss.Substring(j, 5), 0, false));
            }
            catch
            {
                sconti.OmaggiQ3 = 0;
            }
            j += 5;

            try
            {
                sconti.ScontoQ3 = Convert.ToDouble(GetDecimalValue(ss.Substring(j, 4), 0, false)) / 100;
            }
            catch
            {
                sconti.ScontoQ3 = 0;
            }
            j += 4;

            try
            {
                sconti.OmaggiQ4 = Convert.ToDouble(GetDecimalValue(ss.Substring(j, 5), 0, false));
            }
            catch
            {
                sconti.OmaggiQ4 = 0;
            }
            j += 5;

            try
            {
                sconti.ScontoQ4 = Convert.ToDouble(GetDecimalValue(ss.Substring(j, 4), 0, false)) / 100;
            }
            catch
            {
                sconti.ScontoQ4 = 0;
            }
            j += 4;

            try
            {
                sconti.OmaggiQ5 = Convert.ToDouble(GetDecimalValue(ss.Substring(j, 5), 0, false));
            }
            catch
            {
                sconti.OmaggiQ5 = 0;
            }
            j += 5;

            try
            {
                sconti.ScontoQ5 = Convert.ToDouble(GetDecimalValue(ss.Substring(j, 4), 0, false)) / 100;
            }
            catch
            {
                sconti.ScontoQ5 = 0;
            }
            j += 4;

            try
            {
                sconti.OmaggiQ6 = Convert.ToDouble(GetDecimalValue(ss.Substring(j, 5), 0, false));
            }
            catch
            {
                sconti.OmaggiQ6 = 0;
            }
            j += 5;

            try
            {
                sconti.ScontoQ6 = Convert.ToDouble(GetDecimalValue(ss.Substring(j, 4), 0, false)) / 100;
            }
            catch
            {
                sconti.ScontoQ6 = 0;
            }
            j += 4;

            try
            {
                sconti.OmaggiQ7 = Convert.ToDouble(GetDecimalValue(ss.Substring(j, 5), 0, false));
            }
            catch
            {
                sconti.OmaggiQ7 = 0;
            }
            j += 5;

            try
            {
                sconti.ScontoQ7 = Convert.ToDouble(GetDecimalValue(ss.Substring(j, 4), 0, false)) / 100;
            }
            catch
            {
                sconti.ScontoQ7 = 0;
            }
            j += 4;

            // These repeat the defaults set before the profile check; nothing between changed
            // them.
            sconti.Prezzo = 0;
            sconti.Prezzonetto = 0;
            sconti.Flagnetto = "";

            // The goods flag at 134 is optional: lines of 134 characters or fewer leave FlagMerce
            // unassigned.
            if (ss.Length > 134)
                sconti.FlagMerce = ss.Substring(134, 1);

            return sconti;
        }

        /// <summary>
        /// Maps a distributor price-list line to a LISTINO with fixed code "1" and type "1". The
        /// article code comes from 0–14 and the price from 124–133, and every discount and
        /// free-goods field is zeroed.
        /// </summary>
        private static LISTINO F_record_Articoli_DISTR_LIST(string ss)
        {
            // Lines under 15 characters yield null, so the caller gets no record for them.
            if (ss.Length < 15)
                return null;
            LISTINO lista = new LISTINO();
            int j = 0;
            lista.Codice = "1";
            lista.Codicearticolo = SafeTrim(ss.Substring(0, 15).Trim());
            // The price field holds an integer scaled by 10000, e.g. "0000125000" gives 12.5. This
            // conversion has no try/catch, so a line shorter than 134 characters or a non-numeric
            // price throws out of the method.
            lista.Prezzo = Convert.ToDouble(ss.Substring(124, 10).Trim()) / 10000;
            lista.Flagnetto = "";
            lista.Flagscontomerce = "";
            lista.OmaggiQ = 0;
            lista.OmaggiV = 0;
            lista.PrezzoMinimo = 0;
            lista.Prezzonetto = 0;
            lista.ScontoP1 = 0;
            lista.ScontoP2 = 0;
            lista.ScontoP3 = 0;
            lista.ScontoP4 = 0;
            lista.Tipo = "1";

            return lista;
        }

        /// <summary>
        /// Maps a distributor article line to an ARTICOLI: code 0–14, description 15–114,
        /// per-carton quantity 115–119 and group code 121–123. Everything else gets fixed defaults
        /// (carton "CT", standard unit "C", category "01", weights 1).
        /// </summary>
        private static ARTICOLI F_record_Articoli_DISTR_ART(string ss)
        {

            if (ss.Length < 15)
                return null;
            ARTICOLI articolo = new ARTICOLI();
            int j = 0;

            articolo.Codice = SafeTrim(ss.Substring(0, 15).Trim());
            j += 15;

            articolo.Descrizione = SafeTrim(ss.Substring(j, 100).Trim());
            j += 100;

            articolo.QConf = 1;

            articolo.QxCCluster = 1;
            articolo.QxcM = 1;
            // Parsed without try/catch, so a blank or non-numeric quantity field throws to the
            // caller.
            articolo.QxcC = Convert.ToInt32(ss.Substring(j, 5).Trim());
            j += 5;

            articolo.CodSconto1 = "";
            j++;

            // Read by absolute offset 121, which skips the single character at 120.
            articolo.Macroreparto = ss.Substring(121, 3).Trim();
            j++;

            articolo.Accisa = 0;
            articolo.ArticoloPrenotazione = "";
            // The discount article defaults to the article's own code.
            articolo.articolosconto = articolo.Codice;
            articolo.CategoriaBorsellino = "01";
            articolo.CodPromo = "";
            articolo.CodSconto1 = "";
            articolo.MinORd = 0;
            articolo.notaarticolo = "";
            articolo.PesoCartone = 1;
            articolo.PesoPezzo = 1;
            articolo.Reparto = "";
            articolo.FlagDisp = "";
            articolo.scontomerce = "";
            articolo.Sottolinea = "";
            articolo.Sottoreparto = "";
            articolo.Tassa = 0;
            articolo.UM = "";
            articolo.UMStandard = "C";
            articolo.UV1 = "";
            articolo.UV2 = "";
            articolo.DesMin = "CT";
            articolo.descrizione2 = "";
            articolo.DesCluster = "";
            articolo.DesConf = "CT";
            articolo.EAN = "";
            articolo.EANPezzo = "";
            articolo.ettolitri = 0;
            articolo.FlagPeso = "";
            articolo.FlagDisp = "";
            articolo.FlagPesovar = "";
            articolo.FlagPubbl = "";
            articolo.Fornitore = "";
            articolo.IVA = 0;
            articolo.notaarticolo = "";
            articolo.PesoCartone = 1;
            articolo.PesoPezzo = 1;
            articolo.Reparto = "";
            articolo.Sottolinea = "";
            articolo.Sottoreparto = "";
            articolo.Tassa = 0;
            return articolo;
        }


        /// <summary>
        /// Builds a destination row: customer at 0–5 and destination at 6–9, then text blocks of
        /// 70, 30 and 30 characters at 10, 80 and 110; the last two description slots are blank. No
        /// field is guarded, so lines under 140 characters throw.
        /// </summary>
        private static SIADES F_record_Siades(string ss)
        {
            SIADES s = new SIADES();
            int j = 0;

            s.DES_CLI = ss.Substring(j, 6).Trim();
            j = 6;
            s.DES_DES = ss.Substring(j, 4).Trim();
            j += 4;
            s.DES_DES1 = ss.Substring(j, 70).Trim();
            j += 70;
            s.DES_DES2 = ss.Substring(j, 30).Trim();
            j += 30;
            s.DES_DES3 = ss.Substring(j, 30).Trim();
            s.DES_DES4 = "";
            s.DES_DES5 = "";
            return s;
        }

        /// <summary>
        /// Reads an article-to-discount-group link. Lines longer than 28 characters use a
        /// 15-character group at 15–29, and other lines over 10 characters use a 10-character group
        /// at 15–24. Anything else gives null.
        /// </summary>
        private static SIAFILTROSCONTI F_record_SIAFILTROSCONTI(string ss)
        {
            SIAFILTROSCONTI s = new SIAFILTROSCONTI();
            if (ss.Length > 28)
            {
                s.ARTICOLO = ss.Substring(0, 15).Trim();
                s.GRUPPOSCONTO = ss.Substring(15, 15).Trim();
                return s;
            }

            if (ss.Length > 10)
            {
                s.ARTICOLO = ss.Substring(0, 15).Trim();
                s.GRUPPOSCONTO = ss.Substring(15, 10).Trim();
                return s;
            }
            return null;
        }

        /// <summary>
        /// Reads a customer-to-range link with the customer at 0–9 and the range at 10–19; lines of
        /// 10 characters or fewer give null.
        /// </summary>
        private static SIACLIENTIGAMME F_record_SIACLIENTIGAMME(string ss)
        {
            SIACLIENTIGAMME s = new SIACLIENTIGAMME();
            if (ss.Length > 10)
            {
                s.CLIENTE = ss.Substring(0, 10).Trim();
                s.GAMMA = ss.Substring(10, 10).Trim();
                return s;
            }
            return null;
        }

        /// <summary>
        /// Main article parser. It first cleans the line, then reads fields with a running offset
        /// that is reset to absolute positions at several points. The short layout (30-character
        /// description) stops after the EAN with fixed defaults. The full layout continues to
        /// taxes, weights and units, then applies company-specific overrides. Each field is
        /// guarded, so only a line under 15 characters yields null.
        /// </summary>
        private static ARTICOLI F_record_Articoli(string ss)
        {
            string ss2 = "";
            // Replaces each Unicode replacement character (code 65533), which marks bytes that
            // could not be decoded, with a space, so the character count and every later offset
            // stay the same.
            for (int j = 0; j <= ss.Length - 1; j++)
            {
                if ((int)ss[j] != 65533)
                {
                    ss2 += ss[j].ToString();
                }
                else
                {
                    ss2 += " ";
                }

            }
            ss = ss2;
            if (ss.Length < 15)
                return null;

            ARTICOLI articolo = new ARTICOLI();
            int j1 = 0;
            articolo.Categoria = "";
            articolo.LineaStat = "";
            articolo.SottolineaStat = "";

            try
            {
                articolo.Codice = SafeTrim(ss.Substring(j1, 15).Trim());
            }
            catch
            {
                articolo.Codice = "";
            }

            j1 += 15;

            int NumCart = 1;

            if (articolo.Codice == "3121")
                NumCart = 2;

            // Short layout: a 30-character description at 15–44. Full layout: 40 characters at
            // 15–54 plus a second 40-character part at 179–218, joined with a space.
            if (GestioneApplicazione.Cl_Applicazione.VELLAVIA)
            {
                articolo.Descrizione = SafeTrim(ss.Substring(j1, 30).Trim());
                j1 += 30;
            }
            else
            {
                try
                {
                    // Indexing position 209 throws when the line has 209 characters or fewer, so a
                    // line too short for the second description part gets a blank description.
                    int Ox = ss[209].GetHashCode();
                    articolo.Descrizione = SafeTrim(ss.Substring(j1, 40).Trim()) + " " + SafeTrim(ss.Substring(179, 40).Trim()); //aggiungo la seconda parte della descrizione
                    j1 += 40;
                }
                catch
                {
                    articolo.Descrizione = "";
                }

            }
            try
            {
                // The three-character pack quantity is at 55 (45 in the short layout). A blank
                // field throws and becomes 1, and a parsed 0 is also turned into 1, so QConf is
                // not left at 0; one company type forces it to 1.
                articolo.QConf = Convert.ToInt32(ss.Substring(j1, 3));
                if (GestioneApplicazione.Cl_Applicazione.Tipo_Azienda == "VALDATEC")
                    articolo.QConf = 1;
            }
            catch
            {
                articolo.QConf = 1;
            }
            if (articolo.QConf == 0)
                articolo.QConf = 1;
            j1 += 3;
            // Absolute reset: the discount codes start at 61 (51 in the short layout), with
            // CodSconto1 and CodSconto2 taking three characters each.
            if (GestioneApplicazione.Cl_Applicazione.VELLAVIA)
                j1 = 51;
            else
                j1 = 61;

            try
            {
                articolo.CodSconto1 = ss.Substring(j1, 3).Trim();
            }
            catch
            {
                articolo.CodSconto1 = "";
            }
            j1 += 3;
            try
            {
                articolo.CodSconto2 = ss.Substring(j1, 3).Trim();
            }
            catch
            {
                articolo.CodSconto2 = "";
            }
            j1 += 3;

            // The full layout skips three more characters here; its promotion code is read
            // directly at absolute 67–69.
            if (!GestioneApplicazione.Cl_Applicazione.VELLAVIA)
                j1 += 3;

            try
            {
                if (!GestioneApplicazione.Cl_Applicazione.VELLAVIA)
                    articolo.CodPromo = ss.Substring(67, 3).Trim();
            }
            catch
            {
                articolo.CodPromo = "";
            }
            j1 += 3;
            // Level fields start at 60 in the short layout. In the full layout they start at 70
            // for one profile; otherwise j1 stays at 73 from the increments above.
            if (GestioneApplicazione.Cl_Applicazione.VELLAVIA)
                j1 = 60;
            else
                if (GestioneApplicazione.Cl_Applicazione.ALGIDA)
                j1 = 70;

            try
            {
                 // With Sposta_Livello the group takes nine characters, j1 moves 6 plus the 3
                 // below, and Reparto and Sottoreparto are left blank. Otherwise three
                 // three-character fields are read in a row.
                 if (GestioneApplicazione.Cl_Applicazione.Sposta_Livello)
                {
                    articolo.Macroreparto = ss.Substring(j1, 9).Trim();
                    j1 += 6;
                }
                else
                {
                    articolo.Macroreparto = ss.Substring(j1, 3).Trim();
                }
            }
            catch
            {
                articolo.Macroreparto = "";
            }
            j1 += 3;

            try
            {
                if (GestioneApplicazione.Cl_Applicazione.Sposta_Livello)
                {
                    articolo.Reparto = "";
                }
                else
                {
                    articolo.Reparto = ss.Substring(j1, 3).Trim();
                }
            }
            catch
            {
                articolo.Reparto = "";
            }
            j1 += 3;

			try
			{
				if (GestioneApplicazione.Cl_Applicazione.Sposta_Livello)
				{
					articolo.Sottoreparto = "";
				}
				else
				{
					articolo.Sottoreparto = ss.Substring(j1, 3).Trim();
				}
			}
			catch
            {
                articolo.Sottoreparto = "";
            }
            j1 += 3;


            try
            {
                articolo.FlagPubbl = ss.Substring(j1, 1).Trim();
            }
            catch
            {
                articolo.FlagPubbl = "";
            }
            j1 += 1;
            // j1 is reset to 81 (71 in the short layout) for the two-digit VAT code. FlagPubbl is
            // then read again at 83 and overwrites the value just read.
            j1 = 81;
            if (GestioneApplicazione.Cl_Applicazione.VELLAVIA)
                j1 = 71;

            try
            {
                articolo.IVA = Convert.ToInt16(ss.Substring(j1, 2));
            }
            catch
            {
                articolo.IVA = 0;
            }
            j1 += 2;

            try
            {
                articolo.FlagPubbl = ss.Substring(j1, 1).Trim();
            }
            catch
            {
                articolo.FlagPubbl = "";
            }
            j1 += 1;
            // The ten characters skipped here (84–93 in the full layout) hold the hectolitre value
            // and its sign, which are read further down by absolute offset; the EAN follows at
            // 94–106.
            j1 += 10;

            try
            {

                articolo.EAN = ss.Substring(j1, 13).Trim();
            }
            catch
            {
                articolo.EAN = "";
            }
            j1 += 13;
            // The short layout ends here: units, quantities, weights and costs get fixed values,
            // ettolitri ends at 1, and the discount article is the article's own code.
            if (GestioneApplicazione.Cl_Applicazione.VELLAVIA)
            {
                articolo.UM = "PZ";
                articolo.QConf = 1;
                articolo.QxcC = 1;
                articolo.QxcM = 1;
                articolo.UMStandard = "U";
                articolo.PesoCartone = 0;
                articolo.PesoPezzo = 0;
                articolo.FlagPeso = "";
                articolo.ettolitri = 0;
                articolo.FlagDisp = "";
                articolo.Fornitore = "";
                articolo.Tassa = 0;
                articolo.Accisa = 0;
                articolo.CONAI = 0;
                articolo.Contrassegno = 0;
                articolo.costo = 0;
                articolo.DesConf = "CT";
                articolo.DesMin = "PZ";
                articolo.articolosconto = articolo.Codice;
                articolo.MinORd = 0;
                articolo.ettolitri = 1;
                return articolo;
            }
            // Full layout: four amounts at 115–127, 128–140, 141–153 and 154–163, each read with
            // four decimals and divided by 10000.
            j1 = 115;

            try
            {
                articolo.Tassa = Convert.ToDouble(GetDecimalValue(ss.Substring(j1, 13), 4, true)) / 10000;
            }
            catch
            {
                articolo.Tassa = 0;
            }
            j1 += 13;

            try
            {
                articolo.Accisa = Convert.ToDouble(GetDecimalValue(ss.Substring(j1, 13), 4, true)) / 10000;
            }
            catch
            {
                articolo.Accisa = 0;
            }
            j1 += 13;
            try
            {
                articolo.Contrassegno = Convert.ToDouble(GetDecimalValue(ss.Substring(j1, 13), 4, true)) / 10000;
            }
            catch
            {
                articolo.Contrassegno = 0;
            }
            j1 += 13;
            try
            {
                articolo.CONAI = Convert.ToDouble(GetDecimalValue(ss.Substring(j1, 10), 4, true)) / 10000;
            }
            catch
            {
                articolo.CONAI = 0;
            }
            j1 += 10;


            try
            {
                // The unit is at 164–165; under one profile, for all but one company, it is forced
                // to "SC". The two-character slots at 166 and 168 are skipped, and UV1 and UV2
                // stay blank.
                articolo.UM = ss.Substring(j1, 2).Trim();
                if (GestioneApplicazione.Cl_Applicazione.ALGIDA && GestioneApplicazione.Cl_Applicazione.Societa.ToUpper().IndexOf("RUGIADA") < 0)
                    articolo.UM = "SC";
            }
            catch
            {
                articolo.UM = "";
            }
            j1 += 2;
            articolo.UV1 = "";
            j1 += 2;
            articolo.UV2 = "";
            j1 += 2;


            try
            {
                // The piece EAN is at 170–182; j1 is then reset to 219 for the weights.
                articolo.EANPezzo = ss.Substring(j1, 13).Trim();
            }
            catch
            {
                articolo.EANPezzo = "";
            }

            j1 += 13;


            j1 = 219;
            try
            {
                // Piece weight is seven characters read with three decimals and divided by 1000; a
                // 0 or an unreadable value becomes 1.
                articolo.PesoPezzo = Convert.ToDouble(GetDecimalValue(ss.Substring(j1, 7), 3, false)) / 1000;
            }
            catch
            {
                articolo.PesoPezzo = 0;
            }

            if (articolo.PesoPezzo == 0)
                articolo.PesoPezzo = 1;
            j1 += 7;

            try
            {
                // Carton weight is at 226–231 with two decimals and no further division, and an
                // unreadable value gives 0, not 1. Then 20 characters are skipped, so QxcC starts
                // at 252.
                articolo.PesoCartone = Convert.ToDouble(GetDecimalValue(ss.Substring(j1, 6), 2, false));
            }
            catch
            {
                articolo.PesoCartone = 0;
            }

            j1 += 6;
            j1 += 20;

            try
            {
                // QxcC is at 252–255 and QxcM at 256–258, and a failed read of either gives 1.
                // Under one profile QxcC is forced to 1 unless a particular company match or flag
                // holds.
                articolo.QxcC = Convert.ToInt32(GetDecimalValue(ss.Substring(j1, 4), 0, false));
                if (GestioneApplicazione.Cl_Applicazione.ALGIDA && GestioneApplicazione.Cl_Applicazione.Societa.ToUpper().IndexOf("BIANCHI LUCA") < 0 && !GestioneApplicazione.Cl_Applicazione.REGGIANA)
                    articolo.QxcC = 1;
            }
            catch
            {
                articolo.QxcC = 1;
            }
            j1 += 4;
            try
            {
                articolo.QxcM = Convert.ToInt32(GetDecimalValue(ss.Substring(j1, 3), 0, false));
                if (GestioneApplicazione.Cl_Applicazione.Tipo_Azienda == "VALDATEC")
                    articolo.QxcM = 1;
            }
            catch { articolo.QxcM = 1; }
            j1 += 3;


            try
            {
                // Two characters at 259–260; they are re-read further down by absolute offset,
                // where a blank value becomes "01".
                articolo.CategoriaBorsellino = ss.Substring(j1, 2).Trim();
            }
            catch
            {
                articolo.CategoriaBorsellino = "";
            }
            j1 += 2;

            j1 += 1;
            j1 += 1;

            try
            {
                // After two skipped characters come supplier 263–272, Sottolinea 273–276, DesConf
                // 277–278, DesMin 279–280, MinORd 281–285 and DesCluster 286–287. A failed read of
                // DesConf, DesMin or DesCluster leaves that field unassigned.
                articolo.Fornitore = SafeTrim(ss.Substring(j1, 10).Trim());
            }
            catch
            {
                articolo.Fornitore = "";
            }
            j1 += 10;

            try
            {
                articolo.Sottolinea = SafeTrim(ss.Substring(j1, 4).Trim());
            }
            catch
            {
                articolo.Sottolinea = "";
            }
            j1 += 4;

            try
            {
                articolo.DesConf = SafeTrim(ss.Substring(j1, 2).Trim());
                // Under this profile the carton and minimum descriptions are fixed to "SC" and
                // "PZ" whatever the line holds.
                if (GestioneApplicazione.Cl_Applicazione.ALGIDA)
                    articolo.DesConf = "SC";
            }
            catch
            {
            }
            j1 += 2;

            try
            {
                articolo.DesMin = SafeTrim(ss.Substring(j1, 2).Trim());
                if (GestioneApplicazione.Cl_Applicazione.ALGIDA)
                    articolo.DesMin = "PZ";
            }
            catch
            {
            }
            j1 += 2;

            try
            {
                articolo.MinORd = Convert.ToInt32(GetDecimalValue(ss.Substring(j1, 5), 0, false));
            }
            catch
            {
                // An unreadable minimum order becomes 1, while a parsed 0 is kept.
                articolo.MinORd = 1;
            }
            j1 += 5;

            try
            {
                articolo.DesCluster = SafeTrim(ss.Substring(j1, 2)).Trim();
            }
            catch
            {
            }
            j1 += 2;
            // Absolute reset to 291: the weight flag is at 291, the variable-weight flag at 292
            // and the standard unit at 293.
            j1 = 291;

            try
            {
                articolo.FlagPeso = ss.Substring(j1, 1).Trim();
            }
            catch
            {
            }
            j1 += 1;


            try
            {
                articolo.FlagPesovar = ss.Substring(j1, 1).Trim();
            }
            catch
            {
            }
            j1 += 1;


            try
            {
                articolo.UMStandard = SafeTrim(ss.Substring(293, 1)).Trim();
            }
            catch
            {
            }
            j1 += 1;

            articolo.descrizione2 = "";
            try
            {
                // Read by absolute offset 349, the same position where the discount article below
                // begins.
                articolo.scontomerce = ss.Substring(349, 1).Trim();
            }
            catch
            {
                articolo.scontomerce = "";
            }
            j1 += 1;
            try
            {
                // Nine characters at 84–92 are converted directly, and a "-" at 93 negates them;
                // e.g. "000012500" followed by "-" gives -12500.
                articolo.ettolitri = Convert.ToDouble(ss.Substring(84, 9));
                if (ss.Substring(93, 1) == "-")
                    articolo.ettolitri = -articolo.ettolitri;
            }
            catch
            {
                articolo.ettolitri = 0;
            }
            j1 += 8;


            articolo.articolosconto = articolo.Codice;
            try
            {
                // Fifteen characters at 349–363. A blank value, or a line too short to reach them,
                // keeps the article's own code set just above.
                articolo.articolosconto = ss.Substring(349, 15).Trim();

                if (articolo.articolosconto.Trim() == "")
                    articolo.articolosconto = articolo.Codice;
            }
            catch
            {
            }
            j1 += 15;

            try
            {
                articolo.notaarticolo = "";
            }
            catch
            {
            }
            try
            {
                // Cost is ten characters at 649–658, read with three decimals and divided by 1000;
                // lines too short for it give 0.
                articolo.costo = Convert.ToDouble(GetDecimalValue(ss.Substring(649, 10), 3, true)) / 1000;
            }
            catch
            {
                articolo.costo = 0;
            }
            j1 += 4;

            // Fields past position 259 are read only when the line is long enough. These are the
            // booking flag at 330, category 259–260 again and, with one more profile flag, three
            // statistical codes of four characters at 331, 335 and 339.
            articolo.ArticoloPrenotazione = ss.Length > 330 ? ss.Substring(330, 1) : "";
            if (ss.Length > 259)
               articolo.CategoriaBorsellino = ss.Substring(259, 2).Trim();
            if (articolo.CategoriaBorsellino.Trim() == "") articolo.CategoriaBorsellino = "01";
            if (articolo.CategoriaBorsellino == "")
                articolo.CategoriaBorsellino = "01";
            if (GestioneApplicazione.Cl_Applicazione.Brabero && ss.Length >= 343)
            {
                articolo.Categoria = ss.Substring(331, 4).Trim();
                articolo.LineaStat = ss.Substring(335, 4).Trim();
                articolo.SottolineaStat = ss.Substring(339, 4).Trim();
                
            }

            // Company-specific overrides follow in order, so a later block can overwrite an
            // earlier one. For one company under this profile with lines over 880 characters, the
            // two level codes come from ten-character fields at 868 and 878.
            if (GestioneApplicazione.Cl_Applicazione.ALGIDA && GestioneApplicazione.Cl_Applicazione.Societa.ToUpper().IndexOf("RUGIADA") >= 0 && ss.Length > 880)
            {
                articolo.Macroreparto = ss.Substring(868, 10).Trim();
                articolo.Reparto = ss.Substring(878, 10).Trim();
                articolo.Sottoreparto = "";
            }

            // Under this profile, unless a particular company match or flag holds, the pack
            // quantity moves into ettolitri and QConf becomes 1. The discount-goods flag comes
            // from 867 and CodSconto1 copies Reparto. For example, QConf 12 gives ettolitri 12 and
            // QConf 1.
            if (GestioneApplicazione.Cl_Applicazione.ALGIDA && ss.Length > 867 && GestioneApplicazione.Cl_Applicazione.Societa.ToUpper().IndexOf("BIANCHI LUCA") < 0 && !GestioneApplicazione.Cl_Applicazione.REGGIANA)
            {
                articolo.ettolitri = articolo.QConf;
                articolo.QConf = 1;
                articolo.scontomerce = ss.Substring(867, 1);
                articolo.CodSconto1 = articolo.Reparto;
                if (GestioneApplicazione.Cl_Applicazione.Societa.ToUpper().IndexOf("RUGIADA") >= 0)
                    if (articolo.Macroreparto.Trim() == "") articolo.Macroreparto = articolo.Reparto;
                if (GestioneApplicazione.Cl_Applicazione.Societa.ToUpper().IndexOf("RUGIADA") >= 0)
                    articolo.UM = ss.Substring(277, 2);
            }

            // For one company or flag, ettolitri also takes QConf and the unit is re-read at
            // 164–165 without trimming.
            if (GestioneApplicazione.Cl_Applicazione.Societa.ToUpper().IndexOf("BIANCHI LUCA") >= 0 || GestioneApplicazione.Cl_Applicazione.REGGIANA)
            {
                articolo.ettolitri = articolo.QConf;
                articolo.UM = ss.Substring(164, 2);

                
            }


            // For one company with lines over 672 characters, the piece EAN is replaced by eight
            // characters at 667–674.
            if (GestioneApplicazione.Cl_Applicazione.Societa.ToUpper().IndexOf("DE GIORGI") >= 0 && ss.Length > 672)
            {
                articolo.EANPezzo = ss.Substring(667, 8).Trim();
            }
            return articolo;
        }
    }
}
