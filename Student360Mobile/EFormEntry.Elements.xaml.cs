using System;
using System.Linq;
using System.Runtime.CompilerServices;
using Acr.UserDialogs;
using Plugin.Media;
using Plugin.Media.Abstractions;
using Student360Mobile.Interfaces;
using Student360Mobile.Models;
using Student360Mobile.Services;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Xaml;
using Plugin.FilePicker;
using Student360Mobile.Resx;
using Forms9Patch;

[assembly: InternalsVisibleTo("Student360Mobile.UnitTests")]

namespace Student360Mobile
{
    public partial class EFormEntry : ContentPage
    {
        // Elements that InitializeComponent (EFormEntry.Layout.xaml.cs) builds in code.
        Grid FormGrid, StudentHeaderGrid;
        RowDefinition TitleRow, StudentHeaderRow, FormDetailsRow, FormFooterRow, RowHeader;
        StackLayout formStack, LeftIconStack, RightIconStack, SaveFinishLaterStack, SubmitButtonStack;
        Label CancelMaterialIcon, FormNameLabel, FormTitleLabel, LeftMaterialLabel, LeftMetarialIcon, RightMaterialLabel, RightMetarialIcon,
            SaveFinishLaterMetarialIcon, SaveFinishLaterMetarialLabel, StudentNameLine1, StudentNameLine2, SubmitMaterialIcon;
        Xamarin.Forms.Image StudentImage;

        /// <summary>
        /// A radio button of a "radiobuttons" control was checked: its Value is the option code.
        /// Ignored while DisableChildControl resets buttons and when the value is already set (initial render).
        /// </summary>
        private void Rbt_CheckedChanged(object sender, CheckedChangedEventArgs e)
        {
            var rbt = (RadioButton)sender;
            var ctrl = formControls.Where(o => o.Id.ToString() == rbt.ClassId).FirstOrDefault();
            if (!e.Value || blnInDisableChildControlMode || ctrl == null || ctrl.Value == rbt.Value?.ToString())
                return;
            ctrl.Value = rbt.Value?.ToString();
            CallControlChanged(ctrl);
        }

        /// <summary>
        /// Tapping an option's row (button and text) checks its radio button.
        /// </summary>
        private void radioBtnContainer_Tapped(object sender, EventArgs e)
        {
            var rbt = ((StackLayout)sender).Children.OfType<RadioButton>().FirstOrDefault();
            if (rbt != null && rbt.IsEnabled)
                rbt.IsChecked = true;
        }
    }
}
