/*
 * Builds one ListView row per Testata_Documenti record, showing the customer, document and invoice
 * numbers and dates, and the TotCauzioniE and TotCauzioniU amounts. It also shows TOTALE, whose
 * scale depends on the static Cl_Applicazione.MDGF flag.
 */
using System.Collections.Generic;
using Android.App;
using Android.Content;
using Android.Views;
using Android.Widget;
using IxteNia.GestioneApplicazione;

namespace IxteNia.DefinizioneTipi
{
    class Cl_Stile_RigaTestata_Documenti : ArrayAdapter<Testata_Documenti>
    {
        Activity context;
        public Cl_Stile_RigaTestata_Documenti(Activity context, IList<Testata_Documenti> objects) : base(context, Android.Resource.Layout.SimpleListItem1, objects)
        {
            this.context = context;
        }

        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            if (convertView == null)

                convertView = context.LayoutInflater.Inflate(Resource.Layout.Cl_Stile_RigaTestata_Documenti, null);
            // GetItem returns the record at this position in the adapter's list.
            var DocumentoM = this.GetItem(position);

            convertView.FindViewById<TextView>(Resource.Id.TestataDociumenti_Cliente).Text = DocumentoM.Cliente;
            // Dates use the fixed pattern dd/MM/yy with two digits each, and .NET replaces the
            // slash with the current culture's date separator.
            convertView.FindViewById<TextView>(Resource.Id.TestataDociumenti_Data_Documento).Text = DocumentoM.Data_Documento.ToString("dd/MM/yy");
            convertView.FindViewById<TextView>(Resource.Id.TestataDociumenti_NumeroDocumento).Text = DocumentoM.NumeroDocumento;
            convertView.FindViewById<TextView>(Resource.Id.TestataDociumenti_NumeroFattura).Text = DocumentoM.NumeroFattura;
            convertView.FindViewById<TextView>(Resource.Id.TestataDociumenti_Data_Fattura).Text = DocumentoM.Data_Fattura.ToString("dd/MM/yy");
            // Amounts get two decimals, so 7.5 shows as "7.50".
            convertView.FindViewById<TextView>(Resource.Id.TestataDociumenti_TotCauzioniE).Text = string.Format("{0:0.00}", DocumentoM.TotCauzioniE);
            convertView.FindViewById<TextView>(Resource.Id.TestataDociumenti_TotCauzioniU).Text = string.Format("{0:0.00}", DocumentoM.TotCauzioniU);

            // With MDGF set, TOTALE is shown divided by ten, so 250 shows as "25.00"; otherwise it
            // shows as "250.00".
            if (Cl_Applicazione.MDGF == true)
            {
                convertView.FindViewById<TextView>(Resource.Id.TestataDociumenti_TOTALE).Text = string.Format("{0:0.00}", DocumentoM.TOTALE / 10);
            }
            else
            {
                convertView.FindViewById<TextView>(Resource.Id.TestataDociumenti_TOTALE).Text = string.Format("{0:0.00}", DocumentoM.TOTALE);
            }

            DocumentoM = null;

            return convertView;

        }

    }
}
