/*
 * Counts the cash on hand against the takings recorded in the database. Leggi_Dati sums the
 * takings into TOTALE and shows it, restores the last saved counts from Totmonete into the entry
 * fields, and then calls Calcola_Totali. The user taps a field to make it the keypad target held
 * in edt and types digits; each keystroke recomputes RESIDUO as TOTALE minus the counted amount.
 * The exit button accepts only a zero residual, then saves the counts with Scrivi_Dati, prints a
 * receipt and returns Result.FirstUser; the cancel button returns Result.Canceled without saving.
 */
using System;
using System.Linq;

using Android.App;
using Android.Content;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Android.OS;
using Android.Bluetooth;
using Android.Graphics;
using Android.Util;
using Clans.Fab;
using Mono.Data.Sqlite ;
using Android.Content.Res;
using Android.Text;

namespace IxteNia
{
    [Activity(Label = "Money")]
    public class Count_Money : Activity
    {
        /// <summary>
        /// TOTALE is the expected takings that Leggi_Dati loads; RESIDUO is TOTALE minus the
        /// counted amount, which Calcola_Totali updates.
        /// </summary>
        double TOTALE, RESIDUO;
        /// <summary>
        /// The field that receives keypad input. It stays null until the user taps a count field,
        /// so keypad presses before that only recompute the totals.
        /// </summary>
        TextView edt=null;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
          
            SetContentView(Resource.Layout.activity_money);

            // Fills TOTALE and the count fields from the database before any input, so the
            // residual shown at start already reflects the last saved counts.
            Leggi_Dati();

            //ESCI F.A.B. BUTTON ---------
            FloatingActionButton fab = FindViewById<FloatingActionButton>(Resource.Id.fabmonexit);
            fab.Click += delegate
            {
                // The residual is parsed back from its two-decimal display text, so a
                // floating-point leftover such as 0.0000000001 shows as zero and counts as zero.
                // If parsing fails, RESIDUO keeps its last computed value.
                try { RESIDUO = Convert.ToDouble(FindViewById<TextView>(Resource.Id.txt_ResiduoConta).Text); }
                catch { }
                try
                {
                    // Any nonzero residual blocks the exit, whether the count is short (positive)
                    // or over (negative): the dialog is shown and the handler returns before
                    // anything is saved or printed.
                    if (RESIDUO != 0)
                    {
                        AlertDialog alert = new AlertDialog.Builder(this).Create();
                        alert.SetTitle("Info");
                        alert.SetMessage("Il residuo deve essere a zero");
                        alert.SetButton("Ok", Dismiss_Dlg);
                        alert.Show();
                        return;
                    }
                }
                catch { }
                // The counts are saved before the receipt is printed, and both happen only once
                // the residual is zero.
                Scrivi_Dati();
                // Scontrino
                GestioneApplicazione.Cl_Applicazione.Obj_vendita.Stampa(1018, "", this, false);
                // Result.FirstUser tells the calling activity that the count was confirmed, as
                // distinct from the Result.Canceled sent by the cancel button.
                SetResult(Result.FirstUser);
                Finish();
            };
            //ANNULLA F.A.B. BUTTON ---------
            FloatingActionButton fab1 = FindViewById<FloatingActionButton>(Resource.Id.fabmon);
            fab1.Click += (sender, e) =>
            {
                SetResult(Result.Canceled);
                Finish();
                return;
            };

            // All nine count fields share OnSetEdit, which makes the tapped field the target of
            // keypad input.
            TextView tmon500 = FindViewById<TextView>(Resource.Id.txt_mon500);
            tmon500.Click += OnSetEdit ;

            TextView tmon200 = FindViewById<TextView>(Resource.Id.txt_mon200);
            tmon200.Click += OnSetEdit;

            TextView tmon100 = FindViewById<TextView>(Resource.Id.txt_mon100);
            tmon100.Click += OnSetEdit;

