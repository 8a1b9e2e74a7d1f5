/*
 * Lets the user split one article's quantity across lots and confirm the split for the current
 * document. OnCreate copies the shared lot list Obj_vendita.mylist_lotti into the local
 * lista_lotti, binds it to a Cl_Stile_RigaLotti adapter and wires the buttons. Tapping a row field
 * raises WillSelectedEdt, and willSel makes that field the target of the on-screen keypad, whose
 * keys go through Key_Edit. The confirm button either writes Venduto straight back to matching
 * shared entries, or runs Conferma_Lotti, which validates by document type and replaces the shared
 * list with copies of the local rows. Both paths end with SetResult and Finish, passing the totals
 * kept in itot and itotSost by Calcola_Totali.
 */
using System.Collections.Generic;
using System.Linq;
using System;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using FloatingActionButton = Clans.Fab.FloatingActionButton;
using IxteNia;
using IxteNia.GestioneApplicazione;
using IxteNia.DefinizioneTipi;


namespace IxteNia
{
  /// <summary>
  /// Every edit works on lista_lotti; the shared list only changes on confirm, so cancelling leaves
  /// it untouched.
  /// </summary>
  [Activity(Label = "Lotti")]
  public class Lotti_Frag : Activity
  {
    /// <summary>
    /// Total quantity expected by the caller. Conferma_Lotti compares it with the lot sum at three
    /// decimals.
    /// </summary>
    double qtatota;
    double qtaSost;
    string sDescrizioneArticolo;
    string sArticolo = "";
    /// <summary>
    /// True only when the extra equals "S". It decides whether the new-lot panel is shown and
    /// whether CAR documents re-read itot in Conferma_Lotti.
    /// </summary>
    public bool In_Carico_Scarico = false;

    global::Android.Widget.ListView MYListLotti;
    /// <summary>
    /// Sum of Venduto over lista_lotti, recomputed by Calcola_Totali and Conferma_Lotti and
    /// returned to the caller as "qtatot".
    /// </summary>
    public double itot = 0;
    /// <summary>
    /// Sum of Sost over lista_lotti, returned as "qtasost" on the normal confirm path.
    /// </summary>
    public double itotSost = 0;

    /// <summary>
    /// Working copy of the lots. The adapter receives it by ref, so edits made in the rows land in
    /// these objects.
    /// </summary>
    List<Lotti> lista_lotti;
    Tastiera_Frag fragment_tastiera = new Tastiera_Frag();
    /// <summary>
    /// Row field currently targeted by the keypad. It is set by willSel and stays null until a row
    /// is tapped, and keypad presses are ignored while it is null.
    /// </summary>
    Android.Widget.EditText myEdit;

    /// <summary>
    /// Cleared after the first keypad press and never set again, so only that first press selects
    /// the whole field before inserting.
    /// </summary>
    bool first = true;

