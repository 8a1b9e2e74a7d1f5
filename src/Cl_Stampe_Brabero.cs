/*
 * Builds text command files for a label printer, made of a "!" header line, TEXT and BOX lines and
 * PRINT, and writes them to stampadoc.txt under Cl_Applicazione.Path_Dcim, overwriting the file
 * each time. The shared writer myFile and the vertical position offset are fields, so every method
 * that writes also moves offset down the label. The pricing helpers take a row from a
 * SqliteDataReader and turn price, percentage discounts and quantities into a rounded net amount.
 * Calcola_ImponibiliIva adds those amounts into list_imponibili, one entry per VAT rate. The
 * cash-deposit printout reads the totmonete table and prints the counts along with their total.
 */
using Android.App;
using Android.Content;
using Android.OS;
using System.IO;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using System;
using System.Text;
using System.Net.NetworkInformation;
using Mono.Data.Sqlite;
using System.Collections.Generic;
using Android.Views.InputMethods;
using IxteNia.GestioneApplicazione;
using IxteNia.DefinizioneTipi;

namespace IxteNia
{
    public partial class Cl_Stampe_Brabero :IDisposable
    {
        StringBuilder mystring;
        StreamWriter myFile;
        TRecord_Intestazione Intestazione = new TRecord_Intestazione ();
        bool stampaDicituraUmbro;
        string siva1 = "";
        string siva2 = "";
        /// <summary>
        /// offset is the y coordinate of the next TEXT line, and irighe counts the rows printed on
        /// the current page; the page-break checks compare irighe against a limit.
        /// </summary>
        int offset, irighe;
        double totqta, Totcosto;
        double totvalore;
        int pagine;
        bool stampacalce;
        double valoreomaggio;
        double Totscoiva1Prom1;
        double Totscoiva1Age;
        double Totscoiva2Prom1;
        double Totscoiva2Age;
        double incassodocumento;
        double saldocliente;
        decimal totcollipiede;
        double ivaomaggio;
        double incassosospesi;
        string despag;
        string nomelogo="";
        string listadescrizioni = "";
        string starga;
        double totcaricato;
        string scausale;
        double GiacInizXE, GiacVenXE;
        SqliteDataReader dt_testata, dt_righe, dt_lotti;
        string Prefisso="";
        /// <summary>
        /// Applies the four discounts one after another, each to the price left by the one before.
        /// Price 100 with discounts 10 and 5 gives 90, then 85.5.
        /// </summary>
        double f_imp( SqliteDataReader dt)
        {
            double impo = Convert.ToDouble(dt["PREZZO_UNITARIO_ORDINE"].ToString());
            impo = impo - (impo * Convert.ToDouble(dt["SCONTOP1_ORDINE"].ToString()) / 100);
            impo = impo - (impo * Convert.ToDouble(dt["SCONTOP2_ORDINE"].ToString()) / 100);
            impo = impo - (impo * Convert.ToDouble(dt["SCONTOP3_ORDINE"].ToString()) / 100);
            impo = impo - (impo * Convert.ToDouble(dt["SCONTOP4_ORDINE"].ToString()) / 100);
            // Rounds to 3 decimals only when the company name contains the given text and the app
            // uses 3 decimals. In every other case Decimal.Round to 2 places applies, which rounds
            // half to even, so 2.345 becomes 2.34.
            if (Cl_Applicazione.Societa.ToUpper().IndexOf("RUGIADA")>=0 && Cl_Applicazione.Decimali == 3)
            {
                impo = Math.Round(impo,3);
            }
            else
            {
                impo = Convert.ToDouble(Decimal.Round(Convert.ToDecimal(impo), 2));
            }
                return impo;
        }
        /// <summary>
        /// Default row limit for one page, for callers of the page-break checks.
        /// </summary>
        private int irighemax = 21;
         string siban = "";
        private string sclientePCX = "";
        /// <summary>
        /// Loads configuration before any printing starts; mystring is the only buffer created
        /// here.
        /// </summary>
        public Cl_Stampe_Brabero()
        {
            Utils.LoadConfig();
            mystring = new StringBuilder();
        }

