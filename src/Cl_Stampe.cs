/*
 * Builds printer command files for a van-sales terminal, reading data through the shared
 * MyDatabase commands. It produces a single sales document, stock and load lists, an end-of-round
 * summary and a receivables schedule, each overwriting stampadoc.txt under
 * Cl_Applicazione.Path_Dcim. Each public method opens the StreamWriter in myFile and writes a
 * header block. It then loops over reader rows writing positioned TEXT, BOX and LINE commands;
 * when a page fills it ends the block with PRINT, writes a footer and a fresh header, and carries
 * on. The methods share state through fields: the vertical position offset, the page counter
 * pagina, the running totals, and the flags stampacalce and Stampa_IntestazioneCliente that
 * footers read. The header and footer helpers write to myFile and so only work while a public
 * method has it open; on the normal path each public method closes the writer before returning it.
 */
using System;
using System.IO;
using System.Text;
using Mono.Data.Sqlite;
using IxteNia.GestioneApplicazione;
using System.Collections.Generic;
using System.Linq;


namespace IxteNia
{
	// tipo del documento in corso (tentata vendita, ordini, stampe)
	public enum Tipo_Doc
	{
		/// <summary>
		/// Leggi_Documento_Stampa maps the header's tipodocumento letter onto these values, and
		/// only DDT, SCO, DDTVAL, RESOCLI, ORD and FATT turn on the customer block and the price,
		/// discount and VAT columns.
		/// </summary>
		XE, DDT, FATT, SCO, DDTVAL, RESOCLI, RESOMAG, ORD, INV, PRE, CAR, NC, DIFF, ERR
	}

	/// <summary>
	/// All print methods write to the one myFile field and accumulate into shared total fields, so
	/// calls on one instance run one after another; a second print started on the same instance
	/// reopens stampadoc.txt and resets the totals of the first.
	/// </summary>
	public class Cl_Stampe:IDisposable
	{
		StringBuilder mystring;

		/// <summary>
		/// Set only in Leggi_Documento_Stampa from the header letter; no branch resets it, so an
		/// unmatched letter leaves the value from the previous document.
		/// </summary>
		private Tipo_Doc Tpdoc;
		/// <summary>
		/// Vertical position, in printer dots, inside the block currently open; headers and footers
		/// reset it and detail loops add 22 to 30 dots per printed row.
		/// </summary>
		private int offset = 0;
		/// <summary>
		/// Page counter incremented by every header method; StampaTestataFine prints the per-type
		/// document counts only while it equals 1.
		/// </summary>
		private int pagina = 0;
		/// <summary>
		/// Quantity total: in Leggi_Documento_Stampa it adds sale and free-of-charge quantities of
		/// each row, in the stock print it sums the printed quantity column; the footers print it.
		/// </summary>
		private decimal totqta = 0;
		private decimal totqta2 = 0;
		/// <summary>
		/// Free-of-charge quantity alone, summed per detail row from quantita_omaggio_ordine.
		/// </summary>
		private decimal totoma = 0;
		/// <summary>
		/// Sum of totale_riga over the detail rows; a row whose value does not parse is skipped by
		/// the surrounding catch.
		/// </summary>
		private decimal totven = 0;
		private decimal totsconti = 0;
		private decimal totimp = 0;
		private decimal totiva = 0;
		private decimal scontocassa = 0;
		/// <summary>
		/// Read only by Stampacalce4pol, which prints the VAT table and totals only when it is
		/// true; Leggi_Documento_Stampa sets it when its row counter reaches irowCount.
		/// </summary>
		private bool stampacalce = false;
		/// <summary>
		/// True for documents that carry a customer: it adds the ship-to and bill-to blocks to the
		/// header, the price columns to the rows and the VAT table to the footer.
		/// </summary>
		private bool Stampa_IntestazioneCliente = false;
		/// <summary>
		/// Title text that every header method prints in its top box; each public method rebuilds
		/// it before drawing its first header.
		/// </summary>
		private string sintestazionedoc = "";
		/// <summary>
		/// Number of RIGHE_ORDINI rows of the document, compared with the running row counter to
		/// know when the last row has been read.
		/// </summary>
		private decimal irowCount = 0;
		/// <summary>
		/// Passed by Leggi_Documento_Stampa and StampaScadenzario to their header and footer
		/// helpers; nothing in this class assigns it after the initializer.
		/// </summary>
		private bool valorizzato = true;
		/// <summary>
		/// Value of free-of-charge goods: free quantity times unit price, summed only for customer
		/// documents.
		/// </summary>
		private decimal valoreomaggio = 0;
		/// <summary>
		/// Payment description looked up from TABELLE and cut to 18 characters so it fits on the
		/// footer line.
		/// </summary>
		private string sDescrizionePagamento = "";
		/// <summary>
		/// Document-level totals from the header row: TOTIMP is imponibile1+2+3, TOTIVA is iva1+2+3
		/// and INCASSATO the amount collected; the single-document footer prints them.
		/// </summary>
		double TOTIMP = 0, TOTIVA = 0, INCASSATO = 0;
		/// <summary>
		/// Footer totals of the stock print: totinizXE gathers initial quantities and totvenXE the
		/// summed quantity column.
		/// </summary>
		double totinizXE = 0, totvenXE = 0;
		/// <summary>
		/// Per-type counters filled by the first pass of Stampa_Fine_Giro and printed by
		/// StampaTestataFine on the first page.
		/// </summary>
		int nfatture = 0, nddt = 0, nincassi = 0, ddtannullati = 0, nordini = 0, nresi = 0, fattureannullate = 0, nscontrini = 0, nscontriniannullati = 0;
		/// <summary>
		/// Up to three VAT rates of the document; an empty string means the slot is unused and its
		/// footer row stays blank.
		/// </summary>
		string perciva1 = "",perciva2 = "", perciva3 = "";
		double iva1 = 0, iva2 = 0, iva3 = 0;
		double imponibile1 = 0, imponibile2 = 0, imponibile3 = 0;
		/// <summary>
		/// Receivables schedule totals: itotsca sums importo, itotinc sums the collected amounts;
		/// the footer prints their difference as balance.
		/// </summary>
		double itotsca = 0;
		double itotinc = 0;
		/// <summary>
		/// Collections split by payment type: C, T and every other type, which goes into TotincaA;
		/// the end-of-round footer prints the three amounts.
		/// </summary>
		double TotincaC,TotincaA,TotincaT;
		bool Stampato = false;
		/// <summary>
		/// End-of-round totals: taxable (Totimp), VAT (Totiva), discounts (Totsco), still open
		/// (Totsosp), collections on earlier open items (Totinc) and on documents (Totinca,
		/// TotDoc).
		/// </summary>
		double perc1,perc2,perc3,imp1,imp2,imp3,Totsco,Totimp,Totsosp,Totinc,Totinca,Totiva,Totscontipromo,TotDoc;
		/// <summary>
		/// Branch name and address read from SIAFIL when VELLAVIA is set, printed in the schedule
		/// footer.
		/// </summary>
		string IntestazioneFiliale1, IntestazioneFiliale2;
		/// <summary>
		/// Writer for stampadoc.txt, opened by each public method and shared with the helpers that
		/// write the blocks.
		/// </summary>
		StreamWriter myFile;
		/// <summary>
		/// totimprif and totivarif sum taxable and VAT of documents with a causale_ddt when
		/// Briravan is set; totabbuono sums write-offs.
		/// </summary>
		double totimprif, totivarif, totabbuono;
		/// <summary>
		/// Customer of the last document read by Leggi_Documento_Stampa; it is set only when the
		/// header row has a RagioneSociale1 and is never cleared.
		/// </summary>
		AnagraficaClienti myCliente;

		/// <summary>
		/// The only constructor; configuration is loaded before the first print call reads
		/// Cl_Applicazione settings.
		/// </summary>
		public Cl_Stampe ()
		{
			Utils.LoadConfig ();

			mystring = new StringBuilder ();
		}

		/// <summary>
		/// Releases only the StringBuilder; myFile is not touched here, since every public print
		/// method closes it on its own.
		/// </summary>
		public void Dispose ()
		{
			mystring = null;
		}

		/// <summary>
		/// Writes a fixed block with the sender's name, phone, address and VAT number; it issues
		/// its own PRINT, so it must be called between blocks, never inside an open one.
		/// </summary>
		private void Stampa_IntestazioneFiliale ()
		{
			// Each block opens with '!' followed by offset, horizontal and vertical resolution,
			// block height in dots and copy count; this one is 150 dots high and printed once.
			myFile.WriteLine ("! 40 200 200 150 1");

			myFile.WriteLine ("TEXT 5 0 250 10  ROSSI MARIO");
			myFile.WriteLine ("TEXT 5 0 250 32 CELLULARE  000 - 0000000");
			myFile.WriteLine ("TEXT 5 0 250 54 VIA ROMA 1");
			myFile.WriteLine ("TEXT 5 0 250 76 CITTA ESEMPIO");
			myFile.WriteLine ("TEXT 5 0 250 98 00000 XX");
			myFile.WriteLine ("TEXT 5 0 250 120 P.I.00000000000");


			myFile.WriteLine ("PRINT");
		}

		private void Stampa_Giacenze (string snumero, string stabella )
		{

		}

		/// <summary>
		/// Writes the single-document header as four blocks: logo, sender, a 460-dot block with the
		/// title, customer addresses and column titles, and a 680-dot body block left open for the
		/// caller's rows. The offset argument is overwritten, so its value does not matter; the
		/// body start of 40 reaches the field only in the finally step.
		/// </summary>
		private void StampaTestata4pol ( bool valorizzato, int offset)
		{



			pagina = pagina + 1;
			
			// Every header starts from 30 regardless of the argument, so rows laid out below are
			// at fixed positions.
			offset = 30;
			
			myFile.WriteLine ("! 40 200 200 150 1");
			myFile.WriteLine ("PCX 0 0 !<LOGO.PCX");
			myFile.WriteLine ("PRINT");


			Stampa_IntestazioneFiliale ();


			// --- rettangolo intestazione...
			try {
				
				// Title block 460 dots high; the column headings end up near y=430 when the
				// customer block is printed, which is why the block is this tall.
				myFile.WriteLine ("! 40 200 200 460 1");

				// Frame around the title and agent lines, from y=20 to y=115.
				myFile.WriteLine ("BOX 0 " + Convert.ToString (offset - 10) + " 750 " + (115).ToString () + " 2");


				myFile.WriteLine ("TEXT 5 0 10 " + offset.ToString ().Trim () + " " + sintestazionedoc);
				offset = offset + 22;


			
				// Agent line: terminal code, agent name and a fixed plate text.
				myFile.WriteLine ("TEXT 5 0 10 " + offset.ToString () + " Agente " + GestioneApplicazione.Cl_Applicazione.Codice_terminale +" "+ GestioneApplicazione.Cl_Applicazione.Nomeagente.Trim() + "  Targa: XXDFFVGDGE");

				offset = offset + 30;
				myFile.WriteLine ("TEXT 5 0 10 " + offset.ToString () + "                          SISTEMA DI TENTATA VENDITA");

				
				offset = offset + 33;
				// After title (30), agent (52) and system line (82) offset is 115, so this box
				// spans y=118 to y=375 and holds the address blocks.
				myFile.WriteLine ("BOX 0 " + Convert.ToString (offset + 3) + " 750 " + Convert.ToString (offset + 260) + " 5");
				var Cliente = "";
			
				// The customer's VAT number is shown when present; an empty Partiva falls back to
				// the fiscal code.
				if (myCliente != null) {

					if (myCliente.Partiva.Trim () == "")
						Cliente = myCliente.CodiceFiscale.Trim ();
					else
						Cliente = myCliente.Partiva.Trim ();
				}
                // Address rows start at y=130.
                offset = offset + 15;


			
				// Prints ship-to and bill-to blocks, both built from the same myCliente fields;
				// starting from 130 the rows land at 130, 156, 178, 200, 222 and then 262, 284,
				// 306, 328, leaving offset at 350.
				if (Stampa_IntestazioneCliente) {

					myFile.WriteLine ("TEXT 5 0 5 " + offset.ToString () + " Destinatario: " + myCliente.Codice.Trim ());

					offset = offset + 26;
					myFile.WriteLine ("TEXT 5 0 5 " + offset.ToString () + "     " + myCliente.RagioneSociale1);
					offset = offset + 22;
					myFile.WriteLine ("TEXT 5 0 5 " + offset.ToString () + "     " + myCliente.Indirizzo);
					offset = offset + 22;
					myFile.WriteLine ("TEXT 5 0 5 " + offset.ToString () + "     " + myCliente.Citta + "  " + myCliente.Provincia);
					offset = offset + 22;
					myFile.WriteLine ("TEXT 5 0 5 " + offset.ToString () + "     " + myCliente.Cap + "  P.iva/CF: " + Cliente);



					// A 40-dot gap separates the ship-to block from the bill-to block.
					offset = offset + 40;
					myFile.WriteLine ("TEXT 5 0 15 " + offset.ToString () + "Fatturare a: " + myCliente.Codice.Trim ());
					offset = offset + 22;
					myFile.WriteLine ("TEXT 5 0 15 " + Convert.ToString (offset) + " " + myCliente.RagioneSociale1);
					offset = offset + 22;
					myFile.WriteLine ("TEXT 5 0 15 " + Convert.ToString (offset) + " " + myCliente.Indirizzo + " " + myCliente.Cap);
					offset = offset + 22;
					string IvaClien = Cliente;
					myFile.WriteLine ("TEXT 5 0 15 " + Convert.ToString (offset) + " " + myCliente.Citta.Trim () + " " + myCliente.Provincia.Trim () + "  P.iva/CF " + IvaClien);
					offset = offset + 22;

				}else {

					// Without a customer block the same box is skipped in one step: 130 + 176 =
					// 306.
					offset = offset + 176;
				}


			
				// Page number at the right edge, on the row after the addresses: y=350 with
				// customer, y=306 without.
				myFile.WriteLine ("TEXT 5 0 655 " + Convert.ToString (offset) + " Pag. " + pagina.ToString ());
				// Column heading box starts 70 dots lower: 420 with customer, 376 without, and is
				// 40 dots high.
				offset = offset + 70;


				// Column-heading frame; the headings are written 10 dots inside it.
				myFile.WriteLine ("BOX 0 " + offset.ToString () + " 750  " + Convert.ToString (offset + 40) + " 2");

				offset = offset + 10;

			
				myFile.WriteLine ("TEXT 5 0 20 " + offset.ToString () + " Articolo");
				myFile.WriteLine ("TEXT 5 0 340 " + offset.ToString () + "    Q.ta  ");
				myFile.WriteLine ("TEXT 5 0 480 " + offset.ToString () + " Pr.");
				// Price, discount, amount and VAT headings appear only for customer documents; the
				// others show just the unit of measure column.
				if (Stampa_IntestazioneCliente) {
					myFile.WriteLine ("TEXT 5 0 550 " + offset.ToString () + " Sc %");

					myFile.WriteLine ("TEXT 5 0 640 " + offset.ToString () + " Imp.");
					myFile.WriteLine ("TEXT 5 0 710 " + offset.ToString () + " Iva");
				} else {
					myFile.WriteLine ("TEXT 5 0 710 " + offset.ToString () + " UM");
				}


			} finally {


				// The finally step still closes the title block and opens the body block if
				// writing the header throws, so the caller's rows always land inside an open
				// block.
				myFile.WriteLine ("PRINT");
			
				offset = 40;
				this.offset = offset;

				// Body block of 680 dots: a 22-dot strip at the left for the row type letter and a
				// frame down to y=675; the field offset is set to 40 just above for the first row.
				myFile.WriteLine ("! 40 200 200 680 1");
				myFile.WriteLine ("BOX 0 0 22 " + (675).ToString () + " 2");
				myFile.WriteLine ("BOX 0 0 750 " + (675).ToString () + " 2");
			}

		}

		/// <summary>
		/// Returns the DESCRIZIONE of payment code scodice from TABELLE rows of type PAG, or an
		/// empty string when there is no row or the value is null. It runs on mycommand2, so a
		/// reader the caller still has open on mycommand is left alone.
		/// </summary>
		private string F_DesPag (string scodice)
		{

			var sval = "";
			// Parameters are cleared before and after because mycommand2 is shared with other
			// queries in this class that add their own @codice or @numeroordine.
			MyDatabase.mycommand2.Parameters.Clear ();
			MyDatabase.mycommand2.CommandText = "SELECT * FROM TABELLE WHERE Tipo = 'PAG' AND Codice=@codice";
			MyDatabase.mycommand2.Parameters.AddWithValue ("@codice", scodice);
			SqliteDataReader rpag = MyDatabase.mycommand2.ExecuteReader ();
			if (rpag.Read ()) {
		
				// DBNull becomes an empty string instead of the text form of DBNull.
				sval = rpag ["DESCRIZIONE"] == DBNull.Value ? "" : rpag ["DESCRIZIONE"].ToString ();
			}
			rpag.Close ();
			MyDatabase.mycommand2.Parameters.Clear ();

			return sval;
		}

		/// <summary>
		/// Writes one quantity row: the type letter (V for sale, O for free-of-charge) at x=2 in
		/// the left strip, then the quantity with two decimals at x=posord, both on the current
		/// offset.
		/// </summary>
		private void Stamparigaquantita4bis (string QtaOrdine, int posord, string stipo)
		{
		
			if (stipo != "") {
				myFile.WriteLine ("TEXT 7 0 2 " + offset.ToString () + " " + stipo);
			}
			try {
				// A zero quantity prints nothing, and a value that does not parse is dropped by
				// the catch; for "3" the row shows 3 with two decimals in the current culture.
				if (Convert.ToDecimal (QtaOrdine) != 0)
					myFile.WriteLine ("TEXT 5 0 " + posord.ToString ().Trim () + " " + offset.ToString () + " " + (string.Format ("{0:f2}", Convert.ToDouble (QtaOrdine))));
			} catch {
			}
		}

		/// <summary>
		/// Writes one text in font 7 at x=ipos on the current row; write errors are swallowed so a
		/// failed field does not stop the document.
		/// </summary>
		private void stampavalore (int ipos, string stringa)
		{
		
			try {		
				myFile.WriteLine ("TEXT 7 0 " + ipos.ToString ().Trim () + " " + offset.ToString () + " " + stringa);
			} catch {
			}
		}

		/// <summary>
		/// Writes the lot and expiry text in font 7 at x=28, just right of the type strip, on the
		/// current row.
		/// </summary>
		private void Stampa_Lotto (int ipos, string stringa)
		{

			try {		
				myFile.WriteLine ("TEXT 7 0 28 " + offset.ToString () + " " + stringa);
			} catch {
			}
		}

		/// <summary>
		/// Writes the single-document footer as two blocks. The first, 225 dots high, is framed
		/// with lines and holds the VAT table and totals, printed only when stampacalce is set; the
		/// second holds delivery and signature boxes. It reads the VAT fields, TOTIMP, TOTIVA,
		/// INCASSATO, totqta and sDescrizionePagamento filled by Leggi_Documento_Stampa.
		/// </summary>
		private void Stampacalce4pol ( bool valorizzato, bool stampa)
		{



			try {
			
				// Rows of the totals block fall at 14, 41, 63, 85, 108, 148 and 178, all inside
				// the 225-dot block.
				offset = 14;
			
				myFile.WriteLine ("! 40 200 200 225 1");


				myFile.WriteLine ("LINE 0 5 750 5 2");

				myFile.WriteLine ("LINE 0 5 0 215 2");
				myFile.WriteLine ("LINE 750 5 750 215 2");
					

			
				// Vertical divider at x=420 from y=5 to y=135 separates the VAT table on the left
				// from the totals on the right; a second divider at x=250 splits the bottom box.
				myFile.WriteLine ("LINE 420 5 420 135 2");
				myFile.WriteLine ("LINE 250 135 250 215 2");
			
				// Horizontal rule across the right half at y=70.
				myFile.WriteLine ("LINE 420 70 750 70 2");
			
				myFile.WriteLine ("BOX 0 135 750 215 5");
				// Intermediate pages get an empty frame; the figures appear once the last detail
				// row has set stampacalce.
				if (stampacalce) {
				
					if (Stampa_IntestazioneCliente) {
						myFile.WriteLine ("TEXT 5 0 10 " + offset.ToString ().Trim () + "%iva          Imp.             Iva                ");
					}

					offset = offset + 27;
					if (perciva1 != "" && Stampa_IntestazioneCliente) {
						myFile.WriteLine ("TEXT 0 3 0 " + offset.ToString ().Trim () + "   " + perciva1 + "  " + (string.Format ("{0:f2}", Convert.ToDouble (imponibile1)).PadLeft (7, ' ')) + (string.Format ("{0:f2}", Convert.ToDouble (iva1)).PadLeft (7, ' ')));
					}
				
				
					// Quantity total printed whatever the document type, with no decimals and
					// padded to 5 characters, on the same row as the first VAT rate.
					myFile.WriteLine ("TEXT 0 3 10 " + (offset).ToString ().Trim () + "                              TOT.QTA   :" + (string.Format ("{0:f0}", (totqta)).PadLeft (5, ' ')));
				


					offset = offset + 22;



					if (perciva2.Trim () != "" && Stampa_IntestazioneCliente) {
						myFile.WriteLine ("TEXT 0 3 0 " + offset.ToString ().Trim () + "   " + perciva2.Trim () + "  " + ((string.Format ("{0:f2}", Convert.ToDouble (imponibile2)).PadLeft (7, ' '))) + (string.Format ("{0:f2}", Convert.ToDouble (iva2)).PadLeft (7, ' ')));
					}

					offset = offset + 22;
					if (perciva3.Trim () != "" && Stampa_IntestazioneCliente) {
						myFile.WriteLine ("TEXT 0 3 0 " + offset.ToString ().Trim () + "   " + perciva3.Trim () + "  " + (string.Format ("{0:f2}", Convert.ToDouble (imponibile3)).PadLeft (7, ' ')) + ((string.Format ("{0:f2}", iva3)).PadLeft (7, ' ')));

						myFile.WriteLine ("TEXT 0 3 10 " + (offset).ToString ().Trim () + "                           Tot. Imp. : " + ((string.Format ("{0:f2}", Convert.ToDouble (TOTIMP))).PadLeft (7, ' ')));
					}

					offset = offset + 23;

					if (Stampa_IntestazioneCliente) {
						myFile.WriteLine ("TEXT 0 3 10 " + (offset).ToString ().Trim () + "                           Tot. Iva : " + ((string.Format ("{0:f2}", TOTIVA)).PadLeft (7, ' ')));
					}
					offset = offset + 40;
					if (Stampa_IntestazioneCliente) {
						// Grand total is taxable plus VAT from the header, e.g. 100.00 + 22.00
						// prints 122.00.
						myFile.WriteLine ("TEXT 0 3 10 " + (offset).ToString ().Trim () + "                            TOTALE  :  " + ((string.Format ("{0:f2}", (TOTIMP + TOTIVA))).PadLeft (6, ' ')));
					
					}


					// The paid amount and the payment description are both written at y=178.
					offset = offset + (30);
					if (Stampa_IntestazioneCliente) {
						myFile.WriteLine ("TEXT 0 3 10 " + (offset).ToString ().Trim () + "                  DOCUM. PAGATO PER :  " + ((string.Format ("{0:f2}", INCASSATO)).PadLeft (6, ' ')));
					}

					if (Stampa_IntestazioneCliente) {
						myFile.WriteLine ("TEXT 5 0 10 " + (offset).ToString ().Trim () + " " + sDescrizionePagamento);
					}
				}

				myFile.WriteLine ("PRINT");

			
				// Second block, 240 dots high, for delivery text and signatures.
				myFile.WriteLine ("! 40 200 200 240 1");





				// Rows restart from 0: the delivery text at 0, then after 20 + 22 + 30 the
				// signature box from y=57 to y=132 and the captions at y=74.
				offset = 0;
				myFile.WriteLine ("TEXT 5 0 25 " + offset.ToString ().Trim () + " Consegna da dipendenza/Filiale di: ------- ");


				offset = offset + 20;

					

			
				offset = offset + 22;


				offset = offset + 30;
				// Box spans offset-15 to offset+60, i.e. 57 to 132 with offset 72.
				myFile.WriteLine ("BOX 0 " + Convert.ToString (offset - 15) + " 750 " + Convert.ToString (offset + 60) + " 2");

				offset = offset + 2;
			
				myFile.WriteLine ("TEXT 5 0 25 " + offset.ToString ().Trim () + "       Firma conducente                              Firma destinatario");

	
				offset = offset + 64;
			
				if (Stampa_IntestazioneCliente) {
					// The note line is placed at fixed y=150 and the rule at y=165, below the
					// signature box, regardless of offset.
					myFile.WriteLine ("TEXT 7 0 25 150 Contributo conai assolto              V=Vendita O=Omaggio");
				}
			
				myFile.WriteLine ("TEXT 0 3 0 165 -----------------------------------------------");
			
			} finally {
			
				myFile.WriteLine ("PRINT");
			
			}



		}

