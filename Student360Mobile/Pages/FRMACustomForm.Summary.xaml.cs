/*
 * Renders the application's review page twice in one pass: each section is added to ParentStack as
 * Xamarin.Forms labels, and matching HTML is appended to the HTMLSummary field, which SummaryHTML
 * later returns. Students come first, with foster, program and income bullets. After them comes
 * either the household's assistance case numbers or, when no household program is selected, the
 * other children, the adults and the annual household income. Whichever branch runs writes the
 * certification sentence, with a generic sentence as the fallback. A certification checkbox closes
 * the section, so Summary has to run before SummaryHTML is read.
 */
using Acr.UserDialogs;
using Newtonsoft.Json;
using Student360Mobile.Models;
using System;
using System.Linq;
using System.Net;
using Xamarin.Forms;

namespace Student360Mobile.Pages
{
    public partial class FRMACustomForm : ContentPage
    {
        /// <summary>
        /// ctrl.Id is stamped as ClassId on each label, on the checkbox and on the grid made here,
        /// so every view this control adds to ParentStack carries the control's id.
        /// </summary>
        private void Summary(EFormControl ctrl, int StackNo, StackLayout ParentStack)
        {
            // boolTemp is set to true below and not changed again in this method, so the student
            // program bullets depend only on whether the student's Programs list has entries.
            bool boolTemp;
            string strTemp;
            // Resetting the field means each call rebuilds the HTML from scratch, so SummaryHTML
            // reflects only the latest render rather than an accumulation of earlier ones.
            HTMLSummary = "";
            // This grid is filled at the end: the agreement checkbox goes in column 0 and the
            // certification text in column 1. It is added to ParentStack last, so it sits below
            // every summary row.
            Grid obj = GetBlankGrid(60, GridLength.Star);
            obj.ClassId = "" + ctrl.Id;
            // The left margin comes from ctrl.Indent, with 0 used when Indent is null.
            obj.Margin = new Thickness(ctrl.Indent ?? 0, PaddingTopDefault, 0, 0);
            string certifyText = "";
            CheckBox cBoxIAgree = new CheckBox();

            // The on-screen label and the HTML line after it describe the same item, and this
            // pairing is kept throughout, so both outputs list the sections in the same order.
            ParentStack.Children.Add(new Label() { ClassId = "" + ctrl.Id, Text = "Students Attending " + Globals.CurrentHost.name, VerticalTextAlignment = TextAlignment.Center, TextColor = Color.Blue, TextType = TextType.Html, HorizontalOptions = LayoutOptions.StartAndExpand, Style = (Style)Application.Current.Resources["minorLabelHTML"], Padding = new Thickness(0, 0, 0, 0) });
            HTMLSummary += GetLabelHTML("Students Attending " + Globals.CurrentHost.name, false, 0, 14, "blue");
            boolTemp = true;
            HTMLSummary += GetVerticalHTMLSpace(1);
            string suffixText;
            // Only children flagged IsStudent appear here; the other children are listed later,
            // and only when the income branch runs.
            foreach (FreeReducedMealAppChild student in application.Children.Where(o => o.IsStudent))
            {
                suffixText = "";
                // A suffix matches when the lookup entry's string Id equals SuffixID.ToString();
                // for example, SuffixID 3 matches Id "3". A null SuffixID never matches, so the
                // suffix stays empty.
                if (Globals.SuffixList.Where(o => (student.SuffixID.HasValue && o.Id == student.SuffixID.ToString())).Any())
                {
                    suffixText = Globals.SuffixList.Where(o => (student.SuffixID.HasValue && o.Id == student.SuffixID.ToString())).FirstOrDefault().CodeDescription;
                }

                // The name is HTML-encoded because the label renders as HTML; the suffix is
                // appended after encoding. For example, "Ann", no middle name and "Lee" give "Ann
                // Lee " plus the suffix, and a middle name "B" gives "Ann B Lee ".
                string studentName = WebUtility.HtmlEncode(student.FirstName + " " + (string.IsNullOrEmpty(student.MiddleName) ? "" : student.MiddleName + " ") + student.LastName) + " " + suffixText;
                ParentStack.Children.Add(new Label() { ClassId = "" + ctrl.Id, Text = studentName, VerticalTextAlignment = TextAlignment.Center, TextType = TextType.Html, HorizontalOptions = LayoutOptions.StartAndExpand, Style = (Style)Application.Current.Resources["minorLabelHTML"], Padding = new Thickness(10, 10, 0, 0) });
                HTMLSummary += GetLabelHTML(studentName, false, 10, 14, "black");

                if (student.IsFosterChild)
                {
                    ParentStack.Children.Add(new Label() { ClassId = "" + ctrl.Id, Text = "&#x2022; Foster child", VerticalTextAlignment = TextAlignment.Center, TextType = TextType.Html, HorizontalOptions = LayoutOptions.StartAndExpand, Style = (Style)Application.Current.Resources["minorLabelHTML"], Padding = new Thickness(15, 0, 0, 0), Margin = new Thickness(0, 0, 0, 0) });
                    HTMLSummary += GetBulletTextHTML("Foster child", false, 15, 14, "black");
                }
                // Only programs with Selected true are listed. Each selected ProgramID is expected
                // to exist in frmaProgram, because the match is dereferenced directly for its
                // ShortName.
                if (boolTemp && student.Programs != null && student.Programs.Any())
                {
                    foreach (FreeReducedMealAppChildProgram prog in student.Programs.Where(o => o.Selected == true))
                    {
                        ParentStack.Children.Add(new Label() { ClassId = "" + ctrl.Id, Text = "&#x2022; " + frmaProgram.Where(o => o.ID == prog.ProgramID).FirstOrDefault().ShortName, VerticalTextAlignment = TextAlignment.Center, TextType = TextType.Html, HorizontalOptions = LayoutOptions.StartAndExpand, Style = (Style)Application.Current.Resources["minorLabelHTML"], Padding = new Thickness(15, 0, 0, 0), Margin = new Thickness(0, 0, 0, 0) });
                        HTMLSummary += GetBulletTextHTML(frmaProgram.Where(o => o.ID == prog.ProgramID).FirstOrDefault().ShortName, false, 15, 14, "black");
                    }
                }

                // Income bullets are shown only when FrmaAllStudentsInProgram() is false;
                // student.Income is enumerated without a null check, so it must be non-null on
                // this path.
                if (FrmaAllStudentsInProgram() == false)
                {
                    foreach (var incomeLine in student.Income)
                    {
                        // Each income line of the student becomes one bullet, indented 20px, below
                        // the program bullets that are indented 15px.
                        string strAmt = FormatChildAmountToDisplay(incomeLine);

                        ParentStack.Children.Add(new Label() { ClassId = "" + ctrl.Id, Text = "&#x2022; " + strAmt, VerticalTextAlignment = TextAlignment.Center, TextType = TextType.Html, HorizontalOptions = LayoutOptions.StartAndExpand, Style = (Style)Application.Current.Resources["minorLabelHTML"], Padding = new Thickness(20, 0, 0, 0), Margin = new Thickness(0, 0, 0, 0) });

                        HTMLSummary += GetBulletTextHTML(strAmt, false, 20, 14, "black");                                           
                    }
                }
            }
            // Only household programs that are selected and have a non-empty CaseNumber are
            // listed, and the same filter drives the header, the loop and the count checks below.
            if (application.Programs != null)
            {
                if (application.Programs.Any(o => o.Selected == true && !string.IsNullOrEmpty(o.CaseNumber)))
                {
                    strTemp = "";
                    ParentStack.Children.Add(new Label() { ClassId = "" + ctrl.Id, Text = "Assistance Program Case Numbers ", VerticalTextAlignment = TextAlignment.Center, TextColor = Color.Blue, TextType = TextType.Html, HorizontalOptions = LayoutOptions.StartAndExpand, Style = (Style)Application.Current.Resources["minorLabelHTML"], Padding = new Thickness(0, 10, 0, 0) });
                    HTMLSummary += GetVerticalHTMLSpace(10);
                    HTMLSummary += GetLabelHTML("Assistance Program Case Numbers ", false, 0, 14, "blue");
                    int programCounter = 1;
                    foreach (FreeReducedMealAppHouseholdProgram program in application.Programs.Where(o => o.Selected == true && !string.IsNullOrEmpty(o.CaseNumber)))
                    {
                        ParentStack.Children.Add(new Label() { ClassId = "" + ctrl.Id, Text = frmaProgram.Where(o => o.ID == program.ProgramID).FirstOrDefault().Name + " - #" + WebUtility.HtmlEncode(program.CaseNumber), VerticalTextAlignment = TextAlignment.Center, TextType = TextType.Html, HorizontalOptions = LayoutOptions.StartAndExpand, Style = (Style)Application.Current.Resources["minorLabelHTML"], Padding = new Thickness(10, 0, 0, 0) });
                        HTMLSummary += GetLabelHTML(frmaProgram.Where(o => o.ID == program.ProgramID).FirstOrDefault().Name + "- #" + WebUtility.HtmlEncode(program.CaseNumber), false, 10, 14, "black");

                        // This joins the short names into a phrase based on the filtered count.
                        // With one program the result is "A"; with two it is "A" then " and B",
                        // giving "A and B"; with three it is "A", ", B" and ", and C", giving "A,
                        // B, and C". With four or more, only the first short name is added.
                        if (application.Programs.Where(o => o.Selected == true && !string.IsNullOrEmpty(o.CaseNumber)).Count() == 1 || (application.Programs.Where(o => o.Selected == true && !string.IsNullOrEmpty(o.CaseNumber)).Count() > 1 && programCounter == 1))
                            strTemp += frmaProgram.Where(o => o.ID == program.ProgramID).FirstOrDefault().ShortName;
                        else if (application.Programs.Where(o => o.Selected == true && !string.IsNullOrEmpty(o.CaseNumber)).Count() == 2)
                            strTemp += " and " + frmaProgram.Where(o => o.ID == program.ProgramID).FirstOrDefault().ShortName;
                        else if (application.Programs.Where(o => o.Selected == true && !string.IsNullOrEmpty(o.CaseNumber)).Count() == 3)
                        {
                            if (programCounter == 2)
                                strTemp += ", " + frmaProgram.Where(o => o.ID == program.ProgramID).FirstOrDefault().ShortName;
                            else
                                strTemp += ", and " + frmaProgram.Where(o => o.ID == program.ProgramID).FirstOrDefault().ShortName;
                        }

                        // programCounter is the 1-based position of the current program within the
                        // filtered list, and the joining branches above rely on that position.
                        programCounter++;
                    }
                    // This sentence and the household-size sentence are never both written,
                    // because the branch below requires that no household program is selected,
                    // while reaching here requires one.
                    certifyText += "I certify* that my household participates in ";
                    certifyText += "<span style='color:blue'>" + strTemp + "</span>";
                }
            }
            // The income branch runs only when no household program is selected and
            // FrmaAllStudentsInProgram() is false. application.Programs is used here without the
            // null check applied above, so it must be non-null.
            if (!application.Programs.Any(o => o.Selected == true) && FrmaAllStudentsInProgram() == false)
            {
                // The header appears only when frmaChildFilter(false, null) returns at least one
                // child, and the same call is repeated to drive the loop.
                if (frmaChildFilter(false, null).Count > 0)
                {
                    ParentStack.Children.Add(new Label() { ClassId = "" + ctrl.Id, Text = "Other Children", VerticalTextAlignment = TextAlignment.Center, TextType = TextType.Html, HorizontalOptions = LayoutOptions.StartAndExpand, TextColor = Color.Blue, Style = (Style)Application.Current.Resources["minorLabelHTML"], Padding = new Thickness(10, 10, 0, 0) });
                    HTMLSummary += GetVerticalHTMLSpace(10);
                    HTMLSummary += GetLabelHTML("Other Children", false, 10, 14, "blue");

                    //Loop on other children who are not students (eg, not in program)
                    foreach (FreeReducedMealAppChild stud in frmaChildFilter(false, null))
                    {

                        //This prints the other children's name and income.
                        suffixText = "";
                        if (Globals.SuffixList.Where(o => (stud.SuffixID.HasValue && o.Id == stud.SuffixID.ToString())).Any())
                        {
                            suffixText = Globals.SuffixList.Where(o => (stud.SuffixID.HasValue && o.Id == stud.SuffixID.ToString())).FirstOrDefault().CodeDescription;
                        }
                        // The middle name carries its own leading space, so the result has the
                        // same "First Middle Last" shape as the student names, followed by a space
                        // and the suffix.
                        string studName = WebUtility.HtmlEncode(stud.FirstName + (string.IsNullOrEmpty(stud.MiddleName) ? "" : " " + stud.MiddleName) + " " + stud.LastName) + " " + suffixText;
                        ParentStack.Children.Add(new Label() { ClassId = "" + ctrl.Id, Text = studName, VerticalTextAlignment = TextAlignment.Center, TextType = TextType.Html, HorizontalOptions = LayoutOptions.StartAndExpand, Style = (Style)Application.Current.Resources["minorLabelHTML"], Padding = new Thickness(15, 10, 0, 0) });

                        HTMLSummary += GetVerticalHTMLSpace(10);
                        HTMLSummary += GetLabelHTML(studName, false, 15, 14, "black");


                        // The outer condition already requires that no household program is
                        // selected, so this block runs for every child listed in this section.
                        if (application.Programs.Where(o => o.Selected == true).Count() == 0)
                        {
                            if (stud.IsFosterChild)
                            {
                                ParentStack.Children.Add(new Label() { ClassId = "" + ctrl.Id, Text = "&#x2022; Foster child", VerticalTextAlignment = TextAlignment.Center, TextType = TextType.Html, HorizontalOptions = LayoutOptions.StartAndExpand, Style = (Style)Application.Current.Resources["minorLabelHTML"], Padding = new Thickness(20, 0, 0, 0), Margin = new Thickness(0, 0, 0, 0) });
                                HTMLSummary += GetBulletTextHTML("Foster child", false, 20, 14, "black");
                            }
                            if(stud.Programs != null && stud.Programs.Any(o => o.Selected == true))
                            {
                                foreach (FreeReducedMealAppChildProgram prog in stud.Programs.Where(o => o.Selected == true))
                                {
                                    // Unlike in the student section, the child's selected programs
                                    // are written as plain labels here rather than as bullets.
                                    ParentStack.Children.Add(new Label() { ClassId = "" + ctrl.Id, Text = frmaProgram.Where(o => o.ID == prog.ProgramID).FirstOrDefault().ShortName, VerticalTextAlignment = TextAlignment.Center, TextType = TextType.Html, HorizontalOptions = LayoutOptions.StartAndExpand, Style = (Style)Application.Current.Resources["minorLabelHTML"], Padding = new Thickness(20, 0, 0, 0), Margin = new Thickness(0, 0, 0, 0) });
                                    HTMLSummary += GetLabelHTML(frmaProgram.Where(o => o.ID == prog.ProgramID).FirstOrDefault().ShortName, false, 20, 14, "black");
                                }
                            }
                            if (FrmaAllStudentsInProgram() == false)
                            {
                                foreach (var incomeLine in stud.Income)
                                {
                                    string strAmt = FormatChildAmountToDisplay(incomeLine);
                                    ParentStack.Children.Add(new Label() { ClassId = "" + ctrl.Id, Text = "&#x2022; " + strAmt, VerticalTextAlignment = TextAlignment.Center, TextType = TextType.Html, HorizontalOptions = LayoutOptions.StartAndExpand, Style = (Style)Application.Current.Resources["minorLabelHTML"], Padding = new Thickness(20, 0, 0, 0), Margin = new Thickness(0, 0, 0, 0) });
                                    HTMLSummary += GetBulletTextHTML(strAmt, false, 20, 14, "black");
                                }
                            }
                        }
                    }
                }

                //This is the adults questions which prints the adults name.
                ParentStack.Children.Add(new Label() { ClassId = "" + ctrl.Id, Text = "Adults", VerticalTextAlignment = TextAlignment.Center, TextType = TextType.Html, HorizontalOptions = LayoutOptions.StartAndExpand, TextColor = Color.Blue, Style = (Style)Application.Current.Resources["minorLabelHTML"], Padding = new Thickness(10, 10, 0, 0) });
                HTMLSummary += GetVerticalHTMLSpace(10);
                HTMLSummary += GetLabelHTML("Adults", false, 10, 14, "blue");
                // Every adult in application.Adults is listed by name, whether or not that adult
                // has income.
                foreach (FreeReducedMealAppAdult adult in application.Adults)
                {
                    string adultsSuffixText;
                    adultsSuffixText = "";
                    if (Globals.SuffixList.Where(o => (adult.SuffixID.HasValue && o.Id == adult.SuffixID.ToString())).Any())
                    {
                        adultsSuffixText = Globals.SuffixList.Where(o => (adult.SuffixID.HasValue && o.Id == adult.SuffixID.ToString())).FirstOrDefault().CodeDescription;
                    }

                        string adultName = WebUtility.HtmlEncode(adult.FirstName + (string.IsNullOrEmpty(adult.MiddleName) ? "" : " " + adult.MiddleName) + " " + adult.LastName) + " " + adultsSuffixText;
                        ParentStack.Children.Add(new Label() { ClassId = "" + ctrl.Id, Text = adultName, VerticalTextAlignment = TextAlignment.Center, TextType = TextType.Html, HorizontalOptions = LayoutOptions.StartAndExpand, Style = (Style)Application.Current.Resources["minorLabelHTML"], Padding = new Thickness(15, 10, 0, 0) });
                        HTMLSummary += GetVerticalHTMLSpace(10);
                        HTMLSummary += GetLabelHTML(adultName, false, 15, 14, "black");

                        // Adult income is checked for null and for emptiness before the bullets
                        // are written, so an adult without income gets only a name row.
                        if (adult.Income != null && adult.Income.Any())
                        {
                            foreach (var incomeLine in adult.Income)
                            {
                                string strAmt = FormatAadultmountToDisplay(incomeLine);
                                ParentStack.Children.Add(new Label() { ClassId = "" + ctrl.Id, Text = "&#x2022; " + strAmt, VerticalTextAlignment = TextAlignment.Center, TextType = TextType.Html, HorizontalOptions = LayoutOptions.StartAndExpand, Style = (Style)Application.Current.Resources["minorLabelHTML"], Padding = new Thickness(20, 0, 0, 0), Margin = new Thickness(0, 0, 0, 0) });
                                HTMLSummary += GetBulletTextHTML(strAmt, false, 20, 14, "black");
                            }
                        }
                }

                //This part is the income label
                ParentStack.Children.Add(new Label() { ClassId = "" + ctrl.Id, Text = "Total Household Income", VerticalTextAlignment = TextAlignment.Center, TextType = TextType.Html, HorizontalOptions = LayoutOptions.StartAndExpand, TextColor = Color.Blue, Style = (Style)Application.Current.Resources["minorLabelHTML"], Padding = new Thickness(10, 10, 0, 0) });
                HTMLSummary += GetVerticalHTMLSpace(10);
                HTMLSummary += GetLabelHTML("Total Household Income", false, 10, 14, "blue");
                // The same formatted total is used for the label, for the HTML and for the
                // certification sentence, so all three show the same figure.
                string strTotHHInc = FrmaAnnualHouseholdIncome();
                ParentStack.Children.Add(new Label() { ClassId = "" + ctrl.Id, Text = strTotHHInc + " per year", VerticalTextAlignment = TextAlignment.Center, TextType = TextType.Html, HorizontalOptions = LayoutOptions.StartAndExpand, Style = (Style)Application.Current.Resources["minorLabelHTML"], Padding = new Thickness(20, 0, 0, 0), FontFamily = Utilities.BoldFont() });
                HTMLSummary += GetLabelHTML(strTotHHInc + " per year", true, 20, 14, "black");
                certifyText += "I certify* that ";
                // The household size counts all children, students and non-students alike, plus
                // all adults; for example, 2 children and 1 adult give "3 PEOPLE".
                certifyText += "<span style='color:blue'>" + (application.Children.Count + application.Adults.Count).ToString() + " PEOPLE </span>";
                certifyText += "are in my household and that our household income is about ";
                certifyText += "<span style='color:blue'>" + strTotHHInc + " PER YEAR.</span>";
            }
            // The generic sentence is used when neither branch wrote text. That happens when
            // programs are selected but none has a case number, or when no program is selected and
            // FrmaAllStudentsInProgram() is true.
            if (string.IsNullOrEmpty(certifyText))
                certifyText = "I certify* that the information provided on this page is correct to the best of my knowledge.";

            // The checkbox is editable only when ReadMode is false.
            cBoxIAgree = new CheckBox() { ClassId = "" + ctrl.Id, VerticalOptions = LayoutOptions.Center, IsEnabled = (ReadMode == false), Margin = new Thickness(5, 0, 0, 0) };
            obj.Children.Add(cBoxIAgree, 0, 0);
            // The initial checked state is set before the CheckedChanged handler is attached
            // below, so restoring a saved certification does not call CertifiedBoxClicked.
            cBoxIAgree.IsChecked = !string.IsNullOrEmpty(application.CertifiedByName);
            var PAStack = new StackLayout { Orientation = StackOrientation.Horizontal, Margin = 0, Spacing = 0 };

            PAStack.Children.Add(new Label() { ClassId = "" + ctrl.Id, Text = "<strong>" + certifyText + "</strong>", TextType = TextType.Html, VerticalTextAlignment = TextAlignment.Center, LineBreakMode = LineBreakMode.WordWrap, Style = (Style)Application.Current.Resources["minorLabelHTML"], Padding = new Thickness(0, 0, 0, 0) });
            // The HTML copy always renders the box as checked and the text as bold, whatever the
            // on-screen state is.
            HTMLSummary += GetCheckBoxHTML(5, "<strong>" + certifyText + "</strong>", true, true);
            obj.Children.Add(PAStack, 1, 0);
            // Each toggle passes the checkbox's current state to CertifiedBoxClicked.
            cBoxIAgree.CheckedChanged += (sender, e) => CertifiedBoxClicked(cBoxIAgree.IsChecked);
            ParentStack.Children.Add(obj);
        }
    }
}
