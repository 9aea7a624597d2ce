/*
 * Shows the inspection location hierarchy as a three-tier tree of zones, areas and levels loaded
 * from the local SQLite store, and lets the user add, rename and delete entries at each tier. The
 * constructor builds the tree and a column of action buttons, then fills the tree by walking
 * zones, each zone's areas and each area's levels, tagging every node with a local id. Each button
 * handler reads the selected node's depth (0 zone, 1 area, 2 level) and its tag, writes the change
 * to SQLite first, and then sends it to the server through the matching Sync or DeleteSync call.
 * Deletes refuse a zone that still has areas, an area that still has levels, and a level that
 * still has inspection items. When there is no connection, deletes fall back to a local-only
 * delete. The single-row lookups and DataRow converters at the end feed the edit path.
 */
using IxsaVo.Common;
using IxsaVo.Controls;
using IxsaVo.DAL;
using IxsaVo.Model;
using IxsaVo.RequestModel;

using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SQLite;
using System.Linq;
using System.Windows.Forms;

namespace IxsaVo
{
    public partial class LocationsForm : Form
    {
        /// <summary>
        /// Used to insert and sync new zones, to look up a zone's id by name, and to sync zone
        /// edits. The separate _inspZone instance below handles loading, the local write during
        /// edits, and all zone deletes.
        /// </summary>
        InspectionZones inspectionZoneObject = new InspectionZones();
        InspectionZones _inspZone = new InspectionZones();
        InspectionAreas _inspArea = new InspectionAreas();
        InspectionLevels _insplevel = new InspectionLevels();
        /// <summary>
        /// Only the level delete check uses this, to find inspection items that still refer to a
        /// level.
        /// </summary>
        Inspection_Items _Items = new Inspection_Items();
        /// <summary>
        /// InitializeComponent must run first because it creates treeView1, which
        /// InitializeTreeView then resizes and GetZoneOptionSetToSqlite fills. The whole tree is
        /// therefore read from SQLite before the form is first shown.
        /// </summary>
        public LocationsForm()
        {
            InitializeComponent();
            InitializeTreeView();
            GetZoneOptionSetToSqlite();
        }
        /// <summary>
        /// Builds the action column in code rather than in the designer. The buttons start at y =
        /// 50 and are placed 50 pixels apart, each 45 high, so they sit at 50, 100, 150, 200 and
        /// 250 with 5-pixel gaps. The instruction label follows at 310.
        /// </summary>
        private void InitializeTreeView()
        {
            treeView1.Dock = DockStyle.Left;
            // Docking to the left makes the tree's height follow the client area, which replaces
            // the designer's 43-pixel height. With a width of 650 the tree ends ten pixels before
            // the button column at x = 660.
            treeView1.Width = 650; // Leave space for the buttons on the right
            #region  buttons
            Label lblActions = new Label
            {
                Text = "Actions",
                Location = new System.Drawing.Point(660, 20),
                Size = new System.Drawing.Size(150, 20),
                Font = new System.Drawing.Font("Arial", 12, System.Drawing.FontStyle.Bold),
                TextAlign = System.Drawing.ContentAlignment.MiddleCenter
            };
            this.Controls.Add(lblActions);
            // BtnAddZone_Click never reads the selection, so a new zone is always added at the
            // root, whatever node is selected.
            Button btnAddZone = new Button
            {
                Text = "Add Zone/Add Area",
                Location = new System.Drawing.Point(660, 50),
                Size = new System.Drawing.Size(150, 45),
                BackColor = System.Drawing.Color.FromArgb(29, 91, 137),
                FlatStyle = FlatStyle.Flat,
                Font = new System.Drawing.Font("Arial", 10, System.Drawing.FontStyle.Bold),
                ForeColor = System.Drawing.Color.White,
            };
            btnAddZone.FlatAppearance.BorderSize = 0;
            btnAddZone.Click += new EventHandler(BtnAddZone_Click);
            // Wired to BtnAddArea_Click, which accepts only a depth-0 zone node as the parent.
            Button btnAddArea = new Button
            {
                Text = "Add Area/Add Level",
                Location = new System.Drawing.Point(660, 100),
                Size = new System.Drawing.Size(150, 45),
                BackColor = System.Drawing.Color.FromArgb(29, 91, 137),
                FlatStyle = FlatStyle.Flat,
                Font = new System.Drawing.Font("Arial", 10, System.Drawing.FontStyle.Bold),
                ForeColor = System.Drawing.Color.White,
            };
            btnAddArea.FlatAppearance.BorderSize = 0;
            btnAddArea.Click += new EventHandler(BtnAddArea_Click);
            // Wired to BtnAddLevel_Click, which accepts only a depth-1 area node as the parent.
            Button btnAddLevel = new Button
            {
                Text = "Add Level",
                Location = new System.Drawing.Point(660, 150),
                Size = new System.Drawing.Size(150, 45),
                BackColor = System.Drawing.Color.FromArgb(29, 91, 137),
                FlatStyle = FlatStyle.Flat,
                Font = new System.Drawing.Font("Arial", 10, System.Drawing.FontStyle.Bold),
                ForeColor = System.Drawing.Color.White,
            };
            btnAddLevel.FlatAppearance.BorderSize = 0;
            btnAddLevel.Click += new EventHandler(BtnAddLevel_Click);
            // Delete and Edit dispatch on the selected node's depth, so each of them serves zones,
            // areas and levels alike.
            Button btnDelete = new Button
            {
                Text = "Delete",
                Location = new System.Drawing.Point(660, 200),
                Size = new System.Drawing.Size(150, 45),
                BackColor = System.Drawing.Color.FromArgb(29, 91, 137),
                FlatStyle = FlatStyle.Flat,
                Font = new System.Drawing.Font("Arial", 10, System.Drawing.FontStyle.Bold),
                ForeColor = System.Drawing.Color.White,
            };
            btnDelete.FlatAppearance.BorderSize = 0;
            btnDelete.Click += new EventHandler(BtnDelete_Click);
            Button btnEdit = new Button
            {
                Text = "Edit",
                Location = new System.Drawing.Point(660, 250),
                Size = new System.Drawing.Size(150, 45),
                BackColor = System.Drawing.Color.FromArgb(29, 91, 137),
                FlatStyle = FlatStyle.Flat,
                Font = new System.Drawing.Font("Arial", 10, System.Drawing.FontStyle.Bold),
                ForeColor = System.Drawing.Color.White,
            };
            btnEdit.FlatAppearance.BorderSize = 0;
            btnEdit.Click += new EventHandler(BtnEdit_Click);
            // AutoSize is off and the size is fixed at 150 by 100, so the long instruction wraps
            // inside the 150-pixel column.
            Label lblInstruction = new Label
            {
                Text = "Please Select Specific Zone, Area Or Level To Add, Edit Or Delete",
                Location = new System.Drawing.Point(660, 310),
                AutoSize = false,
                Size = new System.Drawing.Size(150, 100),
                Font = new System.Drawing.Font("Arial", 12, System.Drawing.FontStyle.Italic),
                ForeColor = System.Drawing.Color.Red,
                TextAlign = System.Drawing.ContentAlignment.MiddleCenter
            };
            // None of these controls is kept in a field. The handlers depend only on treeView1 and
            // its current selection.
            this.Controls.Add(lblInstruction);
            this.Controls.Add(btnAddZone);
            this.Controls.Add(btnAddArea);
            this.Controls.Add(btnAddLevel);
            this.Controls.Add(btnDelete);
            this.Controls.Add(btnEdit); 
            #endregion
        }
      
