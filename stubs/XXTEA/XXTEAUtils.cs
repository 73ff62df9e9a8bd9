// Stand-in for the XXTEA cipher helper: the public XXTEA (corrected Block TEA) on byte arrays, the length kept in the last word, a 16-byte key.
using System;

public static class XXTEAUtils
{
	const uint Delta = 0x9E3779B9;

	public static byte[] Encrypt(byte[] data, byte[] key)
	{
		if (data.Length == 0)
			return data;
		return ToBytes(Encrypt(ToWords(data, true), ToWords(FixKey(key), false)), false);
	}

	// Returns null when the data was not made by Encrypt with this key (its length word does not fit).
	public static byte[] Decrypt(byte[] data, byte[] key)
	{
		if (data.Length == 0)
			return data;
		if (data.Length % 4 != 0)
			return null;
		return ToBytes(Decrypt(ToWords(data, false), ToWords(FixKey(key), false)), true);
	}

	static byte[] FixKey(byte[] key)
	{
		byte[] fixedKey = new byte[16];
		Array.Copy(key, fixedKey, Math.Min(16, key.Length));
		return fixedKey;
	}

	static uint Mx(uint sum, uint y, uint z, int p, uint e, uint[] k)
	{
		return (((z >> 5) ^ (y << 2)) + ((y >> 3) ^ (z << 4))) ^ ((sum ^ y) + (k[(p & 3) ^ e] ^ z));
	}

	static uint[] Encrypt(uint[] v, uint[] k)
	{
		int n = v.Length - 1;
		if (n < 1)
			return v;
		uint z = v[n], y, sum = 0, e;
		int p, q = 6 + 52 / (n + 1);
		while (q-- > 0)
		{
			sum = unchecked(sum + Delta);
			e = (sum >> 2) & 3;
			for (p = 0; p < n; p++)
			{
				y = v[p + 1];
				z = unchecked(v[p] += Mx(sum, y, z, p, e, k));
			}
			y = v[0];
			z = unchecked(v[n] += Mx(sum, y, z, p, e, k));
		}
		return v;
	}

	static uint[] Decrypt(uint[] v, uint[] k)
	{
		int n = v.Length - 1;
		if (n < 1)
			return v;
		uint z, y = v[0], e;
		int p, q = 6 + 52 / (n + 1);
		uint sum = unchecked((uint)(q * Delta));
		while (sum != 0)
		{
			e = (sum >> 2) & 3;
			for (p = n; p > 0; p--)
			{
				z = v[p - 1];
				y = unchecked(v[p] -= Mx(sum, y, z, p, e, k));
			}
			z = v[n];
			y = unchecked(v[0] -= Mx(sum, y, z, p, e, k));
			sum = unchecked(sum - Delta);
		}
		return v;
	}

	static uint[] ToWords(byte[] data, bool includeLength)
	{
		int n = (data.Length + 3) / 4;
		uint[] result = new uint[includeLength ? n + 1 : n];
		for (int i = 0; i < data.Length; i++)
			result[i >> 2] |= (uint)data[i] << ((i & 3) << 3);
		if (includeLength)
			result[n] = (uint)data.Length;
		return result;
	}

	static byte[] ToBytes(uint[] words, bool includeLength)
	{
		int length = words.Length << 2;
		if (includeLength)
		{
			int m = (int)words[words.Length - 1];
			length -= 4;
			if (m < length - 3 || m > length)
				return null;
			length = m;
		}
		byte[] result = new byte[length];
		for (int i = 0; i < length; i++)
			result[i] = (byte)(words[i >> 2] >> ((i & 3) << 3));
		return result;
	}
}
