/*
 * Fills the class's shared article object from the hidden text and image views of one order-row
 * list item, clears canvass confirmation flags, and gives new order numbers to loaded invoices
 * still marked '**'. Imposta_Item_RigaORdine reads each field in its own try block, so a field
 * that fails to parse keeps its earlier value while the other fields still load. The row position,
 * summary flag and article object it sets are static state shared with the rest of Cl_Ordine.
 * Verifica_Carichi_Cella first reads the invoices and inserts a blocked order header for each, and
 * only after closing the reader writes the new numbers back to SIAFTCAR.
 */
using Android.Views;
using Android.Widget;
using IxteNia.DefinizioneTipi;
using System;
using System.Collections.Generic;
using System.Data.Common;
using System.Linq;

namespace IxteNia.GestioneApplicazione
{
    public static partial class Cl_Ordine
    {



        /// <summary>
        /// Copies the values held in the row's views into item_articolo, converting text to numbers
        /// where needed. Because the same static object is reused from call to call, any property
        /// that is neither reset nor successfully parsed here still holds the value from the row
        /// loaded before.
        /// </summary>
        public static void Imposta_Item_RigaORdine(View item_view, int Position, bool Riepilogo)
        {
            // Kept in shared statics so other members of the class know which row and which mode
            // (summary or not) the loaded article belongs to.
            position_riga = Position;
            In_Riepilogo = Riepilogo;

            // Created only on the first call; later calls overwrite the same instance.
            if (item_articolo == null)
            {
                item_articolo = new TableArticoli();
            }

            item_articolo.Codice = item_view.FindViewById<TextView>(Resource.Id.text_item_codice1).Text;
            item_articolo.Descrizione = item_view.FindViewById<TextView>(Resource.Id.text_item_descrizione1).Text;

            // These six are zeroed before their parse attempts further down, so a failed parse
            // leaves 0 instead of the previous row's figure.
            item_articolo.Scontoborsellino = 0;
            item_articolo.Omaggiborsellino = 0;
            item_articolo.ConsFatturato = 0;
            item_articolo.ConsFatturato_old = 0;
            item_articolo.ConsOmaggi_old = 0;
            item_articolo.ConsOmaggi = 0;
            item_articolo.escludi_sc_qta = false;
            // Only the exact text "S" sets the flag; any other text, including empty, leaves it
            // false.
            if (item_view.FindViewById<TextView>(Resource.Id.block_qta).Text == "S")
            {
                item_articolo.escludi_sc_qta = true;
            }
            item_articolo.FlagTiposco = item_view.FindViewById<TextView>(Resource.Id.flag_sac_lt).Text;
            // A null Text is stored as an empty string, so later code reading FLAG_SPECIALE sees
            // "" rather than null.
            item_articolo.FLAG_SPECIALE = item_view.FindViewById<TextView>(Resource.Id.flgspeciale_im).Text == null ? "" : item_view.FindViewById<TextView>(Resource.Id.flgspeciale_im).Text;
            item_articolo.CategoriaBorsellino = item_view.FindViewById<TextView>(Resource.Id.catbors_im).Text;
            item_articolo.Flagscontomerce = item_view.FindViewById<TextView>(Resource.Id.flg_sc_merce_im).Text;
            item_articolo.FlagBlocco = item_view.FindViewById<TextView>(Resource.Id.block_art).Text == "S";
            // Three outcomes: the view is absent gives "N", the view exists with null Text gives
            // "S", otherwise its text is used. For example a row with no flg_pubbl view yields
            // "N".
            item_articolo.FlagPubbl = item_view.FindViewById<TextView>(Resource.Id.flg_pubbl) == null ? "N" : item_view.FindViewById<TextView>(Resource.Id.flg_pubbl).Text == null ? "S" : item_view.FindViewById<TextView>(Resource.Id.flg_pubbl).Text;
            // If Disponibilita fails to parse, the integer Giacenza assignment in the same block
            // is skipped as well.
            try
            {
                item_articolo.Disponibilita = Convert.ToInt32(item_view.FindViewById<TextView>(Resource.Id.Disponibilita).Text);
                item_articolo.Giacenza = item_view.FindViewById<TextView>(Resource.Id.giac_magazzino).Text == "" ? 0 : Convert.ToInt32(item_view.FindViewById<TextView>(Resource.Id.giac_magazzino).Text);


            }
            catch
            {

            }

            // Assigns Giacenza again as a double, so a value such as "12.5", which throws under
            // ToInt32 above, is still loaded here.
            try
            {

                item_articolo.Giacenza = item_view.FindViewById<TextView>(Resource.Id.giac_magazzino).Text == "" ? 0 : Convert.ToDouble(item_view.FindViewById<TextView>(Resource.Id.giac_magazzino).Text);

            }
            catch
            {
            }

            item_articolo.codice_sconto = item_view.FindViewById<TextView>(Resource.Id.sconto_code).Text;
            item_articolo.ArticoloPrenotazione = item_view.FindViewById<TextView>(Resource.Id.art_in_prenotazione).Text;
            // Zeroed first so that a missing or non-numeric minimum price leaves 0.
            item_articolo.PREZZOMINIMO = 0;

            try
            {
                item_articolo.PREZZOMINIMO = Convert.ToDouble(item_view.FindViewById<TextView>(Resource.Id.prezzo_minimo).Text);
            }
            catch
            {
            }
            // Both quantities start at 0; text that will not parse leaves the row with no ordered
            // or free quantity.
            item_articolo.QtaOmaggio = 0;
            item_articolo.QtaOrdinata = 0;
            try
            {
                item_articolo.QtaOrdinata = Convert.ToDouble(item_view.FindViewById<TextView>(Resource.Id.qta_venduta).Text);
            }
            catch
            {
            }
            try
            {
                item_articolo.UVOrdinata = item_view.FindViewById<TextView>(Resource.Id.uv_venduta).Text;
            }
            catch
            {
            }
            if (Cl_Applicazione.Briravan)
            {
                item_articolo.GiacMag = item_view.FindViewById<TextView>(Resource.Id.giacmag).Text == null ? 0 : item_view.FindViewById<TextView>(Resource.Id.giacmag).Text == "" ? 0 : Convert.ToDouble(item_view.FindViewById<TextView>(Resource.Id.giacmag).Text);
            }
            try
            {
                item_articolo.QtaOmaggio = Convert.ToDouble(item_view.FindViewById<TextView>(Resource.Id.qta_omaggiata).Text);
            }
            catch
            {
            }
            item_articolo.UVOrdinata = item_view.FindViewById<TextView>(Resource.Id.uv_venduta).Text;

            try
            {
                // True only for Visible; Invisible and Gone both give false.
                item_articolo.APrezzoSpeciale = item_view.FindViewById<ImageView>(Resource.Id.prezzo_speciale_auto).Visibility == ViewStates.Visible;
            }
            catch
            {
            }

            try
            {
                // InOfferta holds a drawable resource id rather than a flag: 0 when the badge is
                // not shown, the small offer badge id when it is.
                item_articolo.InOfferta = 0;
                if (item_view.FindViewById<ImageView>(Resource.Id.in_offerta).Visibility == ViewStates.Visible)
                {
                    item_articolo.InOfferta = Resource.Drawable.bollino_in_offerta_small;
                }
            }
            catch
            {
            }


            // Reset before each parse, as for the five discounts that follow, so a failed
            // conversion gives 0 and not the previous row's value.
            item_articolo.PrezzoApplicato = 0;
            try
            {
                item_articolo.PrezzoApplicato = Convert.ToDouble(item_view.FindViewById<TextView>(Resource.Id.prezzo_applicato).Text);
            }
            catch
            {
            }

            item_articolo.ScontoP1Applicato = 0;
            try
            {
                item_articolo.ScontoP1Applicato = Convert.ToDouble(item_view.FindViewById<TextView>(Resource.Id.sconto_1).Text);
            }
            catch
            {
            }
            item_articolo.ScontoP2Applicato = 0;
            try
            {
                item_articolo.ScontoP2Applicato = Convert.ToDouble(item_view.FindViewById<TextView>(Resource.Id.sconto_2).Text);
            }
            catch
            {
            }
            item_articolo.ScontoP3Applicato = 0;
            try
            {
                item_articolo.ScontoP3Applicato = Convert.ToDouble(item_view.FindViewById<TextView>(Resource.Id.sconto_3).Text);
            }
            catch
            {
            }
            item_articolo.ScontoP4Applicato = 0;
            try
            {
                item_articolo.ScontoP4Applicato = Convert.ToDouble(item_view.FindViewById<TextView>(Resource.Id.sconto_4).Text);
            }
            catch
            {
            }
            item_articolo.ScontoP5Applicato = 0;
            try
            {
                item_articolo.ScontoP5Applicato = Convert.ToDouble(item_view.FindViewById<TextView>(Resource.Id.sconto_5).Text);
            }
            catch
            {
            }


            try
            {
                item_articolo.Scontoborsellino = Convert.ToDouble(item_view.FindViewById<TextView>(Resource.Id.scontoborsello).Text);
            }
            catch
            {
            }
            try
            {
                item_articolo.Omaggiborsellino = Convert.ToDouble(item_view.FindViewById<TextView>(Resource.Id.omaggioborsello).Text);
            }
            catch
            {
            }
            try
            {
                item_articolo.ConsFatturato = Convert.ToDouble(item_view.FindViewById<TextView>(Resource.Id.consegnato).Text);
            }
            catch
            {
            }
            try
            {
                item_articolo.ConsFatturato_old = Convert.ToDouble(item_view.FindViewById<TextView>(Resource.Id.consegnato_old).Text);
            }
            catch
            {
            }
            try
            {
                item_articolo.ConsOmaggi = Convert.ToDouble(item_view.FindViewById<TextView>(Resource.Id.consegnato_oma).Text);
            }
            catch
            {
            }
            try
            {
                item_articolo.ConsOmaggi_old = Convert.ToDouble(item_view.FindViewById<TextView>(Resource.Id.consegnato_oma_old).Text);
            }
            catch
            {
            }

            try
            {
                // ToInt16 accepts whole numbers only; text with decimals throws and IVA keeps its
                // earlier value.
                item_articolo.IVA = Convert.ToInt16(item_view.FindViewById<TextView>(Resource.Id.cod_iva).Text);
            }
            catch
            {
            }

            // The reference values below are not reset first, so a failed parse keeps what the
            // shared object already held.
            try
            {
                item_articolo.PrezzoRiferimento = Convert.ToDouble(item_view.FindViewById<TextView>(Resource.Id.prezzo_riferimento).Text);
            }
            catch
            {
            }

            try
            {
                item_articolo.ScontoP1Riferimento = Convert.ToDouble(item_view.FindViewById<TextView>(Resource.Id.sconto_riferimento_1).Text);
            }
            catch
            {
            }

            try
            {
                item_articolo.ScontoP2Riferimento = Convert.ToDouble(item_view.FindViewById<TextView>(Resource.Id.sconto_riferimento_2).Text);
            }
            catch
            {
            }

            try
            {
                item_articolo.ScontoP3Riferimento = Convert.ToDouble(item_view.FindViewById<TextView>(Resource.Id.sconto_riferimento_3).Text);
            }
            catch
            {
            }

            try
            {
                item_articolo.ScontoP4Riferimento = Convert.ToDouble(item_view.FindViewById<TextView>(Resource.Id.sconto_riferimento_4).Text);
            }
            catch
            {
            }

            try
            {
                item_articolo.QtaVenRiferimento = Convert.ToDouble(item_view.FindViewById<TextView>(Resource.Id.qta_riferimento).Text);
            }
            catch
            {
            }

            try
            {
                item_articolo.QtaOmaRiferimento = Convert.ToDouble(item_view.FindViewById<TextView>(Resource.Id.oma_riferimento).Text);
            }
            catch
            {
            }

            // The special-price set follows the same pattern: one try per field, no prior reset.
            try
            {
                item_articolo.PrezzoSpeciale = Convert.ToDouble(item_view.FindViewById<TextView>(Resource.Id.prezzo_speciale).Text);
            }
            catch
            {
            }

            try
            {
                item_articolo.ScontoP1Speciale = Convert.ToDouble(item_view.FindViewById<TextView>(Resource.Id.sconto_speciale_1).Text);
            }
            catch
            {
            }

            try
            {
                item_articolo.ScontoP2Speciale = Convert.ToDouble(item_view.FindViewById<TextView>(Resource.Id.sconto_speciale_2).Text);
            }
            catch
            {
            }

            try
            {
                item_articolo.ScontoP3Speciale = Convert.ToDouble(item_view.FindViewById<TextView>(Resource.Id.sconto_speciale_3).Text);
            }
            catch
            {
            }

            try
            {
                item_articolo.ScontoP4Speciale = Convert.ToDouble(item_view.FindViewById<TextView>(Resource.Id.sconto_speciale_4).Text);
            }
            catch
            {
            }

            try
            {
                item_articolo.QtaVenSpeciale = Convert.ToDouble(item_view.FindViewById<TextView>(Resource.Id.qta_speciale).Text);
            }
            catch
            {
            }

            try
            {
                item_articolo.QtaOmaSpeciale = Convert.ToDouble(item_view.FindViewById<TextView>(Resource.Id.oma_speciale).Text);
            }
            catch
            {
            }

            try
            {
                // QxP, QxcC and QxcM are parsed as Int16; text outside the short range throws and
                // is ignored.
                item_articolo.QxP = Convert.ToInt16(item_view.FindViewById<TextView>(Resource.Id.qxp).Text);
            }
            catch
            {
            }

            try
            {
                item_articolo.QxcC = Convert.ToInt16(item_view.FindViewById<TextView>(Resource.Id.qxc).Text);
            }
            catch
            {
            }
            // A 0 here becomes 1, so QxcC is never left at zero: text "0" parses to 0 and is then
            // set to 1.
            if (item_articolo.QxcC == 0)
            {
                item_articolo.QxcC = 1;
            }

            try
            {
                item_articolo.QxcM = Convert.ToInt16(item_view.FindViewById<TextView>(Resource.Id.qxc_multiplo).Text);
            }
            catch
            {
            }
            // Same guard for QxcM: a 0 becomes 1.
            if (item_articolo.QxcM == 0)
            {
                item_articolo.QxcM = 1;
            }

            try
            {
                item_articolo.UnitaDefault = item_view.FindViewById<TextView>(Resource.Id.unita_default).Text;
            }
            catch
            {
            }

            try
            {
                item_articolo.DesPezzo = item_view.FindViewById<TextView>(Resource.Id.text_desc_pezzo).Text;
            }
            catch
            {
            }

            try
            {
                item_articolo.DesCart = item_view.FindViewById<TextView>(Resource.Id.text_desc_cart).Text;
            }
            catch
            {
            }

            try
            {
                item_articolo.Accisa = Convert.ToDouble(item_view.FindViewById<TextView>(Resource.Id.accisa).Text);
            }
            catch
            {
            }
            try
            {
                item_articolo.Conai = Convert.ToDouble(item_view.FindViewById<TextView>(Resource.Id.conai).Text);
            }
            catch
            {
            }
            try
            {
                item_articolo.Contrassegno = Convert.ToDouble(item_view.FindViewById<TextView>(Resource.Id.contrassegno).Text);
            }
            catch
            {
            }

            try
            {
                item_articolo.Tassa = Convert.ToDouble(item_view.FindViewById<TextView>(Resource.Id.tassa_fumo).Text);
            }
            catch
            {
            }
            try
            {
                item_articolo.CauzioneBottiglia = Convert.ToDouble(item_view.FindViewById<TextView>(Resource.Id.cauzione_bott).Text);
            }
            catch
            {
            }
            try
            {
                item_articolo.CauzioneCassa = Convert.ToDouble(item_view.FindViewById<TextView>(Resource.Id.cauzione_cassa).Text);

            }
            catch
            {
            }

            try
            {
                item_articolo.Nota = item_view.FindViewById<TextView>(Resource.Id.art_note).Text;
            }
            catch
            {
            }

            item_articolo.IDCanvassArticolo = item_view.FindViewById<TextView>(Resource.Id.item_id_canvass).Text;
            item_articolo.IDCanvassArticolo = item_view.FindViewById<TextView>(Resource.Id.item_id_canvass).Text;
            item_articolo.IDCanvass_ordine = item_view.FindViewById<TextView>(Resource.Id.item_id_canvass_ordine).Text;

            // IDCanvass is emptied while canvass_appl takes the order-level canvass id read from
            // the row.
            item_articolo.IDCanvass = "";
            item_articolo.canvass_appl = item_view.FindViewById<TextView>(Resource.Id.item_id_canvass_ordine).Text;

            item_articolo.PrezzoRiferimento = item_articolo.PrezzoRiferimento;
            item_articolo.PrezzoSpeciale = item_articolo.PrezzoSpeciale;
            item_articolo.PrezzoApplicato = item_articolo.PrezzoApplicato;
            item_articolo.PREZZOMINIMO = item_articolo.PREZZOMINIMO;
            try
            {
                item_articolo.Costo = Convert.ToDouble(item_view.FindViewById<TextView>(Resource.Id.costo).Text);
            }
            catch
            {
            }
            try
            {
                item_articolo.Costo = Convert.ToDouble(item_view.FindViewById<TextView>(Resource.Id.costo).Text);
            }
            catch
            {

            }
            try
            {
                item_articolo.CodiceMacro = item_view.FindViewById<TextView>(Resource.Id.codice_macro).Text;
            }
            catch
            {

            }
            try
            {
                item_articolo.FlagPeso = item_view.FindViewById<TextView>(Resource.Id.flag_peso).Text;
            }
            catch
            {

            }
            // Defaults to 1; replaced only when Cl_Applicazione.ALGIDA is set and the text parses.
            item_articolo.qxc_alg = 1;
            // This outer try also encloses the weight and GiacMag steps, so if the qxc_algida
            // parse throws, Pesopezzo and GiacMag are not read in this block.
            try
            {
                if (Cl_Applicazione.ALGIDA)
                {
                    item_articolo.qxc_alg = Convert.ToDouble(item_view.FindViewById<TextView>(Resource.Id.qxc_algida).Text);
                }

                try
                {
                    item_articolo.Pesopezzo = Convert.ToDouble(item_view.FindViewById<TextView>(Resource.Id.peso).Text);
                }
                catch
                {
                }

                if (Cl_Applicazione.Briravan)
                {
                    // Unlike the earlier GiacMag read, this one has no null or empty check; text
                    // that does not convert throws and the outer catch absorbs it.
                    item_articolo.GiacMag = Convert.ToDouble(item_view.FindViewById<TextView>(Resource.Id.giacmag).Text);
                }

            }
            catch
            {
            }
            try
            {
                // A null Text is stored as "".
                item_articolo.Sottolinea = item_view.FindViewById<TextView>(Resource.Id.sottolinea).Text == null ? "" : item_view.FindViewById<TextView>(Resource.Id.sottolinea).Text;

                // Null or empty text yields a minimum of 1; otherwise the text is parsed as Int32.
                // If that parse throws, Sottolinea is already set but qtaminima_canvass keeps its
                // earlier value.
                item_articolo.qtaminima_canvass = item_view.FindViewById<TextView>(Resource.Id.qtaMINIMA_canv_FIELD).Text == null ? 1 : item_view.FindViewById<TextView>(Resource.Id.qtaMINIMA_canv_FIELD).Text == "" ? 1 : Convert.ToInt32(item_view.FindViewById<TextView>(Resource.Id.qtaMINIMA_canv_FIELD).Text);
            }
            catch
            {
            }

        }


