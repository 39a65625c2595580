/*
 * Event data reporting how a download ended: whether it was canceled, and the error it carries.
 */
using System;

namespace Welsaro.Components.AudioServer.Classes_Internal
{
   public class DownloadCompletedEventArgs : EventArgs
   {
      public DownloadCompletedEventArgs(Boolean canceled, Exception error)
      {
         Canceled = canceled;
         Error = error;
      }

      public Boolean Canceled { get; private set; }
      public Exception Error { get; private set; }
   }
}
