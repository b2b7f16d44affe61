/*
 * Keeps an in-memory snapshot of the maintenance flag, the IP whitelist and the allowed client
 * versions per platform, and the query methods read that snapshot without touching the database.
 * CheckPlatformVersion is the only method that fills or refreshes the snapshot. Its first call
 * loads every allowed version, and later calls apply only rows newer than the last Created value
 * seen. Until it has run once, IsWhiteIP and IsValidClientPlatformVersion return false and
 * IsMaintenance stays false.
 */
using Microsoft.Extensions.Logging;
using Sellerix.ByteParser;
using Sellerix.Common;
using Sellerix.PlatformVersions.DAL.Repository;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Sellerix.PlatformVersion.Services;

public class PlatformVersionServices : IPlatformVersionServices
{
    private readonly ICustomSettingRepository _customSettingRepository;
    private readonly IPlatformVersionRepository _platformVersionRepository;
    private readonly ILogger<PlatformVersionServices> _logger;

    public PlatformVersionServices(
        ICustomSettingRepository customSettingRepository,
        IPlatformVersionRepository platformVersionRepository,
        ILogger<PlatformVersionServices> logger)
    {
        _customSettingRepository = customSettingRepository;
        _platformVersionRepository = platformVersionRepository;
        _logger = logger;
    }

    /// <summary>
    /// Режим обслуживания
    /// </summary>
    public bool IsMaintenance { get; private set; }

    private string[]? WhiteIPs { get; set; }

    /// <summary>
    /// Maps each platform id to the set of version strings currently allowed; null means the first
    /// load has not happened yet.
    /// </summary>
    private Dictionary<byte, HashSet<string>>? ClientPlatformVersions { get; set; }

    /// <summary>
    /// Highest Created value seen so far, used as the lower bound when asking the repository for
    /// newer rows.
    /// </summary>
    private int LastChangedPlatformVersion { get; set; }

    public bool IsWhiteIP(string ipAddress)
    {
        // Uses an exact string match; when no whitelist is loaded or it is empty, every address is
        // rejected.
        return WhiteIPs != null && WhiteIPs.Length > 0 && WhiteIPs.Contains(ipAddress);
    }

    public override string ToString()
    {
        string clientPlatformVersions = string.Join(", ", ClientPlatformVersions.Select(x => $"{{{x.Key} : [{string.Join(",", x.Value)}]}}"));
        return $"IsMaintenance={IsMaintenance}, AllowedVersions=[{clientPlatformVersions}]";
    }

    public int CheckPlatformVersion()
    {
        int changeAmount = 0;
        // Settings are keyed by number: key 0 holds the maintenance flag and key 1 holds the
        // comma- or space-separated whitelist.
        var keyValues = _customSettingRepository.GetDictionary();

        var maintenanceFlag = false;
        // bool.TryParse leaves maintenanceFlag false when the text does not parse, so a missing
        // value or text such as "yes" turns maintenance off, while "True" or "true" turns it on.
        if (keyValues.ContainsKey(0))
            bool.TryParse(keyValues[0], out maintenanceFlag);

        if (IsMaintenance != maintenanceFlag)
        {
            IsMaintenance = maintenanceFlag;
            changeAmount++;
        }

        string[]? newWhiteIps = null;
        if (keyValues.ContainsKey(1))
            newWhiteIps = keyValues[1]?.Split(new[] { ',', ' ' }, StringSplitOptions.RemoveEmptyEntries);

        // Если IP-адреса в белом списке поменялись
        if (BaseLibrary.StringArray.IsObjectsChanged(WhiteIPs, newWhiteIps))
        {
            WhiteIPs = newWhiteIps;
            changeAmount++;
        }


        // Если запрашиваем данные первый раз
        if (ClientPlatformVersions == null)
        {
            var platformVersions = _platformVersionRepository.GetAllowedList();

            // Заполняем словарь данными из БД по группам
            ClientPlatformVersions = platformVersions
                .GroupBy(p => p.PlatformId)
                .ToDictionary(x => x.Key, x => new HashSet<string>(x.Select(y => y.Version)));

            // Запоминаем время создания последней записи
            LastChangedPlatformVersion = platformVersions.Any() ? platformVersions.Max(x => x.Created) : CustomDate.Now;

            _logger.LogInformation("CheckPlatformVersion {0} - [{1}]", GetType().Name, ToString());
            changeAmount++;
        }
        else
        {
            // Получаем все записи, изменившиеся после времени последней проверки (<see cref="LastChangedPlatformVersion"/>) 
            var platformVersions = _platformVersionRepository.GetNewPlatformVersionsList(LastChangedPlatformVersion);

            if (platformVersions.Any())
            {
                foreach (var platformVersion in platformVersions)
                {
                    // Rows are applied in the order the repository returns them, so if one version
                    // appears as both allowed and disallowed in a batch, the later row wins.
                    if (platformVersion.IsAllowed) // Разрешенные версии
                    {
                        if (ClientPlatformVersions.ContainsKey(platformVersion.PlatformId)) // Если существует
                            ClientPlatformVersions[platformVersion.PlatformId].Add(platformVersion.Version);
                        else // Если такой платформы еще нет, то создаем
                            ClientPlatformVersions[platformVersion.PlatformId] = new HashSet<string> { platformVersion.Version };
                    }
                    else if (ClientPlatformVersions.ContainsKey(platformVersion.PlatformId)) // Запрещенные версии,
                        ClientPlatformVersions[platformVersion.PlatformId].Remove(platformVersion.Version); // если еще есть платформа в шаблоне проверки, то удаляем 
                }

                // The bound moves only when new rows arrived, so an empty batch keeps the previous
                // value.
                LastChangedPlatformVersion = platformVersions.Max(x => x.Created); // Запоминаем время создания последней записи

                _logger.LogInformation("CheckPlatformVersion {0} - [{1}]", GetType().Name, ToString());
                // The whole batch counts as one change, however many rows it held.
                changeAmount++;
            }
        }

        // The result ranges from 0 to 3, with one each for a maintenance change, a whitelist
        // change and a version load or batch; a first call that also turns maintenance on returns
        // at least 2.
        return changeAmount;
    }

    /// <summary>
    /// Проверка сверка версии платформы
    /// </summary>
    /// <param name="platform">id платформы</param>
    /// <param name="version">версия приложения</param>
    /// <return>true - значение найдено в списке, false - не найдено</return>
    public bool IsValidClientPlatformVersion(byte platform, string version)
    {
        // Before the first CheckPlatformVersion call, every version is rejected.
        if (ClientPlatformVersions == null)
            return false;

        return ClientPlatformVersions.ContainsKey(platform) && ClientPlatformVersions[platform].Contains(version);
    }
}
