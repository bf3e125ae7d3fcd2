// Stand-in for MonoTorrent's bencode reader: decodes the bencoded metainfo of a .torrent file into
// dictionaries (string keys), lists, integers (long) and byte strings (byte[]).
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace MonoTorrent.Common
{
	internal class BEncode
	{
		private readonly byte[] _data;
		private int _position;

		private BEncode(byte[] data)
		{
			_data = data;
		}

		public static object Decode(byte[] data)
		{
			return new BEncode(data).ReadValue();
		}

		private object ReadValue()
		{
			if (_position >= _data.Length)
				throw new InvalidDataException("The bencoded data ends too early.");

			switch ((char)_data[_position])
			{
				case 'd':
					_position++;
					var dictionary = new Dictionary<string, object>();
					while (_data[_position] != 'e')
					{
						var key = Encoding.UTF8.GetString(ReadBytes());
						dictionary[key] = ReadValue();
					}
					_position++;
					return dictionary;
				case 'l':
					_position++;
					var list = new List<object>();
					while (_data[_position] != 'e')
						list.Add(ReadValue());
					_position++;
					return list;
				case 'i':
					_position++;
					return ReadNumber('e');
				default:
					return ReadBytes();
			}
		}

		private byte[] ReadBytes()
		{
			var length = ReadNumber(':');
			if (length < 0 || _position + length > _data.Length)
				throw new InvalidDataException("A bencoded string runs past the end of the data.");

			var result = new byte[length];
			Array.Copy(_data, _position, result, 0, length);
			_position += (int)length;
			return result;
		}

		private long ReadNumber(char end)
		{
			var start = _position;
			while (_data[_position] != end)
				_position++;
			var text = Encoding.ASCII.GetString(_data, start, _position - start);
			_position++;

			long result;
			if (!long.TryParse(text, out result))
				throw new InvalidDataException(string.Format("'{0}' is not a bencoded number.", text));
			return result;
		}
	}
}
