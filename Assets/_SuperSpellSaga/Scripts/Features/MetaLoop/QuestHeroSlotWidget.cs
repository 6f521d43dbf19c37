/*
 * Drives one quest slot button whose look is set entirely through animator bools for enabled, mana
 * visible, selected, selectable and filled. SetHero instantiates the hero skin's UI character,
 * unanimated, into the anchor only when the hero changes, and ClearSlot destroys it. Clicks are
 * passed on through ClickCallback, which the owning list assigns.
 */
using System;
using Assets._SuperSpellSaga.Scripts.Features.Characters.Models;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Common.Widgets;
using Assets._SuperSpellSaga.Scripts.UISystem.View.impl;
using UnityEngine;
using UnityEngine.UI;
using UnityUtilities.Extensions;

namespace Assets._SuperSpellSaga.Scripts.Features.MetaLoop
{
	public class QuestHeroSlotWidget : AWidget
	{
		public bool SlotActive { get; private set; }

		public Action ClickCallback { get; set; }

		[SerializeField]
		private Animator animator;

		[SerializeField]
		private HeroAnchor heroAnchor;

		[SerializeField]
		private Button button;

		[SerializeField]
		private Image manaTypeIcon;

		/// <summary>
		/// Applied after SetNativeSize, so a 100×100 sprite ends up 57×57.
		/// </summary>
		private const float manaIconScale = 0.57f;

		public Hero AssignedHero { get; private set; }

		public ManaDefinition ManaDefinition { get; private set; }

		protected override void InitializeWidget()
		{
			base.InitializeWidget();
			button.onClick.AddListener(OnClicked);
		}

		public virtual void SetManaType(ManaDefinition manaType)
		{
			ManaDefinition = manaType;
			animator.SetBool(AnimatorParameters.IsManaVisible, manaType != null);

			if (manaType != null)
			{
				manaTypeIcon.sprite = manaType.ColoredIcon;
				manaTypeIcon.SetNativeSize();
				manaTypeIcon.rectTransform.sizeDelta *= manaIconScale;
			}
		}

		public virtual void SetHero(Hero hero)
		{
			// Assigning the same hero again skips creating a new character but still marks the
			// slot filled.
			if (hero != AssignedHero)
			{
				AssignedHero = hero;
				UISpineCharacter miniSpineCharacter = Instantiate(hero.ActiveSkin.LoadUiPrefab());
				miniSpineCharacter.SetAnimated(false);
				heroAnchor.SetHero(miniSpineCharacter, -1f);
			}

			SetFilled(true);
		}

		public virtual void ClearSlot()
		{
			AssignedHero = null;
			heroAnchor.DestroyHero(false);
			SetFilled(false);
		}

		public void SetSlotActive(bool isSlotActive)
		{
			SlotActive = isSlotActive;
			animator.SetBool(AnimatorParameters.IsEnabled, isSlotActive);

			if (!isSlotActive)
			{
				// A deactivated slot is also made unselectable and shown as empty, though
				// AssignedHero is left as it was.
				SetSelectable(false);
				SetFilled(false);
			}
		}

		public void SetSelected(bool isSelected)
		{
			animator.SetBool(AnimatorParameters.IsSelected, isSelected);
		}

		public void SetSelectable(bool isSelectable)
		{
			// Turning off the button's interactable state is what stops clicks on unselectable
			// slots; the animator bool only changes the look.
			button.interactable = isSelectable;
			animator.SetBool(AnimatorParameters.IsSelectable, isSelectable);
		}

		private void SetFilled(bool isFilled)
		{
			animator.SetBool(AnimatorParameters.IsFilled, isFilled);
		}

		private void OnClicked()
		{
			ClickCallback.TryInvoke();
		}

		/// <summary>
		/// Hashes are computed once; the strings must match the parameter names in the slot's
		/// animator controller.
		/// </summary>
		private static class AnimatorParameters
		{
			public static readonly int IsEnabled = Animator.StringToHash("IsEnabled");
			public static readonly int IsManaVisible = Animator.StringToHash("IsManaVisible");
			public static readonly int IsSelected = Animator.StringToHash("IsSelected");
			public static readonly int IsSelectable = Animator.StringToHash("IsSelectable");
			public static readonly int IsFilled = Animator.StringToHash("IsFilled");
		}
	}
}
