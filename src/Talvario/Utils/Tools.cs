using System;
using System.Text;
using System.Runtime.InteropServices;
using System.Timers;
using System.Windows.Forms;
using System.ComponentModel;
using Microsoft.WindowsCE.Forms;

namespace Talvario.Utils
{
	/// <summary>
	/// Summary description for Tools.
	/// </summary>
	public sealed class Tools
	{
		private Tools()
		{
		}

		public static void MessageBoxShow(string text, string caption)
		{
			MessageBox.Show(text, caption, MessageBoxButtons.OK, MessageBoxIcon.Information, MessageBoxDefaultButton.Button1);
		}
		public static void MessageBoxShow(string text)
		{
			MessageBoxShow(text, "Information");
		}


		/// <summary>
		/// UTF-8 conversion with flush set to true, so the whole string is encoded in a single
		/// call.
		/// </summary>
		private byte[] StringToBytes(string data)
		{
			Encoder UTF8encoder = Encoding.UTF8.GetEncoder();
			char[] chars = data.ToCharArray();
			int cnt = UTF8encoder.GetByteCount(chars, 0, chars.Length, true);
			byte[] bytes = new byte[cnt];
			UTF8encoder.GetBytes(chars, 0, chars.Length, bytes, 0, true);
			return bytes;
		}

		private string BytesToString(byte[] bytes)
		{
			Decoder UTF8decoder = Encoding.UTF8.GetDecoder();
			int charCount = UTF8decoder.GetCharCount(bytes, 0, bytes.Length);
			char[] chars = new char[charCount];
			UTF8decoder.GetChars(bytes, 0, bytes.Length, chars, 0);
			return new string(chars);
		}

		public class CustomInputPanel
		{
			// InputPanel class available as of CF 2.0 and up only
			IComponent thePanel;

			public CustomInputPanel(Form parentForm)
			{
				// MainMenu class must defined for SIP to work
				// if Form.Menu is valid the CustomInputPanel will work as well
				// the MainMenu can be not visible.
				parentForm.Menu = new MainMenu();

				// create input panel instance
				thePanel = new InputPanel();

				// show panel the first time to fully initialize it
				// good advice when used in the control focus changed event
				Show();
			}

			public void Hide()
			{
				((InputPanel)thePanel).Enabled = false;
			}

			public void Show()
			{
				((InputPanel)thePanel).Enabled = true;
			}
		}

        public class URLEncode 
        {
            public static String Encode (String str, Encoding e) {
                if (str == null)
                    return null;
                byte[] bytes = UrlEncodeToBytes(str, e);
                // The result contains only ASCII, so decoding it as ASCII loses nothing.
                return Encoding.ASCII.GetString(bytes, 0, bytes.Length);
            }

            public static byte[] UrlEncodeToBytes(String str, Encoding e) {
                if (str == null)
                    return null;
                byte[] bytes = e.GetBytes(str);
                return UrlEncodeBytesToBytesInternal(bytes, 0, bytes.Length, false);
            }
            // This method is the one that finally does encoding.
            static byte[] UrlEncodeBytesToBytesInternal(byte[] bytes, int offset, int count, bool alwaysCreateReturnValue) {
                int cSpaces = 0;
                int cUnsafe = 0;

                // count spaces and chars that need escaping
                for (int i=0; i < count; i++) {
                    // Each byte is tested as a char, so every byte above 0x7F counts as unsafe and
                    // gets escaped.
                    char ch = (char)bytes[offset + i];

                    if (ch == ' ')
                        cSpaces++;
                    else if (!IsSafe(ch))
                        cUnsafe++;
                }

                // nothing to encode and no copy wanted
                if (!alwaysCreateReturnValue && cSpaces == 0 && cUnsafe == 0)
                    return bytes;

                // Go through the bytes, and construct the new byte[]
                byte[] buf = new byte[count + cUnsafe*2];

                int pos = 0;

                for (int i=0; i < count; i++) {
                    byte b = bytes[offset + i];
                    char ch = (char)b;

                    if (IsSafe(ch)) {
                        buf[pos++] = b;
                    }
                    else if (ch == ' ') {
                        buf[pos++] = (byte)'+';
                    }
                    else {
                        buf[pos++] = (byte)'%';
                        // Hex digits are lower case: byte 0xE9 becomes "%e9".
                        buf[pos++] = (byte)IntToHex((b >> 4) & 0xf);
                        buf[pos++] = (byte)IntToHex(b & 0x0f);
                    }
                }

                return buf;
            }

