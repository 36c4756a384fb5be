using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.AppCenter.Analytics;
using Newtonsoft.Json;
using Student360Mobile.Helpers;
using Student360Mobile.Interfaces;
using Student360Mobile.Models;
using Student360Mobile.Pages;
using Student360Mobile.Resx;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace Student360Mobile
{
    /// <summary>
    /// Shared helpers for pages, view models and services (also the Android project's DebugTrace).
    /// </summary>
    public static class Utilities
    {
        // No privacy policy address is in the code; this placeholder (same example domain as the
        // feedback address) must be replaced with the real one.
        private const string PrivacyPolicyUrl = "https://sisvendor.example/privacy-policy";

        #region Diagnostics

        public static void DebugTrace(this string message)
        {
            System.Diagnostics.Debug.WriteLine(message);
        }

        public static void DebugTrace(string message, string detail) => DebugTrace(message + ": " + detail);

        public static void TrackEvent(string name, string page = "", string method = "", int line = 0)
        {
            DebugTrace(name);
            Analytics.TrackEvent(name, new Dictionary<string, string>
            {
                { "Page", page },
                { "Method", method },
                { "Line", line.ToString() }
            });
        }

        public static string GetVersionString()
        {
            return AppInfo.VersionString;
        }

        /// <summary>
        /// Date the app assembly was written. Throws where the assembly has no file path; the
        /// callers then hide the build label.
        /// </summary>
        public static string GetBuildDate()
        {
            return File.GetLastWriteTime(typeof(Utilities).Assembly.Location).ToString("MM/dd/yyyy");
        }

        #endregion

        #region Host, session and culture

        public static async Task<string> SerializeHost(HostType host)
        {
            return await Task.Run(() => JsonConvert.SerializeObject(host));
        }

        public static async Task<HostType> DeserializeHost(string host)
        {
            return await Task.Run(() => JsonConvert.DeserializeObject<HostType>(host));
        }

        /// <summary>
        /// Saves the district and lets KickstartPage look it up and open the login page.
        /// </summary>
        public static async Task GoToLogin(HostType host)
        {
            Settings.CurrentHost = await SerializeHost(host);
            Globals.CurrentHost = host;
            Application.Current.MainPage = new KickstartPage();
        }

        public static Task Logout()
        {
            Globals.Clear();
            Application.Current.MainPage = new KickstartPage();
            return Task.CompletedTask;
        }

        /// <summary>
        /// Splits DistrictLogin.OneSISVersion ("10.4.2") into OneSISVersionMajor and OneSISVersionMinor.
        /// </summary>
        public static void SetOneSISVersions()
        {
            string[] parts = (Globals.DistrictLogin.OneSISVersion ?? "").Split('.');
            int.TryParse(parts[0], out int major);
            int minor = 0;
            if (parts.Length > 1)
            {
                int.TryParse(parts[1], out minor);
            }
            Globals.DistrictLogin.OneSISVersionMajor = major;
            Globals.DistrictLogin.OneSISVersionMinor = minor;
        }

        public static void SetCulture(string language)
        {
            var ci = new System.Globalization.CultureInfo(language);
            AppResources.Culture = ci;
            DependencyService.Get<ILocalize>()?.SetLocale(ci);
        }

        /// <summary>
        /// Asks once whether to sign in with the fingerprint and enrols it (as the settings switch does).
        /// </summary>
        public static async Task AskFingerprint()
        {
            IBiometricPopupInterface loader = DependencyService.Get<IBiometricPopupInterface>();
            if (!loader.BiometricAvailable())
            {
                return;
            }

            Settings.AskFingerprint = false;
            if (await Application.Current.MainPage.DisplayAlert(AppResources.FingerScan, AppResources.ScanFinger, AppResources.Yes, AppResources.No))
            {
                await loader.Authenticate("", "", "", "Cancel");
                Settings.UseFingerprint = loader.IsAuthenticated;
            }
        }

        /// <summary>
        /// Staff need only the host's eForms switch; parents and students also need the district's.
        /// </summary>
        public static bool EFormsActivated(bool staff)
        {
            return Globals.CurrentHost.EnableEForms && (staff || Globals.DistrictLogin.ActivateEForms);
        }

        #endregion

        #region Students

        /// <summary>
        /// Gives every student in Globals.StudentList its enrollment, photo and a display name.
        /// </summary>
        public static void SetupStudentList()
        {
            if (Globals.StudentList == null)
            {
                return;
            }

            foreach (Student student in Globals.StudentList)
            {
                var enrollments = (Globals.StudentEnrollments ?? new List<StudentEnrollment>()).Where(e => e.StudentId == student.Id);
                student.CurrentEnrollment = enrollments.FirstOrDefault(e => e.PrimaryEnrollment) ?? enrollments.FirstOrDefault() ?? student.CurrentEnrollment;

                if (string.IsNullOrEmpty(student.DisplayName))
                {
                    student.DisplayName = student.FirstName + " " + student.LastName;
                }

                if (!string.IsNullOrEmpty(student.Picture))
                {
                    student.image = ImageFromBase64(student.Picture, true);
                }
            }
        }

        public static void FormatStudentNameForStaff()
        {
            Student student = Globals.SelectedStudent;
            student.DisplayName = FormatName(student.FirstName, student.MiddleName, student.LastName, student.NickName, Globals.StaffGeneralPreferences);
        }

        public static void FormatStudentNameForStaffAttendance(ClassroomAttendance student)
        {
            student.DisplayName = FormatName(student.FirstName, student.MiddleName, student.LastName, student.NickName, Globals.StaffGeneralPreferences);
        }

        public static Task<List<StudentSearchResult>> SetupSearchResults(List<StudentSearchResult> students, GeneralPreferences preferences)
        {
            foreach (StudentSearchResult student in students)
            {
                student.DisplayName = FormatName(student.FirstName, student.MiddleName, student.LastName, student.NickName, preferences);
            }
            students.Sort();
            return Task.FromResult(students);
        }

        /// <summary>
        /// Staff name format, as the communication log builds it: LNF "Last, First", FILN "F Last",
        /// FNLI "First L", other "First Last"; nickname in quotes and middle name (SEN whole,
        /// SFL initial) after the first name.
        /// </summary>
        private static string FormatName(string first, string middle, string last, string nick, GeneralPreferences prefs)
        {
            string name = prefs.StudentNameFormat == "LNF" ? last + ", " : "";
            name += prefs.StudentNameFormat == "FILN" ? Initial(first) : first;

            if (prefs.ShowNickname && !string.IsNullOrEmpty(nick))
            {
                name += " \"" + nick + "\"";
            }

            if (prefs.StudentMiddleNameFormat == "SEN" && !string.IsNullOrEmpty(middle))
            {
                name += " " + middle;
            }
            else if (prefs.StudentMiddleNameFormat == "SFL" && !string.IsNullOrEmpty(middle))
            {
                name += " " + Initial(middle);
            }

            if (prefs.StudentNameFormat == "FNLI")
            {
                name += " " + Initial(last);
            }
            else if (prefs.StudentNameFormat != "LNF")
            {
                name += " " + last;
            }

            return name;
        }

        private static string Initial(string name)
        {
            return string.IsNullOrEmpty(name) ? "" : name.Substring(0, 1);
        }

        #endregion

        #region Online registration

        /// <summary>
        /// Makes the packet form with this sequence the current one and returns the page name
        /// RedirectToNextPrevious opens (empty when there is no such form: back to the list).
        /// </summary>
        public static string OnlineRegistrationNavigate(int sequence)
        {
            var form = Globals.ORUserPackets.OnlineRegistrationForms.FirstOrDefault(o => o.Sequence == sequence);
            if (form == null)
            {
                return string.Empty;
            }

            Globals.ORCurrentWorkingFormId = form.Id;
            Globals.ORCurrentWorkingFormName = form.ScreenName;
            Globals.ORCurrentWorkingSeq = sequence + 1;
            Globals.ORStudent = new OnlineRegistrationStudentDTO();
            Globals.ORNewItem = false;

            switch (form.ScreenName.ToLower().Replace("(system)", "").Trim())
            {
                case "household addresses":
                case "addresses":
                    return "OnlineRegHouseholdAddressUpdate";
                case "student information":
                    return "OnlineRegStudentInfoUpdate";
                case "emergency contacts":
                    return "OnlineRegEmergencyContactUpdate";
                case "non-resident parents":
                    return "OnlineRegNonResidentParentUpdate";
                case "household parents":
                case "parent/contact information":
                    return "OnlineRegHouseholdParentUpdate";
                case "health/medical":
                    return "health/medical";
                default:
                    return "OnlineRegCustomForm";
            }
        }

        #endregion

        #region Validation

        /// <summary>
        /// An empty value passes; otherwise a 10-digit number such as (555) 123-4567.
        /// </summary>
        public static bool PhoneValidation(this string phone)
        {
            return string.IsNullOrEmpty(phone) || Regex.IsMatch(phone.Trim(), @"^\(?\d{3}\)?[-. ]?\d{3}[-. ]?\d{4}$");
        }

        /// <summary>
        /// An empty value passes; otherwise it must be a valid address.
        /// </summary>
        public static bool EmailValidation(string email)
        {
            return string.IsNullOrEmpty(email) || IsValidEmail(email);
        }

        public static bool IsValidEmail(string email)
        {
            return !string.IsNullOrEmpty(email) && Regex.IsMatch(email.Trim(), @"^[^@\s]+@[^@\s]+\.[^@\s]+$");
        }

        /// <summary>
        /// An empty value passes; otherwise a whole number.
        /// </summary>
        public static bool NumberOnlyValidation(string value)
        {
            return string.IsNullOrEmpty(value) || Regex.IsMatch(value.Trim(), @"^-?\d+$");
        }

        #endregion

        #region Views, fonts and images

        public static string BoldFont()
        {
            return FontResource("BoldFont");
        }

        /// <summary>
        /// The app's "RegularFont" resource; without one, null (the platform's default font).
        /// </summary>
        public static string RegularFont()
        {
            return FontResource("RegularFont");
        }

        private static string FontResource(string key)
        {
            return Application.Current.Resources.TryGetValue(key, out object font) ? font as string : null;
        }

        /// <summary>
        /// Photo, name and school of the given student (Globals.SelectedStudent by default), for the top of student pages.
        /// </summary>
        public static View SmallHeader(Student student = null)
        {
            student = student ?? Globals.SelectedStudent;
            var header = new Grid
            {
                Padding = new Thickness(10, 5),
                ColumnDefinitions =
                {
                    new ColumnDefinition { Width = GridLength.Auto },
                    new ColumnDefinition { Width = GridLength.Star }
                }
            };

            header.Children.Add(new Image
            {
                Source = student.image ?? ImageSource.FromFile("NoPhoto.png"),
                Aspect = Aspect.AspectFill,
                WidthRequest = 35,
                HeightRequest = 35
            }, 0, 0);

            header.Children.Add(new StackLayout
            {
                Spacing = 0,
                VerticalOptions = LayoutOptions.Center,
                Children =
                {
                    new Label { Text = student.DisplayName, Style = (Style)Application.Current.Resources["majorLabel"] },
                    new Label { Text = student.SchoolEnroll, Style = (Style)Application.Current.Resources["minorLabel"] }
                }
            }, 1, 0);

            return header;
        }

        public static ImageSource ImageFromBase64(string base64, bool usePlaceholder)
        {
            if (string.IsNullOrEmpty(base64))
            {
                return usePlaceholder ? ImageSource.FromFile("NoPhoto.png") : null;
            }

            byte[] bytes = Convert.FromBase64String(base64);
            return ImageSource.FromStream(() => new MemoryStream(bytes));
        }

        /// <summary>
        /// Base64 of an image made from data (a photo); null for a file image such as the placeholder.
        /// </summary>
        public static string ImageSourceToBase64(ImageSource source)
        {
            if (!(source is StreamImageSource streamSource))
            {
                return null;
            }

            using (Stream stream = streamSource.Stream(CancellationToken.None).Result)
            using (var memory = new MemoryStream())
            {
                stream.CopyTo(memory);
                return Convert.ToBase64String(memory.ToArray());
            }
        }

        public static WebViewSource CreateHtmlFromString(string html)
        {
            return new HtmlWebViewSource
            {
                Html = "<html><head><meta name=\"viewport\" content=\"width=device-width, initial-scale=1\"></head><body>" + html + "</body></html>"
            };
        }

        public static T DeepClone<T>(T source)
        {
            return JsonConvert.DeserializeObject<T>(JsonConvert.SerializeObject(source));
        }

        public static async Task PushAlertPageAsync(string title, string message, string criticalText)
        {
            await Application.Current.MainPage.Navigation.PushModalAsync(new NavigationPage(new AlertModalPage(title, message, criticalText)));
        }

        #endregion

        #region Documents and outside apps

        /// <summary>
        /// Saves the Base64 file to the device and opens it in a viewer app.
        /// </summary>
        public static async Task ShowDocument(string fileName, string base64, string mimeType)
        {
            string path = await DependencyService.Get<ISaveAndLoad>().SaveTextAsync(fileName, Convert.FromBase64String(base64));
            DependencyService.Get<IDocumentViewer>().ShowDocumentFile(path, mimeType);
        }

        public static async Task SendEmail(string to, string subject, string body = "")
        {
            try
            {
                await Email.ComposeAsync(new EmailMessage(subject, body, to));
            }
            catch (FeatureNotSupportedException)
            {
                await Application.Current.MainPage.DisplayAlert(AppResources.NoEmail, AppResources.NoEmailMessage, "OK");
            }
        }

        public static void MakeCall(string phone)
        {
            PhoneDialer.Open(phone);
        }

        public static async Task OpenMap(string address)
        {
            await Map.OpenAsync(new Placemark { Thoroughfare = address });
        }

        public static async Task GoToStore()
        {
            await Launcher.OpenAsync(new Uri("https://play.google.com/store/apps/details?id=" + AppInfo.PackageName));
        }

        public static async Task ShowPrivacyPolicy()
        {
            await Browser.OpenAsync(new Uri(PrivacyPolicyUrl));
        }

        #endregion
    }
}
