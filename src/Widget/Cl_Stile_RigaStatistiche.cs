/*
 * Turns each Statistiche record into one ListView row: a group description and year, a background
 * colour chosen from the header flags, and thirteen Cl_TextView cells G1 to G13, where G1 to G12
 * take the values suffixed 01 to 12 and G13 the one suffixed Anno. Rows whose SubTotale is "D"
 * show the Dis_Venduto series and also pass each number to the cell's valore field, which
 * Cl_TextView draws as a coloured bar. All other rows show text only, in the series picked by the
 * static Cl_Applicazione.Quale_Valore. Every cell is cleared before it is filled, because Android
 * hands back recycled row views that still hold an earlier row's content.
 */
using System;
using System.Collections.Generic;
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.Views;
using Android.Widget;
using IxteNia.GestioneApplicazione;

namespace IxteNia.DefinizioneTipi
{
    /// <summary>
    /// The base ArrayAdapter gets the platform's simple one-line layout only to satisfy its
    /// constructor; GetView below inflates its own layout and never calls the base version.
    /// </summary>
    class Cl_Stile_RigaStatistiche : ArrayAdapter<Statistiche>
    {
        /// <summary>
        /// The activity whose LayoutInflater GetView uses to build a row view when no recycled one
        /// is offered.
        /// </summary>
        Activity context;
        /// <summary>
        /// objects is the backing list handed to ArrayAdapter; GetItem reads it by index, so list
        /// order is row order.
        /// </summary>
        public Cl_Stile_RigaStatistiche(Activity context, IList<Statistiche> objects) : base(context, Android.Resource.Layout.SimpleListItem1, objects)
        {
            this.context = context;
        }

        /// <summary>
        /// The ListView calls this for each visible row. convertView is an earlier row to reuse, or
        /// null, and the returned view is what gets shown, so every colour, text and bar it
        /// displays must be set again on every call.
        /// </summary>
        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            Statistiche extra;

            // Only a null convertView needs a fresh inflate, since a reused one already has the
            // layout with all thirteen cells. Passing null as the parent means the layout_
            // attributes on the row's root element are not applied.
            if (convertView == null)
            {
                try
                {
                    convertView = context.LayoutInflater.Inflate(Resource.Layout.Cl_Stile_RigaStatistiche, null);
                }
                catch (System.Exception)
                {
                }

            }
            // GetItem returns the record at this position in the list given to the constructor.
            extra = this.GetItem(position);

            // The description and year are shown as stored, with no formatting.
            convertView.FindViewById<TextView>(Resource.Id.DescrizioneGruppo).Text = extra.DescrizioneGruppo;
            convertView.FindViewById<TextView>(Resource.Id.Anno).Text = extra.Anno;

            // Both colour resets run first because a recycled row may still carry coral or beige
            // from the row it showed before; without them a plain row could keep the old colour.
            convertView.FindViewById<TextView>(Resource.Id.DescrizioneGruppo).SetBackgroundColor(Android.Graphics.Color.White);
            convertView.FindViewById<TextView>(Resource.Id.Anno).SetBackgroundColor(Android.Graphics.Color.White);
            // The checks run in this order, so "T" wins: a "T" row is coral even if it has a
            // description, "D" or any non-blank description gives beige, and everything else stays
            // white. A description of "  " trims to empty and stays white. When Intestazione is
            // neither "T" nor "D", DescrizioneGruppo gets trimmed, so it must not be null.
            if (extra.Intestazione == "T")
            {
                convertView.FindViewById<TextView>(Resource.Id.DescrizioneGruppo).SetBackgroundColor(Android.Graphics.Color.LightCoral);
                convertView.FindViewById<TextView>(Resource.Id.Anno).SetBackgroundColor(Android.Graphics.Color.LightCoral);
            }
            else if (extra.Intestazione == "D" || extra.DescrizioneGruppo.Trim() != "")
            {
                convertView.FindViewById<TextView>(Resource.Id.DescrizioneGruppo).SetBackgroundColor(Android.Graphics.Color.Beige);
                convertView.FindViewById<TextView>(Resource.Id.Anno).SetBackgroundColor(Android.Graphics.Color.Beige);
            }

