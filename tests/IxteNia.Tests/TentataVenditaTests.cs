/*
 * Exercises van-selling flows from the main menu as an agent would: loading stock with lots,
 * opening the round, counting coins, collecting on open items, documents generated from history,
 * and statistics. The constructor starts from new data and replaces the customers, open items,
 * statistics and van stock with its own rows: customer C1 with open items of 100 and 50. It then
 * restarts the menu and keeps it in a field for tests that call it directly. The helpers
 * Carico_Con_Lotti and Storico turn van selling on through Dati.Ricevi, write their own items and
 * restart before each flow. Numbers in SQL checks are formatted with printf "%g", so 12.0 reads as
 * 12.
 */
using System;
using System.Globalization;
using System.Linq;
using Android.App;
using Android.Content;
using Android.Widget;
using IxteNia.GestioneApplicazione;
using Xunit;

namespace IxteNia.Tests
{
    // Tentata vendita: carichi, giro, conta monete, scadenzario e incassi, statistiche (dal menu, come l'agente)
    public class TentataVenditaTests : IDisposable
    {
        readonly CultureInfo lingua = CultureInfo.CurrentCulture;
        /// <summary>
        /// Kept for tests that call menu methods directly, such as Run_Count_Money.
        /// </summary>
        readonly MainMenu menu;

