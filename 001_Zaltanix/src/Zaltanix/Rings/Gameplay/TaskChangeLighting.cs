namespace Zaltanix.Rings.Gameplay
{
	using zaltanix.taskmanager;
	using Zaltanix.Rings.RingsCharacter;
	using Zaltanix.Rings.UI;
	using Zaltanix.Rings.Config;
	
	using UnityEngine;

	/// <summary>
	/// Sets the Lightings of the scene to the default values.
	/// </summary>
	public class TaskChangeLighting : Task
	{

		/// <summary>
		/// The scene light configuration.
		/// </summary>
		[SerializeField]
		SceneLightingConfig sceneLightConfig;

		/// <summary>
		/// The skybox.
		/// </summary>
		[SerializeField]
		Material skybox;

        /// <summary>
        /// The sun
        /// </summary>
        [SerializeField]
        Light sun;

		protected override void DoStart()
		{
			// Without a config the lighting is left unchanged, but the task still completes so the
			// task chain continues.
			if(sceneLightConfig != null)
			{
				// Set Skybox
				sceneLightConfig.ApplyLigthingSettings(skybox,sun);
			}
			
			
			Complete();
		}
	}
}
