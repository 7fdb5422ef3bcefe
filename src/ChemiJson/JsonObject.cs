using System.Text;

namespace ChemiJson
{
	/// <summary>
	/// A JSON value with the name it has inside its parent object (null at the root or in an array).
	/// ToString() writes the value as JSON text.
	/// </summary>
	public abstract class JsonObject
	{
		public string Name { get; set; }

		public abstract object GetValue();

		public static string Quote(string strText)
		{
			StringBuilder kSb = new StringBuilder("\"");
			foreach (char c in strText)
			{
				switch (c)
				{
				case '"': kSb.Append("\\\""); break;
				case '\\': kSb.Append("\\\\"); break;
				case '\n': kSb.Append("\\n"); break;
				case '\r': kSb.Append("\\r"); break;
				case '\t': kSb.Append("\\t"); break;
				case '\b': kSb.Append("\\b"); break;
				case '\f': kSb.Append("\\f"); break;
				default:
					if (c < ' ') kSb.Append("\\u").Append(((int)c).ToString("x4"));
					else kSb.Append(c);
					break;
				}
			}
			return kSb.Append('"').ToString();
		}
	}
}
