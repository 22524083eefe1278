/*
 * Reads a versioned binary table into a dictionary of row objects. The file starts with four
 * header strings: version, localization, a '|'-separated type list and a matching list of field
 * names. Records follow, each a key string and then one value per listed type, and the fields are
 * set by reflection by name.
 */
using System;
using System.IO;
using System.Reflection;
using System.Collections.Generic;

public class TableUtility : Singleton<TableUtility>
{
    public bool Load<T>(string path,ref Dictionary<string, T> outPutData,string version) where T : class
    {
        try
        {
            Util.Log(path);
            byte[] data = File.ReadAllBytes(path);
            // Every ByteUtility read takes data by ref, and the record loop stops only when data
            // is empty, so each read must take its bytes off the front.
            string fileVersion = ByteUtility.ReadString(ref data);
            if (fileVersion != version)
            {
                Util.LogError("{0} 读取失败，版本错误",path);
                return false;
            }

            string localization = ByteUtility.ReadString(ref data);
            string[] typeList = ByteUtility.ReadString(ref data).Split('|');
            string[] nameList = ByteUtility.ReadString(ref data).Split('|');

            while (data.Length > 0)
            {
                // Needs a public parameterless constructor; FieldInfo.SetValue still sets the
                // row's readonly fields.
                T classData = System.Activator.CreateInstance(typeof(T)) as T;
                Type t = classData.GetType();
                FieldInfo info = null;
                string indexKey = ByteUtility.ReadString(ref data);
                for (int fieldCount = 0; fieldCount < typeList.Length; ++fieldCount)
                {
                    switch (typeList[fieldCount])
                    {
                        case "string":
                            info = t.GetField(nameList[fieldCount]);
                            info.SetValue(classData, ByteUtility.ReadString(ref data));
                            break;
                        case "float":
                            info = t.GetField(nameList[fieldCount]);
                            info.SetValue(classData, ByteUtility.ReadFloat(ref data));
                            break;

                        case "short":
                            info = t.GetField(nameList[fieldCount]);
                            info.SetValue(classData, ByteUtility.ReadShort(ref data));
                            break;

                        case "int":
                            // Only this case catches a failure per field. It logs the field name,
                            // and the record goes on with that field left at its default; in every
                            // other case an exception ends the whole load.
                            try
                            {
                                info = t.GetField(nameList[fieldCount]);
                                int val = ByteUtility.ReadInt(ref data);
                                 info.SetValue(classData, val);
                            }
                            catch (Exception)
                            {
                                Util.LogError(nameList[fieldCount]);
                            }

                            break;

                        case "List<string>":
                            info = t.GetField(nameList[fieldCount]);
                            info.SetValue(classData, ByteUtility.ReadListString(ref data,localization));
                            break;

                        case "List<int>":
                            info = t.GetField(nameList[fieldCount]);
                            info.SetValue(classData, ByteUtility.ReadListInt(ref data, localization));
                            break;
                        // A listed type not handled here reads no bytes, so its value must not be
                        // stored in the record.
                        default:
                            break;
                    }
                }

                // On a duplicate key the first record is kept and later ones are dropped without a
                // log.
                if (!outPutData.ContainsKey(indexKey))
                {
                    outPutData.Add(indexKey, classData);
                }

            }
        }
        catch (Exception e)
        {
            // Returns false, but records added before the failure stay in the output dictionary.
            Util.LogError(e.StackTrace);
            return false;
        }
        return true;
    }
}
