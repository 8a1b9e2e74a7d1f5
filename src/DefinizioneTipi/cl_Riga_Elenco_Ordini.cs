/*
 * Turns each order-header item into one row of the orders list. It inflates a vertical or
 * horizontal row layout depending on Cl_Applicazione.Layout_Vertical, then fills texts, icons and
 * colours from the item and from app-wide settings. Android recycles row views, so click handlers
 * are attached only when a view is first inflated, and each handler reads the row index from its
 * control's Tag when clicked. That way a reused view acts on the item it currently shows. The
 * documents button forwards the chosen order to the owning ElencoOrdini; the image control calls
 * Cl_Applicazione.Call_Stat with the order's date and number.
 */
using System;
using System.Collections.Generic;
using Android.App;
using Android.Views;
using Android.Widget;
using IxteNia.GestioneApplicazione;
using Android.Graphics;
using System.IO;

namespace IxteNia.DefinizioneTipi
{
    class cl_Riga_Elenco_Ordini: ArrayAdapter<TableItem_TesOrdine>
    {
        private Activity context;
        /// <summary>
        /// Activity that receives the documents-menu request for a clicked row.
        /// </summary>
        ElencoOrdini parent_Act;
        /// <summary>
        /// Passed through unchanged to Call_Stat when the image control is clicked.
        /// </summary>
        bool storico;
        public cl_Riga_Elenco_Ordini(Activity context, IList<TableItem_TesOrdine> objects,bool _storico,ElencoOrdini elenOrd)
            : base(context, Android.Resource.Id.Text1, objects)
        {
            this.context = context;
            this.parent_Act = elenOrd;
            storico = _storico;
        }

        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            // Only freshly inflated views get click handlers; a recycled view already has one, and
            // adding another would run the action twice per click.
            bool nuovo = convertView == null;
            if (convertView == null)
            {
                if (Cl_Applicazione.Layout_Vertical)
                {
                    convertView = context.LayoutInflater.Inflate(IxteNia.Resource.Layout.Righe_elenco_ordini, null);
                }
                else
                {
                    convertView = context.LayoutInflater.Inflate(IxteNia.Resource.Layout.Righe_elenco_ordini_h , null);
                }
            }
            TableItem_TesOrdine t = GetItem(position);
            ImageView msg=convertView.FindViewById<ImageView>(Resource.Id.msg);
            // Hidden first because a recycled view may still be Visible from another row; only the
            // TentataVendita branch shows it again.
            msg.Visibility = ViewStates.Gone;
            
