/*
 * Maps the API response models used for statistics, metrics and the location hierarchy into
 * database models. The constructor registers four AutoMapper maps, and two static methods build
 * node and statistic rows by hand without a mapper. In the daily statistics map and in
 * ConvertToStatisticDBModel, the API's unprefixed values go into the Cumulative* members and the
 * API's Recent* values go into the unprefixed members. The metric map reads
 * AppSettings.Instance.CurrentUser each time it runs, so a current user has to be set before
 * metrics are mapped.
 */
namespace RealTime.Infrastructure.AutoMapperProfiles
{
    using AutoMapper;
    using Common.Infrastructure.Extensions;
    using RealTime.Api.Models;
    using RealTime.DB.Models;
    using RealTime.Enums;
    using RealTime.Helpers;
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.Linq;

    /// <summary>
    /// This class registers the mapping functions for API and DB models
    /// </summary>
    public class API_DB_Profile : Profile
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="API_DB_Profile" /> class.
        /// </summary>
        public API_DB_Profile()
        {
            // StartTime and EndTime arrive as strings and are parsed with the invariant culture,
            // so "14:30" becomes a TimeSpan of 14 hours 30 minutes whatever the machine's locale
            // is. A null or malformed time string makes TimeSpan.Parse throw during mapping. The
            // ignored members are not written by this map, so they keep whatever the destination
            // already holds, which is their default values on a freshly created object. Ignoring
            // them also keeps AutoMapper's configuration validation from reporting them as
            // unmapped.
            this.CreateMap<DetailedStatisticsApiModel, StatisticDBModel>()
                .ForMember(d => d.StartTime, s => TimeSpan.Parse(s.StartTime, CultureInfo.InvariantCulture))
                .ForMember(d => d.EndTime, s => TimeSpan.Parse(s.EndTime, CultureInfo.InvariantCulture))
                .Ignore(d => d.Id)
                .Ignore(d => d.ForWearable)
                .Ignore(d => d.EmployeesClockedIn)
                .Ignore(d => d.LocationName)
                .Ignore(d => d.CurrencySymbol)
                .Ignore(d => d.CurrencyRatio)
                .Ignore(d => d.ActualNetSales)
                .Ignore(d => d.ForecastedNetSales);

            // The destination object is created through the service locator configured for the
            // mapper instead of its default constructor. The API's running totals move into the
            // Cumulative* members and its Recent* values move into the unprefixed members. For
            // example, a source with Sales 1200 and RecentSales 150 gives CumulativeSales 1200 and
            // Sales 150. Members not listed here are mapped by AutoMapper's same-name convention.
            // Id, the time window, DataDate, ForWearable and EmployeesClockedIn are left
            // untouched.
            this.CreateMap<DailyStatisticsApiModel, StatisticDBModel>()
                .ConstructUsingServiceLocator()
                .ForMember(d => d.CumulativeSales, s => s.Sales)
                .ForMember(d => d.CumulativeForecastedSales, s => s.ForecastedSales)
                .ForMember(d => d.CumulativeVarSales, s => s.VarSales)
                .ForMember(d => d.CumulativeForecastedChecks, s => s.ForecastedChecks)
                .ForMember(d => d.CumulativeVarChecks, s => s.VarChecks)
                .ForMember(d => d.CumulativeChecks, s => s.Checks)
                .ForMember(d => d.CumulativeGuests, s => s.Guests)
                .ForMember(d => d.CumulativeForecastedGuests, s => s.ForecastedGuests)
                .ForMember(d => d.CumulativeVarGuests, s => s.VarGuests)
                .ForMember(d => d.CumulativeActLab, s => s.ActLab)
                .ForMember(d => d.CumulativeSchLab, s => s.SchLab)
                .ForMember(d => d.CumulativeVarLab, s => s.VarLab)
                .ForMember(d => d.CumulativeFohActLab, s => s.FohActLab)
                .ForMember(d => d.CumulativeFohSchLab, s => s.FohSchLab)
                .ForMember(d => d.CumulativeVarFohLab, s => s.VarFohLab)
                .ForMember(d => d.CumulativeBohActLab, s => s.BohActLab)
                .ForMember(d => d.CumulativeBohSchLab, s => s.BohSchLab)
                .ForMember(d => d.CumulativeVarBohLab, s => s.VarBohLab)
                .ForMember(d => d.CumulativeActHrs, s => s.ActHrs)
                .ForMember(d => d.CumulativeSchHrs, s => s.SchHrs)
                .ForMember(d => d.CumulativeVarHrs, s => s.VarHrs)
                .ForMember(d => d.CumulativeFohActHrs, s => s.FohActHrs)
                .ForMember(d => d.CumulativeFohSchHrs, s => s.FohSchHrs)
                .ForMember(d => d.CumulativeVarFohHrs, s => s.VarFohHrs)
                .ForMember(d => d.CumulativeBohActHrs, s => s.BohActHrs)
                .ForMember(d => d.CumulativeBohSchHrs, s => s.BohSchHrs)
                .ForMember(d => d.CumulativeVarBohHrs, s => s.VarBohHrs)
                .ForMember(d => d.CumulativeEarnedHrs, s => s.EarnedHrs)
                .ForMember(d => d.CumulativeFohEarnedHrs, s => s.FohEarnedHrs)
                .ForMember(d => d.CumulativeBohEarnedHrs, s => s.BohEarnedHrs)
                .ForMember(d => d.CumulativeVarEarnedHrs, s => s.VarEarnedHrs)
                .ForMember(d => d.CumulativeVarFohEarnedHrs, s => s.VarFohEarnedHrs)
                .ForMember(d => d.CumulativeVarBohEarnedHrs, s => s.VarBohEarnedHrs)
                .ForMember(d => d.Sales, s => s.RecentSales)
                .ForMember(d => d.ForecastedSales, s => s.RecentForecastSales)
                .ForMember(d => d.Guests, s => s.RecentGuests)
                .ForMember(d => d.ForecastedGuests, s => s.RecentForecastGuests)
                .ForMember(d => d.Checks, s => s.RecentChecks)
                .ForMember(d => d.SchHrs, s => s.RecentSchHrs)
                .ForMember(d => d.FohSchHrs, s => s.RecentSchFohHrs)
                .ForMember(d => d.BohSchHrs, s => s.RecentSchBohHrs)
                .ForMember(d => d.EarnedHrs, s => s.RecentEarnedHrs)
                .ForMember(d => d.FohEarnedHrs, s => s.RecentEarnedFohHrs)
                .ForMember(d => d.BohEarnedHrs, s => s.RecentEarnedBohHrs)
                .ForMember(d => d.VarEarnedHrs, s => s.RecentVarEarnedHrs)
                .ForMember(d => d.VarFohEarnedHrs, s => s.RecentVarEarnedFohHrs)
                .ForMember(d => d.VarBohEarnedHrs, s => s.RecentVarEarnedBohHrs)
                .ForMember(d => d.TotalClockedInNumber, s => s.TotalClockedInNumber)
                .ForMember(d => d.TotalClockedInSchNumber, s => s.TotalClockedInSchNumber)
                .ForMember(d => d.CurrencyRatio, s => s.CurrencyRatio)
                .Ignore(d => d.Id)
                .Ignore(d => d.StartTime)
                .Ignore(d => d.EndTime)
                .Ignore(d => d.DataDate)
                .Ignore(d => d.ForWearable)
                .Ignore(d => d.EmployeesClockedIn);

            // UserId does not come from the source; it is the key of the current user in
            // AppSettings, read at the moment each object is mapped. ServerId is taken from
            // GridMetadataId. Type is worked out from the metric's name string by MetricHelper. A
            // missing SequenceNumber is stored as -1, so null becomes -1 and 3 stays 3. Id is
            // ignored and left at its existing value.
            this.CreateMap<MetricApiModel, MetricDBModel>()
                .ForMember(d => d.UserId, s => AppSettings.Instance.CurrentUser.Key)
                .ForMember(d => d.ServerId, s => s.GridMetadataId)
                .ForMember(d => d.Type, s => MetricHelper.GetMetricTypeFromString(s.UserMetricName))
                .ForMember(d => d.SequenceNumber, s => s.SequenceNumber == null ? -1 : (int)s.SequenceNumber)
                .ForMember(d => d.Color, s => s.Color)
                .Ignore(d => d.Id);

            // Name uses LogicalName when it is not null and falls back to LocationName otherwise.
            // IsLocation is true when LogicalName is null or empty. For example, a source with
            // LogicalName null and LocationName "Store" gives Name "Store" and IsLocation true.
            this.CreateMap<NodeApiModel, NodeDBModel>()
                .ForMember(d => d.Name, s => (s.LogicalName == null) ? s.LocationName : s.LogicalName)
                .ForMember(d => d.IsLocation, s => string.IsNullOrEmpty(s.LogicalName))
                .Ignore(d => d.Id);
        }

