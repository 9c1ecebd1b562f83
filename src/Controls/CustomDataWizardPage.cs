/*
 * A wizard page that collects the administrator's name, password and email. It reports whether
 * they are acceptable through IsValid. CheckValid runs on every text change in the four boxes. It
 * clears all error icons, then stops at the first failed check in this order: name, password
 * length, confirmation, email. It marks that field and leaves IsValid false. The site-type radio
 * buttons and their heading are created hidden and disabled.
 */
using System;
using System.Drawing;

using System.Windows.Forms;

using CommunityServerInstall.WebApplicationInstaller.Resources;

namespace CommunityServerInstall.WebApplicationInstaller.Controls
{
	/// <summary>
	/// Summary description for CustomDataWizardPage.
	/// </summary>
	public class CustomDataWizardPage : BaseWizardPageControl
	{

		public System.Windows.Forms.TextBox txtAdminName;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.Label label2;
		public System.Windows.Forms.TextBox txtAdminPwd;
		private System.Windows.Forms.Label label3;
		public System.Windows.Forms.TextBox txtAdminEmail;
		private System.Windows.Forms.Label label4;
		private System.Windows.Forms.Label label5;
		public System.Windows.Forms.TextBox txtAdminConfirm;
		private System.Windows.Forms.ErrorProvider errorProviderPwd;
		private System.Windows.Forms.ErrorProvider errorProviderConfirm;
		private System.Windows.Forms.ErrorProvider errorProviderEmail;
		private System.Windows.Forms.ErrorProvider errorProviderName;
		private System.Windows.Forms.Label label23;
		private System.Windows.Forms.Label label6;
		public System.Windows.Forms.RadioButton radioTypeDefault;
		public System.Windows.Forms.RadioButton radioTypeSingleBlog;
		public System.Windows.Forms.RadioButton radioTypeForumsOnly;
		public System.Windows.Forms.RadioButton radioTypeBlogsOnly;
		private System.ComponentModel.IContainer components;

		public CustomDataWizardPage()
		{
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();
		    // InitializeComponent sets the default "admin" before the handlers are attached, so
		    // CheckValid has not run yet. The page stays invalid until a field is edited.
		    this.IsValid = false; // Force false for user input
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if(disposing && components != null)
			{
				components.Dispose();
			}

			base.Dispose(disposing);
		}

