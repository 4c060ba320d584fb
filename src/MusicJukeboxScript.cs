/*
 * Awake restores the saved language, or saves the current one on first run, then loads the Intro
 * scene and starts a coroutine that polls the AudioSource. Tracks are taken from the front of
 * notPlayed and appended to played. When played holds as many entries as MusicObjects, a new order
 * is built, with one randomly chosen starter track first if any are marked. Output volume is
 * always MasterVolume times the playing track's own volume.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// One playlist entry: a clip, whether it may open a shuffled round, and a per-track volume that is
/// multiplied by the master volume.
/// </summary>
[System.Serializable]
public class MusicObject
{
	public AudioClip MusicClip;
	public bool IsStarterTrack;
	public float MusicVolume=1.0f;
}

/// <summary>
/// Persists across scenes, plays IntroMusic in a loop while IsIntroScreen is set, then fades it out
/// and cycles MusicObjects in shuffled order, or in list order when Randomized is off.
/// </summary>
public class MusicJukeboxScript : MonoBehaviour {	
	
	public List<MusicObject> MusicObjects;
	public AudioClip IntroMusic;
	public bool Randomized = true;
	public static bool IsIntroScreen = true;

	/// <summary>
	/// played and notPlayed together form the current round, and the size of played decides when
	/// the next round is built.
	/// </summary>
	private List<MusicObject> played = new List<MusicObject>();
	private List<MusicObject> notPlayed = new List<MusicObject>();
	public float MasterVolume = 1.0f;
	public float CurrentVolume = 1.0f;
	private bool IntroMusicPlaying = true;
	private bool wasShuffled = false;
	/// <summary>
	/// Used in place of a second random shuffle while the playlist has exactly as many tracks as
	/// the table has entries; any other playlist is shuffled again each round.
	/// </summary>
	private List<int> MixTable = new List<int>{3,2,0,6,1,5,7,4};
	
	private void ProceedWithGame()
	{
		GameLogicCommon.LoadScene("Intro");
		// Starting with played full makes the first non-intro track build a new order.
		played = new List<MusicObject>(MusicObjects);
		StartCoroutine(JukeBoxCoroutine());
	}
	
	void Awake()
	{	
	    wasShuffled = false;
		if (!PlayerPrefs.HasKey("Language"))
		{
			PlayerPrefs.SetInt("Language", (int)Localization.SelectedLanguage);
		}
		else 
		{
			Localization.SelectedLanguage = (Localization.LanguageEnum)PlayerPrefs.GetInt("Language");
		}
		DontDestroyOnLoad(gameObject);
		ProceedWithGame();
	}
	
	private void AlternateMixClips()
	{
		if (!Randomized)
		{
			// MixClips keeps the list order when the tracks are not randomized.
			MixClips();
			return;
		}
		notPlayed.Clear();
		List<MusicObject> list = new List<MusicObject>(MusicObjects);
		// A fresh shuffle is made on the first round, or whenever last round's size differs from
		// the table's 8 entries. Otherwise the new order applies the table to last round's order,
		// so the first track is the one played fourth last time.
		if(!wasShuffled || played.Count != MixTable.Count)
		{
			List<int> startingTracks = new List<int>();
			int p = 0;
			foreach(MusicObject mo in list)
			{
				if(mo.IsStarterTrack)
					startingTracks.Add(p);
				p++;
			}
			if(startingTracks.Count > 0)
			{
				int starter = UnityEngine.Random.Range(0, startingTracks.Count);
				notPlayed.Add(list[startingTracks[starter]]);
				// The starter is removed from the copy so the shuffle below cannot add it twice;
				// no earlier removal has shifted its index.
				list.RemoveAt(startingTracks[starter]);	
			}
			while(list.Count > 0)
			{
				int m = UnityEngine.Random.Range(0, list.Count);
				notPlayed.Add(list[m]);
				list.RemoveAt(m);
			}
			wasShuffled = true;
		}
		else 
		{
			foreach(int mix in MixTable)
			{
				notPlayed.Add(played[mix]);
			}
		}
		// played is cleared only after the table is applied, because the table reads the previous
		// round's order from it.
		played.Clear();
	}
	
	/// <summary>
	/// Rebuilds notPlayed from scratch. When randomized, it uses the same starter-first random
	/// shuffle as AlternateMixClips but leaves wasShuffled unchanged.
	/// </summary>
	private void MixClips()
	{
		played.Clear();
		if (!Randomized)
		{
			notPlayed = new List<MusicObject>(MusicObjects);
			return;
		}
		notPlayed.Clear();
		List<int> startingTracks = new List<int>();
		List<MusicObject> list = new List<MusicObject>(MusicObjects);
		int i = 0;
		foreach(MusicObject mo in list)
		{
			if(mo.IsStarterTrack)
				startingTracks.Add(i);
			i++;
		}
		if(startingTracks.Count > 0)
		{
			int starter = UnityEngine.Random.Range(0, startingTracks.Count);
			notPlayed.Add(list[startingTracks[starter]]);
			list.RemoveAt(startingTracks[starter]);	
		}
		while(list.Count > 0)
		{
			int j = UnityEngine.Random.Range(0, list.Count);
			notPlayed.Add(list[j]);
			list.RemoveAt(j);
		}
	}
	
	/// <summary>
	/// Passing null keeps MasterVolume and just reapplies it with the current track's volume, so
	/// master 0.8 and track 0.5 give 0.4.
	/// </summary>
	public void SetMusicVolume (float? masterVolume)
	{
		if (masterVolume.HasValue)
			MasterVolume = (float)masterVolume;
		audio.volume = MasterVolume*CurrentVolume;
	}
	
	private IEnumerator JukeBoxCoroutine() {
		// Uses the saved music volume, or 0.8 if none is saved.
		MasterVolume = PlayerPrefs.HasKey("MusicVolume") ? PlayerPrefs.GetFloat("MusicVolume") : 0.8f;
		yield return new WaitForSeconds(0.5f);
		while(true)
		{
			// Polls every 0.2 s on the intro screen, so leaving it is noticed quickly, and every 3
			// s otherwise.
			float waitTime = IsIntroScreen ? 0.2f : 3f;
			if (!audio.isPlaying) {
				if (IsIntroScreen)
				{
					audio.clip = IntroMusic;
					audio.loop = true;
					audio.Play();
					IntroMusicPlaying = true;
				}
				else
				{				
					if (played.Count == MusicObjects.Count) 
						AlternateMixClips();			
					// The front entry is played and then moved to played, which is what eventually
					// ends the round.
					audio.clip = notPlayed[0].MusicClip;
					CurrentVolume = notPlayed[0].MusicVolume;
					audio.Play();
					SetMusicVolume(null);
					played.Add(notPlayed[0]);
					notPlayed.RemoveAt(0);
				}
			}
			else 
			if (!IsIntroScreen && IntroMusicPlaying)
			{
				// Fades out by 0.2 every 0.1 s, so a volume of 0.8 takes about four steps.
				while (audio.volume > 0f)
				{
					audio.volume -= 0.2f;
					yield return new WaitForSeconds(0.1f);
				}
				
				if (audio.isPlaying) audio.Stop();
				// With loop cleared, later clips end on their own and the isPlaying check moves on
				// to the next track.
				audio.loop = false;
				IntroMusicPlaying = false;
				waitTime = 0.1f;
			}
			yield return new WaitForSeconds(waitTime);
		}
	}
}
