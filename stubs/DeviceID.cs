// Stand-in for the Pocket PC's unique device ID: here it is this machine's own ID, from
// /etc/machine-id, else the host name.
using System;

namespace Zentevo.Tools.PDA
{
	public class DeviceID
	{
		private string _id;

		public DeviceID()
		{
			try
			{
				this._id = System.IO.File.ReadAllText("/etc/machine-id").Trim();
			}
			catch(Exception)
			{
				this._id = string.Empty;
			}
			if(this._id == string.Empty)
				this._id = Environment.MachineName;
		}

		/// <summary>
		/// The ID for reading, in groups of four: "0A1B-2C3D-...".
		/// </summary>
		public string GetID()
		{
			string grouped = string.Empty;
			for(int index = 0; index < this._id.Length; index += 4)
				grouped += (index > 0 ? "-" : string.Empty) + this._id.Substring(index, Math.Min(4, this._id.Length - index));
			return grouped.ToUpper();
		}

		/// <summary>
		/// The ID as the device holds it.
		/// </summary>
		public string GetPresetID()
		{
			return this._id;
		}
	}
}
