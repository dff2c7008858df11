/*
 * Checks the analytics endpoints by difference: each step reads an area's figures, acts through
 * the API and asserts how far every figure moved, so earlier data does not matter. It ends by
 * creating a report over the test's own time span, listing it and deleting it twice.
 */
using System;
using System.Linq;
using System.Net.Http.Json;
using System.Text.Json;
using System.Threading.Tasks;
using Xunit;

namespace Portals.ObroLin.API.Tests
{
    /// <summary>
    /// Shares the collection's one ApiFactory and database; tests in one collection do not run in
    /// parallel, which keeps the differences exact.
    /// </summary>
    [Collection("api")]
    public class AnalyticsTests(ApiFactory factory)
    {
        // Chart periods summed, data periods counted.
        private static double[] Figures(JsonElement e) => e.ValueKind == JsonValueKind.Number ? new[] {e.GetDouble()} : e.ValueKind == JsonValueKind.Array
            ? new[] {e.EnumerateArray().Sum(p => (double) p.GetProperty("items").GetArrayLength())} : e.ValueKind != JsonValueKind.Object ? new double[0]
            : e.EnumerateObject().All(p => char.IsDigit(p.Name[0])) ? new[] {e.EnumerateObject().Sum(p => p.Value.GetDouble())} : e.EnumerateObject().SelectMany(p => Figures(p.Value)).ToArray();

        [Fact]
        public async Task FiguresAndReports()
        {
            var c = await factory.SignInAsync();
            // Taken before any action, so the report's span covers everything created below.
            var from = DateTime.UtcNow;
            async Task Check(string area, string expected, Func<Task> act, string parts = "overall charts data")
            {
                // The parts are fetched concurrently, but WhenAll keeps their order, so the before
                // and after figures line up element by element.
                async Task<double[]> Read() => (await Task.WhenAll(parts.Split(' ').Select(p => c.GetFromJsonAsync<JsonElement>($"api/analytics/{area}-{p}")))).SelectMany(Figures).ToArray();
                var before = await Read();
                await act();
                // Example: figures 3 7 before and 5 8 after give "2 1".
                Assert.Equal(expected, string.Join(" ", (await Read()).Zip(before, (a, b) => a - b)));
            }

            // Creates two things at once, passing 2 and 3; the 5s below match those two values
            // summed.
            Task<T[]> Twice<T>(Func<int, Task<T>> create) => Task.WhenAll(create(2), create(3));
            await Check("users", "2 2 2 2 2 2 2 2 2 2", () => Twice(_ => c.PostAsJsonAsync("api/user", new {email = $"{Guid.NewGuid()}@t.io"})));
            foreach (var area in new[] {"project", "product-quote", "engineering-proposal"})
            {
                await Check(area + "s", "1 5 2 2 2 2 1 1 1 2 2 2 2 2 2", async () => await c.PutAsync($"api/tracker/{area}/{(await Twice(async value =>
                    await (await c.PostAsJsonAsync($"api/{area}s", new {value})).Content.ReadFromJsonAsync<Guid>()))[0]}", null));
            }

            await Check("engineering-proposals", "5 5 5", () => Twice(value => c.PostAsJsonAsync("api/engineering-proposals", new {value})), "value-charts");
            // Completed, each saving 937900.
            await Check("project-calcs", "2 1875800 2 2 2 2 1875800 1875800 1875800 2 2 2 2 2 2", () => Twice(_ => ProjectCalculationTests.Create(c)));
            await Check("library", "1 1 1 2 2 2 2 1 1 1 1 1 1 2 2 2", async () =>
            {
                var ids = await Twice(_ => LibraryTests.AddItem(c, Guid.NewGuid().ToString()));
                // The index serves as the operation type: 0 for the first item and 1 for the
                // second.
                await Task.WhenAll(ids.Select((id, type) => c.PutAsJsonAsync($"api/tracker/detail-item/{id}", new {operationType = type})));
                await c.PutAsync($"api/library/{ids[0]}/favorite", null);
            }, "overall charts");

            var report = await (await c.PostAsJsonAsync("api/reports", new {from, to = DateTime.UtcNow})).Content.ReadFromJsonAsync<JsonElement>();
            Assert.Equal("2 2 2 4 2 2", string.Join(" ", Figures(report)));
            var id = report.GetProperty("id").GetString();
            Assert.Contains(id, await c.GetStringAsync("api/reports"));
            async Task<string> Delete() => await (await c.DeleteAsync("api/reports/" + id)).Content.ReadAsStringAsync();
            Assert.Equal("true false", $"{await Delete()} {await Delete()}");
        }
    }
}
