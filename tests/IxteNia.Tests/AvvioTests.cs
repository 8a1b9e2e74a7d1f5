/*
 * Checks database creation and upgrade at app start. The first MainMenu start must leave a
 * database file whose PARAMETRI reports VERSIONEDB 80, and a restart must keep both the version
 * and edited data. A PARAMETRI table without the newer columns must gain them with defaults. Every
 * layout and string resource must also load. Dati.Chiudi comes before each restart so the next
 * Host.Start opens the file again.
 */
using System.IO;
using Android.App;
using Android.Widget;
using Xunit;

namespace IxteNia.Tests
{
    public class AvvioTests
    {
        [Fact]
        public void Primo_avvio_crea_il_database_allineato_e_il_secondo_lo_conserva()
        {
            Dati.Nuova();
            Host.Start(typeof(MainMenu));

            Assert.True(File.Exists(Dati.Db));
            Assert.Equal("80", Dati.Valore("SELECT VERSIONEDB FROM PARAMETRI"));

            Dati.Esegui("UPDATE PARAMETRI SET NOME_AGENTE = 'ROSSI'");
            // Closing before the second start makes the menu read the database again, so the name
            // set by the UPDATE must reach lblAgente_Main.
            Dati.Chiudi();
            var menu = Host.Start(typeof(MainMenu));

            Assert.Equal("80", Dati.Valore("SELECT VERSIONEDB FROM PARAMETRI"));
            Assert.Equal("ROSSI", menu.FindViewById<TextView>(Resource.Id.lblAgente_Main).Text);
        }

        [Fact]
        public void Un_database_vecchio_senza_versione_riceve_le_colonne_di_PARAMETRI()
        {
            Dati.Nuova();
            Host.Start(typeof(MainMenu));
            // PARAMETRI di una versione vecchia: senza VERSIONEDB e senza le colonne della versione 1
            Dati.Chiudi();
            Dati.Esegui("DROP TABLE PARAMETRI; CREATE TABLE PARAMETRI (TERMINALE varchar(3), AGENTE varchar(4), NOME_AGENTE varchar(30)); INSERT INTO PARAMETRI VALUES ('029', '029', 'ROSSI')");
            Host.Start(typeof(MainMenu));

            // Expected defaults in column order are N, 0, 5, 1, 0, which the row inserted with
            // only three columns must receive from the upgrade.
            Assert.Equal("N|0|5|1|0", Dati.Valore("SELECT ABBUONO || '|' || SCEGLIORDINITRASM || '|' || POSISCQTA || '|' || visualizzareparto || '|' || GESTIONE_BLU FROM PARAMETRI"));
        }

        [Fact]
        public void Ogni_layout_e_ogni_testo_delle_risorse_si_caricano()
        {
            Dati.Nuova();
            var menu = Host.Start(typeof(MainMenu));
            foreach (var f in typeof(Resource.Layout).GetFields())
                Assert.NotNull(menu.LayoutInflater.Inflate((int)f.GetValue(null), null));
            foreach (var f in typeof(Resource.String).GetFields())
                Assert.NotEqual("", menu.GetString((int)f.GetValue(null)));
        }
    }
}
