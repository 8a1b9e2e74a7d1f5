/*
 * Manages sales documents on the terminal's local SQLite database. It turns a one-letter code into
 * a document type, reads and saves per-type progressive numbers in the TERMINALTENTATA row, and
 * moves quantities in the GIACENZETENTATA stock table. For the article being edited, it keeps an
 * in-memory list of lot allocations. The generator methods first call RECUPERA_NUMERODOC, then
 * load rows from stored or downloaded tables into Cl_Ordine.item_articolo, register each one
 * through MyDatabase.Registra_Riga_DB, and open a summary or detail activity. State is shared
 * through the static MyDatabase commands, Cl_Ordine and Cl_Applicazione.Obj_vendita. The document
 * type must therefore be set before UPDATE_GIACENZE, SAVE_NUMERODOC or any lot method reads it.
 */
using System;
using System.IO;
using Android.App;
using Android.Content;
using System.Collections.Generic;
using Mono.Data.Sqlite;
using System.Linq;
using Color = Android.Graphics.Color;
using IxteNia.GestioneApplicazione;
using System.Text;
using Xamarin.Essentials;

namespace IxteNia
{
    /// <summary>
    /// Holds the current document, the feature switches and the lot list for one article at a time.
    /// Several methods read flags and the document type through Cl_Applicazione.Obj_vendita instead
    /// of this. Their behaviour therefore follows the shared instance's MyDoc and flags, not
    /// necessarily those of the instance the method was called on.
    /// </summary>
    public class Tentata_Vendita : IDisposable
    {
        public bool RunToast = false;
        public DateTime DtInizio_Giro = DateTime.MinValue;
        /// <summary>
        /// When true, stock updates and cancellations work lot by lot through the lot tables. When
        /// false, they use whole-article quantities. UPDATE_GIACENZE, Annulla_Documento and
        /// DELIVERY generation read it through the shared instance.
        /// </summary>
        public bool GestioneLotti = true;
        /// <summary>
        /// Set by Setting_Inifio_Fine_Giro. Under Watt_Desktop, when this and DocumentoGenerato are
        /// both true, UPDATE_GIACENZE books a load into the opening column INIZQTAUV1 instead of
        /// CARQTAUV1.
        /// </summary>
        public bool InizioGiro = false;
        /// <summary>
        /// Current document. Its Tpdoc drives almost every switch in this class. RECUPERA_NUMERODOC
        /// fills its Sezionale and Numero, and SAVE_NUMERODOC later writes Numero back as the new
        /// counter value.
        /// </summary>
        public Docum MyDoc;
        /// <summary>
        /// Rebuilt by Verifica_Carico_Siaftcar with the invoices or registrations still available
        /// for generating a document.
        /// </summary>
        public List<Elenco_Carichi> mylist_Fat_Ord = new List<Elenco_Carichi>();
        /// <summary>
        /// Gate for UPDATE_GIACENZE: when false, no stock row is touched. RECUPERA_NUMERODOC resets
        /// it to true and then clears it for types that do not move stock. Generator methods may
        /// override it after numbering.
        /// </summary>
        public bool Da_Movimentare = true;
        /// <summary>
        /// Static, so each new instance replaces the print object that all instances share.
        /// </summary>
        static Cl_Stampe Obj_Stampa;
        /// <summary>
        /// Lot rows of the article being edited. Recupera_Lotti, Recupera_Lotti_Singolo_Articolo,
        /// Adding_Lotto and the generators fill it, and generators clear it between articles. A row
        /// with Lotto "-" is an empty placeholder slot.
        /// </summary>
        public List<Lotti> mylist_lotti;
        /// <summary>
        /// Static context stored by the generator methods. The static PrintDoc handler, which has
        /// no context of its own, passes it to Stampa.
        /// </summary>
        static Context ctx;
        /// <summary>
        /// Chooses the code Genera_Carico_Fat generates: "C" when true, "X" otherwise.
        /// </summary>
        public bool stampa_XE = false;
        public string Targa = "";
        /// <summary>
        /// True when the current document was built from stored or downloaded data by a Genera_
        /// method. RECUPERA_NUMERODOC resets it to false, so generators must set it after
        /// numbering.
        /// </summary>
        public bool DocumentoGenerato;
        /// <summary>
        /// Invoice number and date of the load being converted. SCALA_CARICO uses both to find the
        /// SIAFTCAR rows to reduce and to record the invoice in SIAFATOLD.
        /// </summary>
        public string NumeroFattura_Generata_Carico;
        public DateTime DataFattura_Generata_Carico;
        /// <summary>
        /// Stored order a generated invoice or credit note comes from. SCALA_CARICO marks that
        /// order Caricato = 'S' when Abilita_Tentata_Vendita is off.
        /// </summary>
        public string NumeroOrdine_Generata_Fat;
        /// <summary>
        /// Feature switches. Abilita_Tentata_Vendita enables stock restoration on cancellation and
        /// stricter lot checks. Abilita_Ciclo_Vendita keeps stock movements unrolled when a round
        /// is closed.
        /// </summary>
        public bool Abilita_Tentata_Vendita = false;
        public bool Abilita_Ciclo_Vendita = false;
        public bool Abilita_Annulla_Doc = false;
        public bool Blocca_La_Giacenza = false;
        public bool Abilita_Reso_Clienti = false;
        public bool Abilita_Reso_Mag = false;
        public bool Abilita_Xe = false;
        public bool Abilita_Car = false;
        public bool Abilita_Lotti = false;
        public bool Abilita_Inventario = false;
        public string Password_Inventario;
        /// <summary>
        /// When false and Gestione_Sostituzione is on, Recupera_Lotti pads the lot list with
        /// placeholder rows.
        /// </summary>
        public bool Blocca_Giac = false;
        public bool PrevenditaDiretta = false;
        /// <summary>
        /// Second print stream, filled through ref by Stampa_Fine_Giro. Whenever it is not null,
        /// Stampa passes a second file path to the print activity.
        /// </summary>
        public StreamWriter FileStampa2;
        /// <summary>
        /// Series for customer returns. It defaults to the terminal code and is replaced by
        /// ReadSezionali when the column has a value.
        /// </summary>
        public string Sezionale_ResoCliente = "";
        /// <summary>
        /// Customer article codes. Leggi_SIAARTICOLICF replaces the whole list object.
        /// </summary>
        public List<SIA_ARTICOLICF> lsarticoliCF = new List<SIA_ARTICOLICF>();


        public string Sezionale_Corrispettivo;

        /// <summary>
        /// Creates the document and an empty lot list. Dispose sets the lot list to null, so lot
        /// methods cannot be used on this instance after Dispose.
        /// </summary>
        public Tentata_Vendita()
        {
            Obj_Stampa = new Cl_Stampe();
            MyDoc = new Docum();
            mylist_lotti = new List<Lotti>();
        }

        /// <summary>
        /// Reads the TERMINALTENTATA row. If the table is empty or the column is NULL, the
        /// customer-return series stays the terminal code assigned first.
        /// </summary>
        public void ReadSezionali()
        {
            Sezionale_ResoCliente = Cl_Applicazione.Codice_terminale;
            // Uses the shared MyDatabase.mycommand, replacing whatever text another caller left on
            // it.
            MyDatabase.mycommand.CommandText = " select * from TERMINALTENTATA";
            SqliteDataReader rr = MyDatabase.mycommand.ExecuteReader();
            if (rr.Read())
            {
                Sezionale_ResoCliente = rr["SEZIONALE_RESO_CLIENTE"] == DBNull.Value ? Cl_Applicazione.Codice_terminale : rr["SEZIONALE_RESO_CLIENTE"].ToString();
            }
            // Closing the reader frees the shared command for the next query.
            rr.Close();
        }
        /// <summary>
        /// Releases only the lot list. MyDoc, the shared database commands and the static print
        /// object are left as they are.
        /// </summary>
        public void Dispose()
        {
            mylist_lotti.Clear();
            mylist_lotti = null;
        }
        /// <summary>
        /// Short label for MyDoc.Tpdoc, stored as MyDoc.sDescrizione by RECUPERA_NUMERODOC. DDT and
        /// DDTVAL share "DDT". Types without a branch, such as XE and INV, get an empty string.
        /// </summary>
        public string Descrizione_Doc()
        {
            if (MyDoc.Tpdoc == Tipo_Doc.CAR)
            {
                return "Car. int.";
            }
            else if (MyDoc.Tpdoc == Tipo_Doc.DDT)
            {
                return "DDT";
            }
            else if (MyDoc.Tpdoc == Tipo_Doc.DDTVAL)
            {
                return "DDT";
            }
            else if (MyDoc.Tpdoc == Tipo_Doc.SCO)
            {
                return "SCO";
            }
            else if (MyDoc.Tpdoc == Tipo_Doc.FATT)
            {
                return "FAT";
            }
            else if (MyDoc.Tpdoc == Tipo_Doc.DIFF)
            {
                return "FAT Diff";
            }
            else if (MyDoc.Tpdoc == Tipo_Doc.RESOCLI)
            {
                return "RESO CLI";
            }
            else if (MyDoc.Tpdoc == Tipo_Doc.RESOMAG)
            {
                return "RESO Mag";
            }
            else if (MyDoc.Tpdoc == Tipo_Doc.NC)
            {
                return "N.C.";
            }
            else if (MyDoc.Tpdoc == Tipo_Doc.ORD)
            {
                return "Ordine";
            }
            else if (MyDoc.Tpdoc == Tipo_Doc.PRE)
            {
                return "Prenotazione";
            }
            return "";
        }

        /// <summary>
        /// Empties the lot list in place, keeping the same list object.
        /// </summary>
        public void Deleting_Lotti()
        {
            mylist_lotti.Clear();
        }
        /// <summary>
        /// Records qta for a product and lot in mylist_lotti. Returns the sum of Giacenza over
        /// every row whose lot is not the placeholder "-". Convert.ToDateTime throws on an expiry
        /// text it cannot parse, so callers must pass a valid date string.
        /// </summary>
        public double Adding_Lotto(string prodotto, string slotto, double qta, string sScadenzalotto)
        {
            double tot = 0;
            // With Interfaccia_Maestrale, an empty lot code is ignored: the list stays untouched
            // and 0 is returned.
            if (slotto == "" && Cl_Applicazione.Interfaccia_Maestrale)
            {
                return 0;

            }
            // For DDTVAL, or DDT with Gestioneconsegnatari, the first row with an empty lot code
            // takes this lot and expiry; the break stops after one row. That row then matches the
            // next check, so qta is added to its Venduto. Example: a row (P, "") becomes (P, "L1")
            // and then receives qta.
            if ((Cl_Applicazione.Gestioneconsegnatari && Cl_Applicazione.Obj_vendita.MyDoc.Tpdoc == Tipo_Doc.DDT) || Cl_Applicazione.Obj_vendita.MyDoc.Tpdoc == Tipo_Doc.DDTVAL)
            {
                foreach (Lotti item in mylist_lotti.Where(ee => ee.Lotto == ""))
                {
                    item.Lotto = slotto;
                    item.Scadenza = Convert.ToDateTime(sScadenzalotto);
                    break;
                }
            }
            // Existing product and lot row: qta is added to Venduto. For a load (CAR), Giacenza is
            // set to the new Venduto, so a load's stock follows what has been entered. Example:
            // Venduto 3 and qta 2 give Venduto 5, and for CAR also Giacenza 5.
            if (mylist_lotti.Where(ee => ee.CodiceProdotto == prodotto && ee.Lotto == slotto).Count() > 0)
            {

                if (mylist_lotti.Where(ee => ee.CodiceProdotto == prodotto && ee.Lotto == slotto).First() != null)
                {
                    mylist_lotti.Where(ee => ee.CodiceProdotto == prodotto && ee.Lotto == slotto).First().Venduto = mylist_lotti.Where(ee => ee.CodiceProdotto == prodotto && ee.Lotto == slotto).First().Venduto + qta;
                    if (Cl_Applicazione.Obj_vendita.MyDoc.Tpdoc == Tipo_Doc.CAR)
                    {
                        mylist_lotti.Where(ee => ee.CodiceProdotto == prodotto && ee.Lotto == slotto).First().Giacenza = mylist_lotti.Where(ee => ee.CodiceProdotto == prodotto && ee.Lotto == slotto).First().Venduto;
                    }
                }
            }
            else if (Cl_Applicazione.Obj_vendita.MyDoc.Tpdoc == Tipo_Doc.CAR && mylist_lotti.Where(ee => ee.CodiceProdotto == prodotto && ee.Lotto == "-").Count() > 0)
            {
                mylist_lotti.Where(ee => ee.CodiceProdotto == prodotto && ee.Lotto == "-").First().CodiceProdotto = prodotto;
                mylist_lotti.Where(ee => ee.CodiceProdotto == prodotto && ee.Lotto == "-").First().Scadenza = Convert.ToDateTime(sScadenzalotto);
                mylist_lotti.Where(ee => ee.CodiceProdotto == prodotto && ee.Lotto == "-").First().Giacenza = qta;
                mylist_lotti.Where(ee => ee.CodiceProdotto == prodotto && ee.Lotto == "-").First().Venduto = qta;
                mylist_lotti.Where(ee => ee.CodiceProdotto == prodotto && ee.Lotto == "-").First().Sost = 0;
                mylist_lotti.Where(ee => ee.CodiceProdotto == prodotto && ee.Lotto == "-").First().Lotto = slotto;
            }
            else
            {
                // Otherwise a new row is appended with Giacenza and Venduto both equal to qta.
                // iriga is the count of rows with the same product and lot plus one, which is 1
                // here because this branch runs only when that count is zero.
                mylist_lotti.Add(new Lotti { iriga = mylist_lotti.Where(ee => ee.CodiceProdotto == prodotto && ee.Lotto == slotto).Count() + 1, CodiceProdotto = prodotto, Lotto = slotto, Scadenza = Convert.ToDateTime(sScadenzalotto), Giacenza = qta, Venduto = qta }
                );
            }
            // Placeholder rows carry no stock and are left out of the returned total.
            foreach (Lotti RecProdLotti in mylist_lotti.Where(ee => ee.Lotto != "-"))
            {
                tot = tot + RecProdLotti.Giacenza;
            }
            return tot;
        }
        /// <summary>
        /// Label for a one-letter code as stored on document records. Unlike Descrizione_Doc it
        /// covers "X", and it treats an empty code like "O". Any unknown letter gives an empty
        /// string. "D" and "V" share the label "DDT".
        /// </summary>
        public string Descrizione_Prefisso_Doc(string stipo)
        {
            if (stipo == "C")
            {
                return "Carico";
            }
            else if (stipo == "S")
            {
                return "SCO";
            }
            else if (stipo == "D")
            {
                return "DDT";
            }
            else if (stipo == "V")
            {
                return "DDT";
            }
            else if (stipo == "F")
            {
                return "FAT";
            }
            else if (stipo == "R")
            {
                return "RESO CLI";
            }
            else if (stipo == "T")
            {
                return "RESO MAG";
            }
            else if (stipo == "N")
            {
                return "N.C.";
            }
            else if (stipo == "" || stipo == "O")
            {
                return "ORD.";
            }
            else if (stipo == "P")
            {
                return "PRENOTAZ.";
            }
            else if (stipo == "X")
            {
                return "XE";
            }
            else if (stipo == "E")
            {
                return "Fat.Diff.";
            }
            return "";
        }
        /// <summary>
        /// Turns MyDoc.Tpdoc back into the one-letter code that Get_tipoDoc and Set_tipoDoc read.
        /// INV has no letter and yields an empty string.
        /// </summary>
        public string Descrizione_Tipo_Doc()
        {
            if (MyDoc.Tpdoc == Tipo_Doc.CAR)
            {
                return "C";
            }
            else if (MyDoc.Tpdoc == Tipo_Doc.DDT)
            {
                return "D";
            }
            else if (MyDoc.Tpdoc == Tipo_Doc.SCO)
            {
                return "S";
            }
            else if (MyDoc.Tpdoc == Tipo_Doc.DDTVAL)
            {
                return "V";
            }
            else if (MyDoc.Tpdoc == Tipo_Doc.FATT)
            {
                return "F";
            }
            else if (MyDoc.Tpdoc == Tipo_Doc.RESOCLI)
            {
                return "R";
            }
            else if (MyDoc.Tpdoc == Tipo_Doc.RESOMAG)
            {
                return "T";
            }
            else if (MyDoc.Tpdoc == Tipo_Doc.NC)
            {
                return "N";
            }
            else if (MyDoc.Tpdoc == Tipo_Doc.ORD)
            {
                return "O";
            }
            else if (MyDoc.Tpdoc == Tipo_Doc.PRE)
            {
                return "P";
            }
            else if (MyDoc.Tpdoc == Tipo_Doc.XE)
            {
                return "X";
            }
            else if (MyDoc.Tpdoc == Tipo_Doc.DIFF)
            {
                return "E";
            }

            return "";
        }
        /// <summary>
        /// Maps a document code to the numeric print type Stampa dispatches on. In Stampa, 1003,
        /// 1004 and 1005 take the Stampa_Carico_XE branch, 600 takes Stampa_Ordine, and the other
        /// values take Stampa_Documento. Code "S" depends on Interfaccia_Maestrale. An unknown code
        /// returns 0.
        /// </summary>
        public int Set_tipoStampa(string s_Sezis_codice)
        {
            if (s_Sezis_codice == "C")
            {
                return 1004;
            }
            else if (s_Sezis_codice == "D")
            {
                return 1013;
            }
            else if (s_Sezis_codice == "V" || (s_Sezis_codice == "S" && Cl_Applicazione.Interfaccia_Maestrale))
            {
                return 1014;
            }
            else if (s_Sezis_codice == "S" && !Cl_Applicazione.Interfaccia_Maestrale)
            {
                return 1015;
            }
            else if (s_Sezis_codice == "F")
            {
                return 1012;
            }
            else if (s_Sezis_codice == "R")
            {
                return 1010;
            }
            else if (s_Sezis_codice == "T")
            {
                return 1005;
            }
            else if (s_Sezis_codice == "N")
            {
                return 1016;
            }
            else if (s_Sezis_codice == "O")
            {
                return 600;
            }
            else if (s_Sezis_codice == "P")
            {
                return 1017;
            }
            else if (s_Sezis_codice == "X")
            {
                return 1003;
            }
            else if (s_Sezis_codice == "E")
            {
                return 1011;
            }
            return 0;
        }

        /// <summary>
        /// Pure lookup with no side effects. Any unknown code, including "I", returns ORD, whereas
        /// Set_tipoDoc leaves the type unchanged for unknown codes.
        /// </summary>
        public Tipo_Doc Get_tipoDoc(string s_Sezis_codice)
        {
            if (s_Sezis_codice == "C")
            {
                return Tipo_Doc.CAR;
            }
            else if (s_Sezis_codice == "X")
            {
                return Tipo_Doc.XE;
            }
            else if (s_Sezis_codice == "D")
            {
                return Tipo_Doc.DDT;
            }
            else if (s_Sezis_codice == "S")
            {
                return Tipo_Doc.SCO;
            }
            else if (s_Sezis_codice == "V")
            {
                return Tipo_Doc.DDTVAL;
            }
            else if (s_Sezis_codice == "F")
            {
                return Tipo_Doc.FATT;
            }
            else if (s_Sezis_codice == "R")
            {
                return Tipo_Doc.RESOCLI;
            }
            else if (s_Sezis_codice == "T")
            {
                return Tipo_Doc.RESOMAG;
            }
            else if (s_Sezis_codice == "N")
            {
                return Tipo_Doc.NC;
            }
            else if (s_Sezis_codice == "O")
            {
                return Tipo_Doc.ORD;
            }
            else if (s_Sezis_codice == "P")
            {
                return Tipo_Doc.PRE;
            }
            else if (s_Sezis_codice == "E")
            {
                return Tipo_Doc.DIFF;
            }
            return Tipo_Doc.ORD;
        }
        /// <summary>
        /// Same mapping as Get_tipoDoc, written into MyDoc.Tpdoc. It does not touch counters,
        /// series, Da_Movimentare or the generated-document fields, which RECUPERA_NUMERODOC
        /// resets.
        /// </summary>
        public void Set_tipoDoc(string s_Sezis_codice)
        {
            if (s_Sezis_codice == "C")
            {
                MyDoc.Tpdoc = Tipo_Doc.CAR;
                return;
            }
            else if (s_Sezis_codice == "X")
            {
                MyDoc.Tpdoc = Tipo_Doc.XE;
                return;
            }
            else if (s_Sezis_codice == "D")
            {
                MyDoc.Tpdoc = Tipo_Doc.DDT;
                return;
            }
            else if (s_Sezis_codice == "S")
            {
                MyDoc.Tpdoc = Tipo_Doc.SCO;
                return;
            }
            else if (s_Sezis_codice == "V")
            {
                MyDoc.Tpdoc = Tipo_Doc.DDTVAL;
                return;
            }
            else if (s_Sezis_codice == "F")
            {
                MyDoc.Tpdoc = Tipo_Doc.FATT;
                return;
            }
            else if (s_Sezis_codice == "R")
            {
                MyDoc.Tpdoc = Tipo_Doc.RESOCLI;
                return;
            }
            else if (s_Sezis_codice == "T")
            {
                MyDoc.Tpdoc = Tipo_Doc.RESOMAG;
                return;
            }
            else if (s_Sezis_codice == "N")
            {
                MyDoc.Tpdoc = Tipo_Doc.NC;
                return;
            }
            else if (s_Sezis_codice == "O")
            {
                MyDoc.Tpdoc = Tipo_Doc.ORD;
                return;
            }
            else if (s_Sezis_codice == "P")
            {
                MyDoc.Tpdoc = Tipo_Doc.PRE;
                return;
            }
            else if (s_Sezis_codice == "E")
            {
                MyDoc.Tpdoc = Tipo_Doc.DIFF;
                return;
            }
            return;
        }

        /// <summary>
        /// Writes five counters in a single UPDATE with no WHERE clause, so every TERMINALTENTATA
        /// row gets them. The arguments are spliced in as raw SQL text, so each must already be a
        /// numeric literal; an empty string makes the statement fail. snumSco goes to
        /// UltimoCorrisp.
        /// </summary>
        public void Salva_Numeratori(string snumDDT, string snumFat, string snumSco, string snumXe, string snumResocli)
        {
            MyDatabase.mycommand.CommandText = "UPDATE TERMINALTENTATA SET Numero_DDT=" + snumDDT + " , Numero_FAT= " + snumFat + " , UltimoCorrisp=" + snumSco + " , Numero_XE =" + snumXe + " , Numero_Reso_Cliente=" + snumResocli;
            MyDatabase.mycommand.ExecuteNonQuery();

        }
        /// <summary>
        /// Clear empties the old list object; the field is then pointed at the new list returned by
        /// MyDatabase.Leggi_SIAARTCF.
        /// </summary>
        public void Leggi_SIAARTICOLICF()
        {
            lsarticoliCF.Clear();
            lsarticoliCF = MyDatabase.Leggi_SIAARTCF();
        }

