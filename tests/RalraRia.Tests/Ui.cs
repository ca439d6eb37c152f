using System;
using System.Collections;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using RalraRia;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace RalraRia.Tests
{
	/// <summary>
	/// Starts the program once as Launcher does (MainForm.Run on its own thread) and runs test code
	/// on that thread, where the forms and the board's timer live.
	/// </summary>
	public static class Ui
	{
		static Ui()
		{
			Thread thread = new Thread(MainForm.Run);
			thread.IsBackground = true;
			thread.Start();
			while(MainForm.mainForm==null || !MainForm.mainForm.IsHandleCreated)
				Thread.Sleep(50);
		}

		public static MainForm Main
		{
			get{return MainForm.mainForm;}
		}

		public static void Do(Action action)
		{
			Main.Invoke(action);
		}

		/// <summary>
		/// Runs action on the UI thread while each dialog that opens is handed to answer, which
		/// must close it; returns the dialogs in the order they opened. answer runs from the
		/// message queue, so the dialogs it opens in turn are answered too.
		/// </summary>
		public static ArrayList Do(Action action, Action<Form> answer)
		{
			ArrayList seen = new ArrayList();
			Do(delegate
			{
				System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer();
				timer.Interval = 100;
				timer.Tick += delegate
				{
					foreach(Form f in Application.OpenForms)
					{
						if(f!=Main && f.Visible && !seen.Contains(f))
						{
							seen.Add(f);
							f.BeginInvoke(answer, f);
							break;
						}
					}
				};
				timer.Enabled = true;
				try
				{
					action();
				}
				finally
				{
					timer.Dispose();
				}
			});
			return seen;
		}

		public static object Call(object target, string name, params object[] args)
		{
			return target.GetType().GetMethod(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).Invoke(target, args);
		}

		public static object Field(object target, string name)
		{
			return target.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(target);
		}
	}
}
