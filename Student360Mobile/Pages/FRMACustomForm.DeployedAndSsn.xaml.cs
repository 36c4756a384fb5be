/*
 * Renders two household-form components into a parent StackLayout and writes each answer straight
 * into the shared application record. IsDeployed asks whether currentAdult is deployed with Yes
 * and No chip buttons. It stores the answer on the matching entry in application.Adults, calls
 * AddIncomeSelected and broadcasts AdultMilitaryDeployed through MessagingCenter. SSN pairs a
 * four-digit entry for LastFourSSN with a No SSN checkbox that clears and disables it. Both mark
 * the page dirty on every change.
 */
using System;
using System.Linq;
using System.Reflection;
using Plugin.Media;
using Student360Mobile;
using Student360Mobile.Enumerations;
using Student360Mobile.Models;
using Student360Mobile.Pages;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using static Student360Mobile.Utilities;

namespace Student360Mobile.Pages
{
    public partial class FRMACustomForm : ContentPage
    {
        /// <summary>
        /// currentAdult must already be in application.Adults, because every lookup takes
        /// FirstOrDefault by ID and then reads or sets IsDeployed on the result.
        /// </summary>
        void IsDeployed(EFormControl ctrl, int StackNo, StackLayout ParentStack)
        {
            Utilities.DebugTrace(MethodInfo.GetCurrentMethod().Name);

            Label label = new Label();
            label.ClassId = ctrl.Id.ToString();
            // The question names the adult by first name, optional middle name and last name.
            label.Text = $"Is {currentAdult.FirstName + " "}{(string.IsNullOrEmpty(currentAdult.MiddleName) ? "" : currentAdult.MiddleName + " ")}{currentAdult.LastName} currently deployed?";
            label.VerticalTextAlignment = TextAlignment.Center;
            label.HorizontalOptions = LayoutOptions.StartAndExpand;
            label.Style = (Style)Application.Current.Resources["majorLabel"];
            label.Padding = new Thickness(0, 0, 0, 0);
            ParentStack.Children.Add(label);

            StackLayout sl = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                HorizontalOptions = LayoutOptions.StartAndExpand
            };
            Button yesButton = new Button()
            {
                CornerRadius = 3,
                Margin = new Thickness(20, 0, 0, 0),
                Text = "Yes",
                Style = (Style)Application.Current.Resources["chipButton"],
            };
            Button noButton = new Button()
            {
                CornerRadius = 3,
                Margin = new Thickness(20, 0, 0, 0),
                Text = "No",
                Style = (Style)Application.Current.Resources["chipButton"],
            };

            // Each button restyles both chips so only one looks selected. It then stores the flag,
            // calls AddIncomeSelected with the -99 arguments and sends the new value as
            // AdultMilitaryDeployed.
            yesButton.Clicked += (sender, e) =>
            {
                IsDirty = true;
                yesButton.Style = (Style)Application.Current.Resources["chipButtonSelected"];
                noButton.Style = (Style)Application.Current.Resources["chipButton"];
                application.Adults.Where(o => o.ID == currentAdult.ID).FirstOrDefault().IsDeployed = true;
                AddIncomeSelected(0, null, currentAdult.ID, -99, -99);
                MessagingCenter.Send<Object, object>(this, EventMessage.AdultMilitaryDeployed, true);
            };

            noButton.Clicked += (sender, e) =>
            {
                IsDirty = true;
                noButton.Style = (Style)Application.Current.Resources["chipButtonSelected"];
                yesButton.Style = (Style)Application.Current.Resources["chipButton"];
                AddIncomeSelected(0, null, currentAdult.ID, -99, -99);
                application.Adults.Where(o => o.ID == currentAdult.ID).FirstOrDefault().IsDeployed = false;
                MessagingCenter.Send<Object, object>(this, EventMessage.AdultMilitaryDeployed, false);


            };

            sl.Children.Add(yesButton);
            sl.Children.Add(noButton);

            ParentStack.Children.Add(sl);