        /// <summary>
        /// Sets MyDoc.Tpdoc and Da_Movimentare from the code and resets the generated-document
        /// state. It then reads the TERMINALTENTATA row to choose the series and next number. For
        /// most types, the stored counter plus one goes into MyDoc.Numero and is returned; a NULL
        /// counter counts as 1, so the first document gets 2. Example: Numero_DDT 41 gives Numero
        /// 42. Nothing is written back; SAVE_NUMERODOC does that.
        /// </summary>
        public int RECUPERA_NUMERODOC(String s_Sezis_codice, string sTipoCarico, bool Scontrino)
        {
            int result = 1;
            // Defaults applied before the type switch. They remain only when the matching case
            // does not override them.
            MyDoc.Sezionale = Cl_Applicazione.Codice_terminale;
            DocumentoGenerato = false;
            Da_Movimentare = true;
            NumeroFattura_Generata_Carico = "";
            DataFattura_Generata_Carico = DateTime.MinValue;
            NumeroOrdine_Generata_Fat = "";
            if (s_Sezis_codice == "C")
            {
                MyDoc.Tpdoc = Tipo_Doc.CAR;
            }
            else if (s_Sezis_codice == "D")
            {
                MyDoc.Tpdoc = Tipo_Doc.DDT;
            }
            else if (s_Sezis_codice == "V")
            {
                MyDoc.Tpdoc = Tipo_Doc.DDTVAL;
            }
            else if (s_Sezis_codice == "F")
            {
                MyDoc.Tpdoc = Tipo_Doc.FATT;
            }
            else if (s_Sezis_codice == "R")
            {
                MyDoc.Tpdoc = Tipo_Doc.RESOCLI;
                // Customer returns move stock only under InterfacciaM2.
                if (!Cl_Applicazione.InterfacciaM2)
                {
                    Da_Movimentare = false;
                }
            }
            else if (s_Sezis_codice == "E")
            {
                MyDoc.Tpdoc = Tipo_Doc.DIFF;
                Da_Movimentare = false;
            }
            else if (s_Sezis_codice == "T")
            {
                MyDoc.Tpdoc = Tipo_Doc.RESOMAG;
            }
            else if (s_Sezis_codice == "N")
            {
                MyDoc.Tpdoc = Tipo_Doc.NC;
                Da_Movimentare = false;
            }
            else if (s_Sezis_codice == "X")
            {
                MyDoc.Tpdoc = Tipo_Doc.XE;
                Da_Movimentare = false;
            }
            else if (s_Sezis_codice == "O")
            {
                MyDoc.Tpdoc = Tipo_Doc.ORD;
                Da_Movimentare = false;
            }
            else if (s_Sezis_codice == "P")
            {
                MyDoc.Tpdoc = Tipo_Doc.PRE;
                Da_Movimentare = false;
            }
            else if (s_Sezis_codice == "E")
            {
                MyDoc.Tpdoc = Tipo_Doc.DIFF;
                Da_Movimentare = false;
            }
            else if (s_Sezis_codice == "I")
            {
                MyDoc.Tpdoc = Tipo_Doc.INV;
                Da_Movimentare = true;
            }
            else if ((s_Sezis_codice == "S") && (!Cl_Applicazione.Watt_Desktop))
            {
                MyDoc.Tpdoc = Tipo_Doc.DDT;
                Da_Movimentare = true;
            }
            else if ((s_Sezis_codice == "S") && (Cl_Applicazione.Watt_Desktop))
            {
                MyDoc.Tpdoc = Tipo_Doc.SCO;
                Da_Movimentare = true;
            }

            // Cl_Ordine.TipoFat gets the same remapping: "S" becomes "D" without Watt_Desktop, and
            // every other code passes through unchanged.
            Cl_Ordine.TipoFat = s_Sezis_codice == "S" && !Cl_Applicazione.Watt_Desktop ? "D" : s_Sezis_codice;

            MyDatabase.mycommand.CommandText = "select * from TERMINALTENTATA";
            SqliteDataReader tline = MyDatabase.mycommand.ExecuteReader();
            // With no row in TERMINALTENTATA, no case runs. MyDoc.Numero keeps its previous value,
            // the method returns 1, and the series stays the terminal code set first.
            if (tline.Read())
            {
                switch (MyDoc.Tpdoc)
                {
                    case Tipo_Doc.CAR:
                        s_Sezis_codice = tline["Sezionale_Car"] == DBNull.Value ? Cl_Applicazione.Codice_terminale : tline["Sezionale_Car"].ToString();
                        // The load counter depends on sTipoCarico: "U" and "A" each have their own
                        // column, and anything else uses Numero_Car. SAVE_NUMERODOC picks the
                        // column from Cl_Ordine.NumeroOrdRif, so both must carry the same letter.
                        // Insert_Documenti_NoClienti stores it there before numbering.
                        if (sTipoCarico == "U")
                        {
                            result = tline["UltimoCar_U"] == DBNull.Value ? 1 : System.Convert.ToInt32(tline["UltimoCar_U"].ToString());
                        }
                        else if (sTipoCarico == "A")
                        {
                            result = tline["UltimoCar_Camion"] == DBNull.Value ? 1 : System.Convert.ToInt32(tline["UltimoCar_Camion"].ToString());
                        }
                        else
                        {
                            result = tline["Numero_Car"] == DBNull.Value ? 1 : System.Convert.ToInt32(tline["Numero_Car"].ToString());
                        }
                        MyDoc.Sezionale = s_Sezis_codice;
                        MyDoc.Numero = result + 1;

                        tline.Close();
                        return result + 1;

                    case Tipo_Doc.DDT:
                        s_Sezis_codice = tline["Sezionale_DDT"] == DBNull.Value ? Cl_Applicazione.Codice_terminale : tline["Sezionale_DDT"].ToString();
                        // With Scontrino and without Watt_Desktop, a DDT takes its number from the
                        // UltimoCorrisp counter while keeping the DDT series.
                        if (Scontrino && !Cl_Applicazione.Watt_Desktop)
                        {
                            result = tline["UltimoCorrisp"] == DBNull.Value ? 1 : System.Convert.ToInt32(tline["UltimoCorrisp"].ToString());
                        }
                        else
                        {
                            result = tline["Numero_DDT"] == DBNull.Value ? 1 : System.Convert.ToInt32(tline["Numero_DDT"].ToString());
                        }
                        MyDoc.Sezionale = s_Sezis_codice;
                        MyDoc.Numero = result + 1;

                        tline.Close();
                        return result + 1;

                    case Tipo_Doc.SCO:
                        s_Sezis_codice = tline["Sezionale_COR"] == DBNull.Value ? Cl_Applicazione.Codice_terminale : tline["Sezionale_COR"].ToString();
                        result = tline["UltimoCorrisp"] == DBNull.Value ? 1 : System.Convert.ToInt32(tline["UltimoCorrisp"].ToString());
                        MyDoc.Sezionale = s_Sezis_codice;
                        MyDoc.Numero = result + 1;
                        tline.Close();
                        return result + 1;

                    case Tipo_Doc.DDTVAL:
                        s_Sezis_codice = tline["Sezionale_DDT"] == DBNull.Value ? Cl_Applicazione.Codice_terminale : tline["Sezionale_DDT"].ToString();
                        result = tline["Numero_DDT"] == DBNull.Value ? 1 : System.Convert.ToInt32(tline["Numero_DDT"].ToString());
                        MyDoc.Sezionale = s_Sezis_codice;
                        MyDoc.Numero = result + 1;
                        tline.Close();
                        return result + 1;

                    case Tipo_Doc.FATT:
                        s_Sezis_codice = tline["Sezionale_FAT"] == DBNull.Value ? Cl_Applicazione.Codice_terminale : tline["Sezionale_FAT"].ToString();
                        result = tline["Numero_FAT"] == DBNull.Value ? 1 : System.Convert.ToInt32(tline["Numero_FAT"].ToString());
                        MyDoc.Sezionale = s_Sezis_codice;
                        MyDoc.Numero = result + 1;
                        tline.Close();
                        return result;

                    // Inventory uses the Sezionale_Reso_Magazzino series and the Numero_Reso_Mag
                    // counter, the same ones as RESOMAG. The two types therefore draw from one
                    // number sequence.
                    case Tipo_Doc.INV:
                        s_Sezis_codice = tline["Sezionale_Reso_Magazzino"] == DBNull.Value ? Cl_Applicazione.Codice_terminale : tline["Sezionale_Reso_Magazzino"].ToString();
                        result = tline["Numero_Reso_Mag"] == DBNull.Value ? 1 : System.Convert.ToInt32(tline["Numero_Reso_Mag"].ToString());
                        MyDoc.Sezionale = s_Sezis_codice;
                        MyDoc.Numero = result + 1;
                        tline.Close();
                        return result + 1;

                    case Tipo_Doc.NC:
                        s_Sezis_codice = tline["Sezionale_NC"] == DBNull.Value ? Cl_Applicazione.Codice_terminale : tline["Sezionale_NC"].ToString();
                        result = tline["NumeroNC"] == DBNull.Value ? 1 : System.Convert.ToInt32(tline["NumeroNC"].ToString());
                        MyDoc.Numero = result + 1;

                        tline.Close();
                        return result + 1;

                    // Orders and bookings do not read counters: the number is
                    // Cl_Ordine.Numero_Ordine unchanged, and SAVE_NUMERODOC writes nothing for
                    // them.
                    case Tipo_Doc.ORD:
                        s_Sezis_codice = Cl_Applicazione.Codice_terminale;
                        result = Cl_Ordine.Numero_Ordine;
                        MyDoc.Numero = result;
                        tline.Close();
                        return result;

                    case Tipo_Doc.PRE:
                        s_Sezis_codice = Cl_Applicazione.Codice_terminale;
                        result = Cl_Ordine.Numero_Ordine;
                        MyDoc.Sezionale = s_Sezis_codice;
                        MyDoc.Numero = result;
                        tline.Close();
                        return result;

                    case Tipo_Doc.RESOCLI:
                        s_Sezis_codice = tline["Sezionale_Reso_Cliente"] == DBNull.Value ? Cl_Applicazione.Codice_terminale : tline["Sezionale_Reso_Cliente"].ToString();

                        result = tline["Numero_Reso_Cliente"] == DBNull.Value ? 1 : System.Convert.ToInt32(tline["Numero_Reso_Cliente"].ToString());
                        MyDoc.Sezionale = s_Sezis_codice;
                        MyDoc.Numero = result + 1;
                        tline.Close();
                        return result + 1;

                    case Tipo_Doc.RESOMAG:
                        s_Sezis_codice = tline["Sezionale_Reso_Magazzino"] == DBNull.Value ? Cl_Applicazione.Codice_terminale : tline["Sezionale_Reso_Magazzino"].ToString();
                        result = tline["Numero_Reso_Mag"] == DBNull.Value ? 1 : System.Convert.ToInt32(tline["Numero_Reso_Mag"].ToString());
                        MyDoc.Sezionale = s_Sezis_codice;
                        MyDoc.Numero = result + 1;
                        tline.Close();
                        return result + 1;

                    case Tipo_Doc.XE:
                        s_Sezis_codice = tline["Sezionale_XE"] == DBNull.Value ? Cl_Applicazione.Codice_terminale : tline["Sezionale_XE"].ToString();
                        result = tline["Numero_XE"] == DBNull.Value ? 1 : System.Convert.ToInt32(tline["Numero_XE"].ToString());
                        MyDoc.Sezionale = s_Sezis_codice;
                        MyDoc.Numero = result + 1;
                        tline.Close();
                        return result + 1;

                    case Tipo_Doc.DIFF:
                        s_Sezis_codice = tline["Sezionale_FATDiff"] == DBNull.Value ? Cl_Applicazione.Codice_terminale : tline["Sezionale_FATDiff"].ToString();
                        result = tline["NumeroFattDiff"] == DBNull.Value ? 1 : System.Convert.ToInt32(tline["NumeroFattDiff"].ToString());
                        MyDoc.Sezionale = s_Sezis_codice;
                        MyDoc.Numero = result + 1;
                        tline.Close();
                        return result + 1;
                }
            }
            tline.Close();
            if (s_Sezis_codice == "")
            {
                MyDoc.Sezionale = Cl_Applicazione.Codice_terminale;
            }
            // Only this fall-through path sets MyDoc.sDescrizione; every matched case returns
            // earlier.
            MyDoc.sDescrizione = Descrizione_Doc();
            return result;
        }

        /// <summary>
        /// Prepares MyDoc as an XE document with its next number, series and reset state. Nothing
        /// is written to the database.
        /// </summary>
        public void Genera_XE(Context ctx)
        {
            RECUPERA_NUMERODOC("X", "", false);
        }

