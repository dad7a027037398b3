// Stand-in for Android (Mono.Android): the device and framework members that the app calls, so that it runs off a device.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Android.Content;
using Android.Content.PM;
using Android.Net;
using Android.OS;
using Android.Telephony;
using Android.Views;

namespace Android.App
{
    public class ActivityAttribute : Attribute
    {
        public string Label, Theme, Icon;
        public bool MainLauncher;
        public SoftInput WindowSoftInputMode;
        public ScreenOrientation ScreenOrientation;
        public ConfigChanges ConfigurationChanges;
    }

    public class Activity : Context
    {
        private readonly Dictionary<int, View> views = new Dictionary<int, View>();

        protected virtual void OnCreate(Bundle bundle) { }

        // The host's start of the activity.
        public void PerformCreate(Bundle bundle) => OnCreate(bundle);

        /// <summary>
        /// Unlike Android, which inflates compiled layouts, this reads the layout's .axml file from
        /// the output folder and creates a view only for elements that have an android:id and name
        /// a class in Android.Widget or Android.Webkit.
        /// </summary>
        public void SetContentView(int layoutResId)
        {
            var resource = GetType().Assembly.GetTypes().First(t => t.Name == "Resource");
            var layout = resource.GetNestedType("Layout").GetFields().First(f => (int)f.GetValue(null) == layoutResId).Name;
            XNamespace android = "http://schemas.android.com/apk/res/android";
            foreach (var element in XDocument.Load(Path.Combine(AppContext.BaseDirectory, "Resources", "layout", layout + ".axml")).Descendants())
            {
                var id = (string)element.Attribute(android + "id");
                var type = Type.GetType("Android.Widget." + element.Name.LocalName) ?? Type.GetType("Android.Webkit." + element.Name.LocalName);
                if (id != null && type != null)
                    views[(int)resource.GetNestedType("Id").GetField(id.Split('/')[1]).GetValue(null)] = (View)Activator.CreateInstance(type);
            }
        }

        public T FindViewById<T>(int id) where T : View => views.TryGetValue(id, out var view) ? view as T : null;
    }

    public class Dialog
    {
        public static Dialog Latest;
        public string Title, Message;

        public void Show()
        {
            Latest = this;
            Console.WriteLine(Title + ": " + Message);
        }
    }

    public class AlertDialog : Dialog
    {
        public class Builder
        {
            private readonly AlertDialog dialog = new AlertDialog();

            public Builder(Context context) { }
            public Builder SetTitle(string title) { dialog.Title = title; return this; }
            public Builder SetMessage(string message) { dialog.Message = message; return this; }
            /// <summary>
            /// The text and handler are ignored, so the dialog gets no button, unlike Android.
            /// </summary>
            public Builder SetNegativeButton(string text, EventHandler<DialogClickEventArgs> handler) => this;
            public AlertDialog Create() => dialog;
        }
    }
}

namespace Android.Content
{
    public class Context
    {
        public const string TelephonyService = "phone", ConnectivityService = "connectivity";
        private readonly Dictionary<string, object> services = new Dictionary<string, object>
        {
            [TelephonyService] = new TelephonyManager(),
            [ConnectivityService] = new ConnectivityManager()
        };

        /// <summary>
        /// An unknown name throws here, where Android returns null.
        /// </summary>
        public object GetSystemService(string name) => services[name];
    }

    public class DialogClickEventArgs : EventArgs { }
}

namespace Android.Content.PM
{
    public enum ScreenOrientation { Portrait }
    public enum ConfigChanges { Orientation = 1, ScreenSize = 2 }
}

namespace Android.Net
{
    public class ConnectivityManager
    {
        public NetworkInfo ActiveNetworkInfo { get; set; }
    }

    public class NetworkInfo
    {
        public bool IsConnectedOrConnecting { get; set; } = true;
    }
}

namespace Android.OS
{
    public class Bundle { }
}

namespace Android.Runtime
{
    public static class ResourceIdManager
    {
        public static void UpdateIdValues() { }
    }
}

namespace Android.Telephony
{
    public class TelephonyManager
    {
        public string DeviceId { get; set; }
    }
}

namespace Android.Views
{
    public enum ViewStates { Visible, Gone }
    public enum SoftInput { AdjustResize }

    public class View
    {
        public ViewStates Visibility { get; set; }
    }
}

namespace Android.Widget
{
    public class Button : View
    {
        public bool Enabled { get; set; } = true;
        public string Text { get; set; }
        public event EventHandler Click;

        public void PerformClick() => Click?.Invoke(this, EventArgs.Empty);
    }
}

namespace Android.Webkit
{
    public class WebSettings
    {
        public bool JavaScriptEnabled { get; set; }
        public bool DomStorageEnabled { get; set; }
    }

    public class WebViewClient
    {
        public virtual bool ShouldOverrideUrlLoading(WebView view, string url) => false;
    }

    public class WebView : View
    {
        public WebSettings Settings { get; } = new WebSettings();
        public WebViewClient WebViewClient { get; private set; }
        public string Url { get; private set; }

        public void SetWebViewClient(WebViewClient client) => WebViewClient = client;

        /// <summary>
        /// Only records and prints the URL, unlike Android: no page loads and no script runs.
        /// </summary>
        public void LoadUrl(string url)
        {
            Url = url;
            Console.WriteLine("WebView: " + url);
        }
    }
}
