/*
 * Exercises user and company administration through the API: invitations, completing registration,
 * profile and admin updates, activation, email confirmation, password reset and company create,
 * update and delete. An admin client from the shared ApiFactory sends most requests. Invite
 * creates a user and pulls the registration token out of the captured mail, and Complete redeems
 * it from an anonymous client. Emails and company names are built from fresh GUIDs, so data left
 * by the other class in the shared host does not collide.
 */
using System;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Http.Json;
using System.Text.Json;
using System.Threading.Tasks;
using Microsoft.Extensions.DependencyInjection;
using Portals.ObroLin.Core.Authentication.Entities;
using Portals.ObroLin.Infrastructure.EntityFramework;
using Xunit;

namespace Portals.ObroLin.API.Tests
{
    [Collection("api")]
    public class UsersAndCompaniesTests
    {
        private const string Pw = "Passw0rd!";
        private readonly ApiFactory _factory;

        public UsersAndCompaniesTests(ApiFactory factory) => _factory = factory;

        /// <summary>
        /// A GUID without dashes makes each address unique across tests that share one database.
        /// </summary>
        private static string NewEmail() => $"{Guid.NewGuid():N}@test.local";

        private static async Task<JsonElement> Get(HttpClient client, string url) => await client.GetFromJsonAsync<JsonElement>(url);

        /// <summary>
        /// Posts the invitation, then looks the new user up by email through the mini search and
        /// takes the first hit, which is the invited user because the address is unique. MailAsync
        /// returns the registration token captured by the regex group after complete-registration/.
        /// </summary>
        private static async Task<(Guid Id, string Token)> Invite(HttpClient admin, string email, Guid? companyId = null)
        {
            var body = new {email, firstName = "Ann", lastName = "Lee", companyId, roles = new[] {"product-lead-manager"}};
            Assert.Equal(HttpStatusCode.OK, (await admin.PostAsJsonAsync("api/user", body)).StatusCode);
            return ((await Get(admin, $"api/user/mini?term={email}"))[0].GetProperty("id").GetGuid(), await ApiFactory.MailAsync(email, "complete-registration/(\\w+)"));
        }

        /// <summary>
        /// Redeems a token from a client with no bearer. confirm defaults to the same password, so
        /// passing anything else tests the mismatch check.
        /// </summary>
        private async Task<HttpStatusCode> Complete(string token, string confirm = Pw) => (await _factory.CreateClient()
            .PostAsJsonAsync("api/user/complete-registration", new {token, password = Pw, confirmPassword = confirm, title = "Eng"})).StatusCode;

        [Fact]
        public async Task InviteCompleteRegistrationAndList()
        {
            var admin = await _factory.SignInAsync();
            var email = NewEmail();
            var (id, token) = await Invite(admin, email);
            // Inviting an address that already has a user is rejected with 422.
            Assert.Equal(HttpStatusCode.UnprocessableEntity, (await admin.PostAsJsonAsync("api/user", new {email})).StatusCode);
            // The token alone, with no sign-in, is enough to read back the invitation's email.
            Assert.Equal(email, (await Get(_factory.CreateClient(), $"api/user/complete-registration/{token}")).GetProperty("email").GetString());
            Assert.Equal(HttpStatusCode.UnprocessableEntity, await Complete(token, "other"));
            Assert.Equal(HttpStatusCode.OK, await Complete(token));
            // Signing in with the chosen password is the check that registration set it.
            await _factory.SignInAsync(email, Pw);

            var user = Assert.Single(await admin.GetFromJsonAsync<JsonElement[]>($"api/user?term={email}"));
            Assert.Equal("Eng", user.GetProperty("title").GetString());
            Assert.True(user.GetProperty("emailConfirmed").GetBoolean());
            Assert.Equal("product-lead-manager", user.GetProperty("roles")[0].GetString());
            Assert.Equal(id, (await Get(admin, $"api/user/{id}")).GetProperty("id").GetGuid());
            Assert.Equal(HttpStatusCode.NotFound, (await admin.GetAsync($"api/user/{Guid.NewGuid()}")).StatusCode);

            // Invitations without a user (as a project calculation makes them): the user is made and each one linked.
            email = NewEmail();
            using var scope = _factory.Services.CreateScope();
            var context = scope.ServiceProvider.GetRequiredService<ObroLinDbContext>();
            // Two invitations share one token, here equal to the email. Redeeming it once must
            // make a single user and link both invitations to it, and the check after sign-in
            // reads each invitation's User through a join.
            context.UserInvitations.AddRange(Enumerable.Range(0, 2).Select(_ => new UserInvitation {Token = email, Email = email, FirstName = "A", LastName = "B"}));
            await context.SaveChangesAsync();
            Assert.Equal(HttpStatusCode.OK, await Complete(email));
            await _factory.SignInAsync(email, Pw);
            Assert.All(context.UserInvitations.Where(i => i.Token == email).Select(i => i.User.Email), e => Assert.Equal(email, e));
        }

