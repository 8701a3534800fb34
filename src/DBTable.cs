using System;
using System.Collections.Generic;
using System.Text.Json.Nodes;

/// <summary>
/// Base of every table. The constructor loads the rows at once through the virtual LoadTestData,
/// so derived constructors can already walk _records. Lookups by id return the first match or null.
/// </summary>
public class DBTable
{
    protected List<DBRecord> _records = new List<DBRecord>();

    private readonly string _tableName;
    private readonly Type _recordType;

    public DBTable(DBDatabase database, string tableName, Type recordType, bool arg4, bool arg5)
    {
        _tableName = tableName;
        _recordType = recordType;

        LoadTestData();
    }

    public string TableName => _tableName;

    public List<DBRecord> Records => _records;

    public int Count => _records.Count;

    protected virtual void LoadTestData()
    {
    }

    /// <summary>
    /// A new empty record of the table's record type, not yet added; null if the type has no
    /// (DBTable) constructor.
    /// </summary>
    protected DBRecord MakeRecord()
    {
        try
        {
            return Activator.CreateInstance(_recordType, this) as DBRecord;
        }
        catch (MissingMethodException)
        {
            return null;
        }
    }

    protected void AddRecord(DBRecord record)
    {
        _records.Add(record);
    }

    /// <summary>
    /// User tables: adds the rows the user file holds for this table.
    /// </summary>
    protected void LoadSavedRows()
    {
        foreach (JsonObject row in UserDBManager.GetSavedRows(TableName))
        {
            DBRecord saved = MakeRecord();
            UserDBManager.ReadRecord(saved, row);
            AddRecord(saved);
        }
    }

    public DBRecord GetRecordById(int id)
    {
        foreach (DBRecord record in _records)
        {
            if (record.id == id)
                return record;
        }

        return null;
    }

    public T GetRecordById<T>(int id) where T : DBRecord
    {
        return GetRecordById(id) as T;
    }

    public DBRecord GetRecordByIndex(int index)
    {
        return _records[index];
    }

    /// <summary>
    /// Static tables keep nothing; user tables write the user file.
    /// </summary>
    public virtual void Save()
    {
    }
}
