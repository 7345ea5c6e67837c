/*
 * Loads metric statistics and the user's metric layout from the server and stores them in local
 * databases, then turns stored or freshly fetched rows into view models for the home dashboard,
 * the two drill-down levels and the wearable. The Load methods call MetricApiService, map the
 * response to DB models, save them through StatisticDBService or MetricDBService, and update
 * shared state in AppSettings.Instance (metric dates, server time, currency symbol, current
 * location) and DayMetricsStorage. The Get methods read rows back, aggregate them into one daily
 * or consolidated statistic, and run actual, forecast and delta reflectors for each visible metric
 * before handing the values to a presenter. GetHomeStatisticsForLocation reads DateForMetrics,
 * CurrentDateTimeFromServer and ActualNetSales, which the date overload of LoadStatisticsAsync
 * writes, so it reflects the most recent load. Currency-conversion state is kept in persisted
 * settings rather than in fields.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using AutoMapper;
using Common.Api.Models;
using Common.DB.Concreate;
using Common.Infrastructure.DataServices.Interfaces;
using Common.Infrastructure.Extensions;
using Common.Infrastructure.Interfaces;
using Core.Extensions;
using RealTime.Api.Concrete;
using RealTime.Api.Models;
using RealTime.DB.Concrete;
using RealTime.DB.Models;
using RealTime.Helpers;
using RealTime.Infrastructure.AutoMapperProfiles;
using RealTime.Infrastructure.Extensions;
using RealTime.Infrastructure.Metrics;
using RealTime.Infrastructure.Metrics.DayMetrics;
using RealTime.ViewModels.DrillDown1;
using RealTime.ViewModels.DrillDown2;
using RealTime.ViewModels.DrillDownBase;
using RealTime.ViewModels.Home;
using RealTime.Wearable.Models;
using Xamarin.Forms;
using RealTime.Enums;

namespace RealTime.Managers
{
    /// <summary>
    /// Keeps no mutable fields of its own: everything that changes lives in AppSettings.Instance,
    /// DayMetricsStorage or SettingsService, so any two instances see the same state.
    /// </summary>
    public class MetricManager
    {
        protected LocationDBService LocationDBService { get; }

        protected MetricApiService MetricApiService { get; }

        protected MetricDBService MetricDBService { get; }

        protected StatisticDBService StatisticDBService { get; }

        protected WearableManager WearableManager { get; }

        protected ICommonCompatibilityManager CommonCompatibilityManager { get; }

        /// <summary>
        /// Day Metrics
        /// </summary>
        protected IDayMetricsStorage DayMetricsStorage { get; }

        /// <summary>
        /// Backs IsCurrencyConversionEnabled and CorpCurrencySymbol, so both are read from or
        /// written to stored settings on every access instead of being cached.
        /// </summary>
        protected ISettingsService SettingsService { get; }

        public MetricManager(
            LocationDBService locationDBService,
            MetricApiService metricApiService,
            MetricDBService metricDBService,
            StatisticDBService statisticDBService,
            WearableManager wearableManager,
            ICommonCompatibilityManager commonCompatibilityManager,
            IDayMetricsStorage dayMetricsStorage,
            ISettingsService settingsService)
        {
            LocationDBService = locationDBService;
            MetricApiService = metricApiService;
            MetricDBService = metricDBService;
            StatisticDBService = statisticDBService;
            WearableManager = wearableManager;
            CommonCompatibilityManager = commonCompatibilityManager;
            DayMetricsStorage = dayMetricsStorage;
            SettingsService = settingsService;
        }

        #region Date switching logic

        /// <summary>
        /// Static because it touches only AppSettings.Instance. It marks the wearable settings for
        /// reload. In consolidated mode the wearable's location becomes the selected node;
        /// otherwise it becomes the current location.
        /// </summary>
        public static void SwitchConsolidatedMode(bool isConsolidated)
        {
            AppSettings.Instance.IsConsolidatedView = isConsolidated;
            AppSettings.Instance.WearableAppSettings.NeedToReload = true;
            AppSettings.Instance.WearableAppSettings.CurrentLocation = isConsolidated
                ? AppSettings.Instance.SelectedNode
                : AppSettings.Instance.CurrentLocation;
        }

        #endregion Date switching logic

        #region Api Methods

        /// <summary>
        /// Wearable and background variant: it requests hourly detailed statistics and passes the
        /// negation of forWearable as the third argument. On success the mapped rows are saved with
        /// a null currency symbol and the forWearable flag. On failure, only wearable callers
        /// report the connection state, passing Success (false) and the unauthorized flag.
        /// </summary>
        public async Task<bool> LoadStatisticsAsync(long locationId, bool forWearable)
        {
            var statisticsApiResult = await MetricApiService.GetDetailedStatisticsForLocationAsync(locationId, DetailedStatisticTimePeriod.Hour, !forWearable)
                .ConfigureAwait(false);

            if (statisticsApiResult.Success)
            {
                var statistics = statisticsApiResult.ContentMap.Data.Map<IEnumerable<StatisticDBModel>>();
                StatisticDBService.SaveStatistics(statistics, locationId, null, forWearable);
            }
            else if (forWearable)
            {
                WearableManager.SetConnectionStateForWearable(statisticsApiResult.Success, statisticsApiResult.IsUnauthorized);
            }

            return statisticsApiResult.Success;
        }

        /// <summary>
        /// Fetches the day's statistics under nodeId for the current location key. It returns null
        /// when the call fails, and callers treat null as no data. On success, rows from every
        /// location are folded into one consolidated row by GetConsolidatedStatistics.
        /// </summary>
        public async Task<StatisticDBModel> LoadConsolidatedStatisticAsync(long nodeId, DateTime date, bool forWearable)
        {
            var statisticApiResult = await MetricApiService.GetDailyStatisticsAsync(nodeId, date, AppSettings.Instance.CurrentLocation.Key, !forWearable)
                .ConfigureAwait(false);

            if (!statisticApiResult.Success)
            {
                if (forWearable)
                {
                    WearableManager.SetConnectionStateForWearable(statisticApiResult.Success, statisticApiResult.IsUnauthorized);
                }

                return null;
            }

            var statistics = statisticApiResult.ContentMap.Data.Map<IEnumerable<StatisticDBModel>>().ToList();

            // The app-wide symbol is changed only when the server sends a non-empty one.
            // CorpCurrencySymbol, on the next line, is overwritten even with an empty or null
            // value.
            if (!string.IsNullOrEmpty(statisticApiResult.ContentMap.CurrencySymbol))
            {
                AppSettings.Instance.NumberFormat.CurrencySymbol = statisticApiResult.ContentMap.CurrencySymbol;
            }

            CorpCurrencySymbol = statisticApiResult.ContentMap.CorpCurrencySymbol;

            return GetConsolidatedStatistics(statistics);
        }

        public async Task<bool> LoadStatisticsAsync(long locationId, DateTime date, bool isDetailedStatisticWithFreezingDate = false, bool isFromDD2Page = false)
        {
            // With the freezing flag the date argument is ignored and the overload taking a
            // boolean is called. Otherwise the requested date is sent to the server.
            var statisticsApiResult = isDetailedStatisticWithFreezingDate ?
                await MetricApiService.GetDetailedStatisticsForLocationAsync(locationId, DetailedStatisticTimePeriod.Hour, true)
                .ConfigureAwait(false)
                :
                await MetricApiService.GetDetailedStatisticsForLocationAsync(locationId, DetailedStatisticTimePeriod.Hour, date)
                .ConfigureAwait(false);

            // In date mode DateForMetrics is set before the result is checked, so it changes even
            // when the request fails.
            if (!isDetailedStatisticWithFreezingDate)
            {
                AppSettings.Instance.DateForMetrics = date;
            }
            else
            {
                // In freezing mode both the app date and the wearable date come from the smallest
                // DataDate in the response, parsed with en-US culture. They fall back to
                // DateTime.Now when the call fails or returns no rows.
                if (statisticsApiResult.Success && statisticsApiResult.ContentMap.Data.Any())
                {
                    AppSettings.Instance.WearableAppSettings.DateForMetrics = AppSettings.Instance.DateForMetrics
                        = DateTime.Parse(statisticsApiResult.ContentMap.Data.Min(x => x.DataDate), new System.Globalization.CultureInfo("en-US"));
                }
                else
                {
                    AppSettings.Instance.WearableAppSettings.DateForMetrics = AppSettings.Instance.DateForMetrics = DateTime.Now;
                }
            }

            if (statisticsApiResult.Success)
            {
                // The server clock is recorded only when this is the location the local DB marks
                // as current. If there is no current location, the ?. yields null and the
                // comparison is false. GetHomeStatisticsForLocation uses this clock to decide
                // which business day is today.
                if (locationId == LocationDBService.GetCurrentLocation()?.Id)
                {
                    AppSettings.Instance.CurrentDateTimeFromServer =
                        DateTime.Parse(statisticsApiResult.ContentMap.CurrentDateTime, new System.Globalization.CultureInfo("en-US"));
                }
                
                var statistics = statisticsApiResult.ContentMap.Data.Map<IEnumerable<StatisticDBModel>>();

                // Only drill-down-2 callers with conversion enabled stamp the server's ratio onto
                // the mapped rows before saving. A ratio of zero or less leaves the rows and
                // CorpCurrencySymbol untouched.
                if (isFromDD2Page && IsCurrencyConversionEnabled)
                {
                    if (statisticsApiResult.ContentMap.CurrencyRatio > default(double))
                    {
                        statistics.ForEach(x => x.CurrencyRatio = statisticsApiResult.ContentMap.CurrencyRatio);
                        CorpCurrencySymbol = statisticsApiResult.ContentMap.CorpCurrencySymbol;
                    }
                }

                if (locationId == AppSettings.Instance.CurrentLocation.Key
                    && !string.IsNullOrEmpty(statisticsApiResult.ContentMap.CurrencySymbol))
                {
                    // The comparison must run before the symbol is assigned below, or
                    // IsCurrencyUpdated would always be false. Example: the app holds "$" and the
                    // server sends "€", so IsCurrencyUpdated becomes true and then the symbol
                    // becomes "€".
                    if (isFromDD2Page)
                    {
                        AppSettings.Instance.IsCurrencyUpdated =
                            AppSettings.Instance.NumberFormat.CurrencySymbol != statisticsApiResult.ContentMap.CurrencySymbol;
                    }

                    AppSettings.Instance.NumberFormat.CurrencySymbol = statisticsApiResult.ContentMap.CurrencySymbol;
                }

                // The response's currency symbol is saved with the rows even when it is empty.
                // Only the app-wide symbol above is guarded against empty values.
                StatisticDBService.SaveStatistics(statistics, locationId, statisticsApiResult.ContentMap.CurrencySymbol);

                if (locationId == AppSettings.Instance.CurrentLocation.Key)
                {
                    // The key stays the same. Only the display name is refreshed, and an empty
                    // name from the server keeps the old one.
                    if (!string.IsNullOrEmpty(statisticsApiResult.ContentMap?.LocationName))
                    {
                        AppSettings.Instance.CurrentLocation = new KeyValuePair<long, string>(locationId, statisticsApiResult.ContentMap.LocationName);
                    }
                }

                // Overwritten on every successful load, whichever location was requested.
                // GetHomeStatisticsForLocation shows this value for the ActualNetSales metric
                // instead of reflecting it from the rows.
                DayMetricsStorage.ActualNetSales = statisticsApiResult.ContentMap.ActualNetSales;
            }

            return statisticsApiResult.Success;
        }

        public async Task<bool> LoadMetricsForCurrentUserAsync()
        {
            var serverMetricsResult = await MetricApiService.GetMetricsForUser().ConfigureAwait(false);

            if (serverMetricsResult.Success)
            {
                // The layout is built in one of two ways. If the server returned metrics, they are
                // merged with local additions. If the server returned none, the full default set
                // is built locally.
                if (serverMetricsResult.ContentMap.Data.Any())
                {
                    var metrics = serverMetricsResult.ContentMap.Data.Map<IEnumerable<MetricApiModel>, IEnumerable<MetricDBModel>>();
                    // Rows of type BeginDateTime are never stored as dashboard metrics.
                    var dbMetricsForSave = metrics.Where(item => item.Type != MetricType.BeginDateTime).ToList();
                    // If no server row carries a UserMetricId, the user has no saved layout, and
                    // the mobile-only metrics are appended. If every server row is also hidden,
                    // the default types that are not mobile types are made visible, so the
                    // dashboard does not start empty.
                    if (serverMetricsResult.ContentMap.Data.All(item => !item.UserMetricId.HasValue))
                    {
                        var metricTypesForSave =
                            MetricHelper.DefaultMetricTypes.Where(x => !MetricHelper.MobileMetricTypes.Contains(x)).ToList();

                        if (serverMetricsResult.ContentMap.Data.All(item => !item.Visible))
                        {
                            foreach (var item in dbMetricsForSave)
                            {
                                if (metricTypesForSave.Contains(item.Type))
                                {
                                    item.Visible = true;
                                }
                            }
                        }

                        dbMetricsForSave.AddRange(MetricHelper.GetMobileMetrics(AppSettings.Instance.CurrentUser.Key));
                    }

                    // Each of the three extra metric kinds is added only when it is absent, so a
                    // server list that already contains them does not get a second copy.
                    if (dbMetricsForSave.All(metric => metric.Type != MetricType.EarnedHrs))
                    {
                        dbMetricsForSave.AddRange(MetricHelper.GetEarnedHoursMetrics(AppSettings.Instance.CurrentUser.Key));
                    }

                    if (dbMetricsForSave.All(metric => metric.Type != MetricType.PerPersonAverage))
                    {
                        dbMetricsForSave.Add(MetricHelper.GetPerPersonAverageMetric(AppSettings.Instance.CurrentUser.Key));
                    }

                    if (dbMetricsForSave.All(metric => metric.Type != MetricType.ActualNetSales))
                    {
                        dbMetricsForSave.Add(MetricHelper.GetActualNetSalesMetric(AppSettings.Instance.CurrentUser.Key));
                    }

                    MetricDBService.SaveMetrics(dbMetricsForSave);
                }
                else
                {
                    var metricsDB = MetricHelper.GetDefaultMetrics(AppSettings.Instance.CurrentUser.Key).ToList();

                    metricsDB.AddRange(MetricHelper.GetEarnedHoursMetrics(AppSettings.Instance.CurrentUser.Key));
                    metricsDB.Add(MetricHelper.GetPerPersonAverageMetric(AppSettings.Instance.CurrentUser.Key));
                    metricsDB.Add(MetricHelper.GetActualNetSalesMetric(AppSettings.Instance.CurrentUser.Key));
                    MetricDBService.SaveMetrics(metricsDB);
                }
            }

            // When the request fails nothing is saved, and the existing local layout stays.
            return serverMetricsResult.Success;
        }

        #endregion

        #region Get Home Methods

        public IList<HomeMetricModel> GetHomeStatisticsForLocation(long locationId)
        {
            var metricsVm = new List<HomeMetricModel>();

            var statistics = StatisticDBService.GetStatistics(locationId);
            // The business day is found by shifting server time back by the business-day start.
            // Example: with server time 02:00 on the 10th and a start of 04:00, the result is
            // 22:00 on the 9th, so the current business date is the 9th.
            var currentTime = AppSettings.Instance.CurrentDateTimeFromServer - AppSettings.Instance.BusinessDayBeginTime;
            var currentDate = currentTime.Date;

            // When another day is viewed, TotalClockedInNumber is overwritten on every row before
            // aggregation: a past day gets null and a future day gets 0.
            if (AppSettings.Instance.DateForMetrics.Date != currentDate)
            {
                long? totalPersonsNumber = AppSettings.Instance.DateForMetrics.Date < currentDate ? (long?)null : 0;
                statistics.ForEach(item => item.TotalClockedInNumber = totalPersonsNumber);
            }

            var dailyStatistic = GetDailyStatistic(statistics);

            var homeReflector = new HomeReflector_05_30();
            var homePresenter = new HomePresenter();

            foreach (var dbMetric in GetVisibleMetricsForCurrentUser())
            {
                var metricQuantity = new MetricQuantity()
                {
                    Type = dbMetric.Type,
                    Value = homeReflector.Reflect(dailyStatistic, dbMetric.Type)
                };

                // This metric comes from DayMetricsStorage, set by the last successful
                // LoadStatisticsAsync, instead of from the reflector.
                if (dbMetric.Type == MetricType.ActualNetSales)
                {
                    metricQuantity.Value = (decimal?)DayMetricsStorage.ActualNetSales;
                }

                var vm = homePresenter.Present(new HomePresenterSource[] { new HomePresenterSource { DBMetric = dbMetric, MetricQuantity = metricQuantity } });
                // Values carry this metric's per-row values, taken from the unaggregated
                // statistics, next to the single aggregated value.
                vm.Values = StatisticsHelper.GetMetricValues(statistics, dbMetric.Type);
                metricsVm.Add(vm);
            }

            return metricsVm;
        }

        /// <summary>
        /// Nothing is read from or saved to the local DB. The statistic is fetched live, and an
        /// empty list is returned when the fetch fails. CorpCurrencySymbol is read after the load
        /// has written it.
        /// </summary>
        public async Task<List<HomeMetricModel>> GetHomeStatisticsConsolidated(long nodeId, DateTime date)
        {
            var result = new List<HomeMetricModel>();
            var statistic = await LoadConsolidatedStatisticAsync(nodeId, date, false).ConfigureAwait(false);
            if (statistic != null)
            {
                var reflector = new HomeReflector_05_30();
                var presenter = new HomePresenter(IsCurrencyConversionEnabled ? CorpCurrencySymbol: null);

                foreach (var dbMetric in GetVisibleMetricsForCurrentUser())
                {
                    result.Add(presenter.Present(
                        new HomePresenterSource
                        {
                            DBMetric = dbMetric,
                            MetricQuantity = new MetricQuantity { Type = dbMetric.Type, Value = reflector.Reflect(statistic, dbMetric.Type) }
                        }));
                }
            }

            return result;
        }

        /// <summary>
        /// The passed list is treated as the complete visible set. Each stored metric whose Id
        /// matches takes that color and order and becomes visible, and every other metric is
        /// hidden. The local DB is updated first. When not local, all metrics, hidden ones
        /// included, are pushed to the server, or an empty list is pushed if every metric is
        /// hidden. A server failure returns false but does not undo the local update.
        /// </summary>
        public async Task<bool> UpdateHomeMetrics(IEnumerable<HomeMetricModel> metrics, bool locally)
        {
            var allMetrics = MetricDBService.GetMetrics().ToList();

            for (var i = 0; i < allMetrics.Count; i++)
            {
                // If several entries share a MetricId, the first one wins.
                var mm = metrics.FirstOrDefault(item => item.MetricId == allMetrics[i].Id);

                if (mm != null)
                {
                    allMetrics[i].Color = mm.Color.ToUint();
                    allMetrics[i].SequenceNumber = mm.OrderNumber;
                    allMetrics[i].Visible = true;
                }
                else
                {
                    allMetrics[i].Visible = false;
                }
            }

            MetricDBService.UpdateMetrics(allMetrics);

            if (!locally)
            {
                var changedMetricModels = allMetrics.Map<IEnumerable<MetricApiModel>>();
                var serverSaveChangesResult = await MetricApiService.SaveMetricsForUser(changedMetricModels.All(item => !item.Visible)
                    ? new List<MetricApiModel>()
                    : changedMetricModels)
                    .ConfigureAwait(false);

                return serverSaveChangesResult.Success;
            }

            return true;
        }

        /// <summary>
        /// Overwrites only the local metric layout with the defaults for the given user. The server
        /// is not contacted.
        /// </summary>
        public void ResetToDefaultDashboard(long userId)
        {
            MetricDBService.SaveMetrics(MetricHelper.GetDefaultMetrics(userId));
        }

        #endregion Get Home Methods

        #region Get DD1 Methods

        /// <summary>
        /// Get data and form collection of models for DrillDown1 from server
        /// </summary>
        public async Task<IEnumerable<DDBaseItemViewModel>> GetDD1ModelsAsync(DateTime date, int metricId)
        {
            var result = new List<DDBaseItemViewModel>();
            // Outside consolidated view the node id is 0 (the default), and the request is scoped
            // only by the current location key.
            var nodeId = AppSettings.Instance.IsConsolidatedView
                ? AppSettings.Instance.SelectedNode.Key
                : default;
            // The metric type sent to the server comes from AppSettings.CurrentMetricType. The
            // type used for reflecting values comes from metricId.
            var metricType = MetricHelper.GetServerMetricString(AppSettings.Instance.CurrentMetricType);

            var statisticApiResult = await MetricApiService.GetDailyStatisticsAsync(
                    nodeId, date, AppSettings.Instance.CurrentLocation.Key, metricType)
                .ConfigureAwait(false);

            var metricEnumType = GetMetricType(metricId);
            GetMetricColor(metricId);

            if (statisticApiResult.Success)
            {
                // The Get*Reflector helpers return the _07_00 reflectors built with the current
                // conversion setting.
                var actualReflector = GetActualReflector(new DD1ActualReflector_05_20());
                var forecastReflector = GetForecastReflector(new DD1ForecastReflector_05_20());
                var deltaReflector = GetDeltaReflector(new DD1DeltaReflector_05_20());

                var presenter = new DD1Presenter(IsCurrencyConversionEnabled ? CorpCurrencySymbol : null);

                var dbStatistics = API_DB_Profile.ConvertToStatisticDBModel(statisticApiResult.ContentMap.Data).ToList();
                // With two or more location rows, a consolidated row is built and inserted first.
                // Its symbol is the server's when non-empty. Otherwise it is CorpCurrencySymbol
                // when conversion is on, or the app's symbol when it is off. A single row gets no
                // summary row.
                if (dbStatistics.Any() && dbStatistics.Count > 1)
                {
                    var defaultCurrency = IsCurrencyConversionEnabled
                        ? CorpCurrencySymbol
                        : AppSettings.Instance.NumberFormat.CurrencySymbol;
                    var consolidatedInfo = GetConsolidatedStatistics(dbStatistics);
                    consolidatedInfo.CurrencySymbol = string.IsNullOrEmpty(statisticApiResult.ContentMap.CurrencySymbol)
                        ? defaultCurrency
                        : statisticApiResult.ContentMap.CurrencySymbol;
                    dbStatistics.Insert(0, consolidatedInfo);
                }

                foreach (var dbStatistic in dbStatistics)
                {
                    // The presenter takes three sources in a fixed order: actual, forecast, delta.
                    // Only the first carries location identity and currency. The same order is
                    // used in every Present call in this class.
                    var vm = presenter.Present(new DD1PresenterSource[]
                        {
                            new DD1PresenterSource
                            {
                                LocationId = dbStatistic.LocationId,
                                LocationName = dbStatistic.LocationName,
                                CurrencySymbol = dbStatistic.CurrencySymbol,
                                MetricQuantity = new MetricQuantity
                                {
                                    Type = metricEnumType,
                                    Value = actualReflector.Reflect(dbStatistic, metricEnumType)
                                }
                            },
                            new DD1PresenterSource
                            {
                                MetricQuantity = new MetricQuantity
                                {
                                    Type = metricEnumType,
                                    Value = forecastReflector.Reflect(dbStatistic, metricEnumType)
                                }
                            },
                            new DD1PresenterSource
                            {
                                MetricQuantity = new MetricQuantity
                                {
                                    Type = metricEnumType,
                                    Value = deltaReflector.Reflect(dbStatistic, metricEnumType)
                                }
                            }
                        });

                    result.Add(vm);
                }
            }

            return result;
        }

        public IEnumerable<DDBaseItemViewModel> GetDD1DownloadableModels()
        {
            // Builds placeholder rows from stored locations only, with every value shown as
            // undefined. Each row receives this manager.
            var locations = LocationDBService.GetLocations().Select(item => new DD1ItemDownloadableViewModel(null, null, this)
            {
                Id = item.Id,
                LocationTimeString = item.Name,
                ActualString = MobileResources.StatisticUndefinedValue,
                ForecastString = MobileResources.StatisticUndefinedValue,
                DeltaString = MobileResources.StatisticUndefinedValue
            }).ToList();

            // With more than one location, an "all locations" row with Id 0 is put first. A single
            // location gets none.
            if (locations.Any() && locations.Count != 1)
            {
                locations.Insert(0, new DD1ItemAllLocationsViewModel(null, null, this)
                {
                    Id = 0,
                    LocationTimeString = MobileResources.AllLocations,
                    ActualString = MobileResources.StatisticUndefinedValue,
                    ForecastString = MobileResources.StatisticUndefinedValue,
                    DeltaString = MobileResources.StatisticUndefinedValue 
                });
            }

            return locations;
        }

        /// <summary>
        /// Works purely from the local DB. It uses the unversioned aggregator and reflectors, which
        /// take no currency-conversion flag. The sources carry no location identity or currency.
        /// </summary>
        public DDBaseItemViewModel GetDD1DownloadedModel(long locationId, MetricType type)
        {
            var statistics = StatisticDBService.GetStatistics(locationId);
            var dbStatistic = new DailyStatisticAggregator().Aggregate(statistics);

            var actualReflector = new DD1ActualReflector();
            var forecastReflector = new DD1ForecastReflector();
            var deltaReflector = new DD1DeltaReflector();

            var presenter = new DD1Presenter();

            var model = presenter.Present(new DD1PresenterSource[]
            {
                new DD1PresenterSource
                {
                    MetricQuantity = new MetricQuantity { Type = type, Value = actualReflector.Reflect(dbStatistic, type) } 
                },
                new DD1PresenterSource
                {
                    MetricQuantity = new MetricQuantity { Type = type, Value = forecastReflector.Reflect(dbStatistic, type) }
                },
                new DD1PresenterSource
                {
                    MetricQuantity = new MetricQuantity { Type = type, Value = deltaReflector.Reflect(dbStatistic, type) }
                }
            });

            return model;
        }

        public DDBaseItemViewModel GetDD1AllLocationsDownloadedModel(MetricType type)
        {
            var dailyAggregator = new DailyStatisticAggregator();

            var statisticsForAllLocations = StatisticDBService.GetStatisticsForAllLocations();
            // Aggregation runs in two steps. Rows are first grouped and aggregated per location
            // into daily rows, which are then consolidated. Example: two locations with 24 hourly
            // rows each become two daily rows and then one consolidated row.
            var singleDayStatisticsForAllLocations = statisticsForAllLocations
                .GroupBy(item => item.LocationId)
                .Select(items => dailyAggregator.Aggregate(items));

            var statisticsForConsolidated = new ConsolidatedStatisticAggregator().Aggregate(singleDayStatisticsForAllLocations);

            var actualReflector = new DD1ActualReflector();
            var forecastReflector = new DD1ForecastReflector();
            var deltaReflector = new DD1DeltaReflector();

            var presenter = new DD1Presenter();

            var model = presenter.Present(new DD1PresenterSource[]
            {
                new DD1PresenterSource
                {
                    LocationId = statisticsForConsolidated.LocationId,
                    LocationName = statisticsForConsolidated.LocationName,
                    MetricQuantity = new MetricQuantity { Type = type, Value = actualReflector.Reflect(statisticsForConsolidated, type) } 
                },
                new DD1PresenterSource
                {
                    MetricQuantity = new MetricQuantity { Type = type, Value = forecastReflector.Reflect(statisticsForConsolidated, type) }
                },
                new DD1PresenterSource
                {
                    MetricQuantity = new MetricQuantity { Type = type, Value = deltaReflector.Reflect(statisticsForConsolidated, type) }
                }
            });

            return model;
        }

        #endregion

        #region Get DD2 Methods

        /// <summary>
        /// Returns one model for each visible metric, and each model holds one item for every
        /// stored statistic row of the location.
        /// </summary>
        public IList<DD2MetricModel> GetDD2Models(long locationId)
        {
            var result = new List<DD2MetricModel>();

            var dbStatistics = StatisticDBService.GetStatistics(locationId);

            // Exactly one item gets IsMostRecent: the row that MostRecentStatisticComparer ranks
            // lowest, found by comparing with Equals.
            var mostRecentStatistic = dbStatistics.MinElement(new MostRecentStatisticComparer());

            // Conversion here needs both the setting and consolidated view. Drill-down 1 and the
            // home path check only the setting.
            var isCurrencyConversionEnabled = IsCurrencyConversionEnabled && AppSettings.Instance.IsConsolidatedView;
            var actualReflector = new DD2ActualReflector_07_00(isCurrencyConversionEnabled);
            var forecastReflector = new DD2ForecastReflector_07_00(isCurrencyConversionEnabled);
            var deltaReflector = new DD2DeltaReflector_07_00(isCurrencyConversionEnabled);

            var presenter = new DD2Presenter(isCurrencyConversionEnabled ? CorpCurrencySymbol : null);

            foreach (var dbMetric in GetVisibleMetricsForCurrentUser())
            {
                var metricModel = new DD2MetricModel
                {
                    MetricId = dbMetric.Id,
                    MetricType = dbMetric.Type,
                    Color = dbMetric.GetColorValue()
                };

                var metricType = metricModel.MetricType;

                foreach (var dbStatistic in dbStatistics)
                {
                    var itemVm = presenter.Present(new DD2PresenterSource[]
                    {
                        new DD2PresenterSource {
                            StatisticId = dbStatistic.Id,
                            StartDateTime = dbStatistic.DataDate + dbStatistic.StartTime,
                            IsMostRecent = mostRecentStatistic.Equals(dbStatistic),
                            CurrencySymbol = dbStatistic.CurrencySymbol,
                            MetricQuantity = new MetricQuantity { Type = metricType, Value = actualReflector.Reflect(dbStatistic, metricType) }
                        },
                        new DD2PresenterSource
                        {
                            MetricQuantity = new MetricQuantity { Type = metricType, Value = forecastReflector.Reflect(dbStatistic, metricType) }
                        },
                        new DD2PresenterSource
                        {
                            MetricQuantity = new MetricQuantity { Type = metricType, Value = deltaReflector.Reflect(dbStatistic, metricType) }
                        }
                    }) as DD2ItemViewModel;

                    metricModel.Items.Add(itemVm);
                }

                // Called once, after every item of the metric has been added.
                metricModel.Invalidate(true);
                result.Add(metricModel);
            }

            return result;
        }

        #endregion Get DD2 Methods

        #region Methods for Wearable

        /// <summary>
        /// Returns null, not an empty list, when the consolidated load fails. GetMetricsForWearable
        /// below returns an empty list when there are no rows, so callers must handle both.
        /// </summary>
        public async Task<IEnumerable<MetricModel>> GetConsolidatedMetricsForWearable(long nodeId, DateTime date)
        {
            var result = await LoadConsolidatedStatisticAsync(nodeId, date, true)
                .ConfigureAwait(false);

            return result != null ? CalculateMetricsForWearable(result) : default;
        }

        public IEnumerable<MetricModel> GetMetricsForWearable(long locationId)
        {
            var statistics = StatisticDBService.GetStatistics(locationId, true);

            return statistics.Any()
                ? CalculateMetricsForWearable(GetDailyStatistic(statistics))
                : new List<MetricModel>();
        }

        #endregion

        public IEnumerable<MetricDBModel> GetVisibleMetricsForCurrentUser()
        {
            // The filter is lazy over what GetMetrics returned, so it runs each time the result is
            // enumerated.
            return MetricDBService.GetMetrics().Where(x => x.Visible);
        }

        public IEnumerable<MetricDBModel> GetInvisibleMetricsForCurrentUser()
        {
            return MetricDBService.GetMetrics().Where(x => !x.Visible);
        }

        public IEnumerable<MetricDBModel> GetAllMetricsForCurrentUser()
        {
            return MetricDBService.GetMetrics();
        }

        /// <summary>
        /// An unknown id yields MetricType.Undefined rather than an exception. That value then
        /// flows into the reflectors in GetDD1ModelsAsync.
        /// </summary>
        public MetricType GetMetricType(int id)
        {
            var dbMetric = MetricDBService.GetMetric(id);
            if (dbMetric != null)
            {
                return dbMetric.Type;
            }
            else
            {
                return MetricType.Undefined;
            }
        }

        /// <summary>
        /// A missing metric yields default(Color).
        /// </summary>
        public Color GetMetricColor(int id)
        {
            var dbMetric = MetricDBService.GetMetric(id);
            return dbMetric?.GetColorValue() ?? default(Color);
        }

        /// <summary>
        /// Unlike GetMetricType, there is no null check here, so an id that GetMetric cannot find
        /// throws when its properties are set.
        /// </summary>
        public void ShowMetric(int metricId, int position, Color color)
        {
            var dbMetric = MetricDBService.GetMetric(metricId);
            dbMetric.Color = color.ToUint();
            dbMetric.SequenceNumber = position;
            dbMetric.Visible = true;

            MetricDBService.UpdateMetric(dbMetric);
        }

        public void HideMetric(int metricId)
        {
            var dbMetric = MetricDBService.GetMetric(metricId);
            dbMetric.Visible = false;
            // Hiding also resets the color to the type's default.
            dbMetric.Color = dbMetric.Type.GetDefaultColor().ToUint();

            MetricDBService.UpdateMetric(dbMetric);
        }

        /// <summary>
        /// Replaces one dashboard slot with another metric. The new metric is shown first, and the
        /// old one is hidden only when the ids differ, so re-adding the same metric does not hide
        /// it right after showing it.
        /// </summary>
        public void AddMetric(int currentId, int initialId, int position, Color color)
        {
            this.ShowMetric(currentId, position, color);

            if (initialId != currentId)
            {
                HideMetric(initialId);
            }
        }

        #region Helper methods

        /// <summary>
        /// Uses the _07_00 daily aggregator. The downloaded drill-down-1 paths use the unversioned
        /// DailyStatisticAggregator.
        /// </summary>
        private static StatisticDBModel GetDailyStatistic(IEnumerable<StatisticDBModel> dbStatistics)
        {
            return new DailyStatisticAggregator_07_00().Aggregate(dbStatistics);
        }

        /// <summary>
        /// Produces one wearable model for each visible metric, built from a single daily or
        /// consolidated statistic with the same three-source order as drill-down 1.
        /// </summary>
        private IEnumerable<MetricModel> CalculateMetricsForWearable(StatisticDBModel dbDailyStatistic)
        {
            List<MetricModel> result = new List<MetricModel>();

            var actualReflector = GetActualReflector(new DD1ActualReflector());
            var forecastReflector = GetForecastReflector(new DD1ForecastReflector());
            var deltaReflector = GetDeltaReflector(new DD1DeltaReflector());

            var presenter = new WearableMetricPresenter();

            foreach (var dbMetric in GetVisibleMetricsForCurrentUser())
            {
                var model = presenter.Present(new WearableMetricPresenterSource[]
                {
                    new WearableMetricPresenterSource
                    {
                        DBMetric = dbMetric,
                        MetricQuantity = new MetricQuantity { Type = dbMetric.Type, Value = actualReflector.Reflect(dbDailyStatistic, dbMetric.Type) }
                    },
                    new WearableMetricPresenterSource
                    {
                        MetricQuantity = new MetricQuantity { Type = dbMetric.Type, Value = forecastReflector.Reflect(dbDailyStatistic, dbMetric.Type) }
                    },
                    new WearableMetricPresenterSource
                    {
                        MetricQuantity = new MetricQuantity { Type = dbMetric.Type, Value = deltaReflector.Reflect(dbDailyStatistic, dbMetric.Type) }
                    }
                });

                result.Add(model);
            }

            return result;
        }

        private StatisticDBModel GetConsolidatedStatistics(IEnumerable<StatisticDBModel> dbStatistics)
        {
            // The conversion flag is passed so that rows from different locations are combined
            // according to the current currency-conversion setting.
            return new ConsolidatedStatisticAggregator_07_00().Aggregate(dbStatistics, IsCurrencyConversionEnabled);
        }

        private IQuantityReflector<StatisticDBModel> GetActualReflector(IQuantityReflector<StatisticDBModel> defaultReflector)
        {
            // Builds the actual reflector from the current conversion setting. The delta and
            // forecast helpers below follow the same rule.
            return new DD1ActualReflector_07_00(IsCurrencyConversionEnabled);
        }

        private IQuantityReflector<StatisticDBModel> GetDeltaReflector(IQuantityReflector<StatisticDBModel> defaultReflector)
        {
            return new DD1DeltaReflector_07_00(IsCurrencyConversionEnabled);
        }

        private IQuantityReflector<StatisticDBModel> GetForecastReflector(IQuantityReflector<StatisticDBModel> defaultReflector)
        {
            return new DD1ForecastReflector_07_00(IsCurrencyConversionEnabled);
        }

        #endregion Helper methods

        #region Properties for currency conversion

        public bool IsCurrencyConversionEnabled 
        {
            // Read from persisted JSON settings on every access. The public setter writes straight
            // back to the settings.
            get => SettingsService.GetJsonSetting<bool>(Common.Enums.SettingType.IsCurrencyConversionEnabled);
            set => SettingsService.SetJsonSetting(Common.Enums.SettingType.IsCurrencyConversionEnabled, value);
        }

        public string CorpCurrencySymbol 
        {
            get => SettingsService.GetJsonSetting<string>(Common.Enums.SettingType.CorpCurrencySymbol);
            // The private setter means only this class writes the value, taking it from server
            // responses in the load methods.
            private set => SettingsService.SetJsonSetting(Common.Enums.SettingType.CorpCurrencySymbol, value);
        }

        #endregion
    }
}
