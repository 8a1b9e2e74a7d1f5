/*
 * Runs an Android screen that records up to three payments against the receivable held in the
 * static Cl_Ordine.mypart, each with a cash, cheque or title type, a cheque number, ABI, CAB and
 * date, an amount and an abbuono. Reset copies the values stored in Cl_Ordine.mypart into three
 * panels, and toggle buttons switch which panel is visible. Amount and abbuono fields open a
 * numeric keypad dialog; quale_edt decides which field the confirmed text lands in, and myEdit is
 * the field that keypad keys edit. IncassLaPartita reads the panels back into Cl_Ordine.mypart,
 * corrects the payment type from the date, checks the required cheque details and the total, then
 * calls Cl_Ordine.Incassa_Partita and closes. Cl_Ordine.In_Incasso is true from OnCreate until
 * OnStop.
 */
using System;
using Android.App;
using Android.OS;
using Android.Content;
using Android.Views;
using Android.Widget;
using IxteNia.GestioneApplicazione;
using System.Collections.Generic;
using Android.Graphics;
using Android.Runtime;
using Android.Print.Pdf;
using Android.Media;
using Android.Views.InputMethods;
using static Android.Widget.TextView;

namespace IxteNia
{
	/// <summary>
	/// Activity whose state lives mostly in the static Cl_Ordine, so several screens can see the
	/// same partita. The layout must contain every view ID looked up here. FindViewById gives null
	/// for a missing ID, and the handlers dereference the results directly.
	/// </summary>
	[Activity (Label = "Incasso")]			
	public class IncassoPartita : Activity
	{
        /// <summary>
        /// Holds Cl_Ordine.mypart.DaIncassare, copied in Reset, as the default for the first amount
        /// when no amount is stored yet.
        /// </summary>
        private double dainc = 0;
        /// <summary>
        /// True when the "salda" extra equals TRUE in any letter case. It hides the panel toggles
        /// in Reset, zeroes the three abbuono fields before saving, and skips the check that the
        /// total does not exceed the amount due.
        /// </summary>
        private bool Salda_Importo = false;
        public DefinizioneTipi.Item_Partita mypart = null;
        /// <summary>
        /// 1, 2 and 3 select the three amount fields and 4, 5 and 6 the three abbuono fields.
        /// OkConfermaQuantita and ClickDel write into the selected field, so each field's click
        /// handler must set this before it opens the keypad.
        /// </summary>
        private int quale_edt = 1;//Attivazioni soltanto dell'importo 1 2 e 3 ed abbuono 4, 5 e 6

        /// <summary>
        /// Inflated keypad view of the dialog that is open, or null. Key_Edit and ClickDel copy
        /// text into its edtTextoMemo only while it is non-null, and ReleaseBtnKeyboard clears it
        /// when the dialog closes.
        /// </summary>
        private Android.Views.View text_entry_tastiera;
        private Android.App.Dialog dialog_qta;
        /// <summary>
        /// Number parsed from the tapped field, used as the keypad's starting text; it stays 0 when
        /// the field text does not parse.
        /// </summary>
        private double qta;
        EditText edtIncassoPartita;
        EditText edtIncassoPartita2;
        EditText edtIncassoPartita3;
        /// <summary>
        /// Field that Key_Edit edits. It is the keypad's memo field after ShowNumericKeboard, or an
        /// on-screen field picked through Setta_Edit for the keypad built into the horizontal
        /// layout.
        /// </summary>
        EditText myEdit;
        EditText edtAssegnoPartita2;
        EditText edtAbiPartita2;
        EditText edtCabPartita2;
        EditText edtAssegnoPartita;
        EditText edtAbiPartita;
        EditText edtCabPartita;
        EditText edtAssegnoPartita3;
        EditText edtAbiPartita3;
        EditText edtCabPartita3;
        EditText edtAAbbuono;
        EditText edtAAbbuono2;
        EditText edtAAbbuono3;
        CheckBox chkContante;
        CheckBox chkAssegno;
        CheckBox chkTitolo;
        CheckBox chkContante2;
        CheckBox chkAssegno2;
        CheckBox chkTitolo2;
        CheckBox chkContante3;
        CheckBox chkAssegno3;
        CheckBox chkTitolo3;

