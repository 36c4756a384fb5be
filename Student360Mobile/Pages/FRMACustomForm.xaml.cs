/*
 * Turns the controls of each form page into HTML fragments, then joins those fragments into one
 * printable HTML document. SavePageControlsForHTML renders the current formControls through
 * GetHTMLForThisControl, which picks a builder by control type and component name. It stores the
 * result in htmlPages, keyed by page order and page id, plus the adult or child id on single-adult
 * or single-child pages. CreateHTML later sorts those fragments and wraps them in a head built by
 * AddCSSForHead, leaving the finished document in htmlForPDF. The skipNext flag is shared by the
 * dispatcher and the save loop, so a signature checkbox suppresses the control that follows it;
 * currentPage must be set before saving because it is read without a null check.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Plugin.Media;
using Plugin.Media.Abstractions;
using Student360Mobile.Models;
using Plugin.FilePicker;
using Student360Mobile.Helpers;
using Acr.UserDialogs;
using ZXing.Mobile;
using Newtonsoft.Json;
using Xamarin.Forms.Internals;
using Plugin.SimpleAudioPlayer;
using Forms9Patch;
using Xamarin.Essentials;

namespace Student360Mobile.Pages
{
    public partial class FRMACustomForm : ContentPage
    {
        /// <summary>
        /// Saved HTML for each visited page, tagged with the page Order and ID and, on single-adult
        /// or single-child pages, the adult or child ID. It is recreated when the page with Order 1
        /// is saved, and CreateHTML reads it in ascending Order.
        /// </summary>
        List<EFormControlForHTML> htmlPages;
        /// <summary>
        /// Output of CreateHTML: recreated on each call and then given a single entry that holds
        /// the whole document.
        /// </summary>
        List<FormHTMLs> htmlForPDF;

        /// <summary>
        /// Set by GetHTMLForThisControl after a signature checkbox so the save loop drops the next
        /// control, then cleared there. It is also cleared at the start of each save, so a checkbox
        /// that ends one page cannot swallow the first control of the next.
        /// </summary>
        bool skipNext = false;

        /// <summary>
        /// Its ID tags the saved HTML of single-child pages and narrows which saved entry
        /// RemovePageControlsForHTML replaces; while null it counts as ID 0 there.
        /// </summary>
        FreeReducedMealAppChild currentChild;
        /// <summary>
        /// Its ID tags the saved HTML of single-adult pages and narrows which saved entry
        /// RemovePageControlsForHTML replaces; while null it counts as ID 0 there.
        /// </summary>
        FreeReducedMealAppAdult currentAdult;
        private bool isLastPage = false;
        bool IsDirty { get; set; }
        bool ReadMode { get; set; }
        bool NextIsSignatureText { get; set; }
        bool ForceAddWebView { get; set; }
        bool PageIsBusy { get; set; }
        int displayPageNumber;
        int displayFormIndex;
        int CurrentTabId;
        /// <summary>
        /// Written by the adultincomesubtypequestions branch of GetHTMLForThisControl: 1 to 7 for
        /// page orders 14 to 20, otherwise 0.
        /// </summary>
        int adultIncomeTypeCurrentPage;
        List<FreeReducedMealAppPages> allPages;
        List<FreeReducedMealAppPageGroups> allGroups;
        FreeReducedMealAppPages currentPage;
        List<FreeReducedMealAppChildIncomeType> childIncomeType;
        List<FreeReducedMealAppAdultIncomeType> adultIncomeType;


        EFormData formData_Data;
        EFormPage eFormPage;
        List<EFormMergeFieldDTO> MergeFields;
        FreeReducedMealApp application;
        List<FreeReducedMealAppProgram> frmaProgram;
        List<FreeReducedMealAppChild> previousChilds;
        List<FreeReducedMealAppAdult> previousAdult;
        List<string> FrequencyActionCodeFull;
        List<string> FrequencyActionCodeOverride;

        List<LookUpData> confidentiallyWaiverLookups;
        List<Enumerations.IncomeSelected> incomeSelectedList;
        List<PrimaryContact> householdDetails;
        List<FreeReducedMealAppAdultIncomeSubType> adultIncomeSubTypes;
        /// <summary>
        /// Controls of the current page. SavePageControlsForHTML renders them in list order and
        /// also stores the list itself with the page's HTML.
        /// </summary>
        List<EFormControl> formControls;
        List<FreeReducedMealAppChild> unEnrolledChilds;
        List<FreeReducedMealAppChild> unEnrolledChildren;
        
        bool controlLoading;

        /// <summary>
        /// Renders the current page's controls to HTML and stores them as that page's entry in
        /// htmlPages, replacing an entry saved earlier for the same page, adult and child.
        /// </summary>
        public void SavePageControlsForHTML()
        {
            // Saving the page with Order 1 discards all fragments from an earlier pass, so
            // returning to the first page starts the document over.
            if (htmlPages == null || currentPage.Order == 1)
            {
                htmlPages = new List<EFormControlForHTML>();
            }

            // Removes one earlier entry for this page, adult and child before the new one is
            // added, so saving the same page twice leaves a single copy.
            RemovePageControlsForHTML();

            // HTML_Controls collects this page's markup; clearing it keeps the previous page's
            // output out of this entry.
            HTML_Controls = "";
            skipNext = false;
            // A control is rendered only if the one before it did not set skipNext; when a control
            // is skipped the flag is cleared, so only one control is dropped. Example:
            // [signaturecheckbox, text, divider] yields the checkbox HTML and the divider, without
            // the text.
            foreach (var c in formControls)
            {
                if (!skipNext)
                {
                    HTML_Controls += GetHTMLForThisControl(c);
                }
                else
                {
                    skipNext = false;
                }
            }

            // AdultId and StudentID stay 0 unless the page is marked single-adult or single-child.
            // Entries tagged 0 match any current adult or child when RemovePageControlsForHTML
            // looks for them later. On a single-adult or single-child page, currentAdult or
            // currentChild is dereferenced here.
            htmlPages.Add(new EFormControlForHTML() { controls = formControls, Order = currentPage.Order, Id = currentPage.ID, HTML = HTML_Controls, AdultId = currentPage.IsSingleAdultPage ? currentAdult.ID : 0, StudentID = currentPage.IsSingleChildPage ? currentChild.ID : 0 });
        }

        /// <summary>
        /// Deletes the first saved entry with the current page's Order and ID whose AdultId and
        /// StudentID are each 0 or equal to the current adult's and child's IDs. Example: with
        /// current adult ID 7, entries tagged AdultId 0 or 7 match, and one tagged 9 does not.
        /// Nothing is removed when htmlPages or currentPage is null or no entry matches.
        /// </summary>
        private void RemovePageControlsForHTML()
        {
            int ChildId = 0;
            int AdultId = 0;
            if (currentAdult != null)
            {
                AdultId = currentAdult.ID;
            }
            if (currentChild != null)
            {
                ChildId = currentChild.ID;
            }

            if (htmlPages != null && currentPage != null && htmlPages.Any(o => o.Order == currentPage.Order && o.Id == currentPage.ID && (o.AdultId == 0 || o.AdultId == AdultId) && (o.StudentID == 0 || o.StudentID == ChildId)))
            {
                // Only the first match is removed, even when several entries meet the condition.
                htmlPages.Remove(htmlPages.Where(o => o.Order == currentPage.Order && o.Id == currentPage.ID && (o.AdultId == 0 || o.AdultId == AdultId) && (o.StudentID == 0 || o.StudentID == ChildId)).FirstOrDefault());
            }
        }

        /// <summary>
        /// Builds the full document: a head with styles, then every saved page fragment in
        /// ascending Order, separated by CSS page breaks. The result replaces htmlForPDF. htmlPages
        /// must hold at least the pages saved so far.
        /// </summary>
        private void CreateHTML()
        {
            htmlForPDF = new List<FormHTMLs>();
            // The body opens a div with Quill's ql-editor class, so the stored rich text is styled
            // by the Quill rules that AddCSSForHead puts into the head.
            var page = "<HTML>" + Environment.NewLine
                          + "<HEAD>" + Environment.NewLine

                          + AddCSSForHead() + Environment.NewLine

                          + "</HEAD>" + Environment.NewLine

                          + "<BODY class=\"body\" style=\"padding-left: 20px; padding-top: 20px; padding-bottom: 20px; padding-right: 20px;\" ><div class=\"ql-editor\">" + Environment.NewLine;


            // CurrentRow counts fragments so a page-break div follows every fragment except the
            // last. With three pages, breaks follow the first and the second, and none follows the
            // third.
            var CurrentRow = 1;
            foreach (var h in htmlPages.OrderBy(o => o.Order))
            {
                page += h.HTML;
                if (CurrentRow != htmlPages.Count())
                {
                    page += "<div style=\"page-break-after: always\"></div>";
                }
                CurrentRow++;
            }


            page += "</div></BODY>" + Environment.NewLine
                                  + "</HTML>";

            // The whole form becomes one entry with ID 1 and page name fullhtml.
            htmlForPDF.Add(new FormHTMLs { ID = 1, HTML = page, PageName = "fullhtml", TabName = "" });

        }

        /// <summary>
        /// Maps one control to its HTML. Dividers and text have fixed builders, components are
        /// chosen by CustomFieldRefName, and any other type is rendered as rich text. Some branches
        /// also change shared state: skipNext and adultIncomeTypeCurrentPage.
        /// </summary>
        private string GetHTMLForThisControl(EFormControl ctrl)
        {
            var html = "";
            // Types and component names are compared lower-cased and trimmed, so "Divider " and
            // "divider" reach the same case; a null ControlType or CustomFieldRefName raises a
            // NullReferenceException here.
            switch (ctrl.ControlType.ToLower().Trim())
            {
                case "divider":
                    {
                        html += AddDivider(ctrl);
                        break;
                    }
                case "text":
                    {
                        html += AddRichText(ctrl);
                        break;
                    }
                case "component":
                    {
                        // A component name not listed below matches no case and adds nothing, so
                        // that control produces no HTML.
                        switch (ctrl.CustomFieldRefName.ToLower().Trim())
                        {
                            case "signaturecheckbox":
                                {
                                    html += AddSignatureCheckbBoxHTML(ctrl);
                                    // Tells the loop in SavePageControlsForHTML to leave out the
                                    // control that comes right after this checkbox.
                                    skipNext = true;
                                    break;
                                }

                            case "knownstudents":
                                {
                                    html += AddKnownStudentsHTML(ctrl);
                                    break;
                                }
                            case "otherstudentlist":
                                {
                                    html += AddOtherStudentsHTML(ctrl);
                                    break;
                                }
                            case "householdprograms":
                                {
                                    html += AddHouseholdProgramsHTML(ctrl);
                                    break;
                                }
                            case "fostercarebuttons":
                                {
                                    html += FosterCareButtonsHTML(ctrl);
                                    break;
                                }
                            case "mckinneyventobuttons":
                                {
                                    // One builder serves three component names; the calls differ
                                    // only in which of the three flags is true.
                                    html += MckinneyVentoButtonsHTML(ctrl, true, false, false);
                                    break;
                                }
                            case "mepbuttons":
                                {
                                    html += MckinneyVentoButtonsHTML(ctrl, false, true, false);
                                    break;
                                }
                            case "runawayyouthbuttons":
                                {
                                    html += MckinneyVentoButtonsHTML(ctrl, false, false, true);
                                    break;
                                }
                            case "programsummary":
                                {
                                    html += programSummaryHTML(ctrl);
                                    break;
                                }
                            case "proceedorsubmit":
                                {
                                    html += ProceedOrSubmitHTML(ctrl);
                                    break;
                                }
                            case "allstudents":
                                {
                                    html += AllStudentsHTML(ctrl);
                                    break;
                                }
                            case "nonstudentchildren":
                                {
                                    html += NonStudentChildrenHTML(ctrl);
                                    break;
                                }
                            case "childhasincomelist":
                                {
                                    html += ChildHasIncomeListHTML(ctrl);
                                    break;
                                }
                            case "childincomequestions":
                                {
                                    html += ChildIncomeQuestionsHTML(ctrl);
                                    break;
                                }
                            case "knownadults":
                                {
                                    html += KnownAdultsHTML(ctrl);
                                    break;
                                }

                            case "otheradults":
                                {
                                    html += OtherAdultsHTML(ctrl);
                                    break;
                                }
                            case "adultincometypequestions":
                                {
                                    html += AdultIncomeTypeQuestionsHTML(ctrl);
                                    break;
                                }
                            case "isdeployed":
                                {
                                    html += IsDeployedHTML(ctrl);
                                    break;
                                }
                            case "adultincomesubtypequestions":
                                {
                                    // Page orders 14 through 20 map to 1 through 7 (Order minus
                                    // 13), and any other order leaves 0. Example: Order 17 gives
                                    // 4. The value is kept in the field as well as passed to the
                                    // builder.
                                    adultIncomeTypeCurrentPage = 0;
                                    if (currentPage.Order == 14)
                                    {
                                        adultIncomeTypeCurrentPage = 1;
                                    }
                                    else if (currentPage.Order == 15)
                                    {
                                        adultIncomeTypeCurrentPage = 2;

                                    }
                                    else if (currentPage.Order == 16)
                                    {
                                        adultIncomeTypeCurrentPage = 3;

                                    }
                                    else if (currentPage.Order == 17)
                                    {
                                        adultIncomeTypeCurrentPage = 4;

                                    }
                                    else if (currentPage.Order == 18)
                                    {
                                        adultIncomeTypeCurrentPage = 5;

                                    }
                                    else if (currentPage.Order == 19)
                                    {
                                        adultIncomeTypeCurrentPage = 6;

                                    }
                                    else if (currentPage.Order == 20)
                                    {
                                        adultIncomeTypeCurrentPage = 7;

                                    }
                                    html += AdultIncomeSubTypeQuestionsHTML(ctrl, adultIncomeTypeCurrentPage);
                                    break;
                                }

                            case "ssn":
                                {
                                    html += SSNHTML(ctrl);
                                    break;
                                }
                            case "sharinginformationgrid":
                                {
                                    html += SharingInformationGridHTML(ctrl);
                                    break;
                                }
                            case "summary":
                                {
                                    html += SummaryHTML(ctrl);
                                    break;
                                }
                        }
                        break;
                    }
                // Unknown control types fall back to the rich text wrapper, so their Value is
                // still printed.
                default:
                    {
                        html += AddRichText(ctrl);
                        break;
                    }
            }

            return html;
        }

        /// <summary>
        /// Returns the style element for the document head: Quill's stylesheet, then classes for
        /// body text, headers, tabs, textboxes and the on/off buttons, plus extra checkbox and
        /// radio rules when running on iOS.
        /// </summary>
        private string AddCSSForHead()
        {
            var css = "<style>								" + Environment.NewLine;
            // Quill's rules come first, so the classes appended below take precedence where they
            // set the same property with equal specificity, under normal CSS cascade order.
            css += FileHelper.GetQuillCSS();
            css += ".body								 " + Environment.NewLine;
            css += "{                                       " + Environment.NewLine;
            css += "    font-family: Helvetica, Arial, sans-serif;" + Environment.NewLine;
            css += "    font-size: 14px;						" + Environment.NewLine;
            css += "    padding : 0;							" + Environment.NewLine;
            css += "    line-height: 1.4;					" + Environment.NewLine;
            css += "    color: black;						" + Environment.NewLine;
            css += "    background-color: white;				" + Environment.NewLine;
            css += "    }									" + Environment.NewLine;
            css += ".label {								" + Environment.NewLine;
            css += "	   font-size: 14px;						" + Environment.NewLine;
            css += "}										" + Environment.NewLine;
            css += ".FormName {								" + Environment.NewLine;
            css += "    color: #3f51b5;						" + Environment.NewLine;
            css += "    font-family: inherit;				" + Environment.NewLine;
            css += "    font-weight: 500;					" + Environment.NewLine;
            css += "    line-height: 1.1;					" + Environment.NewLine;
            css += "	   font-size: 24px;						" + Environment.NewLine;
            css += "	   box-sizing: border-box;				" + Environment.NewLine;
            css += "	   float: right;						" + Environment.NewLine;
            css += "}										" + Environment.NewLine;
            css += "										" + Environment.NewLine;
            css += "  .headerText1 {                         " + Environment.NewLine;
            css += "    color: #3f51b5;                      " + Environment.NewLine;
            css += "    font-family: inherit;                " + Environment.NewLine;
            css += "    font-weight: 200;                    " + Environment.NewLine;
            css += "    line-height: 1.1;                    " + Environment.NewLine;
            css += "        font-size: 18px;                 " + Environment.NewLine;
            css += "        box-sizing: border-box;          " + Environment.NewLine;
            css += "        float: right;                    " + Environment.NewLine;
            css += " }                                       " + Environment.NewLine;
            css += "  .headerText2 {                         " + Environment.NewLine;
            css += "    color: #3f51b5;                      " + Environment.NewLine;
            css += "    font-family: inherit;                " + Environment.NewLine;
            css += "    font-weight: 200;                    " + Environment.NewLine;
            css += "    line-height: 1.1;                    " + Environment.NewLine;
            css += "        font-size: 16px;                 " + Environment.NewLine;
            css += "        box-sizing: border-box;          " + Environment.NewLine;
            css += "        float: right;                    " + Environment.NewLine;
            css += "}                                        " + Environment.NewLine;
            css += "										 " + Environment.NewLine;
            css += ".textbox {								" + Environment.NewLine;
            css += "   font: inherit;						" + Environment.NewLine;
            css += "   vertical-align: bottom;				" + Environment.NewLine;
            css += "   text-align: inherit;					" + Environment.NewLine;
            css += " }										" + Environment.NewLine;
            css += "										" + Environment.NewLine;
            css += " .tab-selected							" + Environment.NewLine;
            css += " {										" + Environment.NewLine;
            css += "  color: #3f51b5;						" + Environment.NewLine;
            css += "    font-family: inherit;				" + Environment.NewLine;
            css += "    font-weight: 500;					" + Environment.NewLine;
            css += "    line-height: 1.1;					" + Environment.NewLine;
            css += "	   font-size: 16px;						" + Environment.NewLine;
            css += "	   box-sizing: border-box; 				" + Environment.NewLine;
            css += "    padding-left : 15px;					" + Environment.NewLine;
            css += "    padding-right : 15px;				" + Environment.NewLine;
            css += "    border-bottom-color: yellow;			" + Environment.NewLine;
            css += "    border-bottom-style: solid;			" + Environment.NewLine;
            css += " }										" + Environment.NewLine;
            css += " .tab-disabled							" + Environment.NewLine;
            css += " {										" + Environment.NewLine;
            css += "   color: Silver;						" + Environment.NewLine;
            css += "    font-family: inherit;				" + Environment.NewLine;
            css += "    font-weight: 300;					" + Environment.NewLine;
            css += "    line-height: 1.1;					" + Environment.NewLine;
            css += "	   font-size: 13px;						" + Environment.NewLine;
            css += "	   box-sizing: border-box; 				" + Environment.NewLine;
            css += "    padding-left : 13px;					" + Environment.NewLine;
            css += "    padding-right : 13px;				" + Environment.NewLine;
            css += " }										" + Environment.NewLine;


            /* radio buttons */

            css += "            .buttonON {" + Environment.NewLine;
            css += "                background-color: darkblue;" + Environment.NewLine;
            css += "                border: darkblue;" + Environment.NewLine;
            css += "                color: white;" + Environment.NewLine;
            css += "                padding: 12px;" + Environment.NewLine;
            css += "                text-align: center;" + Environment.NewLine;
            css += "                text-decoration: none;" + Environment.NewLine;
            css += "                display: inline-block;" + Environment.NewLine;
            css += "                font-size: 12.5;" + Environment.NewLine;
            css += "                margin: 2px 1px;" + Environment.NewLine;
            css += "                cursor: pointer;" + Environment.NewLine;
            css += "                border-radius: 12px;font-weight: bold; width: 80px; margin-right: 10px;" + Environment.NewLine;
            css += "            }" + Environment.NewLine;
            css += "                .buttonOFF {" + Environment.NewLine;
            css += "                background-color: lightblue;" + Environment.NewLine;
            css += "                border: lightblue;" + Environment.NewLine;
            css += "                color: white;" + Environment.NewLine;
            css += "                padding: 12px;" + Environment.NewLine;
            css += "                text-align: center;" + Environment.NewLine;
            css += "                text-decoration: none;" + Environment.NewLine;
            css += "                display: inline-block;" + Environment.NewLine;
            css += "                font-size: 12.5;" + Environment.NewLine;
            css += "                margin: 2px 1px;" + Environment.NewLine;
            css += "                cursor: pointer;" + Environment.NewLine;
            css += "                border-radius: 12px;width: 80px;  margin-right: 10px;" + Environment.NewLine;
            css += "            }" + Environment.NewLine;


            // On iOS, checkboxes and radios are enlarged. When one is checked, the native control
            // is hidden and its :after pseudo-element, kept visible, shows a character given by a
            // CSS escape in its place.
            if (Xamarin.Essentials.DeviceInfo.Platform == DevicePlatform.iOS)
            {
                css += "input[type=checkbox] {                    " + Environment.NewLine;
                css += "   width: 25px;                           " + Environment.NewLine;
                css += "   height: 25px;                          " + Environment.NewLine;
                css += "   margin-right: 8px;                     " + Environment.NewLine;
                css += "   cursor: pointer;                       " + Environment.NewLine;
                css += "   font-size: 25px; }                     " + Environment.NewLine;
                css += "input[type=checkbox]:after {              " + Environment.NewLine;
                css += "  content: \" \";                         " + Environment.NewLine;
                css += "  display: inline-block;                  " + Environment.NewLine;
                css += "  visibility: visible; }                  " + Environment.NewLine;
                css += "input[type=checkbox]:checked {            " + Environment.NewLine;
                css += "  visibility: hidden;   }                 " + Environment.NewLine;
                css += "input[type=checkbox]:checked:after {      " + Environment.NewLine;
                css += "   content: \"\\2611\";      }            " + Environment.NewLine;

                css += "input[type=radio] {                       " + Environment.NewLine;
                css += "   width: 35px;                           " + Environment.NewLine;
                css += "   height: 35px;                          " + Environment.NewLine;
                css += "   margin-right: 8px;                     " + Environment.NewLine;
                css += "   cursor: pointer;                       " + Environment.NewLine;
                css += "   font-size: 30px; }                     " + Environment.NewLine;
                css += "input[type=radio]:after {                 " + Environment.NewLine;
                css += "  content: \" \";                         " + Environment.NewLine;
                css += "  display: inline-block;                  " + Environment.NewLine;
                css += "  visibility: visible; }                  " + Environment.NewLine;
                css += "input[type=radio]:checked {               " + Environment.NewLine;
                css += "  visibility: hidden;   }                 " + Environment.NewLine;
                css += "input[type=radio]:checked:after {         " + Environment.NewLine;
                css += "   content: \"\\25C9\";                   " + Environment.NewLine;
                css += "   font-size: 40px;          }            " + Environment.NewLine;

            }

            css += "</style>";
            return css;
        }
        /// <summary>
        /// Wraps the control's Value, inserted as raw HTML without encoding, in a div indented by
        /// Indent pixels; a null Indent gives 0px. Example: Indent 20 produces padding-left: 20px.
        /// </summary>
        private string AddRichText(EFormControl control)
        {
            return "<div style=\"padding-left: " + control.Indent.GetValueOrDefault() + "px;padding-bottom: 5px;\">" + Environment.NewLine
                          + control.Value + Environment.NewLine
                          + "</div>" + Environment.NewLine;
        }

        /// <summary>
        /// Every divider renders the same horizontal rule; no setting of the control is read.
        /// </summary>
        private string AddDivider(EFormControl control)
        {
            return "<hr>" + Environment.NewLine;
        }

        /// <summary>
        /// Renders the checkbox from GetCheckBoxHTML with the control's label, followed by a
        /// full-width, right-aligned block showing application.SignedByName and the signed date as
        /// MM/dd/yyyy. An unset SignedDate leaves the date label empty. application must be loaded
        /// before this runs.
        /// </summary>
        private string AddSignatureCheckbBoxHTML(EFormControl control)
        {

            return "<div>" + Environment.NewLine
                          + GetCheckBoxHTML(5, control.Label, true, false) + Environment.NewLine
                          + "<div style=\"width: 100%; float: right; text-align: end;padding-right: 20px;\">" + Environment.NewLine
                          + "  <div>"
                          + "     <label style=\"font-size: 14px;\" >" + application.SignedByName + "</label>"
                          + "  </div>" + Environment.NewLine
                          + "  <div>"
                          + "     <label style=\"font-size: 14px;\" >" + (application.SignedDate.HasValue ? application.SignedDate.Value.ToString("MM/dd/yyyy") : "") + "</label>"
                          + "  </div>"
                          + "</div>"
                          + "</div>" + Environment.NewLine;
        }

        /// <summary>
        /// Builds a table with one row per entry of Globals.FMAStudentLunchStatus, numbered from 1.
        /// Each row has a blank 60px first column and a second column holding the full name. With
        /// an empty list, GetTableHTML receives no rows.
        /// </summary>
        private string AddKnownStudentsHTML(EFormControl ctrl)
        {
            var KnowStudents = new List<htmlRow>();
            var KnowStudentsCol = new List<htmlColumn>();
            var r = 1;
            foreach (var c in Globals.FMAStudentLunchStatus)
            {
                KnowStudentsCol = new List<htmlColumn>();
                KnowStudentsCol.Add(new htmlColumn { colNo = 1, colStyle = "width:60px", htmlString = "" });
                // The middle name and its trailing space are added only when present. First "A",
                // empty middle and last "B" give "A B"; with middle "M" the result is "A M B".
                KnowStudentsCol.Add(new htmlColumn { colNo = 2, colStyle = "width:100%", htmlString = "<span>" + c.FirstName + " " + (string.IsNullOrEmpty(c.MiddleName) ? "" : c.MiddleName + " ") + c.LastName + "</span>" });
                KnowStudents.Add(new htmlRow { column = KnowStudentsCol, rowNo = r, rowStyle = "" });
                r++;
            }

            return GetTableHTML(KnowStudents);
        }
    }
}
