/*
 * Builds the navigation stack from the passed parameters, given whether a relogin was needed and
 * whether it was done.
 */
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Common.UI.Infrastructure.CrossAppNavigation.Interfaces
{
    public interface IParamsHandler
    {
        Task CreateNavigationStackAsync(bool needToRelogin, bool reloginDone, IList<object> navigationParams);
    }
}
