namespace VisitorUserApp.DTO.LuckyDraw
{
    /// <summary>
    /// Prize on the lucky draw wheel; StartAngle orders the sectors. ImageUrl is relative to the
    /// photo domain.
    /// </summary>
    public class LuckyDrawProductDTO
    {
        public string Name { get; set; }
        public string ImageUrl { get; set; }
        public double StartAngle { get; set; }
    }
}
