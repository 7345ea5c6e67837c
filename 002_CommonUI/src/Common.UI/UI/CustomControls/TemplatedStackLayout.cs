/*
 * Renders each item of a bound sequence as a view chosen by a supplied selector and stacks them in
 * order, with optional separator views between them. Assigning ItemsSource drops the old
 * collection's change subscription, rebuilds all children, then subscribes to the new collection.
 * Change notifications are patched into Children in place for additions and removals when
 * separators are off; any other change, or any change while separators are on, triggers a full
 * rebuild.
 */
using System;
using System.Linq;
using System.Collections;
using System.Linq.Expressions;
using System.Collections.Generic;
using System.Collections.Specialized;
using Xamarin.Forms;

using Common.UI.Views;
using Common.Helpers;
using static Common.Resources.AppResources;
using Core.Extensions;
using Common.UI.Interfaces;

namespace Common.UI.CustomControls
{
	/// <summary>
	/// Stack layout with template views creator usage
	/// </summary>
	public class TemplatedStackLayout : StackLayout
	{
		#region props
		public static readonly BindableProperty ItemsSourceProperty = BindingHelper.Create<TemplatedStackLayout, IEnumerable<object>>(
			nameof(ItemsSource), Array.Empty<object>());
		public IEnumerable<object> ItemsSource
		{
			private get => (IEnumerable<object>)GetValue(ItemsSourceProperty);
			set => SetValue(ItemsSourceProperty, value);
		}
		/// <summary>
		/// Separators are switched on only by passing a creator to the constructor and cannot be
		/// toggled afterwards.
		/// </summary>
		public bool UseSeparators => SeparatorCreator != null;
		public bool WithLastSeparator { get; set; }
		private Func<object, BaseView> ViewSelector { get; }
		private Func<View> SeparatorCreator { get; }
		#endregion
		#region construct
		public TemplatedStackLayout(Func<object, BaseView> viewSelector, Func<View> separatorCreator = null)
		{
			ViewSelector = viewSelector;
			SeparatorCreator = separatorCreator;
		}
		protected override void OnPropertyChanging(string propertyName = null)
		{
			base.OnPropertyChanging(propertyName);
			// This runs while ItemsSource still holds the old value, so the handler is detached
			// from the collection being replaced.
			if (propertyName == nameof(ItemsSource))
			{
				UnsubscribeSourceChanged();
			}
		}
		protected override void OnPropertyChanged(string propertyName = null)
		{
			base.OnPropertyChanged(propertyName);
			if (propertyName == nameof(ItemsSource))
			{
				UpdateItems();
				SubscribeSourceChanged();
			}
		}
		#endregion
		#region methods
		private void UpdateItems()
		{
			// Each outgoing view's bindings are removed before the view is discarded.
			Children.OfType<BaseView>().ForEach(v => v.RemoveBindings());
			Children.Clear();
			var enumerator = ItemsSource;
			if (enumerator is null)
			{
				return;
			}
			enumerator.ForEach((item, n) =>
			{
				Children.Add(CreateItem(item));
				// This leaves out the separator after the final item unless WithLastSeparator is
				// set. For example, three items with separators and no last separator produce
				// item, separator, item, separator, item, which is five children.
				var isSeparatorIgnored = n >= ItemsSource.Count() - 1 && !WithLastSeparator;
				if (UseSeparators && !isSeparatorIgnored)
				{
					Children.Add(SeparatorCreator());
				}
			});
		}
		private BaseView CreateItem(object viewModel)
		{
			var result = ViewSelector(viewModel);
			// The view model is attached before the build steps run, so every step sees it as the
			// binding context.
			result.BindingContext = viewModel;
			if (viewModel is IAutomationView automationView)
			{
				result.AutomationId = automationView.OptionName;
			}
			result.Initialize();
			result.BuildLayout();
			result.ApplyStyles();
			result.AddBindings();
			result.SetBindings();
			return result;
		}
		#endregion
		#region items source subscribe
		private void SubscribeSourceChanged()
		{
			if (ItemsSource is INotifyCollectionChanged collection)
			{
				collection.CollectionChanged += SourceChangedHandler;
			}
		}
		private void UnsubscribeSourceChanged()
		{
			if (ItemsSource is INotifyCollectionChanged collection)
			{
				collection.CollectionChanged -= SourceChangedHandler;
			}
		}
		private void SourceChangedHandler(object sender, NotifyCollectionChangedEventArgs e)
		{
			switch (e.Action)
			{
				// In-place edits rely on Children matching the source one-to-one by index. That
				// holds only without separators; otherwise the default branch rebuilds everything.
				case NotifyCollectionChangedAction.Add when !UseSeparators:
					for (var i = 0; i < e.NewItems.Count; i++)
					{
						var item = CreateItem(e.NewItems[i]);
						Children.Insert(e.NewStartingIndex + i, item);
					}
					break;
				case NotifyCollectionChangedAction.Remove when !UseSeparators:
					foreach (var item in e.OldItems)
					{
						// Views are matched to removed items by reference equality of
						// BindingContext, not by their position.
						var views = Children.Where(v => v.BindingContext == item).ToList();
						views.ForEach(v =>
						{
							(v as BaseView)?.RemoveBindings();
							Children.Remove(v);
						});
					}
					break;
				default:
					UpdateItems();
					break;
			}
		}
		#endregion
	}
}