        /// <summary>
        /// Clears the flag that OnCreate sets, so the flag is true only while this screen is in
        /// front.
        /// </summary>
        protected override void OnStop()
        {
            base.OnStop();

            Cl_Ordine.In_Incasso = false;
        }
        /// <summary>
        /// Wires every view, fills the panels from Cl_Ordine.mypart through Reset, and picks the
        /// first amount field as the default keypad target. The extra floating buttons are wired
        /// only in the vertical layout when TentataVendita is on.
        /// </summary>
        protected override void OnCreate(Bundle bundle)
		{

			base.OnCreate (bundle);

            // Create your application here
            SetContentView(IxteNia.Resource.Layout.incassopartita);

            // The launching intent must carry a "salda" string extra, because ToUpper is called on
            // it with no null check.
            Salda_Importo = Intent.GetStringExtra("salda").ToUpper() == "TRUE";

            // Set before any view work, so other code can see that a collection screen is open
            // even if a later step throws.
            Cl_Ordine.In_Incasso = true;


            edtAssegnoPartita2 = FindViewById<EditText>(IxteNia.Resource.Id.edtAssegnoPartita2);
			edtAbiPartita2 = FindViewById<EditText>(IxteNia.Resource.Id.edtAbiPartita2);
			edtCabPartita2 = FindViewById<EditText>(IxteNia.Resource.Id.edtCabPartita2);

			edtAssegnoPartita = FindViewById<EditText>(IxteNia.Resource.Id.edtAssegnoPartita);
			edtAbiPartita = FindViewById<EditText>(IxteNia.Resource.Id.edtAbiPartita);
			edtCabPartita = FindViewById<EditText>(IxteNia.Resource.Id.edtCabPartita);

			edtAssegnoPartita3 = FindViewById<EditText>(IxteNia.Resource.Id.edtAssegnoPartita3);
			edtAbiPartita3 = FindViewById<EditText>(IxteNia.Resource.Id.edtAbiPartita3);
			edtCabPartita3 = FindViewById<EditText>(IxteNia.Resource.Id.edtCabPartita3);

			edtAAbbuono = FindViewById<EditText>(Resource.Id.edtAAbbuono);
			edtAAbbuono2 = FindViewById<EditText>(Resource.Id.edtAAbbuono2);
			edtAAbbuono3 = FindViewById<EditText>(Resource.Id.edtAAbbuono3);

			// The abbuono fields start at "0" so IncassLaPartita can parse them even when they are
			// hidden.
			edtAAbbuono.Text = "0";
			edtAAbbuono2.Text = "0";
			edtAAbbuono3.Text = "0";

			// GestioneAbbuono only changes visibility. Hidden abbuono fields are still read and
			// saved, with the value "0" set above or the value Reset loads.
			edtAAbbuono.Visibility = (GestioneApplicazione.Cl_Applicazione.GestioneAbbuono ? ViewStates.Visible : ViewStates.Gone);
            edtAAbbuono2.Visibility = (GestioneApplicazione.Cl_Applicazione.GestioneAbbuono ? ViewStates.Visible : ViewStates.Gone);
            edtAAbbuono3.Visibility = (GestioneApplicazione.Cl_Applicazione.GestioneAbbuono ? ViewStates.Visible : ViewStates.Gone);
            FindViewById<TextView>(Resource.Id.tvtAbbuonoP1).Visibility = (GestioneApplicazione.Cl_Applicazione.GestioneAbbuono ? ViewStates.Visible : ViewStates.Gone);
            FindViewById<TextView>(Resource.Id.tvtAbbuonoP2).Visibility = (GestioneApplicazione.Cl_Applicazione.GestioneAbbuono ? ViewStates.Visible : ViewStates.Gone);
            FindViewById<TextView>(Resource.Id.tvtAbbuonoP3).Visibility = (GestioneApplicazione.Cl_Applicazione.GestioneAbbuono ? ViewStates.Visible : ViewStates.Gone);
            TextView txtLayoutEdtImporto = FindViewById<TextView>(Resource.Id.textView11);
            EditText edtImporto = FindViewById<EditText>(Resource.Id.edtCliente1);
            // Under any of these three flags the field and its label are removed from the layout
            // with Gone rather than just made invisible.
            if (GestioneApplicazione.Cl_Applicazione.VELLAVIA == true || GestioneApplicazione.Cl_Applicazione.Briravan == true || GestioneApplicazione.Cl_Applicazione.REGGIANA == true)
            {
                txtLayoutEdtImporto.Visibility = ViewStates.Gone;
                edtImporto.Visibility = ViewStates.Gone;
            }

			// In the horizontal layout the digit keys are part of the activity itself, and they
			// edit myEdit directly with no dialog.
			if (!GestioneApplicazione.Cl_Applicazione.Layout_Vertical)
			{
				//Aggiungo gli handler per la tastiera polizza
				Button btnnum_0 = FindViewById<Button>(IxteNia.Resource.Id.num_0);
				Button btnnum_1 = FindViewById<Button>(IxteNia.Resource.Id.num_1);
				Button btnnum_2 = FindViewById<Button>(IxteNia.Resource.Id.num_2);
				Button btnnum_3 = FindViewById<Button>(IxteNia.Resource.Id.num_3);
				Button btnnum_4 = FindViewById<Button>(IxteNia.Resource.Id.num_4);
				Button btnnum_5 = FindViewById<Button>(IxteNia.Resource.Id.num_5);
				Button btnnum_6 = FindViewById<Button>(IxteNia.Resource.Id.num_6);
				Button btnnum_7 = FindViewById<Button>(IxteNia.Resource.Id.num_7);
				Button btnnum_8 = FindViewById<Button>(IxteNia.Resource.Id.num_8);
				Button btnnum_9 = FindViewById<Button>(IxteNia.Resource.Id.num_9);
				Button btnnum_v = FindViewById<Button>(IxteNia.Resource.Id.num_virgola);
				Button btnnum_punto = FindViewById<Button>(IxteNia.Resource.Id.num_point);

                // Each key passes its own trimmed label, so the inserted character is whatever the
                // layout shows on the button.
                btnnum_0.Click += delegate
                {
                    Key_Edit(btnnum_0.Text.Trim());
                };
                btnnum_1.Click += delegate
                {
                    Key_Edit(btnnum_1.Text.Trim());
                };
                btnnum_2.Click += delegate
                {
                    Key_Edit(btnnum_2.Text.Trim());
                };
                btnnum_3.Click += delegate
                {
                    Key_Edit(btnnum_3.Text.Trim());
                };
                btnnum_4.Click += delegate
                {
                    Key_Edit(btnnum_4.Text.Trim());
                };
                btnnum_5.Click += delegate
                {
                    Key_Edit(btnnum_5.Text.Trim());
                };
                btnnum_6.Click += delegate
                {
                    Key_Edit(btnnum_6.Text.Trim());
                };
                btnnum_7.Click += delegate
                {
                    Key_Edit(btnnum_7.Text.Trim());
                };
                btnnum_8.Click += delegate
                {
                    Key_Edit(btnnum_8.Text.Trim());
                };
                btnnum_9.Click += delegate
                {
                    Key_Edit(btnnum_9.Text.Trim());
                };
                btnnum_v.Click += delegate
                {
                    Key_Edit(btnnum_v.Text.Trim());
                };

                // This key puts "0" in the target and selects all of it, so the next digit
                // replaces the zero through the replace-all branch of Key_Edit. If a keypad dialog
                // is open its memo field is kept in step.
                btnnum_punto.Click += delegate
                {
                    if (myEdit != null)
                    {
                        myEdit.Text = "0";
                        myEdit.SelectAll();
                    }
                    if (text_entry_tastiera != null)
                    {
                        text_entry_tastiera.FindViewById<EditText>(Resource.Id.edtTextoMemo).Text = myEdit.Text;
                    }
                };
            }

            // Each panel's three checkboxes act as one choice. A click forces the clicked box on
            // and the other two off, so clicking a box that is already checked leaves it checked
            // rather than clearing it.
            chkContante = FindViewById<CheckBox>(IxteNia.Resource.Id.chkContante1);
            chkAssegno = FindViewById<CheckBox>(IxteNia.Resource.Id.chkAssegno1);
            chkTitolo = FindViewById<CheckBox>(IxteNia.Resource.Id.chkTitolo1);
            chkContante.Click += delegate
			{
				chkContante.Checked = true;
				chkAssegno.Checked = false;
				chkTitolo.Checked = false;
			};
			chkAssegno.Click += delegate
			{
				chkContante.Checked = false;
				chkAssegno.Checked = true;
				chkTitolo.Checked = false;
			};
			chkTitolo.Click += delegate
			{
				chkContante.Checked = false;
				chkAssegno.Checked = false;
				chkTitolo.Checked = true;
			};

			// Same single-choice behaviour for the second payment panel.
			chkContante2 = FindViewById<CheckBox>(IxteNia.Resource.Id.chkContante2);
			chkAssegno2 = FindViewById<CheckBox>(IxteNia.Resource.Id.chkAssegno2);
			chkTitolo2 = FindViewById<CheckBox>(IxteNia.Resource.Id.chkTitolo2);
			chkContante2.Click += delegate
			{
				chkContante2.Checked = true;
				chkAssegno2.Checked = false;
				chkTitolo2.Checked = false;
			};
			chkAssegno2.Click += delegate
			{
				chkContante2.Checked = false;
				chkAssegno2.Checked = true;
				chkTitolo2.Checked = false;
			};
			chkTitolo2.Click += delegate
			{
				chkContante2.Checked = false;
				chkAssegno2.Checked = false;
				chkTitolo2.Checked = true;
			};

			// Same single-choice behaviour for the third payment panel.
			chkContante3 = FindViewById<CheckBox>(IxteNia.Resource.Id.chkContante3);
			chkAssegno3 = FindViewById<CheckBox>(IxteNia.Resource.Id.chkAssegno3);
			chkTitolo3 = FindViewById<CheckBox>(IxteNia.Resource.Id.chkTitolo3);
			chkContante3.Click += delegate
			{
				chkContante3.Checked = true;
				chkAssegno3.Checked = false;
				chkTitolo3.Checked = false;
			};
			chkAssegno3.Click += delegate
			{
				chkContante3.Checked = false;
				chkAssegno3.Checked = true;
				chkTitolo3.Checked = false;
			};
			chkTitolo3.Click += delegate
			{
				chkContante3.Checked = false;
				chkAssegno3.Checked = false;
				chkTitolo3.Checked = true;
			};

            // Tapping an amount field opens the keypad dialog rather than editing in place. The
            // value is copied back only when the dialog is confirmed.
            edtIncassoPartita = FindViewById<EditText>(Resource.Id.edtIncassoPartita);
			edtIncassoPartita2 = FindViewById<EditText>(Resource.Id.edtIncassoPartita2);
			edtIncassoPartita.Click += delegate
			{
                quale_edt = 1;
				qta = 0;
				try
				{
					qta = Convert.ToDouble(edtIncassoPartita.Text);
				}
				catch
				{
				}
				ShowNumericKeboard();

			};
			edtIncassoPartita2.Click += delegate
			{
                quale_edt = 2;
                qta = 0;
				try
				{
					qta = Convert.ToDouble(edtIncassoPartita2.Text);
				}
				catch
				{
				}
				ShowNumericKeboard();

			};

			// Codes 4 to 6 send the keypad result to the abbuono fields of panels 1 to 3.
			edtAAbbuono.Click += delegate
			{
                quale_edt = 4;
                qta = 0;
				try
				{
					qta = Convert.ToDouble(edtAAbbuono.Text);
				}
				catch
				{
				}
				ShowNumericKeboard();

			};
			edtAAbbuono2.Click += delegate
			{
                quale_edt = 5;
                qta = 0;
				try
				{
					qta = Convert.ToDouble(edtAAbbuono2.Text);
				}
				catch
				{
				}
				ShowNumericKeboard();

			};
			edtAAbbuono3.Click += delegate
			{
                quale_edt = 6;
                qta = 0;
				try
				{
					qta = Convert.ToDouble(edtAAbbuono3.Text);
				}
				catch
				{
				}
				ShowNumericKeboard();

			};

			// Cheque number, ABI and CAB fields open no dialog. A tap only makes the field the
			// target of the keypad built into the horizontal layout.
			edtAssegnoPartita2.Click += delegate
			{
				Setta_Edit(edtAssegnoPartita2);
			};
			edtAbiPartita2.Click += delegate
			{
				Setta_Edit(edtAbiPartita2);
			};
			edtCabPartita2.Click += delegate
			{
				Setta_Edit(edtCabPartita2);
			};

			// The third amount field is looked up here, just before its handler is attached, and
			// uses code 3.
			edtIncassoPartita3 = FindViewById<EditText>(Resource.Id.edtIncassoPartita3);
			edtIncassoPartita3.Click += delegate
			{
                quale_edt = 3;
                qta = 0;
				try
				{
					qta = Convert.ToDouble(edtIncassoPartita3.Text);
				}
				catch
				{
				}
				ShowNumericKeboard();
			};

			edtAssegnoPartita3.Click += delegate
			{
				Setta_Edit(edtAssegnoPartita3);
			};
			edtAbiPartita3.Click += delegate
			{
				Setta_Edit(edtAbiPartita3);
			};
			edtCabPartita3.Click += delegate
			{
				Setta_Edit(edtCabPartita3);
			};

			// Reset is run twice in OnCreate. Each run fills the panels again from
			// Cl_Ordine.mypart and attaches another copy of its toggle and date-button handlers.
			Reset();

			// The button with ID btnUndoRow closes the screen and writes nothing. The button with
			// ID btnOk below runs the full save in IncassLaPartita.
			Button btnOk = FindViewById<Button>(Resource.Id.btnUndoRow);
			btnOk.Click += delegate
			{
				Finish();
			};

			Button btnCancel = FindViewById<Button>(Resource.Id.btnOk);
			btnCancel.Click += delegate
			{
				IncassLaPartita();
			};

			Reset();

			// Until another field is tapped, the keypad in the horizontal layout edits the first
			// amount field.
			Setta_Edit(edtIncassoPartita);


			// The floating buttons exist only in the vertical layout and are wired only when
			// TentataVendita is also on. Their confirm action can take a shorter path than
			// IncassLaPartita.
			if (GestioneApplicazione.Cl_Applicazione.Layout_Vertical && GestioneApplicazione.Cl_Applicazione.TentataVendita)
			{
				Clans.Fab.FloatingActionButton btnChiudiScadenzario = FindViewById<Clans.Fab.FloatingActionButton>(Resource.Id.fab_item1);
				btnChiudiScadenzario.Click += delegate
				{
					Finish();
				};
				Clans.Fab.FloatingActionButton btnConferma = FindViewById<Clans.Fab.FloatingActionButton>(Resource.Id.fab_item2);
				btnConferma.Click += delegate
				{
					if (GestioneApplicazione.Cl_Applicazione.TentataVendita)
					{
						// The short path is taken when either group matches. The first group is a
						// DDT or SCO document together with one of three flags or a company name
						// containing one of two listed strings. The second group is either
						// interface flag or a DDTVAL, FATT or DIFF document.
						if ((GestioneApplicazione.Cl_Applicazione.Obj_vendita.MyDoc.Tpdoc == Tipo_Doc.DDT || GestioneApplicazione.Cl_Applicazione.Obj_vendita.MyDoc.Tpdoc == Tipo_Doc.SCO) && (GestioneApplicazione.Cl_Applicazione.VELLAVIA == true || GestioneApplicazione.Cl_Applicazione.REGGIANA == true || GestioneApplicazione.Cl_Applicazione.Briravan == true || GestioneApplicazione.Cl_Applicazione.Societa.ToUpper().IndexOf("RUGIADA") >= 0 || GestioneApplicazione.Cl_Applicazione.Societa.ToUpper().IndexOf("ZALMETOR") >= 0) || (GestioneApplicazione.Cl_Applicazione.InterfacciaM2 || GestioneApplicazione.Cl_Applicazione.Interfaccia_Maestrale || GestioneApplicazione.Cl_Applicazione.Obj_vendita.MyDoc.Tpdoc == Tipo_Doc.DDTVAL || GestioneApplicazione.Cl_Applicazione.Obj_vendita.MyDoc.Tpdoc == Tipo_Doc.FATT || GestioneApplicazione.Cl_Applicazione.Obj_vendita.MyDoc.Tpdoc == Tipo_Doc.DIFF))
						{
							// With incassodoc set, only the first panel is stored, into
							// Cl_Ordine's own fields, and the screen closes without
							// IncassLaPartita. The partita itself is not updated.
							if (Cl_Ordine.incassodoc)
							{
								//Incasso contante
								try
								{ 
									Cl_Ordine.Incasso = Convert.ToDouble(FindViewById<EditText>(IxteNia.Resource.Id.edtIncassoPartita).Text);
									// The amount is capped at what is due. For example, 120
									// entered against 100 due is stored as 100.
									if (Cl_Ordine.Incasso > Cl_Ordine.mypart.DaIncassare)
									{
										Cl_Ordine.Incasso = Cl_Ordine.mypart.DaIncassare;
									}
									Cl_Ordine.Tipo_Incasso = "C";
									// If the date on the button does not parse, control jumps to
									// the outer catch and Finish is skipped, so the screen stays
									// open with nothing reported.
									Cl_Ordine.ScadAssegno = Convert.ToDateTime(FindViewById<Button>(IxteNia.Resource.Id.btnDialogAssegno1).Text);

									// Cash leaves the cheque number and ABI empty. The type stays
									// "C" unless TALBELIO picks another below.
									Cl_Ordine.NumAssegno = "";
									Cl_Ordine.AbiAssegno = "";
									Cl_Ordine.AbiAssegno = "";

									// Only under TALBELIO does the first panel's checkbox choose
									// "A" or "T" and copy the cheque number, ABI and CAB.
									if (GestioneApplicazione.Cl_Applicazione.TALBELIO)
									{
										if (FindViewById<CheckBox>(IxteNia.Resource.Id.chkAssegno1).Checked)
										{
											Cl_Ordine.Tipo_Incasso = "A";
											try
											{
												// Any exception from this lookup or parse is
												// swallowed, so ScadAssegno keeps the date read from
												// the button above.
												Cl_Ordine.ScadAssegno = Convert.ToDateTime(FindViewById<EditText>(IxteNia.Resource.Id.btnDialogAssegno1).Text);
											}
											catch
											{
											}
											Cl_Ordine.NumAssegno = FindViewById<EditText>(IxteNia.Resource.Id.edtAssegnoPartita).Text;
											Cl_Ordine.AbiAssegno = FindViewById<EditText>(IxteNia.Resource.Id.edtAbiPartita).Text;
											Cl_Ordine.CabAssegno = FindViewById<EditText>(IxteNia.Resource.Id.edtCabPartita).Text;
										}
										else if (FindViewById<CheckBox>(IxteNia.Resource.Id.chkTitolo1).Checked)
										{
											Cl_Ordine.Tipo_Incasso = "T";
											try
											{
												Cl_Ordine.ScadAssegno = Convert.ToDateTime(FindViewById<EditText>(IxteNia.Resource.Id.btnDialogAssegno1).Text);
											}
											catch
											{
											}
											Cl_Ordine.NumAssegno = FindViewById<EditText>(IxteNia.Resource.Id.edtAssegnoPartita).Text;
											Cl_Ordine.AbiAssegno = FindViewById<EditText>(IxteNia.Resource.Id.edtAbiPartita).Text;
											Cl_Ordine.CabAssegno = FindViewById<EditText>(IxteNia.Resource.Id.edtCabPartita).Text;
										}
									}

									Finish();

								}
								catch
								{
								}
							}
							else
							{
								// Without incassodoc, the floating confirm does the same full save
								// as the btnOk button.
								IncassLaPartita();
							}
						}
						else
						{
							IncassLaPartita();

						}

					}
					else
					{
						IncassLaPartita();
					}
				};
			}
		}