            TextView tmon50 = FindViewById<TextView>(Resource.Id.txt_mon50);
            tmon50.Click += OnSetEdit;

            TextView tmon20 = FindViewById<TextView>(Resource.Id.txt_mon20);
            tmon20.Click += OnSetEdit;

            TextView tmon10 = FindViewById<TextView>(Resource.Id.txt_mon10);
            tmon10.Click += OnSetEdit;

            TextView tmon5 = FindViewById<TextView>(Resource.Id.txt_mon5);
            tmon5.Click += OnSetEdit;

            TextView tmon = FindViewById<TextView>(Resource.Id.txt_mon);
            tmon.Click += OnSetEdit;

            TextView tassegno = FindViewById<TextView>(Resource.Id.txt_assegno_totale);
            tassegno.Click += OnSetEdit;

            // The digit buttons share OnSetNum, which appends the button's own text to the
            // selected field.
            Button button1 = FindViewById<Button>(Resource.Id.button1);
            button1.Click += OnSetNum ;

            Button button2 = FindViewById<Button>(Resource.Id.button2);
            button2.Click += OnSetNum;

            Button button3 = FindViewById<Button>(Resource.Id.button3);
            button3.Click += OnSetNum;

            Button button4 = FindViewById<Button>(Resource.Id.button4);
            button4.Click += OnSetNum;

            Button button5 = FindViewById<Button>(Resource.Id.button5);
            button5.Click += OnSetNum;

            Button button6 = FindViewById<Button>(Resource.Id.button6);
            button6.Click += OnSetNum;

            Button button7 = FindViewById<Button>(Resource.Id.button7);
            button7.Click += OnSetNum;

            Button button8 = FindViewById<Button>(Resource.Id.button8);
            button8.Click += OnSetNum;

            Button button9 = FindViewById<Button>(Resource.Id.button9);
            button9.Click += OnSetNum;

            Button button0 = FindViewById<Button>(Resource.Id.button0);
            button0.Click += OnSetNum;

            Button buttonvirgola = FindViewById<Button>(Resource.Id.buttonvirgola);
            buttonvirgola.Click += (sender, e) =>
            {
                // A comma is added only to a non-empty selected field, so a value cannot start
                // with one. Totals are not recomputed here; they update on the next digit.
                if (edt != null)
                {
                    if (edt.Text != "")
                    {
                        edt.Text = edt.Text + ",";
                    }
                }
                return;
            };

