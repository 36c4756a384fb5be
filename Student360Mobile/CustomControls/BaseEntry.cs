using Xamarin.Forms;

namespace Student360Mobile.CustomControls
{
    // The app's entry box; the Android BaseEntryRenderer maps ReturnKeyType to the keyboard's action key.
    public class BaseEntry : Entry
    {
        public ReturnKeyType ReturnKeyType { get; set; } = ReturnKeyType.Done;

        public void InvokeCompleted() => SendCompleted();
    }
}
