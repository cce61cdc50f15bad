// Stand-ins for the LeanTween, MasterAudio and Google Analytics plug-ins: only the members the scripts call.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public static class LeanTween
{
    class Call
    {
        public float Delay;
        public Action Action;
    }

    static readonly List<Call> Calls = new();

    /// <summary>
    /// Returns nothing, unlike LeanTween, whose delayedCall returns the tween descriptor.
    /// </summary>
    public static void delayedCall(float delayTime, Action callback) => Calls.Add(new Call { Delay = delayTime, Action = callback });

    public static void cancelAll() => Calls.Clear();

    /// <summary>Run by the frame step.</summary>
    internal static void Update(float deltaTime)
    {
        foreach (var call in Calls.ToArray())
        {
            if (!Calls.Contains(call)) continue;
            call.Delay -= deltaTime;
            if (call.Delay > 0f) continue;
            Calls.Remove(call);
            call.Action();
        }
    }
}

public class GoogleAnalyticsV4
{
    public static readonly GoogleAnalyticsV4 instance = new();

    public void LogEvent(string eventCategory, string eventAction, string eventLabel, long value)
    {
        // Nothing is sent; the event is only printed, unlike the plug-in, which reports it to
        // Google Analytics.
        Debug.Log("Analytics: " + eventCategory + " " + eventAction + " " + eventLabel);
    }
}

namespace DarkTonic.MasterAudio
{
    public class MasterAudio
    {
        public static void PlaySoundAndForget(string sType, float volumePercentage = 1f, float? pitch = null, float delaySoundTime = 0f)
        {
            // No sound plays; the name is only printed, unlike MasterAudio, which plays it.
            Debug.Log("Sound: " + sType);
        }
    }

    public class PlaylistController : MonoBehaviour
    {
        IEnumerator _fade;

        public float PlaylistVolume { get; set; } = 1f;
        public bool ControllerIsReady { get; private set; }

        void Awake()
        {
            ControllerIsReady = true;
        }

        /// <summary>The live controller on the object of that name.</summary>
        public static PlaylistController InstanceByName(string playlistControllerName, bool errorIfNotFound)
        {
            var controller = Engine.Behaviours.OfType<PlaylistController>()
                .FirstOrDefault(c => c.gameObject.name == playlistControllerName && c.gameObject.activeInHierarchy);
            if (controller == null && errorIfNotFound) Debug.LogError("No PlaylistController named " + playlistControllerName);
            return controller;
        }

        /// <summary>Moves PlaylistVolume to targetVolume over fadeTime seconds, then calls back.</summary>
        public void FadeToVolume(float targetVolume, float fadeTime, Action callback)
        {
            if (_fade != null) StopCoroutine(_fade);
            _fade = Fade(targetVolume, fadeTime, callback);
            StartCoroutine(_fade);
        }

        IEnumerator Fade(float targetVolume, float fadeTime, Action callback)
        {
            var start = PlaylistVolume;
            for (var t = 0f; t < fadeTime; t += Time.deltaTime)
            {
                PlaylistVolume = Mathf.LerpUnclamped(start, targetVolume, t / fadeTime);
                yield return null;
            }
            PlaylistVolume = targetVolume;
            _fade = null;
            callback?.Invoke();
        }
    }
}
