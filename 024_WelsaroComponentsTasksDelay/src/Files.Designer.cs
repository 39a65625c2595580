namespace Welsaro.Components.Tasks.Delay {
    
    
    /// <summary>
    ///   The files LibExtractor writes beside the assembly, held in Files.resx.
    /// </summary>
    internal class Files {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    resourceMan = new global::System.Resources.ResourceManager("Welsaro.Components.Tasks.Delay.Files", typeof(Files).Assembly);
                }
                return resourceMan;
            }
        }
        
        internal static byte[] Chirp {
            get {
                return ((byte[])(ResourceManager.GetObject("Chirp")));
            }
        }
        
        internal static byte[] dmuHelper {
            get {
                return ((byte[])(ResourceManager.GetObject("dmuHelper")));
            }
        }
        
        internal static byte[] MuseDelayFW {
            get {
                return ((byte[])(ResourceManager.GetObject("MuseDelayFW")));
            }
        }
        
        internal static byte[] MuseUniDelayFW {
            get {
                return ((byte[])(ResourceManager.GetObject("MuseUniDelayFW")));
            }
        }
    }
}
