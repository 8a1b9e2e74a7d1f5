/*
 * Copies one catalogue cell of a grid row into the class's shared static item_articolo, which it
 * creates on first use. Each row view holds three cells side by side, and their widget ids end in
 * 1, 2 or 3. The col argument picks which set of ids is read. Each branch reads the same fields in
 * the same order: identity and flags first, then quantities, applied, reference and special prices
 * and discounts, package sizes, surcharges, canvass ids, cost and weight. Most numeric parses sit
 * in empty try/catch blocks, so text that does not parse leaves the field as it was. The instance
 * is reused from call to call, so such a field keeps the value of the article read before.
 */
using Android.Graphics.Drawables;
using System;
using static Android.Provider.MediaStore;
using static Android.Provider.Telephony;
using static Android.Widget.CompoundButton;

namespace IxteNia.GestioneApplicazione
{
    public static partial class Cl_Ordine
    {
        /// <summary>
        /// Fills item_articolo from the cell selected by col and returns nothing; callers read the
        /// result from the shared field. A col of 0 reads the ids ending in 1, and 1 reads the ids
        /// ending in 2. Every other value, including 2, negative numbers and anything above 2,
        /// falls into the last branch and reads the ids ending in 3. Lookups that are not wrapped
        /// in try/catch can throw out of the method, and item_articolo is then left with only the
        /// fields set before the failure.
        /// </summary>
        public static void Imposta_Item_RigaORdine_Catalogo(Android.Views.View item_view, int col) {

            // The instance is created only when none exists yet. After that, every call writes
            // over the same object, so a field that a branch neither resets nor parses
            // successfully carries over from the previous article.
            if (item_articolo == null) {
                item_articolo = new DefinizioneTipi.TableArticoli();
            }

            if (col == 0) {
                // These plain reads have no guard. If the row layout lacks one of these ids,
                // FindViewById returns null and reading Text throws a NullReferenceException,
                // which leaves the method.
                item_articolo.Codice = item_view.FindViewById<Android.Widget.TextView>(Resource.Id.txtcod1).Text;
                item_articolo.Descrizione = item_view.FindViewById<Android.Widget.TextView>(Resource.Id.Descrizione1).Text;
                // The borsellino and consumption fields are zeroed before their guarded parses
                // further down. A missing or unparsable value then ends as 0 instead of the
                // previous article's number.
                item_articolo.Scontoborsellino = 0;
                item_articolo.Omaggiborsellino = 0;
                item_articolo.ConsFatturato = 0;
                item_articolo.ConsFatturato_old = 0;
                item_articolo.ConsOmaggi_old = 0;
                item_articolo.ConsOmaggi = 0;
                // The flag defaults to false and turns true only on an exact "S". Values such as
                // "s", " S" or "SI" all leave it false.
                item_articolo.escludi_sc_qta = false;
                if (item_view.FindViewById<Android.Widget.TextView>(Resource.Id.txtesclsc_cat1).Text == "S")
                    item_articolo.escludi_sc_qta = true;
                item_articolo.FlagTiposco = item_view.FindViewById<Android.Widget.TextView>(Resource.Id.txtflagscocat1).Text;
                // A null text is stored as "", so the comparison with "S" below always works on a
                // string. The widget is looked up twice, once for the test and once for the value.
                item_articolo.FLAG_SPECIALE = item_view.FindViewById<Android.Widget.TextView>(Resource.Id.txtartobrera1).Text == null ? "" : item_view.FindViewById<Android.Widget.TextView>(Resource.Id.txtartobrera1).Text;
                item_articolo.CategoriaBorsellino = item_view.FindViewById<Android.Widget.TextView>(Resource.Id.txtcatsecco1).Text;
                item_articolo.Flagscontomerce = item_view.FindViewById<Android.Widget.TextView>(Resource.Id.txtflagsconto1).Text;
                try
                {
                    // Convert.ToInt32 turns a null string into 0 and throws on text such as "" or
                    // "12.5". There is no reset before this step, so after an exception
                    // Disponibilita keeps the previous article's stock.
                    item_articolo.Disponibilita = Convert.ToInt32(item_view.FindViewById<Android.Widget.TextView>(Resource.Id.txtgiacenza1).Text);
                }
                catch { }
                item_articolo.codice_sconto = item_view.FindViewById<Android.Widget.TextView>(Resource.Id.txtcodsco1).Text;
                item_articolo.ArticoloPrenotazione = item_view.FindViewById<Android.Widget.TextView>(Resource.Id.txtartpren1).Text;


                // The minimum price is set to 0 first, so a blank or malformed text means no
                // minimum rather than the one left from the last article.
                item_articolo.PREZZOMINIMO = 0;
                try
                {
                    item_articolo.PREZZOMINIMO = Convert.ToDouble(item_view.FindViewById<Android.Widget.TextView>(Resource.Id.txtprezzomin1).Text);
                }
                catch { }

                // Both quantities start from 0 before parsing. An empty quantity box therefore
                // yields an order line of zero rather than the last article's quantity.
                item_articolo.QtaOmaggio = 0;
                item_articolo.QtaOrdinata = 0;
                try
                {
                    item_articolo.QtaOrdinata = Convert.ToDouble(item_view.FindViewById<Android.Widget.TextView>(Resource.Id.txtqta1).Text);
                }
                catch { }
                try
                {
                    // The unit of the ordered quantity is copied as raw text, with no check
                    // against the article's units.
                    item_articolo.UVOrdinata = item_view.FindViewById<Android.Widget.TextView>(Resource.Id.txtuqta1).Text;
                }
                catch { }
                try
                {
                    item_articolo.QtaOmaggio = Convert.ToDouble(item_view.FindViewById<Android.Widget.TextView>(Resource.Id.txtomaggi1).Text);
                }
                catch { }
                item_articolo.UVOrdinata = item_view.FindViewById<Android.Widget.TextView>(Resource.Id.txtuqta1).Text;
                try
                {
                    // This depends on FLAG_SPECIALE, which was assigned above from the same cell,
                    // so the two steps must stay in this order. It is true only when the flag is
                    // exactly "S".
                    item_articolo.APrezzoSpeciale = item_articolo.FLAG_SPECIALE == "S";
                }
                catch { }
                try
                {
                    // InOfferta holds a drawable resource id, not a boolean: 0 means no offer and
                    // otherwise the offerta_card image id is stored. For this first cell the test
                    // is whether the offer image is Visible. Invisible and Gone both leave 0.
                    item_articolo.InOfferta = 0;
                    if ((item_view.FindViewById<Android.Widget.ImageView>(Resource.Id.imgloffa1).Visibility) == Android.Views.ViewStates.Visible)
                        item_articolo.InOfferta = Resource.Drawable.offerta_card;
                }
                catch { }
                try
                {
                    // The applied price is not reset beforehand. If the price text does not parse,
                    // PrezzoApplicato stays at the value read from the previous cell.
                    item_articolo.PrezzoApplicato = Convert.ToDouble(item_view.FindViewById<Android.Widget.TextView>(Resource.Id.txtprezzo1).Text);
                }
                catch { }
                try
                {
                    // Applied discounts 1 to 5 are read one field at a time. A failed parse on one
                    // of them does not stop the others, because each has its own try/catch.
                    item_articolo.ScontoP1Applicato = Convert.ToDouble(item_view.FindViewById<Android.Widget.TextView>(Resource.Id.txtsc11).Text);
                }
                catch { }
                try
                {
                    item_articolo.ScontoP2Applicato = Convert.ToDouble(item_view.FindViewById<Android.Widget.TextView>(Resource.Id.txtsc21).Text);
                }
                catch { }
                try
                {
                    item_articolo.ScontoP3Applicato = Convert.ToDouble(item_view.FindViewById<Android.Widget.TextView>(Resource.Id.txtsc31).Text);
                }
                catch { }
                try
                {
                    item_articolo.ScontoP4Applicato = Convert.ToDouble(item_view.FindViewById<Android.Widget.TextView>(Resource.Id.txtsc41).Text);
                }
                catch { }
                try
                {
                    item_articolo.ScontoP5Applicato = Convert.ToDouble(item_view.FindViewById<Android.Widget.TextView>(Resource.Id.txtsc51).Text);
                }
                catch { }
                try
                {
                    // This overwrites the 0 set at the top of the branch only when the text
                    // parses. Example: text "5" gives 5, while text "abc" leaves 0.
                    item_articolo.Scontoborsellino = Convert.ToDouble(item_view.FindViewById<Android.Widget.TextView>(Resource.Id.txtscbor1).Text);
                }
                catch { }
                try
                {
                    item_articolo.Omaggiborsellino = Convert.ToDouble(item_view.FindViewById<Android.Widget.TextView>(Resource.Id.txtomaggibor1).Text);
                }
                catch { }
                try
                {
                    // The current and old consumption values for billed goods and free goods
                    // follow the same pattern: reset to 0 earlier and overwritten only on a
                    // successful parse.
                    item_articolo.ConsFatturato = Convert.ToDouble(item_view.FindViewById<Android.Widget.TextView>(Resource.Id.txtconsfatt1).Text);
                }
                catch { }
                try
                {
                    item_articolo.ConsFatturato_old = Convert.ToDouble(item_view.FindViewById<Android.Widget.TextView>(Resource.Id.txtconsfattold1).Text);
                }
                catch { }
                try
                {
                    item_articolo.ConsOmaggi = Convert.ToDouble(item_view.FindViewById<Android.Widget.TextView>(Resource.Id.txtconsomagg1).Text);
                }
                catch { }
                try
                {
                    item_articolo.ConsOmaggi_old = Convert.ToDouble(item_view.FindViewById<Android.Widget.TextView>(Resource.Id.txtconsomaggold1).Text);
                }
                catch { }

                try
                {
                    // The VAT rate goes through Convert.ToInt16, so only whole numbers from -32768
                    // to 32767 are accepted. "22" gives 22, but "22.0" or "22,5" throws and the
                    // previous article's IVA is kept.
                    item_articolo.IVA = Convert.ToInt16(item_view.FindViewById<Android.Widget.TextView>(Resource.Id.txtiva1).Text);
                }
                catch { }
                try
                {
                    // This group fills the reference price, its four discounts and its sold and
                    // free quantities. None of them is reset first, so each keeps its prior value
                    // when its text fails to parse.
                    item_articolo.PrezzoRiferimento = Convert.ToDouble(item_view.FindViewById<Android.Widget.TextView>(Resource.Id.txtpzold1).Text);
                }
                catch { }
                try
                {
                    item_articolo.ScontoP1Riferimento = Convert.ToDouble(item_view.FindViewById<Android.Widget.TextView>(Resource.Id.txtsc1old1).Text);
                }
                catch { }
                try
                {
                    item_articolo.ScontoP2Riferimento = Convert.ToDouble(item_view.FindViewById<Android.Widget.TextView>(Resource.Id.txtsc2old1).Text);
                }
                catch { }
                try
                {
                    item_articolo.ScontoP3Riferimento = Convert.ToDouble(item_view.FindViewById<Android.Widget.TextView>(Resource.Id.txtsc3old1).Text);
                }
                catch { }
                try
                {
                    item_articolo.ScontoP4Riferimento = Convert.ToDouble(item_view.FindViewById<Android.Widget.TextView>(Resource.Id.txtsc4old1).Text);
                }
                catch { }
                try
                {
                    item_articolo.QtaVenRiferimento = Convert.ToDouble(item_view.FindViewById<Android.Widget.TextView>(Resource.Id.txttxtvenold1).Text);
                }
                catch { }
                try
                {
                    item_articolo.QtaOmaRiferimento = Convert.ToDouble(item_view.FindViewById<Android.Widget.TextView>(Resource.Id.txtomaggold1).Text);
                }
                catch { }

                try
                {
                    // The special price set mirrors the reference set: a price, four discounts and
                    // the sold and free quantities, each parsed on its own.
                    item_articolo.PrezzoSpeciale = Convert.ToDouble(item_view.FindViewById<Android.Widget.TextView>(Resource.Id.txtpzvero1).Text);
                }
                catch { }
                try
                {
                    item_articolo.ScontoP1Speciale = Convert.ToDouble(item_view.FindViewById<Android.Widget.TextView>(Resource.Id.txtsc1vero1).Text);
                }
                catch { }
                try
                {
                    item_articolo.ScontoP2Speciale = Convert.ToDouble(item_view.FindViewById<Android.Widget.TextView>(Resource.Id.txtsc2vero1).Text);
                }
                catch { }
                try
                {
                    item_articolo.ScontoP3Speciale = Convert.ToDouble(item_view.FindViewById<Android.Widget.TextView>(Resource.Id.txtsc3vero1).Text);
                }
                catch { }
                try
                {
                    item_articolo.ScontoP4Speciale = Convert.ToDouble(item_view.FindViewById<Android.Widget.TextView>(Resource.Id.txtsc4vero1).Text);
                }
                catch { }
                try
                {
                    item_articolo.QtaVenSpeciale = Convert.ToDouble(item_view.FindViewById<Android.Widget.TextView>(Resource.Id.txtvenvero1).Text);
                }
                catch { }
                try
                {
                    item_articolo.QtaOmaSpeciale = Convert.ToDouble(item_view.FindViewById<Android.Widget.TextView>(Resource.Id.txtomaggvero1).Text);
                }
                catch { }



                try
                {
                    // QxP is parsed as Int16, with no fallback. An unparsable value keeps the
                    // earlier one, and "0" is stored as 0.
                    item_articolo.QxP = Convert.ToInt16(item_view.FindViewById<Android.Widget.TextView>(Resource.Id.txtqxp1).Text);
                }
                catch { }
                try
                {
                    item_articolo.QxcC = Convert.ToInt16(item_view.FindViewById<Android.Widget.TextView>(Resource.Id.txtqxcart1).Text);
                }
                catch { }
                // QxcC is forced to a non-zero value. A text of "0", or a null text that Convert
                // turns into 0, ends as 1. Text that fails to parse keeps the earlier value, which
                // is raised to 1 only if it was 0.
                if (item_articolo.QxcC == 0)
                    item_articolo.QxcC = 1;
                try
                {
                    item_articolo.QxcM = Convert.ToInt16(item_view.FindViewById<Android.Widget.TextView>(Resource.Id.txtqxcol1).Text);
                }
                catch { }
                // The same zero-to-1 rule applies to QxcM, so after this step both QxcC and QxcM
                // are non-zero whenever the method gets this far.
                if (item_articolo.QxcM == 0)
                    item_articolo.QxcM = 1;

                try
                {
                    // The default unit and the piece and carton descriptions are copied as plain
                    // strings.
                    item_articolo.UnitaDefault = item_view.FindViewById<Android.Widget.TextView>(Resource.Id.txtuqtadefault1).Text;
                }
                catch { }

                try
                {
                    item_articolo.DesPezzo = item_view.FindViewById<Android.Widget.TextView>(Resource.Id.txtdespzcat1).Text;
                }
                catch { }
                try
                {
                    item_articolo.DesCart = item_view.FindViewById<Android.Widget.TextView>(Resource.Id.txtdescart1).Text;
                }
                catch { }
                try
                {
                    // Excise, packaging levy, stamp, tax and the bottle and crate deposits are
                    // parsed as doubles, each with its own catch and none reset beforehand.
                    item_articolo.Accisa = Convert.ToDouble(item_view.FindViewById<Android.Widget.TextView>(Resource.Id.txtaccisa1).Text);
                }
                catch { }
                try
                {
                    item_articolo.Conai = Convert.ToDouble(item_view.FindViewById<Android.Widget.TextView>(Resource.Id.txtconai1).Text);
                }
                catch { }
                try
                {
                    item_articolo.Contrassegno = Convert.ToDouble(item_view.FindViewById<Android.Widget.TextView>(Resource.Id.txtcontrasseg1).Text);
                }
                catch { }
                try
                {
                    item_articolo.Tassa = Convert.ToDouble(item_view.FindViewById<Android.Widget.TextView>(Resource.Id.txttassa1).Text);
                }
                catch { }
                try
                {
                    item_articolo.CauzioneBottiglia = Convert.ToDouble(item_view.FindViewById<Android.Widget.TextView>(Resource.Id.txtcauzbot1).Text);
                }
                catch { }
                try
                {
                    item_articolo.CauzioneCassa = Convert.ToDouble(item_view.FindViewById<Android.Widget.TextView>(Resource.Id.txtcauzcass1).Text);
                }
                catch { }


                try
                {
                    // The note on the movement is copied as text.
                    item_articolo.Nota = item_view.FindViewById<Android.Widget.TextView>(Resource.Id.txtnotemov1).Text;
                }
                catch { }

                // The article's canvass id comes from txtidcanv, while the order canvass id below
                // comes from txtidcanvass.
                item_articolo.IDCanvassArticolo = item_view.FindViewById<Android.Widget.TextView>(Resource.Id.txtidcanv1).Text;
                item_articolo.IDCanvassArticolo = item_view.FindViewById<Android.Widget.TextView>(Resource.Id.txtidcanv1).Text;
                item_articolo.IDCanvass_ordine = item_view.FindViewById<Android.Widget.TextView>(Resource.Id.txtidcanvass1).Text;
                // IDCanvass is cleared to an empty string on every call, whatever the cell shows.
                // Only IDCanvassArticolo, IDCanvass_ordine and canvass_appl carry canvass data out
                // of this method.
                item_articolo.IDCanvass = "";
                // canvass_appl gets the same text as IDCanvass_ordine, read again from the
                // txtidcanvass widget.
                item_articolo.canvass_appl = item_view.FindViewById<Android.Widget.TextView>(Resource.Id.txtidcanvass1).Text;

                item_articolo.PrezzoRiferimento = item_articolo.PrezzoRiferimento;
                item_articolo.PrezzoSpeciale = item_articolo.PrezzoSpeciale;
                item_articolo.PrezzoApplicato = item_articolo.PrezzoApplicato;
                item_articolo.PREZZOMINIMO = item_articolo.PREZZOMINIMO;

                try
                {
                    // The cost has no reset, so an unparsable cost keeps the earlier figure.
                    item_articolo.Costo = Convert.ToDouble(item_view.FindViewById<Android.Widget.TextView>(Resource.Id.txtcosto1).Text);
                }
                catch { }
                try
                {
                    item_articolo.Costo = Convert.ToDouble(item_view.FindViewById<Android.Widget.TextView>(Resource.Id.txtcosto1).Text);
                }
                catch { }

                try
                {
                    // The macro code and weight flag are text. The piece weight is a double parsed
                    // with the same culture rules as the prices.
                    item_articolo.CodiceMacro = item_view.FindViewById<Android.Widget.TextView>(Resource.Id.txtmacro1).Text;
                }
                catch { }
                try
                {
                    item_articolo.FlagPeso = item_view.FindViewById<Android.Widget.TextView>(Resource.Id.txtflagpeso1).Text;
                }
                catch { }
                try
                {
                    item_articolo.Pesopezzo = Convert.ToDouble(item_view.FindViewById<Android.Widget.TextView>(Resource.Id.txtpzpeso1).Text);
                }
                catch { }
            }

            else if (col == 1)
            {
                // Second cell (col == 1): the same field sequence as the first branch, reading ids
                // that end in 2. Its unguarded reads here throw in the same way when an id is
                // missing from the row view.
                item_articolo.Codice = item_view.FindViewById<Android.Widget.TextView>(Resource.Id.txtcod2).Text;
                item_articolo.Descrizione = item_view.FindViewById<Android.Widget.TextView>(Resource.Id.Descrizione2).Text;
                // The same zeroing as in the first cell, so a blank borsellino or consumption
                // value in this cell becomes 0 instead of leaking from an earlier call.
                item_articolo.Scontoborsellino = 0;
                item_articolo.Omaggiborsellino = 0;
                item_articolo.ConsFatturato = 0;
                item_articolo.ConsFatturato_old = 0;
                item_articolo.ConsOmaggi_old = 0;
                item_articolo.ConsOmaggi = 0;
                item_articolo.escludi_sc_qta = false;
                // An exact "S" in txtesclsc_cat2 excludes the article from quantity discounts. Any
                // other text leaves the flag false.
                if (item_view.FindViewById<Android.Widget.TextView>(Resource.Id.txtesclsc_cat2).Text == "S")
                    item_articolo.escludi_sc_qta = true;
                item_articolo.FlagTiposco = item_view.FindViewById<Android.Widget.TextView>(Resource.Id.txtflagscocat2).Text;
                // As in the first cell, a null special flag becomes "", which keeps the
                // comparisons with "S" below well defined.
                item_articolo.FLAG_SPECIALE = item_view.FindViewById<Android.Widget.TextView>(Resource.Id.txtartobrera2).Text == null ? "" : item_view.FindViewById<Android.Widget.TextView>(Resource.Id.txtartobrera2).Text;
                item_articolo.CategoriaBorsellino = item_view.FindViewById<Android.Widget.TextView>(Resource.Id.txtcatsecco2).Text;
                item_articolo.Flagscontomerce = item_view.FindViewById<Android.Widget.TextView>(Resource.Id.txtflagsconto2).Text;
                try
                {
                    // Stock in this cell is also an Int32 parse with no reset. Example: "15" gives
                    // 15, while "15,0" throws and leaves the previous value.
                    item_articolo.Disponibilita = Convert.ToInt32(item_view.FindViewById<Android.Widget.TextView>(Resource.Id.txtgiacenza2).Text);
                }
                catch { }
                item_articolo.codice_sconto = item_view.FindViewById<Android.Widget.TextView>(Resource.Id.txtcodsco2).Text;
                item_articolo.ArticoloPrenotazione = item_view.FindViewById<Android.Widget.TextView>(Resource.Id.txtartpren2).Text;


                item_articolo.PREZZOMINIMO = 0;
                try
                {
                    // The minimum price for the second cell, reset to 0 just above in case the
                    // text is missing or malformed.
                    item_articolo.PREZZOMINIMO = Convert.ToDouble(item_view.FindViewById<Android.Widget.TextView>(Resource.Id.txtprezzomin2).Text);
                }
                catch { }

                item_articolo.QtaOmaggio = 0;
                item_articolo.QtaOrdinata = 0;
                try
                {
                    // The ordered quantity is a double, so fractional quantities such as "1,5"
                    // under a comma-decimal culture are kept as 1.5.
                    item_articolo.QtaOrdinata = Convert.ToDouble(item_view.FindViewById<Android.Widget.TextView>(Resource.Id.txtqta2).Text);
                }
                catch { }
                try
                {
                    item_articolo.UVOrdinata = item_view.FindViewById<Android.Widget.TextView>(Resource.Id.txtuqta2).Text;
                }
                catch { }

                try
                {
                    item_articolo.QtaOmaggio = Convert.ToDouble(item_view.FindViewById<Android.Widget.TextView>(Resource.Id.txtomaggi2).Text);
                }
                catch { }
                item_articolo.UVOrdinata = item_view.FindViewById<Android.Widget.TextView>(Resource.Id.txtuqta2).Text;
                try
                {
                    // The special-price flag is derived from FLAG_SPECIALE, which this branch set
                    // above.
                    item_articolo.APrezzoSpeciale = item_articolo.FLAG_SPECIALE == "S";
                }
                catch { }
                try
                {
                    // Unlike the first cell, the offer marker here is decided by the text of
                    // txtartobrera2 being "S", not by the visibility of an image. The same text
                    // also drives FLAG_SPECIALE, so in this cell InOfferta is non-zero exactly
                    // when APrezzoSpeciale is true.
                    item_articolo.InOfferta = 0;
                    if (item_view.FindViewById<Android.Widget.TextView>(Resource.Id.txtartobrera2).Text == "S")
                        item_articolo.InOfferta = Resource.Drawable.offerta_card;
                }
                catch { }
                try
                {
                    // The applied price and its five discounts for the second cell follow, each
                    // guarded on its own.
                    item_articolo.PrezzoApplicato = Convert.ToDouble(item_view.FindViewById<Android.Widget.TextView>(Resource.Id.txtprezzo2).Text);
                }
                catch { }
                try
                {
                    item_articolo.ScontoP1Applicato = Convert.ToDouble(item_view.FindViewById<Android.Widget.TextView>(Resource.Id.txtsc12).Text);
                }
                catch { }
                try
                {
                    item_articolo.ScontoP2Applicato = Convert.ToDouble(item_view.FindViewById<Android.Widget.TextView>(Resource.Id.txtsc22).Text);
                }
                catch { }
                try
                {
                    item_articolo.ScontoP3Applicato = Convert.ToDouble(item_view.FindViewById<Android.Widget.TextView>(Resource.Id.txtsc32).Text);
                }
                catch { }
                try
                {
                    item_articolo.ScontoP4Applicato = Convert.ToDouble(item_view.FindViewById<Android.Widget.TextView>(Resource.Id.txtsc42).Text);
                }
                catch { }
                try
                {
                    item_articolo.ScontoP5Applicato = Convert.ToDouble(item_view.FindViewById<Android.Widget.TextView>(Resource.Id.txtsc52).Text);
                }
                catch { }
                try
                {
                    // Borsellino discount and free goods overwrite the zeros from the top of the
                    // branch when their text parses.
                    item_articolo.Scontoborsellino = Convert.ToDouble(item_view.FindViewById<Android.Widget.TextView>(Resource.Id.txtscbor2).Text);
                }
                catch { }
                try
                {
                    item_articolo.Omaggiborsellino = Convert.ToDouble(item_view.FindViewById<Android.Widget.TextView>(Resource.Id.txtomaggibor2).Text);
                }
                catch { }
                try
                {
                    // Current and old consumption figures for billed and free goods, in the same
                    // order as in the first cell.
                    item_articolo.ConsFatturato = Convert.ToDouble(item_view.FindViewById<Android.Widget.TextView>(Resource.Id.txtconsfatt2).Text);
                }
                catch { }
                try
                {
                    item_articolo.ConsFatturato_old = Convert.ToDouble(item_view.FindViewById<Android.Widget.TextView>(Resource.Id.txtconsfattold2).Text);
                }
                catch { }
                try
                {
                    item_articolo.ConsOmaggi = Convert.ToDouble(item_view.FindViewById<Android.Widget.TextView>(Resource.Id.txtconsomagg2).Text);
                }
                catch { }
                try
                {
                    item_articolo.ConsOmaggi_old = Convert.ToDouble(item_view.FindViewById<Android.Widget.TextView>(Resource.Id.txtconsomaggold2).Text);
                }
                catch { }

                try
                {
                    // VAT again as Int16. A value outside -32768..32767 raises an
                    // OverflowException, which is swallowed, and the old IVA stays.
                    item_articolo.IVA = Convert.ToInt16(item_view.FindViewById<Android.Widget.TextView>(Resource.Id.txtiva2).Text);
                }
                catch { }
                try
                {
                    // Reference price, discounts and quantities of the second cell.
                    item_articolo.PrezzoRiferimento = Convert.ToDouble(item_view.FindViewById<Android.Widget.TextView>(Resource.Id.txtpzold2).Text);
                }
                catch { }
                try
                {
                    item_articolo.ScontoP1Riferimento = Convert.ToDouble(item_view.FindViewById<Android.Widget.TextView>(Resource.Id.txtsc1old2).Text);
                }
                catch { }
                try
                {
                    item_articolo.ScontoP2Riferimento = Convert.ToDouble(item_view.FindViewById<Android.Widget.TextView>(Resource.Id.txtsc2old2).Text);
                }
                catch { }
                try
                {
                    item_articolo.ScontoP3Riferimento = Convert.ToDouble(item_view.FindViewById<Android.Widget.TextView>(Resource.Id.txtsc3old2).Text);
                }
                catch { }
                try
                {
                    item_articolo.ScontoP4Riferimento = Convert.ToDouble(item_view.FindViewById<Android.Widget.TextView>(Resource.Id.txtsc4old2).Text);
                }
                catch { }
                try
                {
                    item_articolo.QtaVenRiferimento = Convert.ToDouble(item_view.FindViewById<Android.Widget.TextView>(Resource.Id.txttxtvenold2).Text);
                }
                catch { }
                try
                {
                    item_articolo.QtaOmaRiferimento = Convert.ToDouble(item_view.FindViewById<Android.Widget.TextView>(Resource.Id.txtomaggold2).Text);
                }
                catch { }

                try
                {
                    // Special price, discounts and quantities of the second cell.
                    item_articolo.PrezzoSpeciale = Convert.ToDouble(item_view.FindViewById<Android.Widget.TextView>(Resource.Id.txtpzvero2).Text);
                }
                catch { }
                try
                {
                    item_articolo.ScontoP1Speciale = Convert.ToDouble(item_view.FindViewById<Android.Widget.TextView>(Resource.Id.txtsc1vero2).Text);
                }
                catch { }
                try
                {
                    item_articolo.ScontoP2Speciale = Convert.ToDouble(item_view.FindViewById<Android.Widget.TextView>(Resource.Id.txtsc2vero2).Text);
                }
                catch { }
                try
                {
                    item_articolo.ScontoP3Speciale = Convert.ToDouble(item_view.FindViewById<Android.Widget.TextView>(Resource.Id.txtsc3vero2).Text);
                }
                catch { }
                try
                {
                    item_articolo.ScontoP4Speciale = Convert.ToDouble(item_view.FindViewById<Android.Widget.TextView>(Resource.Id.txtsc4vero2).Text);
                }
                catch { }
                try
                {
                    item_articolo.QtaVenSpeciale = Convert.ToDouble(item_view.FindViewById<Android.Widget.TextView>(Resource.Id.txtvenvero2).Text);
                }
                catch { }
                try
                {
                    item_articolo.QtaOmaSpeciale = Convert.ToDouble(item_view.FindViewById<Android.Widget.TextView>(Resource.Id.txtomaggvero2).Text);
                }
                catch { }


                try
                {
                    // QxP for this cell is stored exactly as parsed, including 0.
                    item_articolo.QxP = Convert.ToInt16(item_view.FindViewById<Android.Widget.TextView>(Resource.Id.txtqxp2).Text);
                }
                catch { }
                try
                {
                    item_articolo.QxcC = Convert.ToInt16(item_view.FindViewById<Android.Widget.TextView>(Resource.Id.txtqxcart2).Text);
                }
                catch { }
                // -0 is integer zero, so this is the same zero test as in the first cell: a zero
                // QxcC becomes 1.
                if (item_articolo.QxcC == -0)
                    item_articolo.QxcC = 1;
                try
                {
                    item_articolo.QxcM = Convert.ToInt16(item_view.FindViewById<Android.Widget.TextView>(Resource.Id.txtqxcol2).Text);
                }
                catch { }
                // The same zero-to-1 rule for QxcM, read from txtqxcol2.
                if (item_articolo.QxcM == -0)
                    item_articolo.QxcM = 1;

                try
                {
                    // The default unit and package descriptions are text copies for the second
                    // cell.
                    item_articolo.UnitaDefault = item_view.FindViewById<Android.Widget.TextView>(Resource.Id.txtuqtadefault2).Text;
                }
                catch { }

                try
                {
                    item_articolo.DesPezzo = item_view.FindViewById<Android.Widget.TextView>(Resource.Id.txtdespzcat2).Text;
                }
                catch { }
                try
                {
                    item_articolo.DesCart = item_view.FindViewById<Android.Widget.TextView>(Resource.Id.txtdescart2).Text;
                }
                catch { }
                try
                {
                    // The surcharge and deposit amounts of the second cell, each parsed
                    // independently.
                    item_articolo.Accisa = Convert.ToDouble(item_view.FindViewById<Android.Widget.TextView>(Resource.Id.txtaccisa2).Text);
                }
                catch { }
                try
                {
                    item_articolo.Conai = Convert.ToDouble(item_view.FindViewById<Android.Widget.TextView>(Resource.Id.txtconai2).Text);
                }
                catch { }
                try
                {
                    item_articolo.Contrassegno = Convert.ToDouble(item_view.FindViewById<Android.Widget.TextView>(Resource.Id.txtcontrasseg2).Text);
                }
                catch { }
                try
                {
                    item_articolo.Tassa = Convert.ToDouble(item_view.FindViewById<Android.Widget.TextView>(Resource.Id.txttassa2).Text);
                }
                catch { }
                try
                {
                    item_articolo.CauzioneBottiglia = Convert.ToDouble(item_view.FindViewById<Android.Widget.TextView>(Resource.Id.txtcauzbot2).Text);
                }
                catch { }
                try
                {
                    item_articolo.CauzioneCassa = Convert.ToDouble(item_view.FindViewById<Android.Widget.TextView>(Resource.Id.txtcauzcass2).Text);
                }
                catch { }


                try
                {
                    // The note text of the second cell.
                    item_articolo.Nota = item_view.FindViewById<Android.Widget.TextView>(Resource.Id.txtnotemov2).Text;
                }
                catch { }

                // Canvass data: the article id from txtidcanv2, and the order id and applied
                // canvass both from txtidcanvass2. IDCanvass is blanked.
                item_articolo.IDCanvassArticolo = item_view.FindViewById<Android.Widget.TextView>(Resource.Id.txtidcanv2).Text;
                item_articolo.IDCanvassArticolo = item_view.FindViewById<Android.Widget.TextView>(Resource.Id.txtidcanv2).Text;
                item_articolo.IDCanvass_ordine = item_view.FindViewById<Android.Widget.TextView>(Resource.Id.txtidcanvass2).Text;
                item_articolo.IDCanvass = "";
                item_articolo.canvass_appl = item_view.FindViewById<Android.Widget.TextView>(Resource.Id.txtidcanvass2).Text;


                item_articolo.PrezzoRiferimento = item_articolo.PrezzoRiferimento;
                item_articolo.PrezzoSpeciale = item_articolo.PrezzoSpeciale;
                item_articolo.PrezzoApplicato = item_articolo.PrezzoApplicato;
                item_articolo.PREZZOMINIMO = item_articolo.PREZZOMINIMO;
                try
                {
                    // The cost of the second cell, with no reset before parsing.
                    item_articolo.Costo = Convert.ToDouble(item_view.FindViewById<Android.Widget.TextView>(Resource.Id.txtcosto2).Text);
                }
                catch { }
                try
                {
                    item_articolo.Costo = Convert.ToDouble(item_view.FindViewById<Android.Widget.TextView>(Resource.Id.txtcosto2).Text);
                }
                catch { }

                try
                {
                    // Macro code, weight flag and piece weight close the second cell.
                    item_articolo.CodiceMacro = item_view.FindViewById<Android.Widget.TextView>(Resource.Id.txtmacro2).Text;
                }
                catch { }
                try
                {
                    item_articolo.FlagPeso = item_view.FindViewById<Android.Widget.TextView>(Resource.Id.txtflagpeso2).Text;
                }
                catch { }
                try
                {
                    item_articolo.Pesopezzo = Convert.ToDouble(item_view.FindViewById<Android.Widget.TextView>(Resource.Id.txtpzpeso2).Text);
                }
                catch { }
            }

            else
            {
                // Third cell, reached for any col other than 0 or 1: the same sequence again,
                // reading ids that end in 3. A col of 2 lands here, and so does any out-of-range
                // index.
                item_articolo.Codice = item_view.FindViewById<Android.Widget.TextView>(Resource.Id.txtcod3).Text;
                item_articolo.Descrizione = item_view.FindViewById<Android.Widget.TextView>(Resource.Id.Descrizione3).Text;
                // The zeroing of borsellino and consumption fields, repeated for this cell so that
                // unparsable values end as 0.
                item_articolo.Scontoborsellino = 0;
                item_articolo.Omaggiborsellino = 0;
                item_articolo.ConsFatturato = 0;
                item_articolo.ConsFatturato_old = 0;
                item_articolo.ConsOmaggi_old = 0;
                item_articolo.ConsOmaggi = 0;
                item_articolo.escludi_sc_qta = false;
                // The quantity-discount exclusion is true only for an exact "S" in txtesclsc_cat3.
                if (item_view.FindViewById<Android.Widget.TextView>(Resource.Id.txtesclsc_cat3).Text == "S")
                    item_articolo.escludi_sc_qta = true;
                item_articolo.FlagTiposco = item_view.FindViewById<Android.Widget.TextView>(Resource.Id.txtflagscocat3).Text;
                // A null special flag is normalised to "" for the third cell as well.
                item_articolo.FLAG_SPECIALE = item_view.FindViewById<Android.Widget.TextView>(Resource.Id.txtartobrera3).Text == null ? "" : item_view.FindViewById<Android.Widget.TextView>(Resource.Id.txtartobrera3).Text;
                item_articolo.CategoriaBorsellino = item_view.FindViewById<Android.Widget.TextView>(Resource.Id.txtcatsecco3).Text;
                item_articolo.Flagscontomerce = item_view.FindViewById<Android.Widget.TextView>(Resource.Id.txtflagsconto3).Text;
                try
                {
                    // Stock for the third cell. Null text gives 0, and malformed text keeps the
                    // previous article's stock.
                    item_articolo.Disponibilita = Convert.ToInt32(item_view.FindViewById<Android.Widget.TextView>(Resource.Id.txtgiacenza3).Text);
                }
                catch { }
                item_articolo.codice_sconto = item_view.FindViewById<Android.Widget.TextView>(Resource.Id.txtcodsco3).Text;
                item_articolo.ArticoloPrenotazione = item_view.FindViewById<Android.Widget.TextView>(Resource.Id.txtartpren3).Text;

                item_articolo.PREZZOMINIMO = 0;
                try
                {
                    // Minimum price of the third cell, reset to 0 just before.
                    item_articolo.PREZZOMINIMO = Convert.ToDouble(item_view.FindViewById<Android.Widget.TextView>(Resource.Id.txtprezzomin3).Text);
                }
                catch { }

                item_articolo.QtaOmaggio = 0;
                item_articolo.QtaOrdinata = 0;
                try
                {
                    // Ordered quantity of the third cell, starting from the 0 set just above.
                    item_articolo.QtaOrdinata = Convert.ToDouble(item_view.FindViewById<Android.Widget.TextView>(Resource.Id.txtqta3).Text);
                }
                catch { }
                try
                {
                    item_articolo.UVOrdinata = item_view.FindViewById<Android.Widget.TextView>(Resource.Id.txtuqta3).Text;
                }
                catch { }

                try
                {
                    item_articolo.QtaOmaggio = Convert.ToDouble(item_view.FindViewById<Android.Widget.TextView>(Resource.Id.txtomaggi3).Text);
                }
                catch { }
                item_articolo.UVOrdinata = item_view.FindViewById<Android.Widget.TextView>(Resource.Id.txtuqta3).Text;
                try
                {
                    // Derived from the FLAG_SPECIALE assigned earlier in this branch.
                    item_articolo.APrezzoSpeciale = item_articolo.FLAG_SPECIALE == "S";
                }
                catch { }
                try
                {
                    // As in the second cell, the offer drawable id is set when txtartobrera3 reads
                    // "S", so InOfferta and APrezzoSpeciale agree here.
                    item_articolo.InOfferta = 0;
                    if (item_view.FindViewById<Android.Widget.TextView>(Resource.Id.txtartobrera3).Text == "S")
                        item_articolo.InOfferta = Resource.Drawable.offerta_card;
                }
                catch { }
                try
                {
                    // Applied price and five applied discounts of the third cell.
                    item_articolo.PrezzoApplicato = Convert.ToDouble(item_view.FindViewById<Android.Widget.TextView>(Resource.Id.txtprezzo3).Text);
                }
                catch { }
                try
                {
                    item_articolo.ScontoP1Applicato = Convert.ToDouble(item_view.FindViewById<Android.Widget.TextView>(Resource.Id.txtsc13).Text);
                }
                catch { }
                try
                {
                    item_articolo.ScontoP2Applicato = Convert.ToDouble(item_view.FindViewById<Android.Widget.TextView>(Resource.Id.txtsc23).Text);
                }
                catch { }
                try
                {
                    item_articolo.ScontoP3Applicato = Convert.ToDouble(item_view.FindViewById<Android.Widget.TextView>(Resource.Id.txtsc33).Text);
                }
                catch { }
                try
                {
                    item_articolo.ScontoP4Applicato = Convert.ToDouble(item_view.FindViewById<Android.Widget.TextView>(Resource.Id.txtsc43).Text);
                }
                catch { }
                try
                {
                    item_articolo.ScontoP5Applicato = Convert.ToDouble(item_view.FindViewById<Android.Widget.TextView>(Resource.Id.txtsc53).Text);
                }
                catch { }
                try
                {
                    // Borsellino values replace the earlier zeros only when their text parses.
                    item_articolo.Scontoborsellino = Convert.ToDouble(item_view.FindViewById<Android.Widget.TextView>(Resource.Id.txtscbor3).Text);
                }
                catch { }
                try
                {
                    item_articolo.Omaggiborsellino = Convert.ToDouble(item_view.FindViewById<Android.Widget.TextView>(Resource.Id.txtomaggibor3).Text);
                }
                catch { }
                try
                {
                    // The consumption fields of the third cell, current and old.
                    item_articolo.ConsFatturato = Convert.ToDouble(item_view.FindViewById<Android.Widget.TextView>(Resource.Id.txtconsfatt3).Text);
                }
                catch { }
                try
                {
                    item_articolo.ConsFatturato_old = Convert.ToDouble(item_view.FindViewById<Android.Widget.TextView>(Resource.Id.txtconsfattold3).Text);
                }
                catch { }
                try
                {
                    item_articolo.ConsOmaggi = Convert.ToDouble(item_view.FindViewById<Android.Widget.TextView>(Resource.Id.txtconsomagg3).Text);
                }
                catch { }
                try
                {
                    item_articolo.ConsOmaggi_old = Convert.ToDouble(item_view.FindViewById<Android.Widget.TextView>(Resource.Id.txtconsomaggold3).Text);
                }
                catch { }

                try
                {
                    // VAT for the third cell, accepted only as an integer in Int16 range.
                    item_articolo.IVA = Convert.ToInt16(item_view.FindViewById<Android.Widget.TextView>(Resource.Id.txtiva3).Text);
                }
                catch { }
                try
                {
                    // Reference price, discounts and quantities of the third cell.
                    item_articolo.PrezzoRiferimento = Convert.ToDouble(item_view.FindViewById<Android.Widget.TextView>(Resource.Id.txtpzold3).Text);
                }
                catch { }
                try
                {
                    item_articolo.ScontoP1Riferimento = Convert.ToDouble(item_view.FindViewById<Android.Widget.TextView>(Resource.Id.txtsc1old3).Text);
                }
                catch { }
                try
                {
                    item_articolo.ScontoP2Riferimento = Convert.ToDouble(item_view.FindViewById<Android.Widget.TextView>(Resource.Id.txtsc2old3).Text);
                }
                catch { }
                try
                {
                    item_articolo.ScontoP3Riferimento = Convert.ToDouble(item_view.FindViewById<Android.Widget.TextView>(Resource.Id.txtsc3old3).Text);
                }
                catch { }
                try
                {
                    item_articolo.ScontoP4Riferimento = Convert.ToDouble(item_view.FindViewById<Android.Widget.TextView>(Resource.Id.txtsc4old3).Text);
                }
                catch { }
                try
                {
                    item_articolo.QtaVenRiferimento = Convert.ToDouble(item_view.FindViewById<Android.Widget.TextView>(Resource.Id.txttxtvenold3).Text);
                }
                catch { }
                try
                {
                    item_articolo.QtaOmaRiferimento = Convert.ToDouble(item_view.FindViewById<Android.Widget.TextView>(Resource.Id.txtomaggold3).Text);
                }
                catch { }

                try
                {
                    // Special price, discounts and quantities of the third cell.
                    item_articolo.PrezzoSpeciale = Convert.ToDouble(item_view.FindViewById<Android.Widget.TextView>(Resource.Id.txtpzvero3).Text);
                }
                catch { }
                try
                {
                    item_articolo.ScontoP1Speciale = Convert.ToDouble(item_view.FindViewById<Android.Widget.TextView>(Resource.Id.txtsc1vero3).Text);
                }
                catch { }
                try
                {
                    item_articolo.ScontoP2Speciale = Convert.ToDouble(item_view.FindViewById<Android.Widget.TextView>(Resource.Id.txtsc2vero3).Text);
                }
                catch { }
                try
                {
                    item_articolo.ScontoP3Speciale = Convert.ToDouble(item_view.FindViewById<Android.Widget.TextView>(Resource.Id.txtsc3vero3).Text);
                }
                catch { }
                try
                {
                    item_articolo.ScontoP4Speciale = Convert.ToDouble(item_view.FindViewById<Android.Widget.TextView>(Resource.Id.txtsc4vero3).Text);
                }
                catch { }
                try
                {
                    item_articolo.QtaVenSpeciale = Convert.ToDouble(item_view.FindViewById<Android.Widget.TextView>(Resource.Id.txtvenvero3).Text);
                }
                catch { }
                try
                {
                    item_articolo.QtaOmaSpeciale = Convert.ToDouble(item_view.FindViewById<Android.Widget.TextView>(Resource.Id.txtomaggvero3).Text);
                }
                catch { }



                try
                {
                    // QxP of the third cell, with no fallback value.
                    item_articolo.QxP = Convert.ToInt16(item_view.FindViewById<Android.Widget.TextView>(Resource.Id.txtqxp3).Text);
                }
                catch { }
                try
                {
                    item_articolo.QxcC = Convert.ToInt16(item_view.FindViewById<Android.Widget.TextView>(Resource.Id.txtqxcart3).Text);
                }
                catch { }
                // A zero QxcC becomes 1, as in the other two cells.
                if (item_articolo.QxcC == -0)
                    item_articolo.QxcC = 1;
                try
                {
                    item_articolo.QxcM = Convert.ToInt16(item_view.FindViewById<Android.Widget.TextView>(Resource.Id.txtqxcol3).Text);
                }
                catch { }
                // A zero QxcM becomes 1, so neither package factor stays 0 after a parse of "0" or
                // a null text.
                if (item_articolo.QxcM == -0)
                    item_articolo.QxcM = 1;

                try
                {
                    // Default unit and package descriptions of the third cell.
                    item_articolo.UnitaDefault = item_view.FindViewById<Android.Widget.TextView>(Resource.Id.txtuqtadefault3).Text;
                }
                catch { }

                try
                {
                    item_articolo.DesPezzo = item_view.FindViewById<Android.Widget.TextView>(Resource.Id.txtdespzcat3).Text;
                }
                catch { }
                try
                {
                    item_articolo.DesCart = item_view.FindViewById<Android.Widget.TextView>(Resource.Id.txtdescart3).Text;
                }
                catch { }
                try
                {
                    // Surcharges and deposits of the third cell. A malformed amount keeps the
                    // value from the previous article.
                    item_articolo.Accisa = Convert.ToDouble(item_view.FindViewById<Android.Widget.TextView>(Resource.Id.txtaccisa3).Text);
                }
                catch { }
                try
                {
                    item_articolo.Conai = Convert.ToDouble(item_view.FindViewById<Android.Widget.TextView>(Resource.Id.txtconai3).Text);
                }
                catch { }
                try
                {
                    item_articolo.Contrassegno = Convert.ToDouble(item_view.FindViewById<Android.Widget.TextView>(Resource.Id.txtcontrasseg3).Text);
                }
                catch { }
                try
                {
                    item_articolo.Tassa = Convert.ToDouble(item_view.FindViewById<Android.Widget.TextView>(Resource.Id.txttassa3).Text);
                }
                catch { }
                try
                {
                    item_articolo.CauzioneBottiglia = Convert.ToDouble(item_view.FindViewById<Android.Widget.TextView>(Resource.Id.txtcauzbot3).Text);
                }
                catch { }
                try
                {
                    item_articolo.CauzioneCassa = Convert.ToDouble(item_view.FindViewById<Android.Widget.TextView>(Resource.Id.txtcauzcass3).Text);
                }
                catch { }


                try
                {
                    // The note text of the third cell.
                    item_articolo.Nota = item_view.FindViewById<Android.Widget.TextView>(Resource.Id.txtnotemov3).Text;
                }
                catch { }

                // Canvass ids of the third cell. IDCanvass is cleared as in every branch.
                item_articolo.IDCanvassArticolo = item_view.FindViewById<Android.Widget.TextView>(Resource.Id.txtidcanv3).Text;
                item_articolo.IDCanvassArticolo = item_view.FindViewById<Android.Widget.TextView>(Resource.Id.txtidcanv3).Text;
                item_articolo.IDCanvass_ordine = item_view.FindViewById<Android.Widget.TextView>(Resource.Id.txtidcanvass3).Text;
                item_articolo.IDCanvass = "";
                item_articolo.canvass_appl = item_view.FindViewById<Android.Widget.TextView>(Resource.Id.txtidcanvass3).Text;


                item_articolo.PrezzoRiferimento = item_articolo.PrezzoRiferimento;
                item_articolo.PrezzoSpeciale = item_articolo.PrezzoSpeciale;
                item_articolo.PrezzoApplicato = item_articolo.PrezzoApplicato;
                item_articolo.PREZZOMINIMO = item_articolo.PREZZOMINIMO;

                try
                {
                    // The cost of the third cell.
                    item_articolo.Costo = Convert.ToDouble(item_view.FindViewById<Android.Widget.TextView>(Resource.Id.txtcosto3).Text);
                }
                catch { }
                try
                {
                    item_articolo.Costo = Convert.ToDouble(item_view.FindViewById<Android.Widget.TextView>(Resource.Id.txtcosto3).Text);
                }
                catch { }

                try
                {
                    // Macro code, weight flag and piece weight finish the third cell. After this,
                    // item_articolo holds the cell's data for the caller to use.
                    item_articolo.CodiceMacro = item_view.FindViewById<Android.Widget.TextView>(Resource.Id.txtmacro3).Text;
                }
                catch { }
                try
                {
                    item_articolo.FlagPeso = item_view.FindViewById<Android.Widget.TextView>(Resource.Id.txtflagpeso3).Text;
                }
                catch { }
                try
                {
                    item_articolo.Pesopezzo = Convert.ToDouble(item_view.FindViewById<Android.Widget.TextView>(Resource.Id.txtpzpeso3).Text);
                }
                catch { }
            }
        }
    }
}
