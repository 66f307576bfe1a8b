/*
 * Places character views on an island, either in static placeholder slots or flying along looped
 * paths, and clears them again. PopulateIsland takes a random subset of the player's characters
 * and sends flyer ids (matched by substring) to a free route, while the rest go to empty
 * placeholders. Which placeholder is used depends on entropy: the least-used group or any free
 * slot across all groups. CleanIsland resets the slot counters, stops the route tweens and makes
 * every route available again; Awake calls it, and TaskClearIsland and TaskPopulateIsland expose
 * the two steps as tasks. The structs are value types, so each change is written back into its
 * list.
 */
using zaltanix.corebase;
using Zaltanix.Rings.Base;
using Zaltanix.Rings.RingsCharacter;
using zaltanix.taskmanager;
using DG.Tweening;
using System.Collections.Generic;
using UnityEngine;
using Zaltanix.Core.Game.AssetsProviders;
using Zenject;
using System;
using Zaltanix.Messaging;


namespace Zaltanix.Rings.Island
{
    public class IslandPopulator : MonoBehaviour
    {
        [Inject(Id = "localplayer")]
        private IGameDynamicModel _gameDynamicModel;

        [Inject]
        private IAssetProvider assetProvider;

        [Inject]
        private IGameStaticModel gameStaticModel;

        [Inject]
        private IMessageBus bus;

        /// <summary>
        /// Bounds for the number of characters placed. The integer Random.Range excludes its upper
        /// bound, so maxCharacters itself is never drawn.
        /// </summary>
        [SerializeField] private int minCharacters;
        [SerializeField] private int maxCharacters;
        /// <summary>
        /// Chance threshold between the two placement strategies. The balanced group strategy runs
        /// only when a random float in [0,1] is above this value. At the default of 1 the
        /// any-free-slot strategy is taken almost always, and at 0 the balanced one almost always.
        /// </summary>
        [SerializeField] private float entropy =1f;
        [SerializeField] private float characterSize  = 2f;
        [SerializeField] private List<CharacterPlaceholdersGroup> plhGroups = new List<CharacterPlaceholdersGroup>();
        [SerializeField] private List<FlightCharacterRoute> routes = new List<FlightCharacterRoute>();

        [Serializable]
        public struct CharacterPlaceholdersGroup
        {
            public int groupId;
            public List<GameObject> placeholders;
            /// <summary>
            /// Count of characters placed into this group since the last clean. It is kept beside
            /// the real child counts, which decide whether a slot is free.
            /// </summary>
            public int usedPlaceholders;
        }

        [Serializable]
        public struct FlightCharacterRoute
        {
            public string idRoute;
            public float loopDuration;
            public GameObject aheadGO;
            public List<GameObject> points;
            /// <summary>
            /// Set on the copy stored in routes when a flyer is spawned, so CleanIsland can destroy
            /// it later.
            /// </summary>
            public GameObject character; // for cleaning.
        }

        /// <summary>
        /// Routes not yet taken by a flyer. Each spawn removes its route, so no two flyers share a
        /// path until CleanIsland refills this list.
        /// </summary>
        private List<FlightCharacterRoute> availableRoutes = new List<FlightCharacterRoute>();

        void Awake()
        {
            CleanIsland();
        }

        public void CleanIsland()
        {
            for (int i = 0; i < plhGroups.Count; i++)
            {
                for( int j = 0; j < plhGroups[i].placeholders.Count; j++)
                {
                    for(int k = 0; k < plhGroups[i].placeholders[j].gameObject.transform.childCount; k++)
                    {
                        Destroy(plhGroups[i].placeholders[j].gameObject.transform.GetChild(0).gameObject);
                    }
                }
                // List indexers return a copy of a struct, so the counter is reset on a local and
                // stored back. Changing plhGroups[i] directly would not compile.
                CharacterPlaceholdersGroup plhAux = plhGroups[i];
                plhAux.usedPlaceholders = 0;
                plhGroups[i] = plhAux;
            }

            availableRoutes = new List<FlightCharacterRoute>();

            for (int i = 0; i < routes.Count; i++)
            {
                // Completes and kills the lead marker's looping path tween before the route is
                // offered again, so a new path does not stack on the old one.
                routes[i].aheadGO.transform.DOKill(true);
                availableRoutes.Add(routes[i]);

                if (routes[i].character != null)
                    Destroy(routes[i].character.gameObject);
            }
        }

