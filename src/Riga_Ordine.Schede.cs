/*
 * Drives the detail panel of the order-line activity. Reset_View_Dettaglio switches between the
 * keypad, price-list, history and lots views: it swaps a fragment into fragmentContainer, or opens
 * the Lotti_Frag screen for a result under request code 1 or 2. OnActivityResult writes what comes
 * back (price and discounts for code 0, quantities for codes 1 and 2) into the line's fields, and
 * code 1 then calls Conferma_Riga. Cond_mod reports whether any of the four discount edit fields
 * differs from its matching label. The methods share the fragment fields, Cl_Ordine.item_articolo,
 * and the current document in Cl_Applicazione.Obj_vendita.
 */
using System;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Graphics;
using Android.OS;
using Android.Provider;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Java.Text;
using IxteNia.GestioneApplicazione;
using Android.Graphics.Drawables;
using Android.Text;
using Android.Webkit;
using Android.Views.InputMethods;

using System.Data.SqlTypes;
using Rebex.Net;
using Rebex.IO;
using Rebex.Security.Certificates;
using Android.Text.Method;
using Android.Media;
using static Android.Views.InputMethods.InputMethodManager;
using AlertDialog = Android.App.AlertDialog;
using IOPath = System.IO.Path;
using DialogInterface = Android.Content.IDialogInterface;

namespace IxteNia
{
	public partial class Riga_Ordine : Android.App.Activity
	{

