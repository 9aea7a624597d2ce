/*
 * Edits the name of one primary securing row in the local SQLite store and, where possible, pushes
 * the change to the server. Load looks up the row by local id in the DAL's list, and keeps its
 * name and server Id in _name and _serverId. Save validates the name, then either inserts through
 * the DAL or renames the row with a direct UPDATE. It then builds a one-item request list for
 * Sync. The id field has to be set before the form is shown, because Load reads it only once.
 * _name and _serverId then decide the duplicate check and whether a sync is tried.
 */
using IxsaVo.Common;
using IxsaVo.Model;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SQLite;
using System.Windows.Forms;

namespace IxsaVo
{
    /// <summary>
    /// Adds a primary securing (retention) or, when id is set, renames one. A new row goes through
    /// DAL.PrimarySecuring with Id 0 and a generated SyncId. When a connection is found the row is
    /// pushed to the server at once: a new one with Id 0, an edited one with its server Id.
    /// </summary>
    public class frmPrimarySecurings : Form
    {
        private Button btnCancel;
        private Button btnSave;
        private TextBox txtName;
        private Label label1;
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// One DAL instance handles the list lookup, the duplicate check, the insert and the sync.
        /// </summary>
        DAL.PrimarySecuring _ps = new DAL.PrimarySecuring();
        /// <summary>Local id (mPSId) of the row to edit; 0 adds a new one.</summary>
        public int id = 0;
        // Name and server Id of the edited row as loaded, 0 while it is not yet synced.
        string _name = "";
        int _serverId = 0;

        public frmPrimarySecurings()
        {
            InitializeComponent();
        }

        private void frmPrimarySecurings_Load(object sender, EventArgs e)
        {
            if (id > 0)
            {
                // The loop does not stop at the first match. If no row has the id, _name stays
                // empty and the text box starts blank.
                foreach (DataRow row in _ps.GetList("").Rows)
                {
                    if (Convert.ToInt32(row["mPSId"]) == id)
                    {
                        _name = row["Name"].ToString();
                        _serverId = Convert.ToInt32(row["Id"]);
                    }
                }
                txtName.Text = _name;
            }
        }

        private void btnCancel_Click(object sender, EventArgs e)
        {
            this.Close();
        }

        private void btnSave_Click(object sender, EventArgs e)
        {
            // The name is trimmed, so a name of only spaces counts as empty and no outer spaces
            // are ever stored.
            string name = txtName.Text.Trim();
            if (string.IsNullOrEmpty(name))
            {
                MessageBox.Show("Please Enter Primary Securing Name");
                txtName.Focus();
            }
            else if (!string.Equals(name, _name, StringComparison.OrdinalIgnoreCase) && _ps.IsExists(name))
            {
                // This is reached only when the name differs from the loaded one, ignoring case.
                // Renaming Rope to rope skips IsExists and saves, while a new name such as Chain
                // is checked against the table.
                MessageBox.Show("This Primary Securing Already Exists. Please Enter Another");
                txtName.Focus();
            }
            else
            {
                // The button is disabled for the whole save; the finally block turns it back on
                // whether the save succeeds or throws.
                btnSave.Enabled = false;
                PrimarySecuringModel mdl = new PrimarySecuringModel();
                mdl.Name = name;
                try
                {
                    int r;
                    // r is the count of rows written. For a rename it is 0 when no row has that
                    // mPSId, and a 0 leads to the offline message.
                    if (id == 0)
                    {
                        // The DAL stores the row with Id 0 and fills SyncId, user and dates.
                        r = _ps.InsertUpdatePrimarySecuringSqlite(mdl);
                    }
                    else
                    {
                        r = UpdatePrimarySecuringSqlite(id, name);
                        // The edit is sent under its server Id, with the same number used as
                        // SyncId. CreatedBy and CreatedOn get the current user and time, not the
                        // values stored with the row.
                        mdl.Id = _serverId;
                        mdl.SyncId = _serverId.ToString();
                        mdl.CreatedBy = GetLoginParameter.UserId;
                        mdl.ModifiedBy = GetLoginParameter.UserId;
                        mdl.CreatedOn = DateTime.Now;
                        mdl.ModifiedOn = DateTime.Now;
                    }
                    // Sync when saved and there is an active internet connection. An edited row
                    // that never reached the server is left to the main sync, which sends it with
                    // its stored SyncId.
                    if (r > 0 && (id == 0 || _serverId > 0) && InternetConnection.CheckForInternetConnection())
                    {
                        var lstDTO = new List<RequestModel.PrimarySecuringRequestModel>();
                        var dto = new RequestModel.PrimarySecuringRequestModel();
                        dto.Id = mdl.Id;
                        dto.Name = mdl.Name;
                        dto.CreatedOn = mdl.CreatedOn;
                        dto.ModifiedOn = mdl.ModifiedOn;
                        dto.CreatedBy = mdl.CreatedBy;
                        dto.ModifiedBy = mdl.ModifiedBy;
                        // Convert.ToInt32 throws if SyncId is not a whole number. That exception
                        // reaches the catch below after the local row has already been written.
                        dto.SyncId = Convert.ToInt32(mdl.SyncId);
                        lstDTO.Add(dto);
                        // If Sync throws, the local save stands, and the form stays open showing
                        // the error.
                        _ps.Sync(lstDTO);
                        MessageBox.Show("Saved Successfully ...");
                        this.Close();
                    }
                    else
                    {
                        MessageBox.Show("Saved offline successfully ...");
                        this.Close();
                    }
                }
                catch (Exception ex)
                {
                    MessageBox.Show("Failed to Add.\n" + ex.Message);
                    btnSave.Enabled = true;
                    return;
                }
                finally
                {
                    btnSave.Enabled = true;
                }
            }
        }

