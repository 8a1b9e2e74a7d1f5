/*
 * Feeds a RecyclerView with discovered Bluetooth devices, one row per device address, and raises
 * an event when a row is clicked. Devices enter through AddItem, which keeps a single entry per
 * address and may replace it. OnBindViewHolder fills a row with name, address and an icon chosen
 * from the device's major and minor class. OnCreateViewHolder hands each view holder the
 * OnDeviceSelected callback, so clicks reach DeviceSelected with the row position. Neither AddItem
 * nor ClearList raises RecyclerView change notifications, so the caller has to notify the adapter
 * after using them.
 */
using System;
using System.Collections.Generic;
using Android.App;
using Android.Bluetooth;
using Android.Graphics.Drawables;
using Android.Views;
using AndroidX.RecyclerView.Widget;
using IxteNia.DefinizioneTipi;

namespace IxteNia.Adapters
{
    public class adBluetoothAdapter : RecyclerView.Adapter
    {
        /// <summary>
        /// Raw DeviceClass value that OnBindViewHolder compares against to pick the printer icon
        /// among Imaging devices.
        /// </summary>
        const int ImagingPrinter = 1664;

        Activity _ctx;

        /// <summary>
        /// Rows in display order; ItemCount, GetItem and the positions given to binding all index
        /// into this list.
        /// </summary>
        public List<BluetoothDevice> _list;

        int _selectedItem;

        /// <summary>
        /// Carries the clicked row position, and fires only when that position is below the list
        /// count.
        /// </summary>
        public event EventHandler<int> DeviceSelected;

        public adBluetoothAdapter(Activity _a) : base()
        {
            _ctx = _a;
            _list = new List<BluetoothDevice>();
        }

        public override int ItemCount
        {
            get { return _list.Count; }
        }

        /// <summary>
        /// Returns null rather than throwing when i is at or past the end of the list.
        /// </summary>
        public BluetoothDevice GetItem(int i)
        {
            if (i < _list.Count)
                return _list[i];
            return null;
        }

        void OnDeviceSelected(int pos)
        {
            // A position past the end clears the selection to -1 and raises no event.
            if (pos < _list.Count)
            {
                _selectedItem = pos;
                DeviceSelected?.Invoke(this, pos);
            }
            else
                _selectedItem = -1;
        }

        public void ClearList()
        {
            _list.Clear();
        }

        /// <summary>
        /// Keeps one entry per Address. A new address is appended and its index returned. A known
        /// address is replaced only when the incoming DeviceClass is numerically higher, in which
        /// case subst is set true and the existing index is returned; otherwise nothing changes and
        /// -1 comes back. Example: stored class 0, incoming 1664 gives a replacement; an equal or
        /// lower incoming class gives -1.
        /// </summary>
        public int AddItem(BluetoothDevice d, out bool subst)
        {
            subst = false;
            for (int i = 0; i < _list.Count; i++)
            {
                if (_list[i].Address == d.Address)
                {
                    if (_list[i].BluetoothClass.DeviceClass < d.BluetoothClass.DeviceClass)
                    {
                        subst = true;
                        _list[i] = d;
                        return i;
                    }
                    else
                        return -1;
                }
            }
            _list.Add(d);
            return _list.Count - 1;
        }

