/*
 * A class with only a parameterless constructor and no state.
 */
namespace Welsaro.Components.AudioServer.Classes_Public
{
   public class AudioServerDownloadWorkItem
   {
      public AudioServerDownloadWorkItem()
      { }
   }
}
