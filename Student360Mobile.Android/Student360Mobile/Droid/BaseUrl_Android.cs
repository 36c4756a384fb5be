/*
 * Supplies the Android asset folder URL as the base for local content.
 */
using Student360Mobile.Interfaces;

namespace Student360Mobile.Droid
{
    public class BaseUrl_Android : IBaseUrl
    {
        public string Get() { return "file:///android_asset/"; }
    }
}
