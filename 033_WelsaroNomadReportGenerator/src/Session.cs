/*
 * Base for per-logger sessions that only subclasses can construct. It keeps the logger and a
 * separate list of its messages taken at construction.
 */
using System.Collections.Generic;

using Welsaro.Components.Messages;
using Welsaro.Components.TaskFramework.Channels;
using Welsaro.Nomad.Data.LoggingSessions.Model;

namespace Welsaro.Nomad.ReportGenerator
{
    public class Session
    {

        #region Fields

        private TaskChannelLogger _logger;

        #endregion

        #region Constructors

        protected Session(TaskChannelLogger logger)
        {
            _logger = logger;

            // The new list copies the message references, so adding to or removing from Messages
            // leaves the logger's own collection unchanged.
            Messages = new List<IMessage>(logger.Messages);
        }

        #endregion

        #region Public Properties

        public List<IMessage> Messages { get; private set; }

        #endregion
    }
}
