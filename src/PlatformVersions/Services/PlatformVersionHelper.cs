/*
 * Answers the same version, whitelist and maintenance questions as the cached service, but queries
 * the repositories afresh on every call. Changes in the database therefore show up at once, and
 * there is no snapshot to refresh. Settings rows are read with AsNoTracking because they are only
 * read here.
 */
using Microsoft.EntityFrameworkCore;
using Sellerix.PlatformVersions.DAL.Models;
using Sellerix.PlatformVersions.DAL.Repository;
using System;
using System.Linq;
using Sellerix.PlatformVersion.Services;

namespace Sellerix.PlatformVersions.Services;

public class PlatformVersionHelper : IPlatformVersionServices
{
    private readonly ICustomSettingRepository _customSettingRepository;
    private readonly IPlatformVersionRepository _platformVersionRepository;

    public PlatformVersionHelper(
        ICustomSettingRepository customSettingRepository,
        IPlatformVersionRepository platformVersionRepository)
    {
        _customSettingRepository = customSettingRepository;
        _platformVersionRepository = platformVersionRepository;
    }

    public bool IsWhiteIP(string ipAddress)
    {
        // Key 1 holds the whitelist; a missing row or a null value leaves whiteIPs null, and every
        // address is rejected.
        CustomSetting? whiteListIpAddresses = _customSettingRepository.Query().AsNoTracking().FirstOrDefault(x => x.Key == 1);

        string[]? whiteIPs = null;
        if (whiteListIpAddresses is not null)
            whiteIPs = whiteListIpAddresses.Value?.Split(s_separator, StringSplitOptions.RemoveEmptyEntries);

        return whiteIPs != null && whiteIPs.Length > 0 && whiteIPs.Contains(ipAddress);
    }

    /// <summary>
    /// Splits on comma and space with empty entries removed, so "a, b" gives two addresses.
    /// </summary>
    private static readonly char[] s_separator = [',', ' '];


    public int CheckPlatformVersion()
    {
        // Nothing is cached here, so there is nothing to refresh and zero changes are reported.
        return 0;
    }

    public bool IsValidClientPlatformVersion(byte platform, string version)
    {
        // A version is valid only if the repository query for this platform and version, with true
        // as its third argument, returns at least one row.
        return _platformVersionRepository.Query(platform, version, true).Any();
    }

    public bool IsMaintenance
    {
        get
        {
            CustomSetting? maintenanceSetting = _customSettingRepository.Query().AsNoTracking().FirstOrDefault(x => x.Key == 0);
            // Returns true only when the key 0 row exists and its value parses as true; text that
            // does not parse counts as not in maintenance.
            return maintenanceSetting is not null && bool.TryParse(maintenanceSetting.Value, out var maintenanceFlag) && maintenanceFlag;
        }
        
    }
}
