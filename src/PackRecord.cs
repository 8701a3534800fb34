/// <summary>
/// A pack: its Pack-type item and its code. The pack's weighted contents are in ItemPackTable.
/// </summary>
public class PackRecord : DBRecord
{
    [DBField("idItem")] public int idItem;
    [DBField("code")] public string code;

    public PackRecord(DBTable parentTable) : base(parentTable)
    {
    }
}
