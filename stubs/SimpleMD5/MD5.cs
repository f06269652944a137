// Stand-in for the SimpleMD5 helper: the MD5 of the value, as hex digits, by System.Security.Cryptography.
using System;
using System.Text;

namespace SimpleMD5
{
	public class MD5
	{
		public string Value { get; set; }

		public string FingerPrint
		{
			get { return Convert.ToHexString(System.Security.Cryptography.MD5.HashData(Encoding.UTF8.GetBytes(Value ?? ""))); }
		}
	}
}
