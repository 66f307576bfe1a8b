using Newtonsoft.Json;
using UnityEngine;

namespace zaltanix.corebase
{
	/// <summary>
	/// An asset bundle the game may download: its name, where it is, its version hash and checksum.
	/// </summary>
	public class BundleModel
	{
		[JsonProperty]
		public readonly string name;
		[JsonProperty]
		public readonly string hash;
		[JsonProperty]
		public readonly string url;
		[JsonProperty]
		public readonly uint crc;

		[JsonIgnore]
		public string URL
		{
			get { return url; }
		}

		[JsonIgnore]
		public Hash128 HASH
		{
			get { return Hash128.Parse(hash); }
		}

		[JsonIgnore]
		public uint CRC
		{
			get { return crc; }
		}
	}
}
