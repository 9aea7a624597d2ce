/*
 * Builds a three-level tree of inspection zones, areas and levels from the local SQLite store, and
 * lets the user add, rename and delete entries through buttons that are created in code. Each
 * TreeNode keeps its local row id in Tag, and its depth tells which table it belongs to: 0 for
 * zones, 1 for areas, 2 for levels. The add and edit handlers write to SQLite first and then push
 * a request model to the server through Sync. Deletes check for dependents first, then either sync
 * the deletion when online or delete locally when offline. The lookup helpers at the end read
 * single rows by local id for the edit handlers.
 */
using IxsaVo.Common;
using IxsaVo.DAL;
using IxsaVo.Controls;
using IxsaVo.Model;
using IxsaVo.RequestModel;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SQLite;
using System.Linq;
using System.Net.Http;
using System.Windows.Forms;
using System.Windows.Forms.DataVisualization.Charting;

namespace IxsaVo
{
    public partial class LocationsForm : Form
    {
        /// <summary>
        /// A separate InspectionZones instance. The add-zone handler uses it for the insert, the
        /// Sync and the name lookup, and the zone edit uses it for Sync; every other zone call goes
        /// through _inspZone.
        /// </summary>
        InspectionZones inspectionZoneObject = new InspectionZones();

        /// <summary>
        /// Data-access objects created once with the form and shared by every handler for the
        /// form's lifetime.
        /// </summary>
        private InspectionZones _inspZone = new InspectionZones();
        private InspectionAreas _inspArea = new InspectionAreas();
        private InspectionLevels _insplevel = new InspectionLevels();
        /// <summary>
        /// Used only to find inspection items attached to a level before that level may be deleted.
        /// </summary>
        private Inspection_Items _Items = new Inspection_Items();

        /// <summary>
        /// Order matters here. InitializeComponent creates treeView1, InitializeTreeView then docks
        /// and widens it, and only after that does the load fill it with nodes.
        /// </summary>
        public LocationsForm()
        {
            InitializeComponent();

            // Initialize the TreeView and buttons
            InitializeTreeView();

            // Fetch all zone option sets (tree nodes) from Sqlite
            GetZoneOptionSetToSqlite();
        }

        /// <summary>
        /// Creates the action buttons and labels in code and wires each button to its click
        /// handler. A control made here without a Click subscription would do nothing.
        /// </summary>
        private void InitializeTreeView()
        {
            // TreeView settings
            treeView1.Dock = DockStyle.Left;
            // Docking left makes the tree fill the form's height, which overrides the designer's
            // 550 by 43 size. At 650 wide it ends just before the x = 660 column where every
            // button and label below is placed.
            treeView1.Width = 650;

            // Label 'Actions'
            System.Windows.Forms.Label actionsLabel = new System.Windows.Forms.Label()
            {
                Text = "Actions",
                Location = new System.Drawing.Point(660, 20),
                Size = new System.Drawing.Size(150, 20),
                Font = new System.Drawing.Font("Arial", 12, System.Drawing.FontStyle.Bold),
                TextAlign = System.Drawing.ContentAlignment.MiddleCenter
            };
            // Labels and buttons go straight into the form's Controls, beside the tree rather than
            // inside it.
            this.Controls.Add(actionsLabel);

            // Add Zone Button
            System.Windows.Forms.Button addZoneButton = new System.Windows.Forms.Button()
            {
                Text = "Add Zone/Add Area",
                Location = new System.Drawing.Point(660, 50),
                Size = new System.Drawing.Size(150, 45),
                BackColor = System.Drawing.Color.FromArgb(29, 91, 137), // Colour: #1D5B89
                FlatStyle = System.Windows.Forms.FlatStyle.Flat,
                Font = new System.Drawing.Font("Arial", 10, System.Drawing.FontStyle.Bold),
                ForeColor = System.Drawing.Color.White
            };
            addZoneButton.FlatAppearance.BorderSize = 0; // Remove border
            // BtnAddZone_Click ignores the selected node and always adds a top-level zone.
            addZoneButton.Click += BtnAddZone_Click;

            // Add Area Button
            System.Windows.Forms.Button addAreaButton = new System.Windows.Forms.Button()
            {
                Text = "Add Area/Add Level",
                Location = new System.Drawing.Point(660, 100),
                Size = new System.Drawing.Size(150, 45),
                BackColor = System.Drawing.Color.FromArgb(29, 91, 137), // Colour: #1D5B89
                FlatStyle = System.Windows.Forms.FlatStyle.Flat,
                Font = new System.Drawing.Font("Arial", 10, System.Drawing.FontStyle.Bold),
                ForeColor = System.Drawing.Color.White
            };
            addAreaButton.FlatAppearance.BorderSize = 0; // Remove border
            // BtnAddArea_Click adds an area and needs a zone node, at depth 0, to be selected.
            addAreaButton.Click += BtnAddArea_Click;

            // Add Level Button
            System.Windows.Forms.Button addLevelButton = new System.Windows.Forms.Button()
            {
                Text = "Add Level",
                Location = new System.Drawing.Point(660, 150),
                Size = new System.Drawing.Size(150, 45),
                BackColor = System.Drawing.Color.FromArgb(29, 91, 137), // Colour: #1D5B89
                FlatStyle = System.Windows.Forms.FlatStyle.Flat,
                Font = new System.Drawing.Font("Arial", 10, System.Drawing.FontStyle.Bold),
                ForeColor = System.Drawing.Color.White
            };
            addLevelButton.FlatAppearance.BorderSize = 0; // Remove border
            // BtnAddLevel_Click needs an area node, at depth 1, to be selected.
            addLevelButton.Click += BtnAddLevel_Click;

            // Delete Button
            System.Windows.Forms.Button deleteButton = new System.Windows.Forms.Button()
            {
                Text = "Delete",
                Location = new System.Drawing.Point(660, 200),
                Size = new System.Drawing.Size(150, 45),
                BackColor = System.Drawing.Color.FromArgb(29, 91, 137), // Colour: #1D5B89
                FlatStyle = System.Windows.Forms.FlatStyle.Flat,
                Font = new System.Drawing.Font("Arial", 10, System.Drawing.FontStyle.Bold),
                ForeColor = System.Drawing.Color.White
            };
            deleteButton.FlatAppearance.BorderSize = 0; // Remove border
            // Delete works at any depth; BtnDelete_Click picks the zone, area or level path from
            // the node's depth.
            deleteButton.Click += BtnDelete_Click;

            // Edit Button
            System.Windows.Forms.Button editButton = new System.Windows.Forms.Button()
            {
                Text = "Edit",
                Location = new System.Drawing.Point(660, 250),
                Size = new System.Drawing.Size(150, 45),
                BackColor = System.Drawing.Color.FromArgb(29, 91, 137), // Colour: #1D5B89
                FlatStyle = System.Windows.Forms.FlatStyle.Flat,
                Font = new System.Drawing.Font("Arial", 10, System.Drawing.FontStyle.Bold),
                ForeColor = System.Drawing.Color.White
            };
            editButton.FlatAppearance.BorderSize = 0; // Remove border
            // Edit renames the selected node; only zones also take a new display order from the
            // prompt.
            editButton.Click += BtnEdit_Click;

            // Label 'Please Select Specific Zone, Area Or Level To Add, Edit Or Delete'
            System.Windows.Forms.Label instructionLabel = new System.Windows.Forms.Label()
            {
                Text = "Please Select Specific Zone, Area Or Level To Add, Edit Or Delete",
                Location = new System.Drawing.Point(660, 310),
                AutoSize = false,
                Size = new System.Drawing.Size(150, 100),
                Font = new System.Drawing.Font("Arial", 12, System.Drawing.FontStyle.Italic),
                ForeColor = System.Drawing.Color.Red, // Red color for text
                TextAlign = System.Drawing.ContentAlignment.MiddleCenter // Center the text horizontally and vertically
            };
            // With AutoSize off, the long instruction wraps inside the fixed 150 by 100 box, so it
            // stays within the button column.
            this.Controls.Add(instructionLabel);

            // The buttons stack at 50-pixel steps from y = 50 to y = 250. Each is 45 high, which
            // leaves a 5-pixel gap, and the instruction label starts at 310, below the last one.
            this.Controls.Add(addZoneButton);
            this.Controls.Add(addAreaButton);
            this.Controls.Add(addLevelButton);
            this.Controls.Add(deleteButton);
            this.Controls.Add(editButton);
        }