    protected override void OnCreate(Bundle bundle)
    {
      base.OnCreate(bundle);

      qtatota = Convert.ToDouble(Intent.GetStringExtra("QtaTot"));
      qtaSost = Convert.ToDouble(Intent.GetStringExtra("QtaSost"));
      sArticolo = Intent.GetStringExtra("Articolo");
      sDescrizioneArticolo = Intent.GetStringExtra("DescrizioneArticolo");
      // The header shows the code followed by the description.
      sDescrizioneArticolo = sArticolo + " " + sDescrizioneArticolo;
      In_Carico_Scarico = Intent.GetStringExtra("In_Carico_Scarico") == "S" ? true : false;


      SetContentView(Resource.Layout.lotti);

      Android.Widget.EditText qtaNum1 = FindViewById<Android.Widget.EditText>(Resource.Id.qtanum1);
      Android.Widget.TextView lblsost = FindViewById<Android.Widget.TextView>(Resource.Id.lblsost);

      qtaNum1.Text = "0";

      Android.Widget.LinearLayout ldgsost = FindViewById<Android.Widget.LinearLayout>(Resource.Id.Ldgsost);
      // The substitution row group is hidden only when the document is already generated and
      // counting is active, which matches the fast path of the confirm button.
      ldgsost.Visibility = (GestioneApplicazione.Cl_Applicazione.Obj_vendita.DocumentoGenerato && GestioneApplicazione.Cl_Applicazione.Attivacontacarico) ? ViewStates.Gone : ViewStates.Visible;

      MYListLotti = FindViewById<global::Android.Widget.ListView>(Resource.Id.lottilist);

      // The field is null on a fresh instance. Clearing it ensures the list mirrors the shared
      // list exactly.
      if (lista_lotti == null)
      {
        lista_lotti = new List<Lotti>();
      }

      lista_lotti.Clear();

      // Each shared entry is copied into a new Lotti, so row edits do not touch the shared objects
      // until Conferma_Lotti copies them back.
      for (Int32 r = 0; r <= GestioneApplicazione.Cl_Applicazione.Obj_vendita.mylist_lotti.Count - 1; r++)
      {
        Lotti a = new Lotti();
        lista_lotti.Add(a);
        lista_lotti[r].CodiceProdotto = GestioneApplicazione.Cl_Applicazione.Obj_vendita.mylist_lotti[r].CodiceProdotto;
        lista_lotti[r].Lotto = GestioneApplicazione.Cl_Applicazione.Obj_vendita.mylist_lotti[r].Lotto;
        lista_lotti[r].Giacenza = GestioneApplicazione.Cl_Applicazione.Obj_vendita.mylist_lotti[r].Giacenza;
        lista_lotti[r].Venduto = GestioneApplicazione.Cl_Applicazione.Obj_vendita.mylist_lotti[r].Venduto;
        lista_lotti[r].Scadenza = GestioneApplicazione.Cl_Applicazione.Obj_vendita.mylist_lotti[r].Scadenza;
        lista_lotti[r].Sost = GestioneApplicazione.Cl_Applicazione.Obj_vendita.mylist_lotti[r].Sost;
      }
      if (MYListLotti != null)
      {

        // The handler lets a tap on a row's field make it the keypad target. A new adapter needs
        // the handler attached again.
        MYListLotti.Adapter = new Cl_Stile_RigaLotti(this, ref lista_lotti);
        (MYListLotti.Adapter as Cl_Stile_RigaLotti).WillSelectedEdt += willSel;
        MYListLotti.FastScrollEnabled = true;
        MYListLotti.TextFilterEnabled = true;

      }

      Android.Widget.EditText qtaNum = FindViewById<Android.Widget.EditText>(Resource.Id.qtanum);
      Android.Widget.TextView lblqtaNum = FindViewById<Android.Widget.TextView>(Resource.Id.lblqtanum);
      Android.Widget.EditText qtaNum1sc = FindViewById<Android.Widget.EditText>(Resource.Id.qtanum1);
      Android.Widget.EditText lottoQtanew = FindViewById<Android.Widget.EditText>(Resource.Id.lottoqtanew);

      Android.Widget.ImageButton btnminus = FindViewById<Android.Widget.ImageButton>(Resource.Id.btnminus);
      Android.Widget.ImageButton btnplus = FindViewById<Android.Widget.ImageButton>(Resource.Id.btnplus);
      Android.Widget.ImageButton btnconferma = FindViewById<Android.Widget.ImageButton>(Resource.Id.btnconferma);




      // The quantity controls start hidden and are shown only in the editable branch below.
      qtaNum.Visibility = ViewStates.Invisible;
      lblqtaNum.Visibility = ViewStates.Invisible;
      qtaNum1sc.Visibility = ViewStates.Invisible;
      btnplus.Visibility = ViewStates.Invisible;
      btnminus.Visibility = ViewStates.Invisible;
      btnconferma.Visibility = ViewStates.Invisible;


      var myLblTxtDesc = FindViewById<Android.Widget.TextView>(Resource.Id.lottidesc);
      myLblTxtDesc.Text = sDescrizioneArticolo;

      // This field shows the article code, not a quantity.
      qtaNum.Text = sArticolo;

      Android.Widget.TextView lblQtanew = FindViewById<Android.Widget.TextView>(Resource.Id.lblqtanew);
      lblQtanew.Visibility = ViewStates.Invisible;
      lottoQtanew.Visibility = ViewStates.Invisible;
      Android.Widget.LinearLayout Ldgnuovolotto = FindViewById<Android.Widget.LinearLayout>(Resource.Id.Ldgnuovolotto);
      Ldgnuovolotto.Visibility = ViewStates.Invisible;

      // Without load/unload, without substitution handling and with stock blocking on, the new-lot
      // panel stays hidden and is resized through Cl_ScreenSizing. Otherwise the quantity,
      // plus/minus and new-lot controls are shown and wired.
      if ((In_Carico_Scarico == false) && (!GestioneApplicazione.Cl_Applicazione.Gestione_Sostituzione) && (GestioneApplicazione.Cl_Applicazione.Obj_vendita.Blocca_Giac == true))
      {
        Android.Widget.LinearLayout LdgBtn = FindViewById<Android.Widget.LinearLayout>(Resource.Id.Ldgnuovolotto);
        GestioneApplicazione.Cl_ScreenSizing.setWidthHeight_LinearLayout(LdgBtn, 0, 0, 51);

        LdgBtn.RefreshDrawableState();

      }
      else
      {

        btnconferma.Visibility = ViewStates.Visible;
        qtaNum.Visibility = ViewStates.Visible;
        lblqtaNum.Visibility = ViewStates.Visible;
        qtaNum1sc.Visibility = ViewStates.Visible;
        btnplus.Visibility = ViewStates.Visible;
        btnminus.Visibility = ViewStates.Visible;

        var lblqtatot1 = FindViewById<Android.Widget.TextView>(Resource.Id.lblqtatot);
        lblqtatot1.Text = qtatota.ToString();

        lblQtanew.Visibility = ViewStates.Visible;
        lottoQtanew.Visibility = ViewStates.Visible;
        Ldgnuovolotto.Visibility = ViewStates.Visible;


        // Decrements by one and clamps at zero, e.g. "1" becomes "0", and "0" becomes "-1" and
        // then "0". Text that cannot be parsed is left alone by the empty catch.
        btnminus.Click += (object sender, EventArgs e) =>
        {
          try
          {
            Android.Widget.EditText qtaNum1M = FindViewById<Android.Widget.EditText>(Resource.Id.qtanum1);
            qtaNum1M.Text = (Convert.ToDouble(qtaNum1M.Text) - 1).ToString();

            if (Convert.ToDouble(qtaNum1M.Text) < 0)
            {
              qtaNum1M.Text = "0";
            }
          }

          catch
          { }
        };


        // Increments by one with no upper limit.
        btnplus.Click += (object sender, EventArgs e) =>
        {
          try
          {
            Android.Widget.EditText qtaNum1P = FindViewById<Android.Widget.EditText>(Resource.Id.qtanum1);
            qtaNum1P.Text = (Convert.ToDouble(qtaNum1P.Text) + 1).ToString();
          }

          catch
          { }
        };


        // Adds the typed quantity to the lot named in lottoqtanew. It looks first for a row with
        // the same trimmed code, then for a placeholder row, and finally appends a new row.
        btnconferma.Click += (object sender, EventArgs e) =>
        {
          // Any exception is swallowed. Parsing happens before any row is touched, so a bad
          // quantity leaves the list unchanged.
          try
          {
            Android.Widget.EditText lottoQtanew1 = FindViewById<Android.Widget.EditText>(Resource.Id.lottoqtanew);

            if (lottoQtanew1.Text.Trim() == "")
            {
              Show_Dialog("Specificare il lotto");
              lottoQtanew1.RequestFocus();
              return;
            }

            Android.Widget.EditText qtaNum1C = FindViewById<Android.Widget.EditText>(Resource.Id.qtanum1);
            var REsult = Convert.ToDouble(qtaNum1C.Text.Replace(".", ","));

            bool bFind = false;
            foreach (Lotti item in lista_lotti)
            {
              // A matching lot accumulates the quantity: an existing 3 plus a typed 2 gives 5.
              if (item.Lotto.Trim() == lottoQtanew1.Text.Trim())
              {
                item.Venduto = item.Venduto + REsult;
                bFind = true;
                break;
              }
            }
            if (bFind == false)
            {
              //Cerco un lotto dove NON ho specificato, riutilizzo questo
              foreach (Lotti item in lista_lotti)
              {
                // A row whose code is "-" or empty is taken over for the new lot. Its Venduto is
                // replaced rather than added to.
                if (item.Lotto == "-" || item.Lotto == "")
                {
                  item.Venduto = REsult;
                  item.Lotto = lottoQtanew1.Text.Trim();
                  bFind = true;
                  break;
                }
              }
            }
            if (bFind == false)
            {
              // Only the article code, lot and Venduto are set on the appended row.
              Lotti nuovo = new Lotti();
              nuovo.CodiceProdotto = sArticolo;
              nuovo.Lotto = lottoQtanew1.Text.Trim();
              nuovo.Venduto = REsult;
              lista_lotti.Add(nuovo);
            }
            // Totals are refreshed, then the old adapter is disposed and a new one is built, so
            // the list shows the changed or added row.
            Calcola_Totali();
            (MYListLotti.Adapter as IDisposable).Dispose();
            MYListLotti.Adapter = new Cl_Stile_RigaLotti(this, ref lista_lotti);
            (MYListLotti.Adapter as Cl_Stile_RigaLotti).WillSelectedEdt += willSel;
            // The inputs are reset for the next lot entry.
            qtaNum1C.Text = "0";
            lottoQtanew1.Text = "";

          }
          catch
          {
          }
        };

      }

      Android.Widget.TextView lblqtatot = FindViewById<Android.Widget.TextView>(Resource.Id.lblqtatot);
      // Shows the caller's total on both branches. Calcola_Totali later overwrites this label with
      // the lot sum.
      lblqtatot.Text = qtatota.ToString();

      FloatingActionButton fabAnn = FindViewById<FloatingActionButton>(Resource.Id.floatingActionButtonAnnulla);
      // Cancel hides the keyboard and finishes without SetResult, so the caller receives the
      // activity's default cancelled result.
      fabAnn.Click += (sender, e) =>
      {
        if (FindViewById<Android.Widget.EditText>(Resource.Id.lottoqtanew) != null)
        {
          Android.Views.InputMethods.InputMethodManager Imm = (Android.Views.InputMethods.InputMethodManager)this.GetSystemService(
                  Android.Content.Context.InputMethodService);
          Imm.HideSoftInputFromWindow(FindViewById<Android.Widget.EditText>(Resource.Id.lottoqtanew).WindowToken, 0);
        }
        this.Finish();
      };


      FloatingActionButton fab = FindViewById<FloatingActionButton>(Resource.Id.floatingActionButtonConf);
      fab.Click += (sender, e) =>
      {
        // When the document is already generated and counting is active, Conferma_Lotti is
        // skipped. Only Venduto values for lots already in the shared list are written back, so
        // lots added here are not carried over.
        if ((GestioneApplicazione.Cl_Applicazione.Obj_vendita.DocumentoGenerato) && (GestioneApplicazione.Cl_Applicazione.Attivacontacarico))
        {
          Calcola_Totali();
          foreach (var iit in lista_lotti)
          {
            // Rounding through decimal to 5 places, away from zero: for example 1.234565 becomes
            // 1.23457, which avoids binary tails in the stored quantities.
            iit.Sost = Convert.ToDouble(Decimal.Round(Convert.ToDecimal(iit.Sost), 5, MidpointRounding.AwayFromZero));
            iit.Venduto = Convert.ToDouble(Decimal.Round(Convert.ToDecimal(iit.Venduto), 5, MidpointRounding.AwayFromZero));
            if (GestioneApplicazione.Cl_Applicazione.Obj_vendita.mylist_lotti.Where(ee => ee.Lotto == iit.Lotto).Count() > 0)
            {
              // Only the first shared entry with the same Lotto is updated.
              GestioneApplicazione.Cl_Applicazione.Obj_vendita.mylist_lotti.Where(ee => ee.Lotto == iit.Lotto).First().Venduto = iit.Venduto;
            }
          }

          lista_lotti.Clear();  // questo per non fare sovrascrizioni se apro piu' volte

          for (Int32 r = 0; r <= GestioneApplicazione.Cl_Applicazione.Obj_vendita.mylist_lotti.Count - 1; r++)
          {
            Lotti a = new Lotti();
            lista_lotti.Add(a);
            lista_lotti[r].CodiceProdotto = GestioneApplicazione.Cl_Applicazione.Obj_vendita.mylist_lotti[r].CodiceProdotto;
            lista_lotti[r].Lotto = GestioneApplicazione.Cl_Applicazione.Obj_vendita.mylist_lotti[r].Lotto;
            lista_lotti[r].Giacenza = GestioneApplicazione.Cl_Applicazione.Obj_vendita.mylist_lotti[r].Giacenza;
            lista_lotti[r].Venduto = GestioneApplicazione.Cl_Applicazione.Obj_vendita.mylist_lotti[r].Venduto;
            // Expiry is set to today in the rebuilt local list instead of being copied.
            lista_lotti[r].Scadenza = System.DateTime.Today;
            lista_lotti[r].Sost = GestioneApplicazione.Cl_Applicazione.Obj_vendita.mylist_lotti[r].Sost;
          }

          // Returns Result.FirstUser with the sum computed by Calcola_Totali, a fixed "0" for
          // substitutions and the article code.
          var intents = new Android.Content.Intent();
          intents.PutExtra("qtatot", itot.ToString());
          intents.PutExtra("qtasost", "0");
          intents.PutExtra("codicearticolo", sArticolo);
          this.SetResult(Result.FirstUser, intents);
          this.Finish();
          return;
        }

        // On validation failure Conferma_Lotti has already shown a dialog, and the activity stays
        // open.
        if (Conferma_Lotti() == true)
        {
          // The ordered quantity of the current order line gets the same 5-decimal rounding.
          GestioneApplicazione.Cl_Ordine.item_articolo.QtaOrdinata = Convert.ToDouble(Decimal.Round(Convert.ToDecimal(GestioneApplicazione.Cl_Ordine.item_articolo.QtaOrdinata), 5, MidpointRounding.AwayFromZero));

          foreach (Lotti a in lista_lotti)
          {
            a.Sost = Convert.ToDouble(Decimal.Round(Convert.ToDecimal(a.Sost), 5, MidpointRounding.AwayFromZero));
            a.Venduto = Convert.ToDouble(Decimal.Round(Convert.ToDecimal(a.Venduto), 5, MidpointRounding.AwayFromZero));
          }

          //Restituzione delle Quantità ricalcolate
          var intent = new Android.Content.Intent();
          // Result.Ok carries the totals left by Conferma_Lotti.
          intent.PutExtra("qtatot", itot.ToString());
          intent.PutExtra("qtasost", itotSost.ToString());
          this.SetResult(Result.Ok, intent);


          if (FindViewById<Android.Widget.EditText>(Resource.Id.lottoqtanew) != null)
          {
            Android.Views.InputMethods.InputMethodManager Imm = (Android.Views.InputMethods.InputMethodManager)this.GetSystemService(
                   Android.Content.Context.InputMethodService);
            Imm.HideSoftInputFromWindow(FindViewById<Android.Widget.EditText>(Resource.Id.lottoqtanew).WindowToken, 0);
          }

          this.Finish();
        }


      };

      Android.Widget.Button btnnum_0 = FindViewById<Android.Widget.Button>(Resource.Id.btnnum_0);
      Android.Widget.Button btnnum_1 = FindViewById<Android.Widget.Button>(Resource.Id.btnnum_1);
      Android.Widget.Button btnnum_2 = FindViewById<Android.Widget.Button>(Resource.Id.btnnum_2);
      Android.Widget.Button btnnum_3 = FindViewById<Android.Widget.Button>(Resource.Id.btnnum_3);
      Android.Widget.Button btnnum_4 = FindViewById<Android.Widget.Button>(Resource.Id.btnnum_4);
      Android.Widget.Button btnnum_5 = FindViewById<Android.Widget.Button>(Resource.Id.btnnum_5);
      Android.Widget.Button btnnum_6 = FindViewById<Android.Widget.Button>(Resource.Id.btnnum_6);
      Android.Widget.Button btnnum_7 = FindViewById<Android.Widget.Button>(Resource.Id.btnnum_7);
      Android.Widget.Button btnnum_8 = FindViewById<Android.Widget.Button>(Resource.Id.btnnum_8);
      Android.Widget.Button btnnum_9 = FindViewById<Android.Widget.Button>(Resource.Id.btnnum_9);
      Android.Widget.Button btnnum_virg = FindViewById<Android.Widget.Button>(Resource.Id.btnnum_virg);
      Android.Widget.Button btnnum_C = FindViewById<Android.Widget.Button>(Resource.Id.btnnum_C);

      btnnum_0.Click += (object sender, EventArgs e) =>
      {
        Key_Edit(((Android.Widget.TextView)sender).Text.Trim());
      };
      btnnum_1.Click += (object sender, EventArgs e) =>
      {
        Key_Edit(((Android.Widget.TextView)sender).Text.Trim());
      };
      btnnum_2.Click += (object sender, EventArgs e) =>
      {
        Key_Edit(((Android.Widget.TextView)sender).Text.Trim());
      };
      btnnum_3.Click += (object sender, EventArgs e) =>
      {
        Key_Edit(((Android.Widget.TextView)sender).Text.Trim());
      };
      btnnum_4.Click += (object sender, EventArgs e) =>
      {
        Key_Edit(((Android.Widget.TextView)sender).Text.Trim());
      };
      btnnum_5.Click += (object sender, EventArgs e) =>
      {
        Key_Edit(((Android.Widget.TextView)sender).Text.Trim());
      };
      btnnum_6.Click += (object sender, EventArgs e) =>
      {
        Key_Edit(((Android.Widget.TextView)sender).Text.Trim());
      };
      btnnum_7.Click += (object sender, EventArgs e) =>
      {
        Key_Edit(((Android.Widget.TextView)sender).Text.Trim());
      };
      btnnum_8.Click += (object sender, EventArgs e) =>
      {
        Key_Edit(((Android.Widget.TextView)sender).Text.Trim());
      };
      btnnum_9.Click += (object sender, EventArgs e) =>
      {
        Key_Edit(((Android.Widget.TextView)sender).Text.Trim());
      };

      btnnum_virg.Click += (object sender, EventArgs e) =>
      {
        Key_Edit(((Android.Widget.TextView)sender).Text.Trim());
      };
      btnnum_C.Click += (object sender, EventArgs e) =>
      {
        if (myEdit != null)
        {
          myEdit.Text = "0";
          myEdit.SelectAll();
        }
      };
    }

