/*
 * Tests the CCrryyppttoo file encryption, both through the main window's File menu and by calling
 * the class directly. The menu test sets a password in the password dialog, encrypts, checks the
 * file size and the menu states, then decrypts first with a wrong password and then with the right
 * one. The direct tests cover the effect of the mode argument on the last write time, the
 * IsEncrypted check and the numeric error codes. Modal.Answer runs an action, answers each modal
 * window in turn and collects what each one showed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using Xunit;
using Zentevo.Tools.CCrryyppttoo;

namespace Zentevo.Voyager.Tests
{
	public class CCrryyppttooTests
	{
		// 1000 bytes: not a whole number of AES blocks
		private static byte[] Content()
		{
			byte[] content = new byte[1000];
			// A fixed seed gives the same bytes on every run.
			new Random(5).NextBytes(content);
			return content;
		}

		private static void SetPassword(MainWindow window, string password)
		{
			// Every text box of the password dialog, both entries, gets the same string before OK
			// is clicked.
			List<string> seen = Modal.Answer(() => window.Click("File", "CCrryyppttoo", "Set password..."), form =>
			{
				foreach(TextBox box in form.Controls.OfType<TextBox>())
					box.Text = password;
				form.Controls.OfType<Button>().Single(b => b.Text == "OK").PerformClick();
			});
			// Only the password dialog may appear; any further box would mean the password was
			// refused.
			Assert.Equal(new string[] { "Password" }, seen);
		}

		[Fact]
		public void EncryptAndDecryptThroughTheMenuRefusingAWrongPassword()
		{
			string dir = MainWindow.TempDir();
			string file = dir + @"\a.bin";
			byte[] content = Content();
			System.IO.File.WriteAllBytes(file, content);
			using(MainWindow window = MainWindow.Start())
			{
				window.FileList.CurrentDirectory = dir;
				window.Select("a.bin");
				SetPassword(window, "secret");
				// Encrypting first asks for confirmation (answered with Yes) and then reports the
				// result (answered with OK), so seen[1] holds the report.
				List<string> seen = Modal.Answer(() => window.Click("File", "CCrryyppttoo", "Encrypt"),
					Modal.Result(DialogResult.Yes), Modal.Result(DialogResult.OK));
				Assert.Equal("File was successfully encrypted!", seen[1]);
				byte[] encrypted = System.IO.File.ReadAllBytes(file);
				// The 1000 bytes are padded to the next multiple of 16, which is 1008 (63 blocks),
				// and the file holds 76 bytes more than that.
				Assert.Equal(76 + 1008, encrypted.Length);
				// The popup has to run so that the menu items' Enabled states reflect the now
				// encrypted file before they are read.
				window.Popup("File");
				Assert.False(window.Menu("File", "CCrryyppttoo", "Encrypt").Enabled);
				Assert.True(window.Menu("File", "CCrryyppttoo", "Decrypt").Enabled);
				seen = Modal.Answer(() => window.Click("File", "CCrryyppttoo", "File info..."), Modal.Result(DialogResult.OK));
				// The original size is still known after encryption, so the encrypted file must
				// record it.
				Assert.Contains("Original size: 1,000 bytes", seen[0]);

				SetPassword(window, "wrong");
				seen = Modal.Answer(() => window.Click("File", "CCrryyppttoo", "Decrypt"), Modal.Result(DialogResult.OK));
				Assert.Equal(new string[] { "Wrong password!" }, seen);
				// A refused decryption leaves the encrypted file byte for byte as it was.
				Assert.Equal(encrypted, System.IO.File.ReadAllBytes(file));

				SetPassword(window, "secret");
				seen = Modal.Answer(() => window.Click("File", "CCrryyppttoo", "Decrypt"), Modal.Result(DialogResult.OK));
				Assert.Equal(new string[] { "File was successfully decrypted so you can use it again!" }, seen);
				Assert.Equal(content, System.IO.File.ReadAllBytes(file));
			}
		}

		[Fact]
		public void ModeBit1KeepsTheLastWriteTime()
		{
			string dir = MainWindow.TempDir();
			DateTime old = new DateTime(2001, 2, 3, 4, 5, 6, DateTimeKind.Utc);
			// Mode 1 must leave the old last write time in place, and mode 2 must change it, after
			// both encrypting and decrypting.
			foreach(int mode in new int[] { 1, 2 })
			{
				string file = dir + @"\" + mode;
				System.IO.File.WriteAllBytes(file, Content());
				System.IO.File.SetLastWriteTimeUtc(file, old);
				Assert.Equal(0, new CCrryyppttoo(file, mode).Encrypt("secret"));
				Assert.Equal(mode == 1, System.IO.File.GetLastWriteTimeUtc(file) == old);
				// The time is reset before decrypting, so that only the decryption's own effect is
				// measured.
				System.IO.File.SetLastWriteTimeUtc(file, old);
				Assert.Equal(0, new CCrryyppttoo(file, mode).Decrypt("secret"));
				Assert.Equal(mode == 1, System.IO.File.GetLastWriteTimeUtc(file) == old);
			}
		}

		[Fact]
		public void IsEncryptedIsFalseForAPlainAShortOrAMissingFile()
		{
			string dir = MainWindow.TempDir();
			System.IO.File.WriteAllBytes(dir + @"\plain", Content());
			// Eight bytes are not enough for IsEncrypted, even though they begin like this.
			System.IO.File.WriteAllBytes(dir + @"\short", Encoding.ASCII.GetBytes("CCRYPTO\0"));
			Assert.False(CCrryyppttoo.IsEncrypted(dir + @"\plain"));
			Assert.False(CCrryyppttoo.IsEncrypted(dir + @"\short"));
			Assert.False(CCrryyppttoo.IsEncrypted(dir + @"\missing"));
		}

		[Fact]
		public void ErrorsGiveWindowsCodesAndLeaveTheFileAsItWas()
		{
			string dir = MainWindow.TempDir();
			// A missing file gives 2, the Windows code for a file that was not found.
			Assert.Equal(2, new CCrryyppttoo(dir + @"\missing", 0).Encrypt("secret"));
			string file = dir + @"\damaged";
			System.IO.File.WriteAllBytes(file, Content());
			Assert.Equal(0, new CCrryyppttoo(file, 0).Encrypt("secret"));
			byte[] damaged = System.IO.File.ReadAllBytes(file);
			// in CBC this flips the last padding byte: 8 becomes 136
			damaged[damaged.Length - 17] ^= 0x80;
			System.IO.File.WriteAllBytes(file, damaged);
			// Padding that no longer checks out gives 13, the Windows code for invalid data.
			Assert.Equal(13, new CCrryyppttoo(file, 0).Decrypt("secret"));
			// The failed decryption writes nothing back to the file.
			Assert.Equal(damaged, System.IO.File.ReadAllBytes(file));
			// the temp file is gone
			Assert.Single(System.IO.Directory.GetFiles(dir));
		}
	}
}