        List<TableItem_Imponibili_Iva> list_imponibili= new List<TableItem_Imponibili_Iva>();
        public void Dispose()
        {
            mystring = null;
        }
        /// <summary>
        /// When the row count passes imax, the page is sent with PRINT before the footer and the
        /// next page's header are written. The footer is called with false as its second argument,
        /// even if the stampacalce parameter is true. Rows then restart at y 30 with a count of
        /// zero.
        /// </summary>
        private void f_verifica_saltoPaginaDocumento(int imax,int quale_stampa, SqliteDataReader dataset, bool valorizzato, bool stampacalce, string sPrefissoCorr)
        {
            if (irighe > imax)
            {
                myFile.WriteLine("PRINT");
                StampacalceDocumento(quale_stampa, false, dataset, valorizzato);
                StampaTestataDocumento(quale_stampa, valorizzato, sPrefissoCorr);
                offset = 30;
                irighe = 0;
            }
        }
        /// <summary>
        /// Same page-break sequence as the document version, for the XE printouts.
        /// </summary>
        private void f_verifica_saltoPaginaXE(int imax, int quale_stampa)
        {
            if (irighe > imax)
            {
                myFile.WriteLine("PRINT");
                StampacalceXE(quale_stampa, false);
                StampaTestataXE(quale_stampa );
                offset = 30;
                irighe = 0;
            }
        }