            // All thirteen texts are blanked first so that a recycled row never shows an earlier
            // row's numbers. This also leaves every cell blank when Quale_Valore is not 0, 1 or 2
            // on a non-"D" row.
            convertView.FindViewById<Cl_TextView>(Resource.Id.G1).Text = "";
            convertView.FindViewById<Cl_TextView>(Resource.Id.G2).Text = "";
            convertView.FindViewById<Cl_TextView>(Resource.Id.G3).Text = "";
            convertView.FindViewById<Cl_TextView>(Resource.Id.G4).Text = "";
            convertView.FindViewById<Cl_TextView>(Resource.Id.G5).Text = "";
            convertView.FindViewById<Cl_TextView>(Resource.Id.G6).Text = "";
            convertView.FindViewById<Cl_TextView>(Resource.Id.G7).Text = "";
            convertView.FindViewById<Cl_TextView>(Resource.Id.G8).Text = "";
            convertView.FindViewById<Cl_TextView>(Resource.Id.G9).Text = "";
            convertView.FindViewById<Cl_TextView>(Resource.Id.G10).Text = "";
            convertView.FindViewById<Cl_TextView>(Resource.Id.G11).Text = "";
            convertView.FindViewById<Cl_TextView>(Resource.Id.G12).Text = "";
            convertView.FindViewById<Cl_TextView>(Resource.Id.G13).Text = "";
            // valore is reset to 0 for the same reason: Cl_TextView draws its bar from this field,
            // and 0 paints white, so only the SubTotale "D" rows below get coloured bars.
            convertView.FindViewById<Cl_TextView>(Resource.Id.G1).valore = 0;
            convertView.FindViewById<Cl_TextView>(Resource.Id.G2).valore = 0;
            convertView.FindViewById<Cl_TextView>(Resource.Id.G3).valore = 0;
            convertView.FindViewById<Cl_TextView>(Resource.Id.G4).valore = 0;
            convertView.FindViewById<Cl_TextView>(Resource.Id.G5).valore = 0;
            convertView.FindViewById<Cl_TextView>(Resource.Id.G6).valore = 0;
            convertView.FindViewById<Cl_TextView>(Resource.Id.G7).valore = 0;
            convertView.FindViewById<Cl_TextView>(Resource.Id.G8).valore = 0;
            convertView.FindViewById<Cl_TextView>(Resource.Id.G9).valore = 0;
            convertView.FindViewById<Cl_TextView>(Resource.Id.G10).valore = 0;
            convertView.FindViewById<Cl_TextView>(Resource.Id.G11).valore = 0;
            convertView.FindViewById<Cl_TextView>(Resource.Id.G12).valore = 0;
            convertView.FindViewById<Cl_TextView>(Resource.Id.G13).valore = 0;
            // SubTotale "D" rows ignore Quale_Valore and always show the Dis_Venduto series.
            if (extra.SubTotale == "D")
            {
                // Each cell shows its number with two decimals, or stays blank when the value is
                // exactly zero. For example, 1234.5 shows as "1234.50", and the decimal mark
                // follows the current culture.
                convertView.FindViewById<Cl_TextView>(Resource.Id.G1).Text = extra.Dis_Venduto_01 == 0 ? "" : string.Format("{0:0.00}", extra.Dis_Venduto_01);
                convertView.FindViewById<Cl_TextView>(Resource.Id.G2).Text = extra.Dis_Venduto_02 == 0 ? "" : string.Format("{0:0.00}", extra.Dis_Venduto_02);
                convertView.FindViewById<Cl_TextView>(Resource.Id.G3).Text = extra.Dis_Venduto_03 == 0 ? "" : string.Format("{0:0.00}", extra.Dis_Venduto_03);
                convertView.FindViewById<Cl_TextView>(Resource.Id.G4).Text = extra.Dis_Venduto_04 == 0 ? "" : string.Format("{0:0.00}", extra.Dis_Venduto_04);
                convertView.FindViewById<Cl_TextView>(Resource.Id.G5).Text = extra.Dis_Venduto_05 == 0 ? "" : string.Format("{0:0.00}", extra.Dis_Venduto_05);
                convertView.FindViewById<Cl_TextView>(Resource.Id.G6).Text = extra.Dis_Venduto_06 == 0 ? "" : string.Format("{0:0.00}", extra.Dis_Venduto_06);
                convertView.FindViewById<Cl_TextView>(Resource.Id.G7).Text = extra.Dis_Venduto_07 == 0 ? "" : string.Format("{0:0.00}", extra.Dis_Venduto_07);
                convertView.FindViewById<Cl_TextView>(Resource.Id.G8).Text = extra.Dis_Venduto_08 == 0 ? "" : string.Format("{0:0.00}", extra.Dis_Venduto_08);
                convertView.FindViewById<Cl_TextView>(Resource.Id.G9).Text = extra.Dis_Venduto_09 == 0 ? "" : string.Format("{0:0.00}", extra.Dis_Venduto_09);
                convertView.FindViewById<Cl_TextView>(Resource.Id.G10).Text = extra.Dis_Venduto_10 == 0 ? "" : string.Format("{0:0.00}", extra.Dis_Venduto_10);
                convertView.FindViewById<Cl_TextView>(Resource.Id.G11).Text = extra.Dis_Venduto_11 == 0 ? "" : string.Format("{0:0.00}", extra.Dis_Venduto_11);
                convertView.FindViewById<Cl_TextView>(Resource.Id.G12).Text = extra.Dis_Venduto_12 == 0 ? "" : string.Format("{0:0.00}", extra.Dis_Venduto_12);
                // G13 takes the Anno value, not a thirteenth numbered one.
                convertView.FindViewById<Cl_TextView>(Resource.Id.G13).Text = extra.Dis_Venduto_Anno == 0 ? "" : string.Format("{0:0.00}", extra.Dis_Venduto_Anno);
                // Only this branch sets valore, which Cl_TextView draws as a bar whose length is
                // that percentage of the cell width: 25 fills a quarter in green and -25 a quarter
                // in red. Values past 100 either way ask for more than the full width.
                convertView.FindViewById<Cl_TextView>(Resource.Id.G1).valore = extra.Dis_Venduto_01;
                convertView.FindViewById<Cl_TextView>(Resource.Id.G2).valore = extra.Dis_Venduto_02;
                convertView.FindViewById<Cl_TextView>(Resource.Id.G3).valore = extra.Dis_Venduto_03;
                convertView.FindViewById<Cl_TextView>(Resource.Id.G4).valore = extra.Dis_Venduto_04;
                convertView.FindViewById<Cl_TextView>(Resource.Id.G5).valore = extra.Dis_Venduto_05;
                convertView.FindViewById<Cl_TextView>(Resource.Id.G6).valore = extra.Dis_Venduto_06;
                convertView.FindViewById<Cl_TextView>(Resource.Id.G7).valore = extra.Dis_Venduto_07;
                convertView.FindViewById<Cl_TextView>(Resource.Id.G8).valore = extra.Dis_Venduto_08;
                convertView.FindViewById<Cl_TextView>(Resource.Id.G9).valore = extra.Dis_Venduto_09;
                convertView.FindViewById<Cl_TextView>(Resource.Id.G10).valore = extra.Dis_Venduto_10;
                convertView.FindViewById<Cl_TextView>(Resource.Id.G11).valore = extra.Dis_Venduto_11;
                convertView.FindViewById<Cl_TextView>(Resource.Id.G12).valore = extra.Dis_Venduto_12;
                // Each cell gets the same number as its text, so the bar and the figure always
                // agree for these rows.
                convertView.FindViewById<Cl_TextView>(Resource.Id.G13).valore = extra.Dis_Venduto_Anno;
            }
            else
            {
                // Quale_Valore is static application state read here, so a change shows only as
                // GetView runs again for each row. 0 selects the Totale_Venduto series, 1
                // Totale_Quantita and 2 Totale_Ettolitri.
                if (Cl_Applicazione.Quale_Valore == 0)
                {
                    // These rows leave valore at the 0 set above, so they show numbers without a
                    // coloured bar.
                    convertView.FindViewById<Cl_TextView>(Resource.Id.G1).Text = extra.Totale_Venduto_01 == 0 ? "" : string.Format("{0:0.00}", extra.Totale_Venduto_01);
                    convertView.FindViewById<Cl_TextView>(Resource.Id.G2).Text = extra.Totale_Venduto_02 == 0 ? "" : string.Format("{0:0.00}", extra.Totale_Venduto_02);
                    convertView.FindViewById<Cl_TextView>(Resource.Id.G3).Text = extra.Totale_Venduto_03 == 0 ? "" : string.Format("{0:0.00}", extra.Totale_Venduto_03);
                    convertView.FindViewById<Cl_TextView>(Resource.Id.G4).Text = extra.Totale_Venduto_04 == 0 ? "" : string.Format("{0:0.00}", extra.Totale_Venduto_04);
                    convertView.FindViewById<Cl_TextView>(Resource.Id.G5).Text = extra.Totale_Venduto_05 == 0 ? "" : string.Format("{0:0.00}", extra.Totale_Venduto_05);
                    convertView.FindViewById<Cl_TextView>(Resource.Id.G6).Text = extra.Totale_Venduto_06 == 0 ? "" : string.Format("{0:0.00}", extra.Totale_Venduto_06);
                    convertView.FindViewById<Cl_TextView>(Resource.Id.G7).Text = extra.Totale_Venduto_07 == 0 ? "" : string.Format("{0:0.00}", extra.Totale_Venduto_07);
                    convertView.FindViewById<Cl_TextView>(Resource.Id.G8).Text = extra.Totale_Venduto_08 == 0 ? "" : string.Format("{0:0.00}", extra.Totale_Venduto_08);
                    convertView.FindViewById<Cl_TextView>(Resource.Id.G9).Text = extra.Totale_Venduto_09 == 0 ? "" : string.Format("{0:0.00}", extra.Totale_Venduto_09);
                    convertView.FindViewById<Cl_TextView>(Resource.Id.G10).Text = extra.Totale_Venduto_10 == 0 ? "" : string.Format("{0:0.00}", extra.Totale_Venduto_10);
                    convertView.FindViewById<Cl_TextView>(Resource.Id.G11).Text = extra.Totale_Venduto_11 == 0 ? "" : string.Format("{0:0.00}", extra.Totale_Venduto_11);
                    convertView.FindViewById<Cl_TextView>(Resource.Id.G12).Text = extra.Totale_Venduto_12 == 0 ? "" : string.Format("{0:0.00}", extra.Totale_Venduto_12);
                    convertView.FindViewById<Cl_TextView>(Resource.Id.G13).Text = extra.Totale_Venduto_Anno == 0 ? "" : string.Format("{0:0.00}", extra.Totale_Venduto_Anno);
                }
                else if (Cl_Applicazione.Quale_Valore == 1)
                {
                    // The same blank-on-zero, two-decimal rule as above, applied to the
                    // Totale_Quantita fields.
                    convertView.FindViewById<Cl_TextView>(Resource.Id.G1).Text = extra.Totale_Quantita_01 == 0 ? "" : string.Format("{0:0.00}", extra.Totale_Quantita_01);
                    convertView.FindViewById<Cl_TextView>(Resource.Id.G2).Text = extra.Totale_Quantita_02 == 0 ? "" : string.Format("{0:0.00}", extra.Totale_Quantita_02);
                    convertView.FindViewById<Cl_TextView>(Resource.Id.G3).Text = extra.Totale_Quantita_03 == 0 ? "" : string.Format("{0:0.00}", extra.Totale_Quantita_03);
                    convertView.FindViewById<Cl_TextView>(Resource.Id.G4).Text = extra.Totale_Quantita_04 == 0 ? "" : string.Format("{0:0.00}", extra.Totale_Quantita_04);
                    convertView.FindViewById<Cl_TextView>(Resource.Id.G5).Text = extra.Totale_Quantita_05 == 0 ? "" : string.Format("{0:0.00}", extra.Totale_Quantita_05);
                    convertView.FindViewById<Cl_TextView>(Resource.Id.G6).Text = extra.Totale_Quantita_06 == 0 ? "" : string.Format("{0:0.00}", extra.Totale_Quantita_06);
                    convertView.FindViewById<Cl_TextView>(Resource.Id.G7).Text = extra.Totale_Quantita_07 == 0 ? "" : string.Format("{0:0.00}", extra.Totale_Quantita_07);
                    convertView.FindViewById<Cl_TextView>(Resource.Id.G8).Text = extra.Totale_Quantita_08 == 0 ? "" : string.Format("{0:0.00}", extra.Totale_Quantita_08);
                    convertView.FindViewById<Cl_TextView>(Resource.Id.G9).Text = extra.Totale_Quantita_09 == 0 ? "" : string.Format("{0:0.00}", extra.Totale_Quantita_09);
                    convertView.FindViewById<Cl_TextView>(Resource.Id.G10).Text = extra.Totale_Quantita_10 == 0 ? "" : string.Format("{0:0.00}", extra.Totale_Quantita_10);
                    convertView.FindViewById<Cl_TextView>(Resource.Id.G11).Text = extra.Totale_Quantita_11 == 0 ? "" : string.Format("{0:0.00}", extra.Totale_Quantita_11);
                    convertView.FindViewById<Cl_TextView>(Resource.Id.G12).Text = extra.Totale_Quantita_12 == 0 ? "" : string.Format("{0:0.00}", extra.Totale_Quantita_12);
                    convertView.FindViewById<Cl_TextView>(Resource.Id.G13).Text = extra.Totale_Quantita_Anno == 0 ? "" : string.Format("{0:0.00}", extra.Totale_Quantita_Anno);
                }
                else if (Cl_Applicazione.Quale_Valore == 2)
                {
                    // Third series, same layout: G1 to G12 from the 01 to 12 fields and G13 from
                    // Totale_Ettolitri_Anno.
                    convertView.FindViewById<Cl_TextView>(Resource.Id.G1).Text = extra.Totale_Ettolitri_01 == 0 ? "" : string.Format("{0:0.00}", extra.Totale_Ettolitri_01);
                    convertView.FindViewById<Cl_TextView>(Resource.Id.G2).Text = extra.Totale_Ettolitri_02 == 0 ? "" : string.Format("{0:0.00}", extra.Totale_Ettolitri_02);
                    convertView.FindViewById<Cl_TextView>(Resource.Id.G3).Text = extra.Totale_Ettolitri_03 == 0 ? "" : string.Format("{0:0.00}", extra.Totale_Ettolitri_03);
                    convertView.FindViewById<Cl_TextView>(Resource.Id.G4).Text = extra.Totale_Ettolitri_04 == 0 ? "" : string.Format("{0:0.00}", extra.Totale_Ettolitri_04);
                    convertView.FindViewById<Cl_TextView>(Resource.Id.G5).Text = extra.Totale_Ettolitri_05 == 0 ? "" : string.Format("{0:0.00}", extra.Totale_Ettolitri_05);
                    convertView.FindViewById<Cl_TextView>(Resource.Id.G6).Text = extra.Totale_Ettolitri_06 == 0 ? "" : string.Format("{0:0.00}", extra.Totale_Ettolitri_06);
                    convertView.FindViewById<Cl_TextView>(Resource.Id.G7).Text = extra.Totale_Ettolitri_07 == 0 ? "" : string.Format("{0:0.00}", extra.Totale_Ettolitri_07);
                    convertView.FindViewById<Cl_TextView>(Resource.Id.G8).Text = extra.Totale_Ettolitri_08 == 0 ? "" : string.Format("{0:0.00}", extra.Totale_Ettolitri_08);
                    convertView.FindViewById<Cl_TextView>(Resource.Id.G9).Text = extra.Totale_Ettolitri_09 == 0 ? "" : string.Format("{0:0.00}", extra.Totale_Ettolitri_09);
                    convertView.FindViewById<Cl_TextView>(Resource.Id.G10).Text = extra.Totale_Ettolitri_10 == 0 ? "" : string.Format("{0:0.00}", extra.Totale_Ettolitri_10);
                    convertView.FindViewById<Cl_TextView>(Resource.Id.G11).Text = extra.Totale_Ettolitri_11 == 0 ? "" : string.Format("{0:0.00}", extra.Totale_Ettolitri_11);
                    convertView.FindViewById<Cl_TextView>(Resource.Id.G12).Text = extra.Totale_Ettolitri_12 == 0 ? "" : string.Format("{0:0.00}", extra.Totale_Ettolitri_12);
                    convertView.FindViewById<Cl_TextView>(Resource.Id.G13).Text = extra.Totale_Ettolitri_Anno == 0 ? "" : string.Format("{0:0.00}", extra.Totale_Ettolitri_Anno);
                }

            }

            // Clearing the local variable does not touch the record, which the adapter's list
            // still holds.
            extra = null;

            // The same view object is returned whether it was inflated or reused, and the ListView
            // may hand it back later for another position.
            return convertView;

        }
    }
}
