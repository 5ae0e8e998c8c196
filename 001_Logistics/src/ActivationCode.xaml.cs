/*
 * Builds the activation-code page from its XAML and hides its navigation bar.
 */
using Xamarin.Forms;

namespace Logistics
{
	public partial class ActivationCode : ContentPage
	{
		public ActivationCode()
		{
			InitializeComponent();
			Xamarin.Forms.NavigationPage.SetHasNavigationBar(this, false);
		}
	}
}
