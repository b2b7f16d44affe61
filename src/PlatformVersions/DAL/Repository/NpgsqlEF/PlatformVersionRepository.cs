/*
 * EF Core queries over client platform versions: the allowed ones, those changed after a
 * timestamp, and an exact match.
 */
using Sellerix.PlatformVersions.DAL.Models;
using System.Collections.Generic;
using System.Linq;

namespace Sellerix.PlatformVersions.DAL.Repository.NpgsqlEF;

public class PlatformVersionRepository : IPlatformVersionRepository
{
    private readonly PlatformVersionsContext _context;

    public PlatformVersionRepository(PlatformVersionsContext context)
    {
        _context = context;
    }

    public List<ClientPlatformVersion> GetAllowedList()
    {
        // Only IsAllowed is filtered, so rows of every platform are returned.
        return _context.PlatformVersions.Where(x => x.IsAllowed).ToList();
    }

    public List<ClientPlatformVersion> GetNewPlatformVersionsList(int lastChanged)
    {
        // The comparison is strict and ignores IsAllowed, so revoked rows come back too. With
        // lastChanged 100, a row with Created 101 is returned but one with Created 100 is not.
        return _context.PlatformVersions.Where(x => x.Created > lastChanged).ToList();
    }

    public IQueryable<ClientPlatformVersion> Query(byte platform, string version, bool isAllowed)
    {
        // The query is left unexecuted, so the caller decides how to run it, such as with Any or
        // Count.
        return _context.PlatformVersions.Where(x => x.PlatformId == platform && x.Version == version && x.IsAllowed == isAllowed);
    }
}
