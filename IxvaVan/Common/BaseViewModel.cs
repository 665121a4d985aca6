using System;
using System.Threading;

namespace IxvaVan.Common
{
    public class BaseViewModel : PropertyChangeBase, IDisposable
    {
        #region Member variables
        private string errorMessage;

        private bool showWaitStatus;
        private bool isEnable = true;
        #endregion

        #region Delegates
        public Delegates.RedirectUIDelegate RedirectUIDelegate { get; set; }

        /// <summary>
        /// Passing false drops the redirect handler; overrides should call this base so Dispose
        /// still clears it.
        /// </summary>
        public virtual void RegisterEvents(bool isRegister)
        {
            if (!isRegister)
            {
                RedirectUIDelegate = null;
            }
        }

        /// <summary>
        /// Handlers receive a two-item array: the view type first, then the wrapper, which may be
        /// null. Nothing happens when no handler is set.
        /// </summary>
        public void CallRedirectUI(ViewType viewType, object wrapper = null)
        {
            var arguments = new object[] { viewType, wrapper };
            RedirectUIDelegate?.Invoke(arguments);
        }


        public CancellationToken GetCancellationToken()
        {
            var cancelToken = new CancellationTokenSource();
            CancellationToken token = cancelToken.Token;
            return token;
        }

        #endregion

        public string ErrorMessage
        {
            get { return errorMessage; }
            set
            {
                errorMessage = value;
                OnPropertyChanged("ErrorMessage");
            }
        }

        public bool ShowWaitStatus
        {
            get { return showWaitStatus; }
            set
            {
                showWaitStatus = value;
                OnPropertyChanged("ShowWaitStatus");
                // Keeps IsEnable the inverse of the wait state, so input is disabled while
                // waiting.
                IsEnable = !ShowWaitStatus;
            }
        }

        public bool IsEnable
        {
            get { return isEnable; }
            set
            {
                isEnable = value;
                OnPropertyChanged("IsEnable");
            }
        }


        public void Dispose()
        {
            RegisterEvents(false);
        }
    }
}
