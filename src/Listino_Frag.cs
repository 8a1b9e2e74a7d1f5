/*
 * The fragment shows price-list input fields. It picks one of two layouts by the app-wide screen
 * setting. If an order row was handed in through Setting_EditText before the view is built, it
 * copies six field texts from that row. Each field starts at "0" and takes the row's text when
 * that text is not null. Without a row, the fields keep whatever the layout holds.
 */
namespace IxteNia
{
    using Android.App;
    using Android.OS;
    using Android.Views;
    using Android.Widget;
    using IxteNia.GestioneApplicazione;

    [Activity(Label = "Listino")]
    public class Listino_Frag : Fragment
    {
        Android.Views.View _view;
        Riga_Ordine view_Riga;

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            // With the value 6001 a separate layout is inflated. Both layouts must contain the
            // editText ids that OnViewCreated looks up.
            if (Cl_Applicazione.RisoluzioneSchermo == 6001)
            {
                _view = inflater.Inflate(Resource.Layout.Listino_layout_6001, container, false);               
            }
            else
            {
                //CARICO IL LAYOUT
                _view = inflater.Inflate(Resource.Layout.Listino_layout, container, false);
            }            

            return _view;
        }

        public override void OnViewCreated(View view, Bundle savedInstanceState)
        {
            base.OnViewCreated(view, savedInstanceState);

            // This return comes before the "0" defaults, so a fragment with no row leaves the
            // layout's own values untouched.
            if (this.view_Riga == null)
                return;            

            ((TextView)this._view.FindViewById<EditText>(Resource.Id.editText1)).Text = "0";
            ((TextView)this._view.FindViewById<EditText>(Resource.Id.editText2)).Text = "0";
            ((TextView)this._view.FindViewById<EditText>(Resource.Id.editText5)).Text = "0";
            ((TextView)this._view.FindViewById<EditText>(Resource.Id.editText0)).Text = "0";
            ((TextView)this._view.FindViewById<EditText>(Resource.Id.editText3)).Text = "0";
            ((TextView)this._view.FindViewById<EditText>(Resource.Id.editText28)).Text = "0";

            // A null text in the order row leaves the "0" written just above. Each of the six ids
            // must exist in the order row, or FindViewById yields null and reading Text fails.
            if (this.view_Riga.FindViewById<TextView>(Resource.Id.editText1).Text != null)
                ((TextView)this._view.FindViewById<EditText>(Resource.Id.editText1)).Text = this.view_Riga.FindViewById<TextView>(Resource.Id.editText1).Text;

            if (this.view_Riga.FindViewById<TextView>(Resource.Id.editText2).Text != null)
                ((TextView)this._view.FindViewById<EditText>(Resource.Id.editText2)).Text = this.view_Riga.FindViewById<TextView>(Resource.Id.editText2).Text;

            if (this.view_Riga.FindViewById<TextView>(Resource.Id.editText5).Text != null)
                ((TextView)this._view.FindViewById<EditText>(Resource.Id.editText5)).Text = this.view_Riga.FindViewById<TextView>(Resource.Id.editText5).Text;

            if (this.view_Riga.FindViewById<TextView>(Resource.Id.editText0).Text != null)
                ((TextView)this._view.FindViewById<EditText>(Resource.Id.editText0)).Text = this.view_Riga.FindViewById<TextView>(Resource.Id.editText0).Text;

            if (this.view_Riga.FindViewById<TextView>(Resource.Id.editText3).Text != null)
                ((TextView)this._view.FindViewById<EditText>(Resource.Id.editText3)).Text = this.view_Riga.FindViewById<TextView>(Resource.Id.editText3).Text;

            if (this.view_Riga.FindViewById<TextView>(Resource.Id.editText28).Text != null)
                ((TextView)this._view.FindViewById<EditText>(Resource.Id.editText28)).Text = this.view_Riga.FindViewById<TextView>(Resource.Id.editText28).Text;
        }

        public override void OnActivityCreated(Bundle savedInstanceState)
        {
            base.OnActivityCreated(savedInstanceState);
        }

        /// <summary>
        /// This only stores the reference. It must run before the view is created, because the copy
        /// happens once, in OnViewCreated. A later call does not refresh fields already shown.
        /// </summary>
        public void Setting_EditText(Riga_Ordine _view_Riga)
        {
            this.view_Riga = _view_Riga;
        }
    }
}
