/*
 * Activity that, on creation, reads the bundled asset SIACLI.419 through a StreamReader and passes
 * it to MyDatabase.Importa_File under the name SIACLI, then opens ElencoClienti.
 */
using System;
using Android.App;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Xamarin.Essentials;



using System.IO;
using System.Web.Services.Protocols;
using Android.Content;
using Newtonsoft.Json;
using C1.C1Zip;

using Uri = Android.Net.Uri;






namespace IxteNia



{
    [Activity(Label = ("Importazione"))]

   



    public class Importazione : Activity



    {


        protected override void OnCreate(Bundle bundle)


        {



            base.OnCreate(bundle);




            using (var sr = new StreamReader(this.Assets.Open("SIACLI.419")))

            {




                MyDatabase.Importa_File(sr, "SIACLI");




            }








            // This runs only after the import call returns and the reader is disposed.
            StartActivity(typeof(ElencoClienti
                ));

        }



    }

}
