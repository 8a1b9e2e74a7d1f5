/*
 * Builds a month-by-month comparison of current-year and previous-year figures as display rows in
 * the shared list_statistiche. Leggi_Statistiche picks one of eight SQL queries from the agent
 * flag, the grouping mode and the value kind, then walks the rows, filling twelve-slot arrays for
 * the key being read. On a key change, three of the four loops append current-year, previous-year
 * and percentage rows and add into grand-total arrays; the group loop passes the arrays to
 * f_totale_stat_riga_gru instead. Afterwards the last key is flushed if it has sales, and a total
 * triplet is appended.
 */
using System;

namespace IxteNia.GestioneApplicazione
{
    partial class Cl_Applicazione
    {
        public static void Leggi_Statistiche(bool Agente, string scodice, int gruppi, int quale_val)
        {
            // tipgru holds the key of the block being accumulated: a group, article, client or
            // agent code, depending on the query. nomecli holds its display name. Both must still
            // describe the finished block while its rows are built, so they are reassigned only
            // after the rows are in the list.
            string tipcli, tipgru, nomecli, clicod, gruppocod, anno, mese;
            string anno1;
            // Index i holds month i+1, so a MESE of 1 goes to slot 0 and a MESE of 12 to slot 11.
            // Venduto_m and Quantita_m take rows whose ANNO is anything but last year.
            // Venduto_m_prec and Quantita_m_prec take rows of last year. All six per-key arrays
            // are cleared on every key change.
            double[] Venduto_m = new double[12];
            double[] Venduto_m_prec = new double[12];
            double[] Quantita_m = new double[12];
            double[] Quantita_m_prec = new double[12];
            // The two hectolitre arrays are filled the other way round from their names.
            // Ettolitri_m receives last-year values and Ettolitri_m_prec receives current-year
            // values. The row builders read them the same way: the current-year row takes
            // Ettolitri_m_prec and the previous-year row takes Ettolitri_m. Changing only one side
            // would put hectolitres under the wrong year.
            double[] Ettolitri_m = new double[12];
            double[] Ettolitri_m_prec = new double[12];
            // The _tot arrays are never cleared inside the loops. Each block flushed inline adds
            // its months into them, and they feed the final total triplet. For example, two
            // clients with 100 and 50 in month 1 leave Venduto_m_tot[0] at 150.
            double[] Venduto_m_tot = new double[12];
            double[] Venduto_m_prec_tot = new double[12];
            double[] Quantita_m_tot = new double[12];
            double[] Quantita_m_prec_tot = new double[12];
            double[] Ettolitri_m_tot = new double[12];
            double[] Ettolitri_m_prec_tot = new double[12];

            // These class-level totals are only added to at the end of the method, so they are
            // zeroed first. Without this reset, a second call would start from the previous call's
            // sums. Tot_Dis stays 0 unless both yearly grand totals end up non-zero.
            Tot_sta_anno = 0;
            Totstat_anno_prec = 0;
            Tot_sta_anno = 0;
            Tot_sta_anno_Qta = 0;
            Tot_sta_anno_Ett = 0;
            Totstat_anno_prec = 0;
            Totstat_anno_prec_Qta = 0;
            Totstat_anno_prec_Ett = 0;
            Tot_Dis = 0;
            // list_statistiche is the method's output. It is emptied up front, so a call that
            // cannot open the database leaves it empty rather than still holding the previous
            // report.
            list_statistiche.Clear();
            // Every per-key array and grand-total array starts the read at zero.
            for (int i = 0; i <= 11; i++)
            {
                Venduto_m[i] = 0;
                Venduto_m_prec[i] = 0;
                Quantita_m[i] = 0;
                Quantita_m_prec[i] = 0;
                Ettolitri_m[i] = 0;
                Ettolitri_m_prec[i] = 0;
                Venduto_m_tot[i] = 0;
                Venduto_m_prec_tot[i] = 0;
                Quantita_m_tot[i] = 0;
                Quantita_m_prec_tot[i] = 0;
                Ettolitri_m_tot[i] = 0;
                Ettolitri_m_prec_tot[i] = 0;
            }
            // Placeholder values used before the first row is read. tipcli is not assigned again
            // in this method, so every row built here carries "xx" as CodiceCliente.
            tipcli = "xx";
            tipgru = "xx";
            clicod = "xx";
            gruppocod = "xx";
            anno = "xx";
            mese = "xx";
            anno1 = "xx";
            nomecli = "Non trovato";
            // In agent mode with quale_val 0, the starting name is the unmatched-client label
            // rather than "Non trovato".
            if (Agente && quale_val == 0)
            {
                nomecli = "Cliente non abbinato ";
            }
            int MESI;
            int ann;
            string QUAL_RECORD;
            string Codice_gru;
            bool primavolta;
            // primavolta marks that the chosen loop has not read a row yet. Each loop sets it
            // again before reading and clears it on its first row.
            primavolta = true;

            // QUAL_RECORD serves two purposes. It is the TIPORECORD filter in the two non-agent
            // STATISTICHE queries, and it is the Tipo_record written into every row built here.
            // That includes the agent and article paths, whose queries filter on other values or
            // on none.
            QUAL_RECORD = "2";
            // Codice_gru selects which Tabelle entries describe a group code through the join on
            // E.Tipo. One Tipo_Azienda value switches it from "CAT" to "GRU".
            Codice_gru = "CAT";
            if (Tipo_Azienda == "WALDI2")
            {
                Codice_gru = "GRU";
            }
            primavolta = true;

            // If Crea_Database reports failure, or the connection stays null below, the method
            // ends with the list empty and all totals zero, because the resets above have already
            // run.
            if (MyDatabase.Crea_Database())
            {

                // GetConnection is expected to fill MyDatabase.conn; the null test that follows is
                // the only check that it did.
                MyDatabase.GetConnection();
                if (MyDatabase.conn != null)
                {
                    if (Agente == false)
                    {
                        // The command object lives on MyDatabase, so any parameters left on it are
                        // removed before @scodice is bound. A null scodice is bound as an empty
                        // string, which only matches rows whose client code is empty.
                        MyDatabase.mycommand.Parameters.Clear();
                        MyDatabase.mycommand.Parameters.AddWithValue("@scodice", scodice ?? "");
                        // gruppi 1 reads the pre-aggregated STATISTICHE table per product group.
                        // The else branch reads document lines per article instead.
                        if (gruppi == 1)
                        {
                            // quale_val 2 sums A.OMAGGI into the Fatturato column; otherwise
                            // A.VALORE is summed. Either way the reading code only sees Fatturato,
                            // QTA and ETTOLIT, so switching the value kind needs no change after
                            // the query.
                            if (quale_val == 2)
                            {
                                // Returns one row per group, year and month for the client. The
                                // left joins keep STATISTICHE rows that have no matching client or
                                // Tabelle entry, leaving the C and E columns null, which is why
                                // Descrizione_Gruppo is null-checked when read. Codice_gru and
                                // QUAL_RECORD are concatenated into the text, while the client
                                // code goes through the @scodice parameter.
                                MyDatabase.mycommand.CommandText = "SELECT A.TIPORECORD,A.Nome_Cliente as NOME_CLI,  A.CLIENTE,A.GRUPPO,A.ANNO,A.MESE,    C.Codice as Codice_cli, C.RagioneSociale1 , E.Tipo,E.Codice AS Codice_TAB,E.Descrizione as Descrizione_Gruppo , SUM(A.OMAGGI) as Fatturato   ,SUM(A.QUANTITA) as QTA , SUM(A.ETTOLITRI) as ETTOLIT FROM STATISTICHE A       LEFT OUTER JOIN AnagraficaClienti C on (A.Cliente=C.Codice)   Left outer join Tabelle E on(E.Tipo='" + Codice_gru + "' and E.Codice=A.Gruppo) WHERE A.CLIENTE=@scodice AND A.TIPORECORD='" + QUAL_RECORD + "' GROUP BY   A.TIPORECORD,A.Cliente    ,  A.Gruppo , A.Anno  ,A.MESE ,   Codice_cli,  C.RagioneSociale1 ,  E.Tipo, Codice_TAB ,  Descrizione_Gruppo ";

                            }
                            else
                            {
                                // Same shape as the OMAGGI query, differing only in summing
                                // A.VALORE. Any change to the columns or grouping must be made in
                                // both.
                                MyDatabase.mycommand.CommandText = "SELECT A.TIPORECORD,A.Nome_Cliente as NOME_CLI,  A.CLIENTE,A.GRUPPO,A.ANNO,A.MESE,    C.Codice as Codice_cli, C.RagioneSociale1 , E.Tipo,E.Codice AS Codice_TAB,E.Descrizione as Descrizione_Gruppo , SUM(A.VALORE) as Fatturato ,SUM(A.QUANTITA) as QTA , SUM(A.ETTOLITRI) as ETTOLIT FROM STATISTICHE A       LEFT OUTER JOIN AnagraficaClienti C on (A.Cliente=C.Codice)   Left outer join Tabelle E on(E.Tipo='" + Codice_gru + "' and E.Codice=A.Gruppo) WHERE A.CLIENTE=@scodice AND A.TIPORECORD='" + QUAL_RECORD + "' GROUP BY   A.TIPORECORD,A.Cliente    ,  A.Gruppo , A.Anno  ,A.MESE ,   Codice_cli,  C.RagioneSociale1 ,  E.Tipo, Codice_TAB ,  Descrizione_Gruppo ";
                            }
                        }
                        else
                        {
                            // Article path: the client's RIGHE_DOCUMENTI lines, one row per
                            // article, description, year and month. CODICE_ARTICOLO is aliased to
                            // CLIENTE and the description to RagioneSociale1, so the loop reads
                            // the article code and name through those names.
                            if (quale_val == 2)
                            {
                                // Here SUM(A.OMAGGIO) becomes Fatturato. B.ETTOLITRI is a
                                // per-article column that is grouped rather than summed. The
                                // reading loop for this path multiplies it by QTA to get
                                // hectolitres.
                                MyDatabase.mycommand.CommandText = "SELECT  A.CLIENTE AS CLI ,A.Descrizione_Articolo as NOME_CLI,A.ANNO,A.MESE,A.CODICE_ARTICOLO AS CLIENTE , A.DESCRIZIONE_ARTICOLO AS RagioneSociale1 ,B.CODICE as codart,B.ETTOLITRI , SUM(A.OMAGGIO) as Fatturato ,SUM(A.QUANTITA) as QTA , SUM(A.ETTOLIT) as ETTOLIT FROM RIGHE_DOCUMENTI A    Left outer join ARTICOLI B on (A.CODICE_ARTICOLO= B.CODICE)   WHERE A.CLIENTE=@scodice   GROUP BY  CLI, Cliente  ,RagioneSociale1  ,   A.Anno  ,A.MESE   ,codart,ETTOLITRI    ";

                            }
                            else
                            {
                                // Identical to the OMAGGIO article query, except that
                                // SUM(A.IMPONIBILE) feeds Fatturato.
                                MyDatabase.mycommand.CommandText = "SELECT  A.CLIENTE AS CLI ,A.Descrizione_Articolo as NOME_CLI,A.ANNO,A.MESE,A.CODICE_ARTICOLO AS CLIENTE , A.DESCRIZIONE_ARTICOLO AS RagioneSociale1 ,B.CODICE as codart,B.ETTOLITRI , SUM(A.IMPONIBILE) as Fatturato ,SUM(A.QUANTITA) as QTA , SUM(A.ETTOLIT) as ETTOLIT FROM RIGHE_DOCUMENTI A    Left outer join ARTICOLI B on (A.CODICE_ARTICOLO= B.CODICE)   WHERE A.CLIENTE=@scodice   GROUP BY  CLI, Cliente  ,RagioneSociale1  ,   A.Anno  ,A.MESE   ,codart,ETTOLITRI    ";
                            }

                        }


                    }
                    else
                    {
                        // Agent mode does not filter on scodice. gruppi 1 reads all STATISTICHE
                        // rows with TIPORECORD '1' per client; other values read rows with
                        // TIPORECORD '0' per agent.
                        if (gruppi == 1)
                        {
                            if ((quale_val == 2))
                            {

                                // Client-level query for quale_val 2, summing OMAGGI. TIPORECORD
                                // is selected twice; the loop reads columns by name, so the extra
                                // column does not change the figures.
                                MyDatabase.mycommand.CommandText = "SELECT A.TIPORECORD, A.TIPORECORD,A.Nome_Cliente as NOME_CLI, A.CLIENTE, A.ANNO,A.MESE,    C.Codice as Codice_cli, C.RagioneSociale1 , SUM(A.OMAGGI) as Fatturato ,SUM(A.QUANTITA) as QTA, SUM(A.ETTOLITRI) as ETTOLIT FROM STATISTICHE A       LEFT OUTER JOIN AnagraficaClienti C on (A.Cliente=C.Codice)   WHERE   A.TIPORECORD='1' GROUP BY   A.TIPORECORD,A.Cliente    ,    A.Anno  ,A.MESE ,   Codice_cli,  RagioneSociale1   ";

                            }
                            else
                            {
                                // The VALORE variant is ordered by RagioneSociale1, while the
                                // OMAGGI variant has no ORDER BY. Key-change detection needs all
                                // rows of one client to be consecutive, so any ordering placed
                                // here must keep the rows of one CLIENTE together.
                                MyDatabase.mycommand.CommandText = "SELECT A.TIPORECORD,A.TIPORECORD,  A.Nome_Cliente as NOME_CLI,A.CLIENTE, A.ANNO,A.MESE,    C.Codice as Codice_cli, C.RagioneSociale1 , SUM(A.VALORE) as Fatturato ,SUM(A.QUANTITA) as QTA  , SUM(A.ETTOLITRI) as ETTOLIT FROM STATISTICHE A       LEFT OUTER JOIN AnagraficaClienti C on (A.Cliente=C.Codice)   WHERE   A.TIPORECORD='1' GROUP BY   A.TIPORECORD,A.Cliente    ,    A.Anno  ,A.MESE ,   Codice_cli,  RagioneSociale1  order by RagioneSociale1 ";

                            }

                        }
                        else
                        {
                            // Per-agent grouping: one row per agent, year and month over
                            // TIPORECORD '0'.
                            if (quale_val == 2)
                            {

                                // Agent-level query. A.AGENTE is aliased to CLIENTE and
                                // AGENTI.NOME_AGENTE to RagioneSociale1, so the shared reading
                                // code treats each agent as a key and the agent's name as the
                                // display name.
                                MyDatabase.mycommand.CommandText = "SELECT A.TIPORECORD, A.Nome_Cliente as NOME_CLI, A.AGENTE AS CLIENTE, A.ANNO,A.MESE,    C.Codice as Codice_cli, C.NOME_AGENTE as  RagioneSociale1, SUM(A.OMAGGI) as Fatturato , SUM(A.QUANTITA) as QTA , SUM(A.ETTOLITRI) as ETTOLIT FROM STATISTICHE A       LEFT OUTER JOIN AGENTI C on (A.AGENTE=C.Codice)   WHERE   A.TIPORECORD='0' GROUP BY   A.TIPORECORD,A.Agente    ,    A.Anno  ,A.MESE ,  Codice_cli,   RagioneSociale1    ";

                            }
                            else
                            {
                                // VALORE variant of the agent query; keep its column list in step
                                // with the OMAGGI one above.
                                MyDatabase.mycommand.CommandText = "SELECT A.TIPORECORD, A.Nome_Cliente as NOME_CLI, A.AGENTE AS CLIENTE, A.ANNO,A.MESE,    C.Codice as Codice_cli, C.NOME_AGENTE as  RagioneSociale1, SUM(A.VALORE) as Fatturato ,SUM(A.QUANTITA) as QTA ,  SUM(A.ETTOLITRI) as ETTOLIT FROM STATISTICHE A       LEFT OUTER JOIN AGENTI C on (A.AGENTE=C.Codice)   WHERE   A.TIPORECORD='0' GROUP BY   A.TIPORECORD,A.Agente    ,    A.Anno  ,A.MESE ,  Codice_cli,   RagioneSociale1     ";

                            }

                        }
                    }
                    // Declared outside the try so that the flush and total code after the catch
                    // can still read from the reader and close it. If ExecuteReader throws, the
                    // reader stays null and the guarded name reads below fall back.
                    var DataReaders = default(Mono.Data.Sqlite.SqliteDataReader);
                    try
                    {

                        // Runs whichever CommandText was chosen above. A failure here or in any
                        // loop jumps to the catch, after which the method still builds the final
                        // rows from what was accumulated so far.
                        DataReaders = MyDatabase.mycommand.ExecuteReader();

                        // Four read loops follow, one per combination of Agente and gruppi. They
                        // share one pattern: the first row seeds the key, a row with a new key
                        // flushes the finished block and starts a new one, and a row with the same
                        // key just stores its month.
                        if (Agente == false)
                        {
                            if (gruppi == 1)
                            {
                                // Rows of a key must arrive together. If a key reappeared after
                                // another key, its second run would become a separate block.
                                primavolta = true;

                                // Walk-through with rows G1/month 1, G1/month 2, G2/month 1. Row
                                // one seeds tipgru as G1 and stores month 1. Row two matches and
                                // stores month 2. Row three differs, so the G1 arrays are handed
                                // on and cleared, then G2's month 1 is stored. G2 itself is
                                // flushed after the loop.
                                while (DataReaders.Read())
                                {
                                    if (primavolta == true)
                                    {
                                        // The first row only seeds the key and name. Control then
                                        // reaches the comparison below, which finds the same key
                                        // and stores this row's month through the else branch.
                                        tipgru = DataReaders["GRUPPO"].ToString();
                                        // The group name comes from Tabelle; a null or empty
                                        // description falls back to the group code itself.
                                        nomecli = DataReaders["Descrizione_Gruppo"] == DBNull.Value ? "" : DataReaders["Descrizione_Gruppo"].ToString();
                                        if (nomecli == "")
                                        {
                                            nomecli = tipgru;
                                        }

                                        primavolta = false;
                                    }

                                    // The single & evaluates both operands. primavolta is already
                                    // false after the block above, so the result depends only on
                                    // the key comparison.
                                    if (tipgru != DataReaders["GRUPPO"].ToString() & primavolta == false)
                                    {
                                        // The finished group's per-key arrays and the running
                                        // total arrays are passed by ref, together with the
                                        // reader, which is already on the first row of the next
                                        // group. They are passed by position in exactly this
                                        // order, including Ettolitri_m_prec second and Ettolitri_m
                                        // last, so any change to the callee's parameter list must
                                        // be matched here. The arrays are cleared only after this
                                        // call returns.
                                        f_totale_stat_riga_gru(tipcli, tipgru, nomecli, ref Venduto_m, ref Ettolitri_m_prec, ref Quantita_m, ref Venduto_m_tot, ref Quantita_m_tot, ref Ettolitri_m_tot, ref Venduto_m_prec, ref Quantita_m_prec, ref Ettolitri_m, quale_val, ref Venduto_m_prec_tot, ref Quantita_m_prec_tot, ref Ettolitri_m_prec_tot, DataReaders);

                                        // Switches to the new group's code only after the old
                                        // block has been handed over; a null GRUPPO is stored as
                                        // the literal "xd".
                                        tipgru = DataReaders["gruppo"] == DBNull.Value ? "xd" : DataReaders["gruppo"].ToString();
                                        // x is the name used when the new row has no
                                        // Descrizione_Gruppo.
                                        string x = "Non trovato";
                                        if (Agente && quale_val == 0)
                                        {
                                            if (DataReaders["NOME_CLI"] != DBNull.Value)
                                            {
                                                x = DataReaders["NOME_CLI"].ToString();
                                            }
                                            else
                                            {
                                                x = " Cliente non abbinato";
                                            }
                                        }

                                        // A blank name is treated like a missing one and replaced
                                        // by the unmatched-client label.
                                        if (x.Trim() == "")
                                        {
                                            x = " Cliente non abbinato";
                                        }

                                        // Name chain for the new group: Descrizione_Gruppo,
                                        // otherwise x, and the group code if the result is an
                                        // empty string.
                                        nomecli = DataReaders["Descrizione_Gruppo"] == DBNull.Value ? x : DataReaders["Descrizione_Gruppo"].ToString();
                                        if (nomecli == "")
                                        {
                                            nomecli = tipgru;
                                        }
                                        // Only the per-key arrays are cleared. The running totals
                                        // keep their sums, so the final totals cover every block.
                                        for (int i = 0; i <= 11; i++)
                                        {
                                            Venduto_m[i] = 0;
                                            Venduto_m_prec[i] = 0;
                                            Quantita_m[i] = 0;
                                            Quantita_m_prec[i] = 0;
                                            Ettolitri_m[i] = 0;
                                            Ettolitri_m_prec[i] = 0;
                                        }

                                        // MESE and ANNO are converted from their text form with
                                        // Convert.ToInt16, so "3" gives 3, and a null value gives
                                        // -1. A non-numeric value throws, which ends the read loop
                                        // through the outer catch.
                                        MESI = (DataReaders["mese"] != DBNull.Value ? Convert.ToInt16(DataReaders["mese"].ToString()) : -1);
                                        ann = (DataReaders["anno"] != DBNull.Value ? Convert.ToInt16(DataReaders["anno"].ToString()) : -1);
                                        // Rows whose month falls outside 1 to 12, including a null
                                        // MESE, are not stored, although their key still took part
                                        // in the block detection above.
                                        if (((MESI >= 1 && MESI <= 12)))
                                        {
                                            // Only last year goes to the _prec arrays. Any other
                                            // ANNO, including the -1 from a null value, is filed
                                            // as current year. For example, with current year Y, a
                                            // row for Y-1 with MESE 5 lands in Venduto_m_prec[4].
                                            if (ann == DateTime.Today.Year - 1)
                                            {
                                                // This is plain assignment: if two rows of one block
                                                // share year and month, the later one replaces the
                                                // earlier value instead of adding to it. Null sums
                                                // count as 0.
                                                Venduto_m_prec[MESI - 1] = DataReaders["Fatturato"] == DBNull.Value ? 0 : Convert.ToDouble(DataReaders["Fatturato"].ToString());
                                                Quantita_m_prec[MESI - 1] = DataReaders["qta"] == DBNull.Value ? 0 : Convert.ToDouble(DataReaders["qta"].ToString());
                                                // Last-year hectolitres go into Ettolitri_m,
                                                // matching how the previous-year row reads that
                                                // array.
                                                Ettolitri_m[MESI - 1] = DataReaders["ETTOLIT"] == DBNull.Value ? 0 : Convert.ToDouble(DataReaders["ETTOLIT"].ToString());
                                            }
                                            else
                                            {
                                                Venduto_m[MESI - 1] = DataReaders["Fatturato"] == DBNull.Value ? 0 : Convert.ToDouble(DataReaders["Fatturato"].ToString());
                                                Quantita_m[MESI - 1] = DataReaders["qta"] == DBNull.Value ? 0 : Convert.ToDouble(DataReaders["qta"].ToString());
                                                // Current-year hectolitres go into Ettolitri_m_prec,
                                                // which the current-year row reads.
                                                Ettolitri_m_prec[MESI - 1] = DataReaders["ETTOLIT"] == DBNull.Value ? 0 : Convert.ToDouble(DataReaders["ETTOLIT"].ToString());
                                            }
                                        }
                                    }
                                    else
                                    {
                                        // Same key as the block being built: this row's month is
                                        // stored without flushing anything.
                                        MESI = (DataReaders["mese"] != DBNull.Value ? Convert.ToInt16(DataReaders["mese"].ToString()) : -1);
                                        ann = (DataReaders["anno"] != DBNull.Value ? Convert.ToInt16(DataReaders["anno"].ToString()) : -1);
                                        if ((MESI >= 1 && MESI <= 12))
                                        {
                                            if (ann == DateTime.Today.Year - 1)
                                            {
                                                Venduto_m_prec[MESI - 1] = DataReaders["Fatturato"] == DBNull.Value ? 0 : Convert.ToDouble(DataReaders["Fatturato"].ToString());
                                                Quantita_m_prec[MESI - 1] = DataReaders["qta"] == DBNull.Value ? 0 : Convert.ToDouble(DataReaders["qta"].ToString());
                                                Ettolitri_m[MESI - 1] = DataReaders["ETTOLIT"] == DBNull.Value ? 0 : Convert.ToDouble(DataReaders["ETTOLIT"].ToString());
                                            }
                                            else
                                            {
                                                Venduto_m[MESI - 1] = DataReaders["Fatturato"] == DBNull.Value ? 0 : Convert.ToDouble(DataReaders["Fatturato"].ToString());
                                                Quantita_m[MESI - 1] = DataReaders["qta"] == DBNull.Value ? 0 : Convert.ToDouble(DataReaders["qta"].ToString());
                                                Ettolitri_m_prec[MESI - 1] = DataReaders["ETTOLIT"] == DBNull.Value ? 0 : Convert.ToDouble(DataReaders["ETTOLIT"].ToString());
                                            }
                                        }
                                    }
                                }
                            }
                            else
                            {
                                // Per-article loop. CLIENTE carries the article code through its
                                // alias, and RagioneSociale1 carries the article description.
                                primavolta = true;

                                while (DataReaders.Read())
                                {
                                    if (primavolta == true)
                                    {
                                        // Seeds the key and name from the first article row; an
                                        // empty description falls back to the code.
                                        tipgru = DataReaders["CLIENTE"].ToString();
                                        nomecli = DataReaders["RagioneSociale1"] == DBNull.Value ? "" : DataReaders["RagioneSociale1"].ToString();
                                        if (nomecli == "")
                                        {
                                            nomecli = tipgru;
                                        }

                                        primavolta = false;
                                    }

                                    // A change of article code closes the previous article and
                                    // emits its three rows before the arrays are reset.
                                    if (tipgru != DataReaders["CLIENTE"].ToString() & primavolta == false)
                                    {
                                        // Current-year row. Anno is the current year's number as
                                        // text, and CodiceGruppo is the finished article's code,
                                        // because tipgru has not been updated yet.
                                        var rwstat = new DefinizioneTipi.Statistiche();
                                        rwstat.Tipo_record = QUAL_RECORD;
                                        rwstat.Anno = DateTime.Today.Year.ToString();
                                        // Codicegente and Nomeagente are class-level values copied
                                        // unchanged into every row.
                                        rwstat.CodiceAgente = Codicegente;
                                        rwstat.CodiceCliente = tipcli;
                                        rwstat.CodiceGruppo = tipgru;
                                        // Twelve monthly value cells copied from the finished
                                        // block; index 0 feeds Totale_Venduto_01 and index 11
                                        // feeds Totale_Venduto_12.
                                        rwstat.Totale_Venduto_01 = Venduto_m[0];
                                        rwstat.Totale_Venduto_02 = Venduto_m[1];
                                        rwstat.Totale_Venduto_03 = Venduto_m[2];
                                        rwstat.Totale_Venduto_04 = Venduto_m[3];
                                        rwstat.Totale_Venduto_05 = Venduto_m[4];
                                        rwstat.Totale_Venduto_06 = Venduto_m[5];
                                        rwstat.Totale_Venduto_07 = Venduto_m[6];
                                        rwstat.Totale_Venduto_08 = Venduto_m[7];
                                        rwstat.Totale_Venduto_09 = Venduto_m[8];
                                        rwstat.Totale_Venduto_10 = Venduto_m[9];
                                        rwstat.Totale_Venduto_11 = Venduto_m[10];
                                        rwstat.Totale_Venduto_12 = Venduto_m[11];
                                        rwstat.Totale_Quantita_01 = Quantita_m[0];
                                        rwstat.Totale_Quantita_02 = Quantita_m[1];
                                        rwstat.Totale_Quantita_03 = Quantita_m[2];
                                        rwstat.Totale_Quantita_04 = Quantita_m[3];
                                        rwstat.Totale_Quantita_05 = Quantita_m[4];
                                        rwstat.Totale_Quantita_06 = Quantita_m[5];
                                        rwstat.Totale_Quantita_07 = Quantita_m[6];
                                        rwstat.Totale_Quantita_08 = Quantita_m[7];
                                        rwstat.Totale_Quantita_09 = Quantita_m[8];
                                        rwstat.Totale_Quantita_10 = Quantita_m[9];
                                        rwstat.Totale_Quantita_11 = Quantita_m[10];
                                        rwstat.Totale_Quantita_12 = Quantita_m[11];
                                        // Current-year hectolitres are read from Ettolitri_m_prec,
                                        // where the loop stores values for every year except last
                                        // year.
                                        rwstat.Totale_Ettolitri_01 = Ettolitri_m_prec[0];
                                        rwstat.Totale_Ettolitri_02 = Ettolitri_m_prec[1];
                                        rwstat.Totale_Ettolitri_03 = Ettolitri_m_prec[2];
                                        rwstat.Totale_Ettolitri_04 = Ettolitri_m_prec[3];
                                        rwstat.Totale_Ettolitri_05 = Ettolitri_m_prec[4];
                                        rwstat.Totale_Ettolitri_06 = Ettolitri_m_prec[5];
                                        rwstat.Totale_Ettolitri_07 = Ettolitri_m_prec[6];
                                        rwstat.Totale_Ettolitri_08 = Ettolitri_m_prec[7];
                                        rwstat.Totale_Ettolitri_09 = Ettolitri_m_prec[8];
                                        rwstat.Totale_Ettolitri_10 = Ettolitri_m_prec[9];
                                        rwstat.Totale_Ettolitri_11 = Ettolitri_m_prec[10];
                                        rwstat.Totale_Ettolitri_12 = Ettolitri_m_prec[11];
                                        // Builds the row's yearly totals and adds each month into
                                        // the grand-total arrays. For example, starting from a
                                        // fresh row, monthly values of 10 and 20 with zeros
                                        // elsewhere give a Totale_Venduto_Anno of 30, and raise
                                        // Venduto_m_tot[0] and Venduto_m_tot[1] by 10 and 20.
                                        for (int i = 0; i <= 11; i++)
                                        {
                                            rwstat.Totale_Venduto_Anno += Venduto_m[i];
                                            rwstat.Totale_Ettolitri_Anno += Ettolitri_m_prec[i];
                                            rwstat.Totale_Quantita_Anno += Quantita_m[i];
                                            Venduto_m_tot[i] = Venduto_m_tot[i] + Venduto_m[i];
                                            Quantita_m_tot[i] = Quantita_m_tot[i] + Quantita_m[i];
                                            Ettolitri_m_tot[i] = Ettolitri_m_tot[i] + Ettolitri_m_prec[i];
                                        }

                                        // Intestazione "S" marks this as the first row of the
                                        // triplet; the two rows that follow leave Intestazione
                                        // empty.
                                        rwstat.Visible = "S";
                                        rwstat.Intestazione = "S";
                                        rwstat.NomeAgente = Nomeagente;
                                        // NomeCliente is read from the reader's current row, which
                                        // already belongs to the next article. DescrizioneGruppo
                                        // uses nomecli, which still holds the finished article's
                                        // name. The rows must be built before tipgru and nomecli
                                        // are reassigned below.
                                        rwstat.NomeCliente = DataReaders["RagioneSociale1"] == DBNull.Value ? "" : DataReaders["RagioneSociale1"].ToString();
                                        rwstat.DescrizioneGruppo = nomecli;
                                        rwstat.SubTotale = "";
                                        rwstat.Tipo_Valore = quale_val.ToString();
                                        list_statistiche.Add(rwstat);

                                        // Previous-year row of the same block. Anno is last year's
                                        // number as text, and the values come from the _prec
                                        // arrays.
                                        var rwstat_prec = new DefinizioneTipi.Statistiche();
                                        rwstat_prec.Tipo_record = QUAL_RECORD;
                                        rwstat_prec.Anno = (DateTime.Today.Year - 1).ToString();
                                        rwstat_prec.CodiceAgente = Codicegente;
                                        rwstat_prec.CodiceCliente = tipcli;
                                        rwstat_prec.CodiceGruppo = tipgru;
                                        rwstat_prec.Totale_Venduto_01 = Venduto_m_prec[0];
                                        rwstat_prec.Totale_Venduto_02 = Venduto_m_prec[1];
                                        rwstat_prec.Totale_Venduto_03 = Venduto_m_prec[2];
                                        rwstat_prec.Totale_Venduto_04 = Venduto_m_prec[3];
                                        rwstat_prec.Totale_Venduto_05 = Venduto_m_prec[4];
                                        rwstat_prec.Totale_Venduto_06 = Venduto_m_prec[5];
                                        rwstat_prec.Totale_Venduto_07 = Venduto_m_prec[6];
                                        rwstat_prec.Totale_Venduto_08 = Venduto_m_prec[7];
                                        rwstat_prec.Totale_Venduto_09 = Venduto_m_prec[8];
                                        rwstat_prec.Totale_Venduto_10 = Venduto_m_prec[9];
                                        rwstat_prec.Totale_Venduto_11 = Venduto_m_prec[10];
                                        rwstat_prec.Totale_Venduto_12 = Venduto_m_prec[11];
                                        rwstat_prec.Totale_Quantita_01 = Quantita_m_prec[0];
                                        rwstat_prec.Totale_Quantita_02 = Quantita_m_prec[1];
                                        rwstat_prec.Totale_Quantita_03 = Quantita_m_prec[2];
                                        rwstat_prec.Totale_Quantita_04 = Quantita_m_prec[3];
                                        rwstat_prec.Totale_Quantita_05 = Quantita_m_prec[4];
                                        rwstat_prec.Totale_Quantita_06 = Quantita_m_prec[5];
                                        rwstat_prec.Totale_Quantita_07 = Quantita_m_prec[6];
                                        rwstat_prec.Totale_Quantita_08 = Quantita_m_prec[7];
                                        rwstat_prec.Totale_Quantita_09 = Quantita_m_prec[8];
                                        rwstat_prec.Totale_Quantita_10 = Quantita_m_prec[9];
                                        rwstat_prec.Totale_Quantita_11 = Quantita_m_prec[10];
                                        rwstat_prec.Totale_Quantita_12 = Quantita_m_prec[11];
                                        // Previous-year hectolitres come from Ettolitri_m, the
                                        // array that receives last-year rows.
                                        rwstat_prec.Totale_Ettolitri_01 = Ettolitri_m[0];
                                        rwstat_prec.Totale_Ettolitri_02 = Ettolitri_m[1];
                                        rwstat_prec.Totale_Ettolitri_03 = Ettolitri_m[2];
                                        rwstat_prec.Totale_Ettolitri_04 = Ettolitri_m[3];
                                        rwstat_prec.Totale_Ettolitri_05 = Ettolitri_m[4];
                                        rwstat_prec.Totale_Ettolitri_06 = Ettolitri_m[5];
                                        rwstat_prec.Totale_Ettolitri_07 = Ettolitri_m[6];
                                        rwstat_prec.Totale_Ettolitri_08 = Ettolitri_m[7];
                                        rwstat_prec.Totale_Ettolitri_09 = Ettolitri_m[8];
                                        rwstat_prec.Totale_Ettolitri_10 = Ettolitri_m[9];
                                        rwstat_prec.Totale_Ettolitri_11 = Ettolitri_m[10];
                                        rwstat_prec.Totale_Ettolitri_12 = Ettolitri_m[11];
                                        // The same accumulation for last year, into the _prec_tot
                                        // arrays used by the previous-year total row.
                                        for (int i = 0; i <= 11; i++)
                                        {
                                            rwstat_prec.Totale_Venduto_Anno += Venduto_m_prec[i];
                                            rwstat_prec.Totale_Ettolitri_Anno += Ettolitri_m[i];
                                            rwstat_prec.Totale_Quantita_Anno += Quantita_m_prec[i];
                                            Venduto_m_prec_tot[i] = Venduto_m_prec_tot[i] + Venduto_m_prec[i];
                                            Quantita_m_prec_tot[i] = Quantita_m_prec_tot[i] + Quantita_m_prec[i];
                                            Ettolitri_m_prec_tot[i] = Ettolitri_m_prec_tot[i] + Ettolitri_m[i];
                                        }

                                        rwstat_prec.Visible = "S";
                                        // An empty Intestazione and DescrizioneGruppo keep the
                                        // name on the first row of the triplet only.
                                        rwstat_prec.Intestazione = "";
                                        rwstat_prec.NomeAgente = Nomeagente;
                                        rwstat_prec.NomeCliente = DataReaders["RagioneSociale1"] == DBNull.Value ? "" : DataReaders["RagioneSociale1"].ToString();
                                        rwstat_prec.DescrizioneGruppo = "";
                                        rwstat_prec.Tipo_Valore = quale_val.ToString();
                                        rwstat_prec.SubTotale = "";
                                        list_statistiche.Add(rwstat_prec);

                                        // Percentage row; its Anno carries the label "Dis %"
                                        // instead of a year.
                                        var rwstat_diff = new DefinizioneTipi.Statistiche();
                                        rwstat_diff.Tipo_record = QUAL_RECORD;
                                        rwstat_diff.Anno = "Dis %";
                                        rwstat_diff.CodiceAgente = Codicegente;
                                        rwstat_diff.CodiceCliente = tipcli;
                                        rwstat_diff.CodiceGruppo = tipgru;
                                        // Each month's change is (current - last) / last * 100,
                                        // computed only when both months are non-zero; otherwise
                                        // the field is left as the new object has it. For example,
                                        // 120 now against 100 last year gives 20, 80 against 100
                                        // gives -20, and 0 against 100 is skipped.
                                        if (Venduto_m_prec[0] != 0 && Venduto_m[0] != 0)
                                        {
                                            rwstat_diff.Dis_Venduto_01 = (Venduto_m[0] - Venduto_m_prec[0]) / Venduto_m_prec[0] * 100;
                                        }

                                        if (Venduto_m_prec[1] != 0 && Venduto_m[1] != 0)
                                        {
                                            rwstat_diff.Dis_Venduto_02 = (Venduto_m[1] - Venduto_m_prec[1]) / Venduto_m_prec[1] * 100;
                                        }

                                        if (Venduto_m_prec[2] != 0 && Venduto_m[2] != 0)
                                        {
                                            rwstat_diff.Dis_Venduto_03 = (Venduto_m[2] - Venduto_m_prec[2]) / Venduto_m_prec[2] * 100;
                                        }

                                        if (Venduto_m_prec[3] != 0 && Venduto_m[3] != 0)
                                        {
                                            rwstat_diff.Dis_Venduto_04 = (Venduto_m[3] - Venduto_m_prec[3]) / Venduto_m_prec[3] * 100;
                                        }

                                        if (Venduto_m_prec[4] != 0 && Venduto_m[4] != 0)
                                        {
                                            rwstat_diff.Dis_Venduto_05 = (Venduto_m[4] - Venduto_m_prec[4]) / Venduto_m_prec[4] * 100;
                                        }

                                        if (Venduto_m_prec[5] != 0 && Venduto_m[5] != 0)
                                        {
                                            rwstat_diff.Dis_Venduto_06 = (Venduto_m[5] - Venduto_m_prec[5]) / Venduto_m_prec[5] * 100;
                                        }

                                        if (Venduto_m_prec[6] != 0 && Venduto_m[6] != 0)
                                        {
                                            rwstat_diff.Dis_Venduto_07 = (Venduto_m[6] - Venduto_m_prec[6]) / Venduto_m_prec[6] * 100;
                                        }

                                        if (Venduto_m_prec[7] != 0 && Venduto_m[7] != 0)
                                        {
                                            rwstat_diff.Dis_Venduto_08 = (Venduto_m[7] - Venduto_m_prec[7]) / Venduto_m_prec[7] * 100;
                                        }

                                        if (Venduto_m_prec[8] != 0 && Venduto_m[8] != 0)
                                        {
                                            rwstat_diff.Dis_Venduto_09 = (Venduto_m[8] - Venduto_m_prec[8]) / Venduto_m_prec[8] * 100;
                                        }

                                        if (Venduto_m_prec[9] != 0 && Venduto_m[9] != 0)
                                        {
                                            rwstat_diff.Dis_Venduto_10 = (Venduto_m[9] - Venduto_m_prec[9]) / Venduto_m_prec[9] * 100;
                                        }

                                        if (Venduto_m_prec[10] != 0 && Venduto_m[10] != 0)
                                        {
                                            rwstat_diff.Dis_Venduto_11 = (Venduto_m[10] - Venduto_m_prec[10]) / Venduto_m_prec[10] * 100;
                                        }

                                        if (Venduto_m_prec[11] != 0 && Venduto_m[11] != 0)
                                        {
                                            rwstat_diff.Dis_Venduto_12 = (Venduto_m[11] - Venduto_m_prec[11]) / Venduto_m_prec[11] * 100;
                                        }
                                        // Without braces, only the assignment on the next line
                                        // depends on this test, so the yearly change is computed
                                        // only when both yearly totals are non-zero. For example,
                                        // 300 against 250 gives 20.
                                        if(rwstat.Totale_Venduto_Anno!=0 && rwstat_prec.Totale_Venduto_Anno!=0)
                                        rwstat_diff.Dis_Venduto_Anno=(rwstat.Totale_Venduto_Anno-rwstat_prec.Totale_Venduto_Anno)/rwstat_prec.Totale_Venduto_Anno*100;
{
                                        // This braced block does not depend on the test above and
                                        // always runs, so a percentage row is added for every
                                        // flushed article.
                                        rwstat_diff.Visible = "S";
                                        rwstat_diff.Intestazione = "";
                                        rwstat_diff.NomeAgente = Nomeagente;
                                        rwstat_diff.NomeCliente = DataReaders["RagioneSociale1"] == DBNull.Value ? "" : DataReaders["RagioneSociale1"].ToString();
                                        rwstat_diff.DescrizioneGruppo = "";
                                        rwstat_diff.Tipo_Valore = quale_val.ToString();
                                        rwstat_diff.SubTotale = "D";

                                        list_statistiche.Add(rwstat_diff);}

                                        // Fallback name for the next article when its description
                                        // is null; a blank value becomes the unmatched-client
                                        // label.
                                        string x = "Non trovato";
                                        if (Agente && quale_val == 0)
                                        {
                                            if (DataReaders["NOME_CLI"] != DBNull.Value)
                                            {
                                                x = DataReaders["NOME_CLI"].ToString();
                                            }
                                            else
                                            {
                                                x = " Cliente non abbinato";
                                            }
                                        }

                                        if (x.Trim() == "")
                                        {
                                            x = " Cliente non abbinato";
                                        }

                                        // Switches to the new article code only now that the old
                                        // block's rows exist; a null code is stored as "xd".
                                        tipgru = DataReaders["CLIENTE"] == DBNull.Value ? "xd" : DataReaders["CLIENTE"].ToString();
                                        // A non-null NOME_CLI, which in this query is the article
                                        // description, replaces the fallback x.
                                        if (DataReaders["NOME_CLI"] != DBNull.Value)
                                        {
                                            x = DataReaders["NOME_CLI"].ToString();
                                        }

                                        // Name chain: RagioneSociale1 (also the description),
                                        // otherwise x; an empty string falls back to the article
                                        // code.
                                        nomecli = DataReaders["RagioneSociale1"] == DBNull.Value ? x : DataReaders["RagioneSociale1"].ToString();
                                        if (nomecli == "")
                                        {
                                            nomecli = tipgru;
                                        }

                                        // Clears the per-key months so the new article starts from
                                        // zero; the totals are kept.
                                        for (int i = 0; i <= 11; i++)
                                        {
                                            Venduto_m[i] = 0;
                                            Venduto_m_prec[i] = 0;
                                            Quantita_m[i] = 0;
                                            Quantita_m_prec[i] = 0;
                                            Ettolitri_m[i] = 0;
                                            Ettolitri_m_prec[i] = 0;
                                        }

                                        // First month of the new article, using the same
                                        // conversion and year bucketing as the other loops.
                                        MESI = (DataReaders["mese"] != DBNull.Value ? Convert.ToInt16(DataReaders["mese"].ToString()) : -1);
                                        ann = (DataReaders["anno"] != DBNull.Value ? Convert.ToInt16(DataReaders["anno"].ToString()) : -1);
                                        if ((MESI >= 1 && MESI <= 12))
                                        {
                                            if (ann == DateTime.Today.Year - 1)
                                            {
                                                Venduto_m_prec[MESI - 1] = DataReaders["Fatturato"] == DBNull.Value ? 0 : Convert.ToDouble(DataReaders["Fatturato"].ToString());
                                                Quantita_m_prec[MESI - 1] = DataReaders["qta"] == DBNull.Value ? 0 : Convert.ToDouble(DataReaders["qta"].ToString());
                                                // On this path, hectolitres are the article's
                                                // ETTOLITRI multiplied by the row quantity. For
                                                // example, ETTOLITRI 0.5 and qta 24 give 12. A null
                                                // ETTOLITRI gives 0.
                                                Ettolitri_m[MESI - 1] = DataReaders["ETTOLITRI"] == DBNull.Value ? 0 : Convert.ToDouble(DataReaders["ETTOLITRI"].ToString()) * Convert.ToDouble(DataReaders["qta"].ToString());
                                            }
                                            else
                                            {
                                                Venduto_m[MESI - 1] = DataReaders["Fatturato"] == DBNull.Value ? 0 : Convert.ToDouble(DataReaders["Fatturato"].ToString());
                                                Quantita_m[MESI - 1] = DataReaders["qta"] == DBNull.Value ? 0 : Convert.ToDouble(DataReaders["qta"].ToString());
                                                // Current-year hectolitres, computed the same way,
                                                // go into Ettolitri_m_prec.
                                                Ettolitri_m_prec[MESI - 1] = DataReaders["ETTOLITRI"] == DBNull.Value ? 0 : Convert.ToDouble(DataReaders["ETTOLITRI"].ToString()) * Convert.ToDouble(DataReaders["qta"].ToString());
                                            }
                                        }
                                    }
                                    else
                                    {
                                        // Same article: this month is stored. The hectolitre
                                        // formula here must stay identical to the one in the
                                        // key-change branch above.
                                        MESI = (DataReaders["mese"] != DBNull.Value ? Convert.ToInt16(DataReaders["mese"].ToString()) : -1);

                                        ann = (DataReaders["anno"] != DBNull.Value ? Convert.ToInt16(DataReaders["anno"].ToString()) : -1);
                                        if ((MESI >= 1 && MESI <= 12))
                                        {
                                            if (ann == DateTime.Today.Year - 1)
                                            {
                                                Venduto_m_prec[MESI - 1] = DataReaders["Fatturato"] == DBNull.Value ? 0 : Convert.ToDouble(DataReaders["Fatturato"].ToString());
                                                Quantita_m_prec[MESI - 1] = DataReaders["qta"] == DBNull.Value ? 0 : Convert.ToDouble(DataReaders["qta"].ToString());
                                                // Last-year hectolitres, computed as ETTOLITRI times
                                                // qta, go into Ettolitri_m.
                                                Ettolitri_m[MESI - 1] = DataReaders["ETTOLITRI"] == DBNull.Value ? 0 : Convert.ToDouble(DataReaders["ETTOLITRI"].ToString()) * Convert.ToDouble(DataReaders["qta"].ToString());
                                            }
                                            else
                                            {
                                                Venduto_m[MESI - 1] = DataReaders["Fatturato"] == DBNull.Value ? 0 : Convert.ToDouble(DataReaders["Fatturato"].ToString());
                                                Quantita_m[MESI - 1] = DataReaders["qta"] == DBNull.Value ? 0 : Convert.ToDouble(DataReaders["qta"].ToString());
                                                Ettolitri_m_prec[MESI - 1] = DataReaders["ETTOLITRI"] == DBNull.Value ? 0 : Convert.ToDouble(DataReaders["ETTOLITRI"].ToString()) * Convert.ToDouble(DataReaders["qta"].ToString());
                                            }
                                        }
                                    }
                                }
                            }
                        }
                        else if (gruppi == 1)
                        {
                            // Agent per-client loop over TIPORECORD '1' rows; the key is CLIENTE.
                            primavolta = true;

                            while (DataReaders.Read())
                            {
                                if (primavolta == true)
                                {
                                    tipgru = DataReaders["CLIENTE"].ToString();
                                    // Client name preference: NOME_CLI from STATISTICHE, then
                                    // RagioneSociale1 from AnagraficaClienti, then the client
                                    // code.
                                    nomecli = DataReaders["NOME_CLI"] == DBNull.Value ? "" : DataReaders["NOME_CLI"].ToString();
                                    if (nomecli == "")
                                    {
                                        nomecli = DataReaders["RagioneSociale1"] == DBNull.Value ? "" : DataReaders["RagioneSociale1"].ToString();
                                    }

                                    if (nomecli == "")
                                    {
                                        nomecli = tipgru;
                                    }

                                    primavolta = false;
                                }

                                // A new client code closes the previous client's block and emits
                                // its three rows.
                                if (tipgru != DataReaders["CLIENTE"].ToString() & primavolta == false)
                                {
                                    // Current-year row for the finished client; CodiceGruppo
                                    // receives the client code held in tipgru.
                                    var rwstat = new DefinizioneTipi.Statistiche();
                                    rwstat.Tipo_record = QUAL_RECORD;
                                    rwstat.Anno = DateTime.Today.Year.ToString();
                                    rwstat.CodiceAgente = Codicegente;
                                    rwstat.CodiceCliente = tipcli;
                                    rwstat.CodiceGruppo = tipgru;
                                    rwstat.Totale_Venduto_01 = Venduto_m[0];
                                    rwstat.Totale_Venduto_02 = Venduto_m[1];
                                    rwstat.Totale_Venduto_03 = Venduto_m[2];
                                    rwstat.Totale_Venduto_04 = Venduto_m[3];
                                    rwstat.Totale_Venduto_05 = Venduto_m[4];
                                    rwstat.Totale_Venduto_06 = Venduto_m[5];
                                    rwstat.Totale_Venduto_07 = Venduto_m[6];
                                    rwstat.Totale_Venduto_08 = Venduto_m[7];
                                    rwstat.Totale_Venduto_09 = Venduto_m[8];
                                    rwstat.Totale_Venduto_10 = Venduto_m[9];
                                    rwstat.Totale_Venduto_11 = Venduto_m[10];
                                    rwstat.Totale_Venduto_12 = Venduto_m[11];
                                    rwstat.Totale_Quantita_01 = Quantita_m[0];
                                    rwstat.Totale_Quantita_02 = Quantita_m[1];
                                    rwstat.Totale_Quantita_03 = Quantita_m[2];
                                    rwstat.Totale_Quantita_04 = Quantita_m[3];
                                    rwstat.Totale_Quantita_05 = Quantita_m[4];
                                    rwstat.Totale_Quantita_06 = Quantita_m[5];
                                    rwstat.Totale_Quantita_07 = Quantita_m[6];
                                    rwstat.Totale_Quantita_08 = Quantita_m[7];
                                    rwstat.Totale_Quantita_09 = Quantita_m[8];
                                    rwstat.Totale_Quantita_10 = Quantita_m[9];
                                    rwstat.Totale_Quantita_11 = Quantita_m[10];
                                    rwstat.Totale_Quantita_12 = Quantita_m[11];
                                    // Current-year hectolitres come from Ettolitri_m_prec, as in
                                    // the other loops.
                                    rwstat.Totale_Ettolitri_01 = Ettolitri_m_prec[0];
                                    rwstat.Totale_Ettolitri_02 = Ettolitri_m_prec[1];
                                    rwstat.Totale_Ettolitri_03 = Ettolitri_m_prec[2];
                                    rwstat.Totale_Ettolitri_04 = Ettolitri_m_prec[3];
                                    rwstat.Totale_Ettolitri_05 = Ettolitri_m_prec[4];
                                    rwstat.Totale_Ettolitri_06 = Ettolitri_m_prec[5];
                                    rwstat.Totale_Ettolitri_07 = Ettolitri_m_prec[6];
                                    rwstat.Totale_Ettolitri_08 = Ettolitri_m_prec[7];
                                    rwstat.Totale_Ettolitri_09 = Ettolitri_m_prec[8];
                                    rwstat.Totale_Ettolitri_10 = Ettolitri_m_prec[9];
                                    rwstat.Totale_Ettolitri_11 = Ettolitri_m_prec[10];
                                    rwstat.Totale_Ettolitri_12 = Ettolitri_m_prec[11];
                                    // Yearly totals and grand-total accumulation. For example, a
                                    // client with 50 in each of the twelve months gets a
                                    // Totale_Venduto_Anno of 600, and each Venduto_m_tot slot
                                    // grows by 50.
                                    for (int i = 0; i <= 11; i++)
                                    {
                                        rwstat.Totale_Venduto_Anno += Venduto_m[i];
                                        rwstat.Totale_Ettolitri_Anno = rwstat.Totale_Ettolitri_Anno + Ettolitri_m_prec[i];
                                        rwstat.Totale_Quantita_Anno = rwstat.Totale_Quantita_Anno + Quantita_m[i];
                                        Venduto_m_tot[i] = Venduto_m_tot[i] + Venduto_m[i];
                                        Quantita_m_tot[i] = Quantita_m_tot[i] + Quantita_m[i];
                                        Ettolitri_m_tot[i] = Ettolitri_m_tot[i] + Ettolitri_m_prec[i];
                                    }

                                    rwstat.Visible = "S";
                                    rwstat.Intestazione = "S";
                                    rwstat.NomeAgente = Nomeagente;
                                    // The name is taken from the reader's current row, which is
                                    // already on the next client: NOME_CLI first, then
                                    // RagioneSociale1.
                                    rwstat.NomeCliente = DataReaders["NOME_CLI"] == DBNull.Value ? "" : DataReaders["NOME_CLI"].ToString();
                                    if (rwstat.NomeCliente == "")
                                    {
                                        rwstat.NomeCliente = DataReaders["RagioneSociale1"] == DBNull.Value ? "" : DataReaders["RagioneSociale1"].ToString();
                                    }

                                    // DescrizioneGruppo keeps the finished client's name from
                                    // nomecli.
                                    rwstat.DescrizioneGruppo = nomecli;
                                    rwstat.SubTotale = "";
                                    rwstat.Tipo_Valore = quale_val.ToString();
                                    list_statistiche.Add(rwstat);
                                    // Previous-year row, built from the _prec arrays and
                                    // Ettolitri_m.
                                    var rwstat_prec = new DefinizioneTipi.Statistiche();
                                    rwstat_prec.Tipo_record = QUAL_RECORD;
                                    rwstat_prec.Anno = (DateTime.Today.Year - 1).ToString();
                                    rwstat_prec.CodiceAgente = Codicegente;
                                    rwstat_prec.CodiceCliente = tipcli;
                                    rwstat_prec.CodiceGruppo = tipgru;
                                    rwstat_prec.Totale_Venduto_01 = Venduto_m_prec[0];
                                    rwstat_prec.Totale_Venduto_02 = Venduto_m_prec[1];
                                    rwstat_prec.Totale_Venduto_03 = Venduto_m_prec[2];
                                    rwstat_prec.Totale_Venduto_04 = Venduto_m_prec[3];
                                    rwstat_prec.Totale_Venduto_05 = Venduto_m_prec[4];
                                    rwstat_prec.Totale_Venduto_06 = Venduto_m_prec[5];
                                    rwstat_prec.Totale_Venduto_07 = Venduto_m_prec[6];
                                    rwstat_prec.Totale_Venduto_08 = Venduto_m_prec[7];
                                    rwstat_prec.Totale_Venduto_09 = Venduto_m_prec[8];
                                    rwstat_prec.Totale_Venduto_10 = Venduto_m_prec[9];
                                    rwstat_prec.Totale_Venduto_11 = Venduto_m_prec[10];
                                    rwstat_prec.Totale_Venduto_12 = Venduto_m_prec[11];
                                    rwstat_prec.Totale_Quantita_01 = Quantita_m_prec[0];
                                    rwstat_prec.Totale_Quantita_02 = Quantita_m_prec[1];
                                    rwstat_prec.Totale_Quantita_03 = Quantita_m_prec[2];
                                    rwstat_prec.Totale_Quantita_04 = Quantita_m_prec[3];
                                    rwstat_prec.Totale_Quantita_05 = Quantita_m_prec[4];
                                    rwstat_prec.Totale_Quantita_06 = Quantita_m_prec[5];
                                    rwstat_prec.Totale_Quantita_07 = Quantita_m_prec[6];
                                    rwstat_prec.Totale_Quantita_08 = Quantita_m_prec[7];
                                    rwstat_prec.Totale_Quantita_09 = Quantita_m_prec[8];
                                    rwstat_prec.Totale_Quantita_10 = Quantita_m_prec[9];
                                    rwstat_prec.Totale_Quantita_11 = Quantita_m_prec[10];
                                    rwstat_prec.Totale_Quantita_12 = Quantita_m_prec[11];
                                    rwstat_prec.Totale_Ettolitri_01 = Ettolitri_m[0];
                                    rwstat_prec.Totale_Ettolitri_02 = Ettolitri_m[1];
                                    rwstat_prec.Totale_Ettolitri_03 = Ettolitri_m[2];
                                    rwstat_prec.Totale_Ettolitri_04 = Ettolitri_m[3];
                                    rwstat_prec.Totale_Ettolitri_05 = Ettolitri_m[4];
                                    rwstat_prec.Totale_Ettolitri_06 = Ettolitri_m[5];
                                    rwstat_prec.Totale_Ettolitri_07 = Ettolitri_m[6];
                                    rwstat_prec.Totale_Ettolitri_08 = Ettolitri_m[7];
                                    rwstat_prec.Totale_Ettolitri_09 = Ettolitri_m[8];
                                    rwstat_prec.Totale_Ettolitri_10 = Ettolitri_m[9];
                                    rwstat_prec.Totale_Ettolitri_11 = Ettolitri_m[10];
                                    rwstat_prec.Totale_Ettolitri_12 = Ettolitri_m[11];
                                    // Accumulates last-year figures into the _prec_tot arrays.
                                    for (int i = 0; i <= 11; i++)
                                    {
                                        rwstat_prec.Totale_Venduto_Anno += Venduto_m_prec[i];
                                        rwstat_prec.Totale_Ettolitri_Anno = rwstat_prec.Totale_Ettolitri_Anno + Ettolitri_m[i];
                                        rwstat_prec.Totale_Quantita_Anno = rwstat_prec.Totale_Quantita_Anno + Quantita_m_prec[i];
                                        Venduto_m_prec_tot[i] = Venduto_m_prec_tot[i] + Venduto_m_prec[i];
                                        Quantita_m_prec_tot[i] = Quantita_m_prec_tot[i] + Quantita_m_prec[i];
                                        Ettolitri_m_prec_tot[i] = Ettolitri_m_prec_tot[i] + Ettolitri_m[i];
                                    }

                                    rwstat_prec.Visible = "S";
                                    rwstat_prec.Intestazione = "";
                                    rwstat_prec.NomeAgente = Nomeagente;
                                    // Same preference as the current-year row: NOME_CLI, then
                                    // RagioneSociale1.
                                    rwstat_prec.NomeCliente = DataReaders["NOME_CLI"] == DBNull.Value ? "" : DataReaders["NOME_CLI"].ToString();
                                    if (rwstat_prec.NomeCliente == "")
                                    {
                                        rwstat_prec.NomeCliente = DataReaders["RagioneSociale1"] == DBNull.Value ? "" : DataReaders["RagioneSociale1"].ToString();
                                    }

                                    rwstat_prec.DescrizioneGruppo = "";
                                    rwstat_prec.SubTotale = "";
                                    rwstat_prec.Tipo_Valore = quale_val.ToString();
                                    list_statistiche.Add(rwstat_prec);
                                    // Percentage row for the finished client.
                                    var rwstat_diff = new DefinizioneTipi.Statistiche();
                                    rwstat_diff.Tipo_record = QUAL_RECORD;
                                    rwstat_diff.Anno = "Dis %";
                                    rwstat_diff.CodiceAgente = Codicegente;
                                    rwstat_diff.CodiceCliente = tipcli;
                                    rwstat_diff.CodiceGruppo = tipgru;
                                    // Month-by-month change relative to last year. It is skipped
                                    // whenever either side is zero, which also keeps the division
                                    // from using a zero divisor. For example, 90 against 60 gives
                                    // 50.
                                    if (Venduto_m_prec[0] != 0 && Venduto_m[0] != 0)
                                    {
                                        rwstat_diff.Dis_Venduto_01 = (Venduto_m[0] - Venduto_m_prec[0]) / Venduto_m_prec[0] * 100;
                                    }

                                    if (Venduto_m_prec[1] != 0 && Venduto_m[1] != 0)
                                    {
                                        rwstat_diff.Dis_Venduto_02 = (Venduto_m[1] - Venduto_m_prec[1]) / Venduto_m_prec[1] * 100;
                                    }

                                    if (Venduto_m_prec[2] != 0 && Venduto_m[2] != 0)
                                    {
                                        rwstat_diff.Dis_Venduto_03 = (Venduto_m[2] - Venduto_m_prec[2]) / Venduto_m_prec[2] * 100;
                                    }

                                    if (Venduto_m_prec[3] != 0 && Venduto_m[3] != 0)
                                    {
                                        rwstat_diff.Dis_Venduto_04 = (Venduto_m[3] - Venduto_m_prec[3]) / Venduto_m_prec[3] * 100;
                                    }

                                    if (Venduto_m_prec[4] != 0 && Venduto_m[4] != 0)
                                    {
                                        rwstat_diff.Dis_Venduto_05 = (Venduto_m[4] - Venduto_m_prec[4]) / Venduto_m_prec[4] * 100;
                                    }

                                    if (Venduto_m_prec[5] != 0 && Venduto_m[5] != 0)
                                    {
                                        rwstat_diff.Dis_Venduto_06 = (Venduto_m[5] - Venduto_m_prec[5]) / Venduto_m_prec[5] * 100;
                                    }

                                    if (Venduto_m_prec[6] != 0 && Venduto_m[6] != 0)
                                    {
                                        rwstat_diff.Dis_Venduto_07 = (Venduto_m[6] - Venduto_m_prec[6]) / Venduto_m_prec[6] * 100;
                                    }

                                    if (Venduto_m_prec[7] != 0 && Venduto_m[7] != 0)
                                    {
                                        rwstat_diff.Dis_Venduto_08 = (Venduto_m[7] - Venduto_m_prec[7]) / Venduto_m_prec[7] * 100;
                                    }

                                    if (Venduto_m_prec[8] != 0 && Venduto_m[8] != 0)
                                    {
                                        rwstat_diff.Dis_Venduto_09 = (Venduto_m[8] - Venduto_m_prec[8]) / Venduto_m_prec[8] * 100;
                                    }

                                    if (Venduto_m_prec[9] != 0 && Venduto_m[9] != 0)
                                    {
                                        rwstat_diff.Dis_Venduto_10 = (Venduto_m[9] - Venduto_m_prec[9]) / Venduto_m_prec[9] * 100;
                                    }

                                    if (Venduto_m_prec[10] != 0 && Venduto_m[10] != 0)
                                    {
                                        rwstat_diff.Dis_Venduto_11 = (Venduto_m[10] - Venduto_m_prec[10]) / Venduto_m_prec[10] * 100;
                                    }

                                    if (Venduto_m_prec[11] != 0 && Venduto_m[11] != 0)
                                    {
                                        rwstat_diff.Dis_Venduto_12 = (Venduto_m[11] - Venduto_m_prec[11]) / Venduto_m_prec[11] * 100;
                                    }
                                    // Yearly change, again only when both totals are non-zero. For
                                    // example, 660 now against 600 gives 10.
                                    if (rwstat.Totale_Venduto_Anno != 0 && rwstat_prec.Totale_Venduto_Anno != 0)
                                    {
                                        rwstat_diff.Dis_Venduto_Anno = (rwstat.Totale_Venduto_Anno - rwstat_prec.Totale_Venduto_Anno) / rwstat_prec.Totale_Venduto_Anno * 100;
                                    }

                                    rwstat_diff.Visible = "S";
                                    rwstat_diff.Intestazione = "";
                                    rwstat_diff.NomeAgente = Nomeagente;
                                    rwstat_diff.NomeCliente = DataReaders["NOME_CLI"] == DBNull.Value ? "" : DataReaders["NOME_CLI"].ToString();
                                    if (rwstat_diff.NomeCliente == "")
                                    {
                                        rwstat_diff.NomeCliente = DataReaders["RagioneSociale1"] == DBNull.Value ? "" : DataReaders["RagioneSociale1"].ToString();
                                    }

                                    rwstat_diff.DescrizioneGruppo = "";
                                    rwstat_diff.Tipo_Valore = quale_val.ToString();
                                    rwstat_diff.SubTotale = "D";
                                    list_statistiche.Add(rwstat_diff);
                                    // Here Agente is true, so with quale_val 0, x becomes NOME_CLI
                                    // or the unmatched-client label. With any other quale_val it
                                    // stays "Non trovato".
                                    string x = "Non trovato";
                                    if (Agente && quale_val == 0)
                                    {
                                        if (DataReaders["NOME_CLI"] != DBNull.Value)
                                        {
                                            x = DataReaders["NOME_CLI"].ToString();
                                        }
                                        else
                                        {
                                            x = " Cliente non abbinato";
                                        }
                                    }

                                    // A blank name is treated like a missing one.
                                    if (x.Trim() == "")
                                    {
                                        x = " Cliente non abbinato";
                                    }

                                    // The key is updated only after the finished client's rows are
                                    // in the list; a null code becomes "xd".
                                    tipgru = DataReaders["CLIENTE"] == DBNull.Value ? "xd" : DataReaders["CLIENTE"].ToString();

                                    // New client's name: NOME_CLI, otherwise RagioneSociale1 (or x
                                    // when RagioneSociale1 is null), and finally the client code
                                    // if the result is still empty.
                                    nomecli = DataReaders["NOME_CLI"] == DBNull.Value ? "" : DataReaders["NOME_CLI"].ToString();

                                    if (nomecli == "")
                                    {
                                        nomecli = DataReaders["RagioneSociale1"] == DBNull.Value ? x : DataReaders["RagioneSociale1"].ToString();
                                    }

                                    if (nomecli == "")
                                    {
                                        nomecli = tipgru;
                                    }

                                    // Resets the per-key months; the grand totals continue.
                                    for (int i = 0; i <= 11; i++)
                                    {
                                        Venduto_m[i] = 0;
                                        Venduto_m_prec[i] = 0;
                                        Quantita_m[i] = 0;
                                        Quantita_m_prec[i] = 0;
                                        Ettolitri_m[i] = 0;
                                        Ettolitri_m_prec[i] = 0;
                                    }

                                    // Stores the first month of the new client, with the same -1
                                    // convention for a null month or year.
                                    MESI = (DataReaders["mese"] != DBNull.Value ? Convert.ToInt16(DataReaders["mese"].ToString()) : -1);
                                    ann = (DataReaders["anno"] != DBNull.Value ? Convert.ToInt16(DataReaders["anno"].ToString()) : -1);
                                    if ((MESI >= 1 && MESI <= 12))
                                    {
                                        if (ann == DateTime.Today.Year - 1)
                                        {
                                            Venduto_m_prec[MESI - 1] = DataReaders["Fatturato"] == DBNull.Value ? 0 : Convert.ToDouble(DataReaders["Fatturato"].ToString());
                                            Quantita_m_prec[MESI - 1] = DataReaders["qta"] == DBNull.Value ? 0 : Convert.ToDouble(DataReaders["qta"].ToString());
                                            // Here hectolitres come straight from the summed
                                            // ETTOLIT column, unlike the per-article path, which
                                            // multiplies ETTOLITRI by quantity.
                                            Ettolitri_m[MESI - 1] = DataReaders["ETTOLIT"] == DBNull.Value ? 0 : Convert.ToDouble(DataReaders["ETTOLIT"].ToString());
                                        }
                                        else
                                        {
                                            Venduto_m[MESI - 1] = DataReaders["Fatturato"] == DBNull.Value ? 0 : Convert.ToDouble(DataReaders["Fatturato"].ToString());
                                            Quantita_m[MESI - 1] = DataReaders["qta"] == DBNull.Value ? 0 : Convert.ToDouble(DataReaders["qta"].ToString());
                                            Ettolitri_m_prec[MESI - 1] = DataReaders["ETTOLIT"] == DBNull.Value ? 0 : Convert.ToDouble(DataReaders["ETTOLIT"].ToString());
                                        }
                                    }
                                }
                                else
                                {
                                    // Same client as before: only this month is recorded.
                                    MESI = (DataReaders["mese"] != DBNull.Value ? Convert.ToInt16(DataReaders["mese"].ToString()) : -1);
                                    ann = (DataReaders["anno"] != DBNull.Value ? Convert.ToInt16(DataReaders["anno"].ToString()) : -1);
                                    if ((MESI >= 1 && MESI <= 12))
                                    {
                                        if (ann == DateTime.Today.Year - 1)
                                        {
                                            Venduto_m_prec[MESI - 1] = DataReaders["Fatturato"] == DBNull.Value ? 0 : Convert.ToDouble(DataReaders["Fatturato"].ToString());
                                            Quantita_m_prec[MESI - 1] = DataReaders["qta"] == DBNull.Value ? 0 : Convert.ToDouble(DataReaders["qta"].ToString());
                                            Ettolitri_m[MESI - 1] = DataReaders["ETTOLIT"] == DBNull.Value ? 0 : Convert.ToDouble(DataReaders["ETTOLIT"].ToString());
                                        }
                                        else
                                        {
                                            Venduto_m[MESI - 1] = DataReaders["Fatturato"] == DBNull.Value ? 0 : Convert.ToDouble(DataReaders["Fatturato"].ToString());
                                            Quantita_m[MESI - 1] = DataReaders["qta"] == DBNull.Value ? 0 : Convert.ToDouble(DataReaders["qta"].ToString());
                                            Ettolitri_m_prec[MESI - 1] = DataReaders["ETTOLIT"] == DBNull.Value ? 0 : Convert.ToDouble(DataReaders["ETTOLIT"].ToString());
                                        }
                                    }
                                }
                            }
                        }
                        else
                        {
                            // Agent per-agent loop over TIPORECORD '0' rows. CLIENTE carries the
                            // agent code and RagioneSociale1 carries the agent name from AGENTI.
                            primavolta = true;

                            while (DataReaders.Read())
                            {
                                if (primavolta == true)
                                {
                                    // Seeds the key and name; an agent missing from AGENTI has a
                                    // null name and shows its code instead.
                                    tipgru = DataReaders["CLIENTE"].ToString();
                                    nomecli = DataReaders["RagioneSociale1"] == DBNull.Value ? "" : DataReaders["RagioneSociale1"].ToString();
                                    if (nomecli == "")
                                    {
                                        nomecli = tipgru;
                                    }

                                    primavolta = false;
                                }

                                // A new agent code closes the previous agent's block.
                                if (tipgru != DataReaders["CLIENTE"].ToString() & primavolta == false)
                                {
                                    // Current-year row for the finished agent; CodiceGruppo
                                    // receives the agent code.
                                    var rwstat = new DefinizioneTipi.Statistiche();
                                    rwstat.Tipo_record = QUAL_RECORD;
                                    rwstat.Anno = DateTime.Today.Year.ToString();
                                    rwstat.CodiceAgente = Codicegente;
                                    rwstat.CodiceCliente = tipcli;
                                    rwstat.CodiceGruppo = tipgru;
                                    rwstat.Totale_Venduto_01 = Venduto_m[0];
                                    rwstat.Totale_Venduto_02 = Venduto_m[1];
                                    rwstat.Totale_Venduto_03 = Venduto_m[2];
                                    rwstat.Totale_Venduto_04 = Venduto_m[3];
                                    rwstat.Totale_Venduto_05 = Venduto_m[4];
                                    rwstat.Totale_Venduto_06 = Venduto_m[5];
                                    rwstat.Totale_Venduto_07 = Venduto_m[6];
                                    rwstat.Totale_Venduto_08 = Venduto_m[7];
                                    rwstat.Totale_Venduto_09 = Venduto_m[8];
                                    rwstat.Totale_Venduto_10 = Venduto_m[9];
                                    rwstat.Totale_Venduto_11 = Venduto_m[10];
                                    rwstat.Totale_Venduto_12 = Venduto_m[11];
                                    rwstat.Totale_Quantita_01 = Quantita_m[0];
                                    rwstat.Totale_Quantita_02 = Quantita_m[1];
                                    rwstat.Totale_Quantita_03 = Quantita_m[2];
                                    rwstat.Totale_Quantita_04 = Quantita_m[3];
                                    rwstat.Totale_Quantita_05 = Quantita_m[4];
                                    rwstat.Totale_Quantita_06 = Quantita_m[5];
                                    rwstat.Totale_Quantita_07 = Quantita_m[6];
                                    rwstat.Totale_Quantita_08 = Quantita_m[7];
                                    rwstat.Totale_Quantita_09 = Quantita_m[8];
                                    rwstat.Totale_Quantita_10 = Quantita_m[9];
                                    rwstat.Totale_Quantita_11 = Quantita_m[10];
                                    rwstat.Totale_Quantita_12 = Quantita_m[11];
                                    rwstat.Totale_Ettolitri_01 = Ettolitri_m_prec[0];
                                    rwstat.Totale_Ettolitri_02 = Ettolitri_m_prec[1];
                                    rwstat.Totale_Ettolitri_03 = Ettolitri_m_prec[2];
                                    rwstat.Totale_Ettolitri_04 = Ettolitri_m_prec[3];
                                    rwstat.Totale_Ettolitri_05 = Ettolitri_m_prec[4];
                                    rwstat.Totale_Ettolitri_06 = Ettolitri_m_prec[5];
                                    rwstat.Totale_Ettolitri_07 = Ettolitri_m_prec[6];
                                    rwstat.Totale_Ettolitri_08 = Ettolitri_m_prec[7];
                                    rwstat.Totale_Ettolitri_09 = Ettolitri_m_prec[8];
                                    rwstat.Totale_Ettolitri_10 = Ettolitri_m_prec[9];
                                    rwstat.Totale_Ettolitri_11 = Ettolitri_m_prec[10];
                                    rwstat.Totale_Ettolitri_12 = Ettolitri_m_prec[11];
                                    // Yearly totals for the agent and grand-total accumulation,
                                    // the same as in the other loops.
                                    for (int i = 0; i <= 11; i++)
                                    {
                                        rwstat.Totale_Venduto_Anno += Venduto_m[i];
                                        rwstat.Totale_Ettolitri_Anno = rwstat.Totale_Ettolitri_Anno + Ettolitri_m_prec[i];
                                        rwstat.Totale_Quantita_Anno = rwstat.Totale_Quantita_Anno + Quantita_m[i];
                                        Venduto_m_tot[i] = Venduto_m_tot[i] + Venduto_m[i];
                                        Quantita_m_tot[i] = Quantita_m_tot[i] + Quantita_m[i];
                                        Ettolitri_m_tot[i] = Ettolitri_m_tot[i] + Ettolitri_m_prec[i];
                                    }

                                    rwstat.Visible = "S";
                                    rwstat.Intestazione = "S";
                                    rwstat.NomeAgente = Nomeagente;
                                    // NomeCliente comes from the reader's current row, which is
                                    // already on the next agent.
                                    rwstat.NomeCliente = DataReaders["RagioneSociale1"] == DBNull.Value ? "" : DataReaders["RagioneSociale1"].ToString();
                                    rwstat.DescrizioneGruppo = nomecli;
                                    rwstat.SubTotale = "";
                                    rwstat.Tipo_Valore = quale_val.ToString();
                                    list_statistiche.Add(rwstat);
                                    // Previous-year row for the finished agent.
                                    var rwstat_prec = new DefinizioneTipi.Statistiche();
                                    rwstat_prec.Tipo_record = QUAL_RECORD;
                                    rwstat_prec.Anno = (DateTime.Today.Year - 1).ToString();
                                    rwstat_prec.CodiceAgente = Codicegente;
                                    rwstat_prec.CodiceCliente = tipcli;
                                    rwstat_prec.CodiceGruppo = tipgru;
                                    rwstat_prec.Totale_Venduto_01 = Venduto_m_prec[0];
                                    rwstat_prec.Totale_Venduto_02 = Venduto_m_prec[1];
                                    rwstat_prec.Totale_Venduto_03 = Venduto_m_prec[2];
                                    rwstat_prec.Totale_Venduto_04 = Venduto_m_prec[3];
                                    rwstat_prec.Totale_Venduto_05 = Venduto_m_prec[4];
                                    rwstat_prec.Totale_Venduto_06 = Venduto_m_prec[5];
                                    rwstat_prec.Totale_Venduto_07 = Venduto_m_prec[6];
                                    rwstat_prec.Totale_Venduto_08 = Venduto_m_prec[7];
                                    rwstat_prec.Totale_Venduto_09 = Venduto_m_prec[8];
                                    rwstat_prec.Totale_Venduto_10 = Venduto_m_prec[9];
                                    rwstat_prec.Totale_Venduto_11 = Venduto_m_prec[10];
                                    rwstat_prec.Totale_Venduto_12 = Venduto_m_prec[11];
                                    rwstat_prec.Totale_Quantita_01 = Quantita_m_prec[0];
                                    rwstat_prec.Totale_Quantita_02 = Quantita_m_prec[1];
                                    rwstat_prec.Totale_Quantita_03 = Quantita_m_prec[2];
                                    rwstat_prec.Totale_Quantita_04 = Quantita_m_prec[3];
                                    rwstat_prec.Totale_Quantita_05 = Quantita_m_prec[4];
                                    rwstat_prec.Totale_Quantita_06 = Quantita_m_prec[5];
                                    rwstat_prec.Totale_Quantita_07 = Quantita_m_prec[6];
                                    rwstat_prec.Totale_Quantita_08 = Quantita_m_prec[7];
                                    rwstat_prec.Totale_Quantita_09 = Quantita_m_prec[8];
                                    rwstat_prec.Totale_Quantita_10 = Quantita_m_prec[9];
                                    rwstat_prec.Totale_Quantita_11 = Quantita_m_prec[10];
                                    rwstat_prec.Totale_Quantita_12 = Quantita_m_prec[11];
                                    rwstat_prec.Totale_Ettolitri_01 = Ettolitri_m[0];
                                    rwstat_prec.Totale_Ettolitri_02 = Ettolitri_m[1];
                                    rwstat_prec.Totale_Ettolitri_03 = Ettolitri_m[2];
                                    rwstat_prec.Totale_Ettolitri_04 = Ettolitri_m[3];
                                    rwstat_prec.Totale_Ettolitri_05 = Ettolitri_m[4];
                                    rwstat_prec.Totale_Ettolitri_06 = Ettolitri_m[5];
                                    rwstat_prec.Totale_Ettolitri_07 = Ettolitri_m[6];
                                    rwstat_prec.Totale_Ettolitri_08 = Ettolitri_m[7];
                                    rwstat_prec.Totale_Ettolitri_09 = Ettolitri_m[8];
                                    rwstat_prec.Totale_Ettolitri_10 = Ettolitri_m[9];
                                    rwstat_prec.Totale_Ettolitri_11 = Ettolitri_m[10];
                                    rwstat_prec.Totale_Ettolitri_12 = Ettolitri_m[11];
                                    for (int i = 0; i <= 11; i++)
                                    {
                                        rwstat_prec.Totale_Venduto_Anno += Venduto_m_prec[i];
                                        rwstat_prec.Totale_Ettolitri_Anno = rwstat_prec.Totale_Ettolitri_Anno + Ettolitri_m[i];
                                        rwstat_prec.Totale_Quantita_Anno = rwstat_prec.Totale_Quantita_Anno + Quantita_m_prec[i];
                                        Venduto_m_prec_tot[i] = Venduto_m_prec_tot[i] + Venduto_m_prec[i];
                                        Quantita_m_prec_tot[i] = Quantita_m_prec_tot[i] + Quantita_m_prec[i];
                                        Ettolitri_m_prec_tot[i] = Ettolitri_m_prec_tot[i] + Ettolitri_m[i];
                                    }

                                    rwstat_prec.Visible = "S";
                                    rwstat_prec.Intestazione = "";
                                    rwstat_prec.NomeAgente = Nomeagente;
                                    rwstat_prec.NomeCliente = DataReaders["RagioneSociale1"] == DBNull.Value ? "" : DataReaders["RagioneSociale1"].ToString();
                                    rwstat_prec.DescrizioneGruppo = "";
                                    rwstat_prec.SubTotale = "";
                                    rwstat_prec.Tipo_Valore = quale_val.ToString();
                                    list_statistiche.Add(rwstat_prec);
                                    // Percentage row for the finished agent.
                                    var rwstat_diff = new DefinizioneTipi.Statistiche();
                                    rwstat_diff.Tipo_record = QUAL_RECORD;
                                    rwstat_diff.Anno = "Dis %";
                                    rwstat_diff.CodiceAgente = Codicegente;
                                    rwstat_diff.CodiceCliente = tipcli;
                                    rwstat_diff.CodiceGruppo = tipgru;
                                    // Monthly change with the same both-non-zero rule. For
                                    // example, 75 against 100 gives -25.
                                    if (Venduto_m_prec[0] != 0 && Venduto_m[0] != 0)
                                    {
                                        rwstat_diff.Dis_Venduto_01 = (Venduto_m[0] - Venduto_m_prec[0]) / Venduto_m_prec[0] * 100;
                                    }

                                    if (Venduto_m_prec[1] != 0 && Venduto_m[1] != 0)
                                    {
                                        rwstat_diff.Dis_Venduto_02 = (Venduto_m[1] - Venduto_m_prec[1]) / Venduto_m_prec[1] * 100;
                                    }

                                    if (Venduto_m_prec[2] != 0 && Venduto_m[2] != 0)
                                    {
                                        rwstat_diff.Dis_Venduto_03 = (Venduto_m[2] - Venduto_m_prec[2]) / Venduto_m_prec[2] * 100;
                                    }

                                    if (Venduto_m_prec[3] != 0 && Venduto_m[3] != 0)
                                    {
                                        rwstat_diff.Dis_Venduto_04 = (Venduto_m[3] - Venduto_m_prec[3]) / Venduto_m_prec[3] * 100;
                                    }

                                    if (Venduto_m_prec[4] != 0 && Venduto_m[4] != 0)
                                    {
                                        rwstat_diff.Dis_Venduto_05 = (Venduto_m[4] - Venduto_m_prec[4]) / Venduto_m_prec[4] * 100;
                                    }

                                    if (Venduto_m_prec[5] != 0 && Venduto_m[5] != 0)
                                    {
                                        rwstat_diff.Dis_Venduto_06 = (Venduto_m[5] - Venduto_m_prec[5]) / Venduto_m_prec[5] * 100;
                                    }

                                    if (Venduto_m_prec[6] != 0 && Venduto_m[6] != 0)
                                    {
                                        rwstat_diff.Dis_Venduto_07 = (Venduto_m[6] - Venduto_m_prec[6]) / Venduto_m_prec[6] * 100;
                                    }

                                    if (Venduto_m_prec[7] != 0 && Venduto_m[7] != 0)
                                    {
                                        rwstat_diff.Dis_Venduto_08 = (Venduto_m[7] - Venduto_m_prec[7]) / Venduto_m_prec[7] * 100;
                                    }

                                    if (Venduto_m_prec[8] != 0 && Venduto_m[8] != 0)
                                    {
                                        rwstat_diff.Dis_Venduto_09 = (Venduto_m[8] - Venduto_m_prec[8]) / Venduto_m_prec[8] * 100;
                                    }

                                    if (Venduto_m_prec[9] != 0 && Venduto_m[9] != 0)
                                    {
                                        rwstat_diff.Dis_Venduto_10 = (Venduto_m[9] - Venduto_m_prec[9]) / Venduto_m_prec[9] * 100;
                                    }

                                    if (Venduto_m_prec[10] != 0 && Venduto_m[10] != 0)
                                    {
                                        rwstat_diff.Dis_Venduto_11 = (Venduto_m[10] - Venduto_m_prec[10]) / Venduto_m_prec[10] * 100;
                                    }

                                    if (Venduto_m_prec[11] != 0 && Venduto_m[11] != 0)
                                    {
                                        rwstat_diff.Dis_Venduto_12 = (Venduto_m[11] - Venduto_m_prec[11]) / Venduto_m_prec[11] * 100;
                                    }
                                    // Yearly change, only when both totals are non-zero.
                                    if (rwstat.Totale_Venduto_Anno != 0 && rwstat_prec.Totale_Venduto_Anno != 0)
                                    {
                                        rwstat_diff.Dis_Venduto_Anno = (rwstat.Totale_Venduto_Anno - rwstat_prec.Totale_Venduto_Anno) / rwstat_prec.Totale_Venduto_Anno * 100;
                                    }

                                    rwstat_diff.Visible = "S";
                                    rwstat_diff.Intestazione = "";
                                    rwstat_diff.NomeAgente = Nomeagente;
                                    rwstat_diff.NomeCliente = DataReaders["RagioneSociale1"] == DBNull.Value ? "" : DataReaders["RagioneSociale1"].ToString();
                                    rwstat_diff.DescrizioneGruppo = "";
                                    rwstat_diff.Tipo_Valore = quale_val.ToString();
                                    rwstat_diff.SubTotale = "D";
                                    list_statistiche.Add(rwstat_diff);
                                    // Moves to the new agent code; a null code becomes "xd".
                                    tipgru = DataReaders["CLIENTE"] == DBNull.Value ? "xd" : DataReaders["CLIENTE"].ToString();
                                    // Unlike the seeding step, a null name here becomes "Non
                                    // trovato"; an empty name still falls back to the code.
                                    nomecli = DataReaders["RagioneSociale1"] == DBNull.Value ? "Non trovato" : DataReaders["RagioneSociale1"].ToString();
                                    if (nomecli == "")
                                    {
                                        nomecli = tipgru;
                                    }

                                    // Resets the per-key months for the new agent.
                                    for (int i = 0; i <= 11; i++)
                                    {
                                        Venduto_m[i] = 0;
                                        Venduto_m_prec[i] = 0;
                                        Quantita_m[i] = 0;
                                        Quantita_m_prec[i] = 0;
                                        Ettolitri_m[i] = 0;
                                        Ettolitri_m_prec[i] = 0;
                                    }

                                    // Stores the new agent's first month.
                                    MESI = (DataReaders["mese"] != DBNull.Value ? Convert.ToInt16(DataReaders["mese"].ToString()) : -1);
                                    ann = (DataReaders["anno"] != DBNull.Value ? Convert.ToInt16(DataReaders["anno"].ToString()) : -1);
                                    if ((MESI >= 1 && MESI <= 12))
                                    {
                                        if (ann == DateTime.Today.Year - 1)
                                        {
                                            Venduto_m_prec[MESI - 1] = DataReaders["Fatturato"] == DBNull.Value ? 0 : Convert.ToDouble(DataReaders["Fatturato"].ToString());
                                            Quantita_m_prec[MESI - 1] = DataReaders["qta"] == DBNull.Value ? 0 : Convert.ToDouble(DataReaders["qta"].ToString());
                                            Ettolitri_m[MESI - 1] = DataReaders["ETTOLIT"] == DBNull.Value ? 0 : Convert.ToDouble(DataReaders["ETTOLIT"].ToString());
                                        }
                                        else
                                        {
                                            Venduto_m[MESI - 1] = DataReaders["Fatturato"] == DBNull.Value ? 0 : Convert.ToDouble(DataReaders["Fatturato"].ToString());
                                            Quantita_m[MESI - 1] = DataReaders["qta"] == DBNull.Value ? 0 : Convert.ToDouble(DataReaders["qta"].ToString());
                                            Ettolitri_m_prec[MESI - 1] = DataReaders["ETTOLIT"] == DBNull.Value ? 0 : Convert.ToDouble(DataReaders["ETTOLIT"].ToString());
                                        }
                                    }
                                }
                                else
                                {
                                    // Same agent: this month is stored.
                                    MESI = (DataReaders["mese"] != DBNull.Value ? Convert.ToInt16(DataReaders["mese"].ToString()) : -1);
                                    ann = (DataReaders["anno"] != DBNull.Value ? Convert.ToInt16(DataReaders["anno"].ToString()) : -1);
                                    if ((MESI >= 1 && MESI <= 12))
                                    {
                                        if (ann == DateTime.Today.Year - 1)
                                        {
                                            Venduto_m_prec[MESI - 1] = DataReaders["Fatturato"] == DBNull.Value ? 0 : Convert.ToDouble(DataReaders["Fatturato"].ToString());
                                            Quantita_m_prec[MESI - 1] = DataReaders["qta"] == DBNull.Value ? 0 : Convert.ToDouble(DataReaders["qta"].ToString());
                                            Ettolitri_m[MESI - 1] = DataReaders["ETTOLIT"] == DBNull.Value ? 0 : Convert.ToDouble(DataReaders["ETTOLIT"].ToString());
                                        }
                                        else
                                        {
                                            Venduto_m[MESI - 1] = DataReaders["Fatturato"] == DBNull.Value ? 0 : Convert.ToDouble(DataReaders["Fatturato"].ToString());
                                            Quantita_m[MESI - 1] = DataReaders["qta"] == DBNull.Value ? 0 : Convert.ToDouble(DataReaders["qta"].ToString());
                                            Ettolitri_m_prec[MESI - 1] = DataReaders["ETTOLIT"] == DBNull.Value ? 0 : Convert.ToDouble(DataReaders["ETTOLIT"].ToString());
                                        }
                                    }
                                }
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        // The exception message is kept in a local and not passed on. A failing
                        // query or conversion therefore leaves the completed blocks in the list,
                        // and execution goes on to flush the current block and append the totals.
                        var xx = ex.Message;
                    }

                    // Flushes the last block, which no key change closes. It runs only when some
                    // current-year or last-year monthly value is non-zero, so a block with only
                    // quantities or hectolitres, or an empty result set, adds no rows and nothing
                    // to the grand totals. For the non-agent group path, this is the only place
                    // where rows are built inline.
                    if (Venduto_m[0] != 0 || Venduto_m[1] != 0 || Venduto_m[2] != 0 || Venduto_m[3] != 0 || Venduto_m[4] != 0 || Venduto_m[5] != 0 || Venduto_m[6] != 0 || Venduto_m[7] != 0 || Venduto_m[8] != 0 || Venduto_m[9] != 0 || Venduto_m[10] != 0 || Venduto_m[11] != 0
                        || Venduto_m_prec[0] != 0 || Venduto_m_prec[1] != 0 || Venduto_m_prec[2] != 0 || Venduto_m_prec[3] != 0 || Venduto_m_prec[4] != 0 || Venduto_m_prec[5] != 0 || Venduto_m_prec[6] != 0 || Venduto_m_prec[7] != 0 || Venduto_m_prec[8] != 0 || Venduto_m_prec[9] != 0 || Venduto_m_prec[10] != 0 || Venduto_m_prec[11] != 0)
                    {
                        // Current-year row for the last block, using the tipgru and nomecli values
                        // still held when the loop ended.
                        var rwstat = new DefinizioneTipi.Statistiche();
                        rwstat.Tipo_record = QUAL_RECORD;
                        rwstat.Anno = DateTime.Today.Year.ToString();
                        rwstat.CodiceAgente = Codicegente;
                        rwstat.CodiceCliente = tipcli;
                        rwstat.CodiceGruppo = tipgru;
                        rwstat.Totale_Venduto_01 = Venduto_m[0];
                        rwstat.Totale_Venduto_02 = Venduto_m[1];
                        rwstat.Totale_Venduto_03 = Venduto_m[2];
                        rwstat.Totale_Venduto_04 = Venduto_m[3];
                        rwstat.Totale_Venduto_05 = Venduto_m[4];
                        rwstat.Totale_Venduto_06 = Venduto_m[5];
                        rwstat.Totale_Venduto_07 = Venduto_m[6];
                        rwstat.Totale_Venduto_08 = Venduto_m[7];
                        rwstat.Totale_Venduto_09 = Venduto_m[8];
                        rwstat.Totale_Venduto_10 = Venduto_m[9];
                        rwstat.Totale_Venduto_11 = Venduto_m[10];
                        rwstat.Totale_Venduto_12 = Venduto_m[11];
                        rwstat.Totale_Quantita_01 = Quantita_m[0];
                        rwstat.Totale_Quantita_02 = Quantita_m[1];
                        rwstat.Totale_Quantita_03 = Quantita_m[2];
                        rwstat.Totale_Quantita_04 = Quantita_m[3];
                        rwstat.Totale_Quantita_05 = Quantita_m[4];
                        rwstat.Totale_Quantita_06 = Quantita_m[5];
                        rwstat.Totale_Quantita_07 = Quantita_m[6];
                        rwstat.Totale_Quantita_08 = Quantita_m[7];
                        rwstat.Totale_Quantita_09 = Quantita_m[8];
                        rwstat.Totale_Quantita_10 = Quantita_m[9];
                        rwstat.Totale_Quantita_11 = Quantita_m[10];
                        rwstat.Totale_Quantita_12 = Quantita_m[11];
                        // Current-year hectolitres again come from Ettolitri_m_prec.
                        rwstat.Totale_Ettolitri_01 = Ettolitri_m_prec[0];
                        rwstat.Totale_Ettolitri_02 = Ettolitri_m_prec[1];
                        rwstat.Totale_Ettolitri_03 = Ettolitri_m_prec[2];
                        rwstat.Totale_Ettolitri_04 = Ettolitri_m_prec[3];
                        rwstat.Totale_Ettolitri_05 = Ettolitri_m_prec[4];
                        rwstat.Totale_Ettolitri_06 = Ettolitri_m_prec[5];
                        rwstat.Totale_Ettolitri_07 = Ettolitri_m_prec[6];
                        rwstat.Totale_Ettolitri_08 = Ettolitri_m_prec[7];
                        rwstat.Totale_Ettolitri_09 = Ettolitri_m_prec[8];
                        rwstat.Totale_Ettolitri_10 = Ettolitri_m_prec[9];
                        rwstat.Totale_Ettolitri_11 = Ettolitri_m_prec[10];
                        rwstat.Totale_Ettolitri_12 = Ettolitri_m_prec[11];
                        // Adds the last block into the grand-total arrays before the total rows
                        // are built; without this step the totals would miss the final key.
                        for (int i = 0; i <= 11; i++)
                        {
                            rwstat.Totale_Venduto_Anno += Venduto_m[i];
                            rwstat.Totale_Ettolitri_Anno = rwstat.Totale_Ettolitri_Anno + Ettolitri_m_prec[i];
                            rwstat.Totale_Quantita_Anno = rwstat.Totale_Quantita_Anno + Quantita_m[i];
                            Venduto_m_tot[i] = Venduto_m_tot[i] + Venduto_m[i];
                            Quantita_m_tot[i] = Quantita_m_tot[i] + Quantita_m[i];
                            Ettolitri_m_tot[i] = Ettolitri_m_tot[i] + Ettolitri_m_prec[i];
                        }

                        rwstat.Visible = "S";
                        rwstat.Intestazione = "S";
                        rwstat.NomeAgente = Nomeagente;
                        // The reader has no current row after Read has returned false, and it is
                        // null if ExecuteReader failed, so this access may throw; the catch then
                        // sets an empty name.
                        try
                        {
                            rwstat.NomeCliente = DataReaders["RagioneSociale1"] == DBNull.Value ? "" : DataReaders["RagioneSociale1"].ToString();
                        }
                        catch
                        {
                            rwstat.NomeCliente = "";
                        }
                        rwstat.DescrizioneGruppo = nomecli;
                        rwstat.SubTotale = "";
                        rwstat.Tipo_Valore = quale_val.ToString();
                        list_statistiche.Add(rwstat);
                        // Previous-year row for the last block.
                        var rwstat_prec = new DefinizioneTipi.Statistiche();
                        rwstat_prec.Tipo_record = QUAL_RECORD;
                        rwstat_prec.Anno = (DateTime.Today.Year - 1).ToString();
                        rwstat_prec.CodiceAgente = Codicegente;
                        rwstat_prec.CodiceCliente = tipcli;
                        rwstat_prec.CodiceGruppo = tipgru;
                        rwstat_prec.Totale_Venduto_01 = Venduto_m_prec[0];
                        rwstat_prec.Totale_Venduto_02 = Venduto_m_prec[1];
                        rwstat_prec.Totale_Venduto_03 = Venduto_m_prec[2];
                        rwstat_prec.Totale_Venduto_04 = Venduto_m_prec[3];
                        rwstat_prec.Totale_Venduto_05 = Venduto_m_prec[4];
                        rwstat_prec.Totale_Venduto_06 = Venduto_m_prec[5];
                        rwstat_prec.Totale_Venduto_07 = Venduto_m_prec[6];
                        rwstat_prec.Totale_Venduto_08 = Venduto_m_prec[7];
                        rwstat_prec.Totale_Venduto_09 = Venduto_m_prec[8];
                        rwstat_prec.Totale_Venduto_10 = Venduto_m_prec[9];
                        rwstat_prec.Totale_Venduto_11 = Venduto_m_prec[10];
                        rwstat_prec.Totale_Venduto_12 = Venduto_m_prec[11];
                        rwstat_prec.Totale_Quantita_01 = Quantita_m_prec[0];
                        rwstat_prec.Totale_Quantita_02 = Quantita_m_prec[1];
                        rwstat_prec.Totale_Quantita_03 = Quantita_m_prec[2];
                        rwstat_prec.Totale_Quantita_04 = Quantita_m_prec[3];
                        rwstat_prec.Totale_Quantita_05 = Quantita_m_prec[4];
                        rwstat_prec.Totale_Quantita_06 = Quantita_m_prec[5];
                        rwstat_prec.Totale_Quantita_07 = Quantita_m_prec[6];
                        rwstat_prec.Totale_Quantita_08 = Quantita_m_prec[7];
                        rwstat_prec.Totale_Quantita_09 = Quantita_m_prec[8];
                        rwstat_prec.Totale_Quantita_10 = Quantita_m_prec[9];
                        rwstat_prec.Totale_Quantita_11 = Quantita_m_prec[10];
                        rwstat_prec.Totale_Quantita_12 = Quantita_m_prec[11];
                        // Previous-year hectolitres come from Ettolitri_m.
                        rwstat_prec.Totale_Ettolitri_01 = Ettolitri_m[0];
                        rwstat_prec.Totale_Ettolitri_02 = Ettolitri_m[1];
                        rwstat_prec.Totale_Ettolitri_03 = Ettolitri_m[2];
                        rwstat_prec.Totale_Ettolitri_04 = Ettolitri_m[3];
                        rwstat_prec.Totale_Ettolitri_05 = Ettolitri_m[4];
                        rwstat_prec.Totale_Ettolitri_06 = Ettolitri_m[5];
                        rwstat_prec.Totale_Ettolitri_07 = Ettolitri_m[6];
                        rwstat_prec.Totale_Ettolitri_08 = Ettolitri_m[7];
                        rwstat_prec.Totale_Ettolitri_09 = Ettolitri_m[8];
                        rwstat_prec.Totale_Ettolitri_10 = Ettolitri_m[9];
                        rwstat_prec.Totale_Ettolitri_11 = Ettolitri_m[10];
                        rwstat_prec.Totale_Ettolitri_12 = Ettolitri_m[11];
                        // Adds the last block's previous-year months into the _prec_tot arrays.
                        for (int i = 0; i <= 11; i++)
                        {
                            rwstat_prec.Totale_Venduto_Anno += Venduto_m_prec[i];
                            rwstat_prec.Totale_Ettolitri_Anno = rwstat_prec.Totale_Ettolitri_Anno + Ettolitri_m[i];
                            rwstat_prec.Totale_Quantita_Anno = rwstat_prec.Totale_Quantita_Anno + Quantita_m_prec[i];
                            Venduto_m_prec_tot[i] = Venduto_m_prec_tot[i] + Venduto_m_prec[i];
                            Quantita_m_prec_tot[i] = Quantita_m_prec_tot[i] + Quantita_m_prec[i];
                            Ettolitri_m_prec_tot[i] = Ettolitri_m_prec_tot[i] + Ettolitri_m[i];
                        }

                        rwstat_prec.Visible = "S";
                        rwstat_prec.Intestazione = "";
                        rwstat_prec.NomeAgente = Nomeagente;
                        // Guarded read, for the same reason as for the current-year row.
                        try
                        {
                            rwstat_prec.NomeCliente = DataReaders["RagioneSociale1"] == DBNull.Value ? "" : DataReaders["RagioneSociale1"].ToString();
                        }
                        catch
                        {
                            rwstat_prec.NomeCliente = "";
                        }
                        rwstat_prec.DescrizioneGruppo = "";
                        rwstat_prec.SubTotale = "";
                        rwstat_prec.Tipo_Valore = quale_val.ToString();
                        list_statistiche.Add(rwstat_prec);
                        // Percentage row for the last block.
                        var rwstat_diff = new DefinizioneTipi.Statistiche();
                        rwstat_diff.Tipo_record = QUAL_RECORD;
                        rwstat_diff.Anno = "Dis %";
                        rwstat_diff.CodiceAgente = Codicegente;
                        rwstat_diff.CodiceCliente = tipcli;
                        rwstat_diff.CodiceGruppo = tipgru;
                        // Same monthly rule, only when both months are non-zero. For example, 150
                        // against 120 gives 25.
                        if (Venduto_m_prec[0] != 0 && Venduto_m[0] != 0)
                        {
                            rwstat_diff.Dis_Venduto_01 = (Venduto_m[0] - Venduto_m_prec[0]) / Venduto_m_prec[0] * 100;
                        }

                        if (Venduto_m_prec[1] != 0 && Venduto_m[1] != 0)
                        {
                            rwstat_diff.Dis_Venduto_02 = (Venduto_m[1] - Venduto_m_prec[1]) / Venduto_m_prec[1] * 100;
                        }

                        if (Venduto_m_prec[2] != 0 && Venduto_m[2] != 0)
                        {
                            rwstat_diff.Dis_Venduto_03 = (Venduto_m[2] - Venduto_m_prec[2]) / Venduto_m_prec[2] * 100;
                        }

                        if (Venduto_m_prec[3] != 0 && Venduto_m[3] != 0)
                        {
                            rwstat_diff.Dis_Venduto_04 = (Venduto_m[3] - Venduto_m_prec[3]) / Venduto_m_prec[3] * 100;
                        }

                        if (Venduto_m_prec[4] != 0 && Venduto_m[4] != 0)
                        {
                            rwstat_diff.Dis_Venduto_05 = (Venduto_m[4] - Venduto_m_prec[4]) / Venduto_m_prec[4] * 100;
                        }

                        if (Venduto_m_prec[5] != 0 && Venduto_m[5] != 0)
                        {
                            rwstat_diff.Dis_Venduto_06 = (Venduto_m[5] - Venduto_m_prec[5]) / Venduto_m_prec[5] * 100;
                        }

                        if (Venduto_m_prec[6] != 0 && Venduto_m[6] != 0)
                        {
                            rwstat_diff.Dis_Venduto_07 = (Venduto_m[6] - Venduto_m_prec[6]) / Venduto_m_prec[6] * 100;
                        }

                        if (Venduto_m_prec[7] != 0 && Venduto_m[7] != 0)
                        {
                            rwstat_diff.Dis_Venduto_08 = (Venduto_m[7] - Venduto_m_prec[7]) / Venduto_m_prec[7] * 100;
                        }

                        if (Venduto_m_prec[8] != 0 && Venduto_m[8] != 0)
                        {
                            rwstat_diff.Dis_Venduto_09 = (Venduto_m[8] - Venduto_m_prec[8]) / Venduto_m_prec[8] * 100;
                        }

                        if (Venduto_m_prec[9] != 0 && Venduto_m[9] != 0)
                        {
                            rwstat_diff.Dis_Venduto_10 = (Venduto_m[9] - Venduto_m_prec[9]) / Venduto_m_prec[9] * 100;
                        }

                        if (Venduto_m_prec[10] != 0 && Venduto_m[10] != 0)
                        {
                            rwstat_diff.Dis_Venduto_11 = (Venduto_m[10] - Venduto_m_prec[10]) / Venduto_m_prec[10] * 100;
                        }

                        if (Venduto_m_prec[11] != 0 && Venduto_m[11] != 0)
                        {
                            rwstat_diff.Dis_Venduto_12 = (Venduto_m[11] - Venduto_m_prec[11]) / Venduto_m_prec[11] * 100;
                        }
                        // Yearly change for the last block, when both totals are non-zero.
                        if (rwstat.Totale_Venduto_Anno != 0 && rwstat_prec.Totale_Venduto_Anno != 0)
                        {
                            rwstat_diff.Dis_Venduto_Anno = (rwstat.Totale_Venduto_Anno - rwstat_prec.Totale_Venduto_Anno) / rwstat_prec.Totale_Venduto_Anno * 100;
                        }
                        rwstat_diff.Visible = "S";
                        rwstat_diff.Intestazione = "";
                        rwstat_diff.NomeAgente = Nomeagente;
                        // Guarded name read; falls back to an empty string.
                        try
                        {
                            rwstat_diff.NomeCliente = DataReaders["RagioneSociale1"] == DBNull.Value ? "" : DataReaders["RagioneSociale1"].ToString();
                        }
                        catch
                        {
                            rwstat_diff.NomeCliente = "";
                        }
                        rwstat_diff.DescrizioneGruppo = "";
                        rwstat_diff.Tipo_Valore = quale_val.ToString();
                        rwstat_diff.SubTotale = "D";
                        list_statistiche.Add(rwstat_diff);
                    }

                    // The total triplet is added on every run that reached a connection, even with
                    // no data: an empty result gives three total rows with zero values.
                    var rwstat_tot = new DefinizioneTipi.Statistiche();
                    rwstat_tot.Tipo_record = QUAL_RECORD;
                    rwstat_tot.Anno = DateTime.Today.Year.ToString();
                    rwstat_tot.CodiceAgente = Codicegente;
                    rwstat_tot.CodiceCliente = tipcli;
                    // The total rows carry no key in CodiceGruppo.
                    rwstat_tot.CodiceGruppo = "";
                    // The monthly cells come from the grand-total arrays, summed over the flushed
                    // blocks.
                    rwstat_tot.Totale_Venduto_01 = Venduto_m_tot[0];
                    rwstat_tot.Totale_Venduto_02 = Venduto_m_tot[1];
                    rwstat_tot.Totale_Venduto_03 = Venduto_m_tot[2];
                    rwstat_tot.Totale_Venduto_04 = Venduto_m_tot[3];
                    rwstat_tot.Totale_Venduto_05 = Venduto_m_tot[4];
                    rwstat_tot.Totale_Venduto_06 = Venduto_m_tot[5];
                    rwstat_tot.Totale_Venduto_07 = Venduto_m_tot[6];
                    rwstat_tot.Totale_Venduto_08 = Venduto_m_tot[7];
                    rwstat_tot.Totale_Venduto_09 = Venduto_m_tot[8];
                    rwstat_tot.Totale_Venduto_10 = Venduto_m_tot[9];
                    rwstat_tot.Totale_Venduto_11 = Venduto_m_tot[10];
                    rwstat_tot.Totale_Venduto_12 = Venduto_m_tot[11];
                    rwstat_tot.Totale_Quantita_01 = Quantita_m_tot[0];
                    rwstat_tot.Totale_Quantita_02 = Quantita_m_tot[1];
                    rwstat_tot.Totale_Quantita_03 = Quantita_m_tot[2];
                    rwstat_tot.Totale_Quantita_04 = Quantita_m_tot[3];
                    rwstat_tot.Totale_Quantita_05 = Quantita_m_tot[4];
                    rwstat_tot.Totale_Quantita_06 = Quantita_m_tot[5];
                    rwstat_tot.Totale_Quantita_07 = Quantita_m_tot[6];
                    rwstat_tot.Totale_Quantita_08 = Quantita_m_tot[7];
                    rwstat_tot.Totale_Quantita_09 = Quantita_m_tot[8];
                    rwstat_tot.Totale_Quantita_10 = Quantita_m_tot[9];
                    rwstat_tot.Totale_Quantita_11 = Quantita_m_tot[10];
                    rwstat_tot.Totale_Quantita_12 = Quantita_m_tot[11];
                    rwstat_tot.Totale_Ettolitri_01 = Ettolitri_m_tot[0];
                    rwstat_tot.Totale_Ettolitri_02 = Ettolitri_m_tot[1];
                    rwstat_tot.Totale_Ettolitri_03 = Ettolitri_m_tot[2];
                    rwstat_tot.Totale_Ettolitri_04 = Ettolitri_m_tot[3];
                    rwstat_tot.Totale_Ettolitri_05 = Ettolitri_m_tot[4];
                    rwstat_tot.Totale_Ettolitri_06 = Ettolitri_m_tot[5];
                    rwstat_tot.Totale_Ettolitri_07 = Ettolitri_m_tot[6];
                    rwstat_tot.Totale_Ettolitri_08 = Ettolitri_m_tot[7];
                    rwstat_tot.Totale_Ettolitri_09 = Ettolitri_m_tot[8];
                    rwstat_tot.Totale_Ettolitri_10 = Ettolitri_m_tot[9];
                    rwstat_tot.Totale_Ettolitri_11 = Ettolitri_m_tot[10];
                    rwstat_tot.Totale_Ettolitri_12 = Ettolitri_m_tot[11];
                    // Sums the twelve grand-total months into the class-level yearly totals, which
                    // were zeroed at the start. For example, Venduto_m_tot values of 150 and 90
                    // with zeros elsewhere give a Tot_sta_anno of 240.
                    for (int i = 0; i <= 11; i++)
                    {
                        Tot_sta_anno = Tot_sta_anno + Venduto_m_tot[i];
                        Tot_sta_anno_Qta = Tot_sta_anno_Qta + Quantita_m_tot[i];
                        Tot_sta_anno_Ett = Tot_sta_anno_Ett + Ettolitri_m_tot[i];
                    }

                    // The row's yearly figures are the class-level totals, so callers reading
                    // Tot_sta_anno afterwards see the same numbers as this row.
                    rwstat_tot.Totale_Venduto_Anno = Tot_sta_anno;
                    rwstat_tot.Totale_Ettolitri_Anno = Tot_sta_anno_Ett;
                    rwstat_tot.Totale_Quantita_Anno = Tot_sta_anno_Qta;
                    rwstat_tot.Visible = "S";
                    // Intestazione "T" marks all three total rows; DescrizioneGruppo "TOTALE" is
                    // set on the first of them only.
                    rwstat_tot.Intestazione = "T";
                    rwstat_tot.NomeAgente = Nomeagente;
                    // The reader is past its last row here, or null, so the empty catch leaves
                    // NomeCliente as the new object has it.
                    try
                    {
                        rwstat_tot.NomeCliente = DataReaders["RagioneSociale1"] == DBNull.Value ? "" : DataReaders["RagioneSociale1"].ToString();
                    }
                    catch
                    {
                    }

                    rwstat_tot.DescrizioneGruppo = "TOTALE";
                    rwstat_tot.Tipo_Valore = quale_val.ToString();
                    rwstat_tot.SubTotale = "";
                    list_statistiche.Add(rwstat_tot);
                    // Previous-year total row, built from the _prec_tot arrays.
                    var rwstat_tot_prec = new DefinizioneTipi.Statistiche();
                    rwstat_tot_prec.Tipo_record = QUAL_RECORD;
                    rwstat_tot_prec.Anno = (DateTime.Today.Year - 1).ToString();
                    rwstat_tot_prec.CodiceAgente = Codicegente;
                    rwstat_tot_prec.CodiceCliente = tipcli;
                    rwstat_tot_prec.CodiceGruppo = "";
                    rwstat_tot_prec.Totale_Venduto_01 = Venduto_m_prec_tot[0];
                    rwstat_tot_prec.Totale_Venduto_02 = Venduto_m_prec_tot[1];
                    rwstat_tot_prec.Totale_Venduto_03 = Venduto_m_prec_tot[2];
                    rwstat_tot_prec.Totale_Venduto_04 = Venduto_m_prec_tot[3];
                    rwstat_tot_prec.Totale_Venduto_05 = Venduto_m_prec_tot[4];
                    rwstat_tot_prec.Totale_Venduto_06 = Venduto_m_prec_tot[5];
                    rwstat_tot_prec.Totale_Venduto_07 = Venduto_m_prec_tot[6];
                    rwstat_tot_prec.Totale_Venduto_08 = Venduto_m_prec_tot[7];
                    rwstat_tot_prec.Totale_Venduto_09 = Venduto_m_prec_tot[8];
                    rwstat_tot_prec.Totale_Venduto_10 = Venduto_m_prec_tot[9];
                    rwstat_tot_prec.Totale_Venduto_11 = Venduto_m_prec_tot[10];
                    rwstat_tot_prec.Totale_Venduto_12 = Venduto_m_prec_tot[11];
                    rwstat_tot_prec.Totale_Quantita_01 = Quantita_m_prec_tot[0];
                    rwstat_tot_prec.Totale_Quantita_02 = Quantita_m_prec_tot[1];
                    rwstat_tot_prec.Totale_Quantita_03 = Quantita_m_prec_tot[2];
                    rwstat_tot_prec.Totale_Quantita_04 = Quantita_m_prec_tot[3];
                    rwstat_tot_prec.Totale_Quantita_05 = Quantita_m_prec_tot[4];
                    rwstat_tot_prec.Totale_Quantita_06 = Quantita_m_prec_tot[5];
                    rwstat_tot_prec.Totale_Quantita_07 = Quantita_m_prec_tot[6];
                    rwstat_tot_prec.Totale_Quantita_08 = Quantita_m_prec_tot[7];
                    rwstat_tot_prec.Totale_Quantita_09 = Quantita_m_prec_tot[8];
                    rwstat_tot_prec.Totale_Quantita_10 = Quantita_m_prec_tot[9];
                    rwstat_tot_prec.Totale_Quantita_11 = Quantita_m_prec_tot[10];
                    rwstat_tot_prec.Totale_Quantita_12 = Quantita_m_prec_tot[11];
                    rwstat_tot_prec.Totale_Ettolitri_01 = Ettolitri_m_prec_tot[0];
                    rwstat_tot_prec.Totale_Ettolitri_02 = Ettolitri_m_prec_tot[1];
                    rwstat_tot_prec.Totale_Ettolitri_03 = Ettolitri_m_prec_tot[2];
                    rwstat_tot_prec.Totale_Ettolitri_04 = Ettolitri_m_prec_tot[3];
                    rwstat_tot_prec.Totale_Ettolitri_05 = Ettolitri_m_prec_tot[4];
                    rwstat_tot_prec.Totale_Ettolitri_06 = Ettolitri_m_prec_tot[5];
                    rwstat_tot_prec.Totale_Ettolitri_07 = Ettolitri_m_prec_tot[6];
                    rwstat_tot_prec.Totale_Ettolitri_08 = Ettolitri_m_prec_tot[7];
                    rwstat_tot_prec.Totale_Ettolitri_09 = Ettolitri_m_prec_tot[8];
                    rwstat_tot_prec.Totale_Ettolitri_10 = Ettolitri_m_prec_tot[9];
                    rwstat_tot_prec.Totale_Ettolitri_11 = Ettolitri_m_prec_tot[10];
                    rwstat_tot_prec.Totale_Ettolitri_12 = Ettolitri_m_prec_tot[11];
                    // Sums the previous-year totals into the class-level Totstat_anno_prec fields,
                    // which callers can read after the call.
                    for (int i = 0; i <= 11; i++)
                    {
                        Totstat_anno_prec = Totstat_anno_prec + Venduto_m_prec_tot[i];
                        Totstat_anno_prec_Qta = Totstat_anno_prec_Qta + Quantita_m_prec_tot[i];
                        Totstat_anno_prec_Ett = Totstat_anno_prec_Ett + Ettolitri_m_prec_tot[i];
                    }

                    rwstat_tot_prec.Totale_Venduto_Anno = Totstat_anno_prec;
                    rwstat_tot_prec.Totale_Ettolitri_Anno = Totstat_anno_prec_Ett;
                    rwstat_tot_prec.Totale_Quantita_Anno = Totstat_anno_prec_Qta;
                    rwstat_tot_prec.Visible = "S";
                    rwstat_tot_prec.Intestazione = "T";
                    rwstat_tot_prec.NomeAgente = Nomeagente;
                    // Guarded read; the empty catch leaves the name as the new object has it.
                    try
                    {
                        rwstat_tot_prec.NomeCliente = DataReaders["RagioneSociale1"] == DBNull.Value ? "" : DataReaders["RagioneSociale1"].ToString();
                    }
                    catch
                    {
                    }

                    rwstat_tot_prec.DescrizioneGruppo = "";
                    rwstat_tot_prec.Tipo_Valore = quale_val.ToString();
                    rwstat_tot_prec.SubTotale = "";
                    list_statistiche.Add(rwstat_tot_prec);
                    // Total percentage row. Its Anno label is "Dis(%)", spelled differently from
                    // the per-key "Dis %".
                    var rwstat_tot_diff = new DefinizioneTipi.Statistiche();
                    rwstat_tot_diff.Tipo_record = QUAL_RECORD;
                    rwstat_tot_diff.Anno = "Dis(%)";
                    rwstat_tot_diff.CodiceAgente = Codicegente;
                    rwstat_tot_diff.CodiceCliente = tipcli;
                    rwstat_tot_diff.CodiceGruppo = "";
                    // Monthly change of the grand totals, only when both months are non-zero. For
                    // example, 240 against 200 gives 20.
                    if (Venduto_m_prec_tot[0] != 0 && Venduto_m_tot[0] != 0)
                    {
                        rwstat_tot_diff.Dis_Venduto_01 = (Venduto_m_tot[0] - Venduto_m_prec_tot[0]) / Venduto_m_prec_tot[0] * 100;
                    }

                    if (Venduto_m_prec_tot[1] != 0 && Venduto_m_tot[1] != 0)
                    {
                        rwstat_tot_diff.Dis_Venduto_02 = (Venduto_m_tot[1] - Venduto_m_prec_tot[1]) / Venduto_m_prec_tot[1] * 100;
                    }

                    if (Venduto_m_prec_tot[2] != 0 && Venduto_m_tot[2] != 0)
                    {
                        rwstat_tot_diff.Dis_Venduto_03 = (Venduto_m_tot[2] - Venduto_m_prec_tot[2]) / Venduto_m_prec_tot[2] * 100;
                    }

                    if (Venduto_m_prec_tot[3] != 0 && Venduto_m_tot[3] != 0)
                    {
                        rwstat_tot_diff.Dis_Venduto_04 = (Venduto_m_tot[3] - Venduto_m_prec_tot[3]) / Venduto_m_prec_tot[3] * 100;
                    }

                    if (Venduto_m_prec_tot[4] != 0 && Venduto_m_tot[4] != 0)
                    {
                        rwstat_tot_diff.Dis_Venduto_05 = (Venduto_m_tot[4] - Venduto_m_prec_tot[4]) / Venduto_m_prec_tot[4] * 100;
                    }

                    if (Venduto_m_prec_tot[5] != 0 && Venduto_m_tot[5] != 0)
                    {
                        rwstat_tot_diff.Dis_Venduto_06 = (Venduto_m_tot[5] - Venduto_m_prec_tot[5]) / Venduto_m_prec_tot[5] * 100;
                    }

                    if (Venduto_m_prec_tot[6] != 0 && Venduto_m_tot[6] != 0)
                    {
                        rwstat_tot_diff.Dis_Venduto_07 = (Venduto_m_tot[6] - Venduto_m_prec_tot[6]) / Venduto_m_prec_tot[6] * 100;
                    }

                    if (Venduto_m_prec_tot[7] != 0 && Venduto_m_tot[7] != 0)
                    {
                        rwstat_tot_diff.Dis_Venduto_08 = (Venduto_m_tot[7] - Venduto_m_prec_tot[7]) / Venduto_m_prec_tot[7] * 100;
                    }

                    if (Venduto_m_prec_tot[8] != 0 && Venduto_m_tot[8] != 0)
                    {
                        rwstat_tot_diff.Dis_Venduto_09 = (Venduto_m_tot[8] - Venduto_m_prec_tot[8]) / Venduto_m_prec_tot[8] * 100;
                    }

                    if (Venduto_m_prec_tot[9] != 0 && Venduto_m_tot[9] != 0)
                    {
                        rwstat_tot_diff.Dis_Venduto_10 = (Venduto_m_tot[9] - Venduto_m_prec_tot[9]) / Venduto_m_prec_tot[9] * 100;
                    }

                    if (Venduto_m_prec_tot[10] != 0 && Venduto_m_tot[10] != 0)
                    {
                        rwstat_tot_diff.Dis_Venduto_11 = (Venduto_m_tot[10] - Venduto_m_prec_tot[10]) / Venduto_m_prec_tot[10] * 100;
                    }

                    if (Venduto_m_prec_tot[11] != 0 && Venduto_m_tot[11] != 0)
                    {
                        rwstat_tot_diff.Dis_Venduto_12 = (Venduto_m_tot[11] - Venduto_m_prec_tot[11]) / Venduto_m_prec_tot[11] * 100;
                    }

                    // Tot_Dis is the yearly change of the grand totals. When either total is zero
                    // it keeps the 0 set at the start.
                    if (Tot_sta_anno != 0 && Totstat_anno_prec != 0)
                    {
                        Tot_Dis = (Tot_sta_anno - Totstat_anno_prec) / Totstat_anno_prec * 100;
                    }

                    // Assigned unconditionally, so the total percentage row always carries a
                    // yearly value, which is 0 when it could not be computed.
                    rwstat_tot_diff.Dis_Venduto_Anno = Tot_Dis;
                    rwstat_tot_diff.Visible = "S";
                    rwstat_tot_diff.Intestazione = "T";
                    rwstat_tot_diff.NomeAgente = Nomeagente;
                    try
                    {
                        rwstat_tot_diff.NomeCliente = DataReaders["RagioneSociale1"] == DBNull.Value ? "" : DataReaders["RagioneSociale1"].ToString();
                    }
                    catch
                    {
                    }

                    rwstat_tot_diff.DescrizioneGruppo = "";
                    rwstat_tot_diff.Tipo_Valore = quale_val.ToString();
                    // SubTotale "D" marks the percentage rows built here, both per key and for the
                    // totals.
                    rwstat_tot_diff.SubTotale = "D";
                    list_statistiche.Add(rwstat_tot_diff);
                    // Closes the reader when it was created; if ExecuteReader threw, the reader is
                    // null and there is nothing to close.
                    if (DataReaders != null)
                        DataReaders.Close();
                }
            }
        }

    }
}
