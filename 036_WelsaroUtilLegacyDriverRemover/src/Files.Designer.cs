namespace Welsaro.Util.LegacyDriverRemover {
    
    
    /// <summary>
    ///   The files the program unpacks beside itself, held in Files.resx.
    /// </summary>
    internal class Files {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    resourceMan = new global::System.Resources.ResourceManager("Welsaro.Util.LegacyDriverRemover.Files", typeof(Files).Assembly);
                }
                return resourceMan;
            }
        }
        
        internal static byte[] dpinst {
            get {
                return ((byte[])(ResourceManager.GetObject("dpinst")));
            }
        }
        
        internal static string Muse {
            get {
                return ResourceManager.GetString("Muse");
            }
        }
    }
}
