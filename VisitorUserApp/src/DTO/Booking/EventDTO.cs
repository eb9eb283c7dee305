/*
 * Describes an event with its time slots, capacity, register and participant counts, floor, room,
 * organisers, wifi flag, image and RegistrationStatus.
 */
using System.Collections.Generic;
using VisitorUserApp.ViewModel.Event;

namespace VisitorUserApp.DTO.Booking
{
    public class EventDTO
    {
        public int EventId { get; set; }
        public string Title { get; set; }
        public List<EventTimeSlot> EventTimeSlots { get; set; }
        public int MaxCapacity { get; set; }
        /// <summary>
        /// Participant and register counts are separate ints, and nothing in this class ties them
        /// to MaxCapacity.
        /// </summary>
        public int CurrentNumberofParticipant { get; set; }
        public int CurrentNumberofRegister { get; set; }
        public string Floor { get; set; }
        public string Room { get; set; }
        public string Description { get; set; }
        public List<Organiser> EventOrganisers { get; set; }
        public bool IsWifiProvided { get; set; }
        public string ImageUrl { get; set; }
        public RegistrationStatus Status { get; set; }
    }
}