        // Get Zone Option Set
        private void GetZoneOptionSetToSqlite()
        {
            // Builds the tree depth-first: each zone's areas and levels are loaded before the next
            // zone is added. This issues one zone query, one area query per zone and one level
            // query per area. For example, 3 zones with 4 areas each cause 1 + 3 + 12 = 16
            // queries.
            List<OptionSet> zoneOpt = _inspZone.GetZoneOptionSetToSqlite();
            foreach (var zone in zoneOpt)
            {
                // Entries with Id 0 are skipped here and at the area and level tiers, so no node
                // created while loading carries a tag of 0.
                if (zone.Id == 0)
                    continue;
                TreeNode zoneNode = new TreeNode(zone.Value);
                // Later handlers read this tag back with Convert.ToInt32 and treat it as the
                // zone's local mZoneID.
                zoneNode.Tag = zone.Id; // Set the node tag to the corresponding zone ID
                treeView1.Nodes.Add(zoneNode);
                GetAreaOptionSetToSqlite(zone.Id, zoneNode); // Pass the zone ID and parent node
            }
            // Runs once, after the whole tree is built, so every zone's areas and levels are
            // visible when the form opens.
            treeView1.ExpandAll();
        }
     
        /// <summary>
        /// Called once for each loaded zone. It adds that zone's areas under parentZoneNode and
        /// descends into each area's levels before moving to the next area.
        /// </summary>
        private void GetAreaOptionSetToSqlite(int zoneId, TreeNode parentZoneNode)
        {
            List<OptionSet> areaOpt = _inspArea.GetAreaOptionSetToSqlite(zoneId);
            foreach (var area in areaOpt)
            {
                if (area.Id == 0)
                    continue;
                TreeNode areaNode = new TreeNode(area.Value);
                areaNode.Tag = area.Id; // Set the node tag to the corresponding area ID
                parentZoneNode.Nodes.Add(areaNode);
                GetLevelOptionSetToSqlite(area.Id, areaNode); // Pass the area ID and parent node
            }
        }

        /// <summary>
        /// This is the leaf tier: level nodes get no children, so the tree never goes deeper than
        /// depth 2. The Delete and Edit handlers rely on that when they map depth to zone, area or
        /// level.
        /// </summary>
        private void GetLevelOptionSetToSqlite(int areaId, TreeNode parentAreaNode)
        {
            List<OptionSet> levelOpt = _insplevel.GetLevelOptionSetToSqlite(areaId);
            foreach (var level in levelOpt)
            {
                if (level.Id == 0)
                    continue;
                TreeNode levelNode = new TreeNode(level.Value);
                levelNode.Tag = level.Id; // Set the node tag to the corresponding level ID
                parentAreaNode.Nodes.Add(levelNode);
            }
        }
        //Add Zone
        private void BtnAddZone_Click(object sender, EventArgs e)
        {
            // The user id is read once so that CreatedBy and ModifiedBy match. A null or empty
            // name from the dialog ends the handler with no message. Zone prompts pass true as the
            // third argument, while the area and level prompts pass false.
            String UserId = GetLoginParameter.UserId;
            (string zoneName, int zoneOrder) = Prompt.ShowDialog("Enter Zone Name", "Add Zone", true, "", 0);
            if (!String.IsNullOrEmpty(zoneName))
            {
                // RigID comes from FetchDataParam.rigId, which ties the new zone to the current
                // rig. CreatedOn and ModifiedOn come from two separate DateTime.Now reads, so they
                // can differ slightly.
                Inspection_ZonesModel data = new Inspection_ZonesModel
                {
                    RigID = FetchDataParam.rigId,
                    ZoneName = zoneName,
                    ZoneOrder = zoneOrder,
                    CreatedBy = UserId,
                    ModifiedBy = UserId,
                    CreatedOn = DateTime.Now,
                    ModifiedOn = DateTime.Now
                };
                try
                { 
                    // The local insert runs first, and its result decides the branch. A positive
                    // value with a connection syncs and then updates the tree. A positive value
                    // without a connection only updates the tree. A value of 0 or less reports
                    // failure.
                    int zoneId = inspectionZoneObject.InsertUpdateInspectionZonesSqlite(data);
                    if(zoneId > 0 && InternetConnection.CheckForInternetConnection())
                    {
                        List<InspectionZoneRequestModel> inspectionZoneRequestModel = new List<InspectionZoneRequestModel>
                        {
                            new InspectionZoneRequestModel
                            {
                                // ZoneID 0 presents the zone to the server as new. SyncId is read
                                // from data after the local insert, and Convert.ToInt32 turns a
                                // null SyncId into 0. Non-numeric text throws FormatException,
                                // which the catch below handles.
                                ZoneID = 0,
                                SyncId = Convert.ToInt32(data.SyncId),
                                ZoneName = data.ZoneName,
                                RigID = data.RigID,
                                ZoneOrder = data.ZoneOrder,
                                CreatedOn = data.CreatedOn,
                                ModifiedOn = data.ModifiedOn,
                                CreatedBy = new UserInfo { Id = data.CreatedBy },
                                ModifiedBy = new UserInfo { Id = data.ModifiedBy }
                            }
                        };
                        // The success message follows the Sync call directly. No value returned
                        // from Sync is checked here.
                        inspectionZoneObject.Sync(inspectionZoneRequestModel);
                        MessageBox.Show("Saved Successfully...");
                        // The node's tag comes from a lookup by name, not from the insert's return
                        // value. If the lookup yields 0, the zone is saved but gets no node until
                        // the form is opened again and the tree reloads.
                        int mZoneIdZone = inspectionZoneObject.GetZoneIdByName(zoneName);
                        if (mZoneIdZone != 0)
                        {
                            TreeNode zoneNode = new TreeNode(zoneName);
                            zoneNode.Tag = mZoneIdZone; // Set the tag with the mZoneID
                            treeView1.Nodes.Add(zoneNode);
                            treeView1.ExpandAll();
                        }
                    }
                    else if (zoneId > 0)
                    {
                        // This is the offline branch: the same name lookup and tree update, but no
                        // server request. The zone therefore exists only in SQLite after this
                        // branch.
                        int mZoneId = inspectionZoneObject.GetZoneIdByName(zoneName);
                        if (mZoneId != 0)
                        {
                            TreeNode zoneNode = new TreeNode(zoneName);
                            zoneNode.Tag = mZoneId;
                            treeView1.Nodes.Add(zoneNode);
                            treeView1.ExpandAll();
                        }
                        MessageBox.Show("Offline Zone saved successfully!"); 
                    } 
                    else
                    {
                        // Reached when the local insert returns 0 or less. Nothing is synced and
                        // the tree is unchanged.
                        MessageBox.Show("Failed to Add.");
                    }
                }
                catch (Exception ex)
                {
                    // Exceptions from the insert, the connectivity check, Convert, Sync or the
                    // name lookup all end here. The zone may therefore already be stored locally
                    // when this failure message appears.
                    MessageBox.Show("Failed to Add.\n" + ex.Message);
                }
            }
        }  

