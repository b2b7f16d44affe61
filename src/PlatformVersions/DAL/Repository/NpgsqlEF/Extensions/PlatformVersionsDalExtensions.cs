/*
 * Wires the data layer into dependency injection. It registers PlatformVersionsContext on
 * PostgreSQL through Npgsql, plus the four EF repositories that wrap it.
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;

namespace Sellerix.PlatformVersions.DAL.Repository.NpgsqlEF.Extensions;

public static class PlatformVersionsDalExtensions
{
    /// <summary>
    /// Имя строки подключения к PostgreSQL в ConnectionStrings
    /// </summary>
    public const string ConnectionStringName = "PlatformVersions";

    public static void AddPlatformVersionsDal(this IServiceCollection services, IConfiguration config)
    {
        // GetConnectionString looks up the ConnectionStrings section, so the value is expected at
        // ConnectionStrings:PlatformVersions.
        services.AddDbContext<PlatformVersionsContext>(options => options.UseNpgsql(config.GetConnectionString(ConnectionStringName)));
        // The repositories are scoped like the context AddDbContext registers by default, so all
        // of them share one context per scope.
        services.AddScoped<ICustomSettingRepository, CustomSettingRepository>();
        services.AddScoped<IPlatformVersionRepository, PlatformVersionRepository>();
        services.AddScoped<IPlatformHashKeyRepository, PlatformHashKeyRepository>();
        services.AddScoped<IFileHashKeyRepository, FileHashKeyRepository>();
    }
}
