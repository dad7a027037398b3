/*
 * Asks a remote tracking server which system address belongs to a device. BuscaCentral posts the
 * IMEI as a form field, reads a JSON reply with Status and Base, and returns Base or an empty
 * string.
 */
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Webkit;
using Android.Widget;
using System.Web;
using RestSharp;
using Newtonsoft.Json;
using Calrotra.Models;

namespace Calrotra
{
    public class LoginService
    {
        /// <summary>
        /// Shape of the server's JSON reply: Status "1" marks an authorised device, and Base
        /// carries the address to open.
        /// </summary>
        public class Sistema
        {            
           public string Status { get; set; }
            public string Base { get; set; }
        }

      public static string BuscaCentral(string imei)
        {                 
            // The CON_CLIREMOTA environment variable can replace the built-in server root.
            string CON_CLIREMOTA = System.Environment.GetEnvironmentVariable("CON_CLIREMOTA") ?? "https://www.tracking.example/";
            string CON_USEWEB = "APP/PegaBase.php";
            var client = new RestClient(CON_CLIREMOTA);
            var request = new RestRequest(CON_USEWEB, Method.POST);
            request.AddParameter("IMEI", imei);
            var response = client.Execute(request);
            var retorno = response.Content;
            Sistema itens = null;
            try { itens = JsonConvert.DeserializeObject<Sistema>(retorno); } catch (JsonException) { }
            // Any other reply ends in an empty string, including JSON that fails to parse, and the
            // caller treats that as not authorised.
            if (itens != null && itens.Status == "1" && !string.IsNullOrEmpty(itens.Base))
            {
                return itens.Base;
            }
            return "";
        }
    }
}
