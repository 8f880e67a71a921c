/*
 * Provides static helpers for strings and parameters: a letter-removal difference score,
 * truncation and filename cleanup, a reversible hex-plus-Base64 encoding, "key=value;" parameter
 * text and dictionaries with typed readers that fall back to defaults, list joining and splitting,
 * byte and string conversion with an optional XOR mask, MD5 hex digests and a relative-time
 * phrase. EncryptString runs ToHexString and then Base64, and DecryptString undoes the Base64,
 * runs DecompressHexString and then FromHexString. Parameter text is split on ParamDelimiter and
 * then on KeyValueDelimiter, so ParamsToString output reads back through StringToParams when no
 * key or value contains ';' or '='. The static mask tables, delimiters, randomizer and date
 * patterns are shared by many methods.
 */
using System;
using System.Collections.Generic;
using System.Web;
using System.Security.Cryptography;
using System.Text;
using Xamarin;

namespace Dementia
{
	public class RxConversion
	{
		public RxConversion () {
		}

		public static char[] mIllegalCharsArray = new char[] { '\t', '\'', '[', ']', '<', '>', ';', ',', '!', '?', '#', '$', '%', '\\', '|', '{', '}', '/', '\t', '`', ':', '_' };
		/// <summary>
		/// Read by StringToParams and ASCIIBufferToParams, but ParamsToString writes a literal ";"
		/// and "=", so changing either delimiter here alone stops written parameters from reading
		/// back.
		/// </summary>
		public static char ParamDelimiter = ';';
		public static char KeyValueDelimiter = '=';

		/// <summary>
		/// Byte mask for the Secure buffer methods, applied by position i % XORBITCOUNT; XOR is its
		/// own inverse, so masking twice with the same table restores the original bytes.
		/// </summary>
		static private byte[] XORBITS = new byte[] { (byte)0x00, (byte)0x00, (byte)0x00, (byte)0x00, (byte)0x00, (byte)0x00,
			(byte)0x00, (byte)0x00, (byte)0x00, (byte)0x00, (byte)0x00, (byte)0x00,
			(byte)0x00, (byte)0x00, (byte)0x00, (byte)0x00, (byte)0x00, (byte)0x00 };
		static private int XORBITCOUNT = XORBITS.Length;

		/// <summary>
		/// Mask for the low 12 bits of each character, indexed by character position modulo
		/// ENC_XORBITCOUNT; ToHexString and FromHexString must read the same table or decoding
		/// returns different text.
		/// </summary>
		static private int[] ENC_XORBITS = new int[] { 0x0000, 0x0000, 0x0000, 0x0000, 0x0000, 0x0000, 0x0000, 0x0000, 0x0000 };
		static private int ENC_XORBITCOUNT = ENC_XORBITS.Length;

		/// <summary>
		/// Substitution table in which the character at index i stands for the two-digit lowercase
		/// hex form of i; it contains no digit and no lowercase a to f.
		/// </summary>
		static private string mDecodeStrs = "!@#$%^&*()_+=-][;'\\/.,<>?:\"|{}ghijklmnopqrstuvwxyz~`ABCDEFGHIJKLMNOPQRSTUVXYZ";
		/// <summary>
		/// Returns 0 for identical strings and larger values for more different ones. For each
		/// listed letter it removes that letter from both lowercased strings and adds the
		/// difference in removal counts divided by s1's length; it then adds the remaining-length
		/// and full-length differences and scales by 100. Example "bat" against "cat": removing b
		/// gives 1/3, removing t gives 0, the leftovers "a" and "ca" give 1/3, equal lengths give
		/// 0, so the result is 66.7.
		/// </summary>
		public static float SimpleComputeSimilarityStrs(string s1, string s2, float pEdge)
		{
			if (s1 == s2)
				return 0;

			string lStringRemaining1 = s1.ToLowerInvariant();
			string lStringRemaining2 = s2.ToLowerInvariant();
			float lStringInitialLength = lStringRemaining1.Length;
			float lStringCompareLength = lStringRemaining2.Length;

			float lSimilarityResult = 0;

			// Letters are removed in this order; Substring(vowelIndex, 1) is the same letter as c.
			string vowelCandiates = "bdfghklmnprst";
			int vowelIndex = 0;
			foreach (char c in vowelCandiates)
			{
                // Lengths are taken before the removal so the deltas count how many of this letter
                // each string held.
                float preLength = lStringRemaining1.Length;
                float preCompareLength = lStringRemaining2.Length;
				if (lStringRemaining1.Contains(c.ToString()))
				{
					lStringRemaining1 = lStringRemaining1.Replace(vowelCandiates.Substring(vowelIndex, 1), string.Empty);

				}
				if (lStringRemaining2.Contains(c.ToString()))
				{
					lStringRemaining2 = lStringRemaining2.Replace(vowelCandiates.Substring(vowelIndex, 1), string.Empty);
				}
                float postLength = lStringRemaining1.Length;
                float postCompareLength = lStringRemaining2.Length;
                float lDelta = preLength - postLength;
                float lDeltaCompare = preCompareLength - postCompareLength;
				lSimilarityResult += (Math.Abs(lDeltaCompare - lDelta) / lStringInitialLength);
				// The early exit returns the unscaled running sum, without the final ×100, so
				// pEdge is compared on that scale.
				if (lSimilarityResult > pEdge)
				{
					return lSimilarityResult;
				}
				vowelIndex++;
			}
            float postLength2 = lStringRemaining1.Length;
            float postCompareLength2 = lStringRemaining2.Length;
            lSimilarityResult += (Math.Abs(postLength2 - postCompareLength2) / lStringInitialLength);
			lSimilarityResult += (Math.Abs(lStringInitialLength - lStringCompareLength) / lStringInitialLength);

			return lSimilarityResult * 100; // calculate overall as percentage
		}

