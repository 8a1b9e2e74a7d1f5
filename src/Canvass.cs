/*
 * Lets the user review the canvass promotions that apply to the current customer, pick one, enter
 * sales and gift quantities for its lines, then register, cancel or clear it. OnCreate builds the
 * header list from Cl_Ordine data, filtered by customer, channel and branch, and also by article
 * when an ARTICOLO extra arrives. It then hands the first or current entry to Reset. Reset stores
 * the choice in the static Cl_Ordine.IDCanvass/ProgCanvass pair and calls Seleziona_CanvassD,
 * which rebuilds the sales and gift lists and asks Cl_Ordine.Verifica_Canvass_Raggiunto whether
 * the target is met. Tapping a row opens a numeric keypad dialog; confirming it writes qtaord back
 * into the shared Cl_Ordine lists and repeats the check, while register, cancel and clear pass
 * through confirmation dialogs before calling Cl_Ordine.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Widget;
using Android.Views;
using IxteNia.DefinizioneTipi;
using IxteNia.GestioneApplicazione;
namespace IxteNia
{
    /// <summary>
    /// Activity without a title bar whose dialogs are managed through ShowDialog and
    /// OnCreateDialog, so each dialog id is built once and then reused until RemoveDialog discards
    /// it.
    /// </summary>
    [Activity(Label = "Canvass", Theme = "@android:style/Theme.NoTitleBar")]
    public class Canvass : Activity
    {
        /// <summary>
        /// Results of the last Verifica_Canvass_Raggiunto call made from OkConfermaQuantita:
        /// ordered total, gift total, gift-exceeded flag and target-reached flag. The register
        /// click and Seleziona_CanvassD declare locals with the same names, so only the quantity
        /// confirmation writes these fields.
        /// </summary>
        private double totqta;
        private double totoma;
        private bool superatooma;
        private bool raggiunto;
        /// <summary>
        /// Message filled by Verifica_Canvass_Raggiunto through ref and used as the title of dialog
        /// 500; Seleziona_CanvassD uses a local of the same name, so only the register click and
        /// the quantity confirmation update this field.
        /// </summary>
        private string smessCanvass = "";
        /// <summary>
        /// Article code from the ARTICOLO intent extra, normalised to "" when absent; a non-empty
        /// value switches OnCreate to the per-article canvass source.
        /// </summary>
        private string sarticolo = "";
        Button btn_annulla;
        Button btn_registra;
        Button btn_chiudi;
        ImageView imgok;
        Dialog dialog_canvass;
        TextView lblminima;
        TextView lblnota;
        TextView lblOrd;
        ImageButton btn_VenditaFissi;
        Button btnOmaggi;
        /// <summary>
        /// Flag8 of the selected canvass header, cleared to "" on each selection and passed to
        /// every Verifica_Canvass_Raggiunto call.
        /// </summary>
        string sFisse;
        ListView MYListTesCanvass;
        ListView MYListDettaglioCanvass;
        ListView MYListOmaggioCanvass;
        View text_entry_tastiera;
        /// <summary>
        /// True while the gift list is the target of quantity entry; set by the Omaggi toggle and
        /// by whichever detail list was tapped, and read by OkConfermaQuantita to pick
        /// lista_detoma_canvass over lista_det_canvass.
        /// </summary>
        bool Omaggio;
        /// <summary>
        /// Edit box inside the keypad dialog; null until dialog 502 has been created for the first
        /// time.
        /// </summary>
        EditText edtquantita;
        /// <summary>
        /// Index of the tapped row in the sales or gift list; both adapters are built from the
        /// Cl_Ordine lists, so the position is used directly as the list index.
        /// </summary>
        int position_riga;
        /// <summary>
        /// Whole-number quantity read from the tapped row, 0 when its text is not an integer; it
        /// seeds the edit box when dialog 502 is first built.
        /// </summary>
        int qta;
        /// <summary>
        /// Canvass headers shown in the top list; the entry at index 0 is the default selection.
        /// </summary>
        List<CANVASSM> ls_canvass = new List<CANVASSM>();
        /// <summary>
        /// Returns false and shows warning dialog 1 while register is enabled, that is while
        /// quantities were edited but neither registered nor cancelled; the header list calls this
        /// to refuse switching canvass in that state.
        /// </summary>
        public bool Verifica_chiuso()
        {
            if (this.btn_registra.Enabled==true)
            {
                ShowDialog(1);
                return false;
            }
            return true;
        }
        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);
            SetContentView(Resource.Layout.Canvass);
            this.sarticolo = "";
            // GetStringExtra returns null when the extra is missing, hence the fallback to ""
            // below, which the header filtering tests.
            this.sarticolo = this.Intent.GetStringExtra("ARTICOLO");
            if (sarticolo == null)
            {
                sarticolo = "";
            }
            btn_annulla = FindViewById<Button>(Resource.Id.btn_annulla_canvass);
            // Cancel asks for confirmation through dialog 503, whose Conferma button calls
            // Annulla_Canvass.
            btn_annulla.Click += delegate
            {
                ShowDialog(503);
            };

            btn_registra = FindViewById<Button>(Resource.Id.btn_registra_canvass);
            //codice del btn elimina
            Button btnelimina = FindViewById<Button>(Resource.Id.btn_elimina_canvass);
            // Clear asks for confirmation through dialog 600, whose Si button calls
            // OkAzzeraCanvass.
            btnelimina.Click += delegate
            {
                ShowDialog(600);
            };
            btn_registra.Click += delegate
            {
                // These locals shadow the fields of the same names, so this check leaves those
                // fields untouched; smessCanvass is the field itself, so the message does reach
                // dialog 500.
                var totqta = 0d;
                var totoma = 0d;
                var superatooma = false;
                var raggiunto = Cl_Ordine.Verifica_Canvass_Raggiunto(ref totqta, ref totoma, ref superatooma, this.sFisse, ref smessCanvass, true);

                if (raggiunto == false)
                {
                    // Dialog 500 is cached with the title it had when first created; removing it
                    // first makes OnCreateDialog run again and pick up the new smessCanvass.
                    RemoveDialog(500);
                    ShowDialog(500);
                    // The target is not reached here, so the indicator is shown red.
                    imgok.Visibility = ViewStates.Visible;
                    if (Convert.ToBoolean(raggiunto) == true)
                    {
                        imgok.SetBackgroundDrawable(Resources.GetDrawable(Resource.Drawable.agg_verde));
                    }
                    else
                    {
                        imgok.SetBackgroundDrawable(Resources.GetDrawable(Resource.Drawable.agg_rosso));
                    }
                    // Register and cancel stay enabled only if something has been entered; with
                    // both totals at zero there is nothing to register or cancel.
                    if (totqta > 0 || totoma > 0)
                    {
                        Abilita_Bottoni(true);
                    }
                    else
                    {
                        Abilita_Bottoni(false);
                    }
                }
                else
                {
                    // Target reached: confirmation dialog 501 leads to Registra_Canvass.
                    ShowDialog(501);
                }
            };

            btn_chiudi = FindViewById<Button>(Resource.Id.btn_esci_canvass);
            btn_chiudi.Click += delegate
            {
                Finish();
            };

            btn_VenditaFissi = FindViewById<ImageButton>(Resource.Id.btn_sfondotarasx);
            btn_VenditaFissi.Click += delegate
            {

            };

            btnOmaggi = FindViewById<Button>(Resource.Id.btn_omaggi_canvass);
            btnOmaggi.Click += delegate
            {
                // The button text doubles as the toggle state. "Omaggi", compared after trimming
                // and upper-casing, means the sales list is showing and this tap switches to
                // gifts; any other text switches back.
                if (btnOmaggi.Text.Trim().ToUpper() == "OMAGGI")
                {
                    // Layout params of 0 by 0 collapse the sales list, while -1 by -1 (match
                    // parent both ways) lets the gift list fill the space; only one of the two
                    // lists is visible at a time.
                    var myview = new LinearLayout.LayoutParams(0, 0);
                    MYListDettaglioCanvass.LayoutParameters = myview;
                    var myNewview = new LinearLayout.LayoutParams(-1, -1);
                    MYListOmaggioCanvass.LayoutParameters = myNewview;
                    btn_VenditaFissi.SetBackgroundDrawable(Resources.GetDrawable(Resource.Drawable.bottone_tabUp));
                    btnOmaggi.Text = "Vendita";
                    Omaggio = true;
                }
                else
                {
                    var myview = new LinearLayout.LayoutParams(-1, -1);
                    MYListDettaglioCanvass.LayoutParameters = myview;
                    var myNewview = new LinearLayout.LayoutParams(0, 0);
                    MYListOmaggioCanvass.LayoutParameters = myNewview;
                    btn_VenditaFissi.SetBackgroundDrawable(Resources.GetDrawable(Resource.Drawable.btn_normal));
                    btnOmaggi.Text = "Omaggi";
                    Omaggio = false;
                }
            };
            imgok = FindViewById<ImageView>(Resource.Id.img_ok);

            //La ListView
            this.MYListTesCanvass = FindViewById<ListView>(Resource.Id.MYListTesCanvass);
            this.MYListDettaglioCanvass = FindViewById<ListView>(Resource.Id.MYListdetCanvass);
            this.MYListOmaggioCanvass = FindViewById<ListView>(Resource.Id.MYListomaCanvass);

            // Tapping a sales row records the row and its current quantity, then opens the keypad.
            // Dialog 502 is reused after its first creation, so the current value is also written
            // straight into edtquantita once that box exists.
            MYListDettaglioCanvass.ItemClick += (sender, args) =>
            {

                Omaggio = false;
                position_riga = args.Position;
                this.qta = 0;
                try
                {
                    TextView txt = args.View.FindViewById<TextView>(Resource.Id.DQTA);
                    // Convert.ToInt32 throws on empty or decimal text; the empty catch leaves qta
                    // at 0 and still opens the keypad.
                    qta = Convert.ToInt32(txt.Text);
                    if (edtquantita != null)
                    {
                        edtquantita.Text = txt.Text;
                    }
                }
                catch { }

                ShowDialog(502);
            };

            // Same as the sales list, but with Omaggio set so the confirmed quantity goes to the
            // gift list.
            MYListOmaggioCanvass.ItemClick += (sender, args) =>
            {
                Omaggio = true;
                position_riga = args.Position;
                this.qta = 0;
                try
                {
                    TextView txt = args.View.FindViewById<TextView>(Resource.Id.DQTA);
                    qta = Convert.ToInt32(txt.Text);
                    if (edtquantita != null)
                    {
                        edtquantita.Text = txt.Text;
                    }
                }
                catch { }

                ShowDialog(502);
            };

            if (MYListTesCanvass != null)
            {
                if (sarticolo == "")
                {
                    // Without an article, every header in lista_tes_canvass is a candidate if its
                    // customer, channel and branch match the current customer and agent branch or
                    // are blank, so blank works as a wildcard. A candidate is dropped when
                    // lsSiacvbl holds an entry with its ID and progressive for the billing
                    // customer.
                    foreach (var it_cvin in from ee in Cl_Ordine.lista_tes_canvass
                                            where (ee.Cliente.Trim() == Cl_Cliente.Codice.Trim() || ee.Cliente.Trim() == "") && (ee.Canale.Trim() == Cl_Cliente.CodiceCanale.Trim() || ee.Canale.Trim() == "") && (ee.Filiale.Trim() == Cl_Applicazione.Filiale_Agente.Trim() || ee.Filiale.Trim() == "")
                                            select ee)
                    {
                        //dalla Tabella SIACVBL tolgo i canvass che sono stati saltati
                        if ((from ee in Cl_Applicazione.lsSiacvbl where ee.IDCANVASS.Trim() == it_cvin.ID.Trim() && ee.PROGRESSIVO == it_cvin.PROGRESSIVO && ee.CLIENTE.Trim() == Cl_Cliente.ClienteFatturazione.Trim() select ee).Count() == 0)
                            this.ls_canvass.Add(it_cvin);
                    }
                }
                else
                {
                    // With an article, candidates are myList_Prodotti_Canvass rows for that code
                    // whose customer, channel, branch and price list match or are blank. A row
                    // adds a header only if no lsSiacvbl entry matches its IDCanvass and
                    // ProgCanvassArticolo for the billing customer, and lista_tes_canvass holds a
                    // header with IDCanvassArticolo and ProgCanvassArticolo that is not yet in
                    // ls_canvass. Several rows pointing at one canvass therefore add it once.
                    foreach (var it_cvin in from ee in Cl_Ordine.myList_Prodotti_Canvass where (ee.Cliente_tes.Trim() == Cl_Cliente.Codice.Trim() || ee.Cliente_tes.Trim() == "") && (ee.Canale_tes.Trim() == Cl_Cliente.CodiceCanale.Trim() || ee.Canale_tes.Trim() == "") && (ee.Filiale_tes.Trim() == Cl_Applicazione.Filiale_Agente.Trim() || ee.Filiale_tes.Trim() == "") && (ee.Listino_tes.Trim() == Cl_Cliente.Listino_Riferimento.Trim() || ee.Listino_tes.Trim() == "") && ee.Codice == this.sarticolo select ee)
                    {
                        //dalla Tabella SIACVBL tolgo i canvass che sono stati saltati
                        if ((from ee in Cl_Applicazione.lsSiacvbl where ee.IDCANVASS.Trim() == it_cvin.IDCanvass.Trim() && ee.PROGRESSIVO == it_cvin.ProgCanvassArticolo && ee.CLIENTE.Trim() == Cl_Cliente.ClienteFatturazione.Trim() select ee).Count() == 0 && (from ee in this.ls_canvass where ee.ID == it_cvin.IDCanvassArticolo && ee.PROGRESSIVO == it_cvin.ProgCanvassArticolo select ee).Count() == 0 && (from ee in Cl_Ordine.lista_tes_canvass where ee.ID == it_cvin.IDCanvassArticolo && ee.PROGRESSIVO == it_cvin.ProgCanvassArticolo select ee).Count() > 0)
                            this.ls_canvass.Add((from ee in Cl_Ordine.lista_tes_canvass where ee.ID == it_cvin.IDCanvassArticolo && ee.PROGRESSIVO == it_cvin.ProgCanvassArticolo select ee).First());
                    }
                }
                // Seeds the shared selection with the first header, or empties it, before Reset at
                // the end of OnCreate reads it back.
                if (this.ls_canvass.Count > 0)
                {
                    GestioneApplicazione.Cl_Ordine.IDCanvass = this.ls_canvass[0].ID;
                    GestioneApplicazione.Cl_Ordine.ProgCanvass = this.ls_canvass[0].PROGRESSIVO;
                }
                else
                {
                    GestioneApplicazione.Cl_Ordine.IDCanvass = "";
                    GestioneApplicazione.Cl_Ordine.ProgCanvass = "";
                }
                MYListTesCanvass.Adapter = new Cl_Stile_RigaTestataCanvass(this, this.ls_canvass);
                MYListTesCanvass.FastScrollEnabled = true;
                MYListTesCanvass.TextFilterEnabled = true;
                // Header taps switch canvass only when Verifica_chiuso allows it; the ID and
                // progressive are read from the tapped row's text views, not from ls_canvass.
                MYListTesCanvass.ItemClick += (sender, args) =>
                {
                    if (Verifica_chiuso() == true)
                    {
                        View myview = args.View;
                        TextView idd = myview.FindViewById<TextView>(Resource.Id.CANVASSM_ID);
                        TextView idpro = myview.FindViewById<TextView>(Resource.Id.CANVASSM_PROGRESSIVO);
                        Reset(idd.Text, idpro.Text);
                    }
                };

            }
            // Publishes the header ListView through Cl_Ordine, even when it is null.
            GestioneApplicazione.Cl_Ordine.MYListTesCanvass = MYListTesCanvass;
            lblnota = FindViewById<TextView>(Resource.Id.txttprodotti);
            lblminima = FindViewById<TextView>(Resource.Id.txt_quantitminima);
            lblOrd = FindViewById<TextView>(Resource.Id.txtquantita);
            imgok = FindViewById<ImageView>(Resource.Id.img_ok);
            // Starts with register disabled; cancel is enabled here, but Reset disables it again
            // right after.
            btn_registra.Enabled = false;
            btn_annulla.Enabled = true;
            // Must run after the lookups above, because Seleziona_CanvassD writes to lblnota,
            // lblminima, lblOrd and imgok. With an empty ls_canvass, Reset selects nothing and the
            // detail lists get no adapter.
            Reset(GestioneApplicazione.Cl_Ordine.IDCanvass, GestioneApplicazione.Cl_Ordine.ProgCanvass);
        }
        /// <summary>
        /// Register and cancel are always switched together.
        /// </summary>
        private void Abilita_Bottoni(bool attivo)
        {
            btn_registra.Enabled = attivo;
            btn_annulla.Enabled = attivo;
        }

        /// <summary>
        /// Loads the canvass named by Cl_Ordine.IDCanvass and ProgCanvass into the two detail
        /// lists, sets the labels and gift button for its discount type, and colours the indicator
        /// from a fresh Verifica_Canvass_Raggiunto call. It puts the Omaggi toggle back to its
        /// sales state but leaves the list layout params alone; Reset changes those after calling
        /// it.
        /// </summary>
        public void Seleziona_CanvassD()
        {
            // myView_Testata_Canvass ends up as the on-screen header row of the selected canvass,
            // or null when that canvass is not found or its row is scrolled off screen.
            GestioneApplicazione.Cl_Ordine.myView_Testata_Canvass = null;
            int firstListItem = this.MYListTesCanvass.FirstVisiblePosition;
            if ((from ee in this.ls_canvass where ee.ID == GestioneApplicazione.Cl_Ordine.IDCanvass && ee.PROGRESSIVO == GestioneApplicazione.Cl_Ordine.ProgCanvass select ee).Count() > 0)
            {
                var idrow = this.ls_canvass.IndexOf((from ee in this.ls_canvass where ee.ID == GestioneApplicazione.Cl_Ordine.IDCanvass && ee.PROGRESSIVO == GestioneApplicazione.Cl_Ordine.ProgCanvass select ee).First());
                if (idrow >= 0)
                {
                    // GetChildAt counts only visible children, so the list index is offset by the
                    // first visible position. For example, with the selection at index 7 and the
                    // first visible row at 5, the child is 2; a row that is off screen gives null.
                    GestioneApplicazione.Cl_Ordine.myView_Testata_Canvass = MYListTesCanvass.GetChildAt(idrow - firstListItem);
                }
            }
            // The sales adapter is built from lista_det_canvass after this call; the previous
            // adapter is disposed before the new one replaces it.
            MyDatabase.Filtra_DetCanvass();

            if (this.MYListDettaglioCanvass.Adapter != null)
                this.MYListDettaglioCanvass.Adapter.Dispose();
            this.MYListDettaglioCanvass.Adapter = null;
            this.MYListDettaglioCanvass.Adapter = new Cl_Stile_RigaDettaglioCanvass(this, GestioneApplicazione.Cl_Ordine.lista_det_canvass);
            MYListDettaglioCanvass.FastScrollEnabled = true;
            MYListDettaglioCanvass.TextFilterEnabled = true;
            btn_annulla.Enabled = false;
            btn_registra.Enabled = false;
            imgok.Visibility = ViewStates.Invisible;
            btnOmaggi.Visibility = ViewStates.Invisible;
            lblminima.Text = "Qtŕ minima";
            this.sFisse = "";
            lblnota.Text = "";
            if ((from ee in this.ls_canvass where ee.ID == GestioneApplicazione.Cl_Ordine.IDCanvass && ee.PROGRESSIVO == GestioneApplicazione.Cl_Ordine.ProgCanvass select ee).Count() > 0)
            {
                // The selected header's Tiposconto is also stored in Cl_Ordine.sTipo_Canvass.
                GestioneApplicazione.Cl_Ordine.sTipo_Canvass = (from ee in this.ls_canvass where ee.ID == GestioneApplicazione.Cl_Ordine.IDCanvass && ee.PROGRESSIVO == GestioneApplicazione.Cl_Ordine.ProgCanvass select ee).First().Tiposconto;
                var valcanvass = GestioneApplicazione.Cl_Ordine.sTipo_Canvass;
                // The gift button appears only for discount types B, K, M, R and A; for other
                // types it stays hidden and the gift list cannot be toggled into view.
                if ((from ee in this.ls_canvass where ee.ID == GestioneApplicazione.Cl_Ordine.IDCanvass && ee.PROGRESSIVO == GestioneApplicazione.Cl_Ordine.ProgCanvass select ee).First().Tiposconto == "B"
                    || (from ee in this.ls_canvass where ee.ID == GestioneApplicazione.Cl_Ordine.IDCanvass && ee.PROGRESSIVO == GestioneApplicazione.Cl_Ordine.ProgCanvass select ee).First().Tiposconto == "K"
                    || (from ee in this.ls_canvass where ee.ID == GestioneApplicazione.Cl_Ordine.IDCanvass && ee.PROGRESSIVO == GestioneApplicazione.Cl_Ordine.ProgCanvass select ee).First().Tiposconto == "M"
                    || (from ee in this.ls_canvass where ee.ID == GestioneApplicazione.Cl_Ordine.IDCanvass && ee.PROGRESSIVO == GestioneApplicazione.Cl_Ordine.ProgCanvass select ee).First().Tiposconto == "R"
                    || (from ee in this.ls_canvass where ee.ID == GestioneApplicazione.Cl_Ordine.IDCanvass && ee.PROGRESSIVO == GestioneApplicazione.Cl_Ordine.ProgCanvass select ee).First().Tiposconto == "A")
                {
                    btnOmaggi.Visibility = ViewStates.Visible;
                }
                lblnota.Text = (from ee in this.ls_canvass where ee.ID == GestioneApplicazione.Cl_Ordine.IDCanvass && ee.PROGRESSIVO == GestioneApplicazione.Cl_Ordine.ProgCanvass select ee).First().NOTA_CANVASS;
                sFisse = (from ee in this.ls_canvass where ee.ID == GestioneApplicazione.Cl_Ordine.IDCanvass && ee.PROGRESSIVO == GestioneApplicazione.Cl_Ordine.ProgCanvass select ee).First().Flag8;

            }

            // Gift lines follow the same pattern as the sales lines: filter, dispose the old
            // adapter, then attach a new one over lista_detoma_canvass.
            MyDatabase.Filtra_DetOmaCanvass();

            if (this.MYListOmaggioCanvass.Adapter != null)
                this.MYListOmaggioCanvass.Adapter.Dispose();
            this.MYListOmaggioCanvass.Adapter = null;
            this.MYListOmaggioCanvass.Adapter = new Cl_Stile_RigaDettaglioCanvass(this, GestioneApplicazione.Cl_Ordine.lista_detoma_canvass);
            MYListOmaggioCanvass.FastScrollEnabled = true;
            MYListOmaggioCanvass.TextFilterEnabled = true;
            var totqta = 0d;
            var totoma = 0d;
            var superatooma = false;
            var smessCanvass = "";
            // Locals shadow the fields again, so this check only drives the indicator colour
            // below.
            var raggiunto = GestioneApplicazione.Cl_Ordine.Verifica_Canvass_Raggiunto(ref totqta, ref totoma, ref superatooma, this.sFisse, ref smessCanvass, false);
            TextView txtSc_txt_dett_canv = FindViewById<TextView>(Resource.Id.txtSc);
            txtSc_txt_dett_canv.Text = "Sc.%";
            // The discount column header becomes "Sc.Euro" if one of the first six sales lines has
            // FlagTiposco "F". The k > 4 test runs after that check, so indices 0 to 5 are
            // examined: at k = 5 the row is tested, then the loop breaks.
            var k = 0;
            if (GestioneApplicazione.Cl_Ordine.lista_det_canvass.Count > 0)
            {
                for (k = 0; k <= GestioneApplicazione.Cl_Ordine.lista_det_canvass.Count - 1; k++)
                {
                    if (GestioneApplicazione.Cl_Ordine.lista_det_canvass[k].FlagTiposco == "F")
                    {
                        txtSc_txt_dett_canv.Text = "Sc.Euro";
                        break;
                    }
                    if (k > 4)
                        break;
                }
            }
            lblminima.Text = "Qtŕ min.";
            lblOrd.Text = "Ord";
            // The indicator is green when the target is reached and red otherwise; when Reset is
            // the caller, it hides the indicator again afterwards.
            imgok.Visibility = ViewStates.Visible;
            if (Convert.ToBoolean(raggiunto) == true)
            {
                imgok.SetBackgroundDrawable(Resources.GetDrawable(Resource.Drawable.agg_verde));
            }
            else
            {
                imgok.SetBackgroundDrawable(Resources.GetDrawable(Resource.Drawable.agg_rosso));
            }
            // Returns the Omaggi toggle to its sales state, so the next tap shows the gifts.
            btnOmaggi.Text = "Omaggi";
            Omaggio = false;
            btn_VenditaFissi.SetBackgroundDrawable(Resources.GetDrawable(Resource.Drawable.btn_normal));
        }
        /// <summary>
        /// Selects a canvass by ID and progressive and reloads its lines. An empty ID picks the
        /// first header; otherwise the matching header is searched, and if none matches nothing is
        /// reloaded, though the buttons are still disabled and the layout is reset. It always ends
        /// with the sales list showing, the gift list collapsed and the indicator hidden.
        /// </summary>
        private void Reset(string ID, string Prog)
        {
            // Clears Cl_Ordine.In_Riepilogo on every selection.
            Cl_Ordine.In_Riepilogo = false;
            btn_annulla.Enabled = false;
            btn_registra.Enabled = false;
            btn_chiudi.Enabled = true;
            imgok.Visibility = ViewStates.Invisible;
            // An empty ID with headers available falls back to the first header, as when OnCreate
            // runs with no previous selection.
            if (ls_canvass.Count > 0 && ID == "")
            {
                GestioneApplicazione.Cl_Ordine.IDCanvass = ls_canvass[0].ID;
                GestioneApplicazione.Cl_Ordine.ProgCanvass = ls_canvass[0].PROGRESSIVO;
                GestioneApplicazione.Cl_Ordine.sTipo_Canvass = ls_canvass[0].Tiposconto;
                this.Seleziona_CanvassD();
            }
            else
            {
                for (int i = 0; i <= ls_canvass.Count - 1; i++)
                {
                    if (ls_canvass[i].ID == ID && ls_canvass[i].PROGRESSIVO == Prog)
                    {
                        GestioneApplicazione.Cl_Ordine.IDCanvass = ls_canvass[i].ID;
                        GestioneApplicazione.Cl_Ordine.ProgCanvass = ls_canvass[i].PROGRESSIVO;
                        GestioneApplicazione.Cl_Ordine.sTipo_Canvass = ls_canvass[i].Tiposconto;
                        this.Seleziona_CanvassD();
                        break;
                    }
                }
            }
            // Restores the sales view after any selection, so a canvass always opens on its sales
            // lines.
            var myview = new LinearLayout.LayoutParams(-1, -1);
            MYListDettaglioCanvass.LayoutParameters = myview;
            var myNewview = new LinearLayout.LayoutParams(0, 0);
            MYListOmaggioCanvass.LayoutParameters = myNewview;
            // Hides the indicator even when Seleziona_CanvassD has just shown it. It reappears
            // only after a quantity is confirmed, or when register finds the target not reached.
            imgok.Visibility = ViewStates.Invisible;
            imgok.SetBackgroundDrawable(Resources.GetDrawable(Resource.Drawable.agg_rosso));
        }
        /// <summary>
        /// Inserts a keypad character into edtquantita at the current selection, normalises the
        /// number, and enables register and cancel.
        /// </summary>
        private void Key_Edit(string ss)
        {
            int selectionCursor;
            int position;
            if (this.edtquantita != null)
            {
                // selectionCursor is the number of characters after the selection; with "1234" and
                // a selection from 1 to 3 it is 4 - 3 = 1.
                selectionCursor = this.edtquantita.Length() - this.edtquantita.SelectionEnd;
                if (selectionCursor < 0)
                    selectionCursor = 0;
                position = this.edtquantita.SelectionStart;
                if (position < 0)
                    position = 0;
                // A caret at position 0 appends instead of inserting at the front. Otherwise the
                // selection is replaced: "1234" with a selection from 1 to 3 and key "9" gives "1"
                // + "9" + "4" = "194".
                if (this.edtquantita.SelectionStart == 0 && this.edtquantita.SelectionEnd == 0)
                {
                    this.edtquantita.Text = this.edtquantita.Text + ss;
                }
                else
                {
                    this.edtquantita.Text = this.edtquantita.Text.Substring(0, position) + ss + this.edtquantita.Text.Substring(this.edtquantita.SelectionEnd, selectionCursor);
                }
                // A comma is left as typed so that a decimal part can follow; any other key
                // reparses the text. If the text does not parse, the buttons are still enabled and
                // the raw text is kept.
                if (ss != ",")
                {
                    var num = 0d;
                    try
                    {
                        num = Convert.ToDouble(this.edtquantita.Text);
                    }
                    catch { Abilita_Bottoni(true); return; }
                    // Reformats with at most two decimals, which drops leading and trailing zeros:
                    // "007" becomes "7". When the "0" just typed is the single digit after the
                    // comma, the "0.0" format keeps it, so under a comma-decimal culture "1,0" is
                    // not turned back into "1" before the next digit.
                    this.edtquantita.Text = string.Format(ss == "0" && this.edtquantita.Text.IndexOf(",") == this.edtquantita.Text.Length - 2 ? "{0:0.0}" : "{0:0.##}", num);
                }
                Abilita_Bottoni(true);
            }
        }
        /// <summary>
        /// Builds each dialog id the first time ShowDialog asks for it; the activity then reuses
        /// that instance, so values read here, such as qta and smessCanvass, are captured only at
        /// creation unless the dialog is removed. Unknown ids return null.
        /// </summary>
        protected override Dialog OnCreateDialog(int id)
        {
            switch (id)
            {
                // Numeric keypad for a line quantity. The inflated view is stored in
                // text_entry_tastiera and edtquantita, which the list click handlers and
                // OkConfermaQuantita use afterwards.
                case 502:
                    dialog_canvass = null;
                    LayoutInflater factoryEd = LayoutInflater.From(this);
                    text_entry_tastiera = null;
                    text_entry_tastiera = factoryEd.Inflate(Resource.Layout.DialogNumEdit, null);
                    var dialog = new AlertDialog.Builder(this);

                    dialog.SetIcon(Resource.Drawable.icon);
                    dialog.SetTitle("Quantita'");
                    dialog.SetView(text_entry_tastiera);
                    // Conferma sits in the negative slot and Annulla in the positive one; only the
                    // Conferma handler stores the quantity.
                    dialog.SetNegativeButton("Conferma", OkConfermaQuantita);
                    dialog.SetPositiveButton("Annulla", CancelClicked);
                    edtquantita = text_entry_tastiera.FindViewById<EditText>(Resource.Id.edit_numericoE);

                    // A zero quantity starts with an empty box, so the first key is not appended
                    // to a leading 0.
                    if (this.qta == 0)
                        edtquantita.Text = "";
                    else
                        edtquantita.Text = this.qta.ToString();

                    Button btnnum_0 = text_entry_tastiera.FindViewById<Button>(Resource.Id.Button_num_0);
                    Button btnnum_1 = text_entry_tastiera.FindViewById<Button>(Resource.Id.Button_num_1);
                    Button btnnum_2 = text_entry_tastiera.FindViewById<Button>(Resource.Id.Button_num_2);
                    Button btnnum_3 = text_entry_tastiera.FindViewById<Button>(Resource.Id.Button_num_3);
                    Button btnnum_4 = text_entry_tastiera.FindViewById<Button>(Resource.Id.Button_num_4);
                    Button btnnum_5 = text_entry_tastiera.FindViewById<Button>(Resource.Id.Button_num_5);
                    Button btnnum_6 = text_entry_tastiera.FindViewById<Button>(Resource.Id.Button_num_6);
                    Button btnnum_7 = text_entry_tastiera.FindViewById<Button>(Resource.Id.Button_num_7);
                    Button btnnum_8 = text_entry_tastiera.FindViewById<Button>(Resource.Id.Button_num_8);
                    Button btnnum_9 = text_entry_tastiera.FindViewById<Button>(Resource.Id.Button_num_9);

                    Button btnnumCanc = text_entry_tastiera.FindViewById<Button>(Resource.Id.Button_numCanc);
                    Button btnnumDel = text_entry_tastiera.FindViewById<Button>(Resource.Id.Button_numDel);
                    // With the whole text selected on first display, the first digit replaces it:
                    // Key_Edit sees a selection from 0 to the length and writes only the new key.
                    edtquantita.SelectAll();

                    // Each digit key passes its own trimmed label to Key_Edit, so the key labels
                    // must be the digits themselves for the parse to work.
                    btnnum_0.Click += (object b, EventArgs c) =>
                    {
                        this.Key_Edit(btnnum_0.Text.Trim());
                    };

                    btnnum_1.Click += (object b, EventArgs c) =>
                    {
                        this.Key_Edit(btnnum_1.Text.Trim());
                    };

                    btnnum_2.Click += (object b, EventArgs c) =>
                    {
                        this.Key_Edit(btnnum_2.Text.Trim());
                    };

                    btnnum_3.Click += (object b, EventArgs c) =>
                    {
                        this.Key_Edit(btnnum_3.Text.Trim());
                    };

                    btnnum_4.Click += (object b, EventArgs c) =>
                    {
                        this.Key_Edit(btnnum_4.Text.Trim());
                    };

                    btnnum_5.Click += (object b, EventArgs c) =>
                    {
                        this.Key_Edit(btnnum_5.Text.Trim());
                    };

                    btnnum_6.Click += (object b, EventArgs c) =>
                    {
                        this.Key_Edit(btnnum_6.Text.Trim());
                    };

                    btnnum_7.Click += (object b, EventArgs c) =>
                    {
                        this.Key_Edit(btnnum_7.Text.Trim());
                    };

                    btnnum_8.Click += (object b, EventArgs c) =>
                    {
                        this.Key_Edit(btnnum_8.Text.Trim());
                    };

                    btnnum_9.Click += (object b, EventArgs c) =>
                    {
                        this.Key_Edit(btnnum_9.Text.Trim());
                    };

                    // Canc sets the box to "0"; the quantity is stored only when Conferma is
                    // pressed.
                    btnnumCanc.Click += (object b, EventArgs c) =>
                    {
                        if (this.edtquantita != null)
                        {
                            this.edtquantita.Text = "0";

                        }
                    };

                    return dialog.Create();
                // Cancel confirmation; Conferma calls Annulla_Canvass.
                case 503:
                    var dialogD = new AlertDialog.Builder(this);
                    dialogD.SetIcon(Resource.Drawable.logitron);
                    dialogD.SetTitle("Confermi l'annullamento del canvass?");
                    dialogD.SetNeutralButton("Conferma", Annulla_Canvass);
                    dialogD.SetPositiveButton("Annulla", CancelClicked); ;
                    return dialogD.Create();
                // Register confirmation, shown only when the register click finds the target
                // reached.
                case 501:
                    var dialogE = new AlertDialog.Builder(this);
                    dialogE.SetIcon(Resource.Drawable.logitron);
                    dialogE.SetTitle("Confermi la registrazione del canvass?");
                    dialogE.SetNeutralButton("Registra", Registra_Canvass);
                    dialogE.SetPositiveButton("Annulla", CancelClicked); ;
                    return dialogE.Create();
                // Close confirmation; Conferma finishes the activity.
                case 111:
                    var dialogA = new AlertDialog.Builder(this);
                    dialogA.SetIcon(Resource.Drawable.logitron);
                    dialogA.SetTitle("Confermi la chiusura dei canvass?");
                    dialogA.SetNeutralButton("Conferma", OkChiudiCanvass);
                    dialogA.SetPositiveButton("Annulla", CancelClicked); ;
                    return dialogA.Create();
                // Shows the Verifica_Canvass_Raggiunto message as the title; the register click
                // removes this dialog before each show, so the title is current.
                case 500:
                    var dialog1 = new AlertDialog.Builder(this);
                    dialog1.SetIcon(Resource.Drawable.logitron);
                    dialog1.SetTitle(smessCanvass);
                    dialog1.SetPositiveButton("Chiudi", CancelClicked); ;
                    return dialog1.Create();
                // Warning shown by Verifica_chiuso; its only button just dismisses it.
                case 1:
                    var dialog2 = new AlertDialog.Builder(this);
                    dialog2.SetIcon(Resource.Drawable.logitron);
                    dialog2.SetTitle("Attenzione , registrare o annullare le modifiche al canvass");
                    dialog2.SetNeutralButton("Conferma", CancelClicked); ;

                    return dialog2.Create();

                // Clear confirmation; Si calls OkAzzeraCanvass.
                case 600:
                    var dialog3 = new AlertDialog.Builder(this);
                    dialog3.SetIcon(Resource.Drawable.logitron);
                    dialog3.SetTitle("Attenzione , tutti i prodotti inseriti nel canvass verranno rimossi dall'ordine.Confermi?");
                    dialog3.SetNeutralButton("Si", OkAzzeraCanvass);
                    dialog3.SetPositiveButton("No", CancelClicked);

                    return dialog3.Create();
            }
            return null;
        }
        /// <summary>
        /// Reloads the current canvass through Reset, which reruns the Filtra calls in
        /// Seleziona_CanvassD and rebuilds both lists from the Cl_Ordine data, then leaves register
        /// and cancel disabled.
        /// </summary>
        private void Annulla_Canvass(object sender, DialogClickEventArgs e)
        {
            Reset(GestioneApplicazione.Cl_Ordine.IDCanvass, GestioneApplicazione.Cl_Ordine.ProgCanvass);
            Abilita_Bottoni(false);
        }
        /// <summary>
        /// Lets Cl_Ordine.Azzera_Canvass clear the canvass, hides the tick on the header row if
        /// that row is on screen (myView_Testata_Canvass is null otherwise), then reloads the
        /// selection.
        /// </summary>
        private void OkAzzeraCanvass(object sender, DialogClickEventArgs e)
        {

            GestioneApplicazione.Cl_Ordine.Azzera_Canvass();
            if (GestioneApplicazione.Cl_Ordine.myView_Testata_Canvass != null)
            {
                var img_cross_up = GestioneApplicazione.Cl_Ordine.myView_Testata_Canvass.FindViewById<ImageView>(Resource.Id.CANVASSM_Ok);
                img_cross_up.Visibility = ViewStates.Invisible;
            }
            Reset(GestioneApplicazione.Cl_Ordine.IDCanvass, GestioneApplicazione.Cl_Ordine.ProgCanvass);
            Abilita_Bottoni(false);
        }
        /// <summary>
        /// Hands registration to Cl_Ordine.Registra_Canvass, marks the matching header in
        /// ls_canvass with Ok = "S", and reloads it through Reset.
        /// </summary>
        private void Registra_Canvass(object sender, DialogClickEventArgs e)
        {
            GestioneApplicazione.Cl_Ordine.Registra_Canvass();
            if ((from rr in this.ls_canvass where rr.ID == GestioneApplicazione.Cl_Ordine.IDCanvass && rr.PROGRESSIVO == GestioneApplicazione.Cl_Ordine.ProgCanvass select rr).Count() > 0)
            {
                (from rr in this.ls_canvass where rr.ID == GestioneApplicazione.Cl_Ordine.IDCanvass && rr.PROGRESSIVO == GestioneApplicazione.Cl_Ordine.ProgCanvass select rr).First().Ok = "S";
            }
            Reset(GestioneApplicazione.Cl_Ordine.IDCanvass, GestioneApplicazione.Cl_Ordine.ProgCanvass);
            Abilita_Bottoni(false);
        }
        private void OkChiudiCanvass(object sender, DialogClickEventArgs e)
        {
            this.Finish();
        }
        /// <summary>
        /// Shared no-op for buttons that only dismiss their dialog.
        /// </summary>
        private void CancelClicked(object sender, DialogClickEventArgs e)
        {
        }
        /// <summary>
        /// Stores the keypad value in qtaord of the tapped line, in the gift list when Omaggio is
        /// set and in the sales list otherwise. It then updates that row on screen and repeats the
        /// target check.
        /// </summary>
        private void OkConfermaQuantita(object sender, DialogClickEventArgs e)
        {
            if (this.Omaggio == true)
            {
                GestioneApplicazione.Cl_Ordine.lista_detoma_canvass[position_riga].qtaord = 0;
                try
                {
                   GestioneApplicazione.Cl_Ordine.lista_detoma_canvass[position_riga].qtaord = Convert.ToDouble(this.edtquantita.Text);
                }
                catch { }
                // Only a row currently on screen is rewritten, since GetChildAt returns null for a
                // row scrolled away. The quantity is shown with no decimals even when qtaord holds
                // a fraction.
                int firstListItem = this.MYListOmaggioCanvass.FirstVisiblePosition;
                View myrow = this.MYListOmaggioCanvass.GetChildAt(position_riga - firstListItem);

                if (myrow != null)
                {
                    TextView qtaart = myrow.FindViewById<TextView>(Resource.Id.DQTA);
                    qtaart.Text = string.Format("{0:f0}", GestioneApplicazione.Cl_Ordine.lista_detoma_canvass[position_riga].qtaord);
                }
            }
            else
            {
                GestioneApplicazione.Cl_Ordine.lista_det_canvass[position_riga].qtaord = 0;
                try
                {
                    GestioneApplicazione.Cl_Ordine.lista_det_canvass[position_riga].qtaord = Convert.ToDouble(this.edtquantita.Text);
                }
                catch { }
                int firstListItem = this.MYListDettaglioCanvass.FirstVisiblePosition;
                View myrow = this.MYListDettaglioCanvass.GetChildAt(position_riga - firstListItem);

                if (myrow != null)
                {
                    TextView qtaart = myrow.FindViewById<TextView>(Resource.Id.DQTA);
                    qtaart.Text = string.Format("{0:f0}", GestioneApplicazione.Cl_Ordine.lista_det_canvass[position_riga].qtaord);
                }

            }
            this.totqta = 0;
            this.totoma = 0;
            this.superatooma = false;
            // This check writes the fields and passes Omaggio as the last argument, where the
            // register click passes true and Seleziona_CanvassD passes false.
            this.raggiunto = GestioneApplicazione.Cl_Ordine.Verifica_Canvass_Raggiunto(ref totqta, ref totoma, ref superatooma, this.sFisse, ref smessCanvass, this.Omaggio);

            // The indicator turns green when the target is reached and red otherwise; register and
            // cancel keep the state Key_Edit gave them.
            imgok.Visibility = ViewStates.Visible;
            imgok.SetBackgroundDrawable(Resources.GetDrawable(Resource.Drawable.agg_rosso));
            if (Convert.ToBoolean(raggiunto) == false)
            {
                imgok.Visibility = ViewStates.Visible;
                imgok.SetBackgroundDrawable(Resources.GetDrawable(Resource.Drawable.agg_rosso));
            }
            else
            {
                imgok.Visibility = ViewStates.Visible;
                imgok.SetBackgroundDrawable(Resources.GetDrawable(Resource.Drawable.agg_verde));
            }

        }
    }
}
