/*
 * Shows this object only while a toggle is on, or only while it is off when invert is set. The
 * check runs on every toggle change, and once at Start for the initial state.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UniRx;
using ObvaRix.Mars.Util;

namespace ObvaRix.Mars.Scenes.Menu
{
	public class DependsTogleEnableBehaviour : MonoBehaviour
	{
		[SerializeField]
		private Toggle togle;
		[SerializeField]
		private bool invert;
		
		private void Awake()
		{
			togle
				.OnValueChangedAsObservable()
				.Subscribe(_ => UpdateValue())
				.AddTo(this);
		}

		private void Start()
		{
			UpdateValue();
		}

		private void UpdateValue()
		{
			var activated = invert ? !togle.isOn : togle.isOn;
			gameObject.SetActive(activated);
		}
	}
}
