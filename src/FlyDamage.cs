/*
 * Floating damage number: SetTarget sets a world position and the text "-damage". Each frame it
 * rises speedUp units per second in world space, is projected to the screen, fades during its last
 * second and is destroyed when lifeTime reaches 0.
 */
using UnityEngine;
using UnityEngine.UI;

public class FlyDamage : MonoBehaviour {
    
    public Text damageText;

    public float speedUp = 10;
    private Vector3 _worldPosition;
    public float lifeTime = 2;

    public void SetTarget(Vector3 worldPosition, int damage)
    {
        this._worldPosition = worldPosition;
        damageText.text = "-" + damage;

        // This already moves the number up by one frame's step before it is placed.
        UpdatePosition();
    }
    
    void Update ()
    {
        lifeTime -= Time.deltaTime;
        UpdatePosition();
        UpdateTransparent();
        if (lifeTime <= 0)
        {
            Destroy(this.gameObject);
        }
    }

    private void UpdateTransparent()
    {
        if (lifeTime > 1)
        {
            return;
        }
        // Alpha equals the seconds left, e.g. 0.5 left gives half transparency.
        damageText.color = new Color(damageText.color.r, damageText.color.g, damageText.color.b, lifeTime);
    }

    void UpdatePosition()
    {
        _worldPosition += Vector3.up * speedUp * Time.deltaTime;

        var screenPos = Camera.main.WorldToScreenPoint(_worldPosition);
        // The text is hidden while the point is behind the camera.
        if (screenPos.z < 0)
        {
            damageText.gameObject.SetActive(false);
            return;
        }
        damageText.gameObject.SetActive(true);
        transform.position = screenPos;
    }
}