		/// <summary>
		/// Reads all three panels into Cl_Ordine.mypart, adjusts each payment type to its date, and
		/// checks cheque number, ABI and CAB for non-cash payments. It then checks the total
		/// against the amount due and runs Cl_Ordine.Incassa_Partita. Any failed check shows an
		/// alert and returns without closing, and the fields already copied into mypart stay
		/// changed.
		/// </summary>
		private void IncassLaPartita()
		{
			// Views are looked up again, so this method does not depend on the fields set in
			// OnCreate for panel 1.
			edtIncassoPartita = FindViewById<EditText>(Resource.Id.edtIncassoPartita);
			edtAbiPartita = FindViewById<EditText>(IxteNia.Resource.Id.edtAbiPartita);
			edtCabPartita = FindViewById<EditText>(IxteNia.Resource.Id.edtCabPartita);

			chkContante = FindViewById<CheckBox>(Resource.Id.chkContante1);
			chkAssegno = FindViewById<CheckBox>(Resource.Id.chkAssegno1);
			chkTitolo = FindViewById<CheckBox>(Resource.Id.chkTitolo1);

			edtAssegnoPartita = FindViewById<EditText>(IxteNia.Resource.Id.edtAssegnoPartita);
			Button btnEdtData11 = FindViewById<Button>(IxteNia.Resource.Id.btnDialogAssegno1);

			edtAAbbuono = FindViewById<EditText>(Resource.Id.edtAAbbuono);
			edtAAbbuono2 = FindViewById<EditText>(Resource.Id.edtAAbbuono2);
			edtAAbbuono3 = FindViewById<EditText>(Resource.Id.edtAAbbuono3);

			// Zeroed first, so a first amount that does not parse is saved as 0 rather than
			// keeping an old value.
			Cl_Ordine.mypart.Incasso = 0;
			// In salda mode every abbuono is forced to 0 before parsing, so an abbuono entered on
			// screen is discarded.
			if (Salda_Importo)
			{
				edtAAbbuono.Text = "0";
				edtAAbbuono2.Text = "0";
				edtAAbbuono3.Text = "0";
			}
            try
			{
				// Both values share one try. If the amount does not parse, the abbuono line never
				// runs and Abbuono keeps its earlier value.
				Cl_Ordine.mypart.Incasso = Convert.ToDouble(edtIncassoPartita.Text);
				Cl_Ordine.mypart.Abbuono = Convert.ToDouble(edtAAbbuono.Text);
			}
			catch
			{
			}

			// The payment type is corrected from the date on the date button. A cheque dated after
			// today becomes a title, and a title dated today or earlier becomes a cheque. For
			// example, if today is the 10th, a cheque dated the 15th is switched to title. A date
			// that does not parse leaves the boxes as they are.
			try
			{
				if (chkTitolo.Checked || chkAssegno.Checked)
				{
					if (Convert.ToDateTime(btnEdtData11.Text) > DateTime.Today)
					{
						chkTitolo.Checked = true;
						chkAssegno.Checked = false;
						chkAssegno.Checked = false;
					}
					else if (Convert.ToDateTime(btnEdtData11.Text) <= DateTime.Today && chkTitolo.Checked)
					{
						chkTitolo.Checked = false;
						chkAssegno.Checked = true;
						chkContante.Checked = false;
					}
				}
			}
			catch
			{
			}
			// Same date-based correction for the second panel, using its own date button.
			Button btnEdtData12 = FindViewById<Button>(IxteNia.Resource.Id.btnDialogAssegno2);
			try
			{
				if (chkTitolo2.Checked || chkAssegno2.Checked)
				{
					if (Convert.ToDateTime(btnEdtData12.Text) > DateTime.Today)
					{
						chkTitolo2.Checked = true;
						chkAssegno2.Checked = false;
						chkAssegno2.Checked = false;
					}
					else if (Convert.ToDateTime(btnEdtData12.Text) <= DateTime.Today && chkTitolo2.Checked)
					{
						chkTitolo2.Checked = false;
						chkAssegno2.Checked = true;
						chkContante2.Checked = false;
					}
				}
			}
			catch
			{
			}
			// Same date-based correction for the third panel.
			Button btnEdtData13 = FindViewById<Button>(IxteNia.Resource.Id.btnDialogAssegno3);
			try
			{
				if (chkTitolo3.Checked || chkAssegno3.Checked)
				{
					if (Convert.ToDateTime(btnEdtData13.Text) > DateTime.Today)
					{
						chkTitolo3.Checked = true;
						chkAssegno3.Checked = false;
						chkAssegno3.Checked = false;
					}
					else if (Convert.ToDateTime(btnEdtData13.Text) <= DateTime.Today && chkTitolo3.Checked)
					{
						chkTitolo3.Checked = false;
						chkAssegno3.Checked = true;
						chkContante3.Checked = false;
					}
				}
			}
			catch
			{
			}

			// A second pass on panel 1 uses the date stored in mypart by the date picker rather
			// than the button text. Any non-cash choice with a future stored date becomes title,
			// and a title with a stored date today or earlier becomes cheque.
			try
			{
				if (!chkContante.Checked && Convert.ToDateTime(Cl_Ordine.mypart.DataAssegno) > DateTime.Today)
				{
					chkTitolo.Checked = true;
					chkAssegno.Checked = false;
					chkAssegno.Checked = false;
				}
				else if (Convert.ToDateTime(Cl_Ordine.mypart.DataAssegno) <= DateTime.Today && chkTitolo.Checked)
				{
					chkTitolo.Checked = false;
					chkAssegno.Checked = true;
					chkContante.Checked = false;
				}
			}
			catch
			{
			}

			// Cheque number, ABI and CAB are copied whatever the type, so a cash payment can still
			// carry old cheque details.
			Cl_Ordine.mypart.Abi = edtAbiPartita.Text;
			Cl_Ordine.mypart.Cab = edtCabPartita.Text;
			Cl_Ordine.mypart.NumeroAssegno = edtAssegnoPartita.Text;
			// The last checked box wins. If none is checked, Tipopagamento keeps its previous
			// value.
			if (chkContante.Checked)
			{
				Cl_Ordine.mypart.Tipopagamento = "C";
			}
			if (chkAssegno.Checked)
			{
				Cl_Ordine.mypart.Tipopagamento = "A";
			}
			if (chkTitolo.Checked)
			{
				Cl_Ordine.mypart.Tipopagamento = "T";
			}
			// Cash payments always record today's date. Cheque and title payments take the text of
			// the first date button instead.
			Cl_Ordine.mypart.DataAssegno = DateTime.Today.ToShortDateString();
			if (chkAssegno.Checked)
			{
				try
				{
					Cl_Ordine.mypart.DataAssegno = btnEdtData11.Text;
				}
				catch
				{
				}
			}
			if (chkTitolo.Checked)
			{
				try
				{
					Cl_Ordine.mypart.DataAssegno = btnEdtData11.Text;
				}
				catch
				{
				}
			}

			edtIncassoPartita2 = FindViewById<EditText>(Resource.Id.edtIncassoPartita2);
			edtAbiPartita2 = FindViewById<EditText>(IxteNia.Resource.Id.edtAbiPartita2);
			edtCabPartita2 = FindViewById<EditText>(IxteNia.Resource.Id.edtCabPartita2);

			chkContante2 = FindViewById<CheckBox>(Resource.Id.chkContante2);
			chkAssegno2 = FindViewById<CheckBox>(Resource.Id.chkAssegno2);
			chkTitolo2 = FindViewById<CheckBox>(Resource.Id.chkTitolo2);

			edtAssegnoPartita2 = FindViewById<EditText>(IxteNia.Resource.Id.edtAssegnoPartita2);

			// Panel 2 is read the same way. Its amount is zeroed first, and a parse failure on the
			// amount also leaves Abbuono2 untouched.
			Cl_Ordine.mypart.Incasso2 = 0;

			try
			{
				Cl_Ordine.mypart.Incasso2 = Convert.ToDouble(edtIncassoPartita2.Text);
				Cl_Ordine.mypart.Abbuono2 = Convert.ToDouble(edtAAbbuono2.Text);
			}
			catch
			{
			}

			Cl_Ordine.mypart.Abi2 = edtAbiPartita2.Text;
			Cl_Ordine.mypart.Cab2 = edtCabPartita2.Text;
			Cl_Ordine.mypart.NumeroAssegno2 = edtAssegnoPartita2.Text;

			// The second payment's type comes from its checkboxes, which the date-based correction
			// above may already have changed.
			if (chkContante2.Checked)
			{
				Cl_Ordine.mypart.Tipopagamento2 = "C";
			}
			if (chkAssegno2.Checked)
			{
				Cl_Ordine.mypart.Tipopagamento2 = "A";
			}
			if (chkTitolo2.Checked)
			{
				Cl_Ordine.mypart.Tipopagamento2 = "T";
			}
			// Cash payments record today's date; cheque and title payments take the second date
			// button.
			Cl_Ordine.mypart.DataAssegno2 = DateTime.Today.ToShortDateString();
			if (chkAssegno2.Checked)
			{
				try
				{
					Cl_Ordine.mypart.DataAssegno2 = btnEdtData12.Text;
				}
				catch
				{
				}
			}
			if (chkTitolo2.Checked)
			{
				try
				{
					Cl_Ordine.mypart.DataAssegno2 = btnEdtData12.Text;
				}
				catch
				{
				}
			}

			edtIncassoPartita3 = FindViewById<EditText>(Resource.Id.edtIncassoPartita3);
			edtAbiPartita3 = FindViewById<EditText>(IxteNia.Resource.Id.edtAbiPartita3);
			edtCabPartita3 = FindViewById<EditText>(IxteNia.Resource.Id.edtCabPartita3);

			chkContante3 = FindViewById<CheckBox>(Resource.Id.chkContante3);
			chkAssegno3 = FindViewById<CheckBox>(Resource.Id.chkAssegno3);
			chkTitolo3 = FindViewById<CheckBox>(Resource.Id.chkTitolo3);

			edtAssegnoPartita3 = FindViewById<EditText>(IxteNia.Resource.Id.edtAssegnoPartita3);

			// Panel 3 follows the same rules, using its own fields and the third date button.
			Cl_Ordine.mypart.Incasso3 = 0;

			try
			{
				Cl_Ordine.mypart.Incasso3 = Convert.ToDouble(edtIncassoPartita3.Text);
				Cl_Ordine.mypart.Abbuono3 = Convert.ToDouble(edtAAbbuono3.Text);
			}
			catch
			{
			}

			Cl_Ordine.mypart.Abi3 = edtAbiPartita3.Text;
			Cl_Ordine.mypart.Cab3 = edtCabPartita3.Text;
			Cl_Ordine.mypart.NumeroAssegno3 = edtAssegnoPartita3.Text;
			if (chkContante3.Checked)
			{
				Cl_Ordine.mypart.Tipopagamento3 = "C";
			}
			if (chkAssegno3.Checked)
			{
				Cl_Ordine.mypart.Tipopagamento3 = "A";
			}
			if (chkTitolo3.Checked)
			{
				Cl_Ordine.mypart.Tipopagamento3 = "T";
			}
			// Cash payments record today's date; cheque and title payments take the third date
			// button.
			Cl_Ordine.mypart.DataAssegno3 = DateTime.Today.ToShortDateString();
			if (chkAssegno3.Checked)
			{
				try
				{
					Cl_Ordine.mypart.DataAssegno3 = btnEdtData13.Text;
				}
				catch
				{
				}
			}
			if (chkTitolo3.Checked)
			{
				try
				{
					Cl_Ordine.mypart.DataAssegno3 = btnEdtData13.Text;
				}
				catch
				{
				}
			}


			// Checks run in a fixed order: cheque numbers for payments 1 to 3, then ABI, then CAB.
			// Only the first failure is shown, with alert IDs 400 to 408. A payment with amount 0
			// or type "C" is never checked.
			if (Cl_Ordine.mypart.Incasso > 0 && Cl_Ordine.mypart.Tipopagamento != "C" && Cl_Ordine.mypart.NumeroAssegno.Trim() == "")
			{
				ShowDialog(400);
				return;
			}
			if (Cl_Ordine.mypart.Incasso2 > 0 && Cl_Ordine.mypart.Tipopagamento2 != "C" && Cl_Ordine.mypart.NumeroAssegno2.Trim() == "")
			{
				ShowDialog(401);
				return;
			}
			if (Cl_Ordine.mypart.Incasso3 > 0 && Cl_Ordine.mypart.Tipopagamento3 != "C" && Cl_Ordine.mypart.NumeroAssegno3.Trim() == "")
			{
				ShowDialog(402);
				return;
			}
			// ABI and CAB are not required under TALBELIO or ALGIDA; the cheque number is still
			// required.
			if (Cl_Ordine.mypart.Incasso > 0 && Cl_Ordine.mypart.Tipopagamento != "C" && Cl_Ordine.mypart.Abi.Trim() == "" && !GestioneApplicazione.Cl_Applicazione.TALBELIO && !GestioneApplicazione.Cl_Applicazione.ALGIDA)
			{
				ShowDialog(403);
				return;
			}
			if (Cl_Ordine.mypart.Incasso2 > 0 && Cl_Ordine.mypart.Tipopagamento2 != "C" && Cl_Ordine.mypart.Abi2.Trim() == "" && !GestioneApplicazione.Cl_Applicazione.TALBELIO && !GestioneApplicazione.Cl_Applicazione.ALGIDA)
			{
				ShowDialog(404);
				return;
			}
			if (Cl_Ordine.mypart.Incasso3 > 0 && Cl_Ordine.mypart.Tipopagamento3 != "C" && Cl_Ordine.mypart.Abi3.Trim() == "" && !GestioneApplicazione.Cl_Applicazione.TALBELIO && !GestioneApplicazione.Cl_Applicazione.ALGIDA)
			{
				ShowDialog(405);
				return;
			}
			if (Cl_Ordine.mypart.Incasso > 0 && Cl_Ordine.mypart.Tipopagamento != "C" && Cl_Ordine.mypart.Cab.Trim() == "" && !GestioneApplicazione.Cl_Applicazione.TALBELIO && !GestioneApplicazione.Cl_Applicazione.ALGIDA)
			{
				ShowDialog(406);
				return;
			}
			if (Cl_Ordine.mypart.Incasso2 > 0 && Cl_Ordine.mypart.Tipopagamento2 != "C" && Cl_Ordine.mypart.Cab2.Trim() == "" && !GestioneApplicazione.Cl_Applicazione.TALBELIO && !GestioneApplicazione.Cl_Applicazione.ALGIDA)
			{
				ShowDialog(407);
				return;
			}
			if (Cl_Ordine.mypart.Incasso3 > 0 && Cl_Ordine.mypart.Tipopagamento3 != "C" && Cl_Ordine.mypart.Cab3.Trim() == "" && !GestioneApplicazione.Cl_Applicazione.TALBELIO && !GestioneApplicazione.Cl_Applicazione.ALGIDA)
			{
				ShowDialog(408);
				return;
			}

			// When the shared partite list is missing, the method creates Scadenzario if needed
			// and creates an empty shared list. It then has the database fill Scadenzario's own
			// collection for the client's partite code. That fill goes into Scadenzario, not into
			// the new empty list.
			if (GestioneApplicazione.Cl_Ordine.myCollectionpartite == null)
			{
				if (GestioneApplicazione.Cl_Applicazione.Scadenzario == null)
				{
					GestioneApplicazione.Cl_Applicazione.Scadenzario = new Elenco_Partite();
				}
				GestioneApplicazione.Cl_Ordine.myCollectionpartite = new List<DefinizioneTipi.Item_Partita>();
				MyDatabase.LeggiPartite(GestioneApplicazione.Cl_Cliente.CodicePartite, (GestioneApplicazione.Cl_Applicazione.Scadenzario as Elenco_Partite).myCollectionpartite, "0");
			}

			// The total is the sum of the three payments. For example, 50 + 30 + 20 gives 100.
			Cl_Ordine.mypart.TotaleIncassato = Cl_Ordine.mypart.Incasso + Cl_Ordine.mypart.Incasso2 + Cl_Ordine.mypart.Incasso3;
			Cl_Ordine.mypart.giorniritardo = Cl_Ordine.mypart.giorniritardo;
			if (Salda_Importo == false)
			{
				// Both sides are rounded to two decimals by formatting and parsing again in the
				// same culture. With 100 due, 100.004 passes and 100.01 is refused. With a
				// negative amount due, such as -50, a total below it such as -60 is refused. When
				// the amount due is 0 no total is refused.
				if ((Convert.ToDouble(string.Format("{0:0.00}", Cl_Ordine.mypart.TotaleIncassato)) > Convert.ToDouble(string.Format("{0:0.00}", Cl_Ordine.mypart.DaIncassare))) && Cl_Ordine.mypart.DaIncassare > 0 || ((Cl_Ordine.mypart.TotaleIncassato < Cl_Ordine.mypart.DaIncassare) && Cl_Ordine.mypart.DaIncassare < 0))
				{
					ShowDialog(409);
					return;
				}
			}
			// Set before Incassa_Partita runs, so that call can see the save comes from this
			// screen.
			Cl_Ordine.No_Activity_part = true;
			Cl_Ordine.Incassa_Partita();
			// Totals are recalculated only when a Scadenzario exists, which the block above
			// guarantees if the partite list was missing.
			if (GestioneApplicazione.Cl_Applicazione.Scadenzario != null)
			{
				(GestioneApplicazione.Cl_Applicazione.Scadenzario as Elenco_Partite).Calcola_Totali();
			}
			Finish();
		}


