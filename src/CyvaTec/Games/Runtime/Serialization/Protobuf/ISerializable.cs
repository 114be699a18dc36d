namespace CyvaTec.Games.Runtime.Serialization.Protobuf
{
	/// <summary>
	/// A message that writes its own fields to a ProtoWriter and reads them back from a ProtoReader.
	/// </summary>
	public interface ISerializable
	{
		void WriteTo(ProtoWriter writer);
		void ReadFrom(ProtoReader reader);
	}
}
