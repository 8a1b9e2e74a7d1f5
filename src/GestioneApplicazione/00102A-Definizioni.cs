/*
 * Plain field record for a header: a code, two names and address details, all strings.
 */
namespace IxteNia.GestioneApplicazione
{
	public class TRecord_Intestazione
	{
		public string Codice; 
		public string Nome; 
		public string Nome2;
		public string Indirizzo; 
		public string Cap; 
		public string Localita; 
		public string Provincia; 
		public string Piva; 
	}
}
