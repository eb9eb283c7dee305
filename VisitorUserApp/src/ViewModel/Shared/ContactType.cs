/*
 * Contact channel kinds numbered 1 to 10, from WhatsApp to Map, so the value 0 names none of them.
 */
namespace VisitorUserApp.ViewModel.Shared
{
    public enum ContactType
    {
        WhatsApp = 1,
        Wechat = 2,
        Phone = 3,
        Website = 4,
        Email = 5,
        YouTube = 6,
        Instagram = 7,
        Twitter = 8,
        Facebook = 9,
        Map = 10
    }
}
