/*
 * Drives the running API over HTTP to check sign-in, token renewal, impersonation, policy
 * agreement, front-end config, file upload and view tracking. Each test takes clients and seeded
 * users from the shared ApiFactory fixture. Token requests go through Token, and Read decodes the
 * returned access_token so its claims can be checked. The tracker test reads the database through
 * a fresh service scope to check the counters that the anonymous PUT requests left behind.
 */
using System;
using System.IdentityModel.Tokens.Jwt;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Http.Json;
using System.Text.Json;
using System.Threading.Tasks;
using Microsoft.Extensions.DependencyInjection;
using Portals.ObroLin.Core.Analytics;
using Portals.ObroLin.Core.Companies.Entities;
using Portals.ObroLin.Infrastructure.EntityFramework;
using Xunit;

namespace Portals.ObroLin.API.Tests
{
    /// <summary>
    /// xUnit runs classes in the same named collection one after another and gives them one fixture
    /// instance, so users made here live in one host.
    /// </summary>
    [Collection("api")]
    public class StartAndSignInTests
    {
        private readonly ApiFactory _factory;

        public StartAndSignInTests(ApiFactory factory) => _factory = factory;

        /// <summary>
        /// Asserts 200 before parsing, so a refused grant fails at the call instead of later, when
        /// a missing property is read.
        /// </summary>
        private static async Task<JsonElement> Token(HttpClient client, object body)
        {
            var response = await client.PostAsJsonAsync("api/Token", body);
            Assert.Equal(HttpStatusCode.OK, response.StatusCode);
            return await response.Content.ReadFromJsonAsync<JsonElement>();
        }

        /// <summary>
        /// ReadJwtToken only parses the compact token without checking its signature, which is
        /// enough for reading claims.
        /// </summary>
        private static JwtSecurityToken Read(JsonElement token) => new JwtSecurityTokenHandler().ReadJwtToken(token.GetProperty("access_token").GetString());

        [Fact]
        public async Task SignInAndItsRefusals()
        {
            var client = _factory.CreateClient();
            // In these tests grantType 1 carries email and password, and rememberMe true comes
            // back as extend true.
            var token = await Token(client, new {grantType = 1, email = ApiFactory.AdminEmail, password = ApiFactory.AdminPassword, rememberMe = true});
            Assert.True(token.GetProperty("extend").GetBoolean());
            Assert.False(token.GetProperty("is_impersonate").GetBoolean());
            Assert.Contains(Read(token).Claims, c => c.Value == "admin");

            async Task<HttpResponseMessage> Post(string email, string password) => await client.PostAsJsonAsync("api/Token", new {grantType = 1, email, password});
            Assert.Equal(HttpStatusCode.Unauthorized, (await Post(ApiFactory.AdminEmail, "wrong")).StatusCode);
            // A disabled account gets 401 even with the right password, while the unconfirmed one
            // below gets 400 with an emailNotConfirmed flag in the body.
            Assert.Equal(HttpStatusCode.Unauthorized, (await Post((await _factory.CreateUserAsync(u => u.IsEnabled = false)).Email, ApiFactory.Password)).StatusCode);
            var unconfirmed = await Post((await _factory.CreateUserAsync(u => u.EmailConfirmed = false)).Email, ApiFactory.Password);
            Assert.Equal(HttpStatusCode.BadRequest, unconfirmed.StatusCode);
            Assert.True((await unconfirmed.Content.ReadFromJsonAsync<JsonElement>()).GetProperty("emailNotConfirmed").GetBoolean());
            var empty = await Post("", "x");
            Assert.Equal(HttpStatusCode.BadRequest, empty.StatusCode);
            Assert.Contains("Email", await empty.Content.ReadAsStringAsync());
        }

        [Fact]
        public async Task RenewImpersonateAndExit()
        {
            var admin = await _factory.SignInAsync();
            // grantType 2 sends only the bearer header and returns a fresh token for the same
            // user. The email claim is matched by suffix because its type is a long claim URI
            // ending in emailaddress.
            Assert.Equal(ApiFactory.AdminEmail, Read(await Token(admin, new {grantType = 2})).Claims.First(c => c.Type.EndsWith("emailaddress")).Value);

            var user = await _factory.CreateUserAsync();
            // grantType 3 with the target's id returns a token whose user_id claim is that user
            // and whose is_impersonate flag is set.
            var impersonated = await Token(admin, new {grantType = 3, impersonatedUserId = user.Id, imperosnatingEmail = user.Email});
            Assert.True(impersonated.GetProperty("is_impersonate").GetBoolean());
            Assert.Equal(user.Id.ToString(), Read(impersonated).Claims.First(c => c.Type == "user_id").Value);
            Assert.Equal(HttpStatusCode.NotFound, (await admin.PostAsJsonAsync("api/Token", new {grantType = 3, impersonatedUserId = Guid.NewGuid()})).StatusCode);
            // A signed-in non-admin asking to impersonate gets 401, while an admin naming an
            // unknown id gets 404.
            Assert.Equal(HttpStatusCode.Unauthorized, (await (await _factory.SignInNewUserAsync()).PostAsJsonAsync("api/Token", new {grantType = 3, impersonatedUserId = user.Id})).StatusCode);

            // Swapping the admin client's bearer for the impersonated token makes grantType 4 act
            // on the impersonated session, and the result is the admin's own identity again.
            admin.DefaultRequestHeaders.Authorization = new("Bearer", impersonated.GetProperty("access_token").GetString());
            var back = await Token(admin, new {grantType = 4});
            Assert.False(back.GetProperty("is_impersonate").GetBoolean());
            Assert.Equal(ApiFactory.AdminEmail, Read(back).Claims.First(c => c.Type.EndsWith("emailaddress")).Value);
        }

