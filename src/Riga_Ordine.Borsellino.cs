/*
 * Supports the order-line screen's budget ("borsellino") handling through three helpers. f_modCond
 * compares each stored value, shown in a TextView, with its editable counterpart.
 * Carica_Borsellino builds new budget rows for the current item's category from the global list,
 * with the order's spent amounts adjusted by this line's figures. Calcola_Omaggio derives the
 * free-goods quantity from the billed quantity and writes it back to the screen.
 */
using System;
using System.Collections.Generic;
using System.Linq.Expressions;
using System.Xml.Serialization;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Graphics;
using Android.OS;
using Android.Preferences;
using Android.Provider;
using Android.Telephony;
using Android.Text;
using Android.Text.Style;
using Android.Util;
using Android.Views;
using Android.Views.Animations;
using Android.Views.InputMethods;
using Android.Widget;
using Java.Util;
using Android.Database;
using Android.Net;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using SQLite;
using static Android.Provider.ContactsContract.CommonDataKinds;
using static Android.Provider.ContactsContract.CommonDataKinds.Event;
using Android.Graphics.Drawables;
using Xamarin.Essentials;


namespace IxteNia
{
    public partial class Riga_Ordine : Activity
    {

		/// <summary>
		/// Returns true as soon as one of five pairs differs: billed, free goods, C1, C2, C3. The
		/// pairs are compared as plain text, so "5" against "5.0" counts as a change.
		/// </summary>
		bool f_modCond()
		{
			Boolean b_modCond = false;

            if (FindViewById<TextView>(Resource.Id.Consuntivo_FatM).Text != FindViewById<EditText>(Resource.Id.Consuntivo_FatN).Text)
            {
                b_modCond = true;
            }

            // Each later check runs only while no difference has been found yet.
            if (b_modCond == false && FindViewById<TextView>(Resource.Id.Consuntivo_OmaM).Text != FindViewById<EditText>(Resource.Id.Consuntivo_OmaN).Text)
            {
                b_modCond = true;
            }

			if (b_modCond == false && FindViewById<TextView>(Resource.Id.txt_C1M).Text != FindViewById<EditText>(Resource.Id.txt_C1N).Text)
            {
                b_modCond = true;
            }

			if (b_modCond == false && FindViewById<TextView>(Resource.Id.txt_C2M).Text != FindViewById<EditText>(Resource.Id.txt_C2N).Text)
            {
                b_modCond = true;
            }

			if (b_modCond == false && FindViewById<TextView>(Resource.Id.txt_C3M).Text != FindViewById<EditText>(Resource.Id.txt_C3N).Text)
            {
                b_modCond = true;
            }
			return b_modCond;
        }


