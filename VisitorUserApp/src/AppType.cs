/*
 * Enumerates the two kinds of app: Building and Retail.
 */
namespace VisitorUserApp
{
    public enum AppType
    {
        Building,
        Retail
    }
}
