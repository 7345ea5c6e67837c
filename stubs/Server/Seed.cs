// Stand-in for the back-office server: the data it starts with, read from seed.json, and what the app
// posts to it, kept in memory while it runs.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;

namespace RealTime.Server
{
    public sealed class Seed
    {
        public string Version { get; set; }
        public string SiteName { get; set; }
        public List<string> Features { get; set; } = new();
        public List<Company> Companies { get; set; } = new();
        public List<User> Users { get; set; } = new();
        public List<Location> Locations { get; set; } = new();
        public List<Hierarchy> Hierarchies { get; set; } = new();
        public List<HourProfile> Hours { get; set; } = new();
        public StatisticsModel Statistics { get; set; }
        public List<TaskType> TaskTypes { get; set; } = new();
        public List<SeedTask> Tasks { get; set; } = new();
        public List<NotificationGroup> NotificationGroups { get; set; } = new();
    }

    public sealed class Company
    {
        public string Name { get; set; }
        public string CompanyType { get; set; }
        public bool Sso { get; set; }
        public bool IdpInitiationEnabled { get; set; }
        public bool OcrEnabled { get; set; }
        public long CustomerId { get; set; }
        public string LanguageCode { get; set; }
        public string GroupingSeparator { get; set; }
        public string DecimalPoint { get; set; }
        public string DateFormat { get; set; }
        public string BusinessDayBeginTime { get; set; }
        public string CorpCurrencySymbol { get; set; }
        public string PrivacyNotice { get; set; }
        public string ConditionsOfUse { get; set; }
    }

    public sealed class User
    {
        public string Company { get; set; }
        public string Username { get; set; }
        public string Password { get; set; }
        public long UserId { get; set; }
        public string FirstName { get; set; }
        public string LastName { get; set; }
        public List<string> Permissions { get; set; } = new();
        public List<long> Locations { get; set; } = new();
        public long LocationId { get; set; }
        public long UserGroupId { get; set; }
        public string Language { get; set; }
        public Dictionary<string, bool> Subscriptions { get; set; } = new();
    }

    public sealed class Location
    {
        public long Id { get; set; }
        public string Name { get; set; }
        public string Code { get; set; }
        public long FranchiseId { get; set; }
        public double Scale { get; set; }
        public double Wage { get; set; }
        public string Currency { get; set; }
        public double CurrencyRatio { get; set; }
        /// <summary>The opening time of each day of the week, by the day's first three letters (Mon...Sun).</summary>
        public Dictionary<string, string> OpenTimes { get; set; } = new();
    }

    public sealed class Hierarchy
    {
        public int Key { get; set; }
        public string Name { get; set; }
        public List<Group> Groups { get; set; } = new();
        public Dictionary<long, long> Placements { get; set; } = new();
    }

    public sealed class Group
    {
        public long Id { get; set; }
        public long? ParentId { get; set; }
        public string Name { get; set; }
    }

    public sealed class HourProfile
    {
        public int Hour { get; set; }
        public double Sales { get; set; }
        public double ForecastedSales { get; set; }
        public double Guests { get; set; }
        public double ForecastedGuests { get; set; }
        public double Checks { get; set; }
        public double ForecastedChecks { get; set; }
        public double ActHrs { get; set; }
        public double SchHrs { get; set; }
        public double Staff { get; set; }
    }

    /// <summary>How an hour's statistics follow from its profile: the shares and rates of the server's model.</summary>
    public sealed class StatisticsModel
    {
        public double FohShare { get; set; }
        public double SalesPerEarnedHour { get; set; }
        public double NetSalesShare { get; set; }
        public double FohStaffShare { get; set; }
        public double BohStaffShare { get; set; }
        public double MgmtStaffShare { get; set; }
        /// <summary>How far each day of the week is from the profile, by the day's first three letters (Mon...Sun).</summary>
        public Dictionary<string, double> DayFactors { get; set; } = new();
    }

    public sealed class TaskType
    {
        public long TaskTypeId { get; set; }
        public string TypeDescription { get; set; }
    }

    public sealed class SeedTask
    {
        public long TaskId { get; set; }
        public long LocationId { get; set; }
        public long TaskTypeId { get; set; }
        public string Description { get; set; }
        public TimeSpan DueTime { get; set; }
        public bool DisplayDueTime { get; set; }
        public TimeSpan StartTime { get; set; }
        public string TaskType { get; set; }
        public long? VendorOrderId { get; set; }
        /// <summary>The vendor order's date, in days from today.</summary>
        public int VendorOrderInDays { get; set; }
        public long? VendorId { get; set; }
        public string VendorOrderState { get; set; }
        public string CreateCheckError { get; set; }
    }

    public sealed class NotificationGroup
    {
        public long EventGroupId { get; set; }
        public string EventGroupDescription { get; set; }
        public string EventType { get; set; }
        public List<NotificationEvent> Events { get; set; } = new();
    }

    public sealed class NotificationEvent
    {
        public long EventId { get; set; }
        public string EventDescription { get; set; }
        public bool Checked { get; set; }
    }

    public sealed class Session
    {
        public string Id { get; set; }
        public string App { get; set; } = "RealTime";
        public User User { get; set; }
        public long LocationId { get; set; }
    }

    /// <summary>The server's state: the seed, the open sessions and what each user stored.</summary>
    public sealed class Store
    {
        public Store(Seed seed) => Seed = seed;

        public Seed Seed { get; }

        public ConcurrentDictionary<string, Session> Sessions { get; } = new();

        public ConcurrentDictionary<long, List<Dictionary<string, object>>> UserMetrics { get; } = new();

        public ConcurrentDictionary<long, List<NotificationGroup>> NotificationSettings { get; } = new();

        public ConcurrentDictionary<long, bool> PushEnabled { get; } = new();

        public ConcurrentDictionary<long, List<Dictionary<string, object>>> Devices { get; } = new();

        public Location Location(long id) => Seed.Locations.FirstOrDefault(location => location.Id == id);

        public Company Company(string name) => Seed.Companies.First(company => company.Name == name);

        public List<NotificationGroup> NotificationsOf(User user) => NotificationSettings.GetOrAdd(user.UserId, _ =>
            Seed.NotificationGroups.Select(group => new NotificationGroup
            {
                EventGroupId = group.EventGroupId,
                EventGroupDescription = group.EventGroupDescription,
                EventType = group.EventType,
                Events = group.Events.Select(e => new NotificationEvent { EventId = e.EventId, EventDescription = e.EventDescription, Checked = e.Checked }).ToList()
            }).ToList());

        /// <summary>The physical locations under a node: a hierarchy's root (-key), a group, or a location itself.</summary>
        public IEnumerable<long> LocationsUnder(long nodeId)
        {
            foreach (var hierarchy in Seed.Hierarchies)
            {
                if (nodeId == -hierarchy.Key)
                    return hierarchy.Placements.Keys;
                if (hierarchy.Groups.Any(group => group.Id == nodeId))
                    return hierarchy.Placements.Where(placement => IsUnder(hierarchy, placement.Value, nodeId)).Select(placement => placement.Key);
            }

            return Location(nodeId) == null ? Enumerable.Empty<long>() : new[] { nodeId };
        }

        static bool IsUnder(Hierarchy hierarchy, long? groupId, long ancestorId)
        {
            for (var id = groupId; id != null; id = hierarchy.Groups.FirstOrDefault(group => group.Id == id)?.ParentId)
                if (id == ancestorId)
                    return true;
            return false;
        }
    }
}
