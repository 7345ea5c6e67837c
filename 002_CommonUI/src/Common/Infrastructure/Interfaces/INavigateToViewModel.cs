namespace Common.Infrastructure.Interfaces
{
    /// <summary>
    ///  A view model that takes data when it is navigated to.
    /// </summary>
    public interface INavigateToViewModel<in TNavigationData>
    {
        void Prepare(TNavigationData navigationData);
    }
}
