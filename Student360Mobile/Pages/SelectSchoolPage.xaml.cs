/*
 * Lists schools for the user to choose from; picking one stores it in Globals, sends "NEWSCHOOL"
 * so subscribers can react, and returns to the previous page.
 */
using System;
using Student360Mobile.Models;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Student360Mobile.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SelectSchoolPage : ContentPage
    {
        public SelectSchoolPage()
        {
            InitializeComponent();
        }
        protected override async void OnAppearing()
        {
            // Runs on every appearance and is awaited so Schools is filled before it is bound.
            await vm2.GetSchools();
            listview_Schools.ItemsSource = vm2.Schools;
        }
        void ListView_ItemSelected(object sender, SelectedItemChangedEventArgs e)
        {
            // Set to null if the selected item is not a School.
            Globals.SelectedSchool = e.SelectedItem as School;
            MessagingCenter.Send(this, "NEWSCHOOL");
            Navigation.PopAsync();
        }
    }
}
