/*
 * Holds an event's details for the event list and details pages. Only IsRegEvent, IsUnRegEvent and
 * ShowCapacityStatus raise PropertyChanged, so only these three update a bound view after the item
 * is shown. A change to any other property is not announced to bindings.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using VisitorUserApp.DTO.Booking;

namespace VisitorUserApp.ViewModel.Event
{
    /// <summary>
    /// An event as the event list and details show it. IsRegEvent and IsUnRegEvent choose which
    /// of the register and unregister buttons is visible.
    /// </summary>
    public class EventViewModel : INotifyPropertyChanged
    {
        /// <summary>
        /// The register and unregister flags are stored apart, and neither setter touches the
        /// other. Both can therefore be true, or both false, unless the caller sets them together.
        /// </summary>
        private bool _isRegEvent;
        private bool _isUnRegEvent;
        private bool _showCapacityStatus;

        public int EventId { get; set; }
        public string Name { get; set; }
        public string Description { get; set; }
        public string ImageUrl { get; set; }
        public string FloorNumber { get; set; }
        public string RoomNumber { get; set; }
        public int CurrentNumberofParticipant { get; set; }
        public int CurrentNumberofRegistor { get; set; }
        public int MaximumNumberofVisitor { get; set; }
        public DateTime FirstEventDateTimeFrom { get; set; }
        /// <summary>
        /// EventDateTime and OrganiserName have no initializer, so they stay null until they are
        /// assigned. Readers must handle null.
        /// </summary>
        public List<EventTimeSlot> EventDateTime { get; set; }
        public List<Organiser> OrganiserName { get; set; }
        public RegistrationStatus RegistrationStatus { get; set; }
        public bool IsRegEvent
        {
            get => _isRegEvent;
            set
            {
                _isRegEvent = value;
                OnPropertyChanged();
            }
        }
        public bool IsUnRegEvent
        {
            get => _isUnRegEvent;
            set
            {
                _isUnRegEvent = value;
                OnPropertyChanged();
            }
        }
        public bool IsWifiProvided { get; set; }
        /// <summary>
        /// Raises PropertyChanged, because the details page sets it once the event is shown.
        /// </summary>
        public bool ShowCapacityStatus
        {
            get => _showCapacityStatus;
            set
            {
                _showCapacityStatus = value;
                OnPropertyChanged();
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// CallerMemberName supplies the calling setter's property name. With no subscriber the
        /// event is null and nothing is raised.
        /// </summary>
        private void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
