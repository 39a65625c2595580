/*
 * CompleteData stores the given logger in _logger and returns null, leaving every message in that
 * logger as it was.
 */
using Welsaro.Components.MOS;
using Welsaro.Components.TaskFramework;
using Welsaro.Components.TaskFramework.Channels;
using Welsaro.Components.TaskFramework.Data;

namespace Welsaro.Components.Tasks.AudioQuality.Model.DataCompleters {
    class MobileVQDataCompleter {
        private TaskChannelLogger _logger = null;

        internal DataCompletionResult CompleteData(TaskChannelLogger logger) {
            _logger = logger;

            
            return null;
        }
    
    }
}
