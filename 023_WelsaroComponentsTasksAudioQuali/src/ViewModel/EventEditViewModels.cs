using Welsaro.Components.MVVM;

namespace Welsaro.Components.Tasks.AudioQuality.ViewModel
{
    /// <summary>Behind the dialog that edits one event-log entry; it closes through RequestClose.</summary>
    public class EventLogEntryViewModel : ViewModelBase
    {
    }

    /// <summary>Behind the dialog that edits the event notes; it closes through RequestClose.</summary>
    public class EventNotesViewModel : ViewModelBase
    {
    }
}
