using Xamarin.Forms.Xaml;

namespace Student360Mobile
{
    /// <summary>
    /// C# access to the translations the XAML reads through {i18n:Translate}.
    /// </summary>
    internal static class i18n
    {
        public static string Translate(string key) => (string)((IMarkupExtension)new TranslateExtension { Text = key }).ProvideValue(null);
    }
}
