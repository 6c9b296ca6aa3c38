/*
 * Opens the assigned info popup on each button click; the click subscription is disposed together
 * with this object.
 */
using UniRx;
using UnityEngine;
using UnityEngine.UI;
using ObvaRix.Mars.Navigation.UINavigation;

namespace ObvaRix.Mars.Scenes.Menu.Slots.CardPowerLevel
{
    public class PowerInfoButtonBehaviour : MonoBehaviour
    {
        [SerializeField]
        private Button button;

        [SerializeField]
        private UiNavogationItemBehaviour infoPopup;

        private void Reset()
        {
            // When the component is reset in the editor, the button is taken from the same object.
            button = GetComponent<Button>();
        }

        private void Awake()
        {
            button
                .OnClickAsObservable()
                .Subscribe(_ => infoPopup.Open())
                .AddTo(this);
        }
    }
}
