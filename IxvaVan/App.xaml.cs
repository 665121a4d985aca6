/*
 * Starts the WPF application by loading localized strings and, outside the web-launcher flow,
 * clearing codec logs; its handlers hide any registered popup on deactivation and log dispatcher
 * exceptions.
 */
using CalvaBex.Common;
using IxvaVan.Common;
using System;
using System.Windows;

namespace IxvaVan
{
    /// <summary>
    /// Interaction logic for App.xaml
    /// </summary>
    public partial class App : Application
    {
        public App()
        {
            // Runs first so the localized dictionary is merged into application resources before
            // other code reads them.
            ResourceLoader.Instance.SetCulture();

            if (!Global.Weblauncherflow)
            {
                LogWriter.CleanupCodecLogs(true);                
            }
        }

        private void Application_Deactivated(object sender, EventArgs e)
        {            
            Global.PopupHideAction?.Invoke();
        }

        private void Application_DispatcherUnhandledException(object sender, System.Windows.Threading.DispatcherUnhandledExceptionEventArgs e)
        {
            // Log the exception
            LogWriter.Error("An unhandled exception occurred: " + e.Exception.Message);
             // Mark the exception as handled
            e.Handled = true; 
        }
    }
}
