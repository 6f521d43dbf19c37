/*
 * Keeps a list of key bindings and, every frame, runs the callback of each binding whose key went
 * down in that frame. AddShortcut refuses a second binding for a key that is already bound and
 * logs a warning naming the existing binding. LogShortCuts prints every binding.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Assets._SuperSpellSaga.Scripts.Debugging
{
	public class ShortCutController : MonoBehaviour
	{
		private class ShortCut
		{
			public readonly string Name;

			public readonly KeyCode KeyCode;

			public readonly Action Callback;

			public ShortCut(string name, KeyCode keyCode, Action callback)
			{
				Name = name;
				KeyCode = keyCode;
				Callback = callback;
			}
		}

		private readonly List<ShortCut> shortCuts = new List<ShortCut>();

		public void AddShortcut(string name, KeyCode keyCode, Action callback)
		{
			// Duplicates are checked by key only, so the same name may be bound to several keys.
			ShortCut shortCut = shortCuts.Find((ShortCut entry) => entry.KeyCode == keyCode);
			if (shortCut == null)
			{
				shortCuts.Add(new ShortCut(name, keyCode, callback));
			}
			else
			{
				Debug.LogWarningFormat("Could not bind shortcut '{0}' because the key '{1}' is already binded to '{2}'!", name, keyCode, shortCut.Name);
			}
		}

		public void LogShortCuts()
		{
			foreach (ShortCut shortCut in shortCuts)
			{
				Debug.Log(shortCut.KeyCode + " - " + shortCut.Name);
			}
		}

		private void Update()
		{
			// Callbacks run in the order they were added. Adding a shortcut from inside a callback
			// changes the list during this foreach, and the enumerator throws
			// InvalidOperationException.
			foreach (ShortCut shortCut in shortCuts)
			{
				if (Input.GetKeyDown(shortCut.KeyCode))
				{
					shortCut.Callback();
				}
			}
		}
	}
}
