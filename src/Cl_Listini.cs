/*
 * Three list adapters turn lists of table items into rows on screen. Each one inflates its own row
 * layout only when Android gives it no view to reuse, then writes the item's fields into that
 * row's text views on every call. The DDT adapter also writes the state of each row's checkbox
 * back into its list. It finds the item to change through the row-number text that the same
 * GetView call stores in the row.
 */
namespace IxteNia
{
    using System.Collections.Generic;
    using Android.App;
    using Android.Content;
    using Android.Graphics;
    using Android.OS;
    using Android.Text;
    using Android.Views;
    using Android.Widget;
    using IxteNia.DefinizioneTipi;
    using IxteNia.GestioneApplicazione;
    using System;
    using AndroidX.RecyclerView.Widget;

    /// <summary>
    /// Shows each destination's company name, address, locality, customer code and code in a
    /// RowRicerca row.
    /// </summary>
    internal class Cl_Riga_Destinatario : ArrayAdapter<TableItem_Destinazione>
    {
        Activity context;
        IList<TableItem_Destinazione> ls_items;

        public Cl_Riga_Destinatario(Activity context, IList<TableItem_Destinazione> objects)
            : base(context, Android.Resource.Layout.SimpleListItem1, objects)
        {
            this.ls_items = objects;
            this.context = context;
        }

        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            // A view handed back by the list is reused as it is and only its texts are replaced,
            // so every field must be set again below.
            if (convertView == null)
                convertView = this.context.LayoutInflater.Inflate(Resource.Layout.RowRicerca, null);

            var row = this.GetItem(position);

            convertView.FindViewById<TextView>(Resource.Id.t10).Text = row.RagioneSociale1;
            convertView.FindViewById<TextView>(Resource.Id.t2).Text = row.Indirizzo;
            convertView.FindViewById<TextView>(Resource.Id.t4).Text = row.Localita;
            convertView.FindViewById<TextView>(Resource.Id.t5).Text = row.CodiceCliente;
            convertView.FindViewById<TextView>(Resource.Id.t1).Text = row.Codice;

            return convertView;
        }
    }

    internal class cl_Riga_ElencoDDT : ArrayAdapter<TableItem_ElencoDDT>
    {
        Activity context;
        IList<TableItem_ElencoDDT> ls_items;

        public cl_Riga_ElencoDDT(Activity context, IList<TableItem_ElencoDDT> objects)
            : base(context, Android.Resource.Layout.SimpleListItem1, objects)
        {
            this.ls_items = objects;
            this.context = context;
        }

        /// <summary>
        /// Binds a DDT row and keeps the item's Selezionato flag in step with the row's checkbox.
        /// </summary>
        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            if (convertView == null)
            {
                convertView = this.context.LayoutInflater.Inflate(Resource.Layout.RowRicerca_ElencoDDT, null);
                // The handler is attached once per inflated view, and that view is later reused
                // for other positions. So it does not capture a position. It reads t3, which the
                // latest bind filled with row.irow. The item updated is ls_items[irow], so each
                // item's irow must be its index in the list for a tick to reach the row on screen.
                convertView.FindViewById<CheckBox>(Resource.Id.CheckRow).Click += delegate
                {
                    this.ls_items[Convert.ToInt32(convertView.FindViewById<TextView>(Resource.Id.t3).Text)].Selezionato = convertView.FindViewById<CheckBox>(Resource.Id.CheckRow).Checked;
                };
            }

            var row = this.GetItem(position);

            // A date on day 5 of month 3 shows as "05/03" followed by the four-digit year.
            convertView.FindViewById<TextView>(Resource.Id.t2).Text = row.Data_DDT.ToString("dd/MM/yyyy");
            convertView.FindViewById<TextView>(Resource.Id.t4).Text = row.Numero_DDT;
            convertView.FindViewById<TextView>(Resource.Id.t3).Text = row.irow.ToString();
            // Restoring the checkbox from the item on each bind stops a reused view from showing
            // the previous row's tick. Setting Checked from code raises no Click, so this does not
            // write back.
            convertView.FindViewById<CheckBox>(Resource.Id.CheckRow).Checked = row.Selezionato;

            return convertView;
        }
    }

    internal class cl_rowAgente : ArrayAdapter<AGENTI>
    {
        Activity context;
        Boolean storico = false;

        public cl_rowAgente(Activity context, IList<AGENTI> objects)
            : base(context, Android.Resource.Layout.SimpleListItem1, objects)
        {
            
            this.context = context;
        }

        /// <summary>
        /// Shows an agent's code and name in a RowRicerca_Note row.
        /// </summary>
        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            if (convertView == null)
            {
                convertView = this.context.LayoutInflater.Inflate(Resource.Layout.RowRicerca_Note, null);
            }

            var row = this.GetItem(position);

            convertView.FindViewById<TextView>(Resource.Id.textView5).Text = row.CODICE;
            convertView.FindViewById<TextView>(Resource.Id.textView3).Text = row.NOME_AGENTE;

            return convertView;
        }
    }
}
