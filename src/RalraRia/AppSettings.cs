using System;
using System.IO;
using System.Reflection;

namespace RalraRia
{
	/// <summary>
	/// The user's options, the stored high scores and the licence state. The options and high
	/// scores are kept as name=value lines in RalraRia.settings beside RalraRia.exe, loaded on
	/// first use and saved by Update.
	/// </summary>
	public static class AppSettings
	{
		/// <summary>
		/// Combo indices: 0 Human, 1 AI Beginner, 2 AI Advanced, 3 AI Expert.
		/// </summary>
		public static int WhitePlayer = 0;
		public static int RedPlayer = 1;
		/// <summary>
		/// 0 Rotation, 1 Fade out.
		/// </summary>
		public static int AnimType = 0;
		public static bool PlaySounds = true;
		public static bool AnimatePawns = true;
		public static bool ShowAvailableMoves = true;
		public static bool ShowOpponentMoves = true;
		public static string HighScores = "";

		/// <summary>
		/// No registration key is issued for this copy, so it stays unregistered.
		/// </summary>
		public static bool Registered
		{
			get{return false;}
		}

		private static readonly string fileName = Path.Combine(
			Path.GetDirectoryName(new Uri(Assembly.GetExecutingAssembly().CodeBase).LocalPath), "RalraRia.settings");

		/// <summary>
		/// A missing or unreadable file leaves the defaults.
		/// </summary>
		static AppSettings()
		{
			try
			{
				foreach(string line in File.ReadAllLines(fileName))
				{
					int eq = line.IndexOf('=');
					FieldInfo field = typeof(AppSettings).GetField(line.Substring(0, eq));
					field.SetValue(null, Convert.ChangeType(line.Substring(eq+1), field.FieldType));
				}
			}
			catch
			{
			}
		}

		public static void Update()
		{
			StreamWriter writer = new StreamWriter(fileName);
			foreach(FieldInfo field in typeof(AppSettings).GetFields(BindingFlags.Public | BindingFlags.Static))
				writer.WriteLine(field.Name + "=" + field.GetValue(null));
			writer.Close();
		}
	}
}