    /// <summary>
    /// Restores the normal background on the previous target, then highlights the new one and
    /// selects its text, so the next key replaces it. A sender that is not an EditText leaves
    /// myEdit null.
    /// </summary>
    void willSel(object Sender, EventArgs args)
    {
      if (myEdit != null)
      {
        myEdit.SetBackgroundResource(Resource.Drawable.cell_shape);
      }
      myEdit = Sender as Android.Widget.EditText;
      if (myEdit != null)
      {
        myEdit.SetBackgroundResource(Resource.Drawable.cell_shape_bg_orange);
        myEdit.SelectAll();
      }
    }

    /// <summary>
    /// Shared button handler that just closes the alert.
    /// </summary>
    private void noBthDlgHandler(object sender, DialogClickEventArgs e)
    {
      ((AlertDialog)sender).Dismiss();
    }

    /// <summary>
    /// Warning dialog with a single Ok button.
    /// </summary>
    private void Show_Dialog(string smessage)
    {
      AlertDialog alert = new AlertDialog.Builder(this).Create();
      alert.SetTitle("ATTENZIONE");
      alert.SetMessage(smessage);
      alert.SetButton("Ok", noBthDlgHandler);
      alert.Show();
    }

    /// <summary>
    /// Recomputes itot and itotSost from every row and shows itot in lblqtatot. For example, rows
    /// with Venduto 2 and 3.5 show 5.5. A failing row is skipped by the empty catch.
    /// </summary>
    public void Calcola_Totali()
    {

      itot = 0;
      itotSost = 0;
      foreach (var itm in lista_lotti)
      {
        try
        {
          itot = itot + itm.Venduto;
          itotSost = itotSost + itm.Sost;
        }
        catch
        {
        }
      }

      Android.Widget.TextView qtaRes = FindViewById<Android.Widget.TextView>(Resource.Id.lblqtatot);
      qtaRes.Text = itot.ToString();

    }

