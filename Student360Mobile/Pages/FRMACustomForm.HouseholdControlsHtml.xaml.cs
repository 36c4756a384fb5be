/*
 * Builds the HTML fragments for the household part of the form: lists of children, adults,
 * programs and income, plus Yes/No button pairs and the SSN input. Table builders fill a list of
 * htmlRow objects, each holding htmlColumn cells, and pass it to GetTableHTML. The other builders
 * join strings from the GetLabelHTML, GetCheckBoxHTML, GetRadioButtonHTML, GetInputBoxHTML and
 * GetQuestionAndYesNoButtons helpers. All of them read shared page state such as application,
 * currentChild, unEnrolledChildren, frmaProgram, householdDetails and childIncomeType. People's
 * names go through WebUtility.HtmlEncode before they are placed in markup.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using Acr.UserDialogs;
using Newtonsoft.Json;
using Student360Mobile.Models;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Student360Mobile.Pages
{
    public partial class FRMACustomForm : ContentPage
    {
        /// <summary>
        /// Returns "" unless application.Children is non-null and unEnrolledChildren has at least
        /// one entry. Otherwise builds a table with a prompt row and then one checkbox row per
        /// unenrolled child.
        /// </summary>
        private string AddOtherStudentsHTML(EFormControl ctrl)
        {
            if (application.Children != null &&
                unEnrolledChildren != null && unEnrolledChildren.Any())
            {
                List<htmlRow> lstRows = new List<htmlRow>();
                List<htmlColumn> cols = new List<htmlColumn>();
                // The prompt takes the year description and district name from Globals. Its cell
                // has colSpan 2, so it spans both the checkbox column and the name column.
                string YesNoText = "Our records also show other children associated with your household who are not currently enrolled for " + Globals.SelectedYear.Description + ".<br />" +
                                    "<b>Please select any of these who will be attending " + Globals.DistrictLogin.DistrictName + " in " + Globals.SelectedYear.Description + ":</b>";
                cols.Add(new htmlColumn{ colNo = 1, colSpan = 2, colStyle = "width:100%", htmlString = GetLabelHTML(YesNoText, false) });

                lstRows.Add(new htmlRow() { rowNo = 1, rowStyle = "", column = cols });

                // Row 1 holds the prompt, so children are numbered from 2. With three unenrolled
                // children the rows are 2, 3 and 4.
                int rowNo = 2;
                foreach (var student in unEnrolledChildren)
                {
                    string suffix = "";
                    // Matches the SuffixList entry whose string Id equals SuffixID.ToString().
                    // When SuffixID has no value the predicate is always false, so suffix stays ""
                    // and the name ends with a trailing space.
                    if (Globals.SuffixList.Where(o => student.SuffixID.HasValue && o.Id == student.SuffixID.ToString()).Any())
                    {
                        suffix = Globals.SuffixList.Where(o => student.SuffixID.HasValue && o.Id == student.SuffixID.ToString()).FirstOrDefault().CodeDescription;
                    }
                    // The box is pre-checked when a child with the same StudentID is already in
                    // application.Children, so earlier choices show again when the page is
                    // rendered anew.
                    bool isChecked = application.Children.Any(o => o.StudentID == student.StudentID);
                    cols = new List<htmlColumn>() {
                                                    new htmlColumn{ colNo = 1, colStyle = "width:60px", htmlString = GetCheckBoxHTML(0, "",  isChecked, false) },
                                                    new htmlColumn {colNo = 2, colStyle = "width:100%", htmlString = "<span>" + WebUtility.HtmlEncode(student.FirstName + " " + (string.IsNullOrEmpty(student.MiddleName) ? "" : student.MiddleName + " ") + student.LastName + " " + suffix) + "</span>"}
                                                  };
                    lstRows.Add(new htmlRow() { rowNo = rowNo, rowStyle = "", column = cols });

                    rowNo++;
                }
                return GetTableHTML(lstRows);
            }
            else return "";
        }
        /// <summary>
        /// Returns "" when frmaProgram is null or empty. Only programs flagged as household
        /// programs and not as child programs are listed, ordered by DisplayOrder. If none match,
        /// an empty row list goes to GetTableHTML.
        /// </summary>
        private string AddHouseholdProgramsHTML(EFormControl ctrl)
        {
            if (frmaProgram != null && frmaProgram.Any())
            {
                List<htmlRow> lstRows = new List<htmlRow>();
                List<htmlColumn> cols = new List<htmlColumn>();

                int rowNo = 1;
                foreach (var program in frmaProgram.Where(o => !o.IsChildProgram && o.IsHouseholdProgram).OrderBy(o => o.DisplayOrder))
                {
                    cols = new List<htmlColumn>();
                    // The box is checked only when application.Programs holds an entry for this
                    // program ID whose Selected equals true.
                    string checkBoxText = GetCheckBoxHTML(5, program.Name, application.Programs.Where(o => o.ProgramID == program.ID && o.Selected == true).Any(), false);
                    cols.Add(new htmlColumn { colNo = 1, colSpan = 2, colStyle = "width:100%", htmlString = checkBoxText });

                    lstRows.Add(new htmlRow() { rowNo = rowNo, rowStyle = "", column = cols });

                    rowNo++;
                    // A selected program gets an extra case-number row right under its checkbox.
                    // For example, if A is selected and B is not, A takes row 1, its case number
                    // row 2, and B row 3.
                    if (application.Programs.Where(o => o.ProgramID == program.ID && o.Selected == true).Any())
                    {
                        cols = new List<htmlColumn>();
                        // The label is the program's ShortName plus " Case Number *". The value
                        // comes from the first selected matching entry, and 20 is passed to
                        // GetInputBoxHTML.
                        string inputBoxText = GetInputBoxHTML(ctrl, program.ShortName + " Case Number *", application.Programs.Where(o => o.ProgramID == program.ID && o.Selected == true).FirstOrDefault().CaseNumber, 20);
                        cols.Add(new htmlColumn { colNo = 1, colSpan = 2, colStyle = "width:100%", htmlString = inputBoxText });

                        lstRows.Add(new htmlRow() { rowNo = rowNo, rowStyle = "", column = cols });

                        rowNo++;
                    }
                }
                return GetTableHTML(lstRows);
            }
            return "";
        }
        private string FosterCareButtonsHTML(EFormControl ctrl)
        {
            // The two buttons show the answer through their classes: buttonON marks the chosen
            // one. A null IsFosterChecked counts as No.
            if (application.IsFosterChecked.GetValueOrDefault())
            {
                string HTMLString = "<button class=\"buttonON\">Yes</button><button class=\"buttonOFF\">No</button>";
                // Only when the answer is Yes, appends one checkbox per child marked IsStudent,
                // checked from that child's IsFosterChild. These names carry no suffix.
                foreach (var student in application.Children.Where(o => o.IsStudent))
                {
                    HTMLString += GetCheckBoxHTML(10, WebUtility.HtmlEncode(student.FirstName + " " + (string.IsNullOrEmpty(student.MiddleName) ? "" : student.MiddleName + " ") + student.LastName), student.IsFosterChild, false);
                }
                return HTMLString;
            }
            return "<button class=\"buttonOFF\">Yes</button><button class=\"buttonON\">No</button>";
        }
        /// <summary>
        /// Returns "" when every child is a foster child, including when Children is empty.
        /// Otherwise renders a Yes/No pair for one program, followed by per-student checkboxes when
        /// the answer is Yes.
        /// </summary>
        private string MckinneyVentoButtonsHTML(EFormControl ctrl, bool blnMcKinneyVento, bool blnMepButton, bool blnRunawayYouth)
        {
            string HTMLString = "";

            if (application.Children.Any(o => !o.IsFosterChild))
            {
                // Flag precedence is McKinneyVento, then MEP, else RunawayYouth. If both of the
                // first two flags are true McKinneyVento wins; if all are false RunawayYouth is
                // used.
                int CurrentProgram = blnMcKinneyVento ? Enumerations.FrmaProgramsEnum.McKinneyVento : blnMepButton ? Enumerations.FrmaProgramsEnum.MEP : Enumerations.FrmaProgramsEnum.RunawayYouth;
                // Expects application.Programs to hold an entry for CurrentProgram, because the
                // FirstOrDefault result is read directly. A null Selected counts as No.
                if (application.Programs.Where(o => o.ProgramID == CurrentProgram).FirstOrDefault().Selected.GetValueOrDefault())
                {
                    HTMLString = "<button class=\"buttonON\">Yes</button><button class=\"buttonOFF\">No</button>";
                    // Only non-foster children who are students are listed, which matches the
                    // outer check that at least one non-foster child exists.
                    foreach (var student in application.Children.Where(o => !o.IsFosterChild && o.IsStudent))
                    {
                        bool selected = false;
                        // Looks the child up again by StudentID and reads Selected from its entry
                        // for CurrentProgram. The box stays unchecked when the child has no such
                        // entry.
                        if (application.Children.Where(o => o.StudentID == student.StudentID).FirstOrDefault().Programs.Where(o => o.ProgramID == CurrentProgram).Any())
                        {
                            selected = application.Children.Where(o => o.StudentID == student.StudentID).FirstOrDefault().Programs.Where(o => o.ProgramID == CurrentProgram).FirstOrDefault().Selected;
                        }
                        HTMLString += GetCheckBoxHTML(10, WebUtility.HtmlEncode(student.FirstName + " " + (string.IsNullOrEmpty(student.MiddleName) ? "" : student.MiddleName + " ") + student.LastName), selected, false);
                    }
                }
                else
                {
                    HTMLString = "<button class=\"buttonOFF\">Yes</button><button class=\"buttonON\">No</button>";
                }
            }
            return HTMLString;
        }
        /// <summary>
        /// Both radio buttons use the current RadioButtonGroupNumber as their group. The counter is
        /// then advanced so the next radio group on the page gets a different group and the two
        /// groups do not exclude each other.
        /// </summary>
        private string ProceedOrSubmitHTML(EFormControl ctrl)
        {
            string HTMLString = "";
            HTMLString = HTMLString + GetLabelHTML("Do you want to:");
            // continueOrSubmit is compared in lower case, so "Continue" or "CONTINUE" selects the
            // first option. A null, empty or other value leaves both options unselected.
            HTMLString = HTMLString + GetRadioButtonHTML(5, "Provide income information now", string.IsNullOrEmpty(application.continueOrSubmit) ? false : application.continueOrSubmit.ToLower() == "continue" ? true : false, RadioButtonGroupNumber.ToString());
            HTMLString = HTMLString + GetRadioButtonHTML(5, "Submit your application without income information", string.IsNullOrEmpty(application.continueOrSubmit) ? false : application.continueOrSubmit.ToLower() == "submit" ? true : false, RadioButtonGroupNumber.ToString());
            RadioButtonGroupNumber++;
            return HTMLString;
        }
        /// <summary>
        /// Lists each child marked IsStudent as plain text, with rows numbered from 1 and no
        /// heading. The empty 60px first cell keeps the names lined up with the checkbox layout
        /// used in AddOtherStudentsHTML.
        /// </summary>
        private string AllStudentsHTML(EFormControl ctrl)
        {
            List<htmlRow> lstRows = new List<htmlRow>();
            List<htmlColumn> cols = new List<htmlColumn>();
            int rowNo = 1;
            foreach (var student in application.Children.Where(o => o.IsStudent))
            {
                string suffix = "";
                if (Globals.SuffixList.Where(o => student.SuffixID.HasValue && o.Id == student.SuffixID.ToString()).Any())
                {
                    suffix = Globals.SuffixList.Where(o => student.SuffixID.HasValue && o.Id == student.SuffixID.ToString()).FirstOrDefault().CodeDescription;
                }
                cols = new List<htmlColumn>() {
                            new htmlColumn{ colNo = 1, colStyle = "width:60px", htmlString = "" },
                            new htmlColumn {colNo = 2, colStyle = "width:100%", htmlString = "<span>" + WebUtility.HtmlEncode(student.FirstName + " " + (string.IsNullOrEmpty(student.MiddleName) ? "" : student.MiddleName + " ") + student.LastName + " " + suffix) + "</span>"}
                          };

                lstRows.Add(new htmlRow() { rowNo = rowNo, rowStyle = "", column = cols });

                rowNo++;
            }
            return GetTableHTML(lstRows);

        }
        /// <summary>
        /// Returns "" when Children is null or every child is a student. Otherwise emits the "and
        /// these children" label and a div of name labels.
        /// </summary>
        private string NonStudentChildrenHTML(EFormControl ctrl)
        {
            string suffix;
            string HTMLString = "";
            if (application.Children != null)
            {
                if (application.Children.Any(o => !o.IsStudent))
                {
                    HTMLString = HTMLString + GetLabelHTML("and these children");
                    HTMLString = HTMLString + "<div>";
                    foreach (var student in application.Children.Where(o => !o.IsStudent))
                    {
                        suffix = "";
                        if (Globals.SuffixList.Where(o => student.SuffixID.HasValue && o.Id == student.SuffixID.ToString()).Any())
                        {
                            suffix = Globals.SuffixList.Where(o => student.SuffixID.HasValue && o.Id == student.SuffixID.ToString()).FirstOrDefault().CodeDescription;
                        }
                        // Unlike the other lists, names here are ordered "Last [Middle ]First
                        // Suffix".
                        HTMLString = HTMLString + GetLabelHTML(WebUtility.HtmlEncode(student.LastName + " " + (string.IsNullOrEmpty(student.MiddleName) ? "" : student.MiddleName + " ") + student.FirstName + " " + suffix), false, 0);
                    }
                    HTMLString = HTMLString + "</div>";
                }                
            }
            return HTMLString;
        }
        /// <summary>
        /// Asks one Yes/No question for every child, student or not. Yes is preselected only when
        /// HasIncome is true; null counts as No.
        /// </summary>
        private string ChildHasIncomeListHTML(EFormControl ctrl)
        {
            string HTMLString = "";
            foreach (var student in application.Children)
            {
                string questionText = "Does <B>" + WebUtility.HtmlEncode(student.FirstName + " " + (string.IsNullOrEmpty(student.MiddleName) ? "" : student.MiddleName + " ") + student.LastName) + "</B>  have income from any of the sources listed above or any other source?";
                HTMLString = HTMLString + GetQuestionAndYesNoButtons(questionText, false, student.HasIncome.GetValueOrDefault() == true ? true : false);
            }
            return HTMLString;
        }
        /// <summary>
        /// For each child income type, asks a Yes/No question about currentChild and then shows
        /// that child's recorded entries of this type. Returns "" when childIncomeType is null or
        /// empty.
        /// </summary>
        private string ChildIncomeQuestionsHTML(EFormControl ctrl)
        {
            List<htmlRow> lstRows = new List<htmlRow>();
            string HTMLString = "";
            if (childIncomeType != null && childIncomeType.Any())
            {
                foreach (var question in childIncomeType)
                {
                    // Yes is preselected when currentChild has an income entry of this type whose
                    // Amount is not null.
                    HTMLString = HTMLString + GetQuestionAndYesNoButtons(question.Name, false, application.Children.Where(o => (o.ID == currentChild.ID && o.Income.Where(m => m.ChildIncomeTypeID == question.ID && m.Amount != null).Any())).Any());
                    // lstRows is reset for each income type so each question gets its own table,
                    // rather than one table growing across types.
                    lstRows = new List<htmlRow>();
                    // Entries are filtered by both the income type and ChildID matching
                    // currentChild. A null Hours is passed to GetIncomeRow as "".
                    var Income = application.Children.Where(o => o.ID == currentChild.ID).FirstOrDefault().Income.Where(o => o.ChildIncomeTypeID == question.ID && o.ChildID == currentChild.ID);
                    foreach (var inc in Income)
                    {
                        lstRows = GetIncomeRow(lstRows, inc.Amount.ToString(), inc.Frequency, inc.Hours == null ? "" : inc.Hours.ToString(),
                        inc.Per);
                    }
                    // A type with no entries adds only its question, with no empty table.
                    if (lstRows.Any())
                    {
                        HTMLString += GetTableHTML(lstRows);
                    }
                }
            }
            return HTMLString;
        }
        /// <summary>
        /// Returns "" when householdDetails is null or empty. Lists each person's name without a
        /// suffix, beside an empty 60px cell, with rows numbered from 1.
        /// </summary>
        private string KnownAdultsHTML(EFormControl ctrl)
        {
            if (householdDetails != null && householdDetails.Any())
            {
                List<htmlRow> lstRows = new List<htmlRow>();
                List<htmlColumn> cols = new List<htmlColumn>();

                int rowNo = 1;
                foreach (var person in householdDetails)
                {
                    cols = new List<htmlColumn>() {
                             new htmlColumn{ colNo = 1, colStyle = "width:60px", htmlString = "" },
                             new htmlColumn {colNo = 2, colStyle = "width:100%", htmlString = "<span>" + WebUtility.HtmlEncode(person.FirstName + " " + (string.IsNullOrEmpty(person.MiddleName) ? "" : person.MiddleName + " ") + person.LastName) + "</span>"}
                           };

                    lstRows.Add(new htmlRow() { rowNo = rowNo, rowStyle = "", column = cols });

                    rowNo++;
                }
                return GetTableHTML(lstRows);
            }
            else return "";
        }
        /// <summary>
        /// Lists only adults whose PeopleID is null, zero or negative. Returns "" when Adults is
        /// null or no adult matches.
        /// </summary>
        private string OtherAdultsHTML(EFormControl ctrl)
        {
            if (application.Adults != null)
            {
                if (application.Adults.Where(o => o.PeopleID == null || o.PeopleID <= 0).Any())
                {
                    List<htmlRow> lstRows = new List<htmlRow>();
                    List<htmlColumn> cols = new List<htmlColumn>();

                    cols = new List<htmlColumn>{
                                    new htmlColumn{ colNo = 1, colSpan = 2, colStyle = "width:100%", htmlString = GetLabelHTML("and these adults") }
                                                };
                    lstRows.Add(new htmlRow() { rowNo = 1, rowStyle = "", column = cols });

                    // Row 1 is the "and these adults" heading, so adult rows start at 2.
                    int rowNo = 2;
                    foreach (var adult in application.Adults.Where(o => o.PeopleID == null || o.PeopleID <= 0))
                    {
                        string suffix = "";
                        if (Globals.SuffixList.Where(o => adult.SuffixID.HasValue && o.Id == adult.SuffixID.ToString()).Any())
                        {
                            suffix = Globals.SuffixList.Where(o => adult.SuffixID.HasValue && o.Id == adult.SuffixID.ToString()).FirstOrDefault().CodeDescription;
                        }
                        cols = new List<htmlColumn>() {
                                    new htmlColumn{ colNo = 1, colStyle = "width:60px", htmlString = "" },
                                    new htmlColumn {colNo = 2, colStyle = "width:100%", htmlString = "<span>" + WebUtility.HtmlEncode(adult.FirstName + " " + (string.IsNullOrEmpty(adult.MiddleName) ? "" : adult.MiddleName + " ") + adult.LastName + " " + suffix) + "</span>"}
                                  };

                        lstRows.Add(new htmlRow() { rowNo = rowNo, rowStyle = "", column = cols });

                        rowNo++;
                    }
                    return GetTableHTML(lstRows);
                }
            }
            return "";
        }
        private string SSNHTML(EFormControl ctrl)
        {
            string HTMLString = "";
            string LastFourSSN = "";
            if (application.LastFourSSN.HasValue)
            {
                // The "0000" format keeps leading zeros; for example 42 becomes "0042". With no
                // value the box starts empty.
                LastFourSSN = application.LastFourSSN.Value.ToString("0000");
            }
            HTMLString = HTMLString + GetInputBoxHTML(ctrl, "Last Four Digits ", LastFourSSN);
            // The "No SSN" checkbox always follows the input and is checked from
            // application.NoSSN.
            HTMLString = HTMLString + GetCheckBoxHTML(10, "No SSN", application.NoSSN, false);
            return HTMLString;
        }
    }
}
