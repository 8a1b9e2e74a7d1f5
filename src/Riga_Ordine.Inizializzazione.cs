/*
 * Sets up the screen where one article line of the current sales document is entered: sold and
 * free quantity, price, four discounts, unit, invoiced or receipt mode, borsellino amounts and, in
 * some barcode modes, a lot with its expiry. It reads its options from the launching Intent and
 * from the shared static state in IxteNia.GestioneApplicazione: Cl_Applicazione holds
 * configuration flags and the open document, Cl_Ordine.item_articolo is the article being entered,
 * and Cl_Cliente is the customer. OnCreate loads the layout, sets every field to "0", fills the
 * row with Inizializza_Riga, then applies the enable rules and attaches the click handlers. Only
 * after that does it attach the TextChanged handlers that call Calcola_Totali, so filling the row
 * does not trigger a recalculation for each field. The last part runs a series of flag-driven
 * visibility blocks, and a later block overrides an earlier one. Each way out that saves the line
 * goes through Conferma_Riga.
 */
using Android.App;
using Android.Content;
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Android.OS;
using Android.Text;

namespace IxteNia
{
    public partial class Riga_Ordine : Activity
    {
        /// <summary>
        /// Builds the line-entry screen. The order of the steps matters. The Intent extras are read
        /// before the layout exists. Each field is given "0" and loaded by Inizializza_Riga before
        /// any TextChanged handler is attached. Borsellino visibility is decided before the
        /// omaggio-only block reads it. The per-flag visibility blocks come last, so they have the
        /// final say.
        /// </summary>
        protected override void OnCreate(Bundle bundle)
        {
            // Android requires the base OnCreate to be called before the activity does anything
            // else.
            base.OnCreate(bundle);
            try
            {
                // NoExcludeDescendants keeps the window and every field inside it out of the
                // system autofill service. Any exception thrown while setting it is swallowed, so
                // the screen is still created.
                this.Window.DecorView.ImportantForAutofill = ImportantForAutofill.NoExcludeDescendants;
            }
            catch { }
            // Only the exact value "S" makes incrementa 1. A missing extra or any other value
            // leaves it 0. When it is 1, the row is confirmed automatically with
            // Conferma_Riga(false) near the end of OnCreate, while the later setup still runs.
            incrementa = 0;
            if (Intent.GetStringExtra("Incrementa") == "S")
                incrementa = 1;            
                        
            // A missing "Lotto" extra becomes an empty string, so the lot checks further down can
            // compare against "" without testing for null.
            slottobarcode39 = (Intent.GetStringExtra("Lotto") == null ? "" : Intent.GetStringExtra("Lotto"));
            // This extra may be null or empty. Both cases are replaced with today's date a few
            // steps below.
            sScadenzalotto = Intent.GetStringExtra("ScadenzaLotto");

            // The comparisons are exact and case-sensitive. Adding needs "S" and DaRiepilogo needs
            // "SI", so values such as "s" or "Si" give false.
            Adding = Intent.GetStringExtra("Adding") == "S" ? true : false;
            DaRiepilogo = Intent.GetStringExtra("Riepilogo") == "SI" ? true : false;

            try
            {
                // Convert.ToInt32 turns a missing (null) extra into 0. Text that is not a number,
                // such as "abc", throws, and the catch leaves imultiplo at its previous value. For
                // example, "6" gives 6.
                imultiplo = Convert.ToInt32(Intent.GetStringExtra("Multiplo"));
            }
            catch { }
            // A zero multiple is raised to 1. With no "Multiplo" extra, each arrow button
            // therefore steps its quantity by 1. With "6", each press adds or removes 6.
            if (imultiplo == 0)
                imultiplo = 1;

            if (Adding == true && !DaRiepilogo)
            {
                // The quantity read from a lot barcode is taken only when a line is being added
                // and the screen was not opened from the summary. If the "Quantita" extra is
                // missing, it defaults to 0.
                qtalottobarcode = Intent.GetDoubleExtra("Quantita", 0);
            }

            // This applies when the article has FlagPubbl "N" and no lot came in, lot management
            // and Interfaccia_Maestrale are both on, and the document is not ORD, PRE or RESOCLI.
            // The lot is then set to ".", so the later tests for a non-empty lot treat the line as
            // having one, and Adding_Lotto is called with "." as the lot.
            if ((IxteNia.GestioneApplicazione.Cl_Ordine.item_articolo.FlagPubbl == "N") && slottobarcode39 == "" && IxteNia.GestioneApplicazione.Cl_Applicazione.Obj_vendita.GestioneLotti && IxteNia.GestioneApplicazione.Cl_Applicazione.Interfaccia_Maestrale && IxteNia.GestioneApplicazione.Cl_Applicazione.Obj_vendita.MyDoc.Tpdoc != IxteNia.Tipo_Doc.ORD && IxteNia.GestioneApplicazione.Cl_Applicazione.Obj_vendita.MyDoc.Tpdoc != IxteNia.Tipo_Doc.PRE && IxteNia.GestioneApplicazione.Cl_Applicazione.Obj_vendita.MyDoc.Tpdoc != IxteNia.Tipo_Doc.RESOCLI)
            {
                slottobarcode39 = ".";
            }
            // The default expiry is today's date formatted by DateTime.ToString in the current
            // culture, so it includes a midnight time part.
            if (sScadenzalotto == "" || sScadenzalotto == null)
                sScadenzalotto = System.DateTime.Today.ToString();

            // Both are reset so that the borsellino summary dialog is built afresh, once, on the
            // first tap of the check image. Later taps reuse it.
            dialog_cons = null;
            bui_bors = null;

            // The layout must be set before any FindViewById call. Before that, every lookup below
            // would return null.
            SetContentView(Resource.Layout.DettaglioArticoloNew);

            // These two buttons change edtquantitaomaggio, while imgprec_omaggio and
            // imgmin_omaggio change edtquantitavenduta. The handlers below show which button goes
            // with which field.
            ImageButton imgPrec = FindViewById<ImageButton>(Resource.Id.imgPrec);
            ImageButton imgMin = FindViewById<ImageButton>(Resource.Id.imgMin);
            ImageButton imgprec_omaggio = FindViewById<ImageButton>(Resource.Id.imgprec_omaggio);
            ImageButton imgmin_omaggio = FindViewById<ImageButton>(Resource.Id.imgmin_omaggio);

            // --- keyboard button for DettaglioArticolo.axml --- // 
            Button btnnum_0 = FindViewById<Button>(Resource.Id.btnnum_0);
            Button btnnum_1 = FindViewById<Button>(Resource.Id.btnnum_1);
            Button btnnum_2 = FindViewById<Button>(Resource.Id.btnnum_2);
            Button btnnum_3 = FindViewById<Button>(Resource.Id.btnnum_3);
            Button btnnum_4 = FindViewById<Button>(Resource.Id.btnnum_4);
            Button btnnum_5 = FindViewById<Button>(Resource.Id.btnnum_5);
            Button btnnum_6 = FindViewById<Button>(Resource.Id.btnnum_6);
            Button btnnum_7 = FindViewById<Button>(Resource.Id.btnnum_7);
            Button btnnum_8 = FindViewById<Button>(Resource.Id.btnnum_8);
            Button btnnum_9 = FindViewById<Button>(Resource.Id.btnnum_9);
            Button btnnum_v = FindViewById<Button>(Resource.Id.btnnum_v);
            // The delete key does not remove one character. It resets the current target field to
            // "0".
            Button btndel_1 = FindViewById<Button>(Resource.Id.btndel_1);
            // --- Toggle Buttom PZ CART FAT CORR --- // 
            ToggleButton btnPZ = FindViewById<ToggleButton>(Resource.Id.btnPZ);
            ToggleButton btnCart = FindViewById<ToggleButton>(Resource.Id.btnCart);
            ToggleButton btnFatturato = FindViewById<ToggleButton>(Resource.Id.btnFatturato);
            ToggleButton btnCorrispettivo = FindViewById<ToggleButton>(Resource.Id.btnCorrispettivo);

            // --- EDIT --- // 
            TextView txtMaxScont_View = FindViewById<TextView>(Resource.Id.edtquantitaomaggio);
            // txtMaxScont_View, declared just above, looks up the same resource id as
            // edtquantitaomaggio, so both variables refer to one view. Anything done through
            // txtMaxScont_View, such as hiding it, enabling it or its TextChanged handler, applies
            // to the free-quantity field.
            EditText edtquantitavenduta = FindViewById<EditText>(Resource.Id.edtquantitavenduta);
            EditText edtquantitaomaggio = FindViewById<EditText>(Resource.Id.edtquantitaomaggio);
            // Black text is set explicitly so the quantity fields stay readable whatever colour
            // the theme gives them.
            edtquantitaomaggio.SetTextColor(Android.Graphics.Color.Black);
            edtquantitavenduta.SetTextColor(Android.Graphics.Color.Black);

            EditText edtprezzo_venduto = FindViewById<EditText>(Resource.Id.edtprezzo_venduto);
            EditText edtsconto1_venduto = FindViewById<EditText>(Resource.Id.edtsconto1_venduto);
            EditText edtsconto2_venduto = FindViewById<EditText>(Resource.Id.edtsconto2_venduto);
            EditText edtsconto3_venduto = FindViewById<EditText>(Resource.Id.edtsconto3_venduto);
            EditText edtsconto4_venduto = FindViewById<EditText>(Resource.Id.edtsconto4_venduto);
            EditText edtscontomerce_venduto = FindViewById<EditText>(Resource.Id.edtscontomerce_venduto);
            TextView edtprminimo = FindViewById<TextView>(Resource.Id.edtprminimo);
            EditText edtscontoBorsellino_applicato = FindViewById<EditText>(Resource.Id.edtscontoBorsellino_applicato);
            EditText edtOmaggioBorsellino_applicato = FindViewById<EditText>(Resource.Id.edtOmaggioBorsellino_applicato);


            edtquantitavenduta.Text = "0";
            edtquantitaomaggio.Text = "0";
            edtprezzo_venduto.Text = "0";

            edtsconto1_venduto.Text = "0";
            edtsconto2_venduto.Text = "0";
            edtsconto3_venduto.Text = "0";
            edtsconto4_venduto.Text = "0";
            edtscontomerce_venduto.Text = "0";
            edtprminimo.Text = "0";
            edtscontoBorsellino_applicato.Text = "0";
            edtOmaggioBorsellino_applicato.Text = "0";

            // --- carico informazioni nell' activity --- // 
            Inizializza_Riga();

            // The format string is built from the configured number of decimals. For example,
            // Decimali 3 gives "{0:f3}", and a minimum price of 12.5 shows as 12.500, with the
            // decimal separator of the current culture.
            edtprminimo.Text = string.Format("{0:f" + IxteNia.GestioneApplicazione.Cl_Applicazione.Decimali.ToString() + "}", IxteNia.GestioneApplicazione.Cl_Ordine.item_articolo.PREZZOMINIMO);

            // The price can be edited when price changes are allowed, or when DORVATIX is on and
            // the customer's Stato is "N". The same DORVATIX-and-"N" term unlocks each discount
            // below even when CambioSconti or its Sconto flag is off.
            edtprezzo_venduto.Enabled = ((IxteNia.GestioneApplicazione.Cl_Applicazione.CambioPrezzi) || (IxteNia.GestioneApplicazione.Cl_Applicazione.DORVATIX && IxteNia.GestioneApplicazione.Cl_Cliente.Stato == "N"));
            // Each discount field needs both the general CambioSconti permission and its own
            // Sconto1 to Sconto4 flag, unless the DORVATIX and Stato "N" case applies.
            edtsconto1_venduto.Enabled = (((IxteNia.GestioneApplicazione.Cl_Applicazione.CambioSconti) && IxteNia.GestioneApplicazione.Cl_Applicazione.Sconto1) || (IxteNia.GestioneApplicazione.Cl_Applicazione.DORVATIX && IxteNia.GestioneApplicazione.Cl_Cliente.Stato == "N"));
            edtsconto2_venduto.Enabled = (((IxteNia.GestioneApplicazione.Cl_Applicazione.CambioSconti) && IxteNia.GestioneApplicazione.Cl_Applicazione.Sconto2) || (IxteNia.GestioneApplicazione.Cl_Applicazione.DORVATIX && IxteNia.GestioneApplicazione.Cl_Cliente.Stato == "N"));
            edtsconto3_venduto.Enabled = (((IxteNia.GestioneApplicazione.Cl_Applicazione.CambioSconti) && IxteNia.GestioneApplicazione.Cl_Applicazione.Sconto3) || (IxteNia.GestioneApplicazione.Cl_Applicazione.DORVATIX && IxteNia.GestioneApplicazione.Cl_Cliente.Stato == "N"));
            edtsconto4_venduto.Enabled = (((IxteNia.GestioneApplicazione.Cl_Applicazione.CambioSconti) && IxteNia.GestioneApplicazione.Cl_Applicazione.Sconto4) || (IxteNia.GestioneApplicazione.Cl_Applicazione.DORVATIX && IxteNia.GestioneApplicazione.Cl_Cliente.Stato == "N"));
            // The goods-discount field is always shown but never editable here. Its value comes
            // from the loaded row.
            edtscontomerce_venduto.Enabled = false;
            // The free-quantity field is first enabled by any one of three flags. Further down its
            // Enabled state is recomputed without the OmaggioOk term, and that later value is the
            // one the screen keeps.
            edtquantitaomaggio.Enabled = (IxteNia.GestioneApplicazione.Cl_Applicazione.AbilitaOmaggi || IxteNia.GestioneApplicazione.Cl_Ordine.item_articolo.Flagscontomerce == "S" || IxteNia.GestioneApplicazione.Cl_Ordine.item_articolo.OmaggioOk == "S");

            if (IxteNia.GestioneApplicazione.Cl_Applicazione.Briravan)
            {
                // Under Briravan, the first three discounts are locked when the article is blocked
                // or the customer has a Causaleddt. A null Causaleddt also counts as non-empty
                // here, because null differs from "". The fourth discount is not affected.
                if (IxteNia.GestioneApplicazione.Cl_Ordine.item_articolo.FlagBlocco || IxteNia.GestioneApplicazione.Cl_Cliente.Causaleddt != "")
                {
                    edtsconto1_venduto.Enabled = false;
                    edtsconto2_venduto.Enabled = false;
                    edtsconto3_venduto.Enabled = false;
                }
            }
            // The decimal key label is set to a comma, and this label is the character sent to
            // Key_Edit when the key is pressed.
            btnnum_v.Text = ",";

            FindViewById<ImageView>(Resource.Id.imgClosekeyboardNew).Click += (b, c) =>
            {
            };

            // --- keyboard button for DettaglioArticolo.axml --- // 
            
            btnnum_0.Click += (b, c) =>
            {
                // Each digit key passes its own trimmed label to Key_Edit, which applies it to the
                // field that myEdit currently points to.
                Key_Edit(btnnum_0.Text.Trim());
            };
            btnnum_1.Click += (b, c) =>
            {
                Key_Edit(btnnum_1.Text.Trim());
            };
            btnnum_2.Click += (b, c) =>
            {
                Key_Edit(btnnum_2.Text.Trim());
            };
            btnnum_3.Click += (b, c) =>
            {
                Key_Edit(btnnum_3.Text.Trim());
            };
            TextView btnRiepilogo=FindViewById<TextView>(Resource.Id.btnRiepilogo);
            // The minimum price starts hidden. Tapping the summary label toggles it between
            // visible and invisible, and its value is still filled in even while it is hidden.
            edtprminimo.Visibility = ViewStates.Invisible;
            btnRiepilogo.Click += (b, c) => {
                if (edtprminimo != null)
                {
                    if (edtprminimo.Visibility == ViewStates.Visible)
                        edtprminimo.Visibility = ViewStates.Invisible;
                    else
                        edtprminimo.Visibility = ViewStates.Visible;
                }
            };
            

            btnnum_4.Click += (b, c) =>
            {
                Key_Edit(btnnum_4.Text.Trim());
            };
            btnnum_5.Click += (b, c) =>
            {
                Key_Edit(btnnum_5.Text.Trim());
            };
            btnnum_6.Click += (b, c) =>
            {
                Key_Edit(btnnum_6.Text.Trim());
            };
            btnnum_7.Click += (b, c) =>
            {
                Key_Edit(btnnum_7.Text.Trim());
            };
            btnnum_8.Click += (b, c) =>
            {
                Key_Edit(btnnum_8.Text.Trim());
            };
            btnnum_9.Click += (b, c) =>
            {
                Key_Edit(btnnum_9.Text.Trim());
            };
            btnnum_v.Click += (b, c) =>
            {
                Key_Edit(btnnum_v.Text.Trim());
            };
            btndel_1.Click += (b, c) =>
            {
                // The current target field is reset to "0" and its text selected. If no target has
                // been set, nothing happens.
                if (myEdit != null)
                {
                    myEdit.Text = "0";
                    myEdit.SelectAll();
                }
            };
            // The quantity field can be chosen as keypad target only for articles that can be
            // sold, that is, not marked Flagscontomerce "S", unless TELDAZA is on. The quantity
            // arrow buttons further down follow the same rule.
            if (IxteNia.GestioneApplicazione.Cl_Ordine.item_articolo.Flagscontomerce != "S" || IxteNia.GestioneApplicazione.Cl_Applicazione.TELDAZA)
            {

                edtquantitavenduta.Click += (b, c) =>
                {
                    Setta_Edit(edtquantitavenduta);
                };
            }

            // The free-quantity field is wired as a keypad target when gifts are enabled or the
            // article is gift-only. Whether it actually takes focus is decided again at each tap
            // by the two guards inside.
            if (IxteNia.GestioneApplicazione.Cl_Applicazione.AbilitaOmaggi || IxteNia.GestioneApplicazione.Cl_Ordine.item_articolo.Flagscontomerce == "S")
            {
                edtquantitaomaggio.Click += (b, c) =>
                {
                    // When goods-type borsellino is active and its gift field is showing, gifts
                    // are entered there, so tapping this field does nothing. Visibility is read at
                    // tap time, so it reflects the borsellino setup done later in OnCreate.
                    if (IxteNia.GestioneApplicazione.Cl_Applicazione.Borsellinomerce && edtOmaggioBorsellino_applicato.Visibility == ViewStates.Visible)
                        return;
                    // With receipt limits on, a line that does not belong to a canvass (empty
                    // IDCanvass_ordine) and is set to receipt mode cannot take free goods. The
                    // arrow buttons and the receipt toggle enforce the same rule.
                    if (IxteNia.GestioneApplicazione.Cl_Applicazione.Gestione_Limiti_Corrispettivo && IxteNia.GestioneApplicazione.Cl_Ordine.item_articolo.IDCanvass_ordine == "" && btnCorrispettivo.Checked)
                        return;
                    Setta_Edit(edtquantitaomaggio);
                };
            }

            // The price field is always wired. Whether it can be tapped at all depends on the
            // Enabled value set above, and on the Watt_Desktop rule at the end.
            edtprezzo_venduto.Click += (b, c) =>
            {
                Setta_Edit(edtprezzo_venduto);
            };

            edtscontoBorsellino_applicato.Click += (b, c) =>
            {
                Setta_Edit(edtscontoBorsellino_applicato);
            };

            edtOmaggioBorsellino_applicato.Click += (b, c) =>
            {
                Setta_Edit(edtOmaggioBorsellino_applicato);
            };


            // Discount 1 is tappable with CambioSconti when Briravan is off. Under Briravan it
            // also needs both ScontoP3Speciale and ScontoP3Riferimento to be 0. The DORVATIX and
            // Stato "N" case allows it regardless.
            if ((IxteNia.GestioneApplicazione.Cl_Applicazione.CambioSconti && !IxteNia.GestioneApplicazione.Cl_Applicazione.Briravan) ||
                (IxteNia.GestioneApplicazione.Cl_Applicazione.CambioSconti && IxteNia.GestioneApplicazione.Cl_Applicazione.Briravan && IxteNia.GestioneApplicazione.Cl_Ordine.item_articolo.ScontoP3Speciale == 0
                && IxteNia.GestioneApplicazione.Cl_Ordine.item_articolo.ScontoP3Riferimento == 0) ||
                (IxteNia.GestioneApplicazione.Cl_Applicazione.DORVATIX && IxteNia.GestioneApplicazione.Cl_Cliente.Stato == "N"))
            {
                edtsconto1_venduto.Click += (b, c) =>
                {
                    // The Sconto1 flag is checked again at tap time, so the field never becomes
                    // the keypad target while that discount is switched off.
                    if (IxteNia.GestioneApplicazione.Cl_Applicazione.Sconto1)
                        Setta_Edit(edtsconto1_venduto);
                };
            }

            // Same wiring rule as discount 1, applied to discount 2 with its own Sconto2 check at
            // tap time.
            if ((IxteNia.GestioneApplicazione.Cl_Applicazione.CambioSconti && !IxteNia.GestioneApplicazione.Cl_Applicazione.Briravan) ||
                (IxteNia.GestioneApplicazione.Cl_Applicazione.CambioSconti && IxteNia.GestioneApplicazione.Cl_Applicazione.Briravan && IxteNia.GestioneApplicazione.Cl_Ordine.item_articolo.ScontoP3Speciale == 0
                && IxteNia.GestioneApplicazione.Cl_Ordine.item_articolo.ScontoP3Riferimento == 0) ||
                (IxteNia.GestioneApplicazione.Cl_Applicazione.DORVATIX && IxteNia.GestioneApplicazione.Cl_Cliente.Stato == "N"))
            {
                edtsconto2_venduto.Click += (b, c) =>
                {
                    if (IxteNia.GestioneApplicazione.Cl_Applicazione.Sconto2)
                        Setta_Edit(edtsconto2_venduto);
                };
            }

            // Discounts 3 and 4 have no Briravan or special-price condition. CambioSconti or the
            // DORVATIX case is enough, together with their own flag at tap time.
            if (IxteNia.GestioneApplicazione.Cl_Applicazione.CambioSconti ||
                (IxteNia.GestioneApplicazione.Cl_Applicazione.DORVATIX && IxteNia.GestioneApplicazione.Cl_Cliente.Stato == "N"))
            {
                edtsconto3_venduto.Click += (b, c) =>
                {
                    if (IxteNia.GestioneApplicazione.Cl_Applicazione.Sconto3)
                        Setta_Edit(edtsconto3_venduto);
                };
            }

            if (IxteNia.GestioneApplicazione.Cl_Applicazione.CambioSconti ||
                (IxteNia.GestioneApplicazione.Cl_Applicazione.DORVATIX && IxteNia.GestioneApplicazione.Cl_Cliente.Stato == "N"))
            {
                edtsconto4_venduto.Click += (b, c) =>
                {
                    if (IxteNia.GestioneApplicazione.Cl_Applicazione.Sconto4)
                        Setta_Edit(edtsconto4_venduto);
                };
            }

            imgPrec.Visibility = ViewStates.Visible;
            // The plus arrow adds imultiplo to the free quantity. For example, "4" with a multiple
            // of 6 becomes 10. It is blocked under the same receipt-limit rule as the
            // free-quantity field.
            imgPrec.Click += (b, c) =>
            {
                if (IxteNia.GestioneApplicazione.Cl_Applicazione.Gestione_Limiti_Corrispettivo && IxteNia.GestioneApplicazione.Cl_Ordine.item_articolo.IDCanvass_ordine == "" && btnCorrispettivo.Checked)
                    return;

                try
                {
                    Double qta = Convert.ToDouble(FindViewById<TextView>(Resource.Id.edtquantitaomaggio).Text);
                    qta = qta + imultiplo;
                    FindViewById<TextView>(Resource.Id.edtquantitaomaggio).Text = qta.ToString();
                }
                catch { }
                
            };

            imgMin.Visibility = ViewStates.Visible;
            imgMin.Click += (b, c) =>
            {
                if (IxteNia.GestioneApplicazione.Cl_Applicazione.Gestione_Limiti_Corrispettivo && IxteNia.GestioneApplicazione.Cl_Ordine.item_articolo.IDCanvass_ordine == "" && btnCorrispettivo.Checked)
                    return;

                try
                {
                    Double qta = Convert.ToDouble(FindViewById<TextView>(Resource.Id.edtquantitaomaggio).Text);
                    // The minus arrow subtracts the multiple and stops at zero. For example, "4"
                    // minus 6 gives -2, which is clamped to 0, so the free quantity never goes
                    // negative.
                    qta = qta - imultiplo;
                    if (qta < 0)
                        qta = 0;
                    FindViewById<TextView>(Resource.Id.edtquantitaomaggio).Text = qta.ToString();
                }
                catch { }

            };

            // The free-goods arrows are hidden when gifts are disabled and the article is not
            // gift-only, or when gifts are enabled but Briravan is on and the customer has a
            // Causaleddt. Later blocks may show or hide them again.
            if ((!IxteNia.GestioneApplicazione.Cl_Applicazione.AbilitaOmaggi && IxteNia.GestioneApplicazione.Cl_Ordine.item_articolo.Flagscontomerce != "S") ||
                (IxteNia.GestioneApplicazione.Cl_Applicazione.AbilitaOmaggi && IxteNia.GestioneApplicazione.Cl_Applicazione.Briravan &&
                IxteNia.GestioneApplicazione.Cl_Cliente.Causaleddt != ""))
            {
                imgPrec.Visibility = ViewStates.Invisible;
                imgMin.Visibility = ViewStates.Invisible;
            }

            if (IxteNia.GestioneApplicazione.Cl_Ordine.item_articolo.Flagscontomerce != "S" || IxteNia.GestioneApplicazione.Cl_Applicazione.TELDAZA)
            {
                imgprec_omaggio.Click += (b, c) =>
                {
                    try
                    {
                        // This arrow raises the sold quantity by the multiple. The new text fires
                        // the quantity TextChanged handler, which runs Calcola_Omaggio and
                        // Calcola_Totali.
                        Double qtam = Convert.ToDouble(FindViewById<TextView>(Resource.Id.edtquantitavenduta).Text);
                        qtam = qtam + imultiplo;
                        FindViewById<TextView>(Resource.Id.edtquantitavenduta).Text = qtam.ToString();
                    }
                    catch { }
                    
                };
            }

            if (IxteNia.GestioneApplicazione.Cl_Ordine.item_articolo.Flagscontomerce != "S" || IxteNia.GestioneApplicazione.Cl_Applicazione.TELDAZA)
            {
                imgmin_omaggio.Click += (b, c) =>
                {
                    try
                    {
                        // This arrow lowers the sold quantity by the multiple and clamps it at 0.
                        // For example, with a multiple of 1, "1" becomes 0, and "0" stays 0.
                        Double qtam = Convert.ToDouble(FindViewById<TextView>(Resource.Id.edtquantitavenduta).Text);
                        qtam = qtam - imultiplo;
                        if (qtam < 0)
                            qtam = 0;
                        FindViewById<TextView>(Resource.Id.edtquantitavenduta).Text = qtam.ToString();
                    }
                    catch { }

                };
            }

            // The lookup is checked for null before use, unlike most others here. The label opens
            // the Listini price-list activity with zero price and discounts, and its result comes
            // back through the activity-result callback with request code 0.
            TextView btnPrezzoRif_Vertical = FindViewById<TextView>(Resource.Id.btnPrezzoRif_View);
            if (btnPrezzoRif_Vertical != null)
            {
                btnPrezzoRif_Vertical.Text = "Vendita";
                btnPrezzoRif_Vertical.Click += (b, c) =>
                {
                    Intent rr = new Intent(this, typeof(Listini));                    
                    rr.PutExtra("prezzo", 0);
                    rr.PutExtra("sconto1", 0);
                    rr.PutExtra("sconto2", 0);
                    rr.PutExtra("sconto3", 0);
                    rr.PutExtra("sconto4", 0);
                    StartActivityForResult(rr, 0);
                };
            }

            // Both mode toggles start hidden. They are made visible near the end of OnCreate only
            // when FatturatoCorrispettivo is on and the deposit rule allows it.
            btnFatturato.Visibility = ViewStates.Invisible;
            btnCorrispettivo.Visibility = ViewStates.Invisible;
            if (IxteNia.GestioneApplicazione.Cl_Applicazione.FatturatoCorrispettivo)
            {
                // The two toggles behave as a pair. Choosing invoiced always clears receipt.
                btnFatturato.Click += (b, c) =>
                {
                    btnCorrispettivo.Checked = false;
                    btnFatturato.Checked = true;
                };
            }

            if (IxteNia.GestioneApplicazione.Cl_Applicazione.FatturatoCorrispettivo)
            {
                btnCorrispettivo.Click += (b, c) =>
                {
                    // When receipt limits are on and Cond_mod() returns true, the tap is undone:
                    // invoiced is forced back on and receipt off.
                    if (IxteNia.GestioneApplicazione.Cl_Applicazione.Gestione_Limiti_Corrispettivo && Cond_mod())
                    {
                        btnFatturato.Checked = true;
                        btnCorrispettivo.Checked = false;
                        return;
                    }

                    btnCorrispettivo.Checked = true;

                    // For a non-canvass line under receipt limits, switching to receipt clears the
                    // free quantity to "0", which matches the guards that block free-goods edits
                    // in that state.
                    if (IxteNia.GestioneApplicazione.Cl_Applicazione.Gestione_Limiti_Corrispettivo && IxteNia.GestioneApplicazione.Cl_Ordine.item_articolo.IDCanvass_ordine == "")
                        edtquantitaomaggio.Text = "0";
                    btnFatturato.Checked = false;
                };
            }

            // The piece toggle is always visible. The carton toggle is shown only when ModificaUV
            // allows the unit to be changed.
            btnPZ.Visibility = ViewStates.Visible;
            btnCart.Visibility = ViewStates.Invisible;
            if (IxteNia.GestioneApplicazione.Cl_Applicazione.ModificaUV)
            {
                btnCart.Click += (b, c) =>
                {
                    btnPZ.Checked = false;
                    btnCart.Checked = true;
                    if (IxteNia.GestioneApplicazione.Cl_Applicazione.Layout_Vertical)
                    {
                        btnPZ.SetTextColor(Android.Graphics.Color.CadetBlue);
                        btnCart.SetTextColor(Android.Graphics.Color.White);
                        if (IxteNia.GestioneApplicazione.Cl_Applicazione.Layout_Vertical)
                        {
                            FindViewById<ToggleButton>(Resource.Id.btnCart).SetTextColor(Android.Graphics.Color.White);
                            FindViewById<ToggleButton>(Resource.Id.btnPZ).SetTextColor(Android.Graphics.Color.CadetBlue);
                        }
                    }
                    // Changing the unit changes how quantities and prices convert, so the totals
                    // are recomputed straight away.
                    Calcola_Totali();
                };
            }
            if (IxteNia.GestioneApplicazione.Cl_Applicazione.ModificaUV)
            {

                btnPZ.Click += (b, c) =>
                {
                    btnPZ.Checked = true;
                    btnCart.Checked = false;
                    if (IxteNia.GestioneApplicazione.Cl_Applicazione.Layout_Vertical)
                    {
                        btnCart.SetTextColor(Android.Graphics.Color.CadetBlue);
                        btnPZ.SetTextColor(Android.Graphics.Color.White);
                        if (IxteNia.GestioneApplicazione.Cl_Applicazione.Layout_Vertical)
                        {
                            FindViewById<ToggleButton>(Resource.Id.btnCart).SetTextColor(Android.Graphics.Color.CadetBlue);
                            FindViewById<ToggleButton>(Resource.Id.btnPZ).SetTextColor(Android.Graphics.Color.White);
                        }
                    }
                    Calcola_Totali();
                };
            }

            if (IxteNia.GestioneApplicazione.Cl_Applicazione.ModificaUV)
            {
                btnPZ.Visibility = ViewStates.Visible;
                btnCart.Visibility = ViewStates.Visible;
            }

            FindViewById<TextView>(Resource.Id.txtPzPerBox).Visibility = ViewStates.Gone;
            // Under Briravan, with TipoFat "P", only the carton unit is offered. The
            // pieces-per-box label then shows the article's GiacMag value in place of the frozen
            // variant. The same button rule is applied again near the end.
            if (IxteNia.GestioneApplicazione.Cl_Ordine.TipoFat == "P" && IxteNia.GestioneApplicazione.Cl_Applicazione.Briravan)
            {
                btnPZ.Visibility = ViewStates.Gone;
                btnCart.Visibility = ViewStates.Visible;

                FindViewById<TextView>(Resource.Id.txtPzPerBox).Text = IxteNia.GestioneApplicazione.Cl_Ordine.item_articolo.GiacMag.ToString();
                FindViewById<TextView>(Resource.Id.txtPzPerBox).Visibility = ViewStates.Visible;
                FindViewById<TextView>(Resource.Id.txtPzPerBoxFrozen).Visibility = ViewStates.Gone;
            }

            Button btnok = FindViewById<Button>(Resource.Id.btnok);

            btnok.Click += delegate
            {
                // Both the plain and the vertical-layout OK buttons call Conferma_Riga(false). Its
                // return value is ignored here, unlike in the lot-confirm flow.
                Conferma_Riga(false);
            };

            Button btnsubito = FindViewById<Button>(Resource.Id.btnsubito);

            btnsubito.Click += delegate
            {
                // Opens dialog id 15. The dialog itself is created by the activity's dialog
                // callback.
                ShowDialog(15);
            };
            if (IxteNia.GestioneApplicazione.Cl_Applicazione.Layout_Vertical)
            {
                // The vertical layout has floating buttons that repeat the OK and dialog-15
                // actions. They are looked up only in that layout, and used without a null check.
                Clans.Fab.FloatingActionButton btnok_Vertical = FindViewById<Clans.Fab.FloatingActionButton>(Resource.Id.btnok_Vertical);
                btnok_Vertical.Click += delegate
                {
                    Conferma_Riga(false);
                };

                Clans.Fab.FloatingActionButton btnsubito_Vertical = FindViewById<Clans.Fab.FloatingActionButton>(Resource.Id.btnsubito_Vertical);
                btnsubito_Vertical.Click += delegate
                {
                    ShowDialog(15);
                };
            }


            Button btnannulla = FindViewById<Button>(Resource.Id.btnannulla);
            btnannulla.Click += (b, c) =>
            {
                // Cancel closes the screen. In the vertical layout, when a DettaglioOrdine screen
                // is registered in Dettaglio_Ordine_Act, its input fields are also cleared through
                // Azzera_Edit.
                Finish();
                if (IxteNia.GestioneApplicazione.Cl_Applicazione.Layout_Vertical)
                {
                    if (IxteNia.GestioneApplicazione.Cl_Applicazione.Dettaglio_Ordine_Act != null)
                        (IxteNia.GestioneApplicazione.Cl_Applicazione.Dettaglio_Ordine_Act as DettaglioOrdine).Azzera_Edit();
                }
                // A full garbage collection is requested after closing.
                GC.Collect();
            };
            if (IxteNia.GestioneApplicazione.Cl_Applicazione.Layout_Vertical)
            {
                Clans.Fab.FloatingActionButton btnannulla_Vertical = FindViewById<Clans.Fab.FloatingActionButton>(Resource.Id.btnannulla_Vertical);
                btnannulla_Vertical.Click += (b, c) =>
                {
                    Finish();
                };

                Clans.Fab.FloatingActionButton btnsubito_Vertical = FindViewById<Clans.Fab.FloatingActionButton>(Resource.Id.btnsubito_Vertical);
                btnsubito_Vertical.Click += delegate
                {
                    ShowDialog(15);
                };

                // Barcode mode 6003 wires the lot buttons only in the vertical layout, and only
                // for the document types listed, which include a Tpdoc of 0.
                if (IxteNia.GestioneApplicazione.Cl_Applicazione.TypeBarcode_Use == 6003)
                {
                    if (IxteNia.GestioneApplicazione.Cl_Applicazione.Obj_vendita.MyDoc.Tpdoc == Tipo_Doc.DDT ||
                        IxteNia.GestioneApplicazione.Cl_Applicazione.Obj_vendita.MyDoc.Tpdoc == Tipo_Doc.SCO ||
                        IxteNia.GestioneApplicazione.Cl_Applicazione.Obj_vendita.MyDoc.Tpdoc == Tipo_Doc.DDTVAL ||
                        IxteNia.GestioneApplicazione.Cl_Applicazione.Obj_vendita.MyDoc.Tpdoc == Tipo_Doc.FATT ||
                        IxteNia.GestioneApplicazione.Cl_Applicazione.Obj_vendita.MyDoc.Tpdoc == Tipo_Doc.CAR ||
                        IxteNia.GestioneApplicazione.Cl_Applicazione.Obj_vendita.MyDoc.Tpdoc == Tipo_Doc.RESOMAG ||
                        IxteNia.GestioneApplicazione.Cl_Applicazione.Obj_vendita.MyDoc.Tpdoc == 0)
                    {
                        // Opened from the summary, the adding button first clears the lots with
                        // Deleting_Lotti and then opens dialog id 507.
                        if (DaRiepilogo)
                        {
                            Clans.Fab.FloatingActionButton btnadding_Vertical = FindViewById<Clans.Fab.FloatingActionButton>(Resource.Id.btnadding);
                            btnadding_Vertical.Click += (b, c) =>
                            {
                                IxteNia.GestioneApplicazione.Cl_Applicazione.Obj_vendita.Deleting_Lotti();
                                ShowDialog(507);
                            };
                        }
                        else
                        {
                            if (IxteNia.GestioneApplicazione.Cl_Applicazione.TypeBarcode_Use == 6003 && IxteNia.GestioneApplicazione.Cl_Applicazione.Interfaccia_Maestrale)
                            {
                                Clans.Fab.FloatingActionButton btnadding_Vertical = FindViewById<Clans.Fab.FloatingActionButton>(Resource.Id.btnadding);
                                btnadding_Vertical.Click += (b, c) =>
                                {
                                    IxteNia.GestioneApplicazione.Cl_Applicazione.Obj_vendita.Deleting_Lotti();
                                    ShowDialog(507);
                                };
                            }

                            // The lot confirm button reads the lot and expiry, validates them,
                            // records the lot and then saves the line. Each validation failure
                            // opens a dialog and stops before anything is saved.
                            Clans.Fab.FloatingActionButton btnconfermalotto_Vertical = FindViewById<Clans.Fab.FloatingActionButton>(Resource.Id.btncancellabarcode39);
                            btnconfermalotto_Vertical.Click += (b, c) =>
                            {
                                // The typed lot and expiry replace the values from the Intent,
                                // including the "." set at start-up, but only if the fields exist
                                // in this layout.
                                if (FindViewById<EditText>(Resource.Id.edtlottobarcode39) != null)
                                    slottobarcode39 = FindViewById<EditText>(Resource.Id.edtlottobarcode39).Text;
                                if (FindViewById<EditText>(Resource.Id.edtDataScadenzaLotto) != null)
                                    sScadenzalotto = FindViewById<EditText>(Resource.Id.edtDataScadenzaLotto).Text;

                                // A loading (CAR) document needs a lot for each article except
                                // those with FlagPubbl "N". An empty lot opens dialog 506 and
                                // stops.
                                if (slottobarcode39 == "" && IxteNia.GestioneApplicazione.Cl_Ordine.item_articolo.FlagPubbl != "N" && IxteNia.GestioneApplicazione.Cl_Applicazione.Obj_vendita.MyDoc.Tpdoc == Tipo_Doc.CAR)
                                {
                                    ShowDialog(506);
                                    return;
                                }

                                // The lot quantity defaults to 1 when the sold-quantity text
                                // cannot be parsed. Valid text such as "0" is taken as it stands.
                                double qtalotto = 1;
                                try
                                {
                                    if (IxteNia.GestioneApplicazione.Cl_Ordine.item_articolo != null && FindViewById<TextView>(Resource.Id.edtquantitavenduta) != null)
                                        qtalotto = Convert.ToDouble(FindViewById<TextView>(Resource.Id.edtquantitavenduta).Text);
                                }
                                catch { }

                                // For outgoing document types under Interfaccia_Maestrale,
                                // Controlla_Qta_Lotti checks the quantity against the lot. Any
                                // non-empty message opens dialog 1007 and stops before the lot is
                                // recorded.
                                if (slottobarcode39 != "" && IxteNia.GestioneApplicazione.Cl_Applicazione.Interfaccia_Maestrale)
                                {
                                    if (IxteNia.GestioneApplicazione.Cl_Applicazione.Obj_vendita.MyDoc.Tpdoc == Tipo_Doc.DDT ||
                                        IxteNia.GestioneApplicazione.Cl_Applicazione.Obj_vendita.MyDoc.Tpdoc == Tipo_Doc.SCO ||
                                        IxteNia.GestioneApplicazione.Cl_Applicazione.Obj_vendita.MyDoc.Tpdoc == Tipo_Doc.DDTVAL ||
                                        IxteNia.GestioneApplicazione.Cl_Applicazione.Obj_vendita.MyDoc.Tpdoc == Tipo_Doc.FATT ||
                                        IxteNia.GestioneApplicazione.Cl_Applicazione.Obj_vendita.MyDoc.Tpdoc == Tipo_Doc.RESOMAG)
                                    {
                                        string errore = IxteNia.GestioneApplicazione.Cl_Applicazione.Obj_vendita.Controlla_Qta_Lotti(qtalotto, slottobarcode39);
                                        if (errore != "")
                                        {
                                            ShowDialog(1007);
                                            return;
                                        }
                                    }
                                }

                                if (slottobarcode39 != "")
                                {
                                    // Adding_Lotto records the lot quantity for this article code
                                    // and returns a total.
                                    double qtatotale = IxteNia.GestioneApplicazione.Cl_Applicazione.Obj_vendita.Adding_Lotto(IxteNia.GestioneApplicazione.Cl_Ordine.item_articolo.Codice, slottobarcode39, qtalotto, sScadenzalotto);
                                    // On a Maestrale loading document, the sold quantity is
                                    // replaced with that total before confirming, so the saved
                                    // line carries the sum for the lot. Writing the field also
                                    // triggers the totals recalculation.
                                    if (IxteNia.GestioneApplicazione.Cl_Applicazione.Interfaccia_Maestrale && IxteNia.GestioneApplicazione.Cl_Applicazione.Obj_vendita.MyDoc.Tpdoc == Tipo_Doc.CAR)
                                        FindViewById<TextView>(Resource.Id.edtquantitavenduta).Text = qtatotale.ToString();
                                }

                                // Conferma_Riga(true) returns whether the line was accepted. Only
                                // then does the screen close and clear the vertical parent's
                                // edits, so a rejected line stays open for correction.
                                if (Conferma_Riga(true))
                                {
                                    Finish();
                                    if (IxteNia.GestioneApplicazione.Cl_Applicazione.Layout_Vertical && IxteNia.GestioneApplicazione.Cl_Applicazione.Dettaglio_Ordine_Act != null)
                                        (IxteNia.GestioneApplicazione.Cl_Applicazione.Dettaglio_Ordine_Act as DettaglioOrdine).Azzera_Edit();
                                }
                            };
                        }
                    }
                }
            }

            // All borsellino widgets start hidden. The lookup below reveals the ones that apply to
            // the article's category.
            FindViewById<ImageView>(Resource.Id.imgOkquantita).Visibility = ViewStates.Invisible;
            FindViewById<EditText>(Resource.Id.edtscontoBorsellino_applicato).Visibility = ViewStates.Invisible;
            FindViewById<EditText>(Resource.Id.edtOmaggioBorsellino_applicato).Visibility = ViewStates.Invisible;
            FindViewById<TextView>(Resource.Id.edtOmaggioBorsellino_applicato).SetTextColor(Android.Graphics.Color.Black);
            FindViewById<TextView>(Resource.Id.edtscontoBorsellino_applicato).SetTextColor(Android.Graphics.Color.Black);
            //prendo il bors nella lista dall'articolo
            GEST_BORS gestb;
            // The header text is padded with spaces to line up with the columns below it. When a
            // borsellino entry exists for the category, it is replaced with a version ending in
            // "Bors.".
            FindViewById<TextView>(Resource.Id.txtRighiSconto).Text = "                                                                  Condizioni applicate                                                                         ";
            // The first borsellino entry whose CATPRODOTTO equals the article's
            // CategoriaBorsellino is used. The list is scanned once to count and again to take the
            // first match.
            if (IxteNia.GestioneApplicazione.Cl_Ordine.myList_Borsellino.Where(ee => ee.CATPRODOTTO == IxteNia.GestioneApplicazione.Cl_Ordine.item_articolo.CategoriaBorsellino).Count() > 0)
            {
                gestb = IxteNia.GestioneApplicazione.Cl_Ordine.myList_Borsellino.Where(ee => ee.CATPRODOTTO == IxteNia.GestioneApplicazione.Cl_Ordine.item_articolo.CategoriaBorsellino).First();
                if (gestb != null)
                {
                    FindViewById<ImageView>(Resource.Id.imgOkquantita).Visibility = ViewStates.Visible;
                    // The gift amount is shown when the entry has gifts or borsellino is dynamic.
                    // The discount amount is shown only for a non-zero FATTURATO when borsellino
                    // is not dynamic.
                    if (gestb.OMAGGI != 0 || IxteNia.GestioneApplicazione.Cl_Applicazione.BorsDinamico)
                        FindViewById<TextView>(Resource.Id.edtOmaggioBorsellino_applicato).Visibility = ViewStates.Visible;
                    if (gestb.FATTURATO != 0 && !IxteNia.GestioneApplicazione.Cl_Applicazione.BorsDinamico)
                        FindViewById<TextView>(Resource.Id.edtscontoBorsellino_applicato).Visibility = ViewStates.Visible;
                    // The discount is shown with two decimals and the gift count with none. For
                    // example, 3.456 shows as 3.46, and 2.0 shows as 2.
                    edtscontoBorsellino_applicato.Text = string.Format("{0:f2}", IxteNia.GestioneApplicazione.Cl_Ordine.item_articolo.Scontoborsellino);
                    edtOmaggioBorsellino_applicato.Text = string.Format("{0:f0}", IxteNia.GestioneApplicazione.Cl_Ordine.item_articolo.Omaggiborsellino);
                    // A gift-only article in goods-type borsellino gets a gift count of at least
                    // "1" when its stored value is 0.
                    if (IxteNia.GestioneApplicazione.Cl_Applicazione.Borsellinomerce && IxteNia.GestioneApplicazione.Cl_Ordine.item_articolo.Flagscontomerce == "S" && IxteNia.GestioneApplicazione.Cl_Ordine.item_articolo.Omaggiborsellino == 0)
                        edtOmaggioBorsellino_applicato.Text = "1";

                }
                FindViewById<TextView>(Resource.Id.txtRighiSconto).Text = "                                                                  Condizioni applicate                                                                    Bors.";
            }
            // The local is cleared after use. Later code does not read the entry again.
            gestb = null;
            // Tapping the check image recomputes the totals and then shows the borsellino summary,
            // with its list reloaded from Carica_Borsellino each time.
            FindViewById<ImageView>(Resource.Id.imgOkquantita).Click += (b, c) =>
            {
                Calcola_Totali();
                // When the dialog already exists, only its list adapter is replaced, so it
                // reflects the totals just computed.
                if (dialog_cons != null)
                {

                    ListView lstVendite_c = dialog_cons.FindViewById<ListView>(Resource.Id.lstvendite_Consfat);
                    List<GEST_BORS> myList_c = Carica_Borsellino();

                    lstVendite_c.Adapter = null;
                    lstVendite_c.Adapter = new IxteNia.DefinizioneTipi.Cl_Stile_Riga_ConsBors(this, myList_c);
                    lstVendite_c.FastScrollEnabled = true;
                    lstVendite_c.TextFilterEnabled = true;
                }
                else
                {
                    // On the first tap the dialog is inflated and built once, with an OK button
                    // that calls CancelClicked. It is kept in dialog_cons for reuse.
                    bui_bors = new AlertDialog.Builder(this);

                    bui_bors.SetIcon(Resource.Mipmap.icon);
                    bui_bors.SetTitle("Consuntivo borsellino agente");

                    text_entry_Consfat = LayoutInflater.Inflate(Resource.Layout.Ventecons, null);
                    ListView lstVendite = text_entry_Consfat.FindViewById<ListView>(Resource.Id.lstvendite_Consfat);
                    List<GEST_BORS> myList = Carica_Borsellino();

                    lstVendite.Adapter = null;
                    lstVendite.Adapter = new IxteNia.DefinizioneTipi.Cl_Stile_Riga_ConsBors(this, myList);
                    lstVendite.FastScrollEnabled = true;
                    lstVendite.TextFilterEnabled = true;

                    bui_bors.SetView(text_entry_Consfat);
                    bui_bors.SetPositiveButton(Resource.String.label_ok, CancelClicked);

                    dialog_cons = bui_bors.Create();
                }
                dialog_cons.Show();
            };
            // Any discount above its configured maximum is pulled back to that maximum. A maximum
            // of 0 means no cap. Text that is empty or not a number skips the check, but
            // Calcola_Totali still runs.
            edtsconto1_venduto.TextChanged += delegate
            {
                try
                {
                    // For example, with PercSconto1 of 10, typing 15 resets the text to 10.00.
                    // That assignment fires this handler again, and because 10 > 10 is false the
                    // second pass only recomputes the totals.
                    if (Convert.ToDouble(edtsconto1_venduto.Text) > IxteNia.GestioneApplicazione.Cl_Applicazione.PercSconto1 && IxteNia.GestioneApplicazione.Cl_Applicazione.PercSconto1 > 0)
                        edtsconto1_venduto.Text = string.Format("{0:f2}", IxteNia.GestioneApplicazione.Cl_Applicazione.PercSconto1);
                }
                catch
                { }
                Calcola_Totali();
            };

            edtsconto2_venduto.TextChanged += delegate
            {
                try
                {
                    if (Convert.ToDouble(edtsconto2_venduto.Text) > IxteNia.GestioneApplicazione.Cl_Applicazione.PercSconto2 && IxteNia.GestioneApplicazione.Cl_Applicazione.PercSconto2 > 0)
                        edtsconto2_venduto.Text = string.Format("{0:f2}", IxteNia.GestioneApplicazione.Cl_Applicazione.PercSconto2);
                }
                catch
                { }
                Calcola_Totali();
            };

            edtsconto3_venduto.TextChanged += delegate
            {
                try
                {
                    if (Convert.ToDouble(edtsconto3_venduto.Text) > IxteNia.GestioneApplicazione.Cl_Applicazione.PercSconto3 && IxteNia.GestioneApplicazione.Cl_Applicazione.PercSconto3 > 0)
                        edtsconto3_venduto.Text = string.Format("{0:f2}", IxteNia.GestioneApplicazione.Cl_Applicazione.PercSconto3);

                }
                catch
                { }
                Calcola_Totali();
            };

            edtsconto4_venduto.TextChanged += delegate
            {
                try
                {
                    // Discount 4 is capped the same way, through a fresh lookup of the same field.
                    if (Convert.ToDouble(edtsconto4_venduto.Text) > IxteNia.GestioneApplicazione.Cl_Applicazione.PercSconto4 && IxteNia.GestioneApplicazione.Cl_Applicazione.PercSconto4 > 0)
                        FindViewById<EditText>(Resource.Id.edtsconto4_venduto).Text = string.Format("{0:f2}", IxteNia.GestioneApplicazione.Cl_Applicazione.PercSconto4);

                }
                catch (Exception)
                { }
                // When PosizioneScontoQta is 4, discount 4 changes do not trigger a recalculation
                // unless Brabero is on.
                if (IxteNia.GestioneApplicazione.Cl_Applicazione.PosizioneScontoQta != 4 || IxteNia.GestioneApplicazione.Cl_Applicazione.Brabero)
                    Calcola_Totali();
            };

            // This handler fires on changes to the free-quantity field, because txtMaxScont_View
            // is the same view as edtquantitaomaggio.
            txtMaxScont_View.TextChanged += delegate
            {
                Calcola_Totali();
            };

            // Calcola_Omaggio runs before Calcola_Totali, so the totals include whatever the gift
            // calculation produced for the new quantity.
            edtquantitavenduta.TextChanged += delegate
            {
                Calcola_Omaggio();
                Calcola_Totali();

            };

            edtprezzo_venduto.TextChanged += delegate
            {
                Calcola_Totali();
            };

            edtscontoBorsellino_applicato.TextChanged += delegate
            {
                Calcola_Totali();
            };

            edtOmaggioBorsellino_applicato.TextChanged += delegate
            {
                Calcola_Totali();
            };

            FindViewById<TextView>(Resource.Id.txtScontoMerce_View).Text = "Sc. 5 %";
            // The sold quantity is the default keypad target. Setta_Edit, the delete key and the
            // omaggio-only case below change it.
            myEdit = edtquantitavenduta;
            edtquantitavenduta.Enabled = true;
            // The free-quantity field is enabled again, now only by AbilitaOmaggi or a gift-only
            // article. This overrides the earlier rule that also accepted OmaggioOk.
            edtquantitaomaggio.Enabled = (IxteNia.GestioneApplicazione.Cl_Applicazione.AbilitaOmaggi || IxteNia.GestioneApplicazione.Cl_Ordine.item_articolo.Flagscontomerce == "S");

            // Under Briravan, a customer with a Causaleddt cannot enter free goods.
            if (IxteNia.GestioneApplicazione.Cl_Applicazione.Briravan && IxteNia.GestioneApplicazione.Cl_Cliente.Causaleddt != "")
                edtquantitaomaggio.Enabled = false;

            FindViewById<EditText>(Resource.Id.edtquantitavenduta).SelectAll();
            if (FindViewById<TextView>(Resource.Id.txtOmaggioV) != null)
                FindViewById<TextView>(Resource.Id.txtOmaggioV).Text = "Omaggio";
            // For a gift-only article (Flagscontomerce "S"), unless TELDAZA is on, the sold
            // quantity is locked and the keypad targets a gift field. The label then warns that
            // the article is gift-only.
            if (IxteNia.GestioneApplicazione.Cl_Ordine.item_articolo.Flagscontomerce == "S" && !IxteNia.GestioneApplicazione.Cl_Applicazione.TELDAZA)
            {
                edtquantitavenduta.Enabled = false;
                edtquantitavenduta.SetBackgroundColor(Android.Graphics.Color.White);
                // This relies on the borsellino block above having already set the gift field's
                // visibility. Moving this block earlier would always send input to
                // edtquantitaomaggio.
                if (IxteNia.GestioneApplicazione.Cl_Applicazione.Borsellinomerce && edtOmaggioBorsellino_applicato.Visibility == ViewStates.Visible)
                {
                    myEdit = edtOmaggioBorsellino_applicato;
                    edtquantitaomaggio.Enabled = false;
                    edtOmaggioBorsellino_applicato.SelectAll();
                    imgPrec.Visibility = ViewStates.Invisible;
                    imgMin.Visibility = ViewStates.Invisible;
                }
                else
                {
                    myEdit = edtquantitaomaggio;
                    txtMaxScont_View.Enabled = true;
                    edtquantitaomaggio.SelectAll();
                    imgPrec.Visibility = ViewStates.Visible;
                    imgMin.Visibility = ViewStates.Visible;
                }
                if (FindViewById<TextView>(Resource.Id.txtOmaggioV) != null)
                    FindViewById<TextView>(Resource.Id.txtOmaggioV).Text = "Articolo solo in omaggio !!!";

                // The field the keypad is targeting is marked in yellow, so the user can see where
                // digits will go.
                myEdit.SetBackgroundColor(Android.Graphics.Color.Yellow);

            }

            // A FlagTiposco of "F" changes the goods-discount label from percent to a currency
            // amount.
            if (IxteNia.GestioneApplicazione.Cl_Ordine.item_articolo.FlagTiposco == "F")
            {
                FindViewById<TextView>(Resource.Id.txtScontoMerce_View).Text = "Sc. 5 E";
            }

            // This is the first explicit totals calculation, because the earlier field loading ran
            // before any TextChanged handler existed.
            Calcola_Totali();
            if (IxteNia.GestioneApplicazione.Cl_Ordine.item_articolo.ArticoloPrenotazione == "S" && FindViewById<TextView>(Resource.Id.btnPrezzoRif_View) != null)
            {
                FindViewById<TextView>(Resource.Id.btnPrezzoRif_View).Text = "Vendita in Prenotazione !!!!";
            }

            // The cost shown is the unit cost multiplied by the units-per-package factor for the
            // default unit: QxcC for "C", QxcK for "K", QxcM otherwise. For example, a cost of 0.5
            // with QxcC of 12 shows 6.0000.
            FindViewById<TextView>(Resource.Id.txtcosto_Articolo).Text = string.Format("{0:f4}", IxteNia.GestioneApplicazione.Cl_Ordine.item_articolo.Costo * IxteNia.GestioneApplicazione.Cl_Ordine.item_articolo.QxcM);
            if (IxteNia.GestioneApplicazione.Cl_Ordine.item_articolo.UnitaDefault == "C")
                FindViewById<TextView>(Resource.Id.txtcosto_Articolo).Text = string.Format("{0:f4}", IxteNia.GestioneApplicazione.Cl_Ordine.item_articolo.Costo * IxteNia.GestioneApplicazione.Cl_Ordine.item_articolo.QxcC);
            else if (IxteNia.GestioneApplicazione.Cl_Ordine.item_articolo.UnitaDefault == "K")
                FindViewById<TextView>(Resource.Id.txtcosto_Articolo).Text = string.Format("{0:f4}", IxteNia.GestioneApplicazione.Cl_Ordine.item_articolo.Costo * IxteNia.GestioneApplicazione.Cl_Ordine.item_articolo.QxcK);


            // The invoiced and receipt toggles appear only when the feature is on and either the
            // gift-receipt limits are off or the article has no bottle or case deposit.
            if (IxteNia.GestioneApplicazione.Cl_Applicazione.FatturatoCorrispettivo)
            {
                if (!IxteNia.GestioneApplicazione.Cl_Applicazione.Gestione_Limiti_OmaCorrispettivo || (IxteNia.GestioneApplicazione.Cl_Applicazione.Gestione_Limiti_OmaCorrispettivo && IxteNia.GestioneApplicazione.Cl_Ordine.item_articolo.CauzioneBottiglia == 0 && IxteNia.GestioneApplicazione.Cl_Ordine.item_articolo.CauzioneCassa == 0))
                {
                    btnFatturato.Visibility = ViewStates.Visible;
                    btnCorrispettivo.Visibility = ViewStates.Visible;
                }
            }

            // In the vertical layout all lot widgets start hidden. Barcode-mode blocks further
            // down reveal them where they apply.
            FindViewById<TextView>(Resource.Id.txtDescrizioneLottoImm).Visibility = ViewStates.Gone;
            if (IxteNia.GestioneApplicazione.Cl_Applicazione.Layout_Vertical)
            {
                FindViewById<TextView>(Resource.Id.txtDescrizioneLottoImm).Visibility = ViewStates.Gone;
                FindViewById<TextView>(Resource.Id.txtDataScadenza).Visibility = ViewStates.Gone;
                FindViewById<TextView>(Resource.Id.txtInformazioniLotto).Visibility = ViewStates.Gone;
                FindViewById<EditText>(Resource.Id.edtlottobarcode39).Visibility = ViewStates.Gone;
                FindViewById<EditText>(Resource.Id.edtDataScadenzaLotto).Visibility = ViewStates.Gone;
                FindViewById<ImageButton>(Resource.Id.btncancellabarcode39).Visibility = ViewStates.Gone;
                FindViewById<ImageButton>(Resource.Id.btnadding).Visibility = ViewStates.Gone;

                ToggleButton btnDettV_Gener = FindViewById<ToggleButton>(Resource.Id.btnDettV_Gener);
                ToggleButton btnDettV_Veloc = FindViewById<ToggleButton>(Resource.Id.btnDettV_Veloc);
                ToggleButton btnDettV_Rotazione = FindViewById<ToggleButton>(Resource.Id.btnDettV_Rotazione);
                ToggleButton btnDettV_Lotti = FindViewById<ToggleButton>(Resource.Id.btnDettV_Lotti);

                // The four detail toggles select view codes 3000 to 3003 for Reset_View_Dettaglio,
                // and 3000 is shown first.
                btnDettV_Gener.Click += (b, c) =>
                {
                    Reset_View_Dettaglio(3000);
                };

                btnDettV_Veloc.Click += (b, c) =>
                {
                    Reset_View_Dettaglio(3001);
                };

                btnDettV_Rotazione.Click += (b, c) =>
                {
                    Reset_View_Dettaglio(3002);
                };

                btnDettV_Lotti.Click += (b, c) =>
                {
                    Reset_View_Dettaglio(3003);
                };
                Reset_View_Dettaglio(3000);

                if (IxteNia.GestioneApplicazione.Cl_Applicazione.TentataVendita)
                {
                    if (IxteNia.GestioneApplicazione.Cl_Applicazione.Obj_vendita.GestioneLotti)
                    {
                        if (IxteNia.GestioneApplicazione.Cl_Applicazione.Obj_vendita.MyDoc.Tpdoc == Tipo_Doc.DDT || IxteNia.GestioneApplicazione.Cl_Applicazione.Obj_vendita.MyDoc.Tpdoc == Tipo_Doc.SCO ||
                            IxteNia.GestioneApplicazione.Cl_Applicazione.Obj_vendita.MyDoc.Tpdoc == Tipo_Doc.DDTVAL ||
                            IxteNia.GestioneApplicazione.Cl_Applicazione.Obj_vendita.MyDoc.Tpdoc == Tipo_Doc.FATT ||
                            IxteNia.GestioneApplicazione.Cl_Applicazione.Obj_vendita.MyDoc.Tpdoc == Tipo_Doc.INV || IxteNia.GestioneApplicazione.Cl_Applicazione.Obj_vendita.MyDoc.Tpdoc == Tipo_Doc.NC || IxteNia.GestioneApplicazione.Cl_Applicazione.Obj_vendita.MyDoc.Tpdoc == Tipo_Doc.RESOCLI || IxteNia.GestioneApplicazione.Cl_Applicazione.Obj_vendita.MyDoc.Tpdoc == Tipo_Doc.RESOMAG
                            || IxteNia.GestioneApplicazione.Cl_Applicazione.Obj_vendita.MyDoc.Tpdoc == Tipo_Doc.CAR)
                        {
                            // In van-sales mode with lot management, the lots are fetched for the
                            // total of sold plus free quantity. For example, "5" and "1" request
                            // 6. These conversions are outside any try, so both fields need
                            // numeric text at this point.
                            IxteNia.GestioneApplicazione.Cl_Applicazione.Obj_vendita.Recupera_Lotti(IxteNia.GestioneApplicazione.Cl_Ordine.item_articolo.Codice, Convert.ToDouble(FindViewById<TextView>(Resource.Id.edtquantitavenduta).Text) + Convert.ToDouble(FindViewById<TextView>(Resource.Id.edtquantitaomaggio).Text));

                        }


                    }
                }

            }

            // TELDAZA shows the article's qxc_alg in the frozen pieces-per-box label.
            if (IxteNia.GestioneApplicazione.Cl_Applicazione.TELDAZA)
            {
                FindViewById<TextView>(Resource.Id.txtPzPerBoxFrozen).Text = IxteNia.GestioneApplicazione.Cl_Ordine.item_articolo.qxc_alg.ToString();
            }

            // On Watt_Desktop with a multiple above 1, the label instead shows NumeroPezziperBox
            // from the first lisartbox entry whose piece code matches this article. If there is no
            // match, the label is left as it was.
            if (IxteNia.GestioneApplicazione.Cl_Applicazione.Watt_Desktop)
            {
                if (imultiplo>1)
                {
                    if (IxteNia.GestioneApplicazione.Cl_Applicazione.lisartbox.Where(ee => ee.CodiceArticoloPezzo == IxteNia.GestioneApplicazione.Cl_Ordine.item_articolo.Codice).Count() > 0)
                        FindViewById<TextView>(Resource.Id.txtPzPerBoxFrozen).Text = string.Format("{0:f0}", IxteNia.GestioneApplicazione.Cl_Applicazione.lisartbox.Where(ee => ee.CodiceArticoloPezzo == IxteNia.GestioneApplicazione.Cl_Ordine.item_articolo.Codice).First().NumeroPezziperBox);
                }
            }

            // When the screen was opened with Incrementa "S", the line is confirmed right away,
            // after the totals and borsellino values have been set. The remaining visibility setup
            // still runs afterwards.
            if (incrementa >= 1)
            {
                Conferma_Riga(false);
            }

            // For TALBELIO on a loading document, the lot detail view is opened in place of the
            // general one.
            if(IxteNia.GestioneApplicazione.Cl_Applicazione.TALBELIO && IxteNia.GestioneApplicazione.Cl_Applicazione.Obj_vendita.MyDoc.Tpdoc == Tipo_Doc.CAR)
            {
                Reset_View_Dettaglio(3003);
            }

            // In van sales, loading and RESOMAG documents take no free goods. Hiding
            // txtMaxScont_View hides the free-quantity field itself.
            if (IxteNia.GestioneApplicazione.Cl_Applicazione.TentataVendita)
            {
                if (IxteNia.GestioneApplicazione.Cl_Applicazione.Obj_vendita.MyDoc.Tpdoc == Tipo_Doc.CAR ||
                   IxteNia.GestioneApplicazione.Cl_Applicazione.Obj_vendita.MyDoc.Tpdoc == Tipo_Doc.RESOMAG)
                {
                    if (txtMaxScont_View != null)
                        txtMaxScont_View.Visibility = ViewStates.Gone;
                    if (imgPrec != null)
                        imgPrec.Visibility = ViewStates.Gone;
                    if (imgMin != null)
                        imgMin.Visibility = ViewStates.Gone;

                }
            }
            // Only one of the VELLAVIA, Briravan and Interfaccia_Maestrale branches runs, checked
            // in that order.
            if (IxteNia.GestioneApplicazione.Cl_Applicazione.VELLAVIA)
            {
                edtquantitavenduta.Enabled = true;
                edtquantitavenduta.SelectAll();
                // A zero quantity starts at "1" for VELLAVIA. This assignment already fires the
                // quantity handler and recomputes the totals.
                if (edtquantitavenduta.Text == "0")
                    edtquantitavenduta.Text = "1";
                // Enter on key-down confirms the line and consumes the key. Every other key is
                // left unhandled so the field still receives it.
                edtquantitavenduta.KeyPress += (object sender, View.KeyEventArgs e) => {
                    e.Handled = false;
                    if (e.Event.Action == KeyEventActions.Down && e.KeyCode == Keycode.Enter)
                    {
                        Conferma_Riga(false);
                        e.Handled = true;
                    }
                    
                };
                edtquantitavenduta.RequestFocus();
            }
            else if (IxteNia.GestioneApplicazione.Cl_Applicazione.Briravan)
            {
                // Under Briravan, the maximum discount for this agent's branch and article is
                // fetched once here and kept in scontomax_enterprise.
                scontomax_enterprise = IxteNia.GestioneApplicazione.Cl_Applicazione.ScontoMAxBriravan(IxteNia.GestioneApplicazione.Cl_Applicazione.Filiale_Agente, IxteNia.GestioneApplicazione.Cl_Ordine.item_articolo.Codice);
            }
            else if (IxteNia.GestioneApplicazione.Cl_Applicazione.Interfaccia_Maestrale)
            {
                // For these Maestrale document types the free quantity and its arrows are hidden
                // before the barcode-mode checks.
                if (IxteNia.GestioneApplicazione.Cl_Applicazione.Obj_vendita.MyDoc.Tpdoc == Tipo_Doc.PRE || IxteNia.GestioneApplicazione.Cl_Applicazione.Obj_vendita.MyDoc.Tpdoc == Tipo_Doc.DDT || IxteNia.GestioneApplicazione.Cl_Applicazione.Obj_vendita.MyDoc.Tpdoc == Tipo_Doc.SCO ||
                     IxteNia.GestioneApplicazione.Cl_Applicazione.Obj_vendita.MyDoc.Tpdoc == Tipo_Doc.DDTVAL ||
                    IxteNia.GestioneApplicazione.Cl_Applicazione.Obj_vendita.MyDoc.Tpdoc == Tipo_Doc.FATT)
                {
                    txtMaxScont_View.Visibility = ViewStates.Gone;
                    imgPrec.Visibility = ViewStates.Gone;
                    imgMin.Visibility = ViewStates.Gone;

                }
                // The standard OK button is shown and the adding button hidden. The branches below
                // may reverse either one.
                FindViewById<ImageButton>(Resource.Id.btnok_Vertical).Visibility = ViewStates.Visible;
                FindViewById<ImageButton>(Resource.Id.btnadding).Visibility = ViewStates.Gone;
                // In barcode mode 6003, for a line not opened from the summary on a lot-managed
                // document type, the lot entry fields are shown in place of the camera and
                // free-goods widgets.
                if (IxteNia.GestioneApplicazione.Cl_Applicazione.TypeBarcode_Use == 6003 && !DaRiepilogo &&
                    (IxteNia.GestioneApplicazione.Cl_Applicazione.Obj_vendita.MyDoc.Tpdoc == Tipo_Doc.DDT ||
                    IxteNia.GestioneApplicazione.Cl_Applicazione.Obj_vendita.MyDoc.Tpdoc == Tipo_Doc.SCO ||
                    IxteNia.GestioneApplicazione.Cl_Applicazione.Obj_vendita.MyDoc.Tpdoc == Tipo_Doc.FATT ||
                    IxteNia.GestioneApplicazione.Cl_Applicazione.Obj_vendita.MyDoc.Tpdoc == Tipo_Doc.DDTVAL ||
                    IxteNia.GestioneApplicazione.Cl_Applicazione.Obj_vendita.MyDoc.Tpdoc == Tipo_Doc.CAR
                    || IxteNia.GestioneApplicazione.Cl_Applicazione.Obj_vendita.MyDoc.Tpdoc == Tipo_Doc.RESOMAG))
                {
                    FindViewById<ImageButton>(Resource.Id.btnCallCamera).Visibility = ViewStates.Invisible;
                    FindViewById<ImageButton>(Resource.Id.imgMin).Visibility = ViewStates.Invisible;
                    FindViewById<EditText>(Resource.Id.edtquantitaomaggio).Visibility = ViewStates.Invisible;
                    FindViewById<ImageButton>(Resource.Id.imgPrec).Visibility = ViewStates.Invisible;

                    FindViewById<EditText>(Resource.Id.edtlottobarcode39).Visibility = ViewStates.Visible;
                    FindViewById<TextView>(Resource.Id.txtDataScadenza).Visibility = ViewStates.Visible;
                    FindViewById<EditText>(Resource.Id.edtDataScadenzaLotto).Visibility = ViewStates.Visible;
                    // The lot and expiry fields are pre-filled with the Intent values, or with "."
                    // and today's date when those defaults applied at start-up.
                    FindViewById<EditText>(Resource.Id.edtlottobarcode39).Text = slottobarcode39;
                    FindViewById<TextView>(Resource.Id.txtInformazioniLotto).Visibility = ViewStates.Visible;
                    FindViewById<EditText>(Resource.Id.edtDataScadenzaLotto).Text = sScadenzalotto;
                    FindViewById<ImageButton>(Resource.Id.btncancellabarcode39).Visibility = ViewStates.Visible;
                    FindViewById<ImageButton>(Resource.Id.btnsubito_Vertical).Visibility = ViewStates.Gone;
                    // On a loading document the OK button is hidden, so the lot confirm button is
                    // the only way to save the line.
                    if (IxteNia.GestioneApplicazione.Cl_Applicazione.Obj_vendita.MyDoc.Tpdoc == Tipo_Doc.CAR)
                        FindViewById<ImageButton>(Resource.Id.btnok_Vertical).Visibility = ViewStates.Gone;

                    if (IxteNia.GestioneApplicazione.Cl_Applicazione.TypeBarcode_Use == 6003)
                    {
                        // The sold quantity becomes the keypad target. The free-goods widgets are
                        // then shown for DDT and SCO, and the free-quantity field is enabled.
                        Setta_Edit(FindViewById<EditText>(Resource.Id.edtquantitavenduta));
                        FindViewById<ImageButton>(Resource.Id.imgMin).Visibility = (IxteNia.GestioneApplicazione.Cl_Applicazione.Obj_vendita.MyDoc.Tpdoc == Tipo_Doc.DDT || IxteNia.GestioneApplicazione.Cl_Applicazione.Obj_vendita.MyDoc.Tpdoc == Tipo_Doc.SCO || (IxteNia.GestioneApplicazione.Cl_Applicazione.Obj_vendita.MyDoc.Tpdoc == Tipo_Doc.FATT && IxteNia.GestioneApplicazione.Cl_Applicazione.Obj_vendita.MyDoc.Tpdoc == Tipo_Doc.DDTVAL)) ? ViewStates.Visible : ViewStates.Gone;
                        FindViewById<EditText>(Resource.Id.edtquantitaomaggio).Visibility = (IxteNia.GestioneApplicazione.Cl_Applicazione.Obj_vendita.MyDoc.Tpdoc == Tipo_Doc.DDT || IxteNia.GestioneApplicazione.Cl_Applicazione.Obj_vendita.MyDoc.Tpdoc == Tipo_Doc.SCO || (IxteNia.GestioneApplicazione.Cl_Applicazione.Obj_vendita.MyDoc.Tpdoc == Tipo_Doc.FATT && IxteNia.GestioneApplicazione.Cl_Applicazione.Obj_vendita.MyDoc.Tpdoc == Tipo_Doc.DDTVAL)) ? ViewStates.Visible : ViewStates.Gone;
                        FindViewById<ImageButton>(Resource.Id.imgPrec).Visibility = (IxteNia.GestioneApplicazione.Cl_Applicazione.Obj_vendita.MyDoc.Tpdoc == Tipo_Doc.DDT || IxteNia.GestioneApplicazione.Cl_Applicazione.Obj_vendita.MyDoc.Tpdoc == Tipo_Doc.SCO || (IxteNia.GestioneApplicazione.Cl_Applicazione.Obj_vendita.MyDoc.Tpdoc == Tipo_Doc.FATT && IxteNia.GestioneApplicazione.Cl_Applicazione.Obj_vendita.MyDoc.Tpdoc == Tipo_Doc.DDTVAL)) ? ViewStates.Visible : ViewStates.Gone;
                        FindViewById<EditText>(Resource.Id.edtquantitaomaggio).Enabled = true;

                    }
                }
                else
                {
                    // Outside that case the camera and free-goods widgets are shown and the lot
                    // fields hidden.
                    FindViewById<ImageButton>(Resource.Id.btnCallCamera).Visibility = ViewStates.Visible;
                    FindViewById<ImageButton>(Resource.Id.imgMin).Visibility = ViewStates.Visible;
                    FindViewById<EditText>(Resource.Id.edtquantitaomaggio).Visibility = ViewStates.Visible;
                    FindViewById<ImageButton>(Resource.Id.imgPrec).Visibility = ViewStates.Visible;
                    FindViewById<EditText>(Resource.Id.edtlottobarcode39).Visibility = ViewStates.Gone;
                    FindViewById<EditText>(Resource.Id.edtDataScadenzaLotto).Visibility = ViewStates.Gone;
                    FindViewById<TextView>(Resource.Id.txtInformazioniLotto).Visibility = ViewStates.Gone;
                    FindViewById<TextView>(Resource.Id.txtDataScadenza).Visibility = ViewStates.Gone;
                    FindViewById<ImageButton>(Resource.Id.btncancellabarcode39).Visibility = ViewStates.Gone;
                    FindViewById<ImageButton>(Resource.Id.btnsubito_Vertical).Visibility = ViewStates.Visible;
                    if (IxteNia.GestioneApplicazione.Cl_Applicazione.TypeBarcode_Use == 6003)
                    {
                        if (IxteNia.GestioneApplicazione.Cl_Applicazione.Obj_vendita.MyDoc.Tpdoc == Tipo_Doc.DDT ||
                        IxteNia.GestioneApplicazione.Cl_Applicazione.Obj_vendita.MyDoc.Tpdoc == Tipo_Doc.SCO ||
                        IxteNia.GestioneApplicazione.Cl_Applicazione.Obj_vendita.MyDoc.Tpdoc == Tipo_Doc.FATT ||
                        IxteNia.GestioneApplicazione.Cl_Applicazione.Obj_vendita.MyDoc.Tpdoc == Tipo_Doc.DDTVAL ||
                        IxteNia.GestioneApplicazione.Cl_Applicazione.Obj_vendita.MyDoc.Tpdoc == Tipo_Doc.RESOMAG
                        || IxteNia.GestioneApplicazione.Cl_Applicazione.Obj_vendita.MyDoc.Tpdoc == Tipo_Doc.CAR)
                        {
                            // From the summary, or on a loading document, the OK and camera
                            // buttons are hidden and the free-goods widgets are shown only for
                            // DDT, SCO, FATT and DDTVAL. In every listed document type the adding
                            // button is shown.
                            if (DaRiepilogo || IxteNia.GestioneApplicazione.Cl_Applicazione.Obj_vendita.MyDoc.Tpdoc == Tipo_Doc.CAR)
                            {
                                FindViewById<ImageButton>(Resource.Id.btnok_Vertical).Visibility = ViewStates.Gone;
                                FindViewById<ImageButton>(Resource.Id.imgMin).Visibility = (IxteNia.GestioneApplicazione.Cl_Applicazione.Obj_vendita.MyDoc.Tpdoc == Tipo_Doc.DDT || IxteNia.GestioneApplicazione.Cl_Applicazione.Obj_vendita.MyDoc.Tpdoc == Tipo_Doc.SCO || IxteNia.GestioneApplicazione.Cl_Applicazione.Obj_vendita.MyDoc.Tpdoc == Tipo_Doc.FATT || IxteNia.GestioneApplicazione.Cl_Applicazione.Obj_vendita.MyDoc.Tpdoc == Tipo_Doc.DDTVAL) ? ViewStates.Visible : ViewStates.Invisible;
                                FindViewById<EditText>(Resource.Id.edtquantitaomaggio).Visibility = (IxteNia.GestioneApplicazione.Cl_Applicazione.Obj_vendita.MyDoc.Tpdoc == Tipo_Doc.DDT || IxteNia.GestioneApplicazione.Cl_Applicazione.Obj_vendita.MyDoc.Tpdoc == Tipo_Doc.SCO || IxteNia.GestioneApplicazione.Cl_Applicazione.Obj_vendita.MyDoc.Tpdoc == Tipo_Doc.FATT || IxteNia.GestioneApplicazione.Cl_Applicazione.Obj_vendita.MyDoc.Tpdoc == Tipo_Doc.DDTVAL) ? ViewStates.Visible : ViewStates.Invisible;
                                FindViewById<ImageButton>(Resource.Id.imgPrec).Visibility = (IxteNia.GestioneApplicazione.Cl_Applicazione.Obj_vendita.MyDoc.Tpdoc == Tipo_Doc.DDT || IxteNia.GestioneApplicazione.Cl_Applicazione.Obj_vendita.MyDoc.Tpdoc == Tipo_Doc.SCO || IxteNia.GestioneApplicazione.Cl_Applicazione.Obj_vendita.MyDoc.Tpdoc == Tipo_Doc.FATT || IxteNia.GestioneApplicazione.Cl_Applicazione.Obj_vendita.MyDoc.Tpdoc == Tipo_Doc.DDTVAL) ? ViewStates.Visible : ViewStates.Invisible;
                                FindViewById<ImageButton>(Resource.Id.btnCallCamera).Visibility = ViewStates.Gone;

                            }

                            FindViewById<ImageButton>(Resource.Id.btnadding).Visibility = ViewStates.Visible;
                        }
                    }

                    if (IxteNia.GestioneApplicazione.Cl_Applicazione.TypeBarcode_Use == 6003)
                    {
                        Setta_Edit(FindViewById<EditText>(Resource.Id.edtquantitavenduta));
                    }
                }
            }
            // This Maestrale barcode block runs after the branch chain above and overrides its
            // visibility for DDT, DDTVAL, FATT, RESOMAG and CAR. OK is hidden, adding and the lot
            // description are shown, and the camera is removed.
            if (IxteNia.GestioneApplicazione.Cl_Applicazione.TypeBarcode_Use == 6003 && IxteNia.GestioneApplicazione.Cl_Applicazione.Interfaccia_Maestrale)
            {
                if (IxteNia.GestioneApplicazione.Cl_Applicazione.Obj_vendita.MyDoc.Tpdoc == Tipo_Doc.DDT ||
                         IxteNia.GestioneApplicazione.Cl_Applicazione.Obj_vendita.MyDoc.Tpdoc == Tipo_Doc.DDTVAL ||
                         IxteNia.GestioneApplicazione.Cl_Applicazione.Obj_vendita.MyDoc.Tpdoc == Tipo_Doc.FATT ||
                         IxteNia.GestioneApplicazione.Cl_Applicazione.Obj_vendita.MyDoc.Tpdoc == Tipo_Doc.RESOMAG
                            || IxteNia.GestioneApplicazione.Cl_Applicazione.Obj_vendita.MyDoc.Tpdoc == Tipo_Doc.CAR)
                {
                    FindViewById<ImageButton>(Resource.Id.btnok_Vertical).Visibility = ViewStates.Gone;
                    FindViewById<ImageButton>(Resource.Id.imgMin).Visibility = (IxteNia.GestioneApplicazione.Cl_Applicazione.Obj_vendita.MyDoc.Tpdoc == Tipo_Doc.DDT || IxteNia.GestioneApplicazione.Cl_Applicazione.Obj_vendita.MyDoc.Tpdoc == Tipo_Doc.SCO || IxteNia.GestioneApplicazione.Cl_Applicazione.Obj_vendita.MyDoc.Tpdoc == Tipo_Doc.FATT || IxteNia.GestioneApplicazione.Cl_Applicazione.Obj_vendita.MyDoc.Tpdoc == Tipo_Doc.DDTVAL) ? ViewStates.Visible : ViewStates.Invisible;
                    FindViewById<EditText>(Resource.Id.edtquantitaomaggio).Visibility = (IxteNia.GestioneApplicazione.Cl_Applicazione.Obj_vendita.MyDoc.Tpdoc == Tipo_Doc.DDT || IxteNia.GestioneApplicazione.Cl_Applicazione.Obj_vendita.MyDoc.Tpdoc == Tipo_Doc.SCO || IxteNia.GestioneApplicazione.Cl_Applicazione.Obj_vendita.MyDoc.Tpdoc == Tipo_Doc.FATT || IxteNia.GestioneApplicazione.Cl_Applicazione.Obj_vendita.MyDoc.Tpdoc == Tipo_Doc.DDTVAL) ? ViewStates.Visible : ViewStates.Invisible;
                    FindViewById<ImageButton>(Resource.Id.imgPrec).Visibility = (IxteNia.GestioneApplicazione.Cl_Applicazione.Obj_vendita.MyDoc.Tpdoc == Tipo_Doc.DDT || IxteNia.GestioneApplicazione.Cl_Applicazione.Obj_vendita.MyDoc.Tpdoc == Tipo_Doc.SCO || IxteNia.GestioneApplicazione.Cl_Applicazione.Obj_vendita.MyDoc.Tpdoc == Tipo_Doc.FATT || IxteNia.GestioneApplicazione.Cl_Applicazione.Obj_vendita.MyDoc.Tpdoc == Tipo_Doc.DDTVAL) ? ViewStates.Visible : ViewStates.Invisible;
                    FindViewById<TextView>(Resource.Id.txtDescrizioneLottoImm).Visibility = (IxteNia.GestioneApplicazione.Cl_Applicazione.Obj_vendita.MyDoc.Tpdoc == Tipo_Doc.DDT || IxteNia.GestioneApplicazione.Cl_Applicazione.Obj_vendita.MyDoc.Tpdoc == Tipo_Doc.SCO || IxteNia.GestioneApplicazione.Cl_Applicazione.Obj_vendita.MyDoc.Tpdoc == Tipo_Doc.FATT || IxteNia.GestioneApplicazione.Cl_Applicazione.Obj_vendita.MyDoc.Tpdoc == Tipo_Doc.DDTVAL) ? ViewStates.Visible : ViewStates.Gone;
                    FindViewById<ImageButton>(Resource.Id.btnCallCamera).Visibility = ViewStates.Gone;
                    FindViewById<ImageButton>(Resource.Id.btnadding).Visibility = ViewStates.Visible;
                    // Articles with FlagPubbl "N" get no lot or expiry fields. At start-up such
                    // articles may have been given the "." lot automatically.
                    if (IxteNia.GestioneApplicazione.Cl_Ordine.item_articolo.FlagPubbl == "N")
                    {
                        FindViewById<EditText>(Resource.Id.edtlottobarcode39).Visibility = ViewStates.Gone;
                        FindViewById<EditText>(Resource.Id.edtDataScadenzaLotto).Visibility = ViewStates.Gone;
                        FindViewById<TextView>(Resource.Id.txtDataScadenza).Visibility = ViewStates.Gone;
                    }

                }
            }

            // The Briravan carton-only rule is applied again here, as the last visibility setting
            // for the unit toggles.
            if (IxteNia.GestioneApplicazione.Cl_Ordine.TipoFat == "P" && IxteNia.GestioneApplicazione.Cl_Applicazione.Briravan)
            {
                btnPZ.Visibility = ViewStates.Gone;
                btnCart.Visibility = ViewStates.Visible;
            }
            // For BRIVAVO the toggle states follow the default unit: "U" checks pieces and "C"
            // checks cartons. Any other unit leaves both unchecked. Setting Checked does not raise
            // Click, so the totals are not recomputed here.
            if (IxteNia.GestioneApplicazione.Cl_Applicazione.BRIVAVO)
            {
                btnPZ.Checked = IxteNia.GestioneApplicazione.Cl_Ordine.item_articolo.UnitaDefault == "U";
                btnCart.Checked = IxteNia.GestioneApplicazione.Cl_Ordine.item_articolo.UnitaDefault == "C";
            }
            // With Gestioneconsegnatari, the free-goods, camera and lot description widgets are
            // removed whatever the blocks above decided.
            if (IxteNia.GestioneApplicazione.Cl_Applicazione.Gestioneconsegnatari)
            {
                FindViewById<TextView>(Resource.Id.txtDescrizioneLottoImm).Visibility = ViewStates.Gone;
                FindViewById<ImageButton>(Resource.Id.imgMin).Visibility = ViewStates.Gone;
                FindViewById<ImageButton>(Resource.Id.imgPrec).Visibility = ViewStates.Gone;
                FindViewById<ImageButton>(Resource.Id.btnCallCamera).Visibility = ViewStates.Gone;
                FindViewById<EditText>(Resource.Id.edtquantitaomaggio).Visibility = ViewStates.Gone;
            }

            // On Watt_Desktop, an article whose reference and special prices are both at most 0.1
            // always gets an editable price, even when price changes are otherwise disabled. For
            // example, prices of 0.05 and 0 both qualify.
            if (IxteNia.GestioneApplicazione.Cl_Applicazione.Watt_Desktop && IxteNia.GestioneApplicazione.Cl_Ordine.item_articolo.PrezzoRiferimento <=0.1 && IxteNia.GestioneApplicazione.Cl_Ordine.item_articolo.PrezzoSpeciale <= 0.1)
            {
                edtprezzo_venduto.Enabled = true;
            }
        }
       
    }
}
