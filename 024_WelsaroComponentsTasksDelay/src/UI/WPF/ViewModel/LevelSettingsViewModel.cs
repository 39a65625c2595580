/*
 * Builds the two level sliders for a delay task, each writing its value straight into the shared
 * descriptor. Source output level has a maximum of 255 and detection input level a maximum of 196,
 * and both start from the descriptor's current values.
 */
using Welsaro.Components.MVVM;
using Welsaro.Components.Tasks.Delay.Model;

namespace Welsaro.Components.Tasks.Delay.UI.WPF.ViewModel
{
    public class LevelSettingsViewModel : ViewModelBase
    {
        public LevelSettingsViewModel(DelayTaskDescriptor taskDesc)
        {
            SourceLevelVM = new LevelSliderViewModel(taskDesc, "Source Level", 255, taskDesc.SourceChannelOutputLevel);
            DetectionLevelVM = new LevelSliderViewModel(taskDesc, "Detection Level", 196, taskDesc.DestinationChannelInputLevel);           
        }

        public LevelSliderViewModel SourceLevelVM { get; private set; }
        public LevelSliderViewModel DetectionLevelVM { get; private set; }
    }
}
