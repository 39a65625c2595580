/*
 * Enumerates activation outcome states with fixed integer values; NONE is the zero default.
 */
namespace Miroria.Voice.CpVqLicensing.Model
{
    public enum ActivationStatus
    {
        NONE = 0,
        NOT_LICENSED = 1,
        LICENSE_NOT_AVAILABLE = 2,
        LICENSE_AVAILABLE = 3,
        ALREADY_ACTIVATED = 4
    }
}
