/*
 * Checks hash values sent by a client against reference hashes loaded from two repositories: one
 * list of key hashes per platform, and one list of file-name hashes per platform and version. Each
 * check treats an empty reference list as nothing to enforce and returns true, so validation only
 * takes effect once rows exist for that platform or version.
 */
using Microsoft.Extensions.Logging;
using Sellerix.PlatformVersions.DAL.Repository;
using System.Collections.Generic;
using System.Linq;

namespace Sellerix.PlatformVersion.Services;

public class PlatformHashServices : IPlatformHashServices
{
    private readonly IPlatformHashKeyRepository _platformHashKeyRepository;
    private readonly IFileHashKeyRepository _fileHashKeyRepository;
    private readonly ILogger<PlatformHashServices> _logger;

    public PlatformHashServices(
        IPlatformHashKeyRepository platformHashKeyRepository,
        IFileHashKeyRepository fileHashKeyRepository,
        ILogger<PlatformHashServices> logger)
    {
        _platformHashKeyRepository = platformHashKeyRepository;
        _fileHashKeyRepository = fileHashKeyRepository;
        _logger = logger;
    }

    /// <summary>
    /// Возвращает статус сверки ключей камер. 
    /// </summary>
    public bool IsValidHKeys(byte platform, byte[] key)
    {
        var platformHashKeys = _platformHashKeyRepository.GetList(platform);
        // An empty list means no keys are registered for the platform, so any key passes, null
        // included.
        if (platformHashKeys.Count <= 0)
            return true;

        // Byte arrays are compared element by element, so a key {1,2} matches a stored {1,2} but
        // not {1,2,3}.
        return key != null && platformHashKeys.Any(x => x.HashCode.SequenceEqual(key));
    }

    /// <summary>
    /// Возвращает статус сверки хеш значения файлов 
    /// </summary>
    public bool IsValidFileHashes(byte platform, string version, Dictionary<string, byte[]> keys)
    {
        var items = _fileHashKeyRepository.GetList(platform, version);
        if (items.Count == 0)
            return true;

        if (keys.Count <= 0)
            return false;

        // Every submitted file must match one stored row by both name and hash; stored files that
        // the client did not send are not required.
        foreach (var key in keys)
        {
            if (!items.Any(x => x.FileName == key.Key && x.HashCode.SequenceEqual(key.Value)))
            {
                _logger.LogError($"File hashes key {key.Key} : {key.Value} not exist");
                return false;
            }
        }
        return true;
    }
}
