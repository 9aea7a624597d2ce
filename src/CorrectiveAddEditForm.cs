/*
 * Edits one corrective action model that is either passed in or built on load from the inventory
 * control's static keys. Load fills both combo boxes before copying the model's values into them,
 * then shows thumbnails of any pictures already stored for the action. Each picked file is copied
 * into the managed image folder and listed in _newPicturePaths, but nothing is stored until Save.
 * Save validates the form, writes the action, and only then stores the new pictures under the
 * local id the action save returned. _storedPictureCount and _newPicturePaths together enforce the
 * picture limit.
 */
using IxsaVo.Common;
using IxsaVo.Controls;
using IxsaVo.Model;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Windows.Forms;

namespace IxsaVo
{
    /// <summary>
    /// Adds or edits a corrective action and adds its pictures. In edit mode the caller sets
    /// _CorActionM (from GetEditCorrectiveActionById) and editMode. Otherwise a new action is
    /// made for the failed inspection result the inventory control has just saved: its local
    /// item and result keys come from InventoryAddEditControl.mItemId, itemId and
    /// mInspectionResultId. A save closes the form with DialogResult.OK, sets updated, and leaves
    /// the saved action in _CorActionM with only the pictures added here in
    /// correctiveActionpiclist.
    /// </summary>
    public class CorrectiveAddEditForm : Form
    {
        private Label label1;
        private TextBox txtObservation;
        private Label label2;
        private TextBox txtRecomendedActions;
        private Label label3;
        private ComboBox cboStatus;
        private Label label4;
        private ComboBox cboCriticality;
        private Label label5;
        private TextBox txtComments;
        private Label label6;
        private Button btnAddPicture;
        private FlowLayoutPanel flpPictures;
        private Button btnCancel;
        private Button btnSave;
        private OpenFileDialog openFileDialog;
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Retention ids of the item; the inventory control sets them after the dialog closes.
        /// </summary>
        public int PsId;
        public int ScsId;
        public int SsId;
        /// <summary>
        /// A null value on load means a new action, and load replaces it with a fresh model; Save
        /// writes the form's values into this same object before storing it.
        /// </summary>
        public Corrective_ActionsModel _CorActionM;
        /// <summary>
        /// In this form editMode only chooses the window title.
        /// </summary>
        public bool editMode = false;
        /// <summary>
        /// True once a save has happened.
        /// </summary>
        public bool updated = false;

        /// <summary>
        /// Stored pictures plus the ones picked here may not go beyond this count.
        /// </summary>
        private const int MaxPictures = 4;

        DAL.Corrective_Actions _ca = new DAL.Corrective_Actions();
        DAL.Corrective_Actions_Pictures _caPic = new DAL.Corrective_Actions_Pictures();
        /// <summary>
        /// Set once in load for an existing action and never changed after that; a new action keeps
        /// 0.
        /// </summary>
        private int _storedPictureCount = 0;
        /// <summary>
        /// Managed copies of the files picked in this dialog, saved as new pictures.
        /// </summary>
        private List<string> _newPicturePaths = new List<string>();

        public CorrectiveAddEditForm()
        {
            InitializeComponent();
        }

        private void CorrectiveAddEditForm_Load(object sender, EventArgs e)
        {
            if (_CorActionM == null)
            {
                // A new action belongs to the inspection result the inventory control saved just
                // before opening this dialog. ItemID is the server id (null until the item is
                // synced); InspectionResultId is left null and is filled by the result's sync.
                _CorActionM = new Corrective_ActionsModel
                {
                    mItemID = InventoryAddEditControl.mItemId,
                    ItemID = InventoryAddEditControl.itemId,
                    mInspectionResultId = InventoryAddEditControl.mInspectionResultId,
                    JobNo = FetchDataParam.jobNo
                };
            }

            this.Text = editMode ? "Edit Corrective Action" : "Add Corrective Action";
            // The lists must be bound before SelectedValue is set below, because SelectedValue
            // only matches an item once DataSource and ValueMember are in place.
            GetStatusOptionSetToSqlite();
            GetCriticalityToSqlite();

            txtObservation.Text = _CorActionM.Observation;
            txtRecomendedActions.Text = _CorActionM.RecomendedActions;
            txtComments.Text = _CorActionM.Comments;
            // A new action starts Open (status 1), the status the item screens count as open.
            cboStatus.SelectedValue = _CorActionM.Status > 0 ? _CorActionM.Status : 1;
            // A new action leaves criticality unselected, so Save makes the user pick one.
            if (_CorActionM.CriticalityId > 0)
                cboCriticality.SelectedValue = _CorActionM.CriticalityId;

            // Only an action that already has a local key can have stored pictures.
            if (_CorActionM.mcarID > 0)
            {
                List<Corrective_Actions_PicturesModel> pictures = _caPic.GetPicturesByCarId(_CorActionM.mcarID);
                foreach (Corrective_Actions_PicturesModel picture in pictures)
                {
                    // AddThumbnail shows the NoImages resource when no image could be loaded.
                    AddThumbnail(CommonMethods.LoadImageForDisplay(picture.ImageBase64, picture.LocalImagePath));
                }
                _storedPictureCount = pictures.Count;
            }
        }

