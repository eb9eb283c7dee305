using System.Collections.Generic;

namespace VisitorUserApp.DTO.Company
{
    /// <summary>
    /// A branch of the company with its weekly opening hours; LogoUrl is relative to the photo
    /// domain.
    /// </summary>
    public class BranchDTO
    {
        public int Id { get; set; }
        public string Name { get; set; }
        public string Address { get; set; }
        public string Tagline { get; set; }
        public string LogoUrl { get; set; }
        public int SubIndustryId { get; set; }
        public string SubIndustryName { get; set; }
        public List<OperationHourDTO> OperationHours { get; set; }
    }
}
