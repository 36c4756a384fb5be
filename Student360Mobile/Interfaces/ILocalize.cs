using System.Globalization;

namespace Student360Mobile.Interfaces
{
    /// <summary>
    /// ILocalize implements the platform specific interface
    /// of getting the current locale of a device
    /// and implementing a custom DependancyService to inject the platform specific code into the shared code.
    /// </summary>
    public interface ILocalize
    {
        CultureInfo GetCurrentCultureInfo();

        void SetLocale(CultureInfo ci);
    }
}
