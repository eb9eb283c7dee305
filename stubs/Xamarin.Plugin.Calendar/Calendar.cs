// Stands in for Xamarin.Plugin.Calendar (Xamarin.Plugin.Calendar.Controls.Calendar): a month of days under a header
// (HeaderSectionTemplate, bound to the calendar), the selected day's events (EventTemplate, or EmptyTemplate when there
// are none) and a footer. A tapped day becomes SelectedDate and runs DayTappedCommand with that date.
using System;
using System.Collections;
using System.Globalization;
using System.Windows.Input;
using Xamarin.Forms;
using Xamarin.Plugin.Calendar.Models;

namespace Xamarin.Plugin.Calendar.Controls
{
    /// <summary>
    /// Days are labels in a seven-column grid that always starts on Sunday, with no days of the
    /// neighbouring months, no event dots and no today outline. TodayOutlineColor,
    /// SelectedDateColor, MonthLabelColor, SwipeToChangeMonthEnabled and SwipeUpToHideEnabled are
    /// stored but never read, whereas the plugin uses them to outline today, colour the selected
    /// date and swipe between months.
    /// </summary>
    public class Calendar : ContentView
    {
        public static readonly BindableProperty MonthProperty = BindableProperty.Create(nameof(Month), typeof(int), typeof(Calendar), DateTime.Today.Month, BindingMode.TwoWay, propertyChanged: OnMonthYearChanged);
        public static readonly BindableProperty YearProperty = BindableProperty.Create(nameof(Year), typeof(int), typeof(Calendar), DateTime.Today.Year, BindingMode.TwoWay, propertyChanged: OnMonthYearChanged);
        public static readonly BindableProperty MonthTextProperty = BindableProperty.Create(nameof(MonthText), typeof(string), typeof(Calendar), null);
        public static readonly BindableProperty SelectedDateProperty = BindableProperty.Create(nameof(SelectedDate), typeof(DateTime), typeof(Calendar), DateTime.Today, BindingMode.TwoWay, propertyChanged: OnDaysChanged);
        public static readonly BindableProperty EventsProperty = BindableProperty.Create(nameof(Events), typeof(EventCollection), typeof(Calendar), null, propertyChanged: OnDaysChanged);
        public static readonly BindableProperty DayTappedCommandProperty = BindableProperty.Create(nameof(DayTappedCommand), typeof(ICommand), typeof(Calendar), null);
        public static readonly BindableProperty DaysTitleColorProperty = BindableProperty.Create(nameof(DaysTitleColor), typeof(Color), typeof(Calendar), Color.Default, propertyChanged: OnDaysChanged);
        public static readonly BindableProperty DeselectedDayTextColorProperty = BindableProperty.Create(nameof(DeselectedDayTextColor), typeof(Color), typeof(Calendar), Color.Default, propertyChanged: OnDaysChanged);
        public static readonly BindableProperty MonthLabelColorProperty = BindableProperty.Create(nameof(MonthLabelColor), typeof(Color), typeof(Calendar), Color.Default);
        public static readonly BindableProperty SelectedDateColorProperty = BindableProperty.Create(nameof(SelectedDateColor), typeof(Color), typeof(Calendar), Color.Default);
        public static readonly BindableProperty SelectedDayTextColorProperty = BindableProperty.Create(nameof(SelectedDayTextColor), typeof(Color), typeof(Calendar), Color.Default, propertyChanged: OnDaysChanged);
        public static readonly BindableProperty SelectedDayBackgroundColorProperty = BindableProperty.Create(nameof(SelectedDayBackgroundColor), typeof(Color), typeof(Calendar), Color.Default, propertyChanged: OnDaysChanged);
        public static readonly BindableProperty TodayOutlineColorProperty = BindableProperty.Create(nameof(TodayOutlineColor), typeof(Color), typeof(Calendar), Color.Default);
        public static readonly BindableProperty SwipeToChangeMonthEnabledProperty = BindableProperty.Create(nameof(SwipeToChangeMonthEnabled), typeof(bool), typeof(Calendar), true);
        public static readonly BindableProperty SwipeUpToHideEnabledProperty = BindableProperty.Create(nameof(SwipeUpToHideEnabled), typeof(bool), typeof(Calendar), false);
        public static readonly BindableProperty HeaderSectionTemplateProperty = BindableProperty.Create(nameof(HeaderSectionTemplate), typeof(DataTemplate), typeof(Calendar), null, propertyChanged: OnTemplateChanged);
        public static readonly BindableProperty FooterSectionTemplateProperty = BindableProperty.Create(nameof(FooterSectionTemplate), typeof(DataTemplate), typeof(Calendar), null, propertyChanged: OnTemplateChanged);
        public static readonly BindableProperty EventTemplateProperty = BindableProperty.Create(nameof(EventTemplate), typeof(DataTemplate), typeof(Calendar), null, propertyChanged: OnDaysChanged);
        public static readonly BindableProperty EmptyTemplateProperty = BindableProperty.Create(nameof(EmptyTemplate), typeof(DataTemplate), typeof(Calendar), null, propertyChanged: OnDaysChanged);

