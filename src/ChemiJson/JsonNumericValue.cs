using System.Globalization;

namespace ChemiJson
{
	/// <summary>
	/// A JSON number, kept in its text form: GetValue() gives that text, so an int stays an int
	/// for int.Parse(GetValue().ToString()).
	/// </summary>
	public class JsonNumericValue : JsonObject
	{
		private string m_strText;

		public JsonNumericValue(long lValue) : this(null, lValue) {}

		public JsonNumericValue(string strName, long lValue)
		{
			Name = strName;
			m_strText = lValue.ToString(CultureInfo.InvariantCulture);
		}

		public JsonNumericValue(string strName, double dValue)
		{
			Name = strName;
			m_strText = dValue.ToString("R", CultureInfo.InvariantCulture);
		}

		internal static JsonNumericValue FromText(string strName, string strText)
		{
			JsonNumericValue pValue = new JsonNumericValue(strName, 0);
			pValue.m_strText = strText;
			return pValue;
		}

		public override object GetValue()
		{
			return m_strText;
		}

		public override string ToString()
		{
			return m_strText;
		}
	}
}