        /// <summary>
        /// Empties the Ok field on every canvass header in lista_tes_canvass; with an empty list
        /// nothing changes.
        /// </summary>
        public static void Clear_Canvass()
        {
            int conta_righe_canvass = lista_tes_canvass.Count();
            if (conta_righe_canvass > 0)
            {
                foreach (CANVASSM item_canv in lista_tes_canvass)
                {
                    item_canv.Ok = "";

                }
            }

        }

        /// <summary>
        /// Clears Ok only on the first header whose ID and PROGRESSIVO equal IDCanvass and
        /// ProgCanvass, then passes that same pair to MyDatabase.pulisci_righe_Ordini_Canvass
        /// whether or not a header matched.
        /// </summary>
        public static void Azzera_Canvass()
        {
            // The count guards the First() call below, which would throw on an empty sequence.
            int conta_righe_canvass = lista_tes_canvass.Where(rr => rr.ID == IDCanvass && rr.PROGRESSIVO == ProgCanvass).Count();
            if (conta_righe_canvass > 0)
            {
                lista_tes_canvass.Where(rr => rr.ID == IDCanvass && rr.PROGRESSIVO == ProgCanvass).First().Ok = "";
            }

            MyDatabase.pulisci_righe_Ordini_Canvass(IDCanvass, ProgCanvass);

        }

