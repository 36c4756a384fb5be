/*
 * Underlines the native TextView of a label while the effect is attached and removes the underline
 * on detach. The underline is reapplied whenever the Text or FormattedText property changes.
 */
using System.ComponentModel;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using Student360Mobile.Droid;
using Student360Mobile.CustomControls;
using Android.Graphics;

namespace Student360Mobile.Droid
{
    public class UnderlineEffect : PlatformEffect
    {
        protected override void OnAttached()
        {
            SetUnderline(true);
        }

        protected override void OnDetached()
        {
            SetUnderline(false);
        }

        protected override void OnElementPropertyChanged(PropertyChangedEventArgs args)
        {
            // A null argument returns before the base handler runs.
            if (args == null)
            {
                return;
            }

            base.OnElementPropertyChanged(args);

            if (args.PropertyName == Label.TextProperty.PropertyName || args.PropertyName == Label.FormattedTextProperty.PropertyName)
            {
                SetUnderline(true);
            }
        }

        private void SetUnderline(bool underlined)
        {
            // The direct cast throws if Control is not a TextView; a null Control just returns.
            var label = (Android.Widget.TextView)Control;
            
            if (label == null)
            {
                return;
            }

            if (underlined)
            {
                // Only the underline bit is set or cleared, so the label's other paint flags are
                // kept.
                label.PaintFlags |= PaintFlags.UnderlineText;
            }
            else
            {
                label.PaintFlags &= ~PaintFlags.UnderlineText;
            }
        }
    }
}
