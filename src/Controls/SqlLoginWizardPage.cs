/*
 * Collects how the web application logs in to its database and who owns the database objects,
 * through public controls that the form reads. Windows authentication and dbo ownership start out
 * selected.
 */
using System;

namespace CommunityServerInstall.WebApplicationInstaller.Controls
{
	/// <summary>
	/// How the web application logs in to its database, and who owns the database's objects.
	/// </summary>
	public class SqlLoginWizardPage : BaseWizardPageControl
	{
		public System.Windows.Forms.RadioButton optForumLoginTrusted;
		public System.Windows.Forms.RadioButton optForumLoginSql;
		private System.Windows.Forms.Label labelUserName;
		public System.Windows.Forms.TextBox txtSqlLoginUserName;
		private System.Windows.Forms.Label labelPassword;
		public System.Windows.Forms.TextBox txtSqlLoginPassword;
		public System.Windows.Forms.CheckBox cbxCreateNew;
		/// <summary>
		/// The owner radio buttons sit in their own panel so they form a group apart from the two
		/// login radio buttons.
		/// </summary>
		private System.Windows.Forms.Panel panelOwner;
		public System.Windows.Forms.RadioButton btnDboOwned;
		public System.Windows.Forms.RadioButton btnUserOwned;

		public SqlLoginWizardPage()
		{
			InitializeComponent();
		}

		private void InitializeComponent()
		{
			this.optForumLoginTrusted = new System.Windows.Forms.RadioButton();
			this.optForumLoginSql = new System.Windows.Forms.RadioButton();
			this.labelUserName = new System.Windows.Forms.Label();
			this.txtSqlLoginUserName = new System.Windows.Forms.TextBox();
			this.labelPassword = new System.Windows.Forms.Label();
			this.txtSqlLoginPassword = new System.Windows.Forms.TextBox();
			this.cbxCreateNew = new System.Windows.Forms.CheckBox();
			this.panelOwner = new System.Windows.Forms.Panel();
			this.btnDboOwned = new System.Windows.Forms.RadioButton();
			this.btnUserOwned = new System.Windows.Forms.RadioButton();
			this.panel1.SuspendLayout();
			this.panelOwner.SuspendLayout();
			this.SuspendLayout();
			// 
			// lblHeader
			// 
			this.lblHeader.Text = "SQL Server Login";
			// 
			// lblInfo
			// 
			this.lblInfo.Text = "Choose how the web application logs in to its database.";
			// 
			// panel1
			// 
			this.panel1.Controls.Add(this.optForumLoginTrusted);
			this.panel1.Controls.Add(this.optForumLoginSql);
			this.panel1.Controls.Add(this.labelUserName);
			this.panel1.Controls.Add(this.txtSqlLoginUserName);
			this.panel1.Controls.Add(this.labelPassword);
			this.panel1.Controls.Add(this.txtSqlLoginPassword);
			this.panel1.Controls.Add(this.cbxCreateNew);
			this.panel1.Controls.Add(this.panelOwner);
			// 
			// optForumLoginTrusted
			// 
			this.optForumLoginTrusted.Checked = true;
			this.optForumLoginTrusted.Location = new System.Drawing.Point(16, 8);
			this.optForumLoginTrusted.Name = "optForumLoginTrusted";
			this.optForumLoginTrusted.Size = new System.Drawing.Size(400, 24);
			this.optForumLoginTrusted.TabIndex = 0;
			this.optForumLoginTrusted.Text = "The ASP.NET account, with Windows authentication";
			// 
			// optForumLoginSql
			// 
			this.optForumLoginSql.Location = new System.Drawing.Point(16, 32);
			this.optForumLoginSql.Name = "optForumLoginSql";
			this.optForumLoginSql.Size = new System.Drawing.Size(400, 24);
			this.optForumLoginSql.TabIndex = 1;
			this.optForumLoginSql.Text = "A SQL Server login";
			// 
			// labelUserName
			// 
			this.labelUserName.Location = new System.Drawing.Point(32, 60);
			this.labelUserName.Name = "labelUserName";
			this.labelUserName.Size = new System.Drawing.Size(104, 20);
			this.labelUserName.TabIndex = 2;
			this.labelUserName.Text = "Login name";
			// 
			// txtSqlLoginUserName
			// 
			this.txtSqlLoginUserName.Location = new System.Drawing.Point(144, 60);
			this.txtSqlLoginUserName.Name = "txtSqlLoginUserName";
			this.txtSqlLoginUserName.Size = new System.Drawing.Size(200, 20);
			this.txtSqlLoginUserName.TabIndex = 3;
			// 
			// labelPassword
			// 
			this.labelPassword.Location = new System.Drawing.Point(32, 84);
			this.labelPassword.Name = "labelPassword";
			this.labelPassword.Size = new System.Drawing.Size(104, 20);
			this.labelPassword.TabIndex = 4;
			this.labelPassword.Text = "Password";
			// 
			// txtSqlLoginPassword
			// 
			this.txtSqlLoginPassword.Location = new System.Drawing.Point(144, 84);
			this.txtSqlLoginPassword.Name = "txtSqlLoginPassword";
			this.txtSqlLoginPassword.PasswordChar = '*';
			this.txtSqlLoginPassword.Size = new System.Drawing.Size(200, 20);
			this.txtSqlLoginPassword.TabIndex = 5;
			// 
			// cbxCreateNew
			// 
			this.cbxCreateNew.Location = new System.Drawing.Point(144, 108);
			this.cbxCreateNew.Name = "cbxCreateNew";
			this.cbxCreateNew.Size = new System.Drawing.Size(200, 24);
			this.cbxCreateNew.TabIndex = 6;
			this.cbxCreateNew.Text = "Create a new login";
			// 
			// panelOwner
			// 
			this.panelOwner.Controls.Add(this.btnDboOwned);
			this.panelOwner.Controls.Add(this.btnUserOwned);
			this.panelOwner.Location = new System.Drawing.Point(16, 140);
			this.panelOwner.Name = "panelOwner";
			this.panelOwner.Size = new System.Drawing.Size(440, 52);
			this.panelOwner.TabIndex = 7;
			// 
			// btnDboOwned
			// 
			this.btnDboOwned.Checked = true;
			this.btnDboOwned.Location = new System.Drawing.Point(0, 0);
			this.btnDboOwned.Name = "btnDboOwned";
			this.btnDboOwned.Size = new System.Drawing.Size(400, 24);
			this.btnDboOwned.TabIndex = 0;
			this.btnDboOwned.Text = "The database's objects are owned by dbo";
			// 
			// btnUserOwned
			// 
			this.btnUserOwned.Location = new System.Drawing.Point(0, 24);
			this.btnUserOwned.Name = "btnUserOwned";
			this.btnUserOwned.Size = new System.Drawing.Size(400, 24);
			this.btnUserOwned.TabIndex = 1;
			this.btnUserOwned.Text = "The database's objects are owned by the SQL Server login";
			// 
			// SqlLoginWizardPage
			// 
			this.Name = "SqlLoginWizardPage";
			this.panel1.ResumeLayout(false);
			this.panelOwner.ResumeLayout(false);
			this.ResumeLayout(false);
		}
	}
}
