using System;
using System.Drawing;
using System.Windows.Forms;

namespace CommunityServerInstall.WebApplicationInstaller.Controls
{
	/// <summary>
	/// A page of the wizard: a header, a line of information and a panel for the page's own controls.
	/// </summary>
	public class BaseWizardPageControl : System.Windows.Forms.UserControl
	{
		protected System.Windows.Forms.Label lblHeader;
		protected System.Windows.Forms.Label lblInfo;
		protected System.Windows.Forms.Panel panel1;
		private bool isValid = true;

		public event EventHandler IsValidChanged;

		public BaseWizardPageControl()
		{
			InitializeComponent();
		}

		public bool IsValid
		{
			get { return isValid; }
			set
			{
				if (isValid != value)
				{
					isValid = value;
					if (IsValidChanged != null)
					{
						IsValidChanged(this, EventArgs.Empty);
					}
				}
			}
		}

		/// <summary>
		/// Pages with fields to check override this; a page without any is always valid.
		/// </summary>
		protected virtual void CheckValid(object sender, EventArgs e)
		{
			this.IsValid = true;
		}

		private void InitializeComponent()
		{
			this.lblHeader = new System.Windows.Forms.Label();
			this.lblInfo = new System.Windows.Forms.Label();
			this.panel1 = new System.Windows.Forms.Panel();
			this.SuspendLayout();
			// 
			// lblHeader
			// 
			this.lblHeader.Dock = System.Windows.Forms.DockStyle.Top;
			this.lblHeader.Font = new System.Drawing.Font("Verdana", 13F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Pixel);
			this.lblHeader.Size = new System.Drawing.Size(486, 24);
			// 
			// lblInfo
			// 
			this.lblInfo.Dock = System.Windows.Forms.DockStyle.Top;
			this.lblInfo.Size = new System.Drawing.Size(486, 32);
			// 
			// panel1
			// 
			this.panel1.Dock = System.Windows.Forms.DockStyle.Fill;
			this.panel1.TabIndex = 2;
			// 
			// BaseWizardPageControl
			// 
			this.Controls.Add(this.panel1);
			this.Controls.Add(this.lblInfo);
			this.Controls.Add(this.lblHeader);
			this.Size = new System.Drawing.Size(486, 260);
			this.ResumeLayout(false);
		}
	}
}
