/*
 * Binds data to the rows of three Android list adapters and defines the plain row classes they and
 * other code fill in. cl_Riga_Dettaglio_Questionari draws one questionnaire question per row and
 * sends user input to the hosting Questionari activity. cl_Riga_Elenco_Clienti draws customer rows
 * and starts either the Questionari activity or a map view from them. cl_Riga_Elenco_FatOrd draws
 * invoice and order rows. Click handlers are attached only when a row view is first inflated, so
 * they read their data from the row's text views when clicked, and GetView must rewrite those
 * views for every position because Android recycles rows. Display choices come from static flags
 * on Cl_Applicazione.
 */
using System;
using System.Collections.Generic;

using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Android.Graphics;
using IxteNia.GestioneApplicazione;
using Android.Content.Res;
using Android.Views.InputMethods;

namespace IxteNia.DefinizioneTipi
{
    //gestione dati dowdtable della lista risposte questionari
    class cl_Riga_Dettaglio_Questionari : ArrayAdapter<TableItem_RigheQuestionari>
    {
        /// <summary>
        /// The activity that inflates the rows. The handlers cast it with 'as' to Questionari, so
        /// with any other activity the cast gives null and a click throws.
        /// </summary>
        Activity context;

        /// <summary>
        /// Guard for the checkbox handler: while false, CheckedChange events are not sent on. There
        /// is one field for the whole adapter, so it covers every row and is only lowered around
        /// the code that sets the box.
        /// </summary>
        bool nochecked;

        /// <summary>
        /// The SimpleListItem1 layout handed to the base class is not used for drawing, because
        /// GetView always inflates its own row layout.
        /// </summary>
        public cl_Riga_Dettaglio_Questionari(Activity context, IList<TableItem_RigheQuestionari> objects)
            : base(context, Android.Resource.Layout.SimpleListItem1, objects)
        {
            this.context = context;
        }

        /// <summary>
        /// Binds one question: inflates and wires a new row only when there is none to reuse, then
        /// fills the icons and text fields, hides every answer control, and shows the single
        /// control that matches the question's type code.
        /// </summary>
        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            // Starts true so that a user toggling a checkbox later is passed on to
            // Setta_risposta_checked.
            nochecked = true;

            // Handlers are attached here only once per inflated view and stay with it when it is
            // reused. Each one reads the question code from rpdetquest_codicedom at click time,
            // and GetView rewrites that field for every position, so a click always acts on the
            // question the row is showing now.
            if (convertView == null)
            {
                // Inflated with a null parent, so the layout's root layout attributes are not
                // applied against the ListView.
                convertView = context.LayoutInflater.Inflate(Resource.Layout.riga_dett_questionario, null);

                 //Click on 'Textbox risposte testuali'
                convertView.FindViewById <TextView>(Resource .Id .rpdetquest_rtesto ).Click += delegate (object b, EventArgs c) { (context as Questionari).Setta_risposta_testo(convertView, convertView.FindViewById<TextView>(Resource .Id .rpdetquest_codicedom ).Text, convertView.FindViewById<TextView>(Resource.Id.rpdetquest_rtesto)); };

                //Click on foto!
                convertView.FindViewById<ImageView >(Resource .Id .photo).Click += delegate (object sender, EventArgs e)
                {
                };

                //Click on 'Textbox risposte numeriche'
                convertView.FindViewById<TextView>(Resource.Id.rpdetquest_rnumero).Click += delegate (object sender, EventArgs e) { (context as Questionari).Setta_risposta_numero(convertView, convertView.FindViewById<TextView>(Resource.Id.rpdetquest_codicedom).Text, convertView.FindViewById<TextView>(Resource.Id.rpdetquest_rnumero)); };

                //Click on checkbox!
                convertView.FindViewById<CheckBox>(Resource .Id.checkr).CheckedChange += delegate (object sender, CompoundButton.CheckedChangeEventArgs e)
                {
                    // CheckedChange also fires when GetView sets Checked from code. The flag is
                    // false during that window, so only changes made by the user save an answer.
                    if (nochecked)
                    {
                        (context as Questionari).Setta_risposta_checked(convertView, convertView.FindViewById<TextView>(Resource .Id .rpdetquest_codicedom).Text, convertView.FindViewById<CheckBox>(Resource.Id.checkr).Checked);
                    }
                };

                //Click on Bottone varie (esempio 'Seleziona Destinazione dana da riga')
                convertView.FindViewById<Button>(Resource.Id.button1).Click += delegate (object sender, EventArgs e) { (context as Questionari).Setta_Risposta_Tabellare(convertView, convertView.FindViewById<TextView>(Resource.Id.rpdetquest_codicedom).Text, convertView.FindViewById<TextView>(Resource.Id.rpdetquest_coddom).Text); };
            }

