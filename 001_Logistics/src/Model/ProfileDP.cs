/*
 * Holds image bytes in GetImage, an auto-property that starts null until assigned.
 */
namespace Logistics.Model
{
    public class ProfileDP
    {
        public byte[] GetImage { get; set; }
    }
}
