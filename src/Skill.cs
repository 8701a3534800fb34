/*
 * Builds skill rows from skill tree assets, computes a skill's value at a given level, and packs
 * the resulting modifiers into flat object arrays. SkillTable.LoadTestData turns each SkillSetting
 * into a SkillRecord. SkillRecord.GetValue derives the value for a level, and SkillParam stores
 * that value as either an additive or a multiplicative part, depending on the apply type.
 * ConvertToObjects flattens SkillParam arrays, ConvertToParams rebuilds them, and CalcValue sums
 * them per skill id.
 */
using UnityEngine;
using System.Data;
using System.Collections.Generic;
using System.Globalization;

public class SkillTable : DBTable
{
	/// <summary>
	/// Serves both as the progress type, which sets how the value grows per level, and as the apply
	/// type, which sets the SkillParam slot that receives the value.
	/// </summary>
	public enum SkillProgressTypes
	{
		Additive = 0,
		Multiply = 1
	}

	public SkillTable()
		: base(DBManager.database, "Skill", typeof(SkillRecord), false, false)
	{}
	
	protected override void LoadTestData()
	{
		SkillTreeSetting[] skillSettingsArr = Resources.LoadAll<SkillTreeSetting>("Settings/DB/SkillTree");
		// Ids are assigned from 1 upward across all trees, in asset load order, and the counter
		// advances only when a record is made; trees without a skill list add nothing.
		int id = 0;
		foreach(SkillTreeSetting skillTreeSetting in skillSettingsArr)
		{
			if(skillTreeSetting.skillSettings == null)
				continue;

			foreach(SkillSetting skillSetting in skillTreeSetting.skillSettings)
			{
				var skillRecord = MakeRecord() as SkillRecord;
				if(skillRecord == null)
					continue;

				id++;
				skillRecord.id = id;
				skillRecord.idSkillTree = skillTreeSetting.id;
				skillRecord.idSkillType = (int)skillSetting.skillType;
				skillRecord.startValue = skillSetting.startValue;
				skillRecord.stepValue = skillSetting.stepValue;
				skillRecord.idSkillProgressType = (int)skillSetting.skillProgressType;
				skillRecord.idSkillApplyType = (int)skillSetting.skillApplyType;
				skillRecord.skillShowType = (int)skillSetting.skillShowType;

				AddRecord(skillRecord);
			}
		}
	}

	public SkillRecord[] GetRecordsBySkillTree(int idSkillTree)
	{
		var list = new List<SkillRecord> ();
		// Linear scan that returns a new array, which is empty when no record has this tree id.
		foreach (var item in _records) 
		{
			var skillRecord = item as SkillRecord;
			if(skillRecord.idSkillTree == idSkillTree)
				list.Add(skillRecord);
		}

		return list.ToArray ();
	}
}

public class SkillRecord : DBRecord
{
	[DBField("idSkillTree", 0, false, "", true)]
	public int idSkillTree;
	[DBField("startValue", 0, false, "", true)]
	public float startValue;
	[DBField("stepValue", 0, false, "", true)]
	public float stepValue;
	[DBField("idSkillProgressType", 0, false, "", true)]
	public int idSkillProgressType;
	[DBField("idSkillApplyType", 0, false, "", true)]
	public int idSkillApplyType;
	[DBField("idSkillType", 0, false, "", true)]
	public int idSkillType;
	public int skillShowType = 0;

	public SkillRecord(DBTable parentTable):base(parentTable)
	{}

	public SkillTable.SkillProgressTypes SkillProgressType { get { return (SkillTable.SkillProgressTypes)idSkillProgressType; } }
	/// <summary>
	/// Additive sends the value to SkillParam.addParam and Multiply sends it to mulParam.
	/// </summary>
	public SkillTable.SkillProgressTypes SkillApplyType { get { return (SkillTable.SkillProgressTypes)idSkillApplyType; } }

	/// <summary>
	/// Get value string depending on skill level
	/// </summary>
	/// <param name="skillLevel"></param>
	/// <returns></returns>
	public string GetStringValue(int skillLevel)
	{
		float value = GetValue (skillLevel);
		// InvariantCulture keeps the dot as the decimal separator on every locale. For example, a
		// value of 0.11 shows as "+0.11" for Simple and as "+11%" for Percent; any other show type
		// gives an empty string.
		switch (skillShowType) 
		{
		case (int)SkillShowTypes.Simple:
			return "+" + value.ToString (CultureInfo.InvariantCulture);
		case (int)SkillShowTypes.Percent:
			return "+" + Mathf.RoundToInt(value * 100).ToString (CultureInfo.InvariantCulture) + "%";
		default:
			return string.Empty;
		}
	}

