/*
 * Runs the added IAction steps in order on one shared Hashtable, through which earlier steps pass
 * data to later ones. Each step gets an entry in an XML action log marked done, failed or undone.
 * The first exception stops the run and undoes the completed steps in reverse order.
 * InstallationFinished fires whether or not a step failed.
 */
using System;
using System.Collections;
using System.Diagnostics;
using System.Xml;

namespace CommunityServerInstall.WebApplicationInstaller
{
	/// <summary>
	/// Runs the installation's actions in order on one state bag, and undoes the completed ones when an action fails.
	/// </summary>
	public class InstallerController
	{
		public delegate void ActionFinishedEventHandler(object sender, ActionFinishedEventArgs e);
		public delegate void InstallationFinishedEventHandler(object sender, EventArgs e);

		public event ActionFinishedEventHandler ActionFinished;
		public event InstallationFinishedEventHandler InstallationFinished;

		private Hashtable stateBag = new Hashtable();
		private ArrayList actions = new ArrayList();
		private string actionLogFileName;
		private bool errorOccuredDuringInstallation;

		public InstallerController()
		{
		}

		public InstallerController(string logFileName, string actionLogFileName)
		{
			this.actionLogFileName = actionLogFileName;
			// Trace.Listeners is process-wide, so every Trace.WriteLine in the process also goes
			// to this file.
			Trace.Listeners.Add(new TextWriterTraceListener(logFileName));
		}

		public Hashtable StateBag
		{
			get { return stateBag; }
		}

		public bool ErrorOccuredDuringInstallation
		{
			get { return errorOccuredDuringInstallation; }
		}

		public void AddAction(IAction action)
		{
			actions.Add(action);
		}

		public void Install()
		{
			XmlDocument actionLog = new XmlDocument();
			actionLog.AppendChild(actionLog.CreateElement("actions"));
			for (int index = 0; index < actions.Count; index++)
			{
				IAction action = (IAction)actions[index];
				XmlElement entry = actionLog.CreateElement("action");
				entry.SetAttribute("name", action.GetType().Name);
				// The entry is appended before Do runs, so its child index equals the action's
				// index, which Undo uses to mark entries.
				actionLog.DocumentElement.AppendChild(entry);
				Trace.WriteLine("Running " + action.GetType().Name);
				try
				{
					action.Do(stateBag);
				}
				catch (Exception e)
				{
					errorOccuredDuringInstallation = true;
					entry.SetAttribute("outcome", "failed");
					Trace.WriteLine(e.ToString());
					// The failed step itself is not undone; if the first step fails, index - 1 is
					// -1 and nothing is undone.
					Undo(index - 1, actionLog);
					break;
				}
				entry.SetAttribute("outcome", "done");
				if (ActionFinished != null)
				{
					// The index is zero-based: the third of five steps reports (2, 5).
					ActionFinished(this, new ActionFinishedEventArgs(index, actions.Count));
				}
			}
			if (actionLogFileName != null)
			{
				actionLog.Save(actionLogFileName);
			}
			if (InstallationFinished != null)
			{
				InstallationFinished(this, EventArgs.Empty);
			}
		}

		private void Undo(int lastCompleted, XmlDocument actionLog)
		{
			for (int index = lastCompleted; index >= 0; index--)
			{
				Trace.WriteLine("Undoing " + actions[index].GetType().Name);
				try
				{
					((IAction)actions[index]).Undo(stateBag);
					((XmlElement)actionLog.DocumentElement.ChildNodes[index]).SetAttribute("outcome", "undone");
				}
				catch (Exception e)
				{
					// A failing Undo is only traced; earlier steps are still undone, and this
					// entry keeps its outcome of done.
					Trace.WriteLine(e.ToString());
				}
			}
		}
	}
}
