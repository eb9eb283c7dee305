/*
 * Holds a user's event and visit appointments as two lists.
 */
using System.Collections.Generic;

namespace VisitorUserApp.DTO.Booking
{
    public class BookingListDTO
    {
        public List<EventAppointmentDTO> EventAppointments { get; set; }
        public List<VisitAppointmentDTO> VisitAppointments { get; set; }

        /// <summary>
        /// Both lists start empty rather than null, so callers can add to or iterate either one
        /// without checking.
        /// </summary>
        public BookingListDTO()
        {
            EventAppointments = new List<EventAppointmentDTO>();
            VisitAppointments = new List<VisitAppointmentDTO>();
        }
    }
}