        // Fetch zone option sets from Sqlite and display in the TreeView
        private void GetZoneOptionSetToSqlite()
        {
            // Each OptionSet carries the local SQLite id in Id and the display name in Value. The
            // tree is built depth-first, so a zone's areas and their levels are all attached
            // before the next zone is added.
            List<OptionSet> options = _inspZone.GetZoneOptionSetToSqlite();
            foreach (var option in options)
            {
                // Entries with Id 0 never become nodes, so every Tag holds a nonzero id that the
                // handlers can look up. The add and edit handlers also reject ids of 0 or less.
                if (option.Id == 0)
                {
                    continue;
                }
                var parentZone = new TreeNode(option.Value);
                // Tag holds a boxed int. BtnAddArea_Click unboxes it with a direct (int) cast, so
                // it must stay an int.
                parentZone.Tag = option.Id; // Store the Id in TreeNode Tag
                treeView1.Nodes.Add(parentZone);

                // Load the child nodes
                GetAreaOptionSetToSqlite(option.Id, parentZone);
            }

            // Expand all nodes by default
            treeView1.ExpandAll();
        }

        // Fetch area option sets based on the zone and display in the TreeView
        private void GetAreaOptionSetToSqlite(int zoneId, TreeNode parentZoneNode)
        {
            // Called once per zone during the load. The zone id passed in is that zone node's Tag,
            // and the nodes created here become its children at depth 1.
            List<OptionSet> options = _inspArea.GetAreaOptionSetToSqlite(zoneId);
            foreach (var option in options)
            {
                // Same rule as for zones: an Id of 0 never becomes a node.
                if (option.Id == 0)
                {
                    continue;
                }
                var area = new TreeNode(option.Value);
                // Area Tags are ints as well, and BtnAddLevel_Click casts them directly with
                // (int).
                area.Tag = option.Id; // Store the Id in TreeNode Tag
                parentZoneNode.Nodes.Add(area);

                // Load the child nodes
                GetLevelOptionSetToSqlite(option.Id, area);
            }
        }

        // Fetch level option sets based on the area and display in the TreeView
        private void GetLevelOptionSetToSqlite(int areaId, TreeNode parentAreaNode)
        {
            // The leaf step of the load. Nothing is called below this depth, so the tree never
            // goes deeper than 2.
            List<OptionSet> options = _insplevel.GetLevelOptionSetToSqlite(areaId);
            foreach (var option in options)
            {
                if (option.Id == 0)
                {
                    continue;
                }
                var level = new TreeNode(option.Value);
                // Level Tags are read back with Convert.ToInt32 in the delete and edit handlers.
                level.Tag = option.Id; // Store the Id in TreeNode Tag
                parentAreaNode.Nodes.Add(level);
            }
        }

