/*
 * Writes the text commands for a printed load or unload document to myFile, as blocks that each
 * open with a "!" header line and close with PRINT. StampaTestataXE prints the logo, an optional
 * company block, a framed title box and column headings picked by qualestampa. It ends by opening
 * a tall framed block with no PRINT, so the rows written after it land inside that block.
 * StampacalceXE then writes the totals footer and closes it with its own PRINT. Both methods move
 * the shared offset field to place each line vertically.
 */
using System;

using IxteNia.GestioneApplicazione;

using Mono.Data.Sqlite;

using Android.Text.Format;

namespace IxteNia
{
    public partial class Cl_Stampe_Brabero : IDisposable
    {
        /// <summary>
        /// Returns sret cut to at most ilen characters and leaves shorter strings unchanged, so
        /// ("ABCDEF", 4) gives "ABCD". A null sret throws when Length is read.
        /// </summary>
        string f_30(string sret, int ilen)
        {
            string f_30 = sret;
            if (f_30.Length > ilen)
                f_30 = f_30.Substring(0, ilen);
            return f_30;
        }

        /// <summary>
        /// Writes the heading blocks. qualestampa 1000 selects the unload columns, 1003 the load
        /// columns, and any other value the quantity, piece and value columns.
        /// </summary>
        void StampaTestataXE(int qualestampa)
        {
            // Used as the first field of every header line this method writes.
            int righemax = 40;
            myFile.WriteLine("! " + righemax + " 200 200 150 1");
            myFile.WriteLine("PCX 0 0 !<LOGO.PCX");
            myFile.WriteLine("PRINT");
            // Starts the company lines at y 10, each one 22 below the last, so the six lines fall
            // at 10, 32, 54, 76, 98 and 120.
            offset = 10;

            if (Cl_Applicazione.Brabero)
            {
                myFile.WriteLine("! " + righemax + " 200 200 150 1");
                myFile.WriteLine("TEXT 5 0 250 " + offset + " " + Intestazione.Nome);
                offset += 22;
                myFile.WriteLine("TEXT 5 0 250 " + offset + " " + Intestazione.Nome2);
                offset += 22;
                myFile.WriteLine("TEXT 5 0 250 " + offset + " " + Intestazione.Indirizzo);
                offset += 22;
                myFile.WriteLine("TEXT 5 0 250 " + offset + " " + Intestazione.Localita);
                offset += 22;
                myFile.WriteLine("TEXT 5 0 250 " + offset + " " + Intestazione.Cap + " " + Intestazione.Provincia);
                offset += 22;
                myFile.WriteLine("TEXT 5 0 250 " + offset + " P.I." + Intestazione.Piva);
                myFile.WriteLine("PRINT");
            }

            // The new block has its own coordinates, so the vertical position starts again at 20.
            offset = 20;
            myFile.WriteLine("! " + righemax + " 200 200 150 1");
            // The box runs from y 10 to 105 and frames the three text lines at 20, 45 and 70.
            myFile.WriteLine("BOX 0 " + (offset - 10) + " 750 105 2");
            myFile.WriteLine("TEXT 5 0 10 " + offset + " " + listadescrizioni);

            offset += 25;
            myFile.WriteLine("TEXT 5 0 10 " + offset + " Term:  " + Cl_Applicazione.Codice_terminale + " " + Cl_Applicazione.Nomeagente + "  Targa: " + starga);       // term  targa...

            offset += 25;
            myFile.WriteLine("TEXT 5 0 10 " + offset + "                 SISTEMA DI TENTATA VENDITA");
            offset += 30;
            // offset is 100 here (20+25+25+30), so the heading box spans y 100 to 140 and the
            // headings print at 110.
            myFile.WriteLine("BOX 0 " + offset + " 750  " + (offset + 40) + " 2");
            offset += 10;
            myFile.WriteLine("TEXT 5 0 5 " + offset + " Articolo");             // descrizione prodotto

            if (qualestampa == 1000)
            {   // scarico su centrale
                // With VELLAVIA only the initial stock, sold and final stock columns are printed,
                // and they keep the positions used in the full layout.
                if (Cl_Applicazione.VELLAVIA)
                {
                    myFile.WriteLine("TEXT 5 0 430 " + offset + " G.Iniz");
                    myFile.WriteLine("TEXT 5 0 570 " + offset + " Ven.");
                    myFile.WriteLine("TEXT 5 0 660 " + offset + " G.Fin.");
                }
                else
                {
                    myFile.WriteLine("TEXT 5 0 250 " + offset + " G.Iniz");
                    myFile.WriteLine("TEXT 5 0 365 " + offset + " Car.");
                    myFile.WriteLine("TEXT 5 0 430 " + offset + " Res. a M.");
                    myFile.WriteLine("TEXT 5 0 570 " + offset + " Ven.");
                    myFile.WriteLine("TEXT 5 0 660 " + offset + " G.Fin.");
                }

            }
            else if (qualestampa == 1003)
            {   // carico su mezzo

                // The loaded column is added only for TELDAZA when VELLAVIA is off.
                if (Cl_Applicazione.TELDAZA && !Cl_Applicazione.VELLAVIA)
                {
                    // COL CARICO TELDAZA STAMPA CARICATO
                    myFile.WriteLine("TEXT 5 0 450 " + offset + " Car.");           // caricato
                }

                myFile.WriteLine("TEXT 5 0 560 " + offset + " Giac.");          // giacenza
                if (!Cl_Applicazione.VELLAVIA)
                {
                    myFile.WriteLine("TEXT 5 0 695 " + offset + " U.M.");           // um
                }

            }
            else
            {
                myFile.WriteLine("TEXT 5 0 470 " + offset + " Q.ta.");             // q.ta se carico o scarico
                myFile.WriteLine("TEXT 5 0 540 " + offset + " PZ");            // pz 
                myFile.WriteLine("TEXT 5 0 600 " + offset + " Valore");            // valore
                myFile.WriteLine("TEXT 5 0 695 " + offset + " U.M.");             // um
            }

            // Closes the heading block. The next header opens a 1150-high block framed by a box,
            // with no PRINT, and rows start at offset 40.
            myFile.WriteLine("PRINT");
            offset = 40;
            myFile.WriteLine("! " + righemax + " 200 200 1150 1");
            myFile.WriteLine("BOX 0 0  750 1145 2");
        }

