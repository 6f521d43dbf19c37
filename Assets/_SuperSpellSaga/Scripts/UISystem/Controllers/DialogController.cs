/*
 * Keeps one instance per dialog type and tracks which open dialog is in front and which sit behind
 * it. Instances come from child dialogs under this object, from the preload list, or from the
 * provider's prefabs on first request. They stay cached after closing, so later opens reuse them.
 * Opening pushes the current foreground onto dialogStack and gives the new dialog a higher sorting
 * index, and closing pops the stack back. A fullscreen dialog hides stacked dialogs beneath it
 * down to the nearest fullscreen one. Requests arrive as direct calls and through global signals
 * subscribed in Start and removed in OnDestroy.
 */
using System;
using System.Collections.Generic;
using Assets._SuperSpellSaga.Scripts.Debugging;
using Assets._SuperSpellSaga.Scripts.Debugging.Signals;
using Assets._SuperSpellSaga.Scripts.Features.Core.Services;
using Assets._SuperSpellSaga.Scripts.Features.SceneManagement.Signals;
using Assets._SuperSpellSaga.Scripts.UISystem.Definitions;
using Assets._SuperSpellSaga.Scripts.UISystem.Signals;
using Assets._SuperSpellSaga.Scripts.UISystem.View.api;
using Assets._SuperSpellSaga.Scripts.UISystem.View.impl;
using Assets._SuperSpellSaga.Scripts.UISystem.VOs;
using Assets.Prefabed.Runtime;
using GameUtilities.Communication.Registries.impl;
using Galbezo.Scripts.Logger;
using UnityEngine;
using static Assets._SuperSpellSaga.Scripts.Debugging.Signals.DebugData;

namespace Assets._SuperSpellSaga.Scripts.UISystem.Controllers
{
    public class DialogController : MonoBehaviour
    {
        private static readonly IGalbezoLogger LOGGER = LogManager.GetLogger(typeof(DialogController));

        /// <summary>
        /// Supplies prefabs for dialog types not yet in cachedDialogs; consulted by
        /// IsDialogAvailable and InstantiateDialog.
        /// </summary>
        [SerializeField]
        private DialogProviderDefinition dialogProvider;

        /// <summary>
        /// Prefabs instantiated under this transform at Start and cached before any open request.
        /// </summary>
        [SerializeField]
        private List<ADialog> dialogsToPreload;

        /// <summary>
        /// One instance per exact runtime type. It stays null until Start, which is what IsStarted
        /// checks. Dictionary.Add throws if two scene or preloaded dialogs share a type.
        /// </summary>
        private Dictionary<Type, ADialog> cachedDialogs;

        /// <summary>
        /// The topmost open dialog; it is never also held in dialogStack.
        /// </summary>
        private ADialog foregroundDialog;

        /// <summary>
        /// Open dialogs behind the foreground, oldest at index 0 and the one directly under the
        /// foreground last.
        /// </summary>
        private List<ADialog> dialogStack;

        void Start()
        {
            dialogStack = new List<ADialog>();

            GlobalContext.GetService<DialogControllerService>().Register(this);
            GlobalContext.GetSignal<OpenDialogSignal>().AddListener(OpenDialog);
            GlobalContext.GetSignal<CloseDialogSignal>().AddListener(CloseDialog);
            GlobalContext.GetSignal<CloseCurrentDialogSignal>().AddListener(CloseCurrentDialog);
            GlobalContext.GetSignal<CloseAllDialogsSignal>().AddListener(CloseAllDialogs);
            GlobalContext.GetSignal<UpdateDialogContextSignal>().AddListener(UpdateDialogContext);
            GlobalContext.GetSignal<BeforeChangingSceneSignal>().AddListener(OnChangingScene);

            // Scene children are cached before preloading, so a preloaded prefab whose type
            // matches a child dialog makes Add throw.
            cachedDialogs = new Dictionary<Type, ADialog>();
            CacheSceneDialogs();
            PreloadDialogs();
        }

