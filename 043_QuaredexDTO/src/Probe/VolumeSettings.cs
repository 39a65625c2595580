/*
 * Input and output volume as ints, under lower-case property names.
 */
namespace Quaredex.DTO.Probe
{
    public class VolumeSettings
    {
        public int inputVolume { get; set; }

        public int outputVolume { get; set; }
    }
}
