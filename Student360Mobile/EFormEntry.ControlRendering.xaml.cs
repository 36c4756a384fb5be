/*
 * Turns each EFormControl into Xamarin.Forms views on the e-form page and fills the student
 * header. RenderControl first overlays the control with the stored formControls entry of the same
 * Id, then applies the indent override, merge-field substitution and translations. It then chooses
 * the vertical StackLayout tagged "Stack" plus the stack number and dispatches on the control type
 * to a builder that appends to that stack. The checkbox builder writes each edit back to
 * formControls before calling CallControlChanged, and the text builder picks a label or a web view
 * according to the markup.
 */
using Plugin.FilePicker;
using Plugin.FilePicker.Abstractions;
using Plugin.Media;
using Plugin.Media.Abstractions;
using Student360Mobile.CustomControls;
using Student360Mobile.Helpers;
using Student360Mobile.Models;
using Student360Mobile.Resx;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Reflection;
using System.Text.RegularExpressions;
using Xamarin.Auth;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Application = Xamarin.Forms.Application;

namespace Student360Mobile
{
    public partial class EFormEntry : ContentPage
    {
        /// <summary>
        /// The method is async void, so the header is filled in after the enrollment lookup without
        /// delaying the caller. The header is shown only when the form's positive Student_ID is in
        /// Globals.StudentList; otherwise the grid is hidden and its row collapsed to zero height.
        /// </summary>
        async void AddStudentHeader()
        {
            Utilities.DebugTrace(nameof(AddStudentHeader));
            if (eformItem.Student_ID.GetValueOrDefault() > 0 && Globals.StudentList.Where(o=>o.Id == eformItem.Student_ID.GetValueOrDefault()).Any())
            {
                StudentHeaderGrid.IsVisible = true;
                var Student = Globals.StudentList.Where(o => o.Id == eformItem.Student_ID.GetValueOrDefault()).FirstOrDefault();
                if (!string.IsNullOrEmpty(Student.Picture))
                {
                    StudentImage.Source = Student.image;
                }
                else
                {
                    StudentImage.Source = ImageSource.FromFile("NoPhoto.png");
                }
                StudentNameLine1.Text = Student.DisplayName;
                StudentNameLine2.Text = Student.SchoolEnroll;

                // When the form belongs to a year other than the selected one, the second line is
                // rebuilt from that year's enrollment, for example "Grade 5 - school name". It is
                // followed by an HTML badge for status 0 (Projected) or 2 (Withdrawn); other
                // statuses add no badge.
                if (Globals.SelectedYear.Id != EFormYearId)
                {
                    var studentEnrollment = await Globals.SisService.GetStudentEnrollment(eformItem.Student_ID.GetValueOrDefault(), EFormYearId);
                    if (studentEnrollment != null)
                    {
                        StudentNameLine2.Text = AppResources.Grade + " " + (studentEnrollment.GradeLevel == null ? null : studentEnrollment.GradeLevel.ToString()) + " - " + (studentEnrollment.SchoolName == null ? null : studentEnrollment.SchoolName.ToString());
                        if (studentEnrollment.EnrollmentStatus == 0)
                        {
                            StudentNameLine2.Text += " <span style=\"background-color: #8bc34a\">Projected</span>";
                        }
                        if (studentEnrollment.EnrollmentStatus == 2)
                        {
                            StudentNameLine2.Text += " <span style=\"background-color: rgb(153,153,153)\">Withdrawn</span>";
                        }
                    }
                }
            }
            else
            {
                StudentHeaderGrid.IsVisible = false;
                StudentHeaderRow.Height = 0;
            }
        }
        /// <summary>
        /// Renders one control into the stack numbered StackNo (one higher for dividers) and
        /// creates that stack if needed. indentOverride replaces Indent when it is positive.
        /// </summary>
        private void RenderControl(EFormControl ctrl, int StackNo, bool Row, int indentOverride)
        {
            Utilities.DebugTrace(MethodBase.GetCurrentMethod().Name);

            ctrl.IsVisible = true;
            // The formControls entry holds the current state, so every field, including value and
            // visibility, is copied over the passed control, and the initial IsVisible = true only
            // survives when no entry exists. DefaultValue records the stored value as it was
            // before merge fields and translations.
            if (formControls.Where(o => o.Id == ctrl.Id).Any())
            {
                var control = formControls.Where(o => o.Id == ctrl.Id).FirstOrDefault();
                ctrl.ControlType = control.ControlType;
                ctrl.DataType = control.DataType;
                ctrl.Value = control.Value;
                ctrl.Label = control.Label == ctrl.Label ? control.Label : ctrl.Label;
                ctrl.IsRequired = control.IsRequired;
                ctrl.DropdownOptions = control.DropdownOptions;
                ctrl.TextProvidedOnInstance = control.TextProvidedOnInstance;
                ctrl.Instructions = control.Instructions;
                ctrl.InstructionFormat = control.InstructionFormat;
                ctrl.StoreLocation = control.StoreLocation;
                ctrl.Width = control.Width;
                ctrl.Attachment = control.Attachment;
                ctrl.AttachmentId = control.AttachmentId;
                ctrl.LinkedDBField = control.LinkedDBField;
                ctrl.ParentObjectId = control.ParentObjectId;
                ctrl.Indent = control.Indent;
                ctrl.Condition = control.Condition;
                ctrl.HideLabel = control.HideLabel;
                ctrl.IsVisible = control.IsVisible;
                ctrl.TabName = control.TabName;
                ctrl.PageName = control.PageName;
                ctrl.IsCritical = control.IsCritical;
                ctrl.AttachmentOriginal = control.AttachmentOriginal;
                ctrl.AttachmentIdOriginal = control.AttachmentIdOriginal;
                ctrl.SurveyFieldID = control.SurveyFieldID;
                ctrl.DefaultValue = control.Value;
            }
            if (indentOverride > 0)
            {
                ctrl.Indent = indentOverride;
            }
            if (mergeFieldsValues != null)
            {
                // Only "text" controls are shown as markup, so their merged values are
                // HTML-encoded, while labels and other values get the raw merge value.
                bool valueIsMarkup = string.Equals(ctrl.ControlType?.Trim(), "text", StringComparison.OrdinalIgnoreCase);
                foreach (EFormMergeFieldDTO mf in mergeFieldsValues.Where(o => o.Value != null))
                {
                    string mergeValue = valueIsMarkup ? WebUtility.HtmlEncode(mf.Value) : mf.Value;
                    //recompute the label field to merge in merge fields here
                    ctrl.Label = ctrl.Label != null ? Regex.Replace(ctrl.Label, Regex.Escape(mf.FieldName), mf.Value.Replace("$", "$$"), RegexOptions.IgnoreCase) : ctrl.Label;
                    // Field names are matched literally (Regex.Escape) and case-insensitively, and
                    // "$" is doubled so a value like "$5" is inserted as-is rather than read as a
                    // group reference. With FieldName "{grade}" and value "5", "Grade {GRADE}"
                    // becomes "Grade 5". Both results are written back to formControls.
                    ctrl.Value = ctrl.Value != null ? Regex.Replace(ctrl.Value, Regex.Escape(mf.FieldName), mergeValue.Replace("$", "$$"), RegexOptions.IgnoreCase) : ctrl.Value;
                    formControls.Where(o => o.Id == ctrl.Id).FirstOrDefault().Label = ctrl.Label;
                    formControls.Where(o => o.Id == ctrl.Id).FirstOrDefault().Value = ctrl.Value;
                }
            }
            // A translation replaces the whole label or value only when it equals the English
            // text, ignoring case and surrounding spaces; partial matches are not translated.
            if (Translations != null && ctrl.Label != null && Translations.Where(o => o.English.ToLower().Trim() == ctrl.Label.ToLower().Trim()).Any())
            {
                ctrl.Label = Translations.Where(o => o.English.ToLower().Trim() == ctrl.Label.ToLower().Trim()).FirstOrDefault().Translation;
            }
            if (Translations != null && ctrl.Value != null && Translations.Where(o => o.English.ToLower().Trim() == ctrl.Value.ToLower().Trim()).Any())
            {
                ctrl.Value = Translations.Where(o => o.English.ToLower().Trim() == ctrl.Value.ToLower().Trim()).FirstOrDefault().Translation;
            }
            if (Translations != null && ctrl.DropdownOptions != null && ctrl.DropdownOptions.Any())
            {
                foreach(EFormDropdownOption item in ctrl.DropdownOptions)
                {
                    // Option descriptions are compared ignoring case but not trimmed, and are
                    // replaced on the option objects themselves.
                    if(Translations.Where(o=>o.English.ToLower() == item.CodeDescription.ToLower()).Any())
                    {
                        item.CodeDescription = Translations.Where(o => o.English.ToLower() == item.CodeDescription.ToLower()).FirstOrDefault().Translation;
                    }
                }
            }
            //if row divider then increase stack value
            if (ctrl.ControlType.ToLower().Trim() == "divider")
            {
                // A divider goes into the next stack, so with StackNo 2 it is placed in "Stack3".
                // The change is local and does not alter the caller's number.
                StackNo++;
            }

            StackLayout ParentStack;
            // Stacks are found by ClassId, and a new one is only added to formStack after the
            // builder has filled it, at the end of this method.
            if (formStack.Children.Where(o => o.ClassId == "Stack" + StackNo.ToString()).Any())
            {
                ParentStack = (StackLayout)formStack.Children.Where(o => o.ClassId == "Stack" + StackNo.ToString()).FirstOrDefault();
            }
            else
            {
                var newrow = new StackLayout
                {
                    Orientation = StackOrientation.Vertical,
                    ClassId = "Stack" + StackNo.ToString(),
                    HorizontalOptions = LayoutOptions.StartAndExpand
                };
                ParentStack = newrow;
            }
            // Types are matched after lowercasing and trimming. Any unlisted type shows its value
            // as plain text, or its label when the value is null.
            switch (ctrl.ControlType.ToLower().Trim())
            {
                case "divider":
                    AddDivider(ctrl, StackNo, ParentStack);
                    break;
                case "image":
                    AddImage(ctrl, StackNo, ParentStack);
                    break;
                case "linktofile":
                    DownloadFile(ctrl, StackNo, ParentStack);
                    break;
                case "text":
                    AddExtendedWebViewForText(ctrl, StackNo, ParentStack);
                    break;
                case "attachment":
                    AddFileUploader(ctrl, StackNo, ParentStack);
                    break;
                case "buttons":
                    AddButtons(ctrl, StackNo, ParentStack);
                    break;
                case "checkbox":
                    AddCheckbBox(ctrl, StackNo, ParentStack);
                    break;
                case "date":
                    AddDatePicker(ctrl, StackNo, ParentStack);
                    break;
                case "dropdown":
                    AddDropDown(ctrl, StackNo, ParentStack);
                    break;
                case "note":
                    AddMultilineInput(ctrl, StackNo, ParentStack);
                    break;
                case "radiobuttons":
                    AddAddRadioButton(ctrl, StackNo, ParentStack);
                    break;
                case "textbox":
                    AddTextbox(ctrl, StackNo, ParentStack);
                    break;
                default:
                    ParentStack.Children.Add(new Label { Text = ctrl.Value == null ? ctrl.Label : ctrl.Value, VerticalTextAlignment = TextAlignment.Center, HorizontalOptions = LayoutOptions.Start, LineBreakMode = LineBreakMode.WordWrap, TextType = TextType.Text, Style = (Style)Application.Current.Resources["minorLabel"], Padding = new Thickness(0, 0, 0, 0), IsVisible = true });
                    break;
            }
            //hide tab pages based on parent condition
            HideTabPages_ByParentCondition(ctrl);
            // An "attachment" control's builder returns at its first await, so a new stack is
            // appended here while the attachment is still loading.
            if (!formStack.Children.Where(o => o.ClassId == "Stack" + StackNo.ToString()).Any())
            {
                formStack.Children.Add(ParentStack);
            }
        }
        private void AddCheckbBox(EFormControl ctrl, int StackNo, StackLayout ParentStack)
        {
            Utilities.DebugTrace(MethodBase.GetCurrentMethod().Name);
            // The 40 converts to a fixed-width GridLength column for the checkbox, and the label
            // stack takes the remaining star column.
            var mainGrid = GetBlankGrid(40, GridLength.Star);
            mainGrid.ClassId = ctrl.Id.ToString();
            mainGrid.Margin = new Thickness(ctrl.Indent.GetValueOrDefault(), 10, 0, 10);
            // Only "true" in any letter case counts as checked; null, empty or any other text is
            // unchecked.
            CheckBox cBox = new CheckBox { VerticalOptions = LayoutOptions.Center, IsEnabled = !FormInReadOnlyMode, IsChecked = !string.IsNullOrEmpty(ctrl.Value) && ctrl.Value.ToUpper() == "TRUE" ? true : false };
            ctrl.Value = cBox.IsChecked ? "true" : "false"; //do this so default false does not trigger change
            formControls.Where(o => o.Id == ctrl.Id).FirstOrDefault().Value = ctrl.Value;
            cBox.ClassId = ctrl.Id.ToString();
            // The handler is attached after the initial IsChecked, so building raises no change.
            // Each toggle stores "true" or "false" and runs CallControlChanged.
            cBox.CheckedChanged += (sender, e) =>
            {
                ctrl.Value = cBox.IsChecked ? "true" : "false";
                formControls.Where(o => o.Id == ctrl.Id).FirstOrDefault().Value = ctrl.Value;
                CallControlChanged(ctrl);
            };
            mainGrid.Children.Add(cBox, 0, 0);
            var lblCtrl = new Label { Text = ctrl.Label, ClassId = ctrl.Id.ToString(), VerticalTextAlignment = TextAlignment.Center, LineBreakMode = LineBreakMode.WordWrap, Style = (Style)Application.Current.Resources["minorLabel"], Padding = new Thickness(0, 0, 0, 0), IsVisible = !ctrl.HideLabel };
            var lblStack = new StackLayout { Orientation = StackOrientation.Horizontal, Margin = 0, Spacing = 0 };
            lblStack.Children.Add(lblCtrl);
            if (ctrl.IsRequired)
            {
                lblStack.Children.Add(new Label { Text = "  *", ClassId = ctrl.Id.ToString(), VerticalTextAlignment = TextAlignment.Center, LineBreakMode = LineBreakMode.WordWrap, Style = (Style)Application.Current.Resources["minorLabel"], Padding = new Thickness(5, 0, 0, 0), IsVisible = !ctrl.HideLabel, TextColor = Color.Red });
            }
            mainGrid.Children.Add(lblStack, 1, 0);
            ParentStack.Children.Add(mainGrid);
        }
        /// <summary>
        /// Chooses between an HTML label and a web view styled with the Quill CSS, based on which
        /// tags the value contains.
        /// </summary>
        private void AddExtendedWebViewForText(EFormControl ctrl, int StackNo, StackLayout ParentStack)
        {
            Utilities.DebugTrace(MethodBase.GetCurrentMethod().Name);
            bool htmlInString = false;
            // htmlInString becomes true when no "<" is left after removing the opening and closing
            // p, strong and span tag starts, meaning the value has no other markup. "<p>Hi
            // <strong>all</strong></p>" leaves no "<" and goes to the label, while
            // "<ul><li>x</li></ul>" keeps "<" and goes to the web view. A null value counts as
            // empty and also goes to the label.
            if ((ctrl.Value ?? "").ToLower().Replace("<p", "").Replace("</p", "").Replace("<strong", "").Replace("</strong", "").Replace("<span", "").Replace("</span", "").IndexOf("<") == -1)
            {
                htmlInString = true;
            }

            if (!htmlInString)
            {
                //set grid to fill entire stack width
                var mainGrid = GetBlankGrid(GridLength.Star, GridLength.Star);
                mainGrid.ClassId = ctrl.Id.ToString();
                mainGrid.Margin = new Thickness(ctrl.Indent.GetValueOrDefault(), PaddingTopDefault, 0, 0);
                ExtendedWebView webviewCtrl = new ExtendedWebView { Margin = new Thickness(0, PaddingTopDefault, 3, 0), ClassId = ctrl.Id.ToString(), HorizontalOptions = LayoutOptions.FillAndExpand, IsVisible = ctrl.IsVisible, VerticalOptions = LayoutOptions.Start };
                var htmlSource = new HtmlWebViewSource();
                htmlSource.SetBinding(HtmlWebViewSource.HtmlProperty, "HTMLDesc");
                // The value is placed inside a div with class ql-editor so the Quill stylesheet in
                // the head applies to it.
                htmlSource.Html = "<html><head><style>" + FileHelper.GetQuillCSS() + "</style></head><body style=\"font-family:Roboto-Regular;font-size: 15px;width:98%\"><div class='ql-editor'>" + ctrl.Value + "<div></body></html>";
                webviewCtrl.Source = htmlSource;
                mainGrid.Children.Add(webviewCtrl, 0, 0);
                Grid.SetColumnSpan(webviewCtrl, 2);
                ParentStack.Children.Add(mainGrid);
            }
            else
            {
                // The Html text type lets the label interpret the remaining p, strong and span
                // tags.
                ParentStack.Children.Add(new Label { Text = ctrl.Value, ClassId = ctrl.Id.ToString(), IsVisible = ctrl.IsVisible, Margin = new Thickness(8, PaddingTopDefault, 8, 0), VerticalTextAlignment = TextAlignment.Center, HorizontalOptions = LayoutOptions.FillAndExpand, LineBreakMode = LineBreakMode.WordWrap, TextType = TextType.Html, Style = (Style)Application.Current.Resources["minorLabelHTML"] });
            }

        }        
    }
}