        // Method to handle "Add Zone" button click
        private void BtnAddZone_Click(object sender, EventArgs e)
        {
            // Read before the prompt and used for both CreatedBy and ModifiedBy, so a new zone
            // starts with the same creator and modifier.
            string createdBy = GetLoginParameter.UserId;

            // Prompt the user for Zone Name and Display Order
            var (zoneName, zoneOrder) = Prompt.ShowDialog("Enter Zone Name", "Add Zone", true);

            // An empty or null name ends the handler without any message, and no zone is written.
            if (!string.IsNullOrEmpty(zoneName))
            {
                // Create a new zone model
                Inspection_ZonesModel zone = new Inspection_ZonesModel()
                {
                    RigID = FetchDataParam.rigId,
                    ZoneName = zoneName,
                    ZoneOrder = zoneOrder,
                    CreatedBy = createdBy,
                    ModifiedBy = createdBy,
                    CreatedOn = DateTime.Now,
                    ModifiedOn = DateTime.Now
                };

                // The local insert, the Sync, the name lookup and the tree update all sit inside
                // one try. Any exception from them ends in the single "Failed to Add" message, and
                // no node is added.
                try
                {
                    // Save the new zone in Sqlite
                    int result = inspectionZoneObject.InsertUpdateInspectionZonesSqlite(zone);
                    // The server push happens only when the insert returned more than 0 and a
                    // connection is found. The else branch is taken both when offline and when the
                    // insert returned 0 or less.
                    if ((result > 0) && Common.InternetConnection.CheckForInternetConnection())
                    {
                        // Update the SyncId with the ZoneID after syncing with the server
                        List<InspectionZoneRequestModel> zoneModel = new List<InspectionZoneRequestModel> {
                            new InspectionZoneRequestModel()
                            {
                                // ZoneID is sent as 0 here, while the edit handler sends the
                                // stored ZoneID. SyncId is read from the model after the insert
                                // call; Convert.ToInt32 turns a null string into 0 and throws on
                                // non-numeric text, which the catch below reports.
                                ZoneID = 0,
                                SyncId = Convert.ToInt32(zone.SyncId),
                                ZoneName = zone.ZoneName,
                                RigID = zone.RigID,
                                ZoneOrder = zone.ZoneOrder,
                                CreatedOn = zone.CreatedOn,
                                ModifiedOn = zone.ModifiedOn,
                                CreatedBy = new UserInfo
                                {
                                    Id = zone.CreatedBy
                                },
                                ModifiedBy = new UserInfo
                                {
                                    Id = zone.ModifiedBy
                                }
                            }
                        };
                        // The return value of Sync is not inspected. The success message below
                        // appears whenever the call returns without throwing.
                        inspectionZoneObject.Sync(zoneModel);
                        MessageBox.Show("Saved Successfully...");

                        // Get the newly added zone ID by its name from the SQLite DB
                        int newZoneId = inspectionZoneObject.GetZoneIdByName(zoneName);
                        // The new node's Tag comes from a lookup by name, not from the insert. If
                        // no zone with that name is found (id 0), the zone stays saved but does
                        // not appear until the form is opened again and reloads.
                        if (newZoneId != 0) // Ensure we got a valid ID
                        {
                            // Dynamically add the new zone to the TreeView
                            TreeNode newZone = new TreeNode(zoneName)
                            {
                                Tag = newZoneId // Store the actual ZoneID in the Tag property
                            };
                            // New zones are appended after the existing roots instead of being
                            // placed by ZoneOrder.
                            treeView1.Nodes.Add(newZone);
                            treeView1.ExpandAll();
                        }
                    }
                    else if (result > 0)
                    {
                        // If the internet connection is not available, show the zone stored offline in SQLite
                        int newZoneId = inspectionZoneObject.GetZoneIdByName(zoneName);
                        // Same name lookup as the online branch. The node is added in both cases;
                        // only the message differs.
                        if (newZoneId != 0) // Ensure we got a valid ID
                        {
                            // Dynamically add the new zone to the TreeView
                            TreeNode newZone = new TreeNode(zoneName)
                            {
                                Tag = newZoneId // Store the actual ZoneID in the Tag property
                            };
                            treeView1.Nodes.Add(newZone);
                            treeView1.ExpandAll();
                        }
                        // Shown even when the lookup found nothing and no node was added.
                        MessageBox.Show("Offline Zone saved successfully!");
                    }
                    else
                    {
                        MessageBox.Show("Failed to Add.");
                    }
                }
                catch (Exception ex)
                {
                    // Handle any exceptions and display an error message
                    MessageBox.Show("Failed to Add.\n" + ex.Message);
                }
            }
        }

        // Method to handle "Add Area" button click
        private void BtnAddArea_Click(object sender, EventArgs e)
        {
            // Get the selected node (Assuming a Zone is selected to add an Area)
            TreeNode selectedNode = treeView1.SelectedNode;

            // Areas may only hang under zones. No selection, or a node at depth 1 or 2, falls to
            // the final else and only shows a hint.
            if (selectedNode != null && selectedNode.Level == 0) // Check if a Zone is selected
            {
                // Get the selected Zone's Id (mZoneId Sqlite)
                int mzoneId = (int)selectedNode.Tag;

                // Check if the selected Zone's Id is valid
                if (mzoneId <= 0)
                {
                    MessageBox.Show("Please select a valid Zone first.");
                    return;
                }

                // Prompt the user for the new area's Name
                var idMaker = Prompt.ShowDialog("Enter Area Name", "Add Area", false);
                string areaName = idMaker.Item1;
                int displayOrder = idMaker.Item2;

                // Ensure the areaName is not empty
                if (string.IsNullOrEmpty(areaName))
                {
                    MessageBox.Show("Please Enter Area Name");
                    return;
                }

                // Check if the same Area exists in the Zone first
                if (_inspArea.IsExists(areaName, mzoneId))
                {
                    // The duplicate check is scoped to the selected zone's local id, so the same
                    // area name may exist under different zones.
                    MessageBox.Show("This Area Already Exists. Please Enter Another");
                    return;
                }

                // Get zoneId(Server Id) by mzoneId(Sqlite Id)
                int zoneId = _inspArea.GetZoneIdByPK(mzoneId);

                // Create a new Area model object
                Inspection_AreasModel area = new Inspection_AreasModel()
                {
                    AreaName = areaName,
                    ZoneID = zoneId,
                    mZoneID = mzoneId,
                    IsSynced = false,
                    ZoneName = selectedNode.Text,
                    CreatedBy = GetLoginParameter.UserId,
                    ModifiedBy = GetLoginParameter.UserId,
                    CreatedOn = DateTime.Now,
                    ModifiedOn = DateTime.Now
                };

                // The finally below clears the selection whether the add succeeded, failed or
                // threw. The early returns above leave the selection in place, because they happen
                // before the try.
                try
                {
                    // Insert the new area into the SQLite database
                    int result = _inspArea.InsertUpdateInspectionAreasSqlite(area);

                    // Check if Sync with the server is possible
                    if ((result > 0) && Common.InternetConnection.CheckForInternetConnection())
                    {
                        // Prepare the area request model
                        List<InspectionAreaRequestModel> areaRequestModel = new List<InspectionAreaRequestModel>
                    {
                        new InspectionAreaRequestModel()
                        {
                            // AreaId 0 is sent for the new area. The parent zone is identified to
                            // the server by its server ZoneID and by the zone node's text, not by
                            // the local mZoneID.
                            AreaId = 0,
                            SyncId = Convert.ToInt32(area.SyncId),
                            AreaName = area.AreaName,
                            ZoneID = area.ZoneID,
                            ZoneName = area.ZoneName,
                            CreatedOn = area.CreatedOn,
                            ModifiedOn = area.ModifiedOn,
                            CreatedBy = new UserInfo
                            {
                                Id = area.CreatedBy
                            },
                            ModifiedBy = new UserInfo
                            {
                                Id = area.ModifiedBy
                            },
                            CreatedById = area.CreatedBy,
                            ModifiedById = area.ModifiedBy,

                        }
                    };

                        // Sync the area with the server
                        _inspArea.Sync(areaRequestModel);

                        // Update the TreeView with the new area
                        int newAreaId = area.mAreaId; // Fetch the updated area ID from SQLite
                        // mAreaId is read from the model after the insert call. Only a positive
                        // value adds a child node; otherwise the area stays saved but does not
                        // appear in the tree until the next full load.
                        if (newAreaId > 0) // Check if the new Area was fetched successfully
                        {
                            // Create a new child node (area) on the selected Zone node
                            var areaNode = new TreeNode(area.AreaName)
                            {
                                Tag = newAreaId // Store the area ID in the TreeNode Tag
                            };

                            // Add the area node to the selected Zone node
                            selectedNode.Nodes.Add(areaNode);

                            // Expand the zone node
                            selectedNode.Expand();
                        }

                        // Display success message
                        MessageBox.Show("Saved Successfully ...");
                    }
                    else if (result > 0)
                    {
                        // Update the TreeView with the new area
                        int newAreaId = area.mAreaId; // Fetch the updated area ID from SQLite
                        // The offline path. The node is added whenever the model carries a
                        // positive mAreaId, and the same success text is shown as online.
                        if (newAreaId > 0) // Check if the new Area was fetched successfully
                        {
                            // Create a new child node (area) on the selected Zone node
                            var areaNode = new TreeNode(area.AreaName)
                            {
                                Tag = newAreaId // Store the area ID in the TreeNode Tag
                            };

                            // Add the area node to the selected Zone node
                            selectedNode.Nodes.Add(areaNode);

                            // Expand the zone node
                            selectedNode.Expand();
                        }

                        // Display success message
                        MessageBox.Show("Saved Successfully ...");
                    }
                    else
                    {
                        MessageBox.Show("Failed to Add.");
                    }
                }
                catch (Exception ex)
                {
                    // Handle any exceptions and display an error message
                    MessageBox.Show("Failed to Add.\n" + ex.Message);
                }
                finally
                {
                    // Clear the selection after handling the area addition
                    treeView1.SelectedNode = null;
                }
            }
            else
            {
                // Also shown when an area or level node is selected.
                MessageBox.Show("Select a Zone to add an Area.");
            }
        }

