/*
 * A Label with a bindable Underlined flag, false by default, that attaches or removes an underline
 * effect whenever the flag changes.
 */
using System.Runtime.CompilerServices;
using Xamarin.Forms;

namespace Student360Mobile.CustomControls
{
    public class UnderlineableLabel : Label
    {
        public static readonly BindableProperty UnderlinedProperty =
            BindableProperty.Create("Underlined", typeof(bool), typeof(UnderlineableLabel), false);

        public bool Underlined
        {
            get => (bool) GetValue(UnderlinedProperty);
            set => SetValue(UnderlinedProperty, value);
        }

        protected override void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            base.OnPropertyChanged(propertyName);

            // Every other property change is passed to the base and ignored here.
            if (propertyName != "Underlined")
                return;

            // Turning the flag off clears all effects on the label, not just the underline one.
            if (Underlined)
                Effects.Add(Effect.Resolve("Student360Mobile.UnderlineEffect"));
            else
                Effects.Clear();
        }
    }
}