        /// <summary>
        /// Persists MyDoc.Numero into the counter column matching MyDoc.Tpdoc, so the next
        /// RECUPERA_NUMERODOC returns Numero + 1. The column choice mirrors RECUPERA_NUMERODOC: INV
        /// writes Numero_Reso_Mag, and CAR picks its column from Cl_Ordine.NumeroOrdRif. Orders and
        /// bookings clear the text, so nothing runs.
        /// </summary>
        public void SAVE_NUMERODOC()
        {
            // Each case appends its SET clause to this text. There is no WHERE clause, so every
            // TERMINALTENTATA row is updated.
            MyDatabase.mycommand.CommandText = "UPDATE TERMINALTENTATA";

            switch (MyDoc.Tpdoc)
            {
                case Tipo_Doc.CAR:
                    if (Cl_Ordine.NumeroOrdRif == "U")
                    {
                        MyDatabase.mycommand.CommandText = MyDatabase.mycommand.CommandText + " SET UltimoCar_U = " + MyDoc.Numero.ToString();

                    }
                    else if (Cl_Ordine.NumeroOrdRif == "A")
                    {
                        MyDatabase.mycommand.CommandText = MyDatabase.mycommand.CommandText + " SET UltimoCar_Camion = " + MyDoc.Numero.ToString();

                    }
                    else
                    {
                        MyDatabase.mycommand.CommandText = MyDatabase.mycommand.CommandText + " SET Numero_Car = " + MyDoc.Numero.ToString();
                    }
                    break;
                case Tipo_Doc.DDT:
                    // A DDT with Cl_Ordine.Reso_Rivendibile under Interfaccia_Maestrale advances
                    // UltimoCorrisp instead of Numero_DDT.
                    if (Cl_Ordine.Reso_Rivendibile && (Cl_Applicazione.Interfaccia_Maestrale))
                    {
                        MyDatabase.mycommand.CommandText = MyDatabase.mycommand.CommandText + " SET UltimoCorrisp = " + MyDoc.Numero.ToString();
                    }
                    else
                    {
                        MyDatabase.mycommand.CommandText = MyDatabase.mycommand.CommandText + " SET Numero_DDT = " + MyDoc.Numero.ToString();
                    }
                    break;
                case Tipo_Doc.SCO:
                    MyDatabase.mycommand.CommandText = MyDatabase.mycommand.CommandText + " SET UltimoCorrisp = " + MyDoc.Numero.ToString();
                    break;
                case Tipo_Doc.DDTVAL:
                    MyDatabase.mycommand.CommandText = MyDatabase.mycommand.CommandText + " SET Numero_DDT = " + MyDoc.Numero.ToString();
                    break;
                case Tipo_Doc.FATT:
                    MyDatabase.mycommand.CommandText = MyDatabase.mycommand.CommandText + " SET Numero_FAT = " + MyDoc.Numero.ToString();
                    break;
                case Tipo_Doc.INV:
                    MyDatabase.mycommand.CommandText = MyDatabase.mycommand.CommandText + " SET Numero_Reso_Mag  = " + MyDoc.Numero.ToString();
                    break;
                case Tipo_Doc.NC:
                    MyDatabase.mycommand.CommandText = MyDatabase.mycommand.CommandText + " SET NumeroNC = " + MyDoc.Numero.ToString();
                    break;
                case Tipo_Doc.ORD:
                    MyDatabase.mycommand.CommandText = "";
                    break;
                case Tipo_Doc.PRE:
                    MyDatabase.mycommand.CommandText = "";
                    break;
                case Tipo_Doc.RESOCLI:
                    MyDatabase.mycommand.CommandText = MyDatabase.mycommand.CommandText + " SET Numero_Reso_Cliente = " + MyDoc.Numero.ToString();
                    break;
                case Tipo_Doc.RESOMAG:
                    MyDatabase.mycommand.CommandText = MyDatabase.mycommand.CommandText + " SET Numero_Reso_Mag = " + MyDoc.Numero.ToString(); ;
                    break;
                case Tipo_Doc.XE:
                    MyDatabase.mycommand.CommandText = MyDatabase.mycommand.CommandText + " SET Numero_XE = " + MyDoc.Numero.ToString(); ;
                    break;
                case Tipo_Doc.DIFF:
                    MyDatabase.mycommand.CommandText = MyDatabase.mycommand.CommandText + " SET NumeroFattDiff = " + MyDoc.Numero.ToString();
                    break;
            }
            if (MyDatabase.mycommand.CommandText != "")
            {
                MyDatabase.mycommand.ExecuteNonQuery();
            }
        }
        /// <summary>
        /// Applies each line of Cl_Ordine.myCollection_Righe_Ordine to GIACENZETENTATA. The
        /// document type picks the column that grows: CARQTAUV1 for loads and credit notes,
        /// VENDUTOQTAUV1 for sales, RESOCLIUV1 or RESOMAGQTAUV1 for returns, INIZQTAUV1 for XE.
        /// When the UPDATE matches no row, f_Insert_lotto_qta inserts one. Nothing moves when
        /// Da_Movimentare is false or the type has no column (DIFF, ORD, PRE).
        /// </summary>
        public void UPDATE_GIACENZE()
        {
            string scom = "";
            MyDatabase.mycommand.CommandText = "";

            // Inventory deletes every stock row before the loop. The per-line UPDATEs then find
            // nothing, so each line is inserted with its counted quantity as opening stock.
            if (MyDoc.Tpdoc == Tipo_Doc.INV)
            {
                MyDatabase.mycommand.CommandText = "DELETE FROM GIACENZETENTATA";
                MyDatabase.mycommand.ExecuteNonQuery();
            }
            foreach (var item2 in Cl_Ordine.myCollection_Righe_Ordine)
            {
                switch (MyDoc.Tpdoc)
                {
                    case Tipo_Doc.CAR:
                        // Under Watt_Desktop, a load generated at the start of a round is booked
                        // as opening stock rather than as a load.
                        if (Cl_Applicazione.Watt_Desktop && Cl_Applicazione.Obj_vendita.InizioGiro && Cl_Applicazione.Obj_vendita.DocumentoGenerato)
                        {
                            scom = "UPDATE GIACENZETENTATA SET INIZQTAUV1 = INIZQTAUV1 + ";
                        }
                        else
                        {
                            scom = "UPDATE GIACENZETENTATA SET CARQTAUV1 = CARQTAUV1 + ";
                        }
                        break;
                    case Tipo_Doc.DDT:
                        scom = "UPDATE GIACENZETENTATA SET VENDUTOQTAUV1 = VENDUTOQTAUV1 + ";
                        break;
                    case Tipo_Doc.SCO:
                        scom = "UPDATE GIACENZETENTATA SET VENDUTOQTAUV1 = VENDUTOQTAUV1 + ";
                        break;
                    case Tipo_Doc.DDTVAL:
                        scom = "UPDATE GIACENZETENTATA SET VENDUTOQTAUV1 = VENDUTOQTAUV1 +";
                        break;
                    case Tipo_Doc.FATT:
                        scom = "UPDATE GIACENZETENTATA SET VENDUTOQTAUV1 = VENDUTOQTAUV1 + ";
                        break;
                    case Tipo_Doc.DIFF:
                        scom = "";
                        break;
                    case Tipo_Doc.INV:
                        // For inventory, the other movement columns are reset and the appended
                        // value replaces the opening quantity instead of being added to it.
                        scom = "UPDATE GIACENZETENTATA SET VENDUTOQTAUV1=0, CARQTAUV1  =0, RESOCLIUV1=0, INIZQTAUV1 = ";
                        break;
                    case Tipo_Doc.NC:
                        scom = "UPDATE GIACENZETENTATA SET CARQTAUV1 = CARQTAUV1 + ";
                        break;
                    case Tipo_Doc.ORD:
                        scom = "";
                        break;
                    case Tipo_Doc.PRE:
                        scom = "";
                        break;
                    case Tipo_Doc.RESOCLI:
                        scom = "UPDATE GIACENZETENTATA SET RESOCLIUV1 = RESOCLIUV1 + ";
                        // Under InterfacciaM2, returns from the two listed customer codes are
                        // booked as RESOMAG quantities.
                        if (Cl_Applicazione.InterfacciaM2)
                        {
                            if (Cl_Cliente.Codice == "90101380" || Cl_Cliente.Codice == "90100042")
                            {
                                scom = "UPDATE GIACENZETENTATA SET RESOMAGQTAUV1 = RESOMAGQTAUV1 + ";
                            }
                        }
                        break;
                    case Tipo_Doc.RESOMAG:
                        scom = "UPDATE GIACENZETENTATA SET RESOMAGQTAUV1 = RESOMAGQTAUV1 + ";
                        break;
                    case Tipo_Doc.XE:
                        scom = "UPDATE GIACENZETENTATA SET INIZQTAUV1 = INIZQTAUV1 + ";
                        break;
                 
                    
                }
                if (scom != "" && (Da_Movimentare))
                {
                    // Lot mode: one UPDATE for each TEMP_Righe_Ordini_LOTTI row of the article
                    // with a positive quantity, matched on trimmed product and lot. The reader
                    // runs on mycommand_inc because mycommand is reused for the updates while the
                    // reader is still open.
                    if (Cl_Applicazione.Obj_vendita.GestioneLotti)
                    {

                        MyDatabase.mycommand_inc.CommandText = "SELECT * FROM TEMP_Righe_Ordini_LOTTI where trim(codice_articolo_ordine) ='" + item2.Riga_Articolo.Codice.Trim() + "' and quantita >0";
                        SqliteDataReader rtemp = MyDatabase.mycommand_inc.ExecuteReader();
                        while (rtemp.Read())
                        {
                            MyDatabase.mycommand.CommandText = scom;
                            // The quantity is converted through double and any comma becomes a
                            // dot, so a culture that prints 2,5 still yields the SQL literal 2.5.
                            MyDatabase.mycommand.CommandText = MyDatabase.mycommand.CommandText + System.Convert.ToDouble(rtemp["quantita"].ToString()).ToString().Replace(",", ".");
                            MyDatabase.mycommand.CommandText = MyDatabase.mycommand.CommandText + " where trim(CODICEPRODOTTO) ='" + item2.Riga_Articolo.Codice.Trim() + "' and trim(lotto)='" + rtemp["lotto"].ToString().Trim() + "'";
                            int ires = MyDatabase.mycommand.ExecuteNonQuery();
                            // ExecuteNonQuery returns the number of rows changed. Zero means there
                            // is no stock row for this product and lot yet, so one is inserted
                            // with the quantity in this type's column.
                            if (ires == 0)
                            {
                                f_Insert_lotto_qta(item2.Riga_Articolo.Codice, rtemp["lotto"].ToString(), System.Convert.ToDouble(rtemp["quantita"].ToString()), System.Convert.ToDateTime(rtemp["Scadenza"].ToString()).ToString("yyyy-MM-dd"));
                            }
                        }
                        rtemp.Close();

                    }
                    else
                    {
                        MyDatabase.mycommand.CommandText = scom;
                        // Without lots, the quantity is turned into base units. Unit "C"
                        // multiplies by QxcC, "K" by QxcK, and any other unit is taken as is.
                        // Example: 3 ordered plus 1 free in "C" with QxcC 12 adds 48.
                        if (item2.Riga_Articolo.UVOrdinata == "C")
                        {
                            MyDatabase.mycommand.CommandText = MyDatabase.mycommand.CommandText + System.Convert.ToString((item2.Riga_Articolo.QtaOrdinata + item2.Riga_Articolo.QtaOmaggio) * item2.Riga_Articolo.QxcC).Replace(",", ".");
                        }
                        else if (item2.Riga_Articolo.UVOrdinata == "K")
                        {
                            MyDatabase.mycommand.CommandText = MyDatabase.mycommand.CommandText + System.Convert.ToString((item2.Riga_Articolo.QtaOrdinata + item2.Riga_Articolo.QtaOmaggio) * item2.Riga_Articolo.QxcK).Replace(",", ".");
                        }
                        else
                        {
                            MyDatabase.mycommand.CommandText = MyDatabase.mycommand.CommandText + System.Convert.ToString(item2.Riga_Articolo.QtaOrdinata + item2.Riga_Articolo.QtaOmaggio).Replace(",", ".");
                        }
                        MyDatabase.mycommand.CommandText = MyDatabase.mycommand.CommandText + " where trim(CODICEPRODOTTO) ='" + item2.Riga_Articolo.Codice.Trim() + "'";
                        int ires = MyDatabase.mycommand.ExecuteNonQuery();
                        if (ires == 0)
                        {
                            // The insert repeats the same unit conversion, with an empty lot and
                            // DateTime.MinValue as expiry.
                            f_Insert_lotto_qta(item2.Riga_Articolo.Codice, "", item2.Riga_Articolo.UVOrdinata == "C" ? (item2.Riga_Articolo.QtaOrdinata + item2.Riga_Articolo.QtaOmaggio) * item2.Riga_Articolo.QxcC : item2.Riga_Articolo.UVOrdinata == "K" ? (item2.Riga_Articolo.QtaOrdinata + item2.Riga_Articolo.QtaOmaggio) * item2.Riga_Articolo.QxcK : item2.Riga_Articolo.QtaOrdinata + item2.Riga_Articolo.QtaOmaggio, DateTime.MinValue.ToString("yyyy-MM-dd"));
                        }
                    }
                }
                // For orders with TALBELIO, DATA_INIZIO is set to the current time. This sits
                // outside the stock check, so it happens even when nothing moves, once per line,
                // with the last write kept.
                if (Cl_Applicazione.TALBELIO && Cl_Applicazione.Obj_vendita.MyDoc.Tpdoc == Tipo_Doc.ORD)
                {
                    MyDatabase.mycommand_inc.CommandText = "UPDATE TERMINALTENTATA SET DATA_INIZIO ='" + DateTime.Now.ToString("yyyy-MM-dd HH:mm") + "'";
                    MyDatabase.mycommand_inc.ExecuteNonQuery();
                }

            }
        }
        /// <summary>
        /// Inserts a new stock row for a product and lot. qta goes into the one quantity column
        /// matching MyDoc.Tpdoc and zero into the others. Types without a column (DIFF, ORD, PRE)
        /// insert nothing. Any exception from the insert is caught and not reported, so the caller
        /// gets no stock row and no error.
        /// </summary>
        void f_Insert_lotto_qta(string scodice, string slotto, double qta, string sdcadenza)
        {
            MyDatabase.mycommand.CommandText = "INSERT into GIACENZETENTATA ([CODICEPRODOTTO],[LOTTO],[SCADENZA],[INIZQTAUV1],[INIZDESUV1],[INIZUV1],[CARQTAUV1],[CARDESUV1],[CARUV1],[VENDUTOQTAUV1],[VENDUTODESUV1],[VENDUTOUV1],[RESOCLIRQTAUV1],[RESOCLIRDESUV1],[RESOCLIRUV1],[RESOCLIQTAUV1],[RESOCLIDESUV1],[RESOCLIUV1],[RESOMAGQTAUV1],[RESOMAGDESUV1],[RESOMAGUV1] ) VALUES ( ";
            string scom = "";
            switch (MyDoc.Tpdoc)
            {
                case Tipo_Doc.CAR:
                    // Positional values: code, lot and expiry, then six triples of quantity, 'CR'
                    // and 'C' in the order of the column list. A load puts qta in the second
                    // triple, CARQTAUV1.
                    scom = "'" + scodice + "' ,'" + slotto + "' , '" + sdcadenza + "',0,'CR','C',  " + qta.ToString().Replace(",", ".") + " , 'CR','C',0,'CR','C',0,'CR','C',0,'CR','C',0,'CR','C'";
                    break;
                case Tipo_Doc.DDT:
                    scom = "'" + scodice + "' ,'" + slotto + "' , '" + sdcadenza + "',0,'CR','C',  0 , 'CR','C'," + qta.ToString().Replace(",", ".") + ",'CR','C',0,'CR','C',0,'CR','C',0,'CR','C'";
                    break;
                case Tipo_Doc.SCO:
                    scom = "'" + scodice + "' ,'" + slotto + "' , '" + sdcadenza + "',0,'CR','C',  0 , 'CR','C'," + qta.ToString().Replace(",", ".") + ",'CR','C',0,'CR','C',0,'CR','C',0,'CR','C'";
                    break;
                case Tipo_Doc.DDTVAL:
                    scom = "'" + scodice + "' ,'" + slotto + "' , '" + sdcadenza + "',0,'CR','C',  0 , 'CR','C'," + qta.ToString().Replace(",", ".") + ",'CR','C',0,'CR','C',0,'CR','C',0,'CR','C'";
                    break;
                case Tipo_Doc.FATT:
                    scom = "'" + scodice + "' ,'" + slotto + "' , '" + sdcadenza + "',0,'CR','C',  0 , 'CR','C'," + qta.ToString().Replace(",", ".") + ",'CR','C',0,'CR','C',0,'CR','C',0,'CR','C'";
                    break;
                case Tipo_Doc.DIFF:
                    scom = "";
                    break;
                case Tipo_Doc.INV:
                    // Inventory and XE both put qta in the first triple, INIZQTAUV1.
                    scom = "'" + scodice + "' ,'" + slotto + "' , '" + sdcadenza + "'," + qta.ToString().Replace(",", ".") + ",'CR','C', 0 , 'CR','C',0,'CR','C',0,'CR','C',0,'CR','C',0,'CR','C'";
                    break;
                case Tipo_Doc.NC:
                    scom = "'" + scodice + "' ,'" + slotto + "' , '" + sdcadenza + "',0,'CR','C',  " + qta.ToString().Replace(",", ".") + " , 'CR','C',0,'CR','C',0,'CR','C',0,'CR','C',0,'CR','C'";
                    break;
                case Tipo_Doc.ORD:
                    scom = "";
                    break;
                case Tipo_Doc.PRE:
                    scom = "";
                    break;
                case Tipo_Doc.RESOCLI:
                    // Customer returns put qta in the fifth triple, RESOCLIQTAUV1; RESOMAG uses
                    // the sixth.
                    scom = "'" + scodice + "' ,'" + slotto + "' , '" + sdcadenza + "',0,'CR','C', 0 , 'CR','C',0,'CR','C',0,'CR','C'," + qta.ToString().Replace(",", ".") + ",'CR','C',0,'CR','C'";
                    break;
                case Tipo_Doc.RESOMAG:
                    scom = "'" + scodice + "' ,'" + slotto + "' , '" + sdcadenza + "',0,'CR','C', 0 , 'CR','C',0,'CR','C',0,'CR','C',0,'CR','C'," + qta.ToString().Replace(",", ".") + ",'CR','C'";
                    break;
                case Tipo_Doc.XE:
                    scom = "'" + scodice + "' ,'" + slotto + "' , '" + sdcadenza + "'," + qta.ToString().Replace(",", ".") + ",'CR','C',  0 , 'CR','C',0,'CR','C',0,'CR','C',0,'CR','C',0,'CR','C'";
                    break;
            }
            if (scom != "")
            {
                MyDatabase.mycommand.CommandText = MyDatabase.mycommand.CommandText + scom;
                MyDatabase.mycommand.CommandText = MyDatabase.mycommand.CommandText + ")";
                try
                {
                    MyDatabase.mycommand.ExecuteNonQuery();
                }
                catch (System.Exception ex)
                {
                    string sex = ex.Message;
                }
            }
        }
        /// <summary>
        /// True when GIACENZETENTATA has at least one row, whatever its quantities; an empty table
        /// gives false.
        /// </summary>
        public bool Ci_Sono_Giacenze()
        {
            bool result = false;
            MyDatabase.mycommand.CommandText = "SELECT * FROM GIACENZETENTATA";
            SqliteDataReader tline = MyDatabase.mycommand.ExecuteReader();
            result = tline.Read();
            tline.Close();
            return result;
        }

