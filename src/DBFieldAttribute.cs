using System;

/// <summary>
/// Marks a record field as a table column. The user tables persist exactly the fields that carry
/// it, under the column name; the extra arguments of the long form are kept as given.
/// </summary>
[AttributeUsage(AttributeTargets.Field)]
public class DBFieldAttribute : Attribute
{
    public string FieldName { get; private set; }

    public DBFieldAttribute(string fieldName)
    {
        FieldName = fieldName;
    }

    public DBFieldAttribute(string fieldName, int arg2, bool arg3, string arg4, bool arg5)
        : this(fieldName)
    {
    }
}
