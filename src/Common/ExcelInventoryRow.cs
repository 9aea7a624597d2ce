using System.Collections.Generic;


namespace IxsaVo.Common
{
    public class ExcelInventoryRow
    {
        public int ExcelRowNumber { get; set; }
        /// <summary>
        /// Starts null, so callers must assign it before adding entries.
        /// </summary>
        public Dictionary<string, string> Values { get; set; }
        /// <summary>
        /// Also null until assigned; nothing here creates the list.
        /// </summary>
        public List<byte[]> Images { get; set; }
    }
}
