using System.Windows;

namespace IxvaVan.JalveraAccessNotifier
{
    /// <summary>
    /// Asks before all sessions are ended; No (or Esc) just closes the dialog.
    /// </summary>
    public partial class MessageboxWindow : Window
    {
        public MessageboxWindow()
        {
            InitializeComponent();
        }
    }
}
