using UnityEngine;



/// <summary>
/// FPS counter.
/// 
/// This component calculates the FPS of the current running behaviour and exposes it using the Fps property.
/// This component also informs about the Minimum FPS reached using the MinFrames property
/// </summary>
public class FPSCounter : MonoBehaviour 
{
	private double lastInterval;
	private int frames;
	
	[SerializeField]
	private float fps;
	
	
	public float Fps 
	{ 
		get { return fps; } 
		private set { fps = value; }
	}
	
	public float AvgFrames
	{
		// Mean of all samples so far; before the first sample this is 0/0, which gives NaN.
		get { return FpsAcc / FpsTimesCalculated; }
	}
	
	public float MinFrames { get; private set; }
	
	private float FpsAcc { get; set; }
	private int FpsTimesCalculated { get; set; }
	
	public float updateInterval = 0.5F;
	
	
	void Start()
	{
		lastInterval = Time.realtimeSinceStartup;
		frames = 0;
		// Starts at 60, so it changes only when a sample falls below 60.
		MinFrames = 60;
	}
	
	
	void Update()
	{
		++frames;
		
		float timeNow = Time.realtimeSinceStartup;
		// Fps is sampled once per updateInterval of real time from the frames counted since the
		// last sample; e.g. 30 frames over 0.5 s gives 60.
		if (timeNow > lastInterval + updateInterval)
		{
			Fps = (float)(frames / (timeNow - lastInterval));
			
			frames = 0;
			lastInterval = timeNow;
			FpsAcc += Fps;
			++FpsTimesCalculated;
			
			if(Fps < MinFrames)
			{
				MinFrames = Fps;
			}
		}
	}
	
}