        void GetStatusOptionSetToSqlite()
        {
            cboStatus.DataSource = _ca.CorrectiveActionStatus();
            cboStatus.DisplayMember = "Value";
            cboStatus.ValueMember = "Id";
            // Binding selects the first item, so the selection is cleared to leave nothing chosen
            // until load sets a value.
            cboStatus.SelectedIndex = -1;
        }

        void GetCriticalityToSqlite()
        {
            cboCriticality.DataSource = new DAL.Criticality().GetAll();
            cboCriticality.DisplayMember = "CriticalityName";
            cboCriticality.ValueMember = "CriticalityId";
            cboCriticality.SelectedIndex = -1;
        }

        /// <summary>
        /// Draws each criticality with a square of its colour in front of the name.
        /// </summary>
        private void cboCriticality_DrawItem(object sender, DrawItemEventArgs e)
        {
            // The background goes first so the selection highlight lies under the square and the
            // text.
            e.DrawBackground();
            // Index is -1 when there is no item to draw, and then only the background and focus
            // frame are painted.
            if (e.Index >= 0)
            {
                var model = (CriticalityModel)cboCriticality.Items[e.Index];
                Color color = ColorFromCode(model.ColorCode);
                // The square is the item height minus 6, inset 3 pixels; for a 20-pixel item it is
                // 14 pixels at (X+3, Y+3) and the text starts at X+24.
                int size = e.Bounds.Height - 6;
                // A criticality without a usable colour gets no square, but its text keeps the
                // same indent.
                if (!color.IsEmpty)
                {
                    using (var brush = new SolidBrush(color))
                        e.Graphics.FillRectangle(brush, e.Bounds.X + 3, e.Bounds.Y + 3, size, size);
                    e.Graphics.DrawRectangle(Pens.Gray, e.Bounds.X + 3, e.Bounds.Y + 3, size, size);
                }
                TextRenderer.DrawText(e.Graphics, model.CriticalityName, e.Font,
                    new Point(e.Bounds.X + size + 10, e.Bounds.Y + 1), e.ForeColor);
            }
            e.DrawFocusRectangle();
        }

        /// <summary>
        /// The colour of a code such as "#FF0000" or "Red"; Color.Empty when there is none.
        /// </summary>
        private static Color ColorFromCode(string code)
        {
            if (string.IsNullOrWhiteSpace(code))
                return Color.Empty;
            try
            {
                // FromHtml takes "#RRGGBB" and known colour names; any parse failure becomes
                // Color.Empty, so one bad code does not break drawing the list.
                return ColorTranslator.FromHtml(code.Trim());
            }
            catch (Exception)
            {
                return Color.Empty;
            }
        }

        private void btnAddPicture_Click(object sender, EventArgs e)
        {
            // Both stored and newly picked pictures count: with 3 stored and 1 picked the total is
            // 4, so the next click is refused before the file dialog opens.
            if (_storedPictureCount + _newPicturePaths.Count >= MaxPictures)
            {
                MessageBox.Show("A corrective action can have up to " + MaxPictures + " pictures.");
                return;
            }

            openFileDialog.Title = "Select image to be upload.";
            openFileDialog.Filter = "Image Only(*.jpg; *.jpeg; *.gif; *.bmp; *.png)|*.jpg; *.jpeg; *.gif; *.bmp; *.png";
            openFileDialog.FilterIndex = 1;
            if (openFileDialog.ShowDialog() == DialogResult.OK)
            {
                AddPicture(openFileDialog.FileName);
            }
        }

