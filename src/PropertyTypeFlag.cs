/// <summary>
/// Byte-sized flags Game (1) and Actor (2), and GameAndActor ORs them to 3.
/// </summary>
[System.Flags]
public enum PropertyTypeFlag : byte {
    None = 0,
    Game = 1,
    Actor = 2,
    GameAndActor = None | Game | Actor
}
