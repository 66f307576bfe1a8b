/*
 * Builds a spiral of level markers at injection time, fills the gaps between markers with small
 * dot objects, and subscribes a handler to EasyTouch simple taps. Markers and dots are parented
 * under ten holder objects according to how far along the spiral they sit. Each marker is shown as
 * past, current or next by comparing its index with the "TOWER" progress from the local player's
 * dynamic model. RefreshLevels reapplies that state to the markers kept in the levels list, so it
 * has work to do only after OnInject has created them.
 */
using Zaltanix.Core.Game.AssetsProviders;
using Zaltanix.Rings.Base;
using zaltanix.corebase;
using zaltanix.corebase.user;
using HedgehogTeam.EasyTouch;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Zenject;
using Zaltanix.Rings.Calls;
using Zaltanix.Rings.Tower;
using Zaltanix.Core.Game.Base.Model.Progress;

public partial class CreateLevels : MonoBehaviour
{
    [Inject(Id = "localplayer")]
    public IGameDynamicModel dynamicModel;

    [Inject]
    private IAssetProvider assetProvider;

    [Inject]
    private RingsUserModel userModel;
    [Inject]
    private RingsGameStaticModel _gameStaticModel;

    [SerializeField]
    TowerConfig config;
    [SerializeField]
    Camera cameraMain;
    /// <summary>
    /// Ten holders are created in OnInject; holder k collects the objects from roughly the k-th
    /// tenth of the spiral.
    /// </summary>
    public List<GameObject> levelsHolder = new List<GameObject>();

    public Transform prefabLevel;
    public Transform dot;
    public Transform prefabTower;
    float elevations;
    [SerializeField]
    GameObject world;
    /// <summary>
    /// Markers in creation order, so list index i is level i, the same zero-based index compared
    /// against currentLevel.
    /// </summary>
    private List<LevelMarkerController> levels = new List<LevelMarkerController>();
    /// <summary>
    /// Zero-based index of the current level; it stays at its previous value, initially 0, when no
    /// "TOWER" progress exists.
    /// </summary>
    int currentLevel = 0;

    /// <summary>
    /// Holders must exist before markers and dots are created, since both are parented into
    /// levelsHolder by index.
    /// </summary>
    [Inject]
    void OnInject()
    {
        for (int i = 0; i < 10; i++)
        {

            levelsHolder.Add(new GameObject("Levels"));
            levelsHolder[i].transform.parent = world.transform;
        }
        elevations = config.levelsToCreate / config.levelsPerCircle;
        CreateLevelsCoroutine();
        CreateDots();

        EasyTouch.On_SimpleTap += OnTouchEnter;
    }

    private void CreateLevelsCoroutine(){
        // Angle step in degrees; with levelsPerCircle 10 the step is 36°, so marker i sits at
        // i*36° and completes a turn every 10 markers while rising levelUpY per marker.
        float increment = 360f / config.levelsPerCircle;
        var model = dynamicModel.GetProgressByTemplateId("TOWER");
        if (model != null)
            currentLevel = model.currentLevel;
        for (int i = 0; i < config.levelsToCreate; i++)
        {
            Transform level = Instantiate(prefabLevel) as Transform;
            // Converts degrees to radians for Mathf.Cos and Mathf.Sin.
            float angle = (Mathf.PI / 180) * i * increment;
            level.position = new Vector3(Mathf.Cos(angle) * config.radius, i * config.levelUpY, Mathf.Sin(angle) * config.radius);

            // With levelsToCreate 50 and i 23, 23/50*10 = 4.6 truncates to holder 4; the clamp
            // keeps every index within 0..9.
            int indexHolder = Mathf.Clamp((int)(((float)i / (float)config.levelsToCreate) * 10), 0, 9);
            level.transform.SetParent(levelsHolder[indexHolder].transform);
            level.name = "Level_" + i;

            LevelMarkerController l = level.GetComponent<LevelMarkerController>();
            // Prize keys are one-based, so i 0 looks up "TOWER_LEVEL_1", matching the level number
            // i+1 passed to Setup.
            var prize = _gameStaticModel.GetTowerPrizeByZonekey("TOWER_LEVEL_" + (i + 1));
            l.Setup(i + 1, assetProvider, userModel.avatar_character, prize);
            if (i < currentLevel)
            {
                l.SetAsPast();
            }
            else if (i == currentLevel)
            {
                l.SetAsCurrent();
            }
            else {
                l.SetAsNext();
            }
            levels.Add(l);
        }
    }

    /// <summary>
    /// Re-reads progress and restyles the existing markers; if the progress model is null, the last
    /// known currentLevel is kept.
    /// </summary>
    public void RefreshLevels()
    {
        var model = dynamicModel.GetProgressByTemplateId("TOWER");
        if (model != null)
            currentLevel = model.currentLevel;
        for (int i = 0; i < levels.Count; i++)
        {
            var l = levels[i];
            if (i < currentLevel)
            {
                l.SetAsPast();
            }
            else if (i == currentLevel)
            {
                l.SetAsCurrent();
            }
            else
            {
                l.SetAsNext();
            }
        }
    }

    private void CreateDots()
    {
        // Each gap between two markers is split into six dot slots.
        int multiplier = 6;
        float increment = 360f / (config.levelsPerCircle * multiplier);

        // Dots sit slightly inside the marker radius.
        float radius = config.radius - .1f;
        // With levelsToCreate 50, to is 294, the slot of the last marker ((50-1)*6), so no dots
        // are placed past it.
        int to = config.levelsToCreate * multiplier - multiplier;
        for (int i = 0; i < to; i++)
        {
            // Skips the slot at a marker and the slots just before and after it; of every six
            // slots only 2, 3 and 4 get a dot, giving three dots per gap.
            if (i % multiplier == 0 || (i + 1) % multiplier == 0 || (i - 1) % multiplier == 0)
            {
                continue;
            }

            Transform level = Instantiate(dot) as Transform;
            float angle = Mathf.PI / 180 * (i + .1f) * increment;
            level.position = new Vector3(Mathf.Cos(angle) * radius, i * (config.levelUpY / multiplier), Mathf.Sin(angle) * radius);
            // Holder choice uses the fraction of the dot range, i/to, rather than of the marker
            // count.
            int indexHolder = Mathf.Clamp((int)(((float)i / (float)to) * 10), 0, 9);
            level.transform.SetParent(levelsHolder[indexHolder].transform);
        }
    }

    /// <summary>
    /// Stacks tower sections on the y axis from step -1 to elevations+1, each placed at its step
    /// times the top of its own collider bounds, pausing 0.01 s between sections.
    /// </summary>
    IEnumerator CreateTower()
    {
        float i = -1f;
        while (i <= elevations + 1)
        {
            Transform newTowerSection = Instantiate(prefabTower) as Transform;
            newTowerSection.position = new Vector3(0, i * newTowerSection.GetComponent<Collider>().bounds.max.y, 0);
            yield return new WaitForSeconds(0.01f);
            i += 1f;
        }
    }
}
