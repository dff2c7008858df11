/*
 * Starts the web API. It registers MVC with model validation, a SQLite-backed ObroLinDbContext
 * with Identity and JWT authentication, attribute-marked settings, MediatR handlers and scoped
 * repositories, then seeds the database and runs the request pipeline. Repositories and the unit
 * of work all resolve to the request's one DbContext, so staged changes are committed together.
 * Settings are validated while services are registered, so a bad value stops startup before the
 * host is built.
 */
using System;
using System.IO;
using FluentValidation;
using FluentValidation.AspNetCore;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Identity;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Portals.ObroLin.API.Infrastructure;
using Portals.ObroLin.API.Infrastructure.Filters;
using Portals.ObroLin.API.Infrastructure.Middleware;
using Portals.ObroLin.Application;
using Portals.ObroLin.Core.Authentication.Entities;
using Portals.ObroLin.Core.Communication.Repositories;
using Portals.ObroLin.Infrastructure.EntityFramework;
using Portals.ObroLin.SharedKernel.Authentication;
using Portals.ObroLin.SharedKernel.Configuration;
using Portals.ObroLin.SharedKernel.Domain.Repositories;
using Portals.ObroLin.SharedKernel.Jobs;
using Portals.ObroLin.SharedKernel.Timing;
using Serilog;

// Uploads are stored under the current directory (FilesController) and served from there.
Directory.CreateDirectory(Path.Combine(Directory.GetCurrentDirectory(), "wwwroot", "physical"));
var builder = WebApplication.CreateBuilder(args);
var services = builder.Services;

builder.Host.UseSerilog((context, logger) => logger.ReadFrom.Configuration(context.Configuration));

// ValidateModelFilter applies to every controller action, alongside FluentValidation's automatic
// checks with the validators found in this assembly.
services.AddControllers(options => options.Filters.Add<ValidateModelFilter>());
services.AddFluentValidationAutoValidation();
services.AddValidatorsFromAssemblyContaining<Program>();

services.AddDbContext<ObroLinDbContext>((provider, options) =>
    options.UseSqlite(provider.GetRequiredService<IConfiguration>().GetConnectionString("Default")));
services.AddIdentityCore<User>()
    .AddRoles<IdentityRole<Guid>>()
    .AddEntityFrameworkStores<ObroLinDbContext>()
    .AddDefaultTokenProviders();
services.AddJwtAuthentication(builder.Configuration);

foreach (var type in typeof(Program).Assembly.GetTypes())
{
    var attribute = (ApplicationConfigurationAttribute) Attribute.GetCustomAttribute(type, typeof(ApplicationConfigurationAttribute));
    if (attribute != null)
    {
        // Binds the attribute's section to a new instance of the marked type, which must derive
        // from ValidatableConfiguration.
        var configuration = (ValidatableConfiguration) builder.Configuration.GetSection(attribute.Section).Get(type);
        configuration.Validate();
        // Registered as the concrete type, so consumers inject the settings class itself.
        services.AddSingleton(type, configuration);
    }
}

services.AddMediatR(configuration => configuration.RegisterServicesFromAssemblyContaining<Program>());
services.AddScoped(typeof(IRepository<>), typeof(Repository<>));
services.AddScoped(typeof(IRepository<,>), typeof(Repository<,>));
// Resolves to the same instance as the scoped ObroLinDbContext, so SaveChangesAsync writes what
// the repositories staged in this request.
services.AddScoped<IUnitOfWork>(provider => provider.GetRequiredService<ObroLinDbContext>());
services.AddScoped<ICurrentUserIdentity, HttpCurrentUserIdentity>();
services.AddSingleton<IJobManager, JobManager>();
services.AddSingleton<IEmailTemplateRepository, FileEmailTemplateRepository>();

var app = builder.Build();

// Seeding runs before the pipeline starts, so the roles and the admin exist for the first request.
await Seed(app);

// First in the pipeline, so it wraps every later middleware and controller.
app.UseMiddleware<LogExceptionMiddleware>();
// Files under wwwroot are answered here, ahead of authentication, and sent as attachments so that
// browsers download them rather than display them.
app.UseStaticFiles(new StaticFileOptions {OnPrepareResponse = context => context.Context.Response.Headers.ContentDisposition = "attachment"});
app.UseAuthentication();
app.UseAuthorization();
app.MapControllers();

app.Run();

// Only what a first run cannot work without: the roles the code names and the admin from settings.
static async System.Threading.Tasks.Task Seed(WebApplication app)
{
    using var scope = app.Services.CreateScope();
    // EnsureCreated builds the schema only when the database is absent; an existing database is
    // left as it is.
    scope.ServiceProvider.GetRequiredService<ObroLinDbContext>().Database.EnsureCreated();

    var roleManager = scope.ServiceProvider.GetRequiredService<RoleManager<IdentityRole<Guid>>>();
    foreach (var role in new[] {"admin", "product-lead-manager"})
    {
        if (!await roleManager.RoleExistsAsync(role))
        {
            await roleManager.CreateAsync(new IdentityRole<Guid>(role));
        }
    }

    var userManager = scope.ServiceProvider.GetRequiredService<UserManager<User>>();
    var email = app.Configuration["Admin:Email"];
    if (await userManager.FindByEmailAsync(email) == null)
    {
        var admin = new User {Email = email, UserName = email, FirstName = "Admin", LastName = "Admin", EmailConfirmed = true, IsEnabled = true, CreationDate = Clock.Now};
        await userManager.CreateAsync(admin, app.Configuration["Admin:Password"]);
        await userManager.AddToRoleAsync(admin, "admin");
    }
}

public partial class Program
{
}
