/*
 * Returns the game object whose collider a ray from the camera through a screen point first hits,
 * else null.
 */
using UnityEngine;

[System.Serializable]
public class GameAbstruct : MonoBehaviour
{
    public virtual GameObject GetRaycastObj(Camera c, Vector2 pos)
    {
        RaycastHit h;
        Ray ray = c.ScreenPointToRay(pos);
        if (Physics.Raycast(ray, out h))
        {
            return h.collider.gameObject;
        }
        else
        {
            return null;
        }
    }
}
