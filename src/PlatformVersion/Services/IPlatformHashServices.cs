using System.Collections.Generic;

namespace Sellerix.PlatformVersion.Services;

public interface IPlatformHashServices
{
    /// <summary>
    /// Возвращает статус сверки ключей камер.
    /// </summary>
    bool IsValidHKeys(byte platform, byte[] key);

    /// <summary>
    /// Возвращает статус сверки хеш значения файлов
    /// </summary>
    bool IsValidFileHashes(byte platform, string version, Dictionary<string, byte[]> keys);
}
