// Stand-in for the back-office server: a location's operation statistics, computed from the seed's hourly
// profile and statistics model for any day. Hours that have not begun yet on the server's clock have a forecast and no actuals.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace RealTime.Server
{
    public static class Statistics
    {
        /// <summary>The slices of a day of a location, one per period of minutes, with their running totals.</summary>
        public static List<Dictionary<string, object>> Slices(Store store, Location location, DateTime date, DateTime now, int period)
        {
            var rows = new List<Dictionary<string, object>>();
            var totals = new Dictionary<string, double>();
            var factor = location.Scale * store.Seed.Statistics.DayFactors[date.DayOfWeek.ToString().Substring(0, 3)];
            var perHour = 60 / Math.Clamp(period, 15, 60);

            foreach (var hour in store.Seed.Hours)
            {
                for (var part = 0; part < perHour; part++)
                {
                    var start = TimeSpan.FromHours(hour.Hour) + TimeSpan.FromMinutes(part * 60 / perHour);
                    var end = start + TimeSpan.FromMinutes(60 / perHour);
                    var share = factor / perHour;
                    var row = Values(store.Seed.Statistics, location, hour, share, date.Date + start <= now);
                    row["locationId"] = location.Id;
                    row["startTime"] = start.ToString(@"hh\:mm", CultureInfo.InvariantCulture);
                    row["endTime"] = (end.TotalHours >= 24 ? TimeSpan.Zero : end).ToString(@"hh\:mm", CultureInfo.InvariantCulture);
                    row["dataDate"] = date.Date.ToString("s", CultureInfo.InvariantCulture);
                    foreach (var name in Summed)
                    {
                        totals[name] = totals.GetValueOrDefault(name) + Convert.ToDouble(row[name] ?? 0d, CultureInfo.InvariantCulture);
                        row["cumulative" + char.ToUpperInvariant(name[0]) + name.Substring(1)] = IsMoney(name) ? Math.Round(totals[name]) : Math.Round(totals[name], 2);
                    }

                    rows.Add(row);
                }
            }

            return rows;
        }

        /// <summary>A location's day so far: the sums of the slices that have begun, and the latest of them.</summary>
        public static Dictionary<string, object> Day(Store store, Location location, DateTime date, DateTime now)
        {
            var slices = Slices(store, location, date, now, 60);
            var day = new Dictionary<string, object>();
            foreach (var name in Summed.Concat(new[] { "forecastedSales", "forecastedGuests", "forecastedChecks", "schLab", "schHrs", "fohSchLab", "fohSchHrs", "bohSchLab", "bohSchHrs" }).Distinct())
            {
                var values = slices.Where(slice => slice["sales"] != null).Select(slice => slice[name]).Where(value => value != null).Select(value => Convert.ToDouble(value, CultureInfo.InvariantCulture)).ToList();
                day[name] = values.Count == 0 ? null : IsMoney(name) ? Math.Round(values.Sum()) : Math.Round(values.Sum(), 2);
            }

            var sales = Convert.ToDouble(day["sales"] ?? 0d, CultureInfo.InvariantCulture);
            var actHrs = Convert.ToDouble(day["actHrs"] ?? 0d, CultureInfo.InvariantCulture);
            day["actLaborPercent"] = sales > 0 ? Math.Round(Convert.ToDouble(day["actLab"] ?? 0d) / sales, 4) : null;
            day["actFohPercent"] = sales > 0 ? Math.Round(Convert.ToDouble(day["fohActLab"] ?? 0d) / sales, 4) : null;
            day["actBohPercent"] = sales > 0 ? Math.Round(Convert.ToDouble(day["bohActLab"] ?? 0d) / sales, 4) : null;
            day["salesPer"] = actHrs > 0 ? Math.Round(sales / actHrs, 2) : null;

            var latest = slices.LastOrDefault(slice => slice["sales"] != null) ?? slices[0];
            foreach (var name in new[] { "fohNumber", "bohNumber", "mgmtNumber", "fohNumberSch", "bohNumberSch", "mgmtNumberSch", "totalClockedInNumber", "totalClockedInSchNumber" })
                day[name] = latest[name];
            day["locationId"] = location.Id;
            day["locationName"] = location.Name;
            day["currencySymbol"] = location.Currency;
            day["currencyRatio"] = location.CurrencyRatio;
            day["actualNetSales"] = Math.Round(sales * store.Seed.Statistics.NetSalesShare, 2);
            day["forecastedNetSales"] = Math.Round(Convert.ToDouble(day["forecastedSales"] ?? 0d) * store.Seed.Statistics.NetSalesShare, 2);
            day["recentSales"] = latest["sales"];
            day["recentForecastSales"] = latest["forecastedSales"];
            day["recentGuests"] = latest["guests"];
            day["recentForecastGuests"] = latest["forecastedGuests"];
            day["recentChecks"] = latest["checks"];
            day["recentSchHrs"] = latest["schHrs"];
            day["recentSchFohHrs"] = latest["fohSchHrs"];
            day["recentSchBohHrs"] = latest["bohSchHrs"];
            day["recentEarnedHrs"] = latest["earnedHrs"];
            day["recentEarnedFohHrs"] = latest["fohEarnedHrs"];
            day["recentEarnedBohHrs"] = latest["bohEarnedHrs"];
            day["recentVarEarnedHrs"] = latest["varEarnedHrs"];
            day["recentVarEarnedFohHrs"] = latest["varFohEarnedHrs"];
            day["recentVarEarnedBohHrs"] = latest["varBohEarnedHrs"];
            return day;
        }

        public static double NetSales(Store store, Location location, DateTime date, DateTime now) =>
            Math.Round(Slices(store, location, date, now, 60).Sum(slice => Convert.ToDouble(slice["sales"] ?? 0d)) * store.Seed.Statistics.NetSalesShare, 2);

        static readonly string[] Summed =
        {
            "sales", "forecastedSales", "varSales", "checks", "forecastedChecks", "varChecks", "guests", "forecastedGuests", "varGuests",
            "actLab", "schLab", "varLab", "bohActLab", "bohSchLab", "varBohLab", "fohActLab", "fohSchLab", "varFohLab",
            "actHrs", "schHrs", "varHrs", "bohActHrs", "bohSchHrs", "varBohHrs", "fohActHrs", "fohSchHrs", "varFohHrs",
            "earnedHrs", "varEarnedHrs", "fohEarnedHrs", "varFohEarnedHrs", "bohEarnedHrs", "varBohEarnedHrs"
        };

        static bool IsMoney(string name) => name is "sales" or "forecastedSales" or "varSales" or "checks" or "forecastedChecks" or "varChecks"
            or "guests" or "forecastedGuests" or "varGuests" or "actLab" or "schLab" or "varLab";

        static Dictionary<string, object> Values(StatisticsModel model, Location location, HourProfile hour, double share, bool begun)
        {
            var fohShare = model.FohShare;
            long Count(double value) => (long)Math.Round(value * share);
            double Hours(double value) => Math.Round(value * share, 2);
            object Actual(object value) => begun ? value : null;

            var sales = Count(hour.Sales);
            var actHrs = Hours(hour.ActHrs);
            var schHrs = Hours(hour.SchHrs);
            var actLab = (long)Math.Round(actHrs * location.Wage);
            var schLab = (long)Math.Round(schHrs * location.Wage);
            var earned = Math.Round(sales / model.SalesPerEarnedHour, 2);
            var staff = hour.Staff * location.Scale;
            var foh = (long)Math.Round(staff * model.FohStaffShare);
            var boh = (long)Math.Round(staff * model.BohStaffShare);
            var mgmt = Math.Max(1, (long)Math.Round(staff * model.MgmtStaffShare));

            return new Dictionary<string, object>
            {
                ["sales"] = Actual(sales),
                ["forecastedSales"] = Count(hour.ForecastedSales),
                ["varSales"] = Actual(sales - Count(hour.ForecastedSales)),
                ["guests"] = Actual(Count(hour.Guests)),
                ["forecastedGuests"] = Count(hour.ForecastedGuests),
                ["varGuests"] = Actual(Count(hour.Guests) - Count(hour.ForecastedGuests)),
                ["checks"] = Actual(Count(hour.Checks)),
                ["forecastedChecks"] = Count(hour.ForecastedChecks),
                ["varChecks"] = Actual(Count(hour.Checks) - Count(hour.ForecastedChecks)),
                ["actLab"] = Actual(actLab),
                ["schLab"] = schLab,
                ["varLab"] = Actual(actLab - schLab),
                ["fohActLab"] = Actual(Math.Round(actLab * fohShare, 2)),
                ["fohSchLab"] = Math.Round(schLab * fohShare, 2),
                ["varFohLab"] = Actual(Math.Round((actLab - schLab) * fohShare, 2)),
                ["bohActLab"] = Actual(Math.Round(actLab * (1 - fohShare), 2)),
                ["bohSchLab"] = Math.Round(schLab * (1 - fohShare), 2),
                ["varBohLab"] = Actual(Math.Round((actLab - schLab) * (1 - fohShare), 2)),
                ["actHrs"] = Actual(actHrs),
                ["schHrs"] = schHrs,
                ["varHrs"] = Actual(Math.Round(actHrs - schHrs, 2)),
                ["fohActHrs"] = Actual(Math.Round(actHrs * fohShare, 2)),
                ["fohSchHrs"] = Math.Round(schHrs * fohShare, 2),
                ["varFohHrs"] = Actual(Math.Round((actHrs - schHrs) * fohShare, 2)),
                ["bohActHrs"] = Actual(Math.Round(actHrs * (1 - fohShare), 2)),
                ["bohSchHrs"] = Math.Round(schHrs * (1 - fohShare), 2),
                ["varBohHrs"] = Actual(Math.Round((actHrs - schHrs) * (1 - fohShare), 2)),
                ["earnedHrs"] = Actual(earned),
                ["varEarnedHrs"] = Actual(Math.Round(actHrs - earned, 2)),
                ["fohEarnedHrs"] = Actual(Math.Round(earned * fohShare, 2)),
                ["varFohEarnedHrs"] = Actual(Math.Round((actHrs - earned) * fohShare, 2)),
                ["bohEarnedHrs"] = Actual(Math.Round(earned * (1 - fohShare), 2)),
                ["varBohEarnedHrs"] = Actual(Math.Round((actHrs - earned) * (1 - fohShare), 2)),
                ["actLaborPercent"] = Actual(sales > 0 ? Math.Round(actLab / (double)sales, 4) : null),
                ["actFohPercent"] = Actual(sales > 0 ? Math.Round(actLab * fohShare / sales, 4) : null),
                ["actBohPercent"] = Actual(sales > 0 ? Math.Round(actLab * (1 - fohShare) / sales, 4) : null),
                ["salesPer"] = Actual(actHrs > 0 ? Math.Round(sales / actHrs, 2) : null),
                ["fohNumber"] = Actual(foh),
                ["bohNumber"] = Actual(boh),
                ["mgmtNumber"] = Actual(mgmt),
                ["fohNumberSch"] = foh,
                ["bohNumberSch"] = boh,
                ["mgmtNumberSch"] = mgmt,
                ["totalClockedInNumber"] = Actual(foh + boh + mgmt),
                ["totalClockedInSchNumber"] = foh + boh + mgmt
            };
        }
    }
}
