using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace ObvaRix.Mars.Models
{
    /// <summary>
    /// Base of the bindable data objects: a setter calls OnPropertyChanged, and the views that
    /// reflect the property hear it through OnPropertyChanges.
    /// </summary>
    public abstract class BaseNotifyPropertyChanged : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        protected void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
