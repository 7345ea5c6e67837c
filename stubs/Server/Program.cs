// Stand-in for the back-office server that RealTime talks to: the endpoints under
// /webservices/rest/mobile/ that the app calls and the ping, optionally under a company's path
// (http://host:port/acme/...), with sessions in cookies and every answer computed from seed.json and what the
// app posted; each API request is printed as a line (method, path, body). Start:
// dotnet run --project stubs/Server -- --urls http://127.0.0.1:5080 [--time 14:30]
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.Json;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;

namespace RealTime.Server
{
    public static class Program
    {
        const string ApiRoot = "webservices/rest/mobile/";

        static readonly JsonSerializerOptions Json = new(JsonSerializerDefaults.Web);

        // --time HH:mm fixes the server's time of day (its date stays today's), so that a run sees the same hours begun
        static TimeSpan? _time;

        public static void Main(string[] args)
        {
            var builder = WebApplication.CreateBuilder(args);
            builder.Logging.SetMinimumLevel(LogLevel.Warning);
            builder.Services.AddRequestDecompression();
            var app = builder.Build();
            app.UseRequestDecompression();

            _time = builder.Configuration["time"] is string time ? TimeSpan.Parse(time, CultureInfo.InvariantCulture) : null;
            var seedFile = builder.Configuration["seed"] ?? Path.Combine(AppContext.BaseDirectory, "seed.json");
            var store = new Store(JsonSerializer.Deserialize<Seed>(File.ReadAllText(seedFile), Json));
            app.Map("/{**path}", context => Handle(store, context));
            app.Run();
        }

        static async Task Handle(Store store, HttpContext context)
        {
            var path = context.Request.Path.Value.Trim('/');
            var api = path.IndexOf(ApiRoot, StringComparison.Ordinal);
            var company = (api < 0 ? path : path.Substring(0, api)).Split('/')[0];
            if (store.Seed.Companies.All(c => c.Name != company))
            {
                context.Response.StatusCode = 404;
                return;
            }

            if (api < 0)
            {
                await Page(store, context, company, path.Substring(company.Length).Trim('/'));
                return;
            }

            var endpoint = context.Request.Method + " " + path.Substring(api + ApiRoot.Length);
            var body = await new StreamReader(context.Request.Body, Encoding.UTF8).ReadToEndAsync();
            Console.WriteLine(body.Length == 0 ? endpoint : endpoint + " " + body);
            var session = Session(store, context);
            var open = endpoint is "POST login/login1" or "POST login/saml-sso-configuration" or "POST login/login1samlsso";
            if (!open && session == null)
            {
                context.Response.StatusCode = 401;
                return;
            }

            var result = Answer(store, context, company, endpoint, body, session);
            if (result is string text)
                await context.Response.WriteAsync(text);
            else if (result == null)
                context.Response.StatusCode = 404;
            else
                await context.Response.WriteAsJsonAsync(result, Json);
        }

