/*
 * Asks for a branch's time slots on a selected date, for one product and an int Duration.
 */
using System;

namespace VisitorUserApp.DTO.Company
{
    public class BranchTimeSlotRequestDTO
    {
        public string CompanyBranchId { get; set; }
        public int Duration { get; set; }
        public DateTime SelectedDate { get; set; }
        public int ProductId { get; set; }
    }
}
