using UnityEngine;

using UnityEngine.EventSystems;

public class CharacterWorldButton : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        // Logs every frame whether the pointer is over a UI element. The selected object may be
        // null, so its name falls back to an empty string.
        if(EventSystem.current.IsPointerOverGameObject())
        {
            GameObject selected = EventSystem.current.currentSelectedGameObject;
            Debug.Log("no click button: " + (selected != null ? selected.name : string.Empty));
        }
        else
        {
            Debug.Log("click button");
        }
    }
}
