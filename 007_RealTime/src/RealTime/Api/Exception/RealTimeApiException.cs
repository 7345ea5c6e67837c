/*
 * Defines the RealTime error codes and maps each code to its localized ServerResources text.
 * ParseMessage checks the incoming message against each code and falls back to the base mapping
 * for any other string.
 */
using Common.Api.Exceptions;

namespace RealTime.Api.Exception
{
    public class RealTimeApiException: ServiceApiException
    {
        #region Error codes

        /// <summary>
        /// Each constant's value matches the name of the ServerResources entry it maps to. A new
        /// code needs both a constant here and a case in ParseMessage.
        /// </summary>
        public const string GetHierarchiesError = "error_hierarchies";
        public const string GetLocationNodesError = "error_location_nodes";
        public const string GetDetailedStatisticsForLocationError = "error_location_detailed_statistics";
        public const string GetDailyStatisticsForNodeError = "error_node_daily_statistics";
        public const string GetDashboardError = "error_get_dashboard";
        public const string SaveDashboardError = "error_save_dashboard";

        #endregion

        public RealTimeApiException(string message) : base(message) { }

        /// <summary>
        /// The match is on the exact string: "error_hierarchies" sets Message to
        /// ServerResources.error_hierarchies, while a string such as "Error_hierarchies" falls
        /// through to the base.
        /// </summary>
        protected override void ParseMessage(string message)
        {
            switch (message)
            {
                case GetHierarchiesError:
                    Message = ServerResources.error_hierarchies;
                    break;
                case GetLocationNodesError:
                    Message = ServerResources.error_location_nodes;
                    break;
                case GetDetailedStatisticsForLocationError:
                    Message = ServerResources.error_location_detailed_statistics;
                    break;
                case GetDailyStatisticsForNodeError:
                    Message = ServerResources.error_node_daily_statistics;
                    break;
                case GetDashboardError:
                    Message = ServerResources.error_get_dashboard;
                    break;
                case SaveDashboardError:
                    Message = ServerResources.error_save_dashboard;
                    break;
                // Messages that are not RealTime codes keep whatever handling ServiceApiException
                // gives them.
                default:
                    base.ParseMessage(message);
                    break;
            }
        }

        public RealTimeApiException()
        {
        }

        public RealTimeApiException(string message, System.Exception innerException) : base(message, innerException)
        {
        }
    }
}
