/*
 * Wraps calls to remote HTTP services and turns their replies into DataTables or typed lists. Each
 * public Get* method builds a GET URL through a matching PreparaLink_* helper and hands it to one
 * of three parsers: InvokeWebService, InvokeWebService_Listino or InvokeWebService_Anagrafica.
 * Each parser resets the shared serrore field, returns null on failure and may leave exception or
 * server text in serrore for the caller. InvokeWebService reads JSON and picks a table shape from
 * the reply's array/object form and the CMD in the URL. The other two parsers split a
 * semicolon-separated key=value body. The POST methods at the end serialize a request object to
 * JSON, send it to paths under Cl_Applicazione settings and deserialize a JSON list, returning
 * null at the first step that fails.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text;
using System.Data;
using Newtonsoft.Json.Linq;
using IxteNia.DefinizioneTipi;
using IxteNia.GestioneApplicazione;

namespace ApiServizio
{
    /// <summary>
    /// Connection settings are public fields read at call time, so a caller can change them between
    /// calls. serrore is overwritten by most Invoke* methods, so it must be read right after the
    /// call that returned null and before any other call on the same instance.
    /// </summary>
    class clsApiServizio
    {
        public string link = Cl_Applicazione.WEB_APIDISPO; // indirizzo delle API (PARAMETRI.WEB_APIDISPO)
        /// <summary>
        /// IDUSR and PWD go into every URL built by GetBaseLink (API1, API2, API4). The API7 and
        /// API8 requests take their credentials as arguments instead.
        /// </summary>
        public string IDUSR = "999";
        public string PWD = "API_PASSWORD";
        /// <summary>
        /// Last error text. Listino, InvokeWebService, Anagrafica and ListDispo reset it to an
        /// empty string on entry. It then holds either a full exception dump, a server reply body
        /// or a fixed Italian message, depending on which method failed and how.
        /// </summary>
        public string serrore="";

        public string link_Clienti = "http://172.24.74.125:2081/";
        public string IDUSR_Clienti = "999";
        public string PWD_Clienti = "API_PASSWORD";

        /// <summary>
        /// Sends CMD=API1. An object reply goes through the CMD=API1 branch of InvokeWebService and
        /// yields a one-row table named "API1" with Tabella set to ESERCIZIO. If the service
        /// answers with an array instead, the Codice/Descrizione table is returned.
        /// </summary>
        public DataTable GetCodifiche_Esercizio(string codice)
        {
            string requeststring = "";
            requeststring = PreparaLink_API1(codice);
            return InvokeWebService(requeststring);
        }

        /// <summary>
        /// Sends CMD=API2. The reply is expected as an array under one property, giving one
        /// Codice/Descrizione row per element.
        /// </summary>
        public DataTable GetCodifiche(string codice)
        {
            string requeststring = "";
            requeststring = PreparaLink_API2(codice);
            return InvokeWebService(requeststring);
        }


        /// <summary>
        /// Passes order number and date through unchanged, so the caller must already format them
        /// as the service expects. The int/DateTime overload below produces one such format.
        /// </summary>
        public DataTable GetStatoOrdine(string codice,string tpord, string numord,string dtord,string idterm)
        {
            string requeststring = "";
            requeststring = PreparaLink_API4(codice,tpord,numord,dtord,idterm);
            return InvokeWebService(requeststring);
        }

        /// <summary>
        /// Base URL and credentials come from the arguments rather than the instance fields. The
        /// reply is parsed as semicolon-separated key=value text by InvokeWebService_Listino.
        /// </summary>
        public DataTable GetCodifiche_API8A(string httpApiCli, string User_Api_Cli, string Password_ApiCli, string scodicepv)
        {
            string requeststring = "";
            requeststring = PreparaLink_API8A(httpApiCli, User_Api_Cli, Password_ApiCli, scodicepv);
            return InvokeWebService_Listino(requeststring);
        }

        /// <summary>
        /// return_cod is true here, so the two codes in the reply are copied into CodiceFatt and
        /// CodicePV. quale 1 only selects the error prefix used in the failure branch.
        /// </summary>
        public DataTable GetCodifiche_API7A(string sfittizioCli, string sfittizioPV, string smastroCli, string smastroPV, string httpApiCli, string User_Api_Cli, string Password_ApiCli, string CG)
        {
            string requeststring = "";
                    requeststring = PreparaLink_API7A(sfittizioCli, sfittizioPV, smastroCli, smastroPV, httpApiCli, User_Api_Cli,
                        Password_ApiCli,CG);
                    return InvokeWebService_Anagrafica(requeststring, true, 1);
        }

 /// <summary>
 /// return_cod is false, so a successful call yields one row with empty CodiceFatt and CodicePV.
 /// The caller learns only success (table) or failure (null plus serrore).
 /// </summary>
 public DataTable GetCodifiche_API7B(string httpApiCli, string User_Api_Cli, string Password_ApiCli,string sdata)
        {
            string requeststring = "";
                    requeststring = PreparaLink_API7B( httpApiCli, User_Api_Cli, Password_ApiCli,sdata);
                    return InvokeWebService_Anagrafica(requeststring, false, 2);
        }

        /// <summary>
        /// Same flow as API7B, but sdata goes out as the Esercizio parameter and quale 3 is passed.
        /// </summary>
        public DataTable GetCodifiche_API7C(string httpApiCli, string User_Api_Cli, string Password_ApiCli, string sdata)
        {
            string requeststring = "";
            requeststring = PreparaLink_API7C(httpApiCli, User_Api_Cli, Password_ApiCli, sdata);
            return InvokeWebService_Anagrafica(requeststring, false, 3);
        }


        /// <summary>
        /// numord is zero-padded to at least six digits: 42 gives "000042", while 1234567 stays
        /// "1234567" because the custom format pads but never truncates. The date becomes two-digit
        /// day, two-digit month, four-digit year, so day 5 of month 3 starts "0503".
        /// </summary>
        public DataTable GetStatoOrdine(string codice, string tpord, int numord, DateTime dtord, string idterm)
        {
            string stNumOrd =  numord.ToString("000000");
            string stDtOrd = dtord.ToString("ddMMyyyy");
            string requeststring = "";
            requeststring = PreparaLink_API4(codice, tpord, stNumOrd, stDtOrd, idterm);
            return InvokeWebService(requeststring);
        }


        public DataTable GetListDisp(string[] listart)
        {
            return null;
        }

        /// <summary>
        /// Every URL built on this starts a query string with '?'. link must therefore not already
        /// contain one, or the result has two '?'.
        /// </summary>
        private string GetBaseLink()
        {
            return link + "?IDUSR=" + IDUSR + "&PWD=" + PWD + "&FORMAT=JSON";

        }

        /// <summary>
        /// CODICE is appended without escaping, so it must already be a valid query value. A
        /// '&amp;' or space in it would split or break the parameter.
        /// </summary>
        private string PreparaLink_API1(string CODICE)
        {
            return GetBaseLink() + "&CMD=API1&CODICE=" + CODICE;

        }
        private string PreparaLink_API2(string CODICE)
        {
            return GetBaseLink() + "&CMD=API2&CODICE=" + CODICE;
        }
        private string PreparaLink_API3()
        {
            string req = "";
            return req;
        }
        /// <summary>
        /// Null becomes an empty value so concatenation never throws. Other input is
        /// percent-encoded, for example "A B&amp;C" becomes "A%20B%26C", which keeps '&amp;' and
        /// '=' inside a value from creating new parameters.
        /// </summary>
        private static string EscParam(string valore)
        {
            return valore == null ? "" : Uri.EscapeDataString(valore);
        }
        /// <summary>
        /// Unlike API1/API2, every parameter here is escaped, so order numbers or terminal ids with
        /// reserved characters stay inside their own parameter.
        /// </summary>
        private string PreparaLink_API4(string CODICE, string TPORD,string NUMORD, string DTORD,string IDTERM)
        {
            return GetBaseLink() + "&CMD=API4&CODICE=" + EscParam(CODICE)+"&TPORD="+EscParam(TPORD)+ "&NUMORD=" + EscParam(NUMORD) + "&DTORD=" + EscParam(DTORD)+ "&IDTERM=" + EscParam(IDTERM);
        }
        
        /// <summary>
        /// shttp is used as the full base and must carry no query string, because "?CMD=API8" is
        /// appended directly. scodicepv is sent as KEse.
        /// </summary>
        private string PreparaLink_API8A(string shttp, string sUser, string spassword, string scodicepv)
        {
            return shttp + "?CMD=API8&IDUSR=" + EscParam(sUser) + "&PWD=" + EscParam(spassword) + "&KEse=" + EscParam(scodicepv) + "&FORMAT=JSON";
        }
        /// <summary>
        /// Parameter mapping: sfittizioCli goes to NewCli, sfittizioPV to NewEse, smastroCli to
        /// KCli, smastroPV to KEse, and CG to CG. All values are escaped.
        /// </summary>
        private string PreparaLink_API7A(string sfittizioCli, string sfittizioPV, string smastroCli, string smastroPV, string shttp, string sUser, string spassword, string CG)
        {
            return shttp + "?CMD=API7A&IDUSR=" + EscParam(sUser) + "&PWD=" + EscParam(spassword) + "&NewCli="+EscParam(sfittizioCli)+"&NewEse="+EscParam(sfittizioPV)+"&KCli="+EscParam(smastroCli)+"&KEse="+EscParam(smastroPV)+"&CG="+EscParam(CG)+"&FORMAT=JSON";

        }
        /// <summary>
        /// sdata is sent as the Cliente parameter.
        /// </summary>
        private string PreparaLink_API7B( string shttp, string sUser, string spassword,string sdata)
        {
            return shttp + "?CMD=API7B&IDUSR=" + EscParam(sUser) + "&PWD=" + EscParam(spassword) + "&Cliente=" + EscParam(sdata) +  "&FORMAT=JSON";

        }
        /// <summary>
        /// sdata is sent as the Esercizio parameter.
        /// </summary>
        private string PreparaLink_API7C(string shttp, string sUser, string spassword, string sdata)
        {
            return shttp + "?CMD=API7C&IDUSR=" + EscParam(sUser) + "&PWD=" + EscParam(spassword) + "&Esercizio=" + EscParam(sdata) + "&FORMAT=JSON";

        }
        /// <summary>
        /// Issues a GET and reads the body as positional "key=value" segments separated by ';'. The
        /// value after the first '=' of each segment lands in a fixed column. The key text before
        /// '=' is never checked; only the position counts.
        /// </summary>
        private DataTable InvokeWebService_Listino(string requeststring_par)
        {
            
            // The schema is created before the request, so any JSON-typed 200 reply returns this
            // exact set of columns.
            DataTable dt = new DataTable("API8");
            dt.Columns.Add("IDBlocco", typeof(string));
            dt.Columns.Add("KCli", typeof(string));
            dt.Columns.Add("KEse", typeof(string));
            dt.Columns.Add("IDPag", typeof(string));
            dt.Columns.Add("IDL1", typeof(string));
            dt.Columns.Add("IDL2", typeof(string));
            dt.Columns.Add("IDS1", typeof(string));
            dt.Columns.Add("IDS2", typeof(string));
            dt.Columns.Add("IDGP", typeof(string));
            dt.Columns.Add("IDBO", typeof(string));

            serrore = "";
            // requeststring_par must not be null, because Trim runs before any try. A blank or
            // whitespace-only string returns null with serrore empty.
            if (requeststring_par.Trim().Equals(""))
            {
                return null;
            }

            // WebRequest.Create runs outside the try, so a malformed URL throws straight to the
            // caller instead of filling serrore.
            HttpWebRequest httpRequest = (HttpWebRequest)System.Net.WebRequest.Create(requeststring_par);
            httpRequest.Method = "GET";
                 
            try
            {
                // 30 seconds, covering the wait for the response.
                httpRequest.Timeout = 30000;
                HttpWebResponse httpResp = (HttpWebResponse)httpRequest.GetResponse();

                // GetResponse throws WebException for error status codes, so those go to the catch
                // below. This else branch only sees success codes other than 200.
                if (httpResp.StatusCode == HttpStatusCode.OK)
                {

                    System.IO.Stream stream = httpResp.GetResponseStream();
                    Encoding Sjis = System.Text.Encoding.GetEncoding("utf-8");
                    StreamReader reader = new StreamReader(stream, Sjis);

                    // A non-JSON content type skips parsing but still reaches the return below,
                    // giving a table with columns and no rows rather than null.
                    if (httpResp.ContentType.StartsWith("application/json"))
                    {
                        string requestresult = reader.ReadToEnd();
                        // Even though the content type is JSON, the body is handled as plain text.
                        // For example "IDBlocco = 7;KCli=100" splits into two segments.
                        string[] s = requestresult.Split(';');
                        DataRow dr = dt.NewRow();
                        if (s.Length > 0)
                        {
                            // For "IDBlocco = 7", '=' sits at index 9 and the length is 12, so
                            // Substring(10, 2) gives " 7", trimmed to "7". "idblocco" finds the
                            // IDBlocco column because DataRow name lookup falls back to a
                            // case-insensitive match.
                            if (s[0].IndexOf("=") >= 0)
                                dr["idblocco"] = s[0].Substring(s[0].IndexOf("=") + 1, s[0].Length - s[0].IndexOf("=") - 1).Trim();


                            // Every later position is guarded by s.Length, so a short reply just
                            // leaves the remaining columns DBNull. Segments without '=' are
                            // skipped the same way.
                            if ((s.Length > 1) && (s[1].IndexOf("=") >= 0))
                                dr["KCli"] = s[1].Substring(s[1].IndexOf("=") + 1, s[1].Length - s[1].IndexOf("=") - 1).Trim();


                            if ((s.Length > 3) && (s[3].IndexOf("=") >= 0))
                                dr["IDPag"] = s[3].Substring(s[3].IndexOf("=") + 1, s[3].Length - s[3].IndexOf("=") - 1).Trim();


                            if ((s.Length > 4) && (s[4].IndexOf("=") >= 0))
                                dr["IDL1"] = s[4].Substring(s[4].IndexOf("=") + 1, s[4].Length - s[4].IndexOf("=") - 1).Trim();


                            if ((s.Length > 5) && (s[5].IndexOf("=") >= 0))
                                dr["IDL2"] = s[5].Substring(s[5].IndexOf("=") + 1, s[5].Length - s[5].IndexOf("=") - 1).Trim();


                            if ((s.Length > 6) && (s[6].IndexOf("=") >= 0))
                                dr["IDS1"] = s[6].Substring(s[6].IndexOf("=") + 1, s[6].Length - s[6].IndexOf("=") - 1).Trim();


                            if ((s.Length > 7) && (s[7].IndexOf("=") >= 0))
                                dr["IDS2"] = s[7].Substring(s[7].IndexOf("=") + 1, s[7].Length - s[7].IndexOf("=") - 1).Trim();


                            if ((s.Length > 8) && (s[8].IndexOf("=") >= 0))
                                dr["IDGP"] = s[8].Substring(s[8].IndexOf("=") + 1, s[8].Length - s[8].IndexOf("=") - 1).Trim();


                            if ((s.Length > 9) && (s[9].IndexOf("=") >= 0))
                                dr["IDBO"] = s[9].Substring(s[9].IndexOf("=") + 1, s[9].Length - s[9].IndexOf("=") - 1).Trim();

                        }
                        // Exactly one row is added per JSON reply, even when no segment contained
                        // '='.
                        dt.Rows.Add(dr);
                    }
                    return dt;
                }
                else
                {
                    return null;
                }
            }
            catch (Exception e)
            {
                // ToString keeps the exception type, message and stack trace, not just the
                // message.
                serrore = e.ToString();
                return null;
            }
        }



        /// <summary>
        /// GETs a JSON reply and maps it to one of three fixed schemas. An array value gives the
        /// API2 table, and an object gives the API1 or API4 table depending on which CMD the URL
        /// contains. Any other case, or any exception, returns null.
        /// </summary>
        private DataTable InvokeWebService(string requeststring_par)
        {
            // All three tables are built on every call; only the one matching the reply shape is
            // returned.
            DataTable dt_e = new DataTable("API1");
            dt_e.Columns.Add("Tabella", typeof(string));
            dt_e.Columns.Add("Codice", typeof(string));
            dt_e.Columns.Add("Nome", typeof(string));
            dt_e.Columns.Add("IDCanale", typeof(string));
            dt_e.Columns.Add("IDSottoCanale", typeof(string));
            dt_e.Columns.Add("IDTipoPV", typeof(string));
            dt_e.Columns.Add("IDBrandPrevalente", typeof(string));
            dt_e.Columns.Add("Digit", typeof(string));
            dt_e.Columns.Add("FlagShip", typeof(string));


            DataTable dt = new DataTable("API2");
            dt.Columns.Add("Tabella", typeof(string));
            dt.Columns.Add("Codice", typeof(string));
            dt.Columns.Add("Descrizione", typeof(string));


            DataTable dt_o = new DataTable("Api4");
            dt_o.Columns.Add("Tabella", typeof(string));
            dt_o.Columns.Add("Esercizio", typeof(string));
            dt_o.Columns.Add("Ordine", typeof(string));
            dt_o.Columns.Add("Data_ordine", typeof(string));
            dt_o.Columns.Add("Stato", typeof(string));
            dt_o.Columns.Add("DescrizioneStato", typeof(string));
            dt_o.Columns.Add("Numero_doc", typeof(string));
            dt_o.Columns.Add("Data_doc", typeof(string));
            dt_o.Columns.Add("Numero_ordine_Sia", typeof(string));
            dt_o.Columns.Add("Data_ordine_Sia", typeof(string));
            dt_o.Columns.Add("ID_terminale_Sia", typeof(string));
            dt_o.Columns.Add("Data_ora_consegna", typeof(string));
            dt_o.Columns.Add("Riserve_in_bolla", typeof(string));

            serrore = "";

            // Same precondition as in the listino parser: null throws here, and blank returns
            // null.
            if (requeststring_par.Trim().Equals(""))
            {
                return null;
            }

            HttpWebRequest httpRequest = (HttpWebRequest)System.Net.WebRequest.Create(requeststring_par);
            httpRequest.Method = "GET";

            try
            {
                // No Timeout is set here, so the HttpWebRequest default of 100 seconds applies.
                HttpWebResponse httpResp = (HttpWebResponse)httpRequest.GetResponse();

                if (httpResp.StatusCode == HttpStatusCode.OK)
                {
                    System.IO.Stream stream = httpResp.GetResponseStream();
                    Encoding Sjis = System.Text.Encoding.GetEncoding("utf-8");
                    StreamReader reader = new StreamReader(stream, Sjis);

                
                    if (httpResp.ContentType.StartsWith("application/json"))
                    {
                        string requestresult = reader.ReadToEnd();
                        // JObject.Parse throws when the top level is not an object, for instance a
                        // bare array; the catch then returns null.
                        JObject obj = JObject.Parse(requestresult);

                        // tok is the first top-level property. For {"X":[...]} tabella becomes "X"
                        // and is copied into every row of the array branch.
                        JToken tok = obj.First;

                        string tabella = ((JProperty)tok).Name;


                        // tok.First is that property's value. Its runtime type decides between the
                        // array branch and the field-by-field branch.
                        JToken jsonData = tok.First;

                        if (jsonData.GetType().Equals(typeof(JArray)))
                        {
                            dt.Clear();
                            // jsonData moves to the first array element. An empty array leaves it
                            // null, so the first iteration throws and the catch returns null with
                            // serrore set.
                            jsonData = jsonData.First;


                            do
                            {
                                DataRow dr = dt.NewRow();
                                dr["Tabella"] = tabella;
                                // Codice and Descrizione are taken by position, not by name.
                                // {"id":"A","txt":"Alfa"} gives Codice "A" and Descrizione "Alfa",
                                // and any further properties are ignored. An element with a single
                                // property throws on First.Next.
                                dr["Codice"] = ((JProperty)jsonData.First).Value;
                                dr["Descrizione"] = ((JProperty)jsonData.First.Next).Value;
                                dt.Rows.Add(dr);
                                jsonData = jsonData.Next;
                            } while (jsonData != null);
                           

                            return dt;
                        }
                        else
                        {
                            // The branch is chosen from the request URL text, not from the reply.
                            // The same JSON is read differently for API1 and API4.
                            if (requeststring_par.Contains("CMD=API1"))
                            {
                                dt_e.Clear();
                                // Here tok, the first property itself, is the starting point. The
                                // loop walks all top-level siblings as one flat record. Unknown
                                // names are skipped, missing names stay DBNull, and a repeated
                                // name keeps the last value.
                                jsonData = tok;
                                DataRow dr = dt_e.NewRow();
                                // Tabella gets a fixed label here rather than the first property's
                                // name used in the array branch.
                                dr["Tabella"] = "ESERCIZIO";
                                do
                                {

                                    // Names are matched exactly and case-sensitively, so "codice"
                                    // would be ignored.
                                    if (((JProperty)jsonData).Name.Equals("Codice"))
                                    {
                                        dr["Codice"] = ((JProperty)jsonData).Value;
                                    }
                                    else if (((JProperty)jsonData).Name.Equals("Nome"))
                                    {
                                        dr["Nome"] = ((JProperty)jsonData).Value;
                                    }
                                    else if (((JProperty)jsonData).Name.Equals("IDCanale"))
                                    {
                                        dr["IDCanale"] = ((JProperty)jsonData).Value;
                                    }
                                    else if (((JProperty)jsonData).Name.Equals("IDSottoCanale"))
                                    {
                                        dr["IDSottoCanale"] = ((JProperty)jsonData).Value;
                                    }
                                    else if (((JProperty)jsonData).Name.Equals("IDTipoPV"))
                                    {
                                        dr["IDTipoPV"] = ((JProperty)jsonData).Value;
                                    }
                                    else if (((JProperty)jsonData).Name.Equals("IDBrandPrevalente"))
                                    {
                                        dr["IDBrandPrevalente"] = ((JProperty)jsonData).Value;
                                    }
                                    else if (((JProperty)jsonData).Name.Equals("Digit"))
                                    {
                                        dr["Digit"] = ((JProperty)jsonData).Value;
                                    }
                                    else if (((JProperty)jsonData).Name.Equals("FlagShip"))
                                    {
                                        dr["FlagShip"] = ((JProperty)jsonData).Value;
                                    }


                                    jsonData = jsonData.Next;
                                } while (jsonData != null);

                                dt_e.Rows.Add(dr);

                                return dt_e;

                            }
                            else if (requeststring_par.Contains("CMD=API4"))
                            {
                                dt_o.Clear();
                                // Same flat walk as the API1 branch. Reply names containing spaces
                                // and dots, such as "Numero doc.", map to underscored columns.
                                jsonData = tok;
                                DataRow dr = dt_o.NewRow();
                                dr["Tabella"] = "ORDINE";
                                do
                                {

                                    if (((JProperty)jsonData).Name.Equals("Esercizio"))
                                    {
                                        dr["Esercizio"] = ((JProperty)jsonData).Value;
                                    }
                                    else if (((JProperty)jsonData).Name.Equals("Ordine"))
                                    {
                                        dr["Ordine"] = ((JProperty)jsonData).Value;
                                    }
                                    else if (((JProperty)jsonData).Name.Equals("Data ordine"))
                                    {
                                        dr["Data_ordine"] = ((JProperty)jsonData).Value;
                                    }
                                    else if (((JProperty)jsonData).Name.Equals("Stato"))
                                    {
                                        dr["Stato"] = ((JProperty)jsonData).Value;
                                        // The Stato just stored is read back, trimmed and
                                        // translated, so "070 " and "070" both give the same
                                        // description. A code outside the list gives the
                                        // unknown-state text.
                                        dr["DescrizioneStato"] = GetStatoOrdine(dr["Stato"].ToString().Trim());
                                    }
                                    else if (((JProperty)jsonData).Name.Equals("Numero doc."))
                                    {
                                        dr["Numero_doc"] = ((JProperty)jsonData).Value;
                                    }
                                    else if (((JProperty)jsonData).Name.Equals("Data doc."))
                                    {
                                        dr["Data_doc"] = ((JProperty)jsonData).Value;
                                    }
                                    else if (((JProperty)jsonData).Name.Equals("Numero ordine Sia"))
                                    {
                                        dr["Numero_ordine_Sia"] = ((JProperty)jsonData).Value;
                                    }
                                    else if (((JProperty)jsonData).Name.Equals("Data ordine Sia"))
                                    {
                                        dr["Data_ordine_Sia"] = ((JProperty)jsonData).Value;
                                    }
                                    else if (((JProperty)jsonData).Name.Equals("ID terminale Sia"))
                                    {
                                        dr["ID_terminale_Sia"] = ((JProperty)jsonData).Value;
                                    }
                                    else if (((JProperty)jsonData).Name.Equals("Data e ora consegna"))
                                    {
                                        dr["Data_ora_consegna"] = ((JProperty)jsonData).Value;
                                    }
                                    else if (((JProperty)jsonData).Name.Equals("Riserve in bolla"))
                                    {
                                        dr["Riserve_in_bolla"] = ((JProperty)jsonData).Value;
                                    }

                                    jsonData = jsonData.Next;
                                } while (jsonData != null);

                                dt_o.Rows.Add(dr);

                                return dt_o;

                            }
                            else
                                return null;
                        }
                    }
                    else
                        return null;
                }
                else
                    return null;
            }
            catch (Exception e)
            {
                // Any failure in the request, parse or casts ends here with the full exception
                // text in serrore.
                serrore = e.ToString();
                return null;
            }

        }

        /// <summary>
        /// GETs an API7 request. A JSON 200 reply always yields a one-row CodiceFatt/CodicePV
        /// table, filled from the body only when return_cod is true. quale (1, 2, anything else)
        /// selects the context text built for the error path. A blank request string returns null.
        /// </summary>
        private DataTable InvokeWebService_Anagrafica(string requeststring_par,bool return_cod,int quale)
        {

            
            try
            {
                // Everything, including WebRequest.Create and the null/blank check, sits inside
                // the outer try. A malformed URL or a null string here ends in "System error"
                // instead of throwing to the caller.
                DataTable dt = new DataTable("API7A");
                dt.Columns.Add("CodiceFatt", typeof(string));
                dt.Columns.Add("CodicePV", typeof(string));
                serrore = "";

                if (requeststring_par.Trim().Equals(""))
                {
                    return null;
                }

                HttpWebRequest httpRequest = (HttpWebRequest)System.Net.WebRequest.Create(requeststring_par);
                httpRequest.Method = "GET";
                try
                {
                    // 60 seconds, twice the listino parser's limit.
                    httpRequest.Timeout = 60000;
                    HttpWebResponse httpResp = (HttpWebResponse)httpRequest.GetResponse();

                    if (httpResp.StatusCode == HttpStatusCode.OK)
                    {
                        System.IO.Stream stream = httpResp.GetResponseStream();
                        Encoding Sjis = System.Text.Encoding.GetEncoding("utf-8");
                        StreamReader reader = new StreamReader(stream, Sjis);


                        if (httpResp.ContentType.StartsWith("application/json"))
                        {
                            string requestresult = reader.ReadToEnd();

                            DataRow dr = dt.NewRow();
                            if (return_cod)
                            {
                                // The body is expected as at least two "key=value" segments.
                                // "CF=123;PV=45" gives CodiceFatt "123" and CodicePV "45".
                                string[] res = requestresult.Split(';');
                                // With fewer than two segments both columns stay DBNull, but the
                                // row is still added and the table returned.
                                if (res.Length >= 2)
                                {
                                    // The offsets come from res[0], and res[0] is the start of
                                    // requestresult, so the cut picks the same text. For "CF=123",
                                    // '=' is at 2, so Substring(3, 3) gives "123". Values are not
                                    // trimmed, unlike in the listino parser.
                                    if (res[0].IndexOf("=") >= 0)
                                        dr["CodiceFatt"] = requestresult.Substring(res[0].IndexOf("=") + 1,
                                                                                   res[0].Length - (res[0].IndexOf("=") + 1));

                                    if (res[1].IndexOf("=") >= 0)
                                        dr["CodicePV"] = res[1].Substring(res[1].IndexOf("=") + 1,
                                                                          res[1].Length - (res[1].IndexOf("=") + 1));

                                }
                            }
                            else
                            {
                                // With return_cod false the body content is ignored, and only
                                // reaching this point matters.
                                dr["CodiceFatt"] = "";
                                dr["CodicePV"] = "";
                            }
                            dt.Rows.Add(dr);
                            return dt;
                        }
                        else
                        {
                            return null;
                        }
                    }
                    else
                    {
                        // Reached only for success codes other than 200, since GetResponse throws
                        // on error codes. The reply body is stored in serrore, and a failure while
                        // reading it is ignored.
                        try
                        {
                            Stream stream = httpResp.GetResponseStream();
                            Encoding Sjis = System.Text.Encoding.GetEncoding("utf-8");
                            StreamReader reader = new StreamReader(stream, Sjis);
                            serrore = reader.ReadToEnd();
                        }
                        catch
                        {
                        }
                        return null;
                    }
                }
                catch (Exception err)
                {
                    string ssErr = "";
                    // Three-way choice on quale: 1, 2, or any other value, each with its own
                    // context text.
                    if (quale == 1)
                    {
                        ssErr = "Errore nella chiamata richiesta codici al gestionale  ";
                    }
                    else
                    {
                        if (quale == 2)
                        {
                            ssErr = "Errore nella chiamata invio dati cliente di fatturazione ";
                        }
                        else
                        {
                            ssErr = "Errore nella chiamata invio  dati di destinazione ";
                        }

                    }
                    // The upper-cased message is matched against three markers in order, and the
                    // first hit sets serrore. If none matches, serrore keeps the empty value set
                    // on entry while null is still returned.
                    if (err.Message.ToUpper().IndexOf("UNAUTHORIZED") >= 0)
                    {
                         serrore = "Accesso al gestionale negato, verificare il sistema o i parametri di connessione al sistema";
                    }
                    else
                    {
                        if (err.Message.ToUpper().IndexOf("SECURE TRANSPORT ERROR") >= 0)
                        {
                            serrore = "Errore di connessione al gestionale , verificare i parametri di connessione";

                        }
                        else
                        {
                            if (err.Message.ToUpper().IndexOf("CONNECTFAILURE") >= 0)
                            {
                                serrore = "Errore di comunicazione con il gestionale, verificare la connessione di rete";
                            }
                        }
                    }
                    return null;
                 }
            }
            catch (Exception)
            {
                // Catches failures outside the inner try, such as a null request string or a URL
                // WebRequest.Create rejects.
                serrore = "System error";
                return null;
            }

        }

        /// <summary>
        /// POSTs a fixed JSON array of codes and turns a flat JSON object reply into a single-row
        /// table with one string column per top-level property. Returns null on a non-200 status or
        /// any failure.
        /// </summary>
        public DataTable InvokeWebService_ListDispo()
        {
            
                   string requeststring = Cl_Applicazione.WEB_APIDISPO + "/api/siadisp/listproord";
            DataTable dt = new DataTable("APIDISP");
            try
            {

                // The body sent is always the two-element array ["00001","00007"], whatever the
                // caller needs.
                List<string> IDPRO = new List<string>();

                IDPRO.Add("00001");
                IDPRO.Add("00007");


                serrore = "";
                if (requeststring.Trim().Equals(""))
                {
                    return null;
                }
                ASCIIEncoding objEncoding = new ASCIIEncoding();
                string msg = Newtonsoft.Json.JsonConvert.SerializeObject(IDPRO.ToArray());
                byte[] bytes = objEncoding.GetBytes(msg);
                HttpWebRequest httpRequest = (HttpWebRequest)System.Net.WebRequest.Create(requeststring);
                httpRequest.ContentType = "application/json";
                httpRequest.Method = "POST";
              
            
                try
                {
                                                   // The StreamWriter encodes as UTF-8. Disposing it
                                                   // closes the request stream, which must happen
                                                   // before GetResponse can send the request.
                                                   using (StreamWriter swt = new
                                        StreamWriter( httpRequest.GetRequestStream()))
                                               {
                                                   swt.Write(Newtonsoft.Json.JsonConvert.SerializeObject(IDPRO.ToArray()));
                                               }

                      
                }
                catch (Exception e)
                {

                    // A failure while writing the body is swallowed, so execution still goes on to
                    // GetResponse.
                    string sErrore =  e.Message;
                }


                try
                {
                    httpRequest.Timeout = 60000;
                    HttpWebResponse httpResp = (HttpWebResponse)httpRequest.GetResponse();

                    if (httpResp.StatusCode == HttpStatusCode.OK)
                    {
                        System.IO.Stream stream = httpResp.GetResponseStream();
                        Encoding Sjis = System.Text.Encoding.GetEncoding("utf-8");
                        StreamReader reader = new StreamReader(stream, Sjis);


                        if (httpResp.ContentType.StartsWith("application/json"))
                        {
                            string requestresult = reader.ReadToEnd();


                            // The reply must be a JSON object; anything else throws into the inner
                            // catch.
                            JObject jsonObj = JObject.Parse(requestresult);

                            // Each top-level value becomes a string column named by its Path. For
                            // a plain name like "A" the Path is "A", while a name with spaces or
                            // dots gets bracket form such as ['a b'].
                            foreach (var item in jsonObj.Values())
                            {
                                dt.Columns.Add(item.Path, typeof(string));

                            }
                            DataRow dr = dt.NewRow();
                            foreach (var val in jsonObj.Values())
                            {

                                // Each value must be a primitive, because a nested object or array
                                // fails the JValue cast and the inner catch returns null. JSON
                                // null becomes "", so {"A":5,"B":null} gives A "5" and B "".
                                dr[val.Path]= ((JValue)val).Value == null ? "" : ((JValue)val).Value.ToString();
                            }
                            dt.Rows.Add(dr);
                        }
                        // A non-JSON content type returns the table with no columns and no rows.
                        return dt;
                    }
                    else
                    {
                        return null;
                    }
                }
                catch (Exception)
                {
                    // Unlike the outer catch, this path leaves serrore empty.
                    return null;
                }



            }




            catch (Exception)
            {
                serrore = "System error";
                return null;
            }

        }





        /// <summary>
        /// Maps a three-digit status code to its Italian description by exact string match. "10" or
        /// "10 " does not match "010", so callers pass the value already trimmed and zero-padded.
        /// </summary>
        private string GetStatoOrdine(string codiceStato)
        {
            //CodStato        DescrStato
            //010     Riservato
            //020     Ordine in blocco customer/fido
            //030     Pronto da inviare a logistica
            //040     Ordine inviato a logistica
            //050     Preso in carico da logistica
            //060     Preparato da logistica
            //070     Documento stampato
            //080     In consegna/Consegnato
            //090     Consegnato
            //100     Consegnato con riserva
            //110     Respinto

            if (codiceStato.Equals("010"))
            {
                return "Riservato";
            }
            else if (codiceStato.Equals("020"))
            {
                return "Ordine in blocco customer/fido";
            }
            else if (codiceStato.Equals("030"))
            {
                return "Pronto da inviare a logistica";
            }
            else if (codiceStato.Equals("040"))
            {
                return "Ordine inviato a logistica";
            }
            else if (codiceStato.Equals("050"))
            {
                return "Preso in carico da logistica";
            }
            else if (codiceStato.Equals("060"))
            {
                return "Preparato da logistica";
            }
            else if (codiceStato.Equals("070"))
            {
                return "Documento stampato";
            }
            else if (codiceStato.Equals("080"))

            {
                return "In consegna/Consegnato";
            }
            else if (codiceStato.Equals("090"))

            {
                return "Consegnato";
            }
            else if (codiceStato.Equals("100"))

            {
                return "Consegnato con riserva";
            }
            else if (codiceStato.Equals("110"))

            {
                return "Respinto";
            }
            else
            {
                return "Stato ordine sconosciuto";
            }


        }



        /// <summary>
        /// Accepts a server certificate only when the standard .NET validation reported no policy
        /// errors.
        /// </summary>
        bool callback(
                object sender,
                System.Security.Cryptography.X509Certificates.X509Certificate certificate,
                System.Security.Cryptography.X509Certificates.X509Chain chain,
                System.Net.Security.SslPolicyErrors sslPolicyErrors)
        {
            return sslPolicyErrors == System.Net.Security.SslPolicyErrors.None;
        }



        /// <summary>
        /// Serializes param to JSON, POSTs it as UTF-8 and deserializes the reply into a list. A
        /// failure at stream open, write, response or reader creation returns null without touching
        /// serrore.
        /// </summary>
        public List<ProductListResponse> InvokeWebService_ListDispo2(ProductListRequest param)
        {

            var json = Newtonsoft.Json.JsonConvert.SerializeObject(param);
            Byte[] byteArray = Encoding.UTF8.GetBytes(json);

            Uri url = new Uri(Cl_Applicazione.WEB_APIDISPO + "/api/siadisp/listproord");

            HttpWebRequest req = (HttpWebRequest)WebRequest.Create(url);
            req.Method = "POST";
            req.ContentType = "application/json";
            // 120 seconds for the whole exchange.
            req.Timeout = 120000;

            // ContentLength must equal the bytes actually written. It is taken from the UTF-8 byte
            // array, not the string length, so "è" counts as 2.
            req.ContentLength = byteArray.Length;

            req.ServerCertificateValidationCallback = new System.Net.Security.RemoteCertificateValidationCallback(this.callback);

            // This assignment replaces the one on the previous line. Both accept the certificate
            // only when SslPolicyErrors is None.
            req.ServerCertificateValidationCallback
                   = delegate(object s, System.Security.Cryptography.X509Certificates.X509Certificate certificate,
                               System.Security.Cryptography.X509Certificates.X509Chain chain,
                               System.Net.Security.SslPolicyErrors sslPolicyErrors)
                   { return sslPolicyErrors == System.Net.Security.SslPolicyErrors.None; };

            Stream st = null;

            try
            {
                st = req.GetRequestStream();
            }
            catch (Exception)
            {
                return null;
            }

            try
            {
                st.Write(byteArray, 0, byteArray.Length);
                // Closing the request stream completes the body; GetResponse needs this before it
                // can read the reply.
                st.Close();
            }
            catch (Exception)
            {
                return null;
            }

            HttpWebResponse res = null;

            try
            {
                res = (HttpWebResponse)req.GetResponse();
            }
            catch (Exception)
            {
                return null;
            }

            StreamReader sr = null;

            try
            {
                // StreamReader defaults to UTF-8 and detects a byte-order mark if present.
                sr = new StreamReader(res.GetResponseStream());
            }
            catch (Exception)
            {
                return null;
            }

            string returnvalue = sr.ReadToEnd();
            sr.Close();


            List<ProductListResponse> ret = null;

            if (returnvalue != null)
            {
                // A JSON body of null gives a null list. ReadToEnd and this deserialization sit
                // outside any try, so malformed JSON or a list shape mismatch throws to the caller
                // instead of returning null.
                ret = Newtonsoft.Json.JsonConvert.DeserializeObject<List<ProductListResponse>>(returnvalue);
            }

            return ret;

        }



        /// <summary>
        /// Same POST, JSON and deserialize sequence as InvokeWebService_ListDispo2, but against the
        /// s_webservice base. It sends a list of WebOrdiniG7 and expects a list of
        /// WebOrdiniG7tResponse.
        /// </summary>
        public List<WebOrdiniG7tResponse> InvokeWebService_ListWebOrdG7(List<WebOrdiniG7> param)
        {

            var json = Newtonsoft.Json.JsonConvert.SerializeObject(param);
            Byte[] byteArray = Encoding.UTF8.GetBytes(json);


            // The base comes from Cl_Applicazione.s_webservice rather than WEB_APIDISPO used by
            // the availability calls.
            Uri url = new Uri(Cl_Applicazione.s_webservice + "/orders/listwebordg7");

            HttpWebRequest req = (HttpWebRequest)WebRequest.Create(url);
            req.Method = "POST";
            req.ContentType = "application/json";
            req.Timeout = 480000; //**** timeout a 8 minuti perchè la richiesta può impeigare più di 5 minuti

            // Byte count of the UTF-8 body, set before GetRequestStream as HttpWebRequest
            // requires.
            req.ContentLength = byteArray.Length;

            req.ServerCertificateValidationCallback = new System.Net.Security.RemoteCertificateValidationCallback(this.callback);

            // This assignment overrides the previous line; both require a certificate with no
            // policy errors.
            req.ServerCertificateValidationCallback
                   = delegate(object s, System.Security.Cryptography.X509Certificates.X509Certificate certificate,
                               System.Security.Cryptography.X509Certificates.X509Chain chain,
                               System.Net.Security.SslPolicyErrors sslPolicyErrors)
                   { return sslPolicyErrors == System.Net.Security.SslPolicyErrors.None; };

            Stream st = null;

            try
            {
                st = req.GetRequestStream();
            }
            catch (Exception e)
            {
                return null;
            }

            try
            {
                st.Write(byteArray, 0, byteArray.Length);
                st.Close();
            }
            catch (Exception e)
            {
                return null;
            }

            HttpWebResponse res = null;

            try
            {
                res = (HttpWebResponse)req.GetResponse();
            }
            catch (Exception e)
            {
                return null;
            }

            StreamReader sr = null;

            try
            {
                sr = new StreamReader(res.GetResponseStream());
            }
            catch (Exception e)
            {
                return null;
            }

            string returnvalue = sr.ReadToEnd();
            sr.Close();


            List<WebOrdiniG7tResponse> ret = null;

            if (returnvalue != null)
            {
                // A mismatch between the reply and WebOrdiniG7tResponse throws to the caller,
                // because this step is not inside a try.
                ret = Newtonsoft.Json.JsonConvert.DeserializeObject<List<WebOrdiniG7tResponse>>(returnvalue);
            }

            return ret;

        }


        /// <summary>
        /// Identical flow to the orders call, posting a list of WebIncassiG7 to a sibling path and
        /// reading back a list of WebIncassiG7tResponse with the same 8-minute limit.
        /// </summary>
        public List<WebIncassiG7tResponse> InvokeWebService_ListIncassiG7(List<WebIncassiG7> param)
        {
            var json = Newtonsoft.Json.JsonConvert.SerializeObject(param);
            Byte[] byteArray = Encoding.UTF8.GetBytes(json);


            // Built on s_webservice, next to the orders path used above.
            Uri url = new Uri(Cl_Applicazione.s_webservice + "/orders/listwebincg7");

            HttpWebRequest req = (HttpWebRequest)WebRequest.Create(url);
            req.Method = "POST";
            req.ContentType = "application/json";
                        req.Timeout = 480000;  //**** timeout a 8 minuti perchè la richiesta può impeigare più di 5 minuti
            req.ContentLength = byteArray.Length;

            req.ServerCertificateValidationCallback = new System.Net.Security.RemoteCertificateValidationCallback(this.callback);

            req.ServerCertificateValidationCallback
                   = delegate(object s, System.Security.Cryptography.X509Certificates.X509Certificate certificate,
                               System.Security.Cryptography.X509Certificates.X509Chain chain,
                               System.Net.Security.SslPolicyErrors sslPolicyErrors)
                   { return sslPolicyErrors == System.Net.Security.SslPolicyErrors.None; };

            Stream st = null;

            try
            {
                st = req.GetRequestStream();
            }
            catch (Exception e)
            {
                return null;
            }

            try
            {
                st.Write(byteArray, 0, byteArray.Length);
                st.Close();
            }
            catch (Exception e)
            {
                return null;
            }

            HttpWebResponse res = null;

            try
            {
                res = (HttpWebResponse)req.GetResponse();
            }
            catch (Exception e)
            {
                return null;
            }

            StreamReader sr = null;

            try
            {
                sr = new StreamReader(res.GetResponseStream());
            }
            catch (Exception e)
            {
                return null;
            }

            string returnvalue = sr.ReadToEnd();
            sr.Close();


            List<WebIncassiG7tResponse> ret = null;

            if (returnvalue != null)
            {
                // As with the other list calls, a JSON null body returns null, and a
                // deserialization error reaches the caller uncaught.
                ret = Newtonsoft.Json.JsonConvert.DeserializeObject<List<WebIncassiG7tResponse>>(returnvalue);
            }

            return ret;

        }
    }
}
