using System.Collections.Generic;
using AutoMapper;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using Common.Enums;

namespace Common.ViewModels
{
    /// <summary>
    ///  Base of the view models: tells the bound views when a property changes.
    /// </summary>
    public abstract class BaseViewModel : INotifyPropertyChanged
    {
        private PageOrientations _orientation;

        public event PropertyChangedEventHandler PropertyChanged;

        [IgnoreMap]
        public PageOrientations Orientation
        {
            get => _orientation;
            set => SetProperty(ref _orientation, value);
        }

        /// <summary>
        ///  The page's name, also the folder of its images.
        /// </summary>
        public virtual string PageName => string.Empty;

        protected virtual void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        protected bool SetProperty<T>(ref T field, T value, [CallerMemberName] string propertyName = null)
        {
            if (EqualityComparer<T>.Default.Equals(field, value))
            {
                return false;
            }

            field = value;
            OnPropertyChanged(propertyName);
            return true;
        }
    }
}
