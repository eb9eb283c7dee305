/*
 * An area with an int Id, a display Name and a separate string AiwinId.
 */
namespace VisitorUserApp.DTO.Booking
{
    public class AreaDTO
    {
        public int Id { get; set; }
        public string Name { get; set; }
        public string AiwinId { get; set; }
    }
}
