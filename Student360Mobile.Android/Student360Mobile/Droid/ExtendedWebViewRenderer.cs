/*
 * Renders ExtendedWebView on Android so its height follows its content. Each new element gets a
 * WebViewClient bound to it. When a page finishes loading, that client asks the page for
 * document.body.scrollHeight through JavaScript and writes the number into HeightRequest on the
 * main thread.
 */
using Android.Content;
using Android.Webkit;
using Student360Mobile.CustomControls;
using System;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;

namespace Student360Mobile.Droid
{
    public class ExtendedWebViewRenderer : WebViewRenderer
    {
        private ExtendedWebView _xwebView;
        private Android.Webkit.WebView _webView;
        private readonly Context _context;

        public ExtendedWebViewRenderer() : base(null)
        {

        }

        public ExtendedWebViewRenderer(Context context) : base(context)
        {
            _context = context;
        }

        protected override void OnElementChanged(ElementChangedEventArgs<Xamarin.Forms.WebView> e)
        {
            // A null argument skips setup entirely, the base call included.
            if (e == null)
                return;

            base.OnElementChanged(e);
            Control.Settings.SetRenderPriority(Android.Webkit.WebSettings.RenderPriority.High);

            _xwebView = e.NewElement as ExtendedWebView;
            _webView = Control;

            // The client is attached whenever a new element arrives, so it stays bound to the
            // current ExtendedWebView.
            if (e.NewElement != null)
            {
                _webView.SetWebViewClient(new ExtendedWebViewClient(_xwebView));
                _webView.RequestLayout();
            }
        }

        class ExtendedWebViewClient : Android.Webkit.WebViewClient
        {
            readonly ExtendedWebView xwebView;

            public ExtendedWebViewClient(ExtendedWebView webView)
            {
                xwebView = webView;
            }

            public override async void OnPageFinished(Android.Webkit.WebView view, string url)
            {
                view.Settings.JavaScriptEnabled = true;
                view.Settings.DomStorageEnabled = true;
                // The height drops to 0 first; if the measurement below throws, the error is
                // swallowed and the height stays 0.
                xwebView.HeightRequest = 0;

                // Waits 100 ms before the measurement is queued.
                await Task.Delay(100);
                try
                {
                    // EvaluateJavaScriptAsync and HeightRequest are Forms calls, so they run on
                    // the main thread.
                    Device.BeginInvokeOnMainThread(async () =>
                    {
                        try
                        {
                            var size = await xwebView.EvaluateJavaScriptAsync("(function(){return document.body.scrollHeight;})()");
                            // The script's result arrives as text, so for example "1532" becomes a
                            // HeightRequest of 1532.
                            xwebView.HeightRequest = Convert.ToDouble(size);
                        }
                        catch (Exception)
                        {
                        }
                    });
                }
                catch (Exception ex)
                {
                }
                base.OnPageFinished(view, url);
            }
        }
    }
}
