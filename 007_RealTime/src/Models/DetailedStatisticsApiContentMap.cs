/*
 * Envelope for a sequence of detailed statistics. It also carries header values for the response:
 * the current time as a string, a location name, currency symbols and ratio, and actual net sales.
 */
using Common.Api.Models;
using System.Collections.Generic;

namespace RealTime.Api.Models
{
    public class DetailedStatisticsApiContentMap : ApiContentMap<IEnumerable<DetailedStatisticsApiModel>>
    {
        /// <summary>
        /// Held as text, so its format is whatever the sender produces; nothing here parses it.
        /// </summary>
        public string CurrentDateTime { get; set; }
        public string LocationName { get; set; }
        public string CurrencySymbol { get; set; }
        public double? CurrencyRatio { get; set; }
        public string CorpCurrencySymbol { get; set; }
        public double? ActualNetSales { get; set; }
    }
}