        static object Answer(Store store, HttpContext context, string company, string endpoint, string body, Session session)
        {
            var now = _time is TimeSpan timeOfDay ? DateTime.Today + timeOfDay : DateTime.Now;
            var query = context.Request.Query;
            Match match;
            switch (endpoint)
            {
                case "POST login/login1":
                    var credentials = JsonSerializer.Deserialize<JsonElement>(body, Json);
                    var user = store.Seed.Users.FirstOrDefault(u => u.Company == company && string.Equals(u.Username, Text(credentials, "username"), StringComparison.OrdinalIgnoreCase));
                    return user == null || user.Password != Text(credentials, "password") || user.Password.Length == 0
                        ? Failure("incorrect_username_or_password_message")
                        : LogIn(store, context, company, user);
                case "POST login/login1samlsso":
                    var saml = Text(JsonSerializer.Deserialize<JsonElement>(body, Json), "samlResponse");
                    // Here the SAMLResponse is just the base64 of a username, with no signature.
                    // Under the SAML standard it is a base64-encoded XML response whose assertion
                    // names the user, so no signature or assertion is checked here.
                    var ssoUser = store.Seed.Users.FirstOrDefault(u => u.Company == company && saml != null && u.Username == Encoding.UTF8.GetString(Convert.FromBase64String(saml)));
                    if (ssoUser == null)
                        return Failure("remote_authentication_setup_error");
                    var ssoResult = LogIn(store, context, company, ssoUser);
                    ssoResult["username"] = ssoUser.Username;
                    return ssoResult;
                case "POST login/saml-sso-configuration":
                    var sso = store.Company(company);
                    var idp = $"{context.Request.Scheme}://{context.Request.Host}/{company}/sso/idp";
                    return new { success = true, ssoEnabled = sso.Sso, spInitiationUrl = sso.Sso ? idp : null, idpInitiationUrl = sso.Sso ? idp : null, spInitiationEnabled = sso.Sso, idpInitiationEnabled = sso.IdpInitiationEnabled };
                case "POST login/login2":
                    var locationId = long.Parse(body.Trim(), CultureInfo.InvariantCulture);
                    if (!session.User.Locations.Contains(locationId))
                        return Failure("no_active_locations_message");
                    session.LocationId = locationId;
                    return LoginResult(store, session, company);
                case "POST v2/login/register/device":
                    store.Devices.AddOrUpdate(session.User.UserId, _ => new List<Dictionary<string, object>> { Object(body) }, (_, list) => { list.Add(Object(body)); return list; });
                    return new { success = true };
                case "POST v2/login/logout":
                case "POST login/logout":
                    store.Sessions.TryRemove(session.Id, out _);
                    return "true";
                case var navigate when navigate.StartsWith("POST v2/login/navigate", StringComparison.Ordinal):
                    var target = query["app"].ToString();
                    if (!session.User.Subscriptions.GetValueOrDefault(target))
                        return Failure("not_subscribe_to_application");
                    var other = NewSession(store, session.User, long.Parse(query["locationId"], CultureInfo.InvariantCulture));
                    other.App = target;
                    return LoginResult(store, other, company);
                case "GET login/locations":
                    return Data(session.User.Locations.Select(id => new { locationId = id, locationName = store.Location(id).Name }));
                case "GET v2/login/available/features":
                    return new { success = true, contentMap = new { impact = store.Seed.Features } };
                case var detailed when (match = Regex.Match(detailed, @"^GET labor/(todays/)?operation/metrics/location/(\d+)/period/(\d+)$")).Success:
                    var place = store.Location(long.Parse(match.Groups[2].Value, CultureInfo.InvariantCulture));
                    if (place == null || !session.User.Locations.Contains(place.Id))
                        return Failure("error_location_detailed_statistics");
                    var day = match.Groups[1].Success ? now.Date : Date(query["date"]);
                    return new
                    {
                        success = true,
                        contentMap = new
                        {
                            data = Statistics.Slices(store, place, day, now, int.Parse(match.Groups[3].Value, CultureInfo.InvariantCulture)),
                            currentDateTime = now.ToString("s", CultureInfo.InvariantCulture),
                            locationName = place.Name,
                            currencySymbol = place.Currency,
                            currencyRatio = place.CurrencyRatio,
                            corpCurrencySymbol = store.Company(company).CorpCurrencySymbol,
                            actualNetSales = Statistics.NetSales(store, place, day, now)
                        }
                    };
                case var daily when (match = Regex.Match(daily, @"^GET labor/operation/metrics/node/(-?\d+)/date(/filtered)?$")).Success:
                    if (match.Groups[2].Success && string.IsNullOrEmpty(query["metricType"]))
                        return Failure("error_node_daily_statistics");
                    var nodeLocations = store.LocationsUnder(long.Parse(match.Groups[1].Value, CultureInfo.InvariantCulture)).Where(session.User.Locations.Contains).ToList();
                    return new
                    {
                        success = true,
                        contentMap = new
                        {
                            data = nodeLocations.Select(id => Statistics.Day(store, store.Location(id), Date(query["date"]), now)),
                            currencySymbol = nodeLocations.Select(id => store.Location(id).Currency).FirstOrDefault() ?? store.Company(company).CorpCurrencySymbol,
                            corpCurrencySymbol = store.Company(company).CorpCurrencySymbol,
                            currencyRatio = nodeLocations.Select(id => store.Location(id).CurrencyRatio).FirstOrDefault(1)
                        }
                    };
                case "GET labor/operation/metrics/usermetrics":
                    return Data(store.UserMetrics.GetValueOrDefault(session.User.UserId) ?? new List<Dictionary<string, object>>());
                case "POST labor/operation/metrics/usermetrics":
                    store.UserMetrics[session.User.UserId] = JsonSerializer.Deserialize<List<JsonElement>>(body, Json).Select(e => Object(e.GetRawText())).ToList();
                    return new { success = true };
                case "GET labor/operation/metrics/hierarchies":
                    return Data(store.Seed.Hierarchies.Where(h => h.Placements.Keys.Any(session.User.Locations.Contains)).Select(h => new { key = h.Key, value = h.Name }));
                case var nodes when (match = Regex.Match(nodes, @"^GET labor/operation/metrics/hierarchy/(\d+)$")).Success:
                    var hierarchy = store.Seed.Hierarchies.FirstOrDefault(h => h.Key == int.Parse(match.Groups[1].Value, CultureInfo.InvariantCulture));
                    if (hierarchy == null)
                        return Failure("error_location_nodes");
                    return Data(hierarchy.Groups.Select(g => new { parentId = g.ParentId, locationName = g.Name, locationId = g.Id, logicalName = g.Name })
                        .Concat(hierarchy.Placements.Where(p => session.User.Locations.Contains(p.Key))
                            .Select(p => new { parentId = (long?)p.Value, locationName = store.Location(p.Key).Name, locationId = p.Key, logicalName = (string)null })));
                case "GET todaytasks/events":
                    return Data(store.NotificationsOf(session.User));
                case "POST todaytasks/events":
                    foreach (var change in JsonSerializer.Deserialize<List<JsonElement>>(body, Json))
                    {
                        var notification = store.NotificationsOf(session.User).Where(g => g.EventType == Text(change, "eventType"))
                            .SelectMany(g => g.Events).FirstOrDefault(e => e.EventId == change.GetProperty(Key(change, "eventId")).GetInt64());
                        if (notification != null)
                            notification.Checked = change.GetProperty(Key(change, "checked")).GetBoolean();
                    }

                    return new { success = true };
                case "POST todaytasks/enable/push":
                    store.PushEnabled[session.User.UserId] = bool.Parse(body.Trim());
                    return new { success = true };
                case "GET alerts/todays/tasks":
                    return new
                    {
                        success = true,
                        contentMap = new
                        {
                            data = Tasks(store, new[] { session.LocationId }, null).Select(t => TaskApiModel(store, t, now)),
                            locationLaborData = store.Location(session.LocationId).OpenTimes.ToDictionary(day => "openTimeSetup" + day.Key, day => day.Value)
                        }
                    };
                case "POST todaytasks/locations":
                    var excluded = Excluded(body);
                    var summary = session.User.Locations.Select(id => new
                    {
                        locationId = id,
                        locationName = store.Location(id).Name,
                        overdueCount = Tasks(store, new[] { id }, excluded).Count(t => now.Date + t.DueTime < now),
                        todoCount = Tasks(store, new[] { id }, excluded).Count(t => now.Date + t.DueTime >= now)
                    }).ToList();
                    return new { success = true, contentMap = new { overdueCount = summary.Sum(s => s.overdueCount), todoCount = summary.Sum(s => s.todoCount), locations = summary } };
                case var tasksOf when (match = Regex.Match(tasksOf, @"^POST todaytasks/locations/(\d+)$")).Success:
                    var taskLocation = store.Location(long.Parse(match.Groups[1].Value, CultureInfo.InvariantCulture));
                    if (taskLocation == null || !session.User.Locations.Contains(taskLocation.Id))
                        return Failure("no_active_locations_message");
                    var tasks = Tasks(store, new[] { taskLocation.Id }, Excluded(body)).OrderBy(t => t.DueTime).ToList();
                    if (body.Contains("\"DESC\"", StringComparison.OrdinalIgnoreCase))
                        tasks.Reverse();
                    return new
                    {
                        success = true,
                        contentMap = new
                        {
                            overdueTasks = tasks.Where(t => now.Date + t.DueTime < now).Select(t => TaskModel(store, t, now)),
                            todoTasks = tasks.Where(t => now.Date + t.DueTime >= now).Select(t => TaskModel(store, t, now)),
                            locationName = taskLocation.Name,
                            franchiseId = taskLocation.FranchiseId
                        }
                    };
                case "GET todaytasks/types":
                    return Data(store.Seed.TaskTypes);
                case "GET labor/operation/metrics/vo/check/status":
                    var order = store.Seed.Tasks.FirstOrDefault(t => t.VendorOrderId?.ToString(CultureInfo.InvariantCulture) == query["vendorOrderId"]);
                    return order?.VendorOrderState == "open" ? new { success = true }
                        : Failure("Reconciler.error.order" + (order == null ? "NotFound" : char.ToUpperInvariant(order.VendorOrderState[0]) + order.VendorOrderState.Substring(1)));
                case "POST purchasing/vendororder/reconciler/create/check":
                    var check = JsonSerializer.Deserialize<JsonElement>(body, Json);
                    var orderTask = store.Seed.Tasks.FirstOrDefault(t => t.TaskId == check.GetProperty("d_taskid").GetInt64());
                    var error = orderTask == null ? "TASK_NOT_FOUND" : orderTask.CreateCheckError;
                    return error == null ? new { success = true } : new { success = false, contentMap = new { messageList = new[] { new { key = error } } } };
                default:
                    return null;
            }
        }

