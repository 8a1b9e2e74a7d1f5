using Java.Util;

namespace IxteNia
{
    // tipo di servizio bluetooth usato per stampare
    public enum ServiceType
    {
        /// <summary>
        /// The only member has value 0, so a ServiceType field that was never assigned already
        /// reads as SerialPrint.
        /// </summary>
        SerialPrint
    }

    // indice della stampante che si sta configurando (0 = stampante 1, 1 = stampante 2)
    public static class CommonVars
    {
        public static int _printerIndex;
    }

    // dati della stampante 1 (salvati nelle preferenze "PRINTER1", vedi Utils.LoadConfig)
    public static class Printer1Data
    {
        public static string Name;
        public static string MACAddress;
        /// <summary>
        /// Uuid and SvcType are just stored here. The same four fields are repeated in
        /// Printer2Data.
        /// </summary>
        public static UUID Uuid;
        public static ServiceType SvcType;
    }

    // dati della stampante 2
    public static class Printer2Data
    {
        public static string Name;
        public static string MACAddress;
        public static UUID Uuid;
        public static ServiceType SvcType;
    }
}
