/*
 * Tests the product catalogue and product quotes over HTTP. Categories and products are seeded
 * directly through the DbContext with fixed GUIDs, then read back anonymously to check the parent
 * and category filters. Quotes are created anonymously, then edited and moved in status by an
 * admin.
 */
using System;
using System.Linq;
using System.Net;
using System.Net.Http.Json;
using System.Text.Json;
using System.Threading.Tasks;
using Microsoft.Extensions.DependencyInjection;
using Portals.ObroLin.Core.Products;
using Portals.ObroLin.Infrastructure.EntityFramework;
using Xunit;

namespace Portals.ObroLin.API.Tests
{
    [Collection("api")]
    public class ProductsTests
    {
        private readonly ApiFactory _factory;

        public ProductsTests(ApiFactory factory) => _factory = factory;

        private static Guid Id(JsonElement element) => element.GetProperty("id").GetGuid();

        [Fact]
        public async Task CategoriesByParentAndProductsByCategory()
        {
            var (top, child, product) = (Guid.NewGuid(), Guid.NewGuid(), Guid.NewGuid());
            using (var scope = _factory.Services.CreateScope())
            {
                var context = scope.ServiceProvider.GetRequiredService<ObroLinDbContext>();
                // Child points at Top through ParentCategoryId. The second product sits in Top so
                // that the child filter has something to exclude.
                context.ProductCategories.AddRange(new ProductCategory {Id = top, Name = "Top"}, new ProductCategory {Id = child, Name = "Child", ParentCategoryId = top});
                context.Products.AddRange(new Product {Id = product, Name = "Panel", CategoryId = child}, new Product {Name = "Other", CategoryId = top});
                await context.SaveChangesAsync();
            }

            var client = _factory.CreateClient();
            // Without a categoryId, only categories with no parent are returned, so Top is listed
            // and Child is not.
            var topLevel = await client.GetFromJsonAsync<JsonElement[]>("api/product-categories");
            Assert.Contains(topLevel, c => Id(c) == top);
            Assert.DoesNotContain(topLevel, c => Id(c) == child);
            // With a categoryId, the endpoint returns that category's children, here only Child.
            Assert.Equal(child, Id((await client.GetFromJsonAsync<JsonElement[]>($"api/product-categories?categoryId={top}")).Single()));
            // Filtering products by Child yields only Panel, and the unfiltered list still
            // includes it.
            Assert.Equal(product, Id((await client.GetFromJsonAsync<JsonElement[]>($"api/products?categoryId={child}")).Single()));
            Assert.Contains(await client.GetFromJsonAsync<JsonElement[]>("api/products"), p => Id(p) == product);
        }

        [Fact]
        public async Task QuoteCreateListUpdateAndStatus()
        {
            var anonymous = _factory.CreateClient();
            // An anonymous client may create a quote for any product id; the response body is the
            // new quote's id.
            var response = await anonymous.PostAsJsonAsync("api/product-quotes", new {productId = Guid.NewGuid(), projectName = "Q", value = 5m});
            var id = await response.Content.ReadFromJsonAsync<Guid>();
            await _factory.AssertRefusedAsync("GET api/product-quotes", $"PUT api/product-quotes/{id}");

            var admin = await _factory.SignInAsync();
            await admin.PutAsJsonAsync($"api/product-quotes/{id}", new {projectName = "R", value = 7.5m});
            await admin.PutAsJsonAsync($"api/product-quotes/{id}/status", new {status = 2});
            var user = await _factory.SignInNewUserAsync();
            // A non-admin user is refused a status change, so the status stays 2.
            Assert.Equal(HttpStatusCode.Forbidden, (await user.PutAsJsonAsync($"api/product-quotes/{id}/status", new {status = 3})).StatusCode);

            // The same user may still read the quote list, which shows the admin's edit and
            // status.
            var quote = (await user.GetFromJsonAsync<JsonElement[]>("api/product-quotes")).Single(q => Id(q) == id);
            Assert.Equal(("R", 7.5m, 2), (quote.GetProperty("projectName").GetString(), quote.GetProperty("value").GetDecimal(), quote.GetProperty("status").GetInt32()));
        }
    }
}
