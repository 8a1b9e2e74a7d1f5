/*
 * Handles the focused numeric field and the dialogs of the order-row screen, as part of the
 * Riga_Ordine activity. Setta_Edit chooses which EditText receives input, and Key_Edit writes
 * keypad keys into it, trimming the value to at most two decimals. OnCreateDialog builds each
 * alert from its numeric id. Confirm buttons lead to OkConferma_Reg, which registers the row
 * through Cl_Ordine and closes the screen, or to OkConferma_Canc, which confirms the row with
 * quantity zero. Dialog titles read fields such as imultiplo, sresbors, margmax and smsgNoLotti,
 * so these must hold their values before the matching id is shown.
 */
using Android.App;
using Android.OS;
using Android.Content;
using Android.Views;
using Android.Widget;
using System.Drawing;
using Android.Graphics;
using Newtonsoft.Json.Bson;
using System.IO;
using Java.IO;
using C1.C1Zip;
using Rebex.Net;
using IxteNia.DefinizioneTipi;
using IxteNia.GestioneApplicazione;
using System;
using System.Collections.Generic;
using static Android.Renderscripts.Sampler;
using static Android.Graphics.Drawables.GradientDrawable;
using Xamarin.Essentials;
using Clans.Fab;
using Android.Runtime;
using Android.Views.Animations;
using AlertDialog = Android.App.AlertDialog;
using Android.Bluetooth;
using Android.Util;
using static Java.Util.Jar.Attributes;
using static Java.Util.Concurrent.Flow;
using static Android.Provider.Settings;
using System.Linq.Expressions;
using static Java.Util.Concurrent.ThreadLocalRandom;

namespace IxteNia
{
    public partial class Riga_Ordine : Activity
    {
       
        /// <summary>
        /// Keypad fragment. In vertical layout Setta_Edit hands it the focused EditText, so its
        /// keys write into the same box as Key_Edit.
        /// </summary>
        private Tastiera_Frag fragment_tastiera = new Tastiera_Frag();
        private Listino_Frag frag_listino = new Listino_Frag();
        private Storico_Frag frag_storico = new Storico_Frag();
        private Lotti_Frag frag_lotti = new Lotti_Frag();
        /// <summary>
        /// Path of the row's photo file. When it is empty, dialog 1 shows its layout without
        /// loading an image.
        /// </summary>
        private string sfoto = "";
        /// <summary>
        /// Text used as the title of dialog 90. It must be set before that dialog is first built.
        /// </summary>
        private string sresbors = "";
        private string sScadenzalotto = "";
        /// <summary>
        /// Lot code passed to Cl_Ordine.Registra_Riga when a row is confirmed through
        /// OkConferma_Reg.
        /// </summary>
        private string slottobarcode39 = "";
        /// <summary>
        /// Quantity multiple quoted in the title of dialog 606. It starts at 1.
        /// </summary>
        private int imultiplo = 1;