            convertView.FindViewById<TextView>(Resource.Id.DL_TO_Numero_Ordine).Text = t.NumeroOrdine;
            // Convert.ToDateTime parses the stored string with the current culture; the output
            // keeps only day, month and a two-digit year.
            convertView.FindViewById<TextView>(Resource.Id.DL_TO_Data).Text = Convert.ToDateTime(t.DataOrdine).ToString("dd/MM/yy");
            convertView.FindViewById<TextView>(Resource.Id.DL_TO_Data_Cons).Text = Convert.ToDateTime(t.DataConsegna).ToString("dd/MM/yy");
            convertView.FindViewById<TextView>(Resource.Id.DL_TO_Cliente).Text = t.Nome_Cliente;
            // Cleared so a recycled view never keeps the previous row's total when this row's type
            // has none.
            convertView.FindViewById<TextView>(Resource.Id.DL_TO_Totale_Ordine).Text = "";
            // Only types F, D and S show amounts; "0.00" pads to two decimals, so 12.5 shows as
            // "12.50".
            if ((t.TipoDocumento == "F") || (t.TipoDocumento == "D") || (t.TipoDocumento == "S"))
            {
                convertView.FindViewById<TextView>(Resource.Id.DL_TO_Totale_Ordine).Text = "Tot.: " + string.Format("{0:0.00}", t.totale) + "  ";
                convertView.FindViewById<TextView>(Resource.Id.DL_TO_Totale_Ordine).Text += "  Inc.: " + string.Format("{0:0.00}", t.Incasso) + "  ";
            }
            convertView.FindViewById<TextView>(Resource.Id.DL_TO_Codice_Cliente).Text = t.CodiceCliente;
            // Invisible rather than Gone keeps the icon's space, so columns stay aligned; a null
            // sricezione also counts as not equal to "" and shows the icon.
            convertView.FindViewById<ImageView>(Resource.Id.DL_stato_ricezione0).Visibility = (t.sricezione != "") ? ViewStates.Visible : ViewStates.Invisible;
            convertView.FindViewById<TextView>(Resource.Id.DL_TO_Stampa).Text = t.Scontrino ? "S" : "";
            convertView.FindViewById<TextView>(Resource.Id.DL_TO_caricato).Text = t.Caricato == null ? "" : t.Caricato;
            convertView.FindViewById<TextView>(Resource.Id.DL_TO_annullato).Text = t.Annullato == null ? "" : t.Annullato;
            convertView.FindViewById<TextView>(Resource.Id.DL_TO_provvisorio).Text = t.Provvisorio == null ? "" : t.Provvisorio;
            convertView.FindViewById<TextView>(Resource.Id.DL_TO_Tipo_Documento).Text = "";
            if (Cl_Applicazione.Layout_Vertical)
            {
                string Codice_terminale = Cl_Applicazione.Codice_terminale;
                // SOFTEVOLUTION or Watt_Desktop use Codicegente; otherwise a type R document under
                // InterfacciaM2 may take the customer-return sectional instead.
                if (Cl_Applicazione.SOFTEVOLUTION || Cl_Applicazione.Watt_Desktop) Codice_terminale = Cl_Applicazione.Codicegente;
                else
                    if (t.TipoDocumento == "R" & Cl_Applicazione.InterfacciaM2)
                    {
                        // Falls back to Codice_terminale when Obj_vendita is null, or when its
                        // Sezionale_ResoCliente is null or empty.
                        Codice_terminale = Cl_Applicazione.Obj_vendita == null ? Cl_Applicazione.Codice_terminale : Cl_Applicazione.Obj_vendita.Sezionale_ResoCliente == null ? Cl_Applicazione.Codice_terminale : Cl_Applicazione.Obj_vendita.Sezionale_ResoCliente == "" ? Cl_Applicazione.Codice_terminale : Cl_Applicazione.Obj_vendita.Sezionale_ResoCliente;
                    }
                // Default label is prefix, code, slash, number; with code "T1" and number "15" it
                // reads "<prefix> T1/15".
                convertView.FindViewById<TextView>(Resource.Id.DL_TO_Tipo_Documento).Text = (Cl_Applicazione.Obj_vendita.Descrizione_Prefisso_Doc(t.TipoDocumento)) + " " + Codice_terminale + "/" + t.NumeroDocumento;
                if (Cl_Applicazione.InterfacciaM2)
                {
                    // Under InterfacciaM2 the number comes first, so the same values give
                    // "<prefix> 15/T1".
                    convertView.FindViewById<TextView>(Resource.Id.DL_TO_Tipo_Documento).Text = (Cl_Applicazione.Obj_vendita.Descrizione_Prefisso_Doc(t.TipoDocumento)) + " " + t.NumeroDocumento + "/" + Codice_terminale;
                }
                else
                {
                    // For Maestrale, receipt rows replace the document prefix with "Sco" but keep
                    // the code/number part.
                    if (t.Scontrino && Cl_Applicazione.Interfaccia_Maestrale) convertView.FindViewById<TextView>(Resource.Id.DL_TO_Tipo_Documento).Text = "Sco " + Codice_terminale + "/" + t.NumeroDocumento;
                }
                convertView.FindViewById<TextView>(Resource.Id.DL_TO_Documento).Text = t.TipoDocumento;
                // Customer name is blanked for types C, P and X and for customer code 999001; the
                // customer code line is left as set.
                if (t.TipoDocumento == "C" || t.TipoDocumento == "P" || t.TipoDocumento == "X" || t.CodiceCliente == "999001") convertView.FindViewById<TextView>(Resource.Id.DL_TO_Cliente).Text = "";
                convertView.FindViewById<TextView>(Resource.Id.DL_TO_Num_Documento).Text = t.NumeroDocumento;
            }
            // With no document number the order number is appended to the existing label, giving
            // "<prefix> T1/" plus the order number in vertical mode, or just the order number in
            // horizontal mode, where the label stayed empty.
            if (t.NumeroDocumento == "") convertView.FindViewById<TextView>(Resource.Id.DL_TO_Tipo_Documento).Text = convertView.FindViewById<TextView>(Resource.Id.DL_TO_Tipo_Documento).Text + t.NumeroOrdine;
            ImageView chiudi = convertView.FindViewById<ImageView>(Resource.Id.DL_TO_Segnalibro_Ordini_chiudi);

            // Updated on every call, not only on inflation, so the handler attached earlier
            // resolves the row this view now shows.
            chiudi.Tag = position;
            if (nuovo) chiudi.Click += (b, c) => {
                TableItem_TesOrdine Tit = GetItem((int)chiudi.Tag);
                if (Tit != null)
                {
                    Cl_Applicazione.Call_Stat(600, Convert.ToDateTime(Tit.DataOrdine), Tit.NumeroOrdine, storico, System.IO.Path.Combine(System.Environment.GetFolderPath(System.Environment.SpecialFolder.Personal), "logo.png"), context,"");

                }
            };