        /// <summary>
        /// For each invoice number in SIAFTCAR with numeroordine '**' and not present in SIAFATOLD,
        /// takes the next order number, stores it in PARAMETRI, inserts a blocked order header into
        /// Testata_Ordine_Sto and, once reading is done, stamps that number and today's date onto
        /// the invoice rows.
        /// </summary>
        public static void Verifica_Carichi_Cella()
        {
            // Collects invoice-to-order pairs so that SIAFTCAR is updated only after the reader
            // over it has closed.
            List<TableItem_Fattura_Ord> ordini_da_aggiornare = new List<TableItem_Fattura_Ord>();
            MyDatabase.mycommand_inc.CommandText = "select distinct(numerofattura) from SIAFTCAR where numeroordine='**' AND numerofattura not in (select numerofattura from SIAFATOLD)";
            Mono.Data.Sqlite.SqliteDataReader myReader;
            // The reader stays open on mycommand_inc for the whole loop, which is why the
            // PARAMETRI update and the inserts go through mycommand and mycommand2 instead.
            myReader = MyDatabase.mycommand_inc.ExecuteReader();
            while (myReader.Read())
            {
                int NuovoOrd;
                // The counter is saved to PARAMETRI at once, so the next invoice in the loop gets
                // the following number. If the insert below fails, the number is still used up.
                NuovoOrd = MyDatabase.Prossimo_Ordine();
                MyDatabase.mycommand.CommandText = "UPDATE PARAMETRI SET Numero_Ordine=" + NuovoOrd.ToString();
                int i;
                i = MyDatabase.mycommand.ExecuteNonQuery();
                TableItem_Fattura_Ord myItem = new TableItem_Fattura_Ord
                {
                    Numero_Fattura = myReader["NUMEROFATTURA"].ToString(),
                    numero_Ord = NuovoOrd.ToString(),
                    Data_Ordine = DateTime.Today,
                    Data_Registrazione = DateTime.Now
                };
                ordini_da_aggiornare.Add(myItem);

                System.Text.StringBuilder str = new System.Text.StringBuilder();

                //'****************************** Inserimento Testata Ordine/Fattura  *******************************'

                str.Append("INSERT INTO Testata_Ordine_Sto (");
                str.Append("[NumeroOrdine],");
                str.Append("[Data_Ordine],");
                str.Append("[Data_Registrazione],");
                str.Append("[Data_Consegna],");
                str.Append("[Codice_Terminale],");
                str.Append("[Codice_Agente],");
                str.Append("[Codice_Cliente],");
                str.Append("[Bloccato]");
                str.Append(") VALUES (");
                str.Append(NuovoOrd.ToString() + ",");
                str.Append("'" + DateTime.Today.ToString("yyyy-MM-dd") + "',");
                str.Append("'" + DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + "',");
                // The delivery date is the date part of Data_Registrazione, which makes it today's
                // date.
                str.Append("'" + myItem.Data_Registrazione.ToString("yyyy-MM-dd") + "',");
                // Codice_Terminale and Codice_Agente both take the terminal code through the same
                // parameter.
                str.Append("@terminale,");
                str.Append("@terminale,");
                // Every generated header gets the fixed customer code '999001' and Bloccato 'S'.
                str.Append("'999001',");
                str.Append("'S'");
                str.Append(") ");
                // An insert failure is swallowed; the pair is already in ordini_da_aggiornare, so
                // the invoice still receives the order number below.
                try
                {
                    MyDatabase.mycommand2.CommandText = str.ToString();
                    MyDatabase.mycommand2.Parameters.Clear();
                    MyDatabase.mycommand2.Parameters.AddWithValue("@terminale", Cl_Applicazione.Codice_terminale);
                    i = MyDatabase.mycommand2.ExecuteNonQuery();
                }
                catch
                {
                }
                finally
                {
                    // Cleared in finally so the next statement run on mycommand2 starts with no
                    // leftover parameters.
                    MyDatabase.mycommand2.Parameters.Clear();
                }
            }
            myReader.Close();

            // Runs after myReader.Close(), so SIAFTCAR rows are changed only after reading them is
            // finished.
            foreach (TableItem_Fattura_Ord myItem in ordini_da_aggiornare)
            {
                try
                {
                    // The order number is written into the SQL text as an integer literal, while
                    // the invoice number is passed as a parameter. Each update sets the same
                    // number and date on all rows of that invoice.
                    MyDatabase.mycommand2.CommandText = "UPDATE SIAFTCAR SET NumeroOrdine =" + myItem.numero_Ord +
                    " , Dataordine ='" + myItem.Data_Ordine.ToString("yyyy-MM-dd") + "' where NumeroFattura=@fattura";
                    MyDatabase.mycommand2.Parameters.Clear();
                    MyDatabase.mycommand2.Parameters.AddWithValue("@fattura", myItem.Numero_Fattura);
                    int j = MyDatabase.mycommand2.ExecuteNonQuery();
                }
                catch { }
                finally
                {
                    MyDatabase.mycommand2.Parameters.Clear();
                }

            }
        }
    }
}
