/*
 * Tests data transmission started from the menu, against the company server started here on a free
 * port. Avvia resets the data and starts ServerAziendale under Dati.Home; Menu writes the server
 * address into the received parameters, records an order, restarts MainMenu and presses
 * btnTrasmetti; Fine waits until the app's threads have finished. The asserts read server tables
 * with Leggi and local tables with Dati.Valore. Cl_Applicazione.Trasmetti_PDF is static, so the
 * test that sets it restores it in finally.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using Android.App;
using Android.Views;
using Android.Widget;
using IxteNia.GestioneApplicazione;
using Server;
using Xunit;

namespace IxteNia.Tests
{
    // Trasmissione dal menu (btnTrasmetti) col server aziendale (stubs/Server) avviato qui, su una porta libera
    public class TrasmissioneTests
    {
        [Fact]
        public void Ordine_e_incasso_vanno_al_server_segnati_trasmessi_e_tornano_i_dati_nuovi()
        {
            using (var server = Avvia())
            {
                // SOAP endpoint, plus a cash collection of 50 recorded on item FT 2026/015.
                var menu = Menu(server.Url + "ClientService.asmx", "UPDATE PARTITE SET Incasso1 = 50, TotaleIncasso = 50, Tipoincasso1 = 'C', Scadenzaincasso1 = '2026-12-10', DataIncasso1 = '2026-12-10 10:00' WHERE NumeroDoc = 'FT 2026/015'");
                Fine(menu);

                // The order, number 1, and its row reached the server tables, along with the 50
                // collected.
                Assert.Equal(1, (int)server.Leggi("SIA_Testata_Ordini").Rows[0]["NumeroOrdine"]);
                Assert.Equal("ACQ002", server.Leggi("SIA_Righe_Ordini").Rows[0]["Codice_Articolo_Ordine"]);
                Assert.Equal(50.0, server.Leggi("SIA_IncassiAgenti").Rows[0]["Incassato"]);
                // After sending, Testata_Ordine is empty and order 1 sits in the history with
                // BankTransID X.
                Assert.Equal("0|X", Dati.Valore("SELECT (SELECT count(*) FROM Testata_Ordine) || '|' || BankTransID FROM Testata_Ordine_Sto WHERE NumeroOrdine = 1"));
                // The item comes back with its collection cleared and the amount sent by the
                // server.
                Assert.Equal("35.4", Dati.Valore("SELECT Importo FROM PARTITE WHERE NumeroDoc = 'FT 2026/015' AND Incasso1 = 0"));
                // dal server: il prezzo cambiato e il cliente nuovo
                Assert.Equal("1.65", Dati.Valore("SELECT Prezzo FROM LISTINO WHERE Codice = '1' AND Codicearticolo = 'ACQ001'"));
                Assert.Equal("PANIFICIO VERDI SAS", Dati.Valore("SELECT RagioneSociale1 FROM AnagraficaClienti WHERE Codice = '000005'"));
                // agenti, canvass, statistiche, documento da consegnare, tabelle della scelta nel cliente nuovo
                Assert.Equal("2|1|1|5|1|1|4|1", Dati.Valore("SELECT (SELECT count(*) FROM AGENTI) || '|' || (SELECT count(*) FROM CANVASSM) || '|' || (SELECT count(*) FROM CANVASSD) || '|' || " +
                    "(SELECT count(*) FROM STATISTICHE) || '|' || (SELECT count(*) FROM SIA_TestataORDINI_CONTA) || '|' || (SELECT count(*) FROM SIA_RigheORDINI_CONTA) || '|' || " +
                    "(SELECT count(*) FROM TABELLE WHERE TIPO = 'VET') || '|' || (SELECT count(*) FROM TABELLE WHERE TIPO = 'TCL' AND FLAG = '1')"));
                Assert.Contains("Fine elaborazione...", menu.FindViewById<EditText>(Resource.Id.edtLog_Trasmissione).Text);
            }
        }

        [Fact]
        public void Con_Trasmetti_PDF_gli_ordini_accettati_dal_servizio_REST_vanno_nello_storico()
        {
            using (var server = Avvia())
            {
                // Setting the flag sends orders through the REST service; finally clears it even
                // when Fine fails its assert.
                Cl_Applicazione.Trasmetti_PDF = true;
                try
                {
                    // l'FTP che segue non ha host: la trasmissione finisce in errore dopo il REST
                    Fine(Menu(server.Url, "UPDATE PARAMETRI SET USER_FTP = 'agente'"));
                }
                finally
                {
                    Cl_Applicazione.Trasmetti_PDF = false;
                }
                Assert.Equal("1", server.Leggi("WEB_ORDINI").Rows[0]["NumeroOrdine"]);
                // The order is no longer pending and is in the history once.
                Assert.Equal("0|1", Dati.Valore("SELECT (SELECT count(*) FROM Testata_Ordine) || '|' || count(*) FROM Testata_Ordine_Sto WHERE NumeroOrdine = 1"));
            }
        }

        [Fact]
        public void Server_irraggiungibile_finisce_nel_messaggio_di_errore_e_l_ordine_resta_da_trasmettere()
        {
            string url;
            // The server is disposed as soon as its URL is read, so nothing answers at that
            // address during the transmission.
            using (var server = Avvia()) url = server.Url;
            var menu = Menu(url + "ClientService.asmx", "");
            Fine(menu);
            Assert.StartsWith("Errore...", menu.FindViewById<EditText>(Resource.Id.edtLog_Trasmissione).Text);
            // The order is still pending and can be sent on a later run.
            Assert.Equal("1", Dati.Valore("SELECT count(*) FROM Testata_Ordine WHERE NumeroOrdine = 1"));
        }

        static ServerAziendale Avvia()
        {
            // Data is reset first because the server's folder lives under Dati.Home.
            Dati.Nuova();
            return new ServerAziendale(Path.Combine(Dati.Home, "server"));
        }

        // primo avvio, l'indirizzo del servizio web dal file dei parametri della sede, un ordine registrato dalle schermate, poi il menu riaperto
        static MainMenu Menu(string indirizzo, string sql)
        {
            // First start, then the parameters with the address, the order and the optional SQL.
            Host.Start(typeof(MainMenu));
            Dati.Ricevi("SIAPARAMETRI", "UPDATE TERMINAL SET INDIRIZZO_WEB_SERVER = '" + indirizzo + "'");
            Dati.Ordine();
            // An empty string means no extra SQL.
            if (sql != "") Dati.Esegui(sql);
            Dati.Chiudi();
            // The menu is reopened so it reads the data closed just before.
            var menu = (MainMenu)Host.Start(typeof(MainMenu));
            menu.FindViewById<Button>(Resource.Id.btnTrasmetti).PerformClick();
            return menu;
        }

        // la trasmissione gira nei thread dell'app: finita quando Stop_Imp mostra "Chiudi" (e, col SOAP, c'è la data di aggiornamento)
        static void Fine(MainMenu menu)
        {
            var t = Stopwatch.StartNew();
            // The loop waits while the close button is hidden, or while the log reads "Fine
            // elaborazione" but PARAMETRI has no Data_Aggiornamento yet; an error log never
            // contains that text, so the button alone ends the wait.
            while (menu.FindViewById<Button>(Resource.Id.btnchiudi_trasmissione).Visibility != ViewStates.Visible
                   || (menu.FindViewById<EditText>(Resource.Id.edtLog_Trasmissione).Text.Contains("Fine elaborazione") && Dati.Valore("SELECT Data_Aggiornamento FROM PARAMETRI") == ""))
            {
                // After 60 seconds the test fails and shows the log.
                Assert.True(t.Elapsed < TimeSpan.FromSeconds(60), "trasmissione non finita: " + menu.FindViewById<EditText>(Resource.Id.edtLog_Trasmissione).Text);
                Thread.Sleep(100);
            }
        }
    }
}