    public void Update_Lotto()
    {
    }

    /// <summary>
    /// Returns false after showing a dialog when the lots fail the checks for the current document
    /// type. Otherwise it replaces the shared lot list with copies of the local rows and returns
    /// true. Callers rely on itot being current afterwards.
    /// </summary>
    public bool Conferma_Lotti()
    {
      String Errore = "";

      if (!GestioneApplicazione.Cl_Applicazione.Gestione_Sostituzione)
      {

        // With Abilita_Tentata_Vendita on and a document other than INV, NC or CAR, no row may
        // exceed its Giacenza and the sum must equal qtatota. Both are compared after "f3"
        // formatting, so 4.9999 and 5 both give "5.000" and match.
        if ((GestioneApplicazione.Cl_Applicazione.Obj_vendita.MyDoc.Tpdoc != Tipo_Doc.INV) && (GestioneApplicazione.Cl_Applicazione.Obj_vendita.MyDoc.Tpdoc != Tipo_Doc.NC)
            && (GestioneApplicazione.Cl_Applicazione.Obj_vendita.MyDoc.Tpdoc != Tipo_Doc.CAR) && GestioneApplicazione.Cl_Applicazione.Obj_vendita.Abilita_Tentata_Vendita)
        {

          itot = 0;
          foreach (var itm in lista_lotti)
          {
            if (itm.Venduto > itm.Giacenza)
            {
              Errore = "Quantità superiore alla giacenza";
              break;
            }
            else
            {

              itot = itot + itm.Venduto;
            }
          }

          if (String.Format("{0:f3}", itot) != String.Format("{0:f3}", qtatota))
          {
            Errore = "La quantità per lotti differisce dal totale !!";
          }

          if (!String.IsNullOrEmpty(Errore))
          {
            AlertDialog alert = new AlertDialog.Builder(this).Create();
            alert.SetTitle("ERRORE");
            alert.SetMessage(Errore);
            alert.SetButton("Chiudi", noBthDlgHandler);
            alert.Show();
            return false;
          }
        }
        else if ((GestioneApplicazione.Cl_Applicazione.Obj_vendita.MyDoc.Tpdoc == Tipo_Doc.INV)
            || (GestioneApplicazione.Cl_Applicazione.Obj_vendita.MyDoc.Tpdoc == Tipo_Doc.CAR)
            || !GestioneApplicazione.Cl_Applicazione.Obj_vendita.Abilita_Tentata_Vendita)
        {
          Errore = "";

          this.Calcola_Totali();

          foreach (var itm in lista_lotti.Where(ee => ee.Venduto > 0))
          {
            if (itm.Venduto > 0)
            {
              if (itm.Lotto == "-" || itm.Lotto.Trim() == "")
              {
                Errore = "Lotti non specificati correttamente";
                break;
              }
            }

            if (itm.Scadenza == System.DateTime.MinValue)
            {
              Errore = "Date scadenza non specificate correttamente";
              break;
            }
          }
        }
      }

      // With substitution handling on, DDT, SCO and CAR documents only require lot codes on rows
      // with quantity, and they report at once.
      if ((GestioneApplicazione.Cl_Applicazione.Obj_vendita.MyDoc.Tpdoc == Tipo_Doc.DDT) || (GestioneApplicazione.Cl_Applicazione.Obj_vendita.MyDoc.Tpdoc == Tipo_Doc.SCO)
       || (GestioneApplicazione.Cl_Applicazione.Obj_vendita.MyDoc.Tpdoc == Tipo_Doc.CAR))
      {

        if (GestioneApplicazione.Cl_Applicazione.Gestione_Sostituzione)
        {
          foreach (var itm in lista_lotti.Where(ee => ee.Venduto > 0))
          {
            if (itm.Venduto > 0)
            {
              if (itm.Lotto == "-" || itm.Lotto.Trim() == "")
              {
                Errore = "Lotti non specificati correttamente";
                break;
              }
            }
          }
          if (!String.IsNullOrEmpty(Errore))
          {
            this.Show_Dialog(Errore);
            return false;
          }
        }
      }

      // With substitution handling on, the earlier checks never called Calcola_Totali, so the
      // totals are refreshed here.
      if (GestioneApplicazione.Cl_Applicazione.Gestione_Sostituzione)
      {
        this.Calcola_Totali();
      }

      // Reports the errors collected in the INV/CAR branch.
      if (Errore != "")
      {
        this.Show_Dialog(Errore);
        return false;
      }

      //Ok i dati sono ok !!!!

      GestioneApplicazione.Cl_Applicazione.Obj_vendita.mylist_lotti.Clear();

      // The shared list, cleared just above, is refilled with new Lotti copies of each local row,
      // so later edits in this activity do not reach it.
      for (Int32 r = 0; r <= lista_lotti.Count - 1; r++)
      {
        Lotti a = new Lotti();
        GestioneApplicazione.Cl_Applicazione.Obj_vendita.mylist_lotti.Add(a);
        GestioneApplicazione.Cl_Applicazione.Obj_vendita.mylist_lotti[r].CodiceProdotto = lista_lotti[r].CodiceProdotto;
        GestioneApplicazione.Cl_Applicazione.Obj_vendita.mylist_lotti[r].Lotto = lista_lotti[r].Lotto;
        GestioneApplicazione.Cl_Applicazione.Obj_vendita.mylist_lotti[r].Giacenza = lista_lotti[r].Giacenza;
        GestioneApplicazione.Cl_Applicazione.Obj_vendita.mylist_lotti[r].Venduto = lista_lotti[r].Venduto;
        GestioneApplicazione.Cl_Applicazione.Obj_vendita.mylist_lotti[r].Sost = lista_lotti[r].Sost;
        GestioneApplicazione.Cl_Applicazione.Obj_vendita.mylist_lotti[r].Scadenza = lista_lotti[r].Scadenza;
      }

      // For these document types itot is re-read from lblqtatot. The label holds the last value
      // written to it: Calcola_Totali's sum, or qtatota from OnCreate if no recompute ran. A parse
      // failure keeps the current itot.
      if ((GestioneApplicazione.Cl_Applicazione.Obj_vendita.MyDoc.Tpdoc == Tipo_Doc.INV) ||
              (GestioneApplicazione.Cl_Applicazione.Obj_vendita.MyDoc.Tpdoc == Tipo_Doc.CAR && In_Carico_Scarico == true) ||
          ((GestioneApplicazione.Cl_Applicazione.Obj_vendita.Abilita_Tentata_Vendita == false) &&
          ((GestioneApplicazione.Cl_Applicazione.Obj_vendita.MyDoc.Tpdoc == Tipo_Doc.DDT) ||
          (GestioneApplicazione.Cl_Applicazione.Obj_vendita.MyDoc.Tpdoc == Tipo_Doc.SCO) ||
          (GestioneApplicazione.Cl_Applicazione.Obj_vendita.MyDoc.Tpdoc == Tipo_Doc.DDTVAL) ||
          (GestioneApplicazione.Cl_Applicazione.Obj_vendita.MyDoc.Tpdoc == Tipo_Doc.FATT)))
          )
      {
        if (lista_lotti.Count > 0)
        {
          try
          {
            itot = Convert.ToDouble(FindViewById<Android.Widget.TextView>(Resource.Id.lblqtatot).Text);
          }
          catch
          {
          }
        }
      }
      return true;
    }

