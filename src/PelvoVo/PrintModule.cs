/*
 * Sends one or two prepared print files to the configured Bluetooth printer over an RFCOMM socket,
 * then asks whether to print more copies. OnStart reads the intent extras and checks the adapter,
 * the radio, the stored MAC address and the remote device. Each failed check shows an alert and
 * returns, and noBthDlgHandler later acts on the button according to the static _bthDialog value.
 * When every check passes, PrintClickHandler calls PrintItem, which awaits AsyncSendDataToPrinter;
 * that method runs the blocking SendDataToPrinter on a worker thread. After each attempt,
 * NextCopyDialogHandler either finishes or offers another copy, looping back through
 * NextCopyHandler into PrintItem until _nCopy reaches 0 or the user picks NO, which goes to
 * Chiudi.
 */
using System;
using System.IO;
using System.Text;
using Android.App;
using Android.Bluetooth;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Widget;
using System.Collections.Generic;
using System.Threading;
using IxteNia.GestioneApplicazione;

namespace IxteNia
{
    [Activity(Label = "Stampa in corso....")]
    public class PrintModule : Activity
    {
        
        /// <summary>
        /// Size of each chunk read from a print file and written to the socket, with a pause after
        /// every chunk: a 3000-byte file goes out as 1024, 1024 and 952 bytes, so it gets three
        /// pauses.
        /// </summary>
        const int PRINT_BUFFER_SIZE = 1024;
        const int SOCKET_OPEN_RETRY = 3;
        /// <summary>
        /// Request code passed to StartActivityForResult when opening BluetoothDeviceList;
        /// OnActivityResult matches the result against it.
        /// </summary>
        const int REQUEST_DEVICE_LIST = 4;
        /// <summary>
        /// Request code whose result branch in OnActivityResult checks the bonded devices before
        /// printing.
        /// </summary>
        const int REQUEST_DEVICE_LIST_NOT_IN_LIST = 14;
        /// <summary>
        /// Intent extra key for the path of the main print file; the STREAM_NAME2 key holds an
        /// optional second file that is sent before it.
        /// </summary>
        const string STREAM_NAME = "it.sia.ixtenia.stream_name";
        const string STREAM_NAME2 = "it.sia.ixtenia.stream_name2";
        const string COPY_NUM = "it.sia.ixtenia.extra_copy_num";
        const int DEFAULT_COPY_NUM = 1;
        /// <summary>
        /// Static progress dialog, created lazily in PrintItem and released both in PrintItem's
        /// finally block and in OnStop.
        /// </summary>
        static ProgressDialog _progDial;
        BluetoothAdapter _bthAdapter = null;
        BluetoothDevice _btDev = null;
        ListView _lvDocs;
        /// <summary>
        /// Records which alert is on screen, so the shared noBthDlgHandler can tell what a button
        /// press means; it is set before each Show.
        /// </summary>
        static BluetoothDialog _bthDialog;
        /// <summary>
        /// Written on the worker thread in AsyncSendDataToPrinter and read back on the caller's
        /// side after the await.
        /// </summary>
        static Boolean _printResult;
        static Boolean _spareRows;
        string _streamName;
        string _streamName2;
        /// <summary>
        /// Remaining copies; it is decremented only after a successful send, and 0 makes
        /// NextCopyDialogHandler finish.
        /// </summary>
        int _nCopy;
        /// <summary>
        /// The value "1008" selects a flush and a longer pause per chunk in SendDataToPrinter, and
        /// the end-of-round step in Chiudi.
        /// </summary>
        string tipoStampa = "";
        /// <summary>
        /// "S" suppresses both follow-up calls in Chiudi.
        /// </summary>
        string NoMoney = "";

        enum BluetoothDialog
        {
            NoBluetooth,
            BluetoothError,
            Discover,
            NoSocket,
            NextCopy,
            NextDocument,
            NextDocumentError,
            PrinterNotInList,
            Retry,
            SkipDocument
        }

