/*
 * Asks for one staff member's availability on a date, for a service duration and a service product
 * id.
 */
using System;
namespace VisitorUserApp.DTO.Company
{
    public class StaffAvailabilityRequestDTO
    {
        public string StaffId { get; set; }
        public DateTime SelectedDate { get; set; }
        public int ServiceDuration { get; set; }
        public int ServiceProductId { get; set; }
    }
}