		/// <summary>
		/// Replaces every character the platform rejects in file names, and every space, with '_';
		/// for example "my file/1" becomes "my_file_1".
		/// </summary>
		public static string ExtractFilenameFromStr(string pStr)
		{
			foreach (char lIllegalChar in System.IO.Path.GetInvalidFileNameChars())
			{
				pStr = pStr.Replace(lIllegalChar, '_');
			}
			pStr = pStr.Replace(' ', '_');
			return pStr;
		}

		/// <summary>
		/// Strings whose trimmed length is under pMaxLength come back untrimmed. Otherwise whole
		/// words plus a space are added while the total stays under pMaxLength, and pEtcStr is
		/// appended at the first word that does not fit. Example "one two three" with pMaxLength 8:
		/// "one " fits (4 &lt; 8), "two" would reach 8, so the result is "one ...".
		/// </summary>
		public static string ExtractWordStr(string pStr, int pMaxWordCount, int pMaxLength, string pEtcStr = "...")
		{
			string lStr = pStr.Trim();
			if (lStr.Length < pMaxLength )
			{ return pStr; }

			string[] lStrAry = lStr.Split(' ');

			if (lStrAry != null)
			{
				string lResult = String.Empty;
				foreach (string lPStr in lStrAry)
				{
					if (lResult.Length + lPStr.Length + 1 < pMaxLength )
					{
						lResult += lPStr + " ";
					}
					else
					{
						return lResult + pEtcStr;
					}
				}

			}
			// Reached only when every word fitted; the original is cut so that the text plus
			// pEtcStr is pMaxLength characters long.
			return pStr.Substring(0,pMaxLength -pEtcStr.Length) + pEtcStr;
		}

		public static string ToMaxString( string pString, int pMaxLength)
		{
			// Cuts to pMaxLength - 2 characters plus "..", so the result is exactly pMaxLength
			// long: "abcdef" with 4 gives "ab..". A non-positive maximum leaves the string
			// unchanged.
			if (pString.Length > pMaxLength && pMaxLength > 0)
			{
				return pString.Substring(0, pMaxLength - 2) + "..";
			}
			else
				return pString;
		}

		/// <summary>
		/// Seeded from the current millisecond, a value from 0 to 999.
		/// </summary>
		static Random mRandomizer = new Random( DateTime.Now.Millisecond );
		public static int RandomNumber(int pMinimum, int pMaximum )
		{ 
			if (mRandomizer == null )
			{ 
				mRandomizer = new Random( DateTime.Now.Millisecond );
			}
			// The upper bound is exclusive, so RandomNumber(1, 6) yields 1 to 5.
			return mRandomizer.Next(pMinimum, pMaximum); 
		} 


		// Generating Random Strings
		public static string GetRandomString(int pSize, bool pLowerCase)
		{
			StringBuilder lBuilder= new StringBuilder();
			Random lRandom = new Random();
			for (int i =0; i< pSize; i++)
			{
				// 26 * NextDouble() is in [0, 26), so after adding 65 and flooring the code is 65
				// to 90, an uppercase letter A to Z.
				char lch = Convert.ToChar( Convert.ToInt32(Math.Floor(26 * lRandom.NextDouble() + 65)));
				lBuilder.Append(lch);
			}
			if (pLowerCase)
			{ return lBuilder.ToString().ToLower(); }
			return lBuilder.ToString();

		}
		/// <summary>
		/// encode ' in a string with ' so it is safe to insert into database.
		/// </summary>
		/// <param name="pContentStr">The string to be encoded</param>
		/// <returns>return the ' encoded string</returns>
		public static string MakeSecureString( string pContentStr )
		{
			// Text containing neither ' nor ` is returned as the same instance.
			if (pContentStr.IndexOfAny("'`".ToCharArray()) != -1)
			{
				string lTempStr = pContentStr.Replace("'","'");
				lTempStr = lTempStr.Replace("'","'");
				return lTempStr;
			}
			return pContentStr;
		}


