using System.Runtime.CompilerServices;
using Acr.UserDialogs;
using Plugin.Media;
using Plugin.Media.Abstractions;
using Student360Mobile.Common;
using Student360Mobile.Interfaces;
using Student360Mobile.Models;
using Student360Mobile.Controler;
using Student360Mobile.Services;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Xaml;
using Plugin.FilePicker;
using Student360Mobile.Resx;
using HtmlLabel.Forms.Plugin.Abstractions;
using Xamarin.Forms.BehaviorsPack.Sample;
using Forms9Patch;

[assembly: InternalsVisibleTo("Student360Mobile.UnitTests")]

namespace Student360Mobile
{
    public partial class EFormEntry : ContentPage
    {
        /// <summary>
        /// Constructor only loads the XAML; everything else on the page is wired from there.
        /// </summary>
        public EFormEntry()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Public wrapper so code outside the page, such as unit tests, can push a control change
        /// through ControlValueChanged.
        /// </summary>
        public void CallControlChanged(EFormControl ctrl)
        {
            ControlValueChanged(ctrl);
        }
    }
}
