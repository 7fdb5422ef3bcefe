// Stands in for Unity's engine: namespace UnityEngine.UI (the scripts only import it).
namespace UnityEngine.UI
{
	public abstract class Graphic : Behaviour
	{
		public Color color = Color.white;
	}
}
