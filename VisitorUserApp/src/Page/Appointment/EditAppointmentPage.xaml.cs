/*
 * Code-behind for an appointment editing page that keeps references to its XAML date, time and
 * reason controls in public fields, highlights material text fields while focused, and keeps the
 * from/to pickers in order. When one picker of a pair loses focus, the other is moved if the range
 * is not ascending. When a text field loses focus, the binding context's host lookup runs before
 * the highlight is cleared.
 */
using System;
using VisitorUserApp.PageModel.Appointment;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Xamarin.Forms.Maps;
using Xamarin.Forms.PancakeView;
using XF.Material.Forms.UI;

namespace VisitorUserApp.Page.Appointment
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class EditAppointmentPage : ContentPage
    {
        public DatePicker _datePickerFrom;
        public DatePicker _datePickerTo;
        public TimePicker _timePickerFrom;
        public TimePicker _timePickerTo;
        public Label _reasonVisit;
        public EditAppointmentPage()
        {
            InitializeComponent();
            // The named XAML elements are assigned only by InitializeComponent, so these copies
            // must come after it.
            _datePickerFrom = DatePickerFrom;
            _datePickerTo = DatePickerTo;
            _timePickerFrom = TimePickerFrom;
            _timePickerTo = TimePickerTo;
            _reasonVisit = ReasonVisit;
        }

        private void MaterialTextField_Focused(object sender, FocusEventArgs e)
        {
            if (sender is MaterialTextField)
            {
                MaterialTextField tf = sender as MaterialTextField;
                // The highlight border is looked for two levels up from the text field; if that
                // ancestor is not a PancakeView, only the background changes.
                PancakeView pancakeView = tf.Parent.Parent as PancakeView;
                if (pancakeView != null)
                {
                    pancakeView.Border.Color = Color.FromHex("#2680EB");
                }
                tf.BackgroundColor = Color.FromHex("#F3F1FF");
                
            }
        }
        private async void MaterialTextField_Unfocused(object sender, FocusEventArgs e)
        {
            if (sender is MaterialTextField)
            {
                MaterialTextField tf = sender as MaterialTextField;

                // The host lookup is awaited on every unfocus, before the text check, so it runs
                // whether or not the field has text.
                await (this.BindingContext as CreateAppointmentPageModel).FindHostAsync();
                // A field with text keeps its focused colours.
                if(!string.IsNullOrEmpty(tf.Text))
                {
                    return;
                }
                PancakeView pancakeView = tf.Parent as PancakeView;
                if ( pancakeView != null)
                {
                    pancakeView.Border.Color = Color.FromHex("#CCCCCC");
                }
                tf.BackgroundColor = Color.FromHex("#FFFFFF");
                
            }
        }
            


        private void TimePickerFrom_Unfocused(object sender, FocusEventArgs e)
        {
            try
            {
                // Equal times count as out of order, so the end time is always moved past the
                // start time.
                if(_timePickerFrom.Time.TotalSeconds>=_timePickerTo.Time.TotalSeconds)
                {
                    var addtime = _timePickerFrom.Time.Add(TimeSpan.FromHours(2));
                    // End becomes start plus two hours, capped at 23:59:59 because the pickers
                    // hold a time of day: 10:00 gives 12:00, and 23:00 gives 25 hours, so
                    // 23:59:59.
                    TimeSpan maxtimeSpan = (addtime.TotalHours >= 24) ? new TimeSpan(23, 59, 59) : new TimeSpan(_timePickerFrom.Time.Add(TimeSpan.FromHours(2)).Ticks);
                    var time1 = (_timePickerFrom.Time.Add(TimeSpan.FromHours(2)).Ticks < 0) ? new TimeSpan(0L) : maxtimeSpan;

                    _timePickerTo.Time = time1;
                }
                
            }
            catch (Exception) { }
        }

        private void TimePickerTo_Unfocused(object sender, FocusEventArgs e)
        {
            try
            {
                if (_timePickerFrom.Time.TotalSeconds >= _timePickerTo.Time.TotalSeconds)
                {
                    // Start becomes end minus two hours, floored at midnight: 13:00 gives 11:00,
                    // and 01:00 gives minus one hour, so 00:00.
                    var time = (_timePickerTo.Time.Add(TimeSpan.FromHours(-2)).Ticks >= 0) ? new TimeSpan(_timePickerTo.Time.Add(TimeSpan.FromHours(-2)).Ticks) : new TimeSpan(0L);

                    _timePickerFrom.Time = time;
                }
            }
            catch (Exception) { }
        }

        private void DatePickerTo_Unfocused(object sender, FocusEventArgs e)
        {
            try
            {
                // Unlike the times, equal dates are allowed; the start date is pulled back to
                // match the end date.
                if (_datePickerFrom.Date >= _datePickerTo.Date)
                {
                    _datePickerFrom.Date = _datePickerTo.Date;
                }
            }
            catch (Exception) { }
        }
        private void DatePickerFrom_Unfocused(object sender, FocusEventArgs e)
        {
            try
            {
                // The end date is pushed forward to match the start date.
                if(_datePickerFrom.Date >= _datePickerTo.Date)
                {
                    _datePickerTo.Date = _datePickerFrom.Date;
                }
                
            }catch (Exception) { }
        }

        private async void MaterialTextField_ChoiceSelected(object sender, SelectedItemChangedEventArgs e)
        {
        }
    }
}
