/*
 * A Xamarin.Forms page that lets a parent pick which family to work with, in one of two modes
 * chosen by the constructor flag. On appearing, it fills the cached family list in Globals if that
 * list is empty. With a single family, or no family outside the flag mode, it stores the family in
 * Globals and pushes the next page. Otherwise it builds one tappable gray row per family. Tapping
 * a row records the choice in Globals, resets NavigationCode to 0 and sends a MessagingCenter
 * message instead of navigating.
 */
using System;
using Xamarin.Forms;
using System.Threading.Tasks;
using Xamarin.Forms.Xaml;
using Student360Mobile.Helpers;
using Student360Mobile.Models;
using Student360Mobile.Resx;
using Acr.UserDialogs;
using System.Linq;

namespace Student360Mobile.Pages
{
	[XamlCompilation(XamlCompilationOptions.Compile)]

	public partial class HouseholdParentMultipleFamilies : ContentPage
	{
		/// <summary>
		/// Selects the flow: the header text, which page a single-family skip pushes, the status
		/// label on each row and which message a tap sends.
		/// </summary>
		private bool _isUHD = false;

		public HouseholdParentMultipleFamilies(bool isUHD)
		{
			_isUHD = isUHD;

			InitializeComponent();
		}


		protected override async void OnAppearing()
		{
			base.OnAppearing();

			await MakePage();
		}

		async Task MakePage()
		{
			UserDialogs.Instance.ShowLoading();
			stackList.IsVisible = false;

			// Every exit from this page sets NavigationCode to 0, so when the page appears again
			// it replaces the app's main page with StudentMasterDetailPage instead of showing the
			// list.
			if (Globals.NavigationCode == 0)
			{
				Application.Current.MainPage = new StudentMasterDetailPage();
			}
			else
			{
				// The list is fetched only when missing or empty, so an empty result is fetched
				// again on each appearance.
				if (Globals.onlineRegistrationFamilies == null || Globals.onlineRegistrationFamilies.Count == 0)
				{
					var OnlineRegistrationFamiliesTask = Globals.SisService.GetOnlineRegistrationFamilies(_isUHD);
					await Task.WhenAll(OnlineRegistrationFamiliesTask);
					Globals.onlineRegistrationFamilies = await OnlineRegistrationFamiliesTask;
				}

				// When the flag is set and the count is zero, no branch matches, and the page
				// shows an empty list under its header.
				if ((Globals.onlineRegistrationFamilies.Count == 1) && (_isUHD))
				{
					//skip this page and go to next.
					Globals.FamilyIdUHD = Globals.User.FamilyId;

					Globals.NavigationCode = 0;
					await Navigation.PushAsync(new UpdateHouseholdDataParent());
				}
				else if ((Globals.onlineRegistrationFamilies.Count == 1) && (!_isUHD))
				{
					//skip this page and go to next.
					Globals.FamilyIdUHD = Globals.onlineRegistrationFamilies.FirstOrDefault().FamilyId;
					Globals.ORParentType = Globals.onlineRegistrationFamilies.FirstOrDefault().ParentType;

					Globals.NavigationCode = 0;
					await Navigation.PushAsync(new OnlineRegDataFormList());
				}
				else if ((Globals.onlineRegistrationFamilies.Count == 0) && (!_isUHD))
				{
					Globals.FamilyIdUHD = Globals.User.FamilyId;
					Globals.ORParentType = "";

					Globals.NavigationCode = 0;
					await Navigation.PushAsync(new OnlineRegDataFormList());
				}

				// This runs even after one of the pushes above, so the list is still built on this
				// page underneath the pushed one.
				await bindDataToPage();

				this.Title = "Multiple Families";
			}

			UserDialogs.Instance.HideLoading();
		}


