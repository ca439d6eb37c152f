/*
 * Keeps the high-score table as one shared list, sorted by Total from highest down and holding at
 * most nine entries. The list is read lazily from the AppSettings.HighScores string by running the
 * storage chain backwards: Base64, then a checksummed and byte-inverted block, then binary
 * records. Add and Clear write the whole list back through the same chain in the forward direction
 * and call AppSettings.Update. Each HighScore derives its Total from Score and Level and can
 * produce a short check code for upload.
 */
using System;
using System.Collections;
using System.IO;

namespace RalraRia
{
	public sealed class HighScores
	{
		private static HighScores m_highScores = null;
		public static readonly int MAX_HIGHSCORES = 9;
		private ArrayList m_highScoresArrayList = null;
		
		public class HighScore
		{
			/// <summary>
			/// Multipliers indexed by Level, so Level must be 0 to 4. Level 0 always gives a total
			/// of 0.
			/// </summary>
			private static double[] PARAMS = new double[]
			{
				0,
				13.16624334,
				14.14695925,
				14.94826249,
				15.62575473
			};

			public string Name;
			public byte Score, Level;
			private int total = -1;

			public HighScore(){}
			
			public HighScore(byte score, byte level) : this("", score, level){}
			
			public HighScore(string name, byte score, byte level)
			{
				this.Name = name;
				this.Score = score;
				this.Level = level;
			}
			
			public int Total
			{
				get
				{
					// Computed on first read and cached: score 40 at level 1 gives
					// (int)(40*13.16624334) = 526. Changes to Score or Level after that first read
					// are not reflected.
					if(total<0)
						total = (int)(Score*PARAMS[Level]);
					return total;
				}
			}

			public string OnlineCode
			{
				get
				{
					return getOnlineCode();
				}
			}

			public string getOnlineCode()
			{
				char[] code = "abcde-abc".ToCharArray();
				// Builds the code from a running sum cs that grows by 1234 plus each of the five
				// inputs, the first being a fixed title's length. Positions 0 to 4 become letters
				// A to Z, with O replaced by W. Position 5 keeps its dash. Positions 6 to 8 reuse
				// the first three inputs and become digits, with 0 replaced by 7.
				int cs = 0;
	
				int[] vals = new int[] { "Reversi (Othello)".Length, Name.Length, Total, Score, Level };
	
				for(int i=0; i<5; i++)
				{
					cs += getOnlineCS(vals[i]);
					code[i] = (char)('A'+(code[i] + cs)%26);
					if(code[i] == 'O')
						code[i] = 'W';
				}
	
				for(int i=6; i<9; i++)
				{
					cs += getOnlineCS(vals[i-6]);
					code[i] = (char)('0'+(code[i] + cs)%10);
					if(code[i] == '0')
						code[i] = '7';
				}
	
				return new string(code);
			}

			private int getOnlineCS(int AVal)
			{
				return 1234+AVal;
			}
		}

		private HighScores(){}

		public static HighScores getHighScores()
		{
			if(m_highScores==null)
				m_highScores = new HighScores();
			return m_highScores;
		}
		
		public HighScore this[int index]
		{
			get{return ((HighScore)Items[index]);}
		}

		public int Count
		{
			get{return Items.Count;}
		}

		public bool canAdd(HighScore hs)
		{
			// A null score can never be added. Otherwise it qualifies when it would land among the
			// first nine places.
			return (hs!=null) && canAdd(findIndex(hs));
		}

		public int Add(HighScore hs)
		{
			ArrayList list = Items;
			int index = findIndex(hs);
			if(canAdd(index))
			{
				// Inserting before the first lower total and then dropping the tenth entry keeps
				// the list sorted and capped at nine.
				list.Insert(index, hs);
				if(list.Count>MAX_HIGHSCORES)
					list.RemoveAt(list.Count-1);
				Update();
			}
			else
				index = -1;
			return index;
		}
		
		public void Clear()
		{
			Items.Clear();
			Update();
		}

		private ArrayList Items
		{
			get
			{
				if(m_highScoresArrayList==null)
					m_highScoresArrayList = LoadHighScores();
				return m_highScoresArrayList;
			}
		}

