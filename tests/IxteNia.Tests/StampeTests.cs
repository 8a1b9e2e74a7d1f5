/*
 * Checks what reaches the Bluetooth printer for a stored invoice and for the end-of-round report,
 * the choice of printer and its persistence, and the PDF export of an order. Avvia declares a
 * paired device through an environment variable, starts new data with a fresh Tentata_Vendita and
 * opens the main menu. ScegliStampante then selects that device in Configurazione, and Fattura
 * writes one invoice with one row. Printing runs in a task, so Dialog waits for the dialog that
 * appears at its end before the test reads the printer file under Dati.Home.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading;
using Android.App;
using Android.Content;
using Android.Widget;
using AndroidX.RecyclerView.Widget;
using IxteNia.GestioneApplicazione;
using Xunit;

namespace IxteNia.Tests
{
    // Stampa sulla stampante Bluetooth (stand-in: $HOME/bluetooth/<nome>.txt), scelta della stampante, PDF dell'ordine
    public class StampeTests : IDisposable
    {
        // la lingua del dispositivo (virgola decimale), come nel launcher
        readonly CultureInfo lingua = CultureInfo.CurrentCulture;
        /// <summary>
        /// Italian formatting gives the comma amounts that the printed text is checked against,
        /// such as "7,32".
        /// </summary>
        public StampeTests() { CultureInfo.CurrentCulture = new CultureInfo("it-IT"); }
        public void Dispose() => CultureInfo.CurrentCulture = lingua;

        /// <summary>
        /// The file named after the paired printer under Dati.Home/bluetooth, from which the tests
        /// read the printed text.
        /// </summary>
        static string FileStampante => Path.Combine(Dati.Home, "bluetooth", "ZQ520.txt");

        // dati nuovi, giro chiuso; la ZQ520 è accoppiata al dispositivo
        static MainMenu Avvia()
        {
            // Declares one paired device as name=address. ScegliStampante picks entry 0 of the
            // list, so it selects this device.
            Environment.SetEnvironmentVariable("ANDROID_BT_DEVICES", "ZQ520=AC:3F:A4:11:22:33");
            Dati.Nuova();
            // A new Tentata_Vendita, so no selling state held in the static field is left over
            // from an earlier test.
            Cl_Applicazione.Obj_vendita = new Tentata_Vendita();
            return (MainMenu)Host.Start(typeof(MainMenu));
        }

        // la stampante si sceglie in Configurazione dall'elenco dei dispositivi accoppiati
        static void ScegliStampante()
        {
            Host.Start(typeof(Configurazione));
            // Discovery fills paired_devices, and its first entry is picked. The restart test
            // shows that the choice is kept.
            Host.FindView("btn_printer1discover").PerformClick();
            ((RecyclerView)Host.FindView("paired_devices")).PerformItemClick(0);
            Host.FindView("btn_printer1exit").PerformClick();
        }

        // una fattura registrata: cliente, una riga di 4 x 1,50 con iva al 22%
        static void Fattura()
        {
            // One row of 4 x 1,50 = 6,00 taxable, VAT 22% = 1,32, total 7,32, the figures the
            // printing tests look for. The header takes the app's terminal code.
            Dati.Esegui(@"INSERT OR REPLACE INTO AnagraficaClienti (Codice,RagioneSociale1,Indirizzo,Citta,Provincia,Cap,Partiva,Pagamento) VALUES ('C001','BAR ROSSI','VIA ROMA 1','MILANO','MI','20100','01234567890','RD');
INSERT OR REPLACE INTO ARTICOLI (Codice,Descrizione,IVA,UM) VALUES ('A1','ACQUA NATURALE',22,'PZ');
INSERT OR REPLACE INTO TABELLE (TIPO,CODICE,DESCRIZIONE) VALUES ('PAG','RD','RIMESSA DIRETTA');
INSERT OR REPLACE INTO Testata_Ordine (NumeroOrdine,Data_Ordine,Data_Consegna,Data_Registrazione,Codice_Terminale,Codice_Cliente,Nome_Cliente1,Codice_Pagamento,IVA,TOTALE,Imponibile1,Perciva1,Iva1,TipoDocumento,NumeroDocumento)
 VALUES (5,'2024-03-01 10:00:00','2024-03-01 10:00:00','2024-03-01 10:00:00','" + Cl_Applicazione.Codice_terminale + @"','C001','BAR ROSSI','RD',1.32,7.32,6,22,1.32,'F','5');
INSERT OR REPLACE INTO Righe_Ordini (NumeroOrdine,NumeroRiga,Codice_Articolo_ordine,Descrizione_Articolo_ordine,Quantita_ordine,Prezzo_Unitario_ordine,Totale_Riga,IVA) VALUES (5,1,'A1','ACQUA NATURALE',4,1.5,6,22);");
        }

        // la stampa gira in un task: finita, PrintModule offre la copia
        static AlertDialog Dialog(string titolo)
        {
            // Checks up to 600 times, sleeping 50 ms after each miss, which is about 30 seconds.
            // Host.Describe is added to the timeout message to show what was on screen.
            for (int i = 0; i < 600; i++, Thread.Sleep(50))
                if (Host.TopDialog is AlertDialog d && d.Title == titolo) return d;
            throw new TimeoutException("nessun dialog " + titolo + "\n" + Host.Describe());
        }

        [Fact]
        public void La_fattura_arriva_alla_stampante_con_cliente_righe_iva_e_totali()
        {
            var menu = Avvia();
            ScegliStampante();
            Fattura();
            // "5" is the document number that Fattura stored.
            Cl_Applicazione.Obj_vendita.Stampa(1012, "5", menu, false); // come Cl_Ordine.PrintDoc

            Dialog("STAMPA").PressButton((int)DialogButtonType.Positive); // "NO": nessuna copia
            string stampa = File.ReadAllText(FileStampante);
            Assert.Contains("TEXT 5 0 10 30 Fattura N", stampa);
            Assert.Contains("BAR ROSSI", stampa);
            Assert.Contains("ACQUA NATURALE", stampa);
            // The VAT line prints the rate, the taxable amount and the tax: 22, 6,00 and 1,32.
            Assert.Contains("22     6,00 1,32", stampa);
            Assert.Contains("Tot. Doc :     7,32", stampa);
            // Once printing ends, control is back on the menu that was passed to Stampa.
            Assert.Same(menu, Host.Top);
        }

        [Fact]
        public void La_stampa_di_fine_giro_porta_alla_chiusura_del_giro()
        {
            Avvia();
            ScegliStampante();
            // The first tap opens the round and the second ends it, and ending it prints the
            // end-of-round report.
            Host.FindView("btninizio_giro").PerformClick();
            Host.FindView("btninizio_giro").PerformClick();

            Dialog("STAMPA").PressButton((int)DialogButtonType.Positive);
            Assert.Contains("FINE GIRO", File.ReadAllText(FileStampante));
            Assert.Equal("Chiudere il giro di tentata vendita?", Dialog("Fine giro").Message);
            Dialog("Fine giro").PressButton((int)DialogButtonType.Positive);
            // STATO 0 means the round is closed again.
            Assert.Equal("0", Dati.Valore("SELECT STATO FROM TERMINALTENTATA"));

            // il giro dopo: l'incasso di oggi sì, quello di un giro passato no
            Dati.Esegui("UPDATE PARTITE SET TotaleIncasso = 10, Incasso1 = 10, Tipoincasso1 = 'C', DataIncasso1 = '" + DateTime.Now.ToString("yyyy-MM-dd HH:mm") + "' WHERE NumeroDoc = 'FT 2026/015';" +
                "UPDATE PARTITE SET TotaleIncasso = 20, Incasso1 = 20, Tipoincasso1 = 'C', DataIncasso1 = '2000-01-01 10:00' WHERE NumeroDoc = 'FT 2025/230'");
            // Deleting the file means the checks below read only the second round's print.
            File.Delete(FileStampante);
            Host.FindView("btninizio_giro").PerformClick();
            Host.FindView("btninizio_giro").PerformClick();
            Dialog("STAMPA").PressButton((int)DialogButtonType.Positive);
            Assert.Contains("FT 2026/015", File.ReadAllText(FileStampante));
            Assert.DoesNotContain("FT 2025/230", File.ReadAllText(FileStampante));
        }

        [Fact]
        public void La_stampante_scelta_resta_al_riavvio()
        {
            Avvia();
            ScegliStampante();
            Dati.Chiudi();
            // Clearing the static printer data makes the next start load the saved choice instead
            // of reusing the values held in memory.
            Printer1Data.Name = Printer1Data.MACAddress = null; // un processo nuovo
            Host.Start(typeof(MainMenu)); // Utils.LoadConfig
            Host.Start(typeof(Configurazione));

            Assert.Equal("ZQ520", ((TextView)Host.FindView("txt_printer1name")).Text);
            Assert.Equal("AC:3F:A4:11:22:33", ((TextView)Host.FindView("txt_printer1address")).Text);
        }

        [Fact]
        public void Senza_stampante_la_stampa_propone_l_elenco_dei_dispositivi()
        {
            var menu = Avvia();
            // ScegliStampante is not called, so no printer is configured when Stampa runs.
            Fattura();
            Cl_Applicazione.Obj_vendita.Stampa(1012, "5", menu, false);

            Assert.Equal("Nessuna stampante configurata.\nVuoi vedere la lista dei dispositivi ?", Dialog("ATTENZIONE").Message);
            // The negative button is labelled "SI" and opens the list of Bluetooth devices.
            Dialog("ATTENZIONE").PressButton((int)DialogButtonType.Negative); // "SI"
            Assert.IsType<BluetoothDeviceList>(Host.Top);
        }

        [Fact]
        public void Il_pdf_dell_ordine_contiene_le_righe_e_va_al_visualizzatore()
        {
            Avvia();
            Fattura();
            Host.Start(typeof(ElencoOrdini));
            // The row's close view builds the PDF and sends it to an external viewer, which the
            // test sees as an intent.
            Host.FindView("listaOrdini/0/DL_TO_Segnalibro_Ordini_chiudi").PerformClick();

            // Single throws if there is no PDF intent or more than one.
            var vista = Host.ExternalIntents.Single(i => i.Type == "application/pdf");
            string pdf = vista.Data.Path;
            Assert.Equal(Path.Combine(Dati.Home, "DCIM", "ordinipdf"), Path.GetDirectoryName(pdf));
            Assert.StartsWith("%PDF", File.ReadAllText(pdf));
            // Reads the content stream of page 1 with iTextSharp. Shown text appears there as
            // "(text)Tj".
            string pagina = System.Text.Encoding.ASCII.GetString(new iTextSharp.text.pdf.PdfReader(pdf).GetPageContent(1));
            Assert.Contains("(ACQUA NATURALE)Tj", pagina);
            Assert.Contains("(7,32)Tj", pagina);
        }
    }
}