        protected void OnDestroy()
        {
            GlobalContext.GetService<DialogControllerService>().Unregister(this);
            GlobalContext.GetSignal<OpenDialogSignal>().RemoveListener(OpenDialog);
            GlobalContext.GetSignal<CloseDialogSignal>().RemoveListener(CloseDialog);
            GlobalContext.GetSignal<CloseCurrentDialogSignal>().RemoveListener(CloseCurrentDialog);
            GlobalContext.GetSignal<CloseAllDialogsSignal>().RemoveListener(CloseAllDialogs);
            GlobalContext.GetSignal<UpdateDialogContextSignal>().RemoveListener(UpdateDialogContext);
            GlobalContext.GetSignal<BeforeChangingSceneSignal>().RemoveListener(OnChangingScene);

            // Only references are dropped here; no dialog is closed and no DialogClosedSignal is
            // sent.
            dialogsToPreload.Clear();
            cachedDialogs.Clear();
            dialogStack.Clear();

            foregroundDialog = null;
        }

        public ADialog GetForegroundDialog()
        {
            return foregroundDialog;
        }

        public bool IsDialogAvailable(Type dialogType)
        {
            // True if an instance already exists, even a closed one, or the provider can create
            // one.
            return cachedDialogs.ContainsKey(dialogType) || dialogProvider.HasDialog(dialogType);
        }

        public void GetDialogStack(List<ADialog> container)
        {
            // Appends without clearing the container, bottom of the stack first.
            container.AddRange(dialogStack);
        }

        public void GetOpenDialogs(List<ADialog> container)
        {
            // The foreground goes last, so the list ends with the topmost dialog.
            GetDialogStack(container);

            if (foregroundDialog != null)
            {
                container.Add(foregroundDialog);
            }
        }

        public void OpenDialog<T> (IDialogContext context = null)
            where T : ADialog
        {
            var vo = new OpenDialogVO (typeof (T))
            {
                Context = context
            };
            OpenDialog (vo);
        }

        public void CloseDialog<T>()
            where T : ADialog
        {
            CloseDialog(typeof(T));
        }

        public bool IsDialogOpen<T>()
            where T : ADialog
        {
            return IsDialogOpen(typeof(T));
        }

        /// <summary>
        /// Matches the exact runtime type, so a subclass instance does not count as open for its
        /// base type.
        /// </summary>
        public bool IsDialogOpen(Type dialogType)
        {
            if (foregroundDialog != null && foregroundDialog.GetType () == dialogType)
            {
                return true;
            }

            foreach (var dialog in dialogStack)
            {
                if (dialog.GetType () == dialogType)
                {
                    return true;
                }
            }

            return false;
        }

        public bool IsForegroundDialog(Type dialogType)
        {
            return foregroundDialog != null && foregroundDialog.GetType() == dialogType;
        }

        /// <summary>
        /// Does not open a dialog if it is closed
        /// </summary>
        public T GetDialog<T>(bool forceInstantiating = false)
            where T : ADialog
        {
            return GetDialog(typeof(T), forceInstantiating) as T;
        }

        public bool IsStarted()
        {
            return cachedDialogs != null;
        }

        /// <summary>
        /// Returns null before Start. Without forceInstantiating it only looks in the cache, and
        /// the result may be a closed dialog.
        /// </summary>
        public ADialog GetDialog(Type dialogType, bool forceInstantiating)
        {
            if (!IsStarted())
            {
                return null;
            }

            ADialog dialog;
            if (!cachedDialogs.TryGetValue(dialogType, out dialog))
            {
                if (forceInstantiating)
                {
                    dialog = InstantiateDialog(dialogType);
                }
            }

            return dialog;
        }

        private int GetDialogIndexInStack(Type dialogType)
        {
            // First match from the bottom of the stack, or -1 when absent.
            return dialogStack.FindIndex(dialog => dialog.GetType() == dialogType);
        }

