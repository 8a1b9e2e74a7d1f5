/*
 * Declares five plain data classes that sqlite-net maps to tables. Each class becomes a table
 * named after the class, and each public auto-property becomes a column named after the property.
 * None of the classes has methods, so creating, filling, inserting and querying rows happens
 * through a SQLite connection held by other code. CANVASSD mirrors most CANVASSM columns under a
 * _tes suffix with the same types, so one CANVASSD row can hold those values next to its own.
 */
using System;
using SQLite;
using Android.App;
using System.Net.NetworkInformation;
using Android.OS;
using Android.Content;
using Android.Net;
using Android.Views;
using Android.Widget;
using Android.Runtime;
using Javax.Net.Ssl;
using Java.Security.Cert;
using Rebex.Net;
using Rebex.Security.Certificates;
using Rebex.Security.Cryptography;
using System.Web.Services.Description;
using Rebex;

namespace IxteNia
{
    /// <summary>
    /// Rows store per-line quantities in six groups: Iniz, Car, Venduto, ResoCliR, ResoMag and one
    /// more. Each group has a double quantity and two strings, given once for UV1 and once for UV2.
    /// </summary>
    public class GIACENZETENTATA
    {
        /// <summary>
        /// Three properties carry the PrimaryKey attribute, and SCADENZA is a DateTime. Lookups by
        /// key therefore need the exact stored date value, not just the same calendar day.
        /// </summary>
        [PrimaryKey]
        public string CODICEPRODOTTO { get; set; }
        [PrimaryKey]
        public string LOTTO { get; set; }
        [PrimaryKey]
        public DateTime SCADENZA { get; set; }
        /// <summary>
        /// Renaming any property changes the column it maps to, so values already stored under the
        /// old column name would no longer load into the object.
        /// </summary>
        public double InizQtaUV1 { get; set; }
        public string InizDesUv1 { get; set; }
        public string InizUV1 { get; set; }
        public double InizQtaUV2 { get; set; }
        public string InizDesUv2 { get; set; }
        public string InizUV2 { get; set; }
        /// <summary>
        /// Car fields use the same quantity, description, unit pattern as the Iniz fields above.
        /// </summary>
        public double CarQtaUV1 { get; set; }
        public string CarDesUV1 { get; set; }
        public string CarUV1 { get; set; }
        public double CarQtaUV2 { get; set; }
        public string CarDesUV2 { get; set; }
        public string CarUV2 { get; set; }
        /// <summary>
        /// The Venduto group spells its quantity QTA in capitals, unlike Iniz and Car. Column names
        /// follow the property spelling exactly, so queries written as text must match it.
        /// </summary>
        public double VendutoQTAUV1 { get; set; }
        public string VendutoDesUV1 { get; set; }
        public string VendutoUV1 { get; set; }
        public double VendutoQTAUV2 { get; set; }
        public string VendutoDesUV2 { get; set; }
        public string VendutoUV2 { get; set; }
        /// <summary>
        /// ResoCliR and ResoMag repeat the same six-field layout for UV1 and UV2.
        /// </summary>
        public double ResoCliRQTAUV1 { get; set; }
        public string ResoCliRDesUV1 { get; set; }
        public string ResoCliRUV1 { get; set; }
        public double ResoCliRQTAUV2 { get; set; }
        public string ResoCliRDesUV2 { get; set; }
        public string ResoCliRUV2 { get; set; }
        public double ResoMagQtaUV1 { get; set; }
        public string ResoMagDesUV1 { get; set; }
        public string ResoMagUV1 { get; set; }
        public double ResoMagQtaUV2 { get; set; }
        public string ResoMagDesUV2 { get; set; }
        public string ResoMagUV2 { get; set; }

    }



