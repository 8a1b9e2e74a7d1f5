/*
 * Shows the terminal, agent, FTP and wifi FTP settings held in Cl_Applicazione statics, with every
 * field locked until the password typed in edtPassword passes the day's check. The request button
 * only unlocks the fields. The save button checks the password again, copies the fields back,
 * persists them through MyDatabase.Salva_Parametri and closes the screen. The printer
 * configuration button works without the password.
 */
using System;

using Android.App;
using Android.Content;
using Android.OS;
using Android.Widget;
using IxteNia.GestioneApplicazione;

namespace IxteNia
{
	// Parametri del terminale (tabella PARAMETRI): terminale, agente, FTP e FTP wifi.
	// I campi si sbloccano e si salvano solo con la password del giorno (Cl_Applicazione.f_Password_Oggi_Ok).
	[Activity (Label = "Parametri")]
	public class Parametri : Activity
	{
		EditText edtPassword;
		/// <summary>
		/// Views switched together by Abilita. The save button is in this list, so it cannot be
		/// pressed until the fields are unlocked. A new field has to be added here to be locked and
		/// unlocked with the others.
		/// </summary>
		static readonly int[] campi = {
			Resource.Id.edtCodiceTerminale, Resource.Id.edtcodiceagente, Resource.Id.edtNomeAgente,
			Resource.Id.edtHostFTP, Resource.Id.edtUserFTP, Resource.Id.edtPasswordFTP, Resource.Id.edtSottodirectoryFTP,
			Resource.Id.chkrxtxFTP, Resource.Id.chkusessl,
			Resource.Id.edtHostFTPwifi, Resource.Id.edtUserFTPwifi, Resource.Id.edtPasswordFTPwifi, Resource.Id.btnsalva };

		protected override void OnCreate (Bundle savedInstanceState)
		{
			base.OnCreate (savedInstanceState);
			SetContentView (Resource.Layout.Parametri);

			edtPassword = FindViewById<EditText> (Resource.Id.edtPassword_Parametri);
			Testo (Resource.Id.edtCodiceTerminale).Text = Cl_Applicazione.Codice_terminale;
			Testo (Resource.Id.edtcodiceagente).Text = Cl_Applicazione.Codicegente;
			Testo (Resource.Id.edtNomeAgente).Text = Cl_Applicazione.Nomeagente;
			Testo (Resource.Id.edtHostFTP).Text = Cl_Applicazione.HostFTP;
			Testo (Resource.Id.edtUserFTP).Text = Cl_Applicazione.UserFTP;
			Testo (Resource.Id.edtPasswordFTP).Text = Cl_Applicazione.PasswordFTP;
			Testo (Resource.Id.edtSottodirectoryFTP).Text = Cl_Applicazione.SottodirectoryFTP;
			Testo (Resource.Id.edtHostFTPwifi).Text = Cl_Applicazione.HostFTPWIFI;
			Testo (Resource.Id.edtUserFTPwifi).Text = Cl_Applicazione.UserFTPWIFI;
			Testo (Resource.Id.edtPasswordFTPwifi).Text = Cl_Applicazione.PasswordFTPWIFI;
			FindViewById<CheckBox> (Resource.Id.chkrxtxFTP).Checked = Cl_Applicazione.rxtx;
			FindViewById<CheckBox> (Resource.Id.chkusessl).Checked = Cl_Applicazione.UseSSL;
			// The fields start locked but already show the current values.
			Abilita (false);

			FindViewById<Button> (Resource.Id.btnRichiediPwd).Click += delegate {
				if (Password_Ok ())
					Abilita (true);
			};
			FindViewById<Button> (Resource.Id.btnsalva).Click += delegate {
				// The password box is not in campi and stays editable after unlocking, so save
				// checks the password again instead of trusting the unlock.
				if (!Password_Ok ())
					return;
				Cl_Applicazione.Codice_terminale = Testo (Resource.Id.edtCodiceTerminale).Text.Trim ();
				Cl_Applicazione.Codicegente = Testo (Resource.Id.edtcodiceagente).Text.Trim ();
				// Names and passwords are stored as typed. Codes, hosts, users and the
				// subdirectory are trimmed.
				Cl_Applicazione.Nomeagente = Testo (Resource.Id.edtNomeAgente).Text;
				Cl_Applicazione.HostFTP = Testo (Resource.Id.edtHostFTP).Text.Trim ();
				Cl_Applicazione.UserFTP = Testo (Resource.Id.edtUserFTP).Text.Trim ();
				Cl_Applicazione.PasswordFTP = Testo (Resource.Id.edtPasswordFTP).Text;
				Cl_Applicazione.SottodirectoryFTP = Testo (Resource.Id.edtSottodirectoryFTP).Text.Trim ();
				Cl_Applicazione.HostFTPWIFI = Testo (Resource.Id.edtHostFTPwifi).Text.Trim ();
				Cl_Applicazione.UserFTPWIFI = Testo (Resource.Id.edtUserFTPwifi).Text.Trim ();
				Cl_Applicazione.PasswordFTPWIFI = Testo (Resource.Id.edtPasswordFTPwifi).Text;
				Cl_Applicazione.rxtx = FindViewById<CheckBox> (Resource.Id.chkrxtxFTP).Checked;
				Cl_Applicazione.UseSSL = FindViewById<CheckBox> (Resource.Id.chkusessl).Checked;
				// Salva_Parametri takes no arguments, so every static above must be assigned
				// before this call.
				MyDatabase.Salva_Parametri ();
				Toast.MakeText (this, "Parametri salvati", ToastLength.Short).Show ();
				Finish ();
			};
			// la configurazione della stampante non chiede la password
			FindViewById<Button> (Resource.Id.btnprint).Click += delegate {
				StartActivity (new Intent (this, typeof (Configurazione)));
			};
		}

		EditText Testo (int id)
		{
			return FindViewById<EditText> (id);
		}

		bool Password_Ok ()
		{
			// On failure this shows a toast and returns false. Both callers rely on the false to
			// stop.
			if (Cl_Applicazione.f_Password_Oggi_Ok (edtPassword.Text))
				return true;
			Toast.MakeText (this, "Password errata", ToastLength.Short).Show ();
			return false;
		}

		void Abilita (bool abilita)
		{
			foreach (int id in campi)
				FindViewById (id).Enabled = abilita;
		}
	}
}
