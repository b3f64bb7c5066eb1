/*
 * Builds the MAUI app around App with no further services or settings.
 */
namespace SDKSample.Mac;

public static class MauiProgram
{
    public static MauiApp CreateMauiApp() => MauiApp.CreateBuilder().UseMauiApp<App>().Build();
}
