/*
 * Lets the user pick a client, then one of its rigs, then one of its jobs, from lists read through
 * the DAL classes. A new client selection rebinds the rig list, and a new rig selection rebinds
 * the job list. Fetch checks that all three have a positive Id before it stores them and raises
 * its event. Refresh and Cancel skip those checks and store nothing. The owner learns of Fetch or
 * Refresh only through the two events, each raised just before the dialog closes.
 */
using IxsaVo.DAL;
using IxsaVo.Model;
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace IxsaVo
{
    /// <summary>
    /// Picks the client, rig and job to fetch from the lists stored locally by the default-data
    /// load. Fetch stores the choice in FetchDataParam (and its table) and raises
    /// UpdateFetchDataEventHandler; Refresh raises UpdateRefreshDataEventHandler so MainForm's
    /// worker reloads the lists from the server. Either way the dialog then closes.
    /// </summary>
    public class FetchDialogForm : Form
    {
        /// <summary>
        /// Both delegates have the same signature; separate events let the owner handle Fetch and
        /// Refresh with different methods.
        /// </summary>
        public delegate void UpdateDelegate(object sender, UpdateEventArgs e);
        public delegate void UpdateRefreshDelegate(object sender, UpdateEventArgs e);
        public event UpdateDelegate UpdateFetchDataEventHandler;
        public event UpdateRefreshDelegate UpdateRefreshDataEventHandler;

        private Button btnCancel;
        private Button btnFetch;
        private Button btnRefresh;
        private Label label1;
        private Label label2;
        private Label label3;
        private ComboBox cboClients;
        private ComboBox cboRigs;
        private ComboBox cboJobs;
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Data-access objects created once per dialog and reused on every list reload.
        /// </summary>
        Clients _client = new Clients();
        Rigs _rig = new Rigs();
        Jobs _jobs = new Jobs();
        FetchDataDetailsSession _fetchDataParam = new FetchDataDetailsSession();

        /// <summary>
        /// MainForm passes itself and handles the two events; the dialog needs nothing else of it.
        /// </summary>
        public FetchDialogForm(MainForm mainForm)
        {
            InitializeComponent();
        }

        private void FetchDialogForm_Load(object sender, EventArgs e)
        {
            // Binding the client list raises cboClients' SelectedIndexChanged, so this one call
            // also fills the rig and job lists.
            GetClientsOptionSetToSqlite();
        }

        void GetClientsOptionSetToSqlite()
        {
            // Items must be OptionSet objects, because the bindings name their Value and Id
            // members and SelectedId casts the selected item to OptionSet.
            List<OptionSet> lst = _client.GetClientsOptionSetToSqlite();
            cboClients.DataSource = lst;
            cboClients.DisplayMember = "Value";
            cboClients.ValueMember = "Id";
        }

        /// <summary>
        /// Rigs of the selected client; with no client only the "Rig" placeholder is listed.
        /// </summary>
        void GetRigOptionSetToSqlite()
        {
            List<OptionSet> lst = _rig.GetRigOptionSetByClientIdToSqlite(SelectedId(cboClients));
            cboRigs.DataSource = lst;
            cboRigs.DisplayMember = "Value";
            cboRigs.ValueMember = "Id";
        }

        /// <summary>
        /// Jobs of the selected rig; with no rig only the "job" placeholder is listed.
        /// </summary>
        void GetJobOptionSetToSqlite()
        {
            List<OptionSet> lst = _jobs.GetJobOptionSetByRigIdToSqlite(SelectedId(cboRigs));
            cboJobs.DataSource = lst;
            cboJobs.DisplayMember = "Value";
            cboJobs.ValueMember = "Id";
        }

        /// <summary>
        /// Returns the Id of the selected OptionSet, or 0 when nothing is selected or the item is
        /// not an OptionSet. The list loaders and Fetch's checks both use this value.
        /// </summary>
        private static int SelectedId(ComboBox comboBox)
        {
            OptionSet selected = comboBox.SelectedItem as OptionSet;
            return selected != null ? selected.Id : 0;
        }

        /// <summary>
        /// Binding a new list selects its first entry, so a new client list reloads the rigs and
        /// a new rig list the jobs.
        /// </summary>
        private void cboClients_SelectedIndexChanged(object sender, EventArgs e)
        {
            GetRigOptionSetToSqlite();
        }

        private void cboRigs_SelectedIndexChanged(object sender, EventArgs e)
        {
            // cboJobs has no SelectedIndexChanged handler, so choosing a job triggers nothing
            // further.
            GetJobOptionSetToSqlite();
        }

        private void btnFetch_Click(object sender, EventArgs e)
        {
            // An Id of 0 or below counts as no choice. Checks run in client, rig, job order; the
            // first failure shows a message, focuses that box and leaves the dialog open.
            if (SelectedId(cboClients) <= 0)
            {
                MessageBox.Show("Please Select Client");
                cboClients.Focus();
            }
            else if (SelectedId(cboRigs) <= 0)
            {
                MessageBox.Show("Please Select Rig");
                cboRigs.Focus();
            }
            else if (SelectedId(cboJobs) <= 0)
            {
                MessageBox.Show("Please Select Job");
                cboJobs.Focus();
            }
            else
            {
                FetchDataParam.clientId = SelectedId(cboClients);
                FetchDataParam.rigId = SelectedId(cboRigs);
                FetchDataParam.jobNo = SelectedId(cboJobs);

                // The stored choice is what the next start restores (GetFetchDataParamSession)
                // and what Job Info reads.
                _fetchDataParam.DeleteFetchDataParamSession();
                _fetchDataParam.AddFetchDataParamSession();

                // The event is raised while the dialog is still open, so its handler runs before
                // Close. With no subscriber, the dialog simply closes.
                UpdateFetchDataEventHandler?.Invoke(this, new UpdateEventArgs());
                this.Close();
            }
        }

        private void btnRefresh_Click(object sender, EventArgs e)
        {
            // Refresh neither checks nor stores the current selection.
            UpdateRefreshDataEventHandler?.Invoke(this, new UpdateEventArgs());
            this.Close();
        }

        private void btnCancel_Click(object sender, EventArgs e)
        {
            // Neither event is raised, so the owner is not notified; Escape also lands here
            // through CancelButton.
            this.Close();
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
            btnFetch = new Button();
            btnRefresh = new Button();
            label1 = new Label();
            label2 = new Label();
            label3 = new Label();
            cboClients = new ComboBox();
            cboRigs = new ComboBox();
            cboJobs = new ComboBox();
            this.SuspendLayout();
            // 
            // label1
            // 
            label1.AutoSize = true;
            label1.Font = new System.Drawing.Font("Calibri", 10F, System.Drawing.FontStyle.Italic, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            label1.Location = new System.Drawing.Point(32, 25);
            label1.Name = "label1";
            label1.Size = new System.Drawing.Size(80, 17);
            label1.TabIndex = 6;
            label1.Text = "Select Client";
            // 
            // cboClients
            // 
            cboClients.DropDownStyle = ComboBoxStyle.DropDownList;
            cboClients.FormattingEnabled = true;
            cboClients.Location = new System.Drawing.Point(36, 47);
            cboClients.Name = "cboClients";
            cboClients.Size = new System.Drawing.Size(457, 27);
            cboClients.TabIndex = 0;
            cboClients.SelectedIndexChanged += new EventHandler(cboClients_SelectedIndexChanged);
            // 
            // label2
            // 
            label2.AutoSize = true;
            label2.Font = new System.Drawing.Font("Calibri", 10F, System.Drawing.FontStyle.Italic, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            label2.Location = new System.Drawing.Point(32, 95);
            label2.Name = "label2";
            label2.Size = new System.Drawing.Size(66, 17);
            label2.TabIndex = 7;
            label2.Text = "Select Rig";
            // 
            // cboRigs
            // 
            cboRigs.DropDownStyle = ComboBoxStyle.DropDownList;
            cboRigs.FormattingEnabled = true;
            cboRigs.Location = new System.Drawing.Point(36, 117);
            cboRigs.Name = "cboRigs";
            cboRigs.Size = new System.Drawing.Size(457, 27);
            cboRigs.TabIndex = 1;
            cboRigs.SelectedIndexChanged += new EventHandler(cboRigs_SelectedIndexChanged);
            // 
            // label3
            // 
            label3.AutoSize = true;
            label3.Font = new System.Drawing.Font("Calibri", 10F, System.Drawing.FontStyle.Italic, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            label3.Location = new System.Drawing.Point(32, 165);
            label3.Name = "label3";
            label3.Size = new System.Drawing.Size(66, 17);
            label3.TabIndex = 8;
            label3.Text = "Select Job";
            // 
            // cboJobs
            // 
            cboJobs.DropDownStyle = ComboBoxStyle.DropDownList;
            cboJobs.FormattingEnabled = true;
            cboJobs.Location = new System.Drawing.Point(36, 187);
            cboJobs.Name = "cboJobs";
            cboJobs.Size = new System.Drawing.Size(457, 27);
            cboJobs.TabIndex = 2;
            // 
            // btnRefresh
            // 
            btnRefresh.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            btnRefresh.BackColor = System.Drawing.Color.FromArgb(29, 91, 137);
            btnRefresh.FlatAppearance.BorderSize = 0;
            btnRefresh.FlatAppearance.MouseDownBackColor = System.Drawing.Color.FromArgb(29, 91, 137);
            btnRefresh.FlatAppearance.MouseOverBackColor = System.Drawing.Color.FromArgb(87, 133, 193);
            btnRefresh.FlatStyle = FlatStyle.Flat;
            btnRefresh.Font = new System.Drawing.Font("Segoe UI", 10F);
            btnRefresh.ForeColor = System.Drawing.Color.White;
            btnRefresh.Location = new System.Drawing.Point(36, 250);
            btnRefresh.Name = "btnRefresh";
            btnRefresh.Size = new System.Drawing.Size(118, 40);
            btnRefresh.TabIndex = 5;
            btnRefresh.Text = "Refresh";
            btnRefresh.UseVisualStyleBackColor = false;
            btnRefresh.Click += new EventHandler(btnRefresh_Click);
            // 
            // btnFetch
            // 
            btnFetch.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            btnFetch.BackColor = System.Drawing.Color.FromArgb(29, 91, 137);
            btnFetch.FlatAppearance.BorderSize = 0;
            btnFetch.FlatAppearance.MouseDownBackColor = System.Drawing.Color.FromArgb(29, 91, 137);
            btnFetch.FlatAppearance.MouseOverBackColor = System.Drawing.Color.FromArgb(87, 133, 193);
            btnFetch.FlatStyle = FlatStyle.Flat;
            btnFetch.Font = new System.Drawing.Font("Segoe UI", 10F);
            btnFetch.ForeColor = System.Drawing.Color.White;
            btnFetch.Location = new System.Drawing.Point(251, 250);
            btnFetch.Name = "btnFetch";
            btnFetch.Size = new System.Drawing.Size(118, 40);
            btnFetch.TabIndex = 3;
            btnFetch.Text = "Fetch";
            btnFetch.UseVisualStyleBackColor = false;
            btnFetch.Click += new EventHandler(btnFetch_Click);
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
            btnCancel.Location = new System.Drawing.Point(375, 250);
            btnCancel.Name = "btnCancel";
            btnCancel.Size = new System.Drawing.Size(118, 40);
            btnCancel.TabIndex = 4;
            btnCancel.Text = "Cancel";
            btnCancel.UseVisualStyleBackColor = false;
            btnCancel.Click += new EventHandler(btnCancel_Click);
            // 
            // FetchDialogForm
            // 
            this.AcceptButton = btnFetch;
            this.AutoScaleDimensions = new System.Drawing.SizeF(8F, 19F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.CancelButton = btnCancel;
            this.ClientSize = new System.Drawing.Size(530, 310);
            this.Controls.Add(label1);
            this.Controls.Add(cboClients);
            this.Controls.Add(label2);
            this.Controls.Add(cboRigs);
            this.Controls.Add(label3);
            this.Controls.Add(cboJobs);
            this.Controls.Add(btnRefresh);
            this.Controls.Add(btnFetch);
            this.Controls.Add(btnCancel);
            this.Font = new System.Drawing.Font("Calibri", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.FormBorderStyle = FormBorderStyle.FixedToolWindow;
            this.Margin = new Padding(4);
            this.Name = "FetchDialogForm";
            this.StartPosition = FormStartPosition.CenterParent;
            this.Text = "Fetch Data";
            this.Load += new EventHandler(FetchDialogForm_Load);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }

    /// <summary>
    /// Arguments of the fetch dialog's two events. Top-level (not nested in FetchDialogForm) so
    /// that MainForm, which imports both System.Data.SQLite and FetchDialogForm's members, binds
    /// UpdateEventArgs to this type without ambiguity.
    /// </summary>
    public class UpdateEventArgs : EventArgs
    {
    }
}
