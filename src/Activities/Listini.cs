/*
 * Reads the price lists that apply to the current article and customer into myCollection and shows
 * them. A tap returns the row's price, four discounts and qxc as strings with Result.Ok. The close
 * button returns Result.Canceled with no data.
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
	// Scelta del listino per la riga d'ordine corrente (Riga_Ordine, requestCode 0):
	// torna prezzo, sconto1..4 e qxc come stringhe.
	[Activity (Label = "Listini")]
	public class Listini : Activity
	{
		ListView MyListListini;
		List<TableItem_Listini> myCollection = new List<TableItem_Listini> ();

		protected override void OnCreate (Bundle savedInstanceState)
		{
			base.OnCreate (savedInstanceState);
			SetContentView (Resource.Layout.Listini);

			// With no current article nothing is read and the list stays empty.
			TableArticoli art = Cl_Ordine.item_articolo;
			// The customer's special and reference lists are passed together with the article's
			// code, cost and packaging quantities and its default unit.
			if (art != null)
				MyDatabase.Leggi_Listini (myCollection, Cl_Cliente.Listino_Speciale, Cl_Cliente.Listino_Riferimento, art.Codice,
				                          art.Costo, art.QxP, art.QxcC, art.QxcM, art.UnitaDefault, art.QxcK);

			MyListListini = FindViewById<ListView> (Resource.Id.listaListini);
			MyListListini.Adapter = new cl_Riga_Listini (this, myCollection);
			// The click position indexes myCollection, the same list the adapter shows.
			MyListListini.ItemClick += (sender, args) => {
				TableItem_Listini lis = myCollection [args.Position];
				Intent returnIntent = new Intent ();
				returnIntent.PutExtra ("prezzo", lis.Prezzo.ToString ());
				returnIntent.PutExtra ("sconto1", lis.Sconto1.ToString ());
				returnIntent.PutExtra ("sconto2", lis.Sconto2.ToString ());
				returnIntent.PutExtra ("sconto3", lis.Sconto3.ToString ());
				returnIntent.PutExtra ("sconto4", lis.Sconto4.ToString ());
				returnIntent.PutExtra ("qxc", lis.qxc.ToString ());
				SetResult (Result.Ok, returnIntent);
				Finish ();
			};

			FindViewById<Button> (Resource.Id.btnChiudiListini).Click += delegate {
				// Closing returns Canceled with no extras.
				SetResult (Result.Canceled);
				Finish ();
			};
		}
	}
}