        /// <summary>
        /// Resets every pricing, discount and promotion field of the article record and fills code,
        /// description, price, VAT, pack sizes and statistics from a reader row. This keeps values
        /// from the previous article out of the next. QtaOmaggio takes Quantita_ordine. QtaOrdinata
        /// takes QuantitaTotale unless da_ord is true, in which case it is zeroed for the caller to
        /// set.
        /// </summary>
        public void Set_Item_Articolo(DefinizioneTipi.TableArticoli item_articolo, SqliteDataReader rr, bool da_ord)
        {
            item_articolo.Codice = rr["CODICEARTICOLO"].ToString();
            item_articolo.Descrizione = rr["CODICEARTICOLO"].ToString();
            // The description first takes the code and is then overwritten; a NULL DesArt gives
            // "articolo non trovato ".
            item_articolo.Descrizione = rr["DesArt"] == DBNull.Value ? "articolo non trovato " : rr["DesArt"].ToString();
            item_articolo.Scontoborsellino = 0;
            item_articolo.Omaggiborsellino = 0;
            item_articolo.ConsFatturato = 0;
            item_articolo.ConsFatturato_old = 0;
            item_articolo.ConsOmaggi_old = 0;
            item_articolo.ConsOmaggi = 0;
            item_articolo.escludi_sc_qta = false;
            item_articolo.escludi_sc_qta = true;
            item_articolo.FlagTiposco = "";
            item_articolo.FLAG_SPECIALE = "";
            item_articolo.CategoriaBorsellino = "";
            item_articolo.Flagscontomerce = "";
            item_articolo.Disponibilita = 0;
            item_articolo.codice_sconto = item_articolo.Codice;
            item_articolo.ArticoloPrenotazione = "";
            item_articolo.PREZZOMINIMO = 0;
            item_articolo.Giacenza = 0;


            // Convert.ToInt32 on the text means a decimal value such as "2.5" throws a
            // FormatException instead of being rounded.
            item_articolo.QtaOmaggio = rr["Quantita_ordine"] == DBNull.Value ? 0 : System.Convert.ToInt32(rr["Quantita_ordine"].ToString());
            if (da_ord)
            {
                item_articolo.QtaOrdinata = 0;
            }
            else
            {
                item_articolo.QtaOrdinata = rr["QuantitaTotale"] == DBNull.Value ? 0 : System.Convert.ToInt32(rr["QuantitaTotale"].ToString());
            }
            item_articolo.UVOrdinata = "C";
            item_articolo.APrezzoSpeciale = false;
            item_articolo.InOfferta = 0;
            // Prezzolis is the alias the callers' queries give to LISTINO.prezzo. A NULL price
            // becomes 0, and the same value fills PrezzoSpeciale.
            item_articolo.PrezzoApplicato = rr["Prezzolis"] == DBNull.Value ? 0 : System.Convert.ToDouble(rr["Prezzolis"].ToString());
            item_articolo.ScontoP1Applicato = 0;
            item_articolo.ScontoP5Applicato = 0;
            item_articolo.ScontoP2Applicato = 0;
            item_articolo.ScontoP3Applicato = 0;
            item_articolo.ScontoP4Applicato = 0;
            item_articolo.Scontoborsellino = 0;
            item_articolo.Omaggiborsellino = 0;
            item_articolo.ConsFatturato = 0;
            item_articolo.ConsFatturato_old = 0;
            item_articolo.ConsOmaggi = 0;
            item_articolo.ConsOmaggi_old = 0;
            item_articolo.IVA = rr["IVA"] == DBNull.Value ? 0 : System.Convert.ToDouble(rr["IVA"].ToString());
            item_articolo.PrezzoRiferimento = 0;
            item_articolo.ScontoP1Riferimento = 0;
            item_articolo.ScontoP2Riferimento = 0;
            item_articolo.ScontoP3Riferimento = 0;
            item_articolo.ScontoP4Riferimento = 0;
            item_articolo.QtaVenRiferimento = 0;
            item_articolo.QtaOmaRiferimento = 0;
            item_articolo.PrezzoSpeciale = rr["Prezzolis"] == DBNull.Value ? 0 : System.Convert.ToDouble(rr["Prezzolis"].ToString());
            item_articolo.ScontoP1Speciale = 0;
            item_articolo.ScontoP2Speciale = 0;
            item_articolo.ScontoP3Speciale = 0;
            item_articolo.ScontoP4Speciale = 0;
            item_articolo.QtaVenSpeciale = 0;
            item_articolo.QtaOmaSpeciale = 0;
            // Pack quantities are parsed as Int16. A NULL gives 1, so later multiplications by
            // them leave quantities unchanged.
            item_articolo.QxP = rr["qConf"] != DBNull.Value ? System.Convert.ToInt16(rr["qConf"].ToString()) : 1; ;
            item_articolo.QxcC = rr["QxcC"] != DBNull.Value ? System.Convert.ToInt16(rr["QxcC"].ToString()) : 1;
            item_articolo.QxcM = 1;
            item_articolo.UnitaDefault = "C";
            item_articolo.DesPezzo = "";
            item_articolo.DesCart = "CR";
            item_articolo.Accisa = 0;
            item_articolo.Conai = 0;
            item_articolo.Contrassegno = 0;
            item_articolo.Tassa = 0;
            item_articolo.CauzioneBottiglia = 0;
            item_articolo.CauzioneCassa = 0;
            item_articolo.Nota = "";
            item_articolo.IDCanvassArticolo = "";
            item_articolo.IDCanvassArticolo = "";
            item_articolo.IDCanvass_ordine = "";
            item_articolo.IDCanvass = "";
            item_articolo.canvass_appl = "";
            item_articolo.Costo = 0;
            item_articolo.CodiceMacro = rr["MACROREPARTO"] == DBNull.Value ? "" : rr["MACROREPARTO"].ToString();
            item_articolo.FlagPeso = "";
            item_articolo.Pesopezzo = 0;
            item_articolo.LineaStat = rr["LineaStat"] == DBNull.Value ? "" : rr["LineaStat"].ToString();
            item_articolo.SottolineaStat = rr["SottolineaStat"] == DBNull.Value ? "" : rr["SottolineaStat"].ToString();
            item_articolo.Categoria = rr["Categoria"] == DBNull.Value ? "" : rr["Categoria"].ToString();
        }
        /// <summary>
        /// Variant for rows of Sia_RigheOrdini_CONTA read by Genera_DDT_DELIVERY. The code comes
        /// from CODICE_ARTICOLO, QtaOrdinata is 0 with the row's Quantita put in QtaOmaggio, VAT
        /// comes from the IVAART alias, and the carton size from QxC.
        /// </summary>
        public void Set_Item_ArticoloDELIVERY(DefinizioneTipi.TableArticoli item_articolo, SqliteDataReader rr, bool da_ord)
        {
            item_articolo.Codice = rr["CODICE_ARTICOLO"].ToString();
            item_articolo.Descrizione = rr["CODICE_ARTICOLO"].ToString();
            item_articolo.Descrizione = rr["DesArt"] == DBNull.Value ? "articolo non trovato " : rr["DesArt"].ToString();
            item_articolo.Scontoborsellino = 0;
            item_articolo.Omaggiborsellino = 0;
            item_articolo.ConsFatturato = 0;
            item_articolo.ConsFatturato_old = 0;
            item_articolo.ConsOmaggi_old = 0;
            item_articolo.ConsOmaggi = 0;
            item_articolo.escludi_sc_qta = false;
            item_articolo.escludi_sc_qta = true;
            item_articolo.FlagTiposco = "";
            item_articolo.FLAG_SPECIALE = "";
            item_articolo.CategoriaBorsellino = "";
            item_articolo.Flagscontomerce = "";
            item_articolo.Disponibilita = 0;
            item_articolo.codice_sconto = item_articolo.Codice;
            item_articolo.ArticoloPrenotazione = "";
            item_articolo.PREZZOMINIMO = 0;
            item_articolo.Giacenza = 0;

            item_articolo.QtaOrdinata = 0;
            item_articolo.QtaOmaggio = rr["Quantita"] == DBNull.Value ? 0 : System.Convert.ToInt32(rr["Quantita"].ToString());
            item_articolo.UVOrdinata = "C";
            item_articolo.APrezzoSpeciale = false;
            item_articolo.InOfferta = 0;
            item_articolo.PrezzoApplicato = rr["Prezzolis"] == DBNull.Value ? 0 : System.Convert.ToDouble(rr["Prezzolis"].ToString());
            item_articolo.ScontoP1Applicato = 0;
            item_articolo.ScontoP1Applicato = 0;
            item_articolo.ScontoP2Applicato = 0;
            item_articolo.ScontoP3Applicato = 0;
            item_articolo.ScontoP4Applicato = 0;
            item_articolo.Scontoborsellino = 0;
            item_articolo.Omaggiborsellino = 0;
            item_articolo.ConsFatturato = 0;
            item_articolo.ConsFatturato_old = 0;
            item_articolo.ConsOmaggi = 0;
            item_articolo.ConsOmaggi_old = 0;
            item_articolo.IVA = rr["IVAART"] == DBNull.Value ? 0 : System.Convert.ToDouble(rr["IVAART"].ToString());
            item_articolo.PrezzoRiferimento = 0;
            item_articolo.ScontoP1Riferimento = 0;
            item_articolo.ScontoP2Riferimento = 0;
            item_articolo.ScontoP3Riferimento = 0;
            item_articolo.ScontoP4Riferimento = 0;
            item_articolo.QtaVenRiferimento = 0;
            item_articolo.QtaOmaRiferimento = 0;
            item_articolo.PrezzoSpeciale = rr["Prezzolis"] == DBNull.Value ? 0 : System.Convert.ToDouble(rr["Prezzolis"].ToString());
            item_articolo.ScontoP1Speciale = 0;
            item_articolo.ScontoP2Speciale = 0;
            item_articolo.ScontoP3Speciale = 0;
            item_articolo.ScontoP4Speciale = 0;
            item_articolo.QtaVenSpeciale = 0;
            item_articolo.QtaOmaSpeciale = 0;
            item_articolo.QxP = rr["qConf"] != DBNull.Value ? System.Convert.ToInt16(rr["qConf"].ToString()) : 1; ;
            item_articolo.QxcC = rr["QxC"] != DBNull.Value ? System.Convert.ToInt16(rr["QxC"].ToString()) : 1;
            item_articolo.QxcM = 1;
            item_articolo.UnitaDefault = "C";
            item_articolo.DesPezzo = "";
            item_articolo.DesCart = "CR";
            item_articolo.Accisa = 0;
            item_articolo.Conai = 0;
            item_articolo.Contrassegno = 0;
            item_articolo.Tassa = 0;
            item_articolo.CauzioneBottiglia = 0;
            item_articolo.CauzioneCassa = 0;
            item_articolo.Nota = "";
            item_articolo.IDCanvassArticolo = "";
            item_articolo.IDCanvassArticolo = "";
            item_articolo.IDCanvass_ordine = "";
            item_articolo.IDCanvass = "";
            item_articolo.canvass_appl = "";
            item_articolo.Costo = 0;
            item_articolo.CodiceMacro = rr["MACROREPARTO"] == DBNull.Value ? "" : rr["MACROREPARTO"].ToString();
            item_articolo.FlagPeso = "";
            item_articolo.Pesopezzo = 0;
            // Costo was zeroed earlier and is replaced here by QuantitaPeso, so that value reaches
            // Registra_Riga_DB through Costo.
            item_articolo.Costo = rr["QuantitaPeso"] == DBNull.Value ? 0 : System.Convert.ToDouble(rr["QuantitaPeso"].ToString());
            item_articolo.LineaStat = rr["LineaStat"] == DBNull.Value ? "" : rr["LineaStat"].ToString();
            item_articolo.SottolineaStat = rr["SottolineaStat"] == DBNull.Value ? "" : rr["SottolineaStat"].ToString();
            item_articolo.Categoria = rr["Categoria"] == DBNull.Value ? "" : rr["Categoria"].ToString();
            // The reader indexer throws when the column is absent from the query. The catch then
            // leaves CodSconto2 with whatever value the record already held.
            try
            {
                item_articolo.CodSconto2 = rr["Codice_ArticoloCF"] == DBNull.Value ? "" : rr["Codice_ArticoloCF"].ToString();
            }
            catch 
            {

            }
            
        }
        /// <summary>
        /// Only for codes "D" and "F": reads the stored order header for document number, type,
        /// customer and date. It builds the document key sNomeCartella from type prefix, terminal
        /// and number, and for F, E, or D when Societa contains a given name, deletes the matching
        /// PARTITE rows. The returned string is always empty.
        /// </summary>
        public String Annulla_Documento2(string Numero_Ordine, string tipodoc)
        {
            String result = "";

            int numdoc = 0;
            string tipodocumento = "";
            string sCliente = "";
            string sdataord = "";
            string sNomeCartella = "";
            if (tipodoc == "D" || tipodoc == "F")
            {
                MyDatabase.mycommand_inc.CommandText = "SELECT * FROM testata_ordine where numeroordine =" + Numero_Ordine;
                SqliteDataReader trd = MyDatabase.mycommand_inc.ExecuteReader();
                if (trd.Read())
                {
                    numdoc = Convert.ToInt32(trd["NumeroDocumento"].ToString());
                    tipodocumento = trd["TipoDocumento"].ToString();
                    sCliente = trd["Codice_Cliente"] == DBNull.Value ? "" : trd["Codice_Cliente"].ToString().Trim();
                    sdataord = trd["data_ordine"] == DBNull.Value ? "" : trd["data_ordine"].ToString();
                }
                trd.Close();
                if (tipodocumento == "D")
                {
                    MyDatabase.mycommand_inc.CommandText = "select NUMERO_DDT from  TERMINALTENTATA where  NUMERO_DDT = " + numdoc.ToString();
                    if (((object)Cl_Applicazione.Societa).ToString().ToUpper().IndexOf("RUGIADA") >= 0)
                    {
                        // The key joins prefix, terminal and number with backslashes; terminal 05
                        // and number 12 give DDT\05\12. It must equal PARTITE.NUMERODOC exactly
                        // for the delete to match.
                        sNomeCartella = "DDT" + "\\" + Cl_Applicazione.Codice_terminale + "\\" + numdoc.ToString();
                    }
                }
                else if (tipodocumento == "S")
                {
                    MyDatabase.mycommand_inc.CommandText = "select NumeroCorr from TERMINALTENTATA  where  NumeroCorr = " + numdoc.ToString();
                    sNomeCartella = "COR" + "\\" + Cl_Applicazione.Codice_terminale + "\\" + numdoc.ToString();
                }
                else if (tipodocumento == "F")
                {
                    MyDatabase.mycommand_inc.CommandText = "select NUMERO_FAT from TERMINALTENTATA  where  NUMERO_FAT = " + numdoc.ToString();
                    sNomeCartella = "DDT" + "\\" + Cl_Applicazione.Codice_terminale + "\\" + numdoc.ToString();
                }
                else if (tipodocumento == "E")
                {
                    MyDatabase.mycommand_inc.CommandText = "select NUMEROFATTDIFF from TERMINALTENTATA  where  NUMEROFATTDIFF = " + numdoc.ToString();
                    sNomeCartella = "FATD" + "\\" + Cl_Applicazione.Codice_terminale + "\\" + numdoc.ToString();
                }
                trd = MyDatabase.mycommand_inc.ExecuteReader();
                trd.Close();
                if (tipodocumento == "F" || (tipodocumento == "D" && (Cl_Applicazione.Societa.ToUpper().IndexOf("RUGIADA") >= 0)) || tipodocumento == "E")
                {
                    if (sdataord != "")
                    {
                        // DATASCADENZA is matched with LIKE on the yyyy-MM-dd text of the order
                        // date, so a stored time part after the date still matches.
                        MyDatabase.mycommand_inc.CommandText = "DELETE FROM PARTITE where trim(Cliente)='" + sCliente + "' AND NUMERODOC='" + sNomeCartella + "' AND DATASCADENZA like '%" + Convert.ToDateTime(sdataord).ToString("yyyy-MM-dd") + "%'";
                    }
                }
                int ires = MyDatabase.mycommand_inc.ExecuteNonQuery();



            }
            return result;
        }
        /// <summary>
        /// Cancels a stored document by order number and returns an error text, or an empty string
        /// on success. A header already marked Annullato = 'S' is refused with a message. Otherwise
        /// the header is flagged; with Abilita_Tentata_Vendita, sold quantities are given back and,
        /// for D and F, the header, counter and open items may be removed. A PDF can then be
        /// regenerated.
        /// </summary>
        public String Annulla_Documento(string Numero_Ordine, string tipodoc)
        {
            String result = "";
            MyDatabase.mycommand_inc.CommandText = " SELECT  Annullato ,data_ordine, descrizioneprenotazione from Testata_Ordine   where NUMEROORDINE =" + Numero_Ordine;
            SqliteDataReader trd = MyDatabase.mycommand_inc.ExecuteReader();
            var sdataord = DateTime.Today;
            string sDescrizioneDoc = "";
            if (trd.Read())
            {
                if (trd["ANNULLATO"] != DBNull.Value && trd["ANNULLATO"].ToString() == "S")
                {
                    result = "Documento già annullato";
                }
                // The booking description is read only when PDFs are sent, because only
                // Call_Stat_Tentata uses it.
                if (Cl_Applicazione.Trasmetti_PDF)
                {
                    sDescrizioneDoc = trd["descrizioneprenotazione"] == DBNull.Value ? "" : trd["descrizioneprenotazione"].ToString();
                }
                // A NULL order date becomes DateTime.MinValue; a text that cannot be parsed
                // throws.
                sdataord = trd["data_ordine"] == DBNull.Value ? DateTime.MinValue : Convert.ToDateTime(trd["data_ordine"].ToString());
            }
            trd.Close();
            if (result != "")
            {
                return result;
            }
            MyDatabase.mycommand_inc.CommandText = " UPDATE Testata_Ordine SET  Annullato='S' where NUMEROORDINE =" + Numero_Ordine;
            MyDatabase.mycommand_inc.ExecuteNonQuery();
            string scom = "";
            int numdoc = 0;
            string tipodocumento = "";
            if (Abilita_Tentata_Vendita)
            {
                if (Cl_Applicazione.Obj_vendita.GestioneLotti)
                {
                    // In lot mode, each row read is one lot quantity of the document; otherwise
                    // each row is a whole article line.
                    MyDatabase.mycommand_inc.CommandText = "SELECT * FROM Righe_Ordini_LOTTI where numeroordine =" + Numero_Ordine;
                }
                else
                {
                    MyDatabase.mycommand_inc.CommandText = "SELECT * FROM Righe_Ordini  where numeroordine =" + Numero_Ordine;
                }
                trd = MyDatabase.mycommand_inc.ExecuteReader();
                while (trd.Read())
                {
                    // Only sale codes D, S, V and F give stock back. For any other code scom stays
                    // empty and the rows are read without effect.
                    if (tipodoc == "D" || tipodoc == "S" || tipodoc == "V" || tipodoc == "F")
                    {
                        if (Cl_Applicazione.Obj_vendita.GestioneLotti)
                        {
                            // In lot mode, the lot quantity is subtracted. Otherwise both ordered
                            // and free quantities are subtracted: 5 ordered and 1 free lower
                            // VENDUTOQTAUV1 by 6.
                            scom = "UPDATE GIACENZETENTATA SET VENDUTOQTAUV1 = VENDUTOQTAUV1 - " + trd["quantita"].ToString().Replace(",", "."); ;
                        }
                        else
                        {
                            scom = "UPDATE GIACENZETENTATA SET VENDUTOQTAUV1 = VENDUTOQTAUV1 - " + trd["quantita_ordine"].ToString().Replace(",", "."); ;
                            scom = scom + " - " + trd["quantita_omaggio_ordine"].ToString().Replace(",", "."); ;
                        }
                    }
                    if (scom != "")
                    {
                        if (Cl_Applicazione.Obj_vendita.GestioneLotti)
                        {
                            // Per-lot restores match product and lot, whole-article restores match
                            // product only, both after trimming.
                            MyDatabase.mycommand.CommandText = scom + " where trim(CODICEPRODOTTO) ='" + trd["Codice_Articolo_Ordine"].ToString().Trim() + "' AND Trim(LOTTO) ='" + trd["Lotto"].ToString().Trim() + "'";
                        }
                        else
                        {
                            MyDatabase.mycommand.CommandText = scom + " where trim(CODICEPRODOTTO) ='" + trd["Codice_Articolo_Ordine"].ToString().Trim() + "'";
                        }
                        int ires = MyDatabase.mycommand.ExecuteNonQuery();
                    }
                }
                string sCliente = "";
                string sdatadoc = "";
                string sNomeCartella = "";
                trd.Close();

                // After the loop scom is non-empty only if tipodoc is a sale code and at least one
                // row was read. The header, counter and open-item steps depend on that.
                if (scom != "")
                {
                    if (tipodoc == "D" || tipodoc == "F")
                    {
                        MyDatabase.mycommand_inc.CommandText = "SELECT * FROM testata_ordine where numeroordine =" + Numero_Ordine;
                        trd = MyDatabase.mycommand_inc.ExecuteReader();
                        if (trd.Read())
                        {
                            numdoc = Convert.ToInt32(trd["NumeroDocumento"].ToString());
                            tipodocumento = trd["TipoDocumento"].ToString();
                            sCliente = trd["Codice_Cliente"] == DBNull.Value ? "" : trd["Codice_Cliente"].ToString().Trim();
                            sdatadoc = trd["data_ordine"] == DBNull.Value ? "" : trd["data_ordine"].ToString();
                        }
                        trd.Close();
                        // The header is deleted and the counter stepped back only when the counter
                        // still equals this document's number, meaning it was the last one issued.
                        // Example: Numero_DDT 42 for document 42 becomes 41, so the number is
                        // issued again.
                        bool bprosegui = false;
                        if (tipodocumento == "D")
                        {
                            MyDatabase.mycommand_inc.CommandText = "select NUMERO_DDT from  TERMINALTENTATA where  NUMERO_DDT = " + numdoc.ToString();
                            if (((object)Cl_Applicazione.Societa).ToString().ToUpper().IndexOf("RUGIADA") >= 0)
                            {
                                sNomeCartella = "DDT" + "\\" + Cl_Applicazione.Codice_terminale + "\\" + numdoc.ToString();
                            }
                        }
                        else if (tipodocumento == "S")
                        {
                            MyDatabase.mycommand_inc.CommandText = "select NumeroCorr from  TERMINALTENTATA where  NumeroCorr = " + numdoc.ToString();
                            sNomeCartella = "COR" + "\\" + Cl_Applicazione.Codice_terminale + "\\" + numdoc.ToString();
                        }
                        else if (tipodocumento == "F")
                        {
                            MyDatabase.mycommand_inc.CommandText = "select NUMERO_FAT from TERMINALTENTATA  where  NUMERO_FAT = " + numdoc.ToString();
                            sNomeCartella = "DDT" + "\\" + Cl_Applicazione.Codice_terminale + "\\" + numdoc.ToString();
                        }
                        else if (tipodocumento == "E")
                        {
                            MyDatabase.mycommand_inc.CommandText = "select NUMEROFATTDIFF from TERMINALTENTATA  where  NUMEROFATTDIFF = " + numdoc.ToString();
                            sNomeCartella = "FATD" + "\\" + Cl_Applicazione.Codice_terminale + "\\" + numdoc.ToString();
                        }
                        trd = MyDatabase.mycommand_inc.ExecuteReader();
                        if (trd.Read())
                        {
                            bprosegui = true;
                        }
                        trd.Close();
                        // With any of these installation flags, deletion and renumbering are
                        // always skipped, but open items are still handled.
                        if (Cl_Applicazione.VELLAVIA || Cl_Applicazione.Briravan || Cl_Applicazione.Interfaccia_Maestrale || Cl_Applicazione.TELDAZA)
                        {
                            bprosegui = false;
                        }

                        if (bprosegui)
                        {
                            MyDatabase.mycommand_inc.CommandText = "DELETE FROM testata_ordine where numeroordine =" + Numero_Ordine;
                            MyDatabase.mycommand_inc.ExecuteNonQuery();
                            if (tipodocumento == "D")
                            {
                                MyDatabase.mycommand_inc.CommandText = "UPDATE TERMINALTENTATA SET NUMERO_DDT=NUMERO_DDT-1";
                            }
                            else if (tipodocumento == "S")
                            {
                                MyDatabase.mycommand_inc.CommandText = "UPDATE TERMINALTENTATA SET NumeroCorr=NumeroCorr-1";
                            }
                            else if (tipodocumento == "F")
                            {
                                MyDatabase.mycommand_inc.CommandText = "UPDATE TERMINALTENTATA SET NUMERO_FAT=NUMERO_FAT-1";
                            }
                            else if (tipodocumento == "E")
                            {
                                MyDatabase.mycommand_inc.CommandText = "UPDATE TERMINALTENTATA SET NUMEROFATTDIFF=NUMEROFATTDIFF-1";
                            }
                            MyDatabase.mycommand_inc.ExecuteNonQuery();
                        }
                        // Open items go for invoices and E documents, and for DDTs when Societa
                        // contains a given name or Watt_Desktop is on. The next check still
                        // excludes one other company name and BRIVAVO.
                        if (tipodocumento == "F" || (tipodocumento == "D" && (Cl_Applicazione.Societa.ToUpper().IndexOf("RUGIADA") >= 0 || Cl_Applicazione.Watt_Desktop)) || tipodocumento == "E")
                        {
                            if (sdatadoc != "" && Cl_Applicazione.Societa.ToUpper().IndexOf("BIANCHI PAOLO") < 0 && !Cl_Applicazione.BRIVAVO)
                            {
                                MyDatabase.mycommand_inc.CommandText = "DELETE FROM PARTITE where trim(Cliente)='" + sCliente + "' AND NUMERODOC='" + sNomeCartella + "' AND DATASCADENZA like '%" + Convert.ToDateTime(sdatadoc).ToString("yyyy-MM-dd") + "%'";
                                int ires = MyDatabase.mycommand_inc.ExecuteNonQuery();
                                try
                                {
                                    // SCADUTO is recomputed as the unpaid remainder (IMPORTO minus
                                    // three collections) of type '0' items due up to today.
                                    // flagscaduto then becomes 'S' when SCADUTO or scadere is
                                    // non-zero, and '' when both are zero. Errors here are caught,
                                    // so the PARTITE delete stays applied.
                                    MyDatabase.mycommand_inc.CommandText = "UPDATE ANAGRAFICACLIENTI  SET SCADUTO = ( SELECT SUM(IMPORTO-incasso1-incasso2-incasso3) FROM PARTITE WHERE trim(CLIENTE)='" + sCliente + "'   AND TIPO='0'  AND DATASCADENZA <= '" + DateTime.Today.ToString("yyyy-MM-dd") + "'  ) " +
                               "	WHERE  trim(Codice) = '" + sCliente + "'";
                                    MyDatabase.mycommand_inc.ExecuteNonQuery();
                                    MyDatabase.mycommand_inc.CommandText = "UPDATE ANAGRAFICACLIENTI set flagscaduto ='S' where (SCADUTO <>0 or scadere <>0) and Trim(Codice) ='" + sCliente + "'";
                                    MyDatabase.mycommand_inc.ExecuteNonQuery();
                                    MyDatabase.mycommand_inc.CommandText = "UPDATE ANAGRAFICACLIENTI set flagscaduto ='' where (SCADUTO =0 and scadere=0) AND trim(Codice)= '" + sCliente + "'";
                                    MyDatabase.mycommand_inc.ExecuteNonQuery();
                                }
                                catch (System.Exception exrapporti)
                                {
                                    string sexinc = exrapporti.Message;
                                }
                            }
                        }

                    }
                }
                // The generated PDF path is written to the header only if the file exists after
                // generation.
                if (Cl_Applicazione.Trasmetti_PDF)
                {
                    string sfile2 = Cl_Applicazione.Call_Stat_Tentata(sdataord, Numero_Ordine, System.IO.Path.Combine(Cl_Applicazione.spath_application, "logo.png"), sDescrizioneDoc);
                    if (File.Exists(sfile2))
                    {
                        MyDatabase.mycommand_inc.CommandText = "update Testata_Ordine set Filepdf='" + sfile2 + "' where numeroordine=" + Numero_Ordine;
                        MyDatabase.mycommand_inc.ExecuteNonQuery();
                    }
                }

            }
            return result;
        }
        /// <summary>
        /// Lowers QTASCALATA on the SIAFTCAR rows of the source invoice, matched by invoice number
        /// and date, by each lot quantity of order Numero_Ordine. With Abilita_Tentata_Vendita, the
        /// invoice is then added to SIAFATOLD, which the Genera_Carico_Fat and
        /// Verifica_Carico_Siaftcar queries exclude. Otherwise the stored order gets Caricato =
        /// 'S'. Both final writes ignore errors.
        /// </summary>
        public void SCALA_CARICO(int Numero_Ordine)
        {
            MyDatabase.mycommand.CommandText = "SELECT * FROM Righe_Ordini_LOTTI where NumeroOrdine =" + Numero_Ordine.ToString();
            SqliteDataReader rtemp = MyDatabase.mycommand.ExecuteReader();
            while (rtemp.Read())
            {
                // The reader is on mycommand and the updates on mycommand_inc, so updating does
                // not reset the open reader.
                MyDatabase.mycommand_inc.CommandText = " UPDATE SIAFTCAR SET QTASCALATA = QTASCALATA - " + rtemp["quantita"].ToString().Replace(",", ".") + " where NUMEROFATTURA ='" + NumeroFattura_Generata_Carico + "' AND DATAFATTURA='" + DataFattura_Generata_Carico.ToString("yyyy-MM-dd") + "' AND trim(CODICEARTICOLO)='" + rtemp["CODICE_ARTICOLO_ORDINE"].ToString().Trim() + "' AND trim(LOTTO) ='" + rtemp["LOTTO"].ToString().Trim() + "'";
                MyDatabase.mycommand_inc.ExecuteNonQuery();
            }
            rtemp.Close();
            if (Cl_Applicazione.Obj_vendita.Abilita_Tentata_Vendita)
            {
                try
                {
                    MyDatabase.mycommand_inc.CommandText = " INSERT INTO  SIAFATOLD (TERMINALE,NUMEROFATTURA,DATAFATTURA) VALUES ( '" + Cl_Applicazione.Codice_terminale + "' , '" + NumeroFattura_Generata_Carico + "','" + DataFattura_Generata_Carico.ToString("yyyy-MM-dd") + "')";
                    MyDatabase.mycommand_inc.ExecuteNonQuery();
                }
                catch
                {

                }
            }
            else
            {
                try
                {
                    MyDatabase.mycommand_inc.CommandText = " UPDATE Testata_Ordine_Sto set Caricato='S' where NUMEROORDINE ='" + NumeroOrdine_Generata_Fat + "'";
                    MyDatabase.mycommand_inc.ExecuteNonQuery();
                }
                catch
                {

                }
            }
        }

        /// <summary>
        /// Builds a load ("C") or XE ("X") document from the SIAFTCAR rows of one invoice not yet
        /// in SIAFATOLD. Rows come ordered by article. Each new article flushes the previous one
        /// through Registra_Riga_DB, and further rows of the same article add their QtaLotto to the
        /// quantity and the lot list. Finally it opens Riepilogo_Ordine with the stored context.
        /// </summary>
        public void Genera_Carico_Fat(string NumeroFattura, DateTime DataFattura, string NumeroOrdine, DateTime DataOrdine, Context _ctx)
        {
            int iriga = 1;
            string stipodoc = "X";
            if (stampa_XE)
            {
                stipodoc = "C";
            }
            else
            {
                stipodoc = "X";
            }
            // Numbering runs first because it resets DocumentoGenerato, Da_Movimentare and the
            // generated-invoice fields; they are set again right after.
            RECUPERA_NUMERODOC(stipodoc, "", false);
            Cl_Ordine.Gestione_Documenti_Tentata(stipodoc);
            NumeroFattura_Generata_Carico = NumeroFattura;
            DataFattura_Generata_Carico = DataFattura;
            Da_Movimentare = true;
            Cl_Ordine._TipoNota = 0;
            ctx = _ctx;
            DocumentoGenerato = true;
            if (Cl_Applicazione.TELDAZA)
            {
                // With TELDAZA the load is tagged "M", which makes SAVE_NUMERODOC write the
                // Numero_Car counter.
                Cl_Ordine.NumeroOrdRif = "M";
            }

            // Only rows of this terminal with NEW empty, this invoice number and a DATAFATTURA
            // containing the date text are selected; LISTINO code '1' supplies the price. ORDER BY
            // CODICEARTICOLO is required, because the grouping loop assumes rows of one article
            // are contiguous.
            MyDatabase.mycommand_inc.CommandText = "select SIAFTCAR.*, righe_ordini_sto.* , ARTICOLI.Codice , ARTICOLI.Descrizione as DesArt, ARTICOLI.MACROREPARTO ,ARTICOLI.QConf ,ARTICOLI.QxcC , ARTICOLI.Codice , ARTICOLI.LineaStat , ARTICOLI.SottolineaStat , ARTICOLI.Categoria   , LISTINO.prezzo as prezzolis , LISTINO.* from  SIAFTCAR  left outer join righe_ordini_sto on (righe_ordini_sto.numeroordine = SIAFTCAR.numeroordine  AND righe_ordini_sto.Codice_Articolo_Ordine=SIAFTCAR.CODICEARTICOLO) " +
            " left outer join ARTICOLI on (SIAFTCAR.CODICEARTICOLO = ARTICOLI.Codice) " +
            " left outer join LISTINO on (SIAFTCAR.CODICEARTICOLO = LISTINO.Codicearticolo AND LISTINO.Codice='1') " +
            " where (SIAFTCAR.NEW = '' and (SIAFTCAR.terminale = '" + Cl_Applicazione.Codice_terminale + "' AND SIAFTCAR.numerofattura = '" + NumeroFattura + "' AND SIAFTCAR.DATAFATTURA like '%" + DataFattura.ToString("yyyy-MM-dd") + "%') AND " +
                    " (SIAFTCAR.NUMEROFATTURA not in (select NUMEROFATTURA FROM SIAFATOLD  where datafattura = SIAFTCAR.Datafattura))) " +
                    " ORDER BY CODICEARTICOLO";
            SqliteDataReader rr;
            string sCODICEARTICOLO = "";

            rr = MyDatabase.mycommand_inc.ExecuteReader();
            while (rr.Read())
            {
                if (Cl_Ordine.item_articolo == null)
                {
                    Cl_Ordine.item_articolo = new DefinizioneTipi.TableArticoli();
                }
                // On an article change, the previous article is registered and the lot list
                // cleared before the new one is loaded. Example: rows A/L1, A/L2, B/L1 register A
                // with two lots when B arrives; B is flushed after the loop.
                if (sCODICEARTICOLO != rr["CODICEARTICOLO"].ToString())
                {
                    if (sCODICEARTICOLO != "")
                    {
                        MyDatabase.Registra_Riga_DB(Cl_Ordine.item_articolo, true, false, "", "", -1);
                        iriga++;

                        Cl_Applicazione.Obj_vendita.mylist_lotti.Clear();


                    }
                    Set_Item_Articolo(Cl_Ordine.item_articolo, rr, false);
                    // Expiry and QtaLotto are parsed without NULL checks, so a row lacking them
                    // throws and stops the generation.
                    Cl_Applicazione.Obj_vendita.mylist_lotti.Add(new Lotti { iriga = iriga, CodiceProdotto = rr["CODICEARTICOLO"].ToString(), Lotto = rr["LOTTO"].ToString(), Scadenza = Convert.ToDateTime(rr["ScadenzaLotto"].ToString()), Giacenza = Convert.ToDouble(rr["QtaLotto"].ToString()), Venduto = Convert.ToDouble(rr["QtaLotto"].ToString()) });
                    sCODICEARTICOLO = rr["CODICEARTICOLO"].ToString();

                }
                else
                {
                    // Further rows of the same article add QtaLotto to QtaOrdinata and either
                    // merge into the existing lot row or add a new one.
                    Cl_Ordine.item_articolo.QtaOrdinata = Cl_Ordine.item_articolo.QtaOrdinata + Convert.ToDouble(rr["QtaLotto"].ToString());
                    if (Cl_Applicazione.Obj_vendita.mylist_lotti.Where(ee => ee.CodiceProdotto == rr["CODICEARTICOLO"].ToString() && ee.Lotto == rr["LOTTO"].ToString()).Count() > 0)
                    {
                        Cl_Applicazione.Obj_vendita.mylist_lotti.Where(ee => ee.CodiceProdotto == rr["CODICEARTICOLO"].ToString() && ee.Lotto == rr["LOTTO"].ToString()).First().Giacenza = Cl_Applicazione.Obj_vendita.mylist_lotti.Where(ee => ee.CodiceProdotto == rr["CODICEARTICOLO"].ToString() && ee.Lotto == rr["LOTTO"].ToString()).First().Giacenza + Convert.ToDouble(rr["QtaLotto"].ToString());
                        Cl_Applicazione.Obj_vendita.mylist_lotti.Where(ee => ee.CodiceProdotto == rr["CODICEARTICOLO"].ToString() && ee.Lotto == rr["LOTTO"].ToString()).First().Venduto = Cl_Applicazione.Obj_vendita.mylist_lotti.Where(ee => ee.CodiceProdotto == rr["CODICEARTICOLO"].ToString() && ee.Lotto == rr["LOTTO"].ToString()).First().Venduto + Convert.ToDouble(rr["QtaLotto"].ToString());
                    }
                    else
                    {
                        Cl_Applicazione.Obj_vendita.mylist_lotti.Add(new Lotti { iriga = iriga, CodiceProdotto = rr["CODICEARTICOLO"].ToString(), Lotto = rr["LOTTO"].ToString(), Scadenza = Convert.ToDateTime(rr["ScadenzaLotto"].ToString()), Giacenza = Convert.ToDouble(rr["QtaLotto"].ToString()), Venduto = Convert.ToDouble(rr["QtaLotto"].ToString()) });
                    }
                }
            }
            rr.Close();
            // The last article is still pending after the loop and is registered here. If no row
            // was read, nothing is registered.
            if (sCODICEARTICOLO != "")
            {
                MyDatabase.Registra_Riga_DB(Cl_Ordine.item_articolo, true, false, "", "", -1);
                iriga++;
            }
            sCODICEARTICOLO = "";

            Intent ActivityRiepilogo = new Intent(ctx, typeof(Riepilogo_Ordine));
            ctx.StartActivity(ActivityRiepilogo);
        }


