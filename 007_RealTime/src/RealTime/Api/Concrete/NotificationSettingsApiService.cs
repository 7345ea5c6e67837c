/*
 * Reads and updates push notification settings. The settings list is fetched from the todaytasks
 * events URL and changes are posted back to the same URL. Push is switched on or off at a separate
 * endpoint. Every call sets a 120 * 1000 timeout and throws a plain ServiceApiException from its
 * error callback, so none of RealTimeApiException's codes apply here.
 */
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;
using Common.Api;
using Common.Api.Abstract;
using Common.Api.Exceptions;
using Common.Api.Models;
using RealTime.Api.Models.NotificationSettings;

namespace RealTime.Api.Concrete
{
	public class NotificationSettingsApiService : ApiService
	{
		public async Task<ResultApiModel<IEnumerable<NotificationsGroupApiModel>>> GetNotificationSettingsAsync()
		{
			var result = await GetApiResultAsync<ResultApiModel<IEnumerable<NotificationsGroupApiModel>>>(
				new ApiParams
				{
					Url = $"{BaseUrl}todaytasks/events",
					TimeOut = 120 * 1000
				},
				obj => throw new ServiceApiException(string.Empty)
			).ConfigureAwait(false);

			return result;
		}

		/// <summary>
		/// The POST body is the list of per-event changes, sent to the same URL that
		/// GetNotificationSettingsAsync reads.
		/// </summary>
		public async Task<BaseResultApiModel> UpdateNotificationSettingsAsync(IEnumerable<UpdateNotificationTypeApiModel> models)
		{
			var result = await GetApiResultAsync<BaseResultApiModel>(
				new ApiParams
				{
					Url = $"{BaseUrl}todaytasks/events",
					TimeOut = 120 * 1000,
					HttpMethod = HttpMethod.Post,
					Body = models
				},
				obj => throw new ServiceApiException(string.Empty)
			).ConfigureAwait(false);

			return result;
		}

		/// <summary>
		/// The body is the bare boolean, not an object that wraps it.
		/// </summary>
		public async Task<BaseResultApiModel> UpdateNotificationPreferencesAsync(bool isEnabled)
		{
			var result = await GetApiResultAsync<BaseResultApiModel>(
				new ApiParams
				{
					Url = $"{BaseUrl}todaytasks/enable/push",
					TimeOut = 120 * 1000,
					HttpMethod = HttpMethod.Post,
					Body = isEnabled
				},
				obj => throw new ServiceApiException(string.Empty)
			).ConfigureAwait(false);

			return result;
		}
	}
}