        public void PopulateIsland()
        {
            // The model is cast to RingsGameDynamicModel, so this only works with that
            // implementation injected.
            List<Zaltanix.Rings.RingsCharacter.RingsCharacterModel> sCharacters = ((RingsGameDynamicModel)_gameDynamicModel).GetSortedCharacters();
            // Example: min 3 and max 6 draw 3, 4 or 5, and with only 4 characters the result is
            // clamped to at most 4.
            int numCharacters = Mathf.Clamp(UnityEngine.Random.Range(minCharacters, maxCharacters), 0, sCharacters.Count);

            for (int i = 0; i < numCharacters; i++)
            {
                List<GameObject> plhCandidates = new List<GameObject>();
                Zaltanix.Rings.RingsCharacter.RingsCharacterModel rCharacterModel = sCharacters[UnityEngine.Random.Range(0, sCharacters.Count)];
                // Removing the picked character means none is placed twice. A character skipped
                // below because no slot is free is also not retried.
                sCharacters.Remove(rCharacterModel);

                if(availableRoutes.Count > 0 && FlyingCharacter(rCharacterModel.Id))
                {
                    PopulateFlyingGameObject(rCharacterModel);
                    sCharacters.Remove(rCharacterModel);
                }
                else if(entropy < UnityEngine.Random.Range(0f, 1f))
                {
                    // Chooses the non-full group with the fewest used slots, and ties go to the
                    // earliest group. Example: groups with used/total 2/3, 1/3 and 1/1 choose the
                    // second group. If every group is full, the selection stays on group 0.
                    CharacterPlaceholdersGroup selectedPlhGrp= plhGroups[0];
                    int minUsedPlh = System.Int32.MaxValue;
                    int minGroupIdx = 0;

                    for (int j = 0; j < plhGroups.Count; j++)
                    {
                        if(plhGroups[j].usedPlaceholders < plhGroups[j].placeholders.Count)
                        {
                            if(plhGroups[j].usedPlaceholders < minUsedPlh)
                            {
                                selectedPlhGrp = plhGroups[j];
                                minGroupIdx = j;
                                minUsedPlh = plhGroups[j].usedPlaceholders;
                            }
                        }
                    }

                    selectedPlhGrp.usedPlaceholders++;
                    plhGroups[minGroupIdx] = selectedPlhGrp;

                    for (int j = 0; j < selectedPlhGrp.placeholders.Count; j++)
                    {
                        if(selectedPlhGrp.placeholders[j].transform.childCount == 0)
                        {
                            plhCandidates.Add(selectedPlhGrp.placeholders[j]);
                        }
                    }

                    // No empty placeholder in the chosen group, so this character is dropped and
                    // the loop moves to the next one.
                    if (plhCandidates.Count == 0)
                        continue;

                    GameObject selectedPlh = plhCandidates[UnityEngine.Random.Range(0, plhCandidates.Count)];
                    PopulateGameObject(rCharacterModel, selectedPlh);
                }
                else
                {
                    // Gathers every empty placeholder across all groups, so slots are filled
                    // uniformly at random regardless of group balance.
                    for (int j = 0; j < plhGroups.Count; j++)
                    {
                        for(int k = 0; k < plhGroups[j].placeholders.Count; k++)
                        {
                            if(plhGroups[j].placeholders[k].transform.childCount == 0)
                            {
                                plhCandidates.Add(plhGroups[j].placeholders[k]);
                            }
                        }
                    }

                    if (plhCandidates.Count == 0)
                        continue;

                    GameObject selectedPlh = plhCandidates[UnityEngine.Random.Range(0, plhCandidates.Count)];
                    // Finds the group that owns the chosen slot and raises its counter, keeping
                    // usedPlaceholders in step for the balanced strategy.
                    for(int j = 0; j < plhGroups.Count; j++)
                    {
                        for(int k = 0; k < plhGroups[j].placeholders.Count; k++)
                        {
                            if(plhGroups[j].placeholders[k] == selectedPlh)
                            {
                                CharacterPlaceholdersGroup aux = plhGroups[j];
                                aux.usedPlaceholders++;
                                plhGroups[j] = aux;
                            }
                        }
                    }


                    PopulateGameObject(rCharacterModel, selectedPlh);
                }
            }
        }


        public void PopulateGameObject(RingsCharacterModel model, GameObject placeholder)
        {
            ICharacterStaticModel characterStaticModel =
                gameStaticModel.GetCharacter(model.Id);

            // Direct cast, so the static model for this id must be a RingsCharacterStaticModel or
            // an InvalidCastException is thrown.
            RingsCharacterStaticModel rCharacterStaticModel = (RingsCharacterStaticModel)characterStaticModel;

            var vCharacter = assetProvider.ProvideResourceByName<RingsBattleCharacterView>(rCharacterStaticModel.view, false);
            // The view becomes a child of the placeholder, which is how later childCount checks
            // see the slot as taken.
            var instanciedViewCharacter = MonoBehaviour.Instantiate(vCharacter, placeholder.transform);

            instanciedViewCharacter.transform.localPosition = Vector3.zero;
            instanciedViewCharacter.transform.localRotation = Quaternion.identity;
            instanciedViewCharacter.transform.localScale *= 2.4f;

            Button3D btn = instanciedViewCharacter.GetComponent<Button3D>();
            btn.SetBus(bus);
            // Clicking the character plays its island animation through the view's animation event
            // component.
            btn.OnClickEvent = () =>
            {
                instanciedViewCharacter.animationEvent.PlayIslandAnimation();
            };
        }

