using System;
using System.Linq;
using System.Threading.Tasks;
using Common;
using Common.Api.Abstract;
using Common.Api.Interfaces;
using RealTime.Api.Concrete;
using RealTime.Api.Models.NotificationSettings;
using RealTime.Enums;
using RealTime.Api.Models;
using Xunit;

namespace RealTime.Tests.Server
{
    /// <summary>The server stand-in as the app's own API services see it.</summary>
    [Collection("in-process app")]
    public class ServerApiTests : IClassFixture<ServerProcess>
    {
        private readonly ServerProcess _server;

        public ServerApiTests(ServerProcess server)
        {
            _server = server;
            InProcessApp.Resolve<ILoginApiService>();
            ApiService.ServerUrl = server.Url;
            ApiService.SessionId = null;
            ApiService.SessionIdUTF = null;
        }

        [Fact]
        public async Task Login_RefusesAWrongPassword_AndACallWithoutSessionIsAnExpiredSession()
        {
            var login = InProcessApp.Resolve<ILoginApiService>();

            var refused = await login.LoginAsync("manager", "wrong");
            Assert.False(refused.Success);
            Assert.Equal(ApiResources.incorrect_username_or_password_message, refused.Message);

            var metrics = await InProcessApp.Resolve<MetricApiService>().GetMetricsForUser();
            Assert.True(metrics.IsUnauthorized);

            var accepted = await login.LoginAsync("manager", "secret");
            Assert.True(accepted.Success);
            Assert.Contains("214|459", accepted.SessionState.SessionUser.PermissionList);
            Assert.True((await login.SetLocationAsync(1002, true)).Success);
            Assert.Equal(1002, (await InProcessApp.Resolve<TaskApiService>().GetTasks()).ContentMap.Data.Select(task => task.LocationId).Distinct().Single());
        }

        [Fact]
        public async Task Statistics_OfANode_AreThoseOfItsLocations_AndAnHourSumsUpToTheDay()
        {
            await InProcessApp.Resolve<ILoginApiService>().LoginAsync("manager", "secret");
            var metrics = InProcessApp.Resolve<MetricApiService>();
            var today = DateTime.Today;

            var north = await metrics.GetDailyStatisticsAsync(5001, today, 1001, false);
            var hourly = await metrics.GetDetailedStatisticsForLocationAsync(1001, DetailedStatisticTimePeriod.Hour, today);
            var halfHourly = await metrics.GetDetailedStatisticsForLocationAsync(1002, DetailedStatisticTimePeriod.Half, today.AddDays(-1));

            Assert.Equal(new long[] { 1001, 1002 }, north.ContentMap.Data.Select(day => day.LocationId).OrderBy(id => id));
            var downtown = north.ContentMap.Data.Single(day => day.LocationId == 1001);
            Assert.Equal(hourly.ContentMap.Data.Sum(hour => hour.Sales ?? 0), downtown.Sales);
            Assert.Equal(hourly.ContentMap.Data.Sum(hour => hour.ForecastedSales ?? 0), hourly.ContentMap.Data.Last().CumulativeForecastedSales);
            Assert.All(halfHourly.ContentMap.Data, slice => Assert.NotNull(slice.Sales));
            Assert.Equal(2 * hourly.ContentMap.Data.Count(), halfHourly.ContentMap.Data.Count());
        }

        [Fact]
        public async Task Tasks_AreFilteredByTypeAndSorted_AndTheSummaryCountsThem()
        {
            await InProcessApp.Resolve<ILoginApiService>().LoginAsync("manager", "secret");
            var tasks = InProcessApp.Resolve<TaskApiService>();

            var all = await tasks.GetTasksForLocationAsync(1001, TaskSort.DueDateDesc, Array.Empty<long>());
            var noCleaning = await tasks.GetTasksForLocationAsync(1001, TaskSort.DueDateAsc, new long[] { 4 });
            var summary = await tasks.GetTaskSummary(false, new long[] { 4 });

            var dueDates = all.ContentMap.TodoTasks.Concat(all.ContentMap.OverdueTasks).Select(task => task.DueDate).ToList();
            Assert.Equal(dueDates.OrderByDescending(date => date), dueDates);
            Assert.DoesNotContain(noCleaning.ContentMap.OverdueTasks.Concat(noCleaning.ContentMap.TodoTasks), task => task.TaskName == "Cleaning");
            var downtown = summary.ContentMap.Locations.Single(location => location.LocationId == 1001);
            Assert.Equal(noCleaning.ContentMap.OverdueTasks.Count(), downtown.OverdueCount);
            Assert.Equal(noCleaning.ContentMap.TodoTasks.Count(), downtown.TodoCount);
        }

        [Fact]
        public async Task WhatTheAppPosts_IsStoredAndReadBack()
        {
            await InProcessApp.Resolve<ILoginApiService>().LoginAsync("clerk", "clerk1");
            var settings = InProcessApp.Resolve<NotificationSettingsApiService>();
            var metrics = InProcessApp.Resolve<MetricApiService>();

            Assert.True((await settings.UpdateNotificationSettingsAsync(new[] { new UpdateNotificationTypeApiModel { EventType = "TASK", EventId = 12, Checked = true } })).Success);
            Assert.True((await metrics.SaveMetricsForUser(new[] { new MetricApiModel { UserMetricId = 6, UserMetricName = "sales", SequenceNumber = 0, Visible = true } })).Success);

            var groups = (await settings.GetNotificationSettingsAsync()).ContentMap.Data;
            Assert.True(groups.Single(group => group.EventType == "TASK").Events.Single(e => e.EventId == 12).Checked);
            Assert.Equal("sales", Assert.Single((await metrics.GetMetricsForUser()).ContentMap.Data).UserMetricName);
        }
    }
}
