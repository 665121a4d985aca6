using System.Windows;

namespace IxvaVan.JalveraAccessNotifier
{
    /// <summary>
    /// Lists the sessions accessing this computer; its DataContext is the toast's
    /// AccessDetailsViewModel.
    /// </summary>
    public partial class AccessPopup : Window
    {
        public AccessPopup()
        {
            InitializeComponent();
        }
    }
}
