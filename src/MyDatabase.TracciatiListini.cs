/*
 * Turns fixed-width text lines into SIAPRIG, LISTINO and CANVASSD records. Each parser keeps a
 * running offset, iinizio. It cuts each field with Substring at that offset and then moves the
 * offset on by the field's width. Some fields sit at absolute positions instead. The layout
 * depends on flags in GestioneApplicazione.Cl_Applicazione: VELLAVIA, Tipo_Azienda, Decimali and
 * Gestione4decimali. The detail parser also fills descriptions and header values from lists the
 * caller passes in. The methods are static and share no state, and they call the GetDateValue and
 * GetDecimalValue helpers of this partial class.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using C1.C1Zip;
using SQLite;

namespace IxteNia
{
    partial class MyDatabase
    {
        /// <summary>
        /// Builds a SIAPRIG from one line laid out as follows: Tipo at 0, Cliente at 1, Gruppo at
        /// 11, Sottogruppo at 21, Articolo at 31 (15 chars), Categoria1-3 at 46, 56 and 66, the two
        /// dates at 76 and 84, and Sconto at 92. A line shorter than 96 characters throws
        /// ArgumentOutOfRangeException. Nothing is caught here, so any bad field aborts the whole
        /// record and the exception reaches the caller.
        /// </summary>
        private static SIAPRIG F_record_Siaprig(string ss)
        {
            int iinizio = 0;
            SIAPRIG my_rec = new SIAPRIG();
            // ID + progressivo + posizione 11
            my_rec.Tipo = ss.Substring(0, 1);
            iinizio = iinizio + 1;
            // ID + progressivo + posizione 12
            my_rec.Cliente = ss.Substring(iinizio, 10).Trim();
            // A blank code field is stored as "*", never as an empty string; the same rule applies
            // to every code field below.
            if (my_rec.Cliente == "") { my_rec.Cliente = "*"; }
            iinizio = iinizio + 10;
            // ID + progressivo + posizione 22
            my_rec.Gruppo = ss.Substring(iinizio, 10).Trim();
            if (my_rec.Gruppo == "") { my_rec.Gruppo = "*"; }
            iinizio = iinizio + 10;
            // ID + progressivo + posizione 32
            my_rec.Sottogruppo = ss.Substring(iinizio, 10).Trim();
            if (my_rec.Sottogruppo == "") { my_rec.Sottogruppo = "*"; }
            iinizio = iinizio + 10;
            // ID + progressivo + posizione 42
            my_rec.Articolo = ss.Substring(iinizio, 15).Trim();
            if (my_rec.Articolo == "") { my_rec.Articolo = "*"; }
            iinizio = iinizio + 15;
            // ID + progressivo + posizione 57
            my_rec.Categoria1 = ss.Substring(iinizio, 10).Trim();
            if (my_rec.Categoria1 == "") { my_rec.Categoria1 = "*"; }
            iinizio = iinizio + 10;
            // ID + progressivo + posizione 67
            my_rec.Categoria2 = ss.Substring(iinizio, 10).Trim();
            if (my_rec.Categoria2 == "") { my_rec.Categoria2 = "*"; }
            iinizio = iinizio + 10;
            // ID + progressivo + posizione 77
            my_rec.Categoria3 = ss.Substring(iinizio, 10).Trim();
            if (my_rec.Categoria3 == "") { my_rec.Categoria3 = "*"; }
            iinizio = iinizio + 10;
            // ID + progressivo + posizione 87
            my_rec.Data_Inizio = Convert.ToDateTime(GetDateValue(ss.Substring(iinizio, 8).Trim(), false));
            iinizio = iinizio + 8;
            // ID + progressivo + posizione 95
            my_rec.Data_Fine = Convert.ToDateTime(GetDateValue(ss.Substring(iinizio, 8).Trim(), false));
            iinizio = iinizio + 8;
            // ID + progressivo + posizione 103
            my_rec.Sconto = Convert.ToDouble(ss.Substring(iinizio, 4).Trim()) / 100;
            iinizio = iinizio + 4;
            // ID + progressivo + posizione 107

            return my_rec;
        }
        /// <summary>
        /// Builds a LISTINO row. The fields are Tipo, then Codice (variable width), a 15-character
        /// article code, a 6-character price and four 4-character discounts. Every numeric field
        /// has its own try/catch, so a short or malformed line still gives a record with zeros in
        /// the failed fields. Past the discounts, the layout depends on VELLAVIA and on absolute
        /// offsets.
        /// </summary>
        private static LISTINO F_record_Listini(string ss)
        {
            int iinizio = 0;
            LISTINO my_rec = new LISTINO();
            // ID + progressivo + posizione 11
            my_rec.Tipo = ss.Substring(iinizio, 1).Trim();
            iinizio = iinizio + 1;
            // ID + progressivo + posizione 12
            int nuservalore;
            nuservalore = 8;
            // The Codice width is 10 when Tipo_Azienda is "MARCHI", whatever VELLAVIA says;
            // otherwise it is 6 under VELLAVIA and 8 otherwise. The width moves every later offset
            // that is relative, e.g. with width 8 the article code starts at 9 and the price at
            // 24.
            if (GestioneApplicazione.Cl_Applicazione.VELLAVIA == true) { nuservalore = 6; }
            if (GestioneApplicazione.Cl_Applicazione.Tipo_Azienda == "MARCHI")
            {
                my_rec.Codice = ss.Substring(iinizio, 10).Trim();
                iinizio = iinizio + 10;
            }
            else
            {
                my_rec.Codice = ss.Substring(iinizio, nuservalore).Trim();
                iinizio = iinizio + nuservalore;
            }
            // ID + progressivo + posizione 15
            my_rec.Codicearticolo = ss.Substring(iinizio, 15).Trim();
            iinizio = iinizio + 15;
            // ID + progressivo + posizione 30
            try
            {
                // The 6-character price is always read with GetDecimalValue(..., 2, ...), but the
                // divisor follows Decimali. If GetDecimalValue yields 1250, Prezzo is 1.25 when
                // Decimali is 3 and 12.5 otherwise.
                if (GestioneApplicazione.Cl_Applicazione.Decimali == 3)
                {
                    my_rec.Prezzo = Convert.ToDouble(GetDecimalValue(ss.Substring(iinizio, 6), 2, false)) / 1000;
                }
                else
                {
                    my_rec.Prezzo = Convert.ToDouble(GetDecimalValue(ss.Substring(iinizio, 6), 2, false)) / 100;
                }
            }
            catch
            {
                // Any failure, whether the line is too short or the digits can't be read, leaves
                // the price at 0 instead of aborting the record.
                my_rec.Prezzo = 0;
            }
            // With four-decimal handling on, Prezzo is replaced by a 14-character field at
            // absolute offset 97, divided by 10000. If that read fails, Prezzo becomes 0 even when
            // the 6-character price above parsed correctly.
            if (GestioneApplicazione.Cl_Applicazione.Gestione4decimali == true)
            {
                try
                {
                    my_rec.Prezzo = Convert.ToDouble(GetDecimalValue(ss.Substring(97, 14), 10, false)) / 10000;
                }
                catch { my_rec.Prezzo = 0; }
            }
            // fine del record
            iinizio = iinizio + 6;
            // ID + progressivo + posizione 36
            try
            {
                // ID + progressivo + posizione 36
                my_rec.ScontoP1 = Convert.ToDouble(GetDecimalValue(ss.Substring(iinizio, 4), 2, false)) / 100;
            }
            catch
            {
                my_rec.ScontoP1 = 0;
            }
            iinizio = iinizio + 4;
            // ID + progressivo + posizione 40
            try
            {
                // ID + progressivo + posizione 40
                my_rec.ScontoP2 = Convert.ToDouble(GetDecimalValue(ss.Substring(iinizio, 4), 2, false)) / 100;
            }
            catch
            {
                my_rec.ScontoP2 = 0;
            }
            iinizio = iinizio + 4;
            // ID + progressivo + posizione 44
            try
            {
                // ID + progressivo + posizione 44
                my_rec.ScontoP3 = Convert.ToDouble(GetDecimalValue(ss.Substring(iinizio, 4), 2, false)) / 100;
            }
            catch
            {
                my_rec.ScontoP3 = 0;
            }
            iinizio = iinizio + 4;
            // ID + progressivo + posizione 48
            try
            {
                // ID + progressivo + posizione 48
                my_rec.ScontoP4 = Convert.ToDouble(GetDecimalValue(ss.Substring(iinizio, 4), 2, false)) / 100;
            }
            catch
            {
                my_rec.ScontoP4 = 0;
            }
            iinizio = iinizio + 4;
            // ID + progressivo + posizione 52
            if (GestioneApplicazione.Cl_Applicazione.VELLAVIA == true)
            {
                my_rec.OmaggiV = 0;
                my_rec.OmaggiQ = 0;
                my_rec.PrezzoMinimo = 0;
                my_rec.Flagnetto = "";
                my_rec.Flagscontomerce = "";
                return my_rec;
            }
            // Eight characters, 5 and then 3, are skipped without being read. With an 8-character
            // Codice, OmaggiV then starts at 54 and OmaggiQ at 60.
            iinizio = iinizio + 5;
            // ID + progressivo + posizione 57
            iinizio = iinizio + 3;
            // ID + progressivo + posizione 60
            // controllo se ci sono i valori 
            try
            {
                // ID + progressivo + posizione 60
                my_rec.OmaggiV = Convert.ToDouble(GetDecimalValue(ss.Substring(iinizio, 6), 0, false));
            }
            catch
            {
                my_rec.OmaggiV = 0;
            }
            // fine del record
            iinizio = iinizio + 6;
            // ID + progressivo + posizione 66
            try
            {
                // ID + progressivo + posizione 66
                my_rec.OmaggiQ = Convert.ToDouble(GetDecimalValue(ss.Substring(iinizio, 3), 0, false));
            }
            catch
            {
                my_rec.OmaggiQ = 0;
            }
            // fine del record
            iinizio = iinizio + 3;
            // ID + progressivo + posizione 69
            iinizio = 82;
            // ID + progressivo + posizione 83
            try
            {
                // PrezzoMinimo follows the same Decimali scaling as Prezzo.
                if (GestioneApplicazione.Cl_Applicazione.Decimali == 3)
                {
                    my_rec.PrezzoMinimo = Convert.ToDouble(GetDecimalValue(ss.Substring(iinizio, 6), 2, false)) / 1000;
                }
                else
                {
                    my_rec.PrezzoMinimo = Convert.ToDouble(GetDecimalValue(ss.Substring(iinizio, 6), 2, false)) / 100;
                }
            }
            catch
            {
                my_rec.PrezzoMinimo = 0;
            }
            // This mirrors the four-decimal price override, reading 14 characters at absolute
            // offset 111. A line shorter than 125 characters sets PrezzoMinimo to 0.
            if (GestioneApplicazione.Cl_Applicazione.Gestione4decimali == true)
            {
                try
                {
                    my_rec.PrezzoMinimo = Convert.ToDouble(GetDecimalValue(ss.Substring(111, 14), 10, false)) / 10000;
                }
                catch
                {
                    my_rec.PrezzoMinimo = 0;
                }
            }
            // fine del record
            iinizio = iinizio + 6;
            // ID + progressivo + posizione 89
            try
            {
                my_rec.Flagnetto = ss.Substring(iinizio, 1).Trim();
            }
            catch
            {
                my_rec.Flagnetto = "";
            }
            iinizio = iinizio + 1;
            // Prezzonetto is never read from the line; on this path it is always 0.
            my_rec.Prezzonetto = 0;
            // ID + progressivo + posizione 91
            try
            {
                // ID + progressivo + posizione 90
                my_rec.Flagscontomerce = "N";
                // Flagscontomerce comes from absolute position 89: "1" or "2" gives "S", and any
                // other value, including blank or a line too short to reach it, gives "N".
                if (ss.Substring(89, 1).Trim() == "1" || ss.Substring(89, 1).Trim() == "2")
                {
                    my_rec.Flagscontomerce = "S";
                }
            }
            catch
            {
                my_rec.Flagscontomerce = "N";
            }
            iinizio = iinizio + 1;
            return my_rec;
        }

        /// <summary>
        /// Builds a CANVASSD detail row from one line. When the company is not VALDATEC the offsets
        /// are: ID 0-9 (kept untrimmed), PROGRESSIVO 10, riga 11-20, Grupposconto 21-22, Articolo
        /// 23-37, qtaminima 38-42, sconto 43-47, Fornitore 48-57, Sottolinea 58-61,
        /// Gruppopromozione 62-64, Prezzo2 65-72, sconto2 73-77 and FlagTiposco 78. For VALDATEC
        /// every field after riga moves one place left. The row is then enriched from lstabelle,
        /// lsarticoli and the matching CANVASSM header.
        /// </summary>
        private static CANVASSD F_record_Dettagliocanvass(string ss, string stipo, List<CANVASSM> lstescanvass, List<ARTICOLI> lsarticoli, List<TABELLE> lstabelle, string scodicearticolo)
        {
            int iinizio = 0;
            CANVASSD my_rec = new CANVASSD();
            //DETTAGLIO
            // ID + progressivo + posizione 1
            my_rec.ID = ss.Substring(0, 10);
            iinizio = iinizio + 10;
            // ID + progressivo + posizione 11
            my_rec.PROGRESSIVO = ss.Substring(iinizio, 1);
            iinizio = iinizio + 1;
            // ID + progressivo + posizione 12
            my_rec.riga = Convert.ToInt32(ss.Substring(iinizio, 10));
            iinizio = iinizio + 10;
            // ID + progressivo + posizione 22
            my_rec.Grupposconto = ss.Substring(iinizio, 2).Trim();
            //Se Valdatec il gruppo sconto è di 1 carattere 
            if (GestioneApplicazione.Cl_Applicazione.Tipo_Azienda == "VALDATEC")
            {
                my_rec.Grupposconto = "";
                iinizio = iinizio + 1;
            }
            else
            {
                iinizio = iinizio + 2;
            }
            // ID + progressivo + posizione 24
            my_rec.Flag = stipo;
            // Articolo
            // ID + progressivo + posizione 25
            if (scodicearticolo == "")
            {
                my_rec.Articolo = ss.Substring(iinizio, 15).Trim();
            }
            else
            {
                my_rec.Articolo = scodicearticolo;
            }
            iinizio = iinizio + 15;
            // ID + progressivo + posizione 40
            //quantità minima se esiste solo alla prima riga se solo articolo 
            my_rec.qtaminima = 0;
            if (scodicearticolo == "")
            {
                try
                {
                    my_rec.qtaminima = Convert.ToDouble(ss.Substring(iinizio, 5));
                }
                catch { }
            }
            iinizio = iinizio + 5;
            // ID + progressivo + posizione 45
            try
            {
                // The numeric fields from here on have empty catch blocks, so a value that fails
                // to parse keeps whatever the new CANVASSD object held. sconto has two implied
                // decimals: "01500" gives 15.
                my_rec.sconto = Convert.ToDouble(ss.Substring(iinizio, 5)) / 100;
            }
            catch
            {
            }
            iinizio = iinizio + 5;
            // ID + progressivo + posizione 50
            my_rec.Fornitore = ss.Substring(iinizio, 10).Trim();
            iinizio = iinizio + 10;
            // ID + progressivo + posizione 60
            my_rec.Sottolinea = ss.Substring(iinizio, 4).Trim();
            iinizio = iinizio + 4;
            // ID + progressivo + posizione 64
            my_rec.Gruppopromozione = ss.Substring(iinizio, 3).Trim();
            iinizio = iinizio + 3;
            // For VALDATEC the promotion group is cleared after it has been read, so it never
            // drives the description below.
            if (GestioneApplicazione.Cl_Applicazione.Tipo_Azienda == "VALDATEC")
            {
                my_rec.Gruppopromozione = "";
            }
            // ID + progressivo + posizione 70
            try
            {
                // Prezzo2 has 8 characters with two implied decimals, e.g. "00001999" gives 19.99.
                my_rec.Prezzo2 = Convert.ToDouble(ss.Substring(iinizio, 8).Trim()) / 100;
            }
            catch { }
            iinizio = iinizio + 8;
            // ID + progressivo + posizione 74
            try
            {
                my_rec.sconto2 = Convert.ToDouble(ss.Substring(iinizio, 5).Trim()) / 100;
            }
            catch {; }
            iinizio = iinizio + 5;
            // ID + progressivo + posizione 79
            my_rec.FlagTiposco = ss.Substring(iinizio, 1);
            my_rec.Ok = "";
            // With four-decimal handling on, Prezzo2 is read again from the 14 characters just
            // after FlagTiposco and divided by 10000. If that read fails, the 8-character value is
            // kept.
            if (GestioneApplicazione.Cl_Applicazione.Gestione4decimali == true)
            {
                try
                {
                    my_rec.Prezzo2 = Convert.ToDouble(ss.Substring(iinizio + 1, 14).Trim()) / 10000;
                }
                catch { }
            }
            // fine del record
            my_rec.Flag1 = "";
            my_rec.Flag2 = "";
            my_rec.Flag3 = "";
            my_rec.Flag4 = "";
            my_rec.Flag5 = "";
            my_rec.Flag6 = "";
            my_rec.Flag7 = "";
            my_rec.Flag8 = "";
            //ricerche di decodifica
            my_rec.Descrizionegruppo = "";
            // Sottolinea comes from Substring(...).Trim(), so the ?? "" only keeps the comparisons
            // below well defined.
            my_rec.Sottolinea = my_rec.Sottolinea ?? "";
            my_rec.qtaord = 0;
            my_rec.qtaordkg = 0;
            // Rows with no article get a group description. The first non-empty field wins, in
            // this order: Grupposconto, then Fornitore, then Sottolinea, then Gruppopromozione.
            // The last three also set Grupposconto to "**".
            if (my_rec.Articolo == "")
            {
                if (my_rec.Grupposconto != "")
                {
                    // The first TABELLE entry of type "SCO" with this code supplies the text. If
                    // none exists, or its description is blank, a fixed label is used instead.
                    if (lstabelle.Where(aa => aa.TIPO == "SCO" && aa.CODICE == my_rec.Grupposconto).Count() > 0)
                    {
                        if (lstabelle.Where(aa => aa.TIPO == "SCO" && aa.CODICE == my_rec.Grupposconto).First() != null)
                        {
                            my_rec.Descrizionegruppo = lstabelle.Where(aa => aa.TIPO == "SCO" && aa.CODICE == my_rec.Grupposconto).First().DESCRIZIONE;
                        }
                    }
                    if (my_rec.Descrizionegruppo.Trim() == "") { my_rec.Descrizionegruppo = "ARTICOLI DEL GRUPPO SCONTO"; }
                }
                else if (my_rec.Fornitore != "")
                {
                    my_rec.Grupposconto = "**";
                    my_rec.Descrizionegruppo = "PROMO PER FORNITORE";
                }
                else if (my_rec.Sottolinea != "")
                {
                    my_rec.Grupposconto = "**";
                    // A matching "LIN" entry supplies the description as it is, even if blank. The
                    // fixed label with the code appended is used only when no entry exists.
                    if (lstabelle.Where(aa => aa.TIPO == "LIN" && aa.CODICE == my_rec.Sottolinea).Count() > 0)
                    {
                        if (lstabelle.Where(aa => aa.TIPO == "LIN" && aa.CODICE == my_rec.Sottolinea).First() != null)
                        {
                            my_rec.Descrizionegruppo = lstabelle.Where(aa => aa.TIPO == "LIN" && aa.CODICE == my_rec.Sottolinea).First().DESCRIZIONE;
                        }
                    }
                    else { my_rec.Descrizionegruppo = "ARTICOLI DELLA SOTTOLINEA " + my_rec.Sottolinea; }
                }
                else if (my_rec.Gruppopromozione != "")
                {
                    my_rec.Grupposconto = "**";
                    my_rec.Descrizionegruppo = "ARTICOLI DELLA PROMOZIONE " + my_rec.Gruppopromozione;
                }
            }
            else
            {
                // The first article whose Codice equals the trimmed code supplies the description,
                // the variable-weight flag and the discount codes. An unknown article leaves these
                // fields unset.
                if (lsarticoli.Where(aa => aa.Codice == my_rec.Articolo.Trim()).Count() > 0)
                {
                    my_rec.Descrizionearticolo = lsarticoli.Where(aa => aa.Codice == my_rec.Articolo.Trim()).First().Descrizione;
                    my_rec.FlagPesovar = lsarticoli.Where(aa => aa.Codice == my_rec.Articolo.Trim()).First().FlagPesovar;
                    my_rec.articolosconto = lsarticoli.Where(aa => aa.Codice == my_rec.Articolo.Trim()).First().articolosconto;
                    my_rec.CodSconto1 = lsarticoli.Where(aa => aa.Codice == my_rec.Articolo.Trim()).First().CodSconto1;
                    my_rec.CodSconto2 = lsarticoli.Where(aa => aa.Codice == my_rec.Articolo.Trim()).First().CodSconto2;
                }
            }

            // These defaults describe a row with no matching header: open-ended dates (MinValue to
            // MaxValue), Tutti set to "S" and empty strings everywhere else.
            my_rec.Dal_tes = DateTime.MinValue;
            my_rec.Al_tes = DateTime.MaxValue;
            my_rec.Tutti_tes = "S";
            my_rec.Canale_tes = "";
            my_rec.Filiale_tes = "";
            my_rec.Agente_tes = "";
            my_rec.Tipocliente_tes = "";
            my_rec.Cliente_tes = "";
            my_rec.Soglia_tes = 0;
            my_rec.Tiposconto_tes = "";
            my_rec.Ok_tes = "";
            my_rec.Obbligatorio_tes = "";
            my_rec.Sottocanale_tes = "";
            my_rec.Tipologia_tes = "";
            my_rec.Flag1_tes = "";
            my_rec.Flag2_tes = "";
            my_rec.Flag3_tes = "";
            my_rec.Flag4_tes = "";
            my_rec.Flag5_tes = "";
            my_rec.Flag6_tes = "";
            my_rec.Flag7_tes = "";
            my_rec.Flag8_tes = "";
            my_rec.Descrizionecanale_tes = "";
            my_rec.Nomeagente_tes = "";
            my_rec.Nomecliente_tes = "";
            my_rec.Filiale2_tes = "";
            my_rec.Listino_tes = "";

            // The header is matched on ID and PROGRESSIVO and the first match is taken. ID is
            // compared untrimmed, so the header's ID must carry the same padding as the
            // 10-character slice.
            if (lstescanvass.Where(ee => ee.ID == my_rec.ID && ee.PROGRESSIVO == my_rec.PROGRESSIVO).Count() > 0)
            {
                my_rec.Dal_tes = lstescanvass.Where(ee => ee.ID == my_rec.ID && ee.PROGRESSIVO == my_rec.PROGRESSIVO).First().Dal;
                my_rec.Al_tes = lstescanvass.Where(ee => ee.ID == my_rec.ID && ee.PROGRESSIVO == my_rec.PROGRESSIVO).First().Al;
                my_rec.Tutti_tes = lstescanvass.Where(ee => ee.ID == my_rec.ID && ee.PROGRESSIVO == my_rec.PROGRESSIVO).First().Tutti;
                my_rec.Canale_tes = lstescanvass.Where(ee => ee.ID == my_rec.ID && ee.PROGRESSIVO == my_rec.PROGRESSIVO).First().Canale;
                my_rec.Filiale_tes = lstescanvass.Where(ee => ee.ID == my_rec.ID && ee.PROGRESSIVO == my_rec.PROGRESSIVO).First().Filiale;
                my_rec.Agente_tes = lstescanvass.Where(ee => ee.ID == my_rec.ID && ee.PROGRESSIVO == my_rec.PROGRESSIVO).First().Agente;
                my_rec.Tipocliente_tes = lstescanvass.Where(ee => ee.ID == my_rec.ID && ee.PROGRESSIVO == my_rec.PROGRESSIVO).First().Tipocliente;
                my_rec.Cliente_tes = lstescanvass.Where(ee => ee.ID == my_rec.ID && ee.PROGRESSIVO == my_rec.PROGRESSIVO).First().Cliente;
                my_rec.Soglia_tes = lstescanvass.Where(ee => ee.ID == my_rec.ID && ee.PROGRESSIVO == my_rec.PROGRESSIVO).First().Soglia;
                my_rec.Tiposconto_tes = lstescanvass.Where(ee => ee.ID == my_rec.ID && ee.PROGRESSIVO == my_rec.PROGRESSIVO).First().Tiposconto;
                my_rec.Ok_tes = lstescanvass.Where(ee => ee.ID == my_rec.ID && ee.PROGRESSIVO == my_rec.PROGRESSIVO).First().Ok;
                my_rec.Obbligatorio_tes = lstescanvass.Where(ee => ee.ID == my_rec.ID && ee.PROGRESSIVO == my_rec.PROGRESSIVO).First().Obbligatorio;
                my_rec.Sottocanale_tes = lstescanvass.Where(ee => ee.ID == my_rec.ID && ee.PROGRESSIVO == my_rec.PROGRESSIVO).First().Sottocanale;
                my_rec.Tipologia_tes = lstescanvass.Where(ee => ee.ID == my_rec.ID && ee.PROGRESSIVO == my_rec.PROGRESSIVO).First().Tipologia;
                my_rec.Flag1_tes = lstescanvass.Where(ee => ee.ID == my_rec.ID && ee.PROGRESSIVO == my_rec.PROGRESSIVO).First().Flag1;
                my_rec.Flag2_tes = lstescanvass.Where(ee => ee.ID == my_rec.ID && ee.PROGRESSIVO == my_rec.PROGRESSIVO).First().Flag2;
                my_rec.Flag3_tes = lstescanvass.Where(ee => ee.ID == my_rec.ID && ee.PROGRESSIVO == my_rec.PROGRESSIVO).First().Flag3;
                my_rec.Flag4_tes = lstescanvass.Where(ee => ee.ID == my_rec.ID && ee.PROGRESSIVO == my_rec.PROGRESSIVO).First().Flag4;
                my_rec.Flag5_tes = lstescanvass.Where(ee => ee.ID == my_rec.ID && ee.PROGRESSIVO == my_rec.PROGRESSIVO).First().Flag5;
                my_rec.Flag6_tes = lstescanvass.Where(ee => ee.ID == my_rec.ID && ee.PROGRESSIVO == my_rec.PROGRESSIVO).First().Flag6;
                my_rec.Flag7_tes = lstescanvass.Where(ee => ee.ID == my_rec.ID && ee.PROGRESSIVO == my_rec.PROGRESSIVO).First().Flag7;
                my_rec.Flag8_tes = lstescanvass.Where(ee => ee.ID == my_rec.ID && ee.PROGRESSIVO == my_rec.PROGRESSIVO).First().Flag8;
                my_rec.Descrizionecanale_tes = lstescanvass.Where(ee => ee.ID == my_rec.ID && ee.PROGRESSIVO == my_rec.PROGRESSIVO).First().Descrizionecanale;
                my_rec.Nomeagente_tes = lstescanvass.Where(ee => ee.ID == my_rec.ID && ee.PROGRESSIVO == my_rec.PROGRESSIVO).First().Nomeagente;
                my_rec.Nomecliente_tes = lstescanvass.Where(ee => ee.ID == my_rec.ID && ee.PROGRESSIVO == my_rec.PROGRESSIVO).First().Nomecliente;
                my_rec.Filiale2_tes = lstescanvass.Where(ee => ee.ID == my_rec.ID && ee.PROGRESSIVO == my_rec.PROGRESSIVO).First().Filiale2;
                my_rec.Listino_tes = lstescanvass.Where(ee => ee.ID == my_rec.ID && ee.PROGRESSIVO == my_rec.PROGRESSIVO).First().Listino;
            }

            // se il tipo sconto della testata è visualizzazione di solo prezzo 
            // non ho il secondo prezzo 
            if (my_rec.Tiposconto_tes == "P" || my_rec.Tiposconto_tes == "S") { my_rec.Prezzo2 = 0; }
            if (my_rec.Tiposconto_tes == "T") { my_rec.sconto = 0; }
            return my_rec;
        }
    }
}
