/*
 * Signs the user in and hands control to MainForm. When the form is shown, it checks for a stored
 * session; if one is found it fills the static GetLoginParameter values and skips the login
 * fields. Otherwise the Login button checks the input, the server setting and the connection, in
 * that order, before calling Login.ValidateUser. Both login paths end in OpenMainForm. The two
 * FormClosed handlers decide when Application.Exit is called.
 */
using IxsaVo.Common;
using IxsaVo.DAL;
using IxsaVo.DataModel;
using IxsaVo.Model;
using System;
using System.Windows.Forms;

namespace IxsaVo
{
    /// <summary>
    /// The start form: checks the user name and password against the web API
    /// (Login.ValidateUser) and opens MainForm. When a login session is already stored, the user
    /// is taken straight to MainForm, which then skips the default-data load. The form stays
    /// hidden while MainForm is open; closing either of them ends the program.
    /// </summary>
    public class LoginForm : Form
    {
        private Label lblTitle;
        private Label label1;
        private Label label2;
        private TextBox txtUserName;
        private TextBox txtPassword;
        private Button btnLogin;
        private LinkLabel lnkServerSetup;
        private Label lblVersion;
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Used twice: for the stored-session check when the form is shown, and for the credential
        /// check on Login.
        /// </summary>
        Login _login = new Login();
        /// <summary>
        /// Used only on the stored-session path, to reload the fetch parameters that the session
        /// holds.
        /// </summary>
        FetchDataDetailsSession _fetchDataParam = new FetchDataDetailsSession();

        public LoginForm()
        {
            InitializeComponent();
        }

        private void LoginForm_Load(object sender, EventArgs e)
        {
            // Replaces the fixed title and caption text set in InitializeComponent with the values
            // from CommonMethods.
            lblTitle.Text = CommonMethods.APP_TITLE;
            lblVersion.Text = CommonMethods.APP_VERSION;
            this.Text = CommonMethods.APP_TITLE + " [" + CommonMethods.APP_VERSION + "]";
        }

        /// <summary>
        /// A stored login session (left by MainForm_Load after the first login) skips the login:
        /// the user id and the fetched rig/job/client are restored, as MainForm_Load reads them.
        /// </summary>
        private void LoginForm_Shown(object sender, EventArgs e)
        {
            string userId = _login.IsAvailableLoginSession();
            if (!string.IsNullOrEmpty(userId))
            {
                LoginDataModel session = CommonMethods.GetAppSettings();
                GetLoginParameter.UserId = userId;
                // InspectorId takes FetchDataParam.inspectorId as it stands before
                // GetFetchDataParamSession runs below, so this order decides which value it gets.
                GetLoginParameter.SystemUser = new SystemUser()
                {
                    Id = userId,
                    UserName = session.UserName,
                    Password = session.Password,
                    InspectorId = FetchDataParam.inspectorId
                };
                _fetchDataParam.GetFetchDataParamSession();
                OpenMainForm();
            }
        }

        private void btnLogin_Click(object sender, EventArgs e)
        {
            // The checks run in order and stop at the first failure, which shows a message and
            // focuses the field. A user name of only spaces is rejected, but the password is
            // checked only for being empty.
            if (string.IsNullOrWhiteSpace(txtUserName.Text))
            {
                MessageBox.Show("Please Enter User Name");
                txtUserName.Focus();
            }
            else if (string.IsNullOrEmpty(txtPassword.Text))
            {
                MessageBox.Show("Please Enter Password");
                txtPassword.Focus();
            }
            else if (string.IsNullOrWhiteSpace(CommonMethods.GetAppSettings().Server))
            {
                MessageBox.Show("Please Set Up the Server First.");
                lnkServerSetup.Focus();
            }
            else if (!InternetConnection.CheckForInternetConnection())
            {
                // If the connection check fails, no focus change follows; the user only sees the
                // message.
                MessageBox.Show("Please Connect Your System to Internet.");
            }
            else
            {
                // The button is disabled and the cursor set to wait during the blocking call. The
                // finally block restores both, even if ValidateUser or OpenMainForm throws, and
                // the exception still propagates.
                btnLogin.Enabled = false;
                this.Cursor = Cursors.WaitCursor;
                try
                {
                    // The user name is trimmed before sending; the password is sent exactly as
                    // typed.
                    SystemUser user = _login.ValidateUser(new LoginModel()
                    {
                        LoginId = txtUserName.Text.Trim(),
                        Password = txtPassword.Text
                    });

                    // A wrong login (or no answer from the server) gives an empty user.
                    if (string.IsNullOrEmpty(user.Id))
                    {
                        MessageBox.Show("Invalid User Name or Password.");
                        txtPassword.Focus();
                        txtPassword.SelectAll();
                    }
                    else
                    {
                        // These static values are what MainForm reads. inspectorId is set here
                        // only on a fresh login.
                        GetLoginParameter.SystemUser = user;
                        GetLoginParameter.UserId = user.Id;
                        FetchDataParam.inspectorId = user.InspectorId;
                        OpenMainForm();
                    }
                }
                finally
                {
                    this.Cursor = Cursors.Default;
                    btnLogin.Enabled = true;
                }
            }
        }

