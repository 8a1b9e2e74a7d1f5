/*
 * Builds its list after Obj_vendita.Verifica_Carico_Siaftcar, then shows
 * Obj_vendita.mylist_Fat_Ord and indexes that same list object on click. The chosen row goes back
 * as four string extras, with dates as yyyy-MM-dd, and the activity closes with Result.Ok.
 */
using System;
using System.Collections.Generic;

using Android.App;
using Android.Content;
using Android.OS;
using Android.Widget;
using IxteNia.DefinizioneTipi;
using IxteNia.GestioneApplicazione;

namespace IxteNia
{
	// Scelta della fattura/ordine fornitore (SIAFTCAR) da caricare sul furgone (Selezione_Carico, requestCode 1):
	// torna NumeroFattura, data_Fattura, NumeroOrdine, DataOrdine.
	[Activity (Label = "Carico da fattura")]
	public class Lista_Fat_Ord : Activity
	{
		ListView MyListFatOrd;
		List<Elenco_Carichi> myCollection;

		protected override void OnCreate (Bundle savedInstanceState)
		{
			base.OnCreate (savedInstanceState);
			SetContentView (Resource.Layout.Lista_Fat_Ord);

			// The flag is true when the company name contains "LDG" in any letter case; a null
			// company name counts as empty.
			Cl_Applicazione.Obj_vendita.Verifica_Carico_Siaftcar ((Cl_Applicazione.Societa ?? "").ToUpper ().IndexOf ("LDG") >= 0);
			// myCollection refers to the list held by Obj_vendita, so adapter rows and click
			// positions match it.
			myCollection = Cl_Applicazione.Obj_vendita.mylist_Fat_Ord;

			MyListFatOrd = FindViewById<ListView> (Resource.Id.listaFattureOrd);
			MyListFatOrd.Adapter = new cl_Riga_Elenco_FatOrd (this, myCollection);
			MyListFatOrd.ItemClick += (sender, args) => {
				Elenco_Carichi car = myCollection [args.Position];
				Intent returnIntent = new Intent ();
				// Null numbers are returned as empty strings, so the caller always gets a value.
				returnIntent.PutExtra ("NumeroFattura", car.NumeroFattura ?? "");
				returnIntent.PutExtra ("data_Fattura", car.DataFattura.ToString ("yyyy-MM-dd"));
				returnIntent.PutExtra ("NumeroOrdine", car.NumeroOrdine ?? "");
				returnIntent.PutExtra ("DataOrdine", car.DataOrdine.ToString ("yyyy-MM-dd"));
				SetResult (Result.Ok, returnIntent);
				Finish ();
			};

			// With nothing to load a message is shown, but the screen stays open with an empty
			// list.
			if (myCollection.Count == 0)
				Toast.MakeText (this, "Nessun carico da acquisire", ToastLength.Short).Show ();
		}
	}
}
