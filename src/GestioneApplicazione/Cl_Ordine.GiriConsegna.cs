/*
 * Keeps order state shared across the app as static fields and decides delivery dates against the
 * route list myCollection_Giri. The route helpers turn a date's weekday into a number from Monday
 * 1 to Sunday 7. They compare that number with each route's Giorno, where 0 marks a route valid on
 * any day. Depending on the helper, the result is a yes/no answer, carrier, number and zone copied
 * from the matching route, or a date moved forward to a day a route serves. NoStampa and PrintDoc
 * have dialog click signatures; only PrintDoc calls Stampa on the current document.
 */
using System;
using System.Collections.Generic;
using Android.App;
using Android.Views;
using Android.Widget;
using Android.Content;
using IxteNia.DefinizioneTipi;
using C1.C1Zip;
namespace IxteNia.GestioneApplicazione
{
    public static partial class Cl_Ordine
    {
     
        public static string
         CodicePrenotazione = "", DescrizionePrenotazione = "", CodicePagamento = "";
        private static string numeroDocumentoERP = "";
       
        /// <summary>
        /// Route list read by every route helper below. It starts null and they read its Count
        /// directly, so it must be assigned, even if empty, before any of them runs; an empty list
        /// puts no restriction on dates.
        /// </summary>
        public static List<TableItem_Giri> myCollection_Giri = null;

        /// <summary>
        /// Search results read by the catalogue adapter's GetView: an article is filled and drawn
        /// in the grid only when its code is found here.
        /// </summary>
        public static List<QUERY_RICERCA_PRODOTTI> lista_ricerca_articoli = new List<QUERY_RICERCA_PRODOTTI>();
        public static List<QUERY_RICERCA_PRODOTTI> lista_ricerca_articoli_canvass = new List<QUERY_RICERCA_PRODOTTI>();
        public static List<QUERY_RICERCA_PRODOTTI> lista_ricerca_articoli_Omacanvass = new List<QUERY_RICERCA_PRODOTTI>();
        public static List<QUERY_RICERCA_PRODOTTI> lista_ricerca_articoli_ordine = new List<QUERY_RICERCA_PRODOTTI>();
        public static List<Item_Partita> Righe_Partite = new List<Item_Partita>();
        public static List<TableArticoli> myList_Prodotti_Canvass = new List<TableArticoli>();
        public static List<TableArticoli> myList_Prodotti_OmaCanvass = new List<TableArticoli>();
        public static List<GEST_BORS> myList_Borsellino = new List<GEST_BORS>();
        public static List<CANVASSM> lista_tes_canvass = new List<CANVASSM>();
        public static List<TableArticoli_Canvass> lista_det_canvass = new List<TableArticoli_Canvass>();
        public static List<TableArticoli_Canvass> lista_detoma_canvass = new List<TableArticoli_Canvass>();
        public static View view_NoteOrdine = null;
        public static double Incasso = 0;
        public static List<TableItem_Imponibili_Iva> list_imponibili = new List<TableItem_Imponibili_Iva>();
        public static bool incassodoc = false;
        public static bool Reso_Rivendibile = false;
        public static string FilePdf = "";
        public static bool fuorifido_tolleranza = false;
        public static List<SCONTIQUANTITA> myList_Scontiqta = new List<SCONTIQUANTITA>();
        public static List<SCONTIQUANTITA_ORDINE> myList_Scontiqta_Ordine = new List<SCONTIQUANTITA_ORDINE>();
        public static string sfirmaCliente = "";
        public static string Provvisorio = "";


        /// <summary>
        /// Dismisses the dialog when a sender is given. It calls Set_Inizio_Giro on the menu
        /// activity only when TentataVendita is on, the document was generated, TipoFat is "C" and
        /// stampa_XE is true.
        /// </summary>
        static void NoStampa(object sender, DialogClickEventArgs e)
        {
            if (sender != null)
            {
                ((Dialog)sender).Dismiss();
            }

            if ((Cl_Applicazione.TentataVendita) && (Cl_Applicazione.Obj_vendita.DocumentoGenerato))
            {
                if (Cl_Ordine.TipoFat == "C" && Cl_Applicazione.Obj_vendita.stampa_XE == true)
                {
                    Cl_Applicazione.Act_Menu.Set_Inizio_Giro();
                }
            }
        }

