/*
 * Platform hook that shares a subject, message and image along with a rectangle, and saves image
 * bytes under a file name.
 */
using Xamarin.Forms;

namespace VisitorUserApp.Abstractions
{
    public interface IShareService
    {
        void Share(string subject, string message, ImageSource img, System.Drawing.Rectangle rect);
        void SaveImageFromByte(byte[] imageByte, string filename);
    }
}
