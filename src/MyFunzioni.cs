using System;
using System.Globalization;
using System.Text;

namespace IxteNia
{
    /// <summary>
    /// Funzioni di servizio generali (conversione di date e numeri letti da database e file, pulizia dei testi).
    /// I formattatori dei tracciati a lunghezza fissa (Formattastringa, FormattaDataGGMMAA, Formattanumero, ...) stanno
    /// in MyDatabase, perché li chiamano i pezzi di MyDatabase senza qualificarli e gli altri come MyDatabase.Formattastringa;
    /// GestioneApplicazione.cs importa sia questa classe sia MyDatabase con "using static", quindi li vede comunque.
    /// Qui restano gli aiuti che i formattatori usano, con nomi che non si sovrappongono a quelli di MyDatabase.
    /// </summary>
    public static class MyFunzioni
    {
        /// <summary>
        /// TryParseExact tries these in order; the F fraction digits also accept fewer than seven
        /// digits, so one pattern covers several precisions.
        /// </summary>
        static readonly string[] formati_iso = new string[]
        {
            "yyyy-MM-dd HH:mm:ss.FFFFFFF", "yyyy-MM-ddTHH:mm:ss.FFFFFFF", "yyyy-MM-dd HH:mm:ss", "yyyy-MM-ddTHH:mm:ss",
            "yyyy-MM-dd HH:mm", "yyyy-MM-ddTHH:mm", "yyyy-MM-dd", "yyyyMMddHHmmss", "yyyyMMdd"
        };

        static readonly string[] formati_data = new string[]
        {
            "dd/MM/yyyy HH:mm:ss", "dd/MM/yyyy HH:mm", "dd/MM/yyyy", "dd/MM/yy", "dd-MM-yyyy", "ddMMyyyy", "ddMMyy"
        };

        /// <summary>
        /// Data da un testo come lo restituiscono il database (DateTime.ToString della cultura corrente, ISO "yyyy-MM-dd ...")
        /// o i file (dd/MM/yyyy, ddMMyyyy). Null se il testo è vuoto o non è una data.
        /// </summary>
        public static DateTime? Leggi_Data(string testo)
        {
            if (string.IsNullOrWhiteSpace(testo))
            {
                return null;
            }
            string s = testo.Trim();
            DateTime d;
            // prima le forme senza ambiguità (ISO del database), poi la cultura corrente (ToShortDateString e
            // DateTime.ToString dell'app), poi le forme italiane dei file e l'invariante
            if (DateTime.TryParseExact(s, formati_iso, CultureInfo.InvariantCulture, DateTimeStyles.AllowWhiteSpaces, out d))
            {
                return d;
            }
            // This runs before the dd/MM list, so on a culture that puts the month first a slash
            // date is read that way and never reaches formati_data.
            if (DateTime.TryParse(s, CultureInfo.CurrentCulture, DateTimeStyles.AllowWhiteSpaces, out d))
            {
                return d;
            }
            if (DateTime.TryParseExact(s, formati_data, CultureInfo.InvariantCulture, DateTimeStyles.AllowWhiteSpaces, out d))
            {
                return d;
            }
            if (DateTime.TryParse(s, CultureInfo.InvariantCulture, DateTimeStyles.AllowWhiteSpaces, out d))
            {
                return d;
            }
            return null;
        }

        /// <summary>
        /// Numero da un testo scritto con la virgola o con il punto decimale (0 se il testo non è un numero).
        /// Un solo separatore è il separatore decimale; con entrambi, l'ultimo è quello decimale.
        /// </summary>
        public static decimal Leggi_Numero(string testo)
        {
            if (string.IsNullOrWhiteSpace(testo))
            {
                return 0;
            }
            // Spaces used as thousand separators are removed, so "1 234,5" gives 1234.5.
            string s = testo.Trim().Replace(" ", "");
            int virgola = s.LastIndexOf(',');
            int punto = s.LastIndexOf('.');
            // When both are present, the later one is decimal and the other is grouping, so
            // "1.234,56" and "1,234.56" both give 1234.56.
            if (virgola >= 0 && punto >= 0)
            {
                if (virgola > punto)
                {
                    s = s.Replace(".", "").Replace(',', '.');
                }
                else
                {
                    s = s.Replace(",", "");
                }
            }
            else if (virgola >= 0)
            {
                // A lone comma is decimal, so "3,5" gives 3.5; a lone dot stays decimal too, so
                // "1.234" is 1.234, not 1234.
                s = s.Replace(',', '.');
            }
            decimal n;
            if (decimal.TryParse(s, NumberStyles.Float, CultureInfo.InvariantCulture, out n))
            {
                return n;
            }
            // Reached when decimal rejects the text; a value outside decimal's range makes
            // Convert.ToDecimal throw, which ends as 0.
            double dn;
            if (double.TryParse(s, NumberStyles.Float, CultureInfo.InvariantCulture, out dn) && !double.IsNaN(dn) && !double.IsInfinity(dn))
            {
                try { return Convert.ToDecimal(dn); } catch { return 0; }
            }
            return 0;
        }

        /// <summary>
        /// Intero non negativo scritto con zeri a sinistra sulla lunghezza data; se non ci sta restano le cifre di destra.
        /// </summary>
        public static string Zeri_A_Sinistra(decimal valore, int lunghezza)
        {
            // A zero or negative length gives an empty field instead of reaching Substring.
            if (lunghezza <= 0)
            {
                return "";
            }
            // Sign and fraction are dropped: -7.9 with length 3 gives "007", and 12345 with length
            // 3 gives "345".
            string cifre = decimal.Truncate(Math.Abs(valore)).ToString("0", CultureInfo.InvariantCulture);
            if (cifre.Length > lunghezza)
            {
                return cifre.Substring(cifre.Length - lunghezza);
            }
            return cifre.PadLeft(lunghezza, '0');
        }

        /// <summary>
        /// Testo per i tracciati ASCII: lettere accentate senza accento, a capo e tabulazioni come spazi,
        /// gli altri caratteri fuori dall'ASCII stampabile come spazi.
        /// </summary>
        public static string Testo_Ascii(string testo)
        {
            if (string.IsNullOrEmpty(testo))
            {
                return "";
            }
            // FormD splits "è" into 'e' plus a combining mark, which the loop drops; the result
            // can be shorter than the input, so fixed widths must be applied afterwards.
            string scomposto = testo.Normalize(NormalizationForm.FormD);
            StringBuilder sb = new StringBuilder(scomposto.Length);
            foreach (char c in scomposto)
            {
                UnicodeCategory cat = CharUnicodeInfo.GetUnicodeCategory(c);
                if (cat == UnicodeCategory.NonSpacingMark)
                {
                    continue;
                }
                if (c == '\r' || c == '\n' || c == '\t')
                {
                    sb.Append(' ');
                }
                else if (c < 32 || c > 126)
                {
                    // '€' has no decomposition and becomes 'E'; any other non-ASCII char,
                    // including each half of a surrogate pair, becomes one space.
                    sb.Append(c == '€' ? 'E' : ' ');
                }
                else
                {
                    sb.Append(c);
                }
            }
            return sb.ToString();
        }
    }
}
