/*
 * Starts UIKit's application loop with AppDelegate as the delegate class.
 */
namespace SDKSample.Mac
{
    public class Program
    {
        private static void Main(string[] args)
        {
            // Passing null keeps the default UIApplication as the principal class.
            UIKit.UIApplication.Main(args, null, typeof(AppDelegate));
        }
    }
}
