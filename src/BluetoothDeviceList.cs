/*
 * Lets the user pick a Bluetooth device to store as one of two printer slots. It lists bonded
 * devices on start and runs discovery on demand to list others. On selection it pairs the device
 * if needed, then records the device's address, name and matching service UUID into Printer1Data
 * or Printer2Data, by CommonVars._printerIndex, and saves them to shared preferences. A nested
 * BroadcastReceiver turns system Bluetooth broadcasts into C# events. The activity subscribes to
 * those events only while a scan or pairing is in progress, and undoes each subscription together
 * with UnregisterReceiver. The activity's result stays Canceled unless a device is stored, and
 * every error dialog closes the activity when dismissed.
 */
using Android.App;
using Android.Bluetooth;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using IxteNia.Adapters;
using System;
using System.Collections.Generic;


namespace IxteNia
{
    /// <summary>
    /// Declaring orientation and keyboard-hidden changes means Android does not recreate the
    /// activity on rotation, so a running scan and both lists survive it; the dialog theme shows
    /// the picker as a floating window.
    /// </summary>
    [Activity(ConfigurationChanges = Android.Content.PM.ConfigChanges.Orientation | Android.Content.PM.ConfigChanges.KeyboardHidden,
        Label = "Lista dispositivi Bluetooth",
        Theme = "@style/Theme.DialogNoWidth")]
    public class BluetoothDeviceList : Activity
    {
        private const string UNIT_NAME = "BluetoothDeviceList";

        // Request code
        private const int BT_ENABLE_REQUEST = 9;

        // Local variables
        private BluetoothAdapter _btAdapter;

        // Paired devices data
        private adBluetoothAdapter _adPairedDevs;
        // Available devices data
        private adBluetoothAdapter _adAvailableDevs;
        // Events receiver
        private BluetoothBroadcastReceiver _btReceiver;

        // Visual controls
        private AndroidX.RecyclerView.Widget.RecyclerView _pairedRecyclerView;
        /// <summary>
        /// Lists devices reported by discovery, plus a single null placeholder row when a scan ends
        /// with none found.
        /// </summary>
        private AndroidX.RecyclerView.Widget.RecyclerView _availableReciclerView;
        /// <summary>
        /// Toggles discovery; its text switches between the scan label and the scanning label to
        /// show which state is active.
        /// </summary>
        Button _scanButton;

        // A local objects
        Intent _foundIntent;
        Intent _nameIntent;
        Intent _startIntent;
        Intent _stopIntent;
        Intent _bondIntent;

        // BluetoothBroadcastReceiver definitions

        /***********************************************
         * CLASS BluetoothBroadcastReceiver: it's a receiver for
         * bluetooth broadcast event.
         **********************************************/
        public class BluetoothBroadcastReceiver : BroadcastReceiver
        {
            /// <summary>
            /// Raised from OnReceive; receivers registered without a handler get broadcasts on the
            /// main thread, so subscribers can update the lists and button directly.
            /// </summary>
            public event DeviceFound OnDeviceFound;
            public event DeviceNameChanged OnDeviceNameChanged;
            public event DiscoveryStarted OnDiscoveryStarted;
            public event DiscoveryFinished OnDiscoveryFinished;
            public event BondStateChanged OnBondStateChanged;

            public BluetoothBroadcastReceiver() : base()
            {
            }

