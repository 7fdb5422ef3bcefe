/*
 * Parses JSON text by recursive descent over one string, with the cursor m_iPos shared by every
 * private method. Parse resets the text and cursor, and ParseValue picks a branch from the next
 * non-space character. Objects and arrays call ParseValue again for each member, passing the key,
 * or null inside arrays, as the child's name. Strings go through ParseString, and each failure
 * throws the FormatException built by Fail, carrying the cursor position.
 */
using System;
using System.Globalization;
using System.Text;

namespace ChemiJson
{
	/// <summary>
	/// Reads JSON text into JsonObjectCollection / JsonArrayCollection / value objects. Numbers keep
	/// their text; a null becomes a JsonStringValue whose value is null. Bad text throws FormatException.
	/// </summary>
	public class JsonTextParser
	{
		private string m_strText;
		private int m_iPos;

		public JsonObject Parse(string strText)
		{
			m_strText = strText;
			m_iPos = 0;
			JsonObject pRoot = ParseValue(null);
			SkipSpace();
			// Only whitespace may follow the root value, so "1 2" fails here at position 2.
			if (m_iPos != m_strText.Length)
				throw Fail();
			return pRoot;
		}

		private FormatException Fail()
		{
			return new FormatException("json: unexpected text at " + m_iPos);
		}

		private void SkipSpace()
		{
			while (m_iPos < m_strText.Length && char.IsWhiteSpace(m_strText[m_iPos]))
				++m_iPos;
		}

		private char Peek()
		{
			SkipSpace();
			// Callers always get a real character, because the end of the text throws instead.
			if (m_iPos >= m_strText.Length)
				throw Fail();
			return m_strText[m_iPos];
		}

		private void Expect(char c)
		{
			if (Peek() != c)
				throw Fail();
			++m_iPos;
		}

		private bool TakeWord(string strWord)
		{
			// Near the end of the text, the shorter remainder compares unequal, so this returns
			// false rather than throwing.
			if (string.CompareOrdinal(m_strText, m_iPos, strWord, 0, strWord.Length) != 0)
				return false;
			m_iPos += strWord.Length;
			return true;
		}

		private JsonObject ParseValue(string strName)
		{
			char c = Peek();
			if (c == '{')
			{
				JsonObjectCollection pObject = new JsonObjectCollection(strName);
				++m_iPos;
				// An empty object is handled before the loop, because the loop demands a key
				// first.
				if (Peek() == '}') { ++m_iPos; return pObject; }
				while (true)
				{
					if (Peek() != '"')
						throw Fail();
					string strKey = ParseString();
					Expect(':');
					pObject.Add(ParseValue(strKey));
					// After a comma another key must follow, so "{"a":1,}" fails at the quote
					// check.
					if (Peek() == ',') { ++m_iPos; continue; }
					Expect('}');
					return pObject;
				}
			}
			if (c == '[')
			{
				JsonArrayCollection pArray = new JsonArrayCollection(strName);
				++m_iPos;
				if (Peek() == ']') { ++m_iPos; return pArray; }
				while (true)
				{
					pArray.Add(ParseValue(null));
					// A trailing comma, as in "[1,]", leads ParseValue onto ']', which then fails
					// as a number.
					if (Peek() == ',') { ++m_iPos; continue; }
					Expect(']');
					return pArray;
				}
			}
			if (c == '"')
				return new JsonStringValue(strName, ParseString());
			if (TakeWord("true"))
				return new JsonBooleanValue(strName, true);
			if (TakeWord("false"))
				return new JsonBooleanValue(strName, false);
			if (TakeWord("null"))
				return new JsonStringValue(strName, null);

			int iStart = m_iPos;
			// Number characters are gathered loosely and checked by double.TryParse, but the
			// original text is kept, so "1e3" stays "1e3".
			while (m_iPos < m_strText.Length && "+-0123456789.eE".IndexOf(m_strText[m_iPos]) >= 0)
				++m_iPos;
			string strNumber = m_strText.Substring(iStart, m_iPos - iStart);
			double dCheck;
			if (strNumber.Length == 0 || !double.TryParse(strNumber, NumberStyles.Float, CultureInfo.InvariantCulture, out dCheck))
				throw Fail();
			return JsonNumericValue.FromText(strName, strNumber);
		}

		private string ParseString()
		{
			StringBuilder kSb = new StringBuilder();
			++m_iPos;
			while (true)
			{
				if (m_iPos >= m_strText.Length)
					throw Fail();
				char c = m_strText[m_iPos++];
				if (c == '"')
					return kSb.ToString();
				if (c != '\\')
				{
					kSb.Append(c);
					continue;
				}
				if (m_iPos >= m_strText.Length)
					throw Fail();
				char e = m_strText[m_iPos++];
				switch (e)
				{
				case 'n': kSb.Append('\n'); break;
				case 'r': kSb.Append('\r'); break;
				case 't': kSb.Append('\t'); break;
				case 'b': kSb.Append('\b'); break;
				case 'f': kSb.Append('\f'); break;
				case 'u':
					if (m_iPos + 4 > m_strText.Length)
						throw Fail();
					// Exactly four hex digits are read; a non-hex digit makes int.Parse throw.
					kSb.Append((char)int.Parse(m_strText.Substring(m_iPos, 4), NumberStyles.HexNumber, CultureInfo.InvariantCulture));
					m_iPos += 4;
					break;
				// Any other escape, such as \" or \\, appends the escaped character itself.
				default: kSb.Append(e); break;
				}
			}
		}
	}
}
