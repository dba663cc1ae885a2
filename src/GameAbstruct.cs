using UnityEngine;

[System.Serializable]
public class GameAbstruct : MonoBehaviour
{
    /// <summary>
    /// Returns the first collider's object along the camera ray through the screen point, or null
    /// when nothing is hit.
    /// </summary>
    public virtual GameObject GetRaycastObj(Camera c, Vector2 pos)
    {
        RaycastHit hit;
        hit = default(RaycastHit);
        RaycastHit h = hit;
        Ray ray = c.ScreenPointToRay(pos);
        if (Physics.Raycast(ray, out h))
        {
            GameObject result = h.collider.gameObject;
            return result;
        }
        else
        {
            GameObject result = null;
            return result;
        }
    }
}