        private int GetHighestSortingIndex()
        {
            // Starts at 0, so with an empty stack GetForegroundSortingIndex yields 1000.
            var result = 0;

            foreach (var item in dialogStack)
            {
                result = Mathf.Max(result, item.GetSortingIndex());
            }
            return result;
        }

        private void PreloadDialogs()
        {
            if (dialogsToPreload != null && dialogsToPreload.Count > 0)
            {
                foreach (var dialogPrefab in dialogsToPreload)
                {
                    // Unlike InstantiateDialog, preloaded instances keep the prefab's
                    // RectTransform settings.
                    ADialog dialog = PrefabInstantiator.Instantiate(dialogPrefab, transform);

                    dialog.Initialize(this);
                    dialog.gameObject.layer = gameObject.layer;
                    cachedDialogs.Add(dialog.GetType(), dialog);
                }
            }
        }

        private void CacheSceneDialogs()
        {
            // The true argument includes inactive children; each is activated before Initialize.
            var dialogs = GetComponentsInChildren<ADialog>(true);
            foreach (var dialog in dialogs)
            {
                dialog.gameObject.SetActive(true);
                dialog.Initialize(this);
                cachedDialogs.Add(dialog.GetType(), dialog);
            }
        }

        public void OpenDialog(OpenDialogVO vo)
        {
            // An already open dialog is not instantiated again; it only gets the new context,
            // moving to the front first if it sits in the stack.
            if (IsDialogOpen(vo.DialogType))
            {
                if (IsForegroundDialog(vo.DialogType))
                {
                    LOGGER.LogInfo("Dialog '{0}' is foreground dialog. Applied new context.", vo.DialogType);
                    GetForegroundDialog().SetContext(vo.Context);
                }
                else
                {
                    BringDialogToFront(vo.DialogType, false, vo.Context);
                }
                return;
            }

            // Heap size is taken before instantiation so the logged delta covers creating and
            // opening the dialog.
            long preHeap = MemoryProfiler.GetHeapSize();
            var instance = InstantiateDialog(vo.DialogType);

            if (instance != null)
            {
                if (foregroundDialog != null)
                {
                    // The previous foreground is pushed before the sorting index is computed, so
                    // it counts toward the highest index.
                    dialogStack.Add(foregroundDialog);
                    foregroundDialog.BecomeBackground();
                }

                instance.transform.SetAsLastSibling();

                // Dialogs behind a fullscreen one are hidden only once its renderer reports it
                // opened, through OnFullScreenDialogBecameVisible, so they stay on screen while it
                // opens.
                if (instance.IsFullscreen)
                {
                    instance.Renderer.OnOpened.AddListener(OnFullScreenDialogBecameVisible);
                }

                foregroundDialog = instance;
                // Example: the first dialog gets 0 + 1000 = 1000; opening a second pushes the
                // first (1000) and gives 2000.
                instance.SetDialogSortingIndex(GetForegroundSortingIndex());
                instance.SetContext(vo.Context);
                instance.Open();
                instance.BecomeForeground();

                GlobalContext.GetSignal<DialogOpenedSignal>().Dispatch(vo.DialogType);

                LOGGER.LogInfo("Opened dialog '{0}'", instance.GetType().Name);
                MemoryProfiler.LogDialogDelta(vo.DialogType.Name, preHeap);
            }
            else
            {
                Debug.LogWarning(string.Format("[DialogController] Could not open dialog '{0}'!", vo.DialogType.Name));
            }

            // Dispatched on both the success and failure paths.
            GlobalContext.GetSignal<ReportDebugDataSignal>().Dispatch(RunningTime);
        }

        private int GetForegroundSortingIndex()
        {
            return GetHighestSortingIndex() + 1000;
        }

