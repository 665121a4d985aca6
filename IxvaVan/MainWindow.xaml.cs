using IxvaVan.Common;
using System.Windows;

namespace IxvaVan
{
    /// <summary>
    /// Hidden start window: it keeps the viewer running, listens for the access notifier pipe and
    /// trims the recording folder once at start.
    /// </summary>
    public partial class MainWindow : Window
    {
        private readonly AccessNotifierPipeHelper accessNotifierPipeHelper = new AccessNotifierPipeHelper();

        public MainWindow()
        {
            InitializeComponent();
            accessNotifierPipeHelper.StartPipeClient();
            AutoRecordingStorageProcessor.CheckforStorageCleanup();
        }
    }
}
