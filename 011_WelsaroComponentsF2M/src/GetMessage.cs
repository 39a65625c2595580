/*
 * Base for parsed GET replies, whose text starts with the GET word returned here.
 */
namespace Welsaro.Components.F2M
{
    #region Using Directives

    #endregion

    public abstract class GetMessage : Message
    {
        public override string GetString()
        {
            return string.Format("{0}", "GET");
        }

        protected GetMessage()
        {
        }
    }
}
