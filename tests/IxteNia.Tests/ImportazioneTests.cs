/*
 * Checks how files from head office are loaded into the SQLite tables. Files come either from
 * Assets on first start, from the Importazione activity, or straight through
 * MyDatabase.Importa_File with a fixed-width record built in the test. Each test starts from an
 * empty folder via Dati.Nuova and reads results back through Dati.Valore. Two tests import twice
 * to show that a second import replaces the rows rather than adding to them.
 */
using System.IO;
using System.Text;
using Android.App;
using Xunit;

namespace IxteNia.Tests
{
    public class ImportazioneTests
    {
        [Fact]
        public void Primo_avvio_importa_i_file_di_Assets_nelle_tabelle()
        {
            Dati.Nuova();
            Host.Start(typeof(MainMenu));

            // Each Assets file must yield exactly one row per line in its target table, so the
            // line count and the row count must match.
            foreach (var (file, tabella) in new[] { ("SIAGRU", "SOTTOREPARTI"), ("SIALIS", "LISTINO"), ("SIAART", "ARTICOLI"), ("GIRVIS", "GIRVIS"),
                                                    ("SIAAGE", "AGENTI"), ("SIATAB", "TABELLE"), ("SIAPAR", "PARTITE"), ("SIACLI", "AnagraficaClienti") })
                Assert.Equal(File.ReadAllLines("Assets/" + file + ".029").Length.ToString(), Dati.Valore("SELECT count(*) FROM " + tabella));
            // storico: una riga per cliente e articolo (la vendita più vecchia dello stesso articolo non la sostituisce)
            Assert.Equal("3", Dati.Valore("SELECT count(*) FROM STORICO"));
            // dati legati: ogni articolo ha il prezzo del listino base, c'è un giro per ogni giorno, le partite sono di clienti
            Assert.Equal(Dati.Valore("SELECT count(*) FROM ARTICOLI"), Dati.Valore("SELECT count(*) FROM ARTICOLI A JOIN LISTINO L ON L.Codicearticolo = A.articolosconto AND L.Codice = '1'"));
            // The GIRVIS rows that join to a real customer must cover 7 distinct days.
            Assert.Equal("7", Dati.Valore("SELECT count(DISTINCT G.GIORNO) FROM GIRVIS G JOIN AnagraficaClienti A ON A.Codice = G.CLIENTE"));
            Assert.Equal(Dati.Valore("SELECT count(*) FROM PARTITE"), Dati.Valore("SELECT count(*) FROM PARTITE P JOIN AnagraficaClienti A ON A.Codice = P.Cliente"));
        }

        [Fact]
        public void Importazione_carica_SIACLI_419_e_apre_l_elenco_clienti_e_la_seconda_volta_sostituisce()
        {
            Dati.Nuova();
            // The activity is started twice; if the second import added rows instead of replacing
            // them, the count below would be 4, not 2.
            Host.Start(typeof(Importazione));
            Host.Start(typeof(Importazione));

            Assert.IsType<ElencoClienti>(Host.Top);
            Assert.Equal("2", Dati.Valore("SELECT count(*) FROM AnagraficaClienti"));
            Assert.Equal("PANETTERIA COLOMBO|VIA MAZZINI 8|BRESCIA|BS|1|419",
                         Dati.Valore("SELECT RagioneSociale1 || '|' || Indirizzo || '|' || Citta || '|' || Provincia || '|' || CodiceListino || '|' || trim(Agente) FROM AnagraficaClienti WHERE Codice = '419002'"));
        }

        [Fact]
        public void SIAPAR_si_legge_col_suo_tracciato_segno_compreso_e_la_seconda_importazione_sostituisce()
        {
            Dati.Nuova();
            // A fixed-width SIAPAR record: the amount fields carry a trailing sign, so
            // "0000000005000-" is read as 5000 hundredths with a minus sign, which is -50.
            string riga = "000001".PadRight(10) + "0" + "310125" + "NC 2025/7".PadRight(14) + " R" + "0000000005000-" + "011224" +
                          "0000000005000-" + new string(' ', 71) + "011224" + "NC 2025/" + "029 ";
            // una partita con gli importi in bianco resta, a zero
            string vuota = riga.Replace("NC 2025/7 ", "NC 2025/8 ").Replace("0000000005000-", new string(' ', 14));
            // The same two records are imported twice; the count of 2 shows that the second pass
            // replaced the first.
            for (int i = 0; i < 2; i++)
                MyDatabase.Importa_File(new StreamReader(new MemoryStream(Encoding.ASCII.GetBytes(riga + "\n" + vuota + "\n"))), "SIAPAR");

            Assert.Equal("2", Dati.Valore("SELECT count(*) FROM PARTITE"));
            Assert.Equal("-50|-50|NC 2025/7|2025-01-31|029",
                         Dati.Valore("SELECT CAST(Importo AS int) || '|' || CAST(TotaleDoc AS int) || '|' || NumeroDoc || '|' || date(DataScadenza) || '|' || Agente FROM PARTITE WHERE NumeroDoc = 'NC 2025/7'"));
            // The record with blank amounts is still stored, with Importo and TotaleDoc at 0.
            Assert.Equal("0|0|029", Dati.Valore("SELECT CAST(Importo AS int) || '|' || CAST(TotaleDoc AS int) || '|' || Agente FROM PARTITE WHERE NumeroDoc = 'NC 2025/8'"));
        }

        [Fact]
        public void SIASCO_porta_gli_sconti_a_quantita_fino_al_settimo()
        {
            Dati.Nuova();
            Host.Start(typeof(MainMenu));
            // A fixed-width SIASCO record; "0500" becomes ScontoP1 5.0, and the assertion pins
            // only quantity slots 1 and 7, taken from the first and the last nine-digit group.
            string riga = "1" + "G1".PadRight(10) + "ACQ001".PadRight(15) + "010126" + "311226" + "0500" + "0000" + "0000" + "0000" + "00000" +
                          "000010005" + new string('0', 6) + "000020006" + "000030007" + "000040008" + "000050009" + "000060010" + "000070011";
            // Ricevi wraps the record in a stream and sends it through Importa_File under the name
            // SIASCO, the same way a received transmission file is handled.
            Dati.Ricevi("SIASCO", riga);

            Assert.Equal("ACQ001|5.0|10.0|5.0|70.0|11.0", Dati.Valore("SELECT Codicearticolo || '|' || ScontoP1 || '|' || OmaggiQ1 || '|' || ScontoQ1 || '|' || OmaggiQ7 || '|' || ScontoQ7 FROM SCONTI"));
        }
    }
}