		/// <summary>
		/// Selects one tab of the detail panel by code: 3000 keypad, 3001 price list, 3002 history,
		/// 3003 lots. Any other code leaves all four toggles unchecked and the container unchanged.
		/// </summary>
		private void Reset_View_Dettaglio(int quale)
		{
      // The sold and free-quantity fields are read up front because both lots branches add them
      // into the total passed to the lots screen.
      var myQtaTot = FindViewById<EditText>(Resource.Id.edtquantitavenduta);
      var mySost = FindViewById<EditText>(Resource.Id.edtquantitaomaggio);

      ToggleButton tab_tutto_righe = FindViewById<ToggleButton>(Resource.Id.tab_tutto);
            ToggleButton btn_listino = FindViewById<ToggleButton>(Resource.Id.btn_listino);
            ToggleButton tab_storico = FindViewById<ToggleButton>(Resource.Id.tab_storico);
            ToggleButton btn_lotti = FindViewById<ToggleButton>(Resource.Id.tab_lotti);

			// Every toggle is cleared and whitened first, so only the tab chosen below ends up
			// checked and highlighted.
			tab_tutto_righe.Checked = false;
			btn_listino.Checked = false;
			tab_storico.Checked = false;
			btn_lotti.Checked = false;

			tab_tutto_righe.SetTextColor(Android.Graphics.Color.White);
			btn_listino.SetTextColor(Android.Graphics.Color.White);
			tab_storico.SetTextColor(Android.Graphics.Color.White);
			btn_lotti.SetTextColor(Android.Graphics.Color.White);


			switch (quale)
			{
			case 3000:
				{

					tab_tutto_righe.Checked = true;
					tab_tutto_righe.SetTextColor(Android.Graphics.Color.ParseColor("#2A3748"));
					// The keypad fragment is handed the activity's current edit field before it is
					// shown, so its keys write into that field.
					fragment_tastiera.myEdit = myEdit;

					FragmentManager.BeginTransaction()
												 .Replace(Resource.Id.fragmentContainer, fragment_tastiera)
													.Commit();
					break;
				}
			case 3001:
				{
					btn_listino.Checked = true;
					btn_listino.SetTextColor(Android.Graphics.Color.ParseColor("#2A3748"));

					// The price-list and history tabs do nothing beyond the highlight when their
					// fragment field is null.
					if (frag_listino != null)
						{
							frag_listino.Setting_EditText(this);
						FragmentManager.BeginTransaction()
												 .Replace(Resource.Id.fragmentContainer, frag_listino)
													.Commit();
						}
					break;
				}
			case 3002:
				{
					tab_storico.Checked = true;
					tab_storico.SetTextColor(Android.Graphics.Color.ParseColor("#2A3748"));

          if (frag_storico != null)
          {
						frag_storico.Setting_EditText(this);
						FragmentManager.BeginTransaction()
                     .Replace(Resource.Id.fragmentContainer, frag_storico)
                    .Commit();
          }
					break;
				}
			case 3003:
				{
					btn_lotti.Checked = true;
					btn_lotti.SetTextColor(Android.Graphics.Color.ParseColor("#2A3748"));
					
					// For CAR and INV documents the lots screen is opened in load mode ("S") under
					// request code 1. Otherwise it is opened in "N" mode under request code 2. In
					// both cases nothing opens while frag_lotti is null.
					if ((Cl_Applicazione.Obj_vendita.MyDoc.Tpdoc == Tipo_Doc.CAR) || (Cl_Applicazione.Obj_vendita.MyDoc.Tpdoc == Tipo_Doc.INV))
					{
						if (frag_lotti != null)
						{
							// The existing lots fragment is disposed and replaced by a new
							// instance before the screen is launched.
							frag_lotti.Dispose();
							frag_lotti = null;
							frag_lotti = new Lotti_Frag();
							Intent nextScreen = new Intent(this, typeof(Lotti_Frag));
							nextScreen.PutExtra("In_Carico_Scarico", "S");
							nextScreen.PutExtra("Articolo",Cl_Ordine.item_articolo.Codice);
							if (Cl_Ordine.item_articolo.Descrizione.Length > 22)
							{
								nextScreen.PutExtra("DescrizioneArticolo", Cl_Ordine.item_articolo.Descrizione);
							}
							else
							{
							  nextScreen.PutExtra("DescrizioneArticolo", Cl_Ordine.item_articolo.Descrizione);
							}
              

              // When substitution handling is on, the free quantity is also sent separately as
              // QtaSost.
              if (Cl_Applicazione.Gestione_Sostituzione)
							{
                  nextScreen.PutExtra("QtaSost", (FindViewById<EditText>(Resource.Id.edtquantitaomaggio).Text));
              }

							nextScreen.PutExtra("QtaTot", (Convert.ToDouble(string.IsNullOrWhiteSpace(myQtaTot.Text) ? "0" : myQtaTot.Text) + Convert.ToDouble(string.IsNullOrWhiteSpace(mySost.Text) ? "0" : mySost.Text)).ToString());
							StartActivityForResult(nextScreen, 1);		                  
		                  
						}
					}
					else
					{
						if (frag_lotti != null)
						{
							Intent nextScreen = new Intent(this, typeof(Lotti_Frag));
							// Without substitution handling, the document's lots are set up from
							// the sold-plus-free total before the screen opens.
							if (!Cl_Applicazione.Gestione_Sostituzione)
						  {
							if ((Cl_Applicazione.Obj_vendita.MyDoc.Tpdoc == Tipo_Doc.DDT)
							|| (Cl_Applicazione.Obj_vendita.MyDoc.Tpdoc == Tipo_Doc.SCO) || (Cl_Applicazione.Obj_vendita.MyDoc.Tpdoc == Tipo_Doc.DDTVAL)
							|| (Cl_Applicazione.Obj_vendita.MyDoc.Tpdoc == Tipo_Doc.FATT) || (Cl_Applicazione.Obj_vendita.MyDoc.Tpdoc == Tipo_Doc.INV)
							|| (Cl_Applicazione.Obj_vendita.MyDoc.Tpdoc == Tipo_Doc.NC) || (Cl_Applicazione.Obj_vendita.MyDoc.Tpdoc == Tipo_Doc.RESOCLI)
							|| (Cl_Applicazione.Obj_vendita.MyDoc.Tpdoc == Tipo_Doc.RESOMAG) || (Cl_Applicazione.Obj_vendita.MyDoc.Tpdoc == Tipo_Doc.CAR))
							{
							  Cl_Applicazione.Obj_vendita.Setting_Lotti(Convert.ToDouble(string.IsNullOrWhiteSpace(myQtaTot.Text) ? "0" : myQtaTot.Text) + Convert.ToDouble(string.IsNullOrWhiteSpace(mySost.Text) ? "0" : mySost.Text), "");
							}
						  }

              // Without substitution the screen receives the combined total. With substitution it
              // gets the raw sold text as QtaTot and the free quantity as QtaSost.
              if (!Cl_Applicazione.Gestione_Sostituzione)
              {
                nextScreen.PutExtra("QtaTot", (Convert.ToDouble(string.IsNullOrWhiteSpace(myQtaTot.Text) ? "0" : myQtaTot.Text) + Convert.ToDouble(string.IsNullOrWhiteSpace(mySost.Text) ? "0" : mySost.Text)).ToString());

              }
              else
              {
                nextScreen.PutExtra("QtaTot", myQtaTot.Text);
              }

              if (Cl_Applicazione.Gestione_Sostituzione)
              {
                nextScreen.PutExtra("QtaSost", (FindViewById<EditText>(Resource.Id.edtquantitaomaggio).Text));	              
              }                
              
              nextScreen.PutExtra("In_Carico_Scarico", "N");
							nextScreen.PutExtra("Articolo",Cl_Ordine.item_articolo.Codice);
							nextScreen.PutExtra("DescrizioneArticolo",Cl_Ordine.item_articolo.Descrizione);
							StartActivityForResult(nextScreen, 2);
							
						}
					}
					break;
				}
			}
		}