		/// <summary>
		/// Shows the stored first cheque date on its button. It falls back to today when the stored
		/// value is MinValue or does not parse, which includes a null or empty string.
		/// </summary>
		private void UpdateDisplay()
		{
			Button btnAssegno1 = FindViewById<Button>(IxteNia.Resource.Id.btnDialogAssegno1);
			try
			{
				if (Convert.ToDateTime(Cl_Ordine.mypart.DataAssegno) == DateTime.MinValue)
				{
					btnAssegno1.Text = DateTime.Today.ToShortDateString();
				}
				else
				{
					btnAssegno1.Text = Cl_Ordine.mypart.DataAssegno;
				}
			}
			catch
			{
				btnAssegno1.Text = DateTime.Today.ToShortDateString();
			}
		}

		/// <summary>
		/// Same display rule for the second cheque date.
		/// </summary>
		private void UpdateDisplay2()
		{
			Button btnAssegno2 = FindViewById<Button>(IxteNia.Resource.Id.btnDialogAssegno2);
			try
			{
				if (Convert.ToDateTime(Cl_Ordine.mypart.DataAssegno2) == DateTime.MinValue)
				{
					btnAssegno2.Text = DateTime.Today.ToShortDateString();
				}
				else
				{
					btnAssegno2.Text = Cl_Ordine.mypart.DataAssegno2;
				}
			}
			catch
			{
				btnAssegno2.Text = DateTime.Today.ToShortDateString();
			}
		}

