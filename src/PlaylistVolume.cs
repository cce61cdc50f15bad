/*
 * Sets the volumes of two MasterAudio playlist controllers, found by name in Awake, when this
 * component is enabled or disabled, depending on the chosen type. For example, an OnDisable
 * component with both volumes at 1 restores full music volume when its object is deactivated. The
 * change either fades over FadeTime seconds or applies at once.
 */
using DarkTonic.MasterAudio;
using System;
using UnityEngine;

public class PlaylistVolume : MonoBehaviour
{
    public const float FadeTime = 3.0F;

    public enum Type
    {
        OnEnable,
        OnDisable
    }

    [SerializeField]
    private Type _type;

    private PlaylistController _mainPlaylist;
    private PlaylistController _middlePlaylist;

    [SerializeField]
    private bool _fade = true;
    [Range(0F, 1F)]
    [SerializeField]
    private float _mainVolume = 1.0F;
    [Range(0F, 1F)]
    [SerializeField]
    private float _middleVolume = 1.0F;

    protected void Awake()
    {
        _mainPlaylist = PlaylistController.InstanceByName("MainPlaylistController", true);
        _middlePlaylist = PlaylistController.InstanceByName("MiddlePlaylistController", true);
    }

    protected void OnEnable()
    {
        if (_type == Type.OnEnable)
        {
            UpdateVolume();
        }
    }
    protected void OnDisable()
    {
        if (_type == Type.OnDisable)
        {
            UpdateVolume();
        }
    }

    private void UpdateVolume()
    {
        // If either playlist controller is not ready, the change is skipped entirely and is not
        // retried later.
        if (!_mainPlaylist.ControllerIsReady || !_middlePlaylist.ControllerIsReady)
            return;

        if (_fade)
        {
            // Both controllers fade over the same 3-second FadeTime, so the two volumes reach
            // their targets together.
            _mainPlaylist.FadeToVolume(_mainVolume, FadeTime, null);
            _middlePlaylist.FadeToVolume(_middleVolume, FadeTime, null);
        }
        else
        {
            _mainPlaylist.PlaylistVolume = _mainVolume;
            _middlePlaylist.PlaylistVolume = _middleVolume;
        }
    }
}