		#region Component Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.txtAdminName = new System.Windows.Forms.TextBox();
			this.label3 = new System.Windows.Forms.Label();
			this.txtAdminEmail = new System.Windows.Forms.TextBox();
			this.label2 = new System.Windows.Forms.Label();
			this.txtAdminPwd = new System.Windows.Forms.TextBox();
			this.label1 = new System.Windows.Forms.Label();
			this.label4 = new System.Windows.Forms.Label();
			this.label5 = new System.Windows.Forms.Label();
			this.txtAdminConfirm = new System.Windows.Forms.TextBox();
			this.errorProviderPwd = new System.Windows.Forms.ErrorProvider();
			this.errorProviderConfirm = new System.Windows.Forms.ErrorProvider();
			this.errorProviderEmail = new System.Windows.Forms.ErrorProvider();
			this.errorProviderName = new System.Windows.Forms.ErrorProvider();
			this.label23 = new System.Windows.Forms.Label();
			this.label6 = new System.Windows.Forms.Label();
			this.radioTypeDefault = new System.Windows.Forms.RadioButton();
			this.radioTypeSingleBlog = new System.Windows.Forms.RadioButton();
			this.radioTypeForumsOnly = new System.Windows.Forms.RadioButton();
			this.radioTypeBlogsOnly = new System.Windows.Forms.RadioButton();
			this.panel1.SuspendLayout();
			this.SuspendLayout();
			// 
			// lblHeader
			// 
			this.lblHeader.Name = "lblHeader";
			this.lblHeader.TabIndex = 0;
			this.lblHeader.Text = "Website Configuration";
			// 
			// panel1
			// 
			this.panel1.Controls.Add(this.radioTypeBlogsOnly);
			this.panel1.Controls.Add(this.radioTypeForumsOnly);
			this.panel1.Controls.Add(this.radioTypeSingleBlog);
			this.panel1.Controls.Add(this.radioTypeDefault);
			this.panel1.Controls.Add(this.label6);
			this.panel1.Controls.Add(this.label23);
			this.panel1.Controls.Add(this.label5);
			this.panel1.Controls.Add(this.txtAdminConfirm);
			this.panel1.Controls.Add(this.label4);
			this.panel1.Controls.Add(this.label3);
			this.panel1.Controls.Add(this.txtAdminEmail);
			this.panel1.Controls.Add(this.label2);
			this.panel1.Controls.Add(this.txtAdminName);
			this.panel1.Controls.Add(this.label1);
			this.panel1.Controls.Add(this.txtAdminPwd);
			this.panel1.DockPadding.Bottom = 8;
			this.panel1.DockPadding.Left = 24;
			this.panel1.DockPadding.Right = 8;
			this.panel1.DockPadding.Top = 8;
			this.panel1.Name = "panel1";
			// 
			// lblInfo
			// 
			this.lblInfo.Name = "lblInfo";
			this.lblInfo.TabIndex = 1;
			this.lblInfo.Text = "Answer the questions below to finish configuring your Community Server";
			// 
			// txtAdminName
			// 
			this.txtAdminName.Location = new System.Drawing.Point(112, 32);
			this.txtAdminName.Name = "txtAdminName";
			this.txtAdminName.Size = new System.Drawing.Size(208, 20);
			this.txtAdminName.TabIndex = 7;
			this.txtAdminName.Text = "admin";
			this.txtAdminName.TextChanged += new System.EventHandler(this.CheckValid);
			// 
			// label3
			// 
			this.label3.Location = new System.Drawing.Point(8, 80);
			this.label3.Name = "label3";
			this.label3.Size = new System.Drawing.Size(96, 23);
			this.label3.TabIndex = 13;
			this.label3.Text = "Email address";
			this.label3.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// txtAdminEmail
			// 
			this.txtAdminEmail.Location = new System.Drawing.Point(112, 80);
			this.txtAdminEmail.Name = "txtAdminEmail";
			this.txtAdminEmail.Size = new System.Drawing.Size(208, 20);
			this.txtAdminEmail.TabIndex = 14;
			this.txtAdminEmail.Text = "";
			this.txtAdminEmail.TextChanged += new System.EventHandler(this.CheckValid);
			// 
			// label2
			// 
			this.label2.ImageAlign = System.Drawing.ContentAlignment.TopLeft;
			this.label2.Location = new System.Drawing.Point(8, 56);
			this.label2.Name = "label2";
			this.label2.Size = new System.Drawing.Size(96, 23);
			this.label2.TabIndex = 8;
			this.label2.Text = "Password";
			this.label2.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// txtAdminPwd
			// 
			this.txtAdminPwd.Location = new System.Drawing.Point(112, 56);
			this.txtAdminPwd.Name = "txtAdminPwd";
			this.txtAdminPwd.PasswordChar = '*';
			this.txtAdminPwd.Size = new System.Drawing.Size(70, 20);
			this.txtAdminPwd.TabIndex = 9;
			this.txtAdminPwd.Text = "";
			this.txtAdminPwd.TextChanged += new System.EventHandler(this.CheckValid);
			// 
			// label1
			// 
			this.label1.ImageAlign = System.Drawing.ContentAlignment.MiddleRight;
			this.label1.Location = new System.Drawing.Point(16, 32);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(88, 23);
			this.label1.TabIndex = 6;
			this.label1.Text = "User name";
			this.label1.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// label4
			// 
			this.label4.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.label4.ForeColor = System.Drawing.Color.Red;
			this.label4.Location = new System.Drawing.Point(360, 48);
			this.label4.Name = "label4";
			this.label4.Size = new System.Drawing.Size(104, 40);
			this.label4.TabIndex = 12;
			this.label4.Text = "Your password must be at least four characters long.";
			// 
			// label5
			// 
			this.label5.ImageAlign = System.Drawing.ContentAlignment.TopLeft;
			this.label5.Location = new System.Drawing.Point(192, 56);
			this.label5.Name = "label5";
			this.label5.Size = new System.Drawing.Size(48, 23);
			this.label5.TabIndex = 10;
			this.label5.Text = "Confirm";
			this.label5.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// txtAdminConfirm
			// 
			this.txtAdminConfirm.Location = new System.Drawing.Point(248, 56);
			this.txtAdminConfirm.Name = "txtAdminConfirm";
			this.txtAdminConfirm.PasswordChar = '*';
			this.txtAdminConfirm.Size = new System.Drawing.Size(70, 20);
			this.txtAdminConfirm.TabIndex = 11;
			this.txtAdminConfirm.Text = "";
			this.txtAdminConfirm.TextChanged += new System.EventHandler(this.CheckValid);
			// 
			// errorProviderPwd
			// 
			this.errorProviderPwd.BlinkStyle = System.Windows.Forms.ErrorBlinkStyle.NeverBlink;
			this.errorProviderPwd.ContainerControl = this;
			// 
			// errorProviderConfirm
			// 
			this.errorProviderConfirm.BlinkStyle = System.Windows.Forms.ErrorBlinkStyle.NeverBlink;
			this.errorProviderConfirm.ContainerControl = this;
			// 
			// errorProviderEmail
			// 
			this.errorProviderEmail.BlinkStyle = System.Windows.Forms.ErrorBlinkStyle.NeverBlink;
			this.errorProviderEmail.ContainerControl = this;
			// 
			// errorProviderName
			// 
			this.errorProviderName.BlinkStyle = System.Windows.Forms.ErrorBlinkStyle.NeverBlink;
			this.errorProviderName.ContainerControl = this;
			// 
			// label23
			// 
			this.label23.Font = new System.Drawing.Font("Verdana", 13F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((System.Byte)(0)));
			this.label23.ForeColor = System.Drawing.Color.FromArgb(((System.Byte)(145)), ((System.Byte)(115)), ((System.Byte)(63)));
			this.label23.Location = new System.Drawing.Point(8, 8);
			this.label23.Name = "label23";
			this.label23.Size = new System.Drawing.Size(250, 18);
			this.label23.TabIndex = 5;
			this.label23.Text = "Administrator Details";
			// 
			// label6
			// 
			this.label6.Enabled = false;
			this.label6.Font = new System.Drawing.Font("Verdana", 13F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((System.Byte)(0)));
			this.label6.ForeColor = System.Drawing.Color.FromArgb(((System.Byte)(145)), ((System.Byte)(115)), ((System.Byte)(63)));
			this.label6.Location = new System.Drawing.Point(8, 8);
			this.label6.Name = "label6";
			this.label6.Size = new System.Drawing.Size(250, 18);
			this.label6.TabIndex = 0;
			this.label6.Text = "Site Configuration";
			this.label6.Visible = false;
			// 
			// radioTypeDefault
			// 
			this.radioTypeDefault.Checked = true;
			this.radioTypeDefault.Enabled = false;
			this.radioTypeDefault.Location = new System.Drawing.Point(16, 32);
			this.radioTypeDefault.Name = "radioTypeDefault";
			this.radioTypeDefault.Size = new System.Drawing.Size(110, 24);
			this.radioTypeDefault.TabIndex = 1;
			this.radioTypeDefault.TabStop = true;
			this.radioTypeDefault.Text = "Full install";
			this.radioTypeDefault.Visible = false;
			// 
			// radioTypeSingleBlog
			// 
			this.radioTypeSingleBlog.Enabled = false;
			this.radioTypeSingleBlog.Location = new System.Drawing.Point(104, 32);
			this.radioTypeSingleBlog.Name = "radioTypeSingleBlog";
			this.radioTypeSingleBlog.Size = new System.Drawing.Size(80, 24);
			this.radioTypeSingleBlog.TabIndex = 2;
			this.radioTypeSingleBlog.Text = "Single Blog";
			this.radioTypeSingleBlog.Visible = false;
			// 
			// radioTypeForumsOnly
			// 
			this.radioTypeForumsOnly.Enabled = false;
			this.radioTypeForumsOnly.Location = new System.Drawing.Point(192, 32);
			this.radioTypeForumsOnly.Name = "radioTypeForumsOnly";
			this.radioTypeForumsOnly.Size = new System.Drawing.Size(88, 24);
			this.radioTypeForumsOnly.TabIndex = 3;
			this.radioTypeForumsOnly.Text = "Forums only";
			this.radioTypeForumsOnly.Visible = false;
			// 
			// radioTypeBlogsOnly
			// 
			this.radioTypeBlogsOnly.Enabled = false;
			this.radioTypeBlogsOnly.Location = new System.Drawing.Point(280, 32);
			this.radioTypeBlogsOnly.Name = "radioTypeBlogsOnly";
			this.radioTypeBlogsOnly.Size = new System.Drawing.Size(80, 24);
			this.radioTypeBlogsOnly.TabIndex = 4;
			this.radioTypeBlogsOnly.Text = "Blogs only";
			this.radioTypeBlogsOnly.Visible = false;
			// 
			// CustomDataWizardPage
			// 
			this.Name = "CustomDataWizardPage";
			this.panel1.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion


		protected override void CheckValid(object sender, EventArgs e)
		{
			// All four errors are cleared first, so an old error does not remain once its field is
			// fixed or an earlier check fails instead.
			errorProviderName.SetError(txtAdminName, String.Empty);
			errorProviderPwd.SetError(txtAdminPwd, String.Empty);
			errorProviderConfirm.SetError(txtAdminConfirm, String.Empty);
			errorProviderEmail.SetError(txtAdminEmail, String.Empty);

			if (txtAdminName.Text.Length == 0) 
			{
				this.IsValid = false;
				errorProviderName.SetError(txtAdminName, "Must specify a name");
				return;
			}

			if (!CheckPassword(txtAdminPwd.Text))
			{
				this.IsValid = false;
				errorProviderPwd.SetError(txtAdminPwd, "Invalid password");
				return;
			}

			// This is an exact, case-sensitive comparison. It is reached only after the length
			// check passes, so one error shows at a time.
			if (txtAdminPwd.Text != txtAdminConfirm.Text)
			{
				this.IsValid = false;
				errorProviderConfirm.SetError(txtAdminConfirm, "Passwords must match");
				return;
			}

			if (!CheckEmail(txtAdminEmail.Text))
			{
				this.IsValid = false;
				errorProviderEmail.SetError(txtAdminEmail, "Invalid email");
				return;
			}

			this.IsValid = true;
		}


		/// <summary>
		/// Only the length is checked: "abcd" passes and "abc" fails.
		/// </summary>
		private bool CheckPassword(string pwd)
		{
			return (pwd.Length >= 4);
		}

		private bool CheckEmail(string email)
		{
			// Anything shorter than six characters fails before the scan.
			if (email.Length < 6) {
				return false;
			}
			bool hasAt = false;
			bool hasDot = false;
			bool hasLetter = false;
			foreach (char c in email) {
				if (c == '@') {
					// A second '@' rejects the address at once.
					if (hasAt) {
						return false;
					}
					hasAt = true;
					// Resetting here means only dots and letters after the '@' count. "a.b@cd"
					// fails because no dot follows the '@'.
					hasDot = false;
					hasLetter = false;
				}
				else if (c == '.') {
					hasDot = true;
					hasLetter = false;
				}
				else if (Char.IsLetter(c)) {
					hasLetter = true;
				}
			}
			return (hasAt && hasDot && hasLetter);
		}
	}
}
