/*
 * Plays one sound at a time on a single audio source by swapping its clip and restarting it. A
 * type past the end of the clip list fails with an out-of-range error.
 */
using System.Collections.Generic;
using Planes.Utilities;
using UnityEngine;

namespace Planes.Sound
{
    public enum SoundType
    {
        Crash
    }

    public class SoundController : PlanesSingleton<SoundController>
    {
        [SerializeField] private AudioSource audioSource;
        /// <summary>
        /// One clip a SoundType, in the enum's order.
        /// </summary>
        [SerializeField] private List<AudioClip> clips = new List<AudioClip>();

        public void PlaySound(SoundType type)
        {
            audioSource.clip = clips[(int)type];
            audioSource.Play();
        }
    }
}
