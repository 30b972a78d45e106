/*
 * Sound effects are held as ResourceReferenceAudioClip entries, while the six music tracks are
 * direct AudioClip fields and the garden music is a Playlist. There is no logic here; other code
 * reads these fields by name.
 */
using UnityEngine;

/// <summary>
/// Container of sound references for resource loading
/// </summary>
public class SoundReferenceData : ResourceReferenceContainerSO
{
	[Header("Sound FX")]
	
	public ResourceReferenceAudioClip AlienDialogue;
	public ResourceReferenceAudioClip ButtonPush;
	public ResourceReferenceAudioClip Cancel;
	public ResourceReferenceAudioClip Close;
	public ResourceReferenceAudioClip Craft;
	public ResourceReferenceAudioClip Dismantle;
	public ResourceReferenceAudioClip Drill;
	public ResourceReferenceAudioClip Equipment;
	public ResourceReferenceAudioClip Fuel;
	public ResourceReferenceAudioClip GrabResource;
	public ResourceReferenceAudioClip Hull;
	public ResourceReferenceAudioClip Omega;
	public ResourceReferenceAudioClip Orbit;
	public ResourceReferenceAudioClip Probe;
	public ResourceReferenceAudioClip ReleaseResource;
	public ResourceReferenceAudioClip Repair;
    public ResourceReferenceAudioClip Reward;
	public ResourceReferenceAudioClip Shocked;
	public ResourceReferenceAudioClip SpaceTravel;
	public ResourceReferenceAudioClip Tab;
	public ResourceReferenceAudioClip TechWin;
	public ResourceReferenceAudioClip Terraform;
	public ResourceReferenceAudioClip TouchCube;
	public ResourceReferenceAudioClip TouchStar;
	public ResourceReferenceAudioClip TouchPlanet;
	public ResourceReferenceAudioClip Vital;
	public ResourceReferenceAudioClip Warning;

    [Header("Music")]

    public AudioClip GameplayMusic;
    public AudioClip GameOverMusic;
    public AudioClip AmbienceMusic;
	public AudioClip CinematicMusic;
	public AudioClip EnemiesMusic;
	public AudioClip EndingMusic;

    public Playlist GardenPlaylist;
}
