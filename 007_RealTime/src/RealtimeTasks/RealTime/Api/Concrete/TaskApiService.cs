/*
 * Wraps the backend task and vendor order endpoints on top of ApiService; each method builds
 * ApiParams with a URL under BaseUrl and awaits GetApiResultAsync. The four task queries set a
 * TimeOut of 120000 and pass a callback that throws ServiceApiException with an empty message.
 * Their POST bodies wrap each field in an object holding a same-named key, as with
 * excludeTaskTypes inside excludeTaskTypes. GetOrderStateAsync instead uses its callback to turn
 * known error messages into a VendorOrderState. Every await uses ConfigureAwait(false), so the
 * code after it may resume off the calling context.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Common.Api;
using Common.Api.Abstract;
using Common.Api.Exceptions;
using Common.Api.Models;
using RealTime.Api.Models;
using RealTime.Enums;
using RealTime.Models.TaskSettings;

namespace RealTime.Api.Concrete
{
    public class TaskApiService : ApiService
    {
        /// <summary>
        /// These keys are compared against obj.Message with a case-sensitive exact match; any other
        /// message is treated as Unknown.
        /// </summary>
        private const string OrderCanceled = "Reconciler.error.orderCanceled";
        private const string OrderReconciled = "Reconciler.error.orderReconciled";
        private const string OrderUndoEInvoice = "Reconciler.error.orderUndoEInvoice";

        /// <summary>
        /// Only this query lets a setting choose its error flags; the other methods pass fixed
        /// flags.
        /// </summary>
        public async Task<ResultApiModel<TasksApiContentMap, IEnumerable<TaskApiModel>>> GetTasks()
        {
            var apiParams = new ApiParams
            {
                Url = BaseUrl + "alerts/todays/tasks",
                TimeOut = 120000
            };

            // IsManualUpdate is read on each call: when true it passes AllErrors with the
            // MissingNetworkErrors bit flipped by XOR, which clears that bit if AllErrors has it
            // set, and when false it passes None.
            var model = await GetApiResultAsync<ResultApiModel<TasksApiContentMap, IEnumerable<TaskApiModel>>>(
                apiParams,
                obj => throw new ServiceApiException(string.Empty),
                AppSettings.Instance.IsManualUpdate ? ErrorHandlingFlags.AllErrors ^ ErrorHandlingFlags.MissingNetworkErrors : ErrorHandlingFlags.None).ConfigureAwait(false);
            return model;
        }

        /// <summary>
        /// fast is inverted into the nested new flag, so fast true sends false and fast false sends
        /// true; the excluded ids go as a value tagged with type array.
        /// </summary>
        public async Task<SimpleResultApiModel<TaskSummaryApiContentMap>> GetTaskSummary(bool fast, IEnumerable<long> excludedTaskTypes)
        {
            // The @ prefix lets the keyword new serve as a property name, so the body key is
            // spelled new.
            var model = await GetApiResultAsync<SimpleResultApiModel<TaskSummaryApiContentMap>>(new ApiParams
            {
                Url = BaseUrl + "todaytasks/locations",
                HttpMethod = System.Net.Http.HttpMethod.Post,
                Body = new
                {
                    @new = new { @new = !fast },
                    excludeTaskTypes = new
                    {
                        excludeTaskTypes = new
                        {
                            value = excludedTaskTypes,
                            type = "array"
                        }
                    },
                },
                TimeOut = 120000
            }, 
            obj => throw new ServiceApiException(string.Empty),
             ErrorHandlingFlags.AllErrors ^ ErrorHandlingFlags.MissingNetworkErrors).ConfigureAwait(false);
            return model;
        }

        /// <summary>
        /// Has the same shape as GetTasks but always passes the
        /// AllErrors-minus-MissingNetworkErrors flags and sends no body.
        /// </summary>
        public async Task<ResultApiModel<IEnumerable<TaskTypeModel>>> GetTaskTypesAsync()
        {
            var model = await GetApiResultAsync<ResultApiModel<IEnumerable<TaskTypeModel>>>(new ApiParams
            {
                Url = BaseUrl + "todaytasks/types",
                TimeOut = 120000
            },
                obj => throw new ServiceApiException(string.Empty), ErrorHandlingFlags.AllErrors ^ ErrorHandlingFlags.MissingNetworkErrors).ConfigureAwait(false);
            return model;
        }

        /// <summary>
        /// locationId goes into the URL path, and new.new is always true here, unlike
        /// GetTaskSummary. Only DueDateAsc sends ASC, and any other TaskSort value sends DESC.
        /// </summary>
        public async Task<SimpleResultApiModel<TaskLocationApiModel>> GetTasksForLocationAsync(long locationId, TaskSort taskSort, IEnumerable<long> excludedTaskTypes)
        {
            var model = await GetApiResultAsync<SimpleResultApiModel<TaskLocationApiModel>>(new ApiParams
            {
                Url = $"{BaseUrl}todaytasks/locations/{locationId}",
                HttpMethod = System.Net.Http.HttpMethod.Post,
                Body = new
                {
                    @new = new { @new = true },
                    sort = new
                    {
                        sort = new[] { new { field = "dueDate", direction = taskSort == TaskSort.DueDateAsc ? "ASC" : "DESC" } }
                    },
                    excludeTaskTypes = new
                    {
                        excludeTaskTypes = new
                        {
                            value = excludedTaskTypes,
                            type = "array"
                        }
                    },
                },
                TimeOut = 120000
            },
                obj => throw new ServiceApiException(string.Empty), ErrorHandlingFlags.AllErrors ^ ErrorHandlingFlags.MissingNetworkErrors).ConfigureAwait(false);
            return model;
        }

        public async Task<VendorOrderState> GetOrderStateAsync(long vendorOrderId, long locationId)
        {
            // state starts as Ok and only the callback changes it, so Ok is returned whenever the
            // callback never runs.
            var state = VendorOrderState.Ok;
            var result = await GetApiResultAsync<SimpleResultApiModel<BaseApiContentMap>>(
                new ApiParams
                {
                    Url = $"{BaseUrl}labor/operation/metrics/vo/check/status?vendorOrderId={vendorOrderId}&locationId={locationId}"
                }, 
                obj =>
                {
                    // The three known keys set their state and return normally from the callback;
                    // for example, Reconciler.error.orderCanceled yields Canceled.
                    switch (obj.Message)
                    {
                        case OrderCanceled:
                            state = VendorOrderState.Canceled;
                            break;
                        case OrderReconciled:
                            state = VendorOrderState.Reconciled;
                            break;
                        case OrderUndoEInvoice:
                            state = VendorOrderState.UndoEInvoice;
                            break;
                        default:
                            // An unrecognized message records Unknown and then throws
                            // ServiceApiException out of the callback.
                            state = VendorOrderState.Unknown;
                            throw new ServiceApiException(string.Empty);
                    }
                }, ErrorHandlingFlags.AllErrors ^ ErrorHandlingFlags.MissingNetworkErrors).ConfigureAwait(false);
            return state;
        }

        /// <summary>
        /// Posts the dashboard task, vendor and location ids under the keys d_taskid, vendorId and
        /// locationId, passes null as the callback, sets no TimeOut, and returns the result
        /// unchanged for the caller to inspect.
        /// </summary>
        public async Task<SimpleResultApiModel<BaseApiContentMap>> CheckCreatVendorOrderAsync(long dashboardTaskId, long vendorId, long locationId)
        {
            var result = await GetApiResultAsync<SimpleResultApiModel<BaseApiContentMap>>(new ApiParams
                {
                    Url = BaseUrl + "purchasing/vendororder/reconciler/create/check",
                    HttpMethod = System.Net.Http.HttpMethod.Post,
                    Body = new
                    {
                        d_taskid = dashboardTaskId,
                        vendorId = vendorId,
                        locationId = locationId
                    }
                }, null, ErrorHandlingFlags.AllErrors ^ ErrorHandlingFlags.MissingNetworkErrors).ConfigureAwait(false);
            return result;
        }
    }
}
