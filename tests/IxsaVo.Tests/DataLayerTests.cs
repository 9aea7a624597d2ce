/*
 * Exercises the local data classes directly. Each test starts from a fresh database made by
 * TestDb.Fresh and checks results with TestDb.Count, which runs a query and returns its first
 * value. The tests cover location rows saved offline, downloaded rows taking over offline rows of
 * the same name, prompt filtering by securing, and the sync result table.
 */
using IxsaVo.DAL;
using IxsaVo.Model;
using System;
using System.Collections.Generic;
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
            // The zone picker's option Id is the local id, and the area is saved under it; the
            // area and level below chain the same way.
            int mZoneId = zones.GetZoneOptionSetToSqlite().Single(o => o.Value == "Drill Floor").Id;
            Assert.True(areas.InsertUpdateInspectionAreasSqlite(new Inspection_AreasModel { AreaName = "North", mZoneID = mZoneId, CreatedOn = DateTime.Now, ModifiedOn = DateTime.Now }) > 0);
            int mAreaId = areas.GetAreaOptionSetToSqlite(mZoneId).Single(o => o.Value == "North").Id;
            Assert.True(levels.InsertUpdateInspectionLevelsSqlite(new InspectionLevelsModel { LevelName = "Level 2", mAreaID = mAreaId, CreatedOn = DateTime.Now, ModifiedOn = DateTime.Now }) > 0);

            // The area's level list is expected to be exactly "Level" followed by the level just
            // saved.
            Assert.Equal(new[] { "Level", "Level 2" }, levels.GetLevelOptionSetToSqlite(mAreaId).Select(o => o.Value));
            // Saved offline, so each row waits for the server's id and is offered to the sync.
            Assert.Equal(1, TestDb.Count("SELECT count(*) FROM Inspection_Zones WHERE ZoneID = 0 AND SyncId > 0"));
            Assert.Equal(1, TestDb.Count("SELECT count(*) FROM Inspection_Levels WHERE LevelId = 0"));
        }

        [Fact]
        public void DownloadedPromptAndStandardTakeOverTheOfflineRowOfTheSameName()
        {
            TestDb.Fresh();
            new ItemType().BulkInsertUpdateItemTypeSqlite(new List<ItemTypeModel> { new ItemTypeModel { ItemTypeID = 1, Name = "Light Fitting" } });
            new StandardType().BulkInsertUpdateStandardTypeSqlite(new List<StandardTypeModel> { new StandardTypeModel { StandardID = 1, StandardName = "Drops Reliable Securing" } });
            // Count reads the local id of the only item type here; the offline prompt and standard
            // are saved under that id before any server id is known.
            int mItemTypeId = (int)TestDb.Count("SELECT mItemTypeID FROM ItemType");
            new InspectionPrompt().InsertUpdateItemInspectionPromptSqlite(new Item_Inspection_PromptModel { Prompt = "Is the wire tied?", mItemTypeID = mItemTypeId });
            new Standard().InsertUpdateStandardSqlite(new StandardModel { Name = "Rev 04", mItemtypeID = mItemTypeId, mStandardtypeid = (int)TestDb.Count("SELECT mStandardID FROM StandardType") });

            // The downloaded rows carry server ids and name the item type and standard type by
            // their server id 1, with the same prompt text and standard name as the offline rows.
            new InspectionPrompt().BulkInsertionUpdateItemInspectionPromptSqlite(new List<Item_Inspection_PromptModel> { new Item_Inspection_PromptModel { inspectionpromptID = 9, Prompt = "Is the wire tied?", Reference = "RP 9", ItemTypeID = 1 } });
            new Standard().BulkInsertUpdateStandardSqlite(new List<StandardModel> { new StandardModel { StandardID = 5, Name = "Rev 04", ItemtypeID = 1, Standardtypeid = 1 } });

            Assert.Equal(1, TestDb.Count("SELECT count(*) FROM Item_Inspection_Prompt WHERE Reference = 'RP 9'"));
            Assert.Equal(1, TestDb.Count("SELECT count(*) FROM Standard WHERE StandardID = 5"));
            // Two rows in all shows the download updated the offline rows instead of adding new
            // ones beside them.
            Assert.Equal(2, TestDb.Count("SELECT (SELECT count(*) FROM Item_Inspection_Prompt) + (SELECT count(*) FROM Standard)"));
        }

        [Fact]
        public void PromptsOfThePickedSecuringAreListedWithoutAnItemType()
        {
            TestDb.Fresh();
            new PrimarySecuring().BulkInsertUpdatePrimarySecuringSqlite(new List<PrimarySecuringModel> { new PrimarySecuringModel { Id = 1, Name = "Bolted" }, new PrimarySecuringModel { Id = 2, Name = "Welded" } });
            new InspectionPrompt().BulkInsertionUpdateItemInspectionPromptSqlite(new List<Item_Inspection_PromptModel> {
                new Item_Inspection_PromptModel { inspectionpromptID = 10, Prompt = "Is the bolt locked?", PSId = 1 },
                new Item_Inspection_PromptModel { inspectionpromptID = 11, Prompt = "Is the weld sound?", PSId = 2 } });

            // Maps the securing's server id 1 to its local id, which is what the prompt query
            // takes.
            int mBolted = (int)TestDb.Count("SELECT mPSId FROM PrimarySecuring WHERE Id = 1");
            // With every other argument zero, only the prompt whose PSId is the Bolted securing is
            // expected back.
            Assert.Equal(new[] { "Is the bolt locked?" },
                new InspectionPrompt().GetPromptToSqlite(0, 0, mBolted, 0, 0).Rows.Cast<System.Data.DataRow>().Select(r => r["Prompt"].ToString()));
        }

        [Fact]
        public void SyncResultRowIsSavedAndCleared()
        {
            TestDb.Fresh();
            // Save is expected to return 1 for the single row it writes.
            Assert.Equal(1, new SyncResult { SyncId = "7", EntityName = "Sync Items", EntityId = "7", ErrorMessage = "Level missing" }.Save());
            Assert.Equal(1, TestDb.Count("SELECT count(*) FROM SyncResult WHERE ErrorMessage = 'Level missing'"));

            // ClearAll takes no filter and is expected to empty the table.
            new SyncResult().ClearAll();
            Assert.Equal(0, TestDb.Count("SELECT count(*) FROM SyncResult"));
        }
    }
}
