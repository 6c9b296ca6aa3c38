/*
 * Sound managers for each scene register themselves in a static list, and the static methods play
 * sounds through them. A Sound is resolved to a clip from a scene's storage, or from any storage
 * when no scene is given. An AudioSource is then taken from that scene's manager, and the volume
 * comes from the player's sound or effects setting. A volume of zero stops the source instead of
 * playing it. Setting changes are pushed to every registered manager.
 */
using System.Collections.Generic;
using System.Linq;
using ObvaRix.Mars.Navigation;
using ObvaRix.Mars.Settings.Player.PlayerPreferencesBehaviours;
using ObvaRix.Mars.Storage;
using ObvaRix.Mars.Util;
using JetBrains.Annotations;
using UnityEngine;
using Random = UnityEngine.Random;

namespace ObvaRix.Mars.Scenes.SharedElements.Sounds
{
	public class SoundsManagerBehaviour : PlayerPreferencesReflectorBehaviour
	{
		[SerializeField]
		private WxScene scene;

		[SerializeField]
		private GameObject audioSourcesGameObject;

		[Header("Storage For Scene")]
		[SerializeField]
		private SrorageAudio[] audioClips;
		
		private readonly List<AudioSource> audioSourcesEffects = new List<AudioSource>();
		
		private readonly List<AudioSource> audioSourcesMusic = new List<AudioSource>();

		/// <summary>
		/// Registry of live managers, filled in Awake and emptied in OnDestroy. Every lookup by
		/// scene takes the first match.
		/// </summary>
		private static readonly List<SoundsManagerBehaviour> SoundsManagerBehaviours = new List<SoundsManagerBehaviour>();

		[System.Serializable]
		private class SrorageAudio
		{
			[UsedImplicitly]
			public AudioClip Clip;
 
			[UsedImplicitly]
			public Sound Sound;

			[Range(0f,1f)]
			public float DefaultVolume = 1f;
		}

		private void Awake()
		{
			if (!SoundsManagerBehaviours.Contains(this))
			{
				SoundsManagerBehaviours.Add(this);
			}
		}

		private void OnDestroy()
		{
			if (SoundsManagerBehaviours.Contains(this))
			{
				SoundsManagerBehaviours.Remove(this);
			}
			
			foreach (var sound in audioSourcesEffects)
			{
				if (sound != null)
				{
					sound.Stop();
				}
			}

			audioSourcesEffects.Clear();
		}

		public static void SettingsEffectsUpdate(bool effects)
		{
			foreach (var soundsManagerBehaviour in SoundsManagerBehaviours)
			{
				foreach (var sound in soundsManagerBehaviour.audioSourcesEffects)
				{
					// Turning effects off stops any playing sources, but turning them on does not
					// restart anything.
					if (sound.isPlaying && !effects)
					{
						sound.Stop();
					}
				}
			}
		}
		
		public static void SettingsSoundUpdate(bool sound)
		{
			foreach (var soundsManagerBehaviour in SoundsManagerBehaviours)
			{
				foreach (var music in soundsManagerBehaviour.audioSourcesMusic)
				{
					if (sound)
					{
						// Turning sound on calls Play and sets the volume to 1 on every music
						// source, without checking whether the source was paused.
						music.Play();
						music.volume = 1;
					}
					else if (music.isPlaying)
					{
						music.Pause();
					}
				}
			}
		}

		[UsedImplicitly]
		public void PlayButtonClick()
		{
			PlaySound(scene, Sound.ButtonClick);
		}

		public static void PlaySoundNotDuplicate(WxScene scene, Sound sound, bool isMusic = false, bool loop = false, float distance = 0f)
		{
			// The sound is skipped only when the same Sound is already playing in any manager,
			// matched by clip rather than by source.
			if (!IsPlaying(sound))
			{
				var audioClip = GetAudioClip(sound, scene);
				var source = GetFreeSource(scene, isMusic, audioClip);
				var volume = GetVolume(isMusic);

				PlaySound(audioClip, source, loop, volume, distance);
			}	
		}
		