		/// <summary>
		/// Writes the header for stock, load and return lists: logo, title box with agent line,
		/// column headings chosen by giacenze and quale_stampa, and a 1150-dot body block left
		/// open. The field offset is not changed here; the caller sets the first row itself (0 on
		/// the first page, 30 after a break).
		/// </summary>
		private void StampaTestataXE ( bool valorizzato, int offset, bool giacenze, int quale_stampa)
		{

		

			int iPos = 0;


			iPos = 40;
		
			int iposq = 560;
			int iposum = 690;
			// Every header call counts a page, including those made at page breaks.
			pagina = pagina + 1;
			
			// The argument is overwritten; the header layout always starts at y=30.
			offset = 30;
			
			myFile.WriteLine ("! " + Convert.ToString (iPos) + " 200 200 150 1");
			myFile.WriteLine ("PCX 0 0 !<LOGO.PCX");
			myFile.WriteLine ("PRINT");
			

			myFile.WriteLine ("! " + Convert.ToString (iPos) + " 200 200 150 1");


			myFile.WriteLine ("BOX 0 " + Convert.ToString (offset - 10) + " 750 " + (105).ToString () + " 2");


			myFile.WriteLine ("TEXT 5 0 10 " + offset.ToString ().Trim () + " " + sintestazionedoc);
			offset = offset + 25;

			// The agent code comes from Codicegente and falls back to the terminal code when it is
			// empty.
			var codag = Cl_Applicazione.Codicegente;
			if (codag == "")
				codag = GestioneApplicazione.Cl_Applicazione.Codice_terminale;
			
			myFile.WriteLine ("TEXT 5 0 10 " + offset.ToString () + " Agente " + codag + " " + GestioneApplicazione.Cl_Applicazione.Nomeagente.Trim () + " Targa: 12345");

			offset = offset + 25;
			myFile.WriteLine ("TEXT 5 0 10 " + offset.ToString () + "         SISTEMA DI TENTATA VENDITA");

			offset = offset + 30;
			myFile.WriteLine ("BOX 0 " + offset.ToString () + " 750  " + Convert.ToString (offset + 40) + " 2");

			offset = offset + 10;

			myFile.WriteLine ("TEXT 5 0 5 " + offset.ToString () + " Articolo");
			// With giacenze set and a code other than 1004 or 1005 the headings are initial stock,
			// sold and final stock; codes 1004 and 1005 show only quantity and unit.
			if (giacenze) {
				
				if (quale_stampa == 1005 || quale_stampa == 1004 ) {
					myFile.WriteLine ("TEXT 5 0 " + iposq.ToString () + " " + offset.ToString () + " Q.ta.");
					myFile.WriteLine ("TEXT 5 0 695 " + offset.ToString () + " U.M.");
                }
                else
                {
					myFile.WriteLine ("TEXT 5 0 470 " + offset.ToString () + " Giac.In.");
					myFile.WriteLine ("TEXT 5 0 575 " + offset.ToString () + " Ven.");
					myFile.WriteLine ("TEXT 5 0 640 " + offset.ToString () + " Giac.Fin.");
				}
			} else {
				if (quale_stampa == 1005 || quale_stampa == 1004 ) {
					myFile.WriteLine ("TEXT 5 0 " + iposq.ToString () + " " + offset.ToString () + " Q.ta.");
					myFile.WriteLine ("TEXT 5 0 " + iposum.ToString ().Trim () + " " + offset.ToString () + " U.M.");
				} else {
					myFile.WriteLine ("TEXT 5 0  " + iposq.ToString () + " " + offset.ToString () + " Giac.");
					myFile.WriteLine ("TEXT 5 0 " + iposum.ToString ().Trim () + " " + offset.ToString () + " U.M.");
				}
			}
		
			// Closes the header block; the body block opened next stays open for the caller's
			// rows.
			myFile.WriteLine ("PRINT");
			
			offset = 40;

			// Body block 1150 dots high with a frame to y=1145, room for 46 rows of 24 dots after
			// the start offset.
			myFile.WriteLine ("! 40 200 200 1150 1");
			myFile.WriteLine ("BOX 0 0 750 " + (1145).ToString () + " 2");

			

		}

		/// <summary>
		/// Prints a stock or movement list to stampadoc.txt and returns the closed writer. Codes
		/// 1003, 1004, 1005, 1001 and 1006 print the stored document snumero from table stabella,
		/// titled Bolla XE, Carico, Reso a mag., Inventario and Reso Globale; any other code prints
		/// the current GIACENZETENTATA stock. Only code 1000 switches on the three-column layout
		/// with initial, sold and final quantities.
		/// </summary>
		public StreamWriter Leggi_Documento_Stampa_Giacenze (string snumero, string stabella, int quale_stampa)
		{

			int numeroriga=0;
			int contariga = 0;

			pagina = 1;

			totqta = 0;
			totimp = 0;
			stampacalce = false;


			offset = 0;
			string sqlterm = "";
			string sdesart;
			bool lconf = false;

			// stampaval is passed to the header and footer as giacenze and picks the three-column
			// layout in the row loop.
			bool stampaval = (quale_stampa == 1000);
			string des_conf = "";

			// The file is overwritten on each call and written as ASCII, so any non-ASCII
			// character such as an accented letter is written as '?'.
			myFile = new StreamWriter (Path.Combine (GestioneApplicazione.Cl_Applicazione.Path_Dcim, "stampadoc.txt"), false, Encoding.ASCII);
			totinizXE = 0;
			totvenXE = 0;

			MyDatabase.mycommand.Parameters.Clear ();

			// These codes print a stored document: one header row for the title, then its rows
			// from Righe_Ordini_LOTTI.
			if (quale_stampa == 1003 || quale_stampa == 1004 || quale_stampa == 1005 || quale_stampa == 1001 || quale_stampa == 1006) {



				// The table name is spliced into the SQL text since a SQLite parameter can stand
				// only for a value; the order number goes in as @numeroordine.
				MyDatabase.mycommand.CommandText = "SELECT * from " + stabella + "     where  numeroordine = @numeroordine";
				MyDatabase.mycommand.Parameters.AddWithValue ("@numeroordine", snumero);



				SqliteDataReader rtestate = MyDatabase.mycommand.ExecuteReader ();

				// Only the first matching header row is read; with no match sintestazionedoc keeps
				// the text left by the previous print.
				if (rtestate.Read ()) {
					if (quale_stampa == 1003) {

						sintestazionedoc = "Bolla XE Nr " + rtestate ["NumeroDocumento"].ToString ().Trim () + " / " + GestioneApplicazione.Cl_Applicazione.Codice_terminale + " del " + rtestate ["data_ordine"].ToString ();
					
					}else if (quale_stampa == 1004) {

						sintestazionedoc = "Carico Nr " + rtestate ["NumeroDocumento"].ToString ().Trim () + " / " + GestioneApplicazione.Cl_Applicazione.Codice_terminale + " del " + rtestate ["data_ordine"].ToString ();

					} else if (quale_stampa == 1005) {

						sintestazionedoc = "Reso a mag. Nr " + rtestate ["NumeroDocumento"].ToString ().Trim () + " / " + GestioneApplicazione.Cl_Applicazione.Codice_terminale + " del " + rtestate ["data_ordine"].ToString ();

					} else if (quale_stampa == 1001) {

						sintestazionedoc = "Inventario Nr " + rtestate ["NumeroDocumento"].ToString ().Trim () + " / " + GestioneApplicazione.Cl_Applicazione.Codice_terminale + " del " + rtestate ["data_ordine"].ToString ();
					
					} else if (quale_stampa == 1006) {

						sintestazionedoc = "Reso Globale Nr " + rtestate ["NumeroDocumento"].ToString ().Trim () + " / " + GestioneApplicazione.Cl_Applicazione.Codice_terminale + " del " + rtestate ["data_ordine"].ToString ();

					}
				}
				// The header reader is closed before the detail query runs on the same command.
				rtestate.Close ();
				// No Parameters.Clear between the two queries: the @numeroordine bound above is
				// still on mycommand and is reused by this detail query.
				MyDatabase.mycommand.CommandText = "SELECT    Righe_Ordini_LOTTI.*, Articoli.Codice,Articoli.Descrizione,Articoli.DesConf from  Righe_Ordini_LOTTI inner join Articoli on (Righe_Ordini_LOTTI.Codice_articolo_Ordine =Articoli.Codice)   where  numeroordine = @numeroordine";
			
			} else {
			
				// The stock query has no parameters and is ordered by product code; its title
				// carries the current time in the current culture format.
				MyDatabase.mycommand.CommandText = "SELECT GIACENZETENTATA.* , Articoli.Codice,Articoli.Descrizione,Articoli.DesConf  FROM GIACENZETENTATA  inner join Articoli on (GIACENZETENTATA.Codiceprodotto= Articoli.Codice) order by codiceprodotto";
		
				sintestazionedoc = "Stampa giacenze del " + DateTime.Now.ToString ();
			}


			// The header is drawn before the detail reader opens; field offset is still 0 from
			// above, so the first row prints at y=0.
			StampaTestataXE (lconf, 0, stampaval, quale_stampa);
			numeroriga = 0;
			totqta = 0;
			totimp = 0;



			// One row per article or lot line; each prints code and description, the quantity
			// columns, an optional lot line, and checks the page limit.
			SqliteDataReader rs = MyDatabase.mycommand.ExecuteReader ();
			while (rs.Read ()) {
				int icol1 = 530;
				contariga += 1;
				int iDescmax = 35;
				string sdes;
				if (rs ["Descrizione"] != DBNull.Value) {
					sdes = rs ["Descrizione"].ToString ();
				} else {
					sdes = "";
				}
				sdesart = sdes;
				
				des_conf = rs ["DESCONF"] == DBNull.Value ? "" : rs ["DESCONF"].ToString ();
				// Descriptions longer than 35 characters are cut to the first 35 so the text does
				// not run into the quantity columns at x=450 and beyond.
				if (sdesart.Length > iDescmax) {
					myFile.WriteLine ("TEXT 7 0 5 " + offset.ToString () + " " + rs ["Codice"].ToString ().Trim () + " " + sdesart.Substring (0, iDescmax));
				} else {
					myFile.WriteLine ("TEXT 7 0 5 " + offset.ToString () + " " + rs ["Codice"].ToString ().Trim () + " " + sdesart.ToString ().Trim ());
				}
				// Three-column layout for code 1000: initial quantity at x=450, sold at x=550,
				// final at x=640 and unit of measure at x=720.
				if (stampaval) {
					sqlterm = "inizqtauv1";
					if (quale_stampa == 1004 || quale_stampa == 1005) {
						sqlterm = "quantita_ordine";
					}
					// Quantity column for codes 1004 and 1005 in this layout; the unit goes 180
					// dots further right, at x=720.
					icol1 = 540;
					try {
						if (quale_stampa == 1004 || quale_stampa == 1005) {

							myFile.WriteLine ("TEXT 7 0 " + icol1.ToString ().Trim () + " " + offset.ToString () + " " + (string.Format ("{0:f2}", Convert.ToDouble (rs [sqlterm].ToString ().Trim ()))).PadLeft (7, ' '));
							totinizXE = totinizXE + Convert.ToDouble (rs [sqlterm].ToString ().Trim ());
						
						} else {

							myFile.WriteLine ("TEXT 7 0 450 " + offset.ToString () + " " + (string.Format ("{0:f2}", Convert.ToDouble (rs [sqlterm].ToString ().Trim ()))).PadLeft (7, ' '));
						}
							
                        
						totinizXE = totinizXE + Convert.ToDouble (rs [sqlterm].ToString ().Trim ());
						// The unit of measure is written after the quantity so a quantity that
						// fails to parse skips the unit as well, through the shared catch.
						icol1 = icol1 + 180;
						myFile.WriteLine ("TEXT 7 0 " + icol1.ToString ().Trim () + " " + offset.ToString () + " " + des_conf);
						
					} catch {
					}
				


					// Each column has its own try, so a bad value in one column leaves the others
					// printed.
					try {
					
						if (quale_stampa != 1004 && quale_stampa != 1005) {
							myFile.WriteLine ("TEXT 7 0 550 " + offset.ToString () + " " + (string.Format ("{0:f2}", Convert.ToDouble (rs ["vendutoqtauv1"].ToString ().Trim ()))).PadLeft (7, ' '));
						}
					} catch {
					}

					try {

						if (quale_stampa != 1004 && quale_stampa != 1005) {
							// Final stock is initial minus sold, e.g. inizqtauv1 10 and
							// vendutoqtauv1 4 print 6.00.
							myFile.WriteLine ("TEXT 7 0 640 " + offset.ToString () + " " + (string.Format ("{0:f2}", Convert.ToDouble (rs [sqlterm].ToString ().Trim ()) - Convert.ToDouble (rs ["vendutoqtauv1"].ToString ().Trim ()))).PadLeft (7, ' '));
						}
					} catch {
					}
					try {

						if (quale_stampa == 1003)
							totqta = totqta + Convert.ToDecimal (rs [sqlterm].ToString ().Trim ()) - Convert.ToDecimal (rs ["vendutouv1"].ToString ().Trim ());
						else
							totqta = totqta + Convert.ToDecimal (rs [sqlterm].ToString ().Trim ());
						totvenXE = totvenXE + Convert.ToDouble (rs [sqlterm].ToString ().Trim ());
					} catch {
					}
				} else {

					// Single-quantity layout: the column read depends on the source table,
					// quantita for the lot rows of code 1003, quantita_ordine for codes 1004 and
					// 1005, inizqtauv1 otherwise; it prints at x=530 with the unit at x=700.
					sqlterm = "inizqtauv1";
					if (quale_stampa == 1003) {
						sqlterm = "quantita";
					} else if (quale_stampa == 1004 || quale_stampa == 1005) {
						sqlterm = "quantita_ordine";
					}
					// A quantity that does not parse leaves its column blank and the row
					// continues.
					try {
						myFile.WriteLine ("TEXT 7 0 " + icol1.ToString ().Trim () + " " + offset.ToString () + " " + (string.Format ("{0:f2}", Convert.ToDouble (rs [sqlterm].ToString ().Trim ()))).PadLeft (7, ' '));
					} catch {
					}
					myFile.WriteLine ("TEXT 7 0 700 " + offset.ToString () + " " + des_conf);


					try {
						// totinizXE follows totqta here so the footer shows the same running sum
						// for both.
						totqta = totqta + Convert.ToDecimal (rs [sqlterm].ToString ().Trim ());
						totinizXE = (double)totqta;

					} catch {
					}
				}
				try {
					// A row with a lot gets an extra line below it with the lot and its expiry as
					// dd/MM/yyyy; any exception while reading Lotto or parsing scadenza drops the
					// rest of the lot line.
					if (rs ["Lotto"].ToString ().Trim () != "") {
					
						offset = offset + 24;
						numeroriga = numeroriga + 1;
						// The lot line counts as a page row, so a page can break between an
						// article and its lot.
						if (numeroriga > 45) {
							myFile.WriteLine ("PRINT");
							StampacalceXE (lconf, false, stampaval, quale_stampa);
							StampaTestataXE (lconf, 0, stampaval, quale_stampa);
							offset = 30;
							numeroriga = 0;
						}
						myFile.WriteLine ("TEXT 7 0 5 " + offset.ToString () + "Lotto: " + rs ["Lotto"].ToString ().Trim () + "  Scadenza: " + Convert.ToDateTime (rs ["scadenza"].ToString ().Trim ()).ToString ("dd/MM/yyyy"));
					}
				} catch {
				}
				// Each article row takes 24 dots; starting at 0 the 46th advance reaches 1104,
				// still under the 1145 frame, and triggers the break before anything is written
				// there.
				offset = offset + 24;
				numeroriga = numeroriga + 1;
				if (numeroriga > 45) {
					myFile.WriteLine ("PRINT");
					StampacalceXE (lconf, false, stampaval, quale_stampa);
					StampaTestataXE (lconf, 0, stampaval, quale_stampa);
					offset = 30;
					numeroriga = 0;
				}
				
			}
			rs.Close ();
			MyDatabase.mycommand.Parameters.Clear ();



			// Closes the last body block and writes the footer, then closes the file; errors here
			// are swallowed so the writer is still returned.
			try {
				myFile.WriteLine ("PRINT");
				StampacalceXE (lconf, false, stampaval, quale_stampa);
				if (myFile != null) {
					myFile.Close ();
				}
			} catch {
			}


			// The returned writer is already closed; the printable commands are in stampadoc.txt.
			return myFile;
		}

		/// <summary>
		/// Writes the stock-list footer block: a rule, a frame from y=10 to y=100, an optional
		/// totals row and the signature line. The totals row needs stampa, and every call in this
		/// class passes false, so what prints is the signature line with the quantity total.
		/// </summary>
		private void StampacalceXE (bool valorizzato, bool stampa, bool giacenze, int Quale_Stampa)
		{

		
			// Totals row at 20 + 26 - 5 = 41; the signature line lands at 41 + 26 + 8 + 30 = 105.
			offset = 20;

			myFile.WriteLine ("! 40 200 200 200 1");
		

			myFile.WriteLine ("LINE 0 5 750 5 2");

			myFile.WriteLine ("BOX 0 10 750 100 2");

	

			offset = offset + 26;

			offset = offset - 5;

			// Code 1005 prints only the returned quantity; other codes print initial, sold and
			// final totals.
			if (stampa) {
				if (Quale_Stampa == 1005) {
					myFile.WriteLine ("TEXT 5 0 11 " + offset.ToString ().Trim () + "                                             Totale reso. :   " + (string.Format ("{0:f2}", (totqta))));
				} else {

					myFile.WriteLine ("TEXT 5 0 11 " + offset.ToString ().Trim () + "           Giac. iniz: " + (string.Format ("{0:f2}", (totinizXE))) + "    Venduto: " + (string.Format ("{0:f2}", (totvenXE))) + "    Totale giac. :   " + (string.Format ("{0:f2}", (totqta))));
                }
			}
		

			offset = offset + 26;

			offset = offset + 8;
			offset = offset + 30;
			// The quantity total is printed next to the driver's signature on every page, so
			// intermediate pages show the running sum so far.
			myFile.WriteLine ("TEXT 5 0 25 " + offset.ToString ().Trim () + "  Firma conducente                              Totale giac. :   " + (string.Format ("{0:f2}", (totqta))));
			myFile.WriteLine ("TEXT 0 3 10 140 ---------------------------------------------");
			offset = offset + 24;
			myFile.WriteLine ("PRINT");
			

		}
    