        /// <summary>
        /// Unlike f_imp, only the first discount is applied on its own; discounts 2 to 4 are added
        /// together and applied once. Price 100 with discounts 10, then 5+5+0, gives 90 and then
        /// 81, where cascading would give 81.225.
        /// </summary>
        public static double F_calcola_Imp(SqliteDataReader dt, ref double rivalsa, int quale_stampa)
        {
            double impo = Convert.ToDouble(dt["PREZZO_UNITARIO_ORDINE"].ToString());
            impo = impo - (impo * Convert.ToDouble(dt["SCONTOP1_ORDINE"].ToString()) / 100);
            double sconto = Convert.ToDouble(dt["SCONTOP2_ORDINE"].ToString()) +
                Convert.ToDouble(dt["SCONTOP3_ORDINE"].ToString()) +
                Convert.ToDouble(dt["SCONTOP4_ORDINE"].ToString());

            impo = impo - (impo * sconto / 100);

            // Reset first so the caller's ref variable never keeps a value from an earlier row.
            rivalsa = 0;
            if (Cl_Applicazione.Interfaccia_Maestrale == true && Cl_Applicazione.Interfaccia_Maestrale == true)
            {
                // With the interface flag set, print types 1012 to 1014 charge only the paid
                // quantity (quantity minus free quantity), and no rivalsa is computed for them.
                if (quale_stampa == 1013 || quale_stampa == 1014 || quale_stampa == 1012)
                {
                    impo = impo * (Convert.ToDouble(dt["quantita_ordine"].ToString()) - Convert.ToDouble(dt["quantita_omaggio_ordine"].ToString()));

                }
                else
                {
                    impo = impo * Convert.ToDouble(dt["quantita_ordine"].ToString());
                    if (Convert.ToDouble(dt["quantita_omaggio_ordine"].ToString()) != 0 && Cl_Applicazione.RivalsaOmaggi == true)
                    {
                        // Rivalsa is the VAT on the free goods: 2 free pieces at price 10 with 22%
                        // VAT give 2 × 10 × 22 / 100 = 4.4.
                        rivalsa = Convert.ToDouble(dt["quantita_omaggio_ordine"].ToString()) * (Convert.ToDouble(dt["PREZZO_UNITARIO_ORDINE"].ToString()) * Convert.ToDouble(dt["IVA"].ToString())) / 100;

                    }

                }
            }
            else
            {
                impo = impo * Convert.ToDouble(dt["quantita_ordine"].ToString());
                if (Convert.ToDouble(dt["quantita_omaggio_ordine"].ToString()) != 0 && Cl_Applicazione.RivalsaOmaggi == true)
                {
                    rivalsa = Convert.ToDouble(dt["quantita_omaggio_ordine"].ToString()) * (Convert.ToDouble(dt["PREZZO_UNITARIO_ORDINE"].ToString()) * Convert.ToDouble(dt["IVA"].ToString())) / 100;

                }

            }
            // Rounds half away from zero, so 2.345 becomes 2.35 here but 2.34 in f_imp.
            impo = Convert.ToDouble(Decimal.Round(Convert.ToDecimal(impo), 2, MidpointRounding.AwayFromZero));
            return impo;
        }
        private string IntestazioneFiliale1="";
        private string IntestazioneFiliale2="";
        /// <summary>
        /// Returns the face value for the listed banknote codes and 1 for any other code. So a "50"
        /// row with valore 3 counts as 150, while any other row's valore is taken as an amount
        /// already in euro.
        /// </summary>
        private double f_valcoeff(string stipo)
        {
            if (stipo == "500" || stipo == "200" || stipo == "100" || stipo == "50" || stipo == "20" || stipo == "10" || stipo == "5")
            {
                return Convert.ToDouble(stipo);
            }
            else
                return 1;
        }
        /// <summary>
        /// Totals the net amount by VAT rate, matching on the row's IVA percentage, and stops at
        /// the first matching entry.
        /// </summary>
        public void Calcola_ImponibiliIva(SqliteDataReader dt,int quale_stampa)
        {
            double rivalsa = 0;
            bool trovato = false;
            double impo = 0;
            impo = F_calcola_Imp(dt, ref rivalsa, quale_stampa);

            trovato = false;
            for (int i = 0; i <= list_imponibili.Count - 1; i++)
            {
                if (list_imponibili[i].PercIva == Convert.ToDouble(dt["IVA"].ToString()))
                {
                    list_imponibili[i].Imponibile = list_imponibili[i].Imponibile + impo;
                    // VAT is worked out again from the running taxable total instead of adding
                    // each line's VAT: two lines of 10 at 22% give a taxable amount of 20 and VAT
                    // of 4.4.
                    list_imponibili[i].Iva = list_imponibili[i].Imponibile * list_imponibili[i].PercIva / 100;
                    list_imponibili[i].Rivalsaiva = list_imponibili[i].Rivalsaiva + rivalsa;
                    trovato = true;
                    break;
                }

            }
            if (trovato == false)
            {
                list_imponibili.Add(new TableItem_Imponibili_Iva() {
                    PercIva = Convert.ToDouble(dt["IVA"].ToString()),
                    Imponibile = impo,
                    Iva = impo * Convert.ToDouble(dt["IVA"].ToString()) / 100,
                    Rivalsaiva = rivalsa });
            }
        }
        private string scodicepartite="";
        private string sSignCustomer="";

       
        /// <summary>
        /// Prints the deposit summary as two labels: the first holds the date, the agent and one
        /// line per totmonete row, the second holds the total and two dashed lines. Printer 1 gets
        /// a wider box and longer lines.
        /// </summary>
        public StreamWriter StampacalceVersamento(int qualestampante)
        {
            try
            {
                myFile = new StreamWriter(Path.Combine(Cl_Applicazione.Path_Dcim, "stampadoc.txt"), false, Encoding.ASCII);
                try
                {
                    offset = 13;
                    if (qualestampante == 1)
                    {
                        myFile.WriteLine("! 40 200 200 460 1");
                        myFile.WriteLine("BOX 0 10 750 450 5");
                    }
                    else
                    {
                        myFile.WriteLine("! 0 200 200 225 1");
                        myFile.WriteLine("BOX 0 10 550 215 5");
                    }
                    offset = 23;
                    myFile.WriteLine("TEXT 0 3 100 " + offset.ToString().Trim() + @" Versamenti del : " + DateTime.Today.ToString("dd/MM/yy"));
                    offset = offset + 30;
                    myFile.WriteLine("TEXT 0 3 100 " + offset.ToString().Trim() + @" Agente " + Cl_Applicazione.Codice_terminale + " " + Cl_Applicazione.Nomeagente);
                    offset = offset + 24;
                    myFile.WriteLine("TEXT 5 0 100 " + offset.ToString() + "Banconota   ");
                    myFile.WriteLine("TEXT 5 0 320 " + offset.ToString() + "N. pezzi");
                    double monexx = 0;
                    offset = offset + 20;
                    MyDatabase.mycommand.CommandText = "SELECT * from totmonete ";

                    SqliteDataReader mydatasetx = MyDatabase.mycommand.ExecuteReader();
                    while (mydatasetx.Read())
                    {
                        try
                        {

                            // Every row moves offset down and prints its code, even if the row
                            // later fails and its amount is skipped.
                            offset = offset + 30;
                            myFile.WriteLine("TEXT 0 3 100 " + offset.ToString().Trim() + @" " + mydatasetx["tipo"].ToString());
                            double vv = f_valcoeff(mydatasetx["tipo"].ToString());


                            // Zero or negative counts are not printed, but they are still added to
                            // the total.
                            if (Convert.ToDouble(mydatasetx["valore"].ToString()) > 0)
                            {
                                if (vv == 1)
                                {
                                    // Codes that are not banknotes show two decimals because their
                                    // value is an amount; banknote counts show none.
                                    myFile.WriteLine("TEXT 0 3 250 " + offset.ToString().Trim() + @" " + String.Format("{0:f2}", mydatasetx["valore"]).PadLeft(9, ' '));
                                }
                                else
                                {
                                    myFile.WriteLine("TEXT 0 3 250 " + offset.ToString().Trim() + @" " + String.Format("{0:f0}", mydatasetx["valore"]).PadLeft(9, ' '));

                                }
                            }
                            // A row with a value that cannot be parsed throws here, and the catch
                            // below skips the row without ending the loop.
                            monexx = monexx + (vv * Convert.ToDouble(mydatasetx["valore"].ToString()));


                        }
                        catch
                        {

                        }
                    }
                    mydatasetx.Close();
                    mydatasetx.Dispose();
                    offset = offset + 22;
                    offset = offset + 8;
                    offset = offset + 22;

                    offset = offset + 22;

                    offset = offset + 22;

                    offset = offset + 22;

                    offset = offset + 22;

                    offset = offset + 22;

                    offset = offset + 22;

                    // Ends the first label; the total is printed on a new, shorter label.
                    myFile.WriteLine("PRINT");
                    offset = 0;
                    myFile.WriteLine("! 40 200 200 180 1");


                    myFile.WriteLine("BOX 0 25 750 85 2");
                    offset = 40;

                    myFile.WriteLine("TEXT 0 3 10 " + offset.ToString().Trim() + @"  TOTALE VERSATO " + String.Format("{0:f2}", monexx) + " Euro");
                    offset = offset + 28;
                    offset = offset + 26;
                    offset = offset + 3;
                    if (qualestampante == 1)
                        myFile.WriteLine("TEXT 0 3 10 100 ---------------------------------------------");
                    else
                        myFile.WriteLine("TEXT 0 3 10 100 -----------------------------------");
                    offset = offset + 24;
                    if (qualestampante == 1)
                        myFile.WriteLine("TEXT 0 3 10 110 ---------------------------------------------");
                    else
                        myFile.WriteLine("TEXT 0 3 10 110 -----------------------------------");
                    myFile.WriteLine("PRINT");
                    myFile.WriteLine("! 0 200 200 40 1");
                }
                catch (Exception err)
                {
                    // Printing errors are kept only in a local variable; the finally block still
                    // sends PRINT and closes the file.
                    string mm = err.Message;
                }
            }
            finally
            {
                try
                {
                    myFile.WriteLine("PRINT");
                    if (myFile != null)
                    {
                        myFile.Close();
                    }
                }
                catch
                {

                }
            }
            // What gets printed is in the file; the returned writer was already closed in the
            // finally block.
            return myFile;
        }