        /// <summary>
        /// Looks up the SIA_TESTATAORDINI_CONTA header whose registration number ends with
        /// sregistrazione, so "123" also matches "00123". It fills the ref outputs from the first
        /// match and returns "Documento non trovato", "Documento già chiuso" when generato is 'S',
        /// or an empty string. A NULL invoice customer falls back to the customer, and a NULL date
        /// to today.
        /// </summary>
        public string f_recCliReg(string sregistrazione, ref string scliente, ref string sreg, ref string sclifat, ref DateTime dtDoc, ref string sNumDocERP)
        {
            string result = "";
            MyDatabase.mycommand_inc.CommandText = "select SIA_TESTATAORDINI_CONTA.*, Anagraficaclienti.Codice,Anagraficaclienti.codicefatt from SIA_TESTATAORDINI_CONTA left outer join Anagraficaclienti on (Anagraficaclienti.Codice=SIA_TESTATAORDINI_CONTA.Codice_Cliente) where NUMEROREGISTRAZIONE like '%" + sregistrazione + "'";
            SqliteDataReader rr = MyDatabase.mycommand_inc.ExecuteReader();
            if (rr.Read())
            {
                scliente = rr["Codice_Cliente"] == DBNull.Value ? "" : rr["Codice_Cliente"].ToString().Trim();
                result = rr["generato"] == DBNull.Value || rr["generato"].ToString().Trim() == "" ? "" : rr["generato"].ToString().Trim() == "S" ? "Documento già chiuso" : "";
                sreg = rr["NUMEROREGISTRAZIONE"] == DBNull.Value ? "" : rr["NUMEROREGISTRAZIONE"].ToString().Trim();
                sclifat = rr["codicefatt"] == DBNull.Value ? scliente : rr["codicefatt"].ToString().Trim();
                dtDoc = rr["Data_Documento"] == DBNull.Value ? DateTime.Today : Convert.ToDateTime(rr["Data_Documento"].ToString());
                sNumDocERP = rr["NumeroDocumento"] == DBNull.Value ? "" : rr["NumeroDocumento"].ToString().Trim();
            }
            else
            {
                result = "Documento non trovato";
            }
            rr.Close();
            return result;
        }
        /// <summary>
        /// Builds a document of type Cl_Applicazione.TipoDocumentoDelivery from the lines of
        /// registration sRegistrazione whose GENERATO is empty. It numbers the document, reloads
        /// the customer's order, writes booking code 'X', the ERP number and the date into the
        /// temporary header, and registers each line. movimenta decides Da_Movimentare.
        /// activityresult chooses StartActivityForResult with request code 1, which needs ctx to be
        /// an Activity.
        /// </summary>
        public void Genera_DDT_DELIVERY(string sRegistrazione, string scliente, Context _ctx, Boolean movimenta, Boolean activityresult, string scodicefatt, DateTime DataDocumento, string snumDocERP)
        {
            string stipodoc = Cl_Applicazione.TipoDocumentoDelivery;

            Cl_Cliente.Codice = scliente;

            RECUPERA_NUMERODOC(stipodoc, "", false);
            Cl_Ordine.Recupera_Ordine(scliente, 0, false, false, stipodoc);
            Da_Movimentare = movimenta;
            DocumentoGenerato = true;
            Cl_Ordine.CodicePrenotazione = "X";
            Cl_Ordine.Nota_Ordine = sRegistrazione;
            if (Cl_Applicazione.Gestioneconsegnatari)
            {
                Cl_Ordine.DataOrdine = DataDocumento;
                Cl_Ordine.NumeroDocumentoERP = snumDocERP;
            }
            // No WHERE clause: every TEMP_Testata_Ordine row is updated. The date written is
            // Cl_Ordine.DataOrdine, which is replaced by DataDocumento only under
            // Gestioneconsegnatari.
            MyDatabase.mycommand_inc.CommandText = "update TEMP_Testata_Ordine set codiceprenotazione='X', NumeroDocumentoERP='" + snumDocERP + "', Data_Ordine='" + Cl_Ordine.DataOrdine.ToString("yyyy-MM-dd") + "'";
            MyDatabase.mycommand_inc.ExecuteNonQuery();
            Cl_Ordine._TipoNota = 0;
            ctx = _ctx;
            Cl_Ordine.Caricato = "S";

            // SIA_ARTICOLICF joins on the invoicing customer scodicefatt to bring in the customer
            // article code. Lines follow NumeroRiga order, so registration preserves the source
            // order.
            MyDatabase.mycommand_inc.CommandText = "select   Sia_RigheOrdini_CONTA.* ,Sia_RigheOrdini_CONTA.PREZZO as Prezzolis,Sia_RigheOrdini_CONTA.NumeroRiga as RigaArt, ARTICOLI.Codice , ARTICOLI.Descrizione as DesArt,ARTICOLI.IVA as IVAART, ARTICOLI.MACROREPARTO ,ARTICOLI.QConf ,ARTICOLI.QxcC , ARTICOLI.Codice , ARTICOLI.LineaStat , ARTICOLI.SottolineaStat , ARTICOLI.Categoria   , LISTINO.prezzo as prezzolis , LISTINO.* , SIA_ARTICOLICF.Codice_ArticoloCF  from  Sia_RigheOrdini_Conta " +
            " left outer join ARTICOLI on (Sia_RigheOrdini_CONTA.CODICE_ARTICOLO = ARTICOLI.Codice) " +
            " left outer join LISTINO on (Sia_RigheOrdini_CONTA.CODICE_ARTICOLO = LISTINO.Codicearticolo AND LISTINO.Codice='1') " +
            " left outer join SIA_ARTICOLICF on (SIA_ARTICOLICF.CODICE_ARTICOLO = ARTICOLI.Codice AND SIA_ARTICOLICF.Cliente='" + scodicefatt + "')" +
            " where (Sia_RigheOrdini_CONTA.GENERATO = '' and  Sia_RigheOrdini_CONTA.NumeroRegistrazione = '" + sRegistrazione + "')    " +
            " ORDER BY Sia_RigheOrdini_CONTA.NumeroRiga";
            SqliteDataReader rr;

            rr = MyDatabase.mycommand_inc.ExecuteReader();
            while (rr.Read())
            {
                if (Cl_Ordine.item_articolo == null)
                {
                    Cl_Ordine.item_articolo = new DefinizioneTipi.TableArticoli();
                }

                Set_Item_ArticoloDELIVERY(Cl_Ordine.item_articolo, rr, false);
                // Unlike the other generators, which pass -1, the line number here is the source
                // NumeroRiga, aliased RigaArt.
                MyDatabase.Registra_Riga_DB(Cl_Ordine.item_articolo, true, false, "", "", Convert.ToInt32(rr["RigaArt"].ToString()));
                if (Cl_Applicazione.Obj_vendita.GestioneLotti)
                {
                    if (Cl_Applicazione.Attivacontacarico)
                    {
                        System.Text.StringBuilder scom = new StringBuilder(2024);
                        // The article's temporary lots are deleted first, so rerunning for the
                        // same article does not duplicate them. The INSERT ... SELECT then copies
                        // one row per lot of the matching registration line, with today as expiry
                        // and quantity 0 left for entry.
                        MyDatabase.mycommand.CommandText = "DELETE FROM TEMP_Righe_Ordini_LOTTI WHERE trim(Codice_Articolo_ordine) ='" + Cl_Ordine.item_articolo.Codice.Trim() + "'";
                        MyDatabase.mycommand.ExecuteNonQuery();
                        scom.Append("INSERT INTO TEMP_Righe_Ordini_LOTTI([NumeroOrdine],[NumeroRiga],[Codice_Articolo_ordine],[LOTTO],[Scadenza],[Quantita])   ");
                        scom.Append("    select '" + Cl_Ordine.Numero_Ordine.ToString() + "' , " + rr["RigaArt"].ToString() + " , '" + Cl_Ordine.item_articolo.Codice + "',lotto,'" + DateTime.Today.ToString("yyyy-MM-dd") + "',0 from SIA_RigheORDINI_LOTTI_CONTA where NumeroDocumento ='" + sRegistrazione + "' AND NUMERORIGA='" + rr["RigaArt"].ToString() + "'  ");
                        MyDatabase.mycommand.CommandText = scom.ToString();
                        int ires = MyDatabase.mycommand.ExecuteNonQuery();
                    }
                }
            }
            rr.Close();
            if (activityresult)
            {
                Intent ActivityRiepilogo = new Intent(ctx, typeof(Riepilogo_Ordine));
                ((Activity)ctx).StartActivityForResult(ActivityRiepilogo, 1);
            }
            else
            {
                Intent ActivityRiepilogo = new Intent(ctx, typeof(Riepilogo_Ordine));
                ctx.StartActivity(ActivityRiepilogo);
            }


        }
        /// <summary>
        /// Opens Selezione_Carico with the type in the "Tipo" extra. _ctx must be an Activity, or
        /// the cast throws.
        /// </summary>
        public void Select_type_Carico(Context _ctx, string type)
        {
            Intent ActivityRiepilogo = new Intent(_ctx, typeof(Selezione_Carico));
            ActivityRiepilogo.PutExtra("Tipo", type);
            ((Activity)_ctx).StartActivity(ActivityRiepilogo);

        }
        /// <summary>
        /// Starts a document without a customer. TipoCarico goes into NumeroOrdRif before
        /// numbering, so SAVE_NUMERODOC later picks the same load counter. Delivery date and agent
        /// are stored. Da_Movimentare is then forced so that only INV, RESOMAG and CAR move stock.
        /// </summary>
        public void Insert_Documenti_NoClienti(String stipo, Context _ctx, DateTime data_cons, bool resoglobale, string TipoCarico, string Agente)
        {
            Cl_Ordine.NumeroOrdRif = TipoCarico;

            RECUPERA_NUMERODOC(stipo, TipoCarico, false);
            Cl_Ordine.Gestione_Documenti_Tentata(stipo);

            Cl_Ordine.DataConsegna = data_cons;
            Cl_Ordine._TipoNota = 0;
            Cl_Ordine.DescrizionePrenotazione = Agente;
            ctx = _ctx;
            Da_Movimentare = MyDoc.Tpdoc == Tipo_Doc.INV || MyDoc.Tpdoc == Tipo_Doc.RESOMAG || MyDoc.Tpdoc == Tipo_Doc.CAR;

            // XE and global-return codes hand off to Cl_Ordine generators; any other code opens
            // DettaglioOrdine for manual entry.
            if (stipo == "X")
            {
                Cl_Ordine.Genera_XE(ctx);
            }
            else if (stipo == "T" & resoglobale)
            {
                Cl_Ordine.Genera_RESOGLOBALE(ctx);
            }
            else
            {
                Intent ActivityRiepilogo = new Intent(ctx, typeof(DettaglioOrdine));
                ctx.StartActivity(ActivityRiepilogo);

            }
        }
        /// <summary>
        /// Dialog button handler that only dismisses the dialog it belongs to.
        /// </summary>
        static void NoStampa(object sender, DialogClickEventArgs e)
        {
            if (sender != null)
            {
                ((AlertDialog)sender).Dismiss();
            }
        }
        /// <summary>
        /// Dismisses the dialog, then prints the current order with print type 1003. It uses the
        /// static ctx, which a generator method must have stored beforehand.
        /// </summary>
        static void PrintDoc(object sender, DialogClickEventArgs e)
        {
            if (sender != null)
            {
                ((AlertDialog)sender).Dismiss();
            }
            Cl_Applicazione.Obj_vendita.Stampa(1003, Cl_Ordine.Numero_Ordine.ToString(), ctx, false);
        }
        /// <summary>
        /// Empties every order header, line and lot table, both current and _sto, plus PARTITESTO,
        /// then stamps DATA_CICLO_FINE. Only that final update is guarded against errors.
        /// </summary>
        public void Setting_FineCiclo()
        {
            MyDatabase.mycommand.CommandText = "DELETE FROM Testata_Ordine";
            MyDatabase.mycommand.ExecuteNonQuery();
            MyDatabase.mycommand.CommandText = "DELETE FROM Testata_Ordine_sto";
            MyDatabase.mycommand.ExecuteNonQuery();
            MyDatabase.mycommand.CommandText = "DELETE FROM Righe_ordini";
            MyDatabase.mycommand.ExecuteNonQuery();
            MyDatabase.mycommand.CommandText = "DELETE FROM Righe_ordini_sto";
            MyDatabase.mycommand.ExecuteNonQuery();
            MyDatabase.mycommand.CommandText = "DELETE FROM Righe_ordini_Lotti";
            MyDatabase.mycommand.ExecuteNonQuery();
            MyDatabase.mycommand.CommandText = "DELETE FROM Righe_ordini_Lotti_sto";
            MyDatabase.mycommand.ExecuteNonQuery();
            MyDatabase.mycommand.CommandText = "DELETE FROM PARTITESTO";
            MyDatabase.mycommand.ExecuteNonQuery();
            MyDatabase.mycommand.CommandText = "UPDATE TERMINALTENTATA set DATA_CICLO_FINE = '" + DateTime.Now.ToString("yyyy-MM-dd HH:mm") + "'";
            try
            {
                MyDatabase.mycommand.ExecuteNonQuery();
            }
            catch { }
        }
        /// <summary>
        /// Opens (inizio true) or closes a round. First it makes sure TERMINALTENTATA has a row,
        /// inserting one with all series set to the terminal code and counters at 0. Opening folds
        /// stock movements into the opening quantity. Closing recomputes customers' due and overdue
        /// totals, stamps the end time, clears TOTMONETE, and folds stock the same way unless
        /// Abilita_Ciclo_Vendita is on.
        /// </summary>
        public void Setting_Inifio_Fine_Giro(Boolean inizio)
        {
            string sstato;
            bool binsterminal;
            sstato = inizio ? "1" : "0";
            InizioGiro = inizio;
            binsterminal = true;
            try
            {

                MyDatabase.mycommand.CommandText = "select * from TERMINALTENTATA	";
                SqliteDataReader tline = MyDatabase.mycommand.ExecuteReader();

                // Any existing row means the terminal is already set up, so nothing is inserted.
                if (tline.Read())
                {
                    binsterminal = false;
                }
                tline.Close();
                if (binsterminal)
                {
                    MyDatabase.mycommand.CommandText = "INSERT INTO TERMINALTENTATA (CODICE,SEZIONALE_DDT,SEZIONALE_FAT,SEZIONALE_RESO_CLIENTE,SEZIONALE_RESO_Magazzino,Sezionale_XE,Sezionale_CAR,Sezionale_NC, " +
                    "Numero_DDT,Numero_FAT,Numero_Reso_Cliente,Numero_Reso_Mag,Numero_XE,Numero_CAR,NumeroNC, " +
                    "STATO,DATA_INIZIO,DATA_FINE) " +
                    "VALUES(" + Cl_Applicazione.Codice_terminale + " ,'" + Cl_Applicazione.Codice_terminale + "' ,'" + Cl_Applicazione.Codice_terminale + "','" + Cl_Applicazione.Codice_terminale + "', " +
                    "'" + Cl_Applicazione.Codice_terminale + "','" + Cl_Applicazione.Codice_terminale + "' , '" + Cl_Applicazione.Codice_terminale + "' , '" + Cl_Applicazione.Codice_terminale + "', " +
                    "0 , '0', '0','0','0','0','0','0' , " +
                    "'" + DateTime.MinValue.ToString("dd/MM/yyyy HH:mm") + "' , " +
                    "'" + DateTime.MinValue.ToString("dd/MM/yyyy HH:mm") + "')";

                    MyDatabase.mycommand.ExecuteNonQuery();
                }
            }
            catch (Exception ex)
            {
                string sex = ex.Message;
            }
            if (inizio)
            {
                // Roll-over: opening becomes opening + loaded − sold + ResoCliR − ResoMag.
                // Example: 10 + 5 − 7 + 1 − 2 gives 7. The movement columns are then zeroed.
                MyDatabase.mycommand.CommandText = "UPDATE GIACENZETENTATA set Inizqtauv1=Inizqtauv1+CarqtaUv1-VendutoQtaUv1+ResoCliRqtauv1-ResoMagQtaUv1";
                int ires = MyDatabase.mycommand.ExecuteNonQuery();
                MyDatabase.mycommand.CommandText = "UPDATE GIACENZETENTATA set CarqtaUv1=0, VendutoQtaUv1=0, ResoCliRqtauv1=0 , ResoMagQtaUv1=0";
                MyDatabase.mycommand.ExecuteNonQuery();
                // Runs after zeroing, so in effect it removes rows whose opening stock is zero or
                // negative.
                MyDatabase.mycommand.CommandText = "DELETE FROM GIACENZETENTATA where Inizqtauv1 <= 0 AND CarqtaUv1 <= 0 AND VendutoQtaUv1 <= 0 AND ResoCliRqtauv1 <= 0 AND ResoMagQtaUv1 <= 0";
                MyDatabase.mycommand.ExecuteNonQuery();
                MyDatabase.mycommand.CommandText = "UPDATE TERMINALTENTATA set STATO = '" + sstato + "' , DATA_INIZIO ='" + DateTime.Now.ToString("yyyy-MM-dd HH:mm") + "'";
                MyDatabase.mycommand.ExecuteNonQuery();
            }
            else
            {
                // SCADUTO and SCADERE are sums of IMPORTO − INCASSO1 over type '0' items due up to
                // today and after today. Only customers with at least one PARTITE row are updated.
                // A side with no matching items gets NULL from its subquery rather than 0.
                MyDatabase.mycommand.CommandText = "UPDATE ANAGRAFICACLIENTI  SET SCADUTO = ( SELECT SUM(IMPORTO-INCASSO1) FROM PARTITE WHERE trim(CLIENTE) =trim(CODICE) and tipo='0'  AND DATASCADENZA <= '" + DateTime.Today.ToString("yyyy-MM-dd") + "'   GROUP BY CLIENTE) " +
                   "	WHERE EXISTS ( SELECT * FROM PARTITE WHERE trim(CLIENTE) = Trim(CODICE))";
                MyDatabase.mycommand.ExecuteNonQuery();

                MyDatabase.mycommand.CommandText = "UPDATE ANAGRAFICACLIENTI  SET SCADERE = ( SELECT SUM(IMPORTO-INCASSO1) FROM PARTITE WHERE trim(CLIENTE) =trim(CODICE) and tipo='0'  AND DATASCADENZA > '" + DateTime.Today.ToString("yyyy-MM-dd") + "'   GROUP BY CLIENTE) " +
                    "	WHERE EXISTS ( SELECT * FROM PARTITE WHERE trim(CLIENTE) = Trim(CODICE))";
                MyDatabase.mycommand.ExecuteNonQuery();
                // Overdue flag: 'S' when either total is non-zero, '' when both are zero.
                MyDatabase.mycommand.CommandText = "UPDATE ANAGRAFICACLIENTI set flagscaduto ='S' where SCADUTO <>0 or scadere <>0";
                MyDatabase.mycommand.ExecuteNonQuery();
                MyDatabase.mycommand.CommandText = "UPDATE ANAGRAFICACLIENTI set flagscaduto ='' where SCADUTO =0 and scadere=0";
                MyDatabase.mycommand.ExecuteNonQuery();
                MyDatabase.mycommand.CommandText = "UPDATE TERMINALTENTATA set STATO = '" + sstato + "'  , data_fine='" + DateTime.Now.ToString("yyyy-MM-dd HH:mm") + "'";

                MyDatabase.mycommand.ExecuteNonQuery();
                MyDatabase.mycommand.CommandText = "DELETE FROM TOTMONETE";
                MyDatabase.mycommand.ExecuteNonQuery();
                if (!Cl_Applicazione.Obj_vendita.Abilita_Ciclo_Vendita)
                {
                    MyDatabase.mycommand.CommandText = "UPDATE GIACENZETENTATA set Inizqtauv1=Inizqtauv1+CarqtaUv1-VendutoQtaUv1+ResoCliRqtauv1-ResoMagQtaUv1";
                    int ires = MyDatabase.mycommand.ExecuteNonQuery();
                    MyDatabase.mycommand.CommandText = "UPDATE GIACENZETENTATA set CarqtaUv1=0, VendutoQtaUv1=0, ResoCliRqtauv1=0 , ResoMagQtaUv1=0";
                    MyDatabase.mycommand.ExecuteNonQuery();
                    MyDatabase.mycommand.CommandText = "DELETE FROM GIACENZETENTATA where Inizqtauv1 <= 0 AND CarqtaUv1 <= 0 AND VendutoQtaUv1 <= 0 AND ResoCliRqtauv1 <= 0 AND ResoMagQtaUv1 <= 0";
                    MyDatabase.mycommand.ExecuteNonQuery();
                    MyDatabase.mycommand.CommandText = "DELETE FROM TOTMONETE";
                    MyDatabase.mycommand.ExecuteNonQuery();
                }
            }
            try
            {
                MyDatabase.mycommand.ExecuteNonQuery();
            }
            catch { }
        }

