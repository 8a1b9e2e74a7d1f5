/*
 * Shows the billing details of the current Cl_Cliente: name, address, city and VAT number, under a
 * fixed "FATTURAZIONE" heading. The notes field starts empty, uses a smaller text size in the
 * vertical layout and is hidden when Cl_Applicazione.VELLAVIA is set.
 */
using Android.App;
using Android.Net;
using Android.OS;
using Android.Views;
using Android.Widget;

namespace IxteNia
{
	[Activity]
	public class Note_Cliente : Activity
	{
		protected override void OnCreate (Bundle savedInstanceState)
		{

			base.OnCreate (savedInstanceState);
			View view = LayoutInflater.Inflate(Resource.Layout.noteCliente, null);

			//Note viaggio
			TextView txtnotesaldo = view.FindViewById<TextView> (Resource.Id.CL_NoteMovimenti);
			txtnotesaldo.Text = "";
			if (GestioneApplicazione.Cl_Applicazione.Layout_Vertical) {
				// Sets the size in device-independent pixels, so the notes text keeps the same
				// physical size across screen densities.
				txtnotesaldo.SetTextSize (Android.Util.ComplexUnitType.Dip, 14);
			}

			// The variable names and ids are crossed here. cl_FATNOME holds the cl_sDesCliente
			// heading view, while fatnome holds the cl_FATNOME view that receives the name.
			TextView cl_FATNOME = view.FindViewById<TextView> (Resource.Id.cl_sDesCliente);
			TextView fatnome = view.FindViewById<TextView> (Resource.Id.cl_FATNOME);
			TextView cl_DescFatInd = view.FindViewById<TextView> (Resource.Id.cl_DescInd);
			TextView cl_DescFatCitta = view.FindViewById<TextView> (Resource.Id.cl_DescCitta);
			TextView cl_FATPARTITAIVA = view.FindViewById<TextView> (Resource.Id.cl_FATPARTITAIVA);

			cl_FATNOME.Text = "FATTURAZIONE";
			// The first and second name lines are joined by a space, e.g. "A" and "B" give "A B".
			fatnome.Text = GestioneApplicazione.Cl_Cliente.Nome_Fat + " " + GestioneApplicazione.Cl_Cliente.Nome2_Fat;
			cl_DescFatInd.Text = GestioneApplicazione.Cl_Cliente.IndirizzoFatturazione;
			cl_DescFatCitta.Text = GestioneApplicazione.Cl_Cliente.CittaFatturazione_Fat;
			cl_FATPARTITAIVA.Text = "P.iva: " + GestioneApplicazione.Cl_Cliente.PivaFatturazione;

			if (GestioneApplicazione.Cl_Applicazione.VELLAVIA) {
				txtnotesaldo.Visibility = ViewStates.Invisible;
			}
			SetContentView (view);

		}




	}


}
