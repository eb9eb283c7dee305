/*
 * Describes a retail staff member: name, gender flag, nullable join date, whether appointments are
 * allowed, staff number, branch, photo and job title.
 */
using System;
namespace VisitorUserApp.DTO.Company
{
    public class RetailStaffDTO
    {
        public int Id { get; set; }
        public string Name { get; set; }
        public bool IsMale { get; set; }
        public DateTime? JoinedDate { get; set; }
        public bool AllowedAppoint { get; set; }
        public string StaffNo { get; set; }
        public int CompanyBranchId { get; set; }
        public string PhotoUrl { get; set; }
        public string JobTitle { get; set; }
    }
}