        /// <summary>
        /// Plain properties of this class. Recupera_Lotti and Recupera_Lotti_Singolo_Articolo
        /// assign Giacenza while computing a lot's stock, so it holds the last value they computed.
        /// </summary>
        public string CodiceProdotto { get; set; }
        public string Lotto { get; set; }
        public DateTime Scadenza { get; set; }
        public double Giacenza { get; set; }
        public double Venduto { get; set; }
        /// <summary>
        /// Checks whether adding qta to lot slotto would exceed its stock. Every row with that lot
        /// code is checked, whatever the product, and placeholder "-" rows are never flagged.
        /// Example: Venduto 4 plus qta 2 against Giacenza 5 returns the error naming the lot.
        /// Returns an empty string when all fit.
        /// </summary>
        public string Controlla_Qta_Lotti(Double qta, string slotto)
        {
            string serrore = "";
            double totqta = 0;
            string sprodotto = "";
            foreach (Lotti RecProdLotti in mylist_lotti.Where(ee => ee.Lotto == slotto))
            {
                if ((RecProdLotti.Venduto + qta > RecProdLotti.Giacenza && RecProdLotti.Lotto != "-"))
                {
                    serrore = "Vendita superiore alla giacenza per il lotto " + RecProdLotti.Lotto;
                }
            }
            return serrore;
        }
        /// <summary>
        /// Validates the lot list against the line total totqta. Later failures overwrite earlier
        /// messages, and the total check after the loop overrides both. A real lot with MinValue
        /// expiry asks for expiries to be checked.
        /// </summary>
        public string Verifica_Qta_Lotti(double totqta)
        {
            double tot = 0;
            string scom = "";
            foreach (Lotti item in mylist_lotti)
            {
                tot = tot + item.Venduto;
                if (item.Venduto > item.Giacenza)
                {
                    if ((Cl_Applicazione.Obj_vendita.MyDoc.Tpdoc == Tipo_Doc.FATT || Cl_Applicazione.Obj_vendita.MyDoc.Tpdoc == Tipo_Doc.SCO || Cl_Applicazione.Obj_vendita.MyDoc.Tpdoc == Tipo_Doc.DDT ||
                        Cl_Applicazione.Obj_vendita.MyDoc.Tpdoc == Tipo_Doc.DDTVAL) && Cl_Applicazione.Obj_vendita.Abilita_Tentata_Vendita || Cl_Applicazione.Obj_vendita.MyDoc.Tpdoc == Tipo_Doc.RESOMAG)
                    {
                        scom = "Verificare la quantità per lotto";
                        // continue skips the expiry check for an oversold row.
                        continue;
                    }
                }
                if (item.Scadenza == DateTime.MinValue && item.Lotto != "" && item.Lotto != "-")
                {
                    scom = "Verificare le scadenze lotto";
                }

            }
            // Totals are compared through their ToString text, so the sum of Venduto must print
            // exactly like totqta. This check applies only with Abilita_Tentata_Vendita.
            if (tot.ToString() != totqta.ToString() && Cl_Applicazione.Obj_vendita.Abilita_Tentata_Vendita)
            {
                scom = "Quantità per lotto non congruo alla quantità totale ";
            }
            return scom;
        }

        /// <summary>
        /// When the sold total of the lots differs from totqta, redistributes totqta for the listed
        /// types. Lots are filled in list order, or only rows with lot slotto, each up to its
        /// stock, and the rest are zeroed. Example: totqta 10 over stocks 4, 3, 8 gives 4, 3, 3.
        /// Any amount beyond total stock stays unassigned.
        /// </summary>
        public void Setting_Lotti(Double totqta, string slotto)
        {
            double tot = 0;
            double qta = 0;
            foreach (Lotti RecProdLotti in mylist_lotti)
            {
                tot = tot + RecProdLotti.Venduto;
            }
            if (totqta != tot)
            {
                if ((Cl_Applicazione.Obj_vendita.MyDoc.Tpdoc == Tipo_Doc.RESOCLI && Cl_Applicazione.InterfacciaM2 && (Cl_Cliente.Codice == "90101380" || Cl_Cliente.Codice == "90100042")) ||
                   (Cl_Applicazione.Obj_vendita.MyDoc.Tpdoc == Tipo_Doc.SCO ||
                        Cl_Applicazione.Obj_vendita.MyDoc.Tpdoc == Tipo_Doc.DDT || Cl_Applicazione.Obj_vendita.MyDoc.Tpdoc == Tipo_Doc.DDTVAL ||
                        Cl_Applicazione.Obj_vendita.MyDoc.Tpdoc == Tipo_Doc.FATT || Cl_Applicazione.Obj_vendita.MyDoc.Tpdoc == Tipo_Doc.INV ||
                        Cl_Applicazione.Obj_vendita.MyDoc.Tpdoc == Tipo_Doc.NC || Cl_Applicazione.Obj_vendita.MyDoc.Tpdoc == Tipo_Doc.RESOMAG))
                {
                    qta = totqta;
                    if (slotto != "")
                    {
                        foreach (Lotti RecProdLotti in mylist_lotti.Where(ee => ee.Lotto == slotto))
                        {
                            if (qta <= 0)
                            {
                                RecProdLotti.Venduto = 0;
                                continue;
                            }
                            // Strict <: when the remainder equals a lot's stock, the lot is
                            // filled, the remainder becomes 0, and the following lots get 0.
                            if (qta < RecProdLotti.Giacenza)
                            {

                                RecProdLotti.Venduto = qta;
                                qta = 0;
                                continue;
                            }
                            RecProdLotti.Venduto = RecProdLotti.Giacenza;
                            qta = qta - RecProdLotti.Giacenza;
                        }
                    }
                    else
                    {
                        foreach (Lotti RecProdLotti in mylist_lotti)
                        {
                            if (qta <= 0)
                            {
                                RecProdLotti.Venduto = 0;
                                continue;
                            }
                            if (qta < RecProdLotti.Giacenza)
                            {

                                RecProdLotti.Venduto = qta;
                                qta = 0;
                                continue;
                            }
                            RecProdLotti.Venduto = RecProdLotti.Giacenza;
                            qta = qta - RecProdLotti.Giacenza;

                        }
                    }
                }

            }
        }
        /// <summary>
        /// Loads the product's temporary lot rows with their current stock, pads the list to five
        /// rows with "-" placeholders, and returns the sum of entered quantities. Stock is opening
        /// + loaded + ResoCliR − ResoMag − sold, or 0 when no stock row exists. Example: two lots
        /// found add three placeholders; with five or more, none are added.
        /// </summary>
        public double Recupera_Lotti_Singolo_Articolo(string prodotto)
        {
            double qta = 0;
            double gia = 0;
            int iriga = 0;
            MyDatabase.mycommand.CommandText = "SELECT  TEMP_Righe_Ordini_LOTTI.*, GIACENZETENTATA.*  FROM TEMP_Righe_Ordini_LOTTI left outer join GIACENZETENTATA on (TEMP_Righe_Ordini_LOTTI.Codice_Articolo_ordine=GIACENZETENTATA.CODICEPRODOTTO AND TEMP_Righe_Ordini_LOTTI.LOTTO =GIACENZETENTATA.LOTTO   ) where Codice_Articolo_ordine   ='" + prodotto + "'";
            mylist_lotti.Clear();
            SqliteDataReader rtemp = MyDatabase.mycommand.ExecuteReader();
            while (rtemp.Read())
            {
                iriga = iriga + 1;
                qta = rtemp["Quantita"] == DBNull.Value ? 0 : Convert.ToDouble(rtemp["Quantita"].ToString());
                gia = 0;
                if (rtemp["Inizqtauv1"] != DBNull.Value)
                {
                    // The chained assignment also stores the computed stock in this object's
                    // Giacenza property.
                    gia = Giacenza = Convert.ToDouble(rtemp["Inizqtauv1"].ToString()) + Convert.ToDouble(rtemp["CarQtaUV1"].ToString()) + Convert.ToDouble(rtemp["ResoCliRQTAUV1"].ToString()) - Convert.ToDouble(rtemp["ResoMagQtaUV1"].ToString()) - Convert.ToDouble(rtemp["VendutoQTAUV1"].ToString());
                }
                mylist_lotti.Add(new Lotti { iriga = iriga, CodiceProdotto = rtemp["Codice_Articolo_ordine"].ToString(), Lotto = rtemp["LOTTO"].ToString(), Scadenza = Convert.ToDateTime(rtemp["Scadenza"].ToString()), Giacenza = gia, Venduto = qta }
               );
            }
            rtemp.Close();
            int ricirca = 0;
            if (mylist_lotti.Count < 5)
            {
                ricirca = 5 - mylist_lotti.Count;

            }
            for (int i = 0; i < ricirca; i++)
            {
                mylist_lotti.Add(new Lotti { iriga = iriga, CodiceProdotto = prodotto, Lotto = "-", Scadenza = DateTime.MinValue, Giacenza = 0, Venduto = 0 }
            );
            }
            qta = 0;
            foreach (Lotti RecProdLotti in mylist_lotti)
            {
                qta = qta + RecProdLotti.Venduto;
            }
            return qta;
        }

        /// <summary>
        /// Rebuilds mylist_lotti for one product. For stock-driven types, the list comes from the
        /// temporary lots joined to stock, or from every stock lot of the product with quantities
        /// already entered. For other types, it lists the temporary lots with stock from
        /// GIACENZETENTATA or, for generated documents with Attivacontacarico, from counted
        /// quantities. totqta is used only to redistribute quantities in the stock-driven branch.
        /// </summary>
        public void Recupera_Lotti(string prodotto, double totqta)
        {
            mylist_lotti.Clear();
            double qta = 0;
            double gia = 0;
            int iriga = 0;
            double sost = 0;
            double totlotti = 0;
            // && binds before ||. The four sale types need Abilita_Tentata_Vendita, NC and RESOMAG
            // qualify alone, and RESOCLI qualifies only under InterfacciaM2 for the two listed
            // customer codes.
            if ((Cl_Applicazione.Obj_vendita.MyDoc.Tpdoc == Tipo_Doc.DDT || Cl_Applicazione.Obj_vendita.MyDoc.Tpdoc == Tipo_Doc.SCO ||
                    Cl_Applicazione.Obj_vendita.MyDoc.Tpdoc == Tipo_Doc.DDTVAL || Cl_Applicazione.Obj_vendita.MyDoc.Tpdoc == Tipo_Doc.FATT)
                    &&
                Cl_Applicazione.Obj_vendita.Abilita_Tentata_Vendita ||
                (Cl_Applicazione.Obj_vendita.MyDoc.Tpdoc == Tipo_Doc.NC || Cl_Applicazione.Obj_vendita.MyDoc.Tpdoc == Tipo_Doc.RESOMAG || (Cl_Applicazione.Obj_vendita.MyDoc.Tpdoc == Tipo_Doc.RESOCLI && Cl_Applicazione.InterfacciaM2 && (Cl_Cliente.Codice == "90100042" || Cl_Cliente.Codice == "90101380"))))
            {
                if (Cl_Applicazione.TypeBarcode_Use == 6001 || Cl_Applicazione.Gestione_Sostituzione)
                {
                    // Temporary lots drive this query, in entry order by NUMERORIGA, and giaci is
                    // the computed stock of each lot or NULL when the lot has no stock row.
                    MyDatabase.mycommand.CommandText = "SELECT   TEMP_Righe_Ordini_LOTTI.Codice_Articolo_Ordine , TEMP_Righe_Ordini_LOTTI.Lotto, TEMP_Righe_Ordini_LOTTI.Quantita, TEMP_Righe_Ordini_LOTTI.Sostituito , TEMP_Righe_Ordini_LOTTI.Scadenza , (GIACENZETENTATA.Inizqtauv1 + GIACENZETENTATA.CarQtaUV1 + GIACENZETENTATA.ResoCliRQTAUV1 - GIACENZETENTATA.ResoMagQtaUV1 - GIACENZETENTATA.VendutoQTAUV1 ) as Giaci FROM " +
                      "  TEMP_Righe_Ordini_LOTTI  " +
                      "    left outer join GIACENZETENTATA on (GIACENZETENTATA.CODICEPRODOTTO=TEMP_Righe_Ordini_LOTTI.Codice_Articolo_Ordine and GIACENZETENTATA.Lotto=TEMP_Righe_Ordini_LOTTI.Lotto) " +
                      "where Codice_Articolo_Ordine ='" + prodotto + "' ORDER BY NUMERORIGA";
                }
                else
                {
                    // Stock drives this query, so every lot with a stock row appears even with
                    // nothing entered, ordered by SCADENZA. The redistribution below then fills
                    // lots in that order.
                    MyDatabase.mycommand.CommandText = "SELECT GIACENZETENTATA.* , TEMP_Righe_Ordini_LOTTI.* FROM GIACENZETENTATA left outer join " +
                                                       "TEMP_Righe_Ordini_LOTTI on (TEMP_Righe_Ordini_LOTTI.Codice_Articolo_ordine =GIACENZETENTATA.CODICEPRODOTTO and TEMP_Righe_Ordini_LOTTI.Lotto = GIACENZETENTATA.Lotto) " +
                                                       "where GIACENZETENTATA.CODICEPRODOTTO ='" + prodotto + "' ORDER BY SCADENZA";
                }
                SqliteDataReader rtemp = MyDatabase.mycommand.ExecuteReader();
                while (rtemp.Read())
                {
                    iriga = iriga + 1;
                    qta = rtemp["Quantita"] == DBNull.Value ? 0 : Convert.ToDouble(rtemp["Quantita"].ToString());
                    sost = rtemp["Sostituito"] == DBNull.Value ? 0 : Convert.ToDouble(rtemp["Sostituito"].ToString());


                    if (Cl_Applicazione.TypeBarcode_Use == 6001 || Cl_Applicazione.Gestione_Sostituzione)
                    {
                        // With no stock row (giaci NULL), stock is 0 under Gestione_Sostituzione;
                        // otherwise it is the entered quantity itself, so such a lot never shows
                        // as oversold.
                        mylist_lotti.Add(new Lotti
                        {
                            iriga = iriga,
                            CodiceProdotto = rtemp["Codice_Articolo_Ordine"].ToString(),
                            Lotto = rtemp["LOTTO"].ToString(),
                            Scadenza = Convert.ToDateTime(rtemp["Scadenza"].ToString()),
                            Giacenza = rtemp["giaci"] == DBNull.Value ? Cl_Applicazione.Gestione_Sostituzione ? 0.0 : Convert.ToDouble(rtemp["quantita"].ToString()) : Convert.ToDouble(rtemp["giaci"].ToString()),
                            Venduto = qta,
                            Sost = sost
                        });
                    }
                    else
                    {
                        mylist_lotti.Add(new Lotti
                        {
                            iriga = iriga,
                            CodiceProdotto = rtemp["CodiceProdotto"].ToString(),
                            Lotto = rtemp["LOTTO"].ToString(),
                            Scadenza = Convert.ToDateTime(rtemp["Scadenza"].ToString()),
                            Giacenza = Convert.ToDouble(rtemp["Inizqtauv1"].ToString()) + Convert.ToDouble(rtemp["CarQtaUV1"].ToString()) + Convert.ToDouble(rtemp["ResoCliRQTAUV1"].ToString()) - Convert.ToDouble(rtemp["ResoMagQtaUV1"].ToString()) - Convert.ToDouble(rtemp["VendutoQTAUV1"].ToString()),
                            Venduto = qta,
                            Sost = sost
                        });
                    }
                }
                rtemp.Close();
                // In replacement mode with nothing entered for the product, the list falls back to
                // the product's stock lots.
                if (Cl_Applicazione.Gestione_Sostituzione && mylist_lotti.Count() == 0)
                {
                    MyDatabase.mycommand.CommandText = "SELECT GIACENZETENTATA.* , TEMP_Righe_Ordini_LOTTI.* FROM GIACENZETENTATA left outer join " +
                                                       "TEMP_Righe_Ordini_LOTTI on (TEMP_Righe_Ordini_LOTTI.Codice_Articolo_ordine =GIACENZETENTATA.CODICEPRODOTTO and TEMP_Righe_Ordini_LOTTI.Lotto = GIACENZETENTATA.Lotto) " +
                                                       "where GIACENZETENTATA.CODICEPRODOTTO ='" + prodotto + "' ORDER BY SCADENZA";
                    rtemp = MyDatabase.mycommand.ExecuteReader();
                    while (rtemp.Read())
                    {
                        iriga = iriga + 1;
                        qta = rtemp["Quantita"] == DBNull.Value ? 0 : Convert.ToDouble(rtemp["Quantita"].ToString());
                        sost = rtemp["Sostituito"] == DBNull.Value ? 0 : Convert.ToDouble(rtemp["Sostituito"].ToString());
                        if (Cl_Applicazione.TypeBarcode_Use == 6001)
                        {
                            mylist_lotti.Add(new Lotti
                            {
                                iriga = iriga,
                                CodiceProdotto = rtemp["Codice_Articolo_Ordine"].ToString(),
                                Lotto = rtemp["LOTTO"].ToString(),
                                Scadenza = Convert.ToDateTime(rtemp["Scadenza"].ToString()),
                                Giacenza = Convert.ToDouble(rtemp["quantita"].ToString()),
                                Venduto = qta,
                                Sost = sost
                            });
                        }
                        else
                        {
                            mylist_lotti.Add(new Lotti
                            {
                                iriga = iriga,
                                CodiceProdotto = rtemp["CodiceProdotto"].ToString(),
                                Lotto = rtemp["LOTTO"].ToString(),
                                Scadenza = Convert.ToDateTime(rtemp["Scadenza"].ToString()),
                                Giacenza = Convert.ToDouble(rtemp["Inizqtauv1"].ToString()) + Convert.ToDouble(rtemp["CarQtaUV1"].ToString()) + Convert.ToDouble(rtemp["ResoCliRQTAUV1"].ToString()) - Convert.ToDouble(rtemp["ResoMagQtaUV1"].ToString()) - Convert.ToDouble(rtemp["VendutoQTAUV1"].ToString()),
                                Venduto = qta,
                                Sost = sost
                            });
                        }
                    }
                    rtemp.Close();
                }
                // Placeholder padding to five rows applies here only with Gestione_Sostituzione
                // and Blocca_Giac off.
                if (Cl_Applicazione.Gestione_Sostituzione && !Cl_Applicazione.Obj_vendita.Blocca_Giac)
                {
                    int ricirca2 = 0;
                    if (mylist_lotti.Count < 5)
                    {
                        ricirca2 = 5 - mylist_lotti.Count;

                    }
                    for (int i = 0; i < ricirca2; i++)
                    {
                        mylist_lotti.Add(new Lotti { iriga = iriga, CodiceProdotto = prodotto, Lotto = "-", Scadenza = DateTime.MinValue, Giacenza = 0, Venduto = 0 }
                    );
                    }
                }
                foreach (Lotti RecProdLotti in mylist_lotti)
                {
                    // The total includes Sost, the quantity marked as replaced on each lot.
                    totlotti = totlotti + RecProdLotti.Venduto + RecProdLotti.Sost;
                }
                // In these modes, entered quantities are kept as they are and not redistributed.
                if (Cl_Applicazione.TypeBarcode_Use == 6001 || Cl_Applicazione.Gestione_Sostituzione)
                {
                    return;
                }
                // Same fill-in-order rule as Setting_Lotti. Example: totqta 7 over stocks 5 and 4
                // gives 5 and 2.
                if (totqta != totlotti)
                {
                    double tot = totqta;
                    foreach (Lotti RecProdLotti in mylist_lotti)
                    {
                        if (tot <= 0)
                        {
                            RecProdLotti.Venduto = 0;
                            continue;
                        }
                        if (tot < RecProdLotti.Giacenza)
                        {
                            RecProdLotti.Venduto = tot;
                            tot = 0;
                            continue;
                        }
                        RecProdLotti.Venduto = RecProdLotti.Giacenza;
                        tot = tot - RecProdLotti.Giacenza;
                    }
                }
            }
            else
            {
                gia = 0;
                // Generated documents with Attivacontacarico take each lot's stock from the
                // counted quantity in Sia_RigheORDINI_LOTTI_CONTA for the registration kept in
                // Cl_Ordine.Nota_Ordine, which Genera_DDT_DELIVERY sets. This path adds no
                // placeholders.
                if (Cl_Applicazione.Obj_vendita.DocumentoGenerato && Cl_Applicazione.Attivacontacarico)
                {
                    MyDatabase.mycommand.CommandText = "SELECT  TEMP_Righe_Ordini_LOTTI.* , Sia_RigheORDINI_LOTTI_CONTA.quantita as qtaconta from TEMP_Righe_Ordini_LOTTI left outer join " +
                        " Sia_RigheORDINI_LOTTI_CONTA on ( TEMP_Righe_Ordini_LOTTI.Codice_Articolo_Ordine = Sia_RigheORDINI_LOTTI_CONTA.Codice_Articolo AND TEMP_Righe_Ordini_LOTTI.LOTTO= Sia_RigheORDINI_LOTTI_CONTA.LOTTO " +
                        " AND Sia_RigheORDINI_LOTTI_CONTA.NumeroDocumento='" + Cl_Ordine.Nota_Ordine + "') where Codice_Articolo_ordine   ='" + prodotto + "'";

                    SqliteDataReader rtemp = MyDatabase.mycommand.ExecuteReader();
                    while (rtemp.Read())
                    {
                        iriga = iriga + 1;
                        qta = rtemp["Quantita"] == DBNull.Value ? 0 : Convert.ToDouble(rtemp["Quantita"].ToString());
                        gia = rtemp["qtaconta"] == DBNull.Value ? 0 : Convert.ToDouble(rtemp["qtaconta"].ToString());

                        mylist_lotti.Add(new Lotti { iriga = iriga, CodiceProdotto = rtemp["Codice_Articolo_ordine"].ToString(), Lotto = rtemp["LOTTO"].ToString(), Scadenza = Convert.ToDateTime(rtemp["Scadenza"].ToString()), Giacenza = gia, Venduto = qta }
                    );
                    }
                    rtemp.Close();
                }
                else
                {
                    MyDatabase.mycommand.CommandText = "SELECT  TEMP_Righe_Ordini_LOTTI.*, GIACENZETENTATA.*  FROM TEMP_Righe_Ordini_LOTTI left outer join GIACENZETENTATA on (TEMP_Righe_Ordini_LOTTI.Codice_Articolo_ordine=GIACENZETENTATA.CODICEPRODOTTO AND TEMP_Righe_Ordini_LOTTI.LOTTO =GIACENZETENTATA.LOTTO   ) where Codice_Articolo_ordine   ='" + prodotto + "'";
                    SqliteDataReader rtemp = MyDatabase.mycommand.ExecuteReader();
                    while (rtemp.Read())
                    {
                        iriga = iriga + 1;
                        qta = rtemp["Quantita"] == DBNull.Value ? 0 : Convert.ToDouble(rtemp["Quantita"].ToString());
                        gia = 0;
                        // A lot with no stock row keeps stock 0.
                        if (rtemp["Inizqtauv1"] != DBNull.Value)
                        {
                            gia = Giacenza = Convert.ToDouble(rtemp["Inizqtauv1"].ToString()) + Convert.ToDouble(rtemp["CarQtaUV1"].ToString()) + Convert.ToDouble(rtemp["ResoCliRQTAUV1"].ToString()) - Convert.ToDouble(rtemp["ResoMagQtaUV1"].ToString()) - Convert.ToDouble(rtemp["VendutoQTAUV1"].ToString());
                        }
                        if (Cl_Applicazione.Obj_vendita.DocumentoGenerato && Cl_Applicazione.Attivacontacarico)
                        {
                            gia = rtemp["Quantita"] == DBNull.Value ? 0 : Convert.ToDouble(rtemp["Quantita"].ToString());
                        }
                        mylist_lotti.Add(new Lotti { iriga = iriga, CodiceProdotto = rtemp["Codice_Articolo_ordine"].ToString(), Lotto = rtemp["LOTTO"].ToString(), Scadenza = Convert.ToDateTime(rtemp["Scadenza"].ToString()), Giacenza = gia, Venduto = qta }
                   );
                    }
                    rtemp.Close();
                    int ricirca = 0;
                    if (mylist_lotti.Count < 5)
                    {
                        ricirca = 5 - mylist_lotti.Count;

                    }
                    for (int i = 0; i < ricirca; i++)
                    {
                        mylist_lotti.Add(new Lotti { iriga = iriga, CodiceProdotto = prodotto, Lotto = "-", Scadenza = DateTime.MinValue, Giacenza = 0, Venduto = 0 }
                    );
                    }
                }
                foreach (Lotti RecProdLotti in mylist_lotti)
                {
                    totlotti = totlotti + RecProdLotti.Venduto;
                }
            }
        }
        public void Reset_Inizio_Anno()
        {

        }
        /// <summary>
        /// Fills mylist_Fat_Ord with documents available for loading. With Attivacontacarico, these
        /// are the ungenerated SIA_TestataORDINI_CONTA headers, using the registration number as
        /// both invoice and order number. Otherwise they are this terminal's SIAFTCAR rows with NEW
        /// empty, invoice date within the last eight days and invoice not in SIAFATOLD, newest
        /// first. ldg switches the join with stored orders from inner to left outer.
        /// </summary>
        public void Verifica_Carico_Siaftcar(bool ldg)
        {
            mylist_Fat_Ord.Clear();
            string snewcondition = " inner join ";
            if (ldg) snewcondition = "left outer join ";

            if (Cl_Applicazione.Attivacontacarico)
            {
                // GENERATO <> 'S' also drops rows where GENERATO is NULL, because a comparison
                // with NULL is never true.
                MyDatabase.mycommand.CommandText = "SELECT * from SIA_TestataORDINI_CONTA where GENERATO <> 'S'";
                SqliteDataReader tline = MyDatabase.mycommand.ExecuteReader();
                while (tline.Read())
                {
                    Elenco_Carichi rElCR = new Elenco_Carichi();
                    rElCR.DataFattura = tline["Data_Documento"] == DBNull.Value ? DateTime.MinValue : Convert.ToDateTime(tline["Data_Documento"].ToString());
                    rElCR.DataOrdine = tline["Data_Documento"] == DBNull.Value ? DateTime.MinValue : Convert.ToDateTime(tline["Data_Documento"].ToString());
                    rElCR.NumeroFattura = tline["NUMEROREGISTRAZIONE"] == DBNull.Value ? "" : tline["NUMEROREGISTRAZIONE"].ToString();
                    rElCR.NumeroOrdine = tline["NUMEROREGISTRAZIONE"] == DBNull.Value ? "" : tline["NUMEROREGISTRAZIONE"].ToString();
                    mylist_Fat_Ord.Add(rElCR);
                }
                tline.Close();
            }
            else
            {
                // Dates are compared as yyyy-MM-dd text against today minus eight days. Caricato
                // 'F' excludes a stored order, while a NULL Caricato, as produced by the outer
                // join, is kept.
                MyDatabase.mycommand.CommandText = "select distinct  Testata_Ordine_Sto.numeroordine, Testata_Ordine_Sto.data_ordine , Testata_Ordine_Sto.Caricato,SIAFTCAR.numeroordine as NumOrd , " +
            " SIAFTCAR.TERMINALE,  SIAFTCAR.DATAordine ,SIAFTCAR.datafattura,SIAFTCAR.NUMEROFATTURA,  SIAFTCAR.NEW from SIAFTCAR " + snewcondition +
            " Testata_Ordine_Sto on (Testata_Ordine_Sto.numeroordine = SIAFTCAR.numeroordine )  where (SIAFTCAR.NEW = ''  and (Testata_Ordine_Sto.Caricato <> 'F'  or Testata_Ordine_Sto.Caricato is null) and  (SIAFTCAR.terminale = '" + Cl_Applicazione.Codice_terminale + "'  AND SIAFTCAR.DATAFATTURA >= '" + DateTime.Today.AddDays(-8).ToString("yyyy-MM-dd") + "') AND  ( SIAFTCAR.NUMEROFATTURA not in ( select NUMEROFATTURA FROM SIAFATOLD   ))) order by SIAFTCAR.DATAFATTURA desc ";
                SqliteDataReader tline = MyDatabase.mycommand.ExecuteReader();
                while (tline.Read())
                {
                    // Rows where SIAFTCAR has no order number are skipped, even with the left
                    // outer join.
                    if (tline["NumOrd"] != DBNull.Value && tline["NumOrd"].ToString() != "")
                    {
                        Elenco_Carichi rElCR = new Elenco_Carichi();

                        rElCR.DataFattura = tline["datafattura"] == DBNull.Value ? DateTime.MinValue : Convert.ToDateTime(tline["datafattura"].ToString());
                        rElCR.DataOrdine = tline["DATAordine"] == DBNull.Value ? DateTime.MinValue : Convert.ToDateTime(tline["DATAordine"].ToString());
                        rElCR.NumeroFattura = tline["NumeroFattura"] == DBNull.Value ? "" : tline["NumeroFattura"].ToString();
                        rElCR.NumeroOrdine = tline["numeroordine"] == DBNull.Value ? "" : tline["numeroordine"].ToString();
                        mylist_Fat_Ord.Add(rElCR);
                    }
                }
                tline.Close();
            }
        }

