/*
 * Gives the Xamarin.Forms application class a parameterless constructor whose only work is loading
 * the compiled XAML markup declared for App.
 */
using Student360Mobile.Models;
using Plugin.SimpleAudioPlayer;
using Student360Mobile.Helpers;
using ZXing.Mobile;
using Microsoft.AppCenter;
using Microsoft.AppCenter.Analytics;
using Microsoft.AppCenter.Crashes;
using Xamarin.Essentials;
using Device = Xamarin.Forms.Device;
using Xamarin.Forms.Xaml;
using Student360Mobile.ViewModels;
using Student360Mobile.Services;
using Student360Mobile.CustomControls;
using Xamarin.Forms;

namespace Student360Mobile
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class App : Xamarin.Forms.Application
    {
        public App()
        {
            // InitializeComponent is generated from the XAML file and must run before anything
            // reads resources or properties declared in that markup.
            InitializeComponent();
        }
    }
}
