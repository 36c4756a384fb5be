/*
 * Builds the HTML strings for the printable form: the information-sharing waiver table, a sentence
 * naming the students' selected programs, yes/no income-type and deployment questions for
 * currentAdult, income subtype questions with amount rows, and the stored summary. Tables are
 * assembled as lists of htmlRow/htmlColumn and rendered by GetTableHTML, which orders the rows and
 * columns by number. The radio group name comes from the RadioButtonGroupNumber field and the
 * checkbox ids from the commonControlId field; both are shared counters that only increase as HTML
 * is generated. The adult question builders read currentAdult, so it must be set before they are
 * called, and SummaryHTML returns what Summary last wrote.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using Student360Mobile.Models;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Student360Mobile.Pages
{
    public partial class FRMACustomForm : ContentPage
    {
        #region Private Methods

        /// <summary>
        /// For each waiver lookup, in Id order, this adds a title row, three radio rows and one
        /// checkbox row per student, all into a single table; when there are no lookups it returns
        /// an empty string.
        /// </summary>
        private string SharingInformationGridHTML(EFormControl ctrl)
        {
            string returnHTML = "";
            if (confidentiallyWaiverLookups != null && confidentiallyWaiverLookups.Any())
            {
                returnHTML += GetLabelHTML("To save you time and effort, the information you gave on this application may be shared with other programs for which your child(ren) may qualify.  For the following programs,\n we must have your permission to share your information.Your answers here will not change whether your children get free or reduced-price meals.");
                returnHTML += System.Environment.NewLine + GetLabelHTML("Do you want school officials to share information from this Free/Reduced Meal Application with the following programs?");
                var rows2 = new List<htmlRow>();
                var columns2 = new List<htmlColumn>();

                var rowCtr = 0;
                foreach (var waiver in confidentiallyWaiverLookups.OrderBy(o => o.Id))
                {
                    columns2 = new List<htmlColumn>();
                    columns2.Add(new htmlColumn { colNo = 1, colStyle = "", htmlString = GetLabelHTML(waiver.CodeDescription), colSpan = 2 });
                    rows2.Add(new htmlRow { column = columns2, rowNo = rowCtr, rowStyle = "" });
                    rowCtr++;
                    //Loop for radio buttons     
                    var selectedValue = 0;

                    // The stored choice is matched case-insensitively: "none" maps to 1 (No),
                    // "all" to 2 (Yes) and "selected" to 3 (only these students). With no record,
                    // or any other value, the choice stays 0 and all three radios are left
                    // unchecked.
                    if(application.InfoSharing != null && application.InfoSharing.Any(o => o.WaiverProgramID.ToString() == waiver.Id && o.ShareWith != null))
                    {
                        var student = application.InfoSharing.Where(o => o.WaiverProgramID.ToString() == waiver.Id).FirstOrDefault();
                        if (student.ShareWith.ToLower() == "none")
                            selectedValue = 1;
                        else if(student.ShareWith.ToLower() == "all")
                            selectedValue = 2;
                        else if(student.ShareWith.ToLower() == "selected")
                            selectedValue = 3;
                    }
                    //add first option to radio button
                    columns2 = new List<htmlColumn>();
                    // All three options use the current RadioButtonGroupNumber as their name, so
                    // they form one exclusive group; the counter moves on after the third option.
                    columns2.Add(new htmlColumn { colNo = 1, colStyle = "", htmlString = GetRadioButtonHTML(5, "No", selectedValue == 1,RadioButtonGroupNumber.ToString()), colSpan = 2 });
                    rows2.Add(new htmlRow { column = columns2, rowNo = rowCtr, rowStyle = "" });
                    rowCtr++;
                    //add second option to radio button
                    columns2 = new List<htmlColumn>();
                    columns2.Add(new htmlColumn { colNo = 1, colStyle = "", htmlString = GetRadioButtonHTML(5, "Yes", selectedValue == 2, RadioButtonGroupNumber.ToString()), colSpan = 2 });
                    rows2.Add(new htmlRow { column = columns2, rowNo = rowCtr, rowStyle = "" });
                    rowCtr++;
                    //add third option to radio button
                    columns2 = new List<htmlColumn>();
                    columns2.Add(new htmlColumn { colNo = 1, colStyle = "", htmlString = GetRadioButtonHTML(5, "Yes, but only for these students", selectedValue == 3,RadioButtonGroupNumber.ToString()), colSpan = 2 });
                    rows2.Add(new htmlRow { column = columns2, rowNo = rowCtr, rowStyle = "" });
                    rowCtr++;

                    RadioButtonGroupNumber++;//increment so that the next set of radio buttons has a new name
                    //end of radio button
                    //loop for students
                    foreach (var student in application.Children.Where(o=>o.IsStudent))
                    {
                        var studentName = WebUtility.HtmlEncode(student.FirstName + " " + (string.IsNullOrEmpty(student.MiddleName) ? "" : student.MiddleName + " ") + student.LastName);
                        var isSelected = false;
                        // A student's box is ticked only in "selected" mode, and only when the
                        // waiver's StudentIds contains the student's StudentID, falling back to ID
                        // when StudentID is null.
                        if(selectedValue == 3) {
                            if(application.InfoSharing.Any(o => o.WaiverProgramID.ToString() == waiver.Id))
                            {
                                var li = application.InfoSharing.Where(o => o.WaiverProgramID.ToString() == waiver.Id).FirstOrDefault().StudentIds;
                                isSelected = li.Contains(student.StudentID ?? student.ID);
                            }
                        }
                        columns2 = new List<htmlColumn>();
                        // Student rows are indented 25px, past the 5px radios, and are not bold.
                        columns2.Add(new htmlColumn { colNo = 1, colStyle = "", htmlString = GetCheckBoxHTML(25, studentName,isSelected,false), colSpan = 2 });
                        rows2.Add(new htmlRow { column = columns2, rowNo = rowCtr, rowStyle = "" });
                        rowCtr++;
                    }
                    //End of loop for student
                }
                // Rows from every waiver go into one table, numbered by rowCtr in the order they
                // were added.
                returnHTML += GetTableHTML(rows2);
            }
            return returnHTML;
        }

        /// <summary>
        /// Selected child programs with IDs 4, 5 and 6 each add one phrase, and progTypeCounter,
        /// the number of those IDs present, decides which separators join them.
        /// </summary>
        private string programSummaryHTML(EFormControl ctrl)
        {
            var isAllStu = false;
            var isFosterChild = false;
            var isMEP = false;
            var progTypeCounter = 0;

            // The sentence says "all" when every student has a selected program; with no students
            // at all, both counts are 0 and "all" is still chosen.
            var totalStudent = application.Children.Where(o => o.IsStudent).Count();
            var totalProgStudent = application.Children.Where(o => o.IsStudent && o.Programs != null && o.Programs.Any(p=>p.Selected)).Count();
            if (totalStudent == totalProgStudent)
            {
                isAllStu = true;
            }

            // These flags look across every child, not only students, for any selected program
            // with the given ID.
            isFosterChild = application.Children.Any(c => c.Programs != null && c.Programs.Any(p => p.Selected && p.ProgramID == 4));
            isMEP = application.Children.Any(c => c.Programs != null && c.Programs.Any(p => p.Selected && p.ProgramID == 5));
            var isHomeListed = application.Children.Any(c => c.Programs != null && c.Programs.Any(p => p.Selected && p.ProgramID == 6));

            if (isFosterChild)
            {
                progTypeCounter++;
            }
            if (isMEP)
            {
                progTypeCounter++;
            }
            if (isHomeListed)
            {
                progTypeCounter++;
            }
            var returnValue = "<span>";
            if (isAllStu)
            {
                returnValue += "You have indicated that all your students ";
            }
            else
            {
                returnValue += "You have indicated that some of your students  ";
            }

            if (isFosterChild)
            {
                returnValue += "receive assistance under the <strong>McKinney-Vento Homeless Assistance Act</strong> ";
            }
            // Worked separators: with all three IDs the output is "phrase4 , phrase5, or phrase6";
            // with IDs 4 and 5 it is "phrase4 or phrase5"; with IDs 4 and 6 the " or " added here
            // is the only joiner.
            if (progTypeCounter == 3)
            {
                returnValue += ", ";
            }
            if (isFosterChild && progTypeCounter == 2)
            {
                returnValue += " or ";
            }

            if (isMEP)
            {
                returnValue += "participate in the <strong>Migrant Education Program (MEP)</strong>";
                if (progTypeCounter == 3)
                {
                    returnValue += ", ";
                }
            }
            // This branch joins 5 and 6 when 4 is absent, giving "phrase5&nbsp; or phrase6", and
            // adds the final "or " when all three are present. With none of the IDs selected, the
            // sentence ends with no program phrase.
            if ((!isFosterChild || progTypeCounter == 3) && isHomeListed && progTypeCounter > 1)
            {
                if (progTypeCounter == 2)
                {
                    returnValue += "&nbsp; ";
                }
                returnValue += "or ";
            }
            if (isHomeListed)
            {
                returnValue += "participate in a program under the <strong>Runaway and Homeless Youth Act</strong>";
            }

            returnValue += "</span>";
            return returnValue;
        }

        /// <summary>
        /// Writes one yes/no question per adult income type, with "&lt;&lt;Adult Name&gt;&gt;"
        /// replaced by currentAdult's encoded name; Yes is lit when that adult's IncomeTypeIds
        /// contains the question's ID.
        /// </summary>
        private string AdultIncomeTypeQuestionsHTML(EFormControl ctrl)
        {
            var returnValue = "";

            if (adultIncomeType != null && adultIncomeType.Any())
            {
                foreach (var question in adultIncomeType)
                {
                    var isSelected = application.Adults.Any(o => o.ID == currentAdult.ID && o.IncomeTypeIds != null && o.IncomeTypeIds.Contains(question.ID));
                    var questionText = question.Question.Replace("<<Adult Name>>", WebUtility.HtmlEncode(currentAdult.FirstName + " " + (string.IsNullOrEmpty(currentAdult.MiddleName) ? "" : currentAdult.MiddleName + " ") + currentAdult.LastName));
                    returnValue += GetQuestionAndYesNoButtons(questionText, false, isSelected);
                    //End of income types
                }
            }
            return returnValue;
        }

        private string IsDeployedHTML(EFormControl ctrl)
        {
            var returnValue = "";
            // currentAdult.ID must match an adult in application.Adults, because the match is
            // dereferenced directly.
            var isDeployed = application.Adults.Where(o => o.ID == currentAdult.ID).FirstOrDefault().IsDeployed;

            returnValue = GetQuestionAndYesNoButtons("Is " + WebUtility.HtmlEncode(currentAdult.FirstName + " " + (string.IsNullOrEmpty(currentAdult.MiddleName) ? "" : currentAdult.MiddleName + " ") + currentAdult.LastName) + " currently deployed?", true, isDeployed);
            return returnValue;
        }

        private string AdultIncomeSubTypeQuestionsHTML(EFormControl ctrl, int incomeType)
        {
            var returnValue = "";
            // The filter takes the subtypes belonging to incomeType and, when incomeType is 1,
            // also subtype ID 1; for example, incomeType 1 yields the subtypes whose
            // AdultIncomeTypeID is 1 together with the subtype whose ID is 1.
            if (adultIncomeSubTypes != null && adultIncomeSubTypes.Any(o => o.AdultIncomeTypeID == incomeType|| (incomeType == 1 && o.ID == 1)))
            {
                foreach (var question in adultIncomeSubTypes.Where(p => p.AdultIncomeTypeID == incomeType || (incomeType == 1 && p.ID == 1)))
                {
                    var questionText = question.Name.Replace("<<Adult Name>>", WebUtility.HtmlEncode(currentAdult.FirstName + " " + (string.IsNullOrEmpty(currentAdult.MiddleName) ? "" : currentAdult.MiddleName + " ") + currentAdult.LastName));
                    if(incomeType == 1 && question.ID == 1)//this question related to military pay
                    {                        
                        // The extra wording is added only when the matching adult is marked as
                        // deployed.
                        if(application.Adults.Where(o=>o.ID == currentAdult.ID).FirstOrDefault().IsDeployed)
                        {
                            questionText += " (made available to the household)";
                        }
                    }
                    var isSelected = false;
                    if (application.Adults.Any(o => o.ID == currentAdult.ID && o.IncomeSubTypeIds != null && o.IncomeSubTypeIds.Contains(question.ID)))
                    {
                        isSelected = true;
                    }
                    //Question text before expand
                    returnValue += GetQuestionAndYesNoButtons(questionText, false, isSelected);
                    //Income amount and freaquency

                    var rows = new List<htmlRow>();

                    // Each income record of this subtype appends rows to the same list, which
                    // becomes one table after the question. A null Hours becomes "", and the
                    // adult's Income list must be non-null.
                    foreach (var income in application.Adults.Where(o => o.ID == currentAdult.ID).FirstOrDefault().Income.Where(o => o.AdultIncomeSubTypeID == question.ID))
                    {
                        rows = GetIncomeRow(rows, income.Amount.ToString(), income.Frequency, income.Hours == null ? "" : income.Hours.ToString(), income.Per);
                    }
                    if (rows.Any())
                    {
                        returnValue += GetTableHTML(rows);
                    }
                }
            }

            return returnValue;
        }

        /// <summary>
        /// Returns the field that Summary fills, so the result is empty or out of date until
        /// Summary has run for the current data.
        /// </summary>
        private string SummaryHTML(EFormControl ctrl)
        {
            return HTMLSummary;
        }
        /// <summary>
        /// Appends to the list it is given and returns that same list. Each rowNo is row.Count()+1,
        /// taken after the earlier adds; starting from an empty list, the rows are numbered 1 and
        /// 2, plus 3 and 4 when the frequency is hourly.
        /// </summary>
        private List<htmlRow> GetIncomeRow(List<htmlRow> row,string Amount,string Frequency,string Hours ="", string Per = "", string AmuountLabelText = "Amount *", string FrequencyLabelText = "Frequency *", string HoursLabel = "Hours *",string PerLabel = "Per *")
        {
            // Null and empty values are normalized to "" before they are encoded into the input
            // values.
            if(string.IsNullOrEmpty(Hours))
                Hours = "";
            if(string.IsNullOrEmpty(Per))
                Per = "";
            var columns = new List<htmlColumn>();
            //add amount and frequency label
            columns.Add(new htmlColumn { colNo = 1, colStyle = "width:300px", htmlString = GetLabelHTML(AmuountLabelText,false,0,10,"black") });
            columns.Add(new htmlColumn { colNo = 2, colStyle = "width:300px", htmlString = GetLabelHTML(FrequencyLabelText, false, 0, 10, "black") });
            row.Add(new htmlRow { column = columns, rowNo = row.Count() + 1, rowStyle = "" });
            //add amount and frequency value
            columns = new List<htmlColumn>();
            // The amount is shown with a "$ " prefix inside a read-only-looking text input, and
            // the value is HTML-encoded.
            columns.Add(new htmlColumn { colNo = 1, colStyle = "width:300px", htmlString = "<input style=\"width:200px\" type = \"text\" value=\"$ " + WebUtility.HtmlEncode(Amount) +"\" />" });
            columns.Add(new htmlColumn { colNo = 2, colStyle = "width:300px", htmlString = "<input style=\"width:200px\" type = \"text\" value=\"" + WebUtility.HtmlEncode(Frequency) + "\" />" });
            row.Add(new htmlRow { column = columns, rowNo = row.Count() + 1, rowStyle = "" });
            //add hourly label and value if selected
            if(Frequency.ToLower() == "hourly")
            {
                columns = new List<htmlColumn>();
                columns.Add(new htmlColumn { colNo = 1, colStyle = "width:300px", htmlString = GetLabelHTML(HoursLabel, false, 0, 10, "black") });
                columns.Add(new htmlColumn { colNo = 2, colStyle = "width:300px", htmlString = GetLabelHTML(PerLabel, false, 0, 10, "black") });
                row.Add(new htmlRow { column = columns, rowNo = row.Count() + 1, rowStyle = "" });
                
                columns = new List<htmlColumn>();
                columns.Add(new htmlColumn { colNo = 1, colStyle = "width:300px", htmlString = "<input style=\"width:200px\" type = \"text\" value=\"" + WebUtility.HtmlEncode(Hours) + "\" />" });
                columns.Add(new htmlColumn { colNo = 2, colStyle = "width:300px", htmlString = "<input style=\"width:200px\" type = \"text\" value=\"" + WebUtility.HtmlEncode(Per) + "\" />" });
                row.Add(new htmlRow { column = columns, rowNo = row.Count() + 1, rowStyle = "" });
            }
            return row;
        }
        /// <summary>
        /// Renders a checkbox and its label as a two-column table. Text is inserted as-is, so
        /// callers pass already-encoded names or intended markup, such as the &lt;strong&gt;
        /// wrapper from Summary.
        /// </summary>
        private string GetCheckBoxHTML(int leftPeddingPx,string Text,bool value,bool isTextBold)
        {
            // The counter value is used as the label's for, id, name and value.
            var checkboxId = getCommomControlId();
            var returnValue = "<div class=\"checkbox\">"+ System.Environment.NewLine;            
            returnValue += string.Format("  <div style=\"padding-left: {0}px;\">",leftPeddingPx) + System.Environment.NewLine;
            returnValue += "<input type = \"checkbox\"";
            if(value){
                returnValue += " checked";
            }            
            returnValue += ">" + System.Environment.NewLine;
            returnValue += "</div>" + System.Environment.NewLine;
            returnValue += "</div>" + System.Environment.NewLine;

            var bold = "";
            if(isTextBold){
                bold = " style=\"font-weight: bold; font-size: 14px;\" ";
            }            
            var text = string.Format("<label for= \"{0}\" id = \"{1}\" name = \"{2}\" {3} value = \"{4}\"> ",checkboxId,checkboxId,checkboxId,bold,checkboxId)  + Text + " </label>" + System.Environment.NewLine;

            var rows2 = new List<htmlRow>();
            var columns3 = new List<htmlColumn>();
            columns3.Add(new htmlColumn { colNo = 1, colStyle = "width:60px", htmlString = returnValue });
            columns3.Add(new htmlColumn { colNo = 2, colStyle = "width:100%", htmlString = text });
            rows2.Add(new htmlRow { column = columns3, rowNo = 1, rowStyle = "" });

            return GetTableHTML(rows2);
        }

        /// <summary>
        /// Builds the same two-column layout for a radio input whose name ties it to groupName,
        /// with the label built by GetLabelHTML.
        /// </summary>
        private string GetRadioButtonHTML(int leftPeddingPx, string Text, bool value,string groupName)
        {
            var returnValue = System.Environment.NewLine + "<div class=\"checkbox\">";            
            returnValue += string.Format("  <div style=\"padding-left: {0}px;\">",leftPeddingPx);
            returnValue += "<input type = \"radio\" name =\""+groupName+"\"";
            if(value){
                returnValue += " checked";
            }            
            returnValue += ">";            
            returnValue += "</div>";
            returnValue += "</div>" + System.Environment.NewLine;
            var text = GetLabelHTML(Text) + System.Environment.NewLine;

            var rows2 = new List<htmlRow>();
            var columns3 = new List<htmlColumn>();
            columns3.Add(new htmlColumn { colNo = 1, colStyle = "width:60px", htmlString = returnValue });
            columns3.Add(new htmlColumn { colNo = 2, colStyle = "width:100%", htmlString = text });
            rows2.Add(new htmlRow { column = columns3, rowNo = 1, rowStyle = "" });

            return GetTableHTML(rows2);
        }

        /// <summary>
        /// The value is HTML-encoded, but LabelText is inserted as raw markup.
        /// </summary>
        private string GetInputBoxHTML(EFormControl control, string LabelText, string value, int PaddingLeft = 0)
        {
            var returnValue = string.Format("<div style=\"padding-left: {0}px;\">",PaddingLeft) + System.Environment.NewLine;
            returnValue += "  <label style =\"font-size: 14px;\">" + LabelText + "</label><br>" + System.Environment.NewLine;
            returnValue += "  <input type = \"text\" value=\""+ WebUtility.HtmlEncode(value) +"\">" + System.Environment.NewLine;
            returnValue += "</div>" + System.Environment.NewLine;
            return returnValue;
        }

        /// <summary>
        /// The counter is incremented before it is returned, so successive calls give distinct,
        /// increasing numbers.
        /// </summary>
        private int getCommomControlId()
        {
            commonControlId++;
            return commonControlId;
        }

        /// <summary>
        /// Rows are sorted by rowNo and columns by colNo, so insertion order doesn't matter. The
        /// colspan attribute is written only when colSpan is greater than 1, and styles and cell
        /// HTML are inserted unescaped.
        /// </summary>
        private string GetTableHTML(List<htmlRow> rows)
        {
            var returnValue = System.Environment.NewLine + "<div>";
            returnValue += "<table>";
            
            foreach(var row in rows.OrderBy(o=>o.rowNo))
            {
                returnValue += "<tr style=\"" + row.rowStyle + "\" >";
                foreach(var column in row.column.OrderBy(o=>o.colNo))
                {
                    returnValue += "<td style=\"" + column.colStyle + "\" " + (column.colSpan > 1 ? " colspan = " + column.colSpan.ToString() : "") + " >" + System.Environment.NewLine;
                    returnValue += column.htmlString;
                    returnValue += "</td>";
                }                
                returnValue += "</tr>";
            }
            returnValue += "</table>";
            returnValue += "</div>" + System.Environment.NewLine;
            
            return returnValue;
        }

        private string GetVerticalHTMLSpace(int Padding)
        {
            // A self-closing div whose top padding creates the vertical gap.
            return string.Format("<div style='padding-top:{0}px' />", Padding);
        }

        /// <summary>
        /// Builds an inline style from the bold flag, font size, color and left padding, and wraps
        /// labelText unescaped in a label.
        /// </summary>
        private string GetLabelHTML(string labelText, bool isBold = false, int paddingleft = 0, int fontSize = 14, string fontColor = "black")
        {
            var Style = "";
            Style = "style=\"";
            if(isBold){
                Style += "font-weight: bold;";
            }
            Style += string.Format("font-size: {0};",fontSize);
            Style += "color: " + fontColor + ";";
            Style += string.Format("padding-left: {0}px;", paddingleft);
            Style += "\"";

            return "<label " + Style + ">"+ labelText + "</label>";
        }

        /// <summary>
        /// Same styling as GetLabelHTML, but the padding moves to an outer div and the label sits
        /// inside a single-item ul, so it renders as a bullet.
        /// </summary>
        private string GetBulletTextHTML(string labelText, bool isBold = false, int paddingleft = 0, int fontSize = 14, string fontColor = "black")
        {
            var Style = "";
            Style = "style=\"";
            if(isBold){
                Style += "font-weight: bold;";
            }
            Style += string.Format("font-size: {0};",fontSize);
            Style += "color: " + fontColor + ";";
            Style += "\"";
            return "<div style='padding-left:"+paddingleft+"px'><ul><li><label " + Style +">" + labelText + "</label></li></ul></div>";
        }

        /// <summary>
        /// The question is followed by two buttons, and the selected answer gets the buttonON
        /// class; for example, IsYesSelected false lights No.
        /// </summary>
        private string GetQuestionAndYesNoButtons(string questionText, bool isQuestionBold, bool IsYesSelected)
        {
            var returnValue = "<div>";
            returnValue += GetLabelHTML(questionText, isQuestionBold);
            returnValue += "</div>";

            if (IsYesSelected)
            {
                returnValue += "<button class=\"buttonON\">Yes</button><button class=\"buttonOFF\">No</button>";
            }
            else
            {
                returnValue += "<button class=\"buttonOFF\">Yes</button><button class=\"buttonON\">No</button>";
            }
            return returnValue;
        }
        #endregion
    }
}
