/*
 * Draws a horizontal row of circular numbered step buttons linked by short lines, and rebuilds the
 * row whenever the step count, the selected step or the color changes. Every step numbered up to
 * StepSelected is filled, and the rest are white with colored text and border. A tap writes the
 * step number back to the two-way bound StepSelected, and a changed value triggers a full redraw.
 */
using Xamarin.Forms;

namespace Student360Mobile.CustomControls
{
    /// <summary>
    /// A row of numbered steps joined by lines; the steps up to StepSelected are filled with StepColor.
    /// When StepCanTouch is on, tapping a step selects it.
    /// </summary>
    public class StepProgressBarControl : StackLayout
    {
        public static readonly BindableProperty StepsProperty = BindableProperty.Create(nameof(Steps), typeof(int), typeof(StepProgressBarControl), 0, propertyChanged: Redraw);
        public static readonly BindableProperty StepSelectedProperty = BindableProperty.Create(nameof(StepSelected), typeof(int), typeof(StepProgressBarControl), 0, BindingMode.TwoWay, propertyChanged: Redraw);
        public static readonly BindableProperty StepColorProperty = BindableProperty.Create(nameof(StepColor), typeof(Color), typeof(StepProgressBarControl), Color.Black, propertyChanged: Redraw);
        /// <summary>
        /// This property has no change callback because the flag is read at tap time, so toggling
        /// it needs no redraw.
        /// </summary>
        public static readonly BindableProperty StepCanTouchProperty = BindableProperty.Create(nameof(StepCanTouch), typeof(bool), typeof(StepProgressBarControl), true);

        public int Steps
        {
            get => (int)GetValue(StepsProperty);
            set => SetValue(StepsProperty, value);
        }

        public int StepSelected
        {
            get => (int)GetValue(StepSelectedProperty);
            set => SetValue(StepSelectedProperty, value);
        }

        public Color StepColor
        {
            get => (Color)GetValue(StepColorProperty);
            set => SetValue(StepColorProperty, value);
        }

        public bool StepCanTouch
        {
            get => (bool)GetValue(StepCanTouchProperty);
            set => SetValue(StepCanTouchProperty, value);
        }

        public StepProgressBarControl()
        {
            Orientation = StackOrientation.Horizontal;
            HorizontalOptions = LayoutOptions.Center;
            Spacing = 0;
        }

        static void Redraw(BindableObject bindable, object oldValue, object newValue)
        {
            ((StepProgressBarControl)bindable).Draw();
        }

        void Draw()
        {
            // The row is rebuilt from scratch each time, and a Steps value of 0 or less leaves the
            // control empty.
            Children.Clear();
            for (int i = 1; i <= Steps; i++)
            {
                // A connector precedes every step except the first, so Steps = 3 produces button,
                // line, button, line, button: five children.
                if (i > 1)
                {
                    Children.Add(new BoxView { Color = StepColor, WidthRequest = 15, HeightRequest = 2, VerticalOptions = LayoutOptions.Center });
                }
                // The loop variable is copied because a C# for loop shares one variable across
                // iterations. Without the copy, every click handler would see Steps + 1.
                int step = i;
                var stepButton = new Button
                {
                    Text = step.ToString(),
                    WidthRequest = 36,
                    HeightRequest = 36,
                    CornerRadius = 18,
                    Padding = 0,
                    BorderWidth = 1,
                    BorderColor = StepColor,
                    BackgroundColor = step <= StepSelected ? StepColor : Color.White,
                    TextColor = step <= StepSelected ? Color.White : StepColor
                };
                stepButton.Clicked += (sender, e) =>
                {
                    if (StepCanTouch)
                    {
                        StepSelected = step;
                    }
                };
                Children.Add(stepButton);
            }
        }
    }
}
