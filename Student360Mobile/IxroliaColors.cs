/*
 * Static palette of Xamarin.Forms colors; every property except EntryBoxBGColor builds a new Color
 * from a hex string on each read, while EntryBoxBGColor reads the app-wide resource dictionary.
 */
using Xamarin.Forms;
namespace Student360Mobile
{
    public static class IxroliaColors
    {
        public static Color IxroliaRed => Color.FromHex("#ffa2a2");
        public static Color IxroliaLightBlue => Color.FromHex("#93b7d6");
        public static Color IxroliaOrange => Color.FromHex("#ffd36b");
        public static Color IxroliaSageGreen => Color.FromHex("#afbe73");
        /// <summary>
        /// Same hex as IxroliaSageGreen, kept as a separate name so either can change alone.
        /// </summary>
        public static Color GradebookGradeColor => Color.FromHex("#afbe73");

        public static Color IxroliaBlue => Color.FromHex("#3F51B5");

        public static Color IxroliaKellyGreen => Color.FromHex("#2F6326");
        public static Color IxroliaYellow => Color.FromHex("#FFFF99");
        public static Color SelectedMenuBackgroundColor => Color.FromHex("#E8EBF8");
        public static Color FontColor => Color.FromHex("#272727");

        /// <summary>
        /// IconColor and LighterFont share one hex value, so they render identically.
        /// </summary>
        public static Color IconColor => Color.FromHex("#757575");
        public static Color LighterFont => Color.FromHex("#757575");

        /// <summary>
        /// Needs Application.Current to exist and its resources to hold a Color under
        /// "editorBackColor"; otherwise the lookup or cast throws.
        /// </summary>
        public static Color EntryBoxBGColor => (Color)Xamarin.Forms.Application.Current.Resources["editorBackColor"] ;
    }
}
