/*
 * Supplies the platform application delegate, which builds the shared MAUI app through MauiProgram
 * at startup.
 */
using Foundation;
using Microsoft.Maui;
using Microsoft.Maui.Hosting;

namespace SDKSample.Mac;

[Register("AppDelegate")]
public class AppDelegate : MauiUIApplicationDelegate
{
    protected override MauiApp CreateMauiApp() => MauiProgram.CreateMauiApp();
}