        // The single sign-on identity provider of a company: it signs in the company's first user at once.
        static Task Page(Store store, HttpContext context, string company, string page)
        {
            if (page.Length == 0)
            {
                Console.WriteLine(context.Request.Method + " ping");
                return Task.CompletedTask;
            }

            var user = store.Seed.Users.FirstOrDefault(u => u.Company == company && u.Password.Length == 0);
            if (page != "sso/idp" || user == null)
            {
                context.Response.StatusCode = 404;
                return Task.CompletedTask;
            }

            context.Response.ContentType = "text/html";
            return context.Response.WriteAsync($"<html><body><form method=\"post\" action=\"/{company}/sso/saml/post\">"
                + $"<input type=\"hidden\" name=\"SAMLResponse\" value=\"{Convert.ToBase64String(Encoding.UTF8.GetBytes(user.Username))}\"/></form></body></html>");
        }

        static Dictionary<string, object> LogIn(Store store, HttpContext context, string company, User user)
        {
            if (user.Locations.Count == 0)
                return Failure("no_active_locations_message");
            var session = NewSession(store, user, user.LocationId);
            context.Response.Cookies.Append("JSESSIONID", session.Id);
            context.Response.Cookies.Append("session_idUTF", session.Id);
            return LoginResult(store, session, company);
        }

