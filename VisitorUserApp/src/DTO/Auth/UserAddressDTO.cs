namespace VisitorUserApp.DTO.Auth
{
    /// <summary>
    /// A delivery address of the user; the city is sent by id, the names come back for display.
    /// </summary>
    public class UserAddressDTO
    {
        public int Id { get; set; }
        public string Label { get; set; }
        public string Address { get; set; }
        public string PostalCode { get; set; }
        public string AppSub { get; set; }
        public string UserAccountId { get; set; }
        public int CityId { get; set; }
        public string CityName { get; set; }
        public int StateId { get; set; }
        public string StateName { get; set; }
    }
}