        private void PopulateFlyingGameObject(RingsCharacterModel model)
        {
            // Picks and removes a random route. The caller checks availableRoutes is non-empty
            // before calling.
            FlightCharacterRoute rndRoute = availableRoutes[UnityEngine.Random.Range(0, availableRoutes.Count)];
            availableRoutes.Remove(rndRoute);

            ICharacterStaticModel characterStaticModel =
                gameStaticModel.GetCharacter(model.Id);

            RingsCharacterStaticModel rCharacterStaticModel = (RingsCharacterStaticModel)characterStaticModel;
            var vCharacter = assetProvider.ProvideResourceByName<RingsBattleCharacterView>(rCharacterStaticModel.view, false);

            if(vCharacter == null)
            {
                Debug.LogError("No se ha podido instanciar la vista de " + model.TemplateId + " en la isla");
                return;
            }

            // Parenting to the first point's parent puts the view in the same local space as the
            // route points, so their localPositions can be used as the path.
            var instanciedViewCharacter = MonoBehaviour.Instantiate(vCharacter, rndRoute.points[0].transform.parent);


            instanciedViewCharacter.transform.localPosition = rndRoute.points[0].transform.localPosition;
            instanciedViewCharacter.transform.localScale *= 2.4f;
            instanciedViewCharacter.transform.localRotation = Quaternion.identity;

            Transform shadow = instanciedViewCharacter.transform.Find("Character_Shadow");
            rndRoute.aheadGO.transform.localPosition = rndRoute.points[0].transform.localPosition;

            if(shadow != null)
            {
                shadow.gameObject.SetActive(false);
            }
            

            Button3D btn = instanciedViewCharacter.GetComponent<Button3D>();
            btn.SetBus(bus);
            btn.OnClickEvent = () =>
            {
                instanciedViewCharacter.animationEvent.PlayIslandAnimation();
            };


            // Builds a closed loop by appending the first point again. Example: points A, B, C
            // give the path A, B, C, A.
            Vector3[] path = new Vector3[rndRoute.points.Count+1];

            for(int i = 0; i < rndRoute.points.Count; i++)
            {
                path[i] = rndRoute.points[i].transform.localPosition;
            }
            path[rndRoute.points.Count] = rndRoute.points[0].transform.localPosition;

            // The lead marker starts at the first point and runs the same path 0.25 s ahead of the
            // character. SetLookAt on the marker keeps the character facing its direction of
            // travel. Int32.MaxValue loops keep both moving until CleanIsland kills them.
            rndRoute.aheadGO.transform.DOLocalPath(path, rndRoute.loopDuration, PathType.CatmullRom, PathMode.Full3D).SetLoops(Int32.MaxValue).SetEase(Ease.Linear);
            instanciedViewCharacter.transform.DOLocalPath(path, rndRoute.loopDuration, PathType.CatmullRom, PathMode.Full3D).SetLoops(Int32.MaxValue).SetEase(Ease.Linear).SetLookAt(rndRoute.aheadGO.transform, Vector3.forward).SetDelay(0.25f);

            rndRoute.character = instanciedViewCharacter.gameObject;

            // rndRoute is a struct copy, so the character reference is written back into routes by
            // matching idRoute. This relies on route ids being unique.
            for(int i = 0; i < routes.Count; i++)
            {
                if(rndRoute.idRoute == routes[i].idRoute)
                {
                    routes[i] = rndRoute;
                    break;
                }
            }

            return;
        }


        private bool FlyingCharacter(string name)
        {
            // Case-insensitive substring test on the id. Example: "bird_01" becomes "BIRD_01",
            // which contains "BIRD", so it flies.
            name = name.ToUpper();
            if (name.Contains("BIRD") || name.Contains("BEHOLDER") || name.Contains("MINIBAT"))
                return true;

            return false;
        }
    }

    public class TaskPopulateIsland : Task
    {
        [SerializeField]
        private IslandPopulator islandPopulator;

        protected override void DoStart()
        {
            // Populating runs synchronously, so the task completes right after it.
            islandPopulator.PopulateIsland();
            Complete();
        }
    }

    public class TaskClearIsland : Task
    {
        [SerializeField]
        private IslandPopulator islandPopulator;

        protected override void DoStart()
        {
            islandPopulator.CleanIsland();
            Complete();
        }
    }
}
