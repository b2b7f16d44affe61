/*
 * EF Core implementation of the settings repository over the scoped PlatformVersionsContext.
 */
using Sellerix.PlatformVersions.DAL.Models;
using System.Collections.Generic;
using System.Linq;

namespace Sellerix.PlatformVersions.DAL.Repository.NpgsqlEF;

public class CustomSettingRepository : ICustomSettingRepository
{
    private readonly PlatformVersionsContext _context;

    public CustomSettingRepository(PlatformVersionsContext context)
    {
        _context = context;
    }

    public Dictionary<int, string?> GetDictionary()
    {
        // ToDictionary runs the query at once. Key is the primary key of CustomSetting, so no
        // duplicate keys can reach the dictionary.
        return _context.CustomSettings.ToDictionary(x => x.Key, x => x.Value);
    }

    public IQueryable<CustomSetting> Query()
    {
        // The set is returned unexecuted, so filters added by the caller are translated into SQL.
        return _context.CustomSettings;
    }
}
