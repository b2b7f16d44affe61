/*
 * Contract for loading the stored file hash rows of one platform and version.
 */
using Sellerix.PlatformVersions.DAL.Models;
using System.Collections.Generic;

namespace Sellerix.PlatformVersions.DAL.Repository;

public interface IFileHashKeyRepository
{
    List<FileHashKey> GetList(byte platform, string version);
}
