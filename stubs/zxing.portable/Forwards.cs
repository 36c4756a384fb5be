// Stand-in for zxing.portable, the ZXing build that ZXing.Net.Mobile ships and that XAML names
// (assembly=zxing.portable): the types XAML uses from it are forwarded to the served ZXing.Net.
using System.Runtime.CompilerServices;

[assembly: TypeForwardedTo(typeof(ZXing.Common.EncodingOptions))]
