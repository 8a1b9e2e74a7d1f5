/*
 * Shows one customer's notes, phone-notice flag, natural-person flag, opening hours and weekday
 * closures in a detail screen, and defines the data shapes around orders, discounts, stock and
 * credit. The activity reads every value straight from the shared GestioneApplicazione.Cl_Cliente
 * object during OnCreate, so that object must be filled before the screen is started. Classes
 * marked with the SQLite library's PrimaryKey attribute map to local tables. The ones without it
 * serve as in-memory rows or as request and response bodies for credit lookups.
 */
using System;
using System.Collections.Generic;
using SQLite;


namespace IxteNia
{
    [Android.App.ActivityAttribute]
    public class Note_ClienteInterfacciaNTS : Android.App.Activity
    {
        /// <summary>
        /// The layout is inflated with no parent, every label is filled, and only then is the
        /// finished view passed to SetContentView. With a null root, the layout_* attributes on the
        /// layout's top element are not applied during inflation.
        /// </summary>
        protected override void OnCreate(Android.OS.Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            Android.Views.View addProductView = LayoutInflater.Inflate(Resource.Layout.layout_dettaglinote, null);

            Android.Widget.TextView T_NoteFissE1 = addProductView.FindViewById<Android.Widget.TextView>(Resource.Id.textView19);
            T_NoteFissE1.Text = IxteNia.GestioneApplicazione.Cl_Cliente.NOTEFISSETESTATA1;

            Android.Widget.TextView T_NoteFattura = addProductView.FindViewById<Android.Widget.TextView>(Resource.Id.textView20);
            T_NoteFattura.Text = IxteNia.GestioneApplicazione.Cl_Cliente.NoteFattura;

            Android.Widget.TextView T_ClientePreavTel = addProductView.FindViewById<Android.Widget.TextView>(Resource.Id.textView32);
            T_ClientePreavTel.Text = IxteNia.GestioneApplicazione.Cl_Cliente.PreavvisoTelefonico;

            Android.Widget.TextView T_PersonaFis = addProductView.FindViewById<Android.Widget.TextView>(Resource.Id.textView12);
            // Only the exact string "S" shows "SI". Any other value, including lowercase "s" or an
            // empty string, shows "NO".
            T_PersonaFis.Text = IxteNia.GestioneApplicazione.Cl_Cliente.PersonaFisica == "S" ? "SI" : "NO";

            Android.Widget.TextView T_Orario = addProductView.FindViewById<Android.Widget.TextView>(Resource.Id.textView7);
            // Example: HMS1 "08:00", HMS2 "12:00", HMS3 "14:00" and HMS4 "18:00" give "Mattino
            // dalle 08:00 alle 12:00  Pomeriggio dalle 14:00 alle 18:00", with two spaces before
            // the afternoon part. The four values are joined as they are, with no formatting or
            // checks.
            T_Orario.Text = "Mattino dalle " + IxteNia.GestioneApplicazione.Cl_Cliente.HMS1 + " alle " + 
                IxteNia.GestioneApplicazione.Cl_Cliente.HMS2 + "  Pomeriggio dalle " + IxteNia.GestioneApplicazione.Cl_Cliente.HMS3 + 
                " alle " + IxteNia.GestioneApplicazione.Cl_Cliente.HMS4;

            Android.Widget.TextView T_Chiusura = addProductView.FindViewById<Android.Widget.TextView>(Resource.Id.textView9);
            // The label is cleared first so that the five day blocks below can append to it in
            // order. When every CHIUSURA value is an empty string, the label stays blank.
            T_Chiusura.Text = "";

            // Each day block follows the same rule. A non-empty code appends the day tag, then "M"
            // adds "( Mat )", "P" adds "( Pom )", and any other non-empty value adds "( Mat e Pom
            // )".
            if (IxteNia.GestioneApplicazione.Cl_Cliente.CHIUSURA1 != "")
            {
                // Monday assigns its tag instead of appending, and the tag has no leading
                // separator. Later days add " - " before their tag. Example: CHIUSURA1 "M" and
                // CHIUSURA3 "P" give "- LUN ( Mat ) - MER ( Pom )". If Monday is empty and Tuesday
                // is set, the text starts with " - MAR ".
                T_Chiusura.Text = "- LUN ";

                if (IxteNia.GestioneApplicazione.Cl_Cliente.CHIUSURA1 == "M")
                {
                    T_Chiusura.Text = T_Chiusura.Text + "( Mat )";
                }

                else
                {
                    if (IxteNia.GestioneApplicazione.Cl_Cliente.CHIUSURA1 == "P")
                    {
                        T_Chiusura.Text = T_Chiusura.Text + "( Pom )";
                    }
                    else
                    {
                        T_Chiusura.Text = T_Chiusura.Text + "( Mat e Pom )";
                    }
                }
            }

            if (IxteNia.GestioneApplicazione.Cl_Cliente.CHIUSURA2 != "")
            {
                // Tuesday is appended after whatever Monday left, so the order of the blocks sets
                // the order of the days in the label.
                T_Chiusura.Text = T_Chiusura.Text + " - MAR ";

                if (IxteNia.GestioneApplicazione.Cl_Cliente.CHIUSURA2 == "M")
                {
                    T_Chiusura.Text = T_Chiusura.Text + "( Mat )";
                }

                else
                {
                    if (IxteNia.GestioneApplicazione.Cl_Cliente.CHIUSURA2 == "P")
                    {
                        T_Chiusura.Text = T_Chiusura.Text + "( Pom )";
                    }
                    else
                    {
                        T_Chiusura.Text = T_Chiusura.Text + "( Mat e Pom )";
                    }
                }
            }

            if (IxteNia.GestioneApplicazione.Cl_Cliente.CHIUSURA3 != "")
            {
                T_Chiusura.Text = T_Chiusura.Text + " - MER ";

                if (IxteNia.GestioneApplicazione.Cl_Cliente.CHIUSURA3 == "M")
                {
                    T_Chiusura.Text = T_Chiusura.Text + "( Mat )";
                }

                else
                {
                    if (IxteNia.GestioneApplicazione.Cl_Cliente.CHIUSURA3 == "P")
                    {
                        T_Chiusura.Text = T_Chiusura.Text + "( Pom )";
                    }
                    else
                    {
                        T_Chiusura.Text = T_Chiusura.Text + "( Mat e Pom )";
                    }
                }
            }

            if (IxteNia.GestioneApplicazione.Cl_Cliente.CHIUSURA4 != "")
            {
                T_Chiusura.Text = T_Chiusura.Text + " - GIO ";

                if (IxteNia.GestioneApplicazione.Cl_Cliente.CHIUSURA4 == "M")
                {
                    T_Chiusura.Text = T_Chiusura.Text + "( Mat )";
                }

                else
                {
                    if (IxteNia.GestioneApplicazione.Cl_Cliente.CHIUSURA4 == "P")
                    {
                        T_Chiusura.Text = T_Chiusura.Text + "( Pom )";
                    }
                    else
                    {
                        T_Chiusura.Text = T_Chiusura.Text + "( Mat e Pom )";
                    }
                }
            }

            // Friday is the last block. Only CHIUSURA1 to CHIUSURA5 are read, so no Saturday or
            // Sunday closure appears in this label.
            if (IxteNia.GestioneApplicazione.Cl_Cliente.CHIUSURA5 != "")
            {
                T_Chiusura.Text = T_Chiusura.Text + " - VEN ";

                if (IxteNia.GestioneApplicazione.Cl_Cliente.CHIUSURA5 == "M")
                {
                    T_Chiusura.Text = T_Chiusura.Text + "( Mat )";
                }

                else
                {
                    if (IxteNia.GestioneApplicazione.Cl_Cliente.CHIUSURA5 == "P")
                    {
                        T_Chiusura.Text = T_Chiusura.Text + "( Pom )";
                    }
                    else
                    {
                        T_Chiusura.Text = T_Chiusura.Text + "( Mat e Pom )";
                    }
                }
            }

            // SetContentView runs after all labels are set, so the screen first appears with its
            // final text.
            SetContentView(addProductView);
        }
    }