		/// <summary>
		/// For each table index i, every occurrence of i's two-digit lowercase hex anywhere in the
		/// text becomes the table character, in increasing order of i. Matches are not aligned to
		/// two- or four-character groups, so "0100" first has its trailing "00" replaced and then
		/// the leading "01".
		/// </summary>
		public static string CompressHexString( string pString )
		{
			string lResultStr = pString;
			for (int i = 0 ; i < mDecodeStrs.Length ; i++)
			{
				string lLookupStr = System.Convert.ToString(i,16).PadLeft(2,'0');
				if (lResultStr.IndexOf(lLookupStr) > -1 )  //  Quick check
				{  lResultStr = lResultStr.Replace(lLookupStr, mDecodeStrs.Substring(i, 1));  }
			}
			return lResultStr;
		}

		/// <summary>
		/// Turns each table character back into its two hex digits. Because the table holds no
		/// digit or lowercase a to f, plain lowercase hex from ToHexString passes through
		/// unchanged, which lets DecryptString call this on EncryptString output.
		/// </summary>
		public static string DecompressHexString( string pString )
		{
			string lResultStr = pString;
			for (int i = 0 ; i < mDecodeStrs.Length ; i++)
			{
				string lDecodeStr = System.Convert.ToString(i,16).PadLeft(2,'0');
				string lSearchStr = mDecodeStrs.Substring(i, 1);;
				if (lResultStr.IndexOf(lSearchStr ) > -1 )  //  Quick check
				{ lResultStr = lResultStr.Replace(lSearchStr, lDecodeStr);  }
			}
			return lResultStr;
		}


		/// <summary>
		/// Conver a string to its hex code
		/// </summary>
		/// <param name="pString">the inputstring</param>
		/// <returns>its hex string.</returns>
		public static string ToHexString(string pString)
		{
			// Emits four lowercase hex digits per UTF-16 unit, so the output is four times the
			// input length. Bits 12 to 15 are kept, and bits 0 to 11 are XORed with ENC_XORBITS at
			// the character's index modulo the table length. Example: char 0x20AC with mask m
			// gives 0x2000 | (0x0AC ^ m), padded to four digits.
			String lResult =  string.Empty;
			char[]	lCharArray = pString.ToCharArray();
			for (int i = 0; i < lCharArray.Length; i++)
			{
				uint lPOSMask = 0x00000FFF;   // bit mask of POSITION value in hex
				uint lDIGITMask = 0xFFFFF000; // bit mask of Numeric value in hex
				int lCharValue = Convert.ToInt32( lCharArray[i]) & 0xFFFF;

				int lPOSMaskResult = (lCharValue & (int)lPOSMask) ^ ENC_XORBITS[i % ENC_XORBITCOUNT];
				int lDigitMaskResult1 = lCharValue & (int)lDIGITMask;


				// Masking both parts again keeps the XOR result inside the low 12 bits and the
				// kept part inside the high bits.
				lCharValue = (lPOSMaskResult & (int)lPOSMask) | (lDigitMaskResult1 & (int)lDIGITMask);
				long lXORValue = lCharValue;

				lResult += System.Convert.ToString(lXORValue, 16).PadLeft(4,'0');
			}
			return lResult;
		} 

		/// <summary>
		/// Each value is padded to at least four hex digits with no mask. Values above 0xFFFF give
		/// more digits and negatives give eight, so the output then no longer splits into
		/// four-character groups.
		/// </summary>
		public static string ToHexString(int[] pBuffer)
		{
			String lResult =  string.Empty;
			if (pBuffer == null || pBuffer.Length == 0)
			{
				return string.Empty;
			}
			for (int i = 0; i < pBuffer.Length; i++)
			{
				lResult += System.Convert.ToString(pBuffer[i],16).PadLeft(4,'0');
			}
			return lResult;
		} 

		/// <summary>
		/// convert a hex-styled string into a string.
		/// </summary>
		/// <param name="pString">the input string</param>
		/// <returns>output string</returns>
		public static string FromHexString(string pString)
		{
			String lResult =  string.Empty;
			// Reads four-character groups; a trailing group shorter than four is ignored, and a
			// group that fails to parse becomes 0 and yields '\0'.
			for ( int i = 0; i <= pString.Length - 4; i += 4)
			{
				uint POSMask = 0x00000FFF;
				uint DIGITMask = 0xFFFFF000;
				int lCharValue = ExtractIntParam(pString.Substring(i, 4), 0, 16) & 0xFFFF;
				// Uses the group number (i / 4) as the character index, so the same mask as in
				// ToHexString cancels out.
				int lPOSMaskResult = (lCharValue & (int)POSMask) ^  ENC_XORBITS[(i/4) % ENC_XORBITCOUNT];
				int lDigitMaskResult1 = lCharValue & (int)DIGITMask;

				lCharValue = (lPOSMaskResult & (int)POSMask) | (lDigitMaskResult1 & (int)DIGITMask);
				Char lChar = Convert.ToChar( lCharValue);

				lResult += lChar;
			}
			return lResult;
		}

