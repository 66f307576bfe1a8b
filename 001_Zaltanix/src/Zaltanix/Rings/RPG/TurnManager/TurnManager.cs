using System;
using UnityEngine;
using System.Collections.Generic;
using Zaltanix.Rings.RingsCharacter;
using Zaltanix.Rings.Battle;

namespace Zaltanix.Rings.RPG.TurnManager
{
    //Class that contains the info of a character in the turnManager
    public class TurnCharacter
    {
        public string id = "";
        public float agility = 0;
        public float progress = 0;

        public TurnCharacter(string _id, float _agility, float _progress)
        {
            id = _id;
            agility = _agility;
            progress = _progress;
        }
    }

    //This manager allows us to track and modify the progress of the characters in a battle, giving the order of execution of the characters.
    //Every character has a progress stat and an agility stat, the greater its agility the faster they'll reach the 1000 prioriy which means maximum progress.
    //Every turn all the characters gain progress relative to the time that it has passed for the character with min time to 1000. After that, the characters that have gone
    //beyond 1000 of progress go to the start of the queue and the ones that have lower progress get the 1000 progress.
    //There are functions to get the next turn data, modify the progress of a character and predict the next n turns (will be inprecise with the manual setting functions).
    //This tool is pretty helpful throughout the game for different reasons: execution of turns, predict enemy plays and develop skills based on this predictions,
    //assign priority to a character given a status as paralise...

    public class TurnManager
    {

        /// <summary>
        /// Read only when test is false, to refresh agility every turn. SetBattleManager must be
        /// called before NextTurn or a prediction in that case.
        /// </summary>
        private BattleManager battleManager;

        public const int MAX_PROGRESS = 1000;


        private List<TurnCharacter> characters = new List<TurnCharacter>();

        /// <summary>
        /// When true, the stored agility is used as is and no BattleManager is needed.
        /// </summary>
        public bool test = false;

        public TurnManager()
        {

        }

        public void SetBattleManager(BattleManager battleManager)
        {
            this.battleManager = battleManager;
        }

        //Resets the manager. It's important to do it between battles
        public void ResetManager()
        {
            characters = new List<TurnCharacter>();
        }

        //Usually the manager will be populated just before the execution of a turn, when we know every character and its info
        public void AddCharacter(string _id, float _agility, float _progress = 0)
        {
            TurnCharacter turnCharacter = new TurnCharacter(_id, _agility, _progress);
            // A duplicate id is ignored. The existing agility and progress are kept, and the log
            // shows old => new.
            bool canAdd = true;
            for (int i = 0; i < characters.Count; i++)
            {
                if (characters[i].id == _id)
                {
                    Debug.Log("#TurManager# The character " + turnCharacter.id + " that you are trying to add already exists in the TurnManager data. Agility " + characters[i].agility + " => " + turnCharacter.agility + ", Progress " + characters[i].progress + " => " + turnCharacter.progress);
                    canAdd = false;
                    break;
                }
            }
            if (canAdd)
            {
                characters.Add(turnCharacter);
            }
        }

        //Automaticly characters will disappear of the data when they've been killed in the combat (checks done outside of this script)
        public void RemoveCharacter(string _id)
        {
            // If an id appears more than once, only its last entry is removed.
            int id = -1;
            for (int i = 0; i < characters.Count; i++)
            {
                if (characters[i].id == _id)
                {
                    id = i;
                }
            }
            if (id != -1)
            {
                characters.RemoveAt(id);
            }
            else
            {
                Debug.Log("#TurManager# The character " + _id + " that you are triying to remove doesn't exists in the TurnManager data");
            }
        }

        //Executes a turn for all the characters
        //This function should be only used before the execution of a turn.If we are just triying to predict more turns we should call the private one: GetNextTurn();
        public List<TurnCharacter> NextTurn()
        {
            // Advances and re-sorts the live list, with the next to act at index 0. Unlike the
            // prediction loop, it does not reset that character's progress to 0.
            return GetNextTurn();
        }