        // Method to handle "Add Level" button click
        private void BtnAddLevel_Click(object sender, EventArgs e)
        {
            // Get the selected node (Assuming an Area is selected to add a Level)
            TreeNode selectedNode = treeView1.SelectedNode;

            // Mirrors the area add one depth lower: only an area node, at depth 1, is accepted.
            if (selectedNode != null && selectedNode.Level == 1) // Check if an Area is selected
            {
                // Get the selected Area's Id
                int mareaId = (int)selectedNode.Tag;

                // Check if the selected Area's Id is valid
                if (mareaId <= 0)
                {
                    MessageBox.Show("Please select a valid Area first.");
                    return;
                }

                // Prompt the user for the new level's Name
                var idMaker = Prompt.ShowDialog("Enter Level Name", "Add Level", false);
                string levelName = idMaker.Item1;
                int displayOrder = idMaker.Item2;

                // Ensure the levelName is not empty
                if (string.IsNullOrEmpty(levelName))
                {
                    MessageBox.Show("Please Enter Level Name");
                    return;
                }

                // Check if the same Level exists in the Area first
                if (_insplevel.IsExists(levelName, mareaId))
                {
                    // Duplicate names are checked only within the selected area, using its local
                    // id.
                    MessageBox.Show("This Level Already Exists. Please Enter Another");
                    return;
                }

                // Get areaId(Server Id) by mareaId(Sqlite Id)
                int areaId = _insplevel.GetAreaIdByPK(mareaId);

                // Create a new Level model object
                InspectionLevelsModel level = new InspectionLevelsModel()
                {
                    LevelName = levelName,
                    AreaID = areaId,
                    mAreaID = mareaId,
                    IsSynced = false,
                    CreatedBy = GetLoginParameter.UserId,
                    ModifiedBy = GetLoginParameter.UserId,
                    CreatedOn = DateTime.Now,
                    ModifiedOn = DateTime.Now
                };

                // There is no finally here, so unlike the area add, the selection stays on the
                // area after a level is added.
                try
                {
                    // Insert the new level into the SQLite database
                    int result = _insplevel.InsertUpdateInspectionLevelsSqlite(level);

                    // The same gate as the other adds: a positive local result and a live
                    // connection are both needed before Sync.
                    if ((result > 0) && Common.InternetConnection.CheckForInternetConnection())
                    {
                        // Prepare the level request model
                        List<InspectionLevelRequestModel> levelRequestModel = new List<InspectionLevelRequestModel>();
                        // AreaID is the server id that GetAreaIdByPK returned for the local area
                        // id. LevelId 0 goes with the new level.
                        levelRequestModel.Add(new InspectionLevelRequestModel()
                        {
                            LevelId = 0,
                            SyncId = Convert.ToInt32(level.SyncId),
                            LevelName = level.LevelName,
                            AreaID = level.AreaID,
                            CreatedOn = level.CreatedOn,
                            ModifiedOn = level.ModifiedOn,
                            CreatedBy = new UserInfo
                            {
                                Id = level.CreatedBy
                            },
                            ModifiedBy = new UserInfo
                            {
                                Id = level.ModifiedBy
                            },
                            CreatedById = level.CreatedBy,
                            ModifiedById = level.ModifiedBy,
                        });

                        // Sync the level with the server
                        _insplevel.Sync(levelRequestModel);

                        // Update the TreeView with the new level
                        int newLevelId = level.mLevelId; // Fetch the updated level ID from SQLite
                        // Same pattern as for areas: a positive mLevelId on the model after the
                        // insert adds the leaf node under the selected area.
                        if (newLevelId > 0) // Check if the new Level was fetched successfully
                        {
                            // Create a new child node (level) on the selected Area node
                            var levelNode = new TreeNode(level.LevelName)
                            {
                                Tag = newLevelId // Store the level ID in the TreeNode Tag
                            };

                            // Add the level node to the selected Area node
                            selectedNode.Nodes.Add(levelNode);
                            selectedNode.Expand();
                        }

                        // Display success message
                        MessageBox.Show("Saved Successfully...");
                    }
                    else if (result > 0)
                    {
                        // Reached when offline. The node still appears if the model holds a
                        // positive mLevelId.
                        int newLevelId = level.mLevelId; // Fetch the updated level ID from SQLite
                        if (newLevelId > 0) // Check if the new Level was fetched successfully
                        {
                            // Create a new child node (level) on the selected Area node
                            var levelNode = new TreeNode(level.LevelName)
                            {
                                Tag = newLevelId // Store the level ID in the TreeNode Tag
                            };

                            // Add the level node to the selected Area node
                            selectedNode.Nodes.Add(levelNode);
                            selectedNode.Expand();
                        }
                        MessageBox.Show("Saved Successfully ...");
                    }
                    else
                    {
                        MessageBox.Show("Failed to Add Level.");
                    }
                 
                }
                catch (Exception ex)
                {
                    // Handle any exceptions and display an error message
                    MessageBox.Show("Failed to Add Level.\n" + ex.Message);
                }
            }
            else
            {
                // Shown for no selection and for zone or level nodes alike.
                MessageBox.Show("Select an Area to add a Level.");
            }
        }


