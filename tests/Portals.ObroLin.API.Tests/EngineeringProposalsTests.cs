/*
 * Exercises the engineering-proposal endpoints over HTTP: creation, listing, editing, status
 * changes and their history, the work-in-progress summary and saved WIP reports, and per-engineer
 * performance for one company. Every test builds its data through the Create helper. That helper
 * posts as an anonymous client and, when a status is asked for, moves the proposal there with a
 * signed-in admin. Tests in the "api" collection share the injected ApiFactory, and xUnit does not
 * run them in parallel with each other. Names made from new GUIDs keep each test's assertions
 * apart from rows other tests leave behind.
 */
using System;
using System.Linq;
using System.Net;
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
    public class EngineeringProposalsTests
    {
        private readonly ApiFactory _factory;

        public EngineeringProposalsTests(ApiFactory factory) => _factory = factory;

        /// <summary>
        /// Returns the new proposal's id, read from the POST body. Status 0 is the default and
        /// needs no extra call. Any other value costs a second, admin-authenticated PUT that must
        /// answer 200, so a refused transition fails the calling test here.
        /// </summary>
        private async Task<Guid> Create(string projectName, decimal value, Guid? assignedToId = null, int status = 0)
        {
            var id = await (await _factory.CreateClient().PostAsJsonAsync("api/engineering-proposals", new {firstName = "F", projectName, value, assignedToId})).Content.ReadFromJsonAsync<Guid>();
            if (status != 0)
            {
                var admin = await _factory.SignInAsync();
                Assert.Equal(HttpStatusCode.OK, (await admin.PutAsJsonAsync($"api/engineering-proposals/{id}/status", new {status})).StatusCode);
            }

            return id;
        }

        [Fact]
        public async Task WorkflowStatuses()
        {
            // The workflow endpoint is open to an unauthenticated client and must list exactly the
            // status codes 0 to 3, in that order.
            Assert.Equal(new[] {0, 1, 2, 3}, await _factory.CreateClient().GetFromJsonAsync<int[]>("api/workflow/statuses"));
        }

        [Fact]
        public async Task CreateListReadUpdateStatusAndHistory()
        {
            var id = await Create("Tower", 10);
            var admin = await _factory.SignInAsync();
            // The proposal was created through an anonymous client, yet the admin listing must
            // include it.
            Assert.Contains(await admin.GetFromJsonAsync<JsonElement[]>("api/engineering-proposals"), p => p.GetProperty("id").GetGuid() == id);
            Assert.Equal("Tower", (await admin.GetFromJsonAsync<JsonElement>($"api/engineering-proposals/{id}")).GetProperty("projectName").GetString());
            await admin.PutAsJsonAsync($"api/engineering-proposals/{id}", new {projectName = "Tower B", value = 20});
            Assert.Equal(20, (await admin.GetFromJsonAsync<JsonElement>($"api/engineering-proposals/{id}")).GetProperty("value").GetDecimal());
            await _factory.AssertRefusedAsync($"PUT api/engineering-proposals/{id}", "POST api/engineering-proposals/wip", "GET api/engineer-performance");

            var user = await _factory.SignInNewUserAsync();
            // A freshly registered non-admin user may not change the status. The admin's identical
            // request succeeds and echoes the new status in its body.
            Assert.Equal(HttpStatusCode.Forbidden, (await user.PutAsJsonAsync($"api/engineering-proposals/{id}/status", new {status = 2})).StatusCode);
            Assert.Equal(2, (await (await admin.PutAsJsonAsync($"api/engineering-proposals/{id}/status", new {status = 2})).Content.ReadFromJsonAsync<JsonElement>()).GetProperty("status").GetInt32());

            // History holds one snapshot per change, in order: the creation, the edit to "Tower B"
            // with value 20, and the move to status 2, which keeps the edited name.
            var history = await admin.GetFromJsonAsync<JsonElement[]>($"api/engineering-proposals/{id}/history");
            Assert.Equal(new[] {"Tower", "Tower B", "Tower B"}, history.Select(s => s.GetProperty("projectName").GetString()));
            Assert.Equal(new[] {0, 0, 2}, history.Select(s => s.GetProperty("status").GetInt32()));
        }

        [Fact]
        public async Task WorkInProgressAndItsReports()
        {
            // A GUID in the project name lets this proposal's WIP line be picked out from lines
            // that other proposals contribute.
            var project = $"WIP {Guid.NewGuid():N}";
            // The proposal is assigned to a newly created user and set to status 1 before the
            // summary is requested.
            await Create(project, 7.5m, (await _factory.CreateUserAsync()).Id, 1);
            var client = await _factory.SignInAsync();
            var wip = await (await client.PostAsJsonAsync("api/engineering-proposals/wip", new { })).Content.ReadFromJsonAsync<JsonElement>();
            var lines = wip.GetProperty("lines").EnumerateArray().ToList();
            Assert.Contains(lines, l => l.GetProperty("projectName").GetString() == project && l.GetProperty("engineer").GetString() == "F L");
            // The summary total must equal the sum of all its line values, not just this
            // proposal's 7.5.
            Assert.Equal(lines.Sum(l => l.GetProperty("value").GetDecimal()), wip.GetProperty("total").GetDecimal());

            // Saving a report under the project name must capture this proposal's line. The report
            // then appears in the report list with at least one line.
            var report = await (await client.PostAsJsonAsync("api/wip-report", new {name = project})).Content.ReadFromJsonAsync<JsonElement>();
            Assert.Contains(report.GetProperty("lines").EnumerateArray(), l => l.GetProperty("projectName").GetString() == project);
            var id = report.GetProperty("id").GetGuid();
            Assert.Contains(await client.GetFromJsonAsync<JsonElement[]>("api/wip-report"), r => r.GetProperty("id").GetGuid() == id && r.GetProperty("lines").GetArrayLength() > 0);
            // Deletion answers true when a report was removed and false on the repeat, when the id
            // is already gone.
            Assert.True(await (await client.DeleteAsync($"api/wip-report/{id}")).Content.ReadFromJsonAsync<bool>());
            Assert.False(await (await client.DeleteAsync($"api/wip-report/{id}")).Content.ReadFromJsonAsync<bool>());
        }

        [Fact]
        public async Task EngineerPerformanceOfACompany()
        {
            // The company is written straight through the DbContext in its own scope, which is
            // disposed before any HTTP call. The Id it has after SaveChangesAsync ties the users
            // and the performance query to it.
            var company = new Company {Name = "Engineers", CompanyType = CompanyType.EngineeringPartner};
            using (var scope = _factory.Services.CreateScope())
            {
                var context = scope.ServiceProvider.GetRequiredService<ObroLinDbContext>();
                context.Add(company);
                await context.SaveChangesAsync();
            }

            var first = await _factory.CreateUserAsync(u => u.CompanyId = company.Id);
            var second = await _factory.CreateUserAsync(u => u.CompanyId = company.Id);
            // First engineer: P1 (value 1, status 0) and P2 (value 2, status 2). Second engineer:
            // P3 (value 4, status 1).
            await Create("P1", 1, first.Id);
            await Create("P2", 2, first.Id, 2);
            await Create("P3", 4, second.Id, 1);

            var rows = await (await _factory.SignInAsync()).GetFromJsonAsync<JsonElement[]>($"api/engineer-performance?organizationId={company.Id}");
            var row = rows.Single(r => r.GetProperty("engineer").GetProperty("id").GetGuid() == first.Id);
            // Only this company's two users appear. The first one's row aggregates 2 proposals
            // worth 1 + 2 = 3, and 1 of its two proposals is counted under Completed.
            Assert.Equal(2, rows.Length);
            Assert.Equal(2, row.GetProperty("totalProposals").GetInt32());
            Assert.Equal(3, row.GetProperty("totalValue").GetDecimal());
            Assert.Equal(1, row.GetProperty("statuses").GetProperty("Completed").GetInt32());
        }
    }
}
