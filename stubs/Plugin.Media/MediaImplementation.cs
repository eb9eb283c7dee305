// Stands in for Plugin.Media's device implementation (package Xam.Plugin.Media). It answers as a phone does (camera
// and gallery supported), but this machine has neither: the camera or picker it would open prints, and the request
// ends as a user's cancel does, with no file (null).
using System;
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
            Console.WriteLine($"[Media] would open the {options.DefaultCamera} camera; no camera here: cancelled");
            return Task.FromResult<MediaFile>(null);
        }

        public Task<MediaFile> PickPhotoAsync(PickMediaOptions options = null)
        {
            Console.WriteLine("[Media] would open the photo gallery; no gallery here: cancelled");
            return Task.FromResult<MediaFile>(null);
        }
    }
}
