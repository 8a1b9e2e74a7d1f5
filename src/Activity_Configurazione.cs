/*
 * Shows the Bluetooth printer details held in Printer1Data and lets the user pick another device.
 * The discover button opens BluetoothDeviceList with request code 15; when that returns Ok,
 * OnActivityResult reads Printer1Data into the three text fields again, and the exit button closes
 * the screen.
 */
using System;

using Android.App;
using Android.Bluetooth;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;

namespace IxteNia
{
	[Activity (Label = "Configurazione")]    
	public class Configurazione : Activity
	{
		protected override void OnCreate (Bundle savedInstanceState)
		{
			base.OnCreate (savedInstanceState);

			SetContentView(Resource.Layout.Layout_Configurazione);

			FindViewById<TextView >(Resource.Id.txt_printer1name).Text = Printer1Data.Name;
			FindViewById<TextView >(Resource.Id.txt_printer1address).Text = Printer1Data.MACAddress;
			// A null Uuid is shown as an empty string instead of calling ToString on it.
			FindViewById<TextView >(Resource.Id.txt_printer1uuid).Text = Printer1Data.Uuid== null ? "" : Printer1Data.Uuid.ToString();

			FindViewById<Button>(Resource.Id.btn_printer1discover).Click += PrinterDiscoverHandler;
			FindViewById<Button>(Resource.Id.btn_printer1exit).Click += PrinterExit;

		}

		void PrinterDiscoverHandler (object sender, EventArgs e)
		{
			Intent newIntent = new Intent (this, typeof(BluetoothDeviceList));
			// OnActivityResult checks for request code 15 to recognise the result of this call.
			StartActivityForResult (newIntent, 15);
        }

		void PrinterExit (object sender, EventArgs e)
		{
			Finish ();
        }

		/// <summary>
		/// Any other request code goes to the base class. A cancelled result for code 15 leaves the
		/// fields unchanged.
		/// </summary>
		protected override void OnActivityResult (int requestCode, Result resultCode, Intent data)
		{
			if (requestCode == 15) {
				if (resultCode == Result.Ok) {
					FindViewById<TextView >(Resource.Id.txt_printer1name).Text = Printer1Data.Name == null ? "" : Printer1Data.Name ;
					FindViewById<TextView >(Resource.Id.txt_printer1address).Text = Printer1Data.MACAddress == null ? "" : Printer1Data.MACAddress;
				    FindViewById<TextView >(Resource.Id.txt_printer1uuid).Text = Printer1Data.Uuid== null ? "" : Printer1Data.Uuid.ToString();
				}
			} else {
				base.OnActivityResult (requestCode, resultCode, data);
			}
		}
    }
}
