/*
 * One dialog serves two lookup tables, and the mode string picks between them. IsSafety switches
 * the captions, the DAL object, the column names, the model and request types, and the UPDATE
 * statement. Load gets the edited row's name from the DAL's option set and its server id from
 * GetList. Save checks the name and then hands off to SaveSecondarySecuring or SaveSafetySecuring.
 * Each of these writes the row locally, decides whether to sync, and closes the form. Both mode
 * and id have to be set before the form is shown.
 */
using IxsaVo.Common;
using IxsaVo.Model;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SQLite;
using System.Linq;
using System.Windows.Forms;

namespace IxsaVo
{
    /// <summary>
    /// Adds a secondary securing, or a safety securing when mode is "SafetySecuring"; when id is
    /// set it renames that row instead. New rows go through DAL.SecondarySecuring or
    /// DAL.SafetySecuring with server id 0 and a generated SyncId. When a connection is found the
    /// row is pushed to the server at once: a new one with id 0, an edited one with its server id.
    /// </summary>
    public class frmSecondarySecuring : Form
    {
        private Button btnCancel;
        private Button btnSave;
        private TextBox txtName;
        private Label label1;
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Both DALs are created whatever the mode; only the one that IsSafety selects is used.
        /// </summary>
        DAL.SecondarySecuring _scs = new DAL.SecondarySecuring();
        DAL.SafetySecuring _ss = new DAL.SafetySecuring();
        /// <summary>"SecondarySecuring" or "SafetySecuring": which list the dialog adds to.</summary>
        public string mode;
        /// <summary>Local id (mSSId, or mSID in safety mode) of the row to edit; 0 adds a new one.</summary>
        public int id = 0;
        // Name and server id of the edited row as loaded, 0 while it is not yet synced.
        string _name = "";
        int _serverId = 0;

        public frmSecondarySecuring()
        {
            InitializeComponent();
        }

        bool IsSafety
        {
            // This is an exact, case-sensitive match. Any other value, null included, runs the
            // dialog in secondary securing mode.
            get { return mode == "SafetySecuring"; }
        }

