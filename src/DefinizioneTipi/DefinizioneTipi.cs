/*
 * Row adapters that fill Android list rows from in-memory collections: a selectable answer list, a
 * plain heading list, a monthly figures table, a collections summary, an open-items list and a
 * sales detail list. Each GetView inflates its row layout only when no recycled view is passed,
 * then rewrites every field from the item at that position, so anything a recycled view showed
 * before must be reset here. The open-items adapter also reads and writes the static state in
 * Cl_Ordine: its checkbox marks items in Cl_Ordine.myCollectionpartite and recomputes the total,
 * and tapping a text field copies one item into Cl_Ordine.mypart before starting the
 * IncassoPartita activity.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using IxteNia.GestioneApplicazione;

namespace IxteNia.DefinizioneTipi
{
    /// <summary>
    /// Adapter for a list of answers where each row has a checkbox; ticking or unticking a row
    /// writes Selezionata and CODICE_RISPOSTA back into the shared items list.
    /// </summary>
    public class cl_Riga_Select_Tabelle : BaseAdapter<TableItem_Risposte_Tabellari>
    {
        /// <summary>
        /// Public and held by reference, so the caller sees the selection changes made by the
        /// checkbox handler in this same list.
        /// </summary>
        public List<TableItem_Risposte_Tabellari> items;
        Activity context;

        public cl_Riga_Select_Tabelle(Activity context, List<TableItem_Risposte_Tabellari> items)
        {
            this.context = context;
            this.items = items;        }
        /// <summary>
        /// The row id is simply the position, so ids are not stable if items are inserted or
        /// removed.
        /// </summary>
        public override long GetItemId(int position)
        {
            return position;
        }
        public override TableItem_Risposte_Tabellari this[int position]
        {
            get { return items[position]; }
        }
        public override int Count
        {
            get { return items.Count; }
        }
        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            // Gate read by the checkbox handler: it is set to false while the row is being bound
            // below and back to true afterwards. The handler holds the flag of the GetView call
            // that inflated the view, not of later calls that reuse it.
            bool norispo = true;

            {
                if (convertView == null)
                {
                    convertView = context.LayoutInflater.Inflate(Resource.Layout.Row_Select_Risposte, null);

                    // The click handler is attached once, when the view is inflated; because the
                    // view is later reused for other positions, the handler finds its row by the
                    // position text currently shown in TH_POSIZIONE instead of using the position
                    // captured here.
                    CheckBox TH_CHK = convertView.FindViewById<CheckBox>(Resource.Id.TH_CHK);
                    TH_CHK.Click += delegate
                    {
                        try {
                            if (norispo)
                            {
                                var stt = convertView.FindViewById<TextView>(Resource.Id.TH_POSIZIONE).Text;
                                // Click fires after the checkbox has toggled, so Checked here is
                                // the new state. For a row showing position 3, ticking finds the
                                // first item whose Posizione is 3 and sets Selezionata to "S" and
                                // CODICE_RISPOSTA to "3".
                                if (TH_CHK.Checked) {
                                    if (items.Where(ee => ee.Posizione.ToString() == stt).Count() > 0)
                                    {
                                        if (items.Where(ee => ee.Posizione.ToString() == stt).First() != null)
                                        {
                                            items.Where(ee => ee.Posizione.ToString() == stt).First().Selezionata = "S";
                                            items.Where(ee => ee.Posizione.ToString() == stt).First().CODICE_RISPOSTA = stt;
                                        }
                                    }
                                }
                                else
                                {
                                    // Unticking finds the item by CODICE_RISPOSTA equal to the
                                    // shown position, so with the example above it matches the "3"
                                    // set on ticking, clears Selezionata, and then clears
                                    // CODICE_RISPOSTA on the item whose Posizione is 3.
                                    if (items.Where(ee =>ee.CODICE_RISPOSTA.ToString() == stt).Count() > 0)
                                    {
                                        if (items.Where(ee => ee.CODICE_RISPOSTA.ToString() == stt).First() != null)
                                        {
                                            items.Where(ee => ee.CODICE_RISPOSTA.ToString() == stt).First().Selezionata = "";
                                            items.Where(ee => ee.Posizione.ToString() == stt).First().CODICE_RISPOSTA = "";
                                        }
                                    }
                                }
                            }
                        }
                        catch (Exception)
                        {

                        }                        
                        
                    };
                }

                Java.Lang.Object _newObject = GetItem(position);
                // TH_POSIZIONE must hold exactly Posizione.ToString(), because the click handler
                // matches items against this text.
                convertView.FindViewById<TextView>(Resource.Id.TH_POSIZIONE).Text = items[position].Posizione.ToString();
                // Shows the code written by the click handler, so after a tick and a list refresh
                // this column shows the position number.
                convertView.FindViewById<TextView>(Resource.Id.TH_CODICE).Text = items[position].CODICE_RISPOSTA;
                convertView.FindViewById<TextView>(Resource.Id.TH_DESCRIZIONE).Text = items[position].Descrizione;
                convertView.FindViewById<CheckBox>(Resource.Id.TH_CHK).Visibility = Android.Views.ViewStates.Invisible;
                // The two visibility calls leave the checkbox visible in every case.
                convertView.FindViewById<CheckBox>(Resource.Id.TH_CHK).Visibility = Android.Views.ViewStates.Visible;
                norispo = false;
                    // Checked is first reset and then set only for rows with Selezionata "S", so a
                    // recycled view does not keep the tick of the row it showed before.
                    convertView.FindViewById<CheckBox>(Resource.Id.TH_CHK).Checked = false;
                if (items[position].Selezionata == "S")
                {
                    convertView.FindViewById<CheckBox>(Resource.Id.TH_CHK).Checked = true;
                }
                norispo = true;
                _newObject = null;
                return convertView;
            }
        }
    }
    /// <summary>
    /// Adapter that shows only the Heading of each TableItem in a single-text row.
    /// </summary>
    public class cl_Stile_riga_alfa : BaseAdapter<TableItem>
    {
        private List<TableItem> items;
        Activity context;

        public cl_Stile_riga_alfa(Activity context, List<TableItem> items)
        {
            this.context = context;
            this.items = items;                    }

        public override long GetItemId(int position)
        {
            return position;
        }

        public override TableItem this[int position]
        {
            get { return items[position]; }
        }

        public override int Count
        {
            get { return items.Count; }
        }

        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            var item = items[position];



            if (convertView == null)
            {
                convertView = context.LayoutInflater.Inflate(Resource.Layout.Riga_Alfa, null);
            }
            convertView.FindViewById<TextView>(Resource.Id.Heading).Text = item.Heading;
            // Clearing the local has no effect on the list entry itself.
            item = null;
            return convertView;
        }
    }
    /// <summary>
    /// Adapter for a table of monthly figures; the base ArrayAdapter holds the items, and GetItem
    /// reads from it.
    /// </summary>
    internal class Cl_Stile_Riga_ConsBors : ArrayAdapter<GEST_BORS>
    {
        private Activity context;



        /// <summary>
        /// The SimpleListItem1 layout passed to the base is not used for rows, because GetView
        /// inflates its own layout.
        /// </summary>
        public Cl_Stile_Riga_ConsBors(Activity context, IList<GEST_BORS> objects)
            : base(context, Android.Resource.Layout.SimpleListItem1, objects)
        {



            this.context = context;



        }



        public override View GetView(int position, View convertView, ViewGroup parent)
        {



            if (convertView == null)
            {



                convertView = context.LayoutInflater.Inflate(Resource.Layout.Riga_TabellaCBORS, null);



            }



            var item = GetItem(position);



            // Each lookup may return null if the row layout lacks that view, and the checks below
            // skip such fields, so one adapter can serve layouts showing only some of the columns.
            var ANNO = convertView.FindViewById<TextView>(Resource.Id.ANNO);
            var MESE = convertView.FindViewById<TextView>(Resource.Id.MESE);
            var FATTURATO = convertView.FindViewById<TextView>(Resource.Id.FATTURATO);
            var OMAGGI = convertView.FindViewById<TextView>(Resource.Id.OMAGGI);
            var CONSFATTURATO = convertView.FindViewById<TextView>(Resource.Id.CONSFATTURATO);
            var CONSOMAGGI = convertView.FindViewById<TextView>(Resource.Id.CONSOMAGGI);
            var SPESO_FAT_ORD = convertView.FindViewById<TextView>(Resource.Id.SPESO_FAT_ORD);
            var SPESO_OMA_ORD = convertView.FindViewById<TextView>(Resource.Id.SPESO_OMA_ORD);
            if (ANNO != null)
            {
                // Every column, ANNO and MESE included, is written with two decimals in the
                // current culture, e.g. 7 becomes "7.00" and 1234.5 becomes "1234.50".
                ANNO.Text = string.Format("{0:0.00}", item.ANNO);
            }
            if (MESE != null)
            {
                MESE.Text = string.Format("{0:0.00}", item.MESE);
            }
            if (FATTURATO != null)
            {
                FATTURATO.Text = string.Format("{0:0.00}", item.FATTURATO);
            }
                if (OMAGGI != null)
            {
                OMAGGI.Text = string.Format("{0:0.00}", item.OMAGGI);
            }
            if (CONSFATTURATO != null)
            {
                CONSFATTURATO.Text = string.Format("{0:0.00}", item.CONSFATTURATO);
            }
            if (CONSOMAGGI != null)
            {
                CONSOMAGGI.Text = string.Format("{0:0.00}", item.CONSOMAGGI);
            }
            if (SPESO_FAT_ORD != null)
            {
                SPESO_FAT_ORD.Text = string.Format("{0:0.00}", item.SPESO_FAT_ORD);
            }
            if (SPESO_OMA_ORD != null)
            {
                SPESO_OMA_ORD.Text = string.Format("{0:0.00}", item.SPESO_OMA_ORD);
            }
            return convertView;



        }



    }



    /// <summary>
    /// Adapter for the summary of amounts collected per item, showing customer, document, cheque
    /// date, total collected and days overdue.
    /// </summary>
    class Cl_Stile_Riga_Incassi : ArrayAdapter<Item_Partita>
    {
        private Activity context;


        public Cl_Stile_Riga_Incassi(Activity context, IList<Item_Partita> objects) : base(context, Android.Resource.Layout.SimpleListItem1, objects)
        {
            this.context = context;
        }

        public override View GetView(int position, View convertView, ViewGroup parent)
        {

                // This lookup assumes the inflated layout contains all the ids below; any that is
                // missing raises a null reference when its Text is set.
                if (convertView == null)
                    convertView = context.LayoutInflater.Inflate(Resource.Layout.Riga_IncassiVertical, null);
            var item = GetItem(position);
            var az = convertView.FindViewById<TextView>(Resource.Id.AZ);
            az.Text = item.NomeCliente;
            convertView.FindViewById<TextView>(Resource.Id.DATADOC).Text = item.DataDocumento;
            convertView.FindViewById<TextView>(Resource.Id.NUMERODOC).Text = item.NumeroDocumento;
            // Only a null DataAssegno falls back to today's date in dd/MM/yy; an empty string is
            // shown as is.
            if (item.DataAssegno != null)
            {
                convertView.FindViewById<TextView>(Resource.Id.DATAASS).Text = item.DataAssegno;
            }else
            {
                convertView.FindViewById<TextView>(Resource.Id.DATAASS).Text = DateTime.Today.ToString("dd/MM/yy");
            }
            
            // Shows the sum of the three collection amounts, e.g. 100 + 50.5 + 0 is shown as
            // "150.50".
            convertView.FindViewById<TextView>(Resource.Id.DAPAGTOT).Text = string.Format("{0:0.00}", item.Incasso + item.Incasso2 + item.Incasso3);
            convertView.FindViewById<TextView>(Resource.Id.GIORNIRITARDO).Text = item.giorniritardo.ToString();
            item = null;
            return convertView;

        }
    }



    /// <summary>
    /// Adapter for the list of open items (partite). Its rows let the user select items for a total
    /// and open the collection screen for one item.
    /// </summary>
    class Cl_Stile_Riga_Partita : ArrayAdapter<Item_Partita>
    {
        private Activity context;
        
        
        public Cl_Stile_Riga_Partita(Activity context, IList<Item_Partita> objects)
          : base(context, Android.Resource.Layout.SimpleListItem1, objects)
        {
            this.context = context;
        }

        /// <summary>
        /// Opens the collection screen for the item at position. It does nothing while
        /// Cl_Ordine.In_Incasso is already true, which blocks a second screen from a repeated tap,
        /// or when the list is not showing open items.
        /// </summary>
        private void  Incassa(int position, View convertView)
        {
            if (Cl_Ordine.In_Incasso)
                return;
            if (!Cl_Ordine.tipo_partite_aperte)
                return;
            Intent WEB = new Intent(context, typeof(IncassoPartita));
            // The flags, the tapped view, the copied item and the position are stored in Cl_Ordine
            // before the activity starts, because that is the only channel shown here through
            // which IncassoPartita gets the item.
            Cl_Ordine.In_Incasso = true;
            Cl_Ordine.No_Activity_part = true;
            // The "salda" extra is passed as the string "false", not as a boolean.
            WEB.PutExtra("salda", "false");
            Cl_Ordine.MyView_Partita = convertView;
            // position must be a valid index into myCollectionpartite; the callers pass the value
            // of GetPositionForView without checking it.
            Cl_Ordine.mypart = Cl_Ordine.myCollectionpartite[position];
            Cl_Ordine.mypart.Incasso = Cl_Ordine.myCollectionpartite[position].Incasso;

            Cl_Ordine.mypart.Abi = Cl_Ordine.myCollectionpartite[position].Abi;
            Cl_Ordine.mypart.Cab = Cl_Ordine.myCollectionpartite[position].Cab;
            Cl_Ordine.mypart.DaIncassare = Cl_Ordine.myCollectionpartite[position].DaIncassare;
            Cl_Ordine.mypart.DataAssegno = Cl_Ordine.myCollectionpartite[position].DataAssegno;
            Cl_Ordine.mypart.NumeroAssegno = Cl_Ordine.myCollectionpartite[position].NumeroAssegno;
            Cl_Ordine.mypart.Tipopagamento = Cl_Ordine.myCollectionpartite[position].Tipopagamento;
            Cl_Ordine.mypart.Totale = Cl_Ordine.myCollectionpartite[position].Totale;
            Cl_Ordine.mypart.Abbuono = Cl_Ordine.myCollectionpartite[position].Abbuono;
            Cl_Ordine.mypart.Incasso2 = Cl_Ordine.myCollectionpartite[position].Incasso2;

            Cl_Ordine.mypart.Abi2 = Cl_Ordine.myCollectionpartite[position].Abi2;
            Cl_Ordine.mypart.Cab2 = Cl_Ordine.myCollectionpartite[position].Cab2;
            Cl_Ordine.mypart.DataAssegno2 = Cl_Ordine.myCollectionpartite[position].DataAssegno2;
            Cl_Ordine.mypart.NumeroAssegno2 = Cl_Ordine.myCollectionpartite[position].NumeroAssegno2;
            Cl_Ordine.mypart.Tipopagamento2 = Cl_Ordine.myCollectionpartite[position].Tipopagamento2;
            Cl_Ordine.mypart.Abbuono2 = Cl_Ordine.myCollectionpartite[position].Abbuono2;
            Cl_Ordine.mypart.Incasso3 = Cl_Ordine.myCollectionpartite[position].Incasso3;
            Cl_Ordine.mypart.Abi3 = Cl_Ordine.myCollectionpartite[position].Abi3;
            Cl_Ordine.mypart.Cab3 = Cl_Ordine.myCollectionpartite[position].Cab3;
            Cl_Ordine.mypart.DataAssegno3 = Cl_Ordine.myCollectionpartite[position].DataAssegno3;
            Cl_Ordine.mypart.NumeroAssegno3 = Cl_Ordine.myCollectionpartite[position].NumeroAssegno3;
            Cl_Ordine.mypart.Tipopagamento3 = Cl_Ordine.myCollectionpartite[position].Tipopagamento3;
            Cl_Ordine.mypart.Abbuono3 = Cl_Ordine.myCollectionpartite[position].Abbuono3;
            Cl_Ordine.mypart.giorniritardo = Cl_Ordine.myCollectionpartite[position].giorniritardo;
            // Kept so the code handling the result can find the same item again in
            // myCollectionpartite.
            Cl_Ordine.Position_Partita = position;
            // The activity is started from the stored Cl_Ordine.PArtite_Activity rather than from
            // this adapter's context.
            Cl_Ordine.PArtite_Activity.StartActivity(WEB);
        }

        /// <summary>
        /// Sets the seleziona flag of the item at index ii to chk. Only that element changes, and
        /// an ii outside the collection changes nothing. The values read for the visible range are
        /// not used.
        /// </summary>
        void f_verificaCheck(int ii, bool chk)
        {
            int nPos = Cl_Ordine.MYListPartite.FirstVisiblePosition;
            int nLastPos = Cl_Ordine.MYListPartite.LastVisiblePosition;

            for (int i = 0; i <= Cl_Ordine.myCollectionpartite.Count - 1; i++)
            {
                if (ii == i)
                {
                    Cl_Ordine.myCollectionpartite[i].seleziona = chk;
                }
                if ((i >= nPos) && (i <= nLastPos))
                {
                    var chkY =  Cl_Ordine.myCollectionpartite[i].seleziona; 
                }

            }
        }
        /// <summary>
        /// Builds an open-items row. The horizontal or vertical layout is chosen by
        /// Cl_Applicazione.Layout_Vertical at inflation time, so views inflated before that setting
        /// changes keep their old layout.
        /// </summary>
        public override View GetView(int position, View convertView, ViewGroup parent)
        {

            if (convertView == null)
            {
                if (Cl_Applicazione.Layout_Vertical)
                {
                    convertView = context.LayoutInflater.Inflate(Resource.Layout.Riga_c2VERTICAL, null);
                }
                else
                {
                    convertView = context.LayoutInflater.Inflate(Resource.Layout.Riga_c2, null);
                }    

                CheckBox cb = convertView.FindViewById<CheckBox>(Resource.Id.checkBox1);
                // Click is raised only by a user tap, not when Checked is set in code below, so
                // binding a row never calls f_verificaCheck.
                cb.Click += delegate

                {
                    if (!Cl_Ordine.tipo_partite_aperte)
                        return;
                    CheckBox chk = convertView.FindViewById<CheckBox>(Resource.Id.checkBox1);

                    // Position is looked up when the tap happens, because this view is reused for
                    // other rows. GetPositionForView returns a negative value when the view is not
                    // in the list; then no item changes, but the total is still recomputed.
                    var position = Cl_Ordine.MYListPartite.GetPositionForView(convertView);
                    if (position >=0)
                    {
                            f_verificaCheck(position, chk.Checked);
                    }
                    Cl_Ordine.CalcolaTotdaInc();

                };

                // Tapping any of these text fields opens the collection screen for the row's
                // current position.
                convertView.FindViewById<TextView>(Resource.Id.NUMDOCUMENTO).Click += (o, e) =>
                {
                    var position = Cl_Ordine.MYListPartite.GetPositionForView(convertView);
                    Incassa(position,convertView);
                };
                convertView.FindViewById<TextView>(Resource.Id.DATADOCUMENTO).Click += (o, e) =>
                {
                    var position = Cl_Ordine.MYListPartite.GetPositionForView(convertView);
                    Incassa(position,convertView);
                };
                convertView.FindViewById<TextView>(Resource.Id.DataScadeunzaTx).Click += (o, e) =>
                {
                    var position = Cl_Ordine.MYListPartite.GetPositionForView(convertView);
                    Incassa(position, convertView);
                };
                convertView.FindViewById<TextView>(Resource.Id.TipoPartita).Click += (o, e) =>
                {
                    var position = Cl_Ordine.MYListPartite.GetPositionForView(convertView);
                    Incassa(position, convertView);
                };
                convertView.FindViewById<TextView>(Resource.Id.Totale).Click += (o, e) =>
                {
                    var position = Cl_Ordine.MYListPartite.GetPositionForView(convertView);
                    Incassa(position, convertView);
                };
                convertView.FindViewById<TextView>(Resource.Id.IMPINCASSATO).Click += (o, e) =>
                {
                    var position = Cl_Ordine.MYListPartite.GetPositionForView(convertView);
                    Incassa(position, convertView);
                };
                convertView.FindViewById<TextView>(Resource.Id.NETTO2).Click += (o, e) =>
                {
                    var position = Cl_Ordine.MYListPartite.GetPositionForView(convertView);
                    Incassa(position, convertView);
                };
            }
            var item =GetItem(position);


            var numd=convertView.FindViewById<TextView>(Resource.Id.NUMDOCUMENTO);
            numd.Text = item.NumeroDocumento;
            var colore = Android.Graphics.Color.Black;



            // The stored dates are parsed with the current culture and shown with two-digit years,
            // e.g. a 5 March date is shown as "05/03/..".
            convertView.FindViewById<TextView>(Resource.Id.DATADOCUMENTO).Text = Convert.ToDateTime(item.DataDocumento).ToString("dd/MM/yy");
            convertView.FindViewById<TextView>(Resource.Id.TipoPartitaTx).Text = item.TipoPartita;

            convertView.FindViewById<TextView>(Resource.Id.DataScadeunzaTx).Text = Convert.ToDateTime(item.DataScadenza).ToString("dd/MM/yy");
            convertView.FindViewById<TextView>(Resource.Id.TipoPartita).Text = item.TipoPartita;
            // When VELLAVIA is set, items of type "3" whose due date is before today minus
            // Cl_Cliente.fidogiorni are shown in red. With fidogiorni 30, an item due 40 days ago
            // is red and one due 20 days ago is not.
            if (Cl_Applicazione.VELLAVIA)
            {

                if (convertView.FindViewById<TextView>(Resource.Id.TipoPartitaTx).Text == "3")
                {
                    // The due date is parsed back from the dd/MM/yy text just written, so the
                    // comparison uses the same two-digit-year date that is shown.
                    if (DateTime.ParseExact(convertView.FindViewById<TextView>(Resource.Id.DataScadeunzaTx).Text, "dd/MM/yy", System.Globalization.CultureInfo.CurrentCulture) < DateTime.Today.AddDays(-Cl_Cliente.fidogiorni))
                    {
                        colore = Android.Graphics.Color.Red;
                    }
                }
            }
            // Colour is applied to all text fields on every bind, and colore starts as black, so a
            // recycled row never keeps the red of an earlier row.
            convertView.FindViewById<TextView>(Resource.Id.NETTO2).SetTextColor(colore);
            convertView.FindViewById<TextView>(Resource.Id.DATADOCUMENTO).SetTextColor(colore);
            convertView.FindViewById<TextView>(Resource.Id.DataScadeunzaTx).SetTextColor(colore);
            convertView.FindViewById<TextView>(Resource.Id.TipoPartita).SetTextColor(colore);
            convertView.FindViewById<TextView>(Resource.Id.Totale).SetTextColor(colore);
            convertView.FindViewById<TextView>(Resource.Id.IMPINCASSATO).SetTextColor(colore);
            numd.SetTextColor(colore);

            // Type codes "1" and "2" get their own labels; any other code, "3" included, is
            // labelled "Scad.".
            if (item.TipoPartita == "1")
                convertView.FindViewById<TextView>(Resource.Id.TipoPartita).Text = "A scad.";
            else
                if (item.TipoPartita == "2")
                convertView.FindViewById<TextView>(Resource.Id.TipoPartita).Text = "In pag.";
            else
                convertView.FindViewById<TextView>(Resource.Id.TipoPartita).Text = "Scad.";


            convertView.FindViewById<TextView>(Resource.Id.Totale).Text = string.Format("{0:0.00}", item.Totale);
            convertView.FindViewById<TextView>(Resource.Id.IMPINCASSATO).Text = string.Format("{0:0.00}", item.TotaleIncassato); 

            // These steps change the item itself: a null payment type becomes "", and a payment
            // type whose amount is zero is cleared, so the list data stays normalized after
            // display.
            if (item.Tipopagamento == null)
            {
                item.Tipopagamento = "";
            }
            if (item.Tipopagamento2 == null)
            {
                item.Tipopagamento2 = "";
            }
            if (item.Tipopagamento3 == null)
            {
                item.Tipopagamento3 = "";
            }
            if (item.Incasso == 0)
            {
                item.Tipopagamento = "";
            }
            if (item.Incasso2 == 0)
            {
                item.Tipopagamento2 = "";
            }
            if (item.Incasso3 == 0)
            {
                item.Tipopagamento3 = "";
            }

            // Lists the payment types of the non-zero amounts separated by spaces. With Incasso 0
            // and Incasso2 20 of type "AS", the text becomes " AS", with a leading space, because
            // each later part is prefixed by a space.
            convertView.FindViewById<TextView>(Resource.Id.editIncasso1).Text = "";

            if (item.Incasso != 0)
            {
            convertView.FindViewById<TextView>(Resource.Id.editIncasso1).Text = item.Tipopagamento;
            }
            if (item.Incasso2 != 0)
            {
                convertView.FindViewById<TextView>(Resource.Id.editIncasso1).Text = convertView.FindViewById<TextView>(Resource.Id.editIncasso1).Text +" "+ item.Tipopagamento2;
            }
            if (item.Incasso3 != 0)
            {
                convertView.FindViewById<TextView>(Resource.Id.editIncasso1).Text = convertView.FindViewById<TextView>(Resource.Id.editIncasso1).Text + " " + item.Tipopagamento3;
            }
            convertView.FindViewById<TextView>(Resource.Id.NETTO2).Text = string.Format("{0:0.00}", item.DaIncassare);
            // The tick comes from the item's seleziona flag, which f_verificaCheck keeps up to
            // date, so ticks follow the items rather than the reused views.
            CheckBox chk = convertView.FindViewById<CheckBox>(Resource.Id.checkBox1);
            {
                chk.Checked = item.seleziona;
            }
            item = null;
          
            return convertView;

        }

    }



    /// <summary>
    /// Adapter for the lines of a sales detail: list price and discounts, minimum quantity, net
    /// price, discount, ordered and previously sold quantity. Lines with an empty Articolo are
    /// drawn as shaded rows with the numeric columns blank.
    /// </summary>
    class Cl_Stile_RigaDettaglioCanvass : ArrayAdapter<TableArticoli_Canvass>

    {

        private Activity context;



        public Cl_Stile_RigaDettaglioCanvass(Activity context, IList<TableArticoli_Canvass> objects)
          : base(context, Android.Resource.Layout.SimpleListItem1, objects)
        {

            this.context = context;

        }



        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            if (convertView == null)
                convertView = context.LayoutInflater.Inflate(Resource.Layout.Riga_DettCanvass, null);

            var item = GetItem(position);
            // Background is first reset to white so a recycled view does not keep the shading of
            // an empty-article line.
            convertView.SetBackgroundColor(Android.Graphics.Color.White);
            // The check is only against the empty string; a null Articolo is shown as a normal
            // line.
            if (item.Articolo == "")
            {
                convertView.SetBackgroundColor(Android.Graphics.Color.WhiteSmoke);
            }
            var DESCRIZIONEARTICOLO = convertView.FindViewById<TextView>(Resource.Id.D_ART);
            DESCRIZIONEARTICOLO.Text = item.Descrizionearticolo;
            var PREZZO2 = convertView.FindViewById<TextView>(Resource.Id.D_PREZZO2);
            PREZZO2.Text = string.Format("{0:0.00}", item.prezzo_Lis);
            if (item.Articolo == "")
                PREZZO2.Text = "";

            var PERC1R = convertView.FindViewById<TextView>(Resource.Id.DSCO1);
            PERC1R.Text = string.Format("{0:0.00}", item.Sco1_Lis);
            if (item.Articolo == "")
                PERC1R.Text = "";

            var PERC2R = convertView.FindViewById<TextView>(Resource.Id.DSCO2);
            PERC2R.Text = string.Format("{0:0.00}", item.Sco2_Lis);
            if (item.Articolo == "")
                PERC2R.Text = "";

            var PERC3R = convertView.FindViewById<TextView>(Resource.Id.DSCO3);
            PERC3R.Text = string.Format("{0:0.00}", item.Sco3_Lis);
            if (item.Articolo == "")
                PERC3R.Text = "";

            var PERC4R = convertView.FindViewById<TextView>(Resource.Id.DSCO4);
            PERC4R.Text = string.Format("{0:0.00}", item.Sco4_Lis);
            if (item.Articolo == "")
                PERC4R.Text = "";

            var QTAMIN = convertView.FindViewById<TextView>(Resource.Id.D_MIN);
            // Quantities use the "0" format, which rounds to a whole number, e.g. 2.6 is shown as
            // "3".
            QTAMIN.Text = string.Format("{0:0}", item.qtaminima); 
            if (item.Articolo == "")
                QTAMIN.Text = "";
            
            var DPREZZO = convertView.FindViewById<TextView>(Resource.Id.D_PREZZO);
            DPREZZO.Text = string.Format("{0:0.00}", item.prezzo);

            var OLDQTAVEN = convertView.FindViewById<TextView>(Resource.Id.OLDQTAVEN);
            // This column is not blanked for empty-article lines, unlike the others.
            OLDQTAVEN.Text = string.Format("{0:0.00}", item.old_qtaven);

            // The net price depends on Cl_Ordine.sTipo_Canvass. For types T and K it is computed
            // from item.prezzo with the four list discounts passed as zero and only item.sconto
            // applied. For S, B, A and M the list price and all four list discounts are used. For
            // any other type the unadjusted prezzo set above remains.
            if ((Cl_Ordine.sTipo_Canvass == "T") || (Cl_Ordine.sTipo_Canvass == "K"))
            {
                DPREZZO.Text = string.Format("{0:0.00}", Cl_Ordine.F_PrNetto(item.prezzo, 0, 0, 0, 0, item.sconto, item.FlagTiposco));
            }
            else if ((Cl_Ordine.sTipo_Canvass == "S") || (Cl_Ordine.sTipo_Canvass == "B")|| (Cl_Ordine.sTipo_Canvass == "A") || (Cl_Ordine.sTipo_Canvass == "M"))
            {
                DPREZZO.Text = string.Format("{0:0.00}", Cl_Ordine.F_PrNetto(item.prezzo_Lis, item.Sco1_Lis, item.Sco2_Lis, item.Sco3_Lis, item.Sco4_Lis, item.sconto, item.FlagTiposco));
            }
            else if (Cl_Ordine.sTipo_Canvass == "P")
            {
                // For type P the base price is item.prezzo or item.prezzo_Lis, depending on
                // Cl_Applicazione.Tipo_Azienda, with the same list discounts and sconto in both
                // cases.
                if (Cl_Applicazione.Tipo_Azienda == "VALDATEC")
                {
                    DPREZZO.Text = string.Format("{0:0.00}", Cl_Ordine.F_PrNetto(item.prezzo, item.Sco1_Lis, item.Sco2_Lis, item.Sco3_Lis, item.Sco4_Lis, item.sconto, item.FlagTiposco));
                }
                else
                {
                    DPREZZO.Text = string.Format("{0:0.00}", Cl_Ordine.F_PrNetto(item.prezzo_Lis, item.Sco1_Lis, item.Sco2_Lis, item.Sco3_Lis, item.Sco4_Lis, item.sconto, item.FlagTiposco));
                }
            }
            // Blanking comes after the price calculation, so empty-article lines show no price
            // whatever the type.
            if (item.Articolo == "")
                DPREZZO.Text = "";

            var DSCONTO = convertView.FindViewById<TextView>(Resource.Id.D_SCONTO);
            DSCONTO.Text = string.Format("{0:0.00}", item.sconto);
            if (item.Articolo == "")
                DSCONTO.Text = "";
            var DQTA = convertView.FindViewById<TextView>(Resource.Id.DQTA);
            DQTA.Text = string.Format("{0:0}", item.qtaord);
            if (item.Articolo == "")
                DQTA.Text = "";


            return convertView;



        }



    }
}
