// Stand-in for Unity's Android player class: com.unity3d.player.UnityPlayer (its current activity).
namespace com.unity3d.player
{
    public static class UnityPlayer
    {
        public static readonly object currentActivity = new object();
    }
}