        /// <summary>
        /// Builds one E document from every selected DDT in myCollection. The customer of the first
        /// selected DDT loads the order once. Each DDT's stored lines are then registered with
        /// consecutive line numbers, a reference note, the order number in CodSconto2, the pack
        /// price and the stored discounts. It moves no stock, and the summary opens from
        /// Cl_Applicazione.Act_Menu.
        /// </summary>
        public void Genera_Fattura_Differita(List<DefinizioneTipi.TableItem_ElencoDDT> myCollection)
        {
            RECUPERA_NUMERODOC("E", "", false);
            string snumerodoc = "";
            string sclicodice = "";
            int iCounter = 1;
            string stipo = "E";
            // bsolounavolta lets Recupera_Ordine run only for the first selected DDT, so all lines
            // go into that customer's document.
            bool bsolounavolta = false;
            string snumeroOrd = "";
            foreach (DefinizioneTipi.TableItem_ElencoDDT iddts in myCollection.Where(ee => ee.Selezionato))
            {
                MyDatabase.mycommand_inc.CommandText = "SELECT TESTATA_ORDINE_STO.NUMEROORDINE,TESTATA_ORDINE_STO.NumeroDocumento,  TESTATA_ORDINE_STO.Data_Ordine , TESTATA_ORDINE_STO.Codice_Cliente " +
               " FROM TESTATA_ORDINE_STO " +
               "  where Testata_Ordine_Sto.numeroordine=" + iddts.Numero_Ordine;
                SqliteDataReader rr = MyDatabase.mycommand_inc.ExecuteReader();
                if (rr.Read())
                {
                    sclicodice = rr["Codice_Cliente"].ToString();
                    // The note reads "Rif. DDT numero" followed by the DDT number and its date
                    // formatted dd/MM/yyyy; a NULL or bad date throws.
                    snumerodoc = "Rif. DDT numero " + rr["NumeroDocumento"].ToString() + " del " + Convert.ToDateTime(rr["Data_Ordine"].ToString()).ToString("dd/MM/yyyy");
                    snumeroOrd = rr["NUMEROORDINE"].ToString();
                }
                rr.Close();
                if (!bsolounavolta)
                {
                    Cl_Ordine.Recupera_Ordine(sclicodice, 0, false, false, stipo);
                }
                bsolounavolta = true;
                DocumentoGenerato = true;
                Da_Movimentare = false;
                // Inner joins with ARTICOLI and LISTINO code '1' leave out lines whose article or
                // list price is missing.
                MyDatabase.mycommand_inc.CommandText = "select righe_ordini_sto.*, ARTICOLI.Codice , ARTICOLI.Descrizione as DesArt, ARTICOLI.MACROREPARTO, ARTICOLI.LineaStat, ARTICOLI.SottolineaStat, ARTICOLI.Categoria ,ARTICOLI.QConf ,ARTICOLI.QxcC ,LISTINO.prezzo as prezzolis , LISTINO.*  FROM righe_ordini_sto  inner join " +
                  " ARTICOLI on (trim(Articoli.Codice)= trim(righe_ordini_sto.codice_articolo_ordine)) inner join  " +
                  " LISTINO on (trim(Listino.CodiceArticolo) = Trim(righe_ordini_sto.codice_articolo_ordine) AND trim(Listino.Codice)='1') where righe_ordini_sto.NumeroOrdine=" + iddts.Numero_Ordine + " order by NumeroRiga";
                rr = MyDatabase.mycommand_inc.ExecuteReader();

                while (rr.Read())
                {
                    if (Cl_Ordine.item_articolo == null)
                    {
                        Cl_Ordine.item_articolo = new DefinizioneTipi.TableArticoli();
                    }
                    Set_Item_Articolo(Cl_Ordine.item_articolo, rr, true);
                    Cl_Ordine.item_articolo.Descrizione = rr["Desart"].ToString();
                    Cl_Ordine.item_articolo.QtaOrdinata = Convert.ToDouble(rr["quantita_ordine"].ToString());
                    Cl_Ordine.item_articolo.QtaOmaggio = Convert.ToDouble(rr["quantita_omaggio_ordine"].ToString());
                    Cl_Ordine.item_articolo.qtaminima_canvass = 0;
                    Cl_Ordine.item_articolo.Nota = snumerodoc;
                    Cl_Ordine.item_articolo.CodSconto2 = snumeroOrd;
                    // Stored prices are per ordered unit; Prezzo_Confezione brings them back to
                    // the pack price before registering.
                    Cl_Ordine.item_articolo.PrezzoApplicato = Prezzo_Confezione(rr);
                    Cl_Ordine.item_articolo.ScontoP1Applicato = Convert.ToDouble(rr["ScontoP1_Ordine"].ToString());
                    Cl_Ordine.item_articolo.ScontoP2Applicato = Convert.ToDouble(rr["ScontoP2_Ordine"].ToString());
                    Cl_Ordine.item_articolo.ScontoP3Applicato = Convert.ToDouble(rr["ScontoP3_Ordine"].ToString());
                    Cl_Ordine.item_articolo.ScontoP4Applicato = Convert.ToDouble(rr["ScontoP4_Ordine"].ToString());
                    Cl_Ordine.item_articolo.PrezzoRiferimento = Cl_Ordine.item_articolo.PrezzoApplicato;
                    Cl_Ordine.item_articolo.ScontoP1Riferimento = Cl_Ordine.item_articolo.ScontoP1Applicato;
                    Cl_Ordine.item_articolo.ScontoP2Riferimento = Cl_Ordine.item_articolo.ScontoP2Applicato;
                    Cl_Ordine.item_articolo.ScontoP3Riferimento = Cl_Ordine.item_articolo.ScontoP3Applicato;
                    Cl_Ordine.item_articolo.ScontoP4Riferimento = Cl_Ordine.item_articolo.ScontoP4Applicato;
                    MyDatabase.Registra_Riga_DB(Cl_Ordine.item_articolo, true, false, "", "", iCounter); iCounter++;
                }
                rr.Close();
            }

            Intent ActivityRiepilogo = new Intent(Cl_Applicazione.Act_Menu, typeof(Riepilogo_Ordine));
            Cl_Applicazione.Act_Menu.StartActivity(ActivityRiepilogo);
        }
        /// <summary>
        /// Turns stored order snumero into a document for what was actually delivered. The
        /// customer's TipoDocumento picks the kind, defaulting to "F". The order must link through
        /// SIANUMORD to a SIAFTCAR load of this terminal; otherwise an info dialog is shown and the
        /// method returns. Lines are capped at the delivered quantity, split over the load's lots,
        /// priced from the order and discounted again, then DettaglioOrdine opens.
        /// </summary>
        public void Genera_Fattura_Da_Ordine(string snumero, Context ctx)
        {
            // Numbering is requested for "F", which sets MyDoc.Tpdoc to FATT, while
            // Recupera_Ordine receives the customer's own type.
            RECUPERA_NUMERODOC("F", "", false);
            string snumerodoc = "";
            string sclicodice = "";
            int iCounter = 1;
            string stipo = "F";
            bool lSoloUnaVolta = false;
            string sNumCaricoTrovato = "";
            string sNumeroPrenotazioneErp = "";

            MyDatabase.mycommand_inc.CommandText = "SELECT TESTATA_ORDINE_STO.NUMEROORDINE,TESTATA_ORDINE_STO.Codice_Cliente, AnagraficaClienti.Codice,AnagraficaClienti.TipoDocumento " +
                " FROM TESTATA_ORDINE_STO inner join AnagraficaClienti on ( Testata_Ordine_Sto.Codice_Cliente=AnagraficaClienti.Codice )  where Testata_Ordine_Sto.numeroordine='" + snumero + "'";
            SqliteDataReader rr = MyDatabase.mycommand_inc.ExecuteReader();
            if (rr.Read())
            {
                sclicodice = rr["Codice_Cliente"] == DBNull.Value ? "" : rr["Codice_Cliente"].ToString();
                stipo = rr["TipoDocumento"] == DBNull.Value ? "F" : rr["TipoDocumento"].ToString();
                if (stipo == "") { stipo = "F"; }
            }
            rr.Close();
            // The order number is zero-padded to six characters for SIANUMORD, so 123 becomes
            // 000123; the line queries use it as given.
            MyDatabase.mycommand_inc.CommandText = "select SIANUMORD.*, SIAFTCAR.* from SIANUMORD inner join " +
                        "SIAFTCAR on (SIANUMORD.NUMEROPRENOTAZIONE= SIAFTCAR.numeroordine) where SIANUMORD.[NumeroOrdine] ='" + snumero.PadLeft(6, '0') + "' AND SIAFTCAR.New = '' AND " +
                        " SIAFTCAR.TERMINALE='" + Cl_Applicazione.Codice_terminale + "'";
            rr = MyDatabase.mycommand_inc.ExecuteReader();
            if (rr.Read())
            {
                sNumCaricoTrovato = rr["NUMEROPRENOTAZIONE"] == DBNull.Value ? "" : rr["NUMEROPRENOTAZIONE"].ToString();
                sNumeroPrenotazioneErp = rr["NUMEROFATTURA"] == DBNull.Value ? "" : rr["NUMEROFATTURA"].ToString();
                lSoloUnaVolta = true;
            }
            rr.Close();

            if (!lSoloUnaVolta)
            {
                Android.App.AlertDialog rAlertDialog = new Android.App.AlertDialog.Builder(ctx).Create();
                rAlertDialog.SetTitle("Info");
                rAlertDialog.SetMessage("Merce non ancora evasa");
                rAlertDialog.SetIcon(Resource.Drawable.ic_info);

                rAlertDialog.SetButton("ok", Dism);
                rAlertDialog.Show();
                return;

            }
            Cl_Ordine.Recupera_Ordine(sclicodice, 0, false, false, stipo);
            DocumentoGenerato = true;
            NumeroOrdine_Generata_Fat = snumero;
            Da_Movimentare = false;
            NumeroFattura_Generata_Carico = sNumeroPrenotazioneErp;
            // With a load found, the joined SIAFTCAR rows are that load's rows; otherwise the join
            // looks only for rows with NUMEROORDINE '*'.
            if (sNumCaricoTrovato != "")
            {
                MyDatabase.mycommand_inc.CommandText = "select righe_ordini_sto.*, ARTICOLI.Codice , ARTICOLI.Descrizione as DesArt, ARTICOLI.MACROREPARTO, ARTICOLI.LineaStat, ARTICOLI.SottolineaStat, ARTICOLI.Categoria ,ARTICOLI.QConf ,ARTICOLI.QxcC ,LISTINO.prezzo as prezzolis , LISTINO.* , SIAFTCAR.* from righe_ordini_Sto  left outer join " +
                  " SIAFTCAR on (trim(righe_ordini_sto.codice_articolo_ordine ) = trim(SIAFTCAR.CODICEARTICOLO) AND trim(SIAFTCAR.NUMEROORDINE) = '" + sNumCaricoTrovato + "' AND trim(SIAFTCAR.NEW ) = '' AND trim(SIAFTCAR.TERMINALE) = '" + Cl_Applicazione.Codice_terminale + "')  inner join  " +
                  " ARTICOLI on (trim(Articoli.Codice)= trim(righe_ordini_sto.codice_articolo_ordine)) inner join  " +
                  " LISTINO on (trim(Listino.CodiceArticolo) = Trim(righe_ordini_sto.codice_articolo_ordine) AND trim(Listino.Codice)='1') where righe_ordini_sto.NumeroOrdine=" + snumero + " order by Codice_Articolo_Ordine";
            }
            else
            {
                MyDatabase.mycommand_inc.CommandText = "select righe_ordini_sto.*,ARTICOLI.Codice ,  ARTICOLI.Descrizione as DesArt, ARTICOLI.MACROREPARTO , ARTICOLI.LineaStat, ARTICOLI.SottolineaStat, ARTICOLI.Categoria ,ARTICOLI.QConf ,ARTICOLI.QxcC ,LISTINO.prezzo as prezzolis , LISTINO.* , SIAFTCAR.* from righe_ordini_Sto  left outer join " +
                  " SIAFTCAR on (trim(righe_ordini_sto.codice_articolo_ordine) = Trim(SIAFTCAR.CODICEARTICOLO) AND SIAFTCAR.NUMEROORDINE = '*' AND SIAFTCAR.NEW = '' AND trim(SIAFTCAR.TERMINALE) = '" + Cl_Applicazione.Codice_terminale + "')  inner join  " +
                  " ARTICOLI on (Trim(Articoli.Codice)= trim(righe_ordini_sto.codice_articolo_ordine)) inner join  " +
                  " LISTINO on (trim(Listino.CodiceArticolo) = trim(righe_ordini_sto.codice_articolo_ordine) AND trim(Listino.Codice)='1') where righe_ordini_sto.NumeroOrdine=" + snumero + " order by Codice_Articolo_Ordine";
            }
            snumerodoc = "";

            double qta = 0;
            double gia = 0;
            rr = MyDatabase.mycommand_inc.ExecuteReader();

            while (rr.Read())
            {
                if (Cl_Ordine.item_articolo == null)
                {
                    Cl_Ordine.item_articolo = new DefinizioneTipi.TableArticoli();
                }
                // snumerodoc holds the current article code here, not a document number. Rows are
                // ordered by article, so all lots of one article arrive together.
                if (snumerodoc != rr["CODICEARTICOLO"].ToString())
                {
                    if (snumerodoc != "")
                    {
                        MyDatabase.Registra_Riga_DB(Cl_Ordine.item_articolo, true, false, "", "", -1); iCounter++;
                        Cl_Applicazione.Obj_vendita.mylist_lotti.Clear();
                    }
                    Set_Item_Articolo(Cl_Ordine.item_articolo, rr, false);
                    Cl_Ordine.item_articolo.Descrizione = rr["Desart"].ToString();
                    Cl_Ordine.item_articolo.QtaOrdinata = Convert.ToDouble(rr["quantita_ordine"].ToString());
                    Cl_Ordine.item_articolo.QtaOmaggio = Convert.ToDouble(rr["quantita_omaggio_ordine"].ToString());
                    // qtaminima_canvass keeps the originally ordered total before any cap, parsed
                    // as integers.
                    Cl_Ordine.item_articolo.qtaminima_canvass = Convert.ToInt32(rr["quantita_ordine"].ToString()) + Convert.ToInt32(rr["quantita_omaggio_ordine"].ToString());
                    gia = rr["quantitatotale"] == DBNull.Value ? 0 : Convert.ToDouble(rr["quantitatotale"].ToString());

                    // The delivered quantity caps the line, cutting free goods first and then
                    // ordered ones. Example: 10 ordered + 2 free with 11 delivered gives 10 + 1;
                    // with 8 delivered it gives 8 + 0. A NULL quantitatotale counts as 0 and
                    // zeroes the line.
                    if (gia < Convert.ToDouble(rr["quantita_ordine"].ToString()) + Convert.ToDouble(rr["quantita_omaggio_ordine"].ToString()))
                    {
                        if (gia < Convert.ToDouble(rr["quantita_ordine"].ToString()))
                        {
                            Cl_Ordine.item_articolo.QtaOrdinata = gia;
                            Cl_Ordine.item_articolo.QtaOmaggio = 0;
                        }
                        else
                        {
                            Cl_Ordine.item_articolo.QtaOmaggio = gia - Convert.ToDouble(rr["quantita_ordine"].ToString());
                        }
                    }
                    // gia is reused as the quantity still to assign to lots. Each lot receives its
                    // QtaLotto or the remainder, whichever is smaller. Example: 9 to assign with
                    // lots of 5 and 6 gives 5 and 4, leaving 0.
                    qta = rr["QtaLotto"] == DBNull.Value ? 0 : Convert.ToDouble(rr["QtaLotto"].ToString());
                    gia = Cl_Ordine.item_articolo.QtaOrdinata + Cl_Ordine.item_articolo.QtaOmaggio;
                    if (rr["QtaLotto"] != DBNull.Value)
                    {
                        if (qta < gia)
                        {
                            Cl_Applicazione.Obj_vendita.mylist_lotti.Add(new Lotti { iriga = iCounter, CodiceProdotto = rr["CODICEARTICOLO"].ToString(), Lotto = rr["LOTTO"].ToString(), Scadenza = Convert.ToDateTime(rr["ScadenzaLotto"].ToString()), Giacenza = Convert.ToDouble(rr["QtaLotto"].ToString()), Venduto = Convert.ToDouble(rr["QtaLotto"].ToString()), });
                        }
                        else
                        {
                            Cl_Applicazione.Obj_vendita.mylist_lotti.Add(new Lotti { iriga = iCounter, CodiceProdotto = rr["CODICEARTICOLO"].ToString(), Lotto = rr["LOTTO"].ToString(), Scadenza = Convert.ToDateTime(rr["ScadenzaLotto"].ToString()), Giacenza = gia, Venduto = gia, });
                        }
                        gia = gia - Cl_Applicazione.Obj_vendita.mylist_lotti.Last().Venduto;
                    }
                    Cl_Ordine.item_articolo.PrezzoApplicato = Prezzo_Confezione(rr);
                    Cl_Ordine.item_articolo.ScontoP1Applicato = Convert.ToDouble(rr["ScontoP1_Ordine"].ToString());
                    Cl_Ordine.item_articolo.ScontoP2Applicato = Convert.ToDouble(rr["ScontoP2_Ordine"].ToString());
                    Cl_Ordine.item_articolo.ScontoP3Applicato = Convert.ToDouble(rr["ScontoP3_Ordine"].ToString());
                    Cl_Ordine.item_articolo.ScontoP4Applicato = Convert.ToDouble(rr["ScontoP4_Ordine"].ToString());
                    Cl_Ordine.item_articolo.PrezzoRiferimento = Cl_Ordine.item_articolo.PrezzoApplicato;
                    Cl_Ordine.item_articolo.ScontoP1Riferimento = Cl_Ordine.item_articolo.ScontoP1Applicato;
                    Cl_Ordine.item_articolo.ScontoP2Riferimento = Cl_Ordine.item_articolo.ScontoP2Applicato;
                    Cl_Ordine.item_articolo.ScontoP3Riferimento = Cl_Ordine.item_articolo.ScontoP3Applicato;
                    Cl_Ordine.item_articolo.ScontoP4Riferimento = Cl_Ordine.item_articolo.ScontoP4Applicato;

                    double sc1 = Cl_Ordine.item_articolo.ScontoP1Riferimento;
                    double sc2 = Cl_Ordine.item_articolo.ScontoP2Riferimento;
                    double sc3 = Cl_Ordine.item_articolo.ScontoP3Riferimento;
                    snumerodoc = rr["CODICEARTICOLO"].ToString();
                    // Discounts 1 to 3 are replaced by what Ritorna_Sconti_Brabero returns for the
                    // invoicing customer, its groups, and the article's category and statistics
                    // lines. Discount 4 and the reference values keep the order's figures.
                    Cl_Applicazione.Ritorna_Sconti_Brabero(ref sc1, ref sc2, ref sc3, Cl_Cliente.ClienteFatturazione, Cl_Cliente.Gruppo, Cl_Cliente.Sottogruppo, Cl_Ordine.item_articolo.Categoria, Cl_Ordine.item_articolo.LineaStat, Cl_Ordine.item_articolo.SottolineaStat, snumerodoc);

                    Cl_Ordine.item_articolo.ScontoP1Applicato = sc1;
                    Cl_Ordine.item_articolo.ScontoP2Applicato = sc2;
                    Cl_Ordine.item_articolo.ScontoP3Applicato = sc3;

                }
                else
                {
                    // Further rows of the same article only add lots, continuing from the
                    // remainder left in gia.
                    if (rr["QtaLotto"] != DBNull.Value)
                    {

                        qta = rr["QtaLotto"] == DBNull.Value ? 0 : Convert.ToDouble(rr["QtaLotto"].ToString());
                        if (qta < gia)
                        {
                            Cl_Applicazione.Obj_vendita.mylist_lotti.Add(new Lotti { iriga = iCounter, CodiceProdotto = rr["CODICEARTICOLO"].ToString(), Lotto = rr["LOTTO"].ToString(), Scadenza = Convert.ToDateTime(rr["ScadenzaLotto"].ToString()), Giacenza = Convert.ToDouble(rr["QtaLotto"].ToString()), Venduto = Convert.ToDouble(rr["QtaLotto"].ToString()), });
                        }
                        else
                        {
                            Cl_Applicazione.Obj_vendita.mylist_lotti.Add(new Lotti { iriga = iCounter, CodiceProdotto = rr["CODICEARTICOLO"].ToString(), Lotto = rr["LOTTO"].ToString(), Scadenza = Convert.ToDateTime(rr["ScadenzaLotto"].ToString()), Giacenza = gia, Venduto = gia, });
                        }
                        gia = gia - Cl_Applicazione.Obj_vendita.mylist_lotti.Last().Venduto;
                    }

                }
            }
            rr.Close();
            // The last article is still pending after the loop and is registered here.
            if (snumerodoc != "")
            {
                MyDatabase.Registra_Riga_DB(Cl_Ordine.item_articolo, true, false, "", "", -1); iCounter++;
            }

            Intent ActivityRiepilogo = new Intent(ctx, typeof(DettaglioOrdine));
            ctx.StartActivity(ActivityRiepilogo);
        }

