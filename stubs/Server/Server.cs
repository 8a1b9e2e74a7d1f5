// Stand-in del server aziendale (il server vero qui non si può avere), su HttpListener in 127.0.0.1:
// - il servizio SOAP ClientService (namespace http://tempuri.org/, document/literal) del proxy PelvoVo.n62_171_169_254:
//   HelloWorld() e DownloadOrdini(DataSet ds), che tiene ordini, righe, lotti, incassi, clienti nuovi e visite ricevuti
//   e risponde come si aspetta Cl_TrasmissioneSQL.Trasmetti: l'esito TBLESITO, o con ricevi_agg='S' la tabella
//   FileTransfer del file zip (scaricato da /file/) con le sue tabelle cambiate dopo l'IdModify del terminale;
// - le chiamate REST di clsApiServizio: orders/listwebordg7, orders/listwebincg7, api/siadisp/listproord.
// I dati sono un DataSet in CARTELLA/server.xml; al primo avvio si caricano da Dati.xml (accanto all'exe).
// Avvio a mano: mono Server.exe PORTA CARTELLA_DATI
using System;
using System.Data;
using System.Globalization;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Xml;
using System.Xml.Serialization;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Server
{
    public class ServerAziendale : IDisposable
    {
        const string NS = "http://tempuri.org/";
        static readonly XmlSerializer ds_in = new XmlSerializer(typeof(DataSet), new XmlRootAttribute("ds") { Namespace = NS });
        static readonly XmlSerializer ds_out = new XmlSerializer(typeof(DataSet), new XmlRootAttribute("DownloadOrdiniResult") { Namespace = NS });
        readonly HttpListener http = new HttpListener();
        readonly DataSet dati = new DataSet("Server");
        readonly string cartella;
        public readonly string Url;

        public static void Main(string[] args)
        {
            var s = new ServerAziendale(args.Length > 1 ? args[1] : "dati-server", args.Length > 0 ? int.Parse(args[0]) : 0);
            Console.WriteLine("Server aziendale su " + s.Url + " (dati in " + s.cartella + ")");
            Thread.Sleep(Timeout.Infinite);
        }

        public ServerAziendale(string cartella, int porta = 0)
        {
            this.cartella = Path.GetFullPath(cartella);
            Directory.CreateDirectory(Path.Combine(this.cartella, "file"));
            if (File.Exists(Path.Combine(this.cartella, "server.xml")))
            {
                dati.ReadXml(Path.Combine(this.cartella, "server.xml"));
            }
            else
            {
                // primo avvio: i dati di partenza, tutti cambiati adesso
                dati.ReadXml(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Dati.xml"));
                DataTable agg = Tabella("AGGIORNAMENTI", "Tabella", "IdModify");
                foreach (DataTable t in dati.Tables.Cast<DataTable>().Where(t => t.TableName.StartsWith("SIA_")).ToList())
                {
                    agg.Rows.Add(t.TableName, Adesso());
                }
                Salva();
            }
            if (porta == 0)
            {
                var l = new TcpListener(IPAddress.Loopback, 0);
                l.Start();
                porta = ((IPEndPoint)l.LocalEndpoint).Port;
                l.Stop();
            }
            Url = "http://127.0.0.1:" + porta + "/";
            http.Prefixes.Add(Url);
            http.Start();
            new Thread(Ascolta) { IsBackground = true }.Start();
        }

        public void Dispose() => http.Close();

        /// <summary>Copia di una tabella del server (null se non c'è)</summary>
        public DataTable Leggi(string nome)
        {
            lock (dati) return dati.Tables[nome]?.Copy();
        }

        void Ascolta()
        {
            while (http.IsListening)
            {
                HttpListenerContext c;
                try { c = http.GetContext(); } catch { return; }
                try { lock (dati) Rispondi(c); }
                catch (Exception e) { Scrivi(c, 500, "text/plain", Encoding.UTF8.GetBytes(e.Message)); }
            }
        }

        void Rispondi(HttpListenerContext c)
        {
            string percorso = c.Request.Url.AbsolutePath, corpo = new StreamReader(c.Request.InputStream).ReadToEnd();
            if (percorso.EndsWith("/orders/listwebordg7")) Json(c, Ordini_Web(JArray.Parse(corpo)));
            else if (percorso.EndsWith("/orders/listwebincg7")) Json(c, Incassi_Web(JArray.Parse(corpo)));
            else if (percorso.EndsWith("/api/siadisp/listproord")) Json(c, Disponibilita(JObject.Parse(corpo)));
            else if (c.Request.Headers["SOAPAction"] != null) Soap(c, corpo);
            else if (percorso.StartsWith("/file/") && File.Exists(Path.Combine(cartella, "file", Path.GetFileName(percorso))))
                Scrivi(c, 200, "application/zip", File.ReadAllBytes(Path.Combine(cartella, "file", Path.GetFileName(percorso))));
            else Scrivi(c, 404, "text/plain", Encoding.UTF8.GetBytes("non trovato"));
        }

        void Soap(HttpListenerContext c, string corpo)
        {
            string risposta = "<HelloWorldResponse xmlns=\"" + NS + "\"><HelloWorldResult>Hello World</HelloWorldResult></HelloWorldResponse>";
            XmlReader r = XmlReader.Create(new StringReader(corpo));
            if (c.Request.Headers["SOAPAction"].Contains("DownloadOrdini") && r.ReadToFollowing("ds", NS))
            {
                var ds = (DataSet)ds_in.Deserialize(r);
                var sb = new StringBuilder();
                using (XmlWriter w = XmlWriter.Create(sb, new XmlWriterSettings { OmitXmlDeclaration = true }))
                {
                    ds_out.Serialize(w, DownloadOrdini(ds));
                }
                risposta = "<DownloadOrdiniResponse xmlns=\"" + NS + "\">" + sb + "</DownloadOrdiniResponse>";
            }
            Scrivi(c, 200, "text/xml; charset=utf-8", Encoding.UTF8.GetBytes("<?xml version=\"1.0\" encoding=\"utf-8\"?><soap:Envelope xmlns:soap=\"http://schemas.xmlsoap.org/soap/envelope/\"><soap:Body>"
                + risposta + "</soap:Body></soap:Envelope>"));
        }

        // le tabelle ricevute si aggiungono a quelle omonime; gli incassi scalano le partite, che tornano al terminale
        DataSet DownloadOrdini(DataSet ds)
        {
            DataTable esito = new DataTable("TBLESITO");
            esito.Columns.Add("tabella");
            esito.Columns.Add("ESITO");
            foreach (DataTable t in ds.Tables)
            {
                if (t.TableName == "ParDownLoad") continue;
                if (t.TableName == "SIA_IncassiAgenti" && t.Rows.Count > 0)
                {
                    foreach (DataRow inc in t.Rows) Incassa(inc);
                    Aggiornata("SIA_PARTITE");
                }
                dati.Merge(t, false, MissingSchemaAction.Add);
                esito.Rows.Add(t.TableName, "True");
            }
            Salva();
            DataRow par = ds.Tables["ParDownLoad"].Rows[0];
            var risposta = new DataSet();
            risposta.Tables.Add(par["ricevi_agg"].ToString() == "S" ? FileTransfer(par) : esito);
            return risposta;
        }

        void Incassa(DataRow inc)
        {
            foreach (DataRow p in Righe("SIA_PARTITE"))
            {
                if (p["Cliente"].ToString().Trim() == inc["Cliente"].ToString().Trim() && p["NumeroDoc"].ToString().Trim() == inc["NumeroFattura"].ToString().Trim()
                    && p["DataScadenza"] is DateTime scad && inc["Datascadenza"] is DateTime s && scad.Date == s.Date)
                {
                    double residuo = Numero(p["Importo"]) - Numero(inc["Incassato"]) - Numero(inc["Abbuono"]);
                    if (Math.Abs(residuo) < 0.005) p.Delete(); else p["Importo"] = residuo;
                }
            }
        }

        // le tabelle cambiate dopo l'IdModify del terminale (tutte con Inizializzazione='S') e la Modify, in un xml zippato
        DataTable FileTransfer(DataRow par)
        {
            var invio = new DataSet("SIA");
            string ultimo = par["IdModify"].ToString();
            foreach (DataRow a in Righe("AGGIORNAMENTI"))
            {
                if (par["Inizializzazione"].ToString() == "S" || string.CompareOrdinal(a["IdModify"].ToString(), par["IdModify"].ToString()) > 0)
                    invio.Tables.Add(dati.Tables[a["Tabella"].ToString()].Copy());
                if (string.CompareOrdinal(a["IdModify"].ToString(), ultimo) > 0) ultimo = a["IdModify"].ToString();
            }
            invio.Tables.Add("Modify").Columns.Add("IdModify");
            invio.Tables["Modify"].Rows.Add(ultimo);
            string nome = "SIA" + par["CodAge"].ToString().Trim() + "_______" + Adesso();
            string xml = Path.Combine(cartella, "file", nome + ".xml"), zip = Path.ChangeExtension(xml, ".zip");
            invio.WriteXml(xml, XmlWriteMode.WriteSchema);
            File.Delete(zip);
            using (ZipArchive z = ZipFile.Open(zip, ZipArchiveMode.Create)) z.CreateEntryFromFile(xml, nome + ".xml");
            File.Delete(xml);
            DataTable ft = new DataTable("FileTransfer");
            ft.Columns.Add("PathServer");
            ft.Columns.Add("FileZip");
            ft.Rows.Add(Url + "file/", nome + ".zip");
            return ft;
        }

        // ordini col PDF: accettato (OK) e tenuto in WEB_ORDINI chi ha righe, il PDF nella cartella pdf
        JArray Ordini_Web(JArray ordini)
        {
            var risposta = new JArray();
            foreach (JObject o in ordini)
            {
                string[] righe = o["ListRows"]?.ToObject<string[]>() ?? new string[0];
                string pdf = "";
                if (righe.Length > 0 && o["PDF_file"]?.Type == JTokenType.String)
                {
                    pdf = Path.Combine(cartella, "pdf", o["Terminale"] + "_" + o["NumeroOrdine"] + ".pdf");
                    Directory.CreateDirectory(Path.GetDirectoryName(pdf));
                    File.WriteAllBytes(pdf, Convert.FromBase64String((string)o["PDF_file"]));
                }
                if (righe.Length > 0)
                    Tabella("WEB_ORDINI", "Terminale", "NumeroOrdine", "TipoNota", "Nota_ord", "Righe", "PDF")
                        .Rows.Add((string)o["Terminale"], (string)o["NumeroOrdine"], (string)o["TipoNota"], (string)o["Nota_ord"], string.Join("\n", righe), pdf);
                risposta.Add(new JObject { ["Terminale"] = o["Terminale"], ["NumeroOrdine"] = o["NumeroOrdine"], ["Result"] = righe.Length > 0 ? "OK" : "KO" });
            }
            Salva();
            return risposta;
        }

        // incassi: righe del file incassi (terminale 3-6, cliente 6-16, documento 16-30, scadenza ggmmaa 30-36) in WEB_INCASSI
        JArray Incassi_Web(JArray incassi)
        {
            var risposta = new JArray();
            foreach (JObject o in incassi)
            {
                foreach (string riga in o["ListIncassi"]?.ToObject<string[]>() ?? new string[0])
                {
                    Tabella("WEB_INCASSI", "Terminale", "Riga", "Distinta").Rows.Add((string)o["Terminale"], riga, string.Join("\n", o["ListDisinc"]?.ToObject<string[]>() ?? new string[0]));
                    risposta.Add(new JObject { ["Terminale"] = o["Terminale"], ["Cliente"] = riga.Substring(6, 10).Trim(), ["NumeroDoc"] = riga.Substring(16, 14).Trim(),
                        ["DataScadenza"] = DateTime.ParseExact(riga.Substring(30, 6), "ddMMyy", CultureInfo.InvariantCulture), ["Result"] = "OK" });
                }
            }
            Salva();
            return risposta;
        }

        // giacenze degli articoli chiesti, dalla tabella GIACENZE
        JArray Disponibilita(JObject richiesta)
        {
            var risposta = new JArray();
            foreach (string art in richiesta["productList"]?.ToObject<string[]>() ?? new string[0])
            {
                decimal q = Righe("GIACENZE").Where(g => g["Articolo"].ToString() == art).Sum(g => Convert.ToDecimal(g["Giacenza"], CultureInfo.InvariantCulture));
                risposta.Add(new JObject { ["codiceprodotto"] = art, ["giacenza"] = q, ["controllodisp"] = q > 0 ? "S" : "N" });
            }
            return risposta;
        }

        DataRow[] Righe(string tabella) => dati.Tables[tabella]?.Select() ?? new DataRow[0];

        DataTable Tabella(string nome, params string[] colonne)
        {
            DataTable t = dati.Tables[nome] ?? dati.Tables.Add(nome);
            foreach (string col in colonne.Where(col => !t.Columns.Contains(col))) t.Columns.Add(col);
            return t;
        }

        void Aggiornata(string tabella)
        {
            foreach (DataRow a in Righe("AGGIORNAMENTI").Where(a => a["Tabella"].ToString() == tabella)) a["IdModify"] = Adesso();
        }

        void Salva()
        {
            dati.AcceptChanges();
            dati.WriteXml(Path.Combine(cartella, "server.xml"), XmlWriteMode.WriteSchema);
        }

        static string Adesso() => DateTime.Now.ToString("yyyyMMddHHmmss");

        static double Numero(object v) => v == DBNull.Value ? 0 : Convert.ToDouble(v);

        static void Json(HttpListenerContext c, JToken j) => Scrivi(c, 200, "application/json; charset=utf-8", Encoding.UTF8.GetBytes(j.ToString(Newtonsoft.Json.Formatting.None)));

        static void Scrivi(HttpListenerContext c, int stato, string tipo, byte[] corpo)
        {
            c.Response.StatusCode = stato;
            c.Response.ContentType = tipo;
            c.Response.ContentLength64 = corpo.Length;
            c.Response.OutputStream.Write(corpo, 0, corpo.Length);
            c.Response.Close();
        }
    }
}
