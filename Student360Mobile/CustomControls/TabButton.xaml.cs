/*
 * A grid cell that acts as one tab: it shows text and marks selection by swapping its two colours
 * between background and text, primary-on-secondary when selected and the reverse when not. The
 * constructor stores the text, index and colours, picks which separators to show from the tab's
 * position in rows of three, and then applies either the selected or the unselected look. A click
 * selects the tab and raises TabButtonClicked. The owner then calls UpdateTabButtonState on every
 * tab with the chosen index, so only that tab stays selected.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using static System.String;

namespace Student360Mobile.CustomControls
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class TabButton : Grid
    {
        public event EventHandler<EventArgs> TabButtonClicked;

        public string TabText { get; private set; }

        public int TabIndex { get; private set; }

        public Color PrimaryColor { get; private set; }

        public Color SecondaryColor { get; private set; }

        public TabButton(string tabText, int tabIndex, Color primaryColor, Color secondaryColor, bool isSelectedByDefault)
        {
            InitializeComponent();

            TabText = tabText;
            TabIndex = tabIndex;

            PrimaryColor = primaryColor;
            SecondaryColor = secondaryColor;

            TabButtonView.Text = TabText;

            // Determines grid layout
            VerticalSeparator.IsVisible = TabIndex % 3 != 0;
            // With three tabs per row, index 3 gives 3 % 3 == 0, so it has no vertical separator
            // as a first-column tab, and 3 > 2 gives it a horizontal separator as the start of the
            // second row; index 1 shows only a vertical one.
            HorizontalSeparator.IsVisible = TabIndex > 2;

            SetupColors();

            // During construction no handler can be attached yet, so this path only applies the
            // selected colours.
            if (isSelectedByDefault)
                TabButton_OnClicked(this, new EventArgs());
            else
                SetUnselectedTabState();
        }

        /// <summary>
        /// Besides colours, this also sets the font size from the platform's small label size.
        /// </summary>
        private void SetupColors()
        {
            double baseFontSize = Device.GetNamedSize(NamedSize.Small, typeof(Label));
            TabButtonView.FontSize = Device.RuntimePlatform == "Android"
                ? baseFontSize - 1 // Android tabs were too big
                : baseFontSize;

            TabButtonView.BackgroundColor = PrimaryColor;
            TabButtonView.TextColor = SecondaryColor;
            VerticalSeparator.Color = PrimaryColor;

            TabButtonView.TextColor = SecondaryColor;
            HorizontalSeparator.Color = PrimaryColor;
        }

        /// <summary>
        /// Raises the event with this tab as sender, so a listener can read its TabIndex.
        /// </summary>
        private void TabButton_OnClicked(object sender, EventArgs e)
        {
            SetSelectedTabState();
            TabButtonClicked?.Invoke(this, EventArgs.Empty);
        }

        private void SetSelectedTabState()
        {
            TabButtonView.BackgroundColor = PrimaryColor;
            TabButtonView.TextColor = SecondaryColor;
        }

        /// <summary>
        /// The inverse of the selected state: the two colours swap roles.
        /// </summary>
        private void SetUnselectedTabState()
        {
            TabButtonView.BackgroundColor = SecondaryColor;
            TabButtonView.TextColor = PrimaryColor;
        }

        public void UpdateTabButtonState(int selectedTabIndex)
        {
            // Called with the selected index on each tab; exactly one match stays selected.
            if (selectedTabIndex == TabIndex)
                SetSelectedTabState();
            else
                SetUnselectedTabState();
        }

        /// <summary>
        /// Replaces both colours and repaints through SetupColors.
        /// </summary>
        public void UpdateTabButtonColors(Color primaryColor, Color secondaryColor)
        {
            PrimaryColor = primaryColor;
            SecondaryColor = secondaryColor;

            SetupColors();
        }
    }
}
