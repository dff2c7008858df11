using System;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Identity;
using Microsoft.AspNetCore.Identity.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore;
using Portals.ObroLin.Core.Analytics;
using Portals.ObroLin.Core.Authentication.Entities;
using Portals.ObroLin.Core.Companies.Entities;
using Portals.ObroLin.Core.DetailLibrary.Entities;
using Portals.ObroLin.Core.ProductQuotes;
using Portals.ObroLin.Core.Products;
using Portals.ObroLin.Core.Projects;
using Portals.ObroLin.SharedKernel.Domain.Repositories;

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
        public DbSet<Category> Categories { get; set; }
        public DbSet<DetailItem> DetailItems { get; set; }
        public DbSet<DetailItemFavorite> DetailItemFavorites { get; set; }
        public DbSet<DetailItemDownload> DetailItemDownloads { get; set; }
        public DbSet<Project> Projects { get; set; }
        public DbSet<ProductCategory> ProductCategories { get; set; }
        public DbSet<Product> Products { get; set; }
        public DbSet<ProductQuote> ProductQuotes { get; set; }

        public Task<int> SaveChangesAsync() => base.SaveChangesAsync();

        protected override void OnModelCreating(ModelBuilder builder)
        {
            base.OnModelCreating(builder);

            builder.Entity<User>().OwnsOne(user => user.Address);
            builder.Entity<User>().Navigation(user => user.Company).AutoInclude();
            builder.Entity<UserInvitation>().Navigation(invitation => invitation.User).AutoInclude();
            builder.Entity<Project>().Navigation(project => project.AssignedTo).AutoInclude();
            builder.Entity<Project>().Navigation(project => project.OtherAssignees).AutoInclude();
            builder.Entity<ProjectAssignee>().Navigation(assignee => assignee.User).AutoInclude();
        }
    }
}