        /// <summary>
        /// Convert the model.
        /// </summary>
        /// <param name="models">Model to convert.</param>
        /// <returns>Converted hierarchy.</returns>
        public static IEnumerable<NodeDBModel> ConvertToNodeDBModel(IEnumerable<HierarchyApiModel> models)
        {
            // Each hierarchy entry becomes a top-level node with ParentId 0 and IsLocation false,
            // named after the entry's Value. Its LocationId is the negated Key, so Key 7 gives
            // LocationId -7. Select runs lazily: nothing is built until the result is enumerated,
            // and each new enumeration builds new node objects. A null input makes Select throw as
            // soon as this method is called.
            return models.Select(x => new NodeDBModel()
            {
                ParentId = 0,
                LocationId = -x.Key,
                IsLocation = false,
                Name = x.Value
            });
        }

        /// <summary>
        /// Convert the model.
        /// </summary>
        /// <param name="models">Model to convert.</param>
        /// <returns>Converted statistics.</returns>
        public static IEnumerable<StatisticDBModel> ConvertToStatisticDBModel(IEnumerable<DailyStatisticsApiModel> models)
        {
            // Builds the same shape of StatisticDBModel as the daily AutoMapper map, but assigns
            // every member by hand. Missing nullable values fall back to the type's default
            // through ?? default, so a null RecentSales is stored as Sales 0. Values copied
            // without ?? default, such as ActBohPercent, SalesPer, ActualNetSales,
            // ForecastedNetSales and the clocked-in counts, are copied as they stand.
            // ForecastedChecks and VarChecks each fill both the unprefixed member and its
            // Cumulative* member from the same source value. Id, StartTime, EndTime, DataDate,
            // ForWearable and EmployeesClockedIn are not assigned, so they keep their defaults. As
            // with the hierarchy conversion, the result is produced lazily when it is enumerated.
            return models.Select(x => new StatisticDBModel
            {
                // Obtained from a daily API request
                LocationId = x.LocationId,
                LocationName = x.LocationName,
                CurrencySymbol = x.CurrencySymbol,
                ActBohPercent = x.ActBohPercent,
                ActFohPercent = x.ActFohPercent,
                ActHrs = x.ActHrs ?? default,
                ActLab = x.ActLab ?? default,
                ActLaborPercent = x.ActLaborPercent,
                BohActHrs = x.BohActHrs ?? default,
                BohActLab = x.BohActLab ?? default,
                BohNumber = x.BohNumber ?? default,
                BohNumberSch = x.BohNumberSch ?? default,
                BohSchLab = x.BohSchLab ?? default,
                FohActHrs = x.FohActHrs ?? default,
                FohActLab = x.FohActLab ?? default,
                FohNumber = x.FohNumber ?? default,
                FohNumberSch = x.FohNumberSch ?? default,
                FohSchLab = x.FohSchLab ?? default,
                ForecastedChecks = x.ForecastedChecks ?? default,
                MgmtNumber = x.MgmtNumber ?? default,
                MgmtNumberSch = x.MgmtNumberSch ?? default,
                SalesPer = x.SalesPer,
                SchLab = x.SchLab ?? default,
                VarBohHrs = x.VarBohHrs ?? default,
                VarBohLab = x.VarBohLab ?? default,
                VarChecks = x.VarChecks ?? default,
                VarFohHrs = x.VarFohHrs ?? default,
                VarFohLab = x.VarFohLab ?? default,
                VarGuests = x.VarGuests ?? default,
                VarHrs = x.VarHrs ?? default,
                VarLab = x.VarLab ?? default,
                VarSales = x.VarSales ?? default,

                CumulativeSales = x.Sales ?? default,
                CumulativeForecastedSales = x.ForecastedSales ?? default,
                CumulativeVarSales = x.VarSales ?? default,
                CumulativeForecastedChecks = x.ForecastedChecks ?? default,
                CumulativeVarChecks = x.VarChecks ?? default,
                CumulativeChecks = x.Checks ?? default,
                CumulativeGuests = x.Guests ?? default,
                CumulativeForecastedGuests = x.ForecastedGuests ?? default,
                CumulativeVarGuests = x.VarGuests ?? default,
                CumulativeActLab = x.ActLab ?? default,
                CumulativeSchLab = x.SchLab ?? default,
                CumulativeVarLab = x.VarLab ?? default,
                CumulativeFohActLab = x.FohActLab ?? default,
                CumulativeFohSchLab = x.FohSchLab ?? default,
                CumulativeVarFohLab = x.VarFohLab ?? default,
                CumulativeBohActLab = x.BohActLab ?? default,
                CumulativeBohSchLab = x.BohSchLab ?? default,
                CumulativeVarBohLab = x.VarBohLab ?? default,
                CumulativeActHrs = x.ActHrs ?? default,
                CumulativeSchHrs = x.SchHrs ?? default,
                CumulativeVarHrs = x.VarHrs ?? default,
                CumulativeFohActHrs = x.FohActHrs ?? default,
                CumulativeFohSchHrs = x.FohSchHrs ?? default,
                CumulativeVarFohHrs = x.VarFohHrs ?? default,
                CumulativeBohActHrs = x.BohActHrs ?? default,
                CumulativeBohSchHrs = x.BohSchHrs ?? default,
                CumulativeVarBohHrs = x.VarBohHrs ?? default,
                CumulativeEarnedHrs = x.EarnedHrs ?? default,
                CumulativeFohEarnedHrs = x.FohEarnedHrs ?? default,
                CumulativeBohEarnedHrs = x.BohEarnedHrs ?? default,
                CumulativeVarEarnedHrs = x.VarEarnedHrs ?? default,
                CumulativeVarFohEarnedHrs = x.VarFohEarnedHrs ?? default,
                CumulativeVarBohEarnedHrs = x.VarBohEarnedHrs ?? default,

                Sales = x.RecentSales ?? default,
                ForecastedSales = x.RecentForecastSales ?? default,
                ActualNetSales = x.ActualNetSales,
                ForecastedNetSales = x.ForecastedNetSales,
                Guests = x.RecentGuests ?? default,
                ForecastedGuests = x.RecentForecastGuests ?? default,
                Checks = x.RecentChecks ?? default,
                SchHrs = x.RecentSchHrs ?? default,
                FohSchHrs = x.RecentSchFohHrs ?? default,
                BohSchHrs = x.RecentSchBohHrs ?? default,
                EarnedHrs = x.RecentEarnedHrs ?? default,
                FohEarnedHrs = x.RecentEarnedFohHrs ?? default,
                BohEarnedHrs = x.RecentEarnedBohHrs ?? default,
                VarEarnedHrs = x.RecentVarEarnedHrs ?? default,
                VarFohEarnedHrs = x.RecentVarEarnedFohHrs ?? default,
                VarBohEarnedHrs = x.RecentVarEarnedBohHrs ?? default,
                TotalClockedInNumber = x.TotalClockedInNumber,
                TotalClockedInSchNumber = x.TotalClockedInSchNumber,
                CurrencyRatio = x.CurrencyRatio
            });
        }
    }
}
