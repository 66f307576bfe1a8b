/*
 * Stores RingsCharacterModel entries in a DataWarehouse and also exposes them through
 * IWarehouse<Character> and IEnumerable<Character>, forwarding each call to the base warehouse.
 * The Character-typed overloads cast with as, so a Character that is not a RingsCharacterModel
 * reaches the base as null. Reference resolution links each model to the model named by its
 * template's evolution_target.
 */
using System.Collections.Generic;
using zaltanix.core.model.character;
using zaltanix.corebase;
using Zaltanix.Core.Game.Base.Warehouses;
using Zaltanix.Rings.RingsCharacter;


namespace Zaltanix.Rings.Base.Warehouses
{
    public class RingsCharacterWarehouse : DataWarehouse<RingsCharacterModel>, IWarehouse<Character>, IEnumerable<Character>
    { 
        public void Register(string id, Character model)
        {
            base.Register(id, model as RingsCharacterModel);
        }

        public void RegisterAndResolve(string id, Character model)
        {
            base.RegisterAndResolve(id, model as RingsCharacterModel);
        }

        public bool ResolveReferences(Character model)
        {
            return base.ResolveReferences(model as RingsCharacterModel);
        }

        /// <summary>
        /// When evolution_target is non-empty, sets EvolutionTarget from this warehouse. If that id
        /// is not registered, EvolutionTarget becomes null and false is returned. A model with no
        /// evolution target always resolves to true.
        /// </summary>
        protected override bool ResolveReferences(RingsCharacterModel model)
        {

            string evoId;
            bool retVal = true;
            
            evoId = model.Template.evolution_target;
            if (!string.IsNullOrEmpty(evoId)) {
                RingsCharacterModel targetModel = Find(model.Template.evolution_target);
                if (targetModel == null) {
                    retVal = false;
                    
                }
                model.EvolutionTarget = targetModel;
            }

            return retVal;
        }

        Character IWarehouse<Character>.Find(string id)
        {
            return base.Find(id);
        }

        IEnumerator<Character> IEnumerable<Character>.GetEnumerator()
        {
            // The as cast yields null if the base enumerator does not implement
            // IEnumerator<Character>.
            return base.GetEnumerator() as IEnumerator<Character>;
        }

        void IWarehouse<Character>.Unregister(string id)
        {
            base.Unregister(id);
        }

        void IWarehouse<Character>.Clear()
        {
            base.Clear();
        }

        bool IWarehouse<Character>.ResolveReferences(string id)
        {
            return base.ResolveReferences(id);
        }

        bool IWarehouse<Character>.ResolveAllReferences()
        {
            return base.ResolveAllReferences();
        }

        bool IWarehouse<Character>.ResolvePending()
        {
            return base.ResolvePending();
        }

        bool IWarehouse<Character>.ResolveFailed()
        {
            return base.ResolveFailed();
        }
    }
}  