		/// <summary>
		/// encode the test string with base 64 code
		/// </summary>
		/// <param name="plainText"></param>
		/// <returns>return the encoded string</returns>
		public static string  Base64Encode(string plainText)
		{
			// UTF-8 bytes are Base64-encoded; any exception is reported to Insights as a warning
			// and yields an empty string.
			string lResult = string.Empty;
			try
			{
				byte[] plainTextBytes = System.Text.Encoding.UTF8.GetBytes(plainText);
				lResult = System.Convert.ToBase64String(plainTextBytes);
			}
			catch (Exception ex)
			{
				var lParams = new Dictionary<string, string>();
				lParams["original"] = plainText;
				Insights.Report(ex, Insights.Severity.Warning);
				return string.Empty;
			}
			return lResult;
		}

		/// <summary>
		/// decode a text encoded with Base 64 code
		/// </summary>
		/// <param name="base64EncodedData"></param>
		/// <returns></returns>
		public static string Base64Decode( string base64EncodedData )
		{
			string lResult = string.Empty;
			try
			{
				var base64EncodedBytes = System.Convert.FromBase64String(base64EncodedData);
				lResult = System.Text.Encoding.UTF8.GetString(base64EncodedBytes);
			}
			catch (Exception ex)
			{
				// On bad Base64 the user sees an alert with the exception and the input, and the
				// input itself is returned.
				DialogService.Alert("Base64Decode", "failed:" + ex.ToString() + ":" + base64EncodedData);
				return base64EncodedData;
			}
			return lResult;
		}
		/// <summary>
		/// encode a string with reversible way, the encoded string is an ASCII one.
		/// </summary>
		/// <param name="aString"></param>
		/// <returns></returns>
		public static string EncryptString(string aString)
		{
			// Produces ASCII only: the hex text is Base64-encoded, so "A" becomes 4 hex characters
			// and then 8 Base64 characters.
			String lResult = ToHexString(aString);
			byte[] lBytes = System.Text.Encoding.UTF8.GetBytes(lResult);
			lResult = System.Convert.ToBase64String(lBytes, 0, lBytes.Length);

			return lResult;
		}

		/// <summary>
		/// decode the encoded string to original string;
		/// </summary>
		/// <param name="aString"></param>
		/// <returns></returns>
		public static string DecryptString(string aString)
		{
			// Any exception, such as invalid Base64, is written to the console, and the input is
			// returned unchanged.
			try
			{
				byte[] lBytes = System.Convert.FromBase64String(aString);
				return RxConversion.FromHexString( RxConversion.DecompressHexString( System.Text.Encoding.UTF8.GetString(lBytes, 0, lBytes.Length)));
			}
			catch (Exception ex)
			{
				Console.WriteLine("DecryptString Exception:" + ex.ToString() + ",{" + aString + "}");
			}
			return aString;
		}



		public static string AddToStringList(string pStringListStr, string pItemStr)
		{
			return AddToStringList(pStringListStr, pItemStr, ",");
		}

		/// <summary>
		/// An empty list yields just the item; otherwise the separator is inserted, so ("a", "b")
		/// gives "a,b".
		/// </summary>
		public static string AddToStringList(string pStringListStr, string pItemStr, string pSeperatorStr)
		{
			if (pStringListStr.Length == 0)
			{
				return pItemStr;
			}
			else
			{
				return pStringListStr + pSeperatorStr + pItemStr;
			}
		}

		public static string ListToString(List<string> pList)
		{
			return ListToString(pList, ",");
		}

		public static string ListToString(List<int> pList)
		{
			return ListToString(pList, ",");
		}

		/// <summary>
		/// Returns empty for a null list. Because the separator is added only once the result is
		/// non-empty, leading empty items vanish: ["", "x"] gives "x".
		/// </summary>
		public static string ListToString(List<string> pList, string pSeperator)
		{
			if (pList == null)
			{
				return string.Empty;
			}
			String lResult = string.Empty;
			foreach (string pStr in pList)
			{
				if (lResult.Length > 0)
				{ lResult += pSeperator + pStr; } else 
				{ lResult = pStr; }
			}
			return lResult;
		}

		public static string ListToString(List<int> pList, string pSeperator)
		{
			if (pList == null)
			{
				return string.Empty;
			}
			String lResult = string.Empty;
			foreach (int pStr in pList)
			{
				if (lResult.Length > 0)
				{   lResult += pSeperator + pStr.ToString(); } else 
				{   lResult = pStr.ToString(); }
			}
			return lResult;
		}