		/// <summary>
		/// Writes the end-of-round header to the writer passed in: logo, title box, agent line,
		/// per-type document counts (first page only), section title and column headings, then
		/// opens a 680-dot body block. Its offset parameter is a copy, so the caller's field is not
		/// moved; Stampa_Fine_Giro sets offset to 30 after each page break.
		/// </summary>
		private void StampaTestataFine ( bool valorizzato, int offset, DateTime dal, DateTime al, bool stampaciclo, StreamWriter myFile)
		{



			// Stampa_Fine_Giro sets pagina to 0 before its first header, so the first page counts
			// as 1 and gets the counters.
			pagina = pagina + 1;
			offset = 50;

			myFile.WriteLine ("! 40 200 200 150 1");

			myFile.WriteLine ("PCX 0 0 !<LOGO.PCX");
			myFile.WriteLine ("PRINT");
			myFile.WriteLine ("! 40 200 200 440 1");

			myFile.WriteLine ("BOX 0 " + Convert.ToString (offset - 10) + " 750 " + Convert.ToString (135) + " 2");
			// Title: sales-cycle end when stampaciclo, a day summary or open-item collections
			// title when VELLAVIA is set (chosen by valorizzato), otherwise the round-end title.
			if (stampaciclo)
				myFile.WriteLine ("TEXT 5 0 10 " + offset.ToString ().Trim () + " FINE CICLO VENDITA");
			else if (GestioneApplicazione.Cl_Applicazione.VELLAVIA) {
				if (!valorizzato) {
					myFile.WriteLine ("TEXT 5 0 10 " + offset.ToString ().Trim () + " Incassi su sospesi precedenti " + dal.ToString ("dd/MM/yyyy HH:mm:ss"));

				} else {

					myFile.WriteLine ("TEXT 5 0 10 " + offset.ToString ().Trim () + " Riepilogo di fine giornata del " + dal.ToString ("dd/MM/yyyy HH:mm:ss"));
				}

			} else {
				myFile.WriteLine ("TEXT 5 0 10 " + offset.ToString ().Trim () + " FINE GIRO");
			}
			offset = offset + 30;
			// The agent code is the terminal code unless TALBELIO or Watt_Desktop is set, which
			// use Codicegente instead.
			var codag = GestioneApplicazione.Cl_Applicazione.Codice_terminale.Trim ();
			if (GestioneApplicazione.Cl_Applicazione.TALBELIO || GestioneApplicazione.Cl_Applicazione.Watt_Desktop) {
				codag = GestioneApplicazione.Cl_Applicazione.Codicegente;
			}

			myFile.WriteLine ("TEXT 5 0 10 " + offset.ToString () + " Agente " + codag + " " + GestioneApplicazione.Cl_Applicazione.Nomeagente + " TARGA: " + GestioneApplicazione.Cl_Applicazione.Obj_vendita.Targa);

			offset = offset + 33;
		
			if (GestioneApplicazione.Cl_Applicazione.VELLAVIA) {
				myFile.WriteLine ("TEXT 5 0 10 " + offset.ToString () + "         SISTEMA DI TENTATA VENDITA");
			} else {
				myFile.WriteLine ("TEXT 5 0 10 " + offset.ToString () + " RIEPILOGO VENDITE  DEL " + dal.ToString ("dd/MM/yyyy HH:mm"));
			}

			offset = offset + 38;
			// Starting at 50, the title, agent and system lines bring offset to 151, so this box
			// spans y=154 to y=401 and holds the counters.
			myFile.WriteLine ("BOX 0 " + Convert.ToString (offset + 3) + " 750 " + Convert.ToString (offset + 250) + " 5");

			// Counters at y=211, 241, 271, 301 and 331, each padded to 3 characters, then the
			// section title at y=361.
			offset = offset + 60;
		
			if (pagina == 1)
				myFile.WriteLine ("TEXT 0 3 10 " + offset.ToString ().Trim () + " FATTURE     : " + (string.Format ("{0:f0}", (nfatture)).PadLeft (3, ' ')) + " Annullate : " + (string.Format ("{0:f0}", (fattureannullate)).PadLeft (3, ' ')));
			offset = offset + 30;
			if (pagina == 1)
				myFile.WriteLine ("TEXT 0 3 10 " + offset.ToString ().Trim () + " DDT         : " + (string.Format ("{0:f0}", nddt)).PadLeft (3, ' ') + " Annullati : " + (string.Format ("{0:f0}", ddtannullati)).PadLeft (3, ' '));
			offset = offset + 30;
			if (pagina == 1)
				myFile.WriteLine ("TEXT 0 3 10 " + offset.ToString ().Trim () + " SCONTRINI : " + (string.Format ("{0:f0}", nscontrini)).PadLeft (3, ' ') + " Annullati : " + (string.Format ("{0:f0}", nscontriniannullati)).PadLeft (3, ' '));
			offset = offset + 30;
			if (pagina == 1)
				myFile.WriteLine ("TEXT 0 3 10 " + offset.ToString ().Trim () + " ORDINI      : " + (string.Format ("{0:f0}", nordini)).PadLeft (3, ' '));
			offset = offset + 30;
			if (pagina == 1)
				myFile.WriteLine ("TEXT 0 3 10 " + offset.ToString ().Trim () + " RESI        : " + (string.Format ("{0:f0}", nresi)).PadLeft (3, ' '));
			offset = offset + 30;
			// valorizzato true titles the document list; false titles the collections list, with
			// wording chosen by company settings.
			if (valorizzato) {
				myFile.WriteLine ("TEXT 0 3 10 " + offset.ToString ().Trim () + "    RIEPILOGO DOCUMENTI EMESSI:");
			} else {
				myFile.WriteLine ("TEXT 0 3 10 " + offset.ToString ().Trim () + "        " + (GestioneApplicazione.Cl_Applicazione.Societa.ToUpper ().IndexOf ("ROSSI ANNA") >= 0 || GestioneApplicazione.Cl_Applicazione.REGGIANA || GestioneApplicazione.Cl_Applicazione.Watt_Desktop ? "RIEPILOGO INCASSI SU SOSPESI" : "RIEPILOGO INCASSI:"));
			}
			// Column headings use an absolute position: a box from y=400 to y=440 and text at
			// y=410, inside the 440-dot block.
			offset = 400;
			myFile.WriteLine ("BOX 0 " + offset.ToString () + " 750  " + Convert.ToString (offset + 40) + " 2");

			offset = offset + 10;
			// Without InterfacciaM2 the headings are customer, document, date, amount and
			// collection; with it the date column is dropped and the others move right.
			if (!GestioneApplicazione.Cl_Applicazione.InterfacciaM2) {
				myFile.WriteLine ("TEXT 5 0 5 " + offset.ToString () + "Cliente");
				myFile.WriteLine ("TEXT 5 0 105 " + offset.ToString () + " Doc");
				myFile.WriteLine ("TEXT 5 0 250 " + offset.ToString () + "  Data");
				myFile.WriteLine ("TEXT 5 0 355 " + offset.ToString () + "    Importo");
				myFile.WriteLine ("TEXT 5 0 530 " + offset.ToString () + "   Incasso");
			} else {
				myFile.WriteLine ("TEXT 5 0 5 " + offset.ToString () + "Doc ");
				myFile.WriteLine ("TEXT 5 0 105 " + offset.ToString () + " Cliente");
				myFile.WriteLine ("TEXT 5 0 455 " + offset.ToString () + "    Importo");
				myFile.WriteLine ("TEXT 5 0 600 " + offset.ToString () + "   Incasso");
			}
		
			myFile.WriteLine ("PRINT");
		
			// Body block 680 dots high with its frame to y=675; the local offset value written
			// just before is not seen by the caller.
			offset = 35;
			myFile.WriteLine ("! 40 200 200 680 1");
			myFile.WriteLine ("BOX 0 0 750 " + (675).ToString () + " 2");

		}
    
		/// <summary>
		/// Shortens a document reference for the collections list: when it contains FATA (any case)
		/// and is longer than 9 characters, everything from index 9 on is kept and printed as F
		/// &lt;rest&gt;/&lt;terminal&gt;. For example FATA\001\42 with terminal 001 becomes F
		/// 42/001; other references are returned as they are.
		/// </summary>
		string f_printNdoc(string snum)
		{
			string snum2 = snum;
			// The length test guards Substring(9) against short strings; it measures the trimmed
			// text while Substring works on the untrimmed one.
			if (snum.ToUpper().IndexOf("FATA") >= 0 && snum.Trim().Length>9 )
			{

				snum2= snum.Substring(9, snum.Length-9);
				snum2 = "F " + snum2 + "/" + GestioneApplicazione.Cl_Applicazione.Codice_terminale;
			}
			
			return snum2;
		}

