/*
 * Builds fixed-width text records from the terminal's data for export. f_Distinta turns one
 * payment slot (1, 2 or 3) of the shared tabincassi record into a single line. It calls F_TotImp
 * to total every PARTITE slot that used the same Nassegno number for that client. Esporta_Partite,
 * Esporta_Giaci and Esporta_Carichi query SQLite through the shared mycommand and append
 * carriage-return-terminated lines to a file named after the terminal code in the given folder.
 * The giacenze and carichi exports run only when the first TERMINALTENTATA row has STATO "FALSE"
 * or "0", and Esporta_Partite blanks BANCA2 on all PARTITE rows after a successful write.
 */
using System;
using System.IO;
using System.Text;
using Mono.Data.Sqlite;
using IxteNia.GestioneApplicazione;

namespace IxteNia
{
    partial class MyDatabase
    {
        /// <summary>
        /// Returns one record built by appending fields in a fixed order, so each field's width
        /// decides where the next one starts. stipo picks which numbered columns (TipoIncasso1,
        /// Incasso1 and so on, or their 2 and 3 forms) supply the payment part. Any stipo other
        /// than "1", "2" or "3" yields only the shared header fields. Lookups inside a try fall
        /// back to spaces or zeros, while lookups outside one let their exception reach the caller.
        /// </summary>
        public static string f_Distinta(string stipo, string seriale)
        {
            StringBuilder str = new StringBuilder(3000);
            string sdata;
            double dvalore = 0;
            str.Length = 0;
            // Width of the document number field: 14 normally, 17 when VELLAVIA is set, and every
            // later field shifts with it.
            int ilunghezza = 14;
            if (Cl_Applicazione.VELLAVIA)
            {
                ilunghezza = 17;
            }

            // Header: the literal "010", then the terminal code at width 3, or three spaces if
            // formatting it throws.
            str.Append("010");
            try { str.Append(Formattastringa(Cl_Applicazione.Codice_terminale, 3)); } catch { str.Append("   "); }
            try
            {
                // A DBNull collection date is replaced by today's date in ddMMyy form, six
                // characters like the field it fills; any other value goes through
                // FormattaDataGGMMAA.
                if (tabincassi["DataIncasso1"] == System.DBNull.Value)
                {
                    sdata = System.DateTime.Today.ToString("ddMMyy");
                }
                else
                {
                    sdata = FormattaDataGGMMAA(tabincassi["DataIncasso1"].ToString().Trim());
                }

                sdata = Formattastringa(sdata, 6);
                str.Append(sdata);
            }
            catch { str.Append("      "); }
            try { str.Append(Formattastringa(tabincassi["Cliente"].ToString().Trim(), 10)); } catch { str.Append("      "); }


            try
            {
                // A row whose NumeroDoc is "PER ACCONTO" gets "ANT/" followed by its formatted due
                // date in place of a document number; other rows pass NumeroDoc through f_numdoc.
                // Both use the VELLAVIA-dependent width.
                if (tabincassi["NumeroDoc"].ToString().Trim() == "PER ACCONTO")
                {
                    str.Append(Formattastringa("ANT/" + FormattaDataGGMMAA(tabincassi["DataScadenza"].ToString().Trim()), ilunghezza));
                }
                else
                {
                    str.Append(Formattastringa(f_numdoc(tabincassi["NumeroDoc"].ToString().Trim()), ilunghezza));
                }
            }
            catch { str.Append("      "); }

            try
            {
                sdata = FormattaDataGGMMAA(tabincassi["DataScadenza"].ToString().Trim());
                sdata = Formattastringa(sdata, 6);
                str.Append(sdata);
            }
            catch { str.Append("      "); }


            // Amounts in the payment part use this 13-character width, each followed by a separate
            // "+" or "-" character.
            int ilunghezza_importo = 13;
            if (stipo == "1")
            {
                // A blank payment type is written as "C"; any other type is formatted to width 1.
                if (tabincassi["TipoIncasso1"].ToString().Trim() == "")
                {
                    str.Append("C");
                }
                else
                {
                    str.Append(Formattastringa(tabincassi["TipoIncasso1"].ToString().Trim(), 1));
                }


                dvalore = 0;
                // If Incasso1 can't be converted, the field is thirteen zeros and dvalore stays 0,
                // so the sign is "+". Zero is also signed "+" because the test is >= 0.
                try
                {
                    dvalore = Convert.ToDouble(tabincassi["Incasso1"].ToString());
                    str.Append(Formattaincasso2(dvalore.ToString(), ilunghezza_importo));
                }
                catch { str.Append("0".PadLeft(ilunghezza_importo, '0')); }
                if (dvalore >= 0)
                {
                    str.Append("+");
                }
                else
                {
                    str.Append("-");
                }


                try
                {
                    // Types A and T take their date from Scadenzaincasso1; any other type gets
                    // today's date here, while slots 2 and 3 write an empty value instead.
                    if (tabincassi["TipoIncasso1"].ToString().Trim() == "A" || tabincassi["TipoIncasso1"].ToString().Trim() == "T")
                    {
                        sdata = FormattaDataGGMMAA(tabincassi["Scadenzaincasso1"].ToString().Trim());
                    }
                    else
                    {
                        sdata = System.DateTime.Today.ToString("ddMMyy"); ;
                    }
                    sdata = Formattastringa(sdata, 6);
                    str.Append(sdata);
                }
                catch { str.Append("      "); }


                // Cheque number (10), ABI (5) and CAB (5) are written only for types A and T.
                // Other types get one 20-wide empty field, matching 10+5+5 so later fields keep
                // their positions.
                if (tabincassi["TipoIncasso1"].ToString().Trim() == "A" || tabincassi["TipoIncasso1"].ToString().Trim() == "T")
                {
                    str.Append(Formattastringa(tabincassi["Nassegno1"].ToString().Trim(), 10));
                    str.Append(Formattastringa(tabincassi["Abi1"].ToString().Trim(), 5));
                    str.Append(Formattastringa(tabincassi["Cab1"].ToString().Trim(), 5));
                }
                else
                {
                    str.Append(Formattastringa("", 20));
                }



                // Twelve-wide empty filler.
                str.Append(Formattastringa("", 12));


                try
                {
                    sdata = FormattaDataGGMMAA(tabincassi["DataDoc"].ToString().Trim());
                    sdata = Formattastringa(sdata, 6);
                    str.Append(sdata);
                }
                catch { str.Append("      "); }

                // The second amount restarts from Incasso1 (0 if it can't be converted). For types
                // A and T with a Nassegno1 value, it is replaced by F_TotImp's total. Example:
                // this client's number 123 pays 100 in slot 1 of one PARTITE row and 50 in slot 2
                // of another. This field then holds 150, while the first amount holds only
                // Incasso1.
                dvalore = 0;
                try { dvalore = Convert.ToDouble(tabincassi["Incasso1"].ToString()); } catch { }


                if (tabincassi["TipoIncasso1"].ToString().Trim() == "A" || tabincassi["TipoIncasso1"].ToString().Trim() == "T")
                {
                    if (tabincassi["Nassegno1"].ToString().Trim() != "")
                    {
                        dvalore = F_TotImp(tabincassi["Cliente"].ToString(), tabincassi["Nassegno1"].ToString().Trim());
                    }
                }

                str.Append(Formattaincasso2(Convert.ToString(dvalore), ilunghezza_importo));
                // SEGNO IMPORTO
                if (dvalore >= 0)
                {
                    str.Append("+");
                }
                else
                {
                    str.Append("-");
                }

                // With ALGIDA set and VELLAVIA clear, the tail is a fixed literal plus the client
                // code at width 20. Otherwise it is seriale at width 10, an amount with its sign,
                // and a timestamp or blanks.
                if (Cl_Applicazione.ALGIDA && !Cl_Applicazione.VELLAVIA)
                {
                    str.Append("C0000000000000000000000+");
                    str.Append(Formattastringa(tabincassi["Cliente"].ToString().Trim(), 20));
                }
                else
                {
                    str.Append(Formattastringa(seriale, 10)); // seriale
                    try
                    {
                        // dvalore is reset to 0, so the amount after the serial is written as zero
                        // with "+".
                        dvalore = 0;
                    }
                    catch { }
                    str.Append(Formattaincasso2(Convert.ToString(dvalore), ilunghezza_importo));
                    // SEGNO IINCASSO
                    if (dvalore >= 0)
                    {
                        str.Append("+");
                    }
                    else
                    {
                        str.Append("-");
                    }

                    // The custom pattern yyyyMMddHH:mm:ss gives 16 characters, with date and hour
                    // run together, then ":mm:ss". VELLAVIA writes 12 spaces in its place.
                    if (Cl_Applicazione.VELLAVIA)
                    {
                        str.Append("            ");
                    }
                    else
                    {
                        str.Append(string.Format("{0:yyyyMMddHH:mm:ss}", DateTime.Now)); // timestamp
                    }
                }
            }
            else if (stipo == "2")
            {
                // Slot 2 follows slot 1's layout using the columns ending in 2.
                if (tabincassi["TipoIncasso2"].ToString().Trim() == "")
                {
                    str.Append("C");
                }
                else
                {
                    str.Append(Formattastringa(tabincassi["TipoIncasso2"].ToString().Trim(), 1));
                }
                dvalore = 0;
                try
                {
                    dvalore = Convert.ToDouble(tabincassi["Incasso2"].ToString());
                    str.Append(Formattaincasso2(dvalore.ToString(), ilunghezza_importo));
                }
                catch { str.Append("0".PadLeft(ilunghezza_importo, '0')); }
                if (dvalore >= 0)
                {
                    str.Append("+");
                }
                else
                {
                    str.Append("-");
                }

                try
                {
                    if (tabincassi["TipoIncasso2"].ToString().Trim() == "A" || tabincassi["TipoIncasso2"].ToString().Trim() == "T")
                    {
                        sdata = FormattaDataGGMMAA(tabincassi["Scadenzaincasso2"].ToString().Trim());
                    }
                    else
                    {
                        sdata = "";
                    }
                    sdata = Formattastringa(sdata, 6);
                    str.Append(sdata);
                }
                catch { str.Append("      "); }


                if (tabincassi["TipoIncasso2"].ToString().Trim() == "A" || tabincassi["TipoIncasso2"].ToString().Trim() == "T")
                {
                    str.Append(Formattastringa(tabincassi["Nassegno2"].ToString().Trim(), 10));
                    str.Append(Formattastringa(tabincassi["Abi2"].ToString().Trim(), 5));
                    str.Append(Formattastringa(tabincassi["Cab2"].ToString().Trim(), 5));
                }
                else
                {
                    str.Append(Formattastringa("", 20));
                }


                str.Append(Formattastringa("", 12));


                try
                {
                    sdata = FormattaDataGGMMAA(tabincassi["DataDoc"].ToString().Trim());
                    sdata = Formattastringa(sdata, 6);
                    str.Append(sdata);
                }
                catch { str.Append("      "); }

                // As in slot 1, an A or T payment with a Nassegno2 value switches this amount to
                // F_TotImp's total for that client and number.
                dvalore = 0;
                try { dvalore = Convert.ToDouble(tabincassi["Incasso2"].ToString()); } catch { }

                if (tabincassi["TipoIncasso2"].ToString().Trim() == "A" || tabincassi["TipoIncasso2"].ToString().Trim() == "T")
                {
                    if (tabincassi["Nassegno2"].ToString().Trim() != "") 
                    {
                        dvalore = F_TotImp(tabincassi["Cliente"].ToString(), tabincassi["Nassegno2"].ToString().Trim());
                    }
                }

                str.Append(Formattaincasso2(Convert.ToString(dvalore), ilunghezza_importo));
                // SEGNO IMPORTO
                if (dvalore >= 0)
                {
                    str.Append("+");
                }
                else
                {
                    str.Append("-");
                }

                if (Cl_Applicazione.ALGIDA && !Cl_Applicazione.VELLAVIA)
                {
                    str.Append("C0000000000000000000000+");
                    str.Append(Formattastringa(tabincassi["Cliente"].ToString().Trim(), 20));
                }
                else
                {
                    str.Append(Formattastringa(seriale, 10)); // seriale
                    str.Append(Formattastringa(seriale, 10));
                    try
                    {
                        // dvalore is reset to 0, so the amount after the serial is zero with "+".
                        dvalore = 0;
                    }
                    catch { }
                    str.Append(Formattaincasso2(Convert.ToString(dvalore), ilunghezza_importo));
                    // SEGNO IINCASSO
                    if (dvalore >= 0)
                    {
                        str.Append("+");
                    }
                    else
                    {
                        str.Append("-");
                    }

                    if (Cl_Applicazione.VELLAVIA)
                    {
                        str.Append("            ");
                    }
                    else
                    {
                        str.Append(string.Format("{0:yyyyMMddHH:mm:ss}", DateTime.Now)); // timestamp
                    }
                }
            }
            // stipo can equal only one of the three strings, so at most one slot part is appended.
            if (stipo == "3")
            {
                // Slot 3 uses the columns ending in 3 with the same field sequence as slot 2.
                if (tabincassi["TipoIncasso3"].ToString().Trim() == "")
                {
                    str.Append("C");
                }
                else
                {
                    str.Append(Formattastringa(tabincassi["TipoIncasso3"].ToString().Trim(), 1));
                }
                dvalore = 0;
                try
                {
                    dvalore = Convert.ToDouble(tabincassi["Incasso3"].ToString());
                    str.Append(Formattaincasso2(dvalore.ToString(), ilunghezza_importo));
                }
                catch { str.Append("0".PadLeft(ilunghezza_importo, '0')); }
                if (dvalore >= 0)
                {
                    str.Append("+");
                }
                else
                {
                    str.Append("-");
                }

                try
                {
                    if (tabincassi["TipoIncasso3"].ToString().Trim() == "A" || tabincassi["TipoIncasso3"].ToString().Trim() == "T")
                    {
                        sdata = FormattaDataGGMMAA(tabincassi["Scadenzaincasso3"].ToString().Trim());
                    }
                    else
                    {
                        sdata = "";
                    }
                    sdata = Formattastringa(sdata, 6);
                    str.Append(sdata);
                }
                catch { str.Append("      "); }


                if (tabincassi["TipoIncasso3"].ToString().Trim() == "A" || tabincassi["TipoIncasso3"].ToString().Trim() == "T")
                {
                    str.Append(Formattastringa(tabincassi["Nassegno3"].ToString().Trim(), 10));
                    str.Append(Formattastringa(tabincassi["Abi3"].ToString().Trim(), 5));
                    str.Append(Formattastringa(tabincassi["Cab3"].ToString().Trim(), 5));
                }
                else
                {
                    str.Append(Formattastringa("", 20));
                }


                str.Append(Formattastringa("", 12));


                try
                {
                    sdata = FormattaDataGGMMAA(tabincassi["DataDoc"].ToString().Trim());
                    sdata = Formattastringa(sdata, 6);
                    str.Append(sdata);
                }
                catch { str.Append("      "); }


                dvalore = 0;
                // Starts from Incasso3, or stays 0 if it can't be converted, before the same
                // F_TotImp replacement for A and T payments.
                try { dvalore = Convert.ToDouble(tabincassi["Incasso3"].ToString()); } catch { }

                if (tabincassi["TipoIncasso3"].ToString().Trim() == "A" || tabincassi["TipoIncasso3"].ToString().Trim() == "T")
                {
                    if (tabincassi["Nassegno3"].ToString().Trim() != "")
                    {
                        dvalore = F_TotImp(tabincassi["Cliente"].ToString(), tabincassi["Nassegno3"].ToString().Trim());
                    }
                }

                str.Append(Formattaincasso2(dvalore.ToString(), 13));
                // SEGNO IMPORTO
                if (dvalore >= 0)
                {
                    str.Append("+");
                }
                else
                {
                    str.Append("-");
                }

                if (Cl_Applicazione.ALGIDA && !Cl_Applicazione.VELLAVIA)
                {
                    str.Append("C0000000000000000000000+");
                    str.Append(Formattastringa(tabincassi["Cliente"].ToString().Trim(), 10));
                }
                else
                {
                    str.Append(Formattastringa(seriale, 10)); // seriale  
                    try
                    {
                        // Here the amount after the serial is read from abbuono3; if that can't be
                        // converted, dvalore keeps the amount written just above.
                        dvalore = Convert.ToDouble(tabincassi["abbuono3"].ToString());
                    }
                    catch { }
                    str.Append(Formattaincasso2(Convert.ToString(dvalore), ilunghezza_importo));
                    // SEGNO IINCASSO
                    if (dvalore >= 0)
                    {
                        str.Append("+");
                    }
                    else
                    {
                        str.Append("-");
                    }

                    if (Cl_Applicazione.VELLAVIA)
                    {
                        str.Append("            ");
                    }
                    else
                    {
                        str.Append(string.Format("{0:yyyyMMddHH:mm:ss}", DateTime.Now)); // timestamp
                    }
                }
            }

            // The record's length depends on the branch taken and on the widths the formatting
            // helpers produce.
            return str.ToString();
        }


