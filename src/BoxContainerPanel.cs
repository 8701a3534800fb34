/*
 * Declares an empty DIBehaviour subclass with no fields or methods.
 */
using UnityEngine;
using UnityEngine.UI;
using SeltaRia.Core;

public class BoxContainerPanel : DIBehaviour
{
}
