/*
 * Base for SET messages, whose text starts with the SET word returned here.
 */
namespace Welsaro.Components.F2M
{
    #region Using Directives

    #endregion

    public abstract class SetMessage : Message
    {
        public override string GetString()
        {
            return string.Format("{0}", "SET");
        }

        protected SetMessage()
        {
        }
    }
}
