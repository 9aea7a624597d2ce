/*
 * Edits an item type's name and its list of inspection prompts, kept in the DataTable _prompts
 * that the grid shows through _bs. Load reads the three securing pick lists and puts their names
 * into both the table defaults and the combo columns. In edit mode it also fills the table from
 * the database and accepts it, so each loaded row starts Unchanged. Save validates the name and
 * the rows, writes the item type only when its name changed, then walks the rows by RowState:
 * Added rows go to the DAL insert, Modified rows to a direct UPDATE. Grid names map to and from
 * local ids through NameOf and IdOf, and after the writes, when online, this item type's unsynced
 * rows are sent.
 */
using IxsaVo.Common;
using IxsaVo.DAL;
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
    /// Adds an item type with its checklist, or (isEdit) renames an item type and edits its
    /// checklist. Each grid row is one inspection prompt: its text, a reference and, optionally,
    /// the primary, secondary and safety securing it also applies to. The item type goes through
    /// DAL.ItemType and new prompts through DAL.InspectionPrompt; everything is saved offline and
    /// sent at once when online, else with the next sync.
    /// </summary>
    public class InspectionPromptsAddForm : Form
    {
        private Label label1;
        private TextBox txtName;
        private Label label2;
        private DataGridView dgvPrompts;
        private DataGridViewTextBoxColumn colPrompt;
        private DataGridViewTextBoxColumn colReference;
        private DataGridViewComboBoxColumn colPrimary;
        private DataGridViewComboBoxColumn colSecondary;
        private DataGridViewComboBoxColumn colSafety;
        private Button btnAddPrompt;
        private Button btnSave;
        private Button btnCancel;
        private System.ComponentModel.IContainer components = null;

        ItemType _it = new ItemType();
        InspectionPrompt _prompt = new InspectionPrompt();
        ItemTypeModel _itemType;
        bool _isEdit;
        /// <summary>
        /// Bound table whose row states decide what Save writes: Added rows are inserted, Modified
        /// rows updated, Unchanged rows left alone.
        /// </summary>
        DataTable _prompts;
        /// <summary>
        /// Sits between the table and the grid; Save and the add button call its EndEdit to push a
        /// pending row edit into the table.
        /// </summary>
        BindingSource _bs = new BindingSource();
        // Securing pick lists keyed by local id; the entry with Id 0 stands for "none".
        List<OptionSet> _primary;
        List<OptionSet> _secondary;
        List<OptionSet> _safety;

        /// <summary>
        /// itemType is the item type to edit (isEdit true), with its mItemTypeID and Name. In add
        /// mode it is not read or changed: a new model is saved instead.
        /// </summary>
        public InspectionPromptsAddForm(ItemTypeModel itemType, bool isEdit)
        {
            InitializeComponent();
            _itemType = itemType;
            _isEdit = isEdit;
        }

        private void InspectionPromptsAddForm_Load(object sender, EventArgs e)
        {
            dgvPrompts.ColumnHeadersDefaultCellStyle.BackColor = System.Drawing.Color.FromArgb(29, 91, 137);
            dgvPrompts.ColumnHeadersDefaultCellStyle.ForeColor = System.Drawing.Color.White;
            // Without this the grid draws headers with the system visual style and the colors
            // above are not used.
            dgvPrompts.EnableHeadersVisualStyles = false;

            // Each list must have at least one entry, because the defaults below and NameOf read
            // index 0.
            _primary = new PrimarySecuring().GetPrimarySecuringOptionSetToSqlite();
            _secondary = new SecondarySecuring().GetSecondarySecuringOptionSetToSqlite();
            _safety = new SafetySecuring().GetSafetySecuringOptionSetToSqlite();
            _prompts = new DataTable();
            // Holds the local prompt id for loaded rows; it has no default, so added rows hold
            // DBNull, which Save never reads since those rows stay Added.
            _prompts.Columns.Add("minspectionpromptID", typeof(int));
            _prompts.Columns.Add("Prompt", typeof(string));
            _prompts.Columns.Add("Reference", typeof(string));
            // A row made by NewRow starts with the name at index 0 of each pick list.
            _prompts.Columns.Add("PrimarySecuring", typeof(string)).DefaultValue = _primary[0].Value;
            _prompts.Columns.Add("SecondarySecuring", typeof(string)).DefaultValue = _secondary[0].Value;
            _prompts.Columns.Add("SafetySecuring", typeof(string)).DefaultValue = _safety[0].Value;
            // The combo cells hold the names: Mono's grid shows a combo cell's value as it is, so
            // an id there would show as a number. Save turns the names back into ids.
            foreach (OptionSet o in _primary)
                colPrimary.Items.Add(o.Value);
            foreach (OptionSet o in _secondary)
                colSecondary.Items.Add(o.Value);
            foreach (OptionSet o in _safety)
                colSafety.Items.Add(o.Value);
            if (_isEdit)
            {
                txtName.Text = _itemType.Name;
                LoadPrompts(_itemType.mItemTypeID);
            }
            _bs.DataSource = _prompts;
            // With AutoGenerateColumns off, only the five designer columns show, matched by
            // DataPropertyName, so the id column stays hidden.
            dgvPrompts.AutoGenerateColumns = false;
            dgvPrompts.DataSource = _bs;
        }

        /// <summary>Name shown for a local securing id; an unknown id shows as "none".</summary>
        static string NameOf(List<OptionSet> lst, int id)
        {
            // Example: an id of 7 with no entry of that Id falls back to lst[0]. A DBNull key,
            // which ToInt turns into 0, does the same when no entry has Id 0.
            OptionSet o = lst.FirstOrDefault(x => x.Id == id);
            return (o ?? lst[0]).Value;
        }

        /// <summary>Local securing id of a name picked in the grid; 0 for "none".</summary>
        static int IdOf(List<OptionSet> lst, object name)
        {
            // Matched by exact, case-sensitive text; a DBNull cell gives an empty string and so,
            // unless an entry has that name, the id 0.
            OptionSet o = lst.FirstOrDefault(x => x.Value == name.ToString());
            return o == null ? 0 : o.Id;
        }

        /// <summary>
        /// Fills the grid with the prompts stored for the item type. DAL.InspectionPrompt has no
        /// read that returns Reference and the securing keys, hence the query here.
        /// </summary>
        void LoadPrompts(int mItemTypeID)
        {
            SQLiteParameter[] parameters = new SQLiteParameter[] {
                new SQLiteParameter("@mItemTypeID", mItemTypeID)
            };
            // upper(Prompt) orders the grid alphabetically without regard to case.
            DataTable dt = DALSQLite.GetDataTable(@"SELECT minspectionpromptID, Prompt, Reference, mPSId, mSCSId, mSSId
                                                      FROM Item_Inspection_Prompt WHERE mItemTypeID = @mItemTypeID ORDER BY upper(Prompt)", parameters);
            foreach (DataRow row in dt.Rows)
            {
                // A DBNull Prompt or Reference becomes an empty string, which PromptsValid rejects
                // for these rows if it is still empty at save.
                _prompts.Rows.Add(Convert.ToInt32(row["minspectionpromptID"]), row["Prompt"].ToString(), row["Reference"].ToString(),
                    NameOf(_primary, ToInt(row["mPSId"])), NameOf(_secondary, ToInt(row["mSCSId"])), NameOf(_safety, ToInt(row["mSSId"])));
            }
            // Loaded rows count as unchanged, so Save writes only what was added or edited.
            _prompts.AcceptChanges();
        }

        static int ToInt(object value)
        {
            return value == DBNull.Value ? 0 : Convert.ToInt32(value);
        }

        /// <summary>
        /// Suppresses the grid's default error dialog, e.g. for a value missing from a combo's list.
        /// </summary>
        private void dgvPrompts_DataError(object sender, DataGridViewDataErrorEventArgs e)
        {
            e.ThrowException = false;
        }

        /// <summary>
        /// Appends an empty prompt row and puts the cursor in its Prompt cell. Rows are added here
        /// rather than through the grid's own new row, which Mono's grid handles poorly when bound.
        /// </summary>
        private void btnAddPrompt_Click(object sender, EventArgs e)
        {
            // Commits a cell still being edited into its own row before the new row is appended,
            // so the typed text is not lost.
            dgvPrompts.EndEdit();
            _bs.EndEdit();
            _prompts.Rows.Add(_prompts.NewRow());
            // The new row is the last grid row because the table is not sorted, and cell 0 is the
            // Prompt column.
            dgvPrompts.CurrentCell = dgvPrompts.Rows[dgvPrompts.Rows.Count - 1].Cells[0];
            dgvPrompts.Focus();
            dgvPrompts.BeginEdit(true);
        }

        private void btnCancel_Click(object sender, EventArgs e)
        {
            this.Close();
        }

        private void btnSave_Click(object sender, EventArgs e)
        {
            // Commits the cell being typed and its row into the table.
            dgvPrompts.EndEdit();
            _bs.EndEdit();

            string name = txtName.Text.Trim();
            // In add mode the old name is empty, so any valid name goes to the existence check and
            // to the write below.
            string oldName = _isEdit ? _itemType.Name : "";
            if (string.IsNullOrEmpty(name))
            {
                MessageBox.Show("Please Enter Item Type Name");
                txtName.Focus();
            }
            else if (!string.Equals(name, oldName, StringComparison.OrdinalIgnoreCase) && _it.IsExists(name))
            {
                // The existence check is skipped when the new name equals the old one but for
                // case, so renaming Hook to HOOK passes here and is still written below, where the
                // test is case-sensitive.
                MessageBox.Show("This Item Type Already Exists. Please Enter Another");
                txtName.Focus();
            }
            else if (!PromptsValid())
            {
                dgvPrompts.Focus();
            }
            else
            {
                btnSave.Enabled = false;
                try
                {
                    // 0 makes the DAL insert a new item type in add mode.
                    int mItemTypeID = _isEdit ? _itemType.mItemTypeID : 0;
                    if (name != oldName)
                    {
                        ItemTypeModel mdl = new ItemTypeModel();
                        mdl.mItemTypeID = mItemTypeID;
                        mdl.Name = name;
                        // An insert returns the new local id; an update of mItemTypeID returns 1.
                        int r = _it.InsertUpdateItemTypeSqlite(mdl);
                        // The return leaves the form open, and the finally block enables Save
                        // again.
                        if (r <= 0)
                        {
                            MessageBox.Show("Failed to Add.");
                            return;
                        }
                        // Read from the model rather than from r; for an update it is the id
                        // passed in.
                        mItemTypeID = mdl.mItemTypeID;
                    }
                    foreach (DataRow row in _prompts.Rows)
                    {
                        // Added rows with a blank prompt are dropped without a message, matching
                        // PromptsValid, which lets them through. A loaded row that was edited is
                        // Modified, while a row added here stays Added however often it is edited.
                        if (row.RowState == DataRowState.Added && !string.IsNullOrWhiteSpace(row["Prompt"].ToString()))
                        {
                            Item_Inspection_PromptModel pm = new Item_Inspection_PromptModel();
                            pm.Prompt = row["Prompt"].ToString().Trim();
                            pm.Reference = row["Reference"].ToString().Trim();
                            pm.mItemTypeID = mItemTypeID;
                            // The grid names go back to local ids; a name not in the list becomes
                            // 0.
                            pm.mPSId = IdOf(_primary, row["PrimarySecuring"]);
                            pm.mSCSId = IdOf(_secondary, row["SecondarySecuring"]);
                            pm.mSSId = IdOf(_safety, row["SafetySecuring"]);
                            _prompt.InsertUpdateItemInspectionPromptSqlite(pm);
                        }
                        else if (row.RowState == DataRowState.Modified)
                        {
                            UpdatePromptSqlite(row);
                        }
                    }
                    // Marks every row Unchanged, so a second Save, such as after the sync below
                    // throws, does not insert the new prompts again.
                    _prompts.AcceptChanges();
                    // Sent at once when online, as AddItemType does, so the item type has its
                    // server id before a standard or an item refers to it.
                    if (InternetConnection.CheckForInternetConnection())
                    {
                        // Both lists are filtered to this local item type id, so other unsynced
                        // rows wait for the next sync; the item type is sent before its prompts.
                        _it.Sync(ItemType.GetUnSyncItemTypes().Where(t => t.mItemTypeID == mItemTypeID).ToList());
                        _prompt.Sync(InspectionPrompt.GetUnSyncInspectionPrompts().Where(p => p.mItemTypeID == mItemTypeID).ToList());
                    }
                    MessageBox.Show("Saved Successfully ...");
                    this.Close();
                }
                catch (Exception ex)
                {
                    // Writes made before the exception stay in the database, and the form remains
                    // open.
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
        /// A stored prompt may not be emptied, and no two rows may hold the same text (trimmed,
        /// any case): the DAL takes a repeated text for an existing prompt.
        /// </summary>
        bool PromptsValid()
        {
            // Example: rows "Bolt" and " bolt " trim to texts that are equal in any case, so the
            // second Add returns false and the message shows.
            HashSet<string> texts = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
            foreach (DataRow row in _prompts.Rows)
            {
                string text = row["Prompt"].ToString().Trim();
                if (text == "")
                {
                    // An empty new row is allowed through and later skipped by Save; it is not
                    // added to the set, so several empty new rows pass.
                    if (row.RowState == DataRowState.Added)
                        continue;
                    MessageBox.Show("Please Enter Prompt");
                    return false;
                }
                if (!texts.Add(text))
                {
                    MessageBox.Show("This Prompt Already Exists. Please Enter Another");
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Writes an edited prompt by its local id and queues it for the next sync (IsUpdated = 1).
        /// DAL.InspectionPrompt matches an edit by its text and server id, so it cannot change the
        /// text of a stored prompt nor tell unsynced prompts apart. The server securing keys are
        /// looked up from the local ones as GetUnSyncInspectionPrompts does.
        /// </summary>
        void UpdatePromptSqlite(DataRow row)
        {
            // Names are turned back into local ids, and the three CommonDAL calls look up the
            // matching server keys for the same row.
            int mPSId = IdOf(_primary, row["PrimarySecuring"]);
            int mSCSId = IdOf(_secondary, row["SecondarySecuring"]);
            int mSSId = IdOf(_safety, row["SafetySecuring"]);
            SQLiteParameter[] parameters = new SQLiteParameter[] {
                new SQLiteParameter("@Prompt", row["Prompt"].ToString().Trim()),
                new SQLiteParameter("@Reference", row["Reference"].ToString().Trim()),
                new SQLiteParameter("@PSId", CommonDAL.GetPSIdByPK(mPSId)),
                new SQLiteParameter("@mPSId", mPSId),
                new SQLiteParameter("@SCSId", CommonDAL.GetSSIdByPK(mSCSId)),
                new SQLiteParameter("@mSCSId", mSCSId),
                new SQLiteParameter("@SSId", CommonDAL.GetSIdByPK(mSSId)),
                new SQLiteParameter("@mSSId", mSSId),
                new SQLiteParameter("@ModifiedOn", DateTime.Now),
                new SQLiteParameter("@ModifiedBy", GetLoginParameter.UserId),
                new SQLiteParameter("@minspectionpromptID", row["minspectionpromptID"])
            };
            // Matching on the local id lets this update change the prompt text itself.
            DALSQLite.ExecNonQuery(@"UPDATE Item_Inspection_Prompt
                                        SET Prompt = @Prompt, Reference = @Reference,
                                            PSId = @PSId, mPSId = @mPSId, SCSId = @SCSId, mSCSId = @mSCSId, SSId = @SSId, mSSId = @mSSId,
                                            ModifiedOn = @ModifiedOn, ModifiedBy = @ModifiedBy, IsUpdated = 1
                                      WHERE minspectionpromptID = @minspectionpromptID", parameters);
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
        /// Lays out the controls and wires the handlers. With AllowUserToAddRows off, rows come
        /// only from the add button, and with AllowUserToDeleteRows off no row can be deleted, so
        /// Save never sees Deleted rows.
        /// </summary>
        private void InitializeComponent()
        {
            DataGridViewCellStyle headerStyle = new DataGridViewCellStyle();
            label1 = new Label();
            txtName = new TextBox();
            label2 = new Label();
            dgvPrompts = new DataGridView();
            colPrompt = new DataGridViewTextBoxColumn();
            colReference = new DataGridViewTextBoxColumn();
            colPrimary = new DataGridViewComboBoxColumn();
            colSecondary = new DataGridViewComboBoxColumn();
            colSafety = new DataGridViewComboBoxColumn();
            btnAddPrompt = new Button();
            btnSave = new Button();
            btnCancel = new Button();
            ((System.ComponentModel.ISupportInitialize)dgvPrompts).BeginInit();
            this.SuspendLayout();
            // 
            // label1
            // 
            label1.AutoSize = true;
            label1.Font = new System.Drawing.Font("Calibri", 10F, System.Drawing.FontStyle.Italic, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            label1.Location = new System.Drawing.Point(32, 25);
            label1.Name = "label1";
            label1.Size = new System.Drawing.Size(97, 17);
            label1.TabIndex = 0;
            label1.Text = "Item Type Name";
            // 
            // txtName
            // 
            txtName.Font = new System.Drawing.Font("Calibri", 14F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            txtName.Location = new System.Drawing.Point(36, 48);
            txtName.Name = "txtName";
            txtName.Size = new System.Drawing.Size(457, 30);
            txtName.TabIndex = 1;
            // 
            // label2
            // 
            label2.AutoSize = true;
            label2.Font = new System.Drawing.Font("Calibri", 10F, System.Drawing.FontStyle.Italic, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            label2.Location = new System.Drawing.Point(32, 95);
            label2.Name = "label2";
            label2.Size = new System.Drawing.Size(214, 17);
            label2.TabIndex = 2;
            label2.Text = "Inspection Prompts (Checklist)";
            // 
            // dgvPrompts
            // 
            dgvPrompts.AllowUserToAddRows = false;
            dgvPrompts.AllowUserToDeleteRows = false;
            dgvPrompts.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            dgvPrompts.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.Fill;
            dgvPrompts.BackgroundColor = System.Drawing.Color.White;
            dgvPrompts.BorderStyle = BorderStyle.Fixed3D;
            headerStyle.Alignment = DataGridViewContentAlignment.MiddleLeft;
            headerStyle.BackColor = System.Drawing.Color.FromArgb(29, 91, 137);
            headerStyle.Font = new System.Drawing.Font("Calibri", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            headerStyle.ForeColor = System.Drawing.Color.White;
            headerStyle.SelectionBackColor = System.Drawing.Color.FromArgb(29, 91, 137);
            headerStyle.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
            headerStyle.WrapMode = DataGridViewTriState.True;
            dgvPrompts.ColumnHeadersDefaultCellStyle = headerStyle;
            dgvPrompts.ColumnHeadersHeight = 40;
            dgvPrompts.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.DisableResizing;
            dgvPrompts.Columns.AddRange(new DataGridViewColumn[] {
            colPrompt,
            colReference,
            colPrimary,
            colSecondary,
            colSafety});
            dgvPrompts.Location = new System.Drawing.Point(36, 118);
            dgvPrompts.Name = "dgvPrompts";
            dgvPrompts.RowHeadersWidth = 30;
            dgvPrompts.Size = new System.Drawing.Size(828, 320);
            dgvPrompts.TabIndex = 4;
            dgvPrompts.DataError += new DataGridViewDataErrorEventHandler(dgvPrompts_DataError);
            // 
            // colPrompt
            // 
            colPrompt.DataPropertyName = "Prompt";
            colPrompt.FillWeight = 200F;
            colPrompt.HeaderText = "Prompt";
            colPrompt.MaxInputLength = 500;
            colPrompt.Name = "colPrompt";
            // 
            // colReference
            // 
            colReference.DataPropertyName = "Reference";
            colReference.FillWeight = 80F;
            colReference.HeaderText = "Reference";
            colReference.Name = "colReference";
            // 
            // colPrimary
            // 
            colPrimary.DataPropertyName = "PrimarySecuring";
            colPrimary.HeaderText = "Primary Securing";
            colPrimary.Name = "colPrimary";
            // 
            // colSecondary
            // 
            colSecondary.DataPropertyName = "SecondarySecuring";
            colSecondary.HeaderText = "Secondary Securing";
            colSecondary.Name = "colSecondary";
            // 
            // colSafety
            // 
            colSafety.DataPropertyName = "SafetySecuring";
            colSafety.HeaderText = "Safety Securing";
            colSafety.Name = "colSafety";
            // 
            // btnAddPrompt
            // 
            btnAddPrompt.BackColor = System.Drawing.Color.FromArgb(29, 91, 137);
            btnAddPrompt.FlatAppearance.BorderSize = 0;
            btnAddPrompt.FlatAppearance.MouseDownBackColor = System.Drawing.Color.FromArgb(29, 91, 137);
            btnAddPrompt.FlatAppearance.MouseOverBackColor = System.Drawing.Color.FromArgb(87, 133, 193);
            btnAddPrompt.FlatStyle = FlatStyle.Popup;
            btnAddPrompt.Font = new System.Drawing.Font("Segoe UI", 10F);
            btnAddPrompt.ForeColor = System.Drawing.Color.White;
            btnAddPrompt.Location = new System.Drawing.Point(749, 84);
            btnAddPrompt.Name = "btnAddPrompt";
            btnAddPrompt.Size = new System.Drawing.Size(115, 28);
            btnAddPrompt.TabIndex = 3;
            btnAddPrompt.Text = "ADD PROMPT";
            btnAddPrompt.UseVisualStyleBackColor = false;
            btnAddPrompt.Click += new EventHandler(btnAddPrompt_Click);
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
            btnSave.Location = new System.Drawing.Point(330, 455);
            btnSave.Name = "btnSave";
            btnSave.Size = new System.Drawing.Size(118, 40);
            btnSave.TabIndex = 5;
            btnSave.Text = "Save";
            btnSave.UseVisualStyleBackColor = false;
            btnSave.Click += new EventHandler(btnSave_Click);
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
            btnCancel.Location = new System.Drawing.Point(454, 455);
            btnCancel.Name = "btnCancel";
            btnCancel.Size = new System.Drawing.Size(118, 40);
            btnCancel.TabIndex = 6;
            btnCancel.Text = "Cancel";
            btnCancel.UseVisualStyleBackColor = false;
            btnCancel.Click += new EventHandler(btnCancel_Click);
            // 
            // InspectionPromptsAddForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(8F, 19F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(900, 510);
            this.Controls.Add(label1);
            this.Controls.Add(txtName);
            this.Controls.Add(label2);
            this.Controls.Add(btnAddPrompt);
            this.Controls.Add(dgvPrompts);
            this.Controls.Add(btnSave);
            this.Controls.Add(btnCancel);
            this.Font = new System.Drawing.Font("Calibri", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.FormBorderStyle = FormBorderStyle.FixedToolWindow;
            this.Margin = new Padding(4);
            this.Name = "InspectionPromptsAddForm";
            this.StartPosition = FormStartPosition.CenterScreen;
            this.Text = "Item Type & Checklist";
            this.Load += new EventHandler(InspectionPromptsAddForm_Load);
            ((System.ComponentModel.ISupportInitialize)dgvPrompts).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
