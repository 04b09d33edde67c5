using UnityEngine;
using System.Runtime.Serialization.Formatters.Binary;
using System.IO;
using System;
using System.Runtime.Serialization;
using System.Reflection;
using System.Linq;

/// <summary>
/// Reads and writes whole object graphs with BinaryFormatter; loading goes through
/// VersionDeserializationBinder, which limits which types a file may create.
/// </summary>
public class EasySerializer
{
    /// <summary>
    /// Serializes an object and writes it to the target directory.
    /// </summary>
    /// <param name="serializableObject">
    /// An object to be serialized. Make sure you've implemented/marked it with the ISerializable or SerializableAttribute interfaces/attributes.
    /// </param>
    /// <param name="filePath">The file path in the form of "directory/file.dat"</param>
    ///
    public static void SerializeObjectToFile(object serializableObject, string filePath)
    {

        // NOTE: This line is required on Linux Ubuntu and Windows for some reason - otherwise there be Exceptions
        SetEnvironmentVariables();

        // Open a stream for secure, efficient binary write operations
        using Stream writeStream = File.Open(filePath, FileMode.Create);
        // Spawn a binary formatter, the thing that performs the auto-magic
        BinaryFormatter binaryFormatter = new BinaryFormatter();

        binaryFormatter.Binder = new VersionDeserializationBinder();

        // Have the formatter serialize the object, and spit it out into the stream
        binaryFormatter.Serialize(writeStream, serializableObject);

        // Cleanup the leftovers and advance to the next crime scene
        writeStream.Close();
    }

    /// <summary>
    /// Deserializes an object from the target file. May cause a exception if something goes wrong.
    /// </summary>
    /// <param name="filePath">The file path in the form of "directory/file.dat"</param>
    /// <returns>An object (feed it into a cast)</returns>
    ///
    public static object DeserializeObjectFromFile(string filePath)
    {
        // A missing file gives null rather than an exception, so callers must check for null
        // before casting.
        if (!File.Exists(filePath))
        {
            return null;
        }
        // NOTE: This line is required on Linux Ubuntu and Windows for some reason - otherwise there be Exceptions
        SetEnvironmentVariables();

        // Open a stream for secure, efficient binary read operations
        Stream readStream = null;
        // The file can vanish between the Exists check and this open, and that case also returns
        // null; other IO errors still propagate.
        try 
        {
            readStream = File.Open(filePath, FileMode.Open, FileAccess.Read, FileShare.Read);
        }
        catch (FileNotFoundException)
        {
          return null;
        }
       
        // Spawn a binary formatter, the thing that performs the auto-magic
        BinaryFormatter binaryFormatter = new BinaryFormatter();
        binaryFormatter.Binder = new VersionDeserializationBinder();

        // Give the data from the stream to the binary formatter for processing
        object data;
        // A type rejected by the binder throws SerializationException here, and the using block
        // still disposes the stream.
        using (readStream)
            data = binaryFormatter.Deserialize(readStream);

        // Cleanup the leftovers, and return the result
        readStream.Close();
		
        return data;


    }

    // Changes / corrects the environment variable(s)
    private static void SetEnvironmentVariables()
    {
        // Runs before each formatter is created, so it is already set on the first save or load.
        System.Environment.SetEnvironmentVariable("MONO_REFLECTION_SERIALIZER", "yes");
    }
}

//Helper binder class to maintain version compatibilty
public sealed class VersionDeserializationBinder : SerializationBinder
{
    /// <summary>
    /// The assembly recorded in the file is discarded and replaced with this one, so saves written
    /// by a build with a different assembly version still resolve.
    /// </summary>
    public override Type BindToType(string assemblyName, string typeName)
    {
        if (!string.IsNullOrEmpty(assemblyName) && !string.IsNullOrEmpty(typeName))
        {
            Type typeToDeserialize = null;
            assemblyName = Assembly.GetExecutingAssembly().FullName;

            // The following line of code returns the type. 
            typeToDeserialize = Type.GetType(String.Format("{0}, {1}", typeName, assemblyName)) ?? Type.GetType(typeName);
            if (typeToDeserialize == null || !isSaveType(typeToDeserialize))
                throw new SerializationException("Type not allowed in a save file: " + typeName);

            return typeToDeserialize;
        }


        return null;
    }

    /// <summary>
    /// Arrays are judged by their element type, and generics only when they are List&lt;T&gt; with
    /// allowed arguments; for example, List&lt;ConditionDefinition&gt; passes, while
    /// List&lt;object&gt;, a Dictionary or a decimal is rejected.
    /// </summary>
    static bool isSaveType(Type type)
    {
        if (type.IsArray)
            return isSaveType(type.GetElementType());
        if (type.IsGenericType)
            return type.GetGenericTypeDefinition() == typeof(System.Collections.Generic.List<>) && type.GetGenericArguments().All(isSaveType);
        return type.Assembly == typeof(VersionDeserializationBinder).Assembly || type.IsPrimitive || type.IsEnum || type == typeof(string) || type == typeof(DateTime);
    }
}


/// <summary>
/// An example object (with fields and further complexities), that uses the ISerializable implementation of serialization.
/// Choose this way of implementing ISerializable if you're inheriting from an object that has already implemented the ISerializable interface, and you can't use the attributes above.
/// </summary> 
[System.Serializable] //To use the .dat save system, mark your object once on top with the Serializable attribute
public class ExampleObjectISerializable : System.Runtime.Serialization.ISerializable //With the .dat file system, this means every single child class
{
    /// <summary>
    /// Only the keys passed to AddValue and GetValue are stored, not these field names, so the two
    /// methods must use the same keys.
    /// </summary>
    public string m_text_1;
    public string m_text_2;

    // Implement this constructor
    public ExampleObjectISerializable(SerializationInfo info, StreamingContext context)
    {
        // All the field values are stored in the info container - extract the values out from it, and cast them into their respective types.
        this.m_text_1 = info.GetValue("m_text_1", typeof(string)) as string;
        this.m_text_2 = info.GetValue("m_text_2", typeof(string)) as string;
    }


    // Implement this method
    public void GetObjectData(SerializationInfo info, StreamingContext context)
    {
        // You can use any custom name for your name-value pair. But make sure you read the values with the same name. For ex- above during de-serialization.
        info.AddValue("m_text_1", this.m_text_1);
        info.AddValue("m_text_2", this.m_text_2);
    }
}

[System.Serializable] //To use the .dat save system, mark your object once on top with the Serializable attribute
public class ExampleObjectSerializableAttribute //With the .dat file system, this means every single child class
{
    /// <summary>
    /// Never written, so this comes back null after loading.
    /// </summary>
    [System.NonSerialized] //Use this attribute when you don't want a field to be serialized.
    public string m_text_3;

    public string m_text_1;
    public string m_text_2;
}
