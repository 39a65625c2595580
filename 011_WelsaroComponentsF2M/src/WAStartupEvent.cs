/*
 * Keeps the words after WA STARTUP from a startup event line as a comment and rebuilds the text.
 */
namespace Welsaro.Components.F2M
{
    #region Using Directives

    using System.Text;

    #endregion

    public class WAStartupEvent : EventMessage
    {
        private readonly string _comment;

        internal string Comment
        {
            get { return _comment; }
        }

        public WAStartupEvent(params string[] args)
        {
            StringBuilder sb = new StringBuilder();

            // WA and STARTUP sit at indexes 0 and 1; each later token is uppercased, trimmed and
            // followed by a space, so the comment ends in one.
            for (int i = 2; i < args.Length; i++)
            {
                sb.Append(args[i].ToUpper().Trim());
                sb.Append(" ");
            }

            _comment = sb.ToString();
        }

        public override string GetString()
        {
            return string.Format("{0} {1}{2}",
                base.GetString(),
                "WA STARTUP",
                _comment);
        }
    }
}
