/*
 * Pass or fail of an audio verification; PASS, value 0, is the default.
 */
namespace Welsaro.Components.Messages
{
    public enum AudioVerificationOutcome
    {
        PASS,
        FAIL
    }
}
