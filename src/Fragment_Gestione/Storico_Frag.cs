/*
 * Shows one order row's figures in a fragment by copying text from a Riga_Ordine into a freshly
 * inflated layout. The caller constructs the fragment and calls Setting_EditText with the row.
 * Android then runs OnCreateView, which picks a layout by screen setting, and then OnViewCreated,
 * which copies each TextView's text across by matching resource id. The row is shared between
 * these calls only through the view_Riga field, so it must be set before the view is created to
 * have any effect.
 */
using Android.App;
using Android.OS;
using Android.Views;
using Android.Widget;

namespace IxteNia
{
    [Activity(Label = "Storico")]
    public class Storico_Frag : Fragment
    {
        /// <summary>
        /// Root of the inflated layout. It is the same object OnCreateView returns, so
        /// OnViewCreated reads it instead of its own view parameter.
        /// </summary>
        View _view;
        /// <summary>
        /// Null until Setting_EditText runs. It is only read in OnViewCreated. Setting it after the
        /// view exists changes nothing on screen until the view is created again.
        /// </summary>
        Riga_Ordine view_Riga = null;

        /// <summary>
        /// With attachToRoot set to false, the container only supplies layout parameters, and the
        /// fragment manager attaches the returned view itself.
        /// </summary>
        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            // The HD layout is chosen only when the application setting equals exactly 6001; any
            // other value uses the standard layout. Both layouts must declare every id looked up
            // in OnViewCreated, or the lookups there find nothing.
            if (GestioneApplicazione.Cl_Applicazione.RisoluzioneSchermo == 6001)
            {
                _view = inflater.Inflate(Resource.Layout.Storico_Frag_HD, container, false);
            }
            else
            {
                _view = inflater.Inflate(Resource.Layout.Storico_Frag, container, false);
            }

