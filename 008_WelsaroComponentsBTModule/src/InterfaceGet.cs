/*
 * GET reply type that ignores its arguments and renders just "GET".
 */
namespace Welsaro.Components.BTModule
{
    public class InterfaceGet:GetMessage
    {
        public InterfaceGet(string[] args)
        {
        }
    }
}
