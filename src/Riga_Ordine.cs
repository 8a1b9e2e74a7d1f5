/*
 * Declares the field state of a partial Android activity labelled "Riga ordine" with no title bar;
 * static fields are shared by every instance in the process, while the rest belong to each
 * activity object.
 */
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Graphics;
using Android.Media;
using Android.OS;
using Android.Provider;
using Android.Text;
using Android.Util;
using Android.Views;
using Android.Views.InputMethods;
using Android.Widget;
using Android.Runtime;
using Android.Locations;
using Android.Preferences;
using System.Security.Cryptography.X509Certificates;

namespace IxteNia
{
    [Activity(Label = "Riga ordine", Theme = "@android:style/Theme.NoTitleBar")]
    
    public partial class Riga_Ordine : Activity
    {
        /// <summary>
        /// Being static, this list view and dialog are held across activity instances rather than
        /// recreated with each one.
        /// </summary>
        static ListView listaBors;
        static Dialog dialog_cons;
        /// <summary>
        /// Static flag that starts false; a value set by one instance stays visible to later ones.
        /// </summary>
        static bool No_CalcolaTotali = false;
        Android.App.AlertDialog.Builder bui_bors;
        double old_qtaven = 0, margmax = 0;
        /// <summary>
        /// Static totals start at zero and keep their values across instances until the process
        /// ends.
        /// </summary>
        static double Consuntivo_Fat = 0;
        static double Consuntivo_Oma = 0;

        /// <summary>
        /// Per-instance numeric state; each value starts at zero when the activity object is
        /// created.
        /// </summary>
        double omabors = 0;
        double scontobors = 0;
        Android.Views.View text_entry_Consfat;
        Android.Views.View view_NoteOrdine;
        EditText myEdit;
        int qta_storico = 0;
        double cuazBott = 0;
        double cauzCart = 0;
        double totale_netto = 0;
        double marggru = 0;
        string smsgNoLotti = "";
        double TOTSCONTI = 0, SCONTISTANDARD = 0;
        int incrementa = 0;
        double scontomax_enterprise = 0;
        /// <summary>
        /// Both flags start false for each new activity object.
        /// </summary>
        bool DaRiepilogo = false;
        bool Adding = false;
        double qtalottobarcode = 0;
    }
}
