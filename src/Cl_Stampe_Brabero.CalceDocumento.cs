/*
 * Builds the printer command text for the closing part of a printed document and writes it line by
 * line to the shared writer myFile; each block starts with a "!" header line and is sent with a
 * PRINT line. StampacalceDocumento sums the VAT rows already collected in list_imponibili, prints
 * totals, payment and discounts according to the print code and application flags, then prints any
 * overdue items, the signature box, an optional signature image and an optional data-protection
 * notice. It depends on fields filled before it is called, such as totqta, incassodocumento,
 * scausale and despag, and it moves the shared offset field as the vertical position.
 * Stampa_IntestazioneFiliale prints a fixed header block. Recupera_Intestazione loads the header
 * fields, logo name and starga for the current terminal from the database, with application-wide
 * fallbacks.
 */
using System;
using System.Text;
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using System.IO;
using Mono.Data.Sqlite;
using ConvertFirma;
using IxteNia.GestioneApplicazione;

namespace IxteNia
{
    public partial class Cl_Stampe_Brabero : IDisposable
    {
        // codici stampa (quale_stampa) del DDT e del reso, come 1013 e 1010 in Cl_Stampe_Brabero.Documento.cs
        const int CONSTANT_StampaDDTigea = 1013;
        const int CONSTANT_StampaFatturaigea = 1010;
        #region Documento di trasporto
        /// <summary>
        /// Writes the footer for print code qualestampa. Nothing beyond the frame and signature box
        /// is printed unless stampacalce is true, and the valorizzato flag decides whether the
        /// priced lines appear on DDT and invoice codes. The finally block still closes the totals
        /// block and writes the signature box if the totals code throws. After that the exception
        /// propagates, and the signature image and notice are skipped.
        /// </summary>
        private void StampacalceDocumento(int qualestampa, bool stampacalce, Mono.Data.Sqlite.SqliteDataReader dataset, bool valorizzato)
        {

            int i = 0;
            double totimponibile = 0;   //Totale della colonna de l'imponibile
            double totiva = 0;
            double qta;

            // The piece count is taken from totqta and used only in the "Colli" field, unless the
            // totcollipiede override applies.
            qta = (double)totqta;
            // offset is the y coordinate of the next text row. Each printed row moves it down by a
            // fixed step, such as 27, 22 or 23.
            offset = 14;
            try
            {
                // The totals cover every VAT row in list_imponibili, but only the first three rows
                // are printed one by one further down.
                for (i = 0; i <= (list_imponibili.Count - 1); i++)
                {
                    totimponibile = totimponibile + list_imponibili[i].Imponibile;
                    totiva = totiva + list_imponibili[i].Iva;
                }
                // Caps the amount paid at the document total, comparing magnitudes. For example,
                // with an imponibile of 100 and VAT of 22 the total is 122, so a paid amount of
                // 150 becomes 122 and "Da pagare" later shows 0.00.
                if (Math.Abs(Convert.ToDecimal(incassodocumento)) > Math.Abs(Convert.ToDecimal(totimponibile + totiva)))
                {
                    incassodocumento = (totimponibile + totiva);
                }

                // Opens the totals block and draws its frame: a top line at y 5, side lines down
                // to 215, a divider at x 420 down to 135, and a bottom box from 135 to 215.
                myFile.WriteLine("! 40 200 200 225 1 " + Convert.ToChar(13));
                myFile.WriteLine("LINE 0 5 750 5 2 " + Convert.ToChar(13));
                myFile.WriteLine("LINE 0 5 0 215 2 " + Convert.ToChar(13));
                myFile.WriteLine("LINE 750 5 750 215 2 " + Convert.ToChar(13));
                myFile.WriteLine("LINE 420 5 420 135 2 " + Convert.ToChar(13));
                myFile.WriteLine("BOX 0 135 750 215 5 " + Convert.ToChar(13));

                // The payment description is cut to 20 characters so it fits on the "Pagam:" row.
                // A null value is left as it is.
                if (despag != null)
                {
                    if (despag.Length > 20)
                    {
                        despag = despag.Substring(0, 20);
                    }
                }
                if (stampacalce)
                {
                    if (Cl_Applicazione.InterfacciaM2 == false)
                    {
                        // Uses totcollipiede when the Maestrale interface is on and that value is
                        // positive; otherwise it uses qta. The value is formatted without decimals
                        // and padded to 5 characters.
                        myFile.WriteLine("TEXT 5 0 10 " + offset.ToString() + "%iva          Imp.               Iva                     Colli  : " + String.Format("{0:f0}", ((Cl_Applicazione.Interfaccia_Maestrale && totcollipiede > 0) ? totcollipiede : (decimal)qta)).PadLeft(5, ' ') + Convert.ToChar(13));
                    }
                    offset += 27;
                    // Codes 1013 and 1010 print VAT rows only when valorizzato is true. The other
                    // listed codes always print them.
                    if (qualestampa == 1012 || qualestampa == 1015 || ((qualestampa == CONSTANT_StampaDDTigea & valorizzato == true || qualestampa == CONSTANT_StampaFatturaigea) & valorizzato == true) || qualestampa == 1011 || qualestampa == 1016 || qualestampa == 600 || qualestampa == 1017)
                    {
                        if (list_imponibili.Count > 0)
                        {
                            // A VAT row is skipped when both its imponibile and its VAT percentage
                            // are zero.
                            if (list_imponibili[0].Imponibile != 0 || list_imponibili[0].PercIva != 0)
                            {
                                myFile.WriteLine("TEXT 0 3 0 " + offset.ToString() + "   " + list_imponibili[0].PercIva.ToString() + " " + String.Format("{0:f2}", list_imponibili[0].Imponibile).PadLeft(8, ' ') + " " + String.Format("{0:f2}", list_imponibili[0].Iva) + Convert.ToChar(13));
                            }
                        }
                    }

                    // For code 1013 the taxable total is hidden when Gestioneconsegnatari is on.
                    // When Briravan is on, code 1013 also needs valorizzato.
                    if (qualestampa == 1012 || qualestampa == 1015 || (qualestampa == CONSTANT_StampaDDTigea & Cl_Applicazione.Gestioneconsegnatari == false & (Cl_Applicazione.Briravan & valorizzato == true || Cl_Applicazione.Briravan == false)) || qualestampa == CONSTANT_StampaFatturaigea || qualestampa == 1011 || qualestampa == 1016 || qualestampa == 600 || qualestampa == 1017)
                    {
                        myFile.WriteLine("TEXT 0 3 10 " + offset.ToString() + "                           Tot. Imp.: " + String.Format("{0:f2}", totimponibile).PadLeft(8, ' ') + Convert.ToChar(13));
                    }
                    // Each left-hand VAT row shares its y position with a right-hand total, so the
                    // row pair is advanced together here.
                    offset += 22;

                    if (qualestampa == 1012 || qualestampa == 1015 || ((qualestampa == CONSTANT_StampaDDTigea & valorizzato == true || qualestampa == CONSTANT_StampaFatturaigea) & valorizzato == true) || qualestampa == 1011 || qualestampa == 1016 || qualestampa == 600 || qualestampa == 1017)
                    {
                        if (list_imponibili.Count > 1)
                        {
                            if (list_imponibili[1].Imponibile != 0 || list_imponibili[1].PercIva != 0)
                            {
                                myFile.WriteLine("TEXT 0 3 0 " + offset.ToString() + "   " + list_imponibili[1].PercIva.ToString() + " " + String.Format("{0:f2}", list_imponibili[1].Imponibile).PadLeft(8, ' ') + " " + String.Format("{0:f2}", list_imponibili[1].Iva) + Convert.ToChar(13));

                            }
                        }
                    }
                    // For codes 1013 and 1010 the VAT total is printed only when scausale is
                    // blank. Code 1013 also needs Gestioneconsegnatari to be off.
                    if (qualestampa == 1012 || qualestampa == 1015 || qualestampa == CONSTANT_StampaDDTigea && scausale.Trim() == "" & Cl_Applicazione.Gestioneconsegnatari == false || qualestampa == CONSTANT_StampaFatturaigea && scausale.Trim() == "" || qualestampa == 1011 || qualestampa == 1016 || qualestampa == 600 || qualestampa == 1017)
                    {
                        myFile.WriteLine("TEXT 0 3 10 " + offset.ToString() + "                           Tot. Iva : " + String.Format("{0:f2}", totiva).PadLeft(8, ' ') + Convert.ToChar(13));
                    }
                    offset += 22;
                    if (qualestampa == 1012 || qualestampa == 1015 || ((qualestampa == CONSTANT_StampaDDTigea & valorizzato == true || qualestampa == CONSTANT_StampaFatturaigea) & valorizzato == true) || qualestampa == 1011 || qualestampa == 1016 || qualestampa == 600 || qualestampa == 1017)
                    {
                        if (list_imponibili.Count > 2)
                        {
                            if (list_imponibili[2].Imponibile != 0 || list_imponibili[2].PercIva != 0)
                            {
                                myFile.WriteLine("TEXT 0 3 0 " + offset.ToString() + "   " + list_imponibili[2].PercIva.ToString() + " " + String.Format("{0:f2}", list_imponibili[2].Imponibile).PadLeft(8, ' ') + " " + String.Format("{0:f2}", list_imponibili[2].Iva) + Convert.ToChar(13));

                            }
                        }
                    }
                    if (qualestampa == 1012 || qualestampa == 1015 || qualestampa == CONSTANT_StampaDDTigea && scausale.Trim() == "" & Cl_Applicazione.Gestioneconsegnatari == false || qualestampa == CONSTANT_StampaFatturaigea && scausale.Trim() == "" || qualestampa == 1011 || qualestampa == 1016 || qualestampa == 600 || qualestampa == 1017)
                    {
                        // The document total is computed again from the two sums rather than
                        // stored. Its label has one extra space, so the padding is 7 instead of 8.
                        myFile.WriteLine("TEXT 0 3 10 " + offset.ToString() + "                           Tot. Doc :  " + String.Format("{0:f2}", (totiva + totimponibile)).PadLeft(7, ' ') + Convert.ToChar(13));
                    }
                    if (qualestampa == 1012 || qualestampa == 1015 || ((qualestampa == CONSTANT_StampaDDTigea & valorizzato == true || qualestampa == CONSTANT_StampaFatturaigea) & valorizzato == true) || qualestampa == 1011 || qualestampa == 1016 || qualestampa == 600 || qualestampa == 1017)
                    {
                        // Closes the VAT area with a horizontal rule at the current offset. The
                        // right-hand vertical line restarts 10 dots lower and runs down to 215.
                        myFile.WriteLine("LINE 0 " + offset.ToString() + " 420 " + offset.ToString() + " 2 " + Convert.ToChar(13));
                        myFile.WriteLine("LINE 420 " + (offset + 10).ToString() + " 420 215 2 " + Convert.ToChar(13));
                        // Codes 1017 and 600 get the rules but no IBAN, payment method or paid
                        // amount.
                        if (qualestampa != 1017 & qualestampa != 600)
                        {
                            myFile.WriteLine("TEXT 5 0 10 " + offset.ToString() + " IBAN: " + siban + Convert.ToChar(13));
                        }
                        offset += 23;

                        if (qualestampa != 1017 & qualestampa != 600)
                        {

                            myFile.WriteLine("TEXT 5 0 10 " + offset.ToString() + " Pagam: " + despag + Convert.ToChar(13));
                            // The paid amount, possibly capped above, goes on the same row as the
                            // payment method.
                            myFile.WriteLine("TEXT 0 3 10 " + offset.ToString() + "                           Pagato   :  " + String.Format("{0:f2}", incassodocumento).PadLeft(7, ' ') + Convert.ToChar(13));
                        }
                    }
                    // Prints a consignment note from scausale in the bottom box. For code 1013
                    // this needs the company name to contain the listed string or the REGGIANA
                    // flag. Code 1010 needs a non-empty scausale.
                    if ((Cl_Applicazione.Societa.ToUpper().IndexOf("MARCHI") >= 0 || Cl_Applicazione.REGGIANA) && qualestampa == CONSTANT_StampaDDTigea || (qualestampa == CONSTANT_StampaFatturaigea && scausale != ""))
                    {
                        string causa;
                        string mittente;
                        causa = "";
                        mittente = "";
                        // An unrecognised or blank scausale leaves both strings empty, so the two
                        // TEXT lines print nothing visible. CT05 sets only the first line.
                        if (scausale.Trim() != "")
                        {
                            if (scausale == "CT01")
                            {
                                causa = "   Merce  consegnata  x ordine/conto di:";
                                mittente = "   Vellavia spa - Empoli (FI)    ";
                            }
                            else if (scausale == "CT02")
                            {
                                causa = " TORTE E GELATI RESI ALLA DITTA SIPA SPA";
                                mittente = " VIA DELLA LIBERAZIONE 1 20098 SA   ";
                            }
                            else if (scausale == "CT05")
                            {
                                causa = "Merce consegnata per conto forno della rotonda ";
                            }
                        }

                        myFile.WriteLine("LINE 0 " + offset.ToString() + " 420 " + offset.ToString() + " 2 " + Convert.ToChar(13));
                        offset += 23;

                        // These two lines use fixed y positions 160 and 185, inside the box drawn
                        // from 135 to 215, and do not use offset.
                        myFile.WriteLine("TEXT 5 0 5 160 " + causa + Convert.ToChar(13));
                        myFile.WriteLine("TEXT 5 0 5 185 " + mittente + Convert.ToChar(13));

                    }
                    offset += 35;
                    if (Cl_Applicazione.InterfacciaM2 == false)
                    {
                        if (qualestampa == 1012 || qualestampa == 1015 || qualestampa == CONSTANT_StampaDDTigea && scausale.Trim() == "" || qualestampa == CONSTANT_StampaFatturaigea && scausale.Trim() == "" || qualestampa == 1011 || qualestampa == 1016 || qualestampa == 600 || qualestampa == 1017)
                        {
                            // The empty branch suppresses the discount line for an unpriced DDT
                            // (code 1013) when Gestioneconsegnatari is on.
                            if (qualestampa == CONSTANT_StampaDDTigea && valorizzato == false && Cl_Applicazione.Gestioneconsegnatari == true)
                            {
                            }
                            else
                            {
                                // The discount figure is the sum of the two promotion totals and
                                // the two agent totals.
                                myFile.WriteLine("TEXT 5 0 10 " + offset.ToString() + "Sconti:   " + String.Format("{0:f2}", (Totscoiva1Prom1 + Totscoiva2Prom1 + Totscoiva1Age + Totscoiva2Age)).PadLeft(9, ' '));
                            }
                        }
                    }

                    // Amount still due equals imponibile plus VAT minus the paid amount. For
                    // example, 122 - 100 prints 22.00 in the right column at x 420. Code 1017 is
                    // not listed here.
                    if (qualestampa == 1012 || qualestampa == 1015 || ((qualestampa == CONSTANT_StampaDDTigea & valorizzato == true || qualestampa == CONSTANT_StampaFatturaigea) && valorizzato == true && (scausale.Trim() == "" || (scausale.Trim() != "" && Cl_Applicazione.Briravan == false))) || qualestampa == 1011 || qualestampa == 1016 || qualestampa == 600)
                    {
                        myFile.WriteLine("TEXT 0 3 420 " + offset.ToString() + " Da pagare   :" + String.Format("{0:f2}", (totimponibile + totiva - incassodocumento)).PadLeft(7, ' ') + Convert.ToChar(13));
                    }
                    offset += 30;
                    if (qualestampa == 1012 || qualestampa == 1015 || qualestampa == CONSTANT_StampaDDTigea && scausale.Trim() == "" || qualestampa == CONSTANT_StampaFatturaigea && scausale.Trim() == "" || qualestampa == 1011 || qualestampa == 1016 || qualestampa == 600)
                    {
                        if (qualestampa == CONSTANT_StampaDDTigea && valorizzato == false && Cl_Applicazione.Gestioneconsegnatari == true)
                        {
                        }
                        else
                        {
                            // The outstanding-items label carries siva2, and the collected amount
                            // goes on the same row at x 120.
                            myFile.WriteLine("TEXT 5 0 10 " + offset.ToString() + "Incasso sospesi:  " + siva2.Trim() + Convert.ToChar(13));
                            myFile.WriteLine("TEXT 0 3 120 " + offset.ToString() + "     " + String.Format("{0:f2}", incassosospesi).PadLeft(9, ' ') + Convert.ToChar(13));
                        }
                    }

                }

            }
            finally
            {
                //arrivo alla fine
                myFile.WriteLine("PRINT" + Convert.ToChar(13));
                //Stampa riporto per DDT che vanno fatturati e per frattura immediata in caso di intermedio procede
                if (qualestampa == 1012 || qualestampa == CONSTANT_StampaDDTigea || qualestampa == 1014)
                {
                    // For codes 1012, 1013 and 1014 a separate block lists overdue items. It is
                    // used when the company name contains one of the listed strings or when
                    // Briravan is on.
                    if (Cl_Applicazione.Societa.ToUpper().IndexOf("ZALMETOR") >= 0 || Cl_Applicazione.Societa.ToUpper().IndexOf("RUGIADA") >= 0 || Cl_Applicazione.Briravan == true)
                    {
                        offset = 0;
                        string sf = "";
                        string sp = "";
                        string sa = "";
                        // Leggi_Scaduti fills the three text rows sf, sp and sa through ref
                        // parameters for the accounts in scodicepartite.
                        double totaleresiduo = MyDatabase.Leggi_Scaduti(scodicepartite, ref sf, ref sp, ref sa);

                        // This block is reset to offset 0 and framed by a box 140 dots high. It is
                        // sent with its own PRINT before the signature block.
                        myFile.WriteLine("! 40 200 200 170 1");
                        myFile.WriteLine("BOX 0 " + Convert.ToString(offset) + " 750 " + Convert.ToString(offset + 140) + " 2");
                        offset += 5;
                        // The column header is printed only when the first or second row has text.
                        // All three rows are always written, even when empty.
                        if ((sf.Trim().Length > 0) || (sp.Trim().Length > 0))
                        {
                            myFile.WriteLine("TEXT 5 0 5 " + offset.ToString().Trim() + "Sospesi-> Doc.       Scad.         Importo         Doc.       Scad.        Importo");
                        }
                        offset += 25;

                        myFile.WriteLine("TEXT 0 3 10 " + offset.ToString().Trim() + " " + sf.Trim());
                        offset += 30;
                        myFile.WriteLine("TEXT 0 3 10 " + offset.ToString().Trim() + " " + sp.Trim());
                        offset += 30;
                        myFile.WriteLine("TEXT 0 3 10 " + offset.ToString().Trim() + " " + sa.Trim());
                        myFile.WriteLine("PRINT" + Convert.ToChar(13));

                    }
                }
                // The signature block is a box 750 wide and 100 high, split into three cells by
                // vertical lines at x 215 and x 490.
                offset = 0;
                myFile.WriteLine("! 40 200 220 220 1 " + Convert.ToChar(13));
                myFile.WriteLine("BOX 0 0 750 100 2 " + Convert.ToChar(13));
                myFile.WriteLine("LINE 490 0 490 100 2 " + Convert.ToChar(13));
                myFile.WriteLine("LINE 215 0 215 100 2 " + Convert.ToChar(13));

                offset = (offset + 26 + 3);
                // The left cell shows the customer balance, or the total weight when
                // Gestioneconsegnatari is on.
                string slab = "Saldo cliente";
                if (Cl_Applicazione.Gestioneconsegnatari)
                {
                    slab = " Peso totale ";
                }
                if (stampacalce)
                {
                    //Firme e totali per fatture e DDT
                    if (qualestampa == 1012 || qualestampa == 1015 || qualestampa == CONSTANT_StampaDDTigea || qualestampa == CONSTANT_StampaFatturaigea || qualestampa == 1011 || qualestampa == 1016 || qualestampa == 600)
                    {

                        myFile.WriteLine("TEXT 5 0 5 5     " + slab + "             Firma conducente            Firma destinatario  "  + Convert.ToChar(13));

                        if ((qualestampa == CONSTANT_StampaDDTigea && scausale == "") || qualestampa != CONSTANT_StampaDDTigea)
                        {
                            // When Gestioneconsegnatari is on and the code is 1013, the cell shows
                            // Totcosto. Otherwise it shows saldocliente plus the amount still due,
                            // so a balance of 50 with 22 due prints 72.00. For code 1013, scausale
                            // must equal "" exactly, with no trimming.
                            myFile.WriteLine("TEXT 5 0 30 50 " + String.Format("{0:f2}", (Cl_Applicazione.Gestioneconsegnatari && qualestampa == CONSTANT_StampaDDTigea) ? Totcosto : saldocliente + (totimponibile + totiva - incassodocumento)).PadLeft(7, ' ') + Convert.ToChar(13));
                        }
                    }
                    else
                    {
                        // Print codes outside the listed set get only the two signature captions,
                        // without the left-cell label or value.
                        myFile.WriteLine("TEXT 5 0 5 5                                     Firma conducente               Firma destinatario  "  + Convert.ToChar(13));
                    }
                }
                else
                {
                    //Firme sugli imponibili 
                    myFile.WriteLine("TEXT 5 0 5 5                                     Firma conducente               Firma destinatario  "  + Convert.ToChar(13));
                }

                //Chiudo box delle firme
                myFile.WriteLine("TEXT 5 0 10 106 Contributo conai assolto       * Prezzo unit. iva esclusa "  + Convert.ToChar(13));
                // Legend for the row type letters used in the printed lines.
                myFile.WriteLine("TEXT 5 0 10 126 V=Vendita O=Omaggio R=Reso"  + Convert.ToChar(13));
                // No PRINT is written here, so the signature image below is drawn in the same
                // block as the signature box.
                myFile.WriteLine("TEXT 5 0 10 150 --------------------------------------------------- "  + Convert.ToChar(13));
            }

            //qui timbro e firma
            if (Cl_Applicazione.Richiedi_Firma && sclientePCX != "" && File.Exists(sclientePCX) )
            {
                
                // The converter scales the image to 320 x 120 and returns the raster bytes
                // together with the width and height it produced.
                ConvertFirma.ConvertToPcx ci = new ConvertFirma.ConvertToPcx();
                ci.scaledWidth = 320;
                ci.scaledHeight = 120;
                byte[] byteSendData_Questa;
                int Width;
                int Height;
                byteSendData_Questa = ci.Convert(sclientePCX, out  Width, out Height);
                Android.Graphics.Bitmap sourceBitmap = null;
                // Each raster row takes one byte per 8 pixels, rounded up. For example, a width of
                // 317 gives 40 bytes per row.
                int scaledByteWidth = (int)Math.Ceiling((decimal)Width / (decimal)8);

                sourceBitmap = Android.Graphics.Bitmap.CreateBitmap(scaledByteWidth * 8, Height, Android.Graphics.Bitmap.Config.Argb8888);

                int position = 0;
                
                // The graphics command takes the width in bytes, the height, then x 500 and y 5,
                // placing the image in the right-hand cell of the signature box.
                myFile.Write("EG " + scaledByteWidth.ToString() + " " + Height.ToString() + " " + 500.ToString() + " " + 5.ToString() + " ");

                for (; position < byteSendData_Questa.Length; position++)
                {
                    // Each byte is written as two uppercase hex digits with no separators.
                    myFile.Write(byteSendData_Questa[position].ToString("X2"));

                }

                
                myFile.WriteLine(Convert.ToChar(13));

                sourceBitmap.Dispose();
                sourceBitmap = null;
            }

            // This PRINT sends the signature block, including the image when one was written.
            myFile.WriteLine("PRINT " + Convert.ToChar(13));
            // The notice is printed as its own block only for codes 1012, 1015, 1013 and 1014, and
            // only when the company name contains the listed string. The unbraced if nests the
            // second test inside the first.
            if (qualestampa == 1012 || qualestampa == 1015 || qualestampa == CONSTANT_StampaDDTigea || qualestampa == 1014)
                if (Cl_Applicazione.Societa.ToUpper().IndexOf("LDG") >= 0)
                {
                    offset = 0;
                    myFile.WriteLine("! 40 200 220 220 1 " + Convert.ToChar(13));
                    myFile.WriteLine("TEXT 5 0 5 5 Ai sensi del Regolamento (UE) 2016/679 si precisa che le " + Convert.ToChar(13));
                    myFile.WriteLine("TEXT 5 0 10 25 informazioni sono raccolte e trattate secondo i dettami legislativi " + Convert.ToChar(13));
                    myFile.WriteLine("TEXT 5 0 5 50  attualmente vigenti. Tali dati sono gestiti secondo i criteri di " + Convert.ToChar(13));
                    myFile.WriteLine("TEXT 5 0 5 70  leicità, correttezza, integrità e utilizzati al solo fine e scopo " + Convert.ToChar(13));
                    myFile.WriteLine("TEXT 5 0 5 90  di erogare i servizi richiesti. " + Convert.ToChar(13));
                    myFile.WriteLine("TEXT 5 0 5 110  I dati saranno trattati e conservati per il tempo necessario allo " + Convert.ToChar(13));
                    myFile.WriteLine("TEXT 5 0 5 130  svolgimento del rapporto contrattuale secondo i termini previsti " + Convert.ToChar(13));
                    myFile.WriteLine("TEXT 5 0 5 150  dalle attuali normative. " + Convert.ToChar(13));
                    myFile.WriteLine("TEXT 5 0 10 150  " + Convert.ToChar(13));
                    myFile.WriteLine("TEXT 5 0 10 150  " + Convert.ToChar(13));

                    myFile.WriteLine("PRINT" + Convert.ToChar(13));
                }


        }
        /// <summary>
        /// Prints a fixed six-line header at x 250, with rows 22 dots apart, as its own block.
        /// </summary>
        void Stampa_IntestazioneFiliale()
        {
            myFile.WriteLine("! 40 200 200 150 1");
            myFile.WriteLine("TEXT 5 0 250 10  MARIO ESEMPIO");
            myFile.WriteLine("TEXT 5 0 250 32 CELLULARE  000 - 0000000");
            myFile.WriteLine("TEXT 5 0 250 54 VIA DELL'ESEMPIO 1");
            myFile.WriteLine("TEXT 5 0 250 76 ESEMPIOPOLI");
            myFile.WriteLine("TEXT 5 0 250 98 00000 XX");
            myFile.WriteLine("TEXT 5 0 250 120 P.I.00000000000");
            myFile.WriteLine("PRINT");
        }
        /// <summary>
        /// Looks up the branch header for the current terminal and returns the logo name.
        /// Intestazione, nomelogo and starga are updated as side effects. Only the first row
        /// returned is read.
        /// </summary>
        string Recupera_Intestazione()
        {
            // AGENTI is joined to SIAFIL on its FILIALE code and to TERMINALTENTATA on
            // SEZIONALE_FAT, and the rows are filtered by the terminal code.
            MyDatabase.mycommand.CommandText = " SELECT AGENTI.FILIALE , SIAFIL.* , TERMINALTENTATA.* FROM AGENTI INNER JOIN SIAFIL   on ( AGENTI.FILIALE=SIAFIL.CODICE) inner join TERMINALTENTATA on (TERMINALTENTATA.SEZIONALE_FAT= AGENTI.TERMINALE) WHERE AGENTI.TERMINALE = @terminale";
            // The shared command is cleared before binding, and again after the reader closes, so
            // no other query reuses the parameter.
            MyDatabase.mycommand.Parameters.Clear();
            MyDatabase.mycommand.Parameters.AddWithValue("@terminale", Convert.ToString(Cl_Applicazione.Codice_terminale) ?? "");
            string ritorno;
            SqliteDataReader reader = MyDatabase.mycommand.ExecuteReader();
            if (reader.Read())
            {
                ritorno = reader["FILIALE"].ToString();
                // Each DBNull column becomes an empty string. When no row matches, these fields
                // keep whatever values they had before.
                Intestazione.Nome = (reader["NOMECLIENTE"] == System.DBNull.Value ? "" : reader["NOMECLIENTE"].ToString());
                Intestazione.Nome2 = (reader["INDIRIZZOCLIENTE"] == System.DBNull.Value ? "" : reader["INDIRIZZOCLIENTE"].ToString());
                Intestazione.Indirizzo = (reader["INTESTAZIONE3"] == System.DBNull.Value ? "" : reader["INTESTAZIONE3"].ToString());
                Intestazione.Localita = (reader["INTESTAZIONE5"] == System.DBNull.Value ? "" : reader["INTESTAZIONE5"].ToString());
                Intestazione.Cap = (reader["INTESTAZIONE4"] == System.DBNull.Value ? "" : reader["INTESTAZIONE4"].ToString());
                Intestazione.Provincia = (reader["INTESTAZIONE6"] == System.DBNull.Value ? "" : reader["INTESTAZIONE6"].ToString());
                Intestazione.Piva = (reader["INTESTAZIONE7"] == System.DBNull.Value ? "" : reader["INTESTAZIONE7"].ToString());
                nomelogo = (reader["NOME_LOGO"] == System.DBNull.Value ? "" : reader["NOME_LOGO"].ToString());
                starga = (reader["password_inventario"] == System.DBNull.Value ? "" : reader["password_inventario"].ToString());

            }
            // The reader is closed before the shared command's parameters are cleared and the
            // command is used again.
            reader.Close();
            MyDatabase.mycommand.Parameters.Clear();
            // When the query gave no name, all seven header fields are copied from the
            // application-wide header, including any fields that the query did fill.
            if (Intestazione.Nome == "" || Intestazione.Nome == null)
            {

                Intestazione.Nome = Cl_Applicazione.Intestazione.Nome;
                Intestazione.Nome2 = Cl_Applicazione.Intestazione.Nome2;
                Intestazione.Localita = Cl_Applicazione.Intestazione.Localita;
                Intestazione.Indirizzo = Cl_Applicazione.Intestazione.Indirizzo;
                Intestazione.Cap = Cl_Applicazione.Intestazione.Cap;
                Intestazione.Provincia = Cl_Applicazione.Intestazione.Provincia;
                Intestazione.Piva = Cl_Applicazione.Intestazione.Piva;
            }
            if (nomelogo == "")
            {
                // LogoA is the default logo name when the database gives none.
                nomelogo = "LogoA";
            }
            return nomelogo;
        }

        #endregion
    }
}
