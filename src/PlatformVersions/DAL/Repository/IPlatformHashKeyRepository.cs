/*
 * Contract for loading every stored key row of one platform.
 */
using Sellerix.PlatformVersions.DAL.Models;
using System.Collections.Generic;

namespace Sellerix.PlatformVersions.DAL.Repository;

public interface IPlatformHashKeyRepository
{
    List<PlatformHashKey> GetList(byte platform);
}
