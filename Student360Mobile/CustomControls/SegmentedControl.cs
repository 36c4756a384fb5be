/*
 * Lays out string labels as a grid of TabButtons, three per row, and tracks one selected index as
 * a bindable property. Setting TabButtonsSource rebuilds every tab. A tab click writes its index
 * back into SelectedTabIndex, whose change handler refreshes every tab's state and raises
 * SelectedTabIndexChanged with the index and the matching text. Color changes are pushed to the
 * existing tabs without a rebuild.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;

namespace Student360Mobile.CustomControls
{
    public class SelectedTabIndexEventArgs : EventArgs
    {
        public int SelectedTabIndex { get; set; }

        public string SelectedTabText { get; set; }
    }

    // A row of TabButtons, three to a line; one of them is the selected tab.
    public class SegmentedControl : Grid
    {
        public static readonly BindableProperty TabButtonsSourceProperty = BindableProperty.Create(nameof(TabButtonsSource), typeof(IEnumerable<string>), typeof(SegmentedControl), null, propertyChanged: (b, o, n) => ((SegmentedControl)b).BuildTabs());
        /// <summary>
        /// The default of -1 means no tab is selected. Because propertyChanged only runs when the
        /// value actually changes, clicking the tab that is already selected raises no event.
        /// </summary>
        public static readonly BindableProperty SelectedTabIndexProperty = BindableProperty.Create(nameof(SelectedTabIndex), typeof(int), typeof(SegmentedControl), -1, propertyChanged: (b, o, n) => ((SegmentedControl)b).OnSelectedTabIndexChanged());
        public static readonly BindableProperty PrimaryColorProperty = BindableProperty.Create(nameof(PrimaryColor), typeof(Color), typeof(SegmentedControl), Color.Blue, propertyChanged: (b, o, n) => ((SegmentedControl)b).UpdateColors());
        public static readonly BindableProperty SecondaryColorProperty = BindableProperty.Create(nameof(SecondaryColor), typeof(Color), typeof(SegmentedControl), Color.White, propertyChanged: (b, o, n) => ((SegmentedControl)b).UpdateColors());

        public event EventHandler<SelectedTabIndexEventArgs> SelectedTabIndexChanged;

        public SegmentedControl()
        {
            ColumnSpacing = 0;
            RowSpacing = 0;
        }

        public IEnumerable<string> TabButtonsSource
        {
            get => (IEnumerable<string>)GetValue(TabButtonsSourceProperty);
            set => SetValue(TabButtonsSourceProperty, value);
        }

        public int SelectedTabIndex
        {
            get => (int)GetValue(SelectedTabIndexProperty);
            set => SetValue(SelectedTabIndexProperty, value);
        }

        public Color PrimaryColor
        {
            get => (Color)GetValue(PrimaryColorProperty);
            set => SetValue(PrimaryColorProperty, value);
        }

        public Color SecondaryColor
        {
            get => (Color)GetValue(SecondaryColorProperty);
            set => SetValue(SecondaryColorProperty, value);
        }

        void BuildTabs()
        {
            Children.Clear();
            ColumnDefinitions.Clear();
            // A null source yields an empty control with no columns.
            var texts = TabButtonsSource?.ToList() ?? new List<string>();
            // At most three star columns are created, so one or two tabs share the full width,
            // while five tabs still get three columns.
            for (int column = 0; column < Math.Min(3, texts.Count); column++)
                ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
            for (int i = 0; i < texts.Count; i++)
            {
                var tab = new TabButton(texts[i], i, PrimaryColor, SecondaryColor, i == SelectedTabIndex);
                tab.TabButtonClicked += (s, e) => SelectedTabIndex = ((TabButton)s).TabIndex;
                // Tab i goes to column i % 3, row i / 3, so the fifth tab (i = 4) lands at column
                // 1, row 1. Rows are not defined explicitly, so the grid adds them implicitly.
                Children.Add(tab, i % 3, i / 3);
            }
        }

        void OnSelectedTabIndexChanged()
        {
            var tabs = Children.OfType<TabButton>().ToList();
            foreach (var tab in tabs)
                tab.UpdateTabButtonState(SelectedTabIndex);
            // This is null when no tab has the index, for example -1 or an index past the last
            // tab, and then SelectedTabText in the event is null.
            var selected = tabs.FirstOrDefault(t => t.TabIndex == SelectedTabIndex);
            SelectedTabIndexChanged?.Invoke(this, new SelectedTabIndexEventArgs { SelectedTabIndex = SelectedTabIndex, SelectedTabText = selected?.TabText });
        }

        void UpdateColors()
        {
            foreach (var tab in Children.OfType<TabButton>())
            {
                tab.UpdateTabButtonColors(PrimaryColor, SecondaryColor);
                // The current index is reapplied after the new colors reach each tab.
                tab.UpdateTabButtonState(SelectedTabIndex);
            }
        }
    }
}
