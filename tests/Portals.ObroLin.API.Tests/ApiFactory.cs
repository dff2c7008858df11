using System;
using System.IO;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Net.Http.Json;
using System.Text.Json;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Mvc.Testing;
using Xunit;

namespace Portals.ObroLin.API.Tests
{
    /// <summary>
    /// Hosts the program on a temporary SQLite file, in the test's own folder, shared by every test.
    /// </summary>
    public class ApiFactory : WebApplicationFactory<Program>
    {
        public const string AdminEmail = "admin@obrolin.local";
        public const string AdminPassword = "Admin123!";
        private readonly string _database = Path.Combine(Path.GetTempPath(), $"obrolin-{Guid.NewGuid():N}.db");

        protected override void ConfigureWebHost(IWebHostBuilder builder)
        {
            builder.UseContentRoot(Directory.GetCurrentDirectory());
            builder.UseSetting("ConnectionStrings:Default", $"Data Source={_database}");
        }

        public async Task<HttpClient> SignInAsync(string email = AdminEmail, string password = AdminPassword)
        {
            var client = CreateClient();
            var response = await client.PostAsJsonAsync("api/Token", new {grantType = 1, email, password});
            response.EnsureSuccessStatusCode();
            var token = (await response.Content.ReadFromJsonAsync<JsonElement>()).GetProperty("access_token").GetString();
            client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", token);
            return client;
        }

        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
            Microsoft.Data.Sqlite.SqliteConnection.ClearAllPools();
            File.Delete(_database);
        }
    }

    [CollectionDefinition("api")]
    public class ApiCollection : ICollectionFixture<ApiFactory>
    {
    }
}
