/*
 * Plays background music and sound effects through two AudioSource components on the same
 * GameObject. Clips are loaded from the Resources Audio folder on first use and cached by name.
 * The mute and volume properties pass straight through to the matching source, so music and
 * effects are controlled independently. OnInit must run before any property or play call, because
 * it assigns both sources and creates the cache.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Assets.Scripts.Audio
{
    public class AudioManager : MonoBehaviour, IManagerInit
    {
        /// <summary>
        /// 背景音乐音源
        /// </summary>
        private AudioSource musicSource;

        /// <summary>
        /// 音效音源
        /// </summary>
        private AudioSource soundSource;

        /// <summary>
        /// AudioClip的字典，以减少更多的Resources.Load
        /// </summary>
        Dictionary<string, AudioClip> clipDictionary;

        public bool IsMuteMusic
        {
            get
            {
                return musicSource.mute;
            }
            set
            {
                musicSource.mute = value;
            }
        }
        public bool IsMuteSound
        {
            get
            {
                return soundSource.mute;
            }
            set
            {
                soundSource.mute = value;
            }
        }
        public float MusicVolume
        {
            get
            {
                return musicSource.volume;
            }
            set
            {
                musicSource.volume = value;
            }
        }
        public float SoundVolume
        {
            get
            {
                return soundSource.volume;
            }
            set
            {
                soundSource.volume = value;
            }
        }
        public void OnInit()
        {
            // Depends on component order: the first AudioSource becomes music and the second
            // effects. Fewer than two sources throws IndexOutOfRangeException.
            AudioSource[] sources = GetComponents<AudioSource>();
            musicSource = sources[0];
            soundSource = sources[1];
            clipDictionary = new Dictionary<string, AudioClip>();
        }

        /// <summary>
        /// 播放音乐
        /// </summary>
        /// <param name="c"></param>
        public void PlayMusic(ClipName c)
        {
            // The enum value's name is both the cache key and the file name under Audio. For
            // example, a value named Bgm loads Audio/Bgm.
            if (clipDictionary.ContainsKey(c.ToString()))
            {
                musicSource.clip = clipDictionary[c.ToString()];
                // Assigning a clip replaces the current track, so only one piece of music plays at
                // a time.
                musicSource.Play();
            }
            else
            {
                var ac = Resources.Load<AudioClip>("Audio/" + c);
                clipDictionary.Add(c.ToString(), ac);
                musicSource.clip = ac;
                musicSource.Play();
            }
        }

        /// <summary>
        /// 播放音效
        /// </summary>
        /// <param name="c"></param>
        public void PlaySound(ClipName c)
        {
            if (clipDictionary.ContainsKey(c.ToString()))
            {
                AudioClip clip = clipDictionary[c.ToString()];
                // PlayOneShot lets several effects overlap on the single source without cutting
                // each other off.
                soundSource.PlayOneShot(clip);
            }
            else
            {
                AudioClip clip = Resources.Load<AudioClip>("Audio/" + c);
                clipDictionary.Add(c.ToString(), clip);
                soundSource.PlayOneShot(clip);
            }
        }

        /// <summary>
        /// 播放音效,参数path的参考路径为"Audio/"
        /// </summary>
        /// <param name="path"></param>
        public void PlaySound(string path)
        {
            // String paths share the cache with enum names, so a path equal to an enum value's
            // name reuses that entry.
            if (clipDictionary.ContainsKey(path))
            {
                AudioClip clip = clipDictionary[path];
                soundSource.PlayOneShot(clip);
            }
            else
            {
                AudioClip clip = Resources.Load<AudioClip>("Audio/" + path);
                clipDictionary.Add(path, clip);
                soundSource.PlayOneShot(clip);
            }
        }

        /// <summary>
        /// 播放传入的Clip音效
        /// </summary>
        /// <param name="clip"></param>
        public void PlaySound(AudioClip clip)
        {
            // Skips the cache and Resources entirely.
            soundSource.PlayOneShot(clip);
        }

        public void PlayRandomDogSound()
        {
            // Integer Range excludes its upper bound, so 1 to 8 + 1 yields 1 through 8, playing
            // Audio/DogSound/1 to Audio/DogSound/8.
            int index = UnityEngine.Random.Range(1, 8 + 1);
            PlaySound("DogSound/" + index);
        }
    }
}
