using IxvaVan.Common;
using System;
using System.Windows;
using System.Windows.Input;

namespace IxvaVan.JalveraAccessNotifier
{
    /// <summary>
    /// The toast shown while this computer is accessed. A click opens AccessPopup, which lists the
    /// sessions with their commands; both share one AccessDetailsViewModel.
    /// </summary>
    public partial class ToastPopup : Window
    {
        public AccessPopup AccessPopup { get; private set; }

        public ToastPopup(bool isShowWB)
        {
            InitializeComponent();
            AccessDetailsViewModel viewModel = new AccessDetailsViewModel();
            viewModel.SetWindow(this);
            viewModel.SetWhiteboardStatus(isShowWB);
            DataContext = viewModel;
            // The toast created last owns this action, and it hides only that toast's popup.
            Global.PopupHideAction = () => AccessPopup?.Hide();
        }

        /// <summary>
        /// Runs on Loaded, once ActualWidth and ActualHeight are known, and pins the toast to the
        /// work area's bottom-right corner.
        /// </summary>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            Rect workArea = SystemParameters.WorkArea;
            Left = workArea.Right - ActualWidth;
            Top = workArea.Bottom - ActualHeight;
        }

        private void Window_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            if (AccessPopup == null)
            {
                AccessPopup = new AccessPopup { DataContext = DataContext, Owner = this };
                // A closed Window cannot be shown again, so clearing this makes the next click
                // build a new popup.
                AccessPopup.Closed += (s, args) => AccessPopup = null;
            }
            AccessPopup.Show();
            AccessPopup.Activate();
        }
    }
}
