/*
 * Staff entry with an int id, a name and an EncryptedPhone string.
 */
namespace VisitorUserApp.DTO.Company
{
    public class StaffDTO
    {
        public int Id { get; set; }
        public string Name { get; set; }
        public string EncryptedPhone { get; set; }
    }
}
