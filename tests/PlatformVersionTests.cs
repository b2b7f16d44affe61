/*
 * Integration tests for the platform-version services on a live PostgreSQL database. xUnit creates
 * a new instance for each test. The constructor builds the API registration, opens a scope and
 * truncates the four tables. Each test writes rows through the scoped context with Save and then
 * queries services resolved from the same scope. Cached instances are built fresh with NewCached,
 * so their cache always starts empty.
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Sellerix.PlatformVersion.Services;
using Sellerix.PlatformVersions.DAL.Models;
using Sellerix.PlatformVersions.DAL.Repository.NpgsqlEF;
using Sellerix.PlatformVersions.Services;
using System;
using System.Collections.Generic;
using Xunit;

namespace Sellerix.PlatformVersions.Tests;

/// <summary>
/// Runs against the PostgreSQL database named by ConnectionStrings__PlatformVersions; each test starts on empty tables.
/// </summary>
public class PlatformVersionTests : IDisposable
{
    private readonly IServiceScope _scope;
    private readonly PlatformVersionsContext _context;

    public PlatformVersionTests()
    {
        var services = new ServiceCollection().AddLogging();
        services.AddPlatformVersionForApi(new ConfigurationBuilder().AddEnvironmentVariables().Build());
        _scope = services.BuildServiceProvider().CreateScope();
        _context = _scope.ServiceProvider.GetRequiredService<PlatformVersionsContext>();
        // The table names are double-quoted because PostgreSQL folds unquoted identifiers to lower
        // case, while these tables carry mixed-case names.
        _context.Database.ExecuteSqlRaw("TRUNCATE \"CustomSettings\", \"PlatformVersions\", \"PlatformHashKeys\", \"FileHashKeys\"");
    }

    /// <summary>
    /// Disposing the scope also disposes the context it resolved.
    /// </summary>
    public void Dispose() => _scope.Dispose();

    private IPlatformVersionServices Helper => _scope.ServiceProvider.GetRequiredService<IPlatformVersionServices>();

    private IPlatformHashServices Hashes => _scope.ServiceProvider.GetRequiredService<IPlatformHashServices>();

    /// <summary>
    /// ActivatorUtilities builds a new instance outside the registration, so no cache state carries
    /// over between calls.
    /// </summary>
    private PlatformVersionServices NewCached() => ActivatorUtilities.CreateInstance<PlatformVersionServices>(_scope.ServiceProvider);

    /// <summary>
    /// AddRange picks each row's entity set by its runtime type. SaveChanges also commits pending
    /// edits to entities the context already tracks, which the tests rely on when they mutate saved
    /// rows.
    /// </summary>
    private void Save(params object[] rows)
    {
        _context.AddRange(rows);
        _context.SaveChanges();
    }

    [Fact]
    public void AddPlatformVersionForApi_RegistersServicesOnPostgres()
    {
        Assert.IsType<PlatformVersionHelper>(Helper);
        Assert.IsType<PlatformHashServices>(Hashes);
        Assert.True(_context.Database.IsNpgsql());
    }

    [Fact]
    public void IsMaintenance_ReadsSettingKey0OnEveryCall()
    {
        var helper = Helper;
        Assert.False(helper.IsMaintenance);

        var setting = new CustomSetting { Key = 0, Value = "true" };
        Save(setting);
        Assert.True(helper.IsMaintenance);

        // The same helper instance sees the updated value, which shows the setting is not cached.
        // A value other than true, here yes, reads as not in maintenance.
        setting.Value = "yes";
        _context.SaveChanges();
        Assert.False(helper.IsMaintenance);
    }

    [Fact]
    public void IsWhiteIP_SplitsSettingKey1OnCommasAndSpaces()
    {
        Assert.False(Helper.IsWhiteIP("192.0.2.1"));

        var setting = new CustomSetting { Key = 1 };
        // A whitelist row with a null Value still matches no address.
        Save(setting);
        Assert.False(Helper.IsWhiteIP("192.0.2.1"));

        // Comma-space and bare-comma separators are mixed here, so both forms must split
        // correctly.
        setting.Value = "192.0.2.1, 192.0.2.2,192.0.2.3";
        _context.SaveChanges();
        Assert.True(Helper.IsWhiteIP("192.0.2.2"));
        Assert.True(Helper.IsWhiteIP("192.0.2.3"));
        Assert.False(Helper.IsWhiteIP("192.0.2.4"));
    }

    [Fact]
    public void Helper_IsValidClientPlatformVersion_AcceptsOnlyAllowedRows()
    {
        Save(new ClientPlatformVersion { PlatformId = 1, Version = "1.0", IsAllowed = true, Created = 1 },
            new ClientPlatformVersion { PlatformId = 1, Version = "0.9", IsAllowed = false, Created = 1 });

        Assert.True(Helper.IsValidClientPlatformVersion(1, "1.0"));
        Assert.False(Helper.IsValidClientPlatformVersion(1, "0.9"));
        // An allowed version on another platform does not match, because the lookup needs both
        // platform and version.
        Assert.False(Helper.IsValidClientPlatformVersion(2, "1.0"));
    }

    [Fact]
    public void Cached_RejectsAllUntilFirstRefreshLoadsAllowedVersions()
    {
        Save(new CustomSetting { Key = 1, Value = "192.0.2.1" },
            new ClientPlatformVersion { PlatformId = 1, Version = "1.0", IsAllowed = true, Created = 1 },
            new ClientPlatformVersion { PlatformId = 1, Version = "0.9", IsAllowed = false, Created = 1 });
        var cached = NewCached();
        // Before the first refresh, even an allowed version and a whitelisted address are
        // rejected.
        Assert.False(cached.IsValidClientPlatformVersion(1, "1.0"));
        Assert.False(cached.IsWhiteIP("192.0.2.1"));

        // The whitelist and the version list both changed, so the count is 2.
        Assert.Equal(2, cached.CheckPlatformVersion());
        Assert.True(cached.IsValidClientPlatformVersion(1, "1.0"));
        Assert.False(cached.IsValidClientPlatformVersion(1, "0.9"));
        Assert.True(cached.IsWhiteIP("192.0.2.1"));
    }

    [Fact]
    public void CheckPlatformVersion_CountsChangedParts()
    {
        var version = new ClientPlatformVersion { PlatformId = 1, Version = "1.0", IsAllowed = true, Created = 100 };
        Save(version);
        var cached = NewCached();
        // The first refresh sees only the version row, giving 1. Repeating it with nothing new
        // gives 0.
        Assert.Equal(1, cached.CheckPlatformVersion());
        Assert.Equal(0, cached.CheckPlatformVersion());

        version.IsAllowed = false;
        // Created is raised past 100 along with the change, because GetNewPlatformVersionsList
        // returns only rows newer than the given timestamp.
        version.Created = 101;
        Save(new CustomSetting { Key = 0, Value = "true" },
            new CustomSetting { Key = 1, Value = "192.0.2.1" },
            new ClientPlatformVersion { PlatformId = 2, Version = "2.0", IsAllowed = true, Created = 101 });

        // Maintenance, whitelist and versions each changed, so the count is 3. The revoked 1.0 is
        // then dropped from the cache.
        Assert.Equal(3, cached.CheckPlatformVersion());
        Assert.True(cached.IsMaintenance);
        Assert.True(cached.IsWhiteIP("192.0.2.1"));
        Assert.False(cached.IsValidClientPlatformVersion(1, "1.0"));
        Assert.True(cached.IsValidClientPlatformVersion(2, "2.0"));
    }

    [Fact]
    public void IsValidHKeys_NeedsExactStoredBytesOncePlatformHasKeys()
    {
        // With no key stored for the platform, any key passes, including null.
        Assert.True(Hashes.IsValidHKeys(1, null!));

        Save(new PlatformHashKey { PlatformId = 1, HashCode = [1, 2, 3] });
        Assert.True(Hashes.IsValidHKeys(1, [1, 2, 3]));
        // A prefix of the stored bytes fails. A match needs the whole byte sequence.
        Assert.False(Hashes.IsValidHKeys(1, [1, 2]));
        Assert.False(Hashes.IsValidHKeys(1, null!));
    }

    [Fact]
    public void IsValidFileHashes_NeedsEverySentFileToMatch()
    {
        var sent = new Dictionary<string, byte[]> { ["a.dll"] = [1] };
        // With no stored hashes for the platform and version, any set of files passes.
        Assert.True(Hashes.IsValidFileHashes(1, "1.0", sent));

        Save(new FileHashKey { PlatformId = 1, Version = "1.0", FileName = "a.dll", HashCode = [1] },
            new FileHashKey { PlatformId = 1, Version = "1.0", FileName = "b.dll", HashCode = [2] });
        // Only the files sent are checked, so leaving out the stored b.dll still passes.
        Assert.True(Hashes.IsValidFileHashes(1, "1.0", sent));
        // Once rows exist, an empty dictionary fails, and so do a wrong hash and an unknown file
        // name.
        Assert.False(Hashes.IsValidFileHashes(1, "1.0", []));
        Assert.False(Hashes.IsValidFileHashes(1, "1.0", new() { ["a.dll"] = [2] }));
        Assert.False(Hashes.IsValidFileHashes(1, "1.0", new() { ["c.dll"] = [1] }));
    }
}
