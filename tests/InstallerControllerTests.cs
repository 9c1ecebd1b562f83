/*
 * Checks the controller's rollback. Actions run in the order added, and when one throws, the
 * completed ones are undone newest first; the failing one gets no Undo and later ones never run.
 * RecordingAction appends every call to one shared list, and the test also reads the finished
 * events, the action log's outcomes and the install log.
 */
using System;
using System.Collections;
using System.IO;
using System.Xml;
using Xunit;

namespace CommunityServerInstall.WebApplicationInstaller.Tests
{
	/// <summary>
	/// How the controller runs the actions, and undoes them when one fails.
	/// </summary>
	public class InstallerControllerTests
	{
		/// <summary>
		/// Writes each call into a shared list; fails in Do when told to.
		/// </summary>
		private class RecordingAction : IAction
		{
			private string name;
			/// <summary>
			/// One list is handed to every instance, so it records the calls of all actions in the
			/// order they happen.
			/// </summary>
			private ArrayList calls;

			public RecordingAction(string name, ArrayList calls)
			{
				this.name = name;
				this.calls = calls;
			}

			public void Do(IDictionary bag)
			{
				calls.Add("do " + name);
				// The call is recorded before throwing, so the failing Do still appears in the
				// list.
				if (name == "failing")
				{
					throw new ApplicationException("failing action");
				}
			}

			public void Undo(IDictionary bag)
			{
				calls.Add("undo " + name);
			}
		}

		[Fact]
		public void AFailingActionUndoesTheCompletedOnesInReverseOrder()
		{
			string folder = StandIns.NewFolder();
			InstallerController controller = new InstallerController(Path.Combine(folder, "InstallLog.txt"), Path.Combine(folder, "ActionLog.xml"));
			ArrayList calls = new ArrayList();
			ArrayList finished = new ArrayList();
			// ActionIndex counts from zero. Of four actions the third fails, so only indexes 0 and
			// 1 report finished.
			controller.ActionFinished += delegate(object sender, ActionFinishedEventArgs e) { finished.Add(e.ActionIndex + "/" + e.TotalActions); };
			foreach (string name in new string[] { "first", "second", "failing", "never" })
			{
				controller.AddAction(new RecordingAction(name, calls));
			}
			controller.Install();

			Assert.True(controller.ErrorOccuredDuringInstallation);
			Assert.Equal(new object[] { "do first", "do second", "do failing", "undo second", "undo first" }, calls.ToArray());
			Assert.Equal(new object[] { "0/4", "1/4" }, finished.ToArray());
			XmlDocument actionLog = new XmlDocument();
			actionLog.Load(Path.Combine(folder, "ActionLog.xml"));
			string outcomes = "";
			foreach (XmlElement action in actionLog.DocumentElement.ChildNodes)
			{
				outcomes += action.GetAttribute("outcome") + " ";
			}
			// The action log has one element per started action, so the action named never has
			// none. The concatenation leaves a trailing space.
			Assert.Equal("undone undone failed ", outcomes);
			// Trace listeners can buffer, so flushing puts the exception text into the install log
			// before it is read.
			System.Diagnostics.Trace.Flush();
			Assert.Contains("failing action", File.ReadAllText(Path.Combine(folder, "InstallLog.txt")));
		}
	}
}