        /// <summary>
        /// Sums what one client paid under one Nassegno number across all three payment slots of
        /// PARTITE. It runs one query per Nassegno1/2/3 column and adds the matching INCASSO1/2/3
        /// values. It returns 0 when GetConnection gives null or no row matches.
        /// </summary>
        static double F_TotImp(string scliente, string numero)
        {
            SqliteConnection con = GetConnection();
            double dvalore;
            double dtotale = 0;

            if (con == null)
            {
                return 0;
            }

            try
            {
                // mycommand2 is shared, so parameters left by earlier use are cleared first. The
                // same @cliente and @numero then serve all three queries, with only CommandText
                // changing.
                mycommand2.Parameters.Clear();
                mycommand2.Parameters.AddWithValue("@cliente", scliente);
                mycommand2.Parameters.AddWithValue("@numero", numero);

                mycommand2.CommandText = " SELECT * from  PARTITE where CLIENTE = @cliente AND Nassegno1 = @numero";
                // Each slot's query has its own try. A failed query or an INCASSO value that won't
                // convert stops only that slot, and amounts already added to dtotale are kept.
                try
                {
                    using (SqliteDataReader myReader2 = mycommand2.ExecuteReader())
                    {
                        while (myReader2.Read())
                        {
                            dvalore = Convert.ToDouble(myReader2["INCASSO1"].ToString());
                            dtotale += dvalore;
                        }
                        myReader2.Close();
                    }
                }
                catch { }


                mycommand2.CommandText = " SELECT * from  PARTITE where CLIENTE = @cliente AND Nassegno2 = @numero";
                try
                {
                    using (SqliteDataReader myReader2 = mycommand2.ExecuteReader())
                    {
                        while (myReader2.Read())
                        {
                            dvalore = Convert.ToDouble(myReader2["INCASSO2"].ToString());
                            dtotale += dvalore;
                        }
                        myReader2.Close();
                    }
                }
                catch { }


                mycommand2.CommandText = " SELECT * from  PARTITE where CLIENTE = @cliente AND Nassegno3 = @numero";
                try
                {
                    using (SqliteDataReader myReader2 = mycommand2.ExecuteReader())
                    {
                        while (myReader2.Read())
                        {
                            dvalore = Convert.ToDouble(myReader2["INCASSO3"].ToString());
                            dtotale += dvalore;
                        }
                        myReader2.Close();
                    }
                }
                catch { }

                // Leaves mycommand2 without parameters for its next use.
                mycommand2.Parameters.Clear();
            }
            catch { }

            return dtotale;

        }