        private List<TurnCharacter> GetNextTurn(List<TurnCharacter> _characters = null)
        {
            if (_characters == null)
            {
                // Without a list the live data is changed; predictions pass a copy instead.
                _characters = characters;
            }
            if (_characters.Count == 0)
            {
                Debug.Log("#TurManager# The next turn can't be updated because there are not characters registered");
                return new List<TurnCharacter>();
            }
            //Find the amount of time that last for the next top of every character
            string firstCharacterId = _characters[0].id;
            float time = float.MaxValue;
            for (int i = 0; i < _characters.Count; i++)
            {
                TurnCharacter t = _characters[i];
                //Update the character's agility in case it has been modified with battle buffs
                if (!test)
                {
                    // This also runs for prediction copies. Every id must have an active character
                    // in the battle, or contr is null.
                    RingsBattleCharacterController contr = battleManager.GetActiveCharacterById(t.id);
                    t.agility = contr.GetAgility();
                }
                // Time left to reach 1000. Progress 400 at agility 50 gives 12. Progress above
                // 1000 gives a negative time, making that character the leader.
                float remainingTime = (MAX_PROGRESS - t.progress) / t.agility;
                if (remainingTime < time)
                {
                    time = remainingTime;
                    firstCharacterId = t.id;
                }
            }

            //Update everyone's progress
            for (int i = 0; i < _characters.Count; i++)
            {
                // The gain is rounded up to a whole number, then capped at 1000. With time 12,
                // agility 30 adds 360; rounding can bring several characters to 1000 together.
                _characters[i].progress += (int)Mathf.Ceil(_characters[i].agility * time);
                if (_characters[i].progress > MAX_PROGRESS)
                {
                    _characters[i].progress = MAX_PROGRESS;
                }
            }

            //Order the list every turn
            _characters.Sort(delegate (TurnCharacter _a, TurnCharacter _b) {
                float a = _a.progress;
                float b = _b.progress;
                return b.CompareTo(a);
            });

            return _characters;
        }

        //The prediction of a turn can mutate the data of the real turnManager if we don't clone it
        //Important aviso: The timeSpan of the character turns will decrease and its not posible to have all the turns perfectly synchronized
        public List<string> GetNextTurnsPrediction(int _turnsAmount)
        {

            // Returns _turnsAmount ids, with repeats. Zero or less gives an empty list.
            List<string> ids = new List<string>();

            if (characters.Count == 0)
            {
                Debug.Log("#TurManager# The next turns can't be predicted because there are not characters registered");
                return ids;
            }

            //Clone the turnManager units
            List<TurnCharacter> turnCharacters = new List<TurnCharacter>();

            for (int i = 0; i < characters.Count; i++)
            {
                // Copies, so the prediction leaves live progress untouched.
                turnCharacters.Add(new TurnCharacter(characters[i].id, characters[i].agility, characters[i].progress));
            }

            //Predict next _turnsAmount
            while (ids.Count < _turnsAmount)
            {
                turnCharacters = GetNextTurn(turnCharacters);
                ids.Add(turnCharacters[0].id);
                // Acting is simulated by setting progress to 0, so a fast character can appear
                // several times.
                turnCharacters[0].progress = 0;
            }

           return ids;
        }

        //returns the progress of a character
        public float GetCharacterProgress(string _id)
        {
            for (int i = 0; i < characters.Count; i++)
            {
                if (characters[i].id == _id)
                {
                    return characters[i].progress;
                }
            }

            Debug.Log("#TurManager# You are trying to get the progress of a non registered character: " + _id);
            // -1 means the id is not registered.
            return -1;
        }

        //Allows us to set the progress of a character manually. _percentage: If its true the given percentage of 1000 is added to the progress, so 0.2 adds 200 progress
        public void SetCharacterProgress(string _id, float _progress, bool _percentage = false)
        {
            bool characterFound = false;
            for (int i = 0; i < characters.Count; i++)
            {
                if (characters[i].id == _id)
                {
                    if (!_percentage)
                    {
                        characters[i].progress = _progress;
                    }
                    else
                    {
                        // Adds rather than sets: 0.2 adds 200 to the current progress. Nothing is
                        // capped here; GetNextTurn caps at 1000 after advancing.
                        characters[i].progress += _progress * MAX_PROGRESS;
                    }
                    characterFound = true;
                    break;
                }
            }
            if (!characterFound)
            {
                Debug.Log("#TurManager# You are trying to set the progress of a non registered character: " + _id+" -> "+_progress);
            }
        }

        //Allows us to set the agility of a character manually. Use this only in case of debug. Other skills must be used in battle.
        public void SetCharacterAgility(string _id, int _agility)
        {
            bool characterFound = false;
            for (int i = 0; i < characters.Count; i++)
            {
                if (characters[i].id == _id)
                {
                    characters[i].agility = _agility;
                    characterFound = true;
                    break;
                }
            }

            if (!characterFound)
            {
                Debug.Log("#TurManager# You are trying to set the agility of a non registered character: " + _id + " -> " + _agility);
            }
        }

        //Returns the reference to the character with the given id
        private TurnCharacter GetCharacterById(string _id)
        {
            TurnCharacter character = null;

            for (int i = 0; i < characters.Count; i++)
            {
                if (characters[i].id == _id)
                {
                    character = characters[i];
                    break;
                }
            }
            // Returns null for an unknown id, so SetMaxPriorityToCharacter then throws
            // NullReferenceException.
            if (character == null) Debug.LogError("CHARACTER WITH ID " + _id+"  NOT FOUND");
            return character;
        }

        //Sets the priority of a character to max so it will play next
        public void SetMaxPriorityToCharacter(string _id)
        {
            // 1001 is above the cap, so the next GetNextTurn finds a negative remaining time and
            // picks this character as leader. Its progress then lands back on 1000.
            GetCharacterById(_id).progress = MAX_PROGRESS+1;
        }
    }
}
