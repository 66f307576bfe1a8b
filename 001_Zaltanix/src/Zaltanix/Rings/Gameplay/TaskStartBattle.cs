/*
 * Starts the battle once the scene is ready. For a non-AR battle it hides the AR placement widget,
 * initializes the battle and completes at once. For an AR battle it turns off fog, the battle
 * terrain and the listed UI objects, shows the placement widget, hands the AR and game cameras to
 * the AR manager and starts its engine. Update then polls touches until the AR manager returns a
 * placement, moves the terrain there and finishes through EndARSelection, which restores the UI,
 * initializes the battle and completes.
 */
using zaltanix.ar;
using zaltanix.taskmanager;
using UnityEngine;
using Zenject;

namespace Zaltanix.Rings.Gameplay
{
    public class TaskStartBattle : Task
    {
        [Inject]
        private Battle.BattleManager battleManager;

        [Inject]
        private IAREngine arEngine;

        public ARManager arManager;
        public GameObject[] hideUIForAR;
        public GameObject widgetInfoPlaceAR;
        private Transform battleObject;
        private bool waitingForTouch = false;

        protected override void DoStart()
        {
            if (battleManager.GetBattleConfig().isAR)
            {
                StartARSelection();

                return;
            }

            widgetInfoPlaceAR.SetActive(false);
            battleManager.InitializeBattle();
            Complete();
        }

        #region AR
        private void StartARSelection()
        {
            // apaga la niebla
            RenderSettings.fog = false;

            // apaga el terreno
            battleObject = GameObject.Find("BattleTerrain").transform;
            battleObject.gameObject.SetActive(false);

            // apaga la UI
            foreach (GameObject go in hideUIForAR)
                go.SetActive(false);

            // activa widget de seleccion
            widgetInfoPlaceAR.SetActive(true);

            // activa variable para dar el touch
            waitingForTouch = true;

            arManager.ARCamera = GameObject.Find("ARCamera").GetComponent<UnityEngine.Camera>();
            arManager.gameCamera = GameObject.Find("GameCamera").GetComponent<UnityEngine.Camera>();

            arManager.StartEngine();
        }

        private void EndARSelection()
        {
            // enciende UI
            foreach (GameObject go in hideUIForAR)
                go.SetActive(true);

            // apaga widget de seleccion
            widgetInfoPlaceAR.SetActive(false);

            // desactiva variable para dar el touch
            waitingForTouch = false;
            // Disabling the component stops Update, so a later touch cannot place the terrain
            // again or start the battle a second time.
            enabled = false;

            // finished
            battleManager.InitializeBattle();
            Complete();
        }

        void Update()
        {
            if (waitingForTouch && Input.touchCount > 0)
            {
                Touch touch = Input.GetTouch(0);

                // Stationary counts as well as Began, so a held finger retries placement every
                // frame until CanPlaceAt returns a transform.
                if (touch.phase == TouchPhase.Began || touch.phase == TouchPhase.Stationary)
                {
                    Transform screenFinalTransform = arManager.CanPlaceAt(touch.position);

                    if (screenFinalTransform != null)
                    {
                        battleObject.gameObject.SetActive(true);
                        battleObject.position = screenFinalTransform.position;
                        battleObject.rotation = screenFinalTransform.rotation;

                        EndARSelection();
                    }
                }
            }
        }
        #endregion
    }
}
