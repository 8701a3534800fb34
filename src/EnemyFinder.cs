/*
 * After each frame's movement, casts a ray through the centre of gameCamera's screen, up to
 * MaxRaycastDistance, against CustomLayers.Mask.CameraBullet layers.
 */
using UnityEngine;
using SeltaRia.Attributes;
using SeltaRia.Core;

public class EnemyFinder : DIBehaviour
{
    [Inject] private IGameService _gameService;

    public const float MaxRaycastDistance = 500.0f;
    public Camera gameCamera;

    private void LateUpdate()
    {
         var ray = gameCamera.ScreenPointToRay(new Vector3(Screen.width * 0.5f, Screen.height * 0.5f, 0));

         RaycastHit hit;
         if (Physics.Raycast(ray, out hit, MaxRaycastDistance, CustomLayers.Mask.CameraBullet))
         {
         }
    }
}
