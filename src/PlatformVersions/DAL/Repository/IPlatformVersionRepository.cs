using Sellerix.PlatformVersions.DAL.Models;
using System.Collections.Generic;
using System.Linq;

namespace Sellerix.PlatformVersions.DAL.Repository;

public interface IPlatformVersionRepository
{
    /// <summary>
    /// Разрешенные версии
    /// </summary>
    List<ClientPlatformVersion> GetAllowedList();

    /// <summary>
    /// Версии, разрешенные и запрещенные, измененные после <paramref name="lastChanged"/>
    /// </summary>
    List<ClientPlatformVersion> GetNewPlatformVersionsList(int lastChanged);

    IQueryable<ClientPlatformVersion> Query(byte platform, string version, bool isAllowed);
}