	/// <summary>
	/// Get value of skill depending on skill level
	/// </summary>
	/// <param name="skillLevel">Skill level</param>
	/// <returns>Skill value in float</returns>
	public float GetValue(int skillLevel)
	{
		// Levels of 0 and below give 0.
		if (skillLevel <= 0)
			return 0;
		// Multiply returns start times step to the power (level - 1): start 0.1, step 1.5 and
		// level 3 give 0.225. Additive returns start plus step times (level - 1): start 0.05, step
		// 0.02 and level 4 give 0.11. Both round to three decimals, and an unknown progress type
		// gives 0.
		if (SkillProgressType == SkillTable.SkillProgressTypes.Multiply) 
		{
			return Mathf.Round (startValue * Mathf.Pow (stepValue, skillLevel - 1) * 1000) / 1000;
		} 
		 else if (SkillProgressType == SkillTable.SkillProgressTypes.Additive) 
		{
			return Mathf.Round ((startValue + stepValue * (skillLevel - 1)) * 1000) / 1000; 
		}
		return 0;
	}
}

public class SkillParam
{
	/// <summary>
	/// Number of object slots one SkillParam takes in the flat array, in the order idSkill,
	/// addParam, mulParam.
	/// </summary>
	public const int ParamCount = 3;

	public int idSkill;
	public float addParam;
	public float mulParam;

	public SkillParam(SkillRecord skillRecord, int skillLevel)
	{
		idSkill = skillRecord.idSkillType;
		// Only one part carries the value; with any other apply type both parts stay at 0.
		if (skillRecord.SkillApplyType == SkillTable.SkillProgressTypes.Additive) 
		{
			addParam = skillRecord.GetValue (skillLevel);
			mulParam = 0;
		} 
		else if (skillRecord.SkillApplyType == SkillTable.SkillProgressTypes.Multiply) 
		{
			addParam = 0;
			mulParam = skillRecord.GetValue (skillLevel);
		}
	}

	public SkillParam(object[] obj)
	{
		Deserialize (obj);
	}

	public object[] Serialize()
	{
		object[] objArr = new object[ParamCount];
		objArr [0] = idSkill;
		objArr [1] = addParam;
		objArr [2] = mulParam;
		return objArr;
	}

	public void Deserialize(object[] obj)
	{
		// The slots must hold a boxed int followed by two boxed floats; any other numeric type
		// throws InvalidCastException on unboxing.
		idSkill = (int)obj [0];
		addParam = (float)obj [1];
		mulParam = (float)obj [2];
	}

	public static object[] ConvertToObjects(SkillParam[] skillParams)
	{
		// Param i fills slots i*3 through i*3+2, so two params give six objects.
		object[] objArr = new object[skillParams.Length * ParamCount];
		for (int i = 0; i < skillParams.Length; i++)
		{
			var skillParam = skillParams [i];
			object[] obj = skillParam.Serialize ();
			for (int j = 0; j < ParamCount; j++) 
			{
				objArr [i * ParamCount + j] = obj [j];
			}
		}
		return objArr;
	}

	public static SkillParam[] ConvertToParams(object[] obj)
	{
		// A length that is not a multiple of three returns null; an empty array gives an empty
		// result.
		if (obj.Length % ParamCount != 0)
		{
			return null;
		}
		SkillParam[] skillParamArr = new SkillParam[obj.Length / ParamCount];
		for (int i = 0; i < skillParamArr.Length; i++) {
			object[] objArr = new object[ParamCount];
			for (int j = 0; j < ParamCount; j++) {
				objArr [j] = obj[i * ParamCount + j];
			}
			skillParamArr [i] = new SkillParam (objArr);
		}
		return skillParamArr;
	}

	public static void CalcValue(SkillParam[] skillParams, int idSkill, out float add, out float mul)
	{
		add = 0;
		// The multiplier starts at 1 and multiplicative parts are added to it, not multiplied:
		// parts of 0.1 and 0.2 give mul 1.3. Params with other skill ids are skipped.
		mul = 1;
		foreach (var skillParam in skillParams) 
		{
			if (skillParam.idSkill != idSkill)
				continue;
			add += skillParam.addParam;
			mul += skillParam.mulParam;
		}
	}

	public static void CalcValue(object skillParamData, int idSkill, out float add, out float mul)
	{
		add = 0;
		mul = 1;
		// Null data leaves the neutral results, add 0 and mul 1.
		if (skillParamData != null) {
			var skillParams = ConvertToParams ((object[])skillParamData);
			CalcValue (skillParams, idSkill, out add, out mul);
		}
	}
}