        [Fact]
        public async Task ProfileAdminUpdateAndActivation()
        {
            var admin = await _factory.SignInAsync();
            var email = NewEmail();
            var (id, token) = await Invite(admin, email);
            await Complete(token);
            var user = await _factory.SignInAsync(email, Pw);
            // A wrong oldPassword blocks the change with 422 even though the new password itself
            // is valid.
            Assert.Equal(HttpStatusCode.UnprocessableEntity, (await user.PutAsJsonAsync($"api/user/{id}", new {password = Pw, oldPassword = "x"})).StatusCode);
            // With the right old password the same request changes both name and password, and the
            // next sign-in uses the new one.
            await user.PutAsJsonAsync($"api/user/{id}", new {firstName = "New", lastName = "Name", password = "N3wPass!", oldPassword = Pw});
            await _factory.SignInAsync(email, "N3wPass!");
            Assert.Equal("New", (await Get(admin, $"api/user/{id}")).GetProperty("firstName").GetString());

            await admin.PutAsJsonAsync($"api/user/{id}/admin-update", new {firstName = "Adm", lastName = "L", roles = new[] {"admin"}, isInvestor = true});
            // The raw JSON shows that admin-update replaces the role list, leaving only admin,
            // instead of adding to product-lead-manager.
            Assert.Equal("[\"admin\"]", (await Get(admin, $"api/user/{id}")).GetProperty("roles").GetRawText());
            // An unknown id on admin-update gives 422, not 404.
            Assert.Equal(HttpStatusCode.UnprocessableEntity, (await admin.PutAsJsonAsync($"api/user/{Guid.NewGuid()}/admin-update", new { })).StatusCode);
            await _factory.AssertRefusedAsync($"GET api/user/{id}", $"PUT api/user/{id}/admin-update", $"PUT api/user/{id}/deactivate", $"PUT api/user/{id}/activate");

            await admin.PutAsync($"api/user/{id}/deactivate", null);
            // After deactivation the correct password gets 401, and activate makes sign-in work
            // again.
            Assert.Equal(HttpStatusCode.Unauthorized, (await admin.PostAsJsonAsync("api/Token", new {grantType = 1, email, password = "N3wPass!"})).StatusCode);
            await admin.PutAsync($"api/user/{id}/activate", null);
            await _factory.SignInAsync(email, "N3wPass!");
        }

        [Fact]
        public async Task ConfirmEmailAndResetPassword()
        {
            var admin = await _factory.SignInAsync();
            var email = NewEmail();
            var (id, _) = await Invite(admin, email);
            // The admin marks the email confirmed directly, without the token from the invitation
            // mail.
            await admin.PutAsJsonAsync($"api/user/{id}/confirm-email", new { });
            Assert.True((await Get(admin, $"api/user/{id}")).GetProperty("emailConfirmed").GetBoolean());
            Assert.Equal(HttpStatusCode.UnprocessableEntity, (await admin.PutAsJsonAsync($"api/user/{Guid.NewGuid()}/confirm-email", new { })).StatusCode);

            await admin.PutAsJsonAsync("api/user/forgot-password", new {email});
            // The reset code is captured from the mailed link, up to the &email= that follows it.
            var code = await ApiFactory.MailAsync(email, "reset-password\\?code=([^&]+)&email=");
            async Task<HttpStatusCode> Reset(string email, string code) => (await admin.PutAsJsonAsync("api/user/reset-password", new {email, code, password = "Reset0pw!"})).StatusCode;
            // An unknown email gives 404 even with a real code, a known email with a wrong code
            // gives 422, and only the pair from the mail succeeds.
            Assert.Equal(HttpStatusCode.NotFound, await Reset(NewEmail(), code));
            Assert.Equal(HttpStatusCode.UnprocessableEntity, await Reset(email, "x"));
            Assert.Equal(HttpStatusCode.OK, await Reset(email, code));
            await _factory.SignInAsync(email, "Reset0pw!");
        }

        [Fact]
        public async Task Companies()
        {
            var admin = await _factory.SignInAsync();
            var name = Guid.NewGuid().ToString("N");
            // Find filters by company type and by the random name, so only this test's companies
            // match.
            async Task<JsonElement[]> Find(int type) => await admin.GetFromJsonAsync<JsonElement[]>($"api/companies?type={type}&term={name}");
            async Task<JsonElement> Delete(Guid id) => await (await admin.DeleteAsync($"api/companies/{id}")).Content.ReadFromJsonAsync<JsonElement>();

            await admin.PostAsJsonAsync("api/companies", new {name, companyType = 2});
            var id = Assert.Single(await Find(2)).GetProperty("id").GetGuid();
            Assert.Empty(await Find(1));
            // The update also changes the type from 2 to 1, so the renamed company cannot turn up
            // in the type-0 search below, which must return exactly the new company.
            await admin.PutAsJsonAsync($"api/companies/{id}", new {name = name + "x", companyType = 1});
            Assert.Equal(name + "x", (await Get(admin, $"api/companies/{id}")).GetProperty("name").GetString());

            await Invite(admin, NewEmail(), id);
            // A company with an invited user attached refuses deletion, and the failure is read
            // from the isFailure flag in the response body.
            Assert.True((await Delete(id)).GetProperty("isFailure").GetBoolean());
            await admin.PostAsJsonAsync("api/companies", new {name, companyType = 0});
            id = Assert.Single(await Find(0)).GetProperty("id").GetGuid();
            // The second company has no users, so deleting it succeeds and the type-0 search is
            // empty again.
            Assert.True((await Delete(id)).GetProperty("isSuccess").GetBoolean());
            Assert.Empty(await Find(0));
            await _factory.AssertRefusedAsync("POST api/companies", $"PUT api/companies/{id}", $"DELETE api/companies/{id}");
        }
    }
}