            // The question row for this position, taken from the list given to the constructor.
            var q = base.GetItem(position);

            //Immagine domanda obbligatoria, risposta inserita
            convertView.FindViewById<ImageView>(Resource.Id.imgquestionario).SetImageResource(Resource.Drawable.iconq_empty);
            // Icon priority: answered beats mandatory, and mandatory beats empty. For example,
            // HA_RISPOSTO true with OBBLIGATORIA "S" shows iconq_fatto. Mandatory shows only when
            // the question is unanswered.
            if (q.HA_RISPOSTO == true)
            {
                convertView.FindViewById<ImageView>(Resource.Id.imgquestionario).SetImageResource(Resource.Drawable.iconq_fatto);
            }
            else if (q.OBBLIGATORIA == "S")
            {
                convertView.FindViewById<ImageView>(Resource.Id.imgquestionario).SetImageResource(Resource.Drawable.iconq_obbl);
            }

            //Domanda con risposta
            convertView.FindViewById<TextView>(Resource.Id.rpdetquest_ha_risp).Text = "";
            // The "answered" state is also written as text, "S" or empty. It is reset first
            // because a reused view may still hold the previous row's value.
            if (q.HA_RISPOSTO == true)
            {
                convertView.FindViewById<TextView>(Resource.Id.rpdetquest_ha_risp).Text = "S";
            }

            //Testo della domanda
            convertView.FindViewById<TextView>(Resource.Id.rpdetquest_desc).Text = q.DESCRIZIONE;

            //Testo delle notelel risposte
            convertView.FindViewById<TextView>(Resource.Id.rpdetquest_not).Text = q.NOTA;

            //tipologia domanda
            convertView.FindViewById<TextView>(Resource.Id.rpdetquest_tpolo).Text = q.TIPOLOGIA;

            //codice questionario
            convertView.FindViewById<TextView>(Resource.Id.rpdetquest_codq).Text = q.CODICE_QUESTIONARIO;

            //codice domanda
            convertView.FindViewById<TextView>(Resource.Id.rpdetquest_codicedom).Text = q.CODICE_DOMANDA;

            //posizione domanda
            convertView.FindViewById<TextView>(Resource.Id.rpdetquest_ordine ).Text  = q.POSIZIONE;

            //segnalatore risposta next action
            convertView.FindViewById<TextView>(Resource.Id.rpdetquest_visualizza_nextaction).Text = "N";

            // Stores the next-action flag as "S" or "N" text in the row, after the default "N"
            // written above.
            if (q.VISUALIZZA_NEXTACTION)
            {
                convertView.FindViewById<TextView>(Resource.Id.rpdetquest_visualizza_nextaction).Text = "S";
            }

            //Risposta testuale
            convertView.FindViewById<TextView>(Resource.Id.rpdetquest_rtesto).Text = q.Testo_Risposta;

            //Risposta numerica
            convertView.FindViewById<TextView>(Resource.Id.rpdetquest_rnumero).Text = q.Numero_Risposta.ToString();

            //Risposta codifica
            convertView.FindViewById<TextView>(Resource.Id.rpdetquest_coddom).Text = q.CODICE_RISPOSTA;

            //Risposta codifica peso domanda
            convertView.FindViewById<TextView>(Resource.Id.rpdetquest_peso).Text = q.peso.ToString();

            //Risposta codifica peso calcolato domanda
            convertView.FindViewById<TextView>(Resource.Id.rpdetquest_pesocalcolato).Text = q.peso_calcolato.ToString();

            //Risposta codifica peso risposta
            convertView.FindViewById<TextView>(Resource.Id.rpdetquest_pesorisposta).Text = q.peso_risposta.ToString();

            //Immagine riga riporto
            convertView.FindViewById<TextView>(Resource.Id.rpdetquest_risp).Visibility = ViewStates.Invisible;