        /// <summary>
        /// Moves the focus mark to a new box. The previous box goes back to the white background
        /// and the new one turns green. Its whole text is selected, so the next key typed replaces
        /// it. myEdit is the box that Key_Edit writes into.
        /// </summary>
        private void Setta_Edit(EditText edt)
        {
            if (myEdit != null)
            {
                myEdit.SetBackgroundResource(Resource.Drawable.textbox_white);
            }
            myEdit = edt;
            edt.SetBackgroundResource(Resource.Drawable.textbox_green);
            edt.SelectAll();

            // Only the vertical layout passes the target box to the keypad fragment, so the
            // fragment and this activity point at the same box.
            if (Cl_Applicazione.Layout_Vertical)
            {
                if (fragment_tastiera != null)
                {
                    fragment_tastiera.myEdit = edt;
                }
            }
        }
        /// <summary>
        /// Inserts one key into myEdit at the selection, then reparses the text and reformats it as
        /// a number. If nothing is focused, the key is ignored.
        /// </summary>
        private void Key_Edit(string ss)
        {
            string sdecimale = ".";


            if (myEdit != null)
            {
                // Number of characters after the selection, used as the length of the tail kept by
                // Substring. It is clamped to 0 when the selection end lies past the text.
                int idaend = myEdit.Length() - myEdit.SelectionEnd;
                if (idaend < 0)
                {
                    idaend = 0;
                }
                int iIst = myEdit.SelectionStart;
                if (iIst < 0)
                {
                    iIst = 0;
                }
                // A caret at 0 with no selection is treated as having no position, so the key is
                // appended at the end rather than inserted at the start.
                if (myEdit.SelectionStart == 0 && myEdit.SelectionEnd == 0)
                {
                    myEdit.Text = myEdit.Text + ss;
                }
                else
                {
                    // Replaces the selection with ss as head, then key, then tail. Example: text
                    // "12.5" with "2." selected (start 1, end 3) and ss "7" gives idaend = 4-3 =
                    // 1, so the result is "1"+"7"+"5" = "175".
                    myEdit.Text = myEdit.Text.Substring(0, iIst) + ss + myEdit.Text.Substring(myEdit.SelectionEnd, idaend);
                }
                // A typed decimal point is left as it is. Reformatting "1." would drop the point
                // before any decimals could be typed.
                if (ss != sdecimale)
                {
                    double d1 = 0;

                    try
                    {
                        d1 = Convert.ToDouble(myEdit.Text);
                    }
                    catch
                    {
                        // Text that does not parse as a number is kept exactly as typed.
                        return;
                    }
                    if (myEdit.Text.Length > 1)
                    {
                        // A "0" typed right after the decimal point is kept by using "0.0#". For
                        // example, "1." plus "0" gives "1.0", while "0.##" would give "1" and
                        // erase the point.
                        if (myEdit.Text[myEdit.Text.Length - 2].ToString() == sdecimale && ss == "0")
                        {
                            myEdit.Text = String.Format("{0:0.0#}", d1);
                        }
                        else
                        {
                            // In every other case the value is cut to two decimals with trailing
                            // zeros dropped. For example, typing "6" after "3.45" parses 3.456 and
                            // shows "3.46".
                            myEdit.Text = String.Format("{0:0.##}", d1);
                        }
                    }
                    else
                    {
                        myEdit.Text = String.Format("{0:0.##}", d1);
                    }
                }
            }
        }
        /// <summary>
        /// Builds the managed dialogs opened by ShowDialog(id). Android keeps the dialog it creates
        /// for each id and reuses it, so titles that join in field values use the values current
        /// when that id is first built. Ids not listed here return null.
        /// </summary>
        protected override Dialog OnCreateDialog(int id)
        {
            switch (id)
            {
                case 1:

                    LayoutInflater inflater = LayoutInflater.From(this); //1
                    AlertDialog.Builder builder = new AlertDialog.Builder(this); //2

                    View view2;
                    if (Cl_Applicazione.Layout_Vertical)
                    {
                        view2 = inflater.Inflate(Resource.Layout.layout_foto, null);//3
                    }
                    else
                    {
                        view2 = inflater.Inflate(Resource.Layout.layout_foto_landscape, null);//3
                    }
                    // When a photo path is set, the file is decoded to a bitmap and placed in the
                    // dialog's image view.
                    if (sfoto != "")
                    {
                        FindViewById<ImageView>(Resource.Id.button_foto).Visibility = ViewStates.Visible;
                        Java.IO.File file = new Java.IO.File(sfoto);

                        Android.Graphics.Bitmap x = BitmapFactory.DecodeFile(file.AbsolutePath);
                        view2.FindViewById<ImageView>(Resource.Id.imageView_frm_foto).SetImageBitmap(x);
                    }


                    builder.SetView(view2);
                    builder.SetTitle("Foto");
                    builder.SetNeutralButton("Chiudi", OkClicked);
                    return builder.Create();

                case 3005:
                    AlertDialog.Builder buil_nolotti = new AlertDialog.Builder(this);
                    buil_nolotti.SetIcon(Resource.Drawable.Icona_field4);
                    buil_nolotti.SetTitle(smsgNoLotti);
                    buil_nolotti.SetPositiveButton("Chiudi", CancelClicked);
                    return buil_nolotti.Create();

                // Ids 88, 606, 69, 506, 90, 1007 and 75 only inform the user. Their single button
                // runs CancelClicked, so closing them does not register the row.
                case 88:
                    AlertDialog.Builder buil_minimo = new AlertDialog.Builder(this);
                    buil_minimo.SetIcon(Resource.Drawable.Icona_field4);
                    buil_minimo.SetTitle("Attenzione prezzo netto inferiore a prezzo minimo!!");
                    buil_minimo.SetPositiveButton("Chiudi", CancelClicked);
                    return buil_minimo.Create();

                case 606:
                    AlertDialog.Builder buil_multiplo = new AlertDialog.Builder(this);
                    buil_multiplo.SetIcon(Resource.Drawable.Icona_field4);
                    buil_multiplo.SetTitle("La quantità deve essere multipla di " + imultiplo.ToString());
                    buil_multiplo.SetPositiveButton("Chiudi", CancelClicked);
                    return buil_multiplo.Create();

                case 69:
                    AlertDialog.Builder buil_maxsconto = new AlertDialog.Builder(this);
                    buil_maxsconto.SetIcon(Resource.Drawable.Icona_field4);
                    buil_maxsconto.SetTitle("Attenzione e' stato superato lo sconto massimo " + scontomax_enterprise.ToString());
                    buil_maxsconto.SetPositiveButton("Chiudi", CancelClicked);
                    return buil_maxsconto.Create();

                // Ids 89 and 76 let the user override a check. SI runs OkConferma_Reg and
                // registers the row anyway, while NO only closes the dialog.
                case 89:
                    AlertDialog.Builder buil_minimocon = new AlertDialog.Builder(this);
                    buil_minimocon.SetIcon(Resource.Drawable.Icona_field4);
                    buil_minimocon.SetTitle("Attenzione prezzo netto inferiore a prezzo minimo.Confermi ugualmente?");
                    buil_minimocon.SetNeutralButton("SI", OkConferma_Reg);
                    buil_minimocon.SetPositiveButton("NO", CancelClicked);
                    return buil_minimocon.Create();

                case 506:
                    AlertDialog.Builder buil_nolotto = new AlertDialog.Builder(this);
                    buil_nolotto.SetIcon(Resource.Drawable.Icona_field4);
                    buil_nolotto.SetTitle("Specificare il lotto");
                    buil_nolotto.SetPositiveButton("Chiudi", CancelClicked);
                    return buil_nolotto.Create();

                // Note editor. The inflated view is kept in view_NoteOrdine so OkClicked_Nota can
                // read the text back. The layout's four radio buttons are hidden, leaving only the
                // text box.
                case 15:
                    AlertDialog.Builder build_note = new AlertDialog.Builder(this);
                    build_note.SetIcon(Resource.Drawable.Icona_field4);
                    build_note.SetTitle("Nota riga ordine");
                    view_NoteOrdine = LayoutInflater.Inflate(Resource.Layout.Layout_NoteDesc, null);

                    view_NoteOrdine.FindViewById<TextView>(Resource.Id.textView_NotaOrd).Text = Cl_Ordine.item_articolo.Nota;
                    view_NoteOrdine.FindViewById<RadioButton>(Resource.Id.radioButton_Note1).Visibility = ViewStates.Invisible;
                    view_NoteOrdine.FindViewById<RadioButton>(Resource.Id.radioButton_Note2).Visibility = ViewStates.Invisible;
                    view_NoteOrdine.FindViewById<RadioButton>(Resource.Id.radioButton_Note3).Visibility = ViewStates.Invisible;
                    view_NoteOrdine.FindViewById<RadioButton>(Resource.Id.radioButton_Note4).Visibility = ViewStates.Invisible;
                    build_note.SetView(view_NoteOrdine);
                    build_note.SetNeutralButton(Resource.String.OK, OkClicked_Nota);
                    build_note.SetPositiveButton("Annulla", CancelClicked);
                    return build_note.Create();

                // Agent purse summary. Rows returned by Carica_Borsellino are bound through
                // Cl_Stile_Riga_ConsBors into the list inside bors_par_giro.
                case 18:

                    bui_bors = new AlertDialog.Builder(this);
                    bui_bors.SetIcon(Resource.Drawable.Icona_field4);
                    bui_bors.SetTitle("Consuntivo borsellino agente");

                    text_entry_Consfat = LayoutInflater.Inflate(Resource.Layout.bors_par_giro, null);
                    ListView MyListArt = text_entry_Consfat.FindViewById<ListView>(Resource.Id.ListParBors);
                    List<GEST_BORS> lis = Carica_Borsellino();
                    MyListArt.Adapter = null;
                    MyListArt.Adapter = new Cl_Stile_Riga_ConsBors(this, lis);
                    MyListArt.FastScrollEnabled = true;
                    MyListArt.TextFilterEnabled = true;
                    bui_bors.SetView(text_entry_Consfat);
                    bui_bors.SetPositiveButton(Resource.String.Chiudi, CancelClicked);
                    return bui_bors.Create();

                case 90:
                    AlertDialog.Builder buil_bors = new AlertDialog.Builder(this);
                    buil_bors.SetIcon(Resource.Drawable.Icona_field4);
                    buil_bors.SetTitle(sresbors);
                    buil_bors.SetPositiveButton("Chiudi", CancelClicked);
                    return buil_bors.Create();

                case 1007:
                    AlertDialog.Builder buil_scalamento = new AlertDialog.Builder(this);
                    buil_scalamento.SetIcon(Resource.Drawable.Icona_field4);
                    buil_scalamento.SetTitle(" Vendita superiore alla giacenza");
                    buil_scalamento.SetPositiveButton("Chiudi", CancelClicked);
                    return buil_scalamento.Create();

                case 76:
                    AlertDialog.Builder buil_margmin = new AlertDialog.Builder(this);
                    buil_margmin.SetIcon(Resource.Drawable.Icona_field4);
                    //PRENDE MARGINE MINIMO DEL GRUPPO
                    buil_margmin.SetTitle("Attenzione margine riga inferiore a margine minimo del gruppo " + margmax.ToString("f2") + "% .Confermi ugualmente? ");
                    buil_margmin.SetNeutralButton("SI", OkConferma_Reg);
                    buil_margmin.SetPositiveButton("NO", CancelClicked);
                    return buil_margmin.Create();

                // SI runs OkConferma_Canc, which confirms the row with quantity 0 and closes the
                // screen.
                case 507:
                    AlertDialog.Builder buil_cancella = new AlertDialog.Builder(this);
                    buil_cancella.SetIcon(Resource.Drawable.Icona_field4);
                    buil_cancella.SetTitle("Confermi la cancellazione del prodotto? ");
                    buil_cancella.SetNeutralButton("SI", OkConferma_Canc);
                    buil_cancella.SetPositiveButton("NO", CancelClicked);
                    return buil_cancella.Create();

                case 75:
                    AlertDialog.Builder buil_margminimo = new AlertDialog.Builder(this);
                    buil_margminimo.SetIcon(Resource.Drawable.Icona_field4);
                    buil_margminimo.SetTitle("Attenzione margine riga inferiore a margine minimo del gruppo " + margmax.ToString("f2") + "% .Non è possibile registrare la riga. ");
                    buil_margminimo.SetPositiveButton("OK", CancelClicked);
                    return buil_margminimo.Create();

                // Ids 80 and 81 only inform the user, but their single OK button still registers
                // the row through OkConferma_Reg.
                case 80:
                    AlertDialog.Builder buil_condvendita = new AlertDialog.Builder(this);
                    buil_condvendita.SetIcon(Resource.Drawable.Icona_field4);
                    buil_condvendita.SetTitle("Sono state modificate le condizioni il prodotto verrà venduto in Fattura ");
                    buil_condvendita.SetPositiveButton("OK", OkConferma_Reg);
                    return buil_condvendita.Create();


                case 81:
                    AlertDialog.Builder buil_corr = new AlertDialog.Builder(this);
                    buil_corr.SetIcon(Resource.Drawable.Icona_field4);
                    buil_corr.SetTitle("Articolo venduto in corrispettivo l'omaggio verrà azzerato");
                    buil_corr.SetPositiveButton("OK", OkConferma_Reg);
                    return buil_corr.Create();


            }
            return null;
        }
        /// <summary>
        /// Cancels and disposes dialog_cons if it is open, then clears the field so later code
        /// finds null instead of a disposed dialog.
        /// </summary>
        private void Chiudi_Clicked(object sender, DialogClickEventArgs e)
        {
            if (dialog_cons != null)
            {
                dialog_cons.Cancel();
                dialog_cons.Dispose();
                dialog_cons = null;
            }
        }
        /// <summary>
        /// Writes "0" into the quantity box before Conferma_Riga(true) runs, then finishes. In
        /// vertical layout it also calls Azzera_Edit on the order detail activity held in
        /// Cl_Applicazione.
        /// </summary>
        private void OkConferma_Canc(object sender, DialogClickEventArgs e)
        {
            if (dialog_cons != null)
            {
                dialog_cons.Cancel();
                dialog_cons.Dispose();
                dialog_cons = null;

            }
            EditText edt_Ser = FindViewById<EditText>(Resource.Id.txt_quant);
            edt_Ser.Text = "0";

            Conferma_Riga(true);
            Finish();
            if (Cl_Applicazione.Layout_Vertical)
            {
                if (Cl_Applicazione.Dettaglio_Ordine_Act != null)
                {
                    (Cl_Applicazione.Dettaglio_Ordine_Act as DettaglioOrdine).Azzera_Edit();
                }
            }

        }