		/// <summary>
		/// Same display rule for the third cheque date.
		/// </summary>
		private void UpdateDisplay3()
		{
			Button btnAssegno3 = FindViewById<Button>(IxteNia.Resource.Id.btnDialogAssegno3);
			try
			{
				if (Convert.ToDateTime(Cl_Ordine.mypart.DataAssegno3) == DateTime.MinValue)
				{
					btnAssegno3.Text = DateTime.Today.ToShortDateString();
				}
				else
				{
					btnAssegno3.Text = Cl_Ordine.mypart.DataAssegno3;
				}
			}
			catch
			{
				btnAssegno3.Text = DateTime.Today.ToShortDateString();
			}
		}

		/// <summary>
		/// The chosen date is stored as a short date string in the current culture. IncassLaPartita
		/// and OnCreateDialog parse that string back, so both must run under the same culture.
		/// </summary>
		private void OnDateSet(object sender, DatePickerDialog.DateSetEventArgs e)
		{
			if (Cl_Ordine.mypart != null)
			{
				Cl_Ordine.mypart.DataAssegno = e.Date.ToShortDateString();
			}
			UpdateDisplay();
		}

		/// <summary>
		/// Stores the second picker's date the same way and refreshes its button.
		/// </summary>
		private void OnDateSet2(object sender, DatePickerDialog.DateSetEventArgs e)
		{
			if (Cl_Ordine.mypart != null)
			{
				Cl_Ordine.mypart.DataAssegno2 = e.Date.ToShortDateString();
			}
			UpdateDisplay2();
		}

		/// <summary>
		/// Stores the third picker's date the same way and refreshes its button.
		/// </summary>
		private void OnDateSet3(object sender, DatePickerDialog.DateSetEventArgs e)
		{
			if (Cl_Ordine.mypart != null)
			{
				Cl_Ordine.mypart.DataAssegno3 = e.Date.ToShortDateString();
			}
			UpdateDisplay3();
		}


