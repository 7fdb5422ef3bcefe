using System.Text;

namespace ChemiJson
{
	/// <summary>
	/// A JSON object. The string indexer gives the first item of that name, or null when absent.
	/// </summary>
	public class JsonObjectCollection : JsonCollection
	{
		public JsonObjectCollection() {}

		public JsonObjectCollection(string strName)
		{
			Name = strName;
		}

		public JsonObject this[string strName]
		{
			get
			{
				foreach (JsonObject pItem in m_kList)
				{
					if (pItem.Name == strName)
						return pItem;
				}
				return null;
			}
		}

		public override string ToString()
		{
			StringBuilder kSb = new StringBuilder("{");
			for (int i = 0; i < m_kList.Count; ++i)
			{
				if (i > 0) kSb.Append(',');
				kSb.Append(Quote(m_kList[i].Name ?? "")).Append(':').Append(m_kList[i].ToString());
			}
			return kSb.Append('}').ToString();
		}
	}
}
