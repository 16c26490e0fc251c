using System;
using System.IO;
using System.Text;
using System.Threading;
using JsonFx.Json;
using UnityEngine;

/// <summary>
/// The local save settings that TalsaRa.LocalSaveManager picks by this name: each object is
/// kept in its own file, as JSON unless a subclass serializes it otherwise.
/// </summary>
public class TalsaRaLocalSaveSettings : TalsaRa.LocalSaveSettings
{
    protected Encoding Encoding
    {
        get { return Encoding.UTF8; }
    }

    protected virtual T Deserialize<T>(byte[] data)
    {
        return JsonReader.Deserialize<T>(Encoding.GetString(data));
    }

    protected virtual byte[] Serialize<T>(T dto)
    {
        return Encoding.GetBytes(JsonWriter.Serialize(dto));
    }

    public override bool Save<T>(string filePath, T dto)
    {
        return Write(filePath, Serialize(dto));
    }

    public override bool SaveAsync<T>(string filePath, T dto)
    {
        ThreadPool.QueueUserWorkItem(_ => Save(filePath, dto));
        return true;
    }

    public override bool SaveAsyncWithimmediatelySerialization<T>(string filePath, T dto)
    {
        // The object is serialized now, so later changes to it are not saved.
        byte[] data = Serialize(dto);
        ThreadPool.QueueUserWorkItem(_ => Write(filePath, data));
        return true;
    }

    public override bool Load<T>(string filePath, out T dto)
    {
        dto = default(T);
        if (!File.Exists(filePath))
        {
            return false;
        }
        try
        {
            dto = Deserialize<T>(File.ReadAllBytes(filePath));
            return true;
        }
        catch (Exception e)
        {
            Debug.LogError("Local data could not be read: " + filePath + " " + e.Message);
            return false;
        }
    }

    public override bool LoadAsync<T>(string filePath, Action<T> onLoad)
    {
        T dto;
        bool isSuccess = Load(filePath, out dto);
        onLoad(dto);
        return isSuccess;
    }

    public override bool ReadPlainString(string filePath, out string text)
    {
        text = null;
        if (!File.Exists(filePath))
        {
            return false;
        }
        text = File.ReadAllText(filePath, Encoding);
        return true;
    }

    private bool Write(string filePath, byte[] data)
    {
        try
        {
            string directory = Path.GetDirectoryName(filePath);
            if (!string.IsNullOrEmpty(directory))
            {
                Directory.CreateDirectory(directory);
            }
            // Written beside it, then moved in place: a load on another thread never reads a half-written file.
            string temp = filePath + "." + Guid.NewGuid().ToString("N") + ".tmp";
            File.WriteAllBytes(temp, data);
            File.Move(temp, filePath, true);
            return true;
        }
        catch (Exception e)
        {
            Debug.LogError("Local data could not be written: " + filePath + " " + e.Message);
            return false;
        }
    }
}
