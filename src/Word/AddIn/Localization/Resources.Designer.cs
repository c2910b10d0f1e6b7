namespace Box.Word.AddIn.Localization {
    
    
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class Resources {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    resourceMan = new global::System.Resources.ResourceManager("Box.Word.AddIn.Localization.Resources", typeof(Resources).Assembly);
                }
                return resourceMan;
            }
        }
    }
}
