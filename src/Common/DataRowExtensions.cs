using System.Data;

namespace IxsaVo.Common
{
    public static class DataRowExtensions
    {
        /// <summary>
        /// Extension form of CommonMethods.GetItem: the row mapped onto a new T by column name.
        /// </summary>
        public static T GetItem<T>(this DataRow row) where T : new()
        {
            return CommonMethods.GetItem<T>(row);
        }
    }
}
