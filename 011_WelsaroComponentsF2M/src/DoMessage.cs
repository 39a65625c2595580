/*
 * Base for parsed DO messages, whose text starts with the DO word returned here.
 */
namespace Welsaro.Components.F2M
{
    #region Using Directives

    #endregion

    public abstract class DoMessage : Message
    {
        public override string GetString()
        {
            return string.Format("{0}", "DO");
        }

        protected DoMessage()
        {
        }
    }
}
