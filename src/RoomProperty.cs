/*
 * Short fixed string keys C0 to C3 for the level, mode, rating and tank-count properties.
 */
using UnityEngine;

public static class RoomProperty
{
	public const string GameLevel = "C0";
	public const string GameMode = "C1";
	public const string PlayerRaiting = "C2";
	public const string PlayerTankCount = "C3";
}
