/*
 * When its button is clicked, opens the shop at the section for the configured ProductType through
 * the root menu's ShopNavigationBehaviour. Reset pre-fills the button from the same GameObject.
 */
using UniRx;
using UnityEngine;
using UnityEngine.UI;
using ObvaRix.Mars.Models.Shop;
using ObvaRix.Mars.Scenes.Menu.Navigation;

namespace ObvaRix.Mars.Scenes.Menu.Shop
{
    public class GoToShopButtonBehaviour : MonoBehaviour
    {
        [SerializeField]
        private Button goToShopButton;

        [SerializeField]
        private ProductType type;

        private void Reset()
        {
            goToShopButton = GetComponent<Button>();
        }

        private void Awake()
        {

            goToShopButton.OnClickAsObservable()
                .Subscribe(_ => RootMenuNavigationBehaviour.Instance.ShopNavigationBehaviour.NavigateTo(type))
                .AddTo(this);
        }
    }
}
