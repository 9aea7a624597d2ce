using System.Collections.Generic;

namespace IxsaVo.Common
{
    /// <summary>
    /// What one Excel import did: rows saved and skipped, the lookups it created, and its messages.
    /// </summary>
    public class ExcelInventoryImportResult
    {
        public int Saved { get; set; }
        public int Skipped { get; set; }
        public List<string> CreatedItemTypes { get; set; } = new List<string>();
        public List<string> ExistingItemTypes { get; set; } = new List<string>();
        public List<string> CreatedZones { get; set; } = new List<string>();
        public List<string> CreatedAreas { get; set; } = new List<string>();
        public List<string> CreatedLevels { get; set; } = new List<string>();
        public bool UsedExistingSubLocation { get; set; }
        public List<string> Messages { get; set; } = new List<string>();
    }
}
