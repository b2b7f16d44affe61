/*
 * Registers the platform version and hash checks for an API host as scoped services, together with
 * the data access layer built from configuration. The version interface is bound to
 * PlatformVersionHelper, which reads the database on each call instead of holding a snapshot.
 */
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Sellerix.PlatformVersion.Services;
using Sellerix.PlatformVersions.DAL.Repository.NpgsqlEF.Extensions;

namespace Sellerix.PlatformVersions.Services;

public static class PlatformVersionDIExtensions
{
    public static void AddPlatformVersionForApi(this IServiceCollection services, IConfiguration config)
    {
        services.AddScoped<IPlatformVersionServices, PlatformVersionHelper>();
        services.AddScoped<IPlatformHashServices, PlatformHashServices>();
        services.AddPlatformVersionsDal(config);
    }
}