            #region Gestione distributori
            // Distributor mode collapses the image control to zero width and hides the amounts.
            if (Cl_Applicazione.Gestione_Distributori)
            {
                var lp_Del = chiudi.LayoutParameters;
                lp_Del.Width = 0;
                chiudi.LayoutParameters = lp_Del;
                chiudi.RefreshDrawableState();
                chiudi.Visibility = ViewStates.Invisible;
                convertView.FindViewById<TextView>(Resource.Id.DL_TO_Totale_Ordine).Visibility = ViewStates.Invisible;
            }
            #endregion
            //Gestione Num Ordine rif
            convertView.FindViewById<TextView>(Resource.Id.DL_TO_Num_ordine_riferimento).Text = (t.NumeroOrdRif != null && t.NumeroOrdRif != "") ? ("N. sco.: " + t.NumeroOrdRif) : "";
            // Forced visible every time; with no reference number the text is simply empty.
            convertView.FindViewById<TextView>(Resource.Id.DL_TO_Num_ordine_riferimento).Visibility = ViewStates.Visible;

            //Gestione tentata vendita
            if (Cl_Applicazione.TentataVendita)
            {
                // Both branches set every colour because recycled views would otherwise keep grey
                // from a cancelled row.
                if (t.Annullato == "S")
                {
                    convertView.FindViewById<TextView>(Resource.Id.DL_TO_Numero_Ordine).SetTextColor(Color.Gray);
                    convertView.FindViewById<TextView>(Resource.Id.DL_TO_Data).SetTextColor(Color.Gray);
                    convertView.FindViewById<TextView>(Resource.Id.DL_TO_Data_Cons).SetTextColor(Color.Gray);
                    convertView.FindViewById<TextView>(Resource.Id.DL_TO_Cliente).SetTextColor(Color.Gray);
                    convertView.FindViewById<TextView>(Resource.Id.DL_TO_Totale_Ordine).SetTextColor(Color.Gray);
                    convertView.FindViewById<TextView>(Resource.Id.DL_TO_Codice_Cliente).SetTextColor(Color.Gray);
                    convertView.FindViewById<TextView>(Resource.Id.DL_TO_Num_ordine_riferimento).SetTextColor(Color.Gray); 
                }
                else
                {
                    convertView.FindViewById<TextView>(Resource.Id.DL_TO_Numero_Ordine).SetTextColor(Color.Black);
                    convertView.FindViewById<TextView>(Resource.Id.DL_TO_Data).SetTextColor(Color.Black);
                    convertView.FindViewById<TextView>(Resource.Id.DL_TO_Data_Cons).SetTextColor(Color.Black);
                    convertView.FindViewById<TextView>(Resource.Id.DL_TO_Cliente).SetTextColor(Color.Black);
                    convertView.FindViewById<TextView>(Resource.Id.DL_TO_Totale_Ordine).SetTextColor(Color.Black);
                    convertView.FindViewById<TextView>(Resource.Id.DL_TO_Codice_Cliente).SetTextColor(Color.Black);
                    // The loaded icon is driven only here, for non-cancelled rows, and shows only
                    // when Caricato is exactly "S".
                    convertView.FindViewById<ImageView>(Resource.Id.DL_stato_ricezione).Visibility = (t.Caricato == "S" ? ViewStates.Visible : ViewStates.Invisible);
                    convertView.FindViewById<TextView>(Resource.Id.DL_TO_Num_ordine_riferimento).SetTextColor(Color.Black);
                }
                // && binds tighter than ||, so this reads as (type P and Bloccato "X") or
                // (Watt_Desktop and Provvisorio "X").
                if (t.TipoDocumento == "P" && t.Bloccato == "X" || (Cl_Applicazione.Watt_Desktop && t.Provvisorio == "X")) msg.Visibility = ViewStates.Visible;
            }
            Button menu = convertView.FindViewById<Button>(Resource.Id.DL_TO_Documenti);
            menu.Tag = position;
            if (nuovo) menu.Click += (b, c) => {
                TableItem_TesOrdine Tit = GetItem((int)menu.Tag);
                // convertView is the view captured at inflation, and it is the same object later
                // reused for other rows. The provisional flag is taken from the displayed text,
                // which holds Provvisorio or "".
                if (Tit != null) parent_Act.Setting_Menu_Documenti(Tit.NumeroOrdine, Tit.TipoDocumento, convertView, Tit.Caricato, convertView.FindViewById<TextView>(Resource.Id.DL_TO_provvisorio).Text == "X");
            };

            t = null;
            return convertView;
        }
    }
}