        public override void OnBindViewHolder(RecyclerView.ViewHolder holder, int position)
        {
            var h = (BluetoothDeviceItemViewHolder)holder;

            BluetoothDevice _item = _list[position];
            // A null entry shows a placeholder row with an empty address and a hidden icon.
            if (_item == null)
            {
                h.devName.Text = "Nessun dispositivo";
                h.devAddress.Text = "";
                h.devType.Visibility = ViewStates.Invisible;
                return;
            }
            h.devName.Text = _item.Name;
            h.devAddress.Text = _item.Address;
            // Zero means no icon, and it stays zero when the major class matches none of the cases
            // below.
            int img = 0;
            switch (_item.BluetoothClass.MajorDeviceClass)
            {
                case MajorDeviceClass.Misc:
                case MajorDeviceClass.Uncategorized:
                    img = Resource.Drawable.small_bluetooth256;
                    break;
                case MajorDeviceClass.Computer:
                    // The minor class refines the icon, and unlisted kinds fall back to the
                    // default for the major class.
                    switch (_item.BluetoothClass.DeviceClass)
                    {
                        case DeviceClass.ComputerHandheldPcPda:
                        case DeviceClass.ComputerPalmSizePcPda: img = Resource.Drawable.bluetooth_mini_tablet; break;
                        case DeviceClass.ComputerWearable: img = Resource.Drawable.small_wearables64; break;
                        case DeviceClass.ComputerLaptop: img = Resource.Drawable.laptop64; break;
                        default: img = Resource.Drawable.computer64; break;
                    }
                    break;
                case MajorDeviceClass.Phone:
                    switch (_item.BluetoothClass.DeviceClass)
                    {
                        case DeviceClass.PhoneCellular: img = Resource.Drawable.bluetooth_phone_in_hand; break;
                        case DeviceClass.PhoneSmart: img = Resource.Drawable.bluetooth_phone; break;
                        case DeviceClass.PhoneModemOrGateway: img = Resource.Drawable.modem64; break;
                        default: img = Resource.Drawable.phone64; break;
                    }
                    break;
                case MajorDeviceClass.Networking: img = Resource.Drawable.network64; break;
                case MajorDeviceClass.AudioVideo:
                    switch (_item.BluetoothClass.DeviceClass)
                    {
                        case DeviceClass.AudioVideoMicrophone: img = Resource.Drawable.microphone_test2_64; break;
                        case DeviceClass.AudioVideoLoudspeaker: img = Resource.Drawable.bluetooth_speaker; break;
                        case DeviceClass.AudioVideoHeadphones: img = Resource.Drawable.bluetooth_headset; break;
                        case DeviceClass.AudioVideoHandsfree: img = Resource.Drawable.handsfree64; break;
                        case DeviceClass.AudioVideoWearableHeadset: img = Resource.Drawable.headset64; break;
                        case DeviceClass.AudioVideoVideoMonitor: img = Resource.Drawable.monitor64; break;
                        case DeviceClass.AudioVideoPortableAudio: img = Resource.Drawable.music64; break;
                        case DeviceClass.AudioVideoVideoCamera:
                        case DeviceClass.AudioVideoCamcorder: img = Resource.Drawable.camcord64; break;
                        default: img = Resource.Drawable.player; break;
                    }
                    break;
                case MajorDeviceClass.Peripheral: img = Resource.Drawable.keyboard64; break;
                case MajorDeviceClass.Imaging:
                    // DeviceClass is cast to int because the printer value is held as a plain
                    // number rather than an enum member.
                    if ((int)_item.BluetoothClass.DeviceClass == ImagingPrinter)
                        img = Resource.Drawable.printer64;
                    else
                        img = Resource.Drawable.imaging64;
                    break;
                case MajorDeviceClass.Wearable: img = Resource.Drawable.small_wearables64; break;
                case MajorDeviceClass.Toy: img = Resource.Drawable.toys; break;
                case MajorDeviceClass.Health: img = Resource.Drawable.heart3; break;
            }

            // The icon is hidden when no case supplied a drawable.
            if (img == 0)
                h.devType.Visibility = ViewStates.Invisible;
            else
                h.devType.SetImageDrawable(Application.Context.GetDrawable(img));
        }

        public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
        {
            View itemView = LayoutInflater.From(parent.Context).
                        Inflate(Resource.Layout.fragment_BluetoothDevRV, parent, false);
            // Marked clickable so the row can receive taps.
            itemView.Clickable = true;

            // Passing OnDeviceSelected as the callback ties row clicks to the DeviceSelected
            // event.
            BluetoothDeviceItemViewHolder vh = new BluetoothDeviceItemViewHolder(itemView, OnDeviceSelected);
            return vh;
        }
    }
}
