/*
 * Drives the customer screens through the UI as an agent would, finding views by id or by paths
 * such as "listaclienti/0/iconexpired" that reach a child inside a list row. The constructor sets
 * up each test: it switches the culture to it-IT and enables new customers and questionnaires. It
 * also adds two ZETA customers, restarts MainMenu on the changed data and presses btnInserimento,
 * which opens the screen holding listaclienti. Dispose puts back the culture saved in lingua, so
 * tests that run later in the process see the original one.
 */
using System;
using System.Globalization;
using Android.App;
using Android.Views;
using Android.Widget;
using IxteNia.GestioneApplicazione;
using Xunit;

namespace IxteNia.Tests
{
    // Clienti: elenco e ricerca, nuovo cliente, destinazione, questionario (dal menu, come l'agente)
    public class ClientiTests : IDisposable
    {
        /// <summary>
        /// Field initializers run before the constructor body, so this captures the culture before
        /// it is replaced.
        /// </summary>
        readonly CultureInfo lingua = CultureInfo.CurrentCulture;

        public ClientiTests()
        {
            // l'app gira su un Android in italiano (date dd/MM/yyyy)
            CultureInfo.CurrentCulture = new CultureInfo("it-IT");
            Dati.Nuova();
            Host.Start(typeof(MainMenu));
            // The two flags show btnNuovoCliente and the questionnaire icon that later tests
            // expect. C001 carries Pagamento XX and Canale YY, which the edit test expects to
            // survive a save.
            Dati.Esegui(@"UPDATE PARAMETRI SET Abilita_cliente_Nuovo = 1, GESTIONE_QUESTIONARI = 1;
INSERT INTO AnagraficaClienti (Codice,RagioneSociale1,Indirizzo,Citta,Provincia,Pagamento,Canale) VALUES ('C001','ZETA BAR','VIA ROMA 1','MILANO','MI','XX','YY'),('C002','ZETA ALIMENTARI','VIA VERDI 2','PAVIA','PV','','');");
            // Closing and restarting makes the menu start on the changed PARAMETRI.
            Dati.Chiudi();
            Host.Start(typeof(MainMenu));
            Tocca("btnInserimento");
        }

        public void Dispose() => CultureInfo.CurrentCulture = lingua;

        static void Tocca(string id) => Host.FindView(id).PerformClick();
        static void Scrivi(string id, string testo) => ((EditText)Host.FindView(id)).Text = testo;
        /// <summary>
        /// Cast to AdapterView so tests can read Count and call PerformItemClick on any list.
        /// </summary>
        static AdapterView Elenco(string id) => (AdapterView)Host.FindView(id);

        /// <summary>
        /// Types into the search field and presses the search button, narrowing listaclienti to
        /// matching customers.
        /// </summary>
        void Cerca(string testo)
        {
            Scrivi("edtricerca_cliente", testo);
            Tocca("btn_ric_cli");
        }

        [Fact]
        public void La_ricerca_restringe_l_elenco_e_la_riga_sceglie_il_cliente()
        {
            // 000001 dei dati dell'host ha dello scaduto, 000002 no
            Assert.Equal(Resource.Drawable.radio_clir, ((ImageView)Host.FindView("listaclienti/0/iconexpired")).ImageResource);
            Assert.Equal(Resource.Drawable.radio_off, ((ImageView)Host.FindView("listaclienti/1/iconexpired")).ImageResource);
            // ZETA matches both constructor rows, giving 2, while ZETA BAR leaves only C001,
            // giving 1.
            Cerca("ZETA");
            Assert.Equal(2, Elenco("listaclienti").Count);
            Cerca("ZETA BAR");
            Assert.Equal(1, Elenco("listaclienti").Count);

            // Clicking the only remaining row opens TestataOrdine and loads the customer into the
            // static members of Cl_Cliente.
            Elenco("listaclienti").PerformItemClick(0);

            Assert.IsType<TestataOrdine>(Host.Top);
            Assert.Equal("C001", Cl_Cliente.Codice);
            Assert.Equal("ZETA BAR", Cl_Cliente.Nome);
        }

        [Fact]
        public void Il_nuovo_cliente_si_registra_con_stato_N_e_senza_ragione_sociale_no()
        {
            // Visible because the constructor set Abilita_cliente_Nuovo to 1.
            Assert.Equal(ViewStates.Visible, Host.FindView("btnNuovoCliente").Visibility);
            Tocca("btnNuovoCliente");
            // Confirming an empty form must only show the toast and write no row with Stato N.
            Tocca("btnConfermaNuovoCliente");
            Assert.Contains("Inserire la ragione sociale", Host.Toasts);
            Assert.Equal("0", Dati.Valore("SELECT count(*) FROM AnagraficaClienti WHERE Stato = 'N'"));

            Scrivi("edtragionesociale1", "TABACCHI BIANCHI");
            Scrivi("edtlocalita", "PAVIA");
            // With a name and city the save succeeds and returns to the customer list. The stored
            // code is N00001, the first one on a database with no N customers.
            Tocca("btnConfermaNuovoCliente");

            Assert.IsType<ElencoClienti>(Host.Top);
            Assert.Equal("N00001|TABACCHI BIANCHI|PAVIA", Dati.Valore("SELECT Codice || '|' || RagioneSociale1 || '|' || Citta FROM AnagraficaClienti WHERE Stato = 'N'"));
        }

        [Fact]
        public void La_modifica_dalla_scheda_non_perde_i_codici_che_le_tabelle_non_hanno()
        {
            Cerca("ZETA BAR");
            Elenco("listaclienti").PerformItemClick(0);
            Tocca("btnAnagrafica");
            // Opens the card from the order header, so the save below updates C001 instead of
            // adding a customer.
            Tocca("cl_new_detail");
            Scrivi("edttelefono", "029999");
            Tocca("btnConfermaNuovoCliente");

            // Only the phone changed, yet Pagamento and Canale must keep XX and YY, and the row is
            // marked Stato M.
            Assert.Equal("029999|XX|YY|M", Dati.Valore("SELECT Telefono || '|' || Pagamento || '|' || Canale || '|' || Stato FROM AnagraficaClienti WHERE Codice = 'C001'"));
        }

        [Fact]
        public void Le_note_dalla_testata_mostrano_la_fatturazione_del_cliente()
        {
            // BAR CENTRALE is not among the constructor rows, so this match comes from the host
            // data.
            Cerca("BAR CENTRALE");
            Elenco("listaclienti").PerformItemClick(0);
            Tocca("btnNota");

            Assert.IsType<Note_Cliente>(Host.Top);
            // The billing name field ends with a space, so the expected text keeps it before the
            // separator.
            Assert.Equal("BAR CENTRALE SNC |VIA ROMA 1|MILANO", ((TextView)Host.FindView("cl_FATNOME")).Text + "|" + ((TextView)Host.FindView("cl_DescInd")).Text + "|" + ((TextView)Host.FindView("cl_DescCitta")).Text);
        }

        [Fact]
        public void La_destinazione_scelta_diventa_il_vettore_dell_ordine()
        {
            // Two destinations for C001, so row 1 in DestListView is D02.
            Dati.Esegui("INSERT INTO SIADES (DES_CLI,DES_DES,DES_DES1,DES_DES2,DES_DES3) VALUES ('C001','D01','MAGAZZINO NORD','VIA PO 3','MONZA'),('C001','D02','PUNTO VENDITA','VIA TEVERE 4','LODI')");
            Cerca("ZETA BAR");
            Elenco("listaclienti").PerformItemClick(0);
            Tocca("btnadddestinazione");

            Elenco("DestListView").PerformItemClick(1);

            // The chosen destination code is stored in Cl_Ordine.vettore and its name replaces the
            // header company name.
            Assert.Equal("D02", Cl_Ordine.vettore);
            Assert.Equal("PUNTO VENDITA", ((TextView)Host.FindView("txti_RagSociale_f")).Text);
        }

        [Fact]
        public void Il_questionario_risposto_si_registra_col_punteggio()
        {
            // One active questionnaire with two type B questions weighing 10 and 5, only the first
            // mandatory.
            Dati.Esegui(@"INSERT INTO TESTATA_QUESTIONARIO (CODICE,DESCRIZIONE,VALIDITADAL,VALIDITAAL,ATTIVOCLIENTI,OBBLIGATORIOCLIENTI,CLIENTIPERIODICITA) VALUES (1,'ESPOSIZIONE','2020-01-01','2099-12-31','S','S',30);
INSERT INTO PAGINE VALUES (1,1,'GENERALE');
INSERT INTO TIPOLOGIA_DOMANDA (CODICEQUESTIONARIO,CODICETIPODOMANDA,TIPOLOGIA,PESO) VALUES (1,'1','B',10),(1,'2','B',5);
INSERT INTO DETTAGLIO_QUESTIONARIO (CODICEQUESTIONARIO,CODICEDOMANDA,CODICEPAGINA,POSIZIONE,CODICETIPODOMANDA,OBBLIGATORIO,DESCRIZIONE) VALUES (1,1,1,1,'1','S','Espone il materiale?'),(1,2,1,2,'2','N','Frigo pulito?');");
            Cerca("ZETA BAR");
            // The row icon shows because a questionnaire is active, and clicking it opens the
            // questionnaire list.
            Assert.Equal(ViewStates.Visible, Host.FindView("listaclienti/0/iconr").Visibility);
            Host.FindView("listaclienti/0/iconr").PerformClick();
            Elenco("lista_tes_questionario").PerformItemClick(0);

            // Only the first question is checked, so the score must equal its weight, 10, and
            // question 2 is stored as not answered.
            Host.FindView("listView_dettaglioquestionari/0/checkr").PerformClick();
            Tocca("btn_Registra");

            Assert.Equal("S|10", Dati.Valore("SELECT HARISPOSTO || '|' || CAST(PUNTEGGIO_TESTATA AS INT) FROM RISPOSTE_Questionari WHERE CLIENTE = 'C001' AND CODICERISPOSTADOMANDA = '1'"));
            Assert.Equal("N", Dati.Valore("SELECT HARISPOSTO FROM RISPOSTE_Questionari WHERE CLIENTE = 'C001' AND CODICERISPOSTADOMANDA = '2'"));
            // The questionnaire list then marks it reached with S.
            Assert.Equal("S", ((TextView)Host.FindView("lista_tes_questionario/0/RECORDQ_Raggiunto")).Text);
        }

        [Fact]
        public void Le_risposte_di_testo_e_numero_si_scrivono_nei_loro_dialog()
        {
            // Question 1 has type S and question 2 type N, which open a text dialog and a numeric
            // dialog.
            Dati.Esegui(@"INSERT INTO TESTATA_QUESTIONARIO (CODICE,DESCRIZIONE,VALIDITADAL,VALIDITAAL,ATTIVOCLIENTI,OBBLIGATORIOCLIENTI,CLIENTIPERIODICITA) VALUES (1,'ESPOSIZIONE','2020-01-01','2099-12-31','S','S',30);
INSERT INTO PAGINE VALUES (1,1,'GENERALE');
INSERT INTO TIPOLOGIA_DOMANDA (CODICEQUESTIONARIO,CODICETIPODOMANDA,TIPOLOGIA,PESO) VALUES (1,'1','S',10),(1,'2','N',5);
INSERT INTO DETTAGLIO_QUESTIONARIO (CODICEQUESTIONARIO,CODICEDOMANDA,CODICEPAGINA,POSIZIONE,CODICETIPODOMANDA,OBBLIGATORIO,DESCRIZIONE) VALUES (1,1,1,1,'1','S','Concorrenti?'),(1,2,1,2,'2','N','Metri di scaffale?');");
            Cerca("ZETA BAR");
            Host.FindView("listaclienti/0/iconr").PerformClick();

            Host.FindView("listView_dettaglioquestionari/0/rpdetquest_rtesto").PerformClick();
            Scrivi("et_note_descrizione_view", "DUE CONCORRENTI");
            ((AlertDialog)Host.TopDialog).PressButton(-2); // Conferma
            Host.FindView("listView_dettaglioquestionari/1/rpdetquest_rnumero").PerformClick();
            // Keys 1 and 2 give 12, Scrivi then replaces it with "12," and keys 0 and 5 append, so
            // the field reads 12,05.
            Tocca("Button_num_1");
            Tocca("Button_num_2");
            Scrivi("et_note_descrizione", "12,");   // la virgola dalla tastiera del telefono, poi 0 e 5 dal tastierino
            Tocca("Button_num_0");
            Tocca("Button_num_5");
            ((AlertDialog)Host.TopDialog).PressButton(-2);
            Tocca("btn_Registra");

            Assert.Equal("DUE CONCORRENTI|S", Dati.Valore("SELECT RISPOSTA_STRINGA || '|' || HARISPOSTO FROM RISPOSTE_Questionari WHERE CLIENTE = 'C001' AND CODICERISPOSTADOMANDA = '1'"));
            // printf %g prints the stored real without trailing zeros, so 12.05 shows the comma
            // was read as the decimal separator under it-IT.
            Assert.Equal("12.05|S", Dati.Valore("SELECT printf('%g', RISPOSTA_NUMERICA) || '|' || HARISPOSTO FROM RISPOSTE_Questionari WHERE CLIENTE = 'C001' AND CODICERISPOSTADOMANDA = '2'"));
        }
    }
}
