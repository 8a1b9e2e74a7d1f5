/*
 * Converts one fixed-width text record `ss` into the text of a single SQL statement for the SQLite
 * import. The target table and the field layout are chosen by which code appears in the
 * upper-cased file name. Each branch walks the record with a running offset, cuts fixed-length
 * slices with Substring, and appends each slice either as quoted text (through EscapeQuotes or
 * SafeTrim) or as a bare number or quoted date (through GetDecimalValue and GetDateValue). Many
 * slices are wrapped in try/catch, so a record that is too short gets a placeholder value instead
 * of throwing. Only the SIADOC branch reads the database through `conni`, to decide between an
 * INSERT and an UPDATE on STORICO. The closing parenthesis is appended on every path, so the
 * result is just ")" when no branch writes anything.
 */
using System;
using System.Data;
using System.Text;
using Mono.Data.Sqlite;
using IxteNia.GestioneApplicazione;

namespace IxteNia
{
    partial class MyDatabase
    {
        /// <summary>
        /// `nomefile` is used only to pick the branch, by substring match after ToUpper and Trim,
        /// so the match ignores case and path. `conni` is used only for the STORICO lookup in the
        /// SIADOC branch. The method returns the SQL text; apart from that one SELECT, nothing is
        /// executed here.
        /// </summary>
        static string f_stringa_importazione(string ss, string nomefile, SqliteConnection conni)
        {
            // `start` is the running character offset into `ss`. Each field reads Substring(start,
            // width) and then advances `start` by that width. Skipped fields appear as bare `start
            // += n` lines, and some branches jump to absolute positions with `start = n`.
            int start = 0;
            // Accumulates the one statement that is returned. 3048 is only the initial capacity;
            // the builder grows if a statement is longer.
            System.Text.StringBuilder _sql = new System.Text.StringBuilder(3048);
            _sql.Length = 0;
            // Hold the signed amounts parsed in the SIAPAR branch; no other branch uses them.
            double wd1; double wd2;
            // This check is a standalone if, not part of the else-if chain that starts at SIAGRU.
            // A name containing both SIASCO and a later code would get both texts appended, and
            // `start` would carry over into the second branch.
            if (nomefile.ToUpper().Trim().IndexOf("SIASCO") >= 0)
            { // SCONTI
                // SIASCO offsets (width in brackets): Tipo 0 (1), Gruppo 1 (10), Codicearticolo 11
                // (15), DataInizio 26 (6), DataFine 32 (6), ScontoP1–P4 at 38, 42, 46, 50 (4
                // each), ScontoV 54 (5), then seven Omaggi/Sconto pairs from 59. The column list
                // has 27 entries, matched by 24 record fields plus 3 constants.
                _sql.Append("INSERT INTO SCONTI ( Tipo , Gruppo, Codicearticolo  , DataInizio ,  DataFine , ScontoP1 , ScontoP2,ScontoP3,ScontoP4,ScontoV, OmaggiQ1 , ScontoQ1 ,OmaggiQ2 , ScontoQ2, OmaggiQ3 , ScontoQ3, OmaggiQ4 , ScontoQ4, OmaggiQ5 , ScontoQ5, OmaggiQ6 , ScontoQ6, OmaggiQ7 , ScontoQ7, Prezzo, Flagnetto,Prezzonetto )  values (");
                start = 0;
                // This is the first value, so neither it nor its fallback has a leading comma;
                // every later value starts with ",".
                try { _sql.Append("'" + EscapeQuotes(ss.Substring(start, 1).Trim()) + "'"); } catch (System.Exception ex) { String s = ex.Message; _sql.Append("''"); }
                start += 1;
                try { _sql.Append(",'" + EscapeQuotes(ss.Substring(start, 10).Trim()) + "'"); } catch { _sql.Append(",''"); }
                start += 10;
                try { _sql.Append(",'" + EscapeQuotes(ss.Substring(start, 15).Trim()) + "'"); } catch { _sql.Append(",''"); }
                start += 15;
                // Dates are quoted. A slice past the end of the record falls back to an empty
                // string literal.
                try { _sql.Append(", '" + GetDateValue(ss.Substring(start, 6).Trim(), false) + "'"); }
                catch { _sql.Append(",''"); }
                start += 6;
                try { _sql.Append(", '" + GetDateValue(ss.Substring(start, 6).Trim(), false) + "'"); }
                catch { _sql.Append(",''"); }
                start += 6;
                // Numeric results are appended unquoted. In this branch the fallback for a missing
                // numeric slice is the empty string literal '' rather than 0.
                try { _sql.Append(", " + GetDecimalValue(ss.ToString().Substring(start, 4), 2, false)); }
                catch { _sql.Append(",''"); }
                start += 4;
                try { _sql.Append(", " + GetDecimalValue(ss.ToString().Substring(start, 4), 2, false)); }
                catch { _sql.Append(",''"); }
                start += 4;
                try { _sql.Append(", " + GetDecimalValue(ss.ToString().Substring(start, 4), 2, false)); }
                catch { _sql.Append(",''"); }
                start += 4;
                try { _sql.Append(", " + GetDecimalValue(ss.ToString().Substring(start, 4), 2, false)); }
                catch { _sql.Append(",''"); }
                start += 4;
                try { _sql.Append(", " + GetDecimalValue(ss.ToString().Substring(start, 5), 2, false)); }
                catch { _sql.Append(",''"); }
                start += 5;
                // OmaggiQ1 occupies 59 (6) and ScontoQ1 occupies 65 (3). Each Omaggi slice is
                // passed 0 where the discount slices above are passed 2.
                try { _sql.Append(", " + GetDecimalValue(ss.ToString().Substring(start, 6), 0, false)); }
                catch { _sql.Append(",''"); }
                start += 6;
                try { _sql.Append(", " + GetDecimalValue(ss.ToString().Substring(start, 3), 0, false)); }
                catch { _sql.Append(",''"); }
                start += 3;
                // Steps over the six characters 68–73, which feed no column, so OmaggiQ2 starts at
                // 74.
                start += 6;
                // The remaining pairs repeat every 9 characters: Q2 74/80, Q3 83/89, Q4 92/98, Q5
                // 101/107, Q6 110/116, Q7 119/125. A record of 128 characters fills them all.
                try { _sql.Append(", " + GetDecimalValue(ss.ToString().Substring(start, 6), 0, false)); }
                catch { _sql.Append(",''"); }
                start += 6;
                try { _sql.Append(", " + GetDecimalValue(ss.ToString().Substring(start, 3), 0, false)); }
                catch { _sql.Append(",''"); }
                start += 3;
                try { _sql.Append(", " + GetDecimalValue(ss.ToString().Substring(start, 6), 0, false)); }
                catch { _sql.Append(",''"); }
                start += 6;
                try { _sql.Append(", " + GetDecimalValue(ss.ToString().Substring(start, 3), 0, false)); }
                catch { _sql.Append(",''"); }
                start += 3;
                try { _sql.Append(", " + GetDecimalValue(ss.ToString().Substring(start, 6), 0, false)); }
                catch { _sql.Append(",''"); }
                start += 6;
                try { _sql.Append(", " + GetDecimalValue(ss.ToString().Substring(start, 3), 0, false)); }
                catch { _sql.Append(",''"); }
                start += 3;
                try { _sql.Append(", " + GetDecimalValue(ss.ToString().Substring(start, 6), 0, false)); }
                catch { _sql.Append(",''"); }
                start += 6;
                try { _sql.Append(", " + GetDecimalValue(ss.ToString().Substring(start, 3), 0, false)); }
                catch { _sql.Append(",''"); }
                start += 3;
                try { _sql.Append(", " + GetDecimalValue(ss.ToString().Substring(start, 6), 0, false)); }
                catch { _sql.Append(",''"); }
                start += 6;
                try { _sql.Append(", " + GetDecimalValue(ss.ToString().Substring(start, 3), 0, false)); }
                catch { _sql.Append(",''"); }
                start += 3;
                try { _sql.Append(", " + GetDecimalValue(ss.ToString().Substring(start, 6), 0, false)); }
                catch { _sql.Append(",''"); }
                start += 6;
                try { _sql.Append(", " + GetDecimalValue(ss.ToString().Substring(start, 3), 0, false)); }
                catch { _sql.Append(",''"); }
                start += 3;
                // Prezzo is always 0, and Flagnetto and Prezzonetto are always '' and 0. None of
                // these consume record characters.
                _sql.Append(",0");
                _sql.Append(",'',0");
            }

            // `start` is still 0 here unless the SIASCO block also ran.
            if (nomefile.ToUpper().Trim().IndexOf("SIAGRU") >= 0)
            {
                // GRUPPI
                _sql.Append("INSERT INTO SOTTOREPARTI ( CodiceMacro,CodiceReparto ,CodiceSottoreparto,Descrizione ) values ( ");
                // Layout: CodiceMacro 0 (3), CodiceReparto 3 (3), CodiceSottoreparto 6 (3),
                // Descrizione 9 (30). A record of 39 characters fills every field.
                try { _sql.Append("'" + EscapeQuotes(ss.Substring(start, 3).Trim()) + "'"); } catch { _sql.Append(",''"); }
                start += 3;
                try { _sql.Append(",'" + EscapeQuotes(ss.Substring(start, 3).Trim()) + "'"); } catch { _sql.Append(",''"); }
                start += 3;
                try { _sql.Append(",'" + SafeTrim(ss.Substring(start, 3).Trim()) + "'"); } catch { _sql.Append(",''"); }
                start += 3;
                try { _sql.Append(",'" + SafeTrim(ss.Substring(start, 30).Trim()) + "'"); } catch { _sql.Append(",''"); }
                start += 30;
            }
            else if (nomefile.ToUpper().Trim().IndexOf("SIAPAR") >= 0)
            {
                // Of the 44 columns, twelve come from the record: Cliente, Tipo, DataScadenza,
                // NumeroDoc, Rischio, Pagamento, Importo, DataDoc, TotaleDoc, DataFattRiepilogo,
                // NumeroFattRiepilogo and Agente. All the rest are constants.
                _sql.Append("INSERT INTO PARTITE ( Cliente , Tipo , DataScadenza , NumeroDoc ,  Prog , Rischio , Pagamento , Importo ,  DataDoc , TotaleDoc ,NumeroRata , NumeroEffetto ,  Banca1 ,Banca2 ,DataFattRiepilogo ,  NumeroFattRiepilogo ,Agente ,  GiorniRitardo , Interessi ,  DataInteressi ,DataScadRed ,TotaleIncasso ,  Incasso1 ,DataIncasso1 , Tipoincasso1 , Scadenzaincasso1 ,Abi1 ,   Cab1 , Nassegno1 , Incasso2 ,DataIncasso2 , Tipoincasso2 , Scadenzaincasso2 ,Abi2 ,  Cab2 , Nassegno2 ,  Incasso3 ,DataIncasso3 , Tipoincasso3 , Scadenzaincasso3 ,Abi3 ,  Cab3 , Nassegno3 ,codicefat )  values (");
                start = 0;
                // Cliente 0 (10), Tipo 10 (1), DataScadenza 11 (6), NumeroDoc 17 (14).
                try { _sql.Append("'" + EscapeQuotes(ss.Substring(start, 10).Trim()) + "'"); } catch (System.Exception ex) { String s = ex.Message; _sql.Append("''"); }
                start += 10;
                try { _sql.Append(",'" + EscapeQuotes(ss.Substring(start, 1).Trim()) + "'"); } catch { _sql.Append(",''"); }
                start += 1;
                try
                {
                    _sql.Append(", '" + GetDateValue(ss.Substring(start, 6).Trim(), false) + "'");
                }
                catch { _sql.Append(",''"); }
                start += 6;
                try { _sql.Append(", '" + EscapeQuotes(ss.Substring(start, 14).Trim()) + "'"); } catch { _sql.Append(",''"); }
                start += 14;
                // Prog is always 1 and consumes no record characters, so Rischio is read at 31 and
                // Pagamento at 32.
                _sql.Append(", 1");
                try { _sql.Append(", '" + EscapeQuotes(ss.Substring(start, 1).Trim()) + "'"); } catch { _sql.Append(",''"); }
                start += 1;
                try { _sql.Append(", '" + EscapeQuotes(ss.Substring(start, 1).Trim()) + "'"); } catch { _sql.Append(",''"); }
                start += 1;
                wd1 = 0;
                try
                {
                    wd1 = (System.Convert.ToDouble(ss.Substring(start, 13))) / 100;
                    start += 13;
                    if (ss.Substring(start, 1) == "-") wd1 = wd1 * (-1);
                    start++;
                    // Under a culture whose decimal separator is a comma, -123.45 prints as
                    // "-123,45". The Replace turns that into "-123.45" so the SQL literal uses a
                    // dot.
                    _sql.Append("," + wd1.ToString().Replace(",", "."));
                }
                catch { wd1 = 0; };
                try
                {
                    // DataDoc 47 (6).
                    _sql.Append(", '" + GetDateValue(ss.Substring(start, 6).Trim(), false) + "'");
                }
                catch { _sql.Append(",''"); }
                start += 6;
                wd2 = 0;
                try
                {
                    // TotaleDoc is 13 digits at 53 with its sign at 66, using the same
                    // divide-by-100 scaling as Importo.
                    wd2 = (System.Convert.ToDouble(ss.Substring(start, 13))) / 100;
                    start += 13;
                    if (ss.Substring(start, 1) == "-") wd2 = wd2 * (-1);
                    start++;
                    _sql.Append("," + wd2.ToString().Replace(",", "."));
                }
                catch { wd2 = 0; };
                // NumeroRata, NumeroEffetto, Banca1 and Banca2 are written as empty strings.
                _sql.Append(",'','','',''");
                // After both amounts parse, `start` is 67, and this jump of 71 lands on 138:
                // DataFattRiepilogo 138 (6), NumeroFattRiepilogo 144 (8), Agente 152 (4). Each
                // amount that fails to parse leaves `start` 14 characters behind, which shifts
                // these later reads.
                start += 71;
                try
                {
                    _sql.Append(", '" + GetDateValue(ss.Substring(start, 6).Trim(), false) + "'");
                }
                catch { _sql.Append(",''"); }
                start += 6;
                try { _sql.Append(", '" + EscapeQuotes(ss.Substring(start, 8).Trim()) + "'"); } catch { _sql.Append(",''"); }
                start += 8;
                try { _sql.Append(", '" + EscapeQuotes(ss.Substring(start, 4).Trim()) + "'"); } catch { _sql.Append(",''"); }
                start += 4;
                // GiorniRitardo 0, Interessi 0, DataInteressi '', DataScadRed '', TotaleIncasso 0.
                _sql.Append(",0,0,'','',0");
                // Each of these three lines fills one group of seven columns (Incasso,
                // DataIncasso, Tipoincasso, Scadenzaincasso, Abi, Cab, Nassegno): an amount of 0
                // followed by six empty strings.
                _sql.Append(",0,'','','','','',''");
                _sql.Append(",0,'','','','','',''");
                _sql.Append(",0,'','','','','',''");
                // codicefat is always empty.
                _sql.Append(",''");
            }
            else if (nomefile.ToUpper().Trim().IndexOf("SIALIS") >= 0)
            {
                // Layout: Tipo 0 (1), Codice 1 (8), Codicearticolo 9 (15), Prezzo 24 (6),
                // ScontoP1–P4 at 30, 34, 38, 42 (4 each). In this branch missing numeric slices
                // fall back to 0.
                _sql.Append("INSERT INTO LISTINO (Tipo,Codice, Codicearticolo,Prezzo,ScontoP1,ScontoP2,ScontoP3,ScontoP4, OmaggiQ,OmaggiV,PrezzoMinimo,Flagnetto,Prezzonetto,Flagscontomerce) values (");
                try { _sql.Append("'" + EscapeQuotes(ss.Substring(start, 1).Trim()) + "'"); } catch { _sql.Append(",''"); }
                start += 1;
                try { _sql.Append(",'" + EscapeQuotes(ss.Substring(start, 8).Trim()) + "'"); } catch { _sql.Append(",''"); }
                start += 8;
                try { _sql.Append(",'" + EscapeQuotes(ss.Substring(start, 15).Trim()) + "'"); } catch { _sql.Append(",''"); }
                start += 15;
                try { _sql.Append("," + GetDecimalValue(ss.Substring(start, 6), 2, false)); } catch { _sql.Append(",0"); }
                start += 6;
                try
                {
                    _sql.Append("," + GetDecimalValue(ss.Substring(start, 4), 2, false));
                }
                catch { _sql.Append(",0"); }
                start += 4;
                try { _sql.Append("," + GetDecimalValue(ss.Substring(start, 4), 2, false)); } catch { _sql.Append(",0"); }
                start += 4;
                try { _sql.Append("," + GetDecimalValue(ss.Substring(start, 4), 2, false)); } catch { _sql.Append(",0"); }
                start += 4;
                try { _sql.Append("," + GetDecimalValue(ss.Substring(start, 4), 2, false)); } catch { _sql.Append(",0"); }
                start += 4;
                // Characters 46–53 are skipped, in steps of 5 and 3, and stored nowhere.
                start += 5;
                start += 3;
                // OmaggiQ 54 (6), then OmaggiV 60 (3).
                try { _sql.Append("," + GetDecimalValue(ss.Substring(start, 6), 0, false)); } catch { _sql.Append(",0"); }
                start += 6;
                try { _sql.Append("," + GetDecimalValue(ss.Substring(start, 3), 0, false)); } catch { _sql.Append(",0"); }
                start += 3;
                // Absolute jump to 82, which skips 63–81 regardless of how far `start` had moved.
                start = 82;
                // PrezzoMinimo 82 (6) and Flagnetto 88 (1). Prezzonetto is the constant 0 and
                // consumes nothing, so Flagscontomerce is read at 89. A record of 90 characters
                // fills all fields.
                try { _sql.Append("," + GetDecimalValue(ss.Substring(start, 6), 2, false)); } catch { _sql.Append(",0"); }
                start += 6;
                try { _sql.Append(",'" + EscapeQuotes(ss.Substring(start, 1).Trim()) + "'"); } catch { _sql.Append(",''"); }
                start += 1;
                _sql.Append(",0");
                try { _sql.Append(",'" + EscapeQuotes(ss.Substring(start, 1).Trim()) + "'"); } catch { _sql.Append(",''"); }
                start += 1;
            }
            else if (nomefile.ToUpper().Trim().IndexOf("SIAART") >= 0)
            {
                // The 42 columns are filled in listed order. Some come from the record at running
                // offsets, some from fixed absolute offsets, and some are constants.
                _sql.Append("INSERT INTO ARTICOLI (Codice,Descrizione,QConf,CodSconto1,CodSconto2,CodPromo,Macroreparto,Reparto,Sottoreparto,FlagPubbl,IVA,FlagDisp,EAN,Tassa,Accisa,Contrassegno,CONAI,UM,UV1,UV2,EANPezzo,PesoPezzo,PesoCartone,QxcC,QxcM," +
                    "CategoriaBorsellino,Fornitore,Sottolinea,DesConf,DesMin,MinORd,DesCluster,QxCCluster,FlagPeso,FlagPesovar,UMStandard,descrizione2,scontomerce,ettolitri,articolosconto,notaarticolo,costo) Values (");
                // Codice 0 (15), then Descrizione 15 (40).
                try { _sql.Append("'" + SafeTrim(ss.Substring(start, 15).Trim()) + "'"); } catch { _sql.Append(",''"); }
                start += 15;
                try { _sql.Append(",'" + SafeTrim(ss.Substring(start, 40).Trim()) + "'"); } catch { _sql.Append(",''"); }
                start += 40;
                // QConf is 3 characters at 55 read as an integer, so "012" becomes 12. A missing
                // or non-numeric slice gives 1.
                try { _sql.Append("," + Convert.ToInt32(ss.Substring(start, 3)).ToString()); } catch { _sql.Append(",1"); }
                start += 3;
                // CodSconto1 58 (3), CodSconto2 61 (3), then 3 characters are skipped. CodPromo
                // 67, Macroreparto 70, Reparto 73, Sottoreparto 76 (3 each), FlagPubbl 79 (1).
                try { _sql.Append(",'" + EscapeQuotes(ss.ToString().Substring(start, 3).Trim()) + "'"); } catch { _sql.Append(",''"); }
                start += 3;
                try { _sql.Append(",'" + EscapeQuotes(ss.ToString().Substring(start, 3).Trim()) + "'"); } catch { _sql.Append(",''"); }
                start += 3;
                start += 3;
                try { _sql.Append(",'" + EscapeQuotes(ss.ToString().Substring(start, 3).Trim()) + "'"); } catch { _sql.Append(",''"); }
                start += 3;
                try { _sql.Append(",'" + EscapeQuotes(ss.ToString().Substring(start, 3).Trim()) + "'"); } catch { _sql.Append(",''"); }
                start += 3;
                try { _sql.Append(",'" + EscapeQuotes(ss.ToString().Substring(start, 3).Trim()) + "'"); } catch { _sql.Append(",''"); }
                start += 3;
                try { _sql.Append(",'" + EscapeQuotes(ss.ToString().Substring(start, 3).Trim()) + "'"); } catch { _sql.Append(",''"); }
                start += 3;
                try { _sql.Append(",'" + EscapeQuotes(ss.ToString().Substring(start, 1).Trim()) + "'"); } catch { _sql.Append(",''"); }
                start += 1;
                // IVA is a 3-character field at 80, but only its last two characters (81–82) are
                // parsed as Int16, so "022" becomes 22. The fallback is the quoted '0'. `start`
                // still moves past all 3 characters.
                try { _sql.Append("," + Convert.ToInt16(ss.ToString().Substring(start + 1, 2)).ToString()); } catch { _sql.Append(",'0'"); }
                start += 3;
                // FlagDisp 83 (1). Ten characters are then skipped, so EAN is read at 94 (13).
                try { _sql.Append(",'" + EscapeQuotes(ss.ToString().Substring(start, 1).Trim()) + "'"); } catch { _sql.Append(",''"); }
                start += 1;
                start += 10;
                try { _sql.Append(",'" + EscapeQuotes(ss.ToString().Substring(start, 13).Trim()) + "'"); } catch { _sql.Append(",''"); }
                start += 13;
                // Resets to 115, skipping 107–114.
                start = 115;
                // Tassa 115, Accisa 128 and Contrassegno 141 (13 each), then CONAI 154 (10). All
                // four pass 4 and true to GetDecimalValue.
                try { _sql.Append("," + GetDecimalValue(ss.ToString().Substring(start, 13), 4, true)); } catch { _sql.Append(",0"); }
                start += 13;
                try { _sql.Append("," + GetDecimalValue(ss.ToString().Substring(start, 13), 4, true)); } catch { _sql.Append(",0"); }
                start += 13;
                try { _sql.Append("," + GetDecimalValue(ss.ToString().Substring(start, 13), 4, true)); } catch { _sql.Append(",0"); }
                start += 13;
                try { _sql.Append("," + GetDecimalValue(ss.ToString().Substring(start, 10), 4, true)); } catch { _sql.Append(",0"); }
                start += 10;
                // UM 164 (2).
                try { _sql.Append(",'" + EscapeQuotes(ss.ToString().Substring(start, 2).Trim()) + "'"); } catch { _sql.Append(",''"); }
                start += 2;
                // UV1 and UV2 are always empty. `start` still steps over their 2-character slots
                // at 166 and 168, so EANPezzo is read at 170 (13).
                try { _sql.Append(",''"); } catch { _sql.Append(",0"); }
                start += 2;
                try { _sql.Append(",''"); } catch { _sql.Append(",0"); }
                start += 2;
                try { _sql.Append(",'" + EscapeQuotes(ss.ToString().Substring(start, 13).Trim()) + "'"); } catch { _sql.Append(",''"); }
                start += 13;
                // Jumps to 219. PesoPezzo is 219 (7) and PesoCartone 226 (6), then 20 characters
                // are skipped, reaching 252.
                start = 219;
                try { _sql.Append("," + GetDecimalValue(ss.ToString().Substring(start, 7), 3, false)); } catch { _sql.Append(",0"); }
                start += 7;
                try { _sql.Append("," + GetDecimalValue(ss.ToString().Substring(start, 6), 2, false)); } catch { _sql.Append(",0"); }
                start += 6;
                start += 20;
                // QxcC 252 (4) and QxcM 256 (3). Both default to 1 when the slice cannot be read.
                try { _sql.Append("," + GetDecimalValue(ss.Substring(start, 4), 0, false)); } catch { _sql.Append(",1"); }
                start += 4;
                try { _sql.Append("," + GetDecimalValue(ss.Substring(start, 3), 0, false)); } catch { _sql.Append(",1"); }
                start += 3;
                // CategoriaBorsellino 259 (2). Two single characters are then skipped, reaching
                // 263.
                try { _sql.Append(",'" + EscapeQuotes(ss.ToString().Substring(start, 2).Trim()) + "'"); } catch { _sql.Append(",''"); }
                start += 2;
                start += 1;
                start += 1;
                // Fornitore 263 (10), Sottolinea 273 (4), DesConf 277 (2), DesMin 279 (2), MinORd
                // 281 (5, default 1), DesCluster 286 (2), QxCCluster 288 (3), FlagPeso 291,
                // FlagPesovar 292.
                try { _sql.Append(",'" + SafeTrim(ss.Substring(start, 10).Trim()) + "'"); } catch { _sql.Append(",''"); }
                start += 10;
                try { _sql.Append(",'" + SafeTrim(ss.ToString().Substring(start, 4).Trim()) + "'"); } catch { _sql.Append(",''"); }
                start += 4;
                try { _sql.Append(",'" + SafeTrim(ss.ToString().Substring(start, 2).Trim()) + "'"); } catch { _sql.Append(",''"); }
                start += 2;
                try { _sql.Append(",'" + SafeTrim(ss.ToString().Substring(start, 2).Trim()) + "'"); } catch { _sql.Append(",''"); }
                start += 2;
                try { _sql.Append("," + GetDecimalValue(ss.ToString().Substring(start, 5), 0, false)); } catch { _sql.Append(",1"); }
                start += 5;
                try { _sql.Append(",'" + SafeTrim(ss.Substring(start, 2)).Trim() + "'"); } catch { _sql.Append(",''"); }
                start += 2;
                try { _sql.Append("," + GetDecimalValue(ss.ToString().Substring(start, 3).Trim(), 0, false)); } catch { _sql.Append(",0"); }
                start += 3;
                try { _sql.Append(",'" + EscapeQuotes(ss.Substring(start, 1).Trim()) + "'"); } catch { _sql.Append(",''"); }
                start += 1;
                try { _sql.Append(",'" + EscapeQuotes(ss.Substring(start, 1).Trim()) + "'"); } catch { _sql.Append(",''"); }
                start += 1;
                // UMStandard is read at 293 and becomes 'U' when the record ends before 294.
                try { _sql.Append(",'" + SafeTrim(ss.Substring(start, 1)).Trim() + "'"); } catch { _sql.Append(",'U'"); }
                start += 1;
                // descrizione2 is always empty.
                _sql.Append(",''");
                // scontomerce comes from the fixed position 349, not from `start`. `start` only
                // moves from 294 to 295, so ettolitri is read at 295 (8).
                try { _sql.Append(",'" + EscapeQuotes(ss.ToString().Substring(349, 1).Trim()) + "'"); } catch { _sql.Append(",''"); }
                start += 1;
                try { _sql.Append("," + GetDecimalValue(ss.ToString().Substring(start, 8), 3, false)); } catch { _sql.Append(",0"); }
                start += 8;
                // articolosconto is read at fixed position 350 (15) and notaarticolo is empty.
                // costo is read at fixed position 649 (10), so only a record of at least 659
                // characters supplies it.
                try { _sql.Append(",'" + EscapeQuotes(ss.ToString().Substring(350, 15).Trim()) + "'"); } catch { _sql.Append(",''"); }
                start += 15;
                try { _sql.Append(",''"); } catch { _sql.Append(",''"); }
                try { _sql.Append("," + GetDecimalValue(ss.Substring(649, 10), 3, true)); } catch { _sql.Append(",0"); }
                start += 4;
            }
            else if (nomefile.ToUpper().Trim().IndexOf("SIADOC") >= 0 && Cl_Applicazione.VELLAVIA == false)
            {
                // Upserts STORICO, keyed by the client (10 characters at 0) and the article (15
                // characters at 112). The lookup passes both as parameters rather than splicing
                // them into the SQL text.
                SqliteCommand conniSelect = conni.CreateCommand();

                conniSelect.CommandText = "select cliente, articolo, date(DataAcquisto)  from STORICO where cliente = @cliente AND ARTICOLO = @articolo ";
                conniSelect.Parameters.AddWithValue("@cliente", ss.Substring(0, 10).Trim());
                conniSelect.Parameters.AddWithValue("@articolo", ss.Substring(112, 15).Trim());
                conniSelect.CommandType = System.Data.CommandType.Text;

                SqliteDataReader conniSelectDataReader;
                try
                {
                    // start data reader
                    conniSelectDataReader = conniSelect.ExecuteReader();
                    // Only the first matching row is read.
                    if (conniSelectDataReader.Read())
                    {
                        try
                        {
                            // Compares the record's 8-character date at 56 with the stored
                            // purchase date. An UPDATE is built only when the record's date is not
                            // earlier. Otherwise `_sql` stays empty and the method returns ")".
                            if (GetDateValue2(ss.Substring(56, 8)) >= Converti_Data(conniSelectDataReader[2].ToString()))
                            {
                                // When the 15 characters at 64 are all zeros, only DataAcquisto,
                                // Omaggi (252, 9) and UvOma (250, 1) are updated. Otherwise the
                                // update sets quantity, unit, Prezzo (149, 9) and ScontoP1–P5 at
                                // 158, 162, 166, 170, 174. Each UPDATE is built in one Append
                                // expression, so a failing slice appends nothing. Its "where (" is
                                // closed by the final ")".
                                if (ss.Substring(64, 15) == "000000000000000")
                                    _sql.Append("UPDATE STORICO set  DataAcquisto ='" + GetDateValue(ss.Substring(56, 8).Trim(), false) + "' , Omaggi = " + GetDecimalValue(ss.Substring(252, 9), 3, false) + " , UvOma = '" + EscapeQuotes(ss.Substring(250, 1)) + "' where (Cliente ='" + EscapeQuotes(ss.Substring(0, 10).Trim()) + "' and articolo = '" + EscapeQuotes(ss.Substring(112, 15).Trim()) + "'");
                                else
                                    _sql.Append("UPDATE STORICO set  DataAcquisto ='" + GetDateValue(ss.Substring(56, 8).Trim(), false) + "' , QtaVenduta = " + GetDecimalValue(ss.Substring(252, 9), 3, false) + " , UnitaVendita = '" + EscapeQuotes(ss.Substring(250, 1)) + "' , Prezzo= " + GetDecimalValue(ss.Substring(149, 9), 3, false) + ", ScontoP1= " + GetDecimalValue(ss.Substring(158, 4), 2, false) + " ,ScontoP2= " + GetDecimalValue(ss.Substring(162, 4), 2, false) + ", ScontoP3 = " + GetDecimalValue(ss.Substring(166, 4), 2, false) + ", ScontoP4= " + GetDecimalValue(ss.Substring(170, 4), 2, false) + " , ScontoP5 = " + GetDecimalValue(ss.Substring(174, 4), 2, false) + " where (Cliente ='" + EscapeQuotes(ss.Substring(0, 10).Trim()) + "' and articolo = '" + EscapeQuotes(ss.Substring(112, 15).Trim()) + "'");
                            }
                        }
                        catch (System.Exception exx)
                        {
                            // The exception is swallowed, leaving `_sql` empty for this record.
                            String dd = exx.ToString().Trim();

                        }

                    }
                    else
                    {
                        // No history row exists yet, so an INSERT is built with 13 values.
                        _sql.Append("INSERT INTO STORICO (Cliente,Articolo,DataAcquisto,QtaVenduta,UnitaVendita,Prezzo,ScontoP1,ScontoP2,ScontoP3,ScontoP4,ScontoP5,Omaggi,UvOma) Values (");
                        _sql.Append("'" + EscapeQuotes(ss.Substring(0, 10).Trim()) + "'");
                        _sql.Append(", '" + EscapeQuotes(ss.Substring(112, 15).Trim()) + "'");
                        _sql.Append(", '" + GetDateValue(ss.Substring(56, 8).Trim(), false) + "'");
                        // The 9-character price at 149 decides where the quantity (252, 9) and
                        // unit (250, 1) go. With a non-zero price they fill QtaVenduta and
                        // UnitaVendita, and Omaggi gets 0 and ''. With "000000000" they fill
                        // Omaggi and UvOma, and QtaVenduta gets 0 and ''. The second test below
                        // mirrors this one, so exactly one pair of columns gets the values.
                        if (ss.Substring(149, 9) != "000000000")
                        {
                            _sql.Append(", " + GetDecimalValue(ss.Substring(252, 9), 3, false));
                            _sql.Append(", '" + EscapeQuotes(ss.Substring(250, 1)) + "'");
                        }
                        else
                        {
                            _sql.Append(", " + "0");
                            _sql.Append(",''");
                        }
                        // Prezzo and ScontoP1–P5 are written in every case.
                        _sql.Append(", " + GetDecimalValue(ss.Substring(149, 9), 3, false));
                        _sql.Append(", " + GetDecimalValue(ss.Substring(158, 4), 2, false));
                        _sql.Append(", " + GetDecimalValue(ss.Substring(162, 4), 2, false));
                        _sql.Append(", " + GetDecimalValue(ss.Substring(166, 4), 2, false));
                        _sql.Append(", " + GetDecimalValue(ss.Substring(170, 4), 2, false));
                        _sql.Append(", " + GetDecimalValue(ss.Substring(174, 4), 2, false));
                        if (ss.Substring(149, 9) == "000000000")
                        {
                            _sql.Append(", " + GetDecimalValue(ss.Substring(252, 9), 3, false));
                            _sql.Append(", '" + EscapeQuotes(ss.Substring(250, 1)) + "'");
                        }
                        else
                        {
                            _sql.Append(", 0");
                            _sql.Append(",''");
                        }
                    }
                    conniSelectDataReader.Close();
                }
                catch (System.Exception exx)
                {
                    // Errors from the lookup or from building the INSERT are swallowed. Whatever
                    // text was already appended is kept.
                    String dd = exx.ToString().Trim();
                }

            }
            else if (nomefile.ToUpper().Trim().IndexOf("SIACLI") >= 0)
            {

                // Fills 63 columns in listed order.
                _sql.Append("INSERT INTO AnagraficaClienti (Codice,RagioneSociale1,RagioneSociale2,Indirizzo,Citta,Provincia,Cap,flagscaduto,flagfuorifido,Partiva,Pagamento,ScontoCassa,Canale,CodiceListino,CodiceSconto,CodiceListinoSpeciale," +
                    "CodiceScontoSpeciale,ListinoCauzioni,Chiusura,FlagPromo,NumeroCons,Telefono,Fax,FidoImporto,FidoGiorni,FidoScoperti,ScopertiGiorno,Scaduto,InScadenza,Scadere,Rischio,NumPartite,GiorniPartite,Saldo,SaldoDoc," +
                    "FlagFidoImporto,FlagFidoGiorni,FlagFidoPartite,FILIALE,HMS1,HMS2,GCONSEGNA,NUMGIRO,Zona,Banca,CC,ABI,CAB,FlagStop,Trasporto,Email,TipoCliente,CodiceFatt,Tipologia,ExtraFido,CODICEZONACONS,TipoDocumento," +
                    "ValorizzaBolla,Agente,Vettore,FlagFisica,CodiceFiscale,Cellulare) Values (");
                // No try/catch guards the fields from here through FILIALE, so a record shorter
                // than 979 characters (Cap ends at 978) makes Substring throw out of the method.
                _sql.Append("'" + EscapeQuotes(ss.Substring(start, 10).Trim()) + "',");
                start += 10;
                // RagioneSociale1 is read at 10 (35). The assignment of 45 equals the advanced
                // value, and RagioneSociale2 is read at 45 (35).
                _sql.Append("'" + SafeTrim(ss.Substring(start, 35)).Trim() + "',");
                start = 45;
                _sql.Append("'" + SafeTrim(ss.Substring(start, 35)).Trim() + "',");
                start += 35;

                // Indirizzo 80 (30), Citta 110 (23), Provincia 133 (2).
                _sql.Append("'" + SafeTrim(ss.Substring(start, 30)).Trim() + "',");
                start += 30;
                _sql.Append("'" + SafeTrim(ss.Substring(start, 23)).Trim() + "',");
                start += 23;

                _sql.Append("'" + SafeTrim(ss.Substring(start, 2)).Trim() + "',");
                start += 2;
                // Cap comes from the fixed position 974 (5), the same start as CodiceFatt read
                // later.
                _sql.Append("'" + EscapeQuotes(ss.Substring(974, 5).Trim()) + "',");
                // flagscaduto is 'S' when the 17 characters at 298 are not all zeros. Those
                // characters are the start of the 18-character Scadere amount read later at 298.
                if (ss.Substring(298, 17) != "00000000000000000")
                    _sql.Append("'S',");
                else
                    _sql.Append("'',");
                // flagfuorifido is 'S' if any of the bytes at 490, 491 or 492 is 'F'. These are
                // the same bytes stored below as FlagFidoImporto, FlagFidoGiorni and
                // FlagFidoPartite.
                if (ss.Substring(490, 1) == "F" || ss.Substring(491, 1) == "F" || ss.Substring(492, 1) == "F")
                    _sql.Append("'S',");
                else
                    _sql.Append("'' , ");
                // Partiva 135 (11), Pagamento 146 (5), ScontoCassa 151 (4), Canale 155 (4),
                // CodiceListino 159 (8), CodiceSconto 167 (10), CodiceListinoSpeciale 177 (8),
                // CodiceScontoSpeciale 185 (10).
                start = 135;
                _sql.Append("'" + SafeTrim(ss.Substring(start, 11)).Trim() + "',");
                start += 11;
                _sql.Append("'" + SafeTrim(ss.Substring(start, 5)).Trim() + "',");
                start += 5;
                _sql.Append(GetDecimalValue(ss.ToString().Substring(start, 4), 2, false) + ",");
                start += 4;
                _sql.Append("'" + SafeTrim(ss.Substring(start, 4)).Trim() + "',");
                start += 4;
                _sql.Append("'" + SafeTrim(ss.Substring(start, 8)).Trim() + "',");
                start += 8;
                _sql.Append("'" + SafeTrim(ss.Substring(start, 10)).Trim() + "',");
                start += 10;
                _sql.Append("'" + SafeTrim(ss.Substring(start, 8)).Trim() + "',");
                start += 8;
                _sql.Append("'" + SafeTrim(ss.Substring(start, 10)).Trim() + "',");
                start += 10;
                // Skips 195–200 and writes ListinoCauzioni as empty. Then Chiusura 201 (3),
                // FlagPromo 204, NumeroCons 205, Telefono 206 (20), Fax 226 (20).
                start += 6;
                _sql.Append("'',");
                _sql.Append("'" + SafeTrim(ss.Substring(start, 3)).Trim() + "',");
                start += 3;
                _sql.Append("'" + SafeTrim(ss.Substring(start, 1)).Trim() + "',");
                start += 1;
                _sql.Append("'" + SafeTrim(ss.Substring(start, 1)).Trim() + "',");
                start += 1;
                _sql.Append("'" + SafeTrim(ss.Substring(start, 20)).Trim() + "',");
                start += 20;
                _sql.Append("'" + SafeTrim(ss.Substring(start, 20)).Trim() + "',");
                start += 20;
                // Skips character 246. FidoImporto 247 (6), FidoGiorni 253 (3), FidoScoperti 256
                // (3), ScopertiGiorno 259 (3).
                start = 247;
                _sql.Append(GetDecimalValue(ss.ToString().Substring(start, 6), 0, false) + ",");
                start += 6;
                _sql.Append(GetDecimalValue(ss.ToString().Substring(start, 3), 0, false) + ",");
                start += 3;
                _sql.Append(GetDecimalValue(ss.ToString().Substring(start, 3), 0, false) + ",");
                start += 3;
                _sql.Append(GetDecimalValue(ss.ToString().Substring(start, 3), 0, false) + ",");
                start += 3;
                // Scaduto 262, InScadenza 280, Scadere 298 and Rischio 316 (18 each), then
                // NumPartite 334 (6) and GiorniPartite 340 (6).
                _sql.Append(GetDecimalValue(ss.ToString().Substring(start, 18), 4, true) + ",");
                start += 18;
                _sql.Append(GetDecimalValue(ss.ToString().Substring(start, 18), 4, true) + ",");
                start += 18;
                _sql.Append(GetDecimalValue(ss.ToString().Substring(start, 18), 4, true) + ",");
                start += 18;
                _sql.Append(GetDecimalValue(ss.ToString().Substring(start, 18), 4, true) + ",");
                start += 18;
                _sql.Append(GetDecimalValue(ss.ToString().Substring(start, 6), 0, true) + ",");
                start += 6;
                _sql.Append(GetDecimalValue(ss.ToString().Substring(start, 6), 0, true) + ",");
                start += 6;
                // These steps skip 108 characters, 346–453, which feed no column.
                start += 6;
                start += 18;
                start += 6;
                start += 18;
                start += 6;
                start += 18;
                start += 18;
                start += 18;
                // Saldo 454 (18) and SaldoDoc 472 (18), followed by the three flag bytes at
                // 490–492.
                _sql.Append(GetDecimalValue(ss.ToString().Substring(start, 18), 4, true) + ",");
                start += 18;
                _sql.Append(GetDecimalValue(ss.ToString().Substring(start, 18), 4, true) + ",");
                start += 18;
                _sql.Append("'" + SafeTrim(ss.Substring(start, 1)).Trim() + "',");
                start += 1;
                _sql.Append("'" + SafeTrim(ss.Substring(start, 1)).Trim() + "',");
                start += 1;
                _sql.Append("'" + SafeTrim(ss.Substring(start, 1)).Trim() + "',");
                start += 1;
                // FILIALE 799 (6).
                start = 799;
                _sql.Append("'" + SafeTrim(ss.Substring(start, 6)).Trim() + "',");
                start += 6;
                // HMS1 and HMS2 are each built from two 2-character pieces joined by ":", so
                // "0830" at 835 becomes '08:30'; the second time is 839–842. The opening quote has
                // no comma because FILIALE's value already ends with ",".
                start = 835;
                try { _sql.Append("'" + EscapeQuotes(ss.ToString().Substring(start, 2))); } catch { _sql.Append(",''"); }
                start += 2;
                _sql.Append(":");
                try { _sql.Append(EscapeQuotes(ss.ToString().Substring(start, 2)) + "'"); } catch { _sql.Append(",''"); }
                start += 2;
                try { _sql.Append(",'" + EscapeQuotes(ss.ToString().Substring(start, 2))); } catch { _sql.Append(",''"); }
                start += 2;
                _sql.Append(":");
                try { _sql.Append(EscapeQuotes(ss.ToString().Substring(start, 2)) + "'"); } catch { _sql.Append(",''"); }
                start += 2;
                // GCONSEGNA 843 (3), NUMGIRO 846 (2), then 5 characters are skipped. Zona 853 (3),
                // Banca 856 (50), CC 906 (20), ABI 926 (5), CAB 931 (5), FlagStop 936, Trasporto
                // 937 (3), Email 940 (30). The EscapeQuotes values here are not trimmed, so any
                // padding is kept.
                try { _sql.Append(",'" + EscapeQuotes(ss.ToString().Substring(start, 3)) + "'"); } catch { _sql.Append(",''"); }
                start += 3;
                try { _sql.Append(",'" + EscapeQuotes(ss.ToString().Substring(start, 2)) + "'"); } catch { _sql.Append(",''"); }
                start += 2;
                start += 5;
                try { _sql.Append(",'" + EscapeQuotes(ss.ToString().Substring(start, 3)) + "'"); } catch { _sql.Append(",''"); }
                start += 3;
                try { _sql.Append(",'" + SafeTrim(ss.ToString().Substring(start, 50)) + "'"); } catch { _sql.Append(",''"); }
                start += 50;
                try { _sql.Append(",'" + SafeTrim(ss.ToString().Substring(start, 20)) + "'"); } catch { _sql.Append(",''"); }
                start += 20;
                try { _sql.Append(",'" + EscapeQuotes(ss.ToString().Substring(start, 5)) + "'"); } catch { _sql.Append(",''"); }
                start += 5;
                try { _sql.Append(",'" + EscapeQuotes(ss.ToString().Substring(start, 5)) + "'"); } catch { _sql.Append(",''"); }
                start += 5;
                try { _sql.Append(",'" + EscapeQuotes(ss.ToString().Substring(start, 1)) + "'"); } catch { _sql.Append(",''"); }
                start += 1;
                try { _sql.Append(",'" + EscapeQuotes(ss.ToString().Substring(start, 3)) + "'"); } catch { _sql.Append(",''"); }
                start += 3;
                try { _sql.Append(",'" + SafeTrim(ss.ToString().Substring(start, 30)) + "'"); } catch { _sql.Append(",''"); }
                start += 30;
                // Skips character 970. TipoCliente 971 (3), CodiceFatt 974 (10), Tipologia 984
                // (1).
                start += 1;
                try { _sql.Append(",'" + EscapeQuotes(ss.ToString().Substring(start, 3)) + "'"); } catch { _sql.Append(",''"); }
                start += 3;
                try { _sql.Append(",'" + EscapeQuotes(ss.ToString().Substring(start, 10)) + "'"); } catch { _sql.Append(",''"); }
                start += 10;
                try { _sql.Append(",'" + EscapeQuotes(ss.ToString().Substring(start, 1)) + "'"); } catch { _sql.Append(",''"); }
                start += 1;
                // These steps reach 1020; the next line then jumps to 1026.
                start += 5;
                start += 3;
                start += 3;
                start += 6;
                start += 18;
                start = 1026;
                // ExtraFido 1026 (4), CODICEZONACONS 1030 (4), then 9 characters are skipped.
                // TipoDocumento and ValorizzaBolla are empty, followed by Agente 1043 (4), Vettore
                // 1047 (8), FlagFisica 1055, CodiceFiscale 1056 (16), Cellulare 1072 (20), for
                // 1092 characters in all.
                try { _sql.Append("," + GetDecimalValue(ss.ToString().Substring(start, 4), 2, false)); } catch { _sql.Append(",0"); }
                start += 4;
                try { _sql.Append(",'" + EscapeQuotes(ss.ToString().Substring(start, 4)) + "'"); } catch { _sql.Append(",''"); }
                start += 4;
                start += 9;
                _sql.Append(",'',''");
                try { _sql.Append(",'" + EscapeQuotes(ss.ToString().Substring(start, 4)) + "'"); } catch { _sql.Append(",''"); }
                start += 4;
                try { _sql.Append(",'" + EscapeQuotes(ss.ToString().Substring(start, 8)) + "'"); } catch { _sql.Append(",''"); }
                start += 8;
                try { _sql.Append(",'" + EscapeQuotes(ss.ToString().Substring(start, 1)) + "'"); } catch { _sql.Append(",''"); }
                start += 1;

                try { _sql.Append(",'" + SafeTrim(ss.ToString().Substring(start, 16)) + "'"); } catch { _sql.Append(",''"); }
                start += 16;
                try { _sql.Append(",'" + SafeTrim(ss.ToString().Substring(start, 20)) + "'"); } catch { _sql.Append(",''"); }
                start += 20;
            }
            else if (nomefile.ToUpper().Trim().IndexOf("GIRVIS") >= 0)
            {
                // Without a column list, the values go into the table's columns in their defined
                // order: the rest of the line from position 4, then character 0, then characters
                // 1–3. A record needs at least 4 characters.
                _sql.Append("INSERT INTO GIRVIS Values (");
                _sql.Append("'" + EscapeQuotes(ss.Substring(4, Convert.ToString(ss).Length - 4).Trim().Trim()) + "',");
                _sql.Append("'" + SafeTrim(ss.Substring(0, 1)).Trim() + "',");
                _sql.Append("'" + SafeTrim(ss.Substring(1, 3)).Trim() + "'");
            }
            else if (nomefile.ToUpper().Trim().IndexOf("SIAAGE") >= 0)
            {
                // CODICE 0 (4), NOME_AGENTE 4 (50), TERMINALE 54 (3). The later fields use fixed
                // offsets, so the `start` updates after TERMINALE affect nothing.
                _sql.Append("INSERT INTO AGENTI (CODICE,NOME_AGENTE,TERMINALE,LISTINO_BASE,TIPOSCONTO1,TIPOSCONTO2,TIPOSCONTO3,TIPOSCONTO4,SCONTO_BASE,Filiale) Values (");
                _sql.Append("'" + EscapeQuotes(ss.Substring(0, 4).Trim().Trim()) + "',");
                start += 4;
                _sql.Append("'" + SafeTrim(ss.Substring(start, 50)).Trim() + "',");
                start += 50;
                _sql.Append("'" + SafeTrim(ss.Substring(start, 3)).Trim() + "',");
                start += 3;
                // LISTINO_BASE 109 (8) and TIPOSCONTO1–4 at 120–123. SCONTO_BASE 117 (2) is read
                // out of position order, and Filiale 124 (4) is last, so a record needs 128
                // characters.
                _sql.Append("'" + SafeTrim(ss.Substring(109, 8)).Trim() + "',");
                start += 10;
                _sql.Append("'" + SafeTrim(ss.Substring(120, 1)).Trim() + "',");
                start += 1;
                _sql.Append("'" + SafeTrim(ss.Substring(121, 1)).Trim() + "',");
                start += 1;
                _sql.Append("'" + SafeTrim(ss.Substring(122, 1)).Trim() + "',");
                start += 1;
                _sql.Append("'" + SafeTrim(ss.Substring(123, 1)).Trim() + "',");
                start += 1;
                _sql.Append("'" + SafeTrim(ss.Substring(117, 2)).Trim() + "',");
                _sql.Append("'" + SafeTrim(ss.Substring(124, 4)).Trim() + "'");
            }
            else if (nomefile.ToUpper().Trim().IndexOf("SIATAB") >= 0)
            {
                // TIPO 0 (3), CODICE 3 (8), DESCRIZIONE 11 (30); all read without fallbacks, so a
                // record needs 41 characters.
                _sql.Append("INSERT INTO TABELLE (TIPO,CODICE,DESCRIZIONE) Values (");
                _sql.Append("'" + EscapeQuotes(ss.Substring(0, 3).Trim().Trim()) + "',");

                _sql.Append("'" + SafeTrim(ss.Substring(3, 8)).Trim() + "',");

                _sql.Append("'" + SafeTrim(ss.Substring(11, 30)).Trim() + "'");
            }

            // Closes either the VALUES list or the "where (" opened by the STORICO UPDATE
            // statements.
            _sql.Append(")");

            return _sql.ToString();

        }

        /// <summary>
        /// Doubles every single quote so the value can sit inside a quoted SQL literal; for
        /// example, D'ORO becomes D''ORO.
        /// </summary>
        private static string EscapeQuotes(string value)
        {
            return value.Replace("'", "''");
        }
    }
}