        // prezzo della riga registrata (per unità ordinata, UV_ORDINE) riportato alla confezione, come al recupero dell'ordine;
        // Registra_Riga_DB lo porta poi all'unità del documento generato
        static double Prezzo_Confezione(SqliteDataReader rr)
        {
            // Needs PREZZO_UNITARIO_ORDINE, UV_ORDINE, qConf and QxcC in the reader row, so every
            // caller's query must select those columns; NULL pack sizes count as 1.
            return Cl_Ordine.CalcolaPrezzo_UV_AlQXP(rr["PREZZO_UNITARIO_ORDINE"].ToString(), rr["UV_ORDINE"].ToString(),
                rr["qConf"] != DBNull.Value ? Convert.ToInt16(rr["qConf"].ToString()) : 1, 1, rr["QxcC"] != DBNull.Value ? Convert.ToInt16(rr["QxcC"].ToString()) : 1);
        }

        /// <summary>
        /// Fills an article record for a credit-note line from a stored order line. The description
        /// is the code followed by the article description; quantities and five discounts come from
        /// the order, and the price comes through Prezzo_Confezione. The Speciale fields copy
        /// Cl_Ordine.item_articolo. When that is the record being filled, as in Genera_NC, they
        /// equal the price and discounts just set.
        /// </summary>
        public void Set_Item_Articolo_NC(DefinizioneTipi.TableArticoli item_articolo, SqliteDataReader rr)
        {
            item_articolo.Codice = rr["CODICE_ARTICOLO_ORDINE"].ToString();
            string des = rr["DesArt"] == DBNull.Value ? "articolo non trovato " : rr["DesArt"].ToString();
            item_articolo.Descrizione = item_articolo.Codice + " " + des;
            item_articolo.Scontoborsellino = 0;
            item_articolo.Omaggiborsellino = 0;
            item_articolo.ConsFatturato = 0;
            item_articolo.ConsFatturato_old = 0;
            item_articolo.ConsOmaggi_old = 0;
            item_articolo.ConsOmaggi = 0;
            item_articolo.escludi_sc_qta = false;
            item_articolo.escludi_sc_qta = true;
            item_articolo.FlagTiposco = "";
            item_articolo.FLAG_SPECIALE = "";
            item_articolo.CategoriaBorsellino = "";
            item_articolo.Flagscontomerce = "";
            item_articolo.Disponibilita = 0;
            item_articolo.codice_sconto = item_articolo.Codice;
            item_articolo.ArticoloPrenotazione = "";
            item_articolo.PREZZOMINIMO = 0;
            item_articolo.Giacenza = 0;

            item_articolo.QtaOrdinata = rr["Quantita_ordine"] == DBNull.Value ? 0 : Convert.ToInt32(rr["Quantita_ordine"].ToString());
            item_articolo.QtaOmaggio = rr["Quantita_omaggio_ordine"] == DBNull.Value ? 0 : Convert.ToInt32(rr["Quantita_omaggio_ordine"].ToString());
            item_articolo.UVOrdinata = "C";
            item_articolo.APrezzoSpeciale = false;
            item_articolo.InOfferta = 0;
            item_articolo.PrezzoApplicato = Prezzo_Confezione(rr);
            item_articolo.ScontoP1Applicato = Convert.ToDouble(rr["ScontoP1_Ordine"].ToString());
            item_articolo.ScontoP2Applicato = Convert.ToDouble(rr["ScontoP2_Ordine"].ToString());
            item_articolo.ScontoP3Applicato = Convert.ToDouble(rr["ScontoP3_Ordine"].ToString());
            item_articolo.ScontoP4Applicato = Convert.ToDouble(rr["ScontoP4_Ordine"].ToString());
            item_articolo.ScontoP5Applicato = Convert.ToDouble(rr["ScontoP5_Ordine"].ToString());
            item_articolo.PrezzoRiferimento = IxteNia.GestioneApplicazione.Cl_Ordine.item_articolo.PrezzoApplicato;
            item_articolo.ScontoP1Riferimento = IxteNia.GestioneApplicazione.Cl_Ordine.item_articolo.ScontoP1Applicato;
            item_articolo.ScontoP2Riferimento = IxteNia.GestioneApplicazione.Cl_Ordine.item_articolo.ScontoP2Applicato;
            item_articolo.ScontoP3Riferimento = IxteNia.GestioneApplicazione.Cl_Ordine.item_articolo.ScontoP3Applicato;
            item_articolo.ScontoP4Riferimento = IxteNia.GestioneApplicazione.Cl_Ordine.item_articolo.ScontoP4Applicato;

            item_articolo.Scontoborsellino = 0;
            item_articolo.Omaggiborsellino = 0;
            item_articolo.ConsFatturato = 0;
            item_articolo.ConsFatturato_old = 0;
            item_articolo.ConsOmaggi = 0;
            item_articolo.ConsOmaggi_old = 0;
            item_articolo.IVA = rr["IVA"] == DBNull.Value ? 0 : Convert.ToDouble(rr["IVA"].ToString());
            item_articolo.PrezzoRiferimento = 0;
            item_articolo.ScontoP1Riferimento = 0;
            item_articolo.ScontoP2Riferimento = 0;
            item_articolo.ScontoP3Riferimento = 0;
            item_articolo.ScontoP4Riferimento = 0;
            item_articolo.QtaVenRiferimento = 0;
            item_articolo.QtaOmaRiferimento = 0;
            item_articolo.PrezzoSpeciale = IxteNia.GestioneApplicazione.Cl_Ordine.item_articolo.PrezzoApplicato;
            item_articolo.ScontoP1Speciale = IxteNia.GestioneApplicazione.Cl_Ordine.item_articolo.ScontoP1Applicato;
            item_articolo.ScontoP2Speciale = IxteNia.GestioneApplicazione.Cl_Ordine.item_articolo.ScontoP2Applicato;
            item_articolo.ScontoP3Speciale = IxteNia.GestioneApplicazione.Cl_Ordine.item_articolo.ScontoP3Applicato;
            item_articolo.ScontoP4Speciale = IxteNia.GestioneApplicazione.Cl_Ordine.item_articolo.ScontoP4Applicato;
            item_articolo.QtaVenSpeciale = 0;
            item_articolo.QtaOmaSpeciale = 0;
            item_articolo.QxP = rr["qConf"] != DBNull.Value ? Convert.ToInt16(rr["qConf"].ToString()) : 1;
            item_articolo.QxcC = rr["QxcC"] != DBNull.Value ? Convert.ToInt16(rr["QxcC"].ToString()) : 1;
            item_articolo.QxcM = 1;
            item_articolo.UnitaDefault = "C";
            item_articolo.DesPezzo = "";
            item_articolo.DesCart = "CR";
            item_articolo.Accisa = 0;
            item_articolo.Conai = 0;
            item_articolo.Contrassegno = 0;
            item_articolo.Tassa = 0;
            item_articolo.CauzioneBottiglia = 0;
            item_articolo.CauzioneCassa = 0;
            item_articolo.Nota = "";
            item_articolo.IDCanvassArticolo = "";
            item_articolo.IDCanvassArticolo = "";
            item_articolo.IDCanvass_ordine = "";
            item_articolo.IDCanvass = "";
            item_articolo.canvass_appl = "";
            item_articolo.Costo = 0;
            item_articolo.CodiceMacro = rr["MACROREPARTO"] == DBNull.Value ? "" : rr["MACROREPARTO"].ToString();
            item_articolo.FlagPeso = "";
            item_articolo.Pesopezzo = 0;
        }
        /// <summary>
        /// Builds a credit note from stored order snumero for its customer: the order is retrieved
        /// with code "N" and every stored line is registered through Set_Item_Articolo_NC. With
        /// reintegro, the document moves stock and each line's lot list is refilled from
        /// Righe_Ordini_lotti_sto with the stored quantities. Otherwise lot lists stay empty.
        /// </summary>
        public void Genera_NC(string snumero, Boolean reintegro, Context ctx)
        {
            RECUPERA_NUMERODOC("F", "", false);
            string snumerodoc = "";
            string sclicodice = "";
            int iCounter = 1;
            string stipo = "N";
            bool lSoloUnaVolta = false;
            MyDatabase.mycommand_inc.CommandText = "SELECT TESTATA_ORDINE_STO.NUMEROORDINE,TESTATA_ORDINE_STO.Codice_Cliente, AnagraficaClienti.Codice,AnagraficaClienti.TipoDocumento " +
                " FROM TESTATA_ORDINE_STO inner join AnagraficaClienti on ( Testata_Ordine_Sto.Codice_Cliente=AnagraficaClienti.Codice )  where Testata_Ordine_Sto.numeroordine='" + snumero + "'";
            SqliteDataReader rr = MyDatabase.mycommand_inc.ExecuteReader();
            if (rr.Read())
            {
                sclicodice = rr["Codice_Cliente"] == DBNull.Value ? "" : rr["Codice_Cliente"].ToString();
            }
            rr.Close();
            int iriga_art = 1;
            Cl_Ordine.Recupera_Ordine(sclicodice, 0, false, false, stipo);
            DocumentoGenerato = true;
            NumeroOrdine_Generata_Fat = snumero;
            Da_Movimentare = reintegro;
            // The inner join with ARTICOLI leaves out lines whose article is missing.
            MyDatabase.mycommand_inc.CommandText = "select righe_ordini_sto.*,ARTICOLI.Codice , ARTICOLI.Descrizione as DesArt, ARTICOLI.MACROREPARTO ,ARTICOLI.QConf ,ARTICOLI.QxcC  from righe_ordini_Sto  inner join ARTICOLI on (Articoli.Codice= righe_ordini_sto.codice_articolo_ordine) where righe_ordini_sto.[NumeroOrdine]='" + snumero + "' order by Codice_Articolo_Ordine";

            snumerodoc = "";
            rr = MyDatabase.mycommand_inc.ExecuteReader();

            while (rr.Read())
            {
                if (Cl_Ordine.item_articolo == null)
                {
                    Cl_Ordine.item_articolo = new DefinizioneTipi.TableArticoli();
                }
                // The lot list is cleared for every line, so each registration sees only that
                // line's lots.
                Cl_Applicazione.Obj_vendita.mylist_lotti.Clear();
                Set_Item_Articolo_NC(Cl_Ordine.item_articolo, rr);
                if (reintegro)
                {
                    // A third command, mycommand2, is used because mycommand_inc still has the
                    // line reader open.
                    MyDatabase.mycommand2.CommandText = "SELECT * from Righe_Ordini_lotti_sto where numeroOrdine ='" + snumero + "' AND Codice_Articolo_Ordine='" + rr["Codice_Articolo_Ordine"].ToString() + "'";
                    SqliteDataReader rtemp = MyDatabase.mycommand2.ExecuteReader();
                    while (rtemp.Read())
                    {
                        Cl_Applicazione.Obj_vendita.mylist_lotti.Add(new Lotti
                        {
                            iriga = iCounter,
                            CodiceProdotto = rr["Codice_Articolo_Ordine"].ToString(),
                            Lotto = rtemp["LOTTO"].ToString(),
                            Scadenza = Convert.ToDateTime(rtemp["Scadenza"].ToString()),
                            Giacenza = Convert.ToDouble(rtemp["Quantita"].ToString()),
                            Venduto = Convert.ToDouble(rtemp["Quantita"].ToString()),
                        });
                    }
                    rtemp.Close();
                }
                MyDatabase.Registra_Riga_DB(Cl_Ordine.item_articolo, true, false, "", "", -1);
                iriga_art = iriga_art + 1;
            }
            rr.Close();
            Intent ActivityRiepilogo = new Intent(ctx, typeof(Riepilogo_Ordine));
            ctx.StartActivity(ActivityRiepilogo);
        }


        /// <summary>
        /// Dismisses the info dialog shown by Genera_Fattura_Da_Ordine.
        /// </summary>
        private void Dism(object sender, DialogClickEventArgs e)
        {
            if (sender != null)
            {
                ((AlertDialog)sender).Dismiss();
            }
        }
        /// <summary>
        /// Produces a print stream for print type Quale_Stampa and hands it to PrintModule. 1008
        /// and 1019 call Stampa_Fine_Giro, differing only in the first flag, and 1009 calls
        /// StampaScadenzario for snumero. 1000, 1001 and 1003 to 1006 use Stampa_Carico_XE, 600
        /// Stampa_Ordine, 1018 StampacalceVersamento, and any other value Stampa_Documento. storico
        /// is passed on to the printout methods.
        /// </summary>
        public async void Stampa(int Quale_Stampa , string snumero , Context ctx , bool storico)
        {
            DateTime dCurrent = DateTime.Now;
            System.IO.StreamWriter fileStr = null;
            string sTabella = "Testata_Ordine";
            if (storico)
            {
                sTabella = "Testata_Ordine_Sto";
            }

            try
            {
                Cl_Stampe cstampE = new Cl_Stampe();
                if (Quale_Stampa == 1008)
                {
                    // FileStampa2 is passed by ref, so Stampa_Fine_Giro can set the second stream
                    // checked in the finally block.
                    fileStr = cstampE.Stampa_Fine_Giro(false, ref FileStampa2, DateTime.MinValue, DateTime.MaxValue.AddDays(-10),false);
                }
                else if (Quale_Stampa == 1019)
                {
                    fileStr = cstampE.Stampa_Fine_Giro(true, ref FileStampa2, DateTime.MinValue, DateTime.MaxValue.AddDays(-10),false);
                }
                else if (Quale_Stampa == 1009)
                {
                    fileStr = cstampE.StampaScadenzario(snumero, storico, true);

                }
                else
                {
                    Cl_Stampe_Brabero obj = new Cl_Stampe_Brabero();
                    if (Quale_Stampa == 1003 || Quale_Stampa == 1004 || Quale_Stampa == 1001 || Quale_Stampa == 1000 || Quale_Stampa == 1006 || Quale_Stampa == 1005)
                    {
                        fileStr = obj.Stampa_Carico_XE(snumero, storico, dCurrent, Quale_Stampa);
                    }
                    else if (Quale_Stampa == 600)
                    {
                        fileStr = obj.Stampa_Ordine(snumero, storico, dCurrent, Quale_Stampa);
                    }
                    else if(Quale_Stampa == 1018)
                    {
                        fileStr = obj.StampacalceVersamento(1);
                    }
                    else
                    {
                        fileStr = obj.Stampa_Documento(snumero, storico, dCurrent , Quale_Stampa);
                    }
                    // The printer object is released as soon as its stream is obtained.
                    obj.Dispose();
                    obj = null;
                }
            }
            finally
            {
                // The activity starts only when a stream was produced. The stream is closed first,
                // so its content is flushed before PrintModule is started.
                if (fileStr != null)
                {
                    fileStr.Close();
                    Android.Content.Intent intent_Print;
                    intent_Print = new Android.Content.Intent(ctx, typeof(PrintModule));
                    intent_Print.PutExtra("TipoSt", Quale_Stampa.ToString());
                    if (Cl_Applicazione.TELDAZA) { intent_Print.PutExtra("Teldaza", "S"); } else { intent_Print.PutExtra("Teldaza", "N"); }
                    // PrintModule receives a fixed file path under Path_Dcim rather than the
                    // stream itself.
                    intent_Print.PutExtra("it.sia.ixtenia.stream_name", System.IO.Path.Combine(Cl_Applicazione.Path_Dcim, "stampadoc.txt"));
                    string spath2 = "";
                    // A second path is passed whenever the FileStampa2 field is set, including a
                    // value left by an earlier call; otherwise it is an empty string.
                    spath2 = FileStampa2 != null ? System.IO.Path.Combine(Cl_Applicazione.Path_Dcim, "stampadoc2.txt") : "";

                    intent_Print.PutExtra("it.sia.ixtenia.stream_name2", spath2);
                    // NOMONEY is added only for print type 1008 with TELDAZA and a given text in
                    // Societa.
                    if (Cl_Applicazione.TELDAZA && Cl_Applicazione.Societa.ToUpper().IndexOf("LDG") >= 0 && Quale_Stampa == 1008)
                    {
                        intent_Print.PutExtra("NOMONEY", "N");
                    }
                    Log.InitLogFile();
                    try
                    {
                        // A failure to start the print activity is caught and ignored.
                        ctx.StartActivity(intent_Print);
                    }
                    catch
                    {

                    }
                }
            }
        }
    }
}
