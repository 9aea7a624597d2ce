using IxsaVo.DAL;
using IxsaVo.Model;
using System;
using System.Linq;
using Xunit;

namespace IxsaVo.Tests
{
    public class DataLayerTests
    {
        [Fact]
        public void ZoneAreaAndLevelSavedOfflineAreListedByTheLocationPickers()
        {
            TestDb.Fresh();
            var zones = new InspectionZones();
            var areas = new InspectionAreas();
            var levels = new InspectionLevels();

            Assert.True(zones.InsertUpdateInspectionZonesSqlite(new Inspection_ZonesModel { ZoneName = "Drill Floor", RigID = 1, CreatedOn = DateTime.Now, ModifiedOn = DateTime.Now }) > 0);
            int mZoneId = zones.GetZoneOptionSetToSqlite().Single(o => o.Value == "Drill Floor").Id;
            Assert.True(areas.InsertUpdateInspectionAreasSqlite(new Inspection_AreasModel { AreaName = "North", mZoneID = mZoneId, CreatedOn = DateTime.Now, ModifiedOn = DateTime.Now }) > 0);
            int mAreaId = areas.GetAreaOptionSetToSqlite(mZoneId).Single(o => o.Value == "North").Id;
            Assert.True(levels.InsertUpdateInspectionLevelsSqlite(new InspectionLevelsModel { LevelName = "Level 2", mAreaID = mAreaId, CreatedOn = DateTime.Now, ModifiedOn = DateTime.Now }) > 0);

            Assert.Equal(new[] { "Level", "Level 2" }, levels.GetLevelOptionSetToSqlite(mAreaId).Select(o => o.Value));
            // Saved offline, so each row waits for the server's id and is offered to the sync.
            Assert.Equal(1, TestDb.Count("SELECT count(*) FROM Inspection_Zones WHERE ZoneID = 0 AND SyncId > 0"));
            Assert.Equal(1, TestDb.Count("SELECT count(*) FROM Inspection_Levels WHERE LevelId = 0"));
        }

        [Fact]
        public void SyncResultRowIsSavedAndCleared()
        {
            TestDb.Fresh();
            Assert.Equal(1, new SyncResult { SyncId = "7", EntityName = "Sync Items", EntityId = "7", ErrorMessage = "Level missing" }.Save());
            Assert.Equal(1, TestDb.Count("SELECT count(*) FROM SyncResult WHERE ErrorMessage = 'Level missing'"));

            new SyncResult().ClearAll();
            Assert.Equal(0, TestDb.Count("SELECT count(*) FROM SyncResult"));
        }
    }
}