        /// <summary>
        /// Renames the row with the given local id. DAL.PrimarySecuring picks insert or update by
        /// name, so it cannot rename a row; this is the one statement it lacks.
        /// </summary>
        private int UpdatePrimarySecuringSqlite(int mPSId, string name)
        {
            // The parameters bind by name to the placeholders in the statement. ModifiedBy is
            // taken from the logged-in user.
            SQLiteParameter[] parameters = new SQLiteParameter[] {
                new SQLiteParameter("@Name", name),
                new SQLiteParameter("@ModifiedOn", DateTime.Now),
                new SQLiteParameter("@ModifiedBy", GetLoginParameter.UserId),
                new SQLiteParameter("@mPSId", mPSId)
            };
            // Returns the number of affected rows, which is 0 when no row has that mPSId.
            return DALSQLite.ExecNonQuery("UPDATE PrimarySecuring SET Name = @Name, ModifiedOn = @ModifiedOn, ModifiedBy = @ModifiedBy WHERE mPSId = @mPSId", parameters);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            btnCancel = new Button();
            btnSave = new Button();
            txtName = new TextBox();
            label1 = new Label();
            this.SuspendLayout();
            // 
            // btnCancel
            // 
            btnCancel.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            btnCancel.BackColor = System.Drawing.Color.FromArgb(128, 64, 0);
            btnCancel.FlatAppearance.BorderSize = 0;
            btnCancel.FlatAppearance.MouseDownBackColor = System.Drawing.Color.FromArgb(128, 64, 0);
            btnCancel.FlatAppearance.MouseOverBackColor = System.Drawing.Color.FromArgb(192, 64, 0);
            btnCancel.FlatStyle = FlatStyle.Flat;
            btnCancel.Font = new System.Drawing.Font("Segoe UI", 10F);
            btnCancel.ForeColor = System.Drawing.Color.White;
            btnCancel.Location = new System.Drawing.Point(263, 130);
            btnCancel.Name = "btnCancel";
            btnCancel.Size = new System.Drawing.Size(118, 40);
            btnCancel.TabIndex = 3;
            btnCancel.Text = "Cancel";
            btnCancel.UseVisualStyleBackColor = false;
            btnCancel.Click += new EventHandler(btnCancel_Click);
            // 
            // btnSave
            // 
            btnSave.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            btnSave.BackColor = System.Drawing.Color.FromArgb(29, 91, 137);
            btnSave.FlatAppearance.BorderSize = 0;
            btnSave.FlatAppearance.MouseDownBackColor = System.Drawing.Color.FromArgb(29, 91, 137);
            btnSave.FlatAppearance.MouseOverBackColor = System.Drawing.Color.FromArgb(87, 133, 193);
            btnSave.FlatStyle = FlatStyle.Flat;
            btnSave.Font = new System.Drawing.Font("Segoe UI", 10F);
            btnSave.ForeColor = System.Drawing.Color.White;
            btnSave.Location = new System.Drawing.Point(139, 130);
            btnSave.Name = "btnSave";
            btnSave.Size = new System.Drawing.Size(118, 40);
            btnSave.TabIndex = 2;
            btnSave.Text = "Save";
            btnSave.UseVisualStyleBackColor = false;
            btnSave.Click += new EventHandler(btnSave_Click);
            // 
            // txtName
            // 
            txtName.Font = new System.Drawing.Font("Calibri", 14F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            txtName.Location = new System.Drawing.Point(36, 68);
            txtName.Name = "txtName";
            txtName.Size = new System.Drawing.Size(457, 30);
            txtName.TabIndex = 1;
            // 
            // label1
            // 
            label1.AutoSize = true;
            label1.Font = new System.Drawing.Font("Calibri", 10F, System.Drawing.FontStyle.Italic, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            label1.Location = new System.Drawing.Point(32, 45);
            label1.Name = "label1";
            label1.Size = new System.Drawing.Size(131, 17);
            label1.TabIndex = 0;
            label1.Text = "Primary Securing Name";
            // 
            // frmPrimarySecurings
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(8F, 19F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(530, 190);
            this.Controls.Add(txtName);
            this.Controls.Add(label1);
            this.Controls.Add(btnCancel);
            this.Controls.Add(btnSave);
            this.Font = new System.Drawing.Font("Calibri", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.FormBorderStyle = FormBorderStyle.FixedToolWindow;
            this.Margin = new Padding(4);
            this.Name = "frmPrimarySecurings";
            this.StartPosition = FormStartPosition.CenterScreen;
            this.Text = "Add/Edit Primary Securing";
            this.Load += new EventHandler(frmPrimarySecurings_Load);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
