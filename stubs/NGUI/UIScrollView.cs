// Stand-in for NGUI's UIScrollView: the scrollable area whose children are the scrolled items. Nothing scrolls here.
using UnityEngine;

public class UIScrollView : MonoBehaviour
{
}