        static Session NewSession(Store store, User user, long locationId)
        {
            var session = new Session { Id = Guid.NewGuid().ToString("N"), User = user, LocationId = locationId };
            store.Sessions[session.Id] = session;
            return session;
        }

        static Session Session(Store store, HttpContext context)
        {
            var id = context.Request.Cookies["JSESSIONID"] ?? context.Request.Cookies["hazelcast.sessionId"] ?? context.Request.Cookies["session_idUTF"];
            return id != null && store.Sessions.TryGetValue(id, out var session) ? session : null;
        }

        static Dictionary<string, object> LoginResult(Store store, Session session, string company)
        {
            var user = session.User;
            var location = store.Location(session.LocationId);
            var settings = store.Company(company);
            return new Dictionary<string, object>
            {
                ["success"] = true,
                ["loginLocations"] = user.Locations.Select(id => new { locationId = id, locationName = store.Location(id).Name }).ToList(),
                ["siteInfo"] = new { editableLanguageCode = settings.LanguageCode, siteName = store.Seed.SiteName, activeLanguages = new[] { settings.LanguageCode }, companyName = company, cesVersion = store.Seed.Version },
                ["sessionState"] = new
                {
                    groupingSeparator = settings.GroupingSeparator,
                    currencySymbol = location?.Currency ?? settings.CorpCurrencySymbol,
                    decimalPoint = settings.DecimalPoint,
                    customerId = settings.CustomerId,
                    locationFullAddress = location?.Name,
                    locationName = location?.Name,
                    locationId = session.LocationId,
                    corporate = false,
                    sessionString = session.Id,
                    sessionIdUtf = session.Id,
                    dateFormat = settings.DateFormat,
                    locationCityName = string.Empty,
                    locationAddress1 = string.Empty,
                    locationAddress2 = string.Empty,
                    locationCode = location?.Code,
                    businessDayBeginTime = settings.BusinessDayBeginTime,
                    franchiseId = location?.FranchiseId ?? 0,
                    sessionUser = new
                    {
                        creatorLocationId = user.Locations[0],
                        username = user.Username,
                        userId = user.UserId,
                        userFirstName = user.FirstName,
                        userLastName = user.LastName,
                        userFullName = user.FirstName + " " + user.LastName,
                        userLanguage = user.Language,
                        userGroupId = user.UserGroupId,
                        hasMultipleLocations = user.Locations.Count > 1,
                        permissionList = user.Permissions
                    }
                },
                ["applicationShortVersion"] = store.Seed.Version,
                ["privacyNotice"] = settings.PrivacyNotice,
                ["conditionsOfUse"] = settings.ConditionsOfUse,
                ["subscriptions"] = user.Subscriptions,
                ["companyType"] = settings.CompanyType,
                ["isOCREnabled"] = settings.OcrEnabled
            };
        }

