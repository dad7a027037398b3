/*
 * Startup screen that checks connectivity, reads the device IMEI and asks LoginService for the
 * tracking system's address. When an address comes back, it hides the button and shows that
 * address in a WebView. CarregaSistema runs once from OnCreate and again on each button press, and
 * the offline and unauthorised paths re-enable the button as a retry. Pages in the WebView can
 * call back into C# by navigating to hybrid: URLs, which HybridWebViewClient intercepts.
 */
using System;

using Android.App;
using Android.Content;
using Android.Net;
using Android.OS;
using Android.Runtime;
using Android.Telephony;
using Android.Views;
using Android.Webkit;
using Android.Widget;
using System.Web;
using RestSharp;
using Newtonsoft.Json;
using Calrotra.Models;

namespace Calrotra
{
    [Activity (Label = "Rastreamento", MainLauncher = true,
               Theme="@android:style/Theme.NoTitleBar", Icon="@drawable/Icon", WindowSoftInputMode=Android.Views.SoftInput.AdjustResize,
               ScreenOrientation= Android.Content.PM.ScreenOrientation.Portrait,
               ConfigurationChanges = Android.Content.PM.ConfigChanges.ScreenSize | Android.Content.PM.ConfigChanges.Orientation)]
    public class MainActivity : Activity
    {        
        private WebView webView;
        private string DeviceId;
        private Button button;

        class HybridWebViewClient: WebViewClient
		{
			/// <summary>
			/// Returning true stops the WebView from loading the URL itself, while ordinary URLs
			/// return false and load normally. For "hybrid:UpdateLabel?textbox=Hi" the action is
			/// UpdateLabel, and the page's SetLabelText receives C# says "Hi". Other hybrid actions
			/// are swallowed without effect.
			/// </summary>
			public override bool ShouldOverrideUrlLoading(Android.Webkit.WebView webView, string url)
			{
				var hybridPrefix = "hybrid:";
				if (!url.StartsWith(hybridPrefix))
					return false;

				var tokens = url.Substring(hybridPrefix.Length).Split('?');
				var action = tokens[0];
				var data = HttpUtility.ParseQueryString(tokens.Length > 1 ? tokens[1] : "");
				if (action == "UpdateLabel")
				{
					var textBoxText = data["textbox"];
					var text = string.Format ("C# says \"{0}\"", textBoxText);
					var javascript = string.Format ("SetLabelText('{0}');", EscapeJavaScriptString(text));
					webView.LoadUrl ("javascript:" + javascript);						
				}
					
				return true;
			}

			private static string EscapeJavaScriptString(string value)
			{
				var builder = new System.Text.StringBuilder();
				foreach (char c in value ?? "")
				{
					if ((c >= 'a' && c <= 'z') || (c >= 'A' && c <= 'Z') || (c >= '0' && c <= '9'))
						builder.Append(c);
					else
						builder.Append("\\u").Append(((int)c).ToString("x4"));
				}
				return builder.ToString();
			}
		}
       protected override void OnCreate (Bundle bundle)
        {
            base.OnCreate (bundle);

            SetContentView(Resource.Layout.Main);                        
                                  
            button = FindViewById<Button>(Resource.Id.button_send);
            webView = FindViewById<WebView>(Resource.Id.webView);                                                

            webView.Settings.JavaScriptEnabled = true;
            webView.Settings.DomStorageEnabled = true;

            // Hidden until CarregaSistema gets a usable address.
            webView.Visibility = ViewStates.Gone;

			TelephonyManager telephonyManager = (TelephonyManager)GetSystemService(Context.TelephonyService);            
            DeviceId = telephonyManager.DeviceId;
            
            // Disabled while the first lookup runs, and only failure paths enable it again.
            button.Enabled = false;
            button.Text = "Por favor, aguarde processando...";
            button.Click += (sender, e) => { CarregaSistema(); };

            CarregaSistema();            
        }

        private async void CarregaSistema()
        {
            ConnectivityManager cm = (ConnectivityManager)GetSystemService(ConnectivityService);
            NetworkInfo activeNetwork = cm.ActiveNetworkInfo;            
            bool isOnline = (activeNetwork != null && activeNetwork.IsConnectedOrConnecting);
            if (!isOnline)
            {
                button.Text =  "Tentar novamente...";
                button.Enabled = true;
                AlertDialog.Builder builder = new AlertDialog.Builder(this);
                builder.SetTitle("Atenção");
                builder.SetMessage("Para utilizar o aplicativo é necessário que esteja conectado a internet");
                builder.SetNegativeButton("ok", (senderAlert, args) => { });                
                Dialog dialog = builder.Create();
                dialog.Show();
            }
            else
            {
                // An empty IMEI changes the text but not Enabled, so on the first call the button
                // stays disabled.
                if(!string.IsNullOrEmpty(DeviceId))
                {
                    // The lookup does blocking network I/O, so it runs on a pool thread, and
                    // awaiting resumes on the UI thread before views are touched.
                    string link = await System.Threading.Tasks.Task.Run(() => LoginService.BuscaCentral(DeviceId));
                    if (string.IsNullOrEmpty(link))
                    {
                        button.Text =  "Tentar novamente...";
						button.Enabled = true;
						AlertDialog.Builder builder = new AlertDialog.Builder(this);
						builder.SetTitle("Atenção");
						builder.SetMessage("Seu Aplicativo ainda não foi autorizado a utilizar o Sistema de Rastreamento! Por favor entrar em contato com a Central de Atendimento e solicitar a liberação do acesso para o equipamento (imei). Seu IMEI é: " + DeviceId );
						builder.SetNegativeButton("ok", (senderAlert, args) => { });
						Dialog dialog = builder.Create();
						dialog.Show();                        
                    }
                    else
                    {
                        button.Text = "";
                        button.Visibility = ViewStates.Gone;
                        webView.Visibility = ViewStates.Visible;
                        // The client is attached before loading so hybrid: links in the loaded
                        // page are intercepted.
                        webView.SetWebViewClient(new HybridWebViewClient());
                        webView.LoadUrl(link);   
                    }
                }                
                else
                    button.Text = "Não foi possível ler o IMEI deste aparelho.";
            }                        
        }                        
    }
}