        // Method to handle "Delete" button click
        private void BtnDelete_Click(object sender, EventArgs e)
        {
            // Get the selected node
            TreeNode selectedNode = treeView1.SelectedNode;

            // With nothing selected, no confirmation is asked.
            if (selectedNode != null)
            {
                // Ask for confirmation before deleting
                DialogResult dialogResult = MessageBox.Show("Are you sure you want to permanently delete the selected record?", "Confirm Delete", MessageBoxButtons.YesNo);

                // Choosing No leaves both the data and the tree untouched.
                if (dialogResult == DialogResult.Yes)
                {
                    try
                    {
                        // Stays false unless a Delete method reports success. Those methods show
                        // their own refusal or failure messages, so a false result ends here
                        // silently.
                        bool isDeleted = false;

                        // Check if the selected node is a Zone (Level 0)
                        if (selectedNode.Level == 0)
                        {
                            // Convert.ToInt32 accepts the boxed int in Tag; the add handlers use a
                            // direct cast on the same value.
                            int mzoneId = Convert.ToInt32(selectedNode.Tag); // Get mzoneId from node tag
                            isDeleted = DeleteZone(mzoneId);
                        }
                        // Check if the selected node is an Area (Level 1)
                        else if (selectedNode.Level == 1)
                        {
                            int mareaId = Convert.ToInt32(selectedNode.Tag); // Get mareaId from node tag
                            isDeleted = DeleteArea(mareaId);
                        }
                        // Check if the selected node is a Level (Level 2)
                        else if (selectedNode.Level == 2)
                        {
                            int mlevelId = Convert.ToInt32(selectedNode.Tag); // Get mlevelId from node tag
                            isDeleted = DeleteLevel(mlevelId);
                        }

                        // If the item was deleted successfully, remove it from the TreeView
                        if (isDeleted)
                        {
                            // The tree changes only after a Delete method returned true. A refused
                            // or failed delete leaves the node in place.
                            treeView1.Nodes.Remove(selectedNode);
                            MessageBox.Show("Deleted successfully.");
                        }
                    }
                    catch (Exception ex)
                    {
                        // Handle any unexpected exceptions
                        MessageBox.Show("Failed to delete node.\n" + ex.Message);
                    }
                }
            }
            else
            {
                MessageBox.Show("Select a node to delete.");
            }
        }


