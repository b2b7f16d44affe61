using System.Linq;

namespace Sellerix.ByteParser;

public static class BaseLibrary
{
    public static class StringArray
    {
        /// <summary>
        /// Сравнение массивов строк с учетом порядка
        /// </summary>
        /// <returns>true - массивы различаются, false - оба null или совпадают</returns>
        public static bool IsObjectsChanged(string[]? oldItems, string[]? newItems)
        {
            if (oldItems == null || newItems == null)
                return oldItems != newItems;

            return !oldItems.SequenceEqual(newItems);
        }
    }
}
