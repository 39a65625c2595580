/*
 * Radio access technology values, from GSM variants through UTRAN and E_UTRAN, ending with
 * UNKNOWN.
 */
namespace Welsaro.Components.Messages
{
    public enum AccessTechnology
    {
        GSM,
        GSM_COMPACT,
        UTRAN,
        GSM_EGPRS,
        UTRAN_HSDPA,
        UTRAN_HSUPA,
        UTRAN_HSDPA_HSUPA,
        E_UTRAN,
        UNKNOWN

    } ;
}
