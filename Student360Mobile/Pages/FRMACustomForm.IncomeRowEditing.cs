/*
 * Keeps each child's and adult's income in step with the income rows on screen. incomeRowControls
 * maps an income ID to four views: amount entry, frequency label, hours entry and per label; the
 * last two may be null. ShowActionSheet sets a label from the user's pick, shows or hides the
 * hours and per cells, then calls UpdateIncome. UpdateIncome parses the row and writes it into the
 * matching income of the current child or adult. DeleteIncome drops both the row mapping and the
 * income item, and each edit sets IsDirty.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Student360Mobile.CustomControls;
using Student360Mobile.Models;
using Xamarin.Forms;

namespace Student360Mobile.Pages
{
    public partial class FRMACustomForm : ContentPage
    {
        private class FormHTMLs
        {
            public int ID { get; set; }
            public string HTML { get; set; }
            public string PageName { get; set; }
            public string TabName { get; set; }
        }

        /// <summary>
        /// The amount entry, frequency label, hours entry and per label of each income row (IncomeSourceRow), by income ID
        /// </summary>
        Dictionary<int, View[]> incomeRowControls = new Dictionary<int, View[]>();
        MessageBox message;
        int page;
        /// <summary>
        /// Read on each access, so it follows FormGrid once InitializeComponent assigns it.
        /// </summary>
        Grid grdMessage => FormGrid;

        private void UpdateIncome(int incomeRowID, int? childId, out object income)
        {
            UpdateIncome(incomeRowID, childId, null, out income);
        }

        /// <summary>
        /// Copies what the income row shows into the child's or the adult's income
        /// </summary>
        private void UpdateIncome(int incomeRowID, int? childId, int? adultId, out object income)
        {
            IsDirty = true;
            var row = incomeRowControls[incomeRowID];
            // Text that does not parse leaves Amount null rather than zero: "12.50" gives 12.50,
            // while "" or "abc" give null.
            decimal? amount = decimal.TryParse(((Entry)row[0]).Text, out decimal a) ? a : (decimal?)null;
            // Frequency is stored lowercased ("Hourly" becomes "hourly"), while per is stored as
            // shown.
            string frequency = string.IsNullOrEmpty(((Label)row[1]).Text) ? null : ((Label)row[1]).Text.ToLower();
            // Rows built without an hours cell store null hours and null per.
            decimal? hours = row[2] != null && decimal.TryParse(((Entry)row[2]).Text, out decimal h) ? h : (decimal?)null;
            string per = row[3] == null || string.IsNullOrEmpty(((Label)row[3]).Text) ? null : ((Label)row[3]).Text;
            // childId wins when set; adultId is read only when childId is null.
            if (childId.HasValue)
            {
                // First throws if no child has that ID; an unknown income ID leaves inc null, so
                // nothing changes and income comes out null.
                var inc = application.Children.First(o => o.ID == childId).Income.FirstOrDefault(o => o.ID == incomeRowID);
                if (inc != null)
                {
                    inc.Amount = amount;
                    inc.Frequency = frequency;
                    inc.Hours = hours;
                    inc.Per = per;
                }
                income = inc;
            }
            else
            {
                var inc = application.Adults.First(o => o.ID == adultId).Income.FirstOrDefault(o => o.ID == incomeRowID);
                if (inc != null)
                {
                    inc.Amount = amount;
                    inc.Frequency = frequency;
                    inc.Hours = hours;
                    inc.Per = per;
                }
                income = inc;
            }
        }

        /// <summary>
        /// Lets the user pick the label's value; for an income row's frequency or per, the income follows
        /// </summary>
        private async void ShowActionSheet(Label label, string title, string cancel, string destruction, params string[] buttons)
        {
            // A dismissed sheet or the cancel button leaves the label unchanged.
            string choice = await DisplayActionSheet(title, cancel, destruction, buttons);
            if (string.IsNullOrEmpty(choice) || choice == cancel)
            {
                return;
            }
            label.Text = choice;
            // Matches the label by reference against all four views of each row; a label outside
            // every row yields a default pair with a null Value.
            var row = incomeRowControls.FirstOrDefault(o => o.Value.Contains(label));
            if (row.Value == null)
            {
                return;
            }
            // Only a pick on the frequency label of a row that has an hours cell toggles the
            // parents of the hours and per cells, which show only for "Hourly".
            if (row.Value[1] == label && row.Value[2] != null)
            {
                ((View)row.Value[2].Parent).IsVisible = choice == "Hourly";
                ((View)row.Value[3].Parent).IsVisible = choice == "Hourly";
            }
            // When the current page's Order is 11 the row is written to currentChild, otherwise to
            // currentAdult.
            if (currentPage.Order == 11)
            {
                UpdateIncome(row.Key, currentChild.ID, out _);
            }
            else
            {
                UpdateIncome(row.Key, null, currentAdult.ID, out _);
            }
        }

        /// <summary>
        /// Matches only on incomeRowID, picking the child when childId is not 0. Returns true when
        /// at least one income was removed; the row mapping is dropped either way.
        /// </summary>
        private bool DeleteIncome(int incomeRowID, int adultId, int childId, string frequency, string per, int hours, int amount, int incomeTypeId)
        {
            IsDirty = true;
            incomeRowControls.Remove(incomeRowID);
            if (childId != 0)
            {
                return application.Children.First(o => o.ID == childId).Income.RemoveAll(o => o.ID == incomeRowID) > 0;
            }
            return application.Adults.First(o => o.ID == adultId).Income.RemoveAll(o => o.ID == incomeRowID) > 0;
        }

        private bool DeleteIncomeSubType(int incomeRowID, int adultId, int childId, string frequency, string per, int hours, int amount, int incomeTypeId, int incomeSubTypeId)
        {
            return DeleteIncome(incomeRowID, adultId, childId, frequency, per, hours, amount, incomeTypeId);
        }

        /// <summary>
        /// The names of the students among the children, for display
        /// </summary>
        private string OutputChildrenList(List<FreeReducedMealAppChild> children)
        {
            // Non-students are skipped: students Ann Lee and Bo Kim give "Ann Lee, Bo Kim", and no
            // students give an empty string.
            return string.Join(", ", children.Where(o => o.IsStudent).Select(o => o.FirstName + " " + o.LastName));
        }
    }
}