		/// <summary>
		/// Shows only panel 1 and highlights its toggle, then fills every panel from
		/// Cl_Ordine.mypart. The three toggles act as tabs over the panels. Every call attaches a
		/// further set of click handlers.
		/// </summary>
		public void Reset()
		{
			LinearLayout pnlincasso1 = FindViewById<LinearLayout>(Resource.Id.pnlIncasso1);
			LinearLayout pnlincasso2 = FindViewById<LinearLayout>(Resource.Id.pnlIncasso2);
			LinearLayout pnlincasso3 = FindViewById<LinearLayout>(Resource.Id.pnlIncasso3);

			ToggleButton btnPagamento1 = FindViewById<ToggleButton>(Resource.Id.btnIncasso1);
			ToggleButton btnPagamento2 = FindViewById<ToggleButton>(Resource.Id.btnIncasso2);
			ToggleButton btnPagamento3 = FindViewById<ToggleButton>(Resource.Id.btnIncasso3);

			// Invisible keeps the hidden panels' space in the layout, unlike Gone.
			pnlincasso2.Visibility = ViewStates.Invisible;
			pnlincasso3.Visibility = ViewStates.Invisible;
			pnlincasso1.Visibility = ViewStates.Visible;

			btnPagamento1.Visibility = ViewStates.Visible;
			btnPagamento2.Visibility = ViewStates.Visible;
			btnPagamento3.Visibility = ViewStates.Visible;

            // In salda mode the toggles are hidden, so only the first panel can be reached.
            if (Salda_Importo)
            {
                btnPagamento1.Visibility = ViewStates.Invisible;
                btnPagamento2.Visibility = ViewStates.Invisible;
                btnPagamento3.Visibility = ViewStates.Invisible;
            }

			// The selected tab is drawn with white text on a dark fill, and the other tabs with
			// black text on a transparent background.
			btnPagamento1.SetTextColor(Android.Graphics.Color.White);
			btnPagamento1.SetBackgroundColor(Android.Graphics.Color.ParseColor("#2A3748"));
			btnPagamento2.SetTextColor(Android.Graphics.Color.Black);
			btnPagamento2.SetBackgroundColor(Android.Graphics.Color.Transparent);
			btnPagamento3.SetTextColor(Android.Graphics.Color.Black);
			btnPagamento3.SetBackgroundColor(Android.Graphics.Color.Transparent);

            pnlincasso1.SetPadding(0, 0, 0, 0);
            pnlincasso2.SetPadding(0, 0, 0, 0);
            pnlincasso3.SetPadding(0, 0, 0, 0);
            // Each tab click unchecks the other two toggles, shows only its own panel, and moves
            // the highlight colours to itself.
            btnPagamento1.Click += delegate
			{
                btnPagamento2.Checked = false;
				btnPagamento3.Checked = false;
				pnlincasso1.Visibility = ViewStates.Visible;
				pnlincasso2.Visibility = ViewStates.Invisible;
				pnlincasso3.Visibility = ViewStates.Invisible;
				pnlincasso1.SetPadding(0, 0, 0, 0);
				pnlincasso2.SetPadding(0, 0, 0, 0);
				pnlincasso2.SetPadding(0, 0, 0, 0);

				btnPagamento1.SetTextColor(Android.Graphics.Color.White);
				btnPagamento1.SetBackgroundColor(Android.Graphics.Color.ParseColor("#2A3748"));
				btnPagamento2.SetTextColor(Android.Graphics.Color.Black);
				btnPagamento2.SetBackgroundColor(Android.Graphics.Color.Transparent);
				btnPagamento3.SetTextColor(Android.Graphics.Color.Black);
				btnPagamento3.SetBackgroundColor(Android.Graphics.Color.Transparent);
			};
			btnPagamento2.Click += delegate
			{
                btnPagamento1.Checked = false;
				btnPagamento3.Checked = false;
				pnlincasso2.Visibility = ViewStates.Visible;
				pnlincasso1.Visibility = ViewStates.Invisible;
				pnlincasso3.Visibility = ViewStates.Invisible;
				pnlincasso1.SetPadding(0, 0, 0, 0);
				pnlincasso2.SetPadding(0, 0, 0, 0);

				btnPagamento1.SetTextColor(Android.Graphics.Color.Black);
				btnPagamento1.SetBackgroundColor(Android.Graphics.Color.Transparent);
				btnPagamento2.SetTextColor(Android.Graphics.Color.White);
				btnPagamento2.SetBackgroundColor(Android.Graphics.Color.ParseColor("#2A3748"));
				btnPagamento3.SetTextColor(Android.Graphics.Color.Black);
				btnPagamento3.SetBackgroundColor(Android.Graphics.Color.Transparent);
			};
			btnPagamento3.Click += delegate
			{
                btnPagamento1.Checked = false;
				btnPagamento2.Checked = false;
				pnlincasso3.Visibility = ViewStates.Visible;
				pnlincasso1.Visibility = ViewStates.Invisible;
				pnlincasso2.Visibility = ViewStates.Invisible;
				pnlincasso1.SetPadding(0, 0, 0, 0);
				pnlincasso2.SetPadding(0, 0, 0, 0);
				pnlincasso3.SetPadding(0, 0, 0, 0);

				btnPagamento1.SetTextColor(Android.Graphics.Color.Black);
				btnPagamento1.SetBackgroundColor(Android.Graphics.Color.Transparent);
				btnPagamento2.SetTextColor(Android.Graphics.Color.Black);
				btnPagamento2.SetBackgroundColor(Android.Graphics.Color.Transparent);
				btnPagamento3.SetTextColor(Android.Graphics.Color.White);
				btnPagamento3.SetBackgroundColor(Android.Graphics.Color.ParseColor("#2A3748"));
			};

			// When no partita is set, the fields keep their layout defaults, and the date buttons
			// and cheque fields get no handlers.
			if (Cl_Ordine.mypart != null)
			{
				EditText edtIncassoPartita = FindViewById<EditText>(Resource.Id.edtIncassoPartita);
				// Prefilled with the amount due, but replaced below by the stored amount or the
				// amount due.
				edtIncassoPartita.Text = string.Format("{0:0.00}", Cl_Ordine.mypart.DaIncassare);
				EditText edtIncassoPartita2 = FindViewById<EditText>(Resource.Id.edtIncassoPartita2);
				EditText edtIncassoPartita3 = FindViewById<EditText>(Resource.Id.edtIncassoPartita3);
				EditText edtAssegnoPartita = FindViewById<EditText>(IxteNia.Resource.Id.edtAssegnoPartita);
				EditText edtAbiPartita = FindViewById<EditText>(IxteNia.Resource.Id.edtAbiPartita);
				EditText edtCabPartita = FindViewById<EditText>(IxteNia.Resource.Id.edtCabPartita);
				CheckBox chkContante = FindViewById<CheckBox>(IxteNia.Resource.Id.chkContante1);
				CheckBox chkAssegno = FindViewById<CheckBox>(IxteNia.Resource.Id.chkAssegno1);
				CheckBox chkTitolo = FindViewById<CheckBox>(IxteNia.Resource.Id.chkTitolo1);
				EditText edtTotaleImporto = FindViewById<EditText>(Resource.Id.edtTotaleImporto);
				Button btnEdtData11 = FindViewById<Button>(IxteNia.Resource.Id.btnDialogAssegno1);
				Button btnEdtData12 = FindViewById<Button>(IxteNia.Resource.Id.btnDialogAssegno2);
				Button btnEdtData13 = FindViewById<Button>(IxteNia.Resource.Id.btnDialogAssegno3);
				EditText edtAssegnoPartita2 = FindViewById<EditText>(IxteNia.Resource.Id.edtAssegnoPartita2);
				EditText edtAbiPartita2 = FindViewById<EditText>(IxteNia.Resource.Id.edtAbiPartita2);
				EditText edtCabPartita2 = FindViewById<EditText>(IxteNia.Resource.Id.edtCabPartita2);
				CheckBox chkContante2 = FindViewById<CheckBox>(IxteNia.Resource.Id.chkContante2);
				CheckBox chkAssegno2 = FindViewById<CheckBox>(IxteNia.Resource.Id.chkAssegno2);
				CheckBox chkTitolo2 = FindViewById<CheckBox>(IxteNia.Resource.Id.chkTitolo2);
				EditText edtAssegnoPartita3 = FindViewById<EditText>(IxteNia.Resource.Id.edtAssegnoPartita3);
				EditText edtAbiPartita3 = FindViewById<EditText>(IxteNia.Resource.Id.edtAbiPartita3);
				EditText edtCabPartita3 = FindViewById<EditText>(IxteNia.Resource.Id.edtCabPartita3);
				CheckBox chkContante3 = FindViewById<CheckBox>(IxteNia.Resource.Id.chkContante3);
				CheckBox chkAssegno3 = FindViewById<CheckBox>(IxteNia.Resource.Id.chkAssegno3);
				CheckBox chkTitolo3 = FindViewById<CheckBox>(IxteNia.Resource.Id.chkTitolo3);
				EditText edtAAbbuono = FindViewById<EditText>(Resource.Id.edtAAbbuono);
				EditText edtAAbbuono2 = FindViewById<EditText>(Resource.Id.edtAAbbuono2);
				EditText edtAAbbuono3 = FindViewById<EditText>(Resource.Id.edtAAbbuono3);

				// Every date button starts at today, and the first two are then overwritten with
				// the stored dates.
				btnEdtData11.Text = DateTime.Today.ToShortDateString();
				btnEdtData12.Text = DateTime.Today.ToShortDateString();
				btnEdtData13.Text = DateTime.Today.ToShortDateString();

				// Each date button opens its managed dialog through OnCreateDialog. Android
				// creates each managed dialog once and reuses it, so the picker's starting date is
				// read only the first time.
				btnEdtData11.Click += delegate
				{
					ShowDialog(DATE_DIALOG_ID1);
				};

				btnEdtData12.Click += delegate
				{
					ShowDialog(DATE_DIALOG_ID2);
				};

				btnEdtData13.Click += delegate
				{
					ShowDialog(DATE_DIALOG_ID3);
				};

				UpdateDisplay();

				// In the horizontal layout, these taps pick which cheque field the built-in keypad
				// edits.
				edtAssegnoPartita.Click += delegate
				{
					Setta_Edit(edtAssegnoPartita);
				};
				edtAbiPartita.Click += delegate
				{
					Setta_Edit(edtAbiPartita);
				};
				edtCabPartita.Click += delegate
				{
					Setta_Edit(edtCabPartita);
				};


                #region "Pagamento 2"
				// A stored amount of 0 is replaced by the amount due. For example, 0 stored with
				// 150.5 due shows "150.50" in a dot-decimal culture.
				dainc = 0;
				dainc = Cl_Ordine.mypart.DaIncassare;

				edtIncassoPartita.Text = string.Format("{0:0.00}", Cl_Ordine.mypart.Incasso);
				if (Cl_Ordine.mypart.Incasso == 0)
				{//Se l'importo da riscuotere è 0 setto l'importo con l'importo fattura
					edtIncassoPartita.Text = string.Format("{0:0.00}", dainc);
				}



				edtAssegnoPartita.Text = Cl_Ordine.mypart.NumeroAssegno;
				edtAbiPartita.Text = Cl_Ordine.mypart.Abi;
				edtCabPartita.Text = Cl_Ordine.mypart.Cab;
				// Cash is the default. Only "A" or "T" switch the choice, and any other stored
				// type shows as cash.
				chkContante.Checked = true;
				chkAssegno.Checked = false;
				chkTitolo.Checked = false;

				if (Cl_Ordine.mypart.Tipopagamento == "A")
				{
					chkAssegno.Checked = true;
					chkContante.Checked = false;
					chkTitolo.Checked = false;
				}
				if (Cl_Ordine.mypart.Tipopagamento == "T")
				{
					chkAssegno.Checked = false;
					chkContante.Checked = false;
					chkTitolo.Checked = true;
				}
				// A stored date in the past is moved to today. Text that does not parse, including
				// an empty string, is left on the button as it is.
				btnEdtData11.Text = Cl_Ordine.mypart.DataAssegno;

				try
				{
					if (Convert.ToDateTime(btnEdtData11.Text) < DateTime.Today)
					{
						btnEdtData11.Text = DateTime.Today.ToShortDateString();
					}
				}
				catch
				{
				}
				// The abbuono fields show the stored values formatted to two decimals, replacing
				// the "0" set in OnCreate.
				edtAAbbuono.Text = string.Format("{0:0.00}", Cl_Ordine.mypart.Abbuono);
				edtAAbbuono2.Text = string.Format("{0:0.00}", Cl_Ordine.mypart.Abbuono2);
				edtAAbbuono3.Text = string.Format("{0:0.00}", Cl_Ordine.mypart.Abbuono3);
				edtIncassoPartita2.Text = string.Format("{0:0.00}", Cl_Ordine.mypart.Incasso2);
				edtAbiPartita2.Text = Cl_Ordine.mypart.Abi2;
				edtCabPartita2.Text = Cl_Ordine.mypart.Cab2;
				// Panel 2 is filled with the same defaults and type rules as panel 1.
				chkContante2.Checked = true;
				chkAssegno2.Checked = false;
				chkTitolo2.Checked = false;
				if (Cl_Ordine.mypart.Tipopagamento2 == "A")
				{
					chkAssegno2.Checked = true;
					chkContante2.Checked = false;
					chkTitolo2.Checked = false;
				}
				if (Cl_Ordine.mypart.Tipopagamento2 == "T")
				{
					chkAssegno2.Checked = false;
					chkContante2.Checked = false;
					chkTitolo2.Checked = true;
				}
				// Panel 2's stored date gets the same past-date rule.
				btnEdtData12.Text = Cl_Ordine.mypart.DataAssegno2;

				try
				{
					if (Convert.ToDateTime(btnEdtData12.Text) < DateTime.Today)
					{
						btnEdtData12.Text = DateTime.Today.ToShortDateString();
					}
				}
				catch
				{
				}
				edtAssegnoPartita2.Text = Cl_Ordine.mypart.NumeroAssegno2;
				#endregion

				#region "Pagamento 3"
				// Panel 3 is filled the same way. A past date moves to today and text that does
				// not parse is left as it is.
				edtIncassoPartita3.Text = string.Format("{0:0.00}", Cl_Ordine.mypart.Incasso3);
				edtAssegnoPartita3.Text = Cl_Ordine.mypart.NumeroAssegno3;
				edtAbiPartita3.Text = Cl_Ordine.mypart.Abi3;
				edtCabPartita3.Text = Cl_Ordine.mypart.Cab3;
				chkContante3.Checked = true;
				chkAssegno3.Checked = false;
				chkTitolo3.Checked = false;
				if (Cl_Ordine.mypart.Tipopagamento3 == "A")
				{
					chkAssegno3.Checked = true;
					chkContante3.Checked = false;
					chkTitolo3.Checked = false;
				}
				if (Cl_Ordine.mypart.Tipopagamento3 == "T")
				{
					chkAssegno3.Checked = false;
					chkContante3.Checked = false;
					chkTitolo3.Checked = true;
				}
				btnEdtData13.Text = Cl_Ordine.mypart.DataAssegno3;
				edtAssegnoPartita3.Text = Cl_Ordine.mypart.NumeroAssegno3;
				try
				{
					if (Convert.ToDateTime(btnEdtData13.Text) < DateTime.Today)
					{
						btnEdtData13.Text = DateTime.Today.ToShortDateString();
					}
				}
				catch
				{
				}
				#endregion
				// Shows the amount due, formatted to two decimals, in the total field.
				edtTotaleImporto.Text = string.Format("{0:0.00}", Cl_Ordine.mypart.DaIncassare);
				// Reapplies the stored first amount when it is non-zero, matching the value
				// already set above.
				if (Cl_Ordine.mypart.Incasso != 0)
				{
					edtIncassoPartita.Text = string.Format("{0:0.00}", Cl_Ordine.mypart.Incasso);
				}
			}
			// Checked is set only after all handlers are attached.
			btnPagamento1.Checked = true;
		}

		/// <summary>
		/// Applies one keypad character to myEdit. When the cursor or selection reaches the end,
		/// the key replaces all the text, so after SelectAll on "25" pressing 7 gives "7". When
		/// both selection ends are 0 the key is appended. Otherwise the selection is replaced. The
		/// result is then normalised as a number and mirrored into the open keypad's memo field.
		/// </summary>
		private void Key_Edit(string ss)
		{
			if (myEdit != null)
			{
				if (myEdit.Text.Length == myEdit.SelectionEnd)
				{//Imposto tutto il testo con il primo numero
					myEdit.Text = ss;
                    if (text_entry_tastiera != null)
                    {
                        text_entry_tastiera.FindViewById<EditText>(Resource.Id.edtTextoMemo).Text = myEdit.Text;
                    }
                    return;
				}
				// s counts the characters after the selection end and is kept at 0 or more, so
				// Substring never runs past the text.
				int s = myEdit.Length() - myEdit.SelectionEnd;
				if (s < 0)
				{
					s = 0;
				}
				int seltart = myEdit.SelectionStart;
				if (seltart < 0)
				{
					seltart = 0;
				}
				if (myEdit.SelectionStart == 0 && myEdit.SelectionEnd == 0)
				{
					myEdit.Text = myEdit.Text + ss;
				}
				else
				{
					// The text before SelectionStart, then the key, then the s characters after
					// SelectionEnd. For "1234" with 2..3 selected and key 9, the result is "1294".
					myEdit.Text = myEdit.Text.Substring(0, seltart) + ss + myEdit.Text.Substring(myEdit.SelectionEnd, s);
				}

				double d = 0;
                try
                {
                    // Text that does not parse is kept unformatted and mirrored as it is, for
                    // example a lone separator.
                    d = Convert.ToDouble(myEdit.Text);
                }
                catch
                {
                    if (text_entry_tastiera != null)
                    {
                        text_entry_tastiera.FindViewById<EditText>(Resource.Id.edtTextoMemo).Text = myEdit.Text;
                    }
                    return;
                }

                // A 0 typed right after the comma is kept, so "10,0" stays instead of collapsing
                // to "10".
                if (ss == "0" && myEdit.Text.IndexOf(",") == (myEdit.Text.Length - 2))
                {//Mantiene lo zero appena scritto dopo la virgola, es. 10,0
                    myEdit.Text = string.Format("{0:0.0}", d);
                }
                else if (ss != ",")
				{
					// Other keys reformat to at most two decimals with no trailing zeros. For
					// example, "3,456" becomes "3,46" in a comma culture. A comma key skips this,
					// so "10," keeps its separator.
					myEdit.Text = string.Format("{0:0.##}", d);

				}
                if (text_entry_tastiera != null)
                {
                    text_entry_tastiera.FindViewById<EditText>(Resource.Id.edtTextoMemo).Text = myEdit.Text;
                }

            }
        }
        /// <summary>
        /// Null is ignored, so the previous target stays active.
        /// </summary>
        private void Setta_Edit(EditText edt)
        {
            if (edt != null)
            {
                myEdit = edt;
            }
        }

