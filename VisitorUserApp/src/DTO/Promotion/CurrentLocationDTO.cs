namespace VisitorUserApp.DTO.Promotion
{
    /// <summary>
    /// Where the user is, sent with the company to find or log nearby promotions.
    /// </summary>
    public class CurrentLocationDTO
    {
        public string AppSub { get; set; }
        public int CompanyId { get; set; }
        public double Latitude { get; set; }
        public double Longitude { get; set; }
    }
}