        #region estrazioni per HP

        /// <summary>
        /// Appends one line per PARTITE row with tipo '0' and an S anywhere in BANCA2 to
        /// partite.&lt;terminal code&gt; in spath_estrazione. It then blanks BANCA2 on every row,
        /// so those rows no longer match the filter on the next call. On an error while reading or
        /// writing, the reader and file are closed and the exception is rethrown, so the BANCA2
        /// reset is skipped and the rows stay selected.
        /// </summary>
        public static void Esporta_Partite(string spath_estrazione)
        {
            StreamWriter writer = null;
            // mycommand is cleared here and used right after, so GetConnection must assign both it
            // and conn.
            mycommand = null;

            GetConnection();

            if (conn == null)
            {
                return;
            }

            StringBuilder sb = new StringBuilder();

            mycommand.CommandText = "select * from PARTITE Where  " +
                                    "BANCA2 like '%S%'  AND tipo='0'  ";
            SqliteDataReader myReader = null;
            try
            {
                myReader = mycommand.ExecuteReader();

                // Opened in append mode with ASCII encoding, so successive exports accumulate in
                // the same file and non-ASCII characters are written as '?'.
                writer = new StreamWriter(Path.Combine(spath_estrazione, "partite."
                    + Cl_Applicazione.Codice_terminale), true, Encoding.ASCII);

                if (writer != null)
                {
                    while (myReader.Read())
                    {
                        sb.Length = 0;
                        // PadRight never truncates, so a value longer than its width pushes every
                        // later field right. Dates are parsed from their text form and rewritten
                        // as ddMMyyyy.
                        sb.Append(myReader["CLIENTE"].ToString().PadRight(10, ' '));
                        sb.Append(myReader["Tipo"].ToString().PadRight(1, ' '));
                        sb.Append(Convert.ToDateTime(myReader["DataScadenza"].ToString()).ToString("ddMMyyyy"));
                        sb.Append(myReader["NumeroDoc"].ToString().PadRight(14, ' '));
                        sb.Append(myReader["Pagamento"].ToString().PadRight(1, ' '));
                        // Payment description, status code and status text are the same constants
                        // for every row.
                        sb.Append("Rimessa Diretta".PadRight(30, ' '));
                        sb.Append("3");
                        sb.Append("Scaduto".PadRight(30, ' '));
                        // Amounts are written as magnitude plus trailing sign. An Importo of -12.5
                        // becomes Formattaincasso of 12.5 at width 9 followed by "-"; zero and
                        // positive values get "+".
                        double dValore = Convert.ToDouble(myReader["Importo"].ToString());
                        if (dValore < 0)
                        {
                            dValore = -dValore;
                            sb.Append(Formattaincasso(dValore.ToString(), 9) + "-");
                        }
                        else
                        {
                            sb.Append(Formattaincasso(dValore.ToString(), 9) + "+");
                        }

                        sb.Append(Convert.ToDateTime(myReader["DataDoc"].ToString()).ToString("ddMMyyyy"));

                        dValore = Convert.ToDouble(myReader["TotaleDoc"].ToString());
                        if (dValore < 0)
                        {
                            dValore = -dValore;
                            sb.Append(Formattaincasso(dValore.ToString(), 9) + "-");
                        }
                        else
                        {
                            sb.Append(Formattaincasso(dValore.ToString(), 9) + "+");
                        }

                        // NumeroRata is parsed as Int16 and left-padded to three digits, so "2"
                        // becomes "002". Text that isn't an integer within Int16 range throws.
                        sb.Append(Convert.ToInt16(myReader["NumeroRata"].ToString()).ToString().PadLeft(3, '0'));
                        sb.Append(myReader["NumeroEffetto"].ToString().PadRight(10, ' '));
                        sb.Append("".PadRight(60, ' '));
                        sb.Append(Convert.ToDateTime(myReader["DataFattRiepilogo"].ToString()).ToString("ddMMyyyy"));
                        sb.Append(myReader["NumeroFattRiepilogo"].ToString().PadRight(14, ' '));
                        sb.Append(Cl_Applicazione.Codice_terminale); // seriale macchina
                        // The added carriage return comes before the writer's own line terminator.
                        writer.WriteLine(sb.ToString() + Convert.ToChar(13)); // identifica fine record                   
                    }
                }

                myReader.Close();
            }
            catch (Exception er)
            {
                string dummy = er.Message;
                if (myReader != null)
                {
                    myReader.Close();
                }
                if (writer != null)
                {
                    writer.Close();
                }
                throw;
            }

            // Runs only after every row was written without error, and clears BANCA2 on all
            // PARTITE rows, not only the exported ones.
            mycommand.CommandText = "UPDATE PARTITE set BANCA2=''";
            mycommand.ExecuteNonQuery();

            if (writer != null)
            {
                writer.Close();
                writer.Dispose();
                writer = null;
            }
            sb = null;
        }
      


