/*
 * Entity Framework Core context for the app, built on the Identity schema with Guid-keyed users
 * and roles, and also the unit of work that repositories commit through. Its save override appends
 * audit rows to each save. The model setup stores some values as owned columns or JSON and turns
 * on eager loading for navigations the read models use. It also wires each section of a project
 * calculation by reflection, converting every section property with PropertyJsonConverter.
 */
using System;
using System.Linq;
using System.Text.Json;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Identity;
using Microsoft.AspNetCore.Identity.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.ChangeTracking;
using Microsoft.EntityFrameworkCore.Storage.ValueConversion;
using Portals.ObroLin.Core.Analytics;
using Portals.ObroLin.Core.Authentication.Entities;
using Portals.ObroLin.Core.Companies.Entities;
using Portals.ObroLin.Core.EngineeringProposals;
using Portals.ObroLin.Core.Logging;
using Portals.ObroLin.Core.ProjectCalcuations;
using Portals.ObroLin.Core.DetailLibrary.Entities;
using Portals.ObroLin.Core.ProductQuotes;
using Portals.ObroLin.Core.Products;
using Portals.ObroLin.Core.Projects;
using Portals.ObroLin.SharedKernel.Domain.Entities;
using Portals.ObroLin.SharedKernel.Domain.Repositories;
using Portals.ObroLin.SharedKernel.Timing;

namespace Portals.ObroLin.Infrastructure.EntityFramework
{
    public class ObroLinDbContext : IdentityDbContext<User, IdentityRole<Guid>, Guid>, IUnitOfWork
    {
        public ObroLinDbContext(DbContextOptions<ObroLinDbContext> options) : base(options)
        {
        }

        public DbSet<Company> Companies { get; set; }
        public DbSet<UserInvitation> UserInvitations { get; set; }
        public DbSet<ProjectViews> ProjectViews { get; set; }
        public DbSet<ProductQuoteViews> ProductQuoteViews { get; set; }
        public DbSet<EngineeringProposalViews> EngineeringProposalViews { get; set; }
        public DbSet<DetailItemViews> DetailItemViews { get; set; }
        public DbSet<AutoHistory> AutoHistories { get; set; }
        public DbSet<EngineeringProposal> EngineeringProposals { get; set; }
        public DbSet<WorkInProgressReport> WorkInProgressReports { get; set; }
        public DbSet<AnalyticsReport> AnalyticsReports { get; set; }
        public DbSet<ProjectCalculation> ProjectCalculations { get; set; }
        public DbSet<ProjectCalculationUser> ProjectCalculationUsers { get; set; }
        public DbSet<OwnerSection> OwnerSections { get; set; }
        public DbSet<GCSection> GCSections { get; set; }
        public DbSet<FactorySection> FactorySections { get; set; }
        public DbSet<SiteAndSubSection> SiteAndSubSections { get; set; }
        public DbSet<OtherSection> OtherSections { get; set; }
        public DbSet<TradeSelection> TradeSelections { get; set; }
        public DbSet<PropertyBluePrint> PropertyBluePrints { get; set; }
        public DbSet<Category> Categories { get; set; }
        public DbSet<DetailItem> DetailItems { get; set; }
        public DbSet<DetailItemFavorite> DetailItemFavorites { get; set; }
        public DbSet<DetailItemDownload> DetailItemDownloads { get; set; }
        public DbSet<Project> Projects { get; set; }
        public DbSet<ProductCategory> ProductCategories { get; set; }
        public DbSet<Product> Products { get; set; }
        public DbSet<ProductQuote> ProductQuotes { get; set; }

        /// <summary>
        /// Program resolves IUnitOfWork to this scoped instance, so changes that repositories stage
        /// in the same request are written by this call.
        /// </summary>
        public Task<int> SaveChangesAsync() => base.SaveChangesAsync();

        /// <summary>
        /// Every save (the EF overloads and the unit of work's end here) records, in the same save, an AutoHistory row
        /// for each added, modified or deleted entity or user, the tracker's view counters left out.
        /// </summary>
        public override Task<int> SaveChangesAsync(bool acceptAllChangesOnSuccess, CancellationToken cancellationToken = default)
        {
            // The state pattern binds tighter than &&, so an entry needs one of the three states
            // and a matching type. The Id cast needs each matched entity to carry a Guid Id, as
            // Entity and the Guid-keyed user do. Changed holds every current value, not only
            // edited ones, so a deletion keeps the row's last values. ToList finishes reading the
            // tracker before AddRange adds to it.
            var histories = ChangeTracker.Entries()
                .Where(entry => entry.State is EntityState.Added or EntityState.Modified or EntityState.Deleted && entry.Entity is (Entity or User) and not (ViewCounter or AutoHistory))
                .Select(entry => new AutoHistory
                {
                    RowId = (Guid) entry.Property("Id").CurrentValue, TableName = entry.Metadata.GetTableName(), Kind = entry.State, Created = Clock.Now,
                    Changed = JsonSerializer.Serialize(entry.Properties.Where(property => property.Metadata.Name is not ("PasswordHash" or "SecurityStamp" or "ConcurrencyStamp")).ToDictionary(property => property.Metadata.Name, property => property.CurrentValue))
                })
                .ToList();
            // The audit rows are added before the base save, so they go into the same SaveChanges
            // call and transaction as the changes they describe.
            AutoHistories.AddRange(histories);

            return base.SaveChangesAsync(acceptAllChangesOnSuccess, cancellationToken);
        }

