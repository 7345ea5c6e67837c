/*
 * Extends Grouping with a collapsed state that drives data loading. Collapsing executes the
 * optional save command and then ClearData, and expanding calls LoadData. Either transition then
 * executes the optional collapse-expand command supplied by the owner. Notifications for
 * IsCollapsed and both image properties are raised before that work starts. GroupTapCommand
 * handles taps: it toggles IsCollapsed and then raises GroupTappedHandler.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Input;
using Common.Infrastructure;
using Xamarin.Forms;
using Common.UI.CustomControls.Caching;

namespace Common.UI.CustomControls.HeaderedExtendedListView.Models
{
    public class CollapsibleGrouping<TKey, T>: Grouping<TKey, T>
    {
        private bool _isCollapsed;
        private ICommand _groupTapCommand;

        /// <summary>
        /// Leaves IsCollapsed at false and sets no commands, so the group starts expanded and the
        /// IsCollapsed setter never runs here.
        /// </summary>
        public CollapsibleGrouping(TKey key, IEnumerable<T> items)
            : base(key, items)
        {             
        }        

        public CollapsibleGrouping(TKey key, IEnumerable<T> items, ICommand collapseExpandCommand = null)
            : base(key, items)
        {
            // Setting true changes the state from false, so the setter runs and calls ClearData.
            // Both commands are still null at this point, so neither executes during construction.
            IsCollapsed = true;
            CollapseExpandCommand = collapseExpandCommand;
        }

        public CollapsibleGrouping(
            TKey key, 
            Func<TKey, IEnumerable<T>> getItemsFunc, 
            ThreadSafeCommand saveItemsCommand = null, 
            ICommand collapseExpandCommand = null
            ) : base(key, getItemsFunc)
        {
            // Same ordering as the constructor above: the commands are assigned only after the
            // collapse, so the save and collapse-expand commands do not run during construction.
            IsCollapsed = true;
            SaveItemsCommand = saveItemsCommand;
            CollapseExpandCommand = collapseExpandCommand;
        }

        public virtual bool IsCollapsed
        {
            get
            {
                return _isCollapsed;
            }
            set
            {
                // Assigning the current value does nothing, so no save, clear, load or command is
                // repeated.
                if(_isCollapsed != value)
                {
                    _isCollapsed = value;

                    OnPropertyChanged(new PropertyChangedEventArgs(nameof(IsCollapsed)));
                    OnPropertyChanged(new PropertyChangedEventArgs(nameof(CollapseImage)));
					OnPropertyChanged(new PropertyChangedEventArgs(nameof(CollapseImageResourseId)));

                    if (_isCollapsed)
                    {
                        SaveItemsCommand?.Execute(null);
                        ClearData();
                    }
                    else
                    {
                        LoadData();
                    }

                    // Runs after the data has been cleared or loaded, on both transitions.
                    CollapseExpandCommand?.Execute(null);
                }
            }
        }

        public virtual ImageSource CollapseImage
        {
            get
            {
				// Resolved through the shared image cache on every read, keyed by the id below.
				return ImageSourceCache.GetImageSource(CollapseImageResourseId);
            }
        }

		public virtual string CollapseImageResourseId
		{
			get
			{
				if(!IsCollapsed)
				{
					return "icon_expanded";
				} 

				return "icon_collapsed";
			}
		}

		protected ICommand CollapseExpandCommand { get; set; }
		protected ThreadSafeCommand SaveItemsCommand { get; set; }

        public event EventHandler GroupTappedHandler;
        public ICommand GroupTapCommand
        {
            get
            {
                // Created on first read and reused afterwards. Each tap flips IsCollapsed, which
                // runs the whole setter sequence, then notifies GroupTappedHandler with null event
                // args.
                return _groupTapCommand = _groupTapCommand ?? new ThreadSafeCommand(() => {
                    IsCollapsed = !IsCollapsed;
                    GroupTappedHandler?.Invoke(this, null);
                }, 500, false);
            }
        }
    }
}