        public void BringDialogToFront(Type dialogType, bool openIfClosed = false, IDialogContext optionalContext = null)
        {
            // A closed dialog is handled only when openIfClosed is true, and GetDialog then
            // creates or fetches it from the cache.
            if (!IsDialogOpen(dialogType) && !openIfClosed)
            {
                return;
            }

            if (IsForegroundDialog(dialogType))
            {
                if (optionalContext != null)
                {
                    foregroundDialog.SetContext(optionalContext);
                }
                return;
            }

            LOGGER.LogInfo("Bringing dialog to foreground: {0}", dialogType);

            var targetDialog = GetDialog(dialogType, true);

            if (foregroundDialog != null)
            {
                dialogStack.Add(foregroundDialog);
                foregroundDialog.BecomeBackground();

                // A fullscreen target hides the old foreground at once; UpdateStackVisibility then
                // adjusts the dialogs below it.
                if (targetDialog.IsFullscreen)
                {
                    foregroundDialog.BecomeInvisible();
                }
            }

            // The old foreground is appended first, which leaves the target's index unchanged.
            // Example: stack [A,B], foreground C, target A gives [A,B,C], then removing index 0
            // gives [B,C] with A in front.
            int targetDialogIndex = GetDialogStackIndex(dialogType);
            if (targetDialogIndex >= 0)
            {
                dialogStack.RemoveAt(targetDialogIndex);
            }

            foregroundDialog = targetDialog;
            if (optionalContext != null)
            {
                foregroundDialog.SetContext(optionalContext);
            }

            targetDialog.transform.SetAsLastSibling();
            targetDialog.SetDialogSortingIndex(GetForegroundSortingIndex());
            targetDialog.BecomeVisible();
            targetDialog.BecomeForeground();

            // Walks down from the top of the stack and hides each dialog whose neighbour directly
            // above is fullscreen, showing it otherwise.
            UpdateStackVisibility();
        }

        /// <summary>
        /// Closes all dialogs in front of the specified dialog and brings it to front.
        /// </summary>
        public void CloseDialogsInFront(Type dialogType, bool openIfClosed = false, IDialogContext optionalContext = null)
        {
            if (foregroundDialog != null && foregroundDialog.GetType() == dialogType)
            {
                if (optionalContext != null)
                {
                    foregroundDialog.SetContext(optionalContext);
                }
                return;
            }

            LOGGER.LogInfo("Closing dialogs in front of: {0}", dialogType);

            // The foreground is not in the stack, so a miss here means the dialog is either closed
            // or was the foreground handled above.
            int targetDialogIndex = GetDialogIndexInStack(dialogType);

            if (targetDialogIndex < 0)
            {
                if (openIfClosed)
                {
                    OpenDialog(new OpenDialogVO(dialogType)
                    {
                        Context = optionalContext
                    });
                }
                return;
            }

            if (foregroundDialog != null)
            {
                // The private overload closes and signals but leaves foregroundDialog and the
                // stack unchanged; both are reassigned below.
                CloseDialog(foregroundDialog);
            }

            // Dialogs above the target are closed but not yet removed, so indices stay valid until
            // RemoveRange.
            for (int index = targetDialogIndex + 1; index < dialogStack.Count; index++)
            {
                CloseDialog(dialogStack[index]);
            }

            foregroundDialog = dialogStack[targetDialogIndex];
            if (optionalContext != null)
            {
                foregroundDialog.SetContext(optionalContext);
            }
            foregroundDialog.BecomeVisible();
            foregroundDialog.BecomeForeground();

            // A non-fullscreen target reveals the dialogs beneath it down to and including the
            // nearest fullscreen one.
            if (!foregroundDialog.IsFullscreen)
            {
                for (int index = targetDialogIndex - 1; index >= 0; index--)
                {
                    var dialog = dialogStack[index];
                    dialog.BecomeVisible();

                    if (dialog.IsFullscreen)
                    {
                        break;
                    }
                }
            }

            // Drops the target and everything above it. Example: stack [A,B,C] with target B at
            // index 1 closes C, makes B foreground and leaves [A].
            dialogStack.RemoveRange(targetDialogIndex, dialogStack.Count - targetDialogIndex);
        }