            Button button00 = FindViewById<Button>(Resource.Id.button00);
            button00.Click += (sender, e) =>
            {
                if (edt != null)
                {
                        // Resets the selected field to "0" and recomputes the totals. OnSetNum
                        // then replaces that "0" with the next digit instead of appending to it.
                        edt.Text = "0";
                }
                Calcola_Totali();
                return;
            };
        }
        private void Dismiss_Dlg(object sender, DialogClickEventArgs e)
        {
            ((AlertDialog)sender).Dismiss();
        }
        /// <summary>
        /// Restores the normal underline on the previously selected field, then selects and
        /// highlights the tapped one. Sender is one of the TextViews wired up in OnCreate.
        /// </summary>
        protected void OnSetEdit(object sender, EventArgs e)
        {
            if (edt != null)
            {
                edt.SetBackgroundDrawable (Resources.GetDrawable(Resource.Drawable.encoin_underline));
            }

            edt = sender as TextView;
            edt.SetBackgroundDrawable(Resources.GetDrawable(Resource.Drawable.encoin_underline1));
        }
        protected void OnSetNum(object sender, EventArgs e)
        {
            if (edt != null)
            {
                // A lone "0" is replaced rather than extended, so typing 5 into "0" gives "5", not
                // "05". Otherwise the digit is appended, so "12" followed by 3 gives "123".
                if (edt.Text == "0")
                { edt.Text = (sender as Button).Text; }
                else
                { edt.Text = edt.Text + (sender as Button).Text; }
            }
            Calcola_Totali();
        }
        /// <summary>
        /// Multiplies each denomination field by its face value, from 500 down to 5, and adds the
        /// cheque and loose-coin fields as plain amounts. It then sets RESIDUO to TOTALE minus that
        /// sum. Example: TOTALE 1200 with 2 in the 500 field, 1 in the 100 field and 50.5 in the
        /// coin field gives 1000 + 100 + 50.5 = 1150.5, so the residual is 49.50.
        /// </summary>
        private void Calcola_Totali()
        {
            double d = 0;
            try { d = d + (500 * Convert.ToDouble(FindViewById<TextView>(Resource.Id.txt_mon500).Text)); }
            catch { }
            try { d = d + (200 * Convert.ToDouble(FindViewById<TextView>(Resource.Id.txt_mon200).Text)); }
            catch { }
            try { d = d + (100 * Convert.ToDouble(FindViewById<TextView>(Resource.Id.txt_mon100).Text)); }
            catch { }
            try { d = d + (50 * Convert.ToDouble(FindViewById<TextView>(Resource.Id.txt_mon50).Text)); }
            catch { }
            try { d = d + (20 * Convert.ToDouble(FindViewById<TextView>(Resource.Id.txt_mon20).Text)); }
            catch { }
            try { d = d + (10 * Convert.ToDouble(FindViewById<TextView>(Resource.Id.txt_mon10).Text)); }
            catch { }
            try {
                d = d + (5 * Convert.ToDouble(FindViewById<TextView>(Resource.Id.txt_mon5).Text));
            }
            catch { }
            try
            {
                // Cheques and loose coins are entered as amounts, so they are added without a
                // multiplier.
                d = d + Convert.ToDouble(FindViewById<TextView>(Resource.Id.txt_assegno_totale).Text);
            }
            catch { }
            try
            {
                d = d + Convert.ToDouble(FindViewById<TextView>(Resource.Id.txt_mon).Text);
            }
            catch { }

            RESIDUO = TOTALE - d;

            // Formatted with two decimals; the exit button parses this text back to decide whether
            // the count balances.
            FindViewById<TextView>(Resource.Id.txt_ResiduoConta).Text = String.Format("{0:f2}", RESIDUO);
        }
        /// <summary>
        /// Builds TOTALE with three queries on the shared command, closing each reader before the
        /// command gets new text, and then loads the saved counts.
        /// </summary>
        public void Leggi_Dati()
        {
            DateTime DataIncasso1 = DateTime.MinValue;
            SqliteDataReader myreader5;

            MyDatabase.mycommand.CommandText = "SELECT data_fine from TERMINALTENTATA  ";
            myreader5 = MyDatabase.mycommand.ExecuteReader();
            if (myreader5.Read())
            {
                // If there is no row or data_fine is null, the cutoff stays at DateTime.MinValue,
                // so the later partitesto filter includes every row.
                DataIncasso1 = myreader5["data_fine"] == System.DBNull.Value ? DateTime.MinValue : Convert.ToDateTime(myreader5["data_fine"].ToString());
            }
            myreader5.Close();
            TOTALE = 0;
            MyDatabase.mycommand.CommandText = "SELECT * from partite  where incasso1 <>0 or incasso2 <>0 or incasso3 <>0";
            myreader5 = MyDatabase.mycommand.ExecuteReader();
            while (myreader5.Read())
            {
                // Each matching row adds its three takings, with null columns counted as 0.
                TOTALE = TOTALE + (myreader5["incasso1"] == System.DBNull.Value ? 0 : Convert.ToDouble(myreader5["incasso1"])) +
                     (myreader5["incasso2"] == System.DBNull.Value ? 0 : Convert.ToDouble(myreader5["incasso2"])) +
                     (myreader5["incasso3"] == System.DBNull.Value ? 0 : Convert.ToDouble(myreader5["incasso3"]));
            }
            myreader5.Close();
            // SQLite's datetime() returns text in the same yyyy-MM-dd HH:mm:ss form, so comparing
            // the strings orders the rows like the dates themselves. Only takings after the cutoff
            // are added.
            MyDatabase.mycommand.CommandText = "select sum(Incasso1+Incasso2+Incasso3) as tot from partitesto where datetime(dataincasso1) > '" + DataIncasso1.ToString("yyyy-MM-dd HH:mm:ss") + "'";
            myreader5 = MyDatabase.mycommand.ExecuteReader();
            if (myreader5.Read())
            {
                // sum() over no matching rows returns NULL, and in that case TOTALE is left
                // unchanged.
                TOTALE = myreader5["tot"] == System.DBNull.Value ? TOTALE : TOTALE + Convert.ToDouble(myreader5["tot"]);
            }
            myreader5.Close();

            FindViewById<TextView>(Resource.Id.txt_TotaleConta).Text = String.Format("{0:f2}", TOTALE);

            MyDatabase.mycommand.CommandText = "SELECT * from Totmonete";
            myreader5 = MyDatabase.mycommand.ExecuteReader();
            while (myreader5.Read())
            {
                // Tipo is trimmed and upper-cased before matching, so " monete" matches MONETE.
                // Rows with any other Tipo are ignored, and if a Tipo repeats, the field keeps the
                // value from the last such row.
                if (myreader5["Tipo"].ToString().ToUpper().Trim() == "500")
                {
                    try
                    {
                        FindViewById<TextView>(Resource.Id.txt_mon500).Text = myreader5["valore"].ToString();
                    }
                    catch { }
                }
                else if (myreader5["Tipo"].ToString().ToUpper().Trim() == "200")
                {
                    try
                    {
                        FindViewById<TextView>(Resource.Id.txt_mon200).Text = myreader5["valore"].ToString();
                    }
                    catch { }
                }
                else if (myreader5["Tipo"].ToString().ToUpper().Trim() == "100")
                {
                    try
                    {
                        FindViewById<TextView>(Resource.Id.txt_mon100).Text = myreader5["valore"].ToString();
                    }
                    catch { }
                }
                else if (myreader5["Tipo"].ToString().ToUpper().Trim() == "50")
                {
                    try
                    {
                        FindViewById<TextView>(Resource.Id.txt_mon50).Text = myreader5["valore"].ToString();
                    }
                    catch { }
                }
                else if (myreader5["Tipo"].ToString().ToUpper().Trim() == "20")
                {
                    try
                    {
                        FindViewById<TextView>(Resource.Id.txt_mon20).Text = myreader5["valore"].ToString();
                    }
                    catch { }
                }
                else if (myreader5["Tipo"].ToString().ToUpper().Trim() == "10")
                {
                    try
                    {
                        FindViewById<TextView>(Resource.Id.txt_mon10).Text = myreader5["valore"].ToString();
                    }
                    catch { }
                }
                else if (myreader5["Tipo"].ToString().ToUpper().Trim() == "5")
                {
                    try
                    {
                        FindViewById<TextView>(Resource.Id.txt_mon5).Text = myreader5["valore"].ToString();
                    }
                    catch { }
                }
                else if (myreader5["Tipo"].ToString().ToUpper().Trim() == "MONETE")
                {
                    try
                    {
                        FindViewById<TextView>(Resource.Id.txt_mon).Text = myreader5["valore"].ToString();
                    }
                    catch { }
                }
                else if (myreader5["Tipo"].ToString().ToUpper().Trim() == "ASSEGNI")
                {
                    try
                    {
                        FindViewById<TextView>(Resource.Id.txt_assegno_totale).Text = myreader5["valore"].ToString();
                    }
                    catch { }
                }
            }
            myreader5.Close();
            // Recomputes the residual from the restored counts so it is correct before any input.
            Calcola_Totali();
        }
        /// <summary>
        /// Replaces the saved counts: all Totmonete rows are deleted, then one row is inserted per
        /// field, nine in all, using the same Tipo keys that Leggi_Dati matches on.
        /// </summary>
        public void Scrivi_Dati()
        {
            MyDatabase.mycommand.CommandText = "DELETE from Totmonete";
            MyDatabase.mycommand.ExecuteNonQuery();

            double d = 0;
            // d is reset to 0 before each parse, so a field that fails to parse is saved as 0
            // instead of repeating the previous field's value.
            try { d=0; d = Convert.ToDouble(FindViewById<TextView>(Resource.Id.txt_mon500).Text); } catch { }
            // double.ToString follows the current culture, so a decimal comma is replaced by a dot
            // to form a valid SQL number; for example, 12,5 becomes 12.5.
            MyDatabase.mycommand.CommandText = @"INSERT INTO TOTMONETE VALUES ( '500', " + d.ToString().Replace(",", ".") + " )";
            MyDatabase.mycommand.ExecuteNonQuery();

            try { d=0; d = Convert.ToDouble(FindViewById<TextView>(Resource.Id.txt_mon200).Text); } catch { }
            MyDatabase.mycommand.CommandText = @"INSERT INTO TOTMONETE VALUES ( '200', " + d.ToString().Replace(",", ".") + " )";
            MyDatabase.mycommand.ExecuteNonQuery();

            try { d=0; d = Convert.ToDouble(FindViewById<TextView>(Resource.Id.txt_mon100).Text) ; } catch { }
            MyDatabase.mycommand.CommandText = @"INSERT INTO TOTMONETE VALUES ( '100', " + d.ToString().Replace(",", ".") + " )";
            MyDatabase.mycommand.ExecuteNonQuery();

            try { d=0; d = Convert.ToDouble(FindViewById<TextView>(Resource.Id.txt_mon50).Text) ; } catch { }
            MyDatabase.mycommand.CommandText = @"INSERT INTO TOTMONETE VALUES ( '50', " + d.ToString().Replace(",", ".") + " )";
            MyDatabase.mycommand.ExecuteNonQuery();

            try { d=0; d = Convert.ToDouble(FindViewById<TextView>(Resource.Id.txt_mon20).Text); } catch { }
            MyDatabase.mycommand.CommandText = @"INSERT INTO TOTMONETE VALUES ( '20', " + d.ToString().Replace(",", ".") + " )";
            MyDatabase.mycommand.ExecuteNonQuery();

                try
                { d=0; d = Convert.ToDouble(FindViewById<TextView>(Resource.Id.txt_mon10).Text); }
                catch { }
            MyDatabase.mycommand.CommandText = @"INSERT INTO TOTMONETE VALUES ( '10', " + d.ToString().Replace(",", ".") + " )";
            MyDatabase.mycommand.ExecuteNonQuery();

            try
            { d=0; d = Convert.ToDouble(FindViewById<TextView>(Resource.Id.txt_mon5).Text) ; }
            catch { }
            MyDatabase.mycommand.CommandText = @"INSERT INTO TOTMONETE VALUES ( '5', " + d.ToString().Replace(",", ".") + " )";
            MyDatabase.mycommand.ExecuteNonQuery();

            try { d=0; d = Convert.ToDouble(FindViewById<TextView>(Resource.Id.txt_mon).Text) ; } catch { }
            // Loose coins and cheques are stored as amounts, matching how Calcola_Totali adds
            // them.
            MyDatabase.mycommand.CommandText = @"INSERT INTO TOTMONETE VALUES ( 'MONETE', " + d.ToString().Replace(",", ".") + " )";
            MyDatabase.mycommand.ExecuteNonQuery();

            try { d=0;  d = Convert.ToDouble(FindViewById<TextView>(Resource.Id.txt_assegno_totale).Text) ; } catch { }
            MyDatabase.mycommand.CommandText = @"INSERT INTO TOTMONETE VALUES ( 'ASSEGNI', " + d.ToString().Replace(",", ".") + " )";
            MyDatabase.mycommand.ExecuteNonQuery();

        }
    }
}
