/*
 * Shares a message and an image through the Android share chooser. The image is loaded from the
 * Forms ImageSource into a bitmap, written as a PNG file, and attached to a send intent by file
 * URI.
 */
using System;
using System.Drawing;
using System.IO;
using Android.Content;
using Android.Graphics;
using Android.Net;
using Android.OS;
using Java.IO;
using VisitorUserApp.Abstractions;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using Uri = Android.Net.Uri;

namespace VisitorUserApp.Droid.Services
{
    public class ShareService : Android.App.Activity, IShareService
    {
        /// <summary>
        /// Resolved from the current foreground activity on each access, not from this Activity
        /// instance.
        /// </summary>
        private Context CurrentContext => Plugin.CurrentActivity.CrossCurrentActivity.Current.Activity;
        public void SaveImageFromByte(byte[] imageByte, string filename)
        {
            return;
        }

        /// <summary>
        /// As async void, callers cannot await the share or catch its exceptions.
        /// </summary>
        public async void Share(string subject, string message, ImageSource source, System.Drawing.Rectangle rect)
        {
            var builder = new StrictMode.VmPolicy.Builder();
            StrictMode.SetVmPolicy(builder.Build());
            var intent = new Intent(Intent.ActionSend);
            intent.PutExtra(Intent.ExtraText, message);
            intent.SetType("image/png");
           
            var imageLoader = new ImageLoaderSourceHandler();
            var bitmap = await imageLoader.LoadImageAsync(source, CurrentContext);
            
            // If the image cannot be loaded, nothing is shared and no chooser opens.
            if (bitmap == null)
                return;
         
            // Every share overwrites the same file in the public Downloads folder.
            var file = Android.OS.Environment.GetExternalStoragePublicDirectory(Android.OS.Environment.DirectoryDownloads+Java.IO.File.Separator + "shared_image.png");
            using (var os = new FileStream(file.AbsolutePath, FileMode.Create))
            {
                // PNG is lossless, so the quality value of 100 has no effect.
                bitmap.Compress(Android.Graphics.Bitmap.CompressFormat.Png, 100, os);
            }

            intent.PutExtra(Intent.ExtraStream, Uri.FromFile(file)); /* Sharing our saved file. */
         

            CurrentContext.StartActivity(Intent.CreateChooser(intent, "Share Image"));
        }
    }
}