        private readonly ContentView _header = new ContentView();
        private readonly Grid _days = new Grid { ColumnSpacing = 0, RowSpacing = 0 };
        private readonly StackLayout _events = new StackLayout();
        private readonly ContentView _footer = new ContentView();

        public Calendar()
        {
            PrevMonthCommand = new Command(() => ShiftMonth(-1));
            NextMonthCommand = new Command(() => ShiftMonth(1));
            for (var i = 0; i < 7; i++)
            {
                _days.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
            }

            Content = new StackLayout { Children = { _header, _days, _events, _footer } };
            MonthText = MonthName(Month);
            BuildDays();
        }

        public ICommand PrevMonthCommand { get; }

        public ICommand NextMonthCommand { get; }

        public int Month
        {
            get => (int)GetValue(MonthProperty);
            set => SetValue(MonthProperty, value);
        }

        public int Year
        {
            get => (int)GetValue(YearProperty);
            set => SetValue(YearProperty, value);
        }

        public string MonthText
        {
            get => (string)GetValue(MonthTextProperty);
            set => SetValue(MonthTextProperty, value);
        }

        public DateTime SelectedDate
        {
            get => (DateTime)GetValue(SelectedDateProperty);
            set => SetValue(SelectedDateProperty, value);
        }

        public EventCollection Events
        {
            get => (EventCollection)GetValue(EventsProperty);
            set => SetValue(EventsProperty, value);
        }

        public ICommand DayTappedCommand
        {
            get => (ICommand)GetValue(DayTappedCommandProperty);
            set => SetValue(DayTappedCommandProperty, value);
        }

        public Color DaysTitleColor
        {
            get => (Color)GetValue(DaysTitleColorProperty);
            set => SetValue(DaysTitleColorProperty, value);
        }

        public Color DeselectedDayTextColor
        {
            get => (Color)GetValue(DeselectedDayTextColorProperty);
            set => SetValue(DeselectedDayTextColorProperty, value);
        }

        public Color MonthLabelColor
        {
            get => (Color)GetValue(MonthLabelColorProperty);
            set => SetValue(MonthLabelColorProperty, value);
        }

        public Color SelectedDateColor
        {
            get => (Color)GetValue(SelectedDateColorProperty);
            set => SetValue(SelectedDateColorProperty, value);
        }

        public Color SelectedDayTextColor
        {
            get => (Color)GetValue(SelectedDayTextColorProperty);
            set => SetValue(SelectedDayTextColorProperty, value);
        }

        public Color SelectedDayBackgroundColor
        {
            get => (Color)GetValue(SelectedDayBackgroundColorProperty);
            set => SetValue(SelectedDayBackgroundColorProperty, value);
        }

        public Color TodayOutlineColor
        {
            get => (Color)GetValue(TodayOutlineColorProperty);
            set => SetValue(TodayOutlineColorProperty, value);
        }

        public bool SwipeToChangeMonthEnabled
        {
            get => (bool)GetValue(SwipeToChangeMonthEnabledProperty);
            set => SetValue(SwipeToChangeMonthEnabledProperty, value);
        }

