/*
 * Wraps a remote JSON service whose base address is WEB_APIDISPO, adding an endpoint name to it
 * for each call. Each public method puts its arguments into a NameValueCollection and sends them
 * through GetHttpResponse as a POSTed flat JSON object. It then turns the reply into a DataTable
 * of string columns. Object replies give one row with a column per top-level property; GetCausal
 * expects an array and gives one row per element. Any failure in the call, in parsing or in
 * building the table returns null instead of throwing, so callers must check for null before
 * reading rows.
 */
using System;
using System.Collections.Specialized;
using System.Data;
using System.IO;
using System.Net;
using System.Text;
using System.Web;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace ApiServizio_Business
{
    /// <summary>
    /// Plain data holder with an Id, a name, a decimal price and a category, all settable.
    /// </summary>
    public class Product
    {
        public string Id { get; set; }
        public string Name { get; set; }
        public decimal Price { get; set; }
        public string Category { get; set; }
    }


    /// <summary>
    /// Static helpers that each call one service endpoint and turn the JSON reply into a DataTable.
    /// </summary>
    class clsBusinnesDecision
    {
        /// <summary>
        /// Looks up a company by VAT number and agent code and returns the reply as a one-row
        /// table. For example, {"Name":"X","Id":5,"Note":null} gives columns Name, Id and Note
        /// holding "X", "5" and "".
        /// </summary>
        public static DataTable searchcompany(string Vat, string AgentCode)
        {
            DataTable dt = new DataTable("searchcompany");

            var url = IxteNia.GestioneApplicazione.Cl_Applicazione.WEB_APIDISPO + "searchcompany";
            NameValueCollection values = new NameValueCollection();
            values["AgentCode"] = AgentCode;
            values["Vat"] = Vat;

            try
            {
                var json = GetHttpResponse(url, values);

                JObject jObjectWarehouse = JObject.Parse(json);

                // For a top-level property value, Path is the property name, so each column is
                // named after a reply field; a name with special characters gets a bracketed path
                // such as ['a b'].
                foreach (JToken itemHead in jObjectWarehouse.Values())
                {
                    dt.Columns.Add(itemHead.Path, typeof(string));
                }

                DataRow dr = dt.NewRow();

                // The cast to JValue throws if a field holds a nested object or array, and the
                // catch below then returns null for the whole call.
                foreach (JToken itemHead in jObjectWarehouse.Values())
                {
                    dr[itemHead.Path] = ((JValue)itemHead).Value == null ? "" : ((JValue)itemHead).Value.ToString();
                }
                dt.Rows.Add(dr);


                return dt;
            }
            catch (Exception ex)
            {
                // The message is only kept in a local, so the caller sees just null.
                string xx = ex.Message;
                return null;
            }
        }

        /// <summary>
        /// Reopens a request. It sends the code, agent, note, payment method and the causale value
        /// as CodeEscalation, and returns the reply as a one-row table built like the one in
        /// searchcompany.
        /// </summary>
        public static DataTable reopenrequest(string Code, string AgentCode, string Note, string PaymentMethod, string causale)
        {
            DataTable dt = new DataTable("reopenrequest");

            var url = IxteNia.GestioneApplicazione.Cl_Applicazione.WEB_APIDISPO + "reopenrequest";
            NameValueCollection values = new NameValueCollection();
            values["Code"] = Code;
            values["AgentCode"] = AgentCode;
            // The note is sent under the lowercase key "note", while createrequest uses "Note".
            values["note"] = Note;
            values["PaymentMethod"] = PaymentMethod;
            values["CodeEscalation"] = causale;

            try
            {
                var json = GetHttpResponse(url, values);

                JObject jObjectWarehouse = JObject.Parse(json);

                foreach (JToken itemHead in jObjectWarehouse.Values())
                {
                    dt.Columns.Add(itemHead.Path, typeof(string));
                }

                DataRow dr = dt.NewRow();

                foreach (JToken itemHead in jObjectWarehouse.Values())
                {
                    dr[itemHead.Path] = ((JValue)itemHead).Value == null ? "" : ((JValue)itemHead).Value.ToString();
                }
                dt.Rows.Add(dr);


                return dt;
            }
            catch
            {
                return null;
            }

        }

        /// <summary>
        /// Sends a new customer code and payment method, as code and description, for a request and
        /// returns the reply fields as one row.
        /// </summary>
        public static DataTable UpdateCustomer(string Code, string customer, string scodpag, string sdespag)
        {
            DataTable dt = new DataTable("UpdateCustomer");

            var url = IxteNia.GestioneApplicazione.Cl_Applicazione.WEB_APIDISPO + "UpdateCustomer";
            NameValueCollection values = new NameValueCollection();
            values["Code"] = Code;
            values["CustomerCode"] = customer;
            values["PaymentMethodCode"] = scodpag;
            values["PaymentMethodDescription"] = sdespag;

            try
            {
                var json = GetHttpResponse(url, values);

                JObject jObjectWarehouse = JObject.Parse(json);

                foreach (JToken itemHead in jObjectWarehouse.Values())
                {
                    dt.Columns.Add(itemHead.Path, typeof(string));
                }

                DataRow dr = dt.NewRow();

                foreach (JToken itemHead in jObjectWarehouse.Values())
                {
                    dr[itemHead.Path] = ((JValue)itemHead).Value == null ? "" : ((JValue)itemHead).Value.ToString();
                }
                dt.Rows.Add(dr);


                return dt;
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// Fetches data for a request code from the getCGS endpoint; the table is named after that
        /// endpoint.
        /// </summary>
        public static DataTable Getcgs(string Code)
        {
            DataTable dt = new DataTable("getCGS");

            var url = IxteNia.GestioneApplicazione.Cl_Applicazione.WEB_APIDISPO + "getCGS";
            NameValueCollection values = new NameValueCollection();
            values["Code"] = Code;
           

            try
            {
                var json = GetHttpResponse(url, values);

                JObject jObjectWarehouse = JObject.Parse(json);

                foreach (JToken itemHead in jObjectWarehouse.Values())
                {
                    dt.Columns.Add(itemHead.Path, typeof(string));
                }

                DataRow dr = dt.NewRow();

                foreach (JToken itemHead in jObjectWarehouse.Values())
                {
                    dr[itemHead.Path] = ((JValue)itemHead).Value == null ? "" : ((JValue)itemHead).Value.ToString();
                }
                dt.Rows.Add(dr);


                return dt;
            }
            catch
            {
                return null;
            }
        }


        /// <summary>
        /// Loads the causal list, which the service returns as a JSON array of objects. It sends an
        /// empty body, "{}", because the values collection is null.
        /// </summary>
        public static DataTable GetCausal(string Code)
        {
            DataTable dt = new DataTable("GetCausal");

            var url = IxteNia.GestioneApplicazione.Cl_Applicazione.WEB_APIDISPO + "GetCausal";

            try
            {
                var json = GetHttpResponse(url, null);

                var jObjectWarehouse = JArray.Parse(json);

                // Columns come only from the first element's property names. An empty array gives
                // a table with no columns and no rows, not null.
                if (jObjectWarehouse.Count > 0)
                {
                    foreach (JToken itemHead in jObjectWarehouse[0].Values())
                    {
                        dt.Columns.Add(((JProperty)itemHead.Parent).Name, typeof(string));
                    }
                }
                for (int i = 0; i <= jObjectWarehouse.Count - 1; i++)
                {
                    DataRow dr = dt.NewRow();
                    // An element with a property that is missing from the first element makes the
                    // row indexer throw, so the method returns null.
                    foreach (JToken itemHead in jObjectWarehouse[i].Values())
                    {
                        // Unlike the object-reply methods, this stores the property's JToken value
                        // directly, with no null-to-empty-string check.
                        dr[((JProperty)itemHead.Parent).Name] = ((JProperty)itemHead.Parent).Value;
                    }
                    dt.Rows.Add(dr);
                }

                return dt;
            }
            catch (Exception ex)
            {
                string xx = ex.Message;
                return null;
            }
        }

        /// <summary>
        /// Percent-encodes URL-reserved characters, then turns double quotes into single quotes,
        /// one character at a time. "%" is replaced first so the percent signs added by later
        /// replacements are not encoded again. For example, 50% "a&amp;b" becomes 50%25 'a%26b'.
        /// Spaces are left as they are.
        /// </summary>
        private static string f_ins_bl(string ss)
        {
            string s;
            string f_ins_bl;

            s = ss;
            s = s.Replace("%", "%25");
            s = s.Replace("!", "%21");
            s = s.Replace("#", "%23");
            s = s.Replace("$", "%24");
            s = s.Replace("&", "%26");
            s = s.Replace("'", "%27");
            s = s.Replace("(", "%28");
            s = s.Replace(")", "%29");
            s = s.Replace("*", "%2A");
            s = s.Replace("+", "%2B");
            s = s.Replace(",", "%2C");
            s = s.Replace("/", "%2F");
            s = s.Replace(":", "%3A");
            s = s.Replace(";", "%3B");
            s = s.Replace("=", "%3D");
            s = s.Replace("?", "%3F");
            s = s.Replace("@", "%40");
            s = s.Replace("[", "%5B");
            s = s.Replace("]", "%5D");

            f_ins_bl = "";
            foreach (char a in s)
            {
                if (a == '"')
                {
                    f_ins_bl = f_ins_bl + "'";
                }
                else
                {
                    f_ins_bl = f_ins_bl + a;
                }
            }

            return f_ins_bl;

        }

         /// <summary>
         /// Creates a new request from VAT, tax code, agent, note, payment method and channel code,
         /// and returns the reply fields as a one-row table.
         /// </summary>
         public static DataTable createrequest(string Vat, string TaxCode, string AgentCode, string Note, string PaymentMethod, string _codicecanale)
        {
            DataTable dt = new DataTable("createrequest");

            var url = IxteNia.GestioneApplicazione.Cl_Applicazione.WEB_APIDISPO + "createrequest";
            NameValueCollection values = new NameValueCollection();
            values["Vat"] = Vat;
            values["TaxCode"] = TaxCode;
            values["AgentCode"] = AgentCode;
            values["Note"] = Note;
            values["PaymentMethod"] = PaymentMethod;
            values["channel"] = _codicecanale;

            try
            {
                var json = GetHttpResponse(url, values);

                JObject jObjectWarehouse = JObject.Parse(json);

                foreach (JToken itemHead in jObjectWarehouse.Values())
                {
                    dt.Columns.Add(itemHead.Path, typeof(string));
                }

                DataRow dr = dt.NewRow();

                foreach (JToken itemHead in jObjectWarehouse.Values())
                {
                    dr[itemHead.Path] = ((JValue)itemHead).Value == null ? "" : ((JValue)itemHead).Value.ToString();
                }
                dt.Rows.Add(dr);


                return dt;
            }
            catch (Exception ex)
            {
                string xx = ex.Message;
                return null;
            }
        }

        /// <summary>
        /// Gets the status of a request by its code, as one row with one string column per reply
        /// field.
        /// </summary>
        public static DataTable statusrequest(string Code)
        {
            DataTable dt = new DataTable("statusrequest");

            var url = IxteNia.GestioneApplicazione.Cl_Applicazione.WEB_APIDISPO + "statusrequest";
            NameValueCollection values = new NameValueCollection();
            values["Code"] = Code;

            try
            {
                var json = GetHttpResponse(url, values);

                JObject jObjectWarehouse = JObject.Parse(json);

                foreach (JToken itemHead in jObjectWarehouse.Values())
                {
                    dt.Columns.Add(itemHead.Path, typeof(string));
                }

                DataRow dr = dt.NewRow();

                foreach (JToken itemHead in jObjectWarehouse.Values())
                {
                    dr[itemHead.Path] = ((JValue)itemHead).Value == null ? "" : ((JValue)itemHead).Value.ToString();
                }
                dt.Rows.Add(dr);


                return dt;
            }
            catch
            {
                return null;
            }
        }


        /// <summary>
        /// POSTs the values as a JSON object whose fields are all strings and returns the raw
        /// response body. Keys are URL-encoded; values are HTML-decoded and then escaped for a
        /// JavaScript string. For example, AgentCode=A1 and Vat=IT1 give
        /// {"AgentCode":"A1","Vat":"IT1"}. When values is null, the body is "{}".
        /// </summary>
        public static string GetHttpResponse(string url, NameValueCollection values)
        {

            #region "corpo della richiesta" 
            var buffer = new StringBuilder();
            if (values != null)
            {
                if (values.Keys.Count > 0)
                {
                    foreach (var name in values.Keys)
                    {
                        buffer.AppendFormat("\"{0}\":\"{1}\",", HttpUtility.UrlEncode(name.ToString()), HttpUtility.JavaScriptStringEncode(HttpUtility.HtmlDecode(values[name.ToString()])));
                    }
                }
                // Drops the trailing comma left by the last field so the object is valid JSON.
                buffer.Length = buffer.Length - 1;
            }
            #endregion

            #region "chiamata al servizio"
            // This is a process-wide ServicePointManager setting, so it also stops the Expect:
            // 100-continue handshake for every other HttpWebRequest in the application.
            ServicePointManager.Expect100Continue = false;

            var request = (HttpWebRequest)WebRequest.Create(url);
            // Uses HTTP/1.0 without keep-alive, so every call opens and closes its own connection.
            request.ProtocolVersion = HttpVersion.Version10;
            request.KeepAlive = false;
            
            request.Method = "POST";
            request.Timeout = 7200 * 1000; // 120 minuti di timeout
            request.ContentType = "application/json";

            var USERNAME_SIA = "";
            var PWD_USERNAME_SIA = "";
            //creazione del basic authentication
            request.CachePolicy = WebRequest.DefaultCachePolicy;
            // Builds the Basic authorization header from the two credential variables, joined with
            // a colon and Base64-encoded using the system default encoding.
            request.Headers["Authorization"] =
                "Basic " +
                System.Convert.ToBase64String(
                    System.Text.Encoding.Default.GetBytes(USERNAME_SIA + ":" + PWD_USERNAME_SIA));

            // The body must be fully written and the stream closed before GetResponse is called.
            using (var stream = new StreamWriter(request.GetRequestStream()))
            {

                stream.Write("{" + buffer.ToString() + "}");
            }
            //Get The Response

            var responseString = string.Empty;

            // GetResponse throws a WebException for error status codes and timeouts. The callers'
            // catch blocks turn that into a null table.
            var responsex = (HttpWebResponse)request.GetResponse();

            using (var reader = responsex.GetResponseStream())
            {
                var objReader = new StreamReader(reader);
                responseString = objReader.ReadToEnd();
                reader.Close();
            }

            responsex.Close();
            return responseString;
            #endregion
        }

        /// <summary>
        /// Validates the server certificate
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="certification"></param>
        /// <param name="chain"></param>
        /// <param name="sslPolicyErrors"></param>
        /// <returns></returns>
        private static bool AcceptAllCertifications(object sender,
            System.Security.Cryptography.X509Certificates.X509Certificate certification,
            System.Security.Cryptography.X509Certificates.X509Chain chain,
            System.Net.Security.SslPolicyErrors sslPolicyErrors)
        {
            // Returns true only when the validation reported no SSL policy errors, so a name
            // mismatch, a chain error or a missing certificate rejects the connection.
            return sslPolicyErrors == System.Net.Security.SslPolicyErrors.None;
        }


    }
}
