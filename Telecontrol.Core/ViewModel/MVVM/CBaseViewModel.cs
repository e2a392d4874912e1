/*
 * Base for view models that raises INotifyPropertyChanged notifications, which derived classes
 * trigger by calling PropChanged from property setters.
 */
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace TelecontrolCore.ViewModel.MVVM
{
    public class CBaseViewModel : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// When called without an argument, CallerMemberName fills in the calling member's name, so
        /// setters need not pass a string.
        /// </summary>
        protected void PropChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
