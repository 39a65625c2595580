namespace Welsaro.Components.F2M
{
    #region Using Directives

    #endregion

    /// <summary>
    /// Base class of all F2M messages
    /// </summary>
    public abstract class Message
    {
        /// <summary>
        /// Gives the text form of a message, used as the payload of MessageStringEventArgs.
        /// </summary>
        public abstract string GetString();
    }
}
