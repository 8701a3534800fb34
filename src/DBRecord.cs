/// <summary>
/// Base of every table row. Records are made by their table through the (DBTable) constructor;
/// Save asks the table to persist them (only user tables store anything).
/// </summary>
public class DBRecord
{
    public int id;

    private readonly DBTable _parentTable;

    public DBRecord(DBTable parentTable)
    {
        _parentTable = parentTable;
    }

    public void Save()
    {
        if (_parentTable != null)
            _parentTable.Save();
    }
}
