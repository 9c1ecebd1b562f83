using System;

namespace CommunityServerInstall.WebApplicationInstaller
{
	/// <summary>
	/// Tells which of the installation's actions has just finished.
	/// </summary>
	public class ActionFinishedEventArgs : EventArgs
	{
		private int actionIndex;
		private int totalActions;

		public ActionFinishedEventArgs(int actionIndex, int totalActions)
		{
			this.actionIndex = actionIndex;
			this.totalActions = totalActions;
		}

		public int ActionIndex
		{
			get { return actionIndex; }
		}

		public int TotalActions
		{
			get { return totalActions; }
		}
	}
}
