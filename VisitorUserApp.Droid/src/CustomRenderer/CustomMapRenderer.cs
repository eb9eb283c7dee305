/*
 * Registers a Google Maps renderer for Forms Map. It keeps the CustomMap's pin list and builds
 * each marker with its own icon. The base renderer calls CreateMarker for each pin. The icon is a
 * bitmap decoded from an app resource chosen by pin type and scaled to 100 by 100 pixels.
 */
using System;
using System.Collections.Generic;
using Android.Content;
using Android.Gms.Maps;
using Android.Gms.Maps.Model;
using Android.Graphics;
using VisitorUserApp.CustomControl;
using VisitorUserApp.Droid.CustomRenderer;
using Xamarin.Forms;
using Xamarin.Forms.Maps;
using Xamarin.Forms.Maps.Android;

[assembly: ExportRenderer(typeof(Xamarin.Forms.Maps.Map), typeof(CustomMapRenderer))]
namespace VisitorUserApp.Droid.CustomRenderer
{
    public class CustomMapRenderer : Xamarin.Forms.Maps.Android.MapRenderer
    {

        List<CustomPin> customPins;

        public CustomMapRenderer(Context context) : base(context)
        {
        }

        protected override void OnElementChanged(Xamarin.Forms.Platform.Android.ElementChangedEventArgs<Xamarin.Forms.Maps.Map> e)
        {
            base.OnElementChanged(e);

            if (e.NewElement != null)
            {
                // The direct cast means any Map handled here must be a CustomMap; a plain Map
                // throws InvalidCastException.
                var formsMap = (CustomMap)e.NewElement;
                customPins = formsMap.CustomPins;
            }
        }

        protected override void OnMapReady(GoogleMap map)
        {
            base.OnMapReady(map);
        }

        protected override MarkerOptions CreateMarker(Pin pin)
        {
            var marker = new MarkerOptions();
            marker.SetPosition(new LatLng(pin.Position.Latitude, pin.Position.Longitude));
            // A null label becomes an empty title, and the address goes into the snippet
            // unchanged.
            marker.SetTitle(pin.Label ?? "");
            marker.SetSnippet(pin.Address);

            // Place pins get the first resource id; every other pin type gets the second.
            int resourceId = pin.Type == PinType.Place ? 2131165323 : 2131165437;
            int height = (int)100;
            int width = (int)100;
            Bitmap imageBitmap = BitmapFactory.DecodeResource(Resources, resourceId);
            // DecodeResource returns null when the resource cannot be decoded as a bitmap, and the
            // marker then keeps the default icon.
            if (imageBitmap != null)
            {
                // Scaling ignores aspect ratio and applies no filtering, so a non-square source is
                // stretched to the square.
                Bitmap resizedBitmap = Bitmap.CreateScaledBitmap(imageBitmap, width, height, false);
                marker.SetIcon(BitmapDescriptorFactory.FromBitmap(resizedBitmap));
            }
            return marker;
        }
    }
}
