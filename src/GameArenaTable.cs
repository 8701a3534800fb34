/*
 * Loads arena rows, each naming a scene and an item. Offers a lookup by scene, plus a weighted
 * random pick over every chest in the chest table regardless of player rank.
 */
using UnityEngine;

public class GameArenaRecord : DBRecord
{
	//////////////////////////////////////////////////
	//	Variables.
	// ////////////////////////////////////////////////

	[DBField("idItem")] public int idItem;
	[DBField("idScene")] public int idScene;

	//////////////////////////////////////////////////
	//	Initialize.
	// ////////////////////////////////////////////////
	public GameArenaRecord(DBTable parentTable) : base(parentTable)
	{

	}

	//////////////////////////////////////////////////
	//	Methods.
	// ////////////////////////////////////////////////

}

public class GameArenaTable : DBTable
{
	//////////////////////////////////////////////////
	//	Variables.
	// ////////////////////////////////////////////////


	//////////////////////////////////////////////////
	//	Initialize.
	// ////////////////////////////////////////////////
	public GameArenaTable() : base(DBManager.database, "GameArena", typeof(GameArenaRecord), false, false)
	{

	}

	//////////////////////////////////////////////////
	//	Inherited methods.
	// ////////////////////////////////////////////////
	protected override void LoadTestData()
	{
		GameArenaSetting[] gameArenaSettings = Resources.LoadAll<GameArenaSetting>("Settings/DB/GameArens");

		foreach (GameArenaSetting setting in gameArenaSettings)
		{
			GameArenaRecord record = MakeRecord() as GameArenaRecord;

			if (record == null)
				continue;

			// Each arena keeps its asset's own id, and idItem comes from the linked item setting.
			record.id = setting.id;
			record.idScene = setting.idScene;
			record.idItem = setting.itemSetting.id;
			AddRecord(record);
		}
	}

	/// <summary>
	/// Weighted pick among the chest table's records; with a zero weight sum the first chest is
	/// returned.
	/// </summary>
	public ChestRecord GetRandomChest()
	{
		int sumWeights = 0;

		foreach (ChestRecord record in DBManager.chestTable.Records)
		{
			sumWeights += record.weight;
		}

		// Summing over the whole table and then subtracting weights picks each chest in proportion
		// to its weight. An empty chest table returns null.
		int random = URandom.gameplay.Range(0, sumWeights);

		foreach (ChestRecord record in DBManager.chestTable.Records)
		{
			random -= record.weight;

			if (random < 0 || sumWeights == 0)
			{
				return record;
			}
		}

		return null;
	}

	public GameArenaRecord GetRecordByIdScene(int idScene)
	{
		// Linear scan that returns the first arena using the scene, or null when none does.
		foreach (GameArenaRecord r in Records)
		{
			if (r.idScene == idScene)
				return r;
		}

		return null;
	}
}
