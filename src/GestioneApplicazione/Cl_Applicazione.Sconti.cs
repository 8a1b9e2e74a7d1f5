/*
 * Static helpers of the partial class. Ritorna_Sconti_Brabero fills three discount values from
 * dated SIAPRIG rules, and the two ScontoMAx methods read a per-article cap from MASSIMI_SCONTI.
 * Aggiorna_app launches an APK install screen for a file path. deleteCache and deleteDir clear the
 * app cache, Exist_Foto finds a photo file by code and size tag, and Scrivi_Log appends a
 * timestamped line to a daily file. The discount lookup and the cap readers share MyDatabase.
 * Ritorna_Sconti_Brabero reuses the shared MyDatabase.mycommand and binds its parameters once
 * before all of its queries, while the cap readers open their own command on MyDatabase.conn.
 */
using Android.Content;
using System;
using System.Collections.Generic;
using Mono.Data.Sqlite;
using System.Linq;
using System.Text;
using System.IO;
using Uri = Android.Net.Uri;
namespace IxteNia.GestioneApplicazione
    
{
    internal partial class Cl_Applicazione
    {

        /// <summary>
        /// sconto1, sconto2 and sconto3 are in/out values: a query overwrites one only when it
        /// finds a non-null, non-zero rate, otherwise the caller's value stays. sconto1 also acts
        /// as a switch: if the caller passes a non-zero sconto1, the Tipo '3' query and every Tipo
        /// '4' query are skipped. Nothing here catches exceptions, so a failing query or a
        /// non-numeric sconto text reaches the caller.
        /// </summary>
        public static void Ritorna_Sconti_Brabero(ref double sconto1, ref double sconto2, ref double sconto3, string codice_cliente, string gruppocliente, string sottogruppocliente, string categoria1, string categoria2, string categoria3, string codice_articolo)        
        {
            StringBuilder sqlStr = new StringBuilder();
            sqlStr.Length = 0;

            // Parameters are bound once on the shared command and reused by every query below,
            // which only swap CommandText. Null arguments become "", so they match only rows whose
            // column holds an empty string, never rows holding '*'.
            MyDatabase.mycommand.Parameters.Clear();
            MyDatabase.mycommand.Parameters.AddWithValue("@codice_cliente", codice_cliente ?? "");
            MyDatabase.mycommand.Parameters.AddWithValue("@gruppocliente", gruppocliente ?? "");
            MyDatabase.mycommand.Parameters.AddWithValue("@sottogruppocliente", sottogruppocliente ?? "");
            MyDatabase.mycommand.Parameters.AddWithValue("@categoria1", categoria1 ?? "");
            MyDatabase.mycommand.Parameters.AddWithValue("@categoria2", categoria2 ?? "");
            MyDatabase.mycommand.Parameters.AddWithValue("@categoria3", categoria3 ?? "");
            MyDatabase.mycommand.Parameters.AddWithValue("@codice_articolo", codice_articolo ?? "");
            
            /*RICERCO LO SCONTO PER CLIENTE REGIONALE*/
            /***SCONTO2***/
            sqlStr.Length = 0;
  
            // Today is inlined as a yyyy-MM-dd literal, and SQLite date() normalises the stored
            // columns to the same form, so the text comparison is chronological and both bounds
            // are inclusive. The customer side accepts the exact client, the group with the exact
            // subgroup, or the group with subgroup '*'. The article side accepts the exact article
            // or the category triple with levels 3, then 2 and 3, wildcarded.
            sqlStr.Append("  select * from  SIAPRIG   where (( Tipo ='1' and date(DATA_INIZIO) <='" + DateTime.Today.ToString("yyyy-MM-dd") + "' AND Date(DATA_FINE)  >= '" + DateTime.Today.ToString("yyyy-MM-dd") + "' ) ");
            sqlStr.Append("  AND ( ( ( Cliente =@codice_cliente)");           
            sqlStr.Append("  OR ((GRUPPO=@gruppocliente) AND (SOTTOGRUPPO =@sottogruppocliente ))");
            sqlStr.Append("  OR ( (GRUPPO=@gruppocliente) AND (SOTTOGRUPPO ='*' ))))  AND ( ( ARTICOLO=@codice_articolo) ");
            sqlStr.Append("  OR (( CATEGORIA1 =  @categoria1 ) AND (CATEGORIA2=@categoria2)AND (CATEGORIA3=@categoria3) ) ");
            sqlStr.Append("  OR (( CATEGORIA1=@categoria1) AND (CATEGORIA2=@categoria2)AND (CATEGORIA3='*') )  ");
            sqlStr.Append("  OR (( CATEGORIA1=@categoria1) AND (CATEGORIA2='*')AND (CATEGORIA3='*')) )");            
            // Sorting by sconto descending makes the single Read below return the highest matching
            // rate among all matching rules, not the most specific one.
            sqlStr.Append(" ) order by sconto desc");
            MyDatabase.mycommand.CommandText = sqlStr.ToString();
            SqliteDataReader dr1 = MyDatabase.mycommand.ExecuteReader();
            if (dr1.Read())
            {
                // A zero or NULL best row leaves sconto2 untouched, so a caller's preset value
                // survives when no positive rule exists.
                if (dr1["sconto"] != DBNull.Value && Convert.ToDouble(dr1["sconto"].ToString()) != 0)
                {
                    sconto2 = Convert.ToDouble(dr1["sconto"].ToString());
                }
            }
            dr1.Close();
            sqlStr.Length = 0;            
            /***SCONTO 3***/
            sqlStr.Append("  select * from  SIAPRIG   where (( Tipo ='2' and date(DATA_INIZIO) <='" + DateTime.Today.ToString("yyyy-MM-dd") + "' AND date(DATA_FINE)  >= '" + DateTime.Today.ToString("yyyy-MM-dd") + "' ) ");
            sqlStr.Append("  AND ( ( ( Cliente =@codice_cliente)");         
            sqlStr.Append("  OR ((GRUPPO=@gruppocliente) AND (SOTTOGRUPPO =@sottogruppocliente ))");
            sqlStr.Append("  OR ( (GRUPPO=@gruppocliente) AND (SOTTOGRUPPO ='*' ))))  AND ( ( ARTICOLO=@codice_articolo) ");
            sqlStr.Append("  OR (( CATEGORIA1 =  @categoria1 ) AND (CATEGORIA2=@categoria2)AND (CATEGORIA3=@categoria3) ) ");
            sqlStr.Append("  OR (( CATEGORIA1=@categoria1) AND (CATEGORIA2=@categoria2)AND (CATEGORIA3='*') )  ");
            sqlStr.Append("  OR (( CATEGORIA1=@categoria1) AND (CATEGORIA2='*')AND (CATEGORIA3='*')) )");            
            sqlStr.Append(" ) order by sconto desc");
            MyDatabase.mycommand.CommandText = sqlStr.ToString();
            SqliteDataReader dr2 = MyDatabase.mycommand.ExecuteReader();
            if (dr2.Read())
            {
                if (dr2["sconto"] != DBNull.Value && Convert.ToDouble(dr2["sconto"].ToString()) != 0)
                {
                    sconto3 = Convert.ToDouble(dr2["sconto"].ToString());
                }
            }
            dr2.Close();
            // At this point sconto1 is still the caller's input, since nothing above writes it.
            // The Tipo '3' result also lands in sconto3 and replaces the Tipo '2' value whenever
            // it is non-zero.
            if (sconto1 == 0)
            {            
                sqlStr.Length = 0;
                sqlStr.Append("  select * from  SIAPRIG   where (( Tipo ='3' and date(DATA_INIZIO ) <='" + DateTime.Today.ToString("yyyy-MM-dd") + "' AND date(DATA_FINE)  >= '" + DateTime.Today.ToString("yyyy-MM-dd") + "' ) ");
                sqlStr.Append("  AND ( ( ( Cliente =@codice_cliente)");         
                sqlStr.Append("  OR ((GRUPPO=@gruppocliente) AND (SOTTOGRUPPO =@sottogruppocliente ))");
                sqlStr.Append("  OR ( (GRUPPO=@gruppocliente) AND (SOTTOGRUPPO ='*' ))))  AND ( ( ARTICOLO=@codice_articolo) ");
                sqlStr.Append("  OR (( CATEGORIA1 =  @categoria1 ) AND (CATEGORIA2=@categoria2)AND (CATEGORIA3=@categoria3) ) ");
                sqlStr.Append("  OR (( CATEGORIA1=@categoria1) AND (CATEGORIA2=@categoria2)AND (CATEGORIA3='*') )  ");
                sqlStr.Append("  OR (( CATEGORIA1=@categoria1) AND (CATEGORIA2='*')AND (CATEGORIA3='*')) )");            
                sqlStr.Append(" ) order by sconto desc");
                MyDatabase.mycommand.CommandText = sqlStr.ToString();
                SqliteDataReader dr3 = MyDatabase.mycommand.ExecuteReader();
                if (dr3.Read())
                {
                    if (dr3["sconto"] != DBNull.Value && Convert.ToDouble(dr3["sconto"].ToString()) != 0)
                    {
                        sconto3 = Convert.ToDouble(dr3["sconto"].ToString());
                    }
                }
                dr3.Close();
            }

            /*RICERCO LO SCONTO  DI CLIENTE */
            /***SCONTO 1***/
            if (sconto1 == 0)
            {            
                sqlStr.Length = 0;
                sqlStr.Append(" select * from SIAPRIG where  ( ( Tipo ='4' and date(DATA_INIZIO ) <='" + DateTime.Today.ToString("yyyy-MM-dd") + "' AND date(DATA_FINE ) >= '" + DateTime.Today.ToString("yyyy-MM-dd") + "' ) ");
                sqlStr.Append(" AND  ( ( ( Cliente =@codice_cliente)");
                sqlStr.Append(" AND  (GRUPPO='*') AND (SOTTOGRUPPO ='*' ))  AND (   ARTICOLO=@codice_articolo) ");
                sqlStr.Append(" AND ( CATEGORIA1='*' ) AND (CATEGORIA2='*')AND (CATEGORIA3='*') )");
                sqlStr.Append(" ) order by sconto desc");
                MyDatabase.mycommand.CommandText = sqlStr.ToString();
                SqliteDataReader dr4 = MyDatabase.mycommand.ExecuteReader();
                if (dr4.Read())
                {
                    if (dr4["sconto"] != DBNull.Value && Convert.ToDouble(dr4["sconto"].ToString()) != 0)
                    {
                        sconto1 = Convert.ToDouble(dr4["sconto"].ToString());
                    }
                }
                dr4.Close();
            }
            /***SCONTO 1 **/
            if (sconto1 == 0)
            {            
                sqlStr.Length = 0;
                sqlStr.Append(" select * from SIAPRIG where  ( ( Tipo ='4' and date(DATA_INIZIO) <='" + DateTime.Today.ToString("yyyy-MM-dd") + "' AND date(DATA_FINE ) >= '" + DateTime.Today.ToString("yyyy-MM-dd") + "' ) ");
                sqlStr.Append(" AND  ( ( ( Cliente =@codice_cliente)");
                sqlStr.Append("  AND  (GRUPPO='*') AND (SOTTOGRUPPO ='*' ))  AND (   ARTICOLO='*') ");
                sqlStr.Append("  AND ( CATEGORIA1=@categoria1 ) AND (CATEGORIA2=@categoria2)AND (CATEGORIA3='*') )");
                sqlStr.Append(" ) order by sconto desc");
                MyDatabase.mycommand.CommandText = sqlStr.ToString();
                SqliteDataReader dr5 = MyDatabase.mycommand.ExecuteReader();
                if (dr5.Read())
                {
                    if (dr5["sconto"] != DBNull.Value && Convert.ToDouble(dr5["sconto"].ToString()) != 0)
                    {
                        sconto1 = Convert.ToDouble(dr5["sconto"].ToString());
                    }
                }
                dr5.Close();
            }
            /***SCONTO 1***/
            if (sconto1 == 0)
            {            
                sqlStr.Length = 0;
                sqlStr.Append(" select * from SIAPRIG where  ( ( Tipo ='4' and date(DATA_INIZIO) <='" + DateTime.Today.ToString("yyyy-MM-dd") + "' AND date(DATA_FINE)  >= '" + DateTime.Today.ToString("yyyy-MM-dd") + "' ) ");
                sqlStr.Append(" AND  ( ( ( Cliente =@codice_cliente)");
                sqlStr.Append("  AND  (GRUPPO='*') AND (SOTTOGRUPPO ='*' ))  AND (   ARTICOLO='*') ");
                sqlStr.Append("  AND ( CATEGORIA1=@categoria1 ) AND (CATEGORIA2='*')AND (CATEGORIA3='*') )");
                sqlStr.Append(" ) order by sconto desc");
                MyDatabase.mycommand.CommandText = sqlStr.ToString();
                SqliteDataReader dr3 = MyDatabase.mycommand.ExecuteReader();
                if (dr3.Read())
                {
                    if (dr3["sconto"] != DBNull.Value && Convert.ToDouble(dr3["sconto"].ToString()) != 0)
                    {
                        sconto1 = Convert.ToDouble(dr3["sconto"].ToString());
                    }
                }
                dr3.Close();
            }
            /***SCONTO 1***/
            if (sconto1 == 0)
            {
                sqlStr.Length = 0;
                sqlStr.Append(" select * from SIAPRIG where  ( ( Tipo ='4' and date(DATA_INIZIO) <='" + DateTime.Today.ToString("yyyy-MM-dd") + "' AND date(DATA_FINE)  >= '" + DateTime.Today.ToString("yyyy-MM-dd") + "' ) ");
                sqlStr.Append(" AND  ( ( ( Cliente =@codice_cliente)");
                sqlStr.Append("  AND  (GRUPPO='*') AND (SOTTOGRUPPO ='*' ))  AND (   ARTICOLO='*') ");
                sqlStr.Append("  AND ( CATEGORIA1=@categoria1 ) AND (CATEGORIA2=@categoria2)AND (CATEGORIA3=@categoria3) )");
                sqlStr.Append(" ) order by sconto desc");
                MyDatabase.mycommand.CommandText = sqlStr.ToString();
                SqliteDataReader dr7 = MyDatabase.mycommand.ExecuteReader();
                if (dr7.Read())
                {
                if (dr7["sconto"] != DBNull.Value && Convert.ToDouble(dr7["sconto"].ToString()) != 0)
                    {
                        sconto1 = Convert.ToDouble(dr7["sconto"].ToString());
                    }
                }
                dr7.Close();
            }
            /***SCONTO1***/
            if (sconto1 == 0)
            {            
                sqlStr.Length = 0;
                sqlStr.Append(" select * from SIAPRIG where  ( ( Tipo ='4' and date(DATA_INIZIO) <='" + DateTime.Today.ToString("yyyy-MM-dd") + "' AND date(DATA_FINE)  >= '" + DateTime.Today.ToString("yyyy-MM-dd") + "' ) ");
                sqlStr.Append(" AND  ( ( ( Cliente ='*')");
                sqlStr.Append("  AND  (GRUPPO=@gruppocliente) AND (SOTTOGRUPPO =@sottogruppocliente ))  AND (   ARTICOLO=@codice_articolo) ");
                sqlStr.Append("  AND ( CATEGORIA1='*' ) AND (CATEGORIA2='*')AND (CATEGORIA3='*') )");
                sqlStr.Append(" ) order by sconto desc");
                MyDatabase.mycommand.CommandText = sqlStr.ToString();
                SqliteDataReader dr8 = MyDatabase.mycommand.ExecuteReader();
                if (dr8.Read())
                {
                    if (dr8["sconto"] != DBNull.Value && Convert.ToDouble(dr8["sconto"].ToString()) != 0)
                    {
                        sconto1 = Convert.ToDouble(dr8["sconto"].ToString());
                    }
                }
                dr8.Close();
            }
            /***SCONTO1***/
            if (sconto1 == 0)
            {            
                sqlStr.Length = 0;
                sqlStr.Append(" select * from SIAPRIG where  ( ( Tipo ='4' and date(DATA_INIZIO ) <='" + DateTime.Today.ToString("yyyy-MM-dd") + "' AND date(DATA_FINE)  >= '" + DateTime.Today.ToString("yyyy-MM-dd") + "' ) ");
                sqlStr.Append(" AND  ( ( ( Cliente ='*')");
                sqlStr.Append("  AND  (GRUPPO=@gruppocliente) AND (SOTTOGRUPPO ='*' ))  AND (   ARTICOLO=@codice_articolo) ");
                sqlStr.Append("  AND ( CATEGORIA1='*' ) AND (CATEGORIA2='*')AND (CATEGORIA3='*') )");
                sqlStr.Append(" ) order by sconto desc");
                MyDatabase.mycommand.CommandText = sqlStr.ToString();
                SqliteDataReader dr9 = MyDatabase.mycommand.ExecuteReader();
                if (dr9.Read())
                {
                    if (dr9["sconto"] != DBNull.Value && Convert.ToDouble(dr9["sconto"].ToString()) != 0)
                    {
                        sconto1 = Convert.ToDouble(dr9["sconto"].ToString());
                    }
                }
                dr9.Close();
            }
            // Group plus exact subgroup, any article, category 1 only.
            if (sconto1 == 0)
            {            
                sqlStr.Length = 0;
                sqlStr.Append(" select * from SIAPRIG where  ( ( Tipo ='4' and date(DATA_INIZIO) <='" + DateTime.Today.ToString("yyyy-MM-dd") + "' AND date( DATA_FINE)  >= '" + DateTime.Today.ToString("yyyy-MM-dd") + "' ) ");
                sqlStr.Append(" AND  ( ( ( Cliente ='*')");
                sqlStr.Append("  AND  (GRUPPO=@gruppocliente) AND (SOTTOGRUPPO =@sottogruppocliente))  AND (   ARTICOLO='*') ");
                sqlStr.Append("  AND ( CATEGORIA1=@categoria1 ) AND (CATEGORIA2='*')AND (CATEGORIA3='*') )");
                sqlStr.Append(" ) order by sconto desc");
                MyDatabase.mycommand.CommandText = sqlStr.ToString();
                SqliteDataReader dr10 = MyDatabase.mycommand.ExecuteReader();
                if (dr10.Read())
                {
                    if (dr10["sconto"] != DBNull.Value && Convert.ToDouble(dr10["sconto"].ToString()) != 0)
                    {
                        sconto1 = Convert.ToDouble(dr10["sconto"].ToString());
                    }
                }
                dr10.Close();
            }
            // Group plus exact subgroup, all three categories.
            if (sconto1 == 0)
            {
              sqlStr.Length = 0;
                sqlStr.Append(" select * from SIAPRIG where  ( ( Tipo ='4' and date(DATA_INIZIO) <='" + DateTime.Today.ToString("yyyy-MM-dd") + "' AND date(DATA_FINE)  >= '" + DateTime.Today.ToString("yyyy-MM-dd") + "' ) ");
                sqlStr.Append(" AND  ( ( ( Cliente ='*')");
                sqlStr.Append("  AND  (GRUPPO=@gruppocliente) AND (SOTTOGRUPPO =@sottogruppocliente))  AND (   ARTICOLO='*') ");
                sqlStr.Append("  AND ( CATEGORIA1=@categoria1 ) AND (CATEGORIA2=@categoria2)AND (CATEGORIA3=@categoria3) )");
                sqlStr.Append(" ) order by sconto desc");
                MyDatabase.mycommand.CommandText = sqlStr.ToString();
                SqliteDataReader dr11 = MyDatabase.mycommand.ExecuteReader();
                if (dr11.Read())
                {
                    if (dr11["sconto"] != DBNull.Value && Convert.ToDouble(dr11["sconto"].ToString()) != 0)
                    {
                        sconto1 = Convert.ToDouble(dr11["sconto"].ToString());
                    }
                }
                    
            dr11.Close();
            }
            // Group plus exact subgroup, categories 1 and 2 with category 3 '*'.
            if (sconto1 == 0)
            {
                sqlStr.Length = 0;
                sqlStr.Append(" select * from SIAPRIG where  ( ( Tipo ='4' and date(DATA_INIZIO) <='" + DateTime.Today.ToString("yyyy-MM-dd") + "' AND date(DATA_FINE)  >= '" + DateTime.Today.ToString("yyyy-MM-dd") + "' ) ");
                sqlStr.Append(" AND  ( ( ( Cliente ='*')");
                sqlStr.Append("  AND  (GRUPPO=@gruppocliente) AND (SOTTOGRUPPO =@sottogruppocliente))  AND (   ARTICOLO='*') ");
                sqlStr.Append("  AND ( CATEGORIA1=@categoria1 ) AND (CATEGORIA2=@categoria2)AND (CATEGORIA3='*') )");
                sqlStr.Append(" ) order by sconto desc");
                MyDatabase.mycommand.CommandText = sqlStr.ToString();
                SqliteDataReader dr12 = MyDatabase.mycommand.ExecuteReader();
                if (dr12.Read())
                {
                    if (dr12["sconto"] != DBNull.Value && Convert.ToDouble(dr12["sconto"].ToString()) != 0)
                    {
                        sconto1 = Convert.ToDouble(dr12["sconto"].ToString());
                    }
                }
                dr12.Close();
            }
            // Group with subgroup '*', category 1 only.
            if (sconto1 == 0)
            {
                
              sqlStr.Length = 0;
                sqlStr.Append(" select * from SIAPRIG where  ( ( Tipo ='4' and date(DATA_INIZIO) <='" + DateTime.Today.ToString("yyyy-MM-dd") + "' AND date(DATA_FINE)  >= '" + DateTime.Today.ToString("yyyy-MM-dd") + "' ) ");
                sqlStr.Append(" AND  ( ( ( Cliente ='*')");
                sqlStr.Append("  AND  (GRUPPO=@gruppocliente) AND (SOTTOGRUPPO ='*' ))  AND (   ARTICOLO='*') ");
                sqlStr.Append("  AND ( CATEGORIA1=@categoria1 ) AND (CATEGORIA2='*')AND (CATEGORIA3='*') )");
                sqlStr.Append(" ) order by sconto desc");
                MyDatabase.mycommand.CommandText = sqlStr.ToString();
                SqliteDataReader dr13 = MyDatabase.mycommand.ExecuteReader();
                if (dr13.Read())
                {
                    if (dr13["sconto"] != DBNull.Value && Convert.ToDouble(dr13["sconto"].ToString()) != 0)
                    {

                        sconto1 = Convert.ToDouble(dr13["sconto"].ToString());
                    }
                }
                dr13.Close();
            }
            // Group with subgroup '*', categories 1 and 2.
            if (sconto1 == 0)
            {
                
                sqlStr.Length = 0;
                sqlStr.Append(" select * from SIAPRIG where  ( ( Tipo ='4' and date(DATA_INIZIO) <='" + DateTime.Today.ToString("yyyy-MM-dd") + "' AND date(DATA_FINE ) >= '" + DateTime.Today.ToString("yyyy-MM-dd") + "' ) ");
                sqlStr.Append(" AND  ( ( ( Cliente ='*')");
                sqlStr.Append("  AND  (GRUPPO=@gruppocliente) AND (SOTTOGRUPPO ='*' ))  AND (   ARTICOLO='*') ");
                sqlStr.Append("  AND ( CATEGORIA1=@categoria1 ) AND (CATEGORIA2=@categoria2)AND (CATEGORIA3='*') )");
                sqlStr.Append(" ) order by sconto desc");
                MyDatabase.mycommand.CommandText = sqlStr.ToString();
                SqliteDataReader dr14 = MyDatabase.mycommand.ExecuteReader();
                if (dr14.Read())
                {
                    if (dr14["sconto"] != DBNull.Value && Convert.ToDouble(dr14["sconto"].ToString()) != 0)
                    {
                        sconto1 = Convert.ToDouble(dr14["sconto"].ToString());
                    }
                }
                dr14.Close();
            }
            // Last step: group with subgroup '*' and all three categories. If this also finds
            // nothing, sconto1 keeps the caller's zero.
            if (sconto1 == 0)
            {                
                sqlStr.Length = 0;
                sqlStr.Append(" select * from SIAPRIG where  ( ( Tipo ='4' and date(DATA_INIZIO) <='" + DateTime.Today.ToString("yyyy-MM-dd") + "' AND date(DATA_FINE)  >= '" + DateTime.Today.ToString("yyyy-MM-dd") + "' ) ");
                sqlStr.Append(" AND  ( ( ( Cliente ='*')");
                sqlStr.Append("  AND  (GRUPPO=@gruppocliente) AND (SOTTOGRUPPO ='*' ))  AND (   ARTICOLO='*') ");
                sqlStr.Append("  AND ( CATEGORIA1=@categoria1 ) AND (CATEGORIA2=@categoria2)AND (CATEGORIA3=@categoria3) )");
                sqlStr.Append(" ) order by sconto desc");
                MyDatabase.mycommand.CommandText = sqlStr.ToString();
                SqliteDataReader dr15 = MyDatabase.mycommand.ExecuteReader();
                if (dr15.Read())
                {
                    if (dr15["sconto"] != DBNull.Value && Convert.ToDouble(dr15["sconto"].ToString()) != 0)
                    {
                        sconto1 = Convert.ToDouble(dr15["sconto"].ToString());
                    }
                }
                dr15.Close();
            }

            // Clearing here means the next user of the shared command starts with no leftover
            // bindings from this lookup.
            MyDatabase.mycommand.Parameters.Clear();
        }

