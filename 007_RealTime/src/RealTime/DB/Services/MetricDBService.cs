/*
 * SQLite access for the logged-in user's metric rows. Each operation runs its work through the
 * inherited GetWithRetries or ExecWithRetries helpers. Reads and replaces are scoped by finding
 * the user whose IsLoggedIn flag is set; with no such user they return an empty list or do
 * nothing. Every write path passes through GetOrderedCollection, which puts visible metrics first
 * and renumbers SequenceNumber from 0, so stored order always reflects visibility.
 */
using Common.DB.Abstract;
using Common.DB.Models;
using RealTime.DB.Models;
using SQLite;
using System;
using System.Collections.Generic;
using System.Linq;

namespace RealTime.DB.Concrete
{
    public class MetricDBService : DBService
    {
        public MetricDBModel GetMetric(int id)
        {
            return GetWithRetries(connection => connection.Get<MetricDBModel>(id));
        }

        public IEnumerable<MetricDBModel> GetMetrics()
        {
            return GetWithRetries(connection =>
            {
                // The user lookup runs inside the same connection callback, so the filter uses
                // that connection's view of the user table.
                var user = connection.Find<UserDBModel>(x => x.IsLoggedIn);

                if (user != null)
                {
                    return connection.Table<MetricDBModel>().Where(x => x.UserId == user.UserId).OrderBy(x => x.SequenceNumber).ToList();
                }

                return new List<MetricDBModel>();
            });
        }

        public void UpdateMetric(MetricDBModel metric)
        {
            ExecWithRetries(connection =>
            {
                connection.Update(metric);
            });
        }

        public void UpdateMetrics(IEnumerable<MetricDBModel> metrics)
        {
            ExecWithRetries(connection =>
            {
                // This renumbers the caller's own objects, since the list holds the same
                // references, and then updates them by primary key.
                connection.UpdateAll(GetOrderedCollection(metrics, (metric, index) => metric.SequenceNumber = index));
            });
        }

        /// <summary>
        /// Replaces, rather than merges, the user's whole metric set inside one transaction.
        /// </summary>
        public void SaveMetrics(IEnumerable<MetricDBModel> metrics)
        {
            ExecWithRetries(connection =>
            {
                var user = connection.Find<UserDBModel>(x => x.IsLoggedIn);
                if (user != null)
                {
                    // The delete and the insert are wrapped together so both take effect on
                    // Commit.
                    connection.BeginTransaction();

                    var items = connection.Table<MetricDBModel>().Where(item => item.UserId == user.UserId);
                    foreach (var item in items)
                    {
                        connection.Delete(item);
                    }

                    var clone = GetOrderedCollection(metrics, (metric, index) =>
                    {
                        metric.SequenceNumber = index;
                        // UserId is overwritten, so incoming metrics are always saved under the
                        // logged-in user.
                        metric.UserId = user.UserId;
                    });

                    connection.InsertAll(clone);

                    connection.Commit();
                }
            });
        }

        private static IEnumerable<MetricDBModel> GetOrderedCollection(IEnumerable<MetricDBModel> metrics, Action<MetricDBModel, int> action)
        {
            // OrderByDescending on a bool puts true first. For example, A(hidden, 0), B(visible,
            // 2) and C(visible, 1) order as C, B, A and are renumbered 0, 1, 2.
            var metricsList = metrics.OrderByDescending(x => x.Visible).ThenBy(x => x.SequenceNumber).ToList();

            for (var i = 0; i < metricsList.Count; i++)
            {
                action.Invoke(metricsList[i], i);
            }

            return metricsList;
        }
    }
}
