/*
 * Shows a student's grades as tabs. When the page appears, it loads report card terms, the
 * schedule and school-year policies from the SIS service, then builds a Traditional tab, a
 * Standards tab or both. OnAppearing reloads only on the first appearance or after the selected
 * student's Id changes. A failed load resets _firstTime so the next appearance tries again.
 * GetGrades must finish before CreateTabs, which reads the fields it fills. While visible, the
 * page listens for "NOTC" messages and shows an alert, unsubscribing when it disappears.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

using Acr.UserDialogs;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using Student360Mobile.Models;
using Student360Mobile.Resx;
using Student360Mobile.Services;

namespace Student360Mobile.Pages {
	[XamlCompilation (XamlCompilationOptions.Compile)]
	public partial class GradesTabbedPage : TabbedPage{
		bool _firstTime;
		List<StudentSchedule> _grades;
		List<SiteYearTermCollection> _siteYearTerms;
		/// <summary>
		/// Id of the student whose grades were last loaded, compared in OnAppearing to detect a
		/// switch of student.
		/// </summary>
		int _oldStuId = 0;
		List<ReportCardTerm> _terms;
		SchoolYearPolicies _policies;
		public GradesTabbedPage() {
			InitializeComponent();

			_oldStuId = Globals.SelectedStudent.Id;
			_firstTime = true;

			SelectedTabColor = Color.White;
			UnselectedTabColor = IxroliaColors.SelectedMenuBackgroundColor;
			BarBackgroundColor = IxroliaColors.IxroliaBlue;
		}

		protected override async void OnAppearing (){
			base.OnAppearing ();

			MessagingCenter.Subscribe<VelneVoService> (this, "NOTC", (sender) => {
				DisplayAlert(AppResources.NOTC, AppResources.NOTCMessage, "OK");
			});

			if (Globals.StaffHomePressed) {
				// The page pops without animation, but the method still goes on to the reload
				// check below.
				await Navigation.PopAsync (false);
			}

			if (_firstTime || _oldStuId != Globals.SelectedStudent.Id){
				_firstTime = false;

				_oldStuId = Globals.SelectedStudent.Id;
				UserDialogs.Instance.ShowLoading ();
				try {
					await GetGrades ();
					CreateTabs ();
				} catch (Exception ex) {
					_firstTime = true;
					System.Diagnostics.Debug.WriteLine (ex);
				} finally {
					UserDialogs.Instance.HideLoading ();
				}

				if (Children == null) {
					await Navigation.PopAsync ();
				}
			}
		}

		protected override void OnDisappearing (){
			base.OnDisappearing ();
			MessagingCenter.Unsubscribe<VelneVoService> (this, "NOTC");
		}

		void CreateTabs(){
			Children.Clear ();

			bool showTraditionalTab = false;
			bool showStandardTab = false;
			foreach (var gradeGroup in _grades){
				if (gradeGroup.ShowTraditionalTab || Globals.DistrictLogin.V10){
					showTraditionalTab = true;
				}

				if (gradeGroup.ShowStandardTab){
					showStandardTab = true;
				}

				// Neither flag is ever cleared once set, so scanning can stop when both are true.
				if (showTraditionalTab && showStandardTab) {
					break;
				}
			}

			// When no group asks for either tab, including an empty schedule, the Traditional tab
			// is used so the page still gets a child.
			if (showTraditionalTab == false && showStandardTab == false) {
				showTraditionalTab = true;
			}

			if (Globals.DistrictLogin.V10) {
				// V10 grades are always shown in the Traditional tab.
				showTraditionalTab = true;
			}


			if (showTraditionalTab){
				Children.Add (new GradesTraditionalPage (_grades, _siteYearTerms, _policies){ IconImageSource = "traditionalicon.png" });
			}

			if (showStandardTab){
				Children.Add (new GradesStandardsPage (_grades, _terms, _policies){ IconImageSource = "standardsicon.png"  });
			}
		}

		async Task GetGrades () {
			var termsTask = Globals.SisService.GetReportCardTerms ();
			var gradesTask = Globals.SisService.GetStudentSchedule ();
			var policies = Globals.SisService.GetUserSchoolYearPolicies ();
			// The policies request runs alongside these two and is awaited only at the end of the
			// method.
			await Task.WhenAll (termsTask, gradesTask);

			_grades = await gradesTask;
			_terms = await termsTask;

			_siteYearTerms = new List<SiteYearTermCollection>();
			foreach (var grade in _grades){
				// Adds one collection per distinct school name and site year pair, so three
				// schedule rows from the same school and year give one entry.
				if (_siteYearTerms.Any (s => s.SchoolName == grade.SchoolName && s.SiteYearId == grade.SiteYearId) == false) {
					_siteYearTerms.Add(new SiteYearTermCollection {
						SchoolName = grade.SchoolName,
						SiteYearId = grade.SiteYearId,
						ReportCardTerms = new List<ReportCardTerm> ()
					});
				}
			}
			foreach (var siteYear in _siteYearTerms) {
				// Terms are requested one site year at a time, each awaited before the next.
				siteYear.ReportCardTerms = await Globals.SisService.GetReportCardTerms (siteYearId: siteYear.SiteYearId).ConfigureAwait (true);
			}

			_policies = await policies;
			// A null policies result is replaced with an empty message so the child pages always
			// receive an object.
			if (_policies == null){
				_policies = new SchoolYearPolicies {
					S360GradesMessage = String.Empty
				};
			}
		}
	}
}