        /// <summary>
        /// Builds an ACTION_VIEW intent with the APK MIME type for the file at saggsoft and starts
        /// it from the application context, which is why NewTask is set in both branches. The ctx
        /// argument is not read.
        /// </summary>
        public static void Aggiorna_app(Android.Content.Context ctx, string saggsoft)
        {
            Uri apkUri =null;
            Intent update = null;
            if ((int)Android.OS.Build.VERSION.SdkInt < 24)
            {
                 apkUri = Uri.FromFile(new Java.IO.File(saggsoft));
                 update = new Intent(Intent.ActionView);
                update.SetDataAndType(apkUri, "application/vnd.android.package-archive");
                update.SetFlags(ActivityFlags.NewTask);                     
            }
            else
            {
                FileInfo fi = new FileInfo(saggsoft);
                Java.IO.File fl = new Java.IO.File(saggsoft);
                try
                {
                    // A content URI from the FileProvider with this authority replaces the file
                    // path, and GrantReadUriPermission lets the installer read it. If
                    // GetUriForFile throws, the message is discarded and update stays null.
                    apkUri = AndroidX.Core.Content.FileProvider.GetUriForFile(Android.App.Application.Context, "PelvoVo.PelvoVo.provider", fl);
                    update = new Intent(Android.Content.Intent.ActionView);
                    update.PutExtra(Android.Content.Intent.ExtraNotUnknownSource, true);
                    update.SetDataAndType(apkUri, "application/vnd.android.package-archive");
                    update.SetFlags(ActivityFlags.NewTask);
                    update.AddFlags(ActivityFlags.GrantReadUriPermission);
                }
                catch (System.Exception ex)
                {

                    string ss = ex.Message;
                }
            }
            // Any failure to start the installer, including one caused by a null intent, is
            // swallowed, so the method never reports whether the install screen opened.
            try
            {
                Android.App.Application.Context.StartActivity(update);
            }
            catch (Exception)
            {
            }

        }


     
        /// <summary>
        /// Returns the Scontomax of the first MASSIMI_SCONTI row whose codice and listino equal the
        /// arguments, with null arguments turned into "". It returns 0 when there is no connection,
        /// no matching row, or any error.
        /// </summary>
        public static double ScontoMAxBontal( string BU, string Articolo)
        {
            double scontomax = 0;
            MyDatabase.GetConnection();
          
            if (MyDatabase.conn != null)
            {
                using (SqliteCommand cmd = new SqliteCommand("", MyDatabase.conn))
                {
                    try
                    {
                        cmd.CommandText = " SELECT * from MASSIMI_SCONTI where codice =@codice and listino=@listino";
                        cmd.Parameters.AddWithValue("@codice", Articolo ?? "");
                        cmd.Parameters.AddWithValue("@listino", BU ?? "");
                        try
                        {
                            SqliteDataReader dr = cmd.ExecuteReader();
                            if (dr.Read())
                            {
                                scontomax = Convert.ToDouble(dr["Scontomax"].ToString());
                                dr.Close();
                            }
                        }
                        catch
                        {
                            
                        }
                
                    }
                    catch (Exception ex)
                    {
                        string ss = ex.Message;
                    }
                  
                }
            }

            return scontomax;
        }

