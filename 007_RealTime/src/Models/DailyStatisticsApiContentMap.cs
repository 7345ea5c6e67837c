/*
 * Response envelope whose content is a sequence of daily statistics, plus currency symbols and a
 * ratio.
 */
using Common.Api.Models;
using System.Collections.Generic;

namespace RealTime.Api.Models
{
    public class DailyStatisticsApiContentMap : ApiContentMap<IEnumerable<DailyStatisticsApiModel>>
    {
        public string CurrencySymbol { get; set; }
        public string CorpCurrencySymbol { get; set; }
        /// <summary>
        /// Nullable, so the envelope can carry no ratio at all.
        /// </summary>
        public double? CurrencyRatio { get; set; }
    }
}
