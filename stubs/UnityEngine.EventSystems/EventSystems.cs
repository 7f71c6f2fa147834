// Stand-in for UnityEngine.EventSystems. The game's scripts name the namespace and use nothing
// of it; the pointer's event data is what it holds.
namespace UnityEngine.EventSystems
{
    public class PointerEventData
    {
    }
}
