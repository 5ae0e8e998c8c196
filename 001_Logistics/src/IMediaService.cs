/*
 * Contract with one parameterless, result-less call that opens a gallery.
 */
namespace Logistics
{
    interface IMediaService
    {
        void OpenGallery();
    }
}
