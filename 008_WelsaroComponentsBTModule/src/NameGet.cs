using Welsaro.Components.Messages;

namespace Welsaro.Components.BTModule
{
    /// <summary>
    /// GET NAME [NAME]
    /// NOTE: NAME is a string with arbitrary characters: upper-case alphanumeric, 
    /// lower-case alphanumeric, and punctuation.
    /// </summary>

    public class NameGet:GetMessage
    {
        /// <summary>
        /// Name is taken as-is, with no case change, so mixed-case names are kept as received.
        /// </summary>
        public NameGet(string message)
        {
            Name = ValueExtractor.ExtractValueBetweenBrackets(message);
        }

        public string Name { get; set; }

        public override string GetString()
        {
            return string.Format("{0} {1} {2}", base.GetString(), "NAME", Name);
        }
    }
}
