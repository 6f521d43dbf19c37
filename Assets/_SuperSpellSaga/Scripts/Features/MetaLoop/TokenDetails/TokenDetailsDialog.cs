/*
 * Shows a token's icon, header and level-specific description whenever a TokenDetailsDialogContext
 * is set, and can tint the underlay; the close button requests closing.
 */
using Assets._SuperSpellSaga.Scripts.Features.Localization.Entities;
using Assets._SuperSpellSaga.Scripts.Features.Localization.Extensions;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Common.Buttons;
using Assets.Source.Prefabed;
using Assets._SuperSpellSaga.Scripts.UISystem.View.impl;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Assets._SuperSpellSaga.Scripts.Features.MetaLoop.TokenDetails {
  public class TokenDetailsDialog : ADialog {
    [SerializeField] private Image tokenIcon;
    [SerializeField] private Image underlayImage;
    [SerializeField] private TextMeshProUGUI headerTxt;
    [SerializeField] private TextMeshProUGUI descriptionTxt;

    [PrefabLink, SerializeField] private BaseButton closeButton;

    /// <summary>
    /// Reads the context fields without a null check, so a context with a token definition must be
    /// set.
    /// </summary>
    protected override void OnContextChanged() {
      TokenDetailsDialogContext context = GetContext<TokenDetailsDialogContext>();
      tokenIcon.sprite = context.TokenDefinition.Icon;

      var tokenDetails = context.TokenDefinition.Description.Details;
      headerTxt.SetLocalizedText(new LocalizedText(tokenDetails.Header));
      // The description is localized for the context's token level.
      descriptionTxt.SetLocalizedText(new FixedLocalizedText(tokenDetails.LocalizeMessage(context.TokenLevel)));

      // Without an opacity the underlay keeps its current alpha; with one, only alpha changes and
      // the color stays.
      if (context.UnderlayOpacity.HasValue) {
        Color color = underlayImage.color;
        color.a = context.UnderlayOpacity.Value;
        underlayImage.color = color;
      }
    }

    protected override void InitializeView() {
      base.InitializeView();
      closeButton.AddListener(RequestClose);
    }
  }
}
