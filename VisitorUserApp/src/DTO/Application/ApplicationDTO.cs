/*
 * Holds the Android and iOS download URLs as two plain strings.
 */
namespace VisitorUserApp.DTO.Application
{
    public class ApplicationDTO
    {
        public string AndroidDownloadURL { get; set; }
        public string iOSDownloadURL { get; set; }
    }
}
