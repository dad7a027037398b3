// The Android host's part: launches MainActivity on the stand-in device, then takes `tap`, `offline`, `online` or a link that the page follows.
using System;
using Android.Content;
using Android.Net;
using Android.Telephony;
using Android.Webkit;
using Android.Widget;
using Calrotra;

var activity = new MainActivity();
((TelephonyManager)activity.GetSystemService(Context.TelephonyService)).DeviceId = args[0];
var network = (ConnectivityManager)activity.GetSystemService(Context.ConnectivityService);
network.ActiveNetworkInfo = args.Length > 1 && args[1] == "offline" ? null : new NetworkInfo();
activity.PerformCreate(null);
var button = activity.FindViewById<Button>(Resource.Id.button_send);
var webView = activity.FindViewById<WebView>(Resource.Id.webView);
// Starting from an empty line prints the state once before any input; the loop ends when input
// closes and ReadLine gives null.
for (string line = ""; line != null; line = Console.ReadLine())
{
    if (line == "tap")
        button.PerformClick();
    else if (line == "offline" || line == "online")
        network.ActiveNetworkInfo = line == "online" ? new NetworkInfo() : null;
    else if (line != "" && webView.WebViewClient?.ShouldOverrideUrlLoading(webView, line) != true)
        webView.LoadUrl(line);
    Console.WriteLine($"Botão: \"{button.Text}\" {button.Visibility} enabled={button.Enabled} | WebView: {webView.Visibility} {webView.Url}");
}
