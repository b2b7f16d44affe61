using Microsoft.EntityFrameworkCore;

namespace Sellerix.PlatformVersions.DAL.Models;

/// <summary>
/// Версия приложения платформы
/// </summary>
[PrimaryKey(nameof(PlatformId), nameof(Version))]
public class ClientPlatformVersion
{
    public byte PlatformId { get; set; }

    public string Version { get; set; } = "";

    public bool IsAllowed { get; set; }

    /// <summary>
    /// Время последнего изменения в секундах Unix
    /// </summary>
    public int Created { get; set; }
}
