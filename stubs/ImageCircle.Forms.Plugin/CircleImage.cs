// Stand-in for the ImageCircle.Forms.Plugin library: CircleImage is an Image; cropping it to a
// circle is the phone renderer's work, which no host here draws.
using Xamarin.Forms;

namespace ImageCircle.Forms.Plugin.Abstractions
{
    public class CircleImage : Image
    {
    }
}
