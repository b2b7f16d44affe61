/*
 * Contract for reading settings rows, either all at once as a key-to-value map or as a composable
 * query.
 */
using Sellerix.PlatformVersions.DAL.Models;
using System.Collections.Generic;
using System.Linq;

namespace Sellerix.PlatformVersions.DAL.Repository;

public interface ICustomSettingRepository
{
    /// <summary>
    /// Все настройки: ключ - значение
    /// </summary>
    Dictionary<int, string?> GetDictionary();

    IQueryable<CustomSetting> Query();
}
