using System.ComponentModel;

namespace IxvaVan.Common
{
    public class PropertyChangeBase : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        protected void OnPropertyChanged(string propertyName)
        {
            // The ?. operator reads the handler once, so a handler removed concurrently cannot
            // cause a call on null.
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
