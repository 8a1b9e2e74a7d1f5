/*
 * Validates the order line being edited on this screen and, when every check passes, saves it. The
 * method copies quantities, prices, discounts and toggle states from the screen into the shared
 * Cl_Ordine.item_articolo. It then runs its checks in a fixed order: quantity multiple, maximum
 * discount, margin, stock, corrispettivo limits, lots, borsellino balance and minimum price. Each
 * failing check opens a numbered dialog and returns at once, so the line is not saved and the
 * activity stays open. Promo prices are written into the price fields before they are read, so the
 * line uses them. When nothing blocks, Cl_Ordine.Registra_Riga stores the line with the current
 * lot barcode, and the activity reports Result.Ok and finishes.
 */
using System;
using System.Linq;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Views;
using Android.Widget;
using Android.Util;
using Android.Speech;
using IxteNia.GestioneApplicazione;

namespace IxteNia
{
    public partial class Riga_Ordine : Activity
    {
        /// <summary>
        /// Returns true both after a save and after most blocking dialogs, so callers cannot tell a
        /// save from a refusal by the result. Only the first corrispettivo-limit refusal (dialog
        /// 80) and the lot-shortage refusal (dialog 3005) return false.
        /// </summary>
        private Boolean Conferma_Riga(Boolean Adding)
        {
            // hhOK is never reassigned, so every return of hhOK returns true.
            Boolean hhOK = true;
            // toggle_fatcar is kept after the billing-type step because the corrispettivo-limit
            // checks further down read its Checked state again.
            ToggleButton toggle_fatcar, uv;



            // Multiple-quantity rule, applied only under Watt_Desktop and only when a multiple is
            // set. The quantity is truncated to an integer before the remainder is taken. For
            // example, 25.7 with imultiplo 6 becomes 25, which leaves remainder 1 and blocks the
            // line with dialog 606. A quantity of 24 leaves remainder 0 and passes.
            if (Cl_Applicazione.Watt_Desktop && imultiplo > 0)
            {
                Double TQO = 0;
                // A field that is not numeric leaves TQO at 0, and 0 is a multiple of any
                // imultiplo, so an empty quantity passes this rule.
                try { TQO = Convert.ToDouble(FindViewById<TextView>(Resource.Id.edtquantitavenduta).Text); } catch { }; // vuota: 0, come la lettura di QtaOrdinata qui sotto
                Int32 r1 = 0;
                System.Math.DivRem(Convert.ToInt32(System.Math.Truncate(TQO)), imultiplo, out r1);
                if (r1 != 0)
                {
                    ShowDialog(606);
                    return true;
                }
                else
                {
                    // The multiple is recorded on the article only when the quantity fits it.
                    Cl_Ordine.item_articolo.qtaminima_canvass = imultiplo;
                }
            }

            // Reset first so that an empty or non-numeric quantity field leaves the ordered
            // quantity at zero instead of a value from an earlier line.
            Cl_Ordine.item_articolo.QtaOrdinata = 0;
            try
            {
                if (Cl_Ordine.item_articolo != null && (Object)FindViewById<TextView>(Resource.Id.edtquantitavenduta) != null)
                {
                    Cl_Ordine.item_articolo.QtaOrdinata = Convert.ToDouble(FindViewById<TextView>(Resource.Id.edtquantitavenduta).Text);
                }
            }
            catch { };
            // Same reset pattern for the free-goods quantity. If parsing throws, the zeroing rule
            // below is skipped, but the value is already 0.
            Cl_Ordine.item_articolo.QtaOmaggio = 0;
            try
            {
                Cl_Ordine.item_articolo.QtaOmaggio = Convert.ToDouble(FindViewById<TextView>(Resource.Id.edtquantitaomaggio).Text);
                if (Cl_Applicazione.TentataVendita)
                {
                    // In tentata vendita, free goods are forced to zero for CAR and RESOMAG
                    // documents. They are also forced to zero under TELDAZA, unless one of the
                    // listed flags is set or Societa contains one of the three listed strings.
                    if (Cl_Applicazione.Obj_vendita.MyDoc.Tpdoc == Tipo_Doc.CAR || Cl_Applicazione.Obj_vendita.MyDoc.Tpdoc == Tipo_Doc.RESOMAG || (Cl_Applicazione.TELDAZA && !Cl_Applicazione.VELLAVIA && !Cl_Applicazione.Briravan && Cl_Applicazione.Societa.ToUpper().IndexOf("MARCHI") < 0
                        && Cl_Applicazione.Societa.ToUpper().IndexOf("ZALMETOR") < 0 && Cl_Applicazione.Societa.ToUpper().IndexOf("RUGIADA") < 0 && !Cl_Applicazione.Interfaccia_Maestrale && !Cl_Applicazione.REGGIANA && !Cl_Applicazione.Watt_Desktop))
                    {
                        Cl_Ordine.item_articolo.QtaOmaggio = 0;
                    }
                }
            }
            catch { };
            // Promo handling for one company setting. It must run before the price and discount
            // fields are read below, because it may overwrite those fields.
            if (Cl_Applicazione.Societa.ToUpper().IndexOf("RUGIADA") >= 0)
            {
                // AListinoSpeciale is derived from PrezzoSpeciale: 1 when a special price exists,
                // 0 otherwise. VerificaPromoG7 receives the article by ref and may change it. Its
                // result decides whether the screen fields are refilled.
                Cl_Ordine.item_articolo.AListinoSpeciale =  Cl_Ordine.item_articolo.PrezzoSpeciale>0 ? 1 : 0;
                Boolean rr = MyDatabase.VerificaPromoG7(ref Cl_Ordine.item_articolo);
                if (rr)
                {
                    // When the special list applies, the special price and three discounts are
                    // copied into the fields. Otherwise the reference price and discounts are
                    // copied. These field values then become the applied values read further down.
                    if (Cl_Ordine.item_articolo.AListinoSpeciale == 1)
                    {
                        FindViewById<TextView>(Resource.Id.edtprezzo_venduto).Text = Cl_Ordine.item_articolo.PrezzoSpeciale.ToString();
                        FindViewById<TextView>(Resource.Id.edtsconto1_venduto).Text = Cl_Ordine.item_articolo.ScontoP1Speciale.ToString();
                        FindViewById<TextView>(Resource.Id.edtsconto2_venduto).Text = Cl_Ordine.item_articolo.ScontoP2Speciale.ToString();
                        FindViewById<TextView>(Resource.Id.edtsconto3_venduto).Text = Cl_Ordine.item_articolo.ScontoP3Speciale.ToString();
                    }
                    else
                    {
                        FindViewById<TextView>(Resource.Id.edtprezzo_venduto).Text = Cl_Ordine.item_articolo.PrezzoRiferimento.ToString();
                        FindViewById<TextView>(Resource.Id.edtsconto1_venduto).Text = Cl_Ordine.item_articolo.ScontoP1Riferimento.ToString();
                        FindViewById<TextView>(Resource.Id.edtsconto2_venduto).Text = Cl_Ordine.item_articolo.ScontoP2Riferimento.ToString();
                        FindViewById<TextView>(Resource.Id.edtsconto3_venduto).Text = Cl_Ordine.item_articolo.ScontoP3Riferimento.ToString();
                    }
                }

            }
            // Billing type defaults to "F" and becomes "C" only when the corrispettivo toggle is
            // on. The later corrispettivo-limit checks test this value.
            Cl_Ordine.item_articolo.tipo_fat = "F";
            toggle_fatcar = FindViewById<ToggleButton>(Resource.Id.btnCorrispettivo);
            if (toggle_fatcar.Checked )
            {
                Cl_Ordine.item_articolo.tipo_fat = "C";
            }
            // Unit defaults to "C" and becomes "U" only when the piece toggle is on. The REGGIANA
            // branch assigns the same "C" the default already holds.
            Cl_Ordine.item_articolo.UVOrdinata = "C";
            uv = FindViewById<ToggleButton>(Resource.Id.btnPZ);
            if (uv.Checked)
            {
                Cl_Ordine.item_articolo.UVOrdinata = "U";
            }
            else
            {
                if (Cl_Applicazione.REGGIANA)
                {
                    Cl_Ordine.item_articolo.UVOrdinata = "C";
                }
            }
            // A zero QxP is replaced by 1 before it is passed to the price conversion below, so
            // the conversion never receives zero pieces per pack.
            if (Cl_Ordine.item_articolo.QxP == 0)
            {
                Cl_Ordine.item_articolo.QxP = 1;
            }
            try
            {

                Int32 QxP = Cl_Ordine.item_articolo.QxP;
                Int32 QxcM = Cl_Ordine.item_articolo.QxcM;
                // The applied price comes from the price field text, converted by
                // CalcolaPrezzo_UV_AlQXP using the default unit and the QxP, QxcM and QxcC pack
                // counts. If the conversion throws, PrezzoApplicato keeps its previous value and
                // the label update below is skipped.
                Cl_Ordine.item_articolo.PrezzoApplicato = Cl_Ordine.CalcolaPrezzo_UV_AlQXP(FindViewById<TextView>(Resource.Id.edtprezzo_venduto).Text, Cl_Ordine.item_articolo.UnitaDefault, Cl_Ordine.item_articolo.QxP, Cl_Ordine.item_articolo.QxcM, Cl_Ordine.item_articolo.QxcC);

                // The fifth-discount label shows "%" by default. It shows "E" when FlagTiposco is
                // "F".
                FindViewById<TextView>(Resource.Id.textView9).Text = "Sc. 5 %";
                if (Cl_Ordine.item_articolo.FlagTiposco == "F")
                {
                    FindViewById<TextView>(Resource.Id.textView9).Text = "Sc. 5 E";
                }
                double tmp = Cl_Ordine.item_articolo.PrezzoApplicato;
            }
            catch { };

            // Each discount field is parsed in its own try, so one bad or empty field sets only
            // that discount to 0 and leaves the others as read. The fifth discount is read from
            // the merchandise-discount field.
            try
            {
                Cl_Ordine.item_articolo.ScontoP1Applicato = Convert.ToDouble(FindViewById<TextView>(Resource.Id.edtsconto1_venduto).Text);
            }
            catch { Cl_Ordine.item_articolo.ScontoP1Applicato = 0; };
            try
            {
                Cl_Ordine.item_articolo.ScontoP2Applicato = Convert.ToDouble(FindViewById<TextView>(Resource.Id.edtsconto2_venduto).Text);
            }
            catch { Cl_Ordine.item_articolo.ScontoP2Applicato = 0; };
            try
            {
                Cl_Ordine.item_articolo.ScontoP3Applicato = Convert.ToDouble(FindViewById<TextView>(Resource.Id.edtsconto3_venduto).Text);
            }
            catch { Cl_Ordine.item_articolo.ScontoP3Applicato = 0; };
            try
            {
                Cl_Ordine.item_articolo.ScontoP4Applicato = Convert.ToDouble(FindViewById<TextView>(Resource.Id.edtsconto4_venduto).Text);
            }
            catch { Cl_Ordine.item_articolo.ScontoP4Applicato = 0; };
            try
            {
                Cl_Ordine.item_articolo.ScontoP5Applicato = Convert.ToDouble(FindViewById<TextView>(Resource.Id.edtscontomerce_venduto).Text);
            }
            catch { Cl_Ordine.item_articolo.ScontoP5Applicato = 0; };
            // OmaggioBorsellino
            try
            {
                // The borsellino free-goods value is read, then forced to 0 under TELDAZA. A parse
                // failure also gives 0.
                Cl_Ordine.item_articolo.Omaggiborsellino = Convert.ToDouble(FindViewById<TextView>(Resource.Id.edtOmaggioBorsellino_applicato).Text);
                if (Cl_Applicazione.TELDAZA)
                {
                    Cl_Ordine.item_articolo.Omaggiborsellino = 0;
                }
            }
            catch { Cl_Ordine.item_articolo.Omaggiborsellino = 0; };

            try
            {
                Cl_Ordine.item_articolo.Scontoborsellino = Convert.ToDouble(FindViewById<TextView>(Resource.Id.edtscontoBorsellino_applicato).Text);
            }
            catch { Cl_Ordine.item_articolo.Scontoborsellino = 0; };

            //----------------------------sconto massimo enterprise------------------------------------
            if (Cl_Applicazione.Briravan && scontomax_enterprise > 0 && (Cl_Ordine.item_articolo.ScontoP1Applicato + Cl_Ordine.item_articolo.ScontoP2Applicato > scontomax_enterprise)
                && Cl_Ordine.item_articolo.ScontoP3Applicato == 0 )
            {
                ShowDialog(69);
                return true;
            }
            Double ConsFatturato = 0;
            Double ConsOmaggi = 0;
            // Consumed borsellino totals come from the activity's running values when BorsDinamico
            // is set. Otherwise Calcola_Borsellino fills both by ref from the current article.
            if (Cl_Applicazione.BorsDinamico)
            {
                ConsFatturato = Consuntivo_Fat;
                ConsOmaggi = Consuntivo_Oma;
            }
            else
            {
                Cl_Ordine.Calcola_Borsellino(ref ConsFatturato, ref ConsOmaggi, Cl_Ordine.item_articolo);
            }

            // Margin block, applied only to lines without a canvass ID and only when a maximum
            // margin is set. For example, marggru 12 against margmax 15 opens dialog 75 when
            // Blocca_sotto_margine is "B" and dialog 76 when it is "S". Any other setting lets the
            // line through.
            if (Cl_Applicazione.GESTIONE_MARGINI)
            {
                if (Cl_Ordine.item_articolo.IDCanvass_ordine == "" && Cl_Applicazione.Blocca_sotto_margine == "B" && marggru < margmax && margmax != 0)
                {
                    ShowDialog(75);
                    return true;
                }
                if (Cl_Ordine.item_articolo.IDCanvass_ordine == "" && Cl_Applicazione.Blocca_sotto_margine == "S" && marggru < margmax && margmax != 0)
                {
                    ShowDialog(76);
                    return true;
                }
            }

            // Stock check for sale-type documents in tentata vendita. It blocks only when tentata
            // vendita is enabled on the sale object and Blocca_Giac is set.
            if (Cl_Applicazione.TentataVendita)
            {
                if (Cl_Applicazione.Obj_vendita.MyDoc.Tpdoc == Tipo_Doc.FATT || Cl_Applicazione.Obj_vendita.MyDoc.Tpdoc == Tipo_Doc.DDTVAL
                     || Cl_Applicazione.Obj_vendita.MyDoc.Tpdoc == Tipo_Doc.DDT || Cl_Applicazione.Obj_vendita.MyDoc.Tpdoc == Tipo_Doc.SCO || Cl_Applicazione.Obj_vendita.MyDoc.Tpdoc == Tipo_Doc.RESOMAG)
                {
                    // Under Interfaccia_Maestrale only the ordered quantity counts against stock;
                    // otherwise free goods are added. For example, 10 ordered plus 2 free with
                    // Giacenza 11 gives 12 > 11 and opens dialog 1007. Under Maestrale, 10 is not
                    // above 11, so the line passes.
                    double qtade = Cl_Applicazione.Interfaccia_Maestrale ? Cl_Ordine.item_articolo.QtaOrdinata : Cl_Ordine.item_articolo.QtaOrdinata + Cl_Ordine.item_articolo.QtaOmaggio;
                    if (qtade > Cl_Ordine.item_articolo.Giacenza && Cl_Applicazione.Obj_vendita.Abilita_Tentata_Vendita == true && Cl_Applicazione.Obj_vendita.Blocca_Giac)
                    {
                        ShowDialog(1007);
                        return true;
                    }
                }
            }
            // Quantity-discount recalculation, only for lines without a canvass ID and not flagged
            // special. The target field is reset to 0.00 first, so it shows zero when no rule
            // matches. PosizioneScontoQta 4 selects the fourth-discount field; any other value
            // selects the merchandise field. The applied discounts were already read above, so
            // this step updates the field and the value passed to F_Imposta_TUTTIQtaSCQuantita,
            // not ScontoP4Applicato or ScontoP5Applicato.
            if (Cl_Ordine.item_articolo.IDCanvass_ordine == "" && Cl_Ordine.item_articolo.FLAG_SPECIALE != "S")
            {
                if(Cl_Applicazione.PosizioneScontoQta ==4)
                    FindViewById<EditText>(Resource.Id.edtsconto4_venduto).Text = String.Format("{0:f2}", 0);
                else
                    FindViewById<EditText>(Resource.Id.edtscontomerce_venduto).Text = String.Format("{0:f2}", 0);
                // The recalculation runs when a quantity is entered. It also runs when the
                // quantity went from a positive old_qtaven down to zero, so a discount set for the
                // old quantity is recomputed.
                if (Cl_Ordine.item_articolo.QtaOrdinata != 0 || (old_qtaven > 0 && Cl_Ordine.item_articolo.QtaOrdinata == 0))
                {
                    // Rules matched on the article code: the client's special discount code is
                    // tried before the ordinary one, and at most one of the two runs. Whichever
                    // matches, F_Imposta_QtaSCQuantita is called with the same arguments, so the
                    // match only decides whether the call happens.
                    if (Cl_Ordine.myList_Scontiqta.Where(ee => ee.CODICECLICAT == Cl_Cliente.CodiceScontoSpeciale && ee.CODICEARTGRU == Cl_Ordine.item_articolo.Codice).Count() > 0)
                    {
                        double sctq = MyDatabase.F_Imposta_QtaSCQuantita(Cl_Ordine.item_articolo.codice_sconto, Cl_Ordine.item_articolo.Codice, old_qtaven, Cl_Ordine.item_articolo.QtaOrdinata, true);
                        if (Cl_Applicazione.PosizioneScontoQta == 4)
                            FindViewById<EditText>(Resource.Id.edtsconto4_venduto).Text = String.Format("{0:f2}", sctq);
                        else
                            FindViewById<EditText>(Resource.Id.edtscontomerce_venduto).Text = String.Format("{0:f2}", sctq);
                         // The indicator image is made visible whenever a quantity discount is
                         // computed. This method never hides it again.
                         FindViewById<ImageView>(Resource.Id.imageView14).Visibility = ViewStates.Visible;
                        MyDatabase.F_Imposta_TUTTIQtaSCQuantita(Cl_Ordine.item_articolo.codice_sconto, sctq);
                    }
                    else if (Cl_Ordine.myList_Scontiqta.Where(ee => ee.CODICECLICAT == Cl_Cliente.CodiceSconto && ee.CODICEARTGRU == Cl_Ordine.item_articolo.Codice).Count() > 0)
                    {
                        double sctq = MyDatabase.F_Imposta_QtaSCQuantita(Cl_Ordine.item_articolo.codice_sconto, Cl_Ordine.item_articolo.Codice, old_qtaven, Cl_Ordine.item_articolo.QtaOrdinata, true);
                        if (Cl_Applicazione.PosizioneScontoQta == 4)
                            FindViewById<EditText>(Resource.Id.edtsconto4_venduto).Text = String.Format("{0:f2}", sctq);
                        else
                            FindViewById<EditText>(Resource.Id.edtscontomerce_venduto).Text = String.Format("{0:f2}", sctq);
                        FindViewById<ImageView>(Resource.Id.imageView14).Visibility = ViewStates.Visible;
                        MyDatabase.F_Imposta_TUTTIQtaSCQuantita(Cl_Ordine.item_articolo.codice_sconto, sctq);
                    }
                    // Rules matched on the article's discount group. This is a separate if, so
                    // when both the article and the group match, the value computed here
                    // overwrites the field written above.
                    if (Cl_Ordine.myList_Scontiqta.Where(ee => ee.CODICECLICAT == Cl_Cliente.CodiceScontoSpeciale && ee.CODICEARTGRU == Cl_Ordine.item_articolo.codice_sconto).Count() > 0)
                    {
                        double sctq = MyDatabase.F_Imposta_QtaSCQuantita(Cl_Ordine.item_articolo.codice_sconto, Cl_Ordine.item_articolo.Codice, old_qtaven, Cl_Ordine.item_articolo.QtaOrdinata, true);
                        if (Cl_Applicazione.PosizioneScontoQta == 4)
                            FindViewById<EditText>(Resource.Id.edtsconto4_venduto).Text = String.Format("{0:f2}", sctq);
                        else
                            FindViewById<EditText>(Resource.Id.edtscontomerce_venduto).Text = String.Format("{0:f2}", sctq);
                        FindViewById<ImageView>(Resource.Id.imageView14).Visibility = ViewStates.Visible;
                        MyDatabase.F_Imposta_TUTTIQtaSCQuantita(Cl_Ordine.item_articolo.codice_sconto, sctq);
                    }
                    else if (Cl_Ordine.myList_Scontiqta.Where(ee => ee.CODICECLICAT == Cl_Cliente.CodiceSconto && ee.CODICEARTGRU == Cl_Ordine.item_articolo.codice_sconto).Count() > 0)
                    {
                        double sctq = MyDatabase.F_Imposta_QtaSCQuantita(Cl_Ordine.item_articolo.codice_sconto, Cl_Ordine.item_articolo.Codice, old_qtaven, Cl_Ordine.item_articolo.QtaOrdinata, true);
                        if (Cl_Applicazione.PosizioneScontoQta == 4)
                            FindViewById<EditText>(Resource.Id.edtsconto4_venduto).Text = String.Format("{0:f2}", sctq);
                        else
                            FindViewById<EditText>(Resource.Id.edtscontomerce_venduto).Text = String.Format("{0:f2}", sctq);
                        FindViewById<ImageView>(Resource.Id.imageView14).Visibility = ViewStates.Visible;
                        MyDatabase.F_Imposta_TUTTIQtaSCQuantita(Cl_Ordine.item_articolo.codice_sconto, sctq);
                    }
                }
            }

            // The consumed totals are stored on the article only after the margin and stock checks
            // have passed. Any earlier return leaves the old values in place.
            Cl_Ordine.item_articolo.ConsFatturato = ConsFatturato;
            Cl_Ordine.item_articolo.ConsOmaggi = ConsOmaggi;
            // Corrispettivo limits: when the toggle is on and Cond_mod() holds, the line is
            // switched back to "F", dialog 80 opens and false is returned, so the user must
            // confirm again.
            if (Cl_Applicazione.Gestione_Limiti_Corrispettivo && Cl_Ordine.item_articolo.IDCanvass_ordine == "" && toggle_fatcar.Checked && this.Cond_mod() && Cl_Ordine.item_articolo.tipo_fat == "C")
            {
                Cl_Ordine.item_articolo.tipo_fat = "F";
                ShowDialog(80);
                return false;
            }
            // Lot allocation, applied only in tentata vendita with lot management on and not for
            // ORD documents. RESOCLI documents are included only under InterfacciaM2 for the two
            // listed client codes. NC and PRE documents, and lines with no total quantity, skip
            // it.
            if (Cl_Applicazione.TentataVendita && Cl_Applicazione.Obj_vendita.GestioneLotti == true && Cl_Applicazione.Obj_vendita.MyDoc.Tpdoc != Tipo_Doc.ORD)
            {
                if (Cl_Applicazione.Obj_vendita.MyDoc.Tpdoc != Tipo_Doc.RESOCLI || (Cl_Applicazione.Obj_vendita.MyDoc.Tpdoc == Tipo_Doc.RESOCLI && Cl_Applicazione.InterfacciaM2 && (Cl_Cliente.Codice == "90100042" || Cl_Cliente.Codice == "90101380")) )
                {
                    if ((Cl_Applicazione.Obj_vendita.MyDoc.Tpdoc != Tipo_Doc.NC && Cl_Applicazione.Obj_vendita.MyDoc.Tpdoc != Tipo_Doc.PRE && ((Cl_Ordine.item_articolo.QtaOrdinata + Cl_Ordine.item_articolo.QtaOmaggio) > 0)))
                    {
                        double qtot = 0;
                        // Under Interfaccia_Maestrale free goods are left out of the quantity to
                        // allocate.
                        double qoma = Cl_Ordine.item_articolo.QtaOmaggio;
                        if (Cl_Applicazione.Interfaccia_Maestrale) {qoma = 0; 
                        }
                        // The message is cleared so that a shortage from an earlier attempt cannot
                        // block this one. Under Maestrale with a scanned lot barcode, allocation
                        // is skipped and the message stays empty.
                        this.smsgNoLotti = "";
                        if (!Cl_Applicazione.Interfaccia_Maestrale || (Cl_Applicazione.Interfaccia_Maestrale && this.slottobarcode39 == ""))
                        {
                            // Setting_Lotti allocates the quantity using the scanned lot barcode.
                            // Verifica_Qta_Lotti then returns a non-empty message when the lots
                            // cannot cover the quantity. The shortage blocks with dialog 3005 on
                            // every document type except CAR.
                            Cl_Applicazione.Obj_vendita.Setting_Lotti(Cl_Ordine.item_articolo.QtaOrdinata + qoma, this.slottobarcode39);
                            this.smsgNoLotti = Cl_Applicazione.Obj_vendita.Verifica_Qta_Lotti(Cl_Ordine.item_articolo.QtaOrdinata + qoma);
                        }
                        if (this.smsgNoLotti != "" && Cl_Applicazione.Obj_vendita.MyDoc.Tpdoc != Tipo_Doc.CAR)
                        {
                            ShowDialog(3005);
                            return false;
                        }
                    }
                }
            }
            // This branch is taken when the line uses borsellino discounts or free goods, or when
            // BorsDinamico is set. It first checks the borsellino balance, then applies the same
            // minimum-price rules as the else branch.
            if (Cl_Ordine.item_articolo.Scontoborsellino > 0 || Cl_Ordine.item_articolo.Omaggiborsellino > 0 || Cl_Applicazione.BorsDinamico)
            {
                // Verifica_Borsellino compares the article's previous consumed totals with the new
                // ones. A non-empty result is kept in sresbors, opens dialog 90 and stops the
                // save.
                sresbors = Cl_Ordine.Verifica_Borsellino(Cl_Ordine.item_articolo.ConsFatturato_old, Cl_Ordine.item_articolo.ConsOmaggi_old, ConsFatturato, ConsOmaggi);
                if (sresbors != "")
                {
                    ShowDialog(90);
                    return true;
                }
                //Cliente bloccato da blocco listino
                if (Cl_Ordine.item_articolo.IDCanvass_ordine == "" && Cl_Ordine.item_articolo.PREZZOMINIMO > 0)
                {
                    if (Cl_Applicazione.ilprminimo == 2 || (Cl_Applicazione.ilprminimo == 4 && f_modCond()))
                    {
                        if (Cl_Ordine.item_articolo.canvass_appl.Trim() == "")
                        {
                            // The minimum price is converted with CalcolaPrezzo_UV_Default4, and
                            // 0.001 is subtracted as a rounding tolerance. For example, a
                            // converted minimum of 2.50 lets a net of 2.4995 pass, because 2.4995
                            // is not below 2.499. A net of 2.49 opens dialog 88.
                            if (totale_netto < (Cl_Ordine.CalcolaPrezzo_UV_Default4(Cl_Ordine.item_articolo.PREZZOMINIMO.ToString(), Cl_Ordine.item_articolo.UnitaDefault, Cl_Ordine.item_articolo.QxP, Cl_Ordine.item_articolo.QxcM, Cl_Ordine.item_articolo.QxcC, Cl_Ordine.item_articolo.FlagPeso == "S") - 0.001))
                            {
                                ShowDialog(88);
                                return true;
                            }
                            else
                            {
                                // In this branch, with corrispettivo limits on, a checked toggle
                                // alone blocks the save without testing Cond_mod(). Free goods are
                                // zeroed and dialog 81 opens.
                                if (Cl_Applicazione.Gestione_Limiti_Corrispettivo && Cl_Ordine.item_articolo.IDCanvass_ordine == "" && toggle_fatcar.Checked)
                                {
                                    Cl_Ordine.item_articolo.QtaOmaggio = 0;
                                    ShowDialog(81);
                                    return true;
                                }
                                else
                                {
                                    // Saving sequence: Registra_Riga stores the line with the lot
                                    // barcode, the caller receives Result.Ok, and Finish closes
                                    // the screen.
                                    Cl_Ordine.Registra_Riga(this.slottobarcode39);
                                    SetResult(Result.Ok);
                                    Finish();
                                    System.GC.Collect();
                                    return hhOK;
                                }
                            }

                        }
                    }
                }
                // Minimum-price modes 1 and 3. These apply whether or not the line has a canvass
                // ID, as long as no canvass is applied. A net below the converted minimum minus
                // 0.001 opens dialog 89.
                if (Cl_Ordine.item_articolo.PREZZOMINIMO > 0)
                {
                    if (Cl_Applicazione.ilprminimo == 1 || Cl_Applicazione.ilprminimo == 3)
                    {
                        if (Cl_Ordine.item_articolo.canvass_appl.Trim() == "")
                        {
                            if (totale_netto < (Cl_Ordine.CalcolaPrezzo_UV_Default4(Cl_Ordine.item_articolo.PREZZOMINIMO.ToString(), Cl_Ordine.item_articolo.UnitaDefault, Cl_Ordine.item_articolo.QxP, Cl_Ordine.item_articolo.QxcM, Cl_Ordine.item_articolo.QxcC, Cl_Ordine.item_articolo.FlagPeso == "S")) - 0.001)
                            {
                                ShowDialog(89);
                                return true;
                            }
                            else
                            {
                                if (Cl_Applicazione.Gestione_Limiti_Corrispettivo && Cl_Ordine.item_articolo.IDCanvass_ordine == "" && toggle_fatcar.Checked && this.Cond_mod() && Cl_Ordine.item_articolo.tipo_fat == "C")
                                {
                                    Cl_Ordine.item_articolo.tipo_fat = "F";
                                    ShowDialog(80);
                                    return true;
                                }
                                else
                                {
                                    Cl_Ordine.Registra_Riga(this.slottobarcode39);
                                    SetResult(Result.Ok);
                                    Finish();
                                    System.GC.Collect();
                                    return hhOK;
                                }
                            }

                        }
                    }
                }
                // This save is reached when no minimum-price rule applies or its inner conditions
                // do not hold.
                Cl_Ordine.Registra_Riga(this.slottobarcode39);
                SetResult(Result.Ok);
                Finish();
                System.GC.Collect();

            }
            else
            {
                //Cliente bloccato da blocco listino
                if (Cl_Ordine.item_articolo.IDCanvass_ordine == "" && Cl_Ordine.item_articolo.PREZZOMINIMO > 0)
                {
                    if (Cl_Applicazione.ilprminimo == 2 || (Cl_Applicazione.ilprminimo == 4 && f_modCond()))
                    {
                        if (Cl_Ordine.item_articolo.canvass_appl.Trim() == "")
                        {
                            if (totale_netto < (Cl_Ordine.CalcolaPrezzo_UV_Default4(Cl_Ordine.item_articolo.PREZZOMINIMO.ToString(), Cl_Ordine.item_articolo.UnitaDefault, Cl_Ordine.item_articolo.QxP, Cl_Ordine.item_articolo.QxcM, Cl_Ordine.item_articolo.QxcC, Cl_Ordine.item_articolo.FlagPeso == "S") - 0.001))
                            {
                                ShowDialog(88);
                                return true;
                            }
                            else
                            {
                                if (Cl_Applicazione.Gestione_Limiti_Corrispettivo && Cl_Ordine.item_articolo.IDCanvass_ordine == "" && toggle_fatcar.Checked && this.Cond_mod() && Cl_Ordine.item_articolo.tipo_fat == "C")
                                {
                                    Cl_Ordine.item_articolo.tipo_fat = "F";
                                    ShowDialog(80);
                                    return true;
                                }
                                else
                                {
                                    Cl_Ordine.Registra_Riga(this.slottobarcode39);
                                    SetResult(Result.Ok);
                                    Finish();
                                    System.GC.Collect();
                                    return hhOK;
                                }
                            }

                        }
                    }
                }
                if (Cl_Ordine.item_articolo.PREZZOMINIMO > 0)
                {
                    if (Cl_Applicazione.ilprminimo == 1 || Cl_Applicazione.ilprminimo == 3)
                    {
                        if (Cl_Ordine.item_articolo.canvass_appl.Trim() == "")
                        {
                            if (totale_netto < (Cl_Ordine.CalcolaPrezzo_UV_Default4(Cl_Ordine.item_articolo.PREZZOMINIMO.ToString(), Cl_Ordine.item_articolo.UnitaDefault, Cl_Ordine.item_articolo.QxP, Cl_Ordine.item_articolo.QxcM, Cl_Ordine.item_articolo.QxcC, Cl_Ordine.item_articolo.FlagPeso == "S")) - 0.001)
                            {
                                ShowDialog(89);
                                return true;
                            }
                            else
                            {
                                if (Cl_Applicazione.Gestione_Limiti_Corrispettivo && Cl_Ordine.item_articolo.IDCanvass_ordine == "" && toggle_fatcar.Checked && this.Cond_mod() && Cl_Ordine.item_articolo.tipo_fat == "C")
                                {
                                    Cl_Ordine.item_articolo.tipo_fat = "F";
                                    ShowDialog(80);
                                    return true;
                                }
                                else
                                {
                                    Cl_Ordine.Registra_Riga(this.slottobarcode39);
                                    SetResult(Result.Ok);
                                    Finish();
                                    System.GC.Collect();
                                    return hhOK;
                                }
                            }

                        }
                    }
                }
                // The last corrispettivo test before the final save, with the same conditions as
                // the first one.
                if (Cl_Applicazione.Gestione_Limiti_Corrispettivo && Cl_Ordine.item_articolo.IDCanvass_ordine == "" && toggle_fatcar.Checked && this.Cond_mod() && Cl_Ordine.item_articolo.tipo_fat == "C")
                {
                    Cl_Ordine.item_articolo.tipo_fat = "F";
                    ShowDialog(80);
                    return true;
                }
                //fine blocco listino
                Cl_Ordine.Registra_Riga(this.slottobarcode39);
                SetResult(Result.Ok);
                Finish();
                System.GC.Collect();
            }


            // Reached after either branch's final save. hhOK is still true.
            return hhOK;
        }
    }
}
