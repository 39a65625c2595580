/*
 * Project id, project name and device code, all as strings under lower-case property names.
 */
namespace Quaredex.DTO.Device
{
    public class DeviceModelList
    {
        public string projectid { get; set; }
        public string projectName { get; set; }
        public string deviceCode { get; set; }

    }
}
