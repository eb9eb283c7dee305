namespace VisitorUserApp.ViewModel.Booking
{
    /// <summary>
    /// A staff member as the booking pages show one; Id is a string so an empty one can stand for
    /// "no preference".
    /// </summary>
    public class RetailStaffViewModel
    {
        public string Id { get; set; }
        public string Name { get; set; }
        public string JobTitle { get; set; }
        public string PhotoUrl { get; set; }
    }
}