		private ArrayList LoadHighScores()
		{
			ArrayList list;
			// Any failure along the chain, such as an empty or damaged setting or a checksum
			// mismatch, gives an empty table instead of an error.
			try
			{
				byte[] baseBytes = Base64ToBytes(AppSettings.HighScores);
				byte[] plainBytes = DecodeBytes(baseBytes);
				list = BytesToArray(plainBytes);
			}
			catch
			{
				list = new ArrayList();
			}
			return list;
		}
		
		private int findIndex(HighScore hs)
		{
			ArrayList list = Items;
			double total = hs.Total;
			for(int i=0; i<list.Count; i++)
			{
				HighScore item = (HighScore)list[i];
				if(total>item.Total)
					return i;
			}
			return list.Count;
		}
		
		private bool canAdd(int index)
		{
			return (index<MAX_HIGHSCORES);
		}

		private void Update()
		{
			String baseData;
			try
			{
				byte[] array = ArrayToBytes(Items);
				byte[] encData = EncodeBytes(array);
				baseData = BytesToBase64(encData);
			}
			catch
			{
				// If serialising fails, the string None is stored. Base64 decoding it gives too
				// few bytes for the header, so the next load falls back to an empty list.
				baseData = "None";
			}
			AppSettings.HighScores = baseData;
			AppSettings.Update();
		}

		private byte[] ArrayToBytes(ArrayList array)
		{
			MemoryStream stream = new MemoryStream();
			BinaryWriter writer = new BinaryWriter(stream);
			// The layout is an Int32 count, then for each entry a length-prefixed string and two
			// bytes. BytesToArray reads the same order.
			writer.Write(array.Count);
			foreach(HighScore item in array)
			{
				writer.Write(item.Name);
				writer.Write(item.Score);
				writer.Write(item.Level);
			}

			byte[] bytes = stream.ToArray();
			writer.Close();

			return bytes;
		}

		private ArrayList BytesToArray(byte[] data)
		{
			BinaryReader reader = new BinaryReader(new MemoryStream(data, false));
			ArrayList list = new ArrayList();
			try
			{
				int count = reader.ReadInt32();
				for(int i=0; i<count; i++)
				{
					HighScore item = new HighScore();
					item.Name = reader.ReadString();
					item.Score = reader.ReadByte();
					item.Level = reader.ReadByte();
					list.Add(item);
				}
			}
			finally
			{
				reader.Close();
			}

			return list;
		}

		private byte[] DecodeBytes(byte[] data)
		{
			BinaryReader reader = new BinaryReader(new MemoryStream(data));
			int checksum = reader.ReadInt32();
			int origLength = reader.ReadInt32();
			byte[] buffer = reader.ReadBytes(origLength);
			reader.Close();

			int sum = 0;
			// Undoes the inversion first and sums over the restored bytes, matching how
			// EncodeBytes computed the sum before inverting.
			for(int i=0; i<buffer.Length; i++)
			{
				buffer[i] = (byte)(255-buffer[i]);
				sum += i*buffer[i];
			}
			if(checksum!=sum)
				throw new Exception("Invalid check sum!");

			return buffer;
		}

		private byte[] EncodeBytes(byte[] data)
		{
			int checksum = 0, i;
			// Each byte adds its index times its value to the checksum and is then stored as 255
			// minus itself. Bytes 3 and 5 give checksum 0*3+1*5 = 5 and become 252 and 250. The
			// input array is changed in place.
			for(i=0; i<data.Length; i++)
			{
				checksum += i*data[i];
				data[i] = (byte)(255-data[i]);
			}

			MemoryStream stream = new MemoryStream();
			BinaryWriter writer = new BinaryWriter(stream);
			// The header is the checksum and the length as two Int32 values, followed by the
			// inverted bytes.
			writer.Write(checksum);
			writer.Write(data.Length);
			writer.Write(data);

			byte[] bytes = stream.ToArray();
			writer.Close();

			return bytes;
		}

		private byte[] Base64ToBytes(string data)
		{
			return Convert.FromBase64String(data);
		}
		
		private String BytesToBase64(byte[] bytes)
		{
			return Convert.ToBase64String(bytes, 0, bytes.Length);
		}
	}
}
