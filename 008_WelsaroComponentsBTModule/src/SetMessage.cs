/*
 * Base for SET messages, whose text starts with "SET".
 */
namespace Welsaro.Components.BTModule
{
    public abstract class SetMessage:Message
    {
        public override string GetString()
        {
            return string.Format("{0}", "SET");
        }

    }
}
