/*
 * Builds the URLs for the labor operation metrics endpoints and sends them through the inherited
 * GetApiResultAsync. Each call pairs its request with a callback that throws a
 * RealTimeApiException carrying that endpoint's error code. Dates go into query strings in a fixed
 * invariant-culture format. The two daily statistics calls raise the request timeout. The user
 * metrics list is read and saved at the same URL, with GET and POST told apart by HttpMethod.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Net.Http;
using System.Threading.Tasks;
using Common.Api;
using Common.Api.Abstract;
using Common.Api.Models;
using RealTime.Api.Exception;
using RealTime.Api.Models;
using RealTime.Enums;

namespace RealTime.Api.Concrete
{
    public class MetricApiService : ApiService
    {
        /// <summary>
        /// This overload hits the "todays" path and takes no date. The overload below takes an
        /// explicit date on the non-"todays" path.
        /// </summary>
        public Task<ResultApiModel<DetailedStatisticsApiContentMap, IEnumerable<DetailedStatisticsApiModel>>> GetDetailedStatisticsForLocationAsync(long locationId, DetailedStatisticTimePeriod period, bool handleAllApiExceptions)
        {
            return GetApiResultAsync<ResultApiModel<DetailedStatisticsApiContentMap, IEnumerable<DetailedStatisticsApiModel>>>(
                new ApiParams
                {
                    Url = $"{BaseUrl}labor/todays/operation/metrics/location/{locationId}/period/{period.ToString("D")}"
                },
                obj => throw new RealTimeApiException(RealTimeApiException.GetDetailedStatisticsForLocationError),
                handleAllApiExceptions ? ErrorHandlingFlags.AllErrors : ErrorHandlingFlags.None
            );
        }

        public Task<ResultApiModel<DetailedStatisticsApiContentMap, IEnumerable<DetailedStatisticsApiModel>>> GetDetailedStatisticsForLocationAsync(long locationId, DetailedStatisticTimePeriod period, DateTime date)
        {
            // The quoted slashes and colons stay literal, and the invariant culture fixes digits
            // and separators, so the text is month/day/year with 24-hour time on any device
            // locale.
            var url = $"{BaseUrl}labor/operation/metrics/location/{locationId}/period/{period.ToString("D")}?date={date.ToString("MM'/'dd'/'yyyy HH':'mm':'ss", CultureInfo.InvariantCulture)}";

            return GetApiResultAsync<ResultApiModel<DetailedStatisticsApiContentMap, IEnumerable<DetailedStatisticsApiModel>>>(
                new ApiParams
                {
                    Url = url
                },
                obj => throw new RealTimeApiException(RealTimeApiException.GetDetailedStatisticsForLocationError));
        }

        public Task<ResultApiModel<DailyStatisticsApiContentMap, IEnumerable<DailyStatisticsApiModel>>> GetDailyStatisticsAsync(long nodeId, DateTime date, long locationId, bool handleAllApiExceptions)
        {
            var url = $"{BaseUrl}labor/operation/metrics/node/{nodeId}/date?date={date.ToString("MM'/'dd'/'yyyy HH':'mm':'ss", CultureInfo.InvariantCulture)}&cId={locationId}";

            var apiParams = new ApiParams
            {
                Url = url
            };

            // The timeout is set to 120000, the same value the notification service writes as 120
            // * 1000.
            apiParams.TimeOut = 120000;

            return GetApiResultAsync<ResultApiModel<DailyStatisticsApiContentMap, IEnumerable<DailyStatisticsApiModel>>>(
                apiParams,
                obj => throw new RealTimeApiException(RealTimeApiException.GetDailyStatisticsForNodeError),
                handleAllApiExceptions ? ErrorHandlingFlags.AllErrors : ErrorHandlingFlags.None
            );
        }

        public Task<ResultApiModel<DailyStatisticsApiContentMap, IEnumerable<DailyStatisticsApiModel>>> GetDailyStatisticsAsync(long nodeId, DateTime date, long locationId, string metricName)
        {
           // This is the filtered variant: the same node and date query plus metricType, sent with
           // the default error flags because it takes no handleAllApiExceptions argument.
           var url = $"{BaseUrl}labor/operation/metrics/node/{nodeId}/date/filtered?date={date.ToString("MM'/'dd'/'yyyy HH':'mm':'ss", CultureInfo.InvariantCulture)}&cId={locationId}&metricType={metricName}";

            var apiParams = new ApiParams
            {
                Url = url
            };

            apiParams.TimeOut = 120000;

            return GetApiResultAsync<ResultApiModel<DailyStatisticsApiContentMap, IEnumerable<DailyStatisticsApiModel>>>(
                apiParams,
                obj => throw new RealTimeApiException(RealTimeApiException.GetDailyStatisticsForNodeError));

        }

        /// <summary>
        /// Reads the same usermetrics URL that SaveMetricsForUser posts to, with no HttpMethod set.
        /// </summary>
        public Task<ResultApiModel<IEnumerable<MetricApiModel>>> GetMetricsForUser()
        {
            return GetApiResultAsync<ResultApiModel<IEnumerable<MetricApiModel>>>(
                new ApiParams
                {
                    Url = $"{BaseUrl}labor/operation/metrics/usermetrics"
                },
                obj => throw new RealTimeApiException(RealTimeApiException.GetDashboardError));
        }

        /// <summary>
        /// Sends the whole metrics collection as the POST body and returns only the base result,
        /// with no content.
        /// </summary>
        public Task<BaseResultApiModel> SaveMetricsForUser(IEnumerable<MetricApiModel> metrics)
        {
            return GetApiResultAsync<BaseResultApiModel>(
                new ApiParams
                {
                    Url = $"{BaseUrl}labor/operation/metrics/usermetrics",
                    Body = metrics,
                    HttpMethod = HttpMethod.Post
                },
                obj => throw new RealTimeApiException(RealTimeApiException.SaveDashboardError));
        }
    }
}
