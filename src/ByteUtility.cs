/*
 * Reads the values of a binary table file (see TableUtility). Every value is taken off the front
 * of data: data becomes the bytes after it, and is empty once the last value has been read.
 * Numbers are little-endian: int 4 bytes, short 2 bytes, float 4 bytes (IEEE 754). A string is its
 * UTF-8 length as an int and then its UTF-8 bytes. A list is one string holding its items joined
 * by the separator that the file's header names (its "localization" string, e.g. ","); an empty
 * string is an empty list.
 */
using System.Buffers.Binary;
using System.Collections.Generic;
using System.Text;

public static class ByteUtility
{
    public static string ReadString(ref byte[] data)
    {
        int length = ReadInt(ref data);
        string value = Encoding.UTF8.GetString(data, 0, length);
        data = data[length..];
        return value;
    }

    public static int ReadInt(ref byte[] data)
    {
        int value = BinaryPrimitives.ReadInt32LittleEndian(data);
        data = data[4..];
        return value;
    }

    public static short ReadShort(ref byte[] data)
    {
        short value = BinaryPrimitives.ReadInt16LittleEndian(data);
        data = data[2..];
        return value;
    }

    public static float ReadFloat(ref byte[] data)
    {
        float value = BinaryPrimitives.ReadSingleLittleEndian(data);
        data = data[4..];
        return value;
    }

    public static List<string> ReadListString(ref byte[] data, string localization)
    {
        string text = ReadString(ref data);
        var list = new List<string>();
        if (text.Length > 0)
        {
            list.AddRange(text.Split(localization));
        }
        return list;
    }

    public static List<int> ReadListInt(ref byte[] data, string localization)
    {
        return ReadListString(ref data, localization).ConvertAll(int.Parse);
    }
}
