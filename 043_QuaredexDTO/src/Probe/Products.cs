/*
 * String constants for four product names, usable in switch cases and attribute arguments.
 */
namespace Quaredex.DTO.Probe
{
    public static class Products
    {
        public const string Nomad = "Nomad";
        public const string Datum = "Datum";
        public const string Quantum = "Quantum";
        public const string Chromatic = "Chromatic";
    }
}
