// Stands in for Unity's engine: namespace UnityEngine.UI (the scripts only import it; nothing of it is called).
namespace UnityEngine.UI
{
	// holds the namespace, which the scripts import
	internal static class Namespace { }
}
