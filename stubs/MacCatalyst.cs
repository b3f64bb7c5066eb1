// Stand-in for the Mac Catalyst host (UIKit, Foundation, MAUI's app delegate), which builds and runs only on macOS.
// It starts the app as the host would and, with no screen here, prints what the window shows.
using Microsoft.Maui.Dispatching;

namespace Foundation
{
    public class RegisterAttribute(string name) : Attribute
    {
        public string Name => name;
    }
}

namespace Microsoft.Maui
{
    public abstract class MauiUIApplicationDelegate
    {
        public Controls.Window Window { get; private set; } = null!;

        protected abstract MauiApp CreateMauiApp();

        public void FinishedLaunching()
        {
            DispatcherProvider.SetCurrent(new ImmediateDispatcher());
            var app = CreateMauiApp();
            Window = (Controls.Window)app.Services.GetRequiredService<IApplication>().CreateWindow(null);
        }

        class ImmediateDispatcher : IDispatcher, IDispatcherProvider
        {
            public bool IsDispatchRequired => false;
            public bool Dispatch(Action action) { action(); return true; }
            public bool DispatchDelayed(TimeSpan delay, Action action) => Dispatch(action);
            public IDispatcherTimer CreateTimer() => throw new NotSupportedException();
            public IDispatcher GetForCurrentThread() => this;
        }
    }
}

namespace UIKit
{
    public static class UIApplication
    {
        /// <summary>
        /// UIKit's Main runs the event loop until the app ends, but this stub launches the delegate
        /// once, prints the page's title and visible label and button texts, and returns.
        /// </summary>
        public static void Main(string[] args, Type? principalClass, Type delegateClass)
        {
            var host = (MauiUIApplicationDelegate)Activator.CreateInstance(delegateClass)!;
            host.FinishedLaunching();
            var page = host.Window.Page is NavigationPage navigation ? navigation.CurrentPage : host.Window.Page!;
            Console.WriteLine(page.Title);
            Show(page);
        }

        static void Show(IVisualTreeElement element)
        {
            if (element is VisualElement { IsVisible: false }) return;
            if (element is Label label) Console.WriteLine(label.Text);
            if (element is Button button) Console.WriteLine(button.Text);
            foreach (var child in element.GetVisualChildren()) Show(child);
        }
    }
}