        //Add Area
        private void BtnAddArea_Click(object sender, EventArgs e)
        {
            // Only a depth-0 node is accepted. No selection, or a node at any other depth, falls
            // through to the final else and its message.
            TreeNode selectedNode = treeView1.SelectedNode;
            if (selectedNode != null && selectedNode.Level == 0) // Check if zone is selected
            {
                // Convert.ToInt32 maps a null tag to 0, and the check below rejects 0.
                int mZoneID = Convert.ToInt32(selectedNode.Tag);
                if (mZoneID <= 0) // Check if mZoneID is valid
                {
                    MessageBox.Show("Please select a valid Zone first.");
                    return;
                }
                (string areaName, int areaOrder) = Prompt.ShowDialog("Enter Area Name", "Add Area", false, "", 0);
                // Unlike Add Zone, an empty name here produces a message before returning.
                if (string.IsNullOrEmpty(areaName))
                {
                    MessageBox.Show("Please Enter Area Name");
                    return;
                }
                else
                {
                    // Duplicates are checked within the selected zone only, so the same area name
                    // may exist under a different mZoneID.
                    bool isExists = _inspArea.IsExists(areaName, mZoneID);
                    if (isExists)
                    {
                        MessageBox.Show("This Area Already Exists. Please Enter Another");
                        return;
                    }
                    else
                    {
                        int zoneId = _inspArea.GetZoneIdByPK(mZoneID);//get zone id by pk
                        // IsSynced starts false. ZoneName is copied from the selected node's
                        // caption rather than read from the database.
                        Inspection_AreasModel data = new Inspection_AreasModel
                        {
                            AreaName = areaName,
                            ZoneID = zoneId,
                            mZoneID = mZoneID,//store local zone id to create relation
                            IsSynced = false,
                            ZoneName = selectedNode.Text,//store zone name in local 
                            CreatedBy = GetLoginParameter.UserId,
                            ModifiedBy = GetLoginParameter.UserId,
                            CreatedOn = DateTime.Now,
                            ModifiedOn = DateTime.Now
                        };
                        try
                        {
                            // Follows the same flow as adding a zone: the local insert first, the
                            // server request only when the insert returned a positive id and a
                            // connection is found, and a tree update in both positive branches.
                            int areaId = _inspArea.InsertUpdateInspectionAreasSqlite(data);
                            if(areaId > 0 && InternetConnection.CheckForInternetConnection())
                            {
                                List<InspectionAreaRequestModel> inspectionAreaRequestModel = new List<InspectionAreaRequestModel>
                                {
                                    new InspectionAreaRequestModel
                                    {
                                        // AreaId 0 marks the area as new to the server. The
                                        // creator and modifier are sent twice: as UserInfo objects
                                        // and as plain id strings.
                                        AreaId = 0,
                                        SyncId = Convert.ToInt32(data.SyncId),
                                        AreaName = data.AreaName,
                                        ZoneID = data.ZoneID, //send server preserved table id to create relation
                                        ZoneName = data.ZoneName, //for getting zone name in server
                                        CreatedOn = data.CreatedOn,
                                        ModifiedOn = data.ModifiedOn,
                                        CreatedBy = new UserInfo { Id = data.CreatedBy },
                                        ModifiedBy = new UserInfo { Id = data.ModifiedBy },
                                        CreatedById  = data.CreatedBy,
                                        ModifiedById  = data.ModifiedBy,
                                    }
                                };
                                _inspArea.Sync(inspectionAreaRequestModel);
                                // The node tag is taken from data.mAreaId after the insert, not
                                // from areaId. The node is added only when that value is positive.
                                // With 0, the area is saved but appears only after the tree
                                // reloads.
                                int mAreaId = data.mAreaId;
                                if (mAreaId > 0)
                                {
                                    TreeNode newAreaNode = new TreeNode(data.AreaName);
                                    newAreaNode.Tag = mAreaId; // Set the tag with the mAreaId
                                    selectedNode.Nodes.Add(newAreaNode);
                                    selectedNode.Expand(); // Expand to show the new area
                                }
                                MessageBox.Show("Saved Successfully ...");
                            } else if (areaId > 0)
                            {
                                // This is the offline branch: the same tree update and message,
                                // with no server request.
                                int mAreaId = data.mAreaId;
                                if (mAreaId > 0)
                                {
                                    TreeNode newAreaNode = new TreeNode(data.AreaName);
                                    newAreaNode.Tag = mAreaId; // Set the tag with the mAreaId
                                    selectedNode.Nodes.Add(newAreaNode);
                                    selectedNode.Expand(); // Expand to show the new area
                                }
                                MessageBox.Show("Saved Successfully ...");

                            }
                            else
                            {
                                // Reached when the local insert returns 0 or less. Nothing is
                                // added to the tree.
                                MessageBox.Show("Failed to Add.");
                            }
                        }
                        catch (System.Exception ex)
                        {
                            MessageBox.Show("Failed to Add.\n" + ex.Message);
                        }
                        finally
                        {
                            // Runs after every save outcome, including exceptions, so the next add
                            // needs a fresh selection. The early returns above this try skip it
                            // and leave the zone selected.
                            treeView1.SelectedNode = null;
                        }
                    }
                }
            }
            else
            {
                MessageBox.Show("Select a Zone to add an Area.");
            }
        }

