/*
 * Sets an animator bool to whenEnable while this object is enabled, and to its opposite when it is
 * disabled. A flag on a shared animator therefore follows this object's active state.
 */
using JetBrains.Annotations;
using UnityEngine;
using ObvaRix.Mars.Util;

namespace ObvaRix.Mars.Scenes.Menu
{
	public class ManikinFlagsChangeBehaviour : MonoBehaviour
	{
		[SerializeField]
		private Animator manikinAnimator;
		[SerializeField]
		private bool whenEnable;
		[SerializeField]
		private string flagKey;
		
		[UsedImplicitly]
		private void OnEnable()
		{
			if(manikinAnimator != null) manikinAnimator.SetBool(flagKey, whenEnable);
		}
		
		[UsedImplicitly]
		private void OnDisable()
		{
			if (manikinAnimator != null) manikinAnimator.SetBool(flagKey, !whenEnable);
		}
	}
}
