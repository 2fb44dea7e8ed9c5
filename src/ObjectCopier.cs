/*
 * Deep-copies an object by serializing it with BinaryFormatter into memory and reading it back.
 */
using System;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;

// Deep copies of serializable objects
public static class ObjectCopier
{
	public static T Clone<T>(T source)
	{
		// This tests the declared type T and runs before the null check, so even a null argument
		// throws here.
		if (!typeof(T).IsSerializable)
		{
			throw new ArgumentException("The type must be serializable.", "source");
		}

		if (ReferenceEquals(source, null))
		{
			return default(T);
		}

		BinaryFormatter formatter = new BinaryFormatter();
		using (MemoryStream stream = new MemoryStream())
		{
			formatter.Serialize(stream, source);
			stream.Seek(0, SeekOrigin.Begin);
			return (T)formatter.Deserialize(stream);
		}
	}
}
