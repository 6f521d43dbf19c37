/*
 * Shows or hides the assigned panel. Awake sets the starting state from activeByDefault, and the
 * current state is always read back from the panel's activeSelf.
 */
using TMPro;
using UnityEngine;

namespace Assets._SuperSpellSaga.Scripts.Debugging.View.Match
{
	public class GameObjectToggle : MonoBehaviour
	{
		[SerializeField]
		private bool activeByDefault = true;

		[SerializeField]
		private GameObject panel;

		public bool IsActivated => panel.activeSelf;

		private void Awake()
		{
			if (activeByDefault)
			{
				Activate();
			}
			else
			{
				Deactivate();
			}
		}

		public void Activate()
		{
			panel.SetActive(value: true);
		}

		public void Deactivate()
		{
			panel.SetActive(value: false);
		}

		/// <summary>
		/// The flip is based on activeSelf, so changes made to the panel from elsewhere are taken
		/// into account.
		/// </summary>
		public void ToggleActivity()
		{
			panel.SetActive(!IsActivated);
		}
	}
}
