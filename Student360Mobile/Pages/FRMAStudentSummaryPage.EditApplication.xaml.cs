/*
 * Opens a saved free/reduced meal application for editing, or refuses with a warning when the
 * household has changed since it was saved. EditApplication loads the application and its lookups,
 * stores the application in the page field applicationNew, and compares the household's parents
 * with the application's adults. GetFamilyStudent must run after applicationNew is set: it
 * compares students, fills the page field unenrolledChildren and marks each child's enrollment.
 * The custom form is pushed modally only when both checks pass, after CheckApplicationSaveEvent
 * has subscribed for the form's save message.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Student360Mobile.Models;
using System.Threading.Tasks;
using Acr.UserDialogs;
namespace Student360Mobile.Pages
{
    public partial class FRMAStudentSummaryPage : ContentPage
    {
        private async Task<bool> EditApplication(FreeReducedMealApp app)
        {
            UserDialogs.Instance.ShowLoading();

            // All five requests start before any await, so they run concurrently; each is then
            // awaited separately, so results are read in this fixed order whatever order they
            // finish in.
            var GroupTask = Globals.SisService.GetFrmaPageGroups();
            var GroupPagesTask = Globals.SisService.GetFrmaPages(Globals.SelectedYear.Id);
            var ApplicationTask = Globals.SisService.GetFrmaApplication(app.ID);
            var suffixTask = Globals.SisService.GetSuffixLookup("");
            var parentTask = Globals.SisService.GetHouseholdParentsByFamilyID(Globals.FRMAFamily.FamilyID);
            Task.WhenAll(new Task[] { GroupTask, GroupPagesTask, ApplicationTask, parentTask, suffixTask });
            var group = await GroupTask;
            var groupPage = await GroupPagesTask;
            applicationNew = await ApplicationTask;
            var parents = await parentTask;
            // Stored globally because GetFamilyStudent maps each student's suffix text to an ID
            // through Globals.SuffixList.
            Globals.SuffixList = await suffixTask;

            applicationNew.IsNewApplication = false;
            // Starts true and turns false if any household parent has no adult with a matching
            // PeopleID. For example, parents with Ids 5 and 7 against adults with PeopleID 5 only
            // gives false. With no parents it stays true.
            var familyMember = true;
            foreach (var parent in parents)
            {
            	if (!applicationNew.Adults.Any(o => o.PeopleID == parent.Id))
                {
                    familyMember = false;
                }
            }
			
			if(familyMember)
            {
                // The student check runs only when the parents match, and it can also refuse the
                // edit.
                familyMember = await GetFamilyStudent();
            }
            else
            {
                showFamilyChangedWarning();
            }
            if (familyMember)
            {
                // Subscribing before the push means the form's save message reaches this page.
                CheckApplicationSaveEvent();
                await Navigation.PushModalAsync(new FRMACustomForm(groupPage, group, applicationNew, unenrolledChildren));
                // The loading dialog is hidden here only on this path; on the refusal paths
                // showFamilyChangedWarning hides it.
                UserDialogs.Instance.HideLoading();
            }

            // Returns true whether or not the form was opened.
            return true;

        }

        private async Task<bool> GetFamilyStudent()
        {
            bool canEditApplication = true;
            unenrolledChildren = new List<FreeReducedMealAppChild>();
            //retreive all current students in family
            var students = await Globals.SisService.GetFRMAStudentsByFamilyId(Globals.FRMAFamily.FamilyID, Globals.SelectedYear.Id);
            var studentsInFamily = students.Select(o => o.Id).ToList();
            var enrolledStudents = students.Where(o => o.EnrollDate != null).Select(o => o.Id).ToList();

            // Children without a StudentID are left out, so the ?? 0 never applies.
            var studentsOnForm = applicationNew.Children.Where(o=>o.StudentID!=null).Select(o=>o.StudentID??0).ToList();

            // A saved application (ID > 0) is refused when an enrolled student is missing from the
            // form, or when the form lists a student who is no longer in the family.
            if (applicationNew.ID > 0 && enrolledStudents.Any(o => !studentsOnForm.Contains(o)))
            {
                canEditApplication = false;
                showFamilyChangedWarning();
            }
            else if (applicationNew.ID > 0 && studentsOnForm != null && studentsOnForm.Any(o => !studentsInFamily.Contains(o)))
            {
                canEditApplication = false;
                showFamilyChangedWarning();
            }
            else
            {
                foreach (var s in students)
                {
                    if (applicationNew.ID > 0)//editing current application
                    {
                        //if student in family and NOT on existing application, add to unenrolled list to be displayed in section toWarn family about a new student in the family
                        var child = applicationNew.Children.Where(o => o.StudentID == s.Id).FirstOrDefault();
                        if (child != null)
                        {
                            // The child stays on the application marked not enrolled, and a deep
                            // copy flagged IsSelected goes to unenrolledChildren, so changes to
                            // the copy leave the application's child untouched.
                            if (s.EnrollDate == null)
                            {
                                child.IsEnrolled = false;
                                var onForm = Utilities.DeepClone(child);
                                onForm.IsSelected = true;
                                unenrolledChildren.Add(onForm);
                            }
                            else
                            {
                                child.IsEnrolled = true;
                            }
                        }
                        else if (s.EnrollDate == null)
                        {
                            // A student who is neither enrolled nor on the form gets a new child
                            // with a temporary ID. It goes only into unenrolledChildren, not onto
                            // the application. An enrolled student missing from the form never
                            // reaches here, because the check above refuses the edit first.
                            child = new FreeReducedMealAppChild() { ID = Globals.getTempID(), Income = new List<FreeReducedMealAppChildIncome>(), Programs = new List<FreeReducedMealAppChildProgram>() };
                            if (Globals.SuffixList != null)
                            {
                                // The suffix must match CodeDescription exactly. If no match is
                                // found or the parse fails, SuffixID is left unset.
                                var ddsuffix = Globals.SuffixList.Where(sfx => sfx.CodeDescription == s.Suffix).FirstOrDefault();
                                if (ddsuffix != null)
                                {
                                    if (int.TryParse(ddsuffix.Id.ToString(), out int suffixID))
                                    {
                                        child.SuffixID = suffixID;
                                    }
                                }
                            }

                            child.FirstName = s.FirstName;
                            child.LastName = s.LastName;
                            child.MiddleName = s.MiddleName;
                            child.StudentID = s.Id;
                            child.IsStudent = true;
                            child.IsEnrolled = false;
                            unenrolledChildren.Add(child);
                        }
                    }
                    else//new form
                    {
                        // On a new form every student becomes a child. Enrolled students go
                        // straight onto applicationNew.Children, and unenrolled ones go only into
                        // unenrolledChildren.
                        var child = new FreeReducedMealAppChild() { ID = Globals.getTempID(), Income = new List<FreeReducedMealAppChildIncome>(), Programs = new List<FreeReducedMealAppChildProgram>() };
                        if (Globals.SuffixList != null)
                        {
                            var ddsuffix = Globals.SuffixList.Where(sfx => sfx.CodeDescription == s.Suffix).FirstOrDefault();
                            if (ddsuffix != null)
                            {
                                if (int.TryParse(ddsuffix.Id.ToString(), out int suffixID))
                                {
                                    child.SuffixID = suffixID;
                                }
                            }
                        }

                        child.FirstName = s.FirstName;
                        child.LastName = s.LastName;
                        child.MiddleName = s.MiddleName;
                        child.StudentID = s.Id;
                        child.IsStudent = true;
                        if (s.EnrollDate == null)
                        {
                            child.IsEnrolled = false;
                            unenrolledChildren.Add(child);
                        }
                        else
                        {
                            applicationNew.Children.Add(child);
                        }
                    }
                }
            }

            return canEditApplication;
        }

        private async Task<bool> showFamilyChangedWarning()
        {
            // The loading dialog is hidden first so the alert is not left behind it.
            UserDialogs.Instance.HideLoading();
            await DisplayAlert("UNABLE TO EDIT", "The members of your household have changed since you started this application, so it cannot be edited.\n\nYou will need to start a new application.", "Close");
            return true;
        }

        private void CheckApplicationSaveEvent()
        {
            // The handler unsubscribes on the first save message, so displayYearChangePopup is set
            // once for each subscription.
            MessagingCenter.Subscribe<FRMACustomForm>(this, "FRMAApplicationSaved",
            (sender) =>
            {
                MessagingCenter.Unsubscribe<FRMACustomForm>(this, "FRMAApplicationSaved");
                displayYearChangePopup = true;
            });
        }

    }
}
