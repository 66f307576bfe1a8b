/*
 * Runs a battle character's skill animation and everything that animation triggers. PlayAnim looks
 * up an AnimationConfigModel by animation type, fires the Animator trigger and schedules each
 * configured external event as a delayed coroutine. Those events, and Animator events routed
 * through EventAnimation, HitEventHandler and FinishEventHandler, dispatch through
 * ExternalEventAnimation to particles, game objects, projectiles, audio, hits and finish. Hits and
 * skill evaluation go to VisualSkillProcessor, and Exit invokes the caller's finish callback.
 * State such as target, auxTargets, firstHit and inAnimation is shared by all these calls and
 * reset by Initialize on each PlayAnim, so each character handles one animation at a time. Buff
 * particles and chained bounce projectiles also start here; bounce chaining goes through
 * BattleManager.bounceInfo.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using zaltanix.game.test;
using Zaltanix.Core.Game.AssetsProviders;
using Zaltanix.Rings.Battle;
using DG.Tweening;
using UnityEngine;
using Zenject;

namespace Zaltanix.Rings.RingsCharacter
{
    [RequireComponent(typeof(RingsBattleCharacterView))]
    public class AnimationEventHandler : MonoBehaviour
    {
        /// <summary>
        /// Receives the configured triggers and any trigger named by an ANIMATION event;
        /// DoAnimation skips the call when this is null.
        /// </summary>
        public Animator anim;
        public AnimationObjects eventHandler;
        public RingsBattleCharacterView view;
        /// <summary>
        /// Supplies animationConfig, the list that GetAnimationConfigByType searches.
        /// </summary>
        public AnimationStates animStates;
        /// <summary>
        /// Holds the indexed particle, game object and projectile groups that event indices refer
        /// to; out-of-range indices are ignored for particles and game objects but not for
        /// projectiles.
        /// </summary>
        public AnimationObjects animObjects;

        /// <summary>
        /// Null when this character is the receiver, so receivers never turn toward a target and
        /// launch projectiles without one.
        /// </summary>
        RingsBattleCharacterController target;
        /// <summary>
        /// With more than one entry, pooled particles placed on the target and pooled projectiles
        /// create one instance per entry instead of a single one.
        /// </summary>
        List<RingsBattleCharacterController> auxTargets;
        [Inject] VisualSkillProcessor visualSkillProcessor;
        /// <summary>
        /// A missing BattleManager injection is treated as the animation test scene, where
        /// evaluator calls are skipped.
        /// </summary>
        bool isTestScene { get { return battleManager == null; } }

        [Inject] private BattleManager battleManager;
        [Inject] public IAssetProvider _assetProvider { get; private set; }
        public List<AnimationConfigModel> animationConfig { get { return animStates.animationConfig; } }
        AnimationConfigModel animModel; // MODELO DE LA ANIMACION LANZADA
        System.Action finishEventCallback;
        /// <summary>
        /// True while an attacker animation is running and the skill has not yet been evaluated;
        /// LaunchFinishEvent and ExecuteSkill both depend on it.
        /// </summary>
        bool inAnimation = false;
        int hitCount = 0;
        /// <summary>
        /// Set by ExecuteSkill once the skill has been evaluated; after that, HitEvent sends fake
        /// hits instead of real ones.
        /// </summary>
        bool firstHit = false;
        /// <summary>
        /// Makes the next ExecuteSkill evaluate the skill whatever inAnimation, isReceiver and
        /// firstHit say; used for types that play no animation.
        /// </summary>
        bool forceExecuteSkill = false;
        ConfigAnimation.ANIMATION_TYPE _type; // TYPE DE ANIMACION INTRODUCIDO
        bool isReceiver = false;
        /// <summary>
        /// The type currently being dispatched; DoParticles and DoGameObjects read it to choose
        /// between on and off, so it must be set before they run.
        /// </summary>
        ConfigAnimation.TYPE_EVENT eventType;

        /// <summary>
        /// Evaluates the skill if the attacker has not done so yet, then exits, which stops
        /// scheduled events and invokes the finish callback.
        /// </summary>
        public void StopAll()
        {
            ExecuteSkill(true);
        }

        /// <summary>
        /// Clears per-animation state; auxTargets, _type, isReceiver and animModel are not cleared
        /// here because PlayAnim sets them right afterwards.
        /// </summary>
        void Initialize()
        {
            inAnimation = false;
            hitCount = 0;
            firstHit = false;
            finishEventCallback = null;

            forceExecuteSkill = false;
            target = null;
        }

        // ---------- ANIMACIONES ------------
        #region ANIMACIONES DE COMBAT

        // CUANDO SE DA AL PLAY DESDE EL ANIMATOR
        public void PlayIslandAnimation()
        {
            // Requires an ATTACK entry in animationConfig, since the trigger is read without a
            // null check; no state is reset and no events are scheduled here.
            animModel = GetAnimationConfigByType(ConfigAnimation.ANIMATION_TYPE.ATTACK);
            anim.SetTrigger(animModel.trigger);
        }

        public void PlayAnim(ConfigAnimation.ANIMATION_TYPE _animationType, RingsBattleCharacterController _target, bool _isReceiver, System.Action _finishEventCallback, List<RingsBattleCharacterController> _auxTargets = null)
        {
            // A running animation is finished first, so the previous caller's callback fires
            // before Initialize drops it.
            if (inAnimation)
            {
                ExecuteSkill(true);
            }

            Initialize();

            auxTargets = _auxTargets;

            target = _target;
            _type = _animationType;
            isReceiver = _isReceiver;

            // Receivers keep isReceiver set but lose the target, so they skip LookAt and
            // ProcessExternalEvents skips their FINISH events.
            if (isReceiver)
                target = null;

            finishEventCallback = _finishEventCallback;

            if (target != null)
                transform.LookAt(target.view.transform.position);

            animModel = GetAnimationConfigByType(_type);

            // These types play no Animator clip: the skill is evaluated right away and Exit
            // invokes the callback in the same call.
            if (_type == ConfigAnimation.ANIMATION_TYPE.NONE || _type == ConfigAnimation.ANIMATION_TYPE.BUFF || _type == ConfigAnimation.ANIMATION_TYPE.REVIVE)
            {
                // A revive still shows its configured particles and sounds, but without their
                // delays.
                if (_type == ConfigAnimation.ANIMATION_TYPE.REVIVE && animModel != null)
                    SimulateRevive(animModel);

                forceExecuteSkill = true;
                ExecuteSkill(true);
            }
            else if (_type == ConfigAnimation.ANIMATION_TYPE.BOUNCE)
            {
                // The aux target list is replaced with an empty one, so the multi-target
                // projectile path never runs for a bounce.
                auxTargets = new List<RingsBattleCharacterController>();

                inAnimation = true;

                AnimationConfigModel bounceModel = GetAnimationConfigByType(ConfigAnimation.ANIMATION_TYPE.BOUNCE);

                // Ends up as the index of the last PROJECTILE event in the BOUNCE config, or 0 if
                // there is none; for example, PROJECTILE events with indices 1 and 3 give 3.
                int iProj = 0;

                if (bounceModel != null)
                {
                    foreach (AnimationConfigModel.ExternalEvent _event in bounceModel.eventsList)
                    {
                        bool isBounceEvent = (_event.typeEvent == ConfigAnimation.TYPE_EVENT.PROJECTILE);

                        if (isBounceEvent)
                            iProj = _event.index;
                    }
                }

                // Launches immediately rather than through a delayed coroutine.
                ExternalEventAnimation(ConfigAnimation.TYPE_EVENT.BOUNCE_PROJECTILE, iProj, null);
            }
            else
            {
                if (animModel != null)
                {
                    inAnimation = true;
                    if (animModel.useAnimation)
                    {
                        anim.SetTrigger(animModel.trigger);

                        var info = anim.GetCurrentAnimatorStateInfo(0);
                    }

                    // The receiver flag passed here matches the isReceiver field that
                    // ProcessExternalEvents actually reads.
                    ProcessExternalEvents(animModel, _isReceiver);
                }
                else
                {
                    // With no config for this type, StopAll runs with inAnimation still false, so
                    // the skill is not evaluated; only the finish callback fires.
                    Debug.Log("#Animation# ERROR AnimModel NULL: " + _type + " is not defined for " + view.name);
                    StopAll();
                }
            }
        }

        /// <summary>
        /// Fires only the PARTICLES_ON and AUDIO events of the revive config, in list order and
        /// with no timing.
        /// </summary>
        void SimulateRevive(AnimationConfigModel _animModel)
        {
            foreach (AnimationConfigModel.ExternalEvent _event in _animModel.eventsList)
            {
                if (_event.typeEvent == ConfigAnimation.TYPE_EVENT.PARTICLES_ON || _event.typeEvent == ConfigAnimation.TYPE_EVENT.AUDIO)
                {
                    ExternalEventAnimation(_event);
                }
            }
        }

        #endregion

        // FUNCION PARA LLAMAR AL EVALUADOR DE LA HABILIDAD
        void ExecuteSkill(bool _finish) // PARAMETRO PARA SABER SI ES ES EL FINAL DE LA HABILIDAD O NO
        {
            // In the test scene nothing is evaluated, but a finishing call still exits and fires
            // the callback.
            if (battleManager != null)
            {
                // EVITA PEGADO O PEGADO/POR NO TENER UN IMPACTO
                if ((inAnimation && !isReceiver && !firstHit) || forceExecuteSkill)
                {
                    inAnimation = false;
                    // Marks evaluation as done, so later finish calls skip evaluation and later
                    // hits become fake hits.
                    firstHit = true;
                    forceExecuteSkill = false;
                    
                    if (!isTestScene)
                        visualSkillProcessor.EvaluateSkill(); // LLAMADA AL EVALUADOR
                }
            }

            if (_finish)
            {
                Exit(); // SALIENDO DE AQUI SI ES EL FINAL
            }
        }

        // LLAMADAS DESDE EL ANIMATOR
        public void HitEventHandler()
        {
            // Animator events that arrive before any animation config has been picked are ignored.
            if (animModel != null)
                HitEvent(); // EVENTO DE HIT
        }

        public void FinishEventHandler()
        {
            if (animModel != null)
                FinishEvent(); // EVENTO DE FINALIZACION DE LA HABILIDAD
        }

        void FakeHitEvent()
        {
            if (!isTestScene)
                visualSkillProcessor.FakeHitsEvent();
        }

        // EVENTO DE IMPACTO DE LA HABILIDAD
        void HitEvent()
        {

            if (battleManager != null)
            {
                // Hits before the skill has been evaluated go out as real hits with index 0; once
                // ExecuteSkill has run, further hits are sent as fake hits.
                if (!firstHit)
                {
                    if (!isTestScene)
                        visualSkillProcessor.HitEvent(0, null); // LLAMADA AL EVALUADOR
                }
                else
                {
                    FakeHitEvent();
                }
            }
        }

        // EVENTO DE FINALIZADO DE LA HABILIDAD
        void FinishEvent()
        {
            ExecuteSkill(true); // LLAMADA A LA FUNCION DE EJECUCION DE SKILL
        }

        #region SISTEMA DE PROYECTIL VISUAL

        /// <summary>
        /// A projectile configured with forceFinishWhenHit ends the whole skill on impact instead
        /// of waiting for a FINISH event.
        /// </summary>
        void ProjectileHitFinal(bool _forceFinishWhenHit)
        {
            HitEvent();
            if (_forceFinishWhenHit)
                FinishEvent();
        }
        /// <summary>
        /// Signature matches the callback given to Projectile.Launch; _indexAux identifies which
        /// aux projectile landed, and a negative value means the single projectile.
        /// </summary>
        void ProjectileFakeHit(AnimationObjects.ProjectileObject _projectile, RingsBattleCharacterController _target, int _indexAux)
        {
            DisableProjectileObject(_projectile, _indexAux);
            FakeHitEvent();
        }

        void ProjectileHit(AnimationObjects.ProjectileObject _projectile, RingsBattleCharacterController _target, int _indexAux)
        {
            DisableProjectileObject(_projectile, _indexAux);
            ProjectileHitFinal(_projectile.forceFinishWhenHit);
        }

        /// <summary>
        /// The string overload of StopCoroutine only stops coroutines started by name, which is how
        /// ProcessExternalEvents starts LaunchExternalEvent; the buff timer, started with an
        /// IEnumerator, keeps running.
        /// </summary>
        void StopCustomCoroutines()
        {
            StopCoroutine("LaunchExternalEvent");
            StopCoroutine("LaunchFinishEvent");
        }

        #endregion

        // FUNCION QUE ESTA EN EL FINAL DE LA HABILIDAD
        void Exit()
        {
            inAnimation = false;
            // Pending delayed events are dropped, so any event scheduled later than the finish
            // never fires.
            StopCustomCoroutines();

            if (finishEventCallback != null)
            {
                // The callback may start another PlayAnim, which resets finishEventCallback; the
                // field itself is cleared only by Initialize.
                var tmpCallback = finishEventCallback;
                tmpCallback();
            }
        }

        #region FUNCION QUE DETERMINA SI HAY EVENTOS EXTERNOS, TIPOS DE ANIMACION Y ESTADOS

        // FUNCION PARA OBTENER LA ANIMACION AL LLAMAR POR TIPO
        AnimationConfigModel GetAnimationConfigByType(ConfigAnimation.ANIMATION_TYPE _type)
        {
            // Returns the first entry whose visual matches, or null when the type has no config.
            foreach (AnimationConfigModel _config in animationConfig)
            {
                if (_config.visual == _type)
                {
                    return _config;
                }
            }
            return null;
        }

        // FUNCION QUE DETERMINA SI EL PERSONAJE TIENE ALGUN EVENTO EXTERNO EN EL TIPO DE ANIMACION SUMINISTRADA
        bool HaveFinishExternalEvent(AnimationConfigModel _animModel)
        {
            // True if any event in the list is a FINISH, whether or not it is disabled.
            foreach (AnimationConfigModel.ExternalEvent _event in _animModel.eventsList)
            {
                if (_event.typeEvent == ConfigAnimation.TYPE_EVENT.FINISH)
                {
                    return true;
                }
            }

            return false;
        }

        // FUNCION QUE PROCESA EVENTOS EXTERNOS
        void ProcessExternalEvents(AnimationConfigModel _animModel, bool _isReceiver)
        {
            // StartCoroutine cannot run on an inactive GameObject, so nothing is scheduled; the
            // callback then fires only if something else later finishes this animation.
            if (!view.gameObject.activeInHierarchy)
            {
                Debug.LogError("NO ACTIVE: " + view.name);

                return;
            }

            // Each event gets its own coroutine and all delays count from now, not from the
            // previous event; events at 0.2 and 0.5 seconds fire 0.2 and 0.5 seconds after
            // PlayAnim.
            foreach (AnimationConfigModel.ExternalEvent _event in _animModel.eventsList)
            {
                // Only the attacker's FINISH may end the skill, so receivers drop theirs.
                bool skipReceiverFinish = (_event.typeEvent == ConfigAnimation.TYPE_EVENT.FINISH && isReceiver);

                if (skipReceiverFinish)
                    continue;

                StartCoroutine("LaunchExternalEvent", _event);
            }
        }

        IEnumerator LaunchExternalEvent(AnimationConfigModel.ExternalEvent _externalEvent)
        {
            // The isDisabled check happens only when the wait is over, inside
            // ExternalEventAnimation.
            yield return new WaitForSeconds(_externalEvent.secondsTime);
            ExternalEventAnimation(_externalEvent);
        }

        // TIEMPO PARA TERMINAR OBLIGATORIAMENTE LA ANIMACION AL VENCERSE EL TIEMPO
        IEnumerator LaunchFinishEvent(float _duration)
        {
            yield return new WaitForSeconds(_duration);

            // Does nothing if the skill has already been evaluated or exited by the time the wait
            // ends.
            if (inAnimation)
            {
                FinishEvent();
            }
        }

        #endregion

        #region EXTERNAL EVENTS

        /// <summary>
        /// Entry point for Animator events and the bounce launch: the index selects a group in
        /// animObjects, and the name is used only as an audio clip list or an Animator trigger.
        /// </summary>
        public void ExternalEventAnimation(ConfigAnimation.TYPE_EVENT _eventType, int _index, string _name = null)
        {
            // Stored before the switch because DoParticles and DoGameObjects read it to tell on
            // from off.
            eventType = _eventType;
            switch (eventType)
            {
                case ConfigAnimation.TYPE_EVENT.HIT:
                    HitEventHandler();
                    break;

                case ConfigAnimation.TYPE_EVENT.HIT_FAKE:
                    FakeHitEvent();
                    break;

                case ConfigAnimation.TYPE_EVENT.PARTICLES_ON:
                case ConfigAnimation.TYPE_EVENT.PARTICLES_OFF:
                    DoParticles(_index);
                    break;

                case ConfigAnimation.TYPE_EVENT.GAMEOBJECT_ON:
                case ConfigAnimation.TYPE_EVENT.GAMEOBJECT_OFF:
                    DoGameObjects(_index);
                    break;

                case ConfigAnimation.TYPE_EVENT.PROJECTILE:
                    DoProjectile(_index);
                    break;

                case ConfigAnimation.TYPE_EVENT.PROJECTILE_FAKE:
                    DoFakeProjectile(_index);
                    break;

                case ConfigAnimation.TYPE_EVENT.FINISH:
                    FinishEventHandler();
                    break;

                case ConfigAnimation.TYPE_EVENT.AUDIO:
                    // Always uses the comma-separated clip name path; this overload has no
                    // AudioExternalEvent.
                    DoAudio(_name);
                    break;

                case ConfigAnimation.TYPE_EVENT.JUMP:
                    // Calls BattleManager directly, so JUMP requires a BattleManager and does not
                    // work in the test scene.
                    battleManager.Jump();
                    break;

                case ConfigAnimation.TYPE_EVENT.ANIMATION:
                    DoAnimation(_name);
                    break;

                case ConfigAnimation.TYPE_EVENT.BOUNCE_PROJECTILE:
                    DoBounceProjectile(_index);
                    break;
            }

        }

        /// <summary>
        /// Handles the same event types as the overload above, but reads index, name and audio from
        /// the configured event and skips disabled events.
        /// </summary>
        public void ExternalEventAnimation(AnimationConfigModel.ExternalEvent _event)
        {
            if (_event.isDisabled)
                return;

            eventType = _event.typeEvent;
            switch (eventType)
            {
                case ConfigAnimation.TYPE_EVENT.HIT:
                    HitEventHandler();
                    break;

                case ConfigAnimation.TYPE_EVENT.HIT_FAKE:
                    FakeHitEvent();
                    break;

                case ConfigAnimation.TYPE_EVENT.PARTICLES_ON:
                case ConfigAnimation.TYPE_EVENT.PARTICLES_OFF:
                    DoParticles(_event.index);
                    break;

                case ConfigAnimation.TYPE_EVENT.GAMEOBJECT_ON:
                case ConfigAnimation.TYPE_EVENT.GAMEOBJECT_OFF:
                    DoGameObjects(_event.index);
                    break;

                case ConfigAnimation.TYPE_EVENT.PROJECTILE:
                    DoProjectile(_event.index);
                    break;

                case ConfigAnimation.TYPE_EVENT.PROJECTILE_FAKE:
                    DoFakeProjectile(_event.index);
                    break;

                case ConfigAnimation.TYPE_EVENT.FINISH:
                    FinishEventHandler();
                    break;

                case ConfigAnimation.TYPE_EVENT.AUDIO:
                    // isNewAudio chooses between clip assets in _event.audio and the
                    // comma-separated name list in _event.name.
                    if (_event.isNewAudio) //new audio system
                        DoAudio(_event.audio);
                    else //old one
                        DoAudio(_event.name);
                    break;

                case ConfigAnimation.TYPE_EVENT.JUMP:
                    battleManager.Jump();
                    break;

                case ConfigAnimation.TYPE_EVENT.ANIMATION:
                    DoAnimation(_event.name);
                    break;

                case ConfigAnimation.TYPE_EVENT.BOUNCE_PROJECTILE:
                    DoBounceProjectile(_event.index);
                    break;
            }

        }

        void DoAnimation(string _trigger)
        {
            if (anim != null && !string.IsNullOrEmpty(_trigger))
            {
                anim.SetTrigger(_trigger);
            }
        }

        void DoAudio(AnimationConfigModel.AudioExternalEvent _audioEvent)
        {
            AudioClip _clip = null;

            // No clips plays nothing and one clip plays that clip; with several, the integer
            // Random.Range excludes the upper bound, so three clips pick index 0, 1 or 2.
            if (_audioEvent.clip.Count <= 0)
                return;
            else if (_audioEvent.clip.Count <= 1)
                _clip = _audioEvent.clip[0];
            else
            {
                int _clipIndex = UnityEngine.Random.Range(0, _audioEvent.clip.Count);
                _clip = _audioEvent.clip[_clipIndex];
            }

            // Nothing plays when there is no AudioController instance or the chosen clip entry is
            // null.
            if (AudioController._instance != null && _clip != null)
            {
                AudioController._instance.PlayClip(_clip, _audioEvent.volume, _audioEvent.nameSource);
            }
        }

        void DoAudio(string _name)
        {
            if (string.IsNullOrEmpty(_name))
                return;
            else
            {
                string _clip = _name;
                // A comma-separated value picks one entry at random; "hitA,hitB" plays either
                // name. The parts are not trimmed, so any spaces stay in the name.
                if (_name.Contains(","))
                {
                    var _names = _name.Split(',');
                    _clip = _names[UnityEngine.Random.Range(0, _names.Length)];
                }

                if (AudioCollection._instance != null)
                {
                    AudioCollection._instance.Play(_clip);
                }
            }
        }
        /// <summary>
        /// The index must be valid for groupProjectiles, because it is used without a bounds check;
        /// fake projectiles report fake hits on impact.
        /// </summary>
        public void DoFakeProjectile(int _index)
        {
            Debug.Log("#Animation# DoProjectile");
            EnableProjectile(animObjects.groupProjectiles[_index], true);
        }
        public void DoProjectile(int _index)
        {
            Debug.Log("#Animation# DoProjectile");
            EnableProjectile(animObjects.groupProjectiles[_index], false);
        }

        public void EventAnimation(AnimationEvent _event)
        {
            // The Animator event's string parameter must match a TYPE_EVENT name exactly, with the
            // same case, and its int parameter is used as the index; the name argument passed on
            // is null.
            if (Enum.IsDefined(typeof(ConfigAnimation.TYPE_EVENT), _event.stringParameter))
            {
                ConfigAnimation.TYPE_EVENT stringParameter = (ConfigAnimation.TYPE_EVENT)Enum.Parse(typeof(ConfigAnimation.TYPE_EVENT), _event.stringParameter);
                ExternalEventAnimation(stringParameter, _event.intParameter, null);
            }
            else
                Debug.LogError("EVENTTYPE NOT DEFINED");
        }

        public void EventSound(AnimationEvent _event)
        {
            Debug.LogError("#Animation# SOUND");
        }

        void DoParticles(int _index)
        {
            Debug.Log("#Animation# DoParticles " + _index);
            // An index outside groupParticles is ignored without any message beyond the debug log
            // above.
            if (_index >= 0 && _index < animObjects.groupParticles.Length)
            {
                if (eventType == ConfigAnimation.TYPE_EVENT.PARTICLES_ON)
                {
                    EnableParticles(animObjects.groupParticles[_index]);
                }
                else if (eventType == ConfigAnimation.TYPE_EVENT.PARTICLES_OFF)
                {
                    DisableParticles(animObjects.groupParticles[_index]);
                }
            }
        }
        #endregion

        #region PARTICLE POOL

        /// <summary>
        /// Only clears the cached reference; the instance was already scheduled for destruction in
        /// EnableParticleObject.
        /// </summary>
        void DisableParticleObject(AnimationObjects.ParticleObject _particle)
        {
            if (_particle.particle != null)
            {
                _particle.particle = null;
            }
        }
        void EnableParticleObject(AnimationObjects.ParticleObject _particle)
        {
            // Placing the effect on targets while there are several aux targets creates one
            // instance per target instead.
            if (_particle.instantiateInTargetPos && auxTargets != null && auxTargets.Count > 1)
            {
                EnableParticleObjectMultiple(_particle);
                return;
            }

            // A reference to an instance that has already been destroyed compares equal to null
            // under Unity's equality, so each play after the timed Destroy creates a fresh
            // instance.
            if (_particle.particle == null)
            {
                var p = _assetProvider.ProvideResourceByName<ParticleSystem>(_particle.name);

                if (p == null)
                {
                    Debug.LogError("NULL particle: " + _particle.name + " " + view.name);
                    return;
                }

                _particle.particle = Instantiate(p);
                if (_particle.particle == null)
                {
                    Debug.LogError("Fallo al instanciar la particula: " + _particle.name);
                    return;
                }

                Transform instatiatePos = (_particle.instantiateInTargetPos && target != null) ? target.view.transform : _particle.position;
                // Placing the effect at the section center takes priority over the target and
                // needs battleManager.currentSection, so a BattleManager is required.
                Transform sectionPosition = _particle.instantiateInCenterPos ? battleManager.currentSection.localCenterPosition : instatiatePos;

                if (isTestScene && _particle.instantiateInTargetPos && SkillsAnimationTestController._instance != null)
                {
                    sectionPosition = SkillsAnimationTestController._instance.target.transform;
                }

                // The effect is parented to the anchor and its local transform zeroed so that it
                // takes on the anchor's position and rotation, then unparented so it stays there
                // instead of following the anchor.
                _particle.particle.transform.parent = sectionPosition;

                _particle.particle.transform.localScale = Vector3.one;
                _particle.particle.transform.localPosition = Vector3.zero;
                _particle.particle.transform.localRotation = Quaternion.identity;

                _particle.particle.transform.parent = null;
            }

            _particle.particle.gameObject.SetActive(true);
            _particle.particle.Play(true);

            // Destroyed half a second after the particle system's main duration, so short effects
            // finish playing before they are removed.
            Destroy(_particle.particle.gameObject, _particle.particle.main.duration + 0.5f);
        }

        void EnableParticleObjectMultiple(AnimationObjects.ParticleObject _particle)
        {
            // The list is replaced on every call, so instances from a previous call are no longer
            // tracked here; each of them has its own Destroy timer.
            _particle.particlesAux = new List<ParticleSystem>();

            for (int i = 0; i < auxTargets.Count; i++)
            {
                var p = _assetProvider.ProvideResourceByName<ParticleSystem>(_particle.name);

                // A missing asset stops the loop, and instances already created for earlier
                // targets keep playing.
                if (p == null)
                {
                    Debug.LogError("NULL particle: " + _particle.name + " " + view.name);
                    return;
                }

                _particle.particlesAux.Add(Instantiate(p));
                int _index = (_particle.particlesAux.Count - 1);

                // A null entry in auxTargets falls back to the configured position for that
                // instance.
                Transform instatiatePos = (_particle.instantiateInTargetPos && auxTargets[i] != null) ? auxTargets[i].view.transform : _particle.position;

                if (isTestScene && _particle.instantiateInTargetPos && SkillsAnimationTestController._instance != null)
                {
                    instatiatePos = SkillsAnimationTestController._instance.target.transform;
                }

                _particle.particlesAux[_index].transform.parent = instatiatePos;

                _particle.particlesAux[_index].transform.localScale = Vector3.one;
                _particle.particlesAux[_index].transform.localPosition = Vector3.zero;
                _particle.particlesAux[_index].transform.localRotation = Quaternion.identity;

                _particle.particlesAux[_index].transform.parent = null;

                Destroy(_particle.particlesAux[_index].gameObject, _particle.particlesAux[_index].main.duration + 0.5f);

                _particle.particlesAux[i].gameObject.SetActive(true);
                _particle.particlesAux[i].Play(true);
            }
        }

        /// <summary>
        /// Non-pooled particles are stopped and hidden but kept for reuse; pooled ones are not
        /// touched here and are removed by their timed Destroy.
        /// </summary>
        void DisableParticles(AnimationObjects.GroupParticles _group)
        {
            foreach (AnimationObjects.ParticleObject _particle in _group.list)
            {
                if (_particle.usingPool)
                {
                }
                else if (_particle.particle != null)
                {
                    _particle.particle.Stop();
                    _particle.particle.gameObject.SetActive(false);
                }
            }
        }

        /// <summary>
        /// Pooled particles are created on demand, while non-pooled ones must already exist on the
        /// object and are simply shown and replayed.
        /// </summary>
        void EnableParticles(AnimationObjects.GroupParticles _group)
        {
            foreach (AnimationObjects.ParticleObject _particle in _group.list)
            {
                if (_particle.usingPool)
                {
                    EnableParticleObject(_particle);
                }
                else if (_particle.particle != null)
                {
                    _particle.particle.gameObject.SetActive(true);
                    _particle.particle.Play(true);
                }
            }
        }

        IEnumerator DisableParticleRoutine(AnimationObjects.ParticleObject _particle)
        {
            yield return new WaitForSeconds(_particle.particle.main.duration);
            DisableParticleObject(_particle);
        }

        #endregion

        #region PROJECTILE POOL

        /// <summary>
        /// Fake projectiles report a fake hit on impact; real ones report a hit and may finish the
        /// skill.
        /// </summary>
        void EnableProjectile(AnimationObjects.ProjectileObject _projectile, bool _isFake)
        {
            Action<AnimationObjects.ProjectileObject, RingsBattleCharacterController, int> _projectileCallback;

            if (_isFake)
                _projectileCallback = ProjectileFakeHit;
            else
                _projectileCallback = ProjectileHit;

            // Normal launches start from the configured position; only EnableBounceProjectile sets
            // a forced position.
            _projectile.isForcedPosition = false;

            // Records where this projectile will be received on the target, so a later bounce
            // projectile starts from there.
            if (!isTestScene && battleManager.bounceInfo != null && target != null && target.view != null && target.view.animationEvent != null && target.view.animationEvent.animObjects != null && target.view.animationEvent.animObjects.receiveProjectileTransform != null)
            {
                battleManager.bounceInfo.lastBouncePosition = target.view.animationEvent.animObjects.receiveProjectileTransform;
            }

            if (_projectile.usingPool)
            {
                // The bounce flag passed on is false for normal launches.
                EnableProjectileObject(_projectile, _projectileCallback, false);
            }
            else if (_projectile.projectile != null)
            {
                _projectile.projectile.gameObject.SetActive(true);
                _projectile.projectile.Launch(_projectile, target, _projectileCallback, false);
            }
        }

        void EnableProjectileObject(AnimationObjects.ProjectileObject _projectile, Action<AnimationObjects.ProjectileObject, RingsBattleCharacterController, int> _finishCallback, bool _isBounce = false)
        {
            // Projectiles marked forcedToCenter always launch as one instance, even with several
            // aux targets.
            if (auxTargets != null && auxTargets.Count > 1 && !_projectile.forcedToCenter)
            {
                EnableProjectileObjectMultiple(_projectile, _finishCallback);
                return;
            }

            // As with particles, a destroyed or cleared instance is null here, so the projectile
            // asset is loaded and created again.
            if (_projectile.projectile == null)
            {
                var p = _assetProvider.ProvideResourceByName<Projectile>(_projectile.name);

                if (p == null)
                {
                    Debug.LogError("NULL particle: " + _projectile.name + " " + view.name);
                    return;
                }

                _projectile.projectile = Instantiate(p);
                if (_projectile.projectile == null)
                {
                    Debug.LogError("Fallo al instanciar el proyectil: " + _projectile.name);
                    return;
                }

                // Created with no parent, so the zeroed local values are world values until the
                // position below is applied.
                _projectile.projectile.transform.parent = null;

                _projectile.projectile.transform.localScale = Vector3.one;
                _projectile.projectile.transform.localPosition = Vector3.zero;
                _projectile.projectile.transform.localRotation = Quaternion.identity;
            }

            // The forced position is the previous bounce's receive point; otherwise the configured
            // spawn transform is used.
            if (_projectile.isForcedPosition)
            {
                _projectile.projectile.transform.position = _projectile.forcedPosition.position;
            }
            else
            {
                _projectile.projectile.transform.position = _projectile.position.position;
            }
            _projectile.projectile.gameObject.SetActive(true);

            _projectile.projectile.Launch(_projectile, target, _finishCallback, _isBounce);
        }

        void EnableProjectileObjectMultiple(AnimationObjects.ProjectileObject _projectile, Action<AnimationObjects.ProjectileObject, RingsBattleCharacterController, int> _finishCallback)
        {
            // All instances are created and placed before any is launched; each launch then gets
            // its aux index, so the impact callback can clear the right entry.
            _projectile.projectilesAux = new List<Projectile>();

            for (int i = 0; i < auxTargets.Count; i++)
            {
                var p = _assetProvider.ProvideResourceByName<Projectile>(_projectile.name);

                if (p == null)
                {
                    Debug.LogError("NULL particle: " + _projectile.name + " " + view.name);
                    return;
                }

                _projectile.projectilesAux.Add(Instantiate(p));
                int _index = (_projectile.projectilesAux.Count - 1);

                _projectile.projectilesAux[_index].transform.parent = null;

                _projectile.projectilesAux[_index].transform.localScale = Vector3.one;
                _projectile.projectilesAux[_index].transform.localPosition = Vector3.zero;
                _projectile.projectilesAux[_index].transform.localRotation = Quaternion.identity;

                if (_projectile.isForcedPosition)
                {
                    _projectile.projectilesAux[_index].transform.position = _projectile.forcedPosition.position;
                }
                else
                {
                    _projectile.projectilesAux[_index].transform.position = _projectile.position.position;
                }
            }

            for (int i = 0; i < _projectile.projectilesAux.Count; i++)
            {
                _projectile.projectilesAux[i].gameObject.SetActive(true);
                // Instance i is aimed at auxTargets[i], and every impact goes through the same
                // callback, so each one produces its own hit or fake hit.
                _projectile.projectilesAux[i].Launch(_projectile, auxTargets[i], _finishCallback, false, i);
            }
        }

        /// <summary>
        /// A non-negative index clears that aux entry, leaving the others in place; otherwise the
        /// single projectile reference is cleared. Only references are cleared here, not the
        /// objects.
        /// </summary>
        void DisableProjectileObject(AnimationObjects.ProjectileObject _projectile, int _indexAux)
        {
            if (_indexAux >= 0 && _projectile.projectilesAux != null)
            {
                _projectile.projectilesAux[_indexAux] = null;
            }
            else if (_projectile.projectile != null)
            {
                _projectile.projectile = null;
            }
        }

        #endregion

        #region EFFECT BUFF EVENTS

        /// <summary>
        /// Buff types with no configured particle show nothing.
        /// </summary>
        public void AddBuff(Gameplay.Buff.Buff _buff)
        {
            AnimationObjects.ParticleBuffObject _particle = animObjects.GetParticleByBuff(_buff.EffectType);

            if (_particle != null)
            {
                // Untimed effects pass RemoveBuff to Subscribe on the buff, so removal follows the
                // buff itself; timed effects remove themselves after the particle's configured
                // time.
                if (!_particle.usingTime)
                {
                    _particle.Subscribe(_buff, RemoveBuff);
                    EnableParticleBuffObject(_particle);
                }
                else
                {
                    EnableParticleBuffObject(_particle);
                    StartCoroutine(DisableBuffByTime(_particle));
                }
            }
        }

        /// <summary>
        /// Started with an IEnumerator rather than by name, so StopCustomCoroutines and Exit do not
        /// cancel it.
        /// </summary>
        IEnumerator DisableBuffByTime(AnimationObjects.ParticleBuffObject particle)
        {
            yield return new WaitForSeconds(particle.time);
            RemoveBuff(particle);
        }

        public void RemoveBuff(AnimationObjects.ParticleBuffObject _particle)
        {
            if (_particle != null)
            {
                DisableParticleBuffObject(_particle);
                _particle.Reset();
            }
        }

        /// <summary>
        /// Destroys immediately rather than at end of frame, and clears the reference so the next
        /// AddBuff builds a new instance.
        /// </summary>
        void DisableParticleBuffObject(AnimationObjects.ParticleBuffObject _particle)
        {
            if (_particle.particle != null)
            {
                DestroyImmediate(_particle.particle.gameObject);
                _particle.particle = null;
            }
        }

        /// <summary>
        /// An existing instance is reused and replayed, so adding the same buff effect twice does
        /// not stack a second particle.
        /// </summary>
        void EnableParticleBuffObject(AnimationObjects.ParticleBuffObject _particle)
        {
            if (_particle.particle == null)
            {
                var p = _assetProvider.ProvideResourceByName<ParticleSystem>(_particle.name);

                if (p == null)
                {
                    Debug.LogError("NULL particle: " + _particle.name + " " + view.name);
                    return;
                }

                _particle.particle = Instantiate(p);
                if (_particle.particle == null)
                {
                    Debug.LogError("Fallo al instanciar la particula: " + _particle.name);
                    return;
                }

                // The effect stays parented to its anchor, unlike combat particles, so it follows
                // the character; only position and scale are reset, not rotation.
                _particle.particle.transform.parent = _particle.position;

                _particle.particle.transform.localScale = Vector3.one;
                _particle.particle.transform.localPosition = Vector3.zero;
            }

            _particle.particle.gameObject.SetActive(true);
            _particle.particle.Play(true);
        }

        #endregion

        /// <summary>
        /// Only combat particle groups are stopped; active buff particles and projectiles are not
        /// touched.
        /// </summary>
        public void FreeResources()
        {
            FreeParticles();
        }

        #region MEMORY

        void FreeParticles()
        {
            for (int i = 0; i < animObjects.groupParticles.Length; i++)
            {
                DisableParticles(animObjects.groupParticles[i]);
            }
        }

        #endregion

        #region BOUNCE

        /// <summary>
        /// The index must be valid for groupProjectiles, because no bounds check is done.
        /// </summary>
        public void DoBounceProjectile(int _index)
        {
            Debug.Log("#Animation# DoProjectile");
            EnableBounceProjectile(animObjects.groupProjectiles[_index]);
        }

        void EnableBounceProjectile(AnimationObjects.ProjectileObject _projectile)
        {
            // Forces the spawn point to the last recorded bounce position; in the test scene
            // forcedPosition keeps whatever it was set to before.
            _projectile.isForcedPosition = true;

            if (!isTestScene && battleManager.bounceInfo != null)
            {
                _projectile.forcedPosition = battleManager.bounceInfo.lastBouncePosition;
            }

            if (_projectile.usingPool)
            {
                EnableProjectileObject(_projectile, ProjectileHit, false);
            }
            else if (_projectile.projectile != null)
            {
                _projectile.projectile.gameObject.SetActive(true);
                _projectile.projectile.Launch(_projectile, target, ProjectileHit, true);
            }

            if (!isTestScene && battleManager.bounceInfo != null)
            {
                // After launch, the next bounce start point moves to this target's receive
                // transform, so A to B followed by B to C chains; this needs a non-null target
                // with animObjects outside the test scene.
                battleManager.bounceInfo.lastBouncePosition = target.view.animationEvent.animObjects.receiveProjectileTransform;
            }
        }

        #endregion

        #region GAMEOBJECTS

        void DoGameObjects(int _index)
        {
            Debug.Log("#Animation# DoGameObjects " + _index);
            // An out-of-range index is ignored, and eventType decides whether the group is shown
            // or hidden.
            if (_index >= 0 && _index < animObjects.groupGameObjects.Length)
            {
                if (eventType == ConfigAnimation.TYPE_EVENT.GAMEOBJECT_ON)
                {
                    EnableGameObject(animObjects.groupGameObjects[_index]);
                }
                else if (eventType == ConfigAnimation.TYPE_EVENT.GAMEOBJECT_OFF)
                {
                    DisableGameObject(animObjects.groupGameObjects[_index]);
                }
            }
        }

        /// <summary>
        /// Every object in the group is hidden, including objects that are already inactive.
        /// </summary>
        void DisableGameObject(AnimationObjects.GroupGameObjects _group)
        {
            foreach (GameObject gameobject in _group.list)
            {
                gameobject.SetActive(false);
            }
        }

        void EnableGameObject(AnimationObjects.GroupGameObjects _group)
        {
            foreach (GameObject gameobject in _group.list)
            {
                gameobject.SetActive(true);
            }
        }

        #endregion

    }
}
