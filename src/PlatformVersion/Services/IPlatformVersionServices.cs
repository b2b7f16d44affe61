namespace Sellerix.PlatformVersion.Services;

public interface IPlatformVersionServices
{
    /// <summary>
    /// Режим обслуживания
    /// </summary>
    bool IsMaintenance { get; }

    /// <summary>
    /// Сверка IP-адреса с белым списком
    /// </summary>
    /// <param name="ipAddress">IP-адрес</param>
    /// <returns>true - IP-адрес в списке, false - не найден</returns>
    bool IsWhiteIP(string ipAddress);
    
    /// <summary>
    /// Обновление данных для сверок
    /// </summary>
    /// <returns>Кол-во внесенных изменений</returns>
    int CheckPlatformVersion();
    
    /// <summary>
    /// Проверка сверка версии платформы
    /// </summary>
    /// <param name="platform">id платформы</param>
    /// <param name="version">версия приложения</param>
    /// <return>true - значение найдено в списке, false - не найдено</return>
    bool IsValidClientPlatformVersion(byte platform, string version);
}
