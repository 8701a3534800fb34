namespace SeltaRia.Core
{
    /// <summary>
    /// Offline is 0, so a fresh status starts as not initialized.
    /// </summary>
    public enum ServiceStatus
    {
        Offline, // Сервис еще не был проинициализирован.
        Ready,   // Сервис проинициализирован и готов к запуску.
        Running, // Сервис проинициализирован и запущен.
    }
}
