/*
 * Drives the order-entry screens through Host and checks the results with SQL read through Dati.
 * The constructor starts from new data and changes the agent, one price-list price, one excise
 * value and a canvass promotion. It then closes the database, starts the main menu again and opens
 * an order header for the customer picked from the alphabetic index. Each test taps views by id,
 * types through the on-screen keypad and then checks field texts, the top screen or dialog, and
 * the temporary and registered order tables. Dispose puts back the culture saved before the switch
 * to Italian.
 */
using System;
using System.Globalization;
using Android.App;
using Android.Widget;
using IxteNia.GestioneApplicazione;
using Xunit;

namespace IxteNia.Tests
{
    // Ordini: dal menu al cliente, testata, articoli, riga ordine, riepilogo e registrazione; canvass; listini; elenco documenti
    public class OrdiniTests : IDisposable
    {
        /// <summary>
        /// Holds the culture found before the constructor switches to Italian, so Dispose can
        /// restore it after each test.
        /// </summary>
        readonly CultureInfo lingua = CultureInfo.CurrentCulture;

        public OrdiniTests()
        {
            // Italian formatting gives the comma decimals that the field checks expect, such as
            // "0,30" and "3,42".
            CultureInfo.CurrentCulture = new CultureInfo("it-IT");
            Dati.Nuova();
            Host.Start(typeof(MainMenu));
            // agente 029 (listino base 1); listino 2 del cliente 000003: ACQ001 a 1,80 (0,30 al pezzo) con sconto 5%
            Dati.Esegui(@"UPDATE PARAMETRI SET AGENTE = '029', TERMINALE = '029';
UPDATE LISTINO SET Prezzo = 1.8 WHERE Codice = '2' AND Codicearticolo = 'ACQ001';
UPDATE ARTICOLI SET Accisa = 0.1 WHERE Codice = 'PAS001';
INSERT INTO CANVASSM (ID,PROGRESSIVO,DESCRIZIONE,Dal,Al,Tutti,Canale,Filiale,Agente,Cliente,Soglia,Tiposconto,Listino) VALUES ('CV1','1','PROMO ACQUA','2020-01-01','2099-12-31','S','','','','',0,'P','');
INSERT INTO CANVASSD (ID,PROGRESSIVO,riga,Flag,Articolo,qtaminima,sconto,Prezzo2,FlagTiposco,Dal_tes,Al_tes,Tutti_tes,Canale_tes,Filiale_tes,Agente_tes,Cliente_tes,Listino_tes) VALUES ('CV1','1',1,'V','BIB001',10,10,0,'','2020-01-01','2099-12-31','S','','','','','');");
            // Closing the database and starting the menu a second time makes the app reopen the
            // data with the rows just updated and inserted.
            Dati.Chiudi();
            Host.Start(typeof(MainMenu));
            // cliente 000003 dall'indice alfabetico, testata, ordine
            Tocca("btnInserimento");
            // The clicks pick list positions, not codes: entry 19 of the index, then the first
            // customer it lists. A change in the order of the sample customers would make them
            // select a different customer.
            Elenco("listaalfabetico").PerformItemClick(19);
            Elenco("listaclienti").PerformItemClick(0);
            // Every test starts on the order header reached here. The DDT test rebuilds its own
            // path because it needs the documents button instead.
            Tocca("btnOrdine_TestataOrdine");
        }

        public void Dispose() => CultureInfo.CurrentCulture = lingua;

        /// <summary>
        /// Ids may be paths such as "listaOrdini/0/DL_TO_Documenti", which address a child view
        /// inside one row of a list.
        /// </summary>
        static void Tocca(string id) => Host.FindView(id).PerformClick();
        static AdapterView Elenco(string id) => (AdapterView)Host.FindView(id);
        /// <summary>
        /// The cast expects the top dialog to be an AlertDialog. Any other dialog type makes it
        /// throw.
        /// </summary>
        static AlertDialog Dialogo => (AlertDialog)Host.TopDialog;

        // la riga ordine dell'articolo, dall'elenco del dettaglio
        static void Apri_Articolo(string codice)
        {
            // The row position comes from Cl_Ordine.myCollection_Prodotti, so the click is only
            // correct while that collection is in the same order as the listaArticoli rows. A code
            // that is not found gives index -1.
            Elenco("listaArticoli").PerformItemClick(Cl_Ordine.myCollection_Prodotti.FindIndex(a => a.Codice == codice));
            Assert.IsType<Riga_Ordine>(Host.Top);
        }

        /// <summary>
        /// Enters 12 with keypad keys 1 and 2, confirms the row, then registers the order from the
        /// summary. The checks of the first test are left out.
        /// </summary>
        static void Registra_Acqua()
        {
            Apri_Articolo("ACQ001");
            Tocca("btnnum_1");
            Tocca("btnnum_2");
            Tocca("btnok");
            Tocca("btnRiepilogo");
            Tocca("btnRegistra_Ordine");
        }

        [Fact]
        public void L_ordine_registrato_ha_righe_prezzi_sconti_e_totali_del_listino_del_cliente()
        {
            Apri_Articolo("ACQ001");
            // Price list 2 has 1,80 a pack, and the field shows 0,30 a piece, which means six
            // pieces to the pack.
            Assert.Equal("0,30", ((EditText)Host.FindView("edtprezzo_venduto")).Text);
            Assert.Equal("5,00", ((EditText)Host.FindView("edtsconto1_venduto")).Text);
            Tocca("btnnum_1");
            Tocca("btnnum_2");
            Tocca("btnok");
            Tocca("btnRiepilogo");
            // 12 x 0,30 = 3,60, less the 5% discount = 3,42 taxable.
            Assert.Equal("3,42", ((TextView)Host.FindView("lbltotimp")).Text);
            Tocca("btnRegistra_Ordine");

            // After registration the app returns to the customer list.
            Assert.IsType<ElencoClienti>(Host.Top);
            // The database stores dot decimals whatever the culture, so these strings use "12.0"
            // and "0.3".
            Assert.Equal("ACQ001|12.0|U|0.3|5.0|3.42", Dati.Valore("SELECT Codice_Articolo_ordine || '|' || Quantita_ordine || '|' || UV_ordine || '|' || Prezzo_Unitario_ordine || '|' || scontoP1_ordine || '|' || Totale_Riga FROM Righe_Ordini"));
            // VAT at 22% on 3,42 is 0,7524, which is stored as 0.75 both in the first VAT slot and
            // in the total.
            Assert.Equal("000003|3.42|22.0|0.75|0.75", Dati.Valore("SELECT Codice_Cliente || '|' || Imponibile1 || '|' || Perciva1 || '|' || Iva1 || '|' || IVA FROM Testata_Ordine"));
            // Registration empties the temporary rows.
            Assert.Equal("0", Dati.Valore("SELECT count(*) FROM TEMP_Righe_Ordini"));
        }

        [Fact]
        public void Gli_sconti_cancellati_dalla_riga_non_restano_nell_ordine()
        {
            Apri_Articolo("ACQ001");
            ((EditText)Host.FindView("edtsconto1_venduto")).Text = "";
            ((EditText)Host.FindView("edtsconto4_venduto")).Text = "";
            Tocca("btnnum_1");
            Tocca("btnnum_2");
            Tocca("btnok");

            // A cleared discount field is saved as 0.0, so the row total stays the undiscounted 12
            // x 0,30 = 3,60.
            Assert.Equal("0.0|3.6", Dati.Valore("SELECT scontoP1_ordine || '|' || Totale_Riga FROM TEMP_Righe_Ordini"));
        }

        [Fact]
        public void Il_canvass_si_registra_solo_a_quantita_minima_raggiunta()
        {
            // The promotion inserted in the constructor for BIB001 asks for at least 10 pieces
            // with a 10% discount.
            Tocca("btnCanvass");
            Elenco("MYListdetCanvass").PerformItemClick(0);
            Tocca("Button_num_5");
            // -2 is Android's negative-button constant. In this dialog that button is the one
            // labelled for confirming.
            Dialogo.PressButton(-2); // Conferma
            Tocca("btn_registra_canvass");
            // A quantity of 5 is below the minimum of 10, so registration is refused and no
            // temporary row is written.
            Assert.Equal("Quantità minime non raggiunte", Dialogo.Title);
            // -1 is the positive-button constant.
            Dialogo.PressButton(-1);
            Assert.Equal("0", Dati.Valore("SELECT count(*) FROM TEMP_Righe_Ordini"));

            Elenco("MYListdetCanvass").PerformItemClick(0);
            // The keypad still holds the 5 typed earlier, so pressing 0 gives the 50 noted below.
            Tocca("Button_num_0");
            Dialogo.PressButton(-2); // 50
            Tocca("btn_registra_canvass");
            // -3 is the neutral-button constant, which here registers the promotion.
            Dialogo.PressButton(-3); // Registra

            // The row records the promotion id CV1 and carries its 10% discount in the fifth
            // discount slot.
            Assert.Equal("BIB001|50.0|CV1|10.0", Dati.Valore("SELECT Codice_Articolo_ordine || '|' || Quantita_ordine || '|' || IDCanvass || '|' || scontoP5_ordine FROM TEMP_Righe_Ordini"));
        }

        [Fact]
        public void Il_listino_scelto_passa_alla_riga()
        {
            Apri_Articolo("ACQ001");
            Tocca("btnPrezzoRif_View");
            Elenco("listaListini").PerformItemClick(0); // listino 1: 1,50 senza sconti
            // Price list 1 has 1,50 a pack, which is 1,50 / 6 = 0,25 a piece.
            Assert.Equal("0,25", ((EditText)Host.FindView("edtprezzo_venduto")).Text);
            Tocca("btnnum_6");
            Tocca("btnok");

            // The chosen list carries no discount, so the customer's 5% on list 2 is replaced by
            // 0.
            Assert.Equal("0.25|0.0", Dati.Valore("SELECT Prezzo_Unitario_ordine || '|' || scontoP1_ordine FROM TEMP_Righe_Ordini"));
        }

        [Fact]
        public void L_elenco_documenti_mostra_l_ordine_lo_riapre_e_lo_annulla()
        {
            Registra_Acqua();
            string numero = Dati.Valore("SELECT NumeroOrdine FROM Testata_Ordine");
            // Back from the customer list to the main menu, so the documents list can be opened
            // from there.
            Host.Back();
            Tocca("btnConsultazione");
            Assert.Equal(1, Elenco("listaOrdini").Count);

            // modifica: l'ordine torna nei temporanei, 24 al posto di 12, e si riregistra con lo stesso numero
            Tocca("listaOrdini/0/DL_TO_Documenti");
            Dialogo.PressItem(0); // Modifica ordine
            Tocca("btnOrdine_TestataOrdine");
            Apri_Articolo("ACQ001");
            Assert.Equal("12", ((EditText)Host.FindView("edtquantitavenduta")).Text);
            // Clears the 12 reloaded from the order, so the next keys type 24 and do not append to
            // it.
            Tocca("btncanc");
            Tocca("btnnum_2");
            Tocca("btnnum_4");
            Tocca("btnok");
            Tocca("btnRiepilogo");
            Tocca("btnRegistra_Ordine");
            // Because the order was reopened from the documents list, registration returns to that
            // list and not to the customer list.
            Assert.IsType<ElencoOrdini>(Host.Top);
            // The same number and a header count of 1 show that registering again replaces the
            // order and does not add a second one.
            Assert.Equal(numero + "|24.0|1", Dati.Valore("SELECT NumeroOrdine || '|' || Quantita_ordine || '|' || (SELECT count(*) FROM Testata_Ordine) FROM Righe_Ordini"));

            // borsellino del mese: la riga ha consumo -2; annullando l'ordine il consumato torna da 10 a 12
            Dati.Esegui("UPDATE AnagraficaClienti SET CategoriaBorsellino = 'B1' WHERE Codice = '000003'; UPDATE Righe_Ordini SET CatBors = 'P1', ConsFatturato = -2; " +
                "INSERT INTO SIABORS (ANNO, MESE, CATCLIENTE, CATPRODOTTO, CONSFATTURATO) VALUES ('" + DateTime.Today.ToString("yyyy") + "', '" + DateTime.Today.ToString("MM") + "', 'B1', 'P1', 10)");
            Tocca("listaOrdini/0/DL_TO_Documenti");
            // On this dialog the negative button is the one that cancels the document.
            Dialogo.PressButton(-2); // Annulla documento

            Assert.Equal(0, Elenco("listaOrdini").Count);
            // Cancelling removes both the header and its rows.
            Assert.Equal("0|0", Dati.Valore("SELECT (SELECT count(*) FROM Testata_Ordine) || '|' || (SELECT count(*) FROM Righe_Ordini)"));
            Assert.Equal("12", Dati.Valore("SELECT CONSFATTURATO FROM SIABORS"));
        }

        [Fact]
        public void L_accisa_si_somma_una_volta_per_pezzo_nel_totale_della_riga()
        {
            // PAS001 a 0,06 al pezzo con accisa 0,10: 2 pezzi = 2 x 0,16
            Apri_Articolo("PAS001");
            Tocca("btnnum_2");
            // 2 x (0,06 + 0,10) = 0,32. The total is shown with four decimals as soon as the
            // quantity key is pressed, before btnok.
            Assert.Equal("0,3200", ((TextView)Host.FindView("textView_TOTALE_RIGA_SCONTATA")).Text);
        }

        [Fact]
        public void Una_quantita_zero_o_vuota_non_lascia_la_riga()
        {
            Apri_Articolo("ACQ001");
            // A first row of 6 is written, then reopened and cleared to 0, which removes it.
            Tocca("btnnum_6");
            Tocca("btnok");
            Apri_Articolo("ACQ001");
            Tocca("btncanc"); // 0: la riga dell'articolo si toglie
            Tocca("btnok");
            Apri_Articolo("PAS001");
            ((EditText)Host.FindView("edtquantitavenduta")).Text = "";
            Tocca("btnok");

            Assert.Equal("0", Dati.Valore("SELECT count(*) FROM TEMP_Righe_Ordini"));
            Tocca("btnRiepilogo");
            Tocca("btnRegistra_Ordine");
            // With no rows, registering writes no header.
            Assert.Equal("0", Dati.Valore("SELECT count(*) FROM Testata_Ordine"));
        }

        [Fact]
        public void La_riga_del_DDT_prende_il_lotto_del_furgone()
        {
            // Turns van selling on through the received parameter data. The stock row then gives
            // lot L1 10 loaded - 4 sold = 6 available.
            Dati.Ricevi("SIAPARAMETRI", "UPDATE TERMINALTENTATA SET ABILITA_TENTATA_VENDITA = 'S'");
            Dati.Esegui(@"INSERT INTO GIACENZETENTATA (CODICEPRODOTTO,LOTTO,SCADENZA,CarQtaUV1,VendutoQTAUV1) VALUES ('ACQ001','L1','2027-06-30',10,4);");
            // Restarts so the app reads the enabled flag, then rebuilds the path to the customer
            // because the document buttons are used instead of the order button.
            Dati.Chiudi();
            Host.Start(typeof(MainMenu));
            Tocca("btnInserimento");
            Elenco("listaalfabetico").PerformItemClick(19);
            Elenco("listaclienti").PerformItemClick(0);
            Tocca("btnDocumenti_TestataOrdine");
            Tocca("btn_DDT");
            Apri_Articolo("ACQ001");
            Tocca("btnnum_5");
            Tocca("btnok");

            // The 5 sold is taken from the only van lot, L1. "%g" prints the quantity without
            // decimals.
            Assert.Equal("ACQ001 L1 5", Dati.Valore("SELECT printf('%s %s %g', Codice_Articolo_ordine, LOTTO, Quantita) FROM TEMP_Righe_Ordini_LOTTI"));
        }
    }
}
