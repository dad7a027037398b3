using System;
using System.Collections.Generic;
using System.Threading;
using Android.App;
using Android.Content;
using Android.Net;
using Android.Telephony;
using Android.Views;
using Android.Webkit;
using Android.Widget;
using Calrotra;
using Xunit;

public class MainActivityTests
{
    const string Address = "http://127.0.0.1:18080/", Base = "http://127.0.0.1:18081/sistema/";

    /// <summary>
    /// A static constructor runs once for the class, so one listener serves every test.
    /// </summary>
    static MainActivityTests() => Central.PegaBase.Start(Address, new Dictionary<string, string> { ["111"] = Base });

    static MainActivity Start(string imei, bool online)
    {
        Environment.SetEnvironmentVariable("CON_CLIREMOTA", Address);
        var activity = new MainActivity();
        ((TelephonyManager)activity.GetSystemService(Context.TelephonyService)).DeviceId = imei;
        ((ConnectivityManager)activity.GetSystemService(Context.ConnectivityService)).ActiveNetworkInfo = online ? new NetworkInfo() : null;
        // Dialog.Latest is static and may still hold an earlier test's alert, which would end the
        // wait below at once.
        Dialog.Latest = null;
        activity.PerformCreate(null);
        // The lookup runs off the UI thread: wait for its alert or page.
        SpinWait.SpinUntil(() => Dialog.Latest != null || activity.FindViewById<WebView>(Resource.Id.webView).Url != null, 10000);
        return activity;
    }

    [Fact]
    public void AuthorisedDeviceOpensItsBase()
    {
        var activity = Start("111", true);
        var webView = activity.FindViewById<WebView>(Resource.Id.webView);
        Assert.Equal(ViewStates.Gone, activity.FindViewById<Button>(Resource.Id.button_send).Visibility);
        Assert.Equal(ViewStates.Visible, webView.Visibility);
        Assert.Equal(Base, webView.Url);
    }

    [Fact]
    public void UnknownDeviceGetsAlertWithItsImei()
    {
        var button = Start("222", true).FindViewById<Button>(Resource.Id.button_send);
        Assert.EndsWith("Seu IMEI é: 222", Dialog.Latest.Message);
        Assert.Equal("Tentar novamente...", button.Text);
        Assert.True(button.Enabled);
    }

    [Fact]
    public void OfflineStartAsksForInternet()
    {
        var button = Start("111", false).FindViewById<Button>(Resource.Id.button_send);
        Assert.Contains("conectado a internet", Dialog.Latest.Message);
        Assert.Equal("Tentar novamente...", button.Text);
        Assert.True(button.Enabled);
    }

    [Fact]
    public void RetryOnceOnlineOpensTheBase()
    {
        var activity = Start("111", false);
        ((ConnectivityManager)activity.GetSystemService(Context.ConnectivityService)).ActiveNetworkInfo = new NetworkInfo();
        var webView = activity.FindViewById<WebView>(Resource.Id.webView);
        activity.FindViewById<Button>(Resource.Id.button_send).PerformClick();
        SpinWait.SpinUntil(() => webView.Url != null, 10000);
        Assert.Equal(Base, webView.Url);
    }

    [Fact]
    public void PageBridgeCallsBackIntoThePage()
    {
        var webView = Start("111", true).FindViewById<WebView>(Resource.Id.webView);
        Assert.True(webView.WebViewClient.ShouldOverrideUrlLoading(webView, "hybrid:UpdateLabel?textbox=Olá 'x'"));
        Assert.Equal("javascript:SetLabelText('C\\u0023\\u0020says\\u0020\\u0022Ol\\u00e1\\u0020\\u0027x\\u0027\\u0022');", webView.Url);
        Assert.False(webView.WebViewClient.ShouldOverrideUrlLoading(webView, "http://127.0.0.1:18081/outra/"));
    }

    [Fact]
    public void UnreachableCentralGivesNoBase()
    {
        // Port 1 has no listener, so the lookup fails; Start sets the variable again, so later
        // tests are unaffected.
        Environment.SetEnvironmentVariable("CON_CLIREMOTA", "http://127.0.0.1:1/");
        Assert.Equal("", LoginService.BuscaCentral("111"));
    }
}
