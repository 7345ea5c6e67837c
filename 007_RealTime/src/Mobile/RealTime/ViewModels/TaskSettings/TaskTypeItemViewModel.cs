/*
 * Wraps a task type model as a checkable list row: running the command flips IsChecked, which
 * raises a change notification, and then calls the CheckChangeAction the owner supplied.
 */
using System;
using Common.Infrastructure;
using Common.ViewModels;
using RealTime.Models.TaskSettings;
using System.Windows.Input;

namespace RealTime.ViewModels.TaskSettings
{
    public class TaskTypeItemViewModel : BaseViewModel
    {
        private bool _isChecked;

        private ICommand _checkCommand;

        public TaskTypeModel Model { get; set; }

        /// <summary>
        /// Reads through Model with no null check, so Model must be set before the view binds to
        /// this row.
        /// </summary>
        public string Name => Model.TypeDescription;

        public bool IsChecked
        {
            get => _isChecked;
            set => SetProperty(ref _isChecked, value);
        }

        public Action CheckChangeAction { get; set; }

        public ICommand CheckCommand =>
            _checkCommand ?? (_checkCommand = new ThreadSafeCommand(() =>
            {
                IsChecked = !IsChecked;
                CheckChangeAction?.Invoke();
            }));
    }
}
