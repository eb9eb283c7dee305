/*
 * Media display sizes numbered 1 to 4, from Thumbnail through Wide.
 */
namespace VisitorUserApp.ViewModel.Notice
{
    public enum MediaDisplay
    {
        Thumbnail = 1,
        HighRes = 2,
        Square = 3,
        Wide = 4
    }
}
