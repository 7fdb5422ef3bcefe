using System.Text;

namespace ChemiJson
{
	/// <summary>
	/// A JSON array; its items are written without their names.
	/// </summary>
	public class JsonArrayCollection : JsonCollection
	{
		public JsonArrayCollection() {}

		public JsonArrayCollection(string strName)
		{
			Name = strName;
		}

		public override string ToString()
		{
			StringBuilder kSb = new StringBuilder("[");
			for (int i = 0; i < m_kList.Count; ++i)
			{
				if (i > 0) kSb.Append(',');
				kSb.Append(m_kList[i].ToString());
			}
			return kSb.Append(']').ToString();
		}
	}
}
