/*
 * Platform hook with three calls that switch screen orientation: Landscape, Portrait or FullUser.
 */
namespace VisitorUserApp.Abstractions.PlatformSpecific
{
  public interface IOrientationService
    {
        void Landscape();
        void Portrait();
        void FullUser();
    }
}
