// A stand-in for the Unity engine, written from the game's calls: not Unity's code.
// Debug.Log prints the message on a line of its own to the log output (Host.LogOutput,
// standard output by default).
namespace UnityEngine
{
    public static class Debug
    {
        public static void Log(object message)
        {
            Host.LogWriter.WriteLine(message == null ? "Null" : message.ToString());
        }
    }
}
