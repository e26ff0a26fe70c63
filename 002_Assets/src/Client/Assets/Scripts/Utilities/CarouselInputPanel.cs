/*
 * Relays drag and press input up the hierarchy as Dragging and Pressing messages.
 */
using UnityEngine;

public class CarouselInputPanel : MonoBehaviour 
{
	private void OnDrag(Vector2 Delta)
	{
		SendMessageUpwards("Dragging", Delta);
	}

	private void OnPress(bool Pressing)
	{
		SendMessageUpwards("Pressing", Pressing);
	}
}
