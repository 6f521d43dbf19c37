/*
 * Shows a spell's card background and icon on a scroll, requests its tooltip, and triggers the
 * reveal animation.
 */
using UnityEngine;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.EffectSystem.VOs;
using Assets._SuperSpellSaga.Scripts.Features.Tooltips.Signals;
using GameUtilities.Communication.Registries.impl;

public class UIScrollObjectScript : MonoBehaviour
{
	private const string RevealedBool = "Revealed";

	public SpriteRenderer ScrollSpriteRenderer;

	private SpellDefinition spell;
	[SerializeField]
	private Animator animator;

	[SerializeField]
    private SpriteRenderer cardBackground;

	/// <summary>
	/// Cancels any coroutines still running on this behaviour before it is reused for another
	/// spell. The spell is stored for later tooltip requests.
	/// </summary>
	public void Init(SpellDefinition spell)
	{
		StopAllCoroutines();

		this.spell = spell;

		cardBackground.sprite = spell.ManaType.SpellCardBackground;
		this.ScrollSpriteRenderer.sprite = spell.Visuals.Icon;
	}

	/// <summary>
	/// Sends whichever spell the last Init call stored.
	/// </summary>
	public void UserActionTooltip()
	{
		GlobalContext.GetSignal<ShowSpellTooltipSignal>().Dispatch(spell);
	}

	public void Reveal()
	{
		animator.SetTrigger(RevealedBool);
	}
}
