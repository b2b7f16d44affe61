using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace Sellerix.PlatformVersions.DAL.Models;

/// <summary>
/// Настройка: ключ 0 - режим обслуживания, ключ 1 - белый список IP-адресов
/// </summary>
public class CustomSetting
{
    [Key]
    [DatabaseGenerated(DatabaseGeneratedOption.None)]
    public int Key { get; set; }

    public string? Value { get; set; }
}
