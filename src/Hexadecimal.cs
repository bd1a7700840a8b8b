using System;

namespace UtilityClassLibrary
{
	/// <summary>
	/// Conversion of data stored as hexadecimal text
	/// </summary>
	public static class Hexadecimal
	{
		/// <summary>
		/// Turn hexadecimal text, two digits a byte, back into the bytes it holds
		/// </summary>
		/// <param name="text">The hexadecimal text</param>
		/// <returns>The bytes</returns>
		public static byte[] StringToBinary(string text)
		{
			byte[] buffer = new byte[text.Length / 2];

			for (int i = 0; i < buffer.Length; ++i)
				buffer[i] = Convert.ToByte(text.Substring(2 * i, 2), 16);

			return buffer;
		}
	}
}
