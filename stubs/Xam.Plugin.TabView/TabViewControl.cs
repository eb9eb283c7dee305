// Stands in for Xam.Plugin.TabView (Xam.Plugin.TabView.TabViewControl): a row of tab headers over the selected tab's
// content. A tapped header selects its tab; a change of SelectedTabIndex shows that tab and raises PositionChanged.
using System;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Reflection;
using Xamarin.Forms;

namespace Xam.Plugin.TabView
{
    /// <summary>
    /// Each tab's content sits in one grid and is shown only while its index is selected. Headers
    /// are plain labels with no icon, underline or swiping. HeaderIconSize, IsSwipeEnabled and the
    /// underline colour and thickness are stored but never read, whereas the plugin draws header
    /// icons and a selection underline and swipes between tabs.
    /// </summary>
    [ContentProperty(nameof(ItemSource))]
    public class TabViewControl : ContentView
    {
        public static readonly BindableProperty SelectedTabIndexProperty = BindableProperty.Create(nameof(SelectedTabIndex), typeof(int), typeof(TabViewControl), 0, BindingMode.TwoWay, propertyChanged: OnSelectedTabIndexChanged);
        public static readonly BindableProperty HeaderBackgroundColorProperty = BindableProperty.Create(nameof(HeaderBackgroundColor), typeof(Color), typeof(TabViewControl), Color.Default);
        public static readonly BindableProperty HeaderSelectionUnderlineColorProperty = BindableProperty.Create(nameof(HeaderSelectionUnderlineColor), typeof(Color), typeof(TabViewControl), Color.Default);
        public static readonly BindableProperty HeaderSelectionUnderlineThicknessProperty = BindableProperty.Create(nameof(HeaderSelectionUnderlineThickness), typeof(double), typeof(TabViewControl), 5d);
        public static readonly BindableProperty HeaderTabTextColorProperty = BindableProperty.Create(nameof(HeaderTabTextColor), typeof(Color), typeof(TabViewControl), Color.Default);
        public static readonly BindableProperty HeaderTabTextFontFamilyProperty = BindableProperty.Create(nameof(HeaderTabTextFontFamily), typeof(string), typeof(TabViewControl), null);
        public static readonly BindableProperty HeaderTabTextFontSizeProperty = BindableProperty.Create(nameof(HeaderTabTextFontSize), typeof(double), typeof(TabViewControl), 14d);
        public static readonly BindableProperty IsSwipeEnabledProperty = BindableProperty.Create(nameof(IsSwipeEnabled), typeof(bool), typeof(TabViewControl), true);
        public static readonly BindableProperty TabSizeOptionProperty = BindableProperty.Create(nameof(TabSizeOption), typeof(GridLength), typeof(TabViewControl), GridLength.Star);

        private readonly Grid _headers = new Grid { ColumnSpacing = 0 };
        private readonly Grid _contents = new Grid();

        public TabViewControl()
        {
            _headers.SetBinding(BackgroundColorProperty, new Binding(nameof(HeaderBackgroundColor), source: this));
            ItemSource = new ObservableCollection<TabItem>();
            ItemSource.CollectionChanged += ItemSource_CollectionChanged;
            Content = new StackLayout { Spacing = 0, Children = { _headers, _contents } };
        }

        public event EventHandler<PositionChangedEventArgs> PositionChanged;

        public ObservableCollection<TabItem> ItemSource { get; }

        public int SelectedTabIndex
        {
            get => (int)GetValue(SelectedTabIndexProperty);
            set => SetValue(SelectedTabIndexProperty, value);
        }

        public Color HeaderBackgroundColor
        {
            get => (Color)GetValue(HeaderBackgroundColorProperty);
            set => SetValue(HeaderBackgroundColorProperty, value);
        }

        public Color HeaderSelectionUnderlineColor
        {
            get => (Color)GetValue(HeaderSelectionUnderlineColorProperty);
            set => SetValue(HeaderSelectionUnderlineColorProperty, value);
        }

