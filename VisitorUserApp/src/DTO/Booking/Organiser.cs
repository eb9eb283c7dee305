namespace VisitorUserApp.DTO.Booking
{
    /// <summary>
    /// Organiser of an event, shown by name.
    /// </summary>
    public class Organiser
    {
        public string Name { get; set; }
    }
}
