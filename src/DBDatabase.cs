/// <summary>
/// The database every table belongs to; tables load from settings assets and the user file, so it
/// carries no state of its own.
/// </summary>
public class DBDatabase
{
}