        public bool SwipeUpToHideEnabled
        {
            get => (bool)GetValue(SwipeUpToHideEnabledProperty);
            set => SetValue(SwipeUpToHideEnabledProperty, value);
        }

        public DataTemplate HeaderSectionTemplate
        {
            get => (DataTemplate)GetValue(HeaderSectionTemplateProperty);
            set => SetValue(HeaderSectionTemplateProperty, value);
        }

        public DataTemplate FooterSectionTemplate
        {
            get => (DataTemplate)GetValue(FooterSectionTemplateProperty);
            set => SetValue(FooterSectionTemplateProperty, value);
        }

        public DataTemplate EventTemplate
        {
            get => (DataTemplate)GetValue(EventTemplateProperty);
            set => SetValue(EventTemplateProperty, value);
        }

        public DataTemplate EmptyTemplate
        {
            get => (DataTemplate)GetValue(EmptyTemplateProperty);
            set => SetValue(EmptyTemplateProperty, value);
        }

        private static string MonthName(int month) => month >= 1 && month <= 12 ? CultureInfo.CurrentCulture.DateTimeFormat.GetMonthName(month) : null;

        private static View CreateView(DataTemplate template)
        {
            var content = template?.CreateContent();
            return content as View ?? (content as ViewCell)?.View;
        }

        private void ShiftMonth(int months)
        {
            var first = new DateTime(Year, Month, 1).AddMonths(months);
            Year = first.Year;
            Month = first.Month;
        }

        private void TapDay(DateTime date)
        {
            SelectedDate = date;
            if (DayTappedCommand?.CanExecute(date) == true)
            {
                DayTappedCommand.Execute(date);
            }
        }

        private void BuildDays()
        {
            _days.Children.Clear();
            _days.RowDefinitions.Clear();
            if (Month < 1 || Month > 12 || Year < 1 || Year > 9999)
            {
                return;
            }

            var names = CultureInfo.CurrentCulture.DateTimeFormat.AbbreviatedDayNames;
            for (var i = 0; i < 7; i++)
            {
                _days.Children.Add(new Label { Text = names[i], TextColor = DaysTitleColor, HorizontalTextAlignment = TextAlignment.Center }, i, 0);
            }

            var first = new DateTime(Year, Month, 1);
            var offset = (int)first.DayOfWeek;
            for (var day = 0; day < DateTime.DaysInMonth(Year, Month); day++)
            {
                var date = first.AddDays(day);
                var selected = date == SelectedDate.Date;
                var label = new Label
                {
                    Text = date.Day.ToString(),
                    HorizontalTextAlignment = TextAlignment.Center,
                    TextColor = selected ? SelectedDayTextColor : DeselectedDayTextColor,
                    BackgroundColor = selected ? SelectedDayBackgroundColor : Color.Default
                };
                label.GestureRecognizers.Add(new TapGestureRecognizer { Command = new Command(() => TapDay(date)) });
                _days.Children.Add(label, (offset + day) % 7, 1 + (offset + day) / 7);
            }

            BuildEvents();
        }

        private void BuildEvents()
        {
            _events.Children.Clear();
            ICollection items = null;
            Events?.TryGetValue(SelectedDate.Date, out items);
            if (items == null || items.Count == 0)
            {
                var empty = CreateView(EmptyTemplate);
                if (empty != null)
                {
                    _events.Children.Add(empty);
                }

                return;
            }

            foreach (var item in items)
            {
                var view = CreateView(EventTemplate);
                if (view != null)
                {
                    view.BindingContext = item;
                    _events.Children.Add(view);
                }
            }
        }

        private static void OnMonthYearChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var calendar = (Calendar)bindable;
            calendar.MonthText = MonthName(calendar.Month);
            calendar.BuildDays();
        }

        private static void OnDaysChanged(BindableObject bindable, object oldValue, object newValue)
        {
            ((Calendar)bindable).BuildDays();
        }

        private static void OnTemplateChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var calendar = (Calendar)bindable;
            var header = CreateView(calendar.HeaderSectionTemplate);
            if (header != null)
            {
                header.BindingContext = calendar;
            }

            calendar._header.Content = header;
            calendar._footer.Content = CreateView(calendar.FooterSectionTemplate);
        }
    }
}
