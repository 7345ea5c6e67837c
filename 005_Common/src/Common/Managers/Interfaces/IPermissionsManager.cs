/*
 * Takes permission strings in Initialize and exposes them as PermissionTypes plus a login flag;
 * Reset is also offered.
 */
using System.Collections.Generic;
using Common.Enums;

namespace Common.Managers.Interfaces
{
    public interface IPermissionsManager
    {
        PermissionTypes Permissions { get; }

        bool CanApplicationLogin { get; }

        void Initialize(IList<string> permissions);

        void Reset();
    }
}
