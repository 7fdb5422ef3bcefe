namespace ChemiJson
{
	/// <summary>
	/// A JSON string. The parser also keeps a JSON null as one whose value is null (written as null).
	/// </summary>
	public class JsonStringValue : JsonObject
	{
		private string m_strValue;

		public JsonStringValue(string strName, string strValue)
		{
			Name = strName;
			m_strValue = strValue;
		}

		public override object GetValue()
		{
			return m_strValue;
		}

		public override string ToString()
		{
			return m_strValue == null ? "null" : Quote(m_strValue);
		}
	}
}
