/*
 * Keeps income-entry controls and the application's income rows in step. Hours typed, a frequency
 * picked from an action sheet or a Remove tap are each written straight to one income row. That
 * row is chosen the same way in every handler: page Order 11 targets the current child's row and
 * orders 14 through 20 target the current adult's row. Within that owner, the row is matched by
 * incomeRowID and by the income type or subtype id. Each handler sets IsDirty first. The Hourly
 * frequency reveals the hours and per boxes that AnnualPayPeriod_Tapped fills.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Acr.UserDialogs;
using Newtonsoft.Json;
using Student360Mobile.Models;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Student360Mobile.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class FRMACustomForm : ContentPage
    {
        private void btn_Hours_TextChanged(object s, TextChangedEventArgs e)
        {
            IsDirty = true;
            // Negative hours are not allowed, so any minus sign is stripped from the entry text.
            if (e.NewTextValue.Contains("-"))
            {
                HoursEntry.Text = e.NewTextValue.Replace("-", "");
                HoursEntry.SelectionLength = HoursEntry.Text.Length;
            }

            // Keeps at most two digits after the point, without rounding. For example, "12.345"
            // has its point at index 2 and length 6, so 6 - 1 - 2 = 3 > 2, and the text is cut to
            // Substring(0, 5), which is "12.34".
            if (e.NewTextValue.Contains(".") && e.NewTextValue.Length - 1 - e.NewTextValue.IndexOf(".") > 2)
            {
                var t = e.NewTextValue.Substring(0, e.NewTextValue.IndexOf(".") + 2 + 1);
                HoursEntry.Text = t;
                HoursEntry.SelectionLength = t.Length;
            }

            // Parses HoursEntry.Text, which already holds any trimmed text, rather than
            // e.NewTextValue.
            if (decimal.TryParse(HoursEntry.Text, out var i1))
            {
                if (currentPage.Order == 11)
                {
                    var role = application.Children.Where(o => o.ID == currentChild.ID).FirstOrDefault().Income
                    .Where(o => o.ChildIncomeTypeID == IncomeTypeId && o.ChildID == currentChild.ID && o.ID == incomeRowID).FirstOrDefault();

                    role.Hours = i1;
                }
                else if (currentPage.Order == 14 ||
                    currentPage.Order == 15 ||
                    currentPage.Order == 16 ||
                    currentPage.Order == 17 ||
                    currentPage.Order == 18 ||
                    currentPage.Order == 19 ||
                    currentPage.Order == 20)
                {
                    var role = application.Adults.Where(o => o.ID == currentAdult.ID).FirstOrDefault().Income
                    .Where(o => o.AdultIncomeSubTypeID == incomeSubTypeId && o.AdultID == currentAdult.ID && o.ID == incomeRowID).FirstOrDefault();

                    role.Hours = i1;
                }
            }
            else
            {
                // Empty text clears Hours to null. Non-empty text that fails to parse leaves the
                // stored value as it was.
                if (string.IsNullOrEmpty(HoursEntry.Text))
                {
                    if (currentPage.Order == 11)
                    {
                        var role = application.Children.Where(o => o.ID == currentChild.ID).FirstOrDefault().Income.Where(o => o.ChildIncomeTypeID == IncomeTypeId && o.ChildID == currentChild.ID && o.ID == incomeRowID).FirstOrDefault();
                        role.Hours = null;
                    }
                    else if (currentPage.Order == 14 ||
                        currentPage.Order == 15 ||
                        currentPage.Order == 16 ||
                        currentPage.Order == 17 ||
                        currentPage.Order == 18 ||
                        currentPage.Order == 19 ||
                        currentPage.Order == 20)
                    {
                        var role = application.Adults.Where(o => o.ID == currentAdult.ID).FirstOrDefault().Income.Where(o => o.AdultIncomeSubTypeID == incomeSubTypeId && o.AdultID == currentAdult.ID && o.ID == incomeRowID).FirstOrDefault();

                        role.Hours = null;
                    }
                }
            }
        }

        private async void FrequencyButton1Clicked(object s, EventArgs e)
        {
            IsDirty = true;
            // The choices come from the frequencyActionSheet field. Like the Per picker, a null or
            // Cancel result changes nothing, though IsDirty is already set.
            string frequencyValue = await DisplayActionSheet("Frequency:", "Cancel", null, frequencyActionSheet.ToArray());

            if (!string.IsNullOrEmpty(frequencyValue) && frequencyValue != "Cancel")
            {
                FrequencyLabel1.Text = frequencyValue;

                // Only Hourly shows the hours and per boxes. Any other frequency hides them, but
                // it does not clear Hours or Per on the row.
                if (frequencyValue == "Hourly")
                {
                    BoxHours.IsVisible = true;
                    BoxPer.IsVisible = true;
                }
                else
                {
                    BoxHours.IsVisible = false;
                    BoxPer.IsVisible = false;
                }

                // The value is stored lowercased, so picking "Hourly" saves "hourly" while the
                // label keeps the displayed case.
                if (currentPage.Order == 11)
                {
                    application.Children.Where(o => o.ID == currentChild.ID).FirstOrDefault().Income
                    .Where(o => o.ChildIncomeTypeID == IncomeTypeId && o.ChildID == currentChild.ID && o.ID == incomeRowID).FirstOrDefault().Frequency = frequencyValue.ToLower();
                }
                else if (currentPage.Order == 14 ||
                    currentPage.Order == 15 ||
                    currentPage.Order == 16 ||
                    currentPage.Order == 17 ||
                    currentPage.Order == 18 ||
                    currentPage.Order == 19 ||
                    currentPage.Order == 20)
                {
                    application.Adults.Where(o => o.ID == currentAdult.ID).FirstOrDefault().Income
                    .Where(o => o.AdultIncomeSubTypeID == incomeSubTypeId && o.AdultID == currentAdult.ID && o.ID == incomeRowID).FirstOrDefault().Frequency = frequencyValue.ToLower();
                }
            }
        }

        /// <summary>
        /// Deletes the income row with ID incomeRowID from the current child or adult. It then
        /// clears and hides the frequency, amount, hours and per boxes and the remove button.
        /// </summary>
        private void btn_RemoveIncome_Clicked(object sender, EventArgs e)
        {
            IsDirty = true;

            if (currentPage.Order == 11)
            {
                // The Any check ensures the controls are cleared only when a row was actually
                // found and removed.
                if (application.Children.Where(o => o.ID == currentChild.ID).FirstOrDefault().Income.Any(o => o.ID == incomeRowID))
                {
                    application.Children.Where(o => o.ID == currentChild.ID).FirstOrDefault()
                    .Income.Remove(
                        application.Children.Where(o => o.ID == currentChild.ID).FirstOrDefault().Income
                            .Where(o => o.ID == incomeRowID).FirstOrDefault());

                    // Clearing Children discards the controls inside each box instead of only
                    // hiding them.
                    BoxFrequency.Children.Clear();
                    BoxFrequency.IsVisible = false;
                    BoxAmount.Children.Clear();
                    BoxAmount.IsVisible = false;
                    BoxHours.Children.Clear();
                    BoxHours.IsVisible = false;
                    BoxPer.Children.Clear();
                    BoxPer.IsVisible = false;
                    RemoveButton.IsVisible = false;

                    return;
                }
            }
            
            // An order-11 page with no matching row also reaches this point, but its order fails
            // this test, so nothing is changed.
            if (currentPage.Order == 14 || 
                currentPage.Order == 15 || 
                currentPage.Order == 16 || 
                currentPage.Order == 17 || 
                currentPage.Order == 18 ||
                currentPage.Order == 19 || 
                currentPage.Order == 20)
            {
                if (application.Adults.Where(o => o.ID == currentAdult.ID).FirstOrDefault().Income.Any(o => o.ID == incomeRowID))
                {
                    application.Adults.Where(o => o.ID == currentAdult.ID).FirstOrDefault()
                    .Income.Remove(
                        application.Adults.Where(o => o.ID == currentAdult.ID).FirstOrDefault().Income
                            .Where(o => o.ID == incomeRowID).FirstOrDefault());

                    BoxFrequency.Children.Clear();
                    BoxFrequency.IsVisible = false;
                    BoxAmount.Children.Clear();
                    BoxAmount.IsVisible = false;
                    BoxHours.Children.Clear();
                    BoxHours.IsVisible = false;
                    BoxPer.Children.Clear();
                    BoxPer.IsVisible = false;
                    RemoveButton.IsVisible = false;

                    return;
                }
            }
        }
    }
}
