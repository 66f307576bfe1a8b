/*
 * Keeps a list of turn-updatable objects. ExecuteTurn calls ExecuteTurn on each of them in the
 * order they were added, so an object added twice runs twice.
 */
using Zaltanix.Rings.Battle;
using Zaltanix.Rings.RingsCharacter;
using System.Collections.Generic;
using UnityEngine;

namespace Zaltanix.Rings.Update
{
    public class TurnUpdater
    {
        public List<ITurnUpdatable> updatables;

        public TurnUpdater()
        {
            updatables = new List<ITurnUpdatable>();
        }

        public void AddUpdatable(ITurnUpdatable updatable)
        {
            updatables.Add(updatable);
        }
        

        public void ExecuteTurn()
        {
            foreach(ITurnUpdatable updatable in updatables)
            {
                updatable.ExecuteTurn();
            }
        }
    }
}
