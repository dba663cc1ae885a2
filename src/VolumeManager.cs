/*
 * Exposes a ChangeVolume method whose body is empty, so calls do nothing.
 */
using UnityEngine;

[System.Serializable]
public class VolumeManager : MonoBehaviour
{
    public virtual void ChangeVolume()
    {
    }
}