		/// <summary>
		/// Reads only the shared state in GestioneApplicazione.Cl_Ordine. The source list entries
		/// are left untouched because every match is copied into a new GEST_BORS.
		/// </summary>
		public static System.Collections.Generic.List<GEST_BORS> Carica_Borsellino()
		{
			var myList = new System.Collections.Generic.List<GEST_BORS>();
			// An empty list or no matching category gives an empty result.
			for (int i = 0; i <= GestioneApplicazione.Cl_Ordine.myList_Borsellino.Count - 1; i++)
			{
				if (GestioneApplicazione.Cl_Ordine.item_articolo.CategoriaBorsellino == GestioneApplicazione.Cl_Ordine.myList_Borsellino[i].CATPRODOTTO)
				{
					GEST_BORS RS_Borsellino = new GEST_BORS();
					RS_Borsellino.ANNO = GestioneApplicazione.Cl_Ordine.myList_Borsellino[i].ANNO;
					RS_Borsellino.MESE = GestioneApplicazione.Cl_Ordine.myList_Borsellino[i].MESE;
					RS_Borsellino.CATCLIENTE = GestioneApplicazione.Cl_Ordine.myList_Borsellino[i].CATCLIENTE;
					RS_Borsellino.CATPRODOTTO = GestioneApplicazione.Cl_Ordine.myList_Borsellino[i].CATPRODOTTO;
					RS_Borsellino.FATTURATO = GestioneApplicazione.Cl_Ordine.myList_Borsellino[i].FATTURATO;
					RS_Borsellino.OMAGGI = GestioneApplicazione.Cl_Ordine.myList_Borsellino[i].OMAGGI;
					RS_Borsellino.CONSFATTURATO = GestioneApplicazione.Cl_Ordine.myList_Borsellino[i].CONSFATTURATO;
					RS_Borsellino.CONSOMAGGI = GestioneApplicazione.Cl_Ordine.myList_Borsellino[i].CONSOMAGGI;
					// Replaces this line's previous consumption with the current one. For example,
					// 100 already spent, Consuntivo_Fat of 30 and ConsFatturato_old of 20 give
					// 110.
					RS_Borsellino.SPESO_FAT_ORD = (GestioneApplicazione.Cl_Ordine.myList_Borsellino[i].SPESO_FAT_ORD + Consuntivo_Fat) - GestioneApplicazione.Cl_Ordine.item_articolo.ConsFatturato_old;
					RS_Borsellino.SPESO_OMA_ORD = (GestioneApplicazione.Cl_Ordine.myList_Borsellino[i].SPESO_OMA_ORD + Consuntivo_Oma) - GestioneApplicazione.Cl_Ordine.item_articolo.ConsOmaggi_old;
					myList.Add(RS_Borsellino);

				}
			}
		return myList;
        }
       

		/// <summary>
		/// An empty or unparsable billed text leaves QtaFAT at 0, which gives 0 free units.
		/// </summary>
		void Calcola_Omaggio()
		{
			double QtaOM = 0;
			double QtaFAT = 0;

			if (FindViewById<TextView>(Resource.Id.Consuntivo_Fat).Text.ToString() != "")
				try { QtaFAT = Convert.ToDouble(FindViewById<TextView>(Resource.Id.Consuntivo_Fat).Text); }
				catch { }

			try
			{
				if (GestioneApplicazione.Cl_Ordine.item_articolo != null)
                {
					// A nonzero special price selects the special sell/free ratio; otherwise the
					// reference ratio is used.
					if (GestioneApplicazione.Cl_Ordine.item_articolo.PrezzoSpeciale != 0)
					{
						// If either ratio value is 0, the free-goods field keeps its current text.
						if (GestioneApplicazione.Cl_Ordine.item_articolo.QtaVenSpeciale != 0 && GestioneApplicazione.Cl_Ordine.item_articolo.QtaOmaSpeciale != 0)
						{
							// For example, 17 billed at 10 sold : 2 free gives 3.4, which is
							// truncated to 3 and shown as "3".
							QtaOM = QtaFAT / GestioneApplicazione.Cl_Ordine.item_articolo.QtaVenSpeciale * GestioneApplicazione.Cl_Ordine.item_articolo.QtaOmaSpeciale;
							QtaOM = Convert.ToDouble(decimal.Truncate(Convert.ToDecimal(QtaOM)));
							FindViewById<TextView>(Resource.Id.Consuntivo_Oma).Text = System.String.Format("{0:0.#}", QtaOM);
						}
					}
					else
					{
						if (GestioneApplicazione.Cl_Ordine.item_articolo.QtaVenRiferimento != 0 && GestioneApplicazione.Cl_Ordine.item_articolo.QtaOmaRiferimento != 0)
						{
							QtaOM = QtaFAT / GestioneApplicazione.Cl_Ordine.item_articolo.QtaVenRiferimento * GestioneApplicazione.Cl_Ordine.item_articolo.QtaOmaRiferimento;
							QtaOM = Convert.ToDouble(decimal.Truncate(Convert.ToDecimal(QtaOM)));
							FindViewById<TextView>(Resource.Id.Consuntivo_Oma).Text = System.String.Format("{0:0.#}", QtaOM);
						}
					}
				}

            }
			catch { }
		}
    }
}