            //definizione layoutparameter delle textbox
            var param = convertView.FindViewById<TextView>(Resource.Id.rpdetquest_rtesto).LayoutParameters;
            // These are references to the views' own layout parameter objects, so changing Width
            // below changes those views directly.
            var param1 = convertView.FindViewById<TextView>(Resource.Id.rpdetquest_rnumero).LayoutParameters;
            var param2 = convertView.FindViewById<CheckBox>(Resource.Id.checkr).LayoutParameters;
            var param3 = convertView.FindViewById<Button>(Resource.Id.button1).LayoutParameters;

            //scondidio tutte i componenti di risposta
            convertView.FindViewById<TextView>(Resource.Id.rpdetquest_rtesto).Visibility = ViewStates.Invisible;
            convertView.FindViewById<TextView>(Resource.Id.rpdetquest_rnumero).Visibility = ViewStates.Invisible;
            convertView.FindViewById<CheckBox>(Resource.Id.checkr).Visibility = ViewStates.Invisible;
            convertView.FindViewById<Button>(Resource.Id.button1).Visibility = ViewStates.Invisible;
            // Every answer control is hidden and set to zero width before one is shown. Invisible
            // views still take up space, hence the zero width, and without this reset a reused row
            // would keep the control of the question type it showed before.
            param.Width = 0;
            param1.Width = 0;
            param2.Width = 0;
            param3.Width = 0;

            //Seleziona la controparte di risposta giusta (Checkbox, textbox, scelta multipla, select singola)
            if (convertView.FindViewById<TextView>(Resource.Id.rpdetquest_tpolo).Text == "B")
            {
                // The type is read back from rpdetquest_tpolo, just filled from q.TIPOLOGIA. "B"
                // is a yes/no question: only the checkbox is shown, at 250 wide.
                convertView.FindViewById<ImageView>(Resource.Id.photo).SetImageResource(Resource.Drawable.iconq_bool);
                convertView.FindViewById<CheckBox>(Resource.Id.checkr).Visibility = ViewStates.Visible;
                param2.Width = 250;

                convertView.FindViewById<Button>(Resource.Id.button1).Text = "Seleziona";

                // The guard is lowered so that clearing the box and then ticking it when
                // Bool_Risposta is true does not count as a user answer. Clearing first keeps a
                // reused checkbox from showing another row's tick.
                nochecked = false;
                convertView.FindViewById<CheckBox>(Resource.Id.checkr).Checked = false;
                if (q.Bool_Risposta)
                    convertView.FindViewById<CheckBox>(Resource.Id.checkr).Checked = true;
                // Raised again so that later taps by the user reach Setta_risposta_checked.
                nochecked = true;
            }
            else if (convertView.FindViewById<TextView>(Resource.Id.rpdetquest_tpolo).Text == "S")
            {
                // "S" is a free text answer: only the text field is shown, at 250 wide.
                convertView.FindViewById<ImageView>(Resource.Id.photo).SetImageResource(Resource.Drawable.iconq_text);
                convertView.FindViewById<TextView>(Resource.Id.rpdetquest_rtesto).Visibility = ViewStates.Visible;
                convertView.FindViewById<Button>(Resource.Id.button1).Text = "Seleziona";

                param.Width = 250;
            }
            else if (convertView.FindViewById<TextView>(Resource.Id.rpdetquest_tpolo).Text == "N")
            {
                // "N" is a numeric answer: only the number field is shown, at 250 wide.
                convertView.FindViewById<ImageView>(Resource.Id.photo).SetImageResource(Resource.Drawable.iconq_numero);
                convertView.FindViewById<TextView>(Resource.Id.rpdetquest_rnumero).Visibility = ViewStates.Visible;
                convertView.FindViewById<Button>(Resource.Id.button1).Text = "Seleziona";

                param1.Width = 250;
            }
            else if (convertView.FindViewById<TextView>(Resource.Id.rpdetquest_tpolo).Text == "T")
            {
                // "T" is a choice from a table: only the button is shown, and its click passes the
                // question code and the answer code from rpdetquest_coddom.
                convertView.FindViewById<ImageView>(Resource.Id.photo).SetImageResource(Resource.Drawable.iconq_table);
                convertView.FindViewById<Button>(Resource.Id.button1).Visibility = ViewStates.Visible;
                param3.Width = 250;

                // The button caption shows the chosen answer text when one has been saved and is
                // not empty. Otherwise it shows the "Seleziona" prompt, which also clears a
                // caption left on a reused row.
                if (q.HA_RISPOSTO == true && q.Testo_Risposta != "")
                {
                    convertView.FindViewById<Button>(Resource.Id.button1).Text = q.Testo_Risposta;
                }
                else
                {
                    convertView.FindViewById<Button>(Resource.Id.button1).Text = "Seleziona";
                }
                
            }
            else if (convertView.FindViewById<TextView>(Resource.Id.rpdetquest_tpolo).Text == "F")
            {
                // "F" changes only the photo icon. No answer control is made visible, so all four
                // stay hidden at zero width. The photo click handler is empty.
                convertView.FindViewById<ImageView>(Resource.Id.photo).SetImageResource(Resource.Drawable.iconq_photo);
            }

