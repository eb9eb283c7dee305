/*
 * Launcher activity with the splash theme that forwards straight to MainActivity. NoHistory
 * removes it from the back stack once the user leaves, so Back from MainActivity does not return
 * here.
 */
using Android.App;
using Android.Content;
using Android.Content.PM;
using AndroidX.AppCompat.App;

namespace VisitorUserApp.Droid.Resources
{
    [Activity(Theme = "@style/MainTheme.Splash", MainLauncher = true, NoHistory = true, ConfigurationChanges = ConfigChanges.ScreenSize | ConfigChanges.Orientation)]
    public class SplashScreen : AppCompatActivity
    {
        protected override void OnCreate(Android.OS.Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
        }

        protected override void OnResume()
        {
            base.OnResume();

            // Starting from OnResume means every resume of this activity launches MainActivity
            // again.
            Intent startupWork = new Intent(this, typeof(MainActivity));

            // Extras from the launching intent are copied, so data the app was started with
            // reaches MainActivity.
            if (Intent.Extras != null)
                startupWork.PutExtras(Intent.Extras);

            StartActivity(startupWork);
        }

        public override void OnBackPressed()
        {
            base.OnBackPressed();
        }

        protected override void OnStop()
        {
            base.OnStop();
        }

        protected override void OnStart()
        {
            base.OnStart();
        }
    }
}
