/*
 * EF Core context for the four platform-version tables, with each set exposed through Set.
 */
using Microsoft.EntityFrameworkCore;
using Sellerix.PlatformVersions.DAL.Models;

namespace Sellerix.PlatformVersions.DAL.Repository.NpgsqlEF;

public class PlatformVersionsContext : DbContext
{
    public PlatformVersionsContext(DbContextOptions<PlatformVersionsContext> options)
        : base(options)
    {
    }

    public DbSet<CustomSetting> CustomSettings => Set<CustomSetting>();

    /// <summary>
    /// The tests truncate a table named PlatformVersions, the same name as this property, while the
    /// entity class is ClientPlatformVersion.
    /// </summary>
    public DbSet<ClientPlatformVersion> PlatformVersions => Set<ClientPlatformVersion>();

    public DbSet<PlatformHashKey> PlatformHashKeys => Set<PlatformHashKey>();

    public DbSet<FileHashKey> FileHashKeys => Set<FileHashKey>();
}
