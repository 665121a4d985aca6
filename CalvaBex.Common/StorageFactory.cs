/*
 * Holds one FileStorage instance, created with the class, behind the ISettingsStorage interface
 * for callers.
 */
namespace CalvaBex.Common
{
    public class StorageFactory
    {
        private static ISettingsStorage storage = new FileStorage();
        public static ISettingsStorage DefaultStorage
        {
            get
            {
                return storage;
            }
        }
    }
}
