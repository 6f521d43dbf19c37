// The start: animator controllers of the game's data (art the project does not hold, as the engine
// loads them): an entry {"asset", "type": "UnityEngine.RuntimeAnimatorController", "fields":
// {"defaultState"}, "transitions": [{"from", "to", "exitTime", "parameter", "value"}]} is a
// controller whose base layer takes those transitions (exitTime normalized, below 0 at any time; a
// bool or trigger parameter with the value it needs). An Animator's m_Controller names it.
using System.Collections.Generic;
using Newtonsoft.Json.Linq;
using UnityEngine;

public static partial class GameData
{
    private static readonly Dictionary<string, RuntimeAnimatorController> controllers = new Dictionary<string, RuntimeAnimatorController>();

    private static RuntimeAnimatorController Controller(JObject entry)
    {
        RuntimeAnimatorController controller = new RuntimeAnimatorController();
        controller.name = (string)entry["asset"];
        foreach (JObject transition in entry["transitions"] as JArray ?? new JArray())
        {
            controller.AddTransition((string)transition["from"], (string)transition["to"], (float?)transition["exitTime"] ?? -1f,
                (string)transition["parameter"], (bool?)transition["value"] ?? false);
        }
        controllers[controller.name] = controller;
        return controller;
    }
}
