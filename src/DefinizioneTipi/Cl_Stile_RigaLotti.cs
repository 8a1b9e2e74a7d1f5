/*
 * An Android list adapter shows one row per lot (Lotti), where the user can raise or lower the
 * quantity, and in some document types edit the lot name and pick an expiry date. Each row is
 * inflated once. Its click and text handlers are attached at that point and find their data again
 * through the row's Tag and the text of its lot field. Each quantity change is written back into
 * the matching lot's Venduto. When the host's In_Carico_Scarico flag is set, the host's
 * Calcola_Totali is also called. The Position and View_Attiva fields carry the row that opened the
 * date picker over to the OnDateSet callback.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Content;
using Android.Views;
using Android.Widget;
using IxteNia.GestioneApplicazione;

namespace IxteNia.DefinizioneTipi
{
    class Cl_Stile_RigaLotti: ArrayAdapter<Lotti>
    {
        /// <summary>
        /// Index of the row last drawn or the row whose date button was last clicked. OnDateSet
        /// reads it to find the lot to update.
        /// </summary>
        int Position;
        /// <summary>
        /// The same list that is handed to the base adapter. Edits to its Lotti objects are seen by
        /// whoever owns the list.
        /// </summary>
        List<Lotti> items;
        Activity context;
        DateTime data_lotto;
        Android.App.Dialog builder_show;
        /// <summary>
        /// Row view that opened the date picker, so OnDateSet can write the chosen date onto that
        /// row's button.
        /// </summary>
        Android.Views.View View_Attiva;
        /// <summary>
        /// Raised with the row's quantity EditText as sender and null event args.
        /// </summary>
        public event EventHandler<EventArgs> WillSelectedEdt;
        public Cl_Stile_RigaLotti(Activity context, ref List<Lotti> objects)
            : base(context, Android.Resource.Layout.SimpleListItem1, objects)
        {
            this.context = context;
            this.items = objects;
         
        }
        /// <summary>
        /// The row id is simply the position, so ids change if the list is reordered.
        /// </summary>
        public override long GetItemId(int position)
        {
   
            return position;
        }
        public override int Count
        {
            get
            {
                return items.Count;
            }
        }
      
        /// <summary>
        /// Callback of the date picker opened from a row's date button. It stores the picked date
        /// as the lot's Scadenza and shows it on the same button as dd/MM/yyyy.
        /// </summary>
        private void OnDateSet(object sender, Android.App.DatePickerDialog.DateSetEventArgs e)
        {
            Lotti y=    this.GetItem(Position);
			if (y != null)
			{
                y.Scadenza = e.Date;
               
            }
            if (View_Attiva != null)
            {
                View_Attiva.FindViewById<Button>(Resource.Id.button1).Text = e.Date.ToString("dd/MM/yyyy");
            }
        }
        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            if (convertView == null)
            {
                // Handlers are attached only here, on first inflation. Recycled views keep them,
                // so each handler looks up its data through convertView at run time instead of
                // capturing the position.
                convertView = context.LayoutInflater.Inflate(Resource.Layout.Riga_lotti, null);
                EditText edttext  = convertView.FindViewById<EditText>(Resource.Id.QTA);
                edttext.Click += (sender, e) => {
                    if (WillSelectedEdt != null) {
                        WillSelectedEdt(edttext, null);
                    }
                };

                // In count mode with a generated document, the event is raised once for the new
                // row's quantity field as soon as the row is built.
                if (Cl_Applicazione.Attivacontacarico && Cl_Applicazione.Obj_vendita.DocumentoGenerato) {
                     WillSelectedEdt(edttext, null);
                }

                // Runs on every edit of the quantity, including edits made by the code itself. It
                // stops early when either field is empty or not a number.
                edttext.TextChanged += delegate (object sender, Android.Text.TextChangedEventArgs e) {
                    if (convertView.FindViewById<EditText>(Resource.Id.QTA) == null || convertView.FindViewById<EditText>(Resource.Id.giacenza) == null ||
                        string.IsNullOrEmpty(convertView.FindViewById<EditText>(Resource.Id.QTA).Text) || string.IsNullOrEmpty(convertView.FindViewById<EditText>(Resource.Id.giacenza).Text))
                        return;
                    double qtaVal, giacenzaVal;
                    if (!double.TryParse(convertView.FindViewById<EditText>(Resource.Id.QTA).Text, out qtaVal) || !double.TryParse(convertView.FindViewById<EditText>(Resource.Id.giacenza).Text, out giacenzaVal))
                        return;
                    // With a generated document in count mode, a quantity above a positive stock
                    // is cut back to the stock. For example, stock "5" and typed "8" become "5".
                    // That assignment fires this handler again, and 5 > 5 is false, so the loop
                    // ends.
                    if (Cl_Applicazione.Attivacontacarico && Cl_Applicazione.Obj_vendita.DocumentoGenerato && Convert.ToDouble(convertView.FindViewById<EditText>(Resource.Id.QTA).Text) > Convert.ToDouble(convertView.FindViewById<EditText>(Resource.Id.giacenza).Text) && Convert.ToDouble(convertView.FindViewById<EditText>(Resource.Id.giacenza).Text) > 0)
                    { 
                        convertView.FindViewById<EditText>(Resource.Id.QTA).Text = convertView.FindViewById<EditText>(Resource.Id.giacenza).Text;
                    }
                    // The lot is matched by its name, not by position. The first lot whose Lotto
                    // equals the row's text gets the new quantity as Venduto.
                    if (items.Where(ee=>ee.Lotto==convertView.FindViewById<EditText>(Resource.Id.Lotto).Text).Count()>0)
                    { 
                    items.Where(ee => ee.Lotto == convertView.FindViewById<EditText>(Resource.Id.Lotto).Text).First().Venduto = Convert.ToDouble(convertView.FindViewById<EditText>(Resource.Id.QTA).Text);
                    }
                    if ((context as Lotti_Frag).In_Carico_Scarico)
                    {
                        (context as Lotti_Frag).Calcola_Totali();
                    }
                };
                ImageButton btn_add = convertView.FindViewById<ImageButton>(Resource.Id.button_plus);
			    btn_add.Click += delegate {
                    if (convertView.FindViewById<EditText>(Resource.Id.QTA) == null || convertView.FindViewById<EditText>(Resource.Id.giacenza) == null ||
                        string.IsNullOrEmpty(convertView.FindViewById<EditText>(Resource.Id.QTA).Text) || string.IsNullOrEmpty(convertView.FindViewById<EditText>(Resource.Id.giacenza).Text))
                        return;

                    // Adds one to the quantity. Setting Text also fires the quantity TextChanged
                    // handler above.
                    convertView.FindViewById<EditText>(Resource.Id.QTA).Text =(Convert.ToDouble(convertView.FindViewById<EditText>(Resource.Id.QTA).Text)+1).ToString();
                    // Unlike the typed-edit check, this clamp has no stock-above-zero condition.
                    // With stock "0", a quantity of 1 goes back to "0".
                    if (Cl_Applicazione.Attivacontacarico && Cl_Applicazione.Obj_vendita.DocumentoGenerato && Convert.ToDouble(convertView.FindViewById<EditText>(Resource.Id.QTA).Text) > Convert.ToDouble(convertView.FindViewById<EditText>(Resource.Id.giacenza).Text))
                    {
                        convertView.FindViewById<EditText>(Resource.Id.QTA).Text = convertView.FindViewById<EditText>(Resource.Id.giacenza).Text;
                    }
                    if (items.Where(ee => ee.Lotto == convertView.FindViewById<EditText>(Resource.Id.Lotto).Text).Count() > 0)
                    {
                        items.Where(ee => ee.Lotto == convertView.FindViewById<EditText>(Resource.Id.Lotto).Text).First().Venduto = Convert.ToDouble(convertView.FindViewById<EditText>(Resource.Id.QTA).Text);
                    }
                    if ((context as Lotti_Frag).In_Carico_Scarico)
                    {
                        (context as Lotti_Frag).Calcola_Totali();
                    }
                };
                ImageButton btn_less = convertView.FindViewById<ImageButton>(Resource.Id.button_minus);
			    btn_less.Click += delegate {
                    if (convertView.FindViewById<EditText>(Resource.Id.QTA) == null || string.IsNullOrEmpty(convertView.FindViewById<EditText>(Resource.Id.QTA).Text))
                        return;
                    // Takes one off the quantity and floors it at zero. For example, "0" becomes
                    // -1 and is then reset to "0".
                    convertView.FindViewById<EditText>(Resource.Id.QTA).Text = (Convert.ToDouble(convertView.FindViewById<EditText>(Resource.Id.QTA).Text) - 1).ToString();
                    if (Convert.ToDouble(convertView.FindViewById<EditText>(Resource.Id.QTA).Text) < 0)
                        convertView.FindViewById<EditText>(Resource.Id.QTA).Text ="0";
                    if (items.Where(ee => ee.Lotto == convertView.FindViewById<EditText>(Resource.Id.Lotto).Text).Count() > 0)
                    {
                        items.Where(ee => ee.Lotto == convertView.FindViewById<EditText>(Resource.Id.Lotto).Text).First().Venduto = Convert.ToDouble(convertView.FindViewById<EditText>(Resource.Id.QTA).Text);
                    }
                    if ((context as Lotti_Frag).In_Carico_Scarico)
                    {
                        (context as Lotti_Frag).Calcola_Totali();
                    }
                };
			    // The expiry date button is hidden for good on this view when the document is
			    // generated in count mode. This is decided only at inflation.
			    convertView.FindViewById<Button>(Resource.Id.button1).Visibility = Cl_Applicazione.Obj_vendita.DocumentoGenerato && Cl_Applicazione.Attivacontacarico ? ViewStates.Gone : ViewStates.Visible;
			    // This runs before the values of the current lot are written further down, so it
			    // compares whatever the freshly inflated fields contain.
			    if (Cl_Applicazione.Obj_vendita.DocumentoGenerato && Cl_Applicazione.Attivacontacarico && Convert.ToDouble(convertView.FindViewById<EditText>(Resource.Id.QTA).Text) > Convert.ToDouble(convertView.FindViewById<EditText>(Resource.Id.giacenza).Text))
			    {
                    convertView.FindViewById<EditText>(Resource.Id.QTA).Text = convertView.FindViewById<EditText>(Resource.Id.giacenza).Text;
			    }
                // Editing the date and the lot name is wired only in this selling mode with lot
                // handling on, and only for INV or CAR documents.
                if (Cl_Applicazione.TentataVendita && Cl_Applicazione.Obj_vendita.GestioneLotti)
                {
                    if (Cl_Applicazione.Obj_vendita.MyDoc.Tpdoc == Tipo_Doc.INV || Cl_Applicazione.Obj_vendita.MyDoc.Tpdoc == Tipo_Doc.CAR)
                    {
                        convertView.FindViewById<Button>(Resource.Id.button1).Click += (object sender, EventArgs e) => {

                            try
                            {
                                // The picker starts from the date shown on the button, moved up to
                                // today if it is in the past. DatePickerDialog months are
                                // zero-based, hence Month - 1. Any exception, such as unparsable
                                // button text, is swallowed and no picker opens.
                                data_lotto = Convert.ToDateTime(convertView.FindViewById<Button>(Resource.Id.button1).Text);
                                if (data_lotto < DateTime.Today)
                                {
                                    data_lotto = DateTime.Today;
                                }
                                Position = (int)convertView.Tag;
                                View_Attiva = convertView;
                                Android.App.DatePickerDialog picker3;
                                picker3 = new Android.App.DatePickerDialog(context, OnDateSet, data_lotto.Year, data_lotto.Month - 1, data_lotto.Day);
                                picker3.Show();
                            }
                            catch
                            {
                            }


                        };
                            // Copies the edited lot name into the lot at the row's current Tag
                            // position.
                            convertView.FindViewById<EditText>(Resource.Id.Lotto).TextChanged += delegate (object sender, Android.Text.TextChangedEventArgs e) {
                            Lotti y = this.GetItem((int)convertView.Tag);
                            if (y != null)
                            {
                                y.Lotto = convertView.FindViewById<EditText>(Resource.Id.Lotto).Text;
                            }

                        };
                    }
			    }
            }
            Lotti rr = GetItem(position);
            // Quantities and stock are shown with no decimals, or with two under TALBELIO or
            // InterfacciaM2. For example, 2.4 is shown as "2" or as "2.40".
            string ss = "{0:f0}";
            if (Cl_Applicazione.TALBELIO || Cl_Applicazione.InterfacciaM2)
            {
                ss = "{0:f2}";
            }
            Position = position;
            // The Tag must be set before the fields below are filled, because the Lotto
            // TextChanged handler uses it to find its lot.
            convertView.Tag = position;
            // Under TALBELIO, a lot with no expiry (DateTime.MinValue) gets 31 December of the
            // current year.
            if (Cl_Applicazione.TALBELIO && rr.Scadenza == DateTime.MinValue)
            {
                rr.Scadenza = new DateTime(DateTime.Today.Year, 12, 31);
            }
            // The lot name is written before the quantity, so the quantity TextChanged handler
            // fired by the next assignments matches this row's lot.
            convertView.FindViewById<EditText>(Resource.Id.Lotto).Text = rr.Lotto;
            convertView.FindViewById<Button>(Resource.Id.button1).Text = rr.Scadenza.ToString("dd/MM/yyyy");
            convertView.FindViewById<EditText>(Resource.Id.QTA).Text =string.Format(ss, rr.Venduto);
            convertView.FindViewById<EditText>(Resource.Id.giacenza).Text = string.Format(ss, rr.Giacenza);
            // The lot name is read-only by default. It is re-enabled below only for INV and CAR
            // documents in the lot-handling selling mode.
            convertView.FindViewById<EditText>(Resource.Id.Lotto).Enabled = false;
            convertView.FindViewById<TextView>(Resource.Id.iriga).Text = rr.iriga.ToString();

            if (Cl_Applicazione.TentataVendita && Cl_Applicazione.Obj_vendita.GestioneLotti)
            {
                if (Cl_Applicazione.Obj_vendita.MyDoc.Tpdoc == Tipo_Doc.INV || Cl_Applicazione.Obj_vendita.MyDoc.Tpdoc == Tipo_Doc.CAR)
                {
                    convertView.FindViewById<EditText>(Resource.Id.Lotto).Enabled = true;
                }
            }
            // Under TALBELIO the date button is made invisible on every draw, but it still takes
            // up its space in the layout.
            if (Cl_Applicazione.TALBELIO)
            {
                convertView.FindViewById<Button>(Resource.Id.button1).Visibility = ViewStates.Invisible;
            }
            rr = null;
            return convertView;

        }
    }
}
