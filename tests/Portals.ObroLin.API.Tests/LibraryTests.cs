/*
 * Drives the library over HTTP: category CRUD, items with file paths filtered by search term and
 * category, and each user's favorite and download lists. Items are found again through the term
 * search. Every name is therefore built from a fresh GUID, and tests filter by it so that items
 * from other tests are ignored.
 */
using System;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Json;
using System.Text.Json;
using System.Threading.Tasks;
using Microsoft.Extensions.DependencyInjection;
using Portals.ObroLin.Core.Authentication.Entities;
using Xunit;

namespace Portals.ObroLin.API.Tests
{
    [Collection("api")]
    public class LibraryTests
    {
        private readonly ApiFactory _factory;

        public LibraryTests(ApiFactory factory) => _factory = factory;

        private static Task<JsonElement[]> Get(HttpClient client, string url) => client.GetFromJsonAsync<JsonElement[]>(url);

        private static Guid Id(JsonElement element) => element.GetProperty("id").GetGuid();

        /// <summary>
        /// Posts an item and looks it up by using its name as the search term. Single throws unless
        /// exactly one item matches, so the name must not occur inside another item's name. An
        /// omitted categoryId is sent as Guid.Empty and an omitted filePath as null.
        /// </summary>
        internal static async Task<Guid> AddItem(HttpClient client, string name, Guid categoryId = default, string filePath = null)
        {
            await client.PostAsJsonAsync("api/library", new {name, categoryId, filePath});
            return Id((await Get(client, $"api/library?term={name}")).Single());
        }

        [Fact]
        public async Task CategoriesCrud()
        {
            var client = await _factory.SignInAsync();
            var name = Guid.NewGuid().ToString();
            await client.PostAsJsonAsync("api/categories", new {name});
            // Categories are listed in full, so the new one is found by its GUID name.
            var id = Id((await Get(client, "api/categories")).Single(c => c.GetProperty("name").GetString() == name));
            await client.PutAsJsonAsync($"api/categories/{id}", new {name = name + "x"});
            Assert.Equal(name + "x", (await Get(client, "api/categories")).Single(c => Id(c) == id).GetProperty("name").GetString());
            await _factory.AssertRefusedAsync("POST api/categories", $"PUT api/categories/{id}", $"DELETE api/categories/{id}");
            await client.DeleteAsync($"api/categories/{id}");
            Assert.DoesNotContain(await Get(client, "api/categories"), c => Id(c) == id);
        }

        [Fact]
        public async Task ItemsCreateFilterUpdateDelete()
        {
            var client = await _factory.SignInAsync();
            // Uploads a small text file as the multipart field "file". The filePath in the
            // response is then stored on the first item and read back through the category filter.
            var upload = await client.PostAsync("api/files", new MultipartFormDataContent {{new StringContent("drawing"), "file", "d.txt"}});
            var path = (await upload.Content.ReadFromJsonAsync<JsonElement>()).GetProperty("filePath").GetString();
            var (term, category, other) = (Guid.NewGuid().ToString("N"), Guid.NewGuid(), Guid.NewGuid());
            var id = await AddItem(client, term + "a", category, path);
            await AddItem(client, term + "b", other);
            // Both names contain the term, so the term filter finds 2. Adding the category narrows
            // the result to the "a" item alone.
            Assert.Equal(2, (await Get(client, $"api/library?term={term}")).Length);
            Assert.Equal(path, (await Get(client, $"api/library?term={term}&categoryId={category}")).Single().GetProperty("filePath").GetString());

            // Renaming to term + "c" keeps the item inside the term search while moving it to the
            // other category, which then holds both items.
            await client.PutAsJsonAsync($"api/library/{id}", new {name = term + "c", categoryId = other});
            Assert.Equal(2, (await Get(client, $"api/library?categoryId={other}")).Length);
            Assert.True(await (await client.DeleteAsync($"api/library/{id}")).Content.ReadFromJsonAsync<bool>());
            // After the moved item is deleted, only the "b" item still matches the term.
            Assert.Single(await Get(client, $"api/library?term={term}"));
        }

        [Fact]
        public async Task FavoritesOfEachUser()
        {
            // Favorites belong to the user who marked them: the admin and a new user each mark a
            // different item.
            var (admin, user) = (await _factory.SignInAsync(), await _factory.SignInNewUserAsync());
            var term = Guid.NewGuid().ToString("N");
            var (id, other) = (await AddItem(admin, term + "a"), await AddItem(admin, term + "b"));
            await admin.PutAsync($"api/library/{id}/favorite", null);
            await user.PutAsync($"api/library/{other}/favorite", null);
            // The admin list is filtered by term because the admin may hold favorites from other
            // tests. The new user's list holds only its own mark.
            Assert.Equal(id, Id((await Get(admin, $"api/library/favorites?term={term}")).Single()));
            Assert.Equal(other, Id((await Get(user, "api/library/favorites")).Single()));

            // Unfavoriting clears only the admin's mark and leaves the other user's favorite in
            // place.
            await admin.PutAsync($"api/library/{id}/unfavorite", null);
            Assert.Empty(await Get(admin, $"api/library/favorites?term={term}"));
            Assert.Single(await Get(user, "api/library/favorites"));
        }

        [Fact]
        public async Task DownloadsOfTheUser()
        {
            var client = await _factory.SignInNewUserAsync();
            // The file path is stored as plain text here; no file was uploaded for it.
            var id = await AddItem(client, Guid.NewGuid().ToString("N"), filePath: "physical/x.txt");
            // Download answers with the item itself, and the user's download list then holds
            // exactly that item.
            var item = await (await client.PutAsync($"api/library/{id}/download", null)).Content.ReadFromJsonAsync<JsonElement>();
            Assert.Equal("physical/x.txt", item.GetProperty("filePath").GetString());
            Assert.Equal(id, Id((await Get(client, "api/library/downloads")).Single()));
        }
    }
}
