/*
 * Displays the player's rating points and a rank icon, and updates both whenever the reflected
 * RatingPoints value changes. The rank level is found by counting fixed thresholds below the
 * points.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using ObvaRix.Mars.Models.Meta;
using ObvaRix.Mars.Settings;
using ObvaRix.Mars.Settings.Meta;
using ObvaRix.Mars.Settings.Meta.MetaBehaviours;

namespace ObvaRix.Mars.Scenes.Menu.Rank
{
	public class RankBehaviour : MetaReflectorBehaviour
	{
		[SerializeField]
		private Text ratingPointsText;

		[SerializeField]
		private Image rankImage;

		private void Start()
		{
			Init<int>(x => x.RatingPoints, x => x.RatingPoints, UpdateRatingPoints);
		}

		private void UpdateRatingPoints(int ratingPoints)
		{
			ratingPointsText.text = Strings.GetFormatedNumber(ratingPoints);
			
			var currRankLevel = GetRankLevel(ratingPoints);
			rankImage.sprite = MenuItemStorageBehaviour.Instance.GetRankIcon(currRankLevel);
		}
		
		/// <summary>
		/// The rank is 1 plus the number of thresholds strictly below the points. For example, 100
		/// gives 1, 101 gives 2, 3500 gives 4 and 25000 gives 6.
		/// </summary>
		public static int GetRankLevel(int ratingPoints)
		{
			return 1 + RankLevels.Count(t => t < ratingPoints);
		}
		
		private static readonly int[] RankLevels = {100, 1000, 3000, 10000, 20000};
	}
}
