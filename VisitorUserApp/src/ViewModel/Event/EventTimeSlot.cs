/*
 * Holds one event time slot for data binding: the event's id and view model, a start time, and an
 * optional end time.
 */
using System;
using System.ComponentModel;

namespace VisitorUserApp.ViewModel.Event
{
    public class EventTimeSlot : INotifyPropertyChanged
    {
        public int EventId { get; set; }
        public EventViewModel Event { get; set; }
        public DateTime StartTime { get; set; }
        public DateTime? EndTime { get; set; }

        public event PropertyChangedEventHandler PropertyChanged;
    }
}
