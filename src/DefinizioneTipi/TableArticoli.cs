/*
 * Android list adapter that turns each catalogue row (a TableArticoli_Catalogo holding up to three
 * articles) into one view with three columns. When GetView inflates a new row layout, it wires
 * click handlers on the three images. Each handler records the tapped column and row in static
 * fields of Cl_Applicazione, prepares the order line through Cl_Ordine and opens the Riga_Ordine
 * activity. On every bind, the row position is written into the view Tag. Each article whose code
 * appears in Cl_Ordine.lista_ricerca_articoli is then filled from that search result, gets its
 * description and image size set, and is handed to Cl_Applicazione.Setta_View_Catalogo.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.Views;
using Android.Widget;
using Android.Graphics;
using Android.Media;
using Android.Graphics.Drawables;
using Android.App;
using Android.OS;
using IxteNia.GestioneApplicazione;

namespace IxteNia.DefinizioneTipi
{
    /// <summary>
    /// Adapter whose items are grid rows, not single articles: the article at index 0, 1 or 2 of a
    /// row's lista_articoli goes into column 1, 2 or 3.
    /// </summary>
    public class Cl_Riga_Articoli_Catalogo : BaseAdapter<TableArticoli_Catalogo>
    {
        List<TableArticoli_Catalogo> items;
       
        /// <summary>
        /// Used both to inflate row layouts and to start the Riga_Ordine activity from the click
        /// handlers.
        /// </summary>
        Android.App.Activity context;

        /// <summary>
        /// Built on the first image click and then reused by every later click from any row or
        /// column of this adapter.
        /// </summary>
        Intent Riga_ord;

        public Cl_Riga_Articoli_Catalogo(Android.App.Activity context, List<TableArticoli_Catalogo> items)
        {
            this.context = context;
            this.items = items;
        }

        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            String des = "";
            String cod = "";

            // Handlers are attached only when a layout is freshly inflated. A recycled view keeps
            // its handlers, which read convertView.Tag at click time, so they follow whatever
            // position the view was last bound to.
            if (convertView == null)
            {
                convertView = context.LayoutInflater.Inflate(Resource.Layout.ColonnaGrigliaCatalogo, null);

                if (convertView.FindViewById<ImageView>(Resource.Id.imageView1) != null)
                {
                    convertView.FindViewById<ImageView>(Resource.Id.imageView1).Click += delegate
                    {
                        // Without the code label the tap is ignored, because the product lookup
                        // below needs that text.
                        if (convertView.FindViewById<TextView>(Resource.Id.labCol1_1) == null)
                        {
                            return;
                        }

                        // Column index and row position are published before
                        // Imposta_Item_RigaORdine_Catalogo runs, which receives the same view and
                        // column.
                        Cl_Applicazione.NColonna = 0;
                        Cl_Applicazione.NRiga = (int)convertView.Tag;

                        Cl_Ordine.Imposta_Item_RigaORdine_Catalogo(convertView, 0);

                        // Products are matched by the code shown in the label. With no match,
                        // MyView_Riga_Catalogo keeps its previous value rather than being cleared.
                        var query2 =
                            from ee in Cl_Ordine.myCollection_Prodotti
                            where ee.Codice == convertView.FindViewById<TextView>(Resource.Id.labCol1_1).Text
                            select ee;
                        if (query2.Count() > 0)
                        {
                            Cl_Ordine.MyView_Riga_Catalogo = convertView;
                        }


                        // The intent is created lazily against the adapter's activity.
                        if (Riga_ord == null)
                        {
                            Riga_ord = new Intent(context, typeof(Riga_Ordine));
                        }
                        // An exception from StartActivity is caught and only its message kept in a
                        // local, so a failed launch ends the click without opening the order
                        // screen.
                        try
                        {
                            context.StartActivity(Riga_ord);                            
                        }

                        catch (Exception eee)
                        {
                            string errore = eee.Message;
                        }

                    };
                }


                if (convertView.FindViewById<ImageView>(Resource.Id.imageView2) != null)
                {
                    // Same flow as the first image, but for column index 1, reading the code from
                    // labCol2_1.
                    convertView.FindViewById<ImageView>(Resource.Id.imageView2).Click += delegate
                    {
                        if (convertView.FindViewById<TextView>(Resource.Id.labCol2_1) == null)
                        {
                            return;
                        }

                        Cl_Applicazione.NColonna = 1;
                        Cl_Applicazione.NRiga = (int)convertView.Tag;

                        Cl_Ordine.Imposta_Item_RigaORdine_Catalogo(convertView, 1);

                        var query2 =
                            from ee in Cl_Ordine.myCollection_Prodotti
                            where ee.Codice == convertView.FindViewById<TextView>(Resource.Id.labCol2_1).Text
                            select ee;
                        if (query2.Count() > 0)
                        {
                            Cl_Ordine.MyView_Riga_Catalogo = convertView;
                        }


                        if (Riga_ord == null)
                        {
                            Riga_ord = new Intent(context, typeof(Riga_Ordine));
                        }
                        try
                        {
                            context.StartActivity(Riga_ord);
                        }

                        catch (Exception eee)
                        {
                            string errore = eee.Message;
                        }

                    };
                }

                if (convertView.FindViewById<ImageView>(Resource.Id.imageView3) != null)
                {
                    // Same flow as the first image, but for column index 2, reading the code from
                    // labCol3_1.
                    convertView.FindViewById<ImageView>(Resource.Id.imageView3).Click += delegate
                    {
                        if (convertView.FindViewById<TextView>(Resource.Id.labCol3_1) == null)
                        {
                            return;
                        }

                        Cl_Applicazione.NColonna = 2;
                        Cl_Applicazione.NRiga = (int)convertView.Tag;

                        Cl_Ordine.Imposta_Item_RigaORdine_Catalogo(convertView, 2);

                        var query2 =
                            from ee in Cl_Ordine.myCollection_Prodotti
                            where ee.Codice == convertView.FindViewById<TextView>(Resource.Id.labCol3_1).Text
                            select ee;
                        if (query2.Count() > 0)
                        {
                            Cl_Ordine.MyView_Riga_Catalogo = convertView;
                        }

                        if (Riga_ord == null)
                        {
                            Riga_ord = new Intent(context, typeof(Riga_Ordine));
                        }
                        try
                        {
                            context.StartActivity(Riga_ord);
                        }

                        catch (Exception eee)
                        {
                            string errore = eee.Message;
                        }

                    };
                }


               




            }

            // Set on both new and recycled views. The click handlers cast it back to int to learn
            // which row was tapped.
            convertView.Tag = position;

            // With no search list, nothing below runs and the view is returned as it is, so a
            // recycled view keeps the previous row's contents.
            if (Cl_Ordine.lista_ricerca_articoli != null)
            {
                // Column 1 is bound only if its code is non-empty and found in the search list.
                // lista_articoli[0] is read without a count check, so every row must hold at least
                // one article.
                if (((items[position].lista_articoli[0].Codice != "") && (items[position].lista_articoli[0].Codice != null)) && ((from ee in Cl_Ordine.lista_ricerca_articoli where ee.Codice == items[position].lista_articoli[0].Codice select ee).Count() > 0))
                {


                    // The article is filled from the first search entry with the same code; the
                    // condition above has already counted at least one such entry.
                    MyDatabase.fill_articolo_Griglia_Totale(items[position].lista_articoli[0], (from ee in Cl_Ordine.lista_ricerca_articoli
                                                                                                where ee.Codice == items[position].lista_articoli[0].Codice
                                                                                                select ee).First());


                    if (convertView.FindViewById<TextView>(Resource.Id.labCol1_2) != null)
                    {
                        convertView.FindViewById<TextView>(Resource.Id.labCol1_2).Text = items[position].lista_articoli[0].Descrizione;
                    }

                    if (convertView.FindViewById<ImageView>(Resource.Id.imageView1) != null)
                    {
                        ViewGroup.LayoutParams layoutParams = convertView.FindViewById<ImageView>(Resource.Id.imageView1).LayoutParameters;

                        // Example with Larghezza_griglia_catalogo 600: one column gives width 600
                        // and height 600 - 300 - 40 = 260; two give width 290 and height 290 - 72
                        // = 218; any other value gives width 170 and height 170 - 34 = 136. The
                        // integer division runs before Convert.ToDecimal, so Math.Round receives a
                        // whole number and changes nothing.
                        if (Cl_Applicazione.NumberColumn_foto == 1)
                        {
                            layoutParams.Width = Cl_Applicazione.Larghezza_griglia_catalogo;
                            layoutParams.Height = (layoutParams.Width - Convert.ToInt32(Math.Round(Convert.ToDecimal(layoutParams.Width / 2))) - 40);
                        }
                        else
                        {
                            if (Cl_Applicazione.NumberColumn_foto == 2)
                            {
                                layoutParams.Width = (Cl_Applicazione.Larghezza_griglia_catalogo / 2) - 10;
                                layoutParams.Height = (layoutParams.Width - Convert.ToInt32(Math.Round(Convert.ToDecimal(layoutParams.Width / 4))));
                            }
                            else
                            {
                                layoutParams.Width = ((Cl_Applicazione.Larghezza_griglia_catalogo / 3) - 30);
                                layoutParams.Height = (layoutParams.Width - Convert.ToInt32(Math.Round(Convert.ToDecimal(layoutParams.Width / 5))));
                            }
                        }

                        // For column 1, Setta_View_Catalogo runs only when imageView1 exists.
                        // Columns 2 and 3 call it whether or not their image view is present.
                        Cl_Applicazione.Setta_View_Catalogo(convertView, items[position].lista_articoli[0], 0);


                    }
                }

                // The Count() > 1 guard lets rows with a single article bind without indexing past
                // the end of the list.
                if (((items[position].lista_articoli.Count() > 1) && (items[position].lista_articoli[1].Codice != "") && (items[position].lista_articoli[1].Codice != null)) && ((from ee in Cl_Ordine.lista_ricerca_articoli where ee.Codice == items[position].lista_articoli[1].Codice select ee).Count() > 0))
                {



                    // Fills the second article from its matching search entry, as for column 1.
                    MyDatabase.fill_articolo_Griglia_Totale(items[position].lista_articoli[1], (from ee in Cl_Ordine.lista_ricerca_articoli
                                                                                                where ee.Codice == items[position].lista_articoli[1].Codice
                                                                                                select ee).First());


                    if (convertView.FindViewById<TextView>(Resource.Id.labCol2_2) != null)
                    {
                        convertView.FindViewById<TextView>(Resource.Id.labCol2_2).Text = items[position].lista_articoli[1].Descrizione;
                    }
                    if (convertView.FindViewById<ImageView>(Resource.Id.imageView2) != null)
                    {
                        ViewGroup.LayoutParams layoutParams = convertView.FindViewById<ImageView>(Resource.Id.imageView2).LayoutParameters;

                        // Column 2 uses the same sizing rules except for three columns: with a
                        // width of 600 the image gets width 190, but its height is based on 600 /
                        // 3 = 200, giving 200 - 30 - 38 = 132.
                        if (Cl_Applicazione.NumberColumn_foto == 1)
                        {
                            layoutParams.Width = Cl_Applicazione.Larghezza_griglia_catalogo;
                            layoutParams.Height = (layoutParams.Width - Convert.ToInt32(Math.Round(Convert.ToDecimal(layoutParams.Width / 2))) - 40);
                        }
                        else
                        {

                            if (Cl_Applicazione.NumberColumn_foto == 2)
                            {
                                layoutParams.Width = (Cl_Applicazione.Larghezza_griglia_catalogo / 2) - 10;
                                layoutParams.Height = (layoutParams.Width - Convert.ToInt32(Math.Round(Convert.ToDecimal(layoutParams.Width / 4))));
                            }
                            else
                            {
                                layoutParams.Width = ((Cl_Applicazione.Larghezza_griglia_catalogo / 3) - 10);
                                layoutParams.Height = (Cl_Applicazione.Larghezza_griglia_catalogo / 3) - 30 - (Convert.ToInt32(Math.Round(Convert.ToDecimal(layoutParams.Width / 5))));
                            }

                        }
                    }

                    // The column index passed here, 1, tells Setta_View_Catalogo which column's
                    // views to fill.
                    Cl_Applicazione.Setta_View_Catalogo(convertView, items[position].lista_articoli[1], 1);


                }
                else if (convertView.FindViewById<TextView>(Resource.Id.labCol2_2) != null)
                {
                    convertView.FindViewById<TextView>(Resource.Id.labCol2_2).Text = "";
                }
                // The Count() > 2 guard allows rows with one or two articles.
                if (((items[position].lista_articoli.Count() > 2) && (items[position].lista_articoli[2].Codice != "") && (items[position].lista_articoli[2].Codice != null)) && ((from ee in Cl_Ordine.lista_ricerca_articoli where ee.Codice == items[position].lista_articoli[2].Codice select ee).Count() > 0))
                {




                    MyDatabase.fill_articolo_Griglia_Totale(items[position].lista_articoli[2], (from ee in Cl_Ordine.lista_ricerca_articoli
                                                                                                where ee.Codice == items[position].lista_articoli[2].Codice
                                                                                                select ee).First());


                    if (convertView.FindViewById<TextView>(Resource.Id.labCol3_2) != null)
                    {
                        convertView.FindViewById<TextView>(Resource.Id.labCol3_2).Text = items[position].lista_articoli[2].Descrizione;
                    }
                    if (convertView.FindViewById<ImageView>(Resource.Id.imageView3) != null)
                    {
                        ViewGroup.LayoutParams layoutParams = convertView.FindViewById<ImageView>(Resource.Id.imageView3).LayoutParameters;

                        // Example for column 3 with a width of 600: two columns give width 300 and
                        // height 300 - (75 - 10) = 235; three give width 200 and height 200 - 30 -
                        // 40 = 130.
                        if (Cl_Applicazione.NumberColumn_foto == 1)
                        {
                            layoutParams.Width = Cl_Applicazione.Larghezza_griglia_catalogo;
                            layoutParams.Height = (layoutParams.Width - Convert.ToInt32(Math.Round(Convert.ToDecimal(layoutParams.Width / 2))) - 40);
                        }
                        else
                        {
                            if (Cl_Applicazione.NumberColumn_foto == 2)
                            {
                                layoutParams.Width = (Cl_Applicazione.Larghezza_griglia_catalogo / 2);
                                layoutParams.Height = (layoutParams.Width - Convert.ToInt32(Math.Round((Convert.ToDecimal(layoutParams.Width / 4)-10))));
                            }
                            else
                            {
                                 layoutParams.Width = ((Cl_Applicazione.Larghezza_griglia_catalogo / 3));
                                 layoutParams.Height = (Cl_Applicazione.Larghezza_griglia_catalogo / 3) - 30 - (Convert.ToInt32(Math.Round(Convert.ToDecimal(layoutParams.Width / 5))));
                            }
                        }
                    }

                    // Fills column 3's remaining views for the third article.
                    Cl_Applicazione.Setta_View_Catalogo(convertView, items[position].lista_articoli[2], 2);


                }
                else if (convertView.FindViewById<TextView>(Resource.Id.labCol3_2) != null)
                {
                    convertView.FindViewById<TextView>(Resource.Id.labCol3_2).Text = "";
                }
            }



       
            // The same view object comes back whether it was inflated here or recycled, now tagged
            // with this position.
            return convertView;
        }

       

        /// <summary>
        /// The id is just the position, so ids shift whenever rows are inserted or removed from
        /// items.
        /// </summary>
        public override long GetItemId(int position)
        {
            return position;
        }


        /// <summary>
        /// Returns the whole row of up to three articles. An index outside the list throws, as List
        /// does.
        /// </summary>
        public override TableArticoli_Catalogo this[int position]
        {
            get { return items[position]; }
        }

        /// <summary>
        /// Counts rows, not articles: a list of 4 rows holding 10 articles reports 4.
        /// </summary>
        public override int Count
        {
            get { return items.Count; }
        }


    }
}
