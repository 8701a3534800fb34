namespace SeltaRia.Core
{
    /// <summary>
    /// Marks a settings asset; the start class registers every asset in Resources/Settings.
    /// </summary>
    public interface ISettings
    {
    }
}
