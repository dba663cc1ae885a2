// Stand-in for the NGUI plug-in: the sprite widget that the scripts name and tint.
using UnityEngine;

public class UISprite : MonoBehaviour
{
	public string spriteName = "";
	public Color color = new Color(1, 1, 1, 1);
}
