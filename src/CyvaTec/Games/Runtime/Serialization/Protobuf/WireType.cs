namespace CyvaTec.Games.Runtime.Serialization.Protobuf
{
	/// <summary>
	/// The wire type carried in the low three bits of every field header. Binary is the
	/// length-delimited type used for byte arrays, the same number as String.
	/// </summary>
	public enum WireType
	{
		Variant = 0,
		Fixed64 = 1,
		String = 2,
		Binary = 2,
		StartGroup = 3,
		EndGroup = 4,
		Fixed32 = 5
	}
}
