/*
 * Picks the remote address from a GET REMOTE ADDR reply by token count and rebuilds the text.
 */
namespace Welsaro.Components.F2M
{
    #region Using Directives

    #endregion

    public class RemoteAddrGet : GetMessage
    {
        public RemoteAddrGet(params string[] args)
        {
            int index = 0;

            // GET REMOTE ADDR X gives three tokens, so X is at index 2; four tokens take index 3,
            // and other counts take index 0, the word REMOTE.
            if (args.Length == 3)
            {
                index = 2;
            }
            else if (args.Length == 4)
            {
                index = 3;
            }

            ADDR = args[index].ToUpper();
        }

        public string ADDR { get; private set; }

        public override string GetString()
        {
            return string.Format("{0} {1} {2}",
                base.GetString(),
                "REMOTE ADDR",
                ADDR);
        }
    }
}
