/*
 * Lets the user pick a destination for the current customer. MyDatabase.LeggiDestinazioni fills
 * the list for GestioneApplicazione.Cl_Cliente.Codice. If the code passed in the "vettore" extra
 * matches an entry, that entry is shown in the header. Tapping a row shows its details and stores
 * its code in GestioneApplicazione.Cl_Ordine.vettore. Both buttons just close the screen without
 * setting a result, so the choice is carried only through Cl_Ordine.vettore.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Android.App;
using Android.Content;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Android.OS;
using Clans.Fab  ;
using Mono.Data.Sqlite;


namespace IxteNia
{
	[Activity (Label = "Destinazioni")]			
	public class Destinazioni : Activity
	{

		ListView MyListClienti;
		String scodicedest = "";

		List<DefinizioneTipi.TableItem_Destinazione> myCollection = new List<DefinizioneTipi.TableItem_Destinazione>();

		protected override void OnCreate (Bundle savedInstanceState)
		{
			base.OnCreate (savedInstanceState);
        	SetContentView(Resource.Layout.Layout_Destinazioni);

            scodicedest = Intent.GetStringExtra ("vettore");

            MyDatabase.LeggiDestinazioni(myCollection , GestioneApplicazione.Cl_Cliente.Codice );
 
			MyListClienti = FindViewById<ListView>(Resource.Id.DestListView);

			if (MyListClienti != null) {
				MyListClienti.Adapter = new Cl_Riga_Destinatario(this, myCollection);
				MyListClienti.FastScrollEnabled = true;
				MyListClienti.TextFilterEnabled = true;
				// Reads the tapped row's views: t1 gives the code, and t10, t2 and t4 are copied
				// into the header's name, address and locality fields.
				MyListClienti.ItemClick += (sender, args) => {
					ListView LList = sender as ListView;
					View v2 = args.View;
					String scod = v2.FindViewById<TextView> (Resource.Id.t5 ).Text;
					scodicedest = v2.FindViewById<TextView> (Resource.Id.t1 ).Text;
					FindViewById<TextView>(Resource.Id.txti_RagSociale_f).Text = v2.FindViewById<TextView> (Resource.Id.t10).Text;
					FindViewById<TextView>(Resource.Id.txti_Indirizzo_f).Text = v2.FindViewById<TextView> (Resource.Id.t2).Text;
					FindViewById<TextView>(Resource.Id.txti_Localita_f).Text =  v2.FindViewById<TextView> (Resource.Id.t4).Text;
					GestioneApplicazione.Cl_Ordine.vettore =   scodicedest ;
                };
			}

			 // Looks up the incoming code in the list. With no match, including when no "vettore"
			 // extra was passed, the header keeps the text from its layout.
			 if (myCollection.Where(ee =>  ee.Codice == scodicedest  ).Count () > 0 ) {
				 if (myCollection.Where(ee =>  ee.Codice == scodicedest  ).First () != null ) {
				   FindViewById<TextView>(Resource.Id.txti_RagSociale_f).Text  = myCollection.Where(ee =>  ee.Codice == scodicedest  ).First ().RagioneSociale1;
				   FindViewById<TextView>(Resource.Id.txti_Indirizzo_f).Text  = myCollection.Where(ee =>  ee.Codice == scodicedest  ).First ().Indirizzo ;
				   FindViewById<TextView>(Resource.Id.txti_Localita_f).Text   = myCollection.Where(ee =>  ee.Codice == scodicedest  ).First ().Localita ;
				 }
			 }

			//ESCI F.A.B. BUTTON ---------
			FloatingActionButton fab = FindViewById<FloatingActionButton>(Resource.Id.myExit);
			fab.Click += delegate
			{
				Finish();
			};

			//ESCI F.A.B. BUTTON ---------
			FloatingActionButton fab1 = FindViewById<FloatingActionButton>(Resource.Id.fab3);
			fab1.Click += delegate
			{
				Finish();
			};

		}
	}
}