		public static AudioSource PlaySound(WxScene scene, Sound sound, bool isMusic = false, bool loop = false, float distance = 0f)
		{
			var audioClip = GetAudioClip(sound, scene);
			var source = GetFreeSource(scene, isMusic, audioClip);
			var volume = GetVolume(isMusic);

			PlaySound(audioClip, source, loop, volume, distance);
			
			return source;
		}

		/// <summary>
		/// Plays on a source the caller owns. Without a scene, the clip comes from the first
		/// storage that has it, and the loop flag is taken from isMusic.
		/// </summary>
		public static void PlaySound(Sound sound, AudioSource soundSource, WxScene? scene = null, bool isMusic = false, float distance = 0f)
		{
			if (soundSource == null)
			{
				WxLogger.Warn($"Can not play sound {sound} audio source is null");
				return;
			}
			
			var audioClip = GetAudioClip(sound, scene);

			if (audioClip == null)
			{
				return;
			}

			var volume = GetVolume(isMusic);
			
			PlaySound(audioClip, soundSource, isMusic, volume, distance);
		}
		
		public static void PlaySound(AudioSource audioSource, AudioClip clip, bool isMusic = false, float distance = 0f)
		{
			if (audioSource == null)
			{
				WxLogger.Warn($"Can not play sound audio source is null");
				return;
			}
			
			if (clip == null)
			{
				return;
			}

			// Wraps the raw clip in a temporary storage entry at full default volume so that the
			// shared private PlaySound can play it.
			var audioClip = new SrorageAudio()
			{
				DefaultVolume = 1,
				Clip = clip,
				Sound = Sound.None
			};
			var volume = GetVolume(isMusic);
			
			PlaySound(audioClip, audioSource, isMusic, volume, distance);
		}

		public static void PlayOneRandomSound(AudioSource soundSource, WxScene? scene = null, bool isMusic = false, params Sound[] sounds)
		{
			var sound = GetRandomItem(sounds);
			PlaySound(sound, soundSource, scene, isMusic);
		}

		public static void PlayOneRandomSound(WxScene scene, bool isMusic = false, params Sound[] sounds)
		{
			var sound = GetRandomItem(sounds);
			PlaySound(scene, sound, isMusic);
		}

		public static bool IsPlaying(params Sound[] sounds)
		{
			var audioSources = GetAudioSources(sounds);

			// Looks through the effect and music sources of every manager for a playing source
			// whose clip belongs to any of the requested sounds.
			var isPlayed = SoundsManagerBehaviours.SelectMany(x => x.audioSourcesEffects.Concat(x.audioSourcesMusic)).Any(x => x.isPlaying && audioSources.Contains(x.clip));

			return isPlayed;
		}
		
		public static T GetRandomItem<T>(params T[] items)
		{
			// Random.Range with int bounds excludes the upper bound, so 4 items give an index from
			// 0 to 3. An empty array gives index 0, which is out of range.
			return items[Random.Range(0, items.Length)];
		}

		public static void TryPlayGeiger()
		{
			// Plays one of the four Geiger clips in the Hive scene only if none of them is playing
			// yet.
			if (!IsPlaying(Sound.GeigerClip1, Sound.GeigerClip2, Sound.GeigerClip3, Sound.GeigerClip4))
			{
				PlayOneRandomSound(
					WxScene.Hive, 
					sounds:new [] {Sound.GeigerClip1, Sound.GeigerClip2, Sound.GeigerClip3, Sound.GeigerClip4});
			}
		}

		private static AudioClip[] GetAudioSources(Sound[] sounds)
		{
			return SoundsManagerBehaviours
				.SelectMany(x => x.audioClips)
				.Where(x => sounds.Contains(x.Sound))
				.Select(x => x.Clip)
				.ToArray();
		}