        /// <summary>
        /// Empty handler. AlertDialog buttons dismiss their dialog on their own, so these buttons
        /// only close it.
        /// </summary>
        private void CancelClicked(object sender, DialogClickEventArgs e)
        {

        }
        /// <summary>
        /// Copies the edited note into Cl_Ordine.item_articolo.Nota and keeps at most 40
        /// characters. For example, a 55-character note is cut to its first 40.
        /// </summary>
        private void OkClicked_Nota(object sender, DialogClickEventArgs e)
        {
            if (view_NoteOrdine != null)
            {
                Cl_Ordine.item_articolo.Nota = view_NoteOrdine.FindViewById<TextView>(Resource.Id.textView_NotaOrd).Text;
                if (Cl_Ordine.item_articolo.Nota.Length > 40)
                {
                    Cl_Ordine.item_articolo.Nota = Cl_Ordine.item_articolo.Nota.Substring(0, 40);
                }
            }
        }
        /// <summary>
        /// Registers the current row with the lot in slottobarcode39. SetResult must come before
        /// Finish so that the calling activity receives Result.Ok. GC.Collect then forces a
        /// collection.
        /// </summary>
        private void OkConferma_Reg(object sender, DialogClickEventArgs e)
        {
            Cl_Ordine.Registra_Riga(slottobarcode39);
            SetResult(Android.App.Result.Ok);
            Finish();
            GC.Collect();
        }
        /// <summary>
        /// Activity that only shows the bors_par_giro layout. Unlike dialog 18, it binds no rows to
        /// the list.
        /// </summary>
        [Activity]
        public class ConsuntivoBorsellino : Activity
        {
            protected override void OnCreate(Bundle savedInstanceState)
            {
                base.OnCreate(savedInstanceState);

                View view;

                view = LayoutInflater.Inflate(Resource.Layout.bors_par_giro, null);
                SetContentView(view);
              
            }
        }
        /// <summary>
        /// Handler for the photo dialog's Chiudi button. The dialog closes itself.
        /// </summary>
        private void OkClicked(object sender, DialogClickEventArgs e)
        {
        
        }
    }
}