		public static string ASCIIBufferToString(byte[] aBuffer, int aOffset, int aLength)
		{
			System.Text.Encoding lEncoding = System.Text.Encoding.UTF8; 
			return lEncoding.GetString(aBuffer, aOffset, aLength);
		}

		/// <summary>
		/// XORs the caller's buffer in place, with the mask index starting at 0 at aOffset, so the
		/// buffer is left changed and a second call flips it back. It undoes
		/// StringToSecureASCIIBuffer when decoding from that buffer's start.
		/// </summary>
		public static string  SecureASCIIBufferToString(byte[] aBuffer, int aOffset, int aLength)
		{
			System.Text.Encoding lEncoding = System.Text.Encoding.UTF8;
			int i;
			for (i = 0; i < aLength; i++)
			{
				aBuffer[i + aOffset] = (byte)(aBuffer[i + aOffset] ^ XORBITS[i % XORBITCOUNT]);
			}
			return lEncoding.GetString(aBuffer, aOffset, aLength);
		}

		public static byte[] StringToASCIIBuffer(string aString)
		{
			System.Text.Encoding lEncoding = System.Text.Encoding.UTF8; 
			return lEncoding.GetBytes(aString);

		}

		/// <summary>
		/// Masks fresh UTF-8 bytes by position; the result is read back through
		/// SecureASCIIBufferToString.
		/// </summary>
		public static byte[] StringToSecureASCIIBuffer(string aString)
		{
			System.Text.Encoding lEncoding = System.Text.Encoding.UTF8;
			int i;
			byte[] lTmpBtyeAry = lEncoding.GetBytes(aString);
			for (i = 0; i < lTmpBtyeAry.Length; i++)
			{	
				lTmpBtyeAry[i] = (byte)(lTmpBtyeAry[i] ^ XORBITS[i % XORBITCOUNT]);
			}
			return lTmpBtyeAry;
		}



		/// <summary>
		/// Each segment is split at its first KeyValueDelimiter; the key is trimmed and the value
		/// is not, and segments without '=' are skipped. Example "a=1; b =x=y" with ';' gives a =
		/// "1" and b = "x=y". A repeated key throws from Dictionary.Add.
		/// </summary>
		public static Dictionary<string, object> StringToParams(string aString, char pDelimiter)
		{
			string[] lPairs = aString.Split(pDelimiter);
			int lValueIndex;
			Dictionary<string, object> lResult = new Dictionary<string, object>();

			foreach (string lPurePara in lPairs)
			{
				lValueIndex = lPurePara.IndexOf(KeyValueDelimiter);
				if (lValueIndex >= 0)
				{
					lResult.Add(lPurePara.Substring(0, lValueIndex).Trim(), lPurePara.Substring(lValueIndex + 1));
				}
			}
			return lResult;
		}


		public static Dictionary<string, object> StringToParams(string aString)
		{
			Dictionary<string, object> lResult = new Dictionary<string, object>();

			// Null or empty input gives an empty dictionary rather than a single empty segment.
			if (!string.IsNullOrEmpty(aString))
			{
				string[] lPairs = aString.Split(ParamDelimiter);
				int lValueIndex;

				foreach (string lPurePara in lPairs)
				{
					lValueIndex = lPurePara.IndexOf(KeyValueDelimiter);
					if (lValueIndex >= 0)
					{
						lResult.Add(lPurePara.Substring(0, lValueIndex).Trim(), lPurePara.Substring(lValueIndex + 1));
					}

				}

			}
			return lResult;

		}

		/// <summary>
		/// Same parsing as StringToParams, over UTF-8 text taken from a buffer slice.
		/// </summary>
		public static Dictionary<string, object> ASCIIBufferToParams(byte[] aBuffer, int aOffset, int aLength)
		{
			string lString = ASCIIBufferToString(aBuffer, aOffset, aLength);
			string[] lPairs = lString.Split(ParamDelimiter);
			int lValueIndex;
			Dictionary<string, object> lResult = new Dictionary<string, object>();


			foreach (string lPurePara in lPairs)
			{
				lValueIndex = lPurePara.IndexOf(KeyValueDelimiter);
				if (lValueIndex >= 0)
				{
					lResult.Add(lPurePara.Substring(0, lValueIndex).Trim(), lPurePara.Substring(lValueIndex + 1));
				}

			}
			return lResult;

		}