    public class ORDCUST
    {
        public string Cliente { get; set; }
        public string OrdCli { get; set; }
        public string OrdAge { get; set; }
    }
    /// <summary>
    /// Holds one order header per row. The string NumeroOrd is the only key, so saving a second
    /// header with the same number would clash with the existing row.
    /// </summary>
    public class SIA_TestataORDINI_WEB
    {
        [PrimaryKey]
        public string NumeroOrd { get; set; }
        public DateTime DataOrdine { get; set; }
        public string CodiceDest { get; set; }
        public string CodiceFatt { get; set; }
        public string CodAgente { get; set; }
        public string Stato { get; set; }
        public int NumRighe { get; set; }
        public string Chiuso { get; set; }
        public DateTime Timestamp { get; set; }
        public string Codice_Terminale { get; set; }
        public string Tipoordine { get; set; }
        public string Nome_Cliente1 { get; set; }
        public string Codice_Pagamento { get; set; }
        public string miazonacons { get; set; }
        public double IVA { get; set; }
        public double TOTALE { get; set; }
        public string Nota { get; set; }
        public int Tiponota { get; set; }
        public string zona { get; set; }
        public string mionumcons { get; set; }
        public string Vettore { get; set; }
        public double Totcauzioni { get; set; }
        public string BankTransID { get; set; }
        public string CodicePrenotazione { get; set; }
        public string DescrizionePrenotazione { get; set; }
        public int totrighe { get; set; }
        public double totpezzi { get; set; }
        public double totcartoni { get; set; }
        public double scontocassa { get; set; }
        public double coord_x { get; set; }
        public double coord_y { get; set; }
        public double Abbuono { get; set; }
        public string Nota_Ordine_Interna { get; set; }
        public string Nota_Ordine_Trasportatore { get; set; }
        public double scontocliente1 { get; set; }
        public double scontocliente2 { get; set; }
    }
    /// <summary>
    /// Holds one order line per row. NumeroOrd has the same name and type as the header's key, and
    /// NumeroRiga tells apart the lines of one order.
    /// </summary>
    public class SIA_RIGHE_ORDINI_WEB
    {
        [PrimaryKey]
        public string NumeroOrd { get; set; }
        [PrimaryKey]
        public int NumeroRiga { get; set; }
        public string CodiceArticolo { get; set; }
        public double Quantita { get; set; }
        public double QuantitaOmaggio { get; set; }
        public double Prezzo { get; set; }
        public double ImportoRiga { get; set; }
        public string Listino { get; set; }
        public string Chiuso { get; set; }
        public string FlagModifica { get; set; }
        public DateTime Timestamp { get; set; }
        /// <summary>
        /// Sc1 to Sc5 are separate discount fields, and TipoSc5 applies only to the fifth.
        /// </summary>
        public double Sc1 {get;set;}
        public double Sc2 { get; set; }
        public double Sc3 { get; set; }
        public double Sc4 { get; set; }
        public double Sc5 { get; set; }
        public string TipoSc5 { get; set; }
        public string IDCanvass { get; set; }
        public string ProgCanvass { get; set; }
        public string Flaguv { get; set; }
        public string flagprovvigione1_ordine { get; set; }
        public string Nota { get; set; }

    }

