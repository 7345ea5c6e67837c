/*
 * Unit tests for shared app rules: server-version compatibility, settings kept in SQLite, the
 * current location following the last logged-in user, a command that ignores repeat taps while it
 * runs, and login permissions. Each database test opens its own SQLite file in the temp folder
 * under a new GUID name, so tests never share rows. Some tests set static state, such as
 * BaseAppSettings.Instance and BaseDBProcessor.CurrentConnection, and the assembly runs its tests
 * one at a time.
 */
using System;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using Common.DB.Concreate;
using Common.DB.Models;
using Common.Enums;
using Common.Infrastructure;
using Common.Infrastructure.AppState;
using Common.Infrastructure.DataServices;
using Common.Managers;
using Xunit;

namespace RealTime.Tests.Common
{
    public class CommonRulesTests
    {
        /// <summary>
        /// Adds no members; it only gives the test an instance of the base settings type to put
        /// into BaseAppSettings.Instance.
        /// </summary>
        private sealed class Settings : BaseAppSettings
        {
        }

        /// <summary>
        /// Adds no members; it only passes the database path to the base processor.
        /// </summary>
        private sealed class Processor : BaseDBProcessor
        {
            public Processor(string path) : base(path)
            {
            }
        }

        [Fact]
        public void ServerVersion_IsCompatibleOnlyWhenKnownAndNotOlderThanMinimal()
        {
            BaseAppSettings.Instance = new Settings();
            var provider = new ServerVersionProvider();
            var compatibility = new ServerVersionCompatibility(provider);

            // Asking for compatibility before a minimal version is set must throw, and so must
            // setting the minimal version a second time.
            Assert.Throws<InvalidOperationException>(() => compatibility.IsCompatibleWithMinimal);
            compatibility.MinimalCompatibleVersion = Core.Models.Version.Parse("08.00.00.00");
            Assert.Throws<InvalidOperationException>(() => compatibility.MinimalCompatibleVersion = new Version(9, 0));

            provider.Initialize(null);
            Assert.False(compatibility.IsCompatibleWithMinimal);
            provider.Initialize(Version.Parse("07.90.00.00"));
            Assert.False(compatibility.IsCompatibleWithMinimal);
            provider.Initialize(Version.Parse("08.10.00.00"));
            Assert.True(compatibility.IsCompatibleWithMinimal);
        }

        [Fact]
        public void Settings_AreStoredInSqliteAndReadBack()
        {
            // A new GUID in the name gives each run a fresh, empty database file.
            var path = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".sqlite");
            var processor = new Processor(path);
            processor.CreateStorage();
            var settings = new SettingsService(new SettingsDBService(), processor, new UserDBService(processor));

            settings.SetSetting(SettingType.SiteName, "Downtown");
            // The stored value is the JSON string "yes", and the JSON getter is expected to read
            // it as true.
            settings.SetSetting(SettingType.CompanyType, "\"yes\"");
            Assert.Equal("Downtown", settings.GetSetting(SettingType.SiteName));
            Assert.True(settings.GetJsonSetting<bool>(SettingType.CompanyType));

            settings.RemoveSetting(SettingType.SiteName);
            // A removed setting is expected to read back as an empty string, not as null.
            Assert.Equal(string.Empty, settings.GetSetting(SettingType.SiteName));
        }

        [Fact]
        public void CurrentLocation_IsTheLocationOfTheLastLoggedInUser()
        {
            var processor = new Processor(Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".sqlite"));
            processor.CreateStorage();

            // Both tables are created on the shared static connection; the location service is
            // built without the processor.
            BaseDBProcessor.CurrentConnection.CreateTable<UserDBModel>();
            BaseDBProcessor.CurrentConnection.CreateTable<LocationDBModel>();
            var users = new UserDBService(processor);
            var locations = new LocationDBService();
            locations.SaveLocations(new[] { new LocationDBModel { Id = 1001, Name = "Downtown" }, new LocationDBModel { Id = 1002, Name = "Airport" } });

            // Anna logs in with location 0, which matches none of the saved locations, so there is
            // no current location yet.
            users.Login("anna", true, 0);
            Assert.Null(locations.GetCurrentLocation());

            // Moving anna to 1002 makes Airport current; bob's later login with 1001 switches it
            // to Downtown.
            users.Update(1002, "Anna Smith", 7);
            Assert.Equal("Airport", locations.GetCurrentLocation().Name);

            users.Login("bob", false, 1001);
            Assert.Equal("Downtown", locations.GetCurrentLocation().Name);
            Assert.Equal("bob", users.GetLastLoggedInUser().Login);
            // After bob logs in with false as the second argument, no remembered user is expected,
            // even though anna logged in with true.
            Assert.Null(users.GetLastRememberedUser());
        }

        [Fact]
        public async Task ThreadSafeCommand_IgnoresTapsWhileItRuns()
        {
            int runs = 0;
            var release = new TaskCompletionSource<bool>();
            var command = new ThreadSafeCommand(async () =>
            {
                Interlocked.Increment(ref runs);
                await release.Task;
            });

            // The first call blocks on release, so the second call arrives while it is still
            // running and is expected to be dropped.
            command.Execute(null);
            command.Execute(null);
            release.SetResult(true);
            // The delay gives the first run time to finish, so the third call is accepted: two
            // runs in all.
            await Task.Delay(50);
            command.Execute(null);

            Assert.Equal(2, runs);
        }

        [Fact]
        public void Permissions_LoginNeedsTheApplicationAccessPermission()
        {
            var permissions = new PermissionsManager();
            // An entry not in the pipe form is accepted without an exception, but without
            // "214|459" login is refused.
            permissions.Initialize(new[] { "264|568", "unknown" });
            Assert.False(permissions.CanApplicationLogin);

            permissions.Initialize(new[] { "214|459", "264|568" });
            Assert.True(permissions.CanApplicationLogin);
            Assert.True(permissions.Permissions.HasFlag(PermissionTypes.C_Access));

            // Reset clears the permissions that were loaded, so login is refused again.
            permissions.Reset();
            Assert.False(permissions.CanApplicationLogin);
        }
    }
}
