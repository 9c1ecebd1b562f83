/*
 * Collects the SQL Server, the login method the wizard uses and the new database's name in public
 * controls that the form reads. It starts with Windows authentication selected, "localhost" as the
 * server, "sa" as the SQL user name and the password masked.
 */
using System;

namespace CommunityServerInstall.WebApplicationInstaller.Controls
{
	/// <summary>
	/// The SQL Server to install on, how the wizard logs in to it, and the new database's name.
	/// </summary>
	public class SqlConnectionWizardPage : BaseWizardPageControl
	{
		private System.Windows.Forms.Label labelServer;
		public System.Windows.Forms.TextBox dbServerName;
		public System.Windows.Forms.RadioButton sqlAuthenticationWindows;
		public System.Windows.Forms.RadioButton sqlAuthenticationSQL;
		private System.Windows.Forms.Label labelUsername;
		public System.Windows.Forms.TextBox sqlUsername;
		private System.Windows.Forms.Label labelPassword;
		public System.Windows.Forms.TextBox sqlPassword;
		private System.Windows.Forms.Label labelDatabase;
		public System.Windows.Forms.TextBox dbName;

		public SqlConnectionWizardPage()
		{
			InitializeComponent();
		}

		private void InitializeComponent()
		{
			this.labelServer = new System.Windows.Forms.Label();
			this.dbServerName = new System.Windows.Forms.TextBox();
			this.sqlAuthenticationWindows = new System.Windows.Forms.RadioButton();
			this.sqlAuthenticationSQL = new System.Windows.Forms.RadioButton();
			this.labelUsername = new System.Windows.Forms.Label();
			this.sqlUsername = new System.Windows.Forms.TextBox();
			this.labelPassword = new System.Windows.Forms.Label();
			this.sqlPassword = new System.Windows.Forms.TextBox();
			this.labelDatabase = new System.Windows.Forms.Label();
			this.dbName = new System.Windows.Forms.TextBox();
			this.panel1.SuspendLayout();
			this.SuspendLayout();
			// 
			// lblHeader
			// 
			this.lblHeader.Text = "SQL Server Connection";
			// 
			// lblInfo
			// 
			this.lblInfo.Text = "The wizard logs in to this server to create the database.";
			// 
			// panel1
			// 
			this.panel1.Controls.Add(this.labelServer);
			this.panel1.Controls.Add(this.dbServerName);
			this.panel1.Controls.Add(this.sqlAuthenticationWindows);
			this.panel1.Controls.Add(this.sqlAuthenticationSQL);
			this.panel1.Controls.Add(this.labelUsername);
			this.panel1.Controls.Add(this.sqlUsername);
			this.panel1.Controls.Add(this.labelPassword);
			this.panel1.Controls.Add(this.sqlPassword);
			this.panel1.Controls.Add(this.labelDatabase);
			this.panel1.Controls.Add(this.dbName);
			// 
			// labelServer
			// 
			this.labelServer.Location = new System.Drawing.Point(16, 8);
			this.labelServer.Name = "labelServer";
			this.labelServer.Size = new System.Drawing.Size(120, 20);
			this.labelServer.TabIndex = 0;
			this.labelServer.Text = "Server";
			// 
			// dbServerName
			// 
			this.dbServerName.Location = new System.Drawing.Point(144, 8);
			this.dbServerName.Name = "dbServerName";
			this.dbServerName.Size = new System.Drawing.Size(200, 20);
			this.dbServerName.TabIndex = 1;
			this.dbServerName.Text = "localhost";
			// 
			// sqlAuthenticationWindows
			// 
			this.sqlAuthenticationWindows.Checked = true;
			this.sqlAuthenticationWindows.Location = new System.Drawing.Point(16, 36);
			this.sqlAuthenticationWindows.Name = "sqlAuthenticationWindows";
			this.sqlAuthenticationWindows.Size = new System.Drawing.Size(300, 24);
			this.sqlAuthenticationWindows.TabIndex = 2;
			this.sqlAuthenticationWindows.Text = "Windows authentication";
			// 
			// sqlAuthenticationSQL
			// 
			this.sqlAuthenticationSQL.Location = new System.Drawing.Point(16, 60);
			this.sqlAuthenticationSQL.Name = "sqlAuthenticationSQL";
			this.sqlAuthenticationSQL.Size = new System.Drawing.Size(300, 24);
			this.sqlAuthenticationSQL.TabIndex = 3;
			this.sqlAuthenticationSQL.Text = "SQL Server authentication";
			// 
			// labelUsername
			// 
			this.labelUsername.Location = new System.Drawing.Point(32, 88);
			this.labelUsername.Name = "labelUsername";
			this.labelUsername.Size = new System.Drawing.Size(104, 20);
			this.labelUsername.TabIndex = 4;
			this.labelUsername.Text = "User name";
			// 
			// sqlUsername
			// 
			this.sqlUsername.Location = new System.Drawing.Point(144, 88);
			this.sqlUsername.Name = "sqlUsername";
			this.sqlUsername.Size = new System.Drawing.Size(200, 20);
			this.sqlUsername.TabIndex = 5;
			this.sqlUsername.Text = "sa";
			// 
			// labelPassword
			// 
			this.labelPassword.Location = new System.Drawing.Point(32, 112);
			this.labelPassword.Name = "labelPassword";
			this.labelPassword.Size = new System.Drawing.Size(104, 20);
			this.labelPassword.TabIndex = 6;
			this.labelPassword.Text = "Password";
			// 
			// sqlPassword
			// 
			this.sqlPassword.Location = new System.Drawing.Point(144, 112);
			this.sqlPassword.Name = "sqlPassword";
			this.sqlPassword.PasswordChar = '*';
			this.sqlPassword.Size = new System.Drawing.Size(200, 20);
			this.sqlPassword.TabIndex = 7;
			// 
			// labelDatabase
			// 
			this.labelDatabase.Location = new System.Drawing.Point(16, 144);
			this.labelDatabase.Name = "labelDatabase";
			this.labelDatabase.Size = new System.Drawing.Size(120, 20);
			this.labelDatabase.TabIndex = 8;
			this.labelDatabase.Text = "New database name";
			// 
			// dbName
			// 
			this.dbName.Location = new System.Drawing.Point(144, 144);
			this.dbName.Name = "dbName";
			this.dbName.Size = new System.Drawing.Size(200, 20);
			this.dbName.TabIndex = 9;
			this.dbName.Text = "WebApplication";
			// 
			// SqlConnectionWizardPage
			// 
			this.Name = "SqlConnectionWizardPage";
			this.panel1.ResumeLayout(false);
			this.ResumeLayout(false);
		}
	}
}
