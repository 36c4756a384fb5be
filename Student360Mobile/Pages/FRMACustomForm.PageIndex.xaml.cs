/*
 * Picks the page to show after a forward or backward step in the meal application form, returning
 * a page's Order value rather than a list position, which is the same key changePage looks up.
 * Both methods start from the current page's Order plus or minus one and override it by current
 * page ID wherever earlier answers make pages skip. Along the way they move the shared
 * currentChild and currentAdult pointers that drive the repeated per-child income page 11 and the
 * per-adult pages 13 to 20, so the pointer and the returned page have to stay in step. The forward
 * and backward rules mirror each other, so changing one skip rule needs its counterpart changed
 * too.
 */
using System;
using System.Linq;
using Acr.UserDialogs;
using Microsoft.AppCenter.Analytics;
using Plugin.Settings;
using SQLite;
using Student360Mobile.Interfaces;
using Student360Mobile.Models;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Student360Mobile.Pages
{
    public partial class FRMACustomForm : Xamarin.Forms.ContentPage
    {
        /// <summary>
        /// Gets the next page to view.
        /// </summary>
        int getNextPageIndex()
        {
            // Order of the current page; the default result is the page right after it, so any
            // page without a case below simply advances by one.
            var nextPageIndex = allPages.Where(o => o.ID == currentPage.ID).FirstOrDefault().Order;
            int candidatePageIndex = nextPageIndex + 1;
            switch (currentPage.ID)
            {
                case 5:
                    // A selected program that frmaProgram marks as a household program jumps
                    // straight to page 22, skipping the child and income pages in between.
                    if (application.Programs.Where(o => o.Selected == true && frmaProgram.Any(x => x.IsHouseholdProgram == true && x.ID == o.ProgramID)).Any())
                    {
                        candidatePageIndex = allPages.Where(o => o.ID == 22).FirstOrDefault().Order;
                    }
                    break;
                case 6:
                    // All on an empty Children list is true, so an application with no children
                    // also jumps to page 22.
                    if (application.Children.All(o => o.IsFosterChild))
                    {
                        candidatePageIndex = allPages.Where(o => o.ID == 22).FirstOrDefault().Order;
                    }
                    break;
                case 7:
                    var appliedForFreeReducedBenefits = false;

                    // Every child must be a non-student, a foster child or have a selected
                    // program; for example two students, one with a selected program and one
                    // without, fail the test and go to page 9 instead of 8.
                    if (application.Children.All(o => (!o.IsStudent || o.IsFosterChild || o.Programs.Any(p => p.Selected))))
                    {
                        appliedForFreeReducedBenefits = true;
                    }

                    if (appliedForFreeReducedBenefits)
                    {
                        candidatePageIndex = allPages.Where(o => o.ID == 8).FirstOrDefault().Order;
                    }
                    else
                    {
                        candidatePageIndex = allPages.Where(o => o.ID == 9).FirstOrDefault().Order;
                    }
                    break;
                case 8:
                    // Exact, case-sensitive match on the stored answer; any other value, including
                    // null, returns the current page's own Order, so the form stays where it is.
                    if (application.continueOrSubmit == "Continue")
                    {
                        candidatePageIndex = allPages.Where(o => o.ID == 9).FirstOrDefault().Order;
                    }
                    else if (application.continueOrSubmit == "Submit")
                    {
                        candidatePageIndex = allPages.Where(o => o.ID == 22).FirstOrDefault().Order;
                    }
                    else
                    {
                        candidatePageIndex = nextPageIndex;
                    }
                    break;
                case 10:
                    var incomeChildren = false;
                    // Makes the first child whose HasIncome is true the currentChild, so page 11
                    // opens on that child; if no child has income, currentChild is left as it was
                    // and the form goes to page 12.
                    foreach (var child in application.Children)
                    {
                        if (child.HasIncome != null)
                        {
                            if (child.HasIncome == true && !incomeChildren)
                            {
                                currentChild = child;
                                incomeChildren = true;
                            }
                        }
                    }
                    if (incomeChildren)
                    {
                        candidatePageIndex = allPages.Where(o => o.ID == 11).FirstOrDefault().Order;
                    }
                    else
                    {
                        candidatePageIndex = allPages.Where(o => o.ID == 12).FirstOrDefault().Order;
                    }
                    break;
                case 11:
                    var moreActivelyCurrentChildrenWithIncome = false;
                    int currentChildIndex = 0;
                    // Page 11 repeats once per child with income: with no current child it starts
                    // at the first such child, otherwise it searches forward from the position
                    // after the current child.
                    if (currentChild == null)
                    {
                        currentChildIndex = application.Children.FindIndex(o => o.HasIncome == true);
                        currentChild = application.Children.Where(o => o.HasIncome == true).FirstOrDefault();
                        moreActivelyCurrentChildrenWithIncome = true;
                    }
                    else
                    {
                        currentChildIndex = application.Children.FindIndex(o => o.ID == currentChild.ID);
                        // Example: children A (income), B (none), C (income) with A current; the
                        // search from position 1 returns 2, so C becomes current and page 11 shows
                        // again; with C current the search from 3 returns -1, which is not
                        // greater, so the loop ends.
                        var newIndex = application.Children.FindIndex(currentChildIndex + 1, o => o.HasIncome == true);
                        if (newIndex > currentChildIndex)
                        {
                            currentChildIndex = newIndex;
                            currentChild = application.Children[currentChildIndex];
                            moreActivelyCurrentChildrenWithIncome = true;
                        }
                    }
                    if (moreActivelyCurrentChildrenWithIncome)
                    {
                        candidatePageIndex = allPages.Where(o => o.ID == 11).FirstOrDefault().Order;
                    }
                    else
                    {
                        // Clearing the pointer on leaving page 11 lets a later pass start again
                        // from the first child with income.
                        currentChild = null;
                        candidatePageIndex = allPages.Where(o => o.ID == 12).FirstOrDefault().Order;
                    }
                    break;
                case 12:
                    // Leaving page 12 starts the adult pages on the first adult, while the
                    // candidate stays at the next Order.
                    currentAdult = null;
                    if (application.Adults != null)
                    {
                        currentAdult = application.Adults[0];
                    }
                    break;
                case 13:
                case 14:
                case 15:
                case 16:
                case 17:
                case 18:
                case 19:
                case 20:
                    // Adult pages 13 to 20 hand off to getNextAdultIncomePageIndex, which walks
                    // the current adult's income types and then moves to the next adult.
                    candidatePageIndex = getNextAdultIncomePageIndex();
                    break;
                case 22:
                    // Page 23 is shown only when there are confidentiality waiver lookups;
                    // otherwise the form skips to page 24.
                    if (confidentiallyWaiverLookups != null && confidentiallyWaiverLookups.Any())
                    {
                        candidatePageIndex = allPages.Where(o => o.ID == 23).FirstOrDefault().Order;
                    }
                    else
                    {
                        candidatePageIndex = allPages.Where(o => o.ID == 24).FirstOrDefault().Order;
                    }
                    break;
            }
            return candidatePageIndex;
        }

        /// <summary>
        /// Gets the previous index.
        /// </summary>
        /// <returns>
        /// The previous index.
        /// </returns>
        int getPreviousPageIndex()
        {
            var previousPageIndex = allPages.Where(o => o.ID == currentPage.ID).FirstOrDefault().Order - 1;
            int candidatePageIndex = previousPageIndex;
            switch (currentPage.ID)
            {
                case 22:
                    // Undoes the forward jumps to page 22 in the same priority as pages 5, 6 and 8
                    // make them; if none applies, the previous Order is used.
                    if (application.Programs.Exists(o => o.Selected == true && frmaProgram.Any(x => x.IsHouseholdProgram == true && x.ID == o.ProgramID)))
                    {
                        candidatePageIndex = allPages.Where(o => o.ID == 5).FirstOrDefault().Order;
                    }
                    else if (application.Children.All(o => o.IsFosterChild))
                    {
                        candidatePageIndex = allPages.Where(o => o.ID == 6).FirstOrDefault().Order;
                    }
                    else if (application.Children.All(o => !o.IsStudent || o.IsFosterChild || o.Programs.Find(p => p.Selected) != null))
                    {
                        candidatePageIndex = allPages.Where(o => o.ID == 8).FirstOrDefault().Order;
                    }
                    break;
                case 21:
                    // Coming back from page 21 resumes on the last adult, and the helper picks
                    // that adult's last income page, or page 13 if the adult has no income types.
                    currentAdult = application.Adults[application.Adults.Count() - 1];
                    candidatePageIndex = getPreviousAdultIncomePageIndex();
                    break;
                case 14:
                case 15:
                case 16:
                case 17:
                case 18:
                case 19:
                case 20:
                    candidatePageIndex = getPreviousAdultIncomePageIndex();
                    break;
                case 13:
                    // On an adult's first page, going back moves to the previous adult's last
                    // income page; from the first adult it returns to page 12.
                    var adultIndex = application.Adults.FindIndex(o => o == currentAdult);
                    if (adultIndex > 0)
                    {
                        currentAdult = application.Adults[adultIndex - 1];
                        candidatePageIndex = getPreviousAdultIncomePageIndex();
                    }
                    else
                    {
                        candidatePageIndex = allPages.Where(o => o.ID == 12).FirstOrDefault().Order;
                    }
                    break;
                case 12:
                    var childIndex = 0;
                    var moreActivelyCurrentChildrenWithIncome = false;
                    // Re-entering the child income loop from behind: with no current child it
                    // enters on the last child with income; otherwise it walks the income children
                    // from the end and takes the first one positioned before the current child.
                    if (currentChild == null)
                    {
                        if (application.Children.Any(o => o.HasIncome == true))
                        {
                            childIndex = application.Children.FindLastIndex(o => o.HasIncome == true);
                            currentChild = application.Children.Where(o => o.HasIncome == true).LastOrDefault();
                            moreActivelyCurrentChildrenWithIncome = true;
                        }
                    }
                    else
                    {
                        childIndex = application.Children.FindIndex(o => o.ID == currentChild.ID);
                        foreach (var student in application.Children.Where(o => o.HasIncome == true).Reverse())
                        {
                            // Example: income children at positions 0 and 2 with position 2
                            // current; the reverse walk sees 2 (not before it), then 0, so
                            // position 0 becomes current.
                            if (childIndex > application.Children.FindIndex(o => o.ID == student.ID))
                            {
                                childIndex = application.Children.FindIndex(o => o.ID == student.ID);
                                currentChild = application.Children.Where(o => o.ID == student.ID).FirstOrDefault();
                                moreActivelyCurrentChildrenWithIncome = true;
                                break;
                            }
                        }
                    }
                    if (moreActivelyCurrentChildrenWithIncome)
                    {
                        candidatePageIndex = allPages.Where(o => o.ID == 11).FirstOrDefault().Order;
                    }
                    else
                    {
                        // When no earlier child with income is left, the pointer is cleared and
                        // the form goes back to page 10.
                        currentChild = null;
                        candidatePageIndex = allPages.Where(o => o.ID == 10).FirstOrDefault().Order;
                    }
                    break;
                case 11:
                    var moreActivelyCurrentChildrenWithIncome1 = false;
                    if (currentChild == null)
                    {
                        childIndex = application.Children.FindLastIndex(o => o.HasIncome == true);
                        currentChild = application.Children.Where(o => o.HasIncome == true).LastOrDefault();
                        moreActivelyCurrentChildrenWithIncome1 = true;
                    }
                    else
                    {
                        // Locates the current child's position, then steps back to the nearest
                        // earlier child with income, staying on page 11 if one exists.
                        childIndex = application.Children.FindIndex(o => o.StudentID == currentChild.StudentID);
                        foreach (var student in application.Children.Where(o => o.HasIncome == true).Reverse())
                        {
                            if (childIndex > application.Children.FindIndex(o => o.ID == student.ID))
                            {
                                childIndex = application.Children.FindIndex(o => o.ID == student.ID);
                                currentChild = application.Children.Where(o => o.ID == student.ID).FirstOrDefault();
                                moreActivelyCurrentChildrenWithIncome1 = true;
                                break;
                            }
                        }
                    }

                    if (moreActivelyCurrentChildrenWithIncome1)
                    {
                        candidatePageIndex = allPages.Where(o => o.ID == 11).FirstOrDefault().Order;
                    }
                    else
                    {
                        currentChild = null;
                        candidatePageIndex = allPages.Where(o => o.ID == 10).FirstOrDefault().Order;
                    }
                    break;
                case 9:
                    // Starts from page 7's test, then also counts as applied when some program in
                    // frmaProgram is selected by every student child; with no student children
                    // that All is true, so any non-empty frmaProgram sends the form back to page
                    // 8.
                    var appliedForFreeReducedBenefits = application.Children.All(o => (!o.IsStudent || o.IsFosterChild || o.Programs.Any(p => p.Selected)));

                    foreach (var prog in frmaProgram)
                    {
                        if (application.Children.Where(o => o.IsStudent).All(o => o.Programs.Any(p => p.Selected && p.ProgramID == prog.ID)))
                        {
                            appliedForFreeReducedBenefits = true;
                            break;
                        }
                    }

                    if (appliedForFreeReducedBenefits)
                    {
                        candidatePageIndex = allPages.Where(o => o.ID == 8).FirstOrDefault().Order;
                    }
                    else
                    {
                        candidatePageIndex = allPages.Where(o => o.ID == 7).FirstOrDefault().Order;
                    }
                    break;
                case 24:
                    // Mirrors page 22's forward choice: going back from 24 returns to 23 only when
                    // waiver lookups exist.
                    if (confidentiallyWaiverLookups != null && confidentiallyWaiverLookups.Any())
                    {
                        candidatePageIndex = allPages.Where(o => o.ID == 23).FirstOrDefault().Order;
                    }
                    else
                    {
                        candidatePageIndex = allPages.Where(o => o.ID == 22).FirstOrDefault().Order;
                    }
                    break;
            }

            return candidatePageIndex;
        }
    }
}
