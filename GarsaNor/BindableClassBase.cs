using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace GarsaNor
{
    /// <summary>
    /// Base of the bindable models and view models: raises PropertyChanged for a named property,
    /// or for the calling property when no name is given.
    /// </summary>
    public abstract class BindableClassBase : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        protected virtual void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
