/*
 * Keeps the eForm's views in step with its model. PrepareFormData_TabsAndPages copies each tab's
 * and page's visibility, condition and parent link from formDataInstance_BuildUI onto the matching
 * tabs and pages of formData_Data and, when present, formDataEnglish. DisableButtons sets the
 * footer's arrows and its submit and save stacks from the page position and read-only mode.
 * RefreshForm walks a layout tree and hands each leaf view to DisableChildControl. That method
 * copies the view's visibility from its control model and resets its input when the child's
 * condition no longer matches the parent control's value.
 */
using System;
using System.Linq;
using Acr.UserDialogs;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;
using Student360Mobile.CustomControls;
using Student360Mobile.Models;
using Student360Mobile.Services;
using Xamarin.Auth;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Xamarin.Essentials;
using System.Reflection;

namespace Student360Mobile
{
    public partial class EFormEntry : ContentPage
    {
        /// <summary>
        /// Tabs are matched by Id. Only the first tab with a given Id in each target is updated,
        /// and target tabs with no counterpart in formDataInstance_BuildUI are left as they are.
        /// </summary>
        void PrepareFormData_TabsAndPages()
        {
            foreach (EFormTab tab in formDataInstance_BuildUI.Tabs)
            {
                if (formData_Data.Tabs.Where(o => o.Id == tab.Id).Any())
                {
                    formData_Data.Tabs.Where(o => o.Id == tab.Id).FirstOrDefault().Visible = tab.Visible;
                    formData_Data.Tabs.Where(o => o.Id == tab.Id).FirstOrDefault().Condition = tab.Condition;
                    formData_Data.Tabs.Where(o => o.Id == tab.Id).FirstOrDefault().ParentObjectId = tab.ParentObjectId;
                }
                // formDataEnglish can be null, and is then skipped.
                if (formDataEnglish != null && formDataEnglish.Tabs.Where(o => o.Id == tab.Id).Any())
                {
                    formDataEnglish.Tabs.Where(o => o.Id == tab.Id).FirstOrDefault().Visible = tab.Visible;
                    formDataEnglish.Tabs.Where(o => o.Id == tab.Id).FirstOrDefault().Condition = tab.Condition;
                    formDataEnglish.Tabs.Where(o => o.Id == tab.Id).FirstOrDefault().ParentObjectId = tab.ParentObjectId;
                }

                if (tab.Pages != null)
                {
                    foreach (EFormPage page in tab.Pages)
                    {
                        // The second test implies the first. Together they require the matching
                        // tab to have a non-null Pages list that contains the page Id before that
                        // list is enumerated.
                        if (formData_Data.Tabs.Where(o => o.Id == tab.Id).Any() &&
                            formData_Data.Tabs.Where(o => o.Id == tab.Id && o.Pages != null && o.Pages.Where(p => p.Id == page.Id).Any()).Any())
                        {
                            // Every page with this Id in the first matching tab gets the values,
                            // not only the first such page.
                            foreach (EFormPage dataPage in formData_Data.Tabs.Where(o => o.Id == tab.Id).FirstOrDefault().Pages.Where(o => o.Id == page.Id))
                            {
                                // Top-level pages (ParentObjectId null or 0) are always made
                                // visible. Only pages tied to a parent control take Visible from
                                // the build data, so a page with ParentObjectId 0 and Visible
                                // false still ends up visible.
                                dataPage.Visible = (page.ParentObjectId == null || page.ParentObjectId == 0) ? true : page.Visible;
                                dataPage.Condition = page.Condition;
                                dataPage.ParentObjectId = page.ParentObjectId;
                            }
                        }

                        if (formDataEnglish != null && formDataEnglish.Tabs.Where(o => o.Id == tab.Id).Any() &&
                            formDataEnglish.Tabs.Where(o => o.Id == tab.Id && o.Pages != null && o.Pages.Where(p => p.Id == page.Id).Any()).Any())
                        {
                            foreach (EFormPage englishPage in formDataEnglish.Tabs.Where(o => o.Id == tab.Id).FirstOrDefault().Pages.Where(o => o.Id == page.Id))
                            {
                                englishPage.Visible = (page.ParentObjectId == null || page.ParentObjectId == 0) ? true : page.Visible;
                                englishPage.Condition = page.Condition;
                                englishPage.ParentObjectId = page.ParentObjectId;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Rebuilds the footer from scratch on each call. Every stack is shown and both arrows are
        /// grayed first, then the rules below turn parts on or off, so the order of these steps
        /// matters.
        /// </summary>
        void DisableButtons()
        {
            Utilities.DebugTrace(MethodBase.GetCurrentMethod().Name);
            IsLastPage = CheckLastPage();

            SubmitButtonStack.IsVisible = true;
            SaveFinishLaterStack.IsVisible = true;
            LeftIconStack.IsVisible = true;
            RightIconStack.IsVisible = true;
            LeftMetarialIcon.TextColor = Color.Gray;
            RightMetarialIcon.TextColor = Color.Gray;
            // The tab strip is hidden when it has zero or one tab button.
            tabControl.IsVisible = tabControl.TabButtonsSource.Count() <= 1 ? false : true;

            SaveFinishLaterMetarialIcon.TextColor = Color.Black;
            // Gray marks an arrow that cannot be used and black one that can. Back is usable on
            // any page after the first, forward on any page that is not the last.
            if (displayFormIndex > 0)
                LeftMetarialIcon.TextColor = Color.Black;

            // Submit is offered only on the last page.
            if (!IsLastPage)
            {
                RightMetarialIcon.TextColor = Color.Black;
                SubmitButtonStack.IsVisible = false;
            }

            // Read-only mode hides both submit and save-for-later, whatever the page position.
            if (FormInReadOnlyMode)
            {
                SubmitButtonStack.IsVisible = false;
                SaveFinishLaterStack.IsVisible = false;
            }

            // On a single-page form, which is both the first and the last page, both arrows stay
            // gray. Their stacks are then hidden entirely instead of shown disabled.
            if (displayFormIndex == 0 && IsLastPage && LeftMetarialIcon.TextColor == Color.Gray && RightMetarialIcon.TextColor == Color.Gray)
            {
                LeftIconStack.IsVisible = false;
                RightIconStack.IsVisible = false;
            }
        }

        /// <summary>
        /// Recursive walk in which exactly one of view, stack or grid is used, checked in that
        /// order. Views whose exact type is StackLayout or Grid are descended into. Any other view,
        /// including subclasses of those layouts, is a leaf and goes to DisableChildControl with
        /// classId, the id of the parent control.
        /// </summary>
        void RefreshForm(StackLayout stack, Grid grid, string classId, View view)
        {
            if (view != null)
            {
                if (view.GetType() == typeof(StackLayout))
                    RefreshForm((StackLayout)view, null, classId, null);
                else if (view.GetType() == typeof(Grid))
                    RefreshForm(null, (Grid)view, classId, null);
                else
                {
                    DisableChildControl(view, classId);
                }
            }
            else if (stack != null)
            {
                // Children of a stack and children of a grid are handled alike: each is passed
                // back in as a view.
                for (int i = 0; i < stack.Children.Count; i++)
                {
                    RefreshForm(null, null, classId, stack.Children[i]);
                }
            }
            else if (grid != null)
            {
                foreach (View view1 in grid.Children)
                {
                    RefreshForm(null, null, classId, view1);
                }
            }
        }

        void DisableChildControl(View chidControl, string classId)
        {
            // While this flag is set, Rbt_CheckedChanged ignores the radio changes made here, so a
            // reset neither writes the model nor calls CallControlChanged. Handlers that do not
            // check the flag still run when this method changes their control, such as the
            // TextChanged handler added by AddTextbox.
            blnInDisableChildControlMode = true;
            // Acts only on views whose ClassId names a control that is a direct child of control
            // classId, meaning its ParentObjectId equals classId. Views of other controls pass
            // through untouched.
            if (chidControl.ClassId != null &&
                formControls.Where(
                    o => o.Id.ToString() == classId).Any() &&
                formControls.Where(
                    o => (o.ParentObjectId != null) ? (o.ParentObjectId.ToString() == classId && o.Id.ToString() == chidControl.ClassId.ToString()) : false).Any())
            {
                EFormControl childEFormControl = formControls.Where(
                        o => (o.ParentObjectId != null) ? (o.ParentObjectId.ToString() == classId && o.Id.ToString() == chidControl.ClassId.ToString()) : false)
                        .FirstOrDefault();
                // The view takes the model's IsVisible, so the model must be updated before this
                // walk for a change to show.
                chidControl.IsVisible = childEFormControl.IsVisible;

                bool NeedRefreshChildren = false;
                EFormControl child = formControls
                        .Where(o => (o.ParentObjectId != null) ? (o.ParentObjectId.ToString() == classId && o.Id.ToString() == chidControl.ClassId) : false).FirstOrDefault();
                EFormControl parent = formControls
                        .Where(o => o.Id.ToString() == classId).FirstOrDefault();
                // A null or empty parent value is compared as an empty string, so while the parent
                // is blank any child with a non-empty Condition is reset.
                string parentDefaultValue = string.Empty;

                if (!string.IsNullOrEmpty(parent.Value))
                {
                    parentDefaultValue = parent.Value;
                };

                if (formControls
                    .Where(o => (o.ParentObjectId != null) ? (o.ParentObjectId.ToString() == classId && o.Id.ToString() == chidControl.ClassId) : false).Any())
                {
                    // The comparison ignores case. With parent value "Yes", a Condition of "YES"
                    // keeps the child's input and "No" marks it for reset. An empty Condition
                    // never resets.
                    if (!string.IsNullOrEmpty(child.Condition) && child.Condition.ToUpper() != parentDefaultValue.ToUpper())
                        NeedRefreshChildren = true;
                }
                else if (classId == string.Empty &&
                    formControls.Where(o => (o.ParentObjectId == null || o.ParentObjectId == 0) && o.Id.ToString() == chidControl.ClassId).Any() &&
                    !string.IsNullOrEmpty(child.Condition) && child.Condition.ToUpper() != parent.Value.ToUpper())
                {
                    NeedRefreshChildren = true;
                }

                // Only the exact types below are reset. Any other view only has its visibility
                // updated.
                if (!string.IsNullOrEmpty(chidControl.ClassId))
                {
                    if (chidControl.GetType() == typeof(CheckBox) && NeedRefreshChildren)
                    {
                        ((CheckBox)chidControl).IsChecked = false;
                    }
                    else if (chidControl.GetType() == typeof(RadioButton))
                    {
                        // When the condition fails, a radio button is unchecked. Otherwise, if a
                        // DefaultValue exists, IsChecked is set to whether the button's Value
                        // equals it, which restores the default selection.
                        RadioButton rdoBoolean = (RadioButton)chidControl;
                        if (NeedRefreshChildren)
                        {
                            rdoBoolean.IsChecked = false;
                        } 
                        else if (rdoBoolean.Value != null && !string.IsNullOrEmpty(rdoBoolean.Value.ToString())
                            && !string.IsNullOrEmpty(childEFormControl.DefaultValue))
                        {
                            rdoBoolean.IsChecked = rdoBoolean.Value.ToString() == childEFormControl.DefaultValue;
                        }
                    }
                    else if (chidControl.GetType() == typeof(Switch) && NeedRefreshChildren)
                    {
                        ((Switch)chidControl).IsToggled = false;
                    }
                    else if (chidControl.GetType() == typeof(Picker) && NeedRefreshChildren)
                    {
                        Picker pkrValueList = (Picker)chidControl;
                        // Clears the selection first, then reselects the option whose Code equals
                        // DefaultValue, if there is one.
                        pkrValueList.SelectedIndex = -1;
                        if (!string.IsNullOrEmpty(childEFormControl.DefaultValue) && childEFormControl.DropdownOptions != null
                            && childEFormControl.DropdownOptions.Any()
                            && childEFormControl.DropdownOptions.Where(o => o.Code == childEFormControl.DefaultValue).Any())
                        {
                            pkrValueList.SelectedItem = childEFormControl.DropdownOptions.Where(o => o.Code == childEFormControl.DefaultValue).FirstOrDefault();
                        }
                    }
                    else if (chidControl.GetType() == typeof(Entry) && NeedRefreshChildren)
                    {
                        ((Entry)chidControl).Text = string.Empty;
                    }
                    else if (chidControl.GetType() == typeof(DatePicker) && NeedRefreshChildren)
                    {
                        ((DatePicker)chidControl).Date = DateTime.MinValue;
                    }
                    else if (chidControl.GetType() == typeof(SegmentedControl) && NeedRefreshChildren)
                    {
                        ((SegmentedControl)chidControl).SelectedTabIndex = -1;
                    }
                }
            }
            // Cleared here so that later user changes to radio buttons are handled again.
            blnInDisableChildControlMode = false;
        }
    }
}
