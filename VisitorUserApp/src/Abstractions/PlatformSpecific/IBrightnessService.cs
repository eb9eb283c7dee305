/*
 * Platform hook that sets and reads screen brightness as a float factor.
 */
namespace VisitorUserApp.Abstractions.PlatformSpecific
{
  public interface IBrightnessService
  {
    void SetBrightness(float factor);

    float GetBrightness();
  }
}