        /// <summary>
        /// Copies a picked image into the managed image folder and shows it; it is stored when the
        /// action is saved. Returns false when the file could not be copied or read.
        /// </summary>
        internal bool AddPicture(string sourcePath)
        {
            // The saved picture will point at this managed copy, not at the file the user picked.
            string managedPath = CommonMethods.CopySelectedImageToManagedInspectionItemPath(Path.GetFullPath(sourcePath), null, 0);
            if (string.IsNullOrWhiteSpace(managedPath))
            {
                MessageBox.Show("Unable to copy selected image to local cache.");
                return false;
            }

            Image image = CommonMethods.LoadImageFromFileWithoutLock(managedPath);
            if (image == null)
            {
                MessageBox.Show("Unable to load selected image.");
                return false;
            }

            _newPicturePaths.Add(managedPath);
            AddThumbnail(image);
            return true;
        }

        /// <summary>
        /// Thumbnails are only ever appended, in the order the pictures are loaded or picked.
        /// </summary>
        private void AddThumbnail(Image image)
        {
            var pictureBox = new PictureBox
            {
                Size = new Size(110, 110),
                SizeMode = PictureBoxSizeMode.Zoom,
                BorderStyle = BorderStyle.FixedSingle,
                BackColor = Color.White,
                Image = image ?? Properties.Resources.NoImages
            };
            flpPictures.Controls.Add(pictureBox);
        }

        private void btnCancel_Click(object sender, EventArgs e)
        {
            // Nothing has been stored at this point and updated stays false.
            this.DialogResult = DialogResult.Cancel;
            this.Close();
        }

