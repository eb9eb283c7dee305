/*
 * Code-behind for the appointment creation page, reacting to focus, choice, unfocus and tap events
 * from its XAML controls. Text fields are highlighted while focused or while they hold text, and
 * both unfocusing and picking a choice ask the bound CreateAppointmentPageModel to search for
 * hosts through FindHostAsync. The start and end date and time pickers correct each other on
 * unfocus so the start does not come after the end. Tapping a staff row hands that host to the
 * page model through SelectHost, so the page model must be the BindingContext.
 */
using System;
using VisitorUserApp.CustomControl;
using VisitorUserApp.PageModel.Appointment;
using VisitorUserApp.DTO.Company;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.PancakeView;
using Xamarin.Forms.Xaml;

namespace VisitorUserApp.Page.Appointment
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class CreateAppointmentPage : ContentPage
	{
		/// <summary>
		/// Public fields that point at the XAML-named controls; the constructor fills them, and the
		/// picker handlers read and write through them.
		/// </summary>
		public DatePicker _datePickerFrom;
		public DatePicker _datePickerTo;
		public TimePicker _timePickerFrom;
		public TimePicker _timePickerTo;
		public Label _reasonVisit;
		public PancakeView _branchCake;

		public CreateAppointmentPage()
		{
			InitializeComponent();
			// These assignments must follow InitializeComponent, because the named controls are
			// only created there.
			_datePickerFrom = DatePickerFrom;
			_datePickerTo = DatePickerTo;
			_timePickerFrom = TimePickerFrom;
			_timePickerTo = TimePickerTo;
            _reasonVisit = ReasonVisit;
            _branchCake = branchCake;
		}

        private void MaterialTextField_Focused(object sender, FocusEventArgs e)
        {
            // Blue border on the enclosing PancakeView plus a tinted background marks the field as
            // active.
            if (sender is XF.Material.Forms.UI.MaterialTextField)
            {
                var entry = sender as XF.Material.Forms.UI.MaterialTextField;
                if (entry.Parent.Parent is PancakeView  parent)
                {
                    parent.Border.Color = Color.FromHex("#2680EB");
                }
                entry.BackgroundColor = Color.FromHex("#F3F1FF");
            }
        }

        private async void MaterialTextField_Unfocused(object sender, FocusEventArgs e)
        {
            if (sender is XF.Material.Forms.UI.MaterialTextField)
            {
                var entry = sender as XF.Material.Forms.UI.MaterialTextField;
                // The host search runs on every unfocus, before the styling check, so it happens
                // even when the field is left empty.
                await (BindingContext as CreateAppointmentPageModel).FindHostAsync();
                // A field that still holds text keeps its highlight, and only an empty field goes
                // back to the grey border and white background.
                if (!string.IsNullOrEmpty(entry.Text))
                {
                    return;
                }
                if (entry.Parent is PancakeView parent)
                {
                    parent.Border.Color = Color.FromHex("#CCCCCC");
                }
                entry.BackgroundColor = Color.FromHex("#FFFFFF");

            }
        }


        private void TimePickerFrom_Unfocused(object sender, FocusEventArgs e)
        {
            try
            {
                // Equal times also count as a conflict, so the end is pushed forward even when
                // both times are the same.
                if (_timePickerFrom.Time.TotalSeconds >= _timePickerTo.Time.TotalSeconds)
                {
                    // The new end is the start plus two hours, capped at 23:59:59 when that would
                    // reach midnight. For example, a start of 10:00 gives 12:00, and a start of
                    // 22:30 gives 24:30, which becomes 23:59:59.
                    _timePickerTo.Time = (_timePickerFrom.Time.Add(TimeSpan.FromHours(2)).TotalHours >= 24 ? new TimeSpan(23, 59, 59) : new TimeSpan(_timePickerFrom.Time.Add(TimeSpan.FromHours(2)).Ticks)) < (new TimeSpan(0)) ? new TimeSpan(0) : (_timePickerFrom.Time.Add(TimeSpan.FromHours(2)).Ticks < (new TimeSpan(0).Ticks)) ? new TimeSpan(0) : (_timePickerFrom.Time.Add(TimeSpan.FromHours(2)).TotalHours >= 24 ? new TimeSpan(23, 59, 59) : new TimeSpan(_timePickerFrom.Time.Add(TimeSpan.FromHours(2)).Ticks));
                }
            }
            catch (Exception)
            {
            }
        }

        private void TimePickerTo_Unfocused(object sender, FocusEventArgs e)
        {
            try
            {
                if (_timePickerFrom.Time.TotalSeconds >= _timePickerTo.Time.TotalSeconds)
                {
                    // The new start is the end minus two hours, floored at 00:00. For example, an
                    // end of 15:00 gives 13:00, and an end of 01:00 gives 00:00. Any exception is
                    // swallowed, leaving the times unchanged.
                    _timePickerFrom.Time = (_timePickerTo.Time.Add(TimeSpan.FromHours(-2)).Ticks >= 0 ? new TimeSpan(_timePickerTo.Time.Add(TimeSpan.FromHours(-2)).Ticks) : new TimeSpan(0)) < (new TimeSpan(0)) ? new TimeSpan(0) : (_timePickerTo.Time.Add(TimeSpan.FromHours(-2)).Ticks >= 0 ? new TimeSpan(_timePickerTo.Time.Add(TimeSpan.FromHours(-2)).Ticks) : new TimeSpan(0));
                }
            }
            catch (Exception)
            {
            }
        }

        private void DatePickerTo_Unfocused(object sender, FocusEventArgs e)
        {
            try
            {
                // When the end date is on or before the start date, the start moves to match it,
                // so the range collapses to a single day.
                if (_datePickerFrom.Date >= _datePickerTo.Date)
                {
                    _datePickerFrom.Date = _datePickerTo.Date;
                }
            }
            catch (Exception)
            {
            }
        }

        private void DatePickerFrom_Unfocused(object sender, FocusEventArgs e)
        {
            try
            {
                // Mirror of the end-date handler: the end date is pulled up to the start date.
                if (_datePickerFrom.Date >= _datePickerTo.Date)
                {
                    _datePickerTo.Date = _datePickerFrom.Date;
                }
            }
            catch (Exception)
            {
            }
        }

        private async void MaterialTextField_ChoiceSelected(object sender, SelectedItemChangedEventArgs e)
        {
            if (sender is XF.Material.Forms.UI.MaterialTextField)
            {
                var entry = sender as XF.Material.Forms.UI.MaterialTextField;
                // An empty selection leaves the styling untouched and starts no search.
                if (string.IsNullOrEmpty(entry.Text))
                {
                    return;
                }
                if (entry.Parent is PancakeView parent)
                {
                    parent.Border.Color = Color.FromHex("#2680EB");
                }
                entry.BackgroundColor = Color.FromHex("#F3F1FF");

                // Searches only run once the text has at least two characters.
                if (!string.IsNullOrEmpty(entry.Text) && entry.Text.Length >= 2)
                {
                    await (BindingContext as CreateAppointmentPageModel).FindHostAsync();
                }
            }
        }

        private void ListView_ItemTapped(object sender, ItemTappedEventArgs e)
        {
            var vm = BindingContext as CreateAppointmentPageModel;
            // The tapped item is taken as a StaffDTO. Its Id is passed as a string, together with
            // the Name, to the page model's SelectHost.
            var staff = e.Item as StaffDTO;

            vm.SelectHost(staff.Name, staff.Id.ToString());
        }
    }
}
