/*
 * Links arenas to player ranks and answers which arenas and tank cards a rank unlocks. Lookups are
 * cumulative: a rank sees every link at or below it. The exclusive and new methods subtract what
 * lower ranks already give, reading arenas from the arena table and cards from the chests that the
 * chest rank table assigns to each rank.
 */
using System.Collections.Generic;
using UnityEngine;

public class GameArenaPlayerRankRecord : DBRecord
{
	//////////////////////////////////////////////////
	//	Variables.
	// ////////////////////////////////////////////////

	[DBField("idPlayerRank")] public int idPlayerRank;
	[DBField("idGameArena")] public int idGameArena;

	//////////////////////////////////////////////////
	//	Initialize.
	// ////////////////////////////////////////////////
	public GameArenaPlayerRankRecord(DBTable parentTable) : base(parentTable)
	{

	}

	//////////////////////////////////////////////////
	//	Methods.
	// ////////////////////////////////////////////////

}

public class GameArenaPlayerRankTable : DBTable
{
	//////////////////////////////////////////////////
	//	Variables.
	// ////////////////////////////////////////////////


	//////////////////////////////////////////////////
	//	Initialize.
	// ////////////////////////////////////////////////
	public GameArenaPlayerRankTable() : base(DBManager.database, "GameArenaPlayerRank", typeof(GameArenaPlayerRankRecord), false, false)
	{

	}

	//////////////////////////////////////////////////
	//	Inherited methods.
	// ////////////////////////////////////////////////
	protected override void LoadTestData()
	{
		// Ids are assigned 1, 2, 3 and so on in load order rather than read from the asset.
		int id = 0;
		GameArenaPlayerRankSetting[] gameArenaPlayerRankSettings = Resources.LoadAll<GameArenaPlayerRankSetting>("Settings/DB/GameArenaPlayerRanks");

		foreach (GameArenaPlayerRankSetting setting in gameArenaPlayerRankSettings)
		{
			GameArenaPlayerRankRecord record = MakeRecord() as GameArenaPlayerRankRecord;

			if (record == null)
				continue;

			id++;
			record.id = id;
			record.idGameArena = setting.gameArenaSetting.id;
			record.idPlayerRank = setting.playerRankSetting.id;

			AddRecord(record);
		}
	}

	public List<GameArenaRecord> GetAllGameArenasByPlayerRank(int playerRank)
	{
		List<GameArenaRecord> listOfGameArenas = new List<GameArenaRecord>();

		foreach (GameArenaPlayerRankRecord record in _records)
		{
			// The lookup is cumulative: an arena tied to rank 2 is listed for rank 2 and every
			// rank above it. An arena linked more than once appears once per link.
			if (record.idPlayerRank <= playerRank)
			{
				listOfGameArenas.Add(DBManager.gameArenaTable.GetRecordById<GameArenaRecord>(record.idGameArena));
			}
		}

		return listOfGameArenas;
	}

	public List<GameArenaRecord> GetExclusiveGameArenasForPlayerRank(int playerRank)
	{
		List<GameArenaRecord> listOfGameArenas = GetAllGameArenasByPlayerRank(playerRank);

		// Removes the arenas reachable at ranks 1 to playerRank-1, leaving those first unlocked at
		// this rank. For rank 3, this is the arenas of ranks up to 3 minus those up to 2.
		// List.Remove drops one occurrence per call.
		for (int i = 1; i < playerRank; i++)
		{
			List<GameArenaRecord> listOfGameArenasInNextRank = GetAllGameArenasByPlayerRank(i);

			foreach (GameArenaRecord gameArenaRecord in listOfGameArenasInNextRank)
			{
				listOfGameArenas.Remove(gameArenaRecord);
			}
		}

		return listOfGameArenas;
	}

	public List<int> GetNewTankCardsOnPlayerRank(int playerRank)
	{
		List<int> tankCardIds = GetTankCardsOnPlayerRank(playerRank);

		// Card ids found in the chests of any lower rank, starting from rank 1, are removed, so
		// only cards first seen at this rank remain.
		for (int i = 1; i < playerRank; i++)
		{
			List<int> tankCardIdsInNextRank = GetTankCardsOnPlayerRank(i);

			foreach (int id in tankCardIdsInNextRank)
			{
				if (tankCardIds.Contains(id))
				{
					tankCardIds.Remove(id);
				}
			}
		}

		return tankCardIds;
	}

	private List<int> GetTankCardsOnPlayerRank(int playerRank)
	{
		List<int> tankCardIds = new List<int>();
		List<int> chestIdsInPlayerRank = DBManager.chestPlayerRankTable.GetChestsByPlayerRank(playerRank);

		// Collects distinct tank card ids across all chests of the rank; an id already found in an
		// earlier chest is skipped.
		foreach (int idChest in chestIdsInPlayerRank)
		{
			List<int> cardInChest = DBManager.chestTable.GetRecordById<ChestRecord>(idChest).GetTankCards();
			foreach (int cardId in cardInChest)
			{
				if (!tankCardIds.Contains(cardId))
					tankCardIds.Add(cardId);
			}
		}

		return tankCardIds;
	}
}
