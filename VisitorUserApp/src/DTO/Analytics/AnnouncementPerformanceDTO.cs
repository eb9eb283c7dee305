/*
 * Analytics record pairing an AppSub and an announcement id with a long Duration.
 */
namespace VisitorUserApp.DTO.Analytics
{
    public class AnnouncementPerformanceDTO
    {
        public string AppSub { get; set; }
        public long Duration { get; set; }
        public int AnnouncementId{ get; set; }
    }
}
