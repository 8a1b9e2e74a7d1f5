/*
 * Builds one ListView row per TableItem_TestataQuestionari record, copying its code, validity
 * bounds, description, registration date, periodicity and the OBBLIGATORIOCLIENTI and Raggiunto
 * values into text views. It also shows an image for each of those two values that equals "S".
 * Rows may be recycled, so every text and image is set on each call.
 */
using System.Collections.Generic;
using Android.App;
using Android.Content;
using Android.Views;
using Android.Widget;

namespace IxteNia.DefinizioneTipi
{
    class Cl_Stile_RigaTestataQuestionari : ArrayAdapter<TableItem_TestataQuestionari>
    {
        Activity context;
        public Cl_Stile_RigaTestataQuestionari(Activity context, IList<TableItem_TestataQuestionari> objects) : base(context, Android.Resource.Layout.SimpleListItem1, objects)
        {
            this.context = context;
        }

        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            if (convertView == null)

                convertView = context.LayoutInflater.Inflate(Resource.Layout.Cl_Stile_Riga_TestataQuestionari, null);
            // GetItem returns the record at this position in the list given to the constructor.
            var RECORDQ = this.GetItem(position);

            var RECORDQ_Codice = convertView.FindViewById<TextView>(Resource.Id.RECORDQ_Codice);
            RECORDQ_Codice.Text = RECORDQ.CODICE;
            // VALIDITADAL and VALIDITAAL are shown as stored, with no date formatting.
            convertView.FindViewById<TextView>(Resource.Id.RECORDQ_VALIDITADAL).Text = RECORDQ.VALIDITADAL;
            convertView.FindViewById<TextView>(Resource.Id.RECORDQ_VALIDITAAL).Text = RECORDQ.VALIDITAAL;
            convertView.FindViewById<TextView>(Resource.Id.RECORDQ_DESCRIZIONE).Text = RECORDQ.DESCRIZIONE;
            // Plain ToString uses each value's default formatting, which for dates and numbers
            // follows the current culture.
            convertView.FindViewById<TextView>(Resource.Id.RECORDQ_DataRegistrazione).Text = RECORDQ.data_registrazione.ToString();
            convertView.FindViewById<TextView>(Resource.Id.RECORDQ_Periodicity).Text = RECORDQ.CLIENTIPERIODICITA.ToString();
            convertView.FindViewById<TextView>(Resource.Id.RECORDQ_Obbligatorio).Text = RECORDQ.OBBLIGATORIOCLIENTI;
            convertView.FindViewById<TextView>(Resource.Id.RECORDQ_Raggiunto).Text = RECORDQ.Raggiunto;

            var RECORDQ_Obbligatorio = convertView.FindViewById<ImageView>(Resource.Id.RECORDQ_ImgObbligatorio);
            // Both images are hidden before the checks because a recycled row may still show them.
            // The text above is shown whatever its value, while the image appears only for exactly
            // "S".
            RECORDQ_Obbligatorio.Visibility = ViewStates.Invisible;
            if (RECORDQ.OBBLIGATORIOCLIENTI == "S")
            {
                RECORDQ_Obbligatorio.Visibility = ViewStates.Visible;
            }

            var RECORDQ_Raggiunto = convertView.FindViewById<ImageView>(Resource.Id.RECORDQ_ImgRaggiunto);
            RECORDQ_Raggiunto.Visibility = ViewStates.Invisible;
            if (RECORDQ.Raggiunto == "S")
            {
                RECORDQ_Raggiunto.Visibility = ViewStates.Visible;
            }

            RECORDQ = null;

            return convertView;

        }

    }
}
