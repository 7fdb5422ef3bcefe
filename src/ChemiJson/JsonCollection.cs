using System.Collections;
using System.Collections.Generic;

namespace ChemiJson
{
	/// <summary>
	/// The members shared by JSON objects and arrays: items in the order added, read by index.
	/// GetValue() gives the item list.
	/// </summary>
	public abstract class JsonCollection : JsonObject, IEnumerable<JsonObject>
	{
		protected List<JsonObject> m_kList = new List<JsonObject>();

		public int Count { get { return m_kList.Count; } }

		public JsonObject this[int iIndex] { get { return m_kList[iIndex]; } }

		public void Add(JsonObject pItem)
		{
			m_kList.Add(pItem);
		}

		public void RemoveAt(int iIndex)
		{
			m_kList.RemoveAt(iIndex);
		}

		public override object GetValue()
		{
			return m_kList;
		}

		public IEnumerator<JsonObject> GetEnumerator()
		{
			return m_kList.GetEnumerator();
		}

		IEnumerator IEnumerable.GetEnumerator()
		{
			return m_kList.GetEnumerator();
		}
	}
}
