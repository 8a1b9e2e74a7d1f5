/*
 * Builds one ListView row per CANVASSM record, showing its id, progressive number, Dal and Al
 * dates, description, a label for its Tiposconto code, its Soglia, and a check image when Ok is
 * "S". A recycled row view is reused when one is offered, so each shown field is set again on
 * every call.
 */
using System.Collections.Generic;
using Android.App;
using Android.Content;
using Android.Views;
using Android.Widget;

namespace IxteNia.DefinizioneTipi
{
    /// <summary>
    /// The simple layout given to the base class only satisfies its constructor; GetView inflates
    /// Cl_Stile_RigaTestataCanvass instead.
    /// </summary>
    class Cl_Stile_RigaTestataCanvass : ArrayAdapter<CANVASSM>
    {
        Activity context;
        public Cl_Stile_RigaTestataCanvass(Activity context, IList<CANVASSM> objects) : base(context, Android.Resource.Layout.SimpleListItem1, objects)
        {
            this.context = context;
        }

        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            if (convertView == null)

                convertView = context.LayoutInflater.Inflate(Resource.Layout.Cl_Stile_RigaTestataCanvass, null);
            var cANVASSM = this.GetItem(position);

            var CANVASSM_ID = convertView.FindViewById<TextView>(Resource.Id.CANVASSM_ID);
            CANVASSM_ID.Text = cANVASSM.ID;
            convertView.FindViewById<TextView>(Resource.Id.CANVASSM_PROGRESSIVO).Text = cANVASSM.PROGRESSIVO;
            // ToShortDateString uses the current culture's short date pattern, so the order of
            // day, month and year depends on device settings.
            convertView.FindViewById<TextView>(Resource.Id.CANVASSM_Dal).Text = cANVASSM.Dal.ToShortDateString();
            convertView.FindViewById<TextView>(Resource.Id.CANVASSM_Al).Text = cANVASSM.Al.ToShortDateString();
            convertView.FindViewById<TextView>(Resource.Id.CANVASSM_DESCRIZIONE).Text = cANVASSM.DESCRIZIONE;
            // Each of the eight one-letter codes M, A, P, S, T, K, R and B maps to a fixed Italian
            // label, and the chain stops at the first match.
            if (cANVASSM.Tiposconto == "M")
                convertView.FindViewById<TextView>(Resource.Id.CANVASSM_Tipomeccanica).Text = "Sc. merce addizionale";
            else if (cANVASSM.Tiposconto == "A")
                convertView.FindViewById<TextView>(Resource.Id.CANVASSM_Tipomeccanica).Text = "Sc. merce sositutivo";
            else if (cANVASSM.Tiposconto == "P")
                convertView.FindViewById<TextView>(Resource.Id.CANVASSM_Tipomeccanica).Text = "Promoz. addizionale";
            else if (cANVASSM.Tiposconto == "S")
                convertView.FindViewById<TextView>(Resource.Id.CANVASSM_Tipomeccanica).Text = "Promoz. sostitutivo";
            else if (cANVASSM.Tiposconto == "T")
                convertView.FindViewById<TextView>(Resource.Id.CANVASSM_Tipomeccanica).Text = "Taglio prezzo";
            else if (cANVASSM.Tiposconto == "K")
                convertView.FindViewById<TextView>(Resource.Id.CANVASSM_Tipomeccanica).Text = "Kit taglio prezzo";
            else if (cANVASSM.Tiposconto == "R")
                convertView.FindViewById<TextView>(Resource.Id.CANVASSM_Tipomeccanica).Text = "Kit sconto addizionale";
            else if (cANVASSM.Tiposconto == "B")
                convertView.FindViewById<TextView>(Resource.Id.CANVASSM_Tipomeccanica).Text = "Kit sconto sostitutivo";

            // {0:0} shows Soglia with no decimal places, rounding any fraction, so 12.6 shows as
            // 13.
            convertView.FindViewById<TextView>(Resource.Id.CANVASSM_Soglia).Text = string.Format("{0:0}", cANVASSM.Soglia);
            var CANVASSM_Ok = convertView.FindViewById<ImageView>(Resource.Id.CANVASSM_Ok);
            // The image is hidden first because a recycled row may still show it. Invisible keeps
            // its space in the layout, and only Ok equal to "S" makes it visible.
            CANVASSM_Ok.Visibility = ViewStates.Invisible;
            if (cANVASSM.Ok == "S")
            {
                CANVASSM_Ok.Visibility = ViewStates.Visible;
            }

            cANVASSM = null;

            return convertView;

        }

    }
}