		protected override void OnActivityResult(int requestCode, [GeneratedEnum] Result resultCode, Intent data)
		{
			// Request codes 1 and 2 come from Reset_View_Dettaglio. Unknown codes fall through to
			// the base implementation.
			switch (requestCode)
			{
			case 0:
				{
					// Result.Canceled is 0, so any other result code counts as accepted, and a
					// cancelled screen leaves the fields untouched.
					if (resultCode != 0)
					{
						double prezzo = Convert.ToDouble(data.GetStringExtra("prezzo"));
						double sconto1 = Convert.ToDouble(data.GetStringExtra("sconto1"));
						double sconto2 = Convert.ToDouble(data.GetStringExtra("sconto2"));
						double sconto3 = Convert.ToDouble(data.GetStringExtra("sconto3"));
						double sconto4 = Convert.ToDouble(data.GetStringExtra("sconto4"));
						// The extras arrive as strings and are parsed with the current culture. A
						// missing or malformed value throws, since this case has no try block.
						int qxc = Convert.ToInt16(data.GetStringExtra("qxc"));

						// The price uses the configured number of decimals, for example Decimali 3
						// formats 12.5 as "12.500". The discounts always show two decimals.
						FindViewById<TextView>(Resource.Id.edtprezzo_venduto).Text = string.Format("{0:f" + Cl_Applicazione.Decimali + "}", prezzo);
						FindViewById<TextView>(Resource.Id.edtsconto1_venduto).Text = string.Format("{0:f2}", sconto1);
						FindViewById<TextView>(Resource.Id.edtsconto2_venduto).Text = string.Format("{0:f2}", sconto2);
						FindViewById<TextView>(Resource.Id.edtsconto3_venduto).Text = string.Format("{0:f2}", sconto3);
						FindViewById<TextView>(Resource.Id.edtsconto4_venduto).Text = string.Format("{0:f2}", sconto4);								
					}
					break;
				}
			case 1:
				{
  
				  // In load mode the returned total replaces the sold quantity, and the line is
				  // then confirmed through Conferma_Riga(false).
				  if (resultCode != 0)
					{
                        ((TextView)FindViewById<EditText>(Resource.Id.edtquantitavenduta)).Text = data.GetStringExtra("qtatot");
                        Conferma_Riga(false);						               
            		}
					break;
				}
			case 2:
				{
                    try
                    {
                        // With substitution, both sold and free quantities are taken as returned,
                        // and the result code is not checked.
                        if (Cl_Applicazione.Gestione_Sostituzione)
                        {
                            ((TextView)FindViewById<EditText>(Resource.Id.edtquantitavenduta)).Text = data.GetStringExtra("qtatot");

                            ((TextView)FindViewById<EditText>(Resource.Id.edtquantitaomaggio)).Text = data.GetStringExtra("qtasost");
                        }
                        else
                        {
                            // Without substitution, the fields change only when sold plus free
                            // differs from the returned total. For example, sold 8, free 2 and a
                            // returned 12 become sold 12, free 0.
                            if ((Convert.ToDouble(((TextView)FindViewById<EditText>(Resource.Id.edtquantitavenduta)).Text) + Convert.ToDouble(((TextView)FindViewById<EditText>(Resource.Id.edtquantitaomaggio)).Text) != Convert.ToDouble(data.GetStringExtra("qtatot"))))
                            {
                                ((TextView)FindViewById<EditText>(Resource.Id.edtquantitavenduta)).Text = data.GetStringExtra("qtatot");
                                ((TextView)FindViewById<EditText>(Resource.Id.edtquantitaomaggio)).Text = "0";
                            }
                        }
                    }
                    catch
                    {
                    }
                    break;
				}
			default:
				base.OnActivityResult(requestCode, resultCode, data);
				break;
			}


		}

