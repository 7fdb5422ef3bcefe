namespace ChemiJson
{
	/// <summary>
	/// A JSON true/false. GetValue() gives a bool, so GetValue().ToString() is "True" or "False".
	/// </summary>
	public class JsonBooleanValue : JsonObject
	{
		private bool m_isValue;

		public JsonBooleanValue(string strName, bool isValue)
		{
			Name = strName;
			m_isValue = isValue;
		}

		public override object GetValue()
		{
			return m_isValue;
		}

		public override string ToString()
		{
			return m_isValue ? "true" : "false";
		}
	}
}
