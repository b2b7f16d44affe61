namespace Sellerix.PlatformVersions.DAL.Models;

/// <summary>
/// Ключ камеры платформы
/// </summary>
public class PlatformHashKey
{
    public int Id { get; set; }

    public byte PlatformId { get; set; }

    public byte[] HashCode { get; set; } = [];
}