            /// <summary>
            /// Dispatches on the intent action to the matching event; the null-conditional invoke
            /// makes a broadcast with no subscriber a no-op, and any other action falls through the
            /// switch unhandled.
            /// </summary>
            public override void OnReceive(Context context, Intent intent)
            {
                string action = intent.Action;
                BluetoothDevice btDev = null;

                switch (action)
                {
                    // When discovery finds a device
                    case BluetoothDevice.ActionFound:
                        // Get the BluetoothDevice object from the Intent
                        btDev = (BluetoothDevice)intent.GetParcelableExtra(BluetoothDevice.ExtraDevice);
                        OnDeviceFound?.Invoke(btDev);
                        break;

                    // When discovery changes the device name
                    case BluetoothDevice.ActionNameChanged:
                        // Get the BluetoothDevice object from the Intent
                        btDev = (BluetoothDevice)intent.GetParcelableExtra(BluetoothDevice.ExtraDevice);
                        OnDeviceNameChanged?.Invoke(btDev);
                        break;

                    // Whe discovery starts
                    case BluetoothAdapter.ActionDiscoveryStarted:
                        OnDiscoveryStarted?.Invoke();
                        break;

                    // When discovery is finished
                    case BluetoothAdapter.ActionDiscoveryFinished:
                        OnDiscoveryFinished?.Invoke();
                        break;

                    // Bond state changed
                    case BluetoothDevice.ActionBondStateChanged:
                        // Get the BluetoothDevice object from the Intent
                        btDev = (BluetoothDevice)intent.GetParcelableExtra(BluetoothDevice.ExtraDevice);
                        // Both bond states default to -1 when the extra is missing, and -1 casts
                        // to a Bond value matching none of the named states, so
                        // _btReceiver_OnBondStateChanged then finishes with Result.FirstUser.
                        Bond bondSt1 = (Bond)intent.GetIntExtra(BluetoothDevice.ExtraPreviousBondState, -1);
                        Bond bondSt2 = (Bond)intent.GetIntExtra(BluetoothDevice.ExtraBondState, -1);
                        OnBondStateChanged?.Invoke(btDev, bondSt1, bondSt2);
                        break;
                }
            }

            // Subscription delegates definition
            // Bond state changed
            public delegate void BondStateChanged(BluetoothDevice bd, Bond oldState, Bond newState);
            // Device found 
            public delegate void DeviceFound(BluetoothDevice bd);
            // Device name changed
            public delegate void DeviceNameChanged(BluetoothDevice bd);
            public delegate void DiscoveryFinished();
            public delegate void DiscoveryStarted();
        }
        // End BluetoothBroadcastReceiver

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);

            // Set the progress that appears at window header
            RequestWindowFeature(WindowFeatures.IndeterminateProgress);
            // Set this view
            SetContentView(Resource.Layout.main_bluetooth_device_list);
            // Set return value in case of backpressed
            SetResult(Result.Canceled);

            // Initializing visual controls
            _scanButton = FindViewById<Button>(Resource.Id.button_scan);
            _scanButton.Text = GetString(Resource.String.button_scan);
            // Acts as a toggle: while the adapter is scanning, a click cancels the scan; otherwise
            // the available list is emptied and redrawn before a new scan, so devices from an
            // earlier scan do not linger.
            _scanButton.Click += delegate
            {
                // If we're already discovering, stop it
                if ((_btAdapter != null) && _btAdapter.IsDiscovering)
                {
                    StopDeviceDiscovery();
                }
                else
                {
                    // Resetting available list
                    if (_adAvailableDevs != null)
                    {
                        _adAvailableDevs.ClearList();
                        _adAvailableDevs.NotifyDataSetChanged();
                    }

                    // Restarting discovery
                    StartDeviceDiscovery();
                }
            };

