/*
 * Builds native Xamarin.Forms controls for income entry and renders the current form page from the
 * tab and page model. IncomeSourceRow adds amount and frequency cells to a grid, plus hours and
 * per cells when the frequency list offers Hourly. It records those views in incomeRowControls
 * under the row ID, sends edits to UpdateIncome, and sends confirmed removals to DeleteIncome or
 * DeleteIncomeSubType. RenderEForms counts pages across all tabs to find the one at
 * displayFormIndex and hands it to RenderPage. RenderPage clears the form stack, resets the
 * per-page counters, and calls DisplayControlRecersive, which walks page, columns and rows,
 * calling RenderControl with a running stack number.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using Student360Mobile.Enumerations;
using Student360Mobile.Models;
using static Student360Mobile.Globals;
using Student360Mobile.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using VisualElement = Xamarin.Forms.VisualElement;

namespace Student360Mobile.Pages
{
    public partial class FRMACustomForm : ContentPage
    {
        /// <summary>
        /// A non-zero StudentRowId ties the row to currentChild and a non-zero AdultId ties it to
        /// currentAdult; when both are non-zero, both are updated. A zero incomeSubTypeId routes
        /// removal through DeleteIncome, otherwise through DeleteIncomeSubType.
        /// </summary>
        private void IncomeSourceRow(int incomeRowID,Grid SourceGrid,int StudentRowId,int AdultId,int IncomeTypeId,decimal? incomeAmount,string frequency,decimal? Hourly,string Per,List<string> frequencyActionSheet, int incomeSubTypeId = 0)
        {
            if (StudentRowId != 0)
            {
                AddIncomeSelected(IncomeTypeId, currentChild.ID);
            }

            if (AdultId != 0)
            {
                AddIncomeSelected(0, null, currentAdult.ID, IncomeTypeId, incomeSubTypeId);
            }
            int iconWidthReq = 130;
            // New cells go below the rows already defined. For example, a grid with 3 row
            // definitions gets amount and frequency at row 3, and hours and per at row 4.
            int rowNumber = SourceGrid.RowDefinitions.Count();
            var BoxFrequency = new StackLayout { Orientation = StackOrientation.Horizontal, BackgroundColor = IxroliaColors.EntryBoxBGColor, WidthRequest = iconWidthReq };
            var BoxAmount = new StackLayout { Orientation = StackOrientation.Horizontal, BackgroundColor = IxroliaColors.EntryBoxBGColor, WidthRequest = iconWidthReq };
            // The hours and per boxes start hidden and are shown below only when the initial
            // frequency is hourly.
            var BoxHours = new StackLayout { Orientation = StackOrientation.Horizontal, BackgroundColor = IxroliaColors.EntryBoxBGColor, WidthRequest = iconWidthReq, HorizontalOptions = LayoutOptions.Start, IsVisible = false };
            var BoxPer = new StackLayout { Orientation = StackOrientation.Horizontal, BackgroundColor = IxroliaColors.EntryBoxBGColor, WidthRequest = iconWidthReq, HorizontalOptions = LayoutOptions.Start, IsVisible = false };
            var AmountLabel = new Label { WidthRequest = iconWidthReq, Margin = new Thickness(5, 0, 5, 0), Text = " $ Amount *", VerticalOptions = LayoutOptions.Start, HorizontalOptions = LayoutOptions.FillAndExpand, Style = (Style)Application.Current.Resources["microLabel"] };
            var AmountEntry = new Entry { WidthRequest=iconWidthReq,Keyboard = Keyboard.Numeric, Margin = new Thickness(5, 0, 0, 0), VerticalOptions = LayoutOptions.Start, HorizontalOptions = LayoutOptions.FillAndExpand, Style = (Style)Application.Current.Resources["minorEntry"] };
            AmountEntry.Text = string.Empty;
            var FrequencyLabel = new Label { WidthRequest = iconWidthReq, Margin = new Thickness(5, 0, 5, 0), Text = " Frequency *", VerticalOptions = LayoutOptions.Start, HorizontalOptions = LayoutOptions.FillAndExpand, Style = (Style)Application.Current.Resources["microLabel"] };
            var FrequencyLabel1 = new Label { WidthRequest = iconWidthReq, Margin = new Thickness(5, 0, 5, 0), Text = "", VerticalOptions = LayoutOptions.CenterAndExpand, HorizontalOptions = LayoutOptions.FillAndExpand, Style = (Style)Application.Current.Resources["mediumEntry"], FontSize = 15 };
            FrequencyLabel1.BackgroundColor = IxroliaColors.EntryBoxBGColor;
            // Each slot holds four views in a fixed order: amount entry, frequency label, hours
            // entry, per label. The last two stay null unless the hourly controls are built
            // further down.
            incomeRowControls[incomeRowID] = new View[] { AmountEntry, FrequencyLabel1, null, null };
            bool removeFlag = false;
            // The Remove button shows only when the person has more than one non-deleted income
            // entry, so the last remaining row cannot be removed. On pages not listed here
            // removeFlag stays false.
            if (currentPage.Order == (int)FMPages.Page_Income_CurrentChildStudent)
            {
                removeFlag = application.Children.Where(x => x.ID == currentChild.ID).FirstOrDefault().Income.Where(y=>y.IsDeleted==false).Count() > 1;
            }
            else if(currentPage.Order == (int)FMPages.Page_Income_Wages_Adult
                || currentPage.Order == (int)FMPages.Page_Income_SocialSecurity_Pensions_Adult
                || currentPage.Order == (int)FMPages.Page_Income_RetirementDisability_Adult
                || currentPage.Order == (int)FMPages.Page_Income_Alimony_ChildSupport_Adult
                || currentPage.Order == (int)FMPages.Page_Income_SelfEmployment_Farming_Adult
                || currentPage.Order == (int)FMPages.Page_Income_Other_Adult
                || currentPage.Order == (int)FMPages.Page_Income_NotAny_Adult)
            {
                removeFlag = application.Adults.Where(x => x.ID == currentAdult.ID).FirstOrDefault().Income.Where(y => y.IsDeleted == false).Count() > 1;
            }
            // The entry is prefilled before the TextChanged handler is attached, so this initial
            // value triggers no UpdateIncome call.
            if (incomeAmount.HasValue)
            {
                AmountEntry.Text = incomeAmount.ToString();
            }
            AmountEntry.Completed += (object sender, EventArgs e) =>
            {
                if (string.IsNullOrEmpty(AmountEntry.Text))
                {
                    return;
                }
                // If parsing fails, amount stays 0 and the zero value is shown formatted. Empty
                // text is left alone.
                decimal.TryParse(AmountEntry.Text, out decimal amount);
                AmountEntry.Text = amount.DisplayAsDecimalNoComma();
            };
            AmountEntry.Unfocused += (object sender, FocusEventArgs e) =>
            {
                if (string.IsNullOrEmpty(AmountEntry.Text))
                {
                    return;
                }

                // On losing focus, the text is reformatted through the string overload of
                // DisplayAsDecimalNoComma.
                AmountEntry.Text = AmountEntry.Text.DisplayAsDecimalNoComma();
            };
            // Fires on every edit, including the reformatting done by Completed and Unfocused, and
            // updates the child's or the adult's income for this row ID.
            AmountEntry.TextChanged +=(object sender,TextChangedEventArgs e)=> {
                if (StudentRowId != 0)
                {
                    UpdateIncome(incomeRowID, currentChild.ID, out _);
                }

                if (AdultId != 0)
                {
                    UpdateIncome(incomeRowID, null, currentAdult.ID, out _);
                }
            };
            TapGestureRecognizer tapGesture;
            if (!string.IsNullOrEmpty(frequency))
            {

                // A stored frequency matches an option only when it equals that option in lower
                // case. For example, a stored "monthly" is shown as "Monthly"; an unmatched value
                // is shown as stored.
                foreach (string existFrequency in frequencyActionSheet)
                {
                    if (existFrequency.ToLower() == frequency)
                    {
                        frequency = existFrequency;
                        break;
                    }
                }



                FrequencyLabel1.Text = frequency;
                // The hourly check lowercases the value first, so any casing of "hourly" reveals
                // the hours and per boxes.
                if (frequency.ToLower() == "hourly")
                {
                    BoxHours.IsVisible = true;
                    BoxPer.IsVisible = true;
                }
                else
                {
                    BoxHours.IsVisible = false;
                    BoxPer.IsVisible = false;
                }
            }
            tapGesture = new TapGestureRecognizer();
            // Tapping the frequency box opens an action sheet that targets FrequencyLabel1 with
            // the options passed in.
            tapGesture.Tapped += (sender, e) =>
            {
                if (frequencyActionSheet != null)
                {
                    ShowActionSheet(FrequencyLabel1, "SELECT A FREQUENCY", "Cancel", null, frequencyActionSheet.ToArray());
                }
            };
            BoxFrequency.GestureRecognizers.Add(tapGesture);
            var RemoveButton = new Button { Margin = new Thickness(10, 2, 0, 2), Text = "Remove", CornerRadius = 3, HeightRequest = 30, IsVisible = removeFlag, HorizontalOptions = LayoutOptions.Start, Style = (Style)Application.Current.Resources["chipButton"] };
            RemoveButton.Clicked += (sender, e) =>
            {
                // When both the amount and the frequency read "None", the tap does nothing.
                if (AmountEntry.Text == "None" && FrequencyLabel1.Text == "None")
                {
                    return;
                }

                var confirmConfig = new Acr.UserDialogs.ConfirmConfig
                {
                    Message = "Are you sure you want to remove?",
                    CancelText = "Cancel",
                    OkText = "Ok",
                };
                Acr.UserDialogs.UserDialogs.Instance.Confirm(confirmConfig);
                confirmConfig.OnAction = (confirmed) => {
                    if (confirmed)
                    {
                        if (incomeSubTypeId == 0)
                        {
                            // On a successful delete, removes this row's five views and the last
                            // auto-height row definition. The frequency passed is the value
                            // captured when the row was built, not the label's current text.
                            if (DeleteIncome(incomeRowID, AdultId, StudentRowId, frequency, "", 0, 0, IncomeTypeId))
                            {
                                SourceGrid.Children.Remove(BoxAmount);
                                SourceGrid.Children.Remove(BoxFrequency);
                                SourceGrid.Children.Remove(BoxHours);
                                SourceGrid.Children.Remove(BoxPer);
                                SourceGrid.Children.Remove(RemoveButton);
                                rowNumber--;
                                SourceGrid.RowDefinitions.Remove(SourceGrid.RowDefinitions.Where(x => x.Height.IsAuto).LastOrDefault());
                            }
                        }
                        else
                        {
                            if (DeleteIncomeSubType(incomeRowID, AdultId, StudentRowId, frequency, "", 0, 0, IncomeTypeId, incomeSubTypeId))
                            {
                                SourceGrid.Children.Remove(BoxAmount);
                                SourceGrid.Children.Remove(BoxFrequency);
                                SourceGrid.Children.Remove(BoxHours);
                                SourceGrid.Children.Remove(BoxPer);
                                SourceGrid.Children.Remove(RemoveButton);
                                rowNumber--;
                                SourceGrid.RowDefinitions.Remove(SourceGrid.RowDefinitions.Where(x => x.Height.IsAuto).LastOrDefault());
                            }
                        }
                    }
                };
            };
            BoxFrequency.Children.Add(FrequencyLabel);
            BoxFrequency.Children.Add(FrequencyLabel1);

            BoxAmount.Children.Add(AmountLabel);
            BoxAmount.Children.Add(AmountEntry);

            // Amount goes in column 0, frequency in column 1 and the Remove button in column 2,
            // all on the same grid row.
            SourceGrid.Children.Add(BoxAmount, 0, rowNumber);
            SourceGrid.Children.Add(BoxFrequency, 1, rowNumber);
            SourceGrid.Children.Add(RemoveButton, 2, rowNumber);
            SourceGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            rowNumber++;
            // Contains is case-sensitive, so the hours and per controls exist only when the
            // options include exactly "Hourly", unlike the lowercased check above.
            if (frequencyActionSheet.Contains("Hourly"))
            {
                var HoursLabel = new Label { WidthRequest = iconWidthReq, Margin = new Thickness(5, 0, 5, 0), Text = " Hours *", VerticalOptions = LayoutOptions.Start, HorizontalOptions = LayoutOptions.FillAndExpand, Style = (Style)Application.Current.Resources["microLabel"] };
                var HoursEntry = new Entry { WidthRequest = iconWidthReq, Keyboard = Keyboard.Numeric, Margin = new Thickness(5, 0, 0, 0), VerticalOptions = LayoutOptions.Start, HorizontalOptions = LayoutOptions.FillAndExpand, Style = (Style)Application.Current.Resources["minorEntry"] };
                var PerLable = new Label { WidthRequest = iconWidthReq, Margin = new Thickness(5, 0, 5, 0), Text = " Per *", VerticalOptions = LayoutOptions.Start, HorizontalOptions = LayoutOptions.FillAndExpand, Style = (Style)Application.Current.Resources["microLabel"] };
                var WeekMonthLabel1 = new Label { WidthRequest = iconWidthReq, Margin = new Thickness(5, 0, 5, 0), Text = "", VerticalOptions = LayoutOptions.CenterAndExpand, HorizontalOptions = LayoutOptions.FillAndExpand, Style = (Style)Application.Current.Resources["mediumEntry"], FontSize = 15 };

                HoursEntry.Text = !Hourly.HasValue ? "" : Hourly.ToString();
                // Fills the two spare slots so the row's four views are all recorded under
                // incomeRowID.
                incomeRowControls[incomeRowID][2] = HoursEntry;
                incomeRowControls[incomeRowID][3] = WeekMonthLabel1;


                // Edits to hours trigger the same update as edits to the amount.
                HoursEntry.TextChanged += (object sender, TextChangedEventArgs e) =>
                {
                    if (StudentRowId != 0)
                    {
                        UpdateIncome(incomeRowID, currentChild.ID, out _);
                    }

                    if (AdultId != 0)
                    {
                        UpdateIncome(incomeRowID, null, currentAdult.ID, out _);
                    }
                };

                WeekMonthLabel1.Text = String.IsNullOrEmpty(Per) ? "" : Per;
                TapGestureRecognizer tapGesture1 = new TapGestureRecognizer();
                tapGesture1.Tapped += (sender, e) =>
                {

                    // The per choice is limited to "Week" or "Month", and the sheet reuses the
                    // frequency title.
                    ShowActionSheet(WeekMonthLabel1, "SELECT A FREQUENCY", "Cancel", null, "Week", "Month");

                };
                BoxHours.Children.Add(HoursLabel);
                BoxHours.Children.Add(HoursEntry);
                BoxPer.Children.Add(PerLable);
                BoxPer.Children.Add(WeekMonthLabel1);
                BoxPer.GestureRecognizers.Add(tapGesture1);
                SourceGrid.Children.Add(BoxHours, 0, rowNumber);
                SourceGrid.Children.Add(BoxPer, 1, rowNumber);
                SourceGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
                rowNumber++;
            }
        }
        /// <summary>
        /// A new button is built on each call, and the caller attaches its Clicked handler.
        /// </summary>
        private Button getAddIncomeSourceButton()
        {
            var AddIncomeSource = new Button { Margin = new Thickness(15, 0, 0, 0), Text = "Add Income Source", WidthRequest = 200, CornerRadius = 3, FontSize = Device.GetNamedSize(NamedSize.Medium, typeof(Button)), Style = (Style)Application.Current.Resources["chipButton"] };
            return AddIncomeSource;
        }
        /// <summary>
        /// Sets or clears the three certification fields together, taking the user from
        /// Globals.User and the time from local DateTime.Now.
        /// </summary>
        private void CertifiedBoxClicked(bool value)
        {
            if (value)
            {
                application.CertifiedBy = Globals.User.Id;
                application.CertifiedByName = Globals.User.FirstName + " " + Globals.User.LastName;
                application.CertifiedDate = DateTime.Now;
            }
            else
            {
                application.CertifiedBy = null;
                application.CertifiedByName = "";
                application.CertifiedDate = null;
            }
        }
        private void RenderEForms()
        {
            Utilities.DebugTrace(MethodInfo.GetCurrentMethod().Name);

            // formIndex numbers pages across all tabs in order, and a tab with no pages still uses
            // up one index. For example, tab A with 2 pages uses 0 and 1, an empty tab B uses 2,
            // and tab C's first page is 3.
            int formIndex = 0;

            foreach (var tab in formData_Data.Tabs)
            {
                displayPageNumber = 0;
                foreach (var page in tab.Pages)
                {
                    if (displayFormIndex == formIndex)
                    {
                        displayPageNumber = formIndex + 1;
                        displayFormIndex = formIndex;
                        // Only the page whose index equals displayFormIndex is rendered; every
                        // other page is skipped.
                        RenderPage(tab.Id, page.Id);
                    }

                    formIndex++;
                }

                if (!tab.Pages.Any())
                {
                    formIndex++;
                }
            }
        }
        private void RenderPage(int TabId, int PageId)
        {
            Utilities.DebugTrace(MethodInfo.GetCurrentMethod().Name);

            // Clearing the stack and replacing formControls means each render starts from an empty
            // page, with no controls left over from the previous page.
            formStack.Children.Clear();
            formControls = new List<EFormControl>();

            CurrentTabId = TabId;
            // The popup subscription is made only for an application not yet saved, meaning one
            // with ID zero or below.
            if (application.ID <= 0)
            {
                SubscribePreviousChildAdultPopupWindow();
            }
            adultIncomeTypeCurrentPage = 0;

            // Expects both the tab and the page to exist, because each FirstOrDefault result is
            // used directly.
            eFormPage = formData_Data.Tabs.Where(o => o.Id == TabId).FirstOrDefault().Pages.Where(o => o.Id == PageId).FirstOrDefault();

            // Resetting these counters gives each page its own stack numbering and control
            // numbering, starting again from zero and one.
            intStackNo = 0;
            PageControlCounter = 1;
            ForceAddWebView = false;

            // The scroll-to-top call is not awaited, so rendering carries on while the scroll
            // runs.
            pageScrollView.ScrollToAsync(0, 0, false).ConfigureAwait(true);
            
         
            FormCustomButton.Height = GridLength.Auto;

            if (currentPage.Order == (int)FMPages.Page_ConsentForm)
            {
                // Only the consent form page gets a fixed 60-unit row for the custom buttons;
                // every other page sizes that row automatically.
                FormCustomButton.Height = 60;
            }



            DisplayControlRecersive(eFormPage, null, null);

            if (ReadMode)
            {
                // Controls are fully built first, and then the whole stack is disabled for read
                // mode.
                formStack.IsEnabled = false;
            }

            // On an unsaved application, offers the previous-children popup on the children
            // summary page, or the previous-adults popup on the adults summary page. Each is shown
            // only when its list is non-empty and its displayed flag is not yet set.
            if ((application.ID <= 0) && !application.displayPreviousChildPopup
                && previousChilds.Any() && currentPage.Order == (int)FMPages.Page_ChildrenSummaryList)
            {
                DisplayPreiousChildPopup(true);
            } else if ((application.ID <= 0) && !application.displayPreviousAdultPopup
                && previousAdult.Any() && currentPage.Order == (int)FMPages.Page_AdultsSummaryList)
            {
                DisplayPreiousChildPopup(false);
            }
        }
        /// <summary>
        /// Only one of the three arguments is expected to be non-null. A page recurses into its
        /// columns. A column renders each control with a new stack number, then its rows. A row
        /// renders all its controls on one shared stack number, then its nested columns.
        /// </summary>
        private void DisplayControlRecersive(EFormPage recersivePage, EFormColumn recersiveColumn, EFormRow recersiveRow)
        {
            Utilities.DebugTrace(MethodInfo.GetCurrentMethod().Name);
            if (recersivePage != null)
            {
                if (recersivePage.Columns != null && recersivePage.Columns.Any())
                {
                    foreach (var column in recersivePage.Columns)
                    {
                        DisplayControlRecersive(null, column, null);
                    }
                }
            }
            else if (recersiveColumn != null)
            {
                if (recersiveColumn.Controls != null && recersiveColumn.Controls.Any())
                {
                    foreach (var control in recersiveColumn.Controls)
                    {
                        // The number is raised before each control, and once more after the loop.
                        // For example, starting from 0, two controls get 1 and 2, and intStackNo
                        // ends at 3 for whatever comes next.
                        intStackNo += 1;
                        RenderControl(control, intStackNo, false);
                    }
                    intStackNo++;
                }
                if (recersiveColumn.Rows != null && recersiveColumn.Rows.Any())
                {
                    foreach (var row in recersiveColumn.Rows)
                    {
                        DisplayControlRecersive(null, null, row);
                    }
                }
            }
            else if (recersiveRow != null)
            {
                if (recersiveRow.Controls != null && recersiveRow.Controls.Any())
                {
                    int IndentNumber = -1;
                    foreach (var control in recersiveRow.Controls)
                    {
                        if (IndentNumber == -1)
                        {
                            // The first control's Indent, with null taken as 0, is used for the
                            // whole row, and later controls have their Indent overwritten with it
                            // on the model.
                            IndentNumber = control.Indent.GetValueOrDefault();
                        }
                        else
                        {
                            control.Indent = IndentNumber;
                        }
                        // Passing true and the same stack number renders every control in the row
                        // on one shared line.
                        RenderControl(control, intStackNo, true, IndentNumber);
                    }
                    intStackNo++;
                }
                if (recersiveRow.Columns != null && recersiveRow.Columns.Any())
                {
                    foreach (var column in recersiveRow.Columns)
                    {
                        DisplayControlRecersive(null, column, null);
                    }
                }
            }
        }
      
    }
}
