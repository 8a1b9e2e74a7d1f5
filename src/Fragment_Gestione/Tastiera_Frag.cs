/*
 * Provides an on-screen numeric keypad fragment that types into whichever EditText the host
 * assigns to myEdit. OnViewCreated wires each key button so that its trimmed label text goes to
 * Key_Edit. Key_Edit puts that text in place of the field's selection, or appends it, and then
 * reformats the value to the decimal places set by
 * GestioneApplicazione.Cl_Applicazione.Decimaliqta. The cancel button resets the field to "0".
 */
using Android.App;
using Android.OS;
using Android.Views;
using Android.Widget;
using Newtonsoft.Json;
using System;


namespace IxteNia
{
    // Tastiero_Frag è la finestra per la grstione della tastiera numerica
    public class Tastiera_Frag : Fragment
    {
        /// <summary>
        /// The host must set this before keys are pressed; while it is null every key press, cancel
        /// included, does nothing.
        /// </summary>
        public EditText myEdit = null; // Nella dichiarazione della tastiera si passa la finestra da editare (ad esempio txt_sconti1.[...]

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            View view = inflater.Inflate(Resource.Layout.Tastiera_Frag, container, false);

            return view;
        }
        public override void OnViewCreated(View _view, Bundle savedInstanceState)
        {

            base.OnViewCreated(_view, savedInstanceState);


            Button btnnum_0 = _view.FindViewById<Button>(Resource.Id.btnnum_0);
            Button btnnum_1 = _view.FindViewById<Button>(Resource.Id.btnnum_1);
            Button btnnum_2 = _view.FindViewById<Button>(Resource.Id.btnnum_2);
            Button btnnum_3 = _view.FindViewById<Button>(Resource.Id.btnnum_3);
            Button btnnum_4 = _view.FindViewById<Button>(Resource.Id.btnnum_4);
            Button btnnum_5 = _view.FindViewById<Button>(Resource.Id.btnnum_5);
            Button btnnum_6 = _view.FindViewById<Button>(Resource.Id.btnnum_6);
            Button btnnum_7 = _view.FindViewById<Button>(Resource.Id.btnnum_7);
            Button btnnum_8 = _view.FindViewById<Button>(Resource.Id.btnnum_8);
            Button btnnum_9 = _view.FindViewById<Button>(Resource.Id.btnnum_9);
            Button btnnum_v = _view.FindViewById<Button>(Resource.Id.btnnum_v);
            Button btnnum_cn = _view.FindViewById<Button>(Resource.Id.btncanc);

            // The value passed is the button's visible label, so the layout text decides which
            // character each key types.
            btnnum_0.Click += delegate { Key_Edit(btnnum_0.Text.Trim()); };
            btnnum_1.Click += delegate { Key_Edit(btnnum_1.Text.Trim()); };
            btnnum_2.Click += delegate { Key_Edit(btnnum_2.Text.Trim()); };
            btnnum_3.Click += delegate { Key_Edit(btnnum_3.Text.Trim()); };
            btnnum_4.Click += delegate { Key_Edit(btnnum_4.Text.Trim()); };
            btnnum_5.Click += delegate { Key_Edit(btnnum_5.Text.Trim()); };
            btnnum_6.Click += delegate { Key_Edit(btnnum_6.Text.Trim()); };
            btnnum_7.Click += delegate { Key_Edit(btnnum_7.Text.Trim()); };
            btnnum_8.Click += delegate { Key_Edit(btnnum_8.Text.Trim()); };
            btnnum_9.Click += delegate { Key_Edit(btnnum_9.Text.Trim()); };
            btnnum_v.Click += delegate { Key_Edit(btnnum_v.Text.Trim()); };
            btnnum_cn.Click += delegate
            {
                if (myEdit!=null) { 
                myEdit.Text = "0";
                // Selecting the "0" makes the next key replace it: with selection 0..1, pressing 5
                // gives "" + "5" + "" = "5".
                myEdit.SelectAll();
                  }
            };


        }


        #region "FUNZIONI"

        
        private void Key_Edit(string ss)
        {
            // funzione processa la tastiera numerica nelle varie maschere
            // ss : rappresaenta la variabile digita dal tastierino (0123456789VC.)

            string virgola = ",";
            string numdecimali = "##";

            if (GestioneApplicazione.Cl_Applicazione.Decimaliqta == 3) numdecimali = "###";

            if (myEdit != null)
            {
                int stop = myEdit.Length() - myEdit.SelectionEnd;
                if (stop < 0) stop = 0;

                int RangeIn = myEdit.SelectionStart;
                if (RangeIn < 0) RangeIn = 0;

                // A caret at position 0 with no selection appends rather than inserting at the
                // front.
                if (myEdit.SelectionStart == 0 && myEdit.SelectionEnd == 0)
                {
                    myEdit.Text = myEdit.Text + ss;
                }
                else
                {
                    // The selection is read before Text is reassigned, so both slices use the old
                    // text; "123" with "2" selected and key "9" gives "193".
                    myEdit.Text = myEdit.Text.Substring(0, RangeIn) + ss + myEdit.Text.Substring(myEdit.SelectionEnd, stop);
                }

                // A comma key skips reformatting, so "12," is kept instead of being parsed and
                // formatted back to "12".
                if (ss != virgola)
                {

                    double userage = 0;
                    try
                    {
                        userage = Convert.ToDouble(myEdit.Text);
                    }
                    catch
                    {
                        // If the text cannot be parsed, the raw edited text stays as it is.
                        return;
                    }


                    if (myEdit.Text.Length > GestioneApplicazione.Cl_Applicazione.Decimaliqta - 1)
                    {
                        // Keeps a typed trailing zero: with 2 decimals, "12,0" has the comma at
                        // index 2 and the key is "0", so it becomes "12,00" instead of "12".
                        if (myEdit.Text[myEdit.Text.Length - GestioneApplicazione.Cl_Applicazione.Decimaliqta].ToString() == virgola && ss == "0")
                        {
                            myEdit.Text = string.Format("{0:0.00}", userage);
                        }
                        else
                        {
                          
                            if (GestioneApplicazione.Cl_Applicazione.Decimaliqta == 3)
                            {
                                // With 3 decimals at least one decimal digit is always shown, and
                                // values are rounded to 3 places.
                                myEdit.Text = string.Format("{0:0.0##}", userage);
                            }
                            else
                            {
                                // "#" drops trailing zeros and rounds, so "1,234" with 2 decimals
                                // becomes "1,23" in a culture that uses a comma.
                                myEdit.Text = string.Format("{0:0." + numdecimali + "}", userage);
                            }
                            

                        }

                    }
                    else
                      
                        if (ss != ",")
                    {
                        myEdit.Text = string.Format("{0:0." + numdecimali + "}", userage);
                    }
                }
            }
        }

        #endregion

                     

        /// <summary>
        /// Only calls the base class; all setup is done in OnViewCreated.
        /// </summary>
        public override void OnActivityCreated(Bundle savedInstanceState)
        {
            base.OnActivityCreated(savedInstanceState);


        }

       

    }
}
