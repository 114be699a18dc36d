using System;

namespace CyvaTec.Games.Runtime.Serialization.Protobuf
{
	/// <summary>
	/// Turns a message into its protobuf bytes and back. Empty or null bytes give a message with
	/// no field set.
	/// </summary>
	public static class ProtoSerializer
	{
		public static byte[] Serialize(ISerializable value)
		{
			if (value == null)
			{
				throw new ArgumentNullException(nameof(value));
			}
			ProtoWriter writer = new ProtoWriter();
			value.WriteTo(writer);
			return writer.ToArray();
		}

		public static T Deserialize<T>(byte[] bytes) where T : ISerializable
		{
			T value = Activator.CreateInstance<T>();
			ProtoReader reader = new ProtoReader(bytes ?? new byte[0]);
			value.ReadFrom(reader);
			reader.EndOfMessage();
			return value;
		}
	}
}
