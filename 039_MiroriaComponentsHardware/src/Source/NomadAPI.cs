namespace Miroria.Components.Hardware.Source
{
    /// <summary>
    /// Marks the assembly that carries the Nomad device binaries (firmware, FPGA images and
    /// configurations under DeviceBinaries) as embedded resources; FirmwareExtractor reads them
    /// from the assembly of this type.
    /// </summary>
    public static class NomadAPI
    {
    }
}
