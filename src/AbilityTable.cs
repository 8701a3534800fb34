using System;

/// <summary>
/// One active ability type; the id is the type's value plus 1.
/// </summary>
public class AbilityRecord : DBRecord
{
    [DBField("idAbilityType")] public int idAbilityType;

    public AbilityRecord(DBTable parentTable) : base(parentTable)
    {
    }

    public BaseActiveAbility.AbilityTypes AbilityType
    {
        get
        {
            return (BaseActiveAbility.AbilityTypes)idAbilityType;
        }
    }
}

/// <summary>
/// One record per BaseActiveAbility.AbilityTypes value; the abilities' tuning is in the
/// ActiveAbilitySettings assets.
/// </summary>
public class AbilityTable : DBTable
{
    public AbilityTable() : base(DBManager.database, "Ability", typeof(AbilityRecord), false, false)
    {
    }

    protected override void LoadTestData()
    {
        foreach (BaseActiveAbility.AbilityTypes abilityType in Enum.GetValues(typeof(BaseActiveAbility.AbilityTypes)))
        {
            AbilityRecord record = MakeRecord() as AbilityRecord;

            if (record == null)
                continue;

            record.id = (int)abilityType + 1;
            record.idAbilityType = (int)abilityType;

            AddRecord(record);
        }
    }

    public AbilityRecord GetRecordByType(BaseActiveAbility.AbilityTypes abilityType)
    {
        foreach (AbilityRecord record in _records)
        {
            if (record.AbilityType == abilityType)
                return record;
        }

        return null;
    }
}