    /// <summary>
    /// Inserts the key text at myEdit's selection, replacing any selected characters, then
    /// reformats the field to Decimaliqta decimals. The comma key is inserted without reformatting,
    /// so "3" followed by "," stays "3," until the next digit.
    /// </summary>
    private void Key_Edit(string ss)
    {
      string V = ",";

      // The optional-decimal mask is two places, or three when Decimaliqta is 3.
      string str = "##";


      if (GestioneApplicazione.Cl_Applicazione.Decimaliqta == 3)
      {
        str = "###";
      }


      if (myEdit == null) return;

      if (first == true)
      {
        myEdit.SelectAll();
        first = false;
      }

      if (myEdit != null)
      {

        // cc counts the characters after the selection end, and MP is the selection start. Both
        // are clamped to zero for the splice below.
        var cc = myEdit.Length() - myEdit.SelectionEnd;
        if (cc < 0) cc = 0;
        var MP = myEdit.SelectionStart;
        if (MP < 0) MP = 0;

        // A caret at position 0 with no selection appends at the end instead of inserting at the
        // front.
        if (myEdit.SelectionStart == 0 && myEdit.SelectionEnd == 0)
        {
          myEdit.Text = myEdit.Text + ss;
        }
        else
        {
          // Example: the text "0" with everything selected (start 0, end 1) becomes "" + "7" + "",
          // that is "7".
          myEdit.Text = myEdit.Text.Substring(0, MP) + ss + myEdit.Text.Substring(myEdit.SelectionEnd, cc);
        }

        if (ss != V)
        {
          Double q = 0;
          try
          {
            q = Convert.ToDouble(myEdit.Text);
          }
          catch
          {
          }


          // The "7" from the example has length 1, which is not above 1 when Decimaliqta is 2, so
          // it goes to the else branch and is formatted as "7".
          if (myEdit.Text.Length > GestioneApplicazione.Cl_Applicazione.Decimaliqta - 1)
          {

            // When the comma sits Decimaliqta characters from the end and the key is "0", the
            // fixed "0.00" format keeps the zero that "#" would drop. For example, "3," plus "0"
            // gives "3,0", which is shown as "3,00".
            if (myEdit.Text[myEdit.Text.Length - GestioneApplicazione.Cl_Applicazione.Decimaliqta].ToString() == V && ss == "0")
            {
              myEdit.Text = String.Format("{0:0.00}", q);
            }
            else
            {
              if (GestioneApplicazione.Cl_Applicazione.Decimaliqta == 3)
              {
                // With three decimals the format keeps at least one decimal digit and up to two
                // more.
                myEdit.Text = String.Format("{0:0.0##}", q);
              }
              else
              {
                myEdit.Text = String.Format("{0:0." + str + "}", q);
              }
            }
          }
          else
          {
            if (ss != ",")
            {
              myEdit.Text = String.Format("{0:0." + str + "}", q);
            }
          }
        }
      }
    }
  }
}
