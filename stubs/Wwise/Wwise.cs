// Stand-in for the Wwise sound engine's Unity integration: it keeps the current state of each
// state group and the events posted, for the host to print, and plays nothing. Like Wwise, which
// hashes names in lower case, it takes group names without regard to case.
using System;
using System.Collections.Generic;

namespace AK.Wwise
{
    public class Event
    {
        public string Name = "";

        public void Post(UnityEngine.GameObject gameObject) => AkSoundEngine.posted.Add(Name + "@" + gameObject.name);
    }
}

public static class AkSoundEngine
{
    public static readonly Dictionary<string, string> states = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
    public static readonly List<string> posted = new List<string>();

    public static void SetState(string stateGroup, string state) => states[stateGroup] = state;
}
