/*
 * Cross-fades the music to the next theme's song while the bot crosses a transition section whose
 * theme changes, filling the gap with static. Progress is the bot's z offset from the section
 * divided by ScenarioController's numVerticalTiles. Music fades out over the first 30%, is silent
 * until 70%, then fades back in with the new clip, and static takes the remaining volume. Outside
 * such sections the static is silenced.
 */
using UnityEngine;
using System.Collections.Generic;

public class MusicManager : MonoBehaviour 
{
	[System.Serializable]
	public class MusicAndTheme
	{
		public AudioClip music;
		public TileGenerator.TileTheme theme;
	}
	
	public MusicAndTheme[] songsByTheme;
	
	public VolumeControl musicControl;
	public VolumeControl staticControl;
	
	Dictionary<TileGenerator.TileTheme, AudioClip> songs;
	
	// Use this for initialization
	void Start () 
	{
		songs = new Dictionary<TileGenerator.TileTheme, AudioClip>();
		foreach(MusicAndTheme pair in songsByTheme)
		{
			// A later entry with the same theme overwrites an earlier one.
			songs[pair.theme] = pair.music;
		}
		
		// The music control's target volume at start is the full level the fade scales.
		referenceMusicVolume = musicControl.GetVolume();
	}
	
	float referenceMusicVolume = 0f;
	float oldDistToTarget01 = 0f;
	
	// Update is called once per frame
	void Update () 
	{
		if (!TileGenerator.instance) return;
		if (musicControl.muted) return;
		
		SectionController section = TileGenerator.instance.currentSection;
		if (section && section.transitionSection && section.theme != section.nextTheme)
		{
			//Check if bot is even moving...
			if (BotController.instance.speed < 0.001f || !BotController.instance.running)
			{
				musicControl.SetVolume(referenceMusicVolume);
				staticControl.SetVolume(0f);
				
				return;
			}
		
			float zDif = BotController.instance.transform.position.z - section.transform.position.z;
			float distToTarget01 = zDif / ScenarioController.instance.numVerticalTiles;
			
			//Fade to music volume 0
			float startFadeProgress = 0.3f;
			float endFadeProgress = 0.7f;
			
			// Swaps the clip once, on the frame progress crosses 0.3, keeping the relative
			// position: 30 s into a 120 s song is 0.25, which starts a 200 s song at 50 s,
			// scheduled 0.5 × 0.4 = 0.2 s ahead.
			if (oldDistToTarget01 < startFadeProgress && distToTarget01 >= startFadeProgress)
			{
				float oldMusicProgress = musicControl.sourcesToConsider[0].time / musicControl.sourcesToConsider[0].clip.length;
				
				musicControl.sourcesToConsider[0].clip = songs[section.nextTheme];
				float nextMusicProgress = oldMusicProgress * musicControl.sourcesToConsider[0].clip.length;
				musicControl.sourcesToConsider[0].time = nextMusicProgress;
				musicControl.sourcesToConsider[0].PlayScheduled(AudioSettings.dspTime + 0.5f * (endFadeProgress - startFadeProgress));
			}
			
			float musicVolume01;
			// Progress 0.15 gives volume 0.5, and progress 0.85 gives 0.5 again.
			if (distToTarget01 < startFadeProgress)
			{
				musicVolume01 = 1f - distToTarget01 / startFadeProgress;
			}
			else if (distToTarget01 < endFadeProgress)
			{
				musicVolume01 = 0f;
			}
			else
			{
				musicVolume01 = (distToTarget01 - endFadeProgress) / (1f - endFadeProgress);
			}
			
			musicControl.SetVolume(referenceMusicVolume * musicVolume01);
			staticControl.SetVolume(1f * (1f - musicVolume01));
			
			oldDistToTarget01 = distToTarget01;
		}
		else
		{
			if (staticControl.GetVolume() > 0.0001f) staticControl.SetVolume(0f);
		}
	}
}