        /// <summary>
        /// Removes the keypad handlers attached in ShowNumericKeboard and drops the dialog view
        /// reference, so later keypad events stop updating the memo field. It must run while
        /// text_entry_tastiera is still set, because the buttons are looked up through it first.
        /// Clearing sender only affects the local parameter.
        /// </summary>
        private void ReleaseBtnKeyboard(object sender)
		{
			Button btnnum_0 = text_entry_tastiera.FindViewById<Button>(IxteNia.Resource.Id.num_0);
			Button btnnum_1 = text_entry_tastiera.FindViewById<Button>(IxteNia.Resource.Id.num_1);
			Button btnnum_2 = text_entry_tastiera.FindViewById<Button>(IxteNia.Resource.Id.num_2);
			Button btnnum_3 = text_entry_tastiera.FindViewById<Button>(IxteNia.Resource.Id.num_3);
			Button btnnum_4 = text_entry_tastiera.FindViewById<Button>(IxteNia.Resource.Id.num_4);
			Button btnnum_5 = text_entry_tastiera.FindViewById<Button>(IxteNia.Resource.Id.num_5);
			Button btnnum_6 = text_entry_tastiera.FindViewById<Button>(IxteNia.Resource.Id.num_6);
			Button btnnum_7 = text_entry_tastiera.FindViewById<Button>(IxteNia.Resource.Id.num_7);
			Button btnnum_8 = text_entry_tastiera.FindViewById<Button>(IxteNia.Resource.Id.num_8);
			Button btnnum_9 = text_entry_tastiera.FindViewById<Button>(IxteNia.Resource.Id.num_9);
			Button btnnum_v = text_entry_tastiera.FindViewById<Button>(IxteNia.Resource.Id.num_virgola);
			Button btnnum_del = text_entry_tastiera.FindViewById<Button>(IxteNia.Resource.Id.num_point);

			btnnum_0.Click -= btnClick;
			btnnum_1.Click -= btnClick;
			btnnum_2.Click -= btnClick;
			btnnum_3.Click -= btnClick;
			btnnum_4.Click -= btnClick;
			btnnum_5.Click -= btnClick;
			btnnum_6.Click -= btnClick;
			btnnum_7.Click -= btnClick;
			btnnum_8.Click -= btnClick;
			btnnum_9.Click -= btnClick;
			btnnum_v.Click -= btnClick;
			btnnum_del.Click -= ClickDel;
			if (text_entry_tastiera != null)
			{
				text_entry_tastiera = null;
			}
			sender = null;
		}

		/// <summary>
		/// Cancel writes nothing back, except that ClickDel may already have set the target field
		/// to "0".
		/// </summary>
		private void OkAnnullaQuantita(object sender, DialogClickEventArgs e)
		{
			ReleaseBtnKeyboard(sender);
		}

        /// <summary>
        /// Copies the memo text unchanged into the field chosen by quale_edt, so the text is parsed
        /// only later by IncassLaPartita. A value outside 1 to 6 copies nothing, and the keypad is
        /// released in every case.
        /// </summary>
        private void OkConfermaQuantita(object sender, DialogClickEventArgs e)
        {
			if (quale_edt == 1)
			{
				edtIncassoPartita.Text = text_entry_tastiera.FindViewById<EditText>(Resource.Id.edtTextoMemo).Text;
			}
			else if (quale_edt == 2)
			{
				edtIncassoPartita2.Text = text_entry_tastiera.FindViewById<EditText>(Resource.Id.edtTextoMemo).Text;
			}
			else if (quale_edt == 3)
			{
				edtIncassoPartita3.Text = text_entry_tastiera.FindViewById<EditText>(Resource.Id.edtTextoMemo).Text;
			}
			else if (quale_edt == 4)
			{
				edtAAbbuono.Text = text_entry_tastiera.FindViewById<EditText>(Resource.Id.edtTextoMemo).Text;
			}
			else if (quale_edt == 5)
			{
				edtAAbbuono2.Text = text_entry_tastiera.FindViewById<EditText>(Resource.Id.edtTextoMemo).Text;
			}
			else if (quale_edt == 6)
			{
				edtAAbbuono3.Text = text_entry_tastiera.FindViewById<EditText>(Resource.Id.edtTextoMemo).Text;
			}
			ReleaseBtnKeyboard(sender);
        }

        /// <summary>
        /// Shared handler for the digit and comma keys of the dialog keypad, so ReleaseBtnKeyboard
        /// can remove it by reference.
        /// </summary>
        private void btnClick(object Sender, EventArgs axc)
        {
            Key_Edit((Sender as Button).Text.Trim());
        }

        /// <summary>
        /// Sets the on-screen field chosen by quale_edt to "0" at once, not on confirm, and resets
        /// the memo field too.
        /// </summary>
        private void ClickDel(object Sender, EventArgs axc)
		{
			if (quale_edt == 1)
			{
				edtIncassoPartita.Text = "0";
			}
			else if (quale_edt == 2)
			{
				edtIncassoPartita2.Text = "0";
			}
			else if (quale_edt == 3)
			{
				edtIncassoPartita3.Text = "0";
			}
			else if (quale_edt == 4)
			{
				edtAAbbuono.Text = "0";
			}
			else if (quale_edt == 5)
			{
				edtAAbbuono2.Text = "0";
			}
			else if (quale_edt == 6)
			{
				edtAAbbuono3.Text = "0";
			}
			if (text_entry_tastiera != null)
			{
				text_entry_tastiera.FindViewById<EditText>(Resource.Id.edtTextoMemo).Text = "0";
			}
		}

		/// <summary>
		/// Builds a fresh keypad view each time, using the layout that matches the orientation
		/// setting, and makes its memo field the Key_Edit target. It starts the memo at qta, for
		/// example "25.5" or "25,5" depending on culture, and selects all so the first key replaces
		/// it.
		/// </summary>
		private void ShowNumericKeboard()
		{
			dialog_qta = null;
			LayoutInflater factory = LayoutInflater.From(this);
			text_entry_tastiera = null;
			if (GestioneApplicazione.Cl_Applicazione.Layout_Vertical)
			{
				text_entry_tastiera = factory.Inflate(IxteNia.Resource.Layout.tastiera, null); 
            }
            else
			{
				text_entry_tastiera = factory.Inflate(IxteNia.Resource.Layout.tastierah, null);
			}
			AlertDialog.Builder alert = new AlertDialog.Builder(this);

			alert.SetIcon(Resource.Drawable.icon_32);
			alert.SetTitle("Importo");
			alert.SetView(text_entry_tastiera);
			// Both buttons end by calling ReleaseBtnKeyboard, which detaches the handlers added
			// below.
			alert.SetNegativeButton("Annulla", OkAnnullaQuantita);
			alert.SetPositiveButton("Ok", OkConfermaQuantita);
			myEdit = text_entry_tastiera.FindViewById<EditText>(Resource.Id.edtTextoMemo);
			myEdit.Text = qta.ToString();

            Button btnnum_0 = text_entry_tastiera.FindViewById<Button>(IxteNia.Resource.Id.num_0);
			Button btnnum_1 = text_entry_tastiera.FindViewById<Button>(IxteNia.Resource.Id.num_1);
			Button btnnum_2 = text_entry_tastiera.FindViewById<Button>(IxteNia.Resource.Id.num_2);
			Button btnnum_3 = text_entry_tastiera.FindViewById<Button>(IxteNia.Resource.Id.num_3);
			Button btnnum_4 = text_entry_tastiera.FindViewById<Button>(IxteNia.Resource.Id.num_4);
			Button btnnum_5 = text_entry_tastiera.FindViewById<Button>(IxteNia.Resource.Id.num_5);
			Button btnnum_6 = text_entry_tastiera.FindViewById<Button>(IxteNia.Resource.Id.num_6);
			Button btnnum_7 = text_entry_tastiera.FindViewById<Button>(IxteNia.Resource.Id.num_7);
			Button btnnum_8 = text_entry_tastiera.FindViewById<Button>(IxteNia.Resource.Id.num_8);
			Button btnnum_9 = text_entry_tastiera.FindViewById<Button>(IxteNia.Resource.Id.num_9);
			Button btnnum_v = text_entry_tastiera.FindViewById<Button>(IxteNia.Resource.Id.num_virgola);
			Button btnnum_del = text_entry_tastiera.FindViewById<Button>(IxteNia.Resource.Id.num_point);


            // Select-all makes SelectionEnd equal the length, which triggers the replace-all
            // branch of Key_Edit.
            myEdit.SelectAll();

			btnnum_0.Click += btnClick;
			btnnum_1.Click += btnClick;
			btnnum_2.Click += btnClick;
			btnnum_3.Click += btnClick;
			btnnum_4.Click += btnClick;
			btnnum_5.Click += btnClick;
			btnnum_6.Click += btnClick;
			btnnum_7.Click += btnClick;
			btnnum_8.Click += btnClick;
			btnnum_9.Click += btnClick;
			btnnum_v.Click += btnClick;
			btnnum_del.Click += ClickDel;

			alert.Show();

		}