		/// <summary>
		/// Builds the end-of-round report and returns the closed writer. A counting pass fills the
		/// per-type counters, probes for collections and sets containcassi; a listing pass prints
		/// each document with running totals and page breaks; when containcassi is above zero a
		/// third pass lists collections per customer from partite and partitesto. The final footer
		/// prints the totals. myFile3 is set to null near the start, so the caller's reference
		/// comes back null.
		/// </summary>
		public  StreamWriter Stampa_Fine_Giro (bool ciclo_vendita, ref StreamWriter myFile3, DateTime data_FineGiro, DateTime data_finegiroAl, bool riepilogo )
		{
			List<string> lisFatturaElettronica = new List<string>();
			List<SIAPREDET> listip = null;
			string sdes;
			bool Uscita = false;
			int iPos = 150,iCli=200,iDoc=300,iSosp=415;
			TotincaC = 0;
			TotincaA = 0;
			TotincaT = 0;
			perc1 = 0;
			perc2 = 0;
			perc3 = 0;
			imp1 = 0;
			imp2 = 0;
			imp3 = 0;


			iPos = 180;
			iCli = 290;
			iDoc = 400;
			iSosp = 533;

			int containcassi = 0;
			int irowCount = 0;


			TotDoc = 0;
			int iline, nrow;
			bool primo,aperta=false;

			// Totals are reset per call; TotincaC, TotincaA and TotincaT are reset just above.
			totimprif = 0; totivarif = 0;

			try
			{
				Stampato = false;
				nfatture = 0;
				nddt = 0;
				nordini = 0;
				nresi = 0;
				fattureannullate = 0;
				ddtannullati = 0;
				nincassi = 0;
				Totscontipromo = 0;
	
				
				// The report overwrites stampadoc.txt like the other prints.
				myFile = new StreamWriter (Path.Combine (GestioneApplicazione.Cl_Applicazione.Path_Dcim, "stampadoc.txt"), false, Encoding.ASCII);
				
				
				// The caller's writer reference is dropped here and the final close on it runs
				// only when it is non-null.
				myFile3 = null;

				// Lines end with CR LF whatever the platform default.
				myFile.NewLine = "\r\n";
				
				Uscita = false;

				
				// Default range is today to today plus 5 days; the queries compare registration
				// times against these bounds.
				DateTime dal = DateTime.Today;
				DateTime al = DateTime.Today.AddDays(5);
				// For a summary the end date gets one extra day so the whole last day passes the <
				// test: an end of day D becomes D+1 at 00:00.
				if (riepilogo) {
					dal = Convert.ToDateTime(data_FineGiro);
					al = Convert.ToDateTime(data_finegiroAl).AddDays(1);
				}
				// For a sales-cycle end the start is the stored data_ciclo_fine, otherwise
				// (outside summaries) data_fine; a null gives DateTime.MinValue, which includes
				// everything, and a value that does not parse leaves today.
				if (ciclo_vendita) {
					MyDatabase.mycommand.CommandText = "SELECT data_ciclo_fine from terminaltentata";
					SqliteDataReader rd1 = MyDatabase.mycommand.ExecuteReader ();
					if (rd1.Read ()) {
					    try
                        {
							dal = rd1["data_ciclo_fine"] == DBNull.Value ? DateTime.MinValue : Convert.ToDateTime(rd1["data_ciclo_fine"].ToString());
						} catch {
					
					    }	
                    }
					rd1.Close ();
				} else if (!riepilogo) {
					MyDatabase.mycommand.CommandText = "SELECT data_fine from terminaltentata";
					SqliteDataReader rd1 = MyDatabase.mycommand.ExecuteReader ();
					if (rd1.Read ()) {
						try {
							dal = rd1 ["data_fine"] == DBNull.Value ? DateTime.MinValue : Convert.ToDateTime (rd1 ["data_fine"].ToString ());
						} catch {
					
						}
					
					}
					rd1.Close ();
				}

				string sqlterm = "";


				// With InterfacciaM2 and without Watt_Desktop the live TESTATA_ORDINE rows have
				// only an upper bound, so earlier unsent documents are counted too; the stored
				// table is still bounded on both sides.
				if (GestioneApplicazione.Cl_Applicazione.InterfacciaM2 && !Cl_Applicazione.Watt_Desktop) {
				
					// Bounds are formatted as yyyy-MM-dd HH:mm and compared as text with
					// datetime(), which returns yyyy-MM-dd HH:MM:SS; the shared
					// year-month-day-hour order keeps the text comparison in date order.
					MyDatabase.mycommand.CommandText = "SELECT  * FROM TESTATA_ORDINE WHERE (TIPODOCUMENTO = 'F'  OR  TIPODOCUMENTO = 'E' OR  TIPODOCUMENTO = 'D' OR TIPODOCUMENTO = 'V' OR TIPODOCUMENTO='' OR TIPODOCUMENTO='S' OR TIPODOCUMENTO='N' OR TIPODOCUMENTO='R' OR TIPODOCUMENTO='O') AND datetime(DATA_REGISTRAZIONE)  < '" + al.ToString("yyyy-MM-dd HH:mm") + "'  UNION SELECT  * FROM TESTATA_ORDINE_STO WHERE ((TIPODOCUMENTO = 'F' OR TIPODOCUMENTO = 'E'   OR  TIPODOCUMENTO = 'D' OR TIPODOCUMENTO = 'V' OR TIPODOCUMENTO='' OR TIPODOCUMENTO='O' OR TIPODOCUMENTO='N' OR TIPODOCUMENTO='R') AND datetime(DATA_REGISTRAZIONE) <  '" + al.AddDays(1).ToString("yyyy-MM-dd HH:mm") + "'  AND datetime(DATA_REGISTRAZIONE) >= '" + dal.ToString("yyyy-MM-dd HH:mm") + "')   " + sqlterm;
				} else {
					MyDatabase.mycommand.CommandText = "SELECT  * FROM TESTATA_ORDINE WHERE (TIPODOCUMENTO = 'F'  OR  TIPODOCUMENTO = 'E' OR  TIPODOCUMENTO = 'D' OR TIPODOCUMENTO = 'V' OR TIPODOCUMENTO='' OR TIPODOCUMENTO='S' OR TIPODOCUMENTO='N' OR TIPODOCUMENTO='R'OR TIPODOCUMENTO='O') AND datetime(DATA_REGISTRAZIONE)  < '" + al.ToString("yyyy-MM-dd HH:mm") + "'  AND datetime(DATA_REGISTRAZIONE) >= '" + dal.ToString("yyyy-MM-dd HH:mm") + "' UNION SELECT  * FROM TESTATA_ORDINE_STO WHERE ((TIPODOCUMENTO = 'F' OR TIPODOCUMENTO = 'E'   OR  TIPODOCUMENTO = 'D' OR TIPODOCUMENTO = 'V' OR TIPODOCUMENTO='' OR TIPODOCUMENTO='O' OR TIPODOCUMENTO='N' OR TIPODOCUMENTO='R') AND datetime(DATA_REGISTRAZIONE) <  '" + al.ToString("yyyy-MM-dd HH:mm") + "'  AND datetime(DATA_REGISTRAZIONE) >= '" + dal.ToString("yyyy-MM-dd HH:mm") + "')   " + sqlterm;

				}
				SqliteDataReader r = MyDatabase.mycommand.ExecuteReader ();

				// Counting pass: each header row bumps one per-type counter; an exception on a row
				// skips only that row.
				while (r.Read ()) {

					try {


						
						//  Doc emessi su carta sono : DDT(D)/Fatture(F)/Fatture differite(E)/Scontrini (S)/Note di accredito (N)
						if (r ["TipoDocumento"].ToString () == "F"  || r ["TipoDocumento"].ToString () == "E") {

							// Both F and E count as invoices; a cancelled one is counted twice, in
							// nfatture and in fattureannullate.
							nfatture += 1;
							if (r["Annullato"].ToString() == "S")
							{
								fattureannullate += 1;
								// Under one specific Societa setting a cancelled invoice is also
								// passed to Obj_vendita.Annulla_Documento2, so this pass calls
								// into Obj_vendita as well as counting.
								if (Cl_Applicazione.Societa.ToUpper().IndexOf("RUGIADA") >= 0 && (r["TipoDocumento"].ToString() == "D" || r["TipoDocumento"].ToString() == "F") && r["TipoDocumento"].ToString() == "F")
								{
									Cl_Applicazione.Obj_vendita.Annulla_Documento2(r["Numeroordine"].ToString().Trim(), r["TipoDocumento"].ToString());
								}
							}

						} else if (r ["TipoDocumento"].ToString () == "D" || r ["TipoDocumento"].ToString () == "V") {

							nddt += 1;
							if (r["Annullato"].ToString() == "S")
							{
								ddtannullati += 1;
								if (Cl_Applicazione.Societa.ToUpper().IndexOf("RUGIADA") >= 0 && (r["TipoDocumento"].ToString() == "D" || r["TipoDocumento"].ToString() == "F") && r["TipoDocumento"].ToString() == "D")
								{
									Cl_Applicazione.Obj_vendita.Annulla_Documento2(r["Numeroordine"].ToString().Trim(), r["TipoDocumento"].ToString());
								}
							}

						} else if (r ["TipoDocumento"].ToString () == "S") {

							nscontrini += 1;
							if (r["Annullato"].ToString() == "S")
								nscontriniannullati += 1;

						} else if (r ["TipoDocumento"].ToString () == "N" || r ["TipoDocumento"].ToString () == "R" && !GestioneApplicazione.Cl_Applicazione.InterfacciaM2) {

							nresi += 1;

						} else if (r ["TipoDocumento"].ToString () == "O" || r ["TipoDocumento"].ToString () == "") {

							nordini += 1;
						}
						if (r ["TipoDocumento"].ToString () == "F") {
							lisFatturaElettronica.Add("FATA\\"+GestioneApplicazione.Cl_Applicazione.Codice_terminale+"\\"+r["Numerodocumento"].ToString().Trim());
						} else if (r ["TipoDocumento"].ToString () == "E") {
							lisFatturaElettronica.Add("FATDIF\\"+GestioneApplicazione.Cl_Applicazione.Codice_terminale+"\\"+r["Numerodocumento"].ToString().Trim());
						}
						// A non-cancelled document with a non-zero incassato counts as a
						// collection and adds its amount to TotDoc, e.g. two documents collected
						// for 50 and 30 give nincassi 2 and TotDoc 80.
						if (r ["Incassato"] != DBNull.Value && Convert.ToDouble(r ["Incassato"].ToString()) != 0 && r ["Annullato"].ToString () != "S") {
							nincassi = nincassi + 1; TotDoc += Convert.ToDouble (r ["Incassato"].ToString ());

						}
					} catch {

					}
				}
				r.Close ();
				if (GestioneApplicazione.Cl_Applicazione.InterfacciaM2 && !Cl_Applicazione.Watt_Desktop) {
					MyDatabase.mycommand.CommandText = "SELECT * from partite where  (totaleincasso <> 0 OR incasso1 <>0 or incasso2 <>0 or incasso3 <>0 ) and    datetime(dataincasso1) <  '" + al.AddDays(1).ToString("yyyy-MM-dd HH:mm") + "'   ";
				} else {
					MyDatabase.mycommand.CommandText = "SELECT * from partite where   (totaleincasso <> 0 OR incasso1 <>0 or incasso2 <>0 or incasso3 <>0 ) and  ( ( datetime(dataincasso1) <  '" + al.AddDays(1).ToString("yyyy-MM-dd HH:mm") + "'  AND    datetime(dataincasso1) >= '" + dal.ToString("yyyy-MM-dd HH:mm") + "' ) OR (datetime(dataincasso2) <  '" + al.AddDays(1).ToString("yyyy-MM-dd HH:mm") + "'  AND    datetime(dataincasso2) >= '" + dal.ToString("yyyy-MM-dd HH:mm") + "' ) OR (datetime(dataincasso3) <  '" + al.AddDays(1).ToString("yyyy-MM-dd HH:mm") + "'  AND    datetime(dataincasso3) >= '" + dal.ToString("yyyy-MM-dd HH:mm") + "' )  ) ";

				}

				// Each probe reads one row and only tests whether any exists; containcassi goes up
				// by 1 for partite and partitesto and by 4 for the other probes. Only whether it
				// ends above zero changes the output: above zero the collections section is
				// printed.
				SqliteDataReader rs2 = MyDatabase.mycommand.ExecuteReader ();

				if (rs2.Read ()) {
					containcassi += 1;

				}

				rs2.Close ();

				// Stored collections use al without the extra day, unlike the live partite probe
				// above.
				MyDatabase.mycommand.CommandText = "SELECT * from partitesto where   (totaleincasso <> 0 OR incasso1 <>0 or incasso2 <>0 or incasso3 <>0 ) and  ( ( datetime(dataincasso1) <  '" + al.ToString("yyyy-MM-dd HH:mm") + "'  AND    datetime(dataincasso1) >= '" + dal.ToString("yyyy-MM-dd HH:mm") + "' ) OR (datetime(dataincasso2) <  '" + al.ToString("yyyy-MM-dd HH:mm") + "'  AND    datetime(dataincasso2) >= '" + dal.ToString("yyyy-MM-dd HH:mm") + "' ) OR (datetime(dataincasso3) <  '" + al.ToString("yyyy-MM-dd HH:mm") + "'  AND    datetime(dataincasso3) >= '" + dal.ToString("yyyy-MM-dd HH:mm") + "' )  ) ";
				SqliteDataReader rs3 = MyDatabase.mycommand.ExecuteReader ();

				if (rs3.Read ()) {
					containcassi += 1;

				}


				rs3.Close ();
				if (GestioneApplicazione.Cl_Applicazione.InterfacciaM2 && !Cl_Applicazione.Watt_Desktop) {
                    // With InterfacciaM2, returns (type R) from two fixed customer codes count as
                    // collections and are listed later in the collections section.
                    MyDatabase.mycommand.CommandText = " SELECT * from testata_ordine where  ((tipodocumento = 'R'  AND (Codice_cliente='90100042' OR codice_cliente='90101380')   )    ) AND  datetime(DATA_REGISTRAZIONE) < '" + al.AddDays(1).ToString("yyyy-MM-dd HH:mm") + "'   UNION  SELECT * from testata_ordine_Sto where  ( ( tipodocumento = 'R'  AND (Codice_cliente='90100042' OR codice_cliente='90101380') ) )  AND  datetime(DATA_REGISTRAZIONE) <  '" + al.AddDays(1).ToString("yyyy-MM-dd HH:mm") + "'     AND datetime(DATA_REGISTRAZIONE) >= '" + dal.ToString("yyyy-MM-dd HH:mm") + "'    " + sqlterm;
					SqliteDataReader rword = MyDatabase.mycommand.ExecuteReader();
					if (rword.Read ()) {
						containcassi += 4;
					}
				
					rword.Close();

				}

				// Under certain Societa settings a per-customer grouping of collections is also
				// probed; any group adds 4.
				if (Cl_Applicazione.Societa.ToUpper().IndexOf("RUGIADA") >= 0 || Cl_Applicazione.Societa.ToUpper().IndexOf("ROSSI") >= 0){
					MyDatabase.mycommand.CommandText = "SELECT  cliente,count(*)  from partite where   (totaleincasso <> 0 OR incasso1 <>0 or incasso2 <>0 or incasso3 <>0 ) and  ( ( datetime(dataincasso1) <  '" + al.ToString("yyyy-MM-dd HH:mm") + "'  AND    datetime(dataincasso1) >= '" + dal.ToString("yyyy-MM-dd HH:mm") + "' ) OR (datetime(dataincasso2) <  '" + al.ToString("yyyy-MM-dd HH:mm") + "'  AND    datetime(dataincasso2) >= '" + dal.ToString("yyyy-MM-dd HH:mm") + "' ) OR (datetime(dataincasso3) <  '" + al.ToString("yyyy-MM-dd HH:mm") + "'  AND    datetime(dataincasso3) >= '" + dal.ToString("yyyy-MM-dd HH:mm") + "' )  )  group by cliente";
					SqliteDataReader rsinc = MyDatabase.mycommand.ExecuteReader();
					if (rsinc.Read())
					{
						containcassi = containcassi + 4;

					}
					rsinc.Close();

					MyDatabase.mycommand.CommandText = "SELECT  cliente,count(*) from partitesto   where   (totaleincasso <> 0 OR incasso1 <>0 or incasso2 <>0 or incasso3 <>0 ) and  ( ( datetime(dataincasso1) <  '" + al.ToString("yyyy-MM-dd HH:mm") + "'  AND    datetime(dataincasso1) >= '" + dal.ToString("yyyy-MM-dd HH:mm") + "' ) OR (datetime(dataincasso2) <  '" + al.ToString("yyyy-MM-dd HH:mm") + "'  AND    datetime(dataincasso2) >= '" + dal.ToString("yyyy-MM-dd HH:mm") + "' ) OR (datetime(dataincasso3) <  '" + al.ToString("yyyy-MM-dd HH:mm") + "'  AND    datetime(dataincasso3) >= '" + dal.ToString("yyyy-MM-dd HH:mm") + "' )  )  group by cliente";
					SqliteDataReader rsinc2 = MyDatabase.mycommand.ExecuteReader();
					if (rsinc2.Read())
					{
						containcassi = containcassi + 4;

					}
					rsinc2.Close();

				}

				// Ordering by TIPODOCUMENTO (for certain settings and Watt_Desktop) keeps each
				// document type contiguous, so the type heading printed at each type change
				// appears once per type instead of at every interleaving.
				sqlterm = " order by  numeroordine";
				
				if (GestioneApplicazione.Cl_Applicazione.Societa.ToUpper().IndexOf ("MELRALIX") >= 0 || GestioneApplicazione.Cl_Applicazione.Watt_Desktop) {
					sqlterm = " order by TIPODOCUMENTO , numeroordine";

				}
				if (GestioneApplicazione.Cl_Applicazione.InterfacciaM2 && !Cl_Applicazione.Watt_Desktop) {
					MyDatabase.mycommand.CommandText = " SELECT * from testata_ordine where  ((tipodocumento = 'D') or (tipodocumento =  'F') OR (tipodocumento = 'S')  OR (tipodocumento =  'E') or (tipodocumento= 'V') or (tipodocumento= 'N') )  AND datetime(DATA_REGISTRAZIONE) <  '" + al.ToString("yyyy-MM-dd HH:mm") + "'    UNION  SELECT * from testata_ordine_Sto where  ( ( tipodocumento = 'D' or  tipodocumento =  'S' or  tipodocumento =  'E'  or  tipodocumento =  'F'  or  tipodocumento= 'V'  or  tipodocumento= 'N')   AND datetime(DATA_REGISTRAZIONE) <  '" + al.ToString("yyyy-MM-dd HH:mm") + "' AND datetime(DATA_REGISTRAZIONE) >= '" + dal.ToString("yyyy-MM-dd HH:mm") + "' )  " + sqlterm;
				} else {
					MyDatabase.mycommand.CommandText = " SELECT * from testata_ordine where  ((tipodocumento = 'D') or (tipodocumento =  'F')OR (tipodocumento =  'E') or (tipodocumento= 'V') or (tipodocumento= 'N') or (tipodocumento= 'S')or (tipodocumento= 'O'))  AND datetime(DATA_REGISTRAZIONE) <  '" + al.ToString("yyyy-MM-dd HH:mm") + "' AND datetime(DATA_REGISTRAZIONE) >= '" + dal.ToString("yyyy-MM-dd HH:mm") + "'   UNION  SELECT * from testata_ordine_Sto where  ( ( tipodocumento = 'D' or  tipodocumento =  'E'  or  tipodocumento =  'F'  or  tipodocumento= 'V'   or  tipodocumento= 'O'  or  tipodocumento= 'V'  or  tipodocumento= 'N')   AND datetime(DATA_REGISTRAZIONE) <  '" + al.ToString("yyyy-MM-dd HH:mm") + "' AND datetime(DATA_REGISTRAZIONE) >= '" + dal.ToString("yyyy-MM-dd HH:mm") + "' )  " + sqlterm;

				}


				// Probe only: at most one row is read and the reader is closed straight away.
				SqliteDataReader rs = MyDatabase.mycommand.ExecuteReader ();

				pagina = 0;
				nrow = 0;
				stampacalce = false;
				iline = 0;
				Totsco = 0;
				Totimp = 0;
				Totsosp = 0;
				Totiva = 0;
				Totinc = 0;
				Totinca = 0;

				if (rs.Read ()) {

					Uscita = true;

					irowCount = irowCount + 1;
				}
				rs.Close ();
				var sparam2 = "";

				// Loads SIAPREDET rows whose LISTINO falls in the range; the listing compares each
				// document's collected amount with the Prezzo of the entry whose ID matches its
				// NumeroOrdine. A Prezzo that does not parse throws to the outer catch and ends
				// the report early.
				MyDatabase.mycommand.CommandText = " select * from SIAPREDET where LISTINO  < '" + al.ToString("yyyy-MM-dd HH:mm") + "'     AND  LISTINO >= '" + dal.ToString("yyyy-MM-dd HH:mm") + "'";
				SqliteDataReader rspred = MyDatabase.mycommand.ExecuteReader();

				listip = new List<SIAPREDET>();
				string dt = "";
				double ev = 0, fs = 0;
				primo = true;
				while (rspred.Read())
				{
					listip.Add(new SIAPREDET()
					{
						ID = rspred["ID"].ToString(),
						ARTICOLO = rspred["ARTICOLO"].ToString(),
						Listino = rspred["Listino"].ToString(),
						Prezzo = Convert.ToDouble(rspred["prezzo"].ToString())
					});
				}
				rspred.Close();


				// Listing query: the same document types as the counting pass, plus returns (R)
				// with InterfacciaM2 and orders (O) without it, with the sort order chosen above.
				if (GestioneApplicazione.Cl_Applicazione.InterfacciaM2 && !Cl_Applicazione.Watt_Desktop) {
					sparam2 = " or (   tipodocumento='R' )";
					MyDatabase.mycommand.CommandText = " SELECT * from testata_ordine where  ((tipodocumento = 'D') or (tipodocumento =  'E') or (tipodocumento =  'S')  or (tipodocumento =  'F') or (tipodocumento= 'V') or (tipodocumento= 'N') " + sparam2 + " ) AND  datetime(DATA_REGISTRAZIONE) < '" + al.ToString("yyyy-MM-dd HH:mm") + "'     UNION  SELECT * from testata_ordine_Sto where  ( ( tipodocumento = 'D' or  tipodocumento =  'F' or (tipodocumento =  'S')   or  tipodocumento =  'E'  or  tipodocumento= 'V'  or  tipodocumento= 'N')" + sparam2 + " )  AND  datetime(DATA_REGISTRAZIONE) <  '" + al.ToString("yyyy-MM-dd HH:mm") + "'     AND datetime(DATA_REGISTRAZIONE) >= '" + dal.ToString("yyyy-MM-dd HH:mm") + "'    " + sqlterm;
				} else {
					sparam2 = "";
					MyDatabase.mycommand.CommandText = " SELECT * from testata_ordine where  ((tipodocumento = 'D') or (tipodocumento =  'E') or (tipodocumento =  'S')  or (tipodocumento =  'F') or (tipodocumento= 'V') or (tipodocumento= 'N') or (tipodocumento= 'O')  " + sparam2 + " ) AND  datetime(DATA_REGISTRAZIONE) < '" + al.ToString("yyyy-MM-dd HH:mm") + "' AND datetime(DATA_REGISTRAZIONE) >=  '" + dal.ToString("yyyy-MM-dd HH:mm") + "'    UNION  SELECT * from testata_ordine_Sto where  ( ( tipodocumento = 'D' or  tipodocumento =  'F' or (tipodocumento =  'S')  or  tipodocumento =  'E'  or  tipodocumento= 'V'  or  tipodocumento= 'O' or  tipodocumento= 'N')" + sparam2 + " )  AND  datetime(DATA_REGISTRAZIONE) <  '" + al.ToString("yyyy-MM-dd HH:mm") + "'     AND datetime(DATA_REGISTRAZIONE) >= '" + dal.ToString("yyyy-MM-dd HH:mm") + "'    " + sqlterm;

				}
				rs = MyDatabase.mycommand.ExecuteReader();
                
                try {
					sintestazionedoc = "Riepilogo di fine giornata del " + DateTime.Now.ToString();
					aperta = true;
					// The first page header date is now when no round date was passed, otherwise
					// the start of the range.
					StampaTestataFine(true, 0, data_FineGiro == DateTime.MinValue ? DateTime.Now : dal, DateTime.MinValue, ciclo_vendita, myFile);
					while (rs.Read()){

						nrow = nrow + 1;
						if (nrow >= 20) {
							stampacalce = true;
						}
						// Totals skip cancelled documents. Totsosp adds taxable plus VAT minus
						// collected, e.g. imponibile 100, iva 22 and incassato 50 add 72 to the
						// open amount.
						if (rs["Annullato"].ToString().Trim() != "S")
						{
							Totimp = Totimp + Convert.ToDouble(rs["imponibile1"].ToString().Trim()) + Convert.ToDouble(rs["imponibile2"].ToString().Trim()) + Convert.ToDouble(rs["imponibile3"].ToString().Trim());
							Totsco = Totsco + Convert.ToDouble(rs["TOTSCONTI"].ToString().Trim());
							Totiva = Totiva + Convert.ToDouble(rs["iva1"].ToString().Trim()) + Convert.ToDouble(rs["iva2"].ToString().Trim()) + Convert.ToDouble(rs["iva3"].ToString().Trim());
							Totsosp = Totsosp + Convert.ToDouble(rs["imponibile1"].ToString().Trim()) + Convert.ToDouble(rs["imponibile2"].ToString().Trim());
							Totsosp = Totsosp + Convert.ToDouble(rs["imponibile3"].ToString().Trim()) + Convert.ToDouble(rs["iva1"].ToString().Trim()) + Convert.ToDouble(rs["iva2"].ToString().Trim()) + Convert.ToDouble(rs["iva3"].ToString().Trim());
							Totsosp = Totsosp - Convert.ToDouble(rs["incassato"].ToString().Trim());
							Totscontipromo = Totscontipromo + Convert.ToDouble(rs["ScontiPromo"].ToString().Trim());

							// With Briravan, documents carrying a causale_ddt are also summed into
							// totimprif and totivarif, printed in brackets beside the footer
							// totals.
							if (Cl_Applicazione.Briravan) {
								if (rs ["causale_ddt"].ToString () != "") {
									totimprif = totimprif + Convert.ToDouble (rs ["imponibile1"].ToString ().Trim ()) + Convert.ToDouble (rs ["imponibile2"].ToString ().Trim ()) + Convert.ToDouble (rs ["imponibile3"].ToString ().Trim ());
									totivarif = totivarif + Convert.ToDouble (rs ["iva1"].ToString ().Trim ()) + Convert.ToDouble (rs ["iva2"].ToString ().Trim ()) + Convert.ToDouble (rs ["iva3"].ToString ().Trim ());
								}
							}
							// Under these settings the amount collected on documents also goes
							// into Totinca and TotincaC, so the footer's total collected includes
							// it.
							if (GestioneApplicazione.Cl_Applicazione.Societa.ToUpper().IndexOf ("ROSSI ANNA") >= 0 || GestioneApplicazione.Cl_Applicazione.Societa.ToUpper().IndexOf ("MELRALIX") >= 0 || GestioneApplicazione.Cl_Applicazione.REGGIANA || GestioneApplicazione.Cl_Applicazione.Interfaccia_Maestrale|| GestioneApplicazione.Cl_Applicazione.Watt_Desktop) {
								if (rs ["Incassato"] != DBNull.Value) {
									Totinca += rs ["Incassato"] == DBNull.Value ? 0 : Convert.ToDouble (rs ["Incassato"].ToString ());
									TotincaC += rs ["Incassato"] == DBNull.Value ? 0 : Convert.ToDouble (rs ["Incassato"].ToString ());
								}
							}
						}


						try
						{
							// A change of document type starts a new section heading. With
							// Watt_Desktop, from the second type on, the previous section first
							// gets a subtotal of document totals (ev) and collected amounts (fs)
							// between two rules and then a forced new page.
							if (dt != rs["TIPODOCUMENTO"].ToString().Trim())
							{
								if (!primo && Cl_Applicazione.Watt_Desktop)
								{
									offset = offset + 24;
									iline = iline + 1;
									// Page limit for the listing: a break happens when iline
									// passes 21, so a page holds 22 lines before the footer and a
									// new header.
									if (iline > 21)
									{
										myFile.WriteLine("PRINT");
										stampacalce = (containcassi == 0);
										StampacalceFine(false, false, myFile);
										StampaTestataFine(true, 0, data_FineGiro == DateTime.MinValue ? DateTime.Now : dal, DateTime.MinValue, ciclo_vendita, myFile);
										offset = 30;
										iline = 0;
									}
									myFile.WriteLine("TEXT 7 0 10 " + offset.ToString() + " ==========================================================");

									offset = offset + 24;
									iline = iline + 1;
									if (iline > 21)
									{
										myFile.WriteLine("PRINT");
										stampacalce = (containcassi == 0);
										StampacalceFine(false, false, myFile);
										StampaTestataFine(true, 0, data_FineGiro == DateTime.MinValue ? DateTime.Now : dal, DateTime.MinValue, ciclo_vendita, myFile);
										offset = 30;
										iline = 0;
									}
									myFile.WriteLine("TEXT 5 0 480 " + offset.ToString() + " " + String.Format("{0:f2}", ev));
									myFile.WriteLine("TEXT 5 0 580 " + offset.ToString() + " " + (string.Format("{0:f2}", fs)).PadLeft(7, ' '));
									offset = offset + 24;
									iline = iline + 1;
									if (iline > 21)
									{
										myFile.WriteLine("PRINT");
										stampacalce = (containcassi == 0);
										StampacalceFine(false, false, myFile);
										StampaTestataFine(true, 0, data_FineGiro == DateTime.MinValue ? DateTime.Now : dal, DateTime.MinValue, ciclo_vendita, myFile);
										offset = 30;
										iline = 0;
									}
									myFile.WriteLine("TEXT 7 0 10 " + offset.ToString() + " ==========================================================");

									// Ends the page so each document type starts on its own page;
									// the footer gets stampa false, so no totals here.
									myFile.WriteLine("PRINT");
									
									stampacalce = false;
									StampacalceFine(false, false, myFile);
									aperta = true;
									StampaTestataFine(true, 0, data_FineGiro == DateTime.MinValue ? DateTime.Now : dal, DateTime.MinValue, ciclo_vendita, myFile);

									offset = 30;
									iline = 0;
									ev = 0;
									fs = 0;


								}
								primo = false;
								 sdes = "";

								// Section labels per type; V prints together with D as DDT.
								if (rs ["tipodocumento"].ToString ().Trim () == "D" || rs ["tipodocumento"].ToString ().Trim () == "V") {

									sdes = "*** DDT ***";
								
								} else if (rs ["tipodocumento"].ToString ().Trim () == "F") {
									
									sdes = "*** FATTURE ***";
								
								} else if (rs ["tipodocumento"].ToString ().Trim () == "E") {
									
									sdes = "*** FATTURE DIFFERITE ***";
								
								} else if (rs ["tipodocumento"].ToString ().Trim () == "N") {
									
									sdes = "*** NOTE DI ACCREDITO ***";
								
								} else if (rs ["tipodocumento"].ToString ().Trim () == "S") {

									sdes = "*** SCONTRINI ***";
								}
                                
								else if (rs ["tipodocumento"].ToString ().Trim () == "R") {
									
									sdes = "RESI";
								
								} else if (rs ["tipodocumento"].ToString ().Trim () == "O") {
						
									sdes = "ORDINI";
								}

								myFile.WriteLine ("TEXT 5 0 10  " + offset.ToString () + " " + sdes);

								iline = iline + 1;


								offset = offset + 24;
								if (iline > 21) {
									myFile.WriteLine ("PRINT");
									stampacalce = (containcassi == 0);
									StampacalceFine (false, false, myFile);
									aperta = true;
								    StampaTestataFine (true, 0, data_FineGiro == DateTime.MinValue ? DateTime.Now : dal, DateTime.MinValue, ciclo_vendita, myFile);
									offset = 30;
									iline = 0;
								}
								dt = rs ["TIPODOCUMENTO"].ToString ().Trim ();
							}

							// ev and fs, the per-type subtotals, skip cancelled documents like the
							// main totals.
							if (rs ["Annullato"].ToString ().Trim () != "S") {
								ev = ev + Convert.ToDouble (rs ["imponibile1"].ToString ().Trim ()) + Convert.ToDouble (rs ["imponibile2"].ToString ().Trim ()) + Convert.ToDouble (rs ["imponibile3"].ToString ().Trim ()) + Convert.ToDouble (rs ["iva1"].ToString ().Trim ()) + Convert.ToDouble (rs ["iva2"].ToString ().Trim ()) + Convert.ToDouble (rs ["iva3"].ToString ().Trim ());
								fs = fs + Convert.ToDouble (rs ["incassato"].ToString ().Trim ());
							}
							// With InterfacciaM2 the name is cut to 20 characters and written at
							// x=105 on the same line as the document number; otherwise code and
							// name go at x=5 on their own line.
							if (rs ["Nome_Cliente1"].ToString ().Trim () != "") {
								 string snome = rs ["Nome_Cliente1"].ToString ().Trim ();
								
								
								if (GestioneApplicazione.Cl_Applicazione.InterfacciaM2) {
									
									if (rs ["Nome_Cliente1"].ToString ().Trim ().Length > 20) {
										snome = snome.Substring (0, 20);
									}
									
									myFile.WriteLine ("TEXT 5 0 105 " + offset.ToString () + " " + (GestioneApplicazione.Cl_Applicazione.InterfacciaM2 ? "" : rs ["codice_cliente"].ToString ().Trim ()) + " " + snome);
								} else {

									myFile.WriteLine("TEXT 5 0 5 " + offset.ToString() + " " + (GestioneApplicazione.Cl_Applicazione.InterfacciaM2 ? "" : rs["codice_cliente"].ToString().Trim()) + " " + snome);
                                    
								}
							}
						} catch {

						}
						// Without InterfacciaM2 each document takes two lines, customer then
						// document details, so with two iline steps per document a page holds 11
						// documents; with it a page holds 22.
						if (!GestioneApplicazione.Cl_Applicazione.InterfacciaM2) {
							iline = iline + 1;
							offset = offset + 22;
						}
						try {
							 sdes = "";
							// Short type label printed before the document number.
							if (rs ["tipodocumento"].ToString ().Trim () == "D" || rs ["tipodocumento"].ToString ().Trim () == "V") {
								sdes = "DDT";
							} else if (rs ["tipodocumento"].ToString ().Trim () == "F") {
								sdes = "FAT";
							} else if (rs ["tipodocumento"].ToString ().Trim () == "E") {
								sdes = "F DIF";
							} else if (rs ["tipodocumento"].ToString ().Trim () == "N") {
								sdes = "Nota accr.";
							} else if (rs ["tipodocumento"].ToString ().Trim () == "S") {
								sdes = "Scontr.";
							} else if (rs ["tipodocumento"].ToString ().Trim () == "R") {
								sdes = "RESO";
								if (rs ["tipodocumento"].ToString ().Trim () == "")
									sdes = sdes + " MAG";
							}
							// With InterfacciaM2 the label is one letter and the number is
							// followed by /Codicegente, e.g. F 15/<agent code>.
							if (GestioneApplicazione.Cl_Applicazione.InterfacciaM2 && !Cl_Applicazione.Watt_Desktop) {
								sdes = "";
								if (rs ["tipodocumento"].ToString ().Trim () == "D" || rs ["tipodocumento"].ToString ().Trim () == "V") {
									sdes = "D ";
								} else if (rs ["tipodocumento"].ToString ().Trim () == "F") {
									sdes = "F ";
								} else if (rs ["tipodocumento"].ToString ().Trim () == "C") {
									sdes = "CAR.INT.";
								} else if (rs ["tipodocumento"].ToString ().Trim () == "S") {
									sdes = "Scontr.";
								} else if (rs ["tipodocumento"].ToString ().Trim () == "R") {
									sdes = "R ";
									if (rs ["tipodocumento"].ToString ().Trim () == "")
										sdes = sdes + " MAG";
								}


								myFile.WriteLine ("TEXT 5 0 5 " + offset.ToString () + " " + sdes + rs ["NumeroDocumento"].ToString ().Trim () + "/" + GestioneApplicazione.Cl_Applicazione.Codicegente);
							} else {
								if (Cl_Applicazione.Watt_Desktop) {
									// Watt_Desktop prints only the number, padded with zeros to
									// six digits: 42 becomes 000042.
									myFile.WriteLine ("TEXT 5 0 5 " + offset.ToString () + " " + (rs ["NumeroDocumento"].ToString ().Trim ()).PadLeft(6,'0'));
                                } else {
									myFile.WriteLine ("TEXT 5 0 5 " + offset.ToString () + " " + sdes);
									myFile.WriteLine ("TEXT 5 0 90 " + offset.ToString () + " " + rs ["NumeroDocumento"].ToString ().Trim ());
								}
							}
						} catch {
						
						}
						if (!GestioneApplicazione.Cl_Applicazione.InterfacciaM2) {
							try {
								// The document date is printed as a short date in the current
								// culture; an unparsable value leaves the column blank.
								myFile.WriteLine ("TEXT 5 0 200 " + offset.ToString () + " " + string.Format ("{0:d}", Convert.ToDateTime (rs ["data_Ordine"].ToString ().Trim ())));
							} catch {
							}
						}
						var stincassato = "";
						if (GestioneApplicazione.Cl_Applicazione.InterfacciaM2 && !Cl_Applicazione.Watt_Desktop) {
							// Amounts are printed only for non-cancelled documents other than type
							// C; cancelled ones get the ANNULLATO marker, and the payment code is
							// always printed at x=670.
							if (rs ["tipodocumento"].ToString ().Trim () != "C" && rs ["Annullato"].ToString ().Trim () == "") {
								myFile.WriteLine ("TEXT 5 0 480 " + offset.ToString () + " " + String.Format ("{0:f2}", (Convert.ToDouble (rs ["imponibile1"].ToString ().Trim ()) + Convert.ToDouble (rs ["imponibile2"].ToString ().Trim ()) + Convert.ToDouble (rs ["imponibile3"].ToString ().Trim ()) + Convert.ToDouble (rs ["iva1"].ToString ().Trim ()) + Convert.ToDouble (rs ["iva2"].ToString ().Trim ()) + Convert.ToDouble (rs ["iva3"].ToString ().Trim ()))));
								myFile.WriteLine ("TEXT 5 0 600 " + offset.ToString () + " " + (string.Format ("{0:f2}", Convert.ToDouble (rs ["incassato"].ToString ().Trim ()))).PadLeft (7, ' ') + " " + stincassato);
							
							}
							if (rs ["Annullato"].ToString ().Trim () == "S") {
								myFile.WriteLine ("TEXT 5 0 400 " + offset.ToString () + "  -- ANNULLATO --");
							}
							myFile.WriteLine ("TEXT 5 0 670 " + offset.ToString () + " " + (rs ["Codice_Pagamento"].ToString ().Trim ()).PadLeft (7, ' ') + " " + stincassato);

						} else {
							
							// Without InterfacciaM2 returns (R) and type C also print no amounts.
							if (rs ["tipodocumento"].ToString ().Trim () != "R" && rs ["tipodocumento"].ToString ().Trim () != "C" && rs ["Annullato"].ToString ().Trim () == "") {
								myFile.WriteLine ("TEXT 5 0 480 " + offset.ToString () + " " + String.Format ("{0:f2}", (Convert.ToDouble (rs ["imponibile1"].ToString ().Trim ()) + Convert.ToDouble (rs ["imponibile2"].ToString ().Trim ()) + Convert.ToDouble (rs ["imponibile3"].ToString ().Trim ()) + Convert.ToDouble (rs ["iva1"].ToString ().Trim ()) + Convert.ToDouble (rs ["iva2"].ToString ().Trim ()) + Convert.ToDouble (rs ["iva3"].ToString ().Trim ()))));
								myFile.WriteLine ("TEXT 5 0 580 " + offset.ToString () + " " + (string.Format ("{0:f2}", Convert.ToDouble (rs ["incassato"].ToString ().Trim ()))).PadLeft (7, ' ') + " " + stincassato);
							}

							if (rs["Annullato"].ToString().Trim() == "S")
							{
								myFile.WriteLine("TEXT 5 0 400 " + offset.ToString() + "  -- ANNULLATO --");
							}else {
								// Compares the collected amount with the Prezzo of the first
								// SIAPREDET entry whose ID is this NumeroOrdine, both formatted to
								// two decimals. Different and zero prints Canc., different and
								// non-zero prints Mod., equal prints nothing; e.g. Prezzo 35.50
								// with incassato 0 gives Canc., with 30 gives Mod.
								if (listip != null) {

									if (listip.Where(ee => ee.ID == rs["NumeroOrdine"].ToString()).Count() > 0)
									{
										if (listip != null)
										{
											if (listip.Where(ee => ee.ID == rs["NumeroOrdine"].ToString()).First() != null)
											{
												if (String.Format("{0:f2}", Convert.ToDouble(rs["incassato"].ToString())) != String.Format("{0:f2}", listip.Where(ee => ee.ID == rs["NumeroOrdine"].ToString()).First().Prezzo))
												{
													if (Convert.ToDouble(rs["incassato"].ToString()) == 0)
													{
														myFile.WriteLine("TEXT 5 0 640 " + offset.ToString() + "    Canc.");
													}
													else
													{
														myFile.WriteLine("TEXT 5 0 640 " + offset.ToString() + "    Mod.");
													}

												}
											}
										}
									}
								}
							}
						}
						// Watt_Desktop adds the payment code at x=670 for every document.
						if (Cl_Applicazione.Watt_Desktop)
						{
							myFile.WriteLine("TEXT 5 0 670 " + offset.ToString() + " " + rs["Codice_Pagamento"].ToString().Trim());
						}
						// Each document ends with a 30-dot step and one more line toward the page
						// limit.
						offset = offset + 30;
						iline = iline + 1;

						if (iline > 21) {
							myFile.WriteLine ("PRINT");
							stampacalce = (containcassi == 0);
							StampacalceFine (false, false, myFile);
							aperta = true;
						    StampaTestataFine (true, 0, data_FineGiro == DateTime.MinValue ? DateTime.Now : dal, DateTime.MinValue, ciclo_vendita, myFile);
							offset = 30;
							iline = 0;
						}

					}




				    rs.Close ();
					// With Watt_Desktop the last type still needs its subtotal, printed here with
					// the same page checks because the type-change branch only fires when a new
					// type arrives.
					if (Cl_Applicazione.Watt_Desktop) {
						if (ev !=0 || fs !=0) {
							offset = offset + 24;
							iline = iline + 1;
							if (iline > 21) {
								myFile.WriteLine ("PRINT");
								stampacalce = (containcassi == 0);
								StampacalceFine (false, false, myFile);
								StampaTestataFine (true, 0, data_FineGiro == DateTime.MinValue ? DateTime.Now : dal, DateTime.MinValue, ciclo_vendita, myFile);
								offset = 30;
								iline = 0;
							}
							myFile.WriteLine ("TEXT 7 0 10 " + offset.ToString () + " ==========================================================");

							offset = offset + 24;
							iline = iline + 1;
							if (iline > 21) {
								myFile.WriteLine ("PRINT");
								stampacalce = (containcassi == 0);
								StampacalceFine (false, false, myFile);
								StampaTestataFine (true, 0, data_FineGiro == DateTime.MinValue ? DateTime.Now : dal, DateTime.MinValue, ciclo_vendita, myFile);
								offset = 30;
								iline = 0;
							}

							myFile.WriteLine ("TEXT 5 0 480 " + offset.ToString () + " " + String.Format ("{0:f2}", ev));
							myFile.WriteLine ("TEXT 5 0 580 " + offset.ToString () + " " + (string.Format ("{0:f2}", fs)).PadLeft (7, ' '));
							offset = offset + 24;
							iline = iline + 1;
							if (iline > 21) {
								myFile.WriteLine ("PRINT");
								stampacalce = (containcassi == 0);
								StampacalceFine (false, false, myFile);
								StampaTestataFine (true, 0, data_FineGiro == DateTime.MinValue ? DateTime.Now : dal, DateTime.MinValue, ciclo_vendita, myFile);
								offset = 30;
								iline = 0;
							}

							myFile.WriteLine ("TEXT 7 0 10 " + offset.ToString () + " ==========================================================");
							ev = 0;
							fs = 0;
							primo = false;
						}


					}

				}
				finally
				{
					// Closes the listing's body block and writes its footer. Totals are printed
					// here only when no collections section follows, so they appear on the last
					// page of the whole report.
					try
					{
						myFile.WriteLine("PRINT");
						stampacalce = (containcassi == 0);
						StampacalceFine(false, (containcassi == 0), myFile);
						aperta = false;
						
					}
					catch
					{
					}
				}

				

				// The collections section starts its own line count.
				iline = 0;

				// Collections section: one group per customer with each open item, its due date,
				// amount and collected amount, then a subtotal when the customer changes.
				if (containcassi > 0) {

					SqliteDataReader ri = null;
					Uscita = true;

					try {
						var pc = "";
						double rr = 0.0;
						double sr = 0.0;
						aperta = true;
						StampaTestataFine (false, 0, data_FineGiro == DateTime.MinValue ? DateTime.Now : dal, DateTime.MinValue, ciclo_vendita, myFile);
						offset = 30;
						var sdocs = "";
						
						// For certain settings items with giorniritardo 99 are left out of the
						// list.
						if (GestioneApplicazione.Cl_Applicazione.Societa.ToUpper().IndexOf ("MELRALIX") >= 0 || GestioneApplicazione.Cl_Applicazione.Watt_Desktop) {
							sdocs = "  and giorniritardo <>99 ";
						}
					
						if (GestioneApplicazione.Cl_Applicazione.InterfacciaM2 && !Cl_Applicazione.Watt_Desktop) {

							// Live and stored items are joined to the customer record by trimmed
							// code with a left join, so an item whose customer is missing still
							// prints with an empty name; the order by customer code keeps each
							// customer's items together.
							MyDatabase.mycommand.CommandText = "SELECT partite.* , AnagraficaClienti.Codice, AnagraficaClienti.RagioneSociale1 as Nome_Cliente from partite left outer join Anagraficaclienti on (Trim(partite.Cliente)=Trim(Anagraficaclienti.Codice)) where  totaleincasso <>0 and datetime(dataincasso1 ) < '" + al.ToString("yyyy-MM-dd HH:mm") + "'     " + sdocs + " UNION  SELECT partitesto.* , AnagraficaClienti.Codice, AnagraficaClienti.RagioneSociale1 as Nome_Cliente from partitesto left outer join Anagraficaclienti on (Trim(partitesto.Cliente)=Trim(Anagraficaclienti.Codice)) where  totaleincasso <>0 and datetime(dataincasso1 ) < '" + al.ToString("yyyy-MM-dd HH:mm") + "'  and datetime(dataincasso1 ) >= '" + dal.ToString("yyyy-MM-dd HH:mm") + "'" + sdocs + " order by AnagraficaClienti.Codice";
						} else{
						
						
							MyDatabase.mycommand.CommandText = "SELECT partite.* , AnagraficaClienti.Codice, AnagraficaClienti.RagioneSociale1 as Nome_Cliente from partite left outer join Anagraficaclienti on (Trim(partite.Cliente)=Trim(Anagraficaclienti.Codice)) where  (totaleincasso <>0  or incasso1<>0 or incasso2<>0 or incasso3<>0)  and ( (datetime(dataincasso1 ) < '" + al.AddDays(1).ToString("yyyy-MM-dd HH:mm") + "'  and datetime(dataincasso1 ) >= '" + dal.ToString("yyyy-MM-dd HH:mm") + "') OR (datetime(dataincasso2 ) < '" + al.AddDays(1).ToString("yyyy-MM-dd HH:mm") + "'  and datetime(dataincasso2 ) >= '" + dal.ToString("yyyy-MM-dd HH:mm") + "') OR (datetime(dataincasso3 ) < '" + al.AddDays(1).ToString("yyyy-MM-dd HH:mm") + "'  and datetime(dataincasso3 ) >= '" + dal.ToString("yyyy-MM-dd HH:mm") + "') ) " + sdocs + " UNION  SELECT partitesto.* , AnagraficaClienti.Codice, AnagraficaClienti.RagioneSociale1 as Nome_Cliente from partitesto left outer join Anagraficaclienti on (Trim(partitesto.Cliente)=Trim(Anagraficaclienti.Codice)) where  (totaleincasso <>0 or incasso1 <>0 or incasso2 <>0 or incasso3 <>0 ) and ( (datetime(dataincasso1 ) < '" + al.ToString("yyyy-MM-dd HH:mm") + "'  and datetime(dataincasso1 ) >= '" + dal.ToString("yyyy-MM-dd HH:mm") + "') OR (datetime(dataincasso2 ) < '" + al.ToString("yyyy-MM-dd HH:mm") + "'  and datetime(dataincasso2 ) >= '" + dal.ToString("yyyy-MM-dd HH:mm") + "') OR (datetime(dataincasso3 ) < '" + al.AddDays(1).ToString("yyyy-MM-dd HH:mm") + "'  and datetime(dataincasso3 ) >= '" + dal.ToString("yyyy-MM-dd HH:mm") + "') )" + sdocs + " order by AnagraficaClienti.Codice";
						}
							
						
							ri = MyDatabase.mycommand.ExecuteReader ();

							while (ri.Read ()) 
							{
								nrow = nrow + 1;
								if (nrow >= containcassi) {
									stampacalce = true;
								}
								// With GestioneAbbuono the three write-off columns add to
								// totabbuono one by one, so a value that does not parse skips only
								// that column.
								if (Cl_Applicazione.GestioneAbbuono)
								{
									try
									{
										totabbuono = totabbuono + Convert.ToDouble(ri["Abbuono"].ToString());
									}
									catch
									{ }
									try
									{
										totabbuono = totabbuono + Convert.ToDouble(ri["Abbuono2"].ToString());
									}
									catch
									{
									}
									try
									{
										totabbuono = totabbuono + Convert.ToDouble(ri["Abbuono3"].ToString());
									}
									catch { }
								}

								// The first row of the section prints its customer line before the
								// item; name is cut to 35 characters.
								if (pc == "") {
									pc = ri ["Codice"].ToString ();
									var scli = ri ["cliente"].ToString ().Trim ();
									try {
										scli = scli + "   " + (ri ["Nome_Cliente"].ToString ().Trim().Length > 35 ? ri ["Nome_Cliente"].ToString ().Trim ().Substring (0, 35) : ri ["Nome_Cliente"].ToString ().Trim ());
                                    } catch
                                    {


									}
									myFile.WriteLine ("TEXT 5 0 5 " + offset.ToString () + " " + scli);
									offset = offset + 25;
									iline = iline + 1;
									if (iline > 23) {
										myFile.WriteLine ("PRINT");
										StampacalceFine (false, false, myFile);
										aperta = true;
										StampaTestataFine (false, 0, data_FineGiro == DateTime.MinValue ? DateTime.Now : dal, DateTime.MinValue, ciclo_vendita, myFile);
										offset = 30;
										iline = 0;
									}
								}


								// On a customer change the previous customer's subtotal of amounts
								// (rr) and collections (sr) is printed between two rules, then the
								// new customer line; rr and sr restart from zero.
								if (pc != ri ["Codice"].ToString () && pc != "") {
									offset = offset + 25;
									iline = iline + 1;
									if (iline > 23) {
										myFile.WriteLine ("PRINT");
										StampacalceFine (false, false, myFile);
										aperta = true;
										StampaTestataFine (false, 0, data_FineGiro == DateTime.MinValue ? DateTime.Now : dal, DateTime.MinValue, ciclo_vendita, myFile);
										offset = 30;
										iline = 0;
									}
									myFile.WriteLine ("TEXT 0 3 " + iDoc.ToString ().Trim () + " " + offset.ToString () + " ====================");
									offset = offset + 25;
									iline = iline + 1;

									if (iline > 23) {
										myFile.WriteLine ("PRINT");
										StampacalceFine (false, false, myFile);
										aperta = true;
										StampaTestataFine (false, 0, data_FineGiro == DateTime.MinValue ? DateTime.Now : dal, DateTime.MinValue, ciclo_vendita, myFile);
										offset = 30;
										iline = 0;
									}
									myFile.WriteLine ("TEXT 0 3 " + iDoc.ToString ().Trim () + " " + offset.ToString () + " " + (string.Format ("{0:f2}", rr.ToString ())).PadLeft (7, ' '));
									myFile.WriteLine ("TEXT 0 3 " + iSosp.ToString ().Trim () + " " + offset.ToString () + " " + (string.Format ("{0:f2}", sr.ToString ())).PadLeft (7, ' '));
									offset = offset + 25;
									iline = iline + 1;
									if (iline > 23) {
										myFile.WriteLine ("PRINT");
										StampacalceFine (false, false, myFile);
										aperta = true;
										StampaTestataFine (false, 0, data_FineGiro == DateTime.MinValue ? DateTime.Now : dal, DateTime.MinValue, ciclo_vendita, myFile);
										offset = 30;
										iline = 0;
									}
									myFile.WriteLine ("TEXT 0 3 " + iDoc.ToString ().Trim () + " " + offset.ToString () + " ====================");
									offset = offset + 25;

									iline = iline + 1;
									if (iline > 23) {
										myFile.WriteLine ("PRINT");
										StampacalceFine (false, false, myFile);
										aperta = true;
										StampaTestataFine (false, 0, data_FineGiro == DateTime.MinValue ? DateTime.Now : dal, DateTime.MinValue, ciclo_vendita, myFile);
										offset = 30;
										iline = 0;
									}
									pc = ri ["Codice"].ToString ();
									var sr2 = ri ["cliente"].ToString ().Trim ();
									try {
										sr2 = sr2 + "   " + (ri ["Nome_Cliente"].ToString ().Trim().Length > 35 ? ri ["Nome_Cliente"].ToString ().Trim ().Substring (0, 35) : ri ["Nome_Cliente"].ToString ().Trim ());
									} catch {
									}
									myFile.WriteLine("TEXT 5 0 5 " + offset.ToString() + " " + sr2);
									offset = offset + 25;
									iline = iline + 1;
									if (iline > 23)
									{
										myFile.WriteLine("PRINT");
										StampacalceFine(false, false, myFile);
										aperta = true;
										StampaTestataFine(false, 0, data_FineGiro == DateTime.MinValue ? DateTime.Now : dal, DateTime.MinValue, ciclo_vendita, myFile);
										offset = 30;
										iline = 0;
									}

									rr = 0;
									sr = 0;
								}
								// For each of the three collections: type T goes only to TotincaT,
								// C to TotincaC and Totinc, any other type to TotincaA and Totinc;
								// giorniritardo 99 also adds to Totinca. For example incasso1 50
								// of type C adds 50 to Totinc and TotincaC.
								if (ri ["incasso1"].ToString ().Trim () != "0" && ri ["incasso1"].ToString ().Trim () != "") {
									
									if (ri ["giorniritardo"].ToString ().Trim () == "99") {
										Totinca = Totinca + Convert.ToDouble (ri ["incasso1"].ToString ().Trim ());
									}
									if (ri ["tipoincasso1"].ToString ().Trim () != "T") {
										Totinc = Totinc + Convert.ToDouble (ri ["incasso1"].ToString ().Trim ());
									}
									if (ri ["tipoincasso1"].ToString ().Trim () == "C") {
										TotincaC = TotincaC + Convert.ToDouble (ri ["incasso1"].ToString ().Trim ());
									} else if (ri ["tipoincasso1"].ToString ().Trim () == "T") {
										TotincaT = TotincaT + Convert.ToDouble (ri ["incasso1"].ToString ().Trim ());
									} else {
										TotincaA = TotincaA + Convert.ToDouble (ri ["incasso1"].ToString ().Trim ());
									}
									

								}
								if (ri ["incasso2"].ToString ().Trim () != "0" && ri ["incasso2"].ToString ().Trim () != "") {
									if (ri ["giorniritardo"].ToString ().Trim () == "99") {
										Totinca = Totinca + Convert.ToDouble (ri ["incasso2"].ToString ().Trim ());
									}
									if (ri ["tipoincasso2"].ToString ().Trim () != "T") {
										Totinc = Totinc + Convert.ToDouble (ri ["incasso2"].ToString ().Trim ());
									}
									if (ri ["tipoincasso2"].ToString ().Trim () == "C") {
										TotincaC = TotincaC + Convert.ToDouble (ri ["incasso2"].ToString ().Trim ());
									} else if (ri ["tipoincasso2"].ToString ().Trim () == "T") {
										TotincaT = TotincaT + Convert.ToDouble (ri ["incasso2"].ToString ().Trim ());
									} else {
										TotincaA = TotincaA + Convert.ToDouble (ri ["incasso2"].ToString ().Trim ());
									}
									

								}
								if (ri ["incasso3"].ToString ().Trim () != "0" && ri ["incasso3"].ToString ().Trim () != "") {

									if (ri ["giorniritardo"].ToString ().Trim () == "99") {
										Totinca = Totinca + Convert.ToDouble (ri ["incasso3"].ToString ().Trim ());
									}
									if (ri ["tipoincasso3"].ToString ().Trim () != "T") {
										Totinc = Totinc + Convert.ToDouble (ri ["incasso3"].ToString ().Trim ());
									}
									if (ri ["tipoincasso3"].ToString ().Trim () == "C") {
										TotincaC = TotincaC + Convert.ToDouble (ri ["incasso3"].ToString ().Trim ());
									} else if (ri ["tipoincasso3"].ToString ().Trim () == "T") {
										TotincaT = TotincaT + Convert.ToDouble (ri ["incasso3"].ToString ().Trim ());
									} else {
										TotincaA = TotincaA + Convert.ToDouble (ri ["incasso3"].ToString ().Trim ());
									}

								}
								// The item row is printed when TELDAZA is set, and otherwise only
								// for items whose giorniritardo is not 99; the totals above
								// include hidden items too.
								if (GestioneApplicazione.Cl_Applicazione.TELDAZA || (!GestioneApplicazione.Cl_Applicazione.TELDAZA && ri ["giorniritardo"].ToString ().Trim () != "99")) {
									try {
										// Each field has its own try so a bad value blanks one
										// column and the rest of the row still prints.
										myFile.WriteLine ("TEXT 5 0 5 " + offset.ToString () + "         " + f_printNdoc(ri ["numerodoc"].ToString ().Trim ()));
									} catch {
									}
									try
									{
										myFile.WriteLine ("TEXT 5 0 250 " + offset.ToString ().Trim () + " " + String.Format ("{0:d}", Convert.ToDateTime (ri ["datascadenza"].ToString ().Trim ())));
                                        
									} catch {
									}
									try {
										myFile.WriteLine ("TEXT 0 3 " + iDoc.ToString ().Trim () + " " + offset.ToString () + " " + (string.Format ("{0:f2}", Convert.ToDouble (ri ["importo"].ToString ().Trim ()))).PadLeft (7, ' '));
									} catch {
									}
									try {
										var stincassato = "";

										// With TALBELIO the payment types of the three collections
										// are listed after the amount without repeats, e.g. C, C,
										// A gives Cont. Ass.
										if (GestioneApplicazione.Cl_Applicazione.TALBELIO)
										{
											try
											{
												if (ri ["tipoincasso1"].ToString ().Trim () == "C") {
													stincassato = "Cont.";
												} else if (ri ["tipoincasso1"].ToString ().Trim () == "A") {
													stincassato = "Ass.";
												} else if (ri ["tipoincasso1"].ToString ().Trim () == "T") {
													stincassato = "Tit.";
												}
												if (ri ["tipoincasso2"].ToString ().Trim () == "C") {
													if (stincassato.IndexOf ("Cont.") < 0)
														stincassato += " Cont.";
												} else if (ri ["tipoincasso2"].ToString ().Trim () == "A") {
													if (stincassato.IndexOf ("Ass.") < 0)
														stincassato += " Ass.";
												} else if (ri ["tipoincasso2"].ToString ().Trim () == "T" && stincassato.IndexOf ("Tit.") < 0) {
													stincassato += " Tit.";
												}
												if (ri ["tipoincasso3"].ToString ().Trim () == "C") {
													if (stincassato.IndexOf ("Cont.") < 0)
														stincassato += " Cont.";
												} else if (ri ["tipoincasso3"].ToString ().Trim () == "A") {
													if (stincassato.IndexOf ("Ass.") < 0)
														stincassato += " Ass.";
												} else if (ri ["tipoincasso3"].ToString ().Trim () == "T" && stincassato.IndexOf ("Tit.") < 0) {
													stincassato += " Tit.";
												}
											}
											catch
											{
											}
										}
										
										myFile.WriteLine ("TEXT 0 3 " + iSosp.ToString ().Trim () + " " + offset.ToString () + " " + (string.Format ("{0:f2}", Convert.ToDouble (ri ["totaleincasso"].ToString ().Trim ()))).PadLeft (7, ' ') + " "+ stincassato);

										// The subtotals grow only when the amount and collected
										// values parse, since both additions sit in the same try
										// as the printing.
										rr = rr + Convert.ToDouble (ri ["importo"].ToString ());
										sr = sr + Convert.ToDouble (ri ["totaleincasso"].ToString ());
									} catch {
									}
									// Collections rows take 25 dots and the page breaks when iline
									// passes 23, so 24 lines per page.
									offset = offset + 25;
									iline = iline + 1;
									if (iline > 23) {
										myFile.WriteLine ("PRINT");

										StampacalceFine (false, false, myFile);
										aperta = true;
										StampaTestataFine (false, 0, data_FineGiro == DateTime.MinValue ? DateTime.Now : dal, DateTime.MinValue, ciclo_vendita, myFile);
										offset = 30;
										iline = 0;
									}
								}
							}

							ri.Close ();
							// After the loop the last customer's subtotal is printed, but only
							// when its amount total is not zero.
							if (pc != "" && rr != 0) {

							offset = offset + 25;
							iline = iline + 1;
							if (iline > 23) {
								myFile.WriteLine ("PRINT");
								StampacalceFine (false, false, myFile);
								aperta = true;
								StampaTestataFine (false, 0, data_FineGiro == DateTime.MinValue ? DateTime.Now : dal, DateTime.MinValue, ciclo_vendita, myFile);
								offset = 30;
								iline = 0;
							}
							myFile.WriteLine ("TEXT 0 3 " + iDoc.ToString ().Trim () + " " + offset.ToString () + " ====================");
							offset = offset + 25;
							iline = iline + 1;
							if (iline > 23) {
								myFile.WriteLine ("PRINT");
								StampacalceFine (false, false, myFile);
								aperta = true;
								StampaTestataFine (false, 0, data_FineGiro == DateTime.MinValue ? DateTime.Now : dal, DateTime.MinValue, ciclo_vendita, myFile);
								offset = 30;
								iline = 0;
							}
							// Subtotals are rounded to two decimals before printing, since they
							// are printed through their plain text form: 12.3456 prints as 12.35.
							rr = Convert.ToDouble(decimal.Round(Convert.ToDecimal(rr), 2));
							sr = Convert.ToDouble(decimal.Round(Convert.ToDecimal(sr), 2));
							myFile.WriteLine ("TEXT 0 3 " + iDoc.ToString ().Trim () + " " + offset.ToString () + " " + (string.Format ("{0:f2}", rr.ToString ())).PadLeft (7, ' '));
							myFile.WriteLine ("TEXT 0 3 " + iSosp.ToString ().Trim () + " " + offset.ToString () + " " + (string.Format ("{0:f2}", sr.ToString ())).PadLeft (7, ' '));
							offset = offset + 25;

							iline = iline + 1;
							if (iline > 23) {
								myFile.WriteLine ("PRINT");
								StampacalceFine (false, false, myFile);
								aperta = true;
								StampaTestataFine (false, 0, data_FineGiro == DateTime.MinValue ? DateTime.Now : dal, DateTime.MinValue, ciclo_vendita, myFile);
								offset = 30;
								iline = 0;
							}
							myFile.WriteLine ("TEXT 0 3 " + iDoc.ToString ().Trim () + " " + offset.ToString () + " ====================");
							offset = offset + 25;

							iline = iline + 1;
							if (iline > 23) {
								myFile.WriteLine ("PRINT");
								 StampacalceFine (false, false, myFile);
								aperta = true;
								 StampaTestataFine (false, 0, data_FineGiro == DateTime.MinValue ? DateTime.Now : dal, DateTime.MinValue, ciclo_vendita, myFile);
								offset = 30;
								iline = 0;
							}
						}
						// With InterfacciaM2, a return from one of the two fixed customer codes is
						// printed as one more group; only the first matching row is read.
						if (GestioneApplicazione.Cl_Applicazione.InterfacciaM2 && !Cl_Applicazione.Watt_Desktop) {


							MyDatabase.mycommand.CommandText = " SELECT testata_ordine.* ,  AnagraficaClienti.Codice, AnagraficaClienti.RagioneSociale1 as Nome_Cliente  from testata_ordine  inner join AnagraficaClienti on (Anagraficaclienti.Codice= testata_ordine.codice_cliente) where  ((testata_ordine.tipodocumento = 'R'  AND (testata_ordine.Codice_cliente='90100042' OR testata_ordine.codice_cliente='90101380')   )    ) AND  datetime(testata_ordine.DATA_REGISTRAZIONE) < '" + al.AddDays(1).ToString("yyyy-MM-dd HH:mm") + "' AND datetime(testata_ordine.DATA_REGISTRAZIONE) >  '" + dal.ToString("yyyy-MM-dd HH:mm") + "'    UNION  SELECT testata_ordine_Sto.*  , AnagraficaClienti.Codice, AnagraficaClienti.RagioneSociale1 as Nome_Cliente  from testata_ordine_sto inner join Anagraficaclienti on (Anagraficaclienti.Codice = testata_ordine_sto.codice_cliente) where  ( ( testata_ordine_Sto.tipodocumento = 'R'  AND (testata_ordine_Sto.Codice_cliente='90100042' OR testata_ordine_Sto.codice_cliente='90101380') ) )  AND  datetime(testata_ordine_Sto.DATA_REGISTRAZIONE) <  '" + al.AddDays(1).ToString("yyyy-MM-dd HH:mm") + "'     AND datetime(testata_ordine_Sto.DATA_REGISTRAZIONE) >= '" + dal.ToString("yyyy-MM-dd HH:mm") + "'    " + sqlterm;
							SqliteDataReader ri2 = MyDatabase.mycommand.ExecuteReader ();
							
							if (ri2.Read ()) {
								
									nrow = nrow + 1;
								if (nrow >= containcassi) {
									stampacalce = true;
								}
								

								var sdescli = "";
								try {
									sdescli = ri2 ["codice_cliente"].ToString () + "   " + (ri2 ["Nome_Cliente"].ToString ().Trim ().Length > 35 ? ri2 ["Nome_Cliente"].ToString ().Trim ().Substring (0, 35) : ri2 ["Nome_Cliente"].ToString ().Trim ());
								} catch {
								}
								myFile.WriteLine ("TEXT 5 0 5 " + offset.ToString () + " " + sdescli);
								offset = offset + 25;
								iline = iline + 1;
								if (iline > 23) {
									myFile.WriteLine ("PRINT");
									StampacalceFine (false, false, myFile);
									aperta = true;
									StampaTestataFine (false, 0, data_FineGiro == DateTime.MinValue ? DateTime.Now : dal, DateTime.MinValue, ciclo_vendita, myFile);
									offset = 30;
									iline = 0;
								}


								// A non-zero incassato of that return adds to cash collections.
								if (ri2 ["incassato"].ToString ().Trim () != "0") {

									TotincaC = TotincaC + Convert.ToDouble (ri2 ["incassato"].ToString ().Trim ());

								}
								sr = Convert.ToDouble (ri2 ["incassato"].ToString ());
								var totdocs = Convert.ToDouble (ri2 ["imponibile1"].ToString ().Trim ()) + Convert.ToDouble (ri2 ["imponibile2"].ToString ().Trim ()) + Convert.ToDouble (ri2 ["imponibile3"].ToString ().Trim ());
								var totdocs2 = Convert.ToDouble (ri2 ["iva1"].ToString ().Trim ()) + Convert.ToDouble (ri2 ["iva2"].ToString ().Trim ()) + Convert.ToDouble (ri2 ["iva3"].ToString ().Trim ());

								// The return's document total (taxable plus VAT) is added to both
								// Totinca and TotincaC.
								Totinca = Totinca + totdocs + totdocs2;
								TotincaC = TotincaC + totdocs + totdocs2;



								myFile.WriteLine ("TEXT 0 3 " + iDoc.ToString ().Trim () + " " + offset.ToString () + " " + (string.Format ("{0:f2}", totdocs + totdocs2)).PadLeft (7, ' '));
								
								myFile.WriteLine ("TEXT 0 3 " + iSosp.ToString ().Trim () + " " + offset.ToString () + " " + (string.Format ("{0:f2}", Convert.ToDouble (ri2 ["incassato"].ToString ().Trim ()))).PadLeft (7, ' '));
								offset = offset + 25;
								iline = iline + 1;
								if (iline > 23) {
									myFile.WriteLine ("PRINT");
									StampacalceFine (false, false, myFile);
									aperta = true;
									StampaTestataFine (false, 0, data_FineGiro == DateTime.MinValue ? DateTime.Now : dal, DateTime.MinValue, ciclo_vendita, myFile);
									offset = 30;
									iline = 0;
								}

								myFile.WriteLine ("TEXT 0 3 " + iDoc.ToString ().Trim () + " " + offset.ToString () + " ====================");
								offset = offset + 25;
								iline = iline + 1;

								if (iline > 23) {
									myFile.WriteLine ("PRINT");
									StampacalceFine (false, false, myFile);
									aperta = true;
									StampaTestataFine (false, 0, data_FineGiro == DateTime.MinValue ? DateTime.Now : dal, DateTime.MinValue, ciclo_vendita, myFile);
									offset = 30;
									iline = 0;
								}
								myFile.WriteLine ("TEXT 0 3 " + iDoc.ToString ().Trim () + " " + offset.ToString () + " " + (string.Format ("{0:f2}", (totdocs + totdocs2).ToString ())).PadLeft (7, ' '));

								myFile.WriteLine ("TEXT 0 3 " + iSosp.ToString ().Trim () + " " + offset.ToString () + " " + (string.Format ("{0:f2}", (totdocs + totdocs2).ToString ())).PadLeft (7, ' '));
								offset = offset + 25;
								iline = iline + 1;
								if (iline > 23) {
									myFile.WriteLine ("PRINT");
									StampacalceFine (false, false, myFile);
									aperta = true;
									StampaTestataFine (false, 0, data_FineGiro == DateTime.MinValue ? DateTime.Now : dal, DateTime.MinValue, ciclo_vendita, myFile);
									offset = 30;
									iline = 0;
								}

								myFile.WriteLine ("TEXT 0 3 " + iDoc.ToString ().Trim () + " " + offset.ToString () + " ====================");
							}
			
						}
						}
						catch (Exception ex)
						{

							var serr = ex.Message;


						}







				}
			} catch (Exception ex) {
				var serr = ex.Message;
				
			} finally {
				// Final step: ends the open page if a header was left open, writes the totals
				// footer when a collections section was printed, and closes both writers; errors
				// here are swallowed so the writer is still returned.
				try {
					if (aperta) {
						myFile.WriteLine("PRINT");
					}
					stampacalce = true;
					if (containcassi > 0) {
						StampacalceFine(true, true, myFile);
					}
					if (myFile != null)
					{
						myFile.Close();
					}

					if (myFile3 != null)
					{
						myFile3.Close();
					}
				}
				catch
				{
				}
			}
			// The returned writer is already closed; the commands are in stampadoc.txt.
			return myFile;
    }

