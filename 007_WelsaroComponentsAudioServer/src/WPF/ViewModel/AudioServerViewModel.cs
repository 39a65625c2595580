/*
 * Wraps an AudioServerInfo for a server list, copying its display name, URL, alias and HD flag
 * once at construction.
 */
using Welsaro.Components.AudioServer.Classes_Public;

namespace Welsaro.Components.AudioServer.WPF.ViewModel
{
   public class AudioServerViewModel
   {
      public AudioServerViewModel(AudioServerInfo asi)
      {
         AudioServer = asi;
         DisplayName = AudioServer.DisplayName;
         FullURL = AudioServer.URL;
         Alias = AudioServer.Alias;
         HD = AudioServer.HD;
      }

      public string DisplayName { get; private set; }
      public AudioServerInfo AudioServer { get; set; }
      /// <summary>
      /// Set after a successful validation; changing it does not change AudioServer.URL.
      /// </summary>
      public string FullURL { get; set; }
      public string Alias { get; private set; }
      public bool HD { get; private set; }
   }
}
