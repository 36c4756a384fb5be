/*
 * Defines a list view cell that adds one bindable color property, defaulting to transparent; this
 * class only stores the value and does not read it.
 */
using Xamarin.Forms;

namespace Student360Mobile.CustomControls
{
    public class MenuViewCell : ViewCell
    {
        /// <summary>
        /// Registered as one-way, so a bound source value flows into the cell, but values set on
        /// the cell are not pushed back to the source.
        /// </summary>
        public static readonly BindableProperty SelectedItemBackgroundColorProperty =
            BindableProperty.Create(nameof(SelectedItemBackgroundColor),
                                    typeof(Color),
                                    typeof(MenuViewCell),
                                    defaultValue: Color.Transparent,
                                    defaultBindingMode: BindingMode.OneWay);

        public Color SelectedItemBackgroundColor
        {
            get { return (Color)GetValue(SelectedItemBackgroundColorProperty); }
            set { SetValue(SelectedItemBackgroundColorProperty, value); }
        }
    }
}
