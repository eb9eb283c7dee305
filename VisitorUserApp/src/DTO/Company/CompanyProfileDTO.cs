namespace VisitorUserApp.DTO.Company
{
    /// <summary>
    /// Company details shown on the contact page.
    /// </summary>
    public class CompanyProfileDTO
    {
        public string Name { get; set; }
        public string Address { get; set; }
        public string BusinessRegistrationNumber { get; set; }
        public string Email { get; set; }
        public string Phone { get; set; }
        public string WhatsApp { get; set; }
    }
}
