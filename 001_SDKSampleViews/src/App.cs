/*
 * Starts the app with a window whose navigation stack begins at MainView.
 */
using SDKSample.Views;

namespace SDKSample;

public class App : Application
{
    protected override Window CreateWindow(IActivationState? activationState) => new(new NavigationPage(new MainView()));
}
