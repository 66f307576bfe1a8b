/*
 * Declares InfoArenaPopupUI as a BasePopupUI subclass with no members of its own.
 */
using Zaltanix.Core.Game.AssetsProviders;
using Zaltanix.Core.Game.Base.Systems;
using zaltanix.corebase;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

namespace Zaltanix.Rings.UI
{
    public class InfoArenaPopupUI : BasePopupUI
    {
    }
}