        [Fact]
        public async Task PolicyAgreementAndCompanyRoles()
        {
            // The tuple assignment sets the company, investor and company-admin values in one
            // lambda. The EngineeringPartner company type shows up as the engineering-partner
            // claim.
            var user = await _factory.CreateUserAsync(u => (u.Company, u.IsInvestor, u.IsCompanyAdmin) = (new Company {Name = "C", CompanyType = CompanyType.EngineeringPartner}, true, true));
            var client = await _factory.SignInAsync(user.Email, ApiFactory.Password);
            var roles = Read(await Token(client, new {grantType = 2})).Claims.Select(c => c.Value).ToList();
            Assert.Contains("engineering-partner", roles);
            Assert.Contains("investor", roles);
            Assert.Contains("company-admin", roles);
            // Before agreement one claim value is False. After the policy-agreement post, a
            // renewed token shows has_policy as True, so renewal reflects the stored agreement.
            Assert.Contains("False", roles);

            Assert.Equal(HttpStatusCode.OK, (await client.PostAsync("api/Token/policy-agreement", null)).StatusCode);
            Assert.Equal("True", Read(await Token(client, new {grantType = 2})).Claims.First(c => c.Type == "has_policy").Value);
        }

        [Fact]
        public async Task FrontEndConfigAndFiles()
        {
            var client = await _factory.SignInAsync();
            Assert.True((await client.GetFromJsonAsync<JsonElement>("api/front-end-config")).GetProperty("enableProjectCalculation").GetBoolean());

            // The upload must be in a form field named file. A form without that field gets the
            // plain-text reply checked on the last line.
            var form = new MultipartFormDataContent {{new StringContent("detail drawing"), "file", "drawing.txt"}};
            var uploaded = await (await client.PostAsync("api/files", form)).Content.ReadFromJsonAsync<JsonElement>();
            Assert.Equal(".txt", uploaded.GetProperty("fileType").GetString());
            // filePath comes back relative to the site root, so a slash is put in front. The file
            // is served with its uploaded text as an attachment.
            var served = (await client.GetAsync("/" + uploaded.GetProperty("filePath").GetString())).Content;
            Assert.Equal("detail drawing", await served.ReadAsStringAsync());
            Assert.Equal("attachment", served.Headers.ContentDisposition.DispositionType);
            await _factory.AssertRefusedAsync("POST api/files");
            Assert.Equal("file not selected", await (await client.PostAsync("api/files", new MultipartFormDataContent {{new StringContent("x"), "note"}})).Content.ReadAsStringAsync());
        }

        [Fact]
        public async Task TrackerCountsDailyViews()
        {
            var client = _factory.CreateClient();
            // One random id is used for all four entity kinds, and the tracker answers 200
            // although no such entities were created.
            var id = Guid.NewGuid();
            // Each route appears twice, so each view row must reach a count of 2 instead of
            // gaining a second row. Single below would throw on two rows.
            foreach (var route in new[] {"project", "product-quote", "engineering-proposal", "project", "product-quote", "engineering-proposal"})
            {
                Assert.Equal(HttpStatusCode.OK, (await client.PutAsync($"api/tracker/{route}/{id}", null)).StatusCode);
            }

            // Type 1 is sent twice and type 0 once. The asserts show 1 recorded as Download with
            // count 2 and 0 as View with count 1, each kept in its own row.
            foreach (var type in new[] {1, 1, 0})
            {
                await client.PutAsJsonAsync($"api/tracker/detail-item/{id}", new {operationType = type});
            }

            // A new scope gives a new DbContext that reads what the requests committed.
            using var scope = _factory.Services.CreateScope();
            var context = scope.ServiceProvider.GetRequiredService<ObroLinDbContext>();
            Assert.Equal(2, context.ProjectViews.Single(v => v.ProjectId == id).Count);
            Assert.Equal(2, context.ProductQuoteViews.Single(v => v.ProductQuoteId == id).Count);
            Assert.Equal(2, context.EngineeringProposalViews.Single(v => v.EngineeringProposalId == id).Count);
            Assert.Equal(2, context.DetailItemViews.Single(v => v.DetailItemId == id && v.OperationType == EntityOperationType.Download).Count);
            Assert.Equal(1, context.DetailItemViews.Single(v => v.DetailItemId == id && v.OperationType == EntityOperationType.View).Count);
        }
    }
}
