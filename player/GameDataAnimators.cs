// The start: animator controllers of the game's data (art the project does not hold, as the engine
// loads them): an entry {"asset", "type": "UnityEngine.RuntimeAnimatorController", "fields":
// {"defaultState"}, "transitions": [{"from", "to", "exitTime", "parameter", "value"}]} is a
// controller whose base layer takes those transitions (exitTime normalized, below 0 at any time; a
// bool or trigger parameter with the value it needs), and "states": [{"name", "length", "loop", "events"}]
// the clips its states play (length in seconds, 1 where a state has none). An Animator's m_Controller names it.
// An entry {"asset", "type": "UnityEngine.AnimationClip", "length", "loop", "events"} is a clip a legacy
// Animation's m_Clip names. Each event: {"function", "time" (seconds in the clip), "string", "float", "int"}.
using System.Collections.Generic;
using Newtonsoft.Json.Linq;
using UnityEngine;

public static partial class GameData
{
    private static readonly Dictionary<string, UnityEngine.Object> controllers = new Dictionary<string, UnityEngine.Object>();

    private static RuntimeAnimatorController Controller(JObject entry)
    {
        RuntimeAnimatorController controller = new RuntimeAnimatorController();
        controller.name = (string)entry["asset"];
        foreach (JObject transition in entry["transitions"] as JArray ?? new JArray())
        {
            controller.AddTransition((string)transition["from"], (string)transition["to"], (float?)transition["exitTime"] ?? -1f,
                (string)transition["parameter"], (bool?)transition["value"] ?? false);
        }
        foreach (JObject state in entry["states"] as JArray ?? new JArray())
        {
            controller.AddState((string)state["name"], Clip(state));
        }
        controllers[controller.name] = controller;
        return controller;
    }

    private static AnimationClip Clip(JObject entry)
    {
        AnimationClip clip = new AnimationClip();
        clip.name = (string)entry["asset"] ?? (string)entry["name"];
        clip.length = (float?)entry["length"] ?? 1f;
        clip.wrapMode = (bool?)entry["loop"] ?? false ? WrapMode.Loop : WrapMode.Default;
        foreach (JObject e in entry["events"] as JArray ?? new JArray())
        {
            clip.AddEvent(new AnimationEvent
            {
                functionName = (string)e["function"], time = (float?)e["time"] ?? 0f, stringParameter = (string)e["string"],
                floatParameter = (float?)e["float"] ?? 0f, intParameter = (int?)e["int"] ?? 0
            });
        }
        if (entry["asset"] != null)
        {
            controllers[clip.name] = clip;
        }
        return clip;
    }
}
