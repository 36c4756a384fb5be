/*
 * Builds the settings page in code. InitializeComponent stacks account, classroom attendance,
 * communication log, behavior referral and general sections inside a scroll view that starts
 * hidden, wires buttons and switches to handlers, then registers controls by name and stores them
 * in fields. The static helpers supply app-wide styles, translated text and two-column grids.
 */
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Xaml;
using Student360Mobile.Converters;

namespace Student360Mobile.Pages
{
	public partial class UserPreferencesPage : ContentPage
	{
		/// <summary>
		/// Starts hidden, so the whole settings content is invisible until something sets
		/// IsVisible.
		/// </summary>
		ScrollView PageView;
		Label UserNameLabel, classoomLabel, defaultAbsenceCodeLabel, CommLogLabel, EntriesCreatedByAllStaffLabel, BehaviorReferralLabel, BehaviorReferralAllStaffLabel, DistrictNameLabel, AppVersionLabel, BuildDateLabel, WebVersionLabel, ClassicVersionLabel, YearLabel;
		Button ChangePasswordButton, ChangeEmailButton, NotificationPrefsButton, DefaultAbsenceClear;
		StackLayout fingerprintStack, teacherStack, CommunicationLogStack, BehaviorReferrallStack;
		Switch fingerprintToggle, studentPhotoToggle, gotoMyClassAtLogin, EntriesCreatedByAllStaffToggle, CommLogNotesToggle, BehaviorReferralAllStaffToggle, BehaviorReferralOneLineNoteToggle;

