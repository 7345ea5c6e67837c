/*
 * Turns a list of permission code strings into one combined PermissionTypes flag value and keeps
 * it until cleared. Initialize matches the incoming strings against a fixed table, ORs the
 * matching flags together and stores the result. Permissions and CanApplicationLogin read that
 * stored value, and Reset returns it to Undefined.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Common.Enums;
using Common.Managers.Interfaces;

namespace Common.Managers
{
    public class PermissionsManager : IPermissionsManager
    {
        /// <summary>
        /// A key counts only when the passed list's Contains finds it, so strings absent from this
        /// table are silently ignored.
        /// </summary>
        private static readonly Dictionary<string, PermissionTypes> PermissionDictionary = new Dictionary<string, PermissionTypes>
                                                                                           {
                                                                                                   { "214|459", PermissionTypes.I_Access },
                                                                                                   { "264|568", PermissionTypes.C_Access },
                                                                                                   { "269|575", PermissionTypes.R_Access },
                                                                                                   { "145|45", PermissionTypes.R_PurchasingSubmit },
                                                                                                   { "123|243", PermissionTypes.R_DailyStoreTasksVendorOrder },
                                                                                                   // the back office's codes of these three are not in the commit: this build's own
                                                                                                   { "281|601", PermissionTypes.ManageCounts },
                                                                                                   { "282|602", PermissionTypes.ManageCheckReconciliations },
                                                                                                   { "283|603", PermissionTypes.ManageApProcessedSalesInvoices }
                                                                                           };

        private PermissionTypes _permissions = PermissionTypes.Undefined;
        
        public PermissionTypes Permissions => _permissions;
        
        public bool CanApplicationLogin => _permissions.HasFlag(PermissionTypes.I_Access);

        public void Initialize(IList<string> permissions)
        {
            // Clearing first stops a repeated Initialize from keeping flags of an earlier call; a
            // null or empty list leaves Undefined.
            _permissions = PermissionTypes.Undefined;
            if (permissions?.Any() == true)
            {
                // The table is walked rather than the input, so duplicate input strings add
                // nothing extra.
                IEnumerable<PermissionTypes> reducedPermissions = PermissionDictionary.Where(x => permissions.Contains(x.Key)).Select(x => x.Value);
                // Aggregate without a seed throws on an empty sequence, hence this check.
                if (reducedPermissions.Any())
                {
                    // For example, input "214|459" and "145|45" yields I_Access |
                    // R_PurchasingSubmit.
                    _permissions = reducedPermissions.Aggregate((accum, current) => (PermissionTypes)((long)accum | (long)current));
                }
            }
        }

        public void Reset()
        {
            _permissions = PermissionTypes.Undefined;
        }
    }
}