        /// <summary>
        /// Only sets the layout; all printing work starts in OnStart, so it runs again each time
        /// the activity becomes visible.
        /// </summary>
        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);
            SetContentView(Resource.Layout.PrintingLayout);
        }

        /// <summary>
        /// Releasing the adapter wrapper here means a later OnStart fetches DefaultAdapter again
        /// instead of reusing a disposed object.
        /// </summary>
        protected override void OnStop()
        {
            if (_progDial != null)
            {
                _progDial.Hide();
                _progDial.Dismiss();
                _progDial = null;
            }
            if (_bthAdapter != null)
            {
                _bthAdapter.Dispose();
                _bthAdapter = null;
            }
            base.OnStop();
        }

        /// <summary>
        /// Empty body, so the back button is ignored; the activity leaves only through dialog
        /// handlers calling Finish.
        /// </summary>
        public override void OnBackPressed()
        {
        }

        /// <summary>
        /// Single click handler for the alerts built in OnStart; it dismisses the dialog, then
        /// dispatches on _bthDialog.
        /// </summary>
        private void noBthDlgHandler(Object sender, Android.Content.DialogClickEventArgs e)
        {
            ((AlertDialog)sender).Dismiss();
            switch (_bthDialog)
            {
                // NoBluetooth and BluetoothError jump to the NoSocket case, so all three report
                // Canceled and close.
                case BluetoothDialog.NoBluetooth:
                    goto case BluetoothDialog.NoSocket;
                case BluetoothDialog.BluetoothError:
                    goto case BluetoothDialog.NoSocket;
                case BluetoothDialog.NoSocket:
                    SetResult(Result.Canceled);
                    // With the Bontal flag set, closing goes through Chiudi, which may run the
                    // end-of-round step when tipoStampa is "1008"; otherwise the activity just
                    // finishes.
                    if (Cl_Applicazione.Bontal)
                        Chiudi(this, null);
                    else
                        Finish();
                    break;
                // In OnStart, "NO" is attached with SetButton, which is the Positive button, and
                // "SI" with SetButton2, which is the Negative one. So Positive cancels, and
                // anything else opens the device list.
                case BluetoothDialog.Discover:
                    goto case BluetoothDialog.PrinterNotInList;
                case BluetoothDialog.PrinterNotInList:
                    if (e.Which == (int)DialogButtonType.Positive)
                    {
                        SetResult(Result.Canceled);
                        Finish();
                    }
                    else
                    {
                        Intent bthListIntent = new Intent(this, typeof(BluetoothDeviceList));
                        StartActivityForResult(bthListIntent, REQUEST_DEVICE_LIST);
                    }
                    break;
                // Negative sets _nCopy to 0 before PrintItem, so the NextCopyDialogHandler call
                // after that attempt finishes instead of asking again.
                case BluetoothDialog.NextCopy:
                    if (e.Which == (int)DialogButtonType.Negative)
                        _nCopy = 0;
                    PrintItem();
                    break;
                // Negative retries the print; any other button ends the activity without setting a
                // result.
                case BluetoothDialog.Retry:
                    if (e.Which == (int)DialogButtonType.Negative)
                        PrintItem();
                    else
                        Finish();
                    break;
                // For these two states the dialog is only dismissed; PrintItem sets
                // NextDocumentError before every send.
                case BluetoothDialog.NextDocument:
                    break;
                case BluetoothDialog.NextDocumentError:
                    break;
            }
        }

        /// <summary>
        /// Every failed check below shows an alert and returns, so the next step is chosen in
        /// noBthDlgHandler and not here.
        /// </summary>
        protected override void OnStart()
        {
            base.OnStart();
            Log.WriteLog("OnStart PrintModule");

            // Each extra is read inside its own try, so a failed read leaves that field as an
            // empty string and the other extras are still read.
            try
            {
                _streamName = (string)Intent.GetStringExtra(STREAM_NAME);
            }
            catch
            {
                _streamName = "";
            }
            try
            {
                _streamName2 = (string)Intent.GetStringExtra(STREAM_NAME2);
            }
            catch
            {
                _streamName2 = "";
            }
            try
            {
                tipoStampa = (string)Intent.GetStringExtra("TipoSt");
            }
            catch
            {
                tipoStampa = "";
            }
            try
            {
                NoMoney = (string)Intent.GetStringExtra("NOMONEY");
            }
            catch
            {
                NoMoney = "";
            }



            _nCopy = Intent.GetIntExtra(COPY_NUM, DEFAULT_COPY_NUM);

            _nCopy = 10;

            // A null default adapter means the device has no Bluetooth hardware.
            _bthAdapter = BluetoothAdapter.DefaultAdapter;
            if (_bthAdapter == null)
            {
                _bthDialog = BluetoothDialog.NoBluetooth;
                AlertDialog alertDialog = new AlertDialog.Builder(this).Create();
                alertDialog.SetTitle(Resource.String.oops);
                alertDialog.SetMessage("Il dispositivo non supporta il Bluetooth.\n");
                alertDialog.SetButton(GetString(Resource.String.ok), noBthDlgHandler);
                alertDialog.Show();
                return;
            }

            // The radio is switched on only when it is off, and an error is shown only if Enable
            // returns false.
            if (!_bthAdapter.IsEnabled)
                if (!_bthAdapter.Enable())
                {
                    _bthDialog = BluetoothDialog.BluetoothError;
                    AlertDialog alertDialog = new AlertDialog.Builder(this).Create();
                    alertDialog.SetTitle("ERRORE");
                    alertDialog.SetMessage("Impossibile attivare la radio Bluetooth.");
                    alertDialog.SetButton("Chiudi", noBthDlgHandler);
                    alertDialog.Show();
                    return;
                }

            // With no stored MAC address, the user is offered the device list instead of a print
            // attempt.
            if ((Printer1Data.MACAddress == null) || (Printer1Data.MACAddress.Length == 0))
            {
                _bthDialog = BluetoothDialog.Discover;
                AlertDialog alertDialog = new AlertDialog.Builder(this).Create();
                alertDialog.SetTitle("ATTENZIONE");
                alertDialog.SetMessage("Nessuna stampante configurata.\nVuoi vedere la lista dei dispositivi ?");
                alertDialog.SetButton("NO", noBthDlgHandler);
                alertDialog.SetButton2("SI", noBthDlgHandler);
                alertDialog.Show();
                return;
            }

            System.Collections.Generic.ICollection<BluetoothDevice> pairedDevices = _bthAdapter.BondedDevices;
            // GetRemoteDevice throws for a malformed address; that case ends up as null and falls
            // into the PrinterNotInList alert.
            try
            {
                _btDev = _bthAdapter.GetRemoteDevice(Printer1Data.MACAddress);
            }
            catch
            {
                _btDev = null;
            }

            if (_btDev == null)
            {
                _bthDialog = BluetoothDialog.PrinterNotInList;
                AlertDialog alertDialog = new AlertDialog.Builder(this).Create();
                alertDialog.SetTitle("ERRORE");
                alertDialog.SetMessage("La stampante configurata non esiste nella lista dei dispositivi.\nVuoi procedere con la rilevazione ?");
                alertDialog.SetButton("NO", noBthDlgHandler);
                alertDialog.SetButton2("SI", noBthDlgHandler);
                alertDialog.Show();
                return;
            }
            // All checks passed, so printing starts at once with null sender and arguments.
            PrintClickHandler(null, null);
        }

        /// <summary>
        /// Opens the device list with the same request code that noBthDlgHandler uses.
        /// </summary>
        void DiscoverClickHandler(object sender, System.EventArgs e)
        {
            Intent bthListIntent = new Intent(this, typeof(BluetoothDeviceList));
            StartActivityForResult(bthListIntent, REQUEST_DEVICE_LIST);
        }

        /// <summary>
        /// PrintItem is async void and returns here at its first await, so this wake lock covers
        /// only the synchronous start. PrintItem holds its own lock for the whole send.
        /// </summary>
        void PrintClickHandler(object sender, System.EventArgs e)
        {
            Log.WriteLog("Start PrintClickHandler");

            Log.WriteLog("GetSystemService PrintClickHandler");
            PowerManager pm = (PowerManager)this.GetSystemService(Context.PowerService);
            PowerManager.WakeLock wl = pm.NewWakeLock(WakeLockFlags.Full | WakeLockFlags.OnAfterRelease, "printerTag");
            Log.WriteLog("GetSystemService Acquire");
            wl.Acquire();
            try
            {
                PrintItem();
            }
            finally
            {
                wl.Release();
            }
        }

        /// <summary>
        /// Runs after every print attempt, whatever its result. For example, with _nCopy at 2 a
        /// success leaves 1 and this asks; SI prints again, and a second success leaves 0, so the
        /// next call finishes.
        /// </summary>
        private void NextCopyDialogHandler()
        {
            if (_nCopy == 0)
            {
                Finish();
                return;
            }

            AlertDialog alertDialog = new AlertDialog.Builder(this).Create();
            alertDialog.SetTitle("STAMPA");
            alertDialog.SetMessage("Lancio una copia di stampa ?");
            alertDialog.SetIcon(Resource.Mipmap.icon);
            // This dialog uses its own handlers instead of noBthDlgHandler: NO goes to Chiudi and
            // SI goes to NextCopyHandler.
            alertDialog.SetButton("NO", Chiudi);
            alertDialog.SetButton2("SI", NextCopyHandler);
            alertDialog.Show();
        }

        /// <summary>
        /// Dismisses the sender when it is an AlertDialog, optionally runs an end-of-round step,
        /// and always finishes the activity.
        /// </summary>
        private void Chiudi(Object sender, System.EventArgs e)
        {
            if ((sender != null) && (sender is AlertDialog))
                ((AlertDialog)sender).Dismiss();
            if (tipoStampa == "1008")
            {
                // The application flags and substring checks on Societa choose between
                // Run_Count_Money and Ask_fineGiro; a NoMoney value of "S" skips both.
                if ((GestioneApplicazione.Cl_Applicazione.ALGIDA == true && GestioneApplicazione.Cl_Applicazione.Interfaccia_Maestrale == false
                    && GestioneApplicazione.Cl_Applicazione.VELLAVIA == false && GestioneApplicazione.Cl_Applicazione.REGGIANA == false
                    && GestioneApplicazione.Cl_Applicazione.Bontal == false && GestioneApplicazione.Cl_Applicazione.Societa.ToUpper().IndexOf("UNIONGEL") < 0
                    && GestioneApplicazione.Cl_Applicazione.Societa.ToUpper().IndexOf("MARCHI") < 0
                    && GestioneApplicazione.Cl_Applicazione.Societa.ToUpper().IndexOf("RUGIADA") < 0
                    && GestioneApplicazione.Cl_Applicazione.InterfacciaM2 == false))
                {
                    //Inserimento cassa
                    if (NoMoney != "S")
                        GestioneApplicazione.Cl_Applicazione.Act_Menu.Run_Count_Money();

                }

                else
                {
                    //Inserisco messaggio di chiusura fine giro
                    if (NoMoney != "S")
                        GestioneApplicazione.Cl_Applicazione.Act_Menu.Ask_fineGiro();
                }
            }
            Finish();
        }

        /// <summary>
        /// Any exception thrown while PrintItem starts is swallowed, so a failed copy never crashes
        /// the dialog handler.
        /// </summary>
        private void NextCopyHandler(Object sender, System.EventArgs e)
        {
            if (sender != null)
                ((AlertDialog)sender).Dismiss();
            try
            {
                PrintItem();
            }
            catch
            {
            }
        }

        /// <summary>
        /// Holds a wake lock for the send, awaits the worker, and logs any exception. The finally
        /// block releases the lock and disposes the progress dialog. The copy prompt then follows
        /// on the caller's context, whether the send succeeded or failed.
        /// </summary>
        private async void PrintItem()
        {
            if (_progDial == null)
                _progDial = new ProgressDialog(this);
            PowerManager.WakeLock printWl = ((PowerManager)this.GetSystemService(Context.PowerService)).NewWakeLock(WakeLockFlags.Full | WakeLockFlags.OnAfterRelease, "printerTag");
            printWl.Acquire();
            try
            {
                _bthDialog = BluetoothDialog.NextDocumentError;
                _progDial.SetMessage("Stampa documento in corso...");
                try
                {
                    Log.WriteLog("Before AsyncSendDataToPrinter  PrintItem");

                    // Converting the awaited bool only copies it; the same value was already
                    // stored in _printResult by the worker.
                    _printResult = Convert.ToBoolean(await AsyncSendDataToPrinter());
                }
                catch (System.Exception ex)
                {
                    Log.WriteLog("PrintItem -> " + ex.Message);
                    string err = ex.Message;
                }
            }
            finally
            {
                printWl.Release();
                if (_progDial != null)
                {
                    _progDial.Hide();
                    _progDial.Dispose();
                    _progDial = null;
                }
            }
            NextCopyDialogHandler();
        }

        /// <summary>
        /// Moves the blocking send, with pauses of up to 2400 ms per chunk, off the calling thread.
        /// An exception counts as failure. For example, with _nCopy at 1 a success drops it to 0 so
        /// the prompt finishes, while a failure leaves it at 1 and the user is asked again.
        /// </summary>
        async System.Threading.Tasks.Task<bool> AsyncSendDataToPrinter()
        {
            try
            {
                await System.Threading.Tasks.Task.Run(() =>
                {
                    Log.WriteLog("Before SendDataToPrinter ");
                    _printResult = SendDataToPrinter(_streamName, _streamName2);
                });
            }
            catch (System.Exception ex)
            {
                Log.WriteLog("AsyncSendDataToPrinter -> " + ex.Message);
                _printResult = false;
            }
            if ((_printResult == true) && (_nCopy > 0))
                _nCopy--;
            return _printResult;
        }

        /// <summary>
        /// Polls every 50 ms and returns true as soon as data is available, or false once the
        /// timeout has passed. The timeout is in milliseconds and a tick is 100 ns, so 5000 ms
        /// becomes 50,000,000 ticks.
        /// </summary>
        bool WaitForData(Stream iStream, int timeout)
        {
            long t0, t1;
            bool result;

            t0 = DateTime.Now.Ticks;
            t1 = (long)((long)timeout * 10000);
            result = false;

            while (true)
            {
                if (iStream.IsDataAvailable())
                {
                    result = true;
                    break;
                }
                if ((DateTime.Now.Ticks - t0) >= t1)
                    break;
                Thread.Sleep(50);
            }
            return result;
        }

        /// <summary>
        /// Drains only what is available right now, in 256-byte reads. It returns an empty array
        /// when nothing is waiting and null when a read throws.
        /// </summary>
        byte[] ReadFromBuffer(Stream iStream)
        {
            MemoryStream mShell = new MemoryStream();
            byte[] buffer;
            int numBytes;

            while (iStream.IsDataAvailable())
            {
                buffer = new byte[256];
                try
                {
                    numBytes = iStream.Read(buffer, 0, buffer.Length);
                    if (numBytes == 0)
                        break;
                    mShell.Write(buffer, 0, numBytes);
                }
                catch (System.Exception ex)
                {
                    Log.WriteLog(new string[]{"Errore durante la lettura del buffer della stampante"
                        , ex.Message});
                    return null;
                }
            }
            return mShell.ToArray();
        }

        /// <summary>
        /// A reply counts as complete when it has at least two bytes and both begins and ends with
        /// a double quote; a lone quote byte does not count.
        /// </summary>
        bool IsResponseComplete(byte[] resp)
        {
            if (resp.Length > 1)
                if ((resp[0] == '\"') && (resp[resp.Length - 1] == '\"'))
                    return true;
            return false;
        }

        /// <summary>
        /// Writes the command, waits up to readTimeout for the first byte, then collects replies.
        /// After each incomplete read it waits up to moreDataTimeout for more. It returns whatever
        /// was gathered, complete or not, and returns null when the write fails, no first byte
        /// arrives, or a read fails.
        /// </summary>
        byte[] SendAndWaitForValidResponse(Stream oStream, Stream iStream, byte[] buffer
            , int readTimeout, int moreDataTimeout)
        {
            try
            {
                oStream.Write(buffer);
            }
            catch (IOException ex)
            {
                Log.WriteLog(new string[]{"Errore durante la scrittura nel buffer della stampante"
                    , ex.Message});
                return null;
            }
            if (!WaitForData(iStream, readTimeout))
                return null;

            MemoryStream mShell = new MemoryStream(64);
            while (iStream.IsDataAvailable())
            {
                byte[] bMore = ReadFromBuffer(iStream);
                if (bMore == null)
                    return null;
                try
                {
                    mShell.Write(bMore);
                }
                catch (System.Exception ex)
                {
                    Log.WriteLog(new string[]{"Errore durante la scrittura nel buffer di memoria"
                    , ex.Message});
                    return null;
                }
                if (!IsResponseComplete(mShell.ToArray()))
                    if (!WaitForData(iStream, moreDataTimeout))
                        break;
            }
            return mShell.ToArray();
        }

        /// <summary>
        /// Resolves the device from the stored MAC, opens an RFCOMM socket to Printer1Data.Uuid,
        /// connects once, then streams the files. Every failure is logged and returns false.
        /// </summary>
        bool SendDataToPrinter(string _fName, string _fName2)
        {
            BluetoothDevice btDevice = null;
            try
            {
                btDevice = _bthAdapter.GetRemoteDevice(Printer1Data.MACAddress);
            }
            catch (System.Exception ex)
            {
                Log.WriteLog(new string[]{"Errore durante la connessione al dispositivo remoto"
                        , "Indirizzo dispositivo : " + Printer1Data.MACAddress, ex.Message});
                return false;
            }

            BluetoothSocket btSocket = null;
            try
            {
                btSocket = btDevice.CreateRfcommSocketToServiceRecord(Printer1Data.Uuid);
            }
            catch (System.Exception ex)
            {
                Log.WriteLog(new string[]{"Errore durante la creazione del socket bluetooth "
                        , "Dispositivo : " + Printer1Data.MACAddress,ex.Message});
                return false;
            }

            // The loop exits on the first successful Connect; a failed Connect closes the socket
            // and returns false.
            while (true)
            {
                try
                {
                    btSocket.Connect();
                    break;
                }
                catch (System.Exception ex)
                {
                    Log.WriteLog(new string[]{"SendDataToPrinter", "Nome stream : " + _fName
                        , "Errore apertura socket Bluetooth", ex.Message});
                    btSocket.Close();
                    return false;
                }
            }

            byte[] response = null;
            // Devices whose name does not start with "RJ" must answer this query within 5000 ms,
            // waiting 500 ms for each further part. Only whether a reply arrived is checked, not
            // its content.
            if (!btDevice.Name.StartsWith("RJ"))
            {
                // Altre stampanti
                response = SendAndWaitForValidResponse(btSocket.OutputStream, btSocket.InputStream
                , Encoding.ASCII.GetBytes("! U1 getvar \"appl.name\"\r\n"), 5000, 500);
            }
            if (!btDevice.Name.StartsWith("RJ"))
                if (response == null)
                {
                    btSocket.Close();
                    return false;
                }

            int numBytes;
            // One buffer is shared by both file loops; only the first numBytes of each read are
            // sent.
            byte[] buffer = new byte[PRINT_BUFFER_SIZE];
            byte[] cr = new byte[1];
            byte[] lf = new byte[1];

            // The second file goes first when its name is non-empty; each chunk is flushed and
            // followed by a 2400 ms pause, and the data ends with CR and LF.
            if (_fName2 != "")
            {
                BinaryReader reader;
                try
                {
                    reader = new BinaryReader(File.Open(_fName2, FileMode.Open));
                }
                catch (System.Exception ex)
                {
                    Log.WriteLog(new string[]{"SendDataToPrinter", "Nome stream : " + _fName
                        , "Errore apertura stream di stampa", ex.Message});
                    btSocket.Close();
                    return false;
                }
                try
                {
                    while (true)
                    {
                        numBytes = reader.Read(buffer, 0, buffer.Length);
                        if (numBytes == 0)
                            break;
                        btSocket.OutputStream.Write(buffer, 0, numBytes);
                        btSocket.OutputStream.Flush();
                        Thread.Sleep(2400);
                    }
                    cr[0] = 13;
                    btSocket.OutputStream.Write(cr);
                    lf[0] = 10;
                    btSocket.OutputStream.Write(lf);
                    btSocket.OutputStream.Flush();
                }
                catch (System.Exception ex)
                {
                    Log.WriteLog(new string[]{"SendDataToPrinter"
                        , "Errore durante l'invio dei dati allo stream del socket Bluetooth", ex.Message});
                    btSocket.Close();
                    return false;
                }
                finally
                {
                    // Only the reader is closed here; the socket stays open for the main file.
                    if (reader != null)
                        reader.Close();
                }
            }

            // The main file uses the same chunking. With "1008" each chunk is flushed and followed
            // by 2400 ms, otherwise by 1200 ms without a flush: a 2500-byte file in three chunks
            // waits 3.6 s.
            BinaryReader _reader;
            try
            {
                _reader = new BinaryReader(File.Open(_fName, FileMode.Open));
            }
            catch (System.Exception ex)
            {
                Log.WriteLog(new string[]{"SendDataToPrinter", "Nome stream : " + _fName
                        , "Errore apertura stream di stampa", ex.Message});
                btSocket.Close();
                return false;
            }
            try
            {
                while (true)
                {
                    numBytes = _reader.Read(buffer, 0, buffer.Length);
                    if (numBytes == 0)
                        break;
                    btSocket.OutputStream.Write(buffer, 0, numBytes);

                    if (tipoStampa == "1008")
                    {
                        btSocket.OutputStream.Flush();
                        Thread.Sleep(2400);
                    }
                    else
                    {
                        Thread.Sleep(1200);
                    }
                }
                cr[0] = 13;
                btSocket.OutputStream.Write(cr);
                lf[0] = 10;
                btSocket.OutputStream.Write(lf);
                btSocket.OutputStream.Flush();
                return true;
            }
            catch (System.Exception ex)
            {
                Log.WriteLog(new string[]{"SendDataToPrinter"
                        , "Errore durante l'invio dei dati allo stream del socket Bluetooth", ex.Message});
                return false;
            }
            finally
            {
                // This runs after the return true as well, so the socket is closed on both success
                // and failure once it is connected.
                if (_reader != null)
                    _reader.Close();
                if (btSocket.IsConnected)
                    btSocket.Close();
            }
        }

        /// <summary>
        /// Handles results from BluetoothDeviceList; a Canceled result on either request code
        /// reports Canceled and finishes.
        /// </summary>
        protected override void OnActivityResult(int requestCode, [GeneratedEnumAttribute] Result resultCode, Intent data)
        {
            switch (requestCode)
            {
                case REQUEST_DEVICE_LIST:
                    if (resultCode == Result.Canceled)
                    {
                        SetResult(Result.Canceled);
                        Finish();
                    }
                    break;
                case REQUEST_DEVICE_LIST_NOT_IN_LIST:
                    if (resultCode == Result.Canceled)
                    {
                        SetResult(Result.Canceled);
                        Finish();
                        break;
                    }
                    // An empty stored MAC after the list closes is treated like a cancel.
                    if (Printer1Data.MACAddress.Length == 0)
                    {
                        SetResult(Result.Canceled);
                        Finish();
                        break;
                    }
                    // Printing starts only when the stored MAC matches a bonded device's address;
                    // without a match the activity stays open with no action.
                    System.Collections.Generic.ICollection<BluetoothDevice> pairedDevices = _bthAdapter.BondedDevices;
                    bool deviceFound = false;
                    foreach (BluetoothDevice pairedDevice in pairedDevices)
                    {
                        deviceFound = pairedDevice.Address == Printer1Data.MACAddress;
                        if (deviceFound)
                            break;
                    }
                    if (deviceFound)
                    {
                        PrintClickHandler(null, null);
                        break;
                    }
                    break;
                default:
                    base.OnActivityResult(requestCode, resultCode, data);
                    break;
            }
        }
    }
}
