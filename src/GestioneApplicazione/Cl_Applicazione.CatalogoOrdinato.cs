using Android.Views;
using Android.Widget;

using IxteNia.DefinizioneTipi;
using System;

namespace IxteNia.GestioneApplicazione
{
    partial class Cl_Applicazione
    {
        /// <summary>
        /// Fills one catalogue row of the order screen from item_articolo. quale picks the row
        /// layout: 0 uses the views whose ids end in 1, 1 uses those ending in 2, and every other
        /// value, negative included, uses those ending in 3.
        /// </summary>
        public static void Setta_View_Catalogo_Ordinato(View MyView_Riga, TableArticoli item_articolo, int quale)
        {
            // Most views are looked up and null-checked before writing, because a row layout may
            // leave out any of those columns; FindViewById returns null for an id the row does not
            // contain.
            switch (quale)
            {
                case 0:
                    if (MyView_Riga.FindViewById<TextView>(Resource.Id.AO_col_1_Riga_Ordine1) != null)
                    {
                        MyView_Riga.FindViewById<TextView>(Resource.Id.AO_col_1_Riga_Ordine1).Text = item_articolo.QtaOrdinata.ToString();
                    }
                    if (MyView_Riga.FindViewById<TextView>(Resource.Id.AO_col_2_Riga_Ordine1) != null)
                    {
                        MyView_Riga.FindViewById<TextView>(Resource.Id.AO_col_2_Riga_Ordine1).Text = item_articolo.QtaOmaggio.ToString();
                    }

                    // This column is written without a null check, so every layout used with quale
                    // 0 must contain it or the call throws.
                    MyView_Riga.FindViewById<TextView>(Resource.Id.AO_col_3_Riga_Ordine1).Text = item_articolo.FlagTiposco;
                    if (MyView_Riga.FindViewById<TextView>(Resource.Id.AO_col_4_Riga_Ordine1) != null)
                    {
                        // The number of decimals comes from Decimali at run time: with Decimali
                        // equal to 2 the pattern is "{0:f2}", and 3.14159 is shown as "3.14".
                        MyView_Riga.FindViewById<TextView>(Resource.Id.AO_col_4_Riga_Ordine1).Text = string.Format("{0:f" + Decimali + "}", Cl_Ordine.CalcolaPrezzo_UV_Default4(Cl_Ordine.item_articolo.PrezzoApplicato.ToString(), Cl_Ordine.item_articolo.UVOrdinata, Cl_Ordine.item_articolo.QxP, Cl_Ordine.item_articolo.QxcM, Cl_Ordine.item_articolo.QxcC, Cl_Ordine.item_articolo.FlagPeso == "S"));
                    }
                    if (MyView_Riga.FindViewById<TextView>(Resource.Id.AO_col_6_Riga_Ordine1) != null)
                    {
                        MyView_Riga.FindViewById<TextView>(Resource.Id.AO_col_6_Riga_Ordine1).Text = item_articolo.ScontoP1Applicato.ToString();
                    }
                    if (MyView_Riga.FindViewById<TextView>(Resource.Id.AO_col_7_Riga_Ordine1) != null)
                    {
                        MyView_Riga.FindViewById<TextView>(Resource.Id.AO_col_7_Riga_Ordine1).Text = item_articolo.ScontoP2Applicato.ToString();
                    }
                    if (MyView_Riga.FindViewById<TextView>(Resource.Id.AO_col_8_Riga_Ordine1) != null)
                    {
                        MyView_Riga.FindViewById<TextView>(Resource.Id.AO_col_8_Riga_Ordine1).Text = item_articolo.UVOrdinata.ToString();
                    }
                    // Only an exact "U" selects the piece description; any other value, including
                    // null or a lower-case "u", shows the carton description.
                    if (item_articolo.UVOrdinata == "U")
                    {
                        // This column is also written without a null check, so the layout must
                        // contain it.
                        MyView_Riga.FindViewById<TextView>(Resource.Id.AO_col_9_Riga_Ordine1).Text = item_articolo.DesPezzo;
                    }
                    else
                    {
                        MyView_Riga.FindViewById<TextView>(Resource.Id.AO_col_9_Riga_Ordine1).Text = item_articolo.DesCart;
                    }
                    if (MyView_Riga.FindViewById<TextView>(Resource.Id.AO_Colonna_Prezzo_Acquisto_1) != null)
                    {
                        MyView_Riga.FindViewById<TextView>(Resource.Id.AO_Colonna_Prezzo_Acquisto_1).Text = Cl_Ordine.item_articolo.PrezzoApplicato.ToString();
                    }
                    if (MyView_Riga.FindViewById<TextView>(Resource.Id.AO_Colonna_Sconto_Acquisto_1) != null)
                    {
                        MyView_Riga.FindViewById<TextView>(Resource.Id.AO_Colonna_Sconto_Acquisto_1).Text = item_articolo.ScontoP1Applicato.ToString();
                    }
                    if (MyView_Riga.FindViewById<TextView>(Resource.Id.AO_Colonna_Sconto_Acquisto_2) != null)
                    {
                        MyView_Riga.FindViewById<TextView>(Resource.Id.AO_Colonna_Sconto_Acquisto_2).Text = item_articolo.ScontoP2Applicato.ToString();
                    }
                    if (MyView_Riga.FindViewById<TextView>(Resource.Id.AO_Colonna_Sconto_Acquisto_3) != null)
                    {
                        MyView_Riga.FindViewById<TextView>(Resource.Id.AO_Colonna_Sconto_Acquisto_3).Text = item_articolo.ScontoP3Applicato.ToString();
                    }
                    if (MyView_Riga.FindViewById<TextView>(Resource.Id.AO_Colonna_Sconto_Acquisto_4) != null)
                    {
                        MyView_Riga.FindViewById<TextView>(Resource.Id.AO_Colonna_Sconto_Acquisto_4).Text = item_articolo.ScontoP4Applicato.ToString();
                    }
                    if (MyView_Riga.FindViewById<TextView>(Resource.Id.AO_Colonna_Sconto_Acquisto_5) != null)
                    {
                        MyView_Riga.FindViewById<TextView>(Resource.Id.AO_Colonna_Sconto_Acquisto_5).Text = item_articolo.ScontoP5Applicato.ToString();
                    }
                    if (MyView_Riga.FindViewById<TextView>(Resource.Id.AO_col_Canvass_Riga_Ordine_1) != null)
                    {
                        // A null canvass_appl is shown as an empty field rather than left holding
                        // a previous row's text.
                        MyView_Riga.FindViewById<TextView>(Resource.Id.AO_col_Canvass_Riga_Ordine_1).Text = item_articolo.canvass_appl == null ? "" : item_articolo.canvass_appl;
                    }
                    if (MyView_Riga.FindViewById<TextView>(Resource.Id.AO_col_Sco_Borsellino_Riga_Ordine1) != null)
                    {
                        MyView_Riga.FindViewById<TextView>(Resource.Id.AO_col_Sco_Borsellino_Riga_Ordine1).Text = item_articolo.Scontoborsellino == null ? "" : item_articolo.Scontoborsellino.ToString();
                    }
                    if (MyView_Riga.FindViewById<TextView>(Resource.Id.AO_col_Oma_Borsellino_Riga_Ordine1) != null)
                    {
                        // "F0" rounds to a whole number with no decimals, so 3.7 is shown as "4".
                        MyView_Riga.FindViewById<TextView>(Resource.Id.AO_col_Oma_Borsellino_Riga_Ordine1).Text = item_articolo.Omaggiborsellino.ToString("F0");
                    }
                    // The row is highlighted when any of the ordered, free or free-from-borsellino
                    // quantities is non-zero. Both branches set a colour, so a view bound again
                    // for another item never keeps the previous highlight. Only the quale 0 layout
                    // changes the background.
                    if (item_articolo.QtaOrdinata != 0 || item_articolo.QtaOmaggio != 0 || item_articolo.Omaggiborsellino != 0)
                    {
                        MyView_Riga.SetBackgroundColor(Android.Graphics.Color.LightGray);
                    }
                    else
                    {
                        MyView_Riga.SetBackgroundColor(Android.Graphics.Color.White);
                    }
                    if(MyView_Riga.FindViewById<TextView>(Resource.Id.AO_Dett_Nota_Riga_Ordine_Pda)!=null)
                        MyView_Riga.FindViewById<TextView>(Resource.Id.AO_Dett_Nota_Riga_Ordine_Pda).Text = item_articolo.Nota;
                    // The same invoiced total is written to both views, so whichever of the two
                    // the layout contains gets filled.
                    if(MyView_Riga.FindViewById<TextView>(Resource.Id.AO_Colonna_Venduto_Fatturato)!=null)
                        MyView_Riga.FindViewById<TextView>(Resource.Id.AO_Colonna_Venduto_Fatturato).Text = item_articolo.ConsFatturato.ToString();
                    if(MyView_Riga.FindViewById<TextView>(Resource.Id.AO_Colonna_Venduto_Fatturato2)!=null)
                        MyView_Riga.FindViewById<TextView>(Resource.Id.AO_Colonna_Venduto_Fatturato2).Text = item_articolo.ConsFatturato.ToString();
                    // Likewise for the free-goods total, which goes to whichever of the two views
                    // exists.
                    if(MyView_Riga.FindViewById<TextView>(Resource.Id.AO_Colonna_Venduto_Omaggio)!=null)
                        MyView_Riga.FindViewById<TextView>(Resource.Id.AO_Colonna_Venduto_Omaggio).Text = item_articolo.ConsOmaggi.ToString();
                    if(MyView_Riga.FindViewById<TextView>(Resource.Id.AO_Colonna_Venduto_Omaggio2)!=null)
                        MyView_Riga.FindViewById<TextView>(Resource.Id.AO_Colonna_Venduto_Omaggio2).Text = item_articolo.ConsOmaggi.ToString();

                    break;
                case 1:
                    if (MyView_Riga.FindViewById<TextView>(Resource.Id.AO_col_1_Riga_Ordine2) != null)
                    {
                        MyView_Riga.FindViewById<TextView>(Resource.Id.AO_col_1_Riga_Ordine2).Text = item_articolo.QtaOrdinata.ToString();
                    }
                    if (MyView_Riga.FindViewById<TextView>(Resource.Id.AO_col_2_Riga_Ordine2) != null)
                    {
                        MyView_Riga.FindViewById<TextView>(Resource.Id.AO_col_2_Riga_Ordine2).Text = item_articolo.QtaOmaggio.ToString();
                    }
                    // Written without a null check, so the quale 1 layout must contain this
                    // column.
                    MyView_Riga.FindViewById<TextView>(Resource.Id.AO_col_3_Riga_Ordine2).Text = item_articolo.FlagTiposco;
                    if (MyView_Riga.FindViewById<TextView>(Resource.Id.AO_col_4_Riga_Ordine2) != null)
                    {
                        MyView_Riga.FindViewById<TextView>(Resource.Id.AO_col_4_Riga_Ordine2).Text = string.Format("{0:f" + Decimali + "}", Cl_Ordine.CalcolaPrezzo_UV_Default4(Cl_Ordine.item_articolo.PrezzoApplicato.ToString(), Cl_Ordine.item_articolo.UVOrdinata, Cl_Ordine.item_articolo.QxP, Cl_Ordine.item_articolo.QxcM, Cl_Ordine.item_articolo.QxcC, Cl_Ordine.item_articolo.FlagPeso == "S"));
                    }

                    if (MyView_Riga.FindViewById<TextView>(Resource.Id.AO_col_6_Riga_Ordine2) != null)
                    {
                        MyView_Riga.FindViewById<TextView>(Resource.Id.AO_col_6_Riga_Ordine2).Text = item_articolo.ScontoP1Applicato.ToString();
                    }
                    if (MyView_Riga.FindViewById<TextView>(Resource.Id.AO_col_7_Riga_Ordine2) != null)
                    {
                        MyView_Riga.FindViewById<TextView>(Resource.Id.AO_col_7_Riga_Ordine2).Text = item_articolo.ScontoP2Applicato.ToString();
                    }
                    if (MyView_Riga.FindViewById<TextView>(Resource.Id.AO_col_8_Riga_Ordine2) != null)
                    {
                        MyView_Riga.FindViewById<TextView>(Resource.Id.AO_col_8_Riga_Ordine2).Text = item_articolo.UVOrdinata.ToString();
                    }
                    // Same rule as in the first layout: only an exact "U" shows the piece
                    // description.
                    if (item_articolo.UVOrdinata == "U")
                    {
                        MyView_Riga.FindViewById<TextView>(Resource.Id.AO_col_9_Riga_Ordine2).Text = item_articolo.DesPezzo;
                    }
                    else
                    {
                        MyView_Riga.FindViewById<TextView>(Resource.Id.AO_col_9_Riga_Ordine2).Text = item_articolo.DesCart;
                    }
                    if (MyView_Riga.FindViewById<TextView>(Resource.Id.AO_Colonna_Prezzo_Acquisto_2) != null)
                    {
                        MyView_Riga.FindViewById<TextView>(Resource.Id.AO_Colonna_Prezzo_Acquisto_2).Text = Cl_Ordine.item_articolo.PrezzoApplicato.ToString();
                    }
                    if (MyView_Riga.FindViewById<TextView>(Resource.Id.AO_Colonna_Sconto_Acquisto_21) != null)
                    {
                        MyView_Riga.FindViewById<TextView>(Resource.Id.AO_Colonna_Sconto_Acquisto_21).Text = item_articolo.ScontoP1Applicato.ToString();
                    }

                    if (MyView_Riga.FindViewById<TextView>(Resource.Id.AO_Colonna_Sconto_Acquisto_22) != null)
                    {
                        MyView_Riga.FindViewById<TextView>(Resource.Id.AO_Colonna_Sconto_Acquisto_22).Text = item_articolo.ScontoP2Applicato.ToString();
                    }
                    if (MyView_Riga.FindViewById<TextView>(Resource.Id.AO_Colonna_Sconto_Acquisto_23) != null)
                    {
                        MyView_Riga.FindViewById<TextView>(Resource.Id.AO_Colonna_Sconto_Acquisto_23).Text = item_articolo.ScontoP3Applicato.ToString();
                    }
                    if (MyView_Riga.FindViewById<TextView>(Resource.Id.AO_Colonna_Sconto_Acquisto_24) != null)
                    {
                        MyView_Riga.FindViewById<TextView>(Resource.Id.AO_Colonna_Sconto_Acquisto_24).Text = item_articolo.ScontoP4Applicato.ToString();
                    }
                    if (MyView_Riga.FindViewById<TextView>(Resource.Id.AO_Colonna_Sconto_Acquisto_25) != null)
                    {
                        MyView_Riga.FindViewById<TextView>(Resource.Id.AO_Colonna_Sconto_Acquisto_25).Text = item_articolo.ScontoP5Applicato.ToString();
                    }
                    if (MyView_Riga.FindViewById<TextView>(Resource.Id.AO_col_Canvass_Riga_Ordine_2) != null)
                    {
                        MyView_Riga.FindViewById<TextView>(Resource.Id.AO_col_Canvass_Riga_Ordine_2).Text = item_articolo.canvass_appl == null ? "" : item_articolo.canvass_appl;
                    }
                    if (MyView_Riga.FindViewById<TextView>(Resource.Id.AO_col_Sco_Borsellino_Riga_Ordine2) != null)
                    {
                        MyView_Riga.FindViewById<TextView>(Resource.Id.AO_col_Sco_Borsellino_Riga_Ordine2).Text = item_articolo.Scontoborsellino.ToString();
                    }
                    if (MyView_Riga.FindViewById<TextView>(Resource.Id.AO_col_Oma_Borsellino_Riga_Ordine2) != null)
                    {
                        MyView_Riga.FindViewById<TextView>(Resource.Id.AO_col_Oma_Borsellino_Riga_Ordine2).Text = item_articolo.Omaggiborsellino.ToString("F0");
                    }
                    if(MyView_Riga.FindViewById<TextView>(Resource.Id.AO_Dett_Nota_Riga_Ordine_Pda2)!=null)
                        MyView_Riga.FindViewById<TextView>(Resource.Id.AO_Dett_Nota_Riga_Ordine_Pda2).Text = item_articolo.Nota;
                    // The invoiced and free-goods totals are each copied to two alternative views,
                    // as in the first layout.
                    if(MyView_Riga.FindViewById<TextView>(Resource.Id.AO_Colonna_Venduto_Fatturato2_2)!=null)
                        MyView_Riga.FindViewById<TextView>(Resource.Id.AO_Colonna_Venduto_Fatturato2_2).Text = item_articolo.ConsFatturato.ToString();
                    if(MyView_Riga.FindViewById<TextView>(Resource.Id.AO_Colonna_Venduto_Fatturato3)!=null)
                        MyView_Riga.FindViewById<TextView>(Resource.Id.AO_Colonna_Venduto_Fatturato3).Text = item_articolo.ConsFatturato.ToString();
                    if(MyView_Riga.FindViewById<TextView>(Resource.Id.AO_Colonna_Venduto_Omaggio3)!=null)
                        MyView_Riga.FindViewById<TextView>(Resource.Id.AO_Colonna_Venduto_Omaggio3).Text = item_articolo.ConsOmaggi.ToString();
                    if(MyView_Riga.FindViewById<TextView>(Resource.Id.AO_Colonna_Venduto_Omaggio4)!=null)
                        MyView_Riga.FindViewById<TextView>(Resource.Id.AO_Colonna_Venduto_Omaggio4).Text = item_articolo.ConsOmaggi.ToString();
                    break;
                default:
                    if (MyView_Riga.FindViewById<TextView>(Resource.Id.AO_col_1_Riga_Ordine3) != null)
                    {
                        MyView_Riga.FindViewById<TextView>(Resource.Id.AO_col_1_Riga_Ordine3).Text = item_articolo.QtaOrdinata.ToString();
                    }
                    if (MyView_Riga.FindViewById<TextView>(Resource.Id.AO_col_2_Riga_Ordine3) != null)
                    {
                        MyView_Riga.FindViewById<TextView>(Resource.Id.AO_col_2_Riga_Ordine3).Text = item_articolo.QtaOmaggio.ToString();
                    }
                    // Written without a null check, so every layout used when quale is neither 0
                    // nor 1 must contain this column.
                    MyView_Riga.FindViewById<TextView>(Resource.Id.AO_col_3_Riga_Ordine3).Text = item_articolo.FlagTiposco;
                    if (MyView_Riga.FindViewById<TextView>(Resource.Id.AO_col_4_Riga_Ordine3) != null)
                    {
                        // Same price formatting as the other layouts, controlled by Decimali.
                        MyView_Riga.FindViewById<TextView>(Resource.Id.AO_col_4_Riga_Ordine3).Text = string.Format("{0:f" + Decimali + "}", Cl_Ordine.CalcolaPrezzo_UV_Default4(Cl_Ordine.item_articolo.PrezzoApplicato.ToString(), Cl_Ordine.item_articolo.UVOrdinata, Cl_Ordine.item_articolo.QxP, Cl_Ordine.item_articolo.QxcM, Cl_Ordine.item_articolo.QxcC, Cl_Ordine.item_articolo.FlagPeso == "S"));
                    }

                    if (MyView_Riga.FindViewById<TextView>(Resource.Id.AO_col_6_Riga_Ordine3) != null)
                    {
                        MyView_Riga.FindViewById<TextView>(Resource.Id.AO_col_6_Riga_Ordine3).Text = item_articolo.ScontoP1Applicato.ToString();
                    }
                    if (MyView_Riga.FindViewById<TextView>(Resource.Id.AO_col_7_Riga_Ordine3) != null)
                    {
                        MyView_Riga.FindViewById<TextView>(Resource.Id.AO_col_7_Riga_Ordine3).Text = item_articolo.ScontoP2Applicato.ToString();
                    }
                    if (MyView_Riga.FindViewById<TextView>(Resource.Id.AO_col_8_Riga_Ordine3) != null)
                    {
                        MyView_Riga.FindViewById<TextView>(Resource.Id.AO_col_8_Riga_Ordine3).Text = item_articolo.UVOrdinata.ToString();
                    }
                    if (item_articolo.UVOrdinata == "U")
                    {
                        MyView_Riga.FindViewById<TextView>(Resource.Id.AO_col_8_Riga_Ordine3).Text = item_articolo.DesPezzo;
                    }
                    else
                    {
                        MyView_Riga.FindViewById<TextView>(Resource.Id.AO_col_8_Riga_Ordine3).Text = item_articolo.DesCart;
                    }
                    if (MyView_Riga.FindViewById<TextView>(Resource.Id.AO_Colonna_Prezzo_Acquisto_3) != null)
                    {
                        MyView_Riga.FindViewById<TextView>(Resource.Id.AO_Colonna_Prezzo_Acquisto_3).Text = Cl_Ordine.item_articolo.PrezzoApplicato.ToString();
                    }
                    if (MyView_Riga.FindViewById<TextView>(Resource.Id.AO_Colonna_Sconto_Acquisto_31) != null)
                    {
                        MyView_Riga.FindViewById<TextView>(Resource.Id.AO_Colonna_Sconto_Acquisto_31).Text = item_articolo.ScontoP1Applicato.ToString();
                    }

                    if (MyView_Riga.FindViewById<TextView>(Resource.Id.AO_Colonna_Sconto_Acquisto_32) != null)
                    {
                        MyView_Riga.FindViewById<TextView>(Resource.Id.AO_Colonna_Sconto_Acquisto_32).Text = item_articolo.ScontoP2Applicato.ToString();
                    }
                    if (MyView_Riga.FindViewById<TextView>(Resource.Id.AO_Colonna_Sconto_Acquisto_33) != null)
                    {
                        MyView_Riga.FindViewById<TextView>(Resource.Id.AO_Colonna_Sconto_Acquisto_33).Text = item_articolo.ScontoP3Applicato.ToString();
                    }
                    if (MyView_Riga.FindViewById<TextView>(Resource.Id.AO_Colonna_Sconto_Acquisto_34) != null)
                    {
                        MyView_Riga.FindViewById<TextView>(Resource.Id.AO_Colonna_Sconto_Acquisto_34).Text = item_articolo.ScontoP4Applicato.ToString();
                    }
                    if (MyView_Riga.FindViewById<TextView>(Resource.Id.AO_Colonna_Sconto_Acquisto_35) != null)
                    {
                        MyView_Riga.FindViewById<TextView>(Resource.Id.AO_Colonna_Sconto_Acquisto_35).Text = item_articolo.ScontoP5Applicato.ToString();
                    }
                    if (MyView_Riga.FindViewById<TextView>(Resource.Id.AO_col_Canvass_Riga_Ordine_3) != null)
                    {
                        MyView_Riga.FindViewById<TextView>(Resource.Id.AO_col_Canvass_Riga_Ordine_3).Text = item_articolo.canvass_appl == null ? "" : item_articolo.canvass_appl;
                    }
                    if (MyView_Riga.FindViewById<TextView>(Resource.Id.AO_col_Sco_Borsellino_Riga_Ordine3) != null)
                    {
                        MyView_Riga.FindViewById<TextView>(Resource.Id.AO_col_Sco_Borsellino_Riga_Ordine3).Text = item_articolo.Scontoborsellino.ToString();
                    }
                    if (MyView_Riga.FindViewById<TextView>(Resource.Id.AO_col_Oma_Borsellino_Riga_Ordine3) != null)
                    {
                        // Rounds to a whole number, as in the other layouts.
                        MyView_Riga.FindViewById<TextView>(Resource.Id.AO_col_Oma_Borsellino_Riga_Ordine3).Text = item_articolo.Omaggiborsellino.ToString("F0");
                    }

                    if (MyView_Riga.FindViewById<TextView>(Resource.Id.AO_Dett_Nota_Riga_Ordine_Pda3) != null)
                        MyView_Riga.FindViewById<TextView>(Resource.Id.AO_Dett_Nota_Riga_Ordine_Pda3).Text = item_articolo.Nota;
                    // The invoiced and free-goods totals are each copied to two alternative views,
                    // as in the other layouts.
                    if (MyView_Riga.FindViewById<TextView>(Resource.Id.AO_Colonna_Venduto_Fatturato2_3) != null)
                        MyView_Riga.FindViewById<TextView>(Resource.Id.AO_Colonna_Venduto_Fatturato2_3).Text = item_articolo.ConsFatturato.ToString();
                    if (MyView_Riga.FindViewById<TextView>(Resource.Id.AO_Colonna_Venduto_Fatturato4) != null)
                        MyView_Riga.FindViewById<TextView>(Resource.Id.AO_Colonna_Venduto_Fatturato4).Text = item_articolo.ConsFatturato.ToString();
                    if (MyView_Riga.FindViewById<TextView>(Resource.Id.AO_Colonna_Venduto_Omaggio_5) != null)
                        MyView_Riga.FindViewById<TextView>(Resource.Id.AO_Colonna_Venduto_Omaggio_5).Text = item_articolo.ConsOmaggi.ToString();
                    if (MyView_Riga.FindViewById<TextView>(Resource.Id.AO_Colonna_Venduto_Omaggio_6) != null)
                        MyView_Riga.FindViewById<TextView>(Resource.Id.AO_Colonna_Venduto_Omaggio_6).Text = item_articolo.ConsOmaggi.ToString();
                    break;
            }
        }

