/*
 * Receives the server's reply to a data exchange and applies it to the local SQLite database.
 * P_AcquisisciEsito reads the outcome table in dt_ret, moves confirmed orders into the history
 * tables and clears the working ones, then fills the PARDOWNLOAD row of Ds_Comunication and, when
 * updates are wanted, passes it to DownloadOrdini. The reply is either used directly as the data
 * or, when it holds a FileTransfer table, names a zipped file that ReadFileFromFTP or
 * ReadFileFromServer turns into a dataset. P_AcquisisciDataSet then runs on a new thread over that
 * new dt_ret, populating local tables in a fixed order and recomputing customer balances. Every
 * SQL step goes through the shared MyDatabase.mycommand, so each step overwrites its CommandText
 * and any parameter added is removed afterwards.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Threading;
using System.IO;
using System.Xml.Serialization;
using IxteNia;
using IxteNia.GestioneApplicazione;
using Android.OS;
using Java.Util;
using Android.Content;
using Android.Util;
using Mono.Data.Sqlite;
using AndroidX.Fragment.App;
using PelvoVo.n62_171_169_254;

namespace IxteNia
{
    public partial class Cl_TrasmissioneSQL : IDisposable
    {
        #region TRASFERIMENTO DATI CON FTP
        /// <summary>
        /// Downloads the zipped file named in the first FileTransfer row, unpacks it into _rx and
        /// loads the first XML file whose name contains the terminal code followed by seven
        /// underscores. Returns null when the download reports an error, and an empty DataSet when
        /// no matching XML is found after unpacking.
        /// </summary>
        static public  DataSet ReadFileFromFTP(DataSet dsret, String _rx)
        {
            System.Data.DataSet _ret = null;
            // Throws if FileTransfer has no rows; the name is trimmed first, so "/pack.zip "
            // becomes "pack.zip" after the next step.
            string _fname = dsret.Tables["FileTransfer"].Rows[0]["FileZip"].ToString().Trim();
            // Path.Combine treats a second argument starting with "/" as rooted and drops _rx, so
            // the name has to be made relative before it is combined.
            if (_fname.Length > 1 && _fname.Substring(0, 1) == "/")
            {
                _fname = _fname.Substring(1, _fname.Length - 1);
            }
            // A stale local copy is removed first, so the existence check after the download can
            // only see the file just fetched.
            if (File.Exists(Path.Combine(_rx, _fname)))
                File.Delete(Path.Combine(_rx, _fname));

            // A second pass strips one more leading slash, so "//pack.zip" also ends as
            // "pack.zip".
            if (_fname.Length > 1 && _fname.Substring(0, 1) == "/")
            {
                _fname = _fname.Substring(1, _fname.Length - 1);
            }
            string myex = "";
            // Errors come back as text in myex rather than as an exception; any non-empty text
            // makes the method return null before anything is unpacked or deleted.
            Cl_Trasmission.Ricevi_DataSet_FromFTP(ref myex, false, _fname);
            if (!string.IsNullOrEmpty(myex))
                return null;

            // Old XML extracts for this terminal are removed from the application's rx folder
            // before unpacking; when _rx is that same folder, as in the caller below, the later
            // search can only find files from this download. In Directory.GetFiles only * and ?
            // act as wildcards, so the underscores must appear literally.
            if (Directory.Exists(Path.Combine(Cl_Applicazione.spath_application, "rx")))
            {
                var _files = Directory.GetFiles(Path.Combine(Cl_Applicazione.spath_application, "rx"), "*" + Cl_Applicazione.Codice_terminale + "_______*.xml");
                foreach (string itemfile in _files)
                {
                    if (File.Exists(itemfile))
                    {
                        File.Delete(itemfile);
                    }
                }
            }
            // If the zip did not arrive, nothing is unpacked and the method goes on to the search
            // below.
            if (File.Exists(Path.Combine(_rx, _fname)))
                Cl_Trasmission.DecomprimiFile(_rx, _fname);

            System.Data.DataSet _dataset_ret = null;
            {
                string _nometerminale = Cl_Applicazione.Codice_terminale;
                string _fullpath = Path.Combine(_rx, _fname);
                // The search runs in the folder that holds the zip, with the same pattern as the
                // cleanup; if several files match, only the first returned is read, and GetFiles
                // does not guarantee any order.
                String[] mystr = Directory.GetFiles(Path.GetDirectoryName(_fullpath), "*" + _nometerminale + "_______*.xml");
                _dataset_ret = new System.Data.DataSet();
                // With no match the new DataSet stays empty but non-null, so the caller sees a
                // successful reply with zero tables.
                if (mystr.Length > 0)
                {
                    _dataset_ret.ReadXml(mystr[0]);
                }
            }

            _ret = _dataset_ret;

            return _ret;
        }

        /// <summary>
        /// Metodo per allineare il risultato dell'operazione di aggiornamento con il server di MAESTRO SQL
        /// </summary>
        private void P_AcquisisciEsito()
        {
            // Works on dt_ret as returned by the previous exchange: its TBLESITO rows say, per
            // server table, whether the upload was accepted, with ESITO compared
            // case-insensitively to "TRUE". Later in this method dt_ret is replaced by the new
            // download, which the worker thread then reads.
            SqliteDataReader dr = null;

            // Cleared first, so it ends true only if a TBLESITO row in this call confirms the
            // order headers.
            ricevuto_ordine = false;
            if (dt_ret.Tables["TBLESITO"] != null)
            {
                foreach (DataRow _row in dt_ret.Tables["TBLESITO"].Rows)
                {
                    // One confirmed SIA_CLIENTINUOVI_MOD row clears Stato on every customer, since
                    // the UPDATE has no WHERE clause; a failure is ignored.
                    if (_row["tabella"].ToString().ToUpper() == "SIA_CLIENTINUOVI_MOD" && _row["ESITO"].ToString().ToUpper() == "TRUE")
                    {
                        //Dal momento che il cliente è arrivato sul DB, non è più sospeso
                        try
                        {
                            MyDatabase.mycommand.CommandText = "UPDATE  Anagraficaclienti set Stato='' ";
                            MyDatabase.mycommand.ExecuteNonQuery();
                        }
                        catch { }
                    }

                }
                // Second pass over the same rows; the history steps below run once per confirmed
                // SIA_TESTATA_ORDINI row, and a second such row finds the working tables already
                // emptied by the first, apart from rows the filters exclude.
                foreach (DataRow _row in dt_ret.Tables["TBLESITO"].Rows)
                {
                    if (_row["tabella"].ToString().ToUpper() == "SIA_TESTATA_ORDINI")
                    {
                        if (_row["ESITO"].ToString().ToUpper() == "TRUE")//
                        {
                            //alimento lo storico testata ordini
                            try
                            {
                                // The same filter is repeated in every copy and delete below: at
                                // InizioGiro only document types P and O are moved (plus C when
                                // Watt_Desktop is set), otherwise every header whose Bloccato is
                                // not 'X'. Changing one query without the matching one would copy
                                // rows that are never deleted, or delete rows that were never
                                // copied.
                                if (Cl_Applicazione.Obj_vendita.InizioGiro)
                                {
                                    if (Cl_Applicazione.Watt_Desktop)
                                        MyDatabase.mycommand.CommandText = "insert into Testata_Ordine_Sto select * from Testata_Ordine where (tipodocumento='P' OR  tipodocumento='O'  OR  tipodocumento='C' ) and   Bloccato <>'X'";
                                    else
                                        MyDatabase.mycommand.CommandText = "insert into Testata_Ordine_Sto select * from Testata_Ordine where (tipodocumento='P' OR  tipodocumento='O' ) and   Bloccato <>'X'";
                                }
                                else
                                    MyDatabase.mycommand.CommandText = "insert into Testata_Ordine_Sto select * from Testata_Ordine where     Bloccato <>'X'";
                                    

                                // Each step has its own try with an empty catch, so a failing
                                // statement is skipped silently and the next steps still run on
                                // whatever state it left.
                                MyDatabase.mycommand.ExecuteNonQuery();
                            }
                            catch { }
                            //alimento lo storico righe ordini
                            try
                            {
                                // Lines are selected through a subquery on Testata_Ordine, which
                                // is why the headers are deleted only after every line table has
                                // been copied and cleared.
                                if (Cl_Applicazione.Obj_vendita.InizioGiro)
                                {
                                    if (Cl_Applicazione.Watt_Desktop)
                                        MyDatabase.mycommand.CommandText = "insert into Righe_Ordini_Sto select * from Righe_Ordini where  NumeroOrdine in ( select NumeroOrdine from Testata_Ordine where (tipodocumento='P' OR  tipodocumento='O' OR  tipodocumento='C') and   Bloccato <>'X'  )";
                                    else
                                        MyDatabase.mycommand.CommandText = "insert into Righe_Ordini_Sto select * from Righe_Ordini where  NumeroOrdine in ( select NumeroOrdine from Testata_Ordine where (tipodocumento='P' OR  tipodocumento='O') and   Bloccato <>'X'  )";

                                }
                                else
                                    MyDatabase.mycommand.CommandText = "insert into Righe_Ordini_Sto select * from Righe_Ordini where  NumeroOrdine in ( select NumeroOrdine from Testata_Ordine where     Bloccato <>'X' )";

                                MyDatabase.mycommand.ExecuteNonQuery();
                            }
                            catch { }
                            //svuoto ;la tabella delle righe degli ordini
                            try
                            {
                                // Runs after the copy into Righe_Ordini_Sto and uses the same
                                // filter, so the rows deleted are the ones just copied.
                                if (Cl_Applicazione.Obj_vendita.InizioGiro)
                                {
                                    if (Cl_Applicazione.Watt_Desktop)
                                        MyDatabase.mycommand.CommandText = "delete from Righe_Ordini where  NumeroOrdine in ( select NumeroOrdine from Testata_Ordine where (tipodocumento='P' OR  tipodocumento='O' OR  tipodocumento='C') and   Bloccato <>'X' )";
                                    else
                                        MyDatabase.mycommand.CommandText = "delete from Righe_Ordini where  NumeroOrdine in ( select NumeroOrdine from Testata_Ordine where (tipodocumento='P' OR  tipodocumento='O') and   Bloccato <>'X' )";
                                }
                                else
                                    MyDatabase.mycommand.CommandText = "delete from Righe_Ordini where  NumeroOrdine in ( select NumeroOrdine from Testata_Ordine where     Bloccato <>'X'  )";


                                MyDatabase.mycommand.ExecuteNonQuery();
                            }
                            catch { }

                            //Se presente la gestione lotti (modificano le stesse tabelle di quelli normali 04/03/2016), elimino le righe sul db
                            if (Cl_Applicazione.Obj_vendita.GestioneLotti)
                            {
                                Int32 _ret = 0;
                                //alimento lo storico righe ordini lotti
                                try
                                {
                                    // Lot lines go through the same copy-then-delete pair as the
                                    // plain lines, and only when GestioneLotti is on.
                                    if (Cl_Applicazione.Obj_vendita.InizioGiro)
                                    {
                                        if (Cl_Applicazione.Watt_Desktop)
                                            MyDatabase.mycommand.CommandText = "insert into Righe_Ordini_Lotti_Sto select * from Righe_Ordini_Lotti where  NumeroOrdine in ( select NumeroOrdine from Testata_Ordine where (tipodocumento='P' OR  tipodocumento='O' OR  tipodocumento='C') and   Bloccato <>'X'  )";
                                        else
                                            MyDatabase.mycommand.CommandText = "insert into Righe_Ordini_Lotti_Sto select * from Righe_Ordini_Lotti where  NumeroOrdine in ( select NumeroOrdine from Testata_Ordine where (tipodocumento='P' OR  tipodocumento='O') and   Bloccato <>'X'  )";
                                    }
                                    else
                                        MyDatabase.mycommand.CommandText = "insert into Righe_Ordini_Lotti_Sto select * from Righe_Ordini_Lotti where  NumeroOrdine in ( select NumeroOrdine from Testata_Ordine where     Bloccato <>'X' )";

                                    _ret = MyDatabase.mycommand.ExecuteNonQuery();
                                }
                                catch { }

                                //svuoto ;la tabella delle righe degli ordini lotti
                                try
                                {
                                    if (Cl_Applicazione.Obj_vendita.InizioGiro)
                                    {
                                        if (Cl_Applicazione.Watt_Desktop)
                                            MyDatabase.mycommand.CommandText = "delete from Righe_Ordini_Lotti where  NumeroOrdine in ( select NumeroOrdine from Testata_Ordine where (tipodocumento='P' OR  tipodocumento='O' OR  tipodocumento='C') and   Bloccato <>'X' )";
                                        else
                                            MyDatabase.mycommand.CommandText = "delete from Righe_Ordini_Lotti where  NumeroOrdine in ( select NumeroOrdine from Testata_Ordine where (tipodocumento='P' OR  tipodocumento='O') and   Bloccato <>'X' )";
                                    }
                                    else
                                        MyDatabase.mycommand.CommandText = "delete from Righe_Ordini_Lotti  where  NumeroOrdine in ( select NumeroOrdine from Testata_Ordine where     Bloccato <>'X'  )";


                                    _ret = MyDatabase.mycommand.ExecuteNonQuery();
                                }
                                catch { }
                            }
                            //alimento lo storico righe ordini det        

                            try
                            {
                                // DET lines follow the same copy-then-delete pattern, with
                                // Righe_Ordini_Sto_DET as the history table.
                                if (Cl_Applicazione.Obj_vendita.InizioGiro)
                                {
                                    if (Cl_Applicazione.Watt_Desktop)
                                        MyDatabase.mycommand.CommandText = "INSERT INTO Righe_Ordini_Sto_DET   SELECT * FROM Righe_Ordini_DET where  NumeroOrdine in ( select NumeroOrdine from Testata_Ordine where (tipodocumento='P' OR  tipodocumento='O' OR  tipodocumento='C') and Bloccato <>'X'  )";
                                    else
                                        MyDatabase.mycommand.CommandText = "INSERT INTO Righe_Ordini_Sto_DET   SELECT * FROM Righe_Ordini_DET where  NumeroOrdine in ( select NumeroOrdine from Testata_Ordine where (tipodocumento='P' OR  tipodocumento='O') and Bloccato <>'X'  )";
                                }
                                else
                                    MyDatabase.mycommand.CommandText = "INSERT INTO Righe_Ordini_Sto_DET   SELECT * FROM Righe_Ordini_DET where  NumeroOrdine in ( select NumeroOrdine from Testata_Ordine where     Bloccato <>'X'  )";
                                MyDatabase.mycommand.ExecuteNonQuery();
                            }
                            catch { }

                            //cancello la return voci detail
                            try
                            {
                                if (Cl_Applicazione.Obj_vendita.InizioGiro)
                                {
                                    if (Cl_Applicazione.Watt_Desktop)
                                        MyDatabase.mycommand.CommandText = "delete from Righe_Ordini_DET where  NumeroOrdine  in ( select NumeroOrdine from Testata_Ordine  where (tipodocumento='P' OR  tipodocumento='O' OR  tipodocumento='C') and Bloccato <>'X')";
                                    else
                                        MyDatabase.mycommand.CommandText = "delete from Righe_Ordini_DET where  NumeroOrdine  in ( select NumeroOrdine from Testata_Ordine  where (tipodocumento='P' OR  tipodocumento='O') and Bloccato <>'X')";
                                }
                                else
                                    MyDatabase.mycommand.CommandText = "delete from Righe_Ordini_DET where  NumeroOrdine  in ( select NumeroOrdine from Testata_Ordine  where     Bloccato <>'X')";
                                MyDatabase.mycommand.ExecuteNonQuery();
                            }
                            catch { }


                            //Finche non faccio l'FTP svuoto le testate degli ordini!!!!!!
                            try
                            {
                                // Headers go last: once they are gone, the NumeroOrdine subqueries
                                // above would match nothing, so moving this earlier would leave
                                // the line rows in the working tables.
                                if (Cl_Applicazione.Obj_vendita.InizioGiro)
                                {
                                    if (Cl_Applicazione.Watt_Desktop)
                                        MyDatabase.mycommand.CommandText = "DELETE FROM   Testata_Ordine   where (tipodocumento='P' or tipodocumento='O' or tipodocumento='C' ) and   Bloccato <>'X'";
                                    else
                                       MyDatabase.mycommand.CommandText = "DELETE FROM   Testata_Ordine   where (tipodocumento='P'or tipodocumento='O') and   Bloccato <>'X'";
                                }
                                else
                                    MyDatabase.mycommand.CommandText = "DELETE FROM   Testata_Ordine   where   Bloccato <>'X' ";


                                MyDatabase.mycommand.ExecuteNonQuery();
                            }
                            catch { }



                            //segno ordine consegnato
                            try
                            {


                                // Every history header not yet marked and not blocked gets
                                // BankTransID='X'; this touches the whole history table, not only
                                // the headers moved in this call.
                                MyDatabase.mycommand.CommandText = "UPDATE   Testata_Ordine_STO   SET BankTransID='X'  where  BankTransID <>'X' and   Bloccato <>'X'";
                                MyDatabase.mycommand.ExecuteNonQuery();
                            }
                            catch { }


                            try//devo cancellare le voci orfane
                            {



                                // Removes history rows whose NumeroOrdine has no header in
                                // Testata_Ordine_Sto, such as lines copied in a call where the
                                // header copy failed.
                                MyDatabase.mycommand.CommandText = "delete from Righe_Ordini_DET_Sto where  NumeroOrdine not in ( select NumeroOrdine from Testata_Ordine_Sto   ) ";
                                MyDatabase.mycommand.ExecuteNonQuery();
                            }
                            catch { }
                            try//devo cancellare le voci orfane
                            {



                                MyDatabase.mycommand.CommandText = "delete from Righe_Ordini_Sto where  NumeroOrdine not in ( select NumeroOrdine from Testata_Ordine_Sto   ) ";
                                MyDatabase.mycommand.ExecuteNonQuery();
                            }
                            catch { }





                            // Set inside the confirmed-header branch after all the steps above,
                            // whatever their individual outcome.
                            ricevuto_ordine = true;

                        }

                    }
                    else if (_row["tabella"].ToString().ToUpper() == "SIA_INCASSIAGENTI" && _row["ESITO"].ToString().ToUpper() == "TRUE")
                    {
                        {
                            // Payments are marked as sent (tipo='S') only outside InizioGiro; at
                            // InizioGiro a confirmed SIA_INCASSIAGENTI row changes nothing.
                            if (!Cl_Applicazione.Obj_vendita.InizioGiro)
                            {
                                //partite le imposto come trasmesse
                                try
                                {
                                    MyDatabase.mycommand.CommandText = "UPDATE partitesto set tipo='S' where tipo <>'S'";
                                    MyDatabase.mycommand.ExecuteNonQuery();
                                }
                                catch { }
                            }
                        }
                    }
                }
            }

            // NUMECLIENTI from the current dt_ret is written here; the population pass, when it
            // runs, works on the newly downloaded dt_ret instead.
            if (dt_ret.Tables["NUMECLIENTI"] != null)
                PopolaTabella(dt_ret.Tables["NUMECLIENTI"]);


            //Imposto l'ultimo id scaricato per il prossimo giro!
            if(dt_ret.Tables["Modify"]!= null && dt_ret.Tables["Modify"].Rows.Count>0)
                Cl_Applicazione.s_datafiltro = dt_ret.Tables["Modify"].Rows[0]["IdModify"].ToString();


            // Reset here and set again from the PARDOWNLOAD row below; at the end of
            // P_AcquisisciDataSet a true value records the initialisation date and closes the app.
            Cl_Applicazione.ricez_iniz = false;
            {

                // Without Maestrale, updates are requested only when InizioGiro is false. With
                // Maestrale, InizioGiro forces false and otherwise the previous value of
                // Ricevi_Aggiornamenti is kept.
                if (!Cl_Applicazione.Interfaccia_Maestrale)
                    Ricevi_Aggiornamenti = !Cl_Applicazione.Obj_vendita.InizioGiro; //fine giro true o fine serata !inizio giro
                else
                {
                    if (Cl_Applicazione.Obj_vendita.InizioGiro)
                        Ricevi_Aggiornamenti = false;
                }
            }


            //Cancello il dataset per l'invio dei dati
            foreach (DataTable item in Ds_Comunication.Tables)
            {
                // All tables lose their rows except PARDOWNLOAD and SIA_TERMINALIAGENTI; the name
                // test is case-insensitive.
                if (item.TableName.ToUpper() != "PARDOWNLOAD" && item.TableName.ToUpper() != "SIA_TERMINALIAGENTI")
                    item.Rows.Clear();
                else if (item.TableName.ToUpper() == "PARDOWNLOAD")
                {
                    // PARDOWNLOAD must hold at least one row or Rows[0] throws; only row 0 is
                    // written, and ricevi_agg and ricevi_TV are sent as "S" or "N".
                    item.Rows[0]["ricevi_agg"] = Ricevi_Aggiornamenti ? "S" : "N";
                    item.Rows[0]["IdModify"] = Cl_Applicazione.s_datafiltro;
                    // Inizializzazione is read back from the same row, so the value placed there
                    // before this call decides whether the app closes after processing.
                    Cl_Applicazione.ricez_iniz = item.Rows[0]["Inizializzazione"].ToString() == "S";
                    item.Rows[0]["ricevi_TV"] = Cl_Applicazione.Watt_Desktop ? "S" : "N";

                    // The IdModify value is also stored in parametri; a null s_datafiltro is
                    // stored as an empty string.
                    MyDatabase.mycommand.CommandText = "update parametri set sDataFiltro =@sDataFiltro";
                    SqliteParameter _par = MyDatabase.mycommand.Parameters.AddWithValue("@sDataFiltro", Cl_Applicazione.s_datafiltro ?? "");
                    MyDatabase.mycommand.ExecuteNonQuery();
                    // Removed so the shared command carries no leftover parameter into later
                    // statements.
                    MyDatabase.mycommand.Parameters.Remove(_par);
                }
            }
            //Devo cancellare dallo storico tutti gli ordini più vecchi dei giorni di storico impostati
            {
                // Pruning runs whenever GiorniStoricoOrdini is above zero. With 30, headers whose
                // data_ordine is before the text literal for today minus 30 days at 00:00:00 are
                // deleted, then the lines whose header no longer exists. Unlike the steps above,
                // these two statements have no try, so an error propagates to the caller.
                if (Cl_Applicazione.GiorniStoricoOrdini > 180 || Cl_Applicazione.GiorniStoricoOrdini > 0)
                {
                    //cancello lo storico delle testate
                    MyDatabase.mycommand.CommandText = "DELETE FROM  Testata_Ordine_STO where data_ordine <'" + DateTime.Today.AddDays(-Cl_Applicazione.GiorniStoricoOrdini).ToString("yyyy-MM-dd 00:00:00") + "'";
                    MyDatabase.mycommand.ExecuteNonQuery();

                    //cancello lo storico delle righe
                    MyDatabase.mycommand.CommandText = "DELETE FROM  Righe_Ordini_STO where numeroordine not in ( select NumeroOrdine from Testata_Ordine_STO)";
                    MyDatabase.mycommand.ExecuteNonQuery();
                }
              
                // Watt_Desktop downloads even when Ricevi_Aggiornamenti is false.
                if (Ricevi_Aggiornamenti || Cl_Applicazione.Watt_Desktop)
                { 
                    // Ds_Comunication now holds only the PARDOWNLOAD request and
                    // SIA_TERMINALIAGENTI; a null reply leads to the no-data branch further down.
                    DataSet dss = myobj_service.DownloadOrdini(Ds_Comunication);
                    if (!singolo_Ordine)
                        ((MainMenu)frmmenu).Apdate_Dati("Ricezione aggiornamenti in corso...\n");

                    if (dss != null)
                    {
                        if (!Directory.Exists(Path.Combine(Cl_Applicazione.spath_application, "rx")))
                        {
                            Directory.CreateDirectory(Path.Combine(Cl_Applicazione.spath_application, "rx"));
                        }

                        // A FileTransfer table means the data has to be fetched as a file rather
                        // than read inline; Maestrale uses FTP, other setups ReadFileFromServer,
                        // both with the rx folder created above.
                        if (dss.Tables["FileTransfer"] != null)
                        {
                            
                            if (Cl_Applicazione.Interfaccia_Maestrale)
                            {
                                dt_ret = ReadFileFromFTP(dss, Path.Combine(Cl_Applicazione.spath_application, "rx"));
                            }
                            else
                            {
                                dt_ret = ReadFileFromServer(dss, Path.Combine(Cl_Applicazione.spath_application, "rx"));
                            }

                            // ReadFileFromFTP returns null on a download error; an empty DataSet
                            // still counts as received and is processed.
                            if (dt_ret != null)
                            {
                                if (!singolo_Ordine)
                                {
                                    ((MainMenu)frmmenu).Apdate_Dati("Ricevuti dati...\n");
                                    ((MainMenu)frmmenu).Apdate_Dati("Elaborazione in corso...\n");

                                }
                                // Population runs on a separate thread and this method returns at
                                // once; that thread releases wl when it finishes.
                                Thread myth = new Thread(new ThreadStart(P_AcquisisciDataSet));
                                myth.Start();
                            }
                            else
                            {
                                // On failure wl is released here, since no worker thread is
                                // started to do it.
                                if (wl != null)
                                    wl.Release();
                                if (!singolo_Ordine)
                                {
                                    ((MainMenu)frmmenu).Apdate_Dati("Impossibile ricevere dati...\n", true);
                                    ((MainMenu)frmmenu).Stop_Imp();
                                }
                            }
                        }
                        else
                        {
                            // Without FileTransfer the reply itself is the data to apply.
                            dt_ret = dss;
                            if (!singolo_Ordine)
                            {
                                ((MainMenu)frmmenu).Apdate_Dati("Ricevuti dati...\n");
                                ((MainMenu)frmmenu).Apdate_Dati("Elaborazione in corso...\n");

                            }
                            Thread myth = new Thread(new ThreadStart(P_AcquisisciDataSet));
                            myth.Start();
                        }
                    }
                    else
                    {
                        {
                            // With a null reply the update date is still recorded and the menu
                            // updated when singolo_Ordine is false; wl is released in either case.
                            if (!singolo_Ordine)
                            {
                                MyDatabase.Aggiorna_Data_AggiornaMento();
                                ((MainMenu)frmmenu).Apdate_Dati("", true);
                            }
                            if (wl != null)
                                wl.Release();
                        }
                    }

                }
                else
                {

                    // No download requested: when singolo_Ordine is set, nothing happens here, wl
                    // included.
                    if (!singolo_Ordine)
                    {
                        if (wl != null)
                            wl.Release();

                        ((MainMenu)frmmenu).Apdate_Dati("Fine trasmissione dati...\n");
                        ((MainMenu)frmmenu).Stop_Imp();

                    }


                }

            }
        }


            #endregion



        /// <summary>
        /// Metodo per l'acquisizione dalla stringa delle query dal dataset ricevuto
        /// E' fondamentale che i valori per ogni cmpo siano tutti preceduti da @ e prendano origine dalla proprietà ColumnName della tabella del Dataset
        /// </summary>
        private void P_AcquisisciDataSet()
        {
            // Runs on the thread started in P_AcquisisciEsito and reads the field dt_ret. The
            // personal folder is where PelvoVo2.sql is looked for.
            string _sPath = System.Environment.GetFolderPath(
                    System.Environment.SpecialFolder.Personal);


            ((MainMenu)frmmenu).Update("", 0);
            // Reset before population and tested after it to decide whether the canvass lists are
            // reloaded.
            acquisito_canvass = false;

            //PROGRESS BAR
            int _uni = 0;
            int _giri = 0;
            if (dt_ret.Tables.Count > 0)
                _uni = 1 / dt_ret.Tables.Count;

            int _progresso = 0;

            if (!singolo_Ordine)
                ((MainMenu)frmmenu).Update("Parametri", _progresso * _uni);
            _progresso = _progresso + 1;

            //copio il file del db così posso usarlo nel pc per gestire situazioni anomale sul terminale!
            String _nomeFileSql = Path.Combine(_sPath, "PelvoVo2.sql");
            // The copy overwrites any earlier one in the destination; any error during it is
            // ignored.
            try
            {
                if (File.Exists(_nomeFileSql))
                {
                    // Skipped when InterfacciaM2 is set.
                    if (!Cl_Applicazione.InterfacciaM2)
                    {

                        String _path_destinazione = Android.OS.Environment.GetExternalStoragePublicDirectory(Android.OS.Environment.DirectoryDcim).AbsolutePath.ToString();
                        {
                            File.Copy(_nomeFileSql, Path.Combine(_path_destinazione, "PelvoVo2.sql"), true);
                        }
                    }
                }
            }
            catch { }
            //Fine copia file db 

            if (dt_ret.Tables.Count > 5)
            {

                //Faccio il backup su file 
                MyDatabase.Crea_DB_Backup();
            }

            //popolo prima la tabella anag clienti
            foreach (DataTable _table in dt_ret.Tables)
            {
                // Crea_DB_Backup runs just before this only when the reply has more than five
                // tables. The priority loops below match names exactly and case-sensitively and
                // stop at the first match; their order puts customers, articles, canvass header,
                // canvass detail and document headers ahead of the rest.
                if (_table.TableName == "SIA_ANAGRAFICACLIENTI")
                {
                    _progresso = _progresso + 1;
                    if (!singolo_Ordine)
                        ((MainMenu)frmmenu).Update(_table.TableName + "...\n", _progresso * _uni);
                    PopolaTabella(_table);
                    break;
                }
            }
            //popolo prima la tabella articoli
            foreach (DataTable _table in dt_ret.Tables)
            {
                if (_table.TableName == "SIA_SIAPRETES")
                {
                    _progresso = _progresso + 1;
                    if (!singolo_Ordine)
                        ((MainMenu)frmmenu).Update(_table.TableName + "...\n", _progresso * _uni);
                    PopolaTabella(_table);
                    break;
                }
            }
            //popolo prima la tabella Canvass testata
            foreach (DataTable _table in dt_ret.Tables)
            {
                if (_table.TableName == "SIA_CANVASSM")
                {
                    _progresso = _progresso + 1;
                    if (!singolo_Ordine)
                        ((MainMenu)frmmenu).Update(_table.TableName + "...\n", _progresso * _uni);
                    PopolaTabella(_table);
                    break;
                }
            }

            //popolo prima la tabella Canvass dettaglio
            foreach (DataTable _table in dt_ret.Tables)
            {
                if (_table.TableName == "SIA_CANVASSD")
                {
                    _progresso = _progresso + 1;
                    if (!singolo_Ordine)
                        ((MainMenu)frmmenu).Update(_table.TableName + "...\n", _progresso * _uni);
                    PopolaTabella(_table);
                    break;
                }
            }


            //popolo prima la tabella testata documenti
            foreach (DataTable _table in dt_ret.Tables)
            {
                if (_table.TableName == "SIA_TESTATA_DOCUMENTI")
                {
                    _progresso = _progresso + 1;
                    if (!singolo_Ordine)
                        ((MainMenu)frmmenu).Update(_table.TableName + "...\n", _progresso * _uni);
                    PopolaTabella(_table);
                    break;
                }
            }

            //popolo il resto 
            foreach (DataTable _table in dt_ret.Tables)
            {
                // The remaining tables are matched case-insensitively. TBLESITO is left in dt_ret
                // unwritten and is read by the next P_AcquisisciEsito call, Modify is kept for
                // last, and the two web order tables are not populated by this method.
                if (_table.TableName.ToUpper() != "SIA_CANVASSM" && _table.TableName.ToUpper() != "SIA_CANVASSD" &&
                    _table.TableName.ToUpper() != "SIA_RIGHE_ORDINI_WEB" && _table.TableName.ToUpper() != "SIA_TESTATAORDINIWEB" &&
                    _table.TableName.ToUpper() != "SIA_ANAGRAFICACLIENTI" && _table.TableName.ToUpper() != "TBLESITO" &&
                    _table.TableName.ToUpper() != "MODIFY" && _table.TableName.ToUpper() != "SIA_TESTATA_DOCUMENTI"
                    )
                {
                    _progresso = _progresso + 1;
                    if (!singolo_Ordine)
                        ((MainMenu)frmmenu).Update(_table.TableName + "...\n", _progresso * _uni);
                    PopolaTabella(_table);
                }
            }
            //popolo per ultima la tabella Modify
            foreach (DataTable _table in dt_ret.Tables)
            {
                // Modify is written after every other table.
                if (_table.TableName.ToUpper() == "MODIFY")
                {
                    _progresso = _progresso + 1;
                    if (!singolo_Ordine)
                        ((MainMenu)frmmenu).Update(_table.TableName + "...\n", _progresso * _uni);
                    PopolaTabella(_table);
                    break;
                }
            }
            // The canvass article lists and headers are reloaded into the Cl_Ordine lists only
            // when acquisito_canvass was set during population.
            if (acquisito_canvass)
            {
                MyDatabase.Query_Ricerca_Articoli_Canvass(Cl_Ordine.myList_Prodotti_Canvass, Cl_Ordine.myList_Prodotti_OmaCanvass);
                MyDatabase.Leggi_Testata_Canvass(Cl_Ordine.lista_tes_canvass);
            }

            // Balances are recomputed from PARTITE only for these three setups; the customer key
            // column is CODICE, or CODICEFATT with Maestrale.
            if (Cl_Applicazione.Briravan || Cl_Applicazione.Interfaccia_Maestrale || Cl_Applicazione.InterfacciaM2)
            {
                var _c = "CODICE";
                if (Cl_Applicazione.Interfaccia_Maestrale)
                    _c = "CODICEFATT";

                //aggiorno lo scaduto
                MyDatabase.mycommand.CommandText = "UPDATE ANAGRAFICACLIENTI  SET SCADUTO = ( SELECT SUM(IMPORTO) FROM PARTITE WHERE CLIENTE =" + _c + " AND TIPO='0' and rischio<>'B' AND DATASCADENZA < '" + DateTime.Today.ToString("yyyy-MM-dd") +
                                               "' GROUP BY CLIENTE) 	WHERE EXISTS ( SELECT * FROM PARTITE WHERE CLIENTE = " + _c + ")";
                // SCADUTO sums IMPORTO of TIPO '0' items not at rischio 'B' whose DATASCADENZA is
                // before today. Customers with no PARTITE rows keep their old value because of the
                // EXISTS filter; customers with rows but none matching get NULL, which the next
                // statement turns into 0.
                try
                {
                    MyDatabase.mycommand.ExecuteNonQuery();
                    MyDatabase.mycommand.CommandText = "UPDATE ANAGRAFICACLIENTI set scaduto =0 where scaduto is null";
                    MyDatabase.mycommand.ExecuteNonQuery();

                    // flagscaduto becomes 'S' for any non-zero SCADUTO, negative values included,
                    // and '' for zero.
                    MyDatabase.mycommand.CommandText = "UPDATE ANAGRAFICACLIENTI set flagscaduto ='S' where SCADUTO <>0";
                    MyDatabase.mycommand.ExecuteNonQuery();

                    MyDatabase.mycommand.CommandText = "UPDATE ANAGRAFICACLIENTI set flagscaduto ='' where SCADUTO =0";
                    MyDatabase.mycommand.ExecuteNonQuery();

                }
                catch (Exception ex) { }
                // INSCADENZA is zeroed for every customer outside any try, so an error here is not
                // caught.
                MyDatabase.mycommand.CommandText = "UPDATE ANAGRAFICACLIENTI set INSCADENZA  = 0";
                MyDatabase.mycommand.ExecuteNonQuery();

                //aggiorno lo scadere
                MyDatabase.mycommand.CommandText = "UPDATE ANAGRAFICACLIENTI  SET SCADERE = ( SELECT SUM(IMPORTO) FROM PARTITE WHERE CLIENTE =" + _c + " AND TIPO='0' and (DATASCADENZA >=  '" + DateTime.Today.ToString("yyyy-MM-dd 00:00:00") +
                                               "' or rischio='B') GROUP BY CLIENTE) 	WHERE EXISTS ( SELECT * FROM PARTITE WHERE CLIENTE = " + _c + ")";
                // SCADERE covers TIPO '0' items due today or later plus every rischio 'B' item
                // whatever its date, so an item due yesterday with rischio 'B' counts in SCADERE
                // and not in SCADUTO.
                try
                {
                    MyDatabase.mycommand.ExecuteNonQuery();
                    MyDatabase.mycommand.CommandText = "UPDATE ANAGRAFICACLIENTI set SCADERE =0 where SCADERE is null";
                    MyDatabase.mycommand.ExecuteNonQuery();

                    // Null SCADERE is set to 0 first because a NULL term would make the whole
                    // SALDO sum NULL; RISCHIO is added as stored and is not normalised here.
                    MyDatabase.mycommand.CommandText = "UPDATE ANAGRAFICACLIENTI set SALDO =SCADUTO+INSCADENZA+SCADERE+RISCHIO";
                    MyDatabase.mycommand.ExecuteNonQuery();
                }
                catch (Exception ex) { }

                //aggiorno lo SALDOEXTRA
                MyDatabase.mycommand.CommandText = "UPDATE ANAGRAFICACLIENTI  SET SALDOEXTRA = ( SELECT SUM(IMPORTO) FROM PARTITE WHERE CLIENTE =" + _c + " AND (DATASCADENZA < '" + DateTime.Today.AddDays(-Cl_Applicazione.Giorni_Tolleranza_Fido).ToString("yyyy-MM-dd 00:00:00") +
                                               "'  ) GROUP BY CLIENTE) 	WHERE EXISTS ( SELECT * FROM PARTITE WHERE CLIENTE = " + _c + ")";
                // SALDOEXTRA sums items of any TIPO and rischio due before today minus
                // Giorni_Tolleranza_Fido days; with a tolerance of 10, an item due 5 days ago is
                // left out.
                try
                {
                    MyDatabase.mycommand.ExecuteNonQuery();
                }
                catch (Exception ex) { }
                try
                {
                    // This method sets the flag to 'F' for a positive SALDOEXTRA and does not
                    // clear it for other customers.
                    MyDatabase.mycommand.CommandText = "UPDATE ANAGRAFICACLIENTI set Flagfidogiorni='F' where SALDOEXTRA>0";
                    MyDatabase.mycommand.ExecuteNonQuery();
                }
                catch (Exception ex) { }

            }


            // Released on the worker thread after all writes; the branches that start this thread
            // do not release it themselves.
            if (wl != null)
                wl.Release();

            if (!singolo_Ordine)
            {
                ((MainMenu)frmmenu).Apdate_Dati("Fine elaborazione...\n", true);
                ((MainMenu)frmmenu).Update("", 100);
                ((MainMenu)frmmenu).Stop_Imp();

            }

            // The update date is recorded even when singolo_Ordine is set.
            MyDatabase.Aggiorna_Data_AggiornaMento();

            // s_datafiltro is stored again after population, in the same parameterised way as in
            // P_AcquisisciEsito.
            MyDatabase.mycommand.CommandText = "update parametri set sDataFiltro =@sDataFiltro";
            SqliteParameter _par = MyDatabase.mycommand.Parameters.AddWithValue("@sDataFiltro", Cl_Applicazione.s_datafiltro ?? "");
            MyDatabase.mycommand.ExecuteNonQuery();
            MyDatabase.mycommand.Parameters.Remove(_par);


            // ricez_iniz came from the Inizializzazione column of PARDOWNLOAD; when it is set the
            // initialisation date is recorded and the app is closed, so this has to stay the last
            // step.
            if (Cl_Applicazione.ricez_iniz)
            {
                MyDatabase.Aggiorna_Data_Iniz();
                ((MainMenu)frmmenu).Fn_ChiudiApp_Async();
            }

        }


    }


}