		/// <summary>
		/// Writes "key=value;" for each entry in enumeration order, including a trailing ';'; the
		/// resulting empty last segment has no '=' and is skipped when read back.
		/// </summary>
		public static string ParamsToString(Dictionary<string, object> aHt)
		{
			StringBuilder lParaStr = new StringBuilder();
			foreach (string lKeyValue in aHt.Keys)
			{
				string lValueStr = aHt[lKeyValue].ToString();
				lParaStr.Append(lKeyValue);
				lParaStr.Append("=");
				lParaStr.Append(lValueStr);
				lParaStr.Append(";");
			}
			return lParaStr.ToString();
		}

		public static byte[] ParamsToASCIIBuffer(Dictionary<string, object> aHt)
		{
			string lParaStr = ParamsToString(aHt);
			System.Text.Encoding lEncoding = System.Text.Encoding.UTF8;
			// The buffer is sized by character count, which matches the UTF-8 byte count only for
			// ASCII keys and values.
			byte[] lResult = new byte[lParaStr.Length];
			lEncoding.GetBytes(lParaStr, 0, lParaStr.Length, lResult, 0);
			return lResult;
		}

		public static string ExtractStringParam(Dictionary<string, object> aHT, string aParamName)
		{
			return ExtractStringParam(aHT, aParamName, string.Empty);
		}
		/// <summary>
		/// A null name or dictionary, or a missing key, yields aDefault; a found value goes through
		/// ToString and MakeSecureString.
		/// </summary>
		public static string ExtractStringParam(Dictionary<string, object> aHT, string aParamName, string aDefault)
		{
			if (aParamName == null || aHT == null)
			{
				return aDefault;
			}
			string lTmpParamValue = aDefault;
			if (aHT.ContainsKey(aParamName))
			{
				lTmpParamValue = MakeSecureString(aHT[aParamName].ToString());
			}
			if (lTmpParamValue == null)
			{
				return aDefault;
			}
			return lTmpParamValue;
		}


		public static List<string> ExtractStringListParam(Dictionary<string, object> aHT, string aParamName, char aSplitter)
		{
			List<string> lResult = new List<string>();

			string lTmpParamValue = ExtractStringParam(aHT, aParamName, string.Empty);
			// An empty or missing value yields an empty list; "a,,b" yields three items, the
			// middle one empty.
			if (lTmpParamValue.Length > 0)
			{
				string[] lStringAry = lTmpParamValue.Split(aSplitter);
				foreach (string lStr in lStringAry)
				{
					lResult.Add(lStr);
				}
			}
			return lResult;
		}

		public static List<string> ExtractStringListParam(string aStringListStr, char aSplitter)
		{
			List<string> lResult = new List<string>();

			if (aStringListStr.Length > 0)
			{
				string[] lStringAry = aStringListStr.Split(aSplitter);
				foreach (string lStr in lStringAry)
				{
					lResult.Add(lStr);
				}
			}
			return lResult;
		}

		public static string AssembleStringFromStringList(List<string> pStringList, char aSplitter)
		{
			if (pStringList == null)
			{
				return string.Empty;
			}
			string lResult = string.Empty;
			foreach (string lStr in pStringList)
			{
				if (lResult.Length == 0)
				{
					lResult += lStr;
				}
				else
				{
					lResult += aSplitter + lStr;
				}
			}
			return lResult;
		}

		public static string AssembleStringFromIntList(List<int> pIntList, char aSplitter)
		{
			if (pIntList == null)
			{
				return string.Empty;
			}
			string lResult = string.Empty;
			foreach (int lId in pIntList)
			{
				if (lResult.Length == 0)
				{
					lResult += lId.ToString();
				}
				else
				{
					lResult += aSplitter + lId.ToString();
				}
			}
			return lResult;
		}

		/// <summary>
		/// Rebuilds the list through integer parsing, so items that are not numbers become 0:
		/// "3,x,5" gives "3,0,5".
		/// </summary>
		public static string ExtractSecureIdList(string pIntListStr)
		{
			List<int> lIntList = ExtractIntListParam(pIntListStr, ',');
			return AssembleStringFromIntList(lIntList, ',');
		}

		public static List<int> ExtractIntListParam(string aStringListStr, char aSplitter)
		{
			List<int> lResult = new List<int>();

			if (aStringListStr.Length > 0)
			{
				string[] lStringAry = aStringListStr.Split(aSplitter);
				foreach (string lStr in lStringAry)
				{
					lResult.Add(ExtractIntParam(lStr, 0));
				}
			}
			return lResult;
		}



		public static int ExtractIntParam(Dictionary<string, object> aHT, string aParamName)
		{
			return ExtractIntParam(aHT, aParamName, 0);
		}

		/// <summary>
		/// pBase must be one Convert.ToInt32 accepts (2, 8, 10 or 16). A bad base, bad digits or
		/// overflow are all caught and give aDefault; "ffff" in base 16 gives 65535.
		/// </summary>
		public static int ExtractIntParam(string aValueStr, int aDefault, int pBase)
		{
			int lResult = aDefault;
			if (aValueStr.Length == 0)
			{
				return aDefault;
			}
			try
			{
				lResult = System.Convert.ToInt32(aValueStr, pBase);
			}
			catch (Exception)
			{
				return aDefault;
			}
			return lResult;
		}

