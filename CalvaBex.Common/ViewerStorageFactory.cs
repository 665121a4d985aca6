/*
 * Holds one process-wide ViewerFileStorage behind IViewerSettingsStorage, loaded from disk when
 * the class is first used.
 */
namespace CalvaBex.Common
{
	public class ViewerStorageFactory
	{
		private static IViewerSettingsStorage storage = new ViewerFileStorage();

		public static IViewerSettingsStorage DefaultStorage
		{
			get { return storage; }
		}
	}
}
