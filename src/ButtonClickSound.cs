using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// Controlador de sonido para botones.
/// </summary>
public class ButtonClickSound : MonoBehaviour, IPointerDownHandler, IPointerUpHandler {
    [SerializeField]
    private AudioSource _audioSource = null;
    public bool PlayOnDown = true;

    
    private void Start() {
        InitComponent();
    }

    /// <summary>
    /// It reuses an existing AudioSource or adds one. Any exception is swallowed, which can leave
    /// the button silent.
    /// </summary>
    public void InitComponent() {
        
        try {
            _audioSource = gameObject.GetComponent<AudioSource>();
            if (_audioSource == null) {
                _audioSource = gameObject.AddComponent<AudioSource>();
            }

            if (bl_GameData.Instance.ButtonSound != null) {
                _audioSource.clip = bl_GameData.Instance.ButtonSound;
                _audioSource.playOnAwake = false;
            }
        } catch {

        }
    }

    void PlaySound() {
        Debug.Log("Play sound");
        if (_audioSource != null) {
            _audioSource.Play();
        }
    }

    /// <summary>
    /// PlayOnDown picks exactly one of press or release for the click.
    /// </summary>
    public void OnPointerDown(PointerEventData eventData) {
        if (PlayOnDown) {
            PlaySound();
        }
    }

    public void OnPointerUp(PointerEventData eventData) {
        if (!PlayOnDown) {
            PlaySound();
        }
    }
}
