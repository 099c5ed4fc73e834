// Stand-in for LayerMask: a layer bit mask, convertible to and from int.
namespace UnityEngine
{
	public struct LayerMask
	{
		public int value;
		public static implicit operator int(LayerMask oMask) { return oMask.value; }
		public static implicit operator LayerMask(int i) { return new LayerMask { value = i }; }
	}
}
