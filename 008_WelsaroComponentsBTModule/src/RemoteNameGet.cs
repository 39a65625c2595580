/*
 * Holds the remote device name taken from a GET REMOTE NAME reply's brackets and renders it as
 * "GET REMOTE NAME <name>".
 */
using Welsaro.Components.Messages;

namespace Welsaro.Components.BTModule
{
    public class RemoteNameGet:GetMessage
    {
        public RemoteNameGet(string message)
        {
            Name = ValueExtractor.ExtractValueBetweenBrackets(message);
        }

        public string Name { get; private set; }

        public override string GetString()
        {
            return string.Format("{0} {1} {2}", base.GetString(), "REMOTE NAME", Name);
        }
    }

}
