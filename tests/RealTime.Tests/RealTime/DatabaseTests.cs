/*
 * Points the local directory at an empty temporary folder, clears the settings instance, and
 * checks that getting the DB processor creates realtime.sqlite at the last scheme version with all
 * six listed tables and the IsLoggedIn column in User.
 */
using System.IO;
using System.Linq;
using Common.DB.Models;
using Common.Enums;
using Common.Infrastructure.AppState;
using RealTime.DB;
using RealTime.Enums;
using SQLite;
using Xunit;

namespace RealTime.Tests.RealTime
{
    public class DatabaseTests
    {
        [Fact]
        public void EmptyFolder_GetsTheDatabaseAtTheLastSchemeVersionWithEveryTable()
        {
            var folder = Directory.CreateTempSubdirectory().FullName;
            global::Common.BaseApp.LocalDirectory = folder;
            // Cleared so that no settings instance from an earlier test carries over to the new
            // folder.
            BaseAppSettings.Instance = null;

            Assert.NotNull(DBProcessor.GetDbProcessor());

            using var connection = new SQLiteConnection(Path.Combine(folder, "realtime.sqlite"));
            // The scheme version is a settings row keyed by SettingType.DBSchemeVersion, holding
            // the enum's number as a string.
            Assert.Equal(((int)DBSchemeVersion.Last).ToString(), connection.Find<ApplicationSettingDBModel>(SettingType.DBSchemeVersion).Value);
            Assert.All(new[] { "User", "Location", "Metric", "Statistic", "Task", "Node" }, table => Assert.NotEmpty(connection.GetTableInfo(table)));
            Assert.Contains(connection.GetTableInfo("User"), column => column.Name == nameof(UserDBModel.IsLoggedIn));
        }
    }
}