		/// <summary>
		/// Writes the end-of-round footer to the writer passed in: a 245-dot framed block with
		/// totals when stampa is set, a 180-dot block with rules, and a 40-dot blank block. The
		/// totals come from the fields filled by Stampa_Fine_Giro; any exception is swallowed, so a
		/// failed footer leaves the file partly written.
		/// </summary>
		private void StampacalceFine (bool valorizzato, bool stampa , StreamWriter myFile)
		{
			
			


			try {
				// Totals rows fall at 21, 43, 65 and on every 22 dots, nine rows ending at 197,
				// inside the frame to y=225.
				offset = 13;
				



				myFile.WriteLine ("! 40 200 200 245 1");

				myFile.WriteLine ("LINE 0 5 750 5 2");
				
				myFile.WriteLine ("BOX 0 10 750 225 5");

				
				// With VELLAVIA the layout shows gross, discounts, net, VAT, gross with VAT, open
				// amount and the split of collected amounts; otherwise a taxable-first layout with
				// optional bracketed causale totals.
				if (stampa) {
					if (GestioneApplicazione.Cl_Applicazione.VELLAVIA) {
						offset = offset + 8;
						// Gross is net taxable plus discounts, e.g. Totimp 100 and Totsco 10 print
						// 110.00.
						myFile.WriteLine ("TEXT 0 3 10 " + offset.ToString ().Trim () + " Totale Lordo            : " + (string.Format ("{0:f2}", (Totimp + Totsco)).PadLeft (9, ' ')));
						offset = offset + 22;
						myFile.WriteLine ("TEXT 0 3 10 " + offset.ToString ().Trim () + " Totale sconti           : " + (string.Format ("{0:f2}", Totsco).PadLeft (9, ' ')));
					
						offset = offset + 22;

						myFile.WriteLine ("TEXT 0 3 10 " + offset.ToString ().Trim () + " Tot. fatt. netto iva    : " + (string.Format ("{0:f2}", Totimp).PadLeft (9, ' ')));
					
						offset = offset + 22;
						myFile.WriteLine ("TEXT 0 3 10 " + offset.ToString ().Trim () + " Totale IVA              : " + (string.Format ("{0:f2}", Totiva).PadLeft (9, ' ')));
					
						offset = offset + 22;

						myFile.WriteLine ("TEXT 0 3 10 " + offset.ToString ().Trim () + " Tot. fatt. lordo Iva    : " + (string.Format ("{0:f2}", (Totimp + Totiva)).PadLeft (9, ' ')));
					
						offset = offset + 22;

						myFile.WriteLine ("TEXT 0 3 10 " + offset.ToString ().Trim () + " Tot. Sosp. su fatturato : " + (string.Format ("{0:f2}", Totsosp).PadLeft (9, ' ')));
					
						offset = offset + 22;

						myFile.WriteLine ("TEXT 0 3 10 " + offset.ToString ().Trim () + " Tot. Incasso su doc.    : " + (string.Format ("{0:f2}", TotDoc).PadLeft (9, ' ')));
					
						offset = offset + 22;

						myFile.WriteLine ("TEXT 0 3 10 " + offset.ToString ().Trim () + " Incassi sosp. prec.     : " + (string.Format ("{0:f2}", Totinc).PadLeft (9, ' ')));
					
						offset = offset + 22;

						// Total collected is collections on earlier open items plus those on
						// documents, e.g. 200 + 150 = 350.00.
						myFile.WriteLine ("TEXT 0 3 10 " + offset.ToString ().Trim () + " Totale Incassato        : " + (string.Format ("{0:f2}", (Totinc + TotDoc)).PadLeft (9, ' ')));
					
					} else{
						// Each label pads its amount to a fixed width so the figures line up in
						// one column.
						offset = offset + 8;
						var sr = "";
						if (GestioneApplicazione.Cl_Applicazione.Briravan) {
							sr = "  (  " + (string.Format ("{0:f2}", totimprif)) + "  )";
						}
						myFile.WriteLine ("TEXT 0 3 10 " + offset.ToString ().Trim () + " Totale Imponibile    :" + (string.Format ("{0:f2}", Totimp)).PadLeft (10, ' ') + sr);
					
						offset = offset + 22;
						sr = "";
						if (GestioneApplicazione.Cl_Applicazione.Briravan) {
							sr = "  (   " + (string.Format ("{0:f2}", totivarif)) + "  )";
						}
						myFile.WriteLine ("TEXT 0 3 10 " + offset.ToString ().Trim () + " Totale IVA           :" + (string.Format ("{0:f2}", Totiva)).PadLeft (10, ' ') + sr);
						offset = offset + 22;
						sr = "";
						if (GestioneApplicazione.Cl_Applicazione.Briravan) {
							sr = "  (  " + (string.Format ("{0:f2}", totimprif + totivarif)) + "  )";
						}
							myFile.WriteLine ("TEXT 0 3 10 " + offset.ToString ().Trim () + " Tot. Imponibile + Iva:" + (string.Format ("{0:f2}", (Totimp + Totiva))).PadLeft (10, ' ') + sr);
						offset = offset + 22;
						myFile.WriteLine ("TEXT 0 3 10 " + offset.ToString ().Trim () + " Tot. Sospesi su Doc. :" + (string.Format ("{0:f2}", (Totsosp))).PadLeft (10, ' '));
						offset = offset + 22;

						myFile.WriteLine ("TEXT 0 3 10 " + offset.ToString ().Trim () + " Totale sconti        : " + (string.Format ("{0:f2}", Totsco).PadLeft (9, ' ')));
					
						offset = offset + 22;
					
						myFile.WriteLine ("TEXT 0 3 10 " + offset.ToString ().Trim () + " Tot. Incasso su Doc. : " + (string.Format ("{0:f2}", (Totinca)).PadLeft (9, ' ')));
					
						offset = offset + 22;
						if (GestioneApplicazione.Cl_Applicazione.Watt_Desktop)
						{
							myFile.WriteLine ("TEXT 0 3 10 " + offset.ToString ().Trim () + " Inc. Sospesi         : " + (string.Format ("{0:f2}", (Totinc)).PadLeft (9, ' ')));
							
						}else if (GestioneApplicazione.Cl_Applicazione.Societa.ToUpper().IndexOf("ZALMETOR") >=0)
						{
							// Under one specific Societa setting the open-item collections are
							// shown net of those already counted on documents.
							myFile.WriteLine("TEXT 0 3 10 " + offset.ToString().Trim() + " Inc. Sospesi         : " + (string.Format("{0:f2}", (Totinc-Totinca)).PadLeft(9, ' ')));

						}

						offset = offset + 22;
						// The total collected adds Totinca for the listed settings and flags;
						// otherwise it is Totinc alone.
						myFile.WriteLine ("TEXT 0 3 10 " + offset.ToString ().Trim () + " Totale Incassato     : " + (string.Format ("{0:f2}", ((GestioneApplicazione.Cl_Applicazione.Societa.ToUpper ().IndexOf ("ROSSI ANNA") >= 0 || GestioneApplicazione.Cl_Applicazione.Societa.ToUpper ().IndexOf ("MELRALIX") >= 0 || GestioneApplicazione.Cl_Applicazione.REGGIANA || GestioneApplicazione.Cl_Applicazione.Watt_Desktop || GestioneApplicazione.Cl_Applicazione.Interfaccia_Maestrale ? Totinc + Totinca : Totinc))).PadLeft (9, ' ')));
						
						offset = offset + 22;
						if (GestioneApplicazione.Cl_Applicazione.GestioneAbbuono) {
							// With GestioneAbbuono the amount to pay in is the total collected
							// minus write-offs, e.g. 500 and 20 print 480.00.
							var V1 = (GestioneApplicazione.Cl_Applicazione.Societa.ToUpper ().IndexOf ("ROSSI ANNA") >= 0 || GestioneApplicazione.Cl_Applicazione.REGGIANA || GestioneApplicazione.Cl_Applicazione.Interfaccia_Maestrale) ? Totinc + Totinca : Totinc;
							myFile.WriteLine ("TEXT 0 3 10 " + offset.ToString ().Trim () + " Da  versare   *  " + (string.Format ("{0:f2}", (V1 - totabbuono))) + "  * Tot abbuoni  " + string.Format ("{0:f2}", totabbuono));
						
						} else {
							// Without write-offs the last row splits collections by type: cash
							// (C), A and T.
							myFile.WriteLine ("TEXT 0 3 10 " + offset.ToString ().Trim () + " Tipo incasso : (C) " + (string.Format ("{0:f2}", (TotincaC))) + " (A) " + string.Format ("{0:f2}", TotincaA) + " (T) " + string.Format ("{0:f2}", (TotincaT)));
						}
					}

				}
				myFile.WriteLine ("PRINT");

			
				offset = 0;
				// The second block draws a box and, when stampa is set, two fixed rules at y=100
				// and y=110.
				myFile.WriteLine ("! 40 200 200 180 1");
				myFile.WriteLine ("BOX 0 25 750 85 2");
				
				if (stampa) {
					offset = 28;
					
					offset = offset + 28;

					
					offset = offset + (22+4) + 3;


					
					myFile.WriteLine ("TEXT 0 3 10 100 ---------------------------------------------");
					offset = offset + 24;
					myFile.WriteLine ("TEXT 0 3 10 110 ---------------------------------------------");
					
				}

				myFile.WriteLine ("PRINT");
				// A block with only height 40 and no content, so it prints blank space after the
				// footer.
				myFile.WriteLine ("! 0 200 200 40 1");
				myFile.WriteLine ("PRINT");

			} catch{
			}
		}
        
