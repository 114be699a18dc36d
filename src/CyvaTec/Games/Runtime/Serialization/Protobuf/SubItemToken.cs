/*
 * Immutable value holding a depth, a value and a wire type, which only code inside the assembly
 * can read or create.
 */
namespace CyvaTec.Games.Runtime.Serialization.Protobuf
{
	public struct SubItemToken
	{
		internal readonly uint depth, value;
		internal readonly WireType wireType;
		internal SubItemToken(uint depth, uint value, WireType wireType)
		{
			this.depth = depth;
			this.value = value;
			this.wireType = wireType;
		}
	}
}
