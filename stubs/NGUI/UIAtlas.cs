// Stand-in for NGUI's UIAtlas: the texture atlas a UISprite takes its sprite from (no content here).
using UnityEngine;

public class UIAtlas : MonoBehaviour
{
}
