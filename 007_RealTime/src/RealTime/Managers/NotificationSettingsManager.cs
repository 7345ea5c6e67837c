using Common.Api.Models;
using AutoMapper;
using RealTime.Api.Concrete;
using RealTime.Models.NotificationSettings;
using ApiNotificationSettings = RealTime.Api.Models.NotificationSettings;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System;

namespace RealTime.Managers
{
    public class NotificationSettingsManager
    {
        /// <summary>
        /// Gets the notification settings API service.
        /// </summary>
        /// <value>The notification settings API service.</value>
        protected NotificationSettingsApiService NotificationSettingsApiService { get; }

        /// <summary>
        /// Initializes a new instance of the <see cref="NotificationSettingsManager"/> class.
        /// </summary>
        /// <param name="notificationSettingsApiService">The notification settings API service.</param>
        public NotificationSettingsManager(NotificationSettingsApiService notificationSettingsApiService)
        {
            this.NotificationSettingsApiService = notificationSettingsApiService;
        }

        /// <summary>
        /// Asynchronous task that gets notification settings.
        /// </summary>
        /// <returns>List of notification groups models.</returns>
        public async Task<List<NotificationsGroupModel>> GetNotificationSettingsAsync()
        {
            // ConfigureAwait(false) lets the rest of this method run off the caller's context;
            // code that resumes after awaiting it should not assume it is on the UI thread.
            var apiResult = await this.NotificationSettingsApiService.GetNotificationSettingsAsync().ConfigureAwait(false);
            // Returns null rather than an empty list when the call fails or carries no data, so
            // callers must null-check. Groups are sorted by description using ordinal,
            // case-insensitive comparison, so the order does not depend on the current culture.
            return apiResult.Success && apiResult.ContentMap?.Data != null
                ? Mapper.Map<IEnumerable<ApiNotificationSettings.NotificationsGroupApiModel>, IEnumerable<NotificationsGroupModel>>(apiResult.ContentMap.Data).OrderBy(model => model.EventGroupDescription, StringComparer.OrdinalIgnoreCase).ToList()
                : null;
        }

        /// <summary>
        /// Asynchronous task that updates notification settings to the server.
        /// </summary>
        /// <param name="notificationsGroupModels">A list of notification types the user is subscribing to.</param>
        /// <returns>The request result (success or error).</returns>
        public async Task<bool> UpdateNotificationSettingsAsync(IEnumerable<UpdateNotificationTypeModel> notificationsGroupModels)
        {
            // Uses the static AutoMapper instance, so the map between these two types must be
            // registered before this is called.
            var apiModel = Mapper.Map<IEnumerable<UpdateNotificationTypeModel>, IEnumerable<ApiNotificationSettings.UpdateNotificationTypeApiModel>>(notificationsGroupModels);
            var apiResult = await this.NotificationSettingsApiService.UpdateNotificationSettingsAsync(apiModel).ConfigureAwait(false);

            // Only the success flag is passed on; any error details in the result are dropped.
            return apiResult.Success;
        }

        /// <summary>
        /// Asynchronous task that updates notification preference to the server.
        /// </summary>
        /// <param name="isEnabled">Flag determining whether notifications are enabled.</param>
        /// <returns>The request result (success or error).</returns>
        public async Task<bool> UpdateNotificationPreferencesAsync(bool isEnabled)
        {
            var apiResult = await this.NotificationSettingsApiService.UpdateNotificationPreferencesAsync(isEnabled).ConfigureAwait(false);
            return apiResult.Success;
        }
    }
}
