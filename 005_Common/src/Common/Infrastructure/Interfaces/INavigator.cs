using System.Threading.Tasks;

namespace Common.Infrastructure.Interfaces
{
    /// <summary>
    ///  Decides where to go for a navigation attribute.
    /// </summary>
    public interface INavigator
    {
        Task ExecuteAsync(INavigationService navigationService);
    }
}