    public class SIA_STATOORDINI
    {
        /// <summary>
        /// Keyed by terminal code, so the table keeps at most one order number and date per
        /// terminal.
        /// </summary>
        [PrimaryKey]
        public string CODICETERMINALE { get; set; }
        public string NUMEROORDINE { get; set; }
        public DateTime DATAORDINE { get; set; }
    }

    /// <summary>
    /// Both columns are marked as keys, so each row pairs one agent code with one sellable group.
    /// </summary>
    public class AGENTI_GRUPPI
    {
        [PrimaryKey]
        public string Codice { get; set; }
        [PrimaryKey]
        public string Gruppovendibile { get; set; }
    }
    /// <summary>
    /// Has no key attribute, so rows are not unique by PWD.
    /// </summary>
    public class PWDUSATE
    {
        public string PWD { get; set; }
    }

    /// <summary>
    /// Keyed by article-or-group code, so there is one discount, minimum quantity and
    /// second-discount flag per code.
    /// </summary>
    public class SCONTIQUANTITA_DACONTROLLARE
    {
        [PrimaryKey]
        public string CODICEARTGRU { get; set; }
        public double SCONTO { get; set; }
        public double qtamin { get; set; }
        public bool Secondosconto { get; set; }
    }


    /// <summary>
    /// Has no key attribute and is used as a working row for quantity discounts. Nriga, usato and
    /// Modificato hold per-line state, while qtavenduta and qtaomaggio hold the sold and free
    /// quantities.
    /// </summary>
    public class RigaArticoloScQuantita
    {
        public string Articolo { get; set; }
        public string CodSconto1 { get; set; }
        public string CodSconto2 { get; set; }
        public int Nriga { get; set; }
        public bool usato { get; set; }
        public double sconto { get; set; }
        public string codicesconto { get; set; }
        public double qtavenduta { get; set; }
        public double qtaomaggio { get; set; }  