		/// <summary>
		/// Writes the schedule header: logo, title box with agent line, the customer name looked up
		/// by trimmed code (or a generic open-items line when none matches), column headings, and a
		/// 1150-dot body block. As with the other headers, the offset parameter is a copy and the
		/// caller's field does not move.
		/// </summary>
		private void StampaTestataScadenzario ( bool valorizzato, int offset, string codcli)
		{

			int iPos = 0;

			iPos = 40;
		
		
			pagina = pagina + 1;
			
			offset = 30;
			
			// These three lines carry an extra CR before the line end that WriteLine adds; on a
			// platform whose NewLine is LF they end in CR LF.
			myFile.WriteLine ("! 20 200 200 150 1 " + Convert.ToChar (13).ToString ());

			myFile.WriteLine ("PCX 100 0 !<LOGO.PCX " + Convert.ToChar (13).ToString ());
			myFile.WriteLine ("PRINT " + Convert.ToChar (13).ToString ());
			

			myFile.WriteLine ("! " + Convert.ToString (iPos) + " 200 200 150 1");


			myFile.WriteLine ("BOX 0 " + Convert.ToString (offset - 10) + " 750 " + (105).ToString () + " 2");


			myFile.WriteLine ("TEXT 5 0 10 " + offset.ToString ().Trim () + " " + sintestazionedoc);
			offset = offset + 25;

			myFile.WriteLine ("TEXT 5 0 10 " + offset.ToString () + " Agente " + GestioneApplicazione.Cl_Applicazione.Codice_terminale.Trim () + " " + GestioneApplicazione.Cl_Applicazione.Nomeagente.Trim () + "  Targa: " + GestioneApplicazione.Cl_Applicazione.Obj_vendita.Targa);

			offset = offset + 25;
			// A lookup that throws prints an empty customer line and the header continues.
			try {



				MyDatabase.mycommand2.Parameters.Clear ();
				MyDatabase.mycommand2.CommandText = "SELECT * from AnagraficaClienti where trim(codice) = @codice";
				MyDatabase.mycommand2.Parameters.AddWithValue ("@codice", codcli);
					SqliteDataReader rc = MyDatabase.mycommand2.ExecuteReader ();
					// No match, for example when all customers are printed, gives the generic
					// open-items caption instead of a name.
					if (rc.Read ()) {

						myFile.WriteLine ("TEXT 5 0 10 " + offset.ToString () + "   Cliente: " + rc ["Ragionesociale1"].ToString ().Trim ());
					} else {
						myFile.WriteLine ("TEXT 5 0 10 " + offset.ToString () + "   Sospeso attuale dei clienti: ");

					}
					rc.Close ();
				MyDatabase.mycommand2.Parameters.Clear ();
			} catch {
				myFile.WriteLine ("TEXT 5 0 10 " + offset.ToString () + "   Cliente: ");
			}

			// Column headings box from offset to offset+40, headings 10 dots inside.
			offset = offset + 30;
			myFile.WriteLine ("BOX 0 " + offset.ToString () + " 750  " + Convert.ToString (offset + 40) + " 2");

			offset = offset + 10;

			myFile.WriteLine ("TEXT 5 0 5 " + offset.ToString () + " Scadenza");
			myFile.WriteLine ("TEXT 5 0 110 " + offset.ToString () + "   Documento");
			myFile.WriteLine ("TEXT 5 0 350 " + offset.ToString () + " Data Doc.");
			myFile.WriteLine ("TEXT 5 0 455 " + offset.ToString () + "     Importo");
			myFile.WriteLine ("TEXT 5 0 610 " + offset.ToString () + "   Incassato");

			myFile.WriteLine ("PRINT");
			
			// Body block of 1150 dots with its frame to y=1145; 43 rows of 24 dots from 30 fit
			// below it.
			offset = 40;

			myFile.WriteLine ("! 40 200 200 1150 1");
			myFile.WriteLine ("BOX 0 0 750 " + (1145).ToString () + " 2");

			

		}

