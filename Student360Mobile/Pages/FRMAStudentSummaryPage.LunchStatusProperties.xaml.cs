/*
 * Adds two settable lunch-status properties to the summary page, OriginalStudentLunchStatus and
 * CurrentStudent, as plain auto-properties with no logic of their own.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Xamarin.Auth;
using Student360Mobile.Models;
using Student360Mobile.Helpers;
using Student360Mobile.Pages;
using Student360Mobile.ViewModels;
using ImageCircle.Forms.Plugin;
using Acr.UserDialogs;

namespace Student360Mobile.Pages
{
    public partial class FRMAStudentSummaryPage : ContentPage
    {
            
        public FreeReducedMealAppStudentLunchStatus OriginalStudentLunchStatus { get; set; }
        public FreeReducedMealAppStudentLunchStatus CurrentStudent { get; set; }
      
        
    }
}
