/*
 * Subclasses the Xamarin.Forms WebView without adding behaviour, so it acts identically.
 */
using Xamarin.Forms;

namespace Student360Mobile.CustomControls
{
    public class ExtendedWebView : WebView
    {
        public ExtendedWebView()
        {
        }
    }
}
