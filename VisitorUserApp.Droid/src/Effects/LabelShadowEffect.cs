/*
 * Two Android platform effects: one applies a text shadow from a ShadowEffect, and the other tints
 * an image from a TintImage. Each looks up its own settings among the element's Effects when
 * attached and changes the native view once. OnDetached leaves the change in place.
 */
using System;
using System.Linq;
using Android.Graphics;
using Android.Widget;
using VisitorUserApp.Droid.Effects;
using VisitorUserApp.Effects;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;

[assembly: ResolutionGroupName("Sample")]
[assembly: ExportEffect(typeof(LabelShadowEffect), "ShadowEffect")]
namespace VisitorUserApp.Droid.Effects
{
	public class LabelShadowEffect : PlatformEffect
	{
		protected override void OnAttached()
		{
			try
			{
				var label = Control as TextView;
				// Only the first ShadowEffect is used; with none, the control is left as it is.
				var effect = (ShadowEffect)Element.Effects.FirstOrDefault(e => e is ShadowEffect);
				if (effect != null)
				{
					float radius = effect.Radius;
					float distanceX = effect.DistanceX;
					float distanceY = effect.DistanceY;
					Android.Graphics.Color color = effect.Color.ToAndroid();
					label.SetShadowLayer(radius, distanceX, distanceY, color);
				}
			}
			catch (Exception ex)
			{
				// A control that is not a TextView leaves label null, and the resulting exception
				// is caught and logged here.
				Console.WriteLine("Cannot set property on attached control. Error: {0}", ex.Message);
			}
		}

		protected override void OnDetached()
		{
		}
	}

	public class TintImageEffect : PlatformEffect
	{
		protected override void OnAttached()
		{
			try
			{
				// With no TintImage, or a control that is not an ImageView, the effect returns
				// without changes. Any exception is swallowed silently.
				var config = Element.Effects.FirstOrDefault(e => e is TintImage);
				TintImage tintImage;
				ImageView imageView;
				if (config != null)
				{
					tintImage = config as TintImage;
					imageView = Control as ImageView;
					if (imageView == null)
						return;
				}
				else
					return;
				// SrcIn keeps the image's alpha and replaces its colours with the tint, so
				// transparent areas stay transparent.
				var porterDuffColorFilter = new PorterDuffColorFilter(tintImage.TintColor.ToAndroid(), PorterDuff.Mode.SrcIn);
				imageView.SetColorFilter(porterDuffColorFilter);
			}
			catch (Exception) { }
		}

		protected override void OnDetached()
		{
		}
	}
}
