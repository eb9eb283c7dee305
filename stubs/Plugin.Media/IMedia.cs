// Stands in for Plugin.Media.Abstractions' IMedia, MediaFile and the photo options (package Xam.Plugin.Media).
using System;
using System.IO;
using System.Threading.Tasks;

namespace Plugin.Media.Abstractions
{
    /// <summary>
    /// Only Front exists, so an unset DefaultCamera is Front here. In the plugin it is Rear.
    /// </summary>
    public enum CameraDevice
    {
        Front
    }

    public enum PhotoSize
    {
        Medium
    }

    public class StoreCameraMediaOptions
    {
        public CameraDevice DefaultCamera { get; set; }

        public bool AllowCropping { get; set; }

        public bool RotateImage { get; set; }
    }

    public class PickMediaOptions
    {
        public PhotoSize PhotoSize { get; set; }
    }

    public class MediaFile
    {
        readonly Func<Stream> _streamGetter;

        public MediaFile(Func<Stream> streamGetter)
        {
            _streamGetter = streamGetter;
        }

        public Stream GetStream()
        {
            return _streamGetter();
        }
    }

    public interface IMedia
    {
        Task<bool> Initialize();

        bool IsCameraAvailable { get; }

        bool IsTakePhotoSupported { get; }

        bool IsPickPhotoSupported { get; }

        Task<MediaFile> TakePhotoAsync(StoreCameraMediaOptions options);

        Task<MediaFile> PickPhotoAsync(PickMediaOptions options = null);
    }
}
