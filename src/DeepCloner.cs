/*
 * Makes a deep copy by serializing the object to memory with BinaryFormatter and reading it back,
 * so every object it reaches must be serializable.
 */
using System.IO;
using System;

using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;

public static class DeepCloner
{
    public static T CloneObject<T>(T source)
    {
        // The type check comes first, so even a null source of a non-serializable type throws.
        if (!typeof(T).IsSerializable)
        {
            throw new ArgumentException("The type must be serializable.", "source");
        }

        // Don't serialize a null object, simply return the default for that object
        if (object.ReferenceEquals(source, null)) {
            return default(T);
        }

        IFormatter formatter = new BinaryFormatter();
        Stream stream = new MemoryStream();
        using (stream)
        {
            formatter.Serialize(stream, source);
            stream.Seek(0, SeekOrigin.Begin);
            return (T)formatter.Deserialize(stream);
        }
    }
}