        /// <summary>
        /// Shows MainForm and hides this form. On a log out MainForm hides itself and shows a new
        /// LoginForm (MainForm.loginFomshow), so this one stays hidden until the program ends.
        /// </summary>
        private void OpenMainForm()
        {
            MainForm mainForm = new MainForm();
            // The handler is attached before Show, so even an immediate close of MainForm reaches
            // MainForm_FormClosed.
            mainForm.FormClosed += new FormClosedEventHandler(MainForm_FormClosed);
            mainForm.Show();
            this.Hide();
        }

        private void MainForm_FormClosed(object sender, FormClosedEventArgs e)
        {
            // MainForm's own exit already calls Application.Exit; any other close of it must end
            // the program too, since this hidden form keeps Application.Run going.
            if (e.CloseReason != CloseReason.ApplicationExitCall)
            {
                Application.Exit();
            }
        }

        private void LoginForm_FormClosed(object sender, FormClosedEventArgs e)
        {
            // After a log out this form is not the one Application.Run waits on, so closing it
            // has to end the program itself.
            if (e.CloseReason != CloseReason.ApplicationExitCall)
            {
                Application.Exit();
            }
        }

        private void lnkServerSetup_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            // Opens modally, owned by this form. The next Login click reads the saved server
            // setting again.
            new frmServerSetting().ShowDialog(this);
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
            lblTitle = new Label();
            label1 = new Label();
            label2 = new Label();
            txtUserName = new TextBox();
            txtPassword = new TextBox();
            btnLogin = new Button();
            lnkServerSetup = new LinkLabel();
            lblVersion = new Label();
            this.SuspendLayout();
            // 
            // lblTitle
            // 
            lblTitle.Font = new System.Drawing.Font("Segoe UI", 18F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            lblTitle.ForeColor = System.Drawing.Color.FromArgb(29, 91, 137);
            lblTitle.Location = new System.Drawing.Point(32, 20);
            lblTitle.Name = "lblTitle";
            lblTitle.Size = new System.Drawing.Size(400, 45);
            lblTitle.TabIndex = 5;
            lblTitle.Text = "DROPS - Desktop";
            lblTitle.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // label1
            // 
            label1.AutoSize = true;
            label1.Font = new System.Drawing.Font("Calibri", 10F, System.Drawing.FontStyle.Italic, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            label1.Location = new System.Drawing.Point(32, 80);
            label1.Name = "label1";
            label1.Size = new System.Drawing.Size(68, 17);
            label1.TabIndex = 6;
            label1.Text = "User Name";
            // 
            // txtUserName
            // 
            txtUserName.Font = new System.Drawing.Font("Calibri", 14F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            txtUserName.Location = new System.Drawing.Point(36, 102);
            txtUserName.MaxLength = 250;
            txtUserName.Name = "txtUserName";
            txtUserName.Size = new System.Drawing.Size(392, 30);
            txtUserName.TabIndex = 0;
            // 
            // label2
            // 
            label2.AutoSize = true;
            label2.Font = new System.Drawing.Font("Calibri", 10F, System.Drawing.FontStyle.Italic, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            label2.Location = new System.Drawing.Point(32, 150);
            label2.Name = "label2";
            label2.Size = new System.Drawing.Size(60, 17);
            label2.TabIndex = 7;
            label2.Text = "Password";
            // 
            // txtPassword
            // 
            txtPassword.Font = new System.Drawing.Font("Calibri", 14F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            txtPassword.Location = new System.Drawing.Point(36, 172);
            txtPassword.MaxLength = 250;
            txtPassword.Name = "txtPassword";
            txtPassword.PasswordChar = '*';
            txtPassword.Size = new System.Drawing.Size(392, 30);
            txtPassword.TabIndex = 1;
            // 
            // btnLogin
            // 
            btnLogin.BackColor = System.Drawing.Color.FromArgb(29, 91, 137);
            btnLogin.FlatAppearance.BorderSize = 0;
            btnLogin.FlatAppearance.MouseDownBackColor = System.Drawing.Color.FromArgb(29, 91, 137);
            btnLogin.FlatAppearance.MouseOverBackColor = System.Drawing.Color.FromArgb(87, 133, 193);
            btnLogin.FlatStyle = FlatStyle.Flat;
            btnLogin.Font = new System.Drawing.Font("Segoe UI", 10F);
            btnLogin.ForeColor = System.Drawing.Color.White;
            btnLogin.Location = new System.Drawing.Point(36, 225);
            btnLogin.Name = "btnLogin";
            btnLogin.Size = new System.Drawing.Size(392, 40);
            btnLogin.TabIndex = 2;
            btnLogin.Text = "Login";
            btnLogin.UseVisualStyleBackColor = false;
            btnLogin.Click += new EventHandler(btnLogin_Click);
            // 
            // lnkServerSetup
            // 
            lnkServerSetup.AutoSize = true;
            lnkServerSetup.Font = new System.Drawing.Font("Calibri", 10F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            lnkServerSetup.LinkColor = System.Drawing.Color.FromArgb(29, 91, 137);
            lnkServerSetup.Location = new System.Drawing.Point(33, 282);
            lnkServerSetup.Name = "lnkServerSetup";
            lnkServerSetup.Size = new System.Drawing.Size(79, 17);
            lnkServerSetup.TabIndex = 3;
            lnkServerSetup.TabStop = true;
            lnkServerSetup.Text = "Server Setup";
            lnkServerSetup.LinkClicked += new LinkLabelLinkClickedEventHandler(lnkServerSetup_LinkClicked);
            // 
            // lblVersion
            // 
            lblVersion.Font = new System.Drawing.Font("Calibri", 10F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            lblVersion.ForeColor = System.Drawing.Color.Gray;
            lblVersion.Location = new System.Drawing.Point(278, 282);
            lblVersion.Name = "lblVersion";
            lblVersion.Size = new System.Drawing.Size(150, 17);
            lblVersion.TabIndex = 4;
            lblVersion.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // LoginForm
            // 
            this.AcceptButton = btnLogin;
            this.AutoScaleDimensions = new System.Drawing.SizeF(8F, 19F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.White;
            this.ClientSize = new System.Drawing.Size(464, 318);
            this.Controls.Add(lblTitle);
            this.Controls.Add(label1);
            this.Controls.Add(txtUserName);
            this.Controls.Add(label2);
            this.Controls.Add(txtPassword);
            this.Controls.Add(btnLogin);
            this.Controls.Add(lnkServerSetup);
            this.Controls.Add(lblVersion);
            this.Font = new System.Drawing.Font("Calibri", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.FormBorderStyle = FormBorderStyle.FixedSingle;
            this.Margin = new Padding(4);
            this.MaximizeBox = false;
            this.Name = "LoginForm";
            this.StartPosition = FormStartPosition.CenterScreen;
            this.Text = "DROPS - Desktop";
            this.FormClosed += new FormClosedEventHandler(LoginForm_FormClosed);
            this.Load += new EventHandler(LoginForm_Load);
            this.Shown += new EventHandler(LoginForm_Shown);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