		private static float GetVolume(bool isMusic)
		{
			// Volume is all or nothing: 1 when the matching setting is on, otherwise 0.
			var volume = isMusic
				? (PrefsStorage.Instance.SoundEnabled ? 1 : 0)
				: (PrefsStorage.Instance.EffectsEnabled ? 1 : 0);

			return volume;
		}
		
		private static SrorageAudio GetAudioClip(Sound sound, WxScene? scene = null)
		{
			SrorageAudio audioClip = null;
			
			// Without a scene, all storages are searched in registration order. With a scene, only
			// the first manager for that scene is searched, and a missing manager gives null.
			if (!scene.HasValue)
			{
				audioClip = SoundsManagerBehaviours.SelectMany(x=>x.audioClips).FirstOrDefault(x => x.Sound == sound);
			}
			else
			{
				var soundManager = SoundsManagerBehaviours.FirstOrDefault(x=>x.scene == scene.Value);

				if (soundManager != null)
				{
					audioClip = soundManager.audioClips.FirstOrDefault(x => x.Sound == sound);
				}
			}
			
			if (audioClip == null)
			{
				// Builds the list of registered scenes for the warning, for example "Hive, Root,
				// ".
				var names = new string(SoundsManagerBehaviours.SelectMany(x => $"{x.scene}, ").ToArray());
				WxLogger.Warn($"Do not found audio {sound}, scene '{scene}', storages:{{ {names} }}");
			}

			return audioClip;
		}
		
		private static AudioSource GetFreeSource(WxScene scene, bool isMusic, SrorageAudio srorageAudio)
		{
			AudioSource audioSource = null;

			var soundManager = SoundsManagerBehaviours.FirstOrDefault(x=>x.scene == scene);
			
			if (soundManager != null)
			{
				// No source is taken when the clip is not found, since the lookup returns null.
				if (srorageAudio != null)
				{
					audioSource = soundManager.GetFreeSource(isMusic, srorageAudio.Clip);
				}
			}
			else
			{
				WxLogger.Warn($"Do not found audio manager for Scene {scene}");
			}

			return audioSource;
		}
		
		private static void PlaySound(SrorageAudio storageAudio, AudioSource soundSource, bool loop, float volume, float distance)
		{
			if (storageAudio == null) return;
			if (soundSource == null) return;
			
			soundSource.clip = storageAudio.Clip;
			soundSource.loop = loop;
			// A distance of zero falls back to a max distance of 20.
			soundSource.maxDistance = RichNumber.IsZeroFloat(distance) ? 20 : distance;
			// Multiplies the clip's default volume by the setting volume and clamps the result to
			// 0..1. For example, 0.6 × 1 = 0.6 and 0.6 × 0 = 0.
			soundSource.volume = Mathf.Max(Mathf.Min(storageAudio.DefaultVolume * volume, 1), 0);
			
			// Zero volume means the setting is off, so the source is stopped instead of being
			// played silently.
			if (!RichNumber.IsZeroFloat(volume))
			{
				soundSource.Play();
			}
			else if(soundSource.isPlaying)
			{
				soundSource.Stop();
			}
		}
		
		private AudioSource GetFreeSource(bool isMusic, AudioClip audioClip)
        {
			// This only logs a warning. An existing source that fits can still be returned, but no
			// new source can be added.
			if (audioSourcesGameObject == null)
			{
				WxLogger.Warn($"SoundsManager audioSourcesGameObject is null '{scene}'");
			}
			
			var arr = isMusic ? audioSourcesMusic : audioSourcesEffects;
			
			// A music source is reused per clip, so a track keeps its own source. An effect source
			// is reused only when idle, so overlapping effects get separate sources.
			var source = isMusic 
				? arr.FirstOrDefault(x => x != null && x.clip == audioClip )
				: arr.FirstOrDefault(x => x != null && !x.isPlaying );
			
			if (source == null && audioSourcesGameObject != null)
			{
				// New sources are added to the shared GameObject and kept in the list, so the pool
				// only grows.
				source = audioSourcesGameObject.AddComponent<AudioSource>();
				arr.Add(source);
			}
			
			return source;
			
        }
	}
}
