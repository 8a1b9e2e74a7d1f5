using System;
using System.Collections.Generic;
using System.Linq;

using Android.App;
using Android.Content;
using Android.OS;
using Android.Views;
using Android.Widget;
using IxteNia.DefinizioneTipi;
using IxteNia.GestioneApplicazione;

namespace IxteNia
{
	// Elenco dei documenti/ordini inseriti (Testata_Ordine) o storicizzati (Testata_Ordine_Sto),
	// con il menu di riga: ristampa, pdf ordine, annullamento, modifica dell'ordine in corso.
	[Activity (Label = "Elenco documenti")]
	public class ElencoOrdini : Activity
	{
		ListView MyListOrdini;
		Button btnStorico;
		List<TableItem_TesOrdine> myCollection = new List<TableItem_TesOrdine> ();
		bool storico = false;

		protected override void OnCreate (Bundle savedInstanceState)
		{
			base.OnCreate (savedInstanceState);
			SetContentView (Resource.Layout.ElencoOrdini);

			Cl_Applicazione.ElencoOrdini = this;

			MyListOrdini = FindViewById<ListView> (Resource.Id.listaOrdini);

			btnStorico = FindViewById<Button> (Resource.Id.btnStorico);
			btnStorico.Click += delegate {
				storico = !storico;
				Carica_Elenco ();
			};

			Carica_Elenco ();
		}

		void Carica_Elenco ()
		{
			double totdoc = 0, totinc = 0;
			MyDatabase.LeggiOrdini (myCollection, storico, ref totdoc, ref totinc);
			MyListOrdini.Adapter = new cl_Riga_Elenco_Ordini (this, myCollection, storico, this);

			btnStorico.Text = storico ? "Documenti in corso" : "Storico";
			FindViewById<TextView> (Resource.Id.txttotale).Text = "Tot.: " + string.Format ("{0:0.00}", totdoc);
			FindViewById<TextView> (Resource.Id.txttotaleinc).Text = "Inc.: " + string.Format ("{0:0.00}", totinc);
		}

		// Menu del documento (dal pulsante DL_TO_Documenti della riga)
		public void Setting_Menu_Documenti (string numero, string tipo, View riga, string caricato, bool provvisorio)
		{
			TableItem_TesOrdine doc = myCollection.FirstOrDefault (ee => ee.NumeroOrdine == numero);
			if (doc == null)
				return;
			tipo = tipo ?? "";

			AlertDialog.Builder menu = new AlertDialog.Builder (this);
			menu.SetTitle (Cl_Applicazione.Obj_vendita.Descrizione_Prefisso_Doc (tipo) + " " + (doc.NumeroDocumento != "" ? doc.NumeroDocumento : numero));

			// un documento provvisorio non ha copia di stampa (come in Cl_Ordine.Registra_Ordine)
			if (!provvisorio)
				menu.SetPositiveButton ("Ristampa", (s, e) => {
					int iStampa = Cl_Applicazione.Obj_vendita.Set_tipoStampa (tipo == "" ? "O" : tipo);
					if (iStampa == 0) {
						Toast.MakeText (this, "Stampa non prevista per il documento", ToastLength.Short).Show ();
						return;
					}
					Cl_Applicazione.Obj_vendita.Stampa (iStampa, numero, this, storico);
				});

			menu.SetNeutralButton ("Pdf ordine", (s, e) => {
				Cl_Applicazione.Call_Stat (600, Convert.ToDateTime (doc.DataOrdine), numero, storico,
				                           System.IO.Path.Combine (System.Environment.GetFolderPath (System.Environment.SpecialFolder.Personal), "logo.png"), this, "");
			});

			// si annulla solo un documento in corso, non gia' annullato ne' caricato
			if (!storico && caricato != "S" && doc.Annullato != "S")
				menu.SetNegativeButton ("Annulla documento", (s, e) => {
					string esito = "";
					if (tipo == "" || tipo == "O")
						MyDatabase.Cancella_Ordine (Convert.ToInt32 (numero), doc.CodiceCliente);
					else
						esito = Cl_Applicazione.Obj_vendita.Annulla_Documento (numero, tipo);
					Toast.MakeText (this, esito != "" ? esito : "Documento annullato", ToastLength.Short).Show ();
					Carica_Elenco ();
				});

			// ordine in corso (non trasmesso, non caricato, non annullato): si recupera nei temporanei e si riapre dalla testata,
			// la registrazione lo riscrive con lo stesso numero
			bool ordine = tipo == "" || tipo == "O";
			if (!storico && ordine && caricato != "S" && doc.Annullato != "S")
				menu.SetItems (new [] { "Modifica ordine" }, (s, e) => {
					Cl_Ordine.Recupera_Ordine (doc.CodiceCliente, Convert.ToInt32 (numero), false, false, tipo);
					Intent intent = new Intent (this, typeof (TestataOrdine));
					intent.PutExtra ("Recupero", "S");
					StartActivity (intent);
				});

			// dallo storico, in tentata vendita: fattura dall'ordine evaso (it_Genera), nota di credito dal documento (it_GeneraNota)
			if (storico && Cl_Applicazione.Obj_vendita.Abilita_Tentata_Vendita && (ordine || "FDSVE".Contains (tipo)))
				menu.SetItems (new [] { ordine ? "Genera fattura" : "Genera nota credito" }, (s, e) => {
					if (ordine) {
						Cl_Applicazione.Obj_vendita.Genera_Fattura_Da_Ordine (numero, this);
						return;
					}
					AlertDialog.Builder reintegro = new AlertDialog.Builder (this);
					reintegro.SetTitle ("Nota credito");
					reintegro.SetMessage ("Reintegro la merce nel furgone?");
					reintegro.SetPositiveButton ("SI", (s2, e2) => Cl_Applicazione.Obj_vendita.Genera_NC (numero, true, this));
					reintegro.SetNegativeButton ("NO", (s2, e2) => Cl_Applicazione.Obj_vendita.Genera_NC (numero, false, this));
					reintegro.Create ().Show ();
				});

			menu.Create ().Show ();
		}
	}
}
