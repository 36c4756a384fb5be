/*
 * Builds single form controls for the meal-application page and draws editable income-source rows.
 * The text, divider, radio and checkbox builders add Xamarin.Forms views to a StackLayout or Grid
 * passed in by the caller. Most of them put the form control's Id in ClassId, and they respond to
 * page-level state such as ReadMode, PageControlCounter and currentPage.Order. The income half
 * keeps view and model in step. AddIncomeSource and AddAdultIncomeSource empty the target grid,
 * then draw one IncomeSourceRow per matching income record in application. Their add button first
 * appends a blank record through AddStudentIncomeBlankRow or AddAdultIncomeBlankRow, then draws a
 * row bound to the temporary ID that call returns.
 */
using System.Collections.Generic;
using System.Linq;
using System.Net.Http.Headers;
using System.Reflection;
using Acr.UserDialogs;
using Newtonsoft.Json;
using Plugin.Media;
using Plugin.Media.Abstractions;
using Student360Mobile.CustomControls;
using Student360Mobile.Helpers;
using Student360Mobile.Models;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace Student360Mobile.Pages
{
    public partial class FRMACustomForm : ContentPage
    {
        #region AddControl

        /// <summary>
        /// Appends a separator BoxView styled by the "separator" resource, with PaddingTopDefault
        /// as its top margin and the control Id as its ClassId.
        /// </summary>
        private void AddDivider(EFormControl ctrl, int StackNo, StackLayout ParentStack)
        {
            Utilities.DebugTrace(MethodBase.GetCurrentMethod().Name);
            BoxView dividerLine = new BoxView { ClassId = ctrl.Id.ToString(), Style = (Style)Application.Current.Resources["separator"], Margin = new Thickness(0, PaddingTopDefault, 0, 0) };
            ParentStack.Children.Add(dividerLine);

            StackNo = StackNo + 1;
        }

        /// <summary>
        /// Shows a rich-text control in one of three ways, chosen by page state: its text is moved
        /// onto the signature checkbox, drawn in an ExtendedWebView, or drawn as an HTML Label.
        /// </summary>
        private void AddExtendedWebViewForText(EFormControl ctrl, int StackNo, StackLayout ParentStack)
        {
            Utilities.DebugTrace(MethodBase.GetCurrentMethod().Name);
            // While NextIsSignatureText is set, this control's text is never shown; it becomes the
            // signature checkbox's label, and the flag is cleared so that only this one control is
            // consumed.
            if (NextIsSignatureText)
            {
                if (formControls != null)
                {
                    // The Any check guards the FirstOrDefault below, which returns null when no
                    // control has the reference name signatureCheckbox.
                    if (formControls.Any(o => o.CustomFieldRefName == "signatureCheckbox"))
                    formControls.Where(o => o.CustomFieldRefName == "signatureCheckbox").FirstOrDefault().Label = ctrl.Value;
                }
                
                // Besides being stored on the form control, the text is broadcast on
                // SignatureCheckBoxTextUpdate so subscribers receive it too.
                MessagingCenter.Send((object)this, EventMessage.SignatureCheckBoxTextUpdate, (object)ctrl.Value);
                NextIsSignatureText = false;
                return;
            }

            int paddingTop = PaddingTopDefault;
            // On the page with Order 12, the second control (PageControlCounter 2) is also forced
            // into a web view; ForceAddWebView is reset as soon as it is used.
            if (PageControlCounter == 2 && currentPage.Order == 12)
            {
                ForceAddWebView = true;
            }

            // On the page with Order 7, each control after the first gets its top padding raised
            // to PaddingTopDefault + 20.
            if (PageControlCounter > 1 && currentPage.Order == 7)
            {
                paddingTop = PaddingTopDefault + 20;
            }

            // The first control on a page, or a forced one, is drawn in a web view with the Quill
            // stylesheet; later text controls use a lighter HTML Label instead.
            if (PageControlCounter == 1 || ForceAddWebView)
            {
                ForceAddWebView = false;
                Grid childGrid = GetBlankGrid(GridLength.Star, GridLength.Star);

                childGrid.ClassId = ctrl.Id.ToString();
                // Indent is nullable; a missing value gives a left margin of 0.
                childGrid.Margin = new Thickness((double)ctrl.Indent.GetValueOrDefault(), paddingTop, 0, 0);

                ExtendedWebView extendedWebView = new ExtendedWebView { VerticalOptions = LayoutOptions.Start, Margin = new Thickness(0, PaddingTopDefault, 3, 0), ClassId = ctrl.Id.ToString(), HorizontalOptions = LayoutOptions.FillAndExpand, IsVisible = ctrl.IsVisible };
                HtmlWebViewSource source = new HtmlWebViewSource();
                source.SetBinding(HtmlWebViewSource.HtmlProperty, "HTMLDesc");
                // The value is wrapped in a ql-editor div so the stylesheet from
                // FileHelper.GetQuillCSS applies to it; ctrl.Value is inserted as raw HTML.
                source.Html = "<html><head><style>" + FileHelper.GetQuillCSS() + "</style></head><body style=\"font-family:Roboto, Helvetica, Arial;width:98%\"><div class='ql-editor'>" + ctrl.Value + "</div></body></html>";
                extendedWebView.Source = source;

                childGrid.Children.Add(extendedWebView, 0, 0);
                // Spanning both star columns gives the web view the full row width.
                Grid.SetColumnSpan(extendedWebView, 2);
                ParentStack.Children.Add(childGrid);
            }
            else
            {
                var children = ParentStack.Children;
                // The label renders ctrl.Value as HTML with word wrap and 8 units of margin on
                // each side.
                Label label = new Label { Text = ctrl.Value, Margin = new Thickness(8, paddingTop, 8, 0), VerticalTextAlignment = TextAlignment.Center, HorizontalOptions = LayoutOptions.FillAndExpand, LineBreakMode = LineBreakMode.WordWrap, TextType = TextType.Html };
                label.Style = (Style)Application.Current.Resources["minorLabelHTML"];
                children.Add(label);
            }
        }

        /// <summary>
        /// Returns a grid with one Auto-height row, two columns of the given widths, and no row or
        /// column spacing; callers add more rows or columns themselves.
        /// </summary>
        private Grid GetBlankGrid(GridLength firstColWidth, GridLength secondColWidth)
        {
            Grid childGrid = new Grid
            {
                RowDefinitions = new RowDefinitionCollection { new RowDefinition { Height = GridLength.Auto } },
                ColumnDefinitions = new ColumnDefinitionCollection
                {
                    new ColumnDefinition { Width = firstColWidth },
                    new ColumnDefinition { Width = secondColWidth }
                },
                RowSpacing = 0,
                ColumnSpacing = 0
            };
            return childGrid;
        }

        /// <summary>
        /// ClassId and GroupName are both set to GroupName, so buttons built with the same name
        /// exclude one another; the button and its label are appended straight to ParentStack.
        /// </summary>
        private RadioButton GetRadio(string Text, string GroupName, StackLayout ParentStack)
        {
            RadioButton rbtButton = new RadioButton { ClassId = GroupName, GroupName = GroupName, BorderColor = Color.Black, TextColor = Color.Black, BackgroundColor = Color.Transparent };
            Label lblButton = new Label { Text = Text, ClassId = GroupName, VerticalTextAlignment = TextAlignment.Center, HorizontalOptions = LayoutOptions.StartAndExpand };

            lblButton.Style = (Style)Application.Current.Resources["minorLabelHTML"];
            lblButton.Padding = new Thickness(0, 0, 0, 0);

            // The recognizer is attached to the whole ParentStack, so tapping the label or
            // anywhere else in that stack checks the button; a tap never unchecks it.
            TapGestureRecognizer tap = new TapGestureRecognizer();
            tap.Tapped += (s, e) =>
            {
                if (!rbtButton.IsChecked)
                {
                    rbtButton.IsChecked = !rbtButton.IsChecked;
                }
            };
            ParentStack.Children.Add(rbtButton);
            ParentStack.Children.Add(lblButton);
            ParentStack.GestureRecognizers.Add(tap);

            return rbtButton;
        }

        /// <summary>
        /// Puts a checkbox in column 0 and its HTML label in column 1 of row intRow, then returns
        /// the checkbox so the caller can attach handlers; the box is disabled while ReadMode is
        /// on.
        /// </summary>
        private CheckBox GetCheckBox(string classId, Grid childGrid, int intRow, string labelText, Thickness margin, bool IsBoldText = false)
        {
            CheckBox cb = new CheckBox { ClassId = classId, VerticalOptions = LayoutOptions.Center, IsEnabled = !ReadMode, Margin = margin };
            childGrid.Children.Add(cb, 0, intRow);
            Label lbl = new Label { ClassId = classId, Text = labelText, TextType = TextType.Html, VerticalTextAlignment = TextAlignment.Center, LineBreakMode = LineBreakMode.WordWrap };
            lbl.Style = (Style)Application.Current.Resources["minorLabelHTML"];
            lbl.Padding = new Thickness(0, 0, 0, 0);
            if (IsBoldText)
            {
                lbl.FontFamily = Utilities.BoldFont();
            }
            // The label sits in a zero-spacing horizontal stack and has no tap handler, so only
            // the box itself toggles the value.
            StackLayout sl = new StackLayout { Orientation = StackOrientation.Horizontal, Margin = (Thickness)0, Spacing = 0 };
            sl.Children.Add(lbl);
            childGrid.Children.Add(sl, 1, intRow);
            return cb;
        }
        #endregion

        #region AddIncomeSource

        /// <summary>
        /// Redraws the rows of one income type; the grid is emptied first so that repeated calls do
        /// not stack duplicate rows.
        /// </summary>
        private void AddIncomeSource(int studentId, int incomeTypeId, Grid SourceGrid, bool forceAddNewRow, StackLayout ParentStack = null)
        {
            SourceGrid.Children.Clear();
            SourceGrid.RowDefinitions.Clear();

            if (forceAddNewRow)
            {
                // A blank record is pre-added only on the page with Order 11; it goes into the
                // model before the loop, so the loop then draws it like any stored income.
                if (currentPage.Order == 11)
                {
                    AddStudentIncomeBlankRow(incomeTypeId);
                }
            }

            // With no income list, nothing is drawn and no add button is created.
            if (application.Children.Where(o => o.ID == studentId).FirstOrDefault().Income != null)
            {
                // Records come from the child whose ID is studentId, filtered to the given type
                // and to ChildID equal to currentChild.ID.
                foreach (var income in application.Children.Where(o => o.ID == studentId).FirstOrDefault().Income.Where(o => o.ChildIncomeTypeID == incomeTypeId && o.ChildID == currentChild.ID))
                {
                    // Income type 1 gets FrequencyActionCodeFull, which adds Yearly and Hourly;
                    // every other type gets the shorter FrequencyActionCodeOverride list.
                    IncomeSourceRow(income.ID, SourceGrid, studentId, 0, incomeTypeId, income.Amount,
                    income.Frequency, income.Hours, income.Per, income.ChildIncomeTypeID == 1 ? FrequencyActionCodeFull : FrequencyActionCodeOverride, 0);
                }

                if (ParentStack != null)
                {
                    // Clearing the stack keeps a single add button after repeated calls.
                    ParentStack.Children.Clear();
                    Button btnAddBlankIncomeSource = getAddIncomeSourceButton();
                    btnAddBlankIncomeSource.Clicked += (sender, e) =>
                    {
                        IsDirty = true;
                        // The new record is appended to the model first, and only that one row is
                        // drawn, so rows already in the grid stay as they are.
                        int newId = AddStudentIncomeBlankRow(incomeTypeId);
                        IncomeSourceRow(newId, SourceGrid, studentId, 0, incomeTypeId, null, null, null, null, incomeTypeId == 1 ? FrequencyActionCodeFull : FrequencyActionCodeOverride, 0);
                    };
                    ParentStack.Children.Add(btnAddBlankIncomeSource);
                }
            }
        }

        /// <summary>
        /// Adult version of AddIncomeSource: records are read from currentAdult and filtered by
        /// income subtype instead of type, adultId is passed on to each row, and every row uses the
        /// override frequency list.
        /// </summary>
        private void AddAdultIncomeSource(int adultId, int incomeTypeId, int incomeSubTypeId, Grid SourceGrid, bool forceAddNewRow, StackLayout ParentStack = null)
        {
            SourceGrid.Children.Clear();
            SourceGrid.RowDefinitions.Clear();

            if (forceAddNewRow)
            {
                // Unlike the student path, the blank record is added whenever forceAddNewRow is
                // set, on any page.
                AddAdultIncomeBlankRow(incomeSubTypeId);
            }

            if (application.Adults.Where(o => o.ID == currentAdult.ID).FirstOrDefault().Income != null)
            {
                //when blank row is displayed frequency drop down will be empty 
                //so we need to set it with default values based on Income soure type clicked
                SetFrequencyDropDownForAdultIncome(incomeSubTypeId);
                foreach (var income in application.Adults.Where(o => o.ID == currentAdult.ID).FirstOrDefault().Income.Where(o => o.AdultIncomeSubTypeID == incomeSubTypeId && o.AdultID == currentAdult.ID))
                {
                    IncomeSourceRow(income.ID, SourceGrid, 0, adultId, incomeTypeId, income.Amount,
                    income.Frequency, income.Hours, income.Per, FrequencyActionCodeOverride, incomeSubTypeId);
                }

                // As in the student path, the button is rebuilt on each call and draws only the
                // record it has just added.
                if (ParentStack != null)
                {
                    ParentStack.Children.Clear();
                    Button btnAddBlankIncomeSource = getAddIncomeSourceButton();
                    btnAddBlankIncomeSource.Clicked += (sender, e) =>
                    {
                        IsDirty = true;
                        SetFrequencyDropDownForAdultIncome(incomeSubTypeId);
                        int newId = AddAdultIncomeBlankRow(incomeSubTypeId);
                        IncomeSourceRow(newId, SourceGrid, 0, adultId, incomeTypeId, null, null, null, null, FrequencyActionCodeOverride, incomeSubTypeId);
                    };
                    ParentStack.Children.Add(btnAddBlankIncomeSource);
                }
            }
        }

        /// <summary>
        /// Creates currentChild's income list if it is missing, appends an empty record of the
        /// given type, and returns its temporary ID so the caller can draw a row bound to that same
        /// record; amount, frequency, hours and per stay unset.
        /// </summary>
        private int AddStudentIncomeBlankRow(int incomeTypeId)
        {
            if (application.Children.Where(o => o.ID == currentChild.ID).FirstOrDefault().Income == null)
            {
                application.Children.Where(o => o.ID == currentChild.ID).FirstOrDefault().Income = new List<FreeReducedMealAppChildIncome>();
            }

            // The ID from Globals.getTempID is what links the drawn row back to this record in the
            // model.
            int tempId = Globals.getTempID();
            application.Children.Where(o => o.ID == currentChild.ID).FirstOrDefault().Income.Add(new FreeReducedMealAppChildIncome
            {
                ChildIncomeTypeID = incomeTypeId,
                ChildID = currentChild.ID,
                ID = tempId,
            });
            return tempId;
        }

        /// <summary>
        /// Does the same as AddStudentIncomeBlankRow for currentAdult; the parameter is stored as
        /// AdultIncomeSubTypeID, so callers pass a subtype ID.
        /// </summary>
        private int AddAdultIncomeBlankRow(int incomeTypeId)
        {
            if (application.Adults.Where(o => o.ID == currentAdult.ID).FirstOrDefault().Income == null)
            {
                application.Adults.Where(o => o.ID == currentAdult.ID).FirstOrDefault().Income = new List<FreeReducedMealAppAdultIncome>();
            }

            //Temporary unique value as we need to track the object for newly added rows in case of relation change
            int tempId = Globals.getTempID();
            application.Adults.Where(o => o.ID == currentAdult.ID).FirstOrDefault().Income.Add(new FreeReducedMealAppAdultIncome
            {
                AdultIncomeSubTypeID = incomeTypeId,
                AdultID = currentAdult.ID,
                ID = tempId,
            });
            return tempId;
        }

        #endregion
    }
}
