namespace ObvaRix.Mars.Settings.Shop.ShopDataBehaviours
{
    using ObvaRix.Mars.Behaviours.Reflectors;
    using ObvaRix.Mars.Models.Shop;

    public class ShopDataReflectorBehaviour : BaseDataReflectorBehaviour<ShopData>
    {
        /// <summary>
        /// Read on each access, as the other reflectors do.
        /// </summary>
        protected override ShopData Data => ShopManager.Instance.ShopData;

        protected ShopManager Manager => ShopManager.Instance;
    }
}