        /// <summary>
        /// Writes one stock line per GIACENZETENTATA row to siagiaci.&lt;terminal code&gt;. This
        /// happens only when the first TERMINALTENTATA row has STATO "FALSE" or "0" in any case.
        /// With no such row or any other STATO, nothing is written and no file is opened.
        /// </summary>
        public static void Esporta_Giaci(string spath_estrazione)
        {
            bool bok = false;
            StreamWriter writer = null;
            mycommand = null;
            GetConnection();

            if (conn == null)
            {
                return;
            }

            string s2 = "0";
            // Computed once, so every line of this export starts with the same terminal code and
            // ddMMyyyyHHmmss timestamp.
            string sxe = Cl_Applicazione.Codice_terminale + System.DateTime.Now.ToString("ddMMyyyyHHmmss");
            StringBuilder sb = new StringBuilder();
            mycommand.CommandText = "select * from TERMINALTENTATA   ";

            SqliteDataReader myReader = mycommand.ExecuteReader();
            if (myReader.Read())
            {
                // Only the first row is read; NUMERO_XE is kept as text, and an empty value
                // becomes "0" below.
                s2 = myReader["NUMERO_XE"].ToString();
                bok = ((myReader["STATO"].ToString().ToUpper() == "FALSE") ||
                    (myReader["STATO"].ToString().ToUpper() == "0"));
            }

            myReader.Close();
            if (s2 == "")
            {
                s2 = "0";
            }

            SqliteDataReader myReader1 = null;
            if (bok)
            {
                try
                {

                    mycommand.CommandText = "select * from GIACENZETENTATA   ";
                    myReader1 = mycommand.ExecuteReader();

                    writer = new StreamWriter(Path.Combine(spath_estrazione, "siagiaci."
                        + Cl_Applicazione.Codice_terminale), true, Encoding.ASCII);

                    if (writer != null)
                    {
                        while (myReader1.Read())
                        {
                            sb.Length = 0;
                            sb.Append(sxe);
                            sb.Append(myReader1["CODICEPRODOTTO"].ToString().PadRight(15, ' '));
                            sb.Append(myReader1["LOTTO"].ToString().PadRight(60, ' '));

                            sb.Append(Convert.ToDateTime(myReader1["SCADENZA"].ToString()).ToString("ddMMyyyy"));

                            // INIZQTAUV1 + Carqtauv1 - Vendutoqtauv1 - Resomagqtauv1, scaled by
                            // 10000 and zero-padded on the left to 8. For example, 12 + 3 - 4 -
                            // 0.5 = 10.5 gives 105000, written "00105000". PadLeft never
                            // truncates, so larger results widen the line.
                            sb.Append(((System.Convert.ToDouble(myReader1["INIZQTAUV1"].ToString()) +
                                   System.Convert.ToDouble(myReader1["Carqtauv1"].ToString()) -
                                   System.Convert.ToDouble(myReader1["Vendutoqtauv1"].ToString()) -
                                   System.Convert.ToDouble(myReader1["Resomagqtauv1"].ToString())) * 10000).ToString().PadLeft(8, '0'));

                            // NUMERO_XE closes each line at width 10.
                            sb.Append(s2.PadRight(10, ' '));

                            writer.WriteLine(sb.ToString() + Convert.ToChar(13)); // identifica fine record                   
                        }
                    }

                    myReader1.Close();
                }
                catch (Exception er)
                {
                    string dummy = er.Message;
                    if (myReader1 != null)
                    {
                        myReader1.Close();
                    }
                    if (writer != null)
                    {
                        writer.Close();
                    }
                    throw;
                }
            }

            if (writer != null)
            {
                writer.Close();
                writer.Dispose();
                writer = null;
            }
            sb = null;
        }

