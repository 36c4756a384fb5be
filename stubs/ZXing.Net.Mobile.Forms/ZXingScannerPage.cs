// Stand-in for the ZXing.Net.Mobile.Forms library's scanner page: while IsScanning, each time it
// appears it asks for the path of a PNG image of the barcode and decodes it with ZXing.Net (see
// ZXing.Mobile.BarcodeFile in the Libraries stand-ins). A result is raised through OnScanResult
// while IsAnalyzing; cancelling leaves the page.
using System;
using Xamarin.Forms;
using ZXing.Mobile;

namespace ZXing.Net.Mobile.Forms
{
    public class ZXingScannerPage : ContentPage
    {
        readonly MobileBarcodeScanningOptions options;

        public ZXingScannerPage(MobileBarcodeScanningOptions options)
        {
            this.options = options;
        }

        public bool IsScanning { get; set; }
        public bool IsAnalyzing { get; set; }

        public event Action<Result> OnScanResult;

        protected override async void OnAppearing()
        {
            base.OnAppearing();
            if (!IsScanning)
            {
                return;
            }
            Result result = await BarcodeFile.ScanAsync(Title, "Path of a PNG image of the barcode", options, this);
            if (result == null)
            {
                await Navigation.PopAsync();
            }
            else if (IsAnalyzing)
            {
                OnScanResult?.Invoke(result);
            }
        }
    }
}