        static void PrintDoc(object sender, DialogClickEventArgs e)
        {
            if (sender != null)
            {
                ((Dialog)sender).Dismiss();
            }


            // Printing uses the customer-list context by default. For document types PRE, ERR,
            // INV, DIFF, CAR and RESOMAG, or when that context is null, the menu activity is used
            // instead if it exists; otherwise the first value is kept, even if it is null.
            Context myC = Cl_Applicazione.ElencoClienti;

            if ((Cl_Applicazione.Obj_vendita.MyDoc.Tpdoc == Tipo_Doc.PRE) || (Cl_Applicazione.Obj_vendita.MyDoc.Tpdoc == Tipo_Doc.ERR) || (Cl_Applicazione.Obj_vendita.MyDoc.Tpdoc == Tipo_Doc.INV) || (Cl_Applicazione.Obj_vendita.MyDoc.Tpdoc == Tipo_Doc.DIFF) || (Cl_Applicazione.Obj_vendita.MyDoc.Tpdoc == Tipo_Doc.CAR) || (Cl_Applicazione.Obj_vendita.MyDoc.Tpdoc == Tipo_Doc.RESOMAG) || (myC == null))
            {
                if (Cl_Applicazione.Act_Menu != null)
                {
                    myC = Cl_Applicazione.Act_Menu;
                }


            }

            // The print mode comes from the document object for the current TipoFat and is passed
            // to Stampa along with the order number as text.
            int iStampa = Cl_Applicazione.Obj_vendita.Set_tipoStampa(TipoFat);

            Cl_Applicazione.Obj_vendita.Stampa(iStampa, Numero_Ordine.ToString(), myC, false);
        }
        /// <summary>
        /// Returns true when the list is empty or any route has Giorno 0 or the date's weekday.
        /// Example: a Wednesday gives 3, so a route with Giorno 3 or 0 accepts it, while a list
        /// holding only Giorno 5 rejects it.
        /// </summary>
        public static bool Data_Consegna_Ok(DateTime DataConsegna)
        {
            // Starts at 1, the value a Monday ends up with.
            int idx = 1;
            Boolean Ok = false;

            if (myCollection_Giri.Count == 0)
            {
                return true;
            }
            if (DataConsegna.DayOfWeek.ToString().Trim().ToUpper() == "SUNDAY")
            {
                idx = 7;
            }
            if (DataConsegna.DayOfWeek.ToString().Trim().ToUpper() == "SATURDAY")
            {
                idx = 6;
            }
            if (DataConsegna.DayOfWeek.ToString().Trim().ToUpper() == "FRIDAY")
            {
                idx = 5;
            }
            if (DataConsegna.DayOfWeek.ToString().Trim().ToUpper() == "THURSDAY")
            {
                idx = 4;
            }
            if (DataConsegna.DayOfWeek.ToString().Trim().ToUpper() == "WEDNESDAY")
            {
                idx = 3;
            }
            if (DataConsegna.DayOfWeek.ToString().Trim().ToUpper() == "TUESDAY")
            {
                idx = 2;
            }
            if (DataConsegna.DayOfWeek.ToString().Trim().ToUpper() == "MUNDAY")
            {
                idx = 1;
            }


            for (var j = 0; j <= myCollection_Giri.Count - 1; j++)
            {
                if (myCollection_Giri[j].Giorno == 0 || myCollection_Giri[j].Giorno == idx)
                {
                    Ok = true;
                    break;
                }
            }

            return Ok;
        }
        /// <summary>
        /// With an empty list it returns at once, leaving every argument unchanged.
        /// </summary>
        public static void F_Giro_Default(ref DateTime DataConsegna, ref string snumero, ref string sconsegnatario, ref string snumseq)
        {
            int idx = 1;
            Boolean Ok = false;


            if (myCollection_Giri.Count == 0)
            {
                return;
            }
            if (DataConsegna.DayOfWeek.ToString().Trim().ToUpper() == "SUNDAY")
            {
                idx = 7;
            }
            if (DataConsegna.DayOfWeek.ToString().Trim().ToUpper() == "SATURDAY")
            {
                idx = 6;
            }
            if (DataConsegna.DayOfWeek.ToString().Trim().ToUpper() == "FRIDAY")
            {
                idx = 5;
            }
            if (DataConsegna.DayOfWeek.ToString().Trim().ToUpper() == "THURSDAY")
            {
                idx = 4;
            }
            if (DataConsegna.DayOfWeek.ToString().Trim().ToUpper() == "WEDNESDAY")
            {
                idx = 3;
            }
            if (DataConsegna.DayOfWeek.ToString().Trim().ToUpper() == "TUESDAY")
            {
                idx = 2;
            }
            if (DataConsegna.DayOfWeek.ToString().Trim().ToUpper() == "MUNDAY")
            {
                idx = 1;
            }


            // Entries are checked in list order. A Giorno 0 route reached first ends the scan and
            // accepts the date, but leaves carrier, number and zone as passed in; a route for the
            // weekday fills them.
            for (var q = 0; q <= myCollection_Giri.Count - 1; q++)
            {
                if (myCollection_Giri[q].Giorno == 0)
                {
                    Ok = true;
                    break;
                }
                if (myCollection_Giri[q].Giorno == idx)
                {
                    sconsegnatario = myCollection_Giri[q].Vettore;
                    snumero = myCollection_Giri[q].NumCons;
                    snumseq = myCollection_Giri[q].ZonaCons;
                    Ok = true;
                    break;
                }

            }

            var DataConsegna1 = DataConsegna;

            // Reached only when no route has Giorno 0 or the weekday, so this search matches exact
            // weekdays. It tries the next six days: a Friday with routes only on Giorno 2 tries
            // Saturday 6, Sunday 7, Monday 1 and Tuesday 2, then moves the date four days to
            // Tuesday. If no day matches within six days, the date stays as passed in.
            if (!Ok)
            {
                for (var j = 1; j < 7; j++)
                {
                    DataConsegna1 = DataConsegna1.AddDays(1);

                    idx = 1;
                    if (DataConsegna1.DayOfWeek.ToString().Trim().ToUpper() == "SUNDAY")
                    {
                        idx = 7;
                    }
                    if (DataConsegna1.DayOfWeek.ToString().Trim().ToUpper() == "SATURDAY")
                    {
                        idx = 6;
                    }
                    if (DataConsegna1.DayOfWeek.ToString().Trim().ToUpper() == "FRIDAY")
                    {
                        idx = 5;
                    }
                    if (DataConsegna1.DayOfWeek.ToString().Trim().ToUpper() == "THURSDAY")
                    {
                        idx = 4;
                    }
                    if (DataConsegna1.DayOfWeek.ToString().Trim().ToUpper() == "WEDNESDAY")
                    {
                        idx = 3;
                    }
                    if (DataConsegna1.DayOfWeek.ToString().Trim().ToUpper() == "TUESDAY")
                    {
                        idx = 2;
                    }
                    if (DataConsegna1.DayOfWeek.ToString().Trim().ToUpper() == "MUNDAY")
                    {
                        idx = 1;
                    }

                    for (var q = 0; q <= myCollection_Giri.Count - 1; q++)
                    {
                        if (myCollection_Giri[q].Giorno == idx)
                        {
                            sconsegnatario = myCollection_Giri[q].Vettore;
                            snumero = myCollection_Giri[q].NumCons;
                            snumseq = myCollection_Giri[q].ZonaCons;
                            Ok = true;
                            break;
                        }

                    }


                    if (Ok)
                    {
                        DataConsegna = DataConsegna1;
                        return;
                    }
                }
            }

            return;
        }

