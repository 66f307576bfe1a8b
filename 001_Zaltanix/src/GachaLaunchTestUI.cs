using UnityEngine;
using Zaltanix.Rings.UI;
using zaltanix.coreserver.calls;
using zaltanix.coreserver.calls.gachas;
using zaltanix.coreserver.gachas;
using TMPro;
using Zenject;
using zaltanix.corebase;

/// <summary>
/// Has no behaviour of its own; attaching it to an object changes nothing at runtime.
/// </summary>
public class GachaLaunchTestUI : MonoBehaviour
{
    // Use this for initialization
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {

    }
}
