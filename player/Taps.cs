// The start: stands in for the device's touch screen and the engine's input module. Standard input
// is the screen: one tap a line, naming the tapped object by its path in the running scenes (as
// Transform.Find takes it from a root, the root's name first). The player sends the object the
// pointer events the engine's input module sends on a touch (enter, down, up, click, exit), and
// prints the dialogs that open and close with the paths of the objects in them that take taps.
// An object in the world that takes no pointer events (a grid cell's card) is touched on the screen
// where it shows: the finger goes down there; a line of several paths joined by " > " is one touch
// that swipes over each in turn (a frame each) and lifts on the last. In a match, the player prints
// the user's grid (each cell's card and its path) once it has settled after a change.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using Assets._SuperSpellSaga.Scripts.Features.Common.api;
using Assets._SuperSpellSaga.Scripts.Features.GridSystem.Models;
using Assets._SuperSpellSaga.Scripts.Features.GridSystem.Models.api;
using Assets._SuperSpellSaga.Scripts.Features.GridSystem.Scrolls;
using Assets._SuperSpellSaga.Scripts.Features.GridSystem.Signals;
using Assets._SuperSpellSaga.Scripts.Features.GridSystem.UI.Views.ScrollVisualizers;
using Assets._SuperSpellSaga.Scripts.Features.PlayerSystem.Entities;
using Assets._SuperSpellSaga.Scripts.UISystem.Signals;
using Assets._SuperSpellSaga.Scripts.UISystem.View.impl;
using GameUtilities.Communication.Registries.impl;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;

public sealed class Taps
{
    // A tap waits for its object to be there and take taps (a dialog opening, a scene loading) for
    // this many frames (ten seconds at the device's pace), then it is dropped.
    private const int WaitFrames = 600;
    // A finger taps what has been on screen for a moment (half a second), not what is just
    // appearing: the screen has settled by then (a dialog's controllers have started).
    private const int ShownFrames = 30;

    // Frames since the user's grid last changed (-1: printed since).
    private int gridChanged = -1;
    private readonly ConcurrentQueue<string> lines = new ConcurrentQueue<string>();
    private string pending;
    private int waited;
    private int shown;
    private Vector3 lastPlace;
    private readonly DeviceLines device = new DeviceLines();

    /// <summary>Reads the taps on a thread of its own, so frames never wait for input.</summary>
    public Taps(TextReader input)
    {
        Thread reader = new Thread(() =>
        {
            string line;
            while ((line = input.ReadLine()) != null)
            {
                lines.Enqueue(line.Trim());
            }
        });
        reader.IsBackground = true;
        reader.Start();
        GlobalContext.GetSignal<GridEntrySpawnedSignal>().AddListener((player, entry) => gridChanged = 0);
        GlobalContext.GetSignal<GridEntryDestroyedSignal>().AddListener(entry => gridChanged = 0);
        GlobalContext.GetSignal<DialogOpenedSignal>().AddListener(OnDialogOpened);
        GlobalContext.GetSignal<DialogClosedSignal>().AddListener(OnDialogClosed);
    }

    // The finger on the screen during a touch: its place for each coming frame, and whether it is down.
    private static readonly Queue<KeyValuePair<Vector3, bool>> finger = new Queue<KeyValuePair<Vector3, bool>>();

    /// <summary>Hands on the next tap once its object takes taps; called after each frame.</summary>
    public void Deliver()
    {
        if (gridChanged >= 0 && ++gridChanged >= ShownFrames)
        {
            gridChanged = -1;
            PrintGrid();
        }
        if (MoveFinger())
        {
            return;
        }
        while (pending == null && lines.TryDequeue(out pending))
        {
            if (pending.Length == 0 || pending.StartsWith("#"))
            {
                pending = null;
            }
        }
        if (pending == null)
        {
            return;
        }
        // The device's other lines (typing, the back key, pause, links, the network): DeviceLines.cs.
        if (device.Owns(pending))
        {
            pending = device.Run(pending) ? null : pending;
            return;
        }

        List<GameObject> targets = new List<GameObject>();
        foreach (string path in pending.Split(new[] { " > " }, StringSplitOptions.None))
        {
            targets.Add(Find(path.Trim()));
        }
        GameObject target = targets[0];
        bool ready = targets.TrueForAll(t => t != null && TakesTaps(t));
        // What still moves (a card falling into its cell) has not settled on screen yet.
        Vector3 place = Vector3.zero;
        targets.ForEach(t => place += ready ? t.transform.position : Vector3.zero);
        shown = ready && place == lastPlace ? shown + 1 : 0;
        lastPlace = place;
        if (shown >= ShownFrames)
        {
            Console.WriteLine("Tap: " + pending);
            if (targets.Count == 1 && (Handler<IPointerClickHandler>(target) != null || Handler<IPointerDownHandler>(target) != null))
            {
                Tap(target);
            }
            else
            {
                Touch(targets);
            }
        }
        else if (++waited < WaitFrames)
        {
            return;
        }
        else
        {
            Console.WriteLine("Tap dropped: " + pending + (target == null ? " (no such object)" : " (it takes no taps)"));
        }
        pending = null;
        waited = 0;
        shown = 0;
    }

