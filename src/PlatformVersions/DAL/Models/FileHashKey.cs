namespace Sellerix.PlatformVersions.DAL.Models;

/// <summary>
/// Хеш файла версии приложения платформы
/// </summary>
public class FileHashKey
{
    public int Id { get; set; }

    public byte PlatformId { get; set; }

    public string Version { get; set; } = "";

    public string FileName { get; set; } = "";

    public byte[] HashCode { get; set; } = [];
}