        //Add Area Level
        private void BtnAddLevel_Click(object sender, EventArgs e)
        {
            // Mirrors BtnAddArea_Click one tier lower: it requires a depth-1 area node and uses
            // that node's tag as mAreaId.
            TreeNode selectedNode = treeView1.SelectedNode;
            if (selectedNode != null && selectedNode.Level == 1) // Check if area is selected
            {
                int mAreaId = Convert.ToInt32(selectedNode.Tag); // Retrieve the mAreaId from the tag
                if (mAreaId <= 0) // Check if mAreaId is valid
                {
                    MessageBox.Show("Please select a valid Area first.");
                    return;
                }
                (string levelName, int levelOrder) = Prompt.ShowDialog("Enter Level Name", "Add Level", false, "", 0);
                if (string.IsNullOrEmpty(levelName))
                {
                    MessageBox.Show("Please Enter Level Name");
                    return;
                }
                else
                {
                    // Duplicate names are checked only within the selected area.
                    bool isExists = _insplevel.IsExists(levelName, mAreaId);
                    if (isExists)
                    {
                        MessageBox.Show("This Level Already Exists. Please Enter Another");
                        return;
                    }
                    else
                    {
                        int areaId = _insplevel.GetAreaIdByPK(mAreaId);//get areaid by pk
                        // IsSynced starts false. A level stores no name of its parent and no
                        // order, only the two area keys.
                        InspectionLevelsModel data = new InspectionLevelsModel()
                        {
                           LevelName = levelName,
                           AreaID = areaId,
                           mAreaID = mAreaId,//store local area id to create relation
                           IsSynced = false,                           
                           CreatedBy = GetLoginParameter.UserId,
                           ModifiedBy = GetLoginParameter.UserId,
                           CreatedOn = DateTime.Now,
                           ModifiedOn = DateTime.Now
                        };
                        try
                        {
                            // A positive levelId means the local insert succeeded. The online
                            // branch sends the request first and then updates the tree exactly as
                            // the offline branch does.
                            int levelId = _insplevel.InsertUpdateInspectionLevelsSqlite(data);
                            if(levelId > 0 && InternetConnection.CheckForInternetConnection())
                            {
                                List<InspectionLevelRequestModel> inspectionLevelRequestModel = new List<InspectionLevelRequestModel>
                                {
                                    new InspectionLevelRequestModel
                                    {
                                        // LevelId 0 marks the level as new to the server. AreaID
                                        // is the looked-up server-side parent key, not the local
                                        // one.
                                        LevelId = 0,
                                        SyncId = Convert.ToInt32(data.SyncId),
                                        LevelName = data.LevelName,
                                        AreaID = data.AreaID, //send server preserved table id to create relation
                                        CreatedOn = data.CreatedOn,
                                        ModifiedOn = data.ModifiedOn,
                                        CreatedBy = new UserInfo { Id = data.CreatedBy },
                                        ModifiedBy = new UserInfo { Id = data.ModifiedBy },
                                        CreatedById = data.CreatedBy,
                                        ModifiedById = data.ModifiedBy,
                                    }
                                };
                                _insplevel.Sync(inspectionLevelRequestModel);
                                // As with areas, the tag comes from data.mLevelId after the
                                // insert, and the node is added only when that value is positive.
                                int mLevelId = data.mLevelId;
                                if (mLevelId > 0)
                                {
                                    TreeNode newLevelNode = new TreeNode(data.LevelName);
                                    newLevelNode.Tag = mLevelId; // Set the tag with the mLevelId
                                    selectedNode.Nodes.Add(newLevelNode);
                                    selectedNode.Expand(); // Expand to show the new level
                                }
                                MessageBox.Show("Saved Successfully...");
                            } else if (levelId > 0)
                            {
                                // This is the offline branch: the same tree update, with no server
                                // request.
                                int mLevelId = data.mLevelId;
                                if (mLevelId > 0)
                                {
                                    TreeNode newLevelNode = new TreeNode(data.LevelName);
                                    newLevelNode.Tag = mLevelId; // Set the tag with the mLevelId
                                    selectedNode.Nodes.Add(newLevelNode);
                                    selectedNode.Expand(); // Expand to show the new level
                                }
                                MessageBox.Show("Saved Successfully ...");

                            }
                            else
                            {
                                MessageBox.Show("Failed to Add Level.");
                            }
                        }
                        catch (System.Exception ex)
                        {
                            // There is no finally block here, so the area stays selected after a
                            // level is added. Several levels can therefore be added to it in a
                            // row.
                            MessageBox.Show("Failed to Add Level.\n" + ex.Message);
                        }
                    }
                }

            }
            else
            {
                MessageBox.Show("Select an Area to add a Level.");
            }
        }
        //Delete
        private void BtnDelete_Click(object sender, EventArgs e)
        {
            // The handler acts only after a Yes confirmation. Any other answer leaves both the
            // data and the tree untouched.
            TreeNode selectedNode = treeView1.SelectedNode;
            if (selectedNode != null)
            {
                DialogResult result = MessageBox.Show("Are you sure you want to permanently delete the selected record?", "Confirm Delete", MessageBoxButtons.YesNo);
                if (result == DialogResult.Yes)
                {
                    try
                    {
                        // Stays false for depths other than 0 to 2 and whenever a delete helper
                        // refuses or fails. In that case the node remains in the tree, and only
                        // the helper's own message has been shown.
                        bool isDeleted = false;
                        if (selectedNode.Level == 0) // Zone
                        {
                            int mZoneID = Convert.ToInt32(selectedNode.Tag);
                            isDeleted = DeleteZone(mZoneID);
                        }
                        else if (selectedNode.Level == 1) // Area
                        {
                            int mAreaId = Convert.ToInt32(selectedNode.Tag);
                            isDeleted = DeleteArea(mAreaId);
                        }
                        else if (selectedNode.Level == 2) // Level
                        {
                            int mLevelId = Convert.ToInt32(selectedNode.Tag);
                            isDeleted = DeleteLevel(mLevelId);
                        }
                        if (isDeleted)
                        {
                            // The view changes only after a helper returned true, which keeps the
                            // tree in step with what was deleted.
                            treeView1.Nodes.Remove(selectedNode);
                            MessageBox.Show("Deleted successfully.");
                        }
                    }
                    catch (Exception ex)
                    {
                        // Catches exceptions thrown by any delete helper, including its database
                        // and sync calls. The node stays in the tree in that case.
                        MessageBox.Show("Failed to delete node.\n" + ex.Message);
                    }
                }
            }
            else
            {
                // Reached when nothing is selected. No confirmation is asked.
                MessageBox.Show("Select a node to delete.");
            }
        }

