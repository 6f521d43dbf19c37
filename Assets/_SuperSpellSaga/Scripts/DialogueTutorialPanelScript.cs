/*
 * Relays tutorial dialogue input and animation completion through public UnityEvents and sets the
 * portrait anchors, name, text and background. The hardware back button is routed into the same
 * click event as an on-screen click, so listeners handle both the same way.
 */
using UnityEngine;
using UnityEngine.Events;
using Assets._SuperSpellSaga.Scripts.Features.Core.Signals;
using Assets._SuperSpellSaga.Scripts.Features.Localization.Components;
using Assets._SuperSpellSaga.Scripts.Features.Localization.Entities;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Common.Widgets;
using GameUtilities.Communication.Registries.impl;

public class DialogueTutorialPanelScript : MonoBehaviour
{
    public UnityEvent UserClickEvent = new UnityEvent();
    public UnityEvent AnimationFinishedEvent = new UnityEvent();

    [SerializeField]
    private HeroAnchor leftCharacter;

    [SerializeField]
    private HeroAnchor rightCharacter;

    [SerializeField]
    private LocalizedTextComponent characterNameTxt;

    [SerializeField]
    private LocalizedTextComponent dialogTxt;

    [SerializeField]
    private Animator animator;

    [SerializeField]
    private UnityEngine.UI.Image background;

    public LocalizedTextComponent DialogTxt { get { return dialogTxt; }}

    public HeroAnchor LeftCharacter { get { return leftCharacter; }}

    public HeroAnchor RightCharacter { get { return rightCharacter; }}

    public Animator Animator { get { return animator; }}

    /// <summary>
    /// The subscription made here is undone in OnDestroy. Without that, the global signal would
    /// keep calling into a destroyed panel.
    /// </summary>
    private void Awake()
    {
        GlobalContext.GetSignal<BackButtonPressedSignal>().AddListener(UserActionClick);
    }

    protected void OnDestroy()
    {
        GlobalContext.GetSignal<BackButtonPressedSignal>().RemoveListener(UserActionClick);
    }

    /// <summary>
    /// Both the back-button signal and any direct caller end up here, so UserClickEvent fires for
    /// either input.
    /// </summary>
    public void UserActionClick()
    {
        UserClickEvent.Invoke();
    }

    /// <summary>
    /// Public so it can be called from outside, for example by the animator. It only forwards to
    /// AnimationFinishedEvent.
    /// </summary>
    public void EventAnimationFinished()
    {
        AnimationFinishedEvent.Invoke();
    }

    public void SetBackground(Sprite backgroundImage)
    {
        background.sprite = backgroundImage;
    }

    public void SetCharacterName(ILocalizedText name)
    {
        characterNameTxt.SetText(name);
    }
}