		/// <summary>
		/// Returns true when at least one of the four discounts in the EditText_Sconto fields
		/// differs from its txt_sconto counterpart.
		/// </summary>
		private bool Cond_mod()
		{
			bool ok = false;
			// Every value starts at 0 and stays 0 when its view is absent or its text does not
			// parse. A blank label and a blank field therefore compare equal.
			double sconto1_top = 0;
			double sconto2_top = 0;
			double sconto3_top = 0;
			double sconto4_top = 0;

			double sconto1 = 0;
			double sconto2 = 0;
			double sconto3 = 0;
			double sconto4 = 0;

			if (FindViewById<TextView>(Resource.Id.txt_sconto1) != null)
			{
				try
				{
					sconto1_top = Convert.ToDouble(FindViewById<TextView>(Resource.Id.txt_sconto1).Text);
				}
				catch
				{
				}
			}

			if (FindViewById<TextView>(Resource.Id.txt_sconto2) != null)
			{
				try
				{
					sconto2_top = Convert.ToDouble(FindViewById<TextView>(Resource.Id.txt_sconto2).Text);
				}
				catch
				{
				}
			}

			if (FindViewById<TextView>(Resource.Id.txt_sconto2) != null)
			{
				try
				{
					sconto3_top = Convert.ToDouble(FindViewById<TextView>(Resource.Id.txt_sconto3).Text);
				}
				catch
				{
				}
			}


			if (FindViewById<TextView>(Resource.Id.txt_sconto4) != null)
			{
				try
				{
					sconto4_top = Convert.ToDouble(FindViewById<TextView>(Resource.Id.txt_sconto4).Text);
				}
				catch
				{
				}
			}

			if (FindViewById<TextView>(Resource.Id.EditText_Sconto1) != null)
			{
				try
				{
					sconto1 = Convert.ToDouble(FindViewById<TextView>(Resource.Id.EditText_Sconto1).Text);
				}
				catch
				{
				}
			}


			if (FindViewById<TextView>(Resource.Id.EditText_Sconto2) != null)
			{
				try
				{
					sconto2 = Convert.ToDouble(FindViewById<TextView>(Resource.Id.EditText_Sconto2).Text);
				}
				catch
				{
				}
			}


			if (FindViewById<TextView>(Resource.Id.EditText_Sconto3) != null)
			{
				try
				{
					sconto3 = Convert.ToDouble(FindViewById<TextView>(Resource.Id.EditText_Sconto3).Text);
				}
				catch
				{
				}
			}


			if (FindViewById<TextView>(Resource.Id.EditText_Sconto4) != null)
			{
				try
				{
					sconto4 = Convert.ToDouble(FindViewById<TextView>(Resource.Id.EditText_Sconto4).Text);
				}
				catch
				{
				}
			}


			// The values are compared as exact doubles, for example label "10" against field "5"
			// gives true, while "10" against "10.0" gives false.
			if ((sconto1 != sconto1_top) || (sconto2 != sconto2_top) || (sconto3 != sconto3_top) || (sconto4 != sconto4_top))
			{
			   ok = true;
			}
			return ok;
		}

    }
}
