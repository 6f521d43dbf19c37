/*
 * A debug dialog where a tester types an achievement identifier and picks a progress fraction on a
 * slider. Pressing the button writes both values to the log. The slider's change event keeps a
 * label showing the current fraction as a percentage.
 */
using Assets._SuperSpellSaga.Scripts.Features.Localization.Entities;
using Assets._SuperSpellSaga.Scripts.Features.Localization.Extensions;
using Assets._SuperSpellSaga.Scripts.UISystem.View.impl;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Assets._SuperSpellSaga.Scripts.Features.MetaLoop.AchievementTest
{
    public class AchievementTestDialog : ADialog
    {
        [SerializeField]
        private TMP_InputField inputField;
        [SerializeField]
        private Slider progressSlider;
        [SerializeField]
        private TextMeshProUGUI progressTxt;
        [SerializeField]
        private Button button;

        protected override void InitializeView()
        {
            base.InitializeView();
            // The 0..1 range holds a fraction; OnDoIt scales it to 0..100 only for the log line.
            progressSlider.maxValue = 1;
            progressSlider.minValue = 0;
            // The int cast truncates, so this first label reads 0 for any value below 1.
            progressTxt.SetLocalizedText(new LocalizedNumber((int) progressSlider.value));
            progressSlider.onValueChanged.AddListener(OnProgressChanged);
            button.onClick.AddListener(OnDoIt);
        }

        private void OnDoIt()
        {
            var achievement = inputField.text;
            // For example, a slider value of 0.42 is logged as about 42.
            var progress = (double)progressSlider.value * 100;
            Debug.Log($"Testing achievement: {achievement} with progress = {progress}");
        }

        private void OnCompleted(bool success, string error)
        {
            Debug.Log($"Plugin returned: {(success ? "success" : "failure")} with error message: {error}");
        }

        private void OnProgressChanged(float progress)
        {
            progressTxt.SetLocalizedText(new LocalizedPercentage(progress));
        }
    }
}