            //Forza il refresh delle 'componenti d risposta'
            convertView.FindViewById<TextView>(Resource.Id.rpdetquest_rtesto).RefreshDrawableState();
            convertView.FindViewById<TextView>(Resource.Id.rpdetquest_rnumero).RefreshDrawableState();
            convertView.FindViewById<CheckBox>(Resource.Id.checkr).RefreshDrawableState();
            convertView.FindViewById<Button>(Resource.Id.button1).RefreshDrawableState();

            //Restituisce la 'Riga domanda Questionario'
            return convertView;
        }
    }

    //Creazione tipo tabella di memoria per l'elenco dei clienti in lista
    public class TableItem_Cliente
    {
        /// <summary>
        /// Holds one row of the customer list that cl_Riga_Elenco_Clienti draws. Empty strings in
        /// Fatturazione and RagioneSociale2 mean there is nothing to show for them.
        /// </summary>
        public string RagioneSociale1 { get; set; }
        public string RagioneSociale2 { get; set; }
        public string AltriDatiClienti { get; set; }
        public string Icon_scaduto_name { get; set; }
        public string Icon_fuorifido_name { get; set; }
        public string CodiceCliente { get; set; }
        public string Icon_ordini_name { get; set; }

        /// <summary>
        /// Drawable resource ids, passed as they are to SetImageResource for the overdue and
        /// credit-limit icons.
        /// </summary>
        public int Icon_scaduto_Res { get; set; }
        public int Icon_fuorifido_Res { get; set; }
        /// <summary>
        /// Both coordinates are written into the row as text and parsed back when the row is
        /// clicked. A coord_x of 0 shows the "no coordinates" route icon.
        /// </summary>
        public double coord_x { get; set; }
        public double coord_y { get; set; }
        public string Questionario_Obbl { get; set; }
        public string Questionario_ok { get; set; }
        /// <summary>
        /// Shown as the number next to the questionnaire icon, which is only visible when
        /// questionnaire handling is on.
        /// </summary>
        public int ireport { get; set; }
        /// <summary>
        /// Drawable resource id for the questionnaire icon in the row.
        /// </summary>
        public int Icon_Questionario_Obbl { get; set; }
        public int Icon_Questionario_ok { get; set; }
        public string Agente { get; set; }
        public string Stato { get; set; }
        /// <summary>
        /// Only the value "2" shows the distributor icon, and only when distributor handling is on.
        /// </summary>
        public string Ord_distr { get; set; }
        public string Indirizzo { get; set; }
        public string Localita { get; set; }
        public string CodiceFatturazione { get; set; }

        /// <summary>
        /// When not empty it is shown as "Fatt: " plus this value on the third line of the row.
        /// </summary>
        public string Fatturazione { get; set; }

        public string FLAGGESTISCEFIDO { get; set; }

        public string FLAGTIPOFIDO { get; set; }

        /// <summary>
        /// "S" shows the receipt icon, but only when Cl_Applicazione.Watt_Desktop is true.
        /// </summary>
        public string FLAGSCONTRINO { get; set; }
        /// <summary>
        /// NDOC is shown as the number of delivery notes to deliver. When NDOCDONE equals it, the
        /// count turns dark green.
        /// </summary>
        public int NDOC { get; set; }
        public int NDOCDONE { get; set; }
    }

    /// <summary>
    /// Plain holder for a destination's name, codes and address, with no behaviour.
    /// </summary>
    public class TableItem_Destinazione
    {
        public string RagioneSociale1 { get; set; }
        public string CodiceCliente { get; set; }
        public string Codice { get; set; }
        public string Indirizzo { get; set; }
        public string Localita { get; set; }
    }

    /// <summary>
    /// Plain holder for one delivery note entry. Selezionato carries a selection state together
    /// with the note and order numbers.
    /// </summary>
    public class TableItem_ElencoDDT
    {
        public string Numero_DDT { get; set; }
        public int irow { get; set; }
        public DateTime Data_DDT { get; set; }
        public string Numero_Ordine { get; set; }
        public bool Selezionato { get; set; }
    }

    //Gestione riga cliente
    class cl_Riga_Elenco_Clienti : ArrayAdapter<TableItem_Cliente>
    {
        /// <summary>
        /// The activity used to inflate rows, to start new activities and as the Intent's context.
        /// </summary>
        Activity context;

        public cl_Riga_Elenco_Clienti(Activity context, IList<TableItem_Cliente> objects)
            : base(context, Android.Resource.Layout.SimpleListItem1, objects)
        {
            this.context = context;
        }

        /// <summary>
        /// Binds one customer row: picks the layout and wires handlers only on a fresh inflate,
        /// then sets the panel weights, texts and icons from the customer and from the global
        /// feature flags.
        /// </summary>
        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            //Crea una riga diversa a seconda che sia orizzontal che verticale
            if (convertView == null)
            {
                // The vertical or horizontal layout is chosen only at inflate time. A reused view
                // keeps the layout it was first built with.
                if (GestioneApplicazione.Cl_Applicazione.Layout_Vertical == true)
                {
                    convertView = context.LayoutInflater.Inflate(Resource.Layout.riga_elenco_clienti_vertical, null);
                }
                else {
                    convertView = context.LayoutInflater.Inflate(Resource.Layout.riga_elenco_clienti, null);
                }

                //Click su riga cliente
                convertView.FindViewById<ImageView>(Resource.Id.iconr).Click += delegate (object b, EventArgs c) {
                    // Opens the questionnaire screen for the customer the row is showing now. It
                    // stores the row view and the selected index in static fields on
                    // Cl_Applicazione.
                    Intent _newActivity = new Intent(context, typeof(Questionari));
                    GestioneApplicazione.Cl_Applicazione.view_cliente = convertView;
                    // The Tag holds the row position, which GetView rewrites on every bind, so
                    // this index always matches the shown customer.
                    GestioneApplicazione.Cl_Applicazione._Index_cli_selected = (int)convertView.FindViewById<ImageView>(Resource.Id.iconr).Tag;

                    // The coordinates are zeroed before parsing, so text that is not a number
                    // leaves 0. If only the second parse fails, x keeps its value and y stays 0.
                    // The text was written with double.ToString in the same culture, so it parses
                    // back the same way.
                    GestioneApplicazione.Cl_Cliente.coord_x = 0;
                    GestioneApplicazione.Cl_Cliente.coord_y = 0;
                    try
                    {
                        GestioneApplicazione.Cl_Cliente.coord_x = Convert.ToDouble(convertView.FindViewById<TextView>(Resource.Id.ritemcoord_x).Text);
                        GestioneApplicazione.Cl_Cliente.coord_y = Convert.ToDouble(convertView.FindViewById<TextView>(Resource.Id.ritemcoord_y).Text);
                    }
                    catch { }

                    // "codice" gets the plain customer code. "RagioneSociale" and "Agente" both
                    // get the ritemragsoc text, which holds "code - name". "Nuovo" gets the
                    // customer's Stato from ritemcodstapc.
                    _newActivity.PutExtra("codice", convertView.FindViewById<TextView>(Resource.Id.ritemcoccli).Text);
                    _newActivity.PutExtra("RagioneSociale", convertView.FindViewById<TextView>(Resource.Id.ritemragsoc).Text);
                    _newActivity.PutExtra("Agente", convertView.FindViewById<TextView>(Resource.Id.ritemragsoc).Text);

                    _newActivity.PutExtra("Nuovo", convertView.FindViewById<TextView>(Resource.Id.ritemcodstapc).Text);

                    context.StartActivity(_newActivity);
                };
                //Click su indirizzo per navigarel
                convertView.FindViewById<ImageView>(Resource.Id.icongplaces).Click += delegate (object sender, EventArgs e) {
                    //Copre nel navigante l'indirizzo
                    string indirizzo = convertView.FindViewById<TextView>(Resource.Id.ritemindirizzo).Text.Replace(" ", "+").Replace("/", "") + ",+" + convertView.FindViewById<TextView>(Resource.Id.ritemlocalita).Text;
                    //Lancia il browser com l'indizzo compilato

                    Intent i = new Intent(Intent.ActionView, Android.Net.Uri.Parse(GestioneApplicazione.Cl_Applicazione._googleMaps + indirizzo));
                    // The address is built from ritemindirizzo with spaces turned into '+' and
                    // slashes removed, then ",+" and the locality are added and the result is put
                    // after the _googleMaps prefix. For example, "Via Roma 5/A" and "Milano" give
                    // "Via+Roma+5A,+Milano". Spaces in the locality are left as they are.
                    // ActionView lets the system choose the app that opens it.
                    context.StartActivity(i);
                };
                // Saves the default text colours of the delivery count in its Tag once per
                // inflated view, so later binds can restore them after a row was painted dark
                // green.
                convertView.FindViewById<TextView>(Resource.Id.nconsegne).Tag = convertView.FindViewById<TextView>(Resource.Id.nconsegne).TextColors;
            }

            var p = base.GetItem(position);
            // Rewritten on every bind so the questionnaire click handler reads the current
            // position.
            convertView.FindViewById<ImageView>(Resource.Id.iconr).Tag = position;

            RelativeLayout r1 = convertView.FindViewById<RelativeLayout>(Resource.Id.leftd);
            RelativeLayout r2 = convertView.FindViewById<RelativeLayout>(Resource.Id.rightd);
            LinearLayout.LayoutParams param1 = (LinearLayout.LayoutParams)r1.LayoutParameters;
            LinearLayout.LayoutParams param2 = (LinearLayout.LayoutParams)r2.LayoutParameters;
            // Heights are set to 0 so that the weights decide how the space is split: 0.6 to 0.4
            // with consignee management on, 0.7 to 0.3 otherwise. The params are assigned back and
            // a layout is requested so the change takes effect on reused rows too.
            param1.Height = 0;
            param2.Height = 0;
            if (GestioneApplicazione.Cl_Applicazione.Gestioneconsegnatari )
            {
                param1.Weight = 0.6F;
                param2.Weight = 0.4F;
            }
            else {
                param1.Weight = 0.7F;
                param2.Weight = 0.3F;
            }
            
            r1.LayoutParameters = param1;
            r1.RequestLayout();
            r2.LayoutParameters = param2;
            r2.RequestLayout();
            convertView.FindViewById<TextView>(Resource.Id.ritemagente).Text = p.Agente;
            // Shows the code and the name joined by " - ", for example code C01 and name Rossi
            // give "C01 - Rossi".
            convertView.FindViewById<TextView>(Resource.Id.ritemragsoc).Text = p.CodiceCliente + " - " + p.RagioneSociale1;
            convertView.FindViewById<TextView>(Resource.Id.ritemragsoc2).Text = p.AltriDatiClienti;
            convertView.FindViewById<ImageView >(Resource.Id.iconexpired).SetImageResource( p.Icon_scaduto_Res);
            convertView.FindViewById<ImageView >(Resource.Id.iconfido).SetImageResource(p.Icon_fuorifido_Res);
            convertView.FindViewById<TextView >(Resource.Id.ritemcoccli).Text = p.CodiceCliente;
            // The questionnaire icon and count start hidden on every bind and are shown only when
            // Gestione_Questionari is on.
            convertView.FindViewById<ImageView>(Resource.Id.iconr).Visibility = ViewStates.Invisible;
            convertView.FindViewById<TextView >(Resource.Id.ritemreport).Visibility = ViewStates.Invisible;
            convertView.FindViewById<TextView >(Resource.Id.ritemcodstapc).Text = p.Stato;
            convertView.FindViewById<TextView >(Resource.Id.ritemindirizzo).Text = p.Indirizzo;
            convertView.FindViewById<TextView >(Resource.Id.ritemlocalita).Text = p.Localita;
            // The third line is cleared first and then filled in order of priority: the billing
            // text if there is one, then RagioneSociale2 in black when Briravan is on and that
            // name is not empty.
            convertView.FindViewById<TextView>(Resource.Id.ritemragsoc3).Text = "";

            //Fatturazione
            convertView.FindViewById<TextView>(Resource.Id.nconsegne).Visibility = ViewStates.Gone;
            // The receipt icon is shown only when both conditions hold: Watt_Desktop is true and
            // FLAGSCONTRINO is "S". In all other cases it is Gone.
            convertView.FindViewById<ImageView>(Resource.Id.iconscontrino).Visibility = (!Cl_Applicazione.Watt_Desktop ? ViewStates.Gone : p.FLAGSCONTRINO == "S" ? ViewStates.Visible : ViewStates.Gone);
            convertView.FindViewById<TextView>(Resource.Id.ritemragsoc3).Visibility = ViewStates.Visible;
            if (p.Fatturazione != "")
            {
                convertView.FindViewById<TextView>(Resource.Id.ritemragsoc3).Text = "Fatt: " + p.Fatturazione;
            }
            if (GestioneApplicazione.Cl_Applicazione.Briravan == true)
            {
               
                if (p.RagioneSociale2 != "" )
                {
                    convertView.FindViewById<TextView>(Resource.Id.ritemragsoc3).Text = p.RagioneSociale2;
                    convertView.FindViewById<TextView>(Resource.Id.ritemragsoc3).SetTextColor(Color.Black);
                }
            }


            convertView.FindViewById<TextView>(Resource.Id.ritemreport ).Text = "0";
            if (GestioneApplicazione.Cl_Applicazione.Gestione_Questionari == true)
            {
                convertView.FindViewById<ImageView>(Resource.Id.iconr).Visibility = ViewStates.Visible;
                convertView.FindViewById<TextView>(Resource.Id.ritemreport).Visibility = ViewStates.Visible;
            }

            convertView.FindViewById<ImageView >(Resource.Id.iconr).SetImageResource( p.Icon_Questionario_Obbl);
            // The count is always written, but it can only be seen when the questionnaire flag
            // made it visible above.
            convertView.FindViewById<TextView >(Resource.Id.ritemreport).Text = p.ireport.ToString();

            // The distributor icon is touched only when this flag is on. In that case it is shown
            // only for Ord_distr "2".
            if (GestioneApplicazione.Cl_Applicazione.Gestione_Distributori == true)
            {
                
                convertView.FindViewById<ImageView>(Resource.Id.iicondistributore).Visibility = ViewStates.Invisible;
                if (p.Ord_distr == "2")
                {
                    convertView.FindViewById<ImageView>(Resource.Id.iicondistributore).Visibility = ViewStates.Visible;
                }
            }
            // Written as text so that the click handler can parse the coordinates back without the
            // data item.
            convertView.FindViewById<TextView>(Resource.Id.ritemcoord_x).Text = p.coord_x.ToString();
            convertView.FindViewById<TextView>(Resource.Id.ritemcoord_y).Text = p.coord_y.ToString();


            //Coordinate Partenza 

            convertView.FindViewById<ImageView>(Resource.Id.icongplaces).SetImageResource(Resource.Drawable.RoutenablerC);
            // Only coord_x is checked: a value of 0 means no usable position and switches to the
            // "not configured" route icon.
            if (p.coord_x == 0)
            {
                convertView.FindViewById<ImageView>(Resource.Id.icongplaces).SetImageResource(Resource.Drawable.RoutenablerNC);
            }
            // The navigation icon is hidden on every bind, whatever image was picked above.
            convertView.FindViewById<ImageView>(Resource.Id.icongplaces).Visibility = ViewStates.Invisible ;

            // In consignee mode the delivery count replaces the third line, and the billing code
            // is written into ritemcodfatt.
            if (GestioneApplicazione.Cl_Applicazione.Gestioneconsegnatari == true)
            {
                convertView.FindViewById<TextView>(Resource.Id.ritemragsoc3).Visibility = ViewStates.Gone;
                convertView.FindViewById<TextView>(Resource.Id.nconsegne).Visibility = ViewStates.Visible;
                convertView.FindViewById<TextView>(Resource.Id.nconsegne).Text = "DDT da consegnare: " + p.NDOC.ToString();

                // Restores the default colours saved at inflate time, so a reused row does not
                // stay green. JavaCast is needed because Tag is a Java object. For example, NDOC 3
                // and NDOCDONE 3 turn the text dark green, while 3 and 2 keep the default colours.
                convertView.FindViewById<TextView>(Resource.Id.nconsegne).SetTextColor(convertView.FindViewById<TextView>(Resource.Id.nconsegne).Tag.JavaCast<ColorStateList>());
                if (p.NDOC == p.NDOCDONE)
                {
                    convertView.FindViewById<TextView>(Resource.Id.nconsegne).SetTextColor(Color.DarkGreen);
                }

                convertView.FindViewById<TextView>(Resource.Id.ritemcodfatt).Text = p.CodiceFatturazione;
            }

            p = null;

            return convertView;
        }
    }

    public class TableItem_Macroreparti
    {
        public string Descrizione { get; set; }
        public string Codicemacro { get; set; }
        public string Codicereparto { get; set; }
        public string Codicesottoreparto { get; set; }
    }

    public class TableItem_Listini
    {

        public double Prezzo { get; set; }
        public double Sconto1 { get; set; }
        public double Sconto2 { get; set; }
        public double Sconto3 { get; set; }
        public double Sconto4 { get; set; }
        public double Costo { get; set; }

        public string CodiceListino { get; set; }
        public int qxc { get; set; }
    }

    public class TableItem_TesOrdine
    {
        public string CodiceCliente { get; set; }
        public string DataConsegna { get; set; }
        public string NumeroOrdine { get; set; }
        public string DataOrdine { get; set; }
        public string Nota { get; set; }
        public string Nome_Cliente { get; set; }
        public double totale { get; set; }
        public double Incasso { get; set; }

        public string sricezione { get; set; }
        public string TipoDocumento { get; set; }
        public string NumeroDocumento { get; set; }
        public string Caricato { get; set; }

        public string Annullato { get; set; }

        public string NumeroOrdRif { get; set; }
        public DateTime DataOrdRif { get; set; }

        public string Bloccato { get; set; }

        //SCONTRINO
        public bool Scontrino { get; set; }
        public string Provvisorio { get; set; }
    }

    public class TableItem_Giri
    {
        public string Codice { get; set; }
        public string Descrizione { get; set; }
        public string Vettore { get; set; }
        public string NumCons { get; set; }
        public string ZonaCons { get; set; }
        public int Giorno { get; set; }
    }

    public class TableItem_Pagamenti
    {
        public string Codice { get; set; }
        public string Descrizione { get; set; }

    }

    public class TableItem_TipoOrdine
    {
        public string Codice { get; set; }
        public string Descrizione { get; set; }
    }
    /// <summary>
    /// Adapter for the list of loads. Each row shows an invoice number and date and an order number
    /// and date, with no click handlers.
    /// </summary>
    class cl_Riga_Elenco_FatOrd : ArrayAdapter<Elenco_Carichi>
    {
        /// <summary>
        /// The activity whose LayoutInflater builds the rows.
        /// </summary>
        Activity context;

        private bool storico;

        public cl_Riga_Elenco_FatOrd(Activity context, IList<Elenco_Carichi> objects)
            : base(context, Android.Resource.Layout.SimpleListItem1, objects)
        {
            this.context = context;
        }

        /// <summary>
        /// Binds one load row. The layout is chosen by Attivacontacarico only when a new view is
        /// inflated, so a reused view keeps its first layout even if the flag changes.
        /// </summary>
        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            if (convertView == null)
            {
                //Crea una riga diversa a seconda che sia con o senza controllo 
                if (GestioneApplicazione.Cl_Applicazione.Attivacontacarico == true)
                {
                    convertView = context.LayoutInflater.Inflate(Resource.Layout.riga_elenco_carichi, null);
                }
                else
                {
                    convertView = context.LayoutInflater.Inflate(Resource.Layout.riga_elenco_carichi_nc, null);
                }
            }

            var p = base.GetItem(position);

            convertView.FindViewById<TextView>(Resource.Id.tfatt).Text = p.NumeroFattura;
            // The dates go through Convert.ToDateTime and are shown as two-digit day, month and
            // year separated by slashes. A value that cannot be converted throws out of GetView.
            convertView.FindViewById<TextView>(Resource.Id.tdatafatt).Text = Convert.ToDateTime(p.DataFattura).ToString("dd/MM/yy");
            convertView.FindViewById<TextView>(Resource.Id.tord).Text = p.NumeroOrdine;
            convertView.FindViewById<TextView>(Resource.Id.tdataord).Text = Convert.ToDateTime(p.DataOrdine).ToString("dd/MM/yy");
            p = null;

            return convertView;
        }
    }
}
