using System;
using System.Runtime.InteropServices;

namespace Talvario.Utils
{
	/// <summary>
	/// Plays a sound only on Windows CE; on other platforms no player is made and Play does
	/// nothing.
	/// </summary>
	public class Sound
	{
		abstract class SoundBase
		{
			public abstract void Play();
		}

		class SoundDesktop : SoundBase
		{
			public override void Play()
			{
			}
		}

		class SoundCE : SoundBase
		{
			[DllImport("CoreDll.DLL", EntryPoint="PlaySound", SetLastError=true)] 
			private static extern int WCE_PlaySound(string szSound, IntPtr hMod, int flags);

			[DllImport("CoreDll.DLL", EntryPoint="PlaySound", SetLastError=true)] 
			private static extern int WCE_PlaySoundBytes(byte[] szSound, IntPtr hMod, int flags);

			enum Flags : int
			{ 
				SND_SYNC		= 0x0000, /* play synchronously (default) */
				SND_ASYNC		= 0x0001, /* play asynchronously */
				SND_NODEFAULT	= 0x0002, /* don't use default sound */
				SND_MEMORY		= 0x0004, /* lpszSoundName points to a memory file */
				SND_LOOP		= 0x0008, /* loop the sound until next sndPlaySound */
				SND_NOSTOP		= 0x0010, /* don't stop any currently playing sound */
				SND_NOWAIT		= 0x00002000, /* don't wait if the driver is busy */
				SND_ALIAS		= 0x00010000, /* name is a registry alias */
				SND_ALIAS_ID	= 0x00110000, /* alias is a predefined ID */
				SND_FILENAME	= 0x00020000, /* name is file name */
				SND_RESOURCE	= 0x00040004 /* name is resource name or atom */ 
			}

			byte[] m_soundBytes;
			string m_fileName;

			public SoundCE(string fileName)
			{
				this.m_fileName = fileName;
			}

			public SoundCE(System.IO.Stream stream)
			{
				m_soundBytes = new byte[stream.Length];
				// The whole stream is read from its start position into memory, so it must be
				// seekable and report its Length.
				stream.Read(m_soundBytes, 0, (int)stream.Length);
			}

			public override void Play()
			{
				if (m_fileName != null) 
				{
					// SND_ASYNC returns at once; SND_MEMORY plays m_soundBytes as a complete
					// in-memory sound file.
					WCE_PlaySound(m_fileName, (IntPtr)0, (int)(Flags.SND_ASYNC | Flags.SND_FILENAME));
				}
				else 
				{
					WCE_PlaySoundBytes(m_soundBytes, (IntPtr)0, (int)(Flags.SND_ASYNC | Flags.SND_MEMORY));
				}
			}
		}

		SoundBase sound = null;
		
		public Sound(string fileName)
		{
			if (RalraRia.MainForm.WINCE) 
            {
				sound = new SoundCE(fileName);
			}
		}

		public Sound(System.IO.Stream stream)
		{
			if (RalraRia.MainForm.WINCE) 
            {
				sound = new SoundCE(stream);
			}
		}

		public void Play() 
		{
            // The user's "Play sounds" option is checked at every call, so turning it off takes
            // effect straight away.
            if (sound != null && RalraRia.AppSettings.PlaySounds)
			{
				sound.Play();
			}
		}
	}
}
