/*
 * Gives Xamarin.Forms pickers a drawable background. "downarrow" is set when the native control is
 * created, then "downarrow" or "downarrowdisabled" is chosen by IsEnabled whenever any property of
 * the picker changes.
 */
using Android.Content;
using Xamarin.Forms.Platform.Android;
using System;
using System.ComponentModel;
using Xamarin.Forms;

namespace Student360Mobile.Droid
{
    public class CustomPickerRenderer : PickerRenderer
    {
        private readonly Context _context;

        public CustomPickerRenderer() : base(null)
        {

        }

        public CustomPickerRenderer(Context context) : base(context)
        {
            _context = context;
        }

        protected override void OnElementChanged(ElementChangedEventArgs<Picker> e)
        {
            base.OnElementChanged(e);

            // Control is null until the native view has been made.
            if (Control != null)
            {
                try
                {
                    Control.Background = ResourceManager.GetDrawable(_context, "downarrow");
                }
                catch (Exception f)
                {
                    // If loading fails, only a trace is written and the default background stays.
                    Utilities.DebugTrace("Error getting arrow drawable");
                }
            }
        }

        protected override void OnElementPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            base.OnElementPropertyChanged(sender, e);
            // This is reapplied on every property change, so toggling IsEnabled swaps the arrow.
            Control.Background = (sender as Picker).IsEnabled ? ResourceManager.GetDrawable(_context, "downarrow") : ResourceManager.GetDrawable(_context, "downarrowdisabled");
            Utilities.DebugTrace(sender.ToString());
        }
    }
}
