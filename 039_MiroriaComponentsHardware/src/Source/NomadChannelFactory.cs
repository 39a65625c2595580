/*
 * Declares an empty internal class with no members or behaviour.
 */
namespace Miroria.Components.Hardware.Source
{
    internal class NomadChannelFactory
    {
    }
}
