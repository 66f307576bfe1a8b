/*
 * Turns a mouse press on a 3D object into a click. The local OnClickEvent runs first, then a
 * Button3DClickEvent carrying this GameObject goes out on the bus, if one was injected or set.
 */
using Zaltanix.Messaging;
using UnityEngine;
using UnityEngine.EventSystems;
using Zenject;

public struct Button3DClickEvent : IMessageBusEvent
{
	public GameObject owner;

	public Button3DClickEvent(GameObject owner)
	{
		this.owner = owner;
	}
}


public class Button3D : MonoBehaviour
{

	[Inject]
	IMessageBus bus;

	public static bool disabledByTutorial = false;

	public System.Action OnClickEvent = () => { };


	//Used with the PC standalone devices
	public void OnMouseDown()
	{

		// Presses over UI elements, and any press while the static tutorial flag is set, raise
		// neither notification.
		if (EventSystem.current.IsPointerOverGameObject())
		{
			return;
		}
		if (disabledByTutorial)
		{
			return;
		}

		OnClickEvent();
		if (bus != null)
		{
			bus.Notify<Button3DClickEvent>(new Button3DClickEvent(this.gameObject));
		}
	}

	public void SetBus(IMessageBus bus)
	{
		this.bus = bus;
	}
}