        // Delete Zone
        private bool DeleteZone(int mZoneId)
        {
            // Check for related areas
            List<int> relatedAreaIds = _inspArea.GetAreaIdsByZoneId(mZoneId);
            // A zone with any area left under it is refused. Because an area in turn cannot be
            // deleted while it has levels, removal always proceeds bottom-up: levels, then areas,
            // then the zone.
            if (relatedAreaIds.Count > 0)
            {
                MessageBox.Show("Unable to delete the selected zone. One or more areas are associated with it. Please delete the associated areas before deleting this zone.", "Delete Error", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return false; // Indicate failure
            }

            // If no related areas, proceed with sync and local deletion
            return DeleteZoneFromServer(mZoneId);
        }

        //Delete Area
        private bool DeleteArea(int mAreaId)
        {
            // Check for related Levels
            List<int> relatedLevelIds = _insplevel.GetLevelIdsByAreaId(mAreaId);
            // An area with any level left under it is refused, for the same bottom-up rule as
            // zones.
            if (relatedLevelIds.Count > 0)
            {
                MessageBox.Show("Unable to delete the selected Area. One or more Levels are associated with it. Please delete the associated Levels before deleting this Area.", "Delete Error", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return false; // Indicate failure
            }

            // If no related Levels, proceed with sync and local deletion
            return DeleteAreaFromServer(mAreaId);
        }

        /// <summary>
        /// Levels have no child tier in this tree. The check that blocks deleting a level, based on
        /// inspection items, happens in DeleteLevelFromServer.
        /// </summary>
        private bool DeleteLevel(int mLevelId)
        {
            // Proceed with sync and local deletion
            return DeleteLevelFromServer(mLevelId);
        }


        /// <summary>
        /// Online, this sends the server ids of the zone's sync rows to DeleteSync, and a non-empty
        /// result drives the local delete. Offline, it removes the row locally by its local id and
        /// sends nothing. Both successful paths return true.
        /// </summary>
        private bool DeleteZoneFromServer(int mzoneId)
        {
            List<Inspection_ZonesModel> inspectionZones = _inspZone.GetSyncInspectionZones(mzoneId);
            // Entity.Id carries the server ZoneID, not the local key. An empty query result gives
            // an empty list, which is still passed to DeleteSync when online.
            List<Entity> entities = inspectionZones.Select(zone => new Entity { Id = zone.ZoneID }).ToList();

            if (InternetConnection.CheckForInternetConnection())
            {
                List<SyncResult> syncResults = _inspZone.DeleteSync(entities);
                // A null or empty result counts as failure: nothing is deleted locally, the user
                // sees the message, and the caller keeps the node.
                if (syncResults != null && syncResults.Count > 0)
                {
                    _inspZone.DeleteInspectionZonesAfterSyncSqlite(syncResults);
                    return true;
                }
                else
                {
                    MessageBox.Show("Failed to delete zone.");
                    return false;
                }
            }
            else
            {
                // The offline delete is followed by true without any check of its effect, so the
                // caller removes the node from the tree.
                _inspZone.DeleteInspectionZonesOffLineSqlite(mzoneId);
                return true;
            }
        }

        /// <summary>
        /// Follows the same pattern as DeleteZoneFromServer, with Entity.Id carrying the server
        /// AreaId of each sync row.
        /// </summary>
        private bool DeleteAreaFromServer(int mareaId)
        {
            List<Inspection_AreasModel> inspectionAreas = _inspArea.GetSyncInspectionAreas(mareaId);
            List<Entity> entities = inspectionAreas.Select(area => new Entity { Id = area.AreaId }).ToList();

            if (InternetConnection.CheckForInternetConnection())
            {
                List<SyncResult> syncResults = _inspArea.DeleteSync(entities);
                if (syncResults != null && syncResults.Count > 0)
                {
                    _inspArea.DeleteInspectionAreasAfterSyncSqlite(syncResults);
                    return true;
                }
                else
                {
                    MessageBox.Show("Failed to delete area.");
                    return false;
                }
            }
            else
            {
                _inspArea.DeleteInspectionAreaOffLineSqlite(mareaId);
                return true;
            }
        }

        /// <summary>
        /// Unlike zones and areas, the blocking check for levels lives here. The sync rows are
        /// queried only on the online path.
        /// </summary>
        private bool DeleteLevelFromServer(int mlevelId)
        {
            List<Inspection_ItemsModel> Inspections = _Items.GetItemInspectionsByLevelId(mlevelId);
            // Any inspection item linked to the level blocks the delete, whether or not a
            // connection is available.
            if (Inspections != null && Inspections.Count > 0)
            {
                MessageBox.Show("Cannot delete the level. There are inspections associated with this level.", "Delete Error", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return false;
            }
            else
            {
                if (InternetConnection.CheckForInternetConnection())
                {
                    List<InspectionLevelsModel> inspectionLevels = _insplevel.GetSyncInspectionLevels(mlevelId);
                    // Entity.Id carries the server LevelId of each sync row for the level.
                    List<Entity> entities = inspectionLevels.Select(level => new Entity { Id = level.LevelId }).ToList();

                    List<SyncResult> syncResults = _insplevel.DeleteSync(entities);
                    // As with zones and areas, a null or empty result means nothing is removed
                    // locally.
                    if (syncResults != null && syncResults.Count > 0)
                    {
                        _insplevel.DeleteInspectionLvlAfterSyncSqlite(syncResults);
                        return true;
                    }
                    else
                    {
                        MessageBox.Show("Failed to delete level.");
                        return false;
                    }
                }
                else
                {
                    // Offline mode: delete the record locally without syncing
                    _insplevel.DeleteInspectionLevelOffLineSqlite(mlevelId);
                    // Returning true lets the caller remove the node, even though the server has
                    // not been told about this delete.
                    return true;
                }
            }
        }

        //Edit
        private void BtnEdit_Click(object sender, EventArgs e)
        {
            // Each depth builds an updated model from the stored row plus the new name, writes it
            // to SQLite, and only after a positive local result calls Sync and renames the node.
            // This path makes no connectivity check before calling Sync.
            TreeNode selectedNode = treeView1.SelectedNode;
            if (selectedNode != null)
            {
                if (selectedNode.Level == 0)
                {
                    // The zone row is read before the prompt so that its stored order can prefill
                    // the dialog. A NULL ZoneOrder is shown as 0.
                    int mZoneId = Convert.ToInt32(selectedNode.Tag);
                    if(mZoneId > 0)
                    {
                        Inspection_ZonesModel zone = GetZoneById(mZoneId);
                        (string zoneName, int zoneOrder) = Prompt.ShowDialog("Enter new name", "Edit Zone", true, selectedNode.Text, zone?.ZoneOrder ?? 0);
                        if (!string.IsNullOrEmpty(zoneName))
                        {
                            // GetZoneById returns null both when no row matches and after a logged
                            // exception. Either case is reported only after the user has typed a
                            // name.
                            if (zone != null)
                            {
                                // The server ZoneID, mZoneID, RigID, SyncId and the creation
                                // fields are carried over from the stored row. Only the name,
                                // order, ModifiedOn and ModifiedBy take new values.
                                Inspection_ZonesModel updatedZone = new Inspection_ZonesModel
                                {
                                    ZoneID = zone.ZoneID,
                                    mZoneID = zone.mZoneID,
                                    ZoneName = zoneName,
                                    ZoneOrder = zoneOrder,
                                    RigID = zone.RigID,
                                    CreatedOn = zone.CreatedOn,
                                    CreatedBy = zone.CreatedBy,
                                    CreatedById = zone.CreatedById,
                                    ModifiedOn = DateTime.Now,
                                    ModifiedBy = GetLoginParameter.UserId,
                                    ModifiedById = zone.ModifiedById,
                                    SyncId = zone.SyncId
                                };

                                // ZoneID is the existing server id here, unlike the 0 that is sent
                                // when adding a zone.
                                InspectionZoneRequestModel inspectionZoneRequestModel = new InspectionZoneRequestModel
                                {
                                    ZoneID = updatedZone.ZoneID,
                                    ZoneName = updatedZone.ZoneName,
                                    RigID = updatedZone.RigID,
                                    ZoneOrder = updatedZone.ZoneOrder,
                                    CreatedOn = updatedZone.CreatedOn,
                                    ModifiedOn = updatedZone.ModifiedOn,
                                    SyncId = Convert.ToInt32(updatedZone.SyncId),
                                    CreatedBy = new UserInfo { Id = updatedZone.CreatedBy},
                                    ModifiedBy = new UserInfo { Id = updatedZone.ModifiedBy }
                                };
                                List<InspectionZoneRequestModel> updatedZones = new List<InspectionZoneRequestModel>()
                                {
                                   inspectionZoneRequestModel
                                };
                                // The local write goes through _inspZone, while the sync below
                                // goes through inspectionZoneObject.
                                int RtVal = _inspZone.InsertUpdateInspectionZonesSqlite(updatedZone);
                                if (RtVal > 0)
                                {
                                    inspectionZoneObject.Sync(updatedZones);
                                    // Only the caption changes. The tag, and so the local key,
                                    // stays the same.
                                    selectedNode.Text = zoneName;
                                    MessageBox.Show("Zone updated successfully.");
                                }
                                else
                                {
                                    MessageBox.Show("Error updating Zone. Please try again.");
                                }

                            }
                            else
                            {
                                MessageBox.Show("Zone not found. Please try again.");
                            }
                        }
                    } else
                    {
                        MessageBox.Show("Invalid Zone ID. Please select a valid Zone.");
                    }
                }
                else if (selectedNode.Level == 1)
                {
                    // For an area node, Parent is the zone node, so its tag is the zone's local
                    // key. The server ZoneID is looked up before the keys are validated.
                    int mZoneId = Convert.ToInt32(selectedNode.Parent.Tag);
                    int mAreaId = Convert.ToInt32(selectedNode.Tag);
                    int zoneId = _inspArea.GetZoneIdByPK(mZoneId);//get zone id by pk
                    if (mZoneId > 0 && mAreaId > 0)
                    {
                        (string areaName, int areaOrder) = Prompt.ShowDialog("Enter new name", "Edit Area", false, selectedNode.Text, 0);
                        if (!string.IsNullOrEmpty(areaName))
                        {
                            // Unlike the zone branch, the row is read after the prompt, and the
                            // prompt's default order is always 0.
                            Inspection_AreasModel area = GetAreaById(mAreaId);

                            if (area != null)
                            {
                                // CreatedOn is copied from the stored area. CreatedBy and ModifiedBy are both
                                // taken from CreatedById, which mirrors the CreatedBy column.
                                Inspection_AreasModel updatedArea = new Inspection_AreasModel
                                {
                                    AreaId = area.AreaId,
                                    mAreaId = area.mAreaId,
                                    AreaName = areaName,
                                    ZoneID = zoneId,
                                    mZoneID = mZoneId,
                                    ZoneName = selectedNode.Parent.Text,//get zone name;
                                    CreatedOn = area.CreatedOn,
                                    CreatedBy = area.CreatedById,
                                    CreatedById = area.CreatedById,
                                    ModifiedOn = DateTime.Now,
                                    ModifiedBy = area.CreatedById,
                                    ModifiedById = area.ModifiedById,
                                    SyncId = area.SyncId
                                };
                                // The request names the current login as both creator and
                                // modifier, regardless of the stored user fields.
                                InspectionAreaRequestModel inspectionAreaRequestModel = new InspectionAreaRequestModel
                                {
                                    AreaId = updatedArea.AreaId,
                                    SyncId = Convert.ToInt32(updatedArea.SyncId),
                                    AreaName = updatedArea.AreaName,
                                    ZoneID = updatedArea.ZoneID,
                                    ZoneName = updatedArea.ZoneName,
                                    CreatedOn = updatedArea.CreatedOn,
                                    ModifiedOn = updatedArea.ModifiedOn,
                                    CreatedBy = new UserInfo { Id = GetLoginParameter.UserId },
                                    ModifiedBy = new UserInfo { Id = GetLoginParameter.UserId }
                                };
                                List<InspectionAreaRequestModel> updatedAreas = new List<InspectionAreaRequestModel>()
                                {
                                   inspectionAreaRequestModel
                                };
                                // A positive result is required before the server request is sent
                                // and the node is renamed.
                                int RtVal = _inspArea.InsertUpdateInspectionAreasSqlite(updatedArea);
                                if (RtVal > 0)
                                {
                                    _inspArea.Sync(updatedAreas);
                                    selectedNode.Text = areaName;
                                    MessageBox.Show("Area updated successfully.");
                                }
                                else
                                {
                                    MessageBox.Show("Error updating Area. Please try again.");
                                }
                            }
                            else
                            {
                                MessageBox.Show("Area not found. Please try again.");
                            }
                        }
                    }
                    else
                    {
                        MessageBox.Show("Invalid Zone ID or Area ID. Please select a valid Zone and Area.");
                    }
                }
                else if (selectedNode.Level == 2)
                {
                    // For a level node, Parent.Tag is the tag of its area node. Both tags are
                    // checked only for being positive before the prompt.
                    int mZoneId = Convert.ToInt32(selectedNode.Parent.Tag);
                    int mLevelId = Convert.ToInt32(selectedNode.Tag);
                    if (mZoneId > 0 && mLevelId > 0)
                    {
                        (string levelName, int levelOrder) = Prompt.ShowDialog("Enter new name", "Edit Level", false, selectedNode.Text, 0);
                        if (!string.IsNullOrEmpty(levelName))
                        {
                            InspectionLevelsModel level = GetLevelById(mLevelId);
                            if (level != null)
                            {
                                // AreaID and mAreaID come from the stored row rather than from the
                                // tree, so the level keeps its parent. ModifiedById takes the
                                // current user, while ModifiedBy keeps the stored value.
                                InspectionLevelsModel updatedLevel = new InspectionLevelsModel
                                {
                                    LevelId = level.LevelId,
                                    LevelName = levelName,
                                    AreaID = level.AreaID,
                                    mAreaID = level.mAreaID,
                                    mLevelId = level.mLevelId,
                                    CreatedOn = level.CreatedOn,
                                    CreatedBy = level.CreatedBy,
                                    ModifiedBy = level.ModifiedBy,
                                    CreatedById = level.CreatedById,
                                    ModifiedOn = DateTime.Now,
                                    ModifiedById = GetLoginParameter.UserId,
                                    SyncId = level.SyncId
                                };
                                // As for areas, the request names the current login as both
                                // creator and modifier.
                                InspectionLevelRequestModel inspectionLevelRequestModel = new InspectionLevelRequestModel
                                {
                                    LevelId = updatedLevel.LevelId,
                                    SyncId = Convert.ToInt32(updatedLevel.SyncId),
                                    LevelName = updatedLevel.LevelName,
                                    AreaID = updatedLevel.AreaID,
                                    CreatedOn = updatedLevel.CreatedOn,
                                    ModifiedOn = updatedLevel.ModifiedOn,
                                    CreatedBy = new UserInfo { Id = GetLoginParameter.UserId },
                                    ModifiedBy = new UserInfo { Id = GetLoginParameter.UserId }
                                };
                                List<InspectionLevelRequestModel> updatedLevels = new List<InspectionLevelRequestModel>()
                                {
                                   inspectionLevelRequestModel
                                };
                                // The level is renamed in the tree only when this local write
                                // returns a positive value.
                                int RtVal = _insplevel.InsertUpdateInspectionLevelsSqlite(updatedLevel);
                                if (RtVal > 0)
                                {
                                    _insplevel.Sync(updatedLevels);
                                    selectedNode.Text = levelName;
                                    MessageBox.Show("Level updated successfully.");
                                }
                                else
                                {
                                    MessageBox.Show("Error updating Level. Please try again.");
                                }
                            }
                            else
                            {
                                MessageBox.Show("Level not found. Please try again.");
                            }
                        }
                    }
                }
                else
                {
                    // A depth beyond 2 cannot come from the tree built here. It gets the same
                    // message as having no selection.
                    MessageBox.Show("Select a Zone , Area or Level to edit.");
                    return;
                }
            }
            else
            {
                MessageBox.Show("Select a Zone , Area or Level to edit.");
                return;
            }
        }

        //Sqlite
        #region 
        public static Inspection_ZonesModel DataRowToInspectionZonesModel(DataRow row)
        {
            // mZoneID is read as long and narrowed with Convert.ToInt32, which throws
            // OverflowException above 2,147,483,647. Field<int> for ZoneID and RigID throws if the
            // column is NULL, while ZoneOrder uses int? so a NULL becomes null. CreatedById and
            // ModifiedById are filled from the same columns as CreatedBy and ModifiedBy.
            return new Inspection_ZonesModel
            {
                mZoneID = Convert.ToInt32(row.Field<long>("mZoneID")),
                ZoneID = row.Field<int>("ZoneID"),
                ZoneName = row.Field<string>("ZoneName"),
                RigID = row.Field<int>("RigID"),
                ZoneOrder = row.Field<int?>("ZoneOrder"),
                CreatedOn = row.Field<DateTime>("CreatedOn"),
                CreatedBy = row.Field<string>("CreatedBy"),
                ModifiedOn = row.Field<DateTime>("ModifiedOn"),
                ModifiedBy = row.Field<string>("ModifiedBy"),
                SyncId = row.Field<string>("SyncId"),
                CreatedById = row.Field<string>("CreatedBy"),
                ModifiedById = row.Field<string>("ModifiedBy"),
            };
        }
        /// <summary>
        /// Looks up one zone by its local key with a parameterized query. It returns null when no
        /// row matches, or when anything throws after the message is logged. Only the first row is
        /// converted.
        /// </summary>
        public Inspection_ZonesModel GetZoneById(int mzoneId)
        {
            Inspection_ZonesModel zone = null;

            try
            {
                string selectSingleCommand = "SELECT * FROM Inspection_Zones WHERE mZoneID = @mzoneId";
                SQLiteParameter[] param = new SQLiteParameter[] { new SQLiteParameter("@mzoneId", mzoneId) };

                DataTable dt = DALSQLite.GetDataTable(selectSingleCommand, param);

                if (dt.Rows.Count > 0)
                {
                    zone = DataRowToInspectionZonesModel(dt.Rows[0]);
                }
            }
            catch (Exception ex)
            {
                String error = ex.Message;
                CommonMethods.LogError(error, "InspectionZones.GetZoneById()", false);
            }

            return zone;
        }
        /// <summary>
        /// Follows the same pattern for one area by mAreaId. The converter it uses leaves mZoneID
        /// and ZoneName unset, so the edit path supplies those from the tree.
        /// </summary>
        public Inspection_AreasModel GetAreaById(int mareaId)
        {
            Inspection_AreasModel area = null;

            try
            {
                string selectSingleCommand = "SELECT * FROM Inspection_Areas WHERE mAreaId = @mAreaId";
                SQLiteParameter[] param = new SQLiteParameter[] { new SQLiteParameter("@mAreaId", mareaId) };

                DataTable dt = DALSQLite.GetDataTable(selectSingleCommand, param);

                if (dt.Rows.Count > 0)
                {
                    area = DataRowToInspectionAreasModel(dt.Rows[0]);
                }
            }
            catch (Exception ex)
            {
                String error = ex.Message;
                CommonMethods.LogError(error, "InspectionAreas.GetAreaById()", false);
            }

            return area;
        }
        /// <summary>
        /// AreaID and ZoneID are read as int, and a NULL in either column throws
        /// InvalidCastException. mAreaId is read as long and narrowed by Convert.ToInt32.
        /// </summary>
        public static Inspection_AreasModel DataRowToInspectionAreasModel(DataRow row)
        {
            return new Inspection_AreasModel
            {
                AreaId = row.Field<int>("AreaID"),
                mAreaId = Convert.ToInt32(row.Field<long>("mAreaId")),
                AreaName = row.Field<string>("AreaName"),
                ZoneID = row.Field<int>("ZoneID"),
                CreatedOn = row.Field<DateTime>("CreatedOn"),
                ModifiedOn = row.Field<DateTime>("ModifiedOn"),
                CreatedBy = row.Field<string>("CreatedBy"),
                ModifiedBy = row.Field<string>("ModifiedBy"),
                SyncId = row.Field<string>("SyncId"),
                CreatedById = row.Field<string>("CreatedBy"),
                ModifiedById = row.Field<string>("ModifiedBy"),
            };
        }

        /// <summary>
        /// Follows the same pattern for one level by mLevelId. It returns null on no match or after
        /// a logged exception, and only the first row is used.
        /// </summary>
        public InspectionLevelsModel GetLevelById(int mlevelId)
        {
            InspectionLevelsModel level = null;

            try
            {
                string selectSingleCommand = "SELECT * FROM Inspection_Levels WHERE mLevelId = @mLevelId";
                SQLiteParameter[] param = new SQLiteParameter[] { new SQLiteParameter("@mLevelId", mlevelId) };

                DataTable dt = DALSQLite.GetDataTable(selectSingleCommand, param);

                if (dt.Rows.Count > 0)
                {
                    level = DataRowToInspectionLevelsModel(dt.Rows[0]);
                }
            }
            catch (Exception ex)
            {
                String error = ex.Message;
                CommonMethods.LogError(error, "InspectionLevels.GetLevelById()", false);
            }

            return level;
        }
        /// <summary>
        /// Fills both area keys, AreaID and mAreaID, which the level edit copies unchanged into the
        /// updated model.
        /// </summary>
        public static InspectionLevelsModel DataRowToInspectionLevelsModel(DataRow row)
        {
            return new InspectionLevelsModel
            {
                LevelId = row.Field<int>("LevelID"),
                mLevelId = Convert.ToInt32(row.Field<long>("mLevelId")),
                LevelName = row.Field<string>("LevelName"),
                AreaID = row.Field<int>("AreaID"),
                mAreaID = Convert.ToInt32(row.Field<long>("mAreaID")),
                CreatedOn = row.Field<DateTime>("CreatedOn"),
                CreatedBy = row.Field<string>("CreatedBy"),
                ModifiedBy = row.Field<string>("ModifiedBy"),
                ModifiedOn = row.Field<DateTime>("ModifiedOn"),
                SyncId = row.Field<string>("SyncId"),
                CreatedById = row.Field<string>("CreatedBy"),
                ModifiedById = row.Field<string>("ModifiedBy"),
            };
        } 
        #endregion
        /// <summary>
        /// After this form closes, a new InventoryAddEditControl is created only to call its
        /// GetZoneOptionSetToSqlite. The control is not added to any form here.
        /// </summary>
        private void LocationsForm_Closed(object sender, FormClosedEventArgs e)
        {
            InventoryAddEditControl inventory = new InventoryAddEditControl();
            inventory.GetZoneOptionSetToSqlite();
        }


    
     
    }
}