            // These branches restore an earlier answer when the page is rebuilt. A stored true
            // selects Yes and repeats the income call and message. A false on a completed page
            // selects No and repeats the income call, but sends no message.
            if (application.Adults.Where(o => o.ID == currentAdult.ID).FirstOrDefault().IsDeployed)
            {
                yesButton.Style = (Style)Application.Current.Resources["chipButtonSelected"];
                AddIncomeSelected(0, null, currentAdult.ID, -99, -99);
                MessagingCenter.Send<Object, object>(this, EventMessage.AdultMilitaryDeployed, true);
            }
            else if (!application.Adults.Where(o => o.ID == currentAdult.ID).FirstOrDefault().IsDeployed && pageHasBeenCompleted(null, currentAdult))
            {
                noButton.Style = (Style)Application.Current.Resources["chipButtonSelected"];
                application.Adults.Where(o => o.ID == currentAdult.ID).FirstOrDefault().IsDeployed = false;
                AddIncomeSelected(0, null, currentAdult.ID, -99, -99);
            }
            else if (!pageHasBeenCompleted(null, currentAdult) && !application.Adults.Where(o => o.ID == currentAdult.ID).FirstOrDefault().IsDeployed && incomeSelectedList != null && incomeSelectedList.Any(o => o.adultId == currentAdult.ID && o.AdultSubQuestionId == -99))
            {
                // On an incomplete page, No is still shown as chosen when incomeSelectedList
                // already holds an entry for this adult with AdultSubQuestionId -99. When none of
                // the three cases applies, neither button starts selected.
                noButton.Style = (Style)Application.Current.Resources["chipButtonSelected"];
                application.Adults.Where(o => o.ID == currentAdult.ID).FirstOrDefault().IsDeployed = false;
            }

        }
        /// <summary>
        /// Adds the last-four SSN entry, followed by a grid row that holds the No SSN checkbox and
        /// its label.
        /// </summary>
        void SSN(EFormControl ctrl, int StackNo, StackLayout ParentStack)
        {
            Utilities.DebugTrace(MethodInfo.GetCurrentMethod().Name);
            Entry BaseEntryBox = null;

            BaseEntryBox = new Entry
            {
                Margin = new Thickness(5, 0, 0, 0),
                Placeholder = $" Last Four Digits",
                ClassId = $"{ctrl.Id}",
                VerticalOptions = LayoutOptions.StartAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Style = (Style)Application.Current.Resources["minorEntry"],
                MaxLength = 4,
                Keyboard = Keyboard.Numeric,
                WidthRequest = 400,

            };

            if (application.LastFourSSN != null)
            {
                // LastFourSSN is stored as an integer, so leading zeros are lost on save and put
                // back by the "0000" format; a stored 42 is shown as 0042.
                BaseEntryBox.Text = application.LastFourSSN.Value.ToString("0000");
            }

            BaseEntryBox.TextChanged += (s, e) =>
            {
                IsDirty = true;
                int result;
                // Any text that does not parse as an int, including an empty box, sets LastFourSSN
                // to null, while "0042" is saved as 42.
                if (int.TryParse(BaseEntryBox.Text, out result))
                {
                    application.LastFourSSN = result;
                }
                else
                {
                    application.LastFourSSN = null;
                }
            };

            ParentStack.Children.Add(BaseEntryBox);

            Grid g = GetBlankGrid(40, GridLength.Star);
            g.ClassId = $"{ctrl.Id}";
            // The left margin follows the control's Indent, or 0 when it is unset.
            g.Margin = new Thickness(ctrl.Indent ?? 0d, 10, 0, 10);


            CheckBox cBox = new CheckBox
            {
                VerticalOptions = LayoutOptions.Center,
                IsEnabled = !ReadMode,
            };
            // If the application has already been checked off as no SSN
            cBox.IsChecked = application.NoSSN;
            // The entry is editable only when No SSN is unchecked and the form is not in ReadMode.
            BaseEntryBox.IsEnabled = !application.NoSSN && !ReadMode;

            cBox.ClassId = $"{ctrl.Id}";
            // Toggling in either direction empties the entry and clears LastFourSSN. Setting Text
            // to empty also fires TextChanged, which stores null as well.
            cBox.CheckedChanged += (sender, e) =>
            {
                IsDirty = true;
                application.NoSSN = cBox.IsChecked;
                BaseEntryBox.IsEnabled = !cBox.IsChecked;
                BaseEntryBox.Text = "";
                application.LastFourSSN = null;
            };

            g.Children.Add(cBox, 0, 0);

            // The label is hidden when the control sets HideLabel, leaving the checkbox on its
            // own.
            Label l = new Label
            {
                ClassId = $"{ctrl.Id}",
                Text = "No SSN",
                TextType = TextType.Html,
                VerticalTextAlignment = TextAlignment.Center,
                LineBreakMode = LineBreakMode.WordWrap,
                Style = (Style)Application.Current.Resources["minorLabelHTML"],
                Padding = new Thickness(0, 0, 0, 0),
                IsVisible = !ctrl.HideLabel
            };

            StackLayout controlStackLayout = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                Margin = 0,
                Spacing = 0,
            };

            controlStackLayout.Children.Add(l);
            g.Children.Add(controlStackLayout, 1, 0);

            ParentStack.Children.Add(g);
        }
    }
}
