/// <summary>
/// Image formats a caller can pick between: Tga or Jpg.
/// </summary>
public enum IMGFormat
{
    Tga = 0,
    Jpg = 1,
}
