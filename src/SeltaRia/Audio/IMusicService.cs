using UnityEngine;
using SeltaRia.Core;

namespace SeltaRia.Audio
{
    /// <summary>
    /// Сервис, отвечающий за воспроизведение фоновой музыки в игре.
    /// </summary>
    public interface IMusicService : IService
    {
        /// <summary>
        /// Включен ли режим проигрывания фоновой музыки?
        /// </summary>
        bool IsEnabled { get; set; }

        /// <summary>
        /// Начать проигрывание указанного аудио-клипа.
        /// </summary>
        /// <param name="clip"></param>
        /// <param name="loop"></param>
        /// <param name="volume"></param>
        void PlayMusic(AudioClip clip, bool loop = true, float volume = 1.0f);

        /// <summary>
        /// Остановить проигрывание музыки.
        /// </summary>
        void StopMusic();
    }
}
