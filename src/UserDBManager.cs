using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Text.Json.Serialization;
using SeltaRia.Game;
using UnityEngine;

/// <summary>
/// The player's own tables: profile, inventory and weapon shop slots. They are read from
/// UserDB.json under Application.persistentDataPath at Init (the first profile comes from
/// GameSettings when there is no file) and the whole file is written again on every save.
/// A record's persisted columns are its [DBField] fields.
/// </summary>
public static class UserDBManager
{
    public const string FileName = "UserDB.json";
    public const string GameSettingsPath = "Settings/GameSettings";

    public static UserTable user;
    public static UserInventoryTable userInventory;
    public static UserTankShopSlotTable userTankShopSlotTable;

    /// <summary>
    /// After every save.
    /// </summary>
    public static event Action UserDataChanged;
    /// <summary>
    /// A weapon became owned (by its id), e.g. its first card arrived.
    /// </summary>
    public static event Action<int> WeaponUnlocked;
    public static event Action PlayerLevelRaised;

    private static readonly JsonSerializerOptions _jsonOptions = new JsonSerializerOptions
    {
        IncludeFields = true,
        WriteIndented = true,
        Converters = { new SafeIntConverter() }
    };

    private static JsonObject _savedData;
    private static bool _loading;

    public static string FilePath => Path.Combine(Application.persistentDataPath, FileName);

    public static GameSettings GameSettings => Resources.Load<GameSettings>(GameSettingsPath);

    /// <summary>
    /// True while the tables are built from a user file, false when they make the first profile.
    /// </summary>
    public static bool HasSavedData => _savedData != null;

    /// <summary>
    /// Called by DBManager.Init once the static tables exist.
    /// </summary>
    public static void Init()
    {
        _savedData = ReadFile();
        _loading = true;

        user = new UserTable();
        userInventory = new UserInventoryTable();
        userTankShopSlotTable = new UserTankShopSlotTable();

        _loading = false;
        _savedData = null;

        Save();
    }

    public static void Save()
    {
        if (_loading || user == null || userInventory == null || userTankShopSlotTable == null)
            return;

        JsonObject root = new JsonObject();

        foreach (DBTable table in new DBTable[] { user, userInventory, userTankShopSlotTable })
        {
            JsonArray rows = new JsonArray();

            foreach (DBRecord record in table.Records)
            {
                rows.Add(WriteRecord(record));
            }

            root[table.TableName] = rows;
        }

        Directory.CreateDirectory(Application.persistentDataPath);
        File.WriteAllText(FilePath, root.ToJsonString(_jsonOptions));

        UserDataChanged?.Invoke();
    }

    /// <summary>
    /// The saved rows of a table, filled into records made by the table; empty without a file.
    /// </summary>
    public static List<JsonObject> GetSavedRows(string tableName)
    {
        List<JsonObject> rows = new List<JsonObject>();

        if (_savedData != null && _savedData[tableName] is JsonArray array)
        {
            foreach (JsonNode node in array)
            {
                if (node is JsonObject row)
                    rows.Add(row);
            }
        }

        return rows;
    }

    public static void ReadRecord(DBRecord record, JsonObject row)
    {
        record.id = row["id"] != null ? row["id"].GetValue<int>() : 0;

        foreach (FieldInfo field in record.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance))
        {
            DBFieldAttribute column = field.GetCustomAttribute<DBFieldAttribute>();
            JsonNode value;

            if (column == null || !row.TryGetPropertyValue(column.FieldName, out value) || value == null)
                continue;

            field.SetValue(record, value.Deserialize(field.FieldType, _jsonOptions));
        }
    }

    public static void RaiseWeaponUnlocked(int idWeapon)
    {
        WeaponUnlocked?.Invoke(idWeapon);
    }

    public static void RaisePlayerLevelRaised()
    {
        PlayerLevelRaised?.Invoke();
    }

    private static JsonObject WriteRecord(DBRecord record)
    {
        JsonObject row = new JsonObject { ["id"] = record.id };

        foreach (FieldInfo field in record.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance))
        {
            DBFieldAttribute column = field.GetCustomAttribute<DBFieldAttribute>();

            if (column != null)
                row[column.FieldName] = JsonSerializer.SerializeToNode(field.GetValue(record), field.FieldType, _jsonOptions);
        }

        return row;
    }

    /// <summary>
    /// A missing or unreadable file gives null, i.e. a new profile.
    /// </summary>
    private static JsonObject ReadFile()
    {
        if (!File.Exists(FilePath))
            return null;

        try
        {
            return JsonNode.Parse(File.ReadAllText(FilePath)) as JsonObject;
        }
        catch (Exception e)
        {
            Debug.LogError("Cannot read " + FilePath + ": " + e.Message);
            return null;
        }
    }

    private class SafeIntConverter : JsonConverter<SafeInt>
    {
        public override SafeInt Read(ref Utf8JsonReader reader, Type typeToConvert, JsonSerializerOptions options)
        {
            return new SafeInt(reader.GetInt32());
        }

        public override void Write(Utf8JsonWriter writer, SafeInt value, JsonSerializerOptions options)
        {
            writer.WriteNumberValue(value.GetValue());
        }
    }
}
