using System;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Windows.Forms;
using Zentevo.Tools.PDA;

namespace Zentevo.Tools.CCrryyppttoo
{
	/// <summary>
	/// Encrypts a file in place with AES-256-CBC under a key derived from a password. An encrypted
	/// file is its header, then the ciphertext. Header (76 bytes, little endian): magic
	/// "CCRYPTO\0" (8), format version (int32), salt (16), IV (16), key check (16), original size
	/// (int64), encryption time in UTC ticks (int64).
	/// </summary>
	public class CCrryyppttoo
	{
		#region -- Implementation --

		private const string NAME = "CCrryyppttoo";
		private const string VERSION = "1.0";
		private const int FORMATVERSION = 1;
		private const int HEADERSIZE = 76;
		private const int ITERATIONS = 10000;
		// Win32 codes: ERROR_INVALID_ACCESS stands for a wrong password, ERROR_INVALID_DATA for a
		// file that is not encrypted or whose ciphertext is damaged.
		public const int WRONGPASSWORD = 12;
		private const int INVALIDDATA = 13;
		private static readonly byte[] s_magic = Encoding.ASCII.GetBytes("CCRYPTO\0");

		private string _file;
		private int _mode;
		private int _version;
		private byte[] _salt;
		private byte[] _iv;
		private byte[] _check;
		private long _size;
		private DateTime _time;

		#endregion
		#region -- methods --

		/// <summary>
		/// Bit 1 of mode keeps the file's last write time.
		/// </summary>
		public CCrryyppttoo(string file, int mode)
		{
			this._file = file;
			this._mode = mode;
		}

		/// <summary>
		/// Returns 0 or a Windows error code.
		/// </summary>
		public int Encrypt(string password)
		{
			return this.Rewrite(password, true);
		}

		/// <summary>
		/// Returns 0, 12 for a wrong password (the file is left as it was) or another Windows error code.
		/// </summary>
		public int Decrypt(string password)
		{
			return this.Rewrite(password, false);
		}

		public static bool IsEncrypted(string file)
		{
			try
			{
				using(FileStream stream = new FileStream(file, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
					return new CCrryyppttoo(file, 0).ReadHeader(stream);
			}
			catch(Exception)
			{
				return false;
			}
		}

		public static void DisplayFileInfo(string file)
		{
			CCrryyppttoo info = new CCrryyppttoo(file, 0);
			string message;
			MessageBoxIcon icon = MessageBoxIcon.Asterisk;
			try
			{
				using(FileStream stream = new FileStream(file, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
					message = info.ReadHeader(stream)
						? string.Format("{0}\r\nOriginal size: {1}\r\nEncrypted: {2}\r\nFormat version: {3}", Path.GetFileName(file),
							StringSizeInfo.B(info._size), info._time.ToLocalTime(), info._version)
						: Path.GetFileName(file) + " is not encrypted.";
			}
			catch(Exception e)
			{
				message = e.Message;
				icon = MessageBoxIcon.Hand;
			}
			MessageBox.Show(message, NAME, MessageBoxButtons.OK, icon, MessageBoxDefaultButton.Button1);
		}

		public static void DisplayIntegrationVersion()
		{
			MessageBox.Show(string.Format("{0} {1}\r\nAES-256-CBC, key from the password by PBKDF2 ({2} iterations)\r\nFile format version {3}",
				NAME, VERSION, ITERATIONS, FORMATVERSION), NAME, MessageBoxButtons.OK, MessageBoxIcon.Asterisk, MessageBoxDefaultButton.Button1);
		}

		/// <summary>
		/// Writes the encrypted or decrypted file to a temp file beside it, which then replaces it.
		/// </summary>
		private int Rewrite(string password, bool encrypt)
		{
			string temp = this._file + ".~cc";
			bool created = false;
			try
			{
				DateTime lastWrite = System.IO.File.GetLastWriteTimeUtc(this._file);
				using(FileStream source = new FileStream(this._file, FileMode.Open, FileAccess.Read, FileShare.Read))
				using(Aes aes = Aes.Create())
				{
					if(encrypt)
					{
						this._version = FORMATVERSION;
						this._salt = new byte[16];
						using(RandomNumberGenerator random = RandomNumberGenerator.Create())
							random.GetBytes(this._salt);
						this._iv = aes.IV;
						this._size = source.Length;
						this._time = DateTime.UtcNow;
					}
					else if(!this.ReadHeader(source))
						return INVALIDDATA;
					byte[] check;
					using(Rfc2898DeriveBytes derive = new Rfc2898DeriveBytes(password, this._salt, ITERATIONS))
					{
						aes.Key = derive.GetBytes(32);
						check = derive.GetBytes(16);
					}
					if(encrypt)
						this._check = check;
					else if(!check.SequenceEqual(this._check))
						return WRONGPASSWORD;
					aes.IV = this._iv;

					using(FileStream target = new FileStream(temp, FileMode.CreateNew))
					{
						created = true;
						if(encrypt)
						{
							this.WriteHeader(target);
							using(CryptoStream crypto = new CryptoStream(target, aes.CreateEncryptor(), CryptoStreamMode.Write))
								source.CopyTo(crypto);
						}
						else
							using(CryptoStream crypto = new CryptoStream(source, aes.CreateDecryptor(), CryptoStreamMode.Read))
								crypto.CopyTo(target);
					}
				}
				System.IO.File.Replace(temp, this._file, null);
				created = false;
				if((this._mode & 1) != 0)
					System.IO.File.SetLastWriteTimeUtc(this._file, lastWrite);
				return 0;
			}
			catch(Exception e)
			{
				if(created)
					System.IO.File.Delete(temp);
				// IO errors carry the Windows code in an HRESULT of facility 7 (0x8007xxxx).
				if((e.HResult & 0xFFFF0000) == 0x80070000)
					return e.HResult & 0xFFFF;
				if(e is CryptographicException)
					return INVALIDDATA;
				// ERROR_GEN_FAILURE
				return 31;
			}
		}

		private void WriteHeader(Stream stream)
		{
			BinaryWriter writer = new BinaryWriter(stream);
			writer.Write(s_magic);
			writer.Write(this._version);
			writer.Write(this._salt);
			writer.Write(this._iv);
			writer.Write(this._check);
			writer.Write(this._size);
			writer.Write(this._time.Ticks);
			writer.Flush();
		}

		/// <summary>
		/// Reads the header into the fields, leaving the stream at the ciphertext; false when the
		/// stream has no header.
		/// </summary>
		private bool ReadHeader(Stream stream)
		{
			BinaryReader reader = new BinaryReader(stream);
			if(stream.Length < HEADERSIZE || !reader.ReadBytes(s_magic.Length).SequenceEqual(s_magic))
				return false;
			this._version = reader.ReadInt32();
			this._salt = reader.ReadBytes(16);
			this._iv = reader.ReadBytes(16);
			this._check = reader.ReadBytes(16);
			this._size = reader.ReadInt64();
			this._time = new DateTime(reader.ReadInt64(), DateTimeKind.Utc);
			return true;
		}

		#endregion
	}
}