        public void UpdateDialogContext(Type dialogType, IDialogContext context)
        {
            // Checked first so a cached but closed dialog is not given a context.
            if (!IsDialogOpen(dialogType))
            {
                LOGGER.LogWarning("Dialog '{0}' is not open, cannot update dialog context!", dialogType);
                return;
            }

            var dialog = GetDialog(dialogType, false);

            if (dialog != null)
            {
                dialog.SetContext(context);
                LOGGER.LogInfo("Updated dialog context '{0}'", dialog.GetType().Name);
            }
            else
            {
                Debug.LogWarning(string.Format("[DialogController] Could not get dialog '{0}'!", dialogType.Name));
            }
        }

        private void CloseCurrentDialog()
        {
            if (foregroundDialog != null)
            {
                var dialogType = foregroundDialog.GetType();

                // Unsubscribed so the closing fullscreen dialog cannot later hide the stack
                // through its OnOpened event.
                foregroundDialog.Renderer.OnOpened.RemoveListener(OnFullScreenDialogBecameVisible);

                // Make visible dialogs on stack, since current foreground is to be closed.
                if (foregroundDialog.IsFullscreen)
                {
                    for (int index = dialogStack.Count - 1; index >= 0; index--)
                    {
                        var dialog = dialogStack[index];
                        dialog.BecomeVisible();

                        if (dialog.IsFullscreen)
                        {
                            break;
                        }
                    }

                }

                foregroundDialog.Close();

                // The top of the stack becomes foreground; with an empty stack nothing is in front
                // afterwards.
                if (dialogStack.Count > 0)
                {
                    foregroundDialog = dialogStack[dialogStack.Count - 1];
                    dialogStack.RemoveAt(dialogStack.Count - 1);
                    foregroundDialog.BecomeForeground();
                }
                else
                {
                    foregroundDialog = null;
                }

                // dialogType was captured before foregroundDialog was replaced.
                GlobalContext.GetSignal<DialogClosedSignal>().Dispatch(dialogType);
                LOGGER.LogInfo("Closed active dialog '{0}'", dialogType.Name);
            }
        }

        public void CloseDialog(Type dialogType)
        {
            if (foregroundDialog != null && foregroundDialog.GetType() == dialogType)
            {
                CloseCurrentDialog();
                return;
            }

            // Tracks whether something above the current index already covers the screen, either a
            // fullscreen foreground or a fullscreen stack dialog already passed.
            var showClosedDialogs =
                foregroundDialog != null
                && foregroundDialog.IsFullscreen;

            // Scans from top to bottom and closes every stacked instance of the type. Example:
            // stack [A, B(fullscreen)] with a non-fullscreen foreground; closing B shows A through
            // ShowDialogsFromStack(0).
            for (int index = dialogStack.Count - 1; index >= 0; index--)
            {
                var dialog = dialogStack[index];
                if (dialog.GetType() == dialogType)
                {
                    if (!showClosedDialogs && dialog.IsFullscreen)
                    {
                        // Called before RemoveAt, while index - 1 still points at the dialog
                        // directly beneath.
                        ShowDialogsFromStack(index - 1);
                    }

                    dialogStack.RemoveAt(index);
                    CloseDialog(dialog);
                }
                else if (dialog.IsFullscreen)
                {
                    showClosedDialogs = true;
                }
            }
        }

        /// <summary>
        /// Shows dialogs from startIndex downward, stopping after the first fullscreen one; a
        /// startIndex of -1 shows nothing.
        /// </summary>
        private void ShowDialogsFromStack(int startIndex)
        {
            for (int ii = startIndex; ii >= 0; ii--)
            {
                var dialog = dialogStack [ii];
                dialog.BecomeVisible ();
                if (dialog.IsFullscreen)
                {
                    break;
                }
            }
        }

