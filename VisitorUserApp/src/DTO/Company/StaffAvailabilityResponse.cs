/*
 * Represents one timeslot of a staff member, with a lock flag and a background color for display.
 */
using System;
using Xamarin.Forms;

namespace VisitorUserApp.DTO.Company
{
    public class StaffAvailabilityResponse
    {        
        public string StaffId { get; set; }
        public DateTime Timeslot { get; set; }
        public bool IsLocked { get; set; }

        /// <summary>
        /// Formats Timeslot as a 24-hour hour and minute and drops the date, so a slot at 14:05
        /// shows as "14:05".
        /// </summary>
        public string TimeSlotTime
        {
            get
            {
                return Timeslot.ToString("HH:mm");
            }
        }
        public Color BackgroundColor { get; set; }
    }
}