        private string listaterapie="";
        // STAMPA DOCUMENTO PROVA
        public StreamWriter Stampa_DocProva()
        {
            // Writes a fixed test label: two headers, a graphic line and PRINT. Each of these
            // lines ends with an extra carriage return before the writer's newline.
            myFile = new StreamWriter(Path.Combine(Cl_Applicazione.Path_Dcim, "stampadoc.txt"), false, Encoding.ASCII);

            myFile.WriteLine("! 0 200 200 210 1 " + Convert.ToChar(13).ToString());
            myFile.WriteLine("! 0 200 200 210 1 " + Convert.ToChar(13).ToString());
            myFile.WriteLine("EG 4 32 90 45 F0F0F0F0F0F0F0F00F0F0F0F0F0F0F0FF0F0F0F0F0F0F0F00F0F0F0F0F0F0F0FF0F0F0F0F0F0F0F00F0F0F0F0F0F0F0FF0F0F0F0F0F0F0F00F0F0F0F0F0F0F0FF0F0F0F0F0F0F0F00F0F0F0F0F0F0F0FF0F0F0F0F0F0F0F00F0F0F0F0F0F0F0FF0F0F0F0F0F0F0F00F0F0F0F0F0F0F0FF0F0F0F0F0F0F0F00F0F0F0F0F0F0F0F" + Convert.ToChar(13).ToString());
            myFile.WriteLine("PRINT" + Convert.ToChar(13).ToString());
            return myFile;
        }


    }

}
