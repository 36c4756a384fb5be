/*
 * XAML markup extension that treats Text as a key into the embedded AppResources table and returns
 * the localized string, falling back to the key itself, with non-blank Parameter appended after a
 * space.
 */
using System;
using System.Globalization;
using System.Reflection;
using System.Resources;
using Student360Mobile.Interfaces;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Student360Mobile
{
    [ContentProperty("Text")]
    internal class TranslateExtension : IMarkupExtension
    {
        readonly CultureInfo ci;
        const string ResourceId = "Student360Mobile.Resx.AppResources";

        public TranslateExtension()
        {
            // On other platforms ci stays null, and GetString then uses the current UI culture.
            if (Device.RuntimePlatform == Device.iOS || Device.RuntimePlatform == Device.Android)
            {
                //Language change management for Android and iOS done here.
                ci = Xamarin.Forms.DependencyService.Get<ILocalize>().GetCurrentCultureInfo();
            }
        }

        public string Text { get; set; }
        public string Parameter { get; set; }

        /// <summary>
        /// Shared across all instances and built on the first lookup.
        /// </summary>
        static readonly Lazy<ResourceManager> ResMgr =
            new Lazy<ResourceManager>(
                () => new ResourceManager(ResourceId, typeof(TranslateExtension).GetTypeInfo().Assembly));

        public object ProvideValue(IServiceProvider serviceProvider)
        {
            if (Text == null)
                return "";

            var translation = ResMgr.Value.GetString(Text, ci);

            if (translation == null)
                translation = Text;

            if (String.IsNullOrWhiteSpace(Parameter))
                return translation;

            // Example: with Text "Grade" missing from resources and Parameter "A", the result is
            // "Grade A".
            return translation + " " + Parameter;
        }
    }
}
