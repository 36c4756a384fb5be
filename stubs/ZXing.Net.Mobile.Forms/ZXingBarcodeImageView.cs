// Stand-in for the ZXing.Net.Mobile.Forms library's barcode view: an Image whose Source is a PNG
// of BarcodeValue drawn by ZXing.Net's BarcodeWriterPixelData in BarcodeFormat with BarcodeOptions.
using System.IO;
using Xamarin.Forms;
using ZXing.Common;
using ZXing.Mobile;
using ZXing.Rendering;

namespace ZXing.Net.Mobile.Forms
{
    public class ZXingBarcodeImageView : Image
    {
        public static readonly BindableProperty BarcodeValueProperty = BindableProperty.Create(nameof(BarcodeValue), typeof(string), typeof(ZXingBarcodeImageView), null, propertyChanged: Render);
        public static readonly BindableProperty BarcodeFormatProperty = BindableProperty.Create(nameof(BarcodeFormat), typeof(BarcodeFormat), typeof(ZXingBarcodeImageView), BarcodeFormat.QR_CODE, propertyChanged: Render);
        public static readonly BindableProperty BarcodeOptionsProperty = BindableProperty.Create(nameof(BarcodeOptions), typeof(EncodingOptions), typeof(ZXingBarcodeImageView), null, propertyChanged: Render);

        public string BarcodeValue
        {
            get { return (string)GetValue(BarcodeValueProperty); }
            set { SetValue(BarcodeValueProperty, value); }
        }

        public BarcodeFormat BarcodeFormat
        {
            get { return (BarcodeFormat)GetValue(BarcodeFormatProperty); }
            set { SetValue(BarcodeFormatProperty, value); }
        }

        public EncodingOptions BarcodeOptions
        {
            get { return (EncodingOptions)GetValue(BarcodeOptionsProperty); }
            set { SetValue(BarcodeOptionsProperty, value); }
        }

        /// <summary>
        /// This stub draws the barcode itself whenever any of the three properties changes and
        /// clears Source when the value is empty, whereas the ZXing.Net.Mobile.Forms view leaves
        /// the drawing to its platform renderers.
        /// </summary>
        static void Render(BindableObject bindable, object oldValue, object newValue)
        {
            var view = (ZXingBarcodeImageView)bindable;
            if (string.IsNullOrEmpty(view.BarcodeValue))
            {
                view.Source = null;
                return;
            }
            var writer = new BarcodeWriterPixelData { Format = view.BarcodeFormat, Options = view.BarcodeOptions ?? new EncodingOptions() };
            PixelData pixels = writer.Write(view.BarcodeValue);
            // The pixels are BGRA; the barcode is black on white, so one channel is its grey.
            byte[] grey = new byte[pixels.Width * pixels.Height];
            for (int i = 0; i < grey.Length; i++)
            {
                grey[i] = pixels.Pixels[i * 4];
            }
            byte[] png = PngImage.WriteGrey(grey, pixels.Width, pixels.Height);
            view.Source = ImageSource.FromStream(() => new MemoryStream(png));
        }
    }
}
