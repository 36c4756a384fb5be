/*
 * Builds a modal yes/no dialog on demand and lays it over a host Grid, dimming everything beneath
 * it. Callers set the properties first and then call Show, which creates the buttons, the dim
 * background and the white card from their current values. Changing a property afterwards has no
 * effect until Show runs again. Close detaches the view from whatever Grid is its parent.
 */
using System;
using Xamarin.Forms;

namespace Student360Mobile.CustomControls
{
    /// <summary>
    /// A yes/no message laid over a page's grid (see ReusableMethods.DisplayMessageBox).
    /// </summary>
    public class MessageBox : ContentView
    {
        public string Title { get; set; }
        public string DisplayMessage { get; set; }
        public string YesButtonText { get; set; } = "Yes";
        public string NoButtonText { get; set; } = "No";
        public bool DisplayHTML { get; set; }
        public Color YesButtonBackgroundColor { get; set; } = Color.Default;
        public Color NoButtonBackgroundColor { get; set; } = Color.Default;
        public bool CloseOnYesTapped { get; set; } = true;
        public bool BackgroundClickable { get; set; } = true;
        public EventHandler YesTappedEvent { get; set; }
        public EventHandler NoTappedEvent { get; set; }

        /// <summary>
        /// Builds the message and lays it over every row and column of the host grid
        /// </summary>
        public void Show(Grid host)
        {
            var yesButton = new Button { Text = YesButtonText, BackgroundColor = YesButtonBackgroundColor };
            var noButton = new Button { Text = NoButtonText, BackgroundColor = NoButtonBackgroundColor };
            // When CloseOnYesTapped is false, the dialog stays up and YesTappedEvent still fires,
            // so the handler has to call Close itself if it wants the dialog gone.
            yesButton.Clicked += (sender, e) =>
            {
                if (CloseOnYesTapped)
                {
                    Close();
                }
                YesTappedEvent?.Invoke(this, e);
            };
            // The No button always closes before raising NoTappedEvent, so the handler runs with
            // the dialog already removed.
            noButton.Clicked += (sender, e) =>
            {
                Close();
                NoTappedEvent?.Invoke(this, e);
            };
            var background = new Grid { BackgroundColor = Color.FromRgba(0, 0, 0, 0.5) };
            if (BackgroundClickable)
            {
                var backgroundTap = new TapGestureRecognizer();
                // A tap on the dimmed area closes the dialog without raising either event.
                backgroundTap.Tapped += (sender, e) => Close();
                background.GestureRecognizers.Add(backgroundTap);
            }
            background.Children.Add(new StackLayout
            {
                BackgroundColor = Color.White,
                Padding = 15,
                Margin = 20,
                VerticalOptions = LayoutOptions.Center,
                Children =
                {
                    new Label { Text = Title, FontAttributes = FontAttributes.Bold },
                    new Label { Text = DisplayMessage, TextType = DisplayHTML ? TextType.Html : TextType.Text },
                    new StackLayout { Orientation = StackOrientation.Horizontal, HorizontalOptions = LayoutOptions.End, Children = { yesButton, noButton } }
                }
            });
            Content = background;
            // Spans from column 0 to the column count and from row 0 to the row count. Math.Max(1,
            // ...) covers a grid with no definitions, which still lays out one implicit row and
            // column. A 2-column, 3-row page grid gives left 0, right 2, top 0, bottom 3.
            host.Children.Add(this, 0, Math.Max(1, host.ColumnDefinitions.Count), 0, Math.Max(1, host.RowDefinitions.Count));
        }

        /// <summary>
        /// Does nothing when the view has no Grid parent, for example before Show or after an
        /// earlier Close.
        /// </summary>
        public void Close()
        {
            (Parent as Grid)?.Children.Remove(this);
        }
    }
}
