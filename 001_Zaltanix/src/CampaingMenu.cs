/*
 * Campaign screen that links each zone-load button to a zone key and moves the camera between
 * world and underworld views. On injection, each button in SceneLoadButtons is paired by index
 * with a zone key from the rings model. Clicking one sets up the level menu for that zone, shows
 * it, and turns this menu's camera off. BackToMain closes the panel, resets the camera, and enters
 * the scene whose id is SCENE_GAME_ID through the project-wide Kernel.
 */
using UnityEngine;
using Zenject;
using zaltanix.kernel;
using Zaltanix.Rings.UI;
using Zaltanix.Rings.Base;
using zaltanix.corebase;
using System;

public class CampaingMenu : MonoBehaviour
{
	public BattleEditorMenu battleEditorMenu;
	public 	BattleCharacterSelectionMenu battleCharracterSelectionMenu;
	[Inject] private IGameStaticModel gameModel;
	[SerializeField] private Camera camera;

	[SerializeField] private CameraMovement cameraMovement;
	
	[SerializeField] private Button3D[] SceneLoadButtons;
	[SerializeField] private DoozyUI.UIElement levelMenu;
	[SerializeField] private Zaltanix.UI.Menus.LevelMenu levelMenuScript;
	[SerializeField] private DoozyUI.UIElement CampaingMenuUIElement;

	public Button3D GoToWorldButton;
	public Button3D GoToUnderWorldButton;

	// Private
	private Action MoveToWorld;
	private Action MoveToUnderWorld;

	private RingsGameStaticModel ringsModel;
	private const int SCENE_GAME_ID = 1;

	private void Awake()
	{
		// The delegates are kept in fields so OnDisable can remove the same instances OnEnable
		// added. Awake runs before OnEnable, so both are set by the time they are subscribed.
		MoveToWorld = () => cameraMovement.MoveTo(CameraPositionTarget.WORLD);
		MoveToUnderWorld = () => cameraMovement.MoveTo(CameraPositionTarget.UNDER_WORLD);
	}


	[Inject]
	void OnInject()
	{
		ringsModel = (RingsGameStaticModel)this.gameModel;
		var keys = ringsModel.GetZoneModelKeys();
		int i = 0;
		foreach (var button in SceneLoadButtons)
		{
			// When there are more buttons than zone keys, the extra buttons get no click handler.
			if (i >= keys.Count)
				break;

			// The key is copied into a local each time round the loop. Each closure then captures
			// its own key, rather than the shared counter i, whose value after the loop would be
			// keys.Count.
			string zoneKey = keys[i];
			button.OnClickEvent += () => 
			{ 
				ConfigureLevelMenu(zoneKey);
				levelMenu.Show(false);
				Hide();
			};

			i++;
		}
	}

	void ConfigureLevelMenu(string zoneKey)
	{
		levelMenuScript.Setup(zoneKey, battleCharracterSelectionMenu, battleEditorMenu);
	}

	public void Hide()
	{
		camera.gameObject.SetActive(false);
	}

	private void OnEnable()
	{
		GoToWorldButton.OnClickEvent += MoveToWorld;
		GoToUnderWorldButton.OnClickEvent += MoveToUnderWorld;
	}

	private void OnDisable()
	{
		GoToWorldButton.OnClickEvent -= MoveToWorld;
		GoToUnderWorldButton.OnClickEvent -= MoveToUnderWorld;
	}
	
	public void OpenPanel()
	{
		camera.gameObject.SetActive(true);
    }

	public void ClosePanel()
	{
		cameraMovement.MoveTo(CameraPositionTarget.WORLD);
		// The level menu is hidden before the camera goes off, so no level list is left open once
		// the campaign view closes.
		levelMenu.Hide(false);
		camera.gameObject.SetActive(false);
	}

	public void BackToMain()
	{
		ClosePanel();
		DiContainer container = ProjectContext.Instance.Container;
		Kernel kernel = container.Resolve<Kernel>();
		SceneModel sceneModel = kernel.settings.GetSceneById(SCENE_GAME_ID);
		kernel.EnterScene(sceneModel, (LoadingScreen)null);
	}
}
