/*
 * Builds the page, hands a new MainViewModel this page's navigation stack, then binds it as
 * context.
 */
using SDKSample.ViewModels;

namespace SDKSample.Views;

public partial class MainView : ContentPage
{
	public MainView()
	{
		InitializeComponent();

        MainViewModel viewModel = new MainViewModel();
        viewModel.Navigation = this.Navigation;
        this.BindingContext = viewModel;
    }
}
