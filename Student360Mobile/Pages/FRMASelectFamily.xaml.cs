/*
 * Shows a modal page that lists the households passed to the constructor, so the user can pick one
 * for the Free/Reduced Meal Application. Each time the page appears, MakePage rebuilds the list
 * from the stored families, sorted by ParentType. Each household becomes one gray, tappable block
 * that shows its parent type and its students' names. Tapping a block stores that household in
 * Globals.FRMAFamily, sends "FRMAFamilyChange" through MessagingCenter and closes the modal.
 */
using Plugin.Settings;
using System;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Student360Mobile.Models;

namespace Student360Mobile.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class FRMASelectFamily : ContentPage
    {
        List<FreeReducedMealAppFamilies> families;
        public FRMASelectFamily(List<FreeReducedMealAppFamilies> data)
        {
            InitializeComponent();
            families = data;
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            // The list is rebuilt on every appearance, so it reflects the current
            // Globals.StudentList names.
            MakePage();
        }

        private void MakePage()
        {
            stackList.IsVisible = true;
            // OnAppearing can run more than once, so the old blocks are cleared first; otherwise
            // each household would be listed again.
            FamilyListStack.Children.Clear();
            HeaderLine1.Text = "You are associated with students in multiple households.";
            HeaderLine2.Text = "Please select the household for which you wish to access the Free/Reduced Meal Application.";

            foreach (FreeReducedMealAppFamilies family in families.OrderBy(o => o.ParentType))
            {
                StackLayout stack = new StackLayout()
                {
                    Orientation = StackOrientation.Vertical,
                    Spacing = 0,
                    BackgroundColor = Color.LightGray
                };

                stack.Children.Add(new Label()
                {
                    Text = family.ParentType,
                    Style = (Style)Xamarin.Forms.Application.Current.Resources["majorLabel"],
                    HeightRequest = 30,
                    BackgroundColor = Color.LightGray,
                    VerticalOptions = LayoutOptions.Start,
                    Margin = new Thickness(5, 5, 0, 0)
                });

                foreach (Student student in family.Students)
                {
                    try
                    {
                        // If no entry in Globals.StudentList has this Id, SingleOrDefault returns
                        // null and reading FullName throws. The same happens if the Id appears
                        // more than once. The empty catch below then skips that student.
                        var name = Globals.StudentList.Where(o => o.Id == student.Id).SingleOrDefault().FullName;
                        stack.Children.Add(new Label()
                        {
                            Text = name,
                            Style = (Style)Xamarin.Forms.Application.Current.Resources["sectionHeaderLabel"],
                            HorizontalOptions = LayoutOptions.FillAndExpand,
                            Margin = new Thickness(30, 3, 0, 3)
                        });
                    }
                    catch (Exception)
                    {
                    }
                }

                // This blank label adds space below the names at the bottom of the block.
                stack.Children.Add(new Label()
                {
                    Text = " ",
                    Style = (Style)Xamarin.Forms.Application.Current.Resources["sectionHeaderLabel"],
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    Margin = new Thickness(30, 3, 0, 5)
                });

                TapGestureRecognizer tap = new TapGestureRecognizer();
                // Since C# 5, the foreach variable is new on each pass, so each block's handler
                // keeps its own household.
                tap.Tapped += (s, e) =>
                {
                    Globals.FRMAFamily = family;
                    MessagingCenter.Send(this, "FRMAFamilyChange");
                    this.Navigation.PopModalAsync();
                };
                stack.GestureRecognizers.Add(tap);

                FamilyListStack.Children.Add(stack);
            }
        }
    }
}
