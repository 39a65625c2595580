/*
 * Lets the user choose whether an audio-quality session ends manually or after a fixed number of
 * cycles, and writes that choice into the task descriptor's CycleCount, where 0 means manual. The
 * two boolean properties clear each other. The cycle count is kept as text so IDataErrorInfo can
 * reject entries that are not numbers before ApplyChanges parses them.
 */
using System.ComponentModel;
using Welsaro.Components.MVVM;
using Welsaro.Components.Tasks.AudioQuality.Model;

namespace Welsaro.Components.Tasks.AudioQuality.ViewModel
{
   public class AQSessionEndViewModel : ViewModelBase, IDataErrorInfo
   {
      #region Private Members
      private string _cycleCount;
      private bool _sessionEndsAfterCycles;
      private bool _sessionEndsManually;

      private AQTaskDescriptor _taskDescriptor;

      #endregion

      #region Public Properties
      public bool SessionEndsAfterCycles
      {
         get { return _sessionEndsAfterCycles; }
         set 
         { 
            _sessionEndsAfterCycles = value;
            // Turning one option on clears the other; the nested setter call stops there because
            // assigning false does not call back.
            if (_sessionEndsAfterCycles) { SessionEndsManually = false; }
            OnPropertyChanged("SessionEndsAfterCycles");
            // Raised because the CycleCount error depends on which mode is selected.
            OnPropertyChanged("CycleCount");
         }
      }

      public bool SessionEndsManually
      {
         get { return _sessionEndsManually; }
         set 
         { 
            _sessionEndsManually = value;
            if (_sessionEndsManually) 
            { 
               SessionEndsAfterCycles = false;
               // Manual mode zeroes the descriptor's count at once, not only in ApplyChanges.
               _taskDescriptor.CycleCount = 0;
            }
            OnPropertyChanged("SessionEndsManually");
            OnPropertyChanged("CycleCount");
         }
      }  
   
      /// <summary>
      /// Number of cycles as a string.  Using string type so validation works properly when typing in string in UI when field is empty
      /// </summary>
      public string CycleCount
      {
         get { return _cycleCount; }
         set { 
            _cycleCount = value;
            OnPropertyChanged("CycleCount");
         }
      }
      #endregion

      #region Public Methods
       public override void ApplyChanges()
       {
           // Nothing is written while the count is invalid. In cycle mode, a null Error means
           // ValidateCycleCount already parsed the same text, so uint.Parse cannot fail.
           if (this.Error == null)
           {
               if (SessionEndsManually)
               {
                   _taskDescriptor.CycleCount = 0;
               }
               else
               {
                   _taskDescriptor.CycleCount = uint.Parse(_cycleCount);
               }
           }
           
       }

      public AQSessionEndViewModel(AQTaskDescriptor taskDescriptor)
      {
         _taskDescriptor = taskDescriptor;
         
         // Example: a descriptor count of 0 gives "0", manual mode on and cycle mode off; a count
         // of 12 gives "12" and cycle mode.
         CycleCount = this._taskDescriptor.CycleCount.ToString();
         SessionEndsManually = this._taskDescriptor.CycleCount == 0;
         SessionEndsAfterCycles = !SessionEndsManually;
      }
      #endregion

      #region Public Properties for IDataErrorInfo ...
      public string Error
      {
         get { return this["CycleCount"]; }
      }

      public string this[string propertyName]
      {
         get
         {
            string errorMessage = null;
            switch (propertyName)
            {
               case "CycleCount":
                  errorMessage = ValidateCycleCount();
                  break;
               default:
                  break;
            }
            return errorMessage;
         }
      }
      #endregion

      #region Private Validation Methods ...
      /// <summary>
      /// Check if the Cycle Count is in the correct range
      /// </summary>
      private string ValidateCycleCount()
      {
         // If session is not manual the cycle count is required
         if (_sessionEndsManually) return null;
         uint val;
         // Cycle count must be a number
         if (!uint.TryParse(_cycleCount, out val))
         {
            return "Cycles must be a whole positive number!";
         }

         // Cycle count must be in the valid range
         if (val > 4320 || val < 1) 
         {
            return "Value must be between 1 and 4,320!";
         }
         return null;
      }
      #endregion

   }
}
