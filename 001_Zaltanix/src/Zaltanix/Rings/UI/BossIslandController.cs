/*
 * Places a boss model on its island and animates its arrival, and taps on the boss are routed to a
 * per-instance callback. Initialize stores the boss id and callback and subscribes once to
 * EasyTouch taps. PlayAnimCharge, PlayAnimSpawn and PlayAnimAppear are driven from outside in that
 * order. PlayAnimSpawn saves the full-size scales of the view and the spawn particles, shrinks
 * them to a tenth, and ScaleSpawn grows them back by the elapsed fraction of the given time.
 */
using Zaltanix.Core.Game;
using HedgehogTeam.EasyTouch;
using System;
using System.Collections;
using UnityEngine;

namespace Zaltanix.Rings.UI
{
	public partial class BossIslandController : MonoBehaviour
	{
		#region Var
		public Button3D button3D;
		public GameObject view;
		public ParticleSystem particleCharge;
		public ParticleSystem particleAppear;

		public ParticleSystem[] spawnParticles;

		private string id;

		private Action<string> clickCallback;

		private UnityEngine.Camera mainCamera;

		private bool clickCallbackAssigned = false;

		/// <summary>
		/// Full-size particle scales, one per entry of spawnParticles, captured by PlayAnimSpawn so
		/// ScaleSpawn can grow each particle from them.
		/// </summary>
		private Vector3[] localScaleParticles;
		/// <summary>
		/// Full-size view scale captured before shrinking; ScaleSpawn multiplies it by the progress
		/// fraction.
		/// </summary>
		private Vector3 localScaleView;
		#endregion

		#region Unity
		/// <summary>
		/// The main camera is cached once here and not looked up again.
		/// </summary>
		void Awake()
		{
			mainCamera = UnityEngine.Camera.main;
		}
		#endregion

		#region Methods
		/// <summary>
		/// The id and callback are replaced on every call, but the flag keeps the static tap event
		/// from getting a second handler when Initialize runs again.
		/// </summary>
		public void Initialize(string _id, Action<string> _clickCallback)
		{
			clickCallback = _clickCallback;
			id = _id;
			if (!clickCallbackAssigned)
			{
				clickCallbackAssigned = true;
				EasyTouch.On_SimpleTap += OnClickBoss;
			}
		}

		/// <summary>
		/// Restarts every spawn particle each time the object is re-enabled, so the effects resume
		/// after being hidden.
		/// </summary>
		void OnEnable()
		{
			for (int i = 0; i < spawnParticles.Length; i++)
			{
				spawnParticles[i].Play();
			}
		}
		#endregion

		#region Anim
        public void PlayAnimCharge()
        {
			particleCharge.gameObject.SetActive(true);
			particleCharge.Play();
		}

		public void PlaySpawnWithoutAnim()
		{
			view.gameObject.SetActive(true);
			localScaleParticles = new Vector3[spawnParticles.Length];
			for (int i = 0; i < spawnParticles.Length; i++)
			{
				spawnParticles[i].gameObject.SetActive(true);
				spawnParticles[i].Play();
			}
		}

		/// <summary>
		/// The view is shrunk to a tenth and then grown back; for example, a scale of 2 starts at
		/// 0.2, and with _time 2 it is about 1 after half a second (percent 0.25).
		/// </summary>
		public void PlayAnimSpawn(float _time)
		{
			localScaleView = view.transform.localScale;

			view.transform.localScale = new Vector3(
					view.transform.localScale.x / 10,
					view.transform.localScale.y / 10,
					view.transform.localScale.z / 10);
			view.gameObject.SetActive(true);
			localScaleParticles = new Vector3[spawnParticles.Length];
			for (int i = 0; i < spawnParticles.Length; i++)
			{
				localScaleParticles[i] = new Vector3(
					spawnParticles[i].transform.localScale.x,
					spawnParticles[i].transform.localScale.y,
					spawnParticles[i].transform.localScale.z);

				spawnParticles[i].transform.localScale = new Vector3(
					spawnParticles[i].transform.localScale.z / 10,
					spawnParticles[i].transform.localScale.z / 10,
					spawnParticles[i].transform.localScale.z / 10);

				spawnParticles[i].gameObject.SetActive(true);
				spawnParticles[i].Play();
			}
			// The coroutine can only start if the object is active in the hierarchy. Otherwise the
			// view is put straight back to its saved full scale.
			gameObject.SetActive(true);

			if (gameObject.activeInHierarchy)
			{
				StartCoroutine(ScaleSpawn(_time));
			}
            else
            {
				view.transform.localScale = new Vector3(localScaleView.x, localScaleView.y, localScaleView.z);
			}
		}

		/// <summary>
		/// Each frame, percent is elapsed time divided by _time, and the particle and view scales
		/// are set to their saved values times that fraction. At 1.5 of 2 seconds they sit at 75%.
		/// </summary>
		private IEnumerator ScaleSpawn(float _time)
		{
			float currentTime = 0.000001f;
			float percent;

			while(currentTime <= _time)
			{
				currentTime += Time.deltaTime;
				percent = currentTime / _time;

				for(int i = 0; i < spawnParticles.Length; i++)
				{
					Vector3 localScale = localScaleParticles[i];

					spawnParticles[i].transform.localScale = new Vector3(
						localScale.x * percent,
						localScale.y * percent,
						localScale.z * percent);
				}

				view.transform.localScale = new Vector3(
						localScaleView.x * percent,
						localScaleView.y * percent,
						localScaleView.z * percent);

				yield return null;
			}

		}

		public void PlayAnimAppear()
        {
			StartCoroutine(ViewRoutine());
		}

		/// <summary>
		/// Plays the appear burst, shows the view 0.3 s later, and stops the charge effect after
		/// another 0.3 s.
		/// </summary>
		IEnumerator ViewRoutine()
        {
			particleAppear.gameObject.SetActive(true);
			particleAppear.Play();
			yield return new WaitForSeconds(0.3f);
			view.SetActive(true);
			yield return new WaitForSeconds(0.3f);
			particleCharge.Stop();
        }
		#endregion
	}
}
