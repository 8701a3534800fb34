/*
 * Builds skill tree rows from the same skill tree assets, finds a tree by its code, flattens
 * per-tree levels into object arrays and prices skill upgrades. SkillTreeParam pairs a tree id
 * with a level and uses the flat layout that SkillParam uses, but with two slots per param. The
 * cost methods on SkillTreeRecord read the tree's item from DBManager.itemTable, so that table
 * must be loaded first.
 */
using System.Data;
using UnityEngine;

public class SkillTreeTable : DBTable
{
	public SkillTreeTable()
		: base(DBManager.database, "SkillTree", typeof(SkillTreeRecord), false, false)
	{
	}

	protected override void LoadTestData()
	{
		SkillTreeSetting[] skillTreeSettingsArr = Resources.LoadAll<SkillTreeSetting>("Settings/DB/SkillTree");
		foreach (SkillTreeSetting skillTreeSetting in skillTreeSettingsArr)
		{
			var skillTreeRecord = MakeRecord() as SkillTreeRecord;
			if (skillTreeRecord == null)
				continue;

			// Record ids come from the asset ids, unlike skill records, and every asset must have
			// itemSetting set.
			skillTreeRecord.id = skillTreeSetting.id;
			skillTreeRecord.idItem = skillTreeSetting.itemSetting.id;
			skillTreeRecord.code = skillTreeSetting.code;
			skillTreeRecord.playerLevel = skillTreeSetting.playerLevel;
			skillTreeRecord.spent = skillTreeSetting.spent;
			skillTreeRecord.skillCostProgress = skillTreeSetting.skillCostProgress;
			skillTreeRecord.moneyCostProgress = skillTreeSetting.moneyCostProgress;
			skillTreeRecord.maxSkillLevel = skillTreeSetting.maxSkillLevel;
			skillTreeRecord.idSkillBlockType = (int)skillTreeSetting.skillBlockType;
			skillTreeRecord.prevBlockSpent = skillTreeSetting.prevBlockSpent;

			AddRecord(skillTreeRecord);
		}
	}

	public SkillTreeRecord GetRecordByCode(string code)
	{
		// Returns the first record whose code equals the given one, or null when none matches.
		foreach (SkillTreeRecord record in _records)
		{
			if (record.code == code)
			{
				return record;
			}
		}
		return null;
	}
}

public class SkillTreeParam
{
	/// <summary>
	/// Slots per param in the flat array: idSkillTree, then level.
	/// </summary>
	public const int ParamCount = 2;

	public int idSkillTree;
	public int level;

	public SkillTreeParam(int iIdSkillTree, int iLevel)
	{
		idSkillTree = iIdSkillTree;
		level = iLevel;
	}

	public SkillTreeParam(object[] obj)
	{
		Deserialize(obj);
	}

	public object[] Serialize()
	{
		object[] objArr = new object[ParamCount];
		objArr [0] = idSkillTree;
		objArr [1] = level;
		return objArr;
	}

	public void Deserialize(object[] obj)
	{
		// Both slots must hold boxed ints, otherwise unboxing throws InvalidCastException.
		idSkillTree = (int)obj [0];
		level = (int)obj [1];
	}

	public static object[] ConvertToObjects(SkillTreeParam[] skillTreeParams)
	{
		object[] objArr = new object[skillTreeParams.Length * ParamCount];
		for (int i = 0; i < skillTreeParams.Length; i++)
		{
			var skillParam = skillTreeParams [i];
			object[] obj = skillParam.Serialize ();
			for (int j = 0; j < ParamCount; j++) 
			{
				objArr [i * ParamCount + j] = obj [j];
			}
		}
		return objArr;
	}

	public static SkillTreeParam[] ConvertToParams(object[] obj)
	{
		// A length that is not a multiple of two returns null; param i is read from slots i*2 and
		// i*2+1.
		if (obj.Length % ParamCount != 0)
		{
			return null;
		}
		SkillTreeParam[] skillTreeParamArr = new SkillTreeParam[obj.Length / ParamCount];
		for (int i = 0; i < skillTreeParamArr.Length; i++) {
			object[] objArr = new object[ParamCount];
			for (int j = 0; j < ParamCount; j++) {
				objArr [j] = obj[i * ParamCount + j];
			}
			skillTreeParamArr [i] = new SkillTreeParam (objArr);
		}
		return skillTreeParamArr;
	}
}

public class SkillTreeRecord : DBRecord
{
	[DBField("idItem", 0, false, "", true)]
	public int idItem;
	[DBField("code", 0, false, "", true)]
	public string code;
	[DBField("playerLevel", 0, false, "", true)]
	public int playerLevel;
	[DBField("spent", 0, false, "", true)]
	public int spent;
	[DBField("skillCostProgress", 0, false, "", true)]
	public float skillCostProgress;
	[DBField("moneyCostProgress", 0, false, "", true)]
	public float moneyCostProgress;
	[DBField("maxSkillLevel", 0, false, "", true)]
	public int maxSkillLevel;
	[DBField("idSkillBlockType", 0, false, "", true)]
	public int idSkillBlockType;
	[DBField("prevBlockSpent", 0, false, "", true)]
	public int prevBlockSpent;

	public SkillTreeRecord(DBTable parentTable):base(parentTable)
	{}

	/// <summary>
	/// SkillPoint cost depending on SkillRecord.skillLevel
	/// </summary>
	/// <param name="skillLevel"></param>
	/// <returns></returns>
	public int GetSkillPointCost(int skillLevel)
	{
		var itemRecord = DBManager.itemTable.GetRecordById<ItemRecord> (idItem);
		if (itemRecord == null) 
		{
			return -1;
		}

		// Takes the item's card cost times skillCostProgress to the power skillLevel, rounds it
		// and keeps it at least 1. For example, cost 10, progress 1.5 and level 3 give 33.75,
		// which rounds to 34, while level 0 gives the base 10. A missing item returns -1 instead.
		return Mathf.Max (Mathf.RoundToInt(itemRecord.cardCost.GetValue() * Mathf.Pow (skillCostProgress, skillLevel)), 1);
	}

	/// <summary>
	/// Soft cost depending on SkillRecord.skillLevel
	/// </summary>
	/// <param name="skillLevel"></param>
	/// <returns></returns>
	public int GetMoneyCost(int skillLevel)
	{
		var itemRecord = DBManager.itemTable.GetRecordById<ItemRecord> (idItem);
		if (itemRecord == null) 
		{
			return -1;
		}

		// Uses the same formula with the item's money cost and moneyCostProgress: cost 100,
		// progress 1.2 and level 2 give 144.
		return Mathf.Max (Mathf.RoundToInt(itemRecord.cost.GetValue () * Mathf.Pow (moneyCostProgress, skillLevel)), 1);
	}
}
