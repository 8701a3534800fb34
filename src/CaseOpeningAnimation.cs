using UnityEngine;
using SeltaRia.Core;

/// <summary>
/// The chest opening scene object of the main menu; MainMenu shows it for a case opening and turns
/// it and its Animator off on every camera switch.
/// </summary>
public class CaseOpeningAnimation : DIBehaviour
{
    [SerializeField] private Animator _animator;

    public Animator Animator => _animator;
}
