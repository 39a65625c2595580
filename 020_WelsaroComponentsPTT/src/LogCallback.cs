/*
 * Declares a callback type that takes one string message and returns nothing.
 */
namespace Welsaro.Components.PTT
{
    public delegate void LogCallback(string message);
}