        public TentataVenditaTests()
        {
            CultureInfo.CurrentCulture = new CultureInfo("it-IT");
            Dati.Nuova();
            Host.Start(typeof(MainMenu));
            // dati propri al posto di quelli spediti: un cliente con due partite aperte
            Dati.Esegui(@"UPDATE PARAMETRI SET TERMINALE = '029', AGENTE = 'A1', NOME_AGENTE = 'ROSSI';
DELETE FROM AnagraficaClienti; DELETE FROM PARTITE; DELETE FROM STATISTICHE; DELETE FROM GIACENZETENTATA;
INSERT INTO AnagraficaClienti (Codice,RagioneSociale1,Indirizzo,Citta,Agente) VALUES ('C1','BAR SPORT','VIA ROMA 1','MILANO','A1');
INSERT INTO PARTITE (Cliente,Tipo,DataScadenza,NumeroDoc,Prog,Rischio,Importo,DataDoc,TotaleDoc) VALUES
 ('C1','0','2026-01-31','F101',1,'3',100,'2025-12-31',100),('C1','0','2026-02-28','F102',1,'3',50,'2026-01-31',50);");
            // Closes and restarts so the app reads the rows written above.
            Dati.Chiudi();
            menu = (MainMenu)Host.Start(typeof(MainMenu));
        }

        public void Dispose() => CultureInfo.CurrentCulture = lingua;

        static void Tocca(string id) => Host.FindView(id).PerformClick();
        static void Scrivi(string id, string testo) => ((EditText)Host.FindView(id)).Text = testo;
        static string Testo(string id) => ((TextView)Host.FindView(id)).Text;

        // carico da magazzino registrato: le quantità per gli articoli dell'elenco nell'ordine, ogni riga col suo lotto e la scadenza
        static void Carico_Con_Lotti(string articoli, params (string qta, string lotto)[] righe)
        {
            // articoli is SQL VALUES text placed straight into the INSERT. The righe entries
            // follow the order of the on-screen item list, which can differ from the order in
            // articoli.
            Dati.Ricevi("SIAPARAMETRI", "UPDATE TERMINALTENTATA SET ABILITA_TENTATA_VENDITA = 'S'");
            Dati.Esegui("DELETE FROM ARTICOLI; INSERT INTO ARTICOLI (Codice,Descrizione,IVA,QxcC,QxcM) VALUES " + articoli + ";");
            Dati.Chiudi();
            Host.Start(typeof(MainMenu));
            Tocca("btnCaricoMagazzino");
            Tocca("button_carmag");
            Tocca("btnRicerca");
            // List row i gets quantity i here, and summary row i gets lot i in the loop below.
            for (int i = 0; i < righe.Length; i++)
            {
                ((AdapterView)Host.FindView("listaArticoli")).PerformItemClick(i);
                Scrivi("edtquantitavenduta", righe[i].qta);
                Tocca("btnok");
            }
            Tocca("btnRiepilogo");
            for (int i = 0; i < righe.Length; i++)
            {
                // For each summary row: open its lots, type the lot code and the same quantity,
                // confirm, set the expiry date on the first lot row through its date picker, then
                // confirm the lots.
                Tocca("listaRiepilogo/" + i + "/btnLotti");
                Scrivi("lottoqtanew", righe[i].lotto);
                Scrivi("qtanum1", righe[i].qta);
                Tocca("btnconferma");
                Tocca("lottilist/0/button1");
                var data = (DatePickerDialog)Host.TopDialog;
                data.UpdateDate(new DateTime(2027, 6, 30));
                data.PressButton((int)DialogButtonType.Positive);
                Tocca("floatingActionButtonConf");
            }
            // Registers the load.
            Tocca("btnConfermaDocumento");
        }

        [Fact]
        public void Il_carico_da_magazzino_registrato_con_il_lotto_porta_la_merce_nel_furgone()
        {
            Carico_Con_Lotti("('ART1','ACQUA NATURALE',22,6,1)", ("12", "L25"));

            // The lot is loaded with 12 and no opening quantity. The load counter becomes 1.
            Assert.Equal("ART1 L25 0 12", Dati.Valore("SELECT printf('%s %s %g %g', CODICEPRODOTTO, LOTTO, InizQtaUV1, CarQtaUV1) FROM GIACENZETENTATA"));
            Assert.Equal("1", Dati.Valore("SELECT Numero_CAR FROM TERMINALTENTATA"));
        }

        [Fact]
        public void Il_file_dei_carichi_ha_una_riga_per_lotto_di_ogni_articolo()
        {
            // l'elenco mostra ART2 per primo
            Carico_Con_Lotti("('ART1','ACQUA NATURALE',22,6,1),('ART2','ACQUA FRIZZANTE',22,6,1)", ("12", "L0"), ("6", "L1"));

            // Writes the load file named siacar.029 under Dati.Home. Only lines with the given
            // prefix are kept, read by fixed columns: code from 29, quantity from 44, lot from 68.
            MyDatabase.Esporta_Carichi(Dati.Home);
            var righe = System.IO.File.ReadAllLines(System.IO.Path.Combine(Dati.Home, "siacar.029")).Where(l => l.StartsWith("010029C")).Select(l => l.Substring(29, 15).Trim() + " " + l.Substring(44, 11) + " " + l.Substring(68, 25).Trim());
            // Quantities are 11 digits with the last four taken as decimals, so 12 becomes
            // 00000120000. One line is written per lot, in list order, with ART2 first.
            Assert.Equal(new[] { "ART2 00000120000 L0", "ART1 00000060000 L1" }, righe);
        }

        [Fact]
        public void La_fattura_fornitore_caricata_nel_furgone_non_si_propone_una_seconda_volta()
        {
            // Yesterday's date is used for the order header, the invoice and the delivery.
            string ieri = DateTime.Today.AddDays(-1).ToString("yyyy-MM-dd");
            // Applies two parameter updates, setting the company and turning van selling on.
            Dati.Ricevi("SIAPARAMETRI", "UPDATE TERMINAL SET SOCIETA = 'MELRALIX'", "UPDATE TERMINALTENTATA SET ABILITA_TENTATA_VENDITA = 'S'");
            Dati.Esegui($@"DELETE FROM ARTICOLI; INSERT INTO ARTICOLI (Codice,Descrizione,IVA,QxcC,QxcM) VALUES ('ART1','ACQUA NATURALE',22,6,1);
INSERT INTO Testata_Ordine_Sto (NumeroOrdine,Data_Ordine) VALUES (7,'{ieri}');
INSERT INTO SIAFTCAR (TERMINALE,ANNO,NUMEROORDINE,DATAORDINE,NUMEROFATTURA,DATAFATTURA,DATACONSEGNA,NRiga,CODICEARTICOLO,QUANTITATOTALE,Lotto,QtaLotto,ScadenzaLotto,New)
 VALUES ('029','2026','000007','{ieri}','FT 900','{ieri}','{ieri}',1,'ART1',24,'L9',24,'2027-05-31','');");
            Dati.Chiudi();
            Host.Start(typeof(MainMenu));
            Tocca("btnCaricoMagazzino");
            Tocca("button_carmag");
            ((AdapterView)Host.FindView("listaFattureOrd")).PerformItemClick(0);
            Tocca("btnConfermaDocumento");
            // Loading the first supplier invoice puts its 24 pieces of lot L9 in the van.
            Assert.Equal("ART1 L9 24", Dati.Valore("SELECT printf('%s %s %g', CODICEPRODOTTO, LOTTO, InizQtaUV1 + CarQtaUV1) FROM GIACENZETENTATA"));

            Tocca("btnCaricoMagazzino");
            Tocca("button_carmag");
            // Opening the load a second time lists no invoices, so the one already loaded is not
            // offered again.
            Assert.Equal(0, ((AdapterView)Host.FindView("listaFattureOrd")).Count);
        }

        [Fact]
        public void Il_giro_si_apre_con_le_giacenze_riportate_e_resta_aperto_al_riavvio()
        {
            // The lot holds 10 + 5 - 3 = 12. Opening the round carries 12 as the opening quantity
            // and zeroes loaded and sold.
            Dati.Esegui("INSERT INTO GIACENZETENTATA (CODICEPRODOTTO,LOTTO,SCADENZA,InizQtaUV1,CarQtaUV1,VendutoQTAUV1) VALUES ('ART1','L1','2027-01-31',10,5,3)");
            Tocca("btninizio_giro");
            Assert.Equal("1", Dati.Valore("SELECT STATO FROM TERMINALTENTATA"));
            Assert.Equal("12|0|0", Dati.Valore("SELECT printf('%g|%g|%g', InizQtaUV1, CarQtaUV1, VendutoQTAUV1) FROM GIACENZETENTATA"));

            // A closed database and a new Tentata_Vendita act as a fresh process. The button still
            // reads "Fine giro", so the round is still open.
            Dati.Chiudi();
            Cl_Applicazione.Obj_vendita = new Tentata_Vendita(); // un processo nuovo
            Host.Start(typeof(MainMenu));
            Assert.Equal("Fine giro", Testo("btninizio_giro"));
        }

        [Fact]
        public void La_conta_monete_rifiuta_un_residuo_e_salva_i_tagli_che_pareggiano_gli_incassi()
        {
            // A collection of 60 on F101 is the total that the counted cash must match.
            Dati.Esegui("UPDATE PARTITE SET Incasso1 = 60 WHERE NumeroDoc = 'F101'");
            menu.Run_Count_Money();
            // Selects the 50 denomination and counts one, which leaves a residual of 10,00.
            Tocca("txt_mon50");
            Tocca("button1");
            Assert.Equal("10,00", Testo("txt_ResiduoConta"));
            // After the 00 key the residual is back to 60,00. Pressing 1 again leaves it short of
            // zero, so exit is refused and nothing is saved.
            Tocca("button00");
            Assert.Equal("60,00", Testo("txt_ResiduoConta"));
            Tocca("button1");
            Tocca("fabmonexit");
            Assert.Equal("Il residuo deve essere a zero", ((AlertDialog)Host.TopDialog).Message);
            Assert.Equal("0", Dati.Valore("SELECT count(*) FROM TOTMONETE"));

            ((AlertDialog)Host.TopDialog).PressButton((int)DialogButtonType.Positive);
            // Adding one 10 makes 50 + 10 = 60 and the residual zero, so exit saves one unit of
            // each denomination.
            Tocca("txt_mon10");
            Tocca("button1");
            Tocca("fabmonexit");
            Assert.Equal("1", Dati.Valore("SELECT valore FROM TOTMONETE WHERE tipo = '50'"));
            Assert.Equal("1", Dati.Valore("SELECT valore FROM TOTMONETE WHERE tipo = '10'"));
        }

        [Fact]
        public void Due_partite_incassate_in_due_pagamenti_si_registrano_sulle_partite()
        {
            Tocca("btnInserimento");
            ((AdapterView)Host.FindView("listaclienti")).PerformItemClick(0);
            Tocca("btnIncassi");
            // 100 + 50 of open items.
            Assert.Equal("150,00", Testo("totgenerale"));

            // incasso sulle due partite selezionate: 120 salda la prima e ne lascia 30 sulla seconda
            Host.FindView("list_vociscaduto/0/checkBox1").PerformClick();
            Host.FindView("list_vociscaduto/1/checkBox1").PerformClick();
            Tocca("Button_incasso");
            Scrivi("edtIncassoPartita", "120");
            Tocca("btnOk");
            // secondo pagamento, con assegno, sulla seconda partita
            Tocca("list_vociscaduto/1/NUMDOCUMENTO");
            Tocca("btnIncasso2");
            Scrivi("edtIncassoPartita2", "30");
            Tocca("chkAssegno2");
            Scrivi("edtAssegnoPartita2", "123456");
            Scrivi("edtAbiPartita2", "03069");
            Scrivi("edtCabPartita2", "01600");
            Tocca("btnOk");
            Assert.Equal("0,00", Testo("totgenerale"));
            Tocca("Btn_Registra_Part");

            Assert.Equal("100 C", Dati.Valore("SELECT printf('%g ', Incasso1) || Tipoincasso1 FROM PARTITE WHERE NumeroDoc = 'F101'"));
            // F102 keeps both payments: 20 in cash and 30 by cheque with its number.
            Assert.Equal("20 C 30 A 123456", Dati.Valore("SELECT printf('%g %s %g %s %s', Incasso1, Tipoincasso1, Incasso2, Tipoincasso2, Nassegno2) FROM PARTITE WHERE NumeroDoc = 'F102'"));
        }

        // documenti dello storico (trasmessi): ART1 nel listino 1 (confezione da 6, QxcC 1 come dal servizio web), il lotto L1 nel furgone
        static void Storico(string sql)
        {
            // One item with six pieces to the pack, on price list 1 at 1,5, and van lot L1 with 10
            // loaded and 4 sold. The caller's SQL is added after these rows.
            Dati.Ricevi("SIAPARAMETRI", "UPDATE TERMINALTENTATA SET ABILITA_TENTATA_VENDITA = 'S'");
            Dati.Esegui(@"DELETE FROM ARTICOLI; INSERT INTO ARTICOLI (Codice,Descrizione,IVA,QConf,QxcC,QxcM) VALUES ('ART1','ACQUA NATURALE',22,6,1,1);
DELETE FROM LISTINO; INSERT INTO LISTINO (Codice,Codicearticolo,Prezzo) VALUES ('1','ART1',1.5);
INSERT INTO GIACENZETENTATA (CODICEPRODOTTO,LOTTO,SCADENZA,CarQtaUV1,VendutoQTAUV1) VALUES ('ART1','L1','2027-06-30',10,4);" + sql);
            Dati.Chiudi();
            Host.Start(typeof(MainMenu));
        }

        [Fact]
        public void La_nota_di_credito_dalla_fattura_dello_storico_col_reintegro_rimette_la_merce_nel_furgone()
        {
            Storico(@"INSERT INTO Testata_Ordine_Sto (NumeroOrdine,Data_Ordine,Data_Consegna,Codice_Cliente,TipoDocumento,NumeroDocumento) VALUES (40,'2026-01-10','2026-01-10','C1','F','7');
INSERT INTO Righe_Ordini_Sto (NumeroOrdine,NumeroRiga,Codice_Articolo_ordine,Quantita_ordine,UV_ordine,Prezzo_Unitario_ordine,IVA) VALUES (40,1,'ART1',4,'U',0.25,22);
INSERT INTO Righe_Ordini_LOTTI_Sto (NumeroOrdine,NumeroRiga,Codice_Articolo_ordine,LOTTO,Scadenza,Quantita) VALUES (40,1,'ART1','L1','2027-06-30',4);");
            // lo sconto canvass dell'ultima riga d'ordine resta sull'articolo che il generatore riusa
            Cl_Ordine.item_articolo = new DefinizioneTipi.TableArticoli { ScontoP5Applicato = 10 };
            Tocca("btnConsultazione");
            Tocca("btnStorico");
            Tocca("listaOrdini/0/DL_TO_Documenti");
            ((AlertDialog)Host.TopDialog).PressItem(0);
            ((AlertDialog)Host.TopDialog).PressButton((int)DialogButtonType.Positive);
            Tocca("btnConfermaDocumento");
            // il totale della fattura: 4 x 0,25 al pezzo più iva 22%
            Assert.Equal("N 1 1.22", Dati.Valore("SELECT TipoDocumento || ' ' || NumeroDocumento || ' ' || TOTALE FROM Testata_Ordine"));
            // The 4 returned are added to the loaded quantity, 10 + 4 = 14, while sold stays 4.
            Assert.Equal("14 4", Dati.Valore("SELECT printf('%g %g', CarQtaUV1, VendutoQTAUV1) FROM GIACENZETENTATA"));
        }

        [Fact]
        public void I_lotti_della_riga_di_vendita_registrata_si_riaprono_dal_riepilogo()
        {
            Storico("");
            // Opening the round carries 10 - 4 = 6 into the opening quantity. That 6 is the stock
            // shown next to the 3 just sold.
            Tocca("btninizio_giro");
            Tocca("btnInserimento");
            ((AdapterView)Host.FindView("listaclienti")).PerformItemClick(0);
            Tocca("btnDocumenti_TestataOrdine");
            Tocca("btn_FAT");
            ((AdapterView)Host.FindView("listaArticoli")).PerformItemClick(0);
            Scrivi("edtquantitavenduta", "3");
            Tocca("btnok");
            Tocca("btnRiepilogo");
            Tocca("listaRiepilogo/0/btnLotti");
            Assert.Equal("L1 3 6", Testo("lottilist/0/Lotto") + " " + Testo("lottilist/0/QTA") + " " + Testo("lottilist/0/giacenza"));
        }

        [Fact]
        public void La_fattura_differita_raccoglie_i_due_DDT_scelti_del_cliente_senza_muovere_il_furgone()
        {
            // Two DDTs of 2 and 3 pieces for C1, both selected for one deferred invoice.
            Storico(@"INSERT INTO Testata_Ordine_Sto (NumeroOrdine,Data_Ordine,Codice_Cliente,TipoDocumento,NumeroDocumento) VALUES (41,'2026-01-10','C1','D','11'),(42,'2026-01-12','C1','D','12');
INSERT INTO Righe_Ordini_Sto (NumeroOrdine,NumeroRiga,Codice_Articolo_ordine,Quantita_ordine,Prezzo_Unitario_ordine) VALUES (41,1,'ART1',2,1.5),(42,1,'ART1',3,1.5);");
            Tocca("btnInserimento");
            ((AdapterView)Host.FindView("listaclienti")).PerformItemClick(0);
            Tocca("btnDocumenti_TestataOrdine");
            Tocca("btn_Differita");
            Tocca("lista_DDT/0/CheckRow");
            Tocca("lista_DDT/1/CheckRow");
            Tocca("btnFatturazione");
            Tocca("btnConfermaDocumento");
            // One invoice of type E, number 1, with 2 + 3 = 5 pieces in its rows.
            Assert.Equal("E 1 5", Dati.Valore("SELECT printf('%s %s %g', TipoDocumento, NumeroDocumento, (SELECT sum(Quantita_ordine) FROM Righe_Ordini)) FROM Testata_Ordine"));
            Assert.Equal("1", Dati.Valore("SELECT NumeroFattDiff FROM TERMINALTENTATA"));
            // The van stock is unchanged at 10 loaded and 4 sold.
            Assert.Equal("10 4", Dati.Valore("SELECT printf('%g %g', CarQtaUV1, VendutoQTAUV1) FROM GIACENZETENTATA"));
        }

        [Fact]
        public void La_fattura_dall_ordine_evaso_prende_il_numero_e_il_lotto_del_carico()
        {
            // The invoice counter is set to 4, so the next invoice is 5. Order 43 is linked to a
            // booking in SIANUMORD, and that booking's load row carries lot L5.
            Storico(@"UPDATE TERMINALTENTATA SET Numero_FAT = 4;
INSERT INTO Testata_Ordine_Sto (NumeroOrdine,Data_Ordine,Data_Consegna,Codice_Cliente,TipoDocumento,NumeroDocumento) VALUES (43,'2026-01-10','2026-01-10','C1','O','43');
INSERT INTO Righe_Ordini_Sto (NumeroOrdine,NumeroRiga,Codice_Articolo_ordine,Quantita_ordine,Prezzo_Unitario_ordine) VALUES (43,1,'ART1',6,1.5);
INSERT INTO SIANUMORD (NumeroOrdine,NumeroPrenotazione,Terminale) VALUES ('000043','P100','029');
INSERT INTO SIAFTCAR (TERMINALE,ANNO,NUMEROORDINE,DATAORDINE,NUMEROFATTURA,DATAFATTURA,DATACONSEGNA,NRiga,CODICEARTICOLO,QUANTITATOTALE,Lotto,QtaLotto,ScadenzaLotto,New)
 VALUES ('029','2026','P100','2026-01-11','FT 900','2026-01-11','2026-01-12',1,'ART1',6,'L5',6,'2027-05-31','');");
            Tocca("btnConsultazione");
            Tocca("btnStorico");
            Tocca("listaOrdini/0/DL_TO_Documenti");
            ((AlertDialog)Host.TopDialog).PressItem(0);
            Tocca("btnRiepilogo");
            Tocca("btnConfermaDocumento");
            Assert.Equal("F 5", Dati.Valore("SELECT TipoDocumento || ' ' || NumeroDocumento FROM Testata_Ordine"));
            // The invoice row takes lot L5 with the 6 pieces of the load.
            Assert.Equal("ART1 L5 6", Dati.Valore("SELECT printf('%s %s %g', Codice_Articolo_ordine, LOTTO, Quantita) FROM Righe_Ordini_LOTTI"));
        }

        [Fact]
        public void Il_DDT_di_consegna_dal_numero_di_registrazione_va_al_cliente_del_documento()
        {
            // The delivery document is looked up through the digits typed in edtDocDelivery. The
            // assertions show it is found and generated for C1.
            Storico(@"INSERT INTO SIA_TestataORDINI_CONTA (ANNO,NumeroDocumento,Data_Documento,Codice_Cliente,TipoDocumento,NUMEROREGISTRAZIONE,GENERATO) VALUES (2026,'B 55','2026-01-09','C1','D','2026000123','');
INSERT INTO SIA_RigheORDINI_CONTA (ANNO,NumeroDocumento,Data_Documento,NumeroRiga,Codice_Articolo,Quantita,QxC,UV,PREZZO,IVA,NUMEROREGISTRAZIONE,GENERATO)
 VALUES (2026,'B 55','2026-01-09',1,'ART1',8,6,'C',1.5,22,'2026000123','');");
            Tocca("btnInserimento");
            Scrivi("edtDocDelivery", "123");
            Tocca("btnnuovoDDT");
            Tocca("btnConfermaDocumento");
            // The document's customer is used, and the registration number is written in the note.
            Assert.Equal("C1 2026000123 X", Dati.Valore("SELECT Codice_Cliente || ' ' || Nota || ' ' || CodicePrenotazione FROM Testata_Ordine"));
            // The 8 of the source row ends up in the free-goods quantity of the order row.
            Assert.Equal("ART1 8", Dati.Valore("SELECT printf('%s %g', Codice_Articolo_ordine, Quantita_Omaggio_ordine) FROM Righe_Ordini"));
        }

        [Fact]
        public void Le_statistiche_per_cliente_sommano_lo_storico_dell_anno()
        {
            int anno = DateTime.Today.Year;
            // This year has 120 in month 3 and 80 in month 4. The year before has 100.
            Dati.Esegui($@"INSERT INTO STATISTICHE (Tiporecord,Cliente,Anno,Gruppo,Articolo,Mese,Quantita,Valore) VALUES
 ('1','C1','{anno}','','','3',10,120),('1','C1','{anno}','','','4',5,80),('1','C1','{anno - 1}','','','3',8,100);");
            Tocca("btnStatistiche");
            Tocca("btnqualesta");
            Assert.Equal("BAR SPORT", ((TextView)Host.FindView("listView_Statistiche/0/DescrizioneGruppo")).Text);
            // Row 0 carries the customer name and 120 + 80 = 200 in column G13. Row 1 carries the
            // 100 of the year before.
            Assert.Equal("200,00", ((TextView)Host.FindView("listView_Statistiche/0/G13")).Text);
            Assert.Equal("100,00", ((TextView)Host.FindView("listView_Statistiche/1/G13")).Text);
            Assert.Equal("TOTALE", ((TextView)Host.FindView("listView_Statistiche/3/DescrizioneGruppo")).Text);
        }

        [Fact]
        public void Il_cliente_con_le_sole_vendite_dell_anno_prima_resta_nelle_statistiche()
        {
            // Only a row for the year before exists, yet the customer still heads the statistics,
            // with that 100 on row 1.
            Dati.Esegui($"INSERT INTO STATISTICHE (Tiporecord,Cliente,Anno,Gruppo,Articolo,Mese,Quantita,Valore) VALUES ('1','C1','{DateTime.Today.Year - 1}','','','3',8,100);");
            Tocca("btnStatistiche");
            Tocca("btnqualesta");
            Assert.Equal("BAR SPORT", ((TextView)Host.FindView("listView_Statistiche/0/DescrizioneGruppo")).Text);
            Assert.Equal("100,00", ((TextView)Host.FindView("listView_Statistiche/1/G13")).Text);
        }
    }
}
