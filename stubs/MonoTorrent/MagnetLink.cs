// Stand-in for MonoTorrent's MagnetLink: reads the name (dn) from a magnet URI.
using System;
using System.Linq;
using System.Net;

namespace MonoTorrent
{
	public class MagnetLink
	{
		private readonly string _name;

		public MagnetLink(string uri)
		{
			var query = uri.Substring(uri.IndexOf('?') + 1);
			_name = query.Split('&')
				.Where(x => x.StartsWith("dn=", StringComparison.Ordinal))
				.Select(x => WebUtility.UrlDecode(x.Substring(3)))
				.FirstOrDefault();
		}

		/// <summary>
		/// The link's dn parameter, URL-decoded; null when the link has none.
		/// </summary>
		public string Name
		{
			get { return _name; }
		}
	}
}