        public bool Modificato { get; set; }
    }

    /// <summary>
    /// Keyed by product code, so there is one stock figure and one availability-check value per
    /// product.
    /// </summary>
    public class SIADISPO
    {
        [PrimaryKey]
        public string codiceprodottto { get; set; }
        public double giacenza { get; set; }
        public string controllodisp { get; set; }
    }
    /// <summary>
    /// Keyed by customer code, so there is one credit amount and its two flags per customer.
    /// </summary>
    public class SIAFIDO
    {
        [PrimaryKey]
        public string codice { get; set; }
        public double fidoimporto { get; set; }
        public string flagstop { get; set; }
        public string flagfidoimporto { get; set; }
    }
}

namespace IxteNia.DefinizioneTipi
{
    /// <summary>
    /// Unlike the order header, NumeroOrd is an int here and is paired with a terminal code.
    /// </summary>
    public class Testata_Ordini_Web_Del
    {
        public int NumeroOrd { get; set; }
        public string Terminale { get; set; }
    }
    /// <summary>
    /// Covers all seven days, each with a Boolean closed flag and a text type. The activity above
    /// reads five separate CHIUSURA strings instead.
    /// </summary>
    public class Chiusure_Orari
    {
        public Boolean Lunedi { get; set; }
        public String Tipo_Lunedi { get; set; }
        public Boolean Martedi { get; set; }
        public String Tipo_Martedi { get; set; }
        public Boolean Mercoledi { get; set; }
        public String Tipo_Mercoledi { get; set; }
        public Boolean Giovedi { get; set; }
        public String Tipo_Giovedi { get; set; }
        public Boolean Venerdi { get; set; }
        public String Tipo_Venerdi { get; set; }
        public Boolean Sabato { get; set; }
        public String Tipo_Sabato { get; set; }
        public Boolean Domenica { get; set; }
        public String Tipo_Domenica { get; set; }

    }
    public class TableItem_Scaglioni
    {
        public Double Quantita { get; set; }
        public Double Sconto { get; set; }
        public string CodPromo { get; set; }
    }

    /// <summary>
    /// Has the same fields as SIAFIDO plus azienda, but fidoimporto is a decimal. Copying it into
    /// SIAFIDO's double field needs an explicit conversion.
    /// </summary>
    public class TCustomerCredit
    {
        public string azienda { get; set; }
        public string codice { get; set; }
        public decimal fidoimporto { get; set; }
        public string flagstop { get; set; }
        public string flagfidoimporto { get; set; }
    }

    /// <summary>
    /// Pairs a customer code with its credit record.
    /// </summary>
    public class FidoListResponse
    {
        public string customerCode { get; set; }

        public TCustomerCredit customerCredit { get; set; }
    }

    /// <summary>
    /// Carries one company code and an array of customer codes to look up in a single request.
    /// </summary>
    public class FidoListRequest
    {
        public string azCode { get; set; }
        public string[] customerList { get; set; }
    }

    /// <summary>
    /// Derives from List&lt;TableItem_Cliente&gt;, so each instance is itself a list of customer
    /// items that also carries three header strings.
    /// </summary>
    public class PageTypeClienti : List<TableItem_Cliente>
    {
        public static IList<PageTypeClienti> All { get; private set; }
        public string CodiceCliente { get; set; }
        public string RagioneSociale1 { get; set; }
        public string AltriDatiClienti { get; set; }

        /// <summary>
        /// The constructor is private, so only code inside this class can create instances. The
        /// third argument, indirizzo, is stored in AltriDatiClienti, and the list starts empty.
        /// </summary>
        private PageTypeClienti(string codice, string ragionesociale, string indirizzo)
        {
            RagioneSociale1 = ragionesociale;
            CodiceCliente = codice;
            AltriDatiClienti = indirizzo;
        }
    }
}