        protected override void OnModelCreating(ModelBuilder builder)
        {
            base.OnModelCreating(builder);

            builder.Entity<User>().OwnsOne(user => user.Address);
            // Every user query then loads the company too, which ProjectAssigneeDto reads for the
            // company name.
            builder.Entity<User>().Navigation(user => user.Company).AutoInclude();
            // Gives User a Roles collection over Identity's existing user-role join entity, keyed
            // by its RoleId and UserId.
            builder.Entity<User>().HasMany(user => user.Roles).WithMany().UsingEntity<IdentityUserRole<Guid>>(
                userRole => userRole.HasOne<IdentityRole<Guid>>().WithMany().HasForeignKey(r => r.RoleId),
                userRole => userRole.HasOne<User>().WithMany().HasForeignKey(r => r.UserId));
            builder.Entity<User>().Navigation(user => user.Roles).AutoInclude();
            builder.Entity<UserInvitation>().Navigation(invitation => invitation.User).AutoInclude();
            builder.Entity<EngineeringProposal>().Navigation(proposal => proposal.AssignedTo).AutoInclude();
            // A report's lines live as one JSON column in the report's own row, not in a table.
            builder.Entity<WorkInProgressReport>().OwnsMany(report => report.Lines, lines => lines.ToJson());

            // A calculation's sections and parties (one UserInvitation table) hang on it one to one and go with it;
            // every Property of a section is one JSON column.
            builder.Entity<ProjectCalculation>().Navigation(pc => pc.Creator).AutoInclude();
            builder.Entity<ProjectCalculation>().OwnsOne(pc => pc.CalculationResult);
            // Marked required so the calculation result is always materialized, instead of null,
            // when its columns hold nulls.
            builder.Entity<ProjectCalculation>().Navigation(pc => pc.CalculationResult).IsRequired();
            // Each trade selection must belong to a GC section; the selections have no navigation
            // back.
            builder.Entity<GCSection>().HasMany(s => s.TradesSelections).WithOne().IsRequired();
            builder.Entity<GCSection>().Navigation(s => s.TradesSelections).AutoInclude();
            // Each property of ProjectCalculation whose type derives from Entity is treated as a
            // section: a required one-to-one link whose key sits on the section and is named after
            // the property. For a property X of type XSection, the section gets a column
            // XCalculationId.
            foreach (var navigation in typeof(ProjectCalculation).GetProperties().Where(p => p.PropertyType.IsSubclassOf(typeof(Entity))))
            {
                builder.Entity<ProjectCalculation>().HasOne(navigation.PropertyType, navigation.Name).WithOne()
                    .HasForeignKey(navigation.PropertyType, navigation.Name + "CalculationId").IsRequired();
                builder.Entity<ProjectCalculation>().Navigation(navigation.Name).AutoInclude();
                foreach (var property in Section.PropertiesOf(navigation.PropertyType))
                {
                    // PropertiesOf must yield properties typed Property<T>, whose single generic
                    // argument builds the matching converter; for example, Property<decimal> gives
                    // PropertyJsonConverter<decimal>. The Comparer is read by reflection because
                    // the converter is only known as ValueConverter here.
                    var converter = (ValueConverter) Activator.CreateInstance(typeof(PropertyJsonConverter<>).MakeGenericType(property.PropertyType.GetGenericArguments()));
                    builder.Entity(navigation.PropertyType).Property(property.Name)
                        .HasConversion(converter, (ValueComparer) converter.GetType().GetProperty("Comparer").GetValue(converter));
                }
            }
            builder.Entity<Project>().Navigation(project => project.AssignedTo).AutoInclude();
            builder.Entity<Project>().Navigation(project => project.OtherAssignees).AutoInclude();
            builder.Entity<ProjectAssignee>().Navigation(assignee => assignee.User).AutoInclude();
        }
    }
}
