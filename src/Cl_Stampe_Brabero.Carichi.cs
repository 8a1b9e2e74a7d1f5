/*
 * Builds a text file of printer commands for the device's stock, load, return, inventory and XE
 * delivery documents, reading everything from the local SQLite database through MyDatabase.
 * Stampa_Carico_XE reads terminal and branch data and picks header and detail queries from a
 * numeric print-type code. It then composes the document title in listadescrizioni and writes one
 * TEXT command per printed field into stampadoc.txt. After each line it advances a shared vertical
 * offset and calls the page-break check. Totals build up in class fields; StampaTestataXE is
 * called before the rows, StampacalceXE after them, and the file ends with a PRINT command.
 */
using System;
using System.Text;
using System.IO;
using IxteNia.GestioneApplicazione;
using System.Linq;
using System.Data.Common;
using System.Data.SqlClient;
using Android.Graphics;
using Mono.Data.Sqlite;





namespace IxteNia

{
    public partial class Cl_Stampe_Brabero : IDisposable
    {
        /// <summary>
        /// Writes the print file for document snumero, reading the _sto tables instead of the live
        /// ones when storico is true. quale_stampa chooses the layout: 1000 stock situation, 1003
        /// XE delivery note, 1004 load, 1005 warehouse return, 1006 global return, 1001 inventory.
        /// sdata is not read. Exceptions are swallowed, so the caller gets back a writer that the
        /// finally block has already closed, or null when the writer was never created.
        /// </summary>
        public StreamWriter Stampa_Carico_XE(string snumero, bool storico, DateTime sdata, int quale_stampa)
        {
            bool puo_stampare;
            int offset2;
            string numero_xe = "";
            string data_xe = "";
            bool continuo;
            double quantita_ordinata;
            double prezzo_unitario;
            string descrizione;
            string sResa;
            string sQta;
            string Lotti;
            string UM;
            // Lotti is the prefix of the lot line in the stock layout. UM is the unit printed on
            // each line: CR by default, SC for ALGIDA, and replaced per row at the UMDES step for
            // some companies.
            Lotti = "LT :";
            string sQxc;
            UM = "CR";
            if (Cl_Applicazione.ALGIDA)
            {
                UM = "SC";
            }
            // Cleared first so that the returned value stays null when any step before the
            // StreamWriter is created throws.
            myFile = null;
            // These two totals are summed only by the stock layout (1000), from the initial and
            // sold quantities of each row.
            GiacInizXE = 0;
            GiacVenXE = 0;
            string SLog;

            SLog = "";

            totcaricato = 0;



            nomelogo = Recupera_Intestazione();



            totcollipiede = 0;
            // Only these layouts read the terminal row for the XE number and the branch row for
            // the header names. For any other code, numero_xe stays empty in the title.
            if (quale_stampa == 1006 || quale_stampa == 1003 || quale_stampa == 1004 || quale_stampa == 1000)
            {

                MyDatabase.mycommand_inc.CommandText = "select * from terminaltentata";
                SqliteDataReader dt_applicazione = MyDatabase.mycommand_inc.ExecuteReader();
                if (dt_applicazione.Read())
                {
                    // Section and number are joined with a slash, so section A and number 12 give
                    // "A/12".
                    numero_xe = dt_applicazione["SEZIONALE_XE"].ToString() + "/" + dt_applicazione["NUMERO_XE"].ToString();
                    starga = dt_applicazione["PASSWORD_INVENTARIO"].ToString();
                }
                // The reader is closed before mycommand_inc gets new text, because this same
                // command runs the SIAFIL read next and the lot queries later.
                dt_applicazione.Close();

                MyDatabase.mycommand_inc.CommandText = "SELECT * from SIAFIL";
                dt_applicazione = MyDatabase.mycommand_inc.ExecuteReader();
                if (dt_applicazione.Read())
                {
                    // A NULL column gives an empty header line; otherwise the value is uppercased.
                    IntestazioneFiliale1 = dt_applicazione["NOMECLIENTE"] == DBNull.Value ? "" : dt_applicazione["NOMECLIENTE"].ToString().ToUpper();
                    IntestazioneFiliale2 = dt_applicazione["INDIRIZZOCLIENTE"] == DBNull.Value ? "" : dt_applicazione["INDIRIZZOCLIENTE"].ToString().ToUpper();
                }
                dt_applicazione.Close();


            }
            totqta = 0;
            totvalore = 0;
            puo_stampare = true;
            listadescrizioni = "";
            Prefisso = "";
            offset2 = 21;
            string reseRiv = "";

            if (quale_stampa == 1003)
            {
                SLog = "della XE?";
            }
            else if (quale_stampa == 1000)
            {
                SLog = "delle giacenze?";
            }
            else if (quale_stampa == 1006)
            {
                SLog = "del Reso Globale?";
            }
            else if (quale_stampa == 1004)
            {
                SLog = "del Carico?";
            }
            else if (quale_stampa == 1005)
            {
                SLog = "del Reso?";
            }
            else if (quale_stampa == 600)
            {
                SLog = "dell'  ordine? ";
            }
            else if (quale_stampa == 1005)
            {
                SLog = "del Reso Magazzino? ";
            }
            else if (quale_stampa == 1001)
            {
                SLog = "dell'  inventario?";
            }


            string wcol;
            // Sort column for the detail lines. A company name containing LDG in any case sorts by
            // article code instead of description. Only these two literals are ever concatenated
            // into the SQL.
            wcol = "descrizione";
            if (Cl_Applicazione.Societa.ToUpper().IndexOf("LDG") >= 0)
            {
                wcol = "codice";
            }


            // Stock layout: every giacenzetentata row is printed. The left joins keep rows with no
            // article (DesArt NULL, printed as "articolo non trovato") and rows with no price in
            // list '1' (prezzo_giac NULL, valued at 0). Ordering by article, then lotto, keeps the
            // lots of one article together.
            if (quale_stampa == 1000)
                {
                    MyDatabase.mycommand.CommandText = "SELECT   " +
                                                       "giacenzetentata.* ," +
                                                       "articoli.Codice, articoli.Descrizione as DesArt, articoli.UM as UMDES, articoli.Ettolitri,articoli.QxcC as QxcPezzi, listino.Codice, Listino.Codicearticolo,Listino.Prezzo  as prezzo_giac " +
                                                       "from giacenzetentata " +
                                                       "left outer join articoli on (articoli.Codice=giacenzetentata.CodiceProdotto) " +
                                                       "left outer join listino on (Listino.Codicearticolo=giacenzetentata.codiceprodotto and Listino.Codice='1') " +
                                                       "order by articoli." + wcol + ", lotto";
                    // No header reader is opened for this layout; the title is built later from
                    // the current time and the XE number.
                    dt_righe = MyDatabase.mycommand.ExecuteReader();
                    listadescrizioni = "Situazione giacenze rif bolla XE N. ";
                }
                else
                {
                    // The header is read through mycommand and the lines through mycommand2, so
                    // both readers stay open at once. Parameters are cleared before each @snumero
                    // is added, so each command holds it only once.
                    if (quale_stampa == 1003 || quale_stampa == 1006 || quale_stampa == 1004 || quale_stampa == 1000 || quale_stampa == 1005 || quale_stampa == 1001)
                    {
                        // The historic tables use the same columns as the live ones, so the
                        // printing code below serves both.
                        if (storico == true)
                        {
                            MyDatabase.mycommand.Parameters.Clear();
                            MyDatabase.mycommand.CommandText = "SELECT * from testata_ordine_sto where numeroordine=@snumero";
                            MyDatabase.mycommand.Parameters.AddWithValue("@snumero", snumero);
                            dt_testata = MyDatabase.mycommand.ExecuteReader();

                            MyDatabase.mycommand2.Parameters.Clear();
                            MyDatabase.mycommand2.CommandText = "SELECT righe_ordini_sto.* ,articoli.Codice, articoli.Descrizione as DesArt ,articoli.ettolitri ,articoli.QxcC as QxcPezzi ,articoli.UM as UMDES  from righe_ordini_sto left outer join articoli on (articoli.Codice=righe_ordini_sto.Codice_Articolo_Ordine ) where numeroordine=@snumero order by articoli." + wcol;
                            MyDatabase.mycommand2.Parameters.AddWithValue("@snumero", snumero);
                            dt_righe = MyDatabase.mycommand2.ExecuteReader();
                        }
                        else
                        {
                            MyDatabase.mycommand.Parameters.Clear();
                            MyDatabase.mycommand.CommandText = "SELECT * from testata_ordine where numeroordine=@snumero";
                            MyDatabase.mycommand.Parameters.AddWithValue("@snumero", snumero);
                            dt_testata = MyDatabase.mycommand.ExecuteReader();

                            MyDatabase.mycommand2.Parameters.Clear();
                            MyDatabase.mycommand2.CommandText = "SELECT righe_ordini.*  ,articoli.Codice, articoli.Descrizione as DesArt ,articoli.ettolitri  ,articoli.QxcC as QxcPezzi, articoli.UM as UMDES from righe_ordini left outer join articoli on (articoli.Codice=righe_ordini.Codice_Articolo_Ordine ) where numeroordine=@snumero order by articoli." + wcol;
                            MyDatabase.mycommand2.Parameters.AddWithValue("@snumero", snumero);
                            dt_righe = MyDatabase.mycommand2.ExecuteReader();
                        }

                    }
                }
            


            if (quale_stampa == 1000)
            {
                if (Cl_Applicazione.VELLAVIA)
                {
                    // VELLAVIA prints the terminal code directly before the XE number, with no
                    // separator.
                    listadescrizioni = "Situazione giacenze al " + DateTime.Now.ToString("dd/MM/yyyy HH:mm") + " Bolla XE N. " + Cl_Applicazione.Codice_terminale + numero_xe;
                }
                else
                {
                    listadescrizioni = "Situazione giacenze al " + DateTime.Now.ToString("dd/MM/yyyy HH:mm") + " rif. Bolla Xe N " + numero_xe + " del " + data_xe;
                }
                puo_stampare = true;
            }
            else
            {
                // Only the first header row is used. If the document has no header,
                // listadescrizioni stays empty, but the lines are still printed.
                if (dt_testata.Read())
                {
                    if (quale_stampa != 1000 & quale_stampa != 1001 & quale_stampa != 1005 & quale_stampa != 4004)
                    {
                        puo_stampare = true;
                    }
                    if (quale_stampa == 1003)
                    {
                        // A delivery note printed on its delivery day shows the current time, for
                        // example 14:20. Printed on any other day, it shows the fixed time 6:00
                        // after the date.
                        if (Convert.ToDateTime(dt_testata["DATA_CONSEGNA"].ToString()).Year == DateTime.Today.Year)
                        {
                            if (Convert.ToDateTime(dt_testata["DATA_CONSEGNA"].ToString()).Month == DateTime.Today.Month)
                            {
                                if (Convert.ToDateTime(dt_testata["DATA_CONSEGNA"].ToString()).Day == DateTime.Today.Day)
                                {
                                    listadescrizioni = ("Bolla XE N. " + f_numerazione(dt_testata["NUMERODOCUMENTO"].ToString()) + " del " + Convert.ToDateTime(dt_testata["DATA_CONSEGNA"].ToString()).ToString("dd/MM/yyyy ") + DateTime.Now.ToString("HH:mm"));

                                }
                                else
                                {
                                    listadescrizioni = ("Bolla XE N. " + f_numerazione(dt_testata["NUMERODOCUMENTO"].ToString()) + " del " + Convert.ToDateTime(dt_testata["DATA_CONSEGNA"].ToString()).ToString("dd/MM/yyyy") + " 6:00");

                                }
                            }
                            else
                            {
                                listadescrizioni = "Bolla XE N. " + f_numerazione(dt_testata["NUMERODOCUMENTO"].ToString()) + " del " + Convert.ToDateTime(dt_testata["DATA_CONSEGNA"].ToString()).ToString("dd/MM/yyyy") + " 6:00";
                            }
                        }
                        else
                        {
                            listadescrizioni = "Bolla XE N. " + f_numerazione(dt_testata["NUMERODOCUMENTO"].ToString()) + " del " + Convert.ToDateTime(dt_testata["DATA_CONSEGNA"].ToString()).ToString("dd/MM/yyyy") + " 6:00";
                        }
                    }
                    // The global return title uses the order date with its time, followed by the
                    // XE reference.
                    if (quale_stampa == 1006)
                    {
                        listadescrizioni = ("Reso Globale N. " + f_numerazione(dt_testata["NUMERODOCUMENTO"].ToString()) + " del " + Convert.ToDateTime(dt_testata["DATA_ORDINE"].ToString()).ToString("dd/MM/yyyy HH:mm") + "  rif. Bolla Xe N " + numero_xe + " del " + data_xe);

                    }
                    else if (quale_stampa == 1005)
                    {

                        // A non-empty DESCRIZIONEPRENOTAZIONE adds " a agente " before that text
                        // in the title.
                        if (dt_testata["DESCRIZIONEPRENOTAZIONE"].ToString().Trim() != "")
                        {
                            reseRiv = " a agente ";
                        }

                        // reso_rivendibile equal to "N" prints "Non rivendibile". Any other value,
                        // including empty, prints "Rivendibile".
                        listadescrizioni = ("Reso Mag. " + f_numerazione(dt_testata["NUMERODOCUMENTO"].ToString()) + " del " + Convert.ToDateTime(dt_testata["DATA_ORDINE"].ToString()).ToString("dd/MM/yyyy ") + DateTime.Now.ToString("HH:mm") + " " + reseRiv + dt_testata["DESCRIZIONEPRENOTAZIONE"].ToString() + (dt_testata["reso_rivendibile"].ToString() == "N" ? "  Non rivendibile" : "  Rivendibile"));

                    }
                    else if (quale_stampa == 1004)
                    {
                        string descrifor;
                        descrifor = "";
                        // Precedence for the source label: an agent description wins; then
                        // NumeroOrdRif "U" or "M" picks a fixed label; any other value leaves the
                        // label empty.
                        if (dt_testata["DESCRIZIONEPRENOTAZIONE"].ToString().Trim() != "")
                        {
                            descrifor = " da agente ";
                        }
                        else if (dt_testata["NumeroOrdRif"].ToString().Trim() == "U")
                        {
                            descrifor = " Unilever";
                        }
                        else if (dt_testata["NumeroOrdRif"].ToString().Trim() == "M")
                        {
                            descrifor = " Magazzino";
                        }


                        // ALGIDA titles use the order date, the current time and the source. The
                        // others print the order date and time with the XE reference instead.
                        if (Cl_Applicazione.ALGIDA)
                        {

                            listadescrizioni = ("Carico " + f_numerazione(dt_testata["NUMERODOCUMENTO"].ToString()) + " del " + Convert.ToDateTime(dt_testata["DATA_ORDINE"].ToString()).ToString("dd/MM/yyyy ") + " " + DateTime.Now.ToString("HH:mm") + " " + descrifor + dt_testata["DESCRIZIONEPRENOTAZIONE"].ToString());

                        }
                        else
                        {
                            listadescrizioni = ("Carico Int N " + f_numerazione(dt_testata["NUMERODOCUMENTO"].ToString()) + " del " + Convert.ToDateTime(dt_testata["DATA_ORDINE"].ToString()).ToString("dd/MM/yyyy HH:mm") + " rif. Bolla Xe N " + numero_xe + " del " + data_xe + " ");
                        }
                    }
                    else if (quale_stampa == 1001)
                    {
                        listadescrizioni = ("Inventario N " + f_numerazione(dt_testata["NUMERODOCUMENTO"].ToString()) + " del " + Convert.ToDateTime(dt_testata["DATA_ORDINE"].ToString()).ToString("dd/MM/yyyy HH:mm"));
                    }
                }
                // The header reader is closed here. The lines reader stays open for the print
                // loop.
                dt_testata.Close();
            }

            try
            {



                string sFormato;


                // Quantities print with no decimals by default, so 3.6 prints as "4".
                sFormato = "{0:f0}";
                if (puo_stampare)
                {
                    try
                    {

                        // The file is overwritten on each call. Written as ASCII, so any non-ASCII
                        // character in a description is stored as '?'.
                        myFile = new StreamWriter(System.IO.Path.Combine(Cl_Applicazione.Path_Dcim, "stampadoc.txt"), false, Encoding.ASCII);
                        myFile.NewLine = "\r\n";


                        // The header is written before any line. The offset is then set to 30 for
                        // the rows, whatever value the header call left in it.
                        StampaTestataXE(quale_stampa);


                        // irighe counts the printed lines; totqta and totvalore are reset here for
                        // the row totals.
                        offset = 30;
                        irighe = 0;
                        totqta = 0;
                        totvalore = 0;
                        // Each row has its own try, so a row that fails to convert stops only
                        // itself and the loop moves on.
                        while (dt_righe.Read())
                        {
                            try
                            {
                                // Reset on every row because some companies switch the format to
                                // three decimals below.
                                sFormato = "{0:f0}";

                                // sQta is "1" unless Ettolitri has a value, which is then rounded
                                // to an integer. It is printed only in the no-lot column at x 560.
                                sQta = string.Format("{0:f0}", 1);
                                if (dt_righe["Ettolitri"].ToString() != "")
                                {
                                    sQta = string.Format("{0:f0}", Convert.ToDouble(dt_righe["Ettolitri"].ToString()));
                                }

                                // Cartons are pieces divided by QxcPezzi, using 1 when that is
                                // NULL or 0. For example, 24 pieces with QxcPezzi 6 add 4. For
                                // stock the pieces are the remaining quantity; otherwise they are
                                // ordered plus free quantity.
                                if (Cl_Applicazione.Interfaccia_Maestrale)
                                {
                                    if (quale_stampa == 1000)
                                    {
                                        totcollipiede = totcollipiede + ((Convert.ToDecimal(dt_righe["INIZQTAUV1"].ToString())) + (Convert.ToDecimal(dt_righe["CARQTAUV1"].ToString())) - (Convert.ToDecimal(dt_righe["VENDUTOQTAUV1"].ToString())) - (Convert.ToDecimal(dt_righe["RESOMAGQTAUV1"].ToString()))) / (dt_righe["QxcPezzi"] == DBNull.Value ? 1 : Convert.ToDecimal(dt_righe["QxcPezzi"].ToString()) == 0 ? 1 : Convert.ToDecimal(dt_righe["QxcPezzi"].ToString()));
                                    }
                                    else
                                    {
                                        totcollipiede = totcollipiede + ((Convert.ToDecimal(dt_righe["QUANTITA_OMAGGIO_ORDINE"].ToString())) + (Convert.ToDecimal(dt_righe["QUANTITA_ORDINE"].ToString()))) / (dt_righe["QxcPezzi"] == DBNull.Value ? 1 : Convert.ToDecimal(dt_righe["QxcPezzi"].ToString()) == 0 ? 1 : Convert.ToDecimal(dt_righe["QxcPezzi"].ToString()));
                                    }
                                }
                                // For these companies the unit comes from the article (SC when
                                // NULL). It keeps that value until another row sets it.
                                if (Cl_Applicazione.SOFTEVOLUTION || Cl_Applicazione.InterfacciaM2 || Cl_Applicazione.Societa.ToUpper().IndexOf("RUGIADA") >= 0 || Cl_Applicazione.Societa.ToUpper().IndexOf("MARCHI") >= 0 || Cl_Applicazione.REGGIANA)
                                {
                                    UM = dt_righe["UMDES"] == DBNull.Value ? "SC" : dt_righe["UMDES"].ToString();
                                    if (Cl_Applicazione.SOFTEVOLUTION || Cl_Applicazione.Societa.ToUpper().IndexOf("RUGIADA") >= 0 || Cl_Applicazione.REGGIANA)
                                    {
                                        sFormato = "{0:f3}";
                                    }
                                }
                                // Stock layout: one article-and-lot row from giacenzetentata.
                                if (quale_stampa == 1000)
                                {
                                    irighe = irighe + 1;

                                    // Remaining = initial + loaded - sold - returned to warehouse.
                                    // For example, 10 + 5 - 3 - 2 gives 10. A NULL column becomes
                                    // an empty string, which fails conversion and drops the rest
                                    // of the row through the catch.
                                    quantita_ordinata = (double)(Convert.ToDouble(dt_righe["INIZQTAUV1"].ToString())) + (double)(Convert.ToDouble(dt_righe["CARQTAUV1"].ToString())) - (double)(Convert.ToDouble(dt_righe["VENDUTOQTAUV1"].ToString())) - (double)(Convert.ToDouble(dt_righe["RESOMAGQTAUV1"].ToString()));

                                    prezzo_unitario = (double)(dt_righe["prezzo_giac"] == DBNull.Value ? 0 : Convert.ToDouble(dt_righe["prezzo_giac"].ToString()));


                                    // Descriptions are cut to 27 characters to fit before the
                                    // quantity columns.
                                    descrizione = dt_righe["DesArt"] == DBNull.Value ? " articolo non trovato " : dt_righe["Desart"].ToString().Trim().Length > 27 ? dt_righe["Desart"].ToString().Trim().Substring(0, 27) : dt_righe["Desart"].ToString().Trim();


                                    totqta = totqta + ((double)(Convert.ToDouble(dt_righe["INIZQTAUV1"].ToString())) + (double)(Convert.ToDouble(dt_righe["CARQTAUV1"].ToString())) - (double)(Convert.ToDouble(dt_righe["VENDUTOQTAUV1"].ToString())) - (double)(Convert.ToDouble(dt_righe["RESOMAGQTAUV1"].ToString())));


                                    // Value is remaining quantity times the list price, so a row
                                    // with no price adds 0.
                                    totvalore = totvalore + quantita_ordinata * prezzo_unitario;
                                    GiacInizXE = GiacInizXE + (Convert.ToDouble(dt_righe["INIZQTAUV1"].ToString()));
                                    GiacVenXE = GiacVenXE + Convert.ToDouble(dt_righe["VENDUTOQTAUV1"].ToString());
                                    string wbar;
                                    // For Watt_Desktop, a code of 13 or more characters loses its
                                    // first 6. A 13-character code prints as its last 7.
                                    wbar = dt_righe["CODICEPRODOTTO"].ToString().Trim();
                                    if (Cl_Applicazione.Watt_Desktop)
                                    {
                                        if (wbar.Length >= 13)
                                        {
                                            wbar = wbar.Substring(6, wbar.Length - 6);
                                        }

                                    }




                                    // Code at x 5 and description at x 100 on the current line.
                                    myFile.WriteLine("TEXT 7 0 5 " + offset.ToString() + " " + wbar);

                                    myFile.WriteLine("TEXT 7 0 100 " + offset.ToString() + " " + descrizione);
                                    if (!Cl_Applicazione.VELLAVIA)
                                    {
                                        offset = offset + 24;
                                        irighe = irighe + 1;
                                        f_verifica_saltoPaginaXE(44, quale_stampa);
                                    }


                                    // ALGIDA prints the lot number with no label.
                                    if (Cl_Applicazione.ALGIDA)
                                    {
                                        Lotti = "";
                                    }

                                    // VELLAVIA prints initial, sold and remaining on the same line
                                    // as the description, with no lot and no unit.
                                    if (Cl_Applicazione.VELLAVIA)
                                    {
                                        // PadLeft(5) right-aligns values up to 5 characters;
                                        // longer values are printed whole.
                                        myFile.WriteLine("TEXT 7 0 420 " + offset.ToString() + "  " + string.Format(sFormato, (double)Convert.ToDouble(dt_righe["INIZQTAUV1"].ToString())).PadLeft(5, ' '));
                                        myFile.WriteLine("TEXT 7 0 510 " + offset.ToString() + "  " + string.Format(sFormato, (double)Convert.ToDouble(dt_righe["VENDUTOQTAUV1"].ToString())).PadLeft(5, ' '));
                                        myFile.WriteLine("TEXT 7 0 620 " + offset.ToString() + "  " + string.Format(sFormato, (double)quantita_ordinata).PadLeft(5, ' '));
                                    }
                                    else
                                    {
                                        string wlotto;
                                        wlotto = dt_righe["LOTTO"].ToString().Trim();
                                        // With Interfaccia_Maestrale, one trailing letter is
                                        // removed from the lot, so "L1234A" prints as "L1234".
                                        if (wlotto.Length > 0 && Cl_Applicazione.Interfaccia_Maestrale && Char.IsLetter(wlotto[wlotto.Length - 1]))
                                        {
                                            wlotto = wlotto.Substring(0, wlotto.Length - 1);
                                        }


                                        myFile.WriteLine("TEXT 7 0 5 " + offset.ToString() + "  " + Lotti + " " + wlotto);
                                        // Columns: initial at 250, loaded at 330, returned to
                                        // warehouse at 420, sold at 510, remaining at 610, unit at
                                        // 710.
                                        myFile.WriteLine("TEXT 7 0 250 " + offset.ToString() + "  " + string.Format(sFormato, (double)Convert.ToDouble(dt_righe["INIZQTAUV1"].ToString())).PadLeft(5, ' '));
                                        // CARICO
                                        myFile.WriteLine("TEXT 7 0 330 " + offset.ToString() + "  " + string.Format(sFormato, (double)Convert.ToDouble(dt_righe["CARQTAUV1"].ToString())).PadLeft(5, ' '));
                                        //REINS
                                        myFile.WriteLine("TEXT 7 0 420 " + offset.ToString() + "  " + string.Format(sFormato, (double)Convert.ToDouble(dt_righe["RESOMAGQTAUV1"].ToString())).PadLeft(5, ' '));

                                        myFile.WriteLine("TEXT 7 0 510 " + offset.ToString() + "  " + string.Format(sFormato, (double)Convert.ToDouble(dt_righe["VENDUTOQTAUV1"].ToString())).PadLeft(5, ' '));
                                        myFile.WriteLine("TEXT 7 0 610 " + offset.ToString() + "  " + string.Format(sFormato, (double)quantita_ordinata).PadLeft(5, ' '));

                                        myFile.WriteLine("TEXT 7 0 710 " + offset.ToString() + " " + UM);
                                    }

                                    // The offset advances after every article-and-lot row, and the
                                    // page-break check runs after each advance.
                                    offset = offset + 24;
                                    f_verifica_saltoPaginaXE(44, quale_stampa);

                                }
                                else
                                {
                                    // le righe ci sono
                                    prezzo_unitario = Convert.ToDouble(dt_righe["prezzo_unitario_ordine"].ToString());
                                    // Used only as a fallback; the printed lines read DesArt
                                    // directly and cut it to 27 characters.
                                    descrizione = dt_righe["Desart"] == DBNull.Value ? "" : dt_righe["Desart"].ToString().Trim();
                                    // mycommand_inc is reused for every line, so its parameters
                                    // are cleared before the lot query is built.
                                    MyDatabase.mycommand_inc.Parameters.Clear();
                                    if (storico == true)
                                    {
                                        MyDatabase.mycommand_inc.CommandText = "SELECT * from Righe_ordini_lotti_sto where numeroordine=@numeroordine AND trim(CODICE_ARTICOLO_ORDINE) =@codicearticolo";
                                    }
                                    else
                                    {
                                        MyDatabase.mycommand_inc.CommandText = "SELECT * from Righe_ordini_lotti where numeroordine=@numeroordine AND trim(CODICE_ARTICOLO_ORDINE) =@codicearticolo";
                                    }
                                    // The article code is trimmed to match the trim() the SQL
                                    // applies to the stored column.
                                    MyDatabase.mycommand_inc.Parameters.AddWithValue("@numeroordine", dt_righe["NUMEROORDINE"].ToString());
                                    MyDatabase.mycommand_inc.Parameters.AddWithValue("@codicearticolo", dt_righe["CODICE_ARTICOLO_ORDINE"].ToString().Trim());
                                    continuo = false;
                                    // A first read only checks whether any lot exists. The reader
                                    // is closed and the query run again, so the loop below starts
                                    // from the first lot.
                                    dt_lotti = MyDatabase.mycommand_inc.ExecuteReader();
                                    if (dt_lotti.Read())
                                    {
                                        continuo = true;
                                    }
                                    dt_lotti.Close();
                                    if (continuo == true)
                                    {
                                        // stampo i lotti
                                        dt_lotti = MyDatabase.mycommand_inc.ExecuteReader();
                                        // Each lot is printed as two lines: code and description,
                                        // then the lot number with its quantity.
                                        while (dt_lotti.Read())
                                        {
                                            // Zero-quantity lots print nothing and add nothing to
                                            // the counts or totals.
                                            if (Convert.ToDouble(dt_lotti["quantita"].ToString()) != 0)
                                            {

                                                irighe = irighe + 1;

                                                // Totals use the lot quantity at the line price. For
                                                // example, lots of 4 and 6 at 2.5 add 10 to totqta
                                                // and 25 to totvalore.
                                                totqta = totqta + Convert.ToDouble(dt_lotti["quantita"].ToString());

                                                totvalore = totvalore + ((double)(Convert.ToDouble(dt_lotti["quantita"].ToString()))) * prezzo_unitario;
                                                myFile.WriteLine("TEXT 7 0 5 " + offset.ToString() + " " + dt_righe["CODICE_ARTICOLO_ORDINE"].ToString().Trim());
                                                // The description starts further right for
                                                // Watt_Desktop.
                                                int xdesc = 100;
                                                if (Cl_Applicazione.Watt_Desktop)
                                                {
                                                    xdesc = 170;
                                                }


                                                myFile.WriteLine("TEXT 7 0 " + xdesc.ToString() + " " + offset.ToString() + " " + (dt_righe["DesArt"].ToString().Trim().Length > 27 ? dt_righe["DesArt"].ToString().Trim().Substring(0, 27) : dt_righe["DesArt"].ToString().Trim()));
                                                offset = offset + 24;
                                                f_verifica_saltoPaginaXE(44, quale_stampa);

                                                string wlt;
                                                wlt = dt_lotti["LOTTO"].ToString().Trim();
                                                // The same one-letter lot trim as in the stock
                                                // layout, for Interfaccia_Maestrale.
                                                if (wlt.Length > 0 && Cl_Applicazione.Interfaccia_Maestrale && Char.IsLetter(wlt[wlt.Length - 1]))
                                                {
                                                    wlt = wlt.Substring(0, wlt.Length - 1);
                                                }


                                                myFile.WriteLine("TEXT 7 0 5 " + offset.ToString() + " LT: " + wlt);
                                                irighe = irighe + 1;

                                                // The lot quantity goes at x 490, and the unit at
                                                // 690 except for VELLAVIA.
                                                myFile.WriteLine("TEXT 7 0 490 " + offset.ToString() + "  " + string.Format(sFormato, (double)Convert.ToDouble(dt_lotti["QUANTITA"].ToString())).PadLeft(5, ' '));

                                                if (!Cl_Applicazione.VELLAVIA)
                                                {
                                                    myFile.WriteLine("TEXT 7 0 690 " + offset.ToString() + " " + UM);
                                                }
                                                offset = offset + 24;
                                                f_verifica_saltoPaginaXE(44, quale_stampa);

                                            }
                                        }
                                    }
                                    else
                                    {
                                        // With no lots, the article prints as a single line that
                                        // holds the code, description, quantities and price.
                                        irighe = irighe + 1;

                                        string wcar;
                                        wcar = dt_righe["CODICE_ARTICOLO_ORDINE"].ToString().Trim();
                                        if (Cl_Applicazione.Watt_Desktop)
                                        {
                                            // For Watt_Desktop, this fixed digit sequence is
                                            // removed wherever it appears in the code.
                                            wcar = wcar.Replace("8023826", "");
                                        }




                                        myFile.WriteLine("TEXT 7 0 5 " + offset.ToString() + " " + wcar);
                                        myFile.WriteLine("TEXT 7 0 100 " + offset.ToString() + " " + (dt_righe["Desart"].ToString().Trim().Length > 27 ? dt_righe["Desart"].ToString().Trim().Substring(0, 27) : dt_righe["Desart"].ToString().Trim()));

                                        // On the delivery note, column 470 shows the free
                                        // quantity, or blanks when it is 0. totcaricato sums that
                                        // free quantity.
                                        if (quale_stampa == 1003)
                                        {
                                            if (Convert.ToDouble(dt_righe["QUANTITA_OMAGGIO_ORDINE"].ToString()) == 0)
                                            {
                                                myFile.WriteLine("TEXT 7 0 470 " + offset.ToString() + "      ");
                                            }
                                            else
                                            {
                                                myFile.WriteLine("TEXT 7 0 470 " + offset.ToString() + " " + string.Format(sFormato, (double)Convert.ToDouble(dt_righe["QUANTITA_OMAGGIO_ORDINE"].ToString())).PadLeft(5, ' '));
                                            }
                                            totcaricato = totcaricato + Convert.ToDouble(dt_righe["QUANTITA_OMAGGIO_ORDINE"].ToString());

                                        }
                                        else
                                        {
                                            // The other layouts show the ordered quantity at 470
                                            // and sQta at 560.
                                            myFile.WriteLine("TEXT 7 0 470 " + offset.ToString() + " " + string.Format(sFormato, (double)Convert.ToDouble(dt_righe["QUANTITA_ORDINE"].ToString())).PadLeft(5, ' '));
                                            myFile.WriteLine("TEXT 7 0 560 " + offset.ToString() + " " + sQta);
                                        }
                                        // ALGIDA delivery notes print ordered plus free quantity
                                        // at 590 without padding, in place of the price. Everyone
                                        // else gets the price at 630 with two decimals.
                                        if (Cl_Applicazione.ALGIDA && quale_stampa == 1003)
                                        {
                                            myFile.WriteLine("TEXT 7 0 590 " + offset.ToString() + " " + string.Format(sFormato, (double)(Convert.ToDouble(dt_righe["QUANTITA_ORDINE"].ToString()) + Convert.ToDouble(dt_righe["QUANTITA_OMAGGIO_ORDINE"].ToString()))));
                                        }
                                        else
                                        {
                                            myFile.WriteLine("TEXT 7 0 630 " + offset.ToString() + " " + string.Format("{0:f2}", prezzo_unitario));
                                        }
                                        if (!Cl_Applicazione.VELLAVIA)
                                        {
                                            myFile.WriteLine("TEXT 7 0 700 " + offset.ToString() + " " + UM);
                                        }
                                        offset = offset + 24;
                                        f_verifica_saltoPaginaXE(44, quale_stampa);
                                        // Example with 10 ordered, 2 free and price 1.5: an ALGIDA
                                        // delivery note adds 12 to totqta and 18 to totvalore; any
                                        // other case adds 10 and 15.
                                        if (Cl_Applicazione.ALGIDA && quale_stampa == 1003)
                                        {
                                            totqta = totqta + Convert.ToDouble(dt_righe["QUANTITA_ORDINE"].ToString()) + Convert.ToDouble(dt_righe["QUANTITA_OMAGGIO_ORDINE"].ToString());
                                            totvalore = totvalore + ((double)(Convert.ToDouble(dt_righe["QUANTITA_ORDINE"].ToString()) + Convert.ToDouble(dt_righe["QUANTITA_OMAGGIO_ORDINE"].ToString()))) * prezzo_unitario;
                                        }
                                        else
                                        {
                                            totqta = totqta + Convert.ToDouble(dt_righe["QUANTITA_ORDINE"].ToString());
                                            totvalore = totvalore + (Convert.ToDouble(dt_righe["QUANTITA_ORDINE"].ToString())) * prezzo_unitario;
                                        }


                                    }
                                    // Closes the lot reader whichever branch ran; in the no-lot
                                    // branch it was already closed after the probe read.
                                    dt_lotti.Close();
                                }
                            }
                            catch (Exception fe)
                            {
                                // The message is kept only in a local, so the failed row is
                                // skipped silently. Any lines already written for it stay in the
                                // file.
                                string wmess;
                                wmess = fe.Message;
                            }
                        }

                    }
                    finally
                    {
                        // Runs even when the loop throws. PRINT and the footer from StampacalceXE
                        // are written while the file is still open.
                        myFile.WriteLine("PRINT");
                        // fine 
                        StampacalceXE(quale_stampa, true);
                        // Null checks guard the readers that were never assigned; for example, the
                        // stock layout opens no header reader in this call.
                        if (dt_righe != null)
                        {
                            dt_righe.Close();
                        }
                        if (dt_testata != null)
                        {
                            dt_testata.Close();
                        }
                        if (dt_lotti != null)
                        {
                            dt_lotti.Close();
                        }
                        // After this the returned writer cannot be written to; the caller can only
                        // use the finished file on disk.
                        myFile.Close();



                    }
                }
            }

            catch (Exception ex)
            {
                // Any failure, including one raised inside the finally block, ends here without
                // being reported.
                string m;
                m = ex.Message;
            }



            // Returns the closed writer, or null if the file was never created.
            return myFile;





        }













    }



}