        /// <summary>
        /// The date changes only when the first route whose NumCons equals snumero has a nonzero
        /// Giorno that differs from the date's weekday; no matching route, or Giorno 0, leaves the
        /// date as passed in.
        /// </summary>
        public static void F_Normalizza_DataConsegna(ref DateTime DataConsegna, string snumero)
        {
            int idx = 1;
            int idxgiro = 0;
            Boolean Ok = false;


            if (myCollection_Giri.Count == 0)
            {
                return;
            }
            if (DataConsegna.DayOfWeek.ToString().Trim().ToUpper() == "SUNDAY")
            {
                idx = 7;
            }
            if (DataConsegna.DayOfWeek.ToString().Trim().ToUpper() == "SATURDAY")
            {
                idx = 6;
            }
            if (DataConsegna.DayOfWeek.ToString().Trim().ToUpper() == "FRIDAY")
            {
                idx = 5;
            }
            if (DataConsegna.DayOfWeek.ToString().Trim().ToUpper() == "THURSDAY")
            {
                idx = 4;
            }
            if (DataConsegna.DayOfWeek.ToString().Trim().ToUpper() == "WEDNESDAY")
            {
                idx = 3;
            }
            if (DataConsegna.DayOfWeek.ToString().Trim().ToUpper() == "TUESDAY")
            {
                idx = 2;
            }
            if (DataConsegna.DayOfWeek.ToString().Trim().ToUpper() == "MUNDAY")
            {
                idx = 1;
            }


            for (var q = 0; q <= myCollection_Giri.Count - 1; q++)
            {
                if (myCollection_Giri[q].NumCons == snumero)
                {
                    Ok = true;
                    idxgiro = myCollection_Giri[q].Giorno;
                    break;
                }
            }

            if ((idxgiro > 0) && (idxgiro != idx))
            {
                // The new date ignores the one passed in. It starts at today plus GiorniConsegna -
                // 1, and the loop adds a day before each test, so the earliest candidate is today
                // plus GiorniConsegna. Example: today Monday, GiorniConsegna 2, route Giorno 5
                // tries Wednesday, Thursday and Friday, then stops on Friday.
                DataConsegna = System.DateTime.Today.AddDays(Cl_Applicazione.GiorniConsegna - 1);

                // Seven consecutive days cover every weekday, so any Giorno from 1 to 7 is
                // reached.
                for (var j = 0; j < 7; j++)
                {
                    DataConsegna = DataConsegna.AddDays(1);

                    idx = 1;
                    if (DataConsegna.DayOfWeek.ToString().Trim().ToUpper() == "SUNDAY")
                    {
                        idx = 7;
                    }
                    if (DataConsegna.DayOfWeek.ToString().Trim().ToUpper() == "SATURDAY")
                    {
                        idx = 6;
                    }
                    if (DataConsegna.DayOfWeek.ToString().Trim().ToUpper() == "FRIDAY")
                    {
                        idx = 5;
                    }
                    if (DataConsegna.DayOfWeek.ToString().Trim().ToUpper() == "THURSDAY")
                    {
                        idx = 4;
                    }
                    if (DataConsegna.DayOfWeek.ToString().Trim().ToUpper() == "WEDNESDAY")
                    {
                        idx = 3;
                    }
                    if (DataConsegna.DayOfWeek.ToString().Trim().ToUpper() == "TUESDAY")
                    {
                        idx = 2;
                    }
                    if (DataConsegna.DayOfWeek.ToString().Trim().ToUpper() == "MUNDAY")
                    {
                        idx = 1;
                    }

                    if (idx == idxgiro)
                    {
                        break;
                    }


                }
            }

            return;
        }


