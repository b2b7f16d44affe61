/*
 * EF Core lookup of stored file hashes for one platform and version.
 */
using Sellerix.PlatformVersions.DAL.Models;
using System.Collections.Generic;
using System.Linq;

namespace Sellerix.PlatformVersions.DAL.Repository.NpgsqlEF;

public class FileHashKeyRepository : IFileHashKeyRepository
{
    private readonly PlatformVersionsContext _context;

    public FileHashKeyRepository(PlatformVersionsContext context)
    {
        _context = context;
    }

    public List<FileHashKey> GetList(byte platform, string version)
    {
        // Both conditions become the SQL WHERE clause. ToList runs the query immediately, and an
        // unknown platform and version pair yields an empty list.
        return _context.FileHashKeys.Where(x => x.PlatformId == platform && x.Version == version).ToList();
    }
}