		public static int ExtractIntParam(string aValueStr, int aDefault)
		{
			int lResult = aDefault;
			if (aValueStr.Length == 0)
			{
				return aDefault;
			}
			try
			{
				// Parsed with the current culture; overflow and format errors fall back to
				// aDefault.
				lResult = System.Convert.ToInt32(aValueStr);
			}
			catch (Exception)
			{
				return aDefault;
			}
			return lResult;
		}

		public static int ExtractIntParam(Dictionary<string, object> aHT, string aParamName, int aDefault)
		{
			string lTmpParamValue;
			if (aParamName == null || aHT == null)
			{
				return aDefault;
			}
			if (!aHT.ContainsKey(aParamName))
			{
				return aDefault;
			}
			// The cast expects string values, as the StringToParams readers produce; any other
			// stored type throws here.
			lTmpParamValue = (string)aHT[aParamName];
			return ExtractIntParam(lTmpParamValue, aDefault);
		}

		public static float ExtractFloatParam(string aValueStr, float aDefault)
		{
			float lResult = aDefault;
			if (aValueStr.Length == 0)
			{
				return aDefault;
			}
			try
			{
				// Parsed with the current culture, so whether "1.5" or "1,5" is accepted depends
				// on the device locale.
				lResult = System.Convert.ToSingle(aValueStr);
			}
			catch (Exception)
			{
				return aDefault;
			}
			return lResult;
		}

		public static float ExtractFloatParam(Dictionary<string, object> aHT, string aParamName, float aDefault)
		{
			string lTmpParamValue;
			if (aParamName == null || aHT == null)
			{
				return aDefault;
			}
			if (!aHT.ContainsKey(aParamName))
			{
				return aDefault;
			}
			lTmpParamValue = (string)aHT[aParamName];
			return ExtractFloatParam(lTmpParamValue, aDefault);
		}

		public static double ExtractDoubleParam(string aValueStr, double aDefault)
		{
			double lResult = aDefault;
			if (aValueStr.Length == 0)
			{
				return aDefault;
			}
			try
			{
				// Parsed with the current culture, so the accepted decimal separator follows the
				// device locale.
				lResult = System.Convert.ToDouble(aValueStr);
			}
			catch (Exception)
			{
				return aDefault;
			}
			return lResult;
		}

		public static double ExtractDoubleParam(Dictionary<string, object> aHT, string aParamName, double aDefault)
		{
			string lTmpParamValue;
			if (aParamName == null || aHT == null)
			{
				return aDefault;
			}
			if (!aHT.ContainsKey(aParamName))
			{
				return aDefault;
			}
			lTmpParamValue = (string)aHT[aParamName];
			return ExtractDoubleParam(lTmpParamValue, aDefault);
		}

		public static DateTime ExtractDateTimeParam(byte[] pDateTimeStr)
		{
			// The bytes are read as UTF-8 and parsed with the default "yyyy-MM-dd HH:mm:ss"
			// format, with NullDateTime on failure.
			String lStrDate = System.Text.Encoding.UTF8.GetString(pDateTimeStr, 0, pDateTimeStr.Length);	

			return ExtractDateTimeParam(lStrDate, "yyyy-MM-dd HH:mm:ss", NullDateTime);
		}
		public static DateTime ExtractDateTimeParam(byte[] pDateTimeStr, String pExpectedFormatStr)
		{
			String lStrDate = System.Text.Encoding.UTF8.GetString(pDateTimeStr, 0, pDateTimeStr.Length);	

			return ExtractDateTimeParam(lStrDate, pExpectedFormatStr, NullDateTime);
		}

		public static DateTime ExtractDateTimeParam(string pDateTimeStr)
		{
			return ExtractDateTimeParam(pDateTimeStr, "yyyy-MM-dd HH:mm:ss", NullDateTime);
		}

		public static DateTime ExtractDateTimeParam(string pDateTimeStr, DateTime aDefaultDate)
		{
			return ExtractDateTimeParam(pDateTimeStr, "yyyy-MM-dd HH:mm:ss", aDefaultDate);
		}

		public static DateTime ExtractDateTimeParam(string pDateTimeStr, string pExpectedFormatStr)
		{
			return ExtractDateTimeParam(pDateTimeStr, pExpectedFormatStr, NullDateTime);
		}
		public static DateTime ExtractDateTimeParam(string pDateTimeStr, string pExpectedFormatStr, DateTime aDefaultDate)
		{
			DateTime lResult = aDefaultDate;
			try
			{
				// Parsing uses the invariant culture, so the format must match exactly; only
				// FormatException is turned into aDefault.
				lResult = DateTime.ParseExact(pDateTimeStr, pExpectedFormatStr, System.Globalization.CultureInfo.InvariantCulture);
			}
			catch (FormatException ex)
			{
				Console.WriteLine("Format : " + pDateTimeStr + " not recognized as " + pExpectedFormatStr + "," + DateTimePattern + ":" + ex.ToString());
				return aDefaultDate;
			}
			return lResult;
		}

