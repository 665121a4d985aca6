using IxvaVan.Common;
using System.Windows;

namespace IxvaVan.JalveraAccessNotifier
{
    /// <summary>
    /// View model of the end-all confirmation. Yes closes the dialog and raises YesClick with null.
    /// </summary>
    public class MessageboxViewModel : BaseViewModel
    {
        public event Delegates.NotifyDelegate YesClick;

        public DelegateCommand YesCommand { get; set; }

        public MessageboxViewModel()
        {
            RegisterEvents(true);
        }

        public override void RegisterEvents(bool isRegister)
        {
            base.RegisterEvents(isRegister);
            YesCommand = isRegister ? new DelegateCommand(x => OnYesClicked(x)) : null;
        }

        private void OnYesClicked(object window)
        {
            ((Window)window).Close();
            YesClick?.Invoke(null);
        }
    }
}
