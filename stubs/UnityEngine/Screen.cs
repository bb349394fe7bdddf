// A stand-in for the Unity engine, written from the game's calls: not Unity's code.
// Screen: the size in pixels is a host setting (Host.ScreenWidth/ScreenHeight).
namespace UnityEngine
{
    public static class Screen
    {
        public static int width => Host.ScreenWidth;
        public static int height => Host.ScreenHeight;
    }
}
