/*
 * Base for parsed event messages, whose text starts with the EVENT word returned here.
 */
namespace Welsaro.Components.F2M
{
    #region Using Directives

    #endregion

    public abstract class EventMessage : Message
    {
        public override string GetString()
        {
            return string.Format("{0}", "EVENT");
        }

        protected EventMessage()
        {
        }
    }
}
