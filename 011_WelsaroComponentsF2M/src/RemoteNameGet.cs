/*
 * Rebuilds the remote name from a GET REMOTE NAME reply by joining tokens from a start chosen by
 * token count.
 */
namespace Welsaro.Components.F2M
{
    #region Using Directives

    #endregion

    public class RemoteNameGet : GetMessage
    {
        public RemoteNameGet(params string[] args)
        {
            int index = 0;

            // Three tokens start at index 2 and four at index 3; other counts start at 0, so
            // REMOTE and NAME are included.
            if (args.Length == 3)
            {
                index = 2;
            }
            else if (args.Length == 4)
            {
                index = 3;
            }

            // Each token is followed by a space, so the name ends in one and commas are lost to
            // the split.
            for (int i = index; i < args.Length; i++)
            {
                Name = Name + args[i] + " ";
            }
        }

        public string Name { get; private set; }

        public override string GetString()
        {
            return string.Format("{0} {1} {2}",
                base.GetString(),
                "REMOTE NAME",
                Name);
        }
    }
}
