/*
 * Writes the header of a printed document as printer command text to the shared writer myFile,
 * drawing it in three blocks: an optional logo, a framed header with document and customer data,
 * and the frame of the item body. Each block starts with a "!" line and ends with PRINT, except
 * the body frame, which is left open for later writes. Customer and document data come from the
 * dt_testata row, and terminal, company and interface settings come from static Cl_Applicazione
 * flags. The shared fields offset and pagine carry row position and page count between calls.
 * f_LoadByte separately reads a whole file into a byte array.
 */
using System;
using System.IO;
using Mono.Data.Sqlite;
using IxteNia.GestioneApplicazione;

namespace IxteNia
{
    public partial class Cl_Stampe_Brabero : IDisposable
    {
        /// <summary>
        /// qualestampa picks the document layout, and valorizzato adds the price columns for two of
        /// those codes. sPrefissoCorr overrides the terminal code only when the SOFTEVOLUTION or
        /// Maestrale flags are set. On return, the body frame is still open, offset is 20 and
        /// pagine is one higher.
        /// </summary>
        private void StampaTestataDocumento(int qualestampa, bool valorizzato, string sPrefissoCorr)
        {
            int nr = 40;
            // Set to true only after the billing address block is printed, so the later offset
            // step can tell whether that block took its rows.
            bool bfatturaseparata;

            // The terminal code is resolved in layers, where each later matching rule overwrites
            // the earlier one: Codice_terminale, then Codicegente on desktop, then the prefix or
            // Codicegente for SOFTEVOLUTION or Maestrale, else the return-sequence value for code
            // 1010 under InterfacciaM2.
            string sCodiceTer;
            sCodiceTer = Cl_Applicazione.Codice_terminale;
            if (Cl_Applicazione.Watt_Desktop)
            {
                sCodiceTer = Cl_Applicazione.Codicegente;
            }

            if (Cl_Applicazione.SOFTEVOLUTION || Cl_Applicazione.Interfaccia_Maestrale)
            {
                // An empty prefix falls back to Codicegente, so passing "" keeps the agent code.
                sCodiceTer = (sPrefissoCorr != "" ? sPrefissoCorr : Cl_Applicazione.Codicegente);
            }
            else if (qualestampa == 1010 && Cl_Applicazione.InterfacciaM2)
            {
                sCodiceTer = Cl_Applicazione.Obj_vendita.Sezionale_ResoCliente;
            }


            // The logo block is skipped only when a signature is required and the code is 1012,
            // 1013 or 1014. The inner Richiedi_Firma test repeats the outer negation, so the
            // condition reduces to that.
            if (!Cl_Applicazione.Richiedi_Firma || ((Cl_Applicazione.Richiedi_Firma && qualestampa != 1012 && qualestampa != 1013 && qualestampa != 1014)))
            {
                // Every command line gets an explicit carriage return (char 13) before the newline
                // that WriteLine adds.
                myFile.WriteLine("! 40 200 200 150 1 " + Convert.ToChar(13));
                myFile.WriteLine("PCX 0 0 !<LOGO.PCX " + Convert.ToChar(13));
                myFile.WriteLine("PRINT" + Convert.ToChar(13));
            }
            offset = 10; // partenza con stampe Dpl30

            // The fourth header value changes per block (150, 300, 680) and follows the height of
            // what the block draws. For example, this block draws boxes down to y=300.
            myFile.WriteLine("! 40 200 200 300 1 " + Convert.ToChar(13));
            // Frame of the header: the vertical line at x=250 splits the document side from the
            // customer side, and the line at y=125 splits the upper half from the lower half.
            myFile.WriteLine("BOX 0 0 750 260 2 " + Convert.ToChar(13));
            myFile.WriteLine("LINE 250 0 250 260 2 " + Convert.ToChar(13));
            myFile.WriteLine("LINE 0 125 750 125 2 " + Convert.ToChar(13));

            // Priced layout with columns for code, description, unit, quantity, price, discount,
            // amount and VAT. This condition must stay identical to the one that draws the body
            // dividers, or the column lines will not meet these header boxes.
            if (qualestampa == 1012 || qualestampa == 1015 ||
                    ((qualestampa == 1013 || qualestampa == 1010) && valorizzato == true) || qualestampa == 1011 || qualestampa == 600 || qualestampa == 1016)
            {
                myFile.WriteLine("BOX 0 260 750 300 2 " + Convert.ToChar(13));

                myFile.WriteLine("BOX 0 260 25 300 1 " + Convert.ToChar(13));
                myFile.WriteLine("BOX 25 260 100 300 1 " + Convert.ToChar(13));
                myFile.WriteLine("BOX 100 260 400 300 1 " + Convert.ToChar(13));
                myFile.WriteLine("BOX 400 260 440 300 1 " + Convert.ToChar(13));
                myFile.WriteLine("BOX 440 260 490 300 1 " + Convert.ToChar(13));
                myFile.WriteLine("BOX 490 260 560 300 1 " + Convert.ToChar(13));
                myFile.WriteLine("BOX 560 260 619 300 1 " + Convert.ToChar(13));
                myFile.WriteLine("BOX 619 260 708 300 1 " + Convert.ToChar(13));
                myFile.WriteLine("BOX 708 260 750 300 1 " + Convert.ToChar(13));
                myFile.WriteLine("TEXT 5 0 35 265 Cod. " + Convert.ToChar(13));
                myFile.WriteLine("TEXT 5 0 105 265 Descrizione " + Convert.ToChar(13));
                myFile.WriteLine("TEXT 5 0 402 265 Um " + Convert.ToChar(13));
                // When the company name contains this substring in any case, three labels move a
                // few dots. The matching body dividers move in the same way further down.
                if (Cl_Applicazione.Societa.ToUpper().IndexOf("RUGIADA") >= 0)
                { myFile.WriteLine("TEXT 5 0 435 265 Qta " + Convert.ToChar(13)); }
                else { myFile.WriteLine("TEXT 5 0 444 265 Qta " + Convert.ToChar(13)); }
                if (Cl_Applicazione.Societa.ToUpper().IndexOf("RUGIADA") >= 0)
                { myFile.WriteLine("TEXT 5 0 525 270 Pr. " + Convert.ToChar(13)); }
                else { myFile.WriteLine("TEXT 5 0 520 265 Pr. " + Convert.ToChar(13)); }
                if (Cl_Applicazione.Societa.ToUpper().IndexOf("RUGIADA") >= 0)
                { myFile.WriteLine("TEXT 5 0 575 265 Sc% " + Convert.ToChar(13)); }
                else { myFile.WriteLine("TEXT 5 0 568 265 Sc% " + Convert.ToChar(13)); }
                myFile.WriteLine("TEXT 5 0 615 265  Imp. " + Convert.ToChar(13));
                myFile.WriteLine("TEXT 5 0 710 265 iva " + Convert.ToChar(13));
            }
            else
            {
                // Unpriced layout with only code, description, pieces or packages, quantity and
                // unit. Its box edges at 25, 100, 619 and 708 match the dividers drawn for every
                // layout.
                myFile.WriteLine("BOX 0 260 750 300 2 " + Convert.ToChar(13));

                myFile.WriteLine("BOX 0 260 25 300 1 " + Convert.ToChar(13));
                myFile.WriteLine("BOX 25 260 100 300 1 " + Convert.ToChar(13));
                myFile.WriteLine("BOX 100 260 619 300 1 " + Convert.ToChar(13));
                myFile.WriteLine("BOX 619 260 708 300 1 " + Convert.ToChar(13));
                myFile.WriteLine("BOX 708 260 750 300 1 " + Convert.ToChar(13));
                myFile.WriteLine("TEXT 5 0 35 265 Cod. " + Convert.ToChar(13));
                myFile.WriteLine("TEXT 5 0 105 250 Descrizione " + Convert.ToChar(13));
                if (Cl_Applicazione.Gestioneconsegnatari)
                {
                    myFile.WriteLine("TEXT 5 0 570 265 Colli " + Convert.ToChar(13));
                }
                else
                {
                    myFile.WriteLine("TEXT 5 0 585 265 PZ " + Convert.ToChar(13));
                }
                myFile.WriteLine("TEXT 5 0 620 265 Q.ta " + Convert.ToChar(13));
                myFile.WriteLine("TEXT 5 0 710 265 UM " + Convert.ToChar(13));
            }

            myFile.WriteLine("TEXT 7 0 5 5 NUMERO E DATA DOC. " + Convert.ToChar(13));
            myFile.WriteLine("TEXT 7 0 5 140 TERM:  E TARGA " + Convert.ToChar(13));

            // Both values stay empty if either column is missing, because the catch below swallows
            // the lookup error. They are also emptied on purpose for the customer code 999001.
            string nomecliente = "";

            string stringaf = "";
            try
            {
                nomecliente = dt_testata["Cliente_Fattura"].ToString();
                stringaf = dt_testata["Codice_Cliente"].ToString();
                if (stringaf == "999001")
                {
                    stringaf = "";
                    nomecliente = "";
                }
            }
            catch
            { }

            myFile.WriteLine("TEXT 7 0 255 5 CLIENTE  " + nomecliente + Convert.ToChar(13));

            // The value printed after the DESTINAZIONE label is the customer code read above, not
            // an address.
            myFile.WriteLine("TEXT 7 0 255 130 DESTINAZIONE  " + stringaf + Convert.ToChar(13));

            // listadescrizioni is a field of the class, printed as is at the top left under the
            // document label.
            myFile.WriteLine("TEXT 5 0 10 30 " + listadescrizioni + Convert.ToChar(13));

            // Document number line at (10,60). Under InterfacciaM2 it reads number/terminal, and
            // otherwise terminal/number. Codes 600 and 1017 use NUMEROORDINE instead of
            // NUMERODOCUMENTO, and any code not listed prints no number.
            if (qualestampa == 1010)
            {
                if (Cl_Applicazione.InterfacciaM2)
                {
                    // Recomputed here with null and empty checks: if there is no sale object or
                    // its return-sequence value is "", the terminal code is used. For example, an
                    // empty sequence gives "123/" followed by the terminal code for document 123.
                    sCodiceTer = (Cl_Applicazione.Obj_vendita == null ? Cl_Applicazione.Codice_terminale : Cl_Applicazione.Obj_vendita.Sezionale_ResoCliente == "" ? Cl_Applicazione.Codice_terminale : Cl_Applicazione.Obj_vendita.Sezionale_ResoCliente);
                    myFile.WriteLine("TEXT 5 0 10 60 " + dt_testata["NUMERODOCUMENTO"].ToString() + "/" + sCodiceTer + Convert.ToChar(13));
                }
                else
                {
                    myFile.WriteLine("TEXT 5 0 10 60 " + sCodiceTer + "/" + dt_testata["NUMERODOCUMENTO"].ToString() + Convert.ToChar(13));
                }
            }
            else if (qualestampa == 1011)
            {
                if (Cl_Applicazione.InterfacciaM2)
                {
                    myFile.WriteLine("TEXT 5 0 10 60 " + dt_testata["NUMERODOCUMENTO"].ToString() + "/" + sCodiceTer + Convert.ToChar(13));
                }
                else
                {
                    myFile.WriteLine("TEXT 5 0 10 60 " + sCodiceTer + "/" + dt_testata["NUMERODOCUMENTO"].ToString() + Convert.ToChar(13));
                }
            }
            else if (qualestampa == 1012 || qualestampa == 1015)
            {
                
                if (Cl_Applicazione.InterfacciaM2)
                {
                    myFile.WriteLine("TEXT 5 0 10 60 " + dt_testata["NUMERODOCUMENTO"].ToString() + "/" + sCodiceTer + Convert.ToChar(13));
                }
                else
                {
                    myFile.WriteLine("TEXT 5 0 10 60 " + sCodiceTer + "/" + dt_testata["NUMERODOCUMENTO"].ToString() + Convert.ToChar(13));
                }
            }
            else if (qualestampa == 1013)
            {
                if (Cl_Applicazione.InterfacciaM2)
                {
                    myFile.WriteLine("TEXT 5 0 10 60 " + dt_testata["NUMERODOCUMENTO"].ToString() + "/" + sCodiceTer + Convert.ToChar(13));
                }
                else
                { if (Cl_Applicazione.Gestioneconsegnatari)
                    {
                        // With package handling, the ERP number is printed, and a database null
                        // gives just the terminal code followed by "/".
                        myFile.WriteLine("TEXT 5 0 10 60 " + sCodiceTer + "/" + (dt_testata["NumeroDocumentoERP"] == DBNull.Value ? "" : dt_testata["NumeroDocumentoERP"].ToString()) + Convert.ToChar(13));
                    }
                    else
                    {
                        myFile.WriteLine("TEXT 5 0 10 60 " + sCodiceTer + "/" + dt_testata["NUMERODOCUMENTO"].ToString() + Convert.ToChar(13));
                    }
                        
                }
            }

            else if (qualestampa == 600)
            {
                if (Cl_Applicazione.InterfacciaM2)
                {
                    myFile.WriteLine("TEXT 5 0 10 60 " + dt_testata["NUMEROORDINE"].ToString() + "/" + sCodiceTer + Convert.ToChar(13));
                }
                else
                {
                    myFile.WriteLine("TEXT 5 0 10 60 " + sCodiceTer + "/" + dt_testata["NUMEROORDINE"].ToString() + Convert.ToChar(13));
                }
            }
            else if (qualestampa == 1016)
            {
                if (Cl_Applicazione.InterfacciaM2)
                {
                    myFile.WriteLine("TEXT 5 0 10 60 " + dt_testata["NUMERODOCUMENTO"].ToString() + "/" + sCodiceTer + Convert.ToChar(13));
                }
                else
                {
                    myFile.WriteLine("TEXT 5 0 10 60 " + sCodiceTer + "/" + dt_testata["NUMERODOCUMENTO"].ToString() + Convert.ToChar(13));
                }
            }
            else if (qualestampa == 1017)
            {
                {
                    if (Cl_Applicazione.InterfacciaM2)
                    {
                        myFile.WriteLine("TEXT 5 0 10 60 " + dt_testata["NUMEROORDINE"].ToString() + "/" + sCodiceTer + Convert.ToChar(13));
                    }
                    else
                    {
                        myFile.WriteLine("TEXT 5 0 10 60 " + sCodiceTer + "/" + dt_testata["NUMEROORDINE"].ToString() + Convert.ToChar(13));
                    }
                }
            }
            // Code 1013 with package handling prints the order date and today's date as the
            // delivery date. Every other case prints the registration date with time. The stored
            // text must parse as a date under the current culture, or Convert.ToDateTime throws.
            if (qualestampa == 1013 && Cl_Applicazione.Gestioneconsegnatari)
            {
                myFile.WriteLine("TEXT 5 0 5 90 del " + (Convert.ToDateTime(dt_testata["DATA_ORDINE"].ToString())).ToString("dd/MM/yyyy") +
                                        Convert.ToChar(13));
                myFile.WriteLine("TEXT 5 0 5 118 Consegna " + DateTime.Today.ToString("dd/MM/yyyy") + Convert.ToChar(13));
            }
            else
            {
                myFile.WriteLine("TEXT 5 0 5 90 del " + (Convert.ToDateTime(dt_testata["DATA_REGISTRAZIONE"].ToString())).ToString("dd/MM/yyyy HH:mm") +
                                        Convert.ToChar(13));
            }
            myFile.WriteLine("TEXT 7 0 5 180 " + Cl_Applicazione.Nomeagente.Trim() + Convert.ToChar(13));
            // Obj_vendita must be non-null here, because its Targa is read without a check.
            myFile.WriteLine("TEXT 7 0 5 210 " + Cl_Applicazione.Obj_vendita.Targa.Trim() + Convert.ToChar(13));
            // From here, offset is the y of the next customer-side line at x=255, and each printed
            // line advances it by 22.
            offset = 27;
            bfatturaseparata = false;

            // Billing block. Starting at 27, its four lines land at 27, 49, 71 and 93. The +60
            // then leaves offset at 153. For customer 999001 nothing is printed, but 27+66+60 also
            // gives 153, so the following rows sit in the same place.
            if (dt_testata["NOME_FATTURAZIONE"].ToString().Trim() != "")
            {
                if (dt_testata["Codice_Cliente"].ToString() == "999001")
                {
                    offset = offset + 22 + 22 + 22;
                }
                else
                {
                    myFile.WriteLine("TEXT 5 0 255 " + offset + "    " + this.f_30(dt_testata["NOME_FATTURAZIONE"].ToString().Trim(), 30) + Convert.ToChar(13));
                    offset = offset + 22;
                    myFile.WriteLine("TEXT 5 0 255 " + offset + "    " + this.f_30(dt_testata["INDIRIZZO_FATTURAZIONE"].ToString().Trim(), 30) + Convert.ToChar(13));
                    offset = offset + 22;

                    myFile.WriteLine("TEXT 5 0 255 " + offset + "    " + this.f_30(dt_testata["LOCALITA_FATTURAZIONE"].ToString(), 30) + "  " + dt_testata["PROVINCIA_FATTURAZIONE"].ToString().Trim() + Convert.ToChar(13));
                    offset = offset + 22;
                    // 21/02/2022 inserito CF da intestazione documento.
                    if (Cl_Applicazione.InterfacciaM2 && qualestampa != 600 && qualestampa != 1010 && qualestampa != 1017 && dt_testata["CODICEFISCALE"].ToString().Trim() != "")
                    {
                        myFile.WriteLine("TEXT 5 0 255 " + offset + "    " + this.f_30(dt_testata["CAP_FATTURAZIONE"].ToString(), 30) + "  P.IVA: " + dt_testata["PIVA_FATTURAZIONE"].ToString().Trim() + " CF: " + dt_testata["CODICEFISCALE"].ToString().Trim() + Convert.ToChar(13));
                    }
                    else
                    {
                        myFile.WriteLine("TEXT 5 0 255 " + offset + "    " + this.f_30(dt_testata["CAP_FATTURAZIONE"].ToString(), 30) + "  P.IVA: " + dt_testata["PIVA_FATTURAZIONE"].ToString().Trim() + Convert.ToChar(13));
                    }
                }
                offset = offset + 60;
                bfatturaseparata = true;

            }
            // Without a billing block, offset becomes 27+82=109 unless one of the SOFTEVOLUTION,
            // Bontal or Maestrale flags is set, in which case the customer lines start at 27.
            if (!bfatturaseparata)
            {
                if (!Cl_Applicazione.SOFTEVOLUTION && !Cl_Applicazione.Bontal)
                {
                    if (!Cl_Applicazione.Interfaccia_Maestrale)
                    {
                        offset = offset + 22 + 60;
                    }
                }
            }
            string stampacliente = "";

            // Customer block. Customer 999001 only advances offset by three lines and prints
            // nothing.
            if (dt_testata["Nome_Cliente1"].ToString().Trim() != "")
            {
                if (dt_testata["Codice_Cliente"].ToString() == "999001")
                {
                    offset = offset + 22 + 22 + 22;
                }
                else
                {
                    // For SOFTEVOLUTION with a non-empty vettore value, the three description
                    // lines of the first matching SIADES row are printed, matched on trimmed
                    // customer code and on vettore as the destination code. If no row matches,
                    // nothing is printed and offset stays put.
                    if (Cl_Applicazione.SOFTEVOLUTION && dt_testata["vettore"].ToString().Trim() != "")
                    {
                        MyDatabase.mycommand_inc.CommandText = "SELECT * FROM SIADES WHERE Trim(DES_CLI) = @cliente AND Trim(DES_DES) = @destinazione";
                        // mycommand_inc is a shared command, so its parameters are cleared before
                        // binding and again after the reader is closed.
                        MyDatabase.mycommand_inc.Parameters.Clear();
                        MyDatabase.mycommand_inc.Parameters.AddWithValue("@cliente", dt_testata["codice_cliente"].ToString().Trim());
                        MyDatabase.mycommand_inc.Parameters.AddWithValue("@destinazione", dt_testata["vettore"].ToString().Trim());
                        SqliteDataReader dr = MyDatabase.mycommand_inc.ExecuteReader();
                        if (dr.Read())
                        {
                            myFile.WriteLine("TEXT 5 0 255 " + offset + "   " + this.f_30(dr["DES_DES1"].ToString().Trim(), 30) + Convert.ToChar(13));
                            offset = offset + 22;
                            myFile.WriteLine("TEXT 5 0 255 " + offset + "    " + this.f_30(dr["DES_DES2"].ToString().Trim(), 30) + Convert.ToChar(13));
                            offset = offset + 22;
                            myFile.WriteLine("TEXT 5 0 255 " + offset + "    " + this.f_30(dr["DES_DES3"].ToString().Trim(), 30) + Convert.ToChar(13));
                            offset = offset + 22;
                        }
                        dr.Close();
                        MyDatabase.mycommand_inc.Parameters.Clear();
                    }
                    else
                    {
                        // Two different name parts are joined with a space, and identical parts
                        // are printed once.
                        if (dt_testata["Nome_Cliente1"].ToString().Trim() != dt_testata["Nome_Cliente2"].ToString().Trim())
                        {
                            stampacliente = dt_testata["Nome_Cliente1"].ToString().Trim() + " " + dt_testata["Nome_Cliente2"].ToString().Trim();
                            // A joined name longer than 30 characters wraps onto a second line at
                            // exactly character 30, which costs one extra 22-dot row. For example,
                            // a 42-character name prints 30 characters and then 12.
                            if (stampacliente.Length > 30)
                            {
                                myFile.WriteLine("TEXT 5 0 255 " + offset + "    " + stampacliente.Substring(0, 30) + Convert.ToChar(13));
                                offset = offset + 22;
                                myFile.WriteLine("TEXT 5 0 255 " + offset + "    " + stampacliente.Substring(30, stampacliente.Length - 30) + Convert.ToChar(13));
                            }
                            else
                            {
                                myFile.WriteLine("TEXT 5 0 255 " + offset + "    " + this.f_30(dt_testata["Nome_Cliente1"].ToString().Trim() + " " + dt_testata["Nome_Cliente2"].ToString().Trim(), 30) + Convert.ToChar(13));
                            }
                        }
                        else
                        {
                            myFile.WriteLine("TEXT 5 0 255 " + offset + "   " + this.f_30(dt_testata["Nome_Cliente1"].ToString().Trim(), 30) + Convert.ToChar(13));
                        }
                        offset = offset + 22;
                        myFile.WriteLine("TEXT 5 0 255 " + offset + "    " + this.f_30(dt_testata["Indirizzo"].ToString().Trim(), 30) + Convert.ToChar(13));
                        offset = offset + 22;

                        myFile.WriteLine("TEXT 5 0 255 " + offset + "    " + this.f_30(dt_testata["Localita"].ToString().Trim() + " " + dt_testata["PROVINCIA"].ToString().Trim(), 30) + Convert.ToChar(13));
                        offset = offset + 22;
                        // CAP and VAT number are cut together to 30 characters by f_30, and offset
                        // is not advanced after this last line.
                        myFile.WriteLine("TEXT 5 0 255 " + offset + "    " + this.f_30(dt_testata["CAP"].ToString().Trim() + "  P.IVA: " + dt_testata["CLIENTE_PIVA"].ToString().Trim(), 30) + Convert.ToChar(13));
                    }
                }


            }

            // The page number is placed at a fixed y of 220 in the lower right, whatever rows the
            // customer block used, and the block is then printed.
            offset = 210;
            myFile.WriteLine("TEXT 5 0 670 " + (offset + 10).ToString() + " Pag. " + pagine.ToString() + Convert.ToChar(13));
            myFile.WriteLine("PRINT" + Convert.ToChar(13));

            offset = 40; // partenza con stampe Dpl30

            // The body frame is 675 dots high. Its header has no PRINT here, so the item lines
            // written later are part of this block.
            myFile.WriteLine("! 40 200 200 680 1 " + Convert.ToChar(13));
            myFile.WriteLine("BOX 0 0 750 675 2 " + Convert.ToChar(13));
            myFile.WriteLine("LINE 25 0 25  749 1 " + Convert.ToChar(13));
            myFile.WriteLine("LINE 100 0 100  749 1 " + Convert.ToChar(13));
            // This must match the header column condition above so that the vertical dividers
            // continue the header boxes at 400, 440, 490 and 560. The company variant uses 438,
            // 495 and 565.
            if (qualestampa == 1012 || qualestampa == 1015 ||
                    ((qualestampa == 1013 || qualestampa == 1010) && valorizzato == true) || qualestampa == 1011 || qualestampa == 600 || qualestampa == 1016)
            {
                myFile.WriteLine("LINE 400 0 400  749 1 " + Convert.ToChar(13));
                if (Cl_Applicazione.Societa.ToUpper().IndexOf("RUGIADA") >= 0)
                { myFile.WriteLine("LINE 438 0 438  749 1 " + Convert.ToChar(13)); }
                else { myFile.WriteLine("LINE 440 0 440  749 1 " + Convert.ToChar(13)); }

                if (Cl_Applicazione.Societa.ToUpper().IndexOf("RUGIADA") >= 0)
                { myFile.WriteLine("LINE 495 0 495  749 1 " + Convert.ToChar(13)); }
                else { myFile.WriteLine("LINE 490 0 490  749 1 " + Convert.ToChar(13)); }

                if (Cl_Applicazione.Societa.ToUpper().IndexOf("RUGIADA") >= 0)
                { myFile.WriteLine("LINE 565 0 565  749 1 " + Convert.ToChar(13)); }
                else { myFile.WriteLine("LINE 560 0 560  749 1 " + Convert.ToChar(13)); }
            }
            // The dividers at 619 and 708 are drawn for every layout and match the last two header
            // boxes of both layouts.
            myFile.WriteLine("LINE 619 0 619  749 1 " + Convert.ToChar(13));
            myFile.WriteLine("LINE 708 0 708  749 1 " + Convert.ToChar(13));

            // This final value overrides the 40 set above, and it is the offset left in the shared
            // field for whatever writes into the open body next.
            offset = 20; // partenza con stampe Dpl30
            // The page counter goes up only after this page's number has been printed, so the next
            // header shows the next page.
            pagine++;
        }
        /// <summary>
        /// Opens the file read-only, sizes the array to the file length, fills it with one Read
        /// call and returns it. An empty file gives an empty array, and a missing path makes
        /// File.OpenRead throw.
        /// </summary>
        private byte[] f_LoadByte(string sfile)
        {
            byte[] source = default(byte[]);
            string sensitiveResult = "";
            string path = sfile;
            using (FileStream fs = File.OpenRead(path))
            {
                source = new byte[fs.Length];
                int numBytesRead = fs.Read(source, 0, source.Length);
            }
            return source;
        }

    }
}
