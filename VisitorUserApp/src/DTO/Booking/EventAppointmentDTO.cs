/*
 * Event entry of BookingListDTO, holding the title, time slots, capacity, register and participant
 * counts, floor, room, organisers, wifi flag, image and RegistrationStatus.
 */
using System;
using System.Collections.Generic;
using VisitorUserApp.ViewModel.Event;

namespace VisitorUserApp.DTO.Booking
{
    public class EventAppointmentDTO
    {
        public int EventId { get; set; }
        public string Title { get; set; }
        /// <summary>
        /// FirstEventDateTimeFrom is the one field EventDTO lacks; every other field matches
        /// EventDTO's.
        /// </summary>
        public DateTime FirstEventDateTimeFrom { get; set; }
        public List<EventTimeSlot> EventTimeSlots { get; set; }
        public int MaxCapacity { get; set; }
        public int CurrentNumberofRegister { get; set; }
        public int CurrentNumberofParticipant { get; set; }
        public string Floor { get; set; }
        public string Room { get; set; }
        public string Description { get; set; }
        public List<Organiser> EventOrganisers { get; set; }
        public bool IsWifiProvided { get; set; }
        public string ImageUrl { get; set; }
        public RegistrationStatus Status { get; set; }
    }
}
