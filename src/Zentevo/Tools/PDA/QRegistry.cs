/*
 * Moves named settings between variables and one registry key in a direction chosen by Mode.
 * Callers set Location, Section and Mode, then call the typed Transfer overloads with ref
 * variables, so one sequence of calls can both save and load the same settings. Each overload
 * hands the current value to the private Transfer, which either writes it and returns it
 * unchanged, or returns what is stored. The overload then converts the result back and falls back
 * to the default when the stored value is missing or of another type.
 */
using Microsoft.Win32;

namespace Zentevo.Tools.PDA
{
	/// <summary>
	/// Reads or writes settings under Software\company\application\Section. The same Transfer calls
	/// serve both directions, chosen by Mode.
	/// </summary>
	public class QRegistry
	{
		public enum QMode
		{
			Read,
			Write
		}

		public enum QLocation
		{
			User,
			Machine
		}

		#region -- Implementation --

		private string _company;
		private string _application;
		private QMode _mode = QMode.Read;
		private QLocation _location = QLocation.User;
		private string _section = string.Empty;

		public QRegistry(string company, string application)
		{
			this._company = company;
			this._application = application;
		}

		public QMode Mode
		{
			get { return this._mode; }
			set { this._mode = value; }
		}

		public QLocation Location
		{
			get { return this._location; }
			set { this._location = value; }
		}

		public string Section
		{
			get { return this._section; }
			set { this._section = value; }
		}

		private string KeyName
		{
			get
			{
				string name = @"Software\" + this._company + @"\" + this._application;
				// An empty section names the application key itself; company Co, application App
				// and section Paths give Software\Co\App\Paths.
				return this._section == string.Empty ? name : name + @"\" + this._section;
			}
		}

		/// <summary>
		/// Reads the stored value, or null where there is none; in Write mode stores the value.
		/// </summary>
		private object Transfer(string name, object value)
		{
			// Location is read on every call, so changing it between calls redirects only the
			// calls that follow.
			RegistryKey root = this._location == QLocation.User ? Registry.CurrentUser : Registry.LocalMachine;
			if(this._mode == QMode.Write)
			{
				// CreateSubKey opens the key, or creates it together with any missing parent keys.
				using(RegistryKey key = root.CreateSubKey(this.KeyName))
					key.SetValue(name, value);
				return value;
			}
			// OpenSubKey returns null for a key that was never written, so reading from it gives
			// null and every overload then takes its default.
			using(RegistryKey key = root.OpenSubKey(this.KeyName))
				return key == null ? null : key.GetValue(name);
		}

		#endregion
		#region -- methods --

		public void Transfer(string name, ref int value, int defaultValue)
		{
			object stored = this.Transfer(name, value);
			// In Write mode the boxed value comes straight back as an int, so the variable keeps
			// its value.
			value = stored is int ? (int)stored : defaultValue;
		}

		public void Transfer(string name, ref bool value, bool defaultValue)
		{
			object stored = this.Transfer(name, value ? 1 : 0);
			// Booleans are stored as the ints 1 and 0; on reading, any nonzero int gives true, so
			// a stored 2 also reads as true.
			value = stored is int ? (int)stored != 0 : defaultValue;
		}

		public void Transfer(string name, ref string value, string defaultValue)
		{
			object stored = this.Transfer(name, value);
			// A value stored under this name with another type, such as an int, yields
			// defaultValue instead.
			value = stored is string ? (string)stored : defaultValue;
		}

		#endregion
	}
}