    /// <summary>
    /// The object at the path: a root of a loaded scene, then a child by name at each step, as
    /// Transform.Find takes it; "name[n]" is the n-th of siblings that share the name (from 0).
    /// </summary>
    public static GameObject Find(string path)
    {
        string[] steps = path.Split('/');
        Transform found = Pick(Roots(), steps[0]);
        for (int i = 1; i < steps.Length && found != null; i++)
        {
            found = Pick(Children(found), steps[i]);
        }
        return found == null ? null : found.gameObject;
    }

    private static List<Transform> Roots()
    {
        List<Transform> roots = new List<Transform>();
        for (int i = 0; i < SceneManager.sceneCount; i++)
        {
            foreach (GameObject root in SceneManager.GetSceneAt(i).GetRootGameObjects())
            {
                roots.Add(root.transform);
            }
        }
        return roots;
    }

    private static List<Transform> Children(Transform parent)
    {
        List<Transform> children = new List<Transform>();
        foreach (Transform child in parent)
        {
            children.Add(child);
        }
        return children;
    }

    private static Transform Pick(List<Transform> siblings, string step)
    {
        string name = step;
        int index = 0;
        int open = step.LastIndexOf('[');
        if (step.EndsWith("]") && open > 0 && int.TryParse(step.Substring(open + 1, step.Length - open - 2), out index))
        {
            name = step.Substring(0, open);
        }
        foreach (Transform sibling in siblings)
        {
            if (sibling.name == name && index-- == 0)
            {
                return sibling;
            }
        }
        return null;
    }

    /// <summary>
    /// What the UI raycast hits: an active object whose canvas is shown and whose canvas groups
    /// let raycasts and interaction through.
    /// </summary>
    public static bool TakesTaps(GameObject target)
    {
        if (!target.activeInHierarchy)
        {
            return false;
        }
        Canvas canvas = target.GetComponentInParent<Canvas>();
        if (canvas != null && !canvas.enabled)
        {
            return false;
        }
        for (Transform t = target.transform; t != null; t = t.parent)
        {
            CanvasGroup group = t.GetComponent<CanvasGroup>();
            if (group != null && group.enabled)
            {
                if (!group.blocksRaycasts || !group.interactable)
                {
                    return false;
                }
                if (group.ignoreParentGroups)
                {
                    break;
                }
            }
        }
        return true;
    }

    /// <summary>The events of one touch, to the handlers the engine's event system picks.</summary>
    public static void Tap(GameObject target)
    {
        PointerEventData data = new PointerEventData(EventSystem.current);
        data.button = PointerEventData.InputButton.Left;
        data.eligibleForClick = true;
        data.rawPointerPress = target;
        data.pointerEnter = target;

        Execute<IPointerEnterHandler>(target, true, h => h.OnPointerEnter(data));
        GameObject press = Execute<IPointerDownHandler>(target, false, h => h.OnPointerDown(data));
        if (press == null)
        {
            press = Handler<IPointerClickHandler>(target);
        }
        data.pointerPress = press;

        Execute<IPointerUpHandler>(press, false, h => h.OnPointerUp(data));
        if (press != null && press == Handler<IPointerClickHandler>(target) && data.eligibleForClick)
        {
            Execute<IPointerClickHandler>(press, false, h => h.OnPointerClick(data));
        }
        data.pointerPress = null;
        data.rawPointerPress = null;
        Execute<IPointerExitHandler>(target, true, h => h.OnPointerExit(data));
        data.pointerEnter = null;
    }

    /// <summary>
    /// A touch on the screen where the objects show (through the main camera, if any): down on the
    /// first, over each next one a frame each, lifted on the last; the finger moves as frames run.
    /// </summary>
    public static void Touch(IList<GameObject> targets)
    {
        Camera camera = Camera.main;
        foreach (GameObject target in targets)
        {
            Vector3 position = target.transform.position;
            finger.Enqueue(new KeyValuePair<Vector3, bool>(camera == null ? position : camera.WorldToScreenPoint(position), true));
        }
        finger.Enqueue(new KeyValuePair<Vector3, bool>(finger.ToArray()[finger.Count - 1].Key, false));
    }

    /// <summary>Lays the finger down for the coming frame; false once no touch goes on.</summary>
    public static bool MoveFinger()
    {
        if (finger.Count == 0)
        {
            return false;
        }
        KeyValuePair<Vector3, bool> step = finger.Dequeue();
        Input.SetPointer(step.Key, step.Value);
        return true;
    }