        private void btnSave_Click(object sender, EventArgs e)
        {
            // The checks run in order and the first one that fails shows its message and keeps the
            // form open.
            if (string.IsNullOrWhiteSpace(txtObservation.Text))
            {
                MessageBox.Show("Please Enter Observation");
                txtObservation.Focus();
            }
            else if (cboStatus.SelectedIndex < 0)
            {
                MessageBox.Show("Please Select Status");
            }
            else if (cboCriticality.SelectedIndex < 0)
            {
                MessageBox.Show("Please Select Criticality");
            }
            else
            {
                // Disabled while saving so that a second click cannot store the action twice; the
                // finally block turns it back on in every case.
                btnSave.Enabled = false;
                try
                {
                    _CorActionM.Observation = txtObservation.Text.Trim();
                    _CorActionM.RecomendedActions = txtRecomendedActions.Text.Trim();
                    _CorActionM.Comments = txtComments.Text.Trim();
                    // These unboxing casts rely on the Id and CriticalityId values being int; the
                    // SelectedIndex checks above rule out a null selection.
                    _CorActionM.Status = (int)cboStatus.SelectedValue;
                    _CorActionM.CriticalityId = (int)cboCriticality.SelectedValue;
                    // The DAL stores the current job whatever the model says.
                    _CorActionM.JobNo = FetchDataParam.jobNo;

                    // The returned value is the action's local key, and zero or less is treated as
                    // a failed save that keeps the form open.
                    int mcarID = _ca.AddUpdateCorrectiveActionsSqlite(_CorActionM);
                    if (mcarID <= 0)
                    {
                        MessageBox.Show("Failed to Save Corrective Action.");
                        return;
                    }
                    // Written back so that a new action now carries its local key, and the
                    // pictures below link to it through that key.
                    _CorActionM.mcarID = mcarID;

                    var pictures = new List<Corrective_Actions_PicturesModel>();
                    foreach (string path in _newPicturePaths)
                    {
                        // carID is the server id and may not be set yet; mcarID links the picture
                        // locally, and all three paths name the same managed copy.
                        pictures.Add(new Corrective_Actions_PicturesModel
                        {
                            carID = _CorActionM.carID,
                            mcarID = mcarID,
                            PictureName = Path.GetFileName(path),
                            PicturePath = path,
                            ThumbnailPath = path,
                            LocalImagePath = path,
                            isCUPic = true
                        });
                    }
                    // The picture store is called only when pictures were picked in this dialog.
                    if (pictures.Count > 0)
                        _caPic.AddUpdateCorrectiveActionPicturesSqlite(pictures);
                    _CorActionM.correctiveActionpiclist = pictures;

                    updated = true;
                    // Setting DialogResult before Close is what makes ShowDialog return OK to the
                    // caller.
                    this.DialogResult = DialogResult.OK;
                    this.Close();
                }
                catch (Exception ex)
                {
                    // An exception from the picture step comes after the action was written and
                    // mcarID was set, so a retry sends the model again with that key already in
                    // it.
                    MessageBox.Show("Failed to Save.\n" + ex.Message);
                }
                finally
                {
                    btnSave.Enabled = true;
                }
            }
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
            label1 = new Label();
            txtObservation = new TextBox();
            label2 = new Label();
            txtRecomendedActions = new TextBox();
            label3 = new Label();
            cboStatus = new ComboBox();
            label4 = new Label();
            cboCriticality = new ComboBox();
            label5 = new Label();
            txtComments = new TextBox();
            label6 = new Label();
            btnAddPicture = new Button();
            flpPictures = new FlowLayoutPanel();
            btnCancel = new Button();
            btnSave = new Button();
            openFileDialog = new OpenFileDialog();
            this.SuspendLayout();
            // 
            // label1
            // 
            label1.AutoSize = true;
            label1.Font = new System.Drawing.Font("Calibri", 10F, System.Drawing.FontStyle.Italic, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            label1.Location = new System.Drawing.Point(32, 15);
            label1.Name = "label1";
            label1.Size = new System.Drawing.Size(74, 17);
            label1.TabIndex = 20;
            label1.Text = "Observation";
            // 
            // txtObservation
            // 
            txtObservation.Font = new System.Drawing.Font("Calibri", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            txtObservation.Location = new System.Drawing.Point(36, 37);
            txtObservation.Multiline = true;
            txtObservation.Name = "txtObservation";
            txtObservation.ScrollBars = ScrollBars.Vertical;
            txtObservation.Size = new System.Drawing.Size(560, 60);
            txtObservation.TabIndex = 0;
            // 
            // label2
            // 
            label2.AutoSize = true;
            label2.Font = new System.Drawing.Font("Calibri", 10F, System.Drawing.FontStyle.Italic, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            label2.Location = new System.Drawing.Point(32, 107);
            label2.Name = "label2";
            label2.Size = new System.Drawing.Size(137, 17);
            label2.TabIndex = 21;
            label2.Text = "Recommended Actions";
            // 
            // txtRecomendedActions
            // 
            txtRecomendedActions.Font = new System.Drawing.Font("Calibri", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            txtRecomendedActions.Location = new System.Drawing.Point(36, 129);
            txtRecomendedActions.Multiline = true;
            txtRecomendedActions.Name = "txtRecomendedActions";
            txtRecomendedActions.ScrollBars = ScrollBars.Vertical;
            txtRecomendedActions.Size = new System.Drawing.Size(560, 60);
            txtRecomendedActions.TabIndex = 1;
            // 
            // label3
            // 
            label3.AutoSize = true;
            label3.Font = new System.Drawing.Font("Calibri", 10F, System.Drawing.FontStyle.Italic, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            label3.Location = new System.Drawing.Point(32, 199);
            label3.Name = "label3";
            label3.Size = new System.Drawing.Size(41, 17);
            label3.TabIndex = 22;
            label3.Text = "Status";
            // 
            // cboStatus
            // 
            cboStatus.DropDownStyle = ComboBoxStyle.DropDownList;
            cboStatus.FormattingEnabled = true;
            cboStatus.Location = new System.Drawing.Point(36, 221);
            cboStatus.Name = "cboStatus";
            cboStatus.Size = new System.Drawing.Size(270, 27);
            cboStatus.TabIndex = 2;
            // 
            // label4
            // 
            label4.AutoSize = true;
            label4.Font = new System.Drawing.Font("Calibri", 10F, System.Drawing.FontStyle.Italic, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            label4.Location = new System.Drawing.Point(322, 199);
            label4.Name = "label4";
            label4.Size = new System.Drawing.Size(63, 17);
            label4.TabIndex = 23;
            label4.Text = "Criticality";
            // 
            // cboCriticality
            // 
            cboCriticality.DrawMode = DrawMode.OwnerDrawFixed;
            cboCriticality.DropDownStyle = ComboBoxStyle.DropDownList;
            cboCriticality.FormattingEnabled = true;
            cboCriticality.Location = new System.Drawing.Point(326, 221);
            cboCriticality.Name = "cboCriticality";
            cboCriticality.Size = new System.Drawing.Size(270, 27);
            cboCriticality.TabIndex = 3;
            cboCriticality.DrawItem += new DrawItemEventHandler(cboCriticality_DrawItem);
            // 
            // label5
            // 
            label5.AutoSize = true;
            label5.Font = new System.Drawing.Font("Calibri", 10F, System.Drawing.FontStyle.Italic, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            label5.Location = new System.Drawing.Point(32, 258);
            label5.Name = "label5";
            label5.Size = new System.Drawing.Size(66, 17);
            label5.TabIndex = 24;
            label5.Text = "Comments";
            // 
            // txtComments
            // 
            txtComments.Font = new System.Drawing.Font("Calibri", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            txtComments.Location = new System.Drawing.Point(36, 280);
            txtComments.Multiline = true;
            txtComments.Name = "txtComments";
            txtComments.ScrollBars = ScrollBars.Vertical;
            txtComments.Size = new System.Drawing.Size(560, 60);
            txtComments.TabIndex = 4;
            // 
            // label6
            // 
            label6.AutoSize = true;
            label6.Font = new System.Drawing.Font("Calibri", 10F, System.Drawing.FontStyle.Italic, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            label6.Location = new System.Drawing.Point(32, 358);
            label6.Name = "label6";
            label6.Size = new System.Drawing.Size(52, 17);
            label6.TabIndex = 25;
            label6.Text = "Pictures";
            // 
            // btnAddPicture
            // 
            btnAddPicture.BackColor = System.Drawing.Color.FromArgb(29, 91, 137);
            btnAddPicture.FlatAppearance.BorderSize = 0;
            btnAddPicture.FlatAppearance.MouseDownBackColor = System.Drawing.Color.FromArgb(29, 91, 137);
            btnAddPicture.FlatAppearance.MouseOverBackColor = System.Drawing.Color.FromArgb(87, 133, 193);
            btnAddPicture.FlatStyle = FlatStyle.Flat;
            btnAddPicture.Font = new System.Drawing.Font("Segoe UI", 9F);
            btnAddPicture.ForeColor = System.Drawing.Color.White;
            btnAddPicture.Location = new System.Drawing.Point(478, 350);
            btnAddPicture.Name = "btnAddPicture";
            btnAddPicture.Size = new System.Drawing.Size(118, 30);
            btnAddPicture.TabIndex = 5;
            btnAddPicture.Text = "Add Picture";
            btnAddPicture.UseVisualStyleBackColor = false;
            btnAddPicture.Click += new EventHandler(btnAddPicture_Click);
            // 
            // flpPictures
            // 
            flpPictures.BorderStyle = BorderStyle.FixedSingle;
            flpPictures.Location = new System.Drawing.Point(36, 386);
            flpPictures.Name = "flpPictures";
            flpPictures.Size = new System.Drawing.Size(560, 126);
            flpPictures.TabIndex = 6;
            flpPictures.WrapContents = false;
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
            btnCancel.Location = new System.Drawing.Point(322, 530);
            btnCancel.Name = "btnCancel";
            btnCancel.Size = new System.Drawing.Size(118, 40);
            btnCancel.TabIndex = 8;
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
            btnSave.Location = new System.Drawing.Point(198, 530);
            btnSave.Name = "btnSave";
            btnSave.Size = new System.Drawing.Size(118, 40);
            btnSave.TabIndex = 7;
            btnSave.Text = "Save";
            btnSave.UseVisualStyleBackColor = false;
            btnSave.Click += new EventHandler(btnSave_Click);
            // 
            // openFileDialog
            // 
            openFileDialog.FileName = "";
            // 
            // CorrectiveAddEditForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(8F, 19F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.CancelButton = btnCancel;
            this.ClientSize = new System.Drawing.Size(632, 590);
            this.Controls.Add(label1);
            this.Controls.Add(txtObservation);
            this.Controls.Add(label2);
            this.Controls.Add(txtRecomendedActions);
            this.Controls.Add(label3);
            this.Controls.Add(cboStatus);
            this.Controls.Add(label4);
            this.Controls.Add(cboCriticality);
            this.Controls.Add(label5);
            this.Controls.Add(txtComments);
            this.Controls.Add(label6);
            this.Controls.Add(btnAddPicture);
            this.Controls.Add(flpPictures);
            this.Controls.Add(btnCancel);
            this.Controls.Add(btnSave);
            this.Font = new System.Drawing.Font("Calibri", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.FormBorderStyle = FormBorderStyle.FixedToolWindow;
            this.Margin = new Padding(4);
            this.Name = "CorrectiveAddEditForm";
            this.StartPosition = FormStartPosition.CenterScreen;
            this.Text = "Add/Edit Corrective Action";
            this.Load += new EventHandler(CorrectiveAddEditForm_Load);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