        // Method to delete a Zone
        private bool DeleteZone(int mzoneId)
        {
            // Check for mzoneId in Areas
            List<int> areaIds = _inspArea.GetAreaIdsByZoneId(mzoneId);

            // Check if the zone is associated with any areas
            if (areaIds.Count == 0)
            {
                // Proceed to delete the zone if no areas are associated
                return DeleteZoneFromServer(mzoneId);
            }
            else
            {
                // Show a message if the zone cannot be deleted due to associated areas
                MessageBox.Show("Unable to delete the selected zone. One or more areas are associated with it. Please delete the associated areas before deleting this zone.",
                                "Delete Error", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                // Returning false after the warning keeps the node. Every area has to be deleted
                // first, and each area in turn needs its levels removed.
                return false;
            }
        }

        // Method to delete an Area
        private bool DeleteArea(int mareaId)
        {
            // Check for mareaId in levels
            List<int> levelIds = _insplevel.GetLevelIdsByAreaId(mareaId);

            // Check if the area is associated with any levels
            if (levelIds.Count == 0)
            {
                // Proceed to delete the area if no levels are associated
                return DeleteAreaFromServer(mareaId);
            }
            else
            {
                // Show a message if the area cannot be deleted due to associated levels
                MessageBox.Show("Unable to delete the selected Area. One or more Levels are associated with it. Please delete the associated Levels before deleting this Area.",
                                "Delete Error", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                // Returning false keeps the area node. An area can go only after all its levels
                // are deleted, and a level only once it has no inspection items.
                return false;
            }

        }

        // Method to delete a Level
        private bool DeleteLevel(int mlevelId)
        {
            // There is no child check at this step; the inspection-item check runs inside
            // DeleteLevelFromServer, before the connection test.
            return DeleteLevelFromServer(mlevelId);
        }


        // Method to handle the delete process for a Zone
        private bool DeleteZoneFromServer(int mzoneId)
        {
            // Get the InspectionZonesModel based on mzoneId
            List<Inspection_ZonesModel> zones = _inspZone.GetSyncInspectionZones(mzoneId);

            // Local rows become Entity objects carrying the server ZoneID, which is what
            // DeleteSync receives. If GetSyncInspectionZones returns no rows, the list is empty.
            List<IxsaVo.Model.Entity> entityModel = zones
                .Select(zone => new IxsaVo.Model.Entity
                {
                    Id = zone.ZoneID // Map ZoneID to Entity.Id
                })
                .ToList();

            //  Check if internet connection is available for sync operation
            if (Common.InternetConnection.CheckForInternetConnection())
            {
                // Perform the delete sync operation
                List<SyncResult> syncResults = _inspZone.DeleteSync(entityModel);

                // A null or empty result counts as failure, and nothing is removed locally. Any
                // non-empty list counts as success and is passed to the local cleanup; its entries
                // are not checked here.
                if (syncResults != null && syncResults.Count > 0)
                {
                    // Handle post-sync operations (e.g., removing entries locally)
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
                // Handle offline deletion if no internet connection
                _inspZone.DeleteInspectionZonesOffLineSqlite(mzoneId);
                // The offline branch always returns true, so the node leaves the tree at once.
                // What happens to the row is decided inside InspectionZones.
                return true;
            }

        }




        // Method to handle the delete process for an Area
        private bool DeleteAreaFromServer(int mareaId)
        {
            // Get the InspectionAreasModel based on mareaId
            List<Inspection_AreasModel> areas = _inspArea.GetSyncInspectionAreas(mareaId);

            // Convert InspectionAreasModel to Entity object
            List<IxsaVo.Model.Entity> entityModel = areas
           .Select(area => new IxsaVo.Model.Entity
           {
               Id = area.AreaId // Map AreaId to Entity.Id
           })
           .ToList();

            // Check if internet connection is available for sync operation
            if (Common.InternetConnection.CheckForInternetConnection())
            {
                // Perform the delete sync operation
                List<SyncResult> syncResults = _inspArea.DeleteSync(entityModel);

                // Same rule as for zones: a non-empty SyncResult list counts as success and is
                // passed on to the local area cleanup.
                if (syncResults != null && syncResults.Count > 0)
                {
                    // Handle post-sync operations (e.g., removing entries locally)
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
                // Handle offline deletion if no internet connection
                _inspArea.DeleteInspectionAreaOffLineSqlite(mareaId);
                // Offline, the area is handled locally by its local id, and true is returned
                // without any outcome from that call.
                return true;
            }

        }

        // Method to handle the delete process for a Level
        private bool DeleteLevelFromServer(int mlevelId)
        {

            // Get the inspection items attached to mlevelId
            List<Inspection_ItemsModel> lvlIdExists = _Items.GetItemInspectionsByLevelId(mlevelId);

            // Check if there are any inspections associated with the level
            if (lvlIdExists != null && lvlIdExists.Count > 0)
            {
                // Display a message if there are inspections attached
                MessageBox.Show("Cannot delete the level. There are inspections associated with this level.", "Delete Error", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                // Inspection items are checked first, whatever the connection, so a level with
                // items is refused both online and offline. A null item list counts as having no
                // items, and the delete goes ahead.
                return false; // Deletion cannot proceed
            }

            // Check if internet connection is available for sync operation
            if (Common.InternetConnection.CheckForInternetConnection())
            {
                // Get the InspectionLevelsModel based on mlevelId
                List<InspectionLevelsModel> levels = _insplevel.GetSyncInspectionLevels(mlevelId);

                // Convert InspectionLevelsModel to Entity object
                List<IxsaVo.Model.Entity> entityModel = levels
               .Select(level => new IxsaVo.Model.Entity
               {
                   Id = level.LevelId // Map LevelId to Entity.Id
               })
               .ToList();

                // Perform the delete sync operation
                List<SyncResult> syncResults = _insplevel.DeleteSync(entityModel);

                // Unlike zones and areas, the level's server ids are read only when online; the
                // offline path uses the local id alone. A non-empty result counts as success, as
                // for the other two.
                if (syncResults != null && syncResults.Count > 0)
                {
                    // Handle post-sync operations (e.g., removing entries locally)
                    _insplevel.DeleteInspectionLvlAfterSyncSqlite(syncResults); // Handle post-sync operations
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
                // Handle offline deletion if no internet connection
                _insplevel.DeleteInspectionLevelOffLineSqlite(mlevelId);
                // Same offline rule: true is returned without any outcome from the local call.
                return true;
            }
        }



        /// <summary>
        /// Renames the selected node, choosing the branch by depth. Each branch re-reads the stored
        /// row by local id, so ids, creator and SyncId carry over into the rewritten record. Unlike
        /// the add handlers, Sync is called right after a successful local write, with no
        /// connection check.
        /// </summary>
        private void BtnEdit_Click(object sender, EventArgs e)
        {
            // Get the selected node
            TreeNode selectedNode = treeView1.SelectedNode;

            // Check if a node is selected
            if (selectedNode != null)
            {
                // If the selected node is a Zone (Level 0)
                if (selectedNode.Level == 0)
                {
                    int mzoneId = Convert.ToInt32(selectedNode.Tag);

                    // Check if zoneId is valid
                    if (mzoneId > 0)
                    {
                        // Fetch the zone model using zoneId
                        Inspection_ZonesModel zoneModel = GetZoneById(mzoneId);

                        // Prompt for new zone name (passing the current name as a default)
                        var idMaker = Prompt.ShowDialog("Enter new name", "Edit Zone", true, selectedNode.Text, zoneModel?.ZoneOrder.GetValueOrDefault() ?? 0);
                        // When zoneModel is null, the prompt is still shown with order 0, and the
                        // missing zone is reported only after a name is entered.
                        string zoneName = idMaker.Item1;
                        int displayOrder = idMaker.Item2;

                        // Validate zoneName
                        if (!string.IsNullOrEmpty(zoneName))
                        {
                            // Check if zone model exists
                            if (zoneModel != null)
                            {
                                // Carries over the stored ZoneID, mZoneID, SyncId, creator and
                                // ModifiedBy. Only the name, the order and ModifiedOn take new
                                // values.
                                Inspection_ZonesModel model = new Inspection_ZonesModel()
                                {
                                    ZoneID = zoneModel.ZoneID,
                                    mZoneID = zoneModel.mZoneID,
                                    ZoneName = zoneName,
                                    ZoneOrder = displayOrder,
                                    RigID = zoneModel.RigID,
                                    CreatedOn = zoneModel.CreatedOn,
                                    CreatedBy = zoneModel.CreatedBy,
                                    CreatedById = zoneModel.CreatedById,
                                    ModifiedOn = DateTime.Now,
                                    ModifiedBy = GetLoginParameter.UserId,
                                    ModifiedById = zoneModel.ModifiedById,
                                    SyncId = zoneModel.SyncId
                                };

                                // Takes ModifiedOn from the local model, so both records carry the
                                // same time.
                                InspectionZoneRequestModel inspZone = new InspectionZoneRequestModel()
                                {
                                    ZoneID = zoneModel.ZoneID,
                                    ZoneName = zoneName,
                                    RigID = zoneModel.RigID,
                                    ZoneOrder = displayOrder,
                                    CreatedOn = zoneModel.CreatedOn,
                                    ModifiedOn = model.ModifiedOn,
                                    SyncId = Convert.ToInt32(zoneModel.SyncId),
                                    CreatedBy = new UserInfo { Id = zoneModel.CreatedBy },
                                    ModifiedBy = new UserInfo { Id = GetLoginParameter.UserId }
                                };
                                List<InspectionZoneRequestModel> zoneList = new List<InspectionZoneRequestModel>()
                                {
                                    inspZone
                                };

                                // The local write goes through _inspZone, while the Sync below
                                // goes through inspectionZoneObject.
                                int result = _inspZone.InsertUpdateInspectionZonesSqlite(model);

                                // The node text changes only after a positive local result; 0 or
                                // less leaves the old name showing.
                                if (result > 0)
                                {
                                    // Call to save the updated zone in the database
                                    inspectionZoneObject.Sync(zoneList);
                                    // Update the TreeView to reflect the updated name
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
                    }
                    else
                    {
                        MessageBox.Show("Invalid Zone ID. Please select a valid Zone.");
                    }
                }
                // If the selected node is an Area (Level 1)
                else if (selectedNode.Level == 1)
                {
                    // An area's parent is its zone, so the parent's Tag is the local zone id. It
                    // is turned into the server zone id before the ids are validated.
                    int mzoneId = Convert.ToInt32(selectedNode.Parent.Tag);
                    int mareaId = Convert.ToInt32(selectedNode.Tag);

                    // Get zoneId from sqlite id
                    int zoneId = _inspArea.GetZoneIdByPK(mzoneId);

                    // Check if zoneId and areaId are valid
                    if (mzoneId > 0 && mareaId > 0)
                    {
                        // Prompt the user to enter a new name for the area
                        var idMaker = Prompt.ShowDialog("Enter new name", "Edit Area", false, selectedNode.Text);
                        string areaName = idMaker.Item1;
                        int displayOrder = idMaker.Item2;


                        // An empty name ends the edit without any message.
                        if (!string.IsNullOrEmpty(areaName))
                        {
                            // Fetch the InspectionAreasModel for the selected area
                            Inspection_AreasModel areaModel = GetAreaById(mareaId);

                            if (areaModel != null)
                            {
                                // Update the area model with the new name
                                Inspection_AreasModel model = new Inspection_AreasModel()
                                {
                                    AreaId = areaModel.AreaId,
                                    mAreaId = areaModel.mAreaId,
                                    AreaName = areaName, // Set the new name
                                    ZoneID = zoneId,
                                    mZoneID = mzoneId,
                                    ZoneName = selectedNode.Parent.Text,
                                    CreatedOn = areaModel.CreatedOn,
                                    CreatedBy = areaModel.CreatedById,
                                    CreatedById = areaModel.CreatedById,
                                    ModifiedOn = DateTime.Now,
                                    ModifiedBy = GetLoginParameter.UserId,
                                    ModifiedById = areaModel.ModifiedById,
                                    SyncId = areaModel.SyncId
                                };

                                // The request sends the current user as both creator and modifier,
                                // while the local model keeps the stored creator id in CreatedBy.
                                InspectionAreaRequestModel inspArea = new InspectionAreaRequestModel()
                                {
                                    AreaId = model.AreaId,
                                    SyncId = Convert.ToInt32(model.SyncId),
                                    AreaName = model.AreaName,
                                    ZoneID = model.ZoneID,
                                    ZoneName = model.ZoneName,
                                    CreatedOn = model.CreatedOn,
                                    ModifiedOn = model.ModifiedOn,
                                    CreatedBy = new UserInfo
                                    {
                                        Id = GetLoginParameter.UserId
                                    },
                                    ModifiedBy = new UserInfo
                                    {
                                        Id = GetLoginParameter.UserId
                                    },
                                };

                                List<InspectionAreaRequestModel> AreaModel = new List<InspectionAreaRequestModel>()
                                {
                                    inspArea
                                };


                                // Written locally first; Sync and the on-screen rename follow only
                                // for a positive result.
                                int result = _inspArea.InsertUpdateInspectionAreasSqlite(model);

                                if (result > 0)
                                {
                                    // Call the update method to save changes to the database
                                    _inspArea.Sync(AreaModel);

                                    // Update the TreeView to reflect the updated name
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
                // If the selected node is a Level (Level 2)
                else if (selectedNode.Level == 2)
                {
                    // Here mzoneId holds the parent area's Tag. It is checked only to be positive
                    // and is not used otherwise.
                    int mzoneId = Convert.ToInt32(selectedNode.Parent.Tag);
                    int mlevelId = Convert.ToInt32(selectedNode.Tag);

                    // Check if mzoneId and mlevelId are valid
                    if (mzoneId > 0 && mlevelId > 0)
                    {
                        // Prompt the user to enter a new name for the level
                        var idMaker = Prompt.ShowDialog("Enter new name", "Edit Level", false, selectedNode.Text);
                        string levelName = idMaker.Item1;
                        int displayOrder = idMaker.Item2;


                        // As in the other branches, an empty name ends without a message. This
                        // branch also shows no message when either id is 0 or less.
                        if (!string.IsNullOrEmpty(levelName))
                        {
                            // Fetch the InspectionLevelsModel for the selected level
                            InspectionLevelsModel levelModel = GetLevelById(mlevelId);

                            if (levelModel != null)
                            {
                                // Update the level model with the new name
                                InspectionLevelsModel model = new InspectionLevelsModel()
                                {
                                    LevelId = levelModel.LevelId,
                                    LevelName = levelName, // Set the new name
                                    AreaID = levelModel.AreaID,
                                    mAreaID = levelModel.mAreaID,
                                    mLevelId = levelModel.mLevelId,
                                    CreatedOn = levelModel.CreatedOn,
                                    CreatedBy = levelModel.CreatedBy,
                                    ModifiedBy = GetLoginParameter.UserId,
                                    CreatedById = levelModel.CreatedById,
                                    ModifiedOn = DateTime.Now,
                                    ModifiedById = GetLoginParameter.UserId,
                                    SyncId = levelModel.SyncId
                                };

                                // The local model sets ModifiedById to the current user but keeps
                                // the stored ModifiedBy. The request sends the current user for
                                // both creator and modifier.
                                InspectionLevelRequestModel inspLevel = new InspectionLevelRequestModel()
                                {
                                    LevelId = model.LevelId,
                                    SyncId = Convert.ToInt32(model.SyncId),
                                    LevelName = model.LevelName,
                                    AreaID = model.AreaID,
                                    CreatedOn = model.CreatedOn,
                                    ModifiedOn = model.ModifiedOn,
                                    CreatedBy = new UserInfo
                                    {
                                        Id = GetLoginParameter.UserId
                                    },
                                    ModifiedBy = new UserInfo
                                    {
                                        Id = GetLoginParameter.UserId
                                    }
                                };
                                List<InspectionLevelRequestModel> levelModels = new List<InspectionLevelRequestModel>()
                                {
                                    inspLevel
                                };

                                int result = _insplevel.InsertUpdateInspectionLevelsSqlite(model);

                                // On a positive result the level is pushed with Sync and the node
                                // renamed; otherwise only the error message is shown.
                                if (result > 0)
                                {
                                    // Call the update method to save changes to the database
                                    _insplevel.Sync(levelModels);

                                    // Update the TreeView to reflect the updated name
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
                    // Reached only for nodes deeper than depth 2, which the load never creates.
                    MessageBox.Show("Select a Zone , Area or Level to edit.");
                }
            }
            else
            {
                MessageBox.Show("Select a Zone , Area or Level to edit.");
            }
        }


        // Method to map DataRow to Inspection_ZoneModel object
        public static Inspection_ZonesModel DataRowToInspectionZonesModel(DataRow row)
        {
            // Maps one Inspection_Zones row. The local key is read as long, the type the DataTable
            // gives that column, and Convert.ToInt32 narrows it, so a stored 12 becomes 12 and
            // anything past int range throws OverflowException. Field<int> and Field<DateTime>
            // throw on a null cell, while ZoneOrder is read as int? and may be null. CreatedById
            // and ModifiedById copy the CreatedBy and ModifiedBy columns.
            return new Inspection_ZonesModel()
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
                ModifiedById = row.Field<string>("ModifiedBy")
            };
        }

        // Method to get a zone by its Sqlite id
        public Inspection_ZonesModel GetZoneById(int mzoneId)
        {
            // Stays null unless a row is found. Errors also give null, so callers cannot tell a
            // missing zone from a failed read.
            Inspection_ZonesModel _inspezoneObject = null;
            // The try covers query execution and row mapping, so a cast error in
            // DataRowToInspectionZonesModel is caught here too.
            try
            {
                // Step 1: Query the Inspection_Zones table by mzoneId
                string query = "SELECT * FROM Inspection_Zones WHERE mZoneID = @mzoneId";
                // The id is bound as a parameter, not spliced into the SQL text.
                SQLiteParameter[] queryParams = {
            new SQLiteParameter("@mzoneId", mzoneId)
        };

                // Step 2: Execute the query and fetch results
                DataTable dataTable = DALSQLite.GetDataTable(query, queryParams);

                // Step 3: If a record is found, return the corresponding Inspection_ZoneModel
                if (dataTable.Rows.Count > 0)
                {
                    // If several rows matched, only the first would be mapped.
                    _inspezoneObject = DataRowToInspectionZonesModel(dataTable.Rows[0]);
                }
            }
            catch (Exception ex)
            {
                // Log any exceptions for debugging
                string err = ex.Message;
                // Only ex.Message is logged; the exception goes no further and null is returned.
                Common.CommonMethods.LogError(err, "InspectionZones.GetZoneById()");
            }

            // Return the result: the Inspection_ZoneModel or null if not found
            return _inspezoneObject;
        }

        // Method to get an area by its Sqlite id
        public Inspection_AreasModel GetAreaById(int mareaId)
        {
            Inspection_AreasModel _inspAreaObject = null;
            // A cast error in DataRowToInspectionAreasModel is caught here as well, and the method
            // returns null.
            try
            {
                // Step 1: Query the Inspection_Areas table by mareaId
                string query = "SELECT * FROM Inspection_Areas WHERE mAreaId = @mAreaId";
                SQLiteParameter[] queryParams = {
            new SQLiteParameter("@mAreaId", mareaId)
        };

                // Step 2: Execute the query and fetch results
                DataTable dataTable = DALSQLite.GetDataTable(query, queryParams);

                // Step 3: If a record is found, return the corresponding Inspection_AreasModel
                if (dataTable.Rows.Count > 0)
                {
                    // The mapped model has no ZoneName or mZoneID, because the row mapping does
                    // not set them; the edit handler fills both from the tree.
                    _inspAreaObject = DataRowToInspectionAreasModel(dataTable.Rows[0]);
                }
            }
            catch (Exception ex)
            {
                // Log any exceptions for debugging
                string err = ex.Message;
                // After logging, the error is dropped, so BtnEdit_Click sees null and reports
                // "Area not found".
                Common.CommonMethods.LogError(err, "InspectionAreas.GetAreaById()");
            }

            // Return the result: the Inspection_AreasModel or null if not found
            return _inspAreaObject;
        }

        // Method to map DataRow to Inspection_AreasModel object
        public static Inspection_AreasModel DataRowToInspectionAreasModel(DataRow row)
        {
            // AreaID and ZoneID are read as int and the local mAreaId as long. A null in any
            // non-nullable column throws, which GetAreaById turns into null.
            return new Inspection_AreasModel()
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
                ModifiedById = row.Field<string>("ModifiedBy")
            };
        }

        // Method to get a level by its Sqlite id
        public InspectionLevelsModel GetLevelById(int mlevelId)
        {
            InspectionLevelsModel _inspLevelsObject = null;
            try
            {
                // Step 1: Query the Inspection_Levels table by mlevelId
                string query = "SELECT * FROM Inspection_Levels WHERE mLevelId = @mLevelId";
                SQLiteParameter[] queryParams = {
            new SQLiteParameter("@mLevelId", mlevelId)
        };

                // Step 2: Execute the query and fetch results
                DataTable dataTable = DALSQLite.GetDataTable(query, queryParams);

                // Step 3: If a record is found, return the corresponding InspectionLevelsModel
                if (dataTable.Rows.Count > 0)
                {
                    // Only the first matching row is mapped.
                    _inspLevelsObject = DataRowToInspectionLevelsModel(dataTable.Rows[0]);
                }
            }
            catch (Exception ex)
            {
                // Log any exceptions for debugging
                string err = ex.Message;
                // A failed read is logged and turned into null, which the level edit reports as
                // "Level not found".
                Common.CommonMethods.LogError(err, "InspectionLevels.GetLevelById()");
            }

            // Return the result: the InspectionLevelsModel or null if not found
            return _inspLevelsObject;
        }

        // Method to map DataRow to Inspection_LevelsModel object
        public static InspectionLevelsModel DataRowToInspectionLevelsModel(DataRow row)
        {
            // Both local keys, mLevelId and mAreaID, are read as long and narrowed to int. A
            // stored mAreaID of 5 becomes 5, while a value above 2,147,483,647 would throw
            // OverflowException.
            return new InspectionLevelsModel()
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
                ModifiedById = row.Field<string>("ModifiedBy")
            };
        }

        // When the form is closed, reload the zones used by the inventory
        private void LocationsForm_Closed(object sender, FormClosedEventArgs e)
        {
            // A new InventoryAddEditControl is created only to run its zone reload; it is not
            // added to any form here.
            InventoryAddEditControl inventoryAddEditControl = new InventoryAddEditControl();
            inventoryAddEditControl.GetZoneOptionSetToSqlite(); // Reload zones in inventory from data base
        }
    }
}
