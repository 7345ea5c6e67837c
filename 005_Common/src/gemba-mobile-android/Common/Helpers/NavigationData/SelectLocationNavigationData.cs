/*
 * Immutable payload holding one flag, fixed at construction, that marks a first load for location
 * selection.
 */
namespace Common.NavigationData
{
    public class SelectLocationNavigationData
    {
        public bool IsFirstLoad { get; }

        public SelectLocationNavigationData(bool isFirstLoad)
        {
            IsFirstLoad = isFirstLoad;
        }
    }
}
