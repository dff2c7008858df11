/*
 * Runs the real Program in memory against a fresh SQLite file per factory, which is deleted on
 * dispose. Helpers sign in through the token endpoint and attach the bearer token, create users
 * directly with UserManager, check that anonymous calls are refused and read sent emails from
 * disk. ApiCollection shares one instance across the api collection.
 */
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Net.Http.Json;
using System.Text.Json;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Identity;
using Microsoft.AspNetCore.Mvc.Testing;
using Microsoft.Extensions.DependencyInjection;
using Portals.ObroLin.Core.Authentication.Entities;
using Xunit;

namespace Portals.ObroLin.API.Tests
{
    public class ApiFactory : WebApplicationFactory<Program>
    {
        /// <summary>
        /// Must match Admin:Email and Admin:Password in the settings that the app seeds its admin
        /// from.
        /// </summary>
        public const string AdminEmail = "admin@obrolin.local";
        public const string AdminPassword = "Admin123!";
        public const string Password = "Passw0rd!";
        private readonly string _database = Path.Combine(Path.GetTempPath(), $"obrolin-{Guid.NewGuid():N}.db");

        protected override void ConfigureWebHost(IWebHostBuilder builder)
        {
            builder.UseContentRoot(Directory.GetCurrentDirectory());
            // Overrides the connection string before the context is first resolved, giving each
            // factory its own database file.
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

        public async Task<User> CreateUserAsync(Action<User> setup = null)
        {
            // A Guid in the address keeps each user unique. Setup runs after the defaults, so it
            // can override them, and the assert fails the test when Identity rejects the user or
            // the password.
            var user = new User {Email = $"{Guid.NewGuid():N}@test.local", FirstName = "F", LastName = "L", EmailConfirmed = true};
            user.UserName = user.Email;
            setup?.Invoke(user);
            using var scope = Services.CreateScope();
            Assert.True((await scope.ServiceProvider.GetRequiredService<UserManager<User>>().CreateAsync(user, Password)).Succeeded);
            return user;
        }

        public async Task<HttpClient> SignInNewUserAsync() => await SignInAsync((await CreateUserAsync()).Email, Password);

        public async Task AssertRefusedAsync(params string[] calls)
        {
            foreach (var call in calls.Select(c => c.Split(' ')))
            {
                // Each call is "METHOD path", for example "GET api/reports", sent by a new client
                // with no token.
                Assert.Equal(HttpStatusCode.Unauthorized, (await CreateClient().SendAsync(new HttpRequestMessage(new HttpMethod(call[0]), call[1]))).StatusCode);
            }
        }

        public static async Task<string> MailAsync(string to, string pattern)
        {
            // Polls up to 100 times, 100 ms apart, before failing with the recipient.
            // Quoted-printable soft breaks and =3D are undone first, and the pattern's first group
            // is returned URL-unescaped.
            for (var i = 0; i < 100; i++, await Task.Delay(100))
            {
                var match = Directory.Exists("emails") ? Directory.GetFiles("emails").Select(f => File.ReadAllText(f).Replace("=\r\n", "").Replace("=3D", "="))
                    .Where(text => text.Contains(to)).Select(text => Regex.Match(text, pattern)).FirstOrDefault(m => m.Success) : null;
                if (match != null) return Uri.UnescapeDataString(match.Groups[1].Value);
            }

            throw new TimeoutException(to);
        }

        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
            // Pooled connections keep the file open, so they are cleared before the delete.
            Microsoft.Data.Sqlite.SqliteConnection.ClearAllPools();
            File.Delete(_database);
        }
    }

    [CollectionDefinition("api")]
    public class ApiCollection : ICollectionFixture<ApiFactory>
    {
    }
}