        /// <summary>
        /// Returns -1 and "Non definito" for an empty list. Otherwise the first entry with Giorno 0
        /// and Codice equal to numerocons, or with a nonzero Giorno and Codice equal to numerogiro,
        /// sets the index and description; only the second kind also fills carrier, day and zone.
        /// </summary>
        public static void F_idx_Giro(ref int idx, ref string sdes,ref string sconsegnatario,ref int igiorno,ref string snumseq)
        {
            if (myCollection_Giri.Count == 0)
            {
                idx = -1;
                sdes = "Non definito";
                return;
            }


            idx = -1;

            for (var j = 0; j <= myCollection_Giri.Count - 1; j++)
            {
                if (myCollection_Giri[j].Codice == numerocons && myCollection_Giri[j].Giorno == 0)
                {
                    sdes = myCollection_Giri[j].Descrizione;
                    idx = j;
                    break;
                }

                if (myCollection_Giri[j].Codice == numerogiro && myCollection_Giri[j].Giorno != 0)
                {
                    sdes = myCollection_Giri[j].Descrizione;
                    sconsegnatario = myCollection_Giri[j].Vettore;
                    igiorno = myCollection_Giri[j].Giorno;
                    snumseq = myCollection_Giri[j].ZonaCons;
                    idx = j;
                    break;
                }
            }

            // With no match the first route is used, giving index 0 and its description; the other
            // outputs keep the values passed in.
            if (idx == -1)
            {
                idx = 0;
                sdes = myCollection_Giri[0].Descrizione;
            }
        }
    }
}
