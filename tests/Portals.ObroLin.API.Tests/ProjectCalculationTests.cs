/*
 * Covers the project calculation API: blueprint defaults, and a calculate call checked against
 * hand-worked figures. It also covers creation with existing and invited parties and the mails
 * they get, per-party visibility of sections, updates by the creator and by a party, result
 * scaling, and cascading delete. Request bodies come from the compact Sections string, which Input
 * turns into nested dictionaries that serialize to the JSON the API takes. At reads results back
 * by dotted path. InScope gives each database read a fresh scope and DbContext, so it sees what
 * the API committed rather than entities cached by an earlier read.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Http.Json;
using System.Text.Json;
using System.Threading.Tasks;
using Microsoft.Extensions.DependencyInjection;
using Portals.ObroLin.Core.Authentication.Entities;
using Portals.ObroLin.Core.ProjectCalcuations;
using Portals.ObroLin.Infrastructure.EntityFramework;
using Portals.ObroLin.SharedKernel.Domain.Entities;
using Xunit;

namespace Portals.ObroLin.API.Tests
{
    [Collection("api")]
    public class ProjectCalculationTests
    {
        private readonly ApiFactory _factory;

        public ProjectCalculationTests(ApiFactory factory) => _factory = factory;

        /// <summary>
        /// Creates a user and signs in as that user with the factory's shared password, returning
        /// both.
        /// </summary>
        private async Task<(User User, HttpClient Client)> NewUser()
        {
            var user = await _factory.CreateUserAsync();
            return (user, await _factory.SignInAsync(user.Email, ApiFactory.Password));
        }

        private static string Email() => $"{Guid.NewGuid():N}@test.local";

        /// <summary>
        /// Describes a party by email and names only, with no userId. The tests below expect such a
        /// party to get an invitation with no UserId and a registration mail.
        /// </summary>
        private static object Invited(string email, string lastName = "P") => new {email, firstName = "N", lastName, companyName = "C"};

        /// <summary>
        /// Turns "a=1,b=x" into {a: {value: 1.0}, b: {value: "x"}}. Numbers become doubles, and
        /// anything else, such as projectState=AZ, stays a string. Keys must be unique within one
        /// call or ToDictionary throws, and a pair without '=' makes p[1] throw.
        /// </summary>
        private static Dictionary<string, object> S(string values) =>
            values.Split(',').Select(p => p.Split('=')).ToDictionary(p => p[0], p => (object) new {value = double.TryParse(p[1], out var d) ? d : (object) p[1]});

        // Hand-checked: 10000 sqft of skin in 50 panels, installed in 26 traditional weeks or 2 prefab weeks.
        private const string Sections = "ownerSection:landCost=1e6,aeFees=2e5,impactFees=5e4,otherDevelopmentCosts=25e4,totalConstructionBudget=85e5,avgDailyRate=200," +
            "occupancyRate=75 gcSection:projectState=AZ,panelizedExteriorSkin=1e4,totalGSF=5e4,numberOfUnitsOrKeys=100,dailyWorkingHours=8," +
            "workingDaysOfWeek=5,exteriorSkinInstallDurationInWeeks=26,monthlyGCBudget=52000,bidsPerSub=3,costPerHour=50,hoursPerBid=2,rfIsPerSub=10,costPerFRI=100 " +
            "factorySection:averagePanelSize=200,factoryOutputPanelDay=4,factoryWorkingDaysPerWeek=5,dailyWorkingHours=8,factoryCrewSize=10,factoryCostPerManHour=50," +
            "stateFactoryWCRate=25,factoryWasteFactor=1.5,factoryWastePer1000SQFT=2,cyPerDumpster=10 siteAndSubSection:cranePicksPerHour=5,craneHoursPerDay=2," +
            "mobilizationAndDemobilizationDaysRequired=5,crewSizeForTraditionalInstall=10,crewSizeToInstallPrefabricatedPanels=6,stateOnsiteLaborHourOverMH_Burdened=62.5," +
            "stateOnsiteLaborWCRate_Traditional=25,stateOnsiteLaborWCRate_Prefab=50,scaffoldingCostPerSQFT_AZ=3,scaffoldingMobilization=1000,scaffoldingDeMobilization=1000," +
            "trucksRequiredPer1000SQFTofExterior=2,panelsPerTruck=10,aveWeatherDelayPerMonth=13,siteWasteFactor=1,siteWastePer1000SQFT=3,cyPerDumpster=10 " +
            "otherSection:weightAveragePanel=2,milesFromFactoryToJobsite=100,cO2GramsPerTonMile=100,siteWorkerCommute=50,gramsCO2PerMileSource1=400";

        /// <summary>
        /// Splits Sections on spaces into one dictionary per section name, then adds four trade
        /// selections to gcSection: A to C selected, D not. Extra pairs are applied last and
        /// replace any key of the same name, so a test can swap a whole section or add top-level
        /// fields.
        /// </summary>
        private static Dictionary<string, object> Input(params (string, object)[] extra)
        {
            var input = Sections.Split(' ').Select(s => s.Split(':')).ToDictionary(s => s[0], s => (object) S(s[1]));
            ((Dictionary<string, object>) input["gcSection"])["tradesSelections"] = "ABCD".Select(n => new {name = n.ToString(), isSelected = n != 'D'});
            foreach (var (key, value) in extra)
            {
                input[key] = value;
            }

            return input;
        }

        internal static async Task<Guid> Create(HttpClient client, params (string, object)[] parties)
        {
            // projectName and isFullSubmission are appended after the parties, so they override
            // any pair passed in with the same key.
            var response = await client.PostAsJsonAsync("api/project-calc", Input(parties.Append(("projectName", "P")).Append(("isFullSubmission", true)).ToArray()));
            return (await response.Content.ReadFromJsonAsync<JsonElement>()).GetProperty("id").GetGuid();
        }

        private static Task<JsonElement> Get(HttpClient client, Guid id) => client.GetFromJsonAsync<JsonElement>($"api/project-calc/{id}");

        /// <summary>
        /// Follows each dotted segment with GetProperty, so a missing name throws
        /// KeyNotFoundException rather than yielding a default.
        /// </summary>
        private static JsonElement At(JsonElement json, string path) => path.Split('.').Aggregate(json, (e, name) => e.GetProperty(name));

        private T InScope<T>(Func<ObroLinDbContext, T> action)
        {
            using var scope = _factory.Services.CreateScope();
            return action(scope.ServiceProvider.GetRequiredService<ObroLinDbContext>());
        }

        [Fact]
        public async Task EmptyTakesBlueprintDefaults()
        {
            // The blueprint Id names the section and property whose default it supplies to the
            // empty calculation.
            InScope(c => c.Add(new PropertyBluePrint {Id = "GCSection.MonthlyGCBudget", DefaultValue = "5200"}).Context.SaveChanges());
            var empty = await (await _factory.SignInAsync()).GetFromJsonAsync<JsonElement>("api/project-calc/empty");
            Assert.Equal(5200, At(empty, "gcSection.monthlyGCBudget.value").GetInt32());
            // The expected weekly budget matches 5200 × 12 / 52 = 1200. A property without a
            // blueprint, such as panelizedExteriorSkin, stays null.
            Assert.Equal(1200, At(empty, "gcSection.getWeeklyGCBudget").GetInt32());
            Assert.Equal(JsonValueKind.Null, At(empty, "gcSection.panelizedExteriorSkin.value").ValueKind);
        }

        [Fact]
        public async Task CalculateComputesEverySectionByHand()
        {
            // realizationPercentage 50 halves the total cost saving compared with the stored
            // figure without it: 937900 / 2 = 468950.
            var response = await (await _factory.SignInAsync()).PutAsJsonAsync("api/project-calc/calculate", Input(("resultParameters", new {realizationPercentage = 50})));
            var pc = await response.Content.ReadFromJsonAsync<JsonElement>();
            const string expected = "gcSection.getExteriorSkinInstallDurationInMonths=6 ownerSection.getDevelopmentBudgetOverGSF=200 " +
                "factorySection.getFactoryWorkingWeeks=2.6 factorySection.getTotalFactoryDirectLaborCost=65000 factorySection.getTotalDumpstersRequiredAtFactory=3 " +
                "siteAndSubSection.getTotalFieldInstallWeeks=2 siteAndSubSection.getAdditionalRevenueGainedFromPrefabrication=1080000 " +
                "otherSection.getMetricTonnesOfCO2Emissions_Panelized=2.2 result.siteLaborSavings=614000 result.scaffoldingCost=32000 result.bidsCostReduction=900 " +
                "result.rfiCost=3000 result.totalAnticipatedTimeSavings=24 result.totalCostSaving=468950 result.totalAcceleratedRevenue=1800000";
            // Each path=value pair is compared as a double, rounded to 6 decimal places.
            Assert.All(expected.Split(' ').Select(e => e.Split('=')), e => Assert.Equal(double.Parse(e[1]), At(pc, e[0]).GetDouble(), 6));
        }

        [Fact]
        public async Task CreateMailsExistingAndNewParties()
        {
            var admin = await _factory.SignInAsync();
            var (user, _) = await NewUser();
            var email = Email();
            // The owner is an existing user and the GC an invited email; each of them is expected
            // to receive a mail.
            var id = await Create(admin, ("ownerInfo", new {userId = user.Id}), ("gcInfo", Invited(email)));
            // For the existing user, the regex captures the id from the edit link in the mail, and
            // it must be the new calculation's id.
            Assert.Equal(id.ToString(), await ApiFactory.MailAsync(user.Email, "project-calc/edit/([\\w-]+)"));
            var invitation = InScope(c => c.UserInvitations.OfType<ProjectCalculationGC>().Single(i => i.Email == email));
            // The invited GC has no account yet, so the invitation has no UserId, and its token
            // appears in the registration link mailed to that address.
            Assert.Null(invitation.UserId);
            Assert.Equal(invitation.Token, await ApiFactory.MailAsync(email, "auth/complete-registration/(\\w+)"));
            // Without result parameters, the stored total cost saving is 937900, twice the 50
            // percent figure.
            Assert.Equal(937900m, InScope(c => c.ProjectCalculations.Find(id).CalculationResult.TotalCostSaving));
            // A body without projectName is refused with 400, while one with a name but no
            // sections is accepted.
            Assert.Equal(HttpStatusCode.BadRequest, (await admin.PostAsJsonAsync("api/project-calc", Input(("isFullSubmission", true)))).StatusCode);
            Assert.Equal(HttpStatusCode.OK, (await admin.PostAsJsonAsync("api/project-calc", new {projectName = "P", isFullSubmission = true})).StatusCode);
        }

        [Fact]
        public async Task EachPartySeesOnlyItsSection()
        {
            var admin = await _factory.SignInAsync();
            var (owner, ownerClient) = await NewUser();
            var (factory, factoryClient) = await NewUser();
            var (_, stranger) = await NewUser();
            var id = await Create(admin, ("ownerInfo", new {userId = owner.Id}), ("factoryInfo", new {userId = factory.Id}));
            // Listed yields the default JsonElement, whose ValueKind is Undefined, when the
            // calculation is not in the caller's list.
            async Task<JsonElement> Listed(HttpClient c) => (await c.GetFromJsonAsync<JsonElement[]>("api/project-calc")).SingleOrDefault(p => At(p, "id").GetGuid() == id);
            // Encodes the owner, GC and factory sections as + when present and - when null, so
            // "+--" means only the owner section is visible.
            string Visible(JsonElement pc) => string.Concat("ownerSection gcSection factorySection".Split(' ').Select(s => At(pc, s).ValueKind == JsonValueKind.Null ? "-" : "+"));
            Assert.Equal("+++", Visible(await Listed(admin)));
            Assert.Equal("+--", Visible(await Get(ownerClient, id)));
            Assert.Equal("--+", Visible(await Listed(factoryClient)));
            Assert.Equal(JsonValueKind.Undefined, (await Listed(stranger)).ValueKind);
            // A user who is not a party gets 401 both on reading and on updating the calculation.
            Assert.Equal(HttpStatusCode.Unauthorized, (await stranger.GetAsync($"api/project-calc/{id}")).StatusCode);
            Assert.Equal(HttpStatusCode.Unauthorized, (await stranger.PutAsJsonAsync($"api/project-calc/{id}", new {projectName = "S", isFullSubmission = true})).StatusCode);
        }

        [Fact]
        public async Task CreatorAndPartyUpdate()
        {
            var admin = await _factory.SignInAsync();
            var (gc, gcClient) = await NewUser();
            var (factory, _) = await NewUser();
            var invited = Email();
            var id = await Create(admin, ("ownerInfo", Invited(invited)), ("gcInfo", new {userId = gc.Id}), ("factoryInfo", Invited(Email())));
            var ownerId = At(await Get(admin, id), "ownerInfo.id").GetGuid();

            // The GC sends its own section and the owner's. Only bidsPerSub is applied and tagged
            // with the GC actor, while landCost keeps its 1e6.
            await gcClient.PutAsJsonAsync($"api/project-calc/{id}", new {gcSection = S("bidsPerSub=4"), ownerSection = S("landCost=1")});
            var pc = await Get(admin, id);
            Assert.Equal((int) ProjectCalculationActors.GC, At(pc, "gcSection.bidsPerSub.updatedBy").GetInt32());
            // 12 equals 4 bids per sub times the three selected trades A, B and C.
            Assert.Equal(12, At(pc, "gcSection.getTotalRequiredBids").GetInt32());
            Assert.Equal(1e6, At(pc, "ownerSection.landCost.value").GetDouble());

            // Same owner: renamed in place; GC: none; factory: another person, who is mailed.
            await admin.PutAsJsonAsync($"api/project-calc/{id}", Input(("projectName", "Q"), ("ownerInfo", Invited(invited, "Renamed")), ("factoryInfo", new {userId = factory.Id})));
            pc = await Get(admin, id);
            Assert.Equal(ownerId, At(pc, "ownerInfo.id").GetGuid());
            Assert.Equal("Renamed", At(pc, "ownerInfo.lastName").GetString());
            Assert.Equal(JsonValueKind.Null, pc.GetProperty("gcInfo").ValueKind);
            Assert.Equal(factory.Id, At(pc, "factoryInfo.id").GetGuid());
            Assert.Equal(id.ToString(), await ApiFactory.MailAsync(factory.Email, "project-calc/edit/([\\w-]+)"));
        }

        [Fact]
        public async Task ResultParametersScaleTheResult()
        {
            var admin = await _factory.SignInAsync();
            var id = await Create(admin);
            // The PATCH sends only resultParameters. It both releases the results to the GC and
            // scales the saving to 50 percent of 937900.
            await admin.PatchAsJsonAsync($"api/project-calc/{id}", new {resultParameters = new {releaseResultsToGC = true, realizationPercentage = 50}});
            var pc = await Get(admin, id);
            Assert.True(pc.GetProperty("releaseResultsToGC").GetBoolean());
            Assert.Equal(468950, At(pc, "result.totalCostSaving").GetDouble());
        }

        [Fact]
        public async Task DeleteLeavesNothing()
        {
            var admin = await _factory.SignInAsync();
            var (owner, _) = await NewUser();
            var id = await Create(admin, ("ownerInfo", new {userId = owner.Id}), ("gcInfo", Invited(Email())));
            // Gathers the rows before deletion: the calculation, its five sections, the two party
            // records and the four trade selections, 1 + 5 + 2 + 4 = 12.
            var rows = InScope(c =>
            {
                var pc = c.ProjectCalculations.Find(id);
                return new Entity[] {pc, pc.OwnerSection, pc.GCSection, pc.FactorySection, pc.SiteAndSubSection, pc.OtherSection, pc.OwnerInfo, pc.GCInfo}.Concat(pc.GCSection.TradesSelections).ToList();
            });
            Assert.Equal(12, rows.Count);
            // A fresh user who is not a party may not delete, but the admin may.
            Assert.Equal(HttpStatusCode.Unauthorized, (await (await NewUser()).Client.DeleteAsync($"api/project-calc/{id}")).StatusCode);
            Assert.Equal(HttpStatusCode.OK, (await admin.DeleteAsync($"api/project-calc/{id}")).StatusCode);
            // Each row is looked up by its runtime type and Id in a new context, so a cached
            // instance cannot hide a row that survived.
            Assert.All(rows, row => Assert.Null(InScope(c => c.Find(row.GetType(), row.Id))));
        }
    }
}
