/*
 * Builds, in code, the template for one entry of the behavior referral form. Each entry has a
 * date/time entry with a CURRENT button, location, room/bus, functional-motivation and course
 * fields, a reason editor and a student list. Lookup lists, selections, visibility and enabled
 * state bind to the page view model, found under the name vm. Date text, room/bus, description and
 * students bind to the form item itself. Date focus and the CURRENT button are handled by the
 * page, and styles come from page resources with the application's as fallback.
 */
using System.ComponentModel;
using Acr.UserDialogs;
using Plugin.Media;
using Plugin.Media.Abstractions;
using Student360Mobile.ViewModels;
using Xamarin.Forms;
using iOS = Xamarin.Forms.PlatformConfiguration.iOSSpecific;
using Xamarin.Forms.Xaml;

namespace Student360Mobile.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class BehaviorReferralDetailPage : ContentPage
    {
        /// <summary>
        /// Parameterless constructor; InitializeComponent here is the page's code-built layout
        /// method, which also creates the view model.
        /// </summary>
        public BehaviorReferralDetailPage ()
        {
            InitializeComponent();
        }

        private sealed partial class DetailFormTemplate
        {
            /// <summary>
            /// Owning page, used to reach its view model, event handlers, student template and
            /// resources.
            /// </summary>
            internal BehaviorReferralDetailPage root;

            /// <summary>
            /// Called by the DataTemplate for each entry in the page's formData, so each call
            /// returns a new set of controls.
            /// </summary>
            internal object LoadDataTemplate()
            {
                // Looks up the view model the page registered as vm in its name scope. Bindings
                // with source: vm target it, while bindings without a source resolve against the
                // form item this layout is bound to.
                var vm = root.FindByName<object>("vm");

                var dateTimeLabel = new Label
                {
                    Style = GetStyle("gridLabel"),
                    Text = "Date/Time *",
                    StyleId = "DateTimeLabel"
                };

                var dateTimeEntry = new Entry
                {
                    Style = GetStyle("minorEntry"),
                    HorizontalOptions = LayoutOptions.Fill,
                    HorizontalTextAlignment = TextAlignment.Start,
                    VerticalOptions = LayoutOptions.Center,
                    WidthRequest = 250
                };
                dateTimeEntry.SetBinding(Entry.TextProperty, new Binding("DateDisplay"));
                // Focusing the entry and pressing CURRENT are both handled by the page's own
                // methods.
                dateTimeEntry.Focused += root.DateTime_Focused;

                var currentButton = new Button
                {
                    HeightRequest = 50,
                    HorizontalOptions = LayoutOptions.End,
                    Padding = new Thickness(8),
                    Text = "CURRENT",
                    VerticalOptions = LayoutOptions.Center
                };
                currentButton.Clicked += root.DateTimeCurrentButton_Clicked;

                var dateTimeRow = new StackLayout
                {
                    Orientation = StackOrientation.Horizontal,
                    Children = { dateTimeEntry, currentButton }
                };

                var dateTimeSection = new StackLayout
                {
                    Orientation = StackOrientation.Vertical,
                    Children = { dateTimeRow }
                };

                var locationLabel = new Label
                {
                    Text = "Location *",
                    Style = GetStyle("gridLabel")
                };

                var locationPicker = new Picker
                {
                    Title = "",
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    ItemDisplayBinding = new Binding("CodeDescription", BindingMode.TwoWay),
                    Style = GetStyle("minorPicker"),
                    VerticalOptions = LayoutOptions.Center
                };
                // Items and selection come from the view model, and each lookup item is displayed
                // by its CodeDescription.
                locationPicker.SetBinding(Picker.ItemsSourceProperty, new Binding("LocationLookUp", source: vm));
                locationPicker.SetBinding(Picker.SelectedItemProperty, new Binding("LocationLookUpItem", source: vm));
                // On iOS the selection is committed when the picker closes, not while its wheel
                // scrolls.
                locationPicker.SetValue(iOS.Picker.UpdateModeProperty, iOS.UpdateMode.WhenFinished);

                var roomBusLabel = new Label
                {
                    Text = "Room/Bus",
                    Style = GetStyle("gridLabel")
                };
                // The room/bus, functional-motivation and course fields show only while V9Only is
                // true. Label and control each carry this binding so they hide together.
                roomBusLabel.SetBinding(VisualElement.IsVisibleProperty, new Binding("V9Only", source: vm));

                var roomBusEntry = new Entry
                {
                    MaxLength = 20,
                    Style = GetStyle("minorEntry"),
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    VerticalOptions = LayoutOptions.Center
                };
                roomBusEntry.SetBinding(VisualElement.IsVisibleProperty, new Binding("V9Only", source: vm));
                // RoomBus is written back to the form item and capped at 20 characters.
                roomBusEntry.SetBinding(Entry.TextProperty, new Binding("RoomBus", BindingMode.TwoWay));

                var functionalMotivationLabel = new Label
                {
                    Text = "Functional Motivation",
                    Style = GetStyle("gridLabel")
                };
                functionalMotivationLabel.SetBinding(VisualElement.IsVisibleProperty, new Binding("V9Only", source: vm));

                var functionalMotivationPicker = new Picker
                {
                    Title = "",
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    ItemDisplayBinding = new Binding("CodeDescription", BindingMode.TwoWay),
                    Style = GetStyle("minorPicker"),
                    VerticalOptions = LayoutOptions.Center
                };
                functionalMotivationPicker.SetBinding(VisualElement.IsVisibleProperty, new Binding("V9Only", source: vm));
                functionalMotivationPicker.SetBinding(Picker.SelectedItemProperty, new Binding("FunctionalMotivationLookUpItem", source: vm));
                functionalMotivationPicker.SetBinding(Picker.ItemsSourceProperty, new Binding("FunctionalMotivationLookUp", source: vm));
                functionalMotivationPicker.SetValue(iOS.Picker.UpdateModeProperty, iOS.UpdateMode.WhenFinished);

                var courseLabel = new Label
                {
                    Text = "Course",
                    Style = GetStyle("gridLabel")
                };
                courseLabel.SetBinding(VisualElement.IsVisibleProperty, new Binding("V9Only", source: vm));

                var coursePicker = new Picker
                {
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    ItemDisplayBinding = new Binding("CodeDescription", BindingMode.TwoWay),
                    Title = "",
                    Style = GetStyle("minorPicker"),
                    VerticalOptions = LayoutOptions.Center
                };
                coursePicker.SetBinding(Picker.SelectedItemProperty, new Binding("CourseLookUpItem", source: vm));
                coursePicker.SetBinding(VisualElement.IsVisibleProperty, new Binding("V9Only", source: vm));
                coursePicker.SetBinding(Picker.ItemsSourceProperty, new Binding("CourseLookUp", source: vm));
                coursePicker.SetValue(iOS.Picker.UpdateModeProperty, iOS.UpdateMode.WhenFinished);

                var reasonLabel = new Label
                {
                    Style = GetStyle("gridLabel")
                };
                // The reason label's text comes from the view model rather than being fixed.
                reasonLabel.SetBinding(Label.TextProperty, new Binding("ReasonDescriptionPlaceHolder", source: vm));

                // The description allows up to 2000 characters and grows taller as text is typed.
                var descriptionEditor = new Editor
                {
                    MaxLength = 2000,
                    AutoSize = EditorAutoSizeOption.TextChanges,
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    Style = GetStyle("minorEntry"),
                    VerticalOptions = LayoutOptions.StartAndExpand
                };
                descriptionEditor.SetBinding(Editor.TextProperty, new Binding("Description", BindingMode.TwoWay));

                var studentsLayout = new StackLayout
                {
                    Margin = new Thickness(0, 20, 0, 0)
                };
                // One row for each entry in the item's Students, drawn with the page's student
                // template.
                studentsLayout.SetBinding(BindableLayout.ItemsSourceProperty, new Binding("Students"));
                BindableLayout.SetItemTemplate(studentsLayout, root.CreateStudentItemTemplate());

                var layout = new StackLayout
                {
                    Children =
                    {
                        dateTimeLabel,
                        dateTimeSection,
                        locationLabel,
                        locationPicker,
                        roomBusLabel,
                        roomBusEntry,
                        functionalMotivationLabel,
                        functionalMotivationPicker,
                        courseLabel,
                        coursePicker,
                        reasonLabel,
                        descriptionEditor,
                        studentsLayout
                    }
                };
                // FormEnable on the view model turns the whole entry on or off at once.
                layout.SetBinding(VisualElement.IsEnabledProperty, new Binding("FormEnable", source: vm));

                // A name scope on the returned layout registers the date/time label as
                // DateTimeLabel, so that name resolves within this entry's controls.
                var nameScope = new Xamarin.Forms.Internals.NameScope();
                Xamarin.Forms.Internals.NameScope.SetNameScope(layout, nameScope);
                ((Xamarin.Forms.Internals.INameScope)nameScope).RegisterName("DateTimeLabel", dateTimeLabel);

                return layout;
            }

            /// <summary>
            /// Checks the page's resources first, then the application's. As built in
            /// InitializeComponent the page dictionary holds only the IsEmpty converter, so these
            /// style keys resolve from the application.
            /// </summary>
            private Style GetStyle(string key)
            {
                if (root.Resources != null && root.Resources.TryGetValue(key, out var value))
                    return (Style)value;
                return (Style)Application.Current.Resources[key];
            }
        }
    }
}