        private void frmSecondarySecuring_Load(object sender, EventArgs e)
        {
            // The captions are switched here because InitializeComponent sets the secondary
            // securing text.
            if (IsSafety)
            {
                this.Text = "Add/Edit Safety Securing";
                label1.Text = "Safety Securing Name";
            }
            if (id > 0)
            {
                // The pick list holds every local row by its local id. GetList adds the server id,
                // but lists safety securings only once they are synced.
                List<DAL.OptionSet> lst = IsSafety ? _ss.GetSafetySecuringOptionSetToSqlite() : _scs.GetSecondarySecuringOptionSetToSqlite();
                // If no option has the id, _name stays empty, so the box starts blank and any
                // typed name goes through the duplicate check.
                DAL.OptionSet item = lst.FirstOrDefault(o => o.Id == id);
                if (item != null)
                    _name = item.Value;
                DataTable dt = IsSafety ? _ss.GetList("") : _scs.GetList("");
                foreach (DataRow row in dt.Rows)
                {
                    // The column names differ by table: mSID and SSId for safety, mSSId and Id for
                    // secondary. A row that GetList leaves out keeps _serverId at 0, and that
                    // later skips the immediate sync.
                    if (Convert.ToInt32(row[IsSafety ? "mSID" : "mSSId"]) == id)
                        _serverId = Convert.ToInt32(row[IsSafety ? "SSId" : "Id"]);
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
            string name = txtName.Text.Trim();
            // The word is reused in both messages, for example "This Safety Securing Already
            // Exists. Please Enter Another".
            string what = IsSafety ? "Safety Securing" : "Secondary Securing";
            if (string.IsNullOrEmpty(name))
            {
                MessageBox.Show("Please Enter " + what + " Name");
                txtName.Focus();
            }
            else if (!string.Equals(name, _name, StringComparison.OrdinalIgnoreCase) && (IsSafety ? _ss.IsExists(name) : _scs.IsExists(name)))
            {
                // This is reached only when the typed name differs from the loaded one, ignoring
                // case. Keeping the old name with other letter case saves without the IsExists
                // lookup.
                MessageBox.Show("This " + what + " Already Exists. Please Enter Another");
                txtName.Focus();
            }
            else
            {
                btnSave.Enabled = false;
                try
                {
                    // Each save method closes the form itself after it shows its message. An
                    // exception it throws leaves the form open and is shown in the catch below.
                    if (IsSafety)
                        SaveSafetySecuring(name);
                    else
                        SaveSecondarySecuring(name);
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
        /// Writes a secondary securing locally, then either syncs it or reports it as saved
        /// offline, and closes the form in both cases.
        /// </summary>
        private void SaveSecondarySecuring(string name)
        {
            SecondarySecuringModel mdl = new SecondarySecuringModel();
            mdl.Name = name;
            int r;
            if (id == 0)
            {
                // The DAL stores the row with Id 0 and fills SyncId, user and dates.
                r = _scs.InsertUpdateSecondarySecuringSqlite(mdl);
            }
            else
            {
                // Renames the row by mSSId through RenameSqlite, which binds this.id to @id.
                r = RenameSqlite("UPDATE SecondarySecuring SET Name = @Name, ModifiedOn = @ModifiedOn, ModifiedBy = @ModifiedBy WHERE mSSId = @id", name);
                // The edit is pushed under its server id, which also serves as SyncId, with the
                // current user and time as both creator and modifier.
                mdl.Id = _serverId;
                mdl.SyncId = _serverId.ToString();
                mdl.CreatedBy = GetLoginParameter.UserId;
                mdl.ModifiedBy = GetLoginParameter.UserId;
                mdl.CreatedOn = DateTime.Now;
                mdl.ModifiedOn = DateTime.Now;
            }
            // Sync when saved and there is an active internet connection. An edited row that
            // never reached the server is left to the main sync, which sends its stored SyncId.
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
                // Convert.ToInt32 throws if SyncId is not a whole number. The exception reaches
                // btnSave_Click's catch after the local write has already happened.
                dto.SyncId = Convert.ToInt32(mdl.SyncId);
                lstDTO.Add(dto);
                // If Sync throws, the row stays saved locally and the caller shows the error.
                _scs.Sync(lstDTO);
                MessageBox.Show("Saved Successfully ...");
                this.Close();
            }
            else
            {
                MessageBox.Show("Saved offline successfully ...");
                this.Close();
            }
        }

        /// <summary>
        /// Follows the same steps as SaveSecondarySecuring. It uses the safety model's SSId and
        /// SSName fields and its own request type.
        /// </summary>
        private void SaveSafetySecuring(string name)
        {
            SafetySecuringModel mdl = new SafetySecuringModel();
            mdl.SSName = name;
            int r;
            if (id == 0)
            {
                // The DAL stores the row with SSId 0 and fills SyncId, user and dates.
                r = _ss.InsertUpdate(mdl);
            }
            else
            {
                // Keys on mSID, the local id column of the safety table, and writes the SSName
                // column.
                r = RenameSqlite("UPDATE SafetySecuring SET SSName = @Name, ModifiedOn = @ModifiedOn, ModifiedBy = @ModifiedBy WHERE mSID = @id", name);
                mdl.SSId = _serverId;
                mdl.SyncId = _serverId.ToString();
                mdl.CreatedBy = GetLoginParameter.UserId;
                mdl.ModifiedBy = GetLoginParameter.UserId;
                mdl.CreatedOn = DateTime.Now;
                mdl.ModifiedOn = DateTime.Now;
            }
            // For example, id 7 with _serverId 0 gets the offline message. A new row (id 0), or
            // one with _serverId 12, is synced when r > 0 and the check finds a connection.
            if (r > 0 && (id == 0 || _serverId > 0) && InternetConnection.CheckForInternetConnection())
            {
                var lstDTO = new List<RequestModel.SafetySecuringRequestModel>();
                var dto = new RequestModel.SafetySecuringRequestModel();
                dto.SSId = mdl.SSId;
                dto.SSName = mdl.SSName;
                dto.CreatedOn = mdl.CreatedOn;
                dto.ModifiedOn = mdl.ModifiedOn;
                dto.CreatedBy = mdl.CreatedBy;
                dto.ModifiedBy = mdl.ModifiedBy;
                dto.SyncId = Convert.ToInt32(mdl.SyncId);
                lstDTO.Add(dto);
                // If Sync throws, the local rename or insert stays, and the form stays open
                // showing the error.
                _ss.Sync(lstDTO);
                MessageBox.Show("Saved Successfully ...");
                this.Close();
            }
            else
            {
                MessageBox.Show("Saved offline successfully ...");
                this.Close();
            }
        }

        /// <summary>
        /// Renames the row with the local id in this.id. The securing DALs pick insert or update
        /// by name, so they cannot rename a row; this is the one statement they lack.
        /// </summary>
        private int RenameSqlite(string sql, string name)
        {
            // @id is bound to the form's id field, so any statement passed in has to name its key
            // placeholder @id.
            SQLiteParameter[] parameters = new SQLiteParameter[] {
                new SQLiteParameter("@Name", name),
                new SQLiteParameter("@ModifiedOn", DateTime.Now),
                new SQLiteParameter("@ModifiedBy", GetLoginParameter.UserId),
                new SQLiteParameter("@id", id)
            };
            // Returns the row count from ExecNonQuery. It is 0 when no row has that id, and then
            // the caller shows the offline message.
            return DALSQLite.ExecNonQuery(sql, parameters);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Sets the secondary securing captions; Load replaces them in safety mode.
        /// </summary>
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
            label1.Size = new System.Drawing.Size(147, 17);
            label1.TabIndex = 0;
            label1.Text = "Secondary Securing Name";
            // 
            // frmSecondarySecuring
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
            this.Name = "frmSecondarySecuring";
            this.StartPosition = FormStartPosition.CenterScreen;
            this.Text = "Add/Edit Secondary Securing";
            this.Load += new EventHandler(frmSecondarySecuring_Load);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
