/*
 * A contract for checking which applications of ApplicationType the user can reach and for opening
 * them, optionally at a location with navigation parameters or data. It can also prompt the user
 * to update an application.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Common.Enums;

namespace Common.UI.Infrastructure.CrossAppNavigation.Interfaces
{
    public interface IApplicationsManager
    {
        bool IsConfigurationForCreateVOAvailable { get; }

        IEnumerable<ApplicationType> AccessibleApplications { get; }

        Task<bool> CanOpenAsync(ApplicationType application);

        Task OpenAsync(ApplicationType application, long locationId, IList<object> navigationParams = null, string navigationData = null);

        void Open(ApplicationType application);

        bool IsApplicationAccessible(ApplicationType application);

        Task UpdateWithPromptAsync(ApplicationType application);
    }
}