        static IEnumerable<SeedTask> Tasks(Store store, IEnumerable<long> locations, ISet<long> excludedTypes) =>
            store.Seed.Tasks.Where(t => locations.Contains(t.LocationId) && (excludedTypes == null || !excludedTypes.Contains(t.TaskTypeId)));

        static object TaskApiModel(Store store, SeedTask task, DateTime now) => new
        {
            taskId = task.TaskId,
            taskTypeName = TypeName(store, task),
            description = task.Description,
            dueDate = (now.Date + task.DueTime).ToString("s", CultureInfo.InvariantCulture),
            displayDueTime = task.DisplayDueTime,
            locationId = task.LocationId,
            locationName = store.Location(task.LocationId).Name,
            taskType = task.TaskType,
            date1 = (now.Date + task.StartTime).ToString("s", CultureInfo.InvariantCulture),
            overdue = now.Date + task.DueTime < now,
            isOverdue = now.Date + task.DueTime < now
        };

        static object TaskModel(Store store, SeedTask task, DateTime now) => new
        {
            taskName = TypeName(store, task),
            taskDescription = task.Description,
            dueDate = (now.Date + task.DueTime).ToString("s", CultureInfo.InvariantCulture),
            displayDueTime = task.DisplayDueTime,
            franchiseId = store.Location(task.LocationId).FranchiseId,
            extraTaskDetailId = task.VendorOrderId,
            extraTaskDetailDate = task.VendorOrderId == null ? null : now.Date.AddDays(task.VendorOrderInDays).ToString("s", CultureInfo.InvariantCulture),
            vendorId = task.VendorId,
            taskId = task.TaskId
        };

        static string TypeName(Store store, SeedTask task) => store.Seed.TaskTypes.First(t => t.TaskTypeId == task.TaskTypeId).TypeDescription;

        static ISet<long> Excluded(string body)
        {
            var excluded = new HashSet<long>();
            if (string.IsNullOrWhiteSpace(body))
                return excluded;
            var filter = JsonSerializer.Deserialize<JsonElement>(body, Json);
            if (filter.TryGetProperty("excludeTaskTypes", out var outer) && outer.TryGetProperty("excludeTaskTypes", out var inner) && inner.TryGetProperty("value", out var values))
                foreach (var value in values.EnumerateArray())
                    excluded.Add(value.GetInt64());
            return excluded;
        }

        static DateTime Date(string text) =>
            DateTime.TryParseExact(text, "MM/dd/yyyy HH:mm:ss", CultureInfo.InvariantCulture, DateTimeStyles.None, out var date) ? date.Date : DateTime.Today;

        static object Data(object data) => new { success = true, contentMap = new { data } };

        static Dictionary<string, object> Failure(string message) => new() { ["success"] = false, ["message"] = message };

        static Dictionary<string, object> Object(string json) => JsonSerializer.Deserialize<Dictionary<string, object>>(json, Json);

        static string Key(JsonElement element, string name) => element.EnumerateObject().FirstOrDefault(p => string.Equals(p.Name, name, StringComparison.OrdinalIgnoreCase)).Name ?? name;

        static string Text(JsonElement element, string name) =>
            element.ValueKind == JsonValueKind.Object && element.TryGetProperty(Key(element, name), out var value) && value.ValueKind == JsonValueKind.String ? value.GetString() : null;
    }
}
