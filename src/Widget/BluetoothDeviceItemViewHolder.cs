/*
 * Keeps the image and two text views of one Bluetooth device row for an adapter to fill, and
 * reports each tap on the row to the supplied callback as the row's adapter position.
 */
using System;

using AndroidX.RecyclerView.Widget;

using Android.Widget;
using Android.Views;
using Android.Graphics;

using Android.Bluetooth;

namespace IxteNia.DefinizioneTipi
{
    public class BluetoothDeviceItemViewHolder : RecyclerView.ViewHolder
    {
        public ImageView devType { get; set; }
        public TextView devName { get; set; }
        public TextView devAddress { get; set; }
        private View _internalView;

        public BluetoothDeviceItemViewHolder(View itemView, Action<int> itemSelected) : base(itemView)
        {
            _internalView = itemView;
            devType = itemView.FindViewById<ImageView>(Resource.Id.deviceTypeImageView);
            devName = itemView.FindViewById<TextView>(Resource.Id.txtDeviceName);
            devAddress = itemView.FindViewById<TextView>(Resource.Id.txtDeviceAddress);

            // The position is read at click time, so it follows later moves, and it can be -1
            // while the row is unbound.
            _internalView.Click += (sender, e) => itemSelected(base.AdapterPosition);
        }
    }
}