            // If the adapter is null, then Bluetooth is not suppoted
            if (BluetoothAdapter.DefaultAdapter == null)
            {
                // Without an adapter, nothing else is built, so the lists, adapters and receiver
                // stay null; hiding the scan button stops a scan from being started, and
                // dismissing the dialog finishes the activity.
                _scanButton.Visibility = ViewStates.Gone;
                var messageBox = new Android.App.AlertDialog.Builder(this).Create();
                messageBox.SetTitle(Resource.String.error_string);
                messageBox.SetMessage(GetString(Resource.String.BT_not_supported));
                messageBox.SetButton(GetString(Resource.String.ok), DialogDismissHandler);
                messageBox.Show();
            }
            else
            {
                // Initializing paired devices array adapter
                _adPairedDevs = new adBluetoothAdapter(this);
                _pairedRecyclerView = FindViewById<AndroidX.RecyclerView.Widget.RecyclerView>(Resource.Id.paired_devices);
                _pairedRecyclerView.SetLayoutManager(new AndroidX.RecyclerView.Widget.LinearLayoutManager(this, AndroidX.RecyclerView.Widget.LinearLayoutManager.Vertical, false));
                _pairedRecyclerView.SetAdapter(_adPairedDevs);
                // Both lists report a clicked row as a position; the handlers look up the device
                // at that position and ignore null rows.
                _adPairedDevs.DeviceSelected += PairedDevsDeviceSelected;


                // Initialize new devices array adapter
                _adAvailableDevs = new adBluetoothAdapter(this);
                _availableReciclerView = FindViewById<AndroidX.RecyclerView.Widget.RecyclerView>(Resource.Id.available_devices);
                _availableReciclerView.SetLayoutManager(new AndroidX.RecyclerView.Widget.LinearLayoutManager(this, AndroidX.RecyclerView.Widget.LinearLayoutManager.Vertical, false));
                _availableReciclerView.SetAdapter(_adAvailableDevs);
                _adAvailableDevs.DeviceSelected += AvailableDevsDeviceSelected;

                // Creating the receiver of discovery event
                _btReceiver = new BluetoothBroadcastReceiver();
            }
        }
        /// <summary>
        /// Runs on every start, so the bonded list is cleared and refilled from the adapter each
        /// time instead of accumulating duplicates. If Bluetooth is off, the system enable prompt
        /// is launched, and its answer arrives in OnActivityResult with BT_ENABLE_REQUEST.
        /// </summary>
        protected override void OnStart()
        {
            base.OnStart();

            // Local adapter
            _btAdapter = BluetoothAdapter.DefaultAdapter;

            // Bluetooth not supported: the error dialog is already shown
            if (_btAdapter == null)
                return;

            // Get the paired device list and fill the related list view
            ICollection<BluetoothDevice> pairedDevices = _btAdapter.BondedDevices;
            _adPairedDevs.ClearList();
            if (pairedDevices.Count > 0)
            {
                // The out flag of AddItem is not used when filling the freshly cleared list.
                bool res;
                foreach (var dev in pairedDevices)
                    _adPairedDevs.AddItem(dev, out res);
                _adPairedDevs.NotifyDataSetChanged();
            }

            // Request user to enable it
            if (!_btAdapter.IsEnabled)
            {
                Intent enableBTIntent = new Intent(BluetoothAdapter.ActionRequestEnable);
                StartActivityForResult(enableBTIntent, BT_ENABLE_REQUEST);
            }
        }
        /// <summary>
        /// Handles only the enable prompt. On Ok it still calls Enable() and reports failure; any
        /// other result means Bluetooth stayed off. Both error dialogs finish the activity on
        /// dismissal, and other request codes go to the base class.
        /// </summary>
        protected override void OnActivityResult(int requestCode, [GeneratedEnum] Result resultCode, Intent data)
        {
            switch (requestCode)
            {
                case BT_ENABLE_REQUEST:
                    if (resultCode == Result.Ok)
                    {
                        // Exit if enabling is not possible
                        if (!_btAdapter.Enable())
                        {
                            var messageBox = new AlertDialog.Builder(this).Create();
                            messageBox.SetTitle(Resource.String.error_string);
                            messageBox.SetMessage(GetString(Resource.String.BT_enabling_error));
                            messageBox.SetButton(GetString(Resource.String.ok), DialogDismissHandler);
                            messageBox.Show();
                        }
                    }
                    else
                    {
                        var messageBox = new AlertDialog.Builder(this).Create();
                        messageBox.SetTitle(Resource.String.error_string);
                        messageBox.SetMessage(GetString(Resource.String.BT_closed));
                        messageBox.SetButton(GetString(Resource.String.ok), DialogDismissHandler);
                        messageBox.Show();
                    }
                    break;
                default:
                    // Call the base class if not managed here
                    base.OnActivityResult(requestCode, resultCode, data);
                    break;
            }

        }
        /// <summary>
        /// The scan is cancelled whenever the activity leaves the foreground, which also
        /// unregisters the receiver and returns the scan button to its idle label.
        /// </summary>
        protected override void OnPause()
        {
            // Make sure we're not doing discovery anymore
            StopDeviceDiscovery();
            base.OnPause();
        }
        /// <summary>
        /// Releases the managed wrappers of the receiver and the adapter, and nulls the fields so
        /// later null checks treat them as gone.
        /// </summary>
        protected override void OnDestroy()
        {
            if (_btReceiver != null)
            {
                _btReceiver.Dispose();
                _btReceiver = null;
            }


            if (_btAdapter != null)
            {
                _btAdapter.Dispose();
                _btAdapter = null;
            }

            base.OnDestroy();
        }

        /// <summary>
        /// Shared by every error dialog: dismissing it also ends the activity, which returns
        /// whatever result was last set, Canceled unless a device was stored.
        /// </summary>
        private void DialogDismissHandler(object sender, DialogClickEventArgs e)
        {
            ((AlertDialog)sender).Dismiss();
            Finish();
        }
        /// <summary>
        /// Cancels any running scan first, then subscribes the handlers and registers the one
        /// receiver under four action filters before asking the adapter to scan, so the started
        /// broadcast is not missed. If StartDiscovery returns false, everything just registered is
        /// undone and a toast is shown, leaving the button label unchanged.
        /// </summary>
        private void StartDeviceDiscovery()
        {
            // Make sure that there is no discovery going on now
            StopDeviceDiscovery();

            // Register discovery events
            RegisterDiscoveryEvents(true);

            // Register for broadcast of events related to discovery
            _foundIntent = RegisterReceiver(_btReceiver, new IntentFilter(BluetoothDevice.ActionFound));
            _nameIntent = RegisterReceiver(_btReceiver, new IntentFilter(BluetoothDevice.ActionNameChanged));
            _stopIntent = RegisterReceiver(_btReceiver, new IntentFilter(BluetoothAdapter.ActionDiscoveryFinished));
            _startIntent = RegisterReceiver(_btReceiver, new IntentFilter(BluetoothAdapter.ActionDiscoveryStarted));

            // Start the discovery
            if (!_btAdapter.StartDiscovery())
            {
                LocalUnregisterReceiver(_btReceiver);

                // Show error message
                Toast.MakeText(this, GetString(Resource.String.BT_discovery_error), ToastLength.Long).Show();
            }
            else
                _scanButton.Text = GetString(Resource.String.scanning_devices);
        }
        /// <summary>
        /// Undoes StartDeviceDiscovery in one place: handler subscriptions first, then the receiver
        /// registration, then disposal of the sticky intents RegisterReceiver returned, any of
        /// which may be null.
        /// </summary>
        private void LocalUnregisterReceiver(BroadcastReceiver br)
        {
            // Unregister discovery events
            RegisterDiscoveryEvents(false);

            // Unregister broadcast listeners
            UnregisterReceiver(br);

            // Free broadcast data objects
            if (_foundIntent != null)
                _foundIntent.Dispose();
            if (_nameIntent != null)
                _nameIntent.Dispose();
            if (_startIntent != null)
                _startIntent.Dispose();
            if (_stopIntent != null)
                _stopIntent.Dispose();
        }
        /// <summary>
        /// Adds (r true) or removes (r false) the four discovery handlers. Calls must pair up,
        /// since adding twice makes each broadcast run a handler twice; the start-failure, stop and
        /// finished paths each remove them through LocalUnregisterReceiver.
        /// </summary>
        private void RegisterDiscoveryEvents(bool r)
        {
            // Receiver not initialized? return
            if (_btReceiver == null) 
                return;

            if (r)
            {
                _btReceiver.OnDeviceFound += _btReceiver_OnDeviceFound;
                _btReceiver.OnDeviceNameChanged += _btReceiver_OnDeviceNameChanged;
                _btReceiver.OnDiscoveryStarted += _btReceiver_OnDiscoveryStarted;
                _btReceiver.OnDiscoveryFinished += _btReceiver_OnDiscoveryFinished;
            }
            else
            {
                // Removal mirrors the add order in reverse; removing a handler that was never
                // added leaves a C# event unchanged.
                _btReceiver.OnDiscoveryFinished -= _btReceiver_OnDiscoveryFinished;
                _btReceiver.OnDiscoveryStarted -= _btReceiver_OnDiscoveryStarted;
                _btReceiver.OnDeviceNameChanged -= _btReceiver_OnDeviceNameChanged;
                _btReceiver.OnDeviceFound -= _btReceiver_OnDeviceFound;
            }
        }

        // Receiver's events handling
        private void _btReceiver_OnDeviceNameChanged(BluetoothDevice bd)
        {
            // Finds the row whose address matches and replaces its device object so the new name
            // is shown, redrawing only that row; devices not in the available list are ignored,
            // and only the first match is updated.
            for (int i = 0; i < _adAvailableDevs.ItemCount; i++)
            {
                if (_adAvailableDevs._list[i].Address == bd.Address)
                {
                    _adAvailableDevs._list[i] = bd;
                    _adAvailableDevs.NotifyItemChanged(i);
                    break;
                }
            }

        }
        /// <summary>
        /// Bonded devices are skipped because OnStart already shows them in the paired list.
        /// </summary>
        private void _btReceiver_OnDeviceFound(BluetoothDevice device)
        {
            // If it's already paired, skip it, because it's been listed already
            if (device.BondState != Bond.Bonded)
            {
                // Add the device to the adapter
                bool alreadyFound;

                int index = _adAvailableDevs.AddItem(device, out alreadyFound);

                // A negative index means the adapter did not take the device, so no row is
                // redrawn. Otherwise an existing entry gets a change notification and a new one an
                // insert; for example, a device found again at index 3 only redraws row 3.
                if (index < 0) return;

                if (alreadyFound)
                    _adAvailableDevs.NotifyItemChanged(index);
                else
                    _adAvailableDevs.NotifyItemInserted(index);
            }
        }
        /// <summary>
        /// Ends a scan: hides the header progress that the started handler showed, undoes all
        /// discovery registrations and restores the scan label.
        /// </summary>
        private void _btReceiver_OnDiscoveryFinished()
        {

            SetProgressBarIndeterminateVisibility(false);

            LocalUnregisterReceiver(_btReceiver);

            // An empty result gets one null row, which AvailableDevsDeviceSelected skips when it
            // comes back as null; the next scan click clears it.
            if (_adAvailableDevs.ItemCount == 0)
            {
                bool res;
                _adAvailableDevs.AddItem(null, out res);
                _adAvailableDevs.NotifyItemInserted(0);
            }
            _scanButton.Text = GetString(Resource.String.button_scan);
        }
        private void _btReceiver_OnDiscoveryStarted()
        {
            SetProgressBarIndeterminateVisibility(true);
        }

        /// <summary>
        /// Acts only while the adapter reports a scan in progress, so calling it with no scan
        /// running, as OnPause and StartDeviceDiscovery may, changes nothing. Otherwise it cancels
        /// the scan and unregisters the receiver at once, without waiting for the finished
        /// broadcast.
        /// </summary>
        private void StopDeviceDiscovery()
        {
            // If doing discovery, stop it
            if ((_btAdapter != null) && _btAdapter.IsDiscovering)
            {
                _scanButton.Text = GetString(Resource.String.button_scan);
                // Stop the discovery sequence and unregister the broadcast events
                _btAdapter.CancelDiscovery();
                LocalUnregisterReceiver(_btReceiver);
            }
        }

        /// <summary>
        /// e is the clicked row position from the list adapter; null rows, such as the empty-result
        /// placeholder, are ignored.
        /// </summary>
        private void AvailableDevsDeviceSelected(object sender, int e)
        {
            // Get the selected device
            BluetoothDevice btDev = _adAvailableDevs.GetItem(e);
            if (btDev != null)
                DeviceListClick(btDev);
        }
        private void PairedDevsDeviceSelected(object sender, int e)
        {
            // Get the selected device
            BluetoothDevice btDev = _adPairedDevs.GetItem(e);
            if (btDev != null)
                DeviceListClick(btDev);
        }
        /// <summary>
        /// Stops any scan, then branches on bond state. An unbonded device gets a pairing request
        /// whose outcome arrives through _btReceiver_OnBondStateChanged. A device in any other
        /// state, bonding included, is stored at once via RegisterPrinter and closes the activity
        /// with Ok when that succeeds.
        /// </summary>
        private void DeviceListClick(BluetoothDevice _btDev)
        {
            // Make sure we're not discovering
            if (_btAdapter.IsDiscovering)
                StopDeviceDiscovery();

            // If the bond state is NONE and creation is accepted, registering for events
            if (_btDev.BondState == Bond.None)
            {
                // Registering for broadcast for bond state changes
                _btReceiver.OnBondStateChanged += _btReceiver_OnBondStateChanged;

                // Register for broadcast of events related to discovery
                _bondIntent = RegisterReceiver(_btReceiver, new IntentFilter(BluetoothDevice.ActionBondStateChanged));

                // Make the pairing request
                if (!_btDev.CreateBond())
                {
                    // CreateBond returning false means pairing never started, so the bond handler
                    // and receiver registration just made are undone before the error dialog,
                    // which finishes the activity.
                    _btReceiver.OnBondStateChanged -= _btReceiver_OnBondStateChanged;
                    UnregisterReceiver(_btReceiver);

                    var messageBox = new AlertDialog.Builder(this).Create();
                    messageBox.SetTitle(Resource.String.BT_pairing_error);
                    messageBox.SetMessage(GetString(Resource.String.BT_pairing_not_supported));
                    messageBox.SetButton(GetString(Resource.String.ok), DialogDismissHandler);
                    messageBox.Show();
                }
            }
            else
            {
                // On failure the result becomes Canceled, and the activity stays open unless
                // RegisterPrinter showed its own dialog.
                bool result = RegisterPrinter(_btDev);
                SetResult(result ? Result.Ok : Result.Canceled);
                if (result)
                    Finish();
            }
        }
        /// <summary>
        /// Writes the device address and name into the slot chosen by CommonVars._printerIndex (0
        /// or 1; other values touch no slot), then requires one of the device's advertised service
        /// UUIDs to equal the fixed UUID in serial. The address and name are stored before that
        /// check, so they stay in the slot even when false is returned. If the device reports no
        /// UUIDs at all, no dialog is shown and false is returned.
        /// </summary>
        private bool RegisterPrinter(BluetoothDevice _btDev)
        {
            bool result = false;

            switch (CommonVars._printerIndex)
            {
                case 0:
                    Printer1Data.MACAddress = _btDev.Address;
                    Printer1Data.Name = _btDev.Name;
                    break;
                case 1:
                    Printer2Data.MACAddress = _btDev.Address;
                    Printer2Data.Name = _btDev.Name;
                    break;
            }
            Android.OS.ParcelUuid[] uuids = _btDev.GetUuids();
            if (uuids != null)
            {
                // Ricerca del servizio seriale
                bool isSerial = false;
                Java.Util.UUID serial = Java.Util.UUID.FromString("00001101-0000-1000-8000-00805F9B34FB");
                int i = 0;
                // The loop stops right after the matching entry because i++ runs before the
                // condition fails, so the match sits at i - 1; for example, with three UUIDs
                // matching at index 1, i ends at 2 and uuids[1] is stored.
                for (; (i < uuids.Length) && (!isSerial); i++)
                {
                    string uu = uuids[i].Uuid.ToString();
                    // The comparison uses UUID.Equals rather than the string in uu, so letter case
                    // in the formatted text does not matter.
                    isSerial = uuids[i].Uuid.Equals(serial);
                }
                if (!isSerial)
                {
                    // Se non c'è il servizio seriale, errore
                    var messageBox = new AlertDialog.Builder(this).Create();
                    messageBox.SetTitle(GetString(Resource.String.BT_pairing_error));
                    // Unlike the other messages, this text is a literal rather than a string
                    // resource.
                    messageBox.SetMessage("Nessun servizio compatibile trovato");
                    messageBox.SetButton(GetString(Resource.String.ok), DialogDismissHandler);
                    messageBox.Show();
                    return false;
                }

                switch (CommonVars._printerIndex)
                {
                    case 0:
                        Printer1Data.Uuid = uuids[i - 1].Uuid;
                        Printer1Data.SvcType = ServiceType.SerialPrint;
                        break;
                    case 1:
                        Printer2Data.Uuid = uuids[i - 1].Uuid;
                        Printer2Data.SvcType = ServiceType.SerialPrint;
                        break;
                }

                // Save data into preferences
                result = SavePrinterParams();
            }
            // True only when a matching UUID was found and SavePrinterParams succeeded.
            return result;
        }
        // Handling the bond state changed event
        private void _btReceiver_OnBondStateChanged(BluetoothDevice bd, Bond oldState, Bond newState)
        {
            // FirstUser becomes the result if newState is none of the three handled values, such
            // as the -1 default from OnReceive.
            Result code = Result.FirstUser;
            switch (newState)
            {
                // Bonding is an intermediate state, so the subscription and receiver registration
                // stay in place for the final broadcast.
                case Bond.Bonding:
                    // Do not remove receiving
                    return;
                case Bond.Bonded:
                    if (RegisterPrinter(bd))
                    {
                        code = Result.Ok;
                        break;
                    }
                    // A bonded device without a matching service leaves the activity open with
                    // Canceled; RegisterPrinter's dialog, if shown, finishes it on dismissal.
                    _btReceiver.OnBondStateChanged -= _btReceiver_OnBondStateChanged;
                    UnregisterReceiver(_btReceiver);
                    SetResult(Result.Canceled);
                    return;
                case Bond.None:
                    code = Result.Canceled;
                    break;
            }
            // Success or a return to None ends the pairing: the handler and receiver are removed
            // before the activity closes with Ok or Canceled.
            _btReceiver.OnBondStateChanged -= _btReceiver_OnBondStateChanged;
            UnregisterReceiver(_btReceiver);
            SetResult(code);
            this.Finish();
        }

        /// <summary>
        /// Writes the selected slot's name, address, UUID as text and service type as an int under
        /// fixed keys in the private PRINTER1 preferences file, whichever slot is chosen. An
        /// exception while opening or writing, or a null editor, yields false.
        /// </summary>
        private bool SavePrinterParams()
        {
            ISharedPreferencesEditor prefEditor = null;

            try
            {
                prefEditor = GetSharedPreferences("PRINTER1", FileCreationMode.Private).Edit();
            }
            catch (Exception)
            {
                return false;
            }
            if (prefEditor == null)
                return false;
            try
            {
                switch (CommonVars._printerIndex)
                {
                    case 0:
                        prefEditor.PutString("PrinterName", Printer1Data.Name);
                        prefEditor.PutString("PrinterAddress", Printer1Data.MACAddress);
                        prefEditor.PutString("PrinterServiceUUID", Printer1Data.Uuid.ToString());
                        prefEditor.PutInt("PrinterServiceType", (int)Printer1Data.SvcType);
                        break;
                    case 1:
                        prefEditor.PutString("PrinterName", Printer2Data.Name);
                        prefEditor.PutString("PrinterAddress", Printer2Data.MACAddress);
                        prefEditor.PutString("PrinterServiceUUID", Printer2Data.Uuid.ToString());
                        prefEditor.PutInt("PrinterServiceType", (int)Printer2Data.SvcType);
                        break;
                }
                bool res = prefEditor.Commit();
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }
    }



}
