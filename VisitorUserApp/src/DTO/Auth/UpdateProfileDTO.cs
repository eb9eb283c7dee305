/*
 * Profile edit payload with lower-camel property names. phoneNumber is an int, while every other
 * field, including the selfie, is a string.
 */
namespace VisitorUserApp.DTO.Auth
{
    public class UpdateProfileDTO
    {
        public string firstName { get; set; }
        public string lastName { get; set; }
        public string organisatioName { get; set; }
        public string identificationCard { get; set; }
        public int phoneNumber { get; set; }
        public string selfie { get; set; }
    }
}
