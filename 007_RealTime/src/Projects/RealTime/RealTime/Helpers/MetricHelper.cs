/*
 * Builds a user's starting metric rows and converts metric types to and from server names.
 * GetDefaultMetrics first lists the ten default types as visible. It then adds every other enum
 * value below 35, except 0, as hidden, and numbers the whole list in that order. Separate calls
 * build the earned-hours rows (values 35 to 46) and two single metrics, all hidden.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using RealTime.DB.Models;
using RealTime.Enums;

namespace RealTime.Helpers
{
    public static class MetricHelper
    {
        /// <summary>
        /// This order is the display order: GetDefaultMetrics gives these rows SequenceNumber 0 to
        /// 9.
        /// </summary>
        public static readonly MetricType[] DefaultMetricTypes = new[]
        {
            MetricType.Sales,
            MetricType.PercentVarianceSales,
            MetricType.Checks,
            MetricType.CheckAverage,
            MetricType.Guests,
            MetricType.PercentVarianceGuests,
            MetricType.ActLaborPercent,
            MetricType.VarLab,
            MetricType.ActHrs,
            MetricType.EmployeesClocked
        };

        /// <summary>
        /// GetMobileMetrics does not assign SequenceNumber to these rows.
        /// </summary>
        public static readonly MetricType[] MobileMetricTypes = new[]
        {
            MetricType.PercentVarianceSales,
            MetricType.CheckAverage,
            MetricType.PercentVarianceGuests,
            MetricType.EmployeesClocked
        };

        public static IEnumerable<MetricDBModel> GetDefaultMetrics(long userId)
        {
            var metrics = DefaultMetricTypes.Select(x => new MetricDBModel
            {
                UserId = userId,
                Type = x,
                Visible = true
            }).ToList();

            // Enum.GetValues returns values sorted by value, so hidden rows follow enum order.
            // Values from 35 up are left out here and come from GetEarnedHoursMetrics instead.
            var metricTypes = ((MetricType[]) Enum.GetValues(typeof(MetricType))).Where(x => !DefaultMetricTypes.Contains(x) && (int)x < 35 && (int)x != 0);
            var invisibleMetrics = metricTypes.Select(x => new MetricDBModel
            {
                UserId = userId,
                Type = x,
                Visible = false
            }).ToList();
            metrics.AddRange(invisibleMetrics);
            // Numbering follows list position, e.g. defaults get 0 to 9 and the first hidden type
            // gets 10.
            for (int i = 0; i < metrics.Count; i++)
            {
                metrics[i].SequenceNumber = i;
            }
            return metrics;
        }

        public static IEnumerable<MetricDBModel> GetMobileMetrics(long userId)
        {
            return MobileMetricTypes.Select(x => new MetricDBModel
            {
                UserId = userId,
                Type = x,
                Visible = true
            }).ToList();
        }

        public static IEnumerable<MetricDBModel> GetEarnedHoursMetrics(long userId)
        {
            return ((MetricType[]) Enum.GetValues(typeof(MetricType)))
                .Where(x => (int)x >= 35 && (int)x <= 46)
                .Select(x => new MetricDBModel
                {
                    UserId = userId,
                    Type = x,
                    Visible = false
                }).ToList();
        }

        public static MetricDBModel GetPerPersonAverageMetric(long userId)
        {
            return new MetricDBModel
                {
                    UserId = userId,
                    Type = MetricType.PerPersonAverage,
                    Visible = false
                };
        }

        public static MetricDBModel GetActualNetSalesMetric(long userId)
        {
            return new MetricDBModel
                {
                    UserId = userId,
                    Type = MetricType.ActualNetSales,
                    Visible = false
                };
        }

        public static MetricType GetMetricTypeFromString(string serverString)
        {
            var resultEnum = MetricType.Undefined;
            // Parsing ignores case. If parsing fails, TryParse sets the out value to the enum's
            // zero value, replacing the initial Undefined.
            Enum.TryParse(serverString, true, out resultEnum);
            return resultEnum;
        }

        public static string GetServerMetricString(MetricType metricType)
        {
            var enumName = Enum.GetName(typeof(MetricType), metricType);
            // Only the first letter is lowered, e.g. ActHrs becomes actHrs. A value with no enum
            // name makes GetName return null, and indexing it then throws.
            return char.ToLowerInvariant(enumName[0]) + enumName.Substring(1); // lower first letter
        }
    }
}
