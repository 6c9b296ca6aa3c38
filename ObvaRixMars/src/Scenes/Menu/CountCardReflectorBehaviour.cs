/*
 * Shows a badge with the number of new cards that are not yet placed in slots, and hides the badge
 * when that number is zero or less. Each time the reflected card collection changes, the old
 * per-card subscriptions are disposed. Each card's UpdatedNewStatus event is then subscribed, so
 * any change in status recomputes the count.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using System.Linq;
using UniRx;
using ObvaRix.Mars.Models.Meta;
using ObvaRix.Mars.Models.Meta.RequestModels;
using ObvaRix.Mars.Scenes.Menu.Slots;
using ObvaRix.Mars.Settings;
using ObvaRix.Mars.Settings.Meta.MetaBehaviours;

namespace ObvaRix.Mars.Scenes.Menu
{
	public class CountCardReflectorBehaviour : MetaPropertyReflectorBehaviour<IEnumerable<BlueprintDef>>
	{
		[SerializeField]
		private Text counText;
		[SerializeField]
		private SlotsColectionReflectorBehaviour slots;
		private List<IDisposable> eventSubscriptions = new List<IDisposable>(); 
		
		private void Start()
		{
			Init(x => x.Cards, x => x.Cards);
		}

		protected override void UpdatedPropertyValue(IEnumerable<BlueprintDef> value)
		{
			foreach (var x in eventSubscriptions)
			{
				if(null != x)x.Dispose();
			}
			
			eventSubscriptions.Clear();

			if (null != Data.Cards)
			{
				foreach (var card in value)
				{
					// The card is copied per iteration so that each add and remove handler pair
					// refers to the same card.
					var localCard = card;
					eventSubscriptions.Add(
						Observable.FromEvent(x => localCard.UpdatedNewStatus += x, x => localCard.UpdatedNewStatus -= x)
						.Subscribe(x => UpdateValue())
						.AddTo(this));
				}
			}
			
			UpdateValue();
		}

		private void UpdateValue()
		{
			var value = 0;
			if (null != Data.Cards)
			{
				value = Data.Cards.Count(x => x.IsNewCard);
			}

			if (slots != null)
			{
				// New cards already sitting in slots are not counted. For example, 5 new cards
				// with 2 of them slotted gives 3.
				value -= slots.SlotBlueprints.Count(x => x.IsNewCard);
			}

			counText.text = Strings.GetFormatedNumber(value);
			// The badge deactivates itself at zero or below, for example when every new card is
			// already slotted.
			gameObject.SetActive(value > 0);
		}
	}
}
