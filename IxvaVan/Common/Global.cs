using System;

namespace IxvaVan.Common
{
    /// <summary>
    /// Process-wide viewer state.
    /// </summary>
    public static class Global
    {
        /// <summary>
        /// True when the viewer was started by the web launcher.
        /// </summary>
        public static bool Weblauncherflow;

        /// <summary>
        /// Hides the open access popup; called when the application is deactivated.
        /// </summary>
        public static Action PopupHideAction;
    }
}