		private void InitializeComponent()
		{
			Resources = new ResourceDictionary();
			Resources.Add("ParentsOnly", new ShowForParentUserConverter());
			Title = "Settings";
			SetValue(Xamarin.Forms.PlatformConfiguration.iOSSpecific.Page.UseSafeAreaProperty, true);
			Visual = VisualMarker.Material;

			var nameScope = NameScope.GetNameScope(this) ?? new NameScope();
			NameScope.SetNameScope(this, nameScope);

			void Register(string name, Element element)
			{
				nameScope.RegisterName(name, element);
				if (element.StyleId == null)
					element.StyleId = name;
			}

			var mainStack = new StackLayout { Padding = new Thickness(10) };
			var scrollView = new ScrollView { IsVisible = false };
			var contentStack = new StackLayout();

			// Account
			contentStack.Children.Add(new BoxView { Style = FindStyle("separator") });

			var userNameStack = new StackLayout { Orientation = StackOrientation.Horizontal };
			userNameStack.Children.Add(new Label { IsVisible = true, Style = FindStyle("gridLabel"), Text = Translate("UserName") });
			var userNameLabel = new Label { IsVisible = true, Style = FindStyle("gridValue") };
			userNameStack.Children.Add(userNameLabel);
			contentStack.Children.Add(userNameStack);

			var changePasswordButton = new Button { Margin = new Thickness(10), Text = Translate("ChangePassword") };
			changePasswordButton.Clicked += OnChangePasswordClicked;
			contentStack.Children.Add(changePasswordButton);

			var changeEmailButton = new Button { Margin = new Thickness(10), IsVisible = false, Text = Translate("ChangeEmail") };
			changeEmailButton.Clicked += ChangeEmailButton_Clicked;
			contentStack.Children.Add(changeEmailButton);

			var notificationPrefsButton = new Button { Margin = new Thickness(10), Text = Translate("NotificationPreferences") };
			notificationPrefsButton.Clicked += OnNotificationPreferencesButtonClicked;
			contentStack.Children.Add(notificationPrefsButton);

			var fingerprintStackLayout = new StackLayout { Orientation = StackOrientation.Horizontal };
			fingerprintStackLayout.Children.Add(new Label
			{
				HorizontalOptions = LayoutOptions.StartAndExpand,
				Style = FindStyle("gridValue"),
				Text = Translate("Biometric"),
				VerticalOptions = LayoutOptions.Center
			});
			var fingerprintSwitch = new Switch { HorizontalOptions = LayoutOptions.EndAndExpand, IsToggled = true };
			fingerprintSwitch.Toggled += OnFingerprintToggled;
			fingerprintStackLayout.Children.Add(fingerprintSwitch);
			contentStack.Children.Add(fingerprintStackLayout);

			// Classroom attendance
			var teacherStackLayout = new StackLayout { IsVisible = false };
			teacherStackLayout.Children.Add(new BoxView { Style = FindStyle("separator") });
			var classroomHeaderLabel = new Label
			{
				HorizontalOptions = LayoutOptions.Center,
				Style = FindStyle("sectionHeaderLabel"),
				Text = Translate("ClassroomAttendance")
			};
			teacherStackLayout.Children.Add(classroomHeaderLabel);

			var teacherGrid = CreateGrid(3);
			AddToGrid(teacherGrid, CreateGridLabel(Translate("DisplayStudentPhoto")), 0, 0);
			var studentPhotoSwitch = new Switch { HorizontalOptions = LayoutOptions.EndAndExpand, IsToggled = true };
			studentPhotoSwitch.Toggled += OnStudentPhotoToggled;
			AddToGrid(teacherGrid, studentPhotoSwitch, 0, 1);

			var absenceCodeStack = new StackLayout { Orientation = StackOrientation.Horizontal };
			absenceCodeStack.Children.Add(CreateGridLabel(Translate("DefaultAbsenceCodeforScanning")));
			var absenceCodeLabel = new Label { VerticalOptions = LayoutOptions.Center };
			absenceCodeStack.Children.Add(absenceCodeLabel);
			AddToGrid(teacherGrid, absenceCodeStack, 1, 0);

			var absenceClearButton = new Button { Text = Translate("Clear") };
			absenceClearButton.Clicked += OnDefaultAbsenceClearClicked;
			AddToGrid(teacherGrid, absenceClearButton, 1, 1);

			AddToGrid(teacherGrid, CreateGridLabel(Translate("GoToMyClassAtLogin")), 2, 0);
			var gotoMyClassSwitch = new Switch { HorizontalOptions = LayoutOptions.EndAndExpand, IsToggled = true };
			gotoMyClassSwitch.Toggled += OnGotoMyClassAtLoginToggled;
			AddToGrid(teacherGrid, gotoMyClassSwitch, 2, 1);

			teacherStackLayout.Children.Add(teacherGrid);
			contentStack.Children.Add(teacherStackLayout);

			// Communication log
			var commLogStackLayout = new StackLayout { IsVisible = false };
			commLogStackLayout.Children.Add(new BoxView { Style = FindStyle("separator") });
			var commLogHeaderLabel = new Label
			{
				HorizontalOptions = LayoutOptions.Center,
				Style = FindStyle("sectionHeaderLabel"),
				Text = Translate("CommunicationLog")
			};
			commLogStackLayout.Children.Add(commLogHeaderLabel);

			var commLogGrid = CreateGrid(2);
			var entriesAllStaffLabel = CreateGridLabel(Translate("ShowEntriesCreatedByAllStaff"));
			AddToGrid(commLogGrid, entriesAllStaffLabel, 0, 0);
			var entriesAllStaffSwitch = new Switch { HorizontalOptions = LayoutOptions.EndAndExpand, IsToggled = false };
			entriesAllStaffSwitch.Toggled += OnEntriesCreatedByAllStaffToggled;
			AddToGrid(commLogGrid, entriesAllStaffSwitch, 0, 1);
			AddToGrid(commLogGrid, CreateGridLabel(Translate("DisplaySingleLineNote")), 1, 0);
			var commLogNotesSwitch = new Switch { HorizontalOptions = LayoutOptions.EndAndExpand, IsToggled = false };
			commLogNotesSwitch.Toggled += OnCommLogNotesToggled;
			AddToGrid(commLogGrid, commLogNotesSwitch, 1, 1);

			commLogStackLayout.Children.Add(commLogGrid);
			contentStack.Children.Add(commLogStackLayout);

			// Behavior referral
			var referralStackLayout = new StackLayout { IsVisible = false };
			referralStackLayout.Children.Add(new BoxView { Style = FindStyle("separator") });
			var referralHeaderLabel = new Label
			{
				HorizontalOptions = LayoutOptions.Center,
				Style = FindStyle("sectionHeaderLabel"),
				Text = "Behavior Referral"
			};
			referralStackLayout.Children.Add(referralHeaderLabel);

			var referralGrid = CreateGrid(2);
			var referralAllStaffLabel = CreateGridLabel(Translate("ShowEntriesCreatedByAllStaff"));
			AddToGrid(referralGrid, referralAllStaffLabel, 0, 0);
			var referralAllStaffSwitch = new Switch { HorizontalOptions = LayoutOptions.EndAndExpand, IsToggled = false };
			referralAllStaffSwitch.Toggled += BehaviorReferralAllStaffToggled;
			AddToGrid(referralGrid, referralAllStaffSwitch, 0, 1);
			AddToGrid(referralGrid, CreateGridLabel(Translate("DisplaySingleLineNote")), 1, 0);
			var referralOneLineNoteSwitch = new Switch { HorizontalOptions = LayoutOptions.EndAndExpand, IsToggled = false };
			referralOneLineNoteSwitch.Toggled += BehaviorReferralOneLineNoteToggled;
			AddToGrid(referralGrid, referralOneLineNoteSwitch, 1, 1);

			referralStackLayout.Children.Add(referralGrid);
			contentStack.Children.Add(referralStackLayout);

			// General
			contentStack.Children.Add(new BoxView { Style = FindStyle("separator") });

			var privacyPolicyButton = new Button { Margin = new Thickness(10), Text = Translate("PrivacyPolicy") };
			privacyPolicyButton.Clicked += OnPrivacyPolicyClicked;
			contentStack.Children.Add(privacyPolicyButton);

			var feedbackButton = new Button { Margin = new Thickness(10), Text = Translate("Feedback") };
			feedbackButton.Clicked += OnFeedbackClicked;
			contentStack.Children.Add(feedbackButton);

			var logoutButton = new Button { Margin = new Thickness(10), Text = Translate("LogOut") };
			logoutButton.Clicked += OnLogoutClicked;
			contentStack.Children.Add(logoutButton);

			var districtNameLabel = new Label { HorizontalOptions = LayoutOptions.Center };
			contentStack.Children.Add(districtNameLabel);
			var appVersionLabel = new Label { HorizontalOptions = LayoutOptions.Center };
			contentStack.Children.Add(appVersionLabel);
			var buildDateLabel = new Label { HorizontalOptions = LayoutOptions.Center };
			contentStack.Children.Add(buildDateLabel);
			var webVersionLabel = new Label { HorizontalOptions = LayoutOptions.Center };
			contentStack.Children.Add(webVersionLabel);
			var classicVersionLabel = new Label { HorizontalOptions = LayoutOptions.Center };
			contentStack.Children.Add(classicVersionLabel);

			var copyrightStack = new StackLayout
			{
				HorizontalOptions = LayoutOptions.Center,
				Orientation = StackOrientation.Horizontal
			};
			copyrightStack.Children.Add(new Label { HorizontalOptions = LayoutOptions.Center, Style = FindStyle("gridValue"), Text = "©" });
			var yearLabel = new Label { HorizontalOptions = LayoutOptions.Center, Style = FindStyle("gridValue") };
			copyrightStack.Children.Add(yearLabel);
			copyrightStack.Children.Add(new Label
			{
				HorizontalOptions = LayoutOptions.Center,
				Style = FindStyle("gridValue"),
				Text = "Copyright Ixrolia Technologies, Inc."
			});
			contentStack.Children.Add(copyrightStack);

			contentStack.Children.Add(new Label
			{
				HorizontalOptions = LayoutOptions.Center,
				Style = FindStyle("gridValue"),
				Text = Translate("AllRightsReserved")
			});

			scrollView.Content = contentStack;
			mainStack.Children.Add(scrollView);

			Register("PageView", scrollView);
			Register("UserNameLabel", userNameLabel);
			Register("ChangePasswordButton", changePasswordButton);
			Register("ChangeEmailButton", changeEmailButton);
			Register("NotificationPrefsButton", notificationPrefsButton);
			Register("fingerprintStack", fingerprintStackLayout);
			Register("fingerprintToggle", fingerprintSwitch);
			Register("teacherStack", teacherStackLayout);
			Register("classoomLabel", classroomHeaderLabel);
			Register("studentPhotoToggle", studentPhotoSwitch);
			Register("defaultAbsenceCodeLabel", absenceCodeLabel);
			Register("DefaultAbsenceClear", absenceClearButton);
			Register("gotoMyClassAtLogin", gotoMyClassSwitch);
			Register("CommunicationLogStack", commLogStackLayout);
			Register("CommLogLabel", commLogHeaderLabel);
			Register("EntriesCreatedByAllStaffLabel", entriesAllStaffLabel);
			Register("EntriesCreatedByAllStaffToggle", entriesAllStaffSwitch);
			Register("CommLogNotesToggle", commLogNotesSwitch);
			Register("BehaviorReferrallStack", referralStackLayout);
			Register("BehaviorReferralLabel", referralHeaderLabel);
			Register("BehaviorReferralAllStaffLabel", referralAllStaffLabel);
			Register("BehaviorReferralAllStaffToggle", referralAllStaffSwitch);
			Register("BehaviorReferralOneLineNoteToggle", referralOneLineNoteSwitch);
			Register("DistrictNameLabel", districtNameLabel);
			Register("AppVersionLabel", appVersionLabel);
			Register("BuildDateLabel", buildDateLabel);
			Register("WebVersionLabel", webVersionLabel);
			Register("ClassicVersionLabel", classicVersionLabel);
			Register("YearLabel", yearLabel);

			this.PageView = scrollView;
			this.UserNameLabel = userNameLabel;
			this.ChangePasswordButton = changePasswordButton;
			this.ChangeEmailButton = changeEmailButton;
			this.NotificationPrefsButton = notificationPrefsButton;
			this.fingerprintStack = fingerprintStackLayout;
			this.fingerprintToggle = fingerprintSwitch;
			this.teacherStack = teacherStackLayout;
			this.classoomLabel = classroomHeaderLabel;
			this.studentPhotoToggle = studentPhotoSwitch;
			this.defaultAbsenceCodeLabel = absenceCodeLabel;
			this.DefaultAbsenceClear = absenceClearButton;
			this.gotoMyClassAtLogin = gotoMyClassSwitch;
			this.CommunicationLogStack = commLogStackLayout;
			this.CommLogLabel = commLogHeaderLabel;
			this.EntriesCreatedByAllStaffLabel = entriesAllStaffLabel;
			this.EntriesCreatedByAllStaffToggle = entriesAllStaffSwitch;
			this.CommLogNotesToggle = commLogNotesSwitch;
			this.BehaviorReferrallStack = referralStackLayout;
			this.BehaviorReferralLabel = referralHeaderLabel;
			this.BehaviorReferralAllStaffLabel = referralAllStaffLabel;
			this.BehaviorReferralAllStaffToggle = referralAllStaffSwitch;
			this.BehaviorReferralOneLineNoteToggle = referralOneLineNoteSwitch;
			this.DistrictNameLabel = districtNameLabel;
			this.AppVersionLabel = appVersionLabel;
			this.BuildDateLabel = buildDateLabel;
			this.WebVersionLabel = webVersionLabel;
			this.ClassicVersionLabel = classicVersionLabel;
			this.YearLabel = yearLabel;

			Content = mainStack;
		}

		private static Style FindStyle(string key)
		{
			// The indexer needs the key to exist in Application.Current resources, and the value
			// must be a Style for the cast to succeed.
			return (Style)Application.Current.Resources[key];
		}

		private static string Translate(string key)
		{
			// ProvideValue gets a null service provider here, so TranslateExtension must work
			// without one.
			return (string)((IMarkupExtension)new TranslateExtension { Text = key }).ProvideValue(null);
		}

		private static Label CreateGridLabel(string text)
		{
			return new Label
			{
				HorizontalOptions = LayoutOptions.StartAndExpand,
				Style = FindStyle("gridValue"),
				Text = text,
				VerticalOptions = LayoutOptions.Center
			};
		}

		private static Grid CreateGrid(int rowCount)
		{
			var grid = new Grid();
			for (int row = 0; row < rowCount; row++)
				grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
			// Column 0 takes the remaining width for labels and column 1 fits its control, so
			// CreateGrid(3) gives three auto-height rows in two columns.
			grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
			grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
			return grid;
		}

		private static void AddToGrid(Grid grid, View view, int row, int column)
		{
			Grid.SetRow(view, row);
			Grid.SetColumn(view, column);
			grid.Children.Add(view);
		}
	}
}
