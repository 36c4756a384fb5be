/*
 * Describes one onboarding page (two text lines, an image name and arrow visibility) and sizes its
 * grid from the current main page width.
 */
using Xamarin.Forms;

namespace Student360Mobile.Models
{
    public class OnboardingItem
    {
        public string TopText { get; set; }
        public string BottomText { get; set; }
        public string Image { get; set; }

        public int GridWidth { get; set; }
        public bool ShowLeftArrow { get; set; }
        public bool ShowRightArrow { get; set; }

        public OnboardingItem()
        {
            // Reads Application.Current.MainPage at construction, so the main page must already be
            // set. Its width minus 96 is truncated to int, so 414.6 gives 318. Before layout,
            // Xamarin.Forms reports Width as -1, which would give -97.
            GridWidth = (int)Application.Current.MainPage.Width - 96;
        }
    }
}
