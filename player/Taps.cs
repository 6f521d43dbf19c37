// The start: stands in for the device's touch screen and the engine's input module. Standard input
// is the screen: one tap a line, naming the tapped object by its path in the running scenes (as
// Transform.Find takes it from a root, the root's name first). The player sends the object the
// pointer events the engine's input module sends on a touch (enter, down, up, click, exit), with the
// touch's place on the screen (where the object shows through its canvas's camera) and the raycast
// that found it, and prints the dialogs that open and close; once a dialog has shown for a moment,
// the paths of the objects in it that take taps and its texts (the localization key and its
// arguments, as no text tables ship), each toast that shows, and the top bar's currency amounts
// when they change. What a device does not show (a pooled list cell with no data) is not offered,
// and what does not take taps yet (a click area during its animation) is waited for.
// An object in the world that takes no pointer events (a grid cell's card, a map slot) is touched on
// the screen where it shows: what the event system's raycast finds there takes the tap (the map's
// input area), else the finger goes down there (EasyTouch reads it); a line of several paths joined
// by " > " is one touch that swipes over each in turn (a frame each) and lifts on the last. A line
// "double <path>" touches the object twice in quick succession (a double tap: the second touch goes
// down two frames after the first, within the game's double-tap time). In a match, the player prints
// the user's grid (each cell's card and its path) once it has settled after a change. Every touch
// reaches the engine's Input as a touch screen reports it (down where the object shows, up a frame
// later); a UI object gets its pointer events once the frame has read the lift.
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
using Assets._SuperSpellSaga.Scripts.Features.Localization.Components;
using Assets._SuperSpellSaga.Scripts.Features.Localization.Entities;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.IngameNotifications;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Main.Tabs;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Common.Widgets;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Main.Tabs.World;
using Assets._SuperSpellSaga.Scripts.Features.PlayerSystem.Entities;
using Assets._SuperSpellSaga.Scripts.UISystem.Signals;
using Assets._SuperSpellSaga.Scripts.UISystem.Toasts.Widgets;
using Assets._SuperSpellSaga.Scripts.UISystem.View.impl;
using Assets.GameToolBox.UnityUtilities.UI.Layout.Renderers;
using GameUtilities.Communication.Registries.impl;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using TopBar = Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Main.TopHud.Widgets.CurrencyBarWidget;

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
    // Dialogs opened, with the frames they have shown, until their taps and texts are printed.
    private readonly List<KeyValuePair<Type, int>> opened = new List<KeyValuePair<Type, int>>();
    // The texts printed of each dialog still open, and the frames since they were last looked at.
    private readonly Dictionary<ADialog, List<string>> texts = new Dictionary<ADialog, List<string>>();
    private int textsAge;
    // Whether a toast was sent since the last frame, and what each toast widget last showed.
    private bool toastSent;
    private readonly Dictionary<ToastWidget, object> toastsShown = new Dictionary<ToastWidget, object>();
    // The top bar's amounts as last printed.
    private string topBarShown;
    // The in-game notifications showing (out of their hidden state), with the frames they have shown
    // (-1: printed).
    private readonly Dictionary<IngameNotification, int> notifications = new Dictionary<IngameNotification, int>();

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
        GlobalContext.GetSignal<DialogOpenedSignal>().AddListener(type => { OnDialogOpened(type); opened.Add(new KeyValuePair<Type, int>(type, 0)); });
        GlobalContext.GetSignal<DialogClosedSignal>().AddListener(OnDialogClosed);
        GlobalContext.GetSignal<ShowToastSignal>().AddListener(toast => toastSent = true);
    }

    // The finger on the screen during a touch: its place for each coming frame, whether it is down,
    // whether it goes down at once (the second touch of a double tap), and the UI object it lies on
    // with the raycast that found it (none for a touch the UI does not take).
    private static readonly Queue<(Vector3 place, bool down, bool soon, RaycastResult hit)> finger = new Queue<(Vector3 place, bool down, bool soon, RaycastResult hit)>();
    // The tap line's form for a double tap.
    private const string DoubleTap = "double ";
    // A hand's pace: frames from one touch going down to the next (half a second), and the frames
    // since the finger last went down; whether it is down now.
    private const int TouchFrames = 30;
    private static int framesSinceDown = TouchFrames;
    private static bool fingerDown;
    // The UI object the finger lifted from: it gets the tap's events once the frame has read the lift.
    private static RaycastResult lifted;

    /// <summary>Hands on the next tap once its object takes taps; called after each frame.</summary>
    public void Deliver()
    {
        if (gridChanged >= 0 && ++gridChanged >= ShownFrames)
        {
            gridChanged = -1;
            PrintGrid();
        }
        PrintShown();
        MatchScreen.Print();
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

        // A double tap: the same touch twice in quick succession.
        bool twice = pending.StartsWith(DoubleTap);
        List<GameObject> targets = new List<GameObject>();
        foreach (string path in pending.Substring(twice ? DoubleTap.Length : 0).Split(new[] { " > " }, StringSplitOptions.None))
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
            for (int touch = twice ? 2 : 1; touch > 0; touch--)
            {
                if (targets.Count == 1 && (Handler<IPointerClickHandler>(target) != null || Handler<IPointerDownHandler>(target) != null))
                {
                    Press(Hit(target), twice && touch == 1);
                }
                else if (targets.Count > 1 || !TapWhereShown(target, twice && touch == 1))
                {
                    Touch(targets, twice && touch == 1);
                }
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
    /// let raycasts and interaction through, not in a list cell that holds no data (a pooled cell
    /// the list does not show), and whose handler of the touch (the first object up that has one)
    /// is enabled.
    /// </summary>
    public static bool TakesTaps(GameObject target)
    {
        if (!target.activeInHierarchy || !Shows(target))
        {
            return false;
        }
        for (Transform t = target.transform; t != null; t = t.parent)
        {
            List<Component> handlers = Handlers<IEventSystemHandler>(t.gameObject, true).FindAll(h => h is IPointerClickHandler || h is IPointerDownHandler);
            if (handlers.Count > 0)
            {
                if (!handlers.Exists(h => !(h is Behaviour) || ((Behaviour)h).isActiveAndEnabled))
                {
                    return false;
                }
                break;
            }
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

    /// <summary>
    /// The events of one touch, to the handlers the engine's event system picks: on the screen
    /// where the object shows, through the raycaster of its canvas (or at the given hit).
    /// </summary>
    public static void Tap(GameObject target)
    {
        Tap(target, Hit(target));
    }

    /// <summary>The raycast that finds the object on the screen where it shows, through its canvas's camera.</summary>
    private static RaycastResult Hit(GameObject target)
    {
        BaseRaycaster raycaster = target.GetComponentInParent<BaseRaycaster>();
        Camera camera = raycaster == null ? null : raycaster.eventCamera;
        Vector3 place = target.transform.position;
        Vector2 position = camera == null ? (Vector2)place : (Vector2)camera.WorldToScreenPoint(place);
        return new RaycastResult { gameObject = target, module = raycaster, screenPosition = position };
    }

    /// <summary>
    /// A touch of a UI object: the finger down where the raycast found it, lifted a frame later;
    /// the object gets the tap's events once the frame has read the lift (soon: a double tap's
    /// second touch).
    /// </summary>
    private static void Press(RaycastResult hit, bool soon)
    {
        finger.Enqueue((hit.screenPosition, true, soon, hit));
        finger.Enqueue((hit.screenPosition, false, false, hit));
    }

    private static void Tap(GameObject target, RaycastResult hit)
    {
        PointerEventData data = new PointerEventData(EventSystem.current);
        data.position = hit.screenPosition;
        data.pressPosition = hit.screenPosition;
        data.pointerCurrentRaycast = hit;
        data.pointerPressRaycast = hit;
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
    /// A tap on the screen where a world object shows, through each camera that draws a canvas:
    /// the event system's raycast there, and the first object hit that handles the touch takes it
    /// (the map's input area for a map slot). False where nothing there takes it.
    /// </summary>
    private static bool TapWhereShown(GameObject target, bool soon)
    {
        if (EventSystem.current == null)
        {
            return false;
        }
        List<Camera> cameras = new List<Camera>();
        foreach (GraphicRaycaster raycaster in UnityEngine.Object.FindObjectsOfType<GraphicRaycaster>())
        {
            Camera camera = raycaster.eventCamera;
            if (camera != null && !cameras.Contains(camera))
            {
                cameras.Add(camera);
                PointerEventData data = new PointerEventData(EventSystem.current);
                data.position = camera.WorldToScreenPoint(target.transform.position);
                List<RaycastResult> hits = new List<RaycastResult>();
                EventSystem.current.RaycastAll(data, hits);
                foreach (RaycastResult hit in hits)
                {
                    if (Handler<IPointerClickHandler>(hit.gameObject) != null || Handler<IPointerDownHandler>(hit.gameObject) != null)
                    {
                        Press(hit, soon);
                        return true;
                    }
                }
            }
        }
        return false;
    }

    /// <summary>False inside a list cell that holds no data: the list shows only the cells it fills.</summary>
    private static bool Shows(GameObject target)
    {
        foreach (DynamicCellRenderer cell in target.GetComponentsInParent<DynamicCellRenderer>(true))
        {
            if (CellData.GetValue(cell) == null)
            {
                return false;
            }
        }
        return true;
    }

    private static readonly System.Reflection.FieldInfo CellData = typeof(DynamicCellRenderer).GetField("data", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic);

    /// <summary>
    /// A touch on the screen where the objects show (through the main camera, if any): down on the
    /// first, over each next one a frame each, lifted on the last; the finger moves as frames run.
    /// Soon: it goes down right after the touch before (a double tap's second touch).
    /// </summary>
    public static void Touch(IList<GameObject> targets, bool soon = false)
    {
        Camera camera = Camera.main;
        foreach (GameObject target in targets)
        {
            Vector3 position = target.transform.position;
            finger.Enqueue((camera == null ? position : camera.WorldToScreenPoint(position), true, soon, default(RaycastResult)));
        }
        finger.Enqueue((finger.ToArray()[finger.Count - 1].place, false, false, default(RaycastResult)));
    }

    /// <summary>
    /// Lays the finger down for the coming frame; false once no touch goes on. A new touch goes
    /// down at a hand's pace, no sooner than TouchFrames after the last went down (sooner, the game
    /// takes it for a second tap of the last: a double tap, not a touch of its own), unless it is a
    /// double tap's second touch.
    /// </summary>
    public static bool MoveFinger()
    {
        framesSinceDown = Math.Min(framesSinceDown + 1, TouchFrames);
        if (lifted.gameObject != null)
        {
            RaycastResult hit = lifted;
            lifted = default(RaycastResult);
            Tap(hit.gameObject, hit);
        }
        if (finger.Count == 0)
        {
            return false;
        }
        (Vector3 place, bool down, bool soon, RaycastResult hit) step = finger.Peek();
        if (step.down && !fingerDown)
        {
            if (framesSinceDown < TouchFrames && !step.soon)
            {
                return true;
            }
            framesSinceDown = 0;
        }
        finger.Dequeue();
        lifted = step.down ? default(RaycastResult) : step.hit;
        fingerDown = step.down;
        Input.SetPointer(step.place, step.down);
        EventSystem.Touched(step.hit);
        return true;
    }

    /// <summary>
    /// The first object from the target up that has an active handler of that kind; each of its
    /// handlers gets the event (every object up the chain, for enter and exit). A handler that
    /// throws (a button's listener, through its UnityEvent) has its exception logged, and the
    /// touch goes on, as the engine's event system does.
    /// </summary>
    private static GameObject Execute<T>(GameObject target, bool everyParent, Action<T> send) where T : class, IEventSystemHandler
    {
        GameObject handled = null;
        for (Transform t = target == null ? null : target.transform; t != null; t = t.parent)
        {
            List<T> handlers = Handlers<T>(t.gameObject);
            foreach (T handler in handlers)
            {
                try
                {
                    send(handler);
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                }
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
        return Handlers<T>(go, false).ConvertAll(h => (T)(object)h);
    }

    /// <summary>The components of that kind on the object: the active and enabled ones, or all.</summary>
    private static List<Component> Handlers<T>(GameObject go, bool disabledToo) where T : class, IEventSystemHandler
    {
        List<Component> handlers = new List<Component>();
        foreach (Component component in go.GetComponents<Component>())
        {
            Behaviour behaviour = component as Behaviour;
            if (component is T && (disabledToo || behaviour == null || behaviour.isActiveAndEnabled))
            {
                handlers.Add(component);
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
    }

    /// <summary>
    /// What has shown for a moment: each dialog opened (its taps and texts, once it has come in)
    /// and each toast sent since the last frame.
    /// </summary>
    private void PrintShown()
    {
        for (int i = opened.Count - 1; i >= 0; i--)
        {
            opened[i] = new KeyValuePair<Type, int>(opened[i].Key, opened[i].Value + 1);
            if (opened[i].Value < ShownFrames)
            {
                continue;
            }
            foreach (ADialog dialog in OpenDialogs(opened[i].Key))
            {
                Console.WriteLine("Dialog shown: " + opened[i].Key.Name);
                foreach (string path in TapPaths(dialog.gameObject))
                {
                    Console.WriteLine("  tap: " + path);
                }
                foreach (string path in MapSpots(dialog.gameObject))
                {
                    Console.WriteLine("  tap: " + path);
                }
                foreach (string text in Texts(dialog.gameObject, false))
                {
                    Console.WriteLine("  text: " + text);
                }
                texts[dialog] = new List<string>(Texts(dialog.gameObject, true));
            }
            opened.RemoveAt(i);
        }
        // The texts of the dialog in front that change (an answer from the backend, a started timer).
        if (++textsAge >= ShownFrames)
        {
            textsAge = 0;
            foreach (ADialog dialog in new List<ADialog>(texts.Keys))
            {
                if (dialog == null || !dialog.IsOpen)
                {
                    texts.Remove(dialog);
                    continue;
                }
                if (!dialog.IsForeground)
                {
                    continue;
                }
                List<string> now = new List<string>(Texts(dialog.gameObject, true));
                List<string> changed = now.FindAll(text => !texts[dialog].Contains(text));
                if (changed.Count > 0)
                {
                    Console.WriteLine("Dialog changed: " + dialog.GetType().Name);
                    changed.ForEach(text => Console.WriteLine("  text: " + text));
                }
                texts[dialog] = now;
            }
            PrintTopBar();
        }
        PrintNotifications();
        if (!toastSent)
        {
            return;
        }
        toastSent = false;
        foreach (ToastWidget toast in UnityEngine.Object.FindObjectsOfType<ToastWidget>())
        {
            LocalizedTextComponent label = (LocalizedTextComponent)typeof(ToastWidget).GetField("messageLabel", Private).GetValue(toast);
            object message = label == null ? null : LabelText.GetValue(label);
            object before;
            if (message != null && (!toastsShown.TryGetValue(toast, out before) || before != message))
            {
                toastsShown[toast] = message;
                Console.WriteLine("Toast: " + Describe(message));
            }
        }
    }

    /// <summary>
    /// Each in-game notification once it has shown for a moment (its animator out of its hidden
    /// state): its taps and texts, as a dialog's; and when it is hidden again.
    /// </summary>
    private void PrintNotifications()
    {
        HashSet<IngameNotification> seen = new HashSet<IngameNotification>(notifications.Keys);
        seen.UnionWith(UnityEngine.Object.FindObjectsOfType<IngameNotification>());
        foreach (IngameNotification notification in seen)
        {
            Animator animator = notification == null ? null : (Animator)typeof(IngameNotification).GetField("animator", Private).GetValue(notification);
            bool showing = animator != null && animator.isActiveAndEnabled && animator.GetCurrentAnimatorStateInfo(0).shortNameHash != Animator.StringToHash("hidden");
            int frames;
            bool known = notifications.TryGetValue(notification, out frames);
            if (!showing)
            {
                if (known && frames < 0)
                {
                    Console.WriteLine("Notification closed");
                }
                notifications.Remove(notification);
                continue;
            }
            if (frames >= 0 && (notifications[notification] = frames + 1) >= ShownFrames)
            {
                notifications[notification] = -1;
                Console.WriteLine("Notification shown: " + PathOf(notification.transform));
                foreach (string path in TapPaths(notification.gameObject))
                {
                    Console.WriteLine("  tap: " + path);
                }
                foreach (string text in Texts(notification.gameObject, false))
                {
                    Console.WriteLine("  text: " + text);
                }
            }
        }
    }

    private const System.Reflection.BindingFlags Private = System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic;
    private static readonly System.Reflection.FieldInfo LabelText = typeof(LocalizedTextComponent).GetField("localizedText", Private);
    private static readonly System.Reflection.FieldInfo AmountText = typeof(CurrencyWidget).GetField("amountTxt", Private);

    /// <summary>
    /// The top bar's currency amounts (each currency's name key and the amount it shows), once
    /// they have come to rest after a change: a charge, a grant, a new amount from the backend.
    /// </summary>
    private void PrintTopBar()
    {
        foreach (TopBar bar in UnityEngine.Object.FindObjectsOfType<TopBar>())
        {
            List<string> amounts = new List<string>();
            foreach (CurrencyWidget widget in bar.GetComponentsInChildren<CurrencyWidget>())
            {
                LocalizedTextComponent label = (LocalizedTextComponent)AmountText.GetValue(widget);
                object amount = label == null ? null : LabelText.GetValue(label);
                if (amount != null && widget.IsInTransition)
                {
                    return;
                }
                if (amount != null && widget.Currency != null)
                {
                    amounts.Add(widget.Currency.CurrencyName + " " + Describe(amount));
                }
            }
            string shown = string.Join(", ", amounts);
            if (amounts.Count > 0 && shown != topBarShown)
            {
                topBarShown = shown;
                Console.WriteLine("Top bar: " + shown);
            }
        }
    }

    /// <summary>
    /// The texts the dialog shows: each shown label's localized text (its key and arguments) and
    /// each shown plain text, with its path in the dialog; or only those with a key (not a number
    /// or a running timer).
    /// </summary>
    private static IEnumerable<string> Texts(GameObject dialog, bool keyedOnly)
    {
        string root = PathOf(dialog.transform) + "/";
        foreach (TMPro.TMP_Text text in dialog.GetComponentsInChildren<TMPro.TMP_Text>(false))
        {
            LocalizedTextComponent label = text.GetComponent<LocalizedTextComponent>();
            object localized = label == null ? null : LabelText.GetValue(label) ?? (string.IsNullOrEmpty(label.Key) ? null : new LocalizedText(label.Key));
            string shown = localized != null ? Describe(localized) : string.IsNullOrEmpty(text.text) ? "" : "\"" + text.text + "\"";
            if (shown.Length > 0 && (text.canvas == null || text.canvas.enabled) && (!keyedOnly || localized is LocalizedText || localized != null && shown != ((ILocalizedText)localized).Localize()))
            {
                yield return PathOf(text.transform).Substring(root.Length) + ": " + shown;
            }
        }
    }

    /// <summary>
    /// A localized text as "key(argument, ...)", the arguments described the same way (a reward
    /// amount as its key and amount); a text that wraps others (colored, chained) as theirs; any
    /// other as it localizes.
    /// </summary>
    public static string Describe(object text)
    {
        if (text is LocalizedText)
        {
            string key = (string)typeof(LocalizedText).GetField("key", Private).GetValue(text);
            object[] arguments = (object[])typeof(LocalizedText).GetField("parameters", Private).GetValue(text);
            return key + (arguments == null || arguments.Length == 0 ? "" : "(" + string.Join(", ", Array.ConvertAll(arguments, Describe)) + ")");
        }
        if (text is LocalizedTimerWithUnits)
        {
            // A timer: its key by the units it shows, and their values.
            string key = (string)typeof(LocalizedTimerWithUnits).GetField("locaKey", Private).GetValue(text);
            object[] values = (object[])typeof(LocalizedTimerWithUnits).GetField("parameters", Private).GetValue(text);
            int units = key.IndexOf("_localizedTimer") - "label_".Length;
            return key + "(" + string.Join(", ", Array.ConvertAll(values, Describe), 0, units) + ")";
        }
        if (text is LocalizedRewardAmount)
        {
            // A reward amount: its key and the amount it shows.
            string key = (string)typeof(LocalizedRewardAmount).GetField("locaKey", System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.NonPublic).GetValue(null);
            return key + "(" + Describe(typeof(LocalizedRewardAmount).GetField("amount", Private).GetValue(text)) + ")";
        }
        if (text is LocalizedPercentageBonus || text is LocalizedPercentage)
        {
            // A percentage: its key and the number it shows.
            return ((ILocalizedText)text).Localize().Trim('|') + "(" + text.GetType().GetFields(Private)[0].GetValue(text) + ")";
        }
        ILocalizedText localized = text as ILocalizedText;
        if (localized == null)
        {
            return Convert.ToString(text, System.Globalization.CultureInfo.InvariantCulture);
        }
        List<string> parts = new List<string>();
        foreach (System.Reflection.FieldInfo field in text.GetType().GetFields(Private))
        {
            object value = field.GetValue(text);
            if (value is ILocalizedText)
            {
                parts.Add(Describe(value));
            }
            else if (value is IEnumerable<ILocalizedText>)
            {
                foreach (ILocalizedText part in (IEnumerable<ILocalizedText>)value)
                {
                    parts.Add(Describe(part));
                }
            }
        }
        return parts.Count > 0 ? string.Join(" ", parts) : localized.Localize();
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

    /// <summary>
    /// Where the dialog shows the map (its world widget, active): the map's spots that a touch
    /// picks (stages, slots, bosses), drawn by the canvas's camera outside the dialog.
    /// </summary>
    private static IEnumerable<string> MapSpots(GameObject dialog)
    {
        // The map tab's world widget (its transitions hold blank ones with no world).
        AreaWorldWidget[] maps = dialog.GetComponentsInChildren<AreaWorldWidget>();
        if (!Array.Exists(maps, map => map.InputController != null))
        {
            yield break;
        }
        HashSet<Transform> spots = new HashSet<Transform>();
        foreach (Component spot in UnityEngine.Object.FindObjectsOfType<Component>())
        {
            if ((spot is MapStageComponent || spot is MapSlotComponent || spot is MapBossComponent) && spots.Add(spot.transform))
            {
                yield return PathOf(spot.transform);
            }
        }
    }

    /// <summary>The paths of the objects in the dialog that take a click or a press, where they show.</summary>
    private static IEnumerable<string> TapPaths(GameObject dialog)
    {
        foreach (Transform t in dialog.GetComponentsInChildren<Transform>(false))
        {
            if (!TakesTaps(t.gameObject))
            {
                continue;
            }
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
            IEnumerable<Transform> siblings = t.parent != null ? Children(t.parent) : Roots();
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