        public static void Esporta_Carichi(string spath_estrazione)
        {
            bool bok = false;
            StreamWriter writer = null;
            mycommand = null;
            GetConnection();

            if (conn == null)
            {
                return;
            }

            string s2 = "0";
            StringBuilder sb = new StringBuilder();

            mycommand.CommandText = "select * from TERMINALTENTATA   ";
            SqliteDataReader myReader = mycommand.ExecuteReader();
            if (myReader.Read())
            {
                s2 = myReader["NUMERO_XE"].ToString();
                bok = ((myReader["STATO"].ToString().ToUpper() == "FALSE") || (myReader["STATO"].ToString().ToUpper() == "0"));
            }
            myReader.Close();

            if (s2 == "")
            {
                s2 = "0";
            }

            SqliteDataReader myReader1 = null;
            if (bok)
            {
                try
                {

                    // Inner joins link order lines to their header by NumeroOrdine, to lots by
                    // order number and article code, and to ARTICOLI by article code. An order
                    // line with no lot row or no matching article therefore produces no output.
                    // Sorting by numeroordine, flagprovvigione1_ordine and NumeroRiga keeps each
                    // document's lines together.
                    mycommand.CommandText = " SELECT B.Codice_Agente ,B.Codice_Terminale, A.*, B.*, D.Descrizione as DesArt_Ige, D.*, C.* from Righe_Ordini A , Testata_Ordine B , " +
                                            "  ARTICOLI D , Righe_Ordini_Lotti C   where A.NumeroOrdine = B.NumeroOrdine AND  A.NumeroOrdine = C.NumeroOrdine and A.Codice_Articolo_ordine = C.Codice_Articolo_ordine and  A.Codice_Articolo_ordine=D.Codice   " +
                                            " and (B.TipoDocumento='C'   or B.TipoDocumento='I' or B.TipoDocumento='T'  )   order by numeroordine,flagprovvigione1_ordine,NumeroRiga";


                    myReader1 = mycommand.ExecuteReader();

                    writer = new StreamWriter(Path.Combine(spath_estrazione, "siacar."
                        + Cl_Applicazione.Codice_terminale), true, Encoding.ASCII);

                    if (writer != null)
                    {
                        while (myReader1.Read())
                        {
                            sb.Length = 0;
                            // Every line starts with "010" and the terminal code, then the
                            // document type and the registration date as ddMMyy.
                            sb.Append("010" + Cl_Applicazione.Codice_terminale);
                            sb.Append(myReader1["Tipodocumento"].ToString().PadRight(1, ' '));
                            sb.Append(Convert.ToDateTime(myReader1["Data_Registrazione"].ToString()).ToString("ddMMyy"));
                            sb.Append("".PadRight(11, ' '));
                            // NUMERO_XE follows eleven blanks, at width 5 here.
                            sb.Append(s2.PadRight(5, ' '));
                            sb.Append(myReader1["CODICE_ARTICOLO_ORDINE"].ToString().PadRight(15, ' '));
                            // Quantity is scaled by 10000 and zero-padded to 11, so 2.5 becomes
                            // "00000025000". It is followed by "+", then a zero quantity of eleven
                            // zeros with its own "+".
                            sb.Append((Convert.ToDouble(myReader1["QUANTITA"].ToString()) * 10000).ToString().PadLeft(11, '0'));
                            sb.Append("+");
                            sb.Append("0".PadLeft(11, '0'));
                            sb.Append("+");
                            sb.Append(myReader1["LOTTO"].ToString().PadRight(25, ' '));
                            // The literal "010100" precedes the registration time as HHmmss, and
                            // the line ends with "F".
                            sb.Append("010100" + Convert.ToDateTime(myReader1["Data_Registrazione"].ToString()).ToString("HHmmss"));
                            sb.Append("F");
                            writer.WriteLine(sb.ToString() + Convert.ToChar(13)); // identifica fine record                   
                        }
                    }

                    myReader1.Close();

                    // X documents contribute only their header: type, registration date, document
                    // number at width 5, and date-time as ddMMyyHHmmss.
                    mycommand.CommandText = " SELECT * from Testata_Ordine    where  TipoDocumento='X'       order by numeroordine ";

                    myReader1 = mycommand.ExecuteReader();

                    while (myReader1.Read())
                    {
                        sb.Length = 0;
                        sb.Append("010" + Cl_Applicazione.Codice_terminale);
                        sb.Append(myReader1["Tipodocumento"].ToString().PadRight(1, ' '));
                        sb.Append(Convert.ToDateTime(myReader1["Data_Registrazione"].ToString()).ToString("ddMMyy"));
                        sb.Append(myReader1["NumeroDocumento"].ToString().PadRight(5, ' '));
                        sb.Append(Convert.ToDateTime(myReader1["Data_Registrazione"].ToString()).ToString("ddMMyyHHmmss"));

                        writer.WriteLine(sb.ToString() + Convert.ToChar(13)); // identifica fine record                   
                    }
                    myReader1.Close();


                    mycommand.CommandText = "select * from GIACENZETENTATA   ";
                    myReader1 = mycommand.ExecuteReader();

                    while (myReader1.Read())
                    {
                        sb.Length = 0;


                        sb.Length = 0;
                        sb.Append("010" + Cl_Applicazione.Codice_terminale);
                        sb.Append("I".PadRight(1, ' '));
                        sb.Append(System.DateTime.Now.ToString("ddMMyy"));
                        sb.Append("".PadRight(16, ' '));
                        sb.Append(myReader1["CODICEPRODOTTO"].ToString().PadRight(15, ' '));
                        // INIZQTAUV1 is scaled by 10000 and zero-padded to 11, the same encoding
                        // as the order quantities above.
                        sb.Append((Convert.ToDouble(myReader1["INIZQTAUV1"].ToString()) * 10000).ToString().PadLeft(11, '0'));
                        sb.Append(myReader1["LOTTO"].ToString().PadRight(25, ' '));
                        sb.Append("010100");
                        // In a .NET format string, "/" stands for the current culture's date
                        // separator, so this text varies with culture settings.
                        sb.Append(System.DateTime.Now.ToString("dd/MM/yy HH.mm.ss"));

                        writer.WriteLine(sb.ToString() + Convert.ToChar(13)); // identifica fine record                   
                    }

                    myReader1.Close();
                }
                catch
                {
                    if (myReader1 != null)
                    {
                        myReader1.Close();
                    }
                    if (writer != null)
                    {
                        writer.Close();
                    }
                    throw;
                }


            }
            if (writer != null)
            {
                writer.Close();
                writer.Dispose();
                writer = null;
            }
            sb = null;
        }
        #endregion
    }
}
