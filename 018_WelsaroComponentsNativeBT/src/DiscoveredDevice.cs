/*
 * Plain holder for the name and address string of one device found by a scan.
 */
namespace Welsaro.Components.NativeBT
{
    public class DiscoveredDevice
    {
        public string Name { get; set; }
        public string Address { get; set; }
    }
}
