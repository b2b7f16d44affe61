using System;

namespace Sellerix.Common;

public static class CustomDate
{
    /// <summary>
    /// Текущее время в секундах Unix (UTC)
    /// </summary>
    public static int Now => (int)DateTimeOffset.UtcNow.ToUnixTimeSeconds();
}
