/*
 * EF Core lookup of the stored key rows of one platform.
 */
using Sellerix.PlatformVersions.DAL.Models;
using System.Collections.Generic;
using System.Linq;

namespace Sellerix.PlatformVersions.DAL.Repository.NpgsqlEF;

public class PlatformHashKeyRepository : IPlatformHashKeyRepository
{
    private readonly PlatformVersionsContext _context;

    public PlatformHashKeyRepository(PlatformVersionsContext context)
    {
        _context = context;
    }

    public List<PlatformHashKey> GetList(byte platform)
    {
        // The filter runs in the database. ToList materializes the rows, and a platform without
        // keys gives an empty list.
        return _context.PlatformHashKeys.Where(x => x.PlatformId == platform).ToList();
    }
}
