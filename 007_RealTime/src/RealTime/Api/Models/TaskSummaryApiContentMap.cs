/*
 * Carries task counts for an API response: overdue and to-do totals, plus the same two counts
 * broken down for each location.
 */
using Common.Api.Models;
using RealTime.Api.Models;
using System.Collections.Generic;

namespace RealTime.Api.Models
{
    public class TaskSummaryApiContentMap : BaseApiContentMap
    {
        public int OverdueCount { get; set; }
        public int TodoCount { get; set; }
        /// <summary>
        /// Stays null until the producer assigns a list, because no collection is created here.
        /// </summary>
        public IList<TaskSummaryLocationApiModel> Locations { get; set; }
    }

    public class TaskSummaryLocationApiModel
    {
        public long LocationId { get; set; }
        public string LocationName { get; set; }
        public int OverdueCount { get; set; }
        public int TodoCount { get; set; }
    }
}