    /// <summary>
    /// ID and PROGRESSIVO carry the PrimaryKey attribute. The remaining columns hold the validity
    /// period, filters, flags and display names, all as strings except the two dates and Soglia.
    /// </summary>
    public class CANVASSM
    {
        [PrimaryKey]
        public string ID { get; set; }
        [PrimaryKey]
        public string PROGRESSIVO { get; set; }
        public string DESCRIZIONE { get; set; }
        /// <summary>
        /// Dal and Al are DateTime values. Any check of whether a date falls inside them is done by
        /// the code that reads the row.
        /// </summary>
        public DateTime Dal { get; set; }
        public DateTime Al { get; set; }
        public string Tutti { get; set; }
        public string Canale { get; set; }
        public string Filiale { get; set; }
        public string Agente { get; set; }
        public string Tipocliente { get; set; }
        public string Cliente { get; set; }
        /// <summary>
        /// Soglia is the only int column in this class.
        /// </summary>
        public int Soglia { get; set; }
        public string Tiposconto { get; set; }
        public string Ok { get; set; }
        public string Obbligatorio { get; set; }
        public string Sottocanale { get; set; }
        public string Tipologia { get; set; }
        /// <summary>
        /// Flag1 through Flag8 are independent strings with no declared meaning or allowed values
        /// here.
        /// </summary>
        public string Flag1 { get; set; }
        public string Flag2 { get; set; }
        public string Flag3 { get; set; }
        public string Flag4 { get; set; }
        public string Flag5 { get; set; }
        public string Flag6 { get; set; }
        public string Flag7 { get; set; }
        public string Flag8 { get; set; }
        public string Descrizionecanale { get; set; }
        public string Nomeagente { get; set; }
        public string Nomecliente { get; set; }
        public string Filiale2 { get; set; }
        public string Listino { get; set; }
        /// <summary>
        /// NOTA_CANVASS and DESCRIZIONE have no _tes counterpart in CANVASSD.
        /// </summary>
        public string NOTA_CANVASS { get; set; }
    }


    /// <summary>
    /// Ten properties carry the PrimaryKey attribute: eight strings and the two DateTime bounds.
    /// Only Sconto is outside that set.
    /// </summary>
    public class SIAPRIG
    {
        // chiave primaria
        [PrimaryKey]
        public string Tipo { get; set; }
        [PrimaryKey]
        public string Cliente { get; set; }
        [PrimaryKey]
        public string Gruppo { get; set; }
        [PrimaryKey]
        public string Sottogruppo { get; set; }
        [PrimaryKey]
        public string Articolo { get; set; }
        [PrimaryKey]
        public string Categoria1 { get; set; }
        [PrimaryKey]
        public string Categoria2 { get; set; }
        [PrimaryKey]
        public string Categoria3 { get; set; }
        [PrimaryKey]
        public DateTime Data_Inizio { get; set; }
        [PrimaryKey]
        public DateTime Data_Fine { get; set; }

        /// <summary>
        /// Sconto is a double. Any rounding of it happens in the code that reads it.
        /// </summary>
        public double Sconto { get; set; }

    }

    /// <summary>
    /// Every property except ScadenzaLotto, New and QtaScalata carries the PrimaryKey attribute.
    /// These include the double properties QUANTITATOTALE and QtaLotto, and the int NRiga.
    /// </summary>
    public class SIAFTCAR
    {
        [PrimaryKey]
        public string TERMINALE { get; set; }
        [PrimaryKey]
        public string ANNO { get; set; }
        [PrimaryKey]
        public string NUMEROORDINE { get; set; }
        /// <summary>
        /// DATAORDINE, DATAFATTURA and DATACONSEGNA are full DateTime values, so any time-of-day
        /// part is kept along with the date.
        /// </summary>
        [PrimaryKey]
        public DateTime DATAORDINE { get; set; }
        [PrimaryKey]
        public string NUMEROFATTURA { get; set; }
        [PrimaryKey]
        public DateTime DATAFATTURA { get; set; }
        [PrimaryKey]
        public DateTime DATACONSEGNA { get; set; }
        [PrimaryKey]
        public int NRiga { get; set; }
        [PrimaryKey]
        public string CODICEARTICOLO { get; set; }
        [PrimaryKey]
        public double QUANTITATOTALE { get; set; }
        [PrimaryKey]
        public string Lotto { get; set; }
        [PrimaryKey]
        public double QtaLotto { get; set; }
        public DateTime ScadenzaLotto { get; set; }
        /// <summary>
        /// New and QtaScalata sit outside the key, so they are the columns whose values can be
        /// updated per row without touching its key properties.
        /// </summary>
        public string New { get; set; }
        public double QtaScalata { get; set; }
    }

