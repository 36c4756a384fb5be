/*
 * Builds in code the grid used as each linked student's row, binding every child to the row's own
 * item. FindStaticResource resolves the converter keys, looking in page resources before
 * application resources.
 */
using Acr.UserDialogs;
using Student360Mobile.Services;
using Student360Mobile.CustomControls;
using Student360Mobile.Models;
using Student360Mobile.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Student360Mobile.Pages
{
    public partial class OnlineRegHouseholdParentUpdate : ContentPage
    {
        // Row shown for each student linked to a parent: the student's name and an unlink action
        private Grid CreateStudentLinkView()
        {
            var grid = new Grid();
            // BoolReverse hides the whole row while RemoveStudentFromContact is true, so removed
            // students disappear without leaving the list.
            grid.SetBinding(VisualElement.IsVisibleProperty,
                new Binding("RemoveStudentFromContact", converter: (IValueConverter)FindStaticResource("BoolReverse")));

            grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            // The name column takes the remaining width; the following columns size to their
            // content.
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });

            var studentNameLabel = new UnderlineableLabel();
            Grid.SetRow(studentNameLabel, 0);
            Grid.SetColumn(studentNameLabel, 0);
            studentNameLabel.SetBinding(Label.TextProperty, "StudentName");
            studentNameLabel.SetValue(UnderlineableLabel.UnderlinedProperty, true);
            studentNameLabel.LineBreakMode = LineBreakMode.WordWrap;

            var goToLinkTap = new TapGestureRecognizer();
            goToLinkTap.Tapped += StudentNameTaped_GoToLink;
            // Binding CommandParameter to "." hands the tap handler the row's bound item.
            goToLinkTap.SetBinding(TapGestureRecognizer.CommandParameterProperty, ".");
            studentNameLabel.GestureRecognizers.Add(goToLinkTap);
            grid.Children.Add(studentNameLabel);

            var unlinkLabel = new UnderlineableLabel();
            Grid.SetRow(unlinkLabel, 0);
            Grid.SetColumn(unlinkLabel, 1);
            // Calls TranslateExtension directly with a null service provider to get the localized
            // text for this key.
            unlinkLabel.Text = (string)((IMarkupExtension)new TranslateExtension { Text = "UnlinkStudent" }).ProvideValue(null);
            // DisabledColor picks the colour from DisableUnlink, with "blue" as its parameter.
            unlinkLabel.SetBinding(Label.TextColorProperty,
                new Binding("DisableUnlink", converter: (IValueConverter)FindStaticResource("DisabledColor"), converterParameter: "blue"));
            unlinkLabel.SetValue(UnderlineableLabel.UnderlinedProperty, true);
            unlinkLabel.LineBreakMode = LineBreakMode.WordWrap;
            // The unlink action is hidden entirely when DisableUnlink is true.
            unlinkLabel.SetBinding(VisualElement.IsVisibleProperty,
                new Binding("DisableUnlink", converter: (IValueConverter)FindStaticResource("BoolReverse")));

            var deleteTap = new TapGestureRecognizer();
            deleteTap.Tapped += StudentNameTaped_Delete;
            deleteTap.SetBinding(TapGestureRecognizer.CommandParameterProperty, ".");
            unlinkLabel.GestureRecognizers.Add(deleteTap);
            grid.Children.Add(unlinkLabel);

            return grid;
        }

        /// <summary>
        /// Page resources take precedence; the application dictionary is consulted only when the
        /// page has no such key.
        /// </summary>
        private object FindStaticResource(string key)
        {
            if (Resources != null && Resources.TryGetValue(key, out var value))
                return value;
            return Application.Current.Resources[key];
        }
    }
}
