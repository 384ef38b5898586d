// Stand-in for UnityEngine.Audio.AudioMixerGroup (Unity engine): a named output that sources are routed to.
namespace UnityEngine.Audio
{
    public class AudioMixerGroup : Object { }
}
