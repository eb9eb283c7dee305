/*
 * Locks or frees screen orientation by setting RequestedOrientation on the activity held in
 * Forms.Context. The cast throws if that context is not an Activity.
 */
using Android.App;
using Android.Content.PM;
using VisitorUserApp.Abstractions.PlatformSpecific;
using Xamarin.Forms;

namespace VisitorUserApp.Droid.Services
{
	public class OrientationService : IOrientationService
	{
		public void Landscape()
		{
			var activity = (Activity)Forms.Context;
			activity.RequestedOrientation = ScreenOrientation.Landscape;
		}

		public void Portrait()
		{
			var activity = (Activity)Forms.Context;
			activity.RequestedOrientation = ScreenOrientation.Portrait;
		}

		public void FullUser()
		{
			// FullUser allows all four orientations, subject to the user's rotation lock.
			var activity = (Activity)Forms.Context;
			activity.RequestedOrientation = ScreenOrientation.FullUser;
		}
	}
}
