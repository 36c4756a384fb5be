/*
 * Builds the grade detail view tree in code: converters become page resources, then course
 * details, a term grade row with previous and next controls, comments, citizenship, four buttons
 * and a standards grid are stacked inside a scroll view. Many sections start hidden. Styles
 * resolve from page resources first, then application resources.
 */
using Student360Mobile.Converters;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Student360Mobile.Pages
{
    public partial class GradeDetailPage : ContentPage
    {
        #region Named elements

        private Grid PageGrid;

        private StackLayout GradeDetailStackLayout;

        private Label CourseLabel;

        private Label TeacherEmailLabel;

        private Label CurriculumLabel;

        private Label DescriptionLabel;

        /// <summary>
        /// A gray background BoxView binds its visibility to this element's IsVisible, so hiding it
        /// also hides the background.
        /// </summary>
        private StackLayout PreviousTermButton;

        private Label GradeHeaderLabel;

        private Label GradeLabel;

        private StackLayout NextTermButton;

        private StackLayout CommentsStack;

        private Label CommentValue;

        private StackLayout CitizenshipParentStack;

        private Label CitizenshipLabel;

        private StackLayout CitizenshipListStack;

        private Button AssignmentsButton;

        private Button AttendanceButton;

        private Button ClassInfoButton;

        private Button ProfileButton;

        private Label StandardsSectionLabel;

        private Grid StandardsGradesGrid;

        #endregion

        #region Layout

        /// <summary>
        /// Resources is replaced before any GetStyle call, so both converters are registered before
        /// lookups begin.
        /// </summary>
        private void InitializeComponent()
        {
            var stringNullConverter = new StringNullOrEmptyBoolConverter();
            var teacherEmailConverter = new EmailStringToColorConverter();

            this.Resources = new ResourceDictionary();
            this.Resources.Add("StringNull", stringNullConverter);
            this.Resources.Add("TeacherEmail", teacherEmailConverter);

            this.Title = Translate("GradeDetail");
            this.SetValue(Xamarin.Forms.PlatformConfiguration.iOSSpecific.Page.UseSafeAreaProperty, true);
            this.Visual = VisualMarker.Material;

            this.GradeDetailStackLayout = new StackLayout { Padding = new Thickness(5) };

            #region course details

            this.CourseLabel = new Label
            {
                HorizontalOptions = LayoutOptions.Center,
                Style = GetStyle("majorLabel"),
            };
            this.GradeDetailStackLayout.Children.Add(this.CourseLabel);

            var courseGrid = new Grid { Margin = new Thickness(0, 0, 0, 5) };

            courseGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            courseGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            courseGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            courseGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });

            courseGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
            courseGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
            courseGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
            courseGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });

            var courseSectionHeaderLabel = new Label
            {
                LineBreakMode = LineBreakMode.WordWrap,
                Style = GetStyle("gridHeader"),
                Text = Translate("CourseSection"),
            };
            courseSectionHeaderLabel.SetBinding(VisualElement.IsVisibleProperty, new Binding("SubjectCode", converter: stringNullConverter));
            courseGrid.Children.Add(courseSectionHeaderLabel, 2, 0);

            var courseSectionStack = new StackLayout { Orientation = StackOrientation.Horizontal };

            var subjectCodeLabel = new Label { Style = GetStyle("gridValue") };
            subjectCodeLabel.SetBinding(Label.TextProperty, "SubjectCode");
            courseSectionStack.Children.Add(subjectCodeLabel);

            var sectionLabel = new Label { Style = GetStyle("gridValue") };
            sectionLabel.SetBinding(VisualElement.IsVisibleProperty, new Binding("Section", converter: stringNullConverter));
            sectionLabel.SetBinding(Label.TextProperty, new Binding("Section", stringFormat: "- {0}"));
            courseSectionStack.Children.Add(sectionLabel);

            courseGrid.Children.Add(courseSectionStack, 3, 0);

            var schoolHeaderLabel = new Label
            {
                Style = GetStyle("gridHeader"),
                Text = Translate("School"),
            };
            courseGrid.Children.Add(schoolHeaderLabel, 0, 1);

            var schoolNameLabel = new Label
            {
                LineBreakMode = LineBreakMode.NoWrap,
                Style = GetStyle("gridValue"),
            };
            schoolNameLabel.SetBinding(Label.TextProperty, "SchoolName");
            courseGrid.Children.Add(schoolNameLabel, 1, 4, 1, 2);

            var teacherHeaderLabel = new Label
            {
                LineBreakMode = LineBreakMode.NoWrap,
                Style = GetStyle("gridHeader"),
                Text = Translate("Teacher"),
                VerticalOptions = LayoutOptions.End,
            };
            courseGrid.Children.Add(teacherHeaderLabel, 0, 0);

            this.TeacherEmailLabel = new Label
            {
                LineBreakMode = LineBreakMode.WordWrap,
                Style = GetStyle("gridValue"),
            };
            this.TeacherEmailLabel.SetBinding(Label.TextProperty, "Teacher");
            this.TeacherEmailLabel.SetBinding(Label.TextColorProperty, new Binding("TeacherEmail", converter: teacherEmailConverter));

            var emailTeacherTap = new TapGestureRecognizer();
            emailTeacherTap.Tapped += OnEmailTeacherButtonClicked;
            this.TeacherEmailLabel.GestureRecognizers.Add(emailTeacherTap);

            courseGrid.Children.Add(this.TeacherEmailLabel, 1, 0);

            var curriculumHeaderLabel = new Label
            {
                Style = GetStyle("gridHeader"),
                Text = "Curriculum",
            };
            courseGrid.Children.Add(curriculumHeaderLabel, 0, 2);

            this.CurriculumLabel = new Label { Style = GetStyle("gridValue") };
            courseGrid.Children.Add(this.CurriculumLabel, 1, 4, 2, 3);

            var descriptionHeaderLabel = new Label
            {
                Style = GetStyle("gridHeader"),
                Text = "Description",
            };
            courseGrid.Children.Add(descriptionHeaderLabel, 0, 3);

            this.DescriptionLabel = new Label
            {
                TextType = TextType.Html,
                Style = GetStyle("gridValue"),
            };
            courseGrid.Children.Add(this.DescriptionLabel, 1, 4, 3, 4);

            this.GradeDetailStackLayout.Children.Add(courseGrid);

            #endregion

            #region grade

            var termGrid = new Grid();

            termGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            termGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });

            termGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(110) });
            termGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
            termGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(110) });

            this.PreviousTermButton = new StackLayout
            {
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                IsVisible = false,
            };

            var previousTermTap = new TapGestureRecognizer();
            previousTermTap.Tapped += OnPreviousTermButtonClicked;
            this.PreviousTermButton.GestureRecognizers.Add(previousTermTap);

            this.PreviousTermButton.Children.Add(new Image
            {
                Margin = new Thickness(0, 5, 0, 0),
                HeightRequest = 20,
                HorizontalOptions = LayoutOptions.Center,
                Source = "leftarrow.png",
            });

            this.PreviousTermButton.Children.Add(new Label
            {
                FontSize = Device.GetNamedSize(NamedSize.Small, typeof(Label)),
                HorizontalOptions = LayoutOptions.Center,
                Text = Translate("Previous"),
            });

            this.NextTermButton = new StackLayout
            {
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                IsVisible = false,
            };

            var nextTermTap = new TapGestureRecognizer();
            nextTermTap.Tapped += OnNextTermButtonClicked;
            this.NextTermButton.GestureRecognizers.Add(nextTermTap);

            this.NextTermButton.Children.Add(new Image
            {
                Margin = new Thickness(0, 5, 0, 0),
                HeightRequest = 20,
                HorizontalOptions = LayoutOptions.Center,
                Source = "rightarrow.png",
            });

            this.NextTermButton.Children.Add(new Label
            {
                FontSize = Device.GetNamedSize(NamedSize.Small, typeof(Label)),
                HorizontalOptions = LayoutOptions.Center,
                Text = Translate("Next"),
            });

            var previousTermBackground = new BoxView
            {
                BindingContext = this.PreviousTermButton,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,
                Color = Color.LightGray,
            };
            previousTermBackground.SetBinding(VisualElement.IsVisibleProperty, "IsVisible");
            termGrid.Children.Add(previousTermBackground, 0, 1, 0, 2);

            termGrid.Children.Add(this.PreviousTermButton, 0, 1, 0, 2);

            this.GradeHeaderLabel = new Label
            {
                HorizontalOptions = LayoutOptions.Center,
                LineBreakMode = LineBreakMode.WordWrap,
                Style = GetStyle("smallListViewHeader"),
            };
            termGrid.Children.Add(this.GradeHeaderLabel, 1, 0);

            this.GradeLabel = new Label
            {
                HorizontalOptions = LayoutOptions.Center,
                LineBreakMode = LineBreakMode.WordWrap,
                Style = GetStyle("smallListViewData"),
            };
            termGrid.Children.Add(this.GradeLabel, 1, 1);

            var nextTermBackground = new BoxView
            {
                BindingContext = this.NextTermButton,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,
                Color = Color.LightGray,
            };
            nextTermBackground.SetBinding(VisualElement.IsVisibleProperty, "IsVisible");
            termGrid.Children.Add(nextTermBackground, 2, 3, 0, 2);

            termGrid.Children.Add(this.NextTermButton, 2, 3, 0, 2);

            this.GradeDetailStackLayout.Children.Add(termGrid);

            #endregion

            #region comments and citizenship

            this.CommentsStack = new StackLayout { IsVisible = false };

            this.CommentsStack.Children.Add(new Label
            {
                IsVisible = true,
                Style = GetStyle("gridLabel"),
                Text = Translate("Comment"),
            });

            this.CommentValue = new Label
            {
                IsVisible = true,
                Style = GetStyle("gridValue"),
            };
            this.CommentsStack.Children.Add(this.CommentValue);

            this.GradeDetailStackLayout.Children.Add(this.CommentsStack);

            this.CitizenshipParentStack = new StackLayout { IsVisible = false };
            this.CitizenshipLabel = new Label();
            this.CitizenshipListStack = new StackLayout();

            this.CitizenshipParentStack.Children.Add(this.CitizenshipLabel);
            this.CitizenshipParentStack.Children.Add(this.CitizenshipListStack);

            this.GradeDetailStackLayout.Children.Add(this.CitizenshipParentStack);

            this.GradeDetailStackLayout.Children.Add(new BoxView
            {
                HeightRequest = 5,
                Color = Color.Transparent,
            });

            this.GradeDetailStackLayout.Children.Add(new BoxView { Style = GetStyle("separator") });

            #endregion

            #region button

            var buttonGrid = new Grid();

            buttonGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
            buttonGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });

            buttonGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            buttonGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });

            this.AssignmentsButton = new Button
            {
                IsVisible = false,
                Text = Translate("Assignments"),
            };
            this.AssignmentsButton.Clicked += OnAssignmentsButtonClicked;
            buttonGrid.Children.Add(this.AssignmentsButton, 0, 0);

            this.AttendanceButton = new Button
            {
                IsVisible = false,
                Text = Translate("Attendance"),
            };
            this.AttendanceButton.Clicked += OnAttendanceButtonClicked;
            buttonGrid.Children.Add(this.AttendanceButton, 1, 0);

            this.ClassInfoButton = new Button
            {
                IsVisible = false,
                Text = Translate("ClassInformation"),
            };
            this.ClassInfoButton.Clicked += ClassInfoButton_Clicked;
            buttonGrid.Children.Add(this.ClassInfoButton, 0, 1);

            this.ProfileButton = new Button
            {
                IsVisible = false,
                Text = Translate("TeacherProfile"),
            };
            this.ProfileButton.Clicked += ProfileButton_Clicked;
            buttonGrid.Children.Add(this.ProfileButton, 1, 1);

            this.GradeDetailStackLayout.Children.Add(buttonGrid);

            #endregion

            #region standards scores

            this.StandardsSectionLabel = new Label
            {
                IsVisible = false,
                Style = GetStyle("sectionHeaderLabel"),
                Text = Translate("StandardsScores"),
            };
            this.GradeDetailStackLayout.Children.Add(this.StandardsSectionLabel);

            this.StandardsGradesGrid = new Grid { IsVisible = false };

            this.StandardsGradesGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
            this.StandardsGradesGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(70) });

            this.GradeDetailStackLayout.Children.Add(this.StandardsGradesGrid);

            #endregion

            var scrollView = new ScrollView { Content = this.GradeDetailStackLayout };

            this.PageGrid = new Grid();

            this.PageGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            this.PageGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Star) });

            this.PageGrid.Children.Add(scrollView, 0, 1);

            this.Content = this.PageGrid;
        }

        private static string Translate(string key)
        {
            // The markup extension gets a null service provider, and its result is cast to string.
            return (string)((IMarkupExtension)new TranslateExtension { Text = key }).ProvideValue(null);
        }

        private Style GetStyle(string key)
        {
            object value;

            // Page resources win over application ones. A missing key or a non-Style value yields
            // null.
            if (this.Resources.TryGetValue(key, out value) || (Application.Current != null && Application.Current.Resources.TryGetValue(key, out value)))
                return value as Style;

            return null;
        }

        #endregion
    }
}