        /// <summary>
        /// Maps the decimal text of an integer from -1 to 20 to one letter: -1 gives "X", 0 to 8
        /// give "A" to "I", 9 gives "L", and 10 to 20 continue "M" to "V" and then "Z", leaving out
        /// J, K, W and Y. The match is on exact text, so "07", " 1" or any value outside the range
        /// returns an empty string.
        /// </summary>
        static string convertival(string stringa)
        {
            if (stringa == "-1")
            {
                return "X";
            }
            if (stringa == "0")
            {
                return "A";
            }
            if (stringa == "1")
            {
                return "B";
            }
            if (stringa == "2")
            {
                return "C";
            }
            if (stringa == "3")
            {
                return "D";
            }
            if (stringa == "4")
            {
                return "E";
            }
            if (stringa == "5")
            {
                return "F";
            }
            if (stringa == "6")
            {
                return "G";
            }
            if (stringa == "7")
            {
                return "H";
            }
            if (stringa == "8")
            {
                return "I";
            }
            if (stringa == "9")
            {
                return "L";
            }
            if (stringa == "10")
            {
                return "M";
            }
            if (stringa == "11")
            {
                return "N";
            }
            if (stringa == "11")
            {
                return "N";
            }
            if (stringa == "12")
            {
                return "O";
            }
            if (stringa == "13")
            {
                return "P";
            }
            if (stringa == "14")
            {
                return "Q";
            }
            if (stringa == "15")
            {
                return "R";
            }
            if (stringa == "16")
            {
                return "S";
            }
            if (stringa == "17")
            {
                return "T";
            }
            if (stringa == "18")
            {
                return "U";
            }
            if (stringa == "19")
            {
                return "V";
            }
            if (stringa == "20")
            {
                return "Z";
            }
            return "";
        }
        /// <summary>
        /// Accepts today's code for the device's local date: each of the eight digits of "ddMMyyyy"
        /// has one subtracted and is mapped through convertival. The code therefore changes at
        /// local midnight, and comparison ignores case and surrounding spaces. A null spassword
        /// throws instead of returning false.
        /// </summary>
        public static bool f_Password_Oggi_Ok(string spassword)
        {
            string MyStringa3;
            string MyStringa2 = "";

            MyStringa3 = DateTime.Today.ToString("ddMMyyyy");
            // Digit 0 becomes -1 and maps to "X", digit 1 becomes 0 and maps to "A", and digit 9
            // becomes 8 and maps to "I". The digit sequence "109" therefore yields "AXI", and a
            // full date always yields exactly eight letters.
            for (int I = 0; I <= MyStringa3.Length - 1; I++)
            {
                // Each character is a single digit, so Convert.ToInt32 on it cannot fail, and the
                // shifted value always lies between -1 and 8.
                MyStringa2 = MyStringa2 + convertival(Convert.ToString(Convert.ToInt32(MyStringa3[I].ToString()) - 1));
            }
            // Only the expected code is upper-cased before comparing, and since it is already all
            // capitals only the user's input is really affected.
            if (spassword.ToUpper().Trim() == MyStringa2.ToUpper().Trim()) return true;
            return false;
        }
    }
}
