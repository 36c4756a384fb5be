/*
 * Lets the user pick Week or Month from an action sheet for an income row and writes the choice
 * both to WeekMonthLabel1 and to the matching income record. The record is looked up by the
 * current page's Order, the current child or adult, the income type or subtype id and incomeRowID.
 */
using Acr.UserDialogs;
using Forms9Patch;
using Newtonsoft.Json;
using Plugin.SimpleAudioPlayer;
using Student360Mobile.Models;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Headers;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Student360Mobile.Pages
{
    public partial class FRMACustomForm
    {
        private async void AnnualPayPeriod_Tapped(object sender, EventArgs e)
        {
            // IsDirty is set before the sheet appears, so even a cancelled pick marks the form as
            // changed.
            IsDirty = true;

            var selectedPer = await DisplayActionSheet("Per:", "Cancel", null, new List<string> { "Week", "Month" }.ToArray());

            // A null result from a dismissed sheet and the Cancel button both leave the label and
            // the data untouched.
            if (selectedPer != null && selectedPer != "Cancel")
            {
                WeekMonthLabel1.Text = selectedPer;

                if (currentPage.Order == 11)
                {
                    // Order 11 writes to the current child's income row and orders 14 through 20
                    // write to the current adult's row; any other order changes only the label.
                    application.Children.Where(o => o.ID == currentChild.ID).FirstOrDefault().Income.Where(o => o.ChildIncomeTypeID == IncomeTypeId && o.ChildID == currentChild.ID && o.ID == incomeRowID).FirstOrDefault().Per = selectedPer;
                }
                else if (currentPage.Order == 14 || currentPage.Order == 15 || currentPage.Order == 16 || currentPage.Order == 17 || currentPage.Order == 18 || currentPage.Order == 19 || currentPage.Order == 20)
                {
                    application.Adults.Where(o => o.ID == currentAdult.ID).FirstOrDefault().Income.Where(o => o.AdultIncomeSubTypeID == incomeSubTypeId && o.AdultID == currentAdult.ID && o.ID == incomeRowID).FirstOrDefault().Per = selectedPer;
                }
            }
        }
    }
}