            private static char IntToHex(int n) {
                if (n <= 9)
                    return (char) (n + (int) '0');
                else {
                    return (char) (n - 10 + (int) 'a');
                }
            }

            // Set of safe chars, from RFC 1738.4 minus '+'
            private static bool IsSafe(char ch) {
                if (ch >= 'a' && ch <= 'z' || ch >= 'A' && ch <= 'Z' || ch >= '0' && ch <= '9')
                    return true;

                switch (ch) {
                    case '-':
                    case '_':
                    case '.':
                    case '!':
                    case '*':
                    case '\'':
                    case '(':
                    case ')':
                        return true;
            }

                return false;
            }

        }   // class URLEncode


        public class InternetExplorer
        {
            #region windows structures
            [DllImport("coredll", EntryPoint="CreateProcess", SetLastError=true)]
            internal static extern int CreateProcessCE(
                string pszImageName,	// pointer to name of executable module
                string pszCmdLine,		// pointer to command line string
                IntPtr psaProcess,		// pointer to process security attributes
                IntPtr psaThread,		// pointer to thread security attributes
                int fInheritHandles,	// handle inheritance flag
                int fdwCreate,			// creation flags
                IntPtr pvEnvironment,	// pointer to new environment block
                IntPtr pszCurDir,		// pointer to current directory name
                IntPtr psiStartInfo,	// pointer to STARTUPINFO
                PROCESS_INFORMATION pi	// pointer to PROCESS_INFORMATION
                );

            [DllImport("coredll", SetLastError=true)]
            internal static extern int CloseHandle(IntPtr hObject);

            [StructLayout(LayoutKind.Sequential)]
            internal sealed class PROCESS_INFORMATION
            {
                public IntPtr hProcess =  IntPtr.Zero;	// handle to newly created process
                public IntPtr hThread = IntPtr.Zero;	// handle to newly created thread
                public int  dwProcessID = 0;	// global process identifier
                public int dwThreadID = 0;	// global thread identifier
            }

            #endregion windows structures

            public static void Show(string url)
            {
                try
                {
                    string iePath = @"\Windows\iexplore.exe";
                    CloseHandle(CreateProcess(iePath, url));
                }
                catch (Exception ex)
                {
                    Tools.MessageBoxShow(ex.Message);
                }
            }
            public static void ShowHelp(string url)
            {
                try
                {
                    string iePath = @"\Windows\peghelp.exe";
                    // The help viewer is opened at the "Main_Contents" anchor of the given file.
                    CloseHandle(CreateProcess(iePath, url + "#Main_Contents"));
                }
                catch (Exception ex)
                {
                    Tools.MessageBoxShow(ex.Message);
                }
            }


            static IntPtr CreateProcess(string FileName, string CommandLine)
            {
                // For inizialization
                PROCESS_INFORMATION pi = new PROCESS_INFORMATION();

                // Start process
                int result = CreateProcessCE(FileName, CommandLine, IntPtr.Zero, IntPtr.Zero,	0, 0, IntPtr.Zero,
                    IntPtr.Zero,  IntPtr.Zero, pi);

                // Raise exception if failed
                if (result == 0) throw new Exception("Cannot execute: " + FileName);
                CloseHandle(pi.hThread);

                // Return process handle
                return pi.hProcess;
            }

        }  // Class

    }
}