            return _view;
        }
        public override void OnViewCreated(View view, Bundle savedInstanceState)
        {
            base.OnViewCreated(view, savedInstanceState);

            // With no row set, the method stops before touching any field, so the texts written in
            // the layout resource stay as they are.
            if (view_Riga == null) return;

            // Each group first gets a fixed text: " / / " for the txtDoc fields, "0" for the
            // txtOff fields and "0,00" for the rest. The block below then writes the row's text
            // over the same ids.
            _view.FindViewById<TextView>(Resource.Id.txtDoc1).Text = " / / ";
            _view.FindViewById<TextView>(Resource.Id.txtDoc2).Text = " / / ";
            _view.FindViewById<TextView>(Resource.Id.txtDoc3).Text = " / / ";
            _view.FindViewById<TextView>(Resource.Id.txtDoc4).Text = " / / ";


            _view.FindViewById<TextView>(Resource.Id.txtOff14).Text = "0";
            _view.FindViewById<TextView>(Resource.Id.txtOff13).Text = "0";
            _view.FindViewById<TextView>(Resource.Id.txtOff12).Text = "0";
            _view.FindViewById<TextView>(Resource.Id.txtOff11).Text = "0";

            _view.FindViewById<TextView>(Resource.Id.textc95).Text = "0,00";
            _view.FindViewById<TextView>(Resource.Id.textc94).Text = "0,00";
            _view.FindViewById<TextView>(Resource.Id.textc93).Text = "0,00";
            _view.FindViewById<TextView>(Resource.Id.textc92).Text = "0,00";


            _view.FindViewById<TextView>(Resource.Id.textcever51).Text = "0,00";
            _view.FindViewById<TextView>(Resource.Id.textcever52).Text = "0,00";
            _view.FindViewById<TextView>(Resource.Id.textcever53).Text = "0,00";
            _view.FindViewById<TextView>(Resource.Id.textcever54).Text = "0,00";


            _view.FindViewById<TextView>(Resource.Id.texteredi56).Text = "0,00";
            _view.FindViewById<TextView>(Resource.Id.texteredi55).Text = "0,00";
            _view.FindViewById<TextView>(Resource.Id.texteredi54).Text = "0,00";
            _view.FindViewById<TextView>(Resource.Id.texteredi53).Text = "0,00";


            _view.FindViewById<TextView>(Resource.Id.textalt16).Text = "0,00";
            _view.FindViewById<TextView>(Resource.Id.textalt15).Text = "0,00";
            _view.FindViewById<TextView>(Resource.Id.textalt14).Text = "0,00";
            _view.FindViewById<TextView>(Resource.Id.textalt13).Text = "0,00";

            _view.FindViewById<TextView>(Resource.Id.textalt22).Text = "0,00";
            _view.FindViewById<TextView>(Resource.Id.textalt21).Text = "0,00";
            _view.FindViewById<TextView>(Resource.Id.textalt17).Text = "0,00";
            _view.FindViewById<TextView>(Resource.Id.textalt18).Text = "0,00";


            if (view_Riga != null)
            {
                // Each target is filled from the row by the same resource id. The row's lookup
                // must return a TextView for all 24 ids, because a missing one makes the .Text
                // read fail. Only the text is copied; the row keeps no link to these views
                // afterwards.
                _view.FindViewById<TextView>(Resource.Id.txtDoc1).Text = view_Riga.FindViewById<TextView>(Resource.Id.txtDoc1).Text;
                _view.FindViewById<TextView>(Resource.Id.txtDoc2).Text = view_Riga.FindViewById<TextView>(Resource.Id.txtDoc2).Text;
                _view.FindViewById<TextView>(Resource.Id.txtDoc3).Text = view_Riga.FindViewById<TextView>(Resource.Id.txtDoc3).Text;
                _view.FindViewById<TextView>(Resource.Id.txtDoc4).Text = view_Riga.FindViewById<TextView>(Resource.Id.txtDoc4).Text;

                _view.FindViewById<TextView>(Resource.Id.txtOff14).Text = view_Riga.FindViewById<TextView>(Resource.Id.txtOff14).Text;
                _view.FindViewById<TextView>(Resource.Id.txtOff13).Text = view_Riga.FindViewById<TextView>(Resource.Id.txtOff13).Text;
                _view.FindViewById<TextView>(Resource.Id.txtOff12).Text = view_Riga.FindViewById<TextView>(Resource.Id.txtOff12).Text;
                _view.FindViewById<TextView>(Resource.Id.txtOff11).Text = view_Riga.FindViewById<TextView>(Resource.Id.txtOff11).Text;

                _view.FindViewById<TextView>(Resource.Id.textc95).Text = view_Riga.FindViewById<TextView>(Resource.Id.textc95).Text;
                _view.FindViewById<TextView>(Resource.Id.textc94).Text = view_Riga.FindViewById<TextView>(Resource.Id.textc94).Text;
                _view.FindViewById<TextView>(Resource.Id.textc93).Text = view_Riga.FindViewById<TextView>(Resource.Id.textc93).Text;
                _view.FindViewById<TextView>(Resource.Id.textc92).Text = view_Riga.FindViewById<TextView>(Resource.Id.textc92).Text;


                _view.FindViewById<TextView>(Resource.Id.textcever51).Text = view_Riga.FindViewById<TextView>(Resource.Id.textcever51).Text;
                _view.FindViewById<TextView>(Resource.Id.textcever52).Text = view_Riga.FindViewById<TextView>(Resource.Id.textcever52).Text;
                _view.FindViewById<TextView>(Resource.Id.textcever53).Text = view_Riga.FindViewById<TextView>(Resource.Id.textcever53).Text;
                _view.FindViewById<TextView>(Resource.Id.textcever54).Text = view_Riga.FindViewById<TextView>(Resource.Id.textcever54).Text;


                _view.FindViewById<TextView>(Resource.Id.texteredi56).Text = view_Riga.FindViewById<TextView>(Resource.Id.texteredi56).Text;
                _view.FindViewById<TextView>(Resource.Id.texteredi55).Text = view_Riga.FindViewById<TextView>(Resource.Id.texteredi55).Text;
                _view.FindViewById<TextView>(Resource.Id.texteredi54).Text = view_Riga.FindViewById<TextView>(Resource.Id.texteredi54).Text;
                _view.FindViewById<TextView>(Resource.Id.texteredi53).Text = view_Riga.FindViewById<TextView>(Resource.Id.texteredi53).Text;


                _view.FindViewById<TextView>(Resource.Id.textalt16).Text = view_Riga.FindViewById<TextView>(Resource.Id.textalt16).Text;
                _view.FindViewById<TextView>(Resource.Id.textalt15).Text = view_Riga.FindViewById<TextView>(Resource.Id.textalt15).Text;
                _view.FindViewById<TextView>(Resource.Id.textalt14).Text = view_Riga.FindViewById<TextView>(Resource.Id.textalt14).Text;
                _view.FindViewById<TextView>(Resource.Id.textalt13).Text = view_Riga.FindViewById<TextView>(Resource.Id.textalt13).Text;

                _view.FindViewById<TextView>(Resource.Id.textalt22).Text = view_Riga.FindViewById<TextView>(Resource.Id.textalt22).Text;
                _view.FindViewById<TextView>(Resource.Id.textalt21).Text = view_Riga.FindViewById<TextView>(Resource.Id.textalt21).Text;
                _view.FindViewById<TextView>(Resource.Id.textalt17).Text = view_Riga.FindViewById<TextView>(Resource.Id.textalt17).Text;
                _view.FindViewById<TextView>(Resource.Id.textalt18).Text = view_Riga.FindViewById<TextView>(Resource.Id.textalt18).Text;
            }

        }
        public override void OnActivityCreated(Bundle savedInstanceState)
        {
            base.OnActivityCreated(savedInstanceState);


        }

        /// <summary>
        /// Stores the row that OnViewCreated will copy from. It must be called before the
        /// fragment's view is created. Passing null makes the next view creation keep the layout's
        /// own texts.
        /// </summary>
        public void Setting_EditText(Riga_Ordine _view_Riga)
        {
            view_Riga = _view_Riga;
        }

        /// <summary>
        /// Android recreates fragments through a public parameterless constructor. A recreated
        /// instance starts with view_Riga null, since nothing stores the row in the saved state, so
        /// it shows the layout's own texts until Setting_EditText is called and the view is created
        /// again.
        /// </summary>
        public Storico_Frag()
        {

        }

    }
}