		/// <summary>
		/// Managed dialog IDs: 0, 200 and 300 are the date pickers, 400 to 413 are warnings, and
		/// 502 builds a keypad dialog.
		/// </summary>
		private const int DATE_DIALOG_ID = 502;
		private const int DATE_DIALOG_ID1 = 0;
		private const int DATE_DIALOG_ID2 = 200;
		private const int DATE_DIALOG_ID3 = 300;

		/// <summary>
		/// Neutral-button handler for the warnings. It does nothing, so pressing the button only
		/// closes the dialog.
		/// </summary>
		private void OkConfirm(object sender, DialogClickEventArgs e)
		{
		}

		/// <summary>
		/// Each date starts as today and is replaced by the stored string when that parses to
		/// something other than MinValue. A parse failure or a null mypart leaves today.
		/// </summary>
		protected override Dialog OnCreateDialog(int id)
		{
			DateTime mydate1 = DateTime.Today;
			DateTime mydate2 = DateTime.Today;
			DateTime mydate3 = DateTime.Today;
			try
			{
				mydate1 = Convert.ToDateTime(Cl_Ordine.mypart.DataAssegno);
				if (mydate1 == DateTime.MinValue)
				{
					mydate1 = DateTime.Today;
				}
			}
			catch
			{
			}
			try
			{
				mydate2 = Convert.ToDateTime(Cl_Ordine.mypart.DataAssegno2);
				if (mydate2 == DateTime.MinValue)
				{
					mydate2 = DateTime.Today;
				}
			}
			catch
			{
			}

			try
			{
				mydate3 = Convert.ToDateTime(Cl_Ordine.mypart.DataAssegno3);
				if (mydate3 == DateTime.MinValue)
				{
					mydate3 = DateTime.Today;
				}
			}
			catch
			{
			}

			switch (id)
			{
				case DATE_DIALOG_ID1:					
					// DatePickerDialog counts months from 0, hence Month - 1. For example, a date
					// in March opens with month index 2.
					return new DatePickerDialog(this, OnDateSet, mydate1.Year, mydate1.Month - 1, mydate1.Day);
				case DATE_DIALOG_ID2:
					return new DatePickerDialog(this, OnDateSet2, mydate2.Year, mydate2.Month - 1, mydate2.Day);
				case DATE_DIALOG_ID3:
					return new DatePickerDialog(this, OnDateSet3, mydate3.Year, mydate3.Month - 1, mydate3.Day);
				// Alerts 400 to 408 match the checks in IncassLaPartita: cheque number, then ABI,
				// then CAB, for payments one to three.
				case 400:
					//Attenzione specificare il numero assegno!!!
					AlertDialog.Builder alert = new AlertDialog.Builder(this);

					alert.SetIcon(Resource.Drawable.icon_48);
					alert.SetTitle("Attenzione specificare il numero assegno del primo pagamento!!!");
					alert.SetNeutralButton("Conferma", OkConfirm);

					return alert.Create();
				case 401:
					AlertDialog.Builder alert2 = new AlertDialog.Builder(this);

					alert2.SetIcon(Resource.Drawable.icon_48);
					alert2.SetTitle("Attenzione specificare il numero assegno del secondo pagamento!!!");
					alert2.SetNeutralButton("Conferma", OkConfirm);

					return alert2.Create();
				case 402:
					AlertDialog.Builder alert3 = new AlertDialog.Builder(this);

					alert3.SetIcon(Resource.Drawable.icon_48);
					alert3.SetTitle("Attenzione specificare il numero assegno del terzo pagamento!!!");
					alert3.SetNeutralButton("Conferma", OkConfirm);

					return alert3.Create();
				case 403:
					AlertDialog.Builder alert4 = new AlertDialog.Builder(this);

					alert4.SetIcon(Resource.Drawable.icon_48);
					alert4.SetTitle("Attenzione specificare l'abi del primo pagamento!!!");
					alert4.SetNeutralButton("Conferma", OkConfirm);

					return alert4.Create();
				case 404:
					AlertDialog.Builder alert5 = new AlertDialog.Builder(this);

					alert5.SetIcon(Resource.Drawable.icon_48);
					alert5.SetTitle("Attenzione specificare l'abi del secondo pagamento!!!");
					alert5.SetNeutralButton("Conferma", OkConfirm);

					return alert5.Create();
				case 405:
					AlertDialog.Builder alert6 = new AlertDialog.Builder(this);

					alert6.SetIcon(Resource.Drawable.icon_48);
					alert6.SetTitle("Attenzione specificare l'abi del terzo pagamento!!!");
					alert6.SetNeutralButton("Conferma", OkConfirm);

					return alert6.Create();
				case 406:
					AlertDialog.Builder alert7 = new AlertDialog.Builder(this);

					alert7.SetIcon(Resource.Drawable.icon_48);
					alert7.SetTitle("Attenzione specificare il cab del primo pagamento!!!");
					alert7.SetNeutralButton("Conferma", OkConfirm);

					return alert7.Create();
				case 407:
					AlertDialog.Builder alert8 = new AlertDialog.Builder(this);

					alert8.SetIcon(Resource.Drawable.icon_48);
					alert8.SetTitle("Attenzione specificare il cab del secondo pagamento!!!");
					alert8.SetNeutralButton("Conferma", OkConfirm);

					return alert8.Create();
				case 408:
					AlertDialog.Builder alert9 = new AlertDialog.Builder(this);

					alert9.SetIcon(Resource.Drawable.icon_48);
					alert9.SetTitle("Attenzione specificare il cab del terzo pagamento!!!");
					alert9.SetNeutralButton("Conferma", OkConfirm);

					return alert9.Create();
				// Shown when the total of the three payments exceeds the amount due, or falls
				// below it when the amount due is negative.
				case 409:
					AlertDialog.Builder alert10 = new AlertDialog.Builder(this);

					alert10.SetIcon(Resource.Drawable.icon_48);
					alert10.SetTitle("Attenzione incassato maggiore del totale da incassare!!!");
					alert10.SetNeutralButton("Conferma", OkConfirm);

					return alert10.Create();
				// The abbuono warnings 411 to 413 are built here, but none of the checks in
				// IncassLaPartita raises them.
				case 411:
					AlertDialog.Builder alert12 = new AlertDialog.Builder(this);

					alert12.SetIcon(Resource.Drawable.icon_48);
					alert12.SetTitle("Attenzione abbuono non accettabile");
					alert12.SetNeutralButton("Conferma", OkConfirm);

					return alert12.Create();
				case 412:
					AlertDialog.Builder alert13 = new AlertDialog.Builder(this);

					alert13.SetIcon(Resource.Drawable.icon_48);
					alert13.SetTitle("Attenzione abbuono 2 non accettabile");
					alert13.SetNeutralButton("Conferma", OkConfirm);

					return alert13.Create();
				case 413:
					AlertDialog.Builder alert14 = new AlertDialog.Builder(this);

					alert14.SetIcon(Resource.Drawable.icon_48);
					alert14.SetTitle("Attenzione abbuono 3 non accettabile");
					alert14.SetNeutralButton("Conferma", OkConfirm);

					return alert14.Create();
				// Builds a keypad as a managed dialog. A qta of 0 starts with empty text instead
				// of "0".
				case DATE_DIALOG_ID:
					dialog_qta = null;
					LayoutInflater factory = LayoutInflater.From(this);
					text_entry_tastiera = null;
					if (GestioneApplicazione.Cl_Applicazione.Layout_Vertical)
					{
						text_entry_tastiera = factory.Inflate(IxteNia.Resource.Layout.tastiera, null);
					}
					else
					{
						text_entry_tastiera = factory.Inflate(IxteNia.Resource.Layout.tastierah, null);
					}
					AlertDialog.Builder alert11 = new AlertDialog.Builder(this);

					alert11.SetIcon(Resource.Drawable.icon_32);
					alert11.SetTitle("Importo");
					alert11.SetView(text_entry_tastiera);
					alert11.SetNegativeButton("Annulla", OkAnnullaQuantita);
					alert11.SetPositiveButton("Conferma", OkConfermaQuantita);
					myEdit = text_entry_tastiera.FindViewById<EditText>(Resource.Id.edtTextoMemo);
					if (qta == 0)
					{
						myEdit.Text = "";
					}
					else
					{
						myEdit.Text = qta.ToString();
					}

                    Button btnnum_0 = text_entry_tastiera.FindViewById<Button>(IxteNia.Resource.Id.num_0);
					Button btnnum_1 = text_entry_tastiera.FindViewById<Button>(IxteNia.Resource.Id.num_1);
					Button btnnum_2 = text_entry_tastiera.FindViewById<Button>(IxteNia.Resource.Id.num_2);
					Button btnnum_3 = text_entry_tastiera.FindViewById<Button>(IxteNia.Resource.Id.num_3);
					Button btnnum_4 = text_entry_tastiera.FindViewById<Button>(IxteNia.Resource.Id.num_4);
					Button btnnum_5 = text_entry_tastiera.FindViewById<Button>(IxteNia.Resource.Id.num_5);
					Button btnnum_6 = text_entry_tastiera.FindViewById<Button>(IxteNia.Resource.Id.num_6);
					Button btnnum_7 = text_entry_tastiera.FindViewById<Button>(IxteNia.Resource.Id.num_7);
					Button btnnum_8 = text_entry_tastiera.FindViewById<Button>(IxteNia.Resource.Id.num_8);
					Button btnnum_9 = text_entry_tastiera.FindViewById<Button>(IxteNia.Resource.Id.num_9);
					Button btnnum_v = text_entry_tastiera.FindViewById<Button>(IxteNia.Resource.Id.num_virgola);
					Button btnnum_del = text_entry_tastiera.FindViewById<Button>(IxteNia.Resource.Id.num_point);


                    btnnum_0.Click += btnClick;
					btnnum_1.Click += btnClick;
					btnnum_2.Click += btnClick;
					btnnum_3.Click += btnClick;
					btnnum_4.Click += btnClick;
					btnnum_5.Click += btnClick;
					btnnum_6.Click += btnClick;
					btnnum_7.Click += btnClick;
					btnnum_8.Click += btnClick;
					btnnum_9.Click += btnClick;
					btnnum_v.Click += btnClick;
					// Unlike ClickDel, this reset key clears only the memo field and leaves the
					// on-screen field alone.
					btnnum_del.Click += delegate
					{
                        if (myEdit != null)
                        {
                            myEdit.Text = "0";
                        }
                        text_entry_tastiera.FindViewById<EditText>(Resource.Id.edtTextoMemo).Text = "0";
                    };
					myEdit.SelectAll();

					return alert11.Create();
				default:
					return null;
			}
		}
	}
}
