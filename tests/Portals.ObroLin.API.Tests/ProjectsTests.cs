/*
 * Tests project CRUD over HTTP, with a main assignee and a list of other assignees. Each test
 * starts from Create. It signs in as the seeded admin and posts a project assigned to the admin,
 * with two other assignees: the admin again by userId, and a new person given only by name and
 * email. AdminId reads the admin's id from the database by email, in a fresh scope on every call.
 */
using System;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Http.Json;
using System.Text.Json;
using System.Threading.Tasks;
using Microsoft.Extensions.DependencyInjection;
using Portals.ObroLin.Infrastructure.EntityFramework;
using Xunit;

namespace Portals.ObroLin.API.Tests
{
    [Collection("api")]
    public class ProjectsTests
    {
        private readonly ApiFactory _factory;

        public ProjectsTests(ApiFactory factory) => _factory = factory;

        private Guid AdminId()
        {
            using var scope = _factory.Services.CreateScope();
            return scope.ServiceProvider.GetRequiredService<ObroLinDbContext>().Users.Single(u => u.Email == ApiFactory.AdminEmail).Id;
        }

        private async Task<(HttpClient, Guid)> Create()
        {
            var client = await _factory.SignInAsync();
            var others = new object[] {new {userId = AdminId()}, new {firstName = "New", email = "new@test.local"}};
            // The response body is the new project's id.
            var response = await client.PostAsJsonAsync("api/projects", new {projectName = "P", value = 12.5m, userId = AdminId(), otherAssignees = others});
            return (client, await response.Content.ReadFromJsonAsync<Guid>());
        }

        private static JsonElement[] Others(JsonElement project) => project.GetProperty("otherAssignees").EnumerateArray().ToArray();

        [Fact]
        public async Task CreateWithAssignees()
        {
            var (client, id) = await Create();
            var project = await client.GetFromJsonAsync<JsonElement>($"api/projects/{id}");
            Assert.Equal(AdminId(), project.GetProperty("assignedTo").GetProperty("id").GetGuid());
            // The assignee given by userId shows up under the admin's first name, next to the
            // added person. Sorting makes the check independent of order.
            Assert.Equal(new[] {"Admin", "New"}, Others(project).Select(a => a.GetProperty("firstName").GetString()).Order());
        }

        [Fact]
        public async Task ListAndGet()
        {
            var (client, id) = await Create();
            var listed = (await client.GetFromJsonAsync<JsonElement[]>("api/projects")).Single(p => p.GetProperty("id").GetGuid() == id);
            Assert.Equal(12.5m, listed.GetProperty("value").GetDecimal());
            // The list entry carries the value and both other assignees.
            Assert.Equal(2, Others(listed).Length);
            Assert.Equal("P", (await client.GetFromJsonAsync<JsonElement>($"api/projects/{id}")).GetProperty("projectName").GetString());
        }

        [Fact]
        public async Task UpdateKeepsDropsAndAddsAssignees()
        {
            var (client, id) = await Create();
            // Picks the assignee created from a name and email; its id is sent back to keep that
            // record.
            var kept = Others(await client.GetFromJsonAsync<JsonElement>($"api/projects/{id}")).Single(a => a.GetProperty("firstName").GetString() == "New");
            // The update names the kept assignee by id with a new first name and adds one without
            // an id. The admin assignee is not sent and must be dropped.
            var others = new object[] {new {id = kept.GetProperty("id").GetGuid(), firstName = "Renamed"}, new {firstName = "Added"}};
            (await client.PutAsJsonAsync($"api/projects/{id}", new {projectName = "Q", value = 3m, otherAssignees = others})).EnsureSuccessStatusCode();

            var project = await client.GetFromJsonAsync<JsonElement>($"api/projects/{id}");
            Assert.Equal("Q", project.GetProperty("projectName").GetString());
            // userId is left out of the update, so the main assignee becomes null.
            Assert.Equal(JsonValueKind.Null, project.GetProperty("assignedTo").ValueKind);
            // Renaming keeps the same id instead of creating a new assignee.
            Assert.Equal(kept.GetProperty("id").GetGuid(), Others(project).Single(a => a.GetProperty("firstName").GetString() == "Renamed").GetProperty("id").GetGuid());
            Assert.Equal(new[] {"Added", "Renamed"}, Others(project).Select(a => a.GetProperty("firstName").GetString()).Order());
            // Updating an unknown project id answers 404.
            Assert.Equal(HttpStatusCode.NotFound, (await client.PutAsJsonAsync($"api/projects/{Guid.NewGuid()}", new {otherAssignees = others})).StatusCode);
        }

        [Fact]
        public async Task Delete()
        {
            var (client, id) = await Create();
            // Delete answers true, and the project then disappears from the list.
            Assert.True(await (await client.DeleteAsync($"api/projects/{id}")).Content.ReadFromJsonAsync<bool>());
            Assert.DoesNotContain(await client.GetFromJsonAsync<JsonElement[]>("api/projects"), p => p.GetProperty("id").GetGuid() == id);
        }
    }
}