        private void UpdateStackVisibility()
        {
            // The foreground decides the visibility of the top stack entry; after that each entry
            // decides for the one below it.
            var foundFullscreen = false;
            if (foregroundDialog != null)
            {
                foundFullscreen = foregroundDialog.IsFullscreen;
            }

            for (int ii = dialogStack.Count - 1; ii > 0; ii--)
            {
                var dialog = dialogStack[ii];

                if (foundFullscreen)
                {
                    dialog.BecomeInvisible();
                }
                else
                {
                    dialog.BecomeVisible();
                }
                foundFullscreen = dialog.IsFullscreen;
            }
        }

        /// <summary>
        /// The ContextMenu attribute also makes this callable from the component's inspector menu.
        /// </summary>
        [ContextMenu("Close all dialogs")]
        public void CloseAllDialogs ()
        {
            if (foregroundDialog != null)
            {
                var dialog = foregroundDialog;
                // Cleared before closing so nothing sees the closed dialog as foreground.
                foregroundDialog = null;
                CloseDialog(dialog);
            }

            // Stack entries close bottom to top, each dispatching DialogClosedSignal, and the list
            // is emptied only afterwards.
            foreach (var item in dialogStack)
            {
                CloseDialog(item);
            }
            dialogStack.Clear();
        }

        /// <summary>
        /// Closes and signals only; callers keep foregroundDialog and dialogStack consistent.
        /// </summary>
        private void CloseDialog(ADialog dialog)
        {
            dialog.Close ();

            GlobalContext.GetSignal<DialogClosedSignal>().Dispatch(dialog.GetType());
            LOGGER.LogInfo("Closed dialog '{0}'", dialog.GetType().Name);
        }

        private ADialog InstantiateDialog(Type dialogType)
        {
            ADialog result = null;
            // The cache takes priority; the provider is used only for a type never instantiated,
            // and null comes back if it has no prefab.
            if (!cachedDialogs.TryGetValue(dialogType, out result))
            {
                ADialog dialogPrefab = null;
                dialogPrefab = dialogProvider.GetDialog(dialogType);

                if (dialogPrefab != null)
                {
                    result = PrefabInstantiator.Instantiate(dialogPrefab, transform);

                    // Zero anchors-to-one, size delta and position make the new instance stretch
                    // to fill this parent.
                    RectTransform rectTransform = result.rectTransform();
                    rectTransform.anchorMin = Vector2.zero;
                    rectTransform.anchorMax = Vector2.one;
                    rectTransform.sizeDelta = Vector2.zero;
                    rectTransform.anchoredPosition = Vector2.zero;

                    result.Initialize(this);
                    result.gameObject.layer = gameObject.layer;
                    cachedDialogs.Add(dialogType, result);
                }
            }

            return result;
        }

        /// <summary>
        /// Runs once per fullscreen open: it unsubscribes itself, then hides stacked dialogs from
        /// the top down to and including the nearest fullscreen one.
        /// </summary>
        private void OnFullScreenDialogBecameVisible()
        {
            if (foregroundDialog != null)
            {
                foregroundDialog.Renderer.OnOpened.RemoveListener(OnFullScreenDialogBecameVisible);

                for (int ii = dialogStack.Count - 1; ii >= 0; ii--)
                {
                    ADialog dialog = dialogStack[ii];
                    dialog.BecomeInvisible();

                    if (dialog.IsFullscreen) 
                    {
                        break;
                    }
                }
            }
        }

        private void OnChangingScene()
        {
            // Every open dialog is closed before a scene change, so none carries over.
            CloseAllDialogs();
        }

        private int GetDialogStackIndex(Type dialogType)
        {
            // Same lookup as GetDialogIndexInStack: lowest matching index, or -1.
            for (int i = 0; i < dialogStack.Count; i++)
            {
                if (dialogStack[i].GetType() == dialogType)
                {
                    return i;
                }
            }

            return -1;
        }
    }
}
