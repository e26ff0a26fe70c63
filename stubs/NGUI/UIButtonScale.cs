// Stand-in for NGUI's UIButtonScale: scales a button on hover/press. Nothing is hovered or pressed here,
// so the component only exists to be enabled and disabled.
using UnityEngine;

public class UIButtonScale : MonoBehaviour
{
}