		public static string GetMD5String(string pStringStr)
		{
			// Returns the MD5 of the UTF-8 bytes as 32 lowercase hex characters, two per byte.
			MD5CryptoServiceProvider lMd5 = new MD5CryptoServiceProvider();
			byte[] lBytes = System.Text.Encoding.UTF8.GetBytes(pStringStr);
			lBytes = lMd5.ComputeHash(lBytes);

			StringBuilder sb = new StringBuilder();
			foreach (byte b in lBytes)
			{
				sb.Append(b.ToString("x2").PadLeft(2, '0').ToLower());
			}
			return sb.ToString();
		}

		public static string TimeDiffToString(DateTime pDateTime)
		{
			return TimeDiffToString(pDateTime, DateTime.Now);
		}
		public static string TimeDiffToString(DateTime pDateTime, DateTime pSubtractDate)
		{
			// A pDateTime earlier than pSubtractDate gives a negative span, so no branch fires and
			// the result is empty.
			TimeSpan lSpan = pDateTime.Subtract(pSubtractDate);

			// The figures are approximate: a year counts as 365 days, a month as 30 and a week as
			// 7 (all from TotalDays), while days, hours and minutes come from the span's own
			// components.
			int lYearsInt = (int)lSpan.TotalDays / 365;
			int lMonthsInt = (int)(lSpan.TotalDays % 365) / 30;
			int lWeeksInt = (int)(lSpan.TotalDays % 365 % 30) / 7;

			int lDaysInt = lSpan.Days;
			int lHoursInt = lSpan.Hours;
			int lMinutes = lSpan.Minutes;

			string lResult = string.Empty;
			// Years, months, several weeks and several days return at once; a single week, a
			// single day, hours and minutes build up together. Example: 10 days first adds "1
			// Week" and then returns "10 Dagen", dropping it. 1 day 2 h 10 min gives Eendag, "2
			// Uren" and "10 Minuten".
			if (lYearsInt > 1)
			{
				return lYearsInt.ToString() + " " + Strings.Jaren + " ";
			}
			else if (lYearsInt > 0)
			{
				return " " + Strings.Ruim_Een_Jaar + " ";
			}
			else if (lMonthsInt > 1)
			{
				return lMonthsInt.ToString() + " " + Strings.Maanden + " ";
			}
			else if (lMonthsInt > 0)
			{
				return " " + Strings.Ruim_een_maand + " ";
			}
			else if (lWeeksInt > 1)
			{
				return lWeeksInt.ToString() + " " + Strings.Weken + " ";
			}
			else if (lWeeksInt > 0)
			{
				lResult += lWeeksInt.ToString() + " " + Strings.Week + " ";
			}
			if (lDaysInt > 1)
			{
				return lDaysInt.ToString() + " " + Strings.Dagen + " ";
			}
			else if (lDaysInt > 0)
			{
				lResult += " " + Strings.Eendag + " ";
			}
			if (lHoursInt > 1)
			{
				lResult += lHoursInt.ToString() + " " + Strings.Uren + " ";
			}
			else if (lHoursInt > 0)
			{
				lResult += " " + Strings.EenUur + " ";
			}
			// The quarter and half phrases are used only when nothing larger was added, so 50
			// minutes alone gives DrieKwartUuur, but 1 hour 50 gives "50 Minuten" after the hour.
			if (lResult == string.Empty && lMinutes > 45)
			{
				return lResult + " " + Strings.DrieKwartUuur + " ";
			}
			else if (lResult == string.Empty && lMinutes > 30)
			{
				return lResult + " " + Strings.HalfUur + " ";
			}
			else if (lMinutes > 0)
			{
				lResult += lMinutes.ToString() + " " + Strings.Minuten + " ";
			}
			return lResult;
		}
		/// <summary>
		/// The value returned by the date readers when parsing fails.
		/// </summary>
		public static System.DateTime NullDateTime = new System.DateTime(1, 1, 1);
		/// <summary>
		/// Both patterns are read from the current culture once, when the type is first used.
		/// </summary>
		public static string DateTimePattern = System.Globalization.CultureInfo.CurrentCulture.DateTimeFormat.ShortDatePattern + " " + System.Globalization.CultureInfo.CurrentCulture.DateTimeFormat.LongTimePattern;
		public static string DatePattern = System.Globalization.CultureInfo.CurrentCulture.DateTimeFormat.ShortDatePattern; 
	}
}
