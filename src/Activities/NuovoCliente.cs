/*
 * Creates a new customer or edits an existing one through two identical forms held in Sezione
 * objects, one for the delivery destination (dest) and one for the invoicing customer (fat).
 * Intent extras choose the mode: "tipomodifica" equal to "M" loads the records named by "codice"
 * and "codice_Fat", while any other value proposes new codes. "solodestinazione" hides the
 * invoicing section. Lookup spinners are filled from MyDatabase tables, and Seleziona and Codice
 * remember what was read so that an untouched spinner writes back the stored code. Confirm calls
 * Registra, which turns a field dictionary into a parameterised INSERT or UPDATE on
 * AnagraficaClienti through the shared MyDatabase.mycommand.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

using Android.App;
using Android.Content;
using Android.OS;
using Android.Views;
using Android.Widget;
using IxteNia.GestioneApplicazione;

namespace IxteNia
{
    //Nuovo cliente / modifica anagrafica: destinazione e cliente di fatturazione.
    //Scrive in AnagraficaClienti con Stato 'N' (nuovo) o 'M' (modificato): la trasmissione (SIA_CLIENTINUOVI_MOD)
    //e Esporta_Anavar inviano al server i clienti con questo stato.
    [Activity(Label = "Nuovo Cliente")]
    public class NuovoCliente : Activity
    {
        /// <summary>
        /// Holds the controls of one form, the Stato read from the database and the spinner values
        /// read at load time.
        /// </summary>
        class Sezione
        {
            public EditText Codice, RagioneSociale1, RagioneSociale2, Indirizzo, Localita, Provincia, Cap, Partiva, CodiceFiscale,
                Telefono, Fax, Cellulare, Email, Abi, Cab, Coord_x, Coord_y;
            public CheckBox Fisica;
            public Spinner Canale, Categoria, Pagamento, Listino, TipoCliente, Chiusura;
            /// <summary>
            /// Empty for a new customer; Carica sets it from the record, and Registra uses it to
            /// keep a not-yet-sent customer at 'N'.
            /// </summary>
            public string Stato = "";
            //codice letto dall'anagrafica e posizione della voce proposta: se l'utente non la cambia, il codice resta quello
            public Dictionary<Spinner, Tuple<int, string>> Letti = new Dictionary<Spinner, Tuple<int, string>>();
        }

        Sezione dest, fat;
        /// <summary>
        /// Codes from the intent extras; "" when an extra is missing.
        /// </summary>
        string scodice, scodice_Fat;
        /// <summary>
        /// True only when "tipomodifica" is exactly "M"; any other value or a missing extra means a
        /// new customer.
        /// </summary>
        bool modifica;
        LinearLayout layFatturazione;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            SetContentView(Resource.Layout.NuovoCliente);

            scodice = Intent.GetStringExtra("codice") ?? "";
            scodice_Fat = Intent.GetStringExtra("codice_Fat") ?? "";
            modifica = Intent.GetStringExtra("tipomodifica") == "M";
            bool solodestinazione = Intent.GetBooleanExtra("solodestinazione", false);

            dest = new Sezione
            {
                Codice = FindViewById<EditText>(Resource.Id.edtcodicenuovo),
                RagioneSociale1 = FindViewById<EditText>(Resource.Id.edtragionesociale1),
                RagioneSociale2 = FindViewById<EditText>(Resource.Id.edtragionesociale2),
                Indirizzo = FindViewById<EditText>(Resource.Id.edtindirizzo),
                Localita = FindViewById<EditText>(Resource.Id.edtlocalita),
                Provincia = FindViewById<EditText>(Resource.Id.edtprovincia),
                Cap = FindViewById<EditText>(Resource.Id.edtcap),
                Partiva = FindViewById<EditText>(Resource.Id.edtiva),
                CodiceFiscale = FindViewById<EditText>(Resource.Id.edtcodicefiscale),
                Telefono = FindViewById<EditText>(Resource.Id.edttelefono),
                Fax = FindViewById<EditText>(Resource.Id.edtfax),
                Cellulare = FindViewById<EditText>(Resource.Id.edtcellulare),
                Email = FindViewById<EditText>(Resource.Id.edtemail),
                Abi = FindViewById<EditText>(Resource.Id.edtabi),
                Cab = FindViewById<EditText>(Resource.Id.edtcab),
                Coord_x = FindViewById<EditText>(Resource.Id.edtcoord_x),
                Coord_y = FindViewById<EditText>(Resource.Id.edtcoord_y),
                Fisica = FindViewById<CheckBox>(Resource.Id.chkfisica),
                Canale = FindViewById<Spinner>(Resource.Id.cbocanale),
                Categoria = FindViewById<Spinner>(Resource.Id.cbocategoria),
                Pagamento = FindViewById<Spinner>(Resource.Id.cbopagamentiNuovo),
                Listino = FindViewById<Spinner>(Resource.Id.cbolistino),
                TipoCliente = FindViewById<Spinner>(Resource.Id.cbotipoclienti),
                Chiusura = FindViewById<Spinner>(Resource.Id.cbogiornochiusura),
            };
            fat = new Sezione
            {
                Codice = FindViewById<EditText>(Resource.Id.edtcodicenuovo_Fat),
                RagioneSociale1 = FindViewById<EditText>(Resource.Id.edtragionesociale1_Fat),
                RagioneSociale2 = FindViewById<EditText>(Resource.Id.edtragionesociale2_Fat),
                Indirizzo = FindViewById<EditText>(Resource.Id.edtindirizzo_Fat),
                Localita = FindViewById<EditText>(Resource.Id.edtlocalita_Fat),
                Provincia = FindViewById<EditText>(Resource.Id.edtprovincia_Fat),
                Cap = FindViewById<EditText>(Resource.Id.edtcap_Fat),
                Partiva = FindViewById<EditText>(Resource.Id.edtiva_Fat),
                CodiceFiscale = FindViewById<EditText>(Resource.Id.edtcodicefiscale2_Fat),
                Telefono = FindViewById<EditText>(Resource.Id.edttelefono_Fat),
                Fax = FindViewById<EditText>(Resource.Id.edtfax_Fat),
                Cellulare = FindViewById<EditText>(Resource.Id.edtcellulare_Fat),
                Email = FindViewById<EditText>(Resource.Id.edtemail_Fat),
                Abi = FindViewById<EditText>(Resource.Id.edtabi_Fat),
                Cab = FindViewById<EditText>(Resource.Id.edtcab_Fat),
                Coord_x = FindViewById<EditText>(Resource.Id.edtcoord_x_Fat),
                Coord_y = FindViewById<EditText>(Resource.Id.edtcoord_y_Fat),
                Fisica = FindViewById<CheckBox>(Resource.Id.chkfisica_Fat),
                Canale = FindViewById<Spinner>(Resource.Id.cbocanale_Fat),
                Categoria = FindViewById<Spinner>(Resource.Id.cbocategoria_Fat),
                Pagamento = FindViewById<Spinner>(Resource.Id.cbopagamentiNuovo_Fat),
                Listino = FindViewById<Spinner>(Resource.Id.cbolistino_Fat),
                TipoCliente = FindViewById<Spinner>(Resource.Id.cbotipoclienti_Fat),
                Chiusura = FindViewById<Spinner>(Resource.Id.cbogiornochiusura_Fat),
            };

            //Tabelle: canali, categorie, pagamenti, listini, tipi cliente, giorni di chiusura
            MyDatabase.Leggi_Canali();
            // All the lookup tables are read before the loop below uses them to fill both forms.
            MyDatabase.Leggi_Categorie();
            MyDatabase.Leggi_Pagamenti();
            MyDatabase.Leggi_Listini();
            MyDatabase.Leggi_Tipocli();
            MyDatabase.Leggi_Giornichiusura();
            // Both forms get the same lookup lists and a map button bound to their own section.
            foreach (Sezione s in new[] { dest, fat })
            {
                Riempi(s.Canale, MyDatabase.mylist_Can);
                Riempi(s.Categoria, MyDatabase.mylist_Cat);
                Riempi(s.Pagamento, MyDatabase.mylist_Pag);
                Riempi(s.Listino, MyDatabase.LsCodici_Lis);
                Riempi(s.TipoCliente, MyDatabase.mylist_Tpo);
                Riempi(s.Chiusura, MyDatabase.mylist_Gio);
                // Codes are generated or loaded, never typed.
                s.Codice.Enabled = false;
                // Each click handler captures the section of its own iteration.
                Sezione sez = s;
                FindViewById<Button>(s == dest ? Resource.Id.btnmapcli : Resource.Id.btnmapcli_Fat).Click += delegate { Mappa(sez); };
            }

            //Il cliente di fatturazione si gestisce solo se diverso dalla destinazione
            layFatturazione = FindViewById<LinearLayout>(Resource.Id.LayFatturazione);
            // con_fatturazione checks this visibility, so a hidden invoicing form is never saved.
            layFatturazione.Visibility = solodestinazione ? ViewStates.Gone : ViewStates.Visible;

            if (modifica)
            {
                // In edit mode the invoicing record is loaded only when its section is shown and a
                // code was passed.
                Carica(dest, scodice);
                if (!solodestinazione && scodice_Fat != "") Carica(fat, scodice_Fat);
            }
            else
            {
                // The invoicing code skips one step, so the two proposed codes differ. Example: if
                // the highest is N00007, dest gets N00008 and fat gets N00009.
                dest.Codice.Text = Nuovo_Codice(0);
                fat.Codice.Text = Nuovo_Codice(1);
            }

            FindViewById<Button>(Resource.Id.btnAnnullaNuovoCliente).Click += delegate { Finish(); };
            FindViewById<Button>(Resource.Id.btnConfermaNuovoCliente).Click += delegate
            {
                // Only the destination's first name line is required.
                if (dest.RagioneSociale1.Text.Trim() == "")
                {
                    Toast.MakeText(this, "Inserire la ragione sociale", ToastLength.Short).Show();
                    return;
                }
                // The invoicing customer is saved only when its section is visible and its name is
                // filled.
                bool con_fatturazione = layFatturazione.Visibility == ViewStates.Visible && fat.RagioneSociale1.Text.Trim() != "";
                if (modifica)
                {
                    Registra(dest, false, null);
                    // In edit mode the invoicing record is updated only when it has its own code,
                    // different from the destination's.
                    if (con_fatturazione && scodice_Fat != "" && scodice_Fat != scodice) Registra(fat, false, null);
                }
                else
                {
                    // The invoicing customer is inserted first, and the destination stores its
                    // code as CodiceFatt. Without invoicing, the destination points to its own
                    // code. Example: dest N00008 with fat N00009 stores CodiceFatt N00009.
                    if (con_fatturazione) Registra(fat, true, fat.Codice.Text);
                    Registra(dest, true, con_fatturazione ? fat.Codice.Text : dest.Codice.Text);
                }
                Toast.MakeText(this, "Cliente registrato", ToastLength.Short).Show();
                Finish();
            };
        }

        void Riempi(Spinner cbo, List<string> voci)
        {
            // ToList gives each adapter its own copy of the table list.
            cbo.Adapter = new ArrayAdapter<string>(this, Android.Resource.Layout.SimpleSpinnerItem, voci.ToList());
        }

        static void Seleziona(Sezione s, Spinner cbo, List<string> codici, object codice)
        {
            // Codes are compared after trimming, so " 05" read from the database matches "05". If
            // none matches, the selection is left where it was.
            int pos = codici.FindIndex(c => c.Trim() == codice.ToString().Trim());
            if (pos >= 0) cbo.SetSelection(pos);
            // The code read is stored with the position actually selected, even when no list entry
            // matched.
            s.Letti[cbo] = Tuple.Create(cbo.SelectedItemPosition, codice.ToString().Trim());
        }

        static string Codice(Sezione s, Spinner cbo, string scelto)
        {
            Tuple<int, string> letto;
            // Example: "X1" was read with the spinner at position 3. Left at 3, it returns "X1";
            // moved to 5, it returns the value decoded for position 5.
            return s.Letti.TryGetValue(cbo, out letto) && letto.Item1 == cbo.SelectedItemPosition ? letto.Item2 : scelto;
        }

        //Legge l'anagrafica esistente nella sezione
        void Carica(Sezione s, string codice)
        {
            // The code is shown even if there is no connection to read the rest.
            s.Codice.Text = codice;
            // Without a connection the form stays empty apart from the code.
            if (MyDatabase.GetConnection() == null) return;
            MyDatabase.mycommand.CommandText = "SELECT * FROM AnagraficaClienti WHERE Codice = @Codice";
            MyDatabase.mycommand.Parameters.Clear();
            MyDatabase.mycommand.Parameters.AddWithValue("@Codice", codice);
            using (var r = MyDatabase.mycommand.ExecuteReader())
            {
                // Only the first matching row is read; with no row, all fields keep their current
                // values.
                if (r.Read())
                {
                    s.RagioneSociale1.Text = r["RagioneSociale1"].ToString().Trim();
                    s.RagioneSociale2.Text = r["RagioneSociale2"].ToString().Trim();
                    s.Indirizzo.Text = r["Indirizzo"].ToString().Trim();
                    s.Localita.Text = r["Citta"].ToString().Trim();
                    s.Provincia.Text = r["Provincia"].ToString().Trim();
                    s.Cap.Text = r["Cap"].ToString().Trim();
                    s.Partiva.Text = r["Partiva"].ToString().Trim();
                    s.CodiceFiscale.Text = r["CodiceFiscale"].ToString().Trim();
                    s.Telefono.Text = r["Telefono"].ToString().Trim();
                    s.Fax.Text = r["Fax"].ToString().Trim();
                    s.Cellulare.Text = r["Cellulare"].ToString().Trim();
                    s.Email.Text = r["Email"].ToString().Trim();
                    s.Abi.Text = r["ABI"].ToString().Trim();
                    s.Cab.Text = r["CAB"].ToString().Trim();
                    // Coordinates are shown as the raw database text, without trimming.
                    s.Coord_x.Text = r["Coord_GPS_X"].ToString();
                    s.Coord_y.Text = r["Coord_GPS_Y"].ToString();
                    // Only "S" ticks the checkbox; any other value leaves it unticked.
                    s.Fisica.Checked = r["FlagFisica"].ToString() == "S";
                    s.Stato = r["Stato"].ToString().Trim();
                    Seleziona(s, s.Canale, MyDatabase.LsCodici_Can, r["Canale"]);
                    Seleziona(s, s.Categoria, MyDatabase.LsCodici_Cat, r["Tipologia"]);
                    Seleziona(s, s.Pagamento, MyDatabase.LsCodici_Pag, r["Pagamento"]);
                    Seleziona(s, s.Listino, MyDatabase.LsCodici_Lis, r["CodiceListino"]);
                    Seleziona(s, s.TipoCliente, MyDatabase.LsCodici_Tpo, r["TipoCliente"]);
                    Seleziona(s, s.Chiusura, MyDatabase.LsCodici_Gio, r["Chiusura"]);
                }
            }
            // Parameters are cleared so the shared command starts empty for its next use.
            MyDatabase.mycommand.Parameters.Clear();
        }

        //Nuovo codice: 'N' + progressivo dei clienti nuovi già inseriti
        string Nuovo_Codice(int salto)
        {
            // Without a connection, or with no codes starting with 'N', max stays 0 and numbering
            // starts at N00001 (plus salto).
            int max = 0;
            if (MyDatabase.GetConnection() != null)
            {
                MyDatabase.mycommand.Parameters.Clear();
                // Every code starting with 'N' is read, and the highest number is kept in code.
                MyDatabase.mycommand.CommandText = "SELECT Codice FROM AnagraficaClienti WHERE Codice LIKE 'N%'";
                using (var r = MyDatabase.mycommand.ExecuteReader())
                {
                    while (r.Read())
                    {
                        int n;
                        // The leading 'N' is dropped before parsing; tails that are not numbers,
                        // or a bare "N", are skipped. Example: "N00012" gives 12.
                        if (int.TryParse(r["Codice"].ToString().Trim().Substring(1), out n) && n > max) max = n;
                    }
                }
            }
            // Example: max 12 with salto 0 gives "N00013". The number is padded to at least five
            // digits.
            return "N" + (max + 1 + salto).ToString("00000");
        }

        void Registra(Sezione s, bool nuovo, string codicefatt)
        {
            // Keys are both the column names and the parameter names used to build the SQL below.
            var campi = new Dictionary<string, object>
            {
                { "RagioneSociale1", s.RagioneSociale1.Text.Trim() },
                { "RagioneSociale2", s.RagioneSociale2.Text.Trim() },
                { "Indirizzo", s.Indirizzo.Text.Trim() },
                { "Citta", s.Localita.Text.Trim() },
                { "Provincia", s.Provincia.Text.Trim().ToUpper() },
                { "Cap", s.Cap.Text.Trim() },
                { "Partiva", s.Partiva.Text.Trim() },
                { "CodiceFiscale", s.CodiceFiscale.Text.Trim().ToUpper() },
                { "Telefono", s.Telefono.Text.Trim() },
                { "Fax", s.Fax.Text.Trim() },
                { "Cellulare", s.Cellulare.Text.Trim() },
                { "Email", s.Email.Text.Trim() },
                { "ABI", s.Abi.Text.Trim() },
                { "CAB", s.Cab.Text.Trim() },
                { "Coord_GPS_X", Numero(s.Coord_x.Text) },
                { "Coord_GPS_Y", Numero(s.Coord_y.Text) },
                { "FlagFisica", s.Fisica.Checked ? "S" : "N" },
                { "Canale", Codice(s, s.Canale, MyDatabase.f_decodifica_Can(s.Canale.SelectedItemPosition)) },
                { "Tipologia", Codice(s, s.Categoria, MyDatabase.f_decodifica_Cat(s.Categoria.SelectedItemPosition)) },
                { "Pagamento", Codice(s, s.Pagamento, MyDatabase.f_decodifica_Pag(s.Pagamento.SelectedItemPosition)) },
                { "CodiceListino", Codice(s, s.Listino, s.Listino.SelectedItemPosition >= 0 && s.Listino.SelectedItemPosition < MyDatabase.LsCodici_Lis.Count ? MyDatabase.LsCodici_Lis[s.Listino.SelectedItemPosition] : "") },
                { "TipoCliente", Codice(s, s.TipoCliente, MyDatabase.f_decodifica_Tcl(s.TipoCliente.SelectedItemPosition)) },
                { "Chiusura", Codice(s, s.Chiusura, MyDatabase.f_decodifica_Gio(s.Chiusura.SelectedItemPosition)) },
                //un cliente nuovo resta 'N' finché non è trasmesso
                { "Stato", nuovo || s.Stato == "N" ? "N" : "M" },
            };
            // Only a new record gets the invoicing code, the agent code and zeroed credit and
            // balance fields.
            if (nuovo)
            {
                campi["CodiceFatt"] = codicefatt;
                campi["Agente"] = Cl_Applicazione.Codicegente ?? "";
                foreach (string c in new[] { "ScontoCassa", "FidoImporto", "FidoGiorni", "FidoScoperti", "NumPartite", "Scaduto", "InScadenza", "Scadere", "Rischio", "Saldo" })
                    campi[c] = 0;
            }

            // Without a connection the method returns without writing anything.
            if (MyDatabase.GetConnection() == null) return;
            var cmd = MyDatabase.mycommand;
            cmd.Parameters.Clear();
            // INSERT lists Codice followed by the dictionary keys, in the same order for columns
            // and parameters; UPDATE sets every key and matches the record by Codice.
            if (nuovo)
                cmd.CommandText = "INSERT INTO AnagraficaClienti (Codice, " + string.Join(", ", campi.Keys) + ") VALUES (@Codice, " + string.Join(", ", campi.Keys.Select(k => "@" + k)) + ")";
            else
                cmd.CommandText = "UPDATE AnagraficaClienti SET " + string.Join(", ", campi.Keys.Select(k => k + " = @" + k)) + " WHERE Codice = @Codice";
            // The key comes from the code box, which is disabled, so it is always the code
            // generated or loaded.
            cmd.Parameters.AddWithValue("@Codice", s.Codice.Text);
            // One parameter per dictionary entry, named "@" plus the column.
            foreach (var c in campi) cmd.Parameters.AddWithValue("@" + c.Key, c.Value);
            cmd.ExecuteNonQuery();
            // Parameters are cleared so the shared command starts empty for its next use.
            cmd.Parameters.Clear();
        }

        static double Numero(string testo)
        {
            double v;
            // A comma becomes a dot, and the text is then parsed in invariant culture; empty or
            // invalid text gives 0. Example: "45,123" gives 45.123, while "1.234,5" becomes
            // "1.234.5" and gives 0.
            return double.TryParse((testo ?? "").Trim().Replace(',', '.'), NumberStyles.Float, CultureInfo.InvariantCulture, out v) ? v : 0;
        }

        //Apre la mappa sull'indirizzo inserito
        void Mappa(Sezione s)
        {
            // Spaces in the address become '+' and slashes are removed. Example: "Via Roma 5/A"
            // with "Milano" gives "Via+Roma+5A,+Milano"; the locality is added unchanged.
            string indirizzo = s.Indirizzo.Text.Trim().Replace(" ", "+").Replace("/", "") + ",+" + s.Localita.Text.Trim();
            // The text is appended to the base address in Cl_Applicazione._googleMaps and opened
            // with a view intent.
            StartActivity(new Intent(Intent.ActionView, Android.Net.Uri.Parse(Cl_Applicazione._googleMaps + indirizzo)));
        }
    }
}
