/*
 * Fills the order-row screen from the shared static Cl_Ordine.item_articolo. It shows a PDF or
 * image preview found under the DCIM spath_catalogo folder, the description, Giacenza and
 * Disponibilita, and the special or reference price with its four discounts. It also fills the
 * applied values, the quantity fields, the unit and billing toggles, up to four history rows taken
 * from Cl_Ordine.lista_ricerca_articoli, and the Accisa total. Near the end several hidden
 * TextViews are read back into item_articolo. Everything formatted before that read-back uses the
 * article as it arrived, while the zero-quantity price reset and the Accisa line use the updated
 * values. Activity fields such as qta_storico, sfoto and old_qtaven are written here and keep
 * their values between calls.
 */
using System;
using System.IO;
using System.Linq;
using IxteNia.DefinizioneTipi;
using IxteNia.GestioneApplicazione;
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.OS;
using Android.Provider;
using Android.Runtime;
using Android.Views;
using Android.Widget;



namespace IxteNia
{
    public partial class Riga_Ordine : Activity
    {
        /// <summary>
        /// Runs the whole setup in one pass. item_articolo must be non-null because it is
        /// dereferenced everywhere without checks. The row views must exist in the inflated layout,
        /// except those guarded by a null check or a try/catch.
        /// </summary>
        void Inizializza_Riga()
        {
             // Resets per-row values held in activity fields before the new article is shown.
             // old_qtaven is set again below only when the row already has an ordered quantity.
             old_qtaven = 0;
             marggru = 0;
             margmax = 0;

            // The preview icon starts hidden and is made visible further down only if a PDF or an
            // image named after the article code is found.
            FindViewById<ImageView>(Resource.Id.imagePdf).Visibility = ViewStates.Invisible;
            // The handler repeats the file lookup when the icon is clicked instead of reusing the
            // result computed below, so the file is looked up as it is at click time.
            FindViewById<ImageView>(Resource.Id.imagePdf).Click += (b, c) =>
            {
                // Builds the absolute path of the public DCIM directory; the catalogue subfolder
                // and file name are appended next.
                string percorso = Android.OS.Environment.GetExternalStoragePublicDirectory(Android.OS.Environment.DirectoryDcim).AbsolutePath.ToString();
                
                // Tries <Codice>.pdf first, then <Codice>.pdf.pdf, inside DCIM/spath_catalogo. For
                // code A12 the two candidates are A12.pdf and A12.pdf.pdf.
                string pdfFileName = System.IO.Path.Combine(percorso, Cl_Applicazione.spath_catalogo , Cl_Ordine.item_articolo.Codice + ".pdf");
                   
                if (!System.IO.File.Exists(pdfFileName))
                {
                    pdfFileName = System.IO.Path.Combine(percorso, Cl_Applicazione.spath_catalogo, Cl_Ordine.item_articolo.Codice + ".pdf.pdf");
                }

                if (!System.IO.File.Exists(pdfFileName))
                {
                    // Clearing the name makes the Exists test below false, which sends control to
                    // the dialog branch.
                    pdfFileName = "";
                }

                if (System.IO.File.Exists(pdfFileName))
                {
                    Java.IO.File file = new Java.IO.File(pdfFileName);
                    
                    // The file is wrapped in a file Uri and handed through an ActionView intent to
                    // whichever app handles the application/pdf type.
                    Android.Net.Uri uri = Android.Net.Uri.FromFile(file);    
                      
                    Intent intent = new Intent(Intent.ActionView); // Action to view default app
                    intent.SetDataAndType(uri, "application/pdf"); // Setup the Intent Type/data
                    intent.SetFlags(ActivityFlags.ClearTop);

                    intent.SetFlags(ActivityFlags.NoHistory);
                       
                    StartActivity(intent);
                }
                else
                {
                    // Dialog 1 is shown when neither PDF name exists. This includes the case where
                    // the icon displays an image, because the handler only ever opens PDFs.
                    ShowDialog(1);
                }
            };

            // Checks the same two PDF names as the click handler. If either exists, the icon shows
            // the pdf2 drawable; otherwise an image for the code is searched for.
            string path = Android.OS.Environment.GetExternalStoragePublicDirectory(Android.OS.Environment.DirectoryDcim).AbsolutePath.ToString();
            if (System.IO.File.Exists(System.IO.Path.Combine(path, Cl_Applicazione.spath_catalogo, Cl_Ordine.item_articolo.Codice + ".pdf")) ||
                System.IO.File.Exists(System.IO.Path.Combine(path, Cl_Applicazione.spath_catalogo, Cl_Ordine.item_articolo.Codice + ".pdf.pdf")))
            {
                // A PDF takes precedence over any png or jpg for the same code; the image search
                // below runs only when no PDF exists.
                FindViewById<ImageView>(Resource.Id.imagePdf).SetImageResource(Resource.Drawable.pdf2);
                FindViewById<ImageView>(Resource.Id.imagePdf).Visibility = ViewStates.Visible;
            }
            else
            {
                // Searches for a png first and falls back to jpg only when the png search returns
                // an empty string. The resulting path is kept in the sfoto field.
                sfoto = Cl_Applicazione.Exist_Foto(System.IO.Path.Combine(path, Cl_Applicazione.spath_catalogo), Cl_Ordine.item_articolo.Codice, "*.png", true, false);

                if (sfoto == "")
                    sfoto = Cl_Applicazione.Exist_Foto(System.IO.Path.Combine(path, Cl_Applicazione.spath_catalogo), Cl_Ordine.item_articolo.Codice, "*.jpg", true, false);


                if (sfoto != "")
                {
                    FindViewById<ImageView>(Resource.Id.imagePdf).Visibility = ViewStates.Visible;
                    Java.IO.File file = new Java.IO.File(sfoto);
                    // The found image is decoded into a Bitmap and set on the same ImageView that
                    // serves as the PDF icon. When neither format is found, the view stays
                    // invisible.
                    Bitmap bitmap = BitmapFactory.DecodeFile(file.AbsolutePath);
                    FindViewById<ImageView>(Resource.Id.imagePdf).SetImageBitmap(bitmap);
                }
            }

            // Resets the unit labels to black so that the red highlight applied later for the
            // default unit does not carry over from an earlier article.
            FindViewById<TextView>(Resource.Id.TxtUnitaD).SetTextColor(Android.Graphics.Color.Black);
            FindViewById<TextView>(Resource.Id.TextView_DesCART_M).SetTextColor(Android.Graphics.Color.Black);

            // TxtUnitDa and TextView_DesPZ_Cart are recoloured only in the horizontal layout,
            // matching the later red highlight for unit "C", which touches them only there.
            if (!Cl_Applicazione.Layout_Vertical )
            {
                 FindViewById<TextView>(Resource.Id.TxtUnitDa).SetTextColor(Android.Graphics.Color.Black);
                FindViewById<TextView>(Resource.Id.TextView_DesPZ_Cart).SetTextColor(Android.Graphics.Color.Black);
            }


            // Prepends the code unless Descrizione already contains the code followed by a space,
            // anywhere in the text. With Codice A12, "A12 Acqua" is shown unchanged and "Acqua"
            // becomes "A12 Acqua".
            if (Cl_Ordine.item_articolo.Descrizione.IndexOf(Cl_Ordine.item_articolo.Codice + " ") >= 0)
            {
                FindViewById<TextView>(Resource.Id.txtDescrizione).Text = Cl_Ordine.item_articolo.Descrizione;

            }
            else
            {
                FindViewById<TextView>(Resource.Id.txtDescrizione).Text = Cl_Ordine.item_articolo.Codice + " " + Cl_Ordine.item_articolo.Descrizione;

            }

            // The gift-lot, lock and weight icons start hidden. They are switched on by the lot
            // check in the price branch, by a non-zero PrezzoSpeciale, and by FlagPeso "S" just
            // below.
            FindViewById<ImageView>(Resource.Id.imagelottoomaggio).Visibility = ViewStates.Invisible;
         
            FindViewById<ImageView>(Resource.Id.imagelock).Visibility = ViewStates.Invisible;
            FindViewById<ImageView>(Resource.Id.imageWeightVariable).Visibility = ViewStates.Invisible;
            if (Cl_Ordine.item_articolo.FlagPeso == "S")
            {
                FindViewById<ImageView>(Resource.Id.imageWeightVariable).Visibility = ViewStates.Visible;
            }
            FindViewById<TextView>(Resource.Id.textviewDispo).Text = "-";

            if (Cl_Applicazione.Layout_Vertical)
            {
                // The vertical layout gets a "0" placeholder for Giacenza, which is replaced a few
                // lines below by the formatted value.
                FindViewById<TextView>(Resource.Id.textviewGiac).Text = "0";
            }
            FindViewById<TextView>(Resource.Id.txtDescrizioneListino).Text = "";
            // Disponibilita is shown with no decimals, so 12.6 appears as "13".
            FindViewById<TextView>(Resource.Id.textviewDispo).Text = String.Format("{0:f0}", Cl_Ordine.item_articolo.Disponibilita);
            if (Cl_Applicazione.Layout_Vertical)
            {
                // Giacenza uses no decimals when it is a whole number and two decimals otherwise.
                // For example, 12 gives "12" and 12.5 gives "12.50".
                string ixf = "{0:f0}";
                if (Decimal.Truncate(Convert.ToDecimal(Cl_Ordine.item_articolo.Giacenza)) != Convert.ToDecimal(Cl_Ordine.item_articolo.Giacenza))
                {
                    ixf = "{0:f2}";
                }
                // Any Societa containing RUGIADA, compared in upper case, always gets three
                // decimals, whatever the Giacenza value.
                if (Cl_Applicazione.Societa.ToUpper().IndexOf("RUGIADA") >= 0) { ixf = "{0:f3}"; };

               

                FindViewById<TextView>(Resource.Id.textviewGiac).Text = String.Format(ixf, Cl_Ordine.item_articolo.Giacenza);
                try
                {
                    // The second field first copies the first. When QxcC is positive, it instead
                    // shows Giacenza divided by QxcC in the format already chosen for Giacenza;
                    // for example, 48 with QxcC 12 gives "4".
                    FindViewById<TextView>(Resource.Id.textviewGiac_Cs).Text = FindViewById<TextView>(Resource.Id.textviewGiac).Text;
                    if (Cl_Ordine.item_articolo.QxcC>0) FindViewById<TextView>(Resource.Id.textviewGiac_Cs).Text = String.Format(ixf, Cl_Ordine.item_articolo.Giacenza/Cl_Ordine.item_articolo.QxcC);
                    // textviewGiac_Cs is visible only when REGGIANA is set. Any exception in this
                    // block, such as a layout without this view, is swallowed and the remaining
                    // setup continues.
                    FindViewById<TextView>(Resource.Id.textviewGiac_Cs).Visibility = (Cl_Applicazione.REGGIANA) ? ViewStates.Visible : ViewStates.Gone;
                }
                catch
                {

                }
            }

            // A non-zero PrezzoSpeciale takes precedence over PrezzoRiferimento for the listed
            // price and its four discounts. The price is converted by CalcolaPrezzo_UV_Default4
            // using UnitaDefault, QxP, QxcM, QxcC and the FlagPeso test. It is then shown with
            // Cl_Applicazione.Decimali digits, so Decimali 3 builds the format "{0:f3}".
            if (Cl_Ordine.item_articolo.PrezzoSpeciale != 0)
            {
                FindViewById<TextView>(Resource.Id.textviewPrezzo).Text = String.Format("{0:f" + Cl_Applicazione.Decimali.ToString() + "}", Cl_Ordine.CalcolaPrezzo_UV_Default4(Cl_Ordine.item_articolo.PrezzoSpeciale.ToString(), Cl_Ordine.item_articolo.UnitaDefault, Cl_Ordine.item_articolo.QxP, Cl_Ordine.item_articolo.QxcM, Cl_Ordine.item_articolo.QxcC, (Cl_Ordine.item_articolo.FlagPeso == "S")));

                // Each discount is shown with two decimals; for example, 5 becomes "5.00" or
                // "5,00" depending on the current culture.
                FindViewById<TextView>(Resource.Id.textviewSconto1).Text = String.Format("{0:f2}", Cl_Ordine.item_articolo.ScontoP1Speciale);
                FindViewById<TextView>(Resource.Id.textviewSconto2).Text = String.Format("{0:f2}", Cl_Ordine.item_articolo.ScontoP2Speciale);
                FindViewById<TextView>(Resource.Id.textviewSconto3).Text = String.Format("{0:f2}", Cl_Ordine.item_articolo.ScontoP3Speciale);
                FindViewById<TextView>(Resource.Id.textviewSconto4).Text = String.Format("{0:f2}", Cl_Ordine.item_articolo.ScontoP4Speciale);

                // A non-zero QtaVenSpeciale is shown as QtaVenSpeciale + QtaOmaSpeciale, so 10 and
                // 2 give "10 + 2", and it reveals the gift-lot icon. When it is zero,
                // txtDescrizioneListino keeps the empty text set earlier.
                if (Cl_Ordine.item_articolo.QtaVenSpeciale != 0)
                {
                    FindViewById<TextView>(Resource.Id.txtDescrizioneListino).Text = Cl_Ordine.item_articolo.QtaVenSpeciale.ToString() +
                                            " + " + Cl_Ordine.item_articolo.QtaOmaSpeciale.ToString();

                    FindViewById<ImageView>(Resource.Id.imagelottoomaggio).Visibility = ViewStates.Visible;


                }



            }
            else
            {

                // Same conversion and format as the special branch, but applied to
                // PrezzoRiferimento.
                FindViewById<TextView>(Resource.Id.textviewPrezzo).Text = String.Format("{0:f" + Cl_Applicazione.Decimali.ToString() + "}", Cl_Ordine.CalcolaPrezzo_UV_Default4(Cl_Ordine.item_articolo.PrezzoRiferimento.ToString(), Cl_Ordine.item_articolo.UnitaDefault, Cl_Ordine.item_articolo.QxP, Cl_Ordine.item_articolo.QxcM, Cl_Ordine.item_articolo.QxcC, (Cl_Ordine.item_articolo.FlagPeso == "S")));

                FindViewById<TextView>(Resource.Id.textviewSconto1).Text = String.Format("{0:f2}", Cl_Ordine.item_articolo.ScontoP1Riferimento);
                FindViewById<TextView>(Resource.Id.textviewSconto2).Text = String.Format("{0:f2}", Cl_Ordine.item_articolo.ScontoP2Riferimento);
                FindViewById<TextView>(Resource.Id.textviewSconto3).Text = String.Format("{0:f2}", Cl_Ordine.item_articolo.ScontoP3Riferimento);
                FindViewById<TextView>(Resource.Id.textviewSconto4).Text = String.Format("{0:f2}", Cl_Ordine.item_articolo.ScontoP4Riferimento);

                // Same lot display as the special branch, taken from QtaVenRiferimento and
                // QtaOmaRiferimento.
                if (Cl_Ordine.item_articolo.QtaVenRiferimento != 0)
                {
                    FindViewById<TextView>(Resource.Id.txtDescrizioneListino).Text = Cl_Ordine.item_articolo.QtaVenRiferimento.ToString() +
                                           " + " + Cl_Ordine.item_articolo.QtaOmaRiferimento.ToString();

                    FindViewById<ImageView>(Resource.Id.imagelottoomaggio).Visibility = ViewStates.Visible;


                }


            }

            ((ToggleButton)FindViewById<ToggleButton>(Resource.Id.btnFatturato)).Checked = true;
            ((ToggleButton)FindViewById<ToggleButton>(Resource.Id.btnCorrispettivo)).Checked = false;
            ((ToggleButton)FindViewById<ToggleButton>(Resource.Id.btnPZ)).Checked = false;
            ((ToggleButton)FindViewById<ToggleButton>(Resource.Id.btnCart)).Checked = false;

            // Billing starts on btnFatturato with both unit toggles off. UnitaDefault "C" then
            // checks btnCart and "U" checks btnPZ; any other value leaves both unit toggles
            // unchecked.
            if (Cl_Ordine.item_articolo.UnitaDefault == "C")
            {
                ((ToggleButton)FindViewById<ToggleButton>(Resource.Id.btnCart)).Checked = true;
                // For "C" the carton labels turn red only in the horizontal layout. In the
                // vertical layout the chosen button text turns white and the other turns
                // CadetBlue.
                if (!Cl_Applicazione.Layout_Vertical)
                {
                    FindViewById<TextView>(Resource.Id.TxtUnitDa).SetTextColor(Android.Graphics.Color.Red);
                    FindViewById<TextView>(Resource.Id.TextView_DesPZ_Cart).SetTextColor(Android.Graphics.Color.Red);
                }
                if (Cl_Applicazione.Layout_Vertical)
                {
                    ((TextView)FindViewById<ToggleButton>(Resource.Id.btnCart)).SetTextColor(Android.Graphics.Color.White);
                    ((TextView)FindViewById<ToggleButton>(Resource.Id.btnPZ)).SetTextColor(Android.Graphics.Color.CadetBlue);
                }
            }

            // For "U" the TxtUnitaD and TextView_DesCART_M labels turn red in either layout,
            // unlike the "C" case above.
            if (Cl_Ordine.item_articolo.UnitaDefault == "U")
            {
                ((ToggleButton)FindViewById<ToggleButton>(Resource.Id.btnPZ)).Checked = true;
                FindViewById<TextView>(Resource.Id.TxtUnitaD).SetTextColor(Android.Graphics.Color.Red);
                FindViewById<TextView>(Resource.Id.TextView_DesCART_M).SetTextColor(Android.Graphics.Color.Red);
                if (Cl_Applicazione.Layout_Vertical)
                {
                    ((TextView)FindViewById<ToggleButton>(Resource.Id.btnCart)).SetTextColor(Android.Graphics.Color.CadetBlue);
                    ((TextView)FindViewById<ToggleButton>(Resource.Id.btnPZ)).SetTextColor(Android.Graphics.Color.White);
                }
            }

            cuazBott = Cl_Ordine.item_articolo.CauzioneBottiglia;
            cauzCart = Cl_Ordine.item_articolo.CauzioneCassa;

            // These views exist only in some layouts, so each one is null-checked before it is
            // written. Amounts use two decimals and counts use none; for example, 3 gives "3".
            if (FindViewById<TextView>(Resource.Id.textviewScontoBorsellino) != null)
            {
                FindViewById<TextView>(Resource.Id.textviewScontoBorsellino).Text = String.Format("{0:f2}", Cl_Ordine.item_articolo.Scontoborsellino);
            }
            if (FindViewById<TextView>(Resource.Id.txtBorremerce) != null)
            {
                FindViewById<TextView>(Resource.Id.txtBorremerce).Text = String.Format("{0:0}", Cl_Ordine.item_articolo.Omaggiborsellino);
            }
            if (FindViewById<TextView>(Resource.Id.txtConsFatturato) != null)
            {
                FindViewById<TextView>(Resource.Id.txtConsFatturato).Text = String.Format("{0:f2}", Cl_Ordine.item_articolo.ConsFatturato);
            }
            if (FindViewById<TextView>(Resource.Id.txtConsFatturatoOld) != null)
            {
                FindViewById<TextView>(Resource.Id.txtConsFatturatoOld).Text = String.Format("{0:f2}", Cl_Ordine.item_articolo.ConsFatturato_old);
            }
            if (FindViewById<TextView>(Resource.Id.txtConsOmaggi) != null)
            {
                FindViewById<TextView>(Resource.Id.txtConsOmaggi).Text = String.Format("{0:0}", Cl_Ordine.item_articolo.ConsOmaggi);
            }
            if (FindViewById<TextView>(Resource.Id.txtConsOmaggiOld) != null)
            {
                FindViewById<TextView>(Resource.Id.txtConsOmaggiOld).Text = String.Format("{0:0}", Cl_Ordine.item_articolo.ConsOmaggi_old);
            }

            // The editable fields start from the applied values. PrezzoApplicato goes through the
            // same unit conversion and Decimali format as the listed price.
            FindViewById<TextView>(Resource.Id.edtprezzo_venduto).Text = String.Format("{0:f" + Cl_Applicazione.Decimali.ToString() + "}", Cl_Ordine.CalcolaPrezzo_UV_Default4(Cl_Ordine.item_articolo.PrezzoApplicato.ToString(), Cl_Ordine.item_articolo.UnitaDefault, Cl_Ordine.item_articolo.QxP, Cl_Ordine.item_articolo.QxcM, Cl_Ordine.item_articolo.QxcC, (Cl_Ordine.item_articolo.FlagPeso == "S")));

            FindViewById<TextView>(Resource.Id.edtsconto1_venduto).Text = String.Format("{0:f2}", Cl_Ordine.item_articolo.ScontoP1Applicato);
            FindViewById<TextView>(Resource.Id.edtsconto2_venduto).Text = String.Format("{0:f2}", Cl_Ordine.item_articolo.ScontoP2Applicato);
            FindViewById<TextView>(Resource.Id.edtsconto3_venduto).Text = String.Format("{0:f2}", Cl_Ordine.item_articolo.ScontoP3Applicato);
            FindViewById<TextView>(Resource.Id.edtsconto4_venduto).Text = String.Format("{0:f2}", Cl_Ordine.item_articolo.ScontoP4Applicato);
            // edtscontomerce_venduto is filled from ScontoP5Applicato, the fifth discount, with
            // two decimals.
            FindViewById<TextView>(Resource.Id.edtscontomerce_venduto).Text = String.Format("{0:f2}", Cl_Ordine.item_articolo.ScontoP5Applicato);

                // The gift quantity starts from QtaOmaggio and may be replaced below when the row
                // has no ordered quantity.
                FindViewById<TextView>(Resource.Id.edtquantitaomaggio).Text = Cl_Ordine.item_articolo.QtaOmaggio.ToString();
              
                // QtaOrdinata 0 means the row has no quantity yet, so this branch proposes
                // defaults. The else branch restores and increments an existing quantity instead.
                if (Cl_Ordine.item_articolo.QtaOrdinata ==0)
                {
                    // With Flagscontomerce "S" the default goes to a gift field rather than the
                    // sold quantity. It goes to edtquantitaomaggio when Borsellinomerce is off or
                    // txtBorremerce is invisible, and to txtBorremerce otherwise.
                    if (Cl_Ordine.item_articolo.Flagscontomerce == "S")
                     { 
                     if (!Cl_Applicazione.Borsellinomerce || (FindViewById<TextView>(Resource.Id.txtBorremerce).Visibility == ViewStates.Invisible))
                     { 
               
                           // A default of 1 is written only when QtaOmaggio is 0, and never when
                           // ALGIDA is set.
                           if (Cl_Ordine.item_articolo.QtaOmaggio == 0 && !Cl_Applicazione.ALGIDA) {     FindViewById<TextView>(Resource.Id.edtquantitaomaggio).Text = "1"; }
                     }
                     else
                     {
                           if (Cl_Ordine.item_articolo.Omaggiborsellino ==0)
                           {
                          
                               // In the Borsellino case, 1 is proposed only if Omaggiborsellino is
                               // 0, so an existing count is kept.
                               FindViewById<TextView>(Resource.Id.txtBorremerce).Text = "1";

                           }


                     }
                   }
                   else   
                    {
                    // The sold quantity comes from the barcode lot quantity when TypeBarcode_Use
                    // is 6003, Adding is true, qtalottobarcode is positive and DaRiepilogo is
                    // false. Otherwise it comes from a non-zero qta_storico, or failing that from
                    // QtaDefault times imultiplo. An imultiplo of 0 counts as 1, so QtaDefault 1
                    // gives 6 with imultiplo 6 and 1 with imultiplo 0.
                    if (Cl_Applicazione.TypeBarcode_Use == 6003 && Adding && (qtalottobarcode>0) && (!DaRiepilogo))
                    {
                        FindViewById<TextView>(Resource.Id.edtquantitavenduta).Text = qtalottobarcode.ToString();

                    }
                    else
                     if (qta_storico!=0)  
                        {
                            // qta_storico is an activity field that this method resets and reloads
                            // only further down. At this point it still holds the value it had
                            // before this call.
                            FindViewById<TextView>(Resource.Id.edtquantitavenduta).Text = qta_storico.ToString();

                        }
                        else
                        { FindViewById<TextView>(Resource.Id.edtquantitavenduta).Text = (Cl_Applicazione.QtaDefault * (imultiplo == 0 ? 1 : imultiplo)).ToString(); }
                    }


                }
                else
                {
                    // Under the same barcode conditions, the lot quantity replaces QtaOrdinata.
                    // Otherwise the sold field is set to qtalottobarcode, and that text is
                    // overwritten a few lines below by QtaOrdinata.
                    if (Cl_Applicazione.TypeBarcode_Use == 6003 && Adding && (qtalottobarcode > 0) && (!DaRiepilogo))
                    {

                        Cl_Ordine.item_articolo.QtaOrdinata = qtalottobarcode;
                    }
                    else
                        FindViewById<TextView>(Resource.Id.edtquantitavenduta).Text = qtalottobarcode.ToString();

                    // incrementa is added before the value is saved in old_qtaven and displayed.
                    // For example, QtaOrdinata 5 with incrementa 1 gives 6 in the model, in
                    // old_qtaven and in the field.
                    Cl_Ordine.item_articolo.QtaOrdinata = Cl_Ordine.item_articolo.QtaOrdinata + incrementa;
                    old_qtaven = Cl_Ordine.item_articolo.QtaOrdinata;

                        FindViewById<TextView>(Resource.Id.edtquantitavenduta).Text = Cl_Ordine.item_articolo.QtaOrdinata.ToString();

                        // Here the unit toggles follow UVOrdinata and override the UnitaDefault
                        // choice made earlier. "C" selects btnCart and any other value selects
                        // btnPZ, with the same white and CadetBlue text colours in the vertical
                        // layout.
                        if (Cl_Ordine.item_articolo.UVOrdinata == "C")
                        {
                        ((ToggleButton)FindViewById<ToggleButton>(Resource.Id.btnPZ)).Checked = false;
                        ((ToggleButton)FindViewById<ToggleButton>(Resource.Id.btnCart)).Checked = true;

                         if (Cl_Applicazione.Layout_Vertical)
                            {  ((TextView)FindViewById<ToggleButton>(Resource.Id.btnCart)).SetTextColor(Android.Graphics.Color.White);
                               ((TextView)FindViewById<ToggleButton>(Resource.Id.btnPZ)).SetTextColor(Android.Graphics.Color.CadetBlue);
                            }

                        }
                        else
                        {
                        ((ToggleButton)FindViewById<ToggleButton>(Resource.Id.btnCart)).Checked = false;
                        ((ToggleButton)FindViewById<ToggleButton>(Resource.Id.btnPZ)).Checked = true;
                        if (Cl_Applicazione.Layout_Vertical)
                            {  ((TextView)FindViewById<ToggleButton>(Resource.Id.btnCart)).SetTextColor(Android.Graphics.Color.CadetBlue);
                               ((TextView)FindViewById<ToggleButton>(Resource.Id.btnPZ)).SetTextColor(Android.Graphics.Color.White); 
                            }
                        }

                        // tipo_fat "C" selects btnCorrispettivo; any other value keeps
                        // btnFatturato checked.
                        if (Cl_Ordine.item_articolo.tipo_fat == "C")
                        {
                            ((ToggleButton)FindViewById<ToggleButton>(Resource.Id.btnCorrispettivo)).Checked = true;
                            ((ToggleButton)FindViewById<ToggleButton>(Resource.Id.btnFatturato)).Checked = false;
                        }
                        else
                        {
                            ((ToggleButton)FindViewById<ToggleButton>(Resource.Id.btnCorrispettivo)).Checked = false;
                            ((ToggleButton)FindViewById<ToggleButton>(Resource.Id.btnFatturato)).Checked = true;
                        }
                    }

                // Each label is set in its own try/catch, so a view missing from the current
                // layout skips only that label and the rest still run.
                try
                {
                    // Shows DesPezzo followed by " QxC ", so a DesPezzo of PZ gives "PZ QxC ".
                    FindViewById<TextView>(Resource.Id.TxtUnitaD).Text = Cl_Ordine.item_articolo.DesPezzo + " QxC ";
                }
                catch { }
                try
                {
                    // In the vertical layout TxtUnitDa is blanked instead of showing DesCart.
                    if (Cl_Applicazione.Layout_Vertical) FindViewById<TextView>(Resource.Id.TxtUnitDa).Text = " ";
                    else FindViewById<TextView>(Resource.Id.TxtUnitDa).Text = Cl_Ordine.item_articolo.DesCart + " QxC ";
                }
                catch { }




                try
                {
                    FindViewById<TextView>(Resource.Id.TextView_DesPZ_M).Text = "  -  - ";
                }
                
                catch { }

                try
                {
                    // QxcM, QxcC and QxcK are shown as plain numbers in their own labels.
                    FindViewById<TextView>(Resource.Id.TextView_DesCART_M).Text = Cl_Ordine.item_articolo.QxcM.ToString();
                }
                catch { }
                try
                {
                    FindViewById<TextView>(Resource.Id.TextView_DesPZ_Cart).Text = Cl_Ordine.item_articolo.QxcC.ToString();
                }
                catch { }

                try
                {
                    FindViewById<TextView>(Resource.Id.TextView_QxCK).Text = Cl_Ordine.item_articolo.QxcK.ToString();
                }
                catch { }

                try
                {
                    // IVA goes to TextView_ALIQ_M as a bare number in the vertical layout, and to
                    // TextView_ALIQ with a "% " prefix otherwise, so 22 becomes "% 22".
                    if (Cl_Applicazione.Layout_Vertical)
                        FindViewById<TextView>(Resource.Id.TextView_ALIQ_M).Text = Cl_Ordine.item_articolo.IVA.ToString();
                    else 
                     FindViewById<TextView>(Resource.Id.TextView_ALIQ).Text = "% " + Cl_Ordine.item_articolo.IVA.ToString();
                }
                catch { }


                try
                {
                    // CauzioneBottiglia is shown with four decimals, so 0.1 becomes "0.1000" or
                    // "0,1000" depending on the current culture.
                    FindViewById<TextView>(Resource.Id.txtCausBottLitteModal).Text = "Bottiglia :"
                        + String.Format("{0:f4}", Cl_Ordine.item_articolo.CauzioneBottiglia);
                }
                catch
                {
                    // The fallback text is fixed and always uses a comma, whereas the formatted
                    // value follows the current culture.
                    FindViewById<TextView>(Resource.Id.txtCausBottLitteModal).Text = "Bottiglia :   0,0000";
                }
                try
                {
                    // Same four-decimal pattern and fixed fallback as above, for CauzioneCassa.
                    FindViewById<TextView>(Resource.Id.txtCausCartonciniModal).Text = "Cassa     :"
                    + String.Format("{0:f4}", Cl_Ordine.item_articolo.CauzioneCassa);
                }
                catch
                {
                    FindViewById<TextView>(Resource.Id.txtCausCartonciniModal).Text = "Cassa     :   0,0000";
                 }


            // Locals hold up to four history entries. qta_storico is the activity field used
            // earlier; resetting it here means an article with no matching entry leaves it at 0
            // for the next run.
            string dataacquisto = "";
            qta_storico = 0;
            int Omaggi_storico = 0;
            double PrezzoMin_storico = 0;
            double scp1s_storico = 0;
            double scp2s_storico = 0;
            double scp3s_storico = 0;
            double scp4s_storico = 0;
            string dataacquisto2 = "";
            string Um_storico2 = "";
            double PrezzoMin_storico2 = 0;
            double scp1s_storico2 = 0;
            int qta_storico2 = 0;
            int Omaggi_storico2 = 0;
            string Um_storico = "";
            double scp4s_storico2 = 0;
            double scp2s_storico2 = 0;
            double scp3s_storico2 = 0;
            string dataacquisto3 = "";
            string Um_storico3 = "";
            int qta_storico3 = 0;
            int Omaggi_storico3 = 0;
            double PrezzoMin_storico3 = 0;
            double scp1s_storico3 = 0;
            double scp2s_storico3 = 0;
            double scp3s_storico3 = 0;
            double scp4s_storico3 = 0;
            string dataacquisto4 = "";
            int qta_storico4 = 0;
            int Omaggi_storico4 = 0;
            string Um_storico4 = "";
            double PrezzoMin_storico4 = 0;
            double scp1s_storico4 = 0;
            double scp2s_storico4 = 0;
            double scp3s_storico4 = 0;
            double scp4s_storico4 = 0;
            // All history cells are cleared first, because only entries with a non-zero quantity
            // or gift count are filled below. In the first slot the gift count goes to
            // TextView_QtaO rather than a TM_ view.
            FindViewById<TextView>(Resource.Id.TM_DataAcq4).Text = "";
            FindViewById<TextView>(Resource.Id.TM_DataAcq3).Text = "";
            FindViewById<TextView>(Resource.Id.TM_DataAcq2).Text = "";
            FindViewById<TextView>(Resource.Id.TM_DataAcq).Text = "";

            FindViewById<TextView>(Resource.Id.TM_Qta4).Text = "";
            FindViewById<TextView>(Resource.Id.TM_Qta3).Text = "";
            FindViewById<TextView>(Resource.Id.TM_Qta2).Text = "";
            FindViewById<TextView>(Resource.Id.TM_Qta).Text = "";

            FindViewById<TextView>(Resource.Id.TM_QtaO4).Text = "";
            FindViewById<TextView>(Resource.Id.TM_QtaO3).Text = "";
            FindViewById<TextView>(Resource.Id.TM_QtaO2).Text = "";
            FindViewById<TextView>(Resource.Id.TextView_QtaO).Text = "";

            FindViewById<TextView>(Resource.Id.TM_Prezzo4).Text = "";
            FindViewById<TextView>(Resource.Id.TM_Prezzo3).Text = "";
            FindViewById<TextView>(Resource.Id.TM_Prezzo2).Text = "";
            FindViewById<TextView>(Resource.Id.TM_Prezzo).Text = "";

            FindViewById<TextView>(Resource.Id.TM_Sconto1_4).Text = "";
            FindViewById<TextView>(Resource.Id.TM_Sconto2_4).Text = "";
            FindViewById<TextView>(Resource.Id.TM_Sconto3_4).Text = "";
            FindViewById<TextView>(Resource.Id.TM_Sconto4_4).Text = "";

            FindViewById<TextView>(Resource.Id.TM_Sconto1_3).Text = "";
            FindViewById<TextView>(Resource.Id.TM_Sconto2_3).Text = "";
            FindViewById<TextView>(Resource.Id.TM_Sconto3_3).Text = "";
            FindViewById<TextView>(Resource.Id.TM_Sconto4_3).Text = "";

            FindViewById<TextView>(Resource.Id.TM_Sconto1_2).Text = "";
            FindViewById<TextView>(Resource.Id.TM_Sconto2_2).Text = "";
            FindViewById<TextView>(Resource.Id.TM_Sconto3_2).Text = "";
            FindViewById<TextView>(Resource.Id.TM_Sconto4_2).Text = "";

            FindViewById<TextView>(Resource.Id.TM_Sconto1).Text = "";
            FindViewById<TextView>(Resource.Id.TM_Sconto2).Text = "";
            FindViewById<TextView>(Resource.Id.TM_Sconto3).Text = "";
            FindViewById<TextView>(Resource.Id.TM_Sconto4).Text = "";

            // A null lista_ricerca_articoli leaves every history value at the defaults declared
            // above.
            if (Cl_Ordine.lista_ricerca_articoli != null)
            {
                // The article is matched by Codice, and only the first match is used when several
                // exist.
                if (Cl_Ordine.lista_ricerca_articoli.Where((ee) => ee.Codice == Cl_Ordine.item_articolo.Codice).Count() > 0)
                {
                    if (Cl_Ordine.lista_ricerca_articoli.Where((ee) => ee.Codice == Cl_Ordine.item_articolo.Codice).First() != null)
                    {
                        var art = Cl_Ordine.lista_ricerca_articoli.Where((ee) => ee.Codice == Cl_Ordine.item_articolo.Codice).First();
                       
                        // Dates go through ToShortDateString, so their text follows the device's
                        // current culture.
                        dataacquisto = art.DataAcquisto.ToShortDateString();
                        qta_storico = art.QtaVenduta;
                        Omaggi_storico = art.Omaggi;
                        PrezzoMin_storico = art.Prezzo;
                        scp1s_storico = art.ScontoP1;
                        scp2s_storico = art.ScontoP2;
                        scp3s_storico = art.ScontoP3;
                        scp4s_storico = art.ScontoP4;
                        Um_storico = art.UnitaVendita;

                        // The second, third and fourth entries come from the same record through
                        // the properties with suffixes 2, 3 and 4.
                        dataacquisto2 = art.DataAcquisto2.ToShortDateString();
                        qta_storico2 = art.QtaVenduta2;
                        Omaggi_storico2 = art.Omaggi2;
                        PrezzoMin_storico2 = art.Prezzo2;
                        scp1s_storico2 = art.ScontoP12;
                        scp2s_storico2 = art.ScontoP22;
                        scp3s_storico2 = art.ScontoP32;
                        scp4s_storico2 = art.ScontoP42;
                        Um_storico2 = art.UnitaVendita2;

                        dataacquisto3 = art.DataAcquisto3.ToShortDateString();
                        qta_storico3 = art.QtaVenduta3;
                        Omaggi_storico3 = art.Omaggi3;
                        PrezzoMin_storico3 = art.Prezzo3;
                        scp1s_storico3 = art.ScontoP13;
                        scp2s_storico3 = art.ScontoP23;
                        scp3s_storico3 = art.ScontoP33;
                        scp4s_storico3 = art.ScontoP43;
                        Um_storico3 = art.UnitaVendita3;

                        dataacquisto4 = art.DataAcquisto4.ToShortDateString();
                        qta_storico4 = art.QtaVenduta4;
                        Omaggi_storico4 = art.Omaggi4;
                        PrezzoMin_storico4 = art.Prezzo4;
                        scp1s_storico4 = art.ScontoP14;
                        scp2s_storico4 = art.ScontoP24;
                        scp3s_storico4 = art.ScontoP34;
                        scp4s_storico4 = art.ScontoP44;
                        Um_storico4 = art.UnitaVendita4;
                    }
                }
            }




            // Non-zero historical prices are converted by CalcolaPrezzo_UV_Default from the unit
            // each entry was sold in to the article's UnitaDefault. A zero price is left as it is.
            if (PrezzoMin_storico != 0) PrezzoMin_storico = Cl_Ordine.CalcolaPrezzo_UV_Default(PrezzoMin_storico.ToString(), Cl_Ordine.item_articolo.UnitaDefault.ToString(), Cl_Ordine.item_articolo.QxP, Cl_Ordine.item_articolo.QxcM, Cl_Ordine.item_articolo.QxcC, Um_storico);
            if (PrezzoMin_storico2 != 0) PrezzoMin_storico2 = Cl_Ordine.CalcolaPrezzo_UV_Default(PrezzoMin_storico2.ToString(), Cl_Ordine.item_articolo.UnitaDefault.ToString(), Cl_Ordine.item_articolo.QxP, Cl_Ordine.item_articolo.QxcM, Cl_Ordine.item_articolo.QxcC, Um_storico2);
            if (PrezzoMin_storico3 != 0) PrezzoMin_storico3 = Cl_Ordine.CalcolaPrezzo_UV_Default(PrezzoMin_storico3.ToString(), Cl_Ordine.item_articolo.UnitaDefault.ToString(), Cl_Ordine.item_articolo.QxP, Cl_Ordine.item_articolo.QxcM, Cl_Ordine.item_articolo.QxcC, Um_storico3);
            if (PrezzoMin_storico4 != 0) PrezzoMin_storico4 = Cl_Ordine.CalcolaPrezzo_UV_Default(PrezzoMin_storico4.ToString(), Cl_Ordine.item_articolo.UnitaDefault.ToString(), Cl_Ordine.item_articolo.QxP, Cl_Ordine.item_articolo.QxcM, Cl_Ordine.item_articolo.QxcC, Um_storico4);

            // A slot is filled only when its quantity or its gift count is non-zero, so 0 sold
            // with 2 gifts still shows the row. The quantity is followed by three spaces and the
            // unit, as in "12   C".
            if (qta_storico4 != 0 || Omaggi_storico4 != 0)
            {
                FindViewById<TextView>(Resource.Id.TM_DataAcq4).Text = dataacquisto4;
                FindViewById<TextView>(Resource.Id.TM_Qta4).Text = String.Format("{0:f0}", qta_storico4) + "   " + Um_storico4;
                FindViewById<TextView>(Resource.Id.TM_QtaO4).Text = String.Format("{0:f0}", Omaggi_storico4);
                FindViewById<TextView>(Resource.Id.TM_Prezzo4).Text = String.Format("{0:f2}", PrezzoMin_storico4);
                FindViewById<TextView>(Resource.Id.TM_Sconto1_4).Text = String.Format("{0:f2}", scp1s_storico4);
                FindViewById<TextView>(Resource.Id.TM_Sconto2_4).Text = String.Format("{0:f2}", scp2s_storico4);
                FindViewById<TextView>(Resource.Id.TM_Sconto3_4).Text = String.Format("{0:f2}", scp3s_storico4);
                FindViewById<TextView>(Resource.Id.TM_Sconto4_4).Text = String.Format("{0:f2}", scp4s_storico4);
            }


            if (qta_storico3 != 0 || Omaggi_storico3 != 0)
            {
                FindViewById<TextView>(Resource.Id.TM_DataAcq3).Text = dataacquisto3;
                FindViewById<TextView>(Resource.Id.TM_Qta3).Text = String.Format("{0:f0}", qta_storico3) + "   " + Um_storico3;
                FindViewById<TextView>(Resource.Id.TM_QtaO3).Text = String.Format("{0:f0}", Omaggi_storico3);
                FindViewById<TextView>(Resource.Id.TM_Prezzo3).Text = String.Format("{0:f2}", PrezzoMin_storico3);
                FindViewById<TextView>(Resource.Id.TM_Sconto1_3).Text = String.Format("{0:f2}", scp1s_storico3);
                FindViewById<TextView>(Resource.Id.TM_Sconto2_3).Text = String.Format("{0:f2}", scp2s_storico3);
                FindViewById<TextView>(Resource.Id.TM_Sconto3_3).Text = String.Format("{0:f2}", scp3s_storico3);
                FindViewById<TextView>(Resource.Id.TM_Sconto4_3).Text = String.Format("{0:f2}", scp4s_storico3);

            }
            if (qta_storico2 != 0 || Omaggi_storico2 != 0)
            {
                FindViewById<TextView>(Resource.Id.TM_DataAcq2).Text = dataacquisto2;
                FindViewById<TextView>(Resource.Id.TM_Qta2).Text = String.Format("{0:f0}", qta_storico2) + "   " + Um_storico2;
                FindViewById<TextView>(Resource.Id.TM_QtaO2).Text = String.Format("{0:f0}", Omaggi_storico2);
                FindViewById<TextView>(Resource.Id.TM_Prezzo2).Text = String.Format("{0:f2}", PrezzoMin_storico2);
                FindViewById<TextView>(Resource.Id.TM_Sconto1_2).Text = String.Format("{0:f2}", scp1s_storico2);
                FindViewById<TextView>(Resource.Id.TM_Sconto2_2).Text = String.Format("{0:f2}", scp2s_storico2);
                FindViewById<TextView>(Resource.Id.TM_Sconto3_2).Text = String.Format("{0:f2}", scp3s_storico2);
                FindViewById<TextView>(Resource.Id.TM_Sconto4_2).Text = String.Format("{0:f2}", scp4s_storico2);

            }
            // The first entry fills the unsuffixed TM_ views plus TextView_QtaO, with the same
            // formatting as the other slots.
            if (qta_storico != 0 || Omaggi_storico != 0)
            {
                FindViewById<TextView>(Resource.Id.TM_DataAcq).Text = dataacquisto;
                FindViewById<TextView>(Resource.Id.TM_Qta).Text = String.Format("{0:f0}", qta_storico) + "   " + Um_storico;
                FindViewById<TextView>(Resource.Id.TextView_QtaO).Text = String.Format("{0:f0}", Omaggi_storico);
                FindViewById<TextView>(Resource.Id.TM_Prezzo).Text = String.Format("{0:f2}", PrezzoMin_storico);
                FindViewById<TextView>(Resource.Id.TM_Sconto1).Text = String.Format("{0:f2}", scp1s_storico);
                FindViewById<TextView>(Resource.Id.TM_Sconto2).Text = String.Format("{0:f2}", scp2s_storico);
                FindViewById<TextView>(Resource.Id.TM_Sconto3).Text = String.Format("{0:f2}", scp3s_storico);
                FindViewById<TextView>(Resource.Id.TM_Sconto4).Text = String.Format("{0:f2}", scp4s_storico);
            }
            try
            {
                // The header is built from the current text of TextView_QxP. A failure, such as a
                // missing view, leaves the header unchanged.
                FindViewById<TextView>(Resource.Id.TM_Intestazione).Text = "Condizioni di listino -> QxC " + FindViewById<TextView>(Resource.Id.TextView_QxP).Text;
            }
            catch
            {
            }



            // Reads hidden fields back into item_articolo. A conversion failure, such as text that
            // is not an integer in Int16 range (above 32767), is swallowed and keeps the previous
            // value. These values overwrite ones already used above, so the price reset and the
            // Accisa line below work with the read-back data.
            try
            {
                Cl_Ordine.item_articolo.QxP = Convert.ToInt16(FindViewById<TextView>(Resource.Id.TextView_QxP).Text);
            }
            catch
            {
            }
            try
            {
                Cl_Ordine.item_articolo.QxcC = Convert.ToInt16(FindViewById<TextView>(Resource.Id.TextView_QxCC).Text);
            }
            catch
            {
            }
            try
            {
                Cl_Ordine.item_articolo.QxcM = Convert.ToInt16(FindViewById<TextView>(Resource.Id.TextView_QxCM).Text);
            }
            catch
            {
            }
            try
            {
                // UnitaDefault, DesPezzo, DesCart and UVOrdinata are copied as raw text with no
                // validation.
                Cl_Ordine.item_articolo.UnitaDefault = FindViewById<TextView>(Resource.Id.TextView_UMD).Text;
            }
            catch
            {
            }
            try
            {
                Cl_Ordine.item_articolo.DesPezzo = FindViewById<TextView>(Resource.Id.TextView_DesPZ).Text;
            }
            catch
            {
            }
            try
            {
                Cl_Ordine.item_articolo.DesCart = FindViewById<TextView>(Resource.Id.TextView_DesCART).Text;
            }
            catch
            {
            }
            try
            {
                // Parsed with the current culture. The result decides whether the zero-quantity
                // price reset below runs.
                Cl_Ordine.item_articolo.QtaOrdinata = Convert.ToDouble(FindViewById<TextView>(Resource.Id.TextView_QtaOrd).Text);
            }
            catch
            {
            }
            try
            {
                Cl_Ordine.item_articolo.QtaOmaggio = Convert.ToDouble(FindViewById<TextView>(Resource.Id.TextView_QtaOma).Text);
            }
            catch
            {
            }
            try
            {
                Cl_Ordine.item_articolo.UVOrdinata = FindViewById<TextView>(Resource.Id.TextView_DesUM).Text;
            }
            catch
            {
            }

            if (Cl_Ordine.item_articolo.PrezzoSpeciale != 0)
            {
                // The lock icon marks any article with a non-zero PrezzoSpeciale, whatever the
                // ordered quantity.
                FindViewById<ImageView>(Resource.Id.imagelock).Visibility = ViewStates.Visible;
            }

            // After the read-back, a zero QtaOrdinata resets PrezzoApplicato to PrezzoSpeciale if
            // that is non-zero, and to PrezzoRiferimento otherwise. It then refills the edit
            // fields from that source and sets edtscontomerce_venduto to "0", replacing the
            // applied values shown earlier.
            if (Cl_Ordine.item_articolo.QtaOrdinata == 0)
            {
                if (Cl_Ordine.item_articolo.PrezzoSpeciale != 0)
                {
                    Cl_Ordine.item_articolo.PrezzoApplicato = Cl_Ordine.item_articolo.PrezzoSpeciale;

                    // PrezzoApplicato is assigned before this line, so the edit field shows the
                    // special price after the same unit conversion and Decimali format.
                    FindViewById<TextView>(Resource.Id.edtprezzo_venduto).Text = String.Format("{0:f" + Cl_Applicazione.Decimali.ToString() + "}", Cl_Ordine.CalcolaPrezzo_UV_Default4(Cl_Ordine.item_articolo.PrezzoApplicato.ToString(), Cl_Ordine.item_articolo.UnitaDefault, Cl_Ordine.item_articolo.QxP, Cl_Ordine.item_articolo.QxcM, Cl_Ordine.item_articolo.QxcC, (Cl_Ordine.item_articolo.FlagPeso == "S")));

                    FindViewById<TextView>(Resource.Id.edtsconto1_venduto).Text = String.Format("{0:f2}", Cl_Ordine.item_articolo.ScontoP1Speciale);
                    FindViewById<TextView>(Resource.Id.edtsconto2_venduto).Text = String.Format("{0:f2}", Cl_Ordine.item_articolo.ScontoP2Speciale);
                    FindViewById<TextView>(Resource.Id.edtsconto3_venduto).Text = String.Format("{0:f2}", Cl_Ordine.item_articolo.ScontoP3Speciale);
                    FindViewById<TextView>(Resource.Id.edtsconto4_venduto).Text = String.Format("{0:f2}", Cl_Ordine.item_articolo.ScontoP4Speciale);
                    FindViewById<TextView>(Resource.Id.edtscontomerce_venduto).Text = "0";


                }
                else
                {
                    // Same reset as above, taken from the reference price and reference discounts.
                    Cl_Ordine.item_articolo.PrezzoApplicato = Cl_Ordine.item_articolo.PrezzoRiferimento;

                    FindViewById<TextView>(Resource.Id.edtprezzo_venduto).Text = String.Format("{0:f" + Cl_Applicazione.Decimali.ToString() + "}", Cl_Ordine.CalcolaPrezzo_UV_Default4(Cl_Ordine.item_articolo.PrezzoApplicato.ToString(), Cl_Ordine.item_articolo.UnitaDefault, Cl_Ordine.item_articolo.QxP, Cl_Ordine.item_articolo.QxcM, Cl_Ordine.item_articolo.QxcC, (Cl_Ordine.item_articolo.FlagPeso == "S")));

                    FindViewById<TextView>(Resource.Id.edtsconto1_venduto).Text = String.Format("{0:f2}", Cl_Ordine.item_articolo.ScontoP1Riferimento);
                    FindViewById<TextView>(Resource.Id.edtsconto2_venduto).Text = String.Format("{0:f2}", Cl_Ordine.item_articolo.ScontoP2Riferimento);
                    FindViewById<TextView>(Resource.Id.edtsconto3_venduto).Text = String.Format("{0:f2}", Cl_Ordine.item_articolo.ScontoP3Riferimento);
                    FindViewById<TextView>(Resource.Id.edtsconto4_venduto).Text = String.Format("{0:f2}", Cl_Ordine.item_articolo.ScontoP4Riferimento);
                    FindViewById<TextView>(Resource.Id.edtscontomerce_venduto).Text = "0";

                }




            }

            // Null IDs are normalised to empty strings, so code reading them after this method
            // finds text rather than null.
            if (Cl_Ordine.item_articolo.IDCanvassArticolo == null) Cl_Ordine.item_articolo.IDCanvassArticolo = "";
            if (Cl_Ordine.item_articolo.IDCanvass_ordine == null) Cl_Ordine.item_articolo.IDCanvass_ordine = "";
            if (Cl_Ordine.item_articolo.IDCanvass == null) Cl_Ordine.item_articolo.IDCanvass = "";

          
            // BtnCarrello is shown by default and hidden whenever canvass_appl is neither null nor
            // empty.
            FindViewById<Button>(Resource.Id.BtnCarrello).Visibility = ViewStates.Visible;

            if (Cl_Ordine.item_articolo.canvass_appl != "" && Cl_Ordine.item_articolo.canvass_appl != null)
            {
                FindViewById<Button>(Resource.Id.BtnCarrello).Visibility = ViewStates.Invisible;
            }
            
            // With a positive Accisa, the label shows "+" and the sum of Contrassegno, Conai,
            // Accisa and Tassa multiplied by QxP, with four decimals. For example, (0.10 + 0.02 +
            // 0.50 + 0) × 6 = 3.72 is shown as "+3.7200". Otherwise it shows "Netto", even when
            // the other three amounts are non-zero.
            if (Cl_Ordine.item_articolo.Accisa > 0)
            {
                FindViewById<TextView>(Resource.Id.TextView_Accisa).Text = "+" + String.Format("{0:f4}", (Cl_Ordine.item_articolo.Contrassegno + Cl_Ordine.item_articolo.Conai + Cl_Ordine.item_articolo.Accisa + Cl_Ordine.item_articolo.Tassa) * Cl_Ordine.item_articolo.QxP);
            }
            else  FindViewById<TextView>(Resource.Id.TextView_Accisa).Text = "Netto";
            
        }
    }
}
