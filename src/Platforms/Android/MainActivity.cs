/*
 * Android launcher activity that hosts the app; the listed changes, such as rotation, screen size
 * and density, are handled without restarting the activity.
 */
using Android.App;
using Android.Content.PM;
using Android.OS;

namespace SlideZ;

[Activity(Theme = "@style/MainTheme", MainLauncher = true,
          ConfigurationChanges = ConfigChanges.ScreenSize | ConfigChanges.Orientation |
                                 ConfigChanges.UiMode | ConfigChanges.ScreenLayout |
                                 ConfigChanges.SmallestScreenSize | ConfigChanges.Density)]
public class MainActivity : MauiAppCompatActivity
{
}
