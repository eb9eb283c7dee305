/*
 * Holds opening and closing DateTimes for one DayOfWeek.
 */
using System;
namespace VisitorUserApp.DTO.Company
{
    public class OperationHourDTO
    {
        public DateTime OpenTime { get; set; }
        public DateTime CloseTime { get; set; }
        public DayOfWeek DayOfWeek { get; set; }
    }
}
