using System.Resources;

namespace RaltaLia.Localization
{
    /// <summary>
    /// Gives the program's texts, from its string resources (LVLanguage.resx).
    /// </summary>
    public class LVLanguage
    {
        private static ResourceManager mResourceManager;

        /// <summary>
        /// Makes the ResourceManager over the program's string resources.
        /// </summary>
        public static void InitializeResourceManager()
        {
            mResourceManager = new ResourceManager(typeof(LVLanguage));
        }

        public static ResourceManager ResourceManager
        {
            get { return mResourceManager; }
        }
    }
}