        public double HeaderSelectionUnderlineThickness
        {
            get => (double)GetValue(HeaderSelectionUnderlineThicknessProperty);
            set => SetValue(HeaderSelectionUnderlineThicknessProperty, value);
        }

        public Color HeaderTabTextColor
        {
            get => (Color)GetValue(HeaderTabTextColorProperty);
            set => SetValue(HeaderTabTextColorProperty, value);
        }

        public string HeaderTabTextFontFamily
        {
            get => (string)GetValue(HeaderTabTextFontFamilyProperty);
            set => SetValue(HeaderTabTextFontFamilyProperty, value);
        }

        public double HeaderTabTextFontSize
        {
            get => (double)GetValue(HeaderTabTextFontSizeProperty);
            set => SetValue(HeaderTabTextFontSizeProperty, value);
        }

        public bool IsSwipeEnabled
        {
            get => (bool)GetValue(IsSwipeEnabledProperty);
            set => SetValue(IsSwipeEnabledProperty, value);
        }

        public GridLength TabSizeOption
        {
            get => (GridLength)GetValue(TabSizeOptionProperty);
            set => SetValue(TabSizeOptionProperty, value);
        }

        public void SelectLast()
        {
            SelectedTabIndex = ItemSource.Count - 1;
        }

        protected override void OnBindingContextChanged()
        {
            base.OnBindingContextChanged();
            foreach (var item in ItemSource)
            {
                SetInheritedBindingContext(item, BindingContext);
            }
        }

        private void ItemSource_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (e.OldItems != null)
            {
                foreach (TabItem item in e.OldItems)
                {
                    item.PropertyChanged -= TabItem_PropertyChanged;
                }
            }

            if (e.NewItems != null)
            {
                foreach (TabItem item in e.NewItems)
                {
                    item.PropertyChanged += TabItem_PropertyChanged;
                    SetInheritedBindingContext(item, BindingContext);
                }
            }

            Build();
        }

        private void TabItem_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == TabItem.ContentProperty.PropertyName)
            {
                Build();
            }
        }

        private void Build()
        {
            _headers.Children.Clear();
            _headers.ColumnDefinitions.Clear();
            _contents.Children.Clear();
            for (var i = 0; i < ItemSource.Count; i++)
            {
                var index = i;
                var item = ItemSource[i];
                var header = new Label { HorizontalTextAlignment = TextAlignment.Center };
                header.SetBinding(Label.TextProperty, new Binding(nameof(TabItem.HeaderText), source: item));
                header.SetBinding(Label.TextColorProperty, new Binding(nameof(HeaderTabTextColor), source: this));
                header.SetBinding(Label.FontFamilyProperty, new Binding(nameof(HeaderTabTextFontFamily), source: this));
                header.SetBinding(Label.FontSizeProperty, new Binding(nameof(HeaderTabTextFontSize), source: this));
                header.GestureRecognizers.Add(new TapGestureRecognizer { Command = new Command(() => SelectedTabIndex = index) });
                _headers.ColumnDefinitions.Add(new ColumnDefinition { Width = TabSizeOption });
                _headers.Children.Add(header, i, 0);
                if (item.Content != null)
                {
                    item.Content.IsVisible = i == SelectedTabIndex;
                    _contents.Children.Add(item.Content);
                }
            }
        }

        private static void OnSelectedTabIndexChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var tabView = (TabViewControl)bindable;
            for (var i = 0; i < tabView.ItemSource.Count; i++)
            {
                if (tabView.ItemSource[i].Content != null)
                {
                    tabView.ItemSource[i].Content.IsVisible = i == (int)newValue;
                }
            }

            tabView.PositionChanged?.Invoke(tabView, NewPositionChangedEventArgs((int)oldValue, (int)newValue));
        }

        private static PositionChangedEventArgs NewPositionChangedEventArgs(int previousPosition, int currentPosition)
        {
            // Forms keeps this constructor for its own views; the tab view raises the same event args as they do.
            return (PositionChangedEventArgs)Activator.CreateInstance(typeof(PositionChangedEventArgs), BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public, null, new object[] { previousPosition, currentPosition }, null);
        }
    }
}
