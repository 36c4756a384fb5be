/*
 * Walks the nested e-form layout to render controls, to apply parent/child visibility conditions,
 * and to copy entered values back into a form model before saving. In the layout, pages hold
 * columns, columns hold rows, and rows hold further columns. Rendering and show/hide recurse the
 * same way: each call passes exactly one of page, column or row, with the others null, and the
 * first non-null one picks the branch. The visibility rules write into the matching entry of
 * formControls, which is looked up by Id. They also rebuild the tab strip when a tab depends on a
 * control's value.
 */
using Acr.UserDialogs;
using Forms9Patch;
using Plugin.FilePicker;
using Plugin.FilePicker.Abstractions;
using Plugin.Media;
using Student360Mobile.CustomControls;
using Student360Mobile.Models;
using Student360Mobile.Services;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Student360Mobile
{
    public partial class EFormEntry : ContentPage
    {
        /// <summary>
        /// Renders every control under a page depth-first. A page recurses into its columns. A
        /// column renders its own controls as block items (inline false, indent 0) before recursing
        /// into its rows. A row renders its controls inline and then recurses into its nested
        /// columns. Every control is rendered with the shared intStackNo field, which RenderPage
        /// sets to 0 before calling this.
        /// </summary>
        void FindCotrolAndRenderRecersive(EFormPage recersivePage, EFormColumn recersiveColumn, EFormRow recersiveRow)
        {

            Utilities.DebugTrace(MethodBase.GetCurrentMethod().Name);
            // Only one of the three arguments is examined per call; if all three are null nothing
            // happens.
            if (recersivePage != null)
            {

                if (recersivePage.Columns != null && recersivePage.Columns.Any())
                {
                    foreach (var eFormColumn in recersivePage.Columns)
                    {
                        FindCotrolAndRenderRecersive(null, eFormColumn, null);
                    }
                }
            }
            else if (recersiveColumn != null)
            {
                if (recersiveColumn.Controls != null && recersiveColumn.Controls.Any())
                {
                    foreach (var control in recersiveColumn.Controls)
                    {
                        RenderControl(control, intStackNo, false, 0);
                    }
                }
                if (recersiveColumn.Rows != null && recersiveColumn.Rows.Any())
                {
                    foreach (var eFormRow in recersiveColumn.Rows)
                    {
                        FindCotrolAndRenderRecersive(null, null, eFormRow);
                    }
                }
            }
            else if (recersiveRow != null)
            {
                if (recersiveRow.Controls != null && recersiveRow.Controls.Any())
                {
                    // -1 marks that no control in this row has been seen yet.
                    int indent = -1;
                    foreach (var control in recersiveRow.Controls)
                    {
                        if (indent == -1)
                        {
                            indent = control.Indent ?? 0;// Put all to inline controls in row to same indentation as firts control.
                        }
                        else
                        {
                            // Later controls are changed in the model itself, not just for this
                            // render. Example: Indent values 2, 0 and null give indent 2 for all
                            // three, and the second and third controls now store 2. A null first
                            // Indent makes the whole row use 0.
                            control.Indent = indent;
                        }
                        RenderControl(control, intStackNo, true, indent);
                    }
                }
                if (recersiveRow.Columns != null && recersiveRow.Columns.Any())
                {
                    foreach (var eFormColumn in recersiveRow.Columns)
                    {
                        FindCotrolAndRenderRecersive(null, eFormColumn, null);
                    }
                }
            }
        }
        /// <summary>
        /// Applies the visibility rules for one control to every column and row under the given
        /// page, using the same one-argument-per-call recursion as FindCotrolAndRenderRecersive.
        /// Columns and rows with no controls are still descended into, but they skip the rule step.
        /// </summary>
        void ShowHideChildItemsRecersive(EFormPage recersivePage, EFormColumn recersiveColumn, EFormRow recersiveRow, EFormControl control)
        {
            if (recersivePage != null)
            {

                if (recersivePage.Columns != null && recersivePage.Columns.Any())
                {
                    foreach (var eFormColumn in recersivePage.Columns)
                    {
                        ShowHideChildItemsRecersive(null, eFormColumn, null, control);
                    }
                }
            }
            else if (recersiveColumn != null)
            {
                if (recersiveColumn.Controls != null && recersiveColumn.Controls.Any())
                {
                    ShowHideControlsFromRecersivColumns(recersiveColumn, control);
                }
                if (recersiveColumn.Rows != null && recersiveColumn.Rows.Any())
                {
                    foreach (var eFormRow in recersiveColumn.Rows)
                    {
                        ShowHideChildItemsRecersive(null, null, eFormRow, control);
                    }
                }
            }
            else if (recersiveRow != null)
            {
                if (recersiveRow.Controls != null && recersiveRow.Controls.Any())
                {
                    ShowHideControlsFromRecersivRows(recersiveRow, control);
                }
                if (recersiveRow.Columns != null && recersiveRow.Columns.Any())
                {
                    foreach (var eFormColumn in recersiveRow.Columns)
                    {
                        ShowHideChildItemsRecersive(null, eFormColumn, null, control);
                    }
                }
            }
        }
        /// <summary>
        /// Applies one control's conditions within a single row. If the control has a parent, it is
        /// hidden when the top-level parent in this row (ParentObjectId 0) holds a value that
        /// differs, ignoring case, from its Condition; a matching value does not make it visible
        /// here. Each direct child of the control in the row is then shown and reset when its
        /// Condition equals the control's value, and hidden otherwise. Grandchildren are not
        /// revisited from this method.
        /// </summary>
        void ShowHideControlsFromRecersivRows(EFormRow recersiveRow, EFormControl control)
        {
            Utilities.DebugTrace(MethodBase.GetCurrentMethod().Name);
            if (control.ParentObjectId > 0)
            {
                foreach (var c in recersiveRow.Controls.Where(o => o.ObjectId != null))
                {
                    if (c.ParentObjectId == 0 && c.Id == control.ParentObjectId)
                    {
                        // A null value and a null Condition both count as empty, so a control with
                        // no Condition matches a parent with no value.
                        var value = c.Value == null ? "" : c.Value;
                        if ((control.Condition == null ? "" : control.Condition).ToLower() != value.ToLower())
                        {
                            control.IsVisible = false;// Hide Control
                            // Hidden controls lose their value, except image, link-to-file and
                            // text controls, whose type is compared after lower-casing and
                            // trimming.
                            if (control.ControlType.ToLower().Trim() != "image" && control.ControlType.ToLower().Trim() != "linktofile" && control.ControlType.ToLower().Trim() != "text")
                                control.Value = string.Empty;
                        }
                        // Copies the visibility onto the formControls entry with the same Id so
                        // the two copies stay in step.
                        formControls.Where(o => o.Id == control.Id).FirstOrDefault().IsVisible = control.IsVisible;
                    }
                }
            }
            // Children are matched only within this row. Example: a parent valued "True" and a
            // child whose Condition is "true" match, so the child is shown with its default value;
            // a parent value of "False" hides the child and clears it unless it is an image,
            // link-to-file or text control.
            foreach (EFormControl childControl in recersiveRow.Controls.Where(o => o.ParentObjectId == control.Id))
            {
                var value = control.Value == null ? "" : control.Value;
                if ((childControl.Condition == null ? "" : childControl.Condition).ToLower() == value.ToLower())
                {
                    SetControlToDefaultValue(childControl);
                }
                else
                {
                    childControl.IsVisible = false;// Hide Control
                    if (childControl.ControlType.ToLower().Trim() != "image" && childControl.ControlType.ToLower().Trim() != "linktofile" && childControl.ControlType.ToLower().Trim() != "text")
                        childControl.Value = string.Empty;
                }
                // Both visibility and value are written back, so a cleared child value also
                // reaches formControls, which RenderFormAndPrepareForSave copies from.
                formControls.Where(o => o.Id == childControl.Id).FirstOrDefault().IsVisible = childControl.IsVisible;
                formControls.Where(o => o.Id == childControl.Id).FirstOrDefault().Value = childControl.Value;
                
            }

            if (control != null)
            {
                // The tab strip is rebuilt only if at least one tab depends on this control.
                if (formDataInstance_BuildUI.Tabs.Where(o => o.ParentObjectId != null).Any() && formDataInstance_BuildUI.Tabs.Where(o => o.ParentObjectId == control.Id).Any())
                {
                    var NO_of_Visible_Tabs = new List<string>();
                    var ControlIndex = 0;
                    var OldTabIndex = 0;
                    // Tabs tied to this control are visible only when their Condition equals the
                    // control's value exactly: the comparison is case-sensitive and a null value
                    // counts as empty. Tabs tied to another control, or to none, are set visible.
                    // OldTabIndex becomes the number of visible tabs before the current one.
                    // Example: tabs A (shown), B (hidden by condition) and C (current) give
                    // OldTabIndex 1.
                    foreach (var i in formDataInstance_BuildUI.Tabs)
                    {
                        if (i.ParentObjectId != null)
                        {
                            if (i.ParentObjectId == control.Id)
                            {
                                if (i.Condition == (control.Value ?? ""))
                                {
                                    i.Visible = true;
                                    NO_of_Visible_Tabs.Add(i.Name);
                                }
                                else
                                {
                                    i.Visible = false;
                                }

                            }
                            else
                            {
                                i.Visible = true;
                                NO_of_Visible_Tabs.Add(i.Name);
                            }
                        }
                        else
                        {
                            i.Visible = true;
                            NO_of_Visible_Tabs.Add(i.Name);
                        }
                        if (i.Id == CurrentTabId)
                            OldTabIndex = ControlIndex;
                        if (i.Visible == true)
                            ControlIndex++;

                    }
                    // The strip is left disabled, so its selection only marks the current tab.
                    tabControl.TabButtonsSource = NO_of_Visible_Tabs;
                    tabControl.SelectedTabIndex = OldTabIndex;
                    tabControl.IsEnabled = false;
                    DisableButtons();
                }
            }
        }
        /// <summary>
        /// Makes a control visible and restores the DefaultValue held by the formControls entry
        /// with the same Id, replacing whatever value the control had.
        /// </summary>
        void SetControlToDefaultValue(EFormControl control)
        {
            control.IsVisible = true;// Show Control
            control.Value = formControls.Where(o => o.Id == control.Id).FirstOrDefault().DefaultValue;
            
        }
        /// <summary>
        /// Column counterpart of ShowHideControlsFromRecersivRows, with the same parent check,
        /// child handling and tab rebuild. The difference is that each child is processed again as
        /// a parent, so a chain of conditions inside the column is applied at every depth.
        /// </summary>
        void ShowHideControlsFromRecersivColumns(EFormColumn recersiveColumn, EFormControl control)
        {
            Utilities.DebugTrace(MethodBase.GetCurrentMethod().Name);
            if (control.ParentObjectId > 0)
            {
                foreach (var c in recersiveColumn.Controls.Where(o => o.ObjectId != null))
                {
                    if (c.ParentObjectId == 0 && c.Id == control.ParentObjectId)
                    {
                        var value = c.Value == null ? "" : c.Value;
                        if ((control.Condition == null ? "" : control.Condition).ToLower() != value.ToLower())
                        {
                            control.IsVisible = false;// Hide Control
                            if (control.ControlType.ToLower().Trim() != "image" && control.ControlType.ToLower().Trim() != "linktofile" && control.ControlType.ToLower().Trim() != "text")
                                control.Value = string.Empty;
                        }
                        formControls.Where(o => o.Id == control.Id).FirstOrDefault().IsVisible = control.IsVisible;
                    }
                }
            }
            foreach (EFormControl childControl in recersiveColumn.Controls.Where(o => o.ParentObjectId == control.Id))
            {
                var value = control.Value == null ? "" : control.Value;
                if ((childControl.Condition == null ? "" : childControl.Condition).ToLower() == value.ToLower())
                {
                    SetControlToDefaultValue(childControl);
                }
                else
                {
                    childControl.IsVisible = false;// Hide Control
                    if (childControl.ControlType.ToLower().Trim() != "image" && childControl.ControlType.ToLower().Trim() != "linktofile" && childControl.ControlType.ToLower().Trim() != "text")
                        childControl.Value = string.Empty;
                }
                formControls.Where(o => o.Id == childControl.Id).FirstOrDefault().IsVisible = childControl.IsVisible;
                formControls.Where(o => o.Id == childControl.Id).FirstOrDefault().Value = childControl.Value;
                // Recursion follows ParentObjectId links within this column, and a hidden child's
                // own children are compared against its cleared value. Example: A shows B on "Yes"
                // and B shows C on "1". Setting A to "No" hides B and empties it if B is an input
                // control; the recursion then hides C, because "" differs from "1".
                ShowHideControlsFromRecersivColumns(recersiveColumn, childControl);// Recersive call for child = child = child = child controls
            }

            if (control != null)
            {
                // Same tab rebuild as the row version; it also runs for each child reached by the
                // recursion when a tab depends on that child.
                if (formDataInstance_BuildUI.Tabs.Where(o => o.ParentObjectId != null).Any() && formDataInstance_BuildUI.Tabs.Where(o => o.ParentObjectId == control.Id).Any())
                {
                    var NO_of_Visible_Tabs = new List<string>();
                    var ControlIndex = 0;
                    var OldTabIndex = 0;
                    foreach (var i in formDataInstance_BuildUI.Tabs)
                    {
                        if (i.ParentObjectId != null)
                        {
                            if (i.ParentObjectId == control.Id)
                            {
                                if (i.Condition == (control.Value ?? ""))
                                {
                                    i.Visible = true;
                                    NO_of_Visible_Tabs.Add(i.Name);
                                }
                                else
                                {
                                    i.Visible = false;
                                }

                            }
                            else
                            {
                                i.Visible = true;
                                NO_of_Visible_Tabs.Add(i.Name);
                            }
                        }
                        else
                        {
                            i.Visible = true;
                            NO_of_Visible_Tabs.Add(i.Name);
                        }
                        if (i.Id == CurrentTabId)
                            OldTabIndex = ControlIndex;
                        if (i.Visible == true)
                            ControlIndex++;

                    }
                    tabControl.TabButtonsSource = NO_of_Visible_Tabs;
                    tabControl.SelectedTabIndex = OldTabIndex;
                    tabControl.IsEnabled = false;
                    DisableButtons(); 
                }
            }
        }

        /// <summary>
        /// Applies one control's value to the tabs and pages conditioned on it. Each dependent tab
        /// or page with a non-null Condition is shown only on an exact, case-sensitive match. Any
        /// visible tab whose pages are then all hidden is hidden too. Finally the page counter
        /// label is refreshed for the current tab.
        /// </summary>
        void HideTabPages_ByParentCondition(EFormControl control)
        {
            if (formDataInstance_BuildUI.Tabs.Where(o => o.ParentObjectId == control.Id).Any())
            {

                // Tabs with a null Condition keep their visibility, and a null control value
                // matches no non-null Condition.
                foreach (var tab in formDataInstance_BuildUI.Tabs.Where(o => o.ParentObjectId != null && o.ParentObjectId == control.Id && o.Condition != null))
                {
                    tab.Visible = tab.Condition == control.Value ? true : false;
                }
            }
            if (formDataInstance_BuildUI.Tabs.Where(m => m.Pages != null && m.Pages.Where(p => p.ParentObjectId == control.Id).Any()).Any())
            {
                foreach (var tab in formDataInstance_BuildUI.Tabs.Where(m => m.Pages != null))
                {
                    foreach (var pages in tab.Pages.Where(o => o.ParentObjectId != null && o.ParentObjectId == control.Id && o.Condition != null))
                    {
                        pages.Visible = pages.Condition == control.Value ? true : false;
                    }
                }
            }
            // Checks every visible tab, not only those tied to this control; tabs with no pages
            // are left as they are.
            foreach (var tab in formDataInstance_BuildUI.Tabs.Where(o => o.Visible == true && o.Pages != null && o.Pages.Count > 0))
            {
                if (tab.Pages.Where(o => o.Visible == true).Count() == 0)
                {
                    tab.Visible = false;
                }

            }
            // Any exception while updating the label, such as one from a current tab that cannot
            // be found, is caught and ignored.
            try
            {
                if (PageNoText != null)
                {
                    PageNoText.Text = "";
                    var Currenttab = formDataInstance_BuildUI.Tabs.Where(o => o.Id == CurrentTabId).FirstOrDefault();
                    var temp_VivslePage = Currenttab.Pages.Where(o => o.Visible == true).Count();
                    // With one visible page or none, the label stays empty. Example:
                    // displayPageNumber 2 and three visible pages give "Page 2 of 3".
                    if (temp_VivslePage > 1)
                    {
                        PageNoText.Text = "Page " + displayPageNumber.ToString() + " of " + Currenttab.Pages.Where(o => o.Visible == true).Count();//Page x of y
                    }
                }
            }
            catch (Exception)
            {

                
            }

        }

    /// <summary>
    /// Copies the live Value, AttachmentId and SurveyFieldID from formControls into the matching
    /// controls of a form model. Called with only the form, it visits every column of every page in
    /// every tab. Inner calls pass null for the form and carry the tab and page along; a row takes
    /// precedence over a column. Controls with no entry in formControls keep their own values.
    /// </summary>
    void RenderFormAndPrepareForSave(EFormData formToRender, EFormTab ETab = null, EFormPage EPage = null, EFormRow ERow = null, EFormColumn ECol = null)
        {
            {
                if (ETab == null && EPage == null && ERow == null && ECol == null)
                {
                    foreach (var tab in formToRender.Tabs)
                        foreach (var page in tab.Pages)
                            foreach (var col in page.Columns)
                                RenderFormAndPrepareForSave(null, tab, page, null, col);
                }
                else
                {
                    if (ERow != null)
                    {
                        foreach (var ctrl in ERow.Controls)
                        {
                            if (formControls.Where(o => o.Id == ctrl.Id).Any())
                            {
                                ctrl.Value = formControls.Where(o => o.Id == ctrl.Id).FirstOrDefault().Value;
                                ctrl.AttachmentId = formControls.Where(o => o.Id == ctrl.Id).FirstOrDefault().AttachmentId;
                                ctrl.SurveyFieldID = formControls.Where(o => o.Id == ctrl.Id).FirstOrDefault().SurveyFieldID;
                            }
                        }
                        // Rows recurse into their nested columns and columns into their rows, so
                        // controls at any depth are updated.
                        foreach (var col in ERow.Columns)
                            RenderFormAndPrepareForSave(null, ETab, EPage, null, col);
                    }
                    else if (ECol != null)
                    {
                        foreach (var ctrl in ECol.Controls)
                        {
                            if (formControls.Where(o => o.Id == ctrl.Id).Any())
                            {
                                ctrl.Value = formControls.Where(o => o.Id == ctrl.Id).FirstOrDefault().Value;
                                ctrl.AttachmentId = formControls.Where(o => o.Id == ctrl.Id).FirstOrDefault().AttachmentId;
                                ctrl.SurveyFieldID = formControls.Where(o => o.Id == ctrl.Id).FirstOrDefault().SurveyFieldID;
                            }
                        }
                        foreach (var row in ECol.Rows)
                            RenderFormAndPrepareForSave(null, ETab, EPage, row, null);
                    }
                }
            }
        }
    }
}