    /// <summary>
    /// The first object from the target up that has an active handler of that kind; each of its
    /// handlers gets the event (every object up the chain, for enter and exit).
    /// </summary>
    private static GameObject Execute<T>(GameObject target, bool everyParent, Action<T> send) where T : class, IEventSystemHandler
    {
        GameObject handled = null;
        for (Transform t = target == null ? null : target.transform; t != null; t = t.parent)
        {
            List<T> handlers = Handlers<T>(t.gameObject);
            foreach (T handler in handlers)
            {
                send(handler);
            }
            if (handlers.Count > 0)
            {
                handled = handled ?? t.gameObject;
                if (!everyParent)
                {
                    break;
                }
            }
        }
        return handled;
    }

    private static GameObject Handler<T>(GameObject target) where T : class, IEventSystemHandler
    {
        for (Transform t = target.transform; t != null; t = t.parent)
        {
            if (Handlers<T>(t.gameObject).Count > 0)
            {
                return t.gameObject;
            }
        }
        return null;
    }

    private static List<T> Handlers<T>(GameObject go) where T : class, IEventSystemHandler
    {
        List<T> handlers = new List<T>();
        foreach (Component component in go.GetComponents<Component>())
        {
            Behaviour behaviour = component as Behaviour;
            if (component is T && (behaviour == null || behaviour.isActiveAndEnabled))
            {
                handlers.Add((T)(object)component);
            }
        }
        return handlers;
    }

    /// <summary>The user's grid, top row first: each cell's card and the path that taps it.</summary>
    private static void PrintGrid()
    {
        if (!GlobalContext.IsContextInstalled("MatchContext"))
        {
            return;
        }
        IGridModel model = GlobalContext.GetModel<IGridModel>();
        SuperSpellPlayer user = GlobalContext.GetModel<IPlayerModel>().GetLocalPlayer();
        IGameGrid grid = user == null || model.GridProjector == null ? null : model.GetGrid(user);
        if (grid == null)
        {
            return;
        }
        Console.WriteLine("Grid:");
        for (int y = grid.Height - 1; y >= 0; y--)
        {
            for (int x = 0; x < grid.Width; x++)
            {
                IGridEntry entry = grid.GetEntry(x, y);
                AGridEntryVisualizer visual = entry == null ? null : model.GridProjector.GetGrid(user).GetEntryVisualizer(entry);
                if (visual != null)
                {
                    SpellEntryAttachment spell = entry.Attachment as SpellEntryAttachment;
                    Console.WriteLine("  " + x + "," + y + " " + entry.Attachment.Type + (spell != null ? " " + spell.Spell.SpellDefinition.name : "")
                        + " (" + (entry.Attachment.ManaType == null ? "-" : entry.Attachment.ManaType.name) + "): " + PathOf(visual.transform));
                }
            }
        }
    }

    private static void OnDialogOpened(Type dialogType)
    {
        Console.WriteLine("Dialog opened: " + dialogType.Name);
        foreach (ADialog dialog in OpenDialogs(dialogType))
        {
            foreach (string path in TapPaths(dialog.gameObject))
            {
                Console.WriteLine("  tap: " + path);
            }
        }
    }

    private static void OnDialogClosed(Type dialogType)
    {
        Console.WriteLine("Dialog closed: " + dialogType.Name);
    }

    private static IEnumerable<ADialog> OpenDialogs(Type dialogType)
    {
        for (int i = 0; i < SceneManager.sceneCount; i++)
        {
            foreach (GameObject root in SceneManager.GetSceneAt(i).GetRootGameObjects())
            {
                foreach (ADialog dialog in root.GetComponentsInChildren<ADialog>(true))
                {
                    if (dialog.GetType() == dialogType && dialog.IsOpen)
                    {
                        yield return dialog;
                    }
                }
            }
        }
    }

    /// <summary>The paths of the objects in the dialog that take a click or a press.</summary>
    private static IEnumerable<string> TapPaths(GameObject dialog)
    {
        foreach (Transform t in dialog.GetComponentsInChildren<Transform>(true))
        {
            foreach (Component component in t.GetComponents<Component>())
            {
                if (component is IPointerClickHandler || component is IPointerDownHandler)
                {
                    yield return PathOf(t);
                    break;
                }
            }
        }
    }

    /// <summary>The path Find takes back to the object.</summary>
    public static string PathOf(Transform t)
    {
        string path = null;
        for (; t != null; t = t.parent)
        {
            string step = t.name;
            int same = 0;
            IEnumerable<Transform> siblings = t.parent != null ? (IEnumerable<Transform>)Children(t.parent) : Roots();
            foreach (Transform sibling in siblings)
            {
                if (sibling == t)
                {
                    break;
                }
                same += sibling.name == t.name ? 1 : 0;
            }
            step += same > 0 ? "[" + same + "]" : "";
            path = path == null ? step : step + "/" + path;
        }
        return path;
    }
}
