/*
 * Session data returned with a login result: locale formatting (grouping separator, decimal point,
 * currency symbol, date format), the location's identity and address, customer and franchise ids,
 * session strings and the signed-in SessionUser. It has no logic; every member is a settable
 * property filled by deserialization.
 */
using System;

namespace Common.Api.Models.Login
{
    public class ApiSessionState
    {
        public string GroupingSeparator { get; set; }
        public string CurrencySymbol { get; set; }
        public string DecimalPoint { get; set; }
        public long CustomerId { get; set; }
        public string LocationFullAddress { get; set; }
        public string LocationName { get; set; }
        public long LocationId { get; set; }
        public bool Corporate { get; set; }
        public string SessionString { get; set; }
        public string SessionIdUtf { get; set; }
        public string DateFormat { get; set; }
        public string LocationCityName { get; set; }
        public string LocationAddress1 { get; set; }
        public string LocationAddress2 { get; set; }
        public SessionUser SessionUser { get; set; }
        public string LocationCode { get; set; }
        public TimeSpan BusinessDayBeginTime { get; set; }
        public long FranchiseId { get; set; }
    }
}
