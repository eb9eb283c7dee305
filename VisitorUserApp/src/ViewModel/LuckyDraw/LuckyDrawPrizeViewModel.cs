/*
 * Holds a lucky draw prize's name, description, QR code text and image URL.
 */
namespace VisitorUserApp.ViewModel.LuckyDraw
{
    public class LuckyDrawPrizeViewModel
    {
        public string Name { get; set; }
        public string Desc { get; set; }
        public string QRCode { get; set; }
        public string ImageUrl { get; set; }
    }

}