    /// <summary>
    /// ID, PROGRESSIVO and riga carry the PrimaryKey attribute. The ID and PROGRESSIVO properties
    /// have the same names as those in CANVASSM.
    /// </summary>
    public class CANVASSD
    {
        [PrimaryKey]
        public string ID { get; set; }
        [PrimaryKey]
        public string PROGRESSIVO { get; set; }
        [PrimaryKey]
        public int riga { get; set; }
        public string Grupposconto { get; set; }
        public string Flag { get; set; }
        public string Articolo { get; set; }
        /// <summary>
        /// qtaminima, sconto, Prezzo2, sconto2, qtaord and qtaordkg are doubles. The rest of the
        /// line-level columns are strings.
        /// </summary>
        public double qtaminima { get; set; }
        public double sconto { get; set; }
        public string Fornitore { get; set; }
        public string Sottolinea { get; set; }
        public string Gruppopromozione { get; set; }
        public double Prezzo2 { get; set; }
        public double sconto2 { get; set; }
        public string FlagTiposco { get; set; }
        public string Ok { get; set; }
        public string Flag1 { get; set; }
        public string Flag2 { get; set; }
        public string Flag3 { get; set; }
        public string Flag4 { get; set; }
        public string Flag5 { get; set; }
        public string Flag6 { get; set; }
        public string Flag7 { get; set; }
        public string Flag8 { get; set; }
        public string Descrizionegruppo { get; set; }
        public string Descrizionearticolo { get; set; }
        public double qtaord { get; set; }
        public double qtaordkg { get; set; }
        public string FlagPesovar { get; set; }
        /// <summary>
        /// From here to Listino_tes, each column repeats a CANVASSM property with a _tes suffix and
        /// the same type. An example is Soglia_tes as int. Changing a type in one class without the
        /// other makes them differ.
        /// </summary>
        public DateTime Dal_tes { get; set; }
        public DateTime Al_tes { get; set; }
        public string Tutti_tes { get; set; }
        public string Canale_tes { get; set; }
        public string Filiale_tes { get; set; }
        public string Agente_tes { get; set; }
        public string Tipocliente_tes { get; set; }
        public string Cliente_tes { get; set; }
        public int Soglia_tes { get; set; }
        public string Tiposconto_tes { get; set; }
        public string Ok_tes { get; set; }
        public string Obbligatorio_tes { get; set; }
        public string Sottocanale_tes { get; set; }
        public string Tipologia_tes { get; set; }
        public string Flag1_tes { get; set; }
        public string Flag2_tes { get; set; }
        public string Flag3_tes { get; set; }
        public string Flag4_tes { get; set; }
        public string Flag5_tes { get; set; }
        public string Flag6_tes { get; set; }
        public string Flag7_tes { get; set; }
        public string Flag8_tes { get; set; }
        public string Descrizionecanale_tes { get; set; }
        public string Nomeagente_tes { get; set; }
        public string Nomecliente_tes { get; set; }
        public string Filiale2_tes { get; set; }
        public string Listino_tes { get; set; }
        /// <summary>
        /// articolosconto, CodSconto1 and CodSconto2 are extra string columns with no counterpart
        /// in CANVASSM.
        /// </summary>
        public string articolosconto { get; set; }
        public string CodSconto1 { get; set; }
        public string CodSconto2 { get; set; }
    }
}
