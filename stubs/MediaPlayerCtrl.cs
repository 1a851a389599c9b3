// Stand-in for the video player plug-in's MediaPlayerCtrl component: no video, Play marks it playing.
using UnityEngine;

public class MediaPlayerCtrl : MonoBehaviour
{
    public bool playing;
    public void Play() => playing = true;
}