        /// <summary>
        /// Writes the footer block. When stampacalce is false the totals line is left out, and only
        /// the frame, the VELLAVIA branch lines and the dashed line are printed.
        /// </summary>
        void StampacalceXE(int qualestampa, bool stampacalce)
        {
            offset = 20;

            offset = 20;
            myFile.WriteLine("! 40 200 200 200 1"); // piccone verticale
            myFile.WriteLine("LINE 0 5 750 5 2");
            myFile.WriteLine("BOX 0 10 750 100 2");
            // The branch lines print at y 20, 42 and 64, and offset then reaches 116. The totals
            // line therefore sits below the 10–100 box, while without VELLAVIA it sits at 20.
            if (Cl_Applicazione.VELLAVIA)
            {
                myFile.WriteLine("TEXT 5 0 25 " + offset.ToString().Trim() + " Consegna da dipendenza /Filiale di:");
                offset = offset + 22;
                myFile.WriteLine("TEXT 5 0 25 " + offset.ToString().Trim() + " " + IntestazioneFiliale1);
                offset = offset + 22;
                myFile.WriteLine("TEXT 5 0 25 " + offset.ToString().Trim() + " " + IntestazioneFiliale2);
                offset = offset + 26;
                offset = offset + 26;
            }

            if (stampacalce)
            {
                if (Cl_Applicazione.TELDAZA)
                {
                    string sSC = "";
                    string sUM = "SC";

                    // For Maestrale the unit becomes PZ and the colli count is appended. On a
                    // load, totcaricato takes the totqta value, so the Caricato and Colli figures
                    // print equal.
                    if (Cl_Applicazione.Interfaccia_Maestrale)
                    {
                        sUM = "PZ";
                        sSC = " Colli " + totcollipiede.ToString() + " ";

                        if (qualestampa == 1003)
                        {
                            totcaricato = totqta;       // TT7926 correetto a carico non usa il campo originale ma il totcaricato
                        }

                    }

                    // With InterfacciaM2 the TELDAZA totals line is not printed at all.
                    if (!Cl_Applicazione.InterfacciaM2)
                    {
                        if (qualestampa == 1003)
                        {
                            if (Cl_Applicazione.VELLAVIA)
                            {
                                // {0:f0} rounds to a whole number and PadLeft right-aligns it in 5
                                // characters, so 12.6 prints as "   13".
                                myFile.WriteLine("TEXT 5 0 11 " + offset + "   Firma conducente                          Totale Giac. : " + string.Format("{0:f0}", totqta).PadLeft(5, ' '));
                            }
                            else
                            {
                                myFile.WriteLine("TEXT 5 0 11 " + offset + "                    Caricato:   " + string.Format("{0:f0}", totcaricato).PadLeft(5, ' ') + " " + sUM + " " + sSC + "   Valore:" + string.Format("{0:f2}", totvalore).PadLeft(8, ' ') + "   Colli: " + string.Format("{0:f0}", totqta).PadLeft(5, ' '));
                            }

                        }
                        else
                        {
                            if (Cl_Applicazione.VELLAVIA)
                            {
                                // The VELLAVIA unload footer shows initial, sold and final stock,
                                // taking the final figure from totqta.
                                myFile.WriteLine("TEXT 5 0 11 " + offset + "   Firma conducente       G. Iniz:" + string.Format("{0:f0}", GiacInizXE).PadLeft(5, ' ') + "     Vend: " + string.Format("{0:f0}", GiacVenXE).PadLeft(5, ' ') + "   G. Fin.: " + string.Format("{0:f0}", totqta).PadLeft(5, ' '));
                            }
                            else
                            {
                                myFile.WriteLine("TEXT 5 0 11 " + offset + "                    Totale :   " + string.Format("{0:f0}", totqta).PadLeft(5, ' ') + " " + sUM + " " + sSC + "    Valore:" + string.Format("{0:f2}", totvalore).PadLeft(8, ' '));
                            }

                        }


                    }

                }
                else
                {
                    // Outside TELDAZA the quantity keeps two decimals in a 6-character field, with
                    // the unit fixed as CR.
                    myFile.WriteLine("TEXT 5 0 11 " + offset + "                    Totale  QTA:   " + string.Format("{0:f2}", totqta).PadLeft(6, ' ') + " CR     Valore:" + string.Format("{0:f2}", totvalore).PadLeft(8, ' '));
                }


            }

            offset += 26;
            offset += 8;
            // Prints at the fixed y 140 whatever offset holds.
            myFile.WriteLine("TEXT 0 3 10 140 ----------------------------------------------");

            offset += 24;

            myFile.WriteLine("PRINT");
        }

        /// <summary>
        /// Builds the document number from the terminal code and snumerodoc. Terminal "05" with
        /// number "123" gives "05/123", or "123/05" under InterfacciaM2.
        /// </summary>
        string f_numerazione(string snumerodoc)
        {
            string sret = Cl_Applicazione.Codice_terminale + "/" + snumerodoc;
            if (Cl_Applicazione.InterfacciaM2)
            {
                sret = snumerodoc + "/" + Cl_Applicazione.Codice_terminale;
            }

            return sret;
        }
    }

}
