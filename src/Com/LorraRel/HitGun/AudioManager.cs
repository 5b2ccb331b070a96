/*
 * Plays music from the AudioSource on its own object and one-shot sound effects at the main
 * camera's position. Both are gated by music and effect switches saved in PlayerPrefs, which count
 * as on until they are first saved.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Com.LorraRel.HitGun
{
    public class AudioManager : MonoBehaviour
    {
        public StringClipDictionary sfxSounds;

        private static AudioManager _instance;

        private AudioSource musicSoursce;

        [Range(0.1f, 1f)]
        public float sfxVolume = 1;

        #region Properties
        public static AudioManager instance
        {
            get
            {
                if (_instance == null)
                {
                    // The scene is searched only on first access, when no instance is cached yet.
                    _instance = FindObjectOfType(typeof(AudioManager)) as AudioManager;
                }
                return _instance;
            }
        }

        private bool musicOn
        {
            get
            {
                // The default of 1 means music is on until the player turns it off.
                return PlayerPrefs.GetInt("MusicOn", 1) == 1;
            }

        }

        private bool sfxOn
        {
            get
            {
                return PlayerPrefs.GetInt("sfxOn", 1) == 1;
            }
        }
        #endregion

        private void Awake()
        {
            musicSoursce = GetComponent<AudioSource>();
            // Needs an AudioSource on the same object; the source is enabled only while music is
            // on.
            musicSoursce.enabled = musicOn;
        }

        #region Functions
        public void OnOffMusic()
        {
            // Flips the saved switch, then applies the new value to the music source.
            PlayerPrefs.SetInt("MusicOn", musicOn ? 0 : 1);
            musicSoursce.enabled = musicOn;
        }

        public void OnOffSfx()
        {
            // Only saved here; each effect call reads the switch at the moment it plays.
            PlayerPrefs.SetInt("sfxOn", sfxOn ? 0 : 1);
        }

        /// <summary>
        /// Plays the first clip listed under the name, at the camera position, when sound effects are on.
        /// </summary>
        public void PlaySfxSound(string name)
        {
            if (sfxOn)
                AudioSource.PlayClipAtPoint(sfxSounds[name][0], Camera.main.transform.position, sfxVolume);
        }

        public void PlayGunSound(AudioClip sound)
        {
            if (sfxOn == true)
            {
                AudioSource.PlayClipAtPoint(sound, Camera.main.transform.position, sfxVolume);
            }
        }
        #endregion
    }
}
