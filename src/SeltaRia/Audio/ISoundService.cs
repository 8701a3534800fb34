using UnityEngine;
using SeltaRia.Core;

namespace SeltaRia.Audio
{
    /// <summary>
    /// Both PlaySound overloads return the source that plays the sound. Keep it to stop that sound
    /// later with StopSound or StopLoop.
    /// </summary>
    public interface ISoundService : IService
    {
        /// <summary>
        /// Нижнее значение рэнджа рандомных питчей.
        /// </summary>
        float LowPitchRange { get; }

        /// <summary>
        /// Верхнее значение рэнджа рандомных питчей.
        /// </summary>
        float HighPitchRange { get; }

        /// <summary>
        /// Включены ли звуки в игре? При установке значения этого свойства в FALSE все
        /// проигрываемые в данный момент звуки будут выключены.
        /// </summary>
        bool IsEnabled { get; set; }

        /// <summary>
        /// getSource and freeSource form a pair: a source taken with one goes back through the
        /// other.
        /// </summary>
        AudioSource getSource(AudioClip clip);

        void freeSource(AudioSource source);

        // Возвращает созданный аудио-сурс
        AudioSource PlaySound(string soundName, bool loop = false, bool randomPitch = false);

        // Возвращает созданный аудио-сурс
        AudioSource PlaySound(AudioClip audioClip, bool loop = false, float pitch = 1.0f);

        void StopSound(AudioSource fxSource);

        void StopLoop(AudioSource source);
    }
}
