/*
 * Holds the device name from a GET NAME reply and rebuilds the reply text.
 */
namespace Welsaro.Components.F2M
{
    #region Using Directives

    #endregion

    public class NameGet : GetMessage
    {
        public NameGet(params string[] args)
        {
            // Only the token after NAME is kept, so a name with spaces or commas keeps only its
            // first word.
            Name = args[1];
        }

        public string Name { get; set; }

        public override string GetString()
        {
            return string.Format("{0} {1} {2}",
                base.GetString(),
                "NAME",
                Name);
        }
    }
}
