using UnityEngine;

/// <summary>
/// Флаг выбора сервера для установки соединения
/// </summary>
public enum ServerConnection
{
	/// <summary>
	/// The values are pinned, so each server choice keeps its number whatever the member order.
	/// </summary>
	MasterServer = 0,
	GameServer = 1,
    NameServer = 2,
}
