/*
 * Applies a quantity discount to TEMP_RIGHE_ORDINI in two passes over the shared connection and
 * commands. First it writes the given value into scontoP4_ordine or scontoP5_ordine, chosen by
 * Cl_Applicazione.PosizioneScontoQta, on the rows with the given discount code. Then it reads rows
 * linked to CANVASSM and sets that same column to zero where Tiposconto is one of five letters.
 * Errors are caught and not passed to the caller.
 */
using System;
using System.Linq;


using Mono.Data.Sqlite;
using SQLite;
using IxteNia.GestioneApplicazione;


using Android.Util;
using Android.Content;
using Android.App;
using Java.Net;

namespace IxteNia
{
    partial class MyDatabase
    {
        #region F_Imposta_TUTTIQtaSCQuantita
        public static void F_Imposta_TUTTIQtaSCQuantita(string codicesconto, double sconto)
        {


            // Nothing runs when conn is null after this call.
            GetConnection();
            if (conn != null)
            {

                try
                {
                    // The command is shared, so parameters left by earlier calls are cleared
                    // first.
                    mycommand.Parameters.Clear();
                    if (Cl_Applicazione.PosizioneScontoQta == 4)
                    {
                        // With codicesconto "X" and sconto 10, every row whose CODICESCONTO is "X"
                        // and whose ALISTINOSPECIALE is not '1' gets 10. Rows with an empty code
                        // are never touched, even when codicesconto is empty.
                        mycommand.CommandText = "UPDATE TEMP_RIGHE_ORDINI SET scontoP4_ordine = @sconto where   CODICESCONTO = @codicesconto AND CODICESCONTO <>'' AND  ALISTINOSPECIALE<>'1'";
                    }
                    else
                    {
                        mycommand.CommandText = "UPDATE TEMP_RIGHE_ORDINI SET scontoP5_ordine = @sconto where   CODICESCONTO = @codicesconto AND CODICESCONTO <>'' AND  ALISTINOSPECIALE<>'1'";
                    }
                    mycommand.Parameters.AddWithValue("@sconto", sconto);
                    mycommand.Parameters.AddWithValue("@codicesconto", codicesconto);
                    mycommand.ExecuteNonQuery();
                    mycommand.Parameters.Clear();


                    SqliteDataReader myreader = null;
                    try
                    {


                        //---- azzero le righe che sono collegate agli sconti da tabella per aggiornarle al valore giusto -----
                        mycommand.CommandText = "select TEMP_RIGHE_ORDINI.IDCANVASS, TEMP_RIGHE_ORDINI.PROGCanvass,TEMP_RIGHE_ORDINI.Codice_articolo_Ordine , CANVASSM.ID as ID_CVM,CANVASSM.Progressivo,CANVASSM.Tiposconto , TEMP_RIGHE_ORDINI.AListinoSpeciale from  TEMP_RIGHE_ORDINI  left outer join CANVASSM on ( CANVASSM.ID=TEMP_RIGHE_ORDINI.IDCANVASS AND TEMP_RIGHE_ORDINI.PROGCanvass = CANVASSM.Progressivo) where  TEMP_RIGHE_ORDINI.IDCANVASS <> '' AND  TEMP_RIGHE_ORDINI.AListinoSpeciale <> '1'";
                        // Because of the left outer join, ID_CVM is null for rows with no matching
                        // CANVASSM entry.
                        myreader = mycommand.ExecuteReader();
                        while (myreader.Read())
                        {

                            if (myreader["ID_CVM"] != DBNull.Value)
                            {
                                // This reset runs after the update, so a row matching both passes
                                // ends with 0.
                                if (myreader["Tiposconto"].ToString() == "T" || myreader["Tiposconto"].ToString() == "K" || myreader["Tiposconto"].ToString() == "S" || myreader["Tiposconto"].ToString() == "B" || myreader["Tiposconto"].ToString() == "A")
                                {

                                    // mycommand2 runs the update because mycommand is still held
                                    // by the open reader.
                                    mycommand2.Parameters.Clear();
                                    if (Cl_Applicazione.PosizioneScontoQta == 4)
                                    {
                                        mycommand2.CommandText = "UPDATE TEMP_RIGHE_ORDINI set scontop4_ordine=0 where Codice_articolo_ordine= @codicearticolo AND IDCANVASS=@idcanvass AND PROGCanvass =@progressivo";
                                    }
                                    else
                                    {
                                        mycommand2.CommandText = "UPDATE TEMP_RIGHE_ORDINI set scontop5_ordine=0 where Codice_articolo_ordine= @codicearticolo AND IDCANVASS=@idcanvass AND PROGCanvass =@progressivo";
                                    }
                                    mycommand2.Parameters.AddWithValue("@codicearticolo", myreader["Codice_articolo_Ordine"].ToString());
                                    mycommand2.Parameters.AddWithValue("@idcanvass", myreader["IDCANVASS"].ToString());
                                    // Progressivo comes from CANVASSM, but the join makes it equal
                                    // to the row's PROGCanvass.
                                    mycommand2.Parameters.AddWithValue("@progressivo", myreader["Progressivo"].ToString());
                                    mycommand2.ExecuteNonQuery();
                                    mycommand2.Parameters.Clear();

                                }

                            }



                        }

                        myreader.Close();


                    }
                    catch { }

                    // This closes the reader when an exception skipped the close inside the loop's
                    // try.
                    if (!(myreader == null)) myreader.Close();
                    myreader = null;

                }

                catch (Exception ex)
                {
                    // The message is only kept in a local variable.
                    string rit = (ex.Message);
                }
                finally
                {
                    // Clearing in finally leaves both shared commands without parameters for the
                    // next caller.
                    if (mycommand != null) mycommand.Parameters.Clear();
                    if (mycommand2 != null) mycommand2.Parameters.Clear();
                }
            }
        }
        #endregion

    }



}
