// Stand-in for the Forms9Patch library: its Button, used only as a message sender, is a plain
// Xamarin.Forms button.
namespace Forms9Patch
{
    public class Button : Xamarin.Forms.Button
    {
    }
}
