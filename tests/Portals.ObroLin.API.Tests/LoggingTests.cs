/*
 * Checks two audit paths. The first is the admin-only listing of today's log file. The second is
 * the automatic change history that records inserts, updates and deletes made through the
 * DbContext. The History helper appends raw query filters to api/auto-history; an empty string
 * means no filter.
 */
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Http.Json;
using System.Text.Json;
using System.Threading.Tasks;
using Microsoft.Extensions.DependencyInjection;
using Portals.ObroLin.Core.Companies.Entities;
using Portals.ObroLin.Infrastructure.EntityFramework;
using Xunit;

namespace Portals.ObroLin.API.Tests
{
    [Collection("api")]
    public class LoggingTests
    {
        private readonly ApiFactory _factory;

        public LoggingTests(ApiFactory factory) => _factory = factory;

        private static Task<JsonElement> History(HttpClient client, string filters) => client.GetFromJsonAsync<JsonElement>("api/auto-history?" + filters);

        [Fact]
        public async Task TodayLogsForAdminOnly()
        {
            var admin = await _factory.SignInAsync();
            // Signing in must already have written a token line into today's log.
            Assert.Contains(await admin.GetFromJsonAsync<string[]>("api/logs"), line => line.Contains("Created token for user"));

            var client = await _factory.SignInNewUserAsync();
            Assert.Equal(HttpStatusCode.Forbidden, (await client.GetAsync("api/logs")).StatusCode);
            // Updating a company id that does not exist answers with a body containing
            // "success":false.
            Assert.Contains("\"success\":false", await (await admin.PutAsJsonAsync($"api/companies/{Guid.NewGuid()}", new { })).Content.ReadAsStringAsync());
            // Today's file name comes from the local date. Once the file is deleted, the listing
            // must return an empty array.
            File.Delete($"logs/log-{DateTime.Now:yyyyMMdd}.txt");
            Assert.Empty(await admin.GetFromJsonAsync<string[]>("api/logs"));
        }

        [Fact]
        public async Task ChangesAreRecorded()
        {
            using var scope = _factory.Services.CreateScope();
            var context = scope.ServiceProvider.GetRequiredService<ObroLinDbContext>();
            var company = new Company {Name = "History"};
            context.Add(company);
            // Three separate saves must give one history row each. The middle save goes through
            // the overload taking a CancellationToken, and its update must be recorded like the
            // others.
            await context.SaveChangesAsync();
            company.Name = "History 2";
            await context.SaveChangesAsync(default);
            context.Remove(company);
            await context.SaveChangesAsync();

            var admin = await _factory.SignInAsync();
            // After a tracker view of the row, the ProjectViews table must still have no history
            // entries.
            await admin.PutAsync($"api/tracker/project/{company.Id}", null);
            var rows = (await History(admin, $"tableName=Companies&rowId={company.Id}")).EnumerateArray().ToList();
            // Rows come back in save order, and the text of the update row holds the new name.
            Assert.Equal(new[] {2, 3, 4}, rows.Select(row => row.GetProperty("kind").GetInt32()));
            Assert.Contains("History 2", rows[1].GetProperty("changed").GetString());
            Assert.Empty((await History(admin, "tableName=ProjectViews")).EnumerateArray());
            Assert.True((await History(admin, "")).GetArrayLength() >= 3);
            var user = await _factory.CreateUserAsync();
            // A new user's history row lists the email among the changed values but must leave out
            // the password hash.
            var changed = (await History(admin, $"tableName=AspNetUsers&rowId={user.Id}"))[0].GetProperty("changed").GetString();
            Assert.Contains(user.Email, changed);
            Assert.DoesNotContain("PasswordHash", changed);
        }
    }
}
