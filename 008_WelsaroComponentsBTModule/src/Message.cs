/*
 * Abstract root of the message types; each one renders itself as text.
 */
namespace Welsaro.Components.BTModule
{
    public abstract class Message
    {
        public abstract string GetString();

    }
}