		async Task bindDataToPage()
		{
			stackList.IsVisible = true;
			FamilyListStack.Children.Clear();

			if (_isUHD)
			{
				HeaderLine1.Text = AppResources.MultipleFamilyMessage;
				HeaderLine2.IsVisible = false;
			}
			else
			{
				HeaderLine1.Text = AppResources.MultipleFamilyMessageOR1;

				var varORMessageTask = Globals.SisService.GetORYearGradeLevels(-1);
				await Task.WhenAll(varORMessageTask);
				string varORMessage = await varORMessageTask;

				// A message with "to" after its first character is treated as a range. For
				// example, "K to 5" gives Msg1 followed by "K to 5.".
				if ((!string.IsNullOrEmpty(varORMessage)) && (varORMessage.IndexOf("to") > 0))
				{
					HeaderLine1.Text = AppResources.MultipleFamilyMessageORLine1Msg1 + varORMessage + ".";
					HeaderLine2.Text = AppResources.MultipleFamilyMessageOR3;
				}
				else if ((!string.IsNullOrEmpty(varORMessage)) && (varORMessage.Length > 0))
				{
					HeaderLine1.Text = AppResources.MultipleFamilyMessageORLine1Msg2 + " " + varORMessage + ".";
					HeaderLine2.Text = AppResources.MultipleFamilyMessageOR4;
				}
				else
				{
					HeaderLine1.Text = AppResources.MultipleFamilyMessageORLine1Msg3;
					HeaderLine2.Text = AppResources.MultipleFamilyMessageOR1;
				}
			}

			foreach (var family in Globals.onlineRegistrationFamilies)
			{
				//create new row to hold family
				var boxViewDocGraph = new StackLayout { Orientation = StackOrientation.Vertical, Spacing = 0, BackgroundColor = Color.LightGray };

				//add wanted items to row
				boxViewDocGraph.Children.Add(new Label
				{
					Text = family.ParentType,
					Style = (Style)Application.Current.Resources["majorLabel"],
					HeightRequest = 30,
					BackgroundColor = Color.LightGray,
					VerticalOptions = LayoutOptions.Start,
					Margin = new Thickness(5, 5, 0, 0),
				});


				//get students that match current item

				string[] values_arr = family.StudentIds.Split(',');
				// StudentIds is comma-separated, and each trimmed id is compared with each
				// student's Id as a string. If an id has no match or has duplicates, the lookup
				// throws, the exception is swallowed, and that student is left out.
				foreach (string StudentId in values_arr)
				{
					try
					{
						string studentName = Globals.StudentList.Where(o => o.Id.ToString().Trim() == StudentId.Trim()).SingleOrDefault().FullName;

						boxViewDocGraph.Children.Add(new Label
						{
							Text = studentName,
							Style = (Style)Application.Current.Resources["sectionHeaderLabel"],
							HorizontalOptions = LayoutOptions.FillAndExpand,
							Margin = new Thickness(30, 3, 0, 0),
						});
					}
					catch
					{
					}
				}

				// The status label is shown only in the non-flag mode.
				if (!_isUHD)
				{
					boxViewDocGraph.Children.Add(new Label
					{
						Text = family.Status,
						Style = (Style)Application.Current.Resources["minorLabel"],
						HeightRequest = 30,
						BackgroundColor = Color.LightGray,
						VerticalOptions = LayoutOptions.Center,
						HorizontalOptions = LayoutOptions.EndAndExpand,
						Margin = new Thickness(15, 5, 0, 0),
					});
				}

				//create tap event for on click of row
				var tap = new TapGestureRecognizer();
				// The handler captures this iteration's family, so each row stores its own
				// FamilyId. In the non-flag mode it also stores ParentType before sending "PUSH".
				tap.Tapped += (s, e) =>
				{
					if (_isUHD)
					{
						Globals.FamilyIdUHD = family.FamilyId;

						Globals.NavigationCode = 0;
						MessagingCenter.Send(this, "GO");
					}
					else
					{
						Globals.FamilyIdUHD = family.FamilyId;

						Globals.NavigationCode = 0;
						Globals.ORParentType = family.ParentType;
						MessagingCenter.Send(this, "PUSH");
					}
				};

				boxViewDocGraph.GestureRecognizers.Add(tap);

				FamilyListStack.Children.Add(boxViewDocGraph);
			}
		}

	}
}