        // Sconto massimo per articolo della filiale dell'agente (MASSIMI_SCONTI, importata da SIA_SIAARTSCOMAX:
        // Listino = UBICAZIONE). Vale la riga della filiale, altrimenti quella senza filiale; 0 = nessun limite.
        public static double ScontoMAxBriravan(string Filiale, string Articolo)
        {
            // Only the first row is read: if the branch row exists but its Scontomax is NULL, the
            // result is 0 and the row without a branch is not consulted.
            double scontomax = 0;
            MyDatabase.GetConnection();

            if (MyDatabase.conn != null)
            {
                using (SqliteCommand cmd = new SqliteCommand("", MyDatabase.conn))
                {
                    try
                    {
                        // Rows with listino NULL or '' sort as '' and come last under the
                        // descending order. Example: rows 'F01' at 20 and NULL at 30 with Filiale
                        // "F01" return 20; with Filiale "F02" only the NULL row matches and 30 is
                        // returned.
                        cmd.CommandText = " SELECT Scontomax from MASSIMI_SCONTI where codice =@codice and (listino=@filiale or ifnull(listino,'')='') order by ifnull(listino,'') desc";
                        cmd.Parameters.AddWithValue("@codice", Articolo ?? "");
                        // Trimming makes " F01 " match the stored 'F01'. An empty or null Filiale
                        // matches only the rows without a branch.
                        cmd.Parameters.AddWithValue("@filiale", (Filiale ?? "").Trim());
                        using (SqliteDataReader dr = cmd.ExecuteReader())
                        {
                            if (dr.Read() && dr["Scontomax"] != DBNull.Value)
                            {
                                scontomax = Convert.ToDouble(dr["Scontomax"]);
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        // Errors are discarded and the method falls through to return 0, the same
                        // value as no limit.
                        string ss = ex.Message;
                    }
                }
            }

            return scontomax;
        }

        /// <summary>
        /// Removes everything under the context's cache directory and then tries to delete that
        /// directory as well, since deleteDir ends by deleting its argument. Every exception is
        /// ignored.
        /// </summary>
        public static void deleteCache(Android.Content.Context context)
        {
            try
            {
                Java.IO.File dir = context.CacheDir;
                deleteDir(dir);
            }
            catch (Exception)
            {

            }
        }

        /// <summary>
        /// Deletes depth-first and returns true only if every entry and dir itself were deleted.
        /// The first failing child stops the walk, returns false and leaves the remaining siblings
        /// in place. A null path, or one that is neither a directory nor a file such as a missing
        /// path, returns false without deleting anything.
        /// </summary>
        public static bool deleteDir(Java.IO.File dir)
        {
            if ((dir != null) && dir.IsDirectory)
            {
                String[] children = dir.List();
                for (int i = 0; i < children.Length; i++)
                {
                    bool success = deleteDir(new Java.IO.File(dir, children[i]));
                    if (!success)
                    {
                        return false;
                    }
                }
                return dir.Delete();
            }
            else if ((dir != null) && dir.IsFile)
            {
                return dir.Delete();
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Returns the path, or with file_name only the file name, of a photo in spath whose name
        /// starts with scodice and carries the ".100k." tag when big is set or ".30k." otherwise.
        /// It returns "" when the folder is missing, nothing matches, or an error occurs. sext is
        /// not used.
        /// </summary>
        public static string Exist_Foto(string spath, string scodice, string sext, bool big, bool file_name)
        {
            string s_path = "";
            try
            {
                if (System.IO.Directory.Exists(spath))
                {
                    string[] files;
                    if (big)
                    {
                        // Because the pattern is scodice followed by '*', code "12" also matches
                        // "123.100k.jpg", and the order of GetFiles results is not fixed, so with
                        // several matches the returned file is not guaranteed.
                        files = System.IO.Directory.GetFiles(spath, scodice + "*.100k.*");
                    }
                    else
                    {
                        files = System.IO.Directory.GetFiles(spath, scodice + "*.30k.*");
                    }
                    if (files.Count() > 0)
                    {
                        foreach (string fi in files)
                        {
                            s_path = fi;
                            // For small photos the first match is kept. For big ones the loop
                            // stops at the first name without ".30k.", so a name holding both tags
                            // is skipped over. Example: ["X.30k.100k.jpg","X.100k.jpg"] yields
                            // "X.100k.jpg", and if every match holds ".30k." the last one is
                            // returned.
                            if ((!big) || (fi.IndexOf(".30k.") < 0))
                            {
                                break;
                            }
                        }
                    }
                }



                // s_path is only non-empty after a match, so FileInfo is never built from "". Name
                // strips the directory, turning "/p/X.30k.jpg" into "X.30k.jpg".
                if ((s_path != "") & file_name)
                {
                    FileInfo fi = new FileInfo(s_path);
                    s_path = fi.Name;
                    fi = null;
                }
            }
            catch
            { }

            return s_path;
        }


        /// <summary>
        /// Appends one line per call to a file named from today's date under spath_application.
        /// Nothing is caught, so an I/O failure reaches the calling method in this class.
        /// </summary>
        private static void Scrivi_Log(string sezione, string ss)
        {


            string spath = Cl_Applicazione.spath_application;
            // The "log" subfolder is created if absent, but the file path below is combined with
            // spath itself, so the file sits beside that folder rather than inside it.
            if (System.IO.Directory.Exists(Path.Combine(spath, "log")) == false)
            {
                System.IO.Directory.CreateDirectory(Path.Combine(spath, "log"));
            }
            // The name is "Log_" followed by the f_2 forms of day and month and the four-digit
            // year, so each calendar day gets its own file and repeated calls on the same day
            // append to it.
            string sfilename = Path.Combine(spath, "Log_" + f_2(System.DateTime.Today.Day.ToString()) + f_2(System.DateTime.Today.Month.ToString()) + System.DateTime.Today.Year.ToString());
            // The true argument opens the file in append mode, creating it if it does not exist,
            // so earlier lines are kept.
            StreamWriter myfile = new StreamWriter(sfilename, true);
            // Each line is the f_2 forms of day and month, the year, a colon, hour and minute
            // joined without a separator, then the section and the message, all separated by
            // single spaces. The time is read from DateTime.Now separately from the file name, so
            // a call right at midnight can write a new day's stamp into the previous day's file.
            myfile.WriteLine(f_2(System.DateTime.Now.Day.ToString()) + "-" + f_2(System.DateTime.Now.Month.ToString()) + "-" + System.DateTime.Now.Year.ToString() + ":" + f_2(System.DateTime.Now.Hour.ToString()) + f_2(System.DateTime.Now.Minute.ToString()) + " " + sezione + " " + ss);
            myfile.Close();
            myfile = null;
        }
    }
            
}
