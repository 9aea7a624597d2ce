/*
 * Handles the event-driven parts of an inventory item add/edit screen. Retention and securing
 * combo boxes pass their selected IDs to GetPromptsToSqlite, or reload their option lists when set
 * back to the first entry. Add buttons open modal dialogs, save new references, securings and
 * Zone/Area/Level locations to local SQLite storage, push the new location to the server when a
 * connection is found, and then reload the matching combo box. Shared ComboBoxesHelper routines
 * draw, measure, filter and handle keys and hovering for the combo boxes. A row of eight clickable
 * order labels and a painted blue border track which photo slot is selected, through the shared
 * _selectedPhotoIndex field.
 */
using DosDesktopApp.BLL.Implementation;
using DosDesktopApp.BLL.Interface;
using IxsaVo.AutoUpdate;
using IxsaVo.BackgroundTasks;
using IxsaVo.Common;
using IxsaVo.DAL;
using IxsaVo.DosDesktopApp;
using IxsaVo.Model;
using IxsaVo.Properties;
using IxsaVo.RequestModel;
using iTextSharp.text;
using iTextSharp.text.pdf;
using Microsoft.AspNet.SignalR.Client;
using Microsoft.AspNet.SignalR.Client.Transports;
using Newtonsoft.Json;
using NotificationsExtension;
using RestSharp;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Net.NetworkInformation;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace IxsaVo.Controls
{
    public partial class InventoryAddEditControl : System.Windows.Forms.UserControl 
    {
        /// <summary>
        /// Index 0 is never passed on, so only a real choice loads prompts. Secondary and safety
        /// levels are sent as 0 here because only the primary level is known.
        /// </summary>
        private void PrimaryRetentioncomboBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (PrimaryRetentioncomboBox.SelectedIndex > 0)
            {
                // If SelectedValue is null, Convert.ToInt32 returns 0, so an unset item type
                // reaches GetPromptsToSqlite as 0 and does not throw.
                int itemTypeID = Convert.ToInt32(itemTypecomboBox.SelectedValue);
                int primaryRetentionID = Convert.ToInt32(PrimaryRetentioncomboBox.SelectedValue);
                GetPromptsToSqlite(itemTypeID, primaryRetentionID, 0, 0);
            }
        }

        /// <summary>
        /// Reads the primary value as it stands. If primary is still on index 0, its ID goes
        /// through as whatever that entry holds, usually 0, with a real secondary ID.
        /// </summary>
        private void SecondoryRetentioncomboBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (SecondoryRetentioncomboBox.SelectedIndex > 0)
            {
                int itemTypeID = Convert.ToInt32(itemTypecomboBox.SelectedValue);
                int primaryRetentionID = Convert.ToInt32(PrimaryRetentioncomboBox.SelectedValue);
                int secondaryRetentionID = Convert.ToInt32(SecondoryRetentioncomboBox.SelectedValue);
                GetPromptsToSqlite(itemTypeID, primaryRetentionID, secondaryRetentionID, 0);
            }
        }

        private void btnAddReference_Click(object sender, EventArgs e)
        {
            // ShowDialog blocks until the form closes, so the reload on the next line only runs
            // after any new reference has been saved.
            AddReferneceForm addRef = new AddReferneceForm();
            addRef.ShowDialog();
            // Reloads the reference options so a reference added in the dialog shows up in
            // ReferencecomboBox.
            GetRefCodeOptionSet();
        }
        private void ReferencecomboBox_SelectedIndexChanged(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Reads the organization setting on every selection change, so a changed setting applies
        /// at once without reloading the control.
        /// </summary>
        private void ReferencecomboBox_SelectedIndexChanged_1(object sender, EventArgs e)
        {
            string companyname =new OrganizationSettingDAL().Get();
            // The prefill runs only when the stored organization name equals this exact,
            // case-sensitive literal. Every other organization leaves ReftextBox alone.
            if (companyname == "SolnoLor")
            {
                var v = ReferencecomboBox.SelectedItem as OptionSet;
                // The selection must be an OptionSet with a positive Id and a non-blank Value. A
                // placeholder entry with Id 0 therefore leaves the text box unchanged.
                if (v != null && v.Id > 0 && !string.IsNullOrWhiteSpace(v.Value))
                {
                    // Replaces any text already typed with the code plus a hyphen, for example
                    // Value "ABC" gives "ABC-", so the user types only the suffix.
                    ReftextBox.Text = v.Value + "-";
                }
            }
        }

        /// <summary>
        /// Works like PrimaryRetentioncomboBox_SelectedIndexChanged, but when the selection goes
        /// back to index 0 it reloads the primary securing list.
        /// </summary>
        private void primaryRetCombBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (primaryRetCombBox.SelectedIndex > 0)
            {
                int itemTypeID = Convert.ToInt32(itemTypecomboBox.SelectedValue);
                int primaryRetentionID = Convert.ToInt32(primaryRetCombBox.SelectedValue);
                GetPromptsToSqlite(itemTypeID, primaryRetentionID, 0, 0);
            }
            else
            {
                GetPrimarySecuringOptionSetToSqlite();
            }
        }

        /// <summary>
        /// When a secondary level is chosen, the primary ID goes with it. At index 0 the secondary
        /// securing options are reloaded instead.
        /// </summary>
        private void secondaryRetComBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (secondaryRetComBox.SelectedIndex > 0)
            {
                int itemTypeID = Convert.ToInt32(itemTypecomboBox.SelectedValue);
                int primaryRetentionID = Convert.ToInt32(primaryRetCombBox.SelectedValue);
                int secondaryRetentionID = Convert.ToInt32(secondaryRetComBox.SelectedValue);
                GetPromptsToSqlite(itemTypeID, primaryRetentionID, secondaryRetentionID, 0);
            }
            else
            {
                GetSecondarySecuringOptionSetToSqlite();
            }
        }

        /// <summary>
        /// The deepest level: all four IDs go to GetPromptsToSqlite together. Choosing index 0
        /// reloads the safety securing list through GetSafetySecurings.
        /// </summary>
        private void safetyComBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (safetyComBox.SelectedIndex > 0)
            {
                int itemTypeID = Convert.ToInt32(itemTypecomboBox.SelectedValue);
                int primaryRetentionID = Convert.ToInt32(primaryRetCombBox.SelectedValue);
                int secondaryRetentionID = Convert.ToInt32(secondaryRetComBox.SelectedValue);
                int safetyID = Convert.ToInt32(safetyComBox.SelectedValue);
                GetPromptsToSqlite(itemTypeID, primaryRetentionID, secondaryRetentionID, safetyID);
            }
            else
            {
                GetSafetySecurings();
            }
        }

        private void btnAddPrimarySecuring_Click(object sender, EventArgs e)
        {
            frmPrimarySecurings frmPSecuring = new frmPrimarySecurings();
            frmPSecuring.ShowDialog();
            // Runs after the modal form closes, so securings added there appear in the primary
            // list.
            GetPrimarySecuringOptionSetToSqlite();
        }

        private void btnAddSecondarySecuring_Click(object sender, EventArgs e)
        {
            frmSecondarySecuring frmSSecuring = new frmSecondarySecuring();
            // The same form serves both secondary and safety securings. The mode string chooses
            // which kind it edits, and btnAddSafety_Click sets "SafetySecuring".
            frmSSecuring.mode = "SecondarySecuring";
            frmSSecuring.ShowDialog();

            GetSecondarySecuringOptionSetToSqlite();
        }

        private void btnAddSafety_Click(object sender, EventArgs e)
        {
            frmSecondarySecuring frmSSecuring = new frmSecondarySecuring();
            frmSSecuring.mode = "SafetySecuring";
            frmSSecuring.ShowDialog();
            GetSafetySecurings();
        }

        /// <summary>
        /// Adds a Zone. It asks for a name, saves it locally, pushes it to the server if a
        /// connection is found, and then reloads the zone list.
        /// </summary>
        private void addLocationsBtn_Click(object sender, EventArgs e)
        {
            // Returns a five-part tuple. For a Zone only newName and newOrder are used, and
            // importanceText and abreviation are ignored.
            var (newName, newOrder, importanceText, abreviation, dialogResult) = DosDesktopApp.LocationsPrompt.ShowDialog("Add Zone", true, true, false, false, "", "", false, false);
            if (dialogResult == DialogResult.Cancel)
            {
                return;
            }
            // The empty-name message fires only when the dialog result is OK. Cancel has already
            // returned on the line above.
            if (string.IsNullOrEmpty(newName) && dialogResult == DialogResult.OK)
            {
                MessageBox.Show("Please enter a Zone name.");
                return;
            }

            string loginName = GetLoginParameter.UserId;

            // The Zone is tied to the rig held in FetchDataParam.rigId, and the logged-in user is
            // recorded as both creator and modifier with the same timestamps.
            var model = new Inspection_ZonesModel
            {
                RigID = FetchDataParam.rigId,
                ZoneName = newName,
                ZoneOrder = newOrder,
                CreatedBy = loginName,
                ModifiedBy = loginName,
                CreatedOn = DateTime.Now,
                ModifiedOn = DateTime.Now
            };

            try
            {
                
                // Saves to local SQLite first, so the Zone exists even if the server push is
                // skipped. A positive id means the insert worked.
                int id = _inspZone.InsertUpdateInspectionZonesSqlite(model);


                if (id > 0 && InternetConnection.CheckForInternetConnection())
                {
                    // The request has ZoneID 0 and carries SyncId, which is read from the model
                    // after the local insert. Only the user ID is filled in each UserInfo.
                    var list = new List<InspectionZoneRequestModel>
                    {
                    new InspectionZoneRequestModel {ZoneID = 0 ,SyncId=Convert.ToInt32( model.SyncId), ZoneName = model.ZoneName ,RigID = model.RigID, ZoneOrder = model.ZoneOrder, CreatedOn = model.CreatedOn, ModifiedOn = model.ModifiedOn, CreatedBy= new UserInfo {Id=model.CreatedBy }, ModifiedBy = new UserInfo {Id=model.ModifiedBy} }
                    };
                    _inspZone.Sync(list);

                    MessageBox.Show("Zone saved successfully!");
                }
                else
                {
                    // This branch runs whenever the sync condition is false, which includes both
                    // having no connection and a non-positive id.
                    MessageBox.Show("Offline Zone saved successfully!");
                }

                // Reloads the zone list from SQLite whichever branch ran, so the new Zone can be
                // selected right away.
                GetZoneOptionSetToSqlite();
            }
            catch (Exception ex)
            {
                // Covers failures from the local insert, the connectivity check and Sync, and
                // shows the exception message without rethrowing.
                MessageBox.Show("Failed to add Zone.\n" + ex.Message);
            }

        }

        private void addAreaBtn_Click(object sender, EventArgs e)
        {
            // Ensure a valid Zone is selected before opening the dialog
            if (ZonecomboBox.SelectedIndex <= 0)
            {
                MessageBox.Show("Please select a valid Zone first.");
                return;
            }

            // For an Area the tuple's importanceText element holds the name typed in. The current
            // Zone's text is passed in so the dialog can show it.
            var (newName, newOrder, importanceText, abreviation, dialogResult) = DosDesktopApp.LocationsPrompt.ShowDialog("Add Area", true, false, true, false, ZonecomboBox.Text, "", true, false);

            if (dialogResult == DialogResult.Cancel) return;

            // Validate required fields
            if (string.IsNullOrEmpty(importanceText) && dialogResult == DialogResult.OK)
            {
                MessageBox.Show("Please enter an Area name.");
                return;
            }

            // currentZoneId is the combo's value. GetZoneIdByPK maps it to a second Zone ID, which
            // is stored as ZoneID and sent to the server, while the combo value is kept as
            // mZoneID.
            int currentZoneId = Convert.ToInt32(ZonecomboBox.SelectedValue);
            int dalZoneId = _inspArea.GetZoneIdByPK(currentZoneId);

            // Duplicate check
            if (_inspArea.IsExists(importanceText, currentZoneId))
            {
                MessageBox.Show("This Area already exists. Please enter another.");
                return;
            }

            // Instantiate Model
            var model = new Inspection_AreasModel
            {
                AreaName = importanceText,
                ZoneID = dalZoneId,
                mZoneID = currentZoneId,
                ZoneName = ZonecomboBox.Text,
                IsSynced = false,
                CreatedBy = GetLoginParameter.UserId,
                ModifiedBy = GetLoginParameter.UserId,
                CreatedOn = DateTime.Now,
                ModifiedOn = DateTime.Now
            };

            try
            {
                // 1. LOCAL SAVE
                int id = _inspArea.InsertUpdateInspectionAreasSqlite(model);
                // The success message reflects only the local save. It appears before any server
                // sync is tried.
                if (id > 0) MessageBox.Show("Area saved successfully!");
                else MessageBox.Show("Failed to add Area.");

                // 2. SERVER SYNC
                if (id > 0 && InternetConnection.CheckForInternetConnection())
                {
                    var list = new List<InspectionAreaRequestModel>
                    {
                        new InspectionAreaRequestModel
                        {
                            // AreaId 0 together with the SyncId read back from the model after the
                            // insert. ZoneID is the mapped dalZoneId, not the combo value.
                            AreaId = 0,
                            SyncId = Convert.ToInt32(model.SyncId),
                            AreaName = model.AreaName,
                            ZoneID = model.ZoneID,
                            ZoneName = model.ZoneName,
                            CreatedOn = model.CreatedOn,
                            ModifiedOn = model.ModifiedOn,
                            CreatedBy = new UserInfo { Id = model.CreatedBy },
                            ModifiedBy = new UserInfo { Id = model.ModifiedBy },
                            CreatedById = model.CreatedBy,
                            ModifiedById = model.ModifiedBy
                        }
                    };

                    _inspArea.Sync(list);
                    // Looks up the Area's ID by its name after the sync call, and only in the
                    // online branch.
                    int newAreaId = _inspArea.GetAreaIdByName(importanceText);
                }

                // 3. UI REFRESH
                if (currentZoneId > 0)
                {
                    // Reloads Areas for the Zone still selected, so the new Area appears under it.
                    GetAreaOptionSetToSqlite(currentZoneId);
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show("Failed to add Area.\n" + ex.Message);
            }
        }

        /// <summary>
        /// Adds a Level under the selected Area. It follows the same save, sync and refresh order
        /// as addAreaBtn_Click, but needs both a Zone and an Area selected.
        /// </summary>
        private void addLevelBtn_Click(object sender, EventArgs e)
        {
            // Ensure a valid Zone AND Area are selected before opening the dialog
            if (ZonecomboBox.SelectedIndex <= 0 || AreacomboBox.SelectedIndex <= 0)
            {
                MessageBox.Show("Please select both a valid Zone and Area first.");
                return;
            }

            // For a Level the tuple's abreviation element holds the name, and both the Zone and
            // Area texts are passed to the dialog.
            var (newName, newOrder, importanceText, abreviation, dialogResult) = DosDesktopApp.LocationsPrompt.ShowDialog("Add Level", true, false, true, true, ZonecomboBox.Text, AreacomboBox.Text, true, true);

            if (dialogResult == DialogResult.Cancel) return;

            // Validate required fields
            if (string.IsNullOrEmpty(abreviation) && dialogResult == DialogResult.OK)
            {
                MessageBox.Show("Please enter a Level name.");
                return;
            }

            // The duplicate check below uses this combo value. The mapped ID from GetAreaIdByPK is
            // fetched only after the check passes.
            int currentAreaId = Convert.ToInt32(AreacomboBox.SelectedValue);

            // Duplicate check
            if (_insplevel.IsExists(abreviation, currentAreaId))
            {
                MessageBox.Show("This Level already exists. Please enter another.");
                return;
            }

            int dalAreaId = _insplevel.GetAreaIdByPK(currentAreaId);
            // AreaID holds the mapped ID that goes to the server, and mAreaID keeps the combo's
            // own value.
            var model = new InspectionLevelsModel
            {
                LevelName = abreviation,
                AreaID = dalAreaId,
                mAreaID = currentAreaId,
                IsSynced = false,
                CreatedBy = GetLoginParameter.UserId,
                ModifiedBy = GetLoginParameter.UserId,
                CreatedOn = DateTime.Now,
                ModifiedOn = DateTime.Now
            };

            try
            {
                // 1. LOCAL SAVE
                int id = _insplevel.InsertUpdateInspectionLevelsSqlite(model);
                if (id > 0) MessageBox.Show("Level saved successfully!");
                else MessageBox.Show("Failed to add Level.");

                // 2. SERVER SYNC
                if (id > 0 && InternetConnection.CheckForInternetConnection())
                {
                    var list = new List<InspectionLevelRequestModel>
                    {
                        new InspectionLevelRequestModel
                        {
                            // LevelId 0 and the SyncId read after the local insert. AreaID is the
                            // mapped dalAreaId.
                            LevelId = 0,
                            SyncId = Convert.ToInt32(model.SyncId),
                            LevelName = model.LevelName,
                            AreaID = model.AreaID,
                            CreatedOn = model.CreatedOn,
                            ModifiedOn = model.ModifiedOn,
                            CreatedBy = new UserInfo { Id = model.CreatedBy },
                            ModifiedBy = new UserInfo { Id = model.ModifiedBy },
                            CreatedById = model.CreatedBy,
                            ModifiedById = model.ModifiedBy
                        }
                    };
                    _insplevel.Sync(list);
                }

                // 3. UI REFRESH
                if (currentAreaId > 0)
                {
                    // Reloads the Level list for the Area still selected.
                    GetLevelOptionSetToSqlite(currentAreaId);
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show("Failed to add Level.\n" + ex.Message);
            }
        }

        private void panel2_Paint(object sender, PaintEventArgs e)
        {

        }

        private void cboSafetySecuring_DrawItem(object sender, DrawItemEventArgs e)
        {
            // A new helper is created on every event, so drawing keeps no state between calls. The
            // same helper call serves every owner-drawn combo box here.
            var comboboxHelper = new IxsaVo.ComboBoxesHelper.ComboBoxesHelper();
            comboboxHelper.DrwaItemforCombo(sender, e);
        }

        private void cboSafetySecuring_MeasureItem(object sender, MeasureItemEventArgs e)
        {
            var comboboxHelper = new IxsaVo.ComboBoxesHelper.ComboBoxesHelper();
            comboboxHelper.MeasureItemforCombo(sender, e);
        }

        private void ItemTypesCombo_DrawItem(object sender, DrawItemEventArgs e)
        {
            var comboboxHelper = new IxsaVo.ComboBoxesHelper.ComboBoxesHelper();
            comboboxHelper.DrwaItemforCombo(sender, e);
        }

        private void ItemTypesCombo_MeasureItem(object sender, MeasureItemEventArgs e)
        {
            var comboboxHelper = new IxsaVo.ComboBoxesHelper.ComboBoxesHelper();
            comboboxHelper.MeasureItemforCombo(sender, e);
        }

        private void itemTypecomboBox_MouseHover(object sender, EventArgs e)
        {
            var comboboxHelper = new IxsaVo.ComboBoxesHelper.ComboBoxesHelper();
            comboboxHelper.ComboBox_MouseHover(sender, e);
        }

        private void itemTypecomboBox_MouseLeave(object sender, EventArgs e)
        {
            var comboboxHelper = new IxsaVo.ComboBoxesHelper.ComboBoxesHelper();
            comboboxHelper.ComboBox_MouseLeave(sender, e);
        }

        private void ItemTypecomboBox_MouseDown(object sender, MouseEventArgs e)
        {
            // Opens the list on a mouse press unless it is already open. The as-cast means a
            // sender that is not a ComboBox is ignored.
            ComboBox _combo = sender as ComboBox;
            if (_combo != null)
            {
                if (!_combo.DroppedDown)
                {
                    _combo.DroppedDown = true;
                }
            }
        }

        private void ZonecomboBox_MouseDown(object sender, MouseEventArgs e)
        {
            ComboBox _combo = sender as ComboBox;
            if (_combo != null)
            {
                if (!_combo.DroppedDown)
                {
                    _combo.DroppedDown = true;
                }
            }
        }

        private void AreacomboBox_MouseDown(object sender, MouseEventArgs e)
        {
            ComboBox _combo = sender as ComboBox;
            if (_combo != null)
            {
                if (!_combo.DroppedDown)
                {
                    _combo.DroppedDown = true;
                }
            }
        }

        private void LevelcomboBox_MouseDown(object sender, MouseEventArgs e)
        {
            ComboBox _combo = sender as ComboBox;
            if (_combo != null)
            {
                if (!_combo.DroppedDown)
                {
                    _combo.DroppedDown = true;
                }
            }
        }


        private void PrimaryRetcomboBox_MouseDown(object sender, MouseEventArgs e)
        {
            ComboBox _combo = sender as ComboBox;
            if (_combo != null)
            {
                if (!_combo.DroppedDown)
                {
                    _combo.DroppedDown = true;
                }
            }
        }

        private void SecondaryRetcomboBox_MouseDown(object sender, MouseEventArgs e)
        {
            ComboBox _combo = sender as ComboBox;
            if (_combo != null)
            {
                if (!_combo.DroppedDown)
                {
                    _combo.DroppedDown = true;
                }
            }
        }

        private void SafetycomboBox_MouseDown(object sender, MouseEventArgs e)
        {
            ComboBox _combo = sender as ComboBox;
            if (_combo != null)
            {
                if (!_combo.DroppedDown)
                {
                    _combo.DroppedDown = true;
                }
            }
        }

        private void primaryRetCombBox_DrawItem(object sender, DrawItemEventArgs e)
        {
            var comboboxHelper = new IxsaVo.ComboBoxesHelper.ComboBoxesHelper();
            comboboxHelper.DrwaItemforCombo(sender, e);
        }

        private void primaryRetCombBox_MeasureItem(object sender, MeasureItemEventArgs e)
        {
            var comboboxHelper = new IxsaVo.ComboBoxesHelper.ComboBoxesHelper();
            comboboxHelper.MeasureItemforCombo(sender, e);
        }

        private void secondaryRetComBox_DrawItem(object sender, DrawItemEventArgs e)
        {
            var comboboxHelper = new IxsaVo.ComboBoxesHelper.ComboBoxesHelper();
            comboboxHelper.DrwaItemforCombo(sender, e);
        }

        private void secondaryRetComBox_MeasureItem(object sender, MeasureItemEventArgs e)
        {
            var comboboxHelper = new IxsaVo.ComboBoxesHelper.ComboBoxesHelper();
            comboboxHelper.MeasureItemforCombo(sender, e);
        }

        private void primaryRetCombBox_MouseHover(object sender, EventArgs e)
        {
            var comboboxHelper = new IxsaVo.ComboBoxesHelper.ComboBoxesHelper();
            comboboxHelper.ComboBox_MouseHover(sender, e);
        }

        private void primaryRetCombBox_MouseLeave(object sender, EventArgs e)
        {
            var comboboxHelper = new IxsaVo.ComboBoxesHelper.ComboBoxesHelper();
            comboboxHelper.ComboBox_MouseLeave(sender, e);
        }

        private void secondaryRetComBox_MouseHover(object sender, EventArgs e)
        {
            var comboboxHelper = new IxsaVo.ComboBoxesHelper.ComboBoxesHelper();
            comboboxHelper.ComboBox_MouseHover(sender, e);
        }

        private void secondaryRetComBox_MouseLeave(object sender, EventArgs e)
        {
            var comboboxHelper = new IxsaVo.ComboBoxesHelper.ComboBoxesHelper();
            comboboxHelper.ComboBox_MouseLeave(sender, e);
        }

        private void safetyComBox_MouseHover(object sender, EventArgs e)
        {
            var comboboxHelper = new IxsaVo.ComboBoxesHelper.ComboBoxesHelper();
            comboboxHelper.ComboBox_MouseHover(sender, e);
        }

        private void safetyComBox_MouseLeave(object sender, EventArgs e)
        {
            var comboboxHelper = new IxsaVo.ComboBoxesHelper.ComboBoxesHelper();
            comboboxHelper.ComboBox_MouseLeave(sender, e);
        }

        /// <summary>
        /// MouseMove reuses the helper's hover routine, so hover handling runs on each move over
        /// the control and not only when the first hover event fires.
        /// </summary>
        private void primaryRetCombBox_MouseMove(object sender, MouseEventArgs e)
        {
            var comboboxHelper = new IxsaVo.ComboBoxesHelper.ComboBoxesHelper();
            comboboxHelper.ComboBox_MouseHover(sender, e);
        }

        private void itemTypecomboBox_MouseMove(object sender, MouseEventArgs e)
        {
            var comboboxHelper = new IxsaVo.ComboBoxesHelper.ComboBoxesHelper();
            comboboxHelper.ComboBox_MouseHover(sender, e);
        }

        private void secondaryRetComBox_MouseMove(object sender, MouseEventArgs e)
        {
            var comboboxHelper = new IxsaVo.ComboBoxesHelper.ComboBoxesHelper();
            comboboxHelper.ComboBox_MouseHover(sender, e);
        }

        private void safetyComBox_MouseMove(object sender, MouseEventArgs e)
        {
            var comboboxHelper = new IxsaVo.ComboBoxesHelper.ComboBoxesHelper();
            comboboxHelper.ComboBox_MouseHover(sender, e);
        }

        /// <summary>
        /// Each TextUpdate handler passes the typed text to the same helper routine, whatever combo
        /// box raised it.
        /// </summary>
        private void ItemTypecomboBox_TextUpdate(object sender, EventArgs e)
        {
            var comboboxHelper = new IxsaVo.ComboBoxesHelper.ComboBoxesHelper();
            comboboxHelper.comboBox_TextUpdate(sender, e);
        }

        private void PrimaryRetentioncomboBox_TextUpdate(object sender, EventArgs e)
        {
            var comboboxHelper = new IxsaVo.ComboBoxesHelper.ComboBoxesHelper();
            comboboxHelper.comboBox_TextUpdate(sender, e);
        }

        private void secondaryRetComBox_TextUpdate(object sender, EventArgs e)
        {
            var comboboxHelper = new IxsaVo.ComboBoxesHelper.ComboBoxesHelper();
            comboboxHelper.comboBox_TextUpdate(sender, e);
        }

        private void safetyComBox_TextUpdate(object sender, EventArgs e)
        {
            var comboboxHelper = new IxsaVo.ComboBoxesHelper.ComboBoxesHelper();
            comboboxHelper.comboBox_TextUpdate(sender, e);
        }

        private void zonesComBox_TextUpdate(object sender, EventArgs e)
        {
            var comboboxHelper = new IxsaVo.ComboBoxesHelper.ComboBoxesHelper();
            comboboxHelper.comboBox_TextUpdate(sender, e);
        }

        private void AreaComBox_TextUpdate(object sender, EventArgs e)
        {
            var comboboxHelper = new IxsaVo.ComboBoxesHelper.ComboBoxesHelper();
            comboboxHelper.comboBox_TextUpdate(sender, e);
        }

        private void LevelsComBox_TextUpdate(object sender, EventArgs e)
        {
            var comboboxHelper = new IxsaVo.ComboBoxesHelper.ComboBoxesHelper();
            comboboxHelper.comboBox_TextUpdate(sender, e);
        }
        /// <summary>
        /// Opens the item type list as soon as the combo box gets focus, the same way the MouseDown
        /// handlers do.
        /// </summary>
        private void ItemTypecomboBox_GotFocus(object sender, EventArgs e)
        {
            // Create instance of helper class
            var comboboxHelper = new IxsaVo.ComboBoxesHelper.ComboBoxesHelper();
            ComboBox _combo = sender as ComboBox;
            if (_combo != null)
            {
                if (!_combo.DroppedDown)
                {
                    _combo.DroppedDown = true;
                }
            }
        }

        /// <summary>
        /// Key handling for all seven combo boxes goes to one helper routine, so a change there
        /// affects every one of them.
        /// </summary>
        private void itemTypecomboBox_KeyDown(object sender, KeyEventArgs e)
        {
            var comboboxHelper = new IxsaVo.ComboBoxesHelper.ComboBoxesHelper();
            comboboxHelper.ComboBox_KeyDown(sender, e);
        }

        private void ZonecomboBox_KeyDown(object sender, KeyEventArgs e)
        {
            var comboboxHelper = new IxsaVo.ComboBoxesHelper.ComboBoxesHelper();
            comboboxHelper.ComboBox_KeyDown(sender, e);
        }

        private void AreacomboBox_KeyDown(object sender, KeyEventArgs e)
        {
            var comboboxHelper = new IxsaVo.ComboBoxesHelper.ComboBoxesHelper();
            comboboxHelper.ComboBox_KeyDown(sender, e);
        }

        private void LevelcomboBox_KeyDown(object sender, KeyEventArgs e)
        {
            var comboboxHelper = new IxsaVo.ComboBoxesHelper.ComboBoxesHelper();
            comboboxHelper.ComboBox_KeyDown(sender, e);
        }

        private void PrimarycomboBox_KeyDown(object sender, KeyEventArgs e)
        {
            var comboboxHelper = new IxsaVo.ComboBoxesHelper.ComboBoxesHelper();
            comboboxHelper.ComboBox_KeyDown(sender, e);
        }

        private void SecendorycomboBox_KeyDown(object sender, KeyEventArgs e)
        {
            var comboboxHelper = new IxsaVo.ComboBoxesHelper.ComboBoxesHelper();
            comboboxHelper.ComboBox_KeyDown(sender, e);
        }

        private void SafetycomboBox_KeyDown(object sender, KeyEventArgs e)
        {
            var comboboxHelper = new IxsaVo.ComboBoxesHelper.ComboBoxesHelper();
            comboboxHelper.ComboBox_KeyDown(sender, e);
        }

        /// <summary>
        /// Filters typed characters for numeric text boxes. Any character not accepted below is
        /// cancelled by setting e.Handled.
        /// </summary>
        private void TextBox_Double_KeyPress(object sender, KeyPressEventArgs e)
        {
            // The direct cast throws if this handler is attached to a control that is not a
            // TextBox.
            var txt = (TextBox)sender;

            // Allow: control keys (backspace, delete, arrows)
            if (Char.IsControl(e.KeyChar)) return;

            // Allow digits
            if (Char.IsDigit(e.KeyChar)) return;

            // Allow ONE decimal separator (locale-aware: works for both "." and ",")
            char decimalChar = Convert.ToChar(
                System.Globalization.CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator);
            // The separator comes from the current culture, so it is "." under en-US and "," under
            // de-DE. A second one is rejected, for example typing "." into "12.5".
            if (e.KeyChar == decimalChar && !txt.Text.Contains(decimalChar.ToString())) return;

            // Allow ONE leading '-'
            if (e.KeyChar == '-' && txt.SelectionStart == 0 && !txt.Text.Contains("-")) return;

            e.Handled = true;
        }

        /// <summary>
        /// KeyPress does not see pasted text, so this check on leaving the box catches invalid
        /// values however they got in. Blank text is allowed.
        /// </summary>
        private void TextBox_Double_Validating(object sender, CancelEventArgs e)
        {
            var txt = (TextBox)sender;
            if (string.IsNullOrWhiteSpace(txt.Text)) return;

            // double.TryParse uses the current culture here as well, so "70,5" passes under a
            // culture whose separator is a comma.
            if (!double.TryParse(txt.Text, out _))
            {
                errorProvider1.SetError(txt, "Please enter a valid number (e.g. 70.5)");
                // Cancelling keeps focus in the text box until the value parses or is cleared. The
                // error icon stays beside it until then.
                e.Cancel = true;
            }
            else
            {
                // Setting an empty message removes any error icon left by an earlier failed check.
                errorProvider1.SetError(txt, "");
            }
        }

        private void InitializeOrderLabels()
        {
            // Photos sit on even rows, so label i goes in column 1 at row 2*i, for example slot 3
            // at row 6.
            int[] picRow = { 0, 2, 4, 6, 8, 10, 12, 14 }; // TableLayout row index for each PictureBox

            // The loop runs for eight slots, so _picorderLabels must hold at least eight entries
            // and picRow must have one row per slot.
            for (int i = 0; i < 8; i++)
            {
                var lbl = new Label();
                lbl.Name = $"lblSortOrder{i + 1}";
                lbl.Text = (i + 1).ToString();
                lbl.Dock = DockStyle.Fill;
                lbl.TextAlign = ContentAlignment.MiddleLeft;
                lbl.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, FontStyle.Bold);
                lbl.ForeColor = Color.Gray;
                lbl.BackColor = Color.Transparent;
                lbl.Cursor = Cursors.Hand;
                // Labels start hidden. RefreshOrderLabels shows only as many as there are filled
                // photos.
                lbl.Visible = false;
                // The slot index is stored in Tag so the shared click handler can tell which label
                // was clicked.
                lbl.Tag = i;
                lbl.Click += LblSortOrder_Click;

                PicturetableLayoutPanel.Controls.Add(lbl, 1, picRow[i]);
                _picorderLabels[i] = lbl;
            }
        }

        private void LblSortOrder_Click(object sender, EventArgs e)
        {
            // Unboxes the slot index set in InitializeOrderLabels. The cast throws if the handler
            // is attached to any other control.
            int tappedIndex = (int)((Label)sender).Tag;

            
            SetSelectedSlot(tappedIndex);
        }

        /// <summary>
        /// Records the selected slot, enables or disables the move buttons from the photo count,
        /// and refreshes the labels and borders.
        /// </summary>
        private void SetSelectedSlot(int index)
        {
            _selectedPhotoIndex = index;

            // Counts entries in _ispM.Inspection_Item_Pictures that have a PicturePath, and
            // ignores entries without one.
            int filledCount = _ispM.Inspection_Item_Pictures.Count(p => p.PicturePath != null);
            btnUp1.Enabled = index > 0;
            // Down is enabled only above the last filled slot. With 3 photos, index 2 gives 2 < 2,
            // so Down is off while Up is on.
            btnDown1.Enabled = index < filledCount - 1;

            RefreshOrderLabels();
            RefreshSelectionHighlight();
        }

        private void RefreshOrderLabels()
        {
            int filledCount = _ispM.Inspection_Item_Pictures.Count(p => p.PicturePath != null);
            for (int i = 0; i < 8; i++)
            {
                // Visibility depends only on the count. With 3 filled pictures labels 1 to 3 show,
                // whichever list entries hold the paths.
                bool hasPhoto = i < filledCount;
                _picorderLabels[i].Visible = hasPhoto;

                if (!hasPhoto) continue;

                _picorderLabels[i].Text = (i + 1).ToString();

                // The selected slot's label is drawn white on blue, and all other visible labels
                // go back to gray on a transparent background.
                if (i == _selectedPhotoIndex)
                {
                    _picorderLabels[i].ForeColor = Color.White;
                    _picorderLabels[i].BackColor = Color.DodgerBlue;
                }
                else
                {
                    _picorderLabels[i].ForeColor = Color.Gray;
                    _picorderLabels[i].BackColor = Color.Transparent;
                }
            }
        }

        private void RefreshSelectionHighlight()
        {
            // Order matters: pics[i] must match slot i so that _selectedPhotoIndex marks the right
            // box.
            PictureBox[] pics = { ItempictureBox1, itempictureBox2, ItempictureBox3,
                        ItempictureBox4, ItempictureBox5, ItempictureBox6,
                        ItempictureBox7, ItempictureBox8 };

            for (int i = 0; i < pics.Length; i++)
            {
                // Tag is used as the selection marker that ItempictureBox_Paint reads, so any
                // other value stored in these Tags is overwritten.
                pics[i].Tag = (i == _selectedPhotoIndex) ? "selected" : "";
                // Invalidate queues a repaint, so the border is drawn or removed through the Paint
                // event and not here.
                pics[i].Invalidate(); // Repaint the border
            }
        }

        private void ItempictureBox_Paint(object sender, PaintEventArgs e)
        {
            var pb = (PictureBox)sender;
            // The null-conditional check lets boxes with no Tag paint normally, without a border.
            if (pb.Tag?.ToString() == "selected")
            {
                using (var pen = new Pen(Color.DodgerBlue, 3))
                {
                    // Starts at (1,1) and takes 3 off the size so the 3-pixel pen stays inside the
                    // box. For a 100x80 box the rectangle is 97x77.
                    e.Graphics.DrawRectangle(pen, 1, 1, pb.Width - 3, pb.Height - 3);
                }
            }
        }
    }

}
