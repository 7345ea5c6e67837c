using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Common.DB.Models;
using Common.Infrastructure.AppState;
using Common.Infrastructure.Interfaces;

namespace Common.Api.Models.Login
{
    /// <summary>
    ///  Reads what a log-in answer of the server tells the app.
    /// </summary>
    public static class LoginResultApiModelExtensions
    {
        /// <summary>
        ///  Keeps the user's permissions in the app settings, so that they come back at the next start.
        /// </summary>
        public static void ApplyServerSettings(this LoginResultApiModel model)
        {
            if (model?.Success == true)
            {
                BaseAppSettings.Instance.AllAvailablePermissions = model.SessionState?.SessionUser?.PermissionList?.ToList();
            }
        }

        /// <summary>
        ///  The version of the back-office server, or null when the answer has none.
        /// </summary>
        public static Version GetServerVersion(this LoginResultApiModel model, IServerVersionCompatibility serverVersionCompatibility)
        {
            var text = model?.ApplicationShortVersion ?? model?.SiteInfo?.CesVersion;
            return Version.TryParse(text, out var version) ? version : null;
        }

        public static IList<LocationDBModel> GetLocations(this LoginResultApiModel model)
        {
            return model?.LoginLocations?
                .Select(location => new LocationDBModel { Id = location.LocationId, Name = location.LocationName })
                .ToList() ?? new List<LocationDBModel>();
        }

        /// <summary>
        ///  What to tell the user when the log in can't go on.
        /// </summary>
        public static string GetErrorMessage(this LoginResultApiModel model, IServerVersionCompatibility serverVersionCompatibility)
        {
            if (model?.Success == true && serverVersionCompatibility?.IsCompatibleWithMinimal == false)
            {
                return string.Format(CultureInfo.CurrentCulture, ApiResources.unsupported_version_message, serverVersionCompatibility.MinimalCompatibleVersion);
            }

            return model?.Message ?? ApiResources.connection_failed_message;
        }
    }
}
