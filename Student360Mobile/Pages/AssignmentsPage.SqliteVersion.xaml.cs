/*
 * Shows a student's assignments, read from a local SQLite database through SqlQuery and filtered
 * by a course picker and a term picker. Above the list it shows teacher, grade and school for the
 * selected pair. Each appearance either hides everything and toasts when offline or calls
 * populateAssignmentData, which fills both pickers with distinct values and loads the rows for the
 * selected course and term. Picker changes, deletions and completions clear the list and rerun
 * that same method, and the two updates are written through SqlUpdate. Choosing a row opens its
 * URL through the platform launcher.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using SQLite;

using Student360Mobile.Converters;
using Student360Mobile.CustomControls;
using Student360Mobile.Helpers;
using Acr.UserDialogs;

namespace Student360Mobile.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AssignmentsPage : ContentPage
    {
        public AssignmentsPage()
        {
            InitializeComponent();

            // always start with no picker displayed
            GradeParentGrid.IsVisible = false;
            // Stays hidden until populateAssignmentData finds no course selected or no rows for
            // the selection.
            NoAssignmentsLabel.IsVisible = false;
            // Starts the course picker with no items so the first populateAssignmentData call
            // fills it from the database.
            CoursePicker.Items.Clear();
            CoursePicker.Items.Clear();
        }

        /// <summary>
        /// Builds the whole page in code and assigns the fields the rest of the page reads.
        /// ResourceStyle indexes Application.Current.Resources directly, so a missing style key
        /// throws. Both pickers use the iOS WhenFinished update mode, so their SelectedIndexChanged
        /// handlers fire once the user finishes choosing.
        /// </summary>
        private void InitializeComponent()
        {
            string Translate(string key) => (string)((IMarkupExtension)new TranslateExtension { Text = key }).ProvideValue(null);
            Style ResourceStyle(string key) => (Style)Application.Current.Resources[key];
            double smallFontSize = Device.GetNamedSize(NamedSize.Small, typeof(Label));

            // page resources
            var reverseGreaterThanZero = new ValueConverterGroup();
            reverseGreaterThanZero.Add(new GreaterThanZeroToBoolConverter());
            reverseGreaterThanZero.Add(new BoolReverseConverter());

            var resources = new ResourceDictionary();
            resources.Add("GetColor", new AssignmentStatusToColor());
            resources.Add("GetDateText", new DateToRelativeString());
            resources.Add("ShouldShow", new DateIsNullConverter());
            resources.Add("StringNull", new StringNullOrEmptyBoolConverter());
            resources.Add("IsGreaterThanZero", new GreaterThanZeroToBoolConverter());
            resources.Add("ReverseGreaterThanZero", reverseGreaterThanZero);
            resources.Add("StatusString", new AssignmentStatusToStringConverter());
            resources.Add("BoldOrNot", new AssignmentStatusToFontAttributes());
            Resources = resources;

            Title = Translate("Assignments");
            SetValue(Xamarin.Forms.PlatformConfiguration.iOSSpecific.Page.UseSafeAreaProperty, true);
            Visual = VisualMarker.Material;

            // course and term pickers
            PickerGrid = new Grid
            {
                Margin = new Thickness(5),
                ColumnDefinitions =
                {
                    new ColumnDefinition { Width = GridLength.Auto },
                    new ColumnDefinition { Width = GridLength.Star }
                },
                RowDefinitions =
                {
                    new RowDefinition { Height = GridLength.Auto },
                    new RowDefinition { Height = GridLength.Auto }
                }
            };

            CoursePickerLabel = new Label
            {
                Text = Translate("Course"),
                VerticalOptions = LayoutOptions.Center
            };
            PickerGrid.Children.Add(CoursePickerLabel, 0, 0);

            CoursePicker = new Picker();
            CoursePicker.SetValue(Xamarin.Forms.PlatformConfiguration.iOSSpecific.Picker.UpdateModeProperty, Xamarin.Forms.PlatformConfiguration.iOSSpecific.UpdateMode.WhenFinished);
            CoursePicker.SelectedIndexChanged += OnCourseSelectedIndexChanged;
            PickerGrid.Children.Add(CoursePicker, 1, 0);

            TermPickerLabel = new Label
            {
                Text = "Term",
                VerticalOptions = LayoutOptions.Center
            };
            PickerGrid.Children.Add(TermPickerLabel, 0, 1);

            TermPicker = new Picker();
            TermPicker.SetValue(Xamarin.Forms.PlatformConfiguration.iOSSpecific.Picker.UpdateModeProperty, Xamarin.Forms.PlatformConfiguration.iOSSpecific.UpdateMode.WhenFinished);
            TermPicker.SelectedIndexChanged += OnTermSelectedIndexChanged;
            PickerGrid.Children.Add(TermPicker, 1, 1);

            // teacher column
            var teacherHeader = new Label
            {
                HorizontalOptions = LayoutOptions.Start,
                Style = ResourceStyle("smallListViewHeader"),
                Text = Translate("Teacher")
            };
            var teacherSeparator = new BoxView { Style = ResourceStyle("separator") };
            TeacherValue = new Label
            {
                FontSize = smallFontSize,
                HorizontalOptions = LayoutOptions.Center
            };
            var profileLink = new UnderlineableLabel
            {
                FontSize = smallFontSize,
                HorizontalOptions = LayoutOptions.Start,
                Text = Translate("TeacherProfile"),
                TextColor = Color.Blue
            };
            profileLink.SetBinding(VisualElement.IsVisibleProperty, "ShowProfile");
            profileLink.SetValue(UnderlineableLabel.UnderlinedProperty, true);
            var profileTap = new TapGestureRecognizer();
            profileTap.Tapped += ProfileLinkTapped;
            profileLink.GestureRecognizers.Add(profileTap);

            TeacherStack = new StackLayout
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Orientation = StackOrientation.Vertical,
                Children = { teacherHeader, teacherSeparator, TeacherValue, profileLink }
            };

            // grade column
            var gradeHeader = new Label
            {
                HorizontalOptions = LayoutOptions.Start,
                Style = ResourceStyle("smallListViewHeader"),
                Text = Translate("Grade")
            };
            var gradeSeparator = new BoxView { Style = ResourceStyle("separator") };
            GradeValue = new Label
            {
                HorizontalOptions = LayoutOptions.Start,
                Style = ResourceStyle("smallListViewData")
            };
            var classInfoLink = new UnderlineableLabel
            {
                FontSize = smallFontSize,
                HorizontalOptions = LayoutOptions.Start,
                Text = Translate("ClassInformation"),
                TextColor = Color.Blue
            };
            classInfoLink.SetBinding(VisualElement.IsVisibleProperty, "ShowClassInfo");
            classInfoLink.SetValue(UnderlineableLabel.UnderlinedProperty, true);
            var classInfoTap = new TapGestureRecognizer();
            classInfoTap.Tapped += ClassInfoLinkTapped;
            classInfoLink.GestureRecognizers.Add(classInfoTap);

            GradeStack = new StackLayout
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Orientation = StackOrientation.Vertical,
                Children = { gradeHeader, gradeSeparator, GradeValue, classInfoLink }
            };

            // school column
            var schoolHeader = new Label
            {
                HorizontalOptions = LayoutOptions.Start,
                Style = ResourceStyle("smallListViewHeader"),
                Text = Translate("School")
            };
            var schoolSeparator = new BoxView { Style = ResourceStyle("separator") };
            SchoolValue = new Label
            {
                HorizontalOptions = LayoutOptions.Start,
                Style = ResourceStyle("smallListViewData")
            };

            SchoolStack = new StackLayout
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Orientation = StackOrientation.Vertical,
                Children = { schoolHeader, schoolSeparator, SchoolValue }
            };

            GradeParentGrid = new StackLayout
            {
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                IsVisible = false,
                Orientation = StackOrientation.Horizontal,
                Spacing = 16,
                Children = { TeacherStack, GradeStack, SchoolStack }
            };

            var headerStack = new StackLayout
            {
                Children = { PickerGrid, GradeParentGrid }
            };

            NoAssignmentsLabel = new Label { HorizontalOptions = LayoutOptions.Center };

            // assignments list
            AssignmentsListView = new ListView
            {
                HasUnevenRows = true,
                SeparatorVisibility = SeparatorVisibility.None,
                ItemTemplate = new DataTemplate(new AssignmentItemTemplate { root = this }.LoadDataTemplate)
            };
            AssignmentsListView.ItemSelected += OnAssignmentsListViewItemSelected;

            var listStack = new StackLayout
            {
                VerticalOptions = LayoutOptions.FillAndExpand,
                Children = { AssignmentsListView }
            };

            ContentStackLayout = new StackLayout
            {
                Children = { headerStack, NoAssignmentsLabel, listStack }
            };

            PageGrid = new Grid
            {
                RowDefinitions =
                {
                    new RowDefinition { Height = GridLength.Auto },
                    new RowDefinition { Height = GridLength.Star }
                }
            };
            Grid.SetRow(ContentStackLayout, 1);
            PageGrid.Children.Add(ContentStackLayout);

            Content = PageGrid;
        }

        protected override void OnAppearing()
        {
            // Reset on every appearance; populateAssignmentData shows it again only if there is
            // nothing to list.
            NoAssignmentsLabel.IsVisible = false; // always try to hide 'no assignments' label
            if (!DependencyService.Get<IConnectivity>().IsInternetAvailable())
            {
                ContentStackLayout.IsVisible = false;
                PickerGrid.IsVisible = false;
                UserDialogs.Instance.HideLoading(); // hide 'Fetching Assignments' loading indicator
                // The toast is queued on the main thread and not awaited, so the method continues
                // at once.
                Device.InvokeOnMainThreadAsync(() => DependencyService.Get<IToast>().MakeToast("No internet! Please try again later :("));
            }
            else
            {
                // get all assignments from all terms for all courses
                populateAssignmentData();
            }

            // deselect item if user navigates back after coming here from an assignment
            var s = AssignmentsListView.SelectedItem;
            // Clears a selection left from opening an assignment, so the same row can be chosen
            // again after coming back.
            if (s != null)
            {
                ((ListView)AssignmentsListView).SelectedItem = null;
            }

            UserDialogs.Instance.HideLoading(); // hide 'Fetching Assignments' loading indicator
            base.OnAppearing();
        }

        /// <summary>
        /// Called on every appearance and after every picker change, delete or completion.
        /// </summary>
        private void populateAssignmentData()
        {
            //get data for all picker items
            List<AssignmentClasses> pickerItems;
            // A new SqlQuery on App.sqlitedb is created per call.
            SqlQuery sq = new SqlQuery(App.sqlitedb);
            pickerItems = sq.GetAllAssignmentClassesAndDates();

            // add data to picker items, remove duplicates
            if (pickerItems.Count > 0)
            {
                ContentStackLayout.IsVisible = true;
                PickerGrid.IsVisible = true;

                // add unique data to course picker items
                var courses = pickerItems.Select(x => new { x.ClassOrg, x.ClassID, x.ClassFriendlyName }).Distinct().ToList();
                foreach (var course in courses)
                {
                    if (!CoursePicker.Items.Contains(course.ClassFriendlyName))
                        CoursePicker.Items.Add(course.ClassFriendlyName);
                }
                // remove duplicated teacher and grade values, but selected picker item's values will remain unchanged
                foreach (var pickerItem in pickerItems)
                {
                    // Takes teacher, school and grade from the first row matching both the
                    // selected course name and the selected term. With no selection nothing
                    // changes.
                    if (CoursePicker.SelectedItem?.ToString() == pickerItem.ClassFriendlyName
                        && TermPicker.SelectedItem?.ToString() == pickerItem.DateRange)
                    {
                        TeacherValue.Text = pickerItem.ClassInstructor;
                        SchoolValue.Text = pickerItem.ClassSchool;
                        GradeValue.Text = pickerItem.FirstDateTitle;
                        break;
                    }
                }

                // add unique data to term picker items
                var terms = pickerItems.Select(x => new { x.ClassFriendlyName, x.DateRange }).Distinct().ToList();
                foreach (var term in terms)
                {
                    if (!TermPicker.Items.Contains(term.DateRange))
                        TermPicker.Items.Add(term.DateRange);
                }
            }
            // end of adding distinct picker values

            // begin show teacher and grade rows if picker values match an actual class
            if (TermPicker.Items.Count > 1)
            {
                SchoolStack.IsVisible = true;
                ((Grid)PickerGrid).RowDefinitions[0].Height = GridLength.Auto;
                ((Grid)PickerGrid).RowDefinitions[1].Height = GridLength.Auto;
            }
            else
            {
                ((Grid)PickerGrid).RowDefinitions[0].Height = GridLength.Star;
                ((Grid)PickerGrid).RowDefinitions[1].Height = GridLength.Auto;
            }
            // end of show teacherrow and graderow

            // get assignment values via distinct classorg values and put them in a list
            var orgs = pickerItems.Select(x => new { x.ClassOrg }).Distinct().ToList();
            List<int> classOrgs = new List<int>();
            foreach (var org in orgs)
            {
                classOrgs.Add((int)org.ClassOrg);
            }

            // check that CoursePicker.SelectedIndex is not -1 so that this won't run when student has only practice bowl assignments!
            List<Assignment> assignments = new List<Assignment>();
            // With no course selected, the method shows the empty message and an empty list and
            // stops.
            if (CoursePicker.SelectedIndex != -1)
            {
                foreach (var classID in CoursePicker.Items)
                {
                    // IndexOf returns the first match; the Contains check at 735 keeps picker
                    // names unique, so only the selected item gets past the next test.
                    int i = CoursePicker.Items.IndexOf(classID);
                    if (i == CoursePicker.SelectedIndex)
                    {
                        int classIndex = CoursePicker.SelectedIndex;
                        int termIndex = TermPicker.SelectedIndex;

                        //get data for the assignments
                        List<AssignmentClasses> selectedAssignments;
                        // The term argument is "%_" joined to the selected DateRange. With no term
                        // selected, String.Concat treats the null as empty and passes just "%_".
                        selectedAssignments = sq.GetAllAssignmentsForClass(classOrgs[classIndex], String.Concat("%_", TermPicker.SelectedItem));

                        // add data to assignment array
                        if (selectedAssignments.Count > 0)
                        {
                            foreach (var assignment in selectedAssignments)
                            {
                                // get teacher and grade for the selected picker items
                                if (((Picker)CoursePicker).SelectedItem?.ToString() == assignment.ClassFriendlyName && (((Picker)TermPicker).SelectedItem?.ToString() == assignment.DateRange || TermPicker.Items.Count == 0))
                                {
                                    TeacherValue.Text = assignment.ClassInstructor;
                                    GradeValue.Text = assignment.FirstDateTitle;
                                }

                                // DueDateString uses "M/dd", so month 3, day 7 becomes "3/07".
                                assignments.Add(new Assignment()
                                {
                                    ClassOrg = assignment.ClassOrg,
                                    ClassID = assignment.ClassID,
                                    ClassName = assignment.ClassName,
                                    DueDate = assignment.DueDate,
                                    DueDateString = assignment.DueDateTime.ToString("M/dd"),
                                    Title = assignment.Title,
                                    Description = assignment.Description,
                                    AssignmentURL = assignment.AssignmentURL,
                                    Status = assignment.Status
                                });

                                // Each pass reassigns the same list; after the loop the view holds
                                // every copied row.
                                AssignmentsListView.ItemsSource = assignments;
                            }
                        }
                        else
                        {
                            //prompt the user that there are no assignments available for selected filters
                            NoAssignmentsLabel.IsVisible = true;
                            // The empty list replaces any earlier results before returning.
                            AssignmentsListView.ItemsSource = assignments;
                            return;
                        }
                    }
                }
            }
            else
            {
                //prompt the user that there are no assignments available for selected filters
                NoAssignmentsLabel.IsVisible = true;
                AssignmentsListView.ItemsSource = assignments;
                return;
            }
        }

        // Events
        public void OnCourseSelectedIndexChanged(object sender, EventArgs e)
        {
            // don't display assignments until picker values matches a class
            if (((Picker)CoursePicker).SelectedIndex == -1
                || ((Picker)TermPicker).SelectedIndex == -1)
            {
                return;
            }

            // hide previous assignment results and update results after new values have been selected
            NoAssignmentsLabel.IsVisible = false;
            // Clearing ItemsSource first keeps old rows off screen while populateAssignmentData
            // reloads.
            AssignmentsListView.ItemsSource = null;
            populateAssignmentData();
        }

        /// <summary>
        /// Only forwards once a term is chosen; the course handler also requires a course before it
        /// reloads.
        /// </summary>
        public void OnTermSelectedIndexChanged(object sender, EventArgs e)
        {
            // assignments list depends on both pickers, so ensure change event on last picker, to avoid too many
            // queries to the local database (and it only needs to happen once)
            if (TermPicker.SelectedIndex != -1)
            {
                OnCourseSelectedIndexChanged(sender, e);
            }
        }

        private async void OpenAssignment(object sender, EventArgs e)
        {
            try
            {
                // The link target is read from the tapped label's StyleId. A missing or malformed
                // value, or a launcher failure, ends in the toast.
                string url = ((UnderlineableLabel)sender).StyleId;
                await Xamarin.Essentials.Launcher.OpenAsync(new Uri(url));
            }
            catch
            {
                DependencyService.Get<IToast>().MakeToast("Sorry, no link could be found!");
            }
        }

        public async void AssignmentDeleteButtonClicked(object sender, EventArgs e)
        {
            // The ParentPrompt setting defaults to false. The false branch deletes at once, and
            // the true branch asks for confirmation first.
            var answer = Plugin.Settings.CrossSettings.Current.GetValueOrDefault(Constants.SecureStorageKeysLocal.ParentPrompt, false);

            // user is a parent
            if (answer == false)
            {
                SqlUpdate su = new SqlUpdate(App.sqlitedb);
                // The key passed to the update is the ClassId of the SwipeView three parents above
                // the tapped label (label, StackLayout, Grid, SwipeView). The casts need the item
                // template to nest it exactly that way. A result of -1 means failure; any other
                // value reloads the page data.
                int numRows = su.UpdateAssignmentWasDeleted(((SwipeView)((Grid)((StackLayout)((UnderlineableLabel)sender).Parent).Parent).Parent).ClassId);

                if (numRows != -1)
                {
                    // hide previous assignment results and update results after new values have been selected
                    NoAssignmentsLabel.IsVisible = false;
                    AssignmentsListView.ItemsSource = null;
                    populateAssignmentData();
                }
                else
                {
                    DependencyService.Get<IToast>().MakeToast("Sorry! We couldn't delete the selected assignment!");
                }
            }
            else // user is a student
            {
                var optionResult = await Acr.UserDialogs.UserDialogs.Instance.ConfirmAsync("Are you sure you'd like to delete this assignment from your list? It can't be undone.");
                if (optionResult)
                {
                    SqlUpdate su = new SqlUpdate(App.sqlitedb);
                    int numRows = su.UpdateAssignmentWasDeleted(((SwipeView)((Grid)((StackLayout)((UnderlineableLabel)sender).Parent).Parent).Parent).ClassId);

                    if (numRows != -1)
                    {
                        // hide previous assignment results and update results after new values have been selected
                        NoAssignmentsLabel.IsVisible = false;
                        AssignmentsListView.ItemsSource = null;
                        populateAssignmentData();
                    }
                    else
                    {
                        DependencyService.Get<IToast>().MakeToast("Sorry! We couldn't delete the selected assignment!");
                    }
                }
            }
        }

        public async void AssignmentCompleteButtonClicked(object sender, EventArgs e)
        {
            // Both roles get this confirmation; completion then goes through
            // UpdateAssignmentStatus, found by the same parent walk as deletion.
            var optionResult = await Acr.UserDialogs.UserDialogs.Instance.ConfirmAsync("Are you sure you'd like to mark this assignment as completed? It can't be moved back to your current assignment list.");

            // user is parent or student clicking complete on an assignment
            if (optionResult)
                {
                SqlUpdate su = new SqlUpdate(App.sqlitedb);
                int numRows = su.UpdateAssignmentStatus(((SwipeView)((Grid)((StackLayout)((UnderlineableLabel)sender).Parent).Parent).Parent).ClassId);
                
                if (numRows != -1)
                {
                    // hide previous assignment results and update results after new values have been selected
                    NoAssignmentsLabel.IsVisible = false;
                    AssignmentsListView.ItemsSource = null;
                    populateAssignmentData();
                }
                else
                {
                    DependencyService.Get<IToast>().MakeToast("Sorry! We couldn't mark this assignment as completed!");
                }
            }
        }

        public async void OnAssignmentsListViewItemSelected(object sender, SelectedItemChangedEventArgs e)
        {
            if (e.SelectedItem != null)
            {
                // The address is Constants.Endpoints.Base, then SendPage, then "/" and the row's
                // AssignmentURL.
                string url = string.Concat(Constants.Endpoints.Base, Constants.Endpoints.SendPage, String.Concat("/", ((Student360Mobile.Assignment)e.SelectedItem).AssignmentURL));
                try
                {
                    await Xamarin.Essentials.Launcher.OpenAsync(new Uri(url));
                }
                catch
                {
                    await DisplayAlert("Alert", "Assignment cannot be opened", "OK");
                }
                ((ListView)sender).SelectedItem = null; //this row is selected in bold, so deselect it immediately again
            }
        }

        public void ProfileLinkTapped(object sender, EventArgs e)
        {
        }

        public void ClassInfoLinkTapped(object sender, EventArgs e)
        {
        }
    }
}
