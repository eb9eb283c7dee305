// Stands in for Plugin.Media's device implementation (package Xam.Plugin.Media). It answers as a phone does (camera
// and gallery supported), but this machine has neither: the camera or picker it would open prints, and the photo is
// the image file that the MEDIA_PHOTO setting (an environment variable) names; without it the request ends as a
// user's cancel does, with no file (null).
using System;
using System.IO;
using System.Threading.Tasks;
using Plugin.Media.Abstractions;

namespace Plugin.Media
{
    internal class MediaImplementation : IMedia
    {
        public Task<bool> Initialize()
        {
            return Task.FromResult(true);
        }

        public bool IsCameraAvailable
        {
            get { return true; }
        }

        public bool IsTakePhotoSupported
        {
            get { return true; }
        }

        public bool IsPickPhotoSupported
        {
            get { return true; }
        }

        public Task<MediaFile> TakePhotoAsync(StoreCameraMediaOptions options)
        {
            return Photo($"the {options.DefaultCamera} camera");
        }

        public Task<MediaFile> PickPhotoAsync(PickMediaOptions options = null)
        {
            return Photo("the photo gallery");
        }

        static Task<MediaFile> Photo(string source)
        {
            var path = Environment.GetEnvironmentVariable("MEDIA_PHOTO");
            if (string.IsNullOrEmpty(path))
            {
                Console.WriteLine($"[Media] would open {source}; no MEDIA_PHOTO set: cancelled");
                return Task.FromResult<MediaFile>(null);
            }
            Console.WriteLine($"[Media] would open {source}; the photo is {path}");
            return Task.FromResult(new MediaFile(() => File.OpenRead(path)));
        }
    }
}