		/// <summary>
		/// Writes the schedule footer: with VELLAVIA the branch name and address from SIAFIL, then
		/// a rule at y=65, a box from y=70 to y=135 and, when stampa is set, the totals. valoriz
		/// adds the amount due, which only the schedule mode prints.
		/// </summary>
		private void StampacalceScadenzario ( bool valorizzato, bool stampa, bool valoriz)
		{
		
			
			
			offset = 20;


			offset = 20;

			myFile.WriteLine ("! 40 200 200 200 1");
		
			// With VELLAVIA rows go 0, 22, 44, then 30 more; the totals land at 100 and 126
			// instead of 46 and 72.
			if (GestioneApplicazione.Cl_Applicazione.VELLAVIA) {
				offset = 0;
				myFile.WriteLine ("TEXT 5 0 25 " + offset.ToString ().Trim () + " Consegna da dipendenza/Filiale di: ");

				offset = offset + 22;

				try {
					myFile.WriteLine ("TEXT 5 0 25 " + offset.ToString ().Trim () + " " + IntestazioneFiliale1);

					offset = offset + 22;
					myFile.WriteLine ("TEXT 5 0 25 " + offset.ToString ().Trim () + " " + IntestazioneFiliale2);
				} catch {
				}
				offset = offset + 30;
			}
			// Rule and box are at fixed positions, so the branch lines above them share the same
			// 200-dot block.
			myFile.WriteLine ("LINE 0 65 750 65 2");
			myFile.WriteLine ("BOX 0 70 750 135 2");
		
			offset = offset + 26;

			// Balance is due minus collected, e.g. itotsca 300 and itotinc 120 print 180.00.
			if (stampa) {
				if (valoriz) {
					myFile.WriteLine ("TEXT 5 0 10 " + offset.ToString ().Trim () + "Tot. scaduto: " + String.Format ("{0:f2}", itotsca));
				}
				if (GestioneApplicazione.Cl_Applicazione.GestioneAbbuono) {
					myFile.WriteLine ("TEXT 5 0 280 " + offset.ToString ().Trim () + "Tot. incassato: " + String.Format ("{0:f2}", itotinc) + "( * Abbuno  " + string.Format ("{0:f2}", totabbuono) + ") ");
				} else {
					myFile.WriteLine ("TEXT 5 0 280 " + offset.ToString ().Trim () + "Tot. incassato: " + String.Format ("{0:f2}", itotinc));
				}
				offset = offset + 26;
				myFile.WriteLine ("TEXT 5 0 280 " + offset.ToString ().Trim () + "  Saldo: " + String.Format ("{0:f2}", (itotsca - itotinc)));
			}
		

			offset = offset + 26;

			offset = offset + 8;
			// Fixed rule at y=140 below the box.
			myFile.WriteLine ("TEXT 0 3 10 140 -----------------------------------------------------");
			offset = offset + 24;
			myFile.WriteLine ("PRINT");
			

		}


		/// <summary>
		/// Advances one 24-dot row and, after the 43rd row, ends the page with a footer without
		/// totals and a new header; offset and iline are passed by reference so the caller's
		/// counters move with it.
		/// </summary>
		private void f_SaltoPaginaScadenziario ( ref int offset, ref int iline, string numeroordine, bool scad)
		{
			offset = offset + 24;
			iline = iline + 1;
			// iline above 42 means 43 rows printed from y=30, ending near y=1062 under the 1145
			// frame.
			if (iline > 42) {
				myFile.WriteLine ("PRINT");
				StampacalceScadenzario (valorizzato, false, scad);
				StampaTestataScadenzario (valorizzato, 0, numeroordine);
				offset = 30;
				iline = 0;
			}
		}

		public StreamWriter StampaScadenzario (string numeroordine, bool tutti, bool scad)
		{
		
			bool uscita;
			int irowCount = 0;
			int iline = 0;

			double ttotimp, ttotsconto;
			ttotimp = 0;
			ttotsconto = 0;
			totabbuono = 0;


			try {

				
				uscita = false;
				itotsca = 0;
				itotinc = 0;
				// Only items of tipo '0' are listed, unless TALBELIO is set, in which case the
				// schedule lists every tipo.
				var sparam2 = "tipo='0' AND ";

				if (GestioneApplicazione.Cl_Applicazione.TALBELIO) {
					sparam2 = "";
				}
				IntestazioneFiliale1 = "";
				IntestazioneFiliale2 = "";
			
				// With VELLAVIA the branch name and address come from the first SIAFIL row,
				// upper-cased.
				if (GestioneApplicazione.Cl_Applicazione.VELLAVIA) {
					
					MyDatabase.mycommand2.CommandText = "SELECT * from SIAFIL";
					SqliteDataReader rsterm = MyDatabase.mycommand2.ExecuteReader();
					if (rsterm.Read()) {
						IntestazioneFiliale1 = rsterm["NOMECLIENTE"] == DBNull.Value ? "" : rsterm["NOMECLIENTE"].ToString().ToUpper();
						IntestazioneFiliale2 = rsterm["INDIRIZZOCLIENTE"] == DBNull.Value ? "" : rsterm["INDIRIZZOCLIENTE"].ToString().ToUpper();
					}
					rsterm.Close();

				}

				MyDatabase.mycommand.Parameters.Clear ();

				// Schedule mode lists every item with a non-zero importo, either for all customers
				// or for the one code.
				if (scad) {
					if (tutti) {
						MyDatabase.mycommand.CommandText = "SELECT  PARTITE.* , SiaClif.Codice ,SiaClif.Nome as NomeFat from partite left outer join Siaclif on (Siaclif.Codice=Partite.Cliente) where  (" + sparam2 + "     ( importo <0 or importo >0)) order by cliente, datadoc";

					} else {
						MyDatabase.mycommand.CommandText = "SELECT  PARTITE.* , SiaClif.Codice,SiaClif.Nome as NomeFat from partite left outer join Siaclif on (Siaclif.Codice=Partite.Cliente) where  (" + sparam2 + " cliente = @cliente  and ( importo <0 or importo >0)) order by cliente, datadoc";
						MyDatabase.mycommand.Parameters.AddWithValue ("@cliente", numeroordine);

					}

				} else {
					// Receipt mode keeps only tipo '0' items with a non-zero importo and a
					// non-zero totaleincasso.
					if (tutti) {
						MyDatabase.mycommand.CommandText = "SELECT  PARTITE.* , SiaClif.Codice,SiaClif.Nome as NomeFat from partite left outer join Siaclif on (Siaclif.Codice=Partite.Cliente) where   (tipo='0' and (importo <0 or importo>0))  and ( totaleincasso <> 0)order by cliente, datadoc";

					} else {
						MyDatabase.mycommand.CommandText = "SELECT  PARTITE.* , SiaClif.Codice,SiaClif.Nome  as NomeFat from partite left outer join Siaclif on (Siaclif.Codice=Partite.Cliente) where (cliente = @cliente ) and (tipo='0' and (importo <0 or importo>0))  and ( totaleincasso <> 0)order by cliente, datadoc";
						MyDatabase.mycommand.Parameters.AddWithValue ("@cliente", numeroordine);

					}
				}
				// Ordering by customer and document date keeps each customer's items together,
				// which the grouping below depends on.
				SqliteDataReader rs = MyDatabase.mycommand.ExecuteReader ();


				pagina = 0;
				irowCount = 0;
				stampacalce = false;

				try {
					totimp = 0;
					totiva = 0;
		
				
					var sl = "";
					sl = GestioneApplicazione.Cl_Applicazione.Codicegente;
					sl = sl + "/" ;
					if (scad) {
						sintestazionedoc = "Scadenzario al " + DateTime.Now.ToString ();
					
					} else {
						sintestazionedoc = "Ricevuta incassi del " + DateTime.Now.ToString ();

					}
					myFile = new StreamWriter (Path.Combine (GestioneApplicazione.Cl_Applicazione.Path_Dcim, "stampadoc.txt"), false, Encoding.ASCII);
					// Under one specific Societa setting the header goes to a separate
					// stampadoc2.txt through Obj_vendita.FileStampa2, which is closed here; the
					// main file gets only the body block and the rows start from 0.
					if (GestioneApplicazione.Cl_Applicazione.Societa.ToUpper ().IndexOf ("RUGIADA") >= 0) {
						 GestioneApplicazione.Cl_Applicazione.Obj_vendita.FileStampa2 = new StreamWriter (Path.Combine (GestioneApplicazione.Cl_Applicazione.Path_Dcim, "stampadoc2.txt"), false, Encoding.ASCII);
						
						int iPos = 0;
						iPos = 40;
						offset = 30;
						GestioneApplicazione.Cl_Applicazione.Obj_vendita.FileStampa2.WriteLine ("! 20 200 200 150 1 " + Convert.ToChar (13).ToString ());
					
						GestioneApplicazione.Cl_Applicazione.Obj_vendita.FileStampa2.WriteLine ("PCX 100 0 !<LOGO.PCX " + Convert.ToChar (13).ToString ());
					
						GestioneApplicazione.Cl_Applicazione.Obj_vendita.FileStampa2.WriteLine ("PRINT " + Convert.ToChar (13).ToString ());
						

						GestioneApplicazione.Cl_Applicazione.Obj_vendita.FileStampa2.WriteLine ("! " + Convert.ToString (iPos) + " 200 200 150 1");


						GestioneApplicazione.Cl_Applicazione.Obj_vendita.FileStampa2.WriteLine ("BOX 0 " + Convert.ToString (offset - 10) + " 750 " + (145).ToString () + " 2");


						GestioneApplicazione.Cl_Applicazione.Obj_vendita.FileStampa2.WriteLine ("TEXT 5 0 10 " + offset.ToString ().Trim () + " " + sintestazionedoc);
						offset = offset + 25;

						GestioneApplicazione.Cl_Applicazione.Obj_vendita.FileStampa2.WriteLine ("TEXT 5 0 10 " + offset.ToString () + " Agente " + GestioneApplicazione.Cl_Applicazione.Codice_terminale.Trim () + " " + GestioneApplicazione.Cl_Applicazione.Nomeagente.Trim () + "  Targa: " + GestioneApplicazione.Cl_Applicazione.Obj_vendita.Targa);

						offset = offset + 25;
						try {
							MyDatabase.mycommand2.Parameters.Clear ();
							MyDatabase.mycommand2.CommandText = "SELECT * from AnagraficaClienti where trim(codice) = @codice";
							MyDatabase.mycommand2.Parameters.AddWithValue ("@codice", numeroordine);
							SqliteDataReader rc = MyDatabase.mycommand2.ExecuteReader ();
							if (rc.Read ()) {

								GestioneApplicazione.Cl_Applicazione.Obj_vendita.FileStampa2.WriteLine ("TEXT 5 0 10 " + offset.ToString () + "   Cliente: " + rc ["Ragionesociale1"].ToString ().Trim ());
							} else {
								GestioneApplicazione.Cl_Applicazione.Obj_vendita.FileStampa2.WriteLine ("TEXT 5 0 10 " + offset.ToString () + "   Sospeso attuale dei clienti: ");

							}
							rc.Close ();
							MyDatabase.mycommand2.Parameters.Clear ();
						} catch {
							GestioneApplicazione.Cl_Applicazione.Obj_vendita.FileStampa2.WriteLine ("TEXT 5 0 10 " + offset.ToString () + "   Cliente: " );
						}
						offset = offset + 30;
						GestioneApplicazione.Cl_Applicazione.Obj_vendita.FileStampa2.WriteLine ("BOX 0 " + offset.ToString () + " 750  " + Convert.ToString (offset ) + " 2");

						offset = offset + 10;

						GestioneApplicazione.Cl_Applicazione.Obj_vendita.FileStampa2.WriteLine ("TEXT 5 0 5 " + offset.ToString () + " Scadenza");
						GestioneApplicazione.Cl_Applicazione.Obj_vendita.FileStampa2.WriteLine ("TEXT 5 0 110 " + offset.ToString () + "   Documento");
						GestioneApplicazione.Cl_Applicazione.Obj_vendita.FileStampa2.WriteLine ("TEXT 5 0 350 " + offset.ToString () + " Data Doc.");
						GestioneApplicazione.Cl_Applicazione.Obj_vendita.FileStampa2.WriteLine ("TEXT 5 0 455 " + offset.ToString () + "     Importo");
						GestioneApplicazione.Cl_Applicazione.Obj_vendita.FileStampa2.WriteLine ("TEXT 5 0 610 " + offset.ToString () + "   Incassato");

						GestioneApplicazione.Cl_Applicazione.Obj_vendita.FileStampa2.WriteLine ("PRINT");

						// Rows of the main file start from here, then move 10 dots down below.
						offset = 0;

						myFile.WriteLine ("! 40 200 200 1150 1");
						myFile.WriteLine ("BOX 0 0 750 " + (1145).ToString () + " 2");

						GestioneApplicazione.Cl_Applicazione.Obj_vendita.FileStampa2.Close ();

					} else {


						// Normal path: the header is written into the same file as the rows.
						StampaTestataScadenzario (valorizzato, 0, numeroordine);
					}

					totqta = 0;
					// Rows start 10 dots below the current offset.
					offset = offset + 10;
					string sritorno = "";
					while (rs.Read ()) {
						// On a change of customer the previous customer's subtotal of amounts and
						// collections is printed first, then a heading with code and name between
						// two rules.
						if (sritorno != rs ["cliente"].ToString ()) {
							if (sritorno != "") {
								f_SaltoPaginaScadenziario (ref offset, ref iline, numeroordine, scad);
								myFile.WriteLine ("TEXT 0 3 460 " + offset.ToString () + " " + String.Format ("{0:f2}", ttotimp).PadLeft (8, ' '));
								myFile.WriteLine ("TEXT 0 3 610 " + offset.ToString () + " " + String.Format ("{0:f2}", ttotsconto).PadLeft (8, ' '));
								f_SaltoPaginaScadenziario (ref offset, ref iline, numeroordine, scad);
							}
							// Per-customer subtotals restart at each new customer.
							ttotimp = 0;
							ttotsconto = 0;
							myFile.WriteLine ("TEXT 7 0 10 " + offset.ToString () + " ======================================================");
							offset = offset + 24;
							iline = iline + 1;
							myFile.WriteLine ("TEXT 7 0 10 " + offset.ToString () + " " + rs ["Cliente"].ToString () + " " + (rs ["NomeFat"] == DBNull.Value ? "" : rs ["NomeFat"].ToString ()));


							offset = offset + 24;
							iline = iline + 1;
							myFile.WriteLine ("TEXT 7 0 10 " + offset.ToString () + " ======================================================");

							f_SaltoPaginaScadenziario (ref offset, ref iline, numeroordine, scad);
							f_SaltoPaginaScadenziario (ref offset, ref iline, numeroordine, scad);
							sritorno = rs ["cliente"].ToString ();
						}
						try {
							var sf1 = "";
							// Due date as dd/MM/yy; a value that does not parse leaves the column
							// blank.
							sf1 = String.Format ("{0:d}", Convert.ToDateTime (rs ["DataScadenza"].ToString ()).ToString ("dd/MM/yy"));
							myFile.WriteLine ("TEXT 7 0 10 " + offset.ToString () + " " + sf1);
						} catch {
						}
						try {
							myFile.WriteLine ("TEXT 7 0 140 " + offset.ToString () + " " + rs ["numerodoc"].ToString ().Trim ());

						} catch {
						}
						try {
							var sf1 = "";
							sf1 = String.Format ("{0:d}", Convert.ToDateTime (rs ["DataDoc"].ToString ()).ToString ("dd/MM/yy"));
							myFile.WriteLine ("TEXT 7 0 340 " + offset.ToString () + " " + sf1);
						} catch {
						}
						try {
							myFile.WriteLine ("TEXT 0 3 460 " + offset.ToString () + " " + ((string.Format ("{0:f2}", decimal.Round (Convert.ToDecimal (rs ["importo"].ToString ()), 2)))).PadLeft (8, ' '));
						} catch {
						}
						// Collected per item is the sum of the collections whose type is not T,
						// with their write-offs; e.g. incasso1 100 of type C and incasso2 50 of
						// type T give 100.
						double sincsosp = 0, sabbuono = 0;
						try {
							if (rs ["tipoincasso1"].ToString () != "T") {
								sincsosp = sincsosp + (rs ["Incasso1"] == DBNull.Value ? 0 : Convert.ToDouble (rs ["Incasso1"].ToString ()));
								sabbuono = sabbuono + (rs["Abbuono"] == DBNull.Value ? 0 : Convert.ToDouble(rs["Abbuono"].ToString()));
							}
						} catch {
						}
						try {
							if (rs ["tipoincasso2"].ToString () != "T") {
								sincsosp = sincsosp + (rs ["Incasso2"] == DBNull.Value ? 0 : Convert.ToDouble (rs ["Incasso2"].ToString ()));
								sabbuono = sabbuono + (rs["Abbuono2"] == DBNull.Value ? 0 : Convert.ToDouble(rs["Abbuono2"].ToString()));
							}
						} catch {
						}
						try {
							if (rs ["tipoincasso3"].ToString () != "T") {
								sincsosp = sincsosp + (rs ["Incasso3"] == DBNull.Value ? 0 : Convert.ToDouble (rs ["Incasso3"].ToString ()));
								sabbuono = sabbuono + (rs["Abbuono3"] == DBNull.Value ? 0 : Convert.ToDouble(rs["Abbuono3"].ToString()));
							}
						} catch {
						}
						try {
							// Item collections go to the grand total itotinc and to the customer
							// subtotal; write-offs go to totabbuono.
							itotinc = itotinc + sincsosp;
							ttotsconto = ttotsconto + sincsosp;
							totabbuono = totabbuono + sabbuono;
							myFile.WriteLine ("TEXT 0 3 610 " + offset.ToString () + " " + (string.Format ("{0:f2}", sincsosp)).PadLeft (8, ' '));
						} catch {
						}
						try {

							// Amount due goes to the grand total itotsca and to the customer
							// subtotal.
							itotsca += Convert.ToDouble (rs ["importo"].ToString ().Trim ());
							ttotimp += Convert.ToDouble (rs ["importo"].ToString ().Trim ());
						} catch {
						}



						offset = offset + 24;
						iline = iline + 1;

						// Same page rule as f_SaltoPaginaScadenziario: a break after 43 rows, with
						// a footer without totals.
						if (iline > 42) {
							myFile.WriteLine ("PRINT");
							StampacalceScadenzario (valorizzato, false, scad);
							
							StampaTestataScadenzario (valorizzato, 0, numeroordine);
							offset = 30;
							iline = 0;
						}

					}

					rs.Close ();
					MyDatabase.mycommand.Parameters.Clear ();
					// The last customer's subtotal is printed only when all customers are listed;
					// for one customer the footer totals already carry it.
					if (sritorno != "" & tutti) {
						f_SaltoPaginaScadenziario (ref offset, ref iline, numeroordine, scad);
						myFile.WriteLine ("TEXT 0 3 460 " + offset.ToString () + " " + String.Format ("{0:f2}", ttotimp).PadLeft (8, ' '));
						myFile.WriteLine ("TEXT 0 3 610 " + offset.ToString () + " " + String.Format ("{0:f2}", ttotsconto).PadLeft (8, ' '));
						f_SaltoPaginaScadenziario (ref offset, ref iline, numeroordine, scad);
					}
				} finally {
					// Closes the last page and writes the footer with totals, then closes the
					// file; errors are swallowed so the writer is returned in any case.
					try {
						myFile.WriteLine ("PRINT");


						StampacalceScadenzario (valorizzato, true, scad);

						if (myFile != null) {
							myFile.Close ();
						} 
					} catch {
					}
				}
			} catch {
			}
			return myFile;
		}



