/*
 * Builds a card control from bills and a student summary card, both wrapped in one view model that
 * serves as the XAML layout's binding context.
 */
using System.Collections.Generic;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Student360Mobile.ViewModels;

namespace Student360Mobile.CustomControls
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class FeesAndBillingCardView : ContentView
    {
        CardFeesAndBillingViewModel vm;
        public FeesAndBillingCardView(List<Models.CardFeesAndBilling> bills, Models.StudentSummaryCard card)
        {
            InitializeComponent();

            vm = new CardFeesAndBillingViewModel(bills, card);
            // XAML binding paths resolve against this view model's properties.
            BindingContext = vm;
        }
    }
}
