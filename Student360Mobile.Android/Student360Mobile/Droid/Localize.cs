using System.Globalization;
using System.Threading;
using Student360Mobile.Interfaces;

namespace Student360Mobile.Droid
{
    public class Localize : ILocalize
    {
        /// <summary>
        /// The device language as a .NET culture: Java's "en_US" becomes "en-US"; a name .NET does
        /// not know falls back to the language alone, then to English.
        /// </summary>
        public CultureInfo GetCurrentCultureInfo()
        {
            var locale = Java.Util.Locale.Default;
            try
            {
                return new CultureInfo(locale.ToString().Replace("_", "-"));
            }
            catch (CultureNotFoundException)
            {
                try
                {
                    return new CultureInfo(locale.Language);
                }
                catch (CultureNotFoundException)
                {
                    return new CultureInfo("en");
                }
            }
        }

        public void SetLocale(CultureInfo ci)
        {
            Thread.CurrentThread.CurrentCulture = ci;
            Thread.CurrentThread.CurrentUICulture = ci;
        }
    }
}
