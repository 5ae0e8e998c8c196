/*
 * Contract for printing the content of a Xamarin.Forms WebView passed in.
 */
using Xamarin.Forms;

namespace Logistics
{
    public interface IPrint
    {
        void Printing(WebView webPrint);
    }
}
