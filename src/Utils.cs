/*
 * Static helpers with no state of their own, covering dialogs, network checks, colour unpacking,
 * PDF view intents, map address text and printer settings. The id overload of CreatePdfIntent
 * builds a path and delegates to the file-name overload. LoadConfig fills Printer1Data from the
 * PRINTER1 preferences.
 */
using System;
using System.Data;
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Locations;
using Android.Media;
using Android.Net;
using Android.OS;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Widget;
using Android.App;
using Android.Graphics.Pdf;
using System.Timers;
using Xamarin.Essentials;
using System.IO;


using Java.IO;
using Java.Util;




namespace IxteNia
{
    public static class Utils
    {
        /// <summary>
        /// Meant as a dialog button handler; a sender that is not an AlertDialog is ignored.
        /// </summary>
        public static void DialogDismisserClick(object sender, Android.Content.DialogClickEventArgs e)
        {
            if (sender is Android.App.AlertDialog)
            {
                ((Android.App.Dialog)(sender as Android.App.AlertDialog)).Dismiss();
            }
        }
        public static Boolean GetNetworkConnection(ConnectivityType cnType)
        {
            var connectivityManager = (ConnectivityManager)Android.App.Application.Context.GetSystemService(Context.ConnectivityService);
            NetworkInfo[] netInfo = connectivityManager.GetAllNetworkInfo();
            if ((netInfo == null) || (netInfo.Length == 0)) return false;
            for (int i = 0; i < netInfo.Length; i++)
            {
                // The first entry of the matching type decides the result, and later entries of
                // that type are not checked; no entries or no match gives false.
                if (netInfo[i].Type == cnType)
                {
                    return netInfo[i].IsConnected;
                }
            }
            return false;
        }
        /// <summary>
        /// Reads c as 0xAARRGGBB, one byte per shift; for example 0x80FF0000 gives alpha 128, red
        /// 255, green 0, blue 0.
        /// </summary>
        public static Color ColorFromInt(int c)
        {
            int blue = c & 0xff;
            c = c >> 8;
            int green = c & 0xff;
            c = c >> 8;
            int red = c & 0xff;
            c = c >> 8;
            int alpha = c & 0xff;
            return Color.Argb(alpha, red, green, blue);
        }
        public static Intent CreatePdfIntent(String fName)
        {
            Android.Net.Uri path = Android.Net.Uri.Parse("file:///" + fName);
            Intent pdfIntent = new Intent(Intent.ActionView);
            pdfIntent.SetDataAndType(path, "application/pdf");
            pdfIntent.SetFlags(ActivityFlags.NewTask | ActivityFlags.NewDocument);
            return pdfIntent;
        }
        public static Intent CreatePdfIntent(int id)
        {
                // For id 7 this is 7_rpt.pdf in the personal folder.
                String fileName = System.IO.Path.Combine(System.Environment.GetFolderPath(System.Environment.SpecialFolder.Personal), String.Format("{0}_rpt.pdf", id));
            return CreatePdfIntent(fileName);
        }
        public static string GetMapUrl(string addr, string cap, string city)
        {
            // Only addr has spaces turned into plus signs and slashes dropped, and an empty cap is
            // left out: "Via Roma 1", "", "Pisa" gives Via+Roma+1,+Pisa.
            return addr.Replace(" ", "+").Replace("/", "") +","+ (cap.Length==0? "": "+"+ cap+",") + "+" + city;
        }

        public static bool LoadConfig()
        {
            ISharedPreferences settings = null;
            try
            {
                settings = Android.App.Application.Context.GetSharedPreferences("PRINTER1", FileCreationMode.Private);
            }
            catch (Exception)
            {
                return false;
            }
            // If any read or conversion throws, for example UUID.FromString rejecting the stored
            // text, the method returns false, and any fields assigned before the exception keep
            // their new values.
            try
            {
                Printer1Data.Name =  settings.GetString("PrinterName", "");
                Printer1Data.MACAddress = settings.GetString("PrinterAddress", "");
                Printer1Data.Uuid = UUID.FromString(settings.GetString("PrinterServiceUUID", ""));
                Printer1Data.SvcType = (ServiceType)settings.GetInt("PrinterServiceType", -1);
            }
            catch (Exception)
            {
                return false;
            }
            return true;
        }



    }

}