		/// <summary>
		/// Prints one sales document snumero from header table stabella and returns the closed
		/// writer. It reads the header joined to the customer record, sets type, title, VAT figures
		/// and myCliente, counts the rows, then prints each article row with its free-of-charge,
		/// discount and lot lines, breaking pages after 29 lines. The footer totals appear once the
		/// last row is read.
		/// </summary>
		public StreamWriter Leggi_Documento_Stampa (string snumero, string stabella)
		{

			int numeroriga = 0;
			int contariga = 0;


			pagina = 1;


			totqta = 0;
			totqta2 = 0;
			totoma = 0;
			totven = 0;
			totsconti = 0;
			totimp = 0;
			totiva = 0;
			scontocassa = 0;
			irowCount = 0;
			stampacalce = false;
			sDescrizionePagamento = "";

			offset = 0;

			valoreomaggio = 0;

			TOTIMP = 0;
			TOTIVA = 0;
			INCASSATO = 0;

            // The document overwrites stampadoc.txt and is written as ASCII, so non-ASCII
            // characters become '?'.
            myFile = new StreamWriter(Path.Combine(GestioneApplicazione.Cl_Applicazione.Path_Dcim, "stampadoc.txt"), false, Encoding.ASCII);
            
            int iDescmax = 18;
            MyDatabase.mycommand.Parameters.Clear ();
            // The header is joined to the customer record, so a document whose customer code has
            // no match returns no row and none of the header fields below are read.
            MyDatabase.mycommand.CommandText = "SELECT A.*,B.* from " + stabella + " A , Anagraficaclienti B where A.numeroordine = @numeroordine And A.Codice_Cliente=B.Codice";
            MyDatabase.mycommand.Parameters.AddWithValue ("@numeroordine", snumero);
			SqliteDataReader rs = MyDatabase.mycommand.ExecuteReader ();
			if (rs.Read ()) {


				// Header letter to document type and title prefix: X, C, D, S, V, R, T, I, O or
				// empty, P and F; V prints as DDT like D.
				if (rs ["tipodocumento"] != DBNull.Value) {

					if (rs ["tipodocumento"].ToString () == "X") {
						Tpdoc = Tipo_Doc.XE;
						sintestazionedoc = "XE ";

					} else if (rs ["tipodocumento"].ToString () == "C")
					{

						Tpdoc = Tipo_Doc.CAR;
						sintestazionedoc = "Carico ";
					}else if (rs ["tipodocumento"].ToString () == "D") {

						Tpdoc = Tipo_Doc.DDT;
						sintestazionedoc = "DDT ";

					} else if (rs ["tipodocumento"].ToString () == "S") {

						Tpdoc = Tipo_Doc.SCO;
						sintestazionedoc = "SCO ";
 
					} else if (rs ["tipodocumento"].ToString () == "V") {
						Tpdoc = Tipo_Doc.DDTVAL;
						sintestazionedoc = "DDT ";
					} else if (rs ["tipodocumento"].ToString () == "R") {

						Tpdoc = Tipo_Doc.RESOCLI;
						sintestazionedoc = "Reso cliente ";
					} else if (rs ["tipodocumento"].ToString () == "T") {

						Tpdoc = Tipo_Doc.RESOMAG;
						sintestazionedoc = "Reso magazzino ";

					} else if (rs ["tipodocumento"].ToString () == "I") {

						Tpdoc = Tipo_Doc.INV;
						sintestazionedoc = "Inventario ";
					} else if (rs ["tipodocumento"].ToString () == "O" || rs ["tipodocumento"].ToString () == "") {

						Tpdoc = Tipo_Doc.ORD;
						sintestazionedoc = "Ordine ";
					} else if (rs ["tipodocumento"].ToString () == "P") {
						Tpdoc = Tipo_Doc.PRE;
						sintestazionedoc = "Prenotazione carico ";

					} else if (rs ["tipodocumento"].ToString () == "F") {
						Tpdoc = Tipo_Doc.FATT;
						sintestazionedoc = "FAT ";

					}
				}
				
				// Title: prefix, number, terminal code and date, e.g. DDT plus Nr 15/001 del
				// followed by data_ordine.
				sintestazionedoc = sintestazionedoc + " Nr " + rs ["NumeroDocumento"].ToString ().Trim () + "/" + GestioneApplicazione.Cl_Applicazione.Codice_terminale + " del " + rs ["data_ordine"].ToString ();

				if (rs ["Codice_Pagamento"] != DBNull.Value) {
					if (rs ["Codice_Pagamento"].ToString () != "") {
						sDescrizionePagamento = F_DesPag (rs ["Codice_Pagamento"].ToString ());
					}

				}
				// Payment description capped at 18 characters for the footer row.
				if (sDescrizionePagamento.Length > 18) {
					sDescrizionePagamento = sDescrizionePagamento.Substring (0, 18);
				}
				// Null header values become 0 or an empty string, so a missing VAT rate leaves its
				// footer row blank.
				scontocassa = rs ["scontocassa"] == DBNull.Value ? 0 : Convert.ToDecimal (rs ["scontocassa"].ToString());
				imponibile1 = rs ["imponibile1"] == DBNull.Value ? 0 : Convert.ToDouble (rs ["Imponibile1"].ToString ());
				imponibile2 = rs ["imponibile2"] == DBNull.Value ? 0 : Convert.ToDouble (rs ["Imponibile2"].ToString ());
				imponibile3 = rs ["imponibile3"] == DBNull.Value ? 0 : Convert.ToDouble (rs ["Imponibile3"].ToString ());
				perciva1 = rs ["perciva1"] == DBNull.Value ? "" : rs ["perciva1"].ToString ();
				perciva2 = rs ["perciva2"] == DBNull.Value ? "" : rs ["perciva2"].ToString ();
				perciva3 = rs ["perciva3"] == DBNull.Value ? "" : rs ["perciva3"].ToString ();
				iva1 = rs ["Iva1"] == DBNull.Value ? 0 : Convert.ToDouble (rs ["Iva1"].ToString ());
				iva2 = rs ["Iva2"] == DBNull.Value ? 0 : Convert.ToDouble (rs ["Iva2"].ToString ());
				iva3 = rs ["Iva3"] == DBNull.Value ? 0 : Convert.ToDouble (rs ["Iva3"].ToString ());

				// Document totals from the three VAT slots, e.g. 100 + 50 + 0 gives TOTIMP 150.
				TOTIMP = imponibile1 + imponibile2 + imponibile3;
				TOTIVA = iva1 + iva2 + iva3;
				INCASSATO = rs ["incassato"] == DBNull.Value ? 0 : Convert.ToDouble (rs ["incassato"].ToString ());

				// The customer object is rebuilt only when the join gave a company name; it feeds
				// the header's address blocks.
				if (rs ["RagioneSociale1"] != DBNull.Value) {
					myCliente = new AnagraficaClienti ();
					myCliente.Codice = rs ["Codice_Cliente"] == DBNull.Value ? "" : rs ["Codice_Cliente"].ToString ();
					myCliente.RagioneSociale1 = rs ["RagioneSociale1"] == DBNull.Value ? "" : rs ["RagioneSociale1"].ToString ();
					myCliente.Indirizzo = rs ["Indirizzo"] == DBNull.Value ? "" : rs ["Indirizzo"].ToString ();
					myCliente.Partiva = rs ["Partiva"] == DBNull.Value ? "" : rs ["Partiva"].ToString ();
					myCliente.Cap = rs ["Cap"] == DBNull.Value ? "" : rs ["Cap"].ToString ();
					myCliente.Provincia = rs ["Provincia"] == DBNull.Value ? "" : rs ["Provincia"].ToString ();
					myCliente.CodiceFiscale = rs ["CodiceFiscale"] == DBNull.Value ? "" : rs ["CodiceFiscale"].ToString ();
					myCliente.Citta = rs ["Citta"] == DBNull.Value ? "" : rs ["Citta"].ToString ();
				}
			}
			rs.Close ();
			MyDatabase.mycommand.Parameters.Clear ();

			// Types with a customer show addresses, prices, discounts and VAT; the others print
			// quantities and units only.
			if (Tpdoc == Tipo_Doc.DDT || Tpdoc == Tipo_Doc.SCO || Tpdoc == Tipo_Doc.DDTVAL || Tpdoc == Tipo_Doc.RESOCLI || Tpdoc == Tipo_Doc.ORD || Tpdoc == Tipo_Doc.FATT) {
				Stampa_IntestazioneCliente = true;
			} else {
				Stampa_IntestazioneCliente = false;
			}

			MyDatabase.mycommand2.Parameters.Clear ();
			// irowCount counts the document's rows; the detail loop sets stampacalce once its
			// counter reaches it, so the footer totals print after the last row.
			MyDatabase.mycommand2.CommandText = "SELECT count(numeroordine) as tot FROM RIGHE_ORDINI where NUMEROORDINE=@numeroordine";
			MyDatabase.mycommand2.Parameters.AddWithValue ("@numeroordine", snumero);
			SqliteDataReader rstocount = MyDatabase.mycommand2.ExecuteReader ();
			if (rstocount.Read ()) {

				irowCount = rstocount ["tot"] == DBNull.Value ? 0 : Convert.ToInt32(rstocount["tot"].ToString());
			}
			rstocount.Close ();

			// The @numeroordine bound for the count query is still on mycommand2 and is reused
			// here.
			MyDatabase.mycommand2.CommandText = "SELECT A.*, B.* FROM RIGHE_ORDINI A ,ARTICOLI B where A.Codice_Articolo_Ordine=B.Codice AND A.NUMEROORDINE=@numeroordine";

	
			SqliteDataReader rsSto = MyDatabase.mycommand2.ExecuteReader ();

			// The header resets the field offset to 40 for the first row; the argument passed is
			// not used.
			StampaTestata4pol (true, offset);

		
			while (rsSto.Read ()) {
			
				contariga = contariga + 1;
			
				// From the last row on, every footer printed shows the totals.
				if ((decimal)contariga >= irowCount) {
					stampacalce = true;
				}

				//**********  stampo il dettaglio...

				totqta = totqta + Convert.ToDecimal (rsSto ["quantita_ordine"].ToString ().Trim ()) + Convert.ToDecimal (rsSto ["quantita_omaggio_ordine"].ToString ().Trim ());
				// totqta on the line above adds sale and free-of-charge quantities; totoma keeps
				// the free part alone, e.g. 10 sold and 2 free add 12 to totqta and 2 to totoma.
				totoma = totoma + Convert.ToDecimal (rsSto ["quantita_omaggio_ordine"].ToString ().Trim ());

				try {
					totven = totven + Convert.ToDecimal (rsSto ["totale_riga"].ToString ().Trim ());
				} catch {
				}



				iDescmax = 18;

				// Unit price, reused below to value free-of-charge goods.
				double pu = Convert.ToDouble(rsSto["prezzo_unitario_ordine"].ToString().Trim());

				// Descriptions are cut to 18 characters so they end before the quantity column at
				// x=390.
				if (rsSto ["DESCRIZIONE"].ToString ().Trim ().Length > iDescmax) {
					myFile.WriteLine ("TEXT 7 0 24 " + offset.ToString () + " " + rsSto ["Codice_Articolo_Ordine"].ToString ().Trim () + " " + rsSto ["DESCRIZIONE"].ToString ().Trim ().Substring (0, iDescmax));
				} else {
					myFile.WriteLine ("TEXT 7 0 24 " + offset.ToString () + " " + rsSto ["Codice_Articolo_Ordine"].ToString ().Trim () + " " + rsSto ["DESCRIZIONE"].ToString ().Trim ());
				}




				// Sale quantity at x=390 marked V in the left strip; a zero quantity prints only
				// the letter.
				Stamparigaquantita4bis (rsSto ["quantita_ordine"].ToString ().Trim (), 390, "V");


				
				stampavalore (460, string.Format ("{0:f2}", Convert.ToDouble (rsSto ["prezzo_unitario_ordine"].ToString ().Trim ())).PadLeft(6, ' '));
				
				if (Stampa_IntestazioneCliente) {
					// The discount column shows scontop4 when it is positive, otherwise scontop1.
					if (Convert.ToDouble(rsSto["scontop4_ordine"].ToString()) > 0)
					{
						stampavalore (530, string.Format ("{0:f2}", Convert.ToDouble (rsSto ["scontop4_ordine"].ToString ().Trim ())).PadLeft(6, ' '));
					}
					else
					{
						stampavalore(530, string.Format("{0:f2}", Convert.ToDouble(rsSto["scontop1_ordine"].ToString().Trim())).PadLeft(6, ' '));
					}

					stampavalore (610, string.Format ("{0:f2}", Convert.ToDouble (rsSto ["Totale_Riga"].ToString ().Trim ())).PadLeft(8, ' '));
					stampavalore (720,string.Format("{0:f0}",Convert.ToDouble(rsSto["iva"].ToString().Trim())));

                    // Free goods are valued at the unit price, e.g. 2 free at 3.50 add 7.00.
                    valoreomaggio = valoreomaggio + Convert.ToDecimal(rsSto["quantita_omaggio_ordine"].ToString()) * Convert.ToDecimal(pu);

				}

				// A free-of-charge quantity gets its own row marked O, counted toward the page
				// limit.
				if (Convert.ToDecimal (rsSto ["quantita_omaggio_ordine"].ToString ()) > 0) {

					offset = offset + 22;
					numeroriga = numeroriga + 1;
					if (numeroriga > 28) {
						myFile.WriteLine ("PRINT");
						Stampacalce4pol (valorizzato, false);
						StampaTestata4pol (valorizzato, 0);

						offset = 30;
						numeroriga = 0;
					}

					Stamparigaquantita4bis (rsSto ["quantita_omaggio_ordine"].ToString ().Trim (), 390, "O");

				}
				// A second discount goes in the discount column one row lower; when a
				// free-of-charge row was just added it shares that row.
				if (Convert.ToDouble (rsSto ["scontop2_ordine"].ToString ().Trim ()) > 0) {
					if (Convert.ToDecimal (rsSto ["quantita_omaggio_ordine"].ToString ().Trim ()) == 0) {
						offset = offset + 22;
						numeroriga = numeroriga + 1;
						if (numeroriga > 28) {
							myFile.WriteLine ("PRINT");
							Stampacalce4pol (valorizzato, false);
							StampaTestata4pol (valorizzato, 0);
							offset = 30;
							numeroriga = 0;
						}
					}
					stampavalore (530, string.Format ("{0:f2}", Convert.ToDouble (rsSto ["scontop2_ordine"].ToString ().Trim ())).PadLeft (6, ' '));
				}

				// With lot management each lot of the article gets its own row, read from the _Sto
				// lot table when the header table name contains _STO after its first character.
				if (GestioneApplicazione.Cl_Applicazione.Obj_vendita.GestioneLotti) {
					MyDatabase.mycommand_inc.Parameters.Clear ();
					if (stabella.ToUpper ().IndexOf ("_STO") > 0) {
						MyDatabase.mycommand_inc.CommandText = "SELECT * FROM Righe_Ordini_LOTTI_Sto where trim(Codice_Articolo_ordine) =@articolo AND NumeroOrdine =@numeroordine AND quantita <>0";
                    }
					else {
						MyDatabase.mycommand_inc.CommandText = "SELECT * FROM Righe_Ordini_LOTTI where trim(Codice_Articolo_ordine) =@articolo AND NumeroOrdine =@numeroordine and quantita <>0";
					}
					MyDatabase.mycommand_inc.Parameters.AddWithValue ("@articolo", rsSto ["Codice_Articolo_ordine"].ToString ());
					MyDatabase.mycommand_inc.Parameters.AddWithValue ("@numeroordine", rsSto ["NumeroOrdine"].ToString ());

					SqliteDataReader rl = MyDatabase.mycommand_inc.ExecuteReader ();
					while (rl.Read ()) {

						offset = offset + 22;
						numeroriga = numeroriga + 1;
						if (numeroriga > 28) {
							myFile.WriteLine ("PRINT");
							Stampacalce4pol (valorizzato, false);
							StampaTestata4pol (valorizzato, 0);

							offset = 30;
							numeroriga = 0;
						}


						// Expiry printed as dd / MM / yyyy, or five spaces when null, followed by
						// the lot quantity.
						var s = rl ["Scadenza"] == DBNull.Value ? "     " : Convert.ToDateTime ((rl ["Scadenza"].ToString ())).ToString ("dd / MM / yyyy");

						Stampa_Lotto (offset, "Lotto: " + rl ["lotto"].ToString () + "  " + s + "     " + rl ["Quantita"].ToString ());
					}
					rl.Close ();
					MyDatabase.mycommand_inc.Parameters.Clear ();

				}

				// Rows step 22 dots; from y=40 the last printed row is at 656, and the 29th step
				// reaches 678 and breaks the page before writing there.
				offset = offset + 22;
				numeroriga = numeroriga + 1;
				if (numeroriga > 28) {

					myFile.WriteLine ("PRINT");
					Stampacalce4pol (valorizzato, false);
					StampaTestata4pol (valorizzato, 0);

					offset = 30;
					numeroriga = 0;
				}



			}


			rsSto.Close ();
			MyDatabase.mycommand2.Parameters.Clear ();

			// Ends the last body block, writes the footer and closes the file; errors here are
			// swallowed.
			try {
				myFile.WriteLine ("PRINT");

				Stampacalce4pol (valorizzato, false);
				
				if (myFile != null) {
					myFile.Close ();
				}
			} catch {
			}
			// The returned writer is already closed; the printable commands are in stampadoc.txt.
			return myFile;

		}
	}
}
