using Common.UI.CustomControls;
using Xamarin.Forms;

namespace Common.UI.Pages.Behaviors
{
    /// <summary>
    ///  Leaving the search bar with an empty text runs its cancel command, which shows the whole list again.
    /// </summary>
    public class CancelOnFocusExtendedSearchBarBehavior : Behavior<ExtendedSearchBar>
    {
        protected override void OnAttachedTo(ExtendedSearchBar bindable)
        {
            base.OnAttachedTo(bindable);
            bindable.Unfocused += OnUnfocused;
        }

        protected override void OnDetachingFrom(ExtendedSearchBar bindable)
        {
            bindable.Unfocused -= OnUnfocused;
            base.OnDetachingFrom(bindable);
        }

        private static void OnUnfocused(object sender, FocusEventArgs e)
        {
            var searchBar = (ExtendedSearchBar)sender;
            if (string.IsNullOrEmpty(searchBar.Text) && searchBar.CancelCommand?.CanExecute(null) == true)
            {
                searchBar.CancelCommand.Execute(null);
            }
        }
    }
}
